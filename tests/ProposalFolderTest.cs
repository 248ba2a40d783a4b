using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Selnevel.VeinApp.AddOns.Tests
{
    /// <summary>
    /// A working folder for one test, and the proposal file a command line's -d option names.
    /// </summary>
    public abstract class ProposalFolderTest : IDisposable
    {
        protected readonly string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        /// <summary>A proposal file (UTF-8 with BOM) whose first line is the proposal folder.</summary>
        protected string ProposalFile(string firstLine)
        {
            var path = Path.Combine(folder, "proposal.txt");
            File.WriteAllText(path, firstLine + Environment.NewLine, new UTF8Encoding(true));
            return path;
        }

        /// <summary>The command line's options with -d naming the proposal file, or without -d for null.</summary>
        protected static Dictionary<string, string> Options(string proposalFile)
        {
            var options = new Dictionary<string, string>();
            if (proposalFile != null)
            {
                options["-d"] = proposalFile;
            }
            return options;
        }
    }
}
