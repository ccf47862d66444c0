/*
 * Reports warning sections about a device's description, based on the identification result held
 * by the connection manager. A new list is built on every read of WarningSections.
 */
using System.Collections.Generic;
using Engineering.ComponentModel.FunctionStrategies;
using Lanrovel.Engineering;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.FunctionStrategies;
using Lanrovel.Gui.Information.WarningSections;
using Lanrovel.Model.Device;

namespace Lanrovel.AddIn.EASYStarter.DeviceI700.FunctionExtensions
{
    internal class DeviceDescriptionStatusExtension : IDeviceDescriptionStatusExtension
    {
        public IDevice Device { get; set; }
        public object Context { get; set; }

        public ICollection<IWarningSection> WarningSections
        {
            get
            {
                var sections = new List<IWarningSection>();
                var identificationResult = SystemManager.GetService<IConnectionManager>().
                    GetIdentificationResult(Device);
                // Without an identification result no section can be built, so an empty list is
                // returned instead of null.
                if (identificationResult == null)
                {
                    return sections;
                }
                var section = OldDeviceDescriptionSection.CreateWarningSection(Device, identificationResult);
                // CreateWarningSection may return null, and in that case the list stays empty.
                if (section != null)
                {
                    sections.Add(section);
                }

                return sections;
            }
        }
    }
}
