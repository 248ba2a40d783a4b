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
            None = 0x100,
            Common = 0x101,
            CALENDAR_MAIN = 0x102,
            FmSCALENDAR = 0x103,
            FuncApp_Common = 0x20,
            FormEdit = 0x21,
        }

        public enum Result : uint
        {
            Success = 0,
            AddOnParamError = 1,
            AddOnNotInitialized = 2,
            AddOnInstanceError = 3,
            InvalidParam = 0x100,
            BadParameter = 0x101,
            InvalidXml = 0x102,
            OutOfMemory = 0x103,
            DiskFull = 0x104,
            ApplicationFileError = 0x105,
            CLND_MAIN_RESULT_OUTPARAM_MISSING = 0x106,
            CLND_MAIN_RESULT_OUTPARAM_INVALID = 0x107,
            NullArgument = 0x110,
            InvalidConditon = 0x111,
            IllegalPostState = 0x112,
            InvalidArgument = 0x113,
            OutOfMemoryError = 0x114,
            OK = 0x201,
            FailedFile = 0x202,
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

        private const uint ShutdownBit = 0x40000000;

        public static uint Shutdown(Module module, Result result)
        {
            return ShutdownBit | Error(module, result);
        }

        public static bool IsShutdown(uint code)
        {
            return (code & ShutdownBit) != 0;
        }

        public static Result GetResult(uint code)
        {
            return (Result)(code & 0xFFFF);
        }
    }
}
