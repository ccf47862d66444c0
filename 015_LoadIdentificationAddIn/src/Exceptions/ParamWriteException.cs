/*
 * Declares a serializable exception type based on SystemException; its message and
 * message-with-inner constructors hand their arguments to the base class, so a caller can keep the
 * originating exception as inner.
 */
using System;

namespace LoadIdentificationAddIn.Exceptions
{
    [Serializable]
    public class ParamWriteException : SystemException
    {
        public ParamWriteException()
        {

        }

        public ParamWriteException(string message)
            : base(message)
        {

        }

        public ParamWriteException(string message, Exception inner)
            : base(message, inner)
        {

        }

        protected ParamWriteException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
        }
    }
}
