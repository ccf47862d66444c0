using System;

namespace Lanrovel.OpcUaModel.InformationModel.Exceptions
{


    /// <summary>
    /// Exception thrown if failed to import a model.
    /// </summary>
    public class FailedToImportInformationModelException : Exception
    {
        /// <summary>
        /// Developers can use this to categorize errors
        /// </summary>
        public string Code { get; }

        /// <summary>
        /// Default exception
        /// </summary>
        public FailedToImportInformationModelException(): base("Missing required models.")
        {
        }

        /// <summary>
        /// Exception with an error code and a message.
        /// </summary>
        /// <param name="code"></param>
        /// <param name="message"></param>
        public FailedToImportInformationModelException(string code, string message): base(message)
        {
            // Only this constructor sets Code, and every other constructor leaves it null, so
            // callers that categorize by Code must handle null. The parameterless constructor
            // supplies the message "Missing required models."
            Code = code;
        }

        /// <summary>
        /// Exception with a message.
        /// </summary>
        /// <param name="message"></param>
        public FailedToImportInformationModelException(string message) : base(message)
        { 
        }

        /// <summary>
        /// Exception with a message and an inner exception.
        /// </summary>
        /// <param name="message"></param>
        /// <param name="innerException"></param>
        public FailedToImportInformationModelException(string message, Exception innerException) : base(message, innerException)
        {
        }

        
    }


}
