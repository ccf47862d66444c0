using System;
using Lanrovel.Model.Device;

namespace Lanrovel.Engineering.Device.Contracts.Services
{
    /// <summary>
    /// The devices of the current project: creates them from their descriptions, names, deletes and
    /// restarts them, and tells when devices come and go.
    /// </summary>
    public interface IDeviceManager
    {
        ReadOnlyCollection<IDevice> Devices { get; }

        IDevice CreateDevice(IDeviceDescription deviceDescription);

        void DeleteDevice(IDevice device);

        void DeleteDevices(System.Collections.Generic.IEnumerable<IDevice> devices);

        bool SupportsDeviceName(IDevice device);

        string GetDeviceName(IDevice device);

        void SetDeviceName(IDevice device, string deviceName);

        /// <summary>Tells the listeners that the name of the device may have changed.</summary>
        void RefreshDeviceName(IDevice device);

        void RestartDevice(IDevice device);

        event EventHandler<DeviceEventArgs> DeviceAdded;

        event EventHandler<DevicesEventArgs> DevicesRemoved;

        event EventHandler<DeviceEventArgs> DeviceDisplayNameChanged;
    }
}
