/*
 * Two states for the event bar, with Visible as zero.
 */
namespace Selnevel.VeinApp.FuncUnit.Calendar.Main.Common.Constants
{
    public enum EventBarVisibility
    {
        Visible=0,
        Hide,
    }
}
