namespace PELTELOR.ElreVia.Safety
{
  using PELTELOR.ElreVia.Core.Components;

  /// <summary>
  /// Implemented by any library that wants to get a notification when user saves the safety program.
  /// Useful to keep dependend information (parameters, device) consistent.
  /// </summary>
  [ReleasedInterface()]
  public interface ISafetyProgramChangedHandler
  {
    /// <summary>
    /// Gets called when user saves the safety program. Here, checks can be done, if interface is still consistent
    /// to potential references to it (e.g. in parameters).
    /// </summary>
    void HandleProgramChange();
  }
}
