// Stand-in for the host application: file helpers.
using System.IO;

namespace Selnevel.VeinApp.Common.Utilities
{
    public static class FileUtility
    {
        public static void DeleteFile(string path)
        {
            File.Delete(path);
        }
    }
}
