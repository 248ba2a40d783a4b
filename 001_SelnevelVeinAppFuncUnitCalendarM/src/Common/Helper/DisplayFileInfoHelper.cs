/*
 * Builds the label/value rows for the info pane from the database record of one file and stores
 * them on the shared current data model. It stores null instead when there is no path or no
 * record. Rows always come in a fixed order: name, date, time, size, favorite, event, person, and
 * then a security row only when the record states whether the PDF is password-protected. Date and
 * time come from the taken time when the record has one; otherwise they come from the image date
 * helper and the file's creation time.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using Selnevel.VeinApp.Common.Defines;
using Selnevel.VeinApp.Common.VAImages;
using Selnevel.VeinApp.Helper.DBHelper;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.Properties;

namespace Selnevel.VeinApp.FuncUnit.Calendar.Main.Common.Helper
{
    /// <summary>
    ///     情報ビューの表示に関するヘルパ クラスです。
    /// </summary>
    internal static class DisplayFileInfoHelper
    {
        #region Methods (Public Static)
        /// <summary>
        ///     情報ビューに表示する データをセットします。
        /// </summary>
        /// <param name="path">情報を表示するファイルのパスです。</param>
        public static void SetInformationData(string path)
        {
            // Storing null here rather than leaving the model alone keeps the pane from showing
            // the previous file's rows.
            if (path == null)
            {
                CalendarAddOnMain.ApplicationCurrentDataModel.InformationData = null;
                return;
            }

            FileInformation fileManagement = CalendarDBHelper.GetFileInformation(path);
            if (fileManagement == null)
            {
                CalendarAddOnMain.ApplicationCurrentDataModel.InformationData = null;
                return;
            }

            List<Tuple<string, object>> data = new List<Tuple<string, object>>();

            //ファイル名
            data.Add(new Tuple<string, object>(Resources.InformationViewFileName, fileManagement.FileName));

            //撮影日・撮影時刻
            String dateString = null;
            String timeString = null;
            // Times are formatted with a culture rebuilt from the UI culture's LCID, while dates
            // use CurrentCulture, so the two strings can follow different cultures.
            var culture = new CultureInfo(Thread.CurrentThread.CurrentUICulture.LCID);
            if (fileManagement.TakenDateTime != null)
            {
                //撮影時刻があれば
                DateTime date = (DateTime)fileManagement.TakenDateTime;

                // If short-date formatting in the current culture throws, the date falls back to
                // an invariant year/month/day form without leading zeros.
                try
                {
                    dateString = date.ToString("d", CultureInfo.CurrentCulture);
                }
                catch (Exception)
                {
                    //コードページが無い場合は英語フォーマットで再セット
                    dateString = date.ToString("yyyy/M/d", CultureInfo.InvariantCulture);
                }
                timeString = date.ToString(CommonDefine.InfoViewTimeFormat, culture);
            }
            else
            {
                //撮影時刻が無い場合
                DateTime date = VAImageHelper.GetImageDate(path);  //ファイルシステム到着日時でセット。失敗したらファイル保存日時になる。

                try
                {
                    dateString = date.ToString("d", CultureInfo.CurrentCulture);
                }
                catch (Exception)
                {
                    //コードページが無い場合は英語フォーマットで再セット
                    dateString = date.ToString("yyyy/M/d", CultureInfo.InvariantCulture);
                }

                //ファイル作成日時を取得
                FileInfo fileInfo = new FileInfo(path);
                // Without a taken time the date and the time can come from different sources: the
                // date from the image helper, the time from the file system's creation time.
                timeString = fileInfo.CreationTime.ToString(CommonDefine.InfoViewTimeFormat, culture);
            }

            data.Add(new Tuple<string, object>(Resources.InformationViewDateTime, dateString));
            data.Add(new Tuple<string, object>(Resources.InformationViewTime, timeString));

            //ファイルサイズ
            string fileSizeString = string.Empty;
            if (fileManagement.FileSize != null)
            {
                // The stored number is written in invariant digits with the unit text appended, so
                // 2048 becomes "2048" followed by the unit; a null size still adds the row, with
                // an empty value.
                fileSizeString = fileManagement.FileSize.Value.ToString(CultureInfo.InvariantCulture) + CommonDefine.InfoViewFileSizeUnit;
            }
            data.Add(new Tuple<string, object>(Resources.InformationViewSize, fileSizeString));

            //お気に入り
            data.Add(new Tuple<string, object>(Resources.InformationViewFavorite, (fileManagement.Rating)));

            //Event
            data.Add(new Tuple<string, object>(Resources.InformationViewEvent, (fileManagement.EventName)));

            //PersonName
            data.Add(new Tuple<string, object>(Resources.InformationViewPersonName, fileManagement.PersonName));

            //パスワード有無
            if (fileManagement.IsSecurityPdf != null)
            {
                // A null IsSecurityPdf adds no security row at all, so the list holds either seven
                // or eight rows.
                if ((bool)fileManagement.IsSecurityPdf == true)
                {
                    data.Add(new Tuple<string, object>(Resources.InformationViewSecurity, Resources.InformationViewPasswordProtected));
                }
                else
                {
                    data.Add(new Tuple<string, object>(Resources.InformationViewSecurity, Resources.InformationViewNotPasswordProtected));
                }
            }

            CalendarAddOnMain.ApplicationCurrentDataModel.InformationData = data;
        }
        #endregion
    }
}
