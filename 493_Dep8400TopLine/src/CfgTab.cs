/*
 * Groups one value with the configuration and parameter entries that belong to it, in a read-only
 * struct.
 */
namespace Dep8400TopLine
{
    public struct CfgTab
    {
        #region Parameter Load Tab Accessors
        public object Value { get; }
        public CfgDat[] Cfg { get; }
        public ParDat[] Par { get; }
        #endregion

        /// <summary>
        /// The arrays are stored as given, so later changes to them stay visible here.
        /// </summary>
        public CfgTab(object value, CfgDat[] cfg, ParDat[] par)
        {
            Value = value;
            Cfg = cfg;
            Par = par;
        }
    }
}
