/*
 * Enumerates the usages a certificate can be bound to; EasyStarter is the only member.
 */
namespace Lanrovel.Engineering.Certificates.Contracts
{
    public enum CertificateUsageId
    {
        EasyStarter
    }
}
