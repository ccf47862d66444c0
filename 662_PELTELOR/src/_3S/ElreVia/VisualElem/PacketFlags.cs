using System;

using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>
    /// Members of a packet (flags) enumeration type are used to describe some
    /// properties of the packets behaviour.
    /// </summary>
    [TypeGuid("{8B883827-26DA-454C-9D5D-A93F879C8F70}")]
    [Flags]
    public enum PacketFlags : uint
    {
        // *** IMPORTANT ***
        // leave these hex values as they are
        // because these values have already been stored into project files

        /// <summary>
        /// The packet is not initialized.
        /// </summary>
        [ReleasedEnumMember]
        NotInitialised = 0x00000000,

        /// <summary>
        /// The packet is considered completely initialized.
        /// </summary>
        [ReleasedEnumMember]
        Completet = 0x00000001,

        /// <summary>
        /// Is used for input verification packets. A packet with this flag will be sent
        /// to the target every cycle without requesting values from the target. Normal input
        /// packets with dynamic values are only sent every second cycle.
        /// </summary>
        [ReleasedEnumMember]
        Autostart = 0x00000002,

        /// <summary>
        /// This packet is only send to target when it is altered.
        /// (E.g. input variable packet, whose variable index changed.)
        /// </summary>
        [ReleasedEnumMember]
        Condition = 0x00000004,

        /// <summary>
        /// The packet contains a timestamp[ms] because a variable in the packet has a trigger condition.
        /// </summary>
        [ReleasedEnumMember]
        Timestamp_MS = 0x00000010,

        /// <summary>
        /// The packet contains a timestamp[us] because a variable in the packet has a trigger condition.
        /// </summary>
        [ReleasedEnumMember]
        Timestamp_US = 0x00000020,

        /// <summary>
        /// This Flag indicates, that the trace setting for the tracing can do no sampling any longer(CE-cycles).
        /// </summary>
        [ReleasedEnumMember]
        InitialStop = 0x00000040,

        /// <summary>
        /// If flag is set for a trace packet, the sampling rate of the trace object packet will be ignored, and the samplingrate
        /// of the task in which the function block Trace is called will be used instead.
        /// </summary>
        [ReleasedEnumMember]
        UseTaskforTrendRecordSetting = 0x00000080,

        // The trend call's (670) name of the microsecond timestamps.
        ResolutionMicrosecond = Timestamp_US,

        // The trace configuration dialog's names (663): record condition, autostart, time resolution.
        COND_AQUISITION = Condition,
        HAS_AUTOSTART = Autostart,
        MILLIS = Timestamp_MS,
        MICROS = Timestamp_US,

        // The trace exporter's flags (663): no file gives their number (bits of their own).
        Kept = 0x00000100,
        NoBufferOverflow = 0x00000200,
    }
}
