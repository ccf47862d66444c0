// The part's own device, bus and sync manager numbers that its files name and no file declares (written
// from their callers). EtherCAT devices and their connectors carry the same numbers: master 64, slave 65,
// module 68 (ETCConstants.MASTER_TYPE, SLAVE_TYPE, MODULE_TYPE).
namespace PELTELOR.ElreVia.Ethercat
{
    /// <summary>The connector module types (and device types) the notification code compares with.</summary>
    public static class ETCBusType
    {
        public const int Master = ETCConstants.MASTER_TYPE;
        public const int Slave = ETCConstants.SLAVE_TYPE;
        public const int Module = ETCConstants.MODULE_TYPE;
    }

    /// <summary>The device types of the EtherCAT master and slave.</summary>
    public enum ETCDeviceType
    {
        EtherCATMaster = ETCConstants.MASTER_TYPE,
        EtherCATSlave = ETCConstants.SLAVE_TYPE
    }

    /// <summary>The device types the device description converter gives the descriptions it builds.</summary>
    public enum EtherCATDeviceType
    {
        EtherCAT = ETCConstants.SLAVE_TYPE,
        GenericModuleType = ETCConstants.MODULE_TYPE,
        BusCouplerModularDevice = ETCConstants.MODULE_TYPE_PARENT
    }

    /// <summary>An FMMU's access (ETCStructMMUChannel.byAccess): the dialog's read and write flags.</summary>
    public enum EthercatAccess : byte
    {
        Read = ETCConstants.ETC_FMMUINPUT,
        Write = ETCConstants.ETC_FMMUOUTPUT
    }

    /// <summary>A sync manager's type (ETCStructSyncChannel.byType) as the sync manager dialog sets it: inputs 0,
    /// outputs 1, the mailboxes 2 and 3, and 10 and 11 (0x0a, 0x0b) for inputs and outputs whose PDOs may change.</summary>
    public enum SyncType : byte
    {
        Inputs = ETCConstants.ETC_SMINPUT,
        Outputs = ETCConstants.ETC_SMOUTPUT,
        MailboxOut = 2,
        MailboxIn = 3,
        DynamicInputs = 10,
        DynamicOutputs = 11,
        Unknown = 0xFF
    }

    /// <summary>The process data page's names of the sync manager types above.</summary>
    public enum EthercatSyncType : byte
    {
        In = SyncType.Inputs,
        Out = SyncType.Outputs,
        InFixed = SyncType.DynamicInputs,
        OutFixed = SyncType.DynamicOutputs
    }

    /// <summary>The mailbox type of a slave's answer; Unknown while none came.</summary>
    public enum ETCServiceType : byte
    {
        Unknown = 0
    }

    /// <summary>The service of a CoE header (its upper four bits, as the header's second byte holds them).</summary>
    public enum EtherCATCANOpenService : byte
    {
        /// <summary>An SDO information answer (service 8).</summary>
        SDOINFO_Res = 0x80
    }
}

namespace PELTELOR.ElreVia.Ethercat
{
    /// <summary>The device and connector module types of the EtherCAT master, its modules and the CoE modular
    /// devices' modules (the latter numbers of this part, as in ETCConstants).</summary>
    public static class EtherCATConstants
    {
        public const int DeviceType_Master = ETCConstants.MASTER_TYPE;
        public const int DeviceType_ModuleEtherCAT = ETCConstants.MODULE_TYPE;
        public const int DeviceType_ModuleCoE = 4420;
        public const int DeviceType_ModularCoE = 4421;
    }
}
