/*
 * Virtualizing panel for the calendar's expanded day view that scrolls itself and keeps some
 * off-screen containers alive. CreateHiddenItems realizes the first and last items, plus the
 * nearest day view models with thumbnails before and after the visible range, and records those
 * two indices. CleanUpItems removes every out-of-range container except those, the first and last
 * items, and the item at SelectedIndex, so CreateHiddenItems must run first for the recorded
 * indices to be current. MakeVisible scrolls just enough to show a list item unless the
 * DoMakeVisible delegate vetoes it. Loading creates the command that sets
 * IsUpdateAllChildrenRectTable, and unloading clears it.
 */
namespace Selnevel.VeinApp.FuncUnit.Calendar.Main.Calendar
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;
    using System.Windows.Media;
    using Selnevel.VeinApp.Common.CommonClasses;
    using Selnevel.VeinApp.FuncUnit.CommonEvent.CommonThumbnailGroupViewer;

    /// <summary>
    /// カレンダー詳細用ViewPanel
    /// </summary>
    public class CalendarExpandViewPanel : Common.CalendarViewPanel, System.Windows.Controls.Primitives.IScrollInfo
    {
        #region フィールド

        /// <summary>
        /// Item indices of the nearest day before and after the visible range whose thumbnail list
        /// is non-empty, written by CreateHiddenItems and read by CleanUpItems; -1 means none was
        /// found and matches no item index.
        /// </summary>
        private int hasChildrenBackwardIndex = -1;
        private int hasChildrenForwardIndex = -1;

        #endregion

        #region パブリックフィールド

        #region IScrollInfo依存関係プロパティ

        /// <summary>
        /// ChildrenRectTableプロパティ を再設定するIsUpdateAllChildrenRectTableの　SetIsUpdateAllChildrenRectTableCommand 依存関係プロパティ
        /// </summary>
        public static readonly DependencyProperty SetIsUpdateAllChildrenRectTableCommandProperty =
            DependencyProperty.Register("SetIsUpdateAllChildrenRectTableCommand", typeof(ICommand), typeof(CalendarExpandViewPanel));

        #endregion IScrollInfo依存関係プロパティ

        #region IScrollInfoプロパティ

        #region IScrollInfoクラスのプロパティ設定処理

        /// <summary>
        /// SetIsUpdateAllChildrenRectTableの　SetIsUpdateAllChildrenRectTableCommands に ハンドルされていれば発行する。
        /// </summary>
        public ICommand SetIsUpdateAllChildrenRectTableCommand
        {
            get
            {
                return (ICommand)GetValue(SetIsUpdateAllChildrenRectTableCommandProperty);
            }

            set
            {
                SetValue(SetIsUpdateAllChildrenRectTableCommandProperty, value);
            }
        }

        #endregion IScrollInfoクラスのプロパティ設定処理

        #endregion IScrollInfoプロパティ

        #endregion

        #region テキストフィールド

        /// <summary>
        /// ChildrenRectTableを全て更新するかどうかを取得または設定する
        /// </summary>
        public bool IsUpdateAllChildrenRectTable
        {
            // Both accessors pass straight through to the isUpdateAllChildrenRectTable field;
            // setting it raises no change notification and requests no new layout here.
            get
            {
                return this.isUpdateAllChildrenRectTable;
            }

            set
            {
                isUpdateAllChildrenRectTable = value;
            }
        }
     
        /// <summary>
        /// MakeVisibleが処理する時にはこの関数でtrueを返すかどうか条件判断させるためにデリゲートを提供する。
        /// 呼び出し側からデリゲートを設定する
        /// </summary>
        public Func<bool> DoMakeVisible { get; set; }

        /// <summary>
        /// isUpdateAllChildrenRectTable を更新する。
        /// </summary>
        /// <param name="isUpdateAllChildrenRectTable">isUpdateAllChildrenRectTable</param>
        public void SetIsUpdateAllChildrenRectTable(bool isUpdateAllChildrenRectTable)
        {
            // Method form of the setter, so it can be wrapped in the command created in OnLoaded.
            this.IsUpdateAllChildrenRectTable = isUpdateAllChildrenRectTable;
        }

        #endregion テキストフィールド

        #region メソッド

        #region IScrollInfoメソッド

        #region IScrollInfoクラスのメソッド実装

        /// <summary>
        /// 選択時に境界内に収まるように移動する
        /// DoMakeVisibleデリゲートがfalseを返した場合は移動しない。
        /// </summary>
        /// <param name="visual">prop.Visual</param>
        /// <param name="rectangle">prop.rectangle</param>
        /// <returns>prop.rectangle</returns>
        public Rect MakeVisible(Visual visual, Rect rectangle)
        {
            // A null delegate means no veto; when it is set and returns false, nothing scrolls and
            // the rectangle is returned as given.
            if (this.DoMakeVisible != null)
            {
                if (!this.DoMakeVisible())
                {
                    return rectangle;
                }
            }

            // Only ListViewItem containers are scrolled, since the item's ActualHeight is needed;
            // any other visual is left alone.
            ListViewItem item = visual as ListViewItem;
            if (item == null)
            {
                return rectangle;
            }

            // The item's top-left corner, taken in this panel's coordinates, gives its Y on the
            // same scale as VerticalOffset.
            GeneralTransform transform = visual.TransformToAncestor(this);
            Point location = transform.Transform(new Point(0.0, 0.0));
            // Bottom edge below the viewport: scroll down by the overflow. Example: Y 500, height
            // 40, offset 200 and viewport 300 give 540 > 500, so the offset moves by 40 to 240 and
            // the item's bottom meets the viewport's bottom.
            if (location.Y + item.ActualHeight > this.VerticalOffset + this.ViewportHeight)
            {
                var scrollRange = (location.Y + item.ActualHeight) - (this.VerticalOffset + this.ViewportHeight);
                this.SetVerticalOffset(this.VerticalOffset + scrollRange);
                return rectangle;
            }

            // Top edge above the viewport: scroll up so the tops align. Example: Y 150 with offset
            // 200 gives a range of -50 and a new offset of 150. This is checked after the bottom
            // case, so an item taller than the viewport ends bottom-aligned.
            if (location.Y < this.VerticalOffset)
            {
                var scrollRange = location.Y - this.VerticalOffset;
                this.SetVerticalOffset(this.VerticalOffset + scrollRange);
                return rectangle;
            }

            // Every path returns the input rectangle unchanged; scrolling happens only through
            // SetVerticalOffset.
            return rectangle;
        }

        #endregion IScrollInfoクラスのメソッド実装

        #endregion IScrollInfoメソッド

        #region オーバーライドメソッド

        /// <summary>
        /// 最初移動式とItemsControlの最後のアイテム、
        /// 現在の移動元フォーカス日受と移動先のフォーカス日付に参照するアイテムは、生成保持し続ける処理
        /// </summary>
        protected override void CreateHiddenItems()
        {
            // With no items there is nothing to keep realized, and the searches below would index
            // an empty collection.
            var itemsControl = System.Windows.Controls.ItemsControl.GetItemsOwner(this);
            if (!itemsControl.HasItems)
            {
                return;
            }

            // 選択移動の前後に参照するので生成し続ける
            int index = 0;
            index = 0;
            // The first and last items are realized on every pass, so they stay available as
            // targets when the selection moves to either end.
            this.GenerateContainer(index, index);
            index = itemsControl.Items.Count - 1;
            this.GenerateContainer(index, index);

            // 選択移動の前に子要素もあるアイテムを参照するので生成し続ける。
            this.hasChildrenBackwardIndex = -1;
            // Walks backward from just before the first visible item to index 0 and stops at the
            // first day view model with thumbnails; items of other types are skipped.
            for (var i = this.VisivleRange.First - 1; i >= 0; i--)
            {
                var item = itemsControl.Items[i] as Main.Calendar.ViewModel.CalendarExpandDayViewModel;
                if (item == null)
                {
                    continue;
                }

                if (item.ThumbnailViewItemViewModels.Count > 0)
                {
                    this.hasChildrenBackwardIndex = i;
                    break;
                }
            }

            if (this.hasChildrenBackwardIndex != -1)
            {
                this.GenerateContainer(this.hasChildrenBackwardIndex, this.hasChildrenBackwardIndex);
            }

            // 選択移動後に子要素もあるアイテムを参照するので生成し続ける。
            this.hasChildrenForwardIndex = -1;
            // Walks forward from just after the last visible item; the bound stops before the last
            // index because that item is already realized above, so it is never recorded here.
            for (var i = this.VisivleRange.Last + 1; i < itemsControl.Items.Count - 1; i++)
            {
                var item = itemsControl.Items[i] as Main.Calendar.ViewModel.CalendarExpandDayViewModel;
                if (item == null)
                {
                    continue;
                }

                if (item.ThumbnailViewItemViewModels.Count > 0)
                {
                    this.hasChildrenForwardIndex = i;
                    break;
                }
            }

            if (this.hasChildrenForwardIndex != -1)
            {
                this.GenerateContainer(this.hasChildrenForwardIndex, this.hasChildrenForwardIndex);
            }
        }

        /// <summary>
        /// panelのメモリ開放に関連する内容の後処理
        /// </summary>
        /// <param name="firstVisibleItemIndex">表示対象となる先頭アイテム</param>
        /// <param name="lastVisibleItemIndex">表示対象となる最後アイテム</param>
        protected override void CleanUpItems(int firstVisibleItemIndex, int lastVisibleItemIndex)
        {
            var children = this.InternalChildren;
            var generator = this.ItemContainerGenerator;
            var itemsControl = System.Windows.Controls.ItemsControl.GetItemsOwner(this);
            // Set when any container is removed, so the collection below runs at most once per
            // call and only if something was freed.
            var isClean = false;

            // リムーブする時のIndexの整合性を保つように後ろから参照する。
            for (var i = children.Count - 1; i >= 0; i--)
            {
                // Child i maps to generator position (i, 0), which IndexFromGeneratorPosition
                // turns into an item index.
                GeneratorPosition position = new GeneratorPosition(i, 0);
                int itemIndex = generator.IndexFromGeneratorPosition(position);

                // Only containers outside the requested range are candidates; the nested checks
                // below spare the first and last items, the item at SelectedIndex and the two
                // indices recorded by CreateHiddenItems.
                if (itemIndex < firstVisibleItemIndex || lastVisibleItemIndex < itemIndex)
                {
                    /*
                     * ※逐次、このサンプルのように、カレンダーの前後の要素を保持し続ける。
                     * http://code.msdn.microsoft.com/windowsdesktop/ItemsControlPerformance-031d89c3
                     */

                    // 最初移動と最後のアイテム
                    if (itemIndex != 0 && itemIndex != itemsControl.Items.Count - 1)
                    {
                        // 移動中のアイテム
                        if (itemIndex != this.SelectedIndex)
                        {
                            // 移動前に子要素もあるアイテム
                            if (itemIndex != this.hasChildrenBackwardIndex)
                            {
                                // 選択移動後に子要素もあるアイテム
                                if (itemIndex != this.hasChildrenForwardIndex)
                                {
                                    FrameworkElement element = children[i] as FrameworkElement;
                                    if (element != null)
                                    {
                                        // 関連しているViewModelを解放する
                                        element.DataContext = null;
                                    }

                                    // The generator entry and the visual child are removed at the
                                    // same index i, so the two collections stay in step.
                                    generator.Remove(position, 1);
                                    this.RemoveInternalChildRange(i, 1);
                                    isClean = true;
                                }
                            }
                        }
                    }
                }
            }
            if (isClean)
            {
                GC.Collect(); // 要素ごとにGCをかけなければ内部メモリーのピークカット
            }
        }

        /// <summary>
        /// Loaded時に実行する
        /// </summary>
        /// <param name="sender">object BindingListbox</param>
        /// <param name="e">RoutedEventArgs</param>
        protected override void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Created on load so a binding can set IsUpdateAllChildrenRectTable through
            // SetIsUpdateAllChildrenRectTable; it is assigned before base.OnLoaded runs.
            this.SetIsUpdateAllChildrenRectTableCommand = new DelegateCommand<bool>(this.SetIsUpdateAllChildrenRectTable);
            base.OnLoaded(sender, e);
        }

        /// <summary>
        /// Unloaded時に実行する
        /// </summary>
        /// <param name="sender">object BindingListbox</param>
        /// <param name="e">RoutedEventArgs</param>
        protected override void OnUnloaded(object sender, RoutedEventArgs e)
        {
            // Cleared on unload and re-created by the next OnLoaded, so the command exists only
            // while the panel is loaded.
            this.SetIsUpdateAllChildrenRectTableCommand = null;
            base.OnUnloaded(sender, e);
        }

        #endregion オーバーライドメソッド

        #endregion
    }
}
