/*
 * Backs a file-menu entry whose check mark mirrors the shared CalendarCurrentDataModel, comparing
 * the entry's fixed Value with the model property of the same kind. The constructor records
 * header, value, template type and maximum rate, subscribes to the model's PropertyChanged and
 * checks the entry if it already matches. After that, CurrentDataModelPropertyChanged sets or
 * clears the mark on each relevant change. FileMenuViewModel builds these entries with
 * EventBarVisibility, SortType and SortOrder values and the rate levels 0 to 5, so one model
 * change checks one entry per group and unchecks the rest. The lifecycle overrides manage the
 * subscription, guarded by isInitialized.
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
    /// FileMenuで使用する、Check機能付きのViewModel
    /// </summary>
    public class CheckableFileMenuItemViewModel : FileMenuItemViewModel
    {

        #region private member

        /// <summary>
        /// Initialize済みか
        /// </summary>
        private bool isInitialized;

        #endregion

        #region Property

        /// <summary>
        /// FileMenu Item Viewで保持する情報
        /// </summary>
        /// <remarks>xamlにバインドする文字列とかを入れる。</remarks>
        public object Value
        {
            // Only the constructor can set Value, so the type and value that drive the check logic
            // stay fixed for the entry's lifetime.
            get;
            private set;
        }

        /// <summary>
        /// MenuItem ViewType
        /// </summary>
        internal FileMenuItemsHeaderDataTemplateSelector.FileMenuHeaderType FileMenuItemHeaderType
        {
            // Chooses the header template, such as Text for the sort and event-bar entries or
            // Level for the rate entries.
            get;
            private set;
        }

        /// <summary>
        /// Rateの最大値
        /// </summary>
        public int MaxRateValue { get; private set; }

        /// <summary>
        /// CalendarCurrentDataModel
        /// </summary>
        private static CalendarCurrentDataModel CurrentDataModel
        {
            get
            {
                // Static and read again on every access, so every instance shares one model and
                // sees a replacement as soon as CalendarAddOnMain holds it. The constructor uses
                // it without a null check, so the model must exist before the file menu is built.
                return CalendarAddOnMain.CurrentDataModel;
            }
        }

        #endregion

        #region constructor

        /// <summary>
        /// Level用のConstructor
        /// </summary>
        /// <param name="level"></param>
        public CheckableFileMenuItemViewModel(int level)
            : this(string.Empty, level, FileMenuItemsHeaderDataTemplateSelector.FileMenuHeaderType.Level)
        {
        }


        /// <summary>
        /// headerViewで使用するテキスト、インスタンス、template Type指定で使用するConstructor
        /// </summary>
        /// <param name="header">string</param>
        /// <param name="value">object</param>
        /// <param name="headerType">FileMenuItemsHeaderDataTemplateSelector.FileMenuHeaderType</param>
        internal CheckableFileMenuItemViewModel(string header, object value, FileMenuItemsHeaderDataTemplateSelector.FileMenuHeaderType headerType)
            : this(header, value, headerType, 5)
        {
        }

        /// <summary>
        /// headerViewで使用するテキスト、インスタンス、template Type、MaxRate指定で使用するConstructor
        /// </summary>
        /// <param name="header">string</param>
        /// <param name="value">object</param>
        /// <param name="headerType">FileMenuItemsHeaderDataTemplateSelector.FileMenuHeaderType</param>
        internal CheckableFileMenuItemViewModel(string header, object value, FileMenuItemsHeaderDataTemplateSelector.FileMenuHeaderType headerType, int maxRate)
        {
            // A call such as new CheckableFileMenuItemViewModel(2) arrives here with an empty
            // header, Value 2 boxed as int, the Level template and maxRate 5 from the
            // three-argument overload.
            Header = header;
            Value = value;
            FileMenuItemHeaderType = headerType;
            MaxRateValue = maxRate;

            // Attached at construction; every item built for the file menu stays subscribed to the
            // shared data model until OnUninitialize runs, and OnInitialize attaches it again.
            CurrentDataModel.PropertyChanged += new PropertyChangedEventHandler(CurrentDataModelPropertyChanged);

            // 値に初期値を設定
            if (Value is SortOrder)
            {
                // The type of Value selects one comparison. Each branch only sets IsChecked to
                // true, so a non-matching entry keeps the base default.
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
                // With a null rate, HasValue fails first, so none of the levels 0 to 5 starts
                // checked.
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
            // Repeated Initialize calls return here, so the subscription below is refreshed only
            // once per cycle.
            if (this.isInitialized)
            {
                // 初期化済みの場合は何もしない
                return;
            }

            this.isInitialized = true;
            // Detach, then attach. Because the constructor already subscribed, this leaves one
            // subscription rather than two, and after an uninitialize it restores the one that was
            // removed.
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

            // base.OnUninitialize runs before the flag is reset, so an exception from it leaves
            // the entry marked as initialized.
            base.OnUninitialize();

            this.isInitialized = false;
        }

        /// <summary>
        /// Enter時のViewModel
        /// </summary>
        protected override void OnEnter()
        {
            // Visibility follows the lifecycle: visible after the base enter handling, collapsed
            // after the base leave handling.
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
                // A missing model is turned into VAUnknownException before any comparison
                // dereferences it.
                if (CurrentDataModel == null)
                {
                    // 異常が発生したため終了
                    throw new VAUnknownException("CurrentDataModel NULL");
                }

                // Notifications for other properties, or for a property whose kind differs from
                // the type of Value, fall through without touching IsChecked.
                switch (e.PropertyName)
                {
                    case "CurrentSelectedThumbnailsRate":
                        if (Value is int)
                        {
                            // The null test matters because GetValueOrDefault yields 0 for a null
                            // rate. For the level-0 entry with no rate selected, the equality
                            // holds but the rate is null, so IsChecked is set to false.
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
                            // Both outcomes are assigned, so switching to SortOrder.Descending
                            // checks the descending entry and unchecks the ascending one within
                            // the same notification.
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
                // VAException passes through as is. Other exceptions are wrapped with the original
                // kept as the inner exception, out-of-memory separately from everything else.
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
