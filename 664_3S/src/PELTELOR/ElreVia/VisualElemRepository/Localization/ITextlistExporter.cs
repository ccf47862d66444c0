/*
 * Declares a text list export for a profile to a path, optionally with localization and a default
 * language, reporting through a message consumer.
 */
using PELTELOR.ElreVia.MessageStorage;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualElemRepository.Localization {
    [ReleasedInterface]
    public interface ITextlistExporter {
        bool Export( IMessageConsumer messageConsumer, IVisualizationProfile profile, string stPath, bool bExportLocalization, string stDefaultLanguage );
    }
}
