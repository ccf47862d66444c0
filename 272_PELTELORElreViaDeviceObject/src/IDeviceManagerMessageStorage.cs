using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>Device message storage manager interface.</summary>
    [ReleasedInterfaceAttribute]
    public interface IDeviceManagerMessageStorage 
    {
        /// <summary>Adds a new message to an application and a device object.</summary>
        /// <param name="applicationGuid">The application object guid.</param>
        /// <param name="objectGuid">The device object guid.</param>
        /// <param name="providerGuid">The provider guid that provides the message.</param>
        /// <param name="message">The message to add.</param>
        void AddMessage(Guid applicationGuid, Guid objectGuid, Guid providerGuid, IMessage message);
        /// <summary>Clears all messages of a provider for one specific device object.</summary>
        /// <param name="applicationGuid">The application object guid.</param>
        /// <param name="objectGuid">The device object guid.</param>
        /// <param name="providerGuid">The provider guid that provides the messages.</param>
        void ClearMessages(Guid applicationGuid, Guid objectGuid, Guid providerGuid);
		/// <summary>Clears all messages of an application.</summary>
		/// <param name="applicationGuid">The application guid.</param>
        /// <param name="providerGuid">The provider guid that provides the messages.</param>
        void ClearMessages(Guid applicationGuid, Guid providerGuid);
        /// <summary>Gets all messages of a provider.</summary>
        /// <param name="applicationGuid">The application object guid.</param>
        /// <param name="providerGuid">The provider guid that provides the messages.</param>
        /// <returns>Array with the messages.</returns>
        IMessage[] GetMessages(Guid applicationGuid, Guid providerGuid);
        /// <summary>Gets messages for a given provider and severity.</summary>
        /// <param name="applicationGuid">The application object guid.</param>
        /// <param name="providerGuid">The provider guid that provides the message.</param>
        /// <param name="severity">The message severity.</param>
        /// <returns>Array with the messages.</returns>
        IMessage[] GetMessages(Guid applicationGuid, Guid providerGuid, Severity severity);

        /// <summary>Event raised when messages are cleared for a given provider.</summary>
        event DeviceManagerMessageClearEventHandler MessagesCleared;
        /// <summary>Event raised when a message has been added.</summary>
        event DeviceManagerMessageEventHandler MessageAdded;
    }
}
