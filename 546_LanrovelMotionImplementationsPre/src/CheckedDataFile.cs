/*
 * Serializes a set of optional motion data sections into a signed binary layout and handles the
 * checksum that trails it. Serialize writes the signature, a file size from CalculateLength, and
 * the sections, which WriteSections emits either directly or compressed into Body. It then writes
 * the Description and two copies of CRC, and patches a size value near the start. AppendChecksum,
 * UpdateFileChecksum and VerifyChecksum all use the same checksum range: every byte except the
 * first 8 and the last 8. The static Read helpers each consume a fixed number of bytes from a
 * BinaryReader.
 */
using System;
using System.IO;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;

using Lanrovel.Motion.Common;
using Lanrovel.Motion.Contracts.Model;
using Lanrovel.Motion.Contracts.EditorFacade;

namespace Lanrovel.Motion.Implementations.Presenter
{
    /// <summary>
    /// A data file that is written with a trailing checksum.
    /// </summary>
    [CLSCompliant(false)]
    public class CheckedDataFile
    {
        /// <summary>
        /// The initial value of the checksum calculation.
        /// </summary>
        public const uint CrcSeed = 0xFFFFFFFF;

        /// <summary>
        /// Written as chars by Serialize before the file size.
        /// </summary>
        private readonly char[] signature = new char[] { '%', 'A', '9', 'd', 't', 'M', '2' };
        private readonly char[] description = new char[] { '%', '%', '%' };
        /// <summary>
        /// ComputeCrc indexes this with values masked to 0..255, so it needs 256 entries.
        /// </summary>
        private readonly uint[] crcTable;

        /// <summary>
        /// Gets the signature.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1002:DoNotExposeGenericLists")]
        public char[] Signature { get { return this.signature; } }

        /// <summary>
        /// Gets the characters written in front of the checksum.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays")]
        public char[] Description { get { return this.description; } }

        /// <summary>
        /// Gets the file size written behind the signature.
        /// </summary>
        /// <value>The file size.</value>
        public uint FileSize { get; private set; }

        /// <summary>
        /// Gets or sets the checksum.
        /// </summary>
        /// <value>The checksum.</value>
        public uint CRC { get; set; }

        /// <summary>
        /// Gets or sets the data section that receives the compressed content.
        /// </summary>
        /// <value>The data section.</value>
        public DataSection Body { get; set; }

        /// <summary>
        /// Gets or sets the file header.
        /// </summary>
        /// <value>The file header.</value>
        public FileHeader Header { get; set; }

        /// <summary>
        /// Gets or sets the sample series.
        /// </summary>
        /// <value>The sample series.</value>
        public SampleSeries Samples { get; set; }

        /// <summary>
        /// Gets or sets the point series.
        /// </summary>
        /// <value>The point series.</value>
        public PointSeries Points { get; set; }

        /// <summary>
        /// Gets or sets the label.
        /// </summary>
        /// <value>The label.</value>
        public CompressedLabel Label { get; set; }

        /// <summary>
        /// Gets or sets the curve.
        /// </summary>
        /// <value>The curve.</value>
        public Curve Curve { get; set; }

        public void Serialize(BinaryWriter binaryWriter)
        {
            // Remembered so the size patch further down can be placed relative to where this
            // object starts, not relative to the stream start.
            long startPosition = binaryWriter.BaseStream.Position;

            if (this.Body != null)
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    BinaryWriter bw = new BinaryWriter(ms);
                    this.WriteSections(bw);
                    bw.Flush();

                    byte[] dataset = ms.ToArray();

                    // Every section is written to memory first so the compressed bytes exist
                    // before CalculateLength runs, because the length includes Body.Size.
                    byte[] compressedData = new ByteTransformer().Compress(dataset);

                    this.Body.Bytes = compressedData;

                    // This must follow the Body.Bytes assignment; computing it earlier would count
                    // the previous (initially empty) byte array.
                    this.FileSize = this.CalculateLength();
                    binaryWriter.Write(this.Signature);
                    binaryWriter.Write(this.FileSize);

                    // With a Body, the uncompressed sections are not written to the output; only
                    // the Body is.
                    this.Body.WriteContents(binaryWriter);
                }
            }
            else
            {
                this.FileSize = this.CalculateLength();
                binaryWriter.Write(this.Signature);
                binaryWriter.Write(this.FileSize);
                this.WriteSections(binaryWriter);
            }

            // The final 8 bytes are the two CRC copies, which are the bytes AppendChecksum later
            // replaces.
            binaryWriter.Write(this.Description);
            binaryWriter.Write(this.CRC);
            binaryWriter.Write(this.CRC);

            long position = binaryWriter.BaseStream.Position;

            // The (int) casts limit this patch to streams under 2 GB.
            binaryWriter.Seek((int)startPosition + ConstantTable.Get2(7), SeekOrigin.Begin);

            // The written value is the byte count minus 8. For example, 100 bytes written from
            // startPosition 0 gives 92. Nothing is written when the count is 8 or less.
            if (position - startPosition - 8 > 0)
            {
                uint headerCheckedSize = (uint)(position - startPosition - 8);
                binaryWriter.Write(headerCheckedSize);
            }

            // This restores the writer to the end so that later writes append instead of
            // overwriting.
            binaryWriter.Seek((int)position, SeekOrigin.Begin);
        }

        private void WriteSections(BinaryWriter binaryWriter)
        {
            if (this.Header != null)
            {
                this.Header.WriteHeader(binaryWriter);
            }

            // Only one of Samples, Points or Curve is written, chosen in that order. Label is
            // written independently of them.
            if (this.Samples != null)
            {
                this.Samples.WriteTo(binaryWriter);
            }
            else if (this.Points != null)
            {
                this.Points.WriteTo(binaryWriter);
            }
            else if (this.Curve != null)
            {
                this.Curve.Save(binaryWriter);
            }

            if (this.Label != null)
            {
                this.Label.WriteTo(binaryWriter);
            }
        }

        /// <summary>
        /// Each present section adds its size plus 8, except Curve, which adds only ByteLength.
        /// Label counts only when Points is the chosen series.
        /// </summary>
        private uint CalculateLength()
        {
            uint length = (uint)ConstantTable.Get2(9);

            if (this.Body != null)
            {
                length += this.Body.Size + (uint)8;
            }

            if (this.Header != null)
            {
                length += this.Header.HeaderSize + (uint)8;
            }

            if (this.Samples != null)
            {
                length += this.Samples.DefaultLength + (uint)8;
            }
            else if (this.Points != null)
            {
                length += this.Points.DefaultLength + (uint)8;
                if (this.Label != null)
                {
                    length += this.Label.EncodedSize + (uint)8;
                }
            }
            else if (this.Curve != null)
            {
                length += this.Curve.ByteLength;
            }

            return length;
        }

        /// <summary>
        /// Updates the checksum of the given file.
        /// </summary>
        internal void UpdateFileChecksum(string fileName)
        {
            // The whole file is read into memory, and then exactly the original length is written
            // back in place.
            FileStream fileStream = new FileStream(fileName, FileMode.Open, FileAccess.ReadWrite);
            long length = fileStream.Length;
            byte[] buffer = new byte[length];
            fileStream.Read(buffer, 0, (int)length);
            // AppendChecksum returns an array of the same length, so the write below covers the
            // whole file.
            buffer = this.AppendChecksum(buffer);
            fileStream.Seek(0, SeekOrigin.Begin);
            fileStream.Write(buffer, 0, (int)length);
            fileStream.Close();
        }

        internal byte[] AppendChecksum(byte[] data)
        {
            // For 16 bytes or fewer there is no checksummed range, so the input is returned
            // unchanged.
            if (data.Length > 16)
            {
                // For example, a 20-byte input checksums bytes 8..11 (4 bytes) and yields 12
                // original bytes plus two 4-byte checksums, which is 20 again.
                byte[] dataset = new byte[data.Length - 16];
                for (int positionCount = 8; positionCount < (data.Length - 8); positionCount++)
                {
                    dataset[positionCount - 8] = data[positionCount];
                }

                uint checksum = this.CalculateCrc(dataset);

                MemoryStream bufferStream = new MemoryStream();
                BinaryWriter bufferWriter = new BinaryWriter(bufferStream);
                bufferWriter.Write(data, 0, data.Length - 8);
                bufferWriter.Write(checksum);
                bufferWriter.Write(checksum);
                bufferStream.Flush();
                bufferWriter.Close();
                return bufferStream.ToArray();
            }

            return data;
        }

        /// <summary>
        /// Gets the time stamp of the header in seconds, or 0 without a header.
        /// </summary>
        public int Length
        {
            get
            {
                // TimestampSeconds returns the current time on every read. This property is
                // therefore not stored file data.
                return this.Header == null ? 0 : (int)this.Header.TimestampSeconds;
            }
        }

        internal bool VerifyChecksum(string fileName)
        {
            // The signature and size reads only advance the reader. The Seek to 8 positions it
            // regardless of what they consume.
            FileStream fileStream = new FileStream(fileName, FileMode.Open, FileAccess.ReadWrite);
            BinaryReader binaryReader = new BinaryReader(fileStream);

            // Signature
            binaryReader.ReadChars(ConstantTable.Get2(7));

            // File size
            binaryReader.ReadUInt32();

            // Data
            fileStream.Seek(8, SeekOrigin.Begin);
            // The same range as AppendChecksum: it starts at offset 8 and stops 8 bytes before the
            // end.
            byte[] data = binaryReader.ReadBytes((int)(fileStream.Length - 16));

            // Checksum
            uint calculatedChecksum = this.CalculateCrc(data);
            // This reads the first of the two trailing checksum copies; the second copy is not
            // compared.
            uint checksum = binaryReader.ReadUInt32();
            binaryReader.Close();
            fileStream.Close();
            return calculatedChecksum == checksum;
        }

        internal uint CalculateCrc(byte[] data)
        {
            // The register starts at all ones. No final XOR is applied afterwards.
            return this.ComputeCrc(data, CrcSeed);
        }

        internal uint ComputeCrc(byte[] data, uint initValue)
        {
            uint crc = initValue;
            for (int i = 0; i < data.Length; i++)
            {
                // The low byte of the register XOR the data byte picks the table entry. The
                // register is shifted right 8 bits and combined with that entry.
                uint index = (crc ^ data[i]) & 0xFF;
                crc = ((crc >> 8) & 0x00FFFFFF) ^ (this.crcTable[(int)index]);
            }

            return crc;
        }

        public static Guid ReadGuid(BinaryReader reader)
        {
            // The 16 bytes are passed in Guid byte-array order, which matches Guid.ToByteArray as
            // used by FileHeader.
            byte[] dataset = new byte[16];
            for (int positionCount = 0; positionCount < 16; positionCount++)
            {
                dataset[positionCount] = reader.ReadByte();
            }

            return new Guid(dataset);
        }

        public static string ReadTimestamp(BinaryReader reader)
        {
            DateTime unixStart = new DateTime(1970, 1, 1);
            // This is an unsigned 32-bit count of seconds after 1970-01-01.
            double unixTimeStamp = reader.ReadUInt32();

            DateTime creationTime = unixStart.AddSeconds(unixTimeStamp);

            // The base DateTime has unspecified kind, which ToLocalTime treats as UTC. The result
            // is formatted with invariant culture.
            return creationTime.ToLocalTime().ToString(CultureInfo.InvariantCulture);
        }

        public static string ReadAsciiString(BinaryReader reader, int length)
        {
            string retVal = string.Empty;

            for (int positionCount = 0; positionCount < length; positionCount++)
            {
                byte data = reader.ReadByte();
                // Each byte maps directly to the char with the same code, zero included. The
                // method consumes exactly length bytes.
                retVal += ((char)(data)).ToString();
            }

            return retVal;
        }

        /// <summary>
        /// Read an eight-bit string, skipping zero bytes
        /// </summary>
        public static string ReadStringWithoutNulls(BinaryReader reader, int length)
        {
            string retVal = string.Empty;

            for (int positionCount = 0; positionCount < length; positionCount++)
            {
                byte data = reader.ReadByte();
                // Zero bytes are dropped wherever they occur, not only at the end, yet they still
                // count toward length.
                if (data != 0)
                {
                    retVal += Convert.ToChar(data).ToString();
                }
            }

            return retVal;
        }

        /// <summary>
        /// Read a sixteen-bit string, skipping zero characters
        /// </summary>
        public static string ReadUnicodeString(BinaryReader reader, int length)
        {
            string retVal = string.Empty;

            for (int positionCount = 0; positionCount < length; positionCount++)
            {
                // Here length counts 16-bit units, so 2 × length bytes are consumed, read
                // little-endian by BinaryReader.
                ushort data = reader.ReadUInt16();
                if (data != 0)
                {
                    retVal += Convert.ToChar(data).ToString();
                }
            }

            return retVal;
        }
    }
}
