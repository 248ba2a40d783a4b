// Stand-in for the host application: finds controls by name, by position and by item.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Selnevel.VeinApp.Common.Utilities
{
    public static class ControlUtilities
    {
        public static T FindChildFrameworkElement<T>(DependencyObject parent) where T : FrameworkElement
        {
            return FindChildFrameworkElement<T>(parent, null);
        }

        /// <summary>The first descendant of type T with the given name (any name when null), or null.</summary>
        public static T FindChildFrameworkElement<T>(DependencyObject parent, string name) where T : FrameworkElement
        {
            if (parent == null)
            {
                return null;
            }

            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);
                var element = child as T;
                if (element != null && (name == null || element.Name == name))
                {
                    return element;
                }

                element = FindChildFrameworkElement<T>(child, name);
                if (element != null)
                {
                    return element;
                }
            }

            return null;
        }

        /// <summary>The framework element under the point (relative to the root), or null.</summary>
        public static FrameworkElement GetFrameworkElementFromPoint(UIElement root, Point point)
        {
            DependencyObject hit = root.InputHitTest(point) as DependencyObject;
            while (hit != null && !(hit is FrameworkElement))
            {
                hit = VisualTreeHelper.GetParent(hit);
            }

            return hit as FrameworkElement;
        }

        public static DependencyObject ContainersFromItem(ItemsControl itemsControl, object item)
        {
            return itemsControl.ItemContainerGenerator.ContainerFromItem(item);
        }
    }
}
