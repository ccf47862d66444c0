using System;

namespace Lanrovel.Engineering.IoLink.Contracts.Services
{
    /// <summary>
    /// Signal Flows that are possible to use in contrast to IO-Link signal flows.
    /// </summary>
    [Flags]
    public enum NonIoLinkSignalFlowFlags : ushort
    {
        /// <summary>
        /// None is zero, so testing a single flag against None with HasFlag is always true.
        /// </summary>
        None = 0,
        /// <summary>
        /// Each flow occupies its own bit, so flows can be combined and tested bitwise.
        /// </summary>
        DigitalInput = 0x0001,
        DigitalOutput = 0x0002,
        Encoder = 0x0004,
        LowResHtlEncoder = 0x0008,
        PulseIn = 0x0010,
        PulseInAndPulseDirection = 0x0020,
        PulseOut = 0x0040,
        TouchProbe = 0x0080,

        /// <summary>
        /// Corresponds to AI at the X100.
        /// </summary>
        AnalogInput = 0x0100,
        /// <summary>
        /// Corresponds to AO at the X100.
        /// </summary>
        AnalogOutput = 0x0200,
        /// <summary>
        /// Corresponds to Temperature input at the X100.
        /// </summary>
        TemperatureSensor = 0x0400,

        /// <summary>
        /// All sets every bit of the ushort, including bits that have no named flow.
        /// </summary>
        All = ushort.MaxValue
    }
}
