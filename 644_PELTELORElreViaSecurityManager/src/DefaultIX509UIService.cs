/*
 * Serves the certificate, user and password dialogs for the security plug-in, and maps bitmap
 * usages to fixed images. Each dialog method builds a fresh dialog, shows it modally with
 * APEnvironment.FrameForm as owner, and copies its values back to the caller only when the dialog
 * returns OK. On any other result the methods return null, or the caller's own certificates, and
 * leave ref values as they were. No state is kept between calls, so the methods can be called in
 * any order.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Security;
using PELTELOR.ElreVia.SecurityManager.UI;

namespace PELTELOR.ElreVia.SecurityManager
{
  /// <summary>
  /// Default implementation of <see cref="IX509UIService3"/>
  /// </summary>
  [TypeGuid("{91923381-2975-4DCB-96A8-C03F33467CEF}")]
  public class DefaultIX509UIService : IX509UIService5
  {
    /// <summary>
    /// See <see cref="IX509UIService.DisplayAndSelectCertificates"/>
    /// </summary>
    public X509Certificate2Collection DisplayAndSelectCertificates(X509UseCase useCase, X509Certificate2Collection existingCerts,
                                                                    int nProjectHandle, Guid objectGuid, object tag)
    {
      // The dialog is seeded with the caller's current certificates and the use case, so the user
      // edits the existing selection rather than starting from an empty list.
      CertSelectionDialog dlg = new CertSelectionDialog(existingCerts, useCase);
      if (DialogResult.OK == dlg.ShowDialog(APEnvironment.FrameForm))
      {
        return dlg.SelectedCertificates;
      }
      // On Cancel or any other non-OK result the caller's collection comes back unchanged, so a
      // caller can always assign the result without losing its current set.
      return existingCerts;
    }

    /// <summary>
    /// See <see cref="IX509UIService.DisplayCertificateDetails"/>
    /// </summary>
    public void DisplayCertificateDetails(X509Certificate2 certificate, IntPtr handle)
    {
      // Nothing is shown when the main form is unavailable or no certificate is given; the details
      // window itself is parented by the passed handle, not by the frame form.
      if (APEnvironment.FrameForm != null && certificate != null)
      {
        X509Certificate2UI.DisplayCertificate(certificate, handle);
      }
    }

    /// <summary>
    /// See <see cref="IX509UIService.ServeProjectEncryptionControl"/>
    /// </summary>
    public IX509ProjectEncryptionControl ServeProjectEncryptionControl()
    {
      return new DefaultProjectEncryptionControl();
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
      // Each listed usage maps to exactly one UIHelper bitmap; any other value yields null, so
      // callers must cope with a missing image.
      switch (usage)
      {
        case SecurityBitmapUsage.Add:
          return UIHelper.BITMAP_SECURITY_ADD;

        case SecurityBitmapUsage.Application:
          return UIHelper.BITMAP_GENERIC_APP;

        case SecurityBitmapUsage.ArrowUp:
          return UIHelper.BITMAP_GENERIC_ARROW_UP;

        case SecurityBitmapUsage.Certificate:
          return UIHelper.BITMAP_CERT;

        case SecurityBitmapUsage.CertificateStore:
          return UIHelper.BITMAP_CERT_STORE;

        case SecurityBitmapUsage.CertificateUntrusted:
          return UIHelper.BITMAP_CERT_UNTRUSTED;

        case SecurityBitmapUsage.CertificateWithPrivKey:
          return UIHelper.BITMAP_CERT_PRIV_KEY;

        case SecurityBitmapUsage.Delete:
          return UIHelper.BITMAP_GENERIC_DELETE;

        case SecurityBitmapUsage.DeleteDisabled:
          return UIHelper.BITMAP_GENERIC_DELETE_GREY;

        case SecurityBitmapUsage.Device:
          return UIHelper.BITMAP_GENERIC_DEVICE;

        case SecurityBitmapUsage.EmptyBitmap:
          return UIHelper.BITMAP_EMPTY;

        case SecurityBitmapUsage.OpenCertificateStore:
          return UIHelper.BITMAP_CERT_STORE_OPEN;

        case SecurityBitmapUsage.Save:
          return UIHelper.BITMAP_GENERIC_SAVE;

        default:
          return null;
      }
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
      // Out parameters must be assigned on every path, so they start as null and 0; these defaults
      // are what the caller sees after a cancelled dialog, and nDaysValid is not set from the
      // dialog at all.
      stPassword = null;
      stSelectedGroups = null;
      string retVal = null;
      nDaysValid = 0;
      UserConfigurationDialog dialog = new UserConfigurationDialog();
      // This overload always demands a password entry and never asks for the old password, unlike
      // the overload further down, which sets RequiresOldPassword.
      X509UiServiceUserConfigurationDialogParameters parameters = new X509UiServiceUserConfigurationDialogParameters()
      {
        Caption = stCaption,
        IsAddingNewUser = bIsAddingNewUser,
        ExistingUsername = stExistingUserName,
        Groups = stGroups,
        UserCanChangeFlags = bUserCanChangeFlags,
        UserCanChangePassword = bUserCanChangePwd,
        UserMustChangePassword = bUserMustChangePwd,
        UserMustEnterPassword = true,
        RequiresOldPassword = false
      };
      dialog.Initialize(parameters);
      // Only on OK are the ref flags overwritten with the dialog's choices; otherwise they keep
      // the caller's values and the method returns null.
      if (DialogResult.OK == dialog.ShowDialog(APEnvironment.FrameForm))
      {
        retVal = dialog.UserName;
        stPassword = dialog.Password;
        stSelectedGroups = dialog.SelectedGroup;
        bUserCanChangePwd = dialog.UserCanChangePwd;
        bUserMustChangePwd = dialog.UserMustChangePwd;
      }
      return retVal;
    }

    /// <summary>
    /// See <see cref="IX509UIService.ServeUserRemovalDialog" />
    /// </summary>
    public string ServeUserRemovalDialog(string stCaption, string[] stUserNames, bool bEnablePassword, out string stPassword)
    {
      // Both arguments are checked before any dialog is built, so a missing caption or an empty
      // user list throws ArgumentException instead of showing a dialog with nothing to remove.
      if (string.IsNullOrEmpty(stCaption))
      {
        throw new ArgumentException("stCaption");
      }
      if (stUserNames == null || stUserNames.Length == 0)
      {
        throw new ArgumentException("stUserNames");
      }

      stPassword = null;
      string retVal = null;
      UserRemovalDialog dialog = new UserRemovalDialog();
      dialog.Initialize(stCaption, stUserNames, bEnablePassword);

      // The chosen user name and password are returned only on OK; after Cancel the result is null
      // and stPassword stays null.
      if (DialogResult.OK == dialog.ShowDialog(APEnvironment.FrameForm))
      {
        retVal = dialog.UserName;
        stPassword = dialog.Password;
      }
      return retVal;
    }

    /// <summary>
    /// See <see cref="IX509UIService.ServeUserConfigurationDialog"/>
    /// </summary>
    public string ServeUserConfigurationDialog(string existingUserName, string[] groups, string caption, bool isAddingNewUser, bool userCanChangeFlags, bool userMustEnterPW, ref bool userCanChangePwd, ref bool userMustChangePwd, out string newPassword, out string oldPassword, out string selectedGroups, out int daysValid, out bool keepPassword)
    {
      newPassword = null;
      oldPassword = null;
      selectedGroups = null;
      string result = null;
      daysValid = 0;
      UserConfigurationDialog dialog = new UserConfigurationDialog();
      // keepPassword starts as the inverse of userMustEnterPW and is replaced only on OK. Example:
      // with userMustEnterPW false and Cancel pressed, keepPassword is true and newPassword is
      // null, so the caller keeps the existing password.
      keepPassword = !userMustEnterPW;
      // RequiresOldPassword is true here, so the dialog also asks for the current password, which
      // comes back through oldPassword.
      X509UiServiceUserConfigurationDialogParameters parameters = new X509UiServiceUserConfigurationDialogParameters()
      {
        Caption = caption,
        IsAddingNewUser = isAddingNewUser,
        ExistingUsername = existingUserName,
        Groups = groups,
        UserCanChangeFlags = userCanChangeFlags,
        UserCanChangePassword = userCanChangePwd,
        UserMustChangePassword = userMustChangePwd,
        UserMustEnterPassword = userMustEnterPW,
        RequiresOldPassword = true
      };
      dialog.Initialize(parameters);
      if (DialogResult.OK == dialog.ShowDialog(APEnvironment.FrameForm))
      {
        result = dialog.UserName;
        newPassword = dialog.Password;
        oldPassword = dialog.OldPassword;
        selectedGroups = dialog.SelectedGroup;
        userCanChangePwd = dialog.UserCanChangePwd;
        userMustChangePwd = dialog.UserMustChangePwd;
        keepPassword = dialog.KeepPassword;
      }
      return result;
    }

    /// <summary>
    /// See <see cref="IX509UIService.ServeUserConfigurationDialog"/>
    /// </summary>
    public string ServeUserConfigurationDialog(ref X509UiServiceUserConfigurationDialogParameters userConfig)
    {
      string result = null;
      UserConfigurationDialog dialog = new UserConfigurationDialog();
      // All settings travel in one parameter object, and the results are written back into
      // userConfig, which is passed by ref; after Cancel userConfig is left untouched and null is
      // returned.
      dialog.Initialize(userConfig);
      if (DialogResult.OK == dialog.ShowDialog(APEnvironment.FrameForm))
      {
        result = dialog.UserName;
        userConfig.NewPassword = dialog.Password;
        userConfig.OldPassword = dialog.OldPassword;
        userConfig.SelectedGroup = dialog.SelectedGroup;
        userConfig.UserCanChangePassword = dialog.UserCanChangePwd;
        userConfig.UserMustChangePassword = dialog.UserMustChangePwd;
        userConfig.KeepPassword = dialog.KeepPassword;
      }
      return result;
    }

  }
}
