/*
 * Assigns each event one of four display rows so that overlapping events are drawn on separate
 * lines. SetDisplayOrder walks the managers in the order given and offers each one to rows 1
 * through 4 in turn. SetOrder claims a row when it is free and keeps it busy until a date derived
 * from the event's end date. A row is freed only when a later event's start date reaches that
 * stored date, so the result depends on the array order. An event that finds all four rows busy
 * keeps whatever DisplayOrder it already had.
 */
using System;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.Common.Helper;

namespace Selnevel.VeinApp.FuncUnit.Calendar.Main.EventLabel
{
    /// <summary>
    /// EventOrderUtil
    /// </summary>
    internal static class EventOrderUtil
    {
        /// <summary>
        /// SetDisplayOrder
        /// イベントのDisplayOrderを設定する
        /// </summary>
        /// <param name="labels"></param>
        public static void SetDisplayOrder(EventLabelViewModelManager[] labels)
        {
            if (labels == null || labels.Length <= 0)
            {
                return;
            }

            // Row state lives only for this call, and every row starts free because IsUsing
            // defaults to false.
            OrderInfo info1 = new OrderInfo(1);
            OrderInfo info2 = new OrderInfo(2);
            OrderInfo info3 = new OrderInfo(3);
            OrderInfo info4 = new OrderInfo(4);
            bool hasApplied = false;

            foreach (EventLabelViewModelManager label in labels)
            {
                if (label != null)
                {
                    hasApplied = false;
                    hasApplied = SetOrder(info1, label);
                    if (!hasApplied)
                    {
                        hasApplied = SetOrder(info2, label);
                        if (!hasApplied)
                        {
                            hasApplied = SetOrder(info3, label);
                            if (!hasApplied)
                            {
                                hasApplied = SetOrder(info4, label);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// SetOrder
        /// </summary>
        /// <param name="orderInfo"></param>
        /// <param name="label"></param>
        /// <returns></returns>
        private static bool SetOrder(OrderInfo orderInfo, EventLabelViewModelManager label)
        {
            if (label == null)
            {
                return false;
            }

            bool hasApplied = false;

            // Only the first view model of the manager receives the row; the manager's other
            // labels are not touched here.
            EventLabelViewModel[] labels = label.GetLabels();
            if (labels == null || labels.Length <= 0)
            {
                return false;
            }

            EventLabelViewModel labelVM = labels[0];
            if (labelVM == null)
            {
                return false;
            }

            // Releases a row whose stored NextDate is on or before this event's start. If NextDate
            // is day 6, an event starting on day 5 is refused and tried on the next row, while one
            // starting on day 6 reuses this row.
            if (orderInfo.IsUsing && orderInfo.NextDate <= label.StartDate)
            {
                orderInfo.IsUsing = false;
            }

            if (!orderInfo.IsUsing)
            {
                labelVM.DisplayOrder = orderInfo.Order;
                // Records when the row becomes free again, using DateUtil.IncrementDays on the
                // event's end date.
                orderInfo.NextDate = DateUtil.IncrementDays(label.EndDate);
                orderInfo.IsUsing = true;
                hasApplied = true;
            }

            return hasApplied;
        }

        /// <summary>
        /// OrderInfo
        /// Displayオーダーの情報保持クラス
        /// </summary>
        private class OrderInfo
        {
            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="order"></param>
            public OrderInfo(int order)
            {
                this.Order = order;
            }

            /// <summary>
            /// order
            /// </summary>
            public int Order { get; private set; }

            /// <summary>
            /// IsUsing
            /// </summary>
            public bool IsUsing
            {
                get;
                set;
            }

            /// <summary>
            /// NextDate
            /// </summary>
            public DateTime NextDate
            {
                get;
                set;
            }
        }
    }
}
