/*
 * Binds a usage id to a certificate, identified by store name and thumbprint, with a settable
 * label.
 */
namespace Lanrovel.Engineering.Certificates.Contracts
{
    public class CertificateUsage
    {
        private CertificateUsageId easyStarter;
        private string value;

        /// <summary>
        /// Fills only the private fields, so UsageId keeps its enum default and StoreName and
        /// Thumbprint stay null.
        /// </summary>
        public CertificateUsage(CertificateUsageId easyStarter, string value)
        {
            this.easyStarter = easyStarter;
            this.value = value;
        }

        public CertificateUsage(CertificateUsageId usageId, string storeName, string thumbprint)
        {
            UsageId = usageId;
            Thumbprint = thumbprint;
            StoreName = storeName;
        }

        public CertificateUsageId UsageId { get; }
        public string UsageName { get; set; } = string.Empty;
        public string StoreName { get; }
        public string Thumbprint { get; }
    }
}
