/*
 * Produces the two values signed into an archive. The first is an RSA PKCS#1 v1.5 signature over a
 * SHA-256 hash, made with the certificate's private key. The second is an optional RFC 3161
 * timestamp token, fetched from a timestamp server together with its signer certificate.
 */
namespace ELREVIA.AuthZipArchive
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Security.Cryptography;
    using System.Security.Cryptography.X509Certificates;

    [ExcludeFromCodeCoverage]
    internal class LocalSigningStrategy
    {
        internal byte[] CreateSignature(byte[] hash, X509Certificate2 certificate)
        {
            using (RSA key = certificate.GetRSAPrivateKey())
            {
                return key.SignHash(hash, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
            }
        }

        internal byte[] RetrieveTimeStampUsingServer(byte[] hash, string? stTsaTimestampServiceUrl, out X509Certificate2? tsaCert)
        {
            tsaCert = null;
            // A null or empty service URL returns an empty array and leaves tsaCert null.
            if (!string.IsNullOrEmpty(stTsaTimestampServiceUrl))
            {
                var timestampProvider = new RFC3161TimestampProvider(stTsaTimestampServiceUrl);
                Org.BouncyCastle.Tsp.TimeStampResponse timeStampResponse =
                    timestampProvider.GetTimestampForHash(hash, "SHA256", out Org.BouncyCastle.X509.X509Certificate certificate);

                // The BouncyCastle certificate is turned into a .NET X509Certificate2 by way of
                // its DER encoding.
                tsaCert = new X509Certificate2(certificate.GetEncoded());

                return timeStampResponse.GetEncoded();
            }
            else
                return Array.Empty<byte>();
        }
    }
}
