/*
 * Exception type this library throws for trend data errors, such as reading the line position with
 * no cursor channel set, with the standard constructors including serialization support.
 */
using System;
using System.Runtime.Serialization;

namespace Lanrovel.Engineering.Trend
{
    [Serializable]
    public class DataloggerException : Exception
    {
        public DataloggerException() : base()
        {
        }

        public DataloggerException(string message, Exception ex)
            : base(message, ex)
        {
        }

        public DataloggerException(string message)
            : base(message)
        {
        }

        protected DataloggerException(SerializationInfo serializationInfo, StreamingContext context) :
            base(serializationInfo, context)
        {
        }
    }
}
