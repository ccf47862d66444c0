
namespace PELTELOR.ElreVia.VisualEditor
{
    /// <summary>
    /// Functionality dependent on the build version of the compiler
    /// </summary>
    public static class CompilerVersions
    {
        /// <summary>
        /// Check if compiler version lower V3.4
        /// </summary>
        public static bool LT_V34 { get { return !APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 0, 0); } }

        /// <summary>
        /// Check if compiler version greater or equal than V3.5.6
        /// </summary>
        public static bool GE_V35_6 { get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 6, 0); } }

        /// <summary>
        /// Check if compiler version greater or equal than V3.5.9
        /// </summary>
        public static bool GE_V35_9 { get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 9, 0); } }

        /// <summary>
        /// Check if compiler version greater or equal than V3.5.10
        /// </summary>
        public static bool GE_V35_10 { get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 10, 0); } }

        /// <summary>
        /// Check if compiler version greater or equal than V3.5.12
        /// </summary>
        public static bool GE_V35_12 { get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 12, 0); } }

        /// <summary>
        /// Check if compiler version greater or equal than V3.5.16.30
        /// </summary>
        public static bool GE_V35_16_30 { get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 16, 30); } }

        /// <summary>
        /// Check if compiler version greater or equal than V3.5.18
        /// </summary>
        public static bool GE_V35_18 { get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 18, 0); } }
    }
}
