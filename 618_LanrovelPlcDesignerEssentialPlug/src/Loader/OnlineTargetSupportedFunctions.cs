using PELTELOR.ElreVia.Core.Device;
using System;

namespace Lanrovel.PlcDesigner.Essential.Plugin.Loader
{
    /// <summary>
    /// Loader function, which are supported by the connected target.
    /// </summary>
    class OnlineTargetSupportedFunctions : PlcDesigner.Essential.Contracts.Loader.IOnlineTargetSupportedFunctions
    {
        /// <summary>
        /// Information regarding the function, parameter set online change is supported from the PLCdevice.
        /// </summary>
        public bool SupportsParameterSetOnlineChange { get; set; }

        /// <summary>
        /// Information regarding the function, field device firmware update by firmware loader is supported by the PLCdevice.
        /// </summary>
        public bool SupportsFieldDeviceFirmwareUpdateByFirmwareLoader { get; set; }

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="deviceIdentification">The <see cref="IDeviceIdentification"/> to check the support for functions.</param>
        public OnlineTargetSupportedFunctions(IDeviceIdentification deviceIdentification)
        {
            // A null identification leaves both flags false, meaning neither function is reported
            // as supported.
            this.GetSupportedFunctions(deviceIdentification);
        }

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="guidApplication">The guid of application to check the support for functions.</param>
        public OnlineTargetSupportedFunctions(Guid guidApplication)
        {
            PlcDesigner.Utilities.Contracts.ILanrovelUtilities utilities = APEnvironment.LanrovelUtilities;
            PELTELOR.ElreVia.DeviceObject.IDeviceObject deviceObject = utilities.DeviceObjects.GetPlcDeviceFromApplication(guidApplication);
            // If no PLC device is found for the application, both flags keep their default of
            // false.
            if (deviceObject != null)
            {
                this.GetSupportedFunctions(deviceObject.DeviceIdentification);
            }
        }

        /// <summary>
        /// Internal help method to check supported functions. (Method added, because of constructor overloading.)
        /// </summary>
        /// <param name="deviceIdentification">The <see cref="IDeviceIdentification"/> to check the support for functions.</param>
        private void GetSupportedFunctions(IDeviceIdentification deviceIdentification)
        {
            if (deviceIdentification == null)
            {
                return;
            }

            // Devices not based on the 3200 family skip the version check and support both
            // functions.
            if(Helper.Is3200BasedDevice(deviceIdentification))
            {
                // A version string that does not parse leaves both flags false.
                if (Version.TryParse(deviceIdentification.Version, out Version oVersion))
                {
                    // Any major version other than 3 enables both, as does 3.4 or later; for
                    // example 3.4.0 and 4.0 both qualify.
                    if (oVersion.Major != 3 || oVersion.Minor >= 4)
                    {
                        this.SupportsParameterSetOnlineChange = true;
                        this.SupportsFieldDeviceFirmwareUpdateByFirmwareLoader = true;
                        return;
                    }

                    // Within 3.3 only parameter set online change is offered, from build 2 onward.
                    // For example 3.3.2 qualifies, while 3.3.1 or plain "3.3" (Build = -1) leaves
                    // both flags false.
                    if (oVersion.Major == 3 && oVersion.Minor == 3 && oVersion.Build >= 2)
                    {
                        this.SupportsParameterSetOnlineChange = true;
                        return;
                    }
                }
            }
            else
            {
                this.SupportsParameterSetOnlineChange = true;
                this.SupportsFieldDeviceFirmwareUpdateByFirmwareLoader = true;
            }
        }
    }
}
