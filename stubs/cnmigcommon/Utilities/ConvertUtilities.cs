// Stand-in for the host application: number conversion helpers.
namespace Selnevel.VeinApp.Common.Utilities
{
    public static class ConvertUtilities
    {
        public static int ToInt32(string value)
        {
            return ToInt32(value, int.MinValue);
        }

        public static int ToInt32(string value, int defaultValue)
        {
            int result;
            return int.TryParse(value, out result) ? result : defaultValue;
        }
    }
}
