using System;
using System.Xml.Serialization;

namespace PELTELOR.ElreVia.Ethercat.EtherCATConfigClass
{
    // The ENI (EtherCAT network information) types that EthercatConfig.cs and the editor name and
    // no file declares, written from their callers as plain XmlSerializer classes.

    /// <summary>One EtherCAT init command: the transitions it runs in, its command, address
    /// (Adp/Ado, or the logical Addr), data or data length, and an optional validation.</summary>
    [Serializable]
    public class ECatCmdType
    {
        public string Comment;

        [XmlElement("Transition")]
        public TransitionType[] Transition;

        public bool BeforeSlave;

        [XmlIgnore]
        public bool BeforeSlaveSpecified;

        public ECatCmdTypeRequires Requires;

        [XmlIgnore]
        public bool RequiresSpecified;

        public int Cmd;

        [XmlElement("Adp", typeof(int))]
        [XmlElement("Ado", typeof(int))]
        [XmlElement("Addr", typeof(int))]
        [XmlChoiceIdentifier("ItemsElementName")]
        public int[] Items;

        [XmlElement("ItemsElementName")]
        [XmlIgnore]
        public ItemsChoiceType[] ItemsElementName;

        /// <summary>The data (byte[]) or only its length (int).</summary>
        [XmlElement("Data", typeof(byte[]), DataType = "hexBinary")]
        [XmlElement("DataLength", typeof(int))]
        public object Item;

        public int Cnt;

        [XmlIgnore]
        public bool CntSpecified;

        public int Retries;

        [XmlIgnore]
        public bool RetriesSpecified;

        [XmlElement("Validate")]
        public ECatCmdTypeValidate Item1;
    }

    /// <summary>The expected answer of an init command.</summary>
    [Serializable]
    [XmlType(AnonymousType = true)]
    public class ECatCmdTypeValidate
    {
        [XmlElement(DataType = "hexBinary")]
        public byte[] Data;

        [XmlElement(DataType = "hexBinary")]
        public byte[] DataMask;

        public int Timeout;

        [XmlAttribute]
        public ECatCmdTypeValidateType Type;
    }

    /// <summary>A mailbox init command (CoE, SoE, AoE, EoE, FoE, VoE lists); no member is read yet.</summary>
    [Serializable]
    public class MailboxCmdType
    {
    }

    /// <summary>A mailbox's send area; no member is read yet.</summary>
    [Serializable]
    public class MailboxSendInfoType
    {
    }

    /// <summary>A mailbox's receive area; no member is read yet.</summary>
    [Serializable]
    public class MailboxRecvInfoType
    {
    }

    /// <summary>A localized name (hot-connect group name); no member is read yet.</summary>
    [Serializable]
    public class NameType
    {
    }

    /// <summary>The CoE profile of a slave's mailbox: its channel infos.</summary>
    [Serializable]
    public class ProfileType
    {
        [XmlElement("ChannelInfo")]
        public ProfileTypeChannelInfo[] ChannelInfo;
    }

    /// <summary>One channel of a profile; the export leaves ProfileNo and AddInfo out of the file.</summary>
    [Serializable]
    [XmlType(AnonymousType = true)]
    public class ProfileTypeChannelInfo
    {
        public int ProfileNo;

        public int AddInfo;
    }

    /// <summary>One cyclic frame: its commands.</summary>
    [Serializable]
    [XmlType(AnonymousType = true)]
    public class EtherCATConfigConfigCyclicFrame
    {
        [XmlElement("Cmd")]
        public EtherCATConfigConfigCyclicFrameCmd[] Cmd;
    }
    /// <summary>The root of an ENI file: its configuration.</summary>
    [Serializable]
    [XmlRoot("EtherCATConfig", Namespace = "")]
    public class EtherCATConfig
    {
        public EtherCATConfigConfig Config;
    }

    /// <summary>The configuration: master, slaves, cyclic frames per task and the process image.</summary>
    [Serializable]
    [XmlType(AnonymousType = true)]
    public class EtherCATConfigConfig
    {
        public EtherCATConfigConfigMaster Master;

        [XmlElement("Slave")]
        public EtherCATConfigConfigSlave[] Slave;

        [XmlElement("Cyclic")]
        public EtherCATConfigConfigCyclic[] Cyclic;

        public EtherCATConfigConfigProcessImage ProcessImage;
    }

    [Serializable]
    [XmlType(AnonymousType = true)]
    public class EtherCATConfigConfigMaster
    {
        public EtherCATConfigConfigMasterInfo Info;

        public EtherCATConfigConfigMasterMailboxStates MailboxStates;

        public EtherCATConfigConfigMasterEoE EoE;

        [XmlArrayItem("InitCmd", IsNullable = false)]
        public ECatCmdType[] InitCmds;
    }

    /// <summary>The master's name and the Ethernet header of its frames.</summary>
    [Serializable]
    [XmlType(AnonymousType = true)]
    public class EtherCATConfigConfigMasterInfo
    {
        public string Name;

        [XmlElement(DataType = "hexBinary")]
        public byte[] Destination;

        [XmlElement(DataType = "hexBinary")]
        public byte[] Source;

        [XmlElement(DataType = "hexBinary")]
        public byte[] EtherType;
    }

    /// <summary>Where in the process image the mailbox states of the slaves lie.</summary>
    [Serializable]
    [XmlType(AnonymousType = true)]
    public class EtherCATConfigConfigMasterMailboxStates
    {
        public int StartAddr;

        public int Count;
    }

    [Serializable]
    [XmlType(AnonymousType = true)]
    public class EtherCATConfigConfigMasterEoE
    {
        public int MaxPorts;

        public int MaxFrames;

        public int MaxMACs;
    }

    [Serializable]
    [XmlType(AnonymousType = true)]
    public class EtherCATConfigConfigSlave
    {
        public EtherCATConfigConfigSlaveInfo Info;

        public EtherCATConfigConfigSlaveProcessData ProcessData;

        public EtherCATConfigConfigSlaveMailbox Mailbox;

        [XmlArrayItem("InitCmd", IsNullable = false)]
        public ECatCmdType[] InitCmds;

        [XmlElement("PreviousPort")]
        public EtherCATConfigConfigSlavePreviousPort[] PreviousPort;

        public EtherCATConfigConfigSlaveDC DC;
    }

    /// <summary>A slave's identity and addresses.</summary>
    [Serializable]
    [XmlType(AnonymousType = true)]
    public class EtherCATConfigConfigSlaveInfo
    {
        public string Name;

        public int PhysAddr;

        public int AutoIncAddr;

        public EtherCATConfigConfigSlaveInfoIdentification Identification;

        public string Physics;

        public int VendorId;

        public int ProductCode;

        public int RevisionNo;

        public int SerialNo;
    }

    /// <summary>The value a slave is identified by, read at the register Ado.</summary>
    [Serializable]
    [XmlType(AnonymousType = true)]
    public class EtherCATConfigConfigSlaveInfoIdentification
    {
        [XmlAttribute]
        public string Ado;

        [XmlText]
        public string Value;
    }

    /// <summary>A slave's sync manager areas for process data.</summary>
    [Serializable]
    [XmlType(AnonymousType = true)]
    public class EtherCATConfigConfigSlaveProcessData
    {
        [XmlElement("Send")]
        public EtherCATConfigConfigSlaveProcessDataSend[] Send;

        [XmlElement("Recv")]
        public EtherCATConfigConfigSlaveProcessDataRecv[] Recv;
    }

    /// <summary>One command of a cyclic frame.</summary>
    [Serializable]
    [XmlType(AnonymousType = true)]
    public class EtherCATConfigConfigCyclicFrameCmd
    {
        [XmlElement("State")]
        public EtherCATConfigConfigCyclicFrameCmdState[] State;

        public string Comment;

        public int Cmd;

        [XmlElement("Adp", typeof(int))]
        [XmlElement("Ado", typeof(int))]
        [XmlElement("Addr", typeof(int))]
        [XmlChoiceIdentifier("ItemsElementName")]
        public int[] Items;

        [XmlElement("ItemsElementName")]
        [XmlIgnore]
        public ItemsChoiceType2[] ItemsElementName;

        /// <summary>The data length (int).</summary>
        [XmlElement("DataLength", typeof(int))]
        public object Item;

        public int Cnt;

        [XmlIgnore]
        public bool CntSpecified;

        public int InputOffs;

        public int OutputOffs;

        [XmlArrayItem("CopyInfo", IsNullable = false)]
        public CopyInfosTypeCopyInfo[] CopyInfos;
    }

    /// <summary>A copy of bits inside the process image, in bit offsets.</summary>
    [Serializable]
    [XmlType(AnonymousType = true)]
    public class CopyInfosTypeCopyInfo
    {
        public string SrcBitOffs;

        public string DstBitOffs;

        public string BitSize;
    }

    /// <summary>The process image: its input and output areas.</summary>
    [Serializable]
    [XmlType(AnonymousType = true)]
    public class EtherCATConfigConfigProcessImage
    {
        public EtherCATConfigConfigProcessImageInputs Inputs;

        public EtherCATConfigConfigProcessImageOutputs Outputs;
    }

    [Serializable]
    [XmlType(AnonymousType = true)]
    public class EtherCATConfigConfigProcessImageInputs
    {
        public int ByteSize;

        [XmlElement("Variable")]
        public VariableType[] Variable;
    }

    [Serializable]
    [XmlType(AnonymousType = true)]
    public class EtherCATConfigConfigProcessImageOutputs
    {
        public int ByteSize;

        [XmlElement("Variable")]
        public VariableType[] Variable;
    }

    /// <summary>One variable of the process image.</summary>
    [Serializable]
    public class VariableType
    {
        public string Name;

        public string Comment;

        public string DataType;

        public int BitSize;

        public int BitOffs;
    }
}
