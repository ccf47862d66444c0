using System;
using System.Runtime.Serialization;

namespace Lanrovel.OpcUaModel.InformationModel.Exceptions
{
    /// <summary>
    ///  Exception that specifies that an information model is invalid.
    /// </summary>
    [Serializable]
    public class InvalidInformationModelException : Exception
    {
        /// <summary>
        ///  Signals that the information model is invalid
        /// </summary>
        public InvalidInformationModelException() : base("Invalid information model.")
        {
        }

        /// <param name="message"></param>
        public InvalidInformationModelException(string message) : base(message)
        {
        }

        /// <param name="message"></param>
        /// <param name="inner"></param>
        public InvalidInformationModelException(string message, Exception inner) : base(message, inner)
        {
        }

        /// <param name="info"></param>
        /// <param name="context"></param>
        protected InvalidInformationModelException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
