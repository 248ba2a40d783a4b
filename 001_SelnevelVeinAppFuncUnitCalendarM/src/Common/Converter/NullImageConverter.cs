using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Selnevel.VeinApp.Common.Exceptions;

namespace Selnevel.VeinApp.FuncUnit.Calendar.Main.Common.Converter
{
    /// <summary>
    /// null → UnsetValue의 변환 처리
    /// </summary>
    public class NullImageConverter : IValueConverter
    {
        #region IValueConverter 멤버

        /// <summary>
        /// 변환
        /// </summary>
        /// <param name="value">입력</param>
        /// <param name="targetType">출력 형식</param>
        /// <param name="parameter">파라미터</param>
        /// <param name="culture">culutureInfo</param>
        /// <returns>출력 데이타</returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // null → UnsetValue
            if (value == null)
            {
                // UnsetValue makes the binding use its FallbackValue or the property default,
                // rather than handing null to an image property.
                return DependencyProperty.UnsetValue;
            }

            return value;
        }

        /// <summary>
        /// 역변환
        /// </summary>
        /// <param name="value">입력</param>
        /// <param name="targetType">출력 형식</param>
        /// <param name="parameter">파라미터</param>
        /// <param name="culture">culutureInfo</param>
        /// <returns>출력 데이타</returns>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The binding is one way; nothing is written back.
            return null;
        }

        #endregion
    } // NullImageConverter
}
