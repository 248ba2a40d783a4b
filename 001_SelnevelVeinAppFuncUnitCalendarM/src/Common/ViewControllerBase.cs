/*
 * Abstract base for the calendar's view controllers. It holds capability flags, sort settings, a
 * data model whose change events go to an overridable handler, and lazily built commands for
 * view-mode changes, file-name visibility, drag and drop and add-on action buttons. Most
 * Can/Execute methods return false or do nothing, and derived views override them; the
 * action-button command routes each button to one of these by its ItemId. The constructor hooks
 * the application setting model and OnInitialize hooks the current data model; OnUninitialize
 * removes both hooks and tears down thumbnails, context-menu items and action buttons. CreateView
 * must run before any command that uses CalendarController.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using Selnevel.VeinApp.Common.AddOn;
using Selnevel.VeinApp.Common.CommonClasses;
using Selnevel.VeinApp.Common.CommonControl;
using Selnevel.VeinApp.Common.Defines;
using Selnevel.VeinApp.CommonCustomControl;
using Selnevel.VeinApp.CommonCustomControl.CommonImage;
using Selnevel.VeinApp.CommonCustomControl.ViewModel;
using Selnevel.VeinApp.Common.Exceptions;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.Common.Constants;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.Common.Helper;
using Selnevel.VeinApp.FuncUnit.CommonEvent.CommonThumbnailGroupViewer;
using System.Collections;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.DataTemplateSelectors;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Threading;

namespace Selnevel.VeinApp.FuncUnit.Calendar.Main.Common
{
    /// <summary>
    /// 共通機能プロパティ
    /// </summary>
    public abstract class ViewControllerBase : ViewModelBase
    {
        /// <summary>
        /// 表示モード会チェンジ可能
        /// </summary>
        internal bool _canViewModeChange;

        /// <summary>
        /// ズーム可能
        /// </summary>
        internal bool _canZoom;

        /// <summary>
        /// サムネイル表示可能
        /// </summary>
        internal bool _canThumbnailView;

        /// <summary>
        /// 詳細表示可能
        /// </summary>
        internal bool _canDetailView;
        object jumpTarget;

        /// <summary>
        /// データモデル
        /// </summary>
        internal DataModelBase model;

        /// <summary>
        /// 表示モード会チェンジ可能
        /// </summary>
        public virtual bool CanViewModeChange
        {
            // The four capability properties are virtual, so a derived view can compute a flag
            // instead of storing it; the protected setter writes the same backing field the
            // constructor initialises.
            get { return _canViewModeChange; }
            protected set { _canViewModeChange = value; }
        }

        /// <summary>
        /// ズーム可能
        /// </summary>
        public virtual bool CanZoom
        {
            get { return _canZoom; }
            protected set { _canZoom = value; }
        }

        /// <summary>
        /// サムネイル表示可能
        /// </summary>
        public virtual bool CanThumbnailView
        {
            get { return _canThumbnailView; }
            protected set { _canThumbnailView = value; }
        }

        /// <summary>
        /// 詳細表示可能
        /// </summary>
        public virtual bool CanDetailView
        {
            get { return _canDetailView; }
            protected set { _canDetailView = value; }
        }

        /// <summary>
        /// ソートの利用可否
        /// </summary>
        public bool IsSortable { get; protected set; }

        /// <summary>
        /// ソート種類
        /// </summary>
        public SortClassification SortClassification { get; set; }

        /// <summary>
        /// ソート方法
        /// </summary>
        public SortOrder SortOrder { get; set; }

        /// <summary>
        /// Static and read on every get, so it always reflects the current setting; views are told
        /// to re-read it through the "FileNameVisibility" notification raised when the
        /// configuration settings change.
        /// </summary>
        public static Visibility FileNameVisibility
        {
            get
            {
                // Visible only when the application data model exists and its general setting asks
                // for file names; a missing model gives Collapsed instead of a null dereference.
                bool result = CalendarAddOnMain.ApplicationCurrentDataModel != null
                    && CalendarAddOnMain.ApplicationCurrentDataModel.ApplicationSettingDataModel.CurrentConfigurationSettings.GeneralSetting.DisplayFileName;
                return true == result ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Each assignment raises a change notification, even when the same value is assigned
        /// again; ReviseJumpTargetValue is the hook for derived views to correct a value that fits
        /// no view.
        /// </summary>
        public object JumpTarget
        {
            get { return jumpTarget; }
            set
            {
                jumpTarget = value;
                OnPropertyChanged("JumpTarget");
            }
        }

        #region プロパティ

        /// <summary>
        /// The setter moves the PropertyChanged subscription from the old model to the new one, so
        /// OnModelPropertyChanged only ever hears from the model currently assigned.
        /// </summary>
        internal virtual DataModelBase Model
        {
            get { return model; }
            set
            {
                // Assigning the same instance again returns here, so it neither subscribes a
                // second time nor raises "Model".
                if (model == value)
                {
                    return;
                }
                // Removing with a new delegate works because delegates compare equal when target
                // and method match; null models are skipped on both sides, so null may be assigned
                // to detach.
                if (model != null)
                {
                    model.PropertyChanged -= new PropertyChangedEventHandler(OnModelPropertyChanged);
                }
                model = value;
                if (model != null)
                {
                    model.PropertyChanged += new PropertyChangedEventHandler(OnModelPropertyChanged);
                }
                OnPropertyChanged("Model");
            }
        }

        /// <summary>
        /// Set while a drag is in progress; DisposeDragData closes it and sets it back to null when
        /// the drag ends.
        /// </summary>
        internal DragGhost DragGhost { get; set; }

        /// <summary>
        /// メインウィンドウ
        /// </summary>
        protected Window OwnerWindow { get; set; }

        /// <summary>
        /// カレンダー機能コントローラー
        /// </summary>
        protected CalendarController CalendarController { get; set; }

        #endregion プロパティ

        #region 生成/破棄

        /// <summary>
        /// コンストラクタ
        /// </summary>
        protected ViewControllerBase()
        {
            // Sorting starts enabled, by date in the First order; view-mode change and zoom start
            // off, detail and thumbnail views start on, and derived constructors may change these
            // afterwards.
            IsSortable = true;
            this.SortClassification = SortClassification.Date;
            this.SortOrder = SortOrder.First;

            // デフォルト値
            _canViewModeChange = false;
            _canZoom = false;
            _canDetailView = true;
            _canThumbnailView = true;
            // Routes this object's own notifications, such as "Model" or "JumpTarget", to the
            // overridable OnPropertyChanged(sender, e); OnUninitialize detaches it.
            this.PropertyChanged += new PropertyChangedEventHandler(this.OnPropertyChanged);
            // CalendarAddOnMain.ApplicationCurrentDataModel must already exist when any controller
            // is constructed, since it is dereferenced here without a check; the matching removal
            // is in OnUninitialize.
            CalendarAddOnMain.ApplicationCurrentDataModel.ApplicationSettingDataModel.PropertyChanged += this.OnApplicationSettingDataModelPropertyChanged;
        }

        #endregion 生成/破棄

        #region Commnad用プロパティ/メソッド

        private ICommand _ZoomCommand;
        /// <summary>
        /// ズームコマンド
        /// </summary>
        public ICommand ZoomCommand
        {
            get
            {
                // The command is built on first access and then cached, so every binding and the
                // settings handler share one instance; the other command getters below follow the
                // same pattern.
                if (_ZoomCommand == null)
                {
                    _ZoomCommand = new RelayCommand(OnZoom);
                }
                return _ZoomCommand;
            }
        }

        /// <summary>
        /// ズームイベントを受けて発行されるメソッド
        /// </summary>
        protected virtual void OnZoom(object parameter)
        {
        }

        private ICommand _ViewModeChangeCommand;
        /// <summary>
        /// 表示モードチェンジコマンド
        /// </summary>
        public ICommand ViewModeChangeCommand
        {
            get
            {
                if (_ViewModeChangeCommand == null)
                {
                    _ViewModeChangeCommand = new RelayCommand(OnViewModeChanged);
                }
                return _ViewModeChangeCommand;
            }
        }

        /// <summary>
        /// 表示モード変更イベントを受けて発行されるメソッド
        /// </summary>
        /// <param name="parameter"></param>
        protected virtual void OnViewModeChanged(object parameter)
        {
            // Only a boxed ViewMode value passes this cast; a string such as "Month" or any other
            // type gives null and the command is ignored.
            ViewMode? mode = parameter as ViewMode?;
            if (mode == null)
            {
                return;
            }
            // Depends on CreateView having stored the CalendarController beforehand.
            CalendarController.ChangeViewMode(mode.Value);
        }

        private ICommand _ChangeFileNameVisibilityCommand;
        /// <summary>
        /// ファイル名の表示/非表示変更コマンド
        /// </summary>
        public ICommand ChangeFileNameVisibilityCommand
        {
            get
            {
                if (_ChangeFileNameVisibilityCommand == null)
                {
                    _ChangeFileNameVisibilityCommand = new RelayCommand(ExecuteChangeFileNameVisibility, CanExecuteChangeFileNameVisibility);
                }
                return _ChangeFileNameVisibilityCommand;
            }
        }

        /// <summary>
        /// ファイル名の表示/非表示を変更を実行可能か？
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        protected virtual bool CanExecuteChangeFileNameVisibility(object param)
        {
            // Accepts either a Visibility value or a string; every other parameter type, and null,
            // leaves the result false.
            bool ret = false;
            // Enum.tryParse()は非常に重いため文字列で取得している。
            string str = param as string;
            if (str != null)
            {
                Type visibilityClassType = typeof(Visibility);
                // Enum.Parse accepts member names as well as numeric text, so "Visible" parses to
                // a member while "7" parses to an undefined value that the IsDefined check below
                // rejects.
                object pareseResutl = Enum.Parse(visibilityClassType, str);
                if (Enum.IsDefined(visibilityClassType, pareseResutl))
                {
                    ret = true;
                }
                return ret;
            }

            // This is the branch taken by the settings handler, which passes FileNameVisibility as
            // a real Visibility value.
            if (param is Visibility)
            {
                return true;
            }
            return ret;
        }


        /// <summary>
        /// ファイル名の表示/非表示を変更を実行
        /// </summary>
        /// <param name="param"></param>
        protected virtual void ExecuteChangeFileNameVisibility(object param)
        {
            // The validity check is repeated here, so a caller that executes without asking
            // CanExecute first still cannot pass an unusable parameter.
            if (!CanExecuteChangeFileNameVisibility(param))
            {
                return;
            }

            // Collapsed is only a starting value; both branches below overwrite it for any
            // parameter that passed the check.
            Visibility result = Visibility.Collapsed;
            // Enum.tryParse()は非常に重いため文字列で取得している。
            string str = param as string;
            // A string such as "Visible" becomes Visibility.Visible, and the result is handed to
            // the overridable ChangeFileNameVisible, which does nothing in this class.
            if (str != null)
            {
                Type visibilityClassType = typeof(Visibility);
                object pareseResutl = Enum.Parse(visibilityClassType, str);
                result = (Visibility)pareseResutl;
            }
            else if (param is Visibility)
            {
                result = (Visibility)param;
            }

            this.ChangeFileNameVisible(result);
        }

        /// <summary>
        /// ファイル名の表示/非表示を変更
        /// </summary>
        /// <param name="visibility"></param>
        protected virtual void ChangeFileNameVisible(Visibility visibility)
        {
        }

        #endregion Commnad用プロパティ/メソッド

        #region 公開メソッド

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="controller"></param>
        public virtual void CreateView(Window owner, CalendarController controller)
        {
            // Stores the owner window and the controller that commands such as the view-mode
            // change rely on; derived views call this base before building their own content.
            this.OwnerWindow = owner;
            this.CalendarController = controller;
        }

        /// <summary>
        /// 各関数機能に合わせた初期値に設定する
        /// (例:UserSettingから共通の項目以外を取得し、初期値として反映)
        /// </summary>
        public virtual void SetDefaultDisp()
        {
        }

        /// <summary>
        /// 表示更新(データベースの再取得)
        /// </summary>
        /// <param name="id">ステータスバー表示ID</param>
        public virtual bool UpdateView(string id)
        {
            // The base reports success without reloading anything; derived views override this to
            // requery the data and return whether it succeeded.
            return true;
        }

        /// <summary>
        /// 初期化
        /// </summary>
        protected override void OnInitialize()
        {
            // Subscribed here rather than in the constructor, so the handler stays attached only
            // between OnInitialize and OnUninitialize.
            CalendarAddOnMain.CurrentDataModel.PropertyChanged += new PropertyChangedEventHandler(this.CurrentDataModelPropertyChanged);
        }

        /// <summary>
        /// 解放
        /// </summary>
        protected override void OnUninitialize()
        {
            // Resets the shared thumbnail image manager before this controller's handlers are
            // detached.
            VAThumbnailImageManager.Instance.reset();
            // Each subscription made in the constructor or in OnInitialize is removed here;
            // without this the long-lived models would keep the controller alive and keep calling
            // it.
            this.PropertyChanged -= new PropertyChangedEventHandler(this.OnPropertyChanged);

            // CalendarAddOnに渡すモデル
            CalendarAddOnMain.CurrentDataModel.PropertyChanged -= new PropertyChangedEventHandler(this.CurrentDataModelPropertyChanged);
            CalendarAddOnMain.ApplicationCurrentDataModel.ApplicationSettingDataModel.PropertyChanged -= this.OnApplicationSettingDataModelPropertyChanged;

            // Each context-menu item is uninitialised before the list is cleared and the property
            // set to null, so a second teardown skips this block.
            if (this.ContextMenuItemViewModels != null)
            {
                foreach (FileMenuItemViewModel menuItem in this.ContextMenuItemViewModels)
                {
                    menuItem.Uninitialize();
                }
                this.ContextMenuItemViewModels.Clear();
                this.ContextMenuItemViewModels = null;
            }

            // The action-button collection is emptied but kept, so the lazy getter still returns
            // the same instance afterwards.
            if (this.ActionButtonCollection != null)
            {
                this.ActionButtonCollection.Clear();
            }
        }

        #endregion 公開メソッド

        #region 継承先から利用される処理

        /// <summary>
        /// 画像リストを取得
        /// </summary>
        /// <returns></returns>
        internal virtual List<string> GetSelectedImagePathList()
        {
            // The base returns an empty list, never null, so CanExecuteOpen and the print-button
            // checks report nothing selected unless a derived view overrides this.
            var imgPathList = new List<string>();
            return imgPathList;
        }

        /// <summary>
        /// 表示状態を戻す
        /// </summary>
        internal virtual void RestoreDisp()
        {
        }

        /// <summary>
        /// 選択する項目を設定
        /// </summary>
        internal virtual void SetSelectImage()
        {
        }

        internal virtual void SetKeyboardFocus()
        {
        }

        /// <summary>
        /// 左部情報表示エリア表示更新
        /// </summary>
        internal virtual void UpdateInformationView()
        {
        }

        internal virtual void SaveSelection()
        {
        }

        internal virtual void RestoreSelection()
        {
        }

        /// <summary>
        /// どのビューにも該当しないジャンプ値を再調整するメソッド
        /// </summary>
        internal virtual void ReviseJumpTargetValue()
        {
        }
        #endregion 継承元から利用される処理

        #region イベント

        /// <summary>
        /// ViewControlBaseのプロパティが変更された際に発生するメソッド
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected virtual void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// Receives PropertyChanged from whichever model the Model setter currently has subscribed;
        /// the base ignores it.
        /// </summary>
        protected virtual void OnModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// アプリの共通設定が更新された時に発生するメソッド
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected virtual void OnApplicationSettingDataModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                // This exception is raised inside the try block, so callers receive it wrapped as
                // a VAUnknownException.
                if (e == null)
                {
                    throw new ArgumentNullException("e");
                }

                //表示/非表示の変更
                if ("CurrentConfigurationSettings".Equals(e.PropertyName))
                {
                    if (this.ChangeFileNameVisibilityCommand != null)
                    {
                        // Pushes the freshly read visibility through the command, so
                        // ChangeFileNameVisible in the derived view applies it, and then notifies
                        // bindings to re-read FileNameVisibility.
                        this.ChangeFileNameVisibilityCommand.Execute(FileNameVisibility);
                    }
                    this.OnPropertyChanged("FileNameVisibility");
                }
            }
            catch (VAException)
            {
                // VA exceptions pass through unchanged, out-of-memory becomes a
                // VAOutOfMemoryException and anything else becomes a VAUnknownException, each
                // keeping the original as its inner exception; the other handlers in this class
                // use the same scheme.
                throw;
            }
            catch (System.OutOfMemoryException exception)
            {
                throw new VAOutOfMemoryException(exception.Message, exception);
            }
            catch (System.Exception exception)
            {
                throw new VAUnknownException(exception.Message, exception);
            }
        }

        /// <summary>
        /// DataModelの共通化されている変数が変更されたイベントを受けて、反映処理を実行する
        /// </summary>
        /// <param name="sender">トリガーとなるインスタンス</param>
        /// <param name="e">データモデルに実装してある変更されたイベントの引数</param>
        protected virtual void CurrentDataModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                // As above, a null argument reaches the caller as a VAUnknownException.
                if (e == null)
                {
                    throw new ArgumentNullException("e");
                }
                // The base handles no property names; derived controllers override this method to
                // react to shared data-model changes.
                switch (e.PropertyName)
                {
                }
            }
            catch (VAException)
            {
                throw;
            }
            catch (System.OutOfMemoryException exception)
            {
                throw new VAOutOfMemoryException(exception.Message, exception);
            }
            catch (System.Exception exception)
            {
                throw new VAUnknownException(exception.Message, exception);
            }
        }

        /// <summary>
        /// 開くボタンを押下できるか？
        /// </summary>
        /// <returns>「真」押下可能/「偽」押下不可</returns>
        public virtual bool CanExecuteOpen()
        {
            // Enabled only when at least one path is selected; a null list from an override counts
            // as no selection, so 0 paths and null both give false.
            List<string> pathlist = GetSelectedImagePathList();
            if (pathlist == null)
            {
                return false;
            }
            return 0 < pathlist.Count;
        }

        /// <summary>
        /// 開く処理
        /// </summary>
        public virtual void ExecuteOpen()
        {
        }

        /// <summary>
        /// 名前の変更ボタンを押下できるか？
        /// </summary>
        /// <returns>「真」押下可能/「偽」押下不可</returns>
        public virtual bool CanExecuteRename()
        {
            // The Can* checks that follow return false in this class, so every button stays
            // disabled until a derived view overrides the matching check.
            return false;
        }

        /// <summary>
        /// 名前の変更処理
        /// </summary>
        public virtual void ExecuteRename()
        {
        }

        /// <summary>
        /// 削除ボタンを押下できるか？
        /// </summary>
        /// <returns>「真」押下可能/「偽」押下不可</returns>
        public virtual bool CanExecuteDelete()
        {
            return false;
        }

        /// <summary>
        /// 削除処理
        /// </summary>
        public virtual bool ExecuteDelete()
        {
            // Unlike the other Execute methods, delete reports a result; the base returns false
            // because it deletes nothing.
            return false;
        }

        /// <summary>
        /// 画像を印刷ボタンを押下できるか？
        /// </summary>
        /// <returns>「真」押下可能/「偽」押下不可</returns>
        public virtual bool CanExecutePrint()
        {
            return false;
        }

        /// <summary>
        /// 印刷処理
        /// </summary>
        public virtual void ExecutePrint()
        {
        }

        /// <summary>
        /// すべてを選択ボタンを押下できるか？
        /// </summary>
        /// <returns>「真」押下可能/「偽」押下不可</returns>
        public virtual bool CanExecuteSelectAll()
        {
            return false;
        }

        /// <summary>
        /// コンテキストメニューですべてを選択ボタンを押下できるか？
        /// </summary>
        /// <returns></returns>
        public virtual bool CanExecuteContextMenuSelectAll()
        {
            return false;
        }

        /// <summary>
        /// すべてを選択処理
        /// </summary>
        public virtual void ExecuteSelectAll()
        {
        }


        /// <summary>
        /// ファイルの場所を開くボタンを押下できるか？
        /// </summary>
        /// <returns>「真」押下可能/「偽」押下不可</returns>
        public virtual bool CanExecuteOpenFileLocation()
        {
            return false;
        }

        /// <summary>
        /// ファイルの場所を開く処理
        /// </summary>
        public virtual void ExecuteOpenFileLocation()
        {
        }

        /// <summary>
        /// 並び替えボタンを押下できるか？
        /// </summary>
        /// <returns>「真」押下可能/「偽」押下不可</returns>
        public virtual bool CanExecuteSort()
        {
            return false;
        }

        /// <summary>
        /// コンテキストメニューで並び替えボタンを押下できるか？
        /// </summary>
        /// <returns></returns>
        public virtual bool CanExecuteContextMenuSort()
        {
            return false;
        }

        /// <summary>
        /// 並び替え処理
        /// </summary>
        public virtual void ExecuteSort(SortType type, SortOrder order)
        {
        }

        #region レーティング処理

        /// <summary>
        /// レーティングを変更ボタンを押下できるか？
        /// </summary>
        /// <returns>「真」押下可能/「偽」押下不可</returns>
        public virtual bool CanExecuteChangeRating()
        {
            return false;
        }

        /// <summary>
        /// レーティングを変更処理
        /// </summary>
        public virtual void ExecuteChangeRating(int rate)
        {
        }

        #endregion レーティング処理

        #region 各アドオンの呼び出し

        /// <summary>
        /// イベント情報ボタンを押下できるか？
        /// </summary>
        /// <returns>「真」押下可能/「偽」押下不可</returns>
        public virtual bool CanExecuteShowEvent()
        {
            return false;
        }

        /// <summary>
        /// イベント情報の表示/非表示を切り替える
        /// </summary>
        public virtual void ExecuteShowEvent(EventBarVisibility visible)
        {
        }

        /// <summary>
        /// イベント情報を登録ボタンを押下できるか？
        /// </summary>
        /// <returns>「真」押下可能/「偽」押下不可</returns>
        public virtual bool CanExecuteRegisterEvent()
        {
            return false;
        }

        /// <summary>
        /// イベント情報を登録する処理
        /// </summary>
        public virtual void ExecuteRegisterEvent()
        {
        }

        /// <summary>
        /// 画像補正ボタンを押下できるか？
        /// </summary>
        /// <returns>「真」押下可能/「偽」押下不可</returns>
        public virtual bool CanExecuteImageFix()
        {
            return false;
        }

        /// <summary>
        /// 画像補正処理
        /// </summary>
        public virtual void ExecuteImageFix()
        {
        }

        /// <summary>
        /// エフェクトボタンを押下できるか？
        /// </summary>
        /// <returns>「真」押下可能/「偽」押下不可</returns>
        public virtual bool CanExecuteEffect()
        {
            return false;
        }

        /// <summary>
        /// エフェクト選択処理
        /// </summary>
        public virtual void ExecuteEffect()
        {
        }

        /// <summary>
        /// OCRボタンを押下できるか？
        /// </summary>
        /// <returns>「真」押下可能/「偽」押下不可</returns>
        public virtual bool CanExecuteOcr()
        {
            return false;
        }

        /// <summary>
        /// OCR処理
        /// </summary>
        public virtual void ExecuteOcr()
        {
        }

        /// <summary>
        /// 動画キャプチャボタンを押下できるか？
        /// </summary>
        /// <returns>「真」押下可能/「偽」押下不可</returns>
        public virtual bool CanExecuteMovieCapture()
        {
            return false;
        }

        /// <summary>
        /// 動画キャプチャ処理
        /// </summary>
        public virtual void ExecuteMovieCapture()
        {
        }

        /// <summary>
        /// PDF編集ボタンを押下できるか？
        /// </summary>
        /// <returns>「真」押下可能/「偽」押下不可</returns>
        public virtual bool CanExecutePdfEdit()
        {
            return false;
        }

        /// <summary>
        /// PDF編集処理
        /// </summary>
        public virtual void ExecutePdfEdit()
        {
        }
        #endregion 各アドオンの呼び出し

        #endregion イベント

        #region ドラッグ＆ドロップ

        /// <summary>
        /// ドラッグアンドドロップで利用される操作対象
        /// </summary>
        protected IDataObject DragData { get; set; }

        /// <summary>
        /// Built with no execute action, so only the can-execute predicate below carries any
        /// behaviour; the base refuses every preview drag.
        /// </summary>
        private ICommand previewDragCommand;
        public ICommand PreviewDragCommand
        {
            get
            {
                if (this.previewDragCommand == null)
                {
                    this.previewDragCommand = new DelegateCommand(null, this.CanExecutePreviewDragCommand);
                }
                return this.previewDragCommand;
            }
        }

        /// <summary>
        /// プレビュードラックコマンドが呼び出された際にドラックを許可するか確認する
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        protected virtual bool CanExecutePreviewDragCommand(object parameter)
        {
            return false;
        }

        private DelegateCommand<object> draggingCommand;
        public ICommand DraggingCommand
        {
            get
            {
                if (this.draggingCommand == null)
                {
                    this.draggingCommand = new DelegateCommand<object>(this.ExecuteDraggingCommand, null);
                }

                return this.draggingCommand;
            }
        }

        /// <summary>
        /// Moves the drag ghost to follow the mouse while a drag is in progress.
        /// </summary>
        protected virtual void ExecuteDraggingCommand(object parameter)
        {
            try
            {
                IDataObject dataObject = parameter as IDataObject;
                if (dataObject == null)
                {
                    return;
                }

                // The position must be stored under "MouseScreenPosition" as a Point; any other
                // type yields null, and the method returns without moving anything.
                Point? mousePoint = dataObject.GetData("MouseScreenPosition") as Point?;
                if (!mousePoint.HasValue)
                {
                    return;
                }

                // With no ghost window the call does nothing; with a ghost whose DataContext is
                // not a DragGhostViewModel it returns without moving it.
                if (this.DragGhost != null)
                {
                    DragGhostViewModel viewModel = this.DragGhost.DataContext as DragGhostViewModel;
                    if (viewModel == null)
                    {
                        return;
                    }
                    // Setting the view-model position is what moves the ghost, for example to the
                    // screen point (640, 360) carried in the data object.
                    viewModel.GhostShowScreenPosition = mousePoint.Value;
                }
            }
            catch (VAException)
            { throw; }
            catch (System.OutOfMemoryException exception)
            { throw new VAOutOfMemoryException(exception.Message, exception); }
            catch (System.Exception exception)
            { throw new VAUnknownException(exception.Message, exception); }
        }

        private DelegateCommand<object> afterDragCommand;
        public ICommand AfterDragCommand
        {
            get
            {
                if (this.afterDragCommand == null)
                {
                    this.afterDragCommand = new DelegateCommand<object>(this.ExecuteAfterDragCommand, null);
                }

                return this.afterDragCommand;
            }
        }

        /// <summary>
        /// ドロップが完了した後に呼び出される処理
        /// </summary>
        /// <param name="parameter"></param>
        protected virtual void ExecuteAfterDragCommand(object parameter)
        {
            try
            {
                // A parameter that is not an IDataObject, null included, ends the drop handling
                // without any cleanup.
                IDataObject data = parameter as IDataObject;
                if (data == null)
                {
                    return;
                }

                // Cleans up with the data object passed by the drop, not the stored DragData,
                // although the stored reference is cleared as well.
                this.DisposeDragData(data);
            }
            catch (VAException)
            { throw; }
            catch (System.OutOfMemoryException exception)
            { throw new VAOutOfMemoryException(exception.Message, exception); }
            catch (System.Exception exception)
            { throw new VAUnknownException(exception.Message, exception); }
        }

        /// <summary>
        /// 開放処理
        /// </summary>
        internal void DisposeDragData()
        {
            // Cleans up using the data object remembered in DragData, for callers that have no
            // drop event to hand.
            this.DisposeDragData(this.DragData);
        }

        /// <summary>
        /// ドラッグ処理で利用されたデータの開放処理
        /// </summary>
        /// <param name="data"></param>
        protected virtual void DisposeDragData(IDataObject data)
        {
            // A null data object still closes the ghost and clears DragData below; only the item
            // reset is skipped.
            if (data != null)
            {
                // DataContextにはドラッグアンドドロップの際に利用されるデータが格納されている
                IList list = data.GetData("DataContext") as IList;
                // Entries that are not ListBoxItemViewModel are skipped; each matching item leaves
                // the dragging state and returns to full opacity 1.0.
                if (list != null)
                {
                    foreach (var item in list)
                    {
                        var model = item as ListBoxItemViewModel;
                        if (model != null)
                        {
                            model.IsDragging = false;
                            model.ThumbnailOpacity = 1.0;
                        }
                    }
                }
            }

            // The ghost window is closed and the reference dropped, so the next drag must create a
            // new one.
            if (this.DragGhost != null)
            {
                this.DragGhost.Close();
                this.DragGhost = null;
            }
            this.DragData = null;
        }

        #endregion ドラッグ＆ドロップ

        #region Contextメニュー
        /// <summary>
        /// Filled by derived views; OnUninitialize uninitialises each item and sets the property
        /// back to null.
        /// </summary>
        public ObservableCollection<FileMenuItemViewModel> ContextMenuItemViewModels { get; internal set; }
        #endregion Contextメニュー

        #region アクションボタン
        ObservableCollection<VAItemBase> _actionButtonCollection;
        public ObservableCollection<VAItemBase> ActionButtonCollection
        {
            get
            {
                // Created on first access and never replaced, so the getter never returns null and
                // CreateActionButtons and OnUninitialize work on the same instance.
                if (this._actionButtonCollection == null)
                {
                    this._actionButtonCollection = new ObservableCollection<VAItemBase>();
                }
                return this._actionButtonCollection;
            }
        }

        /// <summary>
        /// Asks the base unit for the button definitions listed in the named setting XML and
        /// rebuilds ActionButtonCollection from them, one button per returned dictionary, in the
        /// order received.
        /// </summary>
        protected virtual void CreateActionButtons(string actionButtonSettingXmlName)
        {
            // Without a base-unit controller the method returns before clearing, so any existing
            // buttons stay.
            if (CalendarAddOnMain.IBaseUnitController == null)
            {
                return;
            }

            // Cleared before the request, so a failed request leaves the collection empty rather
            // than holding the old buttons.
            this.ActionButtonCollection.Clear();
            string settingXmlName = actionButtonSettingXmlName;
            RequestParam requestParam = new RequestParam
            {
                ActionName = CalendarAddOnHelper.ActionNames.GetButtonItemDictionaries.ToString(),
                InParams = new List<Tuple<Type, object>>(),
            };
            // The request carries exactly one input parameter: the setting XML name, tagged with
            // its type string.
            requestParam.InParams.Add(new Tuple<Type, object>(typeof(string), settingXmlName));

            // The answer comes back in two parts: the returned code reports success or failure,
            // and requestParam.OutParam holds the data.
            uint result = CalendarAddOnMain.IBaseUnitController.RequestProcess(requestParam);

            // On a failure code the helper receives the target, the action and the code; the
            // return after it ends the method without adding buttons.
            if (!VAResultCode.IsSuccess(result))
            {
                CalendarAddOnHelper.ThrowRequestProcessException(
                    CalendarAddOnHelper.RequestProcessErrorType.ResultCode,
                    CalendarAddOnHelper.TargetNames.BaseUnit.ToString(),
                    CalendarAddOnHelper.ActionNames.GetButtonItemDictionaries.ToString(),
                    result);
                return;
            }

            object obj = requestParam.OutParam;
            // The out-parameter must be exactly a List of Dictionary<string, object>; anything
            // else, including null, is reported as an OutParam error with a Failed code.
            if (!(obj is List<Dictionary<string, object>>))
            {
                CalendarAddOnHelper.ThrowRequestProcessException(
                    CalendarAddOnHelper.RequestProcessErrorType.OutParam,
                    CalendarAddOnHelper.TargetNames.BaseUnit.ToString(),
                    CalendarAddOnHelper.ActionNames.GetButtonItemDictionaries.ToString(),
                    VAResultCode.Error(VAResultCode.Module.Common, VAResultCode.Result.Failed));
                return;
            }

            List<Dictionary<string, object>> buttonItemInfoList =
                    obj as List<Dictionary<string, object>>;
            if (buttonItemInfoList == null)
            {
                CalendarAddOnHelper.ThrowRequestProcessException(
                    CalendarAddOnHelper.RequestProcessErrorType.OutParam,
                    CalendarAddOnHelper.TargetNames.BaseUnit.ToString(),
                    CalendarAddOnHelper.ActionNames.GetButtonItemDictionaries.ToString(),
                    VAResultCode.Error(VAResultCode.Module.Common, VAResultCode.Result.NullPointer));
                return;
            }

            foreach (var buttonItemInfo in buttonItemInfoList)
            {
                // Each dictionary becomes one ActionButtonItem built with the base-unit
                // controller.
                ActionButtonItem actionButtonItem = new ActionButtonItem(CalendarAddOnMain.IBaseUnitController, buttonItemInfo);
                this.ActionButtonCollection.Add(actionButtonItem);
            }
        }
        #endregion アクションボタン

        #region アクションボタンの特殊処理実装
        DataTemplateSelector _itemTemplateSelector;
        /// <summary>
        /// Created on first access and cached, so every binding shares one
        /// ActionButtonItemsDataTemplateSelector.
        /// </summary>
        public DataTemplateSelector ItemTemplateSelector
        {
            get
            {
                if (this._itemTemplateSelector == null)
                {
                    this._itemTemplateSelector = new ActionButtonItemsDataTemplateSelector();
                }

                return this._itemTemplateSelector;
            }
        }
        #endregion

        #region アクションボタンの特殊呼出し
        #region アクションボタンの特殊呼出し用プロパティ/メソッド
        ICommand _itemsRelativeCommand;
        /// <summary>
        /// 各アドオンの呼び出しコマンド
        /// </summary>
        public ICommand ItemsRelativeCommand
        {
            get
            {
                if (this._itemsRelativeCommand == null)
                {
                    // The same command serves every action button; the clicked ActionButtonItem
                    // arrives as the parameter and is routed by ItemId in the two methods below.
                    this._itemsRelativeCommand = new RelayCommand(this.ExecuteItemsRelativeCommand, this.CanExecuteItemsRelativeCommand);
                }
                return this._itemsRelativeCommand;
            }
        }

        /// <summary>
        /// 各アドオンの呼び出しボタンを押下できるか？
        /// </summary>
        /// <returns>「真」押下可能/「偽」押下不可</returns>
        protected virtual bool CanExecuteItemsRelativeCommand(object param)
        {
            bool result = false;
            try
            {
                // Anything other than an ActionButtonItem, null included, disables the button.
                ActionButtonItem buttonItem = param as ActionButtonItem;
                if (buttonItem == null)
                {
                    return false;
                }

                // For example, ItemId "Effect" asks CanExecuteEffect, while "EditView" with
                // FunctionId "CardPrint" asks CanExecuteButtonAction; any ItemId not listed here
                // leaves result false.
                switch (buttonItem.ItemId)
                {
                    // CalendarPrint
                    // DiscLabelPrint
                    // CollagePrint
                    // CardPrint
                    // PhotoLayoutPrint
                    // MovieLayoutPrint
                    // StickerPrint
                    // PaperCraftPrint
                    case "EditView":
                        // Only the eight print-type FunctionIds are checked; any other FunctionId
                        // under "EditView" keeps the button disabled.
                        switch (buttonItem.FunctionId)
                        {
                            case "CalendarPrint":
                            case "DiscLabelPrint":
                            case "CollagePrint":
                            case "CardPrint":
                            case "PhotoLayoutPrint":
                            case "MovieLayoutPrint":
                            case "StickerPrint":
                            case "PaperCraftPrint":
                                result = CanExecuteButtonAction(buttonItem);
                                break;
                        }
                        break;
                    case "ImageFix":
                        result = this.CanExecuteImageFix();
                        break;
                    case "Effect":
                        result = this.CanExecuteEffect();
                        break;
                    case "MovieCaptureAddOnView":
                        result = this.CanExecuteMovieCapture();
                        break;
                    case "PdfEditAddOnView":
                        result = this.CanExecutePdfEdit();
                        break;
                }
            }
            catch (VAException)
            { throw; }
            catch (OutOfMemoryException exception)
            { throw new VAOutOfMemoryException(exception.Message, exception); }
            catch (System.Exception)
            {
                // Unlike the execute path, other exceptions disable the button instead of
                // propagating; only VA and out-of-memory exceptions reach the caller.
                result = false;
            }

            return result;
        }

        /// <summary>
        /// 各アドオンの呼出し処理
        /// </summary>
        protected virtual void ExecuteItemsRelativeCommand(object param)
        {
            try
            {
                ActionButtonItem buttonItem = param as ActionButtonItem;
                if (buttonItem == null)
                {
                    // A missing or wrongly typed parameter is raised here and reaches the caller
                    // wrapped as a VAUnknownException.
                    throw new ArgumentNullException("param");
                }

                // Uses the same ItemId and FunctionId routing as the can-execute check;
                // combinations not listed do nothing.
                switch (buttonItem.ItemId)
                {
                    // CalendarPrint
                    // DiscLabelPrint
                    // CollagePrint
                    // CardPrint
                    // PhotoLayoutPrint
                    // MovieLayoutPrint
                    // StickerPrint
                    // PaperCraftPrint
                    case "EditView":
                        switch (buttonItem.FunctionId)
                        {
                            case "CalendarPrint":
                            case "DiscLabelPrint":
                            case "CollagePrint":
                            case "CardPrint":
                            case "PhotoLayoutPrint":
                            case "MovieLayoutPrint":
                            case "StickerPrint":
                            case "PaperCraftPrint":
                                ExecuteButtonAction(buttonItem);
                                break;
                        }
                        break;
                    case "ImageFix":
                        this.ExecuteImageFix();
                        break;
                    case "Effect":
                        this.ExecuteEffect();
                        break;
                    case "MovieCaptureAddOnView":
                        this.ExecuteMovieCapture();
                        break;
                    case "PdfEditAddOnView":
                        this.ExecutePdfEdit();
                        break;
                }
            }
            catch (VAException)
            { throw; }
            catch (System.OutOfMemoryException exception)
            { throw new VAOutOfMemoryException(exception.Message, exception); }
            catch (System.Exception exception)
            { throw new VAUnknownException(exception.Message, exception); }
        }

        protected virtual bool CanExecuteButtonAction(ActionButtonItem button)
        {
            // The current selection from GetSelectedImagePathList goes with the button to the
            // helper, which decides whether the action is allowed.
            IList<string> itemList = GetSelectedImagePathList();
            return CalendarAddOnHelper.CanExecuteButtonAction(button, itemList);
        }

        protected virtual void ExecuteButtonAction(ActionButtonItem button)
        {
            // Hands the same selection to the helper, which carries out the button's action on
            // those paths.
            IList<string> itemList = GetSelectedImagePathList();
            CalendarAddOnHelper.ExecuteButtonAction(button, itemList);
        }

        #endregion アクションボタンの特殊呼出し用プロパティ/メソッド
        #endregion アクションボタンの特殊呼出し
    }
}
