/*
 * Value converter for WPF bindings that negates a Boolean in both directions, so a bound flag can
 * drive a property with the opposite meaning.
 */
using System;
using System.Windows.Data;
using System.Globalization;
using System.Windows;

namespace Selnevel.VeinApp.FuncUnit.Calendar.Main.Event
{
    /// <summary>
    /// ブール値を反転する IValueConverter 実装です。
    /// </summary>
    [ValueConversion(typeof(Boolean), typeof(Boolean))]
    public class InvertConverter : IValueConverter
    {
        /// <summary>
        /// 値を変換するため、<see cref="T:System.Windows.Data.Binding"/>
        /// によって呼び出されます。
        /// </summary>
        /// <param name="value">ソース バインディングによって生成される値。</param>
        /// <param name="targetType">バインディング ターゲット プロパティの型。</param>
        /// <param name="parameter">使用するコンバーター パラメーター。</param>
        /// <param name="culture">コンバーターで使用するカルチャ。</param>
        /// <returns>
        /// 変換された値。バインディングで使われるメソッドが null を返した場合、null 値はバインディングに戻されるため、評価基準値が使われます。
        /// </returns>
        public Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            // The value is unboxed directly, so null throws NullReferenceException and a
            // non-Boolean value throws InvalidCastException. targetType, parameter and culture are
            // ignored.
            return !((Boolean)value);
        }

        /// <summary>
        /// 値を変換するため、<see cref="T:System.Windows.Data.Binding"/>
        /// によって呼び出されます。
        /// </summary>
        /// <param name="value">ソース バインディングによって生成される値。</param>
        /// <param name="targetType">バインディング ターゲット プロパティの型。</param>
        /// <param name="parameter">使用するコンバーター パラメーター。</param>
        /// <param name="culture">コンバーターで使用するカルチャ。</param>
        /// <returns>
        /// 変換された値。バインディングで使われるメソッドが null を返した場合、null 値はバインディングに戻されるため、評価基準値が使われます。
        /// </returns>
        public System.Object ConvertBack(System.Object value, System.Type targetType, System.Object parameter, System.Globalization.CultureInfo culture)
        {
            // Negation is its own inverse, so ConvertBack reuses Convert: true becomes false on
            // the way in and back to true on the way out.
            return Convert(value, targetType, parameter, culture);
        }
    }
}
