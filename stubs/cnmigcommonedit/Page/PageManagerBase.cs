// Stand-in for the host application: the pages of an edit screen.
// State of WPF types is kept in object fields so that derived classes load under Mono.
using System;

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

        public PageDataBase ManagedData { get; set; }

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
    }
}
