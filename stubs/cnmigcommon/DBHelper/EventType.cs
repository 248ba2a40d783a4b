// Stand-in for the host application: the kind of change the host's database tells an add-on about.
namespace Selnevel.VeinApp.Helper.DBHelper
{
    public enum EventType
    {
        FileAdded,
        FileRemoved,
        FileUpdated,
        FileNumberChanged,
        ApplicationImportStart,
        ApplicationExported,
        ApplicationImported,
    }
}
