/*
 * Calendar panel built on CommonListBoxGroupViewPanel that turns a pending jump into a scroll
 * offset and can suspend layout. ExecuteJumpTarget finds the item index of a target day or month
 * and calls BringIndexIntoView. GetJumpVerticalOffset turns the realized container at JumpIndex
 * into a vertical offset, using ChildrenRectTable and the view model's header sizes, then resets
 * JumpIndex. While IsStopMeasureAndArrange is true, measure and arrange return their input size
 * without touching children.
 */
namespace Selnevel.VeinApp.FuncUnit.Calendar.Main.Common
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using Selnevel.VeinApp.FuncUnit.CommonEvent.CommonThumbnailGroupViewer;

    /// <summary>
    /// カレンダー用ViewPanel
    /// </summary>
    public class CalendarViewPanel : CommonListBoxGroupViewPanel
    {
        /// <summary>
        /// 対象Indexの現在のVerticalOffsetを取得する
        /// </summary>
        /// <param name="jumpIndex">ジャンプするIndex</param>
        /// <returns>対象Indexの現在のVerticalOffset</returns>
        protected override double GetJumpVerticalOffset(int jumpIndex)
        {
            var items = ItemsControl.GetItemsOwner(this);
            var generator = this.ItemContainerGenerator;
            double verticalOffset = -1;

            // Only realized children are searched; if the container for JumpIndex is not
            // generated, -1 is returned and JumpIndex stays set.
            for (var i = 0; i < this.Children.Count; i++)
            {
                var index = generator.IndexFromGeneratorPosition(new GeneratorPosition(i, 0));

                if (index == this.JumpIndex)
                {
                    Rect bound = this.ChildrenRectTable[index];

                    var month = items.Items[index] as CalendarGroup.CalendarGroupMonthViewModel;

                    if (month != null)
                    {
                        var y = 0d;

                        // For a month with a positive JumpOffset, the offset is rescaled from the
                        // old row height to the current day cell width, and the week header and
                        // list margin are added. Example: JumpOffset 60, DayCellWidth 30 and
                        // OldRowHeight 60 give ratio 0.5; with HeaderWeekHeight 20 and margin top
                        // 4, y is 20 + 4 + 30 + 1 = 55.
                        if (this.JumpOffset > 0 && month.DayCellWidth > 0 && this.OldRowHeight > 0)
                        {
                            var ratio = month.DayCellWidth / this.OldRowHeight;
                            y = month.HeaderWeekHeight + month.ThumbnailListBoxMargin.Top + (this.JumpOffset * ratio) + 1;
                        }

                        // The target lands one unit above the end of the month header, plus y;
                        // with bound.Y 1000, HeaderHeight 40 and the y above, the result is 1039 +
                        // 55 = 1094.
                        verticalOffset = ((bound.Y + month.HeaderHeight) - 1) + y;
                    }
                    else
                    {
                        var oneDay = items.Items[index] as Main.Calendar.ViewModel.CalendarExpandDayViewModel;

                        if (oneDay != null)
                        {
                            // Day items skip their header the same way; any other item uses its
                            // top edge.
                            verticalOffset = (bound.Y + oneDay.HeaderHeight) - 1;
                        }
                        else
                        {
                            verticalOffset = bound.Y;
                        }
                    }

                    // Clearing JumpIndex makes the jump apply once; later calls find no match
                    // until a new index is set.
                    this.JumpIndex = -1;

                    break;
                }
            }

            return verticalOffset;
        }

        /// <summary>
        /// パネル自身のScrollInterface経由ではなくてルートパネルのScrollInterfaceから画面スクロールを行う
        /// </summary>
        /// <param name="panel">表示画面のルートパネル</param>
        /// <param name="target">ジャンプ先</param>
        protected override void ExecuteJumpTarget(CommonListBoxGroupViewPanel panel, object target)
        {
            var oneDay = target as Main.Calendar.ViewModel.CalendarExpandDayViewModel;
            var onMonth = target as CalendarGroup.CalendarGroupMonthViewModel;
            var items = ItemsControl.GetItemsOwner(panel);
            // Starts at -1 for a day or month, so one that is not found leaves the view where it
            // is through the negative check further down.
            var exeIndex = (oneDay != null || onMonth != null) ? -1 : 0;

            if (oneDay != null)
            {
                // The search stops at the first non-day item and leaves the view unchanged; dates
                // are compared by their Date part only, so the time of day is ignored.
                for (var index = 0; index < items.Items.Count; index++)
                {
                    var oneDayViewModel = items.Items[index] as Main.Calendar.ViewModel.CalendarExpandDayViewModel;

                    if (oneDayViewModel == null)
                    {
                        return;
                    }

                    if (DateTime.Compare(oneDay.Day.Date, oneDayViewModel.Day.Date) == 0)
                    {
                        exeIndex = index;
                        break;
                    }
                }
            }
            else if (onMonth != null)
            {
                // Same search for months, but the Month values must be equal as full DateTime
                // values.
                for (var index = 0; index < items.Items.Count; index++)
                {
                    var monthViewModel = items.Items[index] as CalendarGroup.CalendarGroupMonthViewModel;

                    if (monthViewModel == null)
                    {
                        return;
                    }

                    if (DateTime.Compare(onMonth.Month, monthViewModel.Month) == 0)
                    {
                        exeIndex = index;
                        break;
                    }
                }
            }

            if (exeIndex < 0)
            {
                return;
            }

            // A target that is neither a day nor a month keeps exeIndex 0 and scrolls to the first
            // item.
            this.BringIndexIntoView(exeIndex);
        }

        /// <summary>
        /// ジャッンプするIndexを取得または設定する。
        /// </summary>
        public new int JumpIndex
        {
            // Reads and writes the base class JumpIndex unchanged.
            get
            {
                return base.JumpIndex;
            }

            set
            {
                base.JumpIndex = value;
            }
        }

        /// <summary>
        /// 日表示でRowHeightはDayスクロール先の開始位置に設定する時にだけ使用する、
        /// 週と月はCaptionも含めて画面表示しているので、単純にjumpOffsetを０に設定している。
        /// </summary>
        public double JumpOffset { get; set; }
        
        /// <summary>
        /// 日表示の遷移前の変更前のRowHeightはDayスクロール先の開始位置に設定する時にだけ使用する
        /// </summary>
        public double OldRowHeight { get; set; }

        /// <summary>
        /// Index検索を行う
        /// </summary>
        /// <param name="obj">DependencyObject</param>
        /// <returns>Index</returns>
        public int IndexFromContainer(DependencyObject obj)
        {
            // int.MinValue signals a generator that is not an ItemContainerGenerator, distinct
            // from the -1 that ItemContainerGenerator.IndexFromContainer returns for an unknown
            // container.
            var gene = this.ItemContainerGenerator as ItemContainerGenerator;

            if (gene == null)
            {
                return int.MinValue;
            }

            return gene.IndexFromContainer(obj);
        }

        /// <summary>
        /// 一時的に、ChildrenRectTableを更新すると処理したくない時に、Trueに設定する。
        /// </summary>
        public bool IsStopMeasureAndArrange { get; set; }

        /// <summary>
        /// ContentAreaに収まるようにメジャーをする
        /// </summary>
        /// <param name="availableSize">ContentAreaのサイズ</param>
        /// <returns>上層に反映するサイズ</returns>
        protected override Size MeasureOverride(Size availableSize)
        {
            // While suspended, the available size is reported as the desired size and the base
            // measure, which lays out the children, is skipped.
            if (this.IsStopMeasureAndArrange)
            {
                return availableSize;
            }

            return base.MeasureOverride(availableSize);
        }

        /// <summary>
        /// Measureメソッドで算出したサイズに合わせてアレンジ
        /// </summary>
        /// <param name="finalSize">Measureメソッドで算出したサイズ</param>
        /// <returns>上層に反映するサイズ</returns>
        protected override Size ArrangeOverride(Size finalSize)
        {
            // Arrange is skipped the same way, so children keep their last arranged positions
            // until an arrange runs with the flag cleared.
            if (this.IsStopMeasureAndArrange)
            {
                return finalSize;
            }

            return base.ArrangeOverride(finalSize);
        }
   }
}
