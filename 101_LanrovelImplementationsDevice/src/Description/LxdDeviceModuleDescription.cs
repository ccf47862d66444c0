/*
 * Common base for module description wrappers. Subclasses supply the module element through
 * LxdDeviceModuleBase, and the slot type, display name, checksum, product name and root element
 * are read through it on each access.
 */
using System.IO;
using Lanrovel.Engineering;
using DorsaVo;
using Lanrovel.Model.Device;

namespace Lanrovel.Implementations.Device.Description
{
    /// <summary>
    /// This class wraps a LanrovelXmlDescription-File.
    /// It is intended to be handled from an assembly independent to the LanrovelXmlDescription-Format.
    /// </summary>
    internal abstract class LxdDeviceModuleDescription : LxdDescription, IDeviceModuleDescription
    {
        protected LxdDeviceModuleDescription(LXDDeviceModuleBase lxdDeviceModuleBase, FileInfo descriptionFile)
            : base(lxdDeviceModuleBase.EnclosingLXD, descriptionFile)
        {
            // Identity is fixed from the element passed to the constructor, so it does not follow
            // a module element that ResolvePreview swaps in later.
            Identity = new DescriptionIdentity(lxdDeviceModuleBase.Identity.LanrovelSoftwareIdentification);

            // Only an LXDDeviceModule element marks the description active; any other module
            // element, such as a passive one, leaves IsActiveModule false.
            if (lxdDeviceModuleBase is LXDDeviceModule)
            {
                IsActiveModule = true;
            }
        }

        public abstract LXDDeviceModuleBase LxdDeviceModuleBase
        {
            get;
        }

        public virtual string SlotType
        {
            get { return LxdDeviceModuleBase.SlotType; }
        }

        public string DisplayName
        {
            // The display name is the module's order number, not its product name.
            get { return LxdDeviceModuleBase.Identity.OrderNumber; }
        }

        public bool IsActiveModule
        {
            get; private set;
        }

        /// <inheritdoc />
        public IDescriptionIdentity Identity
        {
            get; private set;
        }

        public override LXDElement RootElement
        {
            get { return LxdDeviceModuleBase; }
        }

        public uint IdentificationChecksum
        {
            get { return GetChecksum(LxdDeviceModuleBase.Identity.LanrovelSoftwareIdentification); }
        }

        public string ProductName
        {
            get { return LxdDeviceModuleBase.Identity.ProductName; }
        }
    }
}
