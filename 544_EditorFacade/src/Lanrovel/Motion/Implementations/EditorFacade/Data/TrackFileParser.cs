namespace Lanrovel.Motion.Implementations.EditorFacade.Data
{
    using System;
    using System.IO;

    /// <summary>
    /// Reading half of the track file parser. The layout, all values little-endian:
    /// format version and revision (two words outside the checksum), the header (header size,
    /// file id, time code, data offset, a 32-byte description, flags), then, at HeaderSize,
    /// the curve section when flag bit 0 is set (x range and 16-byte unit, y range and unit,
    /// reference velocity, point distribution, a 32-character label, curve, sample, segment-based,
    /// segment and point counts) and the tappet section when flag bit 1 is set (tappet count);
    /// the last word is the CRC-32 of everything between the two leading words and itself.
    /// </summary>
    internal partial class TrackFileParser
    {
        /// <summary>
        /// The reflected form of the CRC-32 polynomial 0x04C11DB7, as UpdateCrc32 shifts right.
        /// </summary>
        internal const uint CrcPolynomial = 0xEDB88320u;

        internal const uint CurveContentFlag = 1u;

        internal const uint TappetContentFlag = 2u;

        internal const int DescriptionLength = 32;

        internal const int UnitLength = 16;

        internal const int LabelLength = 32;

        static TrackFileParser()
        {
            crcTable = new uint[256];
            for (uint i = 0; i < 256; i += 1)
            {
                uint entry = i;
                for (int bit = 0; bit < 8; bit += 1)
                {
                    entry = (entry & 1u) != 0 ? (entry >> 1) ^ CrcPolynomial : entry >> 1;
                }

                crcTable[i] = entry;
            }
        }

        /// <summary>
        /// Reads the track file; ReadError tells whether its checksum or layout failed.
        /// </summary>
        internal void Parse(byte[] content)
        {
            ReadError = true;
            if (content == null || !IsCrcValid(content))
            {
                return;
            }

            try
            {
                using (BinaryReader reader = new BinaryReader(new MemoryStream(content, 0, content.Length - 4)))
                {
                    FormatVersion = reader.ReadUInt32();
                    FormatRevision = reader.ReadUInt32();
                    HeaderSize = reader.ReadUInt32();
                    FileId = ReadGuid(reader);
                    TimeCode = reader.ReadUInt32();
                    DataOffset = reader.ReadUInt32();
                    Description = ReadNullTerminatedString(reader, DescriptionLength);
                    Flags = reader.ReadUInt32();
                    reader.BaseStream.Position = HeaderSize;

                    IsCurveContentAvailable = (Flags & CurveContentFlag) != 0;
                    if (IsCurveContentAvailable)
                    {
                        XMin = reader.ReadDouble();
                        XMax = reader.ReadDouble();
                        XUnit = ReadAsciiString(reader, UnitLength);
                        YMin = reader.ReadDouble();
                        YMax = reader.ReadDouble();
                        YUnit = ReadAsciiString(reader, UnitLength);
                        ReferenceVelocity = reader.ReadDouble();
                        PointDistribution = reader.ReadInt32();
                        Label = ReadUnicodeString(reader, LabelLength);
                        CurveCount = reader.ReadUInt32();
                        SampleCount = reader.ReadUInt32();
                        IsSegmentBased = reader.ReadUInt32() != 0;
                        SegmentCount = reader.ReadUInt32();
                        PointsCount = reader.ReadUInt32();
                    }

                    IsTappetContentAvailable = (Flags & TappetContentFlag) != 0;
                    if (IsTappetContentAvailable)
                    {
                        TappetCount = reader.ReadUInt32();
                    }
                }

                ReadError = false;
            }
            catch (EndOfStreamException)
            {
                IsCurveContentAvailable = false;
                IsTappetContentAvailable = false;
            }
        }
    }
}
