using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Security;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.LibManObject;

namespace DeviceRepository.Tests
{
   // The host's system instances that the repository's plug-in environment takes; only the
   // certificate provider and the message service answer, the rest is not used by these jobs.
   [SystemInterface("PELTELOR.ElreVia.Core.Security.ISecurityManager3")]
   public class TestSecurityManager : ISecurityManager3
   {
      byte[] ISecurityManager3.SignBytesCms(X509UseCase useCase, X509Certificate2 certForSigning, byte[] bytesToSign, string stSource) { throw new NotSupportedException(); }
      byte[] ISecurityManager3.SignAndEncryptBytesCms(X509UseCase useCase, X509Certificate2 certForSigning, X509Certificate2Collection certsForEncryption, byte[] bytesToSignAndEncrypt, string stSource, out byte[] signature) { signature = default; throw new NotSupportedException(); }
      byte[] ISecurityManager3.EncryptBytesAES(X509UseCase useCase, byte[] key, byte[] input, string stSource, out byte[] IV, out byte[] HMAC) { IV = default; HMAC = default; throw new NotSupportedException(); }
      void ISecurityManager3.RaiseX509CertificateWarning(object sender, X509CertificateWarningEventArgs e) { throw new NotSupportedException(); }
      void ISecurityManager3.RaiseX509InvalidSignatureWarning(object sender, X509InvalidSignatureEventArgs e) { throw new NotSupportedException(); }
      ITlsCommunicationValidator ISecurityManager.GetTlsCommunicationValidator(string stNodeName, IDeviceIdentification ident, Guid objectGuid) { throw new NotSupportedException(); }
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
      IX509CurrentUser ISecurityManager2.CurrentUser { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
      IX509UIProvider ISecurityManager2.X509UIProvider { get => throw new NotSupportedException(); }
      IX509CertificateProvider ISecurityManager2.X509CertificateProvider { get => new TestCertificateProvider(); }
      event EventHandler<X509CertificateWarningEventArgs> ISecurityManager2.X509CertificateWarning { add { } remove { } }
      event EventHandler<X509InvalidSignatureEventArgs> ISecurityManager2.X509InvalidSignatureWarning { add { } remove { } }
   }
   /// <summary>No use case of X509 certificates is enforced on this machine.</summary>
   public class TestCertificateProvider : IX509CertificateProvider
   {
      void IX509CertificateProvider.Initialize(ISecurityManager securityManager) { throw new NotSupportedException(); }
      IList<X509Certificate2> IX509CertificateProvider.GetX509CircleOfTrust(X509UseCase useCase, object optionalData) { throw new NotSupportedException(); }
      X509Certificate2 IX509CertificateProvider.GetCertForThumbprint(X509UseCase useCase, string stThumbprint) { throw new NotSupportedException(); }
      X509Certificate2 IX509CertificateProvider.GetCertForUserName(X509UseCase useCase, string stUserName) { throw new NotSupportedException(); }
      bool IX509CertificateProvider.IsUseCaseSupported(X509UseCase useCase) { throw new NotSupportedException(); }
      bool IX509CertificateProvider.IsUseCaseEnforced(X509UseCase useCase) => false;
      void IX509CertificateProvider.ValidateCertificates(X509UseCase useCase, X509Certificate2Collection certs, DateTime timeOfUse) { throw new NotSupportedException(); }
      DateTime IX509CertificateProvider.GetUtcTimeStamp(X509UseCase useCase) { throw new NotSupportedException(); }
      System.Security.Cryptography.Oid IX509CertificateProvider.DigestAlgorithm { get => throw new NotSupportedException(); }
      System.Security.Cryptography.Oid IX509CertificateProvider.EncryptionAlgorithm { get => throw new NotSupportedException(); }
   }
   [SystemInterface("PELTELOR.ElreVia.LibManObject.ILibraryLoader13")]
   public class TestLibraryLoader : ILibraryLoader13
   {
      bool ILibraryLoader13.ProposeUnboundPlaceholderResolution(int projectHandle, Guid appObjectGuid, string placeholderName, string proposedResolution) { throw new NotSupportedException(); }
      string[] ILibraryLoader8.GetReferencedLibraries(int nProjectHandle, Guid applicationObjectGuid, string stTitle, string stCompany, bool bRecursive, bool bDoResolution) { throw new NotSupportedException(); }
      string ILibraryLoader8.LoadTemporaryLibrary(IManagedLibrary library, string stPath, out PELTELOR.ElreVia.Core.External.IFileReference fr) { fr = default; throw new NotSupportedException(); }
      void ILibraryLoader8.UnloadTemporaryLibrary(string stTemporaryLibraryId) { throw new NotSupportedException(); }
      string ILibraryLoader9.LoadSystemPlaceholderLibrary(string stPlaceholderName, string stDefaultResolution, int nProjectHandle, Guid applicationObjectGuid, Guid resolverGuid, bool bLinkAll) { throw new NotSupportedException(); }
      event EventHandler<LibrarySetChangedEventArgs> ILibraryLoader10.LibrarySetChanged { add { } remove { } }
      Stream ILibraryLoader11.GetLanguageModelStreamOfCompiledLibrary(int projectHandle) { throw new NotSupportedException(); }
      ILibraryResolutionContext ILibraryLoader11.CreateResolutionContext() { throw new NotSupportedException(); }
      void ILibraryLoader.LoadLibrary(string stDisplayName, int nProjectHandle, Guid applicationObjectGuid, bool bSystemLibrary) { throw new NotSupportedException(); }
      void ILibraryLoader.LoadSystemLibrary(string stDisplayName, int nProjectHandle, Guid applicationObjectGuid) { throw new NotSupportedException(); }
      void ILibraryLoader.UnloadSystemLibrary(string stDisplayName, int nProjectHandle, Guid applicationObjectGuid) { throw new NotSupportedException(); }
      string ILibraryLoader12.ResolvePlaceholderLibrary(int projectHandle, Guid appObjectGuid, string placeholderName, string defaultResolution, bool considerRedirection, Guid resolverGuid, out string resolutionInfo, out bool hasBeenRedirected) { resolutionInfo = default; hasBeenRedirected = default; throw new NotSupportedException(); }
      Guid ILibraryLoader12.DefaultPlaceholderResolverTypeGuid { get => throw new NotSupportedException(); }
      int ILibraryLoader2.GetProjectHandle(string stPath) { throw new NotSupportedException(); }
      bool ILibraryLoader3.ParseDisplayName(string stDisplayName, out string stTitle, out string stVersion, out string stCompany) { stTitle = default; stVersion = default; stCompany = default; throw new NotSupportedException(); }
      string[] ILibraryLoader3.GetReferencedLibraries(int nProjectHandle, Guid applicationObjectGuid, string stTitle, string stCompany) { throw new NotSupportedException(); }
      bool ILibraryLoader3.ReplaceLibrary(int nProjectHandle, Guid applicationObjectGuid, string stDisplayNameExisting, string stDisplayNameNew, bool bPromptUser) { throw new NotSupportedException(); }
      void ILibraryLoader4.LoadSystemLibrary(string stDisplayName, int nProjectHandle, Guid applicationObjectGuid, bool bLinkAll) { throw new NotSupportedException(); }
      event LoadLibrariesEventHandler ILibraryLoader5.BeforeLoadingAllLibraries { add { } remove { } }
      event LoadLibrariesEventHandler ILibraryLoader5.AfterLoadingAllLibraries { add { } remove { } }
      string ILibraryLoader6.LoadPlaceholderLibrary(string stPlaceholderName, string stDefaultResolution, int nProjectHandle, Guid applicationObjectGuid, Guid resolverGuid, bool bSystemLibrary) { throw new NotSupportedException(); }
      string ILibraryLoader6.LoadSystemPlaceholderLibrary(string stPlaceholderName, string stDefaultResolution, int nProjectHandle, Guid applicationObjectGuid, Guid resolverGuid) { throw new NotSupportedException(); }
      void ILibraryLoader6.UnloadSystemPlaceholderLibrary(string stPlaceholderName, int nProjectHandle, Guid applicationObjectGuid, Guid resolverGuid) { throw new NotSupportedException(); }
      void ILibraryLoader7.ResolveAllLibraries(int nProjectHandle, Guid applicationObjectGuid) { throw new NotSupportedException(); }
   }
   [SystemInterface("PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager")]
   public class TestLanguageModelManager : ILanguageModelManager14
   {
      IScanner ILanguageModelManager14.CreateScanner(string stText, bool b1, bool b2, bool b3, bool b4) => new TestScanner(stText);
      IParser ILanguageModelManager14.CreateParser(IScanner scanner) { throw new NotSupportedException(); }
      IExpressionTypifier ILanguageModelManager14.CreateTypifier(Guid guidApplication, int nPosition) { throw new NotSupportedException(); }
      IPreCompileContext ILanguageModelManager14.GetPrecompileContext(Guid guidApplication) { throw new NotSupportedException(); }
      ILiteralConverter ILanguageModelManager14.GetConverterFromIEC() { throw new NotSupportedException(); }
      ILiteralConverter ILanguageModelManager14.GetConverterToIEC(bool b1, bool b2, DisplayMode mode) { throw new NotSupportedException(); }
      byte[] ILanguageModelManager14.ConvertToRaw(object value, IType type, Guid guidApplication, ByteOrder byteOrder) { throw new NotSupportedException(); }
      object ILanguageModelManager14.ConvertRaw(byte[] raw, IType type, Guid guidApplication, ByteOrder byteOrder) { throw new NotSupportedException(); }
      ICompileContext ILanguageModelManager2.GetReferenceContextIfAvailable(Guid guidApplication) { throw new NotSupportedException(); }
   }

   /// <summary>The host's IEC scanner, for identifiers only.</summary>
   public class TestScanner : IScanner, IToken
   {
      private string _stText;
      private int _nLength;
      public TestScanner(string stText) { _stText = stText; }
      TokenType IScanner.GetNext(out IToken token) { token = default; throw new NotSupportedException(); }
      string IScanner.GetIdentifier(IToken token) { throw new NotSupportedException(); }
      string IScanner.GetTokenText(IToken token) { throw new NotSupportedException(); }
      int IToken.SourceLine => throw new NotSupportedException();
      int IToken.SourceOffset => throw new NotSupportedException();
      void IScanner.Initialize(string stText) { _stText = stText; }
      int IScanner.Match(TokenType type, bool bConsume, out IToken token)
      {
         _nLength = type == TokenType.Ident ? System.Text.RegularExpressions.Regex.Match(_stText, "^[A-Za-z_][A-Za-z0-9_]*").Length : 0;
         token = _nLength > 0 ? this : null;
         return _nLength;
      }
      void IScanner.GetDuration(IToken token, out uint nMilliseconds, out bool bOverflow) { nMilliseconds = default; bOverflow = default; throw new NotSupportedException(); }
      void IScanner.GetReal(IToken token, out double value, out Operator typeOperator, out bool bOutOfRange) => throw new NotSupportedException();
      bool IScanner.AllowMultipleUnderlines { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
      Operator IScanner.GetOperator(IToken token) => throw new NotSupportedException();
      string IScanner.GetOperatorText(Operator op) => throw new NotSupportedException();
      void IScanner.GetConversion(IToken token, out Operator from, out Operator to) => throw new NotSupportedException();
      void IScanner.SetPosition(IToken token) => throw new NotSupportedException();
      string IScanner.GetSingleByteString(IToken token) => throw new NotSupportedException();
      string IScanner.GetPragma(IToken token) => throw new NotSupportedException();
      IToken IScanner.CurrentToken => throw new NotSupportedException();
      bool IScanner.IncludeWhitespaces { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
      void IScanner.GetInteger(IToken token, out ulong ulValue, out bool bHasBrackets, out Operator typePrefix, out bool bHasSign) => throw new NotSupportedException();
      void IScanner.GetLDuration(IToken token, out ulong ulNanoseconds, out bool bOverflow) => throw new NotSupportedException();
      TokenType IToken.Type => TokenType.Ident;
      int IToken.Length => _nLength;
   }
   [SystemInterface("PELTELOR.ElreVia.Core.TargetSettings.ITargetSettingsProvider")]
   public class TestTargetSettingsProvider : ITargetSettingsProvider
   {
      IRegisteredTargetSetting ITargetSettingsProvider.GetSetting(string path) { throw new NotSupportedException(); }
      IRegisteredTargetSetting ITargetSettingsProvider.GetSetting(string path, object ovrDefaultValue) { throw new NotSupportedException(); }
   }
   [SystemInterface("PELTELOR.ElreVia.Core.IMessageServiceWithKeys")]
   public class TestMessageService : IMessageServiceWithKeys
   {
      void IMessageServiceWithKeys.Error(string stMessage, string stMessageKey, params object[] messageArguments) => throw new InvalidOperationException(stMessage);
      void IMessageServiceWithKeys.Warning(string stMessage, string stMessageKey, params object[] messageArguments) { }
      void IMessageServiceWithKeys.Information(string stMessage, string stMessageKey, params object[] messageArguments) { throw new NotSupportedException(); }
      PromptResult IMessageServiceWithKeys.Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stMessageKey, params object[] messageArguments) { throw new NotSupportedException(); }
      PromptResult IMessageServiceWithKeys.Prompt(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection, string stMessageKey, params object[] messageArguments) { selection = default; throw new NotSupportedException(); }
      PromptResult IMessageServiceWithKeys.Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey, string stMessageKey, params object[] messageArguments) { throw new NotSupportedException(); }
      void IMessageServiceWithKeys.ResetStoredResult(string stStoredResultKey) { throw new NotSupportedException(); }
   }
}
