using System;
using PELTELOR.ElreVia.Safety.NWLObject;

namespace PELTELOR.ElreVia.Safety.NWLImplementation
{
    //6.0: Replicas further called Flags, already containing the extensible attribute
    internal static class AdVanguardFlags
    {
        /// <summary>
        /// Does nothing; the flag is not stored.
        /// </summary>
        public static void SetFlagsExtensible(IFlags flags, bool bExtensible)
        {
        }

        /// <summary>
        /// Always returns false, whatever was passed to SetFlagsExtensible.
        /// </summary>
        public static bool GetFlagsExtensible(IFlags flags)
        {
            bool result = false;
            return result;
        }
    }
}
