using System.Security.Cryptography.X509Certificates;

namespace PELTELOR.ElreVia.Utilities.SignedZipArchive
{
    /// <summary>
    /// This class contains a signature of the signed data and the certificate of the signer.
    /// It is used to create a AuthZipArchive with multiple signatures.
    /// </summary>
    internal class AdditionalSignature
    {
        /// <summary>
        /// A signature over the signed data, matched to Certificate by position in the additional
        /// lists.
        /// </summary>
        public readonly byte[] Signature;

        /// <summary>
        /// The public key of the signature should be taken from this certificate.
        /// </summary>
        public readonly X509Certificate2 Certificate;

        public AdditionalSignature(byte[] signature, X509Certificate2 certificate)
        {
            Signature = signature;
            Certificate = certificate;
        }

        /// <summary>
        /// Same as the constructor; no checks are made on either argument.
        /// </summary>
        public static AdditionalSignature Create(byte[] signature, X509Certificate2 certificate)
        {
            return new AdditionalSignature(signature, certificate);
        }
    }
}
