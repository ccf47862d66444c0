using System;
using System.Runtime.Serialization;

namespace DrameTro
{
    /// <summary>
    /// Exception thrown if the package was not readable.
    /// </summary>
    [Serializable]
    public class PackageReadException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PackageReadException"/> class.
        /// </summary>
        public PackageReadException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PackageReadException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public PackageReadException(string message) : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PackageReadException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="innerException">The inner exception.</param>
        public PackageReadException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PackageReadException"/> class.
        /// </summary>
        /// <param name="info">The <see cref="SerializationInfo"/> that holds the serialized object data about the exception being thrown.</param>
        /// <param name="context">The <see cref="StreamingContext"/> that contains contextual information about the source or destination.</param>
        protected PackageReadException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
