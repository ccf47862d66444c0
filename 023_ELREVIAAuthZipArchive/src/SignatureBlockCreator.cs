/*
 * Builds and inserts the signature block for a zip archive in stages. The constructor hashes the
 * archive. CreateForArchive builds the signed-data chunks and must run before
 * CreateHashForSignature and WriteToArchive, which use SignedData and PublicKey. The caller signs
 * the hash from CreateHashForSignature and passes that signature to WriteToArchive. WriteToArchive
 * writes the block where the central directory began, rewrites the central directory after it and
 * patches the offset in the end record.
 */
namespace ELREVIA.AuthZipArchive
{
    using System.Diagnostics.CodeAnalysis;
    using System;
    using System.IO;
    using System.Security.Cryptography;
    using System.Security.Cryptography.X509Certificates;

    [ExcludeFromCodeCoverage]
    internal class SignatureBlockCreator
    {
        private readonly SignatureBlock _signatureBlock;

        private Stream Archive { get; }
        private X509Certificate2 Certificate { get; set; }
        internal X509Certificate? TSACertificate { get; private set; }
        private byte[] Digest { get; set; }
        private byte[] PublicKey { get; set; }
        private byte[]? TimeStampAsn1Encoded { get; set; } = Array.Empty<byte>();
        private Stream SignedData { get; set;}

        internal SignatureBlockCreator(Stream stream)
        {
            Archive = stream;
            _signatureBlock = new SignatureBlock(stream);
            // Calculate archive digest, we need it to generate signature/timestamp hash BEFORE creating signed data block
            Digest = _signatureBlock.ComputeHashForArchive(_signatureBlock.PositionCentralDirectory, 0);
        }

        /// <summary>
        /// The value sent for timestamping is a SHA-256 hash of Digest, not Digest itself.
        /// </summary>
        internal byte[] CalculateHashForTimeStamping()
        {
            using (var sha = new SHA256Managed())
            {
                return sha.ComputeHash(Digest);
            }
        }

        internal void CreateForArchive(X509Certificate2 signingCertificate, byte[]? timeStampAsn1Encoded, X509Certificate? tsaCertificate)
        {
            // This overload requires both a non-empty token and a TSA certificate, so the
            // timestamp chunks are always written.
            if(timeStampAsn1Encoded == null || timeStampAsn1Encoded.Length == 0) throw new ArgumentException("A valid TimeStampToken must be provided", nameof(timeStampAsn1Encoded));
            TimeStampAsn1Encoded = timeStampAsn1Encoded;
            TSACertificate = tsaCertificate ?? throw new ArgumentNullException(nameof(tsaCertificate));
            CreateForArchive(signingCertificate);
        }

        internal void CreateForArchive(X509Certificate2 signingCertificate)
        {
            // Signing block is created in 3 passes. 

            // Step 1, create the block without the signature
            // (ECDSA doesn't work in this step so it's just RSA)
            Certificate = signingCertificate;
            // Only an RSA public key is handled here. Its blob is stored after the signature in
            // the block.
            PublicKey = SignatureBlock.ToPublicKeyBlob(Certificate.GetRSAPublicKey());
            SignedData = CreateSignedData();
        }

        internal void WriteToArchive(byte[] signatureOverSignedData)
        {
            // read in the archives central directory
            int lenCentralDir = (int)(Archive.Length - _signatureBlock.PositionCentralDirectory);
            // Everything from the central directory to the end of the stream is buffered, because
            // writing the block overwrites those bytes.
            Archive.Seek(_signatureBlock.PositionCentralDirectory, SeekOrigin.Begin);
            var centralDirectory = new byte[lenCentralDir];
            Archive.Read(centralDirectory, 0, lenCentralDir);

            // update archive.
            WriteSignatureBlock(SignedData, signatureOverSignedData, _signatureBlock.PositionCentralDirectory);

            // Both positions move forward by the block size plus its two 4-byte size fields and
            // the magic bytes.
            _signatureBlock.PositionCentralDirectory += _signatureBlock.SigningBlockSizeWithMetaData;
            _signatureBlock.PositionEndOfCentralDirectory += _signatureBlock.SigningBlockSizeWithMetaData;

            // The stream is now just past the magic bytes, so the central directory and end record
            // follow the block directly.
            Archive.Write(centralDirectory, 0, lenCentralDir);

            ChangeOffsetOfCentralDirectory(_signatureBlock.PositionCentralDirectory);
        }

        private void WriteSignatureBlock(Stream signedData, byte[] signatureOverSignedData, long offsetOfSignBlockInStream)
        {
            // The size counts the signed data and the two length-prefixed fields, but not the
            // outer size fields or the magic. Example: 900 bytes of signed data, a 263-byte key
            // and a 256-byte signature give 900 + 267 + 260 = 1427.
            _signatureBlock.SigningBlockSize = (uint)(signedData.Length + SignatureBlock.SizeOfLengthPrefixedData(PublicKey) + SignatureBlock.SizeOfLengthPrefixedData(signatureOverSignedData));

            Archive.Seek(offsetOfSignBlockInStream, SeekOrigin.Begin);

            Archive.Write(BitConverter.GetBytes(_signatureBlock.SigningBlockSize), 0, 4);

            // After CreateSignedData the memory stream sits at its end, so it is rewound before
            // being copied.
            signedData.Position = 0;
            signedData.CopyTo(Archive);

            WriteLengthPrefixedData(Archive, signatureOverSignedData);
            WriteLengthPrefixedData(Archive, PublicKey);

            Archive.Write(BitConverter.GetBytes(_signatureBlock.SigningBlockSize), 0, 4);

            Archive.Write(SignatureBlock.c_SigningBlockMagic, 0, SignatureBlock.c_SigningBlockMagic.Length);
        }

        /// <summary>
        /// Writes the chunks in this order: version, digest, certificate, the optional TSA token
        /// and certificate, then an empty end marker.
        /// </summary>
        private Stream CreateSignedData()
        {
            //
            // Create the signed data section
            //
            var stream = new MemoryStream();

            WriteChunk(stream, SignatureBlock.CHUNK_TYPE_VERSION, BitConverter.GetBytes(SignatureBlock.SIGNING_BLOCK_VERSION));
            WriteChunk(stream, SignatureBlock.CHUNK_TYPE_DIGEST, Digest);

            byte[] rawCertificate = Certificate.Export(X509ContentType.Cert);
            WriteChunk(stream, SignatureBlock.CHUNK_TYPE_CERTIFICATE, rawCertificate);

            // The single-argument overload on a fresh instance leaves the token empty and
            // TSACertificate null, so both TSA chunks are omitted.
            if (TimeStampAsn1Encoded != null && TimeStampAsn1Encoded.Length > 0 &&
                TSACertificate != null)
            {
                WriteChunk(stream, SignatureBlock.CHUNK_TYPE_TSA_TIMESTAMP, TimeStampAsn1Encoded);
                rawCertificate = TSACertificate.Export(X509ContentType.Cert);
                WriteChunk(stream, SignatureBlock.CHUNK_TYPE_TSA_CERTIFICATE, rawCertificate);
            }

            WriteChunk(stream, SignatureBlock.CHUNK_TYPE_END_MARKER, new byte[0]);

            return stream;
        }

        /// <summary>
        /// Hashes the whole signed data from its start. This hash is what the caller signs for
        /// WriteToArchive.
        /// </summary>
        internal byte[] CreateHashForSignature()
        {
            using (var sha = new SHA256Managed())
            {
                SignedData.Seek(0, SeekOrigin.Begin);
                return sha.ComputeHash(SignedData);
            }
        }

        private void ChangeOffsetOfCentralDirectory(long newOffsetCentralDir)
        {
            // Writes the new offset as a 32-bit value at byte 12 of the end record, the same four
            // bytes that ComputeHashForArchive zeroes before hashing.
            Archive.Seek(_signatureBlock.PositionEndOfCentralDirectory + 12, SeekOrigin.Begin);
            Archive.Write(BitConverter.GetBytes((uint)newOffsetCentralDir), 0, 4);
        }

        private static void WriteLengthPrefixedData(Stream stream, byte[] data)
        {
            stream.Write(BitConverter.GetBytes(data.Length), 0, 4);
            stream.Write(data, 0, data.Length);
        }

        /// <summary>
        /// Each chunk is a 4-byte payload length, a 4-byte type and the payload. The end marker has
        /// length 0.
        /// </summary>
        private static void WriteChunk(Stream stream, uint chunkType, byte[] data)
        {
            stream.Write(BitConverter.GetBytes(data.Length), 0, 4);
            stream.Write(BitConverter.GetBytes(chunkType), 0, 4);
            stream.Write(data, 0, data.Length);
        }
    }
}
