/*
 * Five calendar views, numbered from zero with the group view first.
 */
namespace Selnevel.VeinApp.FuncUnit.Calendar.Main.Common.Constants
{
    public enum ViewType
    {
        CalendarGroupView=0,
        CalendarExpandView,
        EventView,
        DetailView,
        EventGroupView
    }
}
