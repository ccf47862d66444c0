/*
 * Event data for X509CertificateTrusted in ISecurityManager5, holding one certificate.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Security
{
    [ReleasedClass]
    public class X509CertificateTrustEventArgs : EventArgs
    {
        /// <summary>
        /// Set only in the constructor and never changed afterwards; null is not rejected.
        /// </summary>
        private X509Certificate2 _certificate;

        #region Constructors

		public X509CertificateTrustEventArgs(X509Certificate2 certificate)
		{
            _certificate = certificate;
		}

        #endregion

        #region Properties

        /// <summary>
        /// Read-only access to the constructor's certificate, under a different name.
        /// </summary>
        public X509Certificate2 TrustedCertificate
		{
			get{return _certificate;}
		}


        #endregion
    }
}
