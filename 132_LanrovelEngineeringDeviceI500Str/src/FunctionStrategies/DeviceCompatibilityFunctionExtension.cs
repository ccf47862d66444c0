/*
 * Decides whether an LXD software identification and an LDA (its encoded type plus a dictionary of
 * object patterns) fit together for an application download. DeviceApplicationDownloadSupported
 * runs three checks in a fixed order and stops at the first one that fails. The pattern at
 * 0x2012/15 must match exactly. The pattern at 0x2000/0x12 may differ only in its eighth
 * character, and only in one direction. The encoded types may differ only in their eighth
 * character, and whether that is allowed depends on the connection channel. The two GetPattern
 * overloads look up one pattern by index and subindex, one in the LXD list and one in the LDA
 * dictionary.
 */
using Lanrovel.Engineering.ApplicationLogic.Contracts.FunctionExtensions;
using DorsaVo;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Lanrovel.Engineering.DeviceI500.Strategies.FunctionStrategies
{
    internal class DeviceCompatibilityFunctionExtension : IDeviceCompatibilityFunctionExtension
    {
        /// <summary>
        /// Key of the pattern that must be identical on both sides, or absent on both.
        /// </summary>
        private static readonly IndexId indexId2012Sub15 = new IndexId(0x2012, 15);
        /// <summary>
        /// Key of the pattern that may differ in its eighth character; 0x12 is subindex 18.
        /// </summary>
        private static readonly IndexId indexId2000Sub18 = new IndexId(0x2000, 0x12);
        /// <summary>
        /// Characters allowed at position 7 of both encoded types; any other character there
        /// rejects a non-identical pair.
        /// </summary>
        private static readonly List<char> SupportedEthernetFieldBusCharacters = new List<char> { 'G', 'V', 'R', 'T' };

        public object Context { get; set; }

        /// <summary>
        /// Uses ordinal string equality, so the comparison is case-sensitive. A null first argument
        /// gives false, so two nulls are not compatible.
        /// </summary>
        public bool AreDevicesCompatible(string encodedType1, string encodedType2)
        {
            return (encodedType1 != null && encodedType1.Equals(encodedType2));
        }

        [SuppressMessage("StyleCop.CSharp.ReadabilityRules", "SA1119:StatementMustNotUseUnnecessaryParenthesis", Justification = "Reviewed. Suppression is OK here.")]
        public bool DeviceApplicationDownloadSupported(LXDLanrovelSoftwareIdentification lxdLanrovelSoftwareIdentification, string connectionChannelId, string ldaEncodedType, IDictionary<ParameterId, string> ldaPatterns, out bool reIdentificationNeeded, out string specificMessage)
        {
            reIdentificationNeeded = false;
            specificMessage = null;

            if (!SupportedWithRespectTo2012Sub15(lxdLanrovelSoftwareIdentification, ldaPatterns))
            {
                return false;
            }

            if (!SupportedWithRespectTo2000Sub18(lxdLanrovelSoftwareIdentification, ldaPatterns))
            {
                return false;
            }

            if (!SupportedWithRespectToEncodedType(lxdLanrovelSoftwareIdentification?.EncodedType, ldaEncodedType, connectionChannelId, out reIdentificationNeeded, out specificMessage))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// An LXD without object patterns is rejected even when the LDA has none either. Otherwise
        /// the result is true if both sides lack the pattern, or if both have it and it is
        /// identical. A pattern present on only one side gives false.
        /// </summary>
        private static bool SupportedWithRespectTo2012Sub15(LXDLanrovelSoftwareIdentification lxdLanrovelSoftwareIdentification, IDictionary<ParameterId, string> ldaPatterns)
        {
            if (lxdLanrovelSoftwareIdentification.ObjectValuePatterns == null || lxdLanrovelSoftwareIdentification.ObjectValuePatterns.Count == 0)
            {
                return false;
            }

            var lxdPattern = GetPattern(lxdLanrovelSoftwareIdentification, indexId2012Sub15);
            var ldpPattern = GetPattern(ldaPatterns, indexId2012Sub15);

            if (lxdPattern == null && ldpPattern == null)
            {
                return true;
            }

            if (lxdPattern != null && ldpPattern != null && lxdPattern.Equals(ldpPattern))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Same gate and null handling as the 0x2012/15 check, but with a relaxed comparison. For
        /// example, LXD "abcdefgT" and LDA "abcdefgS" pass: both are 8 long, the first seven
        /// characters agree, the LDA has S and the LXD has T. With the roles swapped, the same pair
        /// fails.
        /// </summary>
        private static bool SupportedWithRespectTo2000Sub18(LXDLanrovelSoftwareIdentification lxdLanrovelSoftwareIdentification, IDictionary<ParameterId, string> ldaPatterns)
        {
            if (lxdLanrovelSoftwareIdentification.ObjectValuePatterns == null || lxdLanrovelSoftwareIdentification.ObjectValuePatterns.Count == 0)
            {
                return false;
            }

            var lxdPattern = GetPattern(lxdLanrovelSoftwareIdentification, indexId2000Sub18);
            var ldpPattern = GetPattern(ldaPatterns, indexId2000Sub18);

            if (lxdPattern == null && ldpPattern == null)
            {
                return true;
            }

            if (lxdPattern == null || ldpPattern == null)
            {
                return false;
            }

            if (lxdPattern.Equals(ldpPattern))
            {
                return true;
            }

            // Relaxed matching needs at least 8 characters, equal lengths and an identical
            // 7-character prefix.
            if (lxdPattern.Length < 8 || ldpPattern.Length < 8 || lxdPattern.Length != ldpPattern.Length ||
                !lxdPattern.Substring(0, 7).Equals(ldpPattern.Substring(0, 7)))
            {
                return false;
            }

            // LDA is C (Customize) or S (Standard), LXD must be T (Template) 
            if ((ldpPattern[7] != 'C' && ldpPattern[7] != 'S') || lxdPattern[7] != 'T')
            {
                return false;
            }

            // For 8-character patterns the prefix and position 7 decide alone. Longer ones must
            // also share the tail after position 7, so "abcdefgT12" and "abcdefgC13" fail.
            return lxdPattern.Length == 8 || lxdPattern.Substring(8).Equals(ldpPattern.Substring(8));
        }

        [SuppressMessage("StyleCop.CSharp.ReadabilityRules", "SA1119:StatementMustNotUseUnnecessaryParenthesis", Justification = "Reviewed. Suppression is OK here.")]
        private static bool SupportedWithRespectToEncodedType(string lxdEncodedType, string ldaEncodedType, string connectionChannelId, out bool reIdentificationNeeded, out string specificMessage)
        {
            reIdentificationNeeded = false;
            specificMessage = null;

            if (lxdEncodedType == null || ldaEncodedType == null)
            {
                return false;
            }

            if (lxdEncodedType.Equals(ldaEncodedType))
            {
                return true;
            }

            if (lxdEncodedType.Length < 9 || ldaEncodedType.Length < 9 || lxdEncodedType.Length != ldaEncodedType.Length ||
                !lxdEncodedType.Substring(0, 7).Equals(ldaEncodedType.Substring(0, 7)))
            {
                return false;
            }

            string lxdEthernetFieldbus = lxdEncodedType[7].ToString();
            string ldpEthernetFieldbus = ldaEncodedType[7].ToString();

            // Both characters must be in the allowed set, even when they are equal.
            if (!SupportedEthernetFieldBusCharacters.Contains(lxdEncodedType[7]) || !SupportedEthernetFieldBusCharacters.Contains(ldaEncodedType[7]))
            {
                return false;
            }

            // EncodedType must match except for the ethernet fieldbus setting (LXD connection object)
            if (lxdEthernetFieldbus != ldpEthernetFieldbus)
            {
                // fieldbus would be changed, this is not always supported (e.g. depends on communication channel or target device firmware)
                reIdentificationNeeded = true;
                // Only these two channel ids can tolerate a fieldbus change. On the first id, any
                // pair of allowed characters goes on to the tail comparison.
                if (connectionChannelId.Equals("{BEFE7F49-8639-4348-9156-5BD41CA3ED25}") || connectionChannelId.Equals("{4E5C5AE5-363F-48A2-8EBB-C0B12BE286BA}")) // ModbusTCP or PDC(VR)TCP
                {
                    // LDA TCP/IP and LXD ProfiNet is not supported
                    if (connectionChannelId.Equals("{4E5C5AE5-363F-48A2-8EBB-C0B12BE286BA}") && ldpEthernetFieldbus == "T") // PDC(VR)TCP and ProfiNet
                    {
                        // Fills the message only on these rejection paths; a tail mismatch below
                        // returns false without a message.
                        specificMessage = Lanrovel.Engineering.DeviceI500.Strategies.Properties.Resources.DownloadWouldChangeFieldbusButNotSupportedForChannel;
                        return false;
                    }
                }
                else
                {
                    specificMessage = Lanrovel.Engineering.DeviceI500.Strategies.Properties.Resources.DownloadWouldChangeFieldbusButNotSupportedForChannel;
                    return false;
                }
            }

            // all other information must match
            return lxdEncodedType.Substring(8).Equals(ldaEncodedType.Substring(8));
        }

        /// <summary>
        /// Returns the first entry whose index and subindex both match, or null when the
        /// identification is null, has no patterns or has no matching entry.
        /// </summary>
        private static string GetPattern(LXDLanrovelSoftwareIdentification lxdLanrovelSoftwareIdentification, IndexId indexId)
        {
            if (lxdLanrovelSoftwareIdentification?.ObjectValuePatterns == null || lxdLanrovelSoftwareIdentification.ObjectValuePatterns.Count == 0)
            {
                return null;
            }

            foreach (var objectValuePattern in lxdLanrovelSoftwareIdentification.ObjectValuePatterns)
            {
                if (objectValuePattern.Index == indexId.Index && objectValuePattern.SubIndex == indexId.SubIndex)
                {
                    return objectValuePattern.Pattern;
                }
            }

            return null;
        }

        /// <summary>
        /// Keys that are not IndexId instances are skipped. The first match in the dictionary's
        /// enumeration order wins, and the result is null when nothing matches or the dictionary is
        /// null or empty.
        /// </summary>
        private static string GetPattern(IDictionary<ParameterId, string> patterns, IndexId indexId)
        {
            if (patterns == null || patterns.Count == 0)
            {
                return null;
            }

            foreach (var pattern in patterns)
            {
                var patternId = pattern.Key as IndexId;
                if (patternId != null && patternId.Index == indexId.Index && patternId.SubIndex == indexId.SubIndex)
                {
                    return pattern.Value;
                }
            }

            return null;
        }
    }
}
