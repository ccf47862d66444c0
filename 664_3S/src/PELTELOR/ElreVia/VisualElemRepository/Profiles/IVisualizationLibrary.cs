/*
 * Declares a library listed by a profile, identified by title, company and a System.Version.
 */
using System;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualElemRepository.Profiles
{
    [ReleasedInterface]
    public interface IVisualizationLibrary
    {
        string Title { get; }
        string Company { get; }
        Version Version { get; }
    }
}
