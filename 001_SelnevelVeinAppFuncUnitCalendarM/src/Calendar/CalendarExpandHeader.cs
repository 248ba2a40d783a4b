/*
 * Shows the bindable TitleString in a Label named HeaderText, taken from the control's template.
 * The label reference is looked up in OnLoaded and released in OnUnloaded. The property-change
 * callback writes to the label only while that reference is held, so a title set before loading is
 * applied by OnLoaded instead.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using CommonCustomControl = Selnevel.VeinApp.Common.CommonControl;
using Selnevel.VeinApp.Common.Exceptions;
using Selnevel.VeinApp.FuncUnit.CommonEvent.CommonThumbnailGroupViewer;
namespace Selnevel.VeinApp.FuncUnit.Calendar.Main.Calendar
{
    /// <summary>
    /// Calendarのヘッダーの展開部分に利用されるヘッダーコントロール
    ///
    /// 特徴として
    /// ・ヘッダーコントロールの展開部分に利用
    /// ・タイトル文字列をヘッダーテキストに表示する
    /// </summary>
    internal class CalendarExpandHeader : CommonHeaderControl
    {
        //  依存関係プロパティに割り当てるキー
        private static readonly DependencyProperty TitleStringProperty =
            DependencyProperty.RegisterAttached("TitleString", typeof(string), typeof(CalendarExpandHeader),
            new PropertyMetadata("", new PropertyChangedCallback(OnTitleStringPropertyChanged)));

        /// <summary>
        /// タイトルとして設定される文字列
        /// </summary>
        /// <remarks>
        /// この文字列が変更されたら直ちに書き換えを行わせる<br/>
        /// これにより任意の理由によって文字を入れ替えたい場合に強制変更に導ける
        /// </remarks>
        public string TitleString
        {
            get { return (string)GetValue(TitleStringProperty); }
            // WPF runs OnTitleStringPropertyChanged when the stored value actually changes; the
            // registered default is the empty string.
            set { SetValue(TitleStringProperty, value); }
        }


        /// <summary>
        /// TitleString変更時にヘッダーテキストへ反映
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        private static void OnTitleStringPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The callback is static and shared by every instance; d is the control whose value
            // changed.
            var day = d as CalendarExpandHeader;
            if (day == null)
            {
                return;
            }

            // Before OnLoaded finds the label, or after OnUnloaded clears it, the new value is
            // only stored, and OnLoaded copies it later.
            if (day.headerText == null)
            {
                return;
            }

            //  新要求値適用
            var newValue = e.NewValue as string;
            // A null or empty value leaves the previous label text in place, so clearing the title
            // does not blank the label.
            if (string.IsNullOrEmpty(newValue))
            {
                return;
            }

            day.headerText.Content = newValue;
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CalendarExpandHeader()
            : base()
        {
        }

        /// <summary>
        /// Loaded時の処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void OnLoaded(object sender, RoutedEventArgs e)
        {
            try
            {
                base.OnLoaded(sender, e);

                // If the applied template has no Label named HeaderText, the control keeps running
                // and simply shows no title.
                this.headerText = this.Template.FindName(headerTextName, this) as Label;
                if (this.headerText == null)
                {
                    return;
                }

                // This copies the current value, including the empty default, which covers titles
                // set before loading.
                this.headerText.Content = TitleString;
            }
            catch (VAException)
            {
                // The application's own exceptions pass through unchanged, and any other exception
                // is rethrown as an application exception with the original passed along.
                throw;
            }
            catch (OutOfMemoryException _oe)
            {
                throw new VAOutOfMemoryException(_oe.Message, _oe);
            }
            catch (Exception _ex)
            {
                throw new VAUnknownException(_ex.Message, _ex);
            }
        }

        /// <summary>
        /// ヘッダーテキストの部品名
        /// </summary>
        private const string headerTextName = "HeaderText";

        /// <summary>
        /// ヘッダーテキスト
        /// </summary>
        private Label headerText;


        /// <summary>
        /// Unloaded時の処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void OnUnloaded(object sender, RoutedEventArgs e)
        {
            //  タイトル配置場所を解除
            if (this.headerText != null)
            {
                // Later TitleString changes are then only stored until the next load finds the
                // label again.
                this.headerText = null;
            }

            base.OnUnloaded(sender, e);
        }
    }
}
