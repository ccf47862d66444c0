using DorsaVo;
using Lanrovel.Engineering.Ldp;
using Lanrovel.Model.Device;

namespace Lanrovel.Engineering.Device.Contracts.Services
{
    /// <summary>
    /// Gives the LXD document of a device or module and the LDP package a description comes from.
    /// </summary>
    public interface ILxdDescriptionManager
    {
        LXDDevice GetLxd(IDevice device);

        LXDDeviceModuleBase GetLxd(IDeviceModule deviceModule);

        LXD GetLxd(IDescription description);

        LDP GetLdp(IDescription description);

        /// <summary>The LXD element (device or module) behind a description.</summary>
        LXDElement GetLxdElement(IDescription description);

        /// <summary>Creates a device description from the LXD of a document package.</summary>
        IDeviceDescription CreateDeviceDescription(LDP ldp, DescriptionSource descriptionSource = DescriptionSource.Unknown);

        /// <summary>Creates a description from an LXD held in memory (an application document); null for other documents.</summary>
        IDescription CreateDescription(LXD lxd);

        /// <summary>Creates an application description from the first application document of a package; null when it holds none.</summary>
        IApplicationDescription CreateApplicationDescription(LDP ldp, bool suppressResolvePreview);

        /// <summary>Exports the data files whose names match the regular expression from the description package of the device into the folder.</summary>
        void ExportDataFilesFromRelatedLDP(IDevice device, string fileNamePattern, string targetDirectory);
    }
}
