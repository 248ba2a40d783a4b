// Stand-in for the host application: the data behind one item of the host's thumbnail list boxes: its file
// and the decoded picture. It keeps no WPF-typed field, so project models built on it load where WPF is absent.
using System.Windows.Media;
using Selnevel.VeinApp.CommonCustomControl.CommonImage;
using Selnevel.VeinApp.CommonCustomControl.DataModel;

namespace Selnevel.VeinApp.FuncUnit.CommonEvent.CommonThumbnailGroupViewer
{
    public class ListBoxItemDataModel : ThumbnailViewItemDataModel
    {
        private static readonly VAThumbnailImage thumbnailImage = new VAThumbnailImage();
        private string fullPath;

        public string FullPath
        {
            get { return fullPath; }
            set
            {
                fullPath = value;
                OnPropertyChanged("FullPath");
            }
        }

        public string UniqueKey { get; private set; }

        public VAThumbnailImage VAThumbnailImage
        {
            get { return thumbnailImage; }
        }

        public void UpdateUniqueKey(string uniqueKey)
        {
            UniqueKey = uniqueKey;
        }

        public virtual ImageSource Decode()
        {
            return VAThumbnailImage.DecodeForDBRegistFile(FullPath);
        }
    }
}
