/*
 * Manages the edit screen data for card prints, switching in card-specific behaviour when the
 * theme subcategory is the two-fold card type and deferring to DataManagerBase otherwise. The
 * constructor wires the page manager factory, the auto-flow image source and a serializer for
 * CardProjectSaveData, which saving and reading share for one project file. For card themes it
 * installs CardPrintData as the print data factory and routes the document view's SetPage to the
 * card page manager. Background, layout, undo and redo changes are applied to both faces of the
 * current card at once. Layout changes, undo and redo hand one another numbers through the undo
 * and redo stacks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Xml.Serialization;
using Selnevel.VeinApp.Common.AddOn.Defines;
using Selnevel.VeinApp.Common.Defines;
using Selnevel.VeinApp.FuncUnit.CommonEdit.Commands;
using Selnevel.VeinApp.FuncUnit.CommonEdit.Dialog;
using Selnevel.VeinApp.FuncUnit.CommonEdit.Page;
using Selnevel.VeinApp.FuncUnit.CommonEdit.PictureSlot;
using Selnevel.VeinApp.FuncUnit.CommonEdit.Project;
using Selnevel.VeinApp.FuncUnit.CommonEdit;
using Selnevel.VeinApp.Helper.Template;
using Selnevel.VeinApp.Helper.Printing;
using ButtonView = Selnevel.VeinApp.FuncUnit.CommonEdit.ButtonView;

namespace Selnevel.VeinApp.FuncUnit.CardPrint.Main
{
    /// <summary>
    /// 編集画面のデータの管理を行うクラス
    /// </summary>
    public class DataManager : DataManagerBase
    {
        /// <summary>
        /// プロジェクト保存Xmlシリアライザー
        /// </summary>
        private XmlSerializer serializer;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public DataManager()
            : base()
        {
            // One serializer built for CardProjectSaveData serves both saving and reading, so the
            // file's root type must stay CardProjectSaveData.
            serializer = new XmlSerializer(typeof(CardProjectSaveData));

            // The factory reads ProjectSavePath when it is invoked, not when the constructor runs,
            // and it stores the new manager in PageManager before initializing it.
            this.CreatePageManager = () =>
            {
                PageManager = new PageManager();
                return PageManager.Initialize(this, ProjectSavePath);
            };
            this.GetAutoFlowImagePathList = this.GetAutoFlowImagePathLIstFromMaterialView;
        }

        /// <summary>
        /// データ管理クラスの初期化を行います。
        /// </summary>
        /// <param name="addOnMainAccessor">アドオンメイン</param>
        /// <param name="manager">プロジェクト管理</param>
        /// <returns>初期化結果</returns>
        public override bool Initialize(IAddOnMainAccessor addOnMainAccessor, ProjectManager manager)
        {
            // Both launcher button masks are set before base.Initialize runs; the theme check
            // after it sees ThemeInfo as base initialization leaves it.
            this.DisableLauncherButtons = ButtonView.LauncherButtonKinds.AddManual | ButtonView.LauncherButtonKinds.AddBG |
                ButtonView.LauncherButtonKinds.AddPic | ButtonView.LauncherButtonKinds.FloatBoxPic |
                ButtonView.LauncherButtonKinds.FloatBoxText | ButtonView.LauncherButtonKinds.AlignPic |
                ButtonView.LauncherButtonKinds.ImageAdjustment | ButtonView.LauncherButtonKinds.PrintPreview ;
            this.HideLauncherButtons =
                ButtonView.LauncherButtonKinds.CarryOver | ButtonView.LauncherButtonKinds.WorkShop;
            bool ret = base.Initialize(addOnMainAccessor, manager);
            // Only card themes replace the print data factory, so other themes keep the base
            // PrintData; the base result is returned either way.
            if (ThemeInfo.SubCategory == ThemeUtility.SubCategoryGCFold2Type2)
            {
                this.CreatePrintData = (contentInfo, pageManager) =>
                {
                    return new CardPrintData(contentInfo, pageManager);
                };
            }
            return ret;
        }

        /// <summary>
        /// プレビュー画面の作成を行います。
        /// </summary>
        /// <param name="source">写真の一覧</param>
        /// <param name="bottomViewControl">下部操作ボタン</param>
        /// <returns>プレビュー画面</returns>
        public override PrintView CreatePrintView(IList<string> source, BottomView bottomViewControl)
        {
            PrintView view = base.CreatePrintView(source, bottomViewControl);
            string theme = ThemeInfo.SubCategory;
            // For card themes the document view's SetPage is pointed at the card page manager's
            // SetPage, but only when a document view exists and the manager is of the card
            // PageManager type.
            if (theme == ThemeUtility.SubCategoryGCFold2Type2)
            {
                if (PageManager.DocumentView != null) 
                {
                    if(PageManager is PageManager)
                    {
                        PageManager.DocumentView.SetPage = (PageManager as PageManager).SetPage;
                    }
                }
            }

            return view;
        }
        /// <summary>
        /// 背景設定画面の表示を行います。
        /// </summary>
        public override void ShowBackgroundSettingDialog()
        {
            if (PageManager.CurrentPage == null)
            {
                // カレントページの情報がないので何もしない
            }
            else
            {
                // カードプリント
                CardPageView currentPage = PageManager.CurrentPage as CardPageView;

                // When the current page is a card with both faces, both background layers are
                // collected so one dialog result is applied to front and back; any other page
                // contributes only its own layer.
                IList<SlotCanvas> slotCanvasList = new List<SlotCanvas>();
                if (currentPage != null
                    && currentPage.FirstPage != null
                    && currentPage.SecondPage != null)
                {
                    slotCanvasList.Add(currentPage.FirstPage.BackgroundLayer);
                    slotCanvasList.Add(currentPage.SecondPage.BackgroundLayer);
                }
                else
                {
                    slotCanvasList.Add(PageManager.CurrentPage.BackgroundLayer);
                }
                BackgroundSettingDialog backgroundSetting = new BackgroundSettingDialog();
                bool isPortrait = SelectPaperDirection == PaperDirection.Vertical;

                // The dialog starts from a clone of the first collected layer's settings; a null
                // first layer ends the method without showing the dialog.
                BackgroundSettingData bSettting = new BackgroundSettingData();
                // 最初の枠から背景設定の情報を取得する
                if (slotCanvasList[0] != null)
                {
                    bSettting = slotCanvasList[0].BackgroundSetting.Clone();
                }
                else
                {
                    return;
                }

                // 背景設定ダイアログを表示する
                backgroundSetting.Initialize(bSettting, ProjectSavePath, SelectPaperSize, isPortrait);
                backgroundSetting.Owner = Application.Current.MainWindow;
                bool? dialogResult = backgroundSetting.ShowDialog();
                // Only an explicit OK applies the change; false or null from the dialog leaves
                // every layer as it was. The dialog data is cloned once and passed for the whole
                // list.
                if (dialogResult == true)
                {
                    this.PageManager.CurrentPage.HideControl(false);
                    // ページオブジェクトを更新状態に設定する
                    this.IsUpdatePageObject = true;
                    this.PictureSlotManager.SetBackgroundSettings(slotCanvasList, backgroundSetting.ManagedData.Clone());
                }
            }
        }

        /// <summary>
        /// レイアウト変更ダイアログの表示を行います
        /// </summary>
        public override void ShowLayoutDialog()
        {
            if (ThemeInfo.SubCategory == ThemeUtility.SubCategoryGCFold2Type2)
            {
                LayoutDialog dialog = new LayoutDialog();
                bool isPortrait = SelectPaperDirection == PaperDirection.Vertical;
                dialog.Initialize(PageManager.ResultFolderPath, SelectPaperSize, isPortrait, PageManager.CurrentPageLayoutName);
                dialog.Owner = Application.Current.MainWindow;
                bool? dialogReslult = dialog.ShowDialog();
                // An OK with no layout file chosen is handled like a cancel.
                if (dialogReslult == true
                    && !String.IsNullOrEmpty(dialog.LayoutFileName))
                {
                    CardPageView currentPage = this.PageManager.CurrentPage as CardPageView;
                    this.IsUpdatePageObject = true;

                    // The current undo number tags everything removed here, and the same number is
                    // stored on the undo command below, so UndoLayoutChange can restore slots,
                    // rectangle text and arc text for both faces from it.
                    int number = this.GetUndoNumber;
                    this.PictureSlotManager.DeletePictureSlotData(number, true, new string[] { currentPage.FirstPage.PageId, currentPage.SecondPage.PageId });
                    this.RectangleTextBoxManager.DeleteTextBoxRecode(number, true, new string[] { currentPage.FirstPage.PageId, currentPage.SecondPage.PageId });
                    this.ArcTextBoxManager.DeleteTextBoxRecode(number, true, new string[] { currentPage.FirstPage.PageId, currentPage.SecondPage.PageId });
                    
                    // レイアウトファイルを変更する
                    string layoutPath = Path.Combine(ProjectSavePath, AddOnFolderNameDefine.GetFolderPath(AddOnFolderType.Layout), dialog.LayoutFileName);
                    IList<string> fileList = this.GetAutoFlowImagePathList();
                    // IsExecPdc is true only for the duration of the layout change and is cleared
                    // straight after.
                    IsExecPdc = true;
                    PageManager.ChangePageLayout(layoutPath, number, fileList);
                    IsExecPdc = false;

                    // Undo処理を作成する
                    UndoCommand command = new UndoCommand();
                    command.UndoExecuteMethod += UndoLayoutChange;
                    command.Number = number;
                    // This command's post-processing calls RemoveStackData with false, and the
                    // command is pushed with false.
                    command.PostProcessExecuteMethod += (key) =>
                        {
                            this.RemoveStackData(false, key);
                        };
                    StackUndoCommand(command, false);
                }
            }
            else
            {
                base.ShowLayoutDialog();
            }
        }

        /// <summary>
        /// レイアウト変更を取り消します。
        /// </summary>
        /// <param name="number">番号</param>
        protected override void UndoLayoutChange(int number)
        {
            if (ThemeInfo.SubCategory == ThemeUtility.SubCategoryGCFold2Type2)
            {
                // Undo is skipped for a non-positive number, no current page, or fewer than two
                // detail entries, since a card needs a front and a back.
                if (number <= 0
                    || this.PageManager.CurrentPage == null
                    || this.PageManager.ManagedData.DetailData.Count < 2)
                {
                    // 番号が0以下、カレントページがない、
                    // またはカードプリントの詳細データの数が2ページより小さい場合は何もしない
                    return;
                }
                // The redo number is taken before anything is undone and is passed to every
                // manager and stored on the redo command, so a later redo finds the same records.
                int redoNumber = this.GetRedoNumber;
                // ページのレイアウトを元に戻す
                this.PageManager.UndoPageLayout(number, redoNumber);

                // 枠情報を元に戻す
                CardPageView currentPage = this.PageManager.CurrentPage as CardPageView;
                // Page, slot, rectangle text and arc text are restored in that order, for the two
                // face ids only.
                string[] pageArray = new string[] { currentPage.FirstPage.PageId, currentPage.SecondPage.PageId };
                this.PictureSlotManager.UndoPageLayout(number, redoNumber, pageArray);

                // 文字情報を元に戻す
                this.RectangleTextBoxManager.UndoPageLayout(number, redoNumber, pageArray);
                this.ArcTextBoxManager.UndoPageLayout(number, redoNumber, pageArray);

                // やり直しのコマンドを行えるように設定を行う
                RedoCommand command = new RedoCommand();
                command.RedoExecuteMethod += this.RedoLayoutChange;
                command.Number = redoNumber;
                command.DeleteDataExecuteMethod += (key) =>
                    {
                        this.RemoveStackData(false, key);
                    };
                StackRedoCommand(command);
                // Each face has its layout set again with the auto-flow image list, which is
                // fetched once per face.
                foreach(string pageId in pageArray)
                {
                    IList<string> fileList = this.GetAutoFlowImagePathList();
                    PageManager.SetPageLayout(pageId, fileList);
                }
                // IsUpdatePageObject is set and then cleared, so it ends false after the undo.
                this.IsUpdatePageObject = true;
                this.IsUpdatePageObject = false;
                RefreshMaterialUsedMark();
            }
            else
            {
                base.UndoLayoutChange(number);
            }
        }

        /// <summary>
        /// レイアウト変更をやり直します。
        /// </summary>
        /// <param name="number">番号</param>
        protected override void RedoLayoutChange(int number)
        {
            if (ThemeInfo.SubCategory == ThemeUtility.SubCategoryGCFold2Type2)
            {
                if (number <= 0
                    || this.PageManager.CurrentPage == null
                    || this.PageManager.ManagedData.DetailData.Count < 2)
                {
                    // 番号が0以下、カレントページがない、
                    // またはカードプリントの詳細データの数が2ページより小さい場合は何もしない
                    return;
                }
                // Redo mirrors undo: the current undo number is read first and shared by the
                // layout, slot and text managers and the new undo command, so undoing this redo
                // restores the same records.
                int undoNumber = this.GetUndoNumber;

                // ページのレイアウトをもう一度適応する
                this.PageManager.RedoPageLayout(undoNumber, number);

                // 枠情報を適応
                CardPageView currentPage = this.PageManager.CurrentPage as CardPageView;
                string[] pageArray = new string[] { currentPage.FirstPage.PageId, currentPage.SecondPage.PageId };
                this.PictureSlotManager.RedoPageLayout(undoNumber, number, pageArray);

                // 文字情報も適応
                this.RectangleTextBoxManager.RedoPageLayout(undoNumber, number, pageArray);
                this.ArcTextBoxManager.RedoPageLayout(undoNumber, number, pageArray);

                // 元に戻す処理を作成する
                UndoCommand command = new UndoCommand();
                command.UndoExecuteMethod += this.UndoLayoutChange;
                command.Number = undoNumber;
                // This undo command passes true to RemoveStackData and StackUndoCommand, unlike
                // the one pushed by ShowLayoutDialog, which uses false.
                command.PostProcessExecuteMethod += (key) =>
                    {
                        this.RemoveStackData(true, key);
                    };
                StackUndoCommand(command, true);
                foreach(string pageId in pageArray)
                {
                    IList<string> fileList = this.GetAutoFlowImagePathList();
                    PageManager.SetPageLayout(pageId, fileList);
                }
                this.IsUpdatePageObject = true;
                this.IsUpdatePageObject = false;
                RefreshMaterialUsedMark();
            }
            else
            {
                base.RedoLayoutChange(number);
            }
        }

        /// <summary>
        /// プロジェクトの一時保存を行います。
        /// </summary>
        /// <returns>処理結果</returns>
        public override CommonEditResult SaveProjectData()
        {
            // Saving stops with FolderNotFound if the project folder is unset or missing;
            // otherwise the page, slot and both text managers' data plus the preview file names
            // are written to the project data file in the WorkTop folder.
            if (ProjectSavePath == null || !Directory.Exists(ProjectSavePath))
            {
                return CommonEditResult.FolderNotFound;
            }
            CardProjectSaveData data = new CardProjectSaveData();
            data.SetMaterialImage(this.PreviewListAllPictureFileName);
            data.PageData = PageManager.ManagedData;
            data.PictureSlotData = PictureSlotManager.ManagedData;
            data.RectangleTextBoxData = RectangleTextBoxManager.ManagedData;
            data.ArcTextBoxData = ArcTextBoxManager.ManagedData;
            string filePath = Path.Combine(ProjectSavePath, AddOnFolderNameDefine.FolderNameWorkTop, CommonEditConstants.ProjectDataFileName);
            return SaveProjectData(serializer, filePath, data);
        }

        /// <summary>
        /// プロジェクトのデータを読込みます。
        /// </summary>
        protected override void ReadProjectData()
        {
            string filePath = Path.Combine(ProjectSavePath, AddOnFolderNameDefine.FolderNameWorkTop, CommonEditConstants.ProjectDataFileName);
            // When the project file does not exist nothing is read; the read data is assigned only
            // when all four managers exist.
            if (File.Exists(filePath))
            {
                CardProjectSaveData data = ReadProjectData(serializer, filePath) as CardProjectSaveData;
                if (PageManager != null
                    && PictureSlotManager != null
                    && RectangleTextBoxManager != null 
                    && ArcTextBoxManager != null)
                {
                    PageManager.ManagedData = data.PageData;
                    PictureSlotManager.ManagedData = data.PictureSlotData;
                    RectangleTextBoxManager.ManagedData = data.RectangleTextBoxData;
                    ArcTextBoxManager.ManagedData = data.ArcTextBoxData;
                    // 使った素材情報
                    SetSaveMaterialImageList(data.MaterialImage);
                }
            }
        }

        /// <summary>
        /// テーマパック印刷プレビュー用のDocumentViewを作成します
        /// </summary>
        protected override void CreateDocumentViewForChangeTheme()
        {
            // The base creates the document view first; card themes then get the same SetPage
            // wiring as CreatePrintView, so the theme-change preview also calls the card page
            // manager's SetPage.
            base.CreateDocumentViewForChangeTheme();
            string theme = ThemeInfo.SubCategory;
            if (theme == ThemeUtility.SubCategoryGCFold2Type2)
            {
                if (PageManager.DocumentView != null)
                {
                    if (PageManager is PageManager)
                    {
                        PageManager.DocumentView.SetPage = (PageManager as PageManager).SetPage;
                    }
                }
            }
        }
    }
}
