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
        private List<Tuple<string, object>> informationData;

        public ApplicationCurrentDataModel()
        {
            VATreeViewDataModel = new VATreeViewDataModel();
        }

        public List<Tuple<string, object>> InformationData
        {
            get { return informationData; }
            set
            {
                informationData = value;
                OnPropertyChanged("InformationData");
            }
        }

        public VATreeViewDataModel VATreeViewDataModel { get; private set; }
    }
}
