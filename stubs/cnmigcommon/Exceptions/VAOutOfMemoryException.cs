// Stand-in for the host application: an exception of the host framework.
using System;

namespace Selnevel.VeinApp.Common.Exceptions
{
    public class VAOutOfMemoryException : VAException
    {
        public VAOutOfMemoryException()
        {
        }

        public VAOutOfMemoryException(string message)
            : base(message)
        {
        }

        public VAOutOfMemoryException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
