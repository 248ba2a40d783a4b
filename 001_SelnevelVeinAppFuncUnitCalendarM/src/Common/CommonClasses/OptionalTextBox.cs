namespace Selnevel.VeinApp.FuncUnit.Calendar.Main.Common.CommonClasses
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using Selnevel.VeinApp.Common.TextFormattingControl;

    /// <summary>
    /// TextBoxのオプション（幅可変入力欄）
    /// </summary>
    public class OptionalTextBox : TextFormattingTextBox
    {
        #region プライベートフィールド

        /// <summary>
        /// デフォルトテキストを格納するTextBlock
        /// </summary>
        private TextBlock _defaultTextBlock = null;

        #endregion

        /// <summary>
        /// DefaultText要素の格納依存関係プロパティ
        /// </summary>
        public static readonly DependencyProperty DefaultTextProperty;

        static OptionalTextBox()
        {
            // Defaults to an empty string, and every change goes through OnDefaultTextChanged so
            // the hint block stays current.
            DefaultTextProperty = DependencyProperty.Register(
                    "DefaultText",                                                          // プロパティ名
                    typeof(string),                                                         // プロパティのデータ型
                    typeof(OptionalTextBox),                                                // コントロールの型
                    new FrameworkPropertyMetadata(
                            string.Empty,                                                   // デフォルト値
                            new PropertyChangedCallback(OnDefaultTextPropertyChanged)));    // 値が変更された時に呼び出すコールバック関数

            // リソースキー
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(
                    typeof(OptionalTextBox),
                    new FrameworkPropertyMetadata(typeof(OptionalTextBox)));
        }

        #region パブリックフィールド

        /// <summary>
        /// 文字列を取得または設定する。
        /// </summary>
        public new string Text
        {
            get
            {
                // When the real text is null or empty, the getter returns the hint, so callers
                // cannot tell an empty box from one holding the hint text. This applies only
                // through this property; base.Text and bindings see the real value.
                if (string.IsNullOrEmpty(base.Text))
                {
                    return this.DefaultText;
                }

                return base.Text;
            }

            set
            {
                // Writes the real TextBox value, so setting the hint string stores it as actual
                // text.
                this.SetValue(TextBox.TextProperty, value);
            }
        }

        /// <summary>
        /// デフォルトテキストを取得または設定する。
        /// </summary>
        public string DefaultText
        {
            get
            {
                return (string)this.GetValue(DefaultTextProperty);
            }

            set
            {
                this.SetValue(DefaultTextProperty, value);
            }
        }

        #endregion パブリックフィールド

        #region プライベートメソッド

        /// <summary>
        /// 入力欄をもつ名前の値が変更されたときに呼び出されます。
        /// </summary>
        /// <param name="sender">OptionalTextBoxコントロール</param>
        /// <param name="e">DependencyPropertyChangedEventArgs</param>
        private static void OnDefaultTextPropertyChanged(
                DependencyObject sender,
                DependencyPropertyChangedEventArgs e)
        {
            var c = sender as OptionalTextBox;

            if (c == null)
            {
                return;
            }

            c.OnDefaultTextChanged(c, new EventArgs());
        }

        #endregion プライベートメソッド

        /// <summary>
        /// コントロールのテンプレートは選択されました。
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // The template part is looked up once; a later template change keeps the first
            // TextBlock.
            if (this._defaultTextBlock == null)
            {
                // The template must contain a TextBlock named DefaultTextBlock; without it the
                // hint never shows, and every later update returns early.
                this._defaultTextBlock = this.GetTemplateChild("DefaultTextBlock") as TextBlock;

                if (this._defaultTextBlock == null)
                {
                    return;
                }

                // An I-beam cursor makes the hint look like the input area beneath it.
                this._defaultTextBlock.Cursor = Cursors.IBeam;
                this._defaultTextBlock.Text = this.DefaultText;
            }

            // Sets the hint's visibility right away, rather than waiting for the next focus or
            // text change.
            this.UpdateLayout();
        }

        /// <summary>
        /// Called before the TextChanged event occurs.
        /// </summary>
        /// <param name="e">Event args for the event. When using the TextBox in the control, the derived method is typically called before the TextChanged event.
        /// Sent with true if changes to the text caused by the control were undone; otherwise, false.</param>
        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);

            if (e == null)
            {
                return;
            }

            this.UpdateLayout();
        }

        /// <summary>
        /// Called before the GotFocus event occurs.
        /// </summary>
        /// <param name="e">An Input.RoutedEventArgs that contains the event data. This event data reports details about the event and its state.</param>
        protected override void OnGotFocus(RoutedEventArgs e)
        {
            base.OnGotFocus(e);
            // Visibility rules live in UpdateLayout, so focus changes re-run them.
            this.UpdateLayout();
        }

        /// <summary>
        /// Called before the LostFocus event occurs.
        /// </summary>
        /// <param name="e">An Input.RoutedEventArgs that contains the event data. This event data reports details about the event and its state.</param>
        protected override void OnLostFocus(RoutedEventArgs e)
        {
            base.OnLostFocus(e);
            // Losing focus with empty text brings the hint back.
            this.UpdateLayout();
        }

        /// <summary>
        /// デフォルトテキストが変更されたときに呼び出されます。
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">EventArgs</param>
        protected virtual void OnDefaultTextChanged(object sender, EventArgs e)
        {
            if (this._defaultTextBlock == null)
            {
                return;
            }

            this._defaultTextBlock.Text = this.DefaultText;
        }

        /// <summary>
        /// このコントロールの文字数に応じて
        /// レイアウトプロパティを更新する
        /// </summary>
        public new void UpdateLayout()
        {
            // コントロールのレイアウトプロパティの更新・再計算を行います。
            base.UpdateLayout();

            // Before a template is applied there is nothing to show or hide.
            if (this._defaultTextBlock == null)
            {
                return;
            }

            // フォーカスがあたっていたら、デフォルトテキストを非表示に
            if (this.IsFocused)
            {
                // Focus always hides the hint, even when the box is empty.
                this._defaultTextBlock.Visibility = Visibility.Hidden;
            }
            else
            {
                // Checks base.Text directly, because this.Text returns the hint when empty and
                // would never be empty.
                if (string.IsNullOrEmpty(base.Text))
                {
                    // テキス無しの場合、デフォルトテキストを表示する
                    this._defaultTextBlock.Visibility = Visibility.Visible;
                }
                else
                {
                    this._defaultTextBlock.Visibility = Visibility.Hidden;
                }
            }
        }
   }
}
