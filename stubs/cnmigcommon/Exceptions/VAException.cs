// Stand-in for the host application: an exception of the host framework.
using System;

namespace Selnevel.VeinApp.Common.Exceptions
{
    public class VAException : Exception
    {
        public VAException()
        {
        }

        public VAException(string message)
            : base(message)
        {
        }

        public VAException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
