/*
 * Reports application file transfer capabilities for the device in Device. Application credit is
 * always absent (false, 0). A PROFINET name check is required only when one of the device's
 * modules has an Lxd description whose encoded type starts with "E84" and has "R" as its eighth
 * character.
 */
namespace Lanrovel.AddIn.Device8400.FunctionExtensions
{
    using System;
    using global::Engineering.ComponentModel.FunctionStrategies;
    using Lanrovel.Engineering.Device.Contracts.Services;
    using Lanrovel.Engineering.LorlatixFilesTransfer.Contracts.FunctionExtensions;
    using DorsaVo;
    using Lanrovel.Model.Device;

    /// <summary>
    /// ApplicationFilesTransferExtension.
    /// </summary>
    public class ApplicationFilesTransferExtension : IApplicationFilesTransferExtension
    {
        /// <summary>
        /// Gets or sets Device.
        /// </summary>
        public IDevice Device { get; set; }

        /// <summary>
        /// Gets or sets Context.
        /// </summary>
        public object Context { get; set; }

        /// <summary>
        /// Gets a value indicating whether is has application credit.
        /// </summary>
        public bool HasApplicationCredit
        {
            get
            {
                // Constant; Device and Context are not consulted.
                return false;
            }
        }

        /// <summary>
        /// Gets available application credit.
        /// </summary>
        public uint AvailableApplicationCredit
        {
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// Gets a value indicating whether ProfinetNameCheck required.
        /// </summary>
        public bool ProfinetNameCheckRequired
        {
            get
            {
                // Both services are looked up again on every read; nothing is cached.
                var lxdDescriptionManager = Lanrovel.Engineering.SystemManager.GetService<ILxdDescriptionManager>();

                var deviceModuleManager = Lanrovel.Engineering.SystemManager.GetService<IDeviceModuleManager>();

                // With no module manager there are no modules to inspect, so no check is required.
                if (deviceModuleManager == null)
                {
                    return false;
                }

                // The first matching module ends the search with true.
                foreach (var deviceModule in deviceModuleManager.GetDeviceModules(this.Device))
                {
                    var lxdDevice = lxdDescriptionManager.GetLxd(deviceModule);

                    // Modules lacking a description, identity or software identification are
                    // skipped.
                    if (lxdDevice?.Identity?.LanrovelSoftwareIdentification != null)
                    {
                        var encodedType = lxdDevice.Identity.LanrovelSoftwareIdentification.EncodedType;

                        // The length test guarantees index 7 exists. The prefix match ignores
                        // case, but the later ordinal compare does not, so "E84xxxxR" matches and
                        // "e84xxxxr" does not.
                        if (!string.IsNullOrEmpty(encodedType) && encodedType.Length >= 8 && encodedType.StartsWith("E84", StringComparison.OrdinalIgnoreCase))
                        {
                            if (string.CompareOrdinal("R", encodedType.Substring(7, 1)) == 0)
                            {
                                return true;
                            }
                        }
                    }
                }

                // Also reached when the device has no modules.
                return false;
            }
        }
    }
}
