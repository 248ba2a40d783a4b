/*
 * The model shared by the month view and the expanded day view: the shown date range, the default
 * and jump dates, every image of the range in taken-date order and one day model per day.
 */
using System;
using System.Collections.Generic;
using Selnevel.VeinApp.Common.CommonClasses;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.Model;

namespace Selnevel.VeinApp.FuncUnit.Calendar.Main.Common
{
    /// <summary>
    /// カレンダー表示用モデルの基底クラスです。
    /// </summary>
    public abstract class CalendarModelBase : DataModelBase
    {
        /// <summary>
        /// The jump date starts on the default date, so the jump setters of the view models
        /// always find a valid year and month.
        /// </summary>
        /// <param name="startDate">表示範囲の開始日</param>
        /// <param name="endDate">表示範囲の終了日</param>
        /// <param name="defaultDate">初期表示日</param>
        protected CalendarModelBase(DateTime startDate, DateTime endDate, DateTime defaultDate)
        {
            this.StartDate = startDate;
            this.EndDate = endDate;
            this.DefaultDate = defaultDate;
            this.JumpYear = defaultDate.Year;
            this.JumpMonth = defaultDate.Month;
            this.JumpDay = defaultDate.Day;
            this.ImageDataList = new List<ImageData>();
            this.DayModelList = new List<CalendarDayModel>();
        }

        /// <summary>表示範囲の開始日</summary>
        public DateTime StartDate { get; private set; }

        /// <summary>表示範囲の終了日</summary>
        public DateTime EndDate { get; private set; }

        /// <summary>初期表示日</summary>
        public DateTime DefaultDate { get; set; }

        /// <summary>ジャンプ先の年</summary>
        public int JumpYear { get; set; }

        /// <summary>ジャンプ先の月</summary>
        public int JumpMonth { get; set; }

        /// <summary>ジャンプ先の日</summary>
        public int JumpDay { get; set; }

        /// <summary>表示範囲の画像 (撮影日時順)</summary>
        public List<ImageData> ImageDataList { get; private set; }

        /// <summary>表示範囲の日ごとのモデル</summary>
        public List<CalendarDayModel> DayModelList { get; private set; }
    }
}
