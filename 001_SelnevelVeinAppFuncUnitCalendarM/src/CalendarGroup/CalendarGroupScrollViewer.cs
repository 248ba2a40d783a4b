/*
 * The scroll viewer of the month view. It carries the month shown at the top, so the view can
 * keep it when the screen is rebuilt.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Selnevel.VeinApp.FuncUnit.Calendar.Main.CalendarGroup
{
    /// <summary>
    /// カレンダーグループビューのスクロールビューアーです。
    /// </summary>
    public class CalendarGroupScrollViewer : ScrollViewer
    {
        /// <summary>
        /// 表示中の月の依存プロパティ
        /// </summary>
        public static readonly DependencyProperty DispDateProperty =
            DependencyProperty.Register("DispDate", typeof(DateTime), typeof(CalendarGroupScrollViewer));

        /// <summary>
        /// 表示中の月を取得または設定します。
        /// </summary>
        public DateTime DispDate
        {
            get { return (DateTime)GetValue(DispDateProperty); }
            set { SetValue(DispDateProperty, value); }
        }
    }
}
