using System;
using System.Collections.Generic;

namespace Lanrovel.Engineering.Device.ControllerPlatform.Contracts.Model
{
    /// <summary>
    /// Describes a data event monitor.
    /// </summary>
    public class DataEventMonitor
    {
        /// <summary>
        /// Gets or sets the location of the event.
        /// (reserved)
        /// </summary>
        public byte EventLocation { get; set; }

        /// <summary>
        /// Gets or sets the type of the event.
        /// </summary>
        /// <remarks>
        /// Possible values:
        /// 0 ... Error state exited.
        /// 1 ... Error state entered.
        /// 2 ... Information state exited.
        /// 3 ... Information state entered.
        /// </remarks>
        public byte EventType { get; set; }

        /// <summary>
        /// Gets the event number.
        /// </summary>
        public uint EventNumber => ((uint)EventNumberHighWord << 16) | EventNumberLowWord;

        /// <summary>
        /// Gets or sets the lower 16 bits of the event number.
        /// </summary>
        public ushort EventNumberLowWord { get; set; }

        /// <summary>
        /// Gets or sets the upper 16 bits of the event number.
        /// </summary>
        public ushort EventNumberHighWord { get; set; }

        /// <summary>
        /// Gets the event time.
        /// </summary>
        public DateTime EventTime
        {
            get
            {
                // Note:
                // The epoch depends on the device. LXM32MD0x86FW305 has the epoch at 1970-1-1 0:00h, LXM32 M0xS6FW346 at 2010-1-1 0:00h
                var time = new DateTime(1970, 1, 1, 0, 0, 0, 0) + TimeSpan.FromSeconds(TimeStampHighWord);
                // The seconds come from TimeStampHighWord and are added to a fixed 1970-01-01
                // base, whatever the comment above says about device epochs. TimeStampLowWord is
                // integer-divided by 1000000 and the result is added as milliseconds. Example:
                // high word 60 and low word 250000000 give 1970-01-01 00:01:00.250. A low word
                // below 1000000 adds nothing.
                time = time.AddMilliseconds((int)(TimeStampLowWord / 1000000));
                return time;
            }
        }

        /// <summary>
        /// Gets or sets the low word of the time stamp.
        /// </summary>
        public uint TimeStampLowWord { get; set; }

        /// <summary>
        /// Gets or sets the high word of the time stamp.
        /// Elapsed seconds since 1970-1-1 0:00h.
        /// </summary>
        public uint TimeStampHighWord { get; set; }

        /// <summary>
        /// Gets or sets the status of the event.
        /// </summary>
        /// <remarks>
        /// Possible values:
        /// 0 ... inactive
        /// 1 ... active
        /// </remarks>
        public byte EventStatus { get; set; }

        /// <summary>
        /// Gets or sets the event parameters.
        /// </summary>
        public IEnumerable<Parameter> Parameters { get; set; }

        /// <summary>
        /// Gets or sets the checksum.
        /// </summary>
        /// <remarks>
        /// Byte-wise sum in the range from entry length field to last parameter field modulo 4 billion.
        /// </remarks>
        public uint Checksum { get; set; }
    }
}
