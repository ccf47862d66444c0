using System;
using System.Runtime.Serialization;

namespace Lanrovel.Implementations.Packages.Model
{
    /// <summary>
    /// The exception that is thrown in case of general error while reading the package
    /// </summary>
    /// <seealso cref="System.Exception" />
    [Serializable]
    public class PackageReadException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PackageReadException"/> class.
        /// </summary>
        public PackageReadException() { }

        /// <summary>
        /// Initializes a new instance of the <see cref="PackageReadException"/> class.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        public PackageReadException(string message) : base(message) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="PackageReadException" /> class with a specified error message and a reference to the inner exception that is the
        /// cause of this exception.
        /// </summary>
        /// <param name="message">The error message that explains the reason for the exception.</param>
        /// <param name="innerException">
        /// The exception that is the cause of the current exception, or a null reference(Nothing in
        /// Visual Basic) if no inner exception is specified.
        /// </param>
        public PackageReadException(string message, Exception innerException) : base(message, innerException) { }

        /// <summary>
        /// This initializes a protected exception for serialization.
        /// </summary>
        /// <param name="info">The SerializationInfo.</param>
        /// <param name="context">The StreamingContext.</param>
        protected PackageReadException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
