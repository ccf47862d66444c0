using Lanrovel.Engineering;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Model.Device;

namespace Lanrovel.Gui.CompareParameterSet
{
    /// <summary>
    /// The comparison of an actual device's parameters with a reference: another device, a
    /// parameter file or the factory settings. The list controllers read the devices and names
    /// shown in the info text from here.
    /// </summary>
    public class CompareController
    {
        public enum ReferenceType
        {
            OtherDevice,
            File,
            FactorySettings,
        }

        public ReferenceType AppliedReferenceType { get; set; }

        public IDevice ActualDevice { get; set; }

        public IDevice ReferenceDevice { get; set; }

        /// <summary>
        /// The name of the reference (the file name for a file reference).
        /// </summary>
        public string ReferenceDeviceName { get; set; }

        /// <summary>
        /// The displayed address path of the device's connection; empty without a device or connection.
        /// </summary>
        public string GetAddresspath(IDevice device)
        {
            var connectionManager = SystemManager.GetService<IConnectionManager>();
            var connection = device == null || connectionManager == null ? null : connectionManager.GetConnection(device);
            return connection == null ? string.Empty : connectionManager.GetDisplayAddressPath(connection);
        }

        /// <summary>
        /// The name of the reference: the reference device's name, or else the reference name.
        /// </summary>
        public string GetDeviceDisplayName()
        {
            if (AppliedReferenceType == ReferenceType.OtherDevice && ReferenceDevice != null)
            {
                return SystemManager.GetService<IDeviceManager>().GetDeviceName(ReferenceDevice);
            }

            return ReferenceDeviceName;
        }
    }
}
