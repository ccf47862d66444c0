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
        EditingWithoutRuntime = 2,

        /// <summary>No feature: the profile manager's search for the oldest profile then asks only for a main element
        /// library of 3.3.2 or newer.</summary>
        None = -1,

        /// <summary>The profile's element libraries (3.4 or newer) support the controls list.</summary>
        ContList = 3
    }
}
