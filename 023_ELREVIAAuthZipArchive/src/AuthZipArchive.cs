/*
 * Wraps a ZipArchive so that entries of an archive read from a stream become usable only after its
 * embedded signature has been checked, and so that archives being created are held in memory and
 * then signed or copied out on disposal. In Read mode the constructor runs TryToVerify. That step
 * either decrypts a magic-prefixed, encrypted body into a ChunkedMemoryStream or uses the caller's
 * stream directly, and then has a SignatureBlockVerifier check the signature block. The outcome
 * sets IsVerified and SupportsVerification and the private gate that GetEntry and Entries check.
 * In Create mode Dispose must run so the finished zip is signed through ZipArchiveSigningService
 * or copied to the target stream. The static helpers find the zip's central directory and write
 * the encrypted, magic-prefixed form that TryToVerify reads back.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Resources;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace ELREVIA.AuthZipArchive
{
    /// <summary>
    /// Its constructor is internal, so only this assembly can raise it.
    /// </summary>
    [ExcludeFromCodeCoverage]
	public sealed class ArchiveSigningException : ApplicationException
	{
		internal ArchiveSigningException(string msg) : base (msg){}	
	}
	
	/// <summary>
	/// Carries a fixed resource message; thrown by GetEntry and Entries when the entry gate is
	/// closed and by ReadSignatureBlock when a supported signature fails to verify.
	/// </summary>
	[ExcludeFromCodeCoverage]
	public sealed class ArchiveSignatureVerificationException : ApplicationException
	{
        internal ArchiveSignatureVerificationException() : base(Strings.ArchiveVerificationException) {}
    }

    /// <summary>
    /// Each instance works in one mode: Update is rejected, and the verification properties are
    /// only filled in Read mode.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public sealed class AuthZipArchive : IDisposable
    {   
        /// <summary>
        /// Chunk size for the copy loops in SaveChecksumStream and LoadChecksumStream.
        /// </summary>
        internal const int BUFFER_SIZE = 1024 * 1024; // 1 MB

        #region Local stuff
        private readonly ZipArchive _zip = null;
        private readonly ZipArchiveMode _mode;
        /// <summary>
        /// The caller's stream: the archive's source in Read mode and the destination written by
        /// Dispose in Create mode.
        /// </summary>
        private readonly Stream _stream = null;
        private readonly string _stTsaTimestampServiceUrl;
        /// <summary>
        /// When true, SignArchive tells ZipArchiveSigningService not to apply checksum protection.
        /// </summary>
        private readonly bool _disableChecksumProtection = false;
        /// <summary>
        /// The stream the inner ZipArchive actually works on: a decrypted in-memory copy, the
        /// caller's stream itself for archives without the magic prefix, or an in-memory buffer in
        /// Create mode.
        /// </summary>
        public Stream DecryptedStream { get; private set; } = null;
        public bool IsVerified { get; private set; } = false;
        /// <summary>
        /// True when the archive carries a signature block whose format this code handles, whether
        /// or not it verified.
        /// </summary>
        public bool SupportsVerification { get; private set; } = false;
        /// <summary>
        /// Gate for GetEntry and Entries, set to IsVerified || !SupportsVerification: verified
        /// archives and archives with no usable signature are readable, a signed archive that
        /// failed verification is not.
        /// </summary>
        private bool EntriesAreSafeToUse { get; set; } = false;
		
		/// <summary>
		/// Null until Verify runs; TryToVerify relies on that to tell a failed verification from a
		/// failure that happened before any verification.
		/// </summary>
		public AuthZipArchiveVerificationState VerificationState { get; private set; }
		public DateTime Timestamp { get; private set; }
        #endregion 
		
		/// <summary>
		/// Defaults disableChecksumProtection to false.
		/// </summary>
		public AuthZipArchive(Stream stream, ZipArchiveMode mode, bool leaveOpen, string stTsaTimestampServiceUrl)
			: this(stream, mode, leaveOpen, stTsaTimestampServiceUrl, false)
		{}

        /// <summary>
        /// Read-mode verification happens here, so verification errors leave the constructor as
        /// exceptions, except ArchiveSignatureVerificationException on archives without the magic
        /// prefix, which TryToVerify catches.
        /// </summary>
        public AuthZipArchive(Stream stream, ZipArchiveMode mode, bool leaveOpen, string stTsaTimestampServiceUrl, bool disableChecksumProtection)
        {
            if(mode == ZipArchiveMode.Update)
                throw new ArgumentException("Updating of signed zip archives is not supported");
				
            _mode = mode;
            _stream = stream;
			_stTsaTimestampServiceUrl = stTsaTimestampServiceUrl;		
			_disableChecksumProtection = disableChecksumProtection;

            if(_mode == ZipArchiveMode.Create)
            {
                // Entries are built in memory and only reach the caller's stream in Dispose.
                DecryptedStream = new ChunkedMemoryStream();
                EntriesAreSafeToUse = true;
                // Forced open so disposing the inner ZipArchive does not close the buffer that
                // Dispose still has to sign or copy.
                leaveOpen = true;
            }
            else if (_mode == ZipArchiveMode.Read)
            {
                // Must run before the ZipArchive is built, because it chooses DecryptedStream.
                TryToVerify();
            }

            // In Read mode leaveOpen is the caller's value and applies to whichever stream
            // TryToVerify chose.
            _zip = new ZipArchive(DecryptedStream, _mode, leaveOpen);
        }
		
		public AuthZipArchive(Stream stream, ZipArchiveMode mode, bool leaveOpen)
			: this(stream, mode, leaveOpen, null){}
			
		/// <summary>
		/// Leaves the stream open and requests no timestamp.
		/// </summary>
		public AuthZipArchive(Stream stream, ZipArchiveMode mode)
            : this(stream, mode, true, null) {}	
			
		/// <summary>
		/// Opens for reading, so verification runs at once.
		/// </summary>
		public AuthZipArchive(Stream stream)
            : this(stream, ZipArchiveMode.Read, true){}
			
		/// <summary>
		/// Set by the caller before Dispose in Create mode to request signing; in Read mode Verify
		/// overwrites it with the signer's certificate on success.
		/// </summary>
		public X509Certificate2 Certificate { get; set; }
		public X509Certificate2 TSACertificate { get; private set; }
		
		/// <summary>
		/// Not checked against the entry gate; in Read mode ZipArchive itself rejects entry
		/// creation.
		/// </summary>
		public ZipArchiveEntry CreateEntry(string entryName)
        {
            return _zip.CreateEntry(entryName);
        }
		
		public ZipArchiveEntry GetEntry(string entryName)
        {
            return EntriesAreSafeToUse ? _zip.GetEntry(entryName) : throw new ArchiveSignatureVerificationException();
        }
		
		public IEnumerable<ZipArchiveEntry> Entries
        {
            get
            {
                return EntriesAreSafeToUse ? _zip.Entries : throw new ArchiveSignatureVerificationException();
            }
        }

        /// <summary>
        /// Checks for the magic prefix first and from that decides which stream the zip is read
        /// from and whether entries may be used.
        /// </summary>
        private void TryToVerify()
        {
            // Need to save the position so that we can seek back in the archive if it is not signed
            long nStreamStartPosition = _stream.Position;

            byte[] data = new byte[ARCHIVE_EMBEDDED_SIGNATURE_MAGIC.Length];
            // Reads as many bytes as the GUID marker holds (16); a shorter stream simply fails the
            // comparison.
            _stream.Read(data, 0, data.Length);

            SupportsVerification = data.SequenceEqual(ARCHIVE_EMBEDDED_SIGNATURE_MAGIC);

            if(!SupportsVerification)
            {
                // No prefix: the archive is read straight from the caller's stream, and this
                // assignment must come before ReadSignatureBlock because the block reader works on
                // DecryptedStream.
                DecryptedStream = _stream;

                try
                {
                    _stream.Position = nStreamStartPosition;
                    // Exception types other than ArchiveSignatureVerificationException raised
                    // while reading the block leave the constructor.
                    ReadSignatureBlock();
                    SupportsVerification = true;
                }
                catch(ArchiveSignatureVerificationException)
                {
                    // Only Verify sets VerificationState, so non-null means a supported block was
                    // checked and failed, and the entries stay gated; null leaves
                    // SupportsVerification false and the entries usable.
                    if(VerificationState != null)
                        SupportsVerification = true;
                }
                EntriesAreSafeToUse = IsVerified || !SupportsVerification;
                return;
            }

            // Pre-sizes the buffer to the whole input length; streams over Int32.MaxValue bytes
            // fall back to a growing buffer.
            int nCapacity = _stream.Length <= Int32.MaxValue ? (int)_stream.Length : 0;
            DecryptedStream = new ChunkedMemoryStream(nCapacity);
            try
            {
                // Decrypts everything after the header into DecryptedStream and rewinds it, so the
                // signature block is read from the plaintext.
                LoadChecksumStream(_stream, DecryptedStream);
                ReadSignatureBlock();
            }
            catch
            {
                // On any failure the decrypted bytes are dropped and the exception is rethrown, so
                // the constructor fails.
                DecryptedStream = new ChunkedMemoryStream();
                IsVerified = false;
                throw;
            }
            finally
            {
                EntriesAreSafeToUse = IsVerified || !SupportsVerification;
            }
        }

        /// <summary>
        /// For supported versions a failed Verify throws; an unsupported version is treated like an
        /// unsigned archive by clearing SupportsVerification.
        /// </summary>
        private void ReadSignatureBlock()
        {
            SignatureBlockVerifier signingBlock = ReadFromArchive();
            if(signingBlock.IsVersionSupported)
            {
                IsVerified = Verify(signingBlock);
                if(!IsVerified)
                    throw new ArchiveSignatureVerificationException();
            }
            else
            {
                SupportsVerification = false;
            }
        }

        private SignatureBlockVerifier ReadFromArchive()
        {
            if(_mode != ZipArchiveMode.Read)
                throw new ArgumentException("Verification is only supported when reading archives");

            // Reads from DecryptedStream, so it must follow the point where TryToVerify assigns
            // that stream.
            SignatureBlockVerifier signatureBlock = new(DecryptedStream);
            signatureBlock.ReadFromArchive();
            return signatureBlock;
        }

        private bool Verify(SignatureBlockVerifier signingBlock)
        {
            if(_mode != ZipArchiveMode.Read)
                throw new ArgumentException("Verification is only supported when reading archives");
				
			// State and timestamp are stored even when verification fails, which TryToVerify
			// checks afterwards.
			bool bVerified = signingBlock.Verify(out AuthZipArchiveVerificationState state, out DateTime Timestamp);
			VerificationState = state;
			// this. is needed because the out variable named Timestamp hides the property.
			this.Timestamp = Timestamp;

            // Rewinds so the ZipArchive created next in the constructor starts at the beginning of
            // the stream.
            DecryptedStream.Seek(0, SeekOrigin.Begin);
            if(bVerified)
            {
                Certificate = signingBlock.Certificate;
				TSACertificate = signingBlock.TSACertificate;
            }
            return bVerified;
        }	

        /// <summary>
        /// Disposing the inner zip first makes it write its central directory into DecryptedStream,
        /// so the buffer is complete before it is signed or copied; in Read mode nothing further
        /// happens.
        /// </summary>
        public void Dispose()
        {
            _zip.Dispose();

            if(_mode == ZipArchiveMode.Create)
            {
                if(Certificate != null)
                {
					SignArchive();
                }
                else
                {
                    // Without a certificate the plain zip bytes are copied unchanged, starting
                    // from the beginning of the buffer.
                    this.DecryptedStream.Position = 0;
                    this.DecryptedStream.CopyTo(this._stream);
                }
            }
        }

        /// <summary>
        /// Order: hash for timestamping, optional server timestamp, signature hash covering the
        /// certificate and any timestamp, signature, then FinalizeWithSignature, which writes to
        /// the caller's stream.
        /// </summary>
        private void SignArchive()
        {
            LocalSigningStrategy SigningStrategy = new();
			ZipArchiveSigningService signingService = new(DecryptedStream, _stream, !_disableChecksumProtection);

            byte[] hashForTimestamping = signingService.CalculateHashForTimestamping();
            byte[] hashForSignature;
            byte[] Sig;

            // With no TSA URL no timestamp is requested and the signature hash is computed from
            // the certificate alone.
            if(!string.IsNullOrEmpty(_stTsaTimestampServiceUrl))
            {
                byte[] timestamp = SigningStrategy.RetrieveTimeStampUsingServer(hashForTimestamping, _stTsaTimestampServiceUrl, out X509Certificate2 TSAcert);
                hashForSignature = signingService.CalculateHashForSignature(Certificate, timestamp, TSAcert);
            }
            else
            {
                hashForSignature = signingService.CalculateHashForSignature(Certificate);
            }

            Sig = SigningStrategy.CreateSignature(hashForSignature, Certificate);
            signingService.FinalizeWithSignature(Sig);
        }

        #region huge central directory support
        /// <summary>
        /// ZIP signatures "PK\1\2" (central directory file header) and "PK\5\6" (end of central
        /// directory record).
        /// </summary>
        private static readonly byte[] c_CentralDirMagic = {0x50, 0x4b, 0x01, 0x02};
        private static readonly byte[] c_EndOfCentralDirMagic = {0x50, 0x4b, 0x05, 0x06};
        /// <summary>
        /// Distance from the end of the 4-byte record signature to the record's 4-byte
        /// central-directory-offset field, skipping disk numbers, entry counts and directory size.
        /// </summary>
        internal const int OffsetCentralDirectoryPositionInEndOfCentralDirectory = 12; 

        /// <summary>
        /// On success offsetOfRecord is the central directory's start and the second out value is
        /// the absolute position just after the record signature; otherwise both are -1.
        /// </summary>
        internal static bool FindCentralDirectory(Stream stream, out long offsetOfRecord, out long posOfCentralDirOffsetInEndOfCentralDirFromEnd)
        {
            // The record is 22 bytes and may be followed by a comment of up to 65535 bytes, so at
            // most 65558 bytes are searched, capped at the stream length.
            long readLength = 22 + Convert.ToInt32(Math.Pow(2, 16));
            readLength = Math.Min(readLength, stream.Length);

            // Starts with a signature ending exactly at the stream end and steps back one byte per
            // pass; for a zip without a comment the match comes when this reaches 22.
            int currentOffsetRelativeToEnd = 4; // size of EndOfCentralDirMagic header
            byte[] data = new byte[c_EndOfCentralDirMagic.Length];
            do
            {
                stream.Seek(-currentOffsetRelativeToEnd, SeekOrigin.End);

                // break if eof is reached
                if (stream.Read(data, 0, data.Length) != 4)
                {
                    // A short read ends the search.
                    break;
                }
                if (data.SequenceEqual(c_EndOfCentralDirMagic)) // found EndOfCentralDirHeader
                {   
                    try
                    {
                        // seek to start offset of central dir
                        posOfCentralDirOffsetInEndOfCentralDirFromEnd = stream.Position; 
                        stream.Seek(OffsetCentralDirectoryPositionInEndOfCentralDirectory, SeekOrigin.Current);

                        // read central dir pos and seek to there
                        stream.Read(data, 0, 4);
                        // The central directory's absolute start offset, read as an unsigned
                        // 32-bit value.
                        var pos = BitConverter.ToUInt32(data, 0);
                        stream.Seek(pos, SeekOrigin.Begin);

                        // try to read central directory header
                        stream.Read(data, 0, 4);
                        // A candidate only counts if its offset leads to a central directory
                        // header, which rejects signature bytes that appear by chance inside a
                        // comment or data.
                        if (data.SequenceEqual(c_CentralDirMagic)) 
                        {
                            offsetOfRecord = pos;
                            return true;
                        }
                    }
                    catch
                    {
                        // noop
                    }
                }
                // After a rejected candidate, or one whose seek or read threw, the scan moves one
                // byte further back.
                currentOffsetRelativeToEnd++;
            }
            while(currentOffsetRelativeToEnd <= readLength);

            offsetOfRecord = -1;
            posOfCentralDirOffsetInEndOfCentralDirFromEnd = -1;
            return false; // beyond readLength
        }
        #endregion

        #region Signature file retrieval
        /// <summary>
        /// Output layout is magic (16 bytes), first random block (16), second random block (16),
        /// SHA-256 of the whole input (32), then the input encrypted with AES-256 from byte 80 on;
        /// the key comes from the hash and the second block, and the first block is the cipher IV.
        /// </summary>
        internal static void SaveChecksumStream(Stream inputStream, Stream outputStream)
        {
            byte[] magic = ARCHIVE_EMBEDDED_SIGNATURE_MAGIC;

            using(SHA256Managed sha256 = new())
            {
                inputStream.Position = 0;
                byte[] hash = sha256.ComputeHash(inputStream);
                // Rewinds after hashing so the encryption loop reads from the start; the input
                // must be seekable.
                inputStream.Position = 0;

                byte[] salt = GenerateRandomBytes(SALT_IV_SIZES);
                byte[] iv = GenerateRandomBytes(SALT_IV_SIZES);

                outputStream.Write(magic, 0, magic.Length);
                outputStream.Write(salt, 0, SALT_IV_SIZES);
                outputStream.Write(iv, 0, SALT_IV_SIZES);
                outputStream.Write(hash, 0, hash.Length);

                using(SymmetricAlgorithm RijndaelAlg = CreateRijndaelAlgorithm(hash, iv))
                {
                    RijndaelAlg.IV = salt;
                    // Disposing this CryptoStream writes the final padded block and, because no
                    // leaveOpen flag is passed, also closes outputStream.
                    using(CryptoStream cryptoStream = new(outputStream, RijndaelAlg.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        int n;
                        byte[] buffer = new byte[BUFFER_SIZE];
                        while((n = inputStream.Read(buffer, 0, BUFFER_SIZE)) != 0)
                            cryptoStream.Write(buffer, 0, n);

                        cryptoStream.Flush();
                    }
                }
            }
        }

        /// <summary>
        /// Reverses SaveChecksumStream: reads the header from absolute position 16, rebuilds the
        /// same key from the stored hash and the second block, and decrypts the rest into
        /// outputStream.
        /// </summary>
        private static void LoadChecksumStream(Stream inputStream, Stream outputStream)
        {
            byte[] magic = ARCHIVE_EMBEDDED_SIGNATURE_MAGIC;
            byte[] salt = new byte[SALT_IV_SIZES];
            byte[] iv = new byte[SALT_IV_SIZES];
            byte[] secret = new byte[KEY_SIZE_BYTES];

            inputStream.Position = magic.Length; // skip magic
            inputStream.Read(salt, 0, SALT_IV_SIZES);
            inputStream.Read(iv, 0, SALT_IV_SIZES);
            inputStream.Read(secret, 0, KEY_SIZE_BYTES);

            SymmetricAlgorithm RijndaelAlg = CreateRijndaelAlgorithm(secret, iv);
      
            RijndaelAlg.IV = salt;
            // leaveOpen keeps the caller's stream open; wrong key material or a damaged body can
            // raise a CryptographicException during reading, which TryToVerify rethrows.
            using(CryptoStream cryptoStream = new(inputStream, RijndaelAlg.CreateDecryptor(), CryptoStreamMode.Read, true))
            {
                int n;
                byte[] buffer = new byte[BUFFER_SIZE];
                while((n = cryptoStream.Read(buffer, 0, BUFFER_SIZE)) != 0)
                    outputStream.Write(buffer, 0, n);

                // Rewinds so the signature block reader and ZipArchive start at byte 0 of the
                // plaintext.
                outputStream.Position = 0;
            }
        }

        private static byte[] GenerateRandomBytes(int nCount)
        {
            var data = new byte[nCount];
            RNG.GetBytes(data);
            return data;
        }

        /// <summary>
        /// One generator shared by all calls that produce random blocks.
        /// </summary>
        private static readonly RandomNumberGenerator RNG = new RNGCryptoServiceProvider();

        /// <summary>
        /// PasswordDeriveBytes with SHA-256 and 1000 iterations turns the secret into a 32-byte
        /// key; callers set the IV afterwards, and with Rijndael's default 128-bit block it must be
        /// 16 bytes.
        /// </summary>
        private static SymmetricAlgorithm CreateRijndaelAlgorithm(byte[] secretData, byte[] salt)
        {
            PasswordDeriveBytes secret = new(secretData, salt, "SHA256", 1000);
            SymmetricAlgorithm RijndaelAlg = Rijndael.Create();   
            RijndaelAlg.KeySize = 256;
            RijndaelAlg.Key = secret.GetBytes(KEY_SIZE_BYTES); // aes key size = 32 bytes

            // use the more secure PKCS7 padding considering https://en.wikipedia.org/wiki/Padding_oracle_attack
            RijndaelAlg.Padding = PaddingMode.PKCS7;

            return RijndaelAlg;
        }

        // Fixed GUID signature that gets prepended to the actual archive to mark its beginning
        private static readonly byte[] ARCHIVE_EMBEDDED_SIGNATURE_MAGIC = new Guid("{A7D5A610-EF6B-4DA0-B4DE-2C309FBC0BC5}").ToByteArray();

        /// <summary>
        /// Size of each random block and of the cipher IV.
        /// </summary>
        private const int SALT_IV_SIZES = 16; 
        /// <summary>
        /// Both the stored SHA-256 length and the derived AES key length.
        /// </summary>
        private const int KEY_SIZE_BYTES = 32;
        private const int KEY_SIZE_BITS = 256;
        private const int CHECKSUM_SIZE_ENCRYPTION = 32; // 32 bytes reserved for checksum
        #endregion
	}
}

namespace ELREVIA.AuthZipArchive
{
	/// <summary>
	/// Verification state of authzip archives
	/// </summary>
	[Flags]
	public enum EAuthZipArchiveVerificationState
	{
		/// <summary>
		/// Undefined state
		/// </summary>
		Undefined = 0,
		/// <summary>
		/// Corrupted
		/// </summary>
		Corrupted = 0x1,
		/// <summary>
		/// Successful verified
		/// </summary>
		Verified = 0x2,
		/// <summary>
		/// Signing certificate is expired
		/// </summary>
		Expired = 0x4,
		/// <summary>
		/// Archive is self signed
		/// </summary>
		SelfSigned = 0x8,
		/// <summary>
		/// The timestamp provided is verified
		/// </summary>
		Timestamped = 0x10,
		/// <summary>
		/// The timestamp provider certificate is expired
		/// </summary>
		TSACertificateExpired = 0x20
	}

	/// <summary>
	/// Reason why the verification of signing certificate failed
	/// </summary>
	public enum EVerificationFailureReason
	{
		/// <summary>
		/// The timestamp is outside the certificate validity period
		/// </summary>
		SignatureNotInValidityPeriod,
		/// <summary>
		/// The certificate key container cannot be accessed
		/// </summary>
		CertificateContainsNoPrivateKey,
		/// <summary>
		/// The certificate is not designated for code signing
		/// </summary>
		CertificateCantUsedForCodeSigning,
		/// <summary>
		/// The certificate is no longer a valid certificate
		/// </summary>
		CertificateExpired
	}

	/// <summary>
	/// Use cases supported by ELREVIA X.509 policy
	/// </summary>
	public enum X509UseCase
	{
		/// <summary>
		/// Unknown
		/// </summary>
		Unknown,
		/// <summary>
		/// Client authentication
		/// </summary>
		UserAuthentication,
		/// <summary>
		/// File Encryption
		/// </summary>
		FileEncryption,
		/// <summary>
		/// File decyption
		/// </summary>
		FileDecryption,
		/// <summary>
		/// Sign files
		/// </summary>
		SignFiles,
		/// <summary>
		/// Verify signed files
		/// </summary>
		VerifySignedFiles,
		/// <summary>
		/// Sign Primary Project
		/// </summary>
		SignPrimaryProject,
		/// <summary>
		/// Verify signed Primary Project
		/// </summary>
		VerifySignedPrimaryProject,
		/// <summary>
		/// Sign Xml file
		/// </summary>
		SignXml,
		/// <summary>
		/// Verify signed Xml file
		/// </summary>
		VerifySignedXml,
		/// <summary>
		/// Verify signed library
		/// </summary>
		VerifySignedLibrary,
		/// <summary>
		/// Sign IEC 61131-3 Download Code Objects
		/// </summary>
		SignIecDownloadCode,
		/// <summary>
		/// Sign and Encrypt IEC 61131-3 Download Code Objects
		/// </summary>
		SignAndEncryptIecDownloadCode,
		/// <summary>
		/// Verify Signed and /or Encrypted IEC 61131-3 Download Code Objects
		/// </summary>
		VerifySignedAndOrEncryptedIecDownloadCode,
		/// <summary>
		/// Encrypt IEC 61131-3 Download Code Objects
		/// </summary>
		EncryptIecDownloadCode,
		/// <summary>
		/// Encrypt Primary Project
		/// </summary>
		EncryptPrimaryProject,
		/// <summary>
		/// Tls Server Authentication
		/// </summary>
		TlsServerAuthentication,
		/// <summary>
		/// Sign Compiled library
		/// </summary>
		SignCompiledLibrary,
		/// <summary>
		/// Verify signed Compiled library
		/// </summary>
		VerifySignedCompiledLibrary,
		/// <summary>
		/// Sign Package
		/// </summary>
		SignPackage,
		/// <summary>
		/// Verify signed Package
		/// </summary>
		VerifySignedPackage
	}
}
