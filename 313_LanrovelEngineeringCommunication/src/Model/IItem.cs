namespace Lanrovel.Engineering.Communication.Contracts.Model
{
  /// <summary>
  /// An item to work with within a <see cref="IChannel"/>.
  /// </summary>
  public interface IItem
  {
    /// <summary>
    /// Gets the id of the item.
    /// </summary>
    string Id { get; }
    /// <summary>
    /// Gets the connection.
    /// </summary>
    IConnection Connection { get; }
  }
}
