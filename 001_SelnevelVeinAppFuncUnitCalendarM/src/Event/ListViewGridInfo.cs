/*
 * Keeps a row-and-column model over a list box of thumbnail items so that arrow, Home and End keys
 * can move between items, and so that a drag rectangle can turn into a selection. The base class
 * takes its column count from the panel's items per row. It then moves the current index by whole
 * rows or by single steps, stopping at the edges. The derived class records each realized item's
 * bounds once in a table and collects the items whose bounds intersect the drag rectangle. It
 * rebuilds the grid from those hits and syncs SelectedItems with them. It also picks the hit at
 * the corner where the drag ended as the item to highlight.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Input;
using Selnevel.VeinApp.Common.Utilities;
using Selnevel.VeinApp.FuncUnit.CommonEvent.CommonThumbnailGroupViewer;

namespace Selnevel.VeinApp.FuncUnit.Calendar.Main.Event
{
    #region ListViewGridInfo クラス
    /// <summary>
    /// ListViewのグリッド情報を管理します。
    /// </summary>
    public class ListViewGridInfo
    {
        #region Private状態レコード

        /// <summary>
        /// Zero-based row and column of an item, as produced by ToCell; (-1, -1) marks an index
        /// outside the items.
        /// </summary>
        protected struct Cell
        {
            internal int Row;
            internal int Column;

            public Cell(int row, int column)
            {
                this.Row = row;
                this.Column = column;
            }
        }

        #endregion

        #region 内部フィールド

        /// <summary>
        /// Visual parts shared with the derived class: the container supplies the scroll presenter
        /// and the ancestor for bounds transforms, and the list box supplies the items and the
        /// panel children.
        /// </summary>
        internal CommonListBoxGroupViewer _container;
        internal CommonThumbnailListBox _listBox;

        #endregion

        #region プライベートフィールド

        /// <summary>
        /// Grid size as set by the last CreateGridInfo call or through the properties; ToIndex,
        /// ToCell and Move rely on these values being current.
        /// </summary>
        private int _rowsCount;
        private int _columnsCount;

        #endregion

        #region パブリックプロパティ

        /// <summary>
        /// ロウ数を取得または設定します。
        /// </summary>
        public int RowsCount
        {
            get { return _rowsCount; }
            set { _rowsCount = value; }
        }

        /// <summary>
        /// カラムの数を取得または設定します。
        /// </summary>
        public int ColumnsCount
        {
            get { return _columnsCount; }
            set { _columnsCount = value; }
        }

        /// <summary>
        /// アイテム総数を取得します。
        /// </summary>
        public int ItemsCount
        {
            get { return _listBox == null ? 0 : _listBox.Items.Count; }
        }

        /// <summary>
        /// 移動開始カレントインデックス
        /// </summary>
        public int CurrentIndex
        {
            // Result of the last Move call: the target index, or -1 when no move was found; it
            // starts at -1.
            get;
            protected set;
        }

        /// <summary>
        /// リストビューのスクロール位置
        /// </summary>
        public Point CurrentScrollPosition
        {
            // Its Y is used as the top of each local rectangle measured in UpdateChildBoundsTable,
            // so it should be set before a drag selection is computed.
            get;
            set;
        }


        #endregion

        #region コンストラクタ/デストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="container" type="SytaNorCommonEvent.CommonThumbnailListViewer.CommonListBoxGroupViewer">
        /// <para>コンテナのエレメントを指定します。</para>
        /// </param>
        /// <param name="listBox" type="Cnmigcommonevent.Commonthumbnaillistviewer.Commonthumbnaillistbox">
        /// <para>ListViewのスクロールビューワーを指定します。</para>
        /// </param>
        public ListViewGridInfo(CommonListBoxGroupViewer container, CommonThumbnailListBox listBox)
        {
            if (listBox == null)
            {
                throw new System.ArgumentNullException("container");
            }
            if (listBox == null)
            {
                throw new System.ArgumentNullException("listBox");
            }

            _container = container;
            _listBox = listBox;
            // -1 means no move target has been computed yet.
            this.CurrentIndex = -1;
        }

        #endregion


        #region パブリッククラスメソッド

        /// <summary>
        /// グリッドの情報を作成する
        /// </summary>
        public void CreateGridInfo()
        {
            // Both counts stay 0 when the panel is not a CommonThumbnailPanel or reports no items
            // per row, which leaves an empty grid.
            int rowCount = 0;
            int childCount = 0;

            // 様式情報を取得
            CommonThumbnailPanel panel = _listBox.CommonPanel as CommonThumbnailPanel;
            if (panel != null)
            {
                childCount = panel.ChildrenPerRow;
            }
            // グリッド情報を計算
            if (childCount > 0)
            {
                int iChildCount = 0;

                iChildCount = this.ItemsCount;

                // 行数を検出
                rowCount = iChildCount / childCount;
                // Rows are the item count divided by the items per row, rounded up: for example 10
                // items at 4 per row give 2 full rows with a remainder of 2, so 3 rows.
                int rem = iChildCount % childCount;
                if (rem > 0)
                {
                    // 1行未満の端数があるならば行数を増やす
                    rowCount++;
                }
            }

            // Overwrites any size set earlier, including one built from drag hits by the derived
            // class.
            _rowsCount = rowCount;
            _columnsCount = childCount;
        }

        /// <summary>
        /// インデックスから要素を取得
        /// </summary>
        /// <param name="index">取得する要素のインデックスです。</param>
        /// <returns>
        /// 取得できた場合は要素、取得できなかった場合はnullを返します。
        /// </returns>
        public FrameworkElement GetAt(int index)
        {
            // Indexes outside the items yield null before the panel children are searched.
            if (index < 0 || index >= this.ItemsCount)
            {
                return null;
            }
            ListBoxItemViewModel vm = _listBox.Items[index] as ListBoxItemViewModel; //ItemVM
            if (vm == null)
            {
                return null;
            }

            FrameworkElement child = null;
            // Only children that are currently in the panel can be found; if no child's
            // DataContext is the same view-model instance, the result is null.
            for (int i = 0; i < _listBox.CommonPanel.Children.Count; i++)
            {
                FrameworkElement fe = _listBox.CommonPanel.Children[i] as FrameworkElement;
                ListBoxItemViewModel feVM = fe.DataContext as ListBoxItemViewModel; //ItemVM
                if (feVM != null)
                {
                    if (feVM == vm)
                    {
                        child = fe;
                        break;
                    }
                }
            }

            return child;
        }

        /// <summary>
        /// 移動キーを押された時に移動先を決定する
        /// </summary>
        /// <param name="key">押されたキー</param>
        /// <param name="currentIndex">現在のインデックス</param>
        /// <returns>
        /// 移動先インデックスが検出できない場合は、falseを返します。
        /// </returns>
        public bool Move(Key key, int currentIndex)
        {
            // カレントがアイテム外ならば何もしない
            if (currentIndex < 0 || currentIndex >= ItemsCount)
            {
                // An index outside the items returns false without touching CurrentIndex.
                return false;
            }

            // Keys other than the six handled ones leave this at -1, so CurrentIndex becomes -1
            // and the method returns false.
            int nextIndex = -1;

            if (key == Key.Left)    // Left
            {
                // 前のインデックスをターゲットにする
                nextIndex = currentIndex - 1;
                // Left and Right step through the flat index, so they wrap across row ends but
                // stay put at the first and last item.
                if (nextIndex < 0)
                {
                    // 検索できない場合は元のインデックスを選択
                    nextIndex = currentIndex;
                }
            }
            else if (key == Key.Right)      // Right
            {
                // 次のインデックスをターゲットにする
                nextIndex = currentIndex + 1;
                if (nextIndex >= ItemsCount)
                {
                    // 検索できない場合は元のインデックスを選択
                    nextIndex = currentIndex;
                }
            }
            else if (key == Key.Up)      // Up
            {
                // 前行の同じ列でターゲットインデックスを検索
                nextIndex = currentIndex - ColumnsCount;
                // Up subtracts a full row; from the first row the index would go negative, so the
                // item stays where it is.
                if (nextIndex < 0)
                {
                    // 検索できない場合は元のインデックスを選択
                    nextIndex = currentIndex;
                }
            }
            else if (key == Key.Down)      // Down
            {
                // 次行の同じ列でターゲットインデックスを検索
                nextIndex = currentIndex + ColumnsCount;
                if (nextIndex >= ItemsCount)
                {
                    // 検索できない場合は元のインデックスの行を取得
                    Cell currentCell = this.ToCell(currentIndex);
                    int row = currentCell.Row;
                    int lastRow = RowsCount - 1;

                    // 最終行の一つ前の行ならば、最後のアイテムに移動
                    if (row == lastRow - 1)
                    {
                        nextIndex = ItemsCount - 1;
                    }
                    else
                    {
                        nextIndex = currentIndex;
                    }
                }
            }
            else if (key == Key.Home)       // Home
            {
                // Home and End go straight to the first or the last item.
                if (ItemsCount > 0)
                {
                    // 先頭に移動
                    nextIndex = 0;
                }
            }
            else if (key == Key.End)    // End
            {
                if (ItemsCount > 0)
                {
                    // 最後尾に移動
                    nextIndex = ItemsCount - 1;
                }
            }

            // 処理中インデックスを更新
            this.CurrentIndex = nextIndex;

            // インデックスの検索に失敗したらfalseを返す
            if (nextIndex < 0 || nextIndex >= ItemsCount)
            {
                // Only a target within the items counts as success; CurrentIndex has already been
                // updated either way.
                return false;
            }

            return true;
        }

        #endregion

        #region プライベートメソッド

        /// <summary>
        /// 行列から、インデックスを取得
        /// </summary>
        /// <param name="row">0ベースの行番号</param>
        /// <param name="column">0ベースの列番号</param>
        /// <returns></returns>
        protected int ToIndex(int row, int column)
        {
            // Only the grid shape is checked, not the item count, so a cell in a partly filled
            // last row can map past the last item; callers compare against their own count.
            if (row < 0 || row >= _rowsCount)
            {
                return -1;
            }
            if (column < 0 || column >= _columnsCount)
            {
                return -1;
            }

            // Row-major layout: row 2, column 1 in a 4-column grid gives 2 * 4 + 1 = 9.
            int index = row * _columnsCount + column;

            return index;
        }

        /// <summary>
        /// インデックスから、行列を取得
        /// </summary>
        /// <param name="index">インデックス</param>
        /// <returns>
        /// 行列
        /// </returns>
        protected Cell ToCell(int index)
        {
            Cell cell = new Cell();

            // The range check uses ItemsCount from the list box, not the grid size.
            if (index < 0 || index >= ItemsCount)
            {
                cell = new Cell(-1, -1);
                return cell;
            }
            // Divides by the column count, so CreateGridInfo must have set a nonzero column count
            // first; index 9 in 4 columns gives row 2, column 1.
            int row = index / _columnsCount;

            int column = index % _columnsCount;

            int cellNum = column;
            cell = new Cell(row, cellNum);

            return cell;
        }

        #endregion
    }
    #endregion

    #region ListViewSelectionInfo クラス

    /// <summary>
    /// ListView の選択情報を管理します。
    /// </summary>
    public class ListViewSelectionInfo : ListViewGridInfo
    {
        #region Private 列挙型/構造体

        /// <summary>
        /// ハイライト位置の定義
        /// </summary>
        private enum Corners : uint
        {
            /// <summary>
            /// Each corner is the bitwise OR of one horizontal flag (1 or 2) and one vertical flag
            /// (16 or 32), so SetBounds can cast the combined drag directions straight to a corner.
            /// RightToLeft | BottomToTop = 2 | 32 = 34 is LeftTop, the corner where such a drag
            /// ends.
            /// </summary>
            LeftTop = (uint)HorizontalSelectDirection.RightToLeft |
                        (uint)VerticalSelectDirection.BottomToTop,
            LeftBottom = (uint)HorizontalSelectDirection.RightToLeft |
                            (uint)VerticalSelectDirection.TopToBottom,
            RightTop = (uint)HorizontalSelectDirection.LeftToRight |
                        (uint)VerticalSelectDirection.BottomToTop,
            RightBottom = (uint)HorizontalSelectDirection.LeftToRight |
                            (uint)VerticalSelectDirection.TopToBottom,
        }

        /// <summary>
        /// 水平の選択方向
        /// </summary>
        private enum HorizontalSelectDirection : uint
        {
            /// <summary>
            /// 左から右
            /// </summary>
            LeftToRight = 1,
            /// <summary>
            /// 右から左
            /// </summary>
            RightToLeft = 2,
        }
        /// <summary>
        /// 垂直方向の選択方向
        /// </summary>
        private enum VerticalSelectDirection : uint
        {
            /// <summary>
            /// 上から下
            /// </summary>
            TopToBottom = 16,
            /// <summary>
            /// 下から上
            /// </summary>
            BottomToTop = 32,
        }

        #endregion

        #region パブリックプロパティ

        /// <summary>
        /// 選択アイテムリストを取得または設定します。
        /// </summary>
        public IList<ListBoxItemViewModel> SelectedItems
        {
            // Items selected by the current drag; SetSelectionBounds keeps it equal to the latest
            // hits, adding new ones and removing ones no longer hit.
            get;
            private set;
        }

        /// <summary>
        /// 矩形情報のハッシュテーブルを取得または設定します。
        /// </summary>
        private Dictionary<ListBoxItemViewModel, ListViewItemRect> ChildBoundsTable
        {
            // Bounds of each item view model relative to the scroll presenter; entries are only
            // ever added, never refreshed, so the first measurement of an item is kept.
            get;
            set;
        }

        #endregion

        #region プライベートフィールド

        /// <summary>
        /// ドラッグ中の矩形をListBoxのローカル座標で保持します。
        /// </summary>
        private Rect _selectionBounds = Rect.Empty;

        /// <summary>
        /// 選択矩形の水平方向
        /// </summary>
        private HorizontalSelectDirection _horizontalDir = HorizontalSelectDirection.LeftToRight;

        /// <summary>
        /// 選択矩形の垂直方向
        /// </summary>
        private VerticalSelectDirection _verticalDir = VerticalSelectDirection.TopToBottom;

        /// <summary>
        /// ハイライト位置
        /// </summary>
        private Corners _highlightPosition = Corners.RightBottom;

        /// <summary>
        /// ヒット情報リスト
        /// </summary>
        private List<ListBoxItemViewModel> _hitItems = new List<ListBoxItemViewModel>();

        #endregion

        #region コンストラクタ/デストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="container" type="SytaNorCommonEvent.CommonThumbnailListViewer.CommonListBoxGroupViewer">
        /// <para>コンテナのエレメントを指定します。</para>
        /// </param>
        /// <param name="listBox" type="Cnmigcommonevent.Commonthumbnaillistviewer.Commonthumbnaillistbox">
        /// <para>ListViewのスクロールビューワーを指定します。</para>
        /// </param>
        public ListViewSelectionInfo(CommonListBoxGroupViewer container, CommonThumbnailListBox listBox)
            : base(container, listBox)
        {
            if (listBox == null)
            {
                return;
            }

            // When the list box is null, the base constructor throws before this point, so both
            // collections are created for every instance.
            SelectedItems = new List<ListBoxItemViewModel>();

            // Sizes the table to the current item count as a starting capacity only.
            if (listBox.HasItems)
            {
                ChildBoundsTable = new Dictionary<ListBoxItemViewModel, ListViewItemRect>(listBox.Items.Count);
            }
            else
            {
                ChildBoundsTable = new Dictionary<ListBoxItemViewModel, ListViewItemRect>();
            }
        }

        #endregion

        #region パブリック・メソッド

        // 矩形の領域指定を処理
        public void SetSelectionBounds(Point startPosition, Point endPosition)
        {
            /*
             * 矩形情報をセット
             */
            _hitItems.Clear();

            // 選択矩形をセット
            SetBounds(startPosition, endPosition);
            // ヒットテストのために、アイテム群の矩形を計算
            UpdateChildBoundsTable();

            // The steps run in this order because the hit test needs both the drag rectangle from
            // SetBounds and the bounds table, and the grid built next measures the hits through
            // that same table.
            _hitItems = GetElementsInSelection();
            // グリッド情報を作成する
            CreateGridInfo(_hitItems);

            /*
             * 新規に追加されたアイテムを選択リストに追加
             */
            foreach (var item in _hitItems)
            {
                // 新規ならば追加
                if (!this.SelectedItems.Contains(item))
                {
                    // Items already selected are not added twice, so SelectedItems never holds
                    // duplicates.
                    this.SelectedItems.Add(item);
                }
            }
            // 選択から外れたアイテムを、選択リストから削除
            {
                // ToArray takes a snapshot, so removing from SelectedItems inside the loop does
                // not change the sequence being enumerated.
                var deselecteditems = SelectedItems.ToArray().Where(item => !_hitItems.Contains(item));
                foreach (var item in deselecteditems)
                {
                    SelectedItems.Remove(item);
                }
            }
        }

        /// <summary>
        /// セットされた矩形を元に、最後に選択されたアイテムを取得する
        /// </summary>
        /// <returns>
        /// 計算した矩形の要素。
        /// </returns>
        public ListBoxItemViewModel GetsHighlightItem()
        {
            // Works on the hits and the grid built by the last SetSelectionBounds call; with no
            // hits there is nothing to highlight.
            int iChildCount = _hitItems.Count;

            if (iChildCount <= 0)
            {
                return null;
            }

            int row = 0;
            int column = 0;
            ListBoxItemViewModel fe = null;

            int highlightIndex = -1;

            // The corner chosen in SetBounds picks which grid cell of the hits is returned, with
            // the hit list read in row-major order.
            switch (_highlightPosition)
            {
                // Top-left is always cell (0, 0), the first hit.
                case Corners.LeftTop:
                    highlightIndex = ToIndex(row, column);
                    if (highlightIndex < 0 || highlightIndex >= iChildCount)
                    {
                        return null;
                    }
                    fe = _hitItems[highlightIndex];
                    break;
                // For the bottom-left cell, a partly filled last row still has its first column,
                // so index (RowsCount - 1) * ColumnsCount exists.
                case Corners.LeftBottom:
                    row = RowsCount - 1;
                    highlightIndex = ToIndex(row, column);
                    if (highlightIndex < 0 || highlightIndex >= iChildCount)
                    {
                        return null;
                    }
                    fe = _hitItems[highlightIndex];
                    break;
                // The top-right cell is the last column of the first row.
                case Corners.RightTop:
                    column = ColumnsCount - 1;
                    highlightIndex = ToIndex(row, column);
                    if (highlightIndex < 0 || highlightIndex >= iChildCount)
                    {
                        return null;
                    }
                    fe = _hitItems[highlightIndex];
                    break;
                case Corners.RightBottom:
                default:
                    row = RowsCount - 1;
                    column = ColumnsCount - 1;
                    // The bottom-right cell can fall past the end in a partly filled last row, so
                    // it is clamped to the last hit: for 7 hits in 3 columns, cell (2, 2) gives 8,
                    // clamped to 6.
                    highlightIndex = Math.Min(ToIndex(row, column), iChildCount - 1);
                    if (highlightIndex < 0 || highlightIndex >= iChildCount)
                    {
                        return null;
                    }
                    fe = _hitItems[highlightIndex];
                    break;
            }

            return fe;
        }

        /// <summary>
        /// Returns true only when the first occurrence of the item sits at the last position; for
        /// an absent item IndexOf gives -1, which never matches.
        /// </summary>
        public static bool IsLastItem<T>(IList<T> list, T item)
        {
            if (list == null)
            {
                return false;
            }

            if (list.Count <= 0)
            {
                return false;
            }

            int index = list.IndexOf(item);

            int last = list.Count - 1;

            return index == last;
        }

        #endregion

        #region プライベート・メソッド


        // 行列数を取得する
        private void CreateGridInfo(IEnumerable<ListBoxItemViewModel> collection)
        {
            // Sets the grid size from the hits rather than from the panel, so the row and column
            // counts describe only the items inside the drag rectangle.
            int rowCount = 0;
            int columnCount = 0;

            double prevTop = Double.NaN;
            ListViewItemRect rect;
            foreach (var fe in collection)
            {
                if (fe == null)
                {
                    continue;
                }
                if (!ChildBoundsTable.TryGetValue(fe, out rect))
                {
                    continue;
                }

                #region 行,列数を検出

                // Columns are counted as the leading run of hits sharing the same top edge as the
                // first measured hit; the first change of Y ends the first row.
                if (!Double.IsNaN(prevTop))
                {
                    // 矩形のトップが変わったら行の切り替えを検出
                    if (prevTop != rect.ItemBounds.Y)
                    {
                        break;
                    }
                }
                // Hits without a table entry are skipped and not counted as columns.
                columnCount++;
                prevTop = rect.ItemBounds.Y;
                #endregion
            }

            {
                if (columnCount > 0)
                {
                    // Rows are the total hit count divided by the columns, rounded up: 7 hits
                    // whose first 3 share a top edge give 3 columns and 3 rows. The count includes
                    // any hits skipped above.
                    int iChildCount = collection.Count();

                    // 行数を検出
                    rowCount = iChildCount / columnCount;
                    int rem = iChildCount % columnCount;
                    if (rem > 0)
                    {
                        // 1行未満の端数があるならば行数を増やす
                        rowCount++;
                    }
                }

                // Written through the properties, so this replaces whatever grid the base
                // CreateGridInfo set.
                this.RowsCount = rowCount;
                this.ColumnsCount = columnCount;
            }

        }

        /// <summary>
        /// ドラッグ中の矩形の情報をセットする
        /// </summary>
        /// <param name="startPosition">ドラッグ開始位置</param>
        /// <param name="endPosition">ドラッグ終了位置</param>
        private void SetBounds(Point startPosition, Point endPosition)
        {
            // 水平のドラッグ方向を取得
            this._selectionBounds = new Rect(startPosition, endPosition);
            // The Rect constructor normalizes the two points, so the rectangle is the same
            // whichever way the drag goes; only the direction flags record it. They are combined
            // below into the corner where the drag ended.
            if (startPosition.X > endPosition.X)
            {
                this._horizontalDir = HorizontalSelectDirection.RightToLeft;
            }
            else
            {
                this._horizontalDir = HorizontalSelectDirection.LeftToRight;
            }

            // 垂直のドラッグ方向を取定
            if (startPosition.Y > endPosition.Y)
            {
                this._verticalDir = VerticalSelectDirection.BottomToTop;
            }
            else
            {
                this._verticalDir = VerticalSelectDirection.TopToBottom;
            }

            // 垂直、水平のドラッグ方向が確定したので、ハイライト位置を決定
            this._highlightPosition = (Corners)((uint)this._horizontalDir | (uint)this._verticalDir);

        }

        /// <summary>
        /// パネル内のListViewItemの座標を計算する
        ///  → ハッシュテーブルに子要素ごとに矩形のローカル座標を保持
        /// 既に登録済みの要素は更新しない。
        /// </summary>
        private void UpdateChildBoundsTable()
        {
            // Without a scroll presenter no bounds are measured, and the table keeps whatever it
            // already holds.
            if(_container == null || _container.ScrollContentPresenter == null)
            {
                return;
            }
            // All bounds are transformed into this presenter's coordinates, which is the space the
            // drag rectangle is expected in.
            ScrollContentPresenter sv = _container.ScrollContentPresenter;

            // パネル内のfeのDataContextを使って矩形を求める。
            for (int i = 0; i < _listBox.CommonPanel.Children.Count; i++)
            {
                // パネル内の要素を計算する

                // ListViewItemならば矩形を計算する
                ListViewItem item = _listBox.CommonPanel.Children[i] as ListViewItem;

                // Only ListViewItem children with an item view model as DataContext, a visual
                // Image child and a VAEditBox child get an entry; any other child is not
                // hit-testable.
                if (item != null)
                {
                    ListBoxItemViewModel itemData = item.DataContext as ListBoxItemViewModel;
                    if (itemData != null)
                    {
                        FrameworkElement itemFrameWorkElement = item;

                        // 矩形の計算
                        GeneralTransform itemTransformToAncestor = item.TransformToAncestor(sv);
                        if (itemTransformToAncestor != null)
                        {
                            // Each local rectangle starts at the current scroll Y rather than 0,
                            // shifting the measured bounds by that offset.
                            Rect itemRectBounds = itemTransformToAncestor.TransformBounds(
                                new Rect(0, CurrentScrollPosition.Y, item.ActualWidth, item.ActualHeight));

                            // 画像の矩形を計算
                            Image childImageItem = ElementTreeUtilities.FindVisualChild<Image>(itemFrameWorkElement);
                            if (childImageItem != null)
                            {
                                GeneralTransform childImageItemTransformToAncestor = childImageItem.TransformToAncestor(sv);
                                if (childImageItemTransformToAncestor != null)
                                {
                                    Rect childImageItemRectBounds = childImageItemTransformToAncestor.TransformBounds(
                                        new Rect(0,
                                            CurrentScrollPosition.Y, childImageItem.ActualWidth, childImageItem.ActualHeight));

                                    // 名称変更テキストボックスのサイズ取得
                                    VAEditBox VAEditBoxItem = ElementTreeUtilities.FindVisualChild<VAEditBox>(itemFrameWorkElement);
                                    if (VAEditBoxItem != null)
                                    {
                                        GeneralTransform VAEditBoxItemTransformToAncestor = VAEditBoxItem.TransformToAncestor(sv);
                                        if (VAEditBoxItemTransformToAncestor != null)
                                        {
                                            Rect VAEditBoxItemRectBounds = VAEditBoxItemTransformToAncestor.TransformBounds(
                                                new Rect(0,
                                                    CurrentScrollPosition.Y,
                                                        VAEditBoxItem.ActualWidth, VAEditBoxItem.ActualHeight));

                                            // 矩形の座標を作成。
                                            if (!this.ChildBoundsTable.ContainsKey(itemData))
                                            {
                                                // The item, image and edit-box bounds are stored
                                                // together, but the hit test in
                                                // GetElementsInSelection reads only the item bounds.
                                                this.ChildBoundsTable.Add(itemData, new ListViewItemRect(itemRectBounds, childImageItemRectBounds, VAEditBoxItemRectBounds));
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// ドラッグ矩形に交差しているアイテムを抽出する
        /// </summary>
        /// <returns>
        /// 抽出した要素。
        /// </returns>
        private List<ListBoxItemViewModel> GetElementsInSelection()
        {
            // 返却リスト
            List<ListBoxItemViewModel> insideElements = new List<ListBoxItemViewModel>();

            // ツリーから、IDragSelectable を取得
            IDragSelectable dragSelectable = ElementTreeUtilities.FindVisualChild<CommonThumbnailPanel>(_listBox);

            // Falls back to a grid panel under the container; the panel found is only used to
            // decide whether to hit-test at all.
            if (dragSelectable == null)
            {
                dragSelectable = ElementTreeUtilities.FindVisualChild<CommonThumbnailGridPanel>(_container);
            }

            // No drag-selectable panel means an empty result, which clears the selection in
            // SetSelectionBounds.
            if (dragSelectable == null)
            {
                // 選択可能なパネルがなければ、すぐ抜ける
                return insideElements;
            }

            // ハッシュテーブルの矩形情報を参照して、選択矩形と交差する矩形をリスト化
            foreach (ListBoxItemViewModel element in ChildBoundsTable.Keys)
            {
                var data = ChildBoundsTable[element];
                // Any overlap counts as a hit, so touching an item's edge selects it.
                bool intersectSelectionBounds = data.ItemBounds.IntersectsWith(_selectionBounds);
                if (intersectSelectionBounds)
                {
                    insideElements.Add(element as ListBoxItemViewModel);
                }
            }
            return insideElements;
        }
        /// <summary>
        /// ドラッグ矩形に交差しているイメージアイテムを抽出する
        /// </summary>
        private bool IntersectsSelectionBounds(FrameworkElement rootElement, Rect selectionBounds)
        {
            // Checks the image, then the VAImage, then the edit box under the element, returning
            // true at the first one that overlaps the rectangle.
            if (rootElement == null)
            {
                return false;
            }

            bool intersects = false;

            // イメージ
            intersects = this.IntersectsSelectionBounds<Image>(rootElement, selectionBounds);
            if (intersects)
            {
                return true;
            }

            // VAイメージ
            intersects = this.IntersectsSelectionBounds<Selnevel.VeinApp.Common.VAImages.VAImage>(rootElement, selectionBounds);
            if (intersects)
            {
                return true;
            }

            // テキスト
            intersects = this.IntersectsSelectionBounds<VAEditBox>(rootElement, selectionBounds);
            if (intersects)
            {
                return true;
            }

            return false;
        }

        private bool IntersectsSelectionBounds<T>(FrameworkElement rootElement, Rect selectionBounds) where T : FrameworkElement
        {
            // Only the first matching child found by the helper is tested; with none, the element
            // counts as not intersecting.
            T targetElement = ControlUtilities.FindChildFrameworkElement<T>(rootElement);
            if (targetElement == null)
            {
                return false;
            }
            // Unlike UpdateChildBoundsTable, bounds here are taken relative to the container and
            // from a local origin of (0, 0).
            GeneralTransform transform = targetElement.TransformToAncestor(_container);
            Rect bounds = transform.TransformBounds(new Rect(0, 0, targetElement.ActualWidth, targetElement.ActualHeight));
            bool intersectsSelectionBounds = bounds.IntersectsWith(selectionBounds);
            return intersectsSelectionBounds;
        }

        #endregion
    }
    #endregion
}
