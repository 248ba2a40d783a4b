/*
 * Defines an exception for a null DataContext in the Calendar.Main.Common namespace; its four
 * constructors pass the message, inner exception or serialization data on to System.Exception and
 * add no state of their own.
 */
using System;
namespace Selnevel.VeinApp.FuncUnit.Calendar.Main.Common
{
    /// <summary>
    /// DataContext が null の場合の例外クラス
    /// </summary>
    [System.Serializable]
    public class DataContextNullException : System.Exception
    {
        public DataContextNullException()
        { }

        public DataContextNullException(string message)
            : base(message)
        { }

        /// <summary>
        /// Rebuilds an instance from serialized data, the counterpart of the [Serializable]
        /// attribute.
        /// </summary>
        protected DataContextNullException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        { }

        public DataContextNullException(string message, Exception innerException)
            : base(message, innerException)
        { }
    }
}
