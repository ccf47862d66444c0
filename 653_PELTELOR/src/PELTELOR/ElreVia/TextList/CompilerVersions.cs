/*
 * Answers whether the active compiler version is at least a given four-part version, so text-list
 * code can switch behaviour by version. Each property asks APEnvironment.CompilerVersionMgr again
 * on every read, and nothing is cached here. The System.Version fields hold some of the same
 * thresholds as values.
 */
namespace PELTELOR.ElreVia.TextList
{
  static public class CompilerVersions
  {
    private static readonly System.Version V33_0_20 = new System.Version(3, 3, 0, 20);
    private static readonly System.Version V33_1_40 = new System.Version(3, 3, 1, 40);
    public static readonly System.Version V33_2_0 = new System.Version(3, 3, 2, 0);
    public static readonly System.Version V34 = new System.Version(3, 4, 0, 0);
    public static readonly System.Version V34_3_10 = new System.Version(3, 4, 3, 10);
    public static readonly System.Version V35_3 = new System.Version(3, 5, 3, 0);
    private static readonly System.Version V35_5 = new System.Version(3, 5, 5, 0);

    public static bool GE_V33_0_20
    {
      get
      {
        return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 3, 0, 20);
      }
    }

    public static bool GE_V33_2
    {
      get
      {
        return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 3, 2, 0);
      }
    }

    public static bool V33_1_40_ACTIVE
    {
      get
      {
        return (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 3, 1, 40) && !GE_V33_2) || GE_34;
      }
    }

    public static bool GE_34
    {
      get
      {
        return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 0, 0);
      }
    }

    public static bool GE_V34_3_10
    {
      get
      {
        return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 3, 10);
      }
    }

    public static bool GE_V35_3
    {
      get
      {
        return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 3, 0);
      }
    }

    public static bool GE_V35_5
    {
      get
      {
        return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 5, 0);
      }
    }
    
    internal static bool GE_V35_6
    {
      get
      {
        return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 6, 0);
      }
    }

    internal static bool GE_V35_7
    {
      get
      {
        return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 7, 0);
      }
    }

    internal static bool GE_V35_9
    {
      get
      {
        return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 9, 0);
      }
    }

    internal static bool GE_V35_13
    {
      get
      {
        return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 13, 0);
      }
    }

    internal static bool GE_V35_17
    {
      get
      {
        return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 17, 0);
      }
    }

    internal static bool LT_V35_21
    {
      get
      {
        return !APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 21, 0);
      }
    }
  }
}
