using System;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.SymbolConfigObject
{
    internal static class SymbolConfigHelper
    {
        /// <summary>
        /// True when the object is written for a storage version older than the given one, so the
        /// older layout must be written.
        /// </summary>
        internal static bool CheckObjectVersionLessThan(IArchiveVersionInfo info, object obj, Version version)
        {
            Version target = info.GetTargetVersion(obj);
            return target != null && target < version;
        }
    }
}
