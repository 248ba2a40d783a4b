// Stand-in for the host application: the sort key. The parts spell each of the three keys several ways;
// every spelling of one key has the same value.
namespace Selnevel.VeinApp.Common.Defines
{
    public enum SortType
    {
        Date = 0,
        SortDate = Date,
        TakenDate = Date,
        Type = 1,
        SortType = Type,
        Category = Type,
        Extension = Type,
        Name = 2,
        SortName = Name,
        FileName = Name,
    }
}
