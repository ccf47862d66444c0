/*
 * Reports a device's description warnings from the information data element the project manager
 * keeps for that device. Both public methods share one lookup, and whichever runs first fills the
 * stored warning sections.
 */
using Lanrovel.Engineering;
using Lanrovel.Engineering.Device.Contracts.FunctionStrategies;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.ProjectManager.Contracts.Services;
using Lanrovel.Model.Device;
using Lanrovel.Model.ProjectManager;
using System.Collections.Generic;

namespace Lanrovel.Implementations.Device.Components
{
    [Component]
    internal class DescriptionWarnings : IDescriptionWarnings
    {
        public bool HasWarnings(IDevice device)
        {
            var dataElement = GetDataElement(device);
            return dataElement.HasWarnings;
        }

        public IEnumerable<IWarningSection> GetWarnings(IDevice device)
        {
            var dataElement = GetDataElement(device);
            return dataElement.WarningSections;
        }

        private static InformationDataElement GetDataElement(IDevice device)
        {
            // The cast throws if the device is not also a project element.
            var dataElement = SystemManager.GetService<IProjectManager>().GetDataElement<InformationDataElement>((IProjectElement)device);

            // Fills the sections once, from the device's description status extension or as an
            // empty list if it has none. Later calls reuse them, and callers never see null.
            if (dataElement.WarningSections == null)
            {
                var extension = SystemManager.FunctionStrategyManager.GetFunctionStrategy<IDeviceDescriptionStatusExtension>(device);

                if (extension == null)
                {
                    dataElement.WarningSections = new List<IWarningSection>();
                }
                else
                {
                    dataElement.WarningSections = extension.WarningSections;
                }
            }

            return dataElement;
        }
    }
}
