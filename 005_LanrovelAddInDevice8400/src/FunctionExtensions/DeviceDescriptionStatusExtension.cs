/*
 * Supplies the warning sections shown for a device's description status, based on the
 * identification result the connection manager holds for that device. Each read of WarningSections
 * builds a new list.
 */
using System.Collections.Generic;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.FunctionStrategies;
using Lanrovel.Gui.Information.WarningSections;
using Lanrovel.Model.Device;

namespace Lanrovel.AddIn.Device8400.FunctionExtensions
{
    internal class DeviceDescriptionStatusExtension : IDeviceDescriptionStatusExtension
    {
        public IDevice Device { get; set; }

        public object Context { get; set; }

        public ICollection<IWarningSection> WarningSections
        {
            get
            {
                List<IWarningSection> sections = new List<IWarningSection>();
                // Device must be set before WarningSections is read. Without an identification
                // result the list comes back empty.
                var identificationResult = Engineering.SystemManager.GetService<IConnectionManager>().GetIdentificationResult(Device);

                if (identificationResult == null)
                {
                    return sections;
                }

                // Either factory may return null, and that section is then left out, so the list
                // holds zero, one or two sections.
                OldDeviceDescriptionSection deviceSection = OldDeviceDescriptionSection.CreateWarningSection(Device, identificationResult);
                if (deviceSection != null)
                {
                    sections.Add(deviceSection);
                }

                DeviceModuleDescriptionSection description = DeviceModuleDescriptionSection.CreateWarningSection(Device, identificationResult);
                if (description != null)
                {
                    sections.Add(description);
                }

                return sections;
            }
        }
    }
}
