/*
 * Converts between an enum value and a bool for one enum member, which the binding's
 * ConverterParameter string names. Convert returns true when the bound value equals the member
 * parsed from the parameter and false otherwise, and ConvertBack turns true back into that member.
 * Null input, undefined values, unparsable names and a false flag all yield
 * DependencyProperty.UnsetValue, which WPF treats as "no value" rather than as a conversion error.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Selnevel.VeinApp.Common.Exceptions;

namespace Selnevel.VeinApp.FuncUnit.Calendar.Main.Common.Converter
{
    /// <summary>
    /// VeiewModeの変換
    /// </summary>
    public class ViewModeConverter : IValueConverter
    {
        #region IValueConverter 成員

        /// <summary>
        /// 変換
        /// </summary>
        /// <param name="value">入力</param>
        /// <param name="targetType">出力型</param>
        /// <param name="parameter">パラメータ</param>
        /// <param name="culture">culutureInfo</param>
        /// <returns>出力データ</returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The enum type is taken from the bound value itself, so one converter instance serves
            // any enum.
            try
            {
                //UIから入力された値
                string parameterString = parameter as string;

                //ViewMode が null のときに変換失敗Exceptionが表示されないように対応
                if (value == null || parameterString == null)
                {
                    return DependencyProperty.UnsetValue;
                }

                //value が列挙型に定義されていない場合は、DependencyProperty.UnsetValueを返す
                if (Enum.IsDefined(value.GetType(), value) == false)
                {
                    // A value cast from an integer that names no member stops here; a non-enum
                    // value makes IsDefined throw, and the general catch turns that into
                    // UnsetValue too.
                    return DependencyProperty.UnsetValue;
                }

                //Enumに返還する
                object enumValue = Enum.Parse(value.GetType(), parameterString);
                //UIから入力で値がViewModeであるかどうかを判断する
                return enumValue.Equals(value);
            }
            catch (VAException)
            {
                // VAException and out-of-memory keep the project's usual handling; only other
                // failures become UnsetValue.
                throw;
            }
            catch (OutOfMemoryException err)
            {
                throw new VAOutOfMemoryException(err.Message, err);
            }
            catch (Exception)
            {
                // Catches Enum.Parse failures, for example a parameter that names no member of the
                // value's enum (the parse is case-sensitive).
                return DependencyProperty.UnsetValue;
            }
        }


        /// <summary>
        /// 逆変換
        /// </summary>
        /// <param name="value">入力</param>
        /// <param name="targetType">出力型</param>
        /// <param name="parameter">パラメータ</param>
        /// <param name="culture">culutureInfo</param>
        /// <returns>出力データ</returns>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                //UIから入力された値
                string parameterString = parameter as string;

                //value または parameter が null の場合は、DependencyProperty.UnsetValueを返す
                if (value == null || parameterString == null)
                {
                    return DependencyProperty.UnsetValue;
                }

                // Any value other than false, including a non-bool, falls through and produces the
                // parsed member.
                if (value.Equals(false))
                {
                    return DependencyProperty.UnsetValue;
                }

                // targetType must be the enum type of the source property; a non-enum type or an
                // unknown name throws and is caught below.
                object enumValue = Enum.Parse(targetType, parameterString);

                return enumValue;
            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException err)
            {
                throw new VAOutOfMemoryException(err.Message, err);
            }
            catch (Exception)
            {
                //Enumに変換出来ない場合(IsChecked:nullの可能性有。)は、DependencyProperty.UnsetValueを返す。
                return DependencyProperty.UnsetValue;
            }
        }

        #endregion

    } // ViewModeConverter
}
