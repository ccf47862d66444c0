/*
 * Named shortcuts for checking whether the active visualization profile is at least a given
 * version. Each read asks APEnvironment.VisualProfileMgr again, and nothing is cached.
 */
namespace PELTELOR.ElreVia.VisualElem
{
  static class VisualizationProfileVersions
  {
    internal static bool GE_V35_10
    {
      get
      {
        return APEnvironment.VisualProfileMgr.VisualizationProfileVersionGreaterEq(3, 5, 10, 0);
      }
    }

    internal static bool GE_V35_11
    {
      get
      {
        return APEnvironment.VisualProfileMgr.VisualizationProfileVersionGreaterEq(3, 5, 11, 0);
      }
    }


    internal static bool GE_V35_12
    {
      get
      {
        return APEnvironment.VisualProfileMgr.VisualizationProfileVersionGreaterEq(3, 5, 12, 0);
      }
    }

    internal static bool GE_35_14
    {
      get
      {
        return APEnvironment.VisualProfileMgr.VisualizationProfileVersionGreaterEq(3, 5, 14, 0);
      }
    }

    internal static bool GE_V35_15
    {
      get
      {
        return APEnvironment.VisualProfileMgr.VisualizationProfileVersionGreaterEq(3, 5, 15, 0);
      }
    }

    /// <summary>
    /// Returns exactly the value of GE_35_14.
    /// </summary>
    internal static bool OVERLAY_DEV
    {
      get
      {
        return GE_35_14;
      }
    }

    /// <summary>
    /// Negation of GE_V35_15, so both come from the same comparison; a 3.5.14 profile, for example,
    /// gives true here.
    /// </summary>
    internal static bool LT_V35_15
    {
      get
      {
        return !GE_V35_15;
      }
    }
  }
}
