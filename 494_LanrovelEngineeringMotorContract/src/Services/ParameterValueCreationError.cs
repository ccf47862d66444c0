using System;

namespace Lanrovel.Engineering.Motor.Contracts.Services
{
    /// <summary>
    /// ParameterValueCreationError
    /// </summary>
    public class ParameterValueCreationError
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ParameterValueCreationError"/> class.
        /// </summary>
        /// <param name="reason">Type of error.</param>
        /// <param name="message">Error message</param>
        public ParameterValueCreationError(ParameterValueCreationFailedReason reason, string message)
        {
            // Both values are stored as given, with no null check on the message. The private
            // setters are only used here, so an error never changes after construction.
            this.Reason = reason;
            this.Message = message;
        }

        /// <summary>
        /// Type of error.
        /// </summary>
        public ParameterValueCreationFailedReason Reason { get; private set; }

        /// <summary>
        /// Error message
        /// </summary>
        public string Message { get; private set; }
    }
}
