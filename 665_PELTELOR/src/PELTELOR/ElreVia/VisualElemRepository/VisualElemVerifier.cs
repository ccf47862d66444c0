/*
 * Checks a detached CMS signature created by VisualElemSigner and records what it finds in a
 * SignatureInfo. VerifySignedBytesPkcs7WithTsaTimeStamp first lets the security manager verify the
 * signature, with an event handler that turns its warnings into exceptions. It then validates the
 * signing certificate chain and, unless the certificate was missing, unusable or untrusted, checks
 * the embedded timestamp token's imprint and its TSA certificate. Chain validation treats a fixed
 * set of status flags (offline or unknown revocation, untrusted root, not time valid) as trust
 * levels rather than outright failures. OverrideTimes holds one process-wide verification time
 * that, when set, replaces the current time in every chain build.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Diagnostics;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Pkcs;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Security;
using PELTELOR.ElreVia.Utilities;
using Org.BouncyCastle.Cms;
using Org.BouncyCastle.Tsp;
using Org.BouncyCastle.Asn1.Cmp;
using Org.BouncyCastle.Asn1.Pkcs;
using Org.BouncyCastle.X509.Store;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    /// <summary>
    /// Static state shared by all verifiers in the process; it stays set until ResetOverrideTime is
    /// called.
    /// </summary>
    public static class OverrideTimes
    {
        // overrides verification time for checking if certificates are expired
        private static DateTime? _overrideTime;

        public static void SetOverrideTime(DateTime dt)
        {
            _overrideTime = dt;
        }

        public static void ResetOverrideTime()
        {
            _overrideTime = null;
        }

        /// <summary>
        /// Read by ValidateCertificate; null leaves the chain policy's default verification time.
        /// </summary>
        internal static DateTime? OverrideVerificationTime => _overrideTime;
    }

    /// <summary>
    /// Meant for one verification per instance, since SignInfo accumulates results across the
    /// steps.
    /// </summary>
    internal class VisualElemVerifier
    {
        public VisualElemVerifier()
        {
            SignInfo = new SignatureInfo();
        }

        /// <summary>
        /// Builds the list of every chain status flag except five tolerated ones (NoError,
        /// OfflineRevocation, UntrustedRoot, RevocationStatusUnknown, NotTimeValid). Any status
        /// carrying a listed flag makes ContainsChainStatusInvalid reject the chain.
        /// </summary>
        static VisualElemVerifier()
        {
            InvalidChainStatusFlags = new List<X509ChainStatusFlags>(Enum.GetValues(typeof(X509ChainStatusFlags)).Cast<X509ChainStatusFlags>());
            InvalidChainStatusFlags.Remove(X509ChainStatusFlags.NoError);
            InvalidChainStatusFlags.Remove(X509ChainStatusFlags.OfflineRevocation);
            InvalidChainStatusFlags.Remove(X509ChainStatusFlags.UntrustedRoot);
            InvalidChainStatusFlags.Remove(X509ChainStatusFlags.RevocationStatusUnknown);
            InvalidChainStatusFlags.Remove(X509ChainStatusFlags.NotTimeValid);
        }

        /// <summary>
        /// Filled step by step with SignatureHash, SigningTime, Certificate, IsTimeStamped and
        /// TSACertificate; fields whose step is not reached keep their defaults.
        /// </summary>
        public SignatureInfo SignInfo { get; }

        /// <summary>
        /// Returns one result covering the signature, the signing certificate and, when present,
        /// the timestamp. Exceptions are mapped to results rather than rethrown.
        /// </summary>
        public VerificationResult VerifySignedBytesPkcs7WithTsaTimeStamp(byte[] contentBytesToVerify, byte[] bytesSignature)
        {
            VerificationResult result = VerificationResult.VerifyFailed;

            try
            {
                //calculate hashvalue only of signature (like ProjectSigning): binaries not comparable because tz-timestamp, ...
                var signatureDigest = SigningUtilities.ComputeSha256HashFromBytes(bytesSignature);
                // Produces uppercase hex without separators: bytes 0x0A,0x1B give "0A-1B" from
                // BitConverter and then "0A1B".
                SignInfo.SignatureHash = BitConverter.ToString(signatureDigest).Replace("-", null);

                //we need to avoid showing the message box to user; A. So we use the event to throw exceptions;
                APEnvironment.SecurityMgr.X509InvalidSignatureWarning += OnX509InvalidSignatureWarning;
                // The handler attached just above makes warnings throw instead of prompting; the
                // finally block detaches it on every path.
                APEnvironment.SecurityMgr.VerifySignedBytesPkcs7(X509UseCase.Com, "VerifySignedBytesPkcs7WithTsaTimeStamp",
                        contentBytesToVerify, bytesSignature, out _, out var signingCerts, out var dtSigning);
                // The signing time comes from the signed attribute and feeds the validity-window
                // check in ValidateCertificate.
                SignInfo.SigningTime = dtSigning;

                result = VerifySigningCertificate(signingCerts, contentBytesToVerify, bytesSignature);
                //also check if timestamped
                switch (result)
                {
                    case VerificationResult.CertificateInvalidUsage:
                    case VerificationResult.CertNotFound:
                        break;
                    case VerificationResult.CertUntrusted:
                        //no need to check untrusted ones, because of the checks
                        break;
                    // Only NoError and CertificateExpired reach this branch, and both are set
                    // after SignInfo.Certificate is assigned, so its thumbprint is available for
                    // the digest.
                    default: // even when expired, check if Tsa-timestamped
                        {
                            // verify digest of the tsa timestamp unauthenticated attribute
                            var signatureningDigest = SigningUtilities.CreateTimestampDigest(contentBytesToVerify, SignInfo.Certificate.Thumbprint);
                            // Rebuilds the imprint the same way as the signer:
                            // CreateTimestampDigest, then SHA-256.
                            var digest = SigningUtilities.ComputeSha256HashFromBytes(signatureningDigest);
                            // The current result is passed in so that a signature without a
                            // timestamp keeps it unchanged.
                            result = VerifyTimeStamp(bytesSignature, digest, result);
                        }
                        break;
                }
            }
            catch (X509UsageVerificationException vex)
            {
                // Only a Com root-signing failure maps to CertNotFound; otherwise result keeps the
                // value it had when the exception was thrown.
                if (vex.UseCase == X509UseCase.Com && vex.FailureReason == EVerificationFailureReason.SignedNotSignedByRoot)
                    result = VerificationResult.CertNotFound;
            }
            catch (X509UsageException excp)
            {
                if (excp.UseCase == X509UseCase.Com)
                    result = VerificationResult.CertNotFound;
            }
            catch (System.Security.Cryptography.CryptographicException)
            {
                // Cryptographic errors, such as undecodable signature bytes, are reported as
                // invalid certificate usage.
                result = VerificationResult.CertificateInvalidUsage;
            }
            catch (Exception)
            {
                result = VerificationResult.VerifyFailed;
            }
            finally
            {
                APEnvironment.SecurityMgr.X509InvalidSignatureWarning -= OnX509InvalidSignatureWarning;
            }

            return result;
        }

        /// <summary>
        /// Static, so the exact delegate added in the verify method is the one removed in its
        /// finally block.
        /// </summary>
        private static void OnX509InvalidSignatureWarning(object sender, X509InvalidSignatureEventArgs e)
        {
            //in normal verification error cases, we don't want to ask user -> make it verification failing
            if (e.UseCase == X509UseCase.Com || e.UseCase == X509UseCase.Ucs_PublishRelease)
            {
                // Only the Com and Ucs_PublishRelease use cases are switched to throwing; others
                // keep their default handling.
                e.ThrowException = true;
            }
        }

        /// <summary>
        /// Reads the signer certificate from the CMS message again and uses the manager's
        /// certificates only as extra chain material. It returns CertNotFound,
        /// CertificateInvalidUsage (which also covers a failed chain), CertUntrusted,
        /// CertificateExpired or NoError.
        /// </summary>
        private VerificationResult VerifySigningCertificate(X509Certificate2Collection certs, byte[] bytesToVerify, byte[] bytesSignature)
        {
            VerificationResult result = VerificationResult.CertificateInvalidUsage;
            try
            {
                X509Certificate2 signingCert = GetSigningCertificate(bytesToVerify, bytesSignature);

                if (signingCert == null)
                {
                    return VerificationResult.CertNotFound;
                }
                else if (!SigningUtilities.IsValidSigningCertificate(signingCert))
                {
                    return VerificationResult.CertificateInvalidUsage;
                }
                // All certificates from the message except the signer are offered to chain
                // building as intermediates.
                var additionalCerts = GetAdditionalCertificates(certs, signingCert);

                if (ValidateCertificate(signingCert, additionalCerts, out var bIsTrusted))
                {
                    SignInfo.Certificate = signingCert; // current certificate has signed sig
                    result = VerificationResult.NoError;

                    if (!bIsTrusted)
                    {
                        // Trust is checked before expiry, so an untrusted certificate is reported
                        // as CertUntrusted even when it has also expired.
                        result = VerificationResult.CertUntrusted;
                    }
                    else if (SigningUtilities.IsCertificateExpired(SignInfo.Certificate))
                    {
                        result = VerificationResult.CertificateExpired;
                    }
                }
            }
            catch (Exception e)
            {
                Trace.WriteLine("VerifySigningCertificate failed!");
                Trace.WriteLine(e.Message);
                result = VerificationResult.CertificateInvalidUsage;
            }

            return result;
        }

        /// <summary>
        /// Copies the collection into an array so LINQ can filter it; the filter runs lazily when
        /// ValidateCertificate enumerates the result.
        /// </summary>
        private IEnumerable<X509Certificate2> GetAdditionalCertificates(X509Certificate2Collection certs, X509Certificate2 certUsed)
        {
            X509Certificate2[] array = new X509Certificate2[certs.Count];
            certs.CopyTo(array, 0);
            return array.Where<X509Certificate2>(c => c != certUsed);
        }

        /// <summary>
        /// Returns null unless the message has exactly one signer; the certificate can also be null
        /// if the message does not embed it.
        /// </summary>
        X509Certificate2 GetSigningCertificate(byte[] bytesToVerify, byte[] bytesSignature)
        {
            //result
            X509Certificate2 signingCert = null;

            //get the certificate used
            System.Security.Cryptography.Pkcs.ContentInfo i = new System.Security.Cryptography.Pkcs.ContentInfo(bytesToVerify);
            SignedCms cms = new SignedCms(i, true);
            cms.Decode(bytesSignature);

            if (cms.SignerInfos != null && cms.SignerInfos.Count == 1)
            {
                signingCert = cms.SignerInfos[0].Certificate;
            }

            return signingCert;
        }

        /// <summary>
        /// Decoding without content is enough to read unsigned attributes. Sets
        /// SignInfo.IsTimeStamped as a side effect and uses the first value of the first matching
        /// attribute.
        /// </summary>
        private TimeStampToken GetTimeStampToken(byte[] bytesSignature)
        {
            TimeStampToken timeStampToken = null;

            //get the certificate used
            SignedCms cms = new SignedCms();
            cms.Decode(bytesSignature);

            if (cms.SignerInfos != null && cms.SignerInfos.Count == 1 && cms.SignerInfos[0].UnsignedAttributes != null)
            {
                foreach (System.Security.Cryptography.CryptographicAttributeObject cao in cms.SignerInfos[0].UnsignedAttributes)
                {
                    if (cao.Oid.Value == PkcsObjectIdentifiers.IdAASignatureTimeStampToken.Id)
                    {
                        SignInfo.IsTimeStamped = true;
                        timeStampToken = new TimeStampToken(new CmsSignedData(cao.Values[0].RawData));
                        break;
                    }
                }
            }
            return timeStampToken;
        }

        // timeStampDigest = sha256-hash of sig.Digest + cert-thumbprint
        private VerificationResult VerifyTimeStamp(byte[] bytesSignature, byte[] digest, VerificationResult result)
        {
            // Must run before the IsTimeStamped check below, because it is the call that sets that
            // flag.
            TimeStampToken timeStampToken = GetTimeStampToken(bytesSignature);

            if (!SignInfo.IsTimeStamped)
                return result; //ok, because old files are not timestamped

            // The token's message imprint must match the recomputed digest byte for byte.
            if (timeStampToken == null || !timeStampToken.TimeStampInfo.GetMessageImprintDigest().SequenceEqual(digest))
                return VerificationResult.TimestampDigestFailed;

            return VerifyTSACertificate(timeStampToken);
        }

        // verify cert(s)
        private VerificationResult VerifyTSACertificate(TimeStampToken timeStampToken)
        {
            // Mirrors VerifySigningCertificate with TSA-specific results; VerifyTSAFailed covers a
            // bad signer, a rejected chain and exceptions.
            VerificationResult result = VerificationResult.VerifyTSAFailed;
            try
            {
                // ValidateCertificate runs only when the signer check succeeded, so tsaCert is
                // never null there.
                if (IsTSASignerInfoValid(timeStampToken, out X509Certificate2 tsaCert, out IEnumerable<X509Certificate2> additionalCerts) && ValidateCertificate(tsaCert, additionalCerts, out bool bIsTrusted))
                {
                    SignInfo.TSACertificate = tsaCert;
                    result = VerificationResult.NoError;

                    if (!bIsTrusted)
                    {
                        result = VerificationResult.TSACertUntrusted;
                    }
                    else if (SigningUtilities.IsCertificateExpired(SignInfo.TSACertificate))
                    {
                        result = VerificationResult.TSACertificateExpired;
                    }
                }
            }
            catch (Exception e)
            {
                Trace.WriteLine("VerifyTSACertificate failed!");
                Trace.WriteLine(e.Message);
                result = VerificationResult.VerifyTSAFailed;
            }

            return result;
        }

        // checks: cert matched SignerID + cert-chain + OID for code signing
        private bool IsTSASignerInfoValid(TimeStampToken timeStampToken, out X509Certificate2 tsaCert, out IEnumerable<X509Certificate2> additionalCerts)
        {
            additionalCerts = new List<X509Certificate2>();
            bool bResult = false;
            tsaCert = null;
            Org.BouncyCastle.X509.X509Certificate bcCert = null;

            IEnumerable<SignerInformation> signers = timeStampToken.ToCmsSignedData().GetSignerInfos().GetSigners().Cast<SignerInformation>();
            Org.BouncyCastle.Utilities.Collections.IStore<Org.BouncyCastle.X509.X509Certificate> x509Certs = timeStampToken.GetCertificates();
            foreach (SignerInformation tsaSigner in signers)
            {
                List<Org.BouncyCastle.X509.X509Certificate> certs = x509Certs.EnumerateMatches(tsaSigner.SignerID).Cast<Org.BouncyCastle.X509.X509Certificate>().ToList();
                bResult = (certs.Count == 1);

                if (bResult)
                {
                    bResult = tsaSigner.Verify(certs[0]);
                }

                if (!bResult)
                    break;
                else
                {
                    bcCert = certs[0];
                }
            }

            if (bResult)
            {
                //convert from BC-cert to .net cert
                tsaCert = SigningUtilities.ConvertToSystemX509Cert2(bcCert);

                //464568 certificate is not trusted
                //464585 certificate expired
                //problem: Org.BouncyCastle TimeStampToken.SignerID.serialNumber is not match with the certificate
                //(in x509Certs.GetMatches(tsaSigner.SignerID).Cast<X509Certificate>().ToList();)
                //we just take the valid certificate
                additionalCerts = x509Certs.EnumerateMatches(null).Cast<Org.BouncyCastle.X509.X509Certificate>().Where<Org.BouncyCastle.X509.X509Certificate>(c => c != bcCert).Select(c => SigningUtilities.ConvertToSystemX509Cert2(c));
            }
            return bResult;
        }

        /// <summary>
        /// First requires SigningTime to fall inside the certificate's validity window; for
        /// example, a signature dated a day after NotAfter is rejected before any chain is built.
        /// The same SigningTime is used for the TSA certificate. A successful chain build means
        /// valid and trusted; otherwise the chain status decides.
        /// </summary>
        private bool ValidateCertificate(X509Certificate2 cert, IEnumerable<X509Certificate2> additionalCerts, out bool bIsTrusted)
        {
            bIsTrusted = false;
            //#360755: check if certificate was valid at signing-time & VERIFY-time

            //signing time is locale, not utc
            if (SignInfo.SigningTime.ToLocalTime() < cert.NotBefore || SignInfo.SigningTime.ToLocalTime() > cert.NotAfter)
                return false;

            X509Chain chain = new X509Chain();

            // add additional certificates (for correct chain building)
            if (additionalCerts.Any())
            {
                chain.ChainPolicy.ExtraStore.AddRange(additionalCerts.ToArray());
            }

            // overriding time for test purpose
            if (OverrideTimes.OverrideVerificationTime != null)
            {
                // Lets a test check chains at a chosen moment instead of now.
                chain.ChainPolicy.VerificationTime = ((DateTime)OverrideTimes.OverrideVerificationTime);
            }

            // building certificate chain
            if (chain.Build(cert))
            {
                bIsTrusted = true;
                return true;
            }
            // A failed build can still be accepted when only tolerated statuses occurred.
            return CheckCertVerifyStatusValid(cert, chain.ChainStatus, out bIsTrusted);
        }

        /// <summary>
        /// Rejects any status outside the tolerated set. A chain whose statuses are all
        /// NotTimeValid counts as valid and trusted, with expiry handled separately through
        /// IsCertificateExpired. Revocation that is offline or unknown counts as valid and trusted,
        /// while UntrustedRoot counts as valid but trusted only for a trusted self-signed
        /// certificate, overriding the revocation trust.
        /// </summary>
        private bool CheckCertVerifyStatusValid(X509Certificate2 cert, X509ChainStatus[] chainStatuses, out bool bIsTrusted)
        {
            bIsTrusted = false;
            if (ContainsChainStatusInvalid(chainStatuses))
            {
                return false;
            }

            bool hasTrustProblems = false;
            // All() is true for an empty status array, which is therefore accepted as trusted.
            if (chainStatuses.Select((X509ChainStatus cs) => cs.Status).All((X509ChainStatusFlags csf) => csf == X509ChainStatusFlags.NotTimeValid))
            {
                bIsTrusted = true;
                return true;
            }
            else if (chainStatuses.Select((X509ChainStatus cs) => cs.Status).Any((X509ChainStatusFlags csf) => csf.HasFlag(X509ChainStatusFlags.OfflineRevocation)) || chainStatuses.Select((X509ChainStatus cs) => cs.Status).Any((X509ChainStatusFlags csf) => csf.HasFlag(X509ChainStatusFlags.RevocationStatusUnknown)))
            {
                hasTrustProblems = true;
                //(taken from VerifySignedHash in SecurityComponent)
                bIsTrusted = true;
            }

            // Some Revocation Status errors needs special treatment because of linux compatibility.
            if (chainStatuses.Select((X509ChainStatus cs) => cs.Status).Any((X509ChainStatusFlags csf) => csf.HasFlag(X509ChainStatusFlags.UntrustedRoot)))
            {
                // Checked after the revocation branch, so an untrusted root overrides the trust
                // set there.
                hasTrustProblems = true;
                bool bRootIsTrusted;
                // check if the certificate is self signed (and trusted)
                if (APEnvironment.SecurityMgr.IsSelfSignedCertificate(cert, out bRootIsTrusted))
                {
                    bIsTrusted = bRootIsTrusted;
                }
                else
                {
                    bIsTrusted = false;
                }
            }

            // True only if a revocation or untrusted-root status was seen; for example,
            // NotTimeValid mixed with NoError entries returns false.
            return hasTrustProblems;
        }

        /// <summary>
        /// Any flag from InvalidChainStatusFlags in any entry rejects the chain; an empty array
        /// passes.
        /// </summary>
        private bool ContainsChainStatusInvalid(X509ChainStatus[] chainStatuses)
        {
            foreach (X509ChainStatus status in chainStatuses)
            {
                if (InvalidChainStatusFlags.Any<X509ChainStatusFlags>((X509ChainStatusFlags csf) => status.Status.HasFlag(csf)))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Filled once by the static constructor and only read afterwards.
        /// </summary>
        private static readonly List<X509ChainStatusFlags> InvalidChainStatusFlags;
    }

    /// <summary>
    /// Data holder handed to callers through ISignatureInfo; it is filled by VisualElemVerifier.
    /// </summary>
    internal class SignatureInfo : ISignatureInfo
    {
        public X509Certificate2 Certificate { get; set; }
        public X509Certificate2 TSACertificate { get; set; }
        public bool IsTimeStamped { get; set; }
        /// <summary>
        /// Taken from the signed attribute and converted to local time before comparisons.
        /// </summary>
        public DateTime SigningTime { get; set; }
        public string SignatureHash { get; set; }
    }
}
