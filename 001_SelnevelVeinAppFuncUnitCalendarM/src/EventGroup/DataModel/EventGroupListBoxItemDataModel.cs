/*
 * Supplies the thumbnail image for one event group list item. When the item's path is the fixed
 * empty-event icon's pack URI, it returns that icon; any other path goes to the inherited
 * thumbnail helper, which decodes it from the item's file path.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Selnevel.VeinApp.Common.CommonClasses;
using Selnevel.VeinApp.Common.Defines;
using Selnevel.VeinApp.Common.Utilities;
using Selnevel.VeinApp.FuncUnit.CommonEvent.CommonThumbnailGroupViewer;

namespace Selnevel.VeinApp.FuncUnit.Calendar.Main.EventGroup.DataModel
{
    /// <summary>
    /// イベント一覧ファイルリストボックスアイテムデータモデル
    /// </summary>
    internal class EventGroupListBoxItemDataModel : ListBoxItemDataModel
    {
        /// <summary>
        /// サムネイルをデコードします。
        /// </summary>
        /// <returns>サムネイル</returns>
        public override ImageSource Decode()
        {
            // 空イベントの場合には、空イベントのアイコンを表示する
            ImageSource image = null;

            if (base.FullPath == "pack://application:,,,/cnmigcalendarres;Component/EventGroup/EventGroupView_Thumbnail_EmptyEvent_N.png")
            {
                // Invoke blocks until the lambda has run on the UI dispatcher, so the BitmapImage
                // is created on that thread and the captured image variable is already set when it
                // is returned below.
                Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
                {
                    // 固定画像 ファイルが存在しない場合はデコードなしです。
                    image = new BitmapImage(new Uri("pack://application:,,,/cnmigcalendarres;Component/EventGroup/EventGroupView_Thumbnail_EmptyEvent_N.png"));
                }));

                return image;
            }

            // サムネイルファイルをデコードする処理
            image = base.VAThumbnailImage.DecodeForDBRegistFile(base.FullPath);

            return image;
        }
    }
}
