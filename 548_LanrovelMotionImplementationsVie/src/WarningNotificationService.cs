/*
 * Passes warning and error messages, and requests to clear them, to whatever listens on the
 * NewMessage event. Each call builds one event argument object and raises the event only when
 * someone is subscribed, so with no listeners nothing happens.
 */
namespace Lanrovel.Motion.Implementations.View
{
    using Lanrovel.Motion.Contracts.View;
    using System;
    using System.Diagnostics.CodeAnalysis;

    [SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses")] // Instantiated from outside this assembly
    internal class WarningNotificationService : IWarningNotificationService
    {
        #region IWarningNotificationService Members

        public event EventHandler<WarningNotificationServiceEventArgs> NewMessage;

        /// <summary>
        /// Sends the id, text and error flag together; listeners can later use the same id to clear
        /// this message.
        /// </summary>
        public void AddWarningMessage(string messageId, string warningMessage, bool isError)
        {
            if (NewMessage != null)
            {
                NewMessage(this, new WarningNotificationServiceEventArgs
                    {
                        MessageId = messageId,
                        WarningMessage = warningMessage,
                        IsError = isError
                    });
            }
        }


        /// <summary>
        /// Sends only the id with RequestClear set, so listeners must match it to an earlier
        /// message by id.
        /// </summary>
        public void RequestClearMessage(string messageId)
        {
            if (null != NewMessage)
            {
                NewMessage(this, new WarningNotificationServiceEventArgs
                    {
                        MessageId = messageId,
                        RequestClear = true
                    });
            }
        }

        #endregion
    }
}
