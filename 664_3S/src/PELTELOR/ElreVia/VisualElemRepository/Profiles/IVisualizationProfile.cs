/*
 * Declares the layered profile contract: a named, archivable profile with its libraries and a
 * computed long compatibility id. The second version adds its repository profile, and the third
 * adds an interface-version check against an extension and profile information.
 */
using PELTELOR.ElreVia.VisualElemRepository.Profiles;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.MessageStorage;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualElemRepository.Profiles
{
    [ReleasedInterface]
    public interface IVisualizationProfile : IArchivable
    {
		string Name { get; }
        IVisualizationLibrary[] Libraries { get; }
        long CalculateCompatibilityId();
    }

    [ReleasedInterface]
    public interface IVisualizationProfile2 : IVisualizationProfile, IArchivable
    {
        IRepositoryProfile RepositoryProfile { get; }
    }

    [ReleasedInterface]
    public interface IVisualizationProfile3 : IVisualizationProfile2, IVisualizationProfile, IArchivable
    {
        /// <summary>
        /// Takes an extension, which itself derives from IVisualizationProfile3, so extensions can
        /// be checked against one another as well as against plain profiles.
        /// </summary>
        bool IsInterfaceVersionCompatible( IVisualizationExtension toCompare );
        IProfileInformation ProfileInfo2 { get; }
    }
}
