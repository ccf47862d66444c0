/*
 * Bundles a table value with its configuration and parameter entry arrays, which are held by
 * reference.
 */
namespace Dep8400TopLineW
{
    public struct CfgTab
    {
        #region Properties

        public object Value { get; }
        public CfgDat[] Cfg { get; }
        public ParDat[] Par { get; }

        #endregion

        public CfgTab(object value, CfgDat[] cfg, ParDat[] par) => (Value, Cfg, Par) = (value, cfg, par);



    }
}
