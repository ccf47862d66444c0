/*
 * Builds a single-button error dialog description and raises it through the PublishMessage event,
 * leaving display to whoever subscribes. ShowException turns an exception into such a dialog using
 * resource texts.
 */
using System;
using System.Collections.Generic;
using Lanrovel.OpcUaMappingEditor.WebUI.Contracts.Services;
using Lanrovel.OpcUaMappingEditor.WebUI.Contracts.ViewDataModel;

namespace Lanrovel.OpcUaMappingEditor.BackEndQueries.Implementation.BackEndWebQueries
{
    // This handler is responsible to trigger warnings and errors to front-end
    public class MessageHandler : IMessageHandler
    {

        /// <summary>
        /// Sent as the event args Id so subscribers can recognise error dialogs.
        /// </summary>
        public const string DisplayMessageIdError = "DisplayMessageError";

        #region IMessageHandler Implementation
        public void ProcessMessageResponse(string eventId, string buttonId)
        {
        }

        // implemented for IMessageHandler
        public event EventHandler<MessageEventArgs> PublishMessage;
        #endregion

        #region Warning and Error handling
        internal void DisplayMessageShowError(string title, string message)
        {
            // The only button has id "0", matching DefaultDialogButtonId, so OK is the default
            // choice.
            MessageEventArgs eventArgs = new MessageEventArgs
            {
                DefaultDialogButtonId = "0",
                DialogButtons = new List<DialogButton>()
                {
                    new DialogButton()
                    {
                        ButtonId = "0",
                        ButtonTitle = Resource.DialogButtonOk
                    }
                },
                DialogBoxTitle = title,
                DescriptionText = message,
                Id = DisplayMessageIdError
            };
            // With no subscribers the message is silently dropped rather than throwing.
            PublishMessage?.Invoke(this, eventArgs);
        }

        internal void ShowException(string methodName, Exception ex)
        {
            // A null methodName is shown as "unknown"; ex must not be null, since ex.Message is
            // read.
            DisplayMessageShowError(Resource.ExceptionTitle, String.Format(Resource.ExceptionContent, methodName ?? "unknown", ex.Message));
        }
        #endregion
    }
}
