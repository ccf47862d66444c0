namespace Lanrovel.Engineering.Communication.Contracts.Model
{
  using System;

  /// <summary>
  /// Event args for data changed events.
  /// </summary>
  public class OnDataChangeEventArgs : EventArgs
  {
    /// <summary>
    /// The channel.
    /// </summary>
    private readonly IChannel channel;
    /// <summary>
    /// The item results.
    /// </summary>
    private readonly ReadOnlyCollection<IResult<IItem, object>> itemResults;

    /// <summary>
    /// Initializes a new instance of the <see cref="OnDataChangeEventArgs"/> class.
    /// </summary>
    /// <param name="channel">The channel.</param>
    /// <param name="itemResults">The item results.</param>
    public OnDataChangeEventArgs(IChannel channel, ReadOnlyCollection<IResult<IItem, object>> itemResults)
    {
      // Neither argument is checked for null. The collection is held by reference rather than
      // copied.
      this.channel = channel;
      this.itemResults = itemResults;
    }

    /// <summary>
    /// Gets the channel.
    /// </summary>
    public IChannel Channel => this.channel;

    /// <summary>
    /// Gets the item results.
    /// </summary>
    public ReadOnlyCollection<IResult<IItem, object>> ItemResults => this.itemResults;
  }
}
