/*
 * Exception type for connection failures, with the standard constructors for an empty instance, a
 * message, a message with an inner exception, and serialization.
 */
using System;
using System.Runtime.Serialization;

namespace Lanrovel.Gui.DeviceInsertionControls.Online
{
    internal class ConnectionException : Exception
    {
        public ConnectionException()
        {
        }

        public ConnectionException(string message)
            : base(message)
        {
        }

        public ConnectionException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        protected ConnectionException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
