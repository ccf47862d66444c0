using System;
using Lanrovel.Motion.Contracts.EditorFacade;

namespace Lanrovel.Motion.Contracts.View
{
    /// <summary>
    /// EventArgs containing the warning messages 
    /// </summary>
    public class WarningNotificationServiceEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the messageId for the add warning message
        /// </summary>
        public string MessageId
        {
            // Pairs a later clear request with the message added under the same id.
            get;
            set;
        }

        /// <summary>
        /// Gets the warning message
        /// </summary>
        public string WarningMessage
        {
            // May be left unset when RequestClear is true, since a clear needs only the id.
            get;
            set;
        }

        /// <summary>
        /// Gets a value indicating whether the warning message raised was a warning or an error.
        /// </summary>
        public bool IsError
        {
            // True marks an error and false a warning, matching the isError flag of
            // AddWarningMessage.
            get;
            set;
        }

        /// <summary>
        /// Gets a value indicating whether the warning message has to be cleared.
        /// </summary>
        public bool RequestClear
        {
            // When true, handlers remove the message named by MessageId instead of showing a new
            // one.
            get;
            set;
        }
    }

    /// <summary>
    /// Service interface, used to communicate to the View, indicating a warning notification service.
    /// Supports IService
    /// </summary>
    public interface IWarningNotificationService : IService
    {
        /// <summary>
        /// Occurs on new warning message.
        /// </summary>
        event EventHandler<WarningNotificationServiceEventArgs> NewMessage;

        /// <summary>
        /// Adds new warning message to the warning notification service.
        /// </summary>
        /// <param name="messageId">Id of the warning message</param>
        /// <param name="warningMessage">Warning message</param>
        /// <param name="isError">Indicates whether added warning message is warning(false) or error(true).</param>
        void AddWarningMessage(string messageId, string warningMessage, bool isError);

        /// <summary>
        /// Sends command to clear the warning messages.
        /// </summary>
        /// <param name="messageId">Id of the message to delete</param>
        void RequestClearMessage(string messageId);
    }
}
