/*
 * Keeps one context-menu entry's check mark in step with the shared CalendarCurrentDataModel by
 * comparing the entry's Value with the model property of the same kind. The constructor stores
 * header, value, template type and maximum rate, subscribes to the model's PropertyChanged and
 * checks the entry if it already matches. After that, CurrentDataModelPropertyChanged sets or
 * clears the mark on each relevant change. OnInitialize and OnUninitialize attach and detach that
 * handler around the base lifecycle, guarded by isInitialized, and OnEnter and OnLeave show or
 * collapse the entry.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using Selnevel.VeinApp.Common.CommonClasses;
using Selnevel.VeinApp.Common.Defines;
using Selnevel.VeinApp.Common.Exceptions;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.DataModel;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.DataTemplateSelectors;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.Properties;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.Common;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.Common.Constants;

namespace Selnevel.VeinApp.FuncUnit.Calendar.Main.ViewModel
{
    /// <summary>
    /// The runtime type of Value decides which model property the entry tracks. SortOrder follows
    /// CurrentSortOrder, SortType follows CurrentSortType, int follows
    /// CurrentSelectedThumbnailsRate and EventBarVisibility follows CurrentEventBarVisibility; a
    /// Value of any other type is never checked or unchecked here.
    /// </summary>
    internal class CalendarContextMenuItemViewModel : FileMenuItemViewModel
    {
        #region private member

        /// <summary>
        /// Initialize済みか
        /// </summary>
        private bool isInitialized;

        #endregion

        #region Property

        /// <summary>
        /// ContextMenuItem ViewType
        /// </summary>
        public ContextMenuItemsHeaderDataTemplateSelector.ContextMenuHeaderType ContextMenuItemHeaderType
        {
            get;
            private set;
        }

        /// <summary>
        /// ContextMenu Item Viewで保持する情報
        /// </summary>
        /// <remarks>xamlにバインドする文字列とかを入れる。</remarks>
        public object Value
        {
            // Value has a public setter, but IsChecked is only recomputed in the constructor and
            // on model notifications, so assigning a new Value leaves the mark as it was until the
            // next matching PropertyChanged.
            get;
            set;
        }

        /// <summary>
        /// ContextMenuで使用する最大Rate値
        /// </summary>
        public int MaxRateValue { get; set; }

        /// <summary>
        /// CalendarCurrentDataModel
        /// </summary>
        private CalendarCurrentDataModel CurrentDataModel
        {
            get
            {
                // Read from CalendarAddOnMain on every access rather than cached, so all instances
                // share one model. The constructor dereferences it without a null check, so the
                // model must exist before any entry is built.
                return CalendarAddOnMain.CurrentDataModel;
            }
        }

        #endregion

        #region constructor

        /// <summary>
        /// Level用のConstructor
        /// </summary>
        /// <param name="level"></param>
        public CalendarContextMenuItemViewModel(int level)
            : this(string.Empty, level, ContextMenuItemsHeaderDataTemplateSelector.ContextMenuHeaderType.Level)
        {
        }


        /// <summary>
        /// headerViewで使用するテキスト、インスタンス、template Type指定で使用するConstructor
        /// </summary>
        /// <param name="header">string</param>
        /// <param name="value">object</param>
        /// <param name="headerType">ContextMenuItemsHeaderDataTemplateSelector.ContextMenuHeaderType</param>
        public CalendarContextMenuItemViewModel(string header, object value, ContextMenuItemsHeaderDataTemplateSelector.ContextMenuHeaderType headerType)
            : this(header, value, headerType, 5)
        {
        }

        /// <summary>
        /// headerViewで使用するテキスト、インスタンス、template Type、maxRate指定で使用するConstructor
        /// </summary>
        /// <param name="header">string</param>
        /// <param name="value">object</param>
        /// <param name="headerType">ContextMenuItemsHeaderDataTemplateSelector.ContextMenuHeaderType</param>
        public CalendarContextMenuItemViewModel(string header, object value, ContextMenuItemsHeaderDataTemplateSelector.ContextMenuHeaderType headerType, int maxRate)
        {
            // The level constructor arrives here with an empty header, the level boxed as Value,
            // the Level template and the maximum rate 5 supplied by the three-argument overload.
            // For example, level 3 gives Value 3, and the entry is checked only while the selected
            // rate is 3.
            Header = header;
            Value = value;
            ContextMenuItemHeaderType = headerType;
            MaxRateValue = maxRate;

            // Subscribed in the constructor so the handler is attached even if Initialize is never
            // called; it is removed through OnUninitialize and re-attached by OnInitialize.
            CurrentDataModel.PropertyChanged += new PropertyChangedEventHandler(CurrentDataModelPropertyChanged);

            // 値に初期値を設定
            if (Value is SortOrder)
            {
                // The initial pass only ever sets IsChecked to true; when nothing matches, the
                // mark keeps whatever default the base class gives it.
                if ((CurrentDataModel.CurrentSortOrder == (SortOrder)Value))
                {
                    IsChecked = true;
                }
            }
            else if (Value is SortType)
            {
                if ((CurrentDataModel.CurrentSortType == (SortType)Value))
                {
                    IsChecked = true;
                }
            }
            else if (Value is int)
            {
                // HasValue is tested first, so with no rate selected no level entry starts
                // checked, level 0 included.
                if (CurrentDataModel.CurrentSelectedThumbnailsRate.HasValue &&
                    ((int)Value == CurrentDataModel.CurrentSelectedThumbnailsRate))
                {
                    IsChecked = true;
                }
            }
            else if (Value is EventBarVisibility)
            {
                if (CurrentDataModel.CurrentEventBarVisibility == (EventBarVisibility)Value)
                {
                    IsChecked = true;
                }
            }
        }

        #endregion

        #region  Method - Public

        #endregion

        #region  Method - Private

        #region overrideメソッド

        /// <summary>
        /// InitializeCommonオーバーライドメソッド
        /// 個別のViewModel初期化
        /// </summary>
        protected override void OnInitialize()
        {
            // The flag makes repeated Initialize calls no-ops, so the detach-and-attach below runs
            // once per initialize and uninitialize cycle.
            if (this.isInitialized)
            {
                // 初期化済みの場合は何もしない
                return;
            }

            this.isInitialized = true;
            // Removing before adding leaves exactly one subscription. The constructor already
            // added one, so without the removal an initialized entry would handle each change
            // twice; after an uninitialize, the removal does nothing and the add restores the
            // handler.
            CurrentDataModel.PropertyChanged -= new PropertyChangedEventHandler(CurrentDataModelPropertyChanged);
            CurrentDataModel.PropertyChanged += new PropertyChangedEventHandler(CurrentDataModelPropertyChanged);
            base.OnInitialize();
        }

        /// <summary>
        /// UninitializeCommonオーバーライドメソッド
        /// 個別のViewModel解放
        /// </summary>
        protected override void OnUninitialize()
        {
            // The handler is detached before the guard, so it is removed even when the item was
            // never initialized.
            CurrentDataModel.PropertyChanged -= new PropertyChangedEventHandler(CurrentDataModelPropertyChanged);

            if (!this.isInitialized)
            {
                // 未初期化の場合は何もしない
                return;
            }

            // The base release runs before the flag is cleared, so if it throws, the entry still
            // counts as initialized.
            base.OnUninitialize();

            this.isInitialized = false;
        }

        /// <summary>
        /// Enter時のViewModel
        /// </summary>
        protected override void OnEnter()
        {
            // Base enter handling runs first, then the entry is made visible; OnLeave mirrors this
            // by collapsing it after the base leave.
            base.OnEnter();
            Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Leave時のViewModel
        /// </summary>
        protected override void OnLeave()
        {
            base.OnLeave();
            Visibility = Visibility.Collapsed;
        }
        #endregion

        /// <summary>
        /// プロパティ値変更イベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CurrentDataModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                // The model is read again here, and a null model is reported as VAUnknownException
                // instead of failing inside the comparisons below.
                if (CurrentDataModel == null)
                {
                    // 異常が発生したため終了
                    throw new VAUnknownException("CurrentDataModel NULL");
                }

                // Only a known property name whose kind matches the type of Value changes the
                // mark; every other notification leaves IsChecked untouched.
                switch (e.PropertyName)
                {
                    case "CurrentSelectedThumbnailsRate":
                        if (Value is int)
                        {
                            // GetValueOrDefault turns a null rate into 0, so the null test is what
                            // keeps level 0 unchecked when no rate is selected. With Value 0 and a
                            // null rate, 0 == 0 holds but the second condition fails, and
                            // IsChecked becomes false.
                            if ((int)Value == CurrentDataModel.CurrentSelectedThumbnailsRate.GetValueOrDefault() &&
                                CurrentDataModel.CurrentSelectedThumbnailsRate != null)
                            {
                                IsChecked = true;
                            }
                            else
                            {
                                IsChecked = false;
                            }
                        }
                        break;

                    case "CurrentSortOrder":
                        if (Value is SortOrder)
                        {
                            // Unlike the constructor, this branch also clears the mark. When the
                            // order switches, the entry holding the old value unchecks and the one
                            // holding the new value checks, which gives radio-style behaviour
                            // across entries of the same kind.
                            if ((SortOrder)Value == CurrentDataModel.CurrentSortOrder)
                            {
                                IsChecked = true;
                            }
                            else
                            {
                                IsChecked = false;
                            }
                        }
                        break;

                    case "CurrentSortType":
                        if (Value is SortType)
                        {
                            if ((SortType)Value == CurrentDataModel.CurrentSortType)
                            {
                                IsChecked = true;
                            }
                            else
                            {
                                IsChecked = false;
                            }
                        }
                        break;

                    case "CurrentEventBarVisibility":
                        if (Value is EventBarVisibility)
                        {
                            if ((EventBarVisibility)Value == CurrentDataModel.CurrentEventBarVisibility)
                            {
                                IsChecked = true;
                            }
                            else
                            {
                                IsChecked = false;
                            }
                        }
                        break;
                }
            }
            // Exceptionはケース単位でcatchして、
            // 致命的なものと致命的ではないものを分けて処理すること。
            // ループの場合は回数毎にcatchしてそれを集計して例外化する形が望ましい
            catch (VAException)
            {
                // VAException instances pass through unchanged. Other failures are wrapped with
                // their message and the original as the inner exception: out-of-memory as
                // VAOutOfMemoryException and anything else as VAUnknownException.
                throw;
            }
            catch (OutOfMemoryException e2)
            {
                throw new VAOutOfMemoryException(e2.Message, e2);
            }
            catch (Exception e2)
            {
                throw new VAUnknownException(e2.Message, e2);
            }
        }

        #endregion

    }
}
