/*
 * Event data that carries a certificate to handlers, who can set IsTrusted to report whether it is
 * accepted.
 */
using System;
using System.Security.Cryptography.X509Certificates;

namespace Lanrovel.Model.Communication
{
    public class CertificateArgs : EventArgs
    {
        public CertificateArgs(X509Certificate2 certificate)
        {
            Certificate = certificate;
        }

        public X509Certificate2 Certificate { get; }

        public bool IsTrusted { get; set; }
    }
}
