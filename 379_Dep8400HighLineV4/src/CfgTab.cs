/*
 * Bundles a value with arrays of configuration and parameter entries, keeping the array references
 * as passed.
 */
namespace Dep8400HighLineV4 {
  public struct CfgTab {
    public object Value { get; }
    public CfgDat[] Cfg { get; }
    public ParDat[] Par { get; }

    public CfgTab(object value, CfgDat[] cfg, ParDat[] par) {
      Value = value; Cfg = cfg; Par = par;
    }
  }
}
