namespace Lanrovel.Engineering.Trend.Implementation.Strategies
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Provides definition for Strategy type of exception
    /// </summary>
    [Serializable]
    public class StrategyException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the StrategyException class. 
        /// </summary>
        public StrategyException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the StrategyException class with a specified error message.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        public StrategyException(string message) : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the StrategyException class with a specified error message and a reference to  the 
        /// inner exception that is the cause of this exception.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        /// <param name="exp">The inner exception.</param>
        public StrategyException(string message, Exception exp) : base(message, exp)
        {
        }

        /// <summary>
        /// Initializes a new instance of the StrategyException class with serialized data.
        /// </summary>
        /// <param name="serializationInfo">The SerializationInfo that holds the serialized object data.</param>
        /// <param name="context">The StreamingContext that contains contextual information about the source or destination.</param>
        protected StrategyException(SerializationInfo serializationInfo, StreamingContext context)
            : base(serializationInfo, context)
        {
        }
    }
}
