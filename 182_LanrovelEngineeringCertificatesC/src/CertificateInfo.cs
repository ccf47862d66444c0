/*
 * Wraps an X509Certificate2 in a read-only snapshot of display fields: friendly name, subject and
 * issuer names, validity window, thumbprint and private-key presence. The values are copied once
 * in the constructor. A null certificate leaves the strings empty and both dates at
 * DateTime.MinValue.
 */
using System;
using System.Security.Cryptography.X509Certificates;

namespace Lanrovel.Engineering.Certificates.Contracts
{
    public class CertificateInfo
    {
        public CertificateInfo(X509Certificate2 certificate)
        {
            Certificate = certificate;

            if (certificate != null)
            {
                Name = certificate.FriendlyName;
                // The second argument picks the name source: false reads the subject and true
                // reads the issuer.
                IssuedFor = certificate.GetNameInfo(X509NameType.SimpleName, false);
                IssuedBy = certificate.GetNameInfo(X509NameType.SimpleName, true);
                ValidFrom = certificate.NotBefore;
                ValidUntil = certificate.NotAfter;
                Thumbprint = certificate.Thumbprint;
                HasPrivateKey = certificate.HasPrivateKey;
            }
        }

        /// <summary>
        /// Runs the certificate constructor first and then records the source store; the
        /// single-argument form leaves StoreInfo null.
        /// </summary>
        public CertificateInfo(CertificateStoreInfo storeInfo, X509Certificate2 certificate) : this(certificate)
        {
            StoreInfo = storeInfo;
        }

        public CertificateStoreInfo StoreInfo { get; }
        public X509Certificate2 Certificate { get; }

        public string Name { get; } = String.Empty;

        public string IssuedFor { get; } = String.Empty;

        public string IssuedBy { get; } = String.Empty;

        public DateTime ValidFrom { get; } = DateTime.MinValue;

        public DateTime ValidUntil { get; } = DateTime.MinValue;

        public string Thumbprint { get; } = String.Empty;

        public bool HasPrivateKey { get; }
    }
}
