namespace Lanrovel.Implementations.GciManager
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Exception thrown when GCI service fails.
    /// </summary>
    [Serializable]
    public class GciServiceFailedException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GciServiceFailedException"/> class
        /// </summary>
        public GciServiceFailedException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GciServiceFailedException"/> class
        /// </summary>
        public GciServiceFailedException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GciServiceFailedException"/> class
        /// </summary>
        public GciServiceFailedException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GciServiceFailedException"/> class
        /// </summary>
        protected GciServiceFailedException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
