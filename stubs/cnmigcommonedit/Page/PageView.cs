// Stand-in for the host application: one page shown in the edit screen.
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Selnevel.VeinApp.FuncUnit.CommonEdit.Dialog;
using Selnevel.VeinApp.FuncUnit.CommonEdit.PictureSlot;

namespace Selnevel.VeinApp.FuncUnit.CommonEdit.Page
{
    public class PageView : Canvas
    {
        public string PageId { get; set; }

        public PageView()
        {
            PictureSlotList = new List<SlotCanvas>();
        }

        public SlotCanvas BackgroundLayer { get; set; }

        public IList<SlotCanvas> PictureSlotList { get; private set; }

        public double ScrollHorizontalOffset { get; set; }

        public double ScrollVerticalOffset { get; set; }

        public bool FitScaleFlg { get; set; }

        public double ScaleValue { get; set; }

        public virtual void Initialize(PageManagerBase parent, string pageId, Size pageSize, BackgroundSettingData backgroundSettings)
        {
            Manager = parent;
            PageId = pageId;
            Width = pageSize.Width;
            Height = pageSize.Height;
            BackgroundLayer = new SlotCanvas { Width = Width, Height = Height, Mode = SlotMode.Background, BackgroundSetting = backgroundSettings };
        }

        public virtual void Uninitialize()
        {
            Children.Clear();
        }

        public virtual void RestorationSetting(PageUse use)
        {
        }

        /// <summary>
        /// Stacks the background and then the picture slots as the page's children.
        /// </summary>
        public void SetLayer()
        {
            Children.Clear();
            if (BackgroundLayer != null)
            {
                Children.Add(BackgroundLayer);
            }
            foreach (var slot in PictureSlotList)
            {
                Children.Add(slot);
            }
        }

        public void HideControl(bool isHide)
        {
        }

        public PageManagerBase Manager { get; private set; }
    }
}
