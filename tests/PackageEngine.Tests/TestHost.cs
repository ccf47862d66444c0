/*
 * Doubles of the host services the package engine and its plug-ins ask for, each marked with the
 * SystemInterface it answers to. TestEngine answers customization queries from a static dictionary
 * keyed "section/key", which the tests fill. The message service discards messages and answers
 * every prompt with its default. The sandbox gives a fixed data folder under the temp path. The
 * compiler, device and security doubles throw NotSupportedException from every method and
 * property, and their events drop any handler.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using System.Xml;
using ELREVIA.Engine;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Security;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;

namespace PackageEngine.Tests
{
   /// <summary>The host engine; its customization holds what a test puts in.</summary>
   [SystemInterface("PELTELOR.ElreVia.Core.IEngine")]
   public class TestEngine : IEngine10, IOEMCustomization
   {
      /// <summary>
      /// Static, so every engine instance and every test in the process share it, and nothing
      /// clears it. Keys join section and key with "/": the test constructor's
      /// "InstallerIntegration/InstallerLocation" is found by HasValue("InstallerIntegration",
      /// "InstallerLocation").
      /// </summary>
      internal static readonly Dictionary<string, object> Customization = new Dictionary<string, object>();
      /// <summary>
      /// There is no frame, so the package manager command test expects a batch run without
      /// arguments to be refused as interactive.
      /// </summary>
      public PELTELOR.ElreVia.Core.Views.IFrame Frame => null;
      /// <summary>
      /// Code that asks the engine for its message service gets null from here.
      /// </summary>
      public IMessageService MessageService => null;
      public IResourceManager ResourceManager => null;
      /// <summary>
      /// The engine serves as its own customization, so HasValue and GetValue below answer from the
      /// Customization dictionary.
      /// </summary>
      public IOEMCustomization OEMCustomization => this;
      /// <summary>
      /// Only the key's presence is checked, so a key stored with a null value still counts as
      /// present.
      /// </summary>
      public bool HasValue(string stSection, string stKey) => Customization.ContainsKey(stSection + "/" + stKey);
      /// <summary>
      /// A missing key gives null instead of throwing.
      /// </summary>
      public object GetValue(string stSection, string stKey) => Customization.TryGetValue(stSection + "/" + stKey, out object value) ? value : null;
      /// <summary>
      /// Runs the delegate at once on the calling thread whatever bAsync says, and returns its
      /// result. DynamicInvoke wraps any exception the delegate throws in a
      /// TargetInvocationException.
      /// </summary>
      public object InvokeInPrimaryThread(Delegate dlgt, object[] args, bool bAsync) => dlgt.DynamicInvoke(args);
      /// <summary>
      /// Handlers are accepted and dropped, so neither event ever reaches a subscriber.
      /// </summary>
      public event ExitingEventHandler Exiting { add { } remove { } }
      public event EngineStateHandler UIReady { add { } remove { } }
   }

   /// <summary>The host's message service (not used by these jobs).</summary>
   [SystemInterface("PELTELOR.ElreVia.Core.IMessageServiceWithKeys")]
   public class TestMessageService : IMessageServiceWithKeys
   {
      /// <summary>
      /// Errors, warnings and information are discarded without a trace.
      /// </summary>
      public void Error(string stMessage, string stMessageKey, params object[] messageArguments) { }
      public void Warning(string stMessage, string stMessageKey, params object[] messageArguments) { }
      public void Information(string stMessage, string stMessageKey, params object[] messageArguments) { }
      /// <summary>
      /// Every prompt returns the caller's defaultResult, so code that asks the user goes on with
      /// its default answer.
      /// </summary>
      public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stMessageKey, params object[] messageArguments) => defaultResult;
      /// <summary>
      /// No items are reported as selected: the selection comes back null, not an empty array.
      /// </summary>
      public PromptResult Prompt(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection, string stMessageKey, params object[] messageArguments) { selection = null; return defaultResult; }
      /// <summary>
      /// Nothing is stored, so a later prompt with the same key again gets the default.
      /// </summary>
      public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey, string stMessageKey, params object[] messageArguments) => defaultResult;
      public void ResetStoredResult(string stStoredResultKey) { }
   }

   /// <summary>The sandbox: the common application data folder is a folder of the test run.</summary>
   [SystemInterface("ELREVIA.Engine.ISandboxService")]
   public class TestSandboxService : ISandboxService
   {
      /// <summary>
      /// A fixed folder under the temp path, shared by all tests and runs, unlike the per-test root
      /// folder.
      /// </summary>
      public string CommonAppDataPath => Path.Combine(Path.GetTempPath(), "PETests");
      /// <summary>
      /// Reports that the process does not run in a sandbox.
      /// </summary>
      public bool IsSandbox => false;
   }

   /// <summary>The compiler version manager (not used by these jobs).</summary>
   [SystemInterface("PELTELOR.ElreVia.Core.LanguageModel.ICompilerVersionManager")]
   public class TestCompilerVersionManager : ICompilerVersionManager6
   {
      /// <summary>
      /// Explicit interface members, reachable only through the interface. Subscribing to the event
      /// does nothing.
      /// </summary>
      event EventHandler<CompilerVersionChangedEventArgs> ICompilerVersionManager6.CompilerVersionChanged { add { } remove { } }
      /// <summary>
      /// Any version comparison fails with NotSupportedException instead of returning an answer.
      /// </summary>
      bool ICompilerVersionManager6.CompilerVersionGreaterEq(int nMajor, int nMinor, int nServicePack, int nPatch) { throw new NotSupportedException(); }
   }

   /// <summary>The device repository (not used by these jobs).</summary>
   [SystemInterface("PELTELOR.ElreVia.DeviceObject.IDeviceRepository")]
   public class TestDeviceRepository : IDeviceRepository4
   {
      /// <summary>
      /// Every repository member throws NotSupportedException, so any device lookup or import fails
      /// at once instead of returning empty data.
      /// </summary>
      IRepositorySourceCollection IDeviceRepository.Sources { get => throw new NotSupportedException(); }
      IDeviceIdentification IDeviceRepository.CreateDeviceIdentification(int nType, string stId, string stVersion) => throw new NotSupportedException();
      IModuleIdentification IDeviceRepository.CreateModuleIdentification(int nType, string stId, string stVersion, string stModuleId) => throw new NotSupportedException();
      IDeviceIdentification IDeviceRepository.ImportDevice(string stFile, IRepositorySource src) => throw new NotSupportedException();
      IDeviceIdentification IDeviceRepository.ImportDevice(Stream stream, IRepositorySource src, string stSourcePath) => throw new NotSupportedException();
      IVendorDescription IDeviceRepository.ImportVendorDescription(string stFile, IRepositorySource src) => throw new NotSupportedException();
      IVendorDescription IDeviceRepository.ImportVendorDescription(Stream stream, IRepositorySource src, string stSourcePath) => throw new NotSupportedException();
      void IDeviceRepository.RemoveDevice(IDeviceIdentification device, IRepositorySource src) => throw new NotSupportedException();
      void IDeviceRepository.RemoveVendorDescription(int nVendorId, IRepositorySource src) => throw new NotSupportedException();
      void IDeviceRepository.AddReference(IDeviceIdentification device, Guid guidObject) => throw new NotSupportedException();
      void IDeviceRepository.RemoveReference(IDeviceIdentification device, Guid guidObject) => throw new NotSupportedException();
      IDeviceDescription IDeviceRepository.GetDevice(IDeviceIdentification device) => throw new NotSupportedException();
      IDeviceDescription IDeviceRepository.GetDevice(IDeviceIdentification device, out IRepositorySource source) => throw new NotSupportedException();
      IVendorDescription IDeviceRepository.GetVendorDescription(int nVendorId) => throw new NotSupportedException();
      IVendorDescription IDeviceRepository.GetVendorDescription(int nVendorId, out IRepositorySource source) => throw new NotSupportedException();
      IDeviceCollection IDeviceRepository.GetAllDevices() => throw new NotSupportedException();
      IDeviceCollection IDeviceRepository.GetAllDevices(IDeviceIdentification contextDeviceId) => throw new NotSupportedException();
      IDeviceCollection IDeviceRepository.GetAllDevices(IRepositorySource source) => throw new NotSupportedException();
      IDeviceCollection IDeviceRepository.GetAllDevices(IDeviceIdentification contextDeviceId, IRepositorySource source) => throw new NotSupportedException();
      IVendorDescription[] IDeviceRepository.GetAllVendorDescriptions() => throw new NotSupportedException();
      IVendorDescription[] IDeviceRepository.GetAllVendorDescriptions(IRepositorySource source) => throw new NotSupportedException();
      XmlReader IDeviceRepository.GetXmlDeviceDescription(IDeviceIdentification device) => throw new NotSupportedException();
      XmlNode IDeviceRepository.GetXmlDeviceNode(IDeviceIdentification device) => throw new NotSupportedException();
      XmlNode IDeviceRepository.GetXmlGlobalNode(IDeviceIdentification device, string stNodeName) => throw new NotSupportedException();
      IDeviceCategory IDeviceRepository.GetDeviceCategory(Guid typeGuid) => throw new NotSupportedException();
      IDeviceCategory IDeviceRepository.GetDeviceCategory(int nDeviceCategory) => throw new NotSupportedException();
      IDeviceFamily IDeviceRepository.GetDeviceFamily(string stFamily) => throw new NotSupportedException();
      IDeviceDescription IDeviceRepository2.LoadDevice(string stFile) => throw new NotSupportedException();
      IDeviceDescription IDeviceRepository2.LoadDevice(Stream stream, string stSourcePath) => throw new NotSupportedException();
      IVendorDescription IDeviceRepository2.LoadVendorDescription(string stFile) => throw new NotSupportedException();
      IVendorDescription IDeviceRepository2.LoadVendorDescription(Stream stream, string stSourcePath) => throw new NotSupportedException();
      /// <summary>
      /// Description events drop their handlers and never fire.
      /// </summary>
      event DescriptionEventHandler IDeviceRepository3.DescriptionInstalled { add { } remove { } }
      event DescriptionEventHandler IDeviceRepository3.DescriptionUpdated { add { } remove { } }
      event DescriptionEventHandler IDeviceRepository3.DescriptionUninstalled { add { } remove { } }
      /// <summary>
      /// The members added by IDeviceRepository4 throw the same way, including the overloads that
      /// save the device cache.
      /// </summary>
      void IDeviceRepository4.SaveDeviceCache() => throw new NotSupportedException();
      void IDeviceRepository4.RemoveDevice(IDeviceIdentification device, IRepositorySource src, bool bSaveDeviceCache) => throw new NotSupportedException();
      IDeviceIdentification IDeviceRepository4.ImportDevice(string stFile, IRepositorySource src, bool bSaveDeviceCache) => throw new NotSupportedException();
      IDeviceIdentification IDeviceRepository4.ImportDevice(Stream stream, IRepositorySource src, string stSourcePath, bool bSaveDeviceCache) => throw new NotSupportedException();
   }

   /// <summary>The security manager (not used by these jobs).</summary>
   [SystemInterface("PELTELOR.ElreVia.Core.Security.ISecurityManager")]
   public class TestSecurityManager : ISecurityManager6
   {
      /// <summary>
      /// Every member of the security manager throws NotSupportedException, so any code path that
      /// signs, verifies, encrypts or checks a certificate fails at its first call.
      /// </summary>
      TlsVersion ISecurityManager.TlsCommunicationSupport { get => throw new NotSupportedException(); }
      ITlsCommunicationValidator ISecurityManager.GetTlsCommunicationValidator(string stNodeName, IDeviceIdentification ident, Guid objectGuid) => throw new NotSupportedException();
      IX509CurrentUser ISecurityManager2.CurrentUser { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
      IX509UIProvider ISecurityManager2.X509UIProvider { get => throw new NotSupportedException(); }
      IX509CertificateProvider ISecurityManager2.X509CertificateProvider { get => throw new NotSupportedException(); }
      /// <summary>
      /// Certificate and signature warning events drop their handlers, so no warning is ever
      /// raised.
      /// </summary>
      event EventHandler<X509CertificateWarningEventArgs> ISecurityManager2.X509CertificateWarning { add { } remove { } }
      event EventHandler<X509InvalidSignatureEventArgs> ISecurityManager2.X509InvalidSignatureWarning { add { } remove { } }
      string ISecurityManager2.SignXml(X509UseCase useCase, X509Certificate2 certWithPrivateKey, string stXmlToSign, string stSource) => throw new NotSupportedException();
      /// <summary>
      /// Throws before its out parameters are assigned, which C# allows, so the caller gets no
      /// signing information.
      /// </summary>
      void ISecurityManager2.VerifySignedXml(X509UseCase useCase, string stSignedXml, string stSource, out string stSigningInformation, out X509Certificate2Collection certs, out DateTime signingTime) => throw new NotSupportedException();
      byte[] ISecurityManager2.SignAndEncryptBytesPkcs7(X509UseCase useCase, X509Certificate2 certForSigning, X509Certificate2 certForEncryption, byte[] bytesToSignAndEncrypt, string stSource) => throw new NotSupportedException();
      byte[] ISecurityManager2.VerifyAndDecryptBytesPkcs7(X509UseCase useCase, byte[] bytesSignedAndEncrypted, string stSource) => throw new NotSupportedException();
      void ISecurityManager2.SignFilePkcs7(X509UseCase useCase, X509Certificate2 certWithPrivateKey, string stFileToSign, out DateTime signingTime) => throw new NotSupportedException();
      void ISecurityManager2.VerifySignedFilePkcs7(X509UseCase useCase, string stFileToVerify, out string stSigningInformation, out X509Certificate2Collection certs, out DateTime signingTime) => throw new NotSupportedException();
      byte[] ISecurityManager2.SignBytesPkcs7(X509UseCase useCase, X509Certificate2 certWithPrivateKey, byte[] bytesToSign, string stSource, out DateTime signingTime) => throw new NotSupportedException();
      void ISecurityManager2.VerifySignedBytesPkcs7(X509UseCase useCase, string stSource, byte[] bytesToVerify, byte[] bytesSignature, out string stSigningInformation, out X509Certificate2Collection certs, out DateTime signingTime) => throw new NotSupportedException();
      void ISecurityManager2.SaveEncryptedFile(Stream streamToEncrypt, IList<X509Certificate2> circleOfTrust, string stNewFile) => throw new NotSupportedException();
      void ISecurityManager2.SaveEncryptedStream(Stream streamToEncrypt, IList<X509Certificate2> x509CircleOfTrust, Stream outputStream) => throw new NotSupportedException();
      Stream ISecurityManager2.LoadEncryptedFile(X509Certificate2 certWithPrivateKey, string stFileToDecrypt, out IList<X509Certificate2> x509CircleOfTrust, out IList<string> missingCertificates) => throw new NotSupportedException();
      Stream ISecurityManager2.LoadEncryptedStream(X509Certificate2 certWithPrivateKey, Stream inputStream, string stStreamName, out IList<X509Certificate2> x509CircleOfTrust, out IList<String> missingCertificates) => throw new NotSupportedException();
      /// <summary>
      /// The CMS and AES members added by ISecurityManager3 throw as well.
      /// </summary>
      byte[] ISecurityManager3.SignBytesCms(X509UseCase useCase, X509Certificate2 certForSigning, byte[] bytesToSign, string stSource) => throw new NotSupportedException();
      byte[] ISecurityManager3.SignAndEncryptBytesCms(X509UseCase useCase, X509Certificate2 certForSigning, X509Certificate2Collection certsForEncryption, byte[] bytesToSignAndEncrypt, string stSource, out byte[] signature) => throw new NotSupportedException();
      byte[] ISecurityManager3.EncryptBytesAES(X509UseCase useCase, byte[] key, byte[] input, string stSource, out byte[] IV, out byte[] HMAC) => throw new NotSupportedException();
      void ISecurityManager3.RaiseX509CertificateWarning(object sender, X509CertificateWarningEventArgs e) => throw new NotSupportedException();
      void ISecurityManager3.RaiseX509InvalidSignatureWarning(object sender, X509InvalidSignatureEventArgs e) => throw new NotSupportedException();
      /// <summary>
      /// The checksum stream members throw without reading or writing either stream.
      /// </summary>
      byte[] ISecurityManager4.LoadChecksumStream(byte[] byHeaderInformation, Stream inputStream, Stream outputStream) => throw new NotSupportedException();
      void ISecurityManager4.SaveChecksumStream(byte[] byHeaderInformation, Stream inputStream, Stream outputStream) => throw new NotSupportedException();
      /// <summary>
      /// The trust event drops its handlers.
      /// </summary>
      event EventHandler<X509CertificateTrustEventArgs> ISecurityManager5.X509CertificateTrusted { add { } remove { } }
      bool ISecurityManager5.IsUntrustedSelfSignedCertificate(X509Certificate2 cert) => throw new NotSupportedException();
      bool ISecurityManager5.TrustCertificate(X509Certificate2 cert) => throw new NotSupportedException();
      /// <summary>
      /// Throws before bIsTrusted is set, so no certificate is ever reported as self-signed or
      /// trusted.
      /// </summary>
      bool ISecurityManager6.IsSelfSignedCertificate(X509Certificate2 cert, out bool bIsTrusted) => throw new NotSupportedException();
   }
}
