/*
 * Extends the project diff comparer with a setup step that takes DiffComparerParams flags, where
 * IgnoreDependencies is the only flag besides None.
 */
namespace PELTELOR.ElreVia.Safety.NWLObject
{
  using PELTELOR.ElreVia.ApplicationObject;
  using PELTELOR.ElreVia.Core;
  using PELTELOR.ElreVia.Core.Log;
  using PELTELOR.ElreVia.Core.Components;
  using PELTELOR.ElreVia.ProjectCompare;

  [ReleasedInterface]
  public interface INWLDiffComparer : IDiffComparer
  {
    void Initialize(DiffComparerParams diffComparerParams);
  }

}
