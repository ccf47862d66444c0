namespace PELTELOR.ElreVia.VisuElementImplementationExtensions
{ 
    /// <summary>
    /// Visualization profile version check; re-queried on every access.
    /// </summary>
    internal static class VisualizationProfileVersions
    {
        internal static bool GE_V35_14
        {
            get
            {
                return APEnvironment.VisualizationProfileMgr.VisualizationProfileVersionGreaterEq(3, 5, 14, 0);
            }
        }
    }
}
