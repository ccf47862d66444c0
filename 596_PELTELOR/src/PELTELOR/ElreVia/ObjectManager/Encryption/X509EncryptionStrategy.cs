/*
 * Encryption strategy that holds a non-empty list of X.509 certificates and always reports
 * encrypted.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;

using ELREVIA.ProjectFormat;

namespace PELTELOR.ElreVia.ObjectManager.Encryption
{
    internal class X509EncryptionStrategy : IEncryptionStrategy
    {
        public static readonly byte[] Magic =
          new Guid("{101AA415-9A03-4F2D-8A39-5E1303921998}").ToByteArray();

        public IList<X509Certificate2> CircleOfTrust { get; }

        public X509EncryptionStrategy(IList<X509Certificate2> circleOfTrust)
        {
            // Both a null list and an empty list end in ArgumentNullException; the list is kept by
            // reference, so later changes the caller makes to it are seen here.
            if (circleOfTrust == null || circleOfTrust.Count == 0)
            {
                throw new ArgumentNullException(nameof(circleOfTrust));
            }

            CircleOfTrust = circleOfTrust;
        }

        public bool IsEncrypted => true;
    }
}
