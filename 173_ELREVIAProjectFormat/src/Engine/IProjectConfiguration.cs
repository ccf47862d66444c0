/*
 * Describes a project to open or create as a path plus an array of attribute Guids.
 */
namespace ELREVIA.ProjectFormat.Engine
{
  using System;
  using PELTELOR.ElreVia.Core;
  using PELTELOR.ElreVia.Core.Components;
  using PELTELOR.ElreVia.Core.Objects;

  [ReleasedInterface()]
  public interface IProjectConfiguration
  {
    Guid[] Attributes { get; }
    string Path { get; }
  }
}
