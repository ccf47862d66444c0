using System;
using System.Net.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Device;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Security;
using System.Linq;
using PELTELOR.ElreVia.Utilities;
using _3S.ElreVia.SecurityManager;

namespace PELTELOR.ElreVia.SecurityManager
{
  /// <summary>
  /// Implementation of ITlsCommunicationValidator.
  /// This default implementation supports
  /// - TlsCommunication on/off
  /// - native certificate check without additional validation
  /// It's responsible for checking if things are supported and authenticated.
  /// </summary>
  public class DefaultTlsCommunicationValidator : ITlsCommunicationValidator3
  {
    /// <summary>
    /// as only the TLSCommunicationValidator is public, and we need to provide access to
    /// RegisterTRustinterceptor to the SecurityCommunicationValidator, we need depedency injection.
    /// The ideal place for this would be the component attribute, but that fails to find the existing attribute and causes an exception.
    /// So, instead, we'll statically initialize 
    /// </summary>
    internal readonly static DefaultTlsCommunicationValidator Singleton;
    /// <summary>
    /// This list is static, so every validator instance shares the same interceptors. It starts
    /// with the default interceptor.
    /// </summary>
    private static readonly List<ITlsCommunicationTrustInterceptor> _trustInterceptors;

    /// <summary>
    /// No harm in not exatly having an instance singleton - we'll just be passing around more than on Trutintyerceptor.
    /// However, the plan is to change the mechanism used to drop the extra singleton attribute.
    /// </summary>
    static DefaultTlsCommunicationValidator()
    {
      // The instance is created before the list exists, which is fine because the constructor does
      // not touch the static list. The list must exist before the next call, because
      // RegisterTrustInterceptor adds to it.
      Singleton = new DefaultTlsCommunicationValidator();
      _trustInterceptors = new List<ITlsCommunicationTrustInterceptor>();
      Singleton.RegisterTrustInterceptor(new DefaultTlsCommunicationTrustInterceptor());
    }

    /// <summary>
    /// Both lists hold certificate thumbprints for this instance only. ClearSuppressedConfirmations
    /// empties them.
    /// </summary>
    private readonly IList<string> _expiredCertsAlreadyWarned = new LList<string>();
    private readonly IList<string> _certsAcceptedTemporarily = new LList<string>();

    public ValidationSupport CheckValidationSupport(string stNodeName, IDeviceIdentification ident, Guid objectGuid)
    {
      // Always None, whatever node or device is passed.
      return ValidationSupport.None;
    }

    public bool IsTlsCommunicationEnforced(string stNodeName, IDeviceIdentification ident, Guid objectGuid)
    {
      // False when there is no current user or the user is not an X509User.
      return SecurityManager.Singleton.CurrentUser is X509User x509User && x509User.IsCommEncryptionEnforced;
    }

    public bool ValidateServerCert(string stNodeName, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors )
    {
      // A null certificate also fails this test, so it is rejected without a prompt.
      if (!(certificate is X509Certificate2))
        return false;

      var cert2 = certificate as X509Certificate2;
      // The store lookup is done only when the provider implements IX509CertificateProvider2. certStoreName is
      // only used later, in the chain-error path.
      X509Certificate2 certFromControllerStore = null;
      string certStoreName = null;
      if (SecurityManager.Singleton.X509CertificateProvider is IX509CertificateProvider2 tlsCertProvider)
        certFromControllerStore = tlsCertProvider.GetCertForThumbprint(X509UseCase.TLsComminicationValidation, cert2.Thumbprint, out certStoreName);

      if (sslPolicyErrors == SslPolicyErrors.None)
      {
        // no errors on certificate itself. So let's check if the cert is not expired or used for the wrong purpose
        var x509CertProvider = SecurityManager.Singleton.X509CertificateProvider as IX509CertificateProvider2;
        if (x509CertProvider != null)
        {
          if (!x509CertProvider.VerifyCertificate(X509UseCase.TLsComminicationValidation, cert2, DateTime.Now,
                out var notValidYet, out var notValidForTheseKeyUsages))
          {
            if (notValidYet)
            {
              // if we already warned about this cert, just accept it
              if (!_expiredCertsAlreadyWarned.Contains(cert2.Thumbprint))
              {
                var strPrompt = String.Format(Resources.Prompt_TlsComm_PlcCertExpired, stNodeName, Resources.Generic_Thumbprint + " [" + cert2.Thumbprint + "]" + Environment.NewLine + Environment.NewLine + cert2.SubjectName.Name);
                // The default answer is No. Declining throws rather than returning false, so the
                // caller gets the message. The thumbprint is stored only after Yes, so this prompt
                // appears once per certificate until the suppressions are cleared.
                if (PromptResult.No == APEnvironment.MessageService.Prompt(strPrompt, PromptChoice.YesNo, PromptResult.No, "Prompt_ExpiredServerCert"))
                  throw new TlsCommunicationException(Resources.Error_TlsComm_PlcCertExpired);

                _expiredCertsAlreadyWarned.Add(cert2.Thumbprint);
              }
              return true;
            }
            else if (notValidForTheseKeyUsages)
            {
              throw new TlsCommunicationException(Resources.Error_TlsComm_CertWrongKeyUsage + Environment.NewLine + Environment.NewLine + Resources.Generic_Thumbprint + " [" + cert2.Thumbprint + "]" + Environment.NewLine + Environment.NewLine + cert2.SubjectName.Name);
            }
            // Any other verification failure rejects the certificate without a prompt.
            return false;
          }
        }
        else
          return true; // no x509cert provider -> we don't understand what's a certificate is, thus we don't pose any restrictions on it.

        return true;
      }

      // Passing this block does not accept the certificate. If there are no chain errors as well,
      // the method still ends at the final return false.
      if ((sslPolicyErrors & SslPolicyErrors.RemoteCertificateNameMismatch) == SslPolicyErrors.RemoteCertificateNameMismatch)
      {
        // Oops: node names (only the node names) do not match: the controller is untrusted!
        var name = cert2.GetNameInfo(X509NameType.SimpleName, false);
        
        var prompt = string.Format(Resources.Error_TlsComm_CertWrongPlcName, stNodeName, name);
        string tip =  Environment.NewLine+Environment.NewLine + Resources.Tip_DeactivateEncryptedCommunication;
        string cert = cert2.SubjectName.Name;

        // A mismatch is tolerated only when the node name contains "@" and equals the
        // certificate's simple name exactly. For example, node "a@b" and simple name "a@b" pass;
        // node "a@b" and name "a" throw.
        if (!stNodeName.Contains("@") || name != stNodeName)
          throw new TlsCommunicationException(prompt+ Environment.NewLine + Environment.NewLine + cert + tip);
        // In case of DirectMode (COM) accept (this is done for backwards compatibility reasons)
      }

      if ((sslPolicyErrors & SslPolicyErrors.RemoteCertificateChainErrors) == SslPolicyErrors.RemoteCertificateChainErrors)
      {
        //Do we have the UI service to show to user
        if (SecurityManager.Singleton.X509UIProvider is IX509UIService x509ui)
        {
          // Only the default provider gets the store and interceptor checks. Any other provider
          // goes to the plain prompt in the else branch.
          if (SecurityManager.Singleton.X509CertificateProvider is DefaultX509CertificateProvider defaultProvider)
          {
            // let's check if this is a validation issue
            if (!((IX509CertificateProvider2)SecurityManager.Singleton.X509CertificateProvider).VerifyCertificate(X509UseCase.TLsComminicationValidation, cert2,
                  DateTime.Now, out var notValidYet, out var notValidForTheseKeyUsages))
            {
              string cert = Resources.Generic_Thumbprint + " [" + cert2.Thumbprint + "]" + Environment.NewLine + Environment.NewLine + cert2.SubjectName.Name;

              // If the certificate is in the store, no prompt is shown here.
              // CheckCertificateAgainstStore asks about expiry itself.
              if (notValidYet && certFromControllerStore == null)
              {
                var strPrompt = String.Format(Resources.Prompt_TlsComm_PlcCertExpired, stNodeName, Resources.Generic_Thumbprint + " [" + cert2.Thumbprint + "]" + Environment.NewLine + Environment.NewLine + cert2.SubjectName.Name);
                if (PromptResult.No == APEnvironment.MessageService.Prompt(strPrompt, PromptChoice.YesNo, PromptResult.No, "Prompt_ExpiredServerCert"))
                  throw new TlsCommunicationException(Resources.Error_TlsComm_PlcCertExpired+ Environment.NewLine + Environment.NewLine + cert);
                //Put up a warning, but accept the cert and save it
                _expiredCertsAlreadyWarned.Add(cert2.Thumbprint);
              }
              else if (notValidForTheseKeyUsages)
              {
                throw new TlsCommunicationException(Resources.Error_TlsComm_CertWrongKeyUsage + Environment.NewLine + Environment.NewLine + cert);
              }
            }

            // This runs after the key-usage check above. A temporarily accepted certificate with
            // wrong key usage therefore still throws.
            if (_certsAcceptedTemporarily.Contains(cert2.Thumbprint))
              return true;

            //Check if cert is in Contrller store: then it should work.
            if (CheckCertificateAgainstStore(certFromControllerStore, stNodeName, certStoreName, X509UseCase.TLsComminicationValidation))
              return true;

            //Certificates in the store which failed the "controller equality" check are OK if they appear in a chain
            if (CheckCertificatesChainAgainstStore(stNodeName, cert2, chain))
              return true;
            
            //Ok - by now we've checked everything we know if - nevertheless, the Intrceptor might trust it!
            if (InterceptorTrustsCertificate(cert2, chain, stNodeName, out var trustTemporarily))
            {
              // A temporary choice lasts until ClearSuppressedConfirmations. A permanent choice
              // installs the certificate and drops any temporary entry.
              if (trustTemporarily)
                _certsAcceptedTemporarily.Add(cert2.Thumbprint);
              else
              {
                DefaultX509CertificateProvider.AddCertToStore(cert2, X509UseCase.TLsComminicationValidation);
                _certsAcceptedTemporarily.Remove(cert2.Thumbprint);
              }
              return true;
            }
          }
          else
          {
            // This gets triggered if we have another provider registered - should mean that the developer wants to build his own behaviour
            var strPrompt = string.Format(Resources.Prompt_UntrustedServerCert, stNodeName);
            if (APEnvironment.MessageService.Prompt(strPrompt, PromptChoice.YesNo, PromptResult.No, "Prompt_UntrustedServerCert") == PromptResult.Yes)
            {
              // Showing the details does not decide the outcome. Only the store lookup below does.
              x509ui.DisplayCertificateDetails(cert2, APEnvironment.FrameForm.Handle);
            }

            if (SecurityManager.Singleton.X509CertificateProvider is IX509CertificateProvider2 provider2)
              certFromControllerStore = provider2.GetCertForThumbprint(X509UseCase.TLsComminicationValidation, cert2.Thumbprint, out var _);
            else
              certFromControllerStore = SecurityManager.Singleton.X509CertificateProvider.GetCertForThumbprint(X509UseCase.TLsComminicationValidation, cert2.Thumbprint);

            // The result is that of X509Certificate2.Verify on the stored copy.
            if (certFromControllerStore != null)
              return certFromControllerStore.Verify();

          }
        }
      }

      // This is reached for any other policy error, when no UI service is available, or when every
      // interceptor declines.
      return false;
    }

    public X509Certificate SelectCertForClientAuthentication(string stNodeName, X509CertificateCollection localCertificates, X509Certificate remoteCertificate, string[] acceptableIssuers)
    {
      X509Certificate certForAuthentication = null;
      // Returns null, so no client certificate is offered, when there is no current user or the
      // thumbprint is empty.
      if (SecurityManager.Singleton.CurrentUser != null && !string.IsNullOrEmpty(SecurityManager.Singleton.CurrentUser.UserAuthenticationThumbprint))
        certForAuthentication = SecurityManager.Singleton.X509CertificateProvider.GetCertForThumbprint(X509UseCase.ClientAuthentication, SecurityManager.Singleton.CurrentUser.UserAuthenticationThumbprint);
      return certForAuthentication;
    }

    public void CheckTlsStream(string stNodeName, SslStream sslStream)
    {
      // A stream that is encrypted and authenticated is still rejected when TLS support is set to
      // None.
      if (!sslStream.IsEncrypted || !sslStream.IsAuthenticated || SecurityManager.Singleton.TlsCommunicationSupport == TlsVersion.None)
        throw new TlsCommunicationException(Resources.Error_InvalidSslStream);
    }

    public void RegisterTrustInterceptor(ITlsCommunicationTrustInterceptor interceptor)
    {
      // Null or untrusted interceptors are dropped without notice. The back-reference is set
      // before the interceptor becomes visible in the list.
      if (interceptor != null && SecurityManager.IsTrustworthyType(interceptor.GetType()))
      {
        interceptor.CommunicationValidator = this;
        _trustInterceptors.Add(interceptor);
      }
    }

    public void UnregisterTrustInterceptor(ITlsCommunicationTrustInterceptor interceptor)
    {
      // Removing an interceptor that was never registered does nothing.
      _trustInterceptors.Remove(interceptor);
    }

    private bool InterceptorTrustsCertificate(X509Certificate2 certificate, X509Chain chain, string stNodeName, out bool acceptOnlyTemporarily)
    {
      // The out value must be set on every path. Interceptors without the extended interface
      // always leave it false, so the caller installs the certificate permanently.
      acceptOnlyTemporarily = false;
      foreach (var interceptor in _trustInterceptors)
      {
        // skip our own DefaultTlsCommunicationTrustInterceptor instance as it does not trust anything - this would break the %Count > 1 condition
        if(_trustInterceptors.Count>1 && interceptor is DefaultTlsCommunicationTrustInterceptor) continue;
        
        // The first extended interceptor has the final say, even when it declines. Interceptors
        // after it are never asked.
        if (interceptor is ITlsCommunicationTrustInterceptor2 interceptor2)
        {
          return interceptor2.TrustsCertificate(certificate, chain, stNodeName, out acceptOnlyTemporarily);
        }

        if (interceptor.TrustsCertificate(certificate, chain, stNodeName))
          return true;
      }
      return false;
    }

    public string GetCustomNodeNameForClientAuthentication(string stNodeName)
    {
      return stNodeName;
    }

    public void ClearSuppressedConfirmations()
    {
      // Expiry prompts will appear again, and temporary acceptances end.
      _expiredCertsAlreadyWarned.Clear();
      _certsAcceptedTemporarily.Clear();
    }

    /// <summary>
    /// Checks that the passed certificate is <b>exactly</b> the one stored 
    /// in the Controller's certificate store.
    /// </summary>
    private bool CheckCertificateAgainstStore(X509Certificate2 certFromStore, string stNodeName, string stStoreName, X509UseCase useCase)
    {
      // Only certificates reported from the store named "Controller Certificates" count. The
      // interceptor prompts show the same name, so the two literals must stay in step.
      if (stStoreName != "Controller Certificates")
        return false;

      return CheckCertificateAgainstStore(certFromStore, stNodeName, useCase);
    }

    private bool CheckCertificateAgainstStore(X509Certificate2 certFromStore, string stNodeName, X509UseCase useCase)
    {
      // was our certificate found?
      if (certFromStore != null)
      {
        // let's quickly check if this is just the cert from our store, but expired or the key usages are off
        if (!((IX509CertificateProvider2)SecurityManager.Singleton.X509CertificateProvider).VerifyCertificate(useCase, certFromStore, DateTime.Now, out var notValidYet, out var notValidForTheseKeyUsages))
        {
          // An expired certificate is prompted once. Wrong key usage throws. Any other failure
          // falls through to return false.
          if (notValidYet)
          {
            if (_expiredCertsAlreadyWarned.Contains(certFromStore.Thumbprint))
              return true;

            var strPrompt = String.Format(Resources.Prompt_TlsComm_PlcCertExpired, stNodeName, Resources.Generic_Thumbprint + " [" + certFromStore.Thumbprint + "]" + Environment.NewLine + Environment.NewLine + certFromStore.SubjectName.Name);
            if (PromptResult.No == APEnvironment.MessageService.Prompt(strPrompt, PromptChoice.YesNo, PromptResult.No, "Prompt_ExpiredServerCert"))
              throw new TlsCommunicationException(Resources.Error_TlsComm_PlcCertExpired);

            _expiredCertsAlreadyWarned.Add(certFromStore.Thumbprint);
            return true;
          }
          if (notValidForTheseKeyUsages)
          {
            throw new TlsCommunicationException(Resources.Error_TlsComm_CertWrongKeyUsage);
          }
        }
        else // cert from plc cert test ok - so provide access
          return true;
      }

      return false;
    }

    private bool CheckCertificatesChainAgainstStore(string stNodeName, X509Certificate2 originalCert, X509Chain chain)
    {
      // The check needs the certificate plus at least one issuer.
      if (chain == null || chain.ChainElements.Count < 2)
        return false;

      // Element 0 is the certificate the chain was built for, not the root. The last element is
      // the top of the chain.
      var chainRoot = chain.ChainElements[0];
      var chainTopLevel = chain.ChainElements[chain.ChainElements.Count - 1];

      if (originalCert.Thumbprint != chainRoot.Certificate.Thumbprint)
        return false;

      var controllerCert = chainTopLevel.Certificate;
      var controllerCertTrusted = true;
      var i = 0;
      // Any status other than NoError on the top element makes it untrusted. An empty status array
      // counts as trusted.
      while (controllerCertTrusted && i < chainTopLevel.ChainElementStatus.Length)
      {
        if (chainTopLevel.ChainElementStatus[i].Status != X509ChainStatusFlags.NoError)
          controllerCertTrusted = false;
        i++;
      }

      if (controllerCertTrusted)
      {
        // The top certificate is looked up under the chain use case, not the TLS one.
        X509Certificate2 certFromStore = ((IX509CertificateProvider2)SecurityManager.Singleton.X509CertificateProvider).GetCertForThumbprint(X509UseCase.ValidationContainingChain, controllerCert.Thumbprint, out _);

        // let's check if this is just the cert from our store, but expired
        if (!((IX509CertificateProvider2)SecurityManager.Singleton.X509CertificateProvider).VerifyCertificate(X509UseCase.TLsComminicationValidation, originalCert, DateTime.Now, out var notValidYet , out var notValidForTheseKeyUsages))
        {
          // Unlike the direct store check, an invalid leaf here is rejected without any prompt.
          return false;
          }
        // The two-argument overload skips the store-name check, so any store holding the top
        // certificate qualifies.
        return CheckCertificateAgainstStore(certFromStore, stNodeName, X509UseCase.ValidationContainingChain);
      }
      return false;
    }

  }


  internal class DefaultTlsCommunicationTrustInterceptor : ITlsCommunicationTrustInterceptor2
  {
    public ITlsCommunicationValidator3 CommunicationValidator { get; set; }

    /// <summary>
    /// Called if we encounter a Unknown CA exception: we ask if the user trusts the CA and
    /// wants to go on. If true, we'll move on and create a SSL session.
    /// </summary>
    /// <param name="certificate">The certificate to be checked</param>
    /// <param name="cain">The cerificate chain we just polled</param>
    /// <param name="stNodeName">The host and port name</param>
    /// <returns>We do, don't we?</returns>
    public bool TrustsCertificate(X509Certificate2 certificate, X509Chain cain, string stNodeName)
    {
      // The default answer is No, so closing the prompt means the certificate is not trusted.
      var stPrompt = string.Format(Resources.Prompt_UntrustedServerCert_InstallDirectly, stNodeName, $"{Resources.Generic_Thumbprint} [{certificate.Thumbprint}]{Environment.NewLine}{Environment.NewLine}{certificate.SubjectName.Name}", "Controller Certificates");
      if (APEnvironment.MessageService.Prompt(stPrompt, PromptChoice.YesNo, PromptResult.No, "Prompt_UntrustedServerCert_InstallDirectly") ==
          PromptResult.Yes)
      {
        return true;
      }
      else
        return false;
    }

    public bool TrustsCertificate(X509Certificate2 certificate,X509Chain chain, string nodeName, out bool acceptOnlyTemporarily)
    {
      string cert = certificate.SubjectName.Name;
      // Puts each subject part on its own line. For example, "CN=a, O=b" becomes "CN=a," followed
      // by " O=b" on the next line.
      cert = cert.Replace(",", "," + Environment.NewLine);
      var prompt = string.Format(Resources.PromptChoice_UntrustedServerCert_InstallOrTempAccept_0_1, nodeName, $"{Resources.Generic_Thumbprint} [{certificate.Thumbprint}]{Environment.NewLine}{Environment.NewLine}{cert}");
      var choice1 = string.Format(Resources.PromptChoice_Install_0, "Controller Certificates");
      var choice2 = Resources.PromptChoice_TempAccept;
      // Choice 0 installs the certificate and choice 1 accepts it for the session. Any other
      // result, such as cancelling, rejects it.
      switch (APEnvironment.MessageService.MultipleChoicePrompt(prompt, new[] { choice1, choice2 }, 1, true, "Prompt_UntrustedServerCert_InstallDirectlyOrTemporary"))
      {
        case 0:
          acceptOnlyTemporarily = false;
          return true;
        case 1:
          acceptOnlyTemporarily = true;
          return true;
        default:
          acceptOnlyTemporarily = false;
          return false;
      }
    }

  }

}
