namespace Lanrovel.Engineering.Communication.Contracts.Model
{
  using System;

  /// <summary>
  /// A CommunicationAdapter that surveilles the connection state.
  /// </summary>
  public interface ICommunicationAdapterWithConnectionSurveillance : ICommunicationAdapter
  {
    /// <summary>
    /// Gets called when a connection is not functional anymore.
    /// </summary>
    event EventHandler<ConnectionStateChangedEventArgs> ConnectionStateChanged;
  }
}
