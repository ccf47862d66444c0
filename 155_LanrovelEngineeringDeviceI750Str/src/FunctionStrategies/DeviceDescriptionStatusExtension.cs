/*
 * Supplies the warning sections for a device's description status. Each read of WarningSections
 * builds a new list, asks the connection manager for the identification result of Device and, when
 * one exists, adds the section that OldDeviceDescriptionSection creates from the device and that
 * result.
 */
using System.Collections.Generic;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.FunctionStrategies;
using Lanrovel.Gui.Information.WarningSections;
using Lanrovel.Model.Device;
using Lanrovel.Model.Device.Identification;

namespace Lanrovel.Engineering.DeviceI750.Strategies.FunctionStrategies
{
    internal class DeviceDescriptionStatusExtension : IDeviceDescriptionStatusExtension
    {
        public IDevice Device { get; set; }

        public object Context { get; set; }

        public ICollection<IWarningSection> WarningSections
        {
            get
            {
                // A fresh list on every read means callers never share or mutate a cached
                // collection.
                var sections = new List<IWarningSection>();

                var connectionManager = SystemManager.GetService<IConnectionManager>();
                var identificationResult = connectionManager.GetIdentificationResult(Device);

                // When the device has no identification result, the caller gets an empty list
                // rather than null.
                if (identificationResult == null)
                {
                    return sections;
                }

                var oldDevice = OldDeviceDescriptionSection.CreateWarningSection(Device, identificationResult);
                if (oldDevice != null)
                {
                    sections.Add(oldDevice);
                }

                return sections;
            }
        }
    }
}
