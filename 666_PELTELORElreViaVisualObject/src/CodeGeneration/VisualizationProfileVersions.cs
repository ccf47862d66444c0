// VisualizationProfileVersions.cs

using System.Xml.Xsl;
using System.Xml.XPath;
using C = PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;


namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
    /// <summary>
    /// Each property asks the visualization profile manager again on every read and caches nothing,
    /// so results follow the profile active at that moment. The four arguments are compared as
    /// version parts.
    /// </summary>
    internal static class VisualizationProfileVersions
    {
        internal static bool GE_V35_6
        {
            get { return APEnvironment.VisualizationProfileMgr.VisualizationProfileVersionGreaterEq(3, 5, 6, 0); }
        }

        internal static bool GE_V35_7
        {
            get { return APEnvironment.VisualizationProfileMgr.VisualizationProfileVersionGreaterEq(3, 5, 7, 0); }
        }

        internal static bool GE_V35_8
        {
            get { return APEnvironment.VisualizationProfileMgr.VisualizationProfileVersionGreaterEq(3, 5, 8, 0); }
        }

        internal static bool GE_V35_9
        {
            get { return APEnvironment.VisualizationProfileMgr.VisualizationProfileVersionGreaterEq(3, 5, 9, 0); }
        }

        internal static bool GE_V35_9_30
        {
            get { return APEnvironment.VisualizationProfileMgr.VisualizationProfileVersionGreaterEq(3, 5, 9, 30); }
        }

        internal static bool GE_V35_10
        {
            get { return APEnvironment.VisualizationProfileMgr.VisualizationProfileVersionGreaterEq(3, 5, 10, 0); }
        }

        /// <summary>
        /// The exact negation of GE_V35_10, written out as its own query.
        /// </summary>
        internal static bool LT_V35_10
        {
            get { return !APEnvironment.VisualizationProfileMgr.VisualizationProfileVersionGreaterEq(3, 5, 10, 0); }
        }

        internal static bool GE_V35_11
        {
            get { return APEnvironment.VisualizationProfileMgr.VisualizationProfileVersionGreaterEq(3, 5, 11, 0); }
        }

        internal static bool GE_V35_12
        {
            get { return APEnvironment.VisualizationProfileMgr.VisualizationProfileVersionGreaterEq(3, 5, 12, 0); }
        }

        internal static bool GE_V35_13
        {
            get { return APEnvironment.VisualizationProfileMgr.VisualizationProfileVersionGreaterEq(3, 5, 13, 0); }
        }

        internal static bool GE_V35_14
        {
            get { return APEnvironment.VisualizationProfileMgr.VisualizationProfileVersionGreaterEq(3, 5, 14, 0); }
        }
        
        internal static bool GE_V35_15
        {
            get { return APEnvironment.VisualizationProfileMgr.VisualizationProfileVersionGreaterEq(3, 5, 15, 0); }
        }

        internal static bool GE_V35_16
        {
            get { return APEnvironment.VisualizationProfileMgr.VisualizationProfileVersionGreaterEq(3, 5, 16, 0); }
        }

        internal static bool GE_V35_17
        {
            get { return APEnvironment.VisualizationProfileMgr.VisualizationProfileVersionGreaterEq(3, 5, 17, 0); }
        }

        /// <summary>
        /// Defined through GE_V35_16, so the two can never disagree.
        /// </summary>
        internal static bool LT_V35_16 
        {
            get { return !GE_V35_16; }
        }

        internal static bool GE_V35_14_30
        {
            get { return APEnvironment.VisualizationProfileMgr.VisualizationProfileVersionGreaterEq(3, 5, 14, 30); }
        }

        /// <summary>
        /// Simply follows GE_V35_14, so changing that version test also changes where this one
        /// switches on.
        /// </summary>
        internal static bool OVERLAY_DEV
        {
            get
            {
                return GE_V35_14;
            }
        }

        /// <summary>
        /// Defined through GE_V35_13.
        /// </summary>
        internal static bool LT_V35_13
        {
            get { return !GE_V35_13; }
        }

        /// <summary>
        /// Same pattern as the others, with the threshold at 3.5.18.0.
        /// </summary>
        internal static bool GE_V35_18
        {
            get { return APEnvironment.VisualizationProfileMgr.VisualizationProfileVersionGreaterEq(3, 5, 18, 0); }
        }
    }
}
