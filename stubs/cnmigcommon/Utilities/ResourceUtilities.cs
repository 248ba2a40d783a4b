// Stand-in for the host application: loads resource dictionaries and finds resources.
using System;
using System.Windows;

namespace Selnevel.VeinApp.Common.Utilities
{
    public static class ResourceUtilities
    {
        /// <summary>One dictionary that merges the dictionaries at the given URIs.</summary>
        public static ResourceDictionary GetResourceDictionary(Uri[] sources)
        {
            var dictionary = new ResourceDictionary();
            foreach (Uri source in sources)
            {
                dictionary.MergedDictionaries.Add(new ResourceDictionary { Source = source });
            }

            return dictionary;
        }

        public static void MergedResourceDictionary(ResourceDictionary target, ResourceDictionary dictionary)
        {
            target.MergedDictionaries.Add(dictionary);
        }

        public static void RemoveMergedResourceDictionary(ResourceDictionary target, ResourceDictionary dictionary)
        {
            target.MergedDictionaries.Remove(dictionary);
        }

        /// <summary>The application's resource of the key as a T, or null.</summary>
        public static T TryFindResource<T>(object key) where T : class
        {
            return Application.Current == null ? null : Application.Current.TryFindResource(key) as T;
        }

        /// <summary>The resource of the key as seen from the element, or null.</summary>
        public static T TryFindResource<T>(FrameworkElement element, object key) where T : class
        {
            return element == null ? TryFindResource<T>(key) : element.TryFindResource(key) as T;
        }
    }
}
