// Stand-in for the host application: the host's numeric spin box, a text box between a minus and a
// plus button. The buttons step DisplayValue by Increment within MinValue..MaxValue.
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Selnevel.VeinApp.Helper
{
    public class VASpinBox : UserControl, INotifyPropertyChanged
    {
        public static readonly DependencyProperty DisplayValueProperty =
            DependencyProperty.Register("DisplayValue", typeof(double), typeof(VASpinBox),
                new FrameworkPropertyMetadata(0d, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnDisplayValueChanged));

        protected TextBox valieTextBox;

        private readonly Button minusButton;

        private readonly Button plusButton;

        public VASpinBox()
        {
            this.MinValue = double.MinValue;
            this.MaxValue = double.MaxValue;
            this.Increment = 1;
            this.minusButton = new Button { Content = "-" };
            this.plusButton = new Button { Content = "+" };
            this.valieTextBox = new TextBox { MinWidth = 40 };
            this.minusButton.Click += (s, e) => this.ValieMinusButtonClick(s, e);
            this.plusButton.Click += (s, e) => this.ValiePlusButtonClick(s, e);
            this.valieTextBox.PreviewKeyDown += (s, e) => this.TextBoxPreviewKeyDown(s, e);
            var panel = new StackPanel { Orientation = Orientation.Horizontal };
            panel.Children.Add(this.minusButton);
            panel.Children.Add(this.valieTextBox);
            panel.Children.Add(this.plusButton);
            this.Content = panel;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public double DisplayValue
        {
            get { return (double)GetValue(DisplayValueProperty); }
            set { SetValue(DisplayValueProperty, value); }
        }

        public double MinValue { get; set; }

        public double MaxValue { get; set; }

        public double Increment { get; set; }

        public int DecimalPlace { get; set; }

        public bool ReadOnly { get; set; }

        public SpinBoxMode Mode { get; set; }

        public TextAlignment TextAlignment { get; set; }

        public bool IsMinusButtonEnabled
        {
            get { return this.minusButton.IsEnabled; }
            set { this.minusButton.IsEnabled = value; }
        }

        public bool IsPlusButtonEnabled
        {
            get { return this.plusButton.IsEnabled; }
            set { this.plusButton.IsEnabled = value; }
        }

        public string ConvertDoubleToString(double value)
        {
            return value.ToString("F" + this.DecimalPlace.ToString(CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
        }

        protected virtual void OnPropertyChanged(string propertyName)
        {
            var handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        protected virtual void TextBoxPreviewKeyDown(object sender, KeyEventArgs e)
        {
        }

        protected virtual void ValieMinusButtonClick(object sender, RoutedEventArgs e)
        {
            this.DisplayValue = Math.Max(this.MinValue, this.DisplayValue - this.Increment);
        }

        protected virtual void ValiePlusButtonClick(object sender, RoutedEventArgs e)
        {
            this.DisplayValue = Math.Min(this.MaxValue, this.DisplayValue + this.Increment);
        }

        private static void OnDisplayValueChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var spinBox = (VASpinBox)sender;
            spinBox.valieTextBox.Text = spinBox.ConvertDoubleToString(spinBox.DisplayValue);
            spinBox.OnPropertyChanged("DisplayValue");
        }
    }
}
