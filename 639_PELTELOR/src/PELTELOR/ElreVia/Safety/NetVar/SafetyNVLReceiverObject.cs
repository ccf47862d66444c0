/*
 * Keeps a safety network-variable receiver in two forms, an editable declaration object and a
 * serialized safety code blob, and converts between them. GenerateCode writes the blob from the
 * declaration entries and the stored connection settings, including a 30-byte config block that
 * ends in a CRC. BuildObjectFromCode reads the same sections back in the same order to restore
 * those settings. The associated sender, looked up by Guid, supplies the network-variable
 * properties for the sender and receiver pools and the UDP configuration.
 * GetStructuredLanguageModel turns the module data into hidden GVLs, and the find/replace members
 * decode packed position ids into main-page fields or the first network row.
 */
using System;
using System.Collections;
using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.StandardToolPlugin;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.NVLObject;
using PELTELOR.ElreVia.Safety.Application;
using PELTELOR.ElreVia.Safety.LogicalIO;
using PELTELOR.ElreVia.Safety.Test;
using PELTELOR.ElreVia.SafetyChecker;
using PELTELOR.ElreVia.SafetyEditor;
using PELTELOR.ElreVia.SafetyEditor.CodeFormat;
using PELTELOR.ElreVia.SafetyEditor.InternalCrc;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.OptionStorage;
using System.Diagnostics;
using PELTELOR.ElreVia.Core.Project;
using System.Net;

namespace PELTELOR.ElreVia.Safety.NetVar
{
    /// <summary>
    /// Combines the safety code object with the additional-module, language-model, find/replace,
    /// net-var provider and checker-information roles. Persistent state is serialized through the
    /// DefaultSerialization attributes on fields and properties. Fields without such attributes,
    /// such as _liModules and _extObjRef, are refilled on demand by UpdateModuleData and
    /// DetermineReferenceData.
    /// </summary>
    [TypeGuid("{31212202-CF37-4431-B61B-FECFF3E9510D}")]
    [StorageVersion("3.5.5.0")]
    public class SafetyNVLReceiverObject : AbstractSafetyCodeObject, ISafetyNVLReceiverObject,
        IAdditionalModules, ILanguageModelProviderWithDependencies, IFindReplace2, IAdditionalNetVarsProvider, ISafetyNVLMainPLCConfigProvider, ISafetyNVLNetworkConfigCheckerInformation, ISafetyNVLRecCheckerInformation
    {
        #region Members
        /// <summary>
        /// Declaration object holding the receiver's table entries. GenerateCode,
        /// GenerateDeclIdTable, FindVariable and the search members read from it, and
        /// BuildObjectFromCode replaces it with a fresh instance before parsing the blob into it.
        /// </summary>
        private ISafetyNVLReceiverDeclObject _interface;

        /// <summary>
        /// Serialized safety code produced by GenerateCode and parsed by BuildObjectFromCode. Null
        /// means nothing has been generated yet: Clone then returns a default instance, and
        /// CommitObjectChange skips rebuilding the old state.
        /// </summary>
        private byte[] _code;

        /// <summary>
        /// Variable id table kept apart from _code. GenerateCode refreshes it, and
        /// BuildObjectFromCode reads it only when it is non-null and non-empty, otherwise passing a
        /// null reader to the declaration parser.
        /// </summary>
        private byte[] _declIdTable;

        /// <summary>
        /// Distinct mapping FB names gathered by AddChannelDeclarationsToTable. The list is cleared
        /// at the start of each channel declaration pass, so it reflects only the channels of the
        /// latest generation.
        /// </summary>
        private List<string> _typesOfMappingFBs = new List<string>();

        private ushort _fSoEAddress;

        private string _senderObjectVersion = String.Empty;

        private ushort _connectionID;

        private Guid _associatedSender = Guid.Empty;

        private ushort _watchdogTime;

        public int LogicalModuleId
        {
            get
            {
                int ret = _logicalModuleId;
                return ret;
            }
            set
            {
                _logicalModuleId = value;
            }
        }

        private string _senderPath;

        //------------------------------------------------

        private bool _bCanBuildObject = false;
        /// <summary>
        /// Int32.MaxValue marks the module id as not yet assigned. CreateModuleData then asks
        /// ModuleIdManager for a unique id, and CreateModuleDataWithReinit resets the field to this
        /// value to force a new one.
        /// </summary>
        private int _logicalModuleId = Int32.MaxValue; // 2147483647
        /// <summary>
        /// External object references refilled by DetermineReferenceData. Clone hands this same
        /// instance to the copy.
        /// </summary>
        private LMObjectIDs _extObjRef;

        /// <summary>
        /// Additional module data. CreateModuleData clears it and inserts exactly one module, and
        /// UpdateModuleData rebuilds it only while it is empty.
        /// </summary>
        private List<IAdditionalModuleData> _liModules = new List<IAdditionalModuleData>();

        [DefaultSerialization("SafetyNVLListIdentPair")]
        [StorageVersion("3.5.5.0")]
        [DefaultDuplication(DuplicationMethod.Reference)]
        private NetVarListIdentifierPair _identifierPair = new NetVarListIdentifierPair();

        [DefaultSerialization("SafetyNVLParameterGuid")]
        [StorageVersion("3.5.5.0")]
        [DefaultDuplication(DuplicationMethod.Reference)]
        private Guid _netVarParamGuid = Guid.Empty;

        // GVL for outgoing NetVars
        [DefaultSerialization("SafetyNVLParameterGuidOut")]
        [StorageVersion("3.5.5.0")]
        [DefaultDuplication(DuplicationMethod.Reference)]
        private Guid _netVarGVLOutGuid = Guid.Empty;

        // GVL for incoming NetVars
        [DefaultSerialization("SafetyNVLParameterGuidIn")]
        [StorageVersion("3.5.5.0")]
        [DefaultDuplication(DuplicationMethod.Reference)]
        private Guid _netVarGVLInGuid = Guid.Empty;

        [DefaultSerialization("SafetyNVLParameterGuidTaskStart")]
        [StorageVersion("3.5.5.0")]
        [DefaultDuplication(DuplicationMethod.Reference)]
        private Guid _netVarTaskGuidStart = Guid.Empty;

        [DefaultSerialization("SafetyNVLParameterGuidTaskEnd")]
        [StorageVersion("3.5.5.0")]
        [DefaultDuplication(DuplicationMethod.Reference)]
        private Guid _netVarTaskGuidEnd = Guid.Empty;

        /// <summary>
        /// Maps checker ids to declaration entry ids. GenerateCode rebuilds it from the current
        /// entries, and both CheckerIds and BuildObjectFromCode push it into the declaration object
        /// so its lookup is present after loading.
        /// </summary>
        [DefaultSerialization("AllEntriesHashtable")]
        [StorageVersion("3.5.5.0")]
        [DefaultDuplication(DuplicationMethod.Reference)]
        private Hashtable _checkerIdToLineNumber = new Hashtable();

        /// <summary>
        /// Network configuration rows. The search, replace, pool and language model code only read
        /// the first row, and SNVLReceiverNetworkItems adds a default row whenever the list is
        /// empty.
        /// </summary>
        [DefaultSerialization("SafetyNVLReceiverNetworkConfigList")]
        [StorageVersion("3.5.5.0")]
        [DefaultDuplication(DuplicationMethod.Reference)]
        private List<NetVarNetworkConfigItem> _networkConfigList = new List<NetVarNetworkConfigItem>();

        /// <summary>
        /// Size of the config block. CreateConfigArray appends five ushorts (2 bytes each, 10
        /// bytes), the receiver MD5 (16 bytes for an MD5 digest) and a 4-byte CRC, so 10 + 16 + 4 =
        /// 30. The config string, value and declaration loops all iterate this count, and the
        /// parameter range is declared as 0 to 29.
        /// </summary>
        private const int NUMBER_OF_CONFIG_BYTES = 30;

        // Unique position ids of the text fields on the main page
        private const long POSID_MAIN_PAGE = 1001L << 32;
        // Unique position ids of the columns of the network table
        private const long POSID_NETWORK_TABLE = 1002L << 32;
        /// <summary>
        /// Position ids keep their page or table in the upper 32 bits, e.g. 1001L &lt;&lt; 32 =
        /// 4299262263296, so the low bits can carry a field or column enum. Ids from
        /// POSID_MAIN_PAGE up to, but not including, POSID_NETWORK_TABLE_END belong to this
        /// object's own page and table, as UniqueIdToEditorLocation checks.
        /// </summary>
        private const long POSID_NETWORK_TABLE_END = 1003L << 32;

        /// <summary>
        /// Marks the meta info as an implicit IO-API mapping object and creates an empty
        /// declaration object owned by this instance, so Interface is set on every new receiver.
        /// </summary>
        public SafetyNVLReceiverObject()
            : base()
        {
            _objectMetaInfo.Type = CodeFormatObjectType.Mapping;
            _objectMetaInfo.Level = SafetyCodeLevel.Implicit;
            _objectMetaInfo.Useage = SafetyUseage.Ioapi;
            _interface = new SafetyNVLReceiverDeclObject(this);
            _extObjRef = new LMObjectIDs();
        }
        #endregion Members

        #region Properties

        /// <summary>
        /// Reports the undefined checker code class for every receiver.
        /// </summary>
        internal PELTELOR.ElreVia.SafetyChecker.CodeChecker.CodeClass CodeClass
        {
            get { return PELTELOR.ElreVia.SafetyChecker.CodeChecker.CodeClass.Undefined; }
        }

        /// <summary>
        /// Generates a Guid on the first read when none is stored. Because the field is serialized,
        /// the same Guid survives save and reload. The GVL-out, GVL-in and both task Guid
        /// properties below follow the same pattern.
        /// </summary>
        private Guid NetVarParamGuid
        {
            get
            {
                if (_netVarParamGuid == Guid.Empty)
                {                    
                    _netVarParamGuid = Guid.NewGuid();
                }
                return _netVarParamGuid;
            }
        }

        private Guid NetVarGVLOutGuid
        {
            get
            {
                if (_netVarGVLOutGuid == Guid.Empty)
                {                    
                    _netVarGVLOutGuid = Guid.NewGuid();
                }
                return _netVarGVLOutGuid;
            }
        }

        private Guid NetVarGVLInGuid
        {
            get
            {
                if (_netVarGVLInGuid == Guid.Empty)
                {                    
                    _netVarGVLInGuid = Guid.NewGuid();
                }
                return _netVarGVLInGuid;
            }
        }

        /// <summary>
        /// The setter lets AddToNetVarProperties store Guids created by the network-variable
        /// properties instead of a lazily generated one.
        /// </summary>
        private Guid NetVarTaskGuidStart
        {
            get
            {
                if (_netVarTaskGuidStart == Guid.Empty)
                {                    
                    _netVarTaskGuidStart = Guid.NewGuid();
                }
                return _netVarTaskGuidStart;
            }
            set
            {
                _netVarTaskGuidStart = value;
            }
        }

        private Guid NetVarTaskGuidEnd
        {
            get
            {
                if (_netVarTaskGuidEnd == Guid.Empty)
                {                    
                    _netVarTaskGuidEnd = Guid.NewGuid();
                }
                return _netVarTaskGuidEnd;
            }
            set
            {
                _netVarTaskGuidEnd = value;
            }
        }

        /// <summary>
        /// Returns a clone of the associated sender's network-variable properties. It returns null
        /// when the sender Guid names no object in the project, or when that object is not a
        /// SafetyNVLSenderObject. GetStructuredLanguageModel passes this result to
        /// NVLHelper.GetFlagsFromConfig.
        /// </summary>
        private INetVarProperties3 NVProps
        {
            get
            {
                if (APEnvironment.ObjectMgr.ExistsObject(_metaObject.ProjectHandle, _associatedSender))
                {
                    IMetaObject senderMetaObj = APEnvironment.ObjectMgr.GetObjectToRead(
                        _metaObject.ProjectHandle, _associatedSender);
                    SafetyNVLSenderObject senderObj = senderMetaObj.Object as SafetyNVLSenderObject;
                    if (senderObj == null)
                    {
                        return null;
                    }
                    else
                    {
                        return (INetVarProperties3)senderObj.NetVarProperties.Clone();
                    }
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// The first assignment to either Code or DeclIdTable only sets _bCanBuildObject. Every
        /// later assignment to either rebuilds the declaration object from the stored blobs.
        /// GenerateCode writes _code directly rather than through this setter, so generating never
        /// triggers a rebuild.
        /// </summary>
        [DefaultSerialization("SafetyNVLReceiverCode")]
        [StorageVersion("3.5.5.0")]
        [DefaultDuplication(DuplicationMethod.Reference)]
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
                if (_bCanBuildObject)
                {
                    BuildObjectFromCode();
                }
                _bCanBuildObject = true;
            }
        }

        /// <summary>
        /// Shares the _bCanBuildObject flag with Code. For example, if Code is assigned first, that
        /// only arms the flag, and assigning DeclIdTable afterwards calls BuildObjectFromCode with
        /// both blobs present.
        /// </summary>
        [DefaultSerialization("SafetyDeclIDTable")]
        [StorageVersion("3.5.5.0")]
        [DefaultDuplication(DuplicationMethod.Reference)]
        [SuppressMessage("AP.Patterns", "AvoidPropertiesReturningArrays")]
        public byte[] DeclIdTable
        {
            get
            {
                return _declIdTable;
            }
            set
            {
                _declIdTable = value;
                if (_bCanBuildObject)
                {
                    BuildObjectFromCode();
                }
                _bCanBuildObject = true;
            }
        }

        /// <summary>
        /// The getter returns a new array and the setter copies the given array into a new list, so
        /// callers never share the internal list. A null array makes the List constructor throw
        /// ArgumentNullException.
        /// </summary>
        [DefaultSerialization("TypesOfMappingFBs")]
        [StorageVersion("3.5.5.0")]
        [DefaultDuplication(DuplicationMethod.Reference)]
        [SuppressMessage("AP.Patterns", "AvoidPropertiesReturningArrays")]
        public string[] TypesOfMappingFBs
        {
            get
            {
                return _typesOfMappingFBs.ToArray();
            }
            set
            {
                _typesOfMappingFBs = new List<string>(value);
            }
        }

        #endregion

        #region IAbstractSafeCodeObject
        #region Implements IAbstractSafeCodeObject
        /// <summary>
        /// Serializes the declaration entries and receiver settings into _code in a fixed order:
        /// meta info, meta strings, content strings, values, declarations, view-only strings, a pre
        /// code section and a post code section, then the content CRC and overall length. All
        /// strings and values are added before their sections are written, because later
        /// declaration and code writing resolves them through GetStringRef and GetValueId.
        /// BuildObjectFromCode reads the sections in this same order.
        /// </summary>
        public override void GenerateCode()
        {
            // The cast goes through object because _interface is typed as the interface; any other
            // implementation of it would make this cast throw InvalidCastException.
            SafetyNVLReceiverDeclObject declObj = (SafetyNVLReceiverDeclObject)(object)_interface;

            SafetyCodeWriter codeWriter = new SafetyCodeWriter();
            codeWriter.SetFailSafe(NVLConstants.FailSafe, NVLConstants.StringTrue);

            // Two lists over the same entries: the receiver-typed list feeds the receiver helpers
            // and the MD5, while the base-typed list feeds the channel structure and config
            // values.
            List<ISafetyNVLReceiverTableEntry> specificEntries = new List<ISafetyNVLReceiverTableEntry>(declObj.TableEntries);
            List<ISafetyDeclarationTableEntry> entries = new List<ISafetyDeclarationTableEntry>(specificEntries);

            //declaration section
            SafetyStringTableWriter metaStringTableWriter = new SafetyStringTableWriter(codeWriter, CodeFormatSectionTags.MetaStringTable);
            // Meta strings are registered before the meta info section is written so its
            // references resolve. The meta string table is written after that section, which
            // matches the order SafetyMetaInfoReader and the meta string reader use when loading.
            SafetyCodeWriterHelper.AddMetaStringsToTable(this.ObjectMetaInfo, metaStringTableWriter);
            SafetyMetaInfoWriter miw = new SafetyMetaInfoWriter(codeWriter, this.ObjectMetaInfo, metaStringTableWriter);
            miw.WriteSection();
            metaStringTableWriter.WriteSection();

            // Separates the meta part from the object content that follows.
            codeWriter.MarkStartOfObjectContent();

            // Content string table. Every later writer resolves its names here, so nothing may be
            // added to it after its WriteSection call below.
            SafetyStringTableWriter stringTableWriter = new SafetyStringTableWriter(codeWriter, CodeFormatSectionTags.ContentStringTable);
            //Fill the custom strings with dummy content, content copy doesn't work to often!
            string tmpSenderObjVer = this.SenderObjectVersion;
            // An empty sender version is stored as NVLConstants.Ascii01 under the reserved id.
            // SanitizeSenderObjectVersion turns that value back into an empty string on loading,
            // so an empty version survives the round trip.
            if (string.Empty == tmpSenderObjVer)
            {
                tmpSenderObjVer = NVLConstants.Ascii01;
            }
            stringTableWriter.AddReservedString(tmpSenderObjVer, (int)ReservedStringIds2.SenderVersionString);

            // View-only strings are collected together with the receiver strings but written only
            // after the declaration table.
            SafetyViewOnlyStringTableWriter viewOnlyStringTableWriter = new SafetyViewOnlyStringTableWriter(codeWriter);

            SafetyNVLReceiverDeclObject.CodeAddNVLReceiverStringsToTable(stringTableWriter, viewOnlyStringTableWriter, specificEntries);

            // Channel map keyed by channel index. The same dictionary drives the channel strings,
            // values, declarations and the input mapping code, so these four steps stay in step
            // with each other.
            Dictionary<int, NameAndType> channels = NVLHelper.CreateChannelStructure(entries, true);
            AddConfigStringsToTable(stringTableWriter);
            AddInstanceStringsToTable(stringTableWriter);
            AddChannelStringsToTable(codeWriter, stringTableWriter, channels);

            // After this call the string table is closed, so every name used by declarations or
            // code lines must already be registered.
            stringTableWriter.WriteSection();

            SafetyValueTableWriter valueTableWriter = new SafetyValueTableWriter(codeWriter);
            // Initial values of the entries come first in the value table, followed by the config
            // bytes, instance constants and channel offsets.
            SafetyNVLReceiverDeclObject.CodeAddInitialValuesToTable(valueTableWriter, specificEntries);

            // MD5 over the entries and the sender version. CIContentHash recomputes it from the
            // same inputs, so the checker can compare it with the bytes embedded in the config
            // block.
            byte[] senderMD5 = NVLHelper.CalculateMD5bytesForReceiver(specificEntries, SenderObjectVersion);
            // Returns the 30 config bytes, so that AddConfigDeclarationsToTable can look up each
            // byte's value id.
            byte[] cfgBytes = AddConfigValuesToTable(valueTableWriter, entries, senderMD5);
            AddInstanceValuesToTable(valueTableWriter, specificEntries);
            AddChannelValuesToTable(valueTableWriter, channels);

            // All values are in place here; declarations below only look up ids of values that
            // were added above.
            valueTableWriter.WriteSection();

            // The decl id table is regenerated together with the code but kept in its own field,
            // not inside _code.
            _declIdTable = GenerateDeclIdTable();

            SafetyDeclarationTableWriter declTableWriter = new SafetyDeclarationTableWriter(codeWriter);
            // Declarations follow the same grouping as the values: entries, config bytes,
            // instance, then channels.
            SafetyNVLReceiverDeclObject.CodeAddDeclarations(stringTableWriter, valueTableWriter, declTableWriter, specificEntries);
            AddConfigDeclarationsToTable(stringTableWriter, valueTableWriter, declTableWriter, cfgBytes);
            AddInstanceDeclarationsToTable(stringTableWriter, valueTableWriter, declTableWriter, specificEntries);
            AddChannelDeclarationsToTable(codeWriter, stringTableWriter, declTableWriter, channels);
            // Rebuilds the checker-id lookup from the current entries once the declarations are
            // emitted. CheckerIds later hands it back to the declaration object.
            _checkerIdToLineNumber = declObj.CreateIdsForAllDeclEntries(specificEntries.ToArray<ISafetyNVLReceiverTableEntry>());
            declTableWriter.WriteSection();

            viewOnlyStringTableWriter.WriteSection();

            // pre code section
            codeWriter.WriteStartOfCodeSection(587202560);
            // The instance block is written identically in the pre and post code sections.
            WriteInstanceAspectPreAndPostcode(codeWriter, valueTableWriter, stringTableWriter);
            WriteChannelAspectPrecode(codeWriter, valueTableWriter, stringTableWriter, channels);
            // Closes the pre code section; the post code section is left open for the endings
            // below.
            codeWriter.WriteEndOfCodeSection();

            // post code section
            codeWriter.WriteStartOfCodeSection(620756992);
            WriteInstanceAspectPreAndPostcode(codeWriter, valueTableWriter, stringTableWriter);

            bool bDataWasManipulated = false;

            // Test hook. When TestHelper requests a one-time manipulation and code already exists,
            // one of three named scenarios may change how the section end, content CRC and overall
            // length are written. Each scenario marks the manipulation done and sets
            // bDataWasManipulated, so the standard ending below is skipped.
            if(TestHelper.ShouldPerformOneTimeManipulation(_code != null))
            {
                #region BuildErrorInCode - Second loading - corrupt _code
                bool bShouldManipulateObject = false;

                if ((bool)TestHelper.DataManipulationManager.ManipulateIncomingObject(bShouldManipulateObject, "GenerateCode_CorruptCode_SNVLRec"))
                {
                    // Corrupt content hash
                    codeWriter.WriteEndOfCodeSection();
                    // DoManipulationNow is true only while WriteContentCRC runs, so only the
                    // content hash step is affected in this scenario.
                    TestHelper.DataManipulationManager.DoManipulationNow = true;
                    ContentCRC = codeWriter.WriteContentCRC();
                    TestHelper.DataManipulationManager.DoManipulationNow = false;
                    codeWriter.WriteOverallLength();
                    TestHelper.DataManipulationManager.OneTimeManipulationDone();
                    bDataWasManipulated = true;
                }
                else if ((bool)TestHelper.DataManipulationManager.ManipulateIncomingObject(bShouldManipulateObject, "GenerateCode_SwitchEntries_SNVLRec"))
                {
                    // Switch order of entries
                    codeWriter.WriteOverallLength();
                    // This scenario writes the overall length before the content CRC and the
                    // section end, the reverse of the standard order.
                    ContentCRC = codeWriter.WriteContentCRC();
                    codeWriter.WriteEndOfCodeSection();
                    TestHelper.DataManipulationManager.OneTimeManipulationDone();
                    bDataWasManipulated = true;
                }
                else if ((bool)TestHelper.DataManipulationManager.ManipulateIncomingObject(bShouldManipulateObject, "GenerateCode_SkipEntry_SNVLRec"))
                {
                    // Skip content hash
                    codeWriter.WriteEndOfCodeSection();
                    // This scenario never calls WriteContentCRC, so ContentCRC keeps the value it
                    // had before this run.
                    codeWriter.WriteOverallLength();
                    TestHelper.DataManipulationManager.OneTimeManipulationDone();
                    bDataWasManipulated = true;
                }
                #endregion
            }

            // Standard behavior
            if(!bDataWasManipulated)
            {
                // Standard ending: close the post code section, then write the content CRC, then
                // the overall length.
                codeWriter.WriteEndOfCodeSection();
                ContentCRC = codeWriter.WriteContentCRC();
                codeWriter.WriteOverallLength();
            }

            // GetCodeAndReset returns the overall CRC and hands out the finished bytes into _code.
            // Assigning the field directly bypasses the Code setter, so no rebuild follows.
            OverallCRC = codeWriter.GetCodeAndReset(out _code);
        }



        #endregion

        #region CodeGenerationHelper
        
        #region StringTableWriter

        /// <summary>
        /// Registers one name per config byte, IOConstants.SHORT_BYTE followed by the index 0 to
        /// 29. AddConfigDeclarationsToTable later resolves the same 30 names.
        /// </summary>
        private void AddConfigStringsToTable(SafetyStringTableWriter sstw)
        {
            // 30 strings for config block
            for (int i = 0; i < NUMBER_OF_CONFIG_BYTES; ++i)
            {
                sstw.AddString(IOConstants.SHORT_BYTE + i);
            }
        }

        private void AddInstanceStringsToTable(SafetyStringTableWriter sstw)
        {
            // Registers the wildcard base name, the receiver type, the module id, in/out size and
            // params names, and the from/to bounds of parameter 0. AddInstanceDeclarationsToTable
            // and WriteInstanceAspectPreAndPostcode look these up, so they must be registered
            // before the table is written.
            sstw.AddString(IOConstants.stSTACKNAME_WILDCARD);

            sstw.AddString(NVLConstants.TypeReceiver);
            sstw.AddString(IOConstants.stSTACKNAME_WILDCARD + IOConstants.stSTACKN_MODULEID, true);
            sstw.AddString(IOConstants.stSTACKNAME_WILDCARD + IOConstants.stSTACKN_INSIZE, true);
            sstw.AddString(IOConstants.stSTACKNAME_WILDCARD + IOConstants.stSTACKN_OUTSIZE, true);
            sstw.AddString(IOConstants.stSTACKNAME_WILDCARD + IOConstants.stSTACKN_PARAMS, true);

            // parameter addresses
            sstw.AddString(IOConstants.stSTACKNAME_WILDCARD + IOConstants.stDOT_FROM + 0, true);
            sstw.AddString(IOConstants.stSTACKNAME_WILDCARD + IOConstants.stDOT_TO + 0, true);
        }

        private void AddChannelStringsToTable(SafetyCodeWriter scw, SafetyStringTableWriter sstw, Dictionary<int, NameAndType> channels)
        {
            // Registers the end-of-input marker, the INOK name and the offset name ahead of the
            // per-channel names.
            sstw.AddString(IOConstants.stEND_INPUT);

            sstw.AddString(IOConstants.stSTACKNAME_WILDCARD + IOConstants.stSTACKN_INOK, true);
            sstw.AddString(IOConstants.stOFFSET);

            // Each channel registers its mapping FB name and the FB's offset member. Boolean
            // channels add a value member numbered by the bit within its byte; other channels add
            // a single value member.
            foreach (KeyValuePair<int, NameAndType> channel in channels)
            {
                // mapping FB
                sstw.AddMappingFBString(NVLHelper.BuildMappingFBName(scw, SafetyTypes.ToString(channel.Value.Type), true, null));
                // all input channels have input offsets
                sstw.AddString(NVLHelper.BuildMappingFBName(scw, SafetyTypes.ToString(channel.Value.Type), true, IOConstants.stOFFSET), true);

                // input(s)
                if (channel.Value.Type == CodeFormatBaseType.BOOL || channel.Value.Type == CodeFormatBaseType.SAFEBOOL)
                {
                    // Bit position within the byte, e.g. channel 13 gives 13 % 8 = 5, so stVAL
                    // followed by 5 is registered.
                    int nMod = channel.Key % 8;
                    sstw.AddString(IOConstants.stVAL + nMod);
                    sstw.AddString(NVLHelper.BuildMappingFBName(scw, SafetyTypes.ToString(channel.Value.Type), true, IOConstants.stVAL + nMod), true);
                }
                else
                {
                    sstw.AddString(IOConstants.stVAL);
                    sstw.AddString(NVLHelper.BuildMappingFBName(scw, SafetyTypes.ToString(channel.Value.Type), true, IOConstants.stVAL), true);
                }
            }
        }
        #endregion

        #region ValueTableWriter
        private byte[] AddConfigValuesToTable(SafetyValueTableWriter svtw, List<ISafetyDeclarationTableEntry> entries, byte[] md5)
        {
            // Adds the 30 config bytes as SAFEBYTE values, then 0 and 29 as SAFEINT bounds.
            // AddInstanceDeclarationsToTable looks up those two bound values for the from/to
            // declarations of parameter 0.
            byte[] resultArr = CreateConfigArray(md5);

            foreach (byte singleByte in resultArr)
            {
                svtw.AddValue(singleByte.ToString(), SafetyTypes.stSAFEBYTE);
            }

            // array from
            svtw.AddValue(0.ToString(), SafetyTypes.stSAFEINT);

            // array to
            svtw.AddValue((NUMBER_OF_CONFIG_BYTES - 1).ToString(), SafetyTypes.stSAFEINT);

            return resultArr;
        }

        private void AddInstanceValuesToTable(SafetyValueTableWriter svtw, List<ISafetyNVLReceiverTableEntry> tableEntries)
        {
            // Module id, the constant 56 and the channel bit size; AddInstanceDeclarationsToTable
            // resolves the same three values for MODULEID, OUTSIZE and INSIZE.
            svtw.AddValue(_logicalModuleId, ConstantUsage.Normal);
            svtw.AddValue(56, ConstantUsage.Normal);
            svtw.AddValue(NVLHelper.CalculateReceiverChannelBitSize(tableEntries), ConstantUsage.Normal);
        }

        /// <summary>
        /// Only channels with WriteOffsetIntoValueTable set store their key as an input offset.
        /// WriteChannelAspectPrecode later fetches offset ids by key with
        /// ConstantUsage.InputOffset.
        /// </summary>
        private void AddChannelValuesToTable(SafetyValueTableWriter svtw, Dictionary<int, NameAndType> channels)
        {
            foreach (KeyValuePair<int, NameAndType> channel in channels)
            {
                // all input channels have input offsets
                if (channel.Value.WriteOffsetIntoValueTable)
                {
                    svtw.AddValue(channel.Key, ConstantUsage.InputOffset);
                }
            }
        }

        /// <summary>
        /// Builds the config block in order: connection id, FSoE address, sub-module id 2, watchdog
        /// time and the sender version length, then the MD5, then a CRC over all bytes before it.
        /// GetConfigValuesFromCode reads back the first four ushorts and takes indices 0, 1 and 3,
        /// skipping the fixed 2 at index 2.
        /// </summary>
        private byte[] CreateConfigArray(byte[] md5)
        {
            byte[] outputArray = new byte[0];

            // SNVL config constants
            outputArray = NVLHelper.AddUShortToByteArray(_connectionID, outputArray); // Receiver: ConnectionID
            outputArray = NVLHelper.AddUShortToByteArray(_fSoEAddress, outputArray);
            outputArray = NVLHelper.AddUShortToByteArray(2, outputArray);  // Receiver: Sub-Module ID
            outputArray = NVLHelper.AddUShortToByteArray(_watchdogTime, outputArray);
            outputArray = NVLHelper.AddUShortToByteArray(16, outputArray); // length of Sender object version

            // MD5
            outputArray = NVLHelper.ConcatenateByteArrays(outputArray, md5);

            // CRC      // uint
            outputArray = NVLHelper.AddUIntToByteArray(CalculateCRC(outputArray), outputArray);

            return outputArray;
        }

        /// <summary>
        /// Runs the Ether32 CRC of SafetyCrcCalculator with start value 0 over the given bytes.
        /// CreateConfigArray passes the ushorts and the MD5, so the CRC never covers itself.
        /// </summary>
        private uint CalculateCRC(byte[] confArray)
        {
            SafetyCrcCalculator crcCalc = new SafetyCrcCalculator();
            uint crcResult = crcCalc.CalculateEther32Crc(0, confArray);
            return crcResult;
        }
        #endregion ValueTableWriter

        #region DeclarationTableWriter
        /// <summary>
        /// Declares each config byte as a static variable named IOConstants.SHORT_BYTE plus the
        /// index, with that byte as its value. cfgBytes must hold at least 30 bytes or the index
        /// throws.
        /// </summary>
        private void AddConfigDeclarationsToTable(SafetyStringTableWriter sstw, SafetyValueTableWriter svtw, SafetyDeclarationTableWriter sdtw, byte[] cfgBytes)
        {
            for (int i = 0; i < NUMBER_OF_CONFIG_BYTES; ++i)
            {
                Declaration2 decl = new Declaration2();
                decl.Scope = new SafetyScope2(ScopeBase2.VAR_STATIC);
                decl.NameStringRef = sstw.GetStringRef(IOConstants.SHORT_BYTE + i);
                decl.TypeOrInitRef = svtw.GetValueId(cfgBytes[i].ToString(), SafetyTypes.stSAFEBYTE);
                decl.HasValueRef = true;
                decl.CommentStringRef = sstw.GetStringRef(string.Empty);
                sdtw.AddDeclaration(decl);
            }
        }

        /// <summary>
        /// Declares the global receiver instance, its params sub-variable, the 0 to 29 parameter
        /// range, the module id, the input size and the output size. Passing -1 as the value marks
        /// a declaration that refers to a type string instead of a value.
        /// </summary>
        private void AddInstanceDeclarationsToTable(SafetyStringTableWriter sstw, SafetyValueTableWriter svtw, SafetyDeclarationTableWriter sdtw, List<ISafetyNVLReceiverTableEntry> tableEntries)
        {
            string stBasename = IOConstants.stSTACKNAME_WILDCARD;

            // basename - global variable
            AddReceiverDeclarationEntry(sstw, sdtw, new SafetyScope2(ScopeBase2.VAR_GLOBAL, ScopeExt2.IOAPI), stBasename, NVLConstants.TypeReceiver, -1, string.Empty);
            // stParams
            AddReceiverDeclarationEntry(sstw, sdtw, new SafetyScope2(ScopeBase2.VAR_SUB), stBasename + IOConstants.stSTACKN_PARAMS, string.Empty, -1, string.Empty);
            // parameter addresses
            AddReceiverDeclarationEntry(sstw, sdtw, new SafetyScope2(ScopeBase2.VAR_SUB), stBasename + IOConstants.stDOT_FROM + 0,
                string.Empty, svtw.GetValueId(0.ToString(), SafetyTypes.stSAFEINT),
                string.Empty);

            AddReceiverDeclarationEntry(sstw, sdtw, new SafetyScope2(ScopeBase2.VAR_SUB), stBasename + IOConstants.stDOT_TO + 0,
                string.Empty, svtw.GetValueId((NUMBER_OF_CONFIG_BYTES - 1).ToString(), SafetyTypes.stSAFEINT),
                string.Empty);
            // parameters
            AddReceiverDeclarationEntry(sstw, sdtw, new SafetyScope2(ScopeBase2.VAR_SUB), stBasename + IOConstants.stSTACKN_MODULEID,
               SafetyTypes.stSAFEINT, svtw.GetValueId(_logicalModuleId, ConstantUsage.Normal),
               string.Empty);

            AddReceiverDeclarationEntry(sstw, sdtw, new SafetyScope2(ScopeBase2.VAR_SUB), stBasename + IOConstants.stSTACKN_INSIZE,
               SafetyTypes.stSAFEINT, svtw.GetValueId(NVLHelper.CalculateReceiverChannelBitSize(tableEntries), ConstantUsage.Normal),
               string.Empty);

            AddReceiverDeclarationEntry(sstw, sdtw, new SafetyScope2(ScopeBase2.VAR_SUB), stBasename + IOConstants.stSTACKN_OUTSIZE,
               SafetyTypes.stSAFEINT, svtw.GetValueId(56, ConstantUsage.Normal),
               string.Empty);
        }

        /// <summary>
        /// Builds one Declaration2. A value of -1 means there is no value, and TypeOrInitRef then
        /// points to the type string. Any other value is used directly as the value id; for
        /// example, val 5 sets HasValueRef to true and TypeOrInitRef to 5.
        /// </summary>
        private void AddReceiverDeclarationEntry(SafetyStringTableWriter sstw, SafetyDeclarationTableWriter sdtw, SafetyScope2 scope, string name, string type, int val, string cmt)
        {
            Declaration2 decl = new Declaration2();
            decl.Scope = scope;
            decl.NameStringRef = sstw.GetStringRef(name);
            decl.HasValueRef = (-1 == val) ? false : true;
            decl.TypeOrInitRef = (decl.HasValueRef) ? val : sstw.GetStringRef(type);
            decl.CommentStringRef = sstw.GetStringRef(cmt);
            sdtw.AddDeclaration(decl);
        }

        /// <summary>
        /// Declares the INOK pseudo-channel, then for each channel its mapping FB, offset and value
        /// member. The names list declares each distinct name once, so channels that produce the
        /// same FB or member name share one declaration. Also rebuilds _typesOfMappingFBs from
        /// scratch.
        /// </summary>
        private void AddChannelDeclarationsToTable(SafetyCodeWriter scw, SafetyStringTableWriter sstw, SafetyDeclarationTableWriter sdtw, Dictionary<int, NameAndType> channels)
        {
            _typesOfMappingFBs.Clear();

            // pseudo-channels
            AddReceiverDeclarationEntry(sstw, sdtw, new SafetyScope2(ScopeBase2.VAR_SUB), IOConstants.stSTACKNAME_WILDCARD + IOConstants.stSTACKN_INOK, string.Empty, -1, string.Empty);
            List<string> names = new List<string>();
            // mapping FBs for inputs : declaration
            foreach (KeyValuePair<int, NameAndType> channel in channels)
            {
                // Create Declaration for MappingFBs
                string stMappingFBName = NVLHelper.BuildMappingFBName(scw, SafetyTypes.ToString(channel.Value.Type), true, null);
                AddToTypesOfMappingFBs(stMappingFBName);
                string stOffsetName = NVLHelper.BuildMappingFBName(scw, SafetyTypes.ToString(channel.Value.Type), true, IOConstants.stOFFSET);

                if (!names.Contains(stMappingFBName))
                {
                    AddReceiverDeclarationEntry(sstw, sdtw, new SafetyScope2(ScopeBase2.VAR_STATIC), stMappingFBName, stMappingFBName, -1, string.Empty);
                    names.Add(stMappingFBName);
                }
                // all input channels have input offsets
                if (!names.Contains(stOffsetName))
                {
                    AddReceiverDeclarationEntry(sstw, sdtw, new SafetyScope2(ScopeBase2.VAR_SUB, ScopeExt2.NORMAL), stOffsetName, string.Empty, -1, string.Empty);
                    names.Add(stOffsetName);
                }

                // input(s)
                if (SafetyTypes.IsBooleanType(channel.Value.Type))
                {
                    // Boolean channels get one value member per bit position, e.g. channels 3 and
                    // 11 both map to position 3 and so share one declaration.
                    int nMod = channel.Key % 8;
                    string valueName = NVLHelper.BuildMappingFBName(scw, SafetyTypes.ToString(channel.Value.Type), true, IOConstants.stVAL + nMod);
                    if (!names.Contains(valueName))
                    {
                        AddReceiverDeclarationEntry(sstw, sdtw, new SafetyScope2(ScopeBase2.VAR_SUB, ScopeExt2.NORMAL), valueName, string.Empty, -1, string.Empty);
                        names.Add(valueName);
                    }
                }
                else
                {
                    string valueName = NVLHelper.BuildMappingFBName(scw, SafetyTypes.ToString(channel.Value.Type), true, IOConstants.stVAL);
                    if (!names.Contains(valueName))
                    {
                        AddReceiverDeclarationEntry(sstw, sdtw, new SafetyScope2(ScopeBase2.VAR_SUB, ScopeExt2.NORMAL), valueName, string.Empty, -1, string.Empty);
                        names.Add(valueName);
                    }
                }
            }
        }
        #endregion

        #region CodeWriter
        /// <summary>
        /// Writes the instance block, which refers to the first config byte, the params name, the
        /// base name and the receiver type. IOConstants.SHORT_BYTE + "0" yields the same text as
        /// SHORT_BYTE + 0 in AddConfigStringsToTable, so the lookup finds config byte 0.
        /// </summary>
        private void WriteInstanceAspectPreAndPostcode(SafetyCodeWriter scw, SafetyValueTableWriter svtw, SafetyStringTableWriter sstw)
        {
            //block
            scw.WriteCodeLine(16777216, 0);

            // com param
            scw.WriteCodeLine(1140850688, 0);
            scw.WriteCodeLine(268435456, sstw.GetStringRef(IOConstants.SHORT_BYTE + "0"));     // config string
            scw.WriteCodeLine(318767104, sstw.GetStringRef(IOConstants.stSTACKNAME_WILDCARD + IOConstants.stSTACKN_PARAMS));
            scw.WriteCodeLine(268435456, sstw.GetStringRef(IOConstants.stSTACKNAME_WILDCARD));
            scw.WriteCodeLine(402653184, sstw.GetStringRef(NVLConstants.TypeReceiver));
            scw.WriteCodeLine(1157627904, 0);
        }

        /// <summary>
        /// Writes the INOK channel, then the channel mapping. Non-boolean channels are written one
        /// at a time as analog mappings. Boolean channels are collected into groups of up to eight
        /// bits, and each group is written as one digital mapping using the offset of the byte's
        /// first key.
        /// </summary>
        private void WriteChannelAspectPrecode(SafetyCodeWriter scw, SafetyValueTableWriter svtw, SafetyStringTableWriter sstw, Dictionary<int, NameAndType> channels)
        {
            // block
            scw.WriteCodeLine(16777216, 0);

            // INOK channel (is really an output for NVL Receiver)
            scw.WriteCodeLine(285212672, sstw.GetStringRef(IOConstants.stSTACKNAME_WILDCARD + IOConstants.stSTACKN_INOK));
            scw.WriteCodeLine(536870912, 0);
            scw.WriteCodeLine(67108864, sstw.GetStringRef(IOConstants.stEND_INPUT));

            // channels
            // csorting
            List<int> tmpRefList = new List<int>();
            List<int> tmpNameList = new List<int>();
            int nHighestIdx = 0;

            // Max throws on an empty sequence, so with no channels the highest index stays 0.
            if (channels.Keys.Count > 0)
            {
                nHighestIdx = channels.Keys.Max();
            }

            // input channels
            foreach (KeyValuePair<int, NameAndType> channel in channels)
            {
                // mapping FBs are always the same
                string stMappingFB = NVLHelper.BuildMappingFBName(scw, SafetyTypes.ToString(channel.Value.Type), true, null);
                string stOffset = stMappingFB + "." + IOConstants.stOFFSET;
                string stVal = stMappingFB + "." + IOConstants.stVAL;

                // Commented-out channels emit no mapping of their own, but a boolean one can still
                // close and flush its group below.
                if (!channel.Value.OutCommented)
                {
                    if (SafetyTypes.IsBooleanType(channel.Value.Type))
                    {
                        // sorting

                        // outputstruct
                        // group value
                        int nMod = channel.Key % 8;
                        // Pending bit reference and variable name are kept in parallel lists, so
                        // position k in each belongs to the same channel.
                        string valueName = NVLHelper.BuildMappingFBName(scw, SafetyTypes.ToString(channel.Value.Type), true, IOConstants.stVAL + nMod);
                        tmpRefList.Add(sstw.GetStringRef(valueName));
                        tmpNameList.Add(sstw.GetStringRef(channel.Value.Name));
                    }
                    else
                    {
                        // outputstruct
                        int nOffId = svtw.GetValueId(channel.Key, ConstantUsage.InputOffset);
                        scw.WriteAnalogInputMapping(nOffId, sstw.GetStringRef(stOffset), sstw.GetStringRef(stMappingFB), sstw.GetStringRef(stVal), sstw.GetStringRef(channel.Value.Name));
                    }
                }

                // A group closes at the last bit of a byte or at the highest key. For example,
                // keys 8, 9 and 13 with 13 highest close at 13, with offset key 13 - 5 = 8. The FB
                // and offset names come from the closing channel, and a group whose channels were
                // all commented out writes nothing.
                if (SafetyTypes.IsBooleanType(channel.Value.Type) && ((channel.Key % 8 == 7) || channel.Key == nHighestIdx))
                {
                    // group finished
                    // sorting
                    int nId = channel.Key - (channel.Key % 8);
                    int nOffId = svtw.GetValueId(nId, ConstantUsage.InputOffset);

                    if (tmpRefList.Count > 0 && tmpNameList.Count > 0)
                    {
                        // outputstruct
                        scw.WriteDigitalInputMapping(nOffId, sstw.GetStringRef(stOffset), sstw.GetStringRef(stMappingFB), tmpRefList.ToArray(), tmpNameList.ToArray());
                    }

                    // Lists are reset after every group, so bits never carry over into the next
                    // byte.
                    tmpRefList = new List<int>();
                    tmpNameList = new List<int>();
                }
            }

            scw.WriteCodeLine(33554432, sstw.GetStringRef(IOConstants.stEND_INPUT));
        }
        #endregion



        #endregion CodeGenerationHelper

        #region Types of MappingFB Helper
        /// <summary>Add the new mappingFB type to the member _typesOfMappingFBs, if it wasn't already added before</summary>
        /// <param name="stType">The string representation of the type</param>
        private void AddToTypesOfMappingFBs(string stType)
        {
            if (!_typesOfMappingFBs.Contains(stType))
            {
                _typesOfMappingFBs.Add(stType);
            }
        }
        #endregion Types of MappingFB Helper

        #region DeclIdTable
        /// <summary>
        /// Writes only the variable id section for the current entries into a separate writer and
        /// returns those bytes; the CRC returned by GetCodeAndReset is discarded.
        /// </summary>
        public byte[] GenerateDeclIdTable()
        {
            ISafetyNVLReceiverDeclObject declObj = _interface;

            SafetyCodeWriter codeWriter = new SafetyCodeWriter();

            SafetyVarIdTableWriter varIdTableWriter = new SafetyVarIdTableWriter(codeWriter, declObj.TableEntries.ToArray());
            varIdTableWriter.WriteSection();

            byte[] bResult;
            codeWriter.GetCodeAndReset(out bResult);

            return bResult;
        }
        #endregion DeclIdTable

        #region IAbstractSafetyCodeObject2
        /// <summary>
        /// Returns all checker ids sorted in ascending order, e.g. keys {7, 3} give [3, 7]. As a
        /// side effect it hands the lookup table to the declaration object.
        /// GetPositionForNetVarItem uses the first, smallest id.
        /// </summary>
        [SuppressMessage("AP.Patterns", "AvoidPropertiesReturningArrays")]
        public long[] CheckerIds
        {
            get
            {
                // create dictionary with all entries [Id] -> [Editor line number]
                (_interface as SafetyNVLReceiverDeclObject).CheckerIdToEntryId = _checkerIdToLineNumber;

                long[] checkerIds = new long[_checkerIdToLineNumber.Keys.Count];
                _checkerIdToLineNumber.Keys.CopyTo(checkerIds, 0);
                Array.Sort(checkerIds);

                return checkerIds;
            }
        }

        /// <summary>
        /// Clears and refills the external references with those of this object under the receiver
        /// type name.
        /// </summary>
        internal void DetermineReferenceData()
        {
            _extObjRef.Clear();
            SafetyApplicationObject.AddExternalObjRef(_metaObject, NVLConstants.TypeReceiver, _extObjRef);
        }

        internal LMObjectIDs ExternalObjectReferences { get { return _extObjRef; } }
        #endregion IAbstractSafetyCodeObject2

        #region AbstractSafeObject

        #region Deserialization C# <- .sfy
        /// <summary>
        /// Replaces the declaration object with a fresh one and parses _code and _declIdTable into
        /// it. Then copies the parsed name, comment, version, sender version and connection
        /// settings into this object's properties.
        /// </summary>
        public override void BuildObjectFromCode()
        {
            Interface = new SafetyNVLReceiverDeclObject();
            SafetyNVLReceiverDeclObject objInterface = _interface as SafetyNVLReceiverDeclObject;
            string objectName;
            string objectComment;
            string objectVersion;
            string senderObjectVersion;
            ushort senderFSoEAddress;
            ushort connectionID;
            ushort watchdogTime;

            BuildObjectFromCode(objInterface, out objectName, out objectComment, out objectVersion,
                out senderObjectVersion, out senderFSoEAddress, out connectionID, out watchdogTime);
            ObjectName = objectName;
            ObjectComment = objectComment;
            ObjectVersion = objectVersion;
            SenderObjectVersion = senderObjectVersion;
            FSoEAddress = senderFSoEAddress;
            ConnectionID = connectionID;
            WatchdogTime = watchdogTime;
        }

        /// <summary>
        /// The out parameters start empty or zero so they hold defined values if parsing throws.
        /// Besides filling declObj, parsing overwrites this object's _objectMetaInfo,
        /// _senderObjectVersion, _logicalModuleId and config fields. An ApplicationException from
        /// any reader becomes a SafetyException naming the object; other exceptions propagate
        /// unchanged.
        /// </summary>
        public void BuildObjectFromCode(SafetyNVLReceiverDeclObject declObj, out string stObjectName, out string stObjectComment,
                                        out string stObjectVersion, out string senderObjectVersion, 
                                        out ushort nSenderFSoEAddress, out ushort nConnectionID, 
                                        out ushort nWatchdogTime)
        {
            stObjectName = string.Empty;
            stObjectComment = string.Empty;
            stObjectVersion = string.Empty;
            senderObjectVersion = string.Empty;
            nSenderFSoEAddress = 0;
            nConnectionID = 0;
            nWatchdogTime = 0;

            try
            {
                SafetyCodeReader codeReader = new SafetyCodeReader(_code);

                #region BuildError - Second loading
                // Test hook that may swap in a corrupted copy of _code before any section is read.
                if(TestHelper.DataManipulationManager != null)
                {
                    bool bShouldManipulateObject = false;

                    if ((bool)TestHelper.DataManipulationManager.ManipulateIncomingObject(bShouldManipulateObject, "BuildObjectFromCode_CorruptCode_SNVLRec"))
                    {
                        byte[] _corruptedCode = TestHelper.GetCorruptedByteArray(_code);
                        codeReader = new SafetyCodeReader(_corruptedCode);
                    }
                }
                #endregion

                // Meta info is read before the meta string table, mirroring the write order in
                // GenerateCode.
                SafetyMetaInfoReader mir = new SafetyMetaInfoReader(codeReader);
                mir.ReadSection();

                SafetyStringTableReader metaStringTableReader = new SafetyStringTableReader(codeReader, CodeFormatSectionTags.MetaStringTable);
                metaStringTableReader.ReadSection();

                // Replaces the current meta info; CommitObjectChange saves and restores it around
                // this call.
                _objectMetaInfo = mir.GetMetaInfoObject(metaStringTableReader);

                stObjectName = _objectMetaInfo.ObjectName;
                stObjectComment = _objectMetaInfo.ObjectComment;
                stObjectVersion = _objectMetaInfo.ObjectVersionString;

                SafetyStringTableReader strTableReader = null;
                SafetyValueTableReader valueTableReader = null;

                #region NVLReceiverVersionStringError - Second Loading

                // Two more test scenarios read the value table before the content string table, or
                // build the string reader without reading its section. Either sets bSecondLoading
                // so the normal read below is skipped.
                bool bSecondLoading = false;

                if (TestHelper.DataManipulationManager != null)
                {
                    bool bShouldManipulateObject = false;

                    if ((bool)TestHelper.DataManipulationManager.ManipulateIncomingObject(bShouldManipulateObject, "BuildObjectFromCode_SwitchEntries_SNVLRec"))
                    {
                        senderObjectVersion = _senderObjectVersion;
                        valueTableReader = new SafetyValueTableReader(codeReader);
                        valueTableReader.ReadSection();
                        strTableReader = new SafetyStringTableReader(codeReader, CodeFormatSectionTags.ContentStringTable);
                        strTableReader.ReadSection();
                        _senderObjectVersion = strTableReader.GetString((int)ReservedStringIds2.SenderVersionString);
                        SanitizeSenderObjectVersion();
                        bSecondLoading = true;
                    }
                    else if ((bool)TestHelper.DataManipulationManager.ManipulateIncomingObject(bShouldManipulateObject, "BuildObjectFromCode_SkipEntry_SNVLRec"))
                    {
                        strTableReader = new SafetyStringTableReader(codeReader, CodeFormatSectionTags.ContentStringTable);
                        _senderObjectVersion = strTableReader.GetString((int)ReservedStringIds2.SenderVersionString);
                        SanitizeSenderObjectVersion();
                        senderObjectVersion = _senderObjectVersion;
                        valueTableReader = new SafetyValueTableReader(codeReader);
                        valueTableReader.ReadSection();
                        bSecondLoading = true;
                    }
                }

                if (!bSecondLoading)
                {
                #endregion
                    // Normal path: content string table first, then the value table, matching the
                    // write order.
                    strTableReader = new SafetyStringTableReader(codeReader, CodeFormatSectionTags.ContentStringTable);
                    strTableReader.ReadSection();
                    _senderObjectVersion = strTableReader.GetString((int)ReservedStringIds2.SenderVersionString);
                    SanitizeSenderObjectVersion();
                    senderObjectVersion = _senderObjectVersion;
                    valueTableReader = new SafetyValueTableReader(codeReader);
                    valueTableReader.ReadSection();
                }



                SafetyVarIdTableReader safetyVarIdTableReader;

                // The var id table is optional; a missing or empty blob passes null on to the
                // declaration parser.
                if (_declIdTable != null && _declIdTable.Length != 0)
                {
                    safetyVarIdTableReader = new SafetyVarIdTableReader(new SafetyCodeReader(_declIdTable));
                    safetyVarIdTableReader.MandatorySection = false;
                    safetyVarIdTableReader.ReadSection();
                }
                else
                {
                    safetyVarIdTableReader = null;
                }

                // The declaration table and the view-only strings follow the value table in the
                // blob, in the order GenerateCode wrote them.
                SafetyDeclarationTableReader declTableReader = new SafetyDeclarationTableReader(codeReader);
                declTableReader.ReadSection();
                SafetyViewOnlyStringTableReader viewOnlyStringTableReader = new SafetyViewOnlyStringTableReader(codeReader);
                viewOnlyStringTableReader.ReadSection();

                SafetyCodeReaderHelper scrHelper = new SafetyCodeReaderHelper();

                uint uiLm;
                // Parses the declarations from all tables; the logical module id comes back as a
                // uint and is cast to int.
                declObj.CodeGetDeclarationsFromCode(scrHelper, strTableReader, valueTableReader, declTableReader, safetyVarIdTableReader, viewOnlyStringTableReader, out uiLm);
                _logicalModuleId = (int)uiLm;

                // Restores the connection id, FSoE address and watchdog time from the config byte
                // declarations.
                GetConfigValuesFromCode(scrHelper, strTableReader, valueTableReader, declTableReader);

                nSenderFSoEAddress = _fSoEAddress;
                nConnectionID = _connectionID;
                nWatchdogTime = _watchdogTime;

                // Create Lookup-Tables because they aren't serialized
                (_interface as SafetyNVLReceiverDeclObject).CheckerIdToEntryId = _checkerIdToLineNumber;
                // The overall CRC is read last, after all sections.
                _objectMetaInfo.OverallCRC = (uint)codeReader.ReadOverallCrc();
            }
            catch (ApplicationException)
            {
                throw new SafetyException(string.Format(StringsSafety.ErrorDeserialization0, ObjectName));
            }
        }

        /// <summary>
        /// Reverses the substitution made in GenerateCode: a stored NVLConstants.Ascii01 becomes an
        /// empty sender version again.
        /// </summary>
        private void SanitizeSenderObjectVersion()
        {
            if (_senderObjectVersion == NVLConstants.Ascii01)
            {
                _senderObjectVersion = string.Empty;
            }
        }

        /// <summary>
        /// Collects the values of declarations named by0 to by7 into an 8-byte buffer, indexed by
        /// the last digit of the name, e.g. by6 goes to cfgBytes[6]. Other declarations are
        /// ignored, and bytes that are never matched stay 0.
        /// </summary>
        private void GetConfigValuesFromCode(SafetyCodeReaderHelper scrHelper, SafetyStringTableReader sstr, SafetyValueTableReader svtr, SafetyDeclarationTableReader sdtr)
        {
            // for evaluating the config values
            List<string> cfgByteNames = new List<string>(new string[] { "by0", "by1", "by2", "by3", "by4", "by5", "by6", "by7" });
            byte[] cfgBytes = new byte[8];

            foreach (Declaration2 decl in sdtr.GetDeclarations2())
            {
                string stVarScope;
                string stVarName;
                string stVarType;
                string stVarAddr;
                string stVarComment;
                bool bIsInOut;

                scrHelper.CreateDeclarationEntry2(decl, sstr, svtr, out stVarScope, out stVarName, out stVarType, out stVarAddr, out stVarComment, out bIsInOut);
                SafetyScope2 safetyScope = new SafetyScope2(stVarScope);

                // every config declaration has a value
                // check if we're dealing with config
                if (cfgByteNames.Contains(stVarName))
                {
                    int nIdx = int.Parse(stVarName[stVarName.Length - 1].ToString());

                    if (nIdx < 8)
                    {
                        cfgBytes[nIdx] = (byte)svtr.GetValueBinary(decl.TypeOrInitRef);
                    }
                }
            }

            // Indices 0, 1 and 3 become connection id, FSoE address and watchdog time, matching
            // the write order in CreateConfigArray, where index 2 holds the fixed sub-module id.
            ushort[] outConfigs = NVLHelper.EightBytesTo3UShorts(cfgBytes);
            Debug.Assert(outConfigs.Length == 4);

            _connectionID = outConfigs[0];
            _fSoEAddress = outConfigs[1];
            _watchdogTime = outConfigs[3];
        }
        #endregion Deserialization C# <- .sfy

        #region Clone

        /// <summary>
        /// A receiver with no code clones to a default instance. Otherwise the code, decl id table,
        /// checker table, meta info, identifier pair and declaration object are cloned, and the
        /// cloned declaration object is rebound to the new owner. The mapping FB list, module list,
        /// external references and network list are assigned as the same instances, so changes
        /// through either object show in both.
        /// </summary>
        public override object Clone()
        {
            SafetyNVLReceiverObject clone = new SafetyNVLReceiverObject();
            if (_code == null)
            {
                return clone;
            }

            {
                clone._objectMetaInfo = this._objectMetaInfo.Clone();
                clone._code = (byte[])_code.Clone();
                clone._bCanBuildObject = _bCanBuildObject;
                clone._checkerIdToLineNumber = (Hashtable)_checkerIdToLineNumber.Clone();
                clone._declIdTable = (_declIdTable != null) ? (byte[])_declIdTable.Clone() : null;
                clone._interface = (ISafetyNVLReceiverDeclObject)((ICloneable)_interface).Clone();
                clone._interface.OwnerObject = clone;
                clone._metaObject = base._metaObject;
                clone._fSoEAddress = _fSoEAddress;
                clone._senderObjectVersion = _senderObjectVersion;
                clone._connectionID = _connectionID;
                clone._watchdogTime = _watchdogTime;
                clone._logicalModuleId = _logicalModuleId;
                clone._senderPath = _senderPath;        //old --> kept for compatibility
                clone._associatedSender = _associatedSender;
                clone._extObjRef = _extObjRef;
                clone._typesOfMappingFBs = _typesOfMappingFBs;
                clone._liModules = _liModules;
                clone._netVarGVLInGuid = _netVarGVLInGuid;
                clone._netVarGVLOutGuid = _netVarGVLOutGuid;
                clone._netVarParamGuid = _netVarParamGuid;
                clone._netVarTaskGuidEnd = _netVarTaskGuidEnd;
                clone._netVarTaskGuidStart = _netVarTaskGuidStart;
                clone._identifierPair = (NetVarListIdentifierPair)_identifierPair.Clone();
                clone._networkConfigList = _networkConfigList;    // deep copy is already managed in cloning in cloning the NVLReceiverEditor
                return clone;
			}
        }
        #endregion Clone

        #region CommitObjectChange

        /// <summary>
        /// Regenerates the code from the current declaration state and reparses it. It then raises
        /// SafetyNVLReceiverChanged with the previous declaration object and receiver, flagging
        /// whether an exception occurred. When no old receiver is passed in, one is reconstructed
        /// from the existing _code before regenerating.
        /// </summary>
        public void CommitObjectChange(ISafetyNVLReceiverObject receiverOld)
        {
            SafetyNVLReceiverDeclObject objDeclOld = new SafetyNVLReceiverDeclObject();
            bool setError = false;
            try
            {
                if (receiverOld != null)
                {
                    objDeclOld = (SafetyNVLReceiverDeclObject)receiverOld.Interface;
                }
                else
                {
                    // Assigning Interface binds the old declaration object to objOld; the
                    // following line rebinds it to this object.
                    SafetyNVLReceiverObject objOld = new SafetyNVLReceiverObject();
                    objOld.Interface = objDeclOld;
                    objDeclOld.OwnerObject = this;
                    if (_code != null)
                    {
                        // BuildObjectFromCode replaces _objectMetaInfo while parsing, so the
                        // current meta info is saved here and restored right afterwards.
                        ObjectMetaInfo objInfoTemp = this.ObjectMetaInfo;

                        string objectName;
                        string objectComment;
                        string objectVersion;
                        string senderObjectVersion;
                        ushort senderFSoEAddress;
                        ushort connectionID;
                        ushort watchdogTime;

                        BuildObjectFromCode(objDeclOld, out objectName, out objectComment, out objectVersion,
                            out senderObjectVersion, out senderFSoEAddress, out connectionID, out watchdogTime);

                        this.ObjectMetaInfo = objInfoTemp;

                        objOld.ObjectName = objectName;
                        objOld.ObjectComment = objectComment;
                        objOld.ObjectVersion = objectVersion;
                        objOld.SenderObjectVersion = senderObjectVersion;
                        objOld.FSoEAddress = senderFSoEAddress;
                        objOld.ConnectionID = connectionID;
                        objOld.WatchdogTime = watchdogTime;
                    }
                    receiverOld = objOld;
                }
                // GenerateCode must run before BuildObjectFromCode so the reparse sees the fresh
                // _code and _declIdTable.
                GenerateCode();
                BuildObjectFromCode();
            }
            catch (Exception e)
            {
                setError = true;
				throw e;
            }
            finally
            {
                // Runs after both success and failure, so listeners learn of every attempt;
                // setError tells them whether it failed.
                OnSafetyNVLReceiverChanged(new SafetyNVLReceiverChangedEventArgs(objDeclOld, setError, receiverOld));
            }
        }
        #endregion CommitObjectChange

        #region HandleRenamed
        public override void HandleRenamed()
        {
            base.HandleRenamed();
            // Commit information again, because name of GSVs changed
            SafetyNVLReceiverEditor.DoCommitObjectChange(this, null);
        }
        #endregion HandleRenamed


        #region Events
        #region Changed Event

        /// <summary>
        /// Event on change of editor content.
        /// As the Editor can't be accessed from outside the plugin, and accessing the Editor would
        /// violate the MVC-Pattern, the editor needs to trigger the OnSafetyNVLReceiverChanged-method,
        /// which on the other hand notifies every instance listening to the SafetyNVLReceiverChanged-event
        /// of the change.
        /// <seealso cref="SafetyNVLReceiverChanged"/>
        /// </summary>
        public event EventHandler<SafetyNVLReceiverChangedEventArgs> SafetyNVLReceiverChanged;

        /// <summary>
        /// Method to trigger the SafetyNVLReceiverChanged - event when called by the editor.
        /// </summary>
        /// <param name="e">The event args which will be passed to the subscribers</param>
        protected virtual void OnSafetyNVLReceiverChanged(SafetyNVLReceiverChangedEventArgs e)
        {
            if (SafetyNVLReceiverChanged != null)
            {
                SafetyNVLReceiverChanged(this, e);
            }
        }
        #endregion
        #endregion Events
        #endregion AbstractSafeObject

        #region ISafetyNVLReceiverObject
        #region Properties

        // Allowed Types
        public System.Collections.Generic.List<string> AllowedTypes
        {
            // Returns the same type list that SafetyNVLSenderObject provides; AllowedScopes below
            // does the same for scopes.
            get { return SafetyNVLSenderObject.GetAllowedTypes(); }
        }

        // Allowed Scopes
        public System.Collections.Generic.List<string> AllowedScopes
        {
            get { return SafetyNVLSenderObject.GetAllowedScopes(); }
        }

        // FSoE Address
        public ushort FSoEAddress
        {
            get
            {
                return _fSoEAddress;
            }
            set
            {
                _fSoEAddress = value;
            }
        }

        // Version
        public string SenderObjectVersion
        { 
            get
            {
                return _senderObjectVersion;
            }
            set
            {
                _senderObjectVersion = value;
            }
        }

        // ConnectionID
        public ushort ConnectionID
        {
            get
            {
                return _connectionID;
            }
            set
            {
                _connectionID = value;
            }
        }

        // AssociatedSender
        [DefaultSerialization("SafetyNVLReceiverAssociatedSender")]
        [StorageVersion("3.5.5.0")]
        [DefaultDuplication(DuplicationMethod.Reference)]
        public Guid AssociatedSender
        {
            get
            {
                return _associatedSender;
            }
            set
            {
                _associatedSender = value;
            }
        }

        // WatchdogTime
        public ushort WatchdogTime
        {
            get
            {
                return _watchdogTime;
            }
            set
            {
                _watchdogTime = value;
            }
        }
        #endregion Properties
        #endregion ISafetyNVLReceiverObject

        #region SafetyCodeObject
        #region Cloning
        /// <summary>
        /// After cloning, the declaration object's owner is set to this instance.
        /// </summary>
        public override void AfterClone()
        {
            Interface.OwnerObject = this;
        }
        #endregion Cloning

        #region Serialization/Deserialization
        /// <summary>
        /// After deserialization, the declaration object's owner is set to this instance.
        /// </summary>
        public override void AfterDeserialize()
        {
            Interface.OwnerObject = this;
        }

        /// <summary>
        /// Forces the five lazily generated Guids into existence so non-empty values are written.
        /// </summary>
        public override void BeforeSerialize()
        {
            ForceInitPersistentData();
        }
        #endregion Serialization/Deserialization

        #region Properties
        /// <summary>
        /// Code template of the receiver decl interface
        /// </summary>
        [SuppressMessage("AP.Naming", "AvoidReservedWords")]
        public ISafetyNVLReceiverDeclObject Interface
        {
            get
            {
                return _interface;
            }
            // Setting a new declaration object also makes this object its owner; a null value
            // fails on the owner assignment.
            set
            {
                _interface = value;
                _interface.OwnerObject = this;
            }
        }
        #endregion Properties
        #endregion SafetyCodeObject

        #region IAbstractSafetyCodeObject

        #region IEmbeddedObject

        #region Methods
        public override string GetPositionText(long nPosition)
        {
            string posText = base.GetPositionText(nPosition);
            if (posText != null)
            {
                return posText;
            }

            string input = null;
            string suffix = null;
            if (Interface != null)
            {
                input = Interface.GetPositionText(nPosition);
                suffix = StringsSafety.Decl;
            }
            if (input != null && suffix != null)
            {
                return string.Format("{0} ({1})", input, suffix);
            }
            else
            {
                long uniqueId;
                short position;
                PositionHelper.SplitPosition(nPosition, out uniqueId, out position);

                if (uniqueId == POSID_MAIN_PAGE + (long)NVLReceiverSearchTextbox.OwnSafetyAddress)
                {
                    return StringsSafety.NVLSafetyAddressOfSender;
                }
                else if (uniqueId == POSID_MAIN_PAGE + (long)NVLReceiverSearchTextbox.ConnectionID)
                {
                    return StringsSafety.NVLConnectionID;
                }
                else if (uniqueId == POSID_MAIN_PAGE + (long)NVLReceiverSearchTextbox.WatchdogTime)
                {
                    return StringsSafety.NVLWatchdogTime;
                }
                else if (uniqueId == POSID_MAIN_PAGE + (long)NVLReceiverSearchTextbox.SenderObjectVersion)
                {
                    return StringsSafety.NVLObjectVersionOfSender;
                }
                else if (uniqueId >= POSID_NETWORK_TABLE)
                {
                    string sLine = "0";
                    string sColumn = "";
                    int nColumn = -1;
                    // The column is the offset above POSID_NETWORK_TABLE. Since the low 32 bits of
                    // that base are zero, an id built as base | column subtracts back to the
                    // column enum value.
                    switch ((NVLShowNetworkTableCol)(uniqueId - POSID_NETWORK_TABLE))
                    {
                        case NVLShowNetworkTableCol.NVLNetworkListIdentFrom:
                            nColumn = (int)NVLShowNetworkTableCol.NVLNetworkListIdentFrom;
                            break;
                        case NVLShowNetworkTableCol.NVLNetworkListIdentTo:
                            nColumn = (int)NVLShowNetworkTableCol.NVLNetworkListIdentTo;
                            break;
                        case NVLShowNetworkTableCol.NVLNetworkTableIP:
                            nColumn = (int)NVLShowNetworkTableCol.NVLNetworkTableIP;
                            break;
                        case NVLShowNetworkTableCol.NVLNetworkTablePort:
                            nColumn = (int)NVLShowNetworkTableCol.NVLNetworkTablePort;
                            break;
                    }
                    if (nColumn != -1)
                    {
                        sColumn = nColumn.ToString();
                        return StringsSafety.Line + " " + sLine + " / " + StringsSafety.Column + " " + sColumn;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the text at a position. The declaration object answers first; only if it returns
        /// null are the main-page values or the first network row's fields used. The network
        /// columns read _networkConfigList[0] directly, so at least one row must exist, which
        /// SNVLReceiverNetworkItems ensures on first access.
        /// </summary>
        public override string GetContentString(ref long nPosition, ref int nLength, bool bWord)
        {
            string result = null;
            if (Interface != null)
            {
                result = Interface.GetContentString(ref nPosition, ref nLength, bWord);
            }

            if (result == null)
            {
                long uniqueId;
                short position;
                PositionHelper.SplitPosition(nPosition, out uniqueId, out position);

                if (uniqueId == POSID_MAIN_PAGE + (long)NVLReceiverSearchTextbox.OwnSafetyAddress)
                {
                    result = FSoEAddress.ToString();
                }
                else if (uniqueId == POSID_MAIN_PAGE + (long)NVLReceiverSearchTextbox.ConnectionID)
                {
                    result = ConnectionID.ToString();
                }
                else if (uniqueId == POSID_MAIN_PAGE + (long)NVLReceiverSearchTextbox.WatchdogTime)
                {
                    result = WatchdogTime.ToString();
                }
                else if (uniqueId == POSID_MAIN_PAGE + (long)NVLReceiverSearchTextbox.SenderObjectVersion)
                {
                    result = SenderObjectVersion;
                }
                else if (uniqueId >= POSID_NETWORK_TABLE)
                {
                    switch ((NVLShowNetworkTableCol)(uniqueId - POSID_NETWORK_TABLE))
                    {
                        case NVLShowNetworkTableCol.NVLNetworkListIdentFrom:
                            // Display only the first entry
                            result = _networkConfigList[0].AssociatedListIdent.ListIdentifierEven;
                            break;
                        case NVLShowNetworkTableCol.NVLNetworkListIdentTo:
                            // Display only the first entry
                            result = _networkConfigList[0].AssociatedListIdent.ListIdentifierOdd;
                            break;
                        case NVLShowNetworkTableCol.NVLNetworkTableIP:
                            // Display only the first entry
                            result = _networkConfigList[0].IPAddress;
                            break;
                        case NVLShowNetworkTableCol.NVLNetworkTablePort:
                            // Display only the first entry
                            result = _networkConfigList[0].Port;
                            break;
                    }
                }
            }

            return result;
        }
        #endregion Methods

        #region Properties

        /// <summary>
        /// The declaration object is the only embedded object.
        /// </summary>
        [SuppressMessage("AP.Patterns", "AvoidPropertiesReturningArrays")]
        public override IEmbeddedObject[] EmbeddedObjects
        {
            get
            {
                return new IEmbeddedObject[] { Interface };
            }
        }
        #endregion Properties
        #endregion IEmbeddedObject

        #region IObject

        #region Methods

        public override bool AcceptsParentObject(IObject parentObject)
        {
            // accept only a SafetyApplicationObject supporting network variables as a parent
            return (parentObject != null
                && ReflectionHelper.CheckImplementsInterface(parentObject, typeof(ISafetyApplicationObject).FullName)
                && SafetyNVLHelper.IsNetVarFeatureSupported(parentObject));
        }
        #region CheckRelationships
        /// <summary>
        /// Returns 0 for no parent or for a safety application parent, and -1 for any other parent;
        /// unlike AcceptsParentObject it does not check network-variable support.
        /// </summary>
        public override int CheckRelationships(IObject parentObject, IObject[] childObjects)
        {
            if (parentObject != null)
            {
                if (ReflectionHelper.CheckImplementsInterface(parentObject, typeof(ISafetyApplicationObject).FullName))
                {
                    return 0;
                }
                else
                    return -1;
            }
            else
                return 0;
        }
        #endregion CheckRelationships

        #endregion Methods
        #endregion IObject

        #region ILanguageModelProvider

        #region Methods

        /// <summary>
        /// Returns null in every case.
        /// </summary>
        public string GetLanguageModel()
        {
            string languageModel = null;
            return languageModel;
        }
        #endregion Methods
        #endregion ILanguageModelProvider

        #region ISearch

        #region Methods

        /// <summary>
        /// Searches the declaration entries by name, comparing ToLowerInvariant forms. Returns the
        /// index and type of the first match, or false with -1 and an empty type.
        /// </summary>
        internal bool FindVariable(string stVarName, out int nIndex, out string stType)
        {
            nIndex = -1;
            stType = string.Empty;

            if (_interface != null)
            {
                for (int i = 0; i < _interface.TableEntries.Count; ++i)
                {
                    // Check Parameters
                    if ((_interface.TableEntries[i] as ISafetyDeclarationTableEntry).Name.ToLowerInvariant() == stVarName.ToLowerInvariant())
                    {
                        nIndex = i;
                        stType = (_interface.TableEntries[i] as ISafetyDeclarationTableEntry).Type;
                        return true;
                    }
                }
            }
            return false;
        }
        #endregion Methods
        #endregion ISearch

        #region IFindReplace2

        #region Methods
        public void UniqueIdToEditorLocation(long lUniqueId, out int nTextField, out int nLine, out int nColumn)
        {
            nTextField = -1;
            nLine = -1;
            nColumn = -1;

            if (lUniqueId >= POSID_MAIN_PAGE && lUniqueId < POSID_NETWORK_TABLE_END)
            {
                // Output values
                if (lUniqueId == POSID_MAIN_PAGE + (long)NVLReceiverSearchTextbox.OwnSafetyAddress)
                {
                    nTextField = 0;
                }
                else if (lUniqueId == POSID_MAIN_PAGE + (long)NVLReceiverSearchTextbox.ConnectionID)
                {
                    nTextField = 1;
                }
                else if (lUniqueId == POSID_MAIN_PAGE + (long)NVLReceiverSearchTextbox.WatchdogTime)
                {
                    nTextField = 2;
                }
                else if (lUniqueId == POSID_MAIN_PAGE + (long)NVLReceiverSearchTextbox.SenderObjectVersion)
                {
                    nTextField = 3;
                }
                // Network table
                else if(lUniqueId >= POSID_NETWORK_TABLE)
                {
                    nLine = 0;
                    switch ((NVLShowNetworkTableCol)(lUniqueId - POSID_NETWORK_TABLE))
                    {
                        case NVLShowNetworkTableCol.NVLNetworkListIdentFrom:
                            nColumn = (int)NVLShowNetworkTableCol.NVLNetworkListIdentFrom;
                            break;
                        case NVLShowNetworkTableCol.NVLNetworkListIdentTo:
                            nColumn = (int)NVLShowNetworkTableCol.NVLNetworkListIdentTo;
                            break;
                        case NVLShowNetworkTableCol.NVLNetworkTableIP:
                            nColumn = (int)NVLShowNetworkTableCol.NVLNetworkTableIP;
                            break;
                        case NVLShowNetworkTableCol.NVLNetworkTablePort:
                            nColumn = (int)NVLShowNetworkTableCol.NVLNetworkTablePort;
                            break;
                    }   
                }
            }
        }



        /// <summary>
        /// Ignores the position and length and returns all blocks.
        /// </summary>
        public SearchableTextBlock[] GetSearchableTextBlocks(long nPosition, int nLength)
        {
            return GetSearchableTextBlocks();
        }

        /// <summary>
        /// Concatenates the four main-page blocks, then the declaration object's blocks when it
        /// supports IFindReplace and returns some, then the four network-row blocks.
        /// </summary>
        public SearchableTextBlock[] GetSearchableTextBlocks()
        {
            IFindReplace intFindReplace = Interface as IFindReplace;
            ArrayList sbAll = new ArrayList();

            // Get for main page definition part
            SearchableTextBlock[] sbMain = GetSearchableTextBlocksForMainPage();
            sbAll.AddRange(sbMain);

            // Get exposed search texts from safety interface
            if (intFindReplace != null)
            {
                SearchableTextBlock[] sbIntrfc = intFindReplace.GetSearchableTextBlocks();
                if (sbIntrfc != null)
                {
                    sbAll.AddRange(sbIntrfc);
                }
            }

            // Get page of network configuration
            SearchableTextBlock[] sbNwConf = GetSearchableTextBlocksForNetworkPage();
            sbAll.AddRange(sbNwConf);
            
            // Convert from ArrayList to Array
            SearchableTextBlock[] sbResult = new SearchableTextBlock[sbAll.Count];
            sbAll.CopyTo(sbResult);
            return sbResult;
        }


        /// <summary>
        /// One block per main-page field, each with a single position id made of POSID_MAIN_PAGE
        /// plus the field enum and offset 0, in the order address, sender version, connection id,
        /// watchdog time.
        /// </summary>
        private SearchableTextBlock[] GetSearchableTextBlocksForMainPage()
        {
            ArrayList result = new ArrayList();
            
            // Main page variables
            SearchableTextBlock[] sbMain = new SearchableTextBlock[4];

            // Safety Address
            long posIDSafetyAdr = POSID_MAIN_PAGE + (long)NVLReceiverSearchTextbox.OwnSafetyAddress;
            sbMain[0] = new SearchableTextBlock { Text = FSoEAddress.ToString(), PositionIds = new long[] { posIDSafetyAdr }, PositionOffsets = new int[] { 0 } };

            // Receiver Version
            long posIDVersion = POSID_MAIN_PAGE + (long)NVLReceiverSearchTextbox.SenderObjectVersion;
            sbMain[1] = new SearchableTextBlock { Text = SenderObjectVersion, PositionIds = new long[] { posIDVersion }, PositionOffsets = new int[] { 0 } };

            // Connection ID
            long posIDConnID = POSID_MAIN_PAGE + (long)NVLReceiverSearchTextbox.ConnectionID;
            sbMain[2] = new SearchableTextBlock { Text = ConnectionID.ToString(), PositionIds = new long[] { posIDConnID }, PositionOffsets = new int[] { 0 } };

            // Watchdog-Time
            long posIDWatchDog = POSID_MAIN_PAGE + (long)NVLReceiverSearchTextbox.WatchdogTime;
            sbMain[3] = new SearchableTextBlock { Text = WatchdogTime.ToString(), PositionIds = new long[] { posIDWatchDog }, PositionOffsets = new int[] { 0 } };

            result.AddRange(sbMain);

            SearchableTextBlock[] sbResult = new SearchableTextBlock[result.Count];
            result.CopyTo(sbResult);
            return sbResult;
        }

        private SearchableTextBlock[] GetSearchableTextBlocksForNetworkPage()
        {
            ArrayList result = new ArrayList();

            // Network page variables
            SearchableTextBlock[] sbNetwork = new SearchableTextBlock[4];

            // Only list the first entry
            int nLineIdx = 1;
            // Only the first row is offered for search; SNVLReceiverNetworkItems creates it if the
            // list is empty.
            NetVarNetworkConfigItem nwConfigEntry = (NetVarNetworkConfigItem)SNVLReceiverNetworkItems[0];

            // List Identifiers From
            long nPosListIdentFrom = 1001L + nLineIdx << 32 | (long)NVLShowNetworkTableCol.NVLNetworkListIdentFrom;
            // Operator precedence makes each id (1001 + 1) << 32 | column, which equals
            // POSID_NETWORK_TABLE | column. Subtracting POSID_NETWORK_TABLE in the position
            // handlers therefore recovers the column.
            sbNetwork[0] = new SearchableTextBlock { Text = nwConfigEntry.AssociatedListIdent.ListIdentifierEven, PositionIds = new long[] { nPosListIdentFrom }, PositionOffsets = new int[] { 0 } };

            // List Identifiers To
            long nPosListIdentTo = 1001L + nLineIdx << 32 | (long)NVLShowNetworkTableCol.NVLNetworkListIdentTo;
            sbNetwork[1] = new SearchableTextBlock { Text = nwConfigEntry.AssociatedListIdent.ListIdentifierOdd, PositionIds = new long[] { nPosListIdentTo }, PositionOffsets = new int[] { 0 } };

            // IP Address
            long nPosIPAddress = 1001L + nLineIdx << 32 | (long)NVLShowNetworkTableCol.NVLNetworkTableIP;
            sbNetwork[2] = new SearchableTextBlock { Text = nwConfigEntry.IPAddress, PositionIds = new long[] { nPosIPAddress }, PositionOffsets = new int[] { 0 } };

            // Port
            long nPosNwPort = 1001L + nLineIdx << 32 | (long)NVLShowNetworkTableCol.NVLNetworkTablePort;
            sbNetwork[3] = new SearchableTextBlock { Text = nwConfigEntry.Port, PositionIds = new long[] { nPosNwPort }, PositionOffsets = new int[] { 0 } };

            result.AddRange(sbNetwork);

            SearchableTextBlock[] sbResult = new SearchableTextBlock[result.Count];
            result.CopyTo(sbResult);
            return sbResult;
        }

        /// <summary>
        /// Replaces text at a position. Main-page fields are refused. In the network table only IP
        /// and port can change, by removing nLength characters at the offset and inserting the
        /// replacement; e.g. port "1202" with position 2, length 2 and "50" becomes "1250". Other
        /// ids go to the declaration object when it supports IFindReplace. Every refusal throws
        /// SafetyException.
        /// </summary>
        public void Replace(long nPosition, int nLength, string stReplacement)
        {
            long uniqueId;
            short position;
            PositionHelper.SplitPosition(nPosition, out uniqueId, out position);

            int nMainPage, nLine, nColumn;
            UniqueIdToEditorLocation(uniqueId, out nMainPage, out nLine, out nColumn);

            if (nMainPage != -1)
            {
                throw new SafetyException(StringsSafety.SafetyNVLValueNotReplacable);
            }
            else if (nLine != -1 && nColumn != -1)      // in the table
            {
                if (IsEditAllowed(uniqueId))
                {
                    // UniqueIdToEditorLocation sets the line to 0, so the first row is edited.
                    NetVarNetworkConfigItem nwConfigEntry = (NetVarNetworkConfigItem)SNVLReceiverNetworkItems[nLine];
                    string strText = string.Empty;

                    switch ((NVLShowNetworkTableCol)nColumn)
                    {
                        case NVLShowNetworkTableCol.NVLNetworkListIdentFrom:
                        case NVLShowNetworkTableCol.NVLNetworkListIdentTo:
                            // do not replace 'List identifier', but only port and IP
                            throw new SafetyException(StringsSafety.SafetyNVLValueNotReplacable);
                        case NVLShowNetworkTableCol.NVLNetworkTableIP:
                            strText = nwConfigEntry.IPAddress;
                            strText = strText.Remove((int)position, nLength);
                            strText = strText.Insert((int)position, stReplacement);
                            nwConfigEntry.IPAddress = strText;
                            break;
                        case NVLShowNetworkTableCol.NVLNetworkTablePort:
                            strText = nwConfigEntry.Port;
                            strText = strText.Remove((int)position, nLength);
                            strText = strText.Insert((int)position, stReplacement);
                            nwConfigEntry.Port = strText;
                            break;
                    }
                }
                else
                {
                    throw new SafetyException(StringsSafety.SafetyNVLValueNotReplacable);
                }
            }
            else
            {
                IFindReplace fr = Interface as IFindReplace;
                if (fr != null)
                {
                    if (IsEditAllowed(uniqueId))
                    {
                        fr.Replace(nPosition, nLength, stReplacement);
                    }
                    else
                    {
                        throw new SafetyException(StringsSafety.SafetyNVLValueNotReplacable);
                    }
                }
            }
        }
        #endregion Methods
        #endregion IFindReplace2

        #region Additional Modules
        #region Properties
        /// <summary>
        /// Creates the module data on first access while the list is empty, then returns the live
        /// list rather than a copy.
        /// </summary>
        public ICollection<IAdditionalModuleData> AdditionalModules
        {
            get
            {
                UpdateModuleData();
                ICollection<IAdditionalModuleData> result = _liModules;
                return result;
            }
        }

        /// <summary>
        /// Clears all five Guids and the module id so the lazy getters and CreateModuleData assign
        /// fresh ones, then rebuilds the module data.
        /// </summary>
        internal void CreateModuleDataWithReinit()
        {
            _netVarParamGuid = Guid.Empty;
            _netVarGVLOutGuid = Guid.Empty;
            _netVarGVLInGuid = Guid.Empty;
            _netVarTaskGuidEnd = Guid.Empty;
            _netVarTaskGuidStart = Guid.Empty;
            _logicalModuleId = int.MaxValue;

            CreateModuleData();
        }

        /// <summary>
        /// Assigns a unique module id if none is set, then rebuilds the list with one module
        /// holding the frame parameters and a logical device ident parameter carrying that id.
        /// </summary>
        internal void CreateModuleData()
        {
            if (_logicalModuleId == int.MaxValue)
            {
                uint ciUniqueModuleId = new ModuleIdManager(_metaObject).GetUniqueIdentification();
                _logicalModuleId = (int)ciUniqueModuleId;
            }

            _liModules.Clear();

            IAdditionalModuleData module = InsertModule();
            UpdateListData(module);
            CreateModuleParameters(module, (uint)_logicalModuleId);
        }

        internal void UpdateModuleData()
        {
            if (_liModules.Count <= 0)
            {
                CreateModuleData();
            }
        }

        /// <summary>
        /// Adds the frame parameters only when the entries occupy at least one byte and the
        /// associated sender is valid. Parameter 2000 is the bottom-channel send frame of 56 bits,
        /// and parameter 1000 is the top-channel receive frame sized by the receiver channel bits.
        /// </summary>
        internal void UpdateListData(IAdditionalModuleData inputModule)
        {
            int nByteSize = NVLHelper.CalculateGVLByteSize(new List<ISafetyDeclarationTableEntry>(Interface.TableEntries));
            AdditionalModuleParameter addParamOutList = null;
            AdditionalModuleParameter addParamInList = null;

            if (nByteSize > 0 && SafetyNVLHelper.IsAssociatedSenderValid(AssociatedSender))
            {
                // for GVLin, one more byte is generating. Calculate bytesize with GVLout
                int nBitSize = NVLHelper.CalculateReceiverChannelBitSize(Interface.TableEntries);

                // Integer division truncates, e.g. 60 bits give 60 / 8 = 7 bytes.
                string stByteArraySizeOut = NVLHelper.CreateByteArrayString((nBitSize / 8));
                addParamInList = new AdditionalModuleParameter(ChannelType.ModuleUpdateBottom, 2000, 56 /* 7 byte */, string.Format(NVLConstants.ArraynBytes0, 6), string.Format("{0}_{1}.{2}", ObjectName, NVLConstants.IdentifierSndFrame, NVLConstants.IdentifierGVLVarname));
                inputModule.ParameterList.Add(addParamInList);

                addParamOutList = new AdditionalModuleParameter(ChannelType.ModuleUpdateTop, 1000, nBitSize, stByteArraySizeOut, string.Format("{0}_{1}.{2}", ObjectName, NVLConstants.IdentifierRcvFrame, NVLConstants.IdentifierGVLVarname));
                inputModule.ParameterList.Add(addParamOutList);
            }

            // UDP Config > Custom > add parameters to ioconfig pou again for NetVarReceiver
            if (SafetyNVLHelper.GetNetVarUDPConfigMode(this) == 1)
            {
                // In UDP config mode 1 the network config is added as parameters as well;
                // GetStructuredLanguageModel handles parameter 3000 among them.
                NVLHelper.AddNetVarConfigAsParameters(inputModule, "");
            }
        }

        private void CreateModuleParameters(IAdditionalModuleData module, uint moduleID)
        {
            // Add module id parameter
            module.ParameterList.Add(NVLHelper.CreateIdentParameter(IOConstants.LOGICALDEVICEIDENT, moduleID, ""));
        }

        internal IAdditionalModuleData InsertModule()
        {
            string stGVLName = string.Format("{0}_{1}", ObjectName, NVLConstants.IdentifierParameterGVL);
            string description = "IoConfigParams";      // hardcoded -> verifying it with the IoConfig-POU 
            // Creates the single additional module of type 153, whose parameter GVL is named after
            // the object, and appends it to _liModules.
            AdditionalModule newModule = new AdditionalModule(153 /*0x99*/, stGVLName, description, MetaObject.ObjectGuid);
            _liModules.Add(newModule);
            return newModule;
        }
        #endregion Properties
        #endregion Additional Modules

        #region ILanguageModelProvider2
        #region ILanguageModelProvider2 Methods
        /// <summary>
        /// Rebuilds the module data on every call. Unless the SafetyEnableCustomNetVars
        /// customization is on, it finds the root node and creates a language model under the IO
        /// application of its driver info. It then adds a hidden parameter GVL plus send and
        /// receive frame GVLs, and returns null if the root cannot be found. On every path except
        /// that early return, the receiver FB language model is registered with the manager.
        /// </summary>
        public ILanguageModel GetStructuredLanguageModel(ILanguageModelBuilder lmbuilder)
        {
            ILanguageModel languageModel = null;

            // create module data if there is not already module data -> structured language => not creating module data
            CreateModuleData();

            // safety network variables, unless a custom network variable configuration is used
            if (!APEnvironment.Engine.OEMCustomization.HasValue(null, "SafetyEnableCustomNetVars") || !APEnvironment.Engine.OEMCustomization.GetBoolValue(null, "SafetyEnableCustomNetVars"))
            {
                #region LM of GVLs
                {
                    // Find parent object under which to search.
                    IMetaObjectStub mosParent = APEnvironment.ObjectMgr.GetMetaObjectStub(_metaObject.ProjectHandle, _metaObject.ObjectGuid);

                    // Walks up the parent links to the topmost object, whose ParentObjectGuid is
                    // empty.
                    while (mosParent != null && mosParent.ParentObjectGuid != Guid.Empty)
                    {
                        // Go upright until the current node object is reached.
                        mosParent = APEnvironment.ObjectMgr.GetMetaObjectStub(mosParent.ProjectHandle, mosParent.ParentObjectGuid);
                    }

                    if (mosParent == null)
                    {
                        return null;
                    }

                    Guid applicationGuid = Guid.Empty;
                    IMetaObject etpObj = APEnvironment.ObjectMgr.GetObjectToRead(mosParent.ProjectHandle, mosParent.ObjectGuid);
                    IDeviceObject5 devobj = etpObj.Object as IDeviceObject5;  
                    // The application Guid stays empty unless the root is a device object whose
                    // driver info is IDriverInfo2.
                    if (devobj != null && devobj.DriverInfo is IDriverInfo2)
                    {
                        applicationGuid = (devobj.DriverInfo as IDriverInfo2).IoApplication;
                    }
                    // The root node Guid is taken from its meta object, so it is also available when the root object is not an IDeviceObject5.
                    languageModel = lmbuilder.CreateLanguageModel(applicationGuid, etpObj.ObjectGuid, MetaObject.ObjectGuid, string.Empty);

                    
                    IGVLBuilder gvl = APEnvironment.CreateGVLBuilderObject();

                    if (gvl != null)
                    {
                        foreach (IAdditionalModuleData module in this.AdditionalModules)
                        {
                            IGVLBuilder sender = APEnvironment.CreateGVLBuilderObject();
                            IGVLBuilder receiver = APEnvironment.CreateGVLBuilderObject();

                            // name of the GVL must be "stGVLName" given by instance "module", but the object has the moduleGuid of "NetVarParamGuid"
                            gvl.Initialize(lmbuilder, NetVarParamGuid, MetaObject.ObjectGuid);
                            // The three GVLs are bound to the persistent, lazily created Guids, so
                            // every generation targets the same objects.
                            sender.Initialize(lmbuilder, NetVarGVLOutGuid, MetaObject.ObjectGuid);
                            receiver.Initialize(lmbuilder, NetVarGVLInGuid, MetaObject.ObjectGuid);

                            // Set external module name to global variable list
                            gvl.Name = module.GVLInstance;
                            gvl.AddAttribute("hide");

                            // #5756: hide GVLs from InputAssistent lists
                            gvl.AddAttribute("qualified_only");
                            gvl.AddAttribute("allow_initial_value_changes");


                            // Only modules with parameters get the IoConfigParameter array.
                            if (module.ParameterList.Count > 0)
                            {
                                // Initialization structure which has to be sorted!
                                SortedList<ulong, IExpression> messageSorted = new SortedList<ulong, IExpression>();

                                foreach (IAdditionalModuleParameter param in module.ParameterList)
                                {
                                    // Parameter 2000 names the send frame as GVL.variable. A
                                    // sender GVL is created only when the name has exactly one
                                    // dot; e.g. "A.B" gives GVL "A" with variable "B".
                                    if ((param.ChannelType == ChannelType.ModuleUpdateBottom) && (param.ParameterId == 2000))       //OUT
                                    {
                                        string[] splittedName = param.Variable.Split('.');
                                        if (splittedName.Length == 2)       // dwValue
                                        {
                                            sender.Name = splittedName[0];

                                            sender.AddAttribute("hide");

                                            // #5756: hide GVLs from InputAssistent lists
                                            sender.AddAttribute("qualified_only");
                                            sender.AddAttribute("allow_initial_value_changes");

                                            sender.AddVariableDeclaration(null, VarFlag.VAR_GLOBAL, splittedName[1], param.DataType);
                                            
                                            sender.AddToLanguageModel(null, languageModel);
                                        }
                                    }
                                    else if ((param.ChannelType == ChannelType.ModuleUpdateTop) && (param.ParameterId == 1000))     //IN
                                    {
                                        // Parameter 1000 builds the receive-frame GVL the same
                                        // way.
                                        string[] splittedName = param.Variable.Split('.');
                                        if (splittedName.Length == 2)       // dwValue
                                        {
                                            receiver.Name = splittedName[0];

                                            receiver.AddAttribute("hide");

                                            // #5756: hide GVLs from InputAssistent lists
                                            receiver.AddAttribute("qualified_only");
                                            receiver.AddAttribute("allow_initial_value_changes");

                                            receiver.AddVariableDeclaration(null, VarFlag.VAR_GLOBAL, splittedName[1], param.DataType);
                                            
                                            receiver.AddToLanguageModel(null, languageModel);
                                        }
                                    }
                                    else if (param.ChannelType == ChannelType.ModuleSpecific && param.ParameterId == IOConstants.LOGICALDEVICEIDENT)     //GVLParams
                                    {
                                        // The ident parameter gets an initializer of module id,
                                        // 513, channel bit size and 56, padded with two zeros;
                                        // e.g. module id 7 with 64 bits gives [7,513,64,56,0,0].
                                        if (!string.IsNullOrEmpty(param.Value))
                                        {
                                            IExpression valueExpression = null;
                                            string complexValue = string.Format("[{0},{1},{2},{3},0,0]", _logicalModuleId, 513, NVLHelper.CalculateReceiverChannelBitSize(Interface.TableEntries), 56);

                                            // Builders implementing ILanguageModelBuilder2 parse
                                            // the text as an initialisation, others as an
                                            // expression.
                                            if (lmbuilder is ILanguageModelBuilder2)
                                            {
                                                valueExpression = (lmbuilder as ILanguageModelBuilder2).ParseInitialisation(complexValue);
                                            }
                                            else
                                            {
                                                valueExpression = lmbuilder.ParseExpression(complexValue);
                                            }                                           
                                            gvl.AddVariableDeclaration(null, VarFlag.VAR_GLOBAL, param.Variable, param.DataType, valueExpression);
                                        }
                                        else
                                        {
                                            gvl.AddVariableDeclaration(null, VarFlag.VAR_GLOBAL, param.Variable, param.DataType);
                                        }
                                    }
                                    else if (param.ChannelType == ChannelType.ModuleSpecific && param.ParameterId == 3000)  // UDP Config
                                    {
                                        if (!string.IsNullOrEmpty(param.Value))
                                        {
                                            // The UDP config initializer takes the odd identifier
                                            // as from and the even identifier as to, and uses -1
                                            // for an empty identifier.
                                            string lsFrom = NetVarListIdentifiers.ListIdentifierOdd;

                                            string lsTo = NetVarListIdentifiers.ListIdentifierEven;
                                            
                                            if (lsFrom == string.Empty)
                                            {
                                                lsFrom = "-1";
                                            }

                                            if (lsTo == string.Empty)
                                            {
                                                lsTo = "-1";
                                            }

                                            IPAddress broadcastAddr;
                                            // An address that does not parse falls back to four
                                            // zero bytes.
                                            if (!IPAddress.TryParse(((NetVarNetworkConfigItem)SNVLReceiverNetworkItems[0]).IPAddress, out broadcastAddr))
                                            {
                                                broadcastAddr = new IPAddress(0);
                                            }
                                            byte[] ipaddressBytes = broadcastAddr.GetAddressBytes();

                                            ulong ethbytes = 0;
                                            string limType = "-1";
                                            // NVProps can be null when the sender is missing;
                                            // GetFlagsFromConfig receives it either way.
                                            NVLHelper.GetFlagsFromConfig(NVProps, out ethbytes, out limType);

                                            // The nine fields are the two identifiers, the four
                                            // address bytes, the first row's port, the limit type
                                            // and the flags.
                                            string complexValue = string.Format("[{0},{1},{2},{3},{4},{5},{6},{7},{8}]", lsFrom, lsTo, ipaddressBytes[0], ipaddressBytes[1], ipaddressBytes[2], ipaddressBytes[3], ((NetVarNetworkConfigItem)SNVLReceiverNetworkItems[0]).Port, limType, ethbytes);


                                            IExpression valueExpression = null;
                                            if (lmbuilder is ILanguageModelBuilder2)
                                            {
                                                valueExpression = (lmbuilder as ILanguageModelBuilder2).ParseInitialisation(complexValue);
                                            }
                                            else
                                            {
                                                valueExpression = lmbuilder.ParseExpression(complexValue);
                                            }
                                            gvl.AddVariableDeclaration(null, VarFlag.VAR_GLOBAL, param.Variable, param.DataType, valueExpression);
                                        }
                                        else
                                        {
                                            gvl.AddVariableDeclaration(null, VarFlag.VAR_GLOBAL, param.Variable, param.DataType);
                                        }

                                    }

                                    //assignment
                                    List<IAssignmentExpression> assignments = new List<IAssignmentExpression>();

                                    // parameter id
                                    IVariableExpression lblId = lmbuilder.CreateVariableExpression(null, "dwParameterId");
                                    // Every parameter, whatever its kind, becomes one
                                    // IoConfigParameter structure: its id, ADR of its variable,
                                    // type 26, its bit size as length, and flags 50.
                                    ILiteralExpression id = lmbuilder.CreateLiteralExpression(null, (ulong)param.ParameterId, TypeClass.ANY_UNSIGNED);
                                    assignments.Add(lmbuilder.CreateAssignmentExpression(null, lblId, id));

                                    // dwValue
                                    IVariableExpression lblVal = lmbuilder.CreateVariableExpression(null, "dwValue");
                                    IExpression val = lmbuilder.ParseExpression(param.Variable);
                                    IOperatorExpression ref_val = lmbuilder.CreateOperatorExpression(null, Operator.ADR, val);
                                    assignments.Add(lmbuilder.CreateAssignmentExpression(null, lblVal, ref_val));

                                    // wType
                                    IVariableExpression lblType = lmbuilder.CreateVariableExpression(null, "wType");
                                    ILiteralExpression type = lmbuilder.CreateLiteralExpression(null, 26, TypeClass.ANY_INT);
                                    assignments.Add(lmbuilder.CreateAssignmentExpression(null, lblType, type));

                                    // uiLen
                                    IVariableExpression lblUiLen = lmbuilder.CreateVariableExpression(null, "wLen");

                                    ILiteralExpression byteSize = lmbuilder.CreateLiteralExpression(null, (ulong)param.BitSize, TypeClass.ANY_INT);
                                    assignments.Add(lmbuilder.CreateAssignmentExpression(null, lblUiLen, byteSize));

                                    // bRemainingProperties
                                    IVariableExpression lblBRemainingProps = lmbuilder.CreateVariableExpression(null, "dwFlags");
                                    ILiteralExpression toDwelling = lmbuilder.CreateLiteralExpression(null, 50, TypeClass.ANY_UNSIGNED);
                                    assignments.Add(lmbuilder.CreateAssignmentExpression(null, lblBRemainingProps, toDwelling));
                                    // SortedList orders entries by parameter id, so the array
                                    // lists them ascending, e.g. 1000 before 2000 before 3000. A
                                    // repeated id would make Add throw ArgumentException.
                                    messageSorted.Add((ulong)param.ParameterId, lmbuilder.CreateStructureInitialisation(null, assignments));
                                }

                                List<IExpression> initExpression = new List<IExpression>();
                                initExpression.AddRange(messageSorted.Values);

                                IArrayInitialization initStruct = lmbuilder.CreateArrayInitialisation(null, initExpression);

                                // Create GVL-LM for the module
                                gvl.AddAttribute(null, VarFlag.VAR_GLOBAL, "hide");
                                gvl.AddAttribute(null, VarFlag.VAR_GLOBAL, "blobinit");      // #8237: add attribute for Initialization-Order

                                // The array bounds follow the parameter count, e.g. four
                                // parameters give ARRAY [0..3].
                                gvl.AddVariableDeclaration(null, VarFlag.VAR_GLOBAL, module.GVLParameterInstance, string.Format("ARRAY [0..{0}] OF IoConfigParameter", module.ParameterList.Count - 1), initStruct);
                            }
                        }

                        // Reading AdditionalModules refills an empty list, so after
                        // CreateModuleData this holds one module.
                        if (AdditionalModules.Count > 0)
                        {
                            gvl.AddToLanguageModel(null, languageModel);
                        }
                    }
                    
                }
                #endregion LM of GVLs
            }

            // FB language model (only one FB for all channels for SNVL Receiver)
            string fbLanguageModel = SafetyNVLLanguagemodelBuilder.GetLanguageModel(_metaObject, ((ILanguageModelSnippetProvider)_interface).GetDeclarationSnippet(), new Tuple<string, string>(NVLConstants.TypeReceiver, ObjectName));
            // Builds the FB language model from the declaration snippet with the receiver type and
            // object name.
            TempLanguageModelProvider tempLM = new TempLanguageModelProvider(fbLanguageModel);

            // Firstly the FB LM must put into the LMMan; otherwise the ObjRef for the GVL is not found and the GVL language model will not be generated
            APEnvironment.LanguageModelMgr.PutLanguageModel(tempLM, false);

            return languageModel;
        }
        #endregion
        #endregion ILanguageModelProvider2

        #region INetVarListIdentifier
        public NetVarListIdentifierPair NetVarListIdentifiers
        {
            // Also stores the pair on the first network row, creating a default row first if the
            // list is empty.
            set
            {
                _identifierPair = value;
    
                ((NetVarNetworkConfigItem)SNVLReceiverNetworkItems[0]).AssociatedListIdent = _identifierPair;
            }
            get
            {
                return _identifierPair;
            }
        }
        #endregion INetVarListIdentifier

        #region INetVarTaskProperties
        /// <summary>
        /// If both task Guids are empty, the properties create fresh Guids, which are then stored
        /// here. Otherwise the stored Guids, with any missing one lazily generated, are written
        /// into the properties. The task name falls back to MapTask when the helper returns an
        /// empty name.
        /// </summary>
        public INetVarProperties3 AddToNetVarProperties(INetVarProperties3 inputProps)
        {
            // Create new guid, if not existing
            if (_netVarTaskGuidStart == Guid.Empty && _netVarTaskGuidEnd == Guid.Empty)
            {
                inputProps.CreateGuids();
                NetVarTaskGuidStart = inputProps.guidTaskStartSlot;
                NetVarTaskGuidEnd = inputProps.guidTaskEndSlot;
            }
            else
            {
                inputProps.guidTaskStartSlot = NetVarTaskGuidStart;
                inputProps.guidTaskEndSlot = NetVarTaskGuidEnd;
            }

            inputProps.TaskName = SafetyNVLHelper.GetTaskNameForNetVars(ForApplication, _metaObject.ProjectHandle);

            if (inputProps.TaskName == string.Empty)
            {
                inputProps.TaskName = "MapTask";
            }
            
            return inputProps;
        }

        /// <summary>
        /// Looks up the standard application starting from the parent object with the flag set to
        /// true. ObjectsToUpdate instead starts from this object.
        /// </summary>
        public Guid ForApplication
        {
            get
            {
                // check whether this VarGroup is related to Safety application
                return NVLHelper.FindStandardApplicationForNetVars(_metaObject.ProjectHandle, _metaObject.ParentObjectGuid, true);
            }
        }

    #endregion INetVarTaskProperties

    #region IAdditionalNetVarsProvider
        /// <summary>
        /// Empty in UDP config mode 1. Otherwise clones the associated sender's properties, applies
        /// the task Guids and the first row's port and broadcast address, and publishes them with
        /// the odd list identifier under the GVL-out Guid.
        /// </summary>
        public System.Collections.Generic.IEnumerable<IAdditionalNetVarObject> SenderPool
        {
            get
            {
                if (SafetyNVLHelper.GetNetVarUDPConfigMode(this) == 1)
                {
                    return new List<IAdditionalNetVarObject>();
                }
                INetVarProperties2 senderProps = null;

                try
                {
                    // Begin to investigate the associated Sender
                    IMetaObject metaObj = APEnvironment.ObjectMgr.GetObjectToRead(_metaObject.ProjectHandle, _associatedSender);

                    if (metaObj != null)
                    {
                        SafetyNVLSenderObject obj = metaObj.Object as SafetyNVLSenderObject;

                        if (obj == null)
                        {
                            senderProps = null;
                        }
                        else
                        {
                            // clone property object
                            INetVarProperties3 props = AddToNetVarProperties((INetVarProperties3)obj.NetVarProperties.Clone());       // Relevant for GUI

                            // Get values from network config items
                            NetVarNetworkConfigItem netConfigItem = SNVLReceiverNetworkItems[0] as NetVarNetworkConfigItem;    // only first network item
                            // Only the first network row supplies the port and broadcast address.
                            if (netConfigItem != null)
                            {
                                ((INetVarProperties4)props).SetParameterValue(NVLConstants.NVLPropertyPort, netConfigItem.Port);
                                ((INetVarProperties4)props).SetParameterValue(NVLConstants.NVLPropertyBroadCastAddr, netConfigItem.IPAddress);
                            }

                            senderProps = props;
                        }
                    }
                }
                catch
                {
                    // Any exception while reading the sender is treated like a missing sender.
                    senderProps = null; 
                }

                List<IAdditionalNetVarObject> pool = new List<IAdditionalNetVarObject>();

                if (senderProps != null)
                {
                    senderProps.ListIdentifier = NetVarListIdentifiers.ListIdentifierOdd;
                    IAdditionalNetVarObject addSenderNetvarProps = new AdditionalNetVarObject(NetVarGVLOutGuid, MetaObject.ObjectGuid, senderProps);
                    pool.Add(addSenderNetvarProps);
                }
            
                else
                {
                    // Without usable sender properties, the language models of the GVL-out Guid
                    // and both task Guids are removed.
                    if (_metaObject != null)
                    {
                        // Remove language model, if no sender is associated
                        RemoveLMOfObj(_metaObject.ProjectHandle, NetVarGVLOutGuid);
                        RemoveLMOfObj(_metaObject.ProjectHandle, NetVarTaskGuidStart);
                        RemoveLMOfObj(_metaObject.ProjectHandle, NetVarTaskGuidEnd);
                    }
                }

                return pool;
            }
        }

        /// <summary>
        /// Works like SenderPool, but applies only the port, uses the even list identifier and
        /// publishes under the GVL-in Guid; on failure it removes the GVL-in and task models.
        /// </summary>
        public IEnumerable<IAdditionalNetVarObject> ReceiverPool
        {
            get
            {
                if (SafetyNVLHelper.GetNetVarUDPConfigMode(this) == 1)
                {
                    return new List<IAdditionalNetVarObject>();
                }
                INetVarProperties2 senderProps = null;

                try
                {
                    // Begin to investigate the associated Sender
                    IMetaObject metaObj = APEnvironment.ObjectMgr.GetObjectToRead(_metaObject.ProjectHandle, _associatedSender);

                    if (metaObj != null)
                    {
                        SafetyNVLSenderObject obj = metaObj.Object as SafetyNVLSenderObject;

                        if (obj == null)
                        {
                            senderProps = null;
                        }
                        else
                        {
                            // clone property object
                            INetVarProperties3 props = AddToNetVarProperties((INetVarProperties3)obj.NetVarProperties.Clone());     // Relevant for GUI

                            // Get values from network config items
                            NetVarNetworkConfigItem netConfigItem = SNVLReceiverNetworkItems[0] as NetVarNetworkConfigItem;    // only first network item
                            if (netConfigItem != null)
                            {
                                ((INetVarProperties4)props).SetParameterValue(NVLConstants.NVLPropertyPort, netConfigItem.Port);
                            }

                            senderProps = props;
                        }
                    }
                }
                catch
                {
                    senderProps = null; 
                }

                List<IAdditionalNetVarObject> pool = new List<IAdditionalNetVarObject>();

                if (senderProps != null)
                {
                    senderProps.ListIdentifier = NetVarListIdentifiers.ListIdentifierEven;
                    IAdditionalNetVarObject addSenderNetvarProps = new AdditionalNetVarObject(NetVarGVLInGuid, MetaObject.ObjectGuid, senderProps);
                    pool.Add(addSenderNetvarProps);
                }

                else
                {
                    // Remove language model, if no sender is associated
                    RemoveLMOfObj(_metaObject.ProjectHandle, NetVarGVLInGuid);
                    RemoveLMOfObj(_metaObject.ProjectHandle, NetVarTaskGuidStart);
                    RemoveLMOfObj(_metaObject.ProjectHandle, NetVarTaskGuidEnd);
                }

                return pool;
            }
        }

        /// <summary>
        /// Collects up to three Guids: the root node above this object, the standard application
        /// found from this object, and the one found with the flag set to true when it differs from
        /// the second.
        /// </summary>
        [SuppressMessage("AP.Patterns", "AvoidPropertiesReturningArrays")]
        public Guid[] ObjectsToUpdate
        {
            get
            {
                List<Guid> parentGuids = new List<Guid>();

                // get the containing applicationGuid
                IMetaObjectStub mosParent = APEnvironment.ObjectMgr.GetMetaObjectStub(_metaObject.ProjectHandle, _metaObject.ParentObjectGuid);

                while (mosParent != null && mosParent.ParentObjectGuid != Guid.Empty)
                {
                    // Go upright until the current node object is reached.
                    mosParent = APEnvironment.ObjectMgr.GetMetaObjectStub(mosParent.ProjectHandle, mosParent.ParentObjectGuid);
                }

                if (mosParent != null)
                {
                    parentGuids.Add(mosParent.ObjectGuid);
                }

                // Get standard application
                Guid stdAppGuid = NVLHelper.FindStandardApplicationForNetVars(_metaObject.ProjectHandle, _metaObject.ObjectGuid, false);
                if (stdAppGuid != Guid.Empty)           // Update also the MapTask, but not the NMT
                {
                    parentGuids.Add(stdAppGuid);          
                }

                // If existing get former currently selected defined StandardApplication
                Guid formerDefinedApp = NVLHelper.FindStandardApplicationForNetVars(_metaObject.ProjectHandle, _metaObject.ObjectGuid, true);
                if (formerDefinedApp != Guid.Empty && formerDefinedApp != stdAppGuid)
                {
                    parentGuids.Add(formerDefinedApp);
                }

                Guid[] retGuids = parentGuids.ToArray();
                return retGuids;
            }
        }

        #region Network config
        /// <summary>
        /// Guarantees at least one row: an empty list gets a default row with the default broadcast
        /// address, the customized port and the current list identifiers. The setter requires a
        /// List&lt;NetVarNetworkConfigItem&gt;; any other IList throws InvalidCastException.
        /// </summary>
        public System.Collections.IList SNVLReceiverNetworkItems
        {
            get
            {
                if (_networkConfigList.Count < 1)
                {
                    // Set default configuration
                    NetVarNetworkConfigItem nwConfigItem = new NetVarNetworkConfigItem(NVLConstants.NVLPropertyDefaultBroadCastAddr, NVLCustomizationHooks.GetSafetyNetVarCustomPort());
                    nwConfigItem.AssociatedListIdent = NetVarListIdentifiers;
                    _networkConfigList.Add(nwConfigItem);
                }
                return _networkConfigList;
            }
            set
            {
                _networkConfigList = (List<NetVarNetworkConfigItem>)value;
            }
        }

        /// <summary>
        /// RO-property of list entry for NVLListIdentFrom column at row zero
        /// </summary>
        public string ListIdentFrom
        {
            get
            {
                return NetVarListIdentifiers.ListIdentifierEven;     // input has even list identifier
            }
        }

        /// <summary>
        /// RO-property of list entry for NVLListIdentTo column at row zero
        /// </summary>
        public string ListIdentTo
        {
            get
            {
                return NetVarListIdentifiers.ListIdentifierOdd;     // output has odd list identifier
            }
        }

        /// <summary>
        /// Range, 0..65535, for creating different NVLs for e.g. different nodes
        /// </summary>
        public ushort SNVLIdentRange
        {
            get
            {
                ushort range = 0;
                return range;
            }
            set
            {
                ushort range = value;
            }
        }

        /// <summary>
        /// Update Listidentifiers, e.g. while setting a new Sender object
        /// </summary>
        /// <param name="preserveOldIdentifier">whether to use the same or new list identifiers</param>
        public void UpdateNetVarListIdentifiers(bool preserveOldIdentifier = false)
        {
            // Only acts while the first row uses default values. With an existing sender, the next
            // unused pair comes from the sender and every open editor saves and reloads. Without a
            // sender, the pair is reset to a newly constructed one.
            if (SNVLReceiverNetworkItems.Count > 0 && ((SNVLReceiverNetworkItems[0] as NetVarNetworkConfigItem).UseDefaultValues))
            {
                // Create different SNVLListIdentifiers, if there is Sender & Receiver-NetVar project
                if (_metaObject != null && APEnvironment.ObjectMgr.ExistsObject(_metaObject.ProjectHandle, this._associatedSender))
                {
                    // get network identifiers from SNVLsend object
                    IMetaObject senderMetaObj = APEnvironment.ObjectMgr.GetObjectToRead(_metaObject.ProjectHandle, this._associatedSender);

                    if (senderMetaObj != null)
                    {
                        SafetyNVLSenderObject senderObj = senderMetaObj.Object as SafetyNVLSenderObject;

                        if (senderObj != null)
                        {
                            // The setter also copies the new pair onto the first network row.
                            NetVarListIdentifiers = senderObj.GetNextUnusedNetVarListidentifierPair(this, preserveOldIdentifier);
                        }
                    }

                    IEditor[] editors = APEnvironment.Engine.EditorManager.GetEditors(_metaObject);

                    foreach (IEditor e in editors)
                    {
                        // Fist save after change
                        e.Save(true);
                        e.Reload();
                    }
                }
                else if (SNVLReceiverNetworkItems.Count > 0)
                {
                    NetVarListIdentifiers = new NetVarListIdentifierPair();
                }
            }

        }
        #endregion Network config

        #region INetSummary functions
        /// <summary>
        /// Determines whether text is editable at specific position indicated by @posIDInEditor
        /// </summary>
        /// <param name="posIDInEditor">Editor position which should be checked</param>
        /// <returns>True if text at specific position is editable</returns>
        public bool IsEditAllowed(long posIDInEditor)
        {
            // Text not editable as safety project is online
            if (SafetyNVLHelper.IsParentOnline(MetaObject.ObjectGuid))
            {
                return false;
            }

            // Main-page fields are never editable. In the table, only the IP and port columns are
            // editable, and only while the first row does not use default values. Any other id,
            // such as a declaration position, is editable.
            int nMainPage;
            int nLine, nColumn;

            UniqueIdToEditorLocation(posIDInEditor, out nMainPage, out nLine, out nColumn);

            if (nMainPage != -1)
            {
                return false;
            }
            else if (nLine != -1 && nColumn != -1)
            {
                // Nothing in the table is editable while default values are used
                if (SNVLReceiverNetworkItems.Count > 0 && ((NetVarNetworkConfigItem)SNVLReceiverNetworkItems[0]).UseDefaultValues)
                {
                    return false;
                }

                switch ((NVLShowNetworkTableCol)nColumn)
                {
                    case NVLShowNetworkTableCol.NVLNetworkTableIP:
                    case NVLShowNetworkTableCol.NVLNetworkTablePort:
                        return true;
                    default:
                        return false;
                }
            }
            // Text is editable
            return true;
        }

        #endregion INetSummary functions

        private void RemoveLMOfObj(int nProjectHandle, Guid objectGuid)
        {
            // Do NOT delete LMs for custom NetVarConfig, because they are not in objects but only in libmanwin.dll
            if (APEnvironment.Engine.OEMCustomization.HasValue(null, "SafetyEnableCustomNetVars") && APEnvironment.Engine.OEMCustomization.GetBoolValue(null, "SafetyEnableCustomNetVars"))
            {
                // NetVarConfigLM has to be kept, cause the GVLs should also keep in libmanwin for compiling (although we don't need a IO-Mapping)
                return;
            }

            APEnvironment.LanguageModelMgr.RemoveLanguageModelOfObject(nProjectHandle, objectGuid);
        }

        #endregion

        #region ISafetyCodeCheckerInformation CI
        /// <summary>
        /// MetaObject for accessing GUID and ProjectHandle of object
        /// </summary>
        public ElreVia.Core.Objects.IMetaObject CIMetaObject
        {
            get
            {
                return MetaObject;
            }
        }
        #endregion ISafetyCodeCheckerInformation CI

        #region ISafetyNVLNetworkConfig CI
        /// <summary>
        /// RO-access on network-config within the code checker
        /// </summary>
        public System.Collections.IList CISNVLNetworkItems
        {
            get
            {
                // Gives the checker the same list as SNVLReceiverNetworkItems, including the
                // default row it may add.
                return SNVLReceiverNetworkItems;
            }
        }

        /// <summary>
        /// Getter for editor position
        /// </summary>
        /// <param name="editorPosition">Get position according to this enumeration (see handler method)</param>
        /// <param name="tableRow">When having table position, this indicates the row in the table, -1 otherwise</param>
        /// <returns>Finally calculated editor position</returns>
        public long GetPositionForNetVarItem(ElreVia.SafetyChecker.NVLPositions editorPosition, int tableRow)
        {
            // For the sender-version position, the smallest checker id is used if any exist;
            // otherwise the shared helper computes the position.
            if (editorPosition == NVLPositions.AssocSNDVersion && CheckerIds.Length > 0)
            {
                return CheckerIds[0];
            }
            
            return SafetyNVLHelper.GetPositionForNetVarItem(editorPosition, tableRow);
        }
        #endregion ISafetyNVLNetworkConfig CI

        #region ISafetyNVLReceiverCheckerInformation CI
        public ushort CISafetyAddress
        { 
            get
            {
                return FSoEAddress; 
            }
        }

        /// <summary>
        /// Recomputes the MD5 from the current entries and sender version on every read, using the
        /// same inputs that GenerateCode embeds in the config block.
        /// </summary>
        public System.Collections.Generic.List<byte> CIContentHash
        { 
        
            get
            {
                return new List<byte>(NVLHelper.CalculateMD5bytesForReceiver(_interface.TableEntries, SenderObjectVersion)); // md5
            }
        }

        public System.Guid CIAssociatedSender
        { 
            get
            {
                return AssociatedSender;
            }
        }

        public bool CIIsAssociatedSenderValid()
        {
            return SafetyNVLHelper.IsAssociatedSenderValid(AssociatedSender);
        }
        #endregion ISafetyNVLReceiverCheckerInformation CI

        /// <summary>
        /// Reserved string id under which GenerateCode stores, and BuildObjectFromCode reads, the
        /// sender version.
        /// </summary>
        internal enum ReservedStringIds2 : int
        {
            SenderVersionString = 32769,
        }

        /// <summary>
        /// Reading each lazy property assigns a Guid if it is still empty; the read values
        /// themselves are discarded.
        /// </summary>
        private void ForceInitPersistentData()
        {
            Guid ret = NetVarParamGuid;
            ret = NetVarGVLOutGuid;
            ret = NetVarGVLInGuid;
            ret = NetVarTaskGuidStart;
            ret = NetVarTaskGuidEnd;
        }
        #endregion IAbstractSafetyCodeObject
        #endregion IAbstractSafeCodeObject
    }
}
