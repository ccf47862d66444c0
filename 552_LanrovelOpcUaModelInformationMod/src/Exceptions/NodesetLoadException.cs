using System;

namespace Lanrovel.OpcUaModel.InformationModel.Exceptions
{
    /// <summary>
    ///  Exception that specifies, at least, that a nodeset wasn't loaded properly.
    /// </summary>
    public class NodesetLoadException: Exception
    {
        /// <summary>
        /// Developers can use this to categorize errors
        /// </summary>
        public string Code { get; }

        /// <summary>
        ///  Signals that a nodeset could not be loaded
        /// </summary>
        public NodesetLoadException() : base("Can't load UANodeSet.")
        {
        }

        /// <summary>
        ///  Signals that a nodeset could not be loaded, with an error code
        /// </summary>
        /// <param name="code"></param>
        /// <param name="message"></param>
        public NodesetLoadException(string code, string message) : base(message)
        {
            // Only this constructor sets Code; the others leave it null. The parameterless
            // constructor uses the message "Can't load UANodeSet."
            Code = code;
        }

        /// <param name="message"></param>
        public NodesetLoadException(string message) : base(message)
        {
        }

        /// <param name="message"></param>
        /// <param name="innerException"></param>
        public NodesetLoadException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
