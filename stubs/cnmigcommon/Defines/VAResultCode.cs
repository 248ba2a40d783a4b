// Stand-in for the host application: result codes that carry the module and the result.
namespace Selnevel.VeinApp.Common.Defines
{
    public static class VAResultCode
    {
        private const uint ErrorBit = 0x80000000;

        public enum Module : uint
        {
            AddOn = 1,
            FlowManager = 2,
        }

        public enum Result : uint
        {
            Success = 0,
            AddOnParamError = 1,
            AddOnNotInitialized = 2,
            AddOnInstanceError = 3,
            NullArgument = 0x101,
            InvalidConditon = 0x102,
            IllegalPostState = 0x103,
            InvalidArgument = 0x104,
            OutOfMemoryError = 0x105,
        }

        public static uint Success(Module module)
        {
            return Success(module, Result.Success);
        }

        public static uint Success(Module module, Result result)
        {
            return ((uint)module << 16) | (uint)result;
        }

        public static uint Error(Module module, Result result)
        {
            return ErrorBit | ((uint)module << 16) | (uint)result;
        }

        public static bool IsSuccess(uint code)
        {
            return (code & ErrorBit) == 0;
        }
    }
}
