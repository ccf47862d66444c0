/*
 * Holds a device's loader passwords as a project data element: the device and safety edit
 * passwords as strings, and the safety loader password as raw bytes.
 */
using Lanrovel.Engineering.LflManagement.Contracts.Model;
using Lanrovel.Model.ProjectManager;

namespace Lanrovel.Implementations.LflManagement
{
    internal class LoaderPasswords : ILoaderPasswords, IDataElement
    {
        #region ILoaderPasswords Members

        public string DevicePassword
        {
            get;
            set;
        }

        public byte[] SafetyLoaderPassword
        {
            get;
            set;
        }

        public string SafetyEditPassword
        {
            get;
            set;
        }

        #endregion

        #region IDataElement Members

        public void Initialize(IProjectElement projectElement)
        {
        }

        #endregion

        /// <summary>
        /// Assigns all three values from the source; the byte array is shared by reference, not
        /// duplicated.
        /// </summary>
        public void CopyFrom(ILoaderPasswords passwords)
        {
            DevicePassword = passwords.DevicePassword;
            SafetyLoaderPassword = passwords.SafetyLoaderPassword;
            SafetyEditPassword = passwords.SafetyEditPassword;
        }
    }
}
