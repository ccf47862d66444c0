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

    /// <summary>The CoE profile of a slave's mailbox; no member is read yet.</summary>
    [Serializable]
    public class ProfileType
    {
    }

    /// <summary>One cyclic frame; no member is read yet.</summary>
    [Serializable]
    [XmlType(AnonymousType = true)]
    public class EtherCATConfigConfigCyclicFrame
    {
    }
}
