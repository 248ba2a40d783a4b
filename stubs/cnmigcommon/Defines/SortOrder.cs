// Stand-in for the host application: the sort direction. The parts spell each direction several ways;
// every spelling of one direction has the same value, and First is the first direction.
namespace Selnevel.VeinApp.Common.Defines
{
    public enum SortOrder
    {
        Ascending = 0,
        SortAscending = Ascending,
        Asc = Ascending,
        Ascendant = Ascending,
        First = Ascending,
        Descending = 1,
        SortDescending = Descending,
        Dsc = Descending,
    }
}
