/*
 * Describes the input for building a project: a creation context bundles a format, a source and a
 * location context. A factory can test a configuration and storage pair and then build a context
 * from it. Location contexts grow by inheritance, from a Uri, to an added stream, and for V3 to a
 * stream name and a profile as well.
 */
namespace ELREVIA.ProjectFormat.ProjectContext
{
  using System;
  using PELTELOR.ElreVia.Core;
  using PELTELOR.ElreVia.Core.Components;
  using PELTELOR.ElreVia.Core.Objects;
  using ELREVIA.ProjectFormat.Engine;

  [ReleasedInterface()]
  public interface IProjectCreationContext
  {
    IProjectFormat Format { get; }
    IProjectSource Source { get; }
    IProjectContext ProjectContext { get; }
  }

  [ReleasedInterface()]
  public interface IProjectContext
  {
    Uri Location { get; }
  }

  [ReleasedInterface()]
  public interface IProjectContextSupportsProfile
  {
    Profile Profile { get; }
    string ProfileName { get; }
  }

  [ReleasedInterface()]
  public interface IProjectCreationContextFactory
  {
    bool SupportsConfiguration(IProjectConfiguration configuration, IStorage storage);

    IProjectCreationContext CreateContext(IProjectConfiguration configuration, IStorage storage);
  }

  [ReleasedInterface()]
  public interface IStreamBasedProjectContext : IProjectContext
  {
    System.IO.Stream Stream { get; }
  }

  /// <summary>
  /// A V3 context thus exposes Location, Stream, Profile, ProfileName and StreamName.
  /// </summary>
  [ReleasedInterface()]
  public interface IV3ProjectContext : IStreamBasedProjectContext, IProjectContextSupportsProfile
  {
    string StreamName { get; }
  }
}
