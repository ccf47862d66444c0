using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualElemRepository.Profiles
{
    /// <summary>Represents the feature flags which every visualization profile supports.
    /// </summary>
    public enum VisualizationProfileFeatures
    {
        /// <summary>The profile supports the integrated visualization.
        /// </summary>
        [ReleasedEnumMember]
        IntegratedVisualization = 0,

        /// <summary>The profile supports webvisualization on the client.
        /// </summary>
        [ReleasedEnumMember]
        WebvisualizationOnClient = 1,

        /// <summary>The visualizations of this profile can be edited without any form of running visualization
        /// </summary>
        [ReleasedEnumMember]
        EditingWithoutRuntime = 2
    }
}
