/*
 * Resolves a side-car Uri from a storage and a project location, reporting success as a bool.
 */
using PELTELOR.ElreVia.Core.Components;

namespace ELREVIA.ProjectFormat.SideCar
{
  using System;

  [ReleasedInterface()]
  public interface IProjectSideCarLocationProvider
  {
    bool GetLocation(IStorage storage, Uri projectLocation, out Uri sideCarLocation);
  }
}
