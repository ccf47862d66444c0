/*
 * Declares a device-keyed service for checking, setting and removing password protection and for
 * setting a master PIN. The changing calls return a state result that may carry an error object.
 */
using System;
using Lanrovel.Engineering.Password.Contracts.Model;
using Lanrovel.Model.Device;


namespace Lanrovel.Engineering.Password.Contracts.Services
{
    [Service]
    public interface IPasswordManager
    {
        #region Functions

        bool HasPasswordFunctionality (IDevice device);
        bool HasMasterPinFunctionality(IDevice device);
        bool IsProtected(IDevice device);
        bool CheckPassword(IDevice device, string password);
        IProtectionStateResult SetPassword(IDevice device, string password);
        IProtectionStateResult RemovePassword(IDevice device, string password);
        IProtectionStateResult RemovePasswordTemporary(IDevice device, string password);
        IProtectionStateResult SetMasterPin(IDevice device);

        #endregion
        
        #region Events

        event EventHandler<ProtectionStateEventArgs> ProtectionStateChanged;
        /// <summary>
        /// Public, so code outside an implementation can raise ProtectionStateChanged for a device
        /// and its new state.
        /// </summary>
        void NotifyProtectionStateChanged(IDevice device, ProtectionState newProtectionState);

        #endregion

    }
}
