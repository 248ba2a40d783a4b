// Stand-in for the host application: image helpers. The date of a photo is its file's last write time.
using System;
using System.IO;

namespace Selnevel.VeinApp.Common.VAImages
{
    public static class VAImageHelper
    {
        public static DateTime GetImageDate(string path)
        {
            return File.GetLastWriteTime(path);
        }
    }
}
