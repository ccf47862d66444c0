/*
 * Declares what a communication adapter does: discover and open channels, find or create
 * connections on a channel, build item definitions on a connection, register them as items on a
 * channel, and read or write values, with changes reported through events. Where a method returns
 * an IResult with two type arguments, the first is the type of what was passed in and the second
 * the type it yields, such as IResult<IChannel, IConnection> from CreateConnection.
 */
using System;
using System.Collections.Generic;
using Lanrovel.Engineering;

namespace Lanrovel.Model.Communication
{
    public interface ICommunicationAdapter
    {
        IDeviceFileServicesAdapter GetDeviceFileServicesAdapter(IConnection connection);

        ReadOnlyCollection<IChannel> SearchAvailableChannels();

        IResult<IChannel, bool> Open(IChannel channel);

        void Close(IChannel channel);

        event EventHandler<ChannelEventArgs> ChannelStateChanged;

        ReadOnlyCollection<IConnection> SearchAvailableConnections(IChannel channel);

        IResult<IChannel, IConnection> CreateConnection(IChannel channel, string connectionId);

        /// <summary>
        /// The batch forms wrap one result per id or connection in an outer result whose second
        /// type argument is bool.
        /// </summary>
        IResult<IEnumerable<IResult<IChannel, IConnection>>, bool> CreateMultiConnections(IChannel channel, IEnumerable<string> connectionIds);
        
        IResult<IConnection, bool> Open(IConnection connection);

        IResult<IEnumerable<IResult<IConnection, bool>>, bool> OpenMultiConnections(IEnumerable<IConnection> connections);

        void Close(IConnection connection);

        IResult<IEnumerable<IConnection>, bool> CloseMultiConnections(IEnumerable<IConnection> connections);

        ReadOnlyCollection<IDictionary<string, object>> ScanExtended(IChannel channel);

        bool ConfigureDevice(IChannel channel, IDictionary<string, object> configureRequest);

        /// <summary>
        /// Both factories take a connection and return the new definition; byteLength is 0 when the
        /// caller leaves it out.
        /// </summary>
        IResult<IConnection, IItemDefinition> CreateItemDefinitionByIndex(IConnection connection, int index, int subIndex, ItemDataType itemDataType, int byteLength = 0);

        IResult<IConnection, IItemDefinition> CreateItemDefinitionByCode(IConnection connection, int code, int subCode, ItemDataType itemDataType, int byteLength = 0);

        IResult<IItemDefinition, IItem> AddItem(IChannel channel, IItemDefinition itemDefinition);

        ReadOnlyCollection<IResult<IItemDefinition, IItem>> AddItems(IChannel channel, IEnumerable<IItemDefinition> itemDefinitions);

        IResult<IItem, bool> RemoveItem(IChannel channel, IItem item);

        ReadOnlyCollection<IResult<IItem, bool>> RemoveItems(IChannel channel, IEnumerable<IItem> items);

        IResult<IItemDefinition, object> Read(IChannel channel, IItemDefinition itemDefinition);

        IResult<IItem, object> Read(IChannel channel, IItem item);

        ReadOnlyCollection<IResult<IItemDefinition, object>> Read(IChannel channel, IEnumerable<IItemDefinition> itemDefinitions);

        ReadOnlyCollection<IResult<IItem, object>> Read(IChannel channel, IEnumerable<IItem> items);

        IResult<IItemDefinition, bool> Write(IChannel channel, IItemDefinition itemDefinition, object value);

        IResult<IItem, bool> Write(IChannel channel, IItem item, object value);

        /// <summary>
        /// Values are keyed by definition or item, so one call cannot target the same key twice.
        /// </summary>
        ReadOnlyCollection<IResult<IItemDefinition, bool>> Write(IChannel channel, IDictionary<IItemDefinition, object> itemValues);

        ReadOnlyCollection<IResult<IItem, bool>> Write(IChannel channel, IDictionary<IItem, object> itemValues);

        event EventHandler<OnDataChangeEventArgs> OnDataChange;

        /// <summary>
        /// Suspend and resume are declared as a pair that goes with the OnDataChange event.
        /// </summary>
        void SuspendDataChange();

        void ResumeDataChange();

        void ShutDown();
    }
}
