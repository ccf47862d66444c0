/*
 * Lets the device repository ask whether installed descriptions must be signed, with the answer no
 * for every use case. The X509CertificateProvider property gives a new TestCertificateProvider,
 * whose IsUseCaseEnforced returns false for any use case. The two warning events accept handlers
 * and drop them. Every other member of both classes throws NotSupportedException, so any call that
 * reaches signing, encryption, verification, TLS or user handling fails at once. All members are
 * explicit interface implementations, so they can only be reached through the interface types.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Security;

namespace ProfinetIO.Tests
{
   // Test host: the IDE's security manager (not rebuilt), which the device repository asks whether descriptions it
   // installs must be signed: no use case of X509 certificates is enforced here; nothing else is used.
   [SystemInterface("PELTELOR.ElreVia.Core.Security.ISecurityManager3")]
   public class TestSecurityManager : ISecurityManager3
   {
      byte[] ISecurityManager3.SignBytesCms(X509UseCase useCase, X509Certificate2 certForSigning, byte[] bytesToSign, string stSource) { throw new NotSupportedException(); }
      byte[] ISecurityManager3.SignAndEncryptBytesCms(X509UseCase useCase, X509Certificate2 certForSigning, X509Certificate2Collection certsForEncryption, byte[] bytesToSignAndEncrypt, string stSource, out byte[] signature) { signature = default; throw new NotSupportedException(); }
      byte[] ISecurityManager3.EncryptBytesAES(X509UseCase useCase, byte[] key, byte[] input, string stSource, out byte[] IV, out byte[] HMAC) { IV = default; HMAC = default; throw new NotSupportedException(); }
      /// <summary>
      /// Raising either warning throws too, so a path that would warn ends in NotSupportedException
      /// rather than in an event.
      /// </summary>
      void ISecurityManager3.RaiseX509CertificateWarning(object sender, X509CertificateWarningEventArgs e) { throw new NotSupportedException(); }
      void ISecurityManager3.RaiseX509InvalidSignatureWarning(object sender, X509InvalidSignatureEventArgs e) { throw new NotSupportedException(); }
      ITlsCommunicationValidator ISecurityManager.GetTlsCommunicationValidator(string stNodeName, IDeviceIdentification ident, Guid objectGuid) { throw new NotSupportedException(); }
      /// <summary>
      /// TLS support cannot be queried.
      /// </summary>
      TlsVersion ISecurityManager.TlsCommunicationSupport { get => throw new NotSupportedException(); }
      string ISecurityManager2.SignXml(X509UseCase useCase, X509Certificate2 certWithPrivateKey, string stXmlToSign, string stSource) { throw new NotSupportedException(); }
      void ISecurityManager2.VerifySignedXml(X509UseCase useCase, string stSignedXml, string stSource, out string stSigningInformation, out X509Certificate2Collection certs, out DateTime signingTime) { stSigningInformation = default; certs = default; signingTime = default; throw new NotSupportedException(); }
      byte[] ISecurityManager2.SignAndEncryptBytesPkcs7(X509UseCase useCase, X509Certificate2 certForSigning, X509Certificate2 certForEncryption, byte[] bytesToSignAndEncrypt, string stSource) { throw new NotSupportedException(); }
      byte[] ISecurityManager2.VerifyAndDecryptBytesPkcs7(X509UseCase useCase, byte[] bytesSignedAndEncrypted, string stSource) { throw new NotSupportedException(); }
      void ISecurityManager2.SignFilePkcs7(X509UseCase useCase, X509Certificate2 certWithPrivateKey, string stFileToSign, out DateTime signingTime) { signingTime = default; throw new NotSupportedException(); }
      void ISecurityManager2.VerifySignedFilePkcs7(X509UseCase useCase, string stFileToVerify, out string stSigningInformation, out X509Certificate2Collection certs, out DateTime signingTime) { stSigningInformation = default; certs = default; signingTime = default; throw new NotSupportedException(); }
      byte[] ISecurityManager2.SignBytesPkcs7(X509UseCase useCase, X509Certificate2 certWithPrivateKey, byte[] bytesToSign, string stSource, out DateTime signingTime) { signingTime = default; throw new NotSupportedException(); }
      void ISecurityManager2.VerifySignedBytesPkcs7(X509UseCase useCase, string stSource, byte[] bytesToVerify, byte[] bytesSignature, out string stSigningInformation, out X509Certificate2Collection certs, out DateTime signingTime) { stSigningInformation = default; certs = default; signingTime = default; throw new NotSupportedException(); }
      void ISecurityManager2.SaveEncryptedFile(Stream streamToEncrypt, IList<X509Certificate2> circleOfTrust, string stNewFile) { throw new NotSupportedException(); }
      void ISecurityManager2.SaveEncryptedStream(Stream streamToEncrypt, IList<X509Certificate2> x509CircleOfTrust, Stream outputStream) { throw new NotSupportedException(); }
      Stream ISecurityManager2.LoadEncryptedFile(X509Certificate2 certWithPrivateKey, string stFileToDecrypt, out IList<X509Certificate2> x509CircleOfTrust, out IList<string> missingCertificates) { x509CircleOfTrust = default; missingCertificates = default; throw new NotSupportedException(); }
      Stream ISecurityManager2.LoadEncryptedStream(X509Certificate2 certWithPrivateKey, Stream inputStream, string stStreamName, out IList<X509Certificate2> x509CircleOfTrust, out IList<string> missingCertificates) { x509CircleOfTrust = default; missingCertificates = default; throw new NotSupportedException(); }
      /// <summary>
      /// The current user can be neither read nor set.
      /// </summary>
      IX509CurrentUser ISecurityManager2.CurrentUser { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
      IX509UIProvider ISecurityManager2.X509UIProvider { get => throw new NotSupportedException(); }
      /// <summary>
      /// A new provider on each read; it has no fields, so every instance answers the same way.
      /// </summary>
      IX509CertificateProvider ISecurityManager2.X509CertificateProvider { get => new TestCertificateProvider(); }
      /// <summary>
      /// Handlers are accepted and dropped, so neither warning event ever fires.
      /// </summary>
      event EventHandler<X509CertificateWarningEventArgs> ISecurityManager2.X509CertificateWarning { add { } remove { } }
      event EventHandler<X509InvalidSignatureEventArgs> ISecurityManager2.X509InvalidSignatureWarning { add { } remove { } }
   }
   /// <summary>
   /// A certificate provider in which IsUseCaseEnforced is the only member that answers; Initialize
   /// throws too, so code that initializes the provider fails.
   /// </summary>
   public class TestCertificateProvider : IX509CertificateProvider
   {
      void IX509CertificateProvider.Initialize(ISecurityManager securityManager) { throw new NotSupportedException(); }
      IList<X509Certificate2> IX509CertificateProvider.GetX509CircleOfTrust(X509UseCase useCase, object optionalData) { throw new NotSupportedException(); }
      X509Certificate2 IX509CertificateProvider.GetCertForThumbprint(X509UseCase useCase, string stThumbprint) { throw new NotSupportedException(); }
      X509Certificate2 IX509CertificateProvider.GetCertForUserName(X509UseCase useCase, string stUserName) { throw new NotSupportedException(); }
      bool IX509CertificateProvider.IsUseCaseSupported(X509UseCase useCase) { throw new NotSupportedException(); }
      /// <summary>
      /// False for every use case, so no use case is reported as requiring certificates.
      /// </summary>
      bool IX509CertificateProvider.IsUseCaseEnforced(X509UseCase useCase) => false;
      void IX509CertificateProvider.ValidateCertificates(X509UseCase useCase, X509Certificate2Collection certs, DateTime timeOfUse) { throw new NotSupportedException(); }
      DateTime IX509CertificateProvider.GetUtcTimeStamp(X509UseCase useCase) { throw new NotSupportedException(); }
      System.Security.Cryptography.Oid IX509CertificateProvider.DigestAlgorithm { get => throw new NotSupportedException(); }
      System.Security.Cryptography.Oid IX509CertificateProvider.EncryptionAlgorithm { get => throw new NotSupportedException(); }
   }
}
