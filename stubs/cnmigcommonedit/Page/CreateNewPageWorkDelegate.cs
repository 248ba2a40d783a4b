// Stand-in for the host application: the host's way of making page works from dropped photos.
using System.Collections.Generic;
using Selnevel.VeinApp.Helper.Template;

namespace Selnevel.VeinApp.FuncUnit.CommonEdit.Page
{
    public delegate uint CreateNewPageWorkDelegate(string cpxFilePath, string resultFolderPath, IList<string> imagePathList, string category, Situation situation, FlowType flowType, ref IList<string> workPageIdList);
}
