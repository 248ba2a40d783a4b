/*
 * Code-behind for the event view. Each thumbnail Image from the template reports its rendered size
 * to its ImageDataViewModel through OnThumbnailImageSizeChanged. When the control unloads, it
 * drops its DataContext and stops listening for Unloaded.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Selnevel.VeinApp.Common.Exceptions;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.Event.ViewModel;

namespace Selnevel.VeinApp.FuncUnit.Calendar.Main.Event
{
    /// <summary>
    /// EventView.xaml の相互作用ロジック
    /// </summary>
    public partial class EventView
        : UserControl
    {
        /// <summary>
        /// <para>EventViewクラスのインスタンスを初期化します。</para>
        /// </summary>
        public EventView()
        {
            // UI 初期化
            InitializeComponent();

            // The handler removes itself on the first Unloaded, so the DataContext is cleared only
            // the first time the control unloads.
            this.Unloaded += new RoutedEventHandler(OnUnloaded);
        }

        #region イベントハンドラ
        /// <summary>
        /// <para>サムネイルビューのサムネイル画像部分のサイズ変更通知を受信した場合に発生するイベントハンドラです。</para>
        /// </summary>
        /// <param name="sender">イベント元のオブジェクト(通常Imageオブジェクト)。</param>
        /// <param name="e">サイズ変更に関するイベント引数データが格納されたイベントパラメータ。</param>
        private void OnThumbnailImageSizeChanged(object sender, SizeChangedEventArgs e)
        {
            try
            {
                // Argument errors thrown here are caught below and surface as VAUnknownException.
                if (e == null)
                {
                    throw new ArgumentNullException("e");
                }

                Image image = sender as Image;
                if (image == null)
                {
                    throw new ArgumentException("sender");
                }

                ImageDataViewModel viewModel = image.DataContext as ImageDataViewModel;
                if (viewModel == null)
                {
                    // Images whose DataContext is not an ImageDataViewModel are ignored.
                    return;
                }

                // サムネイル実サイズを更新する
                viewModel.ThumbnailImageActualSize = new Size(e.NewSize.Width, e.NewSize.Height);
            }
            #region 例外処理
            catch (VAException)
            {
                // VAException types pass through unchanged. Out-of-memory becomes
                // VAOutOfMemoryException and anything else VAUnknownException, each keeping the
                // original as its inner exception.
                throw;
            }
            catch (OutOfMemoryException ex)
            {
                throw new VAOutOfMemoryException(ex.Message, ex);
            }
            catch (Exception ex)
            {
                throw new VAUnknownException(ex.Message, ex);
            }
            #endregion
        }

        /// <summary>
        /// <para>Unloaded(このユーザー コントロールがアンロードされるときに発生します)イベントハンドラです。</para>
        /// <para>DataContextにはnullをセットします。</para>
        /// </summary>
        /// <param name="sender">イベント元のオブジェクト</param>
        /// <param name="e">イベント引数データが格納されたイベントパラメータ。</param>
        private void OnUnloaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // A new delegate for the same method and target compares equal, so this removes the
            // handler added in the constructor.
            this.Unloaded -= new RoutedEventHandler(OnUnloaded);

            if (this.DataContext != null)
            {
                // Setting null detaches the view model from this control and from every child that
                // inherits its DataContext.
                this.DataContext = null;
            }
        }

        #endregion イベントハンドラ

    }
}
