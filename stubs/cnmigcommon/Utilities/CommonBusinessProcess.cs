// Stand-in for the host application: the host's rules on files and names.
using System;
using System.IO;
using System.Linq;

namespace Selnevel.VeinApp.Common.Utilities
{
    public static class CommonBusinessProcess
    {
        private static readonly string[] supportedExtensions = { ".jpg", ".jpeg", ".png", ".bmp", ".tif", ".tiff", ".pdf", ".mov", ".mp4" };

        public static bool IsSupportFileEx(FileInfo fileInfo)
        {
            return fileInfo.Exists && supportedExtensions.Contains(fileInfo.Extension.ToLowerInvariant());
        }
    }
}
