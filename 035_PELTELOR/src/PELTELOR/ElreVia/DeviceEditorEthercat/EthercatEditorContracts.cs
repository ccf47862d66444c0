// The EtherCAT editor's contracts of namespace PELTELOR.ElreVia.DeviceEditorEthercat (declared by no part),
// written from their callers in 035, called members only.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Device;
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

    /// <summary>Direction of a slave's process data object: RX is received by the slave (outputs), TX sent by it (inputs).</summary>
    public enum ECATPdoType
    {
        RX = 0,
        TX = 1
    }

    /// <summary>One mapped entry of a slave's process data object.</summary>
    public interface IECATPdoItemEntry
    {
        uint Index { get; }
        byte SubIndex { get; }
        string Name { get; }
        string DataType { get; }
        IDictionary<string, string> MappedVariable { get; }
        string IECAddress { get; }
    }

    /// <summary>A process data object of a slave with its mapped entries.</summary>
    public interface IECATPdoItem
    {
        uint Index { get; }
        ECATPdoType PdoType { get; }
        bool Mandatory { get; }
        bool Fixed { get; }
        bool Virtual { get; }
        Guid ModuleGuid { get; }
        string Name { get; }
        IList<IECATPdoItemEntry> MappedItems { get; }
    }

    /// <summary>The EtherCAT state machine's states, valued as the slave's AL status reports them.</summary>
    public enum EtcOpModes
    {
        Init = 1,
        PreOperational = 2,
        Bootstrap = 3,
        SafeOperational = 4,
        Operational = 8
    }

    /// <summary>A customization hook: true keeps the modular-device update from running for the device.</summary>
    public delegate bool SuppressCallModularChange(int nProjectHandle, Guid objectGuid, IDeviceIdentification deviceIdentification);
}
