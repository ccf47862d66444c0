namespace Lanrovel.Engineering.Communication.Contracts.Model
{
  /// <summary>
  /// An item definition to work with within an <see cref="IChannel"/>.
  /// </summary>
  public interface IItemDefinition
  {
    /// <summary>
    /// Gets the id of the item definition.
    /// </summary>
    string Id { get; }
    /// <summary>
    /// Gets or sets a value indicating whether this item definition is active.
    /// </summary>
    bool IsActive { get; set; }
  }
}
