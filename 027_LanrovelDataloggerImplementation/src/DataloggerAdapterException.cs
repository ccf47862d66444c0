/*
 * A serializable exception type that adds nothing to Exception, so callers can throw and catch it
 * separately from other errors.
 */
#region using

using System;
using System.Runtime.Serialization;

#endregion

namespace Lanrovel.Datalogger.Implementations.Adapters
{
    [Serializable]
    public class DataloggerAdapterException : Exception
    {
        public DataloggerAdapterException()
        {
        }

        /// <summary>
        /// Keeps the causing exception as InnerException, so its details survive the rethrow.
        /// </summary>
        public DataloggerAdapterException(string message, Exception ex) : base(message, ex)
        {
        }

        public DataloggerAdapterException(string message) : base(message)
        {
        }

        /// <summary>
        /// Lets serialization rebuild the exception, which the [Serializable] attribute relies on.
        /// </summary>
        protected DataloggerAdapterException(SerializationInfo serializationInfo,
            StreamingContext context)
            : base(serializationInfo, context)
        {
        }
    }
}
