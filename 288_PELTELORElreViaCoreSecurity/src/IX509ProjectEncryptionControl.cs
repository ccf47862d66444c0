/*
 * Project encryption settings control: Initialize with a project handle, then Save.
 */
using System.Windows.Forms;
using System.Security.Cryptography.X509Certificates;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Security
{
    [ReleasedInterface]
    public interface IX509ProjectEncryptionControl
    {
        Control Control { get; }

        void Initialize(int nProjectHandle);
        /// <summary>
        /// On failure, Save can hand back a message and the control at fault through its ref
        /// parameters.
        /// </summary>
        bool Save(ref string stMessage, ref Control failedControl);
    }
}
