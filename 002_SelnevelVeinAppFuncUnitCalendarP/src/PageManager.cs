/*
 * Extends the shared page manager for calendar printing. New page work areas come either from the
 * work manager or from a delegate used when a drag-and-drop (PDC) run is active, and each new work
 * id gets a detail entry unless undo or redo is running. Page IDs can be reordered to follow the
 * managed detail order, and a layout change ends with a calendar page rebuild. Auto-flow time info
 * combines the template's time slice bases with a start month taken from the print settings.
 * Initialize installs a CalendarWorkManager factory, and GetTimeInfo returns null when WorkManager
 * is not that type.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.IO;
using System.Windows;
using System.Collections;

using Selnevel.VeinApp.FuncUnit.CommonEdit;
using Selnevel.VeinApp.FuncUnit.CommonEdit.Page;

using Selnevel.VeinApp.FuncUnit.CalendarPrint.Main.Properties;
using Selnevel.VeinApp.Common.Defines;
using Selnevel.VeinApp.Helper.Template;
using Selnevel.VeinApp.Helper;

namespace Selnevel.VeinApp.FuncUnit.CalendarPrint.Main
{
    public class PageManager : PageManagerBase
    {
        /// <summary>
        /// コンストラクタ。
        /// </summary>
        public PageManager()
        {
        }

        /// <summary>
        /// カレンダー印刷のページ作業領域フォルダを作成する。
        /// </summary>
        /// <returns>処理結果。</returns>
        internal uint CreateNewCalendarPageWork()
        {
            //結果OK
            uint theResult = VAResultCode.Success(VAResultCode.Module.FuncApp_Common, VAResultCode.Result.OK);

            //作成されたページ作業領域の一覧。
            IList<string> theWorkIdList = null;
            //通常・ドラッグ＆ドロップではない場合
            if (this.CreateNewPageWorkMethod == null || !this.DataManager.IsExecPdc)
            {
                //ページ作業領域フォルダを作成する
                theResult = this.WorkManager.CreateNewPageWork(this.DefaultLayoutPath, this.ResultFolderPath, out theWorkIdList);
            }
            else
            {
                //ドラッグ＆ドロップの場合
                theResult = this.CreateNewPageWorkMethod(this.DefaultLayoutPath, this.ResultFolderPath, this.DataManager.PreviewListAllPicturePath, this.SelectCategory, Situation.Capture, FlowType.None, ref theWorkIdList);
            }
            //作成されたページ作業領域からループ
            if (theWorkIdList != null)
            {
                // Ids that already have a detail entry (index 0 or more) are skipped, and no
                // entries are added during undo or redo, so the stored detail data is not
                // duplicated.
                for (int i = 0; i < theWorkIdList.Count; i++)
                {
                    //管理データのページ詳細データを作成済みかチェックする。
                    int theDetailIndex = this.ManagedData.GetPageDetailDataIndex(theWorkIdList[i]);
                    //作成済でない場合
                    if (theDetailIndex < 0 && !this.DataManager.IsExecUndo && !this.DataManager.IsExecRedo)
                    {
                        //作業領域のリソースファイル名
                        string theCategoryPageName = string.IsNullOrEmpty(this.DefaultLayoutPath) ? null : System.IO.Path.GetFileName(this.DefaultLayoutPath);
                        // The resource name is only the file name of the default layout, or null
                        // when there is no layout path.
                        this.ManagedData.DetailData.Add(new PageDetailData(theWorkIdList[i], theCategoryPageName, 0, 0, true, 1));
                    }
                }
            }
            // The result comes from whichever creation call ran; registering detail entries does
            // not change it.
            return theResult;
        }

        /// <summary>
        /// ページIDリストを順並び（退避後復帰で使用）。
        /// </summary>
        /// <param name="pageIdList">ページIDリスト</param>
        /// <returns>順並び後のリスト</returns>
        public override IList<string> SortPageId(IList<string> pageIdList)
        {
            // A null or empty input gives null, not an empty list, so callers must check for null.
            if (pageIdList == null || pageIdList.Count <= 0)
            {
                return null;
            }
            //順序を保持するコレクション
            IList<string> theOrderList = new List<string>(pageIdList);
            //退避後復帰の整合性チェック
            //pageIdListはマウスアップ順に並んでいる。
            //管理データ(DetailData)の順番に入れ替える必要がある。
            //管理データのDetailDataの順序を信じて，その順番にソートする。
            if ((this.ManagedData != null) && (this.ManagedData.DetailData != null) && (this.ManagedData.DetailData.Count > 0))
            {
                // The outer loop follows the managed detail order, and each id found there is
                // moved to index i of the copy.
                for (int i = 0; i < this.ManagedData.DetailData.Count; i++)
                {
                    for (int j = 0; j < pageIdList.Count; j++)
                    {
                        // j is compared with the position in the original list, not in the copy.
                        // Example: input [B,A,C] with detail [A,B,C]: at i=0, A moves to the front
                        // giving [A,B,C]; at i=2, C is already at j=2, so it is left alone.
                        if (pageIdList[j].Equals((this.ManagedData.DetailData[i].PageId)) && j != i)
                        {
                            theOrderList.Remove(pageIdList[j]);
                            // After the removal the copy may be shorter than i, so the id is
                            // appended instead of inserted past the end.
                            if (theOrderList.Count <= i)
                            {
                                theOrderList.Add(pageIdList[j]);
                            }
                            else
                            {
                                theOrderList.Insert(i, pageIdList[j]);
                            }
                        }
                    }
                }

            }
            // Ids that are missing from the detail data keep their relative order around the moved
            // ones.
            return theOrderList;
        }

        /// <summary>
        /// ページレイアウトを差し替える。
        /// </summary>
        /// <param name="layoutPath">テンプレートまたはカテゴリページのレイアウトパス (.cpx)</param>
        /// <param name="undoNumber">Undo実行回数。</param> 
        /// <param name="imagePathList">キャプチャ画像のフルパス</param>
        public override void ChangePageLayout(string layoutPath, int undoNumber, IList<string> imagePathList)
        {
            // The base swap runs first, and only the calendar DataManager then rebuilds its
            // calendar pages.
            base.ChangePageLayout(layoutPath, undoNumber, imagePathList);

            if (this.DataManager != null)
            {
                if (this.DataManager is DataManager)
                {
                    (this.DataManager as DataManager).CreateCalendarPageForChangeLayout();
                }
            }

        }

        /// <summary>
        /// 自動フローのタイムスライス情報を取得する。
        /// </summary>
        /// <param name="pageIndex">ページ番号</param>
        /// <returns>タイムスライス情報</returns>
        public TimeInfo GetTimeInfo(int pageIndex)
        {
            DataManager dataMgr = this.DataManager as DataManager;
            CalendarWorkManager workMgr = this.WorkManager as CalendarWorkManager;

            // Both managers must be the calendar types and settings must exist; otherwise there is
            // no time info.
            if (dataMgr == null || dataMgr.CalendarPrintSettingData == null || workMgr == null)
            {
                return null;
            }

            //指定ページに出力されている期間の「月」を取得（月間のみ）
            int theMonth = workMgr.GetPeriodMonthOfCalendarPage(this.ResultFolderPath);
            // A negative month count means the period could not be read from the result folder.
            if (theMonth < 0)
            {
                //取得に失敗
                return null;
            }

            //指定ページの開始日
            DateTime theStartDate = new DateTime(dataMgr.CalendarPrintSettingData.MakeYear, dataMgr.CalendarPrintSettingData.MakeMonth, 1);
            // Each page covers theMonth months. Example: make month 11, one month per page,
            // pageIndex 3 gives the first of month 2 of the next year, because AddMonths rolls the
            // year over.
            theStartDate = theStartDate.AddMonths(pageIndex * theMonth);

            return PageManager.GetTimeInfoForAutoFlow(this.DefaultLayoutPath, theStartDate);
        }
        /// <summary>
        /// Builds one time entry per distinct slice base in the layout file, each starting at
        /// midnight of the start date.
        /// </summary>
        private static TimeInfo GetTimeInfoForAutoFlow(string cpxFilePath, DateTime startDateTime)
        {
            IList<Dictionary<string, string>> theList = TemplateUtility.GetTimeSliceList(cpxFilePath);
            if (theList == null || theList.Count <= 0)
            {
                return null;
            }

            List<string> theKeyList = new List<string>();
            foreach (Dictionary<string, string> dict in theList)
            {
                // Keys are lowercased first, so "Base" and "BASE" both match "base"; dictionaries
                // that convert to null are ignored.
                Dictionary<string, string> theConvertDict = TemplateUtility.ToLowerKeyString(dict);
                if (theConvertDict != null)
                {
                    string theKey = "";
                    if (theConvertDict.ContainsKey("base"))
                    {
                        // A missing base or the exact value "default" both map to the empty key.
                        // Example: bases "default", none, and "a" give the keys "" and "a".
                        theKey = (theConvertDict["base"] == "default" ? "" : theConvertDict["base"]);
                    }

                    if (!theKeyList.Contains(theKey))
                    {
                        theKeyList.Add(theKey);
                    }
                }
            }

            //自動フローのタイムスライス情報作成
            TimeInfo theTimeInfo = new TimeInfo();
            foreach (string key in theKeyList)
            {
                // The second TimeFormat sets one unit in the month position, the same field order
                // as the start value built from Year, Month and Day.
                theTimeInfo.AddTimeInfo(key, new TimeFormat(startDateTime.Year, startDateTime.Month, startDateTime.Day, 0, 0, 0), new TimeFormat(0, 1, 0, 0, 0, 0));
            }

            return theTimeInfo;
        }

        /// <summary>
        /// ページ作業領域管理データを作成する。
        /// </summary>
        /// <param name="parent">データ管理</param>
        /// <param name="addOnPath">アドオンのパス</param>
        /// <returns>初期化結果</returns>
        public override bool Initialize(DataManagerBase parent, string addOnPath)
        {
            // The factory is assigned before the base Initialize call, so the work manager it
            // creates is the calendar type that the casts above expect.
            this.CreateWorkManager = () =>
            {
                return new CalendarWorkManager(this);
            };

            return base.Initialize(parent, addOnPath);
        }
    }
}
