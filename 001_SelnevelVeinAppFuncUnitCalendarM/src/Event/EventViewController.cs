using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.ComponentModel;
using CASPERUtility;
using Selnevel.VeinApp.Common;
using Selnevel.VeinApp.Common.AddOn;
using Selnevel.VeinApp.Common.CommonClasses;
using Selnevel.VeinApp.Common.Defines;
using Selnevel.VeinApp.Common.Exceptions;
using Selnevel.VeinApp.CommonCustomControl.ViewModel;
using Selnevel.VeinApp.FuncUnit.CommonEvent.CommonClasses;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.Common;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.Common.Constants;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.Common.Helper;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.DataTemplateSelectors;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.Event.ViewModel;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.Model;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.Properties;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.ViewModel;
using Selnevel.VeinApp.FuncUnit.CommonEvent.CommonThumbnailGroupViewer;

namespace Selnevel.VeinApp.FuncUnit.Calendar.Main.Event
{
    /// <summary>
    /// イベント単位のグループビュー
    /// </summary>
    internal class EventViewController : ViewControllerBase
    {
        /// <summary>
        /// キーボードフォーカス設定コマンド
        /// </summary>
        private ICommand setKeyboardFocusCommand;

        /// <summary>
        /// すべて選択で選択されたアイテム群
        /// </summary>
        private ObservableCollection<ListBoxItemViewModel> SelectedAllItems;

        /// <summary>
        /// すべて選択でフォーカスするアイテム
        /// </summary>
        private ListBoxItemViewModel SelectedAllFocusedItem;

        /// <summary>
        /// 削除コマンド
        /// </summary>
        private ICommand deleteCommand;

        /// <summary>
        /// 詳細ビューコマンド
        /// </summary>
        private ICommand detailViewCommand;

        /// <summary>
        /// すべて選択コマンド
        /// </summary>
        private ICommand selectAllCommand;

        /// <summary>
        /// 印刷コマンド
        /// </summary>
        private ICommand printCommand;

        /// <summary>
        /// 閉じるコマンド
        /// </summary>
        private ICommand closeCommand;

        /// <summary>
        /// 編集モード変更コマンド
        /// </summary>
        private ICommand editModeChangeCommand;

        /// <summary>
        /// フォーカスアイテム復元コマンド
        /// </summary>
        private ICommand restoreFocusedItemCommand;

        #region コンストラクタ


        /// <summary>
        /// コンストラクタ
        /// </summary>
        public EventViewController()
        {
            this._canViewModeChange = true;
            this._canZoom = true;
            this._canThumbnailView = false;

            this.DataViewModelList = new ObservableCollection<EventViewModel>();

            this.CreateContextMenuItems();
            base.CreateActionButtons(CalendarRes.Resources.EventActionItems);

            //CommonDataModelのプロパティ変更イベント購読
            CalendarAddOnMain.CurrentDataModel.PropertyChanged += new PropertyChangedEventHandler(this.CurrentDataModel_PropertyChanged);

        }

        #endregion


        #region プロパティ


        /// <summary>
        /// Model
        /// </summary>
        internal override DataModelBase Model
        {
            get
            {
                return this.model;
            }
            set
            {
                // The same model is ignored, so the handler is not attached twice and no redundant
                // Model change is raised.
                if (this.model == value)
                {
                    return; 
                }


                // Modelが存在する場合
                if (this.model != null)
                {
                    // プロパティ変更イベント購読解除
                    this.model.PropertyChanged -= new PropertyChangedEventHandler(this.OnPropertyChanged);
                }

                // Model設定
                this.model = value;

                // Modelが存在する場合
                if (this.model != null)
                {
                    // プロパティ変更イベント購読
                    this.model.PropertyChanged += new PropertyChangedEventHandler(this.OnPropertyChanged);
                }
                
                // プロパティ変更通知
                this.OnPropertyChanged("Model");
            }
        }
        

        /// <summary>
        /// イベントマスタのID
        /// </summary>
        public int EventMasterId
        {
            get
            {
                if (this.EventMasterModel != null)
                {
                    return this.EventMasterModel.Id;
                }
                // -1 means no event master is loaded, for example when the model is unset or of
                // another type.
                return -1;
            }
        }


        /// <summary>
        /// イベントマスタモデル
        /// </summary>
        public EventMasterData EventMasterModel
        {
            get { return this.Model as EventMasterData; }
        }


        /// <summary>
        /// 表示するイベントViewModel群
        /// </summary>
        public ObservableCollection<EventViewModel> DataViewModelList { get; private set; }

            
        /// <summary>
        /// 表示するイベントViewModel
        /// </summary>
        /// <remarks>サムネイルビューは1つ</remarks>
        private EventViewModel EventViewModel
        {
            get
            {
                if (this.DataViewModelList.Count > 0)
                {
                    return this.DataViewModelList[0];
                }
                else
                {
                    return null;
                }
            }
        }


        /// <summary>
        /// コントローラー
        /// </summary>
        private ControlViewController _Controller { get; set; }


        #endregion


        #region キーボードフォーカス関連のプロパティ

        /// <summary>
        /// キーボードフォーカス設定コマンドを取得、設定します。
        /// </summary>
        /// <remarks>バインド対象</remarks>
        public ICommand SetKeyboardFocusCommand
        {
            get { return this.setKeyboardFocusCommand; }
            set
            {
                this.setKeyboardFocusCommand = value;
                this.OnPropertyChanged("SetKeyboardFocusCommand");
            }
        }

        #endregion


        #region メソッド（その他）

        /// <summary>
        /// 初期化
        /// </summary>
        protected override void OnInitialize()
        {
            base.OnInitialize();
        }


        /// <summary>
        /// 後始末
        /// </summary>
        protected override void OnUninitialize()
        {
            base.OnUninitialize();

            //CommonDataModelのプロパティ変更イベント購読解除
            CalendarAddOnMain.CurrentDataModel.PropertyChanged -= new PropertyChangedEventHandler(this.CurrentDataModel_PropertyChanged);

            this.DataViewModelListClear();

            if (this.Model != null)
            {
                // プロパティ変更イベント購読解除
                this.Model.PropertyChanged -= new PropertyChangedEventHandler(this.OnPropertyChanged);

                // Modelの後始末
                this.Model.Uninitialize();
            }
        }

        /// <summary>
        /// グループビュー生成
        /// </summary>
        public override void CreateView(Window owner, CalendarController controller)
        {
            base.CreateView(owner, controller);

            if (this.Model == null)
            {
                return;
            }

            // 選択中のファイルをクリアする
            CalendarAddOnMain.CurrentDataModel.ImagePathList = null;
            // -1 marks that no image is selected once the path list is cleared.
            CalendarAddOnMain.CurrentDataModel.SelectedImageIndex = -1;

            this.UpdateThumnailView();
        }

        /// <summary>
        /// サムネイル表示倍率を変更する
        /// </summary>
        /// <param name="param"></param>
        protected override void OnZoom(Object param)
        {
            try
            {
                if (param == null)
                {
                    throw new ArgumentNullException("param");
                }

                // A non-numeric parameter is ignored silently. The parse uses the current culture,
                // so "1.5" fails where the comma is the decimal separator.
                double rate = 0;
                bool result = double.TryParse(param.ToString(), out rate);
                if (result == false)
                {
                    return;
                }
                this.ChangeThumbnailImageSize(rate);
            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException ex)
            {
                VAException vaEx = new VAOutOfMemoryException(ex.Message, ex);
                throw vaEx;
            }
            catch (Exception ex)
            {
                VAException vaEx = new VAUnknownException(ex.Message, ex);
                throw vaEx;
            }
        }


        /// <summary>
        /// 画像サイズにサムネイルの表示倍率を乗算し、サムネイルのイメージエリアのサイズを設定する
        /// </summary>
        /// <param name="rate">サムネイル表示倍率</param>
        private void ChangeThumbnailImageSize(double rate)
        {
            // サムネイルを更新
            foreach (EventViewModel viewModel in this.DataViewModelList)
            {
                foreach (ImageDataViewModel data in viewModel.ThumbnailViewItemViewModels)
                {
                    data.ThumbnailImageRate = rate;
                }
            }
        }
        
        #endregion


        #region コマンド

        /// <summary>
        /// 削除コマンドを取得、設定します。
        /// </summary>
        /// <remarks>バインド対象</remarks>
        public ICommand DeleteCommand
        {
            get
            {
                if (this.deleteCommand == null)
                {
                    this.deleteCommand = new DelegateCommand(this.DeleteSelectedImages);
                }
                return this.deleteCommand;
            }
        }


        /// <summary>
        /// 詳細ビューコマンドを取得、設定します。
        /// </summary>
        /// <remarks>バインド対象</remarks>
        public ICommand DetailViewCommand
        {
            get
            {
                if (this.detailViewCommand == null)
                {
                    this.detailViewCommand = new DelegateCommand(this.ExecuteOpen);
                }
                return this.detailViewCommand;
            }
        }


        /// <summary>
        /// すべて選択コマンドを取得、設定します。
        /// </summary>
        /// <remarks>バインド対象</remarks>
        public ICommand SelectAllCommand
        {
            get
            {
                if (this.selectAllCommand == null)
                {
                    this.selectAllCommand = new DelegateCommand(this.ExecuteSelectAll);
                }
                return this.selectAllCommand;
            }
        }
        

        /// <summary>
        /// 印刷コマンドを取得、設定します。
        /// </summary>
        /// <remarks>バインド対象</remarks>
        public ICommand PrintCommand
        {
            get
            {
                if (this.printCommand == null)
                {
                    this.printCommand = new DelegateCommand(this.ExecutePrint);
                }
                return this.printCommand;
            }
        }


        /// <summary>
        /// 閉じるコマンドを取得、設定します。
        /// </summary>
        /// <remarks>バインド対象</remarks>
        public ICommand CloseCommand
        {
            get
            {
                if (this.closeCommand == null)
                {
                    this.closeCommand = new RelayCommand(this.OnClose);
                }
                return this.closeCommand;
            }
        }

        /// <summary>
        /// CloseCommandの実行動作
        /// </summary>
        /// <param name="parameter"></param>
        private void OnClose(object parameter)
        {
            if (this.EventMasterModel != null)
            {
                // The calendar opens at the event's start date when it closes, and skips this when
                // no event is loaded.
                CalendarAddOnMain.CurrentDataModel.CalendarDispDate = this.EventMasterModel.StartDate;
            }
            this.CalendarController.ChangeCalendarView(ViewType.CalendarGroupView, string.Empty);
        }


        /// <summary>
        /// 編集モード変更コマンドを取得、設定します。
        /// </summary>
        /// <remarks>バインド対象</remarks>
        public ICommand EditModeChangeCommand
        {
            get
            {
                if (this.editModeChangeCommand == null)
                {
                    this.editModeChangeCommand = new DelegateCommand(this.ExecuteRename);
                }
                return this.editModeChangeCommand;
            }
        }


        /// <summary>
        /// RestoreFocusedItemCommand
        /// </summary>
        public ICommand RestoreFocusedItemCommand
        {
            get
            {
                return this.restoreFocusedItemCommand;
            }
            set
            {
                this.restoreFocusedItemCommand = value;
                this.OnPropertyChanged("RestoreFocusedItemCommand");
            }
        }

        /// <summary>
        /// RestoreFocusedItemCommandを実行する
        /// </summary>
        /// <param name="param"></param>
        private void ExecuteRestoreFocusItem(object param)
        {
            try
            {
                // A null item is ignored, so a failed neighbour search cannot move focus.
                if (param == null)
                {
                    return;
                }
                if (this.RestoreFocusedItemCommand != null)
                {
                    this.RestoreFocusedItemCommand.Execute(param);
                }
            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException ex)
            {
                VAException vaEx = new VAOutOfMemoryException(ex.Message, ex);
                throw vaEx;
            }
            catch (Exception ex)
            {
                VAException vaEx = new VAUnknownException(ex.Message, ex);
                throw vaEx;
            }
        }

        /// <summary>
        /// 表示を更新する
        /// </summary>
        public void RefreshView()
        {
            if (this.EventViewModel == null)
            {
                return;
            }
            this.EventViewModel.Refresh();

            // サムネイルビューのボタンの活性／非活性を切り替える
            ChangeThumbnailViewModeButton();
        }
        #endregion


        #region publicメソッド


        /// <summary>
        /// 内部更新
        /// </summary>
        /// <param name="id">更新情報キー</param>
        /// <returns>成否</returns>
        public override bool UpdateView(string id)
        {
            // 引数が検索キーのID
            int key = -1;

            // idを数値型に解析する
            bool convertResult = int.TryParse(id, out key);
            if (convertResult == false)
            {
                return false;
            }

            if (this.EventMasterModel != null)
            {
                // 選択中のファイルをクリアする
                CalendarAddOnMain.CurrentDataModel.ImagePathList = null;
                CalendarAddOnMain.CurrentDataModel.SelectedImageIndex = -1;

                this.DataViewModelListClear();

                // DBから最新のデータを取得する
                EventMasterData masterNew = EventDBHelper.GetEventMaster(key);
                // Setting Model raises the Model change, which rebuilds the thumbnails through
                // OnModelPropertyChanged.
                this.Model = masterNew;
            }

            return true;
        }

        #endregion

        #region privateメソッド

        /// <summary>
        /// 選択されているサムネイルの数を取得する
        /// </summary>
        /// <returns>選択されているサムネイルの数</returns>
        private int GetSelectedItemsCount()
        {
            int count = 0;

            foreach (EventViewModel viewModel in this.DataViewModelList)
            {
                count += viewModel.SelectedItems.Count;
            }

            return count;
        }


        /// <summary>
        /// 選択されているイメージを取得する
        /// </summary>
        /// <returns>選択されているイメージ</returns>
        private List<ImageDataViewModel> GetSelectedImages()
        {
            List<ImageDataViewModel> imageList = new List<ImageDataViewModel>();
            foreach (EventViewModel viewModel in this.DataViewModelList)
            {
                imageList.AddRange(viewModel.GetsSelectedImages());
            }
            return imageList;
        }

        internal override List<string> GetSelectedImagePathList()
        {
            List<string> imageList = new List<string>();
            foreach (EventViewModel viewModel in this.DataViewModelList)
            {
                imageList.AddRange(viewModel.GetsSelectedPathList());
            }
            return imageList;
        }

        /// <summary>
        /// 選択されているイメージ群を取得する
        /// <para>表示順に並び替える</para>
        /// </summary>
        /// <returns>選択されているイメージ</returns>
        internal IEnumerable<string> EnumSelectedImagePathListOrderByDisplay()
        {
            foreach (var viewModel in this.DataViewModelList)
            {
                var selectedImagePathList = viewModel.EnumSelectedPathListOrderByDisplay();
                foreach (string selectedImagePath in selectedImagePathList)
                {
                    yield return selectedImagePath;
                }
            }
        }


        /// <summary>
        /// イメージのパスのリストを取得する
        /// </summary>
        /// <returns>イメージのパスのリスト</returns>
        private List<string> GetImagePathList()
        {
            List<string> imageList = new List<string>();

            foreach (EventViewModel viewModel in this.DataViewModelList)
            {
                foreach (ImageDataViewModel data in viewModel.ThumbnailViewItemViewModels)
                {
                    imageList.Add(data.FilePath);
                }
            }
            return imageList;
        }

        /// <summary>
        /// イメージのリストを取得する
        /// </summary>
        /// <returns>イメージのリスト</returns>
        private List<ListBoxItemViewModel> GetImageList()
        {
            List<ListBoxItemViewModel> imageList = new List<ListBoxItemViewModel>();

            foreach (EventViewModel viewModel in this.DataViewModelList)
            {
                imageList.AddRange(viewModel.ThumbnailViewItemViewModels);
            }

            return imageList;
        }


        /// <summary>
        /// 選択されているムービー以外のファイルが存在するかどうか
        /// </summary>
        /// <returns>物理削除対象か否か</returns>
        private bool IsNotMovieSelected()
        {
            bool result = false;

            foreach (EventViewModel viewModel in this.DataViewModelList)
            {
                foreach (ImageDataViewModel data in viewModel.GetsSelectedImages())
                {
                    if (data.FileType != FileType.Movie)
                    {
                        result = true;
                        return result;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// レーティング属性変更
        /// </summary>
        /// <param name="rate">選択された選択肢</param>
        /// <returns>処理結果</returns>
        private bool ChangeRating(int rate)
        {
            // 選択ファイルを取得
            List<ImageDataViewModel> dataList = this.GetSelectedImages();
            // An empty selection reaches the pathList check below and returns false there.
            if (dataList == null)
            {
                return false;
            }

            List<string> pathList = new List<string>();
            foreach (ImageDataViewModel data in dataList)
            {
                if (data != null)
                {
                    pathList.Add(data.FilePath);
                }
            }

            // 対象が1件も無い場合（終了）
            if (pathList.Count == 0)
            {
                return false;
            }

            // 変更用データの作成とイベントの更新
            bool result = CalendarDBHelper.ChangeRating(pathList, rate);
            if (result == false)
            {
                return false;
            }

            // 再描画
            foreach (ImageDataViewModel data in dataList)
            {
                if (data != null)
                {
                    data.Rating = rate;
                }
            }

            return true;
        }

        /// <summary>
        /// 指定されたソート種別でソートを実施する
        /// </summary>
        /// <param name="type">ソート種別</param>
        /// <param name="order">ソート順序</param>
        private void Sort(SortType type, SortOrder order)
        {
            foreach (EventViewModel data in this.DataViewModelList)
            {
                data.SortImages(type, order);
            }


            // After sorting, the shared path list is rebuilt so that it follows the new display
            // order. The target path keeps the detail view on the same file.
            CalendarAddOnMain.CurrentDataModel.ImagePathList = this.GetImagePathList();

            // This assumes the event view model exists. CanExecuteSort guarantees that on the
            // command path.
            if (this.EventViewModel.TargetItem != null)
            {
                CalendarAddOnMain.CurrentDataModel.SelectedImagePath = this.EventViewModel.TargetItem.FullPath;
            }
            else
            {
                CalendarAddOnMain.CurrentDataModel.SelectedImagePath = string.Empty;
            }
        }


        #endregion

        #region イベントハンドラ
        /// <summary>
        /// プロパティの変更イベントハンドラ
        /// </summary>
        /// <param name="sender">プロパティの変更元オブジェクト</param>
        /// <param name="e">PropertyChangedイベント変数</param>
        protected override void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                if (e == null)
                {
                    throw new ArgumentNullException("e");
                }

                // Only the "Model" property rebuilds the thumbnails. Other changes on the model
                // are ignored.
                if (e.PropertyName == "Model")
                {
                    this.OnModelPropertyChanged(sender, e);
                }
            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException ex)
            {
                VAException vaEx = new VAOutOfMemoryException(ex.Message, ex);
                throw vaEx;
            }
            catch (Exception ex)
            {
                VAException vaEx = new VAUnknownException(ex.Message, ex);
                throw vaEx;
            }
        }
        
        /// <summary>
        /// モデルのプロパティが変更した時のイベントハンドラ
        /// </summary>
        /// <param name="sender">プロパティの変更元オブジェクト</param>
        /// <param name="e">PropertyChangedイベント変数</param>
        protected override void OnModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                this.UpdateThumnailView();
            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException ex)
            {
                VAException vaEx = new VAOutOfMemoryException(ex.Message, ex);
                throw vaEx;
            }
            catch (Exception ex)
            {
                VAException vaEx = new VAUnknownException(ex.Message, ex);
                throw vaEx;
            }
        }

        /// <summary>
        /// 選択状態が変更されたときの処理
        /// </summary>
        /// <param name="sender">オブジェクト</param>
        /// <param name="e">イベント引数</param>
        private void EventViewModel_SelectionChanged(object sender, EventArgs e)
        {
            try
            {
                List<ImageDataViewModel> dataList = this.GetSelectedImages();

                // レーティング
                int? rate = 0;
                if (dataList.Count > 0)
                {
                    foreach (ImageDataViewModel data in dataList)
                    {
                        rate += data.Rating;
                    }
                    // Integer average of the selected ratings, truncated toward zero: ratings 3
                    // and 4 give 7 / 2 = 3. When nothing is selected the rate becomes null rather
                    // than 0, so "no selection" stays distinct from "rated 0".
                    rate /= dataList.Count;
                }
                else
                {
                    rate = null;
                }

                CalendarAddOnMain.CurrentDataModel.CurrentSelectedThumbnailsRate = rate;

                // サムネイルビューのボタンの活性／非活性を切り替える
                this.ChangeThumbnailViewModeButton();
            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException ex)
            {
                VAException vaEx = new VAOutOfMemoryException(ex.Message, ex);
                throw vaEx;
            }
            catch (Exception ex)
            {
                VAException vaEx = new VAUnknownException(ex.Message, ex);
                throw vaEx;
            }
        }


        /// <summary>
        /// ファイル名の表示状態を変更する
        /// </summary>
        /// <param name="visibility">ファイル名の表示状態</param>
        protected override void ChangeFileNameVisible(Visibility visibility)
        {
            foreach (EventViewModel viewModel in this.DataViewModelList)
            {
                foreach (ListBoxItemViewModel data in viewModel.ThumbnailViewItemViewModels)
                {
                    if (visibility == Visibility.Visible)
                    {
                        // A visible name box is shown only for decoded items. Undecoded ones use
                        // Hidden rather than Collapsed, so they keep their layout space.
                        data.TextBoxVisibility = data.IsDecoded ? Visibility.Visible : Visibility.Hidden;
                    }
                    else
                    {
                        data.TextBoxVisibility = visibility;
                    }
                }
            }
        }


        #endregion


        #region 「共通データ」のプロパティ変更イベントハンドラ


        /// <summary>
        /// 共通データのプロパティ変更イベントハンドラ
        /// </summary>
        /// <param name="sender">プロパティの変更元オブジェクト</param>
        /// <param name="e">PropertyChangedイベント変数</param>
        private void CurrentDataModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                if (e == null)
                {
                    throw new ArgumentNullException("e");
                }

                switch (e.PropertyName)
                {
                    case "SelectedImagePath":
                        //詳細ビューが表示されている場合、選択中の画像のパスに応じた選択・フォーカスを設定する
                        if (this.CalendarController != null && this.CalendarController.CurrentViewMode == ViewMode.DetailView)
                        {
                            string path = CalendarAddOnMain.CurrentDataModel.SelectedImagePath;
                            if (!(string.IsNullOrEmpty(path)))
                            {
                                // 表示中のすべてのイメージviewmodelを取得
                                List<ListBoxItemViewModel> imageList = GetImageList();

                                //選択中の画像の判定をしそれに応じた設定
                                foreach (ImageDataViewModel data in imageList)
                                {
                                    // Exactly the matching item becomes selected and focused, and
                                    // all others are cleared. Duplicate paths would all be
                                    // selected.
                                    bool check = (data.FilePath == path);
                                    data.IsSelected = check;
                                    data.IsFocused = check;
                                }
                            }
                        }
                        break;
                }
            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException ex)
            {
                VAException vaEx = new VAOutOfMemoryException(ex.Message, ex);
                throw vaEx;
            }
            catch (Exception ex)
            {
                VAException vaEx = new VAUnknownException(ex.Message, ex);
                throw vaEx;
            }
        }

        #endregion


        #region 共通メソッド


        /// <summary>
        /// 選択中のファイルを取得する
        /// </summary>
        internal override void SetSelectImage()
        {
            // 表示中のイメージ群のファイルパスリストを取得
            IList<string> imagePathList = this.GetImagePathList();

            // 現在選択中のファイルパスリストを格納
            CalendarAddOnMain.CurrentDataModel.ImagePathList = imagePathList;


            // 表示中のイメージ群の中で選択中のターゲットイメージの位置を検索、見つからなかった場合は-1
            int index = -1;
            // This assumes a view model exists. A selected target is looked up in the full path
            // list, and its index feeds SelectedImageIndex.
            ImageDataViewModel image = this.EventViewModel.TargetItem as ImageDataViewModel;

            if (image != null && image.IsSelected)
            {
                index = imagePathList.IndexOf(image.FilePath);
            }

            // 見つかった場合、そのイメージを選択中のイメージに格納
            if (index >= 0)
            {
                CalendarAddOnMain.CurrentDataModel.SelectedImagePath = image.FilePath;
                CalendarAddOnMain.CurrentDataModel.SelectedImageIndex = index;
            }

            // 見つからなかった場合、表示中のイメージ群の先頭イメージを選択中のイメージに格納
            else
            {
                CalendarAddOnMain.CurrentDataModel.SelectedImagePath = null;
                // When no selected target is found, the index falls back to 0, the first image,
                // and the path is cleared.
                CalendarAddOnMain.CurrentDataModel.SelectedImageIndex = 0;
            }
        }

        /// <summary>
        /// 選択中のファイルを削除する
        /// </summary>
        private void DeleteSelectedImages()
        {
            List<string> list = this.GetSelectedImagePathList();
            string[] pathList = list.ToArray();

            //Modelの削除処理を呼び出す
            this.EventViewModel.RemoveImages(pathList);

            // サムネイルビューのボタンの活性／非活性を切り替える
            this.ChangeThumbnailViewModeButton();

            //削除した後、キーボードフォーカスを設定する
            if (this.EventViewModel.ThumbnailViewItemViewModels.Count > 0)
            {
                this.SetKeyboardFocus();
            }
        }

        /// <summary>
        /// キーボードフォーカスを設定する
        /// </summary>
        internal override void SetKeyboardFocus()
        {
            if (this.SetKeyboardFocusCommand != null)
            {
                this.SetKeyboardFocusCommand.Execute(null);
            }
        }

        /// <summary>
        /// 情報ビューのパネルを更新する
        /// <para>フォーカスを持っているイメージの情報</para>
        /// </summary>
        internal override void UpdateInformationView()
        {
            if (this.EventViewModel == null)
            {
                return;
            }

            ListBoxItemViewModel itemViewModel = this.EventViewModel.TargetItem;
            if (itemViewModel != null)
            {
                DisplayFileInfoHelper.SetInformationData(itemViewModel.FullPath);
            }
            else
            {
                DisplayFileInfoHelper.SetInformationData(null);
            }
        }

        #endregion


        #region Contextmenu


        /// <summary>
        /// コンテクストメニューのアイテムを生成する
        /// </summary>
        private void CreateContextMenuItems()
        {
            ObservableCollection<FileMenuItemViewModel> itemList = new ObservableCollection<FileMenuItemViewModel>();

            //開く
            itemList.Add(new FileMenuItemViewModel
            {
                Header = Resources.ContextMenuOpen,
                MenuCommand = CommandManager.RelayCommand,
                MenuCommandParameter = MyGestures.Open
            });

            //名前変更
            itemList.Add(new FileMenuItemViewModel
            {
                Header = Resources.ContextMenuRename,
                MenuCommand = CommandManager.RelayCommand,
                MenuCommandParameter = MyGestures.Rename
            });

            //削除
            itemList.Add(new FileMenuItemViewModel
            {
                Header = Resources.ContextMenuDelete,
                MenuCommand = CommandManager.RelayCommand,
                MenuCommandParameter = MyGestures.Delete
            });

            //セパレータ
            itemList.Add(new FileMenuItemViewModel(true));

            //印刷
            itemList.Add(new FileMenuItemViewModel
            {
                Header = Resources.ContextMenuPrint,
                MenuCommand = CommandManager.RelayCommand,
                MenuCommandParameter = MyGestures.Print
            });

            //セパレータ
            itemList.Add(new FileMenuItemViewModel(true));

            //すべて選択
            itemList.Add(new FileMenuItemViewModel
            {
                Header = Resources.ContextMenuSelectAll,
                MenuCommand = CommandManager.RelayCommand,
                MenuCommandParameter = MyGestures.ContextMenuSelectAll
            });

            //セパレータ
            itemList.Add(new FileMenuItemViewModel(true));

            //ファイルの場所を開く
            itemList.Add(new FileMenuItemViewModel
            {
                Header = Resources.ContextMenuOpenFileLocation,
                MenuCommand = CommandManager.RelayCommand,
                MenuCommandParameter = MyGestures.OpenFolder
            });

            //並べ替え
            itemList.Add(new FileMenuItemViewModel
            {
                Header = Resources.ContextMenuSort,
                MenuCommand = CommandManager.RelayCommand,
                MenuCommandParameter = MyGestures.ContextMenuSetSort,
                Children = new ObservableCollection<FileMenuItemViewModel>
                    {
                        new CalendarContextMenuItemViewModel(
                            Resources.ContextMenuSortDate,
                            SortType.Date,
                            ContextMenuItemsHeaderDataTemplateSelector.ContextMenuHeaderType.Text)
                        {
                            MenuCommand = CommandManager.RelayCommand,
                            MenuCommandParameter = MyGestures.ContextMenuSortDate
                        },
                        new CalendarContextMenuItemViewModel(
                            Resources.ContextMenuSortType,
                            SortType.Type,
                            ContextMenuItemsHeaderDataTemplateSelector.ContextMenuHeaderType.Text)
                        {
                            MenuCommand = CommandManager.RelayCommand,
                            MenuCommandParameter = MyGestures.ContextMenuSortType
                        },
                        new CalendarContextMenuItemViewModel(
                            Resources.ContextMenuSortName,
                            SortType.Name,
                            ContextMenuItemsHeaderDataTemplateSelector.ContextMenuHeaderType.Text)
                        {
                            MenuCommand = CommandManager.RelayCommand,
                            MenuCommandParameter = MyGestures.ContextMenuSortName
                        },
                        new FileMenuItemViewModel(true),
                        new CalendarContextMenuItemViewModel(
                            Resources.ContextMenuSortAscending,
                            SortOrder.Asc,
                            ContextMenuItemsHeaderDataTemplateSelector.ContextMenuHeaderType.Text)
                        {
                            MenuCommand = CommandManager.RelayCommand,
                            MenuCommandParameter = MyGestures.ContextMenuSortAscendingOrder
                        },
                        new CalendarContextMenuItemViewModel(
                            Resources.ContextMenuSortDescending,
                            SortOrder.Dsc,
                            ContextMenuItemsHeaderDataTemplateSelector.ContextMenuHeaderType.Text)
                        {
                            MenuCommand = CommandManager.RelayCommand,
                            MenuCommandParameter = MyGestures.ContextMenuSortDescendingOrder
                        }
                    }
            });

            //セパレータ
            itemList.Add(new FileMenuItemViewModel(true));

            //お気に入りレベル設定
            itemList.Add(new FileMenuItemViewModel
            {
                Header = Resources.ContextMenuFavoriteLevel,
                MenuCommand = CommandManager.RelayCommand,
                MenuCommandParameter = MyGestures.SetFavorites,
                Children = new ObservableCollection<FileMenuItemViewModel>
                    {
                        new CalendarContextMenuItemViewModel(0)
                        {
                            MenuCommand = CommandManager.RelayCommand,
                            MenuCommandParameter = MyGestures.SetRateZero
                        },
                        new CalendarContextMenuItemViewModel(1)
                        {
                            MenuCommand = CommandManager.RelayCommand,
                            MenuCommandParameter = MyGestures.SetRateOne
                        },
                        new CalendarContextMenuItemViewModel(2)
                        {
                            MenuCommand = CommandManager.RelayCommand,
                            MenuCommandParameter = MyGestures.SetRateTwo
                        },
                        new CalendarContextMenuItemViewModel(3)
                        {
                            MenuCommand = CommandManager.RelayCommand,
                            MenuCommandParameter = MyGestures.SetRateThree
                        },
                        new CalendarContextMenuItemViewModel(4)
                        {
                            MenuCommand = CommandManager.RelayCommand,
                            MenuCommandParameter = MyGestures.SetRateFour
                        },
                        new CalendarContextMenuItemViewModel(5)
                        {
                            MenuCommand = CommandManager.RelayCommand,
                            MenuCommandParameter = MyGestures.SetRateFive
                        }
                    }
            });

            //画質補正
            itemList.Add(new FileMenuItemViewModel
            {
                Header = Resources.ContextMenuCorrectEnhance,
                MenuCommand = CommandManager.RelayCommand,
                MenuCommandParameter = MyGestures.ImageFix
            });


            //特殊効果
            itemList.Add(new FileMenuItemViewModel
            {
                Header = Resources.ContextMenuSpecialFilters,
                MenuCommand = CommandManager.RelayCommand,
                MenuCommandParameter = MyGestures.Effect
            });


            // OCR
            itemList.Add(new FileMenuItemViewModel
            {
                Header = Resources.ContextMenuOCR,
                MenuCommand = CommandManager.RelayCommand,
                MenuCommandParameter = MyGestures.Ocr
            });

            this.ContextMenuItemViewModels = itemList;
        }

        #region コンテクストメニューコマンド


        /// <summary>
        /// 開くコマンドの実行可否
        /// </summary>
        /// <returns>実行可否</returns>
        public override bool CanExecuteOpen()
        {
            if (this.EventViewModel == null)
            {
                return false;
            }

            //targetitem が null なら詳細ビューを開かない
            if (this.EventViewModel.TargetItem == null)
            {
                return false;
            }

            // 編集モードの場合は非表示
            if (this.EventViewModel.TargetItem.IsEditing)
            {
                return false;
            }

            return true;
        }


        /// <summary>
        /// 開くコマンドの実行
        /// </summary>
        public override void ExecuteOpen()
        {
            if (!this.CanExecuteOpen())
            {
                return;
            }

            // 詳細ビューを表示する
            this.OnViewModeChanged(ViewMode.DetailView);
        }

        /// <summary>
        /// 名前変更コマンドの実行可否
        /// </summary>
        /// <returns>実行可否</returns>
        public override bool CanExecuteRename()
        {
            if (this.EventViewModel == null)
            {
                return false;
            }

            //targetitem が null ならコマンドを実行しない
            if (this.EventViewModel.TargetItem == null)
            {
                return false;
            }

            // Renaming needs the name box to be visible. A hidden file name therefore disables the
            // command.
            if (this.EventViewModel.TargetItem.TextBoxVisibility != Visibility.Visible)
            {
                return false;
            }

            return true;
        }


        /// <summary>
        /// 名前変更コマンドの実行
        /// </summary>
        public override void ExecuteRename()
        {
            if (!this.CanExecuteRename())
            {
                return;
            }

            //編集モードでの領域セットのためにスクロールバーの位置を更新
            this.UpdateScrollPosition();

            ImageDataViewModel data = this.EventViewModel.TargetItem as ImageDataViewModel;
            if (data != null)
            {
                //その画像を編集状態にする
                data.IsEditing = true;
            }
        }


        /// <summary>
        /// 削除コマンドの実行可否
        /// </summary>
        /// <returns>実行可否</returns>
        public override bool CanExecuteDelete()
        {
            if (this.EventViewModel == null)
            {
                return false;
            }

            // 編集モードの場合は非表示
            if (this.EventViewModel.TargetItem != null && this.EventViewModel.TargetItem.IsEditing)
            {
                return false;
            }

            // 選択されているアイテムがない場合は、実行しない
            if (!this.HasSelectedItems())
            {
                return false;
            }

            // 詳細ビューの場合は、フォーカスされている画像がムービー以外の場合のみ実行
            if (this.CalendarController.CurrentViewMode == ViewMode.DetailView)
            {
                // In the detail view, delete is refused when the shown image is a movie, even if
                // other selected items are not movies.
                if (CalenderCommonUtil.IsMovieFile(CalendarAddOnMain.CurrentDataModel.SelectedImagePath))
                {
                    return false;
                }
            }

            return true;
        }


        /// <summary>
        /// 削除コマンドの実行
        /// </summary>
        /// <returns>処理結果</returns>
        public override bool ExecuteDelete()
        {
            if (!this.CanExecuteDelete())
            {
                return false;
            }

            this.DeleteSelectedImages();
            return true;
        }

        /// <summary>
        /// 印刷コマンドの実行可否
        /// </summary>
        /// <returns>実行可否</returns>
        public override bool CanExecutePrint()
        {
            if (this.EventViewModel == null)
            {
                return false;
            }

            // 編集モードの場合は非表示
            if (this.EventViewModel.TargetItem != null && this.EventViewModel.TargetItem.IsEditing)
            {
                return false;
            }

            return this.HasSelectedItems();
        }


        /// <summary>
        /// 印刷コマンドの実行
        /// </summary>
        public override void ExecutePrint()
        {
            //表示順に並べられた選択中アイテム群を取得する
            IList<string> paths = new List<string>(EnumSelectedImagePathListOrderByDisplay());

            // フォーカスされているイメージのインデックスを取得
            int focusedIdx = -1;
            if (EventViewModel != null && EventViewModel.TargetItem != null)
            {
                string focusedImage = this.EventViewModel.TargetItem.FullPath;
                // IndexOf gives -1 when the focused item is not among the selected paths. The
                // print call then receives -1.
                focusedIdx = paths.IndexOf(focusedImage);
            }

            // 印刷を実行する
            CalendarAddOnHelper.ExecutePrint(paths, focusedIdx);
        }


        /// <summary>
        /// すべて選択コマンドの実行可否
        /// </summary>
        /// <returns>実行可否</returns>
        public override bool CanExecuteSelectAll()
        {
            if (this.EventViewModel == null)
            {
                return false;
            }

            // 編集モードの場合は非表示
            if (this.EventViewModel.TargetItem != null && this.EventViewModel.TargetItem.IsEditing)
            {
                return false;
            }

            return this.ItemsCount > 0;
        }


        /// <summary>
        /// コンテクストメニューすべて選択コマンドの実行可否
        /// </summary>
        /// <returns>実行可否</returns>
        public override bool CanExecuteContextMenuSelectAll()
        {
            if (this.EventViewModel == null)
            {
                return false;
            }

            // 編集モードの場合は非表示
            if (this.EventViewModel.TargetItem != null && this.EventViewModel.TargetItem.IsEditing)
            {
                return false;
            }


            // The context-menu "select all" is offered only when nothing is selected yet. The
            // toolbar version, CanExecuteSelectAll, has no such limit.
            if (this.GetSelectedItemsCount() > 0)
            {
                return false;
            }
            return this.ItemsCount > 0;
        }

        private void SelectAllBackground(ObservableCollection<ListBoxItemViewModel> itemViewModel, object focusItem)
        {
            using (WaitDialogViewModel viewModel = new WaitDialogViewModel())
            {
                viewModel.Title = ApplicationEnvironment.ApplicationName;
                viewModel.Message = Resources.ProcessingMessage;
                viewModel.IsCloseButtonEnabled = false;  //処理中はクローズボタンを非活性にする

                // ディクショナリを利用して、引数を疑似的に複数にする
                Thread t = new Thread(new ParameterizedThreadStart(ExecuteSelectAllBackground));
                var mapArgs = new Dictionary<string, object>();
                mapArgs.Add("WaitDialogViewModel", viewModel);
                mapArgs.Add("ListBoxItemViewModel", itemViewModel);
                mapArgs.Add("FocusItem", focusItem);
                t.Start(mapArgs);

                // ダイアログの表示
                CalendarAddOnHelper.ExecuteWaitDialog(viewModel);
            }
        }

        private void ExecuteSelectAllBackground(object args)
        {
            // The thread start takes only one object, so the three arguments travel in a
            // dictionary keyed by name. The keys must match the ones SelectAllBackground adds.
            var mapArgs = args as Dictionary<string, object>;
            var viewModel = mapArgs["WaitDialogViewModel"] as WaitDialogViewModel;
            var itemViewModel = mapArgs["ListBoxItemViewModel"] as ObservableCollection<ListBoxItemViewModel>;
            var focusItem = mapArgs["FocusItem"];
            // ThreadException対応
            if (viewModel == null)
            {
                return;
            }
            if (itemViewModel == null)
            {
                return;
            }
            // WaitForDialogを表示された状態で行なうことで排他を実現
            viewModel.WaitForDialogShow();

            this.SelectAllThumbnail(itemViewModel, focusItem);

            // ダイアログを閉じる
            viewModel.Close();
        }

        private void SelectAllThumbnail(ObservableCollection<ListBoxItemViewModel> listBoxItemViewModelList, object FocusItem)
        {
            try
            {
                SelectedAllItems = new ObservableCollection<ListBoxItemViewModel>();
                SelectedAllFocusedItem = FocusItem as ListBoxItemViewModel;

                ListBoxItemViewModel itemViewModel;
                // リストボックスコントロールの内容をループで選択域に追加
                foreach (var item in listBoxItemViewModelList)
                {
                    itemViewModel = item;
                    itemViewModel.IsSelected = true;
                    // フォーカスをグループの先頭に設定
                    if (SelectedAllFocusedItem == null)
                    {
                        SelectedAllFocusedItem = itemViewModel;
                    }

                    SelectedAllItems.Add(itemViewModel);
                }
            }
            catch (Exception ex)
            {
                VAException vaEx = new VAUnknownException(ex.Message, ex);
                throw vaEx;
            }
        }


        /// <summary>
        /// すべて選択コマンドの実行
        /// </summary>
        public override void ExecuteSelectAll()
        {
            if (!this.CanExecuteSelectAll())
            {
                return;
            }

            // フォーカスアイテムは、先頭が無ければ、フォーカスアイテムに設定
            bool hasTargetItem = false;

            // Focus is kept on the current target, or else on the focused item. Only when neither
            // exists does the first thumbnail get focus.
            ImageDataViewModel targetItem = this.EventViewModel.TargetItem as ImageDataViewModel;
            if (targetItem != null)
            {
                hasTargetItem = true;
            }
            else
            {
                targetItem = this.EventViewModel.FocusedItem as ImageDataViewModel;
                if (targetItem != null)
                {
                    hasTargetItem = true;
                }
            }

            foreach (EventViewModel viewModel in this.DataViewModelList)
            {
                // Large events, at or above the configured count, are selected on a worker thread
                // behind a modal wait dialog. Smaller ones are selected inline on the UI thread.
                if (viewModel.ThumbnailViewItemViewModels.Count >= ApplicationEnvironment.BackGroundSelectAllCount)
                {
                    // SelectAllBackground returns only after the wait dialog closes. By then the
                    // worker has filled SelectedAllItems and SelectedAllFocusedItem, which the
                    // action below reads.
                    this.SelectAllBackground(viewModel.ThumbnailViewItemViewModels, targetItem);

                    Action action = () =>
                        {
                            // UpdateInnerSelectedItems()を呼び出して、ViewModel内データを更新
                            if (EventViewModel != null)
                            {
                                // The worker's collected list replaces the view model's selection
                                // as a whole, instead of raising a change for each item.
                                EventViewModel.SelectedItems = SelectedAllItems;

                                // フォーカスがあれば、フォーカスアイテムに設定
                                if (SelectedAllFocusedItem != null)
                                {
                                    SelectedAllFocusedItem.IsFocused = true;
                                    hasTargetItem = true;
                                }

                                this.EventViewModel.UpdateInnerSelectedItems();

                                // フォーカスアイテムをターゲットアイテムに設定する
                                this.EventViewModel.TargetItem = SelectedAllFocusedItem;
                            }
                        };

                    // The action is queued at Input priority so that the selection results are
                    // pushed into the view model on the UI thread, after the dialog has closed.
                    Application.Current.Dispatcher.BeginInvoke(action, System.Windows.Threading.DispatcherPriority.Input, new object[0]);
                }
                else
                {
                    // ListBoxItemViewModelは、IsSelectedがTrueになるとSelectionChanged
                    // 発生し、Selected事項がUpdateされるのでここではUpdateしない。
                    // ここは、ビデオノードを含んだリストを回しているから、先に、ビデオノードを
                    // 選択域が含んでいる場合は、ビデオノードを除外しておくのは、ThumnailViewViewkModel側で対応
                    foreach (var listboxitemViewModel in viewModel.ThumbnailViewItemViewModels)
                    {
                        listboxitemViewModel.IsSelected = true;

                        // フォーカスがなければ、先頭アイテムをフォーカス選択
                        if (!hasTargetItem)
                        {
                            listboxitemViewModel.IsFocused = true;
                            hasTargetItem = true;
                        }
                    }
                    // イベントUpdate UpdateInnerSelectedItemsを呼び出して、ViewModel内データを更新
                    this.EventViewModel.UpdateInnerSelectedItems();
                }
            }
        }

        /// <summary>
        /// ファイルの場所を開くコマンドの実行可否
        /// </summary>
        /// <returns>実行可否</returns>
        public override bool CanExecuteOpenFileLocation()
        {
            if (this.EventViewModel == null)
            {
                return false;
            }

            //targetitem が null なら実行しない
            if (this.EventViewModel.TargetItem == null)
            {
                return false;
            }

            return true;
        }


        /// <summary>
        /// ファイルの場所を開くコマンドの実行
        /// </summary>
        public override void ExecuteOpenFileLocation()
        {
            if (!this.CanExecuteOpenFileLocation())
            {
                return;
            }

            ImageDataViewModel data = this.EventViewModel.TargetItem as ImageDataViewModel;
            if (data != null)
            {
                string dir = Path.GetDirectoryName(data.FilePath);
                string focusedFile = data.FilePath;
                List<string> selectedFiles = this.GetSelectedImagePathList();

                // エクスプローラを開く
                CalendarAddOnHelper.OpenFileLocation(dir, selectedFiles, focusedFile);
            }
        }
        

        /// <summary>
        /// this.DataViewModelListが要素を一つでも持っていればtrue
        /// それ以外はfalse
        /// </summary>
        /// <returns></returns>
        public override bool CanExecuteSort()
        {
            if (this.EventViewModel == null)
            {
                return false;
            }

            return this.ItemsCount > 0;
        }


        /// <summary>
        /// 並べ替えコマンドの実行
        /// </summary>
        /// <param name="type">ソート種別</param>
        /// <param name="order">ソート順序</param>
        public override void ExecuteSort(SortType type, SortOrder order)
        {
            if (!this.CanExecuteSort())
            {
                return;
            }

            // 設定ファイルに設定を保存
            CalendarAddOnMain.Settings.EventSettings.SortOrder = order;
            CalendarAddOnMain.Settings.EventSettings.SortType = type;

            this.Sort(type, order);
        }

        /// <summary>
        /// コンテクストメニュー用の並べ替えコマンドの実行可否
        /// </summary>
        /// <returns>実行可否</returns>
        public override bool CanExecuteContextMenuSort()
        {
            if (this.EventViewModel == null)
            {
                return false;
            }

            // 選択中なら非活性
            int selectedItemsCount = this.GetSelectedItemsCount();
            if (selectedItemsCount > 0)
            {
                return false;
            }

            return true;
        }
        
        /// <summary>
        /// レーティング属性変更コマンドの実行可否
        /// </summary>
        /// <returns>実行可否</returns>
        public override bool CanExecuteChangeRating()
        {
            if (this.EventViewModel == null)
            {
                return false;
            }

            return this.HasSelectedItems();
        }


        /// <summary>
        /// レーティング属性変更コマンドの実行
        /// </summary>
        /// <param name="rate">選択された選択肢</param>
        public override void ExecuteChangeRating(int rate)
        {
            if (!this.CanExecuteChangeRating())
            {
                return;
            }

            // レーティング変更
            bool result = ChangeRating(rate);
            if (result == false)
            {
                return;
            }

            // レーティング選択値設定
            CalendarAddOnMain.CurrentDataModel.CurrentSelectedThumbnailsRate = rate;

            // フォーカスされている画像の情報を更新する
            foreach (ImageDataViewModel targetData in this.GetSelectedImages())
            {
                // Only the focused selected item refreshes the information panel. When none is
                // focused, the panel keeps its old data.
                if (targetData.IsFocused == true)
                {
                    DisplayFileInfoHelper.SetInformationData(targetData.FullPath);
                }
            }
        }


        /// <summary>
        /// 画質補正コマンドの実行可否
        /// </summary>
        /// <returns>実行可否</returns>
        public override bool CanExecuteImageFix()
        {
            if (this.EventViewModel == null)
            {
                return false;
            }

            IList<string> paths = this.GetSelectedImagePathList();

            bool result = CalendarAddOnHelper.CanExecuteImageFix(paths);
            return result;
        }


        /// <summary>
        /// 画質補正コマンドの実行
        /// </summary>
        public override void ExecuteImageFix()
        {
            if (!this.CanExecuteImageFix())
            {
                return;
            }

            // 表示順に並べられた選択中アイテム群を取得する
            IList<string> paths = new List<string>(EnumSelectedImagePathListOrderByDisplay());

            CalendarAddOnHelper.ExecuteImageFix(paths);
        }


        /// <summary>
        /// 特殊効果コマンドの実行可否
        /// </summary>
        /// <returns>実行可否</returns>
        public override bool CanExecuteEffect()
        {
            if (this.EventViewModel == null)
            {
                return false;
            }

            IList<string> paths = this.GetSelectedImagePathList();

            // The effect command checks availability with the same check as image fix.
            bool result = CalendarAddOnHelper.CanExecuteImageFix(paths);
            return result;
        }


        /// <summary>
        /// 特殊効果コマンドの実行
        /// </summary>
        public override void ExecuteEffect()
        {
            if (!this.CanExecuteEffect())
            {
                return;
            }

            // 表示順に並べられた選択中アイテム群を取得する
            IList<string> paths = new List<string>(EnumSelectedImagePathListOrderByDisplay());

            CalendarAddOnHelper.ExecuteEffect(paths);
        }


        /// <summary>
        /// OCRコマンドの実行可否
        /// </summary>
        /// <returns>実行可否</returns>
        public override bool CanExecuteOcr()
        {
            if (this.EventViewModel == null)
            {
                return false;
            }

            IList<string> paths = this.GetSelectedImagePathList();

            bool result = CalendarAddOnHelper.CanExecuteOcr(paths);
            return result;
        }


        /// <summary>
        /// OCRコマンドの実行
        /// </summary>
        public override void ExecuteOcr()
        {
            if (!this.CanExecuteOcr())
            {
                return;
            }

            IList<string> paths = this.GetSelectedImagePathList();

            CalendarAddOnHelper.ExecuteOcr(paths);
        }


        /// <summary>
        /// ムービーキャプチャコマンドの実行可否
        /// </summary>
        /// <returns>実行可否</returns>
        public override bool CanExecuteMovieCapture()
        {
            if (this.EventViewModel == null)
            {
                return false;
            }

            //ムービー以外のファイルが選択されている場合は実行しない
            bool hasNotMovie = this.IsNotMovieSelected();
            // Movie capture needs every selected file to be a movie. The target item's path is
            // what gets captured.
            if (hasNotMovie)
            {
                return false;
            }

            if (this.EventViewModel.TargetItem == null)
            {
                return false;
            }

            return CalendarAddOnHelper.CanExecuteMovieCapture(this.EventViewModel.TargetItem.FullPath);
        }


        /// <summary>
        /// ムービーキャプチャコマンドの実行
        /// </summary>
        public override void ExecuteMovieCapture()
        {
            if (!this.CanExecuteMovieCapture())
            {
                return;
            }

            CalendarAddOnHelper.ExecuteMovieCapture(this.EventViewModel.TargetItem.FullPath);
        }


        /// <summary>
        /// PDF編集コマンドの実行可否
        /// </summary>
        /// <returns>実行可否</returns>
        public override bool CanExecutePdfEdit()
        {
            if (this.EventViewModel == null)
            {
                return false;
            }

            IList<string> paths = this.GetSelectedImagePathList();

            return CalendarAddOnHelper.CanExecutePdfEdit(paths);
        }


        /// <summary>
        /// PDF編集コマンドの実行
        /// </summary>
        public override void ExecutePdfEdit()
        {
            if (!this.CanExecutePdfEdit())
            {
                return;
            }

            IList<string> paths = this.GetSelectedImagePathList();

            CalendarAddOnHelper.ExecutePdfEdit(paths);
        }

        /// <summary>
        /// アクションボタンの実行可否を返す
        /// </summary>
        /// <param name="button">アクションボタンの定義</param>
        /// <returns>アクションボタンの実行可否</returns>
        protected override bool CanExecuteButtonAction(ActionButtonItem button)
        {
            if (this.EventViewModel == null)
            {
                return false;
            }

            if (button != null)
            {
                IList<string> paths = this.GetSelectedImagePathList();

                return CalendarAddOnHelper.CanExecuteButtonAction(button, paths);
            }

            return false;
        }


        /// <summary>
        /// アクションボタンの実行
        /// </summary>
        /// <param name="button">アクションボタンの定義</param>
        protected override void ExecuteButtonAction(ActionButtonItem button)
        {
            IList<string> paths = this.GetSelectedImagePathList();
            CalendarAddOnHelper.ExecuteButtonAction(button, paths);
        }
        #endregion

        //アイテムが選択されていれば、true
        //アイテムが選択されていなければ、false
        private bool HasSelectedItems()
        {
            int count = this.GetSelectedItemsCount();
            return (count > 0);
        }


        #endregion

        #region プロパティ


        /// <summary>
        /// サムネイルの数を取得する
        /// </summary>
        /// <returns>サムネイルの数</returns>
        private int ItemsCount
        {
            get
            {
                int count = 0;

                foreach (EventViewModel viewModel in this.DataViewModelList)
                {
                    count += viewModel.ThumbnailViewItemViewModels.Count;
                }

                return count;
            }
        }

        #endregion

        #region privateメソッド

        /// <summary>
        /// サムネイルビューの情報を更新する
        /// </summary>
        private void UpdateThumnailView()
        {
            // Old view models are unsubscribed and uninitialized before new ones are built, so
            // stale handlers do not fire SelectionChanged.
            this.DataViewModelListClear();

            if (this.EventMasterModel == null)
            {
                return;
            }

            // ViewModelを作成し、サムネイルビューのデータソースに格納
            EventViewModel viewModel = new EventViewModel(this.EventMasterModel, this.EventMasterModel.Images.ToArray());
            viewModel.SelectionChanged += new EventHandler(this.EventViewModel_SelectionChanged);
            this.DataViewModelList.Add(viewModel);

            // ソート結果を格納
            this.Sort(CalendarAddOnMain.Settings.EventSettings.SortType, CalendarAddOnMain.Settings.EventSettings.SortOrder);

            if (this.CalendarController != null)
            {
                // The zoom is applied last, to the view models that were just sorted. Without a
                // controller the default size stays.
                this.ChangeThumbnailImageSize(this.CalendarController.ControlViewController.ZoomRatio);
            }

        }

        /// <summary>
        /// ドラッグアンドドロップの処理の前処理を実行する
        /// </summary>
        /// <param name="parameter">「コマンド引数」こと「プレビュードラッグコマンド引数」</param>
        /// <returns>処理が成功したらtrue、失敗したらfalse</returns>
        protected override bool CanExecutePreviewDragCommand(object parameter)
        {
            IDataObject dragData = parameter as IDataObject;
            if (dragData == null)
            {
                return false;
            }
            // The drag data is stored before the later checks, so it is kept even when those
            // checks return false.
            this.DragData = dragData;

            //マウスカーソルの位置を取得する
            Point? MouseScreenPosition = dragData.GetData("MouseScreenPosition") as Point?;
            if (!MouseScreenPosition.HasValue)
            {
                return false;
            }
            ImageDataViewModel selectedItem = dragData.GetData("PrimaryImage") as ImageDataViewModel;
            if (selectedItem == null)
            {
                return false;
            }

            //ドラッグ中のボックスの見た目を調整する
            foreach (ImageDataViewModel im in this.EventViewModel.SelectedItems)
            {
                im.IsDragging = true;
                // Half opacity marks the dragged thumbnails. DisposeDragData restores opacity 1
                // and clears IsDragging for the same selection.
                im.ThumbnailOpacity = 0.5;
            }
            int dragCount = this.EventViewModel.SelectedItems.Count;

            //ドラッグ中のボックス表示
            if (this.DragGhost == null)
            {
                //サムネイルのサイズを取得する
                Size imageSize = CalenderCommonUtil.GetThumbnailSize();
                //ドラッグ中のボックスを作成する
                this.DragGhost = CommonEventFoctory.CreateDragGhost(MouseScreenPosition, selectedItem, imageSize, dragCount);
                // The ghost is shown at the mouse screen position taken from the drag data, sized
                // to the thumbnail size.
                this.DragGhost.Show();
                    
            }

            return true;
        }
            

        /// <summary>
        /// ドラッグデータの破棄処理を実行する
        /// </summary>
        /// <param name="data">ドラッグデータ</param>
        protected override void DisposeDragData(IDataObject data)
        {
            //ドラッグ中のボックスの見た目をドラッグ前の状態に戻す
            if (this.EventViewModel != null)
            {
                foreach (ImageDataViewModel im in this.EventViewModel.SelectedItems)
                {
                    if (im != null)
                    {
                        im.IsDragging = false;
                        im.ThumbnailOpacity = 1;
                    }
                }
            }

            base.DisposeDragData(data);
            // Called with null arguments to recompute the average rating and the thumbnail button
            // state after the drag state is reset. The handler does not read its arguments.
            this.EventViewModel_SelectionChanged(null, null);
        }

        #endregion

        #region キーボード入力関連

        /// <summary>
        /// コマンド
        /// </summary>
        private ICommand _keyCommand;

        /// <summary>
        /// コマンド
        /// </summary>
        public ICommand KeyCommand
        {
            get
            {
                if (this._keyCommand == null)
                {
                    // No execute action is given. The command exists only so that its CanExecute
                    // can block key input while a name is being edited.
                    this._keyCommand = new DelegateCommand((Action)null, this.CanExecuteKeyInput);
                }
                return this._keyCommand;
            }
        }

        /// <summary>
        /// キーボード入力コマンドの実行可否
        /// </summary>
        /// <param name="parameter">パラメータ</param>
        /// <returns>処理結果</returns>
        private bool CanExecuteKeyInput(object parameter)
        {
            if (this.EventViewModel == null)
            {
                return false;
            }

            // 編集モードの場合は非表示
            if (this.EventViewModel.TargetItem != null && this.EventViewModel.TargetItem.IsEditing)
            {
                return false;
            }

            return true;
        }

        #endregion

        #region 編集モード中にScrollBarの選択領域を編集対象アイテムに合わせる処理

        /// <summary>
        /// スクロールバーの位置を更新するためのコマンドを取得、設定します。
        /// </summary>
        /// <remarks>バインド対象</remarks>
        public ICommand UpdateScrollPositionCommand { get; set; }

        /// <summary>
        /// 編集モード中にScrollBarの選択領域を編集対象アイテムに合わせる処理を実行する。
        /// </summary>
        private void UpdateScrollPosition()
        {
            // The scroll command runs only when it is bound and reports that it can execute.
            // Renaming needs the edited item's area set first.
            if (this.UpdateScrollPositionCommand != null &&
                 DelegateCommand.RaiseCanExecuteCommand(this.UpdateScrollPositionCommand, null))
            {
                DelegateCommand.RaiseExecuteCommand(this.UpdateScrollPositionCommand, null);
            }
        }
        #endregion

        #region サムネイルビューのボタンの活性／非活性

        /// <summary>
        /// サムネイルビューのボタンの活性／非活性を切り替える
        /// </summary>
        private void ChangeThumbnailViewModeButton()
        {
            // The controller is looked up again on each call, because the control view's
            // DataContext may change. A missing controller leaves the button unchanged.
            _Controller = this.CalendarController.ControlView.DataContext as ControlViewController;
            if (_Controller == null)
            {
                return;
            }

            if (GetSelectedItemsCount() > 0)
            {
                _Controller.ThumbnailViewModeButtonIsEnabled = true;
            }
            else
            {
                _Controller.ThumbnailViewModeButtonIsEnabled = false;
            }
        }
        #endregion

        #region サムネイルビュー再選択処理

        /// <summary>
        /// サムネイルビューで選択された選択域
        /// </summary>
        private List<int> _selectionForRestore = new List<int>();

        /// <summary>
        /// サムネイルビューで再び表示した場合にフォーカスされていたアイテムのファイルID
        /// </summary>
        private int _targetItemForRestore = -1;

        /// <summary>
        /// サムネイルビューで再び表示した場合にフォーカスされていたアイテムのパス
        /// </summary>
        private string _targetItemPathForRestore = null;

        /// <summary>
        /// サムネイルビューのイメージ格納オブジェクト
        /// </summary>
        private IList<string> _backupPathList = null;

        /// <summary>
        /// 処理対象の画像群(それに関わる情報も含む)を退避する
        /// </summary>
        internal override void SaveSelection()
        {
            // 初期化
            _selectionForRestore.Clear();
            _targetItemForRestore = -1;
            _targetItemPathForRestore = null;
            _backupPathList = null;

            if (EventViewModel == null)
            {
                return;
            }

            // Selection is saved as file IDs, not as view model references. The view models can be
            // rebuilt before RestoreSelection runs.
            foreach (ImageDataViewModel item in EventViewModel.SelectedItems)
            {
                this._selectionForRestore.Add(item.FileId);
            }

            // The loop works on a copy of the selection. Clearing IsSelected may change
            // SelectedItems, and changing it would break an enumeration of the live collection.
            ListBoxItemViewModel[] itemViewModels = this.EventViewModel.SelectedItems.ToArray();
            foreach (ListBoxItemViewModel item in itemViewModels)
            {
                ImageDataViewModel itemViewModel = (ImageDataViewModel)item;
                itemViewModel.IsSelected = false;
            }

            ImageDataViewModel target = this.EventViewModel.TargetItem as ImageDataViewModel;
            if (target != null)
            {
                this._targetItemForRestore = target.FileId;
                this._targetItemPathForRestore = target.ImageData.FullPath;
                // The full path list is kept in display order only when a target exists.
                // GetNextItemForRestore needs it to find a neighbour when the target is gone.
                this._backupPathList = EventViewModel.GetsPathList();
            }
        }

        /// <summary>
        /// 該当するパスのImageViewModelを取得する
        /// </summary>
        /// <param name="path">パス</param>
        /// <returns>該当するパスのImageViewModel</returns>
        private ImageDataViewModel GetImageDataViewModel(String path)
        {
            foreach (ImageDataViewModel image in EventViewModel.ThumbnailViewItemViewModels)
            {
                if (image != null && path == image.FullPath)
                {
                    return image;
                }
            }

            return null;
        }

        /// <summary>
        /// 次に選択するアイテムパスを取得する
        /// </summary>
        /// <returns>次に選択するアイテムパス</returns>
        private ImageDataViewModel GetNextItemForRestore()
        {
            ImageDataViewModel nextImage = null;

            // 選択&フォーカスしていた画像が、表示中の画像に含まれている場合
            if (_backupPathList.Contains(_targetItemPathForRestore))
            {
                //位置索引を取得する
                int index = _backupPathList.IndexOf(_targetItemPathForRestore);

                // 順方向探索
                for (int i = index; i < _backupPathList.Count; i++)
                {
                    String path = _backupPathList[i];
                    ImageDataViewModel result = GetImageDataViewModel(path);
                    if (result != null)
                    {
                        nextImage = result;
                        break;
                    }
                }

                // 不成功の時は、逆方向探索
                if (nextImage == null)
                {
                    // The backward search starts at the same index as the forward one. It only
                    // runs when nothing at or after the old position survived. For example, backup
                    // [a, b, c] with target b and b, c deleted: the forward pass finds nothing,
                    // and the backward pass returns a.
                    for (int i = index; i > -1; i--)
                    {
                        String path = _backupPathList[i];
                        ImageDataViewModel result = GetImageDataViewModel(path);
                        if (result != null)
                        {
                            nextImage = result;
                            break;
                        }
                    }
                }
            }

            // In the detail view an empty selection would leave nothing shown, so the found item
            // also becomes the selected item. nextImage may be null here, and then it is assigned
            // as null.
            if (this.CalendarController.CurrentViewMode == ViewMode.DetailView)
            {
                //選択アイテムが無い場合は、アイテム選択を改めて行う
                if (EventViewModel.SelectedItems == null || EventViewModel.SelectedItems.Count == 0)
                {
                    EventViewModel.SelectedItem = nextImage;
                }
            }

            return nextImage;
        }

        /// <summary>
        /// サムネイルビューで此方を表示した場合に、以下の処理を行う
        /// <para/>1)　直前までサムネイルビューで選択していたもののうち削除されていないものを選択する
        /// <para/>2) 直前までサムネイルビューでフォーカスされていたアイテムが削除されていない場合、フォーカスされていたアイテムを選択する
        /// <para/>3) 直前までフォーカスされていたアイテムが削除された場合は、削除位置より後方(末尾アイテムが削除されていた場合は、一番後ろのアイテム)を選択する
        /// </summary>
        internal override void RestoreSelection()
        {
            if (this.EventViewModel == null)
            {
                return;
            }

            bool hasTargetItem = false;
            ImageDataViewModel nextTargetItem = null;
            foreach (ImageDataViewModel item in this.EventViewModel.ThumbnailViewItemViewModels)
            {
                // Items whose IDs were not saved are deselected, so the restored selection matches
                // exactly the surviving saved items.
                bool thisSelected = _selectionForRestore.Contains(item.FileId);
                bool thisTarget = (item.FileId == _targetItemForRestore);
                item.IsSelected = thisSelected;
                if (thisTarget)
                {
                    hasTargetItem = true;
                }
            }

            // フォーカスしていたアイテムが削除された場合
            // 次のフォーカスアイテムを探索して選択
            if (this._targetItemForRestore != -1 && !hasTargetItem)
            {
                nextTargetItem = GetNextItemForRestore();
            }

            if (nextTargetItem != null)
            {
                // フォーカスアイテムはここで入れ替え
                ExecuteRestoreFocusItem(nextTargetItem);
            }

            // リストアを行った場合は、保存した状態をクリアする
            this._selectionForRestore.Clear();
            this._targetItemForRestore = -1;
            this._targetItemPathForRestore = null;
            this._backupPathList = null;
        }
        #endregion

        #region 破棄

        /// <summary>
        /// 表示しているイベント分のViewModelを破棄する
        /// </summary>
        private void DataViewModelListClear()
        {
            if (this.DataViewModelList == null)
            {
                return;
            }

            foreach (EventViewModel eventViewModel in this.DataViewModelList)
            {
                eventViewModel.SelectionChanged -= new EventHandler(this.EventViewModel_SelectionChanged);
                eventViewModel.Uninitialize();
            }
            this.DataViewModelList.Clear();
        }

        #endregion
    }
}
