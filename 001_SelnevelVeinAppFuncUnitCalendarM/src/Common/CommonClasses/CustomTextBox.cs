/*
 * Text box subclass that registers class-level preview mouse-down and key-down handlers, which
 * mark the event unhandled so later handlers still receive it as unhandled.
 */
namespace Selnevel.VeinApp.FuncUnit.Calendar.Main.Common.CommonClasses
{
    using System;
    using System.Windows;
    using System.Windows.Input;
    using Selnevel.VeinApp.Common.Exceptions;
    using Selnevel.VeinApp.Common.TextFormattingControl;

    /// <summary>
    /// カルテ入力欄TextBoxのカスタムクラス
    /// </summary>
    internal class CustomTextBox : TextFormattingTextBox
    {
        #region コンストラクタ

        /// <summary>
        /// 初期化子 
        /// </summary>
        static CustomTextBox()
        {
            try
            {
                // The final true registers the handlers for events already marked handled too, so
                // they run even after an earlier handler set Handled; setting Handled back to
                // false reopens the event for handlers further along the route.
                EventManager.RegisterClassHandler(typeof(CustomTextBox), PreviewMouseDownEvent, new MouseButtonEventHandler(OnRegisterPreviewMouseDown), true);
                EventManager.RegisterClassHandler(typeof(CustomTextBox), PreviewKeyDownEvent, new KeyEventHandler(OnRegisterPreviewKeyDown), true);
            }
            catch (VAException)
            {
                // Each catch rethrows unchanged, so a registration failure escapes the static
                // constructor as a TypeInitializationException on first use of the type.
                throw;
            }
            catch (OutOfMemoryException)
            {
                throw;
            }
            catch (Exception)
            {
                throw;
            }
        }
        #endregion コンストラクタ

        /// <summary>
        /// OnPreviewMouseDownイベントのハンドル
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">MouseButtonEventArgs</param>
        protected static void OnRegisterPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            var textBox = sender as CustomTextBox;
            // Events raised for other senders are left as they are.
            if (textBox == null)
            {
                return;
            }

            e.Handled = false;
        }

        /// <summary>
        /// OnRegisterPreviewKeyDownイベントのハンドル
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">KeyEventArgs</param>
        protected static void OnRegisterPreviewKeyDown(object sender, KeyEventArgs e)
        {
            var textBox = sender as CustomTextBox;
            if (textBox == null)
            {
                return;
            }

            e.Handled = false;
        }
    }
}
