/*
 * Declares a serializable exception type derived from SystemException, with empty, message and
 * message-with-inner constructors, the last two forwarding to the base class so the causing
 * exception travels along with the message.
 */
using System;

namespace LoadIdentificationAddIn.Exceptions
{
    [Serializable]
    public class StageFailureException : SystemException
    {
        public StageFailureException()
        {

        }

        public StageFailureException(string message)
            : base(message)
        {

        }

        public StageFailureException(string message, Exception inner)
            : base(message, inner)
        {

        }

        protected StageFailureException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
        }
    }
}
