/*
 * Builds ESDCP frames as byte arrays. BuildFrame writes a fixed-size header with big-endian fields
 * and appends the serialized options. The ConfigSet and Discover builders supply its command,
 * target MAC and options.
 */
using System;
using System.Linq;
using Lanrovel.Communication.Ld2.Shared.Contracts;

namespace Lanrovel.Communication.Ld2.Service.Driver.Scan.Esdcp
{
    /// <summary>
    /// Builds the frames EsdcpScan broadcasts: a 54 byte header in network byte order (frame
    /// header, version, MAC, command at 18, option length at 20) followed by the options.
    /// </summary>
    public static class SendHelper
    {
        public static byte[] BuildConfigSetFrame(ISetIpDeviceConfiguration configData) =>
            BuildFrame(EsdcpCommand.ConfigSet, configData.KeyMacAddress,
                new EsdcpOption(EsdcpOpt.IpAddress, EsdcpType.Ipv4, configData.ValueIpAddress),
                new EsdcpOption(EsdcpOpt.NetMask, EsdcpType.Ipv4, configData.ValueSubnetMask),
                new EsdcpOption(EsdcpOpt.GatewayAddress, EsdcpType.Ipv4, configData.ValueGateway));

        /// <summary>
        /// The MAC field holds six zero bytes, and the frame has no options.
        /// </summary>
        public static byte[] BuildDiscoverFrame() => BuildFrame(EsdcpCommand.Discover, new byte[6]);

        public static byte[] BuildFrame(EsdcpCommand command, byte[] macAddress, params EsdcpOption[] options)
        {
            var optionBytes = options.SelectMany(o => o.ToArray()).ToArray();
            var frame = new byte[Constants.HeaderSize + optionBytes.Length];
            PutNetOrder(frame, 0, Constants.EsdcpFrameHeader, 4);
            PutNetOrder(frame, 4, Constants.EsdcpVersion, 2);
            // Copies at most six MAC bytes. A shorter array leaves the remaining bytes zero, and a
            // null array throws.
            Buffer.BlockCopy(macAddress, 0, frame, 6, Math.Min(6, macAddress.Length));
            PutNetOrder(frame, 18, (ushort)command, 2);
            // The option length is written in two bytes, so only its low 16 bits are kept.
            PutNetOrder(frame, 20, (uint)optionBytes.Length, 2);
            Buffer.BlockCopy(optionBytes, 0, frame, Constants.HeaderSize, optionBytes.Length);
            return frame;
        }

        private static void PutNetOrder(byte[] frame, int offset, uint value, int size)
        {
            // Writes the most significant byte first: the value 0x0102 with size 2 gives 01 02.
            // Bits above the given size are dropped.
            for (var i = 0; i < size; i++)
                frame[offset + i] = (byte)(value >> (8 * (size - 1 - i)));
        }
    }
}
