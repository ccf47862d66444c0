/*
 * Supplies the OPC UA client with directory-based certificate store locations for its own
 * certificate, its trusted issuers and peers, and rejected certificates, building a fresh
 * descriptor on every property read.
 */
namespace Lanrovel.Adapters.Communication.OpcUa
{
    using System;
    using Lanrovel.Engineering.Certificates.Contracts;
    using Lanrovel.OpcUaClient.Contracts;

    internal class CertificatesProvider : ICertificatesProvider
    {
        private readonly ICertificatesManager certificatesManager;

        public CertificatesProvider(ICertificatesManager certificatesManager)
        {
            this.certificatesManager = certificatesManager ?? throw new ArgumentNullException(nameof(this.certificatesManager));
        }

        public CertificateIdentification ApplicationCertificate
        {
            get 
            {
                 // The subject name embeds the machine's host name, looked up on each read, so the
                 // certificate looked for changes if the machine is renamed.
                 return new CertificateIdentification(StoreType.Directory, "CurrentUser\\My", $"CN=EASY Starter, DC={System.Net.Dns.GetHostName()}");
            }
        }

        public CertificatesListInfo TrustedIssuerCertificates
        {
            get 
            {
                return new CertificatesListInfo(StoreType.Directory, "CurrentUser\\Controller Certificates");
            }
        }

        public CertificatesListInfo TrustedPeerCertificates
        {
             get
            {
                // Uses the same store path as the trusted issuers, so one folder serves both trust
                // lists.
                return new CertificatesListInfo(StoreType.Directory, "CurrentUser\\Controller Certificates");
            }
        }

        public CertificatesListInfo RejectedCertificates
        {
            get
            {
                // Rejected certificates are kept in a store separate from the trusted one.
                return new CertificatesListInfo(StoreType.Directory, "CurrentUser\\Disallowed");
            }
        }
    }
}
