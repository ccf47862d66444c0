namespace PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration
{
    /// <summary>
    /// Version gates for emitted code. Each property queries the compiler version manager on every
    /// access and caches nothing, so the answer follows whichever compiler version is active at the
    /// time of the call.
    /// </summary>
    internal static class CompilerVersions
    {
        /// <summary>
        /// "CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 0, 0)"<br/>
        /// The flag returns true for V3.5-compilers and higher versions.
        /// </summary>
        internal static bool GE_V35
        {
            get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 0, 0); }
        }


        /// <summary>
        /// "CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 1, 0)"<br/>
        /// The flag returns true for V3.5.1-compilers and higher versions.
        /// </summary>
        internal static bool GE_V35_1
        {
            // Gates the dummy member of the alarm group enumeration and the lower end of the data
            // source attribute window.
            get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 1, 0); }
        }

        /// <summary>
        /// "CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 3, 0)"<br/>
        /// The flag returns true for V3.5.3-compilers and higher versions.
        /// </summary>
        internal static bool GE_V35_3
        {
            get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 3, 0); }
        }

        /// <summary>
        /// "CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 3, 40)"<br/>
        /// The flag returns true for V3.5.3.40-compilers and higher versions.
        /// </summary>
        internal static bool GE_V35_3_40
        {
            get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 3, 40); }
        }

        /// <summary>
        /// "CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 4, 0)"<br/>
        /// The flag returns true for V3.5.4-compilers and higher versions.
        /// </summary>
        internal static bool GE_V35_4
        {
            get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 4, 0); }
        }

        /// <summary>
        /// "CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 5, 0)"<br/>
        /// The flag returns true for V3.5.5-compilers and higher versions.
        /// </summary>
        internal static bool GE_V35_5
        {
            get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 5, 0); }
        }

        /// <summary>
        /// "CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 1, 0)"<br/>
        /// The flag returns true for compilers less than V3.5.1.
        /// </summary>
        internal static bool LT_V35_1
        {
            // Always the exact negation of GE_V35_1 for the same active version: true for a
            // 3.5.0.x compiler, false for 3.5.1.0.
            get { return !APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 1, 0); }
        }

        /// <summary>
        /// "CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 6, 0)"<br/>
        /// The flag returns true for V3.5.6-compilers and higher versions.
        /// </summary>
        internal static bool GE_V35_6
        {
            get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 6, 0); }
        }

        /// <summary>
        /// "CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 8, 0)"<br/>
        /// The flag returns true for V3.5.8-compilers and higher versions.
        /// </summary>
        internal static bool GE_V35_8
        {
            get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 8, 0); }
        }

        /// <summary>
        /// "CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 8, 30)"<br/>
        /// The flag returns true for V3.5.8.30-compilers and higher versions.
        /// </summary>
        internal static bool GE_V35_8_30
        {
            get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 8, 30); }
        }

        /// <summary>
        /// "CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 9, 0)"<br/>
        /// The flag returns true for V3.5.9-compilers and higher versions.
        /// </summary>
        internal static bool GE_V35_9
        {
            get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 9, 0); }
        }

        /// <summary>
        /// "CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 9, 50)"<br/>
        /// The flag returns true for V3.5.9.50-compilers and higher versions.
        /// </summary>
        internal static bool GE_V35_9_50
        {
            get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 9, 50); }
        }

        /// <summary>
        /// "CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 10, 0)"<br/>
        /// The flag returns true for V3.5.10-compilers and higher versions.
        /// </summary>
        internal static bool GE_V35_10
        {
            // The parts are passed as integers, so 3.5.10 counts as higher than 3.5.9.
            get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 10, 0); }
        }

        /// <summary>
        /// "CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 10, 10)"<br/>
        /// The flag returns true for V3.5.10.10-compilers and higher versions.
        /// </summary>
        internal static bool GE_V35_10_10
        {
            get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 10, 10); }
        }

        /// <summary>
        /// "CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 11, 0)"<br/>
        /// The flag returns true for V3.5.11-compilers and higher versions.
        /// </summary>
        internal static bool GE_V35_11
        {
            get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 11, 0); }
        }

        /// <summary>
        /// "CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 11, 10)"<br/>
        /// The flag returns true for V3.5.11.10-compilers and higher versions.
        /// </summary>
        internal static bool GE_V35_11_10
        {
            get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 11, 10); }
        }

        /// <summary>
        /// "CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 12, 0)"<br/>
        /// The flag returns true for V3.5.12-compilers and higher versions.
        /// </summary>
        internal static bool GE_V35_12
        {
            get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 12, 0); }
        }

        /// <summary>
        /// "CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 13, 0)"<br/>
        /// The flag returns true for V3.5.13-compilers and higher versions.
        /// </summary>
        internal static bool GE_V35_13
        {
            get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 13, 0); }
        }

        /// <summary>
        /// "CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 14, 0)"<br/>
        /// The flag returns true for V3.5.14-compilers and higher versions.
        /// </summary>
        internal static bool GE_V35_14
        {
            get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 14, 0); }
        }

        /// <summary>
        /// "CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 15, 0)"<br/>
        /// The flag returns true for V3.5.15-compilers and higher versions.
        /// </summary>
        internal static bool GE_V35_15
        {
            get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 15, 0); }
        }

        /// <summary>
        /// "CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 15, 0)"<br/>
        /// The flag returns true for compilers less than V3.5.15.
        /// </summary>
        internal static bool LT_V35_15
        {
            // Exact negation of GE_V35_15; both call the same check with 3.5.15.0.
            get { return !APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 15, 0); }
        }

        /// <summary>
        /// "CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 16, 0)"<br/>
        /// The flag returns true for V3.5.16-compilers and higher versions.
        /// </summary>
        internal static bool GE_V35_16
        {
            get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 16, 0); }
        }

        /// <summary>
        /// "CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 17, 0)"<br/>
        /// The flag returns true for V3.5.17-compilers and higher versions.
        /// </summary>
        internal static bool GE_V35_17
        {
            // Upper bound of the data source attribute window. The compatibility attributes in
            // OriginalDataSourceTypeGenerator and AbstractDataSourceLanguageModelProvider are
            // emitted only while GE_V35_1 is true and this is false.
            get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 17, 0); }
        }
    }
}
