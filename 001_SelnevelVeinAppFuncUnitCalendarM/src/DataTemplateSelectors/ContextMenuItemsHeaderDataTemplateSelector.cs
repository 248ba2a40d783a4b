/*
 * Chooses the header template of a calendar context menu entry by its view model.
 * CalendarContextMenuItemViewModel entries get the level template when their header type is Level
 * and the default template otherwise; plain FileMenuItemViewModel entries get the default
 * template, and anything else gets none. Templates are looked up by key with
 * ResourceUtilities.TryFindResource on the container element. A null return means no template is
 * selected for the item.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Selnevel.VeinApp.Common.CommonClasses;
using Selnevel.VeinApp.Common.Exceptions;
using Selnevel.VeinApp.Common.Utilities;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.ViewModel;

namespace Selnevel.VeinApp.FuncUnit.Calendar.Main.DataTemplateSelectors
{
    /// <summary>
    /// Template selector for context menu item
    /// </summary>
    public class ContextMenuItemsHeaderDataTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// Header type of a context menu item
        /// </summary>
        internal enum ContextMenuHeaderType
        {
            Text,
            Level
        }

        /// <summary>
        /// Select data template.
        /// </summary>
        /// <param name="item">Current target.</param>
        /// <param name="container">Current container.</param>
        /// <returns>DataTemplate</returns>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            try
            {
                FrameworkElement element = container as FrameworkElement;
                // The resource lookup needs a FrameworkElement, so other containers get no
                // template.
                if (element == null)
                {
                    return null;
                }
                
                CalendarContextMenuItemViewModel menuItem = item as CalendarContextMenuItemViewModel;
                if (menuItem == null)
                {
                    FileMenuItemViewModel fileMenuItem = item as FileMenuItemViewModel;  
                    if (fileMenuItem == null)
                    {
                        return null;
                    }

                    return ResourceUtilities.TryFindResource<DataTemplate>(element, "CalendarDefaultMenuItem");
                }

                var headerType = menuItem.ContextMenuItemHeaderType;
                // Only Level picks the level template; Text and any other value use the default.
                if (ContextMenuHeaderType.Level == headerType)
                {
                    return ResourceUtilities.TryFindResource<DataTemplate>(element, "CalendarLevelMenuItem");                   
                }
                else
                {
                    return ResourceUtilities.TryFindResource<DataTemplate>(element, "CalendarDefaultMenuItem");
                }  
            }
            catch (VAException)
            {
                throw;
            }
            // When an OutOfMemoryException occurs
            catch (OutOfMemoryException outOfMemoryExceptionObj)
            {
                throw new VAOutOfMemoryException(outOfMemoryExceptionObj.Message, outOfMemoryExceptionObj);
            }
            catch (Exception)
            {
                // VAException and out-of-memory propagate above; any other lookup failure yields
                // no template instead of escaping into WPF's template selection.
                return null;
            }
        }
    }
}
