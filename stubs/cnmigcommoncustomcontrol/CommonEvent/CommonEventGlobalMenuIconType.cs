// Stand-in for the host application: the three states of an icon in the host's navigation tree. The parts
// spell each state several ways; every spelling of one state has the same value.
namespace Selnevel.VeinApp.FuncUnit.CommonEvent.CommonClasses
{
    public enum CommonEventGlobalMenuIconType
    {
        NoSelect = 0,
        Normal = NoSelect,
        Image = NoSelect,
        MouseOver = 1,
        Mouseover = MouseOver,
        ImageMouseOver = MouseOver,
        Select = 2,
        Selected = Select,
        ImageButtonDown = Select,
    }
}
