/*
 * Binding converter that ignores the bound value and turns the converter parameter, for example
 * the string "12pt", into a font size in device-independent units through WPF's FontSizeConverter.
 * A missing or unconvertible parameter gives DependencyProperty.UnsetValue, so the binding uses
 * its fallback or default value. Converting back always returns null.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Selnevel.VeinApp.Common.Exceptions;

namespace Selnevel.VeinApp.FuncUnit.Calendar.Main.Common.Converter
{
    /// <summary>Calender画面用フォントサイズコンバーター</summary>
    public class CalendarFontSizeConverter : IValueConverter
    {
        #region メソッド (パブリック)

        /// <summary>Values the convert.</summary>
        /// <param name="value">値 (Single) を値変換先の型へ何らかの形で変換します。階層及びコンテンツの文脈への相対パスを指定できます。コンテンツの文脈への相対パスを指定しない場合は、TemplateBinding 式に value 引数を渡します。</param>
        /// <param name="targetType">変換先の型</param>
        /// <param name="parameter">使用する変換用パラメータ</param>
        /// <param name="culture">変換で使用するカルチャ</param>
        /// <returns>引数の内容を変換後の値</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only the parameter is used; the bound value is never read.
            if (parameter == null)
            {
                return DependencyProperty.UnsetValue;
            }
            try
            {
                var converter = new FontSizeConverter();
                var type = parameter.GetType();
                // A parameter type the converter cannot read gives UnsetValue without any
                // conversion attempt.
                if (!converter.CanConvertFrom(type))
                {
                    return DependencyProperty.UnsetValue;
                }
                // "12pt" converts to 16 (12 × 96 / 72), while a plain "12" stays 12.
                return converter.ConvertFrom(parameter);
            }
            //知っている例外はそのままスローします。
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException exception)
            {
                // Out-of-memory is rewrapped in the application's own exception type, keeping the
                // original as the inner exception.
                throw new VAOutOfMemoryException(exception.Message, exception);
            }
            catch (Exception)
            {
                // Every other failure, such as a string that is not a number with an optional
                // unit, becomes UnsetValue rather than breaking the binding.
                return DependencyProperty.UnsetValue;
            }
        }

        /// <summary>Convert Backs the specified value.</summary>
        /// <param name="value">値 (Object) を値変換元の型へ何らかの形で変換します。階層及びコンテンツの文脈への相対パスを指定できます。コンテンツの文脈への相対パスを指定しない場合は、TemplateBinding 式に value 引数を渡します。</param>
        /// <param name="targetType">targetType は渡される値の型です。 事前に ValueConversionAttribute 属性が設定されると、 GetType メソッドのメソッド呼び出しを避けるための最適化において、 この値が参照渡しされることがあります。</param>
        /// <param name="parameter">使用する変換用パラメータ</param>
        /// <param name="culture">変換で使用するカルチャ</param>
        /// <returns>null</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }

        #endregion
    }
}
