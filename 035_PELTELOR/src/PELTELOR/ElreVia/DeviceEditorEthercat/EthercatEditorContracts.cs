// The EtherCAT editor's contracts of namespace PELTELOR.ElreVia.DeviceEditorEthercat (declared by no part),
// written from their callers in 035, called members only.
using System;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorEthercat
{
    /// <summary>A device description converter that the EtherCAT import (ETCDeviceDescriptionConverter) hands
    /// the description files on to; the host asks it which device types it answers and whether a converted
    /// file needs an update.</summary>
    public interface IAdditionalEtherCATDevDescConverter
    {
        uint[] ResponsibleDeviceTypes { get; }

        bool CheckUpdateExternalConverterFile(Version PluginVersionInstalled, IDeviceDescription devdesc);
    }
}
