// Stand-in for the host application: the theme a project or a page folder was made from.
namespace Selnevel.VeinApp.Helper.Template
{
    public class ThemeInfo
    {
        public string SubCategory { get; set; }

        public string DisableEdit { get; set; }

        /// <summary>The paper the project was made on.</summary>
        public string PaperSize { get; set; }
    }
}
