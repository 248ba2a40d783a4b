/*
 * Coordinates the calendar add-on's views. One ViewSet is created lazily per ViewType (calendar
 * group, calendar expand, event, event group) and cached in ViewList, and the current one is
 * switched when ChangeView is called with a type and id. View switches, refreshes after file
 * changes, event rename and delete, and drag-and-drop all pass through this class and then fan out
 * to the per-view controllers, the shared CalendarModel built from database image data, the event
 * tree and the detail view. The current view type and the sort, event-bar and date state live in
 * the shared CalendarAddOnMain.CurrentDataModel, so other code reads the same values. Initialize
 * has to run first, because most methods read ViewList, ControlViewController or CurrentView
 * without creating them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using CASPERUtility;
using Selnevel.VeinApp.Common.AddOn;
using Selnevel.VeinApp.Common.CommonClasses;
using Selnevel.VeinApp.Common.Defines;
using Selnevel.VeinApp.Common.Exceptions;
using Selnevel.VeinApp.CommonCustomControl.ViewModel;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.Calendar;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.CalendarGroup;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.Common;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.Common.Constants;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.Common.Helper;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.EventGroup;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.EventGroup.InternalClasses;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.Event;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.Model;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.ViewModel;
using Selnevel.VeinApp.Helper.DBHelper;

namespace Selnevel.VeinApp.FuncUnit.Calendar.Main
{
    /// <summary>
    /// コントローラクラス
    /// </summary>
    public class CalendarController
    {
        #region Workerメソッドへのパラメータのフォーマット
        /// <summary>
        /// WorkerメソッドへのパラメータのフォーマットintEventId
        /// </summary>
        private const string WorkerParamFormatEventId = "EventId";

        /// <summary>
        /// WorkerメソッドへのパラメータのフォーマットFilePathList
        /// </summary>
        private const string WorkerParamFormatFilePathList = "FilePathList";
        #endregion

        #region プロパティ
        /// <summary>
        /// viewModelを取得する
        /// </summary>
        internal CalendarAddOnMainViewViewModel CalendarAddOnMainViewViewModel
        {
            // Holds the main-view model of whichever view set was switched to last. Initialize
            // creates a placeholder only when none exists, the private ChangeView replaces it with
            // the next ViewSet's own model, and Uninitialize sets it to null.
            get;
            private set;
        }

        /// <summary>
        /// 表示するコントロールビューを取得する
        /// </summary>
        public CalendarControlView ControlView { get; private set; }

        /// <summary>
        /// メニュー情報を取得する
        /// </summary>
        public FileMenuViewModel FileMenu { get; private set; }

        /// <summary>
        /// 親ウィンドウ
        /// </summary>
        public Window OwnerWindow { get; private set; }

        /// <summary>
        /// 現在のビュータイプを取得もしくは設定する。
        /// </summary>
        internal ViewType CurrentViewType
        {
            get
            {
                // The value is kept in the shared CurrentDataModel rather than in a field, so it
                // is the same value other parts of the add-on see and Initialize does not reset
                // it; the private ChangeView writes it only after the next view has been prepared.
                return CalendarAddOnMain.CurrentDataModel.CurrentViewType;
            }
            set
            {
                CalendarAddOnMain.CurrentDataModel.CurrentViewType = value;
            }
        }

        /// <summary>
        /// 現在のビュータイプを取得する。
        /// </summary>
        internal ViewMode CurrentViewMode
        {
            get
            {
                // Reports ThumbnailView until a ControlViewController has been assigned;
                // OptionStartUp reads this property to decide whether a detail view must be
                // undone.
                if (ControlViewController != null)
                {
                    return ControlViewController.ViewMode;
                }
                return ViewMode.ThumbnailView;
            }
        }

        /// <summary>
        /// ControlViewControllerを取得もしくは設定する
        /// </summary>
        internal ControlViewController ControlViewController { get; set; }

        /// <summary>
        /// ビューのリストを取得もしくは設定する
        /// </summary>
        private Dictionary<ViewType, ViewSet> ViewList { get; set; }

        /// <summary>
        /// 現在のビューを取得もしくは設定する
        /// </summary>
        private ViewSet CurrentView { get; set; }

        /// <summary>
        /// カレンダーの情報を格納するクラスを設定する。
        /// </summary>
        private CalendarModel Model { get; set; }
        #endregion

        #region 公開メソッド

        #region 初期化
        /// <summary>
        /// 初期化を行う
        /// </summary>
        internal void Initialize()
        {
            // Initialize may run more than once. Each member is created only while it is still
            // null, so repeated calls keep existing views and controllers, but CurrentView is
            // always cleared, which leaves the command methods inert until the next ChangeView
            // selects a view.
            CurrentView = null;

            if (ViewList == null)
            {
                ViewList = new Dictionary<ViewType, ViewSet>();
            }

            if (CalendarAddOnMainViewViewModel == null)
            {
                CalendarAddOnMainViewViewModel = new CalendarAddOnMainViewViewModel();
            }

            if (ControlViewController == null)
            {
                ControlViewController = new ControlViewController();
                ControlViewController.Initialize();
                // The zoom and view-mode commands start empty. The private ChangeView fills them
                // from the chosen view's controller and from a RelayCommand bound to this class,
                // so the control bar has nothing to execute until a view is shown.
                ControlViewController.ZoomCommand = null;
                ControlViewController.ViewModeChangeCommand = null;
            }

            if (ControlView == null)
            {
                ControlView = new CalendarControlView();
                // The control view binds to ControlViewController, so the zoom, view-mode and
                // button state set on that controller is what the control bar displays.
                ControlView.DataContext = ControlViewController;
            }

            if (FileMenu == null)
            {
                FileMenu = new FileMenuViewModel();
                FileMenu.Initialize();
            }
        }
        #endregion

        #region 終了処理
        /// <summary>
        /// 終了処理を行う
        /// </summary>
        internal void Uninitialize()
        {
            // Teardown runs in this order: the menu and the control controller first, then each
            // view set through DestroyView, which also unhooks the event group's EventNameUpdated
            // handler before uninitializing its controller, and the shared CalendarModel last,
            // after the view sets that shared it are destroyed.
            if (FileMenu != null)
            {
                FileMenu.Uninitialize();
            }

            if (ControlViewController != null)
            {
                ControlViewController.Uninitialize();
            }

            if (ViewList != null)
            {
                // 各ViewSetのDestroyを呼び出し、ViewSetを解放する
                DestroyView(ViewType.CalendarGroupView);
                DestroyView(ViewType.CalendarExpandView);
                DestroyView(ViewType.EventView);
                DestroyView(ViewType.EventGroupView);
                // DestroyView has already removed the four known keys; Clear empties the
                // dictionary of anything else it still holds.
                ViewList.Clear();
            }

            if (CalendarAddOnMainViewViewModel != null)
            {
                CalendarAddOnMainViewViewModel = null;
            }

            if (Model != null)
            {
                Model.Uninitialize();
            }
        }
        #endregion

        #region ViewMethod

        #region ビュー判定
        /// <summary>
        /// 作成済みのビュー存在確認を行う
        /// </summary>
        /// <param name="type">ビュータイプ</param>
        /// <returns>作成済みの場合true、未作成の場合false</returns>
        internal bool ExistsView(string type)
        {
            // The string is mapped without a sub-id, so any type other than the calendar and
            // calendar-expand strings resolves to EventGroupView; an EventView entry cannot be
            // checked through this overload.
            ViewType viewType = ToViewType(type);
            return ViewList.ContainsKey(viewType);
        }
        #endregion

        #region ビュー破棄
        /// <summary>
        /// ビューの破棄を行う
        /// </summary>
        /// <param name="type">リソースID</param>
        internal void DestroyView(string type)
        {
            // Uses the same sub-id-less mapping as ExistsView, so a non-calendar type string
            // destroys the event group view, never an event view.
            ViewType viewType = ToViewType(type);
            DestroyView(viewType);
        }
        #endregion

        #region ビューの変更
        /// <summary>
        /// ビューの切り替えを行う
        /// </summary>
        /// <param name="owner">親ウィンドウ</param>
        /// <param name="id">リソースID</param>
        /// <param name="type">タイプ</param>
        /// <returns>0x4001 正常終了</returns>
        /// <returns>新規ビューを作成しました。</returns>
        internal uint ChangeView(Window owner, string type, string id)
        {
            // The owner window is remembered even when an existing view is reused; it is passed to
            // CreateView whenever a view set has to be built.
            OwnerWindow = owner;

            uint result;

            // 切り替え先ビュータイプ取得
            ViewType viewType = ToViewType(type, id);
            // CurrentViewTypeEx records the requested type before anything is created or switched,
            // while CurrentViewType changes only inside the private ChangeView.
            CalendarAddOnMain.CurrentDataModel.CurrentViewTypeEx = viewType;

            ViewSet tmpViewSet = null;
            // Each ViewType is cached once in ViewList. A later request for the same type reuses
            // that view set and only calls UpdateView with the new id, so event views with
            // different ids share one entry.
            if (ViewList.TryGetValue(viewType, out tmpViewSet))
            {
                // After this call CurrentViewType already equals viewType, while
                // CurrentCalendarViewType still holds the type shown before the switch until it is
                // reassigned below. Because && binds tighter than ||, the condition reads: the
                // previous view was EventView or EventGroupView and the new view is neither.
                // Leaving an event view for the calendar group view, for example, triggers
                // RebuildView(false) and RestoreDisp.
                ChangeView(viewType, tmpViewSet, id);
                // イベントビューからカレンダービューに切り替わるとき
                // もしくは、イベントグループビューからカレンダービューに切り替わるとき
                // 画像情報を再度設定する
                if (CalendarAddOnMain.CurrentDataModel.CurrentCalendarViewType == ViewType.EventView
                    && CurrentViewType != ViewType.EventView
                    && CurrentViewType != ViewType.EventGroupView
                    || CalendarAddOnMain.CurrentDataModel.CurrentCalendarViewType == ViewType.EventGroupView
                    && CurrentViewType != ViewType.EventView
                    && CurrentViewType != ViewType.EventGroupView)
                {
                    // 新規作成の時はInit()が呼ばれるので、↓のメソッド内にこの処理を作らない
                    RebuildView(false);
                    // RebuildView(false) reassigns the existing Model to the calendar view models
                    // and refreshes the event views without building a new calendar model;
                    // RestoreDisp then reapplies the reused view's display state.
                    tmpViewSet.Controller.RestoreDisp();
                }
                else if (CurrentViewType == ViewType.EventGroupView)
                {
                    // The first branch excludes EventGroupView as the new type, so reusing the
                    // event group view always lands here and refreshes it, whatever view was shown
                    // before.
                    EventGroupViewController viewController = tmpViewSet.Controller as EventGroupViewController;
                    if (viewController != null)
                    {
                        viewController.RefreshView();
                    }
                }
                // The previous type is overwritten only now, so the comparison above and
                // SetSettingData inside the private ChangeView both still saw the type of the view
                // being left.
                CalendarAddOnMain.CurrentDataModel.CurrentCalendarViewType = CurrentViewType;

                // 0x40011004 正常終了 ビューを変更しました。
                result = VAResultCode.Success(VAResultCode.Module.ExpandCalendar, VAResultCode.Result.ChangedView);
            }
            else
            {
                // A new view set is built, switched to and restored before it is stored, so if any
                // of those steps throws, no entry for this type is added to ViewList.
                tmpViewSet = CreateView(viewType, owner, id);
                ChangeView(viewType, tmpViewSet, id);
                tmpViewSet.Controller.RestoreDisp();
                CalendarAddOnMain.CurrentDataModel.CurrentCalendarViewType = CurrentViewType;
                ViewList.Add(viewType, tmpViewSet);

                // 0x40011000 正常終了 新規ビューを作成しました。
                result = VAResultCode.Success(VAResultCode.Module.ExpandCalendar, VAResultCode.Result.CreatedView);
            }

            // 表示するビューに応じて割り込みパネルを切り替える
            switch (viewType)
            {
                case ViewType.CalendarExpandView:
                    // When the calendar expand view is shown, its controller is put into
                    // LockViewSequence mode. A gray interrupt panel is requested only when that
                    // controller has no day view models; when there are days to show, or when the
                    // cast fails, the panel is removed.
                    CalendarExpandViewController expandViewController = tmpViewSet.Controller as CalendarExpandViewController;
                    if (expandViewController != null)
                    {
                        expandViewController.LockViewSequence = true;
                    }

                    if (expandViewController != null && expandViewController.DayViewModelList.Count <= 0)
                    {
                        CalendarAddOnMain.RequestInterruptPanel(CalendarAddOnMain.InterruptPanelType.GrayLightDarkText);
                    }
                    else
                    {
                        CalendarAddOnMain.RequestInterruptPanel(CalendarAddOnMain.InterruptPanelType.None);
                    }
                    break;
                case ViewType.CalendarGroupView:
                    // Showing the calendar group view resets its list box's internal values and
                    // always clears the interrupt panel; event and event group views leave the
                    // panel as it was.
                    CalendarGroupViewModel groupViewModel = tmpViewSet.Controller as CalendarGroupViewModel;
                    if (groupViewModel != null)
                    {
                        groupViewModel.ResetListBoxGroupViewerInternalValue();
                    }
                    CalendarAddOnMain.RequestInterruptPanel(CalendarAddOnMain.InterruptPanelType.None);
                    break;
            }

            return result;
        }

        /// <summary>
        /// 表示モデルを再構築する。
        /// </summary>
        /// <param name="isRebuildModel">navigatorモデルの再構築を行うか</param>
        internal void RebuildView(bool isRebuildModel)
        {
            // With isRebuildModel true the calendar model is first rebuilt from the database. In
            // both cases the calendar group and expand view models are then pointed at the current
            // Model and their jump targets are revised, while event and event group views refresh
            // from their own data.
            if (isRebuildModel)
            {
                // ビューモデルの更新
                CreateCalendarModel();
            }

            ViewSet tmpViewSet = null;
            if (ViewList.TryGetValue(ViewType.CalendarGroupView, out tmpViewSet))
            {
                // The Model is assigned before ReviseJumpTargetValue, so the jump target is
                // revised against the model just assigned.
                CalendarViewModelBase tmpViewModel = tmpViewSet.Controller as CalendarViewModelBase;
                tmpViewModel.Model = Model;
                tmpViewModel.ReviseJumpTargetValue();
            }

            if (ViewList.TryGetValue(ViewType.CalendarExpandView, out tmpViewSet))
            {
                CalendarViewModelBase tmpViewModel = tmpViewSet.Controller as CalendarViewModelBase;
                tmpViewModel.Model = Model;
                CalendarExpandViewController tmpCalendarExpandViewController = tmpViewModel as CalendarExpandViewController;
                if (tmpCalendarExpandViewController != null)
                {
                    // As in the public ChangeView, the expand view is locked to its view sequence
                    // before its jump target is revised.
                    tmpCalendarExpandViewController.LockViewSequence = true;
                }

                tmpViewModel.ReviseJumpTargetValue();
            }
            if (ViewList.TryGetValue(ViewType.EventView, out tmpViewSet))
            {
                // Event views hold the EventMasterData loaded in CreateEventView instead of the
                // calendar Model, so they are refreshed rather than reassigned.
                EventViewController tmpEventViewController = tmpViewSet.Controller as EventViewController;
                tmpEventViewController.RefreshView();
            }

            if (ViewList.TryGetValue(ViewType.EventGroupView, out tmpViewSet))
            {
                EventGroupViewController tmpEventGroupViewController = tmpViewSet.Controller as EventGroupViewController;
                if (tmpEventGroupViewController != null)
                {
                    tmpEventGroupViewController.RefreshView();
                }
            }
        }
        #endregion

        #region ビューのリフレッシュ
        /// <summary>
        /// ファイル追加によるビューのリフレッシュを行う。
        /// </summary>
        /// <param name="updatedCasperObjects">更新情報</param>
        internal void RefreshViewByFileAdded(UpdatedCasperObjects updatedCasperObjects)
        {
        }

        /// <summary>
        /// ファイル削除によるビューのリフレッシュを行う。
        /// </summary>
        /// <param name="updatedCasperObjects">更新情報</param>
        internal void RefreshViewByFileRemoved(UpdatedCasperObjects updatedCasperObjects)
        {
            // Returns without doing anything for a null update set or one with no removed files.
            // Otherwise the views are rebuilt first, and then primary images are recomputed for
            // the events that lost files.
            if (updatedCasperObjects == null)
            {
                return;
            }

            if (updatedCasperObjects.RemovedFileObjects.Count <= 0)
            {
                return;
            }

            RefreshViewCore();

            bool isNeedUpdateEventTree = false;
            List<EventMasterObject> updatedEventMasters = new List<EventMasterObject>();
            FaceObject[] addedFaceObjects = null;
            FaceObject[] removedFaceObjects = null;
            EventMasterObject[] addedEventMasterObjects = null;
            EventMasterObject[] removedEventMasterObjects = null;
            // For each removed file, QueryChangedRelativeObjects fills the four arrays through
            // ref, and only the removed event masters are used. updatedEventMasters stops one
            // EventMasterObject from being updated twice: if two removed files both return the
            // same object, UpdateEventPrimaryImage runs for it once, and the tree is rebuilt once
            // at the end if any call reported a change.
            foreach (FileObject fileObject in updatedCasperObjects.RemovedFileObjects)
            {
                updatedCasperObjects.QueryChangedRelativeObjects(
                    fileObject,
                    ref addedFaceObjects,
                    ref removedFaceObjects,
                    ref addedEventMasterObjects,
                    ref removedEventMasterObjects);
                foreach (EventMasterObject eventMasterObject in removedEventMasterObjects)
                {
                    if (!updatedEventMasters.Contains(eventMasterObject))
                    {
                        // 代表画像を更新する
                        isNeedUpdateEventTree |= EventDBHelper.UpdateEventPrimaryImage(eventMasterObject.EventMasterId);
                        updatedEventMasters.Add(eventMasterObject);
                    }
                }
            }

            if (isNeedUpdateEventTree)
            {
                TreeNodeManager.UpdateEventTree();
            }

            // The detail view is refreshed last, after the model and selections have been rebuilt,
            // and RefreshDetailView closes it when no image paths remain.
            if (CalendarAddOnMain.DetailViewManager.IsDetailView)
            {
                RefreshDetailView();
            }
        }

        /// <summary>
        /// ファイル更新によるビューのリフレッシュを行う。
        /// </summary>
        /// <param name="updatedCasperObjects">更新情報</param>
        internal void RefreshViewByFileUpdated(UpdatedCasperObjects updatedCasperObjects)
        {
            // Unlike file removal, an update does not rebuild the calendar model. The matching
            // ImageData objects in the calendar Model and in the event view's data are updated in
            // place from each FileObject, and then the expand and event views are re-sorted with
            // their stored settings.
            if (updatedCasperObjects == null)
            {
                return;
            }

            if (updatedCasperObjects.UpdatedFileObjects.Count <= 0)
            {
                return;
            }

            // 変更前の状態を保存する
            SaveSelection();

            // The event view's EventMasterData is looked up once before the loop; when no event
            // view is cached, only the calendar model is updated.
            ViewSet viewSet = null;
            EventMasterData eventMasterData = null;
            if (ViewList.TryGetValue(ViewType.EventView, out viewSet))
            {
                EventViewController eventViewController = viewSet.Controller as EventViewController;
                if (eventViewController != null)
                {
                    eventMasterData = eventViewController.EventMasterModel;
                }
            }

            bool isPathChanged = false;
            string[] changedFileProperties = null;
            string[] changedImageProperties = null;
            string[] changedUserProperties = null;
            foreach (FileObject fileObject in updatedCasperObjects.UpdatedFileObjects)
            {
                if (Model != null)
                {
                    // GetsImageData gives null for a file the model does not hold, so that file's
                    // properties are not copied there.
                    ImageData imageData = Model.GetsImageData(fileObject.FileId);
                    if (imageData != null)
                    {
                        imageData.SetProperties(fileObject);
                    }
                }

                if (eventMasterData != null)
                {
                    ImageData eventImageData = eventMasterData.GetsImageData(fileObject.FileId);
                    if (eventImageData != null)
                    {
                        eventImageData.SetProperties(fileObject);
                    }
                }

                updatedCasperObjects.QueryChangedProperties(
                    fileObject,
                    ref changedFileProperties,
                    ref changedImageProperties,
                    ref changedUserProperties);
                // A file counts as path-changed when its changed file properties include FileName
                // or FolderPath; the flag is OR-ed across all updated files.
                bool isChanged = Array.Exists<string>(changedFileProperties, item =>
                    {
                        bool result = false;
                        result |= item == "FileName";
                        result |= item == "FolderPath";
                        return result;
                    });
                isPathChanged |= isChanged;
            }

            // 並べ替えを実行
            SortForRefreshView();

            // 選択状態を復元
            RestoreSelection();

            // 情報表示欄の更新
            UpdateInformationView();

            if (CalendarAddOnMain.DetailViewManager.IsDetailView)
            {
                RefreshDetailView();
            }
        }

        /// <summary>
        /// ビューのリフレッシュを行う。
        /// </summary>
        /// <param name="updatedCasperObjects">更新情報</param>
        /// <param name="force">強制的にリフレッシュする場合true</param>
        internal void RefreshView(UpdatedCasperObjects updatedCasperObjects, bool force = false)
        {
            // Unless force is true, the refresh goes ahead only when at least one updated file
            // selected by CasperHelper.GetCalendarFileObjects has any changed file, image or user
            // property; the scan stops at the first such file.
            if (!force)
            {
                if (updatedCasperObjects == null)
                {
                    return;
                }

                FileObject[] calendarFileObjects = CasperHelper.GetCalendarFileObjects(updatedCasperObjects.UpdatedFileObjects);
                if (calendarFileObjects.Length <= 0)
                {
                    return;
                }

                bool isChanged = false;
                string[] changedFileProperties = null;
                string[] changedImageProperties = null;
                string[] changedUserProperties = null;
                foreach (FileObject fileObject in calendarFileObjects)
                {
                    updatedCasperObjects.QueryChangedProperties(
                        fileObject,
                        ref changedFileProperties,
                        ref changedImageProperties,
                        ref changedUserProperties);
                    if (changedFileProperties.Length > 0
                        || changedImageProperties.Length > 0
                        || changedUserProperties.Length > 0)
                    {
                        isChanged = true;
                        break;
                    }
                }

                if (!isChanged)
                {
                    return;
                }
            }

            // Past the filter, the full rebuild runs first and then event primary images are
            // recomputed. If UpdateEventPrimaryImages reports no change, SyncEventTree still
            // rebuilds the tree when no event masters exist at all.
            RefreshViewCore();

            bool isUpdated = EventDBHelper.UpdateEventPrimaryImages();
            if (isUpdated)
            {
                TreeNodeManager.UpdateEventTree();
            }
            else
            {
                SyncEventTree();
            }

            if (CalendarAddOnMain.DetailViewManager.IsDetailView)
            {
                RefreshDetailView();
            }
        }

        /// <summary>
        /// ユーザー操作によるビューのリフレッシュ
        /// 前の状態を復元する役割をもつ。
        /// ビューのモード違いによる復元状態の違いを吸収して
        /// 再構築を行う為の処理。
        /// </summary>
        private void RefreshViewCore()
        {
            // 変更前の状態を保存する
            SaveSelection();

            // 変更前の状態に合った日時を取得する
            Nullable<DateTime> currentDate = GetCurrentDate();

            // ビューモデルを再構築
            RebuildView(true);

            // 並べ替えを実行
            SortForRefreshView();

            // 現在の日時に戻す
            if (currentDate.HasValue)
            {
                // currentDate was read before RebuildView replaced the model, and the jump runs
                // after sorting, so the view returns to the date it showed before the refresh.
                // When no calendar view is current, GetCurrentDate gives null and no jump happens.
                JumpView(currentDate.Value);
            }

            // 選択状態を復元
            RestoreSelection();

            // 情報表示欄の更新
            UpdateInformationView();
            // Pushes the control bar's ZoomRatio back through each cached view set's zoom command,
            // so all views end the refresh at the same zoom.
            RestoreZoomRatio();
        }

        /// <summary>
        /// イベントが存在しない場合にイベントツリーを更新する。
        /// </summary>
        private void SyncEventTree()
        {
            // A null result leaves the tree untouched. An empty array means no event masters
            // exist, and only in that case is the tree rebuilt.
            EventMasterObject[] eventMasterObjects = CasperHelper.GetEventMasterObjects();
            if (eventMasterObjects == null)
            {
                return;
            }

            if (eventMasterObjects.Length <= 0)
            {
                TreeNodeManager.UpdateEventTree();
            }
        }

        /// <summary>
        /// 現在表示している日付を取得する。
        /// </summary>
        /// <returns>現在表示している日付。取得できない場合はnull</returns>
        private Nullable<DateTime> GetCurrentDate()
        {
            // Only the calendar group and expand views supply a date; an event view, or no current
            // view, gives null, which makes RefreshViewCore skip its JumpView.
            if (CurrentView == null)
            {
                return null;
            }

            if (CurrentViewType == ViewType.CalendarGroupView || CurrentViewType == ViewType.CalendarExpandView)
            {
                CalendarViewModelBase viewModel = CurrentView.Controller as CalendarViewModelBase;
                if (viewModel != null)
                {
                    return viewModel.GetCurrentDate();
                }
            }

            return null;
        }

        /// <summary>
        /// リフレッシュ時の並べ替えを実行する。
        /// </summary>
        private void SortForRefreshView()
        {
            // Only the calendar expand view and the event view are re-sorted, each by its own
            // stored settings (CalendarSettings and EventSettings); the calendar group and event
            // group views are not sorted here.
            ViewSet viewSet = null;
            if (ViewList.TryGetValue(ViewType.CalendarExpandView, out viewSet) && viewSet.Controller != null)
            {
                viewSet.Controller.ExecuteSort(
                    CalendarAddOnMain.Settings.CalendarSettings.SortType,
                    CalendarAddOnMain.Settings.CalendarSettings.SortOrder);
            }

            if (ViewList.TryGetValue(ViewType.EventView, out viewSet) && viewSet.Controller != null)
            {
                viewSet.Controller.ExecuteSort(
                    CalendarAddOnMain.Settings.EventSettings.SortType,
                    CalendarAddOnMain.Settings.EventSettings.SortOrder);
            }
        }

        /// <summary>
        /// 指定した日付にジャンプする。
        /// </summary>
        /// <param name="date">日付</param>
        private void JumpView(DateTime date)
        {
            // Mirrors GetCurrentDate: the jump is forwarded only when a calendar group or expand
            // view is current.
            if (CurrentView == null)
            {
                return;
            }

            if (CurrentViewType == ViewType.CalendarExpandView || CurrentViewType == ViewType.CalendarGroupView)
            {
                CalendarViewModelBase viewModel = CurrentView.Controller as CalendarViewModelBase;
                if (viewModel != null)
                {
                    viewModel.JumpView(date);
                }
            }
        }

        /// <summary>
        /// 全ビューの選択状態を保存する。
        /// </summary>
        private void SaveSelection()
        {
            // Selection is saved on every cached view, not only the current one, because
            // RebuildView touches all of them; view sets without a controller are skipped.
            foreach (ViewSet viewSet in ViewList.Values)
            {
                if (viewSet.Controller != null)
                {
                    viewSet.Controller.SaveSelection();
                }
            }
        }

        /// <summary>
        /// 全ビューの選択状態を復元する。
        /// </summary>
        private void RestoreSelection()
        {
            // Counterpart of SaveSelection over the same cached views; callers run it after
            // RebuildView and SortForRefreshView.
            foreach (ViewSet viewSet in ViewList.Values)
            {
                if (viewSet.Controller != null)
                {
                    viewSet.Controller.RestoreSelection();
                }
            }
        }

        /// <summary>
        /// 全ビューのズーム倍率を復元する。
        /// </summary>
        private void RestoreZoomRatio()
        {
            // Each cached view whose controller has a zoom command receives the control bar's
            // current ZoomRatio.
            foreach (ViewSet viewSet in ViewList.Values)
            {
                ICommand zoomCommand = viewSet.Controller.ZoomCommand;
                if (zoomCommand != null)
                {
                    zoomCommand.Execute(ControlViewController.ZoomRatio);
                }
            }
        }

        /// <summary>
        /// 詳細ビューを更新する。
        /// </summary>
        private void RefreshDetailView()
        {
            // Acts only while a detail view is open and the detail view manager has a controller.
            // SetSelectImage is called on that controller first; if CurrentDataModel.ImagePathList
            // is empty afterwards, the detail view is undone instead of refreshed.
            if (!CalendarAddOnMain.DetailViewManager.IsDetailView)
            {
                return;
            }

            if (CalendarAddOnMain.DetailViewManager.CurrentViewController == null)
            {
                return;
            }

            CalendarAddOnMain.DetailViewManager.CurrentViewController.SetSelectImage();
            if (CalendarAddOnMain.CurrentDataModel.ImagePathList.Count <= 0)
            {
                // 表示する画像がなくなった場合は詳細ビューを終了する
                CalendarAddOnMain.DetailViewManager.UndoDetailView();
                // If the detail view is closed from an event view and no event masters exist any
                // more, the view is switched to the calendar group view through ChangeCalendarView
                // and the base unit.
                if (CurrentViewType == ViewType.EventView)
                {
                    EventMasterObject[] eventMasterObjects = CasperHelper.GetEventMasterObjects();
                    if (eventMasterObjects.Length <= 0)
                    {
                        ChangeCalendarView(ViewType.CalendarGroupView, "");
                    }
                }
            }
            else
            {
                CalendarAddOnMain.DetailViewManager.RefreshDetailView();
            }
        }
        #endregion

        #region 設定
        /// <summary>
        /// 現在の表示状態を設定データに格納する。
        /// </summary>
        internal void SetSettingData()
        {
            // Only calendar-type state is persisted. The method returns while the last calendar
            // view type is an event or event group view, and a detail view is stored as the
            // calendar expand view.
            if (CalendarAddOnMain.CurrentDataModel.CurrentCalendarViewType == ViewType.EventView
                || CalendarAddOnMain.CurrentDataModel.CurrentCalendarViewType == ViewType.EventGroupView)
            {
                return;
            }

            if (CalendarAddOnMain.CurrentDataModel.CurrentCalendarViewType == ViewType.DetailView)
            {
                CalendarAddOnMain.Settings.CalendarSettings.CalendarViewType = ViewType.CalendarExpandView;
            }
            else
            {
                CalendarAddOnMain.Settings.CalendarSettings.CalendarViewType = CalendarAddOnMain.CurrentDataModel.CurrentCalendarViewType;
            }

            // The date, year-month, event bar and sort values are copied from CurrentDataModel;
            // ExecuteSort and ExecuteShowEvent are the methods here that write the sort and event
            // bar values there.
            CalendarAddOnMain.Settings.CalendarSettings.JumpControlViewDate = CalendarAddOnMain.CurrentDataModel.CurrentJumpControlViewDate;
            CalendarAddOnMain.Settings.CalendarSettings.ViewYearMonth = CalendarAddOnMain.CurrentDataModel.CurrentViewYearMonth;
            CalendarAddOnMain.Settings.CalendarSettings.ViewDate = CalendarAddOnMain.CurrentDataModel.CurrentViewDate;
            CalendarAddOnMain.Settings.CalendarSettings.EventBarVisibility = CalendarAddOnMain.CurrentDataModel.CurrentEventBarVisibility;
            CalendarAddOnMain.Settings.CalendarSettings.SortType = CalendarAddOnMain.CurrentDataModel.CurrentSortType;
            CalendarAddOnMain.Settings.CalendarSettings.SortOrder = CalendarAddOnMain.CurrentDataModel.CurrentSortOrder;
        }
        #endregion

        #region カレンダービュー切り替え
        /// <summary>
        /// 指定したビュータイプへ切り替える。
        /// </summary>
        /// <param name="type">ビュータイプ</param>
        /// <param name="id">ID</param>
        internal void ChangeCalendarView(ViewType type, string id = "")
        {
            // Switching to the view type that is already current does nothing. The target type is
            // turned into the tree's node-type string, and ViewType values other than the four
            // view kinds, such as DetailView, are ignored.
            if (CurrentViewType == type)
            {
                return;
            }

            string nodeType = null;
            if (type == ViewType.CalendarGroupView)
            {
                nodeType = CommonDefine.AddOnThumbnailGroupViewTypeCalendar;
            }
            else if (type == ViewType.CalendarExpandView)
            {
                nodeType = CommonDefine.AddOnThumbnailGroupViewTypeCalendarExpand;
            }
            else if (type == ViewType.EventView)
            {
                nodeType = CommonDefine.AddOnThumbnailGroupViewTypeEvent;
            }
            else if (type == ViewType.EventGroupView)
            {
                nodeType = CommonDefine.AddOnThumbnailGroupViewTypeEventGroup;
            }
            else
            {
                return;
            }

            // IsOwnCreateView marks the switch as started by this controller while the base unit
            // displays the view and the tree node changes; the finally block clears it even when
            // DisplayView or ChangeCurrentNode throws.
            CalendarAddOnMain.CurrentDataModel.IsOwnCreateView = true;
            try
            {
                // The node id combines the node type with id, which CreateEventView parses as an
                // event master id and which is empty for the other views; the view is displayed
                // before the tree's current node is moved.
                string nodeId = TreeNodeManager.CombineNodeId(nodeType, id);
                DisplayView(nodeId);
                TreeNodeManager.ChangeCurrentNode(nodeType, id);
            }
            finally
            {
                CalendarAddOnMain.CurrentDataModel.IsOwnCreateView = false;
            }
        }

        /// <summary>
        /// ビューモードを変更する。
        /// </summary>
        /// <param name="mode">ビューモード</param>
        internal void ChangeViewMode(ViewMode mode)
        {
            // Forwards the mode to ControlViewController, which is also the source that
            // CurrentViewMode reads back.
            ControlViewController.ViewMode = mode;
        }
        #endregion

        #region Event

        #region Eventの変更
        /// <summary>
        /// EventMasterの名前を変更できるか判定する。
        /// </summary>
        /// <param name="eventMasterId">EventMasterId</param>
        /// <returns>変更可能な場合true</returns>
        internal bool CanRenameEvent(int eventMasterId)
        {
            // Renaming and deleting are both allowed exactly when EventDBHelper reports that the
            // event master exists.
            return ExistsEventMaster(eventMasterId);
        }

        /// <summary>
        /// EventMasterの名前を設定する。
        /// </summary>
        /// <param name="eventMasterId">EventMasterId</param>
        /// <param name="newName">新規名</param>
        /// <returns>メソッドの結果。</returns>
        internal bool RenameEvent(int eventMasterId, string newName)
        {
            // Returns false, without touching any view, when the event master is missing or the
            // database update fails. On success the calendar group's event bar, the event group
            // thumbnail (only while that view is current) and the information panel are updated.
            EventMasterData data = EventDBHelper.GetEventMaster(eventMasterId);

            if (data != null)
            {
                data.Name = newName;
                bool result = EventDBHelper.UpdateEventMaster(data);
                if (result)
                {
                    ViewSet viewSet = null;
                    if (this.ViewList.TryGetValue(ViewType.CalendarGroupView, out viewSet))
                    {
                        CalendarGroupViewModel groupViewModel = viewSet.Controller as CalendarGroupViewModel;
                        groupViewModel.UpdateEventBar(eventMasterId);
                    }

                    this.UpdateEventGroupView(data);
                    UpdateInformationView();
                    return true;
                }
            }
            return false;
        }
        #endregion

        #region Eventを削除
        /// <summary>
        /// EventMasterを削除できるか判定する。
        /// </summary>
        /// <param name="eventMasterId">EventMasterId</param>
        /// <returns>削除可能な場合true</returns>
        internal bool CanDeleteEventMaster(int eventMasterId)
        {
            return ExistsEventMaster(eventMasterId);
        }

        /// <summary>
        /// EventMasterに設定されている名前を削除する。
        /// </summary>
        /// <param name="eventMasterId">EventMasterId</param>
        /// <returns>メソッドの結果。</returns>
        internal bool DeleteEventMaster(int eventMasterId)
        {
            // After a successful delete, the calendar group's event bar for that id is updated,
            // the thumbnail is removed from the event group view only while that view is current,
            // and the event tree is always rebuilt; a failed delete changes nothing and returns
            // false.
            bool isSeccess = EventDBHelper.DeleteEventMaster(eventMasterId);

            if (isSeccess)
            {
                ViewSet viewSet = null;
                if (this.ViewList.TryGetValue(ViewType.CalendarGroupView, out viewSet))
                {
                    CalendarGroupViewModel calendarGroupViewModel = viewSet.Controller as CalendarGroupViewModel;
                    calendarGroupViewModel.UpdateEventBar(eventMasterId);
                }

                if (this.ViewList.TryGetValue(ViewType.EventGroupView, out viewSet))
                {
                    if (CurrentViewType == ViewType.EventGroupView)
                    {
                        EventGroupViewController viewController = viewSet.Controller as EventGroupViewController;
                        if (viewController != null)
                        {
                            viewController.RemoveThumbnail(eventMasterId);
                        }
                    }
                }

                TreeNodeManager.UpdateEventTree();
                return true;
            }
            return false;
        }
        #endregion

        #endregion

        #region 情報表示欄
        /// <summary>
        /// 情報表示欄を更新する。
        /// </summary>
        internal void UpdateInformationView()
        {
            // Forwards to the current view's controller; does nothing before any view has been
            // switched to, or after the current view's controller was destroyed.
            if (CurrentView == null)
            {
                return;
            }

            ViewControllerBase viewController = CurrentView.Controller;
            if (viewController == null)
            {
                return;
            }

            viewController.UpdateInformationView();
        }
        #endregion

        #endregion

        #region ウィンドウオプション
        /// <summary>
        /// オプションスタートアップを実行する。
        /// </summary>
        internal void OptionStartUp()
        {
            // IsOwnCreateView stays true for the whole method and is reset at its end.
            // isCalendarCreated records whether the expand view existed on entry, before the
            // branches below request other views.
            CalendarAddOnMain.CurrentDataModel.IsOwnCreateView = true;
            ViewSet createdCalendarExpandViewSet = null;
            bool isCalendarCreated = ViewList.TryGetValue(ViewType.CalendarExpandView, out createdCalendarExpandViewSet);

            // When the expand view does not exist yet and a boot mode is set,
            // IsOptionStartUpAfterExpandViewLoaded is set to true; in that case the final block,
            // which needs an existing expand controller, is skipped.
            if (!isCalendarCreated && !string.IsNullOrEmpty(CalendarAddOnMain.CurrentDataModel.BootMode))
            {
                CalendarAddOnMain.CurrentDataModel.IsOptionStartUpAfterExpandViewLoaded = true;
            }

            // From the calendar group view, the expand view is requested from the base unit when
            // the group view set is cached; otherwise only the tree node is moved to the calendar
            // node. From an event or event group view, the tree node is moved to the calendar
            // node, and in detail mode the detail view is undone.
            if (CurrentViewType == ViewType.CalendarGroupView)
            {
                ViewSet calendarGroupViewSet = null;
                bool isCalendarGroupCreated = ViewList.TryGetValue(ViewType.CalendarGroupView, out calendarGroupViewSet);
                if (isCalendarGroupCreated)
                {
                    // 新規ビューを作成。ヒストリ登録される。
                    string nodeId = TreeNodeManager.CombineNodeId(CommonDefine.AddOnThumbnailGroupViewTypeCalendarExpand);
                    DisplayView(nodeId);
                }
                else
                {
                    TreeNodeManager.ChangeCurrentNode(CommonDefine.AddOnThumbnailGroupViewTypeCalendar);
                }
            }
            else if (CurrentViewType == ViewType.EventView)
            {
                // 現状のビューのタイプが、イベントビュー表示の場合
                // 遷移先カレンダー（ノード指定はなし）。
                TreeNodeManager.ChangeCurrentNode(CommonDefine.AddOnThumbnailGroupViewTypeCalendar);
            }
            else if (CurrentViewType == ViewType.EventGroupView)
            {
                // 現状のビューのタイプが、イベントグループビュー表示の場合
                TreeNodeManager.ChangeCurrentNode(CommonDefine.AddOnThumbnailGroupViewTypeCalendar);
            }
            else if (CurrentViewMode == ViewMode.DetailView)
            {
                CalendarAddOnMain.DetailViewManager.UndoDetailView();
            }

            // Only an expand view that already existed on entry gets RestoreDisp followed by its
            // own OptionStartUp.
            if (isCalendarCreated)
            {
                CalendarExpandViewController tmpCalendarExpandViewController =
                    createdCalendarExpandViewSet.Controller as CalendarExpandViewController;

                if (tmpCalendarExpandViewController != null)
                {
                    tmpCalendarExpandViewController.RestoreDisp();
                    tmpCalendarExpandViewController.OptionStartUp();
                }
            }

            CalendarAddOnMain.CurrentDataModel.IsOwnCreateView = false;
        }
        #endregion

        #region イベントグループビュー
        /// <summary>
        /// イベントグループビューを更新する。
        /// </summary>
        /// <param name="data">EventMasterData</param>
        internal void UpdateEventGroupView(EventMasterData data)
        {
            // Event group thumbnails are updated only while that view is current; a cached but
            // hidden event group view is refreshed by the public ChangeView the next time it is
            // shown.
            ViewSet viewSet = null;
            if (this.ViewList.TryGetValue(ViewType.EventGroupView, out viewSet)
                && CurrentViewType == ViewType.EventGroupView)
            {
                EventGroupViewController viewController = viewSet.Controller as EventGroupViewController;
                if (viewController != null)
                {
                    viewController.UpdateThumbnail(data);
                }
            }
        }
        #endregion

        #endregion

        #region 内部メソッド

        #region ビューの切り替え
        /// <summary>
        /// 指定したビューに切り替える。
        /// </summary>
        /// <param name="nextViewType">切り替え先ビュータイプ</param>
        /// <param name="nextViewSet">切り替え先ビュー</param>
        /// <param name="nextId">切り替え先ID</param>
        private void ChangeView(ViewType nextViewType, ViewSet nextViewSet, string nextId)
        {
            // UpdateView(nextId) runs first, then the next set's main view model is published. The
            // control bar's capabilities and zoom command are copied from the next controller, and
            // the view-mode command is rebuilt as a RelayCommand bound to this class's
            // ExecuteViewModeChange and CanExecuteViewModeChange.
            nextViewSet.Controller.UpdateView(nextId);
            CalendarAddOnMainViewViewModel = nextViewSet.CalendarAddOnMainViewViewModel;

            ControlViewController.CanViewModeChange = nextViewSet.Controller.CanViewModeChange;
            ControlViewController.ViewModeChangeCommand = new RelayCommand(
                new Action<object>(ExecuteViewModeChange),
                new Predicate<object>(CanExecuteViewModeChange));
            ControlViewController.CanZoom = nextViewSet.Controller.CanZoom;
            ControlViewController.ZoomCommand = nextViewSet.Controller.ZoomCommand;

            // The information panel is cleared and the thumbnail mode button disabled before the
            // switch; the end of this method sets information again for the group and expand
            // views.
            DisplayFileInfoHelper.SetInformationData(null);
            ControlViewController.ThumbnailViewModeButtonIsEnabled = false;

            CalendarGroupViewModel groupViewModel = nextViewSet.Controller as CalendarGroupViewModel;
            CalendarExpandViewController expandViewController = nextViewSet.Controller as CalendarExpandViewController;

            // 拡大表示からカレンダー表示に戻る場合は表示中の日付にフォーカスする
            if (CurrentViewType == ViewType.CalendarExpandView
                && nextViewType == ViewType.CalendarGroupView
                && groupViewModel != null)
            {
                // At this point CurrentViewType still names the view being left, so the condition
                // above detects a return from the expand view to the group view and focuses the
                // group view on CalendarDispDate.
                groupViewModel.DefaultFocusDay = CalendarAddOnMain.CurrentDataModel.CalendarDispDate;
            }

            // The shared ZoomRatio is applied to the next view, so the zoom level carries over
            // between views that expose a zoom command.
            if (nextViewSet.Controller.ZoomCommand != null)
            {
                nextViewSet.Controller.ZoomCommand.Execute(ControlViewController.ZoomRatio);
            }

            nextViewSet.Controller.SetDefaultDisp();

            // Entering an event or event group view from a different view type saves the calendar
            // state first. SetSettingData still sees the calendar view type being left, because
            // the public ChangeView reassigns CurrentCalendarViewType only after this method
            // returns. On the first switch, while CurrentView is null, nothing is saved.
            if (nextViewType == ViewType.EventView && CurrentView != null && CurrentViewType != ViewType.EventView)
            {
                SetSettingData();
            }

            if (nextViewType == ViewType.EventGroupView && CurrentView != null && CurrentViewType != ViewType.EventGroupView)
            {
                SetSettingData();
            }

            // From here the switch is committed: the type, the view set and the detail view
            // manager's controller all point at the next view, and only after that is the
            // information panel filled from it.
            CurrentViewType = nextViewType;
            CurrentView = nextViewSet;
            CalendarAddOnMain.DetailViewManager.CurrentViewController = nextViewSet.Controller;

            // The group view refreshes information only when at least one day is selected
            // (GetSelectedDaysCount(false) > 0). The expand view shows the file of its current
            // thumbnail, or clears the panel when it has none, and event views keep the panel
            // cleared above.
            if (groupViewModel != null)
            {
                if (groupViewModel.GetSelectedDaysCount(false) > 0)
                {
                    groupViewModel.UpdateInformationData();
                }
            }
            else if (expandViewController != null)
            {
                ThumbnailViewItemViewModel currentThumbnail = expandViewController.GetCurrentThumbnail(true, true);
                if (currentThumbnail != null)
                {
                    DisplayFileInfoHelper.SetInformationData(currentThumbnail.ThumbnailDataModel.FullPath);
                    return;
                }

                DisplayFileInfoHelper.SetInformationData(null);
            }
        }

        /// <summary>
        /// タイプ文字列をビュータイプに変換する。
        /// </summary>
        /// <param name="type">タイプ</param>
        /// <param name="subid">サブID</param>
        /// <returns>ビュータイプ</returns>
        private static ViewType ToViewType(string type, string subid = "")
        {
            // The two calendar type strings map directly. Any other string, null included, maps to
            // EventGroupView when subid is null or empty and to EventView otherwise; for example,
            // an unrecognized type with sub-id "12" gives EventView.
            if (CommonDefine.AddOnThumbnailGroupViewTypeCalendar.Equals(type))
            {
                return ViewType.CalendarGroupView;
            }

            if (CommonDefine.AddOnThumbnailGroupViewTypeCalendarExpand.Equals(type))
            {
                return ViewType.CalendarExpandView;
            }

            if (string.IsNullOrEmpty(subid))
            {
                return ViewType.EventGroupView;
            }

            return ViewType.EventView;
        }
        #endregion

        #region ビュー作成
        /// <summary>
        /// ビューを作成する。
        /// </summary>
        /// <param name="viewType">ビュータイプ</param>
        /// <param name="owner">親ウィンドウ</param>
        /// <param name="id">ID</param>
        /// <returns>作成したビュー</returns>
        private ViewSet CreateView(ViewType viewType, Window owner, string id)
        {
            // Follows the same rules as ToViewType, with id acting as the sub-id, so the view set
            // built matches the type the public ChangeView computed.
            ViewSet viewSet = null;
            if (viewType == ViewType.CalendarGroupView)
            {
                viewSet = CreateCalendarGroupView(owner);
            }
            else if (viewType == ViewType.CalendarExpandView)
            {
                viewSet = CreateCalendarExpandView(owner);
            }
            else if (string.IsNullOrEmpty(id))
            {
                viewSet = CreateEventGroupView(owner);
            }
            else
            {
                viewSet = CreateEventView(owner, id);
            }

            return viewSet;
        }

        /// <summary>
        /// カレンダーグループビューを作成する。
        /// </summary>
        /// <param name="owner">親ウィンドウ</param>
        /// <returns>作成したビュー</returns>
        private ViewSet CreateCalendarGroupView(Window owner)
        {
            // ViewSet.Initialize must come before Controller is assigned, because the Controller
            // setter stores the value on the set's view model and drops it when that model does
            // not exist yet.
            ViewSet viewSet = new ViewSet();
            viewSet.Initialize();

            // The calendar group and expand views share one CalendarModel. It is built on first
            // use and reused by the other calendar view, and RebuildView later hands both the same
            // replacement.
            if (Model == null)
            {
                CreateCalendarModel();
            }

            // The controller is assigned and initialized before CreateView builds its view, with
            // this controller passed in as the owner.
            CalendarGroupViewModel viewModel = new CalendarGroupViewModel() { Model = this.Model };
            viewSet.Controller = viewModel;
            viewSet.Controller.Initialize();
            viewModel.CreateView(owner, this);
            return viewSet;
        }

        /// <summary>
        /// カレンダー拡大ビューを作成する。
        /// </summary>
        /// <param name="owner">親ウィンドウ</param>
        /// <returns>作成したビュー</returns>
        private ViewSet CreateCalendarExpandView(Window owner)
        {
            ViewSet viewSet = new ViewSet();
            viewSet.Initialize();

            if (Model == null)
            {
                CreateCalendarModel();
            }

            CalendarExpandViewController viewController = new CalendarExpandViewController() { Model = this.Model };
            viewSet.Controller = viewController;
            viewSet.Controller.Initialize();
            viewController.CreateView(owner, this);
            return viewSet;
        }

        /// <summary>
        /// イベントビューを作成する。
        /// </summary>
        /// <param name="owner">親ウィンドウ</param>
        /// <param name="id">イベントID</param>
        /// <returns>作成したビュー。IDが不正な場合はnull</returns>
        private ViewSet CreateEventView(Window owner, string id)
        {
            ViewSet viewSet = new ViewSet();
            viewSet.Initialize();

            // The id must parse as an integer event master id; otherwise null is returned and the
            // ViewSet created above is abandoned. -1 is only the initial value for the out
            // variable.
            int eventMasterId = -1;
            bool isParsed = int.TryParse(id, out eventMasterId);
            if (!isParsed)
            {
                return null;
            }

            // The event master is loaded from the database each time an event view set is built.
            EventMasterData eventMasterData = EventDBHelper.GetEventMaster(eventMasterId);
            EventViewController viewController = new EventViewController() { Model = eventMasterData };
            viewSet.Controller = viewController;
            viewSet.Controller.Initialize();
            viewSet.Controller.CreateView(owner, this);
            return viewSet;
        }

        /// <summary>
        /// イベントグループビューを作成する。
        /// </summary>
        /// <param name="owner">親ウィンドウ</param>
        /// <returns>作成したビュー</returns>
        private ViewSet CreateEventGroupView(Window owner)
        {
            ViewSet viewSet = new ViewSet();
            viewSet.Initialize();

            // GetEventMasterDatat is called before CurrentDataModel.EventGroupData is read, and
            // the new controller takes that data as its model.
            EventGroupUtil.GetEventMasterDatat();
            EventGroupViewController viewController = new EventGroupViewController() { Model = CalendarAddOnMain.CurrentDataModel.EventGroupData };
            // The handler subscribed here is removed by DestroyEventGroupViewController when the
            // view is destroyed; it forwards renames reported by the event group controller to the
            // calendar group's event bar.
            viewController.EventNameUpdated += new EventHandler<EventArgs>(EventNameUpdated);
            viewSet.Controller = viewController;
            viewSet.Controller.Initialize();
            viewSet.Controller.CreateView(owner, this);
            return viewSet;
        }

        /// <summary>
        /// カレンダーモデルを作成する。
        /// </summary>
        private void CreateCalendarModel()
        {
            DateTime startDate;
            DateTime today = DateTime.Today;
            DateTime thisMonth = new DateTime(today.Year, DateTime.Today.Month, 1);

            ImageData[] imageDatas = CalendarDBHelper.GetImageDatas();
            // Index 0 is taken as the earliest image, which relies on GetImageDatas returning
            // images in taken order. The start is the first day of that image's month, or the
            // first day of the current month when that month lies after it or when there are no
            // images.
            if (imageDatas.Length != 0)
            {
                DateTime takenDateTime = imageDatas[0].TakenDateTime;
                DateTime firstMonth = new DateTime(takenDateTime.Year, imageDatas[0].TakenDateTime.Month, 1);
                if (DateTime.Compare(firstMonth, thisMonth) > 0)
                {
                    startDate = thisMonth;
                }
                else
                {
                    startDate = firstMonth;
                }
            }
            else
            {
                startDate = thisMonth;
            }

            // 終了日は1年後の月末
            DateTime endDate = new DateTime(thisMonth.Year, thisMonth.Month, thisMonth.Day).AddYears(1);
            // The end is the last day of the same month one year ahead. For a current month of
            // February, thisMonth is the 1st, AddYears(1) stays in February, and DaysInMonth makes
            // the end the 28th or the 29th of February of the next year.
            int daysInMonth = DateTime.DaysInMonth(endDate.Year, endDate.Month);
            endDate = new DateTime(endDate.Year, endDate.Month, daysInMonth);

            // The displayed date survives a rebuild: the old model's DispDate is read before that
            // model is uninitialized and is passed to the new one. On the first build it is today.
            DateTime dispDate = DateTime.Today;
            if (Model != null)
            {
                dispDate = Model.DispDate;
                Model.Uninitialize();
                Model = null;
            }

            // AddImageDatas must run before CreateDayModel, which groups Model.ImageDataList by
            // day.
            Model = new CalendarModel(startDate, endDate, dispDate);
            Model.AddImageDatas(imageDatas);
            CreateDayModel();
        }

        /// <summary>
        /// 日ごとのモデルを作成する。
        /// </summary>
        private void CreateDayModel()
        {
            // Builds one CalendarDayModel per day from StartDate to EndDate inclusive, for example
            // 30 models for the 1st to the 30th of one month, and attaches that day's images when
            // the table has an entry. Lookups match because the keys are midnight DateTime values
            // and AddDays(1) keeps a midnight start at midnight.
            Hashtable dayImageTable = DivideDayImageData();
            Model.DayModelList.Clear();
            for (DateTime day = Model.StartDate; day <= Model.EndDate; day = day.AddDays(1d))
            {
                CalendarDayModel dayModel = new CalendarDayModel(day);
                if (dayImageTable.ContainsKey(day))
                {
                    dayModel.AddDayImageDatas((List<ImageData>)dayImageTable[day]);
                }
                Model.DayModelList.Add(dayModel);
            }
        }

        /// <summary>
        /// 画像データを日ごとに分割する。
        /// </summary>
        /// <returns>日付をキーとした画像データリストのテーブル</returns>
        private Hashtable DivideDayImageData()
        {
            // Groups consecutive images taken on the same calendar day, dropping the time of day
            // from each key. For images taken on day A, day A and then day B, the table becomes A
            // → [first, second] and B → [third]. A day that came back after a different day would
            // be added a second time, and Hashtable.Add throws on a duplicate key, so
            // ImageDataList has to be ordered by taken date.
            Hashtable dayImageTable = new Hashtable();
            List<ImageData> dayImageList = new List<ImageData>();

            // An empty image list gives an empty table, so no day receives images.
            if (Model.ImageDataList.Count == 0)
            {
                return dayImageTable;
            }

            DateTime firstTakenDateTime = Model.ImageDataList[0].TakenDateTime;
            DateTime currentDay = new DateTime(firstTakenDateTime.Year, firstTakenDateTime.Month, firstTakenDateTime.Day);
            foreach (ImageData imageData in Model.ImageDataList)
            {
                DateTime takenDateTime = imageData.TakenDateTime;
                DateTime takenDay = new DateTime(takenDateTime.Year, takenDateTime.Month, takenDateTime.Day);
                if (DateTime.Compare(takenDay, currentDay) == 0)
                {
                    dayImageList.Add(imageData);
                }
                else
                {
                    dayImageTable.Add(currentDay, dayImageList);
                    dayImageList = new List<ImageData>();
                    dayImageList.Add(imageData);
                    currentDay = takenDay;
                }
            }

            // The last run is never closed inside the loop, so it is added here.
            dayImageTable.Add(currentDay, dayImageList);
            return dayImageTable;
        }
        #endregion

        #region ビュー破棄
        /// <summary>
        /// ビューの破棄を行う
        /// </summary>
        /// <param name="viewType">ビュータイプ</param>
        private void DestroyView(ViewType viewType)
        {
            // Destroying a view detaches the event group handler (a no-op for other controllers),
            // uninitializes and clears the controller, releases the set's view model and removes
            // the entry. When the destroyed type is the current one, CurrentView is cleared even
            // if no entry existed, so the commands stop forwarding to it.
            if (ViewList.ContainsKey(viewType))
            {
                ViewSet viewSet = ViewList[viewType];
                if (viewSet.Controller != null)
                {
                    EventGroupViewController eventGroupViewController = viewSet.Controller as EventGroupViewController;
                    DestroyEventGroupViewController(eventGroupViewController);
                    viewSet.Controller.Uninitialize();
                    viewSet.Controller = null;
                }

                viewSet.UnInitialize();
                ViewList.Remove(viewType);
            }

            if (CurrentViewType == viewType)
            {
                CurrentView = null;
            }
        }

        /// <summary>
        /// イベントグループビューコントローラの破棄を行う
        /// </summary>
        /// <param name="eventGroupViewController">イベントグループビューコントローラ</param>
        private void DestroyEventGroupViewController(EventGroupViewController eventGroupViewController)
        {
            if (eventGroupViewController == null)
            {
                return;
            }

            // Removing a newly created delegate works because delegate equality compares target
            // and method, so this unhooks the handler added in CreateEventGroupView.
            eventGroupViewController.EventNameUpdated -= new EventHandler<EventArgs>(EventNameUpdated);
        }

        /// <summary>
        /// イベント名が更新された時に呼ばれる。
        /// </summary>
        /// <param name="sender">更新されたEventMasterData</param>
        /// <param name="e">e</param>
        private void EventNameUpdated(object sender, EventArgs e)
        {
            // The sender is expected to be the renamed EventMasterData. Any other sender is
            // ignored, and without a cached calendar group view there is nothing to update.
            EventMasterData data = sender as EventMasterData;
            if (data == null)
            {
                return;
            }

            ViewSet viewSet = null;
            if (ViewList.TryGetValue(ViewType.CalendarGroupView, out viewSet))
            {
                CalendarGroupViewModel groupViewModel = viewSet.Controller as CalendarGroupViewModel;
                groupViewModel.UpdateEventBar(data.Id);
            }
        }
        #endregion

        #region ベースユニットへの要求
        /// <summary>
        /// ビューの表示をベースユニットに要求する。
        /// </summary>
        /// <param name="viewName">ビュー名</param>
        private void DisplayView(string viewName)
        {
            // Sends a DisplayView request for the "Calendar" unit, with the node id as the view
            // name, and silently does nothing when there is no base unit controller. The outcome
            // is checked in three stages: the request's own result code, whether OutParam is a
            // uint at all, and whether that uint is a success code. Each failing stage hands its
            // code to ThrowRequestProcessException.
            if (CalendarAddOnMain.IBaseUnitController == null)
            {
                return;
            }

            RequestParam param = new RequestParam()
            {
                ActionName = CalendarAddOnHelper.ActionNames.DisplayView.ToString(),
                InParams = new List<Tuple<Type, object>>()
                {
                    new Tuple<Type, object>(typeof(string), "Calendar"),
                    new Tuple<Type, object>(typeof(string), viewName)
                }
            };

            uint result = CalendarAddOnMain.IBaseUnitController.RequestProcess(param);
            if (!VAResultCode.IsSuccess(result))
            {
                CalendarAddOnHelper.ThrowRequestProcessException(
                    CalendarAddOnHelper.RequestProcessErrorType.ResultCode,
                    CalendarAddOnHelper.TargetNames.BaseUnit.ToString(),
                    CalendarAddOnHelper.ActionNames.DisplayView.ToString(),
                    result);
                return;
            }

            // A non-uint OutParam carries no code of its own, so it is reported with a
            // Common/InvalidOutParam error code built here.
            if (!(param.OutParam is uint))
            {
                CalendarAddOnHelper.ThrowRequestProcessException(
                    CalendarAddOnHelper.RequestProcessErrorType.OutParam,
                    CalendarAddOnHelper.TargetNames.BaseUnit.ToString(),
                    CalendarAddOnHelper.ActionNames.DisplayView.ToString(),
                    VAResultCode.Error(VAResultCode.Module.Common, VAResultCode.Result.InvalidOutParam));
                return;
            }

            uint outResult = (uint)param.OutParam;
            if (!VAResultCode.IsSuccess(outResult))
            {
                CalendarAddOnHelper.ThrowRequestProcessException(
                    CalendarAddOnHelper.RequestProcessErrorType.OutParam,
                    CalendarAddOnHelper.TargetNames.BaseUnit.ToString(),
                    CalendarAddOnHelper.ActionNames.DisplayView.ToString(),
                    outResult);
            }
        }

        /// <summary>
        /// 詳細ビューの表示をベースユニットに要求する。
        /// </summary>
        private void DispDetailView()
        {
            // Uses the same request pattern as DisplayView, but with ChangeDetailView and only the
            // unit name. At every failing stage the control bar is reset to ThumbnailView before
            // the error is reported, so the mode shown matches the view that is still displayed.
            if (CalendarAddOnMain.IBaseUnitController == null)
            {
                return;
            }

            RequestParam param = new RequestParam()
            {
                ActionName = CalendarAddOnHelper.ActionNames.ChangeDetailView.ToString(),
                InParams = new List<Tuple<Type, object>>()
                {
                    new Tuple<Type, object>(typeof(string), "Calendar")
                }
            };

            uint result = CalendarAddOnMain.IBaseUnitController.RequestProcess(param);
            if (!VAResultCode.IsSuccess(result))
            {
                ControlViewController.ViewMode = ViewMode.ThumbnailView;
                CalendarAddOnHelper.ThrowRequestProcessException(
                    CalendarAddOnHelper.RequestProcessErrorType.ResultCode,
                    CalendarAddOnHelper.TargetNames.BaseUnit.ToString(),
                    CalendarAddOnHelper.ActionNames.ChangeDetailView.ToString(),
                    result);
                return;
            }

            if (!(param.OutParam is uint))
            {
                ControlViewController.ViewMode = ViewMode.ThumbnailView;
                CalendarAddOnHelper.ThrowRequestProcessException(
                    CalendarAddOnHelper.RequestProcessErrorType.OutParam,
                    CalendarAddOnHelper.TargetNames.BaseUnit.ToString(),
                    CalendarAddOnHelper.ActionNames.ChangeDetailView.ToString(),
                    VAResultCode.Error(VAResultCode.Module.Common, VAResultCode.Result.InvalidOutParam));
                return;
            }

            uint outResult = (uint)param.OutParam;
            if (!VAResultCode.IsSuccess(outResult))
            {
                ControlViewController.ViewMode = ViewMode.ThumbnailView;
                CalendarAddOnHelper.ThrowRequestProcessException(
                    CalendarAddOnHelper.RequestProcessErrorType.OutParam,
                    CalendarAddOnHelper.TargetNames.BaseUnit.ToString(),
                    CalendarAddOnHelper.ActionNames.ChangeDetailView.ToString(),
                    outResult);
            }
        }
        #endregion

        #region その他
        /// <summary>
        /// EventMasterが存在するか判定する。
        /// </summary>
        /// <param name="eventMasterId">EventMasterId</param>
        /// <returns>存在する場合true</returns>
        private bool ExistsEventMaster(int eventMasterId)
        {
            bool isExists = EventDBHelper.ExistsEventMaster(eventMasterId);
            return isExists;
        }

        /// <summary>
        /// ビューモードの変更が可能か判定する。
        /// </summary>
        /// <param name="parameter">ビューモード</param>
        /// <returns>変更可能な場合true</returns>
        private bool CanExecuteViewModeChange(object parameter)
        {
            // A view-mode change needs a current view, a ViewMode argument, and a current view
            // other than the calendar group view; ExecuteViewModeChange checks these again before
            // acting.
            if (CurrentView == null)
            {
                return false;
            }

            if (!(parameter is ViewMode))
            {
                return false;
            }

            if (CurrentViewType == ViewType.CalendarGroupView)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// ビューモード変更ボタンが有効か判定する。
        /// </summary>
        /// <param name="parameter">ビューモード</param>
        /// <returns>有効な場合true</returns>
        private bool CanExecuteViewModeChangeEnabled(object parameter)
        {
            // Applies the same three checks as CanExecuteViewModeChange.
            if (CurrentView == null)
            {
                return false;
            }

            if (!(parameter is ViewMode))
            {
                return false;
            }

            if (CurrentViewType == ViewType.CalendarGroupView)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// ビューモードを変更する。
        /// </summary>
        /// <param name="parameter">ビューモード</param>
        private void ExecuteViewModeChange(object parameter)
        {
            if (!CanExecuteViewModeChange(parameter))
            {
                return;
            }

            // The check above guarantees parameter is a ViewMode, so the cast succeeds.
            // ThumbnailView only moves keyboard focus to the current view, while DetailView first
            // has the current controller pick its selected image and then asks the base unit to
            // open the detail view.
            ViewMode mode = (ViewMode)parameter;
            if (mode == ViewMode.ThumbnailView)
            {
                CurrentView.Controller.SetKeyboardFocus();
                return;
            }

            if (mode == ViewMode.DetailView)
            {
                CurrentView.Controller.SetSelectImage();
                DispDetailView();
            }
        }
        #endregion

        #endregion

        #region コマンド

        #region 共通メソッド

        /// <summary>
        /// 編集可能かどうかを取得する。
        /// </summary>
        /// <returns>
        /// true 編集可能
        /// false 編集不可能
        /// </returns>
        public bool CanExecuteOpen()
        {
            // This and the command methods after it share one pattern: without a current view they
            // return false or do nothing, and otherwise they forward to CurrentView.Controller.
            if (CurrentView == null)
            {
                return false;
            }

            return CurrentView.Controller.CanExecuteOpen();
        }

        /// <summary>
        /// 関連アプリケーションで編集する。
        /// </summary>
        public void ExecuteOpen()
        {
            if (CurrentView == null)
            {
                return;
            }

            CurrentView.Controller.ExecuteOpen();
        }

        /// <summary>
        /// 名称編集ができるか判定する。
        /// </summary>
        /// <returns>
        /// true  名称変更が可能。
        /// false 名称変更が不可能。
        /// </returns>
        public bool CanExecuteRename()
        {
            if (CurrentView == null)
            {
                return false;
            }

            return CurrentView.Controller.CanExecuteRename();
        }

        /// <summary>
        /// 名称編集を実行する。
        /// </summary>
        public void ExecuteRename()
        {
            if (CurrentView == null)
            {
                return;
            }

            CurrentView.Controller.ExecuteRename();
        }

        /// <summary>
        /// 削除可能かどうかを取得する。
        /// </summary>
        /// <returns>
        /// true 削除可能
        /// false 削除不可能
        /// </returns>
        public bool CanExecuteDelete()
        {
            if (CurrentView == null)
            {
                return false;
            }

            return CurrentView.Controller.CanExecuteDelete();
        }

        /// <summary>
        /// 削除を実行する。
        /// </summary>
        /// <returns>処理が成功した時はtrue</returns>
        public bool ExecuteDelete()
        {
            if (CurrentView == null)
            {
                return false;
            }

            return CurrentView.Controller.ExecuteDelete();
        }

        /// <summary>
        /// 印刷可能かどうかを取得する。
        /// </summary>
        /// <returns>
        /// true 印刷可能
        /// false 印刷不可能
        /// </returns>
        public bool CanExecutePrint()
        {
            if (CurrentView == null)
            {
                return false;
            }

            return CurrentView.Controller.CanExecutePrint();
        }

        /// <summary>
        /// 印刷を行う。
        /// </summary>
        public void ExecutePrint()
        {
            if (CurrentView == null)
            {
                return;
            }

            CurrentView.Controller.ExecutePrint();
        }

        /// <summary>
        /// 全てを選択できるかを判定する。
        /// </summary>
        /// <returns>
        /// true 全てを選択　　可能
        /// false 全てを選択　　不可能
        /// </returns>
        public bool CanExecuteSelectAll()
        {
            if (CurrentView == null)
            {
                return false;
            }

            return CurrentView.Controller.CanExecuteSelectAll();
        }

        /// <summary>
        /// ポップアップメニュー版全てを選択できるかを判定する。
        /// </summary>
        /// <returns>
        /// true 全てを選択　　可能
        /// false 全てを選択　　不可能
        /// </returns>
        public bool CanExecuteContextMenuSelectAll()
        {
            if (CurrentView == null)
            {
                return false;
            }

            return CurrentView.Controller.CanExecuteContextMenuSelectAll();
        }

        /// <summary>
        /// 全てを選択する。
        /// </summary>
        public void ExecuteSelectAll()
        {
            if (CurrentView == null)
            {
                return;
            }

            CurrentView.Controller.ExecuteSelectAll();
        }

        /// <summary>
        /// ファイルの場所を開く。
        /// </summary>
        /// <returns>
        /// true  ファイルの場所を開くことが可能。
        /// false ファイルの場所を開くことが不可　。
        /// </returns>
        public bool CanExecuteOpenFolder()
        {
            if (CurrentView == null)
            {
                return false;
            }

            return CurrentView.Controller.CanExecuteOpenFileLocation();
        }

        /// <summary>
        /// フォルダを開く。
        /// </summary>
        public void ExecuteOpenFolder()
        {
            if (CurrentView == null)
            {
                return;
            }

            CurrentView.Controller.ExecuteOpenFileLocation();
        }
        #endregion

        #region 並べ替え
        /// <summary>
        /// 並び替え処理を実行する。
        /// </summary>
        /// <returns>
        /// true 実行できる
        /// false 実行できない（対象ファイルなし等）
        /// </returns>
        public bool CanExecuteSort()
        {
            if (CurrentView == null)
            {
                return false;
            }

            return CurrentView.Controller.CanExecuteSort();
        }

        /// <summary>
        /// ソートメニューで呼出される並び替え処理を実行する。
        /// </summary>
        /// <returns>
        /// true 実行できる
        /// false 実行できない（対象ファイルなし等）
        /// </returns>
        public bool CanExecuteContextMenuSort()
        {
            if (CurrentView == null)
            {
                return false;
            }

            return CurrentView.Controller.CanExecuteContextMenuSort();
        }

        /// <summary>
        /// 並び替え種別を設定して
        /// 並び替え指標の設定を更新し、並び替えを実行する
        /// </summary>
        /// <param name="type">設定する並び替え</param>
        public void ExecuteSort(SortType type)
        {
            // Changing the sort type keeps the order already stored in CurrentDataModel and stores
            // the new type there, so later refreshes and SetSettingData use it; a list sorted in
            // descending order stays descending under the new type.
            if (CurrentView == null)
            {
                return;
            }

            // 現表示で設定されている昇順降順を取得
            SortOrder order = CalendarAddOnMain.CurrentDataModel.CurrentSortOrder;

            // 各設定を更新(カレントディレクトリで指定されている値を格納)
            CalendarAddOnMain.CurrentDataModel.CurrentSortType = type;

            // 並び替えを実行
            CurrentView.Controller.ExecuteSort(type, order);
        }

        /// <summary>
        /// 並び替え昇順降順を設定して
        /// 並び替え指標の設定を更新し、並び替えを実行する
        /// </summary>
        /// <param name="order">設定する並び替えの順序</param>
        public void ExecuteSort(SortOrder order)
        {
            // Counterpart for the order: the stored sort type is kept and only CurrentSortOrder is
            // replaced before sorting.
            if (CurrentView == null)
            {
                return;
            }

            // 現表示で設定されている並び替え種別を取得
            SortType type = CalendarAddOnMain.CurrentDataModel.CurrentSortType;

            // 各設定を更新(カレントディレクトリで指定されている値を格納)
            CalendarAddOnMain.CurrentDataModel.CurrentSortOrder = order;

            // 並び替えを実行
            CurrentView.Controller.ExecuteSort(type, order);
        }
        #endregion

        #region レート設定
        /// <summary>
        /// 星設定を変更する
        /// </summary>
        /// <returns>
        /// true  星設定変更が可能。
        /// false 星設定変更は不可能
        /// </returns>
        public bool CanExecuteChangeRating()
        {
            if (CurrentView == null)
            {
                return false;
            }

            return CurrentView.Controller.CanExecuteChangeRating();
        }

        /// <summary>
        /// 星設定を変更する
        /// </summary>
        /// <param name="rate">変更するレート</param>
        public void ExecuteChangeRating(int rate)
        {
            // rate is passed to the current controller as given; this class applies no range check
            // to it.
            if (CurrentView == null)
            {
                return;
            }

            CurrentView.Controller.ExecuteChangeRating(rate);
        }
        #endregion

        /// <summary>
        /// イベント帯表示切替が可能かを判定する。
        /// </summary>
        /// <returns>
        /// true  イベント帯表示切替が可能
        /// false イベント帯表示切替が不可
        /// </returns>
        public bool CanExecuteShowEvent()
        {
            if (CurrentView == null)
            {
                return false;
            }

            return CurrentView.Controller.CanExecuteShowEvent();
        }

        /// <summary>
        /// イベント帯表示切替を実行する。
        /// </summary>
        /// <param name="visible">イベント帯可視状態</param>
        public void ExecuteShowEvent(EventBarVisibility visible)
        {
            if (CurrentView == null)
            {
                return;
            }

            // The visibility is stored in CurrentDataModel before the view applies it, so
            // SetSettingData can persist it later.
            CalendarAddOnMain.CurrentDataModel.CurrentEventBarVisibility = visible;
            CurrentView.Controller.ExecuteShowEvent(visible);
        }

        /// <summary>
        /// 表示されているイベントに、選択されているビューの日付のイベントを結びつける。
        /// </summary>
        /// <returns>
        /// true  現在のイベント表示機能として、表示年月のイベントを追加できる条件を満たしている。
        /// false 現在のイベント表示機能では、表示年月のイベント追加ができない。
        /// </returns>
        public bool CanExecuteRegisterEvent()
        {
            if (CurrentView == null)
            {
                return false;
            }

            return CurrentView.Controller.CanExecuteRegisterEvent();
        }

        /// <summary>
        /// 表示されているイベントに、選択されているビューの日付のイベントを結びつける。
        /// </summary>
        public void ExecuteRegisterEvent()
        {
            if (CurrentView == null)
            {
                return;
            }

            CurrentView.Controller.ExecuteRegisterEvent();
        }

        /// <summary>
        /// 画像補整ファイ名ルメニューの表示可否を判定する
        /// </summary>
        /// <returns>
        /// true  メニューの表示ができる。
        /// false メニューの表示ができない
        /// </returns>
        public bool CanExecuteImageFix()
        {
            if (CurrentView == null)
            {
                return false;
            }

            return CurrentView.Controller.CanExecuteImageFix();
        }

        /// <summary>
        /// 画像補整メニュー情報を表示する
        /// </summary>
        public void ExecuteImageFix()
        {
            if (CurrentView == null)
            {
                return;
            }

            CurrentView.Controller.ExecuteImageFix();
        }

        /// <summary>
        /// エフェクトメニューの表示可否を判定する。
        /// </summary>
        /// <returns>
        /// true  メニューの表示ができる。
        /// false メニューの表示ができない。
        /// </returns>
        public bool CanExecuteEffect()
        {
            if (CurrentView == null)
            {
                return false;
            }

            return CurrentView.Controller.CanExecuteEffect();
        }

        /// <summary>
        /// エフェクトメニューを表示する。
        /// </summary>
        public void ExecuteEffect()
        {
            if (CurrentView == null)
            {
                return;
            }

            CurrentView.Controller.ExecuteEffect();
        }

        /// <summary>
        /// OCRメニューの表示可否を判定する。
        /// </summary>
        /// <returns>
        /// true  メニューの表示ができる
        /// false メニューの表示ができない
        /// </returns>
        public bool CanExecuteOcr()
        {
            if (CurrentView == null)
            {
                return false;
            }

            return CurrentView.Controller.CanExecuteOcr();
        }

        /// <summary>
        /// OCRメニューを表示する
        /// </summary>
        public void ExecuteOcr()
        {
            if (CurrentView == null)
            {
                return;
            }

            CurrentView.Controller.ExecuteOcr();
        }
        #endregion

        #region サムネイルビュー時のドラッグアンドドロップ
        /// <summary>
        /// ファイルのドロップが可能か判定する。
        /// </summary>
        /// <param name="eventMasterId">イベントID</param>
        /// <param name="filePathList">ドロップする予定のファイルパスリスト</param>
        /// <returns>
        /// true 可能
        /// false 不可
        /// </returns>
        public bool CanExecuteDrop(int eventMasterId, IList<string> filePathList)
        {
            // A drop is allowed only when: files are given; the target event master exists; the
            // target is not the event currently shown; ContainsRegisterdFile returns true for the
            // paths; and, for each file date, either the target already covers the date or
            // CanRegistEvent allows it. VAException propagates, OutOfMemoryException is rethrown
            // as VAOutOfMemoryException built from its message and the original exception, and any
            // other exception just denies the drop.
            try
            {
                if (filePathList == null || filePathList.Count <= 0)
                {
                    // ドロップファイルがない
                    return false;
                }

                // 移動先のEventMasterが存在するか確認する。
                bool isExistsEventMaster = EventDBHelper.ExistsEventMaster(eventMasterId);
                if (!isExistsEventMaster)
                {
                    // 本来はありえないはず
                    return false;
                }

                // 移動先のEventMasterが、現在表示しているイベントか確認する。
                if (CurrentView != null && CurrentViewType == ViewType.EventView)
                {
                    EventViewController viewController = CurrentView.Controller as EventViewController;
                    if (viewController == null)
                    {
                        return false;
                    }

                    if (viewController.EventMasterId == eventMasterId)
                    {
                        // 同じイベント内の移動は許可しない
                        return false;
                    }
                }

                // ドロップするファイルが、データベースに登録済みか確認する。
                List<string> tmpFilePathList = new List<string>(filePathList);
                bool containsRegisteredFile = EventDBHelper.ContainsRegisterdFile(tmpFilePathList.ToArray());
                if (!containsRegisteredFile)
                {
                    return false;
                }

                // Dates are checked one by one, and the first date the target neither covers nor
                // can register rejects the drop. For dates d1 (covered) and d2 (not covered, not
                // registrable), the loop returns false at d2.
                List<DateTime> filesDateList = EventDBHelper.GetFileDate(filePathList);
                foreach (DateTime tmpFileDate in filesDateList)
                {
                    isExistsEventMaster = EventDBHelper.ExistsEventMaster(eventMasterId, tmpFileDate);
                    if (!isExistsEventMaster)
                    {
                        if (!EventDBHelper.CanRegistEvent(tmpFileDate))
                        {
                            return false;
                        }
                    }
                }

                // ドロップ可能と判定
                return true;
            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException oex)
            {
                throw new VAOutOfMemoryException(oex.Message, oex);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// スキャナと同一サイズのサムネイルのドロップを実行する。
        /// </summary>
        /// <param name="eventMasterId">イベントID</param>
        /// <param name="filePathList">ドロップするファイルパスリスト</param>
        public void ExecuteDrop(int eventMasterId, IList<string> filePathList)
        {
            // A null list returns before any work is queued. Otherwise the id and the path list
            // are packed into a DataObject under the two WorkerParamFormat keys and handed to
            // BackgroundProcess.DoWork, with ExecuteDrop_DoWork as the handler.
            if (filePathList == null)
            {
                return;
            }

            IDataObject work = new DataObject();
            work.SetData(WorkerParamFormatEventId, eventMasterId);
            work.SetData(WorkerParamFormatFilePathList, filePathList);
            BackgroundProcess.DoWork(work, this.ExecuteDrop_DoWork);
        }

        /// <summary>
        /// スキャナと同一サイズのサムネイルのドロップを非同期で実行する。
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">e</param>
        private void ExecuteDrop_DoWork(object sender, DoWorkEventArgs e)
        {
            // 実行パラメータ取得
            IDataObject param = BackgroundProcess.GetParam(e);
            // Each missing piece ends the work with result false without touching the database: a
            // null parameter object, an absent or negative event id, or a list that is absent or
            // is not an IList<string>.
            if (param == null)
            {
                // エラー：処理結果情報
                BackgroundProcess.SetResult(e, false);
                return;
            }

            int eventMasterId = -1;
            if (param.GetDataPresent(WorkerParamFormatEventId))
            {
                eventMasterId = (int)param.GetData(WorkerParamFormatEventId);
            }
            if (eventMasterId < 0)
            {
                // エラー：処理結果情報
                BackgroundProcess.SetResult(e, false);
                return;
            }

            IList<string> filePathList = null;
            if (param.GetDataPresent(WorkerParamFormatFilePathList))
            {
                filePathList = param.GetData(WorkerParamFormatFilePathList) as IList<string>;
            }
            if (filePathList == null)
            {
                // エラー：処理結果情報
                BackgroundProcess.SetResult(e, false);
                return;
            }

            // 始点の移動先のイベントを取得する。
            Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    // Dispatcher.Invoke runs ExecuteDropCore synchronously on the application's
                    // dispatcher thread, where the view models it updates live, and the result
                    // true is set only after that call returns.
                    ExecuteDropCore(eventMasterId, filePathList);
                }));

            // 正常完了：処理結果情報
            BackgroundProcess.SetResult(e, true);
        }

        /// <summary>
        /// スキャナと同一サイズのサムネイルのドロップの実処理を行う。
        /// </summary>
        /// <param name="eventMasterId">イベントID</param>
        /// <param name="filePathList">ドロップするファイルパスリスト</param>
        private void ExecuteDropCore(int eventMasterId, IList<string> filePathList)
        {
            // Moves the files. When an event view is current, the files are unregistered from that
            // source event, its primary image is recomputed and its view refreshed. Then each path
            // is registered to the target event, the target's dates are registered from those
            // files, and the calendar group's event bar and the target's primary image are
            // updated.
            if (filePathList == null)
            {
                return;
            }

            bool isNeedUpdateEventTree = false;

            // 始点のEventを取得する
            EventViewController sourceEventViewController = null;
            if (this.CurrentView != null && CurrentViewType == ViewType.EventView)
            {
                sourceEventViewController = this.CurrentView.Controller as EventViewController;
            }

            // 始点のイベントで記録している情報のうち、ドロップで指定されている情報を解除する。
            if (sourceEventViewController != null)
            {
                EventDBHelper.UnregisterEventFiles(sourceEventViewController.EventMasterId, filePathList);
                isNeedUpdateEventTree |= EventDBHelper.UpdateEventPrimaryImage(sourceEventViewController.EventMasterId);
                sourceEventViewController.RefreshView();
            }

            // 移動先のイベントで記録している情報に対して、ドロップで指定されているファイルを登録する。
            foreach (string filePath in filePathList)
            {
                EventDBHelper.RegisterEventFile(eventMasterId, filePath);
            }

            // 移動先のイベントにファイルが属する日付を登録する
            EventDBHelper.RegisterEventDateFromEventFile(eventMasterId, filePathList);

            // ビューを更新
            ViewSet viewSet = null;
            if (this.ViewList.TryGetValue(ViewType.CalendarGroupView, out viewSet))
            {
                CalendarGroupViewModel calendarGroupViewModel = viewSet.Controller as CalendarGroupViewModel;
                if (calendarGroupViewModel != null)
                {
                    calendarGroupViewModel.UpdateEventBar(eventMasterId);
                }
            }

            // The target's primary image is recomputed after its files and dates are registered,
            // and the event tree is rebuilt once at most, if either the source or the target
            // update reported a change.
            isNeedUpdateEventTree |= EventDBHelper.UpdateEventPrimaryImage(eventMasterId);
            if (isNeedUpdateEventTree)
            {
                TreeNodeManager.UpdateEventTree();
            }
            UpdateInformationView();
        }

        /// <summary>
        /// ドラッグアンドドロップが終了した時に呼ばれる。
        /// 呼ばれるメソッドの中で、ListBoxThumbnailやListView
        /// に割り当てられているドラッグアンドドロップされたリソースを廃棄する。
        /// </summary>
        public void DisposeDragData()
        {
            // Forwards only when there is a current view that still has a controller.
            if (CurrentView == null)
            {
                return;
            }

            if (CurrentView.Controller == null)
            {
                return;
            }

            CurrentView.Controller.DisposeDragData();
        }
        #endregion

        #region ViewSet内部クラス
        /// <summary>
        /// 内部ビュークラス
        /// </summary>
        internal class ViewSet
        {
            #region プロパティ

            /// <summary>
            /// viewModelを取得する
            /// </summary>
            public CalendarAddOnMainViewViewModel CalendarAddOnMainViewViewModel
            {
                // Initialize gives a ViewSet a new CalendarAddOnMainViewViewModel; the set's
                // controller is stored on that model's OwnerViewController rather than in the set
                // itself.
                get;
                private set;
            }

            /// <summary>
            /// ビューコントローラを取得もしくは設定する
            /// </summary>
            public ViewControllerBase Controller
            {
                get
                {
                    // Without an initialized view model the getter returns null and the setter
                    // discards the value, which is why each Create*View method calls Initialize
                    // before assigning Controller.
                    if (CalendarAddOnMainViewViewModel == null)
                    {
                        return null;
                    }

                    return CalendarAddOnMainViewViewModel.OwnerViewController;
                }

                set
                {
                    if (CalendarAddOnMainViewViewModel != null)
                    {
                        CalendarAddOnMainViewViewModel.OwnerViewController = value;
                    }
                }
            }

            #endregion

            #region メソッド

            /// <summary>
            /// 初期化を行う
            /// </summary>
            public void Initialize()
            {
                // Each call creates a fresh view model, so a controller set on the previous model
                // is no longer reachable through this set.
                CalendarAddOnMainViewViewModel = new CalendarAddOnMainViewViewModel();
            }

            /// <summary>
            /// 終了処理を行う
            /// </summary>
            public void UnInitialize()
            {
                // Only drops the reference; CalendarController.DestroyView uninitializes the
                // controller separately before calling this.
                if (CalendarAddOnMainViewViewModel != null)
                {
                    CalendarAddOnMainViewViewModel = null;
                }
            }

            #endregion
        }
        #endregion
    }
}
