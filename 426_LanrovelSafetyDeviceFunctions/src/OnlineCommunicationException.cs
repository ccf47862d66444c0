using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Runtime.Serialization;

namespace Lanrovel.Safety.DeviceFunctions
{
    /// <summary>
    /// OnlineCommunicationException.
    /// </summary>
    [Serializable]
    [ExcludeFromCodeCoverage]
    public class OnlineCommunicationException : Exception
    {
        /// <summary>
        /// All fields are readonly and set only by constructors. Value is set only by the overloads
        /// that take it; every other overload leaves it at 0.
        /// </summary>
        private readonly OnlineExceptionType exceptionType;
        private readonly int code;
        private readonly int subCode;
        private readonly uint value;

        /// <summary>
        /// Gets the exception type.
        /// </summary>
        /// <value>The exception type.</value>
        public OnlineExceptionType ExceptionType
        {
            get { return exceptionType; }
        }

        /// <summary>
        /// Gets the code.
        /// </summary>
        /// <value>The code.</value>
        public int Code
        {
            get { return code; }
        }

        /// <summary>
        /// Gets the sub code.
        /// </summary>
        /// <value>The sub code.</value>
        public int SubCode
        {
            get { return subCode; }
        }

        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <value>The value.</value>
        public uint Value
        {
            get { return value; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OnlineCommunicationException"/> class.
        /// </summary>
        /// <param name="exceptionType">Type of the exception.</param>
        public OnlineCommunicationException(OnlineExceptionType exceptionType)
        {
            this.exceptionType = exceptionType;
            // Code and sub code are zero when the failure has no device error code.
            this.code = 0;
            this.subCode = 0;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OnlineCommunicationException"/> class.
        /// </summary>
        /// <param name="exceptionType">Type of the exception.</param>
        /// <param name="errorMessage">The error message.</param>
        public OnlineCommunicationException(OnlineExceptionType exceptionType, string errorMessage) : base(errorMessage)
        {
            // The message goes to the base Exception, and the codes stay at zero.
            this.exceptionType = exceptionType;
            this.code = 0;
            this.subCode = 0;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OnlineCommunicationException"/> class.
        /// </summary>
        /// <param name="exceptionType">Type of the exception.</param>
        /// <param name="code">The code.</param>
        /// <param name="subCode">The sub code.</param>
        public OnlineCommunicationException(OnlineExceptionType exceptionType, int code, int subCode)
        {
            this.exceptionType = exceptionType;
            this.code = code;
            this.subCode = subCode;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OnlineCommunicationException"/> class.
        /// </summary>
        /// <param name="exceptionType">Type of the exception.</param>
        /// <param name="code">The code.</param>
        /// <param name="subCode">The sub code.</param>
        /// <param name="value">The value.</param>
        public OnlineCommunicationException(OnlineExceptionType exceptionType, int code, int subCode, uint value)
        {
            this.exceptionType = exceptionType;
            this.code = code;
            this.subCode = subCode;
            this.value = value;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OnlineCommunicationException"/> class.
        /// </summary>
        /// <param name="exceptionType">Type of the exception.</param>
        /// <param name="code">The code.</param>
        /// <param name="subCode">The sub code.</param>
        /// <param name="errorMessage">The error message.</param>
        public OnlineCommunicationException(OnlineExceptionType exceptionType, int code, int subCode, string errorMessage)
            : base(errorMessage)
        {
            this.exceptionType = exceptionType;
            this.code = code;
            this.subCode = subCode;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OnlineCommunicationException"/> class.
        /// </summary>
        /// <param name="exceptionType">Type of the exception.</param>
        /// <param name="code">The code.</param>
        /// <param name="subCode">The sub code.</param>
        /// <param name="value">The value.</param>
        /// <param name="errorMessage">The error message.</param>
        public OnlineCommunicationException(OnlineExceptionType exceptionType, int code, int subCode, uint value, string errorMessage)
            : base(errorMessage)
        {
            this.exceptionType = exceptionType;
            this.code = code;
            this.subCode = subCode;
            this.value = value;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OnlineCommunicationException"/> class.
        /// </summary>
        /// <param name="exceptionType">Type of the exception.</param>
        /// <param name="code">The code.</param>
        /// <param name="subCode">The sub code.</param>
        /// <param name="errorMessage">The error message.</param>
        /// <param name="innerException">The inner exception.</param>
        public OnlineCommunicationException(OnlineExceptionType exceptionType, int code, int subCode, string errorMessage, Exception innerException) : base(errorMessage, innerException)
        {
            // This is the only coded overload that keeps an inner exception. Value stays 0 here.
            this.exceptionType = exceptionType;
            this.code = code;
            this.subCode = subCode;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OnlineCommunicationException"/> class.
        /// </summary>
        /// <param name="info">The <see cref="SerializationInfo"/> that holds the serialized object data about the exception being thrown.</param>
        /// <param name="context">The <see cref="StreamingContext"/> that contains contextual information about the source or destination.</param>
        protected OnlineCommunicationException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OnlineCommunicationException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="ex">The ex.</param>
        public OnlineCommunicationException(string message, Exception ex): base(message, ex)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OnlineCommunicationException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public OnlineCommunicationException(string message) : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OnlineCommunicationException"/> class.
        /// </summary>
        public OnlineCommunicationException()
        {
        }

        /// <summary>
        /// Sets the <see cref="SerializationInfo"/> with information about the exception.
        /// </summary>
        /// <param name="info">The <see cref="SerializationInfo"/> that holds the serialized object data about the exception being thrown.</param>
        /// <param name="context">The <see cref="StreamingContext"/> that contains contextual information about the source or destination.</param>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            if (info != null)
            {
                // These key names, including the lower-case "subCode", are what any deserializing
                // reader must use. The exception type is not written.
                info.AddValue("Code", Code);
                info.AddValue("subCode", SubCode);
                info.AddValue("Value", Value);
            }
        }

        /// <summary>
        /// Gets the extended message.
        /// </summary>
        /// <value>The extended message.</value>
        public string ExtendedMessage
        {
            // For example: "Timeout Exception Type: ParametersetError Code: 2 Subcode: 5". Value
            // is not part of this text, and the codes are formatted with invariant culture.
            get { return string.Format(CultureInfo.InvariantCulture, "{0} Exception Type: {1} Code: {2} Subcode: {3}", this.Message, exceptionType, Code, SubCode); }
        }
    }
}
