namespace Lanrovel.Engineering.Communication.Contracts.Model
{
  using System;

  /// <summary>
  /// Базов клас за събитията.
  /// </summary>
  public class ChannelEventArgs : EventArgs
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="ChannelEventArgs"/> class.
    /// </summary>
    /// <param name="channel">The channel.</param>
    public ChannelEventArgs(IChannel channel)
    {
      // The channel is stored as given with no null check; the private setter keeps it fixed after
      // construction.
      this.Channel = channel;
    }

    /// <summary>
    /// Gets the channel.
    /// </summary>
    /// <value>The channel.</value>
    public IChannel Channel { get; private set; }
  }
}
