// Stand-in for the host application: the host's rules on files and names.
using System;
using System.IO;
using System.Linq;
using Selnevel.VeinApp.Common.Defines;

namespace Selnevel.VeinApp.Common.Utilities
{
    public static class CommonBusinessProcess
    {
        private static readonly string[] supportedExtensions = { ".jpg", ".jpeg", ".png", ".bmp", ".tif", ".tiff", ".pdf", ".mov", ".mp4" };

        public static bool IsSupportFileEx(FileInfo fileInfo)
        {
            return fileInfo.Exists && supportedExtensions.Contains(fileInfo.Extension.ToLowerInvariant());
        }

        /// <summary>A name (event, folder) must hold more than white space and no character a file name may not
        /// hold; an empty name is invalid, a name of white space alone has its own code.</summary>
        public static uint ValidateAddOnCommonName(string name)
        {
            if (!string.IsNullOrEmpty(name) && string.IsNullOrWhiteSpace(name))
            {
                return VAResultCode.Error(VAResultCode.Module.Common, VAResultCode.Result.VA_CALENDAR_EVENT_NAME_INCLUDE_ONLY_WITESPACE);
            }

            return ValidateFileName(name);
        }

        public static string TrimAddOnCommonName(string name)
        {
            return name == null ? null : name.Trim();
        }

        /// <summary>A file name must not be empty nor hold a character that file names may not hold.</summary>
        public static uint ValidateFileName(string name)
        {
            if (string.IsNullOrWhiteSpace(name) || name.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
            {
                return VAResultCode.Error(VAResultCode.Module.Common, VAResultCode.Result.InvalidParam);
            }

            return VAResultCode.Success(VAResultCode.Module.Common);
        }

        /// <summary>Drops leading and trailing white space and trailing dots, which Windows drops from file names.</summary>
        public static string TrimFileName(string name)
        {
            return name == null ? null : name.Trim().TrimEnd('.');
        }
    }
}
