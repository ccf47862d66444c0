using System;
using System.Diagnostics.CodeAnalysis;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Security;

namespace PELTELOR.ElreVia.SecurityManager
{
  /// <summary>
  /// Default implementation of <see cref="IX509UIProvider"/>
  /// </summary>
  /// <remarks>
  /// This implementation only serves user interfaces,
  /// not any policies.
  /// </remarks>
  public class DefaultX509UIProvider : IX509UIProvider
  {
    /// <summary>
    /// Created on first use through UIService and then reused by every call on this provider.
    /// </summary>
    private DefaultIX509UIService _service;

    /// <summary>
    /// See <see cref="IX509UIProvider.ServeCurrentUserSelectionUI"/>
    /// </summary>
    public IX509CurrentUser ServeCurrentUserSelectionUI()
    {
      // Selecting a current user is not offered here; callers always get null.
      return null;
    }

    /// <summary>
    /// See <see cref="IX509UIProvider.ServeCertificateSelectionUI"/>
    /// </summary>
    /// <exception cref="InvalidOperationException">
    /// Always thrown, as the method is obsolete.
    /// </exception>
    public X509Certificate2 ServeCertificateSelectionUI(X509UseCase useCase, int nProjectHandle, Guid objectGuid, object tag)
    {
      // Callers must use DisplayAndSelectCertificates, which returns a collection.
      throw new InvalidOperationException("Obsolete!");
    }

    /// <summary>
    /// See <see cref="IX509UIService.DisplayAndSelectCertificates"/>
    /// </summary>
    public X509Certificate2Collection DisplayAndSelectCertificates(X509UseCase useCase, X509Certificate2Collection existingCerts, int nProjectHandle, Guid objectGuid, object tag)
    {
      // This and the other members below hand the call unchanged to the single
      // DefaultIX509UIService, so both types behave the same.
      return UIService.DisplayAndSelectCertificates(useCase, existingCerts, nProjectHandle, objectGuid, tag);
    }

    /// <summary>
    /// See <see cref="IX509UIService.DisplayCertificateDetails"/>
    /// </summary>
    public void DisplayCertificateDetails(X509Certificate2 certificate, IntPtr handle)
    {
      UIService.DisplayCertificateDetails(certificate, handle);
    }

    /// <summary>
    /// See <see cref="IX509UIService.ServeProjectEncryptionControl"/>
    /// </summary>
    public IX509ProjectEncryptionControl ServeProjectEncryptionControl()
    {
      return UIService.ServeProjectEncryptionControl();
    }

    /// <summary>
    /// Gets the <see cref="T:System.Drawing.Bitmap"/> by usage value.
    /// </summary>
    /// <param name="usage">A value from enum <see cref="T:ELREVIA.Core.Security.SecurityBitmapUsage"/>
    /// that indicates for what purpose the bitmap is required.</param>
    /// <returns>
    /// The corresponding bitmap or <b>null</b>
    /// </returns>
    /// <seealso cref="T:ELREVIA.Core.Security.SecurityBitmapUsage"/>
    public System.Drawing.Bitmap GetStaticBitmap(SecurityBitmapUsage usage)
    {
      return UIService.GetStaticBitmap(usage);
    }

    /// <summary>
    ///   <para>
    /// See <see cref="IX509UIService3.ServeUserConfigurationDialog(String, String[], String, bool, bool, ref bool, ref bool, out String, out String, out Int32)"/>
    /// </para>
    /// </summary>
    [SuppressMessage(
      "Minor Code Smell",
      "S4136:Method overloads should be grouped together",
      Justification = "Keep the method in the region of its interface"
    )]
    public string ServeUserConfigurationDialog(string stExistingUserName, string[] stGroups, string stCaption, bool bIsAddingNewUser, bool bUserCanChangeFlags, ref bool bUserCanChangePwd, ref bool bUserMustChangePwd, out string stPassword, out string stSelectedGroups, out int nDaysValid)
    {
      return UIService.ServeUserConfigurationDialog(stExistingUserName, stGroups, stCaption, bIsAddingNewUser, bUserCanChangeFlags, ref bUserCanChangePwd, ref bUserMustChangePwd, out stPassword, out stSelectedGroups, out nDaysValid);
    }

    /// <summary>
    /// See <see cref="IX509UIService.ServeUserRemovalDialog" />
    /// </summary>
    public string ServeUserRemovalDialog(string stCaption, string[] stUserNames, bool bEnablePassword, out string stPassword)
    {
      return UIService.ServeUserRemovalDialog(stCaption, stUserNames, bEnablePassword, out stPassword);
    }

    /// <summary>
    /// See <see cref="IX509UIService.ServeUserConfigurationDialog"/>
    /// </summary>
    public string ServeUserConfigurationDialog(string existingUserName, string[] groups, string caption, bool isAddingNewUser, bool userCanChangeFlags, bool userMustEnterPW, ref bool userCanChangePwd, ref bool userMustChangePwd, out string newPassword, out string oldPassword, out string selectedGroups, out int daysValid, out bool keepPassword)
    {
      return UIService.ServeUserConfigurationDialog(existingUserName, groups, caption, isAddingNewUser, userCanChangeFlags, userMustEnterPW, ref userCanChangePwd, ref userMustChangePwd, out newPassword, out oldPassword, out selectedGroups, out daysValid, out keepPassword);
    }

    /// <summary>
    /// The service is created only on first access and the same instance is returned afterwards.
    /// </summary>
    private DefaultIX509UIService UIService
    {
      get
      {
        if (_service == null)
        {
          _service = new DefaultIX509UIService();
        }
        return _service;
      }
    }

  }
}
