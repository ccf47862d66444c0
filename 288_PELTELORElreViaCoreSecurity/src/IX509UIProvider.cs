using System;
using System.Security.Cryptography.X509Certificates;

using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Security
{
    /// <summary>
    /// Interface for the UI functionality of the X509 security manager
    /// </summary>
    [ReleasedInterface]
    public interface IX509UIProvider
    {
        /// <summary>
        /// Serve an UI control that can be used in the global options dialog of the X509 security manager
        /// </summary>
        /// <returns>The UI control for options dialog.</returns>
        IX509ProjectEncryptionControl ServeProjectEncryptionControl();

        /// <summary>
        /// Serve an UI control that can be used in the user management dialog for selecting a user and unlocking with password.
        /// 
        /// The serviced control will directly communicate with the encrypted project.
        /// However, this communication is intended to have no influence on the project dirty flag.
        /// </summary>
        IX509CurrentUser ServeCurrentUserSelectionUI();

        /// <summary>
        /// Marked obsolete with error=true, so any caller fails to compile; implementers must still
        /// provide the member to satisfy the interface.
        /// </summary>
        [Obsolete("Use IX509UIService.DisplayAndSelectCertificates instead!", true)]
        X509Certificate2 ServeCertificateSelectionUI(X509UseCase useCase, int nProjectHandle, Guid objectGuid, object tag);
    }
}
