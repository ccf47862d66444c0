// Written from its caller (the data source editor): the data source component's features (trend, trace, alarms)
// asked of a data source's provider settings, whose own feature check names the provider's features.
using PELTELOR.ElreVia.DataSourcesObject;
using PELTELOR.ElreVia.DataSourcesObject.Provider;

namespace PELTELOR.ElreVia.VisualElem.RendererEditor.DataSource
{
    internal static class DataSourceFeatureSupport
    {
        /// <summary>
        /// Whether the data source serves the component feature: a provider that names a feature of the same name
        /// answers for it; the others serve the data source component's features.
        /// </summary>
        internal static bool SupportsFeature(this IProviderSettings settings, DataSourcesObject.EFeatures eFeature)
        {
            DataSourcesObject.Provider.EFeatures eProviderFeature;
            if (System.Enum.TryParse(eFeature.ToString(), out eProviderFeature))
                return settings.SupportsFeature(eProviderFeature);
            return true;
        }
    }
}
