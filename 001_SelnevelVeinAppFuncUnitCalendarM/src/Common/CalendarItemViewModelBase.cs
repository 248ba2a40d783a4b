/*
 * Base for calendar item view models, placing each item in a grid cell by row, column and column
 * span, and giving it a z-order. A new item starts at cell (0,0) spanning one column, enabled and
 * unfocused, with a fresh ListBoxItemDataModel. Setters are protected, so only subclasses change
 * the placement, apart from the internal _zIndex field.
 */
using Selnevel.VeinApp.Common.CommonClasses;
using Selnevel.VeinApp.Common.Defines;
using Selnevel.VeinApp.Common.Exceptions;
using Selnevel.VeinApp.CommonCustomControl.DataModel;
using Selnevel.VeinApp.FuncUnit.CommonEvent.CommonThumbnailGroupViewer;

namespace Selnevel.VeinApp.FuncUnit.Calendar.Main.Common
{
    /// <summary>
    /// カレンダー関連のモデルクラスの基底クラスです。
    /// </summary>
    public abstract class CalendarItemViewModelBase : ListBoxItemViewModel
    {
        #region private変数
        /// <summary>
        /// 行位置
        /// </summary>
        private int _row;

        /// <summary>
        /// 列位置
        /// </summary>
        private int _column;

        /// <summary>
        /// 使用列数
        /// </summary>
        private int _columnSpan;

        /// <summary>
        /// Z位置
        /// </summary>
        internal int _zIndex;
        #endregion

        #region コンストラクタ(Protected)

        /// <summary>
        /// コンストラクタ
        /// </summary>
        protected CalendarItemViewModelBase()
        {
            _row = 0;
            _column = 0;
            // A span of 1 means an item occupies only its own column unless a subclass widens it.
            _columnSpan = 1;
            _zIndex = 0;
            IsEnabled = true;
            IsFocused = false;
            // Each item gets its own data model instance, never a shared one.
            ThumbnailDataModel = new ListBoxItemDataModel();
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="row">行位置</param>
        /// <param name="column">列位置</param>
        protected CalendarItemViewModelBase(int row, int column)
            : this()
        {
            // The parameterless constructor runs first, so the span, z-index and state defaults
            // still apply before row and column are overwritten.
            _row = row;
            _column = column;
        }

        #endregion

        #region Publicプロパティ

        /// <summary>
        /// 行位置
        /// </summary>
        public virtual int Row
        {
            get { return _row; }
            protected set { _row = value; }
        }

        /// <summary>
        /// 列位置
        /// </summary>
        public virtual int Column
        {
            get { return _column; }
            protected set { _column = value; }
        }

        /// <summary>
        /// 使用列数
        /// </summary>
        public virtual int ColumnSpan
        {
            get { return _columnSpan; }
            protected set { _columnSpan = value; }
        }

        /// <summary>
        /// Z位置
        /// </summary>
        public virtual int ZIndex
        {
            // Code in this assembly can also write _zIndex directly, bypassing this protected
            // setter and any override of it.
            get { return _zIndex; }
            protected set { _zIndex = value; }
        }
        #endregion
    }
}
