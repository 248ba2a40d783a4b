/*
 * Handles the disc label editor's data on top of the shared edit data manager. The constructor
 * wires a page manager factory and an image list source. Initialize disables the save buttons,
 * seeds the page's outer and inner diameters from the first workshop settings row, and installs
 * delegates that load the printer positioning image and build DiscLabelPrintData. Diameters are
 * kept per paper name in a workshop settings table: ReadDetailSettings reads a row or falls back
 * to fixed defaults, and SaveDetailSettings inserts or updates it. Both the detail dialog and list
 * item creation go through these two. Project content is saved and read as XML through one
 * serializer.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml.Serialization;

using Selnevel.VeinApp.Common.AddOn.Defines;
using Selnevel.VeinApp.FuncUnit.CommonEdit;
using Selnevel.VeinApp.FuncUnit.CommonEdit.ButtonView;
using Selnevel.VeinApp.FuncUnit.CommonEdit.Dialog;
using Selnevel.VeinApp.FuncUnit.CommonEdit.Helper;
using Selnevel.VeinApp.FuncUnit.CommonEdit.Page;
using Selnevel.VeinApp.FuncUnit.CommonEdit.Project;
using Selnevel.VeinApp.Helper.Printing;
using Selnevel.VeinApp.Helper.Template;

namespace Selnevel.VeinApp.FuncUnit.DiscLabelPrint.Main
{
    #region DataManager

    /// <summary>
    /// データマネージャークラス
    /// </summary>
    /// <remarks></remarks>
    /// <acceptable_values></acceptable_values>
    /// <seealso cref=""></seealso>
    public class DataManager : DataManagerBase
    {
        #region 変数
        /// <summary>
        /// データ保存クラス
        /// </summary>
        private XmlSerializer serializer;
        #endregion

        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public DataManager()
        {
            // This one serializer for DiscLabelProjectSaveData is reused by both SaveProjectData
            // and ReadProjectData.
            this.serializer = new XmlSerializer(typeof(DiscLabelProjectSaveData));

            // The factory stores the new page manager in PageManager before initializing it, and
            // returns that Initialize result, called with the project save path.
            this.CreatePageManager = () =>
                {
                    this.PageManager = new PageManager();
                    return this.PageManager.Initialize(this, this.ProjectSavePath);
                };

            this.GetAutoFlowImagePathList = this.GetAutoFlowImagePathLIstFromPictureSlot;
        }
        #endregion

        #region DataManagerBase の オーバーライドメソッド
        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="addOnMainAccessor">開発者情報へのアクセッサ</param>
        /// <param name="manager">SaveFile</param>
        /// <returns>処理結果（エラーの場合False）</returns>
        /// <remarks></remarks>
        /// <acceptable_values></acceptable_values>
        public override bool Initialize(IAddOnMainAccessor addOnMainAccessor, ProjectManager manager)
        {
            // The flags are OR-combined, so Save, Save As and Save Paper are all disabled; this is
            // assigned before base.Initialize runs.
            this.DisableLauncherButtons = LauncherButtonKinds.Save | LauncherButtonKinds.SaveAs | LauncherButtonKinds.SavePaper;

            bool result = base.Initialize(addOnMainAccessor, manager);

            // Only the first settings row is read here, whatever its PaperSize value;
            // CreateListBoxItemWorker later matches a row to the current paper name.
            if (null != this.PageManager)
            {
                PageData pageData = this.PageManager.ManagedData as PageData;
                if (null != pageData )
                {
                    using (DataTable table = WorkshopSettingsUtilities.ReadWorkshopSettings(
                        TargetType.Edit,
                        this.CategoryPath.FullName, 
                        false))
                    { 
                        if (null != table)
                        {
                            if (table.Rows.Count > 0)
                            {
                                pageData.OutsideSize = (double)table.Rows[0]["OutSize"];
                                pageData.InsideSize = (double)table.Rows[0]["InSize"];
                            }
                        }
                    }
                }
            }

            // The positioning delegate gets a bitmap name from the theme file in use, the selected
            // paper size and the paper direction. It returns null when no name comes back or when
            // no such file exists under template/cpx/thmb in the project folder.
            this.GetPositioningInfo = () =>
            {
                PositioningInfo info = null;

                string posiFileName = ThemeUtility.GetPrtPositionBmpName(this.PageManager.WorkManager.GetUsingCpxFileName(this.ProjectSavePath),
                                                                         this.SelectPaperSize,
                                                                         this.SelectPaperDirection.ToString(),
                                                                         this.ProjectSavePath);
                if (!string.IsNullOrEmpty(posiFileName))
                {
                    string spriteSheetPath = Path.Combine(new string[] { this.ProjectSavePath, "template", "cpx", "thmb", posiFileName });
                    if (File.Exists(spriteSheetPath))
                    {
                        // PrintPreviewCanvas の Background に位置合わせ画像を設定
                        MemoryStream srcImageStream = new MemoryStream();

                        ImageSource PrintPreviewCanvasBackGroundImageSource = null;

                        try
                        {
                            using (FileStream fs = new FileStream(spriteSheetPath, FileMode.Open, FileAccess.Read, FileShare.Read))
                            {
                                // SetLength grows the stream so GetBuffer returns an array at
                                // least as long as the file, and Position stays 0 so the decoder
                                // reads from the start; the checked cast throws OverflowException
                                // for a file longer than int.MaxValue bytes.
                                srcImageStream.SetLength(fs.Length);
                                fs.Read(srcImageStream.GetBuffer(), 0, checked((int)fs.Length));
                                srcImageStream.Flush();
                            }

                            // OnLoad makes WPF decode the whole image at creation, which lets the
                            // finally block close the stream right afterwards; IgnoreImageCache
                            // stops an already cached image from being reused.
                            BitmapCreateOptions options = BitmapCreateOptions.IgnoreColorProfile | BitmapCreateOptions.IgnoreImageCache;
                            PrintPreviewCanvasBackGroundImageSource = BitmapFrame.Create(srcImageStream, options, BitmapCacheOption.OnLoad);
                        }
                        finally
                        {
                            srcImageStream.Close();
                            srcImageStream.Dispose();
                            srcImageStream = null;
                        }

                        // The decoded image is passed with the fixed bounds -5000 and 5000; if
                        // decoding throws, the exception leaves the delegate after the stream has
                        // been closed.
                        info = new PositioningInfo(PrintPreviewCanvasBackGroundImageSource, -5000, 5000, -5000, 5000);
                    }
                }

                return info;
            };

            // Print jobs get DiscLabelPrintData, whose previews place the page inside its carpet
            // canvas.
            this.CreatePrintData = (contentInfo, pageManager) =>
                {
                    return new DiscLabelPrintData(contentInfo, pageManager);
                };

            this.PreviewContentOnly = true;

            return result;
        }

        /// <summary>
        /// 印刷設定ビューのインスタンスを生成します。
        /// </summary>
        /// <param name="source">画像のパス</param>
        /// <param name="bottomViewControl">BottomViewのインスタンス</param>
        /// <returns>ドキュメントビューのインスタンス</returns>
        /// <remarks></remarks>
        /// <acceptable_values></acceptable_values>
        public override PrintView CreatePrintView(IList<string> source, BottomView bottomViewControl)
        {
            // The document view that exists after the base call gets its SetPage hooked to this
            // module's PageManager.SetPage; the type check skips the wiring when the page manager
            // is of another type.
            PrintView printView = base.CreatePrintView(source, bottomViewControl);

            if (null != this.PageManager.DocumentView)
            {
                if (this.PageManager is PageManager)
                {
                    this.PageManager.DocumentView.SetPage = (this.PageManager as PageManager).SetPage;
                }
            }

            return printView;
        }

        /// <summary>
        /// 終了処理
        /// </summary>
        /// <remarks></remarks>
        /// <acceptable_values></acceptable_values>
        public override void Destroy()
        {
            // Settings are saved after base.Destroy, so SaveDetailSettings needs PageManager and
            // its ManagedData to still be reachable at that point.
            base.Destroy();

            // 詳細設定を保存する
            SaveDetailSettings();
        }
        #endregion

        #region 追加メソッド
        /// <summary>
        /// 詳細設定ウィンドウを表示し、入力された値でページサイズを更新します。
        /// </summary>
        /// <remarks></remarks>
        /// <acceptable_values></acceptable_values>
        public override void ShowDetailSettings()
        {
            try
            {
                // Both sizes start at 0 and stay there when ReadDetailSettings returns null, which
                // happens when there is no page manager or paper size.
                double outsideSize = 0.0;
                double insideSize = 0.0;

                PageData pd = this.ReadDetailSettings();
                if (null != pd)
                {
                    outsideSize = pd.OutsideSize;
                    insideSize = pd.InsideSize;
                }

                DiscLabelSettingDialog dialog = new DiscLabelSettingDialog();
                // The dialog gets the current page's layout width and height, the selected paper
                // name and the stored diameters.
                dialog.Initialize(new Size(((FrameworkElement)this.PageManager.CurrentPage).Width,
                                         ((FrameworkElement)this.PageManager.CurrentPage).Height),
                                         this.SelectPaperSize,
                                         outsideSize,
                                         insideSize);
                dialog.Owner = Application.Current.MainWindow;

                bool? result = dialog.ShowDialog();
                // ShowDialog returns null or false on cancel; only an explicit true applies the
                // new sizes.
                if (result.HasValue && result.Value)
                {
                    // Refresh page display.
                    PageManager pm = this.PageManager as PageManager;

                    if (null != pm)
                    {
                        // This call passes true, where CreateListBoxItemWorker passes false and
                        // its own comment calls that read-only; the settings row is then written
                        // by SaveDetailSettings.
                        pm.UpdateDiscLabelSize(dialog.OutsideSize, dialog.InsideSize, true);
                    }

                    // save detail settings.
                    SaveDetailSettings();
                }
            }
            catch (OutOfMemoryException)
            {
                // Out-of-memory and IO errors from the settings, the dialog or saving are shown as
                // messages instead of being rethrown; other exceptions pass through.
                MessageUtility.ShowMessage(CommonEditResult.EditOutOffMemory);
            }
            catch (IOException)
            {
                MessageUtility.ShowMessage(CommonEditResult.EditFileControlError);
            }
        }

        /// <summary>
        /// 詳細設定ウィンドウの設定を設定ファイルへ格納します。
        /// </summary>
        public void SaveDetailSettings()
        {
            // Works as an insert-or-update keyed by paper name. With no matching row, a new row
            // gets both sizes and the paper name; otherwise only the first match is updated. The
            // whole table is then written back.
            PageData pageData = this.PageManager.ManagedData as PageData;
            if (null != pageData )
            {
                using (DataTable table = WorkshopSettingsUtilities.ReadWorkshopSettings(TargetType.Edit, this.CategoryPath.FullName, true))
                {
                    string paperName = this.PageManager.PaperSize.PaperName;
                    // Single quotes are doubled for the DataTable filter syntax, so a paper name
                    // A'B becomes the filter PaperSize='A''B'; a null name is matched as an empty
                    // string.
                    DataRow[] matchSizeRows = table.Select("PaperSize='" + (paperName ?? string.Empty).Replace("'", "''") + "'");
                
                    // 現在のカルチャを使わないように設定する
                    table.Locale = CultureInfo.InvariantCulture;

                    if (matchSizeRows.Length == 0)
                    {
                        DataRow row = table.NewRow();

                        row["OutSize"] = pageData.OutsideSize;
                        row["InSize"] = pageData.InsideSize;
                        row["PaperSize"] = this.PageManager.PaperSize.PaperName;

                        table.Rows.Add(row);
                    }
                    else
                    {
                        matchSizeRows[0]["OutSize"] = pageData.OutsideSize;
                        matchSizeRows[0]["InSize"] = pageData.InsideSize;
                    }

                    WorkshopSettingsUtilities.MakeWorkshopSettings(table, TargetType.Edit, this.CategoryPath.FullName);
                }
            }
        }

        /// <summary>
        /// プロジェクトデータを保存します。
        /// </summary>
        /// <returns>処理結果</returns>
        /// <remarks></remarks>
        /// <acceptable_values></acceptable_values>
        public override CommonEditResult SaveProjectData()
        {
            // Returns UnusableParams without writing when the save path is null or its folder does
            // not exist.
            if (null == this.ProjectSavePath ||
                false == Directory.Exists(this.ProjectSavePath))
            {
                return CommonEditResult.UnusableParams;
            }

            DiscLabelProjectSaveData saveData = new DiscLabelProjectSaveData();
            // The snapshot takes the managed data objects of the page, picture slot, rectangle
            // text and arc text managers as they are at this moment.
            saveData.SetMaterialImage(this.PreviewListAllPictureFileName);
            saveData.PageData = this.PageManager.ManagedData;
            saveData.PictureSlotData = this.PictureSlotManager.ManagedData;
            saveData.RectangleTextBoxData = this.RectangleTextBoxManager.ManagedData;
            saveData.ArcTextBoxData = this.ArcTextBoxManager.ManagedData;

            // The file goes into the work folder under the project path; ReadProjectData builds
            // the same path, so the two must change together.
            string fileName = Path.Combine(this.ProjectSavePath, AddOnFolderNameDefine.FolderNameWorkTop, CommonEditConstants.ProjectDataFileName);

            return DataManagerBase.SaveProjectData(this.serializer, fileName, saveData);
        }

        /// <summary>プロジェクトデータを読み込む</summary>
        /// <remarks></remarks>
        /// <acceptable_values></acceptable_values>
        protected override void ReadProjectData()
        {
            string fileName = Path.Combine(
                this.ProjectSavePath, 
                AddOnFolderNameDefine.FolderNameWorkTop,
                CommonEditConstants.ProjectDataFileName);

            // A missing file is not an error: the managers keep whatever data they already hold.
            if (File.Exists(fileName))
            {
                DiscLabelProjectSaveData projectData = this.ReadProjectData(this.serializer, fileName) as DiscLabelProjectSaveData;

                // Data is applied only when all four managers exist, so none of them is updated
                // when any one is missing.
                if (null != this.PageManager && 
                    null != this.PictureSlotManager && 
                    null != this.RectangleTextBoxManager && 
                    null != this.ArcTextBoxManager)
                {
                    // プロジェクトデータを設定
                    this.PageManager.ManagedData = projectData.PageData;
                    this.PictureSlotManager.ManagedData = projectData.PictureSlotData;
                    this.RectangleTextBoxManager.ManagedData = projectData.RectangleTextBoxData;
                    this.ArcTextBoxManager.ManagedData = projectData.ArcTextBoxData;

                    // 画像情報を設定
                    this.SetSaveMaterialImageList(projectData.MaterialImage);
                }
            }
        }

        /// <summary>DocumentViewの作成を行う（差し替え後）</summary>
        /// <remarks></remarks>
        /// <acceptable_values></acceptable_values>
        protected override void CreateDocumentViewForChangeTheme()
        {
            // Repeats the SetPage wiring of CreatePrintView for the document view that the base
            // creates on a theme change.
            base.CreateDocumentViewForChangeTheme();
            if (null != this.PageManager.DocumentView)
            {
                if (this.PageManager is PageManager)
                {
                    this.PageManager.DocumentView.SetPage = (this.PageManager as PageManager).SetPage;
                }
            }
        }
        
        /// <summary>
        /// 詳細設定ウィンドウの設定を設定ファイルから取得して返します。
        /// </summary>
        /// <returns>取得した設定情報</returns>
        private PageData ReadDetailSettings()
        {
            // Returns null when the page manager or its paper size is missing; otherwise returns a
            // new PageData filled from the matching row or from the defaults.
            PageData pd = null;
            if (null != this.PageManager &&
                null != this.PageManager.PaperSize)
            {
                pd = new PageData();

                using (DataTable table = WorkshopSettingsUtilities.ReadWorkshopSettings(
                    TargetType.Edit, 
                    this.CategoryPath.FullName, 
                    true))
                {
                    string paperName = this.PageManager.PaperSize.PaperName;
                    // Uses the same quoting and matching as SaveDetailSettings, so both methods
                    // read and write the same row.
                    DataRow[] matchSizeRows = table.Select("PaperSize='" + (paperName ?? string.Empty).Replace("'", "''") + "'");

                    // 現在のカルチャを使わないように設定する
                    table.Locale = CultureInfo.InvariantCulture;

                    // Without a row, Disc12cm gets 116000 and 43000, and Disc12cmSmall gets 116000
                    // and 23000; any other paper name keeps whatever values new PageData() gives.
                    if (matchSizeRows.Length == 0)
                    {
                        if ("Disc12cm".Equals(paperName))
                        {
                            pd.OutsideSize = 116000;                                 // 116mm
                            pd.InsideSize = 43000;                                   // 43mm
                        }
                        else if ("Disc12cmSmall".Equals(paperName))
                        {
                            pd.OutsideSize = 116000;                                 // 116mm
                            pd.InsideSize = 23000;                                   // 23mm
                        }
                    }
                    else
                    {
                        pd.OutsideSize = Convert.ToDouble(matchSizeRows[0]["OutSize"]);
                        pd.InsideSize = Convert.ToDouble(matchSizeRows[0]["InSize"]);
                    }                    
                }
            }
            return pd;
        }

        /// <summary>
        /// 一覧アイテムを作成し、保存されている外周・内周サイズをページに反映する
        /// </summary>
        /// <remarks></remarks>
        /// <acceptable_values></acceptable_values>
        public override void CreateListBoxItemWorker()
        {
            // Runs after the base creates the list items, then brings the page in line with the
            // stored sizes for the current paper.
            base.CreateListBoxItemWorker();

            if (null != this.PageManager &&
                null != this.PageManager.ManagedData)
            {
                PageData pageData = this.PageManager.ManagedData as PageData;

                if (null == pageData)
                {
                    return;
                }

                PageData savePageData = this.ReadDetailSettings();
                // For example, a page showing 116000/43000 on Disc12cmSmall with no stored row
                // gets 116000/23000 from the defaults; the inside sizes differ, so the page is
                // updated.
                if (!pageData.OutsideSize.Equals(savePageData.OutsideSize) || !pageData.InsideSize.Equals(savePageData.InsideSize))
                {
                    // Refresh page display.
                    PageManager pm = this.PageManager as PageManager;

                    if (null != pm)
                    {
                        // ReadOnly扱いにする（保存しない）
                        pm.UpdateDiscLabelSize(savePageData.OutsideSize, savePageData.InsideSize, false);
                    }
                }
            }
        }

        #endregion
    }
    #endregion
}
