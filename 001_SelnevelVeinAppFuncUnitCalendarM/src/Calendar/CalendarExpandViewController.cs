/*
 * Drives the calendar's expanded, day-by-day thumbnail view. It builds a list of day view models
 * from the shared model's days and images, and it tracks which thumbnails are selected and
 * focused. It also answers the menu, action-button, drag and zoom commands for those thumbnails.
 * State comes in through its own property-change handler and through commands that each thumbnail
 * calls back into, and it goes out to CalendarAddOnMain.CurrentDataModel and
 * CalendarAddOnMain.Settings. ImagePathList holds the paths in the order the view shows them:
 * InitializeViewModelList and Sort rebuild it, and rename and delete patch it in place.
 * SaveSelection has to run before RestoreSelection, because RestoreSelection uses the stored file
 * ids and then clears them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using CASPERUtility;
using Selnevel.VeinApp.Common.AddOn;
using Selnevel.VeinApp.Common.CommonClasses;
using Selnevel.VeinApp.Common.Defines;
using Selnevel.VeinApp.Common.Exceptions;
using Selnevel.VeinApp.Common.Utilities;
using Selnevel.VeinApp.Common.VAControls;
using Selnevel.VeinApp.CommonCustomControl.DataModel;
using Selnevel.VeinApp.CommonCustomControl.ViewModel;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.Calendar.ViewModel;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.Common;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.Common.Constants;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.Common.Helper;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.DataTemplateSelectors;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.Model;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.Properties;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.ViewModel;
using Selnevel.VeinApp.FuncUnit.CommonEvent.CommonClasses;
using Selnevel.VeinApp.FuncUnit.CommonEvent.CommonThumbnailGroupViewer;
using CalendarResources = Selnevel.VeinApp.FuncUnit.Calendar.CalendarRes.Resources;

namespace Selnevel.VeinApp.FuncUnit.Calendar.Main.Calendar
{
    /// <summary>
    /// Inherits the jump-date, drag, zoom and menu plumbing from CalendarViewModelBase. The view
    /// assigns several ICommand properties back into this class (RestoreFocusedItemCommand,
    /// SelectAllItemsCommand, JumpTargetItemCommand and the spin-box commands), and this controller
    /// executes them whenever they have been set.
    /// </summary>
    internal class CalendarExpandViewController : CalendarViewModelBase
    {

        #region プロパティ

        /// <summary>
        /// 表示されている年月のタイトルを取得､設定します｡
        /// </summary>
        private string headerTitle;

        /// <summary>
        /// 表示されている年月のタイトルを取得､設定します｡
        /// </summary>
        public string HeaderTitle
        {
            get
            {
                return this.headerTitle;
            }
            set
            {
                this.headerTitle = value;
                // The notification still reaches OnCalendarExpandViewControllerPropertyChanged,
                // but its "HeaderTitle" case does nothing, so setting the title starts no further
                // work.
                this.OnPropertyChanged("HeaderTitle");
            }
        }

        /// <summary>
        /// カレンダー拡大表示に関する 情報
        /// </summary>
        private CalendarExpandDayViewModel _CurrentDateViewModel;

        /// <summary>
        /// カレンダー情報
        /// </summary>
        public CalendarExpandDayViewModel CurrentDateViewModel
        {
            get
            {
                return this._CurrentDateViewModel;
            }
            set
            {
                // Returning on the same reference skips both the write to the shared
                // CurrentViewDate and the change notification, so reselecting the current day
                // starts no chain of updates.
                if ( this._CurrentDateViewModel == value )
                {
                    return;
                }

                // CurrentViewDate on the shared data model always follows the day shown here; a
                // null day is recorded as the current time, so readers of CurrentViewDate never
                // see an unset value.
                if ( CalendarAddOnMain.CurrentDataModel != null )
                {
                    if ( value == null )
                    {
                        CalendarAddOnMain.CurrentDataModel.CurrentViewDate = DateTime.Now;
                    }
                    else
                    {
                        CalendarAddOnMain.CurrentDataModel.CurrentViewDate = value.Day;
                    }
                }

                this._CurrentDateViewModel = value;
                // The notification is handled in OnCalendarExpandViewControllerPropertyChanged,
                // which copies HeaderDate of the new day into HeaderTitle, or empties the title
                // when the day is null.
                this.OnPropertyChanged( "CurrentDateViewModel" );
            }
        }

        /// <summary>
        /// DayViewModelList
        /// </summary>
        public ObservableCollection<CalendarExpandDayViewModel> DayViewModelList { get; set; }

        /// <summary>
        /// 選択中のアイテムです。
        /// </summary>
        private IList selectedItems;

        /// <summary>
        /// 選択中のアイテムです
        /// </summary>
        public IList SelectedItems
        {
            get
            {
                return this.selectedItems;
            }
            set
            {
                this.selectedItems = value;
                this.OnPropertyChanged( "SelectedItems" );
            }
        }

        /// <summary>
        /// フォーカスされているアイテムです。
        /// </summary>
        private object selectedItem;

        /// <summary>
        /// フォーカスされているアイテムです。
        /// </summary>
        public object SelectedItem
        {
            get
            {
                return this.selectedItem;
            }
            set
            {
                this.selectedItem = value;
                this.OnPropertyChanged( "SelectedItem" );
            }
        }

        /// <summary>
        /// 検索条件となる開始日
        /// </summary>
        internal DateTime StartDate
        {
            get
            {
                // Without a model this returns default(DateTime), which is year 1. CreateView and
                // ReviseJumpTargetValue would then use 1 as a spin-box year bound.
                if ( this.Model == null )
                {
                    return default( DateTime );
                }

                return this.Model.StartDate;
            }
        }

        /// <summary>
        /// 検索条件となる終了日
        /// </summary>
        internal DateTime EndDate
        {
            get
            {
                if ( this.Model == null )
                {
                    return default( DateTime );
                }

                return this.Model.EndDate;
            }
        }

        /// <summary>
        /// 最初フォーカスを当てるイメージの初期ファイルを保持します。
        /// </summary>
        public DateTime DefaultDate
        {
            get
            {
                // Unlike StartDate and EndDate, this reads Model with no null check, so it needs
                // Model to be set before it is read or written.
                return this.Model.DefaultDate;
            }
            set
            {
                this.Model.DefaultDate = value;
            }
        }

        /// <summary>
        /// _JumpYearStartValue
        /// </summary>
        private double _jumpYearStartValue = 0;

        /// <summary>
        /// JumpYearStartValue
        /// </summary>
        public double JumpYearStartValue
        {
            get
            {
                return this._jumpYearStartValue;
            }
            set
            {
                this._jumpYearStartValue = value;
                this.OnPropertyChanged( "JumpYearStartValue" );
            }
        }

        /// <summary>
        /// _jumpYearEndValue
        /// </summary>
        private double _jumpYearEndValue = 0;

        /// <summary>
        /// _jumpYearEndValue
        /// </summary>
        public double JumpYearEndValue
        {
            get
            {
                return this._jumpYearEndValue;
            }
            set
            {
                this._jumpYearEndValue = value;
                this.OnPropertyChanged( "JumpYearEndValue" );
            }
        }

        /// <summary>
        /// Current day by DayViewModelList [0] .
        /// </summary>
        private CalendarExpandDayViewModel CalendarExpandDayViewModel
        {
            get
            {
                // The first entry of DayViewModelList, or null while the list is empty.
                if ( this.DayViewModelList.Count > 0 )
                {
                    return this.DayViewModelList[0];
                }

                return null;
            }
        }

        /// <summary>
        /// LockViewSequence
        /// </summary>
        public bool LockViewSequence { get; set; }

        /// <summary>
        /// 日付スピンボックスの年に表示する年を設定します（ビューからの設定用）
        /// </summary>
        public int JumpYearForView
        {
            set
            {
                // Writes the base property directly. SetSpinJumpYearCommand is therefore not
                // executed, whereas assigning through the JumpYear override would push the value
                // back to the spin box.
                base.JumpYear = value;
            }
        }

        /// <summary>
        /// 日付スピンボックスの月に表示する月を設定します（ビューからの設定用）
        /// </summary>
        public int JumpMonthForView
        {
            set
            {
                // Same as JumpYearForView: the base value changes without executing
                // SetSpinJumpMonthCommand.
                base.JumpMonth = value;
            }
        }

        /// <summary>
        /// 日付スピンボックスの日付に表示する日付を設定します（ビューからの設定用）
        /// </summary>
        public int JumpDayForView
        {
            set
            {
                // Same as JumpYearForView: the base value changes without executing
                // SetSpinJumpDayCommand.
                base.JumpDay = value;
            }
        }
        #endregion

        #region フィールド

        /// <summary>
        /// This holds references to all the displayed thumbnails for restoring selection.
        /// </summary>
        private List<int> _selectionForRestore = new List<int>();

        /// <summary>
        /// This holds a reference to the thumbnail that had focus for restoring selection.
        /// </summary>
        private int _targetItemForRestore = -1;

        /// <summary>
        /// Manages saving information for file rename.
        /// </summary>
        private string _targetItemPathForRestore;

        /// <summary>
        /// Holds the image path list for backup.
        /// </summary>
        private IList<string> _backupPathList;

        #endregion

        #region プロパティ

        /// <summary>
        /// Gets the image path list.
        /// </summary>
        internal IList<string> ImagePathList
        {
            get
            {
                // Created on first read, so callers such as Sort and RemoveImageDataModel can use
                // the list without a null check.
                if ( this.imagePathList == null )
                {
                    this.imagePathList = new List<string>();
                }

                return this.imagePathList;
            }
        }

        /// <summary>
        /// Gets or sets the jump year.
        /// </summary>
        /// <value>スピンボックスの年に対応する年の値。</value>
        protected override int JumpYear
        {
            get
            {
                return base.JumpYear;
            }

            set
            {
                base.JumpYear = value;

                // After storing the value, it is pushed out to the spin-box year control through
                // its command, but only once the view has assigned that command and it accepts the
                // value.
                if ( this.SetSpinJumpYearCommand != null && this.SetSpinJumpYearCommand.CanExecute( this.JumpYear ) )
                {
                    this.SetSpinJumpYearCommand.Execute( this.JumpYear );
                }
            }
        }

        /// <summary>
        /// Gets or sets the jump month value.
        /// </summary>
        /// <value>スピンボックスの月に対応する月の値。</value>
        protected override int JumpMonth
        {
            get
            {
                return base.JumpMonth;
            }

            set
            {
                base.JumpMonth = value;

                // Same pattern as JumpYear, for the month control.
                if ( this.SetSpinJumpMonthCommand != null && this.SetSpinJumpMonthCommand.CanExecute( this.JumpMonth ) )
                {
                    this.SetSpinJumpMonthCommand.Execute( this.JumpMonth );
                }
            }
        }

        /// <summary>
        /// Gets or sets the jump day value.
        /// </summary>
        /// <value>スピンボックスの日に対応する日の値。</value>
        protected override int JumpDay
        {
            get
            {
                return base.JumpDay;
            }

            set
            {
                base.JumpDay = value;

                // Same pattern as JumpYear, for the day control.
                if ( this.SetSpinJumpDayCommand != null && this.SetSpinJumpDayCommand.CanExecute( this.JumpDay ) )
                {
                    this.SetSpinJumpDayCommand.Execute( this.JumpDay );
                }
            }
        }
        #endregion

        #region コンストラクタ

        /// <summary>
        /// Initializes a new instance of the <see cref="CalendarExpandViewController"/> class.
        /// </summary>
        public CalendarExpandViewController()
        {
            try
            {
                // Records this controller's type in application-wide state. OnUninitialize
                // compares against it to decide whether to clear the interrupt panel, so a newer
                // view that has already replaced the value is left alone.
                CalendarAddOnMain.ApplicationCurrentDataModel.TransitHoldObject = this.GetType();
                this.CanZoom = true;
                this.CanViewModeChange = true;
                this.headerTitle = string.Empty;
                this.DayViewModelList = new ObservableCollection<CalendarExpandDayViewModel>();
                // Every add, remove or reset of the day list passes through this handler, which
                // releases removed days' thumbnails and switches the empty-view panel.
                this.DayViewModelList.CollectionChanged += this.OnDayViewModelListCollectionChanged;
                // The controller listens to its own notifications, so setting
                // CurrentDateViewModel, SelectedItems or SelectedItem from anywhere starts the
                // follow-up work in OnCalendarExpandViewControllerPropertyChanged.
                this.PropertyChanged += this.OnCalendarExpandViewControllerPropertyChanged;
                this.CreateContextMenuItems();
                // The context menu and the action buttons are built once, here, and are not
                // rebuilt when the model changes.
                this.CreateActionButtons( CalendarResources.CalendarExpandActionItems );
            }
            catch ( VAException )
            {
                // VAException passes through unchanged. OutOfMemoryException is wrapped in
                // VAOutOfMemoryException and anything else in VAUnknownException, so callers only
                // ever see VA exception types. Most methods below follow this same pattern.
                throw;
            }
            catch ( OutOfMemoryException ex )
            {
                throw new VAOutOfMemoryException( ex.Message , ex );
            }
            catch ( Exception ex )
            {
                throw new VAUnknownException( ex.Message , ex );
            }
        }
        #endregion

        #region イベント ハンドラ

        /// <summary>
        /// OnDayViewModelListCollectionChanged
        /// </summary>
        /// <param name="sender">送信元のオブジェクト</param>
        /// <param name="e">イベント情報</param>
        private void OnDayViewModelListCollectionChanged( object sender , NotifyCollectionChangedEventArgs e )
        {
            try
            {
                if ( e == null )
                {
                    throw new ArgumentNullException( "e" );
                }

                // ObservableCollection.Clear raises Reset with no OldItems. That is why
                // ClearDayViewModelList empties each day's thumbnails itself before clearing the
                // list, and why nothing is done here.
                if ( e.Action == NotifyCollectionChangedAction.Reset )
                {
                    // do nothing
                }
                else if ( e.Action == NotifyCollectionChangedAction.Remove )
                {
                    foreach ( CalendarExpandDayViewModel item in e.OldItems )
                    {
                        // Thumbnails of a removed day are cleared here, so the day object stops
                        // holding its thumbnail view models after it leaves the list.
                        item.ThumbnailViewItemViewModels.Clear();
                    }
                }
            }
            catch ( VAException )
            {
                throw;
            }
            catch ( OutOfMemoryException ex )
            {
                throw new VAOutOfMemoryException( ex.Message , ex );
            }
            catch ( Exception ex )
            {
                throw new VAUnknownException( ex.Message , ex );
            }

            // Runs after the try block, so it is reached only when the checks above did not throw.
            // It shows or hides the no-days panel according to the new count.
            this.SubDayViewModelList_CollectionChanged( sender , e );
        }

        /// <summary>
        /// OnCalendarExpandViewControllerPropertyChanged
        /// </summary>
        /// <param name="sender">送信元のオブジェクト</param>
        /// <param name="e">イベント情報</param>
        private void OnCalendarExpandViewControllerPropertyChanged( object sender , PropertyChangedEventArgs e )
        {
            try
            {
                if ( e == null )
                {
                    throw new ArgumentNullException( "e" );
                }

                // A "CalendarModelBase" change means a new model is in place. The day list is
                // rebuilt from it, and the view then jumps to the model's StartDate, which
                // CanExecuteJumpDate accepts for any DateTime.
                if ( ( e.PropertyName == "CalendarModelBase" ) || ( e.PropertyName == "CalendarModelBase" ) )
                {
                    this.InitializeViewModelList();
                    if ( this.CanExecuteJumpDate( this.Model.StartDate ) )
                    {
                        this.ExecuteJumpDate( this.Model.StartDate );
                    }
                }

                else
                {
                    switch ( e.PropertyName )
                    {
                        case "CurrentDateViewModel":
                            if ( this.CurrentDateViewModel != null )
                            {
                                // Keeps the header in step with the day that is currently shown at
                                // the top.
                                this.HeaderTitle = this.CurrentDateViewModel.HeaderDate;
                            }
                            else
                            {
                                this.HeaderTitle = string.Empty;
                            }
                            break;
                        case "HeaderTitle":
                            break;
                        case "SelectedItems":
                            // With a non-empty selection, the information area shows the target
                            // thumbnail chosen by GetTargetThumbnail; with none, it is cleared by
                            // passing null.
                            if ( this.SelectedItems != null && this.SelectedItems.Count > 0 )
                            {
                                var dayItem = this.GetTargetThumbnail();
                                this.UpdateFileInfoCommand.Execute( dayItem );
                            }
                            else
                            {
                                this.UpdateFileInfoCommand.Execute( null );
                            }

                            // The thumbnail view-mode button is enabled only while something is
                            // selected, so it is re-evaluated on every selection change.
                            this.ChangeThumbnailViewModeButton();
                            break;
                        case "SelectedItem":
                            // A focus change updates the file information and also moves the date
                            // spin boxes to the focused thumbnail's day. Nothing happens when the
                            // selection is empty.
                            if ( this.SelectedItems != null && this.SelectedItems.Count > 0 )
                            {
                                var dayItem = this.GetTargetThumbnail();
                                this.UpdateFileInfoCommand.Execute( dayItem );

                                this.UpdateJumpTargetValue();
                            }
                            break;
                    }
                }
            }
            catch ( VAException )
            {
                throw;
            }
            catch ( OutOfMemoryException ex )
            {
                throw new VAOutOfMemoryException( ex.Message , ex );
            }
            catch ( Exception ex )
            {
                throw new VAUnknownException( ex.Message , ex );
            }
        }
        #endregion

        #region コマンド

        /// <summary>
        /// ChangeViewCommand
        /// </summary>
        private ICommand changeViewCommand;

        /// <summary>
        /// ChangeViewCommand
        /// </summary>
        public ICommand ChangeViewCommand
        {
            get
            {
                if ( this.changeViewCommand == null )
                {
                    // Created lazily on first access; the command passes its parameter through
                    // unchanged, and ExecuteChangeView checks it.
                    this.changeViewCommand = new DelegateCommand<object>( param => this.ExecuteChangeView( param ) );
                }

                return this.changeViewCommand;
            }
        }

        /// <summary>
        /// ExecuteChangeView
        /// </summary>
        /// <param name="param">パラメータ</param>
        private void ExecuteChangeView( object param )
        {
            const string ParamName = "param";
            try
            {
                if ( param == null )
                {
                    throw new ArgumentNullException( ParamName );
                }

                // The parameter must be a boxed ViewType. Any other value is an ArgumentException,
                // which the catch below wraps as VAUnknownException.
                if ( !( param is ViewType ) )
                {
                    throw new ArgumentException( ParamName );
                }

                ViewType viewType = ( ViewType )param;
                // Only CalendarGroupView and DetailView are handled; every other ViewType value is
                // accepted and silently ignored.
                switch ( viewType )
                {
                    case ViewType.CalendarGroupView:
                        this.ChangeGroupView();
                        break;
                    case ViewType.DetailView:
                        this.ChangeDetailView();
                        break;
                }
            }
            catch ( VAException )
            {
                throw;
            }
            catch ( OutOfMemoryException ex )
            {
                throw new VAOutOfMemoryException( ex.Message , ex );
            }
            catch ( Exception ex )
            {
                throw new VAUnknownException( ex.Message , ex );
            }
        }

        /// <summary>
        /// Executes the change group view.
        /// </summary>
        private void ChangeGroupView()
        {
            // Nothing happens until CreateView has attached a controller.
            if ( this.CalendarController == null )
            {
                return;
            }

            // The day shown now, or the current time if no day is set, is stored as
            // CalendarDispDate so the group view can open on the same date.
            if ( this.CurrentDateViewModel != null )
            {
                CalendarAddOnMain.CurrentDataModel.CalendarDispDate = CurrentDateViewModel.Day;
            }
            else
            {
                CalendarAddOnMain.CurrentDataModel.CalendarDispDate = DateTime.Now;
            }

            this.CalendarController.ChangeCalendarView( ViewType.CalendarGroupView , string.Empty );
        }

        /// <summary>
        /// Executes the change detail view.
        /// </summary>
        private void ChangeDetailView()
        {
            // Detail view is a view mode inside this view, not a separate view type, so it goes
            // through OnViewModeChanged rather than ChangeCalendarView.
            this.OnViewModeChanged( ViewMode.DetailView );
        }

        /// <summary>
        /// UpdateTitleCommand
        /// </summary>
        private ICommand _UpdateTitleCommand;

        /// <summary>
        /// UpdateTitleCommand
        /// </summary>
        public ICommand UpdateTitleCommand
        {
            get
            {
                if ( this._UpdateTitleCommand == null )
                {
                    this._UpdateTitleCommand = new RelayCommand( param => this.ExecuteUpdateTitle( param ) , param => this.CanExecuteUpdateTitle( param ) );
                }
                return this._UpdateTitleCommand;
            }
        }

        /// <summary>
        /// CanExecuteUpdateTitle
        /// </summary>
        /// <param name="param">param</param>
        /// <returns>result</returns>
        private bool CanExecuteUpdateTitle( object param )
        {
            bool result = false;

            // Only a day view model enables the command. Thumbnails pass their parent day here, as
            // SelectedImagePathChanged does.
            CalendarExpandDayViewModel dayViewModel = param as CalendarExpandDayViewModel;
            if ( dayViewModel != null )
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// ExecuteUpdateTitle
        /// </summary>
        /// <param name="param">パラメータ</param>
        private void ExecuteUpdateTitle( object param )
        {
            try
            {
                CalendarExpandDayViewModel calendarListBoxItems = param as CalendarExpandDayViewModel;

                // Assigning through the property updates the shared CurrentViewDate and, through
                // the property-change handler, the header title.
                this.CurrentDateViewModel = calendarListBoxItems;
            }
            catch ( VAException )
            {
                throw;
            }
            catch ( OutOfMemoryException ex )
            {
                throw new VAOutOfMemoryException( ex.Message , ex );
            }
            catch ( Exception ex )
            {
                throw new VAUnknownException( ex.Message , ex );
            }
        }

        /// <summary>
        /// RestoreFocusedItemCommand
        /// </summary>
        private ICommand restoreFocusedItemCommand = null;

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
                this.OnPropertyChanged( "RestoreFocusedItemCommand" );
            }
        }

        /// <summary>
        /// Executes the restore focus item.
        /// </summary>
        /// <param name="param">The param.</param>
        private void ExecuteRestoreFocusItem( object param )
        {
            try
            {
                // A null target is ignored rather than forwarded to the view's command.
                if ( param == null )
                {
                    return;
                }

                if ( this.RestoreFocusedItemCommand != null )
                {
                    // The command comes from the view; it is a no-op until the view has assigned
                    // it.
                    this.RestoreFocusedItemCommand.Execute( param );
                }
            }
            catch ( VAException )
            {
                throw;
            }
            catch ( OutOfMemoryException ex )
            {
                throw new VAOutOfMemoryException( ex.Message , ex );
            }
            catch ( Exception ex )
            {
                throw new VAUnknownException( ex.Message , ex );
            }
        }

        /// <summary>
        /// UpdateSelectedItemsCommand
        /// </summary>
        private ICommand updateSelectedItemsCommand;

        /// <summary>
        /// UpdateSelectedItemsCommandを取得します
        /// </summary>
        public ICommand UpdateSelectedItemsCommand
        {
            get
            {
                if ( this.updateSelectedItemsCommand == null )
                {
                    this.updateSelectedItemsCommand = new DelegateCommand<object>( param => this.ExecuteUpdateSelectedItems( param ) );
                }

                return this.updateSelectedItemsCommand;
            }
        }

        /// <summary>
        /// ExecuteUpdateSelectedItems
        /// </summary>
        /// <param name="param">パラメータ</param>
        private void ExecuteUpdateSelectedItems( object param )
        {
            // A null parameter clears the selection. A parameter that is not an IList also ends as
            // null, because of the "as" cast on the next assignment.
            if ( param == null )
            {
                this.SelectedItems = null;
                return;
            }

            this.SelectedItems = param as IList;
        }

        /// <summary>
        /// UpdateSelectedItemCommand
        /// </summary>
        private ICommand updateSelectedItemCommand;

        /// <summary>
        /// UpdateSelectedItemCommand
        /// </summary>
        public ICommand UpdateSelectedItemCommand
        {
            get
            {
                if ( this.updateSelectedItemCommand == null )
                {
                    this.updateSelectedItemCommand = new DelegateCommand<object>( param => this.ExecuteUpdateSelectedItem( param ) );
                }

                return this.updateSelectedItemCommand;
            }
        }

        /// <summary>
        /// ExecuteUpdateSelectedItem
        /// </summary>
        /// <param name="param">パラメタ</param>
        private void ExecuteUpdateSelectedItem( object param )
        {
            // Stored first, so the property-change handler has already updated the file
            // information and the spin boxes before the view is asked to bring the item into view.
            this.SelectedItem = param;

            try
            {
                if ( this.JumpTargetItemCommand != null )
                {
                    this.JumpTargetItemCommand.Execute( this.SelectedItem );
                }
            }
            catch ( VAException )
            {
                throw;
            }
            catch ( OutOfMemoryException ex )
            {
                throw new VAOutOfMemoryException( ex.Message , ex );
            }
            catch ( Exception ex )
            {
                throw new VAUnknownException( ex.Message , ex );
            }
        }

        /// <summary>
        /// UpdateFileInfoCommand
        /// </summary>
        private ICommand updateFileInfoCommand;

        /// <summary>
        /// UpdateFileInfoCommand
        /// </summary>
        public ICommand UpdateFileInfoCommand
        {
            get
            {
                if ( this.updateFileInfoCommand == null )
                {
                    this.updateFileInfoCommand = new DelegateCommand<object>( param => this.ExecuteUpdateFileInfo( param ) );
                }

                return this.updateFileInfoCommand;
            }
        }

        /// <summary>
        /// ExecuteUpdateFileInfo
        /// </summary>
        /// <param name="param">パラメタ</param>
        private void ExecuteUpdateFileInfo( object param )
        {
            try
            {
                // グループ/詳細切り替え時に、当コマンドバインド先ViewModelの生成前に
                // 実行されるので、条件で分岐
                if ( this.CalendarController.CurrentViewType != ViewType.CalendarExpandView )
                {
                    return;
                }

                // Delete後にSelectedItemからの呼び出しがあるので、
                // ViewModelにキャストできるかチェックする
                CalendarExpandDayItemViewModel calendarListBoxItemViewModel = param as CalendarExpandDayItemViewModel;
                if ( calendarListBoxItemViewModel == null )
                {
                    // Passing null empties the information area. This covers calls made after a
                    // delete, when the parameter is no longer a thumbnail view model.
                    DisplayFileInfoHelper.SetInformationData( null );
                    return;
                }

                // The information area is filled from the thumbnail's full path.
                DisplayFileInfoHelper.SetInformationData( calendarListBoxItemViewModel.FullPath );
            }
            catch ( VAException )
            {
                throw;
            }
            catch ( OutOfMemoryException ex )
            {
                throw new VAOutOfMemoryException( ex.Message , ex );
            }
            catch ( Exception ex )
            {
                throw new VAUnknownException( ex.Message , ex );
            }
        }

        /// <summary>
        /// _JumpDateCommand
        /// </summary>
        private ICommand _JumpDateCommand;

        /// <summary>
        /// _JumpDateCommandを取得します
        /// </summary>
        public ICommand JumpDateCommand
        {
            get
            {
                if ( this._JumpDateCommand == null )
                {
                    this._JumpDateCommand = new RelayCommand( param => this.ExecuteJumpDate( param ) , param => this.CanExecuteJumpDate( param ) );
                }
                return this._JumpDateCommand;
            }
        }

        /// <summary>
        /// CanExecuteJumpDate
        /// </summary>
        /// <param name="param">pram</param>
        /// <returns>result</returns>
        private bool CanExecuteJumpDate( object param )
        {
            // Accepts a day view model or any DateTime. Range checks on dates are done in
            // ExecuteJumpDate, not here.
            bool result = false;

            var day = param as CalendarExpandDayViewModel;
            if ( day != null )
            {
                result = true;
            }
            else if ( param is DateTime )
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// ExecuteJumpDate
        /// </summary>
        /// <param name="param">パラメータ</param>
        private void ExecuteJumpDate( object param )
        {
            try
            {
                // マウスダウン時、何もしない
                if ( this.IsViewerMouseDown )
                {
                    return;
                }

                // Starts as DateTime.MinValue and is always overwritten by one of the branches
                // below.
                DateTime dt = new DateTime();
                var day = param as CalendarExpandDayViewModel;
                if ( day != null )
                {
                    // A day view model is used as the target directly; no clamping or nearest-day
                    // search is done.
                    dt = day.Day;
                }
                else
                {
                    if ( param is DateTime )
                    {
                        dt = ( DateTime )param;

                        // A DateTime outside the model's range is clamped to its nearest end. For
                        // example, with a range of 1 March to 31 May, a request for 10 June
                        // becomes 31 May.
                        if ( dt.CompareTo( this.Model.StartDate ) < 0 )
                        {
                            dt = this.Model.StartDate;
                        }
                        else if ( dt.CompareTo( this.Model.EndDate ) > 0 )
                        {
                            dt = this.Model.EndDate;
                        }
                    }
                    else
                    {
                        // Any other parameter type falls back to the start of the range.
                        dt = this.Model.StartDate;
                    }

                    // Picks the listed day closest to dt by absolute distance. Because the test is
                    // <=, a tie goes to the later entry in the list. For example, with days 3 and
                    // 7 and a target of 5, both are 2 days away and day 7 wins. If the list is
                    // empty, day remains null.
                    TimeSpan timeSpan = TimeSpan.MaxValue;
                    foreach ( CalendarExpandDayViewModel item in this.DayViewModelList )
                    {
                        TimeSpan ts = dt.Subtract( item.Day ).Duration();
                        if ( ts <= timeSpan )
                        {
                            timeSpan = ts;
                            day = item;
                        }
                    }
                }

                // When the target has not changed, it is set to null and then back again, so the
                // value changes twice and jumping to the current day is still reported as a
                // change.
                if ( this.JumpTarget != day )
                {
                    this.JumpTarget = day;
                }
                else
                {
                    this.JumpTarget = null;
                    this.JumpTarget = day;
                }
            }
            catch ( VAException )
            {
                throw;
            }
            catch ( OutOfMemoryException ex )
            {
                throw new VAOutOfMemoryException( ex.Message , ex );
            }
            catch ( Exception ex )
            {
                throw new VAUnknownException( ex.Message , ex );
            }
        }

        /// <summary>
        /// RenameEditCompleteCommand
        /// </summary>
        private ICommand renameEditCompleteCommand = null;

        /// <summary>
        /// RenameEditCompleteCommand
        /// </summary>
        public ICommand RenameEditCompleteCommand
        {
            get
            {
                if ( this.renameEditCompleteCommand == null )
                {
                    // Returns a bool to the caller: false when nothing was renamed or the rename
                    // failed, true after a successful rename.
                    this.renameEditCompleteCommand = new DelegateCommand<object , bool>( param => this.ExecuteRenameEditComplete( param ) );
                }

                return this.renameEditCompleteCommand;
            }
        }

        /// <summary>
        /// ExecuteRenameEditComplete
        /// </summary>
        /// <param name="param">param</param>
        /// <returns>実行結果（true : 成功、false : 失敗）</returns>
        private bool ExecuteRenameEditComplete( object param )
        {
            try
            {
                const string ParamName = "param";
                if ( param == null )
                {
                    throw new ArgumentNullException( ParamName );
                }

                // The parameter must be a Tuple whose first item is the thumbnail and whose second
                // item is the new file name.
                var arguments = param as Tuple<object , string>;
                if ( arguments == null )
                {
                    throw new ArgumentException( ParamName );
                }

                var thumbnail = arguments.Item1 as CalendarExpandDayItemViewModel;
                string inputName = arguments.Item2;

                if ( thumbnail == null || inputName == null )
                {
                    throw new ArgumentException( ParamName );
                }

                // A list of one path, because CalendarDBHelper.RenameOperation works on lists of
                // paths.
                var filePathList = new List<String>() { thumbnail.FullPath };

                //--------------------------------
                // return : true（変更あり）、false（変更なし）
                //--------------------------------
                if ( inputName == Path.GetFileName( thumbnail.FullPath ) )
                {
                    return false;
                }

                IList<string> succeededList;
                // The file and database are renamed first; the in-memory models below are touched
                // only when this reports success.
                bool renameResult = CalendarDBHelper.RenameOperation( filePathList , inputName , out succeededList );

                // ----------------------------------------
                // return : DB処理結果、正常 （true）
                // ----------------------------------------
                if ( !renameResult )
                {
                    return false;
                }

                // Default new path: the old directory joined with the typed name. For example, a
                // folder of "C:\Pics" and an input of "b.jpg" give "C:\Pics\b.jpg".
                string fullPath = Path.GetDirectoryName(thumbnail.ThumbnailDataModel.FullPath) + "\\" + inputName;
                if ( (succeededList != null) && (succeededList.Count > 0) )
                {
                    // When the rename helper reports the path it actually used, that path and its
                    // file name replace the default, so the model matches the file on disk even if
                    // the final name differs from the input.
                    fullPath = succeededList[0];
                    inputName = Path.GetFileName(fullPath);
                }

                // The entry in ImagePathList is replaced where it stands, so the list keeps its
                // length and order until the re-sort below.
                int pos = this.ImagePathList.IndexOf( thumbnail.ThumbnailDataModel.FullPath );
                if (pos != -1)
                {
                    this.ImagePathList[pos] = fullPath;
                }

                // The thumbnail's data model is updated last, after the old path has been used to
                // find its ImagePathList entry.
                thumbnail.ThumbnailDataModel.FileName = inputName;
                thumbnail.ThumbnailDataModel.FullPath = fullPath;

                // 情報表示更新
                this.updateFileInfoCommand.Execute( this.selectedItem );

                // 再ソート
                this.Sort( CalendarAddOnMain.CurrentDataModel.CurrentSortType , CalendarAddOnMain.CurrentDataModel.CurrentSortOrder );
            }
            catch ( VAException )
            {
                throw;
            }
            catch ( OutOfMemoryException ex )
            {
                throw new VAOutOfMemoryException( ex.Message , ex );
            }
            catch ( Exception ex )
            {
                throw new VAUnknownException( ex.Message , ex );
            }

            // Reached only after a rename that was both requested and completed.
            return true;
        }

        #region for DnD

        /// <summary>
        /// ドラッグの開始時に呼び出されます。
        /// </summary>
        /// <param name="param">Drag情報(wpf)</param>
        /// <returns>可否</returns>
        protected override bool CanExecutePreviewDragCommand( object param )
        {
            try
            {
                // The drag payload has to be a WPF IDataObject; anything else refuses the drag.
                IDataObject data = param as IDataObject;
                if ( data == null )
                {
                    return false;
                }

                // for drop position info.
                this.DragData = data;

                //詳細表示チェック
                if ( CalendarAddOnMain.DetailViewManager.IsDetailView )
                {
                    return false;
                }

                // "DataContext" carries the dragged items. Only entries that are thumbnail view
                // models of this view are kept, and the drag is refused if none remain.
                IList targets = data.GetData( "DataContext" ) as IList;
                if ( ( targets == null ) || ( targets.Count == 0 ) )
                {
                    return false;
                }

                IList<CalendarExpandDayItemViewModel> targetList = new List<CalendarExpandDayItemViewModel>();
                foreach ( object item in targets )
                {
                    CalendarExpandDayItemViewModel singleItem = item as CalendarExpandDayItemViewModel;
                    if ( singleItem != null )
                    {
                        targetList.Add( singleItem );
                    }
                }

                if ( targetList.Count == 0 )
                {
                    return false;
                }

                // Both the mouse screen position and the "PrimaryImage" item under the cursor are
                // needed to place and draw the ghost window, so the drag is refused if either is
                // missing.
                var mousePosition = data.GetData( "MouseScreenPosition" ) as Point? ;
                if ( !mousePosition.HasValue )
                {
                    return false;
                }

                CalendarExpandDayItemViewModel mouseOverItemViewModel = data.GetData( "PrimaryImage" ) as CalendarExpandDayItemViewModel;
                if ( mouseOverItemViewModel == null )
                {
                    return false;
                }

                // Dragged thumbnails are flagged and drawn at half opacity; DisposeDragData sets
                // them back to 1.0 when the drag ends.
                foreach ( CalendarExpandDayItemViewModel vm in targetList )
                {
                    vm.IsDragging = true;
                    vm.ThumbnailOpacity = 0.5;
                }

                // ゴーストウィンドウ作成
                if ( this.DragGhost == null )
                {
                    // The ghost window is created only once per drag. It is sized from the current
                    // thumbnail size and shows how many items are being dragged.
                    Size thumbentSize = CalenderCommonUtil.GetThumbnailSize();
                    this.DragGhost = CommonEventFoctory.CreateDragGhost( mousePosition.Value , mouseOverItemViewModel , thumbentSize , targetList.Count );
                    this.DragGhost.Show();
                }
            }
            catch ( VAException )
            {
                throw;
            }
#pragma warning disable 168
            catch ( OutOfMemoryException ex )
            {
                throw new VAOutOfMemoryException( ex.Message , ex );
            }
#pragma warning restore 168
            // ドラッグ情報処理で異常発生は致命的ではない
            catch ( Exception )
            {
                return false;
            }

            // True means the drag may start. Any failure other than VAException or
            // OutOfMemoryException has already returned false in the catch above.
            return true;
        }

        /// <summary>
        /// DisposeDragData
        /// ドロップ処理中状態解消とDragGhostClose.
        /// </summary>
        /// <param name="data">Drag情報(wpf)</param>
        protected override void DisposeDragData( IDataObject data )
        {
            if ( data != null )
            {
                // The same filtering as in CanExecutePreviewDragCommand, so the same items that
                // were dimmed are restored here.
                IList targets = data.GetData( "DataContext" ) as IList;
                if ( ( targets == null ) || ( targets.Count == 0 ) )
                {
                    // This early return also leaves DragGhost and DragData as they were.
                    return;
                }

                IList<CalendarExpandDayItemViewModel> targetList = new List<CalendarExpandDayItemViewModel>();
                foreach ( object item in targets )
                {
                    CalendarExpandDayItemViewModel singleItem = item as CalendarExpandDayItemViewModel;
                    if ( singleItem != null )
                    {
                        targetList.Add( singleItem );
                    }
                }

                // ゴーストが作成されず
                // ドラッグ操作が終わってしまうことがあるケースへの対応です
                if ( targetList.Count == 0 )
                {
                    return;
                }

                // Reverses the drag marking: the items are no longer dragging and are drawn fully
                // opaque again.
                foreach ( CalendarExpandDayItemViewModel vm in targetList )
                {
                    vm.IsDragging = false;
                    vm.ThumbnailOpacity = 1.0;
                }
            }

            // The ghost window is closed and released, so the next drag creates a new one.
            if ( this.DragGhost != null )
            {
                this.DragGhost.Close();
                this.DragGhost = null;
            }

            this.DragData = null;
        }
        #endregion

        /// <summary>
        /// Determines whether this instance can execute items relative command.
        /// </summary>
        /// <param name="param">An ActionButtonItem. </param>
        /// <returns>Whether this instance can execute items relative command.</returns>
        protected override bool CanExecuteItemsRelativeCommand( object param )
        {
            // Anything that is not an ActionButtonItem, including null, is disabled.
            if ( !( param is ActionButtonItem ) )
            {
                return false;
            }

            var actionItem = ( ActionButtonItem )param;

            bool result = false;

            try
            {
                switch ( actionItem.ItemId )
                {
                    case "EditView":
                        // Under "EditView", only the listed print functions are checked; any other
                        // FunctionId stays disabled.
                        switch ( actionItem.FunctionId )
                        {
                            case "CalendarPrint":
                            case "DiscLabelPrint":
                            case "CollagePrint":
                            case "CardPrint":
                            case "PhotoLayoutPrint":
                            case "MovieLayoutPrint":
                            case "StickerPrint":
                            case "PaperCraftPrint":
                                // Each print function is enabled or disabled by
                                // CalendarAddOnHelper based on the current selection; see
                                // CanExecuteButtonAction.
                                result = this.CanExecuteButtonAction( actionItem );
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
            catch ( VAException )
            {
                throw;
            }
            catch ( OutOfMemoryException ex )
            {
                throw new VAOutOfMemoryException( ex.Message , ex );
            }
            catch
            {
                // Any other failure disables the button instead of throwing, so one bad check
                // cannot break the whole toolbar.
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Executes the items relative command.
        /// </summary>
        /// <param name="param">An ActionButtonItem. </param>
        protected override void ExecuteItemsRelativeCommand( object param )
        {
            const string ParamName = "param";
            try
            {
                if ( param == null )
                {
                    throw new ArgumentNullException( ParamName );
                }

                var actionItem = param as ActionButtonItem;

                if ( actionItem == null )
                {
                    throw new ArgumentException( ParamName );
                }

                // Dispatches on the same ItemId and FunctionId values as
                // CanExecuteItemsRelativeCommand, so any button that can be enabled has a handler
                // here.
                switch ( actionItem.ItemId )
                {
                    case "EditView":
                        switch ( actionItem.FunctionId )
                        {
                            case "CalendarPrint":
                            case "DiscLabelPrint":
                            case "CollagePrint":
                            case "CardPrint":
                            case "PhotoLayoutPrint":
                            case "MovieLayoutPrint":
                            case "StickerPrint":
                            case "PaperCraftPrint":
                                this.ExecuteButtonAction( actionItem );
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
            catch ( VAException )
            {
                throw;
            }
            catch ( OutOfMemoryException ex )
            {
                throw new VAOutOfMemoryException( ex.Message , ex );
            }
            catch ( Exception ex )
            {
                throw new VAUnknownException( ex.Message , ex );
            }
        }
        #endregion

        #region グループビュー表示で代理する

        /// <summary>
        /// SelectAllItemsCommand
        /// </summary>
        private ICommand selectAllItemsCommand;

        /// <summary>
        /// SelectAllItemsCommand
        /// </summary>
        public ICommand SelectAllItemsCommand
        {
            get
            {
                return this.selectAllItemsCommand;
            }
            set
            {
                this.selectAllItemsCommand = value;
                this.OnPropertyChanged( "SelectAllItemsCommand" );
            }
        }

        /// <summary>
        /// JumpTargetItemCommand
        /// </summary>
        private ICommand jumpTargetItemCommand;

        /// <summary>
        /// JumpTargetItemCommand
        /// </summary>
        public ICommand JumpTargetItemCommand
        {
            get
            {
                return this.jumpTargetItemCommand;
            }
            set
            {
                this.jumpTargetItemCommand = value;
                this.OnPropertyChanged( "JumpTargetItemCommand" );
            }
        }

        /// <summary>
        /// キーボードのショートカットキー操作に対するイベントハンドラに渡すコマンドを取得します。
        /// </summary>
        private ICommand _shortCutKeyCommand;

        /// <summary>
        /// キーボードのショートカットキー操作に対するイベントハンドラに渡すコマンドを取得します。
        /// </summary>
        public ICommand ShortCutKeyCommand
        {
            get
            {
                if ( this._shortCutKeyCommand == null )
                {
                    // Shortcut keys go through the same CommandManager.RelayCommand that the
                    // context menu entries use.
                    this._shortCutKeyCommand = CommandManager.RelayCommand;
                }

                return this._shortCutKeyCommand;
            }
        }


        #region EXP印刷命令
        /// <summary>
        /// ExpPrintCommand
        /// </summary>
        private ICommand _expPrintCommand;

        /// <summary>
        /// ExpPrintCommand
        /// </summary>
        public ICommand ExpPrintCommand
        {
            get
            {
                if (this._expPrintCommand == null)
                {
                    // Created lazily. CanExecutePrintCommand always returns true, so this command
                    // skips the selection and editing checks that CanExecutePrint applies.
                    this._expPrintCommand = new RelayCommand(param => this.ExecutePrintCommand(param), param => this.CanExecutePrintCommand(param));
                }
                return this._expPrintCommand;
            }
        }
        public bool CanExecutePrintCommand(object param)
        {
            return true;
        }

        public void ExecutePrintCommand(Object param)
        {
            try
            {
                // Prints the selected thumbnails in display order, passing the focused item's
                // position along.
                ExecutePrint();
            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException ex)
            {
                throw new VAOutOfMemoryException(ex.Message, ex);
            }
            catch (Exception ex)
            {
                throw new VAUnknownException(ex.Message, ex);
            }
        }
        #endregion

        #region デバッグプリント用コマンド 一時的
        /// <summary>
        /// SetIsUpdateRectTableCommand
        /// </summary>
        public ICommand SetIsUpdateAllChildrenRectTableCommand { get; set; }
        #endregion

        #region 日付スピンボックスの年、月、日コントロール用コマンド
        /// <summary>
        /// 日付スピンボックスの年コントロールがSpinJumpYearプロパティを変更時に発行するコマンド
        /// </summary>
        public ICommand SetSpinJumpYearCommand { get; set; }

        /// <summary>
        /// 日付スピンボックスの月コントロールがSpinJumpYearプロパティを変更時に発行するコマンド
        /// </summary>
        public ICommand SetSpinJumpMonthCommand { get; set; }

        /// <summary>
        /// 日付スピンボックスの日コントロールがSpinJumpYearプロパティを変更時に発行するコマンド
        /// </summary>
        public ICommand SetSpinJumpDayCommand { get; set; }
        #endregion

        #endregion

        #region その他のメソッド

        /// <summary>
        /// Called when [zoom].
        /// </summary>
        /// <param name="param">The param.</param>
        protected override void OnZoom( object param )
        {
            // Runs before the parameter is validated, so it is executed even when the zoom value
            // turns out to be invalid.
            if ( ( this.SetIsUpdateAllChildrenRectTableCommand != null ) && this.SetIsUpdateAllChildrenRectTableCommand.CanExecute( true ) )
            {
                this.SetIsUpdateAllChildrenRectTableCommand.Execute( true );
            }
            const string ParamName = "param";
            try
            {
                if ( param == null )
                {
                    throw new ArgumentNullException( ParamName );
                }

                double value = 0.0 ;

                // The parameter is parsed from its string form with the current culture. For
                // example, a slider value of 1.5 becomes 1.5; a string that cannot be parsed is an
                // ArgumentException.
                bool success = double.TryParse( param.ToString() , out value );

                if ( !success )
                {
                    throw new ArgumentException( ParamName );
                }

                // The same rate is applied to every thumbnail of every day shown.
                foreach ( var dayViewModel in this.DayViewModelList )
                {
                    foreach ( CalendarExpandDayItemViewModel itemViewModel in dayViewModel.ThumbnailViewItemViewModels )
                    {
                        itemViewModel.ThumbnailImageRate = value;
                    }
                }
            }
            catch ( VAException )
            {
                throw;
            }
            catch ( OutOfMemoryException ex )
            {
                throw new VAOutOfMemoryException( ex.Message , ex );
            }
            catch ( Exception ex )
            {
                throw new VAUnknownException( ex.Message , ex );
            }
        }

        /// <summary>
        /// Executes the update date from calendar view command.
        /// </summary>
        /// <param name="param">Datetime</param>
        protected override void ExecuteUpdateDateFromViewCommand( object param )
        {
            // Called when the view reports a date. Only the base properties are set, so the
            // spin-box commands are not executed and the value is not pushed back to the control
            // that sent it.
            if ( param is DateTime )
            {
                DateTime dt = ( DateTime )param;
                base.JumpYear = dt.Year;
                base.JumpMonth = dt.Month;
                base.JumpDay = dt.Day;
            }
        }

        /// <summary>
        /// 初期化をします。
        /// </summary>
        /// <param name="owner">親ウィンドウ</param>
        /// <param name="controller">カレンダー</param>
        public override void CreateView( Window owner , CalendarController controller )
        {
            base.CreateView( owner , controller );

            // The year spin box is limited to the years of the model's search range.
            // ReviseJumpTargetValue refreshes these bounds later.
            this.JumpYearStartValue = this.StartDate.Year;

            this.JumpYearEndValue = this.EndDate.Year;
        }

        /// <summary>
        /// ユーザへのデフォルト表示
        /// </summary>
        public override void SetDefaultDisp()
        {
            // Only a date already stored in CalendarDispDate (for example, one saved by the group
            // view) is restored; otherwise only the selection is cleared.
            if ( CalendarAddOnMain.CurrentDataModel.CalendarDispDate.HasValue )
            {
                if ( this.CanExecuteJumpDate( CalendarAddOnMain.CurrentDataModel.CalendarDispDate.Value ) )
                {
                    this.ExecuteJumpDate( CalendarAddOnMain.CurrentDataModel.CalendarDispDate.Value );

                    // These go through the overrides, so the spin-box commands are executed and
                    // the controls show the restored date.
                    this.JumpYear = CalendarAddOnMain.CurrentDataModel.CalendarDispDate.Value.Year;
                    this.JumpMonth = CalendarAddOnMain.CurrentDataModel.CalendarDispDate.Value.Month;
                    this.JumpDay = CalendarAddOnMain.CurrentDataModel.CalendarDispDate.Value.Day;
                }
            }

            // The selection is cleared even when no jump happens.
            this.ClearSelectedItem();
        }

        /// <summary>
        /// 初期化処理を行います
        /// </summary>
        protected override void OnInitialize()
        {
            base.OnInitialize();
        }

        /// <summary>
        /// UnInitialize処理を行います
        /// </summary>
        protected override void OnUninitialize()
        {
            base.OnUninitialize();

            // The interrupt panel is reset only if this type is still the one recorded in the
            // constructor, so it is left alone when another view has taken over.
            Type type = CalendarAddOnMain.ApplicationCurrentDataModel.TransitHoldObject as Type;
            if ( (type != null) && (type == this.GetType()) )
            {
                CalendarAddOnMain.RequestInterruptPanel( CalendarAddOnMain.InterruptPanelType.None );
            }

            // Unsubscribed before the list is cleared, so clearing it does not run the
            // property-change handler during teardown.
            this.PropertyChanged -= this.OnCalendarExpandViewControllerPropertyChanged;

            if ( this.DayViewModelList != null )
            {
                foreach ( CalendarExpandDayViewModel item in this.DayViewModelList )
                {
                    // Each day is uninitialized before the list is emptied.
                    item.Uninitialize();
                }

                // The collection handler is detached before Clear, so the Reset that Clear raises
                // does not request an interrupt panel during teardown.
                this.DayViewModelList.CollectionChanged -= this.OnDayViewModelListCollectionChanged;
                this.DayViewModelList.Clear();
            }
            
            if ( this.Model != null )
            {
                // The model is uninitialized last, after nothing here refers to its days any
                // longer.
                this.Model.Uninitialize();
            }
        }

        /// <summary>
        /// カレンダーの基本拡大表示時の復元
        /// </summary>
        internal override void RestoreDisp()
        {
            // スピンボックス変更年月取得
            if ( CalendarAddOnMain.Settings.CalendarSettings.CalendarViewType == ViewType.CalendarExpandView )
            {
                // The last spin-box date is restored only when the saved view type was this view
                // and no display date has already been set for the current session.
                if ( CalendarAddOnMain.Settings.CalendarSettings.JumpControlViewDate != null && CalendarAddOnMain.CurrentDataModel.CalendarDispDate == null )
                {
                    DateTime viewDate;
                    DateTime? jumpControlViewDate = CalendarAddOnMain.Settings.CalendarSettings.JumpControlViewDate;
                    viewDate = jumpControlViewDate.Value;
                    // The saved date is clamped to the model's range before it is written to the
                    // spin boxes. For example, with a range ending 31 May and a saved date of 10
                    // June, the spin boxes show 31 May.
                    if ( DateTime.Compare( viewDate , this.StartDate ) < 0 )
                    {
                        this.JumpYear = this.StartDate.Year;
                        this.JumpMonth = this.StartDate.Month;
                        this.JumpDay = this.StartDate.Day;
                    }
                    else if ( DateTime.Compare( viewDate , this.EndDate ) > 0 )
                    {
                        this.JumpYear = this.EndDate.Year;
                        this.JumpMonth = this.EndDate.Month;
                        this.JumpDay = this.EndDate.Day;
                    }
                    else
                    {
                        this.JumpYear = viewDate.Year;
                        this.JumpMonth = viewDate.Month;
                        this.JumpDay = viewDate.Day;
                    }                    
                    // Built from the clamped spin-box values, which are valid calendar dates
                    // because they come from a DateTime.
                    this.DispDateForReconstruct = new DateTime(this.JumpYear, this.JumpMonth, this.JumpDay);
                }
            }

            // The saved view date, if any and if no session date is set, both becomes the date to
            // reconstruct and is jumped to. Otherwise a session date, when present, is kept for
            // reconstruction.
            if ( CalendarAddOnMain.Settings.CalendarSettings.ViewDate != null && CalendarAddOnMain.CurrentDataModel.CalendarDispDate == null )
            {
                if ( this.CanExecuteJumpDate( CalendarAddOnMain.Settings.CalendarSettings.ViewDate.Value ) )
                {
                    this.DispDateForReconstruct = CalendarAddOnMain.Settings.CalendarSettings.ViewDate.Value;
                    this.ExecuteJumpDate( CalendarAddOnMain.Settings.CalendarSettings.ViewDate.Value );
                }
            }
            else if ( CalendarAddOnMain.Settings.CalendarSettings.ViewDate == null )
            {
                if ( CalendarAddOnMain.CurrentDataModel.CalendarDispDate != null )
                {
                    this.DispDateForReconstruct = CalendarAddOnMain.CurrentDataModel.CalendarDispDate;                    
                }
            }

            // Applies the saved sort, and ExecuteSort writes the same values back to the settings.
            this.ExecuteSort( CalendarAddOnMain.Settings.CalendarSettings.SortType , CalendarAddOnMain.Settings.CalendarSettings.SortOrder );

            // The last zoom slider position is reapplied through ZoomCommand, which leads to
            // OnZoom.
            if ( CalendarAddOnMain.Settings.EventSettings.SliderPosition.HasValue && this.ZoomCommand != null )
            {
                this.ZoomCommand.Execute( CalendarAddOnMain.Settings.EventSettings.SliderPosition );
            }
        }

        /// <summary>
        /// 起動オプション実行
        /// </summary>
        internal void OptionStartUp()
        {
            // Spin-box values and the initial jump are set before the boot mode is acted on. The
            // boot mode and boot file are cleared at the end, so the start-up option is handled
            // only once.
            this.OptionSetDefault();

            string option = CalendarAddOnMain.CurrentDataModel.BootMode;

            // Each workshop launch option maps to a print FunctionId under "EditView". Any
            // unrecognised option does nothing apart from the clearing at the end.
            if ( option == BootModeConstants.LaunchOptionDisplayImage )
            {
                this.OptionCallDisplayImage();
            }
            else if ( option == BootModeConstants.LaunchOptionWorkshopCollage )
            {
                this.OptionCallWorkShop( "CollagePrint" );
            }
            else if ( option == BootModeConstants.LaunchOptionWorkshopCalendar )
            {
                this.OptionCallWorkShop( "CalendarPrint" );
            }
            else if ( option == BootModeConstants.LaunchOptionWorkshopCard )
            {
                this.OptionCallWorkShop( "CardPrint" );
            }
            else if ( option == BootModeConstants.LaunchOptionWorkshopLayout )
            {
                this.OptionCallWorkShop( "PhotoLayoutPrint" );
            }
            else if ( option == BootModeConstants.LaunchOptionWorkshopDiskLabel )
            {
                this.OptionCallWorkShop( "DiscLabelPrint" );
            }
            else if ( option == BootModeConstants.LaunchOptionWorkshopMovie )
            {
                this.OptionCallWorkShop( "MovieLayoutPrint" );
            }

            //起動オプション後処理 R2.赤-11932,13856
            CalendarAddOnMain.CurrentDataModel.BootMode = string.Empty;
            CalendarAddOnMain.CurrentDataModel.BootFilePath = string.Empty;
        }

        /// <summary>
        /// 画像表示起動 20140117 R2.余-26735
        /// </summary>
        private void OptionCallDisplayImage()
        {
            // The selection path is emptied first, so a file that cannot be found leaves no stale
            // selection behind.
            CalendarAddOnMain.CurrentDataModel.SelectedImagePath = String.Empty;

            bool isFound = false;
            // Looks for a thumbnail with exactly the boot file's path. The break leaves only the
            // inner loop, and isFound stays true once it is set.
            foreach ( var dayViewModel in this.DayViewModelList )
            {
                foreach ( CalendarExpandDayItemViewModel itemViewModel in dayViewModel.ThumbnailViewItemViewModels )
                {
                    if ( itemViewModel.FullPath == CalendarAddOnMain.CurrentDataModel.BootFilePath )
                    {
                        isFound = true;
                        break;
                    }
                }
            }

            // When the file is not shown here, the view falls back to today and then warns that
            // the file was not found.
            if ( !isFound )
            {
                DateTime calendarDispDate = DateTime.Today;
                this.JumpYear = calendarDispDate.Year;
                this.JumpMonth = calendarDispDate.Month;
                this.JumpDay = calendarDispDate.Day;
                this.ExecuteJumpDate( calendarDispDate );

                VAMessageBox.Show( WindowUtilities.GetTopModalWindow() , Resources.FileNotFoundMessage , MessageBoxImage.Warning );
            }
            else
            {
                // Publishing the path raises a change of SelectedImagePath, which
                // CurrentDataModelPropertyChanged passes to SelectedImagePathChanged to select and
                // focus the matching thumbnail.
                CalendarAddOnMain.CurrentDataModel.SelectedImagePath = CalendarAddOnMain.CurrentDataModel.BootFilePath;
            }
        }

        /// <summary>
        /// ワークショップ起動
        /// </summary>
        /// <param name="target">ワークショップ画面指定</param>
        private void OptionCallWorkShop( string target )
        {
            // Runs the same path as a toolbar button, with no selected files.
            CalendarAddOnHelper.ExecuteButtonAction( target , "EditView" , VAItemType.MenuAction , null );
        }

        /// <summary>
        /// 初期値設定
        /// </summary>
        private void OptionSetDefault()
        {
            // Today is the fallback date when neither the boot file nor the settings give one.
            DateTime calendarDispDate = DateTime.Today;

            // 前回起動時：日付スピンボックス表示年月があった場合、これを最優先とする。20140120対応 R2.余26594
            bool hasJumpControlViewDate = ( CalendarAddOnMain.Settings.CalendarSettings.CalendarViewType == ViewType.CalendarExpandView )
                && ( CalendarAddOnMain.Settings.CalendarSettings.JumpControlViewDate != null );

            // A spin-box date saved from this view takes priority; in that case RestoreDisp sets
            // the spin boxes, and this block leaves them alone.
            if ( !hasJumpControlViewDate )
            {
                // For the display-image option, the spin boxes start on the day that contains the
                // boot file, if it is shown here.
                if ( CalendarAddOnMain.CurrentDataModel.BootMode == BootModeConstants.LaunchOptionDisplayImage )
                {
                    foreach ( var dayViewModel in this.DayViewModelList )
                    {
                        foreach ( CalendarExpandDayItemViewModel itemViewModel in dayViewModel.ThumbnailViewItemViewModels )
                        {
                            if ( itemViewModel.FullPath == CalendarAddOnMain.CurrentDataModel.BootFilePath )
                            {
                                calendarDispDate = dayViewModel.Day;
                                break;
                            }
                        }
                    }
                }
                else if ( CalendarAddOnMain.Settings.CalendarSettings.ViewDate != null )
                {
                    // Otherwise the saved view date is used, when there is one.
                    DateTime calendarDispDateValue = CalendarAddOnMain.Settings.CalendarSettings.ViewDate.Value;
                    calendarDispDate = calendarDispDateValue;
                }

                this.JumpYear = calendarDispDate.Year;
                this.JumpMonth = calendarDispDate.Month;
                this.JumpDay = calendarDispDate.Day;
            }

            // バックアップ又は前回でない場合、本日
            if ( CalendarAddOnMain.CurrentDataModel.BootMode != BootModeConstants.LaunchOptionDisplayImage )
            {
                // Unless an image is being opened, the view jumps to today whenever there is no
                // saved view date.
                if ( !CalendarAddOnMain.Settings.CalendarSettings.ViewDate.HasValue )
                {
                    this.ExecuteJumpDate( DateTime.Today );
                }
            }
        }

        /// <summary>
        /// 最初のクリックした日付時、先頭要素を返す
        /// 対象外はnullを返す
        /// </summary>
        /// <param name="checkFocused">checkFocused</param>
        /// <param name="checkSelected">checkSelected</param>
        /// <returns>先頭要素</returns>
        internal CalendarExpandDayItemViewModel GetCurrentThumbnail( bool checkFocused , bool checkSelected )
        {
            var item = this.SelectedItem as CalendarExpandDayItemViewModel;

            // && binds tighter than ||, so the result is null when there is no thumbnail, when
            // checkFocused is set and it is not focused, or when checkSelected is set and it is
            // not selected.
            if ( item == null || ( checkFocused && !item.IsFocused || checkSelected && !item.IsSelected ) )
            {
                return null;
            }

            return item;
        }

        /// <summary>
        /// HasEditingThumbnail
        /// </summary>
        /// <returns>edit state</returns>
        internal bool HasEditingThumbnail()
        {
            if ( this.SelectedItems == null )
            {
                return false;
            }

            bool result = false;

            // 編集中でないサムネール
            foreach ( var obj in this.SelectedItems )
            {
                // Items that are not thumbnail view models are skipped; any thumbnail being
                // renamed makes the result true.
                var itemViewModel = obj as CalendarExpandDayItemViewModel;
                if ( ( itemViewModel != null ) && ( itemViewModel.IsEditing ) )
                {
                    result = true;
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Sets the select image.
        /// </summary>
        internal override void SetSelectImage()
        {
            // The whole displayed path list is published, so other views can step through images
            // in the same order as this one.
            CalendarAddOnMain.CurrentDataModel.ImagePathList = this.ImagePathList;

            var thumbnail = this.GetTargetThumbnail();
            if ( thumbnail != null )
            {
                CalendarAddOnMain.CurrentDataModel.SelectedImagePath = thumbnail.FullPath;

                // The index points into the published list. A target path that is not in the list
                // falls back to index 0.
                int selectedImageIndex = this.ImagePathList.IndexOf( thumbnail.FullPath );
                if ( selectedImageIndex != -1 )
                {
                    CalendarAddOnMain.CurrentDataModel.SelectedImageIndex = selectedImageIndex;
                }
                else
                {
                    CalendarAddOnMain.CurrentDataModel.SelectedImageIndex = 0;
                }
            }
            else
            {
                // With no target, the selection is cleared and the index reset to 0.
                CalendarAddOnMain.CurrentDataModel.SelectedImagePath = null;
                CalendarAddOnMain.CurrentDataModel.SelectedImageIndex = 0;
            }
        }

        /// <summary>
        /// Updates the information view.
        /// </summary>
        internal override void UpdateInformationView()
        {
            CalendarExpandDayItemViewModel thumbnail = null;

            thumbnail = this.GetTargetThumbnail();

            // Passing null clears the information area when nothing is targeted.
            this.ExecuteUpdateFileInfo( thumbnail );
        }

        /// <summary>
        /// Jumps the view.
        /// </summary>
        /// <param name="date">・日付指定 else DateTime.Now</param>
        internal override void JumpView( DateTime date )
        {
            // Any DateTime passes CanExecuteJumpDate, so this always jumps, clamped to the model's
            // range.
            if ( this.CanExecuteJumpDate( date ) )
            {
                this.ExecuteJumpDate( date );
            }
        }

        /// <summary>
        /// 先頭表示日付を取得する
        /// </summary>
        /// <returns>日付</returns>
        internal override DateTime? GetCurrentDate()
        {
            // The day shown at the top, or null when none is set.
            if ( this.CurrentDateViewModel != null )
            {
                return this.CurrentDateViewModel.Day;
            }

            return null;
        }

        /// <summary>
        /// Save Selection
        /// </summary>
        internal override void SaveSelection()
        {
            // initialize.
            this._selectionForRestore.Clear();
            this._targetItemForRestore = -1;
            this._targetItemPathForRestore = null;
            this._backupPathList = null;

            // The stored state has already been reset, so with no selection list RestoreSelection
            // later has nothing to restore.
            if ( this.SelectedItems == null )
            {
                return;
            }

            // Only thumbnails that have ImageData are stored, keyed by FileId.
            foreach ( object item in this.SelectedItems )
            {
                var calendarItem = item as CalendarExpandDayItemViewModel;
                if ( (calendarItem != null) && (calendarItem.ImageData != null) )
                {
                    this._selectionForRestore.Add( calendarItem.ImageData.FileId );
                }
            }

            // The target is chosen as in GetTargetThumbnail: the focused selected item first,
            // otherwise the first selected item.
            CalendarExpandDayItemViewModel target = this.GetTargetThumbnail();
            if ( target != null && (target.ImageData != null) )
            {
                this._targetItemForRestore = target.ImageData.FileId;

                // ●reconstructView時に遅延実行されるが、その際にImagePathListのコレクションがクリアされているので、
                //   ここで事前に退避するようにする （但し大容量の場合は、選択時１回ごとにメモリ消費するので望ましくないかも）
                this._targetItemPathForRestore = target.ImageData.FullPath;
                // A copy of the path list is taken, so a later Clear of ImagePathList leaves this
                // snapshot intact.
                this._backupPathList = imagePathList.ToArray<string>().ToList<string>();
            }
        }

        /// <summary>
        /// リネーム等で削除後に、次に選択すべき対象を取得する
        /// </summary>
        /// <returns>次の対象</returns>
        private CalendarExpandDayItemViewModel GetNextItemForRestore()
        {
            CalendarExpandDayItemViewModel imageData = null;          

            // The target's old position in the snapshot is the starting point for both searches
            // below.
            int pos = this._backupPathList.IndexOf( this._targetItemPathForRestore );

            // リネーム前のキーパスから、検索開始
            for ( int i = pos; i < this._backupPathList.Count; i++ )
            {
                // The search goes forward from the old position, taking the first snapshot path
                // that is still shown. For example, with a snapshot of a, b, c, d where b was the
                // target and b and c have gone, the forward search finds d.
                string path = this._backupPathList[i];

                CalendarExpandDayItemViewModel findItem = this.GetCalendarExpandDayItemViewModel(path);
                if ( findItem != null )
                {
                    imageData = findItem;
                    break;
                }
            }

            if ( imageData == null )
            {
                // If nothing is found forward, the search goes backward from the same position. In
                // the example, had d also gone, a would be found.
                for ( int i = pos; i > -1; i-- )
                {
                    string path = this._backupPathList[i];

                    CalendarExpandDayItemViewModel findItem = this.GetCalendarExpandDayItemViewModel( path );
                    if ( findItem != null )
                    {
                        imageData = findItem;
                        break;
                    }
                }
            }

            // 詳細表示中の場合、選択状態にする
            if ((imageData != null) && (this.CalendarController.CurrentViewMode == ViewMode.DetailView))
            {
                // 選択されていない場合、命令OK
                if ((this.SelectedItems == null) ||
                    (this.SelectedItems.Count == 0))
                {
                    // In detail view, a replacement found while nothing is selected is also
                    // selected, so the detail view still has an image to show.
                    imageData.IsSelected = true;
                    this.SelectedItems.Add(imageData);
                }
            }

            return imageData;
        }

        /// <summary>
        /// Restore Selection
        /// </summary>
        internal override void RestoreSelection()
        {
            bool targetSelected = false;
            CalendarExpandDayItemViewModel targetItem = null;

            if ( this.SelectedItems == null )
            {
                return;
            }

            // The selection list is rebuilt from scratch out of the stored FileIds.
            this.SelectedItems.Clear();

            foreach ( CalendarExpandDayViewModel dayVm in this.DayViewModelList )
            {
                if ( dayVm == null )
                {
                    continue;
                }

                foreach ( CalendarExpandDayItemViewModel thumbnailVm in dayVm.ThumbnailViewItemViewModels )
                {
                    if ( (thumbnailVm == null) || (thumbnailVm.ImageData == null) )
                    {
                        continue;
                    }

                    // Selected and focused flags are worked out against the stored ids. A FileId
                    // that no longer exists simply matches nothing.
                    bool isSelected = this._selectionForRestore.Contains( thumbnailVm.ImageData.FileId );
                    bool isFocused = ( thumbnailVm.ImageData.FileId == this._targetItemForRestore );

                    thumbnailVm.IsSelected = isSelected;

                    if ( isSelected && (this.SelectedItems != null) )
                    {
                        this.SelectedItems.Add( thumbnailVm );
                    }

                    if ( isFocused )
                    {
                        targetSelected = true;
                        targetItem = thumbnailVm;
                    }

                    // A FileId recorded by ExecuteDelete for the neighbour of a deleted item
                    // overrides the saved focus target, because it is checked after isFocused for
                    // the same thumbnail.
                    if (thumbnailVm.ImageData.FileId == this.deleteFocusItemFileId)
                    {
                        targetItem = thumbnailVm;
                    }
                }
            }

            // バックアップを復元した場合、画面上にもはや存在しない為で、
            // 先頭要素で普段通り検索
            if ( (this._targetItemForRestore != -1) && !targetSelected )
            {
                // The saved target is no longer shown, for example after a rename or delete, so a
                // neighbour is taken from the path snapshot instead.
                targetItem = this.GetNextItemForRestore();
            }


            // 以下、rebuildViewまで実行時は、２回実行される問題がある
            // 下記、２点の処理が管理しているものと思われる。
            // ・重複する選択される処理なし
            // ・画面上にフォーカスを当てた状態で見せる処理が実現 DispDetailView API使用
            if ( targetItem != null )
            {
                // The view is asked to focus the chosen item and bring it into view.
                this.ExecuteRestoreFocusItem( targetItem );
            }


            // Keyboard focus is reset when there are no images left.
            if ( (this.ImagePathList == null) || (this.ImagePathList.Count == 0) )
            {
                this.SetKeyboardFocus();
            }

            // クリア
            this._selectionForRestore.Clear();
            // All stored state is reset, so a second RestoreSelection without a new SaveSelection
            // restores nothing.
            this._targetItemForRestore = -1;

            this._targetItemPathForRestore = null;
            this._backupPathList = null;

            this.deleteFocusItemFileId = -1;
        }

        /// <summary>
        /// ジャンプ位置初期化
        /// </summary>
        internal override void ReviseJumpTargetValue()
        {
            // カーソル位置更新
            if ( this.SyncSpinBoxJumpDateCommand != null && this.SyncSpinBoxJumpDateCommand.CanExecute( null ) )
            {
                // The spin boxes are synced first, so the clamp below reads the values the
                // controls are showing.
                this.SyncSpinBoxJumpDateCommand.Execute( null );
            }

            // Throws if the three values do not form a valid date; the values are normally set
            // from real DateTimes.
            var date = new DateTime( JumpYear, JumpMonth, JumpDay );

            // Clamps the spin boxes to the model's range through the overrides, so the controls
            // are updated too.
            if ( DateTime.Compare( date, this.StartDate ) < 0 )
            {
                this.JumpYear = this.StartDate.Year;
                this.JumpMonth = this.StartDate.Month;
                this.JumpDay = this.StartDate.Day;
            }
            else if ( DateTime.Compare( date, this.EndDate ) > 0 )
            {
                this.JumpYear = this.EndDate.Year;
                this.JumpMonth = this.EndDate.Month;
                this.JumpDay = this.EndDate.Day;
            }

            // The year bounds are refreshed only when they differ, which avoids needless change
            // notifications.
            if ( this.JumpYearStartValue != this.StartDate.Year )
            {
                this.JumpYearStartValue = this.StartDate.Year;
            }

            if ( this.JumpYearEndValue != this.EndDate.Year )
            {
                this.JumpYearEndValue = this.EndDate.Year;
            }
        }

        #region 表示切替

        /// <summary>
        /// ファイル名と拡張子を表示するかの可否の変更
        /// </summary>
        /// <param name="visibility">表示の可否状態</param>
        protected override void ChangeFileNameVisible( Visibility visibility )
        {
            foreach ( CalendarExpandDayViewModel dayVm in this.DayViewModelList )
            {
                foreach ( ListBoxItemViewModel thumbnailVm in dayVm.ThumbnailViewItemViewModels )
                {
                    if ( visibility == Visibility.Visible )
                    {
                        // When names are to be shown, a thumbnail's text box appears only once its
                        // image is decoded; until then it is hidden but still takes up space.
                        thumbnailVm.TextBoxVisibility = thumbnailVm.IsDecoded ? Visibility.Visible : Visibility.Hidden;
                    }
                    else
                    {
                        // Hidden or Collapsed is applied to every thumbnail as given.
                        thumbnailVm.TextBoxVisibility = visibility;
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// クリアDayViewModelList()します。
        /// </summary>
        protected void ClearDayViewModelList()
        {
            if ( this.DayViewModelList == null )
            {
                return;
            }

            // Thumbnails are cleared explicitly, because the Reset raised by Clear below carries
            // no OldItems for the collection handler to clean up.
            foreach ( CalendarExpandDayViewModel item in this.DayViewModelList )
            {
                item.ThumbnailViewItemViewModels.Clear();
                item.Uninitialize();
            }

            // Raises Reset. The collection handler then shows the no-days panel if the expanded
            // view is active.
            this.DayViewModelList.Clear();
        }

        /// <summary>
        /// CurrentDataModelPropertyChanged
        /// </summary>
        /// <param name="sender">送信元のオブジェクト</param>
        /// <param name="e">イベント情報</param>
        protected override void CurrentDataModelPropertyChanged( object sender , PropertyChangedEventArgs e )
        {
            try
            {
                if ( e == null )
                {
                    throw new ArgumentNullException( "e" );
                }

                // Only SelectedImagePath matters here; it is how another view asks this one to
                // select an image.
                switch ( e.PropertyName )
                {
                    case "SelectedImagePath":
                        this.SelectedImagePathChanged();
                        break;
                }
            }
            catch ( VAException )
            {
                throw;
            }
            catch ( OutOfMemoryException ex )
            {
                throw new VAOutOfMemoryException( ex.Message , ex );
            }
            catch ( Exception ex )
            {
                throw new VAUnknownException( ex.Message , ex );
            }
        }

        /// <summary>
        /// Initializes the view model list.
        /// </summary>
        private void InitializeViewModelList()
        {
            if ( this.Model == null )
            {
                return;
            }

            // The selection is cleared before the list is emptied, so no selected item refers to a
            // thumbnail that is about to be dropped.
            this.ClearSelectedItem();
            this.ClearDayViewModelList();

            // Read once for the whole rebuild; it decides whether name boxes start out Hidden
            // (shown later, once decoded) or Collapsed.
            bool displayFileName = CalendarAddOnMain.ApplicationCurrentDataModel.ApplicationSettingDataModel.CurrentConfigurationSettings.GeneralSetting.DisplayFileName;

            foreach ( CalendarDayModel item in this.Model.DayModelList )
            {
                // One day view model per model day, filled only with non-null images.
                var items = new CalendarExpandDayViewModel( item );

                foreach ( ImageData value in item.DayImageDataList )
                {
                    if ( value != null )
                    {
                        // Each thumbnail is wired to this controller's commands, so renames, focus
                        // changes, selection changes, title updates and jumps made on it run in
                        // this class. Note that UpdateSelectedItemCommand receives
                        // UpdateSelectedItemsCommand and UpdateFocusedItemCommand receives
                        // UpdateSelectedItemCommand.
                        items.Add( new CalendarExpandDayItemViewModel( value )
                            {
                                CalendarExpandDayViewModel = items,
                                RenameEditCompleteCommand = this.RenameEditCompleteCommand,
                                UpdateTitleCommand = this.UpdateTitleCommand,
                                UpdateSelectedItemCommand = this.UpdateSelectedItemsCommand,
                                UpdateFocusedItemCommand = this.UpdateSelectedItemCommand,
                                UpdateFileInfoCommand = this.UpdateFileInfoCommand,
                                JumpDateCommand = this.JumpDateCommand,
                                TextBoxVisibility = ( displayFileName ? Visibility.Hidden : Visibility.Collapsed ),
                            } );
                    }
                }

                // Days without any images are left out of the list, so the view shows only days
                // that have pictures.
                if ( items.ThumbnailViewItemViewModels.Count > 0 )
                {
                    this.DayViewModelList.Add( items );
                }
            }

            // The path list follows the model's ImageDataList order here; Sort later rebuilds it
            // in display order.
            this.ImagePathList.Clear();

            foreach ( ImageData item in this.Model.ImageDataList )
            {
                this.ImagePathList.Add( item.FullPath );
            }
        }

        /// <summary>
        /// CreateContextMenuItems
        /// </summary>
        private void CreateContextMenuItems()
        {
            // Every entry is routed through CommandManager.RelayCommand with its own gesture as
            // the parameter, so menu clicks and shortcut keys share one dispatch. The Open entry
            // starts disabled.
            var contextMenuItems = new ObservableCollection<FileMenuItemViewModel>()
            {
                new FileMenuItemViewModel()  { Header = Resources.ContextMenuOpen , MenuCommand = CommandManager.RelayCommand , MenuCommandParameter = MyGestures.Open, IsEnabled = false } ,
                new FileMenuItemViewModel()  { Header = Resources.ContextMenuRename , MenuCommand = CommandManager.RelayCommand , MenuCommandParameter = MyGestures.Rename } ,
                new FileMenuItemViewModel()  { Header = Resources.ContextMenuDelete , MenuCommand = CommandManager.RelayCommand , MenuCommandParameter = MyGestures.Delete } ,
                new FileMenuItemViewModel(true) ,
                new FileMenuItemViewModel()  { Header = Resources.ContextMenuPrint , MenuCommand = CommandManager.RelayCommand , MenuCommandParameter = MyGestures.Print } ,
                new FileMenuItemViewModel(true) ,
                new FileMenuItemViewModel()  { Header = Resources.ContextMenuSelectAll , MenuCommand = CommandManager.RelayCommand , MenuCommandParameter = MyGestures.ContextMenuSelectAll } ,
                new FileMenuItemViewModel(true) ,
                new FileMenuItemViewModel()  { Header = Resources.ContextMenuOpenFileLocation , MenuCommand = CommandManager.RelayCommand , MenuCommandParameter = MyGestures.OpenFolder } ,
                new FileMenuItemViewModel()  {
                    Header = Resources.ContextMenuSort,
                    MenuCommand = CommandManager.RelayCommand , MenuCommandParameter = MyGestures.ContextMenuSetSort,
                    Children = new ObservableCollection<FileMenuItemViewModel>()
                    {
                        new CalendarContextMenuItemViewModel(Resources.ContextMenuSortDate, SortType.Date, ContextMenuItemsHeaderDataTemplateSelector.ContextMenuHeaderType.Text)
                        {
                            MenuCommand = CommandManager.RelayCommand ,
                            MenuCommandParameter = MyGestures.ContextMenuSortDate,
                        },
                        new CalendarContextMenuItemViewModel(Resources.ContextMenuSortType, SortType.Type, ContextMenuItemsHeaderDataTemplateSelector.ContextMenuHeaderType.Text)
                        {
                            MenuCommand = CommandManager.RelayCommand ,
                            MenuCommandParameter = MyGestures.ContextMenuSortType,
                        },
                        new CalendarContextMenuItemViewModel(Resources.ContextMenuSortName, SortType.Name, ContextMenuItemsHeaderDataTemplateSelector.ContextMenuHeaderType.Text)
                        {
                            MenuCommand = CommandManager.RelayCommand ,
                            MenuCommandParameter = MyGestures.ContextMenuSortName,
                        },
                        new FileMenuItemViewModel(true),
                        new CalendarContextMenuItemViewModel(Resources.ContextMenuSortAscending, SortOrder.Ascending, ContextMenuItemsHeaderDataTemplateSelector.ContextMenuHeaderType.Text)
                        {
                            MenuCommand = CommandManager.RelayCommand ,
                            MenuCommandParameter = MyGestures.ContextMenuSortAscendingOrder,
                        },
                        new CalendarContextMenuItemViewModel(Resources.ContextMenuSortDescending, SortOrder.Descending, ContextMenuItemsHeaderDataTemplateSelector.ContextMenuHeaderType.Text)
                        {
                            MenuCommand = CommandManager.RelayCommand ,
                            MenuCommandParameter = MyGestures.ContextMenuSortDescendingOrder,
                        }
                    }
                },
                new FileMenuItemViewModel(true) ,
                new FileMenuItemViewModel()
                {
                    Header = Resources.ContextMenuFavoriteLevel ,
                    MenuCommand = CommandManager.RelayCommand ,
                    MenuCommandParameter = MyGestures.SetFavorites,
                    Children = new ObservableCollection<FileMenuItemViewModel>()
                    {
                        new CalendarContextMenuItemViewModel( 0 )
                        {
                            MenuCommand = CommandManager.RelayCommand ,
                            MenuCommandParameter = MyGestures.SetRateZero,
                        },
                        new CalendarContextMenuItemViewModel( 1 )
                        {
                            MenuCommand = CommandManager.RelayCommand ,
                            MenuCommandParameter = MyGestures.SetRateOne,
                        },
                        new CalendarContextMenuItemViewModel( 2 )
                        {
                            MenuCommand = CommandManager.RelayCommand ,
                            MenuCommandParameter = MyGestures.SetRateTwo,
                        },
                        new CalendarContextMenuItemViewModel( 3 )
                        {
                            MenuCommand = CommandManager.RelayCommand ,
                            MenuCommandParameter = MyGestures.SetRateThree,
                        },
                        new CalendarContextMenuItemViewModel( 4 )
                        {
                            MenuCommand = CommandManager.RelayCommand ,
                            MenuCommandParameter = MyGestures.SetRateFour,
                        },
                        new CalendarContextMenuItemViewModel( 5 )
                        {
                            MenuCommand = CommandManager.RelayCommand ,
                            MenuCommandParameter = MyGestures.SetRateFive,
                        }
                    }
                } ,
                new FileMenuItemViewModel()  { Header = Resources.ContextMenuCorrectEnhance , MenuCommand = CommandManager.RelayCommand , MenuCommandParameter = MyGestures.ImageFix } ,
                new FileMenuItemViewModel()  { Header = Resources.ContextMenuSpecialFilters , MenuCommand = CommandManager.RelayCommand , MenuCommandParameter = MyGestures.Effect } ,
                new FileMenuItemViewModel()  { Header = Resources.ContextMenuOCR , MenuCommand = CommandManager.RelayCommand , MenuCommandParameter = MyGestures.Ocr },
            };

            // The sort and favourite sub-menus are part of this collection, with one rating entry
            // for each level from 0 to 5.
            this.ContextMenuItemViewModels = contextMenuItems;
        }
        #endregion

        #region フィールド

        /// <summary>
        /// Holds the reference to the control view controller.
        /// </summary>
        private ControlViewController _Controller { get; set; }

        /// <summary>
        /// Image path list contained in this expand vew.
        /// </summary>
        private IList<string> imagePathList;

        /// <summary>
        /// targetItemForRestore削除用参照
        /// </summary>
        private int deleteFocusItemFileId = -1;

        #endregion

        #region D&D以外のメソッド(内部処理メソッド)

        /// <summary>
        /// Gets the amount of thumbnail selected.
        /// </summary>
        private int GetSelectedThumbnailCount()
        {
            // A missing selection counts as zero, which the CanExecute methods treat as nothing
            // selected.
            if ( this.SelectedItems == null )
            {
                return 0;
            }

            return this.SelectedItems.Count;
        }

        /// <summary>
        /// Gets the selected image path list.
        /// </summary>
        /// <param name="isFileType">ファイルタイプ有無</param>
        /// <returns>選択されたイメージパスリスト</returns>
        private List<string> GetSelectedImagePathList( bool isFileType )
        {
            // インスタンスのnew処理追加 20131220 R2.余-26555
            var imagePathList = new List<String>();
            // A new list is returned every time, even when empty, so callers never get null.
            if ( this.SelectedItems == null )
            {
                return imagePathList;
            }

            foreach ( var obj in this.SelectedItems )
            {
                var itemViewModel = obj as CalendarExpandDayItemViewModel;
                if ( itemViewModel != null )
                {
                    // With isFileType false, every selected thumbnail's path is taken. With true,
                    // only thumbnails whose type is neither image nor movie are taken. Paths come
                    // in selection order.
                    if ( !isFileType ||
                         (isFileType && (itemViewModel.ImageData.FileType != FileType.Image) && (itemViewModel.ImageData.FileType != FileType.Movie)) )
                    {
                        imagePathList.Add( itemViewModel.FullPath );
                    }
                }
            }

            return imagePathList;
        }

        /// <summary>
        /// Yields selected thumbnails in display order (day by day, then position within the day)
        /// based on their IsSelected flags. It yields nothing while SelectedItems is null.
        /// </summary>
        private IEnumerable<CalendarExpandDayItemViewModel> EnumSelectedCalendarExpandDayItemViewModelOrderByDisplay()
        {
            if ( this.SelectedItems == null )
            {
                yield break;
            }

            foreach ( CalendarExpandDayViewModel dayVm in this.DayViewModelList )
            {
                foreach ( CalendarExpandDayItemViewModel thumbnailVm in dayVm.ThumbnailViewItemViewModels )
                {
                    if ( thumbnailVm.IsSelected )
                    {
                        yield return thumbnailVm;
                    }
                }
            }
        }
        /// <summary>
        /// Display-ordered paths; ExecuteImageFix and ExecuteEffect use them, so editors receive
        /// images in the order shown.
        /// </summary>
        private IEnumerable<string> EnumSelectedImagePathOrderByDisplay()
        {
            foreach ( var itemViewModel in EnumSelectedCalendarExpandDayItemViewModelOrderByDisplay() )
            {
                yield return itemViewModel.FullPath;
            }
        }
        /// <summary>
        /// focusedIndex is the position of the last focused item among the selected ones, or -1 if
        /// none is focused. For example, if the second of three selected items is focused, the
        /// paths come back with focusedIndex 1.
        /// </summary>
        private IList<string> GetSelectedImagePathListOrderByDisplay( out int focusedIndex )
        {
            focusedIndex = -1;
            var imagePathList = new List<String>();
            int i = 0;
            foreach ( var itemViewModel in EnumSelectedCalendarExpandDayItemViewModelOrderByDisplay() )
            {
                imagePathList.Add( itemViewModel.FullPath );
                if ( itemViewModel.IsFocused )
                {
                    focusedIndex = i;
                }
                i++;
            }
            return imagePathList;
        }


        /// <summary>
        /// Gets the target thumbnail.
        /// </summary>
        /// <returns>A CalendarExpandDayItemViewModel.</returns>
        private CalendarExpandDayItemViewModel GetTargetThumbnail()
        {
            CalendarExpandDayItemViewModel iItem = null;

            // When some selected thumbnail is focused, the target is SelectedItem, provided it is
            // both focused and selected; otherwise it is the first entry of SelectedItems.
            bool isFocused = this.HasFocusedThumbnail();
            if ( isFocused )
            {
                iItem = this.GetCurrentThumbnail( true , true );
            }
            else if ( ( this.SelectedItems != null ) && ( this.SelectedItems.Count > 0 ) )
            {
                iItem = this.SelectedItems[0] as CalendarExpandDayItemViewModel;
            }

            return iItem;
        }

        /// <summary>
        /// HasFocusedThumbnail
        /// </summary>
        /// <returns>exist state</returns>
        private bool HasFocusedThumbnail()
        {
            if ( this.SelectedItems == null )
            {
                return false;
            }

            bool result = false;

            // True when any selected thumbnail has focus; items that are not thumbnails are
            // skipped.
            foreach ( object item in this.SelectedItems )
            {
                var calendarItem = item as CalendarExpandDayItemViewModel;
                if ( (calendarItem != null) && calendarItem.IsFocused )
                {
                    result = true;
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// ムービー以外の動画選択判定時
        /// </summary>
        /// <returns>動画判定結果</returns>
        private bool IsNotMovieSelected()
        {
            if ( this.SelectedItems == null )
            {
                return false;
            }

            bool result = false;

            // True as soon as one selected thumbnail is not a movie. CanExecuteMovieCapture
            // therefore requires every selected thumbnail to be a movie.
            foreach ( object item in this.SelectedItems )
            {
                var calendarItem = item as CalendarExpandDayItemViewModel;
                if ( (calendarItem != null) && (calendarItem.ImageData.FileType != FileType.Movie) )
                {
                    result = true;
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// 最初にキーが押された時、どこのFileItem要素も選択されていないことにする
        /// </summary>
        private void ClearSelectedItem()
        {
            // for DropDownMenu.
            if ( this.SelectedItems != null )
            {
                // The selected flag is cleared on each item before the list is emptied, so the
                // thumbnails stop showing as selected.
                foreach ( object item in this.SelectedItems )
                {
                    var itemViewModel = item as CalendarExpandDayItemViewModel;
                    if ( itemViewModel != null )
                    {
                        itemViewModel.IsSelected = false;
                    }
                }

                this.SelectedItems.Clear();
            }

            CalendarExpandDayItemViewModel tmp = null;

            // The focused item loses focus, and the view's jump command is told that there is no
            // target.
            if ( this.SelectedItem != null )
            {
                tmp = this.SelectedItem as CalendarExpandDayItemViewModel;
                if ( tmp != null )
                {
                    tmp.IsFocused = false;
                }

                this.SelectedItem = null;

                if ( this.JumpTargetItemCommand != null )
                {
                    this.JumpTargetItemCommand.Execute( null );
                }
            }
        }

        /// <summary>
        /// Changes the state of the thumbnail view mode button.
        /// </summary>
        private void ChangeThumbnailViewModeButton()
        {
            // The control view's DataContext is read again each time and cached in _Controller. If
            // it is not a ControlViewController, the button is left as it is.
            this._Controller = this.CalendarController.ControlView.DataContext as ControlViewController;
            if ( this._Controller == null )
            {
                return;
            }

            if ( ( this.SelectedItems != null ) && ( this.SelectedItems.Count > 0 ) )
            {
                this._Controller.ThumbnailViewModeButtonIsEnabled = true;
            }
            else
            {
                this._Controller.ThumbnailViewModeButtonIsEnabled = false;
            }
        }

        /// <summary>
        /// To collapse the selection of thumbnail, and update JumpDate.
        /// </summary>
        private void UpdateJumpTargetValue()
        {
            // Only a thumbnail that knows its parent day can move the spin boxes.
            var selectedItemViewModel = this.SelectedItem as CalendarExpandDayItemViewModel;

            if ( selectedItemViewModel == null )
            {
                return;
            }

            var parent = selectedItemViewModel.CalendarExpandDayViewModel;
            if ( parent == null )
            {
                return;
            }

            // Uses the overrides, so the spin-box controls follow the focused thumbnail's day.
            this.JumpYear = parent.Day.Year;
            this.JumpMonth = parent.Day.Month;
            this.JumpDay = parent.Day.Day;
        }

        /// <summary>
        /// SelectedImagePathChanged
        /// </summary>
        private void SelectedImagePathChanged()
        {
            foreach ( CalendarExpandDayViewModel dayVm in this.DayViewModelList )
            {
                foreach ( CalendarExpandDayItemViewModel thumbnailVm in dayVm.ThumbnailViewItemViewModels )
                {
                    // Every thumbnail is visited: the one whose path equals the shared
                    // SelectedImagePath is selected and focused, and all others are cleared. An
                    // empty path clears them all.
                    if ( ( !string.IsNullOrEmpty( CalendarAddOnMain.CurrentDataModel.SelectedImagePath ) )
                        && ( CalendarAddOnMain.CurrentDataModel.SelectedImagePath == thumbnailVm.FullPath ) )
                    {
                        thumbnailVm.IsSelected = true;
                        thumbnailVm.IsFocused = true;
                        // The header switches to the matching thumbnail's day.
                        if ( thumbnailVm.UpdateTitleCommand != null && thumbnailVm.UpdateTitleCommand.CanExecute( dayVm) )
                        {
                            thumbnailVm.UpdateTitleCommand.Execute( dayVm );
                        }
                        // 起動オプション時は、選択されたファイルの日付へジャンプする
                        if ( thumbnailVm.JumpDateCommand != null && thumbnailVm.JumpDateCommand.CanExecute( dayVm ) && !String.IsNullOrEmpty( CalendarAddOnMain.CurrentDataModel.BootMode ) )
                        {
                            // This jump runs only while a boot mode is still set, which is during
                            // start-up option handling.
                            thumbnailVm.JumpDateCommand.Execute( dayVm );
                        }
                        
                        // The selection is replaced by a list holding just this thumbnail, passed
                        // through the thumbnail's selection command.
                        var focusItem = new List<CalendarExpandDayItemViewModel>() { thumbnailVm };
                        if ( thumbnailVm.UpdateSelectedItemCommand != null )
                        {
                            thumbnailVm.UpdateSelectedItemCommand.Execute( focusItem );
                        }
                        if ( thumbnailVm.UpdateFocusedItemCommand != null )
                        {
                            // Then focus moves to it, which also brings it into view and syncs the
                            // spin boxes.
                            thumbnailVm.UpdateFocusedItemCommand.Execute( thumbnailVm );
                        }
                        if ( thumbnailVm.UpdateFileInfoCommand != null )
                        {
                            thumbnailVm.UpdateFileInfoCommand.Execute( thumbnailVm );
                        }
                    }
                    else
                    {
                        // Every non-matching thumbnail is deselected and unfocused, so only one
                        // item stays marked.
                        thumbnailVm.IsSelected = false;
                        thumbnailVm.IsFocused = false;
                    }
                }
            }
        }

        /// <summary>
        /// Linear search over every day and thumbnail; returns the first exact path match, or null.
        /// </summary>
        private CalendarExpandDayItemViewModel GetCalendarExpandDayItemViewModel(string path)
        {
            foreach ( CalendarExpandDayViewModel dayVm in this.DayViewModelList )
            {
                if ( dayVm == null )
                {
                    continue;
                }

                foreach ( CalendarExpandDayItemViewModel thumbnailVm in dayVm.ThumbnailViewItemViewModels )
                {
                    if ( path == thumbnailVm.FullPath )
                    {
                        return thumbnailVm;
                    }
                }
            }

            return null;
        }
        #endregion

        #region メニュー

        /// <summary>
        /// Determines whether this instance [can execute open].
        /// </summary>
        /// <returns>can execute state</returns>
        public override bool CanExecuteOpen()
        {
            // Editing blocks Open, because Open switches to detail view.
            bool isEditing = this.HasEditingThumbnail();
            if ( isEditing )
            {
                return false;
            }

            // At least one thumbnail must be selected.
            int selCount = this.GetSelectedThumbnailCount();                        

            if ( selCount == 0 )
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Executes the open.
        /// </summary>
        public override void ExecuteOpen()
        {
            this.ChangeDetailView();
        }

        /// <summary>
        /// CanExecuteRename
        /// </summary>
        /// <returns>can execute state</returns>
        public override bool CanExecuteRename()
        {
            // Rename needs a target whose name box is visible, no thumbnail already being edited,
            // and a non-empty selection.
            CalendarExpandDayItemViewModel target = this.GetTargetThumbnail();
            if ( target == null )
            {
                return false;
            }

            if ( target.TextBoxVisibility != Visibility.Visible )
            {
                return false;
            }

            bool isEditing = this.HasEditingThumbnail();
            if ( isEditing )
            {
                return false;
            }

            int selCount = this.GetSelectedThumbnailCount();

            if ( selCount == 0 )
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// ExecuteRename
        /// </summary>
        public override void ExecuteRename()
        {
            CalendarExpandDayItemViewModel target = this.GetTargetThumbnail();

            if ( target == null )
            {
                return;
            }

            // ファイル名選択状態クリア
            if ( this.JumpTargetItemCommand != null )
            {
                this.JumpTargetItemCommand.Execute( target );
            }

            // Setting IsEditing puts the thumbnail's name into edit mode;
            // RenameEditCompleteCommand receives the result.
            target.IsEditing = true;
        }

        /// <summary>
        /// Determines whether this instance [can execute delete].
        /// </summary>
        /// <returns>can execute state</returns>
        public override bool CanExecuteDelete()
        {
            // Deleting is blocked while a name is being edited, and it needs a selection.
            bool isEditing = this.HasEditingThumbnail();
            if ( isEditing )
            {
                return false;
            }

            int selCount = this.GetSelectedThumbnailCount();

            if ( selCount == 0 )
            {
                return false;
            }

            // 動画ビューへの表示切替が、サムネール書換えと同時に実行する場合があるので
            // サムネール書換えを完了後に表示切替を行ってもらうための修正
            if ( this.CalendarController.CurrentViewMode == ViewMode.DetailView )
            {
                // In detail view, a selected movie blocks delete, so the switch to the movie view
                // does not overlap with the thumbnail rewrite.
                string path = CalendarAddOnMain.CurrentDataModel.SelectedImagePath;
                if ( CalenderCommonUtil.IsMovieFile( path ) )
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// ExecuteDelete
        /// </summary>
        /// <returns>実行結果</returns>
        public override bool ExecuteDelete()
        {
            var removeViewModelList = new List<CalendarExpandDayItemViewModel>();

            var filePathList = new List<String>();

            // 削除時のフォーカス位置チェック用 20131211 R2.余-23839
            this.deleteFocusItemFileId = -1;

            // Thumbnails that are being renamed are skipped, so they are neither deleted nor
            // removed from the view.
            foreach ( var obj in this.SelectedItems )
            {
                var itemViewModel = obj as CalendarExpandDayItemViewModel;
                if ( ( itemViewModel != null ) && !itemViewModel.IsEditing )
                {
                    removeViewModelList.Add( itemViewModel );
                    filePathList.Add( itemViewModel.FullPath );
                }
            }

            // Files are deleted through the database helper first; nothing in memory changes if it
            // reports failure.
            bool result = CalendarDBHelper.DeleteOperation( filePathList );
            if ( !result )
            {
                return false;
            }

            // SelectedItem初期化目的に先にClear()しておく
            ListBoxItemViewModel removeViewModel = this.RemoveImageDataModel( removeViewModelList );
            // The selection is cleared after the models are updated, which also resets
            // SelectedItem.
            this.ClearSelectedItem();

            // フィルムストリップビューアの選択初期化によりJumpDateCommandが次表示画像を選択して、その際の削除用参照で上書きされる問題
            // 原因は、今回参照のタイミングにフィルムストリップビューアのフォーカスイベントが発生してしまう点である
            if ( removeViewModel != null )
            {
                var removeViewItemCalendarExpandDayItemViewModel = removeViewModel as CalendarExpandDayItemViewModel;
                if ( removeViewItemCalendarExpandDayItemViewModel != null )
                {
                    // The FileId of the neighbour chosen by RemoveImageDataModel is kept, so
                    // RestoreSelection focuses it after the view is rebuilt.
                    this.deleteFocusItemFileId = removeViewItemCalendarExpandDayItemViewModel.ImageData.FileId;
                }

                // 詳細表示中に削除した場合、次の画像を選択状態にする
                if (CalendarAddOnMain.DetailViewManager.IsDetailView)
                {
                    // In detail view the neighbour is selected and focused straight away, so the
                    // detail view has an image to move to.
                    removeViewModel.IsSelected = true;
                    removeViewModel.IsFocused = true;
                    this.SelectedItem = removeViewItemCalendarExpandDayItemViewModel;
                    this.SelectedItems.Add(removeViewItemCalendarExpandDayItemViewModel);
                }
            }

            // After the selection has been changed, the view-mode button is recomputed.
            this.ChangeThumbnailViewModeButton();

            return true;
        }

        /// <summary>
        /// EFファイルを削除
        /// </summary>
        /// <param name="removeViewModelList">削除対象のファイルパスリスト</param>
        /// <returns>削除指定で取り除いた画像</returns>
        private ListBoxItemViewModel RemoveImageDataModel( IList<CalendarExpandDayItemViewModel> removeViewModelList )
        {
            ListBoxItemViewModel resultModel = null;

            // Each removed thumbnail's ImageData is taken out of every day model and out of the
            // model's overall list.
            foreach ( CalendarExpandDayItemViewModel itemModel in removeViewModelList )
            {
                foreach ( CalendarExpandDayViewModel viewModelItem in this.DayViewModelList )
                {
                    viewModelItem.Model.RemoveDayImageData( itemModel.ImageData );
                }

                if ( this.Model.ImageDataList.IndexOf( itemModel.ImageData ) != -1 )
                {
                    this.Model.ImageDataList.Remove( itemModel.ImageData );
                }

                // 全件呼び出しできない問題対応
                // ImagePathListフィールド要素数枯渇による不具合。ImageDataModelも再生成結果枯渇する。
                if ( this.ImagePathList.Contains( itemModel.FullPath ) )
                {
                    // 先頭要素チェック最終要素削除で-1エラー対策
                    if ( removeViewModelList.IndexOf( itemModel ) ==
                         ( removeViewModelList.Count - 1 ) )
                    {
                        // Only the last item of the removal list chooses the next item to show,
                        // and only while more than one path remains. When the last path in the
                        // list is removed, the entry before it is taken; otherwise the entry after
                        // it. For example, removing c from a, b, c gives b, and removing a gives
                        // b.
                        if ( this.ImagePathList.Count > 1 )
                        {
                            int pos = this.ImagePathList.IndexOf( itemModel.FullPath );

                            if ( pos >= 0 )
                            {
                                // 残念ながら、検索文字列を完全可していないので、最悪「i-1」があり得る
                                string removeResult = null;

                                if ( itemModel.FullPath == this.ImagePathList.ElementAt( ImagePathList.Count - 1 ) )
                                {
                                    removeResult = this.ImagePathList.ElementAt( pos - 1 );
                                }
                                else
                                {
                                    removeResult = this.ImagePathList.ElementAt( pos + 1 );
                                }

                                // The chosen path is mapped back to a thumbnail view model. The
                                // break leaves only the inner loop, so a later duplicate path
                                // would be taken instead.
                                foreach ( CalendarExpandDayViewModel dayVm in this.DayViewModelList )
                                {
                                    foreach ( CalendarExpandDayItemViewModel item in dayVm.ThumbnailViewItemViewModels )
                                    {
                                        if ( item.FullPath == removeResult )
                                        {
                                            resultModel = item;
                                            break;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                resultModel = null;
                            }
                        }
                        else
                        {
                            resultModel = null;
                        }
                    }

                    // The path is removed after the neighbour has been picked, so pos still
                    // pointed into the unchanged list.
                    this.ImagePathList.Remove( itemModel.FullPath );
                }
            }

            // Null when no neighbour was found, including when only one path was left.
            return resultModel;
        }

        /// <summary>
        /// Executes the rebuild view.
        /// </summary>
        [Obsolete( "動的更新対応により、DB更新イベント駆動で再描画するため、このメソッドは廃止します。" , true )]
        protected override void ExecuteRebuildView()
        {
            // Rebuilds the view, jumps back to the day that was shown, reapplies the saved sort,
            // and restores the zoom slider.
            this.CalendarController.RebuildView( true );

            // 再構築終了後、表示位置を初期化する
            if ( this.JumpDateCommand.CanExecute( this.CurrentDateViewModel.Day ) )
            {
                this.JumpDateCommand.Execute( this.CurrentDateViewModel.Day );
            }
            this.ExecuteSort( CalendarAddOnMain.Settings.CalendarSettings.SortType , CalendarAddOnMain.Settings.CalendarSettings.SortOrder );

            // ユーザの最終ズーム設定位置を復元する
            if ( CalendarAddOnMain.Settings.EventSettings.SliderPosition.HasValue &&
                 this.ZoomCommand != null )
            {
                this.ZoomCommand.Execute( CalendarAddOnMain.Settings.EventSettings.SliderPosition );
            }
        }

        /// <summary>
        /// Determines whether this instance [can execute print].
        /// </summary>
        /// <returns>can execute state</returns>
        public override bool CanExecutePrint()
        {
            bool isEditing = this.HasEditingThumbnail();

            if ( isEditing )
            {
                return false;
            }

            // Printing needs no name being edited and at least one selected thumbnail.
            if ( ( this.SelectedItems == null ) || ( this.SelectedItems.Count <= 0 ) )
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Executes the print.
        /// </summary>
        public override void ExecutePrint()
        {
            int focusedIndex;
            // Uses display order rather than selection order, so prints come out in the order
            // shown on screen.
            IList<string> imageDataList = this.GetSelectedImagePathListOrderByDisplay( out focusedIndex );

            CalendarAddOnHelper.ExecutePrint( imageDataList, focusedIndex );
        }

        /// <summary>
        /// Determines whether this instance [can execute select all].
        /// </summary>
        /// <returns>can execute state</returns>
        public override bool CanExecuteSelectAll()
        {
            bool isEditing = this.HasEditingThumbnail();

            if ( isEditing )
            {
                return false;
            }

            // Select-all depends on the view having assigned SelectAllItemsCommand.
            if ( this.SelectAllItemsCommand == null )
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Determines whether this instance [can execute context menu select all].
        /// </summary>
        /// <returns>can execute state</returns>
        public override bool CanExecuteContextMenuSelectAll()
        {
            bool isEditing = this.HasEditingThumbnail();

            if ( isEditing )
            {
                return false;
            }

            if ( this.SelectAllItemsCommand == null )
            {
                return false;
            }

            // The context-menu variant is also disabled once anything is selected.
            if ( ( this.SelectedItems != null ) && ( this.SelectedItems.Count > 0 ) )
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Execute Select all
        /// </summary>
        public override void ExecuteSelectAll()
        {
            if ( this.SelectAllItemsCommand != null )
            {
                // The focused item is passed along so the view can keep it as the anchor.
                this.SelectAllItemsCommand.Execute( this.SelectedItem );
            }
        }

        /// <summary>
        /// Determines whether this instance can execute open file location.
        /// </summary>
        /// <returns>can execute state</returns>
        public override bool CanExecuteOpenFileLocation()
        {
            bool isEditing = this.HasEditingThumbnail();
            if ( isEditing )
            {
                return false;
            }

            int selCount = this.GetSelectedThumbnailCount();

            if ( selCount == 0 )
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Executes the open file location.
        /// </summary>
        public override void ExecuteOpenFileLocation()
        {
            CalendarExpandDayItemViewModel target = this.GetTargetThumbnail();
            if ( target == null )
            {
                return;
            }

            // Opens the folder of the target, passing every selected path and the target's path,
            // so those files can be highlighted.
            string directory = Path.GetDirectoryName( target.ImageData.FilePath );

            if ( directory != null )
            {
                var selectedImagePath = this.GetSelectedImagePathList( false );
                CalendarAddOnHelper.OpenFileLocation( directory , selectedImagePath , target.ImageData.FilePath );
            }
        }

        #region ソート・ランク付けの処理

        /// <summary>
        /// Determines whether this instance can execute sort.
        /// </summary>
        /// <returns>can execute state</returns>
        public override bool CanExecuteSort()
        {
            bool isEditing = this.HasEditingThumbnail();

            if ( isEditing )
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Determines whether this instance can execute context menu sort.
        /// </summary>
        /// <returns>can execute state</returns>
        public override bool CanExecuteContextMenuSort()
        {
            bool isEditing = this.HasEditingThumbnail();

            if ( isEditing )
            {
                return false;
            }

            int selectedThumbnail = this.GetSelectedThumbnailCount();
            // The context-menu sort is offered only when nothing is selected.
            if ( selectedThumbnail > 0 )
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Executes the sort.
        /// </summary>
        /// <param name="type">sort type</param>
        /// <param name="order">sort order</param>
        public override void ExecuteSort( SortType type , SortOrder order )
        {
            // The sort is applied first, then stored in the settings so RestoreDisp and future
            // sessions reuse it.
            this.Sort( type , order );
            CalendarAddOnMain.Settings.CalendarSettings.SortOrder = order;
            CalendarAddOnMain.Settings.CalendarSettings.SortType = type;
        }

        /// <summary>
        /// Sorts the specified sort type.
        /// </summary>
        /// <param name="type">sort type</param>
        /// <param name="order">sort order</param>
        private void Sort( SortType type , SortOrder order )
        {
            // ImagePathList is emptied and rebuilt below in the new display order.
            this.ImagePathList.Clear();

            foreach ( CalendarExpandDayViewModel dayVm in this.DayViewModelList )
            {
                {
                    // Each day is sorted on its own; thumbnails never move between days.
                    var thumbnailList = new List<CalendarExpandDayItemViewModel>();
                    foreach ( CalendarExpandDayItemViewModel thumbnailVm in dayVm.ThumbnailViewItemViewModels )
                    {
                        thumbnailList.Add( thumbnailVm );
                    }

                    if ( thumbnailList.Count > 0 )
                    {
                        var sortedActionItems = new List<CalendarExpandDayItemViewModel>();
                        {
                            sortedActionItems = SortImageDataList( thumbnailList , type , order );
                        }

                        dayVm.ThumbnailViewItemViewModels.Clear();

                        for ( int thumbnailIndex = 0; thumbnailIndex < sortedActionItems.Count; thumbnailIndex++ )
                        {
                            ListBoxItemViewModel thumbnailVm = sortedActionItems[thumbnailIndex];

                            // Each re-added thumbnail is first set to collapsed.
                            thumbnailVm.ThumbnailVisibility = Visibility.Collapsed;

                            dayVm.ThumbnailViewItemViewModels.Add( thumbnailVm );

                            // The path is added in display order, day by day, so ImagePathList
                            // matches what is shown.
                            this.ImagePathList.Add( thumbnailVm.FullPath );
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 渡された型の種類でソートされたリストを返す
        /// </summary>
        /// <param name="dayItemList">一日分のデータ</param>
        /// <param name="type">ソートタイプ default date</param>
        /// <param name="order">ソートオーダー default ascending order</param>
        /// <returns>ソートされたリスト result sorted list</returns>
        private static List<CalendarExpandDayItemViewModel> SortImageDataList( List<CalendarExpandDayItemViewModel> dayItemList , SortType type , SortOrder order )
        {
            var resultList = new List<CalendarExpandDayItemViewModel>();

            var backupItemList = new List<ImageData>();

            foreach ( CalendarExpandDayItemViewModel itemData in dayItemList )
            {
                backupItemList.Add( itemData.ImageData );
            }

            // The items are first put in FileId order, and Array.Sort then reorders that array in
            // place.
            CalendarExpandDayItemViewModel[] sortList = dayItemList.OrderBy( i => i.ImageData.FileId ).ToArray();

            Array.Sort( sortList , delegate( CalendarExpandDayItemViewModel item1 , CalendarExpandDayItemViewModel item2 )
            {
                CalendarExpandDayItemViewModel x = item1;
                CalendarExpandDayItemViewModel y = item2;

                int compareResult = 0;

                // A null item sorts before a non-null one, and two nulls are equal.
                if ( x == null )
                {
                    compareResult = ( y == null ) ? 0 : -1;
                }
                else
                {
                    if ( y == null )
                    {
                        compareResult = 0;
                    }
                    else if ( type == SortType.Date )
                    {
                        // Date sorting uses the time taken, with ties broken by file name ignoring
                        // case. For example, two shots taken at the same second named "b.jpg" and
                        // "A.jpg" end up with A.jpg first.
                        compareResult = DateTime.Compare(x.ImageData.TakenDateTime, y.ImageData.TakenDateTime);

                        if ( compareResult == 0 )
                        {
                            compareResult = String.Compare( x.FileName , y.FileName, StringComparison.OrdinalIgnoreCase );
                        }
                    }
                    else if ( type == SortType.Name )
                    {
                        // ファイル名で比較する
                        compareResult = string.Compare( x.FileName , y.FileName, StringComparison.OrdinalIgnoreCase );
                    }
                    else if ( type == SortType.Type )
                    {
                        // 拡張子を比較して、同じ場合は撮影日時、ファイル名の順で比較する
                        compareResult = String.Compare( x.ImageData.Extension, y.ImageData.Extension, StringComparison.OrdinalIgnoreCase );
                        if ( compareResult == 0 )
                        {

                            compareResult = DateTime.Compare(x.ImageData.TakenDateTime, y.ImageData.TakenDateTime);

                            if ( compareResult == 0 )
                            {
                                compareResult = String.Compare( x.FileName , y.FileName, StringComparison.OrdinalIgnoreCase );
                            }
                        }
                    }

                    // Descending order negates the result, so every key, the tie-breakers
                    // included, is reversed.
                    compareResult *= ( order == SortOrder.Ascending ) ? 1 : -1;
                }

                return compareResult;
            } );

            foreach ( CalendarExpandDayItemViewModel itemForDay in sortList )
            {
                resultList.Add( itemForDay );
            }

            return resultList;
        }
        #endregion

        /// <summary>
        /// Determines whether this instance [can execute change rating].
        /// </summary>
        /// <returns>can execute state</returns>
        public override bool CanExecuteChangeRating()
        {
            // Enabled when any thumbnail is selected. As a side effect, it publishes the average
            // rating of the selection for the menu to show.
            var path = this.GetSelectedImagePathList( false );

            bool result = path.Count > 0;

            if ( result )
            {
                int buf = 0;
                foreach ( object item in this.SelectedItems )
                {
                    var itemViewModel = item as CalendarExpandDayItemViewModel;
                    if ( itemViewModel != null )
                    {
                        buf += itemViewModel.ImageData.Rating;
                    }
                }

                // Integer division rounds the average down. For example, ratings 3 and 4 give 7 /
                // 2 = 3.
                int rate = buf / path.Count;

                CalendarAddOnMain.CurrentDataModel.CurrentSelectedThumbnailsRate = rate;
            }
            else
            {
                // Null means there is no rating to show because nothing is selected.
                CalendarAddOnMain.CurrentDataModel.CurrentSelectedThumbnailsRate = null;
            }

            return result;
        }

        public override void ExecuteChangeRating( int rate )
        {
            var filePath = this.GetSelectedImagePathList( false );

            // The database is updated first; the in-memory ratings and the information area change
            // only on success.
            bool result = this.ChangeRating( filePath , rate );

            if ( !result )
            {
                return;
            }

            // The shared rating shown in the menu becomes the value just applied to all selected
            // items.
            CalendarAddOnMain.CurrentDataModel.CurrentSelectedThumbnailsRate = rate;

            // 情報エリア更新
            this.updateFileInfoCommand.Execute( SelectedItem );
        }

        /// <summary>
        /// ChangeRating
        /// </summary>
        /// <param name="filePathList">ファイルパスリスト</param>
        /// <param name="rate">レート</param>
        /// <returns>結果</returns>
        public bool ChangeRating( IList<string> filePathList , int rate )
        {
            // Only after the database accepts the change is every selected thumbnail's ImageData
            // given the new rating.
            bool result = CalendarDBHelper.ChangeRating( filePathList , rate );

            if ( !result )
            {
                return false;
            }

            foreach ( object item in this.SelectedItems )
            {
                var itemViewModel = item as CalendarExpandDayItemViewModel;
                if ( itemViewModel != null )
                {
                    itemViewModel.ImageData.Rating = rate;
                }
            }

            return true;
        }

        public override bool CanExecuteImageFix()
        {
            var selectedList = this.GetSelectedImagePathList( false );

            // Enabled according to CalendarAddOnHelper's check on the selected paths, taken in
            // selection order.
            return CalendarAddOnHelper.CanExecuteImageFix( selectedList );
        }

        public override void ExecuteImageFix()
        {
            // The editor receives the selected images in display order.
            var selectedList = new List<string>(EnumSelectedImagePathOrderByDisplay());

            CalendarAddOnHelper.ExecuteImageFix( selectedList );
        }

        public override bool CanExecuteEffect()
        {
            var selectedList = this.GetSelectedImagePathList( false );

            // The effect command is enabled by the same image-fix check on the selected paths.
            return CalendarAddOnHelper.CanExecuteImageFix( selectedList );
        }

        public override void ExecuteEffect()
        {
            var selectedList = new List<string>(EnumSelectedImagePathOrderByDisplay());

            CalendarAddOnHelper.ExecuteEffect( selectedList );
        }

        public override bool CanExecuteOcr()
        {
            // OCR is checked and run with the selected paths in selection order.
            var selectedList = this.GetSelectedImagePathList( false );

            return CalendarAddOnHelper.CanExecuteOcr( selectedList );
        }

        public override void ExecuteOcr()
        {
            var selectedList = this.GetSelectedImagePathList( false );

            CalendarAddOnHelper.ExecuteOcr( selectedList );
        }

        public override bool CanExecuteMovieCapture()
        {
            // Movie capture needs every selected thumbnail to be a movie, a target thumbnail, and
            // the helper's approval of that target's path.
            if ( this.IsNotMovieSelected() )
            {
                return false;
            }

            CalendarExpandDayItemViewModel target = this.GetTargetThumbnail();
            if ( target == null )
            {
                return false;
            }

            return CalendarAddOnHelper.CanExecuteMovieCapture( target.FullPath );
        }

        public override void ExecuteMovieCapture()
        {
            CalendarExpandDayItemViewModel target = this.GetTargetThumbnail();
            if ( target == null )
            {
                return;
            }

            // Only the target movie is captured, even when several movies are selected.
            CalendarAddOnHelper.ExecuteMovieCapture( target.FullPath );
        }

        public override bool CanExecutePdfEdit()
        {
            var selectedList = this.GetSelectedImagePathList( false );

            // PDF editing is checked and run with the selected paths in selection order.
            return CalendarAddOnHelper.CanExecutePdfEdit( selectedList );
        }

        public override void ExecutePdfEdit()
        {
            var selectedList = this.GetSelectedImagePathList( false );

            CalendarAddOnHelper.ExecutePdfEdit( selectedList );
        }

        /// <summary>
        /// Determines whether this instance [can execute button action] the specified button.
        /// </summary>
        /// <param name="button">A ActionButtonItem. </param>
        /// <returns>can execute state</returns>
        protected override bool CanExecuteButtonAction( ActionButtonItem button )
        {
            var selectedList = this.GetSelectedImagePathList( false );

            // Print-type buttons are enabled by the helper from the button and the selected paths.
            return CalendarAddOnHelper.CanExecuteButtonAction( button, selectedList );
        }

        /// <summary>
        /// Executes the button action.
        /// </summary>
        /// <param name="button">A ActionButtonItem. </param>
        protected override void ExecuteButtonAction( ActionButtonItem button )
        {
            var selectedList = this.GetSelectedImagePathList( false );

            CalendarAddOnHelper.ExecuteButtonAction( button, selectedList );
        }

        #endregion


        #region EventHandler

        /// <summary>
        /// SubDayViewModelList_CollectionChanged
        /// 拡大表示で表示する日がない場合、お知らせパネルを表示する。
        /// </summary>
        /// <param name="sender">送信者</param>
        /// <param name="e">イベント情報</param>
        private void SubDayViewModelList_CollectionChanged( object sender , NotifyCollectionChangedEventArgs e )
        {
            // The local variable shadows the property of the same name; sender is the collection
            // that raised the event.
            var DayViewModelList = sender as ObservableCollection<CalendarExpandDayViewModel>;

            if ( DayViewModelList == null )
            {
                return;
            }

            // The text panel appears only when no days are listed and the current view type is
            // this expanded view; every other change removes the panel.
            if ( DayViewModelList.Count <= 0
                 && CalendarAddOnMain.CurrentDataModel.CurrentViewTypeEx == ViewType.CalendarExpandView )
            {
                CalendarAddOnMain.RequestInterruptPanel( CalendarAddOnMain.InterruptPanelType.GrayLightDarkText );
            }
            else
            {
                CalendarAddOnMain.RequestInterruptPanel( CalendarAddOnMain.InterruptPanelType.None );
            }
        }

        #endregion

    }
}
