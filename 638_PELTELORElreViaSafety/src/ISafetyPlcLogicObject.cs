namespace PELTELOR.ElreVia.Safety
{
  using PELTELOR.ElreVia.Core.Components;
  using PELTELOR.ElreVia.Core.Objects;
  using PELTELOR.ElreVia.PlcLogicObject;

  /// <summary>
  /// Behaviour Diagram Object interface
  /// </summary>
  [ReleasedInterface()]
  public interface ISafetyPlcLogicObject : IPlcLogicObject
  {
    /// <summary>
    /// The name of the corresponding safety device.
    /// </summary>
    /// <value>The safety device name.</value>
    string SafetyDeviceName { get; }
  }
}
