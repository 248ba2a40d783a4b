/*
 * Holds two static entry points for card printing. CreatePreviewImage loads the project at a path
 * from a parameter dictionary, scales the page so its longer side matches a requested pixel count,
 * renders a thumbnail and writes it as a PNG, and returns false if anything throws.
 * CreateProposalProject takes the file named by the "-d" option, reads a folder path from its
 * first line through GetProposalFile, and returns a result code that depends on whether that
 * folder exists.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Selnevel.VeinApp.Common.Defines;
using Selnevel.VeinApp.Common.VAImages;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Selnevel.VeinApp.Common.Utilities;
using Selnevel.VeinApp.FuncUnit.CommonEdit.Project;
using Selnevel.VeinApp.FuncUnit.CommonEdit.Helper;
using Selnevel.VeinApp.FuncUnit.CommonEdit;
using Selnevel.VeinApp.FuncUnit.CardPrint.Main.Properties;
using Selnevel.VeinApp.FuncUnit.CardPrint.CardPrintRes;

namespace Selnevel.VeinApp.FuncUnit.CardPrint.Main
{
    /// <summary>
    /// プレビューイメージ提案データクラス：
    /// カードプリントの、プレビューイメージと提案プロジェクトを作成する
    /// </summary>
    public static class ProposalData
    {
        /// <summary>
        /// プレビューイメージを作成する
        /// </summary>
        /// <param name="paramList"></param>
        /// <returns></returns>
        /// <remarks>第1引数：Dictionary型、第2引数：文字列、第3引数：Int32</remarks>
        public static bool CreatePreviewImage(
            IList<object> paramList,
            IAddOnMainAccessor AddOnMainAccessor)
        {
            bool ret = true;
            // The DataManager is created before the try so that the finally block can uninitialize
            // it however the work ends.
            DataManager ctx = new DataManager();

            try
            {
                // A null list does nothing and still returns true; an empty list, a first item
                // that is not a Dictionary<string, object>, or a missing key throws inside the try
                // and yields false.
                if (paramList != null)
                {
                    var dic = paramList[0] as Dictionary<string, object>;
                    var vapPath = (string)dic["vapPath"];
                    // Unboxing to int needs a boxed Int32 here, so a long or a string in
                    // "imageSize" throws InvalidCastException and the result is false.
                    var imageSize = (int)dic["imageSize"];
                    var previewImagePath = (string)dic["previewImagePath"];

                    // VAPプロジェクトを読み込む
                    var vapDir = Directory.GetParent(vapPath);
                    var vapFileName = Path.GetFileName(vapPath);
                    var projectManager = new ProjectManager(new ResourceSelector(
                        Properties.Resources.ResourceManager, CardPrintRes.Resources.ResourceManager), AddOnMainAccessor)
                    {
                        ProjectRootDirectory = new DirectoryInfo(vapDir.FullName)
                    };

                    // The project is loaded by its name without extension, from the folder that
                    // holds the .vap file.
                    projectManager.LoadProject(
                        Path.GetFileNameWithoutExtension(vapFileName), false, true);

                    // ctx reads PageSize only after Initialize has been given the loaded project
                    // manager.
                    ctx.Initialize(null, projectManager);

                    // XPSFixedDocumentの出力解像度 × プレビューイメージ長辺ピクセル数
                    // ＝レンダリングサイズ
                    var pageSize = ctx.PageSize;
                    var pageSize2 = new Size(pageSize.Width, ctx.PageSize.Height);
                    pageSize2 = UnitConverter.ToPixels(pageSize2);
                    var imageSizePixel = (double)imageSize;
                    double calcNumber;
                    // The longer side becomes imageSize and the other keeps the aspect ratio; for
                    // example, a page of 1000x1414 px with imageSize 256 gives calcNumber 5.523, a
                    // height of 256 and a width of 181.04, which is later cut to 181. A square
                    // page takes the else branch.
                    if (pageSize2.Height > pageSize2.Width)
                    {
                        calcNumber = pageSize2.Height / imageSizePixel;
                        pageSize2.Height = imageSizePixel;
                        pageSize2.Width = pageSize2.Width / calcNumber;
                    }
                    else
                    {
                        calcNumber = pageSize2.Width / imageSizePixel;
                        pageSize2.Height = pageSize2.Height / calcNumber;
                        pageSize2.Width = imageSizePixel;
                    }
                    // Truncation keeps both sides whole pixels that are no larger than the scaled
                    // size.
                    pageSize2.Height = Math.Truncate(pageSize2.Height);
                    pageSize2.Width = Math.Truncate(pageSize2.Width);

                    // サムネイル情報を作成する。
                    var image = ctx.CreateThumbnailForPresentation(vapPath, pageSize2);
                    // A null thumbnail writes no file, yet the method still returns true.
                    if (image != null)
                    {
                        // Arrange lays the image out at its own Width and Height before it is
                        // painted through the VisualBrush.
                        image.Arrange(new Rect(0, 0, image.Width, image.Height));
                        var dv = new DrawingVisual();
                        using (var dc = dv.RenderOpen())
                        {
                            var vb = new VisualBrush(image);

                            dc.DrawRectangle(vb, null, new Rect(0, 0, image.Width, image.Height));
                        }
                        // サムネイルビューに表示するイメージをファイルに保存します。
                        var drt = new RenderTargetBitmap(
                            Convert.ToInt32(image.Width), 
                            Convert.ToInt32(image.Height), 
                            96.0, 
                            96.0, 
                            PixelFormats.Default);
                        drt.Render(dv);

                        var pe = new PngBitmapEncoder();
                        pe.Frames.Add(BitmapFrame.Create(drt));

                        // An existing preview is deleted first; FileMode.Create would create the
                        // file or overwrite it in either case.
                        if (File.Exists(previewImagePath))
                        {
                            FileUtility.DeleteFile(previewImagePath);
                        }
                        using (var fs = new FileStream(previewImagePath, FileMode.Create))
                        {
                            pe.Save(fs);
                        }
                    }
                }
            }
            catch (Exception)
            {
                // The exception is discarded, so callers see only false for any failure while
                // loading, rendering or writing.
                ret = false;
            }
            finally
            {
                if (ctx != null)
                {
                    // This runs on success and on failure alike.
                    ctx.Uninitialize();
                    ctx = null;
                }
            }

            return ret;
        }

        /// <summary>
        /// プレビューイメージファイルを作成する
        /// </summary>
        /// <param name="options">コマンドライン起動時のオプション</param>
        /// <param name="proposalPath">提案ファイルパス</param>
        /// <returns>結果</returns>
        public static uint CreateProposalProject(Dictionary<string, string> options, out string proposalPath)
        {
            // The out value is set before the first return so that every early return leaves it
            // assigned.
            proposalPath = "";

            //コマンドラインから渡された提案情報ファイルパスを取得する
            string filePath = string.Empty;
            if (!options.TryGetValue("-d", out filePath))
            {
                // A missing "-d" option and a missing file both give InvalidArgument.
                return VAResultCode.Error(VAResultCode.Module.FlowManager,
                                          VAResultCode.Result.InvalidArgument);
            }

            //提案情報ファイルが存在しているかチェックする
            if (!File.Exists(filePath))
            {
                return VAResultCode.Error(VAResultCode.Module.FlowManager,
                                          VAResultCode.Result.InvalidArgument);
            }

            //提案情報ファイルから、提案格納フォルダパスを取得する
            try
            {
                // The path from the first line is kept in proposalPath even when that folder
                // doesn't exist. GetProposalFile gives an empty string on a read error and null
                // for an empty file, and Directory.Exists is false for both, so either case
                // reaches IllegalPostState.
                proposalPath = GetProposalFile(filePath);
                if (!Directory.Exists(proposalPath))
                {
                    return VAResultCode.Error(VAResultCode.Module.FlowManager,
                                              VAResultCode.Result.IllegalPostState);
                }
            }
            catch (Exception)
            {
                return VAResultCode.Error(VAResultCode.Module.FlowManager,
                                          VAResultCode.Result.IllegalPostState);
            }

            // Success means that the first line of the file names an existing folder.
            return VAResultCode.Success(VAResultCode.Module.FlowManager,
                                      VAResultCode.Result.Success);
        }

        /// <summary>
        /// 提案ファイルからパスを取得する
        /// </summary>
        /// <param name="filePath">提案ファイル（フルパス）</param>
        /// <returns></returns>
        private static string GetProposalFile(string filePath)
        {
            string line = string.Empty;

            // Only the first line is read. Given UTF8, StreamReader skips a UTF-8 BOM, so the BOM
            // doesn't become part of the path.
            try
            {
                // 提案ファイルは、BOM付きUTF-8固定
                using (StreamReader sr = new StreamReader(filePath, System.Text.Encoding.UTF8))
                {
                    line = sr.ReadLine();   // 一行目：格納フォルダパス
                }
            }
            catch (Exception)
            {
                // A file that cannot be opened or read gives an empty path rather than an
                // exception.
                line = string.Empty;
            }

            return line;
        }
    }
}
