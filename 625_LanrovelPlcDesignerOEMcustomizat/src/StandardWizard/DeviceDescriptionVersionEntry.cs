/*
 * Wraps one device description for a version list and displays as "V" plus its version.
 */
using PELTELOR.ElreVia.DeviceObject;

using System;


namespace Lanrovel.PlcDesigner.OEMcustomization.Plugin.StandardWizard
{
    class DeviceDescriptionVersionEntry
    {
        private IDeviceDescription _deviceDescription;
        public DeviceDescriptionVersionEntry(IDeviceDescription deviceDescription)
        {
            _deviceDescription = deviceDescription;
        }

        public IDeviceDescription DeviceDescription
        {
            get { return _deviceDescription; }
        }

        public override string ToString()
        {
            return string.Format("V{0}", _deviceDescription.DeviceIdentification.Version);
        }
    }
}
