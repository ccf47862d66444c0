namespace Lanrovel.PlcDesigner.CamEditor.Plugin.CamEditor
{
    using System;
    using System.Globalization;
    using System.Runtime.Serialization;

    /// <summary>
    ///  this class is used to define DataHandlerException.
    /// </summary>
    [Serializable]
    public class DataHandlerException : Exception
    {
        #region Public Constructors

        /// <summary>
        /// This constructor is used to initialize the class <see cref="Lanrovel.PlcDesigner.CamEditor.Plugin.CamEditor.DataHandlerException"/>.
        /// </summary>
        public DataHandlerException()
        {
            // Used to initialize the base class.
        }

        /// <summary>
        /// This constructor is used to initialize the class <see cref="Lanrovel.PlcDesigner.CamEditor.Plugin.CamEditor.DataHandlerException"/> 
        /// with the specified message.
        /// </summary>
        /// <param name="message">
        /// An error message for the exception.
        /// </param>
        public DataHandlerException(string message)
            : base(message)
        {
            // Used to initialize the base class with the specified parameter.
        }

        /// <summary>
        /// This constructor is used to initialize the class <see cref="Lanrovel.PlcDesigner.CamEditor.Plugin.CamEditor.DataHandlerException"/> with the specified
        /// message format and list of parameters.
        /// </summary>
        /// <param name="format">
        /// An error message format for the exception.
        /// </param>
        /// <param name="args">
        /// An object array that contains zero or more objects to format.
        /// </param>
        public DataHandlerException(string format, params object[] args)
            : base(string.Format(CultureInfo.CurrentCulture, format, args))
        {
            // Used to initialize the base class with the specified parameters.
        }

        /// <summary>
        /// This constructor is used to initialize the class <see cref="Lanrovel.PlcDesigner.CamEditor.Plugin.CamEditor.DataHandlerException"/> with the specified
        /// message and exception.
        /// </summary>
        /// <param name="message">
        /// An error message for the exception.
        /// </param>
        /// <param name="innerException">
        /// A reference to the inner exception that is the cause of this exception. (it can be null.)
        /// </param>
        public DataHandlerException(string message, Exception innerException)
            : base(message, innerException)
        {
            // Used to initialize the base class with the specified parameters.
        }

        /// <summary>
        /// This constructor is used to initialize the class <see cref="Lanrovel.PlcDesigner.CamEditor.Plugin.CamEditor.DataHandlerException"/> with the specified message format, 
        /// inner exception and list of parameters.
        /// </summary>
        /// <param name="format">
        /// An error message format for the exception.
        /// </param>
        /// <param name="innerException">
        /// A reference to the inner exception that is the cause of this exception. (it can be null.)
        /// </param>
        /// <param name="args">
        /// An object array that contains zero or more objects to format.
        /// </param>
        public DataHandlerException(string format, Exception innerException, params object[] args)
            : base(string.Format(CultureInfo.CurrentCulture, format, args), innerException)
        {
            // Used to initialize the base class with the specified parameters.
        }
        #endregion

        #region Protected Constructors
        /// <summary>
        /// This constructor is used to initialize the class <see cref="Lanrovel.PlcDesigner.CamEditor.Plugin.CamEditor.DataHandlerException"/> by deserializing the 
        /// serialized representation of <see cref="Lanrovel.PlcDesigner.CamEditor.Plugin.CamEditor.DataHandlerException"/> class instance that contains serialized data 
        /// about object, and the contextual information about the source 
        /// or destination of the serialized stream.
        /// </summary>
        /// <param name="info">
        /// The instance that holds the serialized object data about the exception being thrown.
        /// </param>
        /// <param name="context">
        /// The instance that contains the contextual information about the source or destination.
        /// </param>
        protected DataHandlerException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // Used for the class <see cref="Lanrovel.PlcDesigner.CamEditor.Plugin.CamEditor.DataHandlerException"/> to initialize from serialized 
            // data and streaming context.
        }
        #endregion
    }
}
