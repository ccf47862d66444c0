/*
 * Declares the service contract for a device's write access protection: querying it as a
 * WriteProtectionState, changing it by PIN, and announcing changes through an event.
 */
using System;
using Lanrovel.Engineering.WriteAccessProtection.Contracts.Model;
using Lanrovel.Model.Device;

namespace Lanrovel.Engineering.WriteAccessProtection.Contracts.Services
{
    /// <summary>
    /// Reads, sets and removes the write access protection of devices (indices 8253 to 8255).
    /// </summary>
    [Service]
    public interface IWriteAccessProtectionManager
    {
        event EventHandler<DeviceEventArgs> WriteAccessProtectionStateChanged;

        bool HasWriteAccessProtectionState(IDevice device);

        WriteProtectionState GetWriteAccessProtectionState(IDevice device);

        bool IsWriteProtected(IDevice device);

        /// <summary>
        /// The PINs are short, so each must fit the signed 16-bit range of -32768 to 32767, and the
        /// same holds for LogOn.
        /// </summary>
        void SetWriteAccessProtection(IDevice device, short pin1, short pin2);

        void LogOn(IDevice device, short pin);

        void LogOff(IDevice device);

        void RemoveProtection(IDevice device);

        void NotifyWriteProtectionStateChanged(IDevice device, WriteProtectionState newProtectionState);
    }
}
