/*
 * Runs a calendar add-on inside a host that talks to it through an IBaseUnitController and
 * slash-separated view names of the form "viewId/subId". Initialize must run first. It fetches the
 * host data model, merges the calendar WPF resource dictionaries, and fills the static members
 * that other calendar classes read (CurrentDataModel, Settings, DetailViewManager, Survey). It
 * also builds the CalendarController and subscribes to DBManager's registration sequence event;
 * Uninitialize saves settings and tears all of this down. View, detail-view, gesture, drop,
 * rename, delete and tree-child requests are parsed here and forwarded to the controller, with a
 * separate path while a detail view is showing. Database notifications are pushed onto the UI
 * dispatcher before they reach the controller.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Media;
using Selnevel.VeinApp.Common.AddOn;
using Selnevel.VeinApp.Common.AddOn.Defines;
using Selnevel.VeinApp.Common.CommonClasses;
using Selnevel.VeinApp.Common.DataModel;
using Selnevel.VeinApp.Common.Defines;
using Selnevel.VeinApp.Common.Exceptions;
using Selnevel.VeinApp.Common.Utilities;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.Common.Configurations;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.Common.Constants;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.Common.Helper;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.DataModel;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.Model;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.Properties;
using Selnevel.VeinApp.FuncUnit.CommonEvent.CommonClasses;
using Selnevel.VeinApp.Helper.DBHelper;
using Selnevel.VeinApp.Helper.SurveyWrapper;
using VAControls = Selnevel.VeinApp.Common.VAControls;

namespace Selnevel.VeinApp.FuncUnit.Calendar.Main
{
    /// <summary>
    /// Add-on entry class; the host calls the overrides below, and every one that depends on setup
    /// refuses to run until Initialize has set IsInitialized.
    /// </summary>
    public class CalendarAddOnMain : AddOnDetailViewBase
    {
        /// <summary>
        /// Compared against currentAddOnName in Leave and dragSourceAddOnName in CanExecuteDrop,
        /// and written as the NodeId of every tree child built by MakeEventNodeDictionary, so
        /// changing it affects all three places.
        /// </summary>
        private const string AddOnEntryName = "Calendar";
        /// <summary>
        /// The same file name is passed to Survey.InitializeCounterInfo in Initialize and to
        /// WriteCounterInfo in Uninitialize, so counters are read from and written to one file.
        /// </summary>
        private const string CounterFileName = "Calendar.srv";

        /// <summary>
        /// Set in Initialize before the first RequestProcess call and cleared to null in
        /// Uninitialize; RequestInterruptPanel also sends its requests through this static
        /// property.
        /// </summary>
        internal static IBaseUnitController IBaseUnitController { get; private set; }
        /// <summary>
        /// Taken from the OutParam of the GetCurrentDataModel request; Initialize fails with
        /// _FailedToGetDataModel when the host returns anything that is not this type.
        /// </summary>
        internal static ApplicationCurrentDataModel ApplicationCurrentDataModel { get; private set; }
        /// <summary>
        /// Static and created in Initialize; Uninitialize calls its Uninitialize but keeps the
        /// reference. IsDetailView selects which gesture table JudgeGesture and ExecuteGesture use.
        /// </summary>
        internal static DetailViewManager DetailViewManager { get; private set; }
        /// <summary>
        /// Created and initialized in Initialize; Uninitialize writes its counters, terminates it
        /// and sets it to null, which stops a second teardown from touching it.
        /// </summary>
        internal static SurveyWrap Survey { get; private set; }
        /// <summary>
        /// Carries IsOwnCreateView, BootMode, BootFilePath and
        /// IsOptionStartUpAfterExpandViewLoaded, which steer the view redirection in CreateView and
        /// the early exit in ExecuteCommandLine.
        /// </summary>
        internal static CalendarCurrentDataModel CurrentDataModel { get; private set; }
        /// <summary>
        /// Loaded in Initialize and saved in Uninitialize; its CalendarSettings.CalendarViewType
        /// decides whether requests for the plain calendar view are redirected to the expand view.
        /// </summary>
        internal static EventCalendarSettings Settings { get; private set; }

        /// <summary>
        /// Owned by this instance: created in Initialize and set to null in Uninitialize. Nearly
        /// every request method dereferences it without a null check, so they depend on Initialize
        /// having succeeded.
        /// </summary>
        private CalendarController CalendarController { get; set; }
        /// <summary>
        /// Cache keyed by the first segment of a view name, holding the dictionary handed back to
        /// the host for that view, so a repeat CreateView reuses the same dictionary object instead
        /// of building a new one.
        /// </summary>
        private Dictionary<string, Dictionary<AddOnViewType, object>> ViewList { get; set; }
        /// <summary>
        /// The merged dictionary instance is kept so Uninitialize can remove exactly that instance
        /// from the application resources; while it is non-null, Initialize does not merge again.
        /// </summary>
        private ResourceDictionary ControlResourceDictionary { get; set; }
        #region RegisterDBSequenceEvent
        /// <summary>
        /// Holds the exact delegate added to DBManager.RegisterDBSequenceEvent so the same instance
        /// can be removed; a non-null value means the subscription is active and blocks a double
        /// subscription.
        /// </summary>
        private EventHandler<RegisterDBSequenceEventArgs> SelfRegisterDBSequenceEvent { get; set; }
        /// <summary>
        /// True only while the refresh dispatched from OnRegisterDBSequence is running, so other
        /// code can tell that a RefreshView call came from a completed registration sequence.
        /// </summary>
        internal static bool RegisterDBSequenceEvent { get; private set; }
        #endregion

        #region コンストラクタ/デストラクタ
        /// <summary>
        /// Does nothing; all setup waits for Initialize so the host controls when resources and
        /// static state are created.
        /// </summary>
        public CalendarAddOnMain()
        {
        }
        #endregion

        #region IAddOn implementation

        #region Initialize
        /// <summary>
        /// Builds all add-on state in a fixed order and returns a result code rather than throwing
        /// for ordinary failures. A failure before the last step leaves IsInitialized false, so
        /// CreateView, Leave, DestroyView and ExecuteCommandLine keep rejecting calls.
        /// </summary>
        public override uint Initialize(IBaseUnitController controller)
        {
            uint uid;

            try
            {
                // 初期化済みの場合はエラー
                if (this.IsInitialized)
                {
                    return VAResultCode.Success(VAResultCode.Module._Calendar, VAResultCode.Result._IsInitialized);
                }

                // XMLシリアライザを事前生成する
                XmlUtilities.PrecompileXmlSerializer<EventCalendarResources>();
                XmlUtilities.PrecompileXmlSerializer<EventCalendarSettings>();
                XmlUtilities.PrecompileXmlSerializer<EventDefinitionsRoot>();

                // ベースユニットコントローラーをメンバに格納
                IBaseUnitController = controller;

                // ApplicationCurrentDataModelを取得する
                RequestParam param = new RequestParam()
                {
                    ActionName = CalendarAddOnHelper.ActionNames.GetCurrentDataModel.ToString()
                };

                uid = IBaseUnitController.RequestProcess(param);
                if (!VAResultCode.IsSuccess(uid))
                {
                    return uid;
                }

                // The as cast yields null both when nothing came back and when OutParam holds
                // another type; either way Initialize stops with _FailedToGetDataModel.
                ApplicationCurrentDataModel = param.OutParam as ApplicationCurrentDataModel;
                if (ApplicationCurrentDataModel == null)
                {
                    return VAResultCode.Error(VAResultCode.Module._Calendar, VAResultCode.Result._FailedToGetDataModel);
                }
                // Applicationがシャットダウン中の場合
                if (Application.Current == null || Application.Current.Resources == null)
                {
                    return VAResultCode.Error(VAResultCode.Module._Calendar, VAResultCode.Result._FailedToGetDataModel);
                }

                // ResourceDictionaryをリソースに追加
                if (this.ControlResourceDictionary == null)
                {
                    this.ControlResourceDictionary = ResourceUtilities.GetResourceDictionary(
                        new Uri[]{
                        new Uri("pack://application:,,,/brabenor;Component/ResourceDictionaries/CalendarResource.xaml", UriKind.Absolute),
                        new Uri("pack://application:,,,/brabenor;Component/ResourceDictionaries/EventEditDialogResource.xaml", UriKind.Absolute),
                        new Uri("pack://application:,,,/brabenor;Component/EventGroup/ResourceDictionaries/EventGroupResources.xaml", UriKind.Absolute) });
                    // The merged instance stays in this field so RemoveMergedResourceDictionary in
                    // Uninitialize can take out the same object.
                    ResourceUtilities.MergedResourceDictionary(Application.Current.Resources, this.ControlResourceDictionary);
                }

                // ViewListを生成する
                this.ViewList = new Dictionary<string, Dictionary<AddOnViewType, object>>();

                // currentDataModelを取得する
                CurrentDataModel = new CalendarCurrentDataModel();
                CurrentDataModel.Initialize();

                CalendarAddOnMain.Settings = new EventCalendarSettings();
                // Settings are loaded from file here and written back by
                // EventCalendarSettings.SaveEventCalendarSettings in Uninitialize.
                CalendarAddOnMain.Settings.LoadEventCalendarSettings();

                // CalendarController初期化
                this.CalendarController = new CalendarController();
                this.CalendarController.Initialize();

                // 詳細画面アイテムクラス初期化
                DetailViewManager = new DetailViewManager();
                DetailViewManager.Ininitialize();

                // イベントツリー更新用クラス初期化
                TreeNodeManager.Initialize();

                // DB上の大分類データで、プライマリ画像がない場合に設定する
                EventDBHelper.UpdateEventPrimaryImages();

                // アプリ統計要
                CalendarAddOnMain.Survey = new SurveyWrap();
                if (CalendarAddOnMain.Survey != null)
                {
                    CalendarAddOnMain.Survey.Initialize();
                    // Counters are tied to CounterFileName so WriteCounterInfo in Uninitialize
                    // targets the same file.
                    CalendarAddOnMain.Survey.InitializeCounterInfo(CalendarAddOnMain.CounterFileName, null, 0);
                }

                // 登録時DB更新シーケンス成功時のイベントハンドラ登録
                if (this.SelfRegisterDBSequenceEvent == null)
                {
                    this.SelfRegisterDBSequenceEvent = this.OnRegisterDBSequence;
                    DBManager.RegisterDBSequenceEvent += this.SelfRegisterDBSequenceEvent;
                }

                // 初期化済みフラグON
                this.IsInitialized = true;
                return VAResultCode.Success(VAResultCode.Module._Calendar, VAResultCode.Result._OK);
            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException)
            {
                return VAResultCode.Shutdown(VAResultCode.Module._Calendar, VAResultCode.Result._Exception_Reentry);
            }
            catch (Exception)
            {
                return VAResultCode.Error(VAResultCode.Module._Calendar, VAResultCode.Result._UnhandledException);
            }
        }
        #endregion

        #region Uninitialize
        /// <summary>
        /// Reverses Initialize and persists settings. The event handler is detached first and the
        /// controller is released near the end. Settings, CurrentDataModel and DetailViewManager
        /// stay referenced; only the host model and the controller statics are set to null.
        /// </summary>
        public override uint Uninitialize()
        {
            try
            {
                // 初期化されていない場合はエラー
                if (!this.IsInitialized)
                {
                    return VAResultCode.Success(VAResultCode.Module._Calendar, VAResultCode.Result._IsNotInitialized);
                }

                // 登録時DB更新シーケンス成功時のイベントハンドラ解除
                if (this.SelfRegisterDBSequenceEvent != null)
                {
                    DBManager.RegisterDBSequenceEvent -= this.SelfRegisterDBSequenceEvent;
                    this.SelfRegisterDBSequenceEvent = null;
                }

                // 設定データをファイルに書き込み
                this.CalendarController.SetSettingData();

                EventCalendarSettings.SaveEventCalendarSettings(CalendarAddOnMain.Settings);

                // Counters are written before Terminate, then the static is set to null.
                if (CalendarAddOnMain.Survey != null)
                {
                    CalendarAddOnMain.Survey.WriteCounterInfo(CalendarAddOnMain.CounterFileName);
                    CalendarAddOnMain.Survey.Terminate();
                    CalendarAddOnMain.Survey = null;
                }
                // ResourceDictionaryをリソースから削除
                if (Application.Current != null && Application.Current.Resources != null)
                {
                    ResourceUtilities.RemoveMergedResourceDictionary(Application.Current.Resources, this.ControlResourceDictionary);
                }
                this.ControlResourceDictionary = null;

                // 詳細画面表示中なら終了処理をする
                if (DetailViewManager != null)
                {
                    DetailViewManager.Uninitialize();
                }
                // CalendarController終了
                if (this.CalendarController != null)
                {
                    this.CalendarController.Uninitialize();
                    this.CalendarController = null;
                }
                if (CurrentDataModel != null)
                {
                    CurrentDataModel.Uninitialize();
                }

                // currentDataModel開放
                ApplicationCurrentDataModel = null;
                IBaseUnitController = null;

                // 初期化済みフラグをOFFにする
                this.IsInitialized = false;
                return VAResultCode.Success(VAResultCode.Module._Calendar, VAResultCode.Result._OK);
            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException)
            {
                return VAResultCode.Shutdown(VAResultCode.Module._Calendar, VAResultCode.Result._Exception_Reentry);
            }
            catch (Exception)
            {
                return VAResultCode.Error(VAResultCode.Module._Calendar, VAResultCode.Result._UnhandledException);
            }
        }
        #endregion

        #region CreateView
        /// <summary>
        /// Shows the view named by viewName and hands the host a dictionary with the main view
        /// model, the content control and the file menu. Example: "X/5" gives viewId "X" and path
        /// "5"; a plain "X" gives path null. The result comes from CalendarController.ChangeView.
        /// </summary>
        public override uint CreateView(
            Window owner, 
            string viewName, 
            out Dictionary<AddOnViewType, object> viewDictionary)
        {
            // The out parameter stays null on every early failure, so the host gets no dictionary
            // unless the controller was asked to change view.
            viewDictionary = null;

            try
            {
                // 初期化されてない場合はエラー終了
                if (!this.IsInitialized)
                {
                    return VAResultCode.Error(VAResultCode.Module._Calendar, VAResultCode.Result._IsNotInitialized);
                }

                // VidwName文字列チェック
                if (string.IsNullOrEmpty(viewName))
                {
                    return VAResultCode.Error(VAResultCode.Module._Calendar, VAResultCode.Result._ParameterError);
                }

                // ViewIdとパス取得
                string viewId = null;
                // With a non-empty name this cannot fail, because Split always returns at least
                // one element; the check guards the helper's own null or empty case.
                if (!TryGetViewId(viewName, out viewId))
                {
                    return VAResultCode.Error(VAResultCode.Module._Calendar, VAResultCode.Result._ParameterError);
                }

                string path = null;
                // The sub id is optional; when the name has no "/" path stays null and is passed
                // to ChangeView as null.
                TryGetSubId(viewName, out path);

                // 画面表示タイプが変更していれば、配下のタイプも変更する
                if (CalendarAddOnMain.Settings.CalendarSettings.CalendarViewType == Common.Constants.ViewType.CalendarExpandView
                    && CommonDefine.AddOnThumbnailGroupViewTypeCalendar.Equals(viewId) && !CalendarAddOnMain.CurrentDataModel.IsOwnCreateView)
                {
                    viewId = CommonDefine.AddOnThumbnailGroupViewTypeCalendarExpand;
                }

                // 外部プロセスから起動すれば、拡張画面表示
                if (CalendarAddOnMain.CurrentDataModel.IsOwnCreateView && !string.IsNullOrEmpty(CalendarAddOnMain.CurrentDataModel.BootMode))
                {
                    viewId = CommonDefine.AddOnThumbnailGroupViewTypeCalendarExpand;
                }
                uint ret;
                // キーチェック
                if (this.ViewList.ContainsKey(viewId))
                {
                    // Viewがすでに表示されている
                    viewDictionary = this.ViewList[viewId];
                    ret = this.CalendarController.ChangeView(owner, viewId, path);

                    // 表示モード用クラス格納
                    viewDictionary[AddOnViewType.AddOnMainViewModel] = this.CalendarController.CalendarAddOnMainViewViewModel;
                    viewDictionary[AddOnViewType.ContentAreaControl] = this.CalendarController.ControlView;
                    viewDictionary[AddOnViewType.FileMenuControl] = this.CalendarController.FileMenu;
                    return ret;
                }

                // Viewが表示されていない場合
                viewDictionary = new Dictionary<AddOnViewType, object>();

                // View張り替え
                ret = this.CalendarController.ChangeView(owner, viewId, path);

                // 表示モード用クラス格納
                viewDictionary.Add(AddOnViewType.AddOnMainViewModel, this.CalendarController.CalendarAddOnMainViewViewModel);
                viewDictionary[AddOnViewType.ContentAreaControl] = this.CalendarController.ControlView;
                viewDictionary.Add(AddOnViewType.FileMenuControl, this.CalendarController.FileMenu);

                // ViewList登録
                this.ViewList.Add(viewId, viewDictionary);

                return ret;
            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException)
            {
                return VAResultCode.Shutdown(VAResultCode.Module._Calendar, VAResultCode.Result._Exception_Reentry);
            }
            catch (Exception)
            {
                return VAResultCode.Error(VAResultCode.Module._Calendar, VAResultCode.Result._UnhandledException);
            }
        }
        #endregion

        #region Leave
        /// <summary>
        /// Returns _ParameterError instead of OK in two cases, and only while this add-on is the
        /// current one: viewName's id already has a cached view, or the expand mode holds, the
        /// calendar id is asked for from a view other than the expand one, and the expand id is
        /// cached. Otherwise OK.
        /// </summary>
        public override uint Leave(string viewName, string currentAddOnName, string currentViewName)
        {
            try
            {
                // 初期化されてない場合はエラー終了
                if (!this.IsInitialized)
                {
                    return VAResultCode.Error(VAResultCode.Module._Calendar, VAResultCode.Result._IsNotInitialized);
                }

                // currentViewName must be non-null even though it is only read in the expand-mode
                // comparison; a null or empty viewName, by contrast, makes TryGetViewId fail and
                // ends in OK.
                if (currentViewName == null)
                {
                    return VAResultCode.Error(VAResultCode.Module._Calendar, VAResultCode.Result._ParameterError);
                }

                // カレンダーView離脱時のチェック
                if (currentAddOnName == AddOnEntryName)
                {
                    // Only the first segment matters; "X/3" and "X" are treated alike for the
                    // cache check.
                    string viewId = null;
                    if (TryGetViewId(viewName, out viewId))
                    {
                        // Viewはあって、もう配下のViewが表示されたとき
                        if(this.ViewList.ContainsKey(viewId))
                        {
                            return VAResultCode.Error(VAResultCode.Module._Calendar, VAResultCode.Result._ParameterError);
                        }

                        // 画面Viewはすべてのタイプが存在しているか判定
                        if (CalendarAddOnMain.Settings.CalendarSettings.CalendarViewType == Common.Constants.ViewType.CalendarExpandView
                             && CommonDefine.AddOnThumbnailGroupViewTypeCalendar.Equals(viewId) && currentViewName != CommonDefine.AddOnThumbnailGroupViewTypeCalendarExpand)
                        {
                            // viewId is reused to hold the first segment of the expand constant,
                            // which is the key under which CreateView caches redirected calendar
                            // requests.
                            if (TryGetViewId(CommonDefine.AddOnThumbnailGroupViewTypeCalendarExpand, out viewId)
                                && this.ViewList.ContainsKey(viewId))
                            {
                                return VAResultCode.Error(VAResultCode.Module._Calendar, VAResultCode.Result._ParameterError);
                            }
                        }
                    }
                }

                return VAResultCode.Success(VAResultCode.Module._Calendar, VAResultCode.Result._OK);
            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException)
            {
                return VAResultCode.Shutdown(VAResultCode.Module._Calendar, VAResultCode.Result._Exception_Reentry);
            }
            catch (Exception)
            {
                return VAResultCode.Error(VAResultCode.Module._Calendar, VAResultCode.Result._UnhandledException);
            }
        }
        #endregion

        #region DestroyView
        /// <summary>
        /// Drops the cached dictionary and the controller's view for viewName's id; in expand mode,
        /// destroying the calendar id also drops the expand id, mirroring the redirect in
        /// CreateView.
        /// </summary>
        public override uint DestroyView(string viewName)
        {
            try
            {
                // 初期化されてない場合はエラー終了
                if (!this.IsInitialized)
                {
                    return VAResultCode.Error(VAResultCode.Module._Calendar, VAResultCode.Result._IsNotInitialized);
                }

                // Only null is rejected here; an empty name fails TryGetViewId and returns OK
                // without doing anything.
                if (viewName == null)
                {
                    return VAResultCode.Error(VAResultCode.Module._Calendar, VAResultCode.Result._ParameterError);
                }

                string viewId = null;
                if (TryGetViewId(viewName, out viewId))
                {
                    // ViewList解放
                    if (this.ViewList.ContainsKey(viewId))
                    {
                        this.ViewList.Remove(viewId);
                    }

                    // 破棄
                    if (this.CalendarController.ExistsView(viewId))
                    {
                        this.CalendarController.DestroyView(viewId);
                    }

                    // 画面表示タイプが変更していれば、配下のタイプも変更する
                    if (CalendarAddOnMain.Settings.CalendarSettings.CalendarViewType == Common.Constants.ViewType.CalendarExpandView
                        && CommonDefine.AddOnThumbnailGroupViewTypeCalendar.Equals(viewId) && TryGetViewId(CommonDefine.AddOnThumbnailGroupViewTypeCalendarExpand, out viewId))
                    {
                        // ViewList解放
                        if (this.ViewList.ContainsKey(viewId))
                        {
                            this.ViewList.Remove(viewId);
                        }

                        // 破棄
                        if (this.CalendarController.ExistsView(viewId))
                        {
                            this.CalendarController.DestroyView(viewId);
                        }
                    }
                }

                return VAResultCode.Success(VAResultCode.Module._Calendar, VAResultCode.Result._OK);
            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException)
            {
                return VAResultCode.Shutdown(VAResultCode.Module._Calendar, VAResultCode.Result._Exception_Reentry);
            }
            catch (Exception)
            {
                return VAResultCode.Error(VAResultCode.Module._Calendar, VAResultCode.Result._UnhandledException);
            }
        }
        #endregion

        #region CreateDetailView
        /// <summary>
        /// Unlike the view methods, there is no IsInitialized check; the static DetailViewManager
        /// builds the dictionary, and a null result is reported as _FailedToGetDataModel.
        /// </summary>
        public override uint CreateDetailView(Window owner, out Dictionary<AddOnViewType, object> detailViewDictionary)
        {
            detailViewDictionary = null;
            try
            {
                // 詳細画面を生成する
                detailViewDictionary = DetailViewManager.CreateDetailView(owner);
                if (detailViewDictionary == null)
                {
                    return VAResultCode.Error(VAResultCode.Module._Calendar, VAResultCode.Result._FailedToGetDataModel);
                }
                return VAResultCode.Success(VAResultCode.Module._Calendar, VAResultCode.Result._OK);
            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException)
            {
                return VAResultCode.Shutdown(VAResultCode.Module._Calendar, VAResultCode.Result._Exception_Reentry);
            }
            catch (Exception)
            {
                return VAResultCode.Error(VAResultCode.Module._Calendar, VAResultCode.Result._UnhandledException);
            }
        }
        #endregion

        #region DestroyDetailView
        /// <summary>
        /// The detail view is ended first, then the controller is switched back to thumbnail mode;
        /// the result code is OK unless an exception is mapped.
        /// </summary>
        public override uint DestroyDetailView()
        {
            try
            {
                // 詳細画面を破棄する
                DetailViewManager.EndDetailView();
                // サムネイルビューに表示モードを変更する
                this.CalendarController.ChangeViewMode(Common.Constants.ViewMode.ThumbnailView);
                return VAResultCode.Success(VAResultCode.Module._Calendar, VAResultCode.Result._OK);
            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException)
            {
                return VAResultCode.Shutdown(VAResultCode.Module._Calendar, VAResultCode.Result._Exception_Reentry);
            }
            catch (Exception)
            {
                return VAResultCode.Error(VAResultCode.Module._Calendar, VAResultCode.Result._UnhandledException);
            }
        }
        #endregion

        #region GetChildren
        /// <summary>
        /// Returns tree nodes only when the "ViewName" entry equals the event group id, one node
        /// per event master in TreeNodeManager's order; for any other name it returns an empty
        /// list. Failures are thrown as VA exceptions instead of being reported as a result code.
        /// </summary>
        public IList<Dictionary<string, object>> GetChildren(Dictionary<string, object> dict)
        {
            List<Dictionary<string, object>> children = new List<Dictionary<string, object>>();

            try
            {
                // A null dictionary yields an empty list rather than an exception.
                if (dict == null)
                {
                    return children;
                }

                // A missing key leaves the empty string; a non-string value becomes null through
                // the as cast; neither equals the event id, so both give no children.
                string viewName = "";
                if (dict.ContainsKey("ViewName"))
                {
                    viewName = dict["ViewName"] as string;
                }

                if (CommonDefine.AddOnThumbnailGroupViewTypeEvent.Equals(viewName))
                {
                    // イベントのツリーを取得して返す
                    EventMasterData[] eventMasters = EventDBHelper.GetEventMasters();
                    // The sorted order returned here is the order in which nodes appear in the
                    // list given to the host.
                    eventMasters = TreeNodeManager.SortEventMaster(eventMasters);

                    foreach (EventMasterData eventMaster in eventMasters)
                    {
                        // Each child starts as a copy of the parent dictionary, so keys the parent
                        // carries but this method does not touch pass through to every child.
                        Dictionary<string, object> childDictionary = this.MakeEventNodeDictionary(dict, eventMaster);

                        children.Add(childDictionary);
                    }
                }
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

            return children;
        }
        #endregion

        #region CanRenameChild
        /// <summary>
        /// True only when viewName looks like "&lt;event group id&gt;/&lt;integer&gt;" and the
        /// controller allows renaming that event master index. Example: "E/12" with E equal to the
        /// event id asks about index 12; "E/abc" or "E" returns false.
        /// </summary>
        public bool CanRenameChild(string viewName)
        {
            try
            {
                string viewId = null;
                // The result is ignored on purpose: on failure viewId stays null, and Equals(null)
                // is false, so the method returns false.
                TryGetViewId(viewName, out viewId);
                if (!CommonDefine.AddOnThumbnailGroupViewTypeEvent.Equals(viewId))
                {
                    return false;
                }

                string path = null;
                TryGetSubId(viewName, out path);
                int eventMasterIndex = -1;
                // int.TryParse returns false for a null path, so a name with no sub id is also
                // rejected here.
                if (!int.TryParse(path, out eventMasterIndex))
                {
                    return false;
                }

                // ビジネスロジックにチェックを投げる
                return this.CalendarController.CanRenameEvent(eventMasterIndex);
            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException ex)
            {
                throw new VAOutOfMemoryException(ex.Message, ex);
            }
            catch (Exception)
            {
                return false;
            }
        }
        #endregion

        #region RenameChild
        /// <summary>
        /// Validates and trims inputCaption, then asks the controller to rename the event master
        /// named by viewName's sub id. definitionCaption starts as the raw input, so a caller that
        /// gets false still has the text it passed in.
        /// </summary>
        public bool RenameChild(string viewName, string inputCaption, out string definitionCaption)
        {
            definitionCaption = inputCaption;

            try
            {
                // 名称名変更可能かどうかチェック
                if (!this.CanRenameChild(viewName))
                {
                    return false;
                }

                // 名称変更可能かどうかチェック
                uint ret = CommonBusinessProcess.ValidateAddOnCommonName(inputCaption);
                if (!VAResultCode.IsSuccess(ret))
                {
                    return false;
                }

                // 前後の半角スペースを削除した文字列を定義文字列にセットする
                definitionCaption = CommonBusinessProcess.TrimAddOnCommonName(inputCaption);

                string viewId = null;
                if (!TryGetViewId(viewName, out viewId))
                {
                    return false;
                }

                string path = null;
                if (!TryGetSubId(viewName, out path))
                {
                    return false;
                }

                int eventMasterIndex = -1;
                if (!int.TryParse(path, out eventMasterIndex))
                {
                    return false;
                }

                // ビジネスロジックに依頼
                return this.CalendarController.RenameEvent(eventMasterIndex, definitionCaption);
            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException ex)
            {
                throw new VAOutOfMemoryException(ex.Message, ex);
            }
            catch (Exception)
            {
                return false;
            }
        }
        #endregion

        #region CanDeleteChild
        /// <summary>
        /// Mirrors CanRenameChild: "&lt;event group id&gt;/&lt;integer&gt;" with the integer handed
        /// to CanDeleteEventMaster; searchDefinitionIndex holds that event master index.
        /// </summary>
        public bool CanDeleteChild(string viewName)
        {
            try
            {
                string viewId = null;
                TryGetViewId(viewName, out viewId);
                if (!CommonDefine.AddOnThumbnailGroupViewTypeEvent.Equals(viewId))
                {
                    return false;
                }

                string path = null;
                if (!TryGetSubId(viewName, out path))
                {
                    return false;
                }

                int searchDefinitionIndex = -1;
                if (!int.TryParse(path, out searchDefinitionIndex))
                {
                    return false;
                }

                // ビジネスロジックにチェックを投げる
                return this.CalendarController.CanDeleteEventMaster(searchDefinitionIndex);
            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException ex)
            {
                throw new VAOutOfMemoryException(ex.Message, ex);
            }
            catch (Exception)
            {
                return false;
            }
        }
        #endregion

        #region DeleteChild
        /// <summary>
        /// Runs the CanDeleteChild check, parses the index again, and asks the user before deleting
        /// anything. Answering anything but Yes returns false with no change.
        /// </summary>
        public bool DeleteChild(string viewName)
        {
            try
            {
                // 削除可能かどうかチェック
                if (!this.CanDeleteChild(viewName))
                {
                    return false;
                }

                string viewId = null;
                if (!TryGetViewId(viewName, out viewId))
                {
                    return false;
                }

                string path = null;
                if (!TryGetSubId(viewName, out path))
                {
                    return false;
                }

                int eventMasterIndex = -1;
                if (!int.TryParse(path, out eventMasterIndex))
                {
                    return false;
                }

                // The message box defaults to Yes and is shown only after every parse succeeded,
                // so the user is never asked about a name that cannot be deleted.
                MessageBoxResult result = VAControls.VAMessageBox.Show(Resources.OperationOfDelete, MessageBoxButton.YesNo, MessageBoxImage.Exclamation, MessageBoxResult.Yes);
                if (result != MessageBoxResult.Yes)
                {
                    return false;
                }

                // ビジネスロジックに依頼
                bool ret = this.CalendarController.DeleteEventMaster(eventMasterIndex);

                // The information view is refreshed whether or not DeleteEventMaster reported
                // success; ret is returned afterwards.
                this.CalendarController.UpdateInformationView();

                return ret;
            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException ex)
            {
                throw new VAOutOfMemoryException(ex.Message, ex);
            }
            catch (Exception)
            {
                return false;
            }
        }
        #endregion

        #region JudgeGesture
        /// <summary>
        /// Chooses the gesture table by whether a detail view is showing; on an unexpected
        /// exception the gesture is reported as not available.
        /// </summary>
        public bool JudgeGesture(MyGestures gesture, string senderName)
        {
            try
            {
                // 詳細ビューコントロールによって判定処理をわける
                if (DetailViewManager.IsDetailView)
                {
                    return this.JudgeGestureForDetailView(gesture);
                }
                else
                {
                    return this.JudgeGestureForView(gesture);
                }
            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException ex)
            {
                throw new VAOutOfMemoryException(ex.Message, ex);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// For the normal view, gestures that pick a concrete value (ratings 0–5, sort keys and
        /// order, event bar show and hide, context-menu sort keys) always return true. Their parent
        /// menu entries (SetFavorites, SetSort, ShowEvent, ContextMenuSetSort) are checked with the
        /// controller. Any gesture not listed returns false.
        /// </summary>
        private bool JudgeGestureForView(MyGestures gesture)
        {
            switch (gesture)
            {
                case MyGestures.Open:
                    return this.CalendarController.CanExecuteOpen();
                case MyGestures.Rename:
                    return this.CalendarController.CanExecuteRename();
                case MyGestures.Delete:
                    return this.CalendarController.CanExecuteDelete();
                case MyGestures.Print:
                    return this.CalendarController.CanExecutePrint();
                case MyGestures.SelectAll:
                    return this.CalendarController.CanExecuteSelectAll();
                case MyGestures.OpenFolder:
                    return this.CalendarController.CanExecuteOpenFolder();
                case MyGestures.SetFavorites:
                    return this.CalendarController.CanExecuteChangeRating();
                case MyGestures.SetRateZero:
                case MyGestures.SetRateOne:
                case MyGestures.SetRateTwo:
                case MyGestures.SetRateThree:
                case MyGestures.SetRateFour:
                case MyGestures.SetRateFive:
                    return true;
                case MyGestures.SetSort:
                    return this.CalendarController.CanExecuteSort();
                case MyGestures.SortDate:
                case MyGestures.SortType:
                case MyGestures.SortName:
                case MyGestures.SortAscendingOrder:
                case MyGestures.SortDescendingOrder:
                    return true;
                case MyGestures.ShowEvent:
                    return this.CalendarController.CanExecuteShowEvent();
                case MyGestures.ShowEventBar:
                case MyGestures.HideEventBar:
                    return true;
                case MyGestures.RegisterEvent:
                    return this.CalendarController.CanExecuteRegisterEvent();
                case MyGestures.ImageFix:
                    return this.CalendarController.CanExecuteImageFix();
                case MyGestures.Effect:
                    return this.CalendarController.CanExecuteEffect();
                case MyGestures.Ocr:
                    return this.CalendarController.CanExecuteOcr();
                
                // EventView用ポップアップメニュー入力
                case MyGestures.ContextMenuSetSort:
                    return this.CalendarController.CanExecuteContextMenuSort();
                case MyGestures.ContextMenuSortDate:
                case MyGestures.ContextMenuSortType:
                case MyGestures.ContextMenuSortName:
                case MyGestures.ContextMenuSortAscendingOrder:
                case MyGestures.ContextMenuSortDescendingOrder:
                    return true;
                case MyGestures.ContextMenuSelectAll:
                    return this.CalendarController.CanExecuteContextMenuSelectAll();
                default:
                    return false;
            }
        }

        /// <summary>
        /// For the detail view each rating level is checked with CanExecuteChangeRating, unlike the
        /// normal view, where the levels are always enabled. Open, Rename, SelectAll, sorting and
        /// event-bar gestures are not listed and return false.
        /// </summary>
        private bool JudgeGestureForDetailView(MyGestures gesture)
        {
            switch (gesture)
            {
                case MyGestures.Delete:
                    return this.CalendarController.CanExecuteDelete();
                case MyGestures.Print:
                    return this.CalendarController.CanExecutePrint();
                case MyGestures.OpenFolder:
                    return this.CalendarController.CanExecuteOpenFolder();
                case MyGestures.SetFavorites:
                    return this.CalendarController.CanExecuteChangeRating();
                case MyGestures.SetRateZero:
                    return this.CalendarController.CanExecuteChangeRating();
                case MyGestures.SetRateOne:
                    return this.CalendarController.CanExecuteChangeRating();
                case MyGestures.SetRateTwo:
                    return this.CalendarController.CanExecuteChangeRating();
                case MyGestures.SetRateThree:
                    return this.CalendarController.CanExecuteChangeRating();
                case MyGestures.SetRateFour:
                    return this.CalendarController.CanExecuteChangeRating();
                case MyGestures.SetRateFive:
                    return this.CalendarController.CanExecuteChangeRating();
                case MyGestures.ImageFix:
                    return this.CalendarController.CanExecuteImageFix();
                case MyGestures.Effect:
                    return this.CalendarController.CanExecuteEffect();
                case MyGestures.Ocr:
                    return this.CalendarController.CanExecuteOcr();
                default:
                    return false;
            }
        }
        #endregion

        #region ExecuteGesture
        /// <summary>
        /// Uses the same detail-view switch as JudgeGesture, so a gesture reported as available is
        /// carried out by the matching table.
        /// </summary>
        public bool ExecuteGesture(MyGestures gesture, string senderName)
        {
            try
            {
                // 詳細ビューコントロールによって判定処理をわける
                if (DetailViewManager.IsDetailView)
                {
                    return this.ExecuteGestureForDetailView(gesture);
                }
                else
                {
                    return this.ExecuteGestureForView(gesture);
                }
            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException ex)
            {
                throw new VAOutOfMemoryException(ex.Message, ex);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Viewジェスチャー実行
        /// </summary>
        /// <param name="gesture"></param>
        /// <returns></returns>
        public bool ExecuteGestureForView(MyGestures gesture)
        {
            bool isExecute = true;
            switch (gesture)
            {
                case MyGestures.Open:
                    this.CalendarController.ExecuteOpen();
                    break;
                case MyGestures.Rename:
                    this.CalendarController.ExecuteRename();
                    break;
                case MyGestures.Delete:
                    this.CalendarController.ExecuteDelete();
                    break;
                case MyGestures.Print:
                    this.CalendarController.ExecutePrint();
                    break;
                case MyGestures.SelectAll:
                case MyGestures.ContextMenuSelectAll:
                    this.CalendarController.ExecuteSelectAll();
                    break;
                case MyGestures.OpenFolder:
                    this.CalendarController.ExecuteOpenFolder();
                    break;
                case MyGestures.SetRateZero:
                    this.CalendarController.ExecuteChangeRating(0);
                    break;
                case MyGestures.SetRateOne:
                    this.CalendarController.ExecuteChangeRating(1);
                    break;
                case MyGestures.SetRateTwo:
                    this.CalendarController.ExecuteChangeRating(2);
                    break;
                case MyGestures.SetRateThree:
                    this.CalendarController.ExecuteChangeRating(3);
                    break;
                case MyGestures.SetRateFour:
                    this.CalendarController.ExecuteChangeRating(4);
                    break;
                case MyGestures.SetRateFive:
                    this.CalendarController.ExecuteChangeRating(5);
                    break;
                case MyGestures.SortDate:
                case MyGestures.ContextMenuSortDate:
                    this.CalendarController.ExecuteSort(SortType.SortDate);
                    break;
                case MyGestures.SortType:
                case MyGestures.ContextMenuSortType:
                    this.CalendarController.ExecuteSort(SortType.SortType);
                    break;
                case MyGestures.SortName:
                case MyGestures.ContextMenuSortName:
                    this.CalendarController.ExecuteSort(SortType.SortName);
                    break;
                case MyGestures.SortAscendingOrder:
                case MyGestures.ContextMenuSortAscendingOrder:
                    this.CalendarController.ExecuteSort(SortOrder.SortAscending);
                    break;
                case MyGestures.SortDescendingOrder:
                case MyGestures.ContextMenuSortDescendingOrder:
                    this.CalendarController.ExecuteSort(SortOrder.SortDescending);
                    break;
                case MyGestures.ShowEventBar:
                    this.CalendarController.ExecuteShowEvent(EventBarVisibility.Visible);
                    break;
                case MyGestures.HideEventBar:
                    this.CalendarController.ExecuteShowEvent(EventBarVisibility.Hide);
                    break;
                case MyGestures.RegisterEvent:
                    this.CalendarController.ExecuteRegisterEvent();
                    break;
                case MyGestures.ImageFix:
                    this.CalendarController.ExecuteImageFix();
                    break;
                case MyGestures.Effect:
                    this.CalendarController.ExecuteEffect();
                    break;
                case MyGestures.Ocr:
                    this.CalendarController.ExecuteOcr();
                    break;
                default:
                    isExecute = false;
                    break;
            }
            return isExecute;
        }

        /// <summary>
        /// 詳細Viewジェスチャー処理実行
        /// </summary>
        /// <param name="gesture"></param>
        /// <returns></returns>
        private bool ExecuteGestureForDetailView(MyGestures gesture)
        {
            bool isExecute = true;
            switch (gesture)
            {
                case MyGestures.Delete:
                    // DeleteCurrentView runs only when the delete succeeded and the controller's
                    // current view type is EventView; in other view types the detail view is left
                    // alone.
                    bool ret = this.CalendarController.ExecuteDelete();
                    if (ret && this.CalendarController.CurrentViewType == ViewType.EventView)
                    {
                        // EventViewの場合
                        DetailViewManager.DeleteCurrentView();
                    }
                    break;
                case MyGestures.Print:
                    this.CalendarController.ExecutePrint();
                    break;
                case MyGestures.OpenFolder:
                    this.CalendarController.ExecuteOpenFolder();
                    break;
                case MyGestures.SetRateZero:
                    this.CalendarController.ExecuteChangeRating(0);
                    break;
                case MyGestures.SetRateOne:
                    this.CalendarController.ExecuteChangeRating(1);
                    break;
                case MyGestures.SetRateTwo:
                    this.CalendarController.ExecuteChangeRating(2);
                    break;
                case MyGestures.SetRateThree:
                    this.CalendarController.ExecuteChangeRating(3);
                    break;
                case MyGestures.SetRateFour:
                    this.CalendarController.ExecuteChangeRating(4);
                    break;
                case MyGestures.SetRateFive:
                    this.CalendarController.ExecuteChangeRating(5);
                    break;
                case MyGestures.ImageFix:
                    this.CalendarController.ExecuteImageFix();
                    break;
                case MyGestures.Effect:
                    this.CalendarController.ExecuteEffect();
                    break;
                case MyGestures.Ocr:
                    this.CalendarController.ExecuteOcr();
                    break;
                default:
                    isExecute = false;
                    break;
            }
            return isExecute;
        }
        #endregion

        #region ExecuteCommandLine
        /// <summary>
        /// Handles a launch option. The display option loads a file path from the first line of the
        /// file named by "-d" into BootFilePath; any option is then stored in BootMode and the
        /// controller is told to apply it through OptionStartUp.
        /// </summary>
        public uint ExecuteCommandLine(CommandAnalyzer commandLineOption)
        {
            try
            {
                // 初期化されてない場合はエラー終了
                if (!this.IsInitialized)
                {
                    return VAResultCode.Error(VAResultCode.Module._Calendar, VAResultCode.Result._IsNotInitialized);
                }

                // パラメータチェック
                if (commandLineOption == null)
                {
                    return VAResultCode.Error(VAResultCode.Module._Calendar, VAResultCode.Result._ParameterError);
                }

                // オプション起動設定後、拡張ビューの再表示の場合
                if (CalendarAddOnMain.CurrentDataModel.IsOptionStartUpAfterExpandViewLoaded)
                {
                    return VAResultCode.Success(VAResultCode.Module._Calendar, VAResultCode.Result._OK);
                }

                Dictionary<string, string> options = commandLineOption.Options;

                // 表示オプションの場合
                if (commandLineOption.OptionF == BootModeConstants.LaunchOptionDisplayImage)
                {
                    string filePath = string.Empty;
                    if (!options.TryGetValue("-d", out filePath))
                    {
                        return VAResultCode.Error(VAResultCode.Module._Calendar, VAResultCode.Result._ParameterError);
                    }

                    if (!File.Exists(filePath))
                    {
                        return VAResultCode.Error(VAResultCode.Module._Calendar, VAResultCode.Result._ParameterError);
                    }

                    string pathData = string.Empty;

                    // 毎回ストリームを開いて読んで閉じて、では時間がかかるため、一度で済むように
                    using (StreamReader reader = StreamUtilities.GetStreamReader(filePath, Encoding.UTF8))
                    {
                        try
                        {
                            // Only the first line is read; an empty file makes ReadLine return
                            // null, which is stored as BootFilePath.
                            pathData = reader.ReadLine();
                        }
                        catch (OutOfMemoryException)
                        {
                            return VAResultCode.Error(VAResultCode.Module._Calendar, VAResultCode.Result._Exception_Reentry);
                        }
                        catch (IOException)
                        {
                            return VAResultCode.Error(VAResultCode.Module._Calendar, VAResultCode.Result._Exception_IO);
                        }
                    }

                    // ファイルパス情報を実体ファイルから取得する
                    CalendarAddOnMain.CurrentDataModel.BootFilePath = pathData;
                }

                // 起動モードを格納
                CalendarAddOnMain.CurrentDataModel.BootMode = commandLineOption.OptionF;

                // 画面を変更する
                this.CalendarController.OptionStartUp();

                return VAResultCode.Success(VAResultCode.Module._Calendar, VAResultCode.Result._OK);
            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException)
            {
                return VAResultCode.Shutdown(VAResultCode.Module._Calendar, VAResultCode.Result._Exception_Reentry);
            }
            catch (Exception)
            {
                return VAResultCode.Error(VAResultCode.Module._Calendar, VAResultCode.Result._UnhandledException);
            }
        }
        #endregion

        #region CanExecuteDrop

        /// <summary>
        /// ドロップ実行可否判定処理
        /// </summary>
        /// <param name="dropTargetViewName">ドロップターゲットのビュー名</param>
        /// <param name="dragSourceAddOnName">ドラッグ開始側の機能名</param>
        /// <param name="dragSourceViewName">ドラッグ開始側の画面名</param>
        /// <param name="keyStates">キー状態</param>
        /// <param name="data">データ</param>
        /// <param name="dragSourceAllowOperation">ドラッグ側からの許可操作</param>
        /// <returns>ドロップ効果</returns>
        public DragDropEffects CanExecuteDrop(
            string dropTargetViewName,
            string dragSourceAddOnName,
            string dragSourceViewName,
            DragDropKeyStates keyStates,
            IDataObject data,
            DragDropEffects dragSourceAllowOperation)
        {
            // Returns None unless the data is non-null, the drag started in this add-on, the
            // target is "<event group id>/<integer>", and the data carries a path list the
            // controller accepts. When accepted, a drag from "EventView" moves and any other
            // source view copies.
            try
            {
                // データがnullであれば操作不可
                if (data == null)
                {
                    return DragDropEffects.None;
                }

                // 操作機能名が自機能でなければ操作不可
                if (dragSourceAddOnName != CalendarAddOnMain.AddOnEntryName)
                {
                    return DragDropEffects.None;
                }

                // ドロップ先の画面名がイベントでなければ操作不可
                string viewId = string.Empty;
                // The success flag is ignored; on failure viewId is null, the ordinal comparison
                // is non-zero, and the drop is refused.
                TryGetViewId(dropTargetViewName, out viewId);
                if (string.Compare(CommonDefine.AddOnThumbnailGroupViewTypeEvent, viewId, StringComparison.Ordinal) != 0)
                {
                    return DragDropEffects.None;
                }

                // ドロップ先の画面名からIDを取得
                string path = string.Empty;
                TryGetSubId(dropTargetViewName, out path);

                int eventMasterIndex = -1;
                if (!int.TryParse(path, out eventMasterIndex))
                {
                    return DragDropEffects.None;
                }

                // ドロップされているファイルを配列に格納
                IList<string> filePath = data.GetData(CommonDefine.DragSourceDataParamPathList) as IList<string>;
                if (filePath == null)
                {
                    return DragDropEffects.None;
                }

                // ビジネスロジックに判定を依頼
                bool ret = this.CalendarController.CanExecuteDrop(eventMasterIndex, filePath);

                // Example: accepted files dragged from "EventView" give Move, the same files from
                // any other view give Copy; a controller refusal gives None. keyStates and
                // dragSourceAllowOperation do not affect the result.
                return ret ? ((dragSourceViewName == "EventView") ? DragDropEffects.Move : DragDropEffects.Copy) : DragDropEffects.None;
            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException ex)
            {
                throw new VAOutOfMemoryException(ex.Message, ex);
            }
            catch (Exception)
            {
                return DragDropEffects.None;
            }
        }
        #endregion

        #region ExecuteDrop

        /// <summary>
        /// ドロップを行う
        /// </summary>
        /// <param name="dropTargetViewName">ドロップターゲットのビュー名</param>
        /// <param name="dragSourceAddOnName">ドラッグ開始側の機能名</param>
        /// <param name="dragSourceViewName">ドラッグ開始側の画面名</param>
        /// <param name="data">データ</param>
        /// <param name="operation">操作の種類</param>
        /// <returns>ドロップ成功可否</returns>
        public bool ExecuteDrop(
            string dropTargetViewName,
            string dragSourceAddOnName,
            string dragSourceViewName,
            IDataObject data,
            DragDropEffects operation)
        {
            // Checks only that data and both source names are non-empty and that the target's sub
            // id is an integer; the add-on name and target view id are not compared as they are in
            // CanExecuteDrop. Returns true once the controller call returns.
            try
            {
                // パラメータチェック
                if (data == null)
                {
                    return false;
                }
                if (string.IsNullOrEmpty(dragSourceAddOnName))
                {
                    return false;
                }
                if (string.IsNullOrEmpty(dragSourceViewName))
                {
                    return false;
                }

                // ドロップ先の画面名からIDを取得
                string path = string.Empty;
                if (!TryGetSubId(dropTargetViewName, out path))
                {
                    return false;
                }

                int eventMasterIndex = -1;
                if (!int.TryParse(path, out eventMasterIndex))
                {
                    return false;
                }

                // ドロップされているファイルを配列に格納
                IList<string> fileList = data.GetData(CommonDefine.DragSourceDataParamPathList) as IList<string>;

                // ビジネスロジックにドロップを依頼
                this.CalendarController.ExecuteDrop(eventMasterIndex, fileList);

                return true;
            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException ex)
            {
                throw new VAOutOfMemoryException(ex.Message, ex);
            }
            catch (Exception)
            {
                return false;
            }
        }
        #endregion

        #region PrepareDrop

        /// <summary>
        /// ドロップ開始時準備処理
        /// </summary>
        /// <param name="isDropOutOfApplication">キャンセル時のドロップがアプリ外かどうかを表す値</param>
        public void PrepareDrop(bool isDropOutOfApplication)
        {
            // Releases the controller's drag data; failures are rethrown as VA exceptions, not
            // reported through a return value.
            try
            {
                this.CalendarController.DisposeDragData();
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

        #endregion

        #region DatabaseEventNotify
        /// <summary>
        /// Queues the handling on the UI dispatcher and returns at once. Exceptions thrown inside
        /// the queued action are therefore not caught by this try block. A null change set returns
        /// before anything is queued.
        /// </summary>
        public void DatabaseEventNotify(EventType eventType, UpdatedCasperObjects updatedCasperObjects)
        {
            if (updatedCasperObjects == null)
            {
                return;
            }

            try
            {
                // UIスレッドで処理する
                Action action = () =>
                {
                    // eventType and updatedCasperObjects are captured by the closure and read when
                    // the dispatcher runs the action, not when this method is called.
                    switch (eventType)
                    {
                        case EventType.FileAdded:
                            {
                                // さぷ画面にファイル追加通知を飛ばす
                                this.CalendarController.RefreshViewByFileAdded(updatedCasperObjects);
                                break;
                            }
                        case EventType.FileRemoved:
                            {
                                // さぷ画面にファイル削除通知を飛ばす
                                this.CalendarController.RefreshViewByFileRemoved(updatedCasperObjects);
                                break;
                            }
                        case EventType.FileUpdated:
                            {
                                // さぷ画面にファイル更新通知を飛ばす
                                this.CalendarController.RefreshViewByFileUpdated(updatedCasperObjects);
                                break;
                            }
                        case EventType.FileNumberChanged:
                            {
                                // バックグラウンド中なら何もしない
                                if (DBManager.IsBackgroundTask)
                                {
                                    break;
                                }

                                this.CalendarController.RefreshView(updatedCasperObjects, false);
                                break;
                            }
                        case EventType.ApplicationImportStart:
                            {
                                // イベントを含んだインポート開始
                                this.CalendarController.RefreshView(null, true);

                                // サムネイルの事前作成中なら削除して作り直す
                                if (Directory.Exists(CalendarConstants.ThumbnailFolder))
                                {
                                    try
                                    {
                                        // Recursive delete of the whole thumbnail folder; an
                                        // IOException, such as a file still in use, is swallowed
                                        // so the import handling continues.
                                        Directory.Delete(CalendarConstants.ThumbnailFolder, true);
                                    }
                                    catch (IOException)
                                    {
                                    }
                                }
                                break;
                            }
                        // Export and import completion, like every other event type, do nothing
                        // here.
                        case EventType.ApplicationExported:
                        case EventType.ApplicationImported:
                            break;
                        default:
                            {
                                break;
                            }
                    }
                };
                // BeginInvoke returns without waiting, so the calling database thread is not held
                // up by the view refresh.
                Application.Current.Dispatcher.BeginInvoke(action);
            }
            catch (VAException)
            {
                throw;
            }
            catch (IOException)
            {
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

        /// <summary>
        /// Calls to this method are dropped unless the DEBUG symbol is defined. It walks updated
        /// files, removed files and updated event masters, querying changed properties and related
        /// objects for each.
        /// </summary>
        [System.Diagnostics.Conditional("DEBUG")]
        private static void PrintDatabaseEventNotify(UpdatedCasperObjects updatedCasperObjects)
        {
            // 更新
            foreach (var fileObj in updatedCasperObjects.UpdatedFileObjects)
            {
                string[] changedPropNames = null;
                string[] addedAssignedTags = null;
                string[] removedAssignedTags = null;
                updatedCasperObjects.QueryChangedProperties(fileObj, ref changedPropNames, ref addedAssignedTags, ref removedAssignedTags);

                CASPERUtility.FaceObject[] addedFaceObjs = null;
                CASPERUtility.FaceObject[] removedFaceObjs = null;
                CASPERUtility.EventMasterObject[] addedEventMasters = null;
                CASPERUtility.EventMasterObject[] removedEventMasters = null;
                updatedCasperObjects.QueryChangedRelativeObjects(
                    fileObj,
                    ref addedFaceObjs,
                    ref removedFaceObjs,
                    ref addedEventMasters,
                    ref removedEventMasters);
            }

            // 削除ファイル
            foreach (var fileObj in updatedCasperObjects.RemovedFileObjects)
            {
                CASPERUtility.FaceObject[] addedFaceObjs = null;
                CASPERUtility.FaceObject[] removedFaceObjs = null;
                CASPERUtility.EventMasterObject[] addedEventMasters = null;
                CASPERUtility.EventMasterObject[] removedEventMasters = null;
                updatedCasperObjects.QueryChangedRelativeObjects(
                    fileObj,
                    ref addedFaceObjs,
                    ref removedFaceObjs,
                    ref addedEventMasters,
                    ref removedEventMasters);
            }

            // 大分類
            foreach (var eventMasterObj in updatedCasperObjects.UpdatedEventMasterObjects)
            {
                string[] changedPropNames;
                updatedCasperObjects.QueryChangedProperties(eventMasterObj, out changedPropNames);

                CASPERUtility.FileObject[] insertedFiles;
                CASPERUtility.FileObject[] deletedFiles;
                CASPERUtility.EventObject[] insertedEvents;
                CASPERUtility.EventObject[] deletedEvents;
                CASPERUtility.FileObject designatedFile;
                CASPERUtility.FileObject replacedFile;
                updatedCasperObjects.QueryChangedRelativeObjects(
                    eventMasterObj,
                    out insertedFiles,
                    out deletedFiles,
                    out insertedEvents,
                    out deletedEvents,
                    out designatedFile,
                    out replacedFile);
            }
        }
        #endregion

        #region モデル用メソッド

        /// <summary>
        /// Builds one tree node for an event master as a copy of the parent dictionary with
        /// ViewName, Caption, NodeId and three icons replaced. Example: parent ViewName "E" and Id
        /// 7 give "E/7", which TryGetSubId later turns back into "7" for rename, delete and drop.
        /// </summary>
        private Dictionary<string, object> MakeEventNodeDictionary(Dictionary<string, object> dictionary, EventMasterData eventMaster)
        {
            // イベント1個の分を構成するディクショナリを作る
            Dictionary<string, object> childDictionary = new Dictionary<string, object>(dictionary);

            // ツリービュー下のView名を文字列生成し上書きする
            if (childDictionary.ContainsKey("ViewName"))
            {
                // Appended only when the parent has a ViewName; otherwise the child has no
                // ViewName key and CanRenameChild and CanDeleteChild would return false for it.
                childDictionary["ViewName"] = childDictionary["ViewName"] + "/" + eventMaster.Id;
            }
            
            // ツリービュー下のキャプションをイベントマスタの名称にする
            if (childDictionary.ContainsKey("Caption"))
            {
                childDictionary["Caption"] = eventMaster.Name;
            }
            else
            {
                childDictionary.Add("Caption", eventMaster.Name);
            }

            // Entryは何で動いているかを格納
            if (childDictionary.ContainsKey("NodeId"))
            {
                childDictionary["NodeId"] = CalendarAddOnMain.AddOnEntryName;
            }
            else
            {
                childDictionary.Add("NodeId", CalendarAddOnMain.AddOnEntryName);
            }

            // 通常アイコン
            string iconFilePath_NonSelected = eventMaster.IconImagePath;
            ImageSource iconImage_NonSelected = null;
            if (!string.IsNullOrEmpty(iconFilePath_NonSelected))
            {
                if (!File.Exists(iconFilePath_NonSelected))
                {
                    // アイコン画像ファイルが存在しない場合、作成する
                    EventDBHelper.CreateIcon(eventMaster.PrimaryImageFilePath, iconFilePath_NonSelected, CommonEventGlobalMenuIconType.NoSelect);
                }
                iconImage_NonSelected = ImageHelper.LoadIcon(iconFilePath_NonSelected, CommonEventGlobalMenuIconType.NoSelect);
            }

            // Assigning a null image still creates the key, so the node always has IconImage,
            // IconImageButtonDown and IconImageMouseOver entries.
            if (childDictionary.ContainsKey("IconImage"))
            {
                childDictionary["IconImage"] = iconImage_NonSelected;
            }
            else
            {
                childDictionary.Add("IconImage", iconImage_NonSelected);
            }

            // 押下時アイコン
            string iconFilePath_Selected = eventMaster.IconImagePath_Selected;
            ImageSource iconImage_Selected = null;
            if (!string.IsNullOrEmpty(iconFilePath_Selected))
            {
                if (!File.Exists(iconFilePath_Selected))
                {
                    // アイコン画像ファイルが存在しない場合、作成する
                    EventDBHelper.CreateIcon(eventMaster.PrimaryImageFilePath, iconFilePath_Selected, CommonEventGlobalMenuIconType.Select);
                }
                iconImage_Selected = ImageHelper.LoadIcon(iconFilePath_Selected, CommonEventGlobalMenuIconType.Select);
            }

            if (childDictionary.ContainsKey("IconImageButtonDown"))
            {
                childDictionary["IconImageButtonDown"] = iconImage_Selected;
            }
            else
            {
                childDictionary.Add("IconImageButtonDown", iconImage_Selected);
            }

            // マウスオーバー時アイコン
            string iconFilePath_MouseOver = eventMaster.IconImagePath_MouseOver;
            ImageSource iconImage_MouseOver = null;
            if (!string.IsNullOrEmpty(iconFilePath_MouseOver))
            {
                if (!File.Exists(iconFilePath_MouseOver))
                {
                    // アイコン画像ファイルが存在しない場合、作成する
                    EventDBHelper.CreateIcon(eventMaster.PrimaryImageFilePath, iconFilePath_MouseOver, CommonEventGlobalMenuIconType.MouseOver);
                }
                iconImage_MouseOver = ImageHelper.LoadIcon(iconFilePath_MouseOver, CommonEventGlobalMenuIconType.MouseOver);
            }

            if (childDictionary.ContainsKey("IconImageMouseOver"))
            {
                childDictionary["IconImageMouseOver"] = iconImage_MouseOver;
            }
            else
            {
                childDictionary.Add("IconImageMouseOver", iconImage_MouseOver);
            }

            // 無効時アイコンは削除する
            if (childDictionary.ContainsKey("IconImageDisable"))
            {
                childDictionary.Remove("IconImageDisable");
            }

            return childDictionary;
        }

        /// <summary>
        /// ビューIDをパラメータから取得する
        /// </summary>
        /// <param name="param">パラメータ</param>
        /// <param name="viewId">ビューID</param>
        /// <returns>取得成功可否</returns>
        private static bool TryGetViewId(string param, out string viewId)
        {
            viewId = null;

            if (string.IsNullOrEmpty(param))
            {
                return false;
            }

            string[] splitParam = param.Split('/');
            if (splitParam.Length > 0)
            {
                viewId = splitParam[0];
                return true;
            }

            return false;
        }

        /// <summary>
        /// サブIDをパラメータから取得する
        /// </summary>
        /// <param name="param">パラメータ</param>
        /// <param name="id">任意のID</param>
        /// <returns>取得成功可否</returns>
        private static bool TryGetSubId(string param, out string id)
        {
            id = null;

            if (string.IsNullOrEmpty(param))
            {
                return false;
            }

            string[] splitParam = param.Split('/');
            if (splitParam.Length > 1)
            {
                id = splitParam[1];
                return true;
            }

            return false;
        }
        #endregion

        #region イベント
        /// <summary>
        /// Reacts only to the two registration event types listed; other types and a null argument
        /// are ignored.
        /// </summary>
        private void OnRegisterDBSequence(object sender, RegisterDBSequenceEventArgs e)
        {
            if (e == null)
            {
                return;
            }

            switch (e.EventType)
            {
                case RegisterDBSequenceEventType.RegisteringAfterImportEval:
                case RegisterDBSequenceEventType.RegisteringNotInterruptible:
                {
                    // 起動前の段階でハンドリングしていると、エラーとなるため、ハンドリングを後にずらす
                    Action action = () =>
                    {
                        // Teardown may run before the dispatcher gets to this action, so a
                        // released controller means the refresh is skipped.
                        if (this.CalendarController == null)
                        {
                            return;
                        }
                        // The static flag is raised only for the duration of this full refresh, so
                        // code reached from RefreshView can see that it was triggered by a
                        // registration sequence.
                        RegisterDBSequenceEvent = true;
                        this.CalendarController.RefreshView(null, true);
                        RegisterDBSequenceEvent = false;
                    };
                    // Queued at Render priority rather than run in the handler, so the refresh
                    // happens on the UI thread after the handler returns.
                    Application.Current.Dispatcher.BeginInvoke(action, System.Windows.Threading.DispatcherPriority.Render);
                    break;
                }
            }
        }
        #endregion

        #region 機能メニュー干渉パネル
        /// <summary>
        /// Panel choices for RequestInterruptPanel; each maps to a host action name.
        /// </summary>
        public enum InterruptPanelType
        {
            None,
            GrayDarkText,
            GrayLightDarkText,
        }

        /// <summary>
        /// Sends a show or hide request for the interrupt panel through the static
        /// IBaseUnitController and returns whether the status code is a success. None and any
        /// unlisted value ask the host to hide the panel. There is no try block, so exceptions
        /// reach the caller.
        /// </summary>
        public static bool RequestInterruptPanel(InterruptPanelType interruptPanelType)
        {
            var requestParam = new RequestParam();
            switch (interruptPanelType)
            {
                case InterruptPanelType.GrayDarkText:
                    requestParam.ActionName = "ShowGrayDarkTextInterruptPanel";
                    break;
                case InterruptPanelType.GrayLightDarkText:
                    requestParam.ActionName = "ShowGrayLightDarkTextInterruptPanel";
                    break;
                case InterruptPanelType.None:
                default:
                    requestParam.ActionName = "HideInterruptPanel";
                    break;
            }
            uint association = IBaseUnitController.RequestProcess(requestParam);
            return VAResultCode.IsSuccess(association);
        }
        #endregion
    }
}
