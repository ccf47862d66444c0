namespace Lanrovel.Engineering.Device.ControllerPlatform.Implementations.ErrorManagement
{
    /// <summary>
    ///     Read Log Book Result.
    /// </summary>
    public class Result
    {
        #region Constructors and Destructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="Result" /> class.
        /// </summary>
        /// <param name="success">True on Success.</param>
        /// <param name="message">Message to return.</param>
        public Result(bool success, string message)
        {
            // This form leaves PopupMessage null.
            Success = success;
            Message = message;
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="Result" /> class.
        /// </summary>
        /// <param name="success">True on success.</param>
        /// <param name="message">Message.</param>
        /// <param name="popupMessage">PopUp message.</param>
        public Result(bool success, string message, string popupMessage)
        {
            // This form is used when a failure needs a separate message for display, as with an
            // unsupported logbook version.
            Success = success;
            Message = message;
            PopupMessage = popupMessage;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the Message.
        /// </summary>
        public string Message { get; }

        /// <summary>
        /// Gets the popup message.
        /// </summary>
        public string PopupMessage { get; }

        /// <summary>
        /// Gets a value indicating whether Success.
        /// </summary>
        public bool Success { get; }

        #endregion
    }
}
