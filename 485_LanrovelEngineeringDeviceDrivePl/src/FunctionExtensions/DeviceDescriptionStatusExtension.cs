/*
 * Collects warning sections about a device's description status, rebuilt into a new list on every
 * read of WarningSections. It uses the connection manager's identification result and the
 * description manager's description of Device. With no identification result it runs no checks and
 * returns an empty list. Otherwise it adds either a missing user PDB warning or, when one applies,
 * an outdated description warning, and then a module description warning when one applies. Device
 * must be set before the property is read, as the factory does.
 */
namespace Lanrovel.Engineering.DeviceDrivePlc.Strategies.FunctionExtensions
{
    using System.Collections.Generic;
    using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
    using Lanrovel.Engineering.Device.Contracts.FunctionStrategies;
    using Lanrovel.Engineering.Device.Contracts.Services;
    using Lanrovel.Gui.Information.WarningSections;
    using Lanrovel.Model.Device;
    using global::Engineering.ComponentModel.FunctionStrategies;

    /// <inheritdoc />
    /// <summary>
    /// Provides access to the device description status.
    /// </summary>
    internal class DeviceDescriptionStatusExtension : IDeviceDescriptionStatusExtension
    {
        /// <inheritdoc />
        public ICollection<IWarningSection> WarningSections
        {
            get
            {
                var warningSections = new List<IWarningSection>();
                var identificationResult = SystemManager.GetService<IConnectionManager>()
                    .GetIdentificationResult(Device);
                if (identificationResult == null)
                {
                    return warningSections;
                }

                // The two branches exclude each other, so the outdated description check runs only
                // when the description is a user PDB description.
                if (!NoUserPdbDescriptionSection.IsUserPdbDescription(
                    SystemManager.GetService<IDescriptionManager>().GetDescription(Device)))
                {
                    warningSections.Add(new NoUserPdbDescriptionSection());
                }
                else
                {
                    // CreateWarningSection can return null when nothing applies, so only non-null
                    // sections are added.
                    var oldDescriptionSection = OldDeviceDescriptionSection.CreateWarningSection(
                        Device, identificationResult);
                    if (oldDescriptionSection != null)
                    {
                        warningSections.Add(oldDescriptionSection);
                    }
                }

                // This check runs after either branch, so a device can get two sections, for
                // example a missing user PDB warning plus a module warning.
                var deviceModuleDescriptionSection =
                    DeviceModuleDescriptionSection.CreateWarningSection(Device, identificationResult);
                if (deviceModuleDescriptionSection != null)
                {
                    warningSections.Add(deviceModuleDescriptionSection);
                }

                return warningSections;
            }
        }

        /// <inheritdoc />
        public IDevice Device { get; set; }

        /// <inheritdoc />
        public object Context { get; set; }
    }
}
