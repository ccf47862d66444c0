namespace PELTELOR.ElreVia.ProfinetIO
{
    // The numbers the PROFINET device scan works with, written from the scan's callers (DeviceScanner,
    // DevicePNIOScanFactory, ScanResult, DevdescUtil). The device and connector kinds are the module types of the
    // PROFINET connectors (ModuleType) and of the IO-Link connectors (IOLinkConstants).

    /// <summary>The scan service of the controller: the module type of its connector, which the scan service looks up.</summary>
    internal enum UserServices : ushort
    {
        SCAN_PN = 80
    }

    /// <summary>The kinds of the scanned devices (the scanner's iDeviceType) and of their connectors.</summary>
    internal static class DeviceType
    {
        internal const int I_DEVICE_PNIO_MASTER = 80;
        internal const int I_DEVICE_PNIO_SLAVE = 81;
        internal const int I_DEVICE_PNIO_MODULE = 82;
        internal const int I_DEVICE_PNIO_ADAPTER = 83;
        internal const int I_DEVICE_PNIO_SUBMODULE = 84;
        internal const int I_DEVICE_IOLINKMASTER = 160;
        internal const int I_DEVICE_IOLINKDEVICE = 162;
    }

    /// <summary>The device kinds of the scan's result items and of the descriptions' categories.</summary>
    internal enum IprotDevTypes
    {
        ProfinetDevice = DeviceType.I_DEVICE_PNIO_SLAVE,
        ProfinetModule = DeviceType.I_DEVICE_PNIO_MODULE,
        ProfinetSubModule = DeviceType.I_DEVICE_PNIO_SUBMODULE,
        IOLINK = DeviceType.I_DEVICE_IOLINKDEVICE
    }

    /// <summary>The connector classes of the device descriptions that the scan matches.</summary>
    internal enum ConnectorClasses
    {
        Module = DeviceType.I_DEVICE_PNIO_MODULE
    }

    /// <summary>
    /// The information of a scanned device, by the parameter IDs of the scan reply: the first five as the general
    /// device scan reads them (038's ScanDeviceFromTarget), the PROFINET ones after them.
    /// </summary>
    internal enum InfoType
    {
        INFO_TYPE_VENDORID = 1,
        INFO_TYPE_PRODUCTID = 2,
        INFO_TYPE_REVISION = 3,
        INFO_TYPE_PRODUCTNAME = 4,
        INFO_TYPE_SLOTNUMBER = 5,
        INFO_TYPE_PNIOSTATIONNAME = 9,
        INFO_TYPE_MAC,
        INFO_TYPE_IP,
        INFO_TYPE_SUBNET,
        INFO_TYPE_GATEWAY,
        INFO_TYPE_STACKVERSION,
        INFO_TYPE_ASSETCODE,
        INFO_TYPE_STATIONCOMMENT,
        INFO_TYPE_INSTANCE,
        INFO_TYPE_DEVICEROLE,
        INFO_TYPE_DATA_EXCHANGE
    }
}

namespace PELTELOR.ElreVia.ProfinetIO
{
    /// <summary>Connector module types of the scan beside those of ModuleType: a module that identifies several devices (its own number).</summary>
    internal enum ModuleTypes : uint
    {
        ModuleType_IdentMultiple = 88
    }

    /// <summary>The modes of the DCP reset to factory settings (PROFINET's ResetToFactory block).</summary>
    internal enum ResetModes
    {
        ResetMode_ApplicationData = 1,
        ResetMode_CommunicationParameter = 2,
        ResetMode_EngineeringParameter = 3,
        ResetMode_AllData = 4,
        ResetMode_Device = 8,
        ResetMode_RestoreData = 9
    }
}
