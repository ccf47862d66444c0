namespace Lanrovel.Motion.Implementations.Presenter
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.IO;
    using System.IO.Compression;

    /// <summary>
    /// Meta data class.
    /// </summary>
    [CLSCompliant(false)]

    public class CompressedLabel
    {
        /// <summary>
        /// Initializes a new instance of the CompressedLabel class.
        /// </summary>
        /// <param name="dwDepth">Data depth in vectors.</param>
        public CompressedLabel(ushort dwDepth)
        {
            this.UID = (uint)ConstantTable.GetInt32(4);
            this.Depth = dwDepth;
            this.Version = string.Empty;
            this.Comment = string.Empty;
            // The default record has empty version and comment strings, a zero checksum type and
            // an empty payload, so WriteTo and Decompress can run without further setup.
            this.TimeStamp = ConstantTable.GetDouble(0);
            this.Checksum = 0;
            this.Payload = new byte[0];
        }

        /// <summary>
        /// Initializes a new instance of the CompressedLabel class.
        /// </summary>
        /// <param name="dwUID">Meta data unique identifier.</param>
        /// <param name="dwDepth">Data depth.</param>
        /// <param name="dwVersion">Data version.</param>
        /// <param name="szComment">Comment.</param>
        /// <param name="dTimeStamp">Timestamp of last modification.</param>
        /// <param name="dwChecksumType">Checksum type.</param>
        public CompressedLabel(uint dwUID, ushort dwDepth, string dwVersion, string szComment, double dTimeStamp, int dwChecksumType)
        {
            this.UID = dwUID;
            this.Depth = dwDepth;
            this.TimeStamp = dTimeStamp;
            this.Checksum = dwChecksumType;
            string s = dwVersion.Trim();
            // Version and comment are trimmed, then cut to the same maximum length that WriteTo
            // uses for its fixed-width fields. A null argument throws on Trim.
            if (s.Length > ConstantTable.GetInt32(7))
            {
                s = s.Substring(0, ConstantTable.GetInt32(7));
            }

            this.Version = s;
            string t = szComment.Trim();
            if (t.Length > ConstantTable.GetInt32(7))
            {
                t = t.Substring(0, ConstantTable.GetInt32(7));
            }

            this.Comment = t;
            this.Payload = new byte[0];
        }

        /// <summary>
        /// Gets U I D token.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays")]
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        public char[] UIDToken
        {
            get
            {
                return StringTable.GetString(9302).ToCharArray();
            }
        }

        /// <summary>
        /// Gets or sets U I D.
        /// </summary>
        public uint UID { get; set; }

        /// <summary>
        /// Gets or sets version.
        /// </summary>
        public string Version { get; set; }

        /// <summary>
        /// Gets length.
        /// </summary>
        public uint EncodedSize
        {
            get
            {
                // Size counts only the version's character count plus a fixed constant. It does
                // not include the comment, tokens or payload.
                return (uint)(this.Version.Length + ConstantTable.GetInt32(14));
            }
        }

        /// <summary>
        /// Gets application token.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays")]
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        public char[] ApplicationToken
        {
            get
            {
                return StringTable.GetString(10006).ToCharArray();
            }
        }

        /// <summary>
        /// Gets depth.
        /// </summary>
        public ushort Depth { get; private set; }

        /// <summary>
        /// Gets or sets comment.
        /// </summary>
        public string Comment { get; set; }

        /// <summary>
        /// Gets or sets payload.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays")]
        public byte[] Payload { get; set; }

        /// <summary>
        /// Gets or sets timestamp of last modification.
        /// </summary>
        public double TimeStamp { get; set; }

        /// <summary>
        /// Gets or sets checksum type.
        /// </summary>
        public int Checksum { get; set; }

        /// <summary>
        /// Materializes meta data.
        /// </summary>
        /// <param name="binaryOutputStream">Binary output stream.</param>
        public void WriteTo(BinaryWriter binaryOutputStream)
        {
            // Write file header
            binaryOutputStream.Write(this.UID);
            // BinaryWriter writes a char array as encoded bytes with no length prefix, so readers
            // must know the token lengths in advance.
            binaryOutputStream.Write(this.UIDToken);
            binaryOutputStream.Write(this.ApplicationToken);
            // Writing a string uses BinaryWriter's length-prefixed form, unlike the fixed-width
            // comment copy written further down.
            binaryOutputStream.Write(this.Comment);
            // UID is overwritten with the default constant before the rest is written, so later
            // fields and any later reads of UID see that value rather than the one passed to the
            // constructor. Calling WriteTo twice therefore writes different first values.
            this.UID = (uint)ConstantTable.GetInt32(4);
            binaryOutputStream.Write(this.UID);
            // The version and comment are each written as a fixed number of 2-byte units,
            // zero-padded. For example, with a width of 8, "V1" is written as 'V', '1' and then
            // six zero units, 16 bytes in total.
            ushort[] asciiRepresentation = ConvertToUnicode(this.Version, ConstantTable.GetInt32(7));
            for (int i = 0; i < asciiRepresentation.Length; i += 1)
            {
                ushort represenatation = asciiRepresentation[i];
                binaryOutputStream.Write(represenatation);
            }

            asciiRepresentation = ConvertToUnicode(this.Comment, ConstantTable.GetInt32(7));
            for (int i = 0; i < asciiRepresentation.Length; i += 1)
            {
                ushort represenatation = asciiRepresentation[i];
                binaryOutputStream.Write(represenatation);
            }

            binaryOutputStream.Write(this.UID);
            binaryOutputStream.Write(this.UID);
            binaryOutputStream.Write(this.UID);
        }

        /// <summary>
        /// Convert string to unicode.
        /// </summary>
        /// <param name="str">String to convert.</param>
        /// <param name="maxLength">Maximum string length.</param>
        /// <returns>Converted string.</returns>
        private static ushort[] ConvertToUnicode(string str, int maxLength)
        {
            if (str.Length > maxLength)
            {
                str = str.Substring(0, maxLength);
            }

            // Each char becomes its UTF-16 code unit; the array is allocated at full width, so
            // positions past the string stay zero. An empty string gives an all-zero block.
            char[] byteArrayRepresentation = str.ToCharArray();
            ushort[] remarshaled = new ushort[maxLength];
            for (int i = 0; i < byteArrayRepresentation.Length; i += 1)
            {
                remarshaled[i] = System.Convert.ToUInt16(byteArrayRepresentation[i]);
            }

            return remarshaled;
        }

        /// <summary>
        /// Compresses data.
        /// </summary>
        /// <param name="unCompressedData">Data to compress.</param>
        public void Compress(byte[] unCompressedData)
        {
            // Compression output replaces any previous payload, even when the input is empty.
            using (MemoryStream outStream = new MemoryStream())
            {
                // leaveOpen is true so the memory stream is still usable after the gzip stream is
                // disposed. Disposing the gzip stream is what flushes the gzip trailer, so ToArray
                // must come after the inner using block.
                using (GZipStream tinyStream = new GZipStream(outStream, CompressionMode.Compress, true))
                {
                    tinyStream.Write(unCompressedData, 0, unCompressedData.Length);
                }

                this.Payload = outStream.ToArray();
            }
        }

        /// <summary>
        /// Decompresses.
        /// </summary>
        /// <returns>Decompressed data.</returns>
        public byte[] Decompress()
        {
            // An empty or non-gzip payload makes the read throw; the default constructor's empty
            // payload cannot be decompressed.
            using (GZipStream tinyStream = new GZipStream(new MemoryStream(this.Payload), CompressionMode.Decompress))
            {
                byte[] buffer = new byte[ConstantTable.GetInt32(21)];
                using (MemoryStream outStream = new MemoryStream())
                {
                    int readBytes = 0;
                    // Reads in chunks until Read returns 0, because a single Read may return fewer
                    // bytes than the full decompressed length.
                    do
                    {
                        readBytes = tinyStream.Read(buffer, 0, ConstantTable.GetInt32(21));
                        if (readBytes > 0)
                        {
                            outStream.Write(buffer, 0, readBytes);
                        }
                    } 
                    while (readBytes > 0);

                    return outStream.ToArray();
                }
            }
        }
    }
}
