/*
 * Base exception for TPF reading failures. The reader throws it directly for invalid values and
 * wraps XML errors in it. The missing-element and missing-attribute exceptions derive from it, so
 * a single catch handles all of them.
 */
using System;
using System.Runtime.Serialization;

namespace Lanrovel.Implementations.TCI.TPF
{

    [Serializable]
    public class TCIException : Exception
    {
        public TCIException()
            : base()
        {
            // empty
        }

        public TCIException(string message)
            : base(message)
        {
            // empty
        }

        public TCIException(string message, Exception innerException)
            : base(message, innerException)
        {
            // empty
        }

        protected TCIException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // empty
        }
    }

}
