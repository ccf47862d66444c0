/*
 * Extends IProjectFormat with one call that receives an array of pending IPSChange items.
 */
namespace ELREVIA.ProjectFormat
{
  using PELTELOR.ElreVia.Core;
  using PELTELOR.ElreVia.Core.Components;
  using PELTELOR.ElreVia.Core.Objects;
  [ReleasedInterface()]
  public interface IProjectFormat2 : IProjectFormat
  {
    void ProcessPendingChanges(IPSChange[] pendingChanges);
  }
}
