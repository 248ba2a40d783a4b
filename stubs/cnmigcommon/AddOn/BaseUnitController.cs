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

        private readonly Selnevel.VeinApp.Common.DataModel.ApplicationCurrentDataModel currentDataModel = new Selnevel.VeinApp.Common.DataModel.ApplicationCurrentDataModel();

        /// <summary>
        /// The host's answers that an add-on's start depends on: its current data model, the (here
        /// empty) action buttons and tree roots, and a shown dialog, which closes when its view model
        /// closes.
        /// </summary>
        private void Answer(RequestParam requestParam)
        {
            switch (requestParam == null ? null : requestParam.ActionName)
            {
                case "GetCurrentDataModel":
                    requestParam.OutParam = currentDataModel;
                    break;
                case "GetButtonItemDictionaries":
                    requestParam.OutParam = new System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, object>>();
                    break;
                case "DisplayView":
                    // The host shows the named view of the named add-on; its result is the answer.
                    requestParam.OutParam = ViewDisplayer == null || requestParam.InParams == null || requestParam.InParams.Count < 2
                        ? Selnevel.VeinApp.Common.Defines.VAResultCode.Success(Selnevel.VeinApp.Common.Defines.VAResultCode.Module.AddOn)
                        : ViewDisplayer((string)requestParam.InParams[0].Item2, (string)requestParam.InParams[1].Item2);
                    break;
                case "GetTreeRootItems":
                    requestParam.OutParam = new System.Collections.Generic.List<Selnevel.VeinApp.Common.Interface.ITreeItemInfo>();
                    break;
                case "ShowDialog":
                    var dialog = requestParam.InParams == null || requestParam.InParams.Count == 0 ? null : requestParam.InParams[0].Item2 as Selnevel.VeinApp.Common.CommonClasses.DialogViewModel;
                    if (dialog != null)
                    {
                        ShowDialog(dialog);
                    }

                    break;
            }
        }

        // Kept apart from Answer, so answering other requests touches no WPF type (tests run without WPF).
        private static void ShowDialog(Selnevel.VeinApp.Common.CommonClasses.DialogViewModel dialog)
        {
            if (System.Windows.Application.Current == null)
            {
                return;
            }

            var window = new System.Windows.Window { Content = dialog, SizeToContent = System.Windows.SizeToContent.WidthAndHeight, WindowStyle = dialog.WindowStyle, AllowsTransparency = dialog.AllowsTransparency };
            dialog.Closed += (sender, e) => window.Close();
            window.ShowDialog();
        }
    }
}
