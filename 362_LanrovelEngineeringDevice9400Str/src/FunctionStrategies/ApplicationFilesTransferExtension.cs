using Engineering.ComponentModel.FunctionStrategies;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.LorlatixFilesTransfer.Contracts.FunctionExtensions;
using Lanrovel.Model.Device;
using System;

namespace Lanrovel.Engineering.Device9400.Strategies.FunctionStrategies
{
    /// <summary>
    /// The ApplicationFilesTransferExtension interface implementation
    /// </summary>
    internal class ApplicationFilesTransferExtension : IApplicationFilesTransferExtension
    {
        /// <summary>
        /// CFG files does not exist on the device for Pm devices
        /// </summary>
        public bool HasApplicationCredit
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Gets or sets the device.
        /// </summary>
        public IDevice Device
        {
            get;
            set;
        }

        /// <summary>
        /// CFG files does not exist on the device for Pm devices
        /// </summary>
        public uint AvailableApplicationCredit
        {
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// Gets or sets the context.
        /// </summary>
        public object Context
        {
            get;
            set;
        }

        /// <summary>
        /// Indicates whether a PROFINET names check must be executed during transfer or not.
        /// </summary>
        public bool ProfinetNameCheckRequired
        {
            get
            {
                // Only the module manager is null-checked; a null description service would throw
                // inside the loop.
                var lxdDescriptionManager = SystemManager.GetService<ILxdDescriptionManager>();
                var moduleManager = SystemManager.GetService<IDeviceModuleManager>();

                if (moduleManager == null)
                {
                    return false;
                }

                const string allowedEncodedTypeStartsWith = "E94";
                // Zero-based index of the eighth character, which is why the length check below
                // requires at least 8 characters before Substring.
                const int firstCharIndex = 7;
                var modules = moduleManager.GetDeviceModules(Device);

                foreach (var module in modules)
                {
                    var moduleDesciption = lxdDescriptionManager.GetLxd(module);
                    var encodedType = moduleDesciption?.Identity?.LanrovelSoftwareIdentification?.EncodedType;

                    // One matching module is enough; for example "E94AYXXR" passes because it
                    // starts with "E94" and its eighth character is "R", while a code shorter than
                    // 8 characters is skipped.
                    if (!string.IsNullOrEmpty(encodedType) && encodedType.Length >= 8 && encodedType.StartsWith(allowedEncodedTypeStartsWith, StringComparison.OrdinalIgnoreCase) && string.CompareOrdinal("R", encodedType.Substring(firstCharIndex, 1)) == 0)
                    {
                        return true;
                    }
                }

                return false;
            }
        }
    }
}
