// Stand-in for the host application: what the detail view shows (the files and the selected one) and
// the add-on's call backs, context menu and action buttons.
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Selnevel.VeinApp.Common.AddOn;

namespace Selnevel.VeinApp.Helper.DetailView
{
    public class DetailViewSettings
    {
        public DetailViewSettings()
        {
            PathList = new List<Dictionary<string, object>>();
        }

        public Window OwnerWindow { get; set; }

        public IBaseUnitController IBaseUnitController { get; set; }

        public DetailViewCallback UpdateAction { get; set; }

        public DetailViewCallback CloseAction { get; set; }

        public DetailViewCallback DeleteAction { get; set; }

        public ContextMenu ContextMenu { get; set; }

        public FrameworkElement ActionButtonView { get; set; }

        public Dictionary<string, Image> ChangeBtnImageDic { get; set; }

        public Dictionary<string, Image> ChangeDetailBtnImageDic { get; set; }

        public IList<Dictionary<string, object>> PathList { get; private set; }

        public int SelectedIndex { get; set; }

        public void SetPathList(IList<Dictionary<string, object>> pathList)
        {
            PathList = pathList;
        }
    }
}
