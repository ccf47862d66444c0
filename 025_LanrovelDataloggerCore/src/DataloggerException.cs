/*
 * Exception type for failures in the datalogger core, for example reading the line scale position
 * with no cursor channel. Its constructors pass the message, inner exception and serialization
 * data straight to Exception.
 */
using System;
using System.Runtime.Serialization;
using System.Diagnostics.CodeAnalysis;

namespace Lanrovel.Datalogger.Core
{
    [Serializable]
    public class DataloggerException : Exception
    {
        public DataloggerException()
        {
        }

        public DataloggerException(string message, Exception ex)
        :base(message, ex)
        {
        }

        public DataloggerException(string message)
        :base(message)
        {
        }

        [SuppressMessage("Microsoft.Usage", "CA2236:CallBaseClassMethodsOnISerializableTypes", Justification = "Generated code")]
        protected DataloggerException(SerializationInfo serializationInfo, StreamingContext context)
        :base(serializationInfo, context)
        {
        }
    }
}
