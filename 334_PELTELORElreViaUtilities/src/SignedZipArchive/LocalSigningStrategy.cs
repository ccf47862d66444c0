/*
 * Signs an already computed SHA-256 hash with a certificate's RSA private key, and fetches an RFC
 * 3161 timestamp for a hash from a time stamping server.
 */
using System;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace PELTELOR.ElreVia.Utilities.SignedZipArchive
{
    internal class LocalSigningStrategy
    {
        internal byte[] CreateSignature(byte[] hash, X509Certificate2 certificate)
        {
            using (RSA key = certificate.GetRSAPrivateKey())
            {
                // The hash is signed as given, not hashed again, with PKCS#1 v1.5 padding, so the
                // input must already be a 32-byte SHA-256 value.
                return key.SignHash(hash, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
            }
        }

        internal byte[] RetrieveTimeStampUsingServer(byte[] hash, string stTsaTimestampServiceUrl, out X509Certificate2 tsaCert)
        {
            tsaCert = null;
            // With a null or empty URL no server is contacted: tsaCert stays null and an empty
            // array is returned.
            if (!String.IsNullOrEmpty(stTsaTimestampServiceUrl))
            {
                Org.BouncyCastle.X509.X509Certificate tsaCertificate = null;
                RFC3161TimestampProvider tsp = new RFC3161TimestampProvider(stTsaTimestampServiceUrl);
                var tsr = tsp.GetTimestampForHash(hash, "SHA256", out tsaCertificate);
                tsaCert = new X509Certificate2();
                tsaCert.Import(tsaCertificate.GetEncoded());
                return tsr.GetEncoded();
            }
            return Array.Empty<byte>();
        }
    }
}
