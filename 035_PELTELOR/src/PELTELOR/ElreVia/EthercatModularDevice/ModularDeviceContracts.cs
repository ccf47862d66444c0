// The modular-device contracts of the EtherCAT editor (declared by no part), written from their callers:
// the profile plug-ins of 035 (Balluf, BRC, Murr, ...), 571's and 279's profiles implement them, and
// ModularDeviceManager reads them to build the slave's PDO and SDO lists.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.EthercatModularDevice
{
    /// <summary>Data types of a dictionary object. The first seven are the ones the modular device
    /// manager turns into data type names; the others are the names profiles of other versions use for them.</summary>
    public enum EthercatType
    {
        UNDEFINED = 0,
        BIT = 1,
        BOOL = 2,
        USINT = 3,
        UINT = 4,
        UDINT = 5,
        BIT_ARRAY = 6,
        ULINT = 7,
        Bit = BIT, UnsignedBit = BIT, SignedBit = BIT,
        Bool = BOOL, BOOLEAN = BOOL, Boolean = BOOL,
        BYTE = USINT, Byte = USINT, UnsignedByte = USINT, BitArray8 = USINT, INTEGER8 = USINT, Integer8 = USINT,
        WORD = UINT, Word = UINT, UnsignedWord = UINT, Int = UINT, INTEGER16 = UINT, Integer16 = UINT,
        DWORD = UDINT, Udint = UDINT, UnsignedDoubleWord = UDINT, DInt = UDINT, DINT = UDINT, INTEGER32 = UDINT, Integer32 = UDINT,
        ULInt = ULINT, LINT = ULINT,
        OCTET_STRING = BIT_ARRAY, OctetString = BIT_ARRAY, DomainType = BIT_ARRAY, String = BIT_ARRAY, HEX_DATA = BIT_ARRAY,
    }

    /// <summary>Direction of a PDO: RX is received by the slave (outputs, sync manager 2), TX sent by it
    /// (inputs, sync manager 3); the other names are those of other versions.</summary>
    public enum EthercatPDOType
    {
        RX = 0,
        TX = 1,
        Rx = RX, RX_PDO = RX, RxPDO = RX, RxPdo = RX, Receive = RX, Output = RX, Outputs = RX, Out = RX, OUTPUT_PDO = RX,
        Tx = TX, TX_PDO = TX, TxPDO = TX, TxPdo = TX, Transmit = TX, Input = TX, Inputs = TX, INPUT_PDO = TX,
    }

    public interface IDictionaryObject
    {
        uint Index { get; set; }
        ushort SubIndex { get; set; }
        EthercatType Type { get; set; }
        uint BitSize { get; set; }
        string Name { get; set; }
    }

    public interface IDictionaryObject2 : IDictionaryObject
    {
        bool DependOnSlot { get; set; }
        bool DependOnSlotGroup { get; set; }
    }

    public interface ISDO : IDictionaryObject
    {
        bool IsCompleteAccess { get; set; }
        object Data { get; set; }
    }

    public interface ISDO2 : ISDO, IDictionaryObject2
    {
        bool Changeable { get; set; }
        object ResetValue { get; set; }
    }

    public interface IPDO : IDictionaryObject
    {
        List<IDictionaryObject> Entries { get; set; }
        EthercatPDOType IOType { get; set; }
        void CreateEntry(uint index, ushort subindex, string name, Type dataType);
    }

    public interface IPDO2 : IPDO
    {
        bool IsFixed { get; set; }
        bool IsMandatory { get; set; }
    }

    public interface IPDO3 : IPDO2
    {
        bool IsMappingVisible { get; }
    }

    public interface IPDO4 : IPDO3, IDictionaryObject2
    {
    }

    /// <summary>The PDOs and SDOs a modular slave gets from its modules.</summary>
    public interface IModularDeviceProfile
    {
        List<IPDO> PDOList { get; }
        List<ISDO> SDOList { get; }
    }

    /// <summary>A plug-in (found by the component manager) that builds the profile of a modular slave.</summary>
    public interface IModularDeviceProfileFactory
    {
        IModularDeviceProfile CreateProfile(IDeviceObject device);
    }
}
