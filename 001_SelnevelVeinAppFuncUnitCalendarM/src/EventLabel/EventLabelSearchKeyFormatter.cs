/*
 * Builds numeric sort keys for event labels so that they can be ordered and searched by start date
 * and event number. GetSearchKey accepts either a label manager or a single label view model. Both
 * paths produce the same key layout: a four-digit year, a three-digit day of year and a six-digit
 * id, parsed into a long. The constructor chosen decides whether the id part comes from EventID or
 * SubEventID.
 */
using System;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.Common.Helper;
using System.Globalization;

namespace Selnevel.VeinApp.FuncUnit.Calendar.Main.EventLabel
{
    /// <summary>
    /// == EventLabelSearchKeyFormatter ==
    /// イベントラベルの検索キーフォーマッタ
    /// </summary>
    internal class EventLabelSearchKeyFormatter : ISearchKeyFormatter
    {
        /// <summary>
        /// _useSubId
        /// </summary>
        private bool _useSubId;

        /// <summary>
        /// == EventLabelSearchKeyFormatter ==
        /// コンストラクタ。
        /// マスタイベントの場合、サブイベントのIdに関係なく、検索キーが一致して欲しいので
        /// _useSubIdは、falseをせっとする
        /// </summary>
        public EventLabelSearchKeyFormatter()
        {
            _useSubId = false;
        }

        /// <summary>
        /// == EventLabelSearchKeyFormatter ==
        /// コンストラクタ。
        /// </summary>
        /// <param name="useSubId"></param>
        public EventLabelSearchKeyFormatter(bool useSubId)
        {
            _useSubId = useSubId;
        }

        #region ISearchKeyFormatter メンバ

        /// <summary>
        /// GetSearchKey
        /// 検索キーを取得する
        /// 検索キーは、年 + 日付 + イベントIdから作成する
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public IComparable GetSearchKey(object obj)
        {
            if (obj is EventLabelViewModelManager)
            {
                return FormatFromVMManager(obj as EventLabelViewModelManager, _useSubId);
            }
            else if (obj is EventLabelViewModel)
            {
                return FormatFromViewModel(obj as EventLabelViewModel, _useSubId);
            }

            // Reached for null and for any type other than the two handled ones, so the caller
            // gets null here rather than -1.
            return null;
        }

        /// <summary>
        /// FormatFromVMManager
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="useSubId"></param>
        /// <returns></returns>
        private static long FormatFromVMManager(EventLabelViewModelManager obj, bool useSubId)
        {
            // -1 comes back only when this method is called with null, which GetSearchKey never
            // does because its type tests fail for null.
            long format = -1;

            if (obj != null)
            {
                int id = obj.EventID;
                if (useSubId)
                {
                    id = obj.SubEventID;
                }
                // Fixed widths keep numeric order the same as year, then day, then id order. For
                // example, year 2010, day 45 and id 123 give "2010045000123", which is parsed to
                // 2010045000123.
                string strKey = string.Format(CultureInfo.InvariantCulture, "{0:d4}{1:d3}{2:d6}",
                                              obj.StartDate.Year, obj.StartDate.DayOfYear, id);
                format = long.Parse(strKey, CultureInfo.InvariantCulture);
            }

            return format;
        }

        /// <summary>
        /// FormatFromViewModel
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="useSubId"></param>
        /// <returns></returns>
        private static long FormatFromViewModel(EventLabelViewModel obj, bool useSubId)
        {
            long format = -1;

            if (obj != null)
            {
                int id = obj.EventID;
                if (useSubId)
                {
                    id = obj.SubEventID;
                }
                // Uses the same layout as FormatFromVMManager, so a label and a manager with equal
                // start date and id produce equal keys and can be compared with each other.
                string strKey = string.Format(CultureInfo.InvariantCulture, "{0:d4}{1:d3}{2:d6}",
                                              obj.StartDate.Year, obj.StartDate.DayOfYear, id);
                format = long.Parse(strKey, CultureInfo.InvariantCulture);
            }

            return format;
        }

        #endregion ISearchKeyFormatter メンバ
    }
}
