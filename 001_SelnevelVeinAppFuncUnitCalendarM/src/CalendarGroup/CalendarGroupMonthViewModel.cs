/*
 * One month of the month grid. It holds a day cell for every day of the month, filler cells for
 * the days of the first and last week that belong to the neighbouring months, and the event
 * labels of the month, which follow the month's label manager.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Windows;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.Common.Helper;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.EventLabel;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.Model;
using Selnevel.VeinApp.FuncUnit.CommonEvent.CommonThumbnailGroupViewer;

namespace Selnevel.VeinApp.FuncUnit.Calendar.Main.CalendarGroup
{
    /// <summary>
    /// カレンダーの1か月分を表すViewModelです。
    /// </summary>
    internal class CalendarGroupMonthViewModel : ListBoxViewModel
    {
        /// <summary>月タイトルの高さ</summary>
        private const double MonthHeaderHeight = 30.0;

        /// <summary>曜日タイトルの高さ</summary>
        private const double WeekHeaderHeight = 20.0;

        /// <summary>月の外側の余白</summary>
        private const double MonthMargin = 5.0;

        /// <summary>月のイベントラベル</summary>
        private readonly IMonthEventLabelManager eventLabelManager;

        /// <summary>日付セルの幅</summary>
        private double dayCellWidth;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="month">対象月</param>
        /// <param name="dayModels">対象月の日ごとのモデル</param>
        /// <param name="eventLabelManager">対象月のイベントラベル (無い場合はnull)</param>
        public CalendarGroupMonthViewModel(DateTime month, IEnumerable<CalendarDayModel> dayModels, IMonthEventLabelManager eventLabelManager)
        {
            this.Month = DateUtil.GetMonthStartDay(month);
            this.HeaderHeight = MonthHeaderHeight;
            this.HeaderWeekHeight = WeekHeaderHeight;
            this.ThumbnailListBoxMargin = new Thickness(MonthMargin);

            DateTime monthEnd = DateUtil.GetMonthEndDay(this.Month);
            this.MaxRow = CalendarLayoutUtil.GetRow(monthEnd);

            // The first week is filled from Monday with the last days of the previous month.
            for (DateTime day = this.Month.AddDays(-CalendarLayoutUtil.GetColumn(this.Month)); day < this.Month; day = day.AddDays(1))
            {
                this.AddDay(new CalendarDayModel(day) { IsDummyData = true }, 1);
            }

            foreach (CalendarDayModel dayModel in dayModels)
            {
                this.AddDay(dayModel, CalendarLayoutUtil.GetRow(dayModel.Day));
            }

            // The last week is filled up to Sunday with the first days of the next month.
            for (DateTime day = monthEnd.AddDays(1); CalendarLayoutUtil.GetColumn(day) != 0; day = day.AddDays(1))
            {
                this.AddDay(new CalendarDayModel(day) { IsLastDummyData = true }, this.MaxRow);
            }

            this.eventLabelManager = eventLabelManager;
            if (this.eventLabelManager != null)
            {
                foreach (EventLabelViewModel label in this.eventLabelManager.EventLabels)
                {
                    this.ThumbnailViewItemViewModels.Add(label);
                }

                this.eventLabelManager.CollectionChanged += this.OnEventLabelsChanged;
            }

            this.Initialize();
        }

        /// <summary>対象月 (1日)</summary>
        public DateTime Month { get; private set; }

        /// <summary>曜日タイトルの高さ</summary>
        public double HeaderWeekHeight { get; private set; }

        /// <summary>月の週数</summary>
        public int MaxRow { get; private set; }

        /// <summary>
        /// 日付セルの幅。セルは正方形で、行の高さにも使います。
        /// </summary>
        public double DayCellWidth
        {
            get
            {
                return this.dayCellWidth;
            }
            set
            {
                this.dayCellWidth = value;
                this.OnPropertyChanged("DayCellWidth");
            }
        }

        /// <summary>
        /// 月の大きさを計算します。幅を7等分した正方形のセルを週数だけ並べます。
        /// </summary>
        /// <param name="availableSize">エリアのサイズ</param>
        /// <returns>月の大きさ</returns>
        public override Size CalculateItemSize(Size availableSize)
        {
            this.AvailableSize = availableSize;
            double width = availableSize.Width - this.ThumbnailListBoxMargin.Left - this.ThumbnailListBoxMargin.Right;
            this.DayCellWidth = Math.Max(width, 0) / DateUtil.DayOfWeekCount;

            double height = this.ThumbnailListBoxMargin.Top + this.HeaderHeight + this.HeaderWeekHeight
                + (this.MaxRow * this.DayCellWidth) + this.ThumbnailListBoxMargin.Bottom;
            return new Size(availableSize.Width, height);
        }

        /// <summary>
        /// 終了処理
        /// </summary>
        protected override void OnUninitialize()
        {
            base.OnUninitialize();

            if (this.eventLabelManager != null)
            {
                this.eventLabelManager.CollectionChanged -= this.OnEventLabelsChanged;
            }

            foreach (ListBoxItemViewModel item in this.ThumbnailViewItemViewModels)
            {
                CalendarGroupDayViewModel dayViewModel = item as CalendarGroupDayViewModel;
                if (dayViewModel != null)
                {
                    dayViewModel.Uninitialize();
                }
            }

            this.ThumbnailViewItemViewModels.Clear();
        }

        /// <summary>
        /// 日付セルを追加します。
        /// </summary>
        private void AddDay(CalendarDayModel dayModel, int row)
        {
            // The filler flags are set on the model first, because the cell reads them when the
            // model is assigned.
            var dayViewModel = new CalendarGroupDayViewModel(row, CalendarLayoutUtil.GetColumn(dayModel.Day));
            dayViewModel.Model = dayModel;
            this.ThumbnailViewItemViewModels.Add(dayViewModel);
        }

        /// <summary>
        /// 月のイベントラベルの追加・削除を反映します。
        /// </summary>
        private void OnEventLabelsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
            {
                foreach (EventLabelViewModel label in e.OldItems)
                {
                    this.ThumbnailViewItemViewModels.Remove(label);
                }
            }

            if (e.NewItems != null)
            {
                foreach (EventLabelViewModel label in e.NewItems)
                {
                    this.ThumbnailViewItemViewModels.Add(label);
                }
            }
        }
    }
}
