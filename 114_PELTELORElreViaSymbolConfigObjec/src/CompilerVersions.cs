/*
 * Answers whether the primary project's compiler is at least a given version by asking the host's
 * compiler version manager each time a property is read. Nothing is cached, so a changed compiler
 * version counts from the next read on. Each single-version property hands its four parts to
 * GreaterEq, and one combined property joins two of them into a range that spans two service
 * packs. A separate getter fetches the version itself and turns any failure into null.
 */
using System;
using System.Diagnostics;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.SymbolConfigObject
{
    /// <summary>
    /// The compiler versions the symbol configuration distinguishes, asked of the compiler version
    /// manager on every read (the project's compiler version can change at any time). The name
    /// spells the version: GE_V35_14_20 is 3.5.14.20, GE_V33_1_1_HF1 is 3.3.1.11.
    /// </summary>
    internal static class CompilerVersions
    {
        internal static bool GE_V33_1_1_HF1 { get { return GreaterEq(3, 3, 1, 11); } }
        internal static bool GE_V35_1 { get { return GreaterEq(3, 5, 1, 0); } }
        internal static bool GE_V35_5_0 { get { return GreaterEq(3, 5, 5, 0); } }
        internal static bool GE_V35_5_50 { get { return GreaterEq(3, 5, 5, 50); } }
        internal static bool GE_V35_6_0 { get { return GreaterEq(3, 5, 6, 0); } }
        internal static bool GE_V35_6_40 { get { return GreaterEq(3, 5, 6, 40); } }
        internal static bool GE_V35_7_0 { get { return GreaterEq(3, 5, 7, 0); } }
        internal static bool GE_V35_7_10 { get { return GreaterEq(3, 5, 7, 10); } }
        internal static bool GE_V35_7_40 { get { return GreaterEq(3, 5, 7, 40); } }
        internal static bool GE_V35_7_51 { get { return GreaterEq(3, 5, 7, 51); } }
        internal static bool GE_V35_8_0 { get { return GreaterEq(3, 5, 8, 0); } }
        internal static bool GE_V35_8_30 { get { return GreaterEq(3, 5, 8, 30); } }
        internal static bool GE_V35_9_0 { get { return GreaterEq(3, 5, 9, 0); } }
        internal static bool GE_V35_10_0 { get { return GreaterEq(3, 5, 10, 0); } }
        internal static bool GE_V35_11_0 { get { return GreaterEq(3, 5, 11, 0); } }
        internal static bool GE_V35_11_10 { get { return GreaterEq(3, 5, 11, 10); } }
        internal static bool GE_V35_11_50 { get { return GreaterEq(3, 5, 11, 50); } }
        internal static bool GE_V35_12_0 { get { return GreaterEq(3, 5, 12, 0); } }
        internal static bool GE_V35_12_10 { get { return GreaterEq(3, 5, 12, 10); } }
        internal static bool GE_V35_12_50 { get { return GreaterEq(3, 5, 12, 50); } }
        internal static bool GE_V35_12_80 { get { return GreaterEq(3, 5, 12, 80); } }
        internal static bool GE_V35_13_0 { get { return GreaterEq(3, 5, 13, 0); } }
        internal static bool GE_V35_13_10 { get { return GreaterEq(3, 5, 13, 10); } }
        internal static bool GE_V35_14_0 { get { return GreaterEq(3, 5, 14, 0); } }
        internal static bool GE_V35_14_20 { get { return GreaterEq(3, 5, 14, 20); } }
        internal static bool GE_V35_15_0 { get { return GreaterEq(3, 5, 15, 0); } }
        internal static bool GE_V35_16_0 { get { return GreaterEq(3, 5, 16, 0); } }

        /// <summary>
        /// 3.5.13.10 and later, or a 3.5.12 from patch 50 on.
        /// </summary>
        internal static bool GE_V35_13_10_OR_GE_V35_12_50
        {
            get { return GE_V35_13_10 || (GE_V35_12_50 && !GE_V35_13_0); }
        }

        /// <summary>
        /// The compiler version of the primary project, for messages and file names only; the
        /// rules ask the GE_ properties.
        /// </summary>
        internal static Version ActiveCompilerVersionForDiagnosticsOnly
        {
            get
            {
                // Any exception from the host is traced and swallowed, so callers must expect null
                // rather than an exception.
                try
                {
                    // The cast gives null when the manager lacks ICompilerVersionManager7; that
                    // case, like a missing primary project, falls through to null.
                    var manager = APEnvironment.CompilerVersionMgr as ICompilerVersionManager7;
                    var project = APEnvironment.Engine.Projects.PrimaryProject;
                    if (manager != null && project != null)
                        return manager.CompilerVersionToUse(project.Handle);
                }
                catch (Exception ex)
                {
                    Trace.WriteLine(ex);
                }
                return null;
            }
        }

        private static bool GreaterEq(int nMajor, int nMinor, int nServicePack, int nPatch)
        {
            return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(nMajor, nMinor, nServicePack, nPatch);
        }
    }
}
