using System.IO;
using DorsaVo;

namespace Lanrovel.Implementations.Device.Description
{
    /// <summary>
    /// This class wraps a <see cref="LXDDeviceModule"/> from an LanrovelXmlDescription-File
    /// to be handled from an assembly independent to the LanrovelXmlDescription-Format.
    /// </summary>
    internal class LxdActiveDeviceModuleDescription : LxdDeviceModuleDescription
    {
        public LxdActiveDeviceModuleDescription(LXDDeviceModule lxdDeviceModule, FileInfo descriptionFile)
            : base(lxdDeviceModule, descriptionFile)
        {
            // Keeps a typed reference next to the base-typed one so callers need no cast.
            LxdDeviceModule = lxdDeviceModule;
        }

        public override void ResolvePreview()
        {
            base.ResolvePreview();
            // After the full package is loaded the module must point into the new tree, otherwise
            // it would still reference the preview element.
            LxdDeviceModule = Lxd.DeviceModule;
        }

        /// <summary>
        /// Access to the lxd description from which this object is created.
        /// </summary>
        public LXDDeviceModule LxdDeviceModule
        {
            get; private set;
        }

        /// <inheritdoc />
        public override LXDDeviceModuleBase LxdDeviceModuleBase
        {
            get { return LxdDeviceModule; }
        }
    }
}
