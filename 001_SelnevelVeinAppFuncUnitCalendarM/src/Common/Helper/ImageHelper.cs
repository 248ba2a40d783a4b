/*
 * Builds, saves and reloads small PNG icon images for events. CreateIconImageFile picks a source:
 * an empty path gives the empty icon, and a supported file is decoded and turned into a tree-node
 * icon. Anything that yields no image falls back to the question icon. The result goes to
 * SaveIconImageFile, which renders it into a 96 dpi bitmap and writes it as PNG.
 * GetIconImageFilePath maps a file name into the thumbnail folder with the png extension, and
 * LoadIcon reads such a file back, again falling back to the question icon. The decode helpers
 * turn every exception into null.
 */
using System;
using System.Text;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Security.Permissions;

using Selnevel.VeinApp.FuncUnit.CommonEvent.CommonClasses;
using Selnevel.VeinApp.Common.Utilities;
using Selnevel.VeinApp.Imaging;
using Selnevel.VeinApp.Common.VAImages;

using Selnevel.VeinApp.FuncUnit.Calendar.Main.Common.Constants;
using VAImage = Selnevel.VeinApp.Common.VAImages.VAImage;
using Color = System.Windows.Media.Color;
using FileMode = System.IO.FileMode;

namespace Selnevel.VeinApp.FuncUnit.Calendar.Main.Common.Helper
{
    /// <summary>
    /// 画像サイズに関するヘルパークラス
    /// </summary>
    public static class ImageHelper
    {
        #region フィールド
        /// <summary>
        /// Stored without a leading dot; Path.ChangeExtension accepts it either way, so "photo.jpg"
        /// becomes "photo.png".
        /// </summary>
        public static readonly string IconFileExtension = "png";
        #endregion フィールド

        #region アイコン画像を作成するメソッド
        /// <summary>
        /// <para>アイコン画像を新規作成します。</para>
        /// </summary>
        /// <param name="originalFilePath">メインカテゴリのメインイメージファイル名を指定します。空文字の場合は、画像ファイルの代わりに大カテゴリに対応するアイコン（はてな）を表示画像に使用します。</param>
        /// <param name="iconImageFilePath">保存ファイル名を指定します。</param>
        /// <param name="type">画像アイコンのタイプを指定します。</param>
        public static void CreateIconImageFile(string originalFilePath, string iconImageFilePath,
            CommonEventGlobalMenuIconType type)
        {
            ImageSource iconImage = null;

            //　ファイルパスが実在しないときは、問答無用でファイルパスが未定義のときのアイコンを表示する
            if (string.IsNullOrEmpty(originalFilePath))
            {
                // A null or empty source path goes straight to the empty icon without touching the
                // file system.
                iconImage = CommonEventMethod.CreateEmptyTreeNodeIcon(type);
            }
            else
            {
                // FileInfo does not require the file to exist; a missing file only shows up when
                // decoding throws, which Decode turns into null.
                FileInfo fileInfo = new FileInfo(originalFilePath);

                //　サポート形式のフォーマットであるかどうかをチェックします。
                if (CommonBusinessProcess.IsSupportFileEx(fileInfo))
                {
                    // Decode returns null both for unlisted extensions and for any exception, so
                    // the null check below is the only failure signal.
                    ImageSource image = Decode(originalFilePath);

                    if (image != null)
                    {
                        iconImage = CommonEventMethod.CreateTreeNodeIcon(image, type);
                    }
                }
            }

            // Reached when the extension is unsupported or decoding failed, so these cases end in
            // the question icon rather than the empty icon.
            if (iconImage == null)
            {
                iconImage = CommonEventMethod.CreateQuestionTreeNodeIcon(type);
            }

            //　ファイル化します。
            SaveIconImageFile(iconImage, iconImageFilePath);
        }
        #endregion アイコン画像を作成するメソッド


        #region 指定したパスからImageSourceクラスのデータを作成する
        /// <summary>
        /// <para>指定されたパスからImageSourceを作成します。</para>
        /// </summary>
        /// <param name="fullPath">ファイルフルパス。</param>
        /// <returns>指定パスのImageSourceのデータを返します。</returns>
        static private ImageSource Decode(string fullPath)
        {
            // 結果を返す変数
            ImageSource result = null;

            try
            {
                // Upper-casing with the invariant culture makes ".jpg", ".Jpg" and ".JPG" hit the
                // same case. A path without an extension gives an empty string and falls to
                // default, leaving result null.
                switch ((Path.GetExtension(fullPath)).ToUpperInvariant())
                {
                    // Still-image formats go through the size-limited decode in
                    // DecodeIconBaseImage.
                    case ".JPG":
                    case ".JPEG":
                    case ".PNG":
                    case ".TIFF":
                    case ".TIF":
                    case ".BMP":
                        result = ImageHelper.DecodeIconBaseImage(fullPath);
                        break;
                    // PDF and movie files are handed to ImageDecoder, which yields a single
                    // ImageSource for them.
                    case ".PDF":
                    case ".MOV":
                    case ".MP4":
                        {
                            // 動画も、イメージデコーダーを使用して、情報作成します。
                            ImageDecoder decoder = new ImageDecoder();
                            result = decoder.Decode(fullPath);
                            break;
                        }
                    // Any other extension returns null, which callers treat like a failed decode.
                    default:
                        break;
                }
            }
            #region 例外処理
            catch (ArgumentException ex)
            {
                // Every catch branch returns null, so callers see each failure, including a
                // missing file or exhausted memory, only as a null image.
                return null;
            }
            catch (NotSupportedException ex)
            {
                return null;
            }
            catch (InvalidOperationException ex)
            {
                return null;
            }
            catch (FileFormatException ex)
            {
                return null;
            }
            catch (UnauthorizedAccessException ex)
            {
                return null;
            }
            catch (OutOfMemoryException ex)
            {
                return null;
            }
            catch (System.Exception ex)
            {
                return null;
            }
            #endregion

            return result;
        }
        #endregion 指定したパスからImageSourceクラスのデータを作成する

        #region 画像の生データを、アイコンベースイメージとしてデコードする。
        /// <summary>
        /// <para>画像の生データを、アイコンベースイメージとしてデコードする。</para>
        /// </summary>
        /// <param name="path">フルパス。</param>
        /// <returns></returns>
        private static ImageSource DecodeIconBaseImage(string path)
        {
            // 結果を返す変数
            VAImage image = new VAImage();
            try
            {
                // Opened read-only with FileShare.Read so other readers are not blocked; the using
                // block closes the stream on every return path.
                using (FileStream stream = File.Open(path, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    // デコーダーを作成する。
                    BitmapDecoder decoder = BitmapDecoder.Create(
                                stream,
                                BitmapCreateOptions.IgnoreColorProfile,
                                BitmapCacheOption.None);

                    // 画像ファイルの情報が正常に読み取れたかを確認
                    if (decoder == null || decoder.Frames.Count <= 0)
                    {
                        // This FileLoadException is caught by the general catch below, so a file
                        // with no frames simply yields null.
                        throw new System.IO.FileLoadException();
                    }

                    // フレームを取得
                    BitmapFrame frame = decoder.Frames[0];

                    // The longer side of the first frame sets the decode size; a 4000×3000 pixel
                    // image gives 4000.
                    int MaxViewSize = Math.Max(frame.PixelHeight, frame.PixelWidth);

                    // 最大サイズを288ピクセルに制限する
                    if (MaxViewSize > 288)
                    {
                        // Sizes above 288 are capped, so 4000 becomes 288, while a 200×120 image
                        // keeps 200 and is not enlarged.
                        MaxViewSize = 288;
                    }

                    // The VAImage decodes the file by path, using the computed maximum size rather
                    // than the full image dimensions.
                    image.Decoder.Decode(path, MaxViewSize);

                    if (image.Decoder.Thumbnail != null)
                    {
                        // 高画質表示を行う。
                        image.ImageQuality = Quality.Look;
                    }
                    else
                    {
                        // No thumbnail after decoding is treated as failure and reported as null.
                        return null;
                    }
                }
            }
            #region 例外処理
            catch (UnauthorizedAccessException ex)
            {
                return null;
            }
            catch (NotSupportedException ex)
            {
                return null;
            }
            catch (System.IO.FileFormatException ex)
            {
                return null;
            }
            catch (System.Exception ex)
            {
                return null;
            }
            #endregion

            // Reached only when a thumbnail was produced; the source comes from the same VAImage
            // that did the decode.
            return image.Source;
        }
        #endregion 標準イメージからデコードを行う。

        #region アイコン画像を空情報で作成するメソッド
        /// <summary>
        /// <para>アイコン画像を空情報で作成します。</para>
        /// </summary>
        /// <param name="iconImageFilePath">保存ファイル名を指定します。</param>
        /// <param name="type">画像アイコンのタイプを指定します。</param>
        public static void CreateEmptyIconImageFile(string iconImageFilePath, CommonEventGlobalMenuIconType type)
        {
            ImageSource iconImage = null;

            // Always uses the empty-icon variant, whatever image files exist.
            iconImage = CommonEventMethod.CreateEmptyTreeNodeIcon(type);

            //　ファイル化します。
            SaveIconImageFile(iconImage, iconImageFilePath);
        }
        #endregion アイコン画像を作成するメソッド

        #region アイコンファイルパスを返すメソッド
        /// <summary>
        /// <para>アイコンファイルパスを取得します。</para>
        /// </summary>
        /// <param name="iconImageFileName">イメージファイル名を指定します。</param>
        /// <returns>アイコンファイルパスを返します。</returns>
        public static string GetIconImageFilePath(string iconImageFileName)
        {
            // Creating the folder here lets any caller write to the returned path at once.
            // CreateDirectory also builds missing parent folders.
            if (Directory.Exists(CalendarConstants.ThumbnailFolder) == false)
            {
                // アイコン保存先フォルダがなかった場合は、作成する。
                Directory.CreateDirectory(CalendarConstants.ThumbnailFolder);
            }

            // アイコン画像ファイル拡張子に変更する。
            string path = Path.ChangeExtension(iconImageFileName, ImageHelper.IconFileExtension);

            // パスを生成する。
            return System.IO.Path.Combine(CalendarConstants.ThumbnailFolder, path);
        }
        #endregion アイコンファイルパスを返すメソッド

        #region アイコン画像を保存するメソッド
        /// <summary>
        /// <para>アイコン画像を保存します。</para>
        /// </summary>
        /// <param name="image">保存する画像を指定する。</param>
        /// <param name="iconImageFilePath">保存ファイル名を指定します。</param>
        public static void SaveIconImageFile(ImageSource image, string iconImageFilePath)
        {
            // A null image writes nothing and leaves any existing file at that path as it was.
            if (image == null)
            {
                return;
            }

            // DrawingVisualを使う場合は SecurityPermissionが必要
            try
            {
                SecurityPermission securityPermission = new SecurityPermission(SecurityPermissionFlag.UnmanagedCode);
                // Demand throws SecurityException when the calling code lacks unmanaged-code
                // permission. The catch below rethrows it unchanged, so no file is written.
                securityPermission.Demand();
            }
            catch (System.Security.SecurityException ex)
            {
                throw;
            }

            DrawingVisual drawingVisual = new DrawingVisual();
            // The drawing context must be closed before the visual is rendered; the drawing
            // commands take effect only after Close.
            DrawingContext visualContext = drawingVisual.RenderOpen();

            //画像を(0,0)を起点に、画像のサイズで描画する
            visualContext.DrawImage(image, new Rect(0, 0, image.Width, image.Height));
            visualContext.Close();

            // 96dpiで作成する
            double dpiXY = 96;

            // In a checked block, the double-to-int casts below throw OverflowException for sizes
            // beyond the int range instead of wrapping.
            checked
            {
                // At 96 dpi one pixel equals one device-independent unit, so a 32.7×32.7 image
                // becomes a 32×32 bitmap because the casts truncate. A size that truncates to zero
                // makes this constructor throw. Pbgra32 keeps the alpha channel.
                RenderTargetBitmap rtb = new RenderTargetBitmap((int)image.Width, (int)image.Height, dpiXY, dpiXY, PixelFormats.Pbgra32);
                rtb.Render(drawingVisual);
                PngBitmapEncoder encoder = new PngBitmapEncoder();
                // The rendered bitmap becomes the single frame of the PNG.
                encoder.Frames.Add(BitmapFrame.Create(rtb));

                // ファイル出力する
                using (FileStream outStream = new FileStream(iconImageFilePath, FileMode.Create))
                {
                    // FileMode.Create overwrites an existing icon file of the same name.
                    encoder.Save(outStream);

                    // 念のためにガベージ対策をする
                    encoder = null;
                }
            }
        }
        #endregion アイコン画像を保存するメソッド

        #region アイコン画像を開くメソッド
        /// <summary>
        /// <para>アイコン画像を開きます。</para>
        /// </summary>
        /// <param name="iconImageFilePath">保存ファイル名を指定します。</param>
        /// <param name="type">画像アイコンのタイプを指定します。</param>
        public static ImageSource LoadIcon(string iconImageFilePath, CommonEventGlobalMenuIconType type)
        {
            // ファイルが存在しなかった場合ははてなアイコンを返す
            if (File.Exists(iconImageFilePath) == false)
            {
                // A missing file gives the question icon instead of an exception.
                return CommonEventMethod.CreateQuestionTreeNodeIcon(type);
            }

            // Imagedecoderのオブジェクトを作成し開きます
            ImageSource image = null;

            FileInfo fileInfo = new FileInfo(iconImageFilePath);

            // Files with an unsupported extension skip decoding and reach the question icon below.
            if (CommonBusinessProcess.IsSupportFileEx(fileInfo))
            {
                // デコーダーで画像を読み込む
                ImageDecoder decoder = new ImageDecoder();
                image = decoder.Decode(iconImageFilePath);
            }

            // デコードに失敗した場合は処理を中断する
            if (image == null)
            {
                return CommonEventMethod.CreateQuestionTreeNodeIcon(type);
            }

            return image;
        }
        #endregion アイコン画像を開くメソッド
    }
}
