// Stand-in for the host application: opens text files.
using System.IO;
using System.Text;

namespace Selnevel.VeinApp.Common.Utilities
{
    public static class StreamUtilities
    {
        public static StreamReader GetStreamReader(string path, Encoding encoding)
        {
            return new StreamReader(path, encoding);
        }
    }
}
