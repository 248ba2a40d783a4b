/*
 * Data model for one dated occurrence of an event: an Id plus a start and an end date, filled
 * either directly or from an EventObject.
 */
using System;

using Selnevel.VeinApp.Common.CommonClasses;
using CASPERUtility;

namespace Selnevel.VeinApp.FuncUnit.Calendar.Main.Model
{
    /// <summary>
    /// イベントデータ用データモデルクラス
    /// </summary>
    public class EventData
        : DataModelBase
    {
        public int Id { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }

        /// <summary>
        /// <para>EventDataクラスのインスタンスを初期化します。</para>
        /// <para>StartDate、EndDate プロパティもリセットされます。</para>
        /// </summary>
        public EventData()
        {
            Id = 0;
            // DateTime.MinValue marks dates that have not been set.
            StartDate = DateTime.MinValue;
            EndDate = DateTime.MinValue;
        }

        /// <summary>
        /// <para>EventDataクラスのインスタンスを初期化します。</para>
        /// </summary>
        /// <param name="start">開始日</param>
        /// <param name="end">終了日</param>
        public EventData(DateTime start, DateTime end)
        {
            // This constructor leaves Id at 0, the same value the parameterless constructor sets.
            StartDate = start;
            EndDate = end;
        }

        /// <summary>
        /// <para>EventDataクラスのインスタンスを初期化します。</para>
        /// </summary>
        /// <param name="eventObject">イベントサブイベントデータ</param>
        public EventData(EventObject eventObject)
        {
            if (eventObject == null)
            {
                throw new ArgumentNullException("eventObject");
            }

            // The EventObject's EventId becomes this Id, which EventLabelRootModel later reads as
            // the sub-event id.
            Id = eventObject.EventId;
            StartDate = eventObject.StartDate;
            EndDate = eventObject.EndDate;
        }
    }
}
