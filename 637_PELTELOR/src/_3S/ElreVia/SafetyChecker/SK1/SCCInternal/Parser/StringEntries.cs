/*
 * Describes the 4-byte string entry header and compound entries as masks and shifts used to pull
 * fields out of a 32-bit value.
 */
using System;

using _3S.ElreVia.SafetyChecker.SK1.SCCInternal;

namespace _3S.ElreVia.SafetyChecker.SK1.SCCInternal.Parser
    {
    [ConditionalActivateMessages("AP.Safety")]
    internal static class StringEntries
    {
        // Header:
        //     bits 15..0  : StringID
        //     bit 31      : CompoEntryFlag     
        //     bits 25..16 : EntryLength

        internal const UInt32 HeaderSize          =       4;
        internal const UInt32 HeaderStringIDMask  = 0x0000ffff;
        /// <summary>
        /// Mask and then shift right by HeaderEntryLengthOffset; for header 0x00050007 the length
        /// is 5 and the StringID is 7.
        /// </summary>
        internal const UInt32 HeaderEntryLengthMask = 0x03ff0000;
        internal const UInt32 HeaderCompoEntryFlag  = 0x80000000;
        internal const UInt32 HeaderEntryLengthOffset      = 16;

        internal const UInt32 CompoEntryStringIDMask = 0x0000ffff;
        /// <summary>
        /// A compound entry holds its string ID in the low 16 bits and an instance ID from bit 16
        /// upward.
        /// </summary>
        internal const UInt32 CompoEntryInstanceIDOffset = 16;
    }
    }
