// Stand-in for the host application: the host's controller, created by stubs/Host and the tests.
namespace Selnevel.VeinApp.Common.AddOn
{
    public class BaseUnitController : IBaseUnitController
    {
        public uint RequestProcess(RequestParam requestParam)
        {
            Answer(requestParam);
            return Selnevel.VeinApp.Common.Defines.VAResultCode.Success(Selnevel.VeinApp.Common.Defines.VAResultCode.Module.AddOn);
        }

        /// <summary>What shows a view (add-on name, view name) for the host; set by stubs/Host.</summary>
        public System.Func<string, string, uint> ViewDisplayer { get; set; }

        /// <summary>What calls the add-on's public method of a name with arguments for the host; set by stubs/Host.</summary>
        public System.Func<string, object[], object> AddOnCaller { get; set; }

        /// <summary>What shows (true) or leaves (false) the add-on's detail view for the host; set by stubs/Host.</summary>
        public System.Func<bool, uint> DetailViewDisplayer { get; set; }

        /// <summary>The add-ons that the host opens for another add-on's button action or workshop option; set by stubs/Host.</summary>
        public System.Collections.Generic.ICollection<string> OpenableAddOns { get; set; } = new string[0];

        /// <summary>What opens an add-on (name, view name, its material pictures) in a window of its own; set by stubs/Host.</summary>
        public System.Func<string, string, System.Collections.Generic.IList<string>, uint> AddOnOpener { get; set; }

        /// <summary>The material pictures that the host hands this add-on's project (a folder's pictures, or another add-on's SetImages).</summary>
        public System.Collections.Generic.IList<string> MaterialPictures { get; set; }

        // The pictures that SetImages handed to an add-on, by its name, until the add-on is opened.
        private readonly System.Collections.Generic.Dictionary<string, System.Collections.Generic.IList<string>> handedImages = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.IList<string>>();

        /// <summary>The roots of the host's navigation tree, answered to GetTreeRootItems; stubs/Host adds them.</summary>
        public System.Collections.Generic.List<Selnevel.VeinApp.Common.Interface.TreeItemInfo> TreeRootItems { get; private set; }
            = new System.Collections.Generic.List<Selnevel.VeinApp.Common.Interface.TreeItemInfo>();

        /// <summary>What shows the navigation tree again when its nodes change; set by stubs/Host.</summary>
        public System.Action TreeChanged { get; set; }

        /// <summary>
        /// Asks the add-on again for the child nodes of the named root (its GetChildren with the root's node).
        /// </summary>
        public void UpdateTreeNode(string viewName)
        {
            var root = TreeRootItems.Find(item => item.ItemId == viewName);
            if (root == null || AddOnCaller == null)
            {
                return;
            }

            var children = (System.Collections.Generic.IList<System.Collections.Generic.Dictionary<string, object>>)AddOnCaller("GetChildren", new object[] { root.Node });
            root.Children = System.Linq.Enumerable.ToList(System.Linq.Enumerable.Select(children, child => new Selnevel.VeinApp.Common.Interface.TreeItemInfo(child)));
            if (TreeChanged != null)
            {
                TreeChanged();
            }
        }

        private readonly Selnevel.VeinApp.Common.DataModel.ApplicationCurrentDataModel currentDataModel = new Selnevel.VeinApp.Common.DataModel.ApplicationCurrentDataModel();

        /// <summary>
        /// The host's answers an add-on's requests depend on: its current data model, the action buttons
        /// of the add-on's XML, the tree roots and their nodes, the views and gestures the host hands back to the add-on, and
        /// the message boxes and dialogs it shows (a dialog closes when its view model closes).
        /// </summary>
        private void Answer(RequestParam requestParam)
        {
            switch (requestParam == null ? null : requestParam.ActionName)
            {
                case "GetCurrentDataModel":
                    requestParam.OutParam = currentDataModel;
                    break;
                case "GetButtonItemDictionaries":
                    requestParam.OutParam = GetButtonItemDictionaries(requestParam.InParams == null || requestParam.InParams.Count == 0 ? null : requestParam.InParams[0].Item2 as string);
                    break;
                case "DisplayView":
                    // The host shows the named view of the named add-on; its result is the answer.
                    requestParam.OutParam = ViewDisplayer == null || requestParam.InParams == null || requestParam.InParams.Count < 2
                        ? Selnevel.VeinApp.Common.Defines.VAResultCode.Success(Selnevel.VeinApp.Common.Defines.VAResultCode.Module.AddOn)
                        : ViewDisplayer((string)requestParam.InParams[0].Item2, (string)requestParam.InParams[1].Item2);
                    break;
                case "JudgeGesture":
                case "ExecuteGesture":
                    // The host hands a menu or key gesture to the add-on's method of that name.
                    requestParam.OutParam = AddOnCaller == null || requestParam.InParams == null
                        ? (object)false
                        : AddOnCaller(requestParam.ActionName, requestParam.InParams.ConvertAll(param => param.Item2).ToArray());
                    break;
                case "ChangeDetailView":
                case "UndoDetailView":
                    // The host shows (or leaves) the add-on's detail view; its result is the answer.
                    requestParam.OutParam = DetailViewDisplayer == null
                        ? Selnevel.VeinApp.Common.Defines.VAResultCode.Success(Selnevel.VeinApp.Common.Defines.VAResultCode.Module.AddOn)
                        : DetailViewDisplayer(requestParam.ActionName == "ChangeDetailView");
                    break;
                case "GetTreeRootItems":
                    requestParam.OutParam = TreeRootItems.ConvertAll<Selnevel.VeinApp.Common.Interface.ITreeItemInfo>(item => item);
                    break;
                case "UpdateTreeNode":
                case "CreateTreeNode":
                    // The nodes under a root (named, or the root of the new node's "ViewId") are asked for again.
                    var node = requestParam.InParams[0].Item2;
                    UpdateTreeNode(node as string ?? (string)((System.Collections.Generic.Dictionary<string, object>)node)["ViewId"]);
                    requestParam.OutParam = Selnevel.VeinApp.Common.Defines.VAResultCode.Success(Selnevel.VeinApp.Common.Defines.VAResultCode.Module.AddOn);
                    break;
                case "CanExecuteButtonAction":
                    requestParam.OutParam = AddOnOpener != null && OpenableAddOns.Contains(requestParam.InParams[0].Item2 as string);
                    break;
                case "SetImages":
                    handedImages[requestParam.TargetName ?? string.Empty] = (System.Collections.Generic.IList<string>)requestParam.InParams[0].Item2;
                    requestParam.OutParam = Selnevel.VeinApp.Common.Defines.VAResultCode.Success(Selnevel.VeinApp.Common.Defines.VAResultCode.Module.AddOn);
                    break;
                case "ExecuteButtonAction":
                    // The host opens the named add-on with the pictures handed to it; an add-on it doesn't start only reports success.
                    var target = requestParam.InParams[0].Item2 as string ?? string.Empty;
                    System.Collections.Generic.IList<string> pictures;
                    handedImages.TryGetValue(target, out pictures);
                    handedImages.Remove(target);
                    requestParam.OutParam = AddOnOpener != null && OpenableAddOns.Contains(target)
                        ? AddOnOpener(target, requestParam.InParams[1].Item2 as string, pictures)
                        : Selnevel.VeinApp.Common.Defines.VAResultCode.Success(Selnevel.VeinApp.Common.Defines.VAResultCode.Module.AddOn);
                    break;
                case "ShowMessageBox":
                    requestParam.OutParam = ShowMessageBox(requestParam.InParams.ConvertAll(param => param.Item2).ToArray());
                    break;
                case "ShowDialog":
                    var dialog = requestParam.InParams == null || requestParam.InParams.Count == 0 ? null : requestParam.InParams[0].Item2 as Selnevel.VeinApp.Common.CommonClasses.DialogViewModel;
                    if (dialog != null)
                    {
                        ShowDialog(dialog);
                    }

                    requestParam.OutParam = Selnevel.VeinApp.Common.Defines.VAResultCode.Success(Selnevel.VeinApp.Common.Defines.VAResultCode.Module.AddOn);
                    break;
                default:
                    // The host's other units (OCR, image fix, workshops) are not there: asked whether they can act, they answer no; told to act, they
                    // report success.
                    if (requestParam != null && requestParam.ActionName != null)
                    {
                        requestParam.OutParam = requestParam.ActionName.StartsWith("CanExecute", System.StringComparison.Ordinal)
                            ? (object)false
                            : Selnevel.VeinApp.Common.Defines.VAResultCode.Success(Selnevel.VeinApp.Common.Defines.VAResultCode.Module.AddOn);
                    }

                    break;
            }
        }

        // One action button of each ActionControlElement of the add-on's XML: its children's texts
        // (ControlType, FunctionId, ViewId, ...) under their names.
        private static System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, object>> GetButtonItemDictionaries(string xml)
        {
            var items = new System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, object>>();
            if (!string.IsNullOrEmpty(xml))
            {
                foreach (var element in System.Xml.Linq.XDocument.Parse(xml).Descendants("ActionControlElement"))
                {
                    var item = new System.Collections.Generic.Dictionary<string, object>();
                    foreach (var child in element.Elements())
                    {
                        item[child.Name.LocalName] = child.Value;
                    }

                    items.Add(item);
                }
            }

            return items;
        }

        // Asks the user (message, buttons, icon, default answer) and returns the answer.
        private static object ShowMessageBox(object[] args)
        {
            return System.Windows.MessageBox.Show((string)args[0], string.Empty, (System.Windows.MessageBoxButton)args[1],
                (System.Windows.MessageBoxImage)args[2], (System.Windows.MessageBoxResult)args[3]);
        }

        // Kept apart from Answer, so answering other requests touches no WPF type (tests run without WPF).
        private static void ShowDialog(Selnevel.VeinApp.Common.CommonClasses.DialogViewModel dialog)
        {
            if (System.Windows.Application.Current == null)
            {
                return;
            }

            var wait = dialog as Selnevel.VeinApp.Common.WaitDialogViewModel;
            var window = new System.Windows.Window { Content = wait == null ? (object)dialog : wait.Message, Title = wait == null ? string.Empty : wait.Title, SizeToContent = System.Windows.SizeToContent.WidthAndHeight, WindowStyle = dialog.WindowStyle, AllowsTransparency = dialog.AllowsTransparency };
            // A wait dialog is closed by the add-on's worker thread, and again when it is disposed; its close box
            // closes it only where the add-on enables it (IsCloseButtonEnabled).
            var closedByDialog = false;
            System.EventHandler close = (sender, e) =>
            {
                closedByDialog = true;
                window.Dispatcher.Invoke(new System.Action(window.Close));
            };
            dialog.Closed += close;
            window.Closed += (sender, e) => dialog.Closed -= close;
            if (wait != null)
            {
                window.ContentRendered += (sender, e) => wait.OnShown();
                window.Closing += (sender, e) => e.Cancel = !wait.IsCloseButtonEnabled && !closedByDialog;
            }

            window.ShowDialog();
        }
    }
}
