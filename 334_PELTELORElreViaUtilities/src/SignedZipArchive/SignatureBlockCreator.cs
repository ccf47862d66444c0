/*
 * Inserts a signing block into a zip archive stream just before its central directory. The
 * constructor locates the central directory and fixes the archive digest. CreateForArchive builds
 * the signed data chunks from that digest and the certificates. CreateHashForSignature hashes
 * those chunks so the caller can sign them. WriteToArchive writes the block with that signature,
 * moves everything from the central directory onward behind it and patches the end record. Calls
 * must follow this order, since each step reads properties the previous one sets.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Utilities.SignedZipArchive
{
    internal class SignatureBlockCreator
    {
        private readonly SignatureBlock _signatureBlock;

        private Stream Archive { get; }

        private X509Certificate2 Certificate { get; set; }

        private IReadOnlyList<X509Certificate2> AdditionalCertificates { get; set; }

        internal X509Certificate TSACertificate { get; private set; }

        private byte[] Digest { get; set; }

        private byte[] TimeStampAsn1Encoded { get; set; } = Array.Empty<byte>();

        private byte[] PublicKey { get; set; }

        private Stream SignedData { get; set; }

        internal SignatureBlockCreator(Stream stream)
        {
            Archive = stream;
            _signatureBlock = new SignatureBlock(stream);
            // A block size of 0 means nothing between the start and the central directory is
            // skipped. The digest still zeroes the four bytes at offset 12 of the end record,
            // which WriteToArchive later rewrites.
            Digest = _signatureBlock.ComputeHashForArchive(_signatureBlock.PositionCentralDirectory, 0);
        }

        /// <summary>
        /// Returns SHA-256 of the 32-byte digest, a hash of a hash, which is what gets timestamped.
        /// </summary>
        internal byte[] CalculateHashForTimeStamping()
        {
            using (var sha = new SHA256Managed())
            {
                return sha.ComputeHash(Digest);
            }
        }

        internal byte[] CalucateDigest() => Digest;

        /// <summary>
        /// This overload accepts only a non-empty timestamp together with a TSA certificate, and
        /// stores both before building the signed data.
        /// </summary>
        internal void CreateForArchive(X509Certificate2 signingCertificate, byte[] timeStampAsn1Encoded,
                                       X509Certificate tsaCertificate, IReadOnlyList<X509Certificate2> additionalCertificates, IReadOnlyList<byte[]> additionalSignedDigests)
        {
            if (timeStampAsn1Encoded == null || timeStampAsn1Encoded.Length == 0)
            {
                throw new ArgumentException("A valid TimeStampToken must be provided", "timeStampAsn1Encoded");
            }
            if (tsaCertificate == null)
            {
                throw new ArgumentNullException("tsaCertificate");
            }
            TimeStampAsn1Encoded = timeStampAsn1Encoded;
            TSACertificate = tsaCertificate;

            CreateForArchive(signingCertificate, additionalCertificates, additionalSignedDigests);
        }

        /// <summary>
        /// Called directly, TimeStampAsn1Encoded keeps its empty default, so no timestamp chunks
        /// are written.
        /// </summary>
        internal void CreateForArchive(X509Certificate2 signingCertificate, IReadOnlyList<X509Certificate2> additionalCertificates, IReadOnlyList<byte[]> additionalSignedDigests)
        {
            Certificate = signingCertificate;
            AdditionalCertificates = additionalCertificates;
            PublicKey = SignatureBlock.ToPublicKeyBlob(Certificate.GetRSAPublicKey());
            SignedData = CreateSignedData(additionalSignedDigests);
        }

        /// <summary>
        /// Example: the central directory is at 1000, SigningBlockSize is 900 and the magic is 16
        /// bytes. Then 924 bytes are inserted, the central directory moves to 1924, and its old
        /// bytes are read into memory first because the block overwrites them.
        /// </summary>
        internal void WriteToArchive(byte[] signatureOverSignedData)
        {
            // Move StreamPosition to beginning of central directory if not already there
            if (Archive.Position != _signatureBlock.PositionCentralDirectory)
            {
                Archive.Seek(_signatureBlock.PositionCentralDirectory, SeekOrigin.Begin);
            }

            // Archive from beginning of central directory up until the end of the stream (incl. CD End) to readBuffer
            int lengthOfRestStreamAfterCD = (int)(Archive.Length - _signatureBlock.PositionCentralDirectory);
            var readBuffer = new byte[lengthOfRestStreamAfterCD];
            Archive.Read(readBuffer, 0, lengthOfRestStreamAfterCD);

            WriteSignatureBlock(SignedData, signatureOverSignedData, _signatureBlock.PositionCentralDirectory);

            // Adjust positions of central directory and its end
            _signatureBlock.PositionCentralDirectory += _signatureBlock.SigningBlockSizeWithMetaData;
            _signatureBlock.PositionEndOfCentralDirectory += _signatureBlock.SigningBlockSizeWithMetaData;

            // Write readBuffer (central directory containing all bytes after central directory - incl. CD End) to archive
            Archive.Write(readBuffer, 0, lengthOfRestStreamAfterCD);

            ChangeOffsetOfCentralDirectory(_signatureBlock.PositionCentralDirectory);
        }

        private void WriteSignatureBlock(Stream signedData, byte[] signatureOverSignedData, long offsetOfSignBlockInStream)
        {
            // The size counts the signed data and the length-prefixed signature and public key,
            // but not the two size fields or the magic that SigningBlockSizeWithMetaData adds.
            // Layout: size, signed data, signature, public key, size, magic.
            _signatureBlock.SigningBlockSize =
                (uint)(signedData.Length +
                       SignatureBlock.SizeOfLengthPrefixedData(PublicKey) +
                       SignatureBlock.SizeOfLengthPrefixedData(signatureOverSignedData));

            //write signature block to the position where the central directory has been until last write (overwriting)

            Archive.Seek(offsetOfSignBlockInStream, SeekOrigin.Begin);

            //write the size of the Block (4 bytes)          
            Archive.Write(BitConverter.GetBytes(_signatureBlock.SigningBlockSize), 0, SignatureBlock.SIZEOF_LENGTH);

            //write the Block itself
            signedData.Position = 0;
            // CreateSignedData leaves the stream at its end, so it must be rewound before copying.
            signedData.CopyTo(Archive);

            WriteLengthPrefixedData(Archive, signatureOverSignedData);
            WriteLengthPrefixedData(Archive, PublicKey);

            //write the size of the Block again            
            Archive.Write(BitConverter.GetBytes(_signatureBlock.SigningBlockSize), 0, SignatureBlock.SIZEOF_LENGTH);

            //write the magic
            Archive.Write(SignatureBlock.c_SigningBlockMagic, 0, SignatureBlock.c_SigningBlockMagic.Length);
        }

        /// <summary>
        /// Chunk order: version, digest, signing certificate, then the TSA timestamp and
        /// certificate if both exist, then additional certificates, additional signatures and an
        /// end marker. Certificates and signatures pair up by position.
        /// </summary>
        private Stream CreateSignedData(IReadOnlyList<byte[]> additionalSignedDigests)
        {
            var ms = new MemoryStream();
            WriteChunk(ms, SignatureBlock.CHUNK_TYPE_VERSION, BitConverter.GetBytes((ushort)SignatureBlock.SIGNING_BLOCK_VERSION));

            // Write digest
            WriteChunk(ms, SignatureBlock.CHUNK_TYPE_DIGEST, Digest);

            // Write this/signing certificate
            var certData = Certificate.Export(X509ContentType.Cert);
            WriteChunk(ms, SignatureBlock.CHUNK_TYPE_CERTIFICATE, certData);

            // Write the timestamp
            if (TimeStampAsn1Encoded != null && TimeStampAsn1Encoded.Length > 0 && TSACertificate != null)
            {
                WriteChunk(ms, SignatureBlock.CHUNK_TYPE_TSA_TIMESTAMP, TimeStampAsn1Encoded);

                // Write TSA cert    
                certData = TSACertificate.Export(X509ContentType.Cert);
                WriteChunk(ms, SignatureBlock.CHUNK_TYPE_TSA_CERTIFICATE, certData);
            }

            // Write additional certificates
            foreach (var cert in AdditionalCertificates)
            {
                certData = cert.Export(X509ContentType.Cert);
                WriteChunk(ms, SignatureBlock.CHUNK_TYPE_ADDITIONAL_CERTIFICATE, certData);
            }

            // Write additional signed digests
            foreach (var signedDigest in additionalSignedDigests)
            {
                WriteChunk(ms, SignatureBlock.CHUNK_TYPE_ADDITIONAL_SIGNATURE, signedDigest);
            }

            //write end marker
            WriteChunk(ms, SignatureBlock.CHUNK_TYPE_END_MARKER, new byte[0]);
            return ms;
        }

        /// <summary>
        /// Hashes the chunk stream from CreateSignedData. The caller signs this hash and passes the
        /// signature to WriteToArchive.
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
            // Writes at offset 12 of the end record, the same four bytes ComputeHashForArchive
            // zeroes, so the patch leaves the digest unchanged. Only the low 32 bits of the offset
            // are stored.
            Archive.Seek(_signatureBlock.PositionEndOfCentralDirectory + 12, SeekOrigin.Begin);
            // Write new offset of the central directory      
            Archive.Write(BitConverter.GetBytes((uint)newOffsetCentralDir), 0, 4);
        }

        static void WriteLengthPrefixedData(Stream stream, byte[] data)
        {
            // BitConverter writes in the platform byte order, so readers must use the same order.
            stream.Write(BitConverter.GetBytes(data.Length), 0, SignatureBlock.SIZEOF_LENGTH);
            stream.Write(data, 0, data.Length);
        }

        private static void WriteChunk(Stream stream, uint chunkType, byte[] data)
        {
            // Each chunk is a 4-byte length, a 4-byte type and the data. The version chunk takes
            // 10 bytes, and the empty end marker 8.
            stream.Write(BitConverter.GetBytes(data.Length), 0, SignatureBlock.SIZEOF_LENGTH);
            stream.Write(BitConverter.GetBytes(chunkType), 0, SignatureBlock.SIZEOF_LENGTH);
            stream.Write(data, 0, data.Length);
        }
    }
}
