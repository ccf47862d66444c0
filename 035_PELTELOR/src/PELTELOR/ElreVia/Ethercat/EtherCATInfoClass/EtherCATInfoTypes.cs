/*
 * Maps two XML documents onto plain classes that XmlSerializer reads and writes. An EtherCATInfo
 * document has a vendor and descriptions, and the descriptions hold devices, modules and groups.
 * An EtherCATDict document holds only an object dictionary. A device carries its identity, PDOs,
 * mailbox protocols, distributed-clock modes, slots, EEPROM data and profiles, and a profile can
 * embed the same DictionaryType that EtherCATDict uses. An optional value-type member may have a
 * paired bool field, named after it plus Specified, that records whether it was present when read
 * and decides whether it is written.
 */
using System;
using System.Xml.Serialization;

namespace PELTELOR.ElreVia.Ethercat.EtherCATInfoClass
{
    // The ESI (EtherCAT slave information) description classes that XMLFileHelper and the description
    // converter read, written from their callers as plain XmlSerializer classes with the schema's
    // element names; only the members they use.

    [Serializable]
    public class NameType
    {
        /// <summary>
        /// LcId is written as an integer-typed attribute but held as text. A Name element read
        /// without this attribute keeps "1033", because the serializer builds the object through
        /// its constructor, which runs this initializer.
        /// </summary>
        [XmlAttribute(DataType = "integer")]
        public string LcId = "1033";
        /// <summary>
        /// The element's own text becomes Value, so a name element is its text plus one attribute.
        /// </summary>
        [XmlText]
        public string Value;
    }

    /// <summary>
    /// The document root must be named EtherCATInfo and have no namespace, or deserialization into
    /// this type is rejected.
    /// </summary>
    [Serializable]
    [XmlRoot("EtherCATInfo", Namespace = "")]
    public class EtherCATInfo
    {
        public EtherCATInfoVendor Vendor;
        public EtherCATInfoDescriptions Descriptions;
    }

    [Serializable]
    public class EtherCATInfoVendor
    {
        public string Id;
        /// <summary>
        /// Repeated Name elements sit directly under the vendor with no wrapper element. The same
        /// holds for every XmlElement-tagged array in this file.
        /// </summary>
        [XmlElement("Name")]
        public NameType[] Name;
        // The converter's vendor texts.
        [XmlElement("Comment")]
        public NameType[] Comment;
        [XmlElement("URL")]
        public NameType[] URL;
        public string DescriptionURL;
    }

    [Serializable]
    public class EtherCATInfoDescriptions
    {
        /// <summary>
        /// Devices, Modules and Groups are each read from a wrapper element of that field's name,
        /// which holds repeated Device, Module or Group items. IsNullable false means items are
        /// never written as nil elements.
        /// </summary>
        [XmlArrayItem("Device", IsNullable = false)]
        public EtherCATInfoDescriptionsDevice[] Devices;
        [XmlArrayItem("Module", IsNullable = false)]
        public EtherCATInfoDescriptionsModule[] Modules;
        // The catalogue groups the converter files the devices under.
        [XmlArrayItem("Group", IsNullable = false)]
        public EtherCATInfoDescriptionsGroup[] Groups;
    }

    /// <summary>A catalogue group: its type name, texts and the group it stands in.</summary>
    [Serializable]
    public class EtherCATInfoDescriptionsGroup
    {
        public string Type;
        [XmlElement("Name")]
        public NameType[] Name;
        public string ParentGroup;
    }

    [Serializable]
    public class DeviceTypeType
    {
        /// <summary>
        /// Product code and revision are kept as attribute text, not parsed into numbers, so their
        /// notation passes through unchanged.
        /// </summary>
        [XmlAttribute]
        public string ProductCode;
        [XmlAttribute]
        public string RevisionNo;
        /// <summary>The module PDO group of a device that takes modules (the converter's module property).</summary>
        [XmlAttribute]
        public int ModulePdoGroup;
        /// <summary>
        /// ModulePdoGroupSpecified is set when the attribute is read. It must be set true before
        /// writing, or ModulePdoGroup is left out even when it is non-zero.
        /// </summary>
        [XmlIgnore]
        public bool ModulePdoGroupSpecified;
        [XmlText]
        public string Value;
    }

    [Serializable]
    public class EtherCATInfoDescriptionsDevice
    {
        /// <summary>
        /// Physics is kept as raw attribute text.
        /// </summary>
        [XmlAttribute]
        public string Physics;
        public DeviceTypeType Type;
        /// <summary>
        /// Each HideType entry holds only a product code and revision, as attributes.
        /// </summary>
        [XmlElement("HideType")]
        public DeviceTypeHideType[] HideType;
        [XmlElement("Name")]
        public NameType[] Name;
        public InfoType Info;
        [XmlElement("Profile")]
        public DeviceTypeProfile[] Profile;
        [XmlElement("Fmmu")]
        public DeviceTypeFmmu[] Fmmu;
        [XmlElement("Su")]
        public DeviceTypeSU[] Su;
        [XmlElement("RxPdo")]
        public PdoType[] RxPdo;
        [XmlElement("TxPdo")]
        public PdoType[] TxPdo;
        /// <summary>
        /// Mailbox, Dc, Slots and Eeprom are single optional elements, so each field is null when
        /// its element is absent.
        /// </summary>
        public DeviceTypeMailbox Mailbox;
        public DeviceTypeDC Dc;
        public DeviceTypeSlots Slots;
        public DeviceTypeEeprom Eeprom;
        // The members the device description converter reads: group, texts, sub-devices and the
        // slave compatibility identification.
        public string GroupType;
        [XmlElement("Comment")]
        public NameType[] Comment;
        [XmlElement("URL")]
        public NameType[] URL;
        [XmlElement("SubDevice")]
        public DeviceTypeSubDevice[] SubDevice;
        public DeviceTypeSci Sci;
    }

    /// <summary>A device inside the device (its identity).</summary>
    [Serializable]
    public class DeviceTypeSubDevice
    {
        [XmlAttribute]
        public string ProductCode;
        [XmlAttribute]
        public string RevisionNo;
        [XmlText]
        public string Value;
    }

    /// <summary>The slave compatibility identification: its guid, names and creator.</summary>
    [Serializable]
    public class DeviceTypeSci
    {
        [XmlElement("Name")]
        public NameType[] Name;
        public string Guid;
        public DeviceTypeSciCreatedBy CreatedBy;
    }

    [Serializable]
    public class DeviceTypeSciCreatedBy
    {
        public string Company;
        public DeviceTypeSciCreatedByTool Tool;
    }

    [Serializable]
    public class DeviceTypeSciCreatedByTool
    {
        [XmlText]
        public string Value;
    }

    [Serializable]
    public class DeviceTypeHideType
    {
        [XmlAttribute]
        public string ProductCode;
        [XmlAttribute]
        public string RevisionNo;
    }

    [Serializable]
    public class InfoType
    {
        /// <summary>
        /// IdentificationAdo stays as text. IdentificationReg134 is a plain bool element whose
        /// Specified flag records whether it appeared.
        /// </summary>
        public string IdentificationAdo;
        public bool IdentificationReg134;
        [XmlIgnore]
        public bool IdentificationReg134Specified;
        public InfoTypeVendorSpecific VendorSpecific;
        [XmlElement("Port")]
        public InfoTypePort[] Port;
    }

    /// <summary>A physical port of the device: its kind, connector texts and label.</summary>
    [Serializable]
    public class InfoTypePort
    {
        public InfoTypePortType Type;
        [XmlElement("Connector")]
        public NameType[] Connector;
        public string Label;
    }

    [Serializable]
    public class InfoTypeVendorSpecific
    {
        /// <summary>
        /// XmlAnyElement gathers every child element of VendorSpecific as raw XmlElement nodes,
        /// because no other member maps them. Their content is left for the caller to interpret.
        /// </summary>
        [XmlAnyElement]
        public System.Xml.XmlElement[] Any;
    }

    [Serializable]
    public class DeviceTypeFmmu
    {
        /// <summary>The sync manager the FMMU serves.</summary>
        [XmlAttribute]
        public int Sm;
        /// <summary>
        /// SmSpecified tells a missing Sm attribute apart from sync manager 0, since both leave Sm
        /// at 0.
        /// </summary>
        [XmlIgnore]
        public bool SmSpecified;
        [XmlText]
        public string Value;
    }

    [Serializable]
    public class DeviceTypeSU
    {
        [XmlText]
        public string Value;
    }

    [Serializable]
    public class DeviceTypeMailbox
    {
        /// <summary>
        /// Each protocol is present only as an element, and an absent one leaves its field null. A
        /// null check therefore tells whether that protocol element was given.
        /// </summary>
        public DeviceTypeMailboxAoE AoE;
        public DeviceTypeMailboxEoE EoE;
        public DeviceTypeMailboxCoE CoE;
        public DeviceTypeMailboxFoE FoE;
        public DeviceTypeMailboxSoE SoE;
        public DeviceTypeMailboxVoE VoE;
    }

    /// <summary>
    /// AoE, FoE and VoE carry no members, so only whether their object is null matters.
    /// </summary>
    [Serializable]
    public class DeviceTypeMailboxAoE
    {
    }

    [Serializable]
    public class DeviceTypeMailboxFoE
    {
    }

    [Serializable]
    public class DeviceTypeMailboxVoE
    {
    }

    [Serializable]
    public class DeviceTypeMailboxEoE
    {
        /// <summary>
        /// IP has no Specified field. A missing attribute reads as false, and serializing always
        /// writes the attribute.
        /// </summary>
        [XmlAttribute]
        public bool IP;
    }

    [Serializable]
    public class DeviceTypeMailboxCoE
    {
        /// <summary>
        /// Both flags have Specified partners, so a missing attribute is told apart from an
        /// explicit false.
        /// </summary>
        [XmlAttribute]
        public bool SdoInfo;
        [XmlIgnore]
        public bool SdoInfoSpecified;
        [XmlAttribute]
        public bool DiagHistory;
        [XmlIgnore]
        public bool DiagHistorySpecified;
    }

    [Serializable]
    public class DeviceTypeMailboxSoE
    {
        /// <summary>
        /// ChannelCount has no Specified field. A missing attribute reads as 0, and serializing
        /// always writes it.
        /// </summary>
        [XmlAttribute]
        public int ChannelCount;
    }

    [Serializable]
    public class DeviceTypeDC
    {
        /// <summary>
        /// Each OpMode element under Dc becomes one entry, in document order.
        /// </summary>
        [XmlElement("OpMode")]
        public DeviceTypeDCOpMode[] OpMode;
    }

    [Serializable]
    public class DeviceTypeDCOpMode
    {
        public string Name;
        public string Desc;
        /// <summary>
        /// AssignActivate is kept as text, not parsed as a number.
        /// </summary>
        public string AssignActivate;
        public DeviceTypeDCOpModeCycleTime CycleTimeSync0;
        public DeviceTypeDCOpModeShiftTime ShiftTimeSync0;
        public DeviceTypeDCOpModeCycleTime CycleTimeSync1;
        public DeviceTypeDCOpModeShiftTime ShiftTimeSync1;
        [XmlElement("Sm")]
        public DeviceTypeDCOpModeSM[] Sm;
    }

    [Serializable]
    public class DeviceTypeDCOpModeCycleTime
    {
        [XmlAttribute]
        public int Factor;
        [XmlIgnore]
        public bool FactorSpecified;
        /// <summary>
        /// Value is parsed from the element text as an int. Text that is not a plain decimal
        /// integer makes reading fail.
        /// </summary>
        [XmlText]
        public int Value;
    }

    [Serializable]
    public class DeviceTypeDCOpModeShiftTime
    {
        [XmlAttribute]
        public int Factor;
        [XmlIgnore]
        public bool FactorSpecified;
        /// <summary>
        /// Input has no Specified field, so it reads as false when absent and is always written.
        /// </summary>
        [XmlAttribute]
        public bool Input;
        [XmlText]
        public int Value;
    }

    [Serializable]
    public class DeviceTypeDCOpModeSM
    {
        /// <summary>
        /// A missing No attribute reads as 0, the same as an explicit 0.
        /// </summary>
        [XmlAttribute]
        public int No;
        [XmlElement("Pdo")]
        public DeviceTypeDCOpModeSMPdo[] Pdo;
    }

    [Serializable]
    public class DeviceTypeDCOpModeSMPdo
    {
        /// <summary>
        /// OSFacSpecified tells whether the OSFac attribute was given.
        /// </summary>
        [XmlAttribute]
        public int OSFac;
        [XmlIgnore]
        public bool OSFacSpecified;
        [XmlText]
        public string Value;
    }

    [Serializable]
    public class DeviceTypeSlots
    {
        /// <summary>
        /// All slot counts and increments are kept as text, so the caller parses their notation.
        /// </summary>
        public string MaxSlotCount;
        public string MaxSlotGroupCount;
        public string SlotPdoIncrement;
        public string SlotIndexIncrement;
        public string SlotGroupPdoIncrement;
        public string SlotGroupIndexIncrement;
        [XmlElement("Slot")]
        public SlotType[] Slot;
        [XmlElement("SlotGroupData")]
        public DeviceTypeSlotsSlotGroupData[] SlotGroupData;
        [XmlElement("ModulePdoGroup")]
        public DeviceTypeSlotsModulePdoGroup[] ModulePdoGroup;
    }

    [Serializable]
    public class SlotType
    {
        [XmlAttribute]
        public string MinInstances;
        [XmlAttribute]
        public string MaxInstances;
        [XmlAttribute]
        public string SlotGroup;
        [XmlAttribute]
        public string SlotPdoIncrement;
        [XmlAttribute]
        public string SlotIndexIncrement;
        [XmlAttribute]
        public string SlotGroupPdoIncrement;
        [XmlAttribute]
        public string SlotGroupIndexIncrement;
        [XmlElement("Name")]
        public NameType[] Name;
        /// <summary>
        /// Items can hold only SlotTypeModuleIdent objects, one per ModuleIdent element, in
        /// document order.
        /// </summary>
        [XmlElement("ModuleIdent", typeof(SlotTypeModuleIdent))]
        public object[] Items;
    }

    [Serializable]
    public class SlotTypeModuleIdent
    {
        [XmlText]
        public string Value;
    }

    [Serializable]
    public class DeviceTypeSlotsSlotGroupData
    {
        [XmlAttribute]
        public string SlotGroup;
        [XmlElement("Name")]
        public NameType[] Name;
    }

    [Serializable]
    public class DeviceTypeSlotsModulePdoGroup
    {
        [XmlAttribute]
        public string RxPdo;
        [XmlAttribute]
        public string TxPdo;
        /// <summary>
        /// Alignment goes with AlignmentSpecified. Without that flag, a read value of 0 cannot be
        /// told from a missing attribute.
        /// </summary>
        [XmlAttribute]
        public int Alignment;
        [XmlIgnore]
        public bool AlignmentSpecified;
    }

    [Serializable]
    public class DeviceTypeEeprom
    {
        /// <summary>
        /// ByteSize is text, and ConfigData is hex text turned into bytes. The serializer picks the
        /// element for each Items entry from the matching ItemsElementName entry, so when writing,
        /// the two arrays must have the same length and stay in step.
        /// </summary>
        [XmlElement("ByteSize", typeof(string))]
        [XmlElement("ConfigData", typeof(byte[]), DataType = "hexBinary")]
        [XmlChoiceIdentifier("ItemsElementName")]
        public object[] Items;
        /// <summary>
        /// XmlIgnore keeps this array out of the XML. It only names the element of each Items entry
        /// and is filled in parallel on reading.
        /// </summary>
        [XmlElement("ItemsElementName")]
        [XmlIgnore]
        public ItemsChoiceType2[] ItemsElementName;
        [XmlAttribute]
        public bool AssignToPdi;
        [XmlIgnore]
        public bool AssignToPdiSpecified;
    }

    [Serializable]
    [XmlInclude(typeof(DeviceTypeProfile))]
    public class ProfileType
    {
        public int ProfileNo;
        [XmlIgnore]
        public bool ProfileNoSpecified;
        public int AddInfo;
        [XmlIgnore]
        public bool AddInfoSpecified;
        /// <summary>
        /// The element name follows the runtime type of each entry: an int is written as
        /// ChannelCount and a ProfileTypeChannelInfo as ChannelInfo. The types already differ, so
        /// no choice enum is needed here.
        /// </summary>
        [XmlElement("ChannelCount", typeof(int))]
        [XmlElement("ChannelInfo", typeof(ProfileTypeChannelInfo))]
        public object[] Items;
        /// <summary>The dictionary file name (string) or the dictionary itself.</summary>
        [XmlElement("DictionaryFile", typeof(string))]
        [XmlElement("Dictionary", typeof(DictionaryType))]
        public object Item;
        /// <summary>
        /// Items1 holds the DiagMessages elements as DiagnosticsType objects.
        /// </summary>
        [XmlElement("DiagMessages", typeof(DiagnosticsType))]
        public object[] Items1;
    }

    [Serializable]
    public class DeviceTypeProfile : ProfileType
    {
    }

    [Serializable]
    public class ProfileTypeChannelInfo
    {
        public int ProfileNo;
        public int AddInfo;
        [XmlIgnore]
        public bool AddInfoSpecified;
    }

    [Serializable]
    public class EtherCATInfoDescriptionsModule
    {
        public EtherCATInfoDescriptionsModuleType Type;
        [XmlElement("Name")]
        public NameType[] Name;
        [XmlElement("RxPdo")]
        public PdoType[] RxPdo;
        [XmlElement("TxPdo")]
        public PdoType[] TxPdo;
        /// <summary>
        /// SafetyParaMapping entries have the same PdoType shape as RxPdo and TxPdo.
        /// </summary>
        [XmlElement("SafetyParaMapping")]
        public PdoType[] SafetyParaMapping;
        /// <summary>
        /// A module carries at most one Profile element, while a device holds a Profile array.
        /// </summary>
        public DeviceTypeProfile Profile;
        /// <summary>The module's safety CRC (hex text).</summary>
        public string Crc32;
    }

    [Serializable]
    public class EtherCATInfoDescriptionsModuleType
    {
        /// <summary>
        /// ModuleIdent stays attribute text, and Value holds the module type text.
        /// </summary>
        [XmlAttribute]
        public string ModuleIdent;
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
        /// Sm and Su each have a Specified flag, so a PDO without these attributes is told apart
        /// from one set to sync manager 0 or sync unit 0.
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
        /// OSIndexInc has no Specified field. It reads as 0 when absent and is always written.
        /// </summary>
        [XmlAttribute]
        public int OSIndexInc;
        [XmlAttribute]
        public bool OverwrittenByModule;
        [XmlIgnore]
        public bool OverwrittenByModuleSpecified;
        /// <summary>
        /// Index keeps the index as text, so its notation is left for the caller to convert.
        /// </summary>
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
        /// <summary>
        /// The DependOn flags have Specified partners. Value holds the index text between the tags.
        /// </summary>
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
        /// <summary>
        /// BitLen is parsed as an int element, and a missing BitLen reads as 0.
        /// </summary>
        public int BitLen;
        [XmlElement("Name")]
        public NameType[] Name;
        public PdoTypeEntryDataType DataType;
    }

    [Serializable]
    public class PdoTypeEntryDataType
    {
        [XmlText]
        public string Value;
    }

    /// <summary>
    /// The same no-namespace root rule as for EtherCATInfo applies here, for an EtherCATDict root
    /// that holds one Dictionary.
    /// </summary>
    [Serializable]
    [XmlRoot("EtherCATDict", Namespace = "")]
    public class EtherCATDict
    {
        public DictionaryType Dictionary;
    }

    [Serializable]
    public class DictionaryType
    {
        /// <summary>
        /// DataTypes and Objects are read from wrapper elements named after the fields, which hold
        /// DataType and Object items.
        /// </summary>
        [XmlArrayItem("DataType", IsNullable = false)]
        public DataTypeType[] DataTypes;
        [XmlArrayItem("Object", IsNullable = false)]
        public ObjectType[] Objects;
    }

    [Serializable]
    public class DataTypeType
    {
        public string Name;
        public string BaseType;
        public int BitSize;
        /// <summary>
        /// A data type entry can mix SubItem, ArrayInfo and EnumInfo elements. The runtime type of
        /// each entry decides its element name.
        /// </summary>
        [XmlElement("SubItem", typeof(SubItemType))]
        [XmlElement("ArrayInfo", typeof(ArrayInfoType))]
        [XmlElement("EnumInfo", typeof(EnumInfoType))]
        public object[] Items;
    }

    [Serializable]
    public class ArrayInfoType
    {
        public int LBound;
        /// <summary>
        /// Elements is text. LBound is an int element that reads as 0 when absent.
        /// </summary>
        public string Elements;
    }

    [Serializable]
    public class EnumInfoType
    {
        [XmlElement("Text")]
        public NameType[] Text;
        public string Enum;
    }

    [Serializable]
    public class SubItemType
    {
        public string SubIdx;
        public string Name;
        [XmlElement("DisplayName")]
        public NameType[] DisplayName;
        public string Type;
        [XmlElement("Comment")]
        public NameType[] Comment;
        public int BitSize;
        public int BitOffs;
        /// <summary>
        /// DefaultString, DefaultValue, MinValue and MaxValue all map to string, so the type alone
        /// cannot name the element, and ItemsElementName supplies it. DefaultData is hex text read
        /// into bytes.
        /// </summary>
        [XmlElement("DefaultString", typeof(string))]
        [XmlElement("DefaultData", typeof(byte[]), DataType = "hexBinary")]
        [XmlElement("DefaultValue", typeof(string))]
        [XmlElement("MinValue", typeof(string))]
        [XmlElement("MaxValue", typeof(string))]
        [XmlChoiceIdentifier("ItemsElementName")]
        public object[] Items;
        [XmlElement("ItemsElementName")]
        [XmlIgnore]
        public ItemsChoiceType[] ItemsElementName;
        public SubItemTypeFlags Flags;
    }

    [Serializable]
    public class SubItemTypeFlags
    {
        public AccessType Access;
        public SubItemTypeFlagsPdoMapping PdoMapping;
        /// <summary>
        /// PdoMappingSpecified is needed because the enum field always has a value. Without it, a
        /// missing PdoMapping would read as R, the first member.
        /// </summary>
        [XmlIgnore]
        public bool PdoMappingSpecified;
    }

    [Serializable]
    public class AccessType
    {
        [XmlText]
        public string Value;
    }

    [Serializable]
    public class ObjectType
    {
        public IndexType Index;
        [XmlElement("Name")]
        public NameType[] Name;
        [XmlElement("Comment")]
        public NameType[] Comment;
        public string Type;
        /// <summary>
        /// BitSize reads as 0 when the element is missing.
        /// </summary>
        public int BitSize;
        public ObjectInfoType Info;
        public ObjectTypeFlags Flags;
    }

    [Serializable]
    public class ObjectTypeFlags
    {
        public AccessType Access;
        public string Attribute;
        public ObjectTypeFlagsPdoMapping PdoMapping;
        /// <summary>
        /// PdoMapping and SdoAccess each have Specified partners, since an enum field alone cannot
        /// show that its element was absent.
        /// </summary>
        [XmlIgnore]
        public bool PdoMappingSpecified;
        public ObjectTypeFlagsSdoAccess SdoAccess;
        [XmlIgnore]
        public bool SdoAccessSpecified;
    }

    [Serializable]
    public class ObjectInfoType
    {
        public string DisplayName;
        /// <summary>
        /// This choice list adds SubItem, which is why ItemsChoiceType1 is used here and not
        /// ItemsChoiceType.
        /// </summary>
        [XmlElement("DefaultString", typeof(string))]
        [XmlElement("DefaultData", typeof(byte[]), DataType = "hexBinary")]
        [XmlElement("DefaultValue", typeof(string))]
        [XmlElement("MinValue", typeof(string))]
        [XmlElement("MaxValue", typeof(string))]
        [XmlElement("SubItem", typeof(ObjectInfoTypeSubItem))]
        [XmlChoiceIdentifier("ItemsElementName")]
        public object[] Items;
        [XmlElement("ItemsElementName")]
        [XmlIgnore]
        public ItemsChoiceType1[] ItemsElementName;
    }

    [Serializable]
    public class ObjectInfoTypeSubItem
    {
        public string Name;
        public ObjectInfoTypeSubItemInfo Info;
    }

    [Serializable]
    public class ObjectInfoTypeSubItemInfo
    {
        public string DisplayName;
        /// <summary>
        /// Sub item info repeats the ObjectInfoType choices, and its SubItem choice lets the
        /// structure nest to any depth.
        /// </summary>
        [XmlElement("DefaultString", typeof(string))]
        [XmlElement("DefaultData", typeof(byte[]), DataType = "hexBinary")]
        [XmlElement("DefaultValue", typeof(string))]
        [XmlElement("MinValue", typeof(string))]
        [XmlElement("MaxValue", typeof(string))]
        [XmlElement("SubItem", typeof(ObjectInfoTypeSubItem))]
        [XmlChoiceIdentifier("ItemsElementName")]
        public object[] Items;
        [XmlElement("ItemsElementName")]
        [XmlIgnore]
        public ItemsChoiceType1[] ItemsElementName;
    }

    [Serializable]
    public class DiagnosticsType
    {
        [XmlElement("DiagMessage")]
        public DiagnosticsTypeDiagMessage[] DiagMessage;
    }

    [Serializable]
    public class DiagnosticsTypeDiagMessage
    {
        public string TextId;
        [XmlElement("MessageText")]
        public NameType[] MessageText;
    }

    /// <summary>
    /// Member names must match the element names exactly, because the serializer maps each enum
    /// value to the element of that name. IncludeInSchema false keeps the enum out of generated
    /// schemas.
    /// </summary>
    [XmlType(IncludeInSchema = false)]
    public enum ItemsChoiceType
    {
        DefaultString,
        DefaultData,
        DefaultValue,
        MinValue,
        MaxValue,
    }

    [XmlType(IncludeInSchema = false)]
    public enum ItemsChoiceType1
    {
        DefaultString,
        DefaultData,
        DefaultValue,
        MinValue,
        MaxValue,
        SubItem,
    }

    /// <summary>
    /// ItemsChoiceType2 serves only the EEPROM ByteSize and ConfigData choices.
    /// </summary>
    [XmlType(IncludeInSchema = false)]
    public enum ItemsChoiceType2
    {
        ByteSize,
        ConfigData,
    }

    /// <summary>Whether an object can be mapped to RxPDOs (R), TxPDOs (T) or both.</summary>
    public enum ObjectTypeFlagsPdoMapping
    {
        R,
        T,
        RT,
        /// <summary>
        /// RT and TR are separate members, so both spellings are accepted. Text that matches no
        /// member makes reading fail.
        /// </summary>
        TR,
    }

    public enum SubItemTypeFlagsPdoMapping
    {
        R,
        T,
        RT,
        TR,
    }

    public enum ObjectTypeFlagsSdoAccess
    {
        /// <summary>
        /// SdoAccess text must be one of these two names to be read.
        /// </summary>
        CompleteAccess,
        SubIndexAccess,
    }
}
