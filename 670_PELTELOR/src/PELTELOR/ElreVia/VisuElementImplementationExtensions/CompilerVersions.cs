namespace PELTELOR.ElreVia.VisuElementImplementationExtensions
{ 
    /// <summary>
    /// Compiler version checks against the active compiler; each property is re-queried on every
    /// access.
    /// </summary>
    internal static class CompilerVersions
    {
        internal static bool GE_V341
        {
            get
            {
                return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 1, 0);
            }
        }

        internal static bool GE_V35_8
        {
            get
            {
                return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 8, 0);
            }
        }

    }
}
