/*
 * Reads the signature of a package held in a stream and reports it as combined flags: Unsigned, or
 * Signed plus Verified, Expired, SelfSigned and Untrusted as they apply. VerifyPackageFile opens
 * the stream as an AuthZipArchive and lets SignatureVerificationInfo copy the certificate,
 * timestamp and verification results from it. It then adds SecurityManager's self-signed and trust
 * check. The stream's position is restored afterwards, whether the method returns or throws.
 */
using ELREVIA.AuthZipArchive;
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography.X509Certificates;


namespace Deployment.Repository.Package;

[ExcludeFromCodeCoverage]
public static class PackageVerification
{
    public static SignatureVerificationStates VerifyPackageFile(Stream stream,
        out X509Certificate2 certificate,
        out DateTime tsaTimeStamp,
        out X509Certificate2 tsaCertificate)
    {
        if (stream == null) throw new ArgumentNullException(nameof(stream));

        // Saved so the finally block can put the stream back where the caller left it, even when
        // opening or reading the archive throws.
        long position = stream.Position;
        try
        {
            using var zipArchive = new AuthZipArchive(stream, ZipArchiveMode.Read, true, null, true);
            var signatureInfo = new SignatureVerificationInfo(zipArchive);

            // set output parameters
            certificate = signatureInfo.Certificate;
            tsaTimeStamp = signatureInfo.Timestamp;
            tsaCertificate = signatureInfo.TSACertificate;

            // The out parameters are already assigned here, so an unsigned package yields null
            // certificates and DateTime.MinValue, which are SignatureVerificationInfo's defaults.
            if (signatureInfo.SupportsVerification == false)
                return SignatureVerificationStates.Unsigned; // otherwise IsVerified returns false and be shown red (error)

            // Flags accumulate, so a verified package past its lifetime returns Signed | Verified
            // | Expired.
            var state = SignatureVerificationStates.Signed;
            if (signatureInfo.IsVerified)
                state |= SignatureVerificationStates.Verified;
            if (signatureInfo.IsExpired)
                state |= SignatureVerificationStates.Expired;

            // Untrusted is only added for self-signed certificates; a certificate with a separate
            // issuer never gets it from this method.
            var isSelfSigned = SecurityManager.IsSelfSignedCertificate(certificate, out var isTrusted);
            if (isSelfSigned)
            {
                state |= SignatureVerificationStates.SelfSigned;
                if (isTrusted == false)
                    state |= SignatureVerificationStates.Untrusted;
            }

            return state;
        }
        finally
        {
            stream.Position = position;
        }
    }
}

[ExcludeFromCodeCoverage]
internal class SignatureVerificationInfo
{
    internal bool SupportsVerification { get; } = false;
    internal bool IsVerified { get; } = false;
    internal bool IsExpired { get; set; } = false;
    internal X509Certificate2? Certificate { get; } = null;
    internal bool SupportsTimestamping { get; } = false;
    internal DateTime Timestamp { get; } = DateTime.MinValue;
    internal X509Certificate2? TSACertificate { get; } = null;

    public SignatureVerificationInfo(AuthZipArchive zipArchive)
    {
        IsExpired = false;
        // When the archive does not support verification, every property keeps its default: false,
        // null or DateTime.MinValue.
        if (zipArchive.SupportsVerification)
        {
            SupportsVerification = zipArchive.SupportsVerification;
            Certificate = zipArchive.Certificate;
            TSACertificate = zipArchive.TSACertificate;
            Timestamp = zipArchive.Timestamp;

            // The pattern match only enters when VerificationState is non-null, so a missing state
            // leaves SupportsTimestamping false.
            if (zipArchive.VerificationState is { } verificationState && verificationState.State.HasFlag(EAuthZipArchiveVerificationState.Timestamped))
            {
                SupportsTimestamping = true; // verify application signatures only when they support the timestamping
            }

            // Check whether the certificate has expired.
            // It will not be expired when a valid timestamp is present.
            // Any issues will be regarded as if the certificate is not expired.
            try
            {
                X509Certificate2Collection certificateCollection = new X509Certificate2Collection(zipArchive.Certificate);
                // Any exception from validation or from reading the archive's state below lands in
                // the catch, which clears IsVerified but leaves IsExpired as already set.
                SecurityManager.ValidateCertificates(X509UseCase.VerifySignedPackage, certificateCollection, certificateCollection[0].NotAfter);

                IsVerified = zipArchive.IsVerified;
                if (IsVerified)
                {
                    if (zipArchive.VerificationState.State.HasFlag(EAuthZipArchiveVerificationState.Expired))
                    {
                        IsExpired = true;
                    }

                    // any self signed certificates are marked as elrevia certs by setting the calculatedUseCase to X509UseCase.VerifySignedPackage, also check TSA
                    if (IsExpired == false && SupportsTimestamping && SecurityManager.IsUntrustedSelfSignedCertificate(zipArchive.TSACertificate))
                    {
                        // check lifetime on self-signed cert (NotBefore and NotAfter)
                        if (DateTime.Now < Certificate.NotBefore || DateTime.Now > Certificate.NotAfter)
                        {
                            // Reached only for an untimestamped-expiry case where the TSA
                            // certificate is an untrusted self-signed one; the signer's validity
                            // window is compared with the current local time.
                            IsExpired = true;
                        }
                    }
                }
            }
            catch
            {
                IsVerified = false;
            }
        }
    }

    public static bool IsSelfSigned(X509Certificate2 cert)
    {
        if (cert == null)
        {
            return false;
        }

        // Check if subject and issuer match.
        if (cert.SubjectName.RawData.SequenceEqual(cert.IssuerName.RawData))
        {
            return true;
        }

        // Check if the certificate is its own parent (issuer).
        X509Chain chain = new X509Chain();
        chain.Build(cert);
        var elements = chain.ChainElements;
        // A chain of one element means no issuer above the certificate was found, which is treated
        // as self-signed.
        if (elements.Count < 2)
        {
            return true;
        }

        return false;
    }
}
