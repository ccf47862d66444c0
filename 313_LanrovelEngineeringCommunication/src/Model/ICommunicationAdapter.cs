namespace Lanrovel.Engineering.Communication.Contracts.Model
{
  using System;
  using System.Collections.Generic;

  /// <summary>
  /// An adapter for a specific kind of communication network, managing its channels, connections and items.
  /// </summary>
  public interface ICommunicationAdapter
  {
    /// <summary>
    /// Gets the device file services adapter.
    /// </summary>
    /// <param name="connection">The connection to work with.</param>
    /// <returns>The device file services adapter.</returns>
    IDeviceFileServicesAdapter GetDeviceFileServicesAdapter(IConnection connection);

    /// <summary>
    /// Searches the available channels.
    /// </summary>
    /// <returns>The list of channels.</returns>
    ReadOnlyCollection<IChannel> SearchAvailableChannels();

    /// <summary>
    /// Opens the specified channel.
    /// </summary>
    /// <param name="channel">The channel.</param>
    /// <returns>The result of the operation.</returns>
    IResult<IChannel, bool> Open(IChannel channel);

    /// <summary>
    /// Closes the specified channel.
    /// </summary>
    /// <param name="channel">The channel.</param>
    void Close(IChannel channel);

    /// <summary>
    /// Event is raised when the channel state changes
    /// </summary>
    event EventHandler<ChannelEventArgs> ChannelStateChanged;

    /// <summary>
    /// Searches the available connections of a channel.
    /// </summary>
    /// <param name="channel">The channel.</param>
    /// <returns>The list of connections.</returns>
    ReadOnlyCollection<IConnection> SearchAvailableConnections(IChannel channel);

    /// <summary>
    /// Creates a connection.
    /// </summary>
    /// <param name="channel">The channel.</param>
    /// <param name="connectionId">The connection id.</param>
    /// <returns>A value-containing result with the channel and the connection or an error result.</returns>
    IResult<IChannel, IConnection> CreateConnection(IChannel channel, string connectionId);

    /// <summary>
    /// Creates a list of connections.
    /// </summary>
    /// <param name="channel">The channel.</param>
    /// <param name="connectionIds">The connection ids.</param>
    /// <returns>A value-containing result with a list of results.</returns>
    IResult<IEnumerable<IResult<IChannel, IConnection>>, bool> CreateMultiConnections(IChannel channel, IEnumerable<string> connectionIds);

    /// <summary>
    /// Opens a connection.
    /// </summary>
    /// <param name="connection">The connection to open.</param>
    /// <returns>A boolean value-containing result describing if the connection is open now.</returns>
    IResult<IConnection, bool> Open(IConnection connection);

    /// <summary>
    /// Opens the specified connections.
    /// </summary>
    /// <param name="connections">The connections.</param>
    /// <returns>A boolean value-containing result with a list of results.</returns>
    IResult<IEnumerable<IResult<IConnection, bool>>, bool> OpenMultiConnections(IEnumerable<IConnection> connections);

    /// <summary>
    /// Closes the specified connection.
    /// </summary>
    /// <param name="connection">The connection to be closed.</param>
    void Close(IConnection connection);

    /// <summary>
    /// Closes a list of connections.
    /// </summary>
    /// <param name="connections">The connections to be closed.</param>
    /// <returns>A boolean value-containing result with the initially provided connections.</returns>
    IResult<IEnumerable<IConnection>, bool> CloseMultiConnections(IEnumerable<IConnection> connections);

    /// <summary>
    /// Performs an extended scan on the channel.
    /// </summary>
    /// <param name="channel">The channel.</param>
    /// <returns>A list of property sets of the found devices.</returns>
    ReadOnlyCollection<IDictionary<string, object>> ScanExtended(IChannel channel);

    /// <summary>
    /// Configures a device.
    /// </summary>
    /// <param name="channel">The channel.</param>
    /// <param name="configureRequest">The configuration request.</param>
    /// <returns><c>true</c> on success; otherwise, <c>false</c>.</returns>
    bool ConfigureDevice(IChannel channel, IDictionary<string, object> configureRequest);

    /// <summary>
    /// Creates the item definition by index.
    /// </summary>
    /// <param name="connection">The connection.</param>
    /// <param name="index">The index.</param>
    /// <param name="subIndex">The sub index.</param>
    /// <param name="itemDataType">Type of the item data.</param>
    /// <param name="byteLength">The byte length.</param>
    /// <returns>A result value-containing the created item definition or an error result.</returns>
    IResult<IConnection, IItemDefinition> CreateItemDefinitionByIndex(IConnection connection, int index, int subIndex, ItemDataType itemDataType, int byteLength = 0);

    /// <summary>
    /// Creates the item definition by code.
    /// </summary>
    /// <param name="connection">The connection.</param>
    /// <param name="code">The code.</param>
    /// <param name="subCode">The sub code.</param>
    /// <param name="itemDataType">Type of the item data.</param>
    /// <param name="byteLength">The byte length.</param>
    /// <returns>A result value-containing the created item definition or an error result.</returns>
    IResult<IConnection, IItemDefinition> CreateItemDefinitionByCode(IConnection connection, int code, int subCode, ItemDataType itemDataType, int byteLength = 0);

    /// <summary>
    /// Adds the item.
    /// </summary>
    /// <param name="channel">The channel.</param>
    /// <param name="itemDefinition">The item definition.</param>
    /// <returns>The result of the operation.</returns>
    IResult<IItemDefinition, IItem> AddItem(IChannel channel, IItemDefinition itemDefinition);

    /// <summary>
    /// Adds the items.
    /// </summary>
    /// <param name="channel">The channel.</param>
    /// <param name="itemDefinitions">The item definitions.</param>
    /// <returns>A collection of results in the order of <paramref name="itemDefinitions"/>.</returns>
    ReadOnlyCollection<IResult<IItemDefinition, IItem>> AddItems(IChannel channel, IEnumerable<IItemDefinition> itemDefinitions);

    /// <summary>
    /// Removes the item.
    /// </summary>
    /// <param name="channel">The channel.</param>
    /// <param name="item">The item.</param>
    /// <returns>The result of the operation.</returns>
    IResult<IItem, bool> RemoveItem(IChannel channel, IItem item);

    /// <summary>
    /// Removes the items.
    /// </summary>
    /// <param name="channel">The channel.</param>
    /// <param name="items">The items.</param>
    /// <returns>A collection of results in the order of <paramref name="items"/>.</returns>
    ReadOnlyCollection<IResult<IItem, bool>> RemoveItems(IChannel channel, IEnumerable<IItem> items);

    /// <summary>
    /// Reads data of the item definition.
    /// </summary>
    /// <param name="channel">The channel.</param>
    /// <param name="itemDefinition">The item definition.</param>
    /// <returns>A result with the read value.</returns>
    IResult<IItemDefinition, object> Read(IChannel channel, IItemDefinition itemDefinition);

    /// <summary>
    /// Reads data of the specified item.
    /// </summary>
    /// <param name="channel">The channel.</param>
    /// <param name="item">The item.</param>
    /// <returns>A result with the read value.</returns>
    IResult<IItem, object> Read(IChannel channel, IItem item);

    /// <summary>
    /// Reads data of the specified item definitions.
    /// </summary>
    /// <param name="channel">The channel.</param>
    /// <param name="itemDefinitions">The item definitions.</param>
    /// <returns>A collection of results in the order of <paramref name="itemDefinitions"/>.</returns>
    ReadOnlyCollection<IResult<IItemDefinition, object>> Read(IChannel channel, IEnumerable<IItemDefinition> itemDefinitions);

    /// <summary>
    /// Reads data of the specified items.
    /// </summary>
    /// <param name="channel">The channel.</param>
    /// <param name="items">The items.</param>
    /// <returns>A collection of results in the order of <paramref name="items"/>.</returns>
    ReadOnlyCollection<IResult<IItem, object>> Read(IChannel channel, IEnumerable<IItem> items);

    /// <summary>
    /// Writes the value for the given item definition.
    /// </summary>
    /// <param name="channel">The channel.</param>
    /// <param name="itemDefinition">The item definition.</param>
    /// <param name="value">The value.</param>
    /// <returns>The result of the operation.</returns>
    IResult<IItemDefinition, bool> Write(IChannel channel, IItemDefinition itemDefinition, object value);

    /// <summary>
    /// Writes the value for the given item.
    /// </summary>
    /// <param name="channel">The channel.</param>
    /// <param name="item">The item.</param>
    /// <param name="value">The value.</param>
    /// <returns>The result of the operation.</returns>
    IResult<IItem, bool> Write(IChannel channel, IItem item, object value);

    /// <summary>
    /// Writes the values for the given item definitions.
    /// </summary>
    /// <param name="channel">The channel.</param>
    /// <param name="itemValues">The item values.</param>
    /// <returns>A collection of results in the order of <paramref name="itemValues"/>.</returns>
    ReadOnlyCollection<IResult<IItemDefinition, bool>> Write(IChannel channel, IDictionary<IItemDefinition, object> itemValues);

    /// <summary>
    /// Writes the values for the given items.
    /// </summary>
    /// <param name="channel">The channel.</param>
    /// <param name="itemValues">The item values.</param>
    /// <returns>A collection of results in the order of <paramref name="itemValues"/>.</returns>
    ReadOnlyCollection<IResult<IItem, bool>> Write(IChannel channel, IDictionary<IItem, object> itemValues);

    /// <summary>
    /// Event is raised when the communication channel indicates data changes.
    /// </summary>
    event EventHandler<OnDataChangeEventArgs> OnDataChange;

    /// <summary>
    /// Suspends the data change.
    /// </summary>
    void SuspendDataChange();

    /// <summary>
    /// Resumes the data change.
    /// </summary>
    void ResumeDataChange();

    /// <summary>
    /// Shuts the adapter down.
    /// </summary>
    void ShutDown();
  }
}
