/*
 * Builds and holds the calendar's top-level file menu. OnInitialize calls CreateFileMenuChildren
 * once, which assembles the File, Edit, View, Image and Function menus with their nested entries,
 * initializes each top-level entry and only then publishes the list as FileMenuItemViewModels;
 * OnUninitialize drops that list. Three further menus, for window navigation, tools and help, are
 * supplied from outside through setters that splice them into the same list by removing the
 * previous entry and appending the new one. Most leaves use the shared relay command with a
 * MyGestures value as parameter, while the checkable entries track the current data model on their
 * own.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using Selnevel.VeinApp.Common.CommonClasses;
using Selnevel.VeinApp.Common.Defines;
using Selnevel.VeinApp.Common.Exceptions;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.Common.Constants;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.Properties;
using System.ComponentModel;
using Selnevel.VeinApp.Common.Interface;

namespace Selnevel.VeinApp.FuncUnit.Calendar.Main.ViewModel
{
    /// <summary>
    /// FileMenuViewModel
    /// </summary>
    public class FileMenuViewModel : UIElementViewModel, IVAEndFileMenuItemProperty
    {

        #region private member

        /// <summary>
        /// Initialize済みか
        /// </summary>
        private bool isInitialized;

        /// <summary>
        /// Windowナビゲーションメニュー
        /// </summary>
        private FileMenuItemViewModel navigateWindowMenuItemViewModel;

        /// <summary>
        /// ツールメニュー
        /// </summary>
        private FileMenuItemViewModel toolMenuItemViewModel;

        /// <summary>
        /// ヘルプメニュー
        /// </summary>
        private FileMenuItemViewModel helpMenuItemViewModel;

        #endregion

        #region Property

        /// <summary>
        /// FileMenuItemViewModels
        /// </summary>
        public IList<FileMenuItemViewModel> FileMenuItemViewModels
        {
            // Holds only the top-level menus; nested entries live in each entry's Children. The
            // list is null before OnInitialize and after OnUninitialize.
            get;
            private set;
        }

        /// <summary>
        /// InitializeCommonオーバーライドメソッド
        /// 個別のViewModel初期化
        /// </summary>
        protected override void OnInitialize()
        {
            // A second Initialize returns here, so the menu is built only once per cycle.
            if (this.isInitialized)
            {
                // 初期化済みの場合は何もしない
                return;
            }

            // The menu is built before base.OnInitialize, and isInitialized is set only after both
            // succeed. If either throws, the flag stays false and a later Initialize starts again
            // from scratch.
            CreateFileMenuChildren();

            base.OnInitialize();
            this.isInitialized = true;
        }

        /// <summary>
        /// UninitializeCommonオーバーライドメソッド
        /// 個別のViewModel解放
        /// </summary>
        protected override void OnUninitialize()
        {
            if (!this.isInitialized)
            {
                // 未初期化の場合は何もしない
                return;
            }

            // Only the list reference is dropped. The navigation, tool and help fields keep their
            // entries, so the same instances can be put back into the list built by the next
            // OnInitialize.
            FileMenuItemViewModels = null;

            base.OnUninitialize();
            this.isInitialized = false;
        }

        /// <summary>
        /// Enter時のViewModel
        /// </summary>
        protected override void OnEnter()
        {
            // Visible after the base enter handling, collapsed after the base leave handling.
            base.OnEnter();
            Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Leave時のViewModel
        /// </summary>
        protected override void OnLeave()
        {
            base.OnLeave();
            Visibility = Visibility.Collapsed;
        }

        #region MenuItem作成

        /// <summary>
        /// FileMenuの内部を作成する処理
        /// </summary>
        private void CreateFileMenuChildren()
        {
            // The menu is filled in a local list and assigned to the property only at the end, so
            // FileMenuItemViewModels never exposes a partly built menu.
            List<FileMenuItemViewModel> viewModels = new List<FileMenuItemViewModel>();

            /*---- ファイル メニュー ----*/
            viewModels.Add(new FileMenuItemViewModel
            {
                Header = Resources.FileMenuFile,
                Children = new System.Collections.ObjectModel.ObservableCollection<FileMenuItemViewModel>{
                        // 開く
                        new FileMenuItemViewModel{
                            // Each leaf passes a MyGestures value as the parameter of the shared
                            // relay command, and that value selects the action.
                            // FileMenuItemViewModel(true) entries act as separators, and Exit
                            // instead uses ApplicationCommands.Close with no parameter.
                            Header =  Resources.FileMenuOpen,
                            MenuCommand = CommandManager.RelayCommand,
                            MenuCommandParameter = MyGestures.Open
                        },
                        // 名前を変更
                        new FileMenuItemViewModel{
                            Header =  Resources.FileMenuRename,
                            MenuCommand = CommandManager.RelayCommand,
                            MenuCommandParameter =  MyGestures.Rename
                        },
                        // 削除
                        new FileMenuItemViewModel{
                            Header =  Resources.FileMenuDelete,
                            MenuCommand = CommandManager.RelayCommand,
                            MenuCommandParameter = MyGestures.Delete
                        },
                        // Separator
                        new FileMenuItemViewModel(true),
                        // 印刷
                        new FileMenuItemViewModel{
                            Header =  Resources.FileMenuPrint,
                            MenuCommand = CommandManager.RelayCommand,
                            MenuCommandParameter = MyGestures.Print
                        },
                        // Separator
                        new FileMenuItemViewModel(true),
                        // 終了
                        new FileMenuItemViewModel{
                            Header =  Resources.FileMenuExit,
                            MenuCommand = ApplicationCommands.Close
                        }
                }
            });

            /*---- 編集 メニュー ----*/
            viewModels.Add(new FileMenuItemViewModel
            {
                Header = Resources.FileMenuEdit,
                Children = new System.Collections.ObjectModel.ObservableCollection<FileMenuItemViewModel>{
                        // すべて選択
                        new FileMenuItemViewModel{
                            Header =  Resources.FileMenuSelectAll,
                            MenuCommand = CommandManager.RelayCommand,
                            MenuCommandParameter = MyGestures.SelectAll
                        }
                }
            });

            /*---- 表示 メニュー ----*/
            viewModels.Add(new FileMenuItemViewModel{
                Header = Resources.FileMenuView,
                Children = new System.Collections.ObjectModel.ObservableCollection<FileMenuItemViewModel>{
                        // ファイルの場所を開く
                        new FileMenuItemViewModel{
                            // In the View menu, the Event and Sort entries carry both a command
                            // and Children, so they act as actions and as submenus.
                            Header = Resources.FileMenuOpenFileLocation,
                            MenuCommand = CommandManager.RelayCommand,
                            MenuCommandParameter = MyGestures.OpenFolder
                        },
                        // イベント
                        new FileMenuItemViewModel{
                            Header = Resources.FileMenuEvent,
                            MenuCommand = CommandManager.RelayCommand,
                            MenuCommandParameter = MyGestures.ShowEvent,
                            Children = new System.Collections.ObjectModel.ObservableCollection<FileMenuItemViewModel>{
                                // イベントバー 表示
                                new CheckableFileMenuItemViewModel(Resources.FileMenuShowEventBar, EventBarVisibility.Visible, DataTemplateSelectors.FileMenuItemsHeaderDataTemplateSelector.FileMenuHeaderType.Text){
                                    // The event-bar pair share the CurrentEventBarVisibility
                                    // comparison, so exactly the entry whose value matches the
                                    // model is checked.
                                    MenuCommand = CommandManager.RelayCommand,
                                    MenuCommandParameter = MyGestures.ShowEventBar
                                },
                                // イベントバー 非表示
                                new CheckableFileMenuItemViewModel(Resources.FileMenuHideEventBar, EventBarVisibility.Hide, DataTemplateSelectors.FileMenuItemsHeaderDataTemplateSelector.FileMenuHeaderType.Text){
                                    MenuCommand = CommandManager.RelayCommand,
                                    MenuCommandParameter = MyGestures.HideEventBar
                                }
                            }
                        },
                        // 並び替え
                        new FileMenuItemViewModel{
                            Header = Resources.FileMenuSort,
                            MenuCommand = CommandManager.RelayCommand,
                            MenuCommandParameter = MyGestures.SetSort,
                            Children = new System.Collections.ObjectModel.ObservableCollection<FileMenuItemViewModel>{
                                new CheckableFileMenuItemViewModel(Resources.FileMenuSortDate, SortType.Date, DataTemplateSelectors.FileMenuItemsHeaderDataTemplateSelector.FileMenuHeaderType.Text){
                                    // Sort type and sort order are two independent groups split by
                                    // a separator. Each group checks the entry matching
                                    // CurrentSortType or CurrentSortOrder, so one entry in each
                                    // group can be checked at the same time.
                                    MenuCommand = CommandManager.RelayCommand,
                                    MenuCommandParameter = MyGestures.SortDate
                                },
                                new CheckableFileMenuItemViewModel(Resources.FileMenuSortType, SortType.Category, DataTemplateSelectors.FileMenuItemsHeaderDataTemplateSelector.FileMenuHeaderType.Text){
                                    MenuCommand = CommandManager.RelayCommand,
                                    MenuCommandParameter = MyGestures.SortType
                                },
                                new CheckableFileMenuItemViewModel(Resources.FileMenuSortName, SortType.Name, DataTemplateSelectors.FileMenuItemsHeaderDataTemplateSelector.FileMenuHeaderType.Text){
                                    MenuCommand = CommandManager.RelayCommand,
                                    MenuCommandParameter = MyGestures.SortName
                                },
                                // Separator
                                new FileMenuItemViewModel(true),
                                new CheckableFileMenuItemViewModel(Resources.FileMenuSortAscendingOrder, SortOrder.Ascending, DataTemplateSelectors.FileMenuItemsHeaderDataTemplateSelector.FileMenuHeaderType.Text){
                                    MenuCommand = CommandManager.RelayCommand,
                                    MenuCommandParameter = MyGestures.SortAscendingOrder
                                },
                                new CheckableFileMenuItemViewModel(Resources.FileMenuSortDescendingOrder, SortOrder.Descending, DataTemplateSelectors.FileMenuItemsHeaderDataTemplateSelector.FileMenuHeaderType.Text){
                                    MenuCommand = CommandManager.RelayCommand,
                                    MenuCommandParameter = MyGestures.SortDescendingOrder
                                }
                            }
                        }
                }});


            /*---- 画像 メニュー ----*/
            viewModels.Add(new FileMenuItemViewModel{
                Header = Resources.FileMenuImage,
                Children = new System.Collections.ObjectModel.ObservableCollection<FileMenuItemViewModel>{
                        // お気に入り
                        new FileMenuItemViewModel{
                            Header = Resources.FileMenuFavorite,
                            MenuCommand = CommandManager.RelayCommand,
                            MenuCommandParameter = MyGestures.SetFavorites,
                            Children = new System.Collections.ObjectModel.ObservableCollection<FileMenuItemViewModel>{
                                new CheckableFileMenuItemViewModel(0){
                                    // Levels 0 to 5 use the level constructor, which gives an
                                    // empty header, the Level template and maximum rate 5. Each
                                    // entry is checked while CurrentSelectedThumbnailsRate equals
                                    // its number.
                                    MenuCommand = CommandManager.RelayCommand,
                                    MenuCommandParameter = MyGestures.SetRateZero
                                },
                                new CheckableFileMenuItemViewModel(1){
                                    MenuCommand = CommandManager.RelayCommand,
                                    MenuCommandParameter = MyGestures.SetRateOne
                                },
                                new CheckableFileMenuItemViewModel(2){
                                    MenuCommand = CommandManager.RelayCommand,
                                    MenuCommandParameter = MyGestures.SetRateTwo
                                },
                                new CheckableFileMenuItemViewModel(3){
                                    MenuCommand = CommandManager.RelayCommand,
                                    MenuCommandParameter = MyGestures.SetRateThree
                                },
                                new CheckableFileMenuItemViewModel(4){
                                    MenuCommand = CommandManager.RelayCommand,
                                    MenuCommandParameter = MyGestures.SetRateFour
                                },
                                new CheckableFileMenuItemViewModel(5){
                                    MenuCommand = CommandManager.RelayCommand,
                                    MenuCommandParameter = MyGestures.SetRateFive
                                }
                            }
                        }
                }});

            /*---- ファンクション メニュー ----*/
            viewModels.Add(new FileMenuItemViewModel
            {
                Header = Resources.FileMenuFunction,
                Children = new System.Collections.ObjectModel.ObservableCollection<FileMenuItemViewModel>{
                        // OCR処理
                        new FileMenuItemViewModel{
                            Header =  Resources.FileMenuOcr,
                            MenuCommand = CommandManager.RelayCommand,
                            MenuCommandParameter =  MyGestures.Ocr
                        }
                }
            });


            // Initialize is called on each of the five top-level entries. The checkable entries
            // nested below already follow the data model, because they subscribe in their
            // constructors.
            foreach (FileMenuItemViewModel item in viewModels)
            {
                item.Initialize();
            }

            // Publishing the list last also means the navigation, tool and help setters can only
            // splice into a fully built menu.
            FileMenuItemViewModels = viewModels;
        }

        #endregion

        /// <summary>
        /// ナビゲーションウィンドウ表示MenuItem
        /// </summary>
        public FileMenuItemViewModel NavigateWindowMenuItemViewModel
        {
            get { return this.navigateWindowMenuItemViewModel; }
            set
            {
                // Setting the same instance again is ignored while the list holds it, so it is never
                // added twice.
                if (navigateWindowMenuItemViewModel == value && (value == null || FileMenuItemViewModels == null || FileMenuItemViewModels.Contains(value)))
                {
                    // The early return covers same-instance assignments that need no change,
                    // including null over null. An instance that the current list lacks, such as
                    // one stored before OnUninitialize and a new OnInitialize rebuilt the list,
                    // falls through and is appended again below.
                    return;
                }

                // Replacing removes the old entry and appends the new one at the end, so position
                // depends on assignment order. Starting from [File, Edit, View, Image, Function],
                // setting the navigation menu puts it at index 5 and the tool menu at 6; replacing
                // the navigation menu afterwards places the new one after the tool menu.
                if (navigateWindowMenuItemViewModel != null && FileMenuItemViewModels.Contains(navigateWindowMenuItemViewModel))
                {
                    FileMenuItemViewModels.Remove(navigateWindowMenuItemViewModel);
                }

                navigateWindowMenuItemViewModel = value;

                // Assigning null only removes the previous entry. Any other change reads and
                // writes FileMenuItemViewModels, so these setters rely on the list built by
                // OnInitialize.
                if (navigateWindowMenuItemViewModel != null)
                {
                    FileMenuItemViewModels.Add(navigateWindowMenuItemViewModel);
                }
            }
        }

        /// <summary>
        /// ツールメニュー
        /// </summary>
        public FileMenuItemViewModel ToolMenuItemViewModel
        {
            get { return this.toolMenuItemViewModel; }
            // Same splice rules as NavigateWindowMenuItemViewModel, applied to the tool menu
            // field.
            set
            {
                if (toolMenuItemViewModel == value && (value == null || FileMenuItemViewModels == null || FileMenuItemViewModels.Contains(value)))
                {
                    return;
                }

                if (toolMenuItemViewModel != null && FileMenuItemViewModels.Contains(toolMenuItemViewModel))
                {
                    FileMenuItemViewModels.Remove(toolMenuItemViewModel);
                }

                toolMenuItemViewModel = value;

                if (toolMenuItemViewModel != null)
                {
                    FileMenuItemViewModels.Add(toolMenuItemViewModel);
                }
            }
        }

        /// <summary>
        /// ヘルプメニュー
        /// </summary>
        public FileMenuItemViewModel HelpMenuItemViewModel
        {
            get { return this.helpMenuItemViewModel; }
            // Each of the three setters tracks only its own field, so assigning one instance to
            // two of them appends it to the list twice.
            set
            {
                if (helpMenuItemViewModel == value && (value == null || FileMenuItemViewModels == null || FileMenuItemViewModels.Contains(value)))
                {
                    return;
                }

                if (helpMenuItemViewModel != null && FileMenuItemViewModels.Contains(helpMenuItemViewModel))
                {
                    FileMenuItemViewModels.Remove(helpMenuItemViewModel);
                }

                helpMenuItemViewModel = value;

                if (helpMenuItemViewModel != null)
                {
                    FileMenuItemViewModels.Add(helpMenuItemViewModel);
                }
            }
        }

        #endregion

        #region constructor

        #endregion

        #region  Method - Public

        #endregion

        #region  Method - Private

        #endregion

    }
}
