/*
 * Exception type whose constructors only pass a message, an inner exception or serialized state on
 * to System.Exception.
 */
using System;

namespace Lanrovel.Engineering.DataLogger.Contracts.Model.Application
{
    [Serializable()]
    public class DataLoggerException : System.Exception
    {
        public DataLoggerException() : base() { }
        public DataLoggerException(string message, Exception ex) : base (message, ex) { }
        public DataLoggerException(string message) : base(message) { }
        /// <summary>
        /// Runtime serialization calls this to rebuild the exception from stored data.
        /// </summary>
        protected DataLoggerException(System.Runtime.Serialization.SerializationInfo serializationInfo, System.Runtime.Serialization.StreamingContext context) : base(serializationInfo, context) { }
    }
}
