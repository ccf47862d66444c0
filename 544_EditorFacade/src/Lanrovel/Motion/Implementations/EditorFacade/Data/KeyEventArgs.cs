/*
 * Decodes an uncompressed track file buffer with a TrackFileParser partial class and exposes the
 * results through TrackFileChecker. The parser keeps decoded header and content values in
 * privately set properties. It also offers static helpers that read fixed-width strings and a GUID
 * and compute a table-driven CRC over the buffer. TrackFileChecker owns one parser, hands each
 * buffer given to Read to it, and forwards every interface property to the matching parser
 * property, so the values reflect the most recent Read.
 */
namespace Lanrovel.Motion.Implementations.EditorFacade.Data
{
    using Lanrovel.Motion.Contracts.EditorFacade;

    using System;
    using System.IO;

    /// <summary>
    /// class for calculation and validation of the crc value
    /// </summary>
    internal partial class TrackFileParser
    {
        /// <summary>
        /// Starting register value for ComputeCrc32, with all 32 bits set; the result is returned
        /// without a final inversion.
        /// </summary>
        internal const uint CrcSeed = 0xFFFFFFFFu;

        /// <summary>
        /// Lookup table indexed by one byte (0–255) in UpdateCrc32; it is static, so every parser
        /// instance shares it, and it must be filled before any CRC is computed.
        /// </summary>
        private static uint[] crcTable;

        internal bool ReadError { get; private set; }

        internal uint FormatVersion { get; private set; }

        internal uint FormatRevision { get; private set; }

        internal uint HeaderSize { get; private set; }

        internal Guid FileId { get; private set; }

        internal uint TimeCode { get; private set; }

        internal uint DataOffset { get; private set; }

        internal string Description { get; private set; }

        internal uint Flags { get; private set; }

        internal double XMin { get; private set; }

        internal double XMax { get; private set; }

        internal string XUnit { get; private set; }

        internal double YMin { get; private set; }

        internal double YMax { get; private set; }

        internal string YUnit { get; private set; }

        internal double ReferenceVelocity { get; private set; }

        internal int PointDistribution { get; private set; }

        internal string Label { get; private set; }

        internal uint CurveCount { get; private set; }

        internal uint SampleCount { get; private set; }

        public bool IsCurveContentAvailable { get; private set; }

        internal bool IsSegmentBased { get; private set; }

        internal uint SegmentCount { get; private set; }

        internal uint PointsCount { get; private set; }

        public bool IsTappetContentAvailable { get; private set; }

        internal uint TappetCount { get; private set; }

        internal TrackFileParser()
        {
            IsTappetContentAvailable = false;
            // Both content flags start false, so a checker queried before any Read reports neither
            // curve nor tappet content.
            IsCurveContentAvailable = false;
        }
        /// <summary>
        /// Validates the file
        /// </summary>
        /// <param name="uncompressedContent">uncompressed track content</param>
        /// <returns>readable or not</returns>
        private static bool IsCrcValid(byte[] uncompressedContent)
        {
            MemoryStream memoryStream = new MemoryStream(uncompressedContent);
            BinaryReader binaryReader = new BinaryReader(memoryStream);
            // The layout needs 8 leading bytes plus 4 trailing CRC bytes, so a buffer of 12 bytes
            // or fewer leaves nothing to check and is rejected.
            if (memoryStream.Length <= 12)
            {
                return false;
            }

            // These two UInt32 reads skip the first 8 bytes, which the checksum does not cover.
            binaryReader.ReadUInt32();
            binaryReader.ReadUInt32();

            // Example: a 20-byte buffer skips bytes 0–7, checksums bytes 8–15 and reads the stored
            // value little-endian from bytes 16–19.
            byte[] source = binaryReader.ReadBytes(Convert.ToInt32(memoryStream.Length - 12));
            uint num = binaryReader.ReadUInt32();
            uint actualCrcValue = ComputeCrc32(source);
            binaryReader.Close();
            memoryStream.Close();
            // A computed value of zero is accepted without comparing it to the stored value; any
            // other value must match exactly.
            if (actualCrcValue != 0u)
            {
                return actualCrcValue == num;
            }

            return true;
        }
        /// <summary>
        /// Always consumes exactly length bytes so the reader ends up after the field, but keeps
        /// only the characters before the first zero byte, so the bytes A,B,0,C yield "AB".
        /// </summary>
        private static string ReadNullTerminatedString(BinaryReader reader, int length)
        {
            string text = "";
            bool flag = false;
            for (int i = 0; i < length; i += 1)
            {
                char c = (char)reader.ReadByte();

                if (!flag)
                {
                    if (c == 0)
                    {
                        flag = true;
                    }
                    else
                    {
                        text += c.ToString();
                    }
                }
            }

            return text;
        }
        /// <summary>
        /// Also consumes length bytes, but it drops every zero byte and keeps reading, so A,B,0,C
        /// yields "ABC"; each byte becomes the char with the same code, 0–255.
        /// </summary>
        internal static string ReadAsciiString(BinaryReader reader, int length)
        {
            string text = "";
            for (int i = 0; i < length; i += 1)
            {
                byte b = reader.ReadByte();
                if (b != 0)
                {
                    text += Convert.ToChar(b).ToString();
                }
            }

            return text;
        }
        /// <summary>
        /// Reads length 16-bit units, which consumes 2 × length bytes, and drops zero units
        /// anywhere in the field.
        /// </summary>
        public static string ReadUnicodeString(BinaryReader reader, int length)
        {
            string text = "";
            for (int i = 0; i < length; i += 1)
            {
                ushort num = reader.ReadUInt16();
                if (num != 0)
                {
                    text += Convert.ToChar(num).ToString();
                }
            }

            return text;
        }
        /// <summary>
        /// Passes 16 bytes in stream order to the Guid byte-array constructor, which reads its
        /// first three fields little-endian.
        /// </summary>
        private static Guid ReadGuid(BinaryReader reader)
        {
            byte[] array = new byte[16];
            for (int i = 0; i < 16; i += 1)
            {
                array[i] = reader.ReadByte();
            }

            return new Guid(array);
        }
        /// <summary>
        /// For each byte, the low byte of the running value XOR the data byte indexes the table;
        /// the value then shifts right 8 and is XORed with that entry. Passing an earlier result
        /// back as crc continues the checksum over more data.
        /// </summary>
        internal static uint UpdateCrc32(byte[] data, uint crc)
        {
            uint num = crc;
            for (int i = 0; i < data.Length; i += 1)
            {
                uint num2 = (num ^ data[i]) & 0xFFu;
                num = ((num >> 8) & 0x00FFFFFFu) ^ crcTable[num2];
            }

            return num;
        }
        internal static uint ComputeCrc32(byte[] data)
        {
            return UpdateCrc32(data, CrcSeed);
        }
    }

    /// <summary>
    /// Checker for a Track File
    /// </summary>
    public class TrackFileChecker : ITrackFileChecker
    {
        private readonly TrackFileParser parser =
            new TrackFileParser();

        public TrackFileChecker()
        {
        }

        #region ITrackFileChecker Impl.

        /// <inheritdoc/>
        public bool ReadError => parser.ReadError;

        /// <inheritdoc/>
        public bool IsCurveContentAvailable => parser.IsCurveContentAvailable;

        /// <inheritdoc/>
        public bool IsTappetContentAvailable => parser.IsTappetContentAvailable;

        /// <inheritdoc/>
        public double Xmin => parser.XMin;

        /// <inheritdoc/>
        public double Xmax => parser.XMax;

        /// <inheritdoc/>
        public string XUnit => parser.XUnit;

        /// <inheritdoc/>
        public double Ymin => parser.YMin;

        /// <inheritdoc/>
        public double Ymax => parser.YMax;

        /// <inheritdoc/>
        public string YUnit => parser.YUnit;

        /// <inheritdoc/>
        public bool IsSegmentBased => parser.IsSegmentBased;

        /// <inheritdoc/>
        public uint SegmentCount => parser.SegmentCount;

        /// <inheritdoc/>
        public uint TappetCount => parser.TappetCount;

        /// <inheritdoc/>
        public uint PointsCount => parser.PointsCount;

        /// <inheritdoc/>
        public uint TimeCode => parser.TimeCode;

        /// <inheritdoc/>
        public double ReferenceVelocity => parser.ReferenceVelocity;

        /// <inheritdoc/>
        public int PointDistribution => parser.PointDistribution;

        /// <inheritdoc/>
        public void Read(byte[] content)
        {
            // The buffer goes to the parser unchanged, and the properties above read from this
            // same parser afterwards.
            parser.Parse(content);
        }
        #endregion
    }
}
