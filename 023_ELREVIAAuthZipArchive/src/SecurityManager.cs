namespace ELREVIA.AuthZipArchive
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Security.Cryptography.X509Certificates;

    /// <summary>
    /// Certificate checks: detection of self-signed certificates, trust through the
    /// TrustedPublisher store, and validity rules for each use case.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public static class SecurityManager
    {
        /// <summary>
        /// This is the enhanced key usage OID for code signing.
        /// </summary>
        private const string ENHANCED_KEY_USAGE_CODE_SIGNING_OID = "1.3.6.1.5.5.7.3.3";

        /// <summary>
        /// A null certificate counts as not self-signed. Matching raw subject and issuer names is
        /// the fast path.
        /// </summary>
        private static bool IsSelfSigned(X509Certificate2 cert)
        {
            if (cert == null)
            {
                return false;
            }

            // This is the simplest check based on the issuer == subject
            if (cert.SubjectName.RawData.SequenceEqual(cert.IssuerName.RawData))
            {
                return true;
            }
            else
            {
                // Build a chain which only contains self-signed certificates (i.e. the root)
                // This will involve checking the whole chain up to the root, but requires 
                // the certificate under test to be trusted on the machine where we execute the test..

                // https://docs.microsoft.com/en-us/dotnet/standard/security/cross-platform-cryptography
                // https://stackoverflow.com/questions/29663030/issuer-and-subjectname-in-x509certificate2-not-consistent-for-dotnet-cor/57402017#57402017
                var c = new X509Chain();
                // The return value of Build is ignored. A chain with fewer than two elements means
                // the certificate is its own root.
                c.Build(cert);
                var chain = c.ChainElements;
                return chain.Count < 2;
            }
        }

        /// <summary>
        /// Returns whether the certificate is self-signed. bIsTrusted is true only when exactly one
        /// certificate with the same thumbprint is in the current user's TrustedPublisher store.
        /// </summary>
        public static bool IsSelfSignedCertificate(X509Certificate2 cert, out bool bIsTrusted)
        {
            bIsTrusted = false;
            if (IsSelfSigned(cert))
            {
                X509Store? tp = null;
                bool bOpenForReading = false;
                try
                {
                    try
                    {
                        tp = new X509Store(StoreName.TrustedPublisher, StoreLocation.CurrentUser);
                        // OpenExistingOnly throws if the store does not exist. The catch below
                        // then leaves bIsTrusted false.
                        tp.Open(OpenFlags.OpenExistingOnly);
                        bOpenForReading = true;
                        // Find searches case-insensitively.
                        X509Certificate2Collection results = tp.Certificates.Find(X509FindType.FindByThumbprint, cert.Thumbprint, false);
                        bIsTrusted = results != null && 1 == results.Count;
                    }
                    catch
                    {
                        // just return the certificate is self signed flag, assume that the certificate is not trusted
                    }
                }
                finally
                {
                    // Only a store that opened successfully is closed.
                    if (tp != null && bOpenForReading)
                    {
                        tp.Close();
                    }
                }
                return true;
            }
            return false;
        }

        public static bool IsUntrustedSelfSignedCertificate(X509Certificate2 cert)
        {
            bool bIsTrusted;
            return IsSelfSignedCertificate(cert, out bIsTrusted) && !bIsTrusted;
        }

        /// <summary>
        /// Enforces the checks for each use case at timeOfUse. A null or empty collection, or an
        /// unlisted use case, passes without checks. Failures throw X509UsageVerificationException.
        /// </summary>
        public static void ValidateCertificates(X509UseCase useCase, X509Certificate2Collection certs, DateTime timeOfUse)
        {
            if (certs != null && certs.Count > 0)
            {
                // Encryption, file, project, XML and authentication use cases check only the
                // validity period, and check it for every certificate.
                if (useCase == X509UseCase.FileEncryption ||
                    useCase == X509UseCase.EncryptIecDownloadCode ||
                    useCase == X509UseCase.EncryptPrimaryProject ||
                    useCase == X509UseCase.SignAndEncryptIecDownloadCode ||
                    useCase == X509UseCase.SignFiles ||
                    useCase == X509UseCase.SignIecDownloadCode ||
                    useCase == X509UseCase.SignPrimaryProject ||
                    useCase == X509UseCase.SignXml ||
                    useCase == X509UseCase.UserAuthentication)
                {
                    foreach (X509Certificate2 cert in certs)
                    {
                        //
                        // Check validity period of certificate
                        //
                        if (timeOfUse < cert.NotBefore || timeOfUse > cert.NotAfter)
                            throw new X509UsageVerificationException(useCase, EVerificationFailureReason.CertificateExpired, Strings.Error_CertificateExpired + " (" + cert.SubjectName.Name + ")");
                    }

                }
                else if (useCase == X509UseCase.SignCompiledLibrary ||
                        useCase == X509UseCase.SignPackage ||
                        useCase == X509UseCase.VerifySignedCompiledLibrary ||
                        useCase == X509UseCase.VerifySignedPackage)
                {
                    // library certs require: private key, validity period, codesigning extension
                    foreach (X509Certificate2 cert in certs)
                    {
                        // For compiled library and package use cases, every certificate needs its
                        // validity period and the code-signing EKU. Only the signing cases also
                        // need a private key.
                        if (timeOfUse < cert.NotBefore || timeOfUse > cert.NotAfter)
                            throw new X509UsageVerificationException(useCase, EVerificationFailureReason.CertificateExpired, Strings.Error_CertificateExpired + " (" + cert.SubjectName.Name + ")");

                        if (!HasEnhancedUsage(cert, ENHANCED_KEY_USAGE_CODE_SIGNING_OID))
                            throw new X509UsageVerificationException(useCase, EVerificationFailureReason.CertificateCantUsedForCodeSigning, string.Format(Strings.Error_CertificateNotCodeSigning, cert.SubjectName.Name));

                        if ((useCase == X509UseCase.SignCompiledLibrary || useCase == X509UseCase.SignPackage) &&
                            !cert.HasPrivateKey)
                            throw new X509UsageVerificationException(useCase, EVerificationFailureReason.CertificateContainsNoPrivateKey, Strings.Error_CertificateNoPrivateKey);
                    }
                }
                else if (useCase == X509UseCase.VerifySignedFiles ||
                        useCase == X509UseCase.VerifySignedPrimaryProject ||
                        useCase == X509UseCase.VerifySignedLibrary ||
                        useCase == X509UseCase.VerifySignedXml)
                {
                    X509Certificate2? signingCert = null;

                    // With several certificates, the first one whose key usage includes
                    // DigitalSignature is taken as the signing certificate.
                    if (certs.Count > 1)
                    {
                        // The loader will add the self-signed user cert to make it trusted.
                        // We will need to locate the certificate that is actually being used
                        // for checking the signature usage and validity period
                        foreach (X509Certificate2 cert in certs)
                        {
                            if (cert.Extensions != null)
                            {
                                foreach (X509Extension ext in cert.Extensions)
                                {
                                    if (ext is X509KeyUsageExtension keyUsage && keyUsage.KeyUsages.HasFlag(X509KeyUsageFlags.DigitalSignature))
                                    {
                                        signingCert = cert;
                                        break;
                                    }
                                }
                            }
                            if (signingCert != null)
                            {
                                break;
                            }
                        }
                    }

                    // fall back to first certificate matching old behavior
                    if (signingCert == null)
                        signingCert = certs[0];

                    //
                    // Check validity period of certificate
                    //
                    if (timeOfUse < signingCert.NotBefore || timeOfUse > signingCert.NotAfter)
                        throw new X509UsageVerificationException(useCase, EVerificationFailureReason.SignatureNotInValidityPeriod, string.Format(Strings.Error_SignatureNotInValidityPeriod, signingCert.Subject));
                }
            }
        }

        /// <summary>
        /// Checks to see if the input certificate can be used for a certain code-signing purpose.
        /// </summary>
        /// <param name="cert">Input certificate to verify.</param>
        /// <param name="usageOid">The purpose being check for.</param>
        /// <returns>True if the certificate can be used for the intended purposes, false if not.</returns>
        internal static bool HasEnhancedUsage(X509Certificate2 cert, string usageOid)
        {
            bool found = false;

            // Only certificates that carry an enhanced key usage extension can match. A
            // certificate without one returns false.
            foreach (X509EnhancedKeyUsageExtension ext in cert.Extensions.OfType<X509EnhancedKeyUsageExtension>())
            {
                foreach (System.Security.Cryptography.Oid usage in ext.EnhancedKeyUsages)
                {
                    if (usage.Value == usageOid)
                    {
                        found = true;
                        break;
                    }
                }
                if (found)
                {
                    break;
                }
            }

            return found;
        }

    }
}
