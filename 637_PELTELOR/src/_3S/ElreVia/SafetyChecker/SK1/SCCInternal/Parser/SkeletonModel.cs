/*
 * Defines the parser's value info offsets, which step by 8 from 0 to 24, and time unit flags that
 * can be combined bitwise.
 */
using System;

using _3S.ElreVia.SafetyChecker.SK1.SCCInternal;

namespace _3S.ElreVia.SafetyChecker.SK1.SCCInternal.Parser
{
    [ConditionalActivateMessages("AP.Safety")]
    internal enum ValueInfoOffsets : int
    {
        OffsetTypecode = 0,
        OffsetFormatBases = 8,
        OffsetTypePrefixFlag = 16,
        OffsetNumLeadingZeros = 24
    }

    [Flags]
    [ConditionalActivateMessages("AP.Safety")]
    internal enum TimeFlags : int
    {
        /// <summary>
        /// MASK spans the whole low byte, 0xff, so it covers every unit flag from MSecs 0x01 to
        /// Days 0x10.
        /// </summary>
        MASK = 0xff,
        MSecs = 0x01,
        Secs = 0x02,
        Mins = 0x04,
        Hours = 0x08,
        Days = 0x10
    }
}
