/*
 * Data model for an event's master record: name, category and sub-category numbers, primary image
 * path, and its lists of occurrences (Events) and images (Images). The overall date range comes
 * from the Events list, and the display color comes from the category definitions. The image
 * methods search or edit the Images list in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using System.IO;

using Selnevel.VeinApp.Common.CommonClasses;
using Selnevel.VeinApp.Helper.DBHelper;
using CASPERUtility;

namespace Selnevel.VeinApp.FuncUnit.Calendar.Main.Model
{
    /// <summary>
    /// イベントマスターデータ用データモデルクラス
    /// </summary>
    public class EventMasterData
        : DataModelBase
    {
        public int Id { get; private set; }
        public string Name { get; set; }
        public int Category { get; set; }
        public int SubCategory { get; set; }
        public string PrimaryImageFilePath { get; set; }
        public bool HasPrimaryImage
        {
            get
            {
                return String.IsNullOrEmpty(PrimaryImageFilePath) == false;
            }
        }

        // 紐づくイベント情報
        public List<EventData> Events { get; private set; }
        /// <summary>
        /// Both lists are created in every constructor and have private setters, so callers can add
        /// to them without null checks.
        /// </summary>
        public List<ImageData> Images { get; private set; }

        // アイコンファイルパス
        public string IconImagePath { get; internal set; }
        public string IconImagePath_Selected { get; internal set; }
        public string IconImagePath_MouseOver { get; internal set; }

        public DateTime? StartDate
        {
            get
            {
                // The start comes from the first element and the end from the last, which relies
                // on Events being in date order; nothing in this class sorts it.
                if (Events.Count > 0)
                {
                    return Events[0].StartDate;
                }
                // An event with no occurrences has no range, and null is returned.
                return null;
            }
        }

        public DateTime? EndDate
        {
            get
            {
                if (Events.Count > 0)
                {
                    return Events.Last().EndDate;
                }
                return null;
            }
        }
				
        /// <summary>
        /// Initializes a new instance of the EventMasterData class.
        /// </summary>
        public EventMasterData()
        {
            // -1 marks the id and both category numbers as unset; it is also the value of
            // Category.UnknownCategoryId.
            Id = -1;
            Name = String.Empty;
            Category = -1;
            SubCategory = -1;
            PrimaryImageFilePath = String.Empty;
            Events = new List<EventData>();
            Images = new List<ImageData>();
        }

        /// <summary>
        /// <para>EventMasterDataクラスのインスタンスを初期化します。</para>
        /// </summary>
        /// <param name="eventMasterObject">イベントのマスター情報</param>
        public EventMasterData(EventMasterObject eventMasterObject)
        {
            // 初期化時必須引数であるので、空値であった場合はエラーにする
            if (eventMasterObject == null)
            {
                throw new ArgumentNullException("eventMasterObject");
            }

            // 基本メタ情報
            Id = eventMasterObject.EventMasterId;
            Name = eventMasterObject.EventName;
            Category = eventMasterObject.EventType;
            SubCategory = eventMasterObject.EventSubType;

            // サムネイルの全体画像ファイル情報を作成する
            FileObject fileObject = CasperHelper.GetPrimaryFileObject(eventMasterObject);
            // Without a primary file object PrimaryImageFilePath stays null, which HasPrimaryImage
            // treats the same as an empty string.
            if (fileObject != null)
            {
                PrimaryImageFilePath = Path.Combine(fileObject.FolderPath, fileObject.FileName);
            }

            Events = new List<EventData>();
            Images = new List<ImageData>();
        }

        /// <summary>
        /// 作成時に適用する色情報を求める
        /// </summary>
        /// <returns>作成時の適応する色情報</returns>
        public Color GetsEventColor()
        {
            //　カテゴリー情報から特定する

            // カテゴリー情報が提供されていない場合は、小カテゴリーを取得する
            int categoryID = this.Category;
            // A negative category number, such as the -1 default, falls back to the sub-category;
            // Category -1 with SubCategory 12 looks up 12.
            if (categoryID < 0)
            {
                categoryID = this.SubCategory;
            }

            Model.Category category = EventDefinitions.GetCategory(categoryID);
            // An unknown id returns default(Color), and a category whose color string does not
            // parse gives a ColorRgb of transparent black.
            if (category != null)
            {
                return category.ColorRgb;
            }
            else
            {
                //　カテゴリー情報が宣言されていない場合は、既定の色で処理する。
                return default(System.Windows.Media.Color);
            }
        }

        /// <summary>
        /// 指定ファイルIDを持つ、中身情報を取得する
        /// </summary>
        /// <param name="fileId">対象のファイルID情報</param>
        /// <returns>見つかった場合は、ファイル情報を返します。それ以外の場合は null を返します。</returns>
        public ImageData GetsImageData(int fileId)
        {
            ImageData result = null;

            // ファイルIDが一致する情報を抜き出す。
            result = this.Images.Find(item => (item.FileId == fileId));

            // Find returns the first image with that id, or null when none matches; later
            // duplicates are never returned.
            return result;
        }

        /// <summary>
        /// イベントが保有している画像ファイルパスの一覧を作成する
        /// </summary>
        /// <returns></returns>
        public List<string> GetsImageFiles()
        {
            List<string> result = new List<string>();
            // The result is a new list in Images order, so changing it leaves Images unchanged.
            this.Images.ForEach((image) => 
            {
                // フルパスを格納してくれる
                result.Add(image.FilePath);
            });

            return result;
        }

        /// <summary>
        /// 画像の一覧から、フルパスで検索して該当する項目をリストから削除する
        /// </summary>
        /// <param name="filePath">削除する画像のフルパス</param>
        public void RemoveImage(string filePath)
        {
            // フルパスを指定しています
            ImageData data = this.Images.Find((e) => (e.FullPath == filePath));

            // ヒット条件に一致した情報がある場合は削除する
            if (data != null)
            {
                // Only the first image whose FullPath equals the argument is removed, compared as
                // a case-sensitive ordinal string; an unknown path is ignored.
                this.Images.Remove(data);
            }
        }
    }
}
