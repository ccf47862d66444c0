namespace PELTELOR.ElreVia.VisualPaintCommands
{
    /// <summary>
    /// Holds singleton instances for visualization profile version dependent things.
    /// </summary>
    static class VisualizationProfileVersions
    {
        /// <summary>
        /// True if visualization profile version is greater equal than V3.5.11.0
        /// </summary>
        internal static bool GE_V35_11
        {
            // The value is read from the profile on every access and is not cached.
            get
            {
                return APEnvironment.VisualizationProfileMgr.VisualizationProfileVersionGreaterEq(3, 5, 11, 0);
            }
        }
    }

}
