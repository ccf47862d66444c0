/*
 * Maps a Uri to a local path string for a project.
 */
namespace ELREVIA.ProjectFormat
{
  using System;
  using PELTELOR.ElreVia.Core.Components;
  [ReleasedInterface()]
  public interface IProjectLocalPathProvider
  {
    string GetLocalPathFor(Uri url);
  }
}
