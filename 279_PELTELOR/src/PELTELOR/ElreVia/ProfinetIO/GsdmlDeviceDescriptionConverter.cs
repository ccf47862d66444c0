/*
 * Turns one loaded GSDML file into device descriptions through the engine's description builders.
 * Import checks the file name, loads the XML profile into _source and records the DAP count.
 * GetDeviceDescription then builds one description per DAP on demand through Init, which adds
 * identification, info, connectors, parameters and one module device per usable module. While a
 * DAP is built, submodules with safety support or IO data get logical device builders, which are
 * appended to LogicalDevdescBuilders and served at indices past the DAPs. Init replaces or clears
 * the per-DAP state; logical devices persist until the next Import.
 */
namespace PELTELOR.ElreVia.ProfinetIO
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.IO;
    using System.Security;
    using System.Text.RegularExpressions;
    using System.Xml;

    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Object;
    using PELTELOR.ElreVia.DeviceObject;
    using PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder;
    using PELTELOR.ElreVia.Engine;
    using PELTELOR.ElreVia.ProfinetIO.Config;
    using PELTELOR.ElreVia.ProfinetIO.ExternalConverter;
    using PELTELOR.ElreVia.ProfinetIO.ExternalConverter.Config;
    using PELTELOR.ElreVia.ProfinetIO.GSDML;
    using PELTELOR.ElreVia.ProfinetIO.Import;
    using PELTELOR.ElreVia.ProfinetIO.RecordDataEditor;
    using PELTELOR.ElreVia.ProfinetIO.Scan;
    using PELTELOR.ElreVia.ProfinetIO.Util;
    using PELTELOR.ElreVia.Utilities;

    using LongPath = PELTELOR.ElreVia.Utilities.LongPath;

    /// <summary>
    /// Registers the converter under a fixed type GUID. The class implements every converter
    /// interface itself, so the host imports, counts, builds and re-imports through one object
    /// whose fields carry state between those calls.
    /// </summary>
    [TypeGuid("{32AF40AC-EB08-4906-8A88-550476259782}")]
    internal class GsdmlDeviceDescriptionConverter : IDeviceDescriptionConverter3, IDeviceDescriptionConverter2, IDeviceDescriptionConverter, IDeviceDescriptionConverterMessages
    {
        /// <summary>
        /// Versions array for checks of the GSDML content.
        /// </summary>
        private Version[] PN_Versions = new Version[] {
                                                           new Version(1, 0), new Version(2, 0), new Version(2, 1),
                                                           new Version(2, 2), new Version(2, 25), new Version(2, 3),
                                                           new Version(2, 31), new Version(2, 32), new Version(2, 33),
                                                           new Version(2, 34), new Version(2, 35), new Version(2, 4),
                                                           new Version(2, 41), new Version(2, 42), new Version(2, 43),
                                                           new Version(2, 44), new Version(2, 45),
                                                       };

        #region private fields

        /// <summary>
        /// Converter creating the safety description files.
        /// </summary>
        private GSDML2SDDConverterItf _gsdml2SddConverter;

        /// <summary>
        /// Factory for ProfinetIO 1.0 strings (used by PN-IO-Module device descriptions).
        /// </summary>
        private PELTELOR.ElreVia.ProfinetIO.Import.StringRefFactory _textFactory;

        /// <summary>
        /// Factory for graphics.
        /// </summary>
        private GraphicItemFactory _graphicsFactory;

        /// <summary>
        /// List of non-DAP devdesc builders (for subslots, submodules, legacy ioconfig.xml)
        /// </summary>
        private List<DeviceObject.DeviceDescriptionBuilder.IBuilder> logicalDevdescBuilders = new List<DeviceObject.DeviceDescriptionBuilder.IBuilder>();

        /// <summary>
        /// Converters that CleanUp visits. The public property lets the host replace the list, and
        /// nothing in this class adds to it.
        /// </summary>
        private List<ISubmoduleConverter> submoduleConverters = new List<ISubmoduleConverter>();

        /// <summary>
        /// Dictionary of generated logical device Id's per submodule
        /// </summary>
        private Dictionary<SubmoduleItemBaseT, DeviceBuilder.DeviceID> logicalDevices = new Dictionary<SubmoduleItemBaseT, DeviceBuilder.DeviceID>();

        /// <summary>
        /// Helper for the DAP currently being built. Init replaces it for each DAP, and
        /// CreateModules, AddLogicalDevice and CreateParentConnectors all work through it, so those
        /// methods must run after Init has set it.
        /// </summary>
        DeviceBuilder deviceBuilder;

        /// <summary>
        /// Number of DAPs in the loaded file, set by Import. In GetDeviceDescription, indices below
        /// it are DAPs and indices from it upward address LogicalDevdescBuilders.
        /// </summary>
        private int _nMaxDapIndex;

        /// <summary>
        /// The loaded GSDML file.
        /// </summary>
        private ISO15745Profile _source;

        /// <summary>
        /// Import plugin versions. import4700 is the one Init stamps into new descriptions, the one
        /// GetImportPluginVersion returns and the threshold CheckUpdateImportFile uses.
        /// </summary>
        Version import3500 = new Version(3, 5, 0, 0);
        Version import3510 = new Version(3, 5, 1, 0);
        Version import3580 = new Version(3, 5, 8, 0);
        Version import3590 = new Version(3, 5, 9, 0);
        Version import35110 = new Version(3, 5, 11, 0);
        Version import4500 = new Version(4, 5, 0, 0);
        Version import4600 = new Version(4, 6, 0, 0);
        Version import4700 = new Version(4, 7, 0, 0);
        /// <summary>
        /// Full stream name passed to Import. Init uses its file name for deviceBuilder.FileName
        /// and its directory for deviceBuilder.FilePath, and CreateDeviceInfo uses its file name
        /// for the native description reference.
        /// </summary>
        private string _fileName = string.Empty;
        /// <summary>
        /// File name part only. Import checks it with DevdescUtil.CheckGsdFilename, and
        /// CreateDeviceIdentification strips its extension and leading "GSDML-" part.
        /// </summary>
        private string _gsdName = string.Empty;
        /// <summary>
        /// Static switches shared by every converter instance. createPNIO2 selects the Common.PNIO2
        /// connector, type and logical-device path in Init and CreateModules; createPNIO selects
        /// the PNIO-Module connectors, parent slot adapters and typed module parameters. Both can
        /// be on at once, and with these defaults only the PNIO2 path runs.
        /// </summary>
        internal static bool createPNIO2 = true;
        internal static bool createPNIO = false;

        /// <summary>
        /// For each DAP ID, maps each usable module target to the connector interface names of the
        /// slot groups that allow it. GetConnectorSlotGroups fills it,
        /// GetConnectorInterfacesForModule reads it, and Init clears it at its start.
        /// </summary>
        Dictionary<string, Dictionary<string, List<string>>> _interfaceNamesForModules = new Dictionary<string, Dictionary<string, List<string>>>();

        public const bool ImportSystemDefinedSubmoduleList = false;

        /// <summary>
        /// true wenn aktuell ein ReImport läuft
        /// </summary>
        private bool _bReimportInProgress;

        /// <summary>
        /// Namespace prefix that Init passes to the builder for strings, types and files; the same
        /// literal is used for every file reference this class adds.
        /// </summary>
        public static readonly string PREFIX_LOCAL = "local";

        /// <summary>
        /// Key under which the GSDML file itself is attached to the DAP and module infos, and also
        /// the file id of that reference.
        /// </summary>
        public static readonly string NATIVE_DESCRIPTION = "NativeDeviceDescription";
        public static readonly string PREFIX_COMMON = "Common";
        public static readonly string FILEID_SAFETYDESCRIPTION = "SafetyDescription";
        public static readonly string FILEID_SAFETYDESCRIPTION_CRC = "SafetyDescriptionCRC";
        /// <summary>
        /// Combined keys, evaluating to "Common.File.SafetyDescription" and
        /// "Common.File.SafetyDescriptionCRC". Every safety file and its CRC file are added under
        /// these shared keys, while the file reference id carries the submodule-specific suffix.
        /// </summary>
        public static readonly string FILEKEY_COMMON_SAFETY = PREFIX_COMMON + ".File." + FILEID_SAFETYDESCRIPTION;
        public static readonly string FILEKEY_COMMON_SAFETY_CRC = PREFIX_COMMON + ".File." + FILEID_SAFETYDESCRIPTION_CRC;

        /// <summary>
        /// Appended to the generated safety XML path to name its CRC file, so "x.xml" pairs with
        /// "x.xml.crc".
        /// </summary>
        private readonly static string CRCFILE_SUFFIX = ".crc";

        #endregion

        /// <summary>
        /// Gets the messages of the import.
        /// </summary>
        public List<ConverterMessage> Messages
        {
            get { return _messages; }
        }

        /// <summary>
        /// Messages collected during import and build. While this list is not null, ShowError
        /// appends to it instead of calling the message service.
        /// </summary>
        private List<ConverterMessage> _messages = new List<ConverterMessage>();

        /// <summary>
        /// Puts an error into _messages as an Error-severity ConverterMessage with an empty third
        /// argument. Only if _messages is null does the error go to the environment message
        /// service, and a running re-import (see StartReImport) drops it in that case.
        /// </summary>
        internal void ShowError(string stError)
        {
            if (_messages == null)
            {
                if (!_bReimportInProgress)
                {
                    APEnvironment.MessageService.Error(stError, "GSDML.ImportError");
                }
            }
            else
            {
                _messages.Add(new ConverterMessage(DeviceDescriptionMessageSeverity.Error, stError, string.Empty));
            }
        }

        /// <summary>
        /// The number of device descriptions contained in the file.
        /// </summary>
        public int DeviceDescriptionCount
        {
            get 
            {
                // Reports zero until Import has loaded a profile; after that, the DAP count plus
                // the logical builders. The logical builders are appended while DAPs are built in
                // Init, so the count grows as DAP descriptions are requested. With 2 DAPs whose
                // builds yield 3 logical builders, it reports 2 before any build and 5 afterwards.
                if (_source == null)
                {
                    return 0;
                }

                return _nMaxDapIndex + this.LogicalDevdescBuilders.Count;
            }
        }

        /// <summary>
        /// Both helpers ignore stLanguage and delegate to the current _textFactory, so they only
        /// work after Init has created it. They differ only in which factory method they call.
        /// </summary>
        private DeviceObject.DeviceDescriptionBuilder.IBuilderStringRef CreateStringRef(string stLanguage, string stIdentifier, string stValue)
        {
            return _textFactory.CreateStringRef(stIdentifier, stValue);
        }

        private DeviceObject.DeviceDescriptionBuilder.IBuilderStringRef GetStringRef(string stLanguage, string stIdentifier, string stValue)
        {
            return _textFactory.GetStringRef(stIdentifier, stValue);
        }

        /// <summary>
        /// Writes the device description with the given index into the stream.
        /// The first indices are the device access points, the following ones the logical devices.
        /// </summary>
        /// <param name="nIndex">index of the device description</param>
        /// <param name="stream">target stream</param>
        /// <returns>always null</returns>
        public string GetDeviceDescription(int nIndex, Stream stream)
        {
            // DAP indices are checked against the live DAP array. With 3 DAPs, indices 0 to 2
            // build DAPs and index 4 builds LogicalDevdescBuilders[1].
            if (nIndex < _source.ProfileBody.ApplicationProcess.DeviceAccessPointList.Length)
            {
                DeviceAccessPointItemT dapItem = _source.ProfileBody.ApplicationProcess.DeviceAccessPointList[nIndex];
                ushort major, minor;
                // A DAP whose RequiredSchemaVersion does not parse or is not in PN_Versions writes
                // nothing to the stream and only reports an error. The caller gets the same null
                // return either way.
                bool bParsed = FormatUtil.TryParseVersion(dapItem.RequiredSchemaVersion, out major, out minor);
                if (!bParsed || !this.CheckSchemaVersion(major, minor))
                {
                    ApplicationProcessTExternalTextList externalTextList = _source.ProfileBody.ApplicationProcess.ExternalTextList;
                    string stName = string.Empty;
                    if (externalTextList != null && externalTextList.PrimaryLanguage != null)
                    {
                        // The display name for the message is the primary-language text whose
                        // TextId matches the DAP name's TextId. Without an external text list or
                        // primary language the name stays empty.
                        ExternalTextT text = Array.Find(externalTextList.PrimaryLanguage, match => match.TextId == dapItem.ModuleInfo.Name.TextId);
                        stName = text.Value;
                    }

                    string stError;
                    // Versions above 2.42 get the "too high" message and every other rejected
                    // version the "unknown" message. A parsed (2, 50) counts as higher; a parsed
                    // (2, 5) does not, because its minor value 5 is below 42.
                    if (new Version(major, minor) > new Version(2, 42))
                    {
                        stError = string.Format(Strings.GSDML_DAP_RequiredSchemaVersion_High, stName, dapItem.RequiredSchemaVersion);
                    }
                    else
                    {
                        stError = string.Format(Strings.GSDML_DAP_RequiredSchemaVersion_Unknown, stName, dapItem.RequiredSchemaVersion);
                    }

                    this.ShowError(stError);
                }
                else
                {
                    // Init builds the whole in-memory description, including logical devices for
                    // submodules, and only then is it serialized into the stream.
                    IBuilder2 builder = this.Init(nIndex);
                    builder.BuildDeviceDescription(stream);
                }
            }
            else if (nIndex > _nMaxDapIndex - 1)
            {
                int nLogicalIndex = nIndex - _nMaxDapIndex;
                this.LogicalDevdescBuilders[nLogicalIndex].BuildDeviceDescription(stream);
            }

            return null;
        }

        /// <summary>
        /// Checks whether the schema version is one of the supported versions.
        /// </summary>
        internal bool CheckSchemaVersion(ushort major, ushort minor)
        {
            // Compares major and minor only. A Version built from two numbers has undefined build
            // and revision, as do the PN_Versions entries, so equality matches. Array.Find returns
            // null when no entry matches, which gives false.
            Version requested = new Version(major, minor);
            return Array.Find(PN_Versions, version => version == requested) != null;
        }

        /// <summary>
        /// Same acceptance test as for DAPs, but it reports with module texts and uses 2.45 as the
        /// boundary between the "too high" and "unknown" messages. It returns false after
        /// reporting, so CreateModules skips the module.
        /// </summary>
        private bool CheckSchemaVersion(ModuleItemT moduleItem)
        {
            ushort major, minor;
            bool bParsed = FormatUtil.TryParseVersion(moduleItem.RequiredSchemaVersion, out major, out minor);
            if (!bParsed || !this.CheckSchemaVersion(major, minor))
            {
                ApplicationProcessTExternalTextList externalTextList = _source.ProfileBody.ApplicationProcess.ExternalTextList;
                string stName = string.Empty;
                if (externalTextList != null && externalTextList.PrimaryLanguage != null)
                {
                    ExternalTextT text = Array.Find(externalTextList.PrimaryLanguage, match => match.TextId == moduleItem.ModuleInfo.Name.TextId);
                    stName = text.Value;
                }

                string stError;
                if (new Version(major, minor) > new Version(2, 45))
                {
                    stError = string.Format(Strings.GSDML_Module_RequiredSchemaVersion_High, stName, moduleItem.RequiredSchemaVersion);
                }
                else
                {
                    stError = string.Format(Strings.GSDML_Module_RequiredSchemaVersion_Unknown, stName, moduleItem.RequiredSchemaVersion);
                }

                this.ShowError(stError);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Submodule form of the schema check, with the same 2.45 boundary and the module message
        /// texts; returns false after reporting the error.
        /// </summary>
        internal bool CheckSchemaVersion(SubmoduleItemT submoduleItem)
        {
            ushort major, minor;
            bool bParsed = FormatUtil.TryParseVersion(submoduleItem.RequiredSchemaVersion, out major, out minor);
            if (!bParsed || !this.CheckSchemaVersion(major, minor))
            {
                ApplicationProcessTExternalTextList externalTextList = _source.ProfileBody.ApplicationProcess.ExternalTextList;
                string stName = string.Empty;
                if (externalTextList != null && externalTextList.PrimaryLanguage != null)
                {
                    ExternalTextT text = Array.Find(externalTextList.PrimaryLanguage, match => match.TextId == submoduleItem.ModuleInfo.Name.TextId);
                    stName = text.Value;
                }

                string stError;
                if (new Version(major, minor) > new Version(2, 45))
                {
                    stError = string.Format(Strings.GSDML_Module_RequiredSchemaVersion_High, stName, submoduleItem.RequiredSchemaVersion);
                }
                else
                {
                    stError = string.Format(Strings.GSDML_Module_RequiredSchemaVersion_Unknown, stName, submoduleItem.RequiredSchemaVersion);
                }

                this.ShowError(stError);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Creates the builder for the device description of the DAP with the given index.
        /// </summary>
        private IBuilder2 Init(int nIndex)
        {
            // Each DAP gets a fresh builder. If the builder supports IBuilder5, it is stamped with
            // import4700 when createPNIO is off and with a fixed older version when createPNIO is
            // on.
            IBuilder3 builder = APEnvironment.CreateDeviceDescriptionBuilder();
            if (!createPNIO)
            {
                if (builder is IBuilder5)
                {
                    ((IBuilder5)builder).SetImportPluginVersion(import4700);
                }
            }
            else if (builder is IBuilder5)
            {
                ((IBuilder5)builder).SetImportPluginVersion(new Version(3, 4, 4, 0));
            }

            builder.SetStringsNamespace(PREFIX_LOCAL);
            builder.SetTypesNamespace(PREFIX_LOCAL);
            builder.SetFilesNamespace(PREFIX_LOCAL);

            // Connector interface names are kept per DAP, so they are cleared here before
            // CreateParentConnectors refills them through GetConnectorSlotGroups.
            _interfaceNamesForModules.Clear();

            // New text and graphics factories are bound to this builder. Types.TextFactory is
            // static, so after this line it points to the factory of the DAP being built.
            _textFactory = new PELTELOR.ElreVia.ProfinetIO.Import.StringRefFactory(builder, _source);
            _graphicsFactory = new GraphicItemFactory(builder, _source);
            Types.TextFactory = _textFactory;

            DeviceAccessPointItemT dapItem = _source.ProfileBody.ApplicationProcess.DeviceAccessPointList[nIndex];

            IBuilderDeviceIdentification deviceIdentification = this.CreateDeviceIdentification(builder, dapItem);
            IBuilderDeviceInfo deviceInfo = this.CreateDeviceInfo(builder, dapItem, _fileName);

            // Only when structured IO is disabled is a GsdmlImport marker, with StructuredIO
            // false, attached to the device info as a custom type.
            if (!ProfinetCustomization.IsStructuredIOEnabled)
            {
                GsdmlImport gsdmlImport = new GsdmlImport();
                gsdmlImport.StructuredIO = ProfinetCustomization.IsStructuredIOEnabled;
                ObjectNode objectNode = new ObjectNode(gsdmlImport);
                ((IBuilderAddCustomType)deviceInfo).AddCustomType((XmlElement)objectNode);
            }

            IBuilderDevice2 device = builder.CreateDevice2(deviceIdentification, deviceInfo);

            // deviceBuilder receives this converter as a back reference, and its file name and
            // path are split from _fileName.
            this.deviceBuilder = new DeviceBuilder(builder, device, _textFactory, _graphicsFactory, this);
            this.deviceBuilder.FileName = LongPath.GetFileName(_fileName);
            this.deviceBuilder.FilePath = LongPath.GetDirectoryName(_fileName);
            this.deviceBuilder.AddDAPCategory(builder, (IBuilderDeviceInfo3)deviceInfo, _source, dapItem);

            // The PNIO2 child connector has index 0. Slave parameters go on it first, then the
            // type factory registers the module, submodule, interface, port, DAP, SR and RT class
            // 3 types, and only then does CreateDAPData add the DAP data.
            if (createPNIO2)
            {
                IBuilderConnector connector = this.deviceBuilder.CreateDeviceChildConnector(0, "Common.PNIO2");
                this.AddSlaveParameters(connector, builder, dapItem, _source.ProfileBody.DeviceIdentity);

                this.deviceBuilder.TypeFactory.CreateModuleType(Types.TModuleParameter);
                this.deviceBuilder.TypeFactory.CreateSubmoduleType(Types.TVirtualSubmodule, true);
                this.deviceBuilder.TypeFactory.CreateSubmoduleType(Types.TSubmoduleItem, false);
                this.deviceBuilder.TypeFactory.CreateInterfaceSubmoduleType();
                this.deviceBuilder.TypeFactory.CreatePortSubmoduleType();
                this.deviceBuilder.TypeFactory.CreateDAPType();
                this.deviceBuilder.TypeFactory.CreateSRType();
                this.deviceBuilder.TypeFactory.CreateRTClass3Type();

                this.deviceBuilder.CreateDAPData(connector, dapItem, _source);

                // logical devices for the safe submodules of the DAP
                List<GsdSubmodule> submoduleList = RecordDataFactory.GetDAPConfig(_source, dapItem, false);
                // Submodule numbers are 1-based and advance for every submodule in the DAP
                // configuration, safe or not, so a number matches the submodule's position in the
                // list.
                int subModuleNr = 0;
                foreach (GsdSubmodule submodule in submoduleList)
                {
                    subModuleNr++;
                    if (submodule.PROFIsafeSupported)
                    {
                        this.deviceBuilder.CreateLogicalDAPSubmoduleDevice(0, dapItem, device, subModuleNr, submodule);
                    }
                }
            }

            // The createPNIO path builds the child connector and then the parent connectors. The
            // parent step fills _interfaceNamesForModules, which CreateModules reads on the same
            // path, so this order must stay.
            if (createPNIO)
            {
                this.CreateChildConnector(device, builder, dapItem, _source.ProfileBody.DeviceIdentity);
                this.CreateParentConnectors(device, builder, dapItem);
            }

            this.CreateModules(builder, device, dapItem);

            // After the modules exist, PNIO2 adds the DAP submodule connector only when the DAP
            // lists usable submodules, then the module connectors and the global submodules.
            if (createPNIO2)
            {
                if (dapItem.UseableSubmodules != null)
                {
                    this.deviceBuilder.CreateDAPSubmoduleConnector(device, builder, dapItem, _source);
                }

                this.deviceBuilder.CreateDAPModuleConnectors(device, builder, dapItem, _source);
                this.deviceBuilder.CreateGlobalSubmodules(dapItem, _source);
            }

            // The family setting is added last, and the finished builder is returned for the
            // caller to serialize.
            this.CreateFamilyExtendedSetting(device, dapItem.ModuleInfo);

            return builder;
        }

        /// <summary>
        /// Maps a GSDML data item type to a std:-prefixed type name, or to a safety channel type
        /// name for the F message trailers. Date is mapped; any type not listed returns an empty
        /// string.
        /// </summary>
        internal static string DataItemDataType_to_String(DataItemTypeEnumT type)
        {
            switch (type)
            {
                case DataItemTypeEnumT.Integer8: return "std:SINT";
                case DataItemTypeEnumT.Integer16: return "std:INT";
                case DataItemTypeEnumT.Integer32: return "std:DINT";
                case DataItemTypeEnumT.Integer64: return "std:LINT";
                case DataItemTypeEnumT.Unsigned8: return "std:USINT";
                case DataItemTypeEnumT.Unsigned16: return "std:UINT";
                case DataItemTypeEnumT.Unsigned32: return "std:UDINT";
                case DataItemTypeEnumT.Unsigned64: return "std:ULINT";
                case DataItemTypeEnumT.Float32: return "std:REAL";
                case DataItemTypeEnumT.Float64: return "std:LREAL";
                case DataItemTypeEnumT.Date: return "std:DATE";
                case DataItemTypeEnumT.TimeOfDaywithoutdateindication: return "std:TIME_OF_DAY";
                case DataItemTypeEnumT.TimeOfDaywithdateindication : return "std:DATE_AND_TIME";
                case DataItemTypeEnumT.VisibleString: return "std:STRING";
                case DataItemTypeEnumT.OctetString: return "std:ARRAY";
                case DataItemTypeEnumT.F_MessageTrailer4Byte: return "TChannel4ByteSafe";
                case DataItemTypeEnumT.F_MessageTrailer5Byte: return "TChannel5ByteSafe";
                default: return string.Empty;
            }
        }

        /// <summary>
        /// Returns the width in bits of one data item: fixed widths for numbers, and 8 bits per
        /// Length byte for strings, so an OctetString of Length 6 gives 48. The 4- and 5-byte
        /// trailers give 32 and 40. Date, the time types and any other type give -1.
        /// </summary>
        internal static int GetDataTypeBitLength(IODataTDataItem dataItem)
        {
            switch (dataItem.DataType)
            {
                case DataItemTypeEnumT.Integer8:
                case DataItemTypeEnumT.Unsigned8:
                    return 8;

                case DataItemTypeEnumT.Integer16:
                case DataItemTypeEnumT.Unsigned16:
                    return 16;

                case DataItemTypeEnumT.Integer32:
                case DataItemTypeEnumT.Unsigned32:
                case DataItemTypeEnumT.Float32:
                    return 32;

                case DataItemTypeEnumT.Integer64:
                case DataItemTypeEnumT.Unsigned64:
                case DataItemTypeEnumT.Float64:
                    return 64;

                case DataItemTypeEnumT.VisibleString:
                case DataItemTypeEnumT.OctetString:
                    return 8 * dataItem.Length;                    

                case DataItemTypeEnumT.F_MessageTrailer4Byte:
                    return 32;
                case DataItemTypeEnumT.F_MessageTrailer5Byte:
                    return 40;

                default:
                    return -1;
            }
        }

        private DeviceObject.DeviceDescriptionBuilder.IBuilderDeviceIdentification CreateDeviceIdentification(IBuilder2 builder, DeviceAccessPointItemT dapItem)
        {
            // With _legacyID set, the ID is the short vendor/device ID plus the DAP ID, and the
            // version is the "SW=..., HW=..." string. Otherwise the ID is built from the GSDML
            // file name as below.
            if (this._legacyID)
            {
                string stDeviceID = this.CreateDeviceIdString(dapItem);
                string stDeviceVersion = CreateVersionString(dapItem.ModuleInfo);
                return builder.CreateDeviceIdentification(0x51, stDeviceID, stDeviceVersion);
            }

            // get general device ID
            ushort vendorID = Primitives.ReadUInt16Hex(_source.ProfileBody.DeviceIdentity.VendorID);
            ushort deviceID = Primitives.ReadUInt16Hex(_source.ProfileBody.DeviceIdentity.DeviceID);
            // Drops the extension and the first six characters ("GSDML-".Length). For
            // "GSDML-V2.4-X-Y.xml" this gives "V2.4-X-Y".
            string gsdComp = System.IO.Path.GetFileNameWithoutExtension(_gsdName).Substring("GSDML-".Length);

            // Any " - " inside the file part collapses to "-", so the only " - " left in the ID is
            // the one in front of the DAP ID.
            bool bContainsBlank = gsdComp.IndexOf(" - ") > -1;
            if (bContainsBlank) 
            {
                gsdComp = gsdComp.Replace(" - ", "-");
            }

            // With vendor 0x002A, device 0x0101 and DAP ID "DAP1" this gives
            // "GSDML-002A-0101-V2.4-X-Y - DAP1".
            string stDeviceID1 = string.Format("GSDML-{0:X4}-{1:X4}-{2} - {3}", vendorID, deviceID, gsdComp, dapItem.ID);
            ModuleInfoT moduleInfo = dapItem.ModuleInfo;
            string stdeviceVersionString = string.Empty;
            if (moduleInfo.SoftwareRelease != null && !string.IsNullOrWhiteSpace(moduleInfo.SoftwareRelease.Value))
            {
                stdeviceVersionString = moduleInfo.SoftwareRelease.Value;
            }

            if (moduleInfo.HardwareRelease != null && !string.IsNullOrWhiteSpace(moduleInfo.HardwareRelease.Value))
            {
                // trac 15598: do not show a numeric hardware release of 0
                ushort hardwareIdx;
                // The hardware release is appended unless it parses as the number 0. SW "V1.0"
                // with HW "2" gives "V1.0 - HW 2", HW "0" gives just "V1.0", and a non-numeric HW
                // such as "A" is always kept. Without a software release the string starts with "
                // - HW".
                if (!ushort.TryParse(moduleInfo.HardwareRelease.Value, out hardwareIdx) || hardwareIdx > 0)
                {
                    stdeviceVersionString += " - HW " + moduleInfo.HardwareRelease.Value;
                }
            }

            return builder.CreateDeviceIdentification(0x51, stDeviceID1, stdeviceVersionString);
        }

        /// <summary>
        /// Legacy device ID: short ID from the vendor and device numbers, an underscore, then the
        /// DAP ID. It is also the first part of every connector interface string.
        /// </summary>
        internal string CreateDeviceIdString(DeviceAccessPointItemT dapItem)
        {
            ushort vendorID = Primitives.ReadUInt16Hex(_source.ProfileBody.DeviceIdentity.VendorID);
            ushort deviceID = Primitives.ReadUInt16Hex(_source.ProfileBody.DeviceIdentity.DeviceID);

            string deviceName = DevdescUtil.CreateShortID(vendorID, deviceID) + "_" + dapItem.ID;
            return deviceName;
        }

        /// <summary>
        /// Missing releases become empty, so a module with only SW "V1.0" gives "SW=V1.0, HW=".
        /// </summary>
        internal static string CreateVersionString(ModuleInfoT moduleInfo)
        {
            string stSoftwareRelease = string.Empty;
            string stHardwareRelease = string.Empty;

            if (moduleInfo.SoftwareRelease != null)
                stSoftwareRelease = moduleInfo.SoftwareRelease.Value;

            if (moduleInfo.HardwareRelease != null)
                stHardwareRelease = moduleInfo.HardwareRelease.Value;

            return "SW=" + stSoftwareRelease + ", HW=" + stHardwareRelease;
        }

        private IBuilderDeviceInfo CreateDeviceInfo(IBuilder2 builder, DeviceAccessPointItemT deviceAccessPointItem, string stGSDMLFile)
        {
            // Collects name, comment, vendor, order number, picture and icon for the DAP, attaches
            // the GSDML file itself under NATIVE_DESCRIPTION, and then adds the generated safety
            // files.
            ModuleInfoT moduleInfo = deviceAccessPointItem.ModuleInfo;

            string stOrderNumber = string.Empty;
            if (moduleInfo.OrderNumber != null)
                stOrderNumber = moduleInfo.OrderNumber.Value;

            IBuilderStringRef vendorName = _textFactory.GetVendorName(deviceAccessPointItem.ModuleInfo);
            IBuilderStringRef name = _textFactory.CreateStringRef(moduleInfo.Name);
            IBuilderStringRef comment = _textFactory.CreateStringRef(moduleInfo.InfoText);

            IBuilderFileRef pProductPictureRef = _graphicsFactory.GetImage(deviceAccessPointItem.Graphics);
            IBuilderFileRef pProductIconRef = _graphicsFactory.GetIcon(deviceAccessPointItem, stGSDMLFile);

            IBuilderDeviceInfo deviceInfo = builder.CreateDeviceInfo(name, comment, vendorName, stOrderNumber, pProductPictureRef, pProductIconRef);

            IBuilderFileRef pfrNativeDescription = builder.AddFileRef(string.Empty, "local", NATIVE_DESCRIPTION, System.IO.Path.GetFileName(_fileName));
            deviceInfo.AddFileRef(NATIVE_DESCRIPTION, pfrNativeDescription);

            // for safe modules create a safe description file for each submodule
            if (deviceAccessPointItem.VirtualSubmoduleList != null)
            {
                // Each built-in virtual submodule of the DAP that supports PROFIsafe gets a safety
                // XML from the SDD converter when that converter has an instance. The file and its
                // CRC file are attached only if a non-empty path comes back and the file exists.
                foreach (BuiltInSubmoduleItemT submodule in deviceAccessPointItem.VirtualSubmoduleList)
                {
                    if (submodule.PROFIsafeSupported && _gsdml2SddConverter.GSDML2SDDConverterInstance != null)
                    {
                        string stSafetyFileNameExtension = GetSddFileNameFromModuleId(submodule.ID);

                        string stSddXmlFileName = _gsdml2SddConverter.CreateSddXmlForVirtualSubmoduleOfDap(deviceAccessPointItem.ID, submodule.ID);
                        if (stSddXmlFileName != null && stSddXmlFileName != string.Empty &&
                            AuthFile.Exists(stSddXmlFileName))
                        {
                            // The file reference id is unique per submodule, so submodule "F:1"
                            // gives "SafetyDescription.F_1". The key added to the info is the
                            // shared FILEKEY_COMMON_SAFETY.
                            IBuilderFileRef pfrNativeDescription2 = builder.AddFileRef(string.Empty, "local", FILEID_SAFETYDESCRIPTION + "." + stSafetyFileNameExtension, stSddXmlFileName);
                            deviceInfo.AddFileRef(FILEKEY_COMMON_SAFETY, pfrNativeDescription2);

                            IBuilderFileRef pfrNativeDescriptionCRC = builder.AddFileRef(string.Empty, "local", FILEID_SAFETYDESCRIPTION_CRC + "." + stSafetyFileNameExtension, stSddXmlFileName + CRCFILE_SUFFIX);
                            deviceInfo.AddFileRef(FILEKEY_COMMON_SAFETY_CRC, pfrNativeDescriptionCRC);
                        }
                    }
                }
            }

            if (deviceAccessPointItem.UseableSubmodules != null)
            {
                // Usable submodules are resolved from their target. References that do not resolve
                // to a SubmoduleItemT are skipped, and the safety XML of a safe one is created
                // from the submodule ID alone.
                foreach (UseableSubmodulesTSubmoduleItemRef item in deviceAccessPointItem.UseableSubmodules)
                {
                    SubmoduleItemT submodule = _source.GetSubmoduleItem(item.SubmoduleItemTarget) as SubmoduleItemT;
                    if (submodule != null && submodule.PROFIsafeSupported && _gsdml2SddConverter.GSDML2SDDConverterInstance != null)
                    {
                        string stSafetyFileNameExtension = GetSddFileNameFromModuleId(submodule.ID);

                        string stSddXmlFileName = _gsdml2SddConverter.CreateSddXmlForSubmoduleItem(submodule.ID);
                        if (stSddXmlFileName != null && stSddXmlFileName != string.Empty &&
                            AuthFile.Exists(stSddXmlFileName))
                        {
                            IBuilderFileRef pfrNativeDescription2 = builder.AddFileRef(string.Empty, "local", FILEID_SAFETYDESCRIPTION + "." + stSafetyFileNameExtension, stSddXmlFileName);
                            deviceInfo.AddFileRef(FILEKEY_COMMON_SAFETY, pfrNativeDescription2);

                            IBuilderFileRef pfrNativeDescriptionCRC = builder.AddFileRef(string.Empty, "local", FILEID_SAFETYDESCRIPTION_CRC + "." + stSafetyFileNameExtension, stSddXmlFileName + CRCFILE_SUFFIX);
                            deviceInfo.AddFileRef(FILEKEY_COMMON_SAFETY_CRC, pfrNativeDescriptionCRC);
                        }                        
                    }
                }
            }

            return deviceInfo;
        }

        private IBuilderDeviceInfo CreateModuleInfo(IBuilder2 builder, ModuleItemT moduleItem)
        {
            // Module counterpart of CreateDeviceInfo: same texts, graphics, native file reference
            // and safety files, but the icon comes from the module item and category 0x52 is
            // added.
            ModuleInfoT moduleInfo = moduleItem.ModuleInfo;

            IBuilderStringRef name = _textFactory.CreateStringRef(moduleInfo.Name);
            IBuilderStringRef comment = _textFactory.CreateStringRef(moduleInfo.InfoText);
            IBuilderStringRef vendorName = _textFactory.GetVendorName(moduleItem.ModuleInfo);
            string stOrderNumber = string.Empty;
            if (moduleInfo.OrderNumber != null)
                stOrderNumber = moduleInfo.OrderNumber.Value;
            IBuilderFileRef pProductPictureRef = _graphicsFactory.GetImage(moduleItem.Graphics);
            IBuilderFileRef pProductIconRef = _graphicsFactory.GetIcon(moduleItem);

            IBuilderDeviceInfo deviceInfo = builder.CreateDeviceInfo(name, comment, vendorName, stOrderNumber, pProductPictureRef, pProductIconRef);
            deviceInfo.AddCategory(0x52);  // set category for module, though a module couldn't be used as standalone device

            IBuilderFileRef pfrNativeDescription = builder.AddFileRef(string.Empty, "local", NATIVE_DESCRIPTION, System.IO.Path.GetFileName(_fileName));
            deviceInfo.AddFileRef(NATIVE_DESCRIPTION, pfrNativeDescription);

            // for safe modules create a safe description file for each submodule
            if (moduleItem.VirtualSubmoduleList != null)
            {
                // For virtual submodules of a module, the safety XML is created from the module ID
                // together with the submodule ID.
                foreach (BuiltInSubmoduleItemT submodule in moduleItem.VirtualSubmoduleList)
                {
                    if (submodule.PROFIsafeSupported && _gsdml2SddConverter.GSDML2SDDConverterInstance != null)
                    {
                        string stSafetyFileNameExtension = GetSddFileNameFromModuleId(submodule.ID);

                        string stSddXmlFileName = _gsdml2SddConverter.CreateSddXmlForVirtualSubmoduleOfModuleItem(moduleItem.ID, submodule.ID);
                        if (stSddXmlFileName != null && stSddXmlFileName != string.Empty &&
                            AuthFile.Exists(stSddXmlFileName))
                        {
                            IBuilderFileRef pfrNativeDescription2 = builder.AddFileRef(string.Empty, "local", FILEID_SAFETYDESCRIPTION + "." + stSafetyFileNameExtension, stSddXmlFileName);
                            deviceInfo.AddFileRef(FILEKEY_COMMON_SAFETY, pfrNativeDescription2);

                            IBuilderFileRef pfrNativeDescriptionCRC = builder.AddFileRef(string.Empty, "local", FILEID_SAFETYDESCRIPTION_CRC + "." + stSafetyFileNameExtension, stSddXmlFileName + CRCFILE_SUFFIX);
                            deviceInfo.AddFileRef(FILEKEY_COMMON_SAFETY_CRC, pfrNativeDescriptionCRC);
                        }
                    }
                }
            }

            if (moduleItem.UseableSubmodules != null)
            {
                // Referenced submodules of the module follow the same rules as in
                // CreateDeviceInfo.
                foreach (UseableSubmodulesTSubmoduleItemRef item in moduleItem.UseableSubmodules)
                {
                    SubmoduleItemT submodule = _source.GetSubmoduleItem(item.SubmoduleItemTarget) as SubmoduleItemT;
                    if (submodule != null && submodule.PROFIsafeSupported && _gsdml2SddConverter.GSDML2SDDConverterInstance != null)
                    {
                        string stSafetyFileNameExtension = GetSddFileNameFromModuleId(submodule.ID);

                        string stSddXmlFileName = _gsdml2SddConverter.CreateSddXmlForSubmoduleItem(submodule.ID);
                        if (stSddXmlFileName != null && stSddXmlFileName != string.Empty &&
                            AuthFile.Exists(stSddXmlFileName))
                        {
                            IBuilderFileRef pfrNativeDescription2 = builder.AddFileRef(string.Empty, "local", FILEID_SAFETYDESCRIPTION + "." + stSafetyFileNameExtension, stSddXmlFileName);
                            deviceInfo.AddFileRef(FILEKEY_COMMON_SAFETY, pfrNativeDescription2);

                            IBuilderFileRef pfrNativeDescriptionCRC = builder.AddFileRef(string.Empty, "local", FILEID_SAFETYDESCRIPTION_CRC + "." + stSafetyFileNameExtension, stSddXmlFileName + CRCFILE_SUFFIX);
                            deviceInfo.AddFileRef(FILEKEY_COMMON_SAFETY_CRC, pfrNativeDescriptionCRC);
                        }
                    }
                }
            }

            return deviceInfo;
        }
        /// <summary>
        /// Crates all available modules
        /// </summary>
        /// <param name="builder">The builder.</param>
        /// <param name="device">the device to which the module is added.</param>
        /// <param name="dapItem">The dap item.</param>
        private void CreateModules(IBuilder2 builder, IBuilderDevice2 device, DeviceAccessPointItemT dapItem)
        {
            // Modules are visited in the order of the DAP's UseableModules. Unresolved targets and
            // modules that fail the schema check are skipped; only the schema failure produces a
            // message.
            if (dapItem.UseableModules != null)
            {
                foreach (UseableModulesTModuleItemRef useableModuleItemRef in dapItem.UseableModules)
                {
                    ModuleItemT moduleItem = _source.GetModuleItem(useableModuleItemRef.ModuleItemTarget);

                    if (moduleItem == null || !this.CheckSchemaVersion(moduleItem))
                    {
                        continue;
                    }

                    // The module is referenced from the device and also registered as its own
                    // module device, with its own info and subcategory.
                    IBuilderModule module = device.CreateModuleDevice(moduleItem.ID);
                    IBuilderDeviceInfo moduleInfo = this.CreateModuleInfo(builder, moduleItem);
                    this.deviceBuilder.AddSubCategory(this.deviceBuilder.Builder, moduleInfo, this._source, moduleItem.ModuleInfo);
                    IBuilderModuleDevice2 moduleDevice2 = builder.AddModuleDevice2(moduleItem.ID, moduleInfo);

                    // connectoridx counts the child connectors of this module device. The
                    // createPNIO path takes one index per interface name, and the PNIO2 path takes
                    // the next free index after them.
                    int connectoridx = 0;

                    if (createPNIO)
                    {
                        // The interface names were recorded by GetConnectorSlotGroups during
                        // CreateParentConnectors, so this lookup relies on that step having run
                        // for this DAP.
                        List<string> connectorInterfaceNames = this.GetConnectorInterfacesForModule(moduleItem.ID, dapItem);
                        List<GsdSubmodule> submoduleList = RecordDataFactory.GetModuleConfig(this.GSD, moduleItem);

                        LegacyTypeFactory typeFactory = new LegacyTypeFactory(this._source, builder, this._textFactory);
                        string stTypeString = typeFactory.CreateModuleType2(submoduleList);
                        foreach (string connectorInterfaceName in connectorInterfaceNames)
                        {
                            string stConnectorInterface = "PNIO-Module." + connectorInterfaceName;
                            IBuilderConnector moduleConnector = this.deviceBuilder.CreateModuleChildConnector(moduleDevice2, connectoridx++, stConnectorInterface);

                            // create the virtual submodules (F modules)
                            if (moduleItem.VirtualSubmoduleList != null)
                            {
                                this.AddIOChannelParameters(builder, moduleConnector, moduleItem.VirtualSubmoduleList);

                                // F-parameter numbers count only submodules that carry F record
                                // data, starting at 0, so the parameter ids are 1024, 1025 and so
                                // on in list order.
                                int virtualSubmoduleNumber = 0;
                                foreach (GsdSubmodule submodule in submoduleList)
                                {
                                    if (submodule.fRecordData != null)
                                    {
                                        this.CreateFParameter(builder, moduleConnector, virtualSubmoduleNumber++, submodule.fRecordData);
                                    }
                                }
                            }

                            ValueFactory m_VF = new ValueFactory(builder);
                            uint ident = Primitives.ReadIdentNr(moduleItem.ModuleIdentNumber);
                            // Only configuration entries that have a submodule item count toward
                            // the submodule count of the module value.
                            int submoduleCount = submoduleList.FindAll(match => (match.submoduleItem != null)).Count;
                            IBuilderValueType moduleParam = m_VF.CreateModuleValue(ident, submoduleCount);

                            typeFactory.CreateSubmoduleValues(stTypeString, moduleParam, submoduleList);

                            IBuilderStringRef pstrModuleParameters = this.GetStringRef(string.Empty, "ModuleParameters", "Module parameters");
                            moduleConnector.AddParameter(Parameters.ModuleParameters.Id, stTypeString, pstrModuleParameters, moduleParam);
                        }
                    }

                    if (createPNIO2)
                    {
                        // coordinate the multiple slots an DAP may have for a module...
                        ModuleConnectorManager m_mcm = new ModuleConnectorManager(this.deviceBuilder, this._source);
                        // ModuleConnectorManager derives the interface name for this module's
                        // child connector from the module item.
                        string connectorInterface = m_mcm.CreateInterfaceName(moduleItem);

                        // create a connector providing the new module interface for the current slot
                        IBuilderConnector moduleConnector = this.deviceBuilder.CreateModuleChildConnector(moduleDevice2, connectoridx, connectorInterface);

                        // module data (common parameters not against LECOM)
                        this.deviceBuilder.CreateModuleData(moduleConnector, moduleItem, this._source);

                        // The submodule connectors of the module are created with the same
                        // connector index as the module connector.
                        this.deviceBuilder.CreateModuleSubmoduleConnectors(connectoridx, moduleDevice2, moduleItem, this._source);

                        // virtual submodules for module
                        List<GsdSubmodule> submoduleList = RecordDataFactory.GetModuleConfig(this.GSD, moduleItem);
                        // Submodule numbers restart at 1 for each module and advance for every
                        // configured submodule.
                        int subModuleNr = 0;

                        IBuilderAddLogicalDevice builderLogDev = moduleDevice2 as IBuilderAddLogicalDevice;
                        // Logical devices are attached only when the module device supports
                        // IBuilderAddLogicalDevice.
                        if (builderLogDev != null)
                        {
                            IBuilderLogicalDevice builderLogDevice = null;

                            foreach (GsdSubmodule submodule in submoduleList)
                            {
                                subModuleNr++;
                                // AddLogicalDevice returns null for a submodule without safety
                                // support or IO data, or when creation failed. Only a non-null
                                // result produces a logical device entry, a matching-device entry
                                // and, where supported, a dependent device with the same type, id
                                // and version.
                                DeviceBuilder.DeviceID logDev = this.AddLogicalDevice(connectoridx, dapItem, moduleItem, subModuleNr, submodule);
                                if (logDev != null)
                                {
                                    // ELREVIA-9186: log devices are 'maxInstances=Infinite' per default;
                                    // explicit safety submodules are not inserted automatically
                                    builderLogDevice = builderLogDevice = builderLogDev.AddLogicalDevice();

                                    if (submodule.PROFIsafeSupported)
                                    {
                                        builderLogDevice.SetInsertAutoIndex(0u);
                                    }

                                    builderLogDevice.AddMatchingLogicalDevice(logDev.type, logDev.id, logDev.version);

                                    IBuilderDependentDevice builderDependent = moduleDevice2 as IBuilderDependentDevice;
                                    if (builderDependent != null)
                                    {
                                        IBuilderDeviceIdentification logicalDeviceID = builder.CreateDeviceIdentification(logDev.type, logDev.id, logDev.version);
                                        builderDependent.AddDependentDevice(logicalDeviceID);
                                    }
                                }
                            }
                        }

                        // connectoridx advances only on the PNIO2 path, after all of its
                        // connectors have been created.
                        connectoridx++;
                    }

                    // The module's category text, if any, is stored as an extended setting of the
                    // module device.
                    this.CreateCategoryExtendedSetting(moduleDevice2, moduleItem.ModuleInfo);
                }
            }
        }

        /// <summary>
        /// Add data for a logical device
        /// </summary>
        /// <param name="moduleConnectorID"></param>
        /// <param name="dapItem"></param>
        /// <param name="moduleItem"></param>
        /// <param name="submoduleNr"></param>
        /// <param name="gsdSubmodule"></param>
        /// <returns></returns>
        internal DeviceBuilder.DeviceID AddLogicalDevice(int moduleConnectorID, DeviceAccessPointItemT dapItem, ModuleItemT moduleItem, int submoduleNr, GsdSubmodule gsdSubmodule)
        {
            // Results are cached in LogicalDevices per submodule item object. A submodule shared
            // by several modules or DAPs gets one logical builder and the same DeviceID on every
            // later call.
            if (gsdSubmodule.submoduleItem != null)
            {
                SubmoduleItemBaseT submodule = gsdSubmodule.submoduleItem;

                // SM has to be included: safe or data
                if (gsdSubmodule.PROFIsafeSupported || IOConfig.CheckHasIOData(gsdSubmodule))
                {
                    DeviceBuilder.DeviceID devDescDataID = null;
                    IBuilder4 logDeviceBuilder = null;

                    if (!this.LogicalDevices.TryGetValue(gsdSubmodule.submoduleItem, out devDescDataID))
                    {
                        try
                        {
                            // The logical builder is kept in LogicalDevdescBuilders, which makes
                            // GetDeviceDescription able to address it and DeviceDescriptionCount
                            // count it.
                            logDeviceBuilder = this.deviceBuilder.CreateLogicalDevice(this._source, dapItem, moduleItem, gsdSubmodule, moduleConnectorID, submoduleNr, out devDescDataID);
                            if (logDeviceBuilder != null)
                            {
                                this.LogicalDevdescBuilders.Add(logDeviceBuilder);
                            }

                            if (devDescDataID != null)
                            {
                                this.LogicalDevices[gsdSubmodule.submoduleItem] = devDescDataID;
                            }
                        }
                        catch (Exception exc)
                        {
                            // On failure, the error text carries the submodule ID plus its
                            // primary-language name when ModuleInfo exists. devDescDataID can then
                            // still be null, the cache is not updated, and the next call for the
                            // same submodule tries again.
                            string stSubmId = submodule.ID;
                            if (submodule.ModuleInfo != null)
                            {
                                stSubmId += " (" + IOConfig.GetPrimaryLang(_source, submodule.ModuleInfo.Name.TextId) + ")";
                            }

                            string devExceptionText = "Error creating logical device for submodule " + stSubmId + ":\n" + exc.Message;
                            this.ShowError(devExceptionText);// IDE-53 IDE-6 IDE-2587
                        }
                    }

                    return devDescDataID;
                }
            }

            return null;
        }

        /// <summary>
        /// Add all IO channel parameter
        /// </summary>
        /// <param name="connector">connector with the default device parameter</param>
        /// <param name="virtualSubmoduleList">list of virtual submodules</param>
        private void AddIOChannelParameters(IBuilder2 builder, IBuilderConnector connector, BuiltInSubmoduleItemT[] virtualSubmoduleList)
        {
            // Input and output counters run across all virtual submodules. If submodule 0 has two
            // inputs and one output and submodule 1 has one input, the ids are 1, 2 and 65537,
            // then 3.
            int numIn = 0;
            int numOut = 0;
            int paramInIdBase = 0;
            int paramOutIdBase = 65536; // outputs have to be behind inputs (numIn theoretically max 65535)

            int virtSubmodule = 0;
            if (virtualSubmoduleList != null)
            {
                foreach (BuiltInSubmoduleItemT item in virtualSubmoduleList)
                {
                    int numInLast = numIn;
                    int numOutLast = numOut;

                    SubmoduleItemBaseTIOData ioData = item.IOData;

                    if (ioData.Input != null && ioData.Input.DataItem != null)
                    {
                        foreach (IODataTDataItem dataItem in ioData.Input.DataItem)
                        {
                            numIn++;
                            int paramId = paramInIdBase + numIn;
                            IBuilderParameter factoryBindingParameter = this.AddIOChannelParameter(builder, connector, dataItem, paramId, false); // adding input param
                            factoryBindingParameter.SetAttributeChannel(ChannelType.Input);
                        }
                    }

                    if (ioData.Output != null && ioData.Output.DataItem != null)
                    {
                        foreach (IODataTDataItem dataItem in ioData.Output.DataItem)
                        {
                            numOut++;
                            int paramId = paramOutIdBase + numOut;
                            IBuilderParameter factoryBindingParameter = this.AddIOChannelParameter(builder, connector, dataItem, paramId, true); // adding output param
                            factoryBindingParameter.SetAttributeChannel(ChannelType.Output);
                        }
                    }

                    // Each submodule's counts are found by subtracting the counter values from
                    // before that submodule. In the example above this gives 2 in / 1 out for
                    // submodule 0 and 1 in / 0 out for submodule 1.
                    numInLast = numIn - numInLast;
                    numOutLast = numOut - numOutLast;

                    CreateVirtualSubModuleIOMappingInfo(builder, connector, virtSubmodule, numInLast, numOutLast);

                    virtSubmodule++;
                }
            }
        }

        private void CreateVirtualSubModuleIOMappingInfo(IBuilder2 builder, IBuilderConnector connector, int subModuleCount, int subModuleInputCount, int subModuleOutputCount)
        {
            // Makes sure the mapping type exists before a value of it is created.
            Types.AddVitualSubModuleIOMappingType(builder);

            // define a parameter for storing the IO mapping info
            IBuilderValueType TVitModMappingInfo = builder.CreateValueType(Types.TVitualSubModuleIOMapping);

            IBuilderValueType numInputs = builder.CreateValueType("std:uint");
            numInputs.SetDefaultValue(subModuleInputCount.ToString());
            TVitModMappingInfo.AddElementValue("numInputs", numInputs);

            IBuilderValueType numOutputs = builder.CreateValueType("std:uint");
            numOutputs.SetDefaultValue(subModuleOutputCount.ToString());
            TVitModMappingInfo.AddElementValue("numOutputs", numOutputs);

            // PN-IO 1.0 string
            IBuilderStringRef paramName2 = this.GetStringRef(string.Empty, "VirtualSubModuleIOMappingInfo" + subModuleCount.ToString(), "VirtualSubModule" + subModuleCount.ToString() + " IOMapping Info");
            // Mapping info parameters use id 768 plus the virtual submodule index, so the second
            // submodule gets 769. They hold the input and output counts as unsigned defaults and
            // are downloaded.
            IBuilderParameter factoryBindingPar2 = connector.AddParameter(768 + subModuleCount, Types.TVitualSubModuleIOMapping, paramName2, TVitModMappingInfo);
            factoryBindingPar2.SetAttributeDownload(true);
            factoryBindingPar2.SetAttributeOfflineAccess(AccessRight.ReadWrite);
            factoryBindingPar2.SetAttributeOnlineAccess(AccessRight.ReadWrite);
            factoryBindingPar2.SetAttributeChannel(ChannelType.Parameter);
        }

        private void CreateFParameter(IBuilder2 builder, IBuilderConnector connector, int submoduleNr, GsdFRecordData fRecordData)
        {
            Types.AddF_ParameterRecordDataType(builder);

            ValueFactory m_VF = new ValueFactory(builder);
            IBuilderValueType fParameterRecordData = m_VF.CreateFParameter(fRecordData);

            // PN-IO 1.0 string
            int paramIdBase = 1024;
            // The third F-capable submodule (submoduleNr 2) gets id 1026 and the name text id
            // "VirtualSubModuleFParam2".
            int paramId = paramIdBase + submoduleNr;
            IBuilderStringRef paramName = this.GetStringRef(string.Empty, "VirtualSubModuleFParam" + submoduleNr.ToString(), "VirtualSubModule" + submoduleNr.ToString() + " F_ParameterRecordData");
            IBuilderParameter factoryBindingPar = connector.AddParameter(paramId, Types.TF_ParameterRecordData, paramName, fParameterRecordData);
            factoryBindingPar.SetAttributeDownload(true);
            factoryBindingPar.SetAttributeOfflineAccess(AccessRight.ReadWrite);
            factoryBindingPar.SetAttributeOnlineAccess(AccessRight.ReadWrite);
            factoryBindingPar.SetAttributeChannel(ChannelType.Parameter);
        }

        private IBuilderParameter AddIOChannelParameter(IBuilder2 builder, IBuilderConnector connector, IODataTDataItem dataItem, int paramId, bool output)
        {
            // The IO data type comes from TypeFactory for each data item and direction, and the
            // parameter gets no value. The F trailers additionally get their safety channel type
            // as a custom type.
            TypeFactory typeFactory = new TypeFactory(builder, this._textFactory);
            string stDataType = typeFactory.GetIODataType(dataItem, output);

            IBuilderStringRef pstrParameterName = this._textFactory.CreateStringRef(dataItem);
            IBuilderParameter factoryBindingPar = connector.AddParameter(paramId, stDataType, pstrParameterName, null);
            if (dataItem.DataType == DataItemTypeEnumT.F_MessageTrailer4Byte)
            {
                factoryBindingPar.AddCustomType("TChannel4ByteSafe");
            }

            if (dataItem.DataType == DataItemTypeEnumT.F_MessageTrailer5Byte)
            {
                factoryBindingPar.AddCustomType("TChannel5ByteSafe");
            }

            return factoryBindingPar;
        }

        private void AddSlaveParameters(IBuilderConnector connector, IBuilder2 builder, DeviceAccessPointItemT dapItem, DeviceIdentityT devidItem)
        {
            // The slave parameter type is registered once per builder; later calls reuse it.
            if (!builder.ContainsTypeName(Types.TSlaveParameter))
            {
                Types.AddSlaveParameterType(builder);
            }

            IBuilderStringRef pstrSlaveParam = this.GetStringRef(string.Empty, "SlaveParameters", "Slave parameters");
            IBuilderValueType TSlaveParam = builder.CreateValueType(Types.TSlaveParameter);

            IBuilderValueType TIdentParam = builder.CreateValueType(Types.TIdentificationParameter);
            // The station name is the DNS-compatible name when set, otherwise the DAP's external
            // name text, and it is stored in single quotes.
            string stationName = dapItem.DNS_CompatibleName;
            if (string.IsNullOrEmpty(stationName))
            {
                ModuleInfoT modInfo = dapItem.ModuleInfo;
                string textId = modInfo.Name.TextId;
                string stModuleName = this._source.GetExternalText(textId);
                stationName = stModuleName;
            }

            TIdentParam.AddElementValue("StationName", "'" + stationName + "'");

            // MaxDataLength is the sum of the input and output maxima, e.g. 244 + 244 = 488,
            // unless the DAP specifies MaxDataLength itself.
            int iMaxIOSize = dapItem.IOConfigData.MaxInputLength + dapItem.IOConfigData.MaxOutputLength;
            if (dapItem.IOConfigData.MaxDataLengthSpecified)
            {
                iMaxIOSize = dapItem.IOConfigData.MaxDataLength;
            }

            IBuilderValueType DeviceId = builder.CreateValueType("std:uint");
            ushort iDeviceId;
            // IDs starting with "0x" or "0X" are read as hex, others as decimal, and both are
            // stored as IEC hex literals: "0x0A1B" gives 16#0A1B and "300" gives 16#012C. A value
            // above 65535 makes Convert.ToUInt16 throw OverflowException.
            if (devidItem.DeviceID.Substring(0, 2).ToLowerInvariant() == "0x")
            {
                iDeviceId = Convert.ToUInt16(devidItem.DeviceID.Substring(2), 16);
            }
            else
            {
                iDeviceId = Convert.ToUInt16(devidItem.DeviceID);
            }

            DeviceId.SetDefaultValue(string.Format("16#{0:X4}", iDeviceId));
            TSlaveParam.AddElementValue("DeviceId", DeviceId);

            IBuilderValueType VendorId = builder.CreateValueType("std:uint");
            ushort iVendorId;
            if (devidItem.VendorID.Substring(0, 2).ToLowerInvariant() == "0x")
            {
                iVendorId = Convert.ToUInt16(devidItem.VendorID.Substring(2), 16);
            }
            else
            {
                iVendorId = Convert.ToUInt16(devidItem.VendorID);
            }

            VendorId.SetDefaultValue(string.Format("16#{0:X4}", iVendorId));
            TSlaveParam.AddElementValue("VendorId", VendorId);

            // set real defaults
            CommunicationModel model = new CommunicationModel();
            // The communication model is initialised from the DAP and then asked for its defaults.
            // RTClass, send clock, reduction and datahold factor are read only after
            // UpdateDefaults.
            model.Init(dapItem);
            model.UpdateDefaults();

            string stRTClass = ((ushort)model.RTClass).ToString();
            TSlaveParam.AddElementValue("RTClass", stRTClass);
            // VLAN id and priority are always set to 0.
            TSlaveParam.AddElementValue("VLANID", "0");
            TSlaveParam.AddElementValue("VLANPriority", "0");
            string stSendClock = (model.SendClock).ToString();
            string stReductionRatio = (model.Reduction).ToString();
            TSlaveParam.AddElementValue("SendClock", stSendClock);
            TSlaveParam.AddElementValue("ReductionRatio", stReductionRatio);
            TSlaveParam.AddElementValue("WatchdogInterval", model.DataholdFactor.ToString());

            TSlaveParam.AddElementValue("Identification", TIdentParam);
            // Booleans are written with bool.ToString, so they appear as "True" or "False".
            TSlaveParam.AddElementValue("MultipleWriteSupported", dapItem.MultipleWriteSupported.ToString());
            TSlaveParam.AddElementValue("IOXSRequired", dapItem.IOXS_Required.ToString());

            TSlaveParam.AddElementValue("MaxInputLength", dapItem.IOConfigData.MaxInputLength.ToString());
            TSlaveParam.AddElementValue("MaxOutputLength", dapItem.IOConfigData.MaxOutputLength.ToString());
            TSlaveParam.AddElementValue("MaxDataLength", iMaxIOSize.ToString());

            TSlaveParam.AddElementValue("MinDeviceInterval", dapItem.MinDeviceInterval.ToString());

            TSlaveParam.AddElementValue("ObjectUUID_LocalIndex", dapItem.ObjectUUID_LocalIndex.ToString());

            IBuilderParameter pslavePar = connector.AddParameter(Parameters.SlaveParameters.Id, Parameters.SlaveParameters.Type, pstrSlaveParam, TSlaveParam);

            IBuilderStringRef pstrSlaveDiag = this.GetStringRef(string.Empty, "SlaveDiag", "SlaveDiag");
            IBuilderStringRef pstrSlaveDiagDescription = this.GetStringRef(string.Empty, "SlaveDiagDescription", "ProfiNET IO slave diagnostic information");
            // The diagnostic parameter starts with Flags 0. Its description and attributes are set
            // only if the builder returns an IBuilderParameter2.
            IBuilderValueType SlaveDiag = builder.CreateValueType(Types.TSlaveDiag);
            SlaveDiag.AddElementValue("Flags", "0");
            IBuilderParameter2 pslaveDiag = connector.AddParameter(Parameters.SlaveDiagParameter.Id, Parameters.SlaveDiagParameter.Type, pstrSlaveDiag, SlaveDiag) as IBuilderParameter2;
            if (pslaveDiag != null)
            {
                pslaveDiag.SetDescription(pstrSlaveDiagDescription);
                pslaveDiag.SetAttributeDownload(true);
                pslaveDiag.SetAttributeFunctional(false); // ELREVIA-8607: don't move bits automatically,
                                                             // move them into initFB at given offsets from controller app
                pslaveDiag.SetAttributeOfflineAccess(AccessRight.ReadWrite);
                pslaveDiag.SetAttributeOnlineAccess(AccessRight.ReadWrite);
                pslaveDiag.SetAttributeDiag(DiagType.GeneralStatusDiagnosticParameter);
            }

            IBuilderStringRef pstrSlaveDiagAck = this.GetStringRef(string.Empty, "SlaveDiagAcknowledge", "SlaveDiagAcknowledge");
            IBuilderStringRef pstrSlaveDiagAckDescription = this.CreateStringRef(string.Empty, "SlaveDiagAckDescription", "ProfiNET IO slave diagnostic acknowledge");
            IBuilderValueType SlaveDiagAck = builder.CreateValueType("std:BOOL");
            SlaveDiagAck.SetDefaultValue("0");
            // The acknowledge flag is a BOOL defaulting to 0. It has online access ReadWriteForced
            // and is marked as the reset counterpart of the general status diagnostic.
            IBuilderParameter2 pslaveDiagAck = connector.AddParameter(Parameters.SlaveDiagAckParameter.Id, "std:BOOL", pstrSlaveDiagAck, SlaveDiagAck) as IBuilderParameter2;
            if (pslaveDiagAck != null)
            {
                pslaveDiagAck.SetDescription(pstrSlaveDiagAckDescription);
                pslaveDiagAck.SetAttributeDownload(true);
                pslaveDiagAck.SetAttributeFunctional(false);
                pslaveDiagAck.SetAttributeOfflineAccess(AccessRight.ReadWrite);
                pslaveDiagAck.SetAttributeOnlineAccess(AccessRight.ReadWriteForced);
                pslaveDiagAck.SetAttributeDiag(DiagType.ResetGeneralStatusDiagnosticParameter);
            }
        }

        private IBuilderFixedAdapter CreateFixedAdapter(IBuilderDevice device, List<PhysicalSlot> slotList)
        {
            // Builds a module list from every slot's default module in slot order, the first one
            // seeding the list. A null or empty slot list gives null.
            if (slotList == null || slotList.Count == 0)
                return null;

            IBuilderModule module = device.CreateModuleDevice(slotList[0].DefaultModule);
            IBuilderModuleList moduleList = device.CreateModuleList(module);

            for (int i = 1; i < slotList.Count; i++)
            {
                module = device.CreateModuleDevice(slotList[i].DefaultModule);
                moduleList.AddModule(module);
            }

            return device.CreateFixedAdapter(moduleList);
        }

        private IBuilderVarAdapter CreateVarAdapter(IBuilderDevice device, List<PhysicalSlot> slotList)
        {
            if (slotList == null || slotList.Count == 0)
                return null;

            // A variable adapter only carries the slot count as its maximum; no modules are
            // preassigned.
            IBuilderVarAdapter varAdapter = device.CreateVarAdapter();
            varAdapter.SetMax(slotList.Count);

            return varAdapter;
        }

        private IBuilderSlotAdapter CreateSlotAdapter(IBuilderDevice device, List<PhysicalSlot> slotList)
        {
            if (slotList == null || slotList.Count == 0)
                return null;

            // One adapter slot per entry. Default modules are listed from the first slot on and
            // stop at the first slot without a default, which relies on defaulted slots coming
            // first. If the first slot has no default, no module list is set.
            IBuilderSlotAdapter slotAdapter = device.CreateSlotAdapter(slotList.Count, true); // adjust Adapter-Slots to GSD !!!  

            if (slotList[0].DefaultModule != string.Empty)
            {
                IBuilderModule module = device.CreateModuleDevice(slotList[0].DefaultModule);
                IBuilderModuleList moduleList = device.CreateModuleList(module); // There is a moduleList for every Slotgroup, containing the first module, loaded by default.

                for (int i = 1; i < slotList.Count; i++)
                {
                    string stModuleTarget = slotList[i].DefaultModule;

                    if (stModuleTarget == string.Empty)
                        break; // List is sorted, so we can break.

                    module = device.CreateModuleDevice(stModuleTarget);
                    moduleList.AddModule(module);
                }

                slotAdapter.SetModuleList(moduleList);
            }

            return slotAdapter;
        }

        private void CreateParentConnectors(IBuilderDevice device, IBuilder builder, DeviceAccessPointItemT dapItem)
        {
            DeviceAccessPointItemT DAPItem = dapItem;

            IBuilderAdapter adapter = null;

            // The first parent connector gets ID 2, and the interface numbering starts at 1.
            int connectorID = 2; // First connector needs ID = 2, so don't start at 0 or 1.
            int connectorInterfaceNumber = 1;

            int iHighestSlot = 0;
            // The highest slot is the last entry of the DAP's PhysicalSlots list, or 0 when that
            // list is empty.
            List<int> physSlots = Helpers.ValueListT_to_Int_List(DAPItem.PhysicalSlots);
            if (physSlots.Count > 0)
            {
                iHighestSlot = physSlots[physSlots.Count - 1];
            }

            // each group gets its own connector.
            foreach (List<PhysicalSlot> connectorSlotGroup in this.GetConnectorSlotGroups(DAPItem)) // first all Fixed, then the Slot-variable
            {
                List<IBuilderAdapter> adapterList = new List<IBuilderAdapter>();

                foreach (List<PhysicalSlot> adapterSlotGroup in GetAdapterSlotGroups(connectorSlotGroup))
                {
                    // A group that starts with a fixed slot becomes a fixed adapter;
                    // GetAdapterSlotGroups keeps fixed and non-fixed slots in separate groups.
                    if (adapterSlotGroup.Count > 0 && adapterSlotGroup[0].Fixed)
                    {
                        adapter = this.CreateFixedAdapter(device, adapterSlotGroup);
                    }
                    else
                    {
                        // A variable adapter is chosen only when the group starts with a slot
                        // lacking a default module, has more than one slot and contains the
                        // highest slot.
                        bool hasLastSlot = false;
                        // check if variable slots contain the last slot of the device
                        if (adapterSlotGroup[0].DefaultModule == string.Empty &&
                            adapterSlotGroup.Count > 1)
                        {
                            for (int j = 0; j < adapterSlotGroup.Count; j++)
                            {
                                if (adapterSlotGroup[j].SlotNumber == iHighestSlot)
                                {
                                    hasLastSlot = true;
                                }
                            }
                        }

                        if (hasLastSlot)
                        {
                            adapter = this.CreateVarAdapter(device, adapterSlotGroup);
                        }
                        else
                        {
                            // this is a one by one modplug slot -> see TFS 35169
                            int nIfChangeIndex = adapterSlotGroup.Count;
                            for (int j = adapterSlotGroup.Count - 1; j >= 0; j--)
                            {
                                if (adapterSlotGroup[j].DefaultModule != string.Empty)
                                {
                                    nIfChangeIndex = j + 1;
                                    break;
                                }
                            }

                            if (nIfChangeIndex < adapterSlotGroup.Count)
                            {
                                List<PhysicalSlot> FixedAdapter = new List<PhysicalSlot>();
                                List<PhysicalSlot> SlotAdapter = new List<PhysicalSlot>();

                                FixedAdapter.AddRange(adapterSlotGroup.GetRange(0, nIfChangeIndex));
                                SlotAdapter.AddRange(adapterSlotGroup.GetRange(nIfChangeIndex, adapterSlotGroup.Count - nIfChangeIndex));

                                // The variable part goes into adapterList here. The slot part
                                // becomes the current adapter and is added after the if-chain, so
                                // it ends up after the variable part.
                                adapter = this.CreateVarAdapter(device, SlotAdapter);
                                adapterList.Add(adapter);
                                adapter = this.CreateSlotAdapter(device, FixedAdapter);
                            }
                            else
                            {
                                adapter = this.CreateSlotAdapter(device, adapterSlotGroup);
                            }
                        }
                    }

                    adapterList.Add(adapter);
                }

                string stModuleConnectorInterfaceString2 = this.CreateModuleConnectorInterfaceString(connectorInterfaceNumber, dapItem);
                // The connector takes the most recently created adapter as its first one, with
                // parent index 1. The loop then adds every other adapter of this group, comparing
                // by reference.
                IBuilderConnector connector = this.deviceBuilder.CreateDeviceParentConnector(connectorID++, 1, stModuleConnectorInterfaceString2, adapter);
                // If the last adapter is sorted to top, this will lead to problems. But there shouldn't be any...

                for (int i = 0; i < adapterList.Count; i++) // first adapter has already been added.
                {
                    if (adapterList[i] != adapter)
                    {
                        connector.AddAdapter(adapterList[i]);
                    }
                }

                // Interface numbers advance once per connector group, matching the group counts
                // GetConnectorSlotGroups used when it recorded the module interface names.
                connectorInterfaceNumber++;
            }
        }

        private string CreateModuleConnectorInterfaceString(int connectorInterfaceNumber, DeviceAccessPointItemT dapItem)
        {
            // Adds the "PNIO-Module." prefix used by the createPNIO connectors.
            return "PNIO-Module." + this.CreateConnectorInterfaceString(connectorInterfaceNumber, dapItem);
        }

        private string CreateModuleConnectorInterfaceString2(int connectorInterfaceNumber, DeviceAccessPointItemT dapItem)
        {
            return "PNIO2-Module." + this.CreateConnectorInterfaceString(connectorInterfaceNumber, dapItem);
        }

        private string CreateConnectorInterfaceString(int connectorInterfaceNumber, DeviceAccessPointItemT dapItem)
        {
            // With "<short>_DAP1", version "SW=V1.0, HW=2" and number 1, this gives
            // "<short>_DAP1.SW=V1.0,HW=2.1" once every space is removed.
            string stConnectorInterfaceString2 = this.CreateDeviceIdString(dapItem) + "." + CreateVersionString(dapItem.ModuleInfo) + "." + connectorInterfaceNumber.ToString();
            stConnectorInterfaceString2 = stConnectorInterfaceString2.Replace(" ", "");
            return stConnectorInterfaceString2;
        }

        private void CreateChildConnector(IBuilderDevice device, IBuilder2 builder, DeviceAccessPointItemT dapItem, DeviceIdentityT devidItem)
        {
            // The PNIO connector has index 1, next to the PNIO2 connector at index 0.
            IBuilderConnector profinetDeviceConnector = this.deviceBuilder.CreateDeviceChildConnector(1, "Common.PNIO");

            // create the virtual submodules (F modules)
            if (dapItem.VirtualSubmoduleList != null)
            {
                this.AddIOChannelParameters(builder, profinetDeviceConnector, dapItem.VirtualSubmoduleList);
            }

            this.AddSlaveParameters(profinetDeviceConnector, builder, dapItem, devidItem);

            List<GsdSubmodule> submoduleList = RecordDataFactory.GetDAPConfig(this._source, dapItem, false); // TFS 2608, IDE-264([IDE-5019]): created SM := AT = 0
            LegacyTypeFactory typeFactory = new LegacyTypeFactory(this._source, builder, this._textFactory);
            string st = typeFactory.CreateModuleType2(submoduleList);

            ValueFactory m_VF = new ValueFactory(builder);
            uint ident = Primitives.ReadIdentNr(dapItem.ModuleIdentNumber);
            ushort[] slots = Primitives.ReadValueList(dapItem.FixedInSlots);

            // The module value gets the first fixed slot of the DAP, or 0 when FixedInSlots lists
            // none.
            ushort slot0 = 0;

            if (slots.Length != 0)
                slot0 = slots[0];

            int submoduleCount = submoduleList.FindAll(match => (match.submoduleItem != null)).Count;
            IBuilderValueType moduleParam = m_VF.CreateModuleValue(Types.TModuleParameter, ident, slot0, submoduleCount);

            typeFactory.CreateSubmoduleValues(st, moduleParam, submoduleList);

            IBuilderStringRef pstrModuleParameters = this.GetStringRef(string.Empty, "ModuleParameters", "Module parameters");
            profinetDeviceConnector.AddParameter(Parameters.ModuleParameters.Id, st, pstrModuleParameters, moduleParam);

            // map the physical slot number to the PROFINET subslot  
            this.deviceBuilder.CreatePhysicalSlotParameter(profinetDeviceConnector, this._source, dapItem); // trac bug [19850  ]

            // create parameters with the F_Parameter records
            int virtualSubmoduleNumber = 0;
            // As in CreateModules, only submodules with F record data get consecutive F-parameter
            // numbers starting at 0.
            foreach (GsdSubmodule submodule in submoduleList) // trac bug [  15734 ]
            {
                if (submodule.fRecordData != null)
                {
                    this.CreateFParameter(builder, profinetDeviceConnector, virtualSubmoduleNumber++, submodule.fRecordData);
                }
            }
        }

        private void CreateCategoryExtendedSetting(IBuilderModuleDevice2 module, ModuleInfoT moduleInfo)
        {
            XmlDocument doc = new XmlDocument();

            // Every category whose ID equals the module's CategoryRef yields one ModuleCategory
            // element holding its external text.
            if (moduleInfo.CategoryRef != null)
            {
                foreach (CategoryItemT module_category in this._source.ProfileBody.ApplicationProcess.CategoryList)
                {
                    if (module_category.ID == moduleInfo.CategoryRef)
                    {
                        XmlElement xeModCat = doc.CreateElement("ModuleCategory");
                        xeModCat.InnerText = this._source.GetExternalText(module_category.TextId);
                        module.AddExtendedSetting(xeModCat);
                    }
                }
            }
        }

        private void CreateFamilyExtendedSetting(IBuilderDevice2 device, ModuleInfoT moduleInfo)
        {
            FamilyT family = moduleInfo.Family;

            // The module's family wins, and the device-wide family from DeviceFunction is the
            // fallback. MainFamily is stored as its numeric enum value, and ProductFamily as text
            // when present.
            if (family == null && this._source.ProfileBody.DeviceFunction != null)
            { // Family information can be added per module or device. Just take device as is.
                family = _source.ProfileBody.DeviceFunction.Family;
            }
            if (family != null)
            {
                string stProfibusFamily = ((int)family.MainFamily).ToString();

                XmlDocument doc = new XmlDocument();
                XmlElement xeProfiFamily = doc.CreateElement("ProfibusFamily");
                xeProfiFamily.InnerText = stProfibusFamily;
                device.AddExtendedSetting(xeProfiFamily);

                if (family.ProductFamily != null)
                {
                    XmlElement xeProductFamily = doc.CreateElement("ProductFamily");
                    xeProductFamily.InnerText = family.ProductFamily;
                    device.AddExtendedSetting(xeProductFamily);
                }
            }
        }

        /// <summary>
        /// Replaces the characters that are not allowed in file names by '_'.
        /// </summary>
        private string GetSddFileNameFromModuleId(string stModuleId)
        {
            // Each of \ / : * ? " < > | becomes '_', so "F:Sub|1" gives "F_Sub_1".
            return Regex.Replace(stModuleId, "[\\\\/:*?\"<>|]", "_");
        }

        /// <summary>
        /// Processes the streamData (one GSD file) and creates the device and module descriptions
        ///  - a device descriptions for each device access point in GSD file 
        ///  - a module description for each module
        /// </summary>
        /// <param name="stream">GSD file content</param>
        /// <param name="stStreamName">GSD file name</param>
        public bool Import(Stream stream, string stStreamName)
        {
            // Delegates to the three-argument overload with no handler.
            return this.Import(stream, stStreamName, null);
        }

        internal List<IBuilder> LogicalDevdescBuilders
        {
            // Builders for logical devices. Import clears the list and AddLogicalDevice appends to
            // it; a builder's position is the logical index GetDeviceDescription uses.
            get
            {
                return this.logicalDevdescBuilders;
            }

            private set
            {
                this.logicalDevdescBuilders = value;
            }
        }

        public List<ISubmoduleConverter> SubmoduleConverters
        {
            get
            {
                return submoduleConverters;
            }

            set
            {
                submoduleConverters = value;
            }
        }

        internal Dictionary<SubmoduleItemBaseT, DeviceBuilder.DeviceID> LogicalDevices
        {
            // Cache of logical device IDs keyed by submodule item object; Import clears it.
            get
            {
                return this.logicalDevices;
            }

            private set
            {
                this.logicalDevices = value;
            }
        }

        /// <summary>
        /// Selects the legacy identification format in CreateDeviceIdentification.
        /// </summary>
        private bool _legacyID;
        /// <summary>
        /// Processes the streamData (one GSD file) and creates the device and module descriptions
        ///  - a device descriptions for each device access point in GSD file 
        ///  - a module description for each module
        /// </summary>
        /// <param name="stream">GSD file content</param>
        /// <param name="stStreamName">GSD file name</param>
        /// <param name="handler">notification handler (not used)</param>
        public bool Import(Stream stream, string stStreamName, DeviceConverterNotificationHandler handler)
        {
            bool retVal = false;

            try
            {
                // The name check runs before anything is reset, so a rejected name leaves the
                // previous DAP count, builders and profile in place.
                _fileName = stStreamName;
                _gsdName = Path.GetFileName(_fileName);
                if (!DevdescUtil.CheckGsdFilename(_gsdName))
                {
                    ShowError(Strings.ErrorGSDML_Name);
                    return retVal;
                }

                // DAP count and logical device state are reset before loading, so a new file
                // starts with no logical builders.
                _nMaxDapIndex = 0;
                this.LogicalDevdescBuilders.Clear();
                this.LogicalDevices.Clear();

                // A null result from Load is reported as "not a PROFINET file". Any exception
                // during loading or the SDD import is reported with its message, and both cases
                // return false.
                _source = ISO15745Profile.Load(stream);

                if (_source != null)
                {
                    // Each import creates a new SDD converter and, when its instance is available,
                    // gives it the same stream and name. The safety files later requested in
                    // CreateDeviceInfo and CreateModuleInfo come from it.
                    this._gsdml2SddConverter = new GSDML2SDDConverterItf();
                    if (this._gsdml2SddConverter.GSDML2SDDConverterInstance != null)
                    {
                        this._gsdml2SddConverter.Import(stream, stStreamName);
                    }

                    _nMaxDapIndex = _source.ProfileBody.ApplicationProcess.DeviceAccessPointList.Length;
                    return true;
                }

                ShowError(Strings.ErrorNoProfinetFile);

            }
            catch (Exception exc)
            {
                ShowError(exc.Message);
            }

            return retVal;
        }

        public void CleanUp()
        {
            // Forwards CleanUp to each registered submodule converter.
            foreach (ISubmoduleConverter submoduleConverter in SubmoduleConverters)
                submoduleConverter.CleanUp();
        }

        #region IDeviceDescriptionConverter2 Members

        public uint[] ResponsibleDeviceTypes
        {
            get
            {
                // 81 is the same value as the 0x51 device type used for every identification in
                // CreateDeviceIdentification.
                return new uint[] { 81 };
            }
        }

        public bool CheckUpdateImportFile(Version PluginVersionInstalled, IDeviceDescription devdesc)
        {
            return PluginVersionInstalled < import4700;
        }

        public void StartReImport()
        {
            // While this flag is set, ShowError drops errors it would otherwise send to the
            // message service.
            _bReimportInProgress = true;
        }

        public void EndReImport()
        {
            _bReimportInProgress = false;
        }

        public Version GetImportPluginVersion(IDeviceDescription devdesc)
        {
            return import4700;
        }

        public bool ReImport(Stream stream, string stStreamName, IDeviceDescription devdesc)
        {
            // A re-import is a plain Import of the new stream; the existing description is not
            // used.
            return this.Import(stream, stStreamName);
        }

        #endregion

        public static Dictionary<int, PhysicalSlot> GetPhysicalSlots(DeviceAccessPointItemT dapItem)
        {
            // Creates one PhysicalSlot per entry in the DAP's PhysicalSlots; Dictionary.Add throws
            // on a duplicate slot number.
            Dictionary<int, PhysicalSlot> physicalSlots = new Dictionary<int, PhysicalSlot>();
            foreach (int iSlotNumber in Helpers.ValueListT_to_Int_List(dapItem.PhysicalSlots))
            {
                physicalSlots.Add(iSlotNumber, new PhysicalSlot(iSlotNumber));
            }

            if (dapItem.UseableModules != null)
            {
                foreach (UseableModulesTModuleItemRef moduleRef in dapItem.UseableModules)
                {
                    // A module reference whose three slot attributes are all empty strings is
                    // allowed in every slot but is the default in none.
                    if (moduleRef.FixedInSlots == string.Empty && moduleRef.UsedInSlots == string.Empty && moduleRef.AllowedInSlots == string.Empty) // no slot specified, add to every slot.
                    {
                        foreach (PhysicalSlot phys in physicalSlots.Values)
                        {
                            phys.AllowedModules.Add(moduleRef.ModuleItemTarget);
                        }
                    }
                    else
                    {
                        // Otherwise the allowed, used and fixed slots each add the module. A slot
                        // number missing from PhysicalSlots makes the indexer throw
                        // KeyNotFoundException.
                        foreach (int iSlotNumber in Helpers.ValueListT_to_Int_List(moduleRef.AllowedInSlots))
                        {
                            physicalSlots[iSlotNumber].AllowedModules.Add(moduleRef.ModuleItemTarget);
                        }

                        // Used and fixed slots also set the default module, and fixed slots are
                        // handled after used ones, so the last assignment decides the default. A
                        // fixed slot is also marked Fixed.
                        foreach (int iSlotNumber in Helpers.ValueListT_to_Int_List(moduleRef.UsedInSlots))
                        {
                            if (!physicalSlots[iSlotNumber].AllowedModules.Contains(moduleRef.ModuleItemTarget))
                            {
                                physicalSlots[iSlotNumber].AllowedModules.Add(moduleRef.ModuleItemTarget);
                            }

                            physicalSlots[iSlotNumber].DefaultModule = moduleRef.ModuleItemTarget;
                        }

                        foreach (int iSlotNumber in Helpers.ValueListT_to_Int_List(moduleRef.FixedInSlots))
                        {
                            if (!physicalSlots[iSlotNumber].AllowedModules.Contains(moduleRef.ModuleItemTarget))
                            {
                                physicalSlots[iSlotNumber].AllowedModules.Add(moduleRef.ModuleItemTarget);
                            }

                            physicalSlots[iSlotNumber].DefaultModule = moduleRef.ModuleItemTarget;
                            physicalSlots[iSlotNumber].Fixed = true;
                        }
                    }
                }
            }

            return physicalSlots;
        }

        /// <summary>
        /// Deviceslots per DAP are grouped by formfactors that hold connectors. Besides that the order of the slots in these rackparts must stay the same
        /// </summary>
        /// <param name="dapItem"></param>
        /// <returns></returns>
        public List<List<PhysicalSlot>> GetConnectorSlotGroups(DeviceAccessPointItemT dapItem) // sort out multiple slot numbers.
        {
            Dictionary<string, List<string>> moduleItemRefs = new Dictionary<string, List<string>>();

            if (dapItem.UseableModules != null)
            {
                foreach (UseableModulesTModuleItemRef moduleRef in dapItem.UseableModules)
                {
                    // One entry per usable module target; a duplicate target makes Add throw.
                    moduleItemRefs.Add(moduleRef.ModuleItemTarget, new List<string>()); // one entry per module
                }
            }

            // fill physical slots
            Dictionary<int, PhysicalSlot> physicalSlots = GetPhysicalSlots(dapItem);

            // group slots
            List<List<PhysicalSlot>> connectorSlotGroups = new List<List<PhysicalSlot>>();

            List<PhysicalSlot> currentSlotGroup = null;

            List<string> lastAllowedModules = null;

            // Slots are walked in the enumeration order of a fresh GetPhysicalSlots dictionary.
            // Slots that allow no module are skipped and belong to no group.
            var slots = GetPhysicalSlots(dapItem).Values.GetEnumerator();
            while (slots.MoveNext())
            {
                if (slots.Current.AllowedModules.Count == 0) // Bugfix: A slot should contain atleast one module.
                {
                    continue;
                }

                // A new group starts when the allowed-module list differs from the previous
                // group's list, or when a fixed slot's default module is not in that list. Slots
                // allowing {A,B}, {A,B}, {C} form two groups.
                if (!Helpers.CompareLists(slots.Current.AllowedModules, lastAllowedModules) || (slots.Current.Fixed && lastAllowedModules != null && !lastAllowedModules.Contains(slots.Current.DefaultModule)))
                {
                    lastAllowedModules = slots.Current.AllowedModules;
                    currentSlotGroup = new List<PhysicalSlot>();
                    connectorSlotGroups.Add(currentSlotGroup);
                }

                if (currentSlotGroup != null)
                {
                    currentSlotGroup.Add(slots.Current);
                }

                foreach (string module in slots.Current.AllowedModules) // add moduleitem refs to the dictionary.
                {
                    // Each module allowed in a grouped slot records the interface string of the
                    // current group, numbered by the group count (1 for the first group), once per
                    // group.
                    string connectInter = CreateConnectorInterfaceString(connectorSlotGroups.Count, dapItem);
                    if (!moduleItemRefs[module].Contains(connectInter))
                    {
                        moduleItemRefs[module].Add(connectInter);
                    }
                }
            }

            // Stored under the DAP ID. A second call for the same DAP without Init's clear makes
            // Add throw.
            _interfaceNamesForModules.Add(dapItem.ID, moduleItemRefs);

            return connectorSlotGroups;
        }

        public static List<List<PhysicalSlot>> GetAdapterSlotGroups(List<PhysicalSlot> connectorSlotGroup)
        {
            // Splits a connector group into runs. Consecutive fixed slots form one group, and
            // consecutive non-fixed slots another, but a non-fixed slot with a default module that
            // follows one without a default starts a new group. Fixed, fixed, A, none, B gives
            // [fixed, fixed], [A, none], [B].
            List<List<PhysicalSlot>> adapterSlotGroups = new List<List<PhysicalSlot>>();

            List<PhysicalSlot> adapterSlotGroup = null;
            string currentMode = string.Empty;

            foreach (PhysicalSlot slot in connectorSlotGroup) // sort out multiple slot numbers.
            {
                if (slot.Fixed)
                {
                    if (currentMode != "FIXED")
                    {
                        currentMode = "FIXED";
                        adapterSlotGroup = new List<PhysicalSlot>();
                        adapterSlotGroups.Add(adapterSlotGroup);
                    }
                }
                else
                {
                    if (currentMode != "SLOT" || adapterSlotGroup == null ||
                        (adapterSlotGroup.Count > 0 && slot.DefaultModule != string.Empty && adapterSlotGroup[adapterSlotGroup.Count - 1].DefaultModule == string.Empty))
                    {
                        currentMode = "SLOT";
                        adapterSlotGroup = new List<PhysicalSlot>();
                        adapterSlotGroups.Add(adapterSlotGroup);
                    }
                }

                if (adapterSlotGroup != null)
                {
                    adapterSlotGroup.Add(slot);
                }
            }

            return adapterSlotGroups;
        }

        public static List<int> GetAllowedSlotsForModule(string moduleItemTarget, DeviceAccessPointItemT dapItem)
        {
            List<int> AllowedSlotsForModule = new List<int>();

            if (dapItem.UseableModules != null)
            {
                foreach (UseableModulesTModuleItemRef moduleRef in dapItem.UseableModules)
                {
                    if (moduleRef.ModuleItemTarget != moduleItemTarget)
                    {
                        continue;
                    }

                    // For a matching reference, AllowedInSlots wins. If it yields no slots,
                    // FixedInSlots is used, or every physical slot if FixedInSlots is null. When
                    // several references name the same target, the last one decides.
                    if (moduleRef.AllowedInSlots != null)
                    {
                        AllowedSlotsForModule = Helpers.ValueListT_to_Int_List(moduleRef.AllowedInSlots);
                    }

                    if (AllowedSlotsForModule.Count == 0)
                    {
                        if (moduleRef.FixedInSlots == null)
                        {
                            AllowedSlotsForModule = Helpers.ValueListT_to_Int_List(dapItem.PhysicalSlots);
                        }
                        else
                        {
                            AllowedSlotsForModule = Helpers.ValueListT_to_Int_List(moduleRef.FixedInSlots);
                        }
                    }
                }
            }

            return AllowedSlotsForModule;
        }

        public List<string> GetConnectorInterfacesForModule(string moduleItemTarget, DeviceAccessPointItemT dapItem)
        {
            // Both lookups use the dictionary indexer, so a DAP not yet grouped, or a module
            // missing from its UseableModules, throws KeyNotFoundException.
            return this._interfaceNamesForModules[dapItem.ID][moduleItemTarget];
        }

        public ISO15745Profile GSD
        {
            // The loaded profile; null until Import has loaded one.
            get { return _source; }
        }
    }
}
