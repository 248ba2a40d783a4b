// Stand-in for the host application: searches of the visual tree.
using System.Windows;
using System.Windows.Media;

namespace Selnevel.VeinApp.Common.Utilities
{
    public static class ElementTreeUtilities
    {
        /// <summary>The nearest ancestor of type T (the element itself excluded), or null.</summary>
        public static T FindAncestor<T>(DependencyObject element) where T : DependencyObject
        {
            DependencyObject current = element == null ? null : GetParent(element);
            while (current != null && !(current is T))
            {
                current = GetParent(current);
            }

            return current as T;
        }

        /// <summary>The first descendant of type T, depth first, or null.</summary>
        public static T FindVisualChild<T>(DependencyObject element) where T : DependencyObject
        {
            if (element == null)
            {
                return null;
            }

            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(element); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(element, i);
                T result = child as T ?? FindVisualChild<T>(child);
                if (result != null)
                {
                    return result;
                }
            }

            return null;
        }

        /// <summary>The element of type T under the point (relative to the root), or its nearest such ancestor.</summary>
        public static T GetElementFromPosition<T>(UIElement root, Point point) where T : DependencyObject
        {
            DependencyObject hit = root.InputHitTest(point) as DependencyObject;
            return hit as T ?? FindAncestor<T>(hit);
        }

        private static DependencyObject GetParent(DependencyObject element)
        {
            return element is Visual || element is System.Windows.Media.Media3D.Visual3D
                ? VisualTreeHelper.GetParent(element)
                : LogicalTreeHelper.GetParent(element);
        }
    }
}
