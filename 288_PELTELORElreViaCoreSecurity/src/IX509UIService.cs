using System;
using System.Drawing;
using System.Security.Cryptography.X509Certificates;

using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Security
{
    /// <summary>
    /// Interface for the UI functionality of the X509 security manager. Used from the management component
    /// und the X509 security manager 
    /// </summary>
    [ReleasedInterface]
    public interface IX509UIService
    {
        /// <summary>
        /// Displays a certificate selection dialog; the given certificates in
        /// "existingCerts" are already checked.
        /// </summary>
        /// <param name="useCase">Use case for which the certificates will be used</param>
        /// <param name="existingCerts">Existing certificates (will be checked from the start)</param>
        /// <param name="nProjectHandle">Project handle of the object</param>
        /// <param name="objectGuid">Guid of the object</param>
        /// <param name="tag">Additional parameter for the displayed dialog (its usage depends on use case)</param>
        X509Certificate2Collection DisplayAndSelectCertificates(
            X509UseCase useCase, X509Certificate2Collection existingCerts,
            int nProjectHandle, Guid objectGuid,
            object tag);

        /// <summary>
        /// The handle is passed along with the certificate so the details view can be attached to a
        /// caller's window.
        /// </summary>
        void DisplayCertificateDetails(X509Certificate2 certificate, IntPtr handle);

        /// <summary>
        /// Serve root component (CT_SecurityManager) of project encryption control
        /// </summary>
        /// <returns>X509 project encryption control</returns>
        IX509ProjectEncryptionControl ServeProjectEncryptionControl();
    }

    /// <summary>
    /// IX509UIService extension
    /// </summary>
    [ReleasedInterface]
    public interface IX509UIService2 : IX509UIService
    {
        /// <summary>
        /// Returns the shared image for the given usage; each SecurityBitmapUsage member needs a
        /// bitmap here.
        /// </summary>
        Bitmap GetStaticBitmap(SecurityBitmapUsage usage);
    }

    [ReleasedInterface]
    public interface IX509UIService3 : IX509UIService2
    {
        /// <summary>
        /// Earlier form of the user dialog using ref/out parameters; the ref flags carry initial
        /// values in and the edited values out.
        /// </summary>
        string ServeUserConfigurationDialog(String stExistingUserName, String [] stGroups, String stCaption, Boolean bIsAddingNewUser
                , Boolean bUserCanChangeFlags, ref Boolean bUserCanChangePwd, ref Boolean bUserMustChangePwd
                , out String stPassword, out String stSelectedGroups, out Int32 nDaysValid);
        String ServeUserRemovalDialog(String stCaption, String[] stUserNames, Boolean bEnablePassword, out String stPassword);    
    }

    [ReleasedInterface]
    public interface IX509UIService4 : IX509UIService3
    {
        /// <summary>
        /// Adds userMustEnterPW, oldPassword and keepPassword to the IX509UIService3 overload; both
        /// overloads stay in the chain, so implementers must support them all.
        /// </summary>
        string ServeUserConfigurationDialog(String existingUserName, String[] groups, String caption,
            Boolean isAddingNewUser, Boolean userCanChangeFlags, Boolean userMustEnterPW, ref Boolean userCanChangePwd,
            ref Boolean userMustChangePwd, out String newPassword, out String oldPassword, out String selectedGroups,
            out Int32 daysValid, out bool keepPassword);
    }

    [ReleasedInterface]
    public interface IX509UIService5 : IX509UIService4
    {
        /// <summary>
        /// Takes the parameter object by ref; callers read results from the object after the call,
        /// alongside the returned string.
        /// </summary>
        string ServeUserConfigurationDialog(ref X509UiServiceUserConfigurationDialogParameters userConfig);
    }
}
