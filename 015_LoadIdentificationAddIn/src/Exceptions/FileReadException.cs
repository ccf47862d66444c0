/*
 * Declares a serializable exception type derived from SystemException, whose message and
 * message-with-inner constructors pass their arguments to the base class so callers can wrap an
 * underlying failure with context.
 */
using System;

namespace LoadIdentificationAddIn.Exceptions
{
    [Serializable]
    public class FileReadException : SystemException
    {
        public FileReadException()
        {

        }

        public FileReadException(string message)
            : base(message)
        {

        }

        public FileReadException(string message, Exception inner)
            : base(message, inner)
        {

        }

        protected FileReadException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
        }

    }
}
