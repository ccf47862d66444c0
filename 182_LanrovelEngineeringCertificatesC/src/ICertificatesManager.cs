/*
 * Declares the service contract for browsing certificate stores, listing their certificates,
 * binding certificates to usages and moving certificates between stores.
 */
using Lanrovel.Engineering;
using System.Collections.Generic;

namespace Lanrovel.Engineering.Certificates.Contracts
{
    [Service]
    public interface ICertificatesManager
    {
        IEnumerable<CertificateStoreInfo> GetStores();
        /// <summary>
        /// Builds a CertificateStoreInfo from a store name.
        /// </summary>
        CertificateStoreInfo CreateCertificateInfo(string storeName);
        IEnumerable<CertificateInfo> GetCertificates(CertificateStoreInfo storeInfo);
        bool HasCertificates(CertificateStoreInfo storeInfo);
        /// <summary>
        /// The property has no setter, so usages change through AddCertificateUsage and
        /// RemoveCertificateUsage, the latter keyed by usage id alone.
        /// </summary>
        IEnumerable<CertificateUsage> CertificateUsages { get; }
        void RemoveCertificateUsage(CertificateUsageId certificateUsageId);
        void AddCertificateUsage(CertificateUsage certificateUsage);
        void Move(CertificateInfo certificateInfo, CertificateStoreInfo certificateStoreInfo);
        CertificateInfo GetCertificate(CertificateUsageId usageId);
    }
}
