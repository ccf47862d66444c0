namespace Lanrovel.Engineering.Communication.Contracts.Services
{
  using System;
  using System.Collections.Generic;
  using Lanrovel.Engineering.Communication.Contracts.Model;

  /// <summary>
  /// A service for communication operation.
  /// </summary>
  [Service]
  public interface ICommunication
  {
    /// <summary>
    /// Opens the specified channel.
    /// </summary>
    /// <param name="channel">The channel.</param>
    /// <returns>The result of the operation.</returns>
    /// <exception cref="CommunicationException">Either the channel <paramref name="channel"/> or the channel itself is null.</exception>
    IResult<IChannel, bool> Open(IChannel channel);

    /// <summary>
    /// Closes the specified channel.
    /// </summary>
    /// <param name="channel">The channel.</param>
    /// <exception cref="CommunicationException">Either the channel <paramref name="channel"/> or the channel itself is null.</exception>
    void Close(IChannel channel);

    /// <summary>
    /// Event is raised when the channel state changes
    /// </summary>
    event EventHandler<ChannelEventArgs> ChannelStateChanged;

    /// <summary>
    /// Gets the available connection descriptions.
    /// </summary>
    /// <param name="channel">The channel.</param>
    /// <returns>The list of descriptions.</returns>
    /// <exception cref="CommunicationException">Either the channel <paramref name="channel"/> or the channel itself is null.</exception>
    ReadOnlyCollection<IConnection> GetAvailableConnections(IChannel channel);

    /// <summary>
    /// Creates a connection from connection description.
    /// </summary>
    /// <param name="channel">The channel.</param>
    /// <param name="connectionId">The connection id.</param>
    /// <returns>A value-containing result with the channel and the connection or an error result.</returns>
    /// <exception cref="CommunicationException">Either the channel <paramref name="channel"/> or the channel itself is null or 'connectionId' is not within the list of available connections of the channel or could not establish a connection.</exception>
    IResult<IChannel, IConnection> CreateConnection(IChannel channel, string connectionId);

    /// <summary>
    /// Creates a list of connections.
    /// </summary>
    /// <param name="channel">The channel.</param>
    /// <param name="connectionIds">The connection ids.</param>
    /// <returns>A value-containing result with a list of results with the connection <paramref name="connectionIds"/> and the connection or an error result.</returns>
    /// <exception cref="CommunicationException">Either the channel <paramref name="channel"/> or the channel itself is null or 'connectionId' is not within the list of available connections of the channel or could not establish a connection.</exception>
    IResult<IEnumerable<IResult<IChannel, IConnection>>, bool> CreateMultiConnections(IChannel channel, IEnumerable<string> connectionIds);

    /// <summary>
    /// Opens the specified connections.
    /// </summary>
    /// <param name="connections">The connections.</param>
    /// <returns>
    /// A boolean value-containing result with a list of results with the connection connections and a boolean value describing if a connection could be established.
    /// </returns>
    /// <exception cref="CommunicationException">Either the channel <paramref name="connections"/> or the channel itself is null or 'connectionId' is not within the list of available connections of the channel or could not establish a connection.</exception>
    IResult<IEnumerable<IResult<IConnection, bool>>, bool> OpenMultiConnections(IEnumerable<IConnection> connections);

    /// <summary>
    /// Opens a connection.
    /// </summary>
    /// <param name="connection">The connection to open.</param>
    /// <returns>A boolean value-containing result with the initially provided connection describing if the connection is open now.</returns>
    /// <exception cref="CommunicationException">Either the channel <paramref name="connection"/> or the channel itself is null or 'connectionId' is not within the list of available connections of the channel or could not establish a connection.</exception>
    IResult<IConnection, bool> Open(IConnection connection);

    /// <summary>
    /// Closes the specified connection.
    /// </summary>
    /// <param name="connection">The connection to be closed.</param>
    /// <exception cref="CommunicationException">Either the channel <paramref name="connection"/> or the channel itself is null or 'connectionId' is not within the list of available connections of the channel or could not establish a connection.</exception>
    void Close(IConnection connection);

    /// <summary>
    /// Closes a list of connections.
    /// </summary>
    /// <param name="connections">The connections to be closed.</param>
    /// <returns>
    /// A boolean value-containing result with the initially provided connections. The value is false.
    /// </returns>
    /// <exception cref="CommunicationException">Either the channel <paramref name="connections"/> or the channel itself is null or 'connectionId' is not within the list of available connections of the channel or could not establish a connection.</exception>
    IResult<IEnumerable<IConnection>, bool> CloseMultiConnections(IEnumerable<IConnection> connections);

    /// <summary>
    /// Creates the item definition by index.
    /// </summary>
    /// <param name="connection">Der Connection.</param>
    /// <param name="index">The index.</param>
    /// <param name="subIndex">The sub index.</param>
    /// <param name="itemDataType">Type of the item data.</param>
    /// <param name="byteLength">The byte length.</param>
    /// <returns>
    /// A result value-containing the created item definition with the connection <paramref name="connection"/>
    /// or an error result.
    /// </returns>
    IResult<IConnection, IItemDefinition> CreateItemDefinitionByIndex(IConnection connection, int index, int subIndex, ItemDataType itemDataType, int byteLength = 0);
    /// <summary>
    /// Creates the item definition by code. With this method the item id will be calculated using dicodes.
    /// </summary>
    /// <param name="connection">Der Connection.</param>
    /// <param name="code">The code.</param>
    /// <param name="subCode">The sub code.</param>
    /// <param name="itemDataType">Type of the item data.</param>
    /// <param name="byteLength">The byte length.</param>
    /// <returns>
    /// A result value-containing the created item definition with the connection <paramref name="connection"/>
    /// or an error result.
    /// </returns>
    IResult<IConnection, IItemDefinition> CreateItemDefinitionByCode(IConnection connection, int code, int subCode, ItemDataType itemDataType, int byteLength = 0);

    /// <summary>
    /// Adds the item.
    /// </summary>
    /// <param name="channel">The channel.</param>
    /// <param name="itemDefinition">The item definition.</param>
    /// <returns>
    /// A result with a value-containing <see cref="IItem"/> on success and an <see cref="IItemDefinition"/> as error info.
    /// </returns>
    IResult<IItemDefinition, IItem> AddItem(IChannel channel, IItemDefinition itemDefinition);
    /// <summary>
    /// Adds the items.
    /// </summary>
    /// <param name="channel">The channel.</param>
    /// <param name="itemDefinitions">The item definitions.</param>
    /// <returns>
    /// A collection of results with a value-containing <see cref="IItem"/> on success and an <see cref="IItemDefinition"/> as error info.
    /// The same order as of <paramref name="itemDefinitions"/> is respected for the results.
    /// </returns>
    ReadOnlyCollection<IResult<IItemDefinition, IItem>> AddItems(IChannel channel, IEnumerable<IItemDefinition> itemDefinitions);
    /// <summary>
    /// Removes the item.
    /// </summary>
    /// <param name="channel">The channel.</param>
    /// <param name="item">The item.</param>
    /// <returns>
    /// A result with an error <see cref="IItem"/> on failure.
    /// </returns>
    IResult<IItem, bool> RemoveItem(IChannel channel, IItem item);
    /// <summary>
    /// Removes the items.
    /// </summary>
    /// <param name="channel">The channel.</param>
    /// <param name="items">The items.</param>
    /// <returns>
    /// A collection of results with an error <see cref="IItem"/> on failure.
    /// The same order as of <paramref name="items"/> is respected for the results.
    /// </returns>
    ReadOnlyCollection<IResult<IItem, bool>> RemoveItems(IChannel channel, IEnumerable<IItem> items);

    /// <summary>
    /// Reads data of the item definition.
    /// </summary>
    /// <param name="channel">The channel.</param>
    /// <param name="itemDefinition">The item definition.</param>
    /// <returns>
    /// A result with a value (the read value) on success and with the item definition <paramref name="itemDefinition"/> on failure.
    /// </returns>
    IResult<IItemDefinition, object> Read(IChannel channel, IItemDefinition itemDefinition);

    /// <summary>
    /// Reads data of the specified item.
    /// </summary>
    /// <param name="channel">The channel.</param>
    /// <param name="item">The item.</param>
    /// <returns>
    /// A result with a value (the read value) on success and with the item <paramref name="item"/> on failure.
    /// </returns>
    IResult<IItem, object> Read(IChannel channel, IItem item);

    /// <summary>
    /// Reads data of the specified item definitions.
    /// </summary>
    /// <param name="channel">The channel.</param>
    /// <param name="itemDefinitions">The item definitions.</param>
    /// <returns>
    /// A collection of results with a value (the read value) on success and with the item definition on failure.
    /// The same order as of <paramref name="itemDefinitions"/> is respected for the results.
    /// </returns>
    ReadOnlyCollection<IResult<IItemDefinition, object>> Read(IChannel channel, IEnumerable<IItemDefinition> itemDefinitions);

    /// <summary>
    /// Reads data of the specified items.
    /// </summary>
    /// <param name="channel">The channel.</param>
    /// <param name="items">The items definitions.</param>
    /// <returns>
    /// A collection of results with a value (the read value) on success and with the item definition on failure.
    /// The same order as of <paramref name="items"/> is respected for the results.
    /// </returns>
    ReadOnlyCollection<IResult<IItem, object>> Read(IChannel channel, IEnumerable<IItem> items);

    /// <summary>
    /// Writes the source value into the data storage of the given item.
    /// </summary>
    /// <param name="channel">The channel.</param>
    /// <param name="itemDefinition">The item definition.</param>
    /// <param name="value">The value.</param>
    /// <returns>
    /// A result with the item definition <paramref name="itemDefinition"/> on failure and a boolean true value on success.
    /// </returns>
    IResult<IItemDefinition, bool> Write(IChannel channel, IItemDefinition itemDefinition, object value);

    /// <summary>
    /// Writes the source value into the data storage of the given item.
    /// </summary>
    /// <param name="channel">The channel.</param>
    /// <param name="item">The item.</param>
    /// <param name="value">The value.</param>
    /// <returns>
    /// A result with the item definition <paramref name="item"/> on failure and a boolean true value on success.
    /// </returns>
    IResult<IItem, bool> Write(IChannel channel, IItem item, object value);
    /// <summary>
    /// Writes the source values into the data storage of the given item definitions.
    /// </summary>
    /// <param name="channel">The channel.</param>
    /// <param name="itemValues">The item values.</param>
    /// <returns>
    /// A collection of results with the item definition on failure and a boolean true value on success.
    /// The same order as of <paramref name="itemValues"/> is respected for the results.
    /// </returns>
    ReadOnlyCollection<IResult<IItemDefinition, bool>> Write(IChannel channel, IDictionary<IItemDefinition, object> itemValues);

    /// <summary>
    /// Writes the source values into the data storage of the given items.
    /// </summary>
    /// <param name="channel">The channel.</param>
    /// <param name="itemValues">The item values.</param>
    /// <returns>
    /// A collection of results with the item definition on failure and a boolean true value on success.
    /// The same order as of <paramref name="itemValues"/> is respected for the results.
    /// </returns>
    ReadOnlyCollection<IResult<IItem, bool>> Write(IChannel channel, IDictionary<IItem, object> itemValues);

    /// <summary>
    /// Event is raised when the communication channel indicates data changes.
    /// </summary>
    event EventHandler<OnDataChangeEventArgs> OnDataChange;
    /// <summary>
    /// Suspends the data change, if it is active.
    /// </summary>
    void SuspendDataChange();
    /// <summary>
    /// Resumes the data change, if it was suspended before and does not match the resumeConfiguration.
    /// </summary>
    /// <param name="forceResume">If set to true, data change runs even it was not suspended before. Prevents further calls of ResumeDataChange, causes explicit invocation of SuspendDataChange.</param>
    void ResumeDataChange(bool forceResume = false);

    /// <summary>
    /// Shuts the down.
    /// </summary>
    void ShutDown();
  }
}
