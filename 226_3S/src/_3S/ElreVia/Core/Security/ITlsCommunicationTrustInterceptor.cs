/*
 * Declares a hook that judges whether a certificate and its chain are trusted for a named node,
 * and that holds the validator it works with.
 */
using PELTELOR.ElreVia.Core.Components;
using System.Security.Cryptography.X509Certificates;

namespace PELTELOR.ElreVia.Core.Security
{
    [ReleasedInterface]
    public interface ITlsCommunicationTrustInterceptor
    {
        [ReleasedMember]
        bool TrustsCertificate(X509Certificate2 certificate, X509Chain cain, string stNodeName);

        [ReleasedMember]
        ITlsCommunicationValidator3 CommunicationValidator
        {
            get;
            set;
        }
    }

    [ReleasedInterface]
    public interface ITlsCommunicationTrustInterceptor2 : ITlsCommunicationTrustInterceptor
    {
        /// <summary>
        /// This overload adds to the inherited three-argument method rather than replacing it, so
        /// implementers must provide both.
        /// </summary>
        [ReleasedMember]
        bool TrustsCertificate(X509Certificate2 certificate, X509Chain chain, string nodeName, out bool acceptOnlyTemporarily);
    }
}
