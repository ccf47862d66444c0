/*
 * Reads a port configuration record: five single bytes, a big-endian VendorId, DeviceId and
 * Checksum, then a closing byte that must repeat the flag, 16 bytes in all. The record also
 * converts cycle times to and from a one-byte code. In that code, bits 7–6 choose a base and a
 * step size, and bits 5–0 count the steps.
 */
using System;
using Lanrovel.Engineering.DeviceApplication.Contracts.Model.ism.IoLinkDataFile;

namespace Lanrovel.Implementations.DeviceApplication.ism.IoLinkDataFile
{
    public class PortConfiguration : IPortConfiguration
    {
        public int PortIndex { get; private set; }
        public byte Flag { get; private set; }
        public byte PortMode { get; private set; }
        public byte ValidationAndBackup { get; private set; }
        public byte IqBehavior { get; private set; }
        public byte CodedCycleTime { get; private set; }
        public ushort VendorId { get; private set; }
        public uint DeviceId { get; private set; }
        public uint Checksum { get; private set; }

        public static PortConfiguration Read(IoLinkDataFileReader reader, int portIndex)
        {
            PortConfiguration portConfiguration = new PortConfiguration();
            portConfiguration.PortIndex = portIndex;

            portConfiguration.Flag = reader.ReadByte();                                // Flag
            portConfiguration.PortMode = reader.ReadByte();                            // PortMode
            portConfiguration.ValidationAndBackup = reader.ReadByte();                 // ValidationAndBackup
            portConfiguration.IqBehavior = reader.ReadByte();                          // IqBehavior
            portConfiguration.CodedCycleTime = reader.ReadByte();                      // CodedCycleTime
            portConfiguration.VendorId = reader.ReadUInt16(ByteOrder.BigEndian);       // VendorId
            portConfiguration.DeviceId = reader.ReadUInt32(ByteOrder.BigEndian);       // DeviceId
            portConfiguration.Checksum = reader.ReadUInt32(ByteOrder.BigEndian);       // Checksum

            // A mismatched closing byte throws ApplicationException with the port number.
            if (reader.ReadByte() != portConfiguration.Flag)
            {
                throw new ApplicationException(string.Format("Inconsistent end flag while reading {0} with {1} {2}", "PortConfiguration", "PortIndex", portIndex));
            }

            return portConfiguration;
        }

        public byte GetCodedCycleTimeFromTenthsOfMilliSeconds(UInt32 cycleTimeInTenthsOfMilliSeconds)
        {
            // The input is in tenths of a millisecond; for example, 5 becomes 0.5 ms before
            // encoding.
            return GetCodedCycleTime(Convert.ToDouble(cycleTimeInTenthsOfMilliSeconds) / 10);
        }

        /// <summary>
        /// Decodes a cycle-time code. For example, 0x42 has type 0x40 and n = 2, giving 6.4 + 0.8 =
        /// 7.2 ms. Type 0xC0 matches no case and returns 132.8, the largest value of the 0x80 range
        /// (32 + 63 × 1.6).
        /// </summary>
        public double GetCycleTimeInMilliSeconds(byte codedCycleTime)
        {
            int codedCycleTimeType = codedCycleTime & 0xC0;   // bit 7 + 8
            int codedVaLue = codedCycleTime & 0x3F;          // bit 1 + 6

            try
            {
                switch (codedCycleTimeType)
                {
                    case 0x00: // 0x00: (0)0xxxxxx = 0 + n * 0.1ms (bit 7+8 = 0)
                        return codedVaLue * 0.1;
                    case 0x40: // 0x40: 01xxxxxx = 6.4ms + n * 0.4ms (bit 7+8 = 01)
                        return 6.4 + (codedVaLue * 0.4);
                    case 0x80: // 0x80: 10xxxxxx = 32.0ms + n * 1.6ms (bit 7+8 = 10)
                        return 32.0 + (codedVaLue * 1.6);
                }
            }
            catch
            {
                return 132.8;
            }

            return 132.8;
        }

        /// <summary>
        /// Encodes milliseconds by rounding up to the next step of the first range that fits.
        /// Values are capped at 132.8, and anything below 0.4 becomes 0x00. For example, 0.55 ms
        /// gives n = 6 and code 0x06; 7 ms gives n = ceil(0.6 / 0.4) = 2 and code 0x42; 50 ms gives
        /// n = ceil(18 / 1.6) = 12 and code 0x8C (51.2 ms).
        /// </summary>
        private static byte GetCodedCycleTime(double cycleTimeInMilliSeconds)
        {
            if (cycleTimeInMilliSeconds > 132.8)
            {
                cycleTimeInMilliSeconds = 132.8;
            }

            if (cycleTimeInMilliSeconds < 0.4)
            {
                return 0x00;
            }

            if (cycleTimeInMilliSeconds < 6.4)
            {
                try
                {
                    UInt32 valueN = Convert.ToUInt32(Math.Ceiling(cycleTimeInMilliSeconds / 0.1));
                    // If n comes out above 63, nothing is returned here and the value drops
                    // through to the next range.
                    if (valueN <= 0x3F) // n is 6 bit
                    {
                        return Convert.ToByte(valueN);
                    }
                }
                catch
                {
                    return 0x3F;    // n = 111111
                }
            }

            if (cycleTimeInMilliSeconds < 32)
            {
                try
                {
                    UInt32 valueN = Convert.ToUInt32(Math.Ceiling((cycleTimeInMilliSeconds - 6.4) / 0.4));
                    if (valueN <= 0x3F) // n is 6 bit
                    {
                        valueN = valueN | 0x40; // 0x40: 01xxxxxx = 6.4ms + n * 0.4ms (bit 7+8 = 01)
                        return Convert.ToByte(valueN);
                    }
                }
                catch
                {
                    return 0x7F;    // n = 1111111
                }
            }

            try
            {
                UInt32 valueN = Convert.ToUInt32(Math.Ceiling((cycleTimeInMilliSeconds - 32) / 1.6));
                // The last range is capped at 63 steps, so any larger input yields 0xBF.
                if (valueN > 0x3F) // n is 6 bit
                {
                    valueN = 0x3F;  // n = 0111111
                }

                valueN = valueN | 0x80; // 0x80: 10xxxxxx = 32.0ms + n * 1.6ms (bit 7+8 = 10)
                return Convert.ToByte(valueN);
            }
            catch
            {
                return 0xBF;    // 0xBF: 10111111
            }
        }
    }
}
