// Stand-in for the host application: an exception of the host framework.
using System;

namespace Selnevel.VeinApp.Common.Exceptions
{
    public class VAUnknownException : VAException
    {
        public VAUnknownException()
        {
        }

        public VAUnknownException(string message)
            : base(message)
        {
        }

        public VAUnknownException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
