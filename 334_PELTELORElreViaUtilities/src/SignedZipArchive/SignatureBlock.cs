using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Org.BouncyCastle.Asn1.Esf;

namespace PELTELOR.ElreVia.Utilities.SignedZipArchive
{
    /// <summary>
    /// This class represents the signing block inside the archive
    /// </summary>
    internal class SignatureBlock
    {
        private Stream Archive { get; }

        internal long PositionCentralDirectory { get; set; }

        internal long PositionEndOfCentralDirectory { get; set; }

        /// <summary>
        ///  The block is located immediately before the central directory
        /// </summary>
        internal SignatureBlock(Stream archive)
        {
            // Only archives with a readable central directory can hold a signing block.
            if (!AuthZipArchive.FindCentralDirectory(archive, out long offsetOfCentralDir, out long offsetOfEndOfCentralDir))
            {
                throw new ArgumentException("Invalid zip archive");
            }

            Archive = archive;
            PositionCentralDirectory = offsetOfCentralDir;
            PositionEndOfCentralDirectory = offsetOfEndOfCentralDir;

        }

        /// <summary>
        /// Written last so a reader that skipped an unknown chunk can still detect whether the list
        /// ended correctly.
        /// </summary>
        internal const uint CHUNK_TYPE_END_MARKER = 0xde2be4b4u; // list must end with a marker ensuring that if a chunk is skipped, the subsequent chunk(s) is probably not usable
        internal const uint CHUNK_TYPE_VERSION = 0xf43e1a4au; // specifies the signing block version (currently 1), serialized as UInt16
        internal const uint CHUNK_TYPE_DIGEST = 0xab77d4a7u; // contains the SHA256 digest of the zip archive (binary tag)
        internal const uint CHUNK_TYPE_CERTIFICATE = 0x246234bdu; // the signing certificate in DER format
        internal const uint CHUNK_TYPE_TSA_TIMESTAMP = 0xf36df940u; // the ASN.1 encoded timestamp provided by the TSA
        internal const uint CHUNK_TYPE_TSA_CERTIFICATE = 0x42f302abu; // the certificate of the TSA in DER format
        internal const uint CHUNK_TYPE_ADDITIONAL_SIGNATURE = 0xc98a4754u; // additional signed digest
        /// <summary>
        /// The n-th additional certificate belongs to the n-th additional signature.
        /// </summary>
        internal const uint CHUNK_TYPE_ADDITIONAL_CERTIFICATE = 0x0259bcb9u;  // additional certificate of the signer. The certificates and signatures must be ordered in the same order

        internal static readonly byte[] c_SigningBlockMagic = Encoding.ASCII.GetBytes("CCL SigBlock 859");

        internal const ushort SIGNING_BLOCK_VERSION = 0x0001;

        internal const byte BLOBFORMAT_RSAPUBLIC = 0x01;

        internal const int SIZEOF_LENGTH = 4;

        internal uint SigningBlockSize { get; set; }

        /// <summary>
        /// Adds the second 4-byte size field, the 4-byte leading size field and the magic to the
        /// content size.
        /// </summary>
        internal uint SigningBlockSizeWithMetaData => SigningBlockSize + 8u + (uint)c_SigningBlockMagic.Length;

        /// <summary>
        /// Calculate the digest overall for the archive
        /// </summary>
        internal byte[] ComputeHashForArchive(long signingBlockPosition, uint sizeOfSigningBlock)
        {
            var sha = new SHA256Managed();
            var inputBlock = new byte[1048576];

            // Go to the beginning of the file
            Archive.Seek(0, SeekOrigin.Begin);
            // Hashes everything before the signing block; with the block not yet written, this is
            // everything up to the central directory.
            TransformBlocks(signingBlockPosition, 1048576, inputBlock, sha);

            // goto the end of signing block
            Archive.Seek(signingBlockPosition + sizeOfSigningBlock, SeekOrigin.Begin);
            TransformBlocks(PositionEndOfCentralDirectory, 1048576, inputBlock, sha);

            // read the rest of the file from the end of central directory record
            int lastSectionSize = (int)(Archive.Length - PositionEndOfCentralDirectory);
            var rgSigningBlockPositionfield = new byte[lastSectionSize];
            if (Archive.Read(rgSigningBlockPositionfield, 0, lastSectionSize) < lastSectionSize)
            {
                throw new ArchiveSignatureVerificationException();
            }
            // skip the field that is changed when the signing block is written
            for (int i = 0; i < SIZEOF_LENGTH; i++)
                rgSigningBlockPositionfield[i + 12] = 0;

            sha.TransformFinalBlock(rgSigningBlockPositionfield, 0, lastSectionSize);
            return sha.Hash;
        }

        /// <summary>
        /// Calculate the sha over blocks of fixed size
        /// </summary>
        private void TransformBlocks(long signingBlockOffsetInStream, int BLOCK_SIZE, byte[] input, ICryptoTransform sha)
        {
            while (Archive.Position < signingBlockOffsetInStream)
            {
                // Reads at most one buffer and never past the end offset, so the last block may be
                // short.
                int bytesToTransform = (int)Math.Min(BLOCK_SIZE, signingBlockOffsetInStream - Archive.Position);
                if (Archive.Read(input, 0, bytesToTransform) < bytesToTransform)
                {
                    throw new ArchiveSignatureVerificationException();
                }
                sha.TransformBlock(input, 0, bytesToTransform, input, 0);
            }
        }

        internal static int SizeOfLengthPrefixedData(byte[] data) => SIZEOF_LENGTH + data.Length;

        internal static byte[] ToPublicKeyBlob(RSA rsa)
        {
            using (var ms = new MemoryStream())
            {
                using (var writer = new BinaryWriter(ms))
                {
                    // Layout is a format byte, then the exponent and modulus, each preceded by its
                    // 4-byte little-endian length.
                    var parameters = rsa.ExportParameters(false);
                    writer.Write(BLOBFORMAT_RSAPUBLIC);
                    writer.Write(parameters.Exponent.Length);
                    writer.Write(parameters.Exponent);
                    writer.Write(parameters.Modulus.Length);
                    writer.Write(parameters.Modulus);
                    writer.Flush();
                    return ms.ToArray();
                }
            }
        }
    }
}
