// Stand-in for the host application: one page shown in the edit screen.
using System.Windows;
using System.Windows.Controls;
using Selnevel.VeinApp.FuncUnit.CommonEdit.Dialog;

namespace Selnevel.VeinApp.FuncUnit.CommonEdit.Page
{
    public class PageView : Canvas
    {
        public string PageId { get; set; }

        public PageManagerBase Manager { get; private set; }

        public virtual void Initialize(PageManagerBase parent, string pageId, Size pageSize, BackgroundSettingData backgroundSettings)
        {
            Manager = parent;
            PageId = pageId;
            Width = pageSize.Width;
            Height = pageSize.Height;
        }

        public virtual void Uninitialize()
        {
            Children.Clear();
        }

        public virtual void RestorationSetting(PageUse use)
        {
        }
    }
}
