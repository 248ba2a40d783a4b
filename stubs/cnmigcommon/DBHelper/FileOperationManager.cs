// Stand-in for the host application: renames and deletes files on disk and in the library database.
using System.Collections.Generic;
using System.IO;
using System.Windows;

namespace Selnevel.VeinApp.Helper.DBHelper
{
    public static class FileOperationManager
    {
        public static FileOperationResult RenameOperation(IList<string> targetPathList, string newFileName, Window owner, out IList<string> renamedPathList)
        {
            renamedPathList = new List<string>();
            try
            {
                for (int i = 0; i < targetPathList.Count; i++)
                {
                    string path = targetPathList[i];
                    string name = Path.GetFileNameWithoutExtension(newFileName) + (i > 0 ? " (" + i + ")" : string.Empty) + Path.GetExtension(path);
                    string newPath = Path.Combine(Path.GetDirectoryName(path), name);
                    File.Move(path, newPath);
                    var fileObject = CasperHelper.GetFileObject(path);
                    if (fileObject != null)
                    {
                        fileObject.FileName = name;
                    }
                    renamedPathList.Add(newPath);
                }
            }
            catch (IOException)
            {
                return FileOperationResult.Failed;
            }
            return FileOperationResult.OK;
        }

        public static FileOperationResult DeleteOperation(IList<string> targetPathList, Window owner)
        {
            try
            {
                foreach (var path in targetPathList)
                {
                    File.Delete(path);
                    CasperHelper.RemoveFile(path);
                }
            }
            catch (IOException)
            {
                return FileOperationResult.Failed;
            }
            return FileOperationResult.OK;
        }
    }
}
