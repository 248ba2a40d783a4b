// Stand-in for the host application: the base of an edit add-on's start class.
// CreateView builds "<the add-on's namespace>.<viewName>(IAddOnMainAccessor)", as no add-on registers its view, unless
// the command line opened a project in a view (EditViewBase.CreateProposalProject): then it shows that one.
using System;
using System.Collections.Generic;
using System.Windows;
using Selnevel.VeinApp.Common.AddOn;
using Selnevel.VeinApp.Common.AddOn.Defines;
using Selnevel.VeinApp.Common.Defines;

namespace Selnevel.VeinApp.FuncUnit.CommonEdit
{
    public class AddOnEditMainBase : IAddOnMainAccessor
    {
        public bool IsInitialized { get; private set; }

        protected IBaseUnitController Controller { get; private set; }

        public virtual uint Initialize(IBaseUnitController controller)
        {
            if (controller == null)
            {
                return VAResultCode.Error(VAResultCode.Module.AddOn, VAResultCode.Result.AddOnParamError);
            }
            Controller = controller;
            IsInitialized = true;
            return VAResultCode.Success(VAResultCode.Module.AddOn);
        }

        public virtual uint Uninitialize()
        {
            if (view != null && view.DataManager != null)
            {
                // The edit screen closes with the add-on: its work project is saved, then the screen ends.
                view.DataManager.SaveProjectData();
                view.DataManager.Destroy();
            }
            view = null;
            IsInitialized = false;
            Controller = null;
            return VAResultCode.Success(VAResultCode.Module.AddOn);
        }

        public virtual uint CreateView(Window owner, string viewName, out Dictionary<AddOnViewType, object> viewDictionary)
        {
            viewDictionary = new Dictionary<AddOnViewType, object>();
            if (!IsInitialized)
            {
                return VAResultCode.Error(VAResultCode.Module.AddOn, VAResultCode.Result.AddOnNotInitialized);
            }
            var viewType = GetType().Assembly.GetType(GetType().Namespace + "." + viewName);
            if (viewType == null || !typeof(EditViewBase).IsAssignableFrom(viewType))
            {
                return VAResultCode.Error(VAResultCode.Module.AddOn, VAResultCode.Result.AddOnParamError);
            }
            if (view == null)
            {
                view = (EditViewBase)Activator.CreateInstance(viewType, (IAddOnMainAccessor)this);
            }
            viewDictionary[AddOnViewType.ContentAreaControl] = view.CreateContent();
            return VAResultCode.Success(VAResultCode.Module.AddOn);
        }

        private EditViewBase view;

        /// <summary>
        /// The material pictures that the host hands the add-on's project, if any.
        /// </summary>
        internal IList<string> MaterialPictures
        {
            get
            {
                var controller = Controller as BaseUnitController;
                return controller == null ? null : controller.MaterialPictures;
            }
        }

        /// <summary>
        /// The edit screen whose project is open (a proposal project opened by the command line), shown by CreateView.
        /// </summary>
        internal EditViewBase View
        {
            set { view = value; }
        }
    }
}
