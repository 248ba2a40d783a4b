/*
 * Keeps the calendar-print editor's detail settings and holiday list, loads them at start-up, and
 * writes them back to the calendar pages and to files. Initialize reads the holiday rows from the
 * category's workshop settings and the detail settings from an XML file. When the page folder
 * exists and is empty, it also arranges for CreateCalendarPage to build the calendar page once.
 * ShowDetailSettings runs the settings dialog, saves what changed and stacks an undo command,
 * whose closures swap snapshots through two dictionaries keyed by undo and redo numbers. The
 * theme-change overrides put the detail settings into those same dictionaries, so they travel with
 * the base theme undo and redo, while static helpers format eras, years and months for the
 * calendar text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Windows;
using System.Xml.Serialization;
using Selnevel.VeinApp.Common.AddOn.Defines;
using Selnevel.VeinApp.Common.Defines;
using Selnevel.VeinApp.FuncUnit.CalendarPrint.Main.Properties;
using Selnevel.VeinApp.FuncUnit.CommonEdit;
using Selnevel.VeinApp.FuncUnit.CommonEdit.ButtonView;
using Selnevel.VeinApp.FuncUnit.CommonEdit.Commands;
using Selnevel.VeinApp.FuncUnit.CommonEdit.Dialog;
using Selnevel.VeinApp.FuncUnit.CommonEdit.Helper;
using Selnevel.VeinApp.FuncUnit.CommonEdit.Page;
using Selnevel.VeinApp.FuncUnit.CommonEdit.Project;
using Selnevel.VeinApp.FuncUnit.CalendarPrint.CalendarPrintRes;
using Resources = Selnevel.VeinApp.FuncUnit.CalendarPrint.Main.Properties.Resources;

namespace Selnevel.VeinApp.FuncUnit.CalendarPrint.Main
{
    public class DataManager : DataManagerBase
    {
        #region 日付・年月設定情報ファイル用の定数
        /// <summary>Date column</summary>
        private const string ListDate = "ListDate";
        /// <summary>Year and month column</summary>
        private const string ListYearMonth = "ListYearMonth";
        /// <summary>Index of (YARM,MOST,MIYL,NIYF) of year and month column</summary>
        private const string ListYearMonthIndex = "ListYearMonthIndex";
        /// <summary>Week number setting column's index</summary>
        private const string ListDayIndex = "ListDayIndex";
        /// <summary>Week number setting column</summary>
        private const string ListWeekSetting = "ListWeekSetting";
        /// <summary>Week name column</summary>
        private const string ListWeekName = "ListWeekName";
        /// <summary>Holiday name column</summary>
        private const string ListHolidayName = "ListHolidayName";
        /// <summary>Date to show in combobox column</summary>
        private const string ListDateTime = "ListDateTime";
        /// <summary>Is Every Month</summary>
        private const string IsEveryMonth = "IsEveryMonth";
        #endregion

        #region フィールド
        /// <summary>
        /// Undo詳細設定データリスト
        /// </summary>
        private Dictionary<int, CalendarPrintSettingData> undoDetailSettings;
        /// <summary>
        /// Redo詳細設定データリスト
        /// </summary>
        private Dictionary<int, CalendarPrintSettingData> redoDetailSettings;
        /// <summary>
        /// 詳細設定
        /// </summary>
        private CalendarPrintSettingData detailSettings;
        /// <summary>
        /// The Holidays List 
        /// </summary>
        private ObservableCollection<ListViewData> calendarHolidayListData;
        /// <summary>
        /// カレンダー画面を作ってよいかどうかを判断するフラグ
        /// </summary>
        private bool isCreateCalendar;
        /// <summary>
        /// XmlSerializer
        /// </summary>
        private XmlSerializer serializer;
        #endregion

        /// <summary>
        /// 詳細設定データ
        /// </summary>
        internal CalendarPrintSettingData CalendarPrintSettingData
        {
            get
            {
                // Returns the live object, not a clone, so a caller that changes it changes the
                // settings that Destroy later writes to the file.
                return detailSettings;
            }
        }

        #region コンストラクタ&初期化&終了
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public DataManager()
        {
            // A single serializer for CalendarPrintSettingData serves both SaveDetailSettings and
            // ReadDetailSettings.
            this.serializer = new XmlSerializer(typeof(CalendarPrintSettingData));
            // Factory for the page manager; it stores a concrete PageManager, which
            // CreateCalendarPage and SetCalendarPageData cast back to, skipping their work when
            // the cast fails.
            this.CreatePageManager = () =>
            {
                this.PageManager = new PageManager();
                return this.PageManager.Initialize(this, base.ProjectSavePath);
            };
            this.GetAutoFlowImagePathList = this.GetAutoFlowImagePathLIstFromMaterialView;

            // Default settings, used until Initialize finds a saved XML file.
            this.detailSettings = new CalendarPrintSettingData();

            // Undo and redo snapshots of the detail settings, keyed by the number of the command
            // that will restore them; a null value stands for "no settings".
            this.undoDetailSettings = new Dictionary<int, CalendarPrintSettingData>();
            this.redoDetailSettings = new Dictionary<int, CalendarPrintSettingData>();

            // Stays false until Initialize sees an empty page folder, or a theme change or layout
            // change asks for a rebuild.
            this.isCreateCalendar = false;
        }

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="addOnMainAccessor">AddOnMainAccessor</param>
        /// <param name="manager">ProjectManager</param>
        /// <returns>初期化結果</returns>
        public override bool Initialize(
            IAddOnMainAccessor addOnMainAccessor,
            ProjectManager manager)
        {
            // ボタン表示設定
            this.DisableLauncherButtons = LauncherButtonKinds.PageUpDown
                                          | LauncherButtonKinds.LayoutEdit
                                          | LauncherButtonKinds.PropertyEdit;

            this.HideLauncherButtons = LauncherButtonKinds.PageCopy | LauncherButtonKinds.PageAdd;

            // ThemeInfo is read only after the base initialization has run.
            bool ret = base.Initialize(addOnMainAccessor, manager);

            // テーマのディザエディットがnoである場合はディザ設定を無効にする
            if (this.ThemeInfo.DisableEdit != null
                && this.ThemeInfo.DisableEdit.Equals("no")
                && (this.DisableLauncherButtons & LauncherButtonKinds.DetailSetting) == LauncherButtonKinds.DetailSetting)
            {
                this.DisableLauncherButtons ^= LauncherButtonKinds.DetailSetting;
            }

            // カレンダー設定対応
            // 祝日設定をフォルダから読み取る
            this.calendarHolidayListData = this.ReadHolidaySettingData();

            // 詳細設定を読み込む
            if (ReadDetailSettings() != null)
            {
                this.detailSettings = (ReadDetailSettings());
            }

            // ファイルがひとつもない場合のみカレンダー画面を作る
            string appPath = Path.Combine(base.ProjectSavePath, AddOnFolderNameDefine.GetFolderPath(AddOnFolderType.Page));
            // The flag is set only when the Page folder exists and holds no files; a missing
            // folder leaves it false, so no calendar page is created then.
            if (Directory.Exists(appPath))
            {
                string[] fileList = Directory.GetFiles(appPath);

                if (fileList == null || fileList.Length <= 0)
                {
                    // 編集画面作成（カレンダー画面を作る）
                    this.isCreateCalendar = true;
                }
            }

            // ファイルがあるときは何もしない

            if (this.isCreateCalendar)
            {
                // Registered only when a calendar page is needed; CreateCalendarPage checks the
                // flag again when the event fires.
                this.CreatePageEvent = () =>
                {
                    // カレンダー表示設定ファイルのページを作る
                    CreateCalendarPage();
                };
            }

            return ret;
        }

        /// <summary>
        /// 終了
        /// </summary>
        public override void Uninitialize()
        {
            base.Uninitialize();

            // If this runs before Destroy, detailSettings is null there and SaveDetailSettings
            // writes nothing.
            this.undoDetailSettings = null;
            this.redoDetailSettings = null;
            this.detailSettings = null;
            this.calendarHolidayListData = null;
        }
        #endregion

        #region 破棄
        /// <summary>
        /// 破棄
        /// </summary>
        public override void Destroy()
        {
            base.Destroy();
            // Saves after the base teardown; a null detailSettings is skipped inside
            // SaveDetailSettings.
            this.SaveDetailSettings(this.detailSettings);
        }
        #endregion

        #region カレンダー画面のページの作成
        /// <summary>
        /// カレンダーページを作る
        /// </summary>
        private void CreateCalendarPage()
        {
            PageManager pageManager = this.PageManager as PageManager;

            // Both the flag and a PageManager of the concrete type are needed; otherwise nothing
            // happens and the flag keeps its value.
            if (this.isCreateCalendar && (pageManager != null))
            {
                // カレンダー表示設定ファイルのWork.cpxファイルのCreateWork処理
                uint result = pageManager.CreateNewCalendarPageWork();
                if (VAResultCode.IsSuccess(result))
                {
                    // Only a plain theme change resets the settings to defaults; while IsExecUndo
                    // or IsExecRedo is set, the settings already restored from a snapshot are
                    // kept.
                    if (this.IsThemeChange && !this.IsExecUndo && !this.IsExecRedo)
                    {
                        // テーマ切り替え時、テーマ由来の詳細設定に初期化
                        this.detailSettings = new CalendarPrintSettingData();
                    }

                    // カレンダー表示設定ファイルのDetailData.cpxに保存されている情報から、ページ表示情報を作る
                    this.SetCalendarPageData(this.detailSettings, this.calendarHolidayListData);
                    // Writes the settings that were just drawn, so the XML file matches the page.
                    this.SaveDetailSettings(this.detailSettings);

                    // The flag is cleared only after success; a failed Work.cpx creation leaves it
                    // set, so a later call tries again.
                    this.isCreateCalendar = false;
                }
                else
                {
                    // Work.cpxファイル作成失敗エラー
                    MessageUtility.ShowMessage(CommonEditResult.ErrorCreateCalendarWorkFile);
                }
            }
        }

        /// <summary>
        /// カレンダー再生成
        /// </summary>
        internal void CreateCalendarPageForChangeLayout()
        {
            // Forces the rebuild even when an earlier creation has already cleared the flag.
            this.isCreateCalendar = true;
            this.CreateCalendarPage();
        }
        #endregion

        #region テーマチェンジ処理
        /// <summary>
        /// テーマ切り替え処理
        /// </summary>
        /// <param name="theme">テーマ名(フォルダ名と同じ)</param>
        /// <param name="layout">テーマレイアウト名(フォルダ名と同じ)</param>
        /// <param name="paperSize">用紙サイズ</param>
        /// <param name="paperDirection">用紙方向</param>
        /// <param name="themeAutoChangeFlg">Themeの自動提案で切り替えているか</param>
        /// <param name="projectDataDelete">切り替え時に、写真ビューの写真を削除するか</param>
        /// <returns>処理成否(true:成功 false:中止、キャンセル)</returns>
        public override bool ChangeTheme(string theme, string layout, string paperSize, PaperDirection paperDirection, bool themeAutoChangeFlg, bool projectDataDelete)
        {
            // テーマ切り替え時に、Work.cpxファイルに対してCreateWorkを行うかどうか判定するフラグをtrueにする
            this.isCreateCalendar = true;

            // The flag is raised before the base call so that a calendar page creation reached
            // during the theme change passes its check; when the base call returns false, the flag
            // is dropped again.
            bool ret = base.ChangeTheme(theme, layout, paperSize, paperDirection, themeAutoChangeFlg, projectDataDelete);

            if (!ret)
            {
                this.isCreateCalendar = false;
            }

            return ret;
        }
        #endregion

        #region 詳細設定
        /// <summary>
        /// 詳細設定表示
        /// </summary>
        public override void ShowDetailSettings()
        {
            // Only OutOfMemoryException and IOException are caught and shown as messages; any
            // other exception from the dialog or file access propagates.
            try
            {
                // Reloads from the file on each call, so the dialog starts from the saved state; a
                // missing file gives null, and the dialog then receives null.
                this.detailSettings = ReadDetailSettings();
                CalendarPrintSettingDialog dialog = new CalendarPrintSettingDialog();
                // The dialog gets a clone, so edits there leave detailSettings untouched unless OK
                // is pressed and a difference is found.
                dialog.Initialize((DataManager)this, this.detailSettings == null ? null : this.detailSettings.Clone());
                dialog.Owner = System.Windows.Application.Current.MainWindow;
                // The holiday list is read again from the workshop settings rather than taken from
                // calendarHolidayListData.
                dialog.HolidayListData = ReadHolidaySettingData(); //祝日設定ファイルから読み取った値をダイアログに引き渡す
                // A null dialog result counts as cancel, and even then the dialog's data is
                // written to the settings file, while detailSettings in memory stays as it was
                // read above.
                if (dialog.ShowDialog() ?? false)
                {
                    // 祝日設定情報を作業データに格納
                    this.calendarHolidayListData = dialog.HolidayListData;

                    // OKボタンがクリックされた場合のみ。
                    // 祝日設定ダイアログでOKが押されたらファイルに対して出力を行う
                    if (dialog.HolidaySettingDialogResult ?? false)
                    {
                        // 祝日設定取得
                        this.SaveHolidaySettingData((ObservableCollection<ListViewData>)dialog.HolidayListData);
                    }

                    // (NotifyPropertyChanged)実行前(現在保存されている設定)と異なる場合は詳細設定をUndoスタックに入れる処理
                    bool isDifference = this.detailSettings == null || this.CompareCalendarPrintSettingData(this.detailSettings, dialog.ManagedData);
                    // A null current setting always counts as a change. On a change, the old
                    // snapshot (or null) is stored under a fresh undo number, the dialog data
                    // becomes current and is saved, and an undo command with that same number is
                    // stacked for the undo closure to look up.
                    if (isDifference)
                    {
                        int number = this.GetUndoNumber;
                        // Dictionary.Add throws when the number is already a key, so each undo
                        // number must be unused here.
                        this.undoDetailSettings.Add(number, detailSettings == null ? null : detailSettings.Clone());

                        this.detailSettings = dialog.ManagedData.Clone();
                        // The page is redrawn from the dialog data after this block, even when
                        // nothing was found to differ.
                        this.SaveDetailSettings(dialog.ManagedData);
                        this.StackUndoCommandForDetailSettings(number, false);
                    }

                    // UIの設定内容を自作CPXに書き込む
                    this.SetCalendarPageData(dialog.ManagedData, dialog.HolidayListData);
                }
                else
                {
                    // キャンセルでも保存
                    this.SaveDetailSettings(dialog.ManagedData);
                }
            }
            catch (OutOfMemoryException)
            {
                // カレンダー編集画面表示時
                MessageUtility.ShowMessage(CommonEditResult.ErrorOutOfMemory);
            }
            catch (IOException)
            {
                /*ファイルロックによる読み書きのエラー*/
                MessageUtility.ShowMessage(CommonEditResult.ErrorCreateCalendarWorkFile);
            }
        }

        /// <summary>
        /// 詳細設定のデータ部で変更した箇所があるかどうか
        /// </summary>
        /// <param name="previous">UI表示時のCalendarPrintSettingData</param>
        /// <param name="now">UI表示で変更箇所があったかどうか判定したいCalendarPrintSettingData</param>
        /// <returns>変更の有無</returns>
        /// <remarks>
        /// MakeDateYear,MakeMonth,MakePeriod,CategoryName,Fontはそれぞれ対応するフォントを格納したものだが、同じ値かどうか比較しているので比較しなくても良い
        /// </remarks>
        private bool CompareCalendarPrintSettingData(CalendarPrintSettingData previous, CalendarPrintSettingData now)
        {
            // Compares the fields one by one and returns true at the first difference, so the
            // final return is reached only when every compared field is equal. Both arguments must
            // be non-null, because Equals is called on previous's fields and reads now's. Example:
            // equal years with MakeMonth 4 against 5 returns true at the month check, without
            // looking further.
            bool hasChange = false;

            // 開始年
            int previousYear = previous.MakeYear;
            if (!previousYear.Equals(now.MakeYear))
            {
                return true;
            }

            // 開始月
            int previousMonth = previous.MakeMonth;
            if (!previousMonth.Equals(now.MakeMonth))
            {
                return true;
            }

            // 月の期間
            if (!previous.MakePeriod.Equals(now.MakePeriod))
            {
                return true;
            }

            // 週の始まり
            if (!previous.OpeningWeek.Equals(now.OpeningWeek))
            {
                return true;
            }

            // 曜日表示フォーム
            if (!previous.DayIndicationForm.Equals(now.DayIndicationForm))
            {
                return true;
            }

            // 年表示フォント種類
            if (!previous.YearFontFamily.Equals(now.YearFontFamily))
            {
                return true;
            }

            // 年文字色
            if (!previous.YearTextColor.Equals(now.YearTextColor))
            {
                return true;
            }

            // 年表示フォーム
            if (!previous.YearIndicationForm.Equals(now.YearIndicationForm))
            {
                return true;
            }

            // 月表示フォントの種類
            if (!previous.MonthFontFamily.Equals(now.MonthFontFamily))
            {
                return true;
            }

            // 月文字色
            if (!previous.MonthTextColor.Equals(now.MonthTextColor))
            {
                return true;
            }

            // 月表示形式
            if (!previous.MonthIndicationForm.Equals(now.MonthIndicationForm))
            {
                return true;
            }

            // 曜日フォント種類
            if (!previous.DayFontFamily.Equals(now.DayFontFamily))
            {
                return true;
            }

            // 日付フォント種類
            if (!previous.DateFontFamily.Equals(now.DateFontFamily))
            {
                return true;
            }

            // 平日文字色
            if (!previous.WeekdaysTextColor.Equals(now.WeekdaysTextColor))
            {
                return true;
            }

            // 土曜日文字色
            if (!previous.SaturdayTextColor.Equals(now.SaturdayTextColor))
            {
                return true;
            }

            // 日曜日文字色
            if (!previous.SundayTextColor.Equals(now.SundayTextColor))
            {
                return true;
            }

            // 祝日文字色
            if (!previous.HolidayTextColor.Equals(now.HolidayTextColor))
            {
                return true;
            }

            // Always false at this point.
            return hasChange;
        }

        /// <summary>
        /// カレンダー画面のページにUIの設定情報を表示する
        /// </summary>
        /// <param name="calendarData">UIの表示設定値(ここで初めてUIから値を受け取る)</param>
        /// <param name="holidayListData">祝日設定で取得した情報を格納したリストデータ</param>
        private void SetCalendarPageData(CalendarPrintSettingData calendarData, ObservableCollection<ListViewData> holidayListData)
        {
            // Nothing is drawn when either input is null.
            if (calendarData == null || holidayListData == null)
            {
                return;
            }

            // Pages are written under the project save folder, the same root the settings file
            // uses.
            string appPath = base.ProjectSavePath;
            PageManager pageManager = this.PageManager as PageManager;
            if (pageManager != null)
            {
                // 大原則としてPageデータへの書き込みであることはかわらないため、WorkManager経由で作業を行う。PageManagerは編集画面ベースでの作業、WorkManagerはページベースでの作業の2つに分かれているため
                CalendarWorkManager calendarWorkManager = this.PageManager.WorkManager as CalendarWorkManager;
                // A work manager of another type skips both the write and the thumbnail redraw.
                if (calendarWorkManager != null)
                {
                    // CalendarPrintProcessのWriteCalendarPageDataそのままに(最初はCreateWork後の初回表示なので、Invalidateの必要は無いのでInvalidateは無し)
                    List<string> pageIdList = new List<string>();
                    // Page IDs go to WriteCalendarPageData in DetailData order.
                    foreach (var data in pageManager.ManagedData.DetailData)
                    {
                        pageIdList.Add(data.PageId);
                    }

                    calendarWorkManager.WriteCalendarPageData(calendarData, holidayListData, pageManager, appPath, pageIdList);

                    string pageId = null;
                    if (this.PageManager != null && this.PageManager.CurrentPage != null)
                    {
                        // An empty ID becomes null, and a non-empty one is passed as a separate
                        // string copy.
                        pageId = string.IsNullOrEmpty(this.PageManager.CurrentPage.PageId) ? null : string.Copy(this.PageManager.CurrentPage.PageId);
                    }

                    // Redraws the thumbnail for the current page, or passes null when no current
                    // page is known.
                    this.PageManager.RedrawPageThumbnail(pageId);
                }
            }
        }

        #region Undo/Redo登録処理
        /// <summary>
        /// カレンダー表示設定用詳細設定データをUndoスタックにためるメソッド
        /// </summary>
        /// <param name="number">Undo番号</param>
        /// <param name="callRedo">Redo実行かどうか</param>
        private void StackUndoCommandForDetailSettings(int number, bool callRedo)
        {
            // Running the undo first snapshots the current settings into redoDetailSettings under
            // a fresh redo number and stacks the matching redo command, then restores the snapshot
            // stored under key. IsExecUndo is held false while the page is redrawn and set true
            // afterwards. A null snapshot restores nothing, but its entry is still removed.
            UndoCommand command = new UndoCommand();
            command.UndoExecuteMethod += key =>
            {
                int redoNumber = this.GetRedoNumber;
                this.redoDetailSettings.Add(redoNumber, detailSettings == null ? null : detailSettings.Clone());
                this.StackRedoCommandForDetailSettings(redoNumber);

                CalendarPrintSettingData data;
                if (undoDetailSettings.TryGetValue(key, out data))
                {
                    if (data != null)
                    {
                        this.detailSettings = data.Clone();
                        this.IsExecUndo = false;
                        this.SetCalendarPageData(data, this.calendarHolidayListData);
                        this.IsExecUndo = true;
                        this.SaveDetailSettings(this.detailSettings);
                    }

                    undoDetailSettings.Remove(key);
                }
            };
            // The post-process hook also removes the entry for key, so the snapshot is dropped
            // whenever this hook runs.
            command.PostProcessExecuteMethod += key =>
            {
                undoDetailSettings.Remove(key);
            };
            // The number links the command to the dictionary key its closures look up.
            command.Number = number;

            // callRedo is true when a redo stacks this command, as
            // StackRedoCommandForDetailSettings does.
            this.StackUndoCommand(command, callRedo);
        }

        /// <summary>
        /// カレンダー表示設定用詳細設定データをRedoスタックにためるメソッド
        /// </summary>
        /// <param name="number">Undo番号</param>
        private void StackRedoCommandForDetailSettings(int number)
        {
            // Works like the undo command in reverse: running it snapshots the current settings as
            // a new undo entry and stacks an undo command with callRedo true, then restores the
            // redo snapshot; IsExecRedo is held false while the page is redrawn.
            RedoCommand command = new RedoCommand();
            command.RedoExecuteMethod += key =>
            {
                int undoNumber = this.GetUndoNumber;
                undoDetailSettings.Add(undoNumber, detailSettings == null ? null : detailSettings.Clone());
                this.StackUndoCommandForDetailSettings(undoNumber, true);

                CalendarPrintSettingData data;
                if (redoDetailSettings.TryGetValue(key, out data))
                {
                    if (data != null)
                    {
                        detailSettings = data.Clone();
                        this.IsExecRedo = false;
                        this.SetCalendarPageData(data, this.calendarHolidayListData);
                        this.IsExecRedo = true;
                        this.SaveDetailSettings(this.detailSettings);
                    }

                    redoDetailSettings.Remove(key);
                }
            };
            // Removes the redo snapshot when the command's data is deleted.
            command.DeleteDataExecuteMethod += key =>
            {
                redoDetailSettings.Remove(key);
            };
            command.Number = number;

            this.StackRedoCommand(command);
        }
        #endregion
        #endregion

        #region カレンダー設定の各ファイル保存処理
        /// <summary>
        /// 詳細設定保存
        /// </summary>
        /// <param name="saveData">The detail settings data.</param>
        public void SaveDetailSettings(CalendarPrintSettingData saveData)
        {
            // A null argument writes nothing and leaves the previous file in place.
            if (saveData == null)
            {
                return;
            }

            // Uses the same path as ReadDetailSettings; changing one without the other loses the
            // saved settings.
            string appPath = Path.Combine(base.ProjectSavePath, AddOnFolderNameDefine.FolderNameWorkTop, "CalendarPrintDetailSettings.xml");
            SaveProjectData(this.serializer, appPath, saveData);
        }

        /// <summary>
        /// カレンダー表示設定ファイルの詳細設定を読み込む
        /// 詳細設定保存
        /// </summary>
        /// <returns>ロードしたデータ(値が取得できない場合は、Nullを返す)</returns>
        private CalendarPrintSettingData ReadDetailSettings()
        {
            string fileName = Path.Combine(base.ProjectSavePath, AddOnFolderNameDefine.FolderNameWorkTop, "CalendarPrintDetailSettings.xml");

            if (!File.Exists(fileName))
            {
                return null;
            }

            // The as-cast gives null when the loaded object is not CalendarPrintSettingData.
            return ReadProjectData(this.serializer, fileName) as CalendarPrintSettingData;
        }

        #region Workshopデータ書き込み
        /// <summary>
        /// 祝日設定を保存する
        /// </summary>
        /// <param name="holidaySaveData">祝日設定ダイアログで取得した情報のデータ</param>
        private void SaveHolidaySettingData(ObservableCollection<ListViewData> holidaySaveData)
        {
            // A null list leaves the stored holidays unchanged, while an empty list clears them.
            if (holidaySaveData == null)
            {
                return;
            }

            // The existing table is loaded for its columns, emptied, refilled with one row per
            // item in list order, and written back whole.
            using (DataTable dataTable = WorkshopSettingsUtilities.ReadWorkshopSettings(TargetType.Calendar, base.CategoryPath.FullName, true))
            {
                dataTable.Locale = CultureInfo.InvariantCulture;

                // とりあえず行はすべて消して1行ずつ上書きするように変更
                if (0 < dataTable.Rows.Count)
                {
                    while (0 < dataTable.Rows.Count)
                    {
                        dataTable.Rows.RemoveAt(0);
                    }
                }

                foreach (ListViewData data in holidaySaveData)
                {
                    DataRow newRow = dataTable.NewRow();

                    newRow[ListDate] = data.ListDate;
                    newRow[ListYearMonth] = data.ListYearMonth;
                    newRow[ListYearMonthIndex] = data.ListYearMonthIndex;
                    newRow[ListDayIndex] = data.ListDayIndex;
                    // WeekSetting, DateTime and IsEveryMonth are stored as invariant-culture text,
                    // which ReadHolidaySettingData parses back with the same culture, so the round
                    // trip does not depend on the user's locale.
                    newRow[ListWeekSetting] = data.ListWeekSetting.ToString(CultureInfo.InvariantCulture);
                    newRow[ListWeekName] = data.ListWeekName;
                    newRow[ListHolidayName] = data.ListHolidayName;
                    newRow[ListDateTime] = data.ListDateTime.ToString(CultureInfo.InvariantCulture);
                    newRow[IsEveryMonth] = data.IsEveryMonth.ToString(CultureInfo.InvariantCulture);

                    dataTable.Rows.Add(newRow);
                }

                WorkshopSettingsUtilities.MakeWorkshopSettings(dataTable, TargetType.Calendar, base.CategoryPath.FullName);
            }
        }
        #endregion

        #region Workshopデータ読み込み
        /// <summary>
        /// カテゴリフォルダの workshop.xml より情報を取得する。
        /// カテゴリに対応する workshop.xml が存在しない場合はデフォルト値を返す。
        /// </summary>
        /// <returns>ロードしたデータ</returns>
        private ObservableCollection<ListViewData> ReadHolidaySettingData()
        {
            // Returns a new collection on each call, empty when no rows are stored.
            ObservableCollection<ListViewData> createList = new ObservableCollection<ListViewData>();

            using (DataTable dataTable = WorkshopSettingsUtilities.ReadWorkshopSettings(TargetType.Calendar, base.CategoryPath.FullName, true))
            {
                dataTable.Locale = CultureInfo.InvariantCulture;

                if (dataTable.Rows.Count != 0) // 取得する値がすでに保存されている
                {
                    for (int i = 0; i < dataTable.Rows.Count; i++)
                    {
                        ListViewData newListViewData = new ListViewData();

                        // Only FormatException is caught, per row, so a row with an unparsable
                        // number, date or flag is left out and reading goes on with the next row.
                        try
                        {
                            newListViewData.ListDate = dataTable.Rows[i][ListDate] as string;
                            newListViewData.ListYearMonth = dataTable.Rows[i][ListYearMonth] as string;
                            newListViewData.ListYearMonthIndex = System.Convert.ToInt32(dataTable.Rows[i][ListYearMonthIndex], CultureInfo.InvariantCulture);
                            newListViewData.ListDayIndex = System.Convert.ToInt32(dataTable.Rows[i][ListDayIndex], CultureInfo.InvariantCulture);
                            newListViewData.ListWeekSetting = System.Convert.ToInt32(dataTable.Rows[i][ListWeekSetting], CultureInfo.InvariantCulture);
                            newListViewData.ListWeekName = dataTable.Rows[i][ListWeekName] as string;
                            newListViewData.ListHolidayName = dataTable.Rows[i][ListHolidayName] as string;
                            newListViewData.ListDateTime = System.Convert.ToDateTime(dataTable.Rows[i][ListDateTime], CultureInfo.InvariantCulture);
                            newListViewData.IsEveryMonth = System.Convert.ToBoolean(dataTable.Rows[i][IsEveryMonth]);

                            createList.Add(newListViewData);
                        }
                        catch (FormatException)
                        {
                            /*変換エラー時は何もしない*/
                        }
                    }
                }
            }

            return createList;
        }
        #endregion
        #endregion

        #region カレンダー印刷処理のCPX作り直しで利用する処理
        /// <summary>
        /// 日本歴を"平成XX年"の形で返す
        /// </summary>
        /// <param name="date">対象となる年.CalendarPrintSettingData.MakeYearをNewしただけのもの</param>
        /// <returns>日本歴とフォーマット文字列</returns>
        internal static string ConvertJapaneseCalendar(DateTime date)
        {
            // Joins the era name, the era year and 年, and a null era adds nothing. Example:
            // 1990-01-01 gives era 4 and year 2, so the result is the Heisei resource string
            // followed by 2年.
            return ConvertJapaneseCalendarEra(date) + ConvertJapaneseCalendarYear(date) + "年";
        }

        /// <summary>
        /// 日本歴の年号を返す
        /// </summary>
        /// <param name="date">対象となる年</param>
        /// <returns>年号</returns>
        internal static string ConvertJapaneseCalendarEra(DateTime date)
        {
            string result = null;

            try
            {
                JapaneseCalendar jc = new JapaneseCalendar();
                // JapaneseCalendar numbers its eras from 1 for the earliest it supports; the
                // switch maps 1 to 5 to names, takes the Heisei name from resources, and leaves
                // null for any other number.
                int temp = jc.GetEra(date);

                // 年号とフォーマット文字列の合成
                switch (temp)
                {
                    case 1:
                        result = "明治";
                        break;
                    case 2:
                        result = "大正";
                        break;
                    case 3:
                        result = "昭和";
                        break;
                    case 4:
                        result = Resources.PrintSettingYearEraHeisei;
                        break;
                    case 5:
                        result = "令和";
                        break;
                    default:
                        break;
                }
            }
            catch (ArgumentException)
            {
                // 警告回避のため、なにもしない
            }

            // Null when the era number is not mapped, or when GetEra throws ArgumentException for
            // a date outside the calendar's range.
            return result;
        }

        /// <summary>
        /// 日本歴の年を返す
        /// </summary>
        /// <param name="date">対象となる年</param>
        /// <returns>日本歴の年</returns>
        internal static int ConvertJapaneseCalendarYear(DateTime date)
        {
            JapaneseCalendar jc = new JapaneseCalendar();
            // A date outside the JapaneseCalendar range throws here, because no exception is
            // caught.
            return jc.GetYear(date);
        }

        /// <summary>
        /// 年を"XXXX年"の形で返す
        /// </summary>
        /// <param name="yearValue">対象となる年</param>
        /// <returns>''と日本語フォーマット文字列</returns>
        internal static string ConvertYear(string yearValue)
        {
            // yearValue is filled into the PrintSettingYear resource format string.
            string result = string.Format(Resources.PrintSettingYear, yearValue);
            return result;
        }

        /// <summary>
        /// 月を必要な形にして返す("○月")
        /// </summary>
        /// <param name="date">対象となる月</param>
        /// <returns>変換後の月と、フォーマット文字列</returns>
        internal static string ConvertMonth(DateTime date)
        {
            string result = null;

            try
            {
                // 月とフォーマット文字列の合成
                if (date.Month == 1)
                {
                    result = Resources.PrintSettingMonthJanuary;
                }
                else if (date.Month == 2)
                {
                    result = Resources.PrintSettingMonthFebruary;
                }
                else if (date.Month == 3)
                {
                    result = Resources.PrintSettingMonthMarch;
                }
                else if (date.Month == 4)
                {
                    result = Resources.PrintSettingMonthApril;
                }
                else if (date.Month == 5)
                {
                    result = Resources.PrintSettingMonthMay;
                }
                else if (date.Month == 6)
                {
                    result = Resources.PrintSettingMonthJune;
                }
                else if (date.Month == 7)
                {
                    result = Resources.PrintSettingMonthJuly;
                }
                else if (date.Month == 8)
                {
                    result = Resources.PrintSettingMonthAugust;
                }
                else if (date.Month == 9)
                {
                    result = Resources.PrintSettingMonthSeptember;
                }
                else if (date.Month == 10)
                {
                    result = Resources.PrintSettingMonthOctober;
                }
                else if (date.Month == 11)
                {
                    result = Resources.PrintSettingMonthNovember;
                }
                else if (date.Month == 12)
                {
                    result = Resources.PrintSettingMonthDecember;
                }
                else
                {
                    result = string.Empty;
                }
            }
            catch (FormatException)
            {
                // 警告回避
            }

            return result;
        }

        /// <summary>
        /// 月を英文表示にして返す
        /// </summary>
        /// <param name="date">対象となる月</param>
        /// <returns>変換後の英語月とフォーマット文字列</returns>
        internal static string ConvertEnglishMonth(DateTime date)
        {
            string result = null;

            try
            {
                // 月とフォーマット文字列の合成
                if (date.Month == 1)
                {
                    result = Resources.PrintSettingMonthJanuaryEng;
                }
                else if (date.Month == 2)
                {
                    result = Resources.PrintSettingMonthFebruaryEng;
                }
                else if (date.Month == 3)
                {
                    result = Resources.PrintSettingMonthMarchEng;
                }
                else if (date.Month == 4)
                {
                    result = Resources.PrintSettingMonthAprilEng;
                }
                else if (date.Month == 5)
                {
                    result = Resources.PrintSettingMonthMayEng;
                }
                else if (date.Month == 6)
                {
                    result = Resources.PrintSettingMonthJuneEng;
                }
                else if (date.Month == 7)
                {
                    result = Resources.PrintSettingMonthJulyEng;
                }
                else if (date.Month == 8)
                {
                    result = Resources.PrintSettingMonthAugustEng;
                }
                else if (date.Month == 9)
                {
                    result = Resources.PrintSettingMonthSeptemberEng;
                }
                else if (date.Month == 10)
                {
                    result = Resources.PrintSettingMonthOctoberEng;
                }
                else if (date.Month == 11)
                {
                    result = Resources.PrintSettingMonthNovemberEng;
                }
                else if (date.Month == 12)
                {
                    result = Resources.PrintSettingMonthDecemberEng;
                }
                else
                {
                    result = string.Empty;
                }
            }
            catch (FormatException)
            {
                // 警告回避
            }

            return result;
        }

        #region ページ再作成処理
        /// <summary>
        /// カレンダー表示設定ファイルのCPXを<paramref name="calendarPrintSettingData"/>で更新する.
        /// </summary>
        /// <param name="calendarPrintSettingData">詳細設定</param>
        /// <param name="cpxFilePath">対象ファイルパス</param>
        /// <param name="pageIdHashList">プレビであるページIDリストHash。Valueはない。</param>
        public void CalendarWorkCpxUpdate(CalendarPrintSettingData calendarPrintSettingData, string cpxFilePath, Hashtable pageIdHashList)
        {
            // A null table writes nothing.
            if (pageIdHashList == null)
            {
                return;
            }

            // ページIDをリストに変換
            List<string> pageIdList = new List<string>();
            // Each key is cast to string as it is enumerated; only the keys are used, and values
            // are ignored.
            foreach (string pageId in pageIdHashList.Keys)
            {
                pageIdList.Add(pageId);
            }
            // in the pages' order: their ids sort in the order the pages were made
            pageIdList.Sort(StringComparer.Ordinal);

            CalendarWorkManager workManager = this.PageManager.WorkManager as CalendarWorkManager;
            // Holiday data is read again from the workshop settings here instead of taken from
            // calendarHolidayListData, and unlike SetCalendarPageData no thumbnail is redrawn.
            if (workManager != null)
            {
                // 強制的に書き出し
                workManager.WriteCalendarPageData(calendarPrintSettingData, this.ReadHolidaySettingData(), this.PageManager, base.ProjectSavePath, pageIdList);
            }
        }

        /// <summary>
        /// DetailData.cpx,Work.cpxファイルの作製
        /// カレンダー表示設定ファイルのCPXをカレンダー設定ファイルから取得したカレンダー印刷詳細データで更新
        /// </summary>
        /// <param name="calendarPrintSettingData">カレンダー表示のカレンダー印刷詳細データ</param>
        /// <returns>無期限ループ処理実行したか</returns>
        public bool CreateCalendarDetailSettingFileData(ref CalendarPrintSettingData calendarPrintSettingData)
        {
            // False when the work manager is not a CalendarWorkManager; otherwise the work
            // manager's result, and that call may replace the referenced settings object.
            bool isInfiniteLoopDone = false;

            CalendarWorkManager calendarWorkManager = this.PageManager.WorkManager as CalendarWorkManager;
            if (calendarWorkManager != null)
            {
                isInfiniteLoopDone = calendarWorkManager.CreateCalendarDetailSettingFileData(ref calendarPrintSettingData);
            }

            return isInfiniteLoopDone;
        }
        #endregion
        #endregion

        #region テーマチェンジ等のハンドリング
        /// <summary>
        /// テーマチェンジ実行
        /// </summary>
        /// <param name="undoNumber">undo番号</param>
        /// <returns>実行結果</returns>
        public override bool ExecChangeTheme(int undoNumber)
        {
            // 詳細設定もUndo対象とする
            this.undoDetailSettings.Add(undoNumber, detailSettings == null ? null : detailSettings.Clone());

            // テーマチェンジ実行
            bool ret = base.ExecChangeTheme(undoNumber);

            // The snapshot is stored before the base theme change under the same undo number, so a
            // later theme undo finds it; it is removed again if the base call fails.
            if (!ret)
            {
                undoDetailSettings.Remove(undoNumber);
            }

            return ret;
        }

        /// <summary>
        /// テーマチェンジ Undo 実行
        /// </summary>
        /// <param name="number">UndoNumber</param>
        /// <param name="redoNumber">RedoNumber</param>
        /// <returns>true:Success,false:Failure</returns>
        public override bool ExecUndoThemeChange(int number, int redoNumber)
        {
            // Returns false without calling the base undo when no detail snapshot exists for
            // number.
            bool ret = false;

            CalendarPrintSettingData data = null;

            if (undoDetailSettings.TryGetValue(number, out data))
            {
                // 詳細設定もUndo対象とする
                CalendarPrintSettingData now = detailSettings == null ? null : detailSettings.Clone();
                // The current settings go to the redo side first, so a later theme redo can
                // restore them.
                redoDetailSettings.Add(redoNumber, now);

                // Undo実行前に設定を一旦保存
                this.SaveDetailSettings(data == null ? null : data.Clone());
                // The target snapshot is written to the settings file before the base undo runs;
                // on failure the settings from before the undo are put back, both in memory and in
                // the file, and the redo entry is dropped.
                ret = base.ExecUndoThemeChange(number, redoNumber);
                if (!ret)
                {
                    // 失敗時は、Undo実行前の状態に戻す
                    this.detailSettings = now;
                    this.SaveDetailSettings(now);
                    redoDetailSettings.Remove(redoNumber);
                }
            }

            return ret;
        }

        /// <summary>
        /// テーマチェンジ Redo 実行
        /// </summary>
        /// <param name="number">RedoNumber</param>
        /// <param name="undoNumber">UndoNumber</param>
        /// <returns>true:Success,false:Failure</returns>
        public override bool ExecRedoThemeChange(int number, int undoNumber)
        {
            bool ret = false;

            CalendarPrintSettingData data = null;
            // Returns false without calling the base redo when no detail snapshot exists for
            // number.
            if (redoDetailSettings.TryGetValue(number, out data))
            {
                // 詳細設定もUndo対象とする
                CalendarPrintSettingData now = detailSettings == null ? null : detailSettings.Clone();
                // The current settings go to the undo side first, so a later theme undo can
                // restore them.
                undoDetailSettings.Add(undoNumber, now);

                // Redo実行前に設定を一旦保存
                this.SaveDetailSettings(data == null ? null : data.Clone());
                // The target snapshot is written to the file before the base redo runs; on failure
                // the earlier settings return in memory and in the file, and the undo entry is
                // dropped.
                ret = base.ExecRedoThemeChange(number, undoNumber);
                if (!ret)
                {
                    // 失敗時は、Redo実行前の状態に戻す
                    this.detailSettings = now;
                    this.SaveDetailSettings(now);
                    undoDetailSettings.Remove(undoNumber);
                }
            }

            return ret;
        }
        #endregion
    }
}
