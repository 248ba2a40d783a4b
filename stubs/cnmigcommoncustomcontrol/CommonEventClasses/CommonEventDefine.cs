// Stand-in for the host application: common values of the event screens.
using System.Windows;

namespace Selnevel.VeinApp.FuncUnit.CommonEvent.CommonClasses
{
    public static class CommonEventDefine
    {
        /// <summary>The border around a thumbnail.</summary>
        public static Thickness DefaultThumbnailBorder
        {
            get { return new Thickness(1); }
        }
    }
}
