using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using Org.BouncyCastle.Asn1;
using PELTELOR.ElreVia.VisualElemRepository.Html5Controls;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    /// <summary>
    /// The hashes, nonces and certificate checks the signing and the verifying of HTML5 controls share (written from
    /// their callers, VisualElemSigning, VisualElemVerifier and the signing dialog).
    /// </summary>
    internal static class SigningUtilities
    {
        private const string OidCodeSigning = "1.3.6.1.5.5.7.3.3";

        /// <summary>The files of a control the element hash leaves out: the tool-maintained ones (as the control's
        /// hash service does) and the signature itself, which is written into the control's folder.</summary>
        private static readonly string[] ExcludedFiles = { "description", "largeicon0.bmp", "smallicon0.bmp", "translatedtexts", "inputs" };

        internal static byte[] ComputeSha256HashFromBytes(byte[] bytes)
        {
            using (SHA256 sha = SHA256.Create())
                return sha.ComputeHash(bytes);
        }

        /// <summary>A positive random 64-bit nonce for a timestamp request.</summary>
        internal static Org.BouncyCastle.Math.BigInteger CreateNonce()
        {
            byte[] bytes = new byte[8];
            using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
                rng.GetBytes(bytes);
            return new Org.BouncyCastle.Math.BigInteger(1, bytes);
        }

        /// <summary>The digest a timestamp covers: the signed content followed by the signing certificate's
        /// thumbprint, so a token cannot be moved to a signature of another certificate.</summary>
        internal static byte[] CreateTimestampDigest(byte[] content, string stThumbprint)
        {
            byte[] thumbprint = Encoding.UTF8.GetBytes(stThumbprint ?? string.Empty);
            byte[] combined = new byte[content.Length + thumbprint.Length];
            Buffer.BlockCopy(content, 0, combined, 0, content.Length);
            Buffer.BlockCopy(thumbprint, 0, combined, content.Length, thumbprint.Length);
            return ComputeSha256HashFromBytes(combined);
        }

        /// <summary>What a control's signature covers: the DER encoding of its name, company, version and the hash of
        /// its files.</summary>
        internal static byte[] GetEncodedElementHash(IHtml5VisualElementIdentification hvei)
        {
            string stSignatureFile = Path.GetFileName(PELTELOR.ElreVia.Utilities.AuthFile.GetSignatureFileName(".signature"));
            string stFilesHash = new DirectoryHash(hvei.ElementRootPath, ExcludedFiles.Concat(new[] { stSignatureFile })).GetHash();
            string stName = (hvei as IVisualElementIdentification)?.Name ?? string.Empty;
            DerSequence sequence = new DerSequence(
                new DerUtf8String(stName),
                new DerUtf8String(hvei.Company ?? string.Empty),
                new DerUtf8String(hvei.Version ?? string.Empty),
                new DerOctetString(ComputeSha256HashFromBytes(Encoding.UTF8.GetBytes(stFilesHash))));
            return sequence.GetDerEncoded();
        }

        /// <summary>A certificate can sign when it has its private key, its key usage (if given) allows digital
        /// signatures and its extended key usage (if given) names code signing.</summary>
        internal static bool IsValidSigningCertificate(X509Certificate2 cert)
        {
            if (cert == null || !cert.HasPrivateKey)
                return false;
            foreach (X509Extension extension in cert.Extensions)
            {
                X509KeyUsageExtension keyUsage = extension as X509KeyUsageExtension;
                if (keyUsage != null && (keyUsage.KeyUsages & X509KeyUsageFlags.DigitalSignature) == 0)
                    return false;
                X509EnhancedKeyUsageExtension enhanced = extension as X509EnhancedKeyUsageExtension;
                if (enhanced != null && !enhanced.EnhancedKeyUsages.Cast<Oid>().Any(oid => oid.Value == OidCodeSigning))
                    return false;
            }
            return !IsCertificateExpired(cert);
        }

        internal static bool IsCertificateExpired(X509Certificate2 cert)
        {
            DateTime now = DateTime.Now;
            return now > cert.NotAfter || now < cert.NotBefore;
        }

        /// <summary>The name a certificate is shown with: its friendly name, else its subject's simple name.</summary>
        internal static string GetDisplayName(X509Certificate2 cert)
        {
            if (cert == null)
                return string.Empty;
            if (!string.IsNullOrEmpty(cert.FriendlyName))
                return cert.FriendlyName;
            return cert.GetNameInfo(X509NameType.SimpleName, false);
        }

        internal static X509Certificate2 ConvertToSystemX509Cert2(Org.BouncyCastle.X509.X509Certificate bcCert)
        {
            return new X509Certificate2(bcCert.GetEncoded());
        }
    }

    /// <summary>No certificate with the thumbprint is known to the certificate provider.</summary>
    public class CertNotFoundException : Exception
    {
        public CertNotFoundException(string stThumbprint)
            : base(string.Format(Strings.CertNotFound, stThumbprint))
        {
        }
    }

    /// <summary>No certificate with the (friendly) name is known to the certificate provider.</summary>
    public class CertByNameNotFoundException : Exception
    {
        public CertByNameNotFoundException(string stName)
            : base(string.Format(Strings.CertByNameNotFound, stName))
        {
        }
    }

    /// <summary>The certificate cannot sign (no private key, not for code signing or expired).</summary>
    public class CertNoSigningSupportException : Exception
    {
        public CertNoSigningSupportException(string stDisplayName)
            : base(string.Format(Strings.CertNoSigningSupport, stDisplayName))
        {
        }
    }
}
