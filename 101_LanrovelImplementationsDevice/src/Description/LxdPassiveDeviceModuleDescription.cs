using System.IO;
using DorsaVo;

namespace Lanrovel.Implementations.Device.Description
{
    /// <summary>
    /// This class wraps a <see cref="LXDPassiveDeviceModule"/> from an LanrovelXmlDescription-File
    /// to be handled from an assembly independent to the LanrovelXmlDescription-Format.
    /// </summary>
    internal class LxdPassiveDeviceModuleDescription : LxdDeviceModuleDescription
    {
        public LxdPassiveDeviceModuleDescription(LXDPassiveDeviceModule lxdPassiveDeviceModule, FileInfo descriptionFile)
            : base(lxdPassiveDeviceModule, descriptionFile)
        {
            // Unlike the active module, ResolvePreview is not overridden here, so this reference
            // stays on the element given at construction.
            LxdPassiveDeviceModule = lxdPassiveDeviceModule;
        }

        /// <summary>
        /// Access to the lxd description from which this object is created.
        /// </summary>
        public LXDPassiveDeviceModule LxdPassiveDeviceModule
        {
            get; private set;
        }

        /// <inheritdoc />
        public override LXDDeviceModuleBase LxdDeviceModuleBase
        {
            get { return LxdPassiveDeviceModule; }
        }
    }
}
