using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography.X509Certificates;

namespace PELTELOR.ElreVia.Utilities.SignedZipArchive
{
    /// <summary>
    /// FacadeService for Archive
    /// </summary>
    public class ZipArchiveSigningService
    {
        private readonly Stream _unsignedStream;
        private readonly Stream _signedOutputStream;
        private readonly bool _obfuscateSignedStream;
        private readonly SignatureBlockCreator _signingBlock;
        private bool _isDisposed;

        /// <summary>
        /// The input is copied from position 0 into an in-memory buffer. The caller's stream is
        /// only read; the signing block is added to the copy.
        /// </summary>
        public ZipArchiveSigningService(Stream unsignedStream, Stream signedStream, bool obfuscateSignedStream = true)
        {
            // The cast to int limits the initial capacity to inputs smaller than 2 GB.
            _unsignedStream = new ChunkedMemoryStream((int)unsignedStream.Length);
            unsignedStream.Seek(0, SeekOrigin.Begin);
            unsignedStream.CopyTo(_unsignedStream);
            _signedOutputStream = signedStream;
            _obfuscateSignedStream = obfuscateSignedStream;
            _signingBlock = new SignatureBlockCreator(_unsignedStream);
        }

        /// <summary>
        /// Calculate hash over archive for TSA (Timestamp)
        /// </summary>
        /// <returns>Hash over archive</returns>
        public byte[] CalculateHashForTimestamping()
        {
            return _signingBlock.CalculateHashForTimeStamping();
        }

        /// <summary>
        /// Calculate Digest over archive for Signature
        /// </summary>
        /// <returns>Hash over archive</returns>
        public byte[] CalculateDigest()
        {
            return _signingBlock.CalucateDigest();
        }

        /// <summary>
        /// Receive the hash over the archive content.
        /// </summary>
        /// <param name="signingCertificate">This certificate will sign the archive</param>
        /// <returns>Hash which shall be signed with the signingCertificate</returns>
        public byte[] CalculateHashForSignature(X509Certificate2 signingCertificate)
        {
            return CalculateHashForSignature(signingCertificate, new List<X509Certificate2>(), new List<byte[]>());
        }

        /// <summary>
        /// Receive the hash over the archive content.
        /// </summary>
        /// <param name="signingCertificate">This certificate will sign the archive</param>
        /// <param name="additionalCertificates">Additional certificates and their <paramref name="additionalSignedDigests"/></param>
        /// <param name="additionalSignedDigests">Additional signed digests with the corresponding <paramref name="additionalCertificates"/> at the same index</param>
        /// <returns>Hash which shall be signed with the signingCertificate</returns>
        public byte[] CalculateHashForSignature(X509Certificate2 signingCertificate,
            IReadOnlyList<X509Certificate2> additionalCertificates, IReadOnlyList<byte[]> additionalSignedDigests)
        {
            if(_isDisposed)
            {
                throw new ObjectDisposedException(this.GetType().FullName);
            }

            if (signingCertificate == null)
            {
                throw new ArgumentNullException(nameof(signingCertificate));
            }

            // Calling this again builds the signing block afresh for the new arguments. Only the
            // hash from the last call matches what FinalizeWithSignature writes.
            _signingBlock.CreateForArchive(signingCertificate, additionalCertificates, additionalSignedDigests);
            return _signingBlock.CreateHashForSignature();
        }

        /// <summary>
        /// Receive the hash over the archive content.
        /// </summary>
        /// <param name="signingCertificate">This certificate will sign the archive</param>
        /// <param name="timeStampAsn1Encoded">This timestamp was done over the hash of the archive returned by <see cref="CalculateHashForTimestamping"/></param>
        /// <param name="tsaCertificate">Optional. The certificate of the timestamp provider, in order to validate upon receipt, that the timestamp was correct. If null, the tests towards the TSA are not possible - but but at least the offline verification.</param>
        /// <returns>Hash which shall be signed with the signingCertificate</returns>
        public byte[] CalculateHashForSignature(X509Certificate2 signingCertificate,
            byte[] timeStampAsn1Encoded, X509Certificate tsaCertificate)
        {
            return CalculateHashForSignature(signingCertificate, timeStampAsn1Encoded, tsaCertificate,
                new List<X509Certificate2>(), new List<byte[]>());
        }

        /// <summary>
        /// Receive the hash over the archive content.
        /// </summary>
        /// <param name="signingCertificate">This certificate will sign the archive</param>
        /// <param name="timeStampAsn1Encoded">This timestamp was done over the hash of the archive returned by <see cref="CalculateHashForTimestamping"/></param>
        /// <param name="tsaCertificate">Optional. The certificate of the timestamp provider, in order to validate upon receipt, that the timestamp was correct. If null, the tests towards the TSA are not possible - but but at least the offline verification.</param>
        /// <param name="additionalCertificates">Additional certificates and their <paramref name="additionalSignedDigests"/></param>
        /// <param name="additionalSignedDigests">Additional signed digests with the corresponding <paramref name="additionalCertificates"/> at the same index</param>
        /// <returns>Hash which shall be signed with the signingCertificate</returns>
        public byte[] CalculateHashForSignature(X509Certificate2 signingCertificate,
            byte[] timeStampAsn1Encoded, X509Certificate tsaCertificate,
            IReadOnlyList<X509Certificate2> additionalCertificates, IReadOnlyList<byte[]> additionalSignedDigests)
        {
            if(_isDisposed)
            {
                throw new ObjectDisposedException(this.GetType().FullName);
            }

            if (signingCertificate == null)
            {
                throw new ArgumentNullException(nameof(signingCertificate));
            }
            if (timeStampAsn1Encoded == null)
            {
                throw new ArgumentNullException(nameof(timeStampAsn1Encoded));
            }
            // An empty timestamp is allowed only without a TSA certificate; a certificate always
            // needs a timestamp to go with it.
            if (null != tsaCertificate && 0 == timeStampAsn1Encoded.Length)
            {
                throw new ArgumentException("A valid timestamp is required if a TSA certificate is passed",
                    nameof(tsaCertificate));
            }

            _signingBlock.CreateForArchive(signingCertificate, timeStampAsn1Encoded, tsaCertificate,
                additionalCertificates, additionalSignedDigests);
            return _signingBlock.CreateHashForSignature();
        }

        /// <summary>
        /// Inserts the generated signature into the initialized (i.e. unsigned) archive - make sure to have no open writers running in the archive.
        /// </summary>
        /// <param name="signature">The signature for the hash of the archive generated by <see cref="CalculateHashForSignature(X509Certificate2)"/></param>
        public void FinalizeWithSignature(byte[] signature)
        {
            if(_isDisposed)
            {
                throw new ObjectDisposedException(this.GetType().FullName);
            }

            _signingBlock.WriteToArchive(signature);
            _unsignedStream.Flush();
            if (_obfuscateSignedStream)
            {
                AuthZipArchive.SaveChecksumStream(_unsignedStream, _signedOutputStream);
            }
            else
            {
                _unsignedStream.Position = 0;
                _unsignedStream.CopyTo(_signedOutputStream);
            }

            // Both streams are disposed here, including the caller's output stream, so the service
            // can be used for only one finalize.
            _unsignedStream.Dispose();
            _signedOutputStream.Dispose();
            _isDisposed = true;
        }
    }
}
