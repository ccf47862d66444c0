/*
 * Checks whether a compiled-library stream begins with a fixed 16-byte marker. Without the marker,
 * the stream is handed back unchanged. With it, the stream is opened as an AuthZipArchive, judged
 * by SignatureVerificationInfo.DetermineVerification, and returned wrapped in a
 * DecryptedStreamWrapper. A static LastSignedLibraryVerificationState is shared by every archive
 * opening: each new archive receives the stored value and then replaces it with its own state.
 * SignatureVerificationInfo holds one verification outcome, built from a path, an archive, another
 * state or an error. The extension class translates archive flags into library verification flags.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Components.Intf;
using PELTELOR.ElreVia.Core.Components.Manager;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Security;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.LibManObject;
using System.Security.Cryptography.X509Certificates;
[assembly: ImplementsInterface(typeof(LibraryVerifier), typeof(ICompiledLibraryVerifier))]

namespace PELTELOR.ElreVia.LibManObject
{
	[TypeGuid("B12FA73E-EA5B-449E-A6D1-AEAC14F2D0E9")]
    public sealed class LibraryVerifier : ICompiledLibraryVerifier
    {
        public LibraryVerifier()
        {
            // The static state is written from an instance constructor, so it affects every later
            // archive opening in the process. When a connection is found, the stored value is left
            // as it was.
            if (!InternetConnectivityChecker.IsInternetConnectionAvailable())
            {
                // No signed library can be verified if there is no internet connection.
                // Using this prevents signed libraries from being labeled as tampered.
                LastSignedLibraryVerificationState = EAuthZipArchiveVerificationState.SelfSigned;
            }
        }

        /// <summary>
        /// The stored value is replaced only when both the archive and its VerificationState are
        /// non-null; otherwise the value from an earlier archive remains.
        /// </summary>
        private static void SetLastSignedLibraryVerificationState(AuthZipArchive zipArchive)
        {
            if (zipArchive?.VerificationState != null)
            {
                LastSignedLibraryVerificationState = zipArchive.VerificationState.State;
            }
        }

        internal static AuthZipArchive CreateAuthZipArchiveToRead(Stream stream)
        {
            // The new archive receives the state left by the previously opened archive; leaveOpen
            // is passed as true.
            var result = new AuthZipArchive(stream, ZipArchiveMode.Read, leaveOpen: true, null, false, LastSignedLibraryVerificationState);
            // This must follow construction: the constructor sees the old value, and only
            // afterwards does this archive's own state become the stored one.
            SetLastSignedLibraryVerificationState(result);
            return result;
        }

        public Stream CheckCompiledLibraryArchive(Stream stream, DateTime timeOfUse, out ICompiledLibraryVerificationState verificationInfo)
		{
			// Guid.ToByteArray yields 16 bytes, so exactly that many leading bytes are compared
			// with the marker.
			byte[] buf = new byte[ARCHIVE_EMBEDDED_SIGNATURE_MAGIC.Length];
			long lngOritinalPos = stream.Position;
            
			// A stream shorter than the marker, such as a 10-byte stream, is treated like a stream
			// with different leading bytes. In both cases the position is restored and no
			// verification info is produced.
			if (stream.Read(buf, 0, buf.Length) != buf.Length || !buf.SequenceEqual(ARCHIVE_EMBEDDED_SIGNATURE_MAGIC))
			{
				// stream does not contain an embedded signature
				stream.Position = lngOritinalPos;

                verificationInfo = null;
				return stream;
			}
			// reset stream to continue as zip archive
			stream.Position = lngOritinalPos;

			// The variable is declared outside the try so each handler can dispose an archive that
			// was created but failed later. If the constructor itself throws, it stays null and
			// the ?. call skips disposal.
			AuthZipArchive zipArchive = null;
			try
			{
                zipArchive = CreateAuthZipArchiveToRead(stream);

                verificationInfo = SignatureVerificationInfo.DetermineVerification(zipArchive, timeOfUse);
                // An unverified result becomes an X509UsageException, which the first handler
                // below turns into a SilentOperationCancelledException.
                if (!verificationInfo.IsVerified)
                {
                    throw new X509UsageException(X509UseCase.VerifySignedCompiledLibrary, "Corrupted zip archive");
                }

                // On success the archive is not disposed here; it is handed, still open, to the
                // returned wrapper.
                return new DecryptedStreamWrapper(zipArchive);
			}
			catch (X509UsageException e)
			{
				zipArchive?.Dispose();
				// Both certificate-usage failures and ArchiveSignatureVerificationException end up
				// as a SilentOperationCancelledException wrapping an X509UsageException. Any other
				// exception is rethrown unchanged after disposal.
				throw new SilentOperationCancelledException(e);
            }
			catch (ArchiveSignatureVerificationException)
			{
				zipArchive?.Dispose();
				throw new SilentOperationCancelledException(new X509UsageException(X509UseCase.VerifySignedCompiledLibrary, "Verification of zip archive failed"));
			}
			catch (Exception)
			{
				zipArchive?.Dispose();

				throw;
			}
		}

        /// <summary>
        /// Starts as Undefined and is shared by all LibraryVerifier instances and by
        /// SignatureVerificationInfo.CreateFromPath, since all of them go through
        /// CreateAuthZipArchiveToRead.
        /// </summary>
        private static EAuthZipArchiveVerificationState LastSignedLibraryVerificationState { get; set; }
            = EAuthZipArchiveVerificationState.Undefined;

		private static readonly byte[] ARCHIVE_EMBEDDED_SIGNATURE_MAGIC = Guid.Parse("{A7D5A610-EF6B-4DA0-B4DE-2C309FBC0BC5}").ToByteArray();
    }

    /// <summary>
    /// Three private constructors separate the outcomes: certificate-based results
    /// (SupportsVerification true), strong-name results (PublicKeyToken set) and error results.
    /// AdditionalCertificates is non-null in all three.
    /// </summary>
    internal sealed class SignatureVerificationInfo : ICompiledLibraryVerificationState
    {
        /// <summary>
        /// For error results this carries the bVerificationError argument, so it is true only when
        /// the failure was an ArchiveSignatureVerificationException. Strong-name results leave it
        /// false.
        /// </summary>
        internal bool SupportsVerification { get; }

        public bool IsVerified { get; }

        /// <summary>
        /// Reads and writes only the CertificateExpired bit. For example,
        /// CertificateExpired|RevocationStatusUnknown set to false becomes RevocationStatusUnknown.
        /// </summary>
        public bool IsExpired
        {
            get => (int)(SignedLibraryVerificationState & ESignedLibraryVerificationStates.CertificateExpired) != 0;
            set
            {
                if (value)
                {
                    SignedLibraryVerificationState |= ESignedLibraryVerificationStates.CertificateExpired;
                }
                else
                {
                    SignedLibraryVerificationState &= ~ESignedLibraryVerificationStates.CertificateExpired;
                }
            }
        }

        public ESignedLibraryVerificationStates SignedLibraryVerificationState { get; private set; }

        internal string PublicKeyToken { get; }

        public X509Certificate2 Certificate { get; }

        public bool SupportsTimestamping { get; }

        /// <summary>
        /// Only the full constructor overwrites this default, so strong-name and error results
        /// report MinValue.
        /// </summary>
        public DateTime Timestamp { get; } = DateTime.MinValue;

        public X509Certificate2 TSACertificate { get; }

        public X509Certificate2Collection AdditionalCertificates { get; }

        /// <summary>
        /// Every failure is turned into an Unverified result rather than propagated; FileShare.None
        /// keeps the file from being opened elsewhere while it is read.
        /// </summary>
        public static SignatureVerificationInfo CreateFromPath(string path)
        {
            try
            {
                using (var stream = LongPathFile.Open(path, FileMode.Open, FileAccess.Read, FileShare.None, 1024, FileOptions.None))
                {
                    return CreateFromStream(stream);
                }
            }
            catch (ArchiveSignatureVerificationException)
            {
                // A signature failure gives Unverified(true); any other failure, such as a missing
                // file, falls through to Unverified(false).
                return Unverified(true);
            }
            catch
            {
                return Unverified(false);
            }
        }

        private static SignatureVerificationInfo CreateFromStream(Stream stream)
        {
            // Disposing the archive leaves the file stream to the caller's using block. Opening
            // through CreateAuthZipArchiveToRead also updates the shared static state.
            using (var zipArchive = LibraryVerifier.CreateAuthZipArchiveToRead(stream))
            {
                return CreateFromAuthZipArchive(zipArchive);
            }
        }

        private static SignatureVerificationInfo CreateFromAuthZipArchive(AuthZipArchive zipArchive)
        {
            // Signed archives are judged at the current local time. Other archives fall back to
            // strong-name data and count as verified only when that check passed and the token is
            // non-empty.
            if (zipArchive.SupportsVerification)
            {
                return DetermineVerification(zipArchive, DateTime.Now);
            }
            StrongName.GetInfo(zipArchive, out string strPublicKeyToken, out bool verified);
            return new SignatureVerificationInfo(strPublicKeyToken, verified && !String.IsNullOrEmpty(strPublicKeyToken));
        }

        public static SignatureVerificationInfo Unverified(bool bVerificationError)
        {
            return new SignatureVerificationInfo(bVerificationError);
        }

        /// <summary>
        /// The copy always gets SupportsVerification true and no PublicKeyToken, whatever kind of
        /// result the source was.
        /// </summary>
        public static SignatureVerificationInfo FromState(ICompiledLibraryVerificationState state)
        {
            return new SignatureVerificationInfo(
                state.Certificate,
                state.TSACertificate,
                state.Timestamp,
                state.AdditionalCertificates,
                state.SupportsTimestamping,
                state.SignedLibraryVerificationState,
                state.IsVerified);
        }

        private SignatureVerificationInfo(
            X509Certificate2 certificate,
            X509Certificate2 tsaCertificate,
            DateTime timestamp,
            X509Certificate2Collection additionalCertificates,
            bool supportsTimestamping,
            ESignedLibraryVerificationStates signedLibraryVerificationStates,
            bool isVerified)
        {
            // A null collection is replaced by an empty one.
            AdditionalCertificates = additionalCertificates ?? new X509Certificate2Collection();

            SupportsVerification = true;

            Certificate = certificate;
            TSACertificate = tsaCertificate;
            Timestamp = timestamp;
            SupportsTimestamping = supportsTimestamping;
            SignedLibraryVerificationState = signedLibraryVerificationStates;
            IsVerified = isVerified;
        }

        private SignatureVerificationInfo(string publicKeyToken, bool isVerified)
        {
            PublicKeyToken = publicKeyToken;
            IsVerified = isVerified;
            AdditionalCertificates = new X509Certificate2Collection();
        }

        private SignatureVerificationInfo(bool bVerificationError)
        {
            SupportsVerification = bVerificationError;
            IsVerified = false;
            AdditionalCertificates = new X509Certificate2Collection();
        }

        /// <summary>
        /// Three branches produce the result. Without internet, the flags are set to untrusted
        /// self-signed. Without a security manager, they are set to None. In both cases the
        /// archive's own IsVerified is passed through. Only the third branch runs certificate
        /// validation and recomputes expiry.
        /// </summary>
        public static SignatureVerificationInfo DetermineVerification(AuthZipArchive zipArchive, DateTime timeOfUse)
        {
            bool isVerified;
            ESignedLibraryVerificationStates verificationState;
            if (!InternetConnectivityChecker.IsInternetConnectionAvailable())
            {
                // Certificate lookup in Windows' native key store and CRL verification will fail without internet connection.
                // Continuing would result in libraries in the standard locations not being loadable, to we prevent this by
                // not performing any verification.
                verificationState = ESignedLibraryVerificationStates.IsUntrustedSelfSignedCertificate;
                isVerified = zipArchive.IsVerified;
            }
            else if (APEnvironment.SecurityMgrOrNull == null)
            {
                verificationState = ESignedLibraryVerificationStates.None;
                isVerified = zipArchive.IsVerified;
            }
            else
            {
                try
                {
                    // Revocation check. Since this certificate has already been used to verify the library (meaning the
                    // library file has not been changed), the certificates in the store should at least be able to build
                    // a chain up to the point where the publisher's certificate is self-signed.
                    APEnvironment.SecurityMgrOrNull.X509CertificateProvider.ValidateCertificates(
                        X509UseCase.VerifySignedCompiledLibrary, new X509Certificate2Collection(zipArchive.Certificate), zipArchive.Certificate.NotAfter);

                    // Validation is performed at the certificate's NotAfter time. Any exception
                    // from it or the steps after it lands in the catch below, giving None and not
                    // verified.
                    isVerified = zipArchive.IsVerified;
                    if (isVerified && zipArchive.VerificationState != null)
                    {
                        var state = zipArchive.VerificationState.State;

                        // The timestamp is not relied on when the TSA certificate is untrusted
                        // self-signed. The signing certificate is then checked against timeOfUse
                        // instead: a timeOfUse one day past NotAfter adds Expired. Archives
                        // already marked Expired skip the check.
                        if (!state.CheckFlag(EAuthZipArchiveVerificationState.Expired)
                            && state.CheckFlag(EAuthZipArchiveVerificationState.Timestamped)
                            && APEnvironment.SecurityMgrOrNull.IsUntrustedSelfSignedCertificate(zipArchive.TSACertificate))
                        {
                            if (timeOfUse < zipArchive.Certificate.NotBefore || timeOfUse > zipArchive.Certificate.NotAfter)
                            {
                                state |= EAuthZipArchiveVerificationState.Expired;
                            }
                        }

                        verificationState = state.ToSignedLibraryVerificationState();
                    }
                    else
                    {
                        verificationState = ESignedLibraryVerificationStates.None;
                    }
                }
                catch
                {
                    verificationState = ESignedLibraryVerificationStates.None;
                    isVerified = false;
                }
            }

            // SupportsTimestamping is true only when the archive has a state containing
            // Timestamped; a null state compares as not equal to true and gives false.
            return new SignatureVerificationInfo(
                zipArchive.Certificate,
                zipArchive.TSACertificate,
                zipArchive.Timestamp,
                ToCollection(zipArchive.AdditionalCertificates),
                zipArchive.VerificationState?.State.CheckFlag(EAuthZipArchiveVerificationState.Timestamped) == true,
                verificationState,
                isVerified);
        }

        /// <summary>
        /// A null input yields an empty collection, so callers never receive null.
        /// </summary>
        private static X509Certificate2Collection ToCollection(IReadOnlyCollection<X509Certificate2> c)
        {
            if (c != null)
            {
                return new X509Certificate2Collection(c.ToArray());
            }

            return new X509Certificate2Collection();
        }
    }
    public static class EAuthZipArchiveVerificationStateEx
    {
        public static bool CheckFlag(this EAuthZipArchiveVerificationState self, EAuthZipArchiveVerificationState flag)
        {
            // Returns true when the two values share any bit; for a multi-bit flag, one shared bit
            // is enough.
            return (self & flag) != EAuthZipArchiveVerificationState.Undefined;
        }

        public static ESignedLibraryVerificationStates ToSignedLibraryVerificationState(this EAuthZipArchiveVerificationState state)
        {
            // Each flag found in the table adds its counterpart. Flags without an entry are
            // dropped, so Expired|Timestamped yields CertificateExpired only.
            var result = ESignedLibraryVerificationStates.None;

            foreach (var mapped in s_htMappings)
            {
                if (state.CheckFlag(mapped.Key))
                {
                    result |= mapped.Value;
                }
            }

            return result;
        }

        /// <summary>
        /// Only these three archive flags have counterparts in the library verification flags.
        /// </summary>
        private static readonly Dictionary<EAuthZipArchiveVerificationState, ESignedLibraryVerificationStates> s_htMappings
            = new Dictionary<EAuthZipArchiveVerificationState, ESignedLibraryVerificationStates>
            {
                { EAuthZipArchiveVerificationState.Expired, ESignedLibraryVerificationStates.CertificateExpired },
                { EAuthZipArchiveVerificationState.SelfSigned, ESignedLibraryVerificationStates.IsUntrustedSelfSignedCertificate },
                { EAuthZipArchiveVerificationState.RevocationStatusUnknown, ESignedLibraryVerificationStates.RevocationStatusUnknown }
            };
    }
}
