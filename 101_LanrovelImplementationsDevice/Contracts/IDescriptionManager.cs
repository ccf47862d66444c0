using System.Collections.Generic;
using Lanrovel.Model.Device;

namespace Lanrovel.Engineering.Device.Contracts.Services
{
    /// <summary>
    /// Holds the index of the device descriptions and the description of each device and module.
    /// </summary>
    public interface IDescriptionManager
    {
        void LoadDescriptionIndex();

        IDeviceDescription GetDescription(IDevice device);

        IDeviceModuleDescription GetDescription(IDeviceModule deviceModule);

        IApplicationDescription GetDescription(IApplication application);

        ReadOnlyCollection<IDeviceDescription> DeviceDescriptions { get; }

        ReadOnlyCollection<IApplicationDescription> ApplicationDescriptions { get; }

        ReadOnlyCollection<IDeviceModuleDescription> GetDeviceModuleDescriptions(IDeviceDescription deviceDescription);

        ReadOnlyCollection<ISlotDescription> GetSlotDescriptions(IDeviceDescription deviceDescription);

        void ResolvePreview(IDescription description);

        /// <summary>The description package file (*.ldp) the description was read from; null when unknown.</summary>
        System.IO.FileInfo GetDescriptionFile(IDescription description);
    }
}
