/*
 * Formats NamespaceNodeFlags values as text and memoizes each result in static dictionaries.
 * GetIecRepresentation gives a 16# hex number followed by the flag names in an IEC comment, and
 * GetXmlRepresentation gives the flag names separated by spaces for XML attributes. When the
 * GE_V35_10_0 check does not hold, three exported-variable flags are replaced by their Bogus
 * counterparts in the number, while the comment keeps the names of the flags as passed in.
 */
using System.Collections.Generic;

namespace PELTELOR.ElreVia.SymbolConfigObject.NewCodeGen
{
    /// <summary>
    /// This class handles the buggy implementation of the ToString Method in the first 3.5.x compilers
    /// </summary>
    internal static class NamespaceFlagFormatter
    {
        /// <summary>
        /// One cache per output format: remapped IEC strings, plain IEC strings and XML strings.
        /// </summary>
        private static readonly Dictionary<NamespaceNodeFlags, string> _iecCacheBogus = new Dictionary<NamespaceNodeFlags, string>();
        private static readonly Dictionary<NamespaceNodeFlags, string> _iecCache = new Dictionary<NamespaceNodeFlags, string>();
        private static readonly Dictionary<NamespaceNodeFlags, string> _xmlCache = new Dictionary<NamespaceNodeFlags, string>();

        internal static string GetIecRepresentation(NamespaceNodeFlags flags)
        {
            if (CompilerVersions.GE_V35_10_0)
            {
                string cachedResult;
                if (_iecCache.TryGetValue(flags, out cachedResult))
                {
                    return cachedResult;
                }

                ulong valueAsUint64 = (ulong)flags;
                string comment = flags.ToString();

                // {0:X} prints the value in uppercase hexadecimal without leading zeros, so a
                // value of 255 gives 16#FF followed by the names in (* *).
                cachedResult = string.Format("16#{0:X} (*{1}*)", valueAsUint64, comment);
                _iecCache[flags] = cachedResult;
                return cachedResult;
            }
            else
            {
                string cachedResult;
                if (_iecCacheBogus.TryGetValue(flags, out cachedResult))
                {
                    return cachedResult;
                }

                // Names are taken before the remapping below, so only the number reflects the
                // Bogus flags.
                string comment = flags.ToString();

                //Bogus flag values of V3.5.7.0 - V3.5.10.9
                if (flags.HasFlag(NamespaceNodeFlags.ExportedVariableFlag))
                {
                    flags &= ~NamespaceNodeFlags.ExportedVariableFlag;
                    flags |= NamespaceNodeFlags.ExportedVariableFlagBogus;
                }
                if (flags.HasFlag(NamespaceNodeFlags.ExportedStaticVariableFlag))
                {
                    flags &= ~NamespaceNodeFlags.ExportedStaticVariableFlag;
                    flags |= NamespaceNodeFlags.ExportedStaticVariableFlagBogus;
                }
                if (flags.HasFlag(NamespaceNodeFlags.ExportedPropertyVariableFlag))
                {
                    flags &= ~NamespaceNodeFlags.ExportedPropertyVariableFlag;
                    flags |= NamespaceNodeFlags.ExportedPropertyVariableFlagBogus;
                }

                ulong valueAsUint64 = (ulong)flags;

                cachedResult = string.Format("16#{0:X} (*{1}*)", valueAsUint64, comment);
                _iecCacheBogus[flags] = cachedResult;
                return cachedResult;
            }
        }

        internal static string GetXmlRepresentation(NamespaceNodeFlags flags)
        {
            // None is answered before the cache is consulted and is never stored in it.
            if (flags == NamespaceNodeFlags.None)
            {
                return "";
            }

            string cachedResult;
            if (_xmlCache.TryGetValue(flags, out cachedResult))
            {
                return cachedResult;
            }

            //For our xml attributes we need space separated flags.
            cachedResult = flags.ToString().Replace(", ", " ").Replace(',', ' ');
            _xmlCache[flags] = cachedResult;

            return cachedResult;
        }
    }
}
