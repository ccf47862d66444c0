using Lanrovel.Engineering.Password.Contracts.Model;
using Lanrovel.Model.Device;

namespace Lanrovel.Engineering.Password.Contracts.SystemFacade
{
    /// <summary>
    ///     This interface provides a service to notify clients about changes in the device
    ///     protection state.
    /// </summary>
    [SystemFacade]
    public interface IProtectionStateNotification
    {
        /// <summary>
        /// Passes the affected device with the protection state it now has, so callers need not
        /// query the device again.
        /// </summary>
        void NotifyProtectionStateChanged(IDevice device, ProtectionState newProtectionState);
    }
}
