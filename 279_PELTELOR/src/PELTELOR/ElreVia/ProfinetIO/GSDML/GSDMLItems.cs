// More XML classes of a GSDML device description, beside GSDML/GSDML.cs: the elements and attributes that the
// converter, the type, string, graphic and value factories, the record data editor and the GSDML database import
// read (written from those callers, under the names of the GSDML schema).
using System;
using System.IO;
using System.Xml.Serialization;

namespace PELTELOR.ElreVia.ProfinetIO.GSDML
{
    public partial class ISO15745Profile
    {
        /// <summary>Reads a description and indexes its access points and modules.</summary>
        public static ISO15745Profile Load(Stream stream)
        {
            // The constructor that takes only a Type lets the framework reuse the serializer it
            // generates for later calls. Elements are read through the XmlType, XmlElement,
            // XmlArrayItem and XmlAttribute attributes on the classes below. An element or
            // attribute that no property maps is ignored by XmlSerializer rather than reported, so
            // a new field must be added to the matching class with the right attribute before it
            // is ever filled.
            XmlSerializer serializer = new XmlSerializer(typeof(ISO15745Profile));
            // Deserialize reads from the stream's current position, and Load does not dispose the
            // stream, so the caller keeps ownership of it. Malformed XML, a root element other
            // than this type's, or attribute text that does not fit its property makes Deserialize
            // throw InvalidOperationException, and Load then returns nothing. Examples of such
            // text are a non-number in a ushort attribute or a MainFamily value that FamilyEnumT
            // lacks.
            ISO15745Profile profile = (ISO15745Profile)serializer.Deserialize(stream);
            // The culture is taken once, from the UI culture of the thread that calls Load, and
            // GetExternalText reads only this stored value. Switching the thread's UI culture
            // afterwards does not change the language of the texts unless CultureInfo is assigned
            // again.
            profile.CultureInfo = System.Threading.Thread.CurrentThread.CurrentUICulture;
            // This runs only after deserialization has built the whole object tree and after
            // CultureInfo is set, so both are in place for it. A profile created by any other path
            // than Load skips this step.
            profile.RebuildBuffers();
            // The profile is returned only when every step above succeeded, so no half-built
            // profile reaches callers.
            return profile;
        }

        /// <summary>
        /// The lookups below share this null-guarded shortcut to ApplicationProcess, so each stays
        /// a single expression.
        /// </summary>
        private ApplicationProcessT Process
        {
            // A description may lack ProfileBody or its ApplicationProcess. Returning null here
            // lets every lookup below answer null for such a file instead of throwing
            // NullReferenceException.
            get { return this.ProfileBody != null ? this.ProfileBody.ApplicationProcess : null; }
        }

        /// <summary>The text of that ID in the language of the description's culture, else in the primary language; null if none.</summary>
        public string GetExternalText(string textId)
        {
            // The property is read once into a local, so the checks and searches below all work on
            // the same ApplicationProcess.
            ApplicationProcessT process = this.Process;
            // A null ID, a missing application process and a missing ExternalTextList all yield
            // null. That is the same answer as an ID that is not found, so callers cannot tell
            // these cases apart.
            if (textId == null || process == null || process.ExternalTextList == null)
                return null;
            ApplicationProcessTExternalTextList list = process.ExternalTextList;
            // With no culture or with no Language elements, the search goes straight to the
            // primary language below.
            if (this.CultureInfo != null && list.Language != null)
            {
                // Language elements are tried in document order. The loop does not stop at the
                // first language that matches: if two Language elements share a lang value and the
                // first lacks the ID, the second is searched as well.
                foreach (LanguageT language in list.Language)
                {
                    // The xml:lang attribute is compared with the culture's two-letter name as a
                    // whole string, ignoring case. For culture de-DE that name is "de", so
                    // lang="de" or lang="DE" matches but lang="de-DE" does not. A Language element
                    // with no Text children has Text null and is passed over.
                    if (language.Text != null && string.Equals(language.lang, this.CultureInfo.TwoLetterISOLanguageName, StringComparison.OrdinalIgnoreCase))
                    {
                        // Array.Find returns the first text whose TextId equals the ID by
                        // case-sensitive ordinal comparison, so of duplicate IDs the earlier one
                        // wins.
                        ExternalTextT text = Array.Find(language.Text, t => t.TextId == textId);
                        // Once an entry is found, its Value is returned as it stands, even when
                        // the attribute is absent and Value is null. Only an ID that appears in no
                        // matching language goes on to the fallback.
                        if (text != null)
                            return text.Value;
                    }
                }
            }
            // The fallback is the PrimaryLanguage list, where again the first match wins; a
            // missing PrimaryLanguage element leaves the array null and gives null. Example: for
            // ID "T1" under a French UI culture, in a file that has only a German Language element
            // and the primary list, "T1" is taken from the primary list.
            ExternalTextT primary = list.PrimaryLanguage != null ? Array.Find(list.PrimaryLanguage, t => t.TextId == textId) : null;
            // An ID found nowhere ends as null, the same result as the early exit above.
            return primary != null ? primary.Value : null;
        }

        /// <summary>
        /// This finds a CategoryItem by exact, case-sensitive ID with Array.Find, so the first item
        /// in document order wins.
        /// </summary>
        public CategoryItemT GetCategoryItem(string id)
        {
            ApplicationProcessT process = this.Process;
            // A null id, a missing application process or a missing CategoryList element all give
            // null, as does an ID with no match.
            return id != null && process != null && process.CategoryList != null ? Array.Find(process.CategoryList, c => c.ID == id) : null;
        }

        /// <summary>The submodule (SubmoduleItemT or PortSubmoduleItemT) of that ID in the submodule list, or null.</summary>
        public object GetSubmoduleItem(string id)
        {
            // This goes through the same null-guarded Process shortcut as the other lookups.
            ApplicationProcessT process = this.Process;
            // A null id, a missing process or a missing SubmoduleList element returns null before
            // the loop.
            if (id == null || process == null || process.SubmoduleList == null)
                return null;
            // SubmoduleList is object[] because the two XmlArrayItem attributes put SubmoduleItem
            // elements (as SubmoduleItemT) and PortSubmoduleItem elements (as PortSubmoduleItemT)
            // into one array, in document order.
            foreach (object item in process.SubmoduleList)
            {
                // Both element types derive from ObjectT, through SubmoduleItemBaseT and
                // PortSubmoduleItemBaseT, so this single cast reaches the ID of either kind. An
                // element that is not an ObjectT is skipped instead of throwing.
                ObjectT obj = item as ObjectT;
                // The array element itself is returned rather than the cast, so the caller gets
                // the concrete type. The caller must test it with is or as to tell a port
                // submodule from a plain one. The first match in document order wins.
                if (obj != null && obj.ID == id)
                    return item;
            }
            // This is reached when there is no match or the list has no items.
            return null;
        }

        /// <summary>
        /// This uses the same lookup pattern as GetCategoryItem, over the ValueItem elements of
        /// ValueList.
        /// </summary>
        public ValueItemT GetValueItem(string id)
        {
            ApplicationProcessT process = this.Process;
            // The first ValueItemT whose ID equals id exactly is returned. A null id, no process
            // or no ValueList element gives null.
            return id != null && process != null && process.ValueList != null ? Array.Find(process.ValueList, v => v.ID == id) : null;
        }
    }

    public partial class ISO15745ProfileProfileBody
    {
        /// <remarks/>
        public ISO15745ProfileProfileBodyDeviceFunction DeviceFunction { get; set; }
    }

    /// <remarks/>
    [XmlType(AnonymousType = true, Namespace = "http://www.profibus.com/GSDML/2003/11/DeviceProfile")]
    public partial class ISO15745ProfileProfileBodyDeviceFunction
    {
        /// <remarks/>
        public FamilyT Family { get; set; }
    }

    public partial class DeviceIdentityT
    {
        /// <remarks/>
        public TokenParameterT VendorName { get; set; }
    }

    /// <remarks/>
    [XmlType(Namespace = "http://www.profibus.com/GSDML/2003/11/Primitives")]
    public partial class TokenParameterT
    {
        /// <remarks/>
        [XmlAttribute]
        public string Value { get; set; }
    }

    /// <remarks/>
    [XmlType(Namespace = "http://www.profibus.com/GSDML/2003/11/Primitives")]
    public partial class ExternalTextRefT
    {
        /// <remarks/>
        [XmlAttribute]
        public string TextId { get; set; }
    }

    /// <remarks/>
    [XmlType(Namespace = "http://www.profibus.com/GSDML/2003/11/Primitives")]
    public partial class ExternalTextT
    {
        /// <remarks/>
        [XmlAttribute]
        public string TextId { get; set; }

        /// <remarks/>
        [XmlAttribute]
        public string Value { get; set; }
    }

    /// <remarks/>
    [XmlType(Namespace = "http://www.profibus.com/GSDML/2003/11/Primitives")]
    public partial class FamilyT
    {
        /// <remarks/>
        [XmlAttribute]
        public FamilyEnumT MainFamily { get; set; }

        /// <remarks/>
        [XmlAttribute]
        public string ProductFamily { get; set; }
    }

    /// <remarks/>
    [XmlType(Namespace = "http://www.profibus.com/GSDML/2003/11/Primitives")]
    public enum FamilyEnumT
    {
        /// <summary>
        /// Each member without an XmlEnum attribute is read and written as its own name and matched
        /// case-sensitively; text that matches no member makes Load throw. General is the zero
        /// value, so a FamilyT whose MainFamily attribute is missing reads as General.
        /// </summary>
        General,
        Drives,
        /// <summary>
        /// XmlEnum maps schema text that holds a space to a valid identifier: the XML carries
        /// "Switching Devices" while the code uses SwitchingDevices. Ident Systems, PA Profiles and
        /// Network Components are handled the same way.
        /// </summary>
        [XmlEnum("Switching Devices")]
        SwitchingDevices,
        /// <summary>
        /// A slash cannot appear in an identifier, so the XML text "I/O" becomes IO on the C# side.
        /// </summary>
        [XmlEnum("I/O")]
        IO,
        Valves,
        Controllers,
        HMI,
        Encoders,
        /// <summary>
        /// As with I/O, the XML text "NC/RC" maps to NCRC.
        /// </summary>
        [XmlEnum("NC/RC")]
        NCRC,
        Gateway,
        PLCs,
        [XmlEnum("Ident Systems")]
        IdentSystems,
        [XmlEnum("PA Profiles")]
        PAProfiles,
        [XmlEnum("Network Components")]
        NetworkComponents,
        /// <summary>
        /// Members are numbered by position from zero. Inserting a member in the middle shifts the
        /// numbers of those after it, which matters wherever a caller stores or compares the
        /// numeric value; the XML text stays the same.
        /// </summary>
        Sensors,
    }

    public partial class ApplicationProcessT
    {
        /// <remarks/>
        [XmlArrayItem("SubmoduleItem", typeof(SubmoduleItemT), IsNullable = false)]
        [XmlArrayItem("PortSubmoduleItem", typeof(PortSubmoduleItemT), IsNullable = false)]
        public object[] SubmoduleList { get; set; }

        /// <remarks/>
        [XmlArrayItem("ValueItem", IsNullable = false)]
        public ValueItemT[] ValueList { get; set; }

        /// <remarks/>
        [XmlArrayItem("ParameterRecordDataItem", IsNullable = false)]
        public ApplicationRecordDataT[] RecordDataList { get; set; }

        /// <remarks/>
        [XmlArrayItem("GraphicItem", IsNullable = false)]
        public GraphicItemT[] GraphicsList { get; set; }

        /// <remarks/>
        [XmlArrayItem("CategoryItem", IsNullable = false)]
        public CategoryItemT[] CategoryList { get; set; }

        /// <remarks/>
        public ApplicationProcessTExternalTextList ExternalTextList { get; set; }
    }

    /// <remarks/>
    [XmlType(AnonymousType = true, Namespace = "http://www.profibus.com/GSDML/2003/11/DeviceProfile")]
    public partial class ApplicationProcessTExternalTextList
    {
        /// <remarks/>
        [XmlArrayItem("Text", IsNullable = false)]
        public ExternalTextT[] PrimaryLanguage { get; set; }

        /// <remarks/>
        [XmlElement("Language")]
        public LanguageT[] Language { get; set; }
    }

    /// <remarks/>
    [XmlType(AnonymousType = true, Namespace = "http://www.profibus.com/GSDML/2003/11/DeviceProfile")]
    public partial class LanguageT
    {
        /// <remarks/>
        [XmlElement("Text")]
        public ExternalTextT[] Text { get; set; }

        /// <remarks/>
        [XmlAttribute(Form = System.Xml.Schema.XmlSchemaForm.Qualified, Namespace = "http://www.w3.org/XML/1998/namespace")]
        public string lang { get; set; }
    }

    /// <remarks/>
    [XmlType(Namespace = "http://www.profibus.com/GSDML/2003/11/DeviceProfile")]
    public partial class CategoryItemT : ObjectT
    {
        /// <remarks/>
        [XmlAttribute]
        public string TextId { get; set; }
    }

    /// <remarks/>
    [XmlType(Namespace = "http://www.profibus.com/GSDML/2003/11/DeviceProfile")]
    public partial class GraphicItemT : ObjectT
    {
        /// <remarks/>
        [XmlAttribute]
        public string GraphicFile { get; set; }
    }

    /// <remarks/>
    [XmlType(AnonymousType = true, Namespace = "http://www.profibus.com/GSDML/2003/11/DeviceProfile")]
    public partial class GraphicsReferenceTGraphicItemRef
    {
        /// <remarks/>
        [XmlAttribute]
        public GraphicsTypeEnumT Type { get; set; }

        /// <remarks/>
        [XmlAttribute]
        public string GraphicItemTarget { get; set; }
    }

    /// <remarks/>
    [XmlType(Namespace = "http://www.profibus.com/GSDML/2003/11/Primitives")]
    public enum GraphicsTypeEnumT
    {
        /// <summary>
        /// DeviceSymbol is the zero value, so a GraphicItemRef without a Type attribute reads as
        /// DeviceSymbol. Each member's XML text is its name.
        /// </summary>
        DeviceSymbol,
        DeviceIcon,
    }

    /// <remarks/>
    [XmlType(Namespace = "http://www.profibus.com/GSDML/2003/11/DeviceProfile")]
    public partial class ModuleInfoT
    {
        /// <remarks/>
        public ExternalTextRefT Name { get; set; }

        /// <remarks/>
        public ExternalTextRefT InfoText { get; set; }

        /// <remarks/>
        public FamilyT Family { get; set; }

        /// <remarks/>
        public TokenParameterT VendorName { get; set; }

        /// <remarks/>
        public TokenParameterT OrderNumber { get; set; }

        /// <remarks/>
        public TokenParameterT HardwareRelease { get; set; }

        /// <remarks/>
        public TokenParameterT SoftwareRelease { get; set; }

        /// <remarks/>
        [XmlAttribute]
        public string CategoryRef { get; set; }

        /// <remarks/>
        [XmlAttribute]
        public string SubCategory1Ref { get; set; }
    }

    public partial class ModuleItemT
    {
        /// <remarks/>
        public ModuleInfoT ModuleInfo { get; set; }

        /// <remarks/>
        [XmlArrayItem("SubslotItem", IsNullable = false)]
        public SubslotListTSubslotItem[] SubslotList { get; set; }

        /// <remarks/>
        public SystemDefinedSubmoduleListT SystemDefinedSubmoduleList { get; set; }

        /// <remarks/>
        [XmlArrayItem("SubmoduleItemRef", IsNullable = false)]
        public UseableSubmodulesTSubmoduleItemRef[] UseableSubmodules { get; set; }

        /// <remarks/>
        [XmlArrayItem("GraphicItemRef", IsNullable = false)]
        public GraphicsReferenceTGraphicItemRef[] Graphics { get; set; }

        /// <remarks/>
        [XmlAttribute]
        public string PhysicalSubslots { get; set; }

        /// <remarks/>
        [XmlAttribute]
        public string RequiredSchemaVersion { get; set; }
    }

    public partial class DeviceAccessPointItemT
    {
        /// <remarks/>
        public ApplicationRelationsObsoleteT ApplicationRelations { get; set; }

        /// <remarks/>
        public DeviceAccessPointItemTSystemRedundancy SystemRedundancy { get; set; }

        /// <remarks/>
        public IOConfigDataT IOConfigData { get; set; }

        /// <remarks/>
        [XmlArrayItem("ModuleItemRef", IsNullable = false)]
        public UseableModulesTModuleItemRef[] UseableModules { get; set; }

        /// <remarks/>
        [XmlArrayItem("SlotItem", IsNullable = false)]
        public SlotListTSlotItem[] SlotList { get; set; }

        /// <remarks/>
        [XmlAttribute]
        public string PhysicalSlots { get; set; }

        /// <remarks/>
        [XmlAttribute]
        public string FixedInSlots { get; set; }

        /// <remarks/>
        [XmlAttribute]
        public ushort MinDeviceInterval { get; set; }

        /// <remarks/>
        [XmlAttribute]
        public string DNS_CompatibleName { get; set; }

        /// <remarks/>
        [XmlAttribute]
        public ushort ObjectUUID_LocalIndex { get; set; }

        /// <remarks/>
        [XmlAttribute]
        public string PNIO_Version { get; set; }

        /// <remarks/>
        [XmlAttribute]
        public bool MultipleWriteSupported { get; set; }

        /// <remarks/>
        [XmlAttribute]
        public bool IOXS_Required { get; set; } = true;
    }

    /// <remarks/>
    [XmlType(Namespace = "http://www.profibus.com/GSDML/2003/11/DeviceProfile")]
    public partial class IOConfigDataT
    {
        /// <remarks/>
        [XmlAttribute]
        public ushort MaxInputLength { get; set; }

        /// <remarks/>
        [XmlAttribute]
        public ushort MaxOutputLength { get; set; }

        /// <remarks/>
        [XmlAttribute]
        public ushort MaxDataLength { get; set; }

        /// <remarks/>
        [XmlIgnore]
        public bool MaxDataLengthSpecified { get; set; }
    }

    /// <remarks/>
    [XmlType(AnonymousType = true, Namespace = "http://www.profibus.com/GSDML/2003/11/DeviceProfile")]
    public partial class SlotListTSlotItem
    {
        /// <remarks/>
        [XmlAttribute]
        public ushort SlotNumber { get; set; }

        /// <remarks/>
        [XmlAttribute]
        public string TextId { get; set; }
    }

    /// <remarks/>
    [XmlType(AnonymousType = true, Namespace = "http://www.profibus.com/GSDML/2003/11/DeviceProfile")]
    public partial class SubslotListTSubslotItem
    {
        /// <remarks/>
        [XmlAttribute]
        public ushort SubslotNumber { get; set; }

        /// <remarks/>
        [XmlAttribute]
        public string TextId { get; set; }
    }

    /// <remarks/>
    [XmlType(AnonymousType = true, Namespace = "http://www.profibus.com/GSDML/2003/11/DeviceProfile")]
    public partial class UseableModulesTModuleItemRef
    {
        /// <remarks/>
        [XmlAttribute]
        public string ModuleItemTarget { get; set; }

        /// <remarks/>
        [XmlAttribute]
        public string AllowedInSlots { get; set; }

        /// <remarks/>
        [XmlAttribute]
        public string UsedInSlots { get; set; }

        /// <remarks/>
        [XmlAttribute]
        public string FixedInSlots { get; set; }
    }

    /// <remarks/>
    [XmlType(AnonymousType = true, Namespace = "http://www.profibus.com/GSDML/2003/11/DeviceProfile")]
    public partial class UseableSubmodulesTSubmoduleItemRef
    {
        /// <remarks/>
        [XmlAttribute]
        public string SubmoduleItemTarget { get; set; }

        /// <remarks/>
        [XmlAttribute]
        public string AllowedInSubslots { get; set; }

        /// <remarks/>
        [XmlAttribute]
        public string UsedInSubslots { get; set; }

        /// <remarks/>
        [XmlAttribute]
        public string FixedInSubslots { get; set; }
    }

    /// <remarks/>
    [XmlType(Namespace = "http://www.profibus.com/GSDML/2003/11/DeviceProfile")]
    public partial class SystemDefinedSubmoduleListT
    {
        /// <summary>The number of submodules in the list (the interface and the ports).</summary>
        [XmlIgnore]
        public int Length
        {
            // Example: an InterfaceSubmoduleItem with two PortSubmoduleItem elements gives 1 + 2 =
            // 3. Ports with no interface give just the port count, and an empty list gives 0
            // because missing elements leave both properties null. The count is worked out on
            // every read, so it follows changes to either property, and XmlIgnore keeps it out of
            // the XML.
            get { return (InterfaceSubmoduleItem != null ? 1 : 0) + (PortSubmoduleItem != null ? PortSubmoduleItem.Length : 0); }
        }

        /// <remarks/>
        public InterfaceSubmoduleItemT InterfaceSubmoduleItem { get; set; }

        /// <remarks/>
        [XmlElement("PortSubmoduleItem")]
        public BuiltInPortSubmoduleItemT[] PortSubmoduleItem { get; set; }
    }

    /// <remarks/>
    [XmlType(Namespace = "http://www.profibus.com/GSDML/2003/11/DeviceProfile")]
    public partial class InterfaceSubmoduleItemT : ObjectT
    {
        /// <remarks/>
        public ApplicationRelationsT ApplicationRelations { get; set; }

        /// <remarks/>
        public InterfaceSubmoduleItemTRT_Class3Properties RT_Class3Properties { get; set; }

        /// <remarks/>
        [XmlAttribute]
        public string SupportedRT_Classes { get; set; }

        /// <remarks/>
        [XmlAttribute]
        public RT_ClassEnumT SupportedRT_Class { get; set; }

        /// <remarks/>
        [XmlArrayItem("ParameterRecordDataItem", IsNullable = false)]
        public ParameterRecordDataT[] RecordDataList { get; set; }

        /// <remarks/>
        [XmlAttribute]
        public ushort SubslotNumber { get; set; }

        /// <remarks/>
        [XmlAttribute]
        public string TextId { get; set; }

        /// <remarks/>
        [XmlAttribute]
        public string SubmoduleIdentNumber { get; set; }
    }

    /// <remarks/>
    [XmlType(Namespace = "http://www.profibus.com/GSDML/2003/11/DeviceProfile")]
    public partial class PortSubmoduleItemBaseT : ObjectT
    {
        /// <remarks/>
        [XmlArrayItem("ParameterRecordDataItem", IsNullable = false)]
        public ParameterRecordDataT[] RecordDataList { get; set; }

        /// <remarks/>
        [XmlAttribute]
        public string SubmoduleIdentNumber { get; set; }
    }

    /// <remarks/>
    [XmlType(Namespace = "http://www.profibus.com/GSDML/2003/11/DeviceProfile")]
    public partial class BuiltInPortSubmoduleItemT : PortSubmoduleItemBaseT
    {
        /// <remarks/>
        [XmlAttribute]
        public ushort SubslotNumber { get; set; }

        /// <remarks/>
        [XmlAttribute]
        public string TextId { get; set; }
    }

    /// <remarks/>
    [XmlType(Namespace = "http://www.profibus.com/GSDML/2003/11/DeviceProfile")]
    public partial class PortSubmoduleItemT : PortSubmoduleItemBaseT
    {
        /// <remarks/>
        public ModuleInfoT ModuleInfo { get; set; }

        /// <remarks/>
        [XmlArrayItem("GraphicItemRef", IsNullable = false)]
        public GraphicsReferenceTGraphicItemRef[] Graphics { get; set; }
    }

    /// <remarks/>
    [XmlType(Namespace = "http://www.profibus.com/GSDML/2003/11/DeviceProfile")]
    public partial class SubmoduleItemBaseT : ObjectT
    {
        /// <remarks/>
        public SubmoduleItemBaseTIOData IOData { get; set; }

        /// <remarks/>
        public ModuleInfoT ModuleInfo { get; set; }

        /// <remarks/>
        public BuiltInSubmoduleItemTRecordDataList RecordDataList { get; set; }

        /// <remarks/>
        [XmlArrayItem("GraphicItemRef", IsNullable = false)]
        public GraphicsReferenceTGraphicItemRef[] Graphics { get; set; }

        /// <remarks/>
        [XmlAttribute]
        public uint API { get; set; }

        /// <remarks/>
        [XmlAttribute]
        public string SubmoduleIdentNumber { get; set; }

        /// <remarks/>
        [XmlAttribute]
        public bool PROFIsafeSupported { get; set; }
    }

    /// <remarks/>
    [XmlType(Namespace = "http://www.profibus.com/GSDML/2003/11/DeviceProfile")]
    public partial class SubmoduleItemT : SubmoduleItemBaseT
    {
        /// <remarks/>
        [XmlAttribute]
        public string RequiredSchemaVersion { get; set; }
    }

    public partial class BuiltInSubmoduleItemT
    {
        /// <remarks/>
        [XmlAttribute]
        public string FixedInSubslots { get; set; }
    }

    /// <remarks/>
    [XmlType(AnonymousType = true, Namespace = "http://www.profibus.com/GSDML/2003/11/DeviceProfile")]
    public partial class IODataTDataItem
    {
        /// <remarks/>
        [XmlElement("BitDataItem")]
        public IODataTDataItemBitDataItem[] BitDataItem { get; set; }

        /// <remarks/>
        [XmlAttribute]
        public DataItemTypeEnumT DataType { get; set; }

        /// <remarks/>
        [XmlAttribute]
        public ushort Length { get; set; }

        /// <remarks/>
        [XmlAttribute]
        public bool UseAsBits { get; set; }

        /// <remarks/>
        [XmlAttribute]
        public string TextId { get; set; }
    }

    /// <remarks/>
    [XmlType(AnonymousType = true, Namespace = "http://www.profibus.com/GSDML/2003/11/DeviceProfile")]
    public partial class IODataTDataItemBitDataItem
    {
        /// <remarks/>
        [XmlAttribute]
        public ushort BitOffset { get; set; }

        /// <remarks/>
        [XmlAttribute]
        public string TextId { get; set; }
    }

    /// <remarks/>
    [XmlType(Namespace = "http://www.profibus.com/GSDML/2003/11/DeviceProfile")]
    public partial class ParameterRecordDataT
    {
        /// <remarks/>
        public ExternalTextRefT Name { get; set; }

        /// <remarks/>
        [XmlElement("Const", typeof(RecordDataConstT))]
        [XmlElement("Ref", typeof(RecordDataRefT))]
        public object[] Items { get; set; }

        /// <remarks/>
        [XmlArrayItem("MenuItem", IsNullable = false)]
        public MenuItemT[] MenuList { get; set; }

        /// <remarks/>
        [XmlAttribute]
        public string Index { get; set; }

        /// <remarks/>
        [XmlAttribute]
        public uint Length { get; set; }

        /// <remarks/>
        [XmlAttribute]
        public ushort TransferSequence { get; set; }
    }

    /// <remarks/>
    [XmlType(Namespace = "http://www.profibus.com/GSDML/2003/11/DeviceProfile")]
    public partial class ApplicationRecordDataT : ObjectT
    {
        /// <remarks/>
        public ExternalTextRefT Name { get; set; }

        /// <remarks/>
        [XmlElement("Const", typeof(RecordDataConstT))]
        [XmlElement("Ref", typeof(RecordDataRefT))]
        public object[] Items { get; set; }

        /// <remarks/>
        [XmlArrayItem("MenuItem", IsNullable = false)]
        public MenuItemT[] MenuList { get; set; }

        /// <remarks/>
        [XmlAttribute]
        public string Index { get; set; }

        /// <remarks/>
        [XmlAttribute]
        public uint Length { get; set; }

        /// <remarks/>
        [XmlAttribute]
        public ushort TransferSequence { get; set; }
    }

    /// <remarks/>
    [XmlType(Namespace = "http://www.profibus.com/GSDML/2003/11/DeviceProfile")]
    public partial class ApplicationRecordDataRefT
    {
        /// <remarks/>
        [XmlAttribute]
        public string RecordDataTarget { get; set; }

        /// <remarks/>
        [XmlAttribute]
        public ushort TransferSequence { get; set; }

        /// <remarks/>
        [XmlIgnore]
        public bool TransferSequenceSpecified { get; set; }
    }

    public partial class F_ParameterRecordDataT
    {
        /// <remarks/>
        [XmlAttribute]
        public string Index { get; set; }

        /// <remarks/>
        [XmlAttribute]
        public ushort TransferSequence { get; set; }

        /// <remarks/>
        [XmlAttribute]
        public ushort F_ParamDescCRC { get; set; }
    }

    /// <remarks/>
    [XmlType(Namespace = "http://www.profibus.com/GSDML/2003/11/DeviceProfile")]
    public partial class MenuItemT : ObjectT
    {
        /// <remarks/>
        public ExternalTextRefT Name { get; set; }

        /// <remarks/>
        [XmlElement("MenuRef", typeof(MenuRefT))]
        [XmlElement("ParameterRef", typeof(ParameterRefT))]
        public object[] Items { get; set; }
    }

    /// <remarks/>
    [XmlType(AnonymousType = true, Namespace = "http://www.profibus.com/GSDML/2003/11/DeviceProfile")]
    public partial class MenuRefT
    {
        /// <remarks/>
        [XmlAttribute]
        public string MenuTarget { get; set; }
    }

    /// <remarks/>
    [XmlType(AnonymousType = true, Namespace = "http://www.profibus.com/GSDML/2003/11/DeviceProfile")]
    public partial class ParameterRefT
    {
        /// <remarks/>
        [XmlAttribute]
        public string ParameterTarget { get; set; }
    }

    /// <remarks/>
    [XmlType(Namespace = "http://www.profibus.com/GSDML/2003/11/DeviceProfile")]
    public partial class RecordDataConstT
    {
        /// <remarks/>
        [XmlAttribute]
        public uint ByteOffset { get; set; }

        /// <remarks/>
        [XmlAttribute]
        public string Data { get; set; }
    }

    /// <remarks/>
    [XmlType(Namespace = "http://www.profibus.com/GSDML/2003/11/DeviceProfile")]
    public partial class RecordDataRefT : ValueItemReferenceT
    {
        /// <remarks/>
        [XmlAttribute]
        public string ID { get; set; }

        /// <remarks/>
        [XmlAttribute]
        public RecordDataRefTypeEnumT DataType { get; set; }

        /// <remarks/>
        [XmlAttribute]
        public string DefaultValue { get; set; }

        /// <remarks/>
        [XmlAttribute]
        public string AllowedValues { get; set; }

        /// <remarks/>
        [XmlAttribute]
        public bool Changeable { get; set; } = true;

        /// <remarks/>
        [XmlAttribute]
        public bool Visible { get; set; } = true;

        /// <remarks/>
        [XmlAttribute]
        public string TextId { get; set; }
    }

    /// <remarks>A value of a unit diagnosis (the Ref of a UnitDiagTypeItem), which the record data editor shows.</remarks>
    [XmlType(Namespace = "http://www.profibus.com/GSDML/2003/11/DeviceProfile")]
    public partial class UnitDiagTypeItemTRef : ValueItemReferenceT
    {
        /// <remarks/>
        [XmlAttribute]
        public UnitDiagRefTypeEnumT DataType { get; set; }

        /// <remarks/>
        [XmlAttribute]
        public string TextId { get; set; }
    }

    /// <remarks>A value of a profile's unit diagnosis (the Ref of a ProfileUnitDiagTypeItem).</remarks>
    [XmlType(Namespace = "http://www.profibus.com/GSDML/2003/11/DeviceProfile")]
    public partial class ProfileUnitDiagTypeItemTRef : ValueItemReferenceT
    {
        /// <remarks/>
        [XmlAttribute]
        public UnitDiagRefTypeEnumT DataType { get; set; }

        /// <remarks/>
        [XmlAttribute]
        public string TextId { get; set; }
    }

    /// <remarks/>
    [XmlType(Namespace = "http://www.profibus.com/GSDML/2003/11/DeviceProfile")]
    public partial class ValueItemReferenceT
    {
        /// <remarks/>
        [XmlAttribute]
        public string ValueItemTarget { get; set; }

        /// <remarks/>
        [XmlAttribute]
        public uint ByteOffset { get; set; }

        /// <remarks/>
        [XmlAttribute]
        public byte BitOffset { get; set; }

        /// <remarks/>
        [XmlAttribute]
        public string BitLength { get; set; }

        /// <remarks/>
        [XmlAttribute]
        public ushort Length { get; set; }
    }

    /// <remarks/>
    [XmlType(Namespace = "http://www.profibus.com/GSDML/2003/11/DeviceProfile")]
    public partial class ValueItemT : ObjectT
    {
        /// <remarks/>
        public ExternalTextRefT Help { get; set; }

        /// <remarks/>
        [XmlArrayItem("Assign", IsNullable = false)]
        public ValueItemTAssign[] Assignments { get; set; }
    }

    /// <remarks/>
    [XmlType(AnonymousType = true, Namespace = "http://www.profibus.com/GSDML/2003/11/DeviceProfile")]
    public partial class ValueItemTAssign
    {
        /// <remarks/>
        [XmlAttribute]
        public string TextId { get; set; }

        /// <remarks/>
        [XmlAttribute]
        public string Content { get; set; }
    }

    /// <remarks/>
    [XmlType(Namespace = "http://www.profibus.com/GSDML/2003/11/Primitives")]
    public enum RT_ClassEnumT
    {
        /// <summary>
        /// Class1 is the zero value, so an InterfaceSubmoduleItem without a SupportedRT_Class
        /// attribute reads as Class1; text other than these three names makes Load throw. The
        /// SupportedRT_Classes attribute beside it is a plain string and is not parsed into this
        /// enum.
        /// </summary>
        Class1,
        /// <summary>
        /// Class2 is written and read under its own name; adding a member here changes what Load
        /// accepts for SupportedRT_Class.
        /// </summary>
        Class2,
        /// <summary>
        /// Class3 is the last value; the optional RT_Class3Properties element on the interface
        /// submodule is a separate property, so neither is filled from the other.
        /// </summary>
        Class3,
    }

    /// <summary>The send clock and reduction ratios of a class of real time communication, as value lists.</summary>
    [XmlType(Namespace = "http://www.profibus.com/GSDML/2003/11/DeviceProfile")]
    public partial class TimingPropertiesT
    {
        /// <remarks/>
        [XmlAttribute]
        public string SendClock { get; set; }

        /// <remarks/>
        [XmlAttribute]
        public string ReductionRatio { get; set; }

        /// <remarks/>
        [XmlAttribute]
        public string ReductionRatioPow2 { get; set; }

        /// <remarks/>
        [XmlAttribute]
        public string ReductionRatioNonPow2 { get; set; }

        /// <remarks/>
        [XmlAttribute]
        public ushort PreferredSendClock { get; set; }

        /// <remarks/>
        [XmlIgnore]
        public bool PreferredSendClockSpecified { get; set; }
    }

    /// <remarks/>
    [XmlType(AnonymousType = true, Namespace = "http://www.profibus.com/GSDML/2003/11/DeviceProfile")]
    public partial class ApplicationRelationsTTimingProperties : TimingPropertiesT
    {
    }

    /// <remarks/>
    [XmlType(AnonymousType = true, Namespace = "http://www.profibus.com/GSDML/2003/11/DeviceProfile")]
    public partial class ApplicationRelationsTRT_Class3TimingProperties : TimingPropertiesT
    {
    }

    /// <remarks/>
    [XmlType(AnonymousType = true, Namespace = "http://www.profibus.com/GSDML/2003/11/DeviceProfile")]
    public partial class ApplicationRelationsObsoleteTTimingProperties : TimingPropertiesT
    {
    }

    /// <remarks/>
    [XmlType(Namespace = "http://www.profibus.com/GSDML/2003/11/DeviceProfile")]
    public partial class ApplicationRelationsT
    {
        /// <remarks/>
        public ApplicationRelationsTTimingProperties TimingProperties { get; set; }

        /// <remarks/>
        public ApplicationRelationsTRT_Class3TimingProperties RT_Class3TimingProperties { get; set; }
    }

    /// <remarks/>
    [XmlType(Namespace = "http://www.profibus.com/GSDML/2003/11/DeviceProfile")]
    public partial class ApplicationRelationsObsoleteT
    {
        /// <remarks/>
        public ApplicationRelationsObsoleteTTimingProperties TimingProperties { get; set; }
    }

    /// <remarks/>
    [XmlType(AnonymousType = true, Namespace = "http://www.profibus.com/GSDML/2003/11/DeviceProfile")]
    public partial class InterfaceSubmoduleItemTRT_Class3Properties
    {
    }

    /// <remarks/>
    [XmlType(AnonymousType = true, Namespace = "http://www.profibus.com/GSDML/2003/11/DeviceProfile")]
    public partial class DeviceAccessPointItemTSystemRedundancy
    {
    }

    /// <remarks/>
    [XmlType(AnonymousType = true, Namespace = "http://www.profibus.com/GSDML/2003/11/DeviceProfile")]
    public partial class SubmoduleItemBaseTIOData
    {
        /// <remarks/>
        public IODataT Input { get; set; }

        /// <remarks/>
        public IODataT Output { get; set; }

        /// <remarks/>
        [XmlAttribute]
        public uint F_IO_StructureDescCRC { get; set; }

        /// <remarks/>
        [XmlAttribute]
        public byte F_IO_StructureDescVersion { get; set; } = 1;
    }

    /// <remarks/>
    [XmlType(Namespace = "http://www.profibus.com/GSDML/2003/11/DeviceProfile")]
    public partial class IODataT
    {
        /// <remarks/>
        [XmlElement("DataItem")]
        public IODataTDataItem[] DataItem { get; set; }
    }
}
