using System;
using System.CodeDom.Compiler;
using System.Xml.Serialization;

namespace PELTELOR.ElreVia.Ethercat.EtherCATInfoClass
{
    [Serializable]
    [GeneratedCode("xsd", "4.6.1590.0")]
    [XmlType(AnonymousType = true)]
    public enum AccessTypeReadRestrictions
    {
        PreOp = 0,
        PreOP = 1,
        PreOP_SafeOP = 2,
        PreOP_OP = 3,
        SafeOP = 4,
        SafeOP_OP = 5,
        OP = 6
    }

    [Serializable]
    [GeneratedCode("xsd", "4.6.1590.0")]
    [XmlType(AnonymousType = true)]
    public enum AccessTypeWriteRestrictions
    {
        PreOp = 0,
        PreOP = 1,
        PreOP_SafeOP = 2,
        PreOP_OP = 3,
        SafeOP = 4,
        SafeOP_OP = 5,
        OP = 6
    }

    [Serializable]
    [GeneratedCode("xsd", "4.6.1590.0")]
    [XmlType(AnonymousType = true)]
    public enum DeviceTypeMailboxAoEInitCmdTransition
    {
        IP = 0,
        PS = 1,
        SO = 2,
        SP = 3,
        OP = 4,
        OS = 5
    }

    [Serializable]
    [GeneratedCode("xsd", "4.6.1590.0")]
    [XmlType(AnonymousType = true)]
    public enum DeviceTypeMailboxCoEInitCmdTransition
    {
        IP = 0,
        PS = 1,
        SO = 2,
        SP = 3,
        OP = 4,
        OS = 5
    }

    [Serializable]
    [GeneratedCode("xsd", "4.6.1590.0")]
    [XmlType(AnonymousType = true)]
    public enum DeviceTypeMailboxEoEInitCmdTransition
    {
        IP = 0,
        PS = 1,
        SO = 2,
        SP = 3,
        OP = 4,
        OS = 5
    }

    [Serializable]
    [GeneratedCode("xsd", "4.6.1590.0")]
    [XmlType(AnonymousType = true)]
    public enum DeviceTypeMailboxSoEInitCmdTransition
    {
        IP = 0,
        PS = 1,
        SO = 2,
        SP = 3,
        OP = 4,
        OS = 5
    }

    [Serializable]
    [GeneratedCode("xsd", "4.6.1590.0")]
    [XmlType(AnonymousType = true)]
    public enum DeviceTypeSlotsIdentifyModuleBy
    {
        ModuleIdent = 0,
        IdentityObjekt = 1
    }

    [Serializable]
    [GeneratedCode("xsd", "4.6.1590.0")]
    [XmlType(AnonymousType = true)]
    public enum DeviceTypeTypeCheckProductCode
    {
        NONE = 0,
        EQ = 1
    }

    [Serializable]
    [GeneratedCode("xsd", "4.6.1590.0")]
    [XmlType(AnonymousType = true)]
    public enum DeviceTypeTypeCheckRevisionNo
    {
        NONE = 0,
        EQ = 1,
        EQ_OR_G = 2,
        LW_EQ = 3,
        LW_EQ_HW_EQ_OR_G = 4,
        HW_EQ = 5,
        HW_EQ_LW_EQ_OR_G = 6,
        L24_EQ = 7,
        L24_EQ_H8_EQ_OR_G = 8,
        /// <summary>The converter's name for a device that gives no check (its ETCDevice starts with NONE).</summary>
        [XmlIgnore]
        Default = NONE
    }

    [Serializable]
    [GeneratedCode("xsd", "4.6.1590.0")]
    [XmlType(AnonymousType = true)]
    public enum DeviceTypeTypeCheckSerialNo
    {
        NONE = 0,
        EQ = 1
    }

    [Serializable]
    [GeneratedCode("xsd", "4.6.1590.0")]
    [XmlType(AnonymousType = true)]
    public enum DiagnosticsTypeDiagMessageFlagsDiagClass
    {
        error = 0,
        warning = 1,
        information = 2
    }

    [Serializable]
    [GeneratedCode("xsd", "4.6.1590.0")]
    [XmlType(AnonymousType = true)]
    public enum EntryTypeDataTypeDScale
    {
        [XmlEnum("+/-10")]
        Item10 = 0,
        [XmlEnum("0-10")]
        Item010 = 1,
        [XmlEnum("0-20")]
        Item020 = 2,
        [XmlEnum("4-20")]
        Item420 = 3,
        [XmlEnum("0.1°")]
        Item01 = 4,
        [XmlEnum("0-10(16)")]
        Item01016 = 5,
        [XmlEnum("0-20(16)")]
        Item02016 = 6,
        [XmlEnum("4-20(16)")]
        Item42016 = 7,
        [XmlEnum("0.01°")]
        Item001 = 8,
        [XmlEnum("0-5")]
        Item05 = 9,
        [XmlEnum("0-15")]
        Item015 = 10,
        [XmlEnum("0-30")]
        Item030 = 11,
        [XmlEnum("0-50")]
        Item050 = 12,
        [XmlEnum("+/-5")]
        Item5 = 13,
        [XmlEnum("+/-2.5")]
        Item25 = 14,
        [XmlEnum("+/-20")]
        Item20 = 15,
        [XmlEnum("+/-100")]
        Item100 = 16,
        [XmlEnum("0-5(16)")]
        Item0516 = 17,
        [XmlEnum("0-30(16)")]
        Item03016 = 18,
        [XmlEnum("0-50(16)")]
        Item05016 = 19,
        [XmlEnum("+/-75mV")]
        Item75mV = 20
    }

    [Serializable]
    [GeneratedCode("xsd", "4.6.1590.0")]
    [XmlType(AnonymousType = true)]
    public enum EntryTypeDataTypeSwapData
    {
        Swap_HB_LB = 0,
        Swap_HW_LW = 1,
        Swap_HB_LB_HW_LW = 2
    }

    [Serializable]
    [GeneratedCode("xsd", "4.6.1590.0")]
    public enum EtherCATPLoadType
    {
        SwitchingRegulator = 0,
        Resistor = 1,
        LowDropoutRegulator = 2
    }

    [Serializable]
    [GeneratedCode("xsd", "4.6.1590.0")]
    [XmlType(AnonymousType = true)]
    public enum InfoTypeExecutionUnitType
    {
        PRIMARY = 0,
        SECONDARY = 1,
        NONE = 2
    }

    [Serializable]
    [GeneratedCode("xsd", "4.6.1590.0")]
    [XmlType(AnonymousType = true)]
    public enum InfoTypePortType
    {
        MII = 0,
        EBUS = 1,
        NONE = 2
    }

    [Serializable]
    [GeneratedCode("xsd", "4.6.1590.0")]
    [XmlType(AnonymousType = true)]
    public enum InfoTypeStationAliasSupported
    {
        NO_SUPPORT = 0,
        REGISTER_SUPPORT = 1,
        PROCESSDATA_SUPPORT = 2
    }

    [Serializable]
    [GeneratedCode("xsd", "4.6.1590.0")]
    [XmlType(IncludeInSchema = false)]
    public enum ItemChoiceType
    {
        Image16x14 = 0,
        ImageData16x14 = 1,
        ImageFile16x14 = 2
    }

    [Serializable]
    [GeneratedCode("xsd", "4.6.1590.0")]
    [XmlType(IncludeInSchema = false)]
    public enum ItemChoiceType1
    {
        Image16x14 = 0,
        ImageData16x14 = 1,
        ImageFile16x14 = 2
    }

    [Serializable]
    [GeneratedCode("xsd", "4.6.1590.0")]
    [XmlType(IncludeInSchema = false)]
    public enum ItemChoiceType2
    {
        Image16x14 = 0,
        ImageData16x14 = 1,
        ImageFile16x14 = 2
    }

    [Serializable]
    [GeneratedCode("xsd", "4.6.1590.0")]
    [XmlType(IncludeInSchema = false)]
    public enum ItemChoiceType3
    {
        Data = 0,
        DataString = 1,
        DataUDINT = 2,
        DataUINT = 3
    }
}
