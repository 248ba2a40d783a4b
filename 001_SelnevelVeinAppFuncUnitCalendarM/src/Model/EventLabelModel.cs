/*
 * Label for one date span of an event, used for display. It keeps its own StartDate and EndDate
 * but takes its ids, name and brush from a shared EventLabelRootModel. Several spans can therefore
 * belong to one event, and renaming through any of them changes the shared root.
 */
using System;
using System.Windows.Media;

using Selnevel.VeinApp.Common.CommonClasses;

namespace Selnevel.VeinApp.FuncUnit.Calendar.Main.Model
{
    /// <summary>
    /// イベント表記に使用する汎用クラスです。
    /// </summary>
    public class EventLabelModel
        : DataModelBase
    {
        private EventLabelRootModel _rootLabel;         // 紐づくラベル元データ

        /// <summary>
        /// The root is required; the dates given here may differ from the root's own range.
        /// </summary>
        public EventLabelModel(DateTime startDate, DateTime endDate, EventLabelRootModel eventLabelObject)
        {
            if (eventLabelObject == null)
            {
                throw new ArgumentNullException("eventLabelObject");
            }

            // 紐づいたラベル格納データにアクセスできるようにする
            _rootLabel = eventLabelObject;

            // 個別の期間宣言
            StartDate = startDate;
            EndDate = endDate;
        }

        /// <summary>
        /// 作成済みイベントデータにあるブラシを返します
        /// </summary>
        /// <returns>イベントブラシ</returns>
        public Brush GetBrush()
        {
            if (_rootLabel == null)
            {
                return null;
            }

            // 元データが作成済みなので、引き当て情報を返す。
            return _rootLabel.Brush;
        }

        /// <summary>
        /// Returns the shared root itself, so changes made through it are seen by every label
        /// holding it.
        /// </summary>
        public EventLabelRootModel GetLabelParentModel()
        {
            return _rootLabel;
        }

        /// <summary>
        /// サブイベント識別番号
        /// </summary>
        public int SubEventID
        {
            get
            {
                if (_rootLabel == null)
                {
                    return -1;
                }
                return _rootLabel.SubEventID;
            }
        }

        /// <summary>
        /// イベント識別番号
        /// </summary>
        public int EventID
        {
            get
            {
                if (_rootLabel == null)
                {
                    return -1;
                }
                return _rootLabel.EventID;
            }
        }

        /// <summary>
        /// イベント名
        /// </summary>
        public string EventName
        {
            get
            {
                if (_rootLabel == null)
                {
                    return string.Empty;
                }
                return _rootLabel.EventName;
            }
            set
            {
                if (_rootLabel != null)
                {
                    // Writes through to the root, so the new name appears in every label that
                    // shares it.
                    _rootLabel.EventName = value;
                }
            }
        }

        /// <summary>
        /// 開始日かどうかを取得する
        /// </summary>
        public bool HasStartDate
        {
            get
            {
                if (_rootLabel == null)
                {
                    return false;
                }
                // True only when this span starts exactly, tick for tick, at the root's start; a
                // span beginning later in the event gives false.
                return _rootLabel.IsStartDate(StartDate);
            }
        }

        /// <summary>
        /// 終了日かどうかを取得する
        /// </summary>
        public bool HasEndDate
        {
            get
            {
                if (_rootLabel == null)
                {
                    return false;
                }
                // Compares this span's end with the root's end in the same exact way.
                return _rootLabel.IsEndDate(EndDate);
            }
        }

        /// <summary>
        /// These dates belong to this label alone and do not change the root's dates.
        /// </summary>
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
    }
}
