// Stand-in for the host application: the pages of an edit screen.
// State of WPF types is kept in object fields so that derived classes load under Mono.
using System;
using System.Collections.Generic;

namespace Selnevel.VeinApp.FuncUnit.CommonEdit.Page
{
    public class PageManagerBase
    {
        private object currentPage;

        public PageView CurrentPage
        {
            get { return (PageView)currentPage; }
            set { currentPage = value; }
        }

        public PageDataBase ManagedData { get; set; } = new PageDataBase();

        public DataManagerBase DataManager { get; private set; }

        public string DefaultLayoutPath { get; set; }

        public WorkManager WorkManager { get; private set; }

        public Func<WorkManager> CreateWorkManager { get; set; }

        public virtual bool Initialize(DataManagerBase parent, string addOnPath)
        {
            DataManager = parent;
            if (CreateWorkManager != null)
            {
                WorkManager = CreateWorkManager();
            }
            return true;
        }

        private string resultFolderPath;

        /// <summary>
        /// The folder of the page works: the project's folder unless the host sets another.
        /// </summary>
        public string ResultFolderPath
        {
            get { return resultFolderPath ?? (DataManager == null ? null : DataManager.ProjectSavePath); }
            set { resultFolderPath = value; }
        }

        public string SelectCategory { get; set; }

        public CreateNewPageWorkDelegate CreateNewPageWorkMethod { get; set; }

        public virtual IList<string> SortPageId(IList<string> pageIdList)
        {
            return pageIdList;
        }

        /// <summary>
        /// Lays the current page out anew from the given template.
        /// </summary>
        public virtual void ChangePageLayout(string layoutPath, int undoNumber, IList<string> imagePathList)
        {
            DefaultLayoutPath = layoutPath;
            foreach (var detail in ManagedData.DetailData)
            {
                WorkManager.DeletePageWork(detail.PageId);
            }
            ManagedData.DetailData.Clear();
        }

        public void RedrawPageThumbnail(string pageId)
        {
        }
    }
}
