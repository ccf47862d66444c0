/*
 * Defines an exception type for plausibility failures, with constructors for no message, a
 * message, or a wrapped inner exception.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace Lanrovel.Safety.PlausibilityCheckBase
{
    [ExcludeFromCodeCoverage]
    [Serializable]
    public class PlausibilityException : Exception
    {
        public PlausibilityException()
        { }

        public PlausibilityException(string message) : base(message)
        { }

        public PlausibilityException(string message, Exception innerException) : base(message, innerException)
        { }

        /// <summary>
        /// Rebuilds the exception from serialized data, pairing with the Serializable attribute so
        /// instances can be deserialized.
        /// </summary>
        protected PlausibilityException(SerializationInfo info, StreamingContext context) : base(info, context)
        { }
    }
}
