/*
 * Keeps, as a static singleton, the tree-view root nodes for the calendar's three views, and talks
 * to the base unit controller to build, rebuild and select nodes of the event tree. Initialize
 * must run first: it creates the instance, asks the TreeViewUnit for its root items and files each
 * under its view name. Any call through Instatnce before that throws InvalidOperationException.
 * Nodes are looked up by view name, and below a root by a slash-joined path built with
 * CombineNodeId. Event masters are turned into key/value node descriptions, with their icons
 * created on disk if missing, and sent as CreateTreeNode requests; UpdateTreeNode asks for the
 * event tree to be rebuilt.
 */
using System;
using System.Collections.Generic;
using Selnevel.VeinApp.Common.CommonClasses;
using Selnevel.VeinApp.Common.Interface;
using Selnevel.VeinApp.Common.AddOn;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.Common.Helper;
using Selnevel.VeinApp.Common.Defines;
using System.IO;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.Common.Constants;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.Model;
using System.Windows.Media;
using Selnevel.VeinApp.FuncUnit.CommonEvent.CommonClasses;


namespace Selnevel.VeinApp.FuncUnit.Calendar.Main
{
    /// <summary>1のツリー構造を管理するクラス</summary>
    class TreeNodeManager
    {
        /// <summary>イベントのView名</summary>
        private const string EventViewId = "Event";

        /// <summary>ノードID連結文字</summary>
        public const char IDSeparator = '/';

        /// <summary>インスタンス</summary>
        private static TreeNodeManager _instance;

        /// <summary>シングルトンインスタンス取得</summary>
        public static TreeNodeManager Instatnce
        {
            // The instance is never created here; only Initialize creates it, so reading this
            // before that throws.
            get
            {
                if (_instance == null)
                {
                    throw new InvalidOperationException("not initialized.");
                }

                return _instance;
            }
        }

        /// <summary>ツリーのRootNode</summary>
        private static Dictionary<string, ITreeItemInfo> RootNodes { get; set; }

        /// <summary>Viewで指定したRootNodeを取得する</summary>
        public ITreeItemInfo this[string view]
        {
            get
            {
                ITreeItemInfo result = null;
                // TryGetValue leaves result null for an unknown view. A view whose root was not
                // found during Initialize is stored with a null value, so it also yields null.
                RootNodes.TryGetValue(view, out result);
                return result;
            }
        }

        /// <summary>Viewとノード名でTreeViewの指定したノードを取得する</summary>
        public ITreeItemInfo this[string view, string id]
        {
            get
            {
                ITreeItemInfo result = null;
                ITreeItemInfo root = this[view];
                if (root != null)
                {
                    // The search ID includes the view name as its first segment. For example, view
                    // "V" and id "N/M" search for "V/N/M" among the root's children.
                    string findId = CombineNodeId(view, id);
                    result = root.GetTreeItemFromChildren(findId);
                }
                return result;
            }
        }

        /// <summary>コンストラクタ</summary>
        private TreeNodeManager()
        {
        }

        /// <summary>初期化</summary>
        public static void Initialize()
        {
            // Both the instance and the dictionary are replaced, so Initialize can run again
            // without Add meeting keys from an earlier run.
            _instance = new TreeNodeManager();
            RootNodes = new Dictionary<string, ITreeItemInfo>();

            // ControllerがなければTreeViewのUIなし
            if (CalendarAddOnMain.IBaseUnitController == null)
            {
                // Without a controller the dictionary stays empty, so both indexers return null
                // and ChangeCurrentNode does nothing.
                return;
            }

            // TreeViewUnitからRootノードを取得する
            RequestParam request = new RequestParam
            {
                TargetName = CalendarAddOnHelper.TargetNames.TreeViewUnit.ToString(),
                ActionName = CalendarAddOnHelper.ActionNames.GetTreeRootItems.ToString()
            };
            // The controller's result code is checked first, and then OutParam must be a
            // List<ITreeItemInfo>. Each failure is passed to ThrowRequestProcessException with its
            // own code, and the method returns without registering any root.
            uint resultCode = CalendarAddOnMain.IBaseUnitController.RequestProcess(request);
            if (!VAResultCode.IsSuccess(resultCode))
            {
                CalendarAddOnHelper.ThrowRequestProcessException(
                    CalendarAddOnHelper.RequestProcessErrorType.ResultCode,
                    CalendarAddOnHelper.TargetNames.TreeViewUnit.ToString(),
                    CalendarAddOnHelper.ActionNames.GetTreeRootItems.ToString(),
                    resultCode);
                return;
            }

            if (!(request.OutParam is List<ITreeItemInfo>))
            {
                CalendarAddOnHelper.ThrowRequestProcessException(
                    CalendarAddOnHelper.RequestProcessErrorType.OutParam,
                    CalendarAddOnHelper.TargetNames.TreeViewUnit.ToString(),
                    CalendarAddOnHelper.ActionNames.GetTreeRootItems.ToString(),
                    VAResultCode.Error(
                        VAResultCode.Module.CALENDAR_MAIN,
                        VAResultCode.Result.CLND_MAIN_RESULT_OUTPARAM_MISSING));
                return;
            }

            List<ITreeItemInfo> treeItemList = request.OutParam as List<ITreeItemInfo>;
            if (treeItemList == null)
            {
                CalendarAddOnHelper.ThrowRequestProcessException(
                    CalendarAddOnHelper.RequestProcessErrorType.OutParam,
                    CalendarAddOnHelper.TargetNames.TreeViewUnit.ToString(),
                    CalendarAddOnHelper.ActionNames.GetTreeRootItems.ToString(),
                    VAResultCode.Error(
                        VAResultCode.Module.CALENDAR_MAIN,
                        VAResultCode.Result.CLND_MAIN_RESULT_OUTPARAM_INVALID));
                return;
            }

            string id = string.Empty;
            ITreeItemInfo item = null;

            // 画像一覧
            id = CommonDefine.AddOnThumbnailGroupViewTypeCalendar;          //「画像一覧」のRootNode
            // FindTreeItem may return null, but Add still stores the key, so a root that was not
            // found reads back as null rather than as an absent key.
            item = FindTreeItem(treeItemList, id);
            RootNodes.Add(id, item);

            // 一括表示
            id = CommonDefine.AddOnThumbnailGroupViewTypeCalendarExpand;    //「一括表示」のRootNode
            item = FindTreeItem(treeItemList, id);
            RootNodes.Add(id, item);

            // イベント画面
            id = CommonDefine.AddOnThumbnailGroupViewTypeEvent;             //「イベント画面」のRootNode
            item = FindTreeItem(treeItemList, id);
            RootNodes.Add(id, item);
        }

        /// <summary>Rootノードの NodeIDを取得する</summary>
        /// <param name="treeInfoList">ITreeItemInfoのリスト</param>
        /// <param name="id">Viewの名称</param>
        /// <returns>Viewに対応したノードのITreeItemInfo、 見つからなかったらnull</returns>
        private static ITreeItemInfo FindTreeItem(List<ITreeItemInfo> treeInfoList, string id)
        {
            // List.Find returns the first item whose ItemId equals id, or null when none matches.
            return treeInfoList.Find(item => item.ItemId == id);
        }

        /// <summary>ノードIDを区切り文字で連結する</summary>
        /// <param name="args">連結するノードIDのPATH</param>
        public static string CombineNodeId(params string[] args)
        {
            // Null and empty parts are skipped, and the separator goes only between kept parts.
            // For example, ("A", "", "B") gives "A/B", and input with no non-empty part gives an
            // empty string.
            string result = string.Empty;
            foreach (string arg in args)
            {
                if (!string.IsNullOrEmpty(arg))
                {
                    if (!string.IsNullOrEmpty(result))
                    {
                        result += IDSeparator;
                    }
                    result += arg;
                }
            }
            return result;
        }

        /// <summary>現在選択中のノードを変更</summary>
        /// <param name="view">View名称</param>
        /// <param name="nodeId">変更しようとしてる表示対象のノードID</param>
        public static void ChangeCurrentNode(string view, string nodeId = "")
        {
            ITreeItemInfo item = null;
            // An empty nodeId selects the view's root itself; otherwise the node is searched for
            // below that root. Both paths go through Instatnce, so this throws before Initialize.
            if (string.IsNullOrEmpty(nodeId))
            {
                item = Instatnce[view];
            }
            else
            {
                item = Instatnce[view, nodeId];
            }

            // When the view or node is not found, the current tree node is left unchanged.
            if (item != null)
            {
                CalendarAddOnMain.ApplicationCurrentDataModel.VATreeViewDataModel.CurrentNode = item;
            }
        }

        /// <summary>イベントのツリーをビューリストに追加する</summary>
        public static void CreateEventTree(EventMasterData eventMaster)
        {
            // ControllerがなければTreeViewのUIなし
            if (CalendarAddOnMain.IBaseUnitController == null)
            {
                return;
            }

            // The node description is built before the request is sent, so missing icon files are
            // written to disk even if the request later fails. Unlike in Initialize, no TargetName
            // is set, and InParams carry this dictionary followed by a false flag.
            Dictionary<string, object> eventMasterNode = MakeEventNodeDictionary(eventMaster);
            
            // ViewList登録処理Request作成
            RequestParam request = new RequestParam
            {
                ActionName = CalendarAddOnHelper.ActionNames.CreateTreeNode.ToString(),
                InParams = new List<Tuple<Type, object>>()
                {
                    new Tuple<Type, object>(typeof(Dictionary<string, object>), eventMasterNode),
                    new Tuple<Type, object>(typeof(bool), false)
                }
            };

            // ViewList登録処理Request実行
            uint resultCode = CalendarAddOnMain.IBaseUnitController.RequestProcess(request);
            if (!VAResultCode.IsSuccess(resultCode))
            {
                // Errors are reported under the CreateTreeNode action name, matching the request
                // sent.
                CalendarAddOnHelper.ThrowRequestProcessException(
                    CalendarAddOnHelper.RequestProcessErrorType.ResultCode,
                    CalendarAddOnHelper.TargetNames.BaseUnit.ToString(),
                    CalendarAddOnHelper.ActionNames.CreateTreeNode.ToString(),
                    resultCode);
                return;
            }
            // Success needs two codes: the controller's return value, and a uint result that the
            // handler places in OutParam. A non-uint OutParam is reported as missing, and a
            // failing uint is reported under its own value.
            if (!(request.OutParam is uint))
            {
                CalendarAddOnHelper.ThrowRequestProcessException(
                    CalendarAddOnHelper.RequestProcessErrorType.OutParam,
                    CalendarAddOnHelper.TargetNames.BaseUnit.ToString(),
                    CalendarAddOnHelper.ActionNames.CreateTreeNode.ToString(),
                    VAResultCode.Error(
                        VAResultCode.Module.CALENDAR_MAIN,
                        VAResultCode.Result.CLND_MAIN_RESULT_OUTPARAM_MISSING));
                return;
            }
            uint retValue = (uint)request.OutParam;
            if (!VAResultCode.IsSuccess(retValue))
            {
                CalendarAddOnHelper.ThrowRequestProcessException(
                    CalendarAddOnHelper.RequestProcessErrorType.OutParam,
                    CalendarAddOnHelper.TargetNames.BaseUnit.ToString(),
                    CalendarAddOnHelper.ActionNames.CreateTreeNode.ToString(),
                    retValue);
            }
        }

        /// <summary>イベントのツリーを再作成する</summary>
        public static void UpdateEventTree()
        {
            // ControllerがなければTreeViewのUIなし
            if (CalendarAddOnMain.IBaseUnitController == null)
            {
                return;
            }

            // ViewList再構築処理Request作成
            RequestParam request = new RequestParam
            {
                ActionName = CalendarAddOnHelper.ActionNames.UpdateTreeNode.ToString(),
                InParams = new List<Tuple<Type, object>>
                {
                    new Tuple<Type, object>(typeof(string), EventViewId)
                }
            };

            // ViewList再構築処理Request実行
            uint resultCode = CalendarAddOnMain.IBaseUnitController.RequestProcess(request);
            // The rebuild request names only the "Event" view ID, the same value CreateEventTree
            // puts under ViewId. Its result goes through the same two-stage check as
            // CreateEventTree, reported under UpdateTreeNode.
            if (!VAResultCode.IsSuccess(resultCode))
            {
                CalendarAddOnHelper.ThrowRequestProcessException(
                    CalendarAddOnHelper.RequestProcessErrorType.ResultCode,
                    CalendarAddOnHelper.TargetNames.BaseUnit.ToString(),
                    CalendarAddOnHelper.ActionNames.UpdateTreeNode.ToString(),
                    resultCode);
                return;
            }
            if (!(request.OutParam is uint))
            {
                CalendarAddOnHelper.ThrowRequestProcessException(
                    CalendarAddOnHelper.RequestProcessErrorType.OutParam,
                    CalendarAddOnHelper.TargetNames.BaseUnit.ToString(),
                    CalendarAddOnHelper.ActionNames.UpdateTreeNode.ToString(),
                    VAResultCode.Error(
                        VAResultCode.Module.CALENDAR_MAIN,
                        VAResultCode.Result.CLND_MAIN_RESULT_OUTPARAM_MISSING));
                return;
            }
            uint retValue = (uint)request.OutParam;
            if (!VAResultCode.IsSuccess(retValue))
            {
                CalendarAddOnHelper.ThrowRequestProcessException(
                    CalendarAddOnHelper.RequestProcessErrorType.OutParam,
                    CalendarAddOnHelper.TargetNames.BaseUnit.ToString(),
                    CalendarAddOnHelper.ActionNames.UpdateTreeNode.ToString(),
                    retValue);
            }
        }

        /// <summary>
        /// Sorts the caller's array in place with CompareEventMasterForTreeView and returns that
        /// same array, so the input is reordered too. Array.Sort throws ArgumentNullException for a
        /// null array.
        /// </summary>
        public static EventMasterData[] SortEventMaster(EventMasterData[] eventMasters)
        {
            Array.Sort(eventMasters, CompareEventMasterForTreeView);
            return eventMasters;
        }

        /// <summary>ソート用比較メソッド</summary>
        /// <param name="eventMaster1">イベントマスタ１</param>
        /// <param name="eventMaster2">イベントマスタ２</param>
        /// <returns></returns>
        private static int CompareEventMasterForTreeView(EventMasterData eventMaster1, EventMasterData eventMaster2)
        {
            int result = 0;
            // Null entries sort first. Among non-null masters, those with a StartDate come before
            // those without, dated ones in ascending date order, and ties (same date, or both
            // undated) fall back to Id. Example: A(date d, Id 5), B(no date, Id 1) and C(date d,
            // Id 3) sort as C, A, B.
            if (eventMaster1 == null)
            {
                if (eventMaster2 == null)
                {
                    result = 0;
                }
                else
                {
                    result = -1;
                }
            }
            else if (eventMaster2 == null)
            {
                result = 1;
            }
            else
            {
                DateTime? date1 = eventMaster1.StartDate;
                DateTime? date2 = eventMaster2.StartDate;

                if (date1.HasValue)
                {
                    if (date2.HasValue)
                    {
                        result = date1.Value.CompareTo(date2.Value);
                    }
                    else
                    {
                        result = -1;
                    }
                }
                else
                {
                    if (date2.HasValue)
                    {
                        result = 1;
                    }
                    else
                    {
                        result = 0;
                    }
                }

                // Id breaks ties so that equal-dated masters get a fixed order rather than
                // whatever Array.Sort, which is not stable, would leave.
                if (result == 0)
                {
                    result = eventMaster1.Id.CompareTo(eventMaster2.Id);
                }
            }

            return result;
        }

        /// <summary>イベントマスタのノード構成KeyValueリストを作成</summary>
        /// <param name="eventMaster">イベントマスタ</param>
        /// <returns>イベントマスタのノード構成KeyValueリスト</returns>
        private static Dictionary<string, object> MakeEventNodeDictionary(EventMasterData eventMaster)
        {
            Dictionary<string, object> eventMasterNode = new Dictionary<string, object>();

            // ViewName is the event view-type constant, then '/', then the master's Id, the same
            // shape CombineNodeId produces. NodeId is the fixed text "Calendar", and Caption is
            // the master's name.
            eventMasterNode.Add("ViewId", EventViewId);
            eventMasterNode.Add("ViewName", CommonDefine.AddOnThumbnailGroupViewTypeEvent + '/' + eventMaster.Id);
            eventMasterNode.Add("Caption", eventMaster.Name);
            eventMasterNode.Add("NodeId", "Calendar");

            //通常イメージ
            string iconFilePath = eventMaster.IconImagePath;
            ImageSource iconImage = null;
            // An empty icon path leaves the image null, but the key is still added, so all three
            // icon keys are always present. A path whose file is missing is first generated from
            // PrimaryImageFilePath and then loaded.
            if (!string.IsNullOrEmpty(iconFilePath))
            {
                if (!File.Exists(iconFilePath))
                {
                    EventDBHelper.CreateIcon(eventMaster.PrimaryImageFilePath,
                        iconFilePath,
                        CommonEventGlobalMenuIconType.Image);
                }

                iconImage = ImageHelper.LoadIcon(iconFilePath, CommonEventGlobalMenuIconType.Image);
            }
            eventMasterNode.Add("IconImage", iconImage);

            //押下時イメージ
            string iconFilePathButtonDown = eventMaster.IconImagePath_Selected;
            ImageSource iconImageButtonDown = null;
            if (!string.IsNullOrEmpty(iconFilePathButtonDown))
            {
                // Same create-if-missing-then-load steps, using the button-down icon type for both
                // creating and loading.
                if (!File.Exists(iconFilePathButtonDown))
                {
                    EventDBHelper.CreateIcon(eventMaster.PrimaryImageFilePath,
                        iconFilePathButtonDown,
                        CommonEventGlobalMenuIconType.ImageButtonDown);
                }
                iconImageButtonDown = ImageHelper.LoadIcon(iconFilePathButtonDown,
                    CommonEventGlobalMenuIconType.ImageButtonDown);
            }
            eventMasterNode.Add("IconImageButtonDown", iconImageButtonDown);

            //マウスオーバー時イメージ
            string iconFilePathMouseOver = eventMaster.IconImagePath_MouseOver;
            ImageSource iconImageMouseOver = null;
            if (!string.IsNullOrEmpty(iconFilePathMouseOver))
            {
                // Same steps again for the mouse-over icon.
                if (!File.Exists(iconFilePathMouseOver))
                {
                    EventDBHelper.CreateIcon(eventMaster.PrimaryImageFilePath,
                        iconFilePathMouseOver,
                        CommonEventGlobalMenuIconType.ImageMouseOver);
                }
                iconImageMouseOver = ImageHelper.LoadIcon(iconFilePathMouseOver,
                    CommonEventGlobalMenuIconType.ImageMouseOver);
            }
            eventMasterNode.Add("IconImageMouseOver", iconImageMouseOver);

            return eventMasterNode;
        }
    }
}
