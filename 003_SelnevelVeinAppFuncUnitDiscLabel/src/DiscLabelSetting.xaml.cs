/*
 * Runs a draggable dialog where the user sets the outer and inner diameters of a disc label's
 * printable ring, with the allowed ranges read from fixed tables keyed by the paper size name.
 * Initialize must be called after construction: it sizes and clips the preview areas, sets each
 * spin box's unit, step, range and starting value, and only then binds OutsideSize and InsideSize
 * one way to the spin boxes' DisplayValue. From then on each value change runs ChangeClip, which
 * turns the spin buttons on or off at the range ends and re-clips DiscPrintArea when both values
 * are in range. Sizes are held as millimetres times 1000; inch figures appear only in the range
 * captions.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

using Selnevel.VeinApp.Helper;
using Selnevel.VeinApp.Helper.Printing;
using Selnevel.VeinApp.FuncUnit.CommonEdit.Helper;
using Selnevel.VeinApp.FuncUnit.DiscLabelPrint.Main.Properties;

namespace Selnevel.VeinApp.FuncUnit.DiscLabelPrint.Main
{
	public partial class DiscLabelSettingDialog : Window
	{
		/// <summary>
		/// Bound one way to SpinOutsideSize.DisplayValue in Initialize, and each change runs
		/// ChangeClip; the default is 0, so the callback first runs when a different value arrives.
		/// </summary>
		public static readonly DependencyProperty OutsideSizeProperty = DependencyProperty.Register(
			"OutsideSize", typeof(double), typeof(DiscLabelSettingDialog),
			new PropertyMetadata(new PropertyChangedCallback(ChangeClip)));

		/// <summary>
		/// Bound one way to SpinInsideSize.DisplayValue in Initialize and also runs ChangeClip, so
		/// a change to either size re-checks both spin boxes.
		/// </summary>
		public static readonly DependencyProperty InsideSizeProperty = DependencyProperty.Register(
			"InsideSize", typeof(double), typeof(DiscLabelSettingDialog),
			new PropertyMetadata(new PropertyChangedCallback(ChangeClip)));

		public double OutsideSize
		{
			set
			{
				SetValue(OutsideSizeProperty, value);
			}
			get
			{
				return (double)GetValue(OutsideSizeProperty);
			}
		}
		public double InsideSize
		{
			set
			{
				SetValue(InsideSizeProperty, value);
			}
			get
			{
				return (double)GetValue(InsideSizeProperty);
			}
		}

		/// <summary>
		/// Page size from Initialize; ChangeClip passes its width to CreateClipGeometry so the
		/// print-area clip matches the preview size.
		/// </summary>
		private Size discSize;

		public DiscLabelSettingDialog()
		{
			InitializeComponent();

			// Pressing the left button anywhere on the window that does not handle the press
			// itself starts a window drag.
			MouseLeftButtonDown += (s, e) =>
				{
					DragMove();
				};
		}

		/// <summary>
		/// paperSize selects the range tables; outside and inside are saved diameters in
		/// millimetres times 1000. A value outside its table range is replaced by the table
		/// default. For an unknown paper name every limit is NaN, no comparison is true, and the
		/// passed values are kept as they are.
		/// </summary>
		internal void Initialize(Size pageSize, string paperSize, double outside, double inside)
		{
			discSize = pageSize;
			DiscBackArea.Width = pageSize.Width;
			DiscBackArea.Height = pageSize.Height;

			DiscPrintArea.Width = pageSize.Width;
			DiscPrintArea.Height = pageSize.Height;

			// The back area is clipped once with a fixed inner value of 15000, in the same unit
			// that ChangeClip passes to ToPX; only DiscPrintArea follows the user's sizes.
			double cut = UnitConverter.ToPX(15000);
			DiscBackArea.Clip = DiscLabelPageView.CreateClipGeometry(DiscBackArea.Width, cut, pageSize.Width);

			// Builds the custom format "0.0"; in a custom format "." always marks the decimal
			// point and is printed with the current culture's separator, so 106 shows as "106,0"
			// under a comma culture.
			string fmtDecimalPlace = "0" + NumberFormatInfo.InvariantInfo.NumberDecimalSeparator + "0";
			string strOutside = Properties.Resources.DiscOuterCircleSize;
			string strInside = Properties.Resources.DiscInnerCircleSize;
			// Metric regions show millimetres with one decimal and 0.1 steps; other regions show
			// inches with two decimals and 0.01 steps.
			if (RegionInfo.CurrentRegion.IsMetric)
			{
				this.SpinOutsideSize.DisplayUnit = DisplayUnit.MilliMeters;
				this.SpinInsideSize.DisplayUnit = DisplayUnit.MilliMeters;
				this.SpinOutsideSize.Increment = 0.1;
				this.SpinInsideSize.Increment = 0.1;
				this.SpinOutsideSize.DecimalPlace = 1;
				this.SpinInsideSize.DecimalPlace = 1;

				// 外径のmm範囲
				double mmOutSideMin = GetMinOutsideSize(paperSize, false);
				// NaN from an unknown paper name becomes 0.0 for the caption only; dividing by
				// 1000 gives millimetres, e.g. Disc12cm: 106000 becomes 106.0.
				mmOutSideMin = double.IsNaN(mmOutSideMin) ? 0.0 : mmOutSideMin / 1000;
				string strMinMM = mmOutSideMin.ToString(fmtDecimalPlace, NumberFormatInfo.CurrentInfo);

				double mmOutSideMax = GetMaxOutsideSize(paperSize, false);
				mmOutSideMax = double.IsNaN(mmOutSideMax) ? 0.0 : mmOutSideMax / 1000;
				string strMaxMM = mmOutSideMax.ToString(fmtDecimalPlace, NumberFormatInfo.CurrentInfo);

				// For Disc12cm the outer caption shows 106.0 to 118.0, and the inner caption below
				// shows 17.0 to 53.0.
				strOutside += string.Format(Properties.Resources.DiscCircleRangeMM, strMinMM, strMaxMM);

				// 内径のmm範囲
				double mmInSideMin = GetMinInsideSize(paperSize, false);
				mmInSideMin = double.IsNaN(mmInSideMin) ? 0.0 : mmInSideMin / 1000;
				strMinMM = mmInSideMin.ToString(fmtDecimalPlace, NumberFormatInfo.CurrentInfo);

				double mmInSideMax = GetMaxInsideSize(paperSize, false);
				mmInSideMax = double.IsNaN(mmInSideMax) ? 0.0 : mmInSideMax / 1000;
				strMaxMM = mmInSideMax.ToString(fmtDecimalPlace, NumberFormatInfo.CurrentInfo);

				strInside += string.Format(Properties.Resources.DiscCircleRangeMM, strMinMM, strMaxMM);
			}
			else
			{
				this.SpinOutsideSize.DisplayUnit = DisplayUnit.Inches;
				this.SpinInsideSize.DisplayUnit = DisplayUnit.Inches;
				this.SpinOutsideSize.Increment = 0.01;
				this.SpinInsideSize.Increment = 0.01;
				this.SpinOutsideSize.DecimalPlace = 2;
				this.SpinInsideSize.DecimalPlace = 2;

				// The format becomes "0.00", so Disc12cm's outer range shows as 4.17 to 4.65.
				fmtDecimalPlace += "0";

				// 外径のインチ範囲
				double inchOutSideMin = GetMinOutsideSize(paperSize, true);
				// The inch tables already hold inches, so no division is done here.
				inchOutSideMin = double.IsNaN(inchOutSideMin) ? 0.0 : inchOutSideMin;
				string strMinInch = inchOutSideMin.ToString(fmtDecimalPlace, NumberFormatInfo.CurrentInfo);

				double inchOutSideMax = GetMaxOutsideSize(paperSize, true);
				inchOutSideMax = double.IsNaN(inchOutSideMax) ? 0.0 : inchOutSideMax;
				string strMaxInch = inchOutSideMax.ToString(fmtDecimalPlace, NumberFormatInfo.CurrentInfo);

				strOutside += string.Format(Properties.Resources.DiscCircleRangeInches, strMinInch, strMaxInch);
			
				// 内径のインチ範囲
				double inchInSideMin = GetMinInsideSize(paperSize, true);
				inchInSideMin = double.IsNaN(inchInSideMin) ? 0.0 : inchInSideMin;
				strMinInch = inchInSideMin.ToString(fmtDecimalPlace, NumberFormatInfo.CurrentInfo);

				double inchInSideMax = GetMaxInsideSize(paperSize, true);
				inchInSideMax = double.IsNaN(inchInSideMax) ? 0.0 : inchInSideMax;
				strMaxInch = inchInSideMax.ToString(fmtDecimalPlace, NumberFormatInfo.CurrentInfo);

				strInside += string.Format(Properties.Resources.DiscCircleRangeInches, strMinInch, strMaxInch);
			}

			this.TitleOutsideSize.Text = strOutside;
			this.TitleInsideSize.Text = strInside;

			// The limits always come from the millimetres-times-1000 tables, whatever unit is
			// shown, because DisplayValue and the passed sizes are compared with them in that
			// unit.
			this.SpinOutsideSize.MaxValue = GetMaxOutsideSize(paperSize, false);
			this.SpinOutsideSize.MinValue = GetMinOutsideSize(paperSize, false);
			this.SpinInsideSize.MaxValue = GetMaxInsideSize(paperSize, false);
			this.SpinInsideSize.MinValue = GetMinInsideSize(paperSize, false);

			this.SpinOutsideSize.DisplayValue = outside;
			// Example: Disc8cm with a saved outside of 116000 exceeds the 78000 maximum, so the
			// default 76000 is shown instead.
			if (outside < this.SpinOutsideSize.MinValue ||
					outside > this.SpinOutsideSize.MaxValue)
			{
				this.SpinOutsideSize.DisplayValue = GetDefaultOutsideSize(paperSize, false);
			}

			this.SpinInsideSize.DisplayValue = inside;
			if (inside < this.SpinInsideSize.MinValue ||
					inside > this.SpinInsideSize.MaxValue)
			{
				// Example: Disc12cmSmall with an inside of 60000 exceeds 53000 and falls back to
				// 23000.
				this.SpinInsideSize.DisplayValue = GetDefaultInsideSize(paperSize);
			}

			// Bindings are set last so only the checked values flow into the properties. The
			// outside binding's callback runs while InsideSize is still 0, which is below the
			// 17000 minimum for known papers, so the in-range check stops it; the clip is first
			// drawn when the inside binding fires.
			Binding outsideBinding = new Binding("DisplayValue")
			{
				Source = this.SpinOutsideSize,
				Mode = BindingMode.OneWay
			};
			this.SetBinding(OutsideSizeProperty, outsideBinding);

			Binding insideBinding = new Binding("DisplayValue")
			{
				Source = this.SpinInsideSize,
				Mode = BindingMode.OneWay
			};
			this.SetBinding(InsideSizeProperty, insideBinding);
		}

		/// <summary>
		/// 記録面外周のデフォルト寸法取得
		/// </summary>
		/// <param name="discSize">媒体サイズ</param>
		/// <param name="isInches">インチ指定判断用のフラグ</param>
		public double GetDefaultOutsideSize(string discSize, bool isInches)
		{
			// Returns millimetres times 1000 for the four disc names (116000 for both 12 cm names,
			// 76000 for both 8 cm names) and NaN for null, empty or any other name; names match
			// case-sensitively.
			if (string.IsNullOrEmpty(discSize))
			{
				return double.NaN;
			}
			double outsideSize = double.NaN;
			if ("Disc12cm".Equals(discSize))
			{
				outsideSize = 116 * 1000;
			}
			else if ("Disc12cmSmall".Equals(discSize))
			{
				outsideSize = 116 * 1000;
			}
			else if ("Disc8cm".Equals(discSize))
			{
				outsideSize = 76 * 1000;
			}
			else if ("Disc8cmSmall".Equals(discSize))
			{
				outsideSize = 76 * 1000;
			}
			
			return outsideSize;
		}

		/// <summary>
		/// 記録面内周のデフォルト寸法取得
		/// </summary>
		/// <param name="discSize">媒体サイズ</param>
		public double GetDefaultInsideSize(string discSize)
		{
			// Inner defaults are 43000 for the plain 12 cm and 8 cm names and 23000 for the Small
			// names; any other name gives NaN.
			if (string.IsNullOrEmpty(discSize))
			{
				return double.NaN;
			}
			double outsideSize = double.NaN;
			if ("Disc12cm".Equals(discSize))
			{
				outsideSize = 43 * 1000;
			}
			else if ("Disc12cmSmall".Equals(discSize))
			{
				outsideSize = 23 * 1000;
			}
			else if ("Disc8cm".Equals(discSize))
			{
				outsideSize = 43 * 1000;
			}
			else if ("Disc8cmSmall".Equals(discSize))
			{
				outsideSize = 23 * 1000;
			}

			return outsideSize;
		}

		/// <summary>
		/// 記録面外周の最大値取得
		/// </summary>
		/// <param name="discSize">媒体サイズ</param>
		/// <param name="isInches">インチ指定判断用のフラグ</param>
		private double GetMaxOutsideSize(string discSize, bool isInches)
		{
			// Upper outer limit: 118000 or 4.65 in for the 12 cm names, 78000 or 3.07 in for the 8
			// cm names; isInches selects which of the two values is returned.
			if (string.IsNullOrEmpty(discSize))
			{
				return double.NaN;
			}
			double outsideSize = double.NaN;
			if ("Disc12cm".Equals(discSize))
			{
				outsideSize = isInches ? 4.65 : 118 * 1000;
			}
			else if ("Disc12cmSmall".Equals(discSize))
			{
				outsideSize = isInches ? 4.65 : 118 * 1000;
			}
			else if ("Disc8cm".Equals(discSize))
			{
				outsideSize = isInches ? 3.07 : 78 * 1000;
			}
			else if ("Disc8cmSmall".Equals(discSize))
			{
				outsideSize = isInches ? 3.07 : 78 * 1000;
			}

			return outsideSize;
		}

		/// <summary>
		/// 記録面外周の最小値取得
		/// </summary>
		/// <param name="discSize">媒体サイズ</param>
		/// <param name="isInches">インチ指定判断用のフラグ</param>
		private double GetMinOutsideSize(string discSize, bool isInches)
		{
			// Lower outer limit: 106000 or 4.17 in for the 12 cm names, 66000 or 2.60 in for the 8
			// cm names.
			if (string.IsNullOrEmpty(discSize))
			{
				return double.NaN;
			}
			double outsideSize = double.NaN;
			if ("Disc12cm".Equals(discSize))
			{
				outsideSize = isInches ? 4.17 : 106 * 1000;
			}
			else if ("Disc12cmSmall".Equals(discSize))
			{
				outsideSize = isInches ? 4.17 : 106 * 1000;
			}
			else if ("Disc8cm".Equals(discSize))
			{
				outsideSize = isInches ? 2.60 : 66 * 1000;
			}
			else if ("Disc8cmSmall".Equals(discSize))
			{
				outsideSize = isInches ? 2.60 : 66 * 1000;
			}

			return outsideSize;
		}

		/// <summary>
		/// 記録面内径の最大値取得
		/// </summary>
		/// <param name="discSize">媒体サイズ</param>
		/// <param name="isInches">インチ指定判断用のフラグ</param>
		private double GetMaxInsideSize(string discSize, bool isInches)
		{
			// The upper inner limit is the same for all four names: 53000 or 2.09 in.
			if (string.IsNullOrEmpty(discSize))
			{
				return double.NaN;
			}
			double outsideSize = double.NaN;
			if ("Disc12cm".Equals(discSize))
			{
				outsideSize = isInches ? 2.09 : 53 * 1000;
			}
			else if ("Disc12cmSmall".Equals(discSize))
			{
				outsideSize = isInches ? 2.09 : 53 * 1000;
			}
			else if ("Disc8cm".Equals(discSize))
			{
				outsideSize = isInches ? 2.09 : 53 * 1000;
			}
			else if ("Disc8cmSmall".Equals(discSize))
			{
				outsideSize = isInches ? 2.09 : 53 * 1000;
			}

			return outsideSize;
		}

		/// <summary>
		/// 記録面内径の最小値取得
		/// </summary>
		/// <param name="discSize">媒体サイズ</param>
		/// <param name="isInches">インチ指定判断用のフラグ</param>
		private double GetMinInsideSize(string discSize, bool isInches)
		{
			// The lower inner limit is the same for all four names: 17000 or 0.67 in.
			if (string.IsNullOrEmpty(discSize))
			{
				return double.NaN;
			}
			double outsideSize = double.NaN;
			if ("Disc12cm".Equals(discSize))
			{
				outsideSize = isInches ? 0.67 : 17 * 1000;
			}
			else if ("Disc12cmSmall".Equals(discSize))
			{
				outsideSize = isInches ? 0.67 : 17 * 1000;
			}
			else if ("Disc8cm".Equals(discSize))
			{
				outsideSize = isInches ? 0.67 : 17 * 1000;
			}
			else if ("Disc8cmSmall".Equals(discSize))
			{
				outsideSize = isInches ? 0.67 : 17 * 1000;
			}

			return outsideSize;
		}

		private static void ChangeClip(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			// Both properties share this callback, so each call re-evaluates both spin boxes and
			// the clip.
			var lsender = sender as DiscLabelSettingDialog;
			if (lsender == null)
			{
				return;
			}

			// VASpinBoxにプロパティ「MaxValue」と「MinValue」に指定された値を持つ
			// 場合でも、プラスとマイナスのボタンは常に有効になっているため、
			// ボタン表示の矛盾が発生している。その矛盾はMaxValueとMinValueの間
			// に値を変更しない限り解消されない。仕方がないのでソース的に値＝
			// MaxValue や値＝MinValue の場合、ボタンを無効にしてみる。
			if (lsender.OutsideSize >= lsender.SpinOutsideSize.MaxValue)
			{	// 値(MaxValue以上の場合）→プラスボタン無効
				lsender.SpinOutsideSize.IsPlusButtonEnabled = false;
				lsender.SpinOutsideSize.IsMinusButtonEnabled = true;
			}
			else if (lsender.OutsideSize <= lsender.SpinOutsideSize.MinValue)
			{	// 値(MinValue以下の場合）→マイナスボタン無効
				lsender.SpinOutsideSize.IsPlusButtonEnabled = true;
				lsender.SpinOutsideSize.IsMinusButtonEnabled = false;
			}
			else
			{	// 上記以外 →プラス、マイナスの両ボタン有効
				lsender.SpinOutsideSize.IsPlusButtonEnabled = true;
				lsender.SpinOutsideSize.IsMinusButtonEnabled = true;
			}
			
			// The inner spin box uses the same button rule. With a NaN limit both comparisons are
			// false and both buttons stay on. Example: InsideSize 53000 with MaxValue 53000 turns
			// plus off.
			if (lsender.InsideSize >= lsender.SpinInsideSize.MaxValue)
			{
				lsender.SpinInsideSize.IsPlusButtonEnabled = false;
				lsender.SpinInsideSize.IsMinusButtonEnabled = true;
			}
			else if (lsender.InsideSize <= lsender.SpinInsideSize.MinValue)
			{
				lsender.SpinInsideSize.IsPlusButtonEnabled = true;
				lsender.SpinInsideSize.IsMinusButtonEnabled = false;
			}
			else
			{
				lsender.SpinInsideSize.IsPlusButtonEnabled = true;
				lsender.SpinInsideSize.IsMinusButtonEnabled = true;
			}

			// If either value lies outside its range, the previous clip stays in place; only a
			// pair of in-range values redraws it.
			if (lsender.OutsideSize > lsender.SpinOutsideSize.MaxValue ||
					lsender.OutsideSize < lsender.SpinOutsideSize.MinValue ||
					lsender.InsideSize > lsender.SpinInsideSize.MaxValue ||
					lsender.InsideSize < lsender.SpinInsideSize.MinValue)
			{
				return;
			}

			// Converts millimetres times 1000 to pixels with the same converter that Initialize
			// used for the back area's fixed 15000.
			double valueOutside = UnitConverter.ToPX(lsender.OutsideSize);
			double valueInside = UnitConverter.ToPX(lsender.InsideSize);

			lsender.DiscPrintArea.Clip = DiscLabelPageView.CreateClipGeometry(valueOutside, valueInside, lsender.discSize.Width);
		}

		private void ButtonOK_Click(object sender, RoutedEventArgs e)
		{
			// Setting DialogResult closes a modally shown window and returns true to the caller,
			// which can then read OutsideSize and InsideSize.
			DialogResult = true;
		}

		private void DiscLabelSetting_Activated(object sender, EventArgs e)
		{
			// Runs on each activation. The scale fits DiscBackArea's width into BackPanel's width,
			// less 0.01, e.g. a 300 wide panel and a 600 wide area give 0.49. Both panels need
			// explicit sizes, because an unset Width is NaN and makes the scale NaN.
			double scale = this.BackPanel.Width / this.DiscBackArea.Width - 0.01;
			this.DiscBackArea.LayoutTransform = new ScaleTransform(
				scale, scale,
				this.BackPanel.Width / 2.0, this.BackPanel.Height / 2.0);
			// Takes the scaled bounds of the area's drawn content and centres that box in
			// BackPanel through Canvas offsets, e.g. a 294 wide box in a 300 panel gives Left 3.
			Rect r = this.DiscBackArea.LayoutTransform.TransformBounds(
				VisualTreeHelper.GetDrawing(this.DiscBackArea).Bounds);

			Point prevpos = new Point()
			{
				X = (this.BackPanel.Width - r.Width) / 2.0,
				Y = (this.BackPanel.Height - r.Height) / 2.0
			};
			Canvas.SetLeft(this.DiscBackArea, prevpos.X);
			Canvas.SetTop(this.DiscBackArea, prevpos.Y);
		}

		private void DiscLabelSetting_KeyDown(object sender, KeyEventArgs e)
		{
			// Marking Escape as handled keeps the key from reaching handlers later in the event
			// route.
			if (e.Key == Key.Escape)
			{
				e.Handled = true;
			}
		}
	}
}
