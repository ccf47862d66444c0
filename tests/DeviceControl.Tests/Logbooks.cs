/*
 * Builds binary logbook files with BinaryWriter, which writes little-endian. File writes a header
 * of fixed fields and the entry count, appends the entries, then stores the sum of all bytes at
 * offset 4. Entry writes one entry with its layer, text list, instance, event id, severity and a
 * single parameter. Tests place the result in EngineeringSystem.Files under Path.
 */
using System;
using System.IO;
using System.Linq;
using Lanrovel.Engineering.Device.ControllerPlatform.Contracts.Model;

namespace DeviceControl.Tests
{
    /// <summary>Logbook files as the controller exports them for upload.</summary>
    internal static class Logbooks
    {
        /// <summary>
        /// Key under which tests put the file in EngineeringSystem.Files.
        /// </summary>
        public const string Path = "/tmp/Logbook/logbook_export.bin";

        /// <summary>A logbook file with its byte-sum checksum (checked for version 0x1001).</summary>
        public static byte[] File(uint version, params byte[][] entries)
        {
            var file = new MemoryStream();
            var writer = new BinaryWriter(file);
            writer.Write(version);
            // Placeholder at offset 4 that is later overwritten by the checksum; the sum is taken
            // while this field is still zero.
            writer.Write(0u);
            writer.Write(0u);
            writer.Write(40u);
            writer.Write(0ul);
            writer.Write(0ul);
            writer.Write((uint)entries.Length);
            writer.Write(0u);
            // Entries are appended as raw bytes with no length prefix, since
            // BinaryWriter.Write(byte[]) writes only the bytes.
            entries.ToList().ForEach(writer.Write);
            var content = file.ToArray();
            // Adds all bytes as integers and stores the total as four little-endian bytes at
            // offset 4; a total of 300 is stored as 2C 01 00 00.
            BitConverter.GetBytes((uint)content.Sum(value => value)).CopyTo(content, 4);
            return content;
        }

        /// <summary>An entry of version 2 (event counter 3) with one Signed16 parameter.</summary>
        public static byte[] Entry(byte layer, byte severity, uint instance, ushort textList, ushort eventId, byte[] parameter)
        {
            var entry = new MemoryStream();
            var writer = new BinaryWriter(entry);
            writer.Write((ushort)0);
            writer.Write(1u);
            writer.Write((byte)2);
            writer.Write((byte)0);
            writer.Write(layer);
            writer.Write(textList);
            writer.Write(instance);
            writer.Write((ushort)0);
            writer.Write(eventId);
            writer.Write((ushort)3);
            writer.Write(severity);
            writer.Write((ushort)0);
            writer.Write(0u);
            writer.Write(0u);
            writer.Write((byte)1);
            writer.Write((byte)0);
            writer.Write((byte)0);
            writer.Write((byte)0);
            // Parameter type, then a one-byte length, then the raw parameter bytes; the tests pass
            // two bytes.
            writer.Write((ushort)ParameterDataType.Signed16);
            writer.Write((byte)parameter.Length);
            writer.Write(parameter);
            writer.Write(0u);
            return entry.ToArray();
        }
    }
}
