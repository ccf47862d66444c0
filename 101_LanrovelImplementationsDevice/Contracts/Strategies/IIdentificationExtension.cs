using System.Collections.ObjectModel;
using Lanrovel.Model.Device;
using Lanrovel.Model.Device.Identification;

namespace Lanrovel.Engineering.Device.Contracts.Strategies
{
    /// <summary>
    /// Extends the description and the module list that an identification found (modular devices
    /// build their menus from the modules).
    /// </summary>
    public interface IIdentificationExtension
    {
        IDeviceDescription GetDeviceDescription(IIdentificationResult identificationResult);

        ReadOnlyCollection<IDeviceModuleIdentificationResult> GetDeviceModuleDescriptions(IIdentificationResult identificationResult);

        IDeviceDescription CreateDescriptionExtensions(IDeviceDescription deviceDescription, IDeviceModuleDescription[] deviceModuleDescriptions);
    }
}
