namespace Lanrovel.Engineering.Motor.Contracts.Model {
  /// <summary>
  /// Compatibility entry with some name and <see cref="Category"/>.
  /// </summary>
  public interface ICompatibilityEntry {
    /// <summary>
    /// Name of compatibility entry.
    /// </summary>
    string Name { get; }

    /// <summary>
    /// Category of compatibility entry.
    /// </summary>
    Category Category { get; }
  }
}
