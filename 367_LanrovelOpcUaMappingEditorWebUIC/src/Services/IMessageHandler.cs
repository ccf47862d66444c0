/*
 * PublishMessage sends messages out, and ProcessMessageResponse takes back an event id together
 * with the id of the chosen button.
 */
using Lanrovel.OpcUaMappingEditor.WebUI.Contracts.ViewDataModel;
using System;

namespace Lanrovel.OpcUaMappingEditor.WebUI.Contracts.Services
{
    public interface IMessageHandler
    {
        void ProcessMessageResponse(string eventId, string buttonId);

        event EventHandler<MessageEventArgs> PublishMessage;
    }
}
