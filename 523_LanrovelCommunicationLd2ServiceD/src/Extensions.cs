/*
 * Helpers for the ESDCP scan: comparing byte prefixes, logging the scan settings and found
 * devices, reading big-endian integers from a BinaryReader, and formatting byte arrays as hex or
 * dotted addresses.
 */
using System;
using System.IO;
using System.Linq;
using Lanrovel.Communication.Ld2.Service.Driver.Scan.Esdcp.Contracts;
using Lanrovel.Communication.Ld2.Shared.Contracts;
using Lanrovel.Logging.Contracts;

namespace Lanrovel.Communication.Ld2.Service.Driver.Scan.Esdcp
{
    public static class Extensions
    {
        /// <summary>
        /// True when both arrays hold at least count bytes and the first count bytes are equal.
        /// </summary>
        public static bool IsSame(this byte[] a, byte[] b, int count) =>
            a != null && b != null && a.Length >= count && b.Length >= count && a.Take(count).SequenceEqual(b.Take(count));

        public static void LogSettings(this IEsdcpConfiguration config, ILog log) =>
            log.Create().Level(LogLevel.Debug)
                .Set(nameof(config.EsdcpScanOption), config.EsdcpScanOption)
                .Set(nameof(config.EsdcpDetectableTypes), config.EsdcpDetectableTypes)
                .Set(nameof(config.EsdcpScanTimeout), config.EsdcpScanTimeout)
                .Set(nameof(config.EsdcpConfigureTimeout), config.EsdcpConfigureTimeout)
                .Write();

        /// <summary>
        /// Reads two bytes, most significant first, so 0x12 0x34 gives 0x1234. ReadBytes returns
        /// fewer bytes at the end of the stream, so the length check turns a short read into
        /// EndOfStreamException.
        /// </summary>
        public static ushort ReadNetOrderUInt16(this BinaryReader reader)
        {
            var b = reader.ReadBytes(2);
            if (b.Length < 2)
                throw new EndOfStreamException();
            return (ushort)((b[0] << 8) | b[1]);
        }

        /// <summary>
        /// Reads two big-endian halves, high half first, so the bytes 00 01 00 02 give 0x00010002.
        /// </summary>
        public static uint ReadNetOrderUInt32(this BinaryReader reader) =>
            ((uint)reader.ReadNetOrderUInt16() << 16) | reader.ReadNetOrderUInt16();

        /// <summary>
        /// For example, {0x0A, 0xFF} gives "0A-FF"; null gives an empty string.
        /// </summary>
        public static string ToHexString(this byte[] data) =>
            data == null ? "" : string.Join("-", data.Select(b => b.ToString("X2")));

        public static string ToIpAddressString(this byte[] address) =>
            address == null ? "" : string.Join(".", address);

        /// <summary>
        /// Only the MAC is formatted as hex, and a null MAC prints as empty. The other fields print
        /// as their own ToString gives them.
        /// </summary>
        public static string ToLogString(this IEthernetScanResult r) =>
            $"{r.DeviceName} {r.IpAddress}/{r.SubnetMask} gw {r.DefaultGateway} mac {r.MacAddress.ToHexString()}";
    }
}
