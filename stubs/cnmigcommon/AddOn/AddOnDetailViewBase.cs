// Stand-in for the host application: the base of an add-on's start class that shows views and a detail
// view. The host calls the add-on's other public methods (gestures, tree, drop, database) by name, so
// they are not declared here.
using System.Collections.Generic;
using System.Windows;
using Selnevel.VeinApp.Common.AddOn.Defines;

namespace Selnevel.VeinApp.Common.AddOn
{
    public abstract class AddOnDetailViewBase
    {
        public bool IsInitialized { get; protected set; }

        public abstract uint Initialize(IBaseUnitController controller);

        public abstract uint Uninitialize();

        public abstract uint CreateView(Window owner, string viewName, out Dictionary<AddOnViewType, object> viewDictionary);

        public abstract uint Leave(string viewName, string currentAddOnName, string currentViewName);

        public abstract uint DestroyView(string viewName);

        public abstract uint CreateDetailView(Window owner, out Dictionary<AddOnViewType, object> detailViewDictionary);

        public abstract uint DestroyDetailView();
    }
}
