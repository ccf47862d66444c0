namespace ELREVIA.ProjectFormat
{
  using _3S.ElreVia.Core;
  using _3S.ElreVia.Core.Components;
  using _3S.ElreVia.Core.Objects;
  /// <summary>
  /// Format that can take pending changes applied to it.
  /// </summary>
  [ReleasedInterface()]
  public interface IProjectFormat2 : IProjectFormat
  {
    void ProcessPendingChanges(IPSChange[] pendingChanges);
  }
}
