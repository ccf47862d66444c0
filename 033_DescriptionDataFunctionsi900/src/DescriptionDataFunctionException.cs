/*
 * Exception type this library throws for a bad log file setup and malformed string-argument data,
 * carrying the standard constructor set, including the protected serialization constructor that
 * [Serializable] exception types need.
 */
using System;
using System.Runtime.Serialization;

namespace DescriptionDataFunctions.i900
{
    [Serializable]
    public class DescriptionDataFunctionException : Exception
    {
        public DescriptionDataFunctionException()
        {
        }

        public DescriptionDataFunctionException(string message)
            : base(message)
        {
        }

        public DescriptionDataFunctionException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        protected DescriptionDataFunctionException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
