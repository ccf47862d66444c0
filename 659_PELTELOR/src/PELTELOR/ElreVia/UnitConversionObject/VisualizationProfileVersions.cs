using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ApplicationObject;

namespace PELTELOR.ElreVia.UnitConversionObject
{
    #region static class VisualizationProfileVersions
    /// <summary>
    /// Class to provide a visualization profile version helper.
    /// For feature download without online change it is important to 
    /// keep version information which is the actual implementation. 
    /// </summary>
    static class VisualizationProfileVersions
    {
        /// <summary>
        /// Returns true if the current visualization profile version implement the needed profile version or above.
        /// Needed profile version:
        ///  V3.5.10: online change feature
        /// </summary>
        internal static bool GE_V35_10
        {
            get { return APEnvironment.VisualProfileMgr.VisualizationProfileVersionGreaterEq(3, 5, 10, 0); }
        }

    }
    #endregion
}
