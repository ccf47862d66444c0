/*
 * Wraps a ZipArchive so that archives can be signed when created and checked when read. In Create
 * mode, entries go into an in-memory buffer. Dispose then either signs that buffer through the
 * SignedZipArchive services or copies it unchanged to the caller's stream. In Read mode, the
 * constructor first checks for a 16-byte header: if it is present, the rest is decrypted into a
 * buffer; otherwise the stream is read in place. In both cases a SignatureBlockVerifier gives its
 * verdict before the inner ZipArchive is built. GetEntry and Entries refuse to work once a
 * signature has been rejected, and Update mode is refused outright.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;

namespace PELTELOR.ElreVia.Utilities
{
    public class AuthZipArchive : IDisposable
    {
        /// <summary>
        /// Built last in the constructor, over DecryptedStream, so it reads the decoded or in-place
        /// data rather than the raw header.
        /// </summary>
        private readonly ZipArchive _zip;
        private readonly ZipArchiveMode _mode;

        private readonly Stream _stream;
        /// <summary>
        /// When null or empty, SignArchive skips the time-stamp request and signs without a token.
        /// </summary>
        private readonly string _stTsaTimestampServiceUrl;
        /// <summary>
        /// Inverted before it is handed to ZipArchiveSigningService in SignArchive.
        /// </summary>
        private readonly bool _disableChecksumProtection;

        /// <summary>
        /// Copy buffer of 1 MiB, used by the encode and decode loops.
        /// </summary>
        internal const int BUFFER_SIZE = 1048576;
        /// <summary>
        /// In Create mode this is the buffer the entries are written to. In Read mode it is either
        /// the decrypted copy or the caller's stream itself, depending on the header check.
        /// </summary>
        public Stream DecryptedStream { get; private set; }
        public bool IsVerified { get; private set; }
        public bool SupportsVerification { get; private set; }
        /// <summary>
        /// Gate for GetEntry and Entries. It is true from the start in Create mode and set by
        /// TryToVerify in Read mode.
        /// </summary>
        private bool EntriesAreSafeToUse { get; set; }
        public AuthZipArchiveVerificationState VerificationState { get; private set; }
        public DateTime Timestamp { get; private set; }

        public AuthZipArchive(Stream stream, ZipArchiveMode mode, bool leaveOpen, string stTsaTimestampServiceUrl) : this(stream, mode, leaveOpen, stTsaTimestampServiceUrl, false) { }

        /// <summary>
        /// Certificates that add extra signatures in SignArchive. After a successful read, the list
        /// is replaced by the certificates of the additional signatures that were found.
        /// </summary>
        public IReadOnlyList<X509Certificate2> AdditionalCertificates { get; set; } = new List<X509Certificate2>();

        public AuthZipArchive(Stream stream, ZipArchiveMode mode, bool leaveOpen, string stTsaTimestampServiceUrl, bool disableChecksumProtection) : this(stream, mode, leaveOpen, stTsaTimestampServiceUrl, disableChecksumProtection, EAuthZipArchiveVerificationState.Undefined) { }
        /// <summary>
        /// eLastVerificationState is passed through unchanged to SignatureBlockVerifier.Verify.
        /// With the header present, any failure in Read mode makes this constructor throw. Without
        /// it, only a rejected signature is absorbed, and it leaves the entries blocked.
        /// </summary>
        public AuthZipArchive(Stream stream, ZipArchiveMode mode, bool leaveOpen, string stTsaTimestampServiceUrl, bool disableChecksumProtection, EAuthZipArchiveVerificationState eLastVerificationState)
        {
            if (mode == ZipArchiveMode.Update)
            {
                throw new ArgumentException("Updating of signed zip archives is not supported");
            }

            _mode = mode;
            _stream = stream;
            _stTsaTimestampServiceUrl = stTsaTimestampServiceUrl;
            _disableChecksumProtection = disableChecksumProtection;

            if (mode == ZipArchiveMode.Create)
            {
                DecryptedStream = new ChunkedMemoryStream();
                EntriesAreSafeToUse = true;
                // Forced so that disposing the inner ZipArchive leaves the buffer open; Dispose
                // still needs to sign or copy it afterwards.
                leaveOpen = true;
            }
            else if (mode == ZipArchiveMode.Read)
            {
                TryToVerify(eLastVerificationState);
            }

            // In Read mode without the header, the inner archive reads the caller's stream
            // directly, so leaveOpen then decides whether that stream is closed together with this
            // object.
            _zip = new ZipArchive(DecryptedStream, mode, leaveOpen);
        }
        public AuthZipArchive(Stream stream, ZipArchiveMode mode, bool leaveOpen) : this(stream, mode, leaveOpen, null) { }
        public AuthZipArchive(Stream stream, ZipArchiveMode mode) : this(stream, mode, true, null) { }
        public AuthZipArchive(Stream stream) : this(stream, ZipArchiveMode.Read, true) { }

        /// <summary>
        /// The caller sets this before Dispose to have a Create-mode archive signed. In Read mode
        /// it is filled with the signer certificate after a successful verification.
        /// </summary>
        public X509Certificate2 Certificate { get; set; }

        public X509Certificate2 TSACertificate { get; private set; }

        public ZipArchiveEntry CreateEntry(string entryName)
        {
            return _zip.CreateEntry(entryName);
        }

        public ZipArchiveEntry GetEntry(string entryName)
        {
            // A rejected signature makes this throw, instead of returning an entry or null.
            if (EntriesAreSafeToUse)
            {
                return _zip.GetEntry(entryName);
            }
            else
            {
                throw new ArchiveSignatureVerificationException();
            }
        }

        public IEnumerable<ZipArchiveEntry> Entries
        {
            get
            {
                if (EntriesAreSafeToUse)
                {
                    return _zip.Entries;
                }
                else
                {
                    throw new ArchiveSignatureVerificationException();
                }
            }
        }

        private void TryToVerify(EAuthZipArchiveVerificationState eLastVerificationState)
        {
            // Remembered so that the no-header path can rewind, and the verifier reads from where
            // the caller's stream stood.
            long pos = _stream.Position;

            byte[] buffer = new byte[ARCHIVE_EMBEDDED_SIGNATURE_MAGIC.Length];
            _stream.Read(buffer, 0, buffer.Length);
            // Guid.ToByteArray yields 16 bytes, so this compares the first 16 bytes at the current
            // position with the magic.
            SupportsVerification = buffer.SequenceEqual(ARCHIVE_EMBEDDED_SIGNATURE_MAGIC);

            if (SupportsVerification)
            {
                // This is only a size hint: a stream longer than int.MaxValue passes 0 rather than
                // a truncated length.
                int nOutputBufferSize = _stream.Length <= int.MaxValue ? (int)_stream.Length : 0;
                DecryptedStream = new ChunkedMemoryStream(nOutputBufferSize);

                try
                {
                    // Decoding must finish before ReadSignatureBlock runs, because the verifier
                    // reads from DecryptedStream.
                    LoadChecksumStream(_stream, DecryptedStream);
                    ReadSignatureBlock(eLastVerificationState);
                }
                catch
                {
                    // Any failure swaps in an empty buffer and clears IsVerified before the
                    // exception leaves the constructor.
                    DecryptedStream = new ChunkedMemoryStream();
                    IsVerified = false;
                    throw;
                }
                finally
                {
                    // This is also reached when ReadSignatureBlock met an unsupported block
                    // version. SupportsVerification is then false, so entries stay usable without
                    // a verdict.
                    EntriesAreSafeToUse = IsVerified || !SupportsVerification;
                }
            }
            else
            {
                // Without the header, the stream is treated as a plain zip, and its signature
                // block, if there is one, is read in place.
                DecryptedStream = _stream;
                bool signatureRejected = false;
                try
                {
                    _stream.Position = pos;
                    ReadSignatureBlock(eLastVerificationState);
                    SupportsVerification = true;
                }
                catch (ArchiveSignatureVerificationException)
                {
                    // A Corrupted flag in the recorded state still marks the archive as one that
                    // carries a signature.
                    if (VerificationState != null && (VerificationState.State & EAuthZipArchiveVerificationState.Corrupted) != 0)
                        SupportsVerification = true;
                    // An exception raised while no VerificationState has been stored leaves the
                    // entries open. One raised after Verify stored a state blocks them.
                    signatureRejected = VerificationState != null;
                }

                EntriesAreSafeToUse = !signatureRejected;
            }
        }

        private void ReadSignatureBlock(EAuthZipArchiveVerificationState eLastVerificationState)
        {
            var block = ReadFromArchive();
            // An unsupported block version is not an error here: it clears SupportsVerification
            // and leaves IsVerified false.
            if (block.IsVersionSupported)
            {
                IsVerified = Verify(block, eLastVerificationState);
                if (!IsVerified)
                {
                    // Thrown after Verify has stored VerificationState and Timestamp, which
                    // TryToVerify then inspects in its catch.
                    throw new ArchiveSignatureVerificationException();
                }
            }
            else
            {
                SupportsVerification = false;
            }
        }

        private SignedZipArchive.SignatureBlockVerifier ReadFromArchive()
        {
            if (_mode != ZipArchiveMode.Read)
                throw new ArgumentException("Verification is only supported when reading archives");

            var verifier = new SignedZipArchive.SignatureBlockVerifier(DecryptedStream);
            verifier.ReadFromArchive();
            return verifier;
        }

        private bool Verify(SignedZipArchive.SignatureBlockVerifier signingBlock, EAuthZipArchiveVerificationState eLastVerificationState)
        {
            if (_mode != ZipArchiveMode.Read)
                throw new ArgumentException("Verification is only supported when reading archives");

            AuthZipArchiveVerificationState state;
            DateTime timestamp;
            // VerificationState and Timestamp are stored whatever the result, so a failed check
            // can still be inspected afterwards.
            bool result = signingBlock.Verify(eLastVerificationState, out state, out timestamp);
            VerificationState = state;
            Timestamp = timestamp;

            // Rewinds the stream for the inner ZipArchive, which the constructor builds on this
            // same stream after verification.
            DecryptedStream.Seek(0, SeekOrigin.Begin);

            if (result)
            {
                Certificate = signingBlock.Certificate;
                // Replaces any list assigned earlier with a read-only list, keeping the order of
                // the additional signatures.
                AdditionalCertificates = signingBlock.AdditionalSignatures.Select(sig => sig.Certificate).ToList().AsReadOnly();
                TSACertificate = signingBlock.TSACertificate;
            }
            return result;
        }

        public void Dispose()
        {
            // Disposing the inner archive first writes its central directory into the buffer, so
            // the copy or signature below sees a complete zip.
            _zip.Dispose();
            if (_mode == ZipArchiveMode.Create)
            {
                if (Certificate != null)
                {
                    SignArchive();
                }
                else
                {
                    // Unsigned output: the buffer is copied unchanged, starting from its
                    // beginning.
                    DecryptedStream.Position = 0;
                    DecryptedStream.CopyTo(_stream);
                }
            }
        }

        private void SignArchive()
        {
            var SigningSrv = new SignedZipArchive.LocalSigningStrategy();

            // The service reads the finished buffer and writes its result to the caller's stream.
            var zipSigningSrv = new SignedZipArchive.ZipArchiveSigningService(DecryptedStream, _stream, !_disableChecksumProtection);
            // Computed before any signature exists, so that a time-stamp token can be requested
            // for it.
            var digestForTimestamping = zipSigningSrv.CalculateHashForTimestamping();
            // Each additional certificate signs the same plain digest. These signatures feed into
            // the main hash below, so ToArray creates them all now rather than lazily.
            var additionalSignatures = AdditionalCertificates.Select(cert => SigningSrv.CreateSignature(zipSigningSrv.CalculateDigest(), cert)).ToArray();

            byte[] digestForSignature;
            if (!string.IsNullOrEmpty(_stTsaTimestampServiceUrl))
            {
                X509Certificate2 tsaCert = null;
                // The token and the TSA certificate returned by the server both go into the hash
                // that the main certificate signs.
                byte[] timestamp = SigningSrv.RetrieveTimeStampUsingServer(digestForTimestamping, _stTsaTimestampServiceUrl, out tsaCert);
                digestForSignature = zipSigningSrv.CalculateHashForSignature(Certificate, timestamp, tsaCert, AdditionalCertificates, additionalSignatures);
            }
            else
            {
                digestForSignature = zipSigningSrv.CalculateHashForSignature(Certificate, AdditionalCertificates, additionalSignatures);
            }

            // The main Certificate signs last, and FinalizeWithSignature then completes the
            // output.
            byte[] signature = SigningSrv.CreateSignature(digestForSignature, Certificate);
            zipSigningSrv.FinalizeWithSignature(signature);
        }

        /// <summary>
        /// These are the standard zip signatures: 'PK' 01 02 starts a central directory header, and
        /// 'PK' 05 06 starts the end-of-central-directory record.
        /// </summary>
        private static readonly byte[] c_CentralDirMagic = new byte[] { 0x50, 0x4b, 0x1, 0x2 };
        private static readonly byte[] c_EndOfCentralDirMagic = new byte[] { 0x50, 0x4b, 0x5, 0x6 };
        /// <summary>
        /// These 16 bytes are written first by SaveChecksumStream and looked for at the start of
        /// the input by TryToVerify.
        /// </summary>
        private static readonly byte[] ARCHIVE_EMBEDDED_SIGNATURE_MAGIC = new Guid("{A7D5A610-EF6B-4DA0-B4DE-2C309FBC0BC5}").ToByteArray();
        /// <summary>
        /// Distance from the end of the 4-byte EOCD signature to the central directory offset
        /// field, which sits 16 bytes into the record.
        /// </summary>
        internal const int OffsetCentralDirectoryPositionInEndOfCentralDirectory = 12;

        /// <summary>
        /// Scans backwards from the end for an end-of-central-directory signature whose stored
        /// offset points at a real central directory header. offsetOfRecord gets that offset, and
        /// the second out value gets the absolute stream position just after the EOCD signature.
        /// Both are -1 when nothing is found.
        /// </summary>
        internal static bool FindCentralDirectory(Stream stream, out long offsetOfRecord, out long posOfCentralDirOffsetInEndOfCentralDirFromEnd)
        {
            // The fixed 22-byte EOCD plus room for a trailing comment: 22 + 65536 = 65558 bytes,
            // capped at the stream length.
            long searchSpace = 22 + Convert.ToInt32(Math.Pow(2, 16));
            searchSpace = Math.Min(searchSpace, stream.Length);
            int offset = 4; //4 to be sure we have at least 4 bytes of magic before the EOCD

            var magicBuffer = new byte[c_EndOfCentralDirMagic.Length];

            do
            {
                // Example: an archive without a comment ends with its 22-byte EOCD, so the match
                // comes at offset 22.
                stream.Seek(-offset, SeekOrigin.End);
                int readCount = stream.Read(magicBuffer, 0, magicBuffer.Length);

                if (readCount != 4)
                    break;

                // The signature bytes can also occur inside compressed data or the comment, so a
                // match is accepted only after the central directory check below.
                if (magicBuffer.SequenceEqual(c_EndOfCentralDirMagic))
                {
                    try
                    {
                        posOfCentralDirOffsetInEndOfCentralDirFromEnd = stream.Position;
                        stream.Seek(OffsetCentralDirectoryPositionInEndOfCentralDirectory, SeekOrigin.Current);
                        stream.Read(magicBuffer, 0, 4);
                        UInt32 offsetOfCentralDir = BitConverter.ToUInt32(magicBuffer, 0);
                        stream.Seek(offsetOfCentralDir, SeekOrigin.Begin);
                        stream.Read(magicBuffer, 0, 4);

                        if (magicBuffer.SequenceEqual(c_CentralDirMagic))
                        {
                            offsetOfRecord = offsetOfCentralDir;
                            return true;
                        }
                    }
                    catch
                    {
                    }
                }
                // A mismatch, or any exception from the follow-up reads, ends up here, and the
                // scan moves one byte further back.
                offset++;
            } while (offset <= searchSpace);

            offsetOfRecord = -1;
            posOfCentralDirOffsetInEndOfCentralDirFromEnd = -1;
            return false;
        }

        /// <summary>
        /// Writes the 16-byte magic, a random 16-byte IV, a random 16-byte salt and the 32-byte
        /// SHA-256 of the whole input, 80 bytes in all. After that comes the input encrypted with a
        /// 256-bit key derived from that hash and salt. The input is read from position 0, wherever
        /// it stood before.
        /// </summary>
        internal static void SaveChecksumStream(Stream inputStream, Stream outputStream)
        {
            byte[] buffer = ARCHIVE_EMBEDDED_SIGNATURE_MAGIC;

            using (SHA256Managed sha256 = new SHA256Managed())
            {
                inputStream.Position = 0;
                // Hashes from the start to the end, then rewinds so that the encryption loop reads
                // the input again from the beginning.
                byte[] hash = sha256.ComputeHash(inputStream);
                inputStream.Position = 0;

                byte[] iv = GenerateRandomBytes(SALT_IV_SIZES);
                byte[] salt = GenerateRandomBytes(SALT_IV_SIZES);

                outputStream.Write(buffer, 0, buffer.Length);
                outputStream.Write(iv, 0, SALT_IV_SIZES);
                outputStream.Write(salt, 0, SALT_IV_SIZES);
                outputStream.Write(hash, 0, hash.Length);

                using (SymmetricAlgorithm rijndael = CreateRijndaelAlgorithm(hash, salt))
                {
                    rijndael.IV = iv;
                    // This constructor closes outputStream when the CryptoStream is disposed, and
                    // the final padded block is written at that point.
                    using (CryptoStream cstream = new CryptoStream(outputStream, rijndael.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        int count;
                        byte[] data = new byte[BUFFER_SIZE];
                        while ((count = inputStream.Read(data, 0, BUFFER_SIZE)) != 0)
                        {
                            cstream.Write(data, 0, count);
                        }
                        cstream.Flush();
                    }
                }
            }
        }

        /// <summary>
        /// Reverses SaveChecksumStream: it skips the magic, reads the IV, salt and hash, derives
        /// the same key, and decrypts everything after the 80-byte header into outputStream. Any
        /// exception here reaches the catch in TryToVerify.
        /// </summary>
        private static void LoadChecksumStream(Stream inputStream, Stream outputStream)
        {
            byte[] headerMagic = ARCHIVE_EMBEDDED_SIGNATURE_MAGIC;

            byte[] iv = new byte[SALT_IV_SIZES];
            byte[] salt = new byte[SALT_IV_SIZES];
            // 32 bytes, matching the length of the SHA-256 value written by SaveChecksumStream.
            byte[] hash = new byte[KEY_SIZE_BYTES];

            inputStream.Position = headerMagic.Length;
            inputStream.Read(iv, 0, SALT_IV_SIZES);
            inputStream.Read(salt, 0, SALT_IV_SIZES);
            inputStream.Read(hash, 0, KEY_SIZE_BYTES);

            var rijndael = CreateRijndaelAlgorithm(hash, salt);
            rijndael.IV = iv;
            // leaveOpen is true, so the caller's stream is still open after decoding.
            using (CryptoStream cstream = new CryptoStream(inputStream, rijndael.CreateDecryptor(), CryptoStreamMode.Read, true))
            {
                int count;
                byte[] buffer = new byte[BUFFER_SIZE];
                while ((count = cstream.Read(buffer, 0, BUFFER_SIZE)) != 0)
                {
                    outputStream.Write(buffer, 0, count);
                }
                // Rewound so that the verifier and the inner ZipArchive start reading at the first
                // decrypted byte.
                outputStream.Position = 0;
            }
        }

        /// <summary>
        /// One shared generator supplies both the IV and the salt.
        /// </summary>
        private readonly static RandomNumberGenerator RNG = new RNGCryptoServiceProvider();

        private static byte[] GenerateRandomBytes(int nCount)
        {
            byte[] bytes = new byte[nCount];
            RNG.GetBytes(bytes);
            return bytes;
        }

        /// <summary>
        /// The key is 32 bytes taken from PasswordDeriveBytes over secretData and salt, with
        /// SHA-256 and 1000 iterations. The block size stays at the Rijndael default of 128 bits,
        /// matching the 16-byte IV that callers assign afterwards.
        /// </summary>
        private static SymmetricAlgorithm CreateRijndaelAlgorithm(byte[] secretData, byte[] salt)
        {
            PasswordDeriveBytes passwordDeriveBytes = new PasswordDeriveBytes(secretData, salt, "SHA256", 1000);

            var rijndael = Rijndael.Create();
            rijndael.KeySize = KEY_SIZE_BITS;
            rijndael.Key = passwordDeriveBytes.GetBytes(KEY_SIZE_BYTES);
            rijndael.Padding = PaddingMode.PKCS7;
            return rijndael;
        }

        /// <summary>
        /// Size of the salt and iv blocks in the checksummed stream.
        /// </summary>
        private const int SALT_IV_SIZES = 16;

        /// <summary>
        /// Size of the key of the rijndael algorithm in bytes.
        /// </summary>
        private const int KEY_SIZE_BYTES = 32;

        /// <summary>
        /// Size of the key of the rijndael algorithm in bits.
        /// </summary>
        private const int KEY_SIZE_BITS = 256;

        /// <summary>
        /// Size of the key of the hash encrypted in the checksum stream.
        /// </summary>
        private const int CHECKSUM_SIZE_ENCRYPTION = 32;
    }

    /// <summary>
    /// Its constructor is internal, so only this assembly can raise it.
    /// </summary>
    public class ArchiveSigningException : ApplicationException
    {
        internal ArchiveSigningException(string msg) : base(msg) { }
    }

    public class ArchiveSignatureVerificationException : ApplicationException
    {
        /// <summary>
        /// The message comes from the Strings resource, so every instance carries the same text.
        /// </summary>
        internal ArchiveSignatureVerificationException() : base(Strings.ArchiveVerificationException) { }
    }
}
