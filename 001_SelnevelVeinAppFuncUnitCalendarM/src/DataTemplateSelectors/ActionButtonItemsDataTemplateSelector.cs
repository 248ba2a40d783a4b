/*
 * Chooses an action button's template from the container's data context rather than from the item
 * itself. A VAItemBase that can have children gets the VAActionItemMenuButton template, and any
 * other VAItemBase gets VAActionItemButton. Null is returned when the container is not a
 * FrameworkElement, when its data context is not a VAItemBase, or when lookup fails with an
 * ordinary exception.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Selnevel.VeinApp.Common.CommonClasses;
using Selnevel.VeinApp.Common.Exceptions;
using Selnevel.VeinApp.Common.Utilities;

namespace Selnevel.VeinApp.FuncUnit.Calendar.Main.DataTemplateSelectors
{
    /// <summary>
    ///     アクションコンボボタンコントロールの ItemsTemplate を 
    ///     データタイプで選択するために使用します。
    /// </summary>
    public class ActionButtonItemsDataTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        ///     アイテムの ItemsTemplate を 
        ///     データタイプで選択します。
        /// </summary>
        /// <param name="item">選択するアイテムです。</param>
        /// <param name="container">アイテムが入っているコレクションのオーナーユーザコントロールです。</param>
        /// <returns>適用する DataTemplate を返します。</returns>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            try
            {
                var element = container as FrameworkElement;
                if (element == null)
                {
                    return null;
                }
                // The item argument is never read; only the container's DataContext decides the
                // template.
                var model = element.DataContext as VAItemBase;
                if (model == null)
                {
                    return null;
                }
                if (model.CanChildren)
                {
                    // The template is looked up from the element's resource scope by key, so the
                    // key must exist in a dictionary reachable from the container.
                    return ResourceUtilities.TryFindResource<DataTemplate>(element, "VAActionItemMenuButton");
                }

                return ResourceUtilities.TryFindResource<DataTemplate>(element, "VAActionItemButton");
            }
            //知っている例外はそのままスローします。
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException exception)
            {
                throw new VAOutOfMemoryException(exception.Message, exception);
            }
            catch (Exception)
            {
                // A null template leaves WPF to apply its default presentation for the item.
                return null;
            }
        }
    }
}
