// Stand-in for the host application: a spin box, a text box with plus and minus buttons that step
// DisplayValue by Increment within MinValue..MaxValue. For a length (DisplayUnit set), DisplayValue,
// MinValue and MaxValue are in micrometres; the box shows the value in DisplayUnit with DecimalPlace
// decimals, and Increment is one step in that unit. Without DisplayUnit the value is shown as it is.
// A change of DisplayValue is also announced through PropertyChanged.
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;

namespace Selnevel.VeinApp.Helper
{
    public class VASpinBox : DockPanel, INotifyPropertyChanged
    {
        public static readonly DependencyProperty DisplayValueProperty = DependencyProperty.Register(
            "DisplayValue", typeof(double), typeof(VASpinBox),
            new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnDisplayValueChanged));

        public static readonly DependencyProperty MinValueProperty = DependencyProperty.Register(
            "MinValue", typeof(double), typeof(VASpinBox), new PropertyMetadata(double.NaN));

        public static readonly DependencyProperty MaxValueProperty = DependencyProperty.Register(
            "MaxValue", typeof(double), typeof(VASpinBox), new PropertyMetadata(double.NaN));

        public static readonly DependencyProperty IncrementProperty = DependencyProperty.Register(
            "Increment", typeof(double), typeof(VASpinBox), new PropertyMetadata(1.0));

        public static readonly DependencyProperty DecimalPlaceProperty = DependencyProperty.Register(
            "DecimalPlace", typeof(int), typeof(VASpinBox), new PropertyMetadata(0, ShowValue));

        public static readonly DependencyProperty DisplayUnitProperty = DependencyProperty.Register(
            "DisplayUnit", typeof(DisplayUnit), typeof(VASpinBox), new PropertyMetadata(DisplayUnit.MilliMeters, ShowValue));

        public static readonly DependencyProperty IsPlusButtonEnabledProperty = DependencyProperty.Register(
            "IsPlusButtonEnabled", typeof(bool), typeof(VASpinBox), new PropertyMetadata(true));

        public static readonly DependencyProperty IsMinusButtonEnabledProperty = DependencyProperty.Register(
            "IsMinusButtonEnabled", typeof(bool), typeof(VASpinBox), new PropertyMetadata(true));

        protected TextBox valieTextBox = new TextBox { MinWidth = 60 };

        public VASpinBox()
        {
            var plusButton = new RepeatButton { Content = "+", MinWidth = 20 };
            var minusButton = new RepeatButton { Content = "-", MinWidth = 20 };
            plusButton.SetBinding(IsEnabledProperty, new Binding("IsPlusButtonEnabled") { Source = this });
            minusButton.SetBinding(IsEnabledProperty, new Binding("IsMinusButtonEnabled") { Source = this });
            plusButton.Click += (s, e) => ValiePlusButtonClick(s, e);
            minusButton.Click += (s, e) => ValieMinusButtonClick(s, e);
            valieTextBox.LostFocus += (s, e) => CommitText();
            valieTextBox.PreviewKeyDown += (s, e) => TextBoxPreviewKeyDown(s, e);
            valieTextBox.KeyDown += (s, e) =>
            {
                if (e.Key == Key.Enter)
                {
                    CommitText();
                }
            };
            SetDock(plusButton, Dock.Right);
            SetDock(minusButton, Dock.Right);
            Children.Add(plusButton);
            Children.Add(minusButton);
            Children.Add(valieTextBox);
            ShowValue(this, new DependencyPropertyChangedEventArgs());
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public double DisplayValue
        {
            get { return (double)GetValue(DisplayValueProperty); }
            set { SetValue(DisplayValueProperty, value); }
        }

        public double MinValue
        {
            get { return (double)GetValue(MinValueProperty); }
            set { SetValue(MinValueProperty, value); }
        }

        public double MaxValue
        {
            get { return (double)GetValue(MaxValueProperty); }
            set { SetValue(MaxValueProperty, value); }
        }

        public double Increment
        {
            get { return (double)GetValue(IncrementProperty); }
            set { SetValue(IncrementProperty, value); }
        }

        public int DecimalPlace
        {
            get { return (int)GetValue(DecimalPlaceProperty); }
            set { SetValue(DecimalPlaceProperty, value); }
        }

        public DisplayUnit DisplayUnit
        {
            get { return (DisplayUnit)GetValue(DisplayUnitProperty); }
            set { SetValue(DisplayUnitProperty, value); }
        }

        public bool IsPlusButtonEnabled
        {
            get { return (bool)GetValue(IsPlusButtonEnabledProperty); }
            set { SetValue(IsPlusButtonEnabledProperty, value); }
        }

        public bool IsMinusButtonEnabled
        {
            get { return (bool)GetValue(IsMinusButtonEnabledProperty); }
            set { SetValue(IsMinusButtonEnabledProperty, value); }
        }

        public SpinBoxMode Mode { get; set; }

        public bool ReadOnly
        {
            get { return valieTextBox.IsReadOnly; }
            set { valieTextBox.IsReadOnly = value; }
        }

        public TextAlignment TextAlignment
        {
            get { return valieTextBox.TextAlignment; }
            set { valieTextBox.TextAlignment = value; }
        }

        /// <summary>The value as the box shows it.</summary>
        public string ConvertDoubleToString(double value)
        {
            return (value / UnitLength).ToString(
                "F" + Math.Max(0, DecimalPlace).ToString(CultureInfo.InvariantCulture), CultureInfo.CurrentCulture);
        }

        protected virtual void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        protected virtual void TextBoxPreviewKeyDown(object sender, KeyEventArgs e)
        {
        }

        protected virtual void ValiePlusButtonClick(object sender, RoutedEventArgs e)
        {
            SetValueInRange(DisplayValue + Increment * UnitLength);
        }

        protected virtual void ValieMinusButtonClick(object sender, RoutedEventArgs e)
        {
            SetValueInRange(DisplayValue - Increment * UnitLength);
        }

        /// <summary>Micrometres in one display unit; 1 when no unit is set.</summary>
        private double UnitLength
        {
            get
            {
                if (ReadLocalValue(DisplayUnitProperty) == DependencyProperty.UnsetValue)
                {
                    return 1.0;
                }

                return DisplayUnit == DisplayUnit.Inches ? 25400.0 : 1000.0;
            }
        }

        private void SetValueInRange(double value)
        {
            if (value > MaxValue)
            {
                value = MaxValue;
            }
            if (value < MinValue)
            {
                value = MinValue;
            }
            DisplayValue = value;
        }

        private void CommitText()
        {
            double value;
            if (double.TryParse(valieTextBox.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out value))
            {
                SetValueInRange(value * UnitLength);
            }
            ShowValue(this, new DependencyPropertyChangedEventArgs());
        }

        private static void ShowValue(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var spinBox = (VASpinBox)sender;
            spinBox.valieTextBox.Text = spinBox.ConvertDoubleToString(spinBox.DisplayValue);
        }

        private static void OnDisplayValueChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            ShowValue(sender, e);
            ((VASpinBox)sender).OnPropertyChanged("DisplayValue");
        }
    }
}
