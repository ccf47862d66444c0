namespace ELREVIA.ProjectFormat.Engine
{
  using System;
  using _3S.ElreVia.Core;
  using _3S.ElreVia.Core.Components;
  using _3S.ElreVia.Core.Objects;

  /// <summary>
  /// Where a project lives and the attribute guids it is opened or created with.
  /// </summary>
  [ReleasedInterface()]
  public interface IProjectConfiguration
  {
    Guid[] Attributes { get; }
    string Path { get; }
  }
}
