/*
 * Runs a detail view for the calendar's selected image. It builds settings from the shared
 * CalendarAddOnMain.CurrentDataModel, hands them to a DetailViewFrame that creates the workshop
 * and control views, and tracks whether a view is open. Ininitialize must run before
 * CreateDetailView, because the settings take the context menu and action button collection it
 * builds. Every action button runs through one relay command that picks a helper call by
 * FunctionId and ItemId. The frame reports updates, closes and deletes back through callbacks,
 * which rewrite SelectedImagePath. Person registration is a hold-mode toggle that is kept in step
 * between PersonActionButton and the frame.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using Selnevel.VeinApp.Helper;
using Selnevel.VeinApp.Common.Utilities;
using Selnevel.VeinApp.Common.AddOn;
using Selnevel.VeinApp.Common.AddOn.Defines;
using Selnevel.VeinApp.Common.CommonClasses;
using Selnevel.VeinApp.Common.Defines;
using Selnevel.VeinApp.Helper.DetailView;
using Selnevel.VeinApp.FuncUnit.Calendar.CalendarRes;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.Common.Helper;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.ViewModel;
using Constants = Selnevel.VeinApp.FuncUnit.Calendar.Main.Common.Constants;

namespace Selnevel.VeinApp.FuncUnit.Calendar.Main
{
    /// <summary>
    /// 詳細画面機能クラス
    /// </summary>
    internal class DetailViewManager
    {
        #region - 定数 -

        /// <summary>
        /// Pack URIs for the thumbnail switch button in its normal, mouse-over and click states.
        /// CreateDetailViewSettings loads each one into an Image and stores it under the matching
        /// DetailViewConstants key.
        /// </summary>
        private const string DetailViewThumbnailButtonNormalImageKeyPath = "pack://application:,,,/cnmigcalendarres;Component/CalendarMain/BottomView_ControlView_CalendarView_Detail_Thumbnail_N.png";
        private const string DetailViewThumbnailButtonMouseOverImageKeyPath = "pack://application:,,,/cnmigcalendarres;Component/CalendarMain/BottomView_ControlView_CalendarView_Detail_Thumbnail_R.png";
        private const string DetailViewThumbnailButtonClickImageKeyPath = "pack://application:,,,/cnmigcalendarres;Component/CalendarMain/BottomView_ControlView_CalendarView_Detail_Thumbnail_C.png";
        /// <summary>
        /// The detail switch button gets only normal and click images; no mouse-over image is
        /// supplied for it.
        /// </summary>
        private const string DetailViewDetailButtonNormalImageKeyPath = "pack://application:,,,/cnmigcalendarres;Component/CalendarMain/BottomView_ControlView_CalendarView_Detail_Detail_N.png";
        private const string DetailViewDetailButtonClickImageKeyPath = "pack://application:,,,/cnmigcalendarres;Component/CalendarMain/BottomView_ControlView_CalendarView_Detail_Detail_C.png";

        #endregion

        #region - プロパティ -

        /// <summary>
        /// Read by the UpdateAction and DeleteAction callbacks. UpdateAction calls it without a
        /// null check, so it must be assigned before the frame raises an update.
        /// </summary>
        public Common.ViewControllerBase CurrentViewController { get; set; }

        private ObservableCollection<VAItemBase> actionButtonCollection;
        /// <summary>
        /// Created lazily on first get, so this getter never returns null.
        /// CreateActionButtonCollection fills it, and ConvertedActionButtonPanel shows it.
        /// </summary>
        public ObservableCollection<VAItemBase> ActionButtonCollection
        {
            get
            {
                if (this.actionButtonCollection == null)
                {
                    this.actionButtonCollection = new ObservableCollection<VAItemBase>();
                }
                return this.actionButtonCollection;
            }
        }

        /// <summary>
        /// Holds the button whose FunctionId is Person, set in CreateActionButtonCollection; if
        /// several buttons match, the last one wins. While it is null, ExecutePersonRegist and
        /// CancelPersonRegistMode do nothing.
        /// </summary>
        public ActionButtonItem PersonActionButton { get; set; }

        private DataTemplateSelector itemTemplateSelector;
        /// <summary>
        /// Lazily created selector, passed together with the collection and the command to the
        /// action button panel.
        /// </summary>
        public DataTemplateSelector ItemTemplateSelector
        {
            get
            {
                if (this.itemTemplateSelector == null)
                {
                    this.itemTemplateSelector = new DataTemplateSelectors.ActionButtonItemsDataTemplateSelector();
                }
                return this.itemTemplateSelector;
            }
        }

        /// <summary>
        /// Set to true only after CreateDetailView has confirmed both views, and reset by
        /// EndDetailView. It gates person toggling, ending, undo and refresh.
        /// </summary>
        public bool IsDetailView { get; set; }

        private DetailViewFrame detailViewFrame;
        /// <summary>
        /// Lazy getter. After EndDetailView sets the field to null, the next access builds a new
        /// frame, and that includes CanExecutePersonRegist or DeleteCurrentView called while no
        /// view is open.
        /// </summary>
        private DetailViewFrame DetailViewFrame
        {
            get
            {
                if (this.detailViewFrame == null)
                {
                    this.detailViewFrame = new DetailViewFrame();
                }
                return this.detailViewFrame;
            }
            set
            {
                this.detailViewFrame = value;
            }
        }

        #endregion

        #region - 初期化 -

        public DetailViewManager()
        {
        }

        /// <summary>
        /// Builds the context menu and then the action buttons; CreateDetailViewSettings reads
        /// both. If the base unit controller is null, the button collection stays empty.
        /// </summary>
        public void Ininitialize()
        {
            CreateContextMenu();
            CreateActionButtonCollection();
        }

        /// <summary>
        /// Each context menu item is uninitialized before the list is cleared and dropped. Clearing
        /// the action buttons leaves PersonActionButton holding its last reference.
        /// </summary>
        public void Uninitialize()
        {
            if (ContextMenuItemViewModels != null)
            {
                foreach (var item in ContextMenuItemViewModels)
                {
                    item.Uninitialize();
                }
                ContextMenuItemViewModels.Clear();
                ContextMenuItemViewModels = null;
            }
            if (ActionButtonCollection != null)
            {
                ActionButtonCollection.Clear();
            }
        }

        #endregion

        #region - ActionButton実装関連 -

        private ICommand itemsRelativeCommand;
        /// <summary>
        /// One command instance serves every action button. The button item arrives as the
        /// parameter, and both handlers compare its FunctionId and ItemId strings with enum names.
        /// </summary>
        public ICommand ItemsRelativeCommand
        {
            get
            {
                if (this.itemsRelativeCommand == null)
                {
                    this.itemsRelativeCommand = new RelayCommand(ExecuteItemsRelativeCommand, CanExecuteItemsRelativeCommand);
                }
                return this.itemsRelativeCommand;
            }
        }

        /// <summary>
        /// Returns false for a parameter that is not a button, when no image is selected, and for
        /// any FunctionId/ItemId pair not listed below.
        /// </summary>
        private bool CanExecuteItemsRelativeCommand(object param)
        {
            ActionButtonItem buttonItem = param as ActionButtonItem;
            if (buttonItem == null)
            {
                return false; 
            }

            //機能実行対象ファイル
            if (CalendarAddOnMain.CurrentDataModel.SelectedImagePath == null)
            {
                return false;
            }
            // The single selected path is wrapped in a one-element list because the helper checks
            // take lists. The list therefore always holds exactly one path here.
            IList<string> selectedImages = new List<string> { CalendarAddOnMain.CurrentDataModel.SelectedImagePath };

            bool isEnabled = false;

            //補正/エフェクト付与
            if (buttonItem.FunctionId == Constants.ActionButtonFunctionId.ImageFix.ToString())
            {
                // Image fix and effect share one enablement check. For example, FunctionId
                // ImageFix with ItemId Effect is judged by CanExecuteImageFix.
                if (buttonItem.ItemId == Constants.ActionButtonItemId.ImageFix.ToString() ||
                    buttonItem.ItemId == Constants.ActionButtonItemId.Effect.ToString())
                {
                    isEnabled = CalendarAddOnHelper.CanExecuteImageFix(selectedImages);
                }
            }
            
            //動画キャプチャ
            else if (buttonItem.FunctionId == Constants.ActionButtonFunctionId.MovieCapture.ToString())
            {
                if (buttonItem.ItemId == Constants.ActionButtonItemId.MovieCaptureAddOnView.ToString())
                {
                    // selectedImages always holds one path at this point, so movie capture is
                    // judged on that path.
                    if (selectedImages.Count == 1)
                    {
                        isEnabled = CalendarAddOnHelper.CanExecuteMovieCapture(selectedImages[0]);
                    }
                    else
                    {
                        isEnabled = false;
                    }
                }
            }

            //PDFビューワー
            else if (buttonItem.FunctionId == Constants.ActionButtonFunctionId.PdfEdit.ToString())
            {
                if (buttonItem.ItemId == Constants.ActionButtonItemId.PdfEditAddOnView.ToString())
                {
                    isEnabled = CalendarAddOnHelper.CanExecutePdfEdit(selectedImages);
                }
            }

            //人物登録
            else if (buttonItem.FunctionId == Constants.ActionButtonFunctionId.Person.ToString())
            {
                if (buttonItem.ItemId == Constants.ActionButtonItemId.PersonDetailView.ToString())
                {
                    // Person registration asks the frame rather than checking the path, but it is
                    // still subject to the null path guard above.
                    isEnabled = CanExecutePersonRegist();
                }
            }
            return isEnabled;
        }

        /// <summary>
        /// Uses the same guards and dispatch as CanExecuteItemsRelativeCommand. Each matched branch
        /// calls its helper and returns, and unmatched pairs do nothing.
        /// </summary>
        private void ExecuteItemsRelativeCommand(object param)
        {
            ActionButtonItem buttonItem = param as ActionButtonItem;
            if (buttonItem == null)
            {
                return;
            }

            //機能実行対象ファイル
            if (CalendarAddOnMain.CurrentDataModel.SelectedImagePath == null)
            {
                return;
            }
            IList<string> selectedImages = new List<string> { CalendarAddOnMain.CurrentDataModel.SelectedImagePath };

            //補正/エフェクト付与
            if (buttonItem.FunctionId == Constants.ActionButtonFunctionId.ImageFix.ToString())
            {
                // Unlike the enablement check, fix and effect split here into two different helper
                // calls.
                if (buttonItem.ItemId == Constants.ActionButtonItemId.ImageFix.ToString())
                {
                    CalendarAddOnHelper.ExecuteImageFix(selectedImages);
                    return;
                }
                else if (buttonItem.ItemId == Constants.ActionButtonItemId.Effect.ToString())
                {
                    CalendarAddOnHelper.ExecuteEffect(selectedImages);
                    return;
                }
            }
            
            //動画キャプチャ
            else if (buttonItem.FunctionId == Constants.ActionButtonFunctionId.MovieCapture.ToString())
            {
                if (buttonItem.ItemId == Constants.ActionButtonItemId.MovieCaptureAddOnView.ToString())
                {
                    // Index 0 is the one selected path placed in the list above.
                    CalendarAddOnHelper.ExecuteMovieCapture(selectedImages[0]);
                    return;
                }
            }

            //PDFビューワー
            else if (buttonItem.FunctionId == Constants.ActionButtonFunctionId.PdfEdit.ToString())
            {
                if (buttonItem.ItemId == Constants.ActionButtonItemId.PdfEditAddOnView.ToString())
                {
                    CalendarAddOnHelper.ExecutePdfEdit(selectedImages);
                    return;
                }
            }

            //人物登録
            else if (buttonItem.FunctionId == Constants.ActionButtonFunctionId.Person.ToString())
            {
                if (buttonItem.ItemId == Constants.ActionButtonItemId.PersonDetailView.ToString())
                {
                    ExecutePersonRegist();
                    return;
                }
            }
        }

        #endregion

        #region - 詳細画面 -

        /// <summary>
        /// Enablement depends only on the frame's state, reached through the lazy DetailViewFrame
        /// getter.
        /// </summary>
        private bool CanExecutePersonRegist()
        {
            return this.DetailViewFrame.CanPersonRegist();
        }

        /// <summary>
        /// Flips the hold mode: the frame is told the new value first, then the button stores it,
        /// so both stay in step. For example, HoldMode false becomes true in both places, and the
        /// next click sets both back to false. It is ignored when no view is open or no person
        /// button exists.
        /// </summary>
        private void ExecutePersonRegist()
        {
            if (!IsDetailView || this.PersonActionButton == null)
            {
                return;
            }
            bool holdMode = !this.PersonActionButton.HoldMode;
            this.DetailViewFrame.ChangeModePersonRegist(holdMode);
            this.PersonActionButton.HoldMode = holdMode;
        }

        /// <summary>
        /// Returns null when settings cannot be built, or when the frame's result lacks a non-null
        /// workshop view or control view. On success it re-keys the two frame views under
        /// AddOnViewType keys for the caller.
        /// </summary>
        internal Dictionary<AddOnViewType, object> CreateDetailView(Window owner)
        {
            DetailViewSettings settings = CreateDetailViewSettings(owner);
            if (settings == null)
            {
                return null;
            }
            
            Dictionary<string, FrameworkElement> dic = DetailViewFrame.CreateDetailView(settings);
            // Both required views must be present and non-null. Otherwise the frame is destroyed,
            // so no half-built view is left while IsDetailView stays false.
            if (dic == null ||
                !(dic.ContainsKey(DetailViewConstants.DetailViewWorkshopViewKey) && dic[DetailViewConstants.DetailViewWorkshopViewKey] != null) ||
                !(dic.ContainsKey(DetailViewConstants.DetailViewControlViewKey) && dic[DetailViewConstants.DetailViewControlViewKey] != null))
            {
                DetailViewFrame.DestroyDetailView();
                return null;
            }
            
            Dictionary<AddOnViewType, object> ret = new Dictionary<AddOnViewType, object>();
            ret.Add(AddOnViewType.DetailWorkShopView, dic[DetailViewConstants.DetailViewWorkshopViewKey]);
            ret.Add(AddOnViewType.DetailControlView, dic[DetailViewConstants.DetailViewControlViewKey]);

            // Set only after both views have been confirmed, so the methods guarded by it never
            // run against a failed creation.
            this.IsDetailView = true;

            return ret;
        }

        /// <summary>
        /// Person mode is cancelled while the frame still exists, so the frame and the button both
        /// leave hold mode. The frame is then destroyed and dropped, so the next CreateDetailView
        /// starts with a new one.
        /// </summary>
        internal void EndDetailView()
        {
            if (!IsDetailView)
            {
                return;
            }
            CancelPersonRegistMode();
            DetailViewFrame.DestroyDetailView();
            DetailViewFrame = null;
            this.IsDetailView = false;
        }

        /// <summary>
        /// Has no IsDetailView guard. Returns true only when the frame reports
        /// DetailViewErrorCode.Ok.
        /// </summary>
        internal bool DeleteCurrentView()
        {
            CancelPersonRegistMode();
            DetailViewErrorCode result = DetailViewFrame.DeleteCurrentView();
            return result == DetailViewErrorCode.Ok;
        }

        /// <summary>
        /// Asks the base unit to run UndoDetailView, which reports status at two levels: the
        /// RequestProcess return code, then a uint result in OutParam. A failing code, a non-uint
        /// OutParam or a failing OutParam code each goes to ThrowRequestProcessException. The
        /// return after each of those calls runs only if the helper returns.
        /// </summary>
        internal void UndoDetailView()
        {
            if (!IsDetailView)
            {
                return;
            }

            //undoイメージ消去
            if (CalendarAddOnMain.IBaseUnitController == null)
            {
                return;
            }
            // Only ActionName is set; this request carries no in-params.
            RequestParam requestParam = new RequestParam();
            requestParam.ActionName = CalendarAddOnHelper.ActionNames.UndoDetailView.ToString();
            uint rc = CalendarAddOnMain.IBaseUnitController.RequestProcess(requestParam);
            if (!VAResultCode.IsSuccess(rc))
            {
                CalendarAddOnHelper.ThrowRequestProcessException(
                         CalendarAddOnHelper.RequestProcessErrorType.ResultCode,
                        CalendarAddOnHelper.TargetNames.BaseUnit.ToString(),
                        CalendarAddOnHelper.ActionNames.UndoDetailView.ToString(),
                        rc);
                return;
            }
            // The second-level result must be a boxed uint before it can be unboxed below.
            if (!(requestParam.OutParam is uint))
            {
                CalendarAddOnHelper.ThrowRequestProcessException(
                         CalendarAddOnHelper.RequestProcessErrorType.OutParam,
                        CalendarAddOnHelper.TargetNames.BaseUnit.ToString(),
                        CalendarAddOnHelper.ActionNames.UndoDetailView.ToString(),
                        VAResultCode.Error(VAResultCode.Module.VAModuleBase, VAResultCode.Result.INVALID_PARAM));
                return;
            }
            // Replaces the transport code with the operation's own result code, which is checked
            // next.
            rc = (uint)requestParam.OutParam;
            if (!VAResultCode.IsSuccess(rc))
            {
                CalendarAddOnHelper.ThrowRequestProcessException(
                        CalendarAddOnHelper.RequestProcessErrorType.OutParam,
                        CalendarAddOnHelper.TargetNames.BaseUnit.ToString(),
                        CalendarAddOnHelper.ActionNames.UndoDetailView.ToString(),
                        rc);
            }
        }

        /// <summary>
        /// Rewrites the frame's own settings object from the data model, then compares the selected
        /// file path before and after. Example: if index 2 pointed to a.jpg and now points to
        /// b.jpg, or the list shrank so the index is out of range and the path becomes empty, the
        /// whole detail view is updated. If the path is the same, only the workshop view is
        /// refreshed.
        /// </summary>
        internal void RefreshDetailView()
        {
            if (!IsDetailView)
            {
                return;
            }
            
            DetailViewSettings currentSettings = DetailViewFrame.Settings;
            if (currentSettings == null)
            {
                return;
            }

            // Taken before SetFileSettings changes the same settings object; reading it afterwards
            // would always match.
            string currentPath = GetFilePath(currentSettings.PathList, currentSettings.SelectedIndex);
            SetFileSettings(currentSettings);
            string newPath = GetFilePath(currentSettings.PathList, currentSettings.SelectedIndex);
            if (currentPath != newPath)
            {
                this.DetailViewFrame.UpdateDetailView();
                return;
            }
            DetailViewFrame.UpdateWorkshopView();
        }

        /// <summary>
        /// Returns an empty string for a null list, an index out of range, a null entry or a
        /// missing key. A key whose value is not a string yields null. Example: with 3 entries,
        /// index 3 gives an empty string.
        /// </summary>
        private string GetFilePath(IList<Dictionary<string, object>> pathList, int index)
        {
            if (pathList == null)
            {
                return string.Empty;
            }
            if (!(0 <= index && index < pathList.Count))
            {
                return string.Empty;
            }
            Dictionary<string, object> dic = pathList[index];
            if (dic != null)
            {
                object fullpath = null;
                if (dic.TryGetValue(DetailViewConstants.DetailViewFileFullPathKey, out fullpath))
                {
                    return fullpath as string;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Returns null when there is no image list, the index is -1, or the index is at or past
        /// the end. Example: Count 5 with index 5 gives null.
        /// </summary>
        private DetailViewSettings CreateDetailViewSettings(Window owner)
        {
            //編集リストがないもしくは選択中の編集リストがない
            if (CalendarAddOnMain.CurrentDataModel.ImagePathList == null ||
                CalendarAddOnMain.CurrentDataModel.SelectedImageIndex == -1 ||
                CalendarAddOnMain.CurrentDataModel.ImagePathList.Count <= CalendarAddOnMain.CurrentDataModel.SelectedImageIndex)
            {
                return null;
            }
            DetailViewSettings settings = new DetailViewSettings();
            settings.OwnerWindow = owner;
            settings.IBaseUnitController = CalendarAddOnMain.IBaseUnitController;
            // Fills the path list and selected index from the same data model that was validated
            // above.
            SetFileSettings(settings);

            // These callbacks are how the frame reports navigation, close and delete back into
            // this class.
            settings.UpdateAction = new DetailViewCallback(UpdateAction);
            settings.CloseAction = new DetailViewCallback(CloseAction);
            settings.DeleteAction = new DetailViewCallback(DeleteAction);

            // The menu built by CreateContextMenu. It is null if Ininitialize has not run.
            settings.ContextMenu = contextMenu;
            // The panel receives the collection, the selector and the shared command, so each
            // button's enabled state and click go through CanExecuteItemsRelativeCommand and
            // ExecuteItemsRelativeCommand.
            settings.ActionButtonView = new ConvertedActionButtonPanel(ActionButtonCollection, ItemTemplateSelector, ItemsRelativeCommand);

            Dictionary<string, Image> changeBtnImageDic = new Dictionary<string, Image>();
            Dictionary<string, Image> changeDetailBtnImageDic = new Dictionary<string, Image>();
            changeBtnImageDic.Add(DetailViewConstants.DetailViewThumbnailButtonNormalImageKey, CreateImage(DetailViewThumbnailButtonNormalImageKeyPath));
            changeBtnImageDic.Add(DetailViewConstants.DetailViewThumbnailButtonMouseOverImageKey, CreateImage(DetailViewThumbnailButtonMouseOverImageKeyPath));
            changeBtnImageDic.Add(DetailViewConstants.DetailViewThumbnailButtonClickImageKey, CreateImage(DetailViewThumbnailButtonClickImageKeyPath));
            changeDetailBtnImageDic.Add(DetailViewConstants.DetailViewDetailButtonNormalImageKey, CreateImage(DetailViewDetailButtonNormalImageKeyPath));
            changeDetailBtnImageDic.Add(DetailViewConstants.DetailViewDetailButtonClickImageKey, CreateImage(DetailViewDetailButtonClickImageKeyPath));
            settings.ChangeBtnImageDic = changeBtnImageDic;
            settings.ChangeDetailBtnImageDic = changeDetailBtnImageDic;

            return settings;
        }

        /// <summary>
        /// Each call decodes the pack resource into a new BitmapFrame and wraps it in a new Image
        /// element, so every settings object gets its own Image instances.
        /// </summary>
        private Image CreateImage(string path)
        {
            Image image = new Image();
            System.Windows.Media.Imaging.BitmapFrame frame = System.Windows.Media.Imaging.BitmapFrame.Create(new System.Uri(path));
            System.Windows.Media.ImageSource source = frame;
            image.Source = source;
            return image;
        }

        /// <summary>
        /// Rebuilds the frame's path list from CurrentDataModel.ImagePathList as one dictionary per
        /// path, each holding only the full-path key. It then copies SelectedImageIndex, so the
        /// index lines up with list positions.
        /// </summary>
        private void SetFileSettings(DetailViewSettings settings)
        {
            if (settings == null)
            {
                return;
            }
            List<Dictionary<string, object>> pathList = new List<Dictionary<string, object>>();
            foreach (string path in CalendarAddOnMain.CurrentDataModel.ImagePathList)
            {
                Dictionary<string, object> dic = new Dictionary<string, object>();
                dic.Add(DetailViewConstants.DetailViewFileFullPathKey, path);
                pathList.Add(dic);
            }
            settings.SetPathList(pathList);

            settings.SelectedIndex = CalendarAddOnMain.CurrentDataModel.SelectedImageIndex;
        }


        #endregion

        #region - コンテキストメニュー -

        /// <summary>
        /// Kept so Uninitialize can call Uninitialize on each item; the same collection is the
        /// context menu's ItemsSource.
        /// </summary>
        public ObservableCollection<Selnevel.VeinApp.Common.CommonClasses.FileMenuItemViewModel> ContextMenuItemViewModels { get; internal set; }

        Selnevel.VeinApp.Helper.VAContextMenu contextMenu;

        /// <summary>
        /// Menu order: Delete, Print, Open file location, a Favorite level submenu with ratings 0
        /// to 5, Image fix and Effect. The entries built with the true argument sit between the
        /// first groups. Every command entry shares CommandManager.RelayCommand and differs only in
        /// its MyGestures parameter.
        /// </summary>
        private void CreateContextMenu()
        {
            ObservableCollection<Selnevel.VeinApp.Common.CommonClasses.FileMenuItemViewModel> vm = new ObservableCollection<Selnevel.VeinApp.Common.CommonClasses.FileMenuItemViewModel>();

            vm.Add(new Selnevel.VeinApp.Common.CommonClasses.FileMenuItemViewModel
            {
                Header = Properties.Resources.ContextMenuDelete,
                MenuCommand = CommandManager.RelayCommand,
                MenuCommandParameter = Common.Constants.MyGestures.Delete
            });
            vm.Add(new Selnevel.VeinApp.Common.CommonClasses.FileMenuItemViewModel(true));
            vm.Add(new Selnevel.VeinApp.Common.CommonClasses.FileMenuItemViewModel
            {
                Header = Properties.Resources.ContextMenuPrint,
                MenuCommand = CommandManager.RelayCommand,
                MenuCommandParameter = Common.Constants.MyGestures.Print
            });
            vm.Add(new Selnevel.VeinApp.Common.CommonClasses.FileMenuItemViewModel(true));
            vm.Add(new Selnevel.VeinApp.Common.CommonClasses.FileMenuItemViewModel
            {
                Header = Properties.Resources.ContextMenuOpenFileLocation,
                MenuCommand = CommandManager.RelayCommand,
                MenuCommandParameter = Common.Constants.MyGestures.OpenFolder
            });
            vm.Add(new Selnevel.VeinApp.Common.CommonClasses.FileMenuItemViewModel(true));
            vm.Add(new Selnevel.VeinApp.Common.CommonClasses.FileMenuItemViewModel
            {
                Header = Properties.Resources.ContextMenuFavoriteLevel,
                Children = new System.Collections.ObjectModel.ObservableCollection<Selnevel.VeinApp.Common.CommonClasses.FileMenuItemViewModel>
                {
                    new CalendarContextMenuItemViewModel(0) { MenuCommand = CommandManager.RelayCommand, MenuCommandParameter = Common.Constants.MyGestures.SetRateZero },
                    new CalendarContextMenuItemViewModel(1) { MenuCommand = CommandManager.RelayCommand, MenuCommandParameter = Common.Constants.MyGestures.SetRateOne },
                    new CalendarContextMenuItemViewModel(2) { MenuCommand = CommandManager.RelayCommand, MenuCommandParameter = Common.Constants.MyGestures.SetRateTwo },
                    new CalendarContextMenuItemViewModel(3) { MenuCommand = CommandManager.RelayCommand, MenuCommandParameter = Common.Constants.MyGestures.SetRateThree },
                    new CalendarContextMenuItemViewModel(4) { MenuCommand = CommandManager.RelayCommand, MenuCommandParameter = Common.Constants.MyGestures.SetRateFour },
                    new CalendarContextMenuItemViewModel(5) { MenuCommand = CommandManager.RelayCommand, MenuCommandParameter = Common.Constants.MyGestures.SetRateFive }
                }
            });
            vm.Add(new Selnevel.VeinApp.Common.CommonClasses.FileMenuItemViewModel
            {
                Header = Properties.Resources.ContextMenuCorrectEnhance,
                MenuCommand = CommandManager.RelayCommand,
                MenuCommandParameter = Common.Constants.MyGestures.ImageFix
            });
            vm.Add(new Selnevel.VeinApp.Common.CommonClasses.FileMenuItemViewModel
            {
                Header = Properties.Resources.ContextMenuSpecialFilters,
                MenuCommand = CommandManager.RelayCommand,
                MenuCommandParameter = Common.Constants.MyGestures.Effect
            });

            this.ContextMenuItemViewModels = vm;

            #region - display data -

            // Styles are looked up by resource key. The casts set ItemsSource, Style and
            // ItemContainerStyle through the WPF base types.
            this.contextMenu = new VAContextMenu();
            (contextMenu as ItemsControl).ItemsSource = vm;
            (contextMenu as FrameworkElement).Style = ResourceUtilities.TryFindResource<Style>("VAContextMenuStyle");
            (contextMenu as ItemsControl).ItemContainerStyle = ResourceUtilities.TryFindResource<Style>("CalendarContextMenuItemStyle");

            #endregion
        }

        #endregion

        #region - ActionButton登録処理 -

        /// <summary>
        /// Requests button definitions from the base unit, passing the CalendarDetailActionItems
        /// resource string as the only string in-param. A failing code or a wrong OutParam type
        /// goes to ThrowRequestProcessException. Each returned dictionary becomes one
        /// ActionButtonItem, in order.
        /// </summary>
        private void CreateActionButtonCollection()
        {
            if (CalendarAddOnMain.IBaseUnitController == null)
            {
                return;
            }
            // Cleared first, so calling this more than once does not duplicate buttons.
            this.ActionButtonCollection.Clear();
            string itemText = CalendarRes.Resources.CalendarDetailActionItems;
            RequestParam requestParam = new RequestParam();
            requestParam.ActionName = CalendarAddOnHelper.ActionNames.GetButtonItemDictionaries.ToString();
            requestParam.InParams = new List<Tuple<Type, object>>()
            {
                new Tuple<Type, object>(typeof(string), itemText)
            };
            uint rc = CalendarAddOnMain.IBaseUnitController.RequestProcess(requestParam);
            if (!VAResultCode.IsSuccess(rc))
            {
                CalendarAddOnHelper.ThrowRequestProcessException(
                         CalendarAddOnHelper.RequestProcessErrorType.ResultCode,
                        CalendarAddOnHelper.TargetNames.BaseUnit.ToString(),
                        CalendarAddOnHelper.ActionNames.GetButtonItemDictionaries.ToString(),
                        rc);
                return;
            }
            if (!(requestParam.OutParam is List<Dictionary<string, object>>))
            {
                CalendarAddOnHelper.ThrowRequestProcessException(
                         CalendarAddOnHelper.RequestProcessErrorType.OutParam,
                        CalendarAddOnHelper.TargetNames.BaseUnit.ToString(),
                        CalendarAddOnHelper.ActionNames.GetButtonItemDictionaries.ToString(),
                        VAResultCode.Error(VAResultCode.Module.VAModuleBase, VAResultCode.Result.INVALID_PARAM));
                return;
            }
            var lsitDic = requestParam.OutParam as List<Dictionary<string, object>>;
            if (lsitDic == null)
            {
                CalendarAddOnHelper.ThrowRequestProcessException(
                         CalendarAddOnHelper.RequestProcessErrorType.OutParam,
                        CalendarAddOnHelper.TargetNames.BaseUnit.ToString(),
                        CalendarAddOnHelper.ActionNames.GetButtonItemDictionaries.ToString(),
                        VAResultCode.Error(VAResultCode.Module.VAModuleBase, VAResultCode.Result.UNMATCHED_PARAM));
                return;
            }
            foreach (var dic in lsitDic)
            {
                var item = new ActionButtonItem(CalendarAddOnMain.IBaseUnitController, dic);
                this.ActionButtonCollection.Add(item);
                // With several Person buttons, the last one in the list becomes
                // PersonActionButton.
                if (item.FunctionId == Constants.ActionButtonFunctionId.Person.ToString())
                {
                    this.PersonActionButton = item;
                }
            }
        }

        #endregion

        #region - コールバック -

        /// <summary>
        /// Runs when the frame moves to another item. It leaves person mode, records the new
        /// current path in the shared model, then refreshes the information view.
        /// </summary>
        private void UpdateAction(Dictionary<string, object> context)
        {
            CancelPersonRegistMode();
            SetCurrentSelectedFilePath(context);
            this.CurrentViewController.UpdateInformationView();
        }

        /// <summary>
        /// Runs when the frame closes. It asks the base unit to undo the detail view image, leaves
        /// person mode and records the final current path.
        /// </summary>
        private void CloseAction(Dictionary<string, object> context)
        {
            UndoDetailView();
            CancelPersonRegistMode();
            SetCurrentSelectedFilePath(context);

        }

        /// <summary>
        /// The detail page is removed only after the view controller reports that its delete
        /// succeeded; a failed delete leaves the frame unchanged.
        /// </summary>
        private void DeleteAction(Dictionary<string, object> context)
        {
            if (CurrentViewController == null)
            {
                return;
            }
            bool ret = CurrentViewController.ExecuteDelete();
            if (ret)
            {
                DeleteCurrentView();
            }
        }

        /// <summary>
        /// Reads context[CurrentDictionaryKey][FileFullPathKey]. A missing step at any level, or a
        /// value that is not a string, sets SelectedImagePath to null, and that makes every action
        /// button's CanExecute return false.
        /// </summary>
        private void SetCurrentSelectedFilePath(Dictionary<string, object> context)
        {
            if (!context.ContainsKey(DetailViewConstants.DetailViewCurrentDictionaryKey))
            {
                CalendarAddOnMain.CurrentDataModel.SelectedImagePath = null;
                return;
            }
            Dictionary<string, object> currentDic = context[DetailViewConstants.DetailViewCurrentDictionaryKey] as Dictionary<string, object>;
            if(currentDic == null)
            {
                CalendarAddOnMain.CurrentDataModel.SelectedImagePath = null;
                return;
            }
            if (!currentDic.ContainsKey(DetailViewConstants.DetailViewFileFullPathKey))
            {
                CalendarAddOnMain.CurrentDataModel.SelectedImagePath = null;
                return;
            }
            string currentFilePath = currentDic[DetailViewConstants.DetailViewFileFullPathKey] as string;
            if(currentFilePath != null)
            {
                CalendarAddOnMain.CurrentDataModel.SelectedImagePath = currentFilePath;
            }
            else
            {
                CalendarAddOnMain.CurrentDataModel.SelectedImagePath = null;
            }
        }

        /// <summary>
        /// Does nothing unless a person button exists and is in hold mode. Otherwise it switches
        /// the frame out of person mode and clears the button's hold flag, the reverse of
        /// ExecutePersonRegist.
        /// </summary>
        private void CancelPersonRegistMode()
        {
            if (PersonActionButton == null || !PersonActionButton.HoldMode)
            {
                return;
            }
            this.DetailViewFrame.ChangeModePersonRegist(false);
            this.PersonActionButton.HoldMode = false;
        }

        #endregion
    }

}
