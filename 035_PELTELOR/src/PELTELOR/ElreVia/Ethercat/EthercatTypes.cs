/*
 * Shared enums, plain structs and integer constants for the EtherCAT code. They carry values only
 * and hold no logic.
 */
namespace PELTELOR.ElreVia.Ethercat
{
    /// <summary>
    /// Logical read, logical write and logical read-write command kinds for cyclic data.
    /// </summary>
    internal enum CyclicDataCmdType
    {
        CmdTypeLRD = 0,
        CmdTypeLWR = 1,
        CmdTypeLRW = 2
    }

    public enum EL69xx
    {
        EL6900 = 0,
        EL6910 = 1,
        EK1960 = 2,
        // The EP6910 takes the EL6910's CRC layout (EL69xxProject).
        EP6910 = 3
    }

    /// <summary>
    /// Plain value type with internal fields, so assigning it copies every member.
    /// </summary>
    internal struct ETCStructMMUChannel
    {
        internal uint dwGlobStartAdr;
        internal uint uiLength;
        internal byte byStartBit;
        internal byte byEndBit;
        internal uint uiPhysStartAdr;
        internal byte byLogicalStartBit;
        internal byte byAccess;
        internal uint dwFlags;
    }

    internal struct ETCStructSyncChannel
    {
        internal uint uiPhysStartAdr;
        internal uint uiLength;
        internal byte byFlagTypeDir;
        internal byte byFlagEvent;
        internal byte byFlagCtrl;
        internal byte byType;
        internal byte byVirtual;
        internal byte byOpOnly;
    }

    /// <summary>
    /// Backed by ushort so that a value fits a 16-bit field; the member at 0 asks only for object
    /// counts, and the others name which object list to return.
    /// </summary>
    internal enum ETC_SDO_INFO_LIST_TYPE : ushort
    {
        GetNumberOfObjects = 0,
        AllObjects = 1,
        MappableRxPDO = 2,
        MappableTxPDO = 3,
        ReplacementObjects = 4,
        StartupObjects = 5
    }

    internal enum ETC_SDO_INFO_OBJECT_CODE
    {
        /// <summary>
        /// 7, 8 and 9 are the CANopen object codes for a variable, an array and a record.
        /// </summary>
        ObjectCode_Variable = 7,
        ObjectCode_ARRAY = 8,
        ObjectCode_Record = 9
    }

    /// <summary>
    /// Backed by byte; each request has an odd value and its response is that value plus one, while
    /// the error request, 7, has no response member.
    /// </summary>
    internal enum ETC_SDO_INFO_REQUESTRESPONSE : byte
    {
        SDO_INFO_GET_OD_LIST_REQUEST = 1,
        SDO_INFO_GET_OD_LIST_RESPONSE = 2,
        SDO_INFO_GET_OBJECT_DESCRIPTION_REQUEST = 3,
        SDO_INFO_GET_OBJECT_DESCRIPTION_RESPONSE = 4,
        SDO_INFO_GET_ENTRY_DESCRIPTION_REQUEST = 5,
        SDO_INFO_GET_ENTRY_DESCRIPTION_RESPONSE = 6,
        SDO_INFO_GET_ERROR_REQUEST = 7
    }

    internal enum EndCompoundType
    {
        MasterChange = 0,
        ModularChange = 1,
        LogicalDeviceChange = 2,
        RemoveTaskCall = 3,
        ModuleChange = 4
    }

    internal static class ModuleTypeIds
    {
        internal const int EthMaster = 64;
        internal const int EthSlave = 65;
        internal const int EthExplicit = 67;
        internal const int PciMaster = 256;
        internal const int PciSlave = 257;
    }

    /// <summary>
    /// The cell renderer and editor switch on these values; Undefined has no case there, so it is
    /// neither drawn nor edited.
    /// </summary>
    public enum MyGenericCellDataType
    {
        Undefined = 0,
        Range32 = 1,
        FixedChoice = 2,
        Real = 3,
        String = 4,
        Decimal = 5
    }

    internal enum PDOTYPE
    {
        RX = 0,
        TX = 1,
        // UpdateParameterFactory's name of the slave's input PDOs (those the slave transmits).
        PDO_TYPE_INPUT = TX
    }
}
