// Stand-in for the host application: looks a string up in the add-on's resources, then in its resource assembly.
using System.Resources;

namespace Selnevel.VeinApp.FuncUnit.CommonEdit
{
    public class ResourceSelector
    {
        private readonly ResourceManager[] managers;

        public ResourceSelector(ResourceManager addOnResourceManager, ResourceManager resResourceManager)
        {
            managers = new[] { addOnResourceManager, resResourceManager };
        }

        internal string GetString(string key)
        {
            foreach (var manager in managers)
            {
                var value = manager == null ? null : manager.GetString(key);
                if (value != null)
                {
                    return value;
                }
            }
            return null;
        }
    }
}
