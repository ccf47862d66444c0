/*
 * Declares a serializable exception type derived from SystemException, offering empty, message and
 * message-with-inner constructors, the latter two forwarding their arguments to the base class so
 * an underlying cause is preserved.
 */
using System;

namespace LoadIdentificationAddIn.Exceptions
{
    [Serializable]
    public class ParamReadException : SystemException
    {
        public ParamReadException()
        {

        }

        public ParamReadException(string message)
            : base(message)
        {

        }

        public ParamReadException(string message, Exception inner)
            : base(message, inner)
        {

        }

        protected ParamReadException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
        }
    }
}
