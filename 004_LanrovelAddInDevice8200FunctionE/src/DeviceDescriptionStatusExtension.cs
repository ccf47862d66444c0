/*
 * Computes the warning sections for Device anew on every read of WarningSections. It fetches the
 * device's identification result from the connection manager and passes it, with the device, to
 * two section builders in turn, keeping each section they return. Device must be set before the
 * property is read.
 */
namespace Lanrovel.AddIn.Device8200.FunctionExtensions
{
    using Engineering;
    using Engineering.Device.Contracts.FunctionStrategies;
    using Engineering.ConnectionManager.Contracts.Services;
    using Gui.Information.WarningSections;

    /// <summary>
    /// Creates warning section described by <see cref="IDeviceDescriptionStatusExtension"/>,
    /// if the device descriptions are outdated.
    /// </summary>
    internal class DeviceDescriptionStatusExtension : IDeviceDescriptionStatusExtension
    {
        /// <inheritdoc />
        public Model.Device.IDevice Device { get; set; }

        /// <inheritdoc />
        public object Context { get; set; }

        /// <inheritdoc />
        public System.Collections.Generic.ICollection<IWarningSection> WarningSections
        {
            get
            {
                var sections = new System.Collections.Generic.List<IWarningSection>();

                var idResult = SystemManager.GetService<IConnectionManager>().GetIdentificationResult(Device);
                // Without an identification result there is nothing to compare, so an empty list
                // is returned rather than null.
                if (idResult == null)
                {
                    return sections;
                }

                // process Firmware->FDR
                IWarningSection section = OldDeviceDescriptionSection.CreateWarningSection(Device, idResult);
                // Null sections are skipped, so the list holds zero, one or two entries.
                if (section != null)
                {
                    sections.Add(section);
                }

                // process Firmware->DMF
                section = DeviceModuleDescriptionSection.CreateWarningSection(Device, idResult);
                if (section != null)
                {
                    sections.Add(section);
                }

                return sections;
            }
        }
    }
}
