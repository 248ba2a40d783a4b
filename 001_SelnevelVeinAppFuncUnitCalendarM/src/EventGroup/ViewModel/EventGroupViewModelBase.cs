/*
 * Base for view models of the event group thumbnail view. It keeps a lazily created list of
 * selected thumbnails and fills the item collection with one thumbnail view model per event master
 * record, in the order given by TreeNodeManager. Filling pauses CasperHelper background
 * registering for its whole duration and resumes it afterwards, even if building an item throws.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Selnevel.VeinApp.CommonCustomControl.ViewModel;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.Model;
using EventMasterData = Selnevel.VeinApp.FuncUnit.Calendar.Main.Model.EventMasterData;
using Selnevel.VeinApp.Helper.DBHelper;

namespace Selnevel.VeinApp.FuncUnit.Calendar.Main.EventGroup.ViewModel
{
    /// <summary>
    /// イベントグループサムネイルビュー内パーツの ViewModel を表す基底クラスです。
    /// </summary>
    internal abstract class EventGroupViewModelBase 
        : ThumbnailViewViewModel<EventGroupThumbnailItemViewModel>
    {
        /// <summary>
        /// 初期化処理を行ったかどうか
        /// </summary>
        protected bool isInitialized;

        /// <summary>
        /// 終了処理を行ったかどうか
        /// </summary>
        protected bool isUninitialized;

        /// <summary>
        /// 画面から離れたかどうか
        /// </summary>
        protected bool isLeave;

        /// <summary>
        /// 選択されたサムネイル
        ///  （選択と削除の時に使用するため、設定サムネイルのほかに選択サムネイルのリストを用意）
        /// </summary>
        protected IList selectedThumbnailList;
        protected IList SelectedThumbnailList
        {
            get
            {
                // The getter creates an empty list on first use, and again after null is assigned
                // through the setter, so readers never receive null.
                if (selectedThumbnailList == null)
                {
                    selectedThumbnailList = new List<EventGroupThumbnailItemViewModel>();
                }
                return selectedThumbnailList;
            }
            set
            {
                selectedThumbnailList = value;
            }
        }

        /// <summary>
        /// 指定ビューモデルを生成して、内部配列に追加する
        /// </summary>
        protected void AddThumbnailViewItemViewModel()
        {
            // Registering is paused before any item is built and restarted in finally, so an
            // exception while building an item still resumes it, as does an empty record list.
            try
            {
                // バックグラウンド CASPER 登録処理を停止する
                CasperHelper.StopBackgroundRegistering();

                // サムネイルの数だけ初期化メソッドを呼ぶ
                if (CalendarAddOnMain.CurrentDataModel.EventGroupData.EventMasterDataList.Count > 0)
                {
                    // The list is copied to an array and sorted by
                    // TreeNodeManager.SortEventMaster, so thumbnails follow that order rather than
                    // the stored one.
                    EventMasterData[] eventData = CalendarAddOnMain.CurrentDataModel.EventGroupData.EventMasterDataList.ToArray();

                    eventData = TreeNodeManager.SortEventMaster(eventData);

                    foreach (var data in eventData)
                    {
                        // Items whose FullPath is null or empty are left out; with the base
                        // factory, records without a primary image get a placeholder path and so
                        // are kept.
                        var view = this.CreateEventGroupThumbnailItemViewModel(data);
                        if (!string.IsNullOrEmpty(view.FullPath))
                        {
                            this.ThumbnailViewItemViewModels.Add(view);
                        }
                    }
                }
            }
            finally
            {
                // バックグラウンド CASPER 登録処理を再開する
                CasperHelper.StartBackgroundRegistering();
            }
        }

        /// <summary>
        /// サムネイルビューアイテムの ViewModel データモデルを生成する
        /// </summary>
        /// <param name="data">生成する ViewModel データモデル</param>
        /// <returns>生成したサムネイルビューアイテムの ViewModel</returns>
        protected virtual EventGroupThumbnailItemViewModel CreateEventGroupThumbnailItemViewModel(EventMasterData data)
        {
            // Derived classes can override this factory; the base creates the item and runs
            // Initialize, which throws for a null record.
            var itemViewModel = new EventGroupThumbnailItemViewModel();
            itemViewModel.Initialize(data);
            return itemViewModel;
        }
    }
}
