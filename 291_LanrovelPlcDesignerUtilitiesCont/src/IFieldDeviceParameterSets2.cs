namespace Lanrovel.PlcDesigner.Utilities.Contracts
{
  /// <summary>
  /// Interface was created to not break the existing interface 'IFieldDeviceParameterSets'.
  /// </summary>
  public interface IFieldDeviceParameterSets2 : IFieldDeviceParameterSets
  {
    /// <summary>
    /// Device plc (i550+)/simulation (with fenvavel versions &lt; 30) should be removed from project 'check boot file' check (SwitchDeviceFromCheck).
    /// </summary>
    bool SupportsSaveFieldParameterSetsDisableCheckBootProject { get; }
  }
}
