using PELTELOR.ElreVia.DeviceObject;
using System;

using System.Collections.Generic;

namespace Lanrovel.PlcDesigner.OEMcustomization.Plugin.StandardWizard
{
    /// <summary>
    /// Entry for the coumbo box containing all device descriptions with the same device identification.
    /// This object also contains a list pointing to the available versions (sorted).
    /// </summary>
    class DeviceDescriptionEntry
    {
        private List<IDeviceDescription> _deviceDescriptions;
        private SortedList<string, DeviceDescriptionVersionEntry> _versionList = new SortedList<string, DeviceDescriptionVersionEntry>(new VersionCompare());
        /// <summary>
        /// Each version may appear only once: SortedList.Add throws ArgumentException on a
        /// duplicate version string.
        /// </summary>
        public DeviceDescriptionEntry(List<IDeviceDescription> deviceDescriptions)
        {
            _deviceDescriptions = deviceDescriptions;
            foreach (IDeviceDescription deviceDescription in DeviceDescriptions)
            {
                _versionList.Add(deviceDescription.DeviceIdentification.Version, new DeviceDescriptionVersionEntry(deviceDescription));
            }
        }

        public IList<DeviceDescriptionVersionEntry> SortedVersions
        {
            get { return _versionList.Values; }
        }

        public List<IDeviceDescription> DeviceDescriptions
        {
            get { return _deviceDescriptions; }
        }

        public override string ToString()
        {
            // Name and vendor come from the highest version; an empty list makes Values[0] throw.
            return string.Format("{0} ({1})", _versionList.Values[0].DeviceDescription.DeviceInfo.Name, _versionList.Values[0].DeviceDescription.DeviceInfo.Vendor);
        }

    }
}
