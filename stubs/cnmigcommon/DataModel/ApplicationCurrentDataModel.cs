// Stand-in for the host application: the host's current state that add-ons read and set (the information
// panel's rows, the navigation tree's current node).
using System;
using System.Collections.Generic;
using Selnevel.VeinApp.Common.CommonClasses;
using Selnevel.VeinApp.Common.Interface;

namespace Selnevel.VeinApp.Common.DataModel
{
    public class ApplicationCurrentDataModel : DataModelBase
    {
        private IList<Tuple<string, object>> informationData;

        public ApplicationCurrentDataModel()
        {
            VATreeViewDataModel = new VATreeViewDataModel();
        }

        public IList<Tuple<string, object>> InformationData
        {
            get { return informationData; }
            set
            {
                informationData = value;
                OnPropertyChanged("InformationData");
            }
        }

        public VATreeViewDataModel VATreeViewDataModel { get; private set; }

        /// <summary>An object an add-on keeps across its screens (the last screen's type).</summary>
        public object TransitHoldObject { get; set; }

        private ApplicationSettingDataModel applicationSettingDataModel;

        public ApplicationSettingDataModel ApplicationSettingDataModel
        {
            get
            {
                if (applicationSettingDataModel == null)
                {
                    applicationSettingDataModel = new ApplicationSettingDataModel();
                }

                return applicationSettingDataModel;
            }
        }
    }
}
