// Stand-in for the host application: where the host keeps its files, and its settings.
using System;
using System.IO;

namespace Selnevel.VeinApp.Common.CommonClasses
{
    public static class ApplicationEnvironment
    {
        public enum FolderType
        {
            AddOnFolder,
        }

        public static string ApplicationName
        {
            get { return "VeinApp"; }
        }

        public static int BackGroundSelectAllCount
        {
            get { return 1000; }
        }

        public static string GetLocalApplicationDataPath(FolderType folderType, string unitName)
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), ApplicationName, folderType.ToString(), unitName);
        }
    }
}
