/*
 * Wraps VASpinBox so its settings can be bound as dependency properties and so a value is
 * committed only when the user finishes an edit. On load, the bound Mode, ReadOnly, Increment,
 * TextAlignment and DecimalPlace values are copied once into the base class. StartValue and
 * EndValue are pushed into the base MinValue and MaxValue whenever they change. Focus gain saves
 * the shown value in _previousValue. Focus loss, Enter and the plus and minus buttons each settle
 * the new value, store it in _previousValue and raise DecisionValue, so listeners see settled
 * values rather than each keystroke.
 */
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Selnevel.VeinApp.Common.Utilities;
using Selnevel.VeinApp.Helper;

namespace Selnevel.VeinApp.FuncUnit.Calendar.Main.Common
{
    public class CalendarSpinBox : VASpinBox
    {
        /// <summary>
        /// Mode, ReadOnly, Increment, TextAlignment and DecimalPlace have no change callbacks, so
        /// their values reach the base spin box only once, in OnLoaded; later changes are not
        /// forwarded.
        /// </summary>
        public static readonly DependencyProperty ModeProperty = DependencyProperty.Register("Mode", typeof(SpinBoxMode), typeof(CalendarSpinBox));

        public static readonly DependencyProperty ReadOnlyProperty = DependencyProperty.Register("ReadOnly", typeof(bool), typeof(CalendarSpinBox));

        public static readonly DependencyProperty IncrementProperty = DependencyProperty.Register("Increment", typeof(double), typeof(CalendarSpinBox));

        public static readonly DependencyProperty TextAlignmentProperty = DependencyProperty.Register("TextAlignment", typeof(TextAlignment), typeof(CalendarSpinBox));

        public static readonly DependencyProperty DecimalPlaceProperty = DependencyProperty.Register("DecimalPlace", typeof(int), typeof(CalendarSpinBox));

        /// <summary>
        /// Changes to StartValue run ChangeStartValue, which sets the base MinValue; EndValue
        /// likewise sets MaxValue through ChangeEndValue.
        /// </summary>
        public static readonly DependencyProperty StartValueProperty = DependencyProperty.Register("StartValue", typeof(double), typeof(CalendarSpinBox), new PropertyMetadata(new PropertyChangedCallback(ChangeStartValue)));

        public static readonly DependencyProperty EndValueProperty = DependencyProperty.Register("EndValue", typeof(double), typeof(CalendarSpinBox), new PropertyMetadata(new PropertyChangedCallback(ChangeEndValue)));

        public static readonly DependencyProperty NumericTextBoxWidthProperty = DependencyProperty.Register("NumericTextBoxWidth", typeof(double), typeof(CalendarSpinBox));

        /// <summary>
        /// Looked up on load and applied only while the text box has keyboard focus; on focus loss
        /// the caret is made transparent instead.
        /// </summary>
        private Brush _caretBrush;

        /// <summary>
        /// Last committed value: the fallback for unparsable or blank input, and the baseline that
        /// decides whether focus loss raises DecisionValue.
        /// </summary>
        private double _previousValue;

        public SpinBoxMode Mode
        {
            get { return (SpinBoxMode)GetValue(ModeProperty); }
            set { SetValue(ModeProperty, value); }
        }

        public bool ReadOnly
        {
            get { return (bool)GetValue(ReadOnlyProperty); }
            set { SetValue(ReadOnlyProperty, value); }
        }

        public double Increment
        {
            get { return (double)GetValue(IncrementProperty); }
            set { SetValue(IncrementProperty, value); }
        }

        public TextAlignment TextAlignment
        {
            get { return (TextAlignment)GetValue(TextAlignmentProperty); }
            set { SetValue(TextAlignmentProperty, value); }
        }

        public int DecimalPlace
        {
            get { return (int)GetValue(DecimalPlaceProperty); }
            set { SetValue(DecimalPlaceProperty, value); }
        }

        public double StartValue
        {
            get { return (double)GetValue(StartValueProperty); }
            set { SetValue(StartValueProperty, value); }
        }

        public double EndValue
        {
            get { return (double)GetValue(EndValueProperty); }
            set { SetValue(EndValueProperty, value); }
        }

        public double NumericTextBoxWidth
        {
            get { return (double)GetValue(NumericTextBoxWidthProperty); }
            set { SetValue(NumericTextBoxWidthProperty, value); }
        }

        public CalendarSpinBox()
        {
            Loaded += OnLoaded;
        }

        /// <summary>
        /// These properties share names with base members and hide them, so each value must be
        /// copied across explicitly through base.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            _caretBrush = ResourceUtilities.TryFindResource<Brush>("TextBoxEditCaretColor");

            valieTextBox.GotKeyboardFocus += valieTextBox_GotKeyboardFocus;
            valieTextBox.LostKeyboardFocus += valieTextBox_LostKeyboardFocus;

            base.Mode = Mode;
            base.ReadOnly = ReadOnly;
            base.Increment = Increment;
            base.TextAlignment = TextAlignment;
            base.DecimalPlace = DecimalPlace;
        }

        private void valieTextBox_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            valieTextBox.CaretBrush = _caretBrush;

            // FB反映前の値保存
            _previousValue = DisplayValue;
        }

        /// <summary>
        /// Example with MinValue 1, MaxValue 12 and _previousValue 5: the text "abc" settles to 5,
        /// and "20" settles to 12. Both the text and DisplayValue are written, because typing
        /// changed only the text.
        /// </summary>
        private void valieTextBox_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            double value;
            // 値が数値でない場合(文字入力されている場合)
            if (!double.TryParse(valieTextBox.Text, out value))
            {
                // 直前の値に戻す
                value = _previousValue;
            }

            if (value < MinValue)
            {
                // 最小値に補正をかけます
                value = MinValue;
            }
            if (value > MaxValue)
            {
                // 最大値に補正をかけます
                value = MaxValue;
            }

            // FtextBox.Textのみが変更されているので、DisplayValueに値を登録
            valieTextBox.Text = ConvertDoubleToString(value);
            DisplayValue = value;

            // キャレット描画・選択範囲解除
            valieTextBox.CaretBrush = Brushes.Transparent;
            valieTextBox.Select(0, 0);

            // DecisionValue is raised only when the settled value differs from the one saved at
            // focus gain, so tabbing through without editing raises nothing.
            if (value != _previousValue)
            {
                // 値が異なる場合は値を保持してイベントを発行
                _previousValue = value;
                OnPropertyChanged("DecisionValue");
            }
        }

        /// <summary>
        /// Enter commits like focus loss, but it always raises DecisionValue even when the value is
        /// unchanged, and it clamps by rewriting the text. Space is marked handled so it never
        /// reaches the text box.
        /// </summary>
        protected override void TextBoxPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // キー入力で値が変更された場合
            if (e == null)
            {
                // 何もしない
                return;
            }

            // Enter キーで入力が確定
            if (e.Key == Key.Enter)
            {
                // テキストボックスを取得
                var tb = sender as TextBox;
                if (tb == null)
                {
                    return; // なにもしない
                }

                // 空文字の時は直前の値で補正
                if (string.IsNullOrWhiteSpace(tb.Text))
                {
                    // Blank text is replaced by the last committed value before parsing.
                    tb.Text = _previousValue.ToString(CultureInfo.InvariantCulture);
                }

                // The text is parsed as an integer and then clamped against the base limits; for
                // example, "15" with MaxValue 12 becomes "12", and _previousValue becomes 12.
                int parsed;
                double val;
                if (int.TryParse(tb.Text, NumberStyles.Integer, CultureInfo.InvariantCulture, out parsed))
                {
                    val = parsed;
                }
                else
                {
                    // 数値でない場合は直前の値に戻す
                    val = _previousValue;
                    tb.Text = _previousValue.ToString(CultureInfo.InvariantCulture);
                }
                if (val < MinValue)
                {
                    // 最小値に補正をかけます
                    tb.Text = MinValue.ToString(CultureInfo.InvariantCulture);
                }
                if (val > MaxValue)
                {
                    // 最大値に補正をかけます
                    tb.Text = MaxValue.ToString(CultureInfo.InvariantCulture);
                }
                _previousValue = double.Parse(tb.Text, CultureInfo.InvariantCulture);
                OnPropertyChanged("DecisionValue");                
            }
            else if (e.Key == Key.Space)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// The base handler steps the value first; the result is then recorded as committed, and
        /// DecisionValue is raised on every click.
        /// </summary>
        protected override void ValiePlusButtonClick(object sender, RoutedEventArgs e)
        {
            base.ValiePlusButtonClick(sender, e);
            _previousValue = DisplayValue;
            OnPropertyChanged("DecisionValue");
        }

        protected override void ValieMinusButtonClick(object sender, RoutedEventArgs e)
        {
            base.ValieMinusButtonClick(sender, e);
            _previousValue = DisplayValue;
            OnPropertyChanged("DecisionValue");
        }

        /// <summary>
        /// Ignores senders that are not a CalendarSpinBox; otherwise the new start value becomes
        /// the base MinValue and a StartValue notification is raised.
        /// </summary>
        private static void ChangeStartValue(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            CalendarSpinBox box = sender as CalendarSpinBox;

            if (box == null)
            {
                return; // なにもしない
            }

            box.MinValue = box.StartValue;
            box.OnPropertyChanged("StartValue");
        }

        private static void ChangeEndValue(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            CalendarSpinBox box = sender as CalendarSpinBox;

            if (box == null)
            {
                return; // なにもしない
            }

            box.MaxValue = box.EndValue;
            box.OnPropertyChanged("EndValue");
        }
    }
}
