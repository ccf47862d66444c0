namespace PELTELOR.ElreVia.Safety
{
  using System;
  using PELTELOR.ElreVia.Core;
  using PELTELOR.ElreVia.Core.Expressions;
  using PELTELOR.ElreVia.Core.Components;
  using PELTELOR.ElreVia.Core.LanguageModel;
  using PELTELOR.ElreVia.SafetyEditor;

  /// <summary>
  /// Reading symbolic paths and variables
  /// </summary>
  [ReleasedInterface()]
  public interface ISafetyMonitoringManager
  {
    /// <summary>
    /// Takes a symbolic path (e.g. Main.Arr2D[3,4].MyStruct.MyField) and returns
    /// the corresponding binary path which can be written to tag.aux.
    /// </summary>
    int[] GetBinaryPath(string stSymbolicPath);

    /// <summary>
    /// Registers a variable by its symbolic instance path and returns the UI ID that later
    /// GetMonitoringValue calls use. The variable is found through the binary path in the tag,
    /// which cannot always tell two variables apart.
    /// </summary>
    [Obsolete("The variable to display was identified using the binary path in the tag. This method of identification is not always ambiguous. Use ISafetyMonitoringManager2 to identify the variable using IAddressInfo")]
    void RegisterVarRef(string stInstancePath, out long lUiId);

    /// <summary>
    /// Provides the value that should be displayed.
    /// </summary>
    /// <param name="lUiId">The unique ID of the UI-element created by the parser.</param>
    /// <param name="ulCurrentCycle">The current cycle count of the monitoring thread.</param>
    /// <param name="tag">The tag for getting the error code.</param>
    /// <returns>The value to display. If it is a negative value it indicates an error.</returns>
    [Obsolete("The variable to display was identified using the binary path in the tag. This method of identification is not always ambiguous. Use ISafetyMonitoringManager2 to identify the variable using IAddressInfo")]
    object GetMonitoringValue(long lUiId, ulong ulCurrentCycle, ISafetyMonitoringTag tag);
  }

  /// <summary>
  /// Reading symbolic paths and variables
  /// </summary>
  [ReleasedInterface()]
  public interface ISafetyMonitoringManager2 : ISafetyMonitoringManager
  {
    /// <summary>
    /// Registers a variable reference that is used in a compiled safety object code.
    /// This method is used in the case that the variables added to the compiled safety object code was not compiled with optimization turned to off.
    /// </summary>
    /// <remarks>
    /// The address information in the compiled safety object code does not contain the the binary path that the <see cref="RegisterVarRef"/> uses to identify a variable.
    /// However, the address information contains the unique ID, managed by Address Collector, to identify the variable.
    /// </remarks>
    /// <param name="addrInfo">The address info that contains the unique ID, managed by Address Collector, of the variable.</param>
    /// <param name="lUiId">The ID of the variable in the UI.</param>
    void RegisterVarRef(IAddressInfo addrInfo, out long lUiId);

    /// <summary>
    /// Provides the value that should be displayed.
    /// </summary>
    /// <param name="lUiId">The unique ID of the UI-element created by the parser.</param>
    /// <param name="ulCurrentCycle">The current cycle count of the monitoring thread.</param>
    /// <param name="tag">The tag for getting the error code.</param>
    /// <param name="addrInfo">The address information used to identify the variable.</param>
    /// <returns>The value to display. If it is a negative value it indicates an error.</returns>
    object GetMonitoringValue(long lUiId, ulong ulCurrentCycle, ISafetyMonitoringTag tag, IAddressInfo addrInfo);
  }

  /// <summary>
  /// Signature for handlers raised when a monitoring cycle has completed. The cycle count passed to
  /// GetMonitoringValue comes from this same monitoring thread.
  /// </summary>
  [ReleasedDelegate()]
  public delegate void MonitoringCycleCompletedEventHandler(object sender, MonitoringCycleCompletedEventArgs e);
}
