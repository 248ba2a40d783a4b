// Stand-in for the host application: the saved data of a project (XML-serialized).
using System;
using System.Collections.Generic;
using Selnevel.VeinApp.FuncUnit.CommonEdit.Page;

namespace Selnevel.VeinApp.FuncUnit.CommonEdit
{
    [Serializable]
    public class ProjectSaveData
    {
        public List<string> MaterialImage { get; set; }

        public PageDataBase PageData { get; set; }

        public List<PageObjectData> PictureSlotData { get; set; }

        public List<PageObjectData> RectangleTextBoxData { get; set; }

        public List<PageObjectData> ArcTextBoxData { get; set; }

        public void SetMaterialImage(IList<string> materialImage)
        {
            MaterialImage = new List<string>(materialImage);
        }
    }
}
