namespace Lanrovel.Gui.ParameterToolbox
{
  /// <summary>
  /// Option for parameter deviation resolution
  /// </summary>
  public enum ParameterDeviationResolutionOption
  {
    /// <summary>
    /// Ways to resolve a difference between online and linked offline values.
    /// </summary>
    WriteFromOfflineToOnline,
    WriteFromOnlineToOffline,
    ApplyFactorySetting
  }
}
