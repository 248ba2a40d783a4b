// Stand-in for the host application: an exception of the host framework.
using System;

namespace Selnevel.VeinApp.Common.Exceptions
{
    public class VADiskFullException : VAException
    {
        public VADiskFullException()
        {
        }

        public VADiskFullException(string message)
            : base(message)
        {
        }

        public VADiskFullException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
