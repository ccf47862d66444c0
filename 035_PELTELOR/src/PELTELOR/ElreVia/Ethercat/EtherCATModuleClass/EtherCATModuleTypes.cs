/*
 * Describes the EtherCATModule file layout as XmlSerializer-mapped classes. The root holds one
 * vendor and an array of modules, and each module carries its type identity, names, Rx/Tx and
 * safety parameter PDOs, CoE init commands and profile. Deserializing a module document yields
 * this object graph, which the converter walks by ModuleIdent and ModuleClass to attach modules to
 * device slots. Optional value-type attributes use the serializer's companion "Specified" flags.
 * Choice elements sit in object fields, and the runtime type or a separate enum tells which
 * element was present.
 */
using System;
using System.Xml.Serialization;

namespace PELTELOR.ElreVia.Ethercat.EtherCATModuleClass
{
    using PELTELOR.ElreVia.Ethercat.EtherCATInfoClass;

    // The ESI module description classes (an EtherCATModule file: a vendor and its modules) that the
    // device description converter reads, written from its callers as plain XmlSerializer classes with
    // the schema's element names; the types the module file shares with the device description
    // (names, PDOs, profile) stand here again under this namespace, as the converter names them.

    [Serializable]
    [XmlRoot("EtherCATModule", Namespace = "", IsNullable = false)]
    public class EtherCATModule
    {
        public EtherCATModuleVendor Vendor;
        /// <summary>
        /// Read as a Modules wrapper element holding repeated Module elements. A missing wrapper
        /// leaves the field null, and an empty one gives an empty array.
        /// </summary>
        [XmlArrayItem("Module", IsNullable = false)]
        public EtherCATModuleModule[] Modules;
    }

    [Serializable]
    public class EtherCATModuleVendor
    {
        public string Id;
        [XmlElement("Name")]
        public NameType[] Name;
    }

    /// <summary>A module of the file: a module description with its safety CRC.</summary>
    [Serializable]
    public class EtherCATModuleModule : ModuleType
    {
        /// <summary>
        /// Crc32 is read from an attribute as text. The converter copies it onto the safety module
        /// entries it matches by ident.
        /// </summary>
        [XmlAttribute]
        public string Crc32;
    }

    /// <summary>
    /// XmlInclude registers the derived module type, so an EtherCATModuleModule held in a
    /// ModuleType field or array can be serialized.
    /// </summary>
    [Serializable]
    [XmlInclude(typeof(EtherCATModuleModule))]
    public class ModuleType
    {
        public ModuleTypeType Type;
        [XmlElement("Name")]
        public NameType[] Name;
        [XmlElement("RxPdo")]
        public PdoType[] RxPdo;
        [XmlElement("TxPdo")]
        public PdoType[] TxPdo;
        /// <summary>
        /// A non-null SafetyParaMapping is what the converter tests to treat a module as a safety
        /// module.
        /// </summary>
        [XmlElement("SafetyParaMapping")]
        public PdoType[] SafetyParaMapping;
        public ModuleTypeMailbox Mailbox;
        public ProfileType Profile;
        /// <summary>The module's image: its name (Image16x14) or its data (ImageData16x14).</summary>
        [XmlElement("Image16x14", typeof(string))]
        [XmlElement("ImageData16x14", typeof(byte[]), DataType = "hexBinary")]
        [XmlChoiceIdentifier("ItemElementName")]
        public object Item;
        /// <summary>
        /// The serializer sets this while reading to the element that filled Item, and reads it
        /// when writing. Check it before casting Item, which holds a string for Image16x14 and a
        /// byte array for ImageData16x14.
        /// </summary>
        [XmlIgnore]
        public ItemChoiceType1 ItemElementName;
    }

    /// <summary>
    /// Member names must equal the element names listed on Item, because the choice identifier
    /// pairs them by name.
    /// </summary>
    [Serializable]
    public enum ItemChoiceType1
    {
        Image16x14,
        ImageData16x14
    }

    [Serializable]
    public class ModuleTypeType
    {
        [XmlAttribute]
        public string ModuleIdent;
        [XmlAttribute]
        public string ModuleClass;
        /// <summary>
        /// ModulePdoGroupSpecified records whether the attribute was present, because a missing
        /// attribute and an explicit 0 both leave the field at 0.
        /// </summary>
        [XmlAttribute]
        public int ModulePdoGroup;
        [XmlIgnore]
        public bool ModulePdoGroupSpecified;
        [XmlText]
        public string Value;
    }

    [Serializable]
    public class ModuleTypeMailbox
    {
        public ModuleTypeMailboxCoE CoE;
    }

    [Serializable]
    public class ModuleTypeMailboxCoE
    {
        [XmlElement("InitCmd")]
        public ModuleTypeMailboxCoEInitCmd[] InitCmd;
    }

    /// <summary>An SDO the master writes to the module's slave at the given state transitions.</summary>
    [Serializable]
    public class ModuleTypeMailboxCoEInitCmd
    {
        /// <summary>
        /// One item per Transition element, in file order. Text that is not one of the enum member
        /// names makes deserialization throw.
        /// </summary>
        [XmlElement("Transition")]
        public ModuleTypeMailboxCoEInitCmdTransition[] Transition;
        public IndexType Index;
        /// <summary>The sub-index as the file writes it (hex text such as #x01).</summary>
        public string SubIndex;
        public ModuleTypeMailboxCoEInitCmdData Data;
        public string Comment;
        /// <summary>
        /// Read as xs:boolean, so "true", "false", "1" and "0" are accepted.
        /// CompleteAccessSpecified tells an absent attribute apart from false.
        /// </summary>
        [XmlAttribute]
        public bool CompleteAccess;
        [XmlIgnore]
        public bool CompleteAccessSpecified;
    }

    [Serializable]
    public class ModuleTypeMailboxCoEInitCmdData
    {
        /// <summary>The bytes written (hex text in the file).</summary>
        [XmlText(DataType = "hexBinary")]
        public byte[] Value;
    }

    [Serializable]
    public enum ModuleTypeMailboxCoEInitCmdTransition
    {
        PS,
        SO,
        SP,
        OP,
        OS
    }

    [Serializable]
    public class NameType
    {
        /// <summary>
        /// An xs:integer kept as a string. When the attribute is absent, the initializer value
        /// stays in place after deserialization.
        /// </summary>
        [XmlAttribute(DataType = "integer")]
        public string LcId = "1033";
        [XmlText]
        public string Value;
    }

    [Serializable]
    public class PdoType
    {
        [XmlAttribute]
        public bool Fixed;
        [XmlIgnore]
        public bool FixedSpecified;
        [XmlAttribute]
        public bool Mandatory;
        [XmlIgnore]
        public bool MandatorySpecified;
        [XmlAttribute]
        public bool Virtual;
        [XmlIgnore]
        public bool VirtualSpecified;
        /// <summary>
        /// Sm and Su read 0 when absent, which is also a valid number, so only their Specified
        /// flags show whether the file set them.
        /// </summary>
        [XmlAttribute]
        public int Sm;
        [XmlIgnore]
        public bool SmSpecified;
        [XmlAttribute]
        public int Su;
        [XmlIgnore]
        public bool SuSpecified;
        [XmlAttribute]
        public int OSMin;
        [XmlIgnore]
        public bool OSMinSpecified;
        [XmlAttribute]
        public int OSMax;
        [XmlIgnore]
        public bool OSMaxSpecified;
        /// <summary>
        /// OSIndexInc has no Specified companion, so it reads 0 when absent and is written on every
        /// serialization.
        /// </summary>
        [XmlAttribute]
        public int OSIndexInc;
        [XmlAttribute]
        public bool OverwrittenByModule;
        [XmlIgnore]
        public bool OverwrittenByModuleSpecified;
        [XmlAttribute]
        public string SafetyPdoType;
        public IndexType Index;
        [XmlElement("Name")]
        public NameType[] Name;
        [XmlElement("Exclude")]
        public PdoTypeExclude[] Exclude;
        [XmlElement("Entry")]
        public PdoTypeEntry[] Entry;
    }

    [Serializable]
    public class IndexType
    {
        [XmlAttribute]
        public bool DependOnSlot;
        [XmlIgnore]
        public bool DependOnSlotSpecified;
        [XmlAttribute]
        public bool DependOnSlotGroup;
        [XmlIgnore]
        public bool DependOnSlotGroupSpecified;
        [XmlText]
        public string Value;
    }

    [Serializable]
    public class PdoTypeExclude
    {
        [XmlText]
        public string Value;
    }

    [Serializable]
    public class PdoTypeEntry
    {
        public IndexType Index;
        public string SubIndex;
        public int BitLen;
        [XmlElement("Name")]
        public NameType[] Name;
        public PdoTypeEntryDataType DataType;
        public string Comment;
    }

    [Serializable]
    public class PdoTypeEntryDataType
    {
        [XmlText]
        public string Value;
    }

    [Serializable]
    public class ProfileType
    {
        public int ProfileNo;
        [XmlIgnore]
        public bool ProfileNoSpecified;
        public int AddInfo;
        [XmlIgnore]
        public bool AddInfoSpecified;
        /// <summary>
        /// ChannelCount and ChannelInfo elements land in one array in document order. Each item's
        /// runtime type, int or ProfileTypeChannelInfo, tells which element it came from.
        /// </summary>
        [XmlElement("ChannelCount", typeof(int))]
        [XmlElement("ChannelInfo", typeof(ProfileTypeChannelInfo))]
        public object[] Items;
        /// <summary>The dictionary file name (string) or the dictionary itself.</summary>
        [XmlElement("DictionaryFile", typeof(string))]
        [XmlElement("Dictionary", typeof(DictionaryType))]
        public object Item;
        [XmlElement("DiagMessages", typeof(DiagnosticsType))]
        public object[] Items1;
    }

    [Serializable]
    public class ProfileTypeChannelInfo
    {
        public int ProfileNo;
        public int AddInfo;
        [XmlIgnore]
        public bool AddInfoSpecified;
    }
}
