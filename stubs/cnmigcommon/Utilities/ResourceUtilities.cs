// Stand-in for the host application: looks a resource up in the running application's resources.
using System.Windows;

namespace Selnevel.VeinApp.Common.Utilities
{
    public static class ResourceUtilities
    {
        public static T TryFindResource<T>(string key) where T : class
        {
            return Application.Current == null ? null : Application.Current.TryFindResource(key) as T;
        }
    }
}
