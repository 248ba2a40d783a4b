// Stand-in for the host application: an exception of the host framework.
using System;

namespace Selnevel.VeinApp.Common.Exceptions
{
    public class VAApplicationFileException : VAException
    {
        public VAApplicationFileException()
        {
        }

        public VAApplicationFileException(string message)
            : base(message)
        {
        }

        public VAApplicationFileException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
