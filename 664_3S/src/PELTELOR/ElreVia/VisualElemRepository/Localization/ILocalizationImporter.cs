/*
 * Declares a localization import that takes a repository source, a profile and a path, reports
 * through a message consumer and returns a bool.
 */
using PELTELOR.ElreVia.VisualElemRepository.Profiles;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualElemRepository.Localization {
    [ReleasedInterface]
    public interface ILocalizationImporter
    {
        bool Import( IMessageConsumer messageConsumer, IRepositorySource src, IVisualizationProfile profile, string stPath );
    }
}
