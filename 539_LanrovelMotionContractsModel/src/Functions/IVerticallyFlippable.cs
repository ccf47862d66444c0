namespace Lanrovel.Motion.Contracts.Model.Functions
{
  /// <summary>
  /// Implemented by the scaled function interfaces alongside IFlippable, so vertical mirroring is a
  /// separate capability.
  /// </summary>
  public interface IVerticallyFlippable
  {
    /// <summary>
    /// Mirrors the function vertically.
    /// </summary>
    void FlipVertically();
  }
}
