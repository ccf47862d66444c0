namespace Lanrovel.Engineering.Communication.Contracts.Services
{
  using System;
  using System.Collections.Generic;
  using Lanrovel.Engineering.Communication.Contracts.Model;

  /// <summary>
  /// A service that represents a pool of CommunicationAdapter<br/>
  /// This service is automatically registered by the <see cref="ICommunication"/> service.
  /// </summary>
  [Service]
  public interface ICommunicationAdapterPool
  {
    /// <summary>
    /// Register an CommunicationAdapter to the pool.
    /// </summary>
    /// <param name="adapter">The CommunicationAdapter.</param>
    void Register(ICommunicationAdapter adapter);

    /// <summary>
    /// Event is executed when an CommunicationAdapter is registered.
    /// </summary>
    event EventHandler<ICommunicationAdapter> CommunicationAdapterRegistered;

    /// <summary>
    /// Gets a collection of registered CommunicationAdapters.
    /// </summary>
    IEnumerable<ICommunicationAdapter> RegisteredAdapters { get; }

    /// <summary>
    /// Gets the CommunicationAdapter (of 'adapterId') that is responsible for a channel.
    /// </summary>
    /// <param name="channel">The channel.</param>
    /// <returns>The Channel to work with.</returns>
    ICommunicationAdapter GetCommunicationAdapter(IChannel channel);

    /// <summary>
    /// Gets all channels.
    /// </summary>
    /// <returns>
    /// An enumeration of communication channels.
    /// </returns>
    IEnumerable<IChannel> GetAvailableChannels();

    /// <summary>
    /// Gets all channels of specific <see cref="ICommunicationAdapter"/>.
    /// </summary>
    /// <param name="communicationAdapter">The communication adapter.</param>
    /// <returns>
    /// An enumeration of communication channels of specific <see cref="ICommunicationAdapter"/>.
    /// </returns>
    IEnumerable<IChannel> GetAvailableChannels(ICommunicationAdapter communicationAdapter);
  }
}
