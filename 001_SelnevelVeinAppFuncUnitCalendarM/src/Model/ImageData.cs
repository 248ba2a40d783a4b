/*
 * Per-file model for an image list item. It copies the id, name, capture time, file type and
 * rating out of a FileObject and stores the full path in the base class's FullPath, which FilePath
 * and Extension both read. The constructor initializes the base first and only then copies the
 * file data.
 */
using System;

using Selnevel.VeinApp.Common.CommonClasses;
using Selnevel.VeinApp.Common.Utilities;
using Selnevel.VeinApp.Imaging;

using CASPERUtility;
using Selnevel.VeinApp.FuncUnit.CommonEvent.CommonThumbnailGroupViewer;


namespace Selnevel.VeinApp.FuncUnit.Calendar.Main.Model
{
    /// <summary>
    /// ファイル情報用のデータモデルクラス
    /// </summary>
    public class ImageData
        : ListBoxItemDataModel
    {
        #region ImageDataのデフォルトコンストラクター
        /// <summary>
        /// <para>ImageDataクラスのインスタンスを初期化します。</para>
        /// </summary>
        /// <param name="fileObject">ファイルメタ情報クラスを指定します。</param>
        public ImageData(FileObject fileObject)
        {
            // null確認
            if (fileObject == null)
            {
                // A null FileObject is rejected here, whereas SetProperties called later with null
                // just returns.
                throw new ArgumentNullException("fileObject");
            }

            // 基底クラスを初期化する
            Initialize();

            // サブクラス処理
            SetProperties(fileObject);
        }
        #endregion ImageDataのデフォルトコンストラクター

        #region イベント諸アクセスするためのプロパティ
        /// <summary>
        /// ファイルのDB対応Id
        /// </summary>
        public int FileId { get; set; }

        /// <summary>
        /// 撮影日時
        /// </summary>
        public DateTime TakenDateTime { get; set; }

        /// <summary>
        /// フルパス
        /// </summary>
        public string FilePath
        {
            get
            {
                // FilePath is an alias: reading or writing it goes to FullPath in the base class.
                return FullPath;
            }
            set
            {
                FullPath = value;
            }
        }

        /// <summary>
        /// ファイルタイプ
        /// </summary>
        public FileType FileType { get; private set; }

        /// <summary>
        /// ファイル拡張子
        /// </summary>
        public string Extension
        {
            get
            {
                // GetExtension keeps the dot and the original case, so "a\b.JPG" gives ".JPG"; a
                // null path gives null.
                return System.IO.Path.GetExtension(FilePath);
            }
        }

        /// <summary>
        /// レーティング数
        /// </summary>
        public int Rating { get; set; }
        #endregion イベント諸アクセスするためのプロパティ

        /// <summary>
        /// <para>取得したファイルオブジェクトの情報を、このプロパティに設定します。</para>
        /// <para>ファイルオブジェクトが空の場合は処理を行いません。</para>
        /// </summary>
        /// <param name="fileObject">ソース情報となるファイルオブジェクト</param>
        public void SetProperties(FileObject fileObject)
        {
            if (fileObject == null)
            {
                // Null input leaves every property as it was.
                return;
            }

            FileId = fileObject.FileId;
            FileName = fileObject.FileName;
            TakenDateTime = fileObject.TakenDateTime;
            FileType = fileObject.FileType;             //　ファイル種別
            Rating = fileObject.Rating;
            // Path.Combine adds a separator only when FolderPath does not already end with one.
            FullPath = System.IO.Path.Combine(fileObject.FolderPath, fileObject.FileName);
        }

        #region CommonThumbnailGroupViewer.ListBoxItemDataModelをオーバーライドする開始するとき
        /// <summary>
        /// 初期化動作時の、動作をオーバーライドする
        /// </summary>
        protected override void OnInitialize()
        {
            // 基本動作を行う
            base.OnInitialize();
        }
        #endregion CommonThumbnailGroupViewer.ListBoxItemDataModelをオーバーライドする開始するとき
    }
}
