namespace Lanrovel.PlcDesigner.Utilities.Contracts
{
  /// <summary>
  /// Returned by SoftPlcParaMgrFixPoint; IsOverwritable only matters when IsSupported is true.
  /// </summary>
  public interface IFixPointSupport
  {
    /// <summary>
    /// true -> support to use special fix point values with a fix point offset and factor
    /// else -> mark the parameters which should be modified, defined in SoftPlcParaMgr
    /// </summary>
    bool IsSupported { get; }

    /// <summary>
    /// only used of support is true
    /// true -> offset and factor could be overwritten - what leads to definition of variable location
    /// false -> CAA sets on device upgrade and locks offset and factor
    /// </summary>
    bool IsOverwritable { get; }
  }
}
