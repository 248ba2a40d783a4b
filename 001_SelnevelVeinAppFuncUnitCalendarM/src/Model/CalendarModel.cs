/*
 * The calendar model built from the database by CalendarController: the range from the month of
 * the first image (or this month) to the end of this month next year, and the month last shown.
 */
using System;
using System.Collections.Generic;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.Common;

namespace Selnevel.VeinApp.FuncUnit.Calendar.Main.Model
{
    /// <summary>
    /// カレンダーのモデルです。
    /// </summary>
    public class CalendarModel : CalendarModelBase
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="startDate">表示範囲の開始日</param>
        /// <param name="endDate">表示範囲の終了日</param>
        /// <param name="dispDate">表示日</param>
        public CalendarModel(DateTime startDate, DateTime endDate, DateTime dispDate)
            : base(startDate, endDate, dispDate)
        {
            this.DispDate = dispDate;
            this.Initialize();
        }

        /// <summary>
        /// 表示中の月。モデルを作り直しても表示位置を引き継ぐために保持します。
        /// </summary>
        public DateTime DispDate { get; set; }

        /// <summary>
        /// 画像データを追加します。呼び出し側は撮影日時順に渡します。
        /// </summary>
        /// <param name="imageDatas">画像データ</param>
        public void AddImageDatas(IEnumerable<ImageData> imageDatas)
        {
            if (imageDatas == null)
            {
                return;
            }

            this.ImageDataList.AddRange(imageDatas);
        }

        /// <summary>
        /// ファイルIDの画像データを取得します。
        /// </summary>
        /// <param name="fileId">ファイルID</param>
        /// <returns>画像データ。無い場合はnull</returns>
        public ImageData GetsImageData(int fileId)
        {
            return this.ImageDataList.Find(item => item.FileId == fileId);
        }
    }
}
