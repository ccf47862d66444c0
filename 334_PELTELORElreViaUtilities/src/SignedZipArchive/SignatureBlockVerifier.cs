/*
 * Reads the signing block that sits just before a signed archive's central directory and checks
 * it. ReadFromArchive must run before Verify. It finds the block, parses its typed chunks into the
 * digest, the signing certificate, paired additional certificates and signatures, an optional
 * timestamp response with its TSA certificate, and the version, then reads the trailing signature
 * and public-key blob. Verify uses that state: any integrity mismatch throws inside its try and
 * ends as CorruptedState with false; otherwise it builds a flag combination from chain, expiry,
 * self-signing and TSA checks. The protected constructor skips parsing and sets only certificate
 * and timestamp data.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Org.BouncyCastle.Tsp;
using Org.BouncyCastle.X509;

namespace PELTELOR.ElreVia.Utilities.SignedZipArchive
{
    internal class SignatureBlockVerifier
    {
        /// <summary>
        /// Only the stream constructor assigns this, so it stays null on the protected-constructor
        /// path, and Verify then skips all integrity checks that need archive bytes.
        /// </summary>
        private readonly SignatureBlock _signatureBlock;
        /// <summary>
        /// Offset of the leading 4-byte size field of the signing block; the first chunk header
        /// starts 4 bytes after it. Set by SeekToStartOfSigningBlock.
        /// </summary>
        private long PositionSigningBlock { get; set; }
        private Stream Archive { get; }

        internal X509Certificate2 Certificate { get; set; }
        private byte[] Digest { get; set; }
        private byte[] SignatureOverSignedData { get; set; }
        private byte[] PublicKey { get; set; }
        internal List<AdditionalSignature> AdditionalSignatures { get; set; }

        private TimestampWrapper Timestamp { get; set; }
        internal X509Certificate2 TSACertificate { get; private set; }
        private Org.BouncyCastle.X509.X509Certificate TSACertificateBC { get; set; }
        /// <summary>
        /// Starts at the supported value, so an instance from the protected constructor reports
        /// IsVersionSupported as true; ReadFromArchive overwrites it from the version chunk.
        /// </summary>
        private ushort Version { get; set; } = c_ArchiveFormatVersionSupported;
        internal const ushort c_ArchiveFormatVersionSupported = 1;

        internal bool IsVersionSupported => Version == c_ArchiveFormatVersionSupported;

        /// <summary>
        /// Verifier for reading a signed archive
        /// </summary>
        /// <param name="stream"></param>
        internal SignatureBlockVerifier(Stream stream)
        {
            Archive = stream;
            _signatureBlock = new SignatureBlock(stream);
        }

        /// <summary>
        /// Simple verifier for reading and validating the signature of a protect project (single binary)
        /// </summary>
        protected SignatureBlockVerifier(X509Certificate2 certificate, DateTime tsaTimestamp,
            X509Certificate2 tsaCertificate)
        {
            Certificate = certificate;
            // consider a timestamp as being valid with DateTime.MinValue
            if (tsaTimestamp > DateTime.MinValue)
            {
                // A value of DateTime.MinValue or earlier leaves Timestamp and the TSA
                // certificates null, so Verify treats the signature as untimestamped.
                Timestamp = new TimestampWrapper(tsaTimestamp);
                TSACertificate = tsaCertificate;

                if (tsaCertificate != null)
                {
                    // A parse failure is swallowed and leaves TSACertificateBC null;
                    // CheckTSACertificateExpired then returns the state unchanged.
                    try
                    {
                        TSACertificateBC = new X509CertificateParser().ReadCertificate(tsaCertificate.RawData);
                    }
                    catch
                    {
                    }
                }
            }
        }

        /// <summary>
        /// eLastVerificationState carries the result of an earlier run; if it holds
        /// RevocationStatusUnknownOffline, the chain check is skipped and that flag is reported
        /// again. Returns false only when something in the try throws; the timestamp out value
        /// stays DateTime.MinValue unless the TSA certificate verifies.
        /// </summary>
        internal bool Verify(EAuthZipArchiveVerificationState eLastVerificationState,
            out AuthZipArchiveVerificationState state, out DateTime timestamp)
        {
            var ret = EAuthZipArchiveVerificationState.Undefined;
            timestamp = DateTime.MinValue;

            var htReasons = new Dictionary<EAuthZipArchiveVerificationState, object>();
            var lstAdditionalCertificates = new List<X509Certificate2>();

            try
            {
                if (_signatureBlock != null)
                {
                    // very important to sign the hash over the actual data, otherwise attacker
                    // could simply modify the digest and create a signature over that instead
                    VerifySignatureOverSignedData();

                    // additional integrity check, check that public key in the signature matches the certificate
                    VerifyPublicKeyMatchesCertificate();

                    // The recomputed digest is used twice: compared with the stored digest chunk
                    // and hashed again for the timestamp's message imprint.
                    var actualDigestForArchive = _signatureBlock.ComputeHashForArchive(PositionSigningBlock,
                        _signatureBlock.SigningBlockSizeWithMetaData);
                    
                    // Must run before the additional signatures are checked, since those verify
                    // against the stored Digest and this step makes it equal to the recomputed
                    // one.
                    VerifyDigestForArchive(actualDigestForArchive);
                    VerifyOptionalTimestamp(actualDigestForArchive);
                    // A failing additional signature does not throw; it is dropped, and only
                    // certificates whose signature verifies reach the returned state.
                    lstAdditionalCertificates.AddRange(AdditionalSignatures
                        .Where(sign => VerifyAdditionalSignature(sign))
                        .Select(sign => sign.Certificate));
                }

                // Bit test, so any combination holding the offline flag takes this branch.
                if (0 != (EAuthZipArchiveVerificationState.RevocationStatusUnknownOffline & eLastVerificationState))
                {
                    // we know (due to previous execution) that it might be ok, but it was not accessable due to offline mode
                    ret = EAuthZipArchiveVerificationState.RevocationStatusUnknownOffline;
                }
                else if (Certificate.Verify() || IsSelfSigned(Certificate))
                {
                    // else .verify() builds the chain and verifies
                    ret = EAuthZipArchiveVerificationState.Verified;

                    // .verify() doesn't have to be expired - do an extra check
                    ret = CheckCertificateExpired(ret, htReasons);

                    // .verify() doesn't have to be selfsigned - do an extra check
                    ret = CheckSelfSignedCertificate(ret);
                }
                else
                {
                    // The chain is built again only to find out why Verify failed. Only time
                    // validity failures are reported as Expired; other reasons leave it Undefined.
                    var arrChainStatus = GetChainStatus(Certificate);

                    // as we did not explicitly request the chain to verify revocation, this special case should never happen
                    // however - just to make our software future-safe, we treat it as if it was offline
                    if (arrChainStatus.Select(cs => cs.Status).Any(csf =>
                        X509ChainStatusFlags.OfflineRevocation == csf) &&
                        arrChainStatus.Select(cs => cs.Status)
                            .Any(csf => X509ChainStatusFlags.RevocationStatusUnknown == csf))
                    {
                        ret |= EAuthZipArchiveVerificationState.RevocationStatusUnknownOffline;
                    }
                    else if (arrChainStatus.Select(cs => cs.Status).Any(csf =>
                        X509ChainStatusFlags.RevocationStatusUnknown == csf))
                    {
                        ret |= EAuthZipArchiveVerificationState.RevocationStatusUnknown;
                    }
                    else if (arrChainStatus.All(cs => (cs.Status & ~(X509ChainStatusFlags.NotTimeValid |
                                 X509ChainStatusFlags.NotTimeNested)) == 0))
                    {
                        ret = EAuthZipArchiveVerificationState.Expired;
                    }
                }

                // check TSA certificate
                if (EAuthZipArchiveVerificationState.RevocationStatusUnknownOffline != ret && null != Timestamp &&
                    null != TSACertificate)
                {
                    // Timestamped and the timestamp value are set only when the TSA certificate's
                    // own chain verifies; otherwise the state carries no timestamp information.
                    if (TSACertificate.Verify())
                    {
                        ret |= EAuthZipArchiveVerificationState.Timestamped;
                        timestamp = Timestamp.GetLocalTime();

                        ret = CheckTSACertificateExpired(ret, htReasons);
                    }
                }
            }
            catch
            {
                // Every exception, from parsing, hashing or the explicit verification exceptions,
                // is reported the same way; collected reasons are discarded.
                state = AuthZipArchiveVerificationState.CorruptedState;
                return false;
            }

            state = new AuthZipArchiveVerificationState(ret, htReasons,
                lstAdditionalCertificates.AsReadOnly());
            return true;
        }

        /// <summary>
        /// Builds a new chain with the default policy; the Build result is ignored and only the
        /// per-element status flags are returned for Verify to classify.
        /// </summary>
        private static X509ChainStatus[] GetChainStatus(X509Certificate2 cert)
        {
            var chain = new X509Chain();
            chain.Build(cert);
            return chain.ChainStatus;
        }

        private void VerifySignatureOverSignedData()
        {
            // The signed data is the block's chunk area without the trailing signature and public
            // key; for example, a block size of 1000 with 268 and 260 reported for key and
            // signature leaves 472 bytes to hash.
            int nLenOfData = (int)(_signatureBlock.SigningBlockSize
                                   - SignatureBlock.SizeOfLengthPrefixedData(PublicKey)
                                   - SignatureBlock.SizeOfLengthPrefixedData(SignatureOverSignedData));
            if (nLenOfData < 0)
            {
                throw new ArchiveSignatureVerificationException();
            }
            
            byte[] data = new byte[nLenOfData];
            MemoryStream stream = new MemoryStream(data);
            // The +4 skips the block's size field, so hashing starts at the first chunk header.
            Archive.Seek(PositionSigningBlock + 4, SeekOrigin.Begin);
            Archive.Read(data, 0, nLenOfData);
            stream.Flush();

            // Returns null for a blob whose version byte is not 1; the VerifyHash call below then
            // throws, which Verify reports as CorruptedState.
            var rsacsp = FromPublicKeyBlob(PublicKey);
            using (var sha256 = new SHA256Managed())
            {
                stream.Seek(0, SeekOrigin.Begin);
                byte[] hash = sha256.ComputeHash(stream);

                var bResult = rsacsp.VerifyHash(hash,
                    SignatureOverSignedData,
                    HashAlgorithmName.SHA256,
                    RSASignaturePadding.Pkcs1);

                if (false == bResult)
                {
                    throw new ArchiveSignatureVerificationException();
                }
            }
        }

        /// <summary>
        /// The signed data is checked with the key embedded in the block, so this step binds that
        /// key to the certificate whose chain is judged later; the comparison is byte-for-byte on
        /// the blob rebuilt from the certificate's RSA key.
        /// </summary>
        private void VerifyPublicKeyMatchesCertificate()
        {
            if (false == PublicKey.SequenceEqual(
                    SignatureBlock.ToPublicKeyBlob(Certificate.GetRSAPublicKey())))
            {
                throw new ArchiveSignatureVerificationException();
            }
        }

        private void VerifyDigestForArchive(byte[] actualDigest)
        {
            // Digest comes from the digest chunk; a missing chunk cannot reach here because
            // ReadFromArchive rejects archives without one.
            if (false == actualDigest.SequenceEqual(Digest))
            {
                throw new ArchiveSignatureVerificationException();
            }
        }

        /// <summary>
        /// Verify sign hash of this additional certificate, it would be over the signature block digest 
        /// </summary>
        /// <param name="additionalSignature">Addtional certificate and signature information</param>
        /// <returns>true, if Signature Hash of <paramref name="additionalSignature"/> matches</returns>
        private bool VerifyAdditionalSignature(AdditionalSignature additionalSignature)
        {
            // Each additional signature is an RSA PKCS#1 signature over the stored Digest, passed
            // as an already-computed SHA-256 hash.
            RSA rsa = additionalSignature.Certificate.GetRSAPublicKey();
            using (var sha256 = new SHA256Managed())
            {
                return rsa.VerifyHash(Digest, additionalSignature.Signature, HashAlgorithmName.SHA256,
                    RSASignaturePadding.Pkcs1);
            }
        }

        private void VerifyOptionalTimestamp(byte[] actualDigest)
        {
            if (null != Timestamp)
            {
                // A timestamp without a parsable TSA certificate fails the whole verification
                // rather than being ignored.
                if (null == TSACertificateBC)
                {
                    throw new ArchiveSignatureVerificationException();
                }

                var token = Timestamp.TimeStampResponse.TimeStampToken;
                // Validate checks the token against the TSA certificate and throws on mismatch,
                // which ends verification as corrupted.
                token.Validate(TSACertificateBC);

                using (var sha256 = new SHA256Managed())
                {
                    // The timestamp covers a SHA-256 of the archive digest, not the archive bytes,
                    // so its imprint must equal the hash of the recomputed digest.
                    if (false == sha256.ComputeHash(actualDigest)
                            .SequenceEqual(token.TimeStampInfo.GetMessageImprintDigest()))
                    {
                        throw new ArchiveSignatureVerificationException();
                    }
                }
            }
        }

        private EAuthZipArchiveVerificationState CheckCertificateExpired(EAuthZipArchiveVerificationState eState, Dictionary<EAuthZipArchiveVerificationState, object> htReasons)
        {
            // check end dates if not online
            DateTime timestamp;
            // Validity is judged at the timestamp's time when one exists, otherwise at the current
            // local time.
            if (null == Timestamp)
            {
                timestamp = DateTime.Now;
            }
            else
            {
                timestamp = Timestamp.GetLocalTime();
            }

            if (timestamp < Certificate.NotBefore || timestamp > Certificate.NotAfter)
            {
                eState |= EAuthZipArchiveVerificationState.Expired;
                // The reason stored is always NotAfter, even when the failing bound is NotBefore.
                htReasons[EAuthZipArchiveVerificationState.Expired] = Certificate.NotAfter;
            }

            return eState;
        }

        private EAuthZipArchiveVerificationState CheckSelfSignedCertificate(EAuthZipArchiveVerificationState eState)
        {
            // A self-signed certificate is not flagged only when exactly one certificate with its
            // thumbprint is found in the current user's TrustedPublisher store.
            if (Certificate != null && IsSelfSigned(Certificate))
            {
                bool trusted = false;
                X509Store store = null;
                bool storeOpend = false;
                try
                {
                    store = new X509Store(StoreName.TrustedPublisher, StoreLocation.CurrentUser);
                    // OpenExistingOnly does not create the store; if it is missing or any step
                    // throws, trusted stays false and SelfSigned is added.
                    store.Open(OpenFlags.OpenExistingOnly);
                    storeOpend = true;

                    var foundCertificates = store.Certificates.Find(X509FindType.FindByThumbprint, Certificate.Thumbprint, false);

                    trusted = foundCertificates != null && foundCertificates.Count == 1;
                }
                catch
                {
                }
                finally
                {
                    if (store != null && storeOpend)
                    {
                        store.Close();
                    }
                }

                if (!trusted)
                {
                    eState |= EAuthZipArchiveVerificationState.SelfSigned;
                }
            }

            return eState;
        }

        // timestamp still off because we did not pass network testing so far (offline)
        private EAuthZipArchiveVerificationState CheckTSACertificateExpired(EAuthZipArchiveVerificationState eState,
            Dictionary<EAuthZipArchiveVerificationState, object> htReasons)
        {
            // Reached only when Timestamp and TSACertificate are set; TSACertificateBC can still
            // be null on the protected-constructor path when parsing failed.
            if (null == TSACertificateBC)
            {
                // nothing to check because certificate not part of archive, so we cannot verify
                return eState;
            }

            // If the TSA certificate is valid now and Expired was set, Expired is cleared and
            // recomputed at the timestamp's time; for example a signing certificate valid at the
            // timestamp but expired today ends as Timestamped and Verified.
            if (TSACertificateBC.IsValid(DateTime.Now))
            {
                // remove expired - timestamp authenticates as expired, we assume that we are online, hence check the Certificate that it is not expired now...

                if (IsStateSet(EAuthZipArchiveVerificationState.Expired, eState))
                {
                    // remove expired reason (if set), so that we efffectively check if user certificate is expired
                    RemoveState(ref eState, EAuthZipArchiveVerificationState.Expired);

                    // now check if Certificate is expired
                    eState = CheckCertificateExpired(eState, htReasons);

                    // Verified is added only when the recheck leaves Expired cleared; otherwise
                    // Expired stays with NotAfter as its reason.
                    if (!IsStateSet(EAuthZipArchiveVerificationState.Expired, eState))
                    {
                        // overwrite - if we reset Expired reason, we must also set Verfied
                        // now it is Timestamped (already set) and Verfied (now set)
                        SetState(ref eState, EAuthZipArchiveVerificationState.Verified);
                    }
                }
            }
            else
            {
                // When the TSA certificate is not valid now, Verified is cleared and
                // TSACertificateExpired added with the TSA certificate's NotAfter as reason.
                if (IsStateSet(EAuthZipArchiveVerificationState.Verified, eState))
                {
                    // remove verified - we now can prove that timestamp is expired
                    RemoveState(ref eState, EAuthZipArchiveVerificationState.Verified);
                }

                eState |= EAuthZipArchiveVerificationState.TSACertificateExpired;
                htReasons[EAuthZipArchiveVerificationState.TSACertificateExpired] = TSACertificateBC.NotAfter;
            }

            return eState;
        }

        private static bool IsStateSet(EAuthZipArchiveVerificationState eStateToCheck,
            EAuthZipArchiveVerificationState eState)
        {
            // True when any bit of eStateToCheck is present, not only when all are.
            return (eStateToCheck & eState) != 0;
        }

        private static void SetState(ref EAuthZipArchiveVerificationState eState,
            EAuthZipArchiveVerificationState eStateToSet)
        {
            eState = eState | eStateToSet;
        }

        private static void RemoveState(ref EAuthZipArchiveVerificationState eState,
            EAuthZipArchiveVerificationState eStateToRemove)
        {
            eState = eState & ~eStateToRemove;
        }

        private bool IsSelfSigned(X509Certificate2 cert)
        {
            // Decides self-signing by equal raw subject and issuer name bytes alone; a null
            // certificate counts as not self-signed.
            return null != cert && cert.SubjectName.RawData.SequenceEqual(cert.IssuerName.RawData);
        }

        internal void ReadFromArchive()
        {
            // Leaves the stream at the first chunk header; the loop then reads chunks until the
            // last-chunk type.
            SeekToStartOfSigningBlock();

            bool fin = false;
            bool hadDigest = false;
            bool hadCertificate = false;
            bool hadVersion = false;
            bool hadTSATimestamp = false;
            bool hadTSACertificate = false;
            var signingCertificates = new List<X509Certificate2>();
            var signatures = new List<byte[]>();
            while (!fin)
            {
                uint rawType;
                int streamChunkSize;
                // The header check guarantees the chunk payload fits in the remaining stream, and
                // a block with no last-chunk type eventually fails that check and throws.
                ReadNextChunkHeader(Archive, out streamChunkSize, out rawType);

                switch (rawType)
                {
                    case 2876757159u: // digest
                        // Digest, certificate, timestamp, TSA certificate and version may each
                        // appear once; a second occurrence throws.
                        if (hadDigest)
                        {
                            throw new ArchiveSignatureVerificationException();
                        }

                        var digest = new byte[streamChunkSize];
                        Archive.Read(digest, 0, streamChunkSize);
                        Digest = digest;
                        hadDigest = true;
                        break;
                    case 610415805u: // certificate
                        if (hadCertificate)
                        {
                            throw new ArchiveSignatureVerificationException();
                        }

                        Certificate = ReadCertificateFromArchive(streamChunkSize);

                        hadCertificate = true;
                        break;
                    // Additional certificates and signatures may repeat; they are paired by order
                    // after the loop.
                    case 39435449u: // additional certificate
                        var additionalCertificate = ReadCertificateFromArchive(streamChunkSize);
                        signingCertificates.Add(additionalCertificate);
                        break;
                    case 3381282644u: // additional signature
                        var additionalSignature = new byte[streamChunkSize];
                        Archive.Read(additionalSignature, 0, streamChunkSize);
                        signatures.Add(additionalSignature);
                        break;
                    case 4084070720u: // TSA timestamp
                        if (hadTSATimestamp)
                        {
                            throw new ArchiveSignatureVerificationException();
                        }

                        ReadTSATimestampFromArchive(streamChunkSize);
                        hadTSATimestamp = true;
                        break;
                    case 1123222187u: // TSA certificate
                        if (hadTSACertificate)
                        {
                            throw new ArchiveSignatureVerificationException();
                        }

                        ReadTSACertificateFromArchive(streamChunkSize);

                        hadTSACertificate = true;
                        break;
                    case 4097710666u: // archive format version
                        if (hadVersion)
                        {
                            throw new ArchiveSignatureVerificationException();
                        }

                        var version = new byte[2];
                        Archive.Read(version, 0, version.Length);
                        // The version is read as two bytes in machine byte order via BitConverter.
                        Version = BitConverter.ToUInt16(version, 0);

                        hadVersion = true;
                        break;

                    case 3727418548u: // last chunk
                        // The last chunk's payload is skipped, leaving the stream at the signature
                        // that follows the chunks.
                        Archive.Seek(streamChunkSize, SeekOrigin.Current);
                        fin = true;
                        break;
                    default:
                        //unknown chunk, skip and ignore
                        Archive.Seek(streamChunkSize, SeekOrigin.Current);
                        break;
                }
            }

            // An archive lacking any of digest, certificate or version is rejected.
            if (false == hadDigest ||
                false == hadCertificate ||
                false == hadVersion)
            {
                throw new ArchiveSignatureVerificationException();
            }

            // A timestamp needs a TSA certificate; the reverse is allowed.
            if (hadTSATimestamp && false == hadTSACertificate)
            {
                throw new ArchiveSignatureVerificationException();
            }

            // Each additional certificate needs exactly one signature so that Zip below loses no
            // entry.
            if (signatures.Count != signingCertificates.Count)
            {
                throw new ArchiveSignatureVerificationException();
            }

            // Signature first, then public key: the same two trailers
            // VerifySignatureOverSignedData subtracts from the signed length.
            SignatureOverSignedData = ReadLengthPrefixedData(Archive);
            PublicKey = ReadLengthPrefixedData(Archive);

            // Zip pairs the i-th signature with the i-th certificate through
            // AdditionalSignature.Create.
            AdditionalSignatures = signatures
                .Zip(signingCertificates, AdditionalSignature.Create)
                .ToList();
        }

        private void SeekToStartOfSigningBlock()
        {
            var sizeOfMagicString = SignatureBlock.c_SigningBlockMagic.Length;
            byte[] bytes = new byte[sizeOfMagicString];
            // Layout read backwards from the central directory: magic, then a 4-byte size before
            // it, then the block whose first 4 bytes repeat a size field.
            long posSigningBlock = _signatureBlock.PositionCentralDirectory - sizeOfMagicString;
            Archive.Seek(posSigningBlock, SeekOrigin.Begin);
            Archive.Read(bytes, 0, sizeOfMagicString);

            if (false == SignatureBlock.c_SigningBlockMagic.SequenceEqual(bytes))
            {
                throw new ArchiveSignatureVerificationException();
            }

            posSigningBlock -= sizeof(uint);
            Archive.Seek(posSigningBlock, SeekOrigin.Begin);
            Archive.Read(bytes, 0, sizeof(uint));
            var sizeOfSigningBlock = BitConverter.ToUInt32(bytes, 0);
            // Rejects a zero size and any size that would place the block start before offset 0;
            // the size must leave room for the leading 4-byte field.
            if (0 == sizeOfSigningBlock || sizeOfSigningBlock > posSigningBlock - sizeof(uint))
            {
                throw new ArchiveSignatureVerificationException();
            }

            // Stored on the shared SignatureBlock so ComputeHashForArchive and the signed-data
            // length use the same size.
            _signatureBlock.SigningBlockSize = sizeOfSigningBlock;
            // Example: with the central directory at 5000 and a 16-byte magic, the size field is
            // at 4980; a size of 900 gives 4980 - 900 - 4 = 4076, and chunks start at 4080.
            PositionSigningBlock = posSigningBlock - sizeOfSigningBlock - sizeof(uint);
            Archive.Seek(PositionSigningBlock + sizeof(uint), SeekOrigin.Begin);
        }

        private X509Certificate2 ReadCertificateFromArchive(int chunkSize)
        {
            byte[] certificate = new byte[chunkSize];
            Archive.Read(certificate, 0, chunkSize);

            // Throws if the bytes are not a certificate, which Verify's caller sees as a failed
            // read.
            var author = new X509Certificate2(certificate);
            return author;
        }

        private void ReadTSATimestampFromArchive(int chunkSize)
        {
            byte[] tsr = new byte[chunkSize];
            Archive.Read(tsr, 0, chunkSize);

            // Parsing the response may throw on malformed data; the token is kept for Validate and
            // for its time.
            Timestamp = new TimestampWrapper(new TimeStampResponse(tsr));
        }

        private void ReadTSACertificateFromArchive(int chunkSize)
        {
            byte[] tsaCertificate = new byte[chunkSize];
            Archive.Read(tsaCertificate, 0, chunkSize);

            var certParser = new X509CertificateParser();
            // X509Certificate2 is not directly castable
            TSACertificateBC = certParser.ReadCertificate(tsaCertificate);
            if (null != TSACertificateBC)
            {
                X509Certificate2 x509 = new X509Certificate2();
                x509.Import(TSACertificateBC.GetEncoded());
                TSACertificate = x509;
            }
        }

        /// <summary>
        /// A header is a 4-byte signed size followed by a 4-byte type, both in machine byte order;
        /// a negative size is rejected by EnsureAvailable.
        /// </summary>
        private static void ReadNextChunkHeader(Stream stream, out int chunkSize, out uint chunkType)
        {
            var buffer = new byte[4];

            EnsureAvailable(stream, 8);
            stream.Read(buffer, 0, 4);
            chunkSize = BitConverter.ToInt32(buffer, 0);

            stream.Read(buffer, 0, 4);
            chunkType = BitConverter.ToUInt32(buffer, 0);

            EnsureAvailable(stream, chunkSize);
        }

        private static void EnsureAvailable(Stream stream, long size)
        {
            // Needs a seekable stream with a known Length; sizes past the remaining bytes or below
            // zero throw.
            if (size < 0 || size > stream.Length - stream.Position)
            {
                throw new ArchiveSignatureVerificationException();
            }
        }

        private static byte[] ReadLengthPrefixedData(Stream stream)
        {
            var size = new byte[4];
            stream.Read(size, 0, 4);

            var dataBytes = BitConverter.ToInt32(size, 0);
            // A zero or negative length yields an empty array without reading further, which later
            // fails the key or signature checks.
            if (dataBytes <= 0)
            {
                return new byte[0];
            }

            EnsureAvailable(stream, dataBytes);

            var data = new byte[dataBytes];
            stream.Read(data, 0, dataBytes);

            return data;
        }

        /// <summary>
        /// Blob format: version byte 1, int32 exponent length, exponent, int32 modulus length,
        /// modulus. Any other version returns null.
        /// </summary>
        private static RSA FromPublicKeyBlob(byte[] blob)
        {
            using (MemoryStream ms = new MemoryStream(blob))
            using (BinaryReader r = new BinaryReader(ms))
            {
                if (r.ReadByte() == 1) // Version
                {
                    RSAParameters rsaParams = new RSAParameters();

                    // Get .Exponent
                    int bytesToRead = r.ReadInt32();
                    rsaParams.Exponent = r.ReadBytes(bytesToRead);

                    // .Modulus
                    bytesToRead = r.ReadInt32();
                    rsaParams.Modulus = r.ReadBytes(bytesToRead);

                    RSA rsa = null;
                    try
                    {
                        rsa = RSA.Create();
                        rsa.ImportParameters(rsaParams);
                    }
                    catch (CryptographicException csp)
                    {
                        // If the default RSA import throws a CryptographicException, the import is
                        // retried with a machine-store RSACryptoServiceProvider; if that also
                        // fails, the first exception is rethrown.
                        try
                        {
                            var cspParams = new CspParameters{Flags = CspProviderFlags.UseMachineKeyStore};
                            rsa = new RSACryptoServiceProvider(2048, cspParams);
                            rsa.ImportParameters(rsaParams);
                        }
                        catch
                        {
                            throw csp;
                        }
                    }

                    return rsa;
                }
            }

            return null;
        }

        /// <summary>
        /// Holds either a parsed response from the archive or a plain DateTime from the protected
        /// constructor; GetLocalTime prefers the response's token time.
        /// </summary>
        private class TimestampWrapper
        {
            public TimeStampResponse TimeStampResponse { get; }
            public DateTime? DateTime { get; }

            public TimestampWrapper(TimeStampResponse tsr)
            {
                TimeStampResponse = tsr;
            }

            public TimestampWrapper(DateTime dt)
            {
                DateTime = dt;
            }

            public DateTime GetLocalTime()
            {
                if (null != TimeStampResponse)
                {
                    return RFC3161TimestampProvider.GetLocalTime(TimeStampResponse.TimeStampToken);
                }

                return DateTime.Value.ToLocalTime();
            }
        }
    }
}
