/*
 * A versioned chain of X509 security manager contracts, each interface extending the previous one.
 * The chain starts from ISecurityManager and grows through signing, verification, encryption,
 * checksum streams and the trust of self-signed certificates. An implementer of a later version
 * must supply every member of all earlier ones, including the obsolete ones.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography.X509Certificates;

using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Security
{
	/// <summary>
    /// Security manager item extension for X509.
    /// </summary>
    [ReleasedInterface]
    public interface ISecurityManager2 : ISecurityManager
    {
		/// <summary>
		/// Settable as well as readable, unlike the two provider properties below.
		/// </summary>
		IX509CurrentUser CurrentUser { get; set; }
        IX509UIProvider X509UIProvider { get; }
        IX509CertificateProvider X509CertificateProvider { get; }

        /// <summary>
        /// The signed XML comes back as a string; stSource is passed on, as it is to most
        /// operations in these interfaces.
        /// </summary>
        string SignXml(X509UseCase useCase, X509Certificate2 certWithPrivateKey, string stXmlToSign, string stSource);
        /// <summary>
        /// Returns nothing; signer details, certificates and signing time reach the caller only
        /// through the out parameters.
        /// </summary>
        void VerifySignedXml(X509UseCase useCase, string stSignedXml, string stSource, out string stSigningInformation, out X509Certificate2Collection certs, out DateTime signingTime);
        /// <summary>
        /// Takes separate certificates for signing and for encryption; VerifyAndDecryptBytesPkcs7
        /// reverses it.
        /// </summary>
        byte[] SignAndEncryptBytesPkcs7(X509UseCase useCase, X509Certificate2 certForSigning, X509Certificate2 certForEncryption, byte[] bytesToSignAndEncrypt, string stSource);
        /// <summary>
        /// Takes no certificate argument, so the implementation has to find the decryption key
        /// itself.
        /// </summary>
        byte[] VerifyAndDecryptBytesPkcs7(X509UseCase useCase, byte[] bytesSignedAndEncrypted, string stSource);

        /// <summary>
        /// Marked obsolete with error set to true, so any call fails to compile, yet implementers
        /// must still provide it; the same holds for the verify member below.
        /// </summary>
        [Obsolete("Use SignBytesPkcs7 instead!", true)]
        void SignFilePkcs7(X509UseCase useCase, X509Certificate2 certWithPrivateKey, string stFileToSign, out DateTime signingTime);

        [Obsolete("Use VerifySignedBytesPkcs7 instead!", true)]
        void VerifySignedFilePkcs7(X509UseCase useCase, string stFileToVerify, out string stSigningInformation, out X509Certificate2Collection certs, out DateTime signingTime);
        /// <summary>
        /// Returns the signature separately from the input bytes, and VerifySignedBytesPkcs7 takes
        /// both arrays back. Note that stSource comes before the bytes in the verify call but after
        /// them here.
        /// </summary>
        byte[] SignBytesPkcs7(X509UseCase useCase, X509Certificate2 certWithPrivateKey, byte[] bytesToSign, string stSource, out DateTime signingTime);
        void VerifySignedBytesPkcs7(X509UseCase useCase, string stSource, byte[] bytesToVerify, byte[] bytesSignature, out string stSigningInformation, out X509Certificate2Collection certs, out DateTime signingTime);

        /// <summary>
        /// The file and stream variants differ only in where the output goes; LoadEncryptedFile and
        /// LoadEncryptedStream are the reading side.
        /// </summary>
        void SaveEncryptedFile(Stream streamToEncrypt, IList<X509Certificate2> circleOfTrust, string stNewFile);
        void SaveEncryptedStream(Stream streamToEncrypt, IList<X509Certificate2> x509CircleOfTrust, Stream outputStream);

        /// <summary>
        /// Besides the decrypted stream, it reports the stored circle of trust and, as strings, the
        /// certificates that could not be matched.
        /// </summary>
        Stream LoadEncryptedFile(X509Certificate2 certWithPrivateKey, string stFileToDecrypt, out IList<X509Certificate2> x509CircleOfTrust, out IList<string> missingCertificates);
        Stream LoadEncryptedStream(X509Certificate2 certWithPrivateKey, Stream inputStream, string stStreamName, out IList<X509Certificate2> x509CircleOfTrust, out IList<String> missingCertificates);

        /// <summary>
        /// Implementations in ISecurityManager3 can fire these through RaiseX509CertificateWarning
        /// and RaiseX509InvalidSignatureWarning.
        /// </summary>
        event EventHandler<X509CertificateWarningEventArgs> X509CertificateWarning;
        event EventHandler<X509InvalidSignatureEventArgs> X509InvalidSignatureWarning;
    }

    [ReleasedInterface]
    public interface ISecurityManager3 : ISecurityManager2
    {
        byte[] SignBytesCms(X509UseCase useCase, X509Certificate2 certForSigning, byte[] bytesToSign, string stSource);
        /// <summary>
        /// The signature also comes back through an out parameter, apart from the returned
        /// encrypted bytes.
        /// </summary>
        byte[] SignAndEncryptBytesCms(X509UseCase useCase, X509Certificate2 certForSigning, X509Certificate2Collection certsForEncryption, byte[] bytesToSignAndEncrypt, string stSource, out byte[] signature);
        /// <summary>
        /// The key comes from the caller; the IV and HMAC come back through out parameters
        /// alongside the returned bytes.
        /// </summary>
        byte[] EncryptBytesAES(X509UseCase useCase, byte[] key, byte[] input, string stSource, out byte[] IV, out byte[] HMAC);
        void RaiseX509CertificateWarning(object sender, X509CertificateWarningEventArgs e);
        void RaiseX509InvalidSignatureWarning(object sender, X509InvalidSignatureEventArgs e);
    }

    /// <summary>
    /// X509 security manager
    /// </summary>
    [ReleasedInterface]
    public interface ISecurityManager4 : ISecurityManager3
    {
        /// <summary>
        /// Pairs with SaveChecksumStream, and both take the same header bytes; only the load side
        /// returns a byte array.
        /// </summary>
        byte[] LoadChecksumStream(byte[] byHeaderInformation, Stream inputStream, Stream outputStream);
        void SaveChecksumStream(byte[] byHeaderInformation, Stream inputStream, Stream outputStream);
    }

    /// <summary>
    /// Security manager item extension for X509.
    /// </summary>
    [ReleasedInterface]
    public interface ISecurityManager5 : ISecurityManager4
    {
        bool IsUntrustedSelfSignedCertificate(X509Certificate2 cert);
        /// <summary>
        /// Reports its outcome as a bool; X509CertificateTrusted carries the certificate in
        /// X509CertificateTrustEventArgs.
        /// </summary>
        bool TrustCertificate(X509Certificate2 cert);
        event EventHandler<X509CertificateTrustEventArgs> X509CertificateTrusted;
    }

    [ReleasedInterface]
    public interface ISecurityManager6 : ISecurityManager5
    {
        /// <summary>
        /// Returns both answers at once: self-signed as the result and trust state through
        /// bIsTrusted.
        /// </summary>
        bool IsSelfSignedCertificate(X509Certificate2 cert, out bool bIsTrusted);
    }
}
