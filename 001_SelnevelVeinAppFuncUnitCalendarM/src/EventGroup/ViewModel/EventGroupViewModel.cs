/*
 * The list behind the event-group screen: one thumbnail per event master, in the order of the
 * event tree. It keeps the ids of the selected events in CurrentDataModel.CurrentSelectedEventMasterId,
 * opens an event through CurrentDataModel.ChangeEventViewId, and carries out the gestures that the
 * EventGroupViewController hands on (rename, delete, print, select all, edit, rating, zoom).
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Selnevel.VeinApp.Common.CommonClasses;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.Common.Helper;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.EventGroup.InternalClasses;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.Model;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.Properties;

namespace Selnevel.VeinApp.FuncUnit.Calendar.Main.EventGroup.ViewModel
{
    /// <summary>
    /// イベントグループサムネイルビューの ViewModel です。
    /// </summary>
    internal class EventGroupViewModel : EventGroupViewModelBase
    {
        /// <summary>ダブルクリックのコマンド</summary>
        private ICommand mouseDoubleClickCommand;

        /// <summary>名前変更開始のコマンド</summary>
        private ICommand renameCommand;

        /// <summary>
        /// イベント名称が更新された際に発生します。sender は更新された EventMasterData です。
        /// </summary>
        internal event EventHandler<EventArgs> EventNameUpdated;

        /// <summary>
        /// ダブルクリックでイベントを開くコマンド
        /// </summary>
        public ICommand MouseDoubleClickCommand
        {
            get
            {
                // Created on first read and then cached, so every binding gets the same command
                // object. The command parameter is ignored, and the event to open comes from
                // FindOperationTargetThumbnail.
                if (this.mouseDoubleClickCommand == null)
                {
                    this.mouseDoubleClickCommand = new DelegateCommand<object>(param => this.ExecuteOpen());
                }

                return this.mouseDoubleClickCommand;
            }
        }

        /// <summary>
        /// 選択中のサムネイルの名前を編集状態にするコマンド
        /// </summary>
        public ICommand RenameCommand
        {
            get
            {
                if (this.renameCommand == null)
                {
                    // The rename rule is checked inside ShowFoucusedThumbnailVAEditBox. A call
                    // with no item or with several items selected returns without changing
                    // anything.
                    this.renameCommand = new DelegateCommand<object>(param => this.ShowFoucusedThumbnailVAEditBox());
                }

                return this.renameCommand;
            }
        }

        /// <summary>スクロール位置を更新するコマンド (ビューアーから設定)</summary>
        public ICommand UpdateScrollPositionCommand { get; set; }

        #region 表示

        /// <summary>
        /// イベント一覧を作り直します。選択は ID で引き継ぎます。
        /// </summary>
        public void UpdateEventGroupView()
        {
            // ClearThumbnails unhooks and uninitializes the old items but leaves
            // CurrentSelectedEventMasterId as it is. AddThumbnails can therefore restore the
            // selection by id after the rebuild.
            this.ClearThumbnails();
            this.AddThumbnails();
        }

        /// <summary>
        /// 指定イベントのサムネイルを更新します。無いイベントは一覧を作り直して加えます。
        /// </summary>
        public void UpdateEventGroupThumbnail(EventMasterData data)
        {
            EventGroupThumbnailItemViewModel item = this.FindThumbnail(data.Id);
            // An id that is not in the list causes a full rebuild through UpdateEventGroupView
            // instead of the insertion of a single item.
            if (item == null)
            {
                this.UpdateEventGroupView();
                return;
            }

            item.UpdateItemDataModel(data);
            // The updated item may be the operation target, so the stored ids and the info area
            // are refreshed.
            this.SelectionChanged();
        }

        /// <summary>
        /// 指定イベントのサムネイルを取り除きます。
        /// </summary>
        public void RemoveThumbnailViewItemViewModel(int eventMasterId)
        {
            EventGroupThumbnailItemViewModel item = this.FindThumbnail(eventMasterId);
            if (item == null)
            {
                return;
            }

            // Both handlers are detached before removal, so the removed item can no longer trigger
            // SelectionChanged or forward EventNameUpdated here.
            this.Unhook(item);
            this.ThumbnailViewItemViewModels.Remove(item);
            CalendarAddOnMain.CurrentDataModel.CurrentSelectedEventMasterId.Remove(eventMasterId);
            // Rebuilds the stored ids from the items still selected and redraws the info area for
            // the new operation target.
            this.SelectionChanged();
        }

        /// <summary>
        /// 表示倍率に合わせてサムネイルの大きさを設定します。
        /// </summary>
        public void SetThumbnailSize()
        {
            // One size is read once and applied to every item, so all thumbnails share the same
            // width and height.
            Size size = CalenderCommonUtil.GetThumbnailSize();
            foreach (EventGroupThumbnailItemViewModel item in this.ThumbnailViewItemViewModels)
            {
                item.ThumbnailWidth = size.Width;
                item.ThumbnailHeight = size.Height;
            }
        }

        /// <summary>
        /// スクロール位置を更新します。
        /// </summary>
        /// <param name="isBringIntoFocusItem">true: フォーカス項目が見えるようにする</param>
        public void UpdateScrollPosition(bool isBringIntoFocusItem)
        {
            // The command is set by the viewer, and while it is null the call does nothing. The
            // same bool goes to both CanExecute and Execute.
            if (this.UpdateScrollPositionCommand != null && this.UpdateScrollPositionCommand.CanExecute(isBringIntoFocusItem))
            {
                this.UpdateScrollPositionCommand.Execute(isBringIntoFocusItem);
            }
        }

        /// <summary>
        /// 操作対象のサムネイル (フォーカスされた選択項目、無ければ最初の選択項目) を取得します。
        /// </summary>
        public EventGroupThumbnailItemViewModel FindOperationTargetThumbnail()
        {
            List<EventGroupThumbnailItemViewModel> selected = this.GetSelectedThumbnails();
            // Example: with A, B and C selected and B focused, B is returned. With none of them
            // focused, A is returned, as the first in list order. With nothing selected, null is
            // returned.
            return selected.FirstOrDefault(item => item.IsFocused) ?? selected.FirstOrDefault();
        }

        #endregion

        #region 操作

        /// <summary>
        /// 操作対象のイベントを開きます (イベントビューへ切り替え)。
        /// </summary>
        public void ExecuteOpen()
        {
            EventGroupThumbnailItemViewModel target = this.FindOperationTargetThumbnail();
            // Target is null when nothing is selected; ChangeEventViewId then keeps its previous
            // value.
            if (target != null)
            {
                CalendarAddOnMain.CurrentDataModel.ChangeEventViewId = target.EventMasterId;
            }
        }

        /// <summary>
        /// 一つだけ選択されていて編集中でなければ名前を変更できます。
        /// </summary>
        public bool CanExecuteRename()
        {
            List<EventGroupThumbnailItemViewModel> selected = this.GetSelectedThumbnails();
            // Count must be exactly 1, so both zero and two selected items give false. A single
            // item that is already in edit mode also gives false.
            return selected.Count == 1 && !selected[0].IsEditing;
        }

        /// <summary>
        /// 操作対象のサムネイルの名前を編集状態にします。
        /// </summary>
        public void ShowFoucusedThumbnailVAEditBox()
        {
            if (!this.CanExecuteRename())
            {
                return;
            }

            // CanExecuteRename has just passed, so exactly one item is selected, and
            // FindOperationTargetThumbnail returns that item rather than null.
            this.FindOperationTargetThumbnail().IsEditing = true;
            // true asks the viewer to bring the focused item into view, so the edit box is
            // visible.
            this.UpdateScrollPosition(true);
        }

        /// <summary>
        /// 選択中のイベントを削除します。
        /// </summary>
        /// <returns>一つでも削除した場合は true</returns>
        public bool DeleteThumbnail()
        {
            bool result = false;
            // GetSelectedThumbnails returns a new list, so removing items from
            // ThumbnailViewItemViewModels inside this loop does not change the sequence being
            // enumerated.
            foreach (EventGroupThumbnailItemViewModel item in this.GetSelectedThumbnails())
            {
                // Each event is deleted on its own. An item whose delete fails stays listed and
                // selected, while the others are removed.
                if (EventDBHelper.DeleteEventMaster(item.EventMasterId))
                {
                    this.RemoveThumbnailViewItemViewModel(item.EventMasterId);
                    result = true;
                }
            }

            // The data reload and the tree update run once after the loop, and only when at least
            // one delete succeeded.
            if (result)
            {
                EventGroupUtil.GetEventMasterDatat();
                TreeNodeManager.UpdateEventTree();
            }

            return result;
        }

        /// <summary>
        /// 選択中のイベントの画像を印刷します。
        /// </summary>
        public void ExecutePrintSelectedThumbnails()
        {
            List<string> paths = EventGroupUtil.GetSelectedEventFilePathList(this.ThumbnailViewItemViewModels, true);
            // The second argument is 0 when at least one path exists and -1 when the path list is
            // empty.
            CalendarAddOnHelper.ExecutePrint(paths, paths.Count > 0 ? 0 : -1);
        }

        /// <summary>
        /// すべてのイベントを選択します。
        /// </summary>
        public void ExecuteSelectAll()
        {
            foreach (EventGroupThumbnailItemViewModel item in this.ThumbnailViewItemViewModels)
            {
                // If the item raises PropertyChanged for IsSelected, OnThumbnailPropertyChanged
                // calls SelectionChanged once for each item.
                item.IsSelected = true;
            }
        }

        /// <summary>
        /// 操作対象のイベントを編集ダイアログで編集します。
        /// </summary>
        public void ExecuteRegisterEvent()
        {
            EventGroupThumbnailItemViewModel target = this.FindOperationTargetThumbnail();
            // The record is read from the database by id rather than taken from the item. A
            // missing target or a missing record ends the method.
            EventMasterData data = target == null ? null : EventDBHelper.GetEventMaster(target.EventMasterId);
            if (data == null)
            {
                return;
            }

            EventMasterData edited = CalendarAddOnHelper.RequestShowEventDialog(data, data.Images.ToArray(), Resources.EventEditViewEditTitle);
            // A null dialog result or a failed update leaves the list, the tree and the listeners
            // untouched.
            if (edited == null || !EventDBHelper.UpdateEventMaster(edited))
            {
                return;
            }

            // Master data is reloaded first; the edited record is then looked up by its id and
            // pushed into its thumbnail.
            EventGroupUtil.GetEventMasterDatat();
            this.UpdateEventGroupThumbnail(EventGroupUtil.GetTargetEventMasterData(edited.Id));
            // The edited data is the sender, as the EventNameUpdated contract describes.
            this.OnEventNameUpdated(edited, EventArgs.Empty);
            TreeNodeManager.UpdateEventTree();
        }

        /// <summary>
        /// 選択中のイベントに画像があれば評価を変更できます。平均評価をメニューのチェックに使います。
        /// </summary>
        public bool CanExecuteRateChange()
        {
            List<string> paths = EventGroupUtil.GetSelectedEventFilePathList(this.ThumbnailViewItemViewModels, true);
            if (paths.Count <= 0)
            {
                return false;
            }

            // Side effect: the average rate is stored for the menu check only when paths exist.
            // With no paths, the previous stored rate remains.
            CalendarAddOnMain.CurrentDataModel.CurrentSelectedThumbnailsRate = CalendarDBHelper.GetFileAverageRate(paths);
            return true;
        }

        /// <summary>
        /// 選択中のイベントの画像の評価を変更します。
        /// </summary>
        public void ChangeThumbnailRate(int rate)
        {
            List<string> paths = EventGroupUtil.GetSelectedEventFilePathList(this.ThumbnailViewItemViewModels, true);
            // The view changes only when at least one path is selected and the database update
            // succeeds.
            if (paths.Count <= 0 || !CalendarDBHelper.ChangeRating(paths, rate))
            {
                return;
            }

            foreach (EventGroupThumbnailItemViewModel item in this.GetSelectedThumbnails())
            {
                // Only events with a positive image count show the new rate. An event with no
                // images keeps its old favorite value.
                if (item.EventGroupImageNumber > 0)
                {
                    item.EventGroupFavorite = rate;
                }
            }

            // The stored rate is set straight to the new value instead of being re-averaged, since
            // ChangeRating succeeded for these paths.
            CalendarAddOnMain.CurrentDataModel.CurrentSelectedThumbnailsRate = rate;
            EventGroupDisplayInfoViewHelper.DisplayInfoView(this.FindOperationTargetThumbnail());
        }

        #endregion

        #region 初期化・終了

        /// <summary>
        /// 初期化処理: イベント一覧を作ります。
        /// </summary>
        protected override void OnInitialize()
        {
            base.OnInitialize();
            // The list is built after base initialization, and it restores any selection already
            // stored.
            this.AddThumbnails();
        }

        /// <summary>
        /// 終了処理
        /// </summary>
        protected override void OnUninitialize()
        {
            base.OnUninitialize();
            this.ClearThumbnails();
            // The ids are cleared only here, not in ClearThumbnails. Selection therefore survives
            // UpdateEventGroupView but not uninitialization.
            CalendarAddOnMain.CurrentDataModel.CurrentSelectedEventMasterId.Clear();
        }

        #endregion

        #region 内部処理

        /// <summary>
        /// イベント一覧を作り、選択状態を ID で戻します。
        /// </summary>
        private void AddThumbnails()
        {
            // This call runs first, because the loop below reads ThumbnailViewItemViewModels.
            this.AddThumbnailViewItemViewModel();
            IList<int> selectedIds = CalendarAddOnMain.CurrentDataModel.CurrentSelectedEventMasterId;
            foreach (EventGroupThumbnailItemViewModel item in this.ThumbnailViewItemViewModels)
            {
                // Selection is restored before the handler is attached, so setting IsSelected here
                // does not call SelectionChanged once per item.
                item.IsSelected = selectedIds.Contains(item.EventMasterId);
                item.PropertyChanged += this.OnThumbnailPropertyChanged;
                item.EventNameUpdated += this.OnEventNameUpdated;
            }

            this.SetThumbnailSize();
            // Runs once after all items are set. It rebuilds the stored ids from the restored
            // items, which drops ids of events no longer listed, and then shows the target's info.
            this.SelectionChanged();
        }

        /// <summary>
        /// イベント一覧を解放します。
        /// </summary>
        private void ClearThumbnails()
        {
            foreach (EventGroupThumbnailItemViewModel item in this.ThumbnailViewItemViewModels)
            {
                // Handlers are removed before Uninitialize, so nothing an item raises while
                // shutting down reaches this view model.
                this.Unhook(item);
                item.Uninitialize();
            }

            this.ThumbnailViewItemViewModels.Clear();
        }

        /// <summary>
        /// Removes both handlers added in AddThumbnails. It is called before an item leaves the
        /// list.
        /// </summary>
        private void Unhook(EventGroupThumbnailItemViewModel item)
        {
            item.PropertyChanged -= this.OnThumbnailPropertyChanged;
            item.EventNameUpdated -= this.OnEventNameUpdated;
        }

        /// <summary>
        /// Returns the first item with a matching id, or null.
        /// </summary>
        private EventGroupThumbnailItemViewModel FindThumbnail(int eventMasterId)
        {
            return this.ThumbnailViewItemViewModels.FirstOrDefault(item => item.EventMasterId == eventMasterId);
        }

        private List<EventGroupThumbnailItemViewModel> GetSelectedThumbnails()
        {
            // Returns a new list in display order, so callers may change the collection while
            // iterating over it.
            return this.ThumbnailViewItemViewModels.Where(item => item.IsSelected).ToList();
        }

        /// <summary>
        /// サムネイルの選択が変わったら選択中のイベント ID と情報エリアを更新します。
        /// </summary>
        private void OnThumbnailPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Focus changes matter as well, because the operation target prefers the focused
            // selected item.
            if (e.PropertyName == "IsSelected" || e.PropertyName == "IsFocused")
            {
                this.SelectionChanged();
            }
        }

        /// <summary>
        /// 選択中のイベント ID を表示順で保持し、情報エリアを更新します。
        /// </summary>
        private void SelectionChanged()
        {
            IList<int> selectedIds = CalendarAddOnMain.CurrentDataModel.CurrentSelectedEventMasterId;
            // The shared list is cleared and refilled in place rather than replaced, so any holder
            // of the same IList sees the change. Its order follows ThumbnailViewItemViewModels.
            selectedIds.Clear();
            foreach (EventGroupThumbnailItemViewModel item in this.GetSelectedThumbnails())
            {
                selectedIds.Add(item.EventMasterId);
            }

            EventGroupDisplayInfoViewHelper.DisplayInfoView(this.FindOperationTargetThumbnail());
        }

        private void OnEventNameUpdated(object sender, EventArgs e)
        {
            // Forwards an item's rename to this view model's listeners with the same sender.
            // Nothing happens when there are no listeners.
            if (this.EventNameUpdated != null)
            {
                this.EventNameUpdated(sender, e);
            }
        }

        #endregion
    }
}
