// Stand-in for the host application: the data behind one thumbnail of the host's thumbnail views.
using Selnevel.VeinApp.Common.CommonClasses;

namespace Selnevel.VeinApp.CommonCustomControl.DataModel
{
    public class ThumbnailViewItemDataModel : DataModelBase
    {
        private string fileName;

        public string FileName
        {
            get { return fileName; }
            set
            {
                fileName = value;
                OnPropertyChanged("FileName");
            }
        }
    }
}
