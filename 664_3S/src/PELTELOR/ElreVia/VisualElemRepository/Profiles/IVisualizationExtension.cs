/*
 * Declares a visualization extension as a full archivable profile, with all three profile
 * interfaces, plus vendor, version, display name and file name. It also has a settable Active flag
 * and a settable profile link path, and the second version adds whether a device activated it.
 */
using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElemRepository.Html5Controls;
using PELTELOR.ElreVia.MessageStorage;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualElemRepository.Profiles
{
    [ReleasedInterface]
    public interface IVisualizationExtension : IVisualizationProfile3, IVisualizationProfile2, IVisualizationProfile, IArchivable
    {
        string Company { get; }
        string Version { get; }
        bool Active { get; set; }
        string DisplayName { get; }
        string FileName { get; }
        string ProfilePathToLink { get; set; }
    }

    [ReleasedInterface]
    public interface IVisualizationExtension2 : IVisualizationExtension, IVisualizationProfile3, IVisualizationProfile2, IVisualizationProfile, IArchivable
    {
        bool ActivatedByDevice { get; set; }
    }
}
