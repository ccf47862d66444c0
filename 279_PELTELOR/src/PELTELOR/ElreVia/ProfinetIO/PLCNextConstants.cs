namespace PELTELOR.ElreVia.ProfinetIO
{

  /// <summary>
  /// Constants for the PLCNext device editor
  /// </summary>
  public static class PLCNextConstants
  {
    /// <summary>
    /// Bus and module type numbers identify PLCNext connectors. MODULE_TYPE is the value the
    /// factory matches on.
    /// </summary>
    public static readonly int BUS_TYPE = 298;

    public static readonly int MODULE_TYPE = 299;

    public static readonly uint MAXFRAMESIZE = 1024;
  }
}
