using System;
using System.CodeDom.Compiler;
using System.Xml.Serialization;

namespace PELTELOR.ElreVia.Ethercat.EtherCATConfigClass
{
    [Serializable]
    [GeneratedCode("xsd", "4.6.1590.0")]
    [XmlType(AnonymousType = true)]
    public enum ECatCmdTypeRequires
    {
        frame = 0,
        cycle = 1
    }

    [Serializable]
    [GeneratedCode("xsd", "4.6.1590.0")]
    [XmlType(AnonymousType = true)]
    public enum ECatCmdTypeValidateType
    {
        EQ = 0,
        NOT_EQ = 1,
        EQ_OR_G = 2,
        EQ_OR_L = 3,
        G = 4,
        L = 5,
        NONE = 6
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
        Item01 = 4
    }

    [Serializable]
    [GeneratedCode("xsd", "4.6.1590.0")]
    [XmlType(AnonymousType = true)]
    public enum EtherCATConfigConfigCyclicFrameCmdState
    {
        INIT = 0,
        PREOP = 1,
        SAFEOP = 2,
        OP = 3
    }

    [Serializable]
    [GeneratedCode("xsd", "4.6.1590.0")]
    [XmlType(AnonymousType = true)]
    public enum EtherCATConfigConfigSlaveMailboxProtocol
    {
        AoE = 0,
        EoE = 1,
        CoE = 2,
        SoE = 3,
        FoE = 4,
        VoE = 5
    }

    [Serializable]
    [GeneratedCode("xsd", "4.6.1590.0")]
    [XmlType(AnonymousType = true)]
    public enum EtherCATConfigConfigSlaveMailboxSoEInitCmdTransition
    {
        PS = 0,
        SO = 1,
        SP = 2,
        OP = 3,
        OS = 4
    }

    [Serializable]
    [GeneratedCode("xsd", "4.6.1590.0")]
    [XmlType(AnonymousType = true)]
    public enum EtherCATConfigConfigSlavePreviousPortPort
    {
        B = 0,
        C = 1,
        D = 2
    }

    [Serializable]
    [GeneratedCode("xsd", "4.6.1590.0")]
    [XmlType(IncludeInSchema = false)]
    public enum ItemsChoiceType
    {
        Addr = 0,
        Ado = 1,
        Adp = 2
    }

    [Serializable]
    [GeneratedCode("xsd", "4.6.1590.0")]
    [XmlType(IncludeInSchema = false)]
    public enum ItemsChoiceType1
    {
        RxPdo = 0,
        TxPdo = 1
    }

    [Serializable]
    [GeneratedCode("xsd", "4.6.1590.0")]
    [XmlType(IncludeInSchema = false)]
    public enum ItemsChoiceType2
    {
        Addr = 0,
        Ado = 1,
        Adp = 2
    }

    [Serializable]
    [GeneratedCode("xsd", "4.6.1590.0")]
    [XmlType(AnonymousType = true)]
    public enum SyncManagerSettingsType
    {
        MBoxOut = 0,
        MBoxIn = 1,
        Outputs = 2,
        Inputs = 3
    }

    [Serializable]
    [GeneratedCode("xsd", "4.6.1590.0")]
    public enum TransitionType
    {
        II = 0,
        IP = 1,
        PP = 2,
        PO = 3,
        PS = 4,
        PI = 5,
        SS = 6,
        SP = 7,
        SO = 8,
        SI = 9,
        OS = 10,
        OP = 11,
        OI = 12,
        IB = 13,
        BI = 14
    }
}
