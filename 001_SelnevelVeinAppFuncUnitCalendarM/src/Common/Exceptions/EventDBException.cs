using System;
using Selnevel.VeinApp.Common.Defines;
using Selnevel.VeinApp.Common.Utilities;

namespace Selnevel.VeinApp.FuncUnit.Calendar.Main.Common.Exceptions
{
    /// <summary>
    /// イベントDBに対する例外のハンドルクラス
    /// </summary>
    [System.Serializable]
    public class EventDBException : System.Exception
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public EventDBException()
        { }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="message">message</param>
        public EventDBException(string message)
            : base(message)
        { }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="info">SerializationInfo</param>
        /// <param name="context">StreamingContext</param>
        protected EventDBException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        { }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="message">message</param>
        /// <param name="innerException">innerException</param>
        public EventDBException(string message, Exception innerException)
            : base(message, innerException)
        { }
    }
}
