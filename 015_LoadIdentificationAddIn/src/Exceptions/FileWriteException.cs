/*
 * Declares a serializable exception type based on SystemException; the message and
 * message-with-inner constructors forward to the base class, letting a caller attach a causing
 * exception to its own message.
 */
using System;

namespace LoadIdentificationAddIn.Exceptions
{
    [Serializable]
    public class FileWriteException : SystemException
    {
        public FileWriteException()
        {

        }

        public FileWriteException(string message)
            : base(message)
        {

        }

        public FileWriteException(string message, Exception inner)
            : base(message, inner)
        {

        }

        protected FileWriteException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
        }
    }
}
