namespace ELREVIA.AuthZipArchive
{
    using System.Diagnostics.CodeAnalysis;
    using System;
    using System.IO;
    using System.Security.Cryptography;
    using System.Text;

    //
    // Format of the signed archive:
    //
    //	.. zip archive
    //
    //	STARTOFSIGNATUREBLOCK:			SigningBlockSize; 	SignedData[];	Length.Signature...; 	Length.PublicKey...; 	SigningBlockSize; 	"CCL SigBlock 859";
    //	STARTOFCENTRALDIRECTORY:		CentralDirectory[];
    //	ENDOFCENTRALDIRECTORY:			EndOfCentralDirectory[];
    //
    // SignedData = VersionChunk{..version..} DigestChunk{..hash..} CertificateChunk{..binary certificate contents..} TSATimestampChunk (optional) TSACertificateChunk (optional) EndMarkerChunk{}
    //
    // Modifications to the zip archive:
    //		- central directory offset in the end of central directory record updated to the new start of the central directory
    //
    // Beware:
    //		byte order (endianness):	BitConverter is used to convert between byte[] and integer values, so the machine's default endianness applies
    //
    [ExcludeFromCodeCoverage]
    internal class SignatureBlock
    {
        /// <summary>
        /// These values identify the chunk types in SignedData. The verifier must use the same
        /// values, so they must not change.
        /// </summary>
        internal const uint CHUNK_TYPE_END_MARKER = 0xDE2BE4B4;
        internal const uint CHUNK_TYPE_VERSION = 0xF43E1A4A;
        internal const uint CHUNK_TYPE_DIGEST = 0xAB77D4A7;
        internal const uint CHUNK_TYPE_CERTIFICATE = 0x246234BD;
        internal const uint CHUNK_TYPE_TSA_TIMESTAMP = 0xF36DF940;
        internal const uint CHUNK_TYPE_TSA_CERTIFICATE = 0x42F302AB;

        internal const ushort SIGNING_BLOCK_VERSION = 1;

        internal static readonly byte[] c_SigningBlockMagic = Encoding.ASCII.GetBytes("CCL SigBlock 859");

        internal const byte BLOBFORMAT_RSAPUBLIC = 1;

        internal const int SIZEOF_LENGTH = 4;

        private Stream Archive { get; }
        internal long PositionCentralDirectory { get; set; }
        internal long PositionEndOfCentralDirectory { get; set; }
        internal uint SigningBlockSize { get; set; }
        /// <summary>
        /// The stored size covers SignedData plus the two length-prefixed fields. The 8 adds the
        /// leading and trailing size fields, then the magic follows.
        /// </summary>
        internal uint SigningBlockSizeWithMetaData => (SigningBlockSize + 8 + (uint)c_SigningBlockMagic.Length);

        internal SignatureBlock(Stream archive)
        {
            // check if archive is a valid .zip file
            bool bIsValidArchive = AuthZipArchive.FindCentralDirectory(archive, out long positionCentralDir, out long positionEndCentralDir);
            if (!bIsValidArchive)
                throw new ArgumentException("Invalid zip archive");

            Archive = archive;
            PositionCentralDirectory = positionCentralDir;
            PositionEndOfCentralDirectory = positionEndCentralDir;
        }

        /// <summary>
        /// Hashes the archive with the signing block skipped and the central directory offset in
        /// the end record set to zero, so the digest is the same before and after signing.
        /// </summary>
        internal byte[] ComputeHashForArchive(long signingBlockPosition, uint sizeOfSigningBlock)
        {

            var sha = new SHA256Managed();
            var BLOCK_SIZE = 1024 * 1024;
            byte[] input = new byte[BLOCK_SIZE];  // Block size - tradeoff between collection/memory overhead and i/o overhead

            // Pass sizeOfSigningBlock 0 for an unsigned archive. The stream is read from position
            // 0, and TransformBlocks relies on Archive.Position.
            Archive.Seek(0, SeekOrigin.Begin);

            // transform all blocks until the signing block position
            TransformBlocks(signingBlockPosition, BLOCK_SIZE, input, sha);

            // skip signing block
            Archive.Seek(signingBlockPosition + sizeOfSigningBlock, SeekOrigin.Begin);

            // transform all blocks until end of central directory
            TransformBlocks(PositionEndOfCentralDirectory, BLOCK_SIZE, input, sha);

            // transform the end of central directory record
            int transformLength = (int)(Archive.Length - PositionEndOfCentralDirectory);
            byte[] eocd = new byte[transformLength];

            var bytesRead = Archive.Read(eocd, 0, transformLength);
            if (bytesRead < transformLength)
                throw new ArchiveSignatureVerificationException();
            // In a zip end-of-central-directory record, bytes 12 to 15 hold the central directory
            // offset. Signing changes that field.
            for (int i = 0; i < 4; ++i) // zero out central directory offset
                eocd[i + 12] = 0;

            sha.TransformFinalBlock(eocd, 0, transformLength);

            return sha.Hash;
        }

        private void TransformBlocks(long signingBlockOffsetInStream, int BLOCK_SIZE, byte[] input, ICryptoTransform sha)
        {
            // transform all blocks until end of specified signing block position

            while (Archive.Position < signingBlockOffsetInStream)
            {
                // Reads at most one block and never past the limit; a short read is treated as a
                // corrupt archive.
                int transformLength = (int)Math.Min(BLOCK_SIZE, signingBlockOffsetInStream - Archive.Position);
                var bytesRead = Archive.Read(input, 0, transformLength);

                if (bytesRead < transformLength)
                    throw new ArchiveSignatureVerificationException();

                sha.TransformBlock(input, 0, transformLength, input, 0);
            }
        }

        /// <summary>
        /// The 4 counts the Int32 length prefix.
        /// </summary>
        internal static int SizeOfLengthPrefixedData(byte[] data)
        {
            return 4 + data.Length;
        }

        /// <summary>
        /// Blob layout: a format byte, then the exponent length (Int32) and bytes, then the modulus
        /// length and bytes, all in machine byte order.
        /// </summary>
        internal static byte[] ToPublicKeyBlob(RSA rsa)
        {
            using (var stream = new MemoryStream())
            using (var bw = new BinaryWriter(stream))
            {
                RSAParameters rsaParameters = rsa.ExportParameters(false);

                bw.Write(BLOBFORMAT_RSAPUBLIC);
                bw.Write(rsaParameters.Exponent.Length);
                bw.Write(rsaParameters.Exponent);
                bw.Write(rsaParameters.Modulus.Length);
                bw.Write(rsaParameters.Modulus);
                bw.Flush();

                return stream.ToArray();
            }
        }
    }
}
