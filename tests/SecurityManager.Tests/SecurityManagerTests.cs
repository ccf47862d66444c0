/*
 * Tests for the system security manager, fetched through the component manager, and for the
 * password policy validator. They cover checksum streams saved and loaded again, certificate
 * validation per use case, PKCS#7 signing and verification of bytes, and recognition of
 * self-signed certificates. Certificates come from embedded base64 data. Validity checks pass a
 * time derived from a certificate's NotBefore or NotAfter, so results do not depend on the clock.
 * The static constructor sets the plug-in folders before any test runs, and SecurityMgr fetches
 * the system instance on every access.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using ELREVIA.Security.SecurityManager;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Security;
using Xunit;

namespace SecurityManager.Tests
{
   public class SecurityManagerTests
   {
      /// <summary>
      /// Type guid from which the component manager creates the password policy validator.
      /// </summary>
      private static readonly Guid PasswordPolicyValidatorTypeGuid = new Guid("{1CF15F46-F4EF-42CE-AF93-E550D845199D}");

      // Two self-signed certificates made for the tests (public parts only): a code-signing certificate
      // (key usage: digital signature) valid for ten years, and a TLS server certificate (key usage: key
      // encipherment) valid for 30 days from the same day.
      private static readonly X509Certificate2 CodeSigningCert = new X509Certificate2(Convert.FromBase64String(
         "MIICEDCCAXmgAwIBAgIUKk5XLA3MzX/fO3B0hsW7gaYYS0QwDQYJKoZIhvcNAQELBQAwGzEZMBcGA1UEAwwQVGVzdCBDb2RlIFNpZ25lcjAeFw0yNjEyMTQwNTU4MDdaFw0zNjEyMTEwNTU4MDdaMBsxGTAXBgNVBAMMEFRlc3QgQ29kZSBTaWduZXIwgZ8wDQYJKoZIhvcNAQEBBQADgY0AMIGJAoGBAOs5NfJ352H9Fpa63Z/ad4cJtYXZbrh1RlTGyJOzoe/1k6zj2mussJbcPfYKZyCkyIKYQi8JoXnEbvU7OlO4R10eOLR8fXZJtaYkjh8yFf+QfsMh6o8hzU40Voq2tLyxUuSgDuFv3cUmBbHyZBt4ICgev0IvZQ8so82aB6MQJjRzAgMBAAGjUTBPMAkGA1UdEwQCMAAwDgYDVR0PAQH/BAQDAgeAMBMGA1UdJQQMMAoGCCsGAQUFBwMDMB0GA1UdDgQWBBRfOwVVPMe/qcXaJXXq1jFHQ8TuRDANBgkqhkiG9w0BAQsFAAOBgQBipMV7Wp9ZvnJm4XGIYhTjoQth50sGG+eRv2sEvzGXbhYvROJMbHD2gArOqMUthW6HOXWPMn/xX080HKMHrp5qUcDxYdv1e1mJF8LNjLtJmj/4iE5Mv8UqwmzQS9WC6Vc6wM91FSUi3NyVHdzf+PFeUBXwccqJ0nVP8SAb0zT0LA=="));
      private static readonly X509Certificate2 ServerCert = new X509Certificate2(Convert.FromBase64String(
         "MIICDjCCAXegAwIBAgIUR2GzTmik9qiXSXh0uLfVUEzsEb8wDQYJKoZIhvcNAQELBQAwGjEYMBYGA1UEAwwPVGVzdCBFbmNyeXB0aW9uMB4XDTI2MTIxNDA1NTgyMloXDTI3MDExMzA1NTgyMlowGjEYMBYGA1UEAwwPVGVzdCBFbmNyeXB0aW9uMIGfMA0GCSqGSIb3DQEBAQUAA4GNADCBiQKBgQCvrjUoJKQn7rBHARBL9651q3vT9wDXhqfTFFpcUcwj8etvMfl9aIU6qdhn6F9V4JixR4epiueYgmYMa7sJujDQTcnTT1JDmzVbiF/Tsl2INqKL6KSB2/5kxgVD54y+Ahvrc0OU+HlPUL6mofPiOtVgT8uRgseDLz3BtM+Wd2UQvwIDAQABo1EwTzAJBgNVHRMEAjAAMA4GA1UdDwEB/wQEAwIFIDATBgNVHSUEDDAKBggrBgEFBQcDATAdBgNVHQ4EFgQUf5XwVI4tjnzb6DergRw7zNW05L0wDQYJKoZIhvcNAQELBQADgYEAd/a2pI44GOtp68AdAsquIk7qxvKCxtCL7ROkz24B45I8EvuOvwda9tx+wQPcykj6UpwLfL8Jhpufq2YuvLJgaF3bLMUB30rAgiRPuQ5Bq+oB7PpfsjrWhJL9ygeBYZJyE4DkjerJu/NwS3kSYe4l4S126IWQZswG8oGW+OQlk7w="));

      // The code-signing certificate with its private key (password "test").
      private static readonly X509Certificate2 CodeSigningCertWithKey = new X509Certificate2(Convert.FromBase64String(
         "MIIGCQIBAzCCBc8GCSqGSIb3DQEHAaCCBcAEggW8MIIFuDCCArcGCSqGSIb3DQEHBqCCAqgwggKkAgEAMIICnQYJKoZIhvcNAQcBMBwGCiqGSIb3DQEMAQMwDgQIhcOeFNPfpusCAggAgIICcPw1SZGvz39JKBCF+s993XMKB3RiuBhejbKQk0DDtPQznYlsXFN0bcT9D5OF7jFCXa0QUScPqUd+e7l0pX7fLoD4PBVLKm+090u2Y2y45b7XRp+KMk83EWeM2MOTF+IdemeMosqPZZix/5h34UU+aKpvmH7amOICmz3PLAHLd2bcyBdZbgTaDQQo4dlCE12+PLV5dXSITSqCDd4CPTI27Rl8SYXb5BvAnvKMjMnrVEVo3PJd/I48qqtEHu7tp+D2zGwwWokS4ud6KXMQcmXcc/Lo1SREqizurwamiAv1jEgvHYkAnYUWFJaYFgGWhOe7HEMI43YosZ7Ugpro0MIrKCr8S1cUopBq+0DOH9qSx3Hk4rvU9Ifsq36OYcxvl4OWXnCBfXC/V/+5/Qz77k0k52ecarq8ZqebANG9hQpS+EDQMvyqLmcX0D0dnfERDBzM6or1HAAtO2kgygSKoeu9jWwmWpYK7hcaVSHqRYDEBVDiIjMLLhpTZ/Ut9i+cDHJjDOevmpHg6tFyqzu4IMGXZqBaABCGAAWd0gyZw9hRoz9r0BFpDaWcqN2Chb2DJoD2YmH8ACrPZ+1gjKiZYfvR9Sc9sUvPvHgQKqXctgy8DsRwEl+Uh/x39zyIl6lbPRJ6wvAUFeLsDbQOW7hSlj+l8zeNSyCt6/kJF8xNKoU7IAoIRIeyYs+UKbKqhshd2aOq32kkjrlOg1nyUXI3Ie80guL+hW2QvyuXp1/JtVSc597tk/wqm25GjMbdE7fi4zMljW2iu57YdudBaoSWj47UZWWS2T9ktdXWI58PtslyW0NOdNIbC6sGCtQFHacfypKJQTCCAvkGCSqGSIb3DQEHAaCCAuoEggLmMIIC4jCCAt4GCyqGSIb3DQEMCgECoIICpjCCAqIwHAYKKoZIhvcNAQwBAzAOBAiJpwJfgUcAdAICCAAEggKAFIbEN9FqOipVH3fsFnUcm/WgLzgj82t5aFAk/myFNn63WEZ4HtTDMZ5DNtJWBuj7iHxHm06mI7piP5qdwf2BKP6fGZ6B7GeV1aRgqFUTpG60UgtGjFmgfdliDw8YrTQ+uNx6f3xQ9VW9XduWqC2srgg0+P8dVENbdtyn6e+sydzRSQlRs3NvDUoNDttbjakOKaFRidIpaQ6e5yFDADdLRTlTvN+CezU8pvjkJFYjAm7q/gZiwMSRd/F2PzFh/xAWSTc2q3/N2C5vsE1vDGJvvMw80rAZ2BQH7JwAm58FvizqCvoOYjdyDx2c8KGWirzyzEHiYsG9yQ1rsDO8SnvnMyI8hIKwRxNyvZs1KgMmp+oJ1byv3ttpVt/xwWPncN5B14hKiecUVTIsAKgUnJeFNIH8rbFY+wpbDRS2LbnER7iiKNg4+N4d4ZKM26aX/tBYhl1nLCpSFQCvrHUnsgBpZzkyRiI3bXcrBmEw+WPbKb8343HN3sjWzISZ3mb36ilz38DG5ielXuIJkvKBPrygc19PnksUeT4/REAhPnah9Q6UBhRm5kEGGeH0nVxuQ/SLjoA6n54obuto1Nq8GTr35YPWZCdglb0SF1wZ/tWzEJccDo+Fu7IrONALBoXAvtNO+P/cPETL9vZccXhugPMnpOfbgkUHnMUgXOypooUY2kjDatuntMNEkjE9eZQTMznBNduYNHhTNPGMe8IwpPpl/sjyObk1eQ6W+ZxuCRmtLLTkvk5WYW2CtGWDYj8M6jfWOOYzEvFMDRGV46lfuW2i8BYj1beqLFy0rSaA0x3RdSQpbd3/16nw9yTriiN3ptpAYQZg8GXOsx5eGZPAyCkr3DElMCMGCSqGSIb3DQEJFTEWBBRrnYCWARysPQrqXTdv68v2VDf1ozAxMCEwCQYFKw4DAhoFAAQU3d9ppgsTJLKmKkXXuDe184pepNIECI/4H3zZVA9vAgIIAA=="), "test");

      /// <summary>The plug-ins (this part, the parts it references) sit beside the tests; the security
      /// manager's assembly is loaded, as the workspace editor's tests may have loaded the folder before.</summary>
      static SecurityManagerTests()
      {
         // Plug-ins are searched for beside the test assembly.
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(SecurityManagerTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
         // ToString only forces the type, and with it its assembly, to load; the result is
         // discarded.
         typeof(PELTELOR.ElreVia.SecurityManager.PasswordPolicyValidator).ToString();
      }

      /// <summary>
      /// Casts the system instance to ISecurityManager6; an instance without that interface throws
      /// InvalidCastException here.
      /// </summary>
      private static ISecurityManager6 SecurityMgr
      {
         get { return (ISecurityManager6)ComponentManager.Singleton.GetSystemInstance<ISecurityManager>(); }
      }

      [Fact]
      public void ChecksumStreamSavedByTheSystemSecurityManagerLoadsBack()
      {
         ISecurityManager6 securityManager = SecurityMgr;
         // The system instance has to be the plug-in's concrete security manager.
         Assert.Equal("PELTELOR.ElreVia.SecurityManager.SecurityManager", securityManager.GetType().FullName);
         // The header is written first and has to be passed again on load.
         byte[] header = Encoding.ASCII.GetBytes("CET1");
         byte[] content = Encoding.UTF8.GetBytes(string.Join("\n", Enumerable.Range(0, 200).Select(i => "line " + i)));

         var saved = new MemoryStream();
         securityManager.SaveChecksumStream(header, new MemoryStream(content), saved);
         byte[] file = saved.ToArray();
         Assert.Equal(header, file.Take(header.Length).ToArray());
         Assert.DoesNotContain("line 100", Encoding.UTF8.GetString(file));

         var loaded = new MemoryStream();
         // Loading with the same header writes the original content back and returns the checksum,
         // which has to equal the SHA-256 hash of that content.
         byte[] checksum = securityManager.LoadChecksumStream(header, new MemoryStream(file), loaded);

         Assert.Equal(content, loaded.ToArray());
         using (var sha = SHA256.Create())
            Assert.Equal(sha.ComputeHash(content), checksum);
      }

      [Fact]
      public void DefaultCertificateProviderChecksTheValidityPeriodOfEachCertificate()
      {
         IX509CertificateProvider provider = SecurityMgr.X509CertificateProvider;
         var certs = new X509Certificate2Collection(CodeSigningCert);

         // One day after NotBefore lies inside the validity period and passes. One day after
         // NotAfter lies outside it and fails as CertificateExpired, with the use case attached to
         // the exception.
         provider.ValidateCertificates(X509UseCase.COMPILED_LIBRARY_VERIFICATION, certs, CodeSigningCert.NotBefore.AddDays(1));
         var ex = Assert.Throws<X509UsageVerificationException>(() =>
            provider.ValidateCertificates(X509UseCase.COMPILED_LIBRARY_VERIFICATION, certs, CodeSigningCert.NotAfter.AddDays(1)));
         Assert.Equal(EVerificationFailureReason.CertificateExpired, ex.FailureReason);
         Assert.Equal(X509UseCase.COMPILED_LIBRARY_VERIFICATION, ex.UseCase);

         // A use case without rules checks nothing.
         provider.ValidateCertificates(X509UseCase.SignProjectFile, certs, CodeSigningCert.NotAfter.AddDays(1));
      }

      [Fact]
      public void SigningCompiledLibrariesNeedsCodeSigningUsageAndThePrivateKey()
      {
         IX509CertificateProvider provider = SecurityMgr.X509CertificateProvider;
         // The two certificates start on the same day, so one day after NotBefore lies inside both
         // periods and expiry plays no part.
         DateTime now = CodeSigningCert.NotBefore.AddDays(1);

         // The server certificate, which has no private key either, fails on its usage. So usage
         // is judged before the key, and the code-signing certificate passes usage and then fails
         // for lacking a key.
         var ex = Assert.Throws<X509UsageVerificationException>(() =>
            provider.ValidateCertificates(X509UseCase.COMPILED_LIBRARY_SIGN, new X509Certificate2Collection(ServerCert), now));
         Assert.Equal(EVerificationFailureReason.CertificateCantUsedForCodeSigning, ex.FailureReason);

         ex = Assert.Throws<X509UsageVerificationException>(() =>
            provider.ValidateCertificates(X509UseCase.COMPILED_LIBRARY_SIGN, new X509Certificate2Collection(CodeSigningCert), now));
         Assert.Equal(EVerificationFailureReason.CertificateContainsNoPrivateKey, ex.FailureReason);

         // Verifying needs no private key.
         provider.ValidateCertificates(X509UseCase.AUTHENTICODE_VERIFICATION, new X509Certificate2Collection(CodeSigningCert), now);
      }

      [Fact]
      public void SignatureCheckTakesThePeriodOfTheCertificateThatSigns()
      {
         IX509CertificateProvider provider = SecurityMgr.X509CertificateProvider;
         // The server certificate comes first and the code-signing certificate second.
         var certs = new X509Certificate2Collection(new[] { ServerCert, CodeSigningCert });

         // The server certificate, first in the list, has expired; the signing one is still valid.
         provider.ValidateCertificates(X509UseCase.PROJECT_DECRYPTION, certs, ServerCert.NotAfter.AddDays(1));

         // Once the signing certificate has also expired, the failure is reported as
         // SignatureNotInValidityPeriod rather than CertificateExpired.
         var ex = Assert.Throws<X509UsageVerificationException>(() =>
            provider.ValidateCertificates(X509UseCase.PROJECT_DECRYPTION, certs, CodeSigningCert.NotAfter.AddDays(1)));
         Assert.Equal(EVerificationFailureReason.SignatureNotInValidityPeriod, ex.FailureReason);
      }

      [Fact]
      public void BytesSignedByTheSecurityManagerVerifyUntilTheyChange()
      {
         ISecurityManager6 securityManager = SecurityMgr;
         byte[] bytes = Encoding.UTF8.GetBytes("PROGRAM PLC_PRG\nVAR\n  nCount : INT;\nEND_VAR");
         DateTime signingTime;
         // Signing needs the certificate with its private key; signingTime receives the time
         // recorded in the signature.
         byte[] signature = securityManager.SignBytesPkcs7(X509UseCase.SignProjectFile, CodeSigningCertWithKey, bytes, "PLC_PRG", out signingTime);
         Assert.NotNull(signature);
         // The last argument marks the content as detached: the signature does not hold the bytes,
         // so the CMS is built from the original bytes and then decoded from the signature.
         var signedCms = new System.Security.Cryptography.Pkcs.SignedCms(new System.Security.Cryptography.Pkcs.ContentInfo(bytes), true);
         signedCms.Decode(signature);
         Assert.Equal("2.16.840.1.101.3.4.2.1", signedCms.SignerInfos[0].DigestAlgorithm.Value); // SHA-256

         string stInfo;
         X509Certificate2Collection certs;
         DateTime timestamp;
         // Verification returns the signer's certificate, matched here by thumbprint with the
         // public-only copy, together with the stored signing time.
         securityManager.VerifySignedBytesPkcs7(X509UseCase.VerifyBytesSilent, "PLC_PRG", bytes, signature, out stInfo, out certs, out timestamp);
         Assert.Equal(CodeSigningCert.Thumbprint, certs[0].Thumbprint);
         // The signing time is stored to the second.
         Assert.Equal(signingTime.AddTicks(-(signingTime.Ticks % TimeSpan.TicksPerSecond)), timestamp);

         // Changed bytes: the warning is raised, and with ThrowException the caller gets the exception.
         X509InvalidSignatureEventArgs warning = null;
         // Records the event arguments and sets ThrowException, so verification throws instead of
         // only raising the warning.
         EventHandler<X509InvalidSignatureEventArgs> handler = (sender, e) => { warning = e; e.ThrowException = true; };
         securityManager.X509InvalidSignatureWarning += handler;
         try
         {
            // Flipping the lowest bit of the first byte is enough to break the signature.
            bytes[0] ^= 1;
            Assert.Throws<X509UsageException>(() => securityManager.VerifySignedBytesPkcs7(X509UseCase.VerifyBytesSilent, "PLC_PRG", bytes, signature, out stInfo, out certs, out timestamp));
            Assert.Equal("PLC_PRG", warning.FileName);
         }
         finally
         {
            // The security manager is a shared system instance, so the handler is removed even
            // when an assert fails.
            securityManager.X509InvalidSignatureWarning -= handler;
         }
      }

      [Fact]
      public void SelfSignedCertificateIsUntrustedUntilTheUserTrustsIt()
      {
         // The out value reports whether the user already trusts the certificate; a null
         // certificate is reported as not self-signed instead of throwing.
         bool bIsTrusted;
         Assert.True(SecurityMgr.IsSelfSignedCertificate(CodeSigningCert, out bIsTrusted));
         Assert.False(bIsTrusted);
         Assert.True(SecurityMgr.IsUntrustedSelfSignedCertificate(CodeSigningCert));
         Assert.False(SecurityMgr.IsSelfSignedCertificate(null, out bIsTrusted));
      }

      [Fact]
      public void PasswordValidatorScoresEachRuleOneStep()
      {
         var validator = ComponentManager.Singleton.CreateInstance<IPasswordPolicyValidator>(PasswordPolicyValidatorTypeGuid);
         PasswordScore score;

         // An empty password is valid and scores Blank.
         Assert.True(validator.IsValid("", out score));
         Assert.Equal(PasswordScore.Blank, score);
         // Short passwords earn one step at most.
         validator.IsValid("Ab1!", out score);
         Assert.Equal(PasswordScore.VeryWeak, score);
         // Eight lowercase letters have the length but only one character class, and still score
         // VeryWeak.
         validator.IsValid("abcdefgh", out score);
         Assert.Equal(PasswordScore.VeryWeak, score);
         // Nine characters with upper case, lower case, a digit and a symbol reach Good; twelve
         // characters with the same classes reach VeryGood.
         validator.IsValid("Abcdefg1!", out score);
         Assert.Equal(PasswordScore.Good, score);
         validator.IsValid("Abcdefgh12!x", out score);
         Assert.Equal(PasswordScore.VeryGood, score);
      }
   }
}
