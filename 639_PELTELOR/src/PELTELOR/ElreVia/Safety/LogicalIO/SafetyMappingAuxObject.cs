/*
 * Holds the logical I/O mapping of one device. It parses the device's SDD file into input and
 * output channel dictionaries keyed by absolute bit offset, then flattens them into a list of
 * mapping entries with sequential ids; callers attach variables, comments, safe or unsafe flags
 * and type overrides to those entries. GenerateCode serializes that state plus the protocol stack
 * data into a sectioned byte code with CRCs, and BuildObjectFromCode applies such code back onto
 * the channels. The public edit methods such as CreateMapping and ResetMapping first call
 * CheckPresentationBaseConsistency, which compares the CRC of the in-memory state with that of a
 * copy rebuilt from the device object's stored items. The constructor parses the SDD file, but
 * InitializeMappingObject must run afterwards to read protocol type, bit widths, parameter id
 * ranges, module id and stack instances before code is generated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Xml;
using System.Xml.XPath;
using System.Reflection;
using System.Windows.Forms;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Language;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.CrossReferenceUsage;
using PELTELOR.ElreVia.DeviceEditor;

using PELTELOR.ElreVia.Utilities;

using PELTELOR.ElreVia.SafetyEditor;
using PELTELOR.ElreVia.SafetyEditor.CodeFormat;
using PELTELOR.ElreVia.SafetyEditor;
using PELTELOR.ElreVia.SafetyEditor.PLCHandling;
using PELTELOR.ElreVia.SafetyEditor;
using PELTELOR.ElreVia.SafetyEditor.TargetSettings;
using PELTELOR.ElreVia.Safety.Test;

#pragma warning disable 1591 // disable doc warnings for this file

namespace PELTELOR.ElreVia.Safety.LogicalIO
{
    #region SDD Class
    /// <summary>
    /// Implements six versions of the mapping object interface at once. Its state is rebuilt either
    /// from the SDD file through ParseSddFile or from generated code through BuildObjectFromCode.
    /// Both paths must yield the same order in _mappings, because user comments in the code and the
    /// search position tables refer to entries by their index in that list.
    /// </summary>
    public class SafetyMappingAuxObject : AbstractSafetyCodeObject, ISafetyMappingObject6, ISafetyMappingObject5, ISafetyMappingObject4, ISafetyMappingObject3, ISafetyMappingObject2, ISafetyMappingObject
    {
        #region Definitions, Constants, Member

        /// <summary>
        /// Raw attribute texts of one SDD channel node; ReadChannelSet fills it and
        /// MappingChannelFactory turns it into a MappingChannel. For arrays a single instance
        /// serves as the element template, and its BitOffset is rewritten before each element is
        /// created.
        /// </summary>
        public class ChannelSet
        {
            [SuppressMessage("AP.Patterns", "AvoidNonPrivateInstanceFields")]
            public string BitOffset;
            [SuppressMessage("AP.Patterns", "AvoidNonPrivateInstanceFields")]
            public string BitLength;
            [SuppressMessage("AP.Patterns", "AvoidNonPrivateInstanceFields")]
            public string Type;
            [SuppressMessage("AP.Patterns", "AvoidNonPrivateInstanceFields")]
            public string Unit;
            [SuppressMessage("AP.Patterns", "AvoidNonPrivateInstanceFields")]
            public string Elements;
            [SuppressMessage("AP.Patterns", "AvoidNonPrivateInstanceFields")]
            public string Description;
            [SuppressMessage("AP.Patterns", "AvoidNonPrivateInstanceFields")]
            public string LogicalType;

            // sub descriptions are stored here (if any)
            [SuppressMessage("AP.Patterns", "AvoidNonPrivateInstanceFields")]
            public Dictionary<int, string> SubDescriptions = new Dictionary<int, string>();
        }

        /// <summary>
        /// Id ranges in the connector's parameter set from which WriteMappingToLogicalIOObject
        /// takes ids for input and output channel parameters. ReadChannelIDsFromDevDesc sets 1 and
        /// 1000 as defaults and replaces them from the device description; FindNextFreeIdInParamSet
        /// treats each end id as exclusive.
        /// </summary>
        public class ParameterChannelInfo
        {
            [SuppressMessage("AP.Patterns", "AvoidNonPrivateInstanceFields")]
            [SuppressMessage("AP.Naming", "PublicInstanceFieldName")]
            public long lInputChannelStartId;
            [SuppressMessage("AP.Patterns", "AvoidNonPrivateInstanceFields")]
            [SuppressMessage("AP.Naming", "PublicInstanceFieldName")]
            public long lInputChannelEndId;
            [SuppressMessage("AP.Patterns", "AvoidNonPrivateInstanceFields")]
            [SuppressMessage("AP.Naming", "PublicInstanceFieldName")]
            public long lOutputChannelStartId;
            [SuppressMessage("AP.Patterns", "AvoidNonPrivateInstanceFields")]
            [SuppressMessage("AP.Naming", "PublicInstanceFieldName")]
            public long lOutputChannelEndId;
        }

        /// <summary>
        /// OEM customization key in the safety editor category; when it is present and true,
        /// CreateDefaultMappings returns without proposing any variable names.
        /// </summary>
        internal static readonly string CSTVALUE_NODEFAULTMAPPINGS = "NoDefaultMappings";
        /// <summary>
        /// Together with the list below, a static cache of upper-cased global variable names of the
        /// parent safety application, shared by all instances. It is reused only while a device
        /// scan is running and is cleared by ResetLocalListOfGlobalVars.
        /// </summary>
        static private bool s_bGlobalVarsListInitialized = false;
        [SuppressMessage("AP.Patterns", "NoLocalStaticLists")]
        static private List<string> s_lstGlobalVarsBasedOnLanguageModel = new List<string>();

        /// <summary>
        /// Attribute name and value taken from the SDD ProtType node when its fail-safe attribute
        /// parses as a boolean; both stay null otherwise. GenerateCode hands them to the code
        /// writer's SetFailSafe.
        /// </summary>
        private string _stFailSafeAttribute = null;
        private string _stFailSafeValue = null;

        /// <summary>
        /// Identity of the owning device object; most methods look the device object up again
        /// through this guid and project handle instead of keeping a reference to it.
        /// </summary>
        private Guid _devObjGuid;
        private int _nProjectHandle;
        /// <summary>
        /// Set when the mapping is edited inside a connector editor; it decides where the connector
        /// and the device object come from in PushTransferArrayToDeviceObject,
        /// WriteMappingToLogicalIOObject and SaveToDeviceObject.
        /// </summary>
        private IConnectorEditor _connEditor;

        /// <summary>
        /// Serialized code produced by GenerateCode or read from the device object; assigning it
        /// through the Code property rebuilds the whole object from it.
        /// </summary>
        private byte[] _code;

        // dictionary of possible languages
		private Dictionary<String, Dictionary<String, String>> _languages;

        /// <summary>
        /// Read from the SDD file; when true, GenerateCode adds the stack parameter member and the
        /// configuration byte to the strings, declarations and both protocol code blocks.
        /// </summary>
        private bool _bFailSafe = false;        // flag that the mapping is fail-safe or unsafe

        // management of mapping objects:
        private long _lMaximumId = 0;            // highest used mapping id
        /// <summary>
        /// Function block type and base name of the protocol stack found by QueryStackInfo. The
        /// name keeps '$' where the instance base name had "$(DeviceName)", and the StackName
        /// getter resolves it against the current device name.
        /// </summary>
        private string _stStackType = string.Empty;
        private string _stStackName = string.Empty;

        /// <summary>
        /// Parallel lists of type and base name of each non-stack FB instance found in old-style
        /// mode; index n of one belongs to index n of the other, which the Debug.Assert checks in
        /// the code generation helpers rely on.
        /// </summary>
        private List<string> _fbTypes = new List<string>();
        private List<string> _fbNames = new List<string>();

        /// <summary>
        /// SDD file bytes. The SDD reader methods each parse it again from a new MemoryStream, so
        /// it must be set before ParseSddFile, ReadProtocolTypeFromSddFile or
        /// ReadChannelWidthsFromSddFile run.
        /// </summary>
        private byte[] _abFile = null;
        /// <summary>
        /// CRC of the SDD file as supplied through SddCrc; it is not computed here but written into
        /// the code as a reserved value and compared with the device object's stored CRC in
        /// ReadFromDeviceObject.
        /// </summary>
        private uint _uSddCrc = 0;
        /// <summary>
        /// BuildObjectFromCode overwrites this value with the SDD reference stored in the code,
        /// which ReadFromDeviceObject then compares case-insensitively with the ident of the
        /// attached file.
        /// </summary>
        private string _stSddFileName = string.Empty;      // ident of the sdd file
        private int _nLogicalDeviceId = 0;      // in SDD file located directly in "FailSafeMap" (module id)
        /// <summary>
        /// QueryStackInfo compares this and the module id with the application-parameter constants
        /// to choose its search mode, so both must be read before that call.
        /// </summary>
        private int _nProtocolType = 0;         // in SDD file located in "ProtInfo"->"ProtType"
        private ParameterChannelInfo _channelInfo = new ParameterChannelInfo();

        /// <summary>
        /// Flat view of all channel entries in the order built by CreateMappingsFromChannels:
        /// inputs first, then outputs, each base entry followed by its sub entries. Row indices in
        /// the search tables, printing and view-only comments refer to this order.
        /// </summary>
        private List<SafetyLogicalIOMappingEntry> _mappings = new List<SafetyLogicalIOMappingEntry>();

        // The channel offset is the key, the MappingChannel object contains the base entry and optional sub entries
        private Dictionary<int, MappingChannel> _dictInputChannels = new Dictionary<int, MappingChannel>();
        /// <summary>
        /// ReadPreCode and ReadPostCode look channels up by the offset pushed in the code, so an
        /// offset without a key in these dictionaries makes those lookups throw.
        /// </summary>
        private Dictionary<int, MappingChannel> _dictOutputChannels = new Dictionary<int, MappingChannel>();

        /// <summary>
        /// Holds the input dictionary at index 0 and the output dictionary at index 1 as added by
        /// ParseSddFile, so every loop over this list visits inputs before outputs.
        /// </summary>
        internal List<Dictionary<int, MappingChannel>> AllChannels
        {
            get { return _allChannels; }
        }
        private List<Dictionary<int, MappingChannel>> _allChannels = new List<Dictionary<int, MappingChannel>>();

        /// <summary>
        /// Distinct FB type names needed by the generated code; AddChannelAspectDeclarations
        /// rebuilds it from the stack type, the instance types and every mapping identifier used,
        /// and SaveToDeviceObject stores it as a comma-separated list.
        /// </summary>
        private List<string> _typesOfMappingFBs = new List<string>();

        /// <summary>
        /// Culture name used for channel texts; it stays null unless the current culture exists in
        /// the SDD languages and supplies every key collected in _requiredLanguageKeys.
        /// </summary>
        private string _stCurrentLanguage = null;
        private List<string> _requiredLanguageKeys = new List<string>();

        /// <summary>
        /// Pritatro attribute as text, set to the false constant by ParseSddFile when empty. Every
        /// call to BuildMappingIdent passes bool.Parse of it, so it must hold text that bool.Parse
        /// accepts.
        /// </summary>
        private string _stPritatro = string.Empty;

        // these values are used to generate the mapping organisation fbs
        private string _stBitLenInput = string.Empty;
        private string _stBitLenOutput = string.Empty;

        // translation tables between searchable text positions and table cells
        private Dictionary<long, long> _uniqueIdToLineAndColumn = new Dictionary<long, long>();
        /// <summary>
        /// Both tables are filled together by GetSearchableTextBlocks and cleared at its start; the
        /// lookup helpers refill them whenever they are empty.
        /// </summary>
        private Dictionary<long, long> _lineAndColumnToId = new Dictionary<long, long>();

        #endregion


        #region C.78 Initialization

        /// <summary>
        /// Parses the SDD file right away, so channels and mapping entries exist after
        /// construction, while protocol type, module id, stack data and id ranges keep their
        /// defaults until InitializeMappingObject runs. ParseSddFile reports its errors through the
        /// message service instead of throwing them.
        /// </summary>
        public SafetyMappingAuxObject(IDeviceObject devObj, byte[] abSddFile)
        {
			// The object name for the object used for code generation must be
			// the same as the device (instance) name.
			ObjectName = devObj.MetaObject.Name;

            // These meta values end up in the meta info section written by GenerateCode.
            this._objectMetaInfo.Type = CodeFormatObjectType.Mapping;
            this._objectMetaInfo.Useage = SafetyUseage.Ioapi;
            this._objectMetaInfo.Level = SafetyCodeLevel.Implicit;

            this._devObjGuid = devObj.MetaObject.ObjectGuid;
            this._nProjectHandle = devObj.MetaObject.ProjectHandle;
            this._abFile = abSddFile;

            this._stSddFileName = SddHelpers.GetFileIdFromSddFile(_abFile);
            this.ParseSddFile();
        }

		/// <summary>
		/// The order matters: protocol type and module id must be known before QueryStackInfo
		/// chooses its search mode, and the bit widths must be read before CheckImageSizeLimit
		/// compares them with the target limit. ReadChannelIDsFromDevDesc gets the argument before
		/// the null fallback below, so a null devObj leaves the default id ranges of 1 to 1000.
		/// </summary>
		public void InitializeMappingObject(IDeviceObject devObj)
		{
			this.ReadProtocolTypeFromSddFile();
			this.ReadChannelWidthsFromSddFile();
			this.ReadChannelIDsFromDevDesc(devObj);

			// A null argument is replaced by a fresh lookup through the stored guid, so callers
			// may pass null when they do not hold the device object.
			if (devObj == null)
				devObj = IOHelpers.GetDeviceObjectReference(_devObjGuid, _nProjectHandle);
			this.LogicalDeviceId = IOHelpers.GetModuleIdFromDeviceObject(devObj);

			// QueryStackInfo throws a SafetyException when the stack cannot be identified, and
			// CheckImageSizeLimit throws when either image exceeds the target's maximum size.
			this.QueryStackInfo(devObj);
            this.CheckImageSizeLimit();
		}

        #endregion


        #region ISafetyCodeObject implementation

        /// <summary>
        /// Builds two objects and compares their overall CRCs: a check clone made from the
        /// in-memory channels and settings, and a fresh object loaded from the device object's
        /// stored code and SDD data. Equal CRCs mean the current state matches what is persisted.
        /// If the device object no longer exists there is nothing to compare and the result is
        /// true; any exception along the way yields false, and the public edit methods then refuse
        /// to change anything.
        /// </summary>
        public override bool CheckPresentationBaseConsistency()
        {
            try
            {
                if (APEnvironment.ObjectMgr.ExistsObject(_nProjectHandle, _devObjGuid))
                {
                    // create a clone for checking purposes.
                    // This clone has to contain all its internal data
                    SafetyMappingAuxObject checkMapp = this.CloneForCheck();

                    // make sure the clone's code is generated:
                    checkMapp.GenerateCode();

                    // Get the current code from the device object and compare it with the clones code:
                    IDeviceObject devObj = IOHelpers.GetDeviceObjectReference(_devObjGuid, _nProjectHandle);
                    // The fresh object goes through the full load sequence: SDD parse in the
                    // constructor, initialization, reading code and SDD data from the device
                    // object, then regeneration of its code.
                    SafetyMappingAuxObject readMapp = new SafetyMappingAuxObject(devObj, _abFile);

                    readMapp.InitializeMappingObject(devObj);
                    readMapp.ReadFromDeviceObject();
                    readMapp.GenerateCode();
                    return (readMapp.OverallCRC == checkMapp.OverallCRC);
                }
                return true;
            }
            catch (Exception)
            {
                // any error is treated as inconsistency
                return false;
            }
        }
		#endregion

        #region Methods


        /// <summary>
        /// Regenerates _code from the current state first, so the device object receives code that
        /// matches the in-memory mappings.
        /// </summary>
        public void GenerateCodeAndSaveToDevice()
        {
            GenerateCode();
            SaveToDeviceObject();
        }

        /// <summary>
        /// Keeps the list free of duplicates while preserving the order of first insertion.
        /// </summary>
        private void AddToTypesOfMappingFBs(string stType)
        {
            if (!_typesOfMappingFBs.Contains(stType))
                _typesOfMappingFBs.Add(stType);
        }

        /// <summary>
        /// Joins the collected FB types with commas and no spaces; types A and B give "A,B", and an
        /// empty list gives an empty string.
        /// </summary>
        public string GetMappingFBsAsCommaSeperatedList()
        {
            StringBuilder sb = new StringBuilder();
			for (int n = 0; n < _typesOfMappingFBs.Count; ++n)
			{
                if (0 != n)
                    sb.Append(",");
                sb.Append(_typesOfMappingFBs[n]);
            }
            return sb.ToString();
        }

        #endregion


        #region Properties

        public Guid DeviceObjectGuid
        {
            get
            {
                return _devObjGuid;
            }
        }


		public IConnectorEditor ConnEditor
		{
			get
			{
				return _connEditor;
			}
			set
			{
				this._connEditor = value;
			}
		}

        // StackName is stored with $ as placeholder for the device name. This getter resolves it
        public string StackName
        {
            // Looks the device object up on every call, so a renamed device is reflected; a stored
            // name "$_Stack" on device "Door" returns "Door_Stack".
            get
            {
                IDeviceObject devObj = IOHelpers.GetDeviceObjectReference(_devObjGuid, _nProjectHandle);
                string stRet = _stStackName.Replace("$", devObj.MetaObject.Name);
                return stRet;
            }

            // Stores the text as given, without turning a device name back into the '$'
            // placeholder.
            set
            {
                _stStackName = value;
            }
        }

        public string StackType
        {
            get
            {
                return _stStackType;
            }
        }

        /// <summary>
        /// Returns the live list used for code generation, so changes made by callers go straight
        /// into generated code.
        /// </summary>
        public List<string> InstanceTypes
        {
            get
            {
                return _fbTypes;
            }

            set
            {
                _fbTypes = value;
            }
        }

        // InstanceNames are stored with $ as placeholder for the device name. This getter resolves it
        public List<string> InstanceNames
        {
            // Unlike InstanceTypes, returns a new list with each '$' replaced by the current
            // device name, so changes to the result do not reach _fbNames.
            get
            {
                IDeviceObject devObj = IOHelpers.GetDeviceObjectReference(_devObjGuid, _nProjectHandle);
                List<string> lstRet = new List<string>(_fbNames.Count);
                foreach (string s in _fbNames)
                {
                    lstRet.Add(s.Replace("$", devObj.MetaObject.Name));
                }
                return lstRet;
            }
        }

        /// <summary>
        /// Returns the contained SDD file
        /// </summary>
        [SuppressMessage("AP.Patterns", "AvoidPropertiesReturningArrays")]
        public byte[] SddFile
        {
            get
            {
                return _abFile;
            }
            set
            {
                _abFile = value;
            }
        }

        /// <summary>
        /// Only stored here; GenerateCode writes it as a reserved value and BuildObjectFromCode
        /// reads it back under the same key.
        /// </summary>
        public uint SddCrc
        {
            get
            {
                return _uSddCrc;
            }
            set
            {
                _uSddCrc = value;
            }
        }

        // these values are used to generate the mapping organisation fbs
        public string InputBitLength
        {
            get
            {
                return _stBitLenInput;
            }
            set
            {
                _stBitLenInput = value;
            }
        }

        public string OutputBitLength
        {
            get
            {
                return _stBitLenOutput;
            }
            set
            {
                _stBitLenOutput = value;
            }
        }

        #endregion

        #region Reading SDD File

        /// <summary>
        /// Reads one channel node at the navigator's current position without moving it. Bit
        /// length, bit offset and type are mandatory through SddHelpers.GetMandatoryAttribute;
        /// unit, element count, description and logical type come from XPathNavigator.GetAttribute,
        /// which yields an empty string when the attribute is absent. The description is also
        /// registered as a required language key, which later decides whether the current culture's
        /// texts are used.
        /// </summary>
        public ChannelSet ReadChannelSet(XPathNavigator sddNav)
        {
            ChannelSet cs = new ChannelSet();

            cs.BitLength = SddHelpers.GetMandatoryAttribute(sddNav, SddStrings.ATTR_BIT_LEN);
            cs.BitOffset = SddHelpers.GetMandatoryAttribute(sddNav, SddStrings.ATTR_BIT_OFFS);
            cs.Type = SddHelpers.GetMandatoryAttribute(sddNav, SddStrings.ATTR_TYPE);

            cs.Unit = sddNav.GetAttribute(SddStrings.ATTR_UNIT, string.Empty);
            cs.Elements = sddNav.GetAttribute(SddStrings.ATTR_ELEMENTS, string.Empty);
            cs.Description = sddNav.GetAttribute(SddStrings.ATTR_DESCR, string.Empty);
            IOHelpers.AddToRequiredKeys(cs.Description, _requiredLanguageKeys);
            cs.LogicalType = sddNav.GetAttribute(SddStrings.ATTR_LOGICAL_TYPE, string.Empty);

            return cs;
        }

        /// <summary>
        /// Walks all channel children of the current node and adds one MappingChannel per leaf,
        /// keyed by absolute bit offset, then returns the navigator to the node it started from.
        /// Arrays expand into one channel per element, bitfield structs of byte, word or dword
        /// logical type become one channel carrying per-bit descriptions, and other structs recurse
        /// with their own offset as the new base. A later channel with the same absolute offset
        /// replaces an earlier one.
        /// </summary>
        private void ReadChannelsAndFillDictionary(XPathNavigator sddNav, Dictionary<int, MappingChannel> dict, bool bInput, bool bSafe, int nChannelBaseBitOffsetBase)
        {
            // Without channel children nothing is added and the navigator does not move.
            if (sddNav.MoveToChild(SddStrings.NODE_CHANNEL, string.Empty))
            {
                do
                {
                    // All direct sub nodes are channels
                    ChannelSet cs = ReadChannelSet(sddNav);
                    // The key is the base passed in plus the node's own offset; inside a struct at
                    // bit offset 16, a channel with BitOffset 8 lands at key 24.
                    int nBitOffs = nChannelBaseBitOffsetBase + int.Parse(cs.BitOffset);
                    if ("array" == cs.Type)
                    {
                        // array
                        // the first sub element has to be there
                        if (cs.Elements == null || int.Parse(cs.Elements) < 1)
                            throw new SafetyException(StringsSafety.ErrorChannelTypeArrayNoElems);

                        if (!sddNav.MoveToChild(SddStrings.NODE_CHANNEL, string.Empty))
                            throw new SafetyException(StringsSafety.ErrorChannelTypeArrayNoSub);

                        ChannelSet csSub = ReadChannelSet(sddNav);

                        // Create channels for all array elements choosing the sub node as template
                        int nElements = int.Parse(cs.Elements);
                        // Element offsets come from the array's own offset and the template's bit
                        // length, ignoring the template's own offset: an array at offset 32 with 4
                        // elements of 8 bits gives keys 32, 40, 48 and 56. The base offset passed
                        // to the factory is 0 because these offsets are already absolute.
                        for (int nAoEl = 0; nAoEl < nElements; ++nAoEl)
                        {
                            int nSubBitOffs = nBitOffs + nAoEl * int.Parse(csSub.BitLength);
                            csSub.BitOffset = nSubBitOffs.ToString();
                            dict[nSubBitOffs] = MappingChannelFactory.CreateMappingChannel(csSub, bInput, bSafe, 0);
                        }
                        // Returns from the template child to the array node so the outer
                        // MoveToNext continues with the array's siblings.
                        sddNav.MoveToParent();
                    }
                    else if ("struct" == cs.Type)
                    {
                        // The logical type is lower-cased before it is compared with the byte,
                        // word and dword constants; only such structs are treated as bitfields.
                        if (SddStrings.TYPE_BYTE == cs.LogicalType.ToLowerInvariant() ||
                            SddStrings.TYPE_WORD == cs.LogicalType.ToLowerInvariant() ||
                            SddStrings.TYPE_DWORD == cs.LogicalType.ToLowerInvariant())
                        {
                            // A logical struct of bits, the bits form one entry
                            if (!sddNav.MoveToChild(SddStrings.NODE_CHANNEL, string.Empty))
                                throw new SafetyException(StringsSafety.ErrorChannelTypeStructNoBits);
                            // Each child of a bitfield struct must be of type bits; its
                            // description is stored under its own bit offset, relative to the
                            // struct, and the struct becomes the single dictionary entry. A
                            // repeated bit offset makes Dictionary.Add throw.
                            do
                            {
                                ChannelSet csSub = ReadChannelSet(sddNav);

                                if ("bits" != csSub.Type)
                                    throw new SafetyException(StringsSafety.ErrorIllegalChannelTypeInStruct);

                                cs.SubDescriptions.Add(int.Parse(csSub.BitOffset), csSub.Description);

                            } while (sddNav.MoveToNext(SddStrings.NODE_CHANNEL, string.Empty));

                            dict[nBitOffs] = MappingChannelFactory.CreateMappingChannel(cs, bInput, bSafe, nChannelBaseBitOffsetBase);
                            sddNav.MoveToParent();
                        }
                        else
                        {
                            // handle a struct
                            // the struct will overwrite any description or name set at the structs node
                            ReadChannelsAndFillDictionary(sddNav, dict, bInput, bSafe, nBitOffs);
                        }
                    }
                    else
                    {
                        // create a single channel
                        dict[nBitOffs] = MappingChannelFactory.CreateMappingChannel(cs, bInput, bSafe, nChannelBaseBitOffsetBase);
                    }
                } while (sddNav.MoveToNext(SddStrings.NODE_CHANNEL, string.Empty));
                // Pairs with the successful MoveToChild above, so the caller's navigation
                // continues from the node it passed in.
                sddNav.MoveToParent();
            }
        }

		/// <summary>
		/// Rebuilds channels and entries from _abFile: language tables, the Pritatro attribute, the
		/// fail-safe flag, the input then the output dictionary, fresh ids, and finally the display
		/// language. Any exception is shown through the message service and swallowed, so the
		/// object may be left partly filled, for example with input channels only.
		/// </summary>
		public void ParseSddFile()
		{
			try
			{
                MemoryStream ms = new MemoryStream(_abFile);
                XPathDocument doc = new XPathDocument(ms);
                XPathNavigator nav = doc.CreateNavigator();

                // Getting languages
                if (nav.MoveToChild(SddStrings.NODE_DEVICE_FACET, string.Empty))
                {
					_languages = SddHelpers.ReadLanguages(nav);
                }
                // A second navigator positioned on the IO structure node; the first one stays on
                // the device facet where the languages were read.
                XPathNavigator xGeneralNav = doc.CreateNavigator();
                xGeneralNav.MoveToChild(SddStrings.NODE_DEVICE_FACET, string.Empty);
                xGeneralNav.MoveToChild(SddStrings.NODE_IOSTRUCURE, string.Empty);

                // not necessarily given, set to FALSE
                _stPritatro = xGeneralNav.GetAttribute(SddStrings.ATTR_PRITATRO, string.Empty);
                if (string.Empty == _stPritatro)
                    _stPritatro = SddStrings.BOOL_FALSE;

                // each new start resets the settings
                ClearObject();

                // for the whole file, set fail-safe flags, dependent on which PLCopen interface is used
                this._bFailSafe = GetFailSafeFlagFromSddFile(out _stFailSafeAttribute, out _stFailSafeValue);


                /////// read in what is specified in the file
                if (xGeneralNav.MoveToChild(SddStrings.NODE_INPUTS, string.Empty))
                {
                    // Input image width in bits, mandatory once an inputs node exists; it is later
                    // written into the value table, the code and the transfer array.
                    this._stBitLenInput = SddHelpers.GetMandatoryAttribute(xGeneralNav, SddStrings.ATTR_BIT_LEN);
                    ReadChannelsAndFillDictionary(xGeneralNav, _dictInputChannels, true, this._bFailSafe, 0);
                    xGeneralNav.MoveToParent();
                }
                if (xGeneralNav.MoveToChild(SddStrings.NODE_OUTPUTS, string.Empty))
                {
                    this._stBitLenOutput = SddHelpers.GetMandatoryAttribute(xGeneralNav, SddStrings.ATTR_BIT_LEN);
                    ReadChannelsAndFillDictionary(xGeneralNav, _dictOutputChannels, false, this._bFailSafe, 0);
                }

                // The order in which the dictionaries are added fixes entry order and id
                // assignment: inputs first, then outputs.
                _allChannels.Add(_dictInputChannels);
                _allChannels.Add(_dictOutputChannels);

                // Ids start at 0: two input channels where the first has 8 sub entries get ids 0
                // to 9, and the first output base entry continues with 10.
                CreateMappingsFromChannels(true);

                // the current culture may specify a language present in the SDD File
                string stCurLang = IOHelpers.GetCurrentCulture();
                Dictionary<String, String> langDict;
                // The culture's table is used only when it holds every description key collected
                // while reading channels; otherwise _stCurrentLanguage stays null and the entries
                // receive no language settings.
                if (_languages.TryGetValue(stCurLang, out langDict))
                {
                    if (IOHelpers.AllKeysInLanguageDictionary(langDict, _requiredLanguageKeys))
                    {
                        this._stCurrentLanguage = stCurLang;
                    }
                }
                // else do nothing, not all required keys are contained

                if (_stCurrentLanguage != null)
                {
                    foreach (SafetyLogicalIOMappingEntry entry in _mappings)
                    {
                        entry.CurrentLanguage = _stCurrentLanguage;
						entry.Languages = _languages;
                    }
                }

			}
			catch (Exception ex)
			{
				IMessageService ms = APEnvironment.Engine.MessageService;
				ms.Error(ex.Message);
			}
		}

        /// <summary>
        /// Flattens all channels into _mappings, each base entry followed by its sub entries,
        /// inputs before outputs. With assignIDs true the ids are renumbered from 0 in that order;
        /// with false the entries keep the ids they carry, which is how OverrideType, ResetMapping
        /// and CloneForCheck rebuild the list without changing ids used in search positions and
        /// override declarations. _lMaximumId is reset in both cases and only advanced when ids are
        /// assigned.
        /// </summary>
        private void CreateMappingsFromChannels(bool assignIDs)
        {
            _mappings.Clear();
            this._lMaximumId = 0;

            foreach (Dictionary<int, MappingChannel> dict in _allChannels)
            {
                foreach (KeyValuePair<int, MappingChannel> kvp in dict)
                {
                    SafetyLogicalIOMappingEntry miom = kvp.Value.GetBaseEntry();
                    if (assignIDs)
                        miom.Id = this._lMaximumId++;
                    _mappings.Add(miom);
                    List<SafetyLogicalIOMappingEntry> subentries = kvp.Value.GetSubEntries();
                    foreach (SafetyLogicalIOMappingEntry entry in subentries)
                    {
                        if (assignIDs)
                            entry.Id = this._lMaximumId++;
                        _mappings.Add(entry);
                    }
                }
            }
        }

        /// <summary>
        /// Proposes a variable name for each channel, or for each sub entry of channels that can
        /// have sub entries, derived from the entry's comment text. Global variable names of the
        /// parent safety application are handed to the name creator as taken names.
        /// </summary>
        public void CreateDefaultMappings()
        {
            // Generate proposals from the channel descriptions for the mapping variables,
            // unless the OEM customization disables default mappings.
            if (APEnvironment.Engine.OEMCustomization.HasValue(ObjectsCommon.CSTCATEGORY_SAFETYEDITOR, CSTVALUE_NODEFAULTMAPPINGS) &&
                (bool)APEnvironment.Engine.OEMCustomization.GetValue(ObjectsCommon.CSTCATEGORY_SAFETYEDITOR, CSTVALUE_NODEFAULTMAPPINGS))
                return;


            // generate list of all symbols in the parent object
            List<string> lstTakenNames = GetGlobalVarsFromLanguageModel();

            foreach (Dictionary<int, MappingChannel> dict in _allChannels)
            {
                foreach (KeyValuePair<int, MappingChannel> kvp in dict)
                {
                    AutoDeclareMappingChannel(kvp.Value, lstTakenNames);
                }
            }
        }

        /// <summary>
        /// Forces the next GetGlobalVarsFromLanguageModel call to rebuild the static cache from the
        /// language model.
        /// </summary>
        internal static void ResetLocalListOfGlobalVars()
        {
            s_bGlobalVarsListInitialized = false;
            if (s_lstGlobalVarsBasedOnLanguageModel != null)
            {
                s_lstGlobalVarsBasedOnLanguageModel.Clear();
            }
        }

        /// <summary>
        /// Returns the shared static list itself, not a copy, filled with the upper-cased names of
        /// all variables declared in global variable lists of the parent safety application's
        /// precompile context. During a device scan a list built once is reused for every device;
        /// outside a scan it is cleared and rebuilt on each call. An error during the lookup leaves
        /// the list as far as it got, possibly empty.
        /// </summary>
        internal List<string> GetGlobalVarsFromLanguageModel()
        {
            if (SafetyLogicalIoHelper.Singleton.InScanDevices && s_bGlobalVarsListInitialized)
            {
                return s_lstGlobalVarsBasedOnLanguageModel;
            }

            if (s_lstGlobalVarsBasedOnLanguageModel != null)
            {
                s_lstGlobalVarsBasedOnLanguageModel.Clear();
            }

            try
            {
                IDeviceObject devObjMapp = IOHelpers.GetDeviceObjectReference(_devObjGuid, _nProjectHandle);
                IMetaObject miParentQm = ObjectsCommon.FindParentSafetyAppObject(devObjMapp).MetaObject;
                IPreCompileContext pcc = APEnvironment.LanguageModelMgr.GetPrecompileContext(miParentQm.ObjectGuid);

                if (pcc != null)
                {
                    foreach (ISignature sig in pcc.AllSignatures)
                    {
                        if (Operator.GlobalVars == sig.POUType)
                        {
                            // add all variables from the POU to the remembered list, that are not there yet.
                            foreach (IVariable variable in sig.All)
                            {
                                if (!string.IsNullOrEmpty(variable.Name) &&
                                    s_lstGlobalVarsBasedOnLanguageModel != null &&
                                    !s_lstGlobalVarsBasedOnLanguageModel.Contains(variable.Name.ToUpperInvariant()))
                                {
                                    s_lstGlobalVarsBasedOnLanguageModel.Add(variable.Name.ToUpperInvariant());
                                }
                            }
                        }
                    }
                }

                // The cache is only marked valid during a scan, so a list built outside a scan is
                // never reused.
                if (SafetyLogicalIoHelper.Singleton.InScanDevices)
                {
                    s_bGlobalVarsListInitialized = true;
                }
            }
            catch (Exception)
            {
                // do nothing, just return an empty list
            }
            return s_lstGlobalVarsBasedOnLanguageModel;
        }

        /// <summary>
        /// Channels with sub entries get names for their sub entries only, each set at the base
        /// entry's offset with the sub entry's bit offset; other channels get one name with sub
        /// offset -1, the value SetMapping receives for a whole channel. A proposal is dropped when
        /// no name could be built or when its UTF-8 encoding exceeds 1015 bytes.
        /// </summary>
        private void AutoDeclareMappingChannel(MappingChannel channel, List<string> takenNames)
        {
            if (channel.CanHaveSubEntries)
            {
                List<SafetyLogicalIOMappingEntry> subentries = channel.GetSubEntries();
                foreach (SafetyLogicalIOMappingEntry entry in subentries)
                {
                    string stOffsetName = CreateDefaultMappingVarName(entry, takenNames);
                    if (null != stOffsetName && Encoding.UTF8.GetBytes(stOffsetName).Length <= 1015)
                    {
                        channel.SetMapping(channel.GetBaseEntry().BitOffsetBase, entry.BitOffsetSub, stOffsetName);
                    }
                }
            }
            else
            {
                string stName = CreateDefaultMappingVarName(channel.GetBaseEntry(), takenNames);
                if (null != stName && Encoding.UTF8.GetBytes(stName).Length <= 1015)
                {
                    channel.SetMapping(channel.GetBaseEntry().BitOffsetBase, -1, stName);
                }
            }
        }

        /// <summary>
        /// Returns null when the entry has no comment or when the created name fails the safety
        /// identifier check, which leaves that entry unmapped.
        /// </summary>
        private string CreateDefaultMappingVarName(SafetyLogicalIOMappingEntry entry, List<string> takenNames)
        {
            if (!string.IsNullOrEmpty(entry.MappingComment))
            {
                // is there any comment to take?
                string stComment = ReplaceSpecialCharactersWithUnderscore(entry.MappingComment);
                SafetyMappingNameCreator namecreator = new SafetyMappingNameCreator(stComment, takenNames);
                stComment = namecreator.CreateName();

                // check if name with comment is valid and allowed.
                if (SafetyInstances.CheckerService.IsSafetyIdentifier(stComment, false))
                    return stComment;
            }
            // no valid name found
            return null;
        }

        /// <summary>
        /// Replaces each character that is not an ASCII letter or a digit by an underscore,
        /// collapses runs of underscores and trims trailing ones. "Motor speed (rpm)" becomes
        /// "Motor_speed__rpm_", then "Motor_speed_rpm_", then "Motor_speed_rpm". A leading
        /// underscore survives as one, and a text made only of special characters ends as a single
        /// "_" because the trim stops at length 1.
        /// </summary>
        private string ReplaceSpecialCharactersWithUnderscore(string stToReplace)
        {
            string stRet = stToReplace;

            // Replace not valid character with some underscore
            for (int n = 0; n < stToReplace.Length; ++n)
            {
                // replace all special characters by underscore
                char c = stToReplace[n];
                // Remove plus Insert keeps the length unchanged, so index n of the original text
                // still points to the same position in stRet. char.IsDigit also accepts non-ASCII
                // digits.
                if ((c < 'A' || c > 'Z') && (c < 'a' || c > 'z') && !char.IsDigit(c))
                {
                    stRet = stRet.Remove(n, 1);
                    stRet = stRet.Insert(n, "_");
                }
            }
            // remove double underscore
            while (stRet.Contains("__"))
                stRet = stRet.Replace("__", "_");

            // remove underscores from the end (each char being a '_')
            while (stRet.EndsWith("_") && stRet.Length > 1)
                stRet = stRet.Substring(0, stRet.Length - 1);

            return stRet;
        }

        /// <summary>
        /// Compares input and output widths in bits with the maximum size from the parent
        /// controller's target settings, multiplied by 8 and so counted in bytes. A limit of 100
        /// gives 800 bits, and an input width of 960 throws. Without a parent, identification or
        /// target setting nothing is checked, and a width that does not parse counts as 0.
        /// </summary>
        private void CheckImageSizeLimit()
        {
            IDeviceObject userObj = IOHelpers.GetDeviceObjectReference(_devObjGuid, _nProjectHandle);
            IDeviceObject parentObj = ObjectsCommon.FindParentDeviceObject(userObj);

            if (parentObj != null)
            {
                IDeviceIdentification devIdent;
                // When the parent supports IDeviceObject5, the limit is looked up with its
                // identification without simulation.
                if (parentObj is IDeviceObject5)
                {
                    devIdent = ((IDeviceObject5)parentObj).DeviceIdentificationNoSimulation;
                }
                else
                {
                    devIdent = parentObj.DeviceIdentification;
                }

                if (devIdent != null)
                {
                    // just read the max size configured in the controller, read/errors not handled here
                    ITargetSettings targetSetting = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(devIdent);
                    if (targetSetting != null)
                    {
                        int nMaxSize = SafetyEditorTargetSettings.SettingSafetyLimitsMaxSize.GetIntValue(targetSetting);

                        uint nUsedSizeIn = 0;
                        uint nUsedSizeOut = 0;
                        uint.TryParse(_stBitLenInput, out nUsedSizeIn);
                        uint.TryParse(_stBitLenOutput, out nUsedSizeOut);

                        if (((nUsedSizeIn > (nMaxSize * 8))) || (nUsedSizeOut > (nMaxSize * 8)))
                        {
                            throw new SafetyException(string.Format(StringsSafety.CannotUseDeviceMappingTooBig0, userObj.DeviceInfo.Name));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Parses the SDD file again and reads the fail-safe attribute of the ProtType node. Only a
        /// value that bool.TryParse accepts, such as "true" or "False", sets the out values and
        /// decides the result; otherwise the result is false and both out values stay null.
        /// </summary>
        private bool GetFailSafeFlagFromSddFile(out string stFailSafeAttrib, out string stFailSafeValue)
        {
            stFailSafeAttrib = null;
            stFailSafeValue = null;

            MemoryStream ms = new MemoryStream(_abFile);
            XPathDocument doc = new XPathDocument(ms);
            XPathNavigator nav = doc.CreateNavigator();

            // use ProtType to find out if the type is Locigal_IO or Logical_IO_Safe
            nav.MoveToChild(SddStrings.NODE_DEVICE_FACET, string.Empty);
            nav.MoveToChild(SddStrings.NODE_PROT_INFO, string.Empty);
            nav.MoveToChild(SddStrings.NODE_PROT_TYPE, string.Empty);
            string stProtType = nav.GetAttribute(SddStrings.ATTR_FAILSAFE, string.Empty);

            bool bIsFailSafe = false;   // on default use unsafe protocol if nothing is specified
            if (bool.TryParse(stProtType, out bIsFailSafe))
            {
                stFailSafeAttrib = SddStrings.ATTR_FAILSAFE;
                stFailSafeValue = stProtType;
                return bIsFailSafe;
            }
            return false;
        }

        #endregion


        #region Fail Safe Detection

        // Update all instanceNames for the renamed object devToUpdate, subdevices are supported
        // The renaming of the device did not update the instance names, because it is a "real FB instance"
        // This function will update all instance names for mapping device. It tries not to change any other settings
        // assigned to the instance, for example it preserves a leading x in the BaseName.
        internal static void UpdateFbInstNamesInRenamedObject(IDeviceObject devToUpdate)
        {
            // A device name starting with '_' makes base names that begin with "$(DeviceName)" get
            // a leading 'x'; any other name strips the 'x' from base names beginning with
            // "x$(DeviceName)". After a rename to "_Pump", "$(DeviceName)_Stk" becomes
            // "x$(DeviceName)_Stk", and a rename back to "Pump" restores it. Instances whose FB
            // name starts with '_' keep their base name, but ResetInstanceName runs for each
            // instance.
            bool bNameFixLeadingUscore = devToUpdate.MetaObject.Name.StartsWith("_");

            IRequiredLibsList lstDisplayedLibs = GetLibList(devToUpdate);
            foreach (IRequiredLib lib in lstDisplayedLibs)
            {
                IFbInstanceList lstInstances = lib.FbInstances;
                if (null != lstInstances)
                {
                    foreach (IFbInstance inst in lstInstances)
                    {
                        // only instances whose FB name does not start with an underscore
                        if (!inst.FbName.StartsWith("_"))
                        {
                            GenericObject genInstance = (GenericObject)inst;
                            string stDisplayedBaseName = (string)genInstance.GetSerializableValue("BaseName");

                            // add or remove leading x
                            if (bNameFixLeadingUscore && stDisplayedBaseName.StartsWith("$(DeviceName)"))
                            {
                                genInstance.SetSerializableValue("BaseName", "x" + stDisplayedBaseName);
                            }
                            else if (!bNameFixLeadingUscore && stDisplayedBaseName.StartsWith("x$(DeviceName)"))
                            {
                                genInstance.SetSerializableValue("BaseName", stDisplayedBaseName.Substring(1));
                            }
                        }
                        string stNew = inst.ResetInstanceName(devToUpdate.MetaObject, null);
                    }
                }
            }
        }

        /// <summary>
        /// Lists each FB instance of all required libraries as a pair of FB type and instance
        /// variable name, in library order.
        /// </summary>
        private static List<Tuple<string, string>> GetFBNamesAndTypes(IDeviceObject dev)
		{
            List<Tuple<string, string>> lstRet = new List<Tuple<string, string>>();

            IRequiredLibsList lstDisplayedLibs = GetLibList(dev);

            foreach (IRequiredLib lib in lstDisplayedLibs)
            {
                IFbInstanceList lstInstances = lib.FbInstances;
                if (null != lstInstances)
                {
                    foreach (IFbInstance inst in lstInstances)
                    {
                        lstRet.Add(new Tuple<string, string>(inst.FbName, inst.Instance.Variable));
                    }
                }
            }
			return lstRet;
		}

        /// <summary>
        /// Returns the required libraries of the first connector's driver info and throws a
        /// distinct SafetyException for a null device, no connectors, a first connector without
        /// IConnector2, and a missing or empty library list. Callers can therefore iterate the
        /// result without further checks.
        /// </summary>
        internal static IRequiredLibsList GetLibList(IDeviceObject devObj)
        {
            if (null == devObj)
            {
                throw new SafetyException(StringsSafety.InternalErrorOccured);
            }

            if (devObj.Connectors.Count < 1)
            {
                throw new SafetyException(StringsSafety.ErrorNoConnectors);
            }

            IConnector2 c2 = devObj.Connectors[0] as IConnector2;
            if (null == c2)
            {
                throw new SafetyException(StringsSafety.ErrorNoConnectorInterface);
            }

            IRequiredLibsList lstRequiredLibsRet = c2.DriverInfo.RequiredLibs;
            if ((null == lstRequiredLibsRet) || (lstRequiredLibsRet.Count < 1))
            {
                throw new SafetyException(StringsSafety.ErrorReadingStackInfo);
            }

            return lstRequiredLibsRet;
        }

        /// <summary>
        /// Finds the protocol stack instance, and in old-style mode also the other FB instances,
        /// among the driver's required libraries. When protocol type and module id both equal the
        /// application-parameter constants, the stack is the instance named stAPP_PARAM_STACKNAME
        /// or "_ApplicationParameters", a later match overwriting an earlier one. Otherwise the
        /// stack is the one instance without an after-read or before-write cyclic call, and a
        /// second such instance throws. "$(DeviceName)" in base names is stored as "$", and finding
        /// no stack throws.
        /// </summary>
        public void QueryStackInfo(IDeviceObject devObj)
        {
            IRequiredLibsList lstRequiredLibsRet = GetLibList(devObj);

            bool bStackInfoIsRead = false;
            if ((IOConstants.nPROTOCOL_TYPE_APP_PARAMS == _nProtocolType) &&
                (IOConstants.nMODULE_ID_APP_PARAMS == _nLogicalDeviceId))
            {
                // new style - stacks for application params:
                foreach (IRequiredLib lib in lstRequiredLibsRet)
                {
                    IFbInstanceList lstInstances = lib.FbInstances;
                    if (null != lstInstances)
                    {
                        foreach (IFbInstance inst in lstInstances)
                        {
                            // search for known stack name
                            if (IOConstants.stAPP_PARAM_STACKNAME == inst.Instance.Variable ||
                                "_ApplicationParameters" == inst.Instance.Variable) // use default name if user not modified it
                            {
                                _stStackType = inst.FbName;

                                GenericObject genInstance = (GenericObject)inst;
                                string stDisplayedBaseName = (string)genInstance.GetSerializableValue("BaseName");
                                _stStackName = stDisplayedBaseName.Replace("$(DeviceName)", "$");

                                bStackInfoIsRead = true;
                            }
                        }
                    }
                }
            }
            else
            {
                // old style direct mapping:
                foreach (IRequiredLib lib in lstRequiredLibsRet)
                {
                    IFbInstanceList lstInstances = lib.FbInstances;
                    if (null != lstInstances)
                    {
                        foreach (IFbInstance inst in lstInstances)
                        {
                            // An FB without a cyclic call for reading or writing
                            // is taken as the stack
                            if (!GetInstancesCyclicCalls(inst).Contains(IOConstants.stLOGIO_AFTER_READ) &&
                                !GetInstancesCyclicCalls(inst).Contains(IOConstants.stLOGIO_BEFORE_WRITE))
                            {
                                GenericObject genInstance = (GenericObject)inst;
                                string stDisplayedBaseName = (string)genInstance.GetSerializableValue("BaseName");

                                // only one stack is allowed, else throw
                                if (bStackInfoIsRead)
                                    throw new SafetyException(StringsSafety.ErrorMultipleStacks);

                                _stStackType = inst.FbName;
                                _stStackName = stDisplayedBaseName.Replace("$(DeviceName)", "$");
                                bStackInfoIsRead = true;
                                // continue skips the non-stack list, so the stack never appears in
                                // _fbTypes or _fbNames.
                                continue;
                            }

                            // Get all FBs that are no stack and store thier info for reuse
                            _fbTypes.Add(inst.FbName);
                            // BaseName is the name the user entered. In this mechanism, it is the VarName of the FB instance
                            GenericObject genInstanceName = (GenericObject)inst;
                            string stDisplayedName = (string)genInstanceName.GetSerializableValue("BaseName");
                            stDisplayedName = stDisplayedName.Replace("$(DeviceName)", "$");
                            _fbNames.Add(stDisplayedName);
                        }
                    }
                }
            }
            // not yet found the infos
            if (!bStackInfoIsRead)
            {
                throw new SafetyException(StringsSafety.ErrorReadingStackInfo);
            }
        }

        /// <summary>
        /// Returns the WhenToCall values of the instance's cyclic calls in lower case; a null
        /// instance or call list gives an empty list.
        /// </summary>
        [SuppressMessage("AP.Patterns", "NoLocalListVariables")]
        private List<string> GetInstancesCyclicCalls(IFbInstance inst)
        {
            List<string> lstCallEvents = new List<string>();
            if ((null == inst) || (null == inst.CyclicCalls))
            {
                return lstCallEvents;
            }

            foreach (ICyclicCall cc in inst.CyclicCalls)
            {
                lstCallEvents.Add(cc.WhenToCall.ToLowerInvariant());
            }
            return lstCallEvents;
        }
        #endregion


        #region Stack Info

        /// <summary>
        /// Module id of the device; InitializeMappingObject sets it from the device object, and it
        /// becomes slot 0 of the transfer array and a SAFEDINT value in the code.
        /// </summary>
        public int LogicalDeviceId
        {
            get
            {
                return _nLogicalDeviceId;
            }
            set
            {
                _nLogicalDeviceId = value;
            }
        }

        /// <summary>
        /// Read from the SDD ProtType node; it becomes slot 1 of the transfer array and steers the
        /// stack search in QueryStackInfo.
        /// </summary>
        public int ProtocolType
        {
            get
            {
                return _nProtocolType;
            }
            set
            {
                _nProtocolType = value;
            }
        }

        /// <summary>
        /// Reads the type out of the Sdd file
        /// </summary>
        public void ReadProtocolTypeFromSddFile()
        {
            // int.Parse on the text of the ProtType node throws when the node is missing or not a
            // number, and InitializeMappingObject does not catch it.
            MemoryStream ms = new MemoryStream(_abFile);
            XPathDocument doc = new XPathDocument(ms);
            XPathNavigator nav = doc.CreateNavigator();

            nav.MoveToChild(SddStrings.NODE_DEVICE_FACET, string.Empty);
            nav.MoveToChild(SddStrings.NODE_PROT_INFO, string.Empty);
            nav.MoveToChild(SddStrings.NODE_PROT_TYPE, string.Empty);
            this._nProtocolType = int.Parse(nav.Value);
        }

        /// <summary>
        /// Reads the mandatory bit length attributes of the inputs node and of the outputs node
        /// that follows it as a sibling, overwriting what ParseSddFile stored;
        /// InitializeMappingObject calls it before the image size check.
        /// </summary>
        public void ReadChannelWidthsFromSddFile()
        {
            MemoryStream ms = new MemoryStream(_abFile);
            XPathDocument doc = new XPathDocument(ms);
            XPathNavigator nav = doc.CreateNavigator();

            nav.MoveToChild(SddStrings.NODE_DEVICE_FACET, string.Empty);
            nav.MoveToChild(SddStrings.NODE_IOSTRUCURE, string.Empty);
            nav.MoveToChild(SddStrings.NODE_INPUTS, string.Empty);
            _stBitLenInput = SddHelpers.GetMandatoryAttribute(nav, SddStrings.ATTR_BIT_LEN);
            nav.MoveToNext(SddStrings.NODE_OUTPUTS, string.Empty);
            _stBitLenOutput = SddHelpers.GetMandatoryAttribute(nav, SddStrings.ATTR_BIT_LEN);
        }

        /// <summary>
        /// Retrive the node for the hosting device from the device repository
        /// </summary>
        public void ReadChannelIDsFromDevDesc(IDeviceObject devObj)
        {
            // These defaults apply whenever the device description lacks the safety configuration
            // parameter id nodes or attributes; each attribute present replaces only its own
            // bound.
            _channelInfo.lInputChannelStartId = 1;
            _channelInfo.lInputChannelEndId = 1000;
            _channelInfo.lOutputChannelStartId = 1;
            _channelInfo.lOutputChannelEndId = 1000;

            IDeviceRepository devRep = APEnvironment.DeviceRepository;
            if (null != devObj)
            {
                XmlNode xmlDevice = devRep.GetXmlDeviceNode(devObj.DeviceIdentification);
                if (null != xmlDevice)
                {
                    XPathNavigator nav = devRep.GetXmlDeviceNode(devObj.DeviceIdentification).CreateNavigator();
                    if (nav.MoveToChild(SddStrings.NODE_DEVICEINFO, nav.NamespaceURI))
                    {
                        if (nav.MoveToChild(SddStrings.NODE_CUSTOM, nav.NamespaceURI))
                        {
                            if (nav.MoveToChild(SddStrings.NODE_SAFETY_CONFIG, string.Empty))
                            {
                                if (nav.MoveToChild(SddStrings.NODE_PARAM_IDS, string.Empty))
                                {
                                    if (nav.MoveToChild(SddStrings.NODE_INPUTS, string.Empty))
                                    {
                                        string str = nav.GetAttribute(SddStrings.ATTR_START_ID, string.Empty);
                                        if (!string.IsNullOrEmpty(str))
                                            long.TryParse(str, out _channelInfo.lInputChannelStartId);
                                        str = nav.GetAttribute(SddStrings.ATTR_END_ID, string.Empty);
                                        if (!string.IsNullOrEmpty(str))
                                            long.TryParse(str, out _channelInfo.lInputChannelEndId);
                                        // Back on the parameter ids node, so the outputs sibling
                                        // can be searched next.
                                        nav.MoveToParent();
                                    }
                                    if (nav.MoveToChild(SddStrings.NODE_OUTPUTS, string.Empty))
                                    {
                                        string str = nav.GetAttribute(SddStrings.ATTR_START_ID, string.Empty);
                                        if (!string.IsNullOrEmpty(str))
                                            long.TryParse(str, out _channelInfo.lOutputChannelStartId);
                                        str = nav.GetAttribute(SddStrings.ATTR_END_ID, string.Empty);
                                        if (!string.IsNullOrEmpty(str))
                                            long.TryParse(str, out _channelInfo.lOutputChannelEndId);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        #endregion


        #region Helpers and Properties for ISafetyMappidng

        /// <summary>
        /// Sets the mapping variable of the entry with the given id after the consistency check;
        /// the CheckedExternally variant does the same without the check.
        /// </summary>
        public void CreateMapping(long lEntryId, string stMappingVariable)
        {
            if (!CheckPresentationBaseConsistency())
            {
                throw new SafetyException(String.Format(StringsSafety.ObjectDataCorruptedNoDisplay, ObjectName));
            }
            CreateMappingCheckedExternally(lEntryId, stMappingVariable);
        }

        /// <summary>
        /// Assigns to the first entry with a matching id; an unknown id throws, so ids must come
        /// from the current _mappings.
        /// </summary>
        internal void CreateMappingCheckedExternally(long lEntryId, string stMappingVariable)
        {
            foreach (SafetyLogicalIOMappingEntry entry in _mappings)
            {
                if (lEntryId == entry.Id)
                {
                    entry.MappingVariable = stMappingVariable;
                    return;
                }
            }
            throw new SafetyException(StringsSafety.InternalErrorOccured);
        }

        public void RemoveMapping(long lEntryId)
        {
            if (!CheckPresentationBaseConsistency())
            {
                throw new SafetyException(String.Format(StringsSafety.ObjectDataCorruptedNoDisplay, ObjectName));
            }
            RemoveMappingCheckedExternally(lEntryId);
        }

        /// <summary>
        /// Clears the variable of the matching entry to an empty string, which every generation
        /// step treats as unmapped; an unknown id throws.
        /// </summary>
        internal void RemoveMappingCheckedExternally(long lEntryId)
        {
            foreach (SafetyLogicalIOMappingEntry entry in _mappings)
            {
                if (lEntryId == entry.Id)
                {
                    entry.MappingVariable = string.Empty;
                    return;
                }
            }
            throw new SafetyException(StringsSafety.InternalErrorOccured);
        }

        /// <summary>
        /// Reset all mappings
        /// </summary>
        public void ResetMapping()
        {
            // check for an inproperly deserialized mapping data.
            if (!CheckPresentationBaseConsistency())
            {
                throw new SafetyException(String.Format(StringsSafety.ObjectDataCorruptedNoDisplay, ObjectName));
            }

            // throw away all variable mappings and user comments in the base entries and sub entries
            foreach (SafetyLogicalIOMappingEntry entry in _mappings)
            {
                entry.MappingVariable = string.Empty;
                entry.MappingUserComment = string.Empty;
            }

            foreach (Dictionary<int, MappingChannel> dict in _allChannels)
            {
                foreach (KeyValuePair<int, MappingChannel> kvp in dict)
                {
                    // Type overrides are dropped as well, after which the entry list is rebuilt
                    // with the existing ids kept.
                    kvp.Value.ResetOverrideChannel();
                }
            }
            CreateMappingsFromChannels(false);
        }

        /// <summary>
        /// Set one mapping to fail-safe or unsafe, subentries will follow suit
        /// </summary>
        /// <param name="lEntryId"></param>
        public void SetMappingTypeSafeUnsafe(long lEntryId, bool safe)
        {
            if (!CheckPresentationBaseConsistency())
            {
                throw new SafetyException(String.Format(StringsSafety.ObjectDataCorruptedNoDisplay, ObjectName));
            }

            foreach (SafetyLogicalIOMappingEntry entry in _mappings)
            {
                if (lEntryId == entry.Id)
                {
                    // The base type gains or loses the safe prefix, while each child is set to
                    // SAFEBOOL or BOOL outright, whatever its previous type. Only the first entry
                    // with the id is changed, and an unknown id throws.
                    if (safe)
                        entry.MappingType = SafetyTypes.AddSafePrefix(entry.MappingType);
                    else
                        entry.MappingType = SafetyTypes.RemoveSafePrefix(entry.MappingType);

                    foreach (SafetyLogicalIOMappingEntry subEntry in entry.Children)
                    {
                        subEntry.MappingType = safe ? SafetyTypes.stSAFEBOOL : SafetyTypes.stBOOL;
                    }
                    return;
                }
            }
            throw new SafetyException(StringsSafety.InternalErrorOccured);
        }

        /// <summary>
        /// After the consistency check, records a type override on the channel whose base entry has
        /// this id; a sub entry id or an unknown id changes nothing.
        /// </summary>
        public void SetNewMappingType(long lEntryId, string newType)
        {
            if (!CheckPresentationBaseConsistency())
            {
                throw new SafetyException(String.Format(StringsSafety.ObjectDataCorruptedNoDisplay, ObjectName));
            }
            OverrideType(lEntryId, newType);
        }

        public bool CheckIfTypeCanBeSwitched(string oldType, string newType, int bitLength)
        {
            return StaticCheckIfTypeCanBeSwitched(oldType, newType, bitLength);
        }

        /// <summary>
        /// True when newType equals one of the candidates from GetListOfPossibleChannelTypes after
        /// RemoveAdditionFromType cuts each candidate at its first space; the comparison is exact
        /// and case-sensitive. For oldType SafetyTypes.stBYTE the candidates are stBYTE and a
        /// labelled stINT, so stBYTE passes and stWORD does not.
        /// </summary>
        internal static bool StaticCheckIfTypeCanBeSwitched(string oldType, string newType, int bitLength)
        {
            List<string> possibleTypes = GetListOfPossibleChannelTypes(oldType, bitLength);
            foreach (string possType in possibleTypes)
            {
                if (RemoveAdditionFromType(possType).Equals(newType))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the text before the first space, or the whole text when there is none, so a type
        /// with a label appended after a space compares by its bare name.
        /// </summary>
        internal static string RemoveAdditionFromType(string type)
        {
            if (type.Contains(" "))
                return type.Substring(0, type.IndexOf(" "));
            else
                return type;
        }

        /// <summary>
        /// Gets a list, what types can be used for the mapping channel.
        /// </summary>
        /// <param name="mappingEntry"></param>
        /// <param name="tableEntries"></param>
        /// <returns></returns>
        internal static List<string> DeterminePossibleTypesForChannel(ISafetyLogicalIOMappingEntry mappingEntry, List<ISafetyLogicalIOMappingEntry> tableEntries)
        {
            // The entries are cast to the concrete class so CheckIfOffsetsAvailable can read
            // offsets and lengths; an empty result means the offset check failed and the type
            // cannot be switched.
            SafetyLogicalIOMappingEntry entry = mappingEntry as SafetyLogicalIOMappingEntry;
            List<SafetyLogicalIOMappingEntry> entries = new List<SafetyLogicalIOMappingEntry>();
            foreach (ISafetyLogicalIOMappingEntry e in tableEntries)
            {
                entries.Add(e as SafetyLogicalIOMappingEntry);
            }

            // Check on every entry: Is this area in use?
            if (!CheckIfOffsetsAvailable(entry, entries))
            {
                return new List<string>();
            }

            // when area is not in use, all steps:
            if (entry != null)
            {
                return GetListOfPossibleChannelTypes(entry.MappingType, entry.BitLengthBase);
            }
            else
            {
                return new List<string>();
            }
        }

        /// <summary>
        /// Only entries of a BYTE, WORD or DWORD type, safe or not, whose bit length is not a
        /// multiple of 8 are checked; every other entry passes. For those, the full 8, 16 or 32 bit
        /// area from the entry's offset must end within the highest end offset of the same
        /// direction, and no other root entry of that direction may start inside it or end strictly
        /// inside it. A 4-bit BYTE at 16 spans 16 to 24; if the map ends at 20 the result is false.
        /// </summary>
        private static bool CheckIfOffsetsAvailable(SafetyLogicalIOMappingEntry entry, List<SafetyLogicalIOMappingEntry> allEntries)
        {
            // if there are offset free, which would by not used if this type is set, return false, else true
            List<string> basetypes = new List<string>(new string[] {
                SafetyTypes.stBYTE,
                SafetyTypes.stSAFEBYTE,
                SafetyTypes.stWORD,
                SafetyTypes.stSAFEWORD,
                SafetyTypes.stDWORD,
                SafetyTypes.stSAFEDWORD
            });
            int nOffset = entry.BitOffsetBase;
            int nNextOffset;

            int nMaxOffsetInMap = 0;

            if (basetypes.Contains(entry.MappingType.ToUpperInvariant()))
            {
                if ((entry.BitLengthBase % 8) != 0)
                {
                    // Unaligned offset, not meeting type requirements in general
                    if (entry.MappingType.ToUpperInvariant() == SafetyTypes.stBYTE ||
                        entry.MappingType.ToUpperInvariant() == SafetyTypes.stSAFEBYTE)
                    {
                        nNextOffset = nOffset + 8;
                    }
                    else if (entry.MappingType.ToUpperInvariant() == SafetyTypes.stWORD ||
                            entry.MappingType.ToUpperInvariant() == SafetyTypes.stSAFEWORD)
                    {
                        nNextOffset = nOffset + 16;
                    }
                    else
                    {
                        nNextOffset = nOffset + 32; // DWORD
                    }

                    // Find last entry
                    foreach (SafetyLogicalIOMappingEntry item in allEntries)
                    {
                        if ((entry.IsInput == item.IsInput) &&
                            (item.BitOffsetBase + item.BitLengthBase) > nMaxOffsetInMap)
                        {
                            nMaxOffsetInMap = item.BitOffsetBase + item.BitLengthBase;
                        }
                    }

                    if (nNextOffset > nMaxOffsetInMap)
                    {
                        // Do not allow this basic type for every map aligned to the size
                        return false;
                    }

                    // Check all allocation lengths, when they are in use, this configuration is invalid
                    foreach (SafetyLogicalIOMappingEntry item in allEntries)
                    {
                        // Only go through all basic entries that are not only in the right map
                        if (item.IsRootEntry &&
                            (entry.IsInput == item.IsInput) &&
                            !(entry.Id == item.Id))
                        {
                            // Is item in Channel list
                            if ((item.BitOffsetBase >= nOffset && item.BitOffsetBase < nNextOffset) ||
                                (item.BitOffsetBase + item.BitLengthBase > nOffset && item.BitOffsetBase + item.BitLengthBase < nNextOffset))
                            {
                                return false;
                            }
                        }
                    }
                    return true;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns a list of possible channel types for an existing mapping channel
        /// </summary>
        /// <param name="oldType"></param>
        /// <param name="bitLength"></param>
        /// <returns></returns>
        internal static List<string> GetListOfPossibleChannelTypes(string oldType, int bitLength)
        {
            // Offers the same-width alternatives for a channel: BYTE, or INT at 8 bits, gives the
            // BYTE group; any other INT, a WORD, or DINT at 16 bits gives the WORD group; DINT,
            // DWORD or TIME at 32 bits gives the DWORD group. Each candidate after the first
            // carries a label suffix. Any other combination, such as TIME at 16 bits, gives an
            // empty list.
            List<string> lstRet = new List<string>();

            bool bSafety = SafetyTypes.IsSafeType(oldType);
            string typeUnsafe = bSafety ? SafetyTypes.RemoveSafePrefix(oldType) : oldType;
            if ((typeUnsafe == SafetyTypes.stBYTE) ||
                ((typeUnsafe == SafetyTypes.stINT) && (bitLength == 8)))
            {
                lstRet.Add(SafetyTypes.stBYTE);
                lstRet.Add(SafetyTypes.stINT + IOConstants.LABEL_USHORT);
            }
            else if ((typeUnsafe == SafetyTypes.stINT) ||
                     (typeUnsafe == SafetyTypes.stWORD) ||
                     ((typeUnsafe == SafetyTypes.stDINT) && (bitLength == 16)))
            {
                lstRet.Add(SafetyTypes.stWORD);
                lstRet.Add(SafetyTypes.stINT + IOConstants.LABEL_SIGNED);
                lstRet.Add(SafetyTypes.stDINT + IOConstants.LABEL_UINT);
            }
            else if (((typeUnsafe == SafetyTypes.stDINT) ||
                      (typeUnsafe == SafetyTypes.stDWORD) ||
                      (typeUnsafe == SafetyTypes.stTIME)) && (bitLength == 32))
            {
                lstRet.Add(SafetyTypes.stDWORD);
                lstRet.Add(SafetyTypes.stDINT + IOConstants.LABEL_SIGNED);
                lstRet.Add(SafetyTypes.stTIME + IOConstants.LABEL_UDINT);
            }
            // The prefix is added after the list is built, so a safe old type yields safe
            // candidates from the same groups.
            for (int n = 0; n < lstRet.Count; ++n)
            {
                if (bSafety)
                    lstRet[n] = SafetyTypes.AddSafePrefix(lstRet[n]);
            }
            return lstRet;
        }

        /// <summary>
        /// Applies the override to the channel whose base entry carries the id, then rebuilds
        /// _mappings keeping the ids; a sub entry id or an unknown id changes nothing.
        /// BuildObjectFromCode also calls this for each override declaration found in the code.
        /// </summary>
        private void OverrideType(long lEntryId, string newType)
        {
            foreach (Dictionary<int, MappingChannel> dict in _allChannels)
            {
                foreach (KeyValuePair<int, MappingChannel> kvp in dict)
                {
                    ISafetyLogicalIOMappingEntry entry = kvp.Value.GetBaseEntry();
                    if (entry.Id == lEntryId)
                    {
                        kvp.Value.SetOverrideChannel(newType);
                        CreateMappingsFromChannels(false);
                        return;
                    }
                }
            }
        }

        #endregion


        #region Content to device object

        /// <summary>
        /// Takes the connector from the connector editor frame when an editor is set, otherwise the
        /// device object's first connector, and rewrites the value of its LOGICALDEVICEIDENT host
        /// parameter. A missing connector, parameter set or parameter throws a SafetyException.
        /// </summary>
        public void PushTransferArrayToDeviceObject(IDeviceObject devObj)
        {
            IConnector conn = null;
            IParameterSet ps = null;

            if (null == _connEditor)
            {
                if (devObj != null)
                {
                    if (devObj.Connectors.Count > 0)
                        conn = devObj.Connectors[0];
                }
            }
            else
            {
                int connectorId = _connEditor.ConnectorId;
                if (_connEditor.ConnectorEditorFrame != null)
                    conn = _connEditor.ConnectorEditorFrame.GetConnector(connectorId, false);
            }

            if (conn != null)
            {
                ps = conn.HostParameterSet;
                if (null != ps)
                {
                    IParameter param = ps.GetParameter(IOConstants.LOGICALDEVICEIDENT);
                    if (null != param)
                    {
                        param.Value = UpdateIecArrayTransferString(param.Value);
                    }
                    else
                    {
                        throw new SafetyException(string.Format(StringsSafety.ErrorNoParamForID0, IOConstants.LOGICALDEVICEIDENT));
                    }
                }
                else
                {
                    throw new SafetyException( StringsSafety.ErrorHostParamSetNull );
                }
            }
            else
            {
                throw new SafetyException(StringsSafety.ErrorNoConnectors);
            }
        }

        /// <summary>
        /// Replaces all input and output channel parameters of the host parameter set with
        /// parameters built from the current channels. A channel without sub entries always gets
        /// one parameter, mapped or not, and so does a channel with sub entries whose base entry is
        /// mapped; otherwise each of its boolean sub entries gets its own bit parameter. Each
        /// parameter takes the next free id of its direction's range and gets the variable mapping
        /// and user comment when a variable is assigned.
        /// </summary>
        public void WriteMappingToLogicalIOObject(IDeviceObject devObj)
        {
            IConnector conn = null;
            IParameterSet2 ps = null;

            if (null == _connEditor)
            {
                if (devObj != null)
                {
                    if (devObj.Connectors.Count > 0)
                        conn = devObj.Connectors[0];
                }
            }
            else
            {
                int connectorId = _connEditor.ConnectorId;
                if (_connEditor.ConnectorEditorFrame != null)
                    conn = _connEditor.ConnectorEditorFrame.GetConnector(connectorId, false);
            }

            if (conn != null)
            {
                ps = conn.HostParameterSet as IParameterSet2;
                if (null != ps)
                {
                    // Existing channel parameters are removed first, so repeated calls do not pile
                    // up parameters and freed ids are available again.
                    RemoveAllChannelsFromParamSet(ps);

                    // device type of the application parameters device
                    bool bIsAppParamsDevice = (null != devObj) && (null != devObj.DeviceIdentification) &&
                        (152 == devObj.DeviceIdentification.Type);

                    foreach (Dictionary<int, MappingChannel> dict in _allChannels)
                    {
                        foreach (KeyValuePair<int, MappingChannel> kvp in dict)
                        {
                            SafetyLogicalIOMappingEntry entry = kvp.Value.GetBaseEntry();
                            if ((string.Empty != entry.MappingVariable) || !kvp.Value.CanHaveSubEntries)
                            {
                                string stMappingType = entry.MappingType;

                                // adapt the mapping type accordingly to the protocol
                                if (bIsAppParamsDevice)
                                {
                                    // For a device whose identification type is 152 the parameter
                                    // types are written without the safe prefix.
                                    stMappingType = SafetyTypes.RemoveSafePrefix(stMappingType);
                                }

                                ChannelType chType = entry.IsInput ? ChannelType.Input : ChannelType.Output;
                                // Ids come from the input or the output range according to the
                                // entry's direction; -1 comes back when every id in the range is
                                // in use.
                                long lFreeId = FindNextFreeIdInParamSet(ps, entry.IsInput ? _channelInfo.lInputChannelStartId : _channelInfo.lOutputChannelStartId,
                                    entry.IsInput ? _channelInfo.lInputChannelEndId : _channelInfo.lOutputChannelEndId);

                                IParameter param = ps.AddParameter(lFreeId, entry.MappingChannel, AccessRight.ReadWrite, AccessRight.ReadWrite,
                                    chType, IOConstants.STD_PREFIX + stMappingType);
                                if (string.Empty != entry.MappingVariable)
                                {
                                    param.IoMapping.VariableMappings.AddMapping(entry.MappingVariable, true);
                                    if (param is IParameter3 && ps.StringTable != null)
                                        (param as IParameter3).SetDescription(ps.StringTable.CreateStringRef(string.Empty, string.Empty, entry.MappingUserComment));
                                }
                            }
                            else
                            {
                                foreach (SafetyLogicalIOMappingEntry entrySub in kvp.Value.GetSubEntries())
                                {
                                    if (SafetyTypes.IsBoolean(entrySub.MappingType))
                                    {
                                    string stMappingType = entrySub.MappingType;

                                    // adapt the mapping type accordingly to the protocol
                                    if (bIsAppParamsDevice)
                                    {
                                        stMappingType = SafetyTypes.RemoveSafePrefix(stMappingType);
                                    }
                                        ChannelType chType = entrySub.IsInput ? ChannelType.Input : ChannelType.Output;
                                        long lFreeId = FindNextFreeIdInParamSet(ps, entry.IsInput ? _channelInfo.lInputChannelStartId : _channelInfo.lOutputChannelStartId,
                                            entry.IsInput ? _channelInfo.lInputChannelEndId : _channelInfo.lOutputChannelEndId);
                                        // Bit parameters use the safe or the plain bit type
                                        // constant depending on the sub entry's type rather than
                                        // the sub entry's own type name; their id range follows
                                        // the base entry's direction.
                                        string stType = IOConstants.STD_PREFIX + (SafetyTypes.IsSafeType(stMappingType) ? IOConstants.STD_SAFEBITTYPE : IOConstants.STD_BITTYPE);
                                        IParameter param = ps.AddParameter(lFreeId, entrySub.MappingChannel, AccessRight.ReadWrite, AccessRight.ReadWrite,
                                            chType, stType);
                                        if (string.Empty != entrySub.MappingVariable)
                                        {
                                            param.IoMapping.VariableMappings.AddMapping(entrySub.MappingVariable, true);
                                            if (param is IParameter3 && ps.StringTable != null)
                                                (param as IParameter3).SetDescription(ps.StringTable.CreateStringRef(string.Empty, string.Empty, entrySub.MappingUserComment));
                                        }
                                    }
                                }
                            }
                        }
                    }                    
                }
                else
                {
                    // does not happen under normal circumstances, nothing should be sent on error
                    throw new SafetyException( StringsSafety.ErrorHostParamSetNull );
                }
            }
            else
            {
                // does not happen unter normal circumstances, nothing should be sent on error
                throw new SafetyException(StringsSafety.ErrorNoConnectors);
            }
        }

        /// <summary>
        /// Linear scan from lStartId up to but excluding lEndId; with the default range 1 to 1000
        /// the candidates are 1 to 999, and -1 is returned when all are used.
        /// </summary>
        private long FindNextFreeIdInParamSet(IParameterSet parSet, long lStartId, long lEndId)
        {
			for ( long id = lStartId; id < lEndId; ++id )
			{
				if ( !parSet.Contains( id ) )
					return id;
			}
            return -1;
        }

        /// <summary>
        /// Ids are collected first and removed afterwards, so the set is not modified while it is
        /// being enumerated; parameters of other channel types stay.
        /// </summary>
        private void RemoveAllChannelsFromParamSet(IParameterSet parSet)
        {
            List<long> lstRem = new List<long>();

            foreach (IDataElement el in parSet)
            {
                if (el is IParameter)
                {
                    IParameter param = (IParameter)el;
                    if ((ChannelType.Input == param.ChannelType) || (ChannelType.Output == param.ChannelType))
                    {
                        lstRem.Add(param.Id);
                    }
                }
            }

            foreach (long id in lstRem)
            {
                parSet.RemoveParameter(id);
            }
        }

        private string UpdateIecArrayTransferString(string stArray)
        {
            IecTransferArrayBuilder builder = new IecTransferArrayBuilder(stArray);

            // Slots 0 to 3 receive module id, protocol type, input width and output width, and a
            // width that does not parse is written as 0. Module 5, protocol 2 and widths "64" and
            // "32" set the four slots to 5, 2, 64 and 32.
            builder.SetValue(0, (uint)_nLogicalDeviceId);
            builder.SetValue(1, (uint)_nProtocolType);
            uint n = 0;
            uint.TryParse(_stBitLenInput, out n);
            builder.SetValue(2, n);
            n = 0;
            uint.TryParse(_stBitLenOutput, out n);
            builder.SetValue(3, n);

            return builder.GetArray();
        }

        #endregion


        #region Overwriting Code

        [SuppressMessage("AP.Patterns", "AvoidPropertiesReturningArrays")]
        public override byte[] Code
        {
            get
            {
                return _code;
            }
            set
            {
                _code = value;
                BuildObjectFromCode();
            }
        }

        /// <summary>
        /// Serializes the object into _code in this order: meta info, meta string table, content
        /// string table, value table, declaration table, optional view-only string table, pre code,
        /// post code, then the closing CRC and length. Strings and values referenced by
        /// declarations and code lines are added to their tables first. GetCodeAndReset hands out
        /// the bytes and returns the overall CRC that CheckPresentationBaseConsistency compares.
        /// </summary>
        public override void GenerateCode()
        {
            SafetyCodeWriter codeWriter = new SafetyCodeWriter();
            codeWriter.SetFailSafe(_stFailSafeAttribute, _stFailSafeValue);

            //Section 1: meta string table
            SafetyStringTableWriter metaStringTable = new SafetyStringTableWriter(codeWriter, CodeFormatSectionTags.MetaStringTable);
            // Meta strings go into the table before the meta info section is written, although the
            // table section itself is written after it, matching the order in which
            // BuildObjectFromCode reads them.
            SafetyCodeWriterHelper.AddMetaStringsToTable(this.ObjectMetaInfo, metaStringTable);

            //Section 2: meta info section
            SafetyMetaInfoWriter metaInfo = new SafetyMetaInfoWriter(codeWriter, this.ObjectMetaInfo, metaStringTable);
            metaInfo.WriteSection();
            metaStringTable.WriteSection();

            //Section 3..n: content sections
            codeWriter.MarkStartOfObjectContent();

            //Section 3: content string table
            SafetyStringTableWriter codeStringTable = new SafetyStringTableWriter(codeWriter, CodeFormatSectionTags.ContentStringTable);
            // These helpers must add the names that the declaration and code writers later look up
            // with GetStringRef.
            this.AddProtocolAspectContentStrings(codeStringTable);
            this.AddChannelAspectContentStrings(codeWriter, codeStringTable);
            this.AddOverrideChannelStrings(codeStringTable);
            // BuildObjectFromCode reads this SDD reference back from index 0x8000 of the content
            // string table.
            codeStringTable.AddSddRef(this._stSddFileName);
            codeStringTable.WriteSection();

            //Section 4: view only string table
            SafetyViewOnlyStringTableWriter viewOnlyStringTable = new SafetyViewOnlyStringTableWriter(codeWriter);
            // User comments are stored at the index of their entry in _mappings, and
            // PassUserCommentsToMapping reads them back by the same index.
            this.AddUserCommentsToViewOnlyStringTableIfNecessary(viewOnlyStringTable);

            //Section 5: value table section
            SafetyValueTableWriter valueTable = new SafetyValueTableWriter(codeWriter);
            this.AddMappingsToValueTable(valueTable);
            // These values are later found through GetValueId with the same text and type, so
            // module id and widths must not change between here and the code writers.
            valueTable.AddValue(this._nLogicalDeviceId.ToString(), SafetyTypes.stSAFEDINT);
            valueTable.AddValue(this._stBitLenInput, SafetyTypes.stSAFEINT);
            valueTable.AddValue(this._stBitLenOutput, SafetyTypes.stSAFEINT);
            // The SDD CRC is stored under the key 0x00800000, which BuildObjectFromCode uses to
            // read it back.
            valueTable.AddReservedValue((int)_uSddCrc, 0x00800000);
            valueTable.WriteSection();

            //Section 6: declaration section
            SafetyDeclarationTableWriter declarationTable = new SafetyDeclarationTableWriter(codeWriter);
            this.AddProtocolAspectDeclarations(codeStringTable, valueTable, declarationTable);
            this.AddChannelAspectDeclarations(codeWriter, codeStringTable, valueTable, declarationTable);
            this.AddOverrideDeclarations(codeStringTable, valueTable, declarationTable);
            declarationTable.WriteSection();

            // Written only when it received content, that is when at least one entry has a user
            // comment; the reader treats the section as optional.
            if (viewOnlyStringTable.HasContent)
            {
                viewOnlyStringTable.WriteSection();
            }

            //Section 8: pre code section
            codeWriter.WriteStartOfCodeSection(0x23000000);
            // Pre code writes the protocol part before the channel part, while the post code below
            // writes the channel part first and the protocol part last.
            WriteProtocolAspectPreCode(codeWriter, valueTable, codeStringTable);
            WriteChannelAspectPreCode(codeWriter, codeStringTable, valueTable);
            codeWriter.WriteEndOfCodeSection();

            //Section 9: post code section
            codeWriter.WriteStartOfCodeSection(0x25000000);
            WriteChannelAspectPostCode(codeWriter, codeStringTable, valueTable);
            WriteProtocolAspectPostCode(codeWriter, valueTable, codeStringTable);

			//Section 9.1: Manually destroy CRC to enforce a CRC error because of content<->meta consistency check

            bool manipulationDone = false;
            // When a one-time data manipulation is pending, one of three alternative endings
            // replaces the normal one: the content CRC computed while manipulation is switched on,
            // the overall length written before the content CRC, or no content CRC at all. Each
            // variant changes the order of the closing steps or omits one, and manipulationDone
            // suppresses the normal ending.
            if (TestHelper.ShouldPerformOneTimeManipulation(_code != null))
            {
                bool memberCalledByReflection = false;
                bool performManipulation = (bool)TestHelper.DataManipulationManager.ManipulateIncomingObject(memberCalledByReflection, "GenerateCode_CorruptCode_MAP");

                if (performManipulation)
                {
                    codeWriter.WriteEndOfCodeSection();
                    TestHelper.DataManipulationManager.DoManipulationNow = true;
                    this.ObjectMetaInfo.ContentCRC = codeWriter.WriteContentCRC();
                    TestHelper.DataManipulationManager.DoManipulationNow = false;

                    codeWriter.WriteOverallLength();
                    TestHelper.DataManipulationManager.OneTimeManipulationDone();
                    manipulationDone = true;
                }
                else if ((bool)TestHelper.DataManipulationManager.ManipulateIncomingObject(memberCalledByReflection, "GenerateCode_SwitchEntries_MAP"))
                {
                    codeWriter.WriteOverallLength();
                    this.ObjectMetaInfo.ContentCRC = codeWriter.WriteContentCRC();
                    codeWriter.WriteEndOfCodeSection();
                    TestHelper.DataManipulationManager.OneTimeManipulationDone();
                    manipulationDone = true;
                }
                else if ((bool)TestHelper.DataManipulationManager.ManipulateIncomingObject(memberCalledByReflection, "GenerateCode_SkipEntry_MAP"))
                {
                    // cause a different (!!!) CRC by not closing the stream properly with a CRC4 check before closing
                    codeWriter.WriteEndOfCodeSection();
                    codeWriter.WriteOverallLength();
                    TestHelper.DataManipulationManager.OneTimeManipulationDone();
                    manipulationDone = true;
                }
            }

			// Normal ending: the code section is closed, the content CRC is computed and stored in
			// the meta info, then the overall length is written.
			if (!manipulationDone)
			{
				//Section 10: CRC4 section
				codeWriter.WriteEndOfCodeSection();
				this.ObjectMetaInfo.ContentCRC = codeWriter.WriteContentCRC();
				codeWriter.WriteOverallLength();
			}
			// The writer is reset after handing out the bytes, and the returned overall CRC
			// becomes the meta info's OverallCRC.
			this.ObjectMetaInfo.OverallCRC = codeWriter.GetCodeAndReset(out this._code);
        }

        /// <summary>
        /// Adds each string that the protocol declarations and code lines need: group name, stack
        /// name and type, each FB type and name pair, the stack member names, and for each
        /// configuration blob section a from/to pair on the stack and on the wildcard configuration
        /// names. The parameter member and configuration byte are added only when _bFailSafe is
        /// set, as in AddProtocolAspectDeclarations and both protocol code writers.
        /// </summary>
        private void AddProtocolAspectContentStrings(SafetyStringTableWriter sstw)
        {
            sstw.AddString(IOConstants.stIOGROUP);
            sstw.AddString(this._stStackName);
            sstw.AddString(this._stStackType);

            Debug.Assert(_fbTypes.Count == _fbNames.Count);
            for (int n = 0; n < _fbTypes.Count; ++n)
            {
                sstw.AddString(_fbTypes[n]);
                sstw.AddString(_fbNames[n]);
            }

            sstw.AddString(_stStackName + IOConstants.stSTACKN_GRP, true);
            if (_bFailSafe)
            {
                sstw.AddString(_stStackName + IOConstants.stSTACKN_PARAMS, true);
            }
            sstw.AddString(_stStackName + IOConstants.stSTACKN_MODULEID, true);
            sstw.AddString(_stStackName + IOConstants.stSTACKN_INSIZE, true);
            sstw.AddString(_stStackName + IOConstants.stSTACKN_OUTSIZE, true);
            sstw.AddString(_stStackName + IOConstants.stSTACKN_INOK, true);

            if (_bFailSafe)
            {
                sstw.AddString(IOConstants.stSTACKNAME_WILDCARD + IOConstants.stSTACKN_CONF + IOConstants.stCOLON_BYTE + "0", true);
            }

            int nUsedConfigBytes;
            // The SDD blob sections are read again here, in AddProtocolAspectDeclarations and in
            // both protocol code writers; the counter numbers only sections with IsConfig, so all
            // four places produce the same suffixes 0, 1, 2 and so on.
            List<BlobSection> lstSections = IOHelpers.ReadProtocolBlobDataFromSddFile(this._abFile, out nUsedConfigBytes);
            int nConfigCount = 0;
            for (int n = 0; n < lstSections.Count; ++n)
            {
                if (lstSections[n].IsConfig)
                {
                    sstw.AddString(_stStackName + IOConstants.stDOT_FROM + nConfigCount.ToString(), true);
                    sstw.AddString( _stStackName + IOConstants.stDOT_TO + nConfigCount.ToString(), true);  
                    sstw.AddString(IOConstants.stSTACKNAME_WILDCARD + IOConstants.stSTACKN_CONF + IOConstants.stCOLON_FROM + nConfigCount.ToString(), true);
                    sstw.AddString(IOConstants.stSTACKNAME_WILDCARD + IOConstants.stSTACKN_CONF + IOConstants.stCOLON_TO + nConfigCount.ToString(), true);
                    ++nConfigCount;
                }
            }
        }

        /// <summary>
        /// For each mapped entry adds the variable name, the mapping FB identifier and its offset
        /// and value member names; boolean entries use the value member with the sub bit offset
        /// appended, so bit 3 gives the value member name followed by "3".
        /// </summary>
        private void AddChannelAspectContentStrings(SafetyCodeWriter scw, SafetyStringTableWriter sstw)
        {
			sstw.AddString(IOConstants.stEND_INPUT);
            for (int n = 0; n < _mappings.Count; ++n )
            {
                if (string.Empty != _mappings[n].MappingVariable)
                {
                    sstw.AddString(_mappings[n].MappingVariable, true);
                    // The pritatro attribute is parsed with bool.Parse. ParseSddFile replaces an
                    // empty value with the false constant so the parse does not fail.
                    string stIdent = BuildMappingIdent(scw, bool.Parse(_stPritatro), _mappings[n], true);
					sstw.AddMappingFBString(stIdent);
					sstw.AddString(stIdent + "." + IOConstants.stOFFSET, true);
                    if (SafetyTypes.stBOOL == _mappings[n].MappingType || SafetyTypes.stSAFEBOOL == _mappings[n].MappingType)
                    {
                        sstw.AddString(stIdent + "." + IOConstants.stVAL + _mappings[n].BitOffsetSub.ToString(), true);
                    }
                    else
                    {
                        sstw.AddString(stIdent + "." + IOConstants.stVAL, true);
                    }
                }
            }
        }

        /// <summary>
        /// Adds the base entry id as text for each overridden channel, because override
        /// declarations use that text as their name.
        /// </summary>
        private void AddOverrideChannelStrings(SafetyStringTableWriter sstw)
        {
            foreach (Dictionary<int, MappingChannel> dict in _allChannels)
            {
                foreach (KeyValuePair<int, MappingChannel> kvp in dict)
                {
                    if (kvp.Value.HasOverrideChannel)
                    {
                        sstw.AddString(kvp.Value.GetBaseEntry().Id.ToString());
                    }
                }
            }
        }

        private void AddUserCommentsToViewOnlyStringTableIfNecessary(SafetyViewOnlyStringTableWriter viewOnly)
        {
            for (int n = 0; n < _mappings.Count; ++n)
            {
                if (_mappings[n].MappingUserComment != string.Empty)
                {
                    viewOnly.ForceString(_mappings[n].MappingUserComment, n);
                }
            }
        }

        /// <summary>
        /// Declares a VAR_SUB name without type and without value; passing -1 makes
        /// AddMappingDeclarationEntry look up the empty type string.
        /// </summary>
        private void AddMappingSubDeclarationNoValue(SafetyStringTableWriter sstw, SafetyDeclarationTableWriter sdtw, string stName)
        {
            this.AddMappingDeclarationEntry(sstw, sdtw, new SafetyScope2(ScopeBase2.VAR_SUB, ScopeExt2.NORMAL), stName, string.Empty, -1, string.Empty);
        }

        /// <summary>
        /// Add a declaration to the Declaration table.
        /// </summary>
        /// <param name="sstw">decl will have name, type, comment as well as the table </param>
        /// <param name="sdtw">decl will have name, type, comment as well as the table </param>
        /// <param name="scope">scope of the declaration</param>
        /// <param name="stName">name of the variable</param>
        /// <param name="stType">type of the variable</param>
        /// <param name="nVal">
        /// value to use if not -1, 
        /// value index in the value table, so the compile will not check if this value fits into the datatype.
        /// (else type id index into the same table)
        /// </param>
        /// <param name="stCmt">Comment</param>
        private void AddMappingDeclarationEntry(SafetyStringTableWriter sstw, SafetyDeclarationTableWriter sdtw,
            SafetyScope2 scope, string stName, string stType, int nVal, string stCmt)
        {
            Declaration2 decl = new Declaration2();
            decl.Scope = scope;
            decl.NameStringRef = sstw.GetStringRef(stName);
            // One field holds either a value-table id or a string ref of the type name;
            // HasValueRef tells readers which, and ReadFromDeclarationEntry follows that flag.
            decl.HasValueRef = !(-1 == nVal);
            decl.TypeOrInitRef = decl.HasValueRef ? nVal : sstw.GetStringRef(stType);
            decl.CommentStringRef = sstw.GetStringRef(stCmt);
            sdtw.AddDeclaration(decl);
        }

        /// <summary>
        /// Encodes a type override as a view-only VAR_GLOBAL declaration named by the entry id and
        /// typed with the channel's type; FindOverrideDeclarationEntry recognizes exactly this
        /// scope and flag when reading. An override on entry 7 becomes a declaration named "7".
        /// </summary>
        private void AddOverrideDeclarationEntry(SafetyStringTableWriter sstw, SafetyDeclarationTableWriter sdtw, string stType, int nVal)
        {
            Declaration2 decl = new Declaration2();
            decl.Scope = new SafetyScope2(ScopeBase2.VAR_GLOBAL);
            decl.IsViewOnly = true;
            decl.NameStringRef = sstw.GetStringRef(nVal.ToString());
            decl.HasValueRef = false;
            decl.TypeOrInitRef = sstw.GetStringRef(stType);
            decl.CommentStringRef = sstw.GetStringRef(string.Empty);
            sdtw.AddDeclaration(decl);
        }

        /// <summary>
        /// Add all mappings to the value table
        /// </summary>
        /// <param name="svtw"></param>
        private void AddMappingsToValueTable(SafetyValueTableWriter svtw)
        {
            // Adds each entry's base bit offset, tagged as input or output offset, and for each
            // mapped entry the default value of its type; the declaration and code writers later
            // find these with GetValueId.
            for (int n = 0; n < _mappings.Count; ++n)
            {
                if (_mappings[n].IsInput)
                    svtw.AddValue(_mappings[n].BitOffsetBase, ConstantUsage.InputOffset);
                else
                    svtw.AddValue(_mappings[n].BitOffsetBase, ConstantUsage.OutputOffset);

                if (string.Empty != _mappings[n].MappingVariable)
                {
                    svtw.AddValue(SafetyTypes.GetDefaultValue(_mappings[n].MappingType), _mappings[n].MappingType);
                }
            }
        }

        /// <summary>
        /// Declares the stack and each other FB instance as IO API globals, module id and both
        /// widths as sub-variables initialized from the value table, the configuration from/to
        /// members, the InOk member, and system-only externals for the configuration byte and the
        /// configuration ranges. The parameter member and the configuration byte appear only on
        /// fail-safe devices.
        /// </summary>
        private void AddProtocolAspectDeclarations(SafetyStringTableWriter sstw, SafetyValueTableWriter svtw, SafetyDeclarationTableWriter sdtw)
        {
            AddMappingDeclarationEntry(sstw, sdtw, new SafetyScope2(ScopeBase2.VAR_GLOBAL, ScopeExt2.IOAPI), _stStackName, _stStackType, -1, string.Empty);

            Debug.Assert(_fbTypes.Count == _fbNames.Count);
            for (int n = 0; n < _fbTypes.Count; ++n)
            {
                AddMappingDeclarationEntry(sstw, sdtw, new SafetyScope2(ScopeBase2.VAR_GLOBAL, ScopeExt2.IOAPI), _fbNames[n], _fbTypes[n], -1, string.Empty);
            }

            if (_bFailSafe)
            {
                AddMappingSubDeclarationNoValue(sstw, sdtw, _stStackName + IOConstants.stSTACKN_PARAMS);
            }

            int id;
            id = svtw.GetValueId(_nLogicalDeviceId.ToString(), SafetyTypes.stSAFEDINT);
            AddMappingDeclarationEntry(sstw, sdtw, new SafetyScope2(ScopeBase2.VAR_SUB, ScopeExt2.NORMAL), _stStackName + IOConstants.stSTACKN_MODULEID, SafetyTypes.stSAFEDINT, id, string.Empty);

            int nUsedConfigBytes;
            List<BlobSection> lstSections = IOHelpers.ReadProtocolBlobDataFromSddFile(this._abFile, out nUsedConfigBytes);
            int nConfigCount = 0;
            for (int n = 0; n < lstSections.Count; ++n)
            {
                if (lstSections[n].IsConfig)
                {
                    AddMappingSubDeclarationNoValue(sstw, sdtw, _stStackName + IOConstants.stDOT_FROM + nConfigCount.ToString());
                    AddMappingSubDeclarationNoValue(sstw, sdtw, _stStackName + IOConstants.stDOT_TO + nConfigCount.ToString());
                    ++nConfigCount;
                }
            }

            id = svtw.GetValueId(_stBitLenInput, SafetyTypes.stSAFEINT);
            AddMappingDeclarationEntry(sstw, sdtw, new SafetyScope2(ScopeBase2.VAR_SUB), _stStackName + IOConstants.stSTACKN_INSIZE, SafetyTypes.stSAFEINT, id, string.Empty);
            id = svtw.GetValueId(_stBitLenOutput, SafetyTypes.stSAFEINT);
            AddMappingDeclarationEntry(sstw, sdtw, new SafetyScope2(ScopeBase2.VAR_SUB), _stStackName + IOConstants.stSTACKN_OUTSIZE, SafetyTypes.stSAFEINT, id, string.Empty);

            AddMappingSubDeclarationNoValue(sstw, sdtw, _stStackName + IOConstants.stSTACKN_INOK);
            if (_bFailSafe)
            {
                // declare an internal config param for the host, accessible only for the system
                string stConfigByteVar = IOConstants.stSTACKNAME_WILDCARD + IOConstants.stSTACKN_CONF + IOConstants.stCOLON_BYTE + "0";
                AddMappingDeclarationEntry(sstw, sdtw, new SafetyScope2(ScopeBase2.VAR_EXTERNAL, ScopeExt2.SYSONLY), stConfigByteVar, SafetyTypes.stSAFEBYTE, -1, string.Empty);
            }

            // declare internal ByteOffset/BitOffset param for the host, accessible only for the system
            int nConfigCounter = 0;
            for (int n = 0; n < lstSections.Count; ++n)
            {
                if (lstSections[n].IsConfig)
                {
                    string stNameFrom = IOConstants.stSTACKNAME_WILDCARD + IOConstants.stSTACKN_CONF + IOConstants.stCOLON_FROM + nConfigCounter.ToString();
                    AddMappingDeclarationEntry(sstw, sdtw, new SafetyScope2(ScopeBase2.VAR_EXTERNAL, ScopeExt2.SYSONLY), stNameFrom, SafetyTypes.stSAFEINT, -1, string.Empty);

                    string stNameTo = IOConstants.stSTACKNAME_WILDCARD + IOConstants.stSTACKN_CONF + IOConstants.stCOLON_TO + nConfigCounter.ToString();
                    AddMappingDeclarationEntry(sstw, sdtw, new SafetyScope2(ScopeBase2.VAR_EXTERNAL, ScopeExt2.SYSONLY), stNameTo, SafetyTypes.stSAFEINT, -1, string.Empty);
                    ++nConfigCounter;
                }
            }
        }

        /// <summary>
        /// Emits declarations in three passes: one static instance per distinct mapping FB
        /// identifier, then offset and value members per channel, then one global per mapped
        /// variable typed with its mapping type and initialized from the value table. takennames
        /// keeps each name declared once even when several entries share an identifier.
        /// _typesOfMappingFBs is rebuilt here, so it is only current after code generation.
        /// </summary>
        private void AddChannelAspectDeclarations(SafetyCodeWriter scw, SafetyStringTableWriter sstw, SafetyValueTableWriter svtw, SafetyDeclarationTableWriter sdtw)
        {
            List<string> takennames = new List<string>();

            // Add declarations for every instance, if not yet existant
            int id;
            for (int n = 0; n < _mappings.Count;++n )
            {
                if (string.Empty != _mappings[n].MappingVariable)
                {
                    string stIdent = BuildMappingIdent(scw, bool.Parse(_stPritatro), _mappings[n], true);
                    if (!takennames.Contains(stIdent))
                    {
                        // if it is a mapped instance, it maps directly to the variable, thats why type and name is never visible, could be anything
                        AddMappingDeclarationEntry(sstw, sdtw, new SafetyScope2(ScopeBase2.VAR_STATIC), stIdent, stIdent, -1, string.Empty);
                        takennames.Add(stIdent);
                    }
                }
            }

            // The stack type comes first, then the instance types, then identifiers in the order
            // they are used.
            _typesOfMappingFBs.Clear();
            AddToTypesOfMappingFBs(this._stStackType);
            foreach (string s in this._fbTypes)
                AddToTypesOfMappingFBs(s);

            foreach (Dictionary<int, MappingChannel> dict in _allChannels)
            {
                foreach (KeyValuePair<int, MappingChannel> kvp in dict)
                {
                    SafetyLogicalIOMappingEntry entry = kvp.Value.GetBaseEntry();
                    string stIdent = BuildMappingIdent(scw, bool.Parse(_stPritatro), entry, string.Empty != entry.MappingVariable);

                    if (string.Empty != entry.MappingVariable)
                    {
                        string stUnknown = stIdent + "." + IOConstants.stOFFSET;
                        if (!takennames.Contains(stUnknown))
                        {
                            // if it is a mapped instance, it maps directly to the variable, thats why type and name is never anyway, could be anything
                            AddMappingSubDeclarationNoValue(sstw, sdtw, stUnknown);
                            takennames.Add(stUnknown);
                        }
                        string stCompilerGenerated = stIdent + "." + IOConstants.stVAL;
                        if (!takennames.Contains(stCompilerGenerated))
                        {
                            // if it is a mapped instance, it maps directly to the variable, thats why type and name is never anyway, could be anything
                            AddMappingSubDeclarationNoValue(sstw, sdtw, stCompilerGenerated);
                            takennames.Add(stCompilerGenerated);
                        }
                        AddToTypesOfMappingFBs(stIdent);
                    }

                    // A channel with mapped bits gets one identifier built from its first sub
                    // entry with bIsMapped false, so a bitfield type turns into BOOL there; each
                    // mapped bit adds a value member with its bit offset appended.
                    if (kvp.Value.HasMappedSubEntries)
                    {
                        // if at least one of the sub entries is mapped, create an fb guard fb for the whole byte, by adding the instance itself
                        string stInstanceBaseName = BuildMappingIdent(scw, bool.Parse(_stPritatro), kvp.Value.GetSubEntries()[0], false);
                        string stUnknown = stInstanceBaseName + "." + IOConstants.stOFFSET;
                        if (!takennames.Contains(stUnknown))
                        {
                            // if it is a mapped instance, it maps directly to the variable, thats why type and name is never anyway, could be anything
                            AddMappingSubDeclarationNoValue(sstw, sdtw, stUnknown);
                            takennames.Add(stUnknown);
                        }

                        // Add declarations (once each) for the mapped bits for an fb guard
                        foreach (SafetyLogicalIOMappingEntry sub in kvp.Value.GetSubEntries())
                        {
                            if (string.Empty != sub.MappingVariable)
                            {
                                string stBitVar = stInstanceBaseName + "." + IOConstants.stVAL + sub.BitOffsetSub.ToString();
                                if (!takennames.Contains(stBitVar))
                                {
                                    // if it is a mapped instance, it maps directly to the variable, thats why type and name is never anyway, could be anything
                                    AddMappingSubDeclarationNoValue(sstw, sdtw, stBitVar);
                                    takennames.Add(stBitVar);
                                }
                                AddToTypesOfMappingFBs(stInstanceBaseName);
                            }
                        }
                    }
                }
            }

            // Add declaration for the variable that is mapped, if mapped.
            for (int n = 0; n < _mappings.Count; ++n)
            {
                // Input variables are declared as VAR_GLOBAL with IOIN and outputs as
                // VAR_GLOBAL_outcmp with IOOUT; PassVarTypesToChannels reads exactly these scopes
                // to restore the safe flags.
                if (string.Empty != _mappings[n].MappingVariable)
                {
                    id = svtw.GetValueId(SafetyTypes.GetDefaultValue(_mappings[n].MappingType), _mappings[n].MappingType);
                    if (_mappings[n].IsInput)
                    {
                        // mapped vars for inputs are VAR_GLOBAL IOIN 
                        AddMappingDeclarationEntry(sstw, sdtw, new SafetyScope2(ScopeBase2.VAR_GLOBAL, ScopeExt2.IOIN),
                            _mappings[n].MappingVariable, _mappings[n].MappingType,
                            id, string.Empty);
                    }
                    else
                    {
                        // mapped vars for outputs are VAR_GLOBAL_outcmp IOOUT
                        AddMappingDeclarationEntry(sstw, sdtw, new SafetyScope2(ScopeBase2.VAR_GLOBAL_outcmp, ScopeExt2.IOOUT),
                            _mappings[n].MappingVariable, _mappings[n].MappingType,
                            id, string.Empty);
                    }
                }
            }
        }

        /// <summary>
        /// One declaration per channel with an override, named by the base entry id cast to int.
        /// </summary>
        private void AddOverrideDeclarations(SafetyStringTableWriter sstw, SafetyValueTableWriter svtw, SafetyDeclarationTableWriter sdtw)
        {
            foreach (Dictionary<int, MappingChannel> dict in _allChannels)
            {
                foreach (KeyValuePair<int, MappingChannel> kvp in dict)
                {
                    if (kvp.Value.HasOverrideChannel)
                    {
                        SafetyLogicalIOMappingEntry entry = kvp.Value.GetBaseEntry();
                        AddOverrideDeclarationEntry(sstw, sdtw, kvp.Value.Type, (int)entry.Id);
                    }
                }
            }
        }

        /// <summary>
        /// Write the base mapping codes into the codewriter
        /// </summary>
        /// <param name="scw"></param>
        /// <param name="svtw"></param>
        /// <param name="sstw"></param>
        private void WriteProtocolAspectPreCode(SafetyCodeWriter scw, SafetyValueTableWriter svtw, SafetyStringTableWriter sstw)
        {
            // Writes a fixed block framed by the 0x01000000, 0x44000000 and 0x45000000 lines. Each
            // 0x08000000 line refers to a value id and is followed by a 0x13000000 line with the
            // string ref of a stack member name, the configuration ranges are written as
            // 0x11000000 and 0x13000000 pairs, and the block ends with stack name and stack type.
            // WriteProtocolAspectPostCode writes the same block, so both must change together.
            scw.WriteCodeLine(0x01000000, 0);
            scw.WriteCodeLine(0x44000000, 0);
            if (_bFailSafe)
            {
                scw.WriteCodeLine(0x10000000, sstw.GetStringRef(IOConstants.stSTACKNAME_WILDCARD + IOConstants.stSTACKN_CONF + IOConstants.stCOLON_BYTE + "0"));
                scw.WriteCodeLine(0x13000000, sstw.GetStringRef(_stStackName + IOConstants.stSTACKN_PARAMS));
            }
            scw.WriteCodeLine(0x08000000, svtw.GetValueId(_nLogicalDeviceId.ToString(), SafetyTypes.stSAFEDINT));
            scw.WriteCodeLine(0x13000000, sstw.GetStringRef(_stStackName + IOConstants.stSTACKN_MODULEID));
            scw.WriteCodeLine(0x08000000, svtw.GetValueId(this._stBitLenInput, SafetyTypes.stSAFEINT));
            scw.WriteCodeLine(0x13000000, sstw.GetStringRef(_stStackName + IOConstants.stSTACKN_INSIZE));
            scw.WriteCodeLine(0x08000000, svtw.GetValueId(this._stBitLenOutput, SafetyTypes.stSAFEINT));
            scw.WriteCodeLine(0x13000000, sstw.GetStringRef(_stStackName + IOConstants.stSTACKN_OUTSIZE));

            int nUsedConfigBytes;
            List<BlobSection> lstSections = IOHelpers.ReadProtocolBlobDataFromSddFile(this._abFile, out nUsedConfigBytes);
            int nConfigCount = 0;
            for (int n = 0; n < lstSections.Count; ++n)
            {
                if (lstSections[n].IsConfig)
                {
                    scw.WriteCodeLine(0x11000000, sstw.GetStringRef(IOConstants.stSTACKNAME_WILDCARD + IOConstants.stSTACKN_CONF + IOConstants.stCOLON_FROM + nConfigCount.ToString()));
                    scw.WriteCodeLine(0x13000000, sstw.GetStringRef(_stStackName + IOConstants.stDOT_FROM + nConfigCount.ToString()));
                    scw.WriteCodeLine(0x11000000, sstw.GetStringRef(IOConstants.stSTACKNAME_WILDCARD + IOConstants.stSTACKN_CONF + IOConstants.stCOLON_TO + nConfigCount.ToString()));
                    scw.WriteCodeLine(0x13000000, sstw.GetStringRef(_stStackName + IOConstants.stDOT_TO + nConfigCount.ToString()));
                    ++nConfigCount;
                }
            }

            scw.WriteCodeLine(0x10000000, sstw.GetStringRef(_stStackName));
            scw.WriteCodeLine(0x18000000, sstw.GetStringRef(_stStackType));
            scw.WriteCodeLine(0x45000000, 0);
        }

        /// <summary>
        /// Writes input mappings only, between two lines referring to the stEND_INPUT string. A
        /// mapped base entry produces one analog mapping call from offset, identifier and variable;
        /// mapped sub entries produce one digital call whose two arrays list value member and
        /// variable refs of the mapped bits in sub entry order. One channel can produce both, and
        /// ReadPreCode relies on this layout to restore the mappings.
        /// </summary>
        private void WriteChannelAspectPreCode(SafetyCodeWriter scw, SafetyStringTableWriter sstw, SafetyValueTableWriter svtw)
        {
            // typical FB Guard for checking InOk
            scw.WriteCodeLine(0x01000000, 0);
            scw.WriteCodeLine(0x11000000, sstw.GetStringRef(_stStackName + IOConstants.stSTACKN_INOK));
            scw.WriteCodeLine(0x20000000, 0);

            // Create mappings for Inputs
            scw.WriteCodeLine(0x04000000, sstw.GetStringRef(IOConstants.stEND_INPUT));
            foreach (KeyValuePair<int, MappingChannel> kvp in _dictInputChannels)
            {
                SafetyLogicalIOMappingEntry entry = kvp.Value.GetBaseEntry();
                string stInstanceBaseName = BuildMappingIdent(scw, bool.Parse(_stPritatro), entry, string.Empty != entry.MappingVariable);
                // The offset id must match a value added by AddMappingsToValueTable with the same
                // offset and input usage.
                int nOffsetId = svtw.GetValueId(entry.BitOffsetBase, ConstantUsage.InputOffset);

                if (string.Empty != entry.MappingVariable)
                {
                    // this is a mapped entry, call the write with single channel mapping
                    scw.WriteAnalogInputMapping(nOffsetId, 
                        sstw.GetStringRef(stInstanceBaseName + "." + IOConstants.stOFFSET), 
                        sstw.GetStringRef(stInstanceBaseName), 
                        sstw.GetStringRef(stInstanceBaseName + "." + IOConstants.stVAL), 
                        sstw.GetStringRef(entry.MappingVariable));
                }

                // mapping an entry of type Byte/Word/Dword with multiple Bool channels underneath?
                if (kvp.Value.HasMappedSubEntries)
                {
                    string stInstanceBaseName2 = BuildMappingIdent(scw, bool.Parse(_stPritatro), kvp.Value.GetSubEntries()[0], false);
                
                    // create arrays of vars/vals for all bits of this byte(word/dword)
                    List<int> lstValRefs = new List<int>();
                    List<int> lstVarRefs = new List<int>();
                    foreach (SafetyLogicalIOMappingEntry sub in kvp.Value.GetSubEntries())
                    {
                        if (string.Empty != sub.MappingVariable)
                        {
                            lstValRefs.Add(sstw.GetStringRef(stInstanceBaseName2 + "." + IOConstants.stVAL + sub.BitOffsetSub.ToString()));
                            lstVarRefs.Add(sstw.GetStringRef(sub.MappingVariable));
                        }
                    }

                    // call the alternative WriteMapping function with arrays of vars/vals 
                    scw.WriteDigitalInputMapping(nOffsetId, 
                        sstw.GetStringRef(stInstanceBaseName2 + "." + IOConstants.stOFFSET), 
                        sstw.GetStringRef(stInstanceBaseName2), 
                        lstValRefs.ToArray(), 
                        lstVarRefs.ToArray());
                }
            }
            scw.WriteCodeLine(0x02000000, sstw.GetStringRef(IOConstants.stEND_INPUT));
        }

        private void WriteProtocolAspectPostCode(SafetyCodeWriter scw, SafetyValueTableWriter svtw, SafetyStringTableWriter sstw)
        {
			// When the data manipulation manager returns the text
			// "Skip_WriteProtocolAspectPostCode_Performed" the block is left out; otherwise it is
			// identical to the pre code protocol block.
			if (TestHelper.DataManipulationManager != null)
			{
				object memberValue = TestHelper.DataManipulationManager.ManipulateIncomingObject(StackName, "Skip_WriteProtocolAspectPostCode");

				if (memberValue.GetType().IsAssignableFrom(typeof(string)) && ((string)memberValue).Equals("Skip_WriteProtocolAspectPostCode_Performed"))
				{
					return;
				}
			}

            scw.WriteCodeLine(0x01000000, 0);
            scw.WriteCodeLine(0x44000000, 0);
            if (_bFailSafe) 
            {
                scw.WriteCodeLine(0x10000000, sstw.GetStringRef(IOConstants.stSTACKNAME_WILDCARD + IOConstants.stSTACKN_CONF + IOConstants.stCOLON_BYTE + "0"));
                scw.WriteCodeLine(0x13000000, sstw.GetStringRef(_stStackName + IOConstants.stSTACKN_PARAMS));
            }
            scw.WriteCodeLine(0x08000000, svtw.GetValueId(this._nLogicalDeviceId.ToString(), SafetyTypes.stSAFEDINT));
            scw.WriteCodeLine(0x13000000, sstw.GetStringRef(_stStackName + IOConstants.stSTACKN_MODULEID));
            scw.WriteCodeLine(0x08000000, svtw.GetValueId(this._stBitLenInput, SafetyTypes.stSAFEINT));
            scw.WriteCodeLine(0x13000000, sstw.GetStringRef(_stStackName + IOConstants.stSTACKN_INSIZE));
            scw.WriteCodeLine(0x08000000, svtw.GetValueId(this._stBitLenOutput, SafetyTypes.stSAFEINT));
            scw.WriteCodeLine(0x13000000, sstw.GetStringRef(_stStackName + IOConstants.stSTACKN_OUTSIZE));

            int nUsedConfigBytes;

            List<BlobSection> lstSections = IOHelpers.ReadProtocolBlobDataFromSddFile(this._abFile, out nUsedConfigBytes);

            int nConfigCount = 0;
            for (int n = 0; n < lstSections.Count; ++n)
            {
                if (lstSections[n].IsConfig)
                {
                    scw.WriteCodeLine(0x11000000, sstw.GetStringRef(IOConstants.stSTACKNAME_WILDCARD + IOConstants.stSTACKN_CONF + IOConstants.stCOLON_FROM + nConfigCount.ToString()));
                    scw.WriteCodeLine(0x13000000, sstw.GetStringRef(_stStackName + IOConstants.stDOT_FROM + nConfigCount.ToString()));
                    scw.WriteCodeLine(0x11000000, sstw.GetStringRef(IOConstants.stSTACKNAME_WILDCARD + IOConstants.stSTACKN_CONF + IOConstants.stCOLON_TO + nConfigCount.ToString()));
                    scw.WriteCodeLine(0x13000000, sstw.GetStringRef(_stStackName + IOConstants.stDOT_TO + nConfigCount.ToString()));
                    ++nConfigCount;
                }
            }

            scw.WriteCodeLine(0x10000000, sstw.GetStringRef(_stStackName));
            scw.WriteCodeLine(0x18000000, sstw.GetStringRef(_stStackType));
            scw.WriteCodeLine(0x45000000, 0);
        }

        /// <summary>
        /// Output counterpart of WriteChannelAspectPreCode, without the end-of-input markers; the
        /// same kind of manipulation check can leave it out.
        /// </summary>
        private void WriteChannelAspectPostCode(SafetyCodeWriter scw, SafetyStringTableWriter sstw, SafetyValueTableWriter svtw)
        {
			if (TestHelper.DataManipulationManager != null)
			{
				object memberValue = TestHelper.DataManipulationManager.ManipulateIncomingObject(StackName, "Skip_WriteChannelAspectPostCode");

				if (memberValue.GetType().IsAssignableFrom(typeof(string)) && ((string)memberValue).Equals("Skip_WriteChannelAspectPostCode_Performed"))
				{
					return;
				}
			}

            scw.WriteCodeLine(0x01000000, 0);

            // create analog mappings for output
            foreach (KeyValuePair<int, MappingChannel> kvp in _dictOutputChannels)
            {
                SafetyLogicalIOMappingEntry entry = kvp.Value.GetBaseEntry();
                string stInstanceBaseName = BuildMappingIdent(scw, bool.Parse(_stPritatro), entry, string.Empty != entry.MappingVariable);
                int nOffsetId = svtw.GetValueId(entry.BitOffsetBase, ConstantUsage.OutputOffset);

                if (string.Empty != entry.MappingVariable)
                {
                    // this is a mapped entry, call the write with single channel mapping
                    scw.WriteAnalogOutputMapping(nOffsetId,
                        sstw.GetStringRef(stInstanceBaseName + "." + IOConstants.stOFFSET),
                        sstw.GetStringRef(stInstanceBaseName),
                        sstw.GetStringRef(stInstanceBaseName + "." + IOConstants.stVAL),
                        sstw.GetStringRef(entry.MappingVariable));
                }

                // mapping an entry of type Byte/Word/Dword with multiple Bool channels underneath?
                if (kvp.Value.HasMappedSubEntries)
                {
                    string stInstanceBaseName2 = BuildMappingIdent(scw, bool.Parse(_stPritatro), kvp.Value.GetSubEntries()[0], false);
                    // create arrays of vars/vals for all bits of this byte(word/dword)
                    List<int> lstValRefs = new List<int>();
                    List<int> lstVarRefs = new List<int>();
                    foreach (SafetyLogicalIOMappingEntry sub in kvp.Value.GetSubEntries())
                    {
                        if (string.Empty != sub.MappingVariable)
                        {
                            lstValRefs.Add(sstw.GetStringRef(stInstanceBaseName2 + "." + IOConstants.stVAL + sub.BitOffsetSub.ToString()));
                            lstVarRefs.Add(sstw.GetStringRef(sub.MappingVariable));
                        }
                    }
                    // call the alternative WriteMapping function with arrays of vars/vals 
                    scw.WriteDigitalOutputMapping(nOffsetId,
                        sstw.GetStringRef(stInstanceBaseName2 + "." + IOConstants.stOFFSET),
                        sstw.GetStringRef(stInstanceBaseName2),
                        lstValRefs.ToArray(),
                        lstVarRefs.ToArray());
                }
            }
        }
        #endregion


        #region Building the object from code

        /// <summary>
        /// Empties the entries, both dictionaries and the list holding them; ParseSddFile calls it
        /// before adding the dictionaries again, so the list does not hold them twice.
        /// </summary>
        public void ClearObject()
        {
            _mappings.Clear();
            _dictInputChannels.Clear();
            _dictOutputChannels.Clear();
            _allChannels.Clear();
        }

        /// <summary>
        /// Reads _code in the order GenerateCode wrote it and applies it to channels that already
        /// exist from the SDD file: meta info, meta strings, content strings, value table, optional
        /// declaration and view-only tables, then overrides, pre code, post code, declared types
        /// and user comments. The SDD reference and CRC are taken from the code and replace the
        /// field values. An ApplicationException from the readers becomes a SafetyException naming
        /// the object.
        /// </summary>
        public override void BuildObjectFromCode()
        {
            try
            {
                SafetyCodeReader codeReader = new SafetyCodeReader(_code);

				if (TestHelper.DataManipulationManager != null)
				{
					bool bObsolete = false;
					// A pending manipulation replaces the code with a corrupted copy before any
					// section is read.
					if ((bool)TestHelper.DataManipulationManager.ManipulateIncomingObject(bObsolete, "BuildObjectFromCode_CorruptCode_MAP"))
					{
						Byte[] corrupted = TestHelper.GetCorruptedByteArray(_code);
						codeReader = new SafetyCodeReader(corrupted);
					}
				}


                SafetyMetaInfoReader metaInfo = new SafetyMetaInfoReader(codeReader);
                metaInfo.ReadSection();

                SafetyStringTableReader metaStrings = new SafetyStringTableReader(codeReader, CodeFormatSectionTags.MetaStringTable);
                metaStrings.ReadSection();
                _objectMetaInfo = metaInfo.GetMetaInfoObject(metaStrings);

                SafetyStringTableReader contentStrings = null;
                SafetyValueTableReader valueTable = null;

                // Code version compatibility
                bool bReadInBothOldStrAndValTables = false;
                if (TestHelper.DataManipulationManager != null)
                {
                    bool bObsolete = false;
                    // The two manipulation variants read value table and string table in the other
                    // order, or skip reading the string table section, so the sections no longer
                    // line up; the normal path below reads strings first, as GenerateCode writes
                    // them.
                    if ((bool)TestHelper.DataManipulationManager.ManipulateIncomingObject(bObsolete, "BuildObjectFromCode_SwitchEntries_MAP"))
                    {
                        // read Sections 3 and 4 in the old order (first valuetable then stringtable)
                        valueTable = new SafetyValueTableReader(codeReader);
                        valueTable.ReadSection();
                        contentStrings = new SafetyStringTableReader(codeReader, CodeFormatSectionTags.ContentStringTable);
                        contentStrings.ReadSection();
                        _stSddFileName = contentStrings.GetString(0x8000);
                        bReadInBothOldStrAndValTables = true;
                    }
                    else if ((bool)TestHelper.DataManipulationManager.ManipulateIncomingObject(bObsolete, "BuildObjectFromCode_SkipEntry_MAP"))
                    {
                        // skip reading the string table section
                        contentStrings = new SafetyStringTableReader(codeReader, CodeFormatSectionTags.ContentStringTable);
                        _stSddFileName = contentStrings.GetString(0x8000);
                        valueTable = new SafetyValueTableReader(codeReader);
                        valueTable.ReadSection();
                        bReadInBothOldStrAndValTables = true;
                    }
                }

                if (!bReadInBothOldStrAndValTables)
                {
                    // read Sections 3 and 4 in the new order (first stringtable then valuetable)
                    contentStrings = new SafetyStringTableReader(codeReader, CodeFormatSectionTags.ContentStringTable);
                    contentStrings.ReadSection();
                    _stSddFileName = contentStrings.GetString(0x8000);
                    valueTable = new SafetyValueTableReader(codeReader);
                    valueTable.ReadSection();
                }
                _uSddCrc = (uint)valueTable.GetValueBinary(0x00800000);

                SafetyDeclarationTableReader declTable = new SafetyDeclarationTableReader(codeReader);
                // Declaration and view-only sections are optional when reading, so code without
                // them still loads.
                declTable.MandatorySection = false;
                declTable.ReadSection();

                SafetyViewOnlyStringTableReader viewOnly = new SafetyViewOnlyStringTableReader(codeReader);
                viewOnly.MandatorySection = false;
                viewOnly.ReadSection();

                // Overrides are applied before the code sections are parsed; OverrideType rebuilds
                // _mappings, which then receives the variables from the code and the types and
                // comments from the later steps.
                this.FindOverrideChannels(declTable, contentStrings);

                this.ReadPreCode(codeReader, contentStrings, valueTable);
                this.ReadPostCode(codeReader, contentStrings, valueTable);
                this.PassVarTypesToChannels(declTable, valueTable, contentStrings);
                this.PassUserCommentsToMapping(viewOnly);

                this.ObjectMetaInfo.OverallCRC = (uint)codeReader.ReadOverallCrc();
            }
            catch (ApplicationException)
            {
                throw new SafetyException(string.Format(StringsSafety.ErrorDeserialization0, ObjectName));
            }
        }

        /// <summary>
        /// Relies on _mappings having the same order as when the code was generated; entries
        /// without an index keep their current comment.
        /// </summary>
        private void PassUserCommentsToMapping(SafetyViewOnlyStringTableReader viewOnly)
        {
            for (int n = 0; n < _mappings.Count; ++n)
            {
                if (viewOnly.HasIndex(n))
                {
                    _mappings[n].MappingUserComment = viewOnly.GetStringAt(n);
                }
            }
        }

        /// <summary>
        /// Restores the safe flag of each channel from the declared type of its mapped variable;
        /// only VAR_GLOBAL or VAR_GLOBAL_outcmp declarations with IOIN or IOOUT count, and a safe
        /// type makes the base entry and all its sub entries safe.
        /// </summary>
        private void PassVarTypesToChannels(SafetyDeclarationTableReader sdtr, SafetyValueTableReader svtr, SafetyStringTableReader sstr)
        {
            foreach (Declaration2 decl in sdtr.GetDeclarations2())
            {
                string stType;   
                string stName;   
                SafetyScope2 scope;
                ReadFromDeclarationEntry(decl, sstr, svtr, out stType, out stName, out scope);
                if (scope.BaseScope == ScopeBase2.VAR_GLOBAL || scope.BaseScope == ScopeBase2.VAR_GLOBAL_outcmp)
                {
                    // only the mapped variables of inputs and outputs
                    if (scope.ExtScope == ScopeExt2.IOIN || scope.ExtScope == ScopeExt2.IOOUT)
                    {
                        MappingChannel channel = GetBaseChannelForMappingVar(stName);
                        if (channel != null)
                        {
                            SetSafeFlagsForBaseChannel(channel, SafetyTypes.IsSafeType(stType));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds or removes the safe prefix on the base entry and on each sub entry, which otherwise
        /// keep their types; unlike SetMappingTypeSafeUnsafe, sub entries are not forced to BOOL.
        /// </summary>
        private void SetSafeFlagsForBaseChannel(MappingChannel chan, bool safe)
        {
            string stType = chan.GetBaseEntry().MappingType;
            // overwrite the type and remove safe prefix (if any)
            string stNewType = safe ? SafetyTypes.AddSafePrefix(stType) : SafetyTypes.RemoveSafePrefix(stType);
            chan.GetBaseEntry().MappingType = stNewType;

            // any bit is safe if it derives from Byte, Word or Dword
            foreach (SafetyLogicalIOMappingEntry entry in chan.GetSubEntries())
            {
                string stBitType = entry.MappingType;
                // overwrite the type and remove safe prefix (if any)
                entry.MappingType = safe ? SafetyTypes.AddSafePrefix(stBitType) : SafetyTypes.RemoveSafePrefix(stBitType);    
            }
        }

        /// <summary>
        /// Case-insensitive search over base entries and their sub entries; returns the channel
        /// that owns the first match, or null for a null or empty name.
        /// </summary>
        private MappingChannel GetBaseChannelForMappingVar(string mappingVar)
        {
            if (string.IsNullOrEmpty(mappingVar))
                return null;

            foreach (Dictionary<int, MappingChannel> dict in _allChannels)
            {
                foreach (KeyValuePair<int, MappingChannel> kvp in dict)
                {
                    if (kvp.Value.GetBaseEntry().MappingVariable.ToLowerInvariant() == mappingVar.ToLowerInvariant())
                        return kvp.Value;
                    foreach (var entry in kvp.Value.GetSubEntries())
                    {
                        if (entry.MappingVariable.ToLowerInvariant() == mappingVar.ToLowerInvariant())
                            return kvp.Value;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Read all required information from an declaration entry
        /// </summary>
        private void ReadFromDeclarationEntry(Declaration2 decl, SafetyStringTableReader sstr, SafetyValueTableReader svtr, out string type, out string name, out SafetyScope2 scope)
        {
            scope = decl.Scope;
            name = sstr.GetString(decl.NameStringRef);
            // With a value ref, the type is the one recorded for that value in the value table;
            // otherwise the field is a string ref of the type name.
            if (decl.HasValueRef)
            {
                type = svtr.GetTypeOfValue(decl.TypeOrInitRef);
            }
            else
            {
                type = sstr.GetString(decl.TypeOrInitRef);
            }
        }

        /// <summary>
        /// Only view-only VAR_GLOBAL declarations count as overrides; the name text is parsed back
        /// into the entry id and the type string is returned as AddOverrideDeclarationEntry wrote
        /// it.
        /// </summary>
        private bool FindOverrideDeclarationEntry(Declaration2 decl, SafetyStringTableReader sstr, out string type, out int entryId)
        {
            type = string.Empty;
            entryId = -1;

            if ((decl.Scope.BaseScope != ScopeBase2.VAR_GLOBAL) || (!decl.IsViewOnly))
            {
                return false;
            }
            string stEntryId = sstr.GetString(decl.NameStringRef);
            int.TryParse(stEntryId, out entryId);
            type = sstr.GetString(decl.TypeOrInitRef);
            return true;
        }

        private void FindOverrideChannels(SafetyDeclarationTableReader sdtr, SafetyStringTableReader sstr)
        {
            foreach (Declaration2 decl in sdtr.GetDeclarations2())
            {
                string stType;
                int nEntryId;
                if (FindOverrideDeclarationEntry(decl, sstr, out stType, out nEntryId))
                {
                    OverrideType(nEntryId, stType);
                }
            }
        }

        /// <summary>
        /// Helper that passes the mapping info from the code file to the input channels.
        /// </summary>
        /// <param name="scr"></param>
        /// <param name="sstr"></param>
        /// <param name="svtr"></param>
        private void ReadPreCode(SafetyCodeReader scr, SafetyStringTableReader sstr, SafetyValueTableReader svtr)
        {
            // Replays the pre code section to find input mappings. The header length includes the
            // 8 header bytes, and each code line takes 4 bytes. PushVal sets the current offset, a
            // following PushVar of a name that starts with '_' and contains the value member
            // marker starts a bit or channel mapping, and the next PopVar stores the popped
            // variable on the input channel at that offset; CallEnd closes the sequence.
            SafetyCodeReaderHelper scrh = new SafetyCodeReaderHelper();

            int nSecTag = scr.ReadSectionTag();
            int nCodeLen = scr.ReadInt32();

            scrh.CheckSectionTag(nSecTag, CodeFormatSectionTags.ModPreCode);

            nCodeLen = nCodeLen - 8;   // get the actual code length without the header

            int nOffs = 0;
            int nOffsId = -1;
            bool bInGlobRef = false;
            bool bInBits = false;
            for (int n = 0; n < nCodeLen; n += 4)
            {
                int op;
                int code;
                string stIdent = string.Empty;
                scr.ReadCodeLine(out op, out code);
                // The opcode is shifted into the top byte so it can be compared with the
                // SafetyOpCodes members.
                SafetyOpCodes soc = (SafetyOpCodes)(op << 24);
                switch (soc)
                {
                    case SafetyOpCodes.PushVal:
                        nOffs = svtr.GetValueBinary(code);
                        nOffsId = -1;
                        bInGlobRef = true;
                        break;

                    case SafetyOpCodes.PushVar:
                        if (bInGlobRef)
                        {
                            string stChannelName = sstr.GetString(code);
                            // The bit index comes from the last two characters, or else the last
                            // one: a name ending in "Val12" gives 12, while one ending in "Val7"
                            // fails on "l7" and gives 7. A name ending exactly in the marker keeps
                            // -1, meaning the whole channel.
                            if (stChannelName.StartsWith("_") && stChannelName.Contains("." + IOConstants.stVAL))
                            {
                                // could be IN_Byte_Bit7 or IN_Byte_0 or IN_Byte....

                                bInBits = true;

                                // now assume that an integer (or nothing) is followed by ".Val", if nothing is there, handle as a byte offset(full channel)
                                if (!stChannelName.EndsWith("." + IOConstants.stVAL))
                                {
                                    // could end in .Val23 or .Val9
                                    string stEof2 = stChannelName.Substring(stChannelName.Length - 2);
                                    string stEof1 = stChannelName.Substring(stChannelName.Length - 1);
                                    int nTest = 0;
                                    if (int.TryParse(stEof2, out nTest))
                                        nOffsId = nTest;
                                    else if (int.TryParse(stEof1, out nTest))
                                        nOffsId = nTest;
                                    else
                                        throw new SafetyException(StringsSafety.InternalErrorOccured);
                                }
                            }
                        }
                        break;

                    case SafetyOpCodes.PopVar:
                        if (bInBits)
                        {
                            bInBits = false;
                            stIdent = sstr.GetString(code);
                            // The channel must exist at the pushed offset; a missing key throws.
                            _dictInputChannels[nOffs].SetMapping(nOffs, nOffsId, stIdent);
                        }
                        break;

                    case SafetyOpCodes.CallEnd:
                        bInGlobRef = false;
                        break;
                }
            }
        }

        /// <summary>
        /// Helper that passes the mapping info from the code file to mapping of channels.
        /// </summary>
        /// <param name="scr"></param>
        /// <param name="sstr"></param>
        /// <param name="svtr"></param>
        private void ReadPostCode(SafetyCodeReader scr, SafetyStringTableReader sstr, SafetyValueTableReader svtr)
        {
            // Output counterpart of ReadPreCode with the roles swapped: the PushVar after a
            // PushVal records the variable, and a PopVar into a name starting with '_' and
            // containing the value member marker stores it on the output channel at that offset,
            // with the bit index parsed from the name's end in the same way.
            SafetyCodeReaderHelper scrh = new SafetyCodeReaderHelper();

            int nSecTag = scr.ReadSectionTag();
            int nCodeLen = scr.ReadInt32();

            scrh.CheckSectionTag(nSecTag, CodeFormatSectionTags.ModPostCode);

            nCodeLen = nCodeLen - 8;   // get the actual code length without the header

            int nOffs = 0;
            int nOffsId = -1;
            bool bInGlobRef = false;
            string stIdent = string.Empty;

            for (int n = 0; n < nCodeLen; n += 4)
            {
                int op;
                int code;
                scr.ReadCodeLine(out op, out code);
                SafetyOpCodes soc = (SafetyOpCodes)(op << 24);
                switch (soc)
                {
                    case SafetyOpCodes.PushVal:
                        nOffs = svtr.GetValueBinary(code);
                        nOffsId = -1;
                        bInGlobRef = true;
                        break;

                    case SafetyOpCodes.PushVar:
                        if (bInGlobRef)
                        {
                            stIdent = sstr.GetString(code);
                        }
                        break;

                    case SafetyOpCodes.PopVar:
                        if (bInGlobRef)
                        {
                            string stChannelName = sstr.GetString(code);
                            if (stChannelName.StartsWith("_") && stChannelName.Contains("." + IOConstants.stVAL))
                            {
                                // could be: OUT_Byte_Bit7 or OUT_Byte_0 or OUT_BYTE....

                                // now assume that an integer (or nothing) is followed by ".Val", if nothing is there, handle as a byte offset(full channel)
                                if (!stChannelName.EndsWith("." + IOConstants.stVAL))
                                {
                                    // could end in .Val23 or .Val9
                                    string stEof2 = stChannelName.Substring(stChannelName.Length - 2);
                                    string stEof1 = stChannelName.Substring(stChannelName.Length - 1);
                                    int nTest = 0;
                                    if (int.TryParse(stEof2, out nTest))
                                        nOffsId = nTest;
                                    else if (int.TryParse(stEof1, out nTest))
                                        nOffsId = nTest;
                                    else
                                        throw new SafetyException(StringsSafety.InternalErrorOccured);
                                }

                                _dictOutputChannels[nOffs].SetMapping(nOffs, nOffsId, stIdent);
                            }
                        }
                        break;

                    case SafetyOpCodes.CallEnd:
                        bInGlobRef = false;
                        break;
                }
            }
        }
        #endregion


        #region ISafetyCodeObject Default

        /// <summary>
        /// Raised by CommitObjectChange after each commit attempt, successful or not.
        /// </summary>
        [SuppressMessage("AP.Patterns", "EventPattern")]
        public event CodeObjectChangedEventHandler MappingObjectChanged;
        // Method that call the event (only from the class it self - protected.)
        protected virtual void OnMappingObjectChanged(CodeObjectChangedEventArgs e)
        {
            if (MappingObjectChanged != null)
            {
                MappingObjectChanged(this, e);
            }
        }

        /// <summary>
        /// Rebuilds the old object from its code when it has any, then regenerates this object's
        /// code and parses it back, so the in-memory state equals what its code describes.
        /// Listeners are notified in every case; the remove flag is true when one of these steps
        /// threw, and the exception is thrown again.
        /// </summary>
        public void CommitObjectChange(ISafetyCodeObject ioOld)
        {
            bool bRemove = false;
            try
            {
                if ((null != ioOld) && (null != ioOld.Code))
                {
                    ioOld.BuildObjectFromCode();
                }
                GenerateCode();
                BuildObjectFromCode();
            }
            catch (Exception ex)
            {
                bRemove = true;
                throw ex;
            }
            finally
            {
                // notify observers
                OnMappingObjectChanged(new CodeObjectChangedEventArgs(ioOld, bRemove));
            }
        }

        /// <summary>
        /// Writes code, SDD file with CRC and the FB list as custom items, then updates the
        /// transfer array and the channel parameters. A device object taken from an open connector
        /// editor is saved through that editor; otherwise it was fetched for writing from the
        /// object manager and goes back through SetObject.
        /// </summary>
        public void SaveToDeviceObject()
        {
            IDeviceObject devObj = null;
            bool bIsBufferedObject = false;
            if ((_connEditor != null) && (_connEditor.ConnectorEditorFrame != null))
            {
                // Get and edit the device object in edit mode
                devObj = _connEditor.ConnectorEditorFrame.GetAssociatedDeviceObject(true);
            }
            else
            {
                // Get and edit the device object in edit mode from database, write it afterwards.
                devObj = IOHelpers.GetDeviceObjectReference(_devObjGuid, _nProjectHandle, true);
                bIsBufferedObject = true;
            }
            // hide dialog, because data is pushed from outside
            if (devObj is ILogicalDevice3)
                ((ILogicalDevice3)devObj).HidePropertiesDialog = true;

            // Whether opened in create mode (bufferedObject) or opened in edit mode(!bufferedObject), it has to take the save path:
            IOHelpers.AttachCustomItemToDeviceObject(devObj, this._code, typeof(byte[]), IOHelpers.TAGNAME_MAPPINGCODE, IOHelpers.FORMATTER_TAGNAME_BINARY);

            // Without SDD bytes neither the file nor its CRC is attached.
            if (null != this._abFile)
            {
                IOHelpers.AttachCustomItemToDeviceObject(devObj, this._abFile, typeof(byte[]), IOHelpers.TAGNAME_MAPP_SDDFILE, IOHelpers.FORMATTER_TAGNAME_BINARY);
                IOHelpers.AttachCustomItemToDeviceObject(devObj, this._uSddCrc, typeof(uint), IOHelpers.TAGNAME_MAPP_SDDCRC, IOHelpers.FORMATTER_TAGNAME_UINT);
            }

            IOHelpers.AttachCustomItemToDeviceObject(devObj, 
                this.GetMappingFBsAsCommaSeperatedList(), 
                typeof(string), 
                IOHelpers.TAGNAME_MAPP_FBLIST, 
                IOHelpers.FORMATTER_TAGNAME_STRING);

            PushTransferArrayToDeviceObject(devObj);
            WriteMappingToLogicalIOObject(devObj);

            if (bIsBufferedObject)
            {
                // Writes the object fetched for writing back through the object manager.
                APEnvironment.ObjectMgr.SetObject(devObj.MetaObject, true, null);
            }
            else
            {
                // save view which is open, clear the dirty flag and write through to object db
                if (_connEditor != null && _connEditor.ConnectorEditorFrame != null && _connEditor.ConnectorEditorFrame.Editor != null)
                {
                    _connEditor.ConnectorEditorFrame.Editor.Save(true);
                }
            }
        }

        /// <summary>
        /// Loads SDD file, SDD CRC and code from the device object's custom items and rebuilds the
        /// object from the code. The SDD ident stored in the code must match, case-insensitively,
        /// the ident of the attached file, and the CRC in the code must equal the stored CRC; an
        /// empty ident on either side or any difference is reported and thrown. Without stored code
        /// nothing is rebuilt and nothing is checked.
        /// </summary>
        public void ReadFromDeviceObject()
        {
            // try accessing and assigning contained sdd file to existing custom info, that has read existing data before
            string stNewSddFileIdent = string.Empty;
            uint uNewSddFileCrc = 0;
            IDeviceObject devObj = IOHelpers.GetDeviceObjectReference(_devObjGuid, _nProjectHandle);
            object o = IOHelpers.GetCustomItemFromDeviceObject(devObj, typeof(byte[]), IOHelpers.TAGNAME_MAPP_SDDFILE, IOHelpers.FORMATTER_TAGNAME_BINARY);
            if (o != null)
            {
                this._abFile = (byte[])o;
                stNewSddFileIdent = SddHelpers.GetFileIdFromSddFile(_abFile);
                _bFailSafe = GetFailSafeFlagFromSddFile(out _stFailSafeAttribute, out _stFailSafeValue);
            }
            o = IOHelpers.GetCustomItemFromDeviceObject(devObj, typeof(uint), IOHelpers.TAGNAME_MAPP_SDDCRC, IOHelpers.FORMATTER_TAGNAME_UINT);
            if (o != null)
            {
                uNewSddFileCrc = (uint)o;
                if (TestHelper.DataManipulationManager != null)
                {
                    // The data manipulation manager may replace the CRC read from the device
                    // object before the comparison below.
                    uNewSddFileCrc = (uint)TestHelper.DataManipulationManager.ManipulateIncomingObject(uNewSddFileCrc, "MappingSDDCRC");
                }
            }

            o = IOHelpers.GetCustomItemFromDeviceObject(devObj, typeof(byte[]), IOHelpers.TAGNAME_MAPPINGCODE, IOHelpers.FORMATTER_TAGNAME_BINARY);
            if (o != null)
            {
                this._code = (byte[])o;
            }

            if (_code != null)
            {
                this.BuildObjectFromCode();
                if (string.IsNullOrEmpty(stNewSddFileIdent) ||
                    string.IsNullOrEmpty(_stSddFileName) ||
                    stNewSddFileIdent.ToLowerInvariant() != this._stSddFileName.ToLowerInvariant() ||
                    uNewSddFileCrc != this._uSddCrc)
                {
                    string stMsg = string.Format(StringsSafety.ErrorDevDescMismatch0, ObjectName);
                    IMessageService ms = APEnvironment.Engine.MessageService;
                    ms.Error(stMsg);
                    throw new SafetyException(stMsg);
                }
            }

            // hide dialog, because data is set from the gui with the UpdateData() function
            if (devObj is ILogicalDevice3)
                ((ILogicalDevice3)devObj).HidePropertiesDialog = true;
        }

        #endregion


        #region ISafetyMappingObject

        /// <summary>
        /// A new list holding the same entry objects, so edits to entries through it reach this
        /// object.
        /// </summary>
        public List<ISafetyLogicalIOMappingEntry> TableEntries
        {
            get
            {
                List<ISafetyLogicalIOMappingEntry> lstRet = new List<ISafetyLogicalIOMappingEntry>();

                foreach (SafetyLogicalIOMappingEntry entry in _mappings)
                {
                    lstRet.Add(entry);
                }
                return lstRet;
            }
        }

        [SuppressMessage("AP.Patterns", "AvoidPropertiesReturningArrays")]
        public SafetyLogicalIOMappingEntry[] Mapping
        {
            // ToArray copies the list but not the entries; the setter copies the array into a new
            // list.
            get
            {
                return _mappings.ToArray();
            }
            set
            {
                _mappings = new List<SafetyLogicalIOMappingEntry>(value);
            }
        }

        /// <summary>
        /// Builds a new object from the same SDD bytes and a copy of the code, then copies meta
        /// info and the settings that BuildObjectFromCode does not restore. The FB type, name and
        /// mapping FB lists are assigned by reference, so both objects share them. _code must be
        /// set, or the copy throws.
        /// </summary>
        public override object Clone()
        {
            IDeviceObject devObj = (IDeviceObject)APEnvironment.ObjectMgr.GetObjectToRead(_nProjectHandle, this._devObjGuid).Object;
            SafetyMappingAuxObject clone = new SafetyMappingAuxObject(devObj, this._abFile);

            clone._code = new byte[this._code.Length];
            this._code.CopyTo(clone._code, 0);
            clone.BuildObjectFromCode();

            // copy the meta info over
            clone.ObjectMetaInfo = this.ObjectMetaInfo.Clone();

            clone._connEditor = this._connEditor;
            clone._bFailSafe = _bFailSafe;
            clone._nLogicalDeviceId = _nLogicalDeviceId;
            clone._nProtocolType = _nProtocolType;
            clone._stBitLenInput = _stBitLenInput;
            clone._stBitLenOutput = _stBitLenOutput;
            clone._stPritatro = _stPritatro;
            clone._stStackName = _stStackName;
            clone._stStackType = _stStackType;
            clone._fbTypes = _fbTypes;
            clone._fbNames = _fbNames;
            clone._typesOfMappingFBs = _typesOfMappingFBs;
            return clone;
        }

        /// <summary>
        /// Unlike Clone, channels are copied from this object's dictionaries instead of being
        /// rebuilt from the code, so unsaved edits are included, and the entry list is rebuilt
        /// keeping the ids of the copied entries. CheckPresentationBaseConsistency generates code
        /// from this clone and compares its CRC with that of a copy loaded from the device object.
        /// </summary>
        public SafetyMappingAuxObject CloneForCheck()
        {
            IDeviceObject devObj = (IDeviceObject)APEnvironment.ObjectMgr.GetObjectToRead(_nProjectHandle, this._devObjGuid).Object;
            SafetyMappingAuxObject clone = new SafetyMappingAuxObject(devObj, this._abFile);

            if (null != _abFile)
            {
                // before generating code, the SDD CRC and the channels have to match the SDD file and the Qm again
                // (where the user entered the channels and the mappings.) This is done if this clone is for checking.
                clone._uSddCrc = this._uSddCrc;

                // re-read all mapping Channels and make them known to the clone:
                clone._allChannels.Clear();
                // The clone's constructor already parsed the same SDD bytes, so these assignments
                // replace its freshly parsed channels key by key.
                foreach (KeyValuePair<int, MappingChannel> kvp in _dictInputChannels)
                {
                    clone._dictInputChannels[kvp.Key] = (MappingChannel)kvp.Value.Clone();
                }
                foreach (KeyValuePair<int, MappingChannel> kvp in _dictOutputChannels)
                {
                    clone._dictOutputChannels[kvp.Key] = (MappingChannel)kvp.Value.Clone();
                }
                clone._allChannels.Add(clone._dictInputChannels);
                clone._allChannels.Add(clone._dictOutputChannels);
                clone.CreateMappingsFromChannels(false);
                Debug.Assert(clone._mappings.Count == this._mappings.Count);
            }

            clone._code = new byte[this._code.Length];
            this._code.CopyTo(clone._code, 0);

            // copy the meta info over
            clone.ObjectMetaInfo = this.ObjectMetaInfo.Clone();

            clone._connEditor = this._connEditor;
            clone._bFailSafe = _bFailSafe;
            clone._nLogicalDeviceId = _nLogicalDeviceId;
            clone._nProtocolType = _nProtocolType;
            clone._stBitLenInput = _stBitLenInput;
            clone._stBitLenOutput = _stBitLenOutput;
            clone._stPritatro = _stPritatro;
            clone._stStackName = _stStackName;
            clone._stStackType = _stStackType;
            clone._fbTypes = _fbTypes;
            clone._fbNames = _fbNames;
            clone._typesOfMappingFBs = _typesOfMappingFBs;
            return clone;
        }

        #endregion


        #region IPrintable overrides

        public override List<string> PropertiesForPrinting
        {
            get
            {
                List<string> l = new List<string>();
                l.Add(StringsSafety.CommonPropsLabelContentCrc + " " + ObjectsCommon.ConvertCrcToHex(this.ContentCRC));
                l.Add(StringsSafety.CommonPropsLabelObjVersion + " " + this.ObjectVersion);
                l.Add(StringsSafety.CommonPropsLabelObjComment);
                // when printing, each line shall be treated as an own entry, that may be broken multiple lines,
                // thats why splitting the contet of the object comment into lines
                l.AddRange(ObjectsCommon.SplitTextAtNewLines(ObjectComment));

                return l;
            }
        }

        /// <summary>
        /// A header row followed by one block per entry, in the column order variable, channel,
        /// type, unit, user comment, description; GetContentString and the search tables number
        /// columns the same way. Each row goes through MultiLineTableEntry.ConvertTo with width 40.
        /// </summary>
        public List<List<string>> MappingForPrinting
        {
            get
            {
                List<List<string>> ret = new List<List<string>>();

                {
                    List<string> l = new List<string>();
                    l.Add(StringsSafety.MappingHeaderVariable);
                    l.Add(StringsSafety.MappingHeaderChannel);
                    l.Add(StringsSafety.MappingHeaderType);
                    l.Add(StringsSafety.MappingHeaderUnit);
                    l.Add(StringsSafety.MappingHeaderUsercomment);
                    l.Add(StringsSafety.MappingHeaderDescr);
                    ret.Add(l);
                }
                foreach (SafetyLogicalIOMappingEntry entry in _mappings)
                {
                    {
                        List<string> l = new List<string>();
                        l.Add(entry.MappingVariable);
                        l.Add(entry.MappingChannel);
                        l.Add(entry.MappingType);
                        l.Add(entry.MappingUnit);
                        l.Add(entry.MappingUserComment);
                        l.Add(entry.MappingComment);
                        ret.AddRange(MultiLineTableEntry.ConvertTo(l, 40));
                    }
                }
                return ret;
            }
        }

        /// <summary>
        /// This getter is only used for creating a printable version, format it accordingly
        /// </summary>
        public List<List<string>> InstancesForPrinting
        {
            get
            {
                List<List<string>> ret = new List<List<string>>();

                {
                    List<string> l = new List<string>();
                    l.Add(StringsSafety.InstancesHeaderName);
                    l.Add(StringsSafety.InstancesHeaderType);
                    ret.Add(l);
                }
                // Resolves '$' with ObjectName instead of looking the device object up as
                // StackName does; the constructor sets ObjectName to the device name.
                string stUsableIoApiName = _stStackName.Replace("$", this.ObjectName);
                {
                    List<string> l = new List<string>(new string[] { stUsableIoApiName, _stStackType });
                    ret.Add(l);
                }
                Debug.Assert(_fbTypes.Count == _fbNames.Count);
                for (int n = 0; n < _fbTypes.Count; ++n)
                {
                    List<string> l = new List<string>();
                    l.Add(_fbNames[n]);
                    l.Add(_fbTypes[n]);
                    ret.AddRange(MultiLineTableEntry.ConvertTo(l, 40));
                }
                return ret;
            }
        }

        #endregion


        #region Helpers

        /// <summary>
        /// Asks the code writer for the mapping FB identifier of an entry from its bit length,
        /// signedness, unsafe type, the Pritatro flag and direction. For an unmapped entry a
        /// bitfield type is replaced by BOOL, which is how bit group identifiers are built from a
        /// channel's first sub entry.
        /// </summary>
        internal static string BuildMappingIdent(SafetyCodeWriter scw, bool bPritatro, SafetyLogicalIOMappingEntry entry, bool bIsMapped)
        {
            string stUnsafeType = SafetyTypes.RemoveSafePrefix(entry.MappingType);

            // individual bit types can not use the Byte/Word/Dword unsafe base types (only the bits variant)
            if (!bIsMapped && SafetyTypes.IsBitfieldType(stUnsafeType))
            {
                stUnsafeType = SafetyTypes.stBOOL;
            }

            string stIdent = scw.GenerateMappingFB(entry.BitLengthBase, entry.Signed, stUnsafeType, bPritatro, entry.IsInput);

            return stIdent;
        }

        public void SetMappingUserComment(long lEntryId, string stUserComment)
        {
            if (!CheckPresentationBaseConsistency())
            {
                throw new SafetyException(String.Format(StringsSafety.ObjectDataCorruptedNoDisplay, ObjectName));
            }
            SetMappingUserCommentCheckedExternally(lEntryId, stUserComment);
        }

        /// <summary>
        /// An unknown id makes Find return null and the assignment throw; that exception is turned
        /// into a SafetyException.
        /// </summary>
        internal void SetMappingUserCommentCheckedExternally(long lEntryId, string stUserComment)
        {
            try
            {
                _mappings.Find(mapping => mapping.Id == lEntryId).MappingUserComment = stUserComment;
            }
            catch (Exception)
            {
                throw new SafetyException(StringsSafety.InternalErrorOccured);
            }
        }

        #endregion

        #region helper delegates for old functions
        /// <summary>
        /// Same field as LogicalDeviceId under another name.
        /// </summary>
        public int ModuleId
        {
            get { return _nLogicalDeviceId; }
            set { _nLogicalDeviceId = value; }
        }
        #endregion


        #region ISafetyMappingObject2 and text replacements


        /// <summary>
        /// Lets the base class answer first; otherwise the position is translated through the
        /// search tables and shown as line and column of the mapping table, or null when it is
        /// unknown.
        /// </summary>
        public override string GetPositionText(long nPosition)
        {
			string stRet = base.GetPositionText(nPosition);
			if (stRet != null)
				return stRet;

            long lId;
            short sColumn;
            PositionHelper.SplitPosition(nPosition, out lId, out sColumn);
			int nLine;
			int nColumn;
			UniqueIdToLineAndColumn(lId, out nLine, out nColumn);
            if ((nLine > -1) && (nColumn > -1))
            {
                return StringsSafety.Line + " " + nLine.ToString() + " / " + StringsSafety.Column + " " + nColumn.ToString();
            }
            return null;
        }

        /// <summary>
        /// Returns the full text of the cell addressed by the position; columns 0 to 5 follow the
        /// printing order, and any other column number falls back to the variable.
        /// </summary>
        public override string GetContentString(ref long nPosition, ref int nLength, bool bWord)
        {
            long lId;
            short sColumn;
            PositionHelper.SplitPosition(nPosition, out lId, out sColumn);

            int nLine;
            int nColumn;
            UniqueIdToLineAndColumn(lId, out nLine, out nColumn);

            // check if index present
            if ((nLine > -1) && (nColumn > -1) && (_mappings.Count - 1 >= nLine))
            {
                switch (nColumn)
                {
                    case 0: return _mappings[nLine].MappingVariable;
                    case 1: return _mappings[nLine].MappingChannel;
                    case 2: return _mappings[nLine].MappingType;
                    case 3: return _mappings[nLine].MappingUnit;
                    case 4: return _mappings[nLine].MappingUserComment;
                    case 5: return _mappings[nLine].MappingComment;
                    default: return _mappings[nLine].MappingVariable;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns position and text information regarding all printed elements in the code
        /// Textedit handlers use this to make all of the text searchable
        /// </summary>
        /// <returns></returns>
        public SearchableTextBlock[] GetSearchableTextBlocks()
        {
			// translate the printing list into searchable text blocks
			_uniqueIdToLineAndColumn.Clear();
			_lineAndColumnToId.Clear();

            // Each cell gets the unique id ((2000 + entry id) << 32) | column, and the tables map
            // that id to the combined position of row and column and back. The type cell of entry
            // id 5 gets (2005 << 32) | 2. The row is the entry's index in _mappings, while the id
            // comes from the entry itself.
            long lIdOffset = 2000;
            // Six array slots per entry, at n * 6 plus the column number.
            SearchableTextBlock[] ret = new SearchableTextBlock[_mappings.Count * 6];
            for (int n = 0; n < _mappings.Count; ++n)
            {
                long lUniqueId = ((lIdOffset + _mappings[n].Id) << 32) | 0;
                SearchableTextBlock l = new SearchableTextBlock();
                l.Text = _mappings[n].MappingVariable;
                l.PositionIds = new long[] { lUniqueId };
                _uniqueIdToLineAndColumn[lUniqueId] = PositionHelper.CombinePosition(n, (short)0);
                _lineAndColumnToId[PositionHelper.CombinePosition(n, (short)0)] = lUniqueId;
                l.PositionOffsets = new int[] { 0 };
                ret[n * 6 +0] = l;

                lUniqueId = ((lIdOffset + _mappings[n].Id) << 32) | 1;
                l.Text = _mappings[n].MappingChannel;
                l.PositionIds = new long[] { lUniqueId };
                _uniqueIdToLineAndColumn[lUniqueId] = PositionHelper.CombinePosition(n, (short)1);
                _lineAndColumnToId[PositionHelper.CombinePosition(n, (short)1)] = lUniqueId;
                l.PositionOffsets = new int[] { 0 };
                ret[n * 6 +1] = l;

                lUniqueId = ((lIdOffset + _mappings[n].Id) << 32) | 2;
                l.Text = _mappings[n].MappingType;
                l.PositionIds = new long[] { lUniqueId };
                _uniqueIdToLineAndColumn[lUniqueId] = PositionHelper.CombinePosition(n, (short)2);
                _lineAndColumnToId[PositionHelper.CombinePosition(n, (short)2)] = lUniqueId;
                l.PositionOffsets = new int[] { 0 };
                ret[n * 6 + 2] = l;

                lUniqueId = ((lIdOffset + _mappings[n].Id) << 32) | 3;
                l.Text = _mappings[n].MappingUnit;
                l.PositionIds = new long[] { lUniqueId };
                _uniqueIdToLineAndColumn[lUniqueId] = PositionHelper.CombinePosition(n, (short)3);
                _lineAndColumnToId[PositionHelper.CombinePosition(n, (short)3)] = lUniqueId;
                l.PositionOffsets = new int[] { 0 };
                ret[n * 6 + 3] = l;

                lUniqueId = ((lIdOffset + _mappings[n].Id) << 32) | 4;
                l.Text = _mappings[n].MappingUserComment;
                l.PositionIds = new long[] { lUniqueId };
                _uniqueIdToLineAndColumn[lUniqueId] = PositionHelper.CombinePosition(n, (short)4);
                _lineAndColumnToId[PositionHelper.CombinePosition(n, (short)4)] = lUniqueId;
                l.PositionOffsets = new int[] { 0 };
                ret[n * 6 + 4] = l;

                lUniqueId = ((lIdOffset + _mappings[n].Id) << 32) | 5;
                l.Text = _mappings[n].MappingComment;
                l.PositionIds = new long[] { lUniqueId };
                _uniqueIdToLineAndColumn[lUniqueId] = PositionHelper.CombinePosition(n, (short)5);
                _lineAndColumnToId[PositionHelper.CombinePosition(n, (short)5)] = lUniqueId;
                l.PositionOffsets = new int[] { 0 };
                ret[n * 6 + 5] = l;
            }

            return ret;
        }

        /// <summary>
        /// Does nothing while an editor of this device is open or when the position does not
        /// resolve to an existing row. Otherwise it keeps a clone of the unchanged state, edits the
        /// variable or user comment by removing nLength characters at the position's character
        /// offset and inserting the replacement, and commits through SafetyMappingPage with the
        /// clone as the old object; other columns throw.
        /// </summary>
        public void Replace(long nPosition, int nLength, string stReplacement)
        {
            if (IsMappingEditorOfObjectOpen())
            {
                // the open mapping editor handles the replacement itself
                return;
            }

            long lId;
            short sColumn;
            PositionHelper.SplitPosition(nPosition, out lId, out sColumn);

            // make sure translation tables are filled
            if (_uniqueIdToLineAndColumn.Count == 0)
            {
                GetSearchableTextBlocks();
            }
            int nLine = -1;
            int nColumn = -1;
            UniqueIdToLineAndColumn(lId, out nLine, out nColumn);

            // position not found: nothing to replace
            if ((nLine < 0) || (nColumn < 0) || (_mappings.Count - 1 < nLine))
            {
                return;
            }
            // keep a deep copy of the unchanged mapping object.
            SafetyMappingAuxObject targetObject = (SafetyMappingAuxObject)Clone();
            SafetyLogicalIOMappingEntry entry = _mappings[nLine];

            // only the mapped variable and the user comment can be replaced
            switch (nColumn)
            {
                // column 0: mapped variable
                case 0:
                    string newvalue = entry.MappingVariable;
                    // The short part of the position is the character offset inside the cell: for
                    // variable "SpeedA", offset 5, length 1 and replacement "B" give "SpeedB".
                    newvalue = newvalue.Remove(sColumn, nLength);
                    newvalue = newvalue.Insert(sColumn, stReplacement);
                    entry.MappingVariable = newvalue;
                    break;
                // column 4: usercomment in MappingEditor
                case 4:
                    string newcomment = entry.MappingUserComment;
                    newcomment = newcomment.Remove(sColumn, nLength);
                    newcomment = newcomment.Insert(sColumn, stReplacement);
                    entry.MappingUserComment = newcomment;
                    break;
                default:
                    throw new SafetyException(StringsSafety.SafetyNVLValueNotReplacable);
            }
            SafetyMappingPage.DoCommitObjectChange(this, targetObject);
        }

        /// <summary>
        /// Same position translation as Replace, answering true only for the variable and user
        /// comment columns of an existing row; unlike Replace it does not check for an open editor.
        /// </summary>
        internal bool IsReplaceAllowed(long nPosition, int nLength, string stReplacement)
        {
            long lId;
            short sColumn;
            PositionHelper.SplitPosition(nPosition, out lId, out sColumn);

            // make sure translation tables are filled
            if (_uniqueIdToLineAndColumn.Count == 0)
            {
                GetSearchableTextBlocks();
            }
            int nLine = -1;
            int nColumn = -1;
            UniqueIdToLineAndColumn(lId, out nLine, out nColumn);

            if ((nLine > -1) && (nColumn > -1) && (_mappings.Count - 1 >= nLine))
            {
                switch (nColumn)
                {
                    // column 0: mapped variable
                    case 0:
                    // column 4: usercomment in MappingEditor
                    case 4:
                        return true;
                    // all other columns cannot be changed
                    default:
                        return false;
                }
            }
            return false;
        }

        /// <summary>
        /// True when any open editor belongs to this device object, compared by object guid.
        /// </summary>
        internal bool IsMappingEditorOfObjectOpen()
        {
            foreach (IEditor edt in APEnvironment.Engine.EditorManager.GetEditors())
            {
                if (edt.ObjectGuid == DeviceObjectGuid)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Opens the device's editor and selects unique id 2000 &lt;&lt; 32, which by the scheme in
        /// GetSearchableTextBlocks is the variable cell of the entry with id 0.
        /// </summary>
        internal void OpenEditorMappingPage()
        {
            IMetaObjectStub mo = APEnvironment.ObjectMgr.GetMetaObjectStub(_nProjectHandle, this._devObjGuid);
            IEditorView edtView = APEnvironment.Engine.Frame.OpenEditorView(mo, Guid.Empty, null);
            long uniqueId = 2000L << 32;
            if (edtView != null)
            {
                edtView.Select(uniqueId, 0);
            }
        }

        /// <summary>
        /// Translates a unique position id into the line and column of the mapping table
        /// </summary>
        /// <param name="lUniqueId"></param>
        /// <param name="nLine"></param>
        /// <param name="nColumn"></param>
        internal void UniqueIdToLineAndColumn(long lUniqueId, out int nLine, out int nColumn)
		{
			// Both outputs stay -1 when the id is not in the table; the table is filled on first
			// use.
			nLine = -1;
			nColumn = -1;
			if (_uniqueIdToLineAndColumn.Count == 0)
			{
				GetSearchableTextBlocks();
			}
			if (_uniqueIdToLineAndColumn.ContainsKey(lUniqueId))
			{
				long line;
				short column;
				PositionHelper.SplitPosition(_uniqueIdToLineAndColumn[lUniqueId], out line, out column);
				nLine = (int)line;
				nColumn = (int)column;
			}
        }

        /// <summary>
        /// Inverse lookup of a row and column pair; returns -1 when that cell has no id, for
        /// example a row beyond the current entries.
        /// </summary>
        internal long UniqueIdFromLineAndColumnUniqueId(int nLine, short nColumn)
        {
            long lPos;
            if (_lineAndColumnToId.Count == 0)
            {
                GetSearchableTextBlocks();
            }
            lPos = PositionHelper.CombinePosition((long)nLine, nColumn);
            if (_lineAndColumnToId.ContainsKey(lPos))
            {
                return _lineAndColumnToId[lPos];
            }
            return -1;
        }

		#endregion
    }
    #endregion
}
