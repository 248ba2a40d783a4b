/*
 * Shared root for event labels that combines one occurrence (EventData) with its master record
 * (EventMasterData). Every EventLabelModel of the event reads its ids, name and brush from this
 * object. The brush is built once from the master's category color, so a later category change
 * does not recolor an existing root.
 */
using System;
using System.Windows.Media;

using Selnevel.VeinApp.Common.CommonClasses;

namespace Selnevel.VeinApp.FuncUnit.Calendar.Main.Model
{
    /// <summary>
    /// イベントラベルに使用する汎用クラスです。
    /// </summary>
    public class EventLabelRootModel
        : EventLabelModelBase
    {
        /// <summary>
        /// <para>EventLabelRootModelクラスのインスタンスを初期化します。</para>
        /// </summary>
        /// <param name="eventDataObject">イベント開始日、終了日を格納しているデータオブジェクト</param>
        /// <param name="eventMasterObject">イベント情報を格納しているデータオブジェクト</param>
        public EventLabelRootModel(EventData eventDataObject, EventMasterData eventMasterObject)
            : base(eventDataObject)
        {
            // 初期化時必須引き数であるので、空値であった場合はエラーにする
            if (eventDataObject == null)
            {
                throw new ArgumentNullException("eventDataObject");
            }

            // 初期化時必須引数であるので、空値であった場合はエラーにする
            if (eventMasterObject == null)
            {
                // The master record supplies EventID, the name and the color. The occurrence
                // supplies SubEventID and, through the base constructor, the dates.
                throw new ArgumentNullException("eventMasterObject");
            }

            // マスターデータを識別
            EventID = eventMasterObject.Id;

            // サブイベント毎識別用
            SubEventID = eventDataObject.Id;

            // イベント名
            EventName = eventMasterObject.Name;

            // イベント色
            Brush = new SolidColorBrush(eventMasterObject.GetsEventColor());
        }

        /// <summary>
        /// サブイベントId
        /// </summary>
        public int SubEventID { get; private set; }

        /// <summary>
        /// イベントId
        /// </summary>
        public int EventID { get; private set; }

        /// <summary>
        /// イベント名
        /// </summary>
        public string EventName { get; set; }

        /// <summary>
        /// イベント帯表示用色
        /// </summary>
        public Brush Brush { get; private set; }
    }
}
