/*
 * Turns a saved project file into calendar work data, a PNG preview image, or a checked proposal
 * folder path, each through a static entry point. CreateWork and CreatePreviewImage both load the
 * project named by a file path into a ProjectManager, hand it to a new DataManager, and call
 * Uninitialize on that manager in a finally block. CreateProposalProject reads a folder path from
 * the first line of a text file and checks that the folder exists. Most failures come back as
 * false or as a VAResultCode error rather than as exceptions. Four enums for calendar display
 * options close the file.
 */
#region using
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.IO;
using System.Text;
using System.Windows.Media.Imaging;

using Selnevel.VeinApp.FuncUnit.CommonEdit;
using Selnevel.VeinApp.FuncUnit.CommonEdit.Project;
using Selnevel.VeinApp.FuncUnit.CommonEdit.Helper;

using Selnevel.VeinApp.FuncUnit.CalendarPrint.Main.Properties;
using Selnevel.VeinApp.Common.Utilities;
using Selnevel.VeinApp.Common.VAImages;
using Selnevel.VeinApp.FuncUnit.CalendarPrint.Main;
using Selnevel.VeinApp.Common.Defines;
#endregion

namespace Selnevel.VeinApp.FuncUnit.CalendarPrint.Main
{    
    /// <summary>
    /// 提案書作成用データクラス
    /// </summary>    
    public static class ProposalData
    {
        #region 提案書作成
        /// <summary>
        /// 提案書作成
        /// </summary>
        /// <param name="paramList">パス</param>
        public static bool CreateWork(IList<object> paramList, IAddOnMainAccessor AddOnMainAccessor)
        {
            // result stays false when paramList is null or the period check fails, so those cases
            // return false without loading anything.
            bool result = false;

            if (paramList != null)
            {
                // Only the first element is read, and it must be a dictionary holding period,
                // monthPerPage, vapPath, year and month. These first reads sit outside the try, so
                // a null dictionary or a missing key throws to the caller instead of returning
                // false.
                Dictionary<string, object> dic = paramList[0] as Dictionary<string, object>;
                // The period must cover at least one page of months. For example, period 12 with
                // monthPerPage 2 goes on, while period 1 with monthPerPage 2 returns false.
                if ((int)dic["period"] >= (int)dic["monthPerPage"])
                {
                    result = true;
                    // Declared outside the try so the finally block can release it even when a
                    // later step fails.
                    DataManager manager = null;
                    try
                    {
                        string vapPath = (string)dic["vapPath"];

                        // The project root is the folder that holds the file, and the project name
                        // is the file name without its extension. For example, dir\cal.vap gives
                        // root dir and name cal.
                        DirectoryInfo parent = Directory.GetParent(vapPath);
                        string vapFileName = Path.GetFileName(vapPath);
                        manager = new DataManager();
                        ResourceSelector resourceSelector = new ResourceSelector(Resources.ResourceManager, CalendarPrintRes.Resources.ResourceManager);
                        ProjectManager projectManager = new ProjectManager(resourceSelector, AddOnMainAccessor);

                        projectManager.ProjectRootDirectory = new DirectoryInfo(parent.FullName);
                        projectManager.LoadProject(Path.GetFileNameWithoutExtension(vapFileName), false, true);

                        // Initialize must follow LoadProject because it receives the already
                        // loaded project manager.
                        manager.Initialize(null, projectManager);            // サムネイルを作るために必要
                        // The returned hashtable is passed to CalendarWorkCpxUpdate together with
                        // the year, month and period set below.
                        Hashtable imagePaths = manager.CreatePageDataForPresentation(vapPath);
                        CalendarPrintSettingData calendarSetDataInfo = new CalendarPrintSettingData();
                        calendarSetDataInfo.MakeYear = (int)dic["year"];
                        calendarSetDataInfo.MakeMonth = (int)dic["month"];
                        calendarSetDataInfo.MakePeriod = (int)dic["period"];

                        manager.CalendarWorkCpxUpdate(calendarSetDataInfo, vapPath, imagePaths);            // ここでリソースのカレンダーから決められた期間のみを抽出する
                        // The settings object is filled by reference and then saved, so these
                        // calls must keep this order after the update.
                        manager.CreateCalendarDetailSettingFileData(ref calendarSetDataInfo);
                        manager.SaveDetailSettings(calendarSetDataInfo);
                    }
                    catch
                    {
                        // Any failure after the period check, whether in loading, updating or
                        // saving, sets result back to false.
                        result = false;
                    }
                    finally
                    {
                        // manager is null here only when the DataManager constructor itself threw.
                        if (manager != null)
                        {
                            manager.Uninitialize();
                        }
                    }
                }
            }
            return result;
        }
        #endregion 提案書作成

        #region プレビュー画像作成
        /// <summary>
        /// プレビュー画像作成
        /// </summary>
        /// <param name="paramList">ファイルパス</param>
        /// <returns>結果</returns>
        public static bool CreatePreviewImage(IList<object> paramList, IAddOnMainAccessor AddOnMainAccessor)
        {
            // result starts true, so a null paramList or a null thumbnail returns true with no
            // image written. Only an exception makes it false.
            bool result = true;
            // Created before the try so the finally block always has an instance to uninitialize.
            DataManager manager = new DataManager();

            try
            {
                if (paramList != null)
                {
                    Dictionary<string, object> dic = paramList[0] as Dictionary<string, object>;
                    string vapPath = (string)dic["vapPath"];
                    int imageSize = (int)dic["imageSize"];
                    string previewImagePath = (string)dic["previewImagePath"];

                    DirectoryInfo parent = Directory.GetParent(vapPath);
                    string vapFileName = Path.GetFileName(vapPath);
                    ResourceSelector resourceSelector = new ResourceSelector(Resources.ResourceManager, CalendarPrintRes.Resources.ResourceManager);
                    ProjectManager projectManager = new ProjectManager(resourceSelector, AddOnMainAccessor);

                    projectManager.ProjectRootDirectory = new DirectoryInfo(parent.FullName);
                    projectManager.LoadProject(Path.GetFileNameWithoutExtension(vapFileName), false, true);

                    manager.Initialize(null, projectManager);
                    // The page size is converted to pixels before scaling, so the ratio is
                    // computed in the same unit as imageSize.
                    Size _originalPageSize = new Size(manager.PageSize.Width, manager.PageSize.Height);
                    _originalPageSize = UnitConverter.ToPixels(_originalPageSize);
                    Size AsImageSize = new Size();
                    AsImageSize.Height = _originalPageSize.Height;
                    AsImageSize.Width = _originalPageSize.Width;
                    double ratio;
                    double destSize = imageSize;
                    // The longer side is set to imageSize and the other side is divided by the
                    // same ratio, and a square page takes the else branch. For example, 1000 x
                    // 1414 pixels with imageSize 200 gives ratio 7.07, height 200 and width
                    // 141.44.
                    if (AsImageSize.Height > AsImageSize.Width)
                    {
                        ratio = AsImageSize.Height / destSize;
                        AsImageSize.Height = destSize;
                        AsImageSize.Width = AsImageSize.Width / ratio;
                    }
                    else
                    {
                        ratio = AsImageSize.Width / destSize;
                        AsImageSize.Height = AsImageSize.Height / ratio;
                        AsImageSize.Width = destSize;
                    }

                    // Truncation drops the fractions, so the example width becomes 141 and neither
                    // side exceeds imageSize.
                    AsImageSize.Height = Math.Truncate(AsImageSize.Height);
                    AsImageSize.Width = Math.Truncate(AsImageSize.Width);

                    VAImage thumbnailImage = manager.CreateThumbnailForPresentation(vapPath, AsImageSize);

                    if (thumbnailImage != null)
                    {
                        // Arrange lays the element out at its own size before it is drawn through
                        // a VisualBrush into the DrawingVisual.
                        thumbnailImage.Arrange(new Rect(0, 0, thumbnailImage.Width, thumbnailImage.Height));
                        DrawingVisual drawingVisual = new DrawingVisual();
                        using (DrawingContext drawingContext = drawingVisual.RenderOpen())
                        {
                            VisualBrush imageVisualBrush = new VisualBrush(thumbnailImage);
                            drawingContext.DrawRectangle(imageVisualBrush, null, new Rect(0, 0, thumbnailImage.Width, thumbnailImage.Height));
                        }

                        // Renders at 96 DPI, so one pixel equals one device-independent unit, and
                        // the result is encoded as a single PNG frame.
                        RenderTargetBitmap bmp = new RenderTargetBitmap(Convert.ToInt32(thumbnailImage.Width), Convert.ToInt32(thumbnailImage.Height), 96, 96, PixelFormats.Default);
                        bmp.Render(drawingVisual);
                        PngBitmapEncoder encoder = new PngBitmapEncoder();
                        encoder.Frames.Add(BitmapFrame.Create(bmp));

                        // 保存するパスにファイルがあったら一度削除する
                        if (File.Exists(previewImagePath))
                        {
                            FileUtility.DeleteFile(previewImagePath);
                        }

                        // FileMode.Create writes a new file at the path cleared above.
                        using (FileStream fs = new FileStream(previewImagePath, FileMode.Create))
                        {
                            encoder.Save(fs);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                result = false;
            }
            finally
            {
                if (manager != null)
                {
                    manager.Uninitialize();
                    manager = null;
                }
            }

            return result;
        }
        #endregion プレビュー画像作成

        #region 提案書データ作成

        /// <summary>
        /// 提案書データ作成
        /// </summary>
        /// <param name="options">引数（key=引数名, value=値）</param>
        /// <returns></returns>
        public static uint CreateProposalProject(Dictionary<string, string> options, out string proposalPath)
        {
            // proposalPath is set before every return, and after a failed folder check it still
            // holds the line that was read.
            proposalPath = "";
            string dataDirPath = string.Empty;

            // "-d" must name an existing file whose first line is the proposal folder path. If
            // either check fails, a parameter error is returned.
            if (!options.TryGetValue("-d", out dataDirPath))
            {
                return VAResultCode.Error(VAResultCode.Module.AddOn, VAResultCode.Result.AddOnParamError);  // 無効なパラメータ（コンバートデータへのパスが指定されていない）
            }
            if (!File.Exists(dataDirPath))  // 出力先ファイル（コンバートデータファイル）へのパス
            {
                return VAResultCode.Error(VAResultCode.Module.AddOn, VAResultCode.Result.AddOnParamError);  // 無効なパラメータ（指定ファイルパスが存在しない）
            }

            try
            {
                //==================================================
                // コンバートプロジェクト取得
                //==================================================
                proposalPath = GetProposalFile(dataDirPath);
                // An empty file makes ReadLine return null, and Directory.Exists returns false for
                // null, so that case also ends here with an instance error.
                if (!Directory.Exists(proposalPath))
                {
                    return VAResultCode.Error(VAResultCode.Module.AddOn, VAResultCode.Result.AddOnInstanceError);      // 提案書フォルダのパスを取得できなかった
                }

                return VAResultCode.Success(VAResultCode.Module.AddOn, VAResultCode.Result.Success);          // 成功終了
            }
            catch (Exception)
            {
                // An exception during the lookup maps to the same instance error as a missing
                // folder.
                return VAResultCode.Error(VAResultCode.Module.AddOn, VAResultCode.Result.AddOnInstanceError);      // 提案書フォルダのパスを取得できなかった
            }
        }

        /// <summary>
        /// 提案書のパスを取得する
        /// </summary>
        /// <param name="filePath">提案書パスを記載したファイルのパス</param>
        /// <returns></returns>
        private static string GetProposalFile(string filePath)
        {
            string data = string.Empty;
            try
            {
                // Only the first line is read, as UTF-8, and anything after it is ignored.
                using (StreamReader sr = new StreamReader(filePath, System.Text.Encoding.UTF8))
                {
                    data = sr.ReadLine();
                }
            }
            catch (Exception)
            {
                // A read failure yields an empty string, which then fails the folder check in
                // CreateProposalProject.
                data = string.Empty;
            }
            return data;
        }

        #endregion 提案書データ作成

    }

    /// <summary>
    /// Values follow declaration order from 0, so Sunday is 0 and is the default of an unset field
    /// of this type.
    /// </summary>
    public enum OpeningWeek
    {
        Sunday,
        Monday
    }

    /// <summary>
    /// None is 0 and therefore the default value of this type.
    /// </summary>
    public enum YearIndicationForm
    {
        None,
        Japanese,
        JapaneseCalendar
    }

    /// <summary>
    /// None is 0 here as well, followed by Japanese and English.
    /// </summary>
    public enum MonthIndicationForm
    {
        None,
        Japanese,
        English
    }

    /// <summary>
    /// Japanese is 0, so it is the default value of this type.
    /// </summary>
    public enum DayIndicationForm
    {
        Japanese,
        English
    }
}
