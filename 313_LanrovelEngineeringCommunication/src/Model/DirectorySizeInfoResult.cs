namespace Lanrovel.Engineering.Communication.Contracts.Model
{
  /// <summary>
  /// Stores the result of an operation
  /// </summary>
  /// <remarks>The operation returns a specific object, which can be invalid (as *null*), if the reading fails.</remarks>
  public class DirectorySizeInfoResult : Result
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="DirectorySizeInfoResult"/> class.
    /// </summary>
    /// <param name="directorySize">Размера на директорията.</param>
    /// <param name="freeSpace">Свободното място.</param>
    /// <param name="errorObject">The error that has occurred.</param>
    public DirectorySizeInfoResult(uint directorySize, uint freeSpace, object errorObject = null) : base(errorObject)
    {
      // Both values are unsigned 32-bit, so neither can be negative and each tops out at
      // uint.MaxValue. When errorObject marks a failure, these may hold whatever the caller
      // passed, such as zero.
      this.DirectorySize = directorySize;
      this.FreeSpace = freeSpace;
    }

    /// <summary>
    /// Gets the directory size.
    /// </summary>
    public uint DirectorySize { get; }
    /// <summary>
    /// Gets the free space.
    /// </summary>
    public uint FreeSpace { get; }
  }
}
