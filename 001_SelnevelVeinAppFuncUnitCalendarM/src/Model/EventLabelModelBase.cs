/*
 * Base for event labels that keeps a start and an end date and tests other dates against them for
 * exact equality. Derived types set the dates through one of the two protected constructors,
 * either directly or copied from an EventData.
 */
using System;

using Selnevel.VeinApp.Common.CommonClasses;

namespace Selnevel.VeinApp.FuncUnit.Calendar.Main.Model
{
    /// <summary>
    /// イベント表記に使用する汎用クラスの基底クラスです。
    /// </summary>
    public class EventLabelModelBase 
        : DataModelBase
    {
        #region EventLabelModelBaseのデフォルトコンストラクター
        /// <summary>
        /// <para>EventLabelModelBaseクラスのインスタンスを初期化します。</para>
        /// </summary>
        /// <param name="start">開始日</param>
        /// <param name="end">終了日</param>
        protected EventLabelModelBase(DateTime start, DateTime end)
        {
            StartDate = start;
            EndDate = end;
        }

        /// <summary>
        /// <para>EventLabelModelBaseクラスのインスタンスを初期化します。</para>
        /// <para>StartDate、EndDate プロパティは、eventDataObject 宣言値を使用して初期化されます。</para>
        /// </summary>
        /// <param name="eventDataObject">イベント開始日、終了日を格納しているデータオブジェクト</param>
        protected EventLabelModelBase(EventData eventDataObject)
        {
            if (eventDataObject == null)
            {
                throw new ArgumentNullException("eventDataObject");
            }

            // The dates are copied, so later changes to the EventData do not move the label.
            StartDate = eventDataObject.StartDate;
            EndDate = eventDataObject.EndDate;
        }
        #endregion EventLabelModelBaseのデフォルトコンストラクター

        /// <summary>
        /// 指定された日付情報の開始日と一致するかどうかを判定する
        /// </summary>
        /// <param name="param">評価対象の日付情報</param>
        /// <returns>評価対象の日付情報の開始日と一致している場合は true を、それ以外の場合は false を返す</returns>
        public Boolean IsStartDate(DateTime param)
        {
            // DateTime.Equals compares ticks, so the same day at midnight and at noon does not
            // match; Kind is ignored.
            return DateTime.Equals(StartDate, param);
        }

        /// <summary>
        /// 指定された日付情報の終了日と一致するかどうかを判定する
        /// </summary>
        /// <param name="param">評価対象の日付情報</param>
        /// <returns>評価対象の日付情報の終了日と一致している場合は true を、それ以外の場合は false を返す</returns>
        public Boolean IsEndDate(DateTime param)
        {
            // The same exact comparison, against the end date.
            return DateTime.Equals(EndDate, param);
        }

        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
    }
}
