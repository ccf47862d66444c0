/*
 * Models the device behind the mocked communication and GCI calls. Log builds binary logbook
 * entries. Write collects arguments by subcode and runs a command on subcode 0: command 301
 * exports a range of entries into a file with a checksum, and 303 deletes a file. Read and
 * ReadState answer definition and state reads, and File serves the exported bytes to the GCI mock.
 * Commands records every command run, and FailingCommand, CorruptChecksum, ClaimedExtraEntries and
 * StateReadError switch on the failure cases.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using DorsaVo;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Communication.Contracts.Model;

namespace DeviceIPC.Tests
{
    /// <summary>
    /// The device side of an IPC: it runs the numbered commands written to code 0x12 (export the
    /// logbook range to a file, delete the file), reports the command state at code 0x13 and the
    /// logbook indices at codes 54 and 57, and hands out its files. A stand-in for the controller:
    /// there is none here.
    /// </summary>
    internal class IpcDevice
    {
        public readonly List<byte[]> Entries = new List<byte[]>();
        public readonly List<string> Commands = new List<string>();
        public readonly Dictionary<string, byte[]> Files = new Dictionary<string, byte[]>();
        public ushort FailingCommand;
        public bool CorruptChecksum;
        public uint ClaimedExtraEntries;
        public object StateReadError;

        private readonly string[] arguments = new string[3];
        private ushort state;

        /// <summary>Adds an entry with the message's parameters (see <see cref="Int"/>, <see cref="Text"/>).</summary>
        public void Log(ushort application, byte severity, ushort facility, ushort message, params byte[][] parameters)
        {
            // Entry layout, written little-endian by BinaryWriter: ushort length, uint 1-based
            // number, ushort application, uint process id 0x1a2b, long UTC file time, byte
            // severity, ushort facility, ushort message, byte parameter count, then each
            // parameter's bytes. With no parameters an entry is 26 bytes.
            var stream = new MemoryStream();
            var writer = new BinaryWriter(stream);
            writer.Write((ushort)0);
            writer.Write((uint)(Entries.Count + 1));
            writer.Write(application);
            writer.Write(0x1a2bu);
            // Each entry is one second later than the one before, since the seconds argument is
            // the entry count. A 61st entry throws because seconds must stay within 0 to 59.
            writer.Write(new DateTime(2026, 12, 13, 10, 0, Entries.Count, DateTimeKind.Utc).ToFileTimeUtc());
            writer.Write(severity);
            writer.Write(facility);
            writer.Write(message);
            writer.Write((byte)parameters.Length);
            foreach (var parameter in parameters)
            {
                writer.Write(parameter);
            }

            byte[] entry = stream.ToArray();
            // The length slot is filled in after writing and counts the whole entry, itself
            // included. An entry with Int(85) and Text("80 C") is 26 + 7 + 7 = 40 bytes.
            BitConverter.GetBytes((ushort)entry.Length).CopyTo(entry, 0);
            Entries.Add(entry);
        }

        /// <summary>
        /// Seven bytes: 'd', 0, 4, then the int in BitConverter order.
        /// </summary>
        public static byte[] Int(int value) => new byte[] { (byte)'d', 0, 4 }.Concat(BitConverter.GetBytes(value)).ToArray();

        /// <summary>
        /// 'h', 's', the string length as one byte, then the string's UTF-8 bytes.
        /// </summary>
        public static byte[] Text(string value) => new byte[] { (byte)'h', (byte)'s', (byte)value.Length }.Concat(Encoding.UTF8.GetBytes(value)).ToArray();

        /// <summary>
        /// Code 57 gives the entry count and code 54 always gives 1. The first export in the
        /// logbook test asks for entries 1 to 2.
        /// </summary>
        public object Read(int code) => code == 57 ? (uint)Entries.Count : code == 54 ? 1u : (object)null;

        public IResult<IItem, object> ReadState(IItem item) => StateReadError != null ? new Result<IItem, object>(item, null, StateReadError) : new Result<IItem, object>(item, state);

        public bool Write(int subCode, object value)
        {
            if (subCode > 0)
            {
                // Arguments arrive as strings at subcodes 1 to 3. Subcode 4 or higher throws
                // IndexOutOfRangeException.
                arguments[subCode - 1] = (string)value;
                return true;
            }

            var command = (ushort)value;
            // Null arguments are skipped, so a command without arguments is logged as its number
            // followed by a space.
            Commands.Add(command + " " + string.Join(" ", arguments.Where(a => a != null)));
            if (command == 301)
            {
                // arguments[0] and arguments[1] are the first and last entry numbers, and
                // arguments[2] is the file name. uint.Parse throws if either number is missing.
                Files[arguments[2]] = Export(uint.Parse(arguments[0]), uint.Parse(arguments[1]));
            }
            else if (command == 303)
            {
                Files.Remove(arguments[0]);
            }

            // Arguments are cleared after every command, so each command needs its own argument
            // writes before it.
            Array.Clear(arguments, 0, arguments.Length);
            // A later state read reports 0x4005 after the failing command and 0 after any other.
            state = command == FailingCommand ? (ushort)0x4005 : (ushort)0;
            return true;
        }

        /// <summary>The file behind a GCI file address such as Adr="/Temp" Name="x.log".</summary>
        public byte[] File(string address) => Files[@"\temp\" + Regex.Match(address, "Name=\"([^\"]*)\"").Groups[1].Value];

        private byte[] Export(uint first, uint last)
        {
            // Entry numbers are 1-based: first 3 and last 3 skip two entries and take one.
            var entries = Entries.Skip((int)first - 1).Take((int)(last - first + 1)).ToList();
            var stream = new MemoryStream();
            var writer = new BinaryWriter(stream);
            // The 40-byte header has eight fields. The checksum goes in the second field, at
            // offset 4, and the entry count in the seventh.
            writer.Write(1u);
            writer.Write(0u);
            writer.Write(0u);
            writer.Write(1000u);
            writer.Write(0L);
            writer.Write(0L);
            // ClaimedExtraEntries lets the count field claim more entries than actually follow.
            writer.Write((uint)entries.Count + ClaimedExtraEntries);
            writer.Write(0u);
            entries.ForEach(writer.Write);
            byte[] file = stream.ToArray();
            // The checksum is computed over the whole file with its first 8 bytes zeroed, so the
            // checksum slot is zero while it is computed. CorruptChecksum adds one so the stored
            // checksum no longer matches.
            byte[] covered = (byte[])file.Clone();
            Array.Clear(covered, 0, 8);
            uint checksum = Checksum.GetCRCChecksum(covered) + (CorruptChecksum ? 1u : 0u);
            BitConverter.GetBytes(checksum).CopyTo(file, 4);
            return file;
        }
    }
}
