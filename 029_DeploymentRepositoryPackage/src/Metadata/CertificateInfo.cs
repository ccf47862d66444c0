/*
 * Holds a certificate as raw bytes, plus optional TsaTimestamp and TsaCertificate bytes.
 */
namespace Deployment.Repository.Package.Metadata
{
    public class CertificateInfo
    {
        public byte[] Certificate { get; set; }
        public byte[]? TsaTimestamp { get; set; }
        public byte[]? TsaCertificate { get; set; }
    }
}
