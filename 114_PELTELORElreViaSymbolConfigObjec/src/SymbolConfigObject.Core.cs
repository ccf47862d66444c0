/*
 * Holds the symbol configuration of one application and turns it into output. It works out which
 * compiled variables are published and with which access, and writes the XML export through either
 * a data model or a legacy generator. It also emits a hidden global list whose checksum changes
 * whenever the selection or the content settings change. Stored fields are merged and split
 * through properties such as ContentFeatureFlags, and the effective flags are derived from them
 * together with the compiler version, library version, target settings and defines, then cached.
 * The object walks its parent chain in the object manager to find the application, PLC logic and
 * device it serves, and it loads, updates or removes the variable-access library in that
 * application. Version checks throughout choose between older and newer output layouts, so
 * existing projects keep producing the same results.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Xml;
using System.Xml.Schema;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.SymbolConfigObject.Properties;
using PELTELOR.ElreVia.PlcLogicObject;
using PELTELOR.ElreVia.SymbolConfigObject.NewCodeGen;
using PELTELOR.ElreVia.Utilities;
using System.Collections.Generic;
using System.Globalization;
using ELREVIA.CommunicationManager;
using System.Linq;
using System.Text;
using PELTELOR.ElreVia.SymbolConfigObject.Legacy;

namespace PELTELOR.ElreVia.SymbolConfigObject
{
    /// <summary>
    /// Object behind the symbol configuration node. It decides which variables of the parent
    /// application are published as symbols, writes the XML export, generates the change-detection
    /// code and manages the variable-access library. The long list of interfaces has to stay
    /// because callers bind to each published version.
    /// </summary>
    [TypeGuid("{21D4FE94-4123-4e23-9091-EAD220AFBD1F}")]
    [StorageVersionAttribute("3.3.0.0")]
    [SuppressMessage("Major Code Smell", "S1200:Classes should not be coupled to too many other classes (Single Responsibility Principle)", Justification = "Class cannot be divided into subclasses because of released interfaces")]
    public class SymbolConfigObject :
        GenericObject2,
        IObject,
        IGenericObject,
        IArchivable,
        ICloneable,
        IComparable,
        ILanguageModelProvider,
        IOnlineApplicationObject5,
        IOnlineApplicationObject4,
        IOnlineApplicationObject3,
        IOnlineApplicationObject2,
        IOnlineApplicationObject,
        IApplicationObjectSupportingBootPropertiesControl,
        IHasLocalizedDisplayName,
        ISymbolConfigObject14,
        ISymbolConfigObject13,
        ISymbolConfigObject12,
        ISymbolConfigObject11,
        ISymbolConfigObject10,
        ISymbolConfigObject9,
        ISymbolConfigObject8,
        ISymbolConfigObject7,
        ISymbolConfigObject2,
        ISymbolConfigObject6,
        ISymbolConfigObject5,
        ISymbolConfigObject4,
        ISymbolConfigObject3,
        ISymbolConfigObject,
        IMemorySettingsProvider,
        ISymbolConfigWizardProperties,
        IOpcUaTagLicensedSoftwareMetricsProvider
    {
        #region internal constants
        
        /// <summary>
        /// Prefix for every name generated here. It also works as a filter: any variable or
        /// signature whose declared name contains these two underscores anywhere is treated as
        /// internal and left out of the export. Names built with it therefore never show up as
        /// symbols, and a user name such as a__b is dropped too.
        /// </summary>
        internal const string NAME_PREFIX = "__";

        /// <summary>
        /// Full display name of the variable-access library, with its version and symbolic id.
        /// FindCorrelatingLibIf parses it and matches a referenced library with the same name and
        /// id whatever its version, so an older or newer reference is found and can then be updated
        /// or removed.
        /// </summary>
        internal const string IECVARACCES_DEFAULT_LIB_NAME = "IecVarAccess, 3.3.1.20 (System)";
        /// <summary>
        /// Placeholder name used when the library is loaded or resolved. The display name above is
        /// passed along as the default resolution, so both constants are used together in every
        /// placeholder call.
        /// </summary>
        internal const string IECVARACCES_PLACEHOLDER_LIB_NAME = "IecVarAccess";

        /// <summary>
        /// Name of the hidden global list that holds the checksum. TryGetOldCrcFromReferenceContext
        /// and GetChangeDetectPouGuid both look up the compiled signature by this name. If the name
        /// changed, the previous checksum and the list's stable guid would no longer be found.
        /// </summary>
        internal const string CHANGEDETECTION_POU_NAME = NAME_PREFIX + "SymbolConfigChangeDetection";
        /// <summary>
        /// Only looked up by name in the precompile context, so that an existing signature keeps
        /// its guid. When no such signature exists, the stored fallback guid is used instead.
        /// </summary>
        internal const string PREPAREONLINECHANGE_POU_NAME = NAME_PREFIX + "SymbolConfigPrepareOnlineChange";
        /// <summary>
        /// Like the other generated names it contains NAME_PREFIX, which makes IsHiddenSignature
        /// hide any signature of this name from the selectable lists.
        /// </summary>
        internal const string SYMBOLCONFIG_GVL = NAME_PREFIX + "Symbols";
        /// <summary>
        /// Derived from the list name, so the two names always change together.
        /// </summary>
        internal const string SYMBOLCONFIG_INITCODE = SYMBOLCONFIG_GVL + "_InitCode";

        internal const string VARACCESS_ROOT_TYPE = "IecVarAccessLibrary.IecVarAccess";

        /// <summary>
        /// Result of CheckPropertyMonitoringType. Invalid is 6, the same bits as VariableMonitored
        /// and NoProperty together. In this class the values are compared with switch and ==, never
        /// tested with HasFlag, so the overlap does not affect any result here.
        /// </summary>
        internal enum PropertyMonitoringKind
        {
            CallMonitored = 1,
            VariableMonitored = 2,
            NoProperty = 4,
            Invalid = 6,
        }

        #endregion internal constants

        #region members

        #region serialized
        /// <summary>
        /// Non-null only around saving and loading. BeforeSerialize fills it from both selection
        /// lists so that the ids are written as one table. AfterDeserialize, when an archive
        /// carried such a table, pushes the ids back into the signatures and clears the field
        /// again.
        /// </summary>
        [DefaultSerialization("LibraryIds")]
        [StorageVersionAttribute("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Clone)]
        private SymbolLibraryIdTable _LibraryIds;

        /// <summary>
        /// Holds the SymbolComments bit of ContentFeatureFlags. The getter adds it to the partial
        /// flags and the setter writes it back here, so this bit never appears in
        /// _contentFeatureFlagsPartial.
        /// </summary>
        [DefaultSerialization("ExportSymbolComments")]
        [StorageVersion("3.5.3.0")]
        [StorageDefaultValue(false)]  // v3.3.0.x with missing comment value should be backwards-compatible
        [DefaultDuplication(DuplicationMethod.CopyReference)]
        private bool _bExportSymbolComments;

        /// <summary>
        /// Holds the OPCUA bit of ContentFeatureFlags. It is also read directly by
        /// EffectiveSymbolAttributeFilterType and RefreshOPCUAContentSettings, and when it is set
        /// the checksum gets marker byte 1.
        /// </summary>
        [DefaultSerialization("SupportOPCUA")]
        [StorageVersion("3.5.5.0")]
        [StorageDefaultValue(false)]
        [DefaultDuplication(DuplicationMethod.CopyReference)]
        private bool _bSupportOPCUA;

        /// <summary>
        /// Holds the NamespaceDefaultEmpty bit of ContentFeatureFlags, kept apart in the same way
        /// as the two switches above.
        /// </summary>
        [DefaultSerialization("UseEmptyNamespaceByDefault")]
        [StorageVersion("3.5.14.0")]
        [StorageDefaultValue(false)]
        [DefaultDuplication(DuplicationMethod.CopyReference)]
        private bool _bUseEmptyNamespaceByDefault;

        /// <summary>
        /// Every content flag except the three kept in the boolean fields. Only ContentFeatureFlags
        /// reads and writes it, so the split parts stay consistent as long as changes go through
        /// that property.
        /// </summary>
        [DefaultSerialization("ContentFeatureFlagsPartial")]
        [StorageVersionAttribute("3.5.8.30")]
        [StorageDefaultValue(SymbolConfigContentFeatureFlags.None)]
        [DefaultDuplication(DuplicationMethod.CopyReference)]
        private SymbolConfigContentFeatureFlags _contentFeatureFlagsPartial;

        /// <summary>
        /// Enters the checksum only when the flags passed to UpdateFeatureCrc contain
        /// OPCUAAttributeFilter. Then its value is hashed as four bytes, low byte first.
        /// </summary>
        [DefaultSerialization("SymbolAttributeFilterType")]
        [StorageVersionAttribute("3.5.9.0")]
        [StorageDefaultValue(SymbolAttributeFilterTypes.Off)]
        [DefaultDuplication(DuplicationMethod.CopyReference)]
        private SymbolAttributeFilterTypes _symbolAttributeFilterType;

        /// <summary>
        /// Null and the empty string hash differently: null adds one zero byte, while empty adds no
        /// bytes. Example: changing the value from null to "" changes the checksum, although both
        /// hold no filter text.
        /// </summary>
        [DefaultSerialization("SymbolAttributeFilterData")]
        [StorageVersionAttribute("3.5.9.0")]
        [StorageDefaultValue(null)]
        [DefaultDuplication(DuplicationMethod.CopyReference)]
        private String _symbolAttributeFilterData;

        [DefaultSerialization("SymbolCommentFilterType")]
        [StorageVersionAttribute("3.5.9.0")]
        [StorageDefaultValue(SymbolCommentFilterType.None)]  // v3.3.0.x with missing comment value should be backwards-compatible
        [DefaultDuplication(DuplicationMethod.CopyReference)]
        private SymbolCommentFilterType _symbolCommentFilterType;

        /// <summary>
        /// Drives both the direct IO declarations written into the change-detection list and marker
        /// byte 2 in the checksum.
        /// </summary>
        [DefaultSerialization("EnableDirectIoAccess")]
        [StorageVersionAttribute("3.5.8.0")]
        [StorageDefaultValue(false)]
        [DefaultDuplication(DuplicationMethod.CopyReference)]
        private bool _bEnableDirectIoAccess;

        
        /// <summary>
        /// Guid.Empty when no calculator was stored. GetOutputLayoutCalculator maps Empty to the
        /// compatibility calculator, while the property setter accepts only the two known type
        /// guids.
        /// </summary>
        [DefaultSerialization("ClientSideLayoutCalculator")]
        [StorageVersionAttribute("3.5.7.0")]
        [StorageIgnorable]
        [DefaultDuplication(DuplicationMethod.CopyReference)]
        private Guid _clientSideLayoutCalculator;

        /// <summary>
        /// Null means not computed yet. It is reset whenever MetaObject or ContentFeatureFlags is
        /// set and by ClearCachedValues, and EffectiveContentFeatureFlags fills it on its first
        /// read.
        /// </summary>
        private SymbolConfigContentFeatureFlags? _cachedEffectiveContentFeatureFlags;

        /// <summary>
        /// Name of the active symbol set. Unlike the list of set names it has no serialization
        /// attribute, and SymbolSetName returns it directly.
        /// </summary>
        [DefaultDuplication(DuplicationMethod.CopyReference)]
        private String _configName;


        /// <summary>
        /// Version of the variable-access library last found, resolved or loaded.
        /// AssumeLibraryInserted, LatencyOptimizationEnabled, GenerateDataModel and the
        /// content-flag lowering all compare against it. When no library can be inserted, it is set
        /// to Constants.s_versionZero.
        /// </summary>
        [DefaultDuplication(DuplicationMethod.Clone)]
        private Version _libVersion = new Version("3.2.2.0");

        internal Version LibVersion
        {
            get { return _libVersion; }
            set { _libVersion = value; }
        }

        /// <summary>
        /// Directories that CopyXMLExport copies the export to when no explicit directory is given.
        /// The field has no serialization attribute and is filled through the ISymbolConfigObject2
        /// methods.
        /// </summary>
        private readonly LList<String> _alternateXMLPaths = new LList<String>();

        /// <summary>
        /// A new object gets a fresh guid; loading an archive replaces it with the stored value, so
        /// the list keeps its identity across saves.
        /// </summary>
        [DefaultSerialization("GVLGuid")]
        [StorageVersionAttribute("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.CopyReference)]
        private Guid _guidGVL = Guid.NewGuid();

        /// <summary>
        /// Same rule as the list guid: fresh for new objects, replaced by the stored value on load.
        /// </summary>
        [DefaultSerialization("POUGuid")]
        [StorageVersionAttribute("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.CopyReference)]
        private Guid _guidPOU = Guid.NewGuid();

        internal Guid GvlGuid
        {
            get
            {
                return _guidGVL;
            }
        }

        internal Guid PouGuid
        {
            get
            {
                return _guidPOU;
            }
        }

        [DefaultSerialization("SelectionSigns")]
        [StorageVersionAttribute("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Clone)]
        private LList<ISymbolConfigSignature> _selectionSignatures = new LList<ISymbolConfigSignature>();

        /// <summary>
        /// Selection of data types. It is stored like the top-level list and hashed directly after
        /// it, so moving an entry between the two lists changes the checksum.
        /// </summary>
        [DefaultSerialization("SelectionTypeSigns")]
        [StorageVersionAttribute("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Clone)]
        private LList<ISymbolConfigSignature> _selectionTypeSignatures = new LList<ISymbolConfigSignature>();

        /// <summary>
        /// Fallback identity of the change-detection list. GetChangeDetectPouGuid prefers a guid
        /// already present in the precompile context, so this value is used only until that list
        /// exists there.
        /// </summary>
        [DefaultSerialization("ChangePouGuid")]
        [StorageVersionAttribute("3.3.1.11")]
        [DefaultDuplication(DuplicationMethod.CopyReference)]
        private Guid _guidChangeDetectPou = Guid.NewGuid();

        /// <summary>
        /// Fallback identity of the prepare-online-change list, used by
        /// GetPrepareOnlineChangePouGuid under the same rule.
        /// </summary>
        [DefaultSerialization("PreoareOnlineChangePouGuid")]
        [StorageVersionAttribute("3.5.5.0")]
        [StorageIgnorable]
        [DefaultDuplication(DuplicationMethod.CopyReference)]
        private Guid _guidPrepareOnlineChangePou = Guid.NewGuid();

        /// <summary>
        /// Per-set selection of signatures. Each entry carries its set name, and
        /// RenameSymbolSetName, RemoveSymbolSet and the drawing getters filter on that name.
        /// </summary>
        [DefaultSerialization("SelectionSignaturesConfig")]
        [StorageVersionAttribute("3.5.13.0")]
        [StorageDefaultValueEmptyCollection]
        [DefaultDuplication(DuplicationMethod.Clone)]
        private LList<ISymbolConfigSignature3> _selectionSignaturesConfig = new LList<ISymbolConfigSignature3>();

        /// <summary>
        /// Per-set selection of data types, handled the same way as the signature list above.
        /// </summary>
        [DefaultSerialization("SelectionTypeSignaturesConfig")]
        [StorageVersionAttribute("3.5.13.0")]
        [StorageDefaultValueEmptyCollection]
        [DefaultDuplication(DuplicationMethod.Clone)]
        private LList<ISymbolConfigSignature3> _selectionTypeSignaturesConfig = new LList<ISymbolConfigSignature3>();

        [DefaultSerialization("SymbolSetNames")]
        [StorageVersionAttribute("3.5.13.0")]
        [StorageDefaultValueEmptyCollection]
        [DefaultDuplication(DuplicationMethod.Clone)]
        private LList<String> _configurations = new LList<String>();


        /// <summary>
        /// Starts at -1 and is set to the object's modification counter after each export through
        /// GenerateAndExportXmlWithGeneratedCode. GenerateXML reuses the existing file only while
        /// the two values are equal.
        /// </summary>
        [DefaultDuplication(DuplicationMethod.CopyReference)]
        private int _iMetaObjectModificationCounter = -1;

        #endregion serialized

        #region deduced
        /// <summary>
        /// Guid remembered whenever MetaObject is set to a non-null value. Setting MetaObject to
        /// null keeps the old value, and TagCount uses it to read the stored object when this
        /// instance has no MetaObject.
        /// </summary>
        private Guid _gdObject;
        #endregion deduced

        #region partial/setup
        /// <summary>
        /// Almost every member dereferences this without a null check, so the object must be
        /// attached before they are used.
        /// </summary>
        private IMetaObject _metaObject;

        #endregion partial/setup

        #endregion members
        /// <summary>
        /// Runs for every instance, including those created while loading or cloning.
        /// </summary>
        public SymbolConfigObject()
        {
            SymbolConfigWatcher.InitializeIfNecessary();
        }

        #region IPersistence

        // serialization
        public override void BeforeSerialize()
        {
            // The base hook runs first; the id table is then built so that it is present when the
            // fields are written.
            base.BeforeSerialize();
            // Collects the library ids of both selection lists, top-level entries first, into one
            // table.
            _LibraryIds = SymbolLibraryIdTable.CreateAndAssignSymbolSignatures(CombineAllStoredSignatures());
        }

        // deserialization
        public override void AfterDeserialize()
        {
            // Only archives that stored the ids apart from the signatures carry the table. For
            // those, the ids are copied into the loaded signatures and the table is dropped, so
            // after loading the field is null again, as it is between saves.
            if (null != _LibraryIds)
            { // only if stored in old format

                _LibraryIds.AssignLibraryIds(CombineAllStoredSignatures());
                _LibraryIds = null;
            }
        }


        #endregion IPersistence

        #region ICloneable
        /// <summary>
        /// Clone goes through a save and load round trip, so the copy's signatures get their
        /// library ids the same way a loaded object does.
        /// </summary>
        public override Object Clone()
        {
            // Fills _LibraryIds on this instance so that the member-wise clone copies the table.
            // AfterDeserialize on the copy then assigns the ids to its own signatures and clears
            // its own table.
            BeforeSerialize();
            SymbolConfigObject o = (SymbolConfigObject)base.Clone();
            o.AfterDeserialize();
            return o;
        }
        #endregion ICloneable

        internal static readonly IMessageCategory MessageCategory = new SymbolconfigurationCategory();

        #region IObject

        /// <summary>
        /// Returns a plain List copy of one of the two selection lists when it is written for a
        /// target older than 3.5.1.0. Every other value, and any call without a name or version
        /// info, goes to the base class.
        /// </summary>
        public override Object GetSerializableValue(String stValueName, IArchiveVersionInfo info, IArchiveReporter reporter)
        {
            if (null == stValueName || null == info)
                return base.GetSerializableValue(stValueName, info, reporter);

            if (IsCompatibilitySerialization(stValueName, info))
            {
                var list = new List<ISymbolConfigSignature>();

                // Only the two member names pass IsCompatibilitySerialization, so any name other
                // than SelectionSigns here is the type list.
                if (stValueName == "SelectionSigns")
                    list.AddRange(_selectionSignatures);
                else
                    list.AddRange(_selectionTypeSignatures);

                return list;
            }

            return base.GetSerializableValue(stValueName, info, reporter);
        }

        /// <summary>
        /// The same two lists also switch to the legacy collection mode, either when the caller
        /// forces it or when the target version is below 3.5.1.0. This keeps the collection mode in
        /// step with the value returned by GetSerializableValue.
        /// </summary>
        public override GenericCollectionSerializationMode? GetGenericCollectionSerializationMode(string valueName, IArchiveVersionInfo info, Boolean forceLegacy, IArchiveReporter reporter)
        {
            if (IsCompatibilitySerializationMember(valueName) &&
                (forceLegacy || IsCompatibilitySerializationVersion(info))
                )
                return GenericCollectionSerializationMode.Legacy;

            return base.GetGenericCollectionSerializationMode(valueName, info, forceLegacy, reporter);
        }

        private Boolean IsCompatibilitySerialization(String valueName, IArchiveVersionInfo info)
        {
            return IsCompatibilitySerializationMember(valueName) &&
                   IsCompatibilitySerializationVersion(info);
        }

        private static Boolean IsCompatibilitySerializationMember(String valueName)
        {
            // Exact, case-sensitive comparison against the two serialization names.
            return valueName=="SelectionSigns" || valueName=="SelectionTypeSigns";
        }

        private Boolean IsCompatibilitySerializationVersion(IArchiveVersionInfo info)
        {
            // With no target version recorded for this object the helper returns false, and the
            // current layout is written.
            return SymbolConfigHelper.CheckObjectVersionLessThan(info, this, new Version(3, 5, 1, 0));
        }

        #endregion IObject

        /// <summary>
        /// Top-level signatures come first, then types. Each entry is cast to SymbolSignature,
        /// which is the type CreateSignature produces.
        /// </summary>
        private IEnumerable<SymbolSignature> CombineAllStoredSignatures()
        {
            return _selectionSignatures.Cast<SymbolSignature>().Concat(_selectionTypeSignatures.Cast<SymbolSignature>());
        }

        #region helper functions
        /// <summary>
        /// Finds a referenced library with the same name and symbolic id, whatever its version. It
        /// returns null when the requested name cannot be parsed or nothing matches. bExactMatch is
        /// true only when the versions also match.
        /// </summary>
        internal static string FindCorrelatingLibIf(string stLibtoLoad, string[] stsCurrentLibs, out bool bExactMatch)
        {
            System.Diagnostics.Debug.Assert(null != stLibtoLoad);
            System.Diagnostics.Debug.Assert(null != stsCurrentLibs);

            bExactMatch = false;
            string stLibNameToLoad, stLibVersion, stLibSymbolicId;
            if (!((ILibraryLoader3)APEnvironment.LibraryLoader).ParseDisplayName(stLibtoLoad, out stLibNameToLoad, out stLibVersion,
                                                              out stLibSymbolicId))
            {
                return null;
            }
            // The first entry with the same name and symbolic id wins; entries whose display name
            // cannot be parsed are skipped.
            foreach (string stCurrLib in stsCurrentLibs)
            {
                string stCurNam, stCurVer, stCurSid;
                if (((ILibraryLoader3)APEnvironment.LibraryLoader).ParseDisplayName(stCurrLib, out stCurNam, out stCurVer, out stCurSid) &&
                    stCurSid == stLibSymbolicId && stCurNam == stLibNameToLoad)
                {
                    // Example: a requested library Lib at version 2.0 and a referenced Lib at 1.0
                    // with the same symbolic id return the referenced display name with
                    // bExactMatch false; with the same version it would be true.
                    bExactMatch = stCurVer == stLibVersion;
                    return stCurrLib;
                }
            }
            return null;
        }

        internal String GetAppName()
        {
            IMetaObjectStub appl = APEnvironment.ObjectMgr.GetMetaObjectStub(_metaObject.ProjectHandle, _metaObject.ParentObjectGuid);
            String appName = appl.Name;
            while (appl.ParentObjectGuid != Guid.Empty)
            {
                appl = APEnvironment.ObjectMgr.GetMetaObjectStub(appl.ProjectHandle, appl.ParentObjectGuid);
                // The PLC logic object ends the walk before its name is added.
                if (typeof(IPlcLogicObject).IsAssignableFrom(appl.ObjectType))
                    break;

                if (!CompilerVersions.GE_V35_10_0 || !typeof(IDeviceApplication).IsAssignableFrom(appl.ObjectType))
                    appName = appl.Name + "." + appName;
            }
            return appName;
        }

        /// <summary>
        /// Walks up from the parent until a PLC logic object is found. It returns null when the
        /// root is reached without one.
        /// </summary>
        internal IPlcLogicObject GetPlcLogicObject()
        {
            // The direct parent is tested first, so a PLC logic parent is returned without walking
            // further. Each step reads the full object, not just the stub.
            IMetaObjectStub appl = APEnvironment.ObjectMgr.GetMetaObjectStub(_metaObject.ProjectHandle, _metaObject.ParentObjectGuid); //first parent plclogicobj
            IPlcLogicObject plc = APEnvironment.ObjectMgr.GetObjectToRead(_metaObject.ProjectHandle, appl.ObjectGuid).Object as IPlcLogicObject;
            while (null == plc) //get plclogicobj
            {
                if (appl.ParentObjectGuid == Guid.Empty)
                    break;

                appl = APEnvironment.ObjectMgr.GetMetaObjectStub(_metaObject.ProjectHandle, appl.ParentObjectGuid);
                plc = APEnvironment.ObjectMgr.GetObjectToRead(_metaObject.ProjectHandle, appl.ObjectGuid).Object as IPlcLogicObject;
            }

            return plc;
        }

        /// <summary>
        /// Example: project C:\P\Plant.project, device Dev and application App give
        /// C:\P\Plant.Dev.App.xml. Returns null when no PLC logic object is found.
        /// </summary>
        public String GetXMLFilename()
        {
            IPlcLogicObject plc = GetPlcLogicObject();

            if (null == plc)
                return null;

            String appName = GetAppName();
            String stDevice = plc.DeviceName;
            // The path comes from the primary project, not from the project handle this object
            // belongs to.
            String stFilepath = APEnvironment.Engine.Projects.PrimaryProject.Path;

            // GetDirectoryName gives null only for a root path; the assertion states that the
            // project file lies inside a directory.
            string stProjectDir = System.IO.Path.GetDirectoryName(stFilepath);
            System.Diagnostics.Debug.Assert(stProjectDir != null, "stProjectDir != null");
            String filename = System.IO.Path.GetFileNameWithoutExtension(stFilepath);
            // The parts are joined with '.', so a dot inside the device or application name simply
            // stays in the file name.
            return System.IO.Path.Combine(stProjectDir, filename + "." + stDevice + "." + appName + ".xml");

        }

        public String GetXMLFilenameWithSymbolSet(String stSymbolSetName)
        {
            // Example: Plant.Dev.App.xml with set Set1 gives Plant.Dev.App.Set1.xml. The base name
            // must not be null here.
            var normalPath = GetXMLFilename();
            // Cuts the four characters of ".xml", which GetXMLFilename always appends, and puts
            // the set name in front of the extension.
            return normalPath.Substring(0, normalPath.Length - ".xml".Length) + "." + stSymbolSetName + ".xml";
        }
        

        /// <summary>
        /// Copy the generated XML file to a specified directory.
        /// If not specified, the directory defined by the AlternateXMLDirectories property will be used as the destination directory.
        /// </summary>
        /// <param name="stDirectory">[optional] The directory to which the XML will be copied</param>
        internal Boolean CopyXMLExport(String stDirectory)
        {
            IPlcLogicObject plc = GetPlcLogicObject();
            if (null == plc)
                return false;

            String appName = GetAppName();
            String stDevice = plc.DeviceName;
            String stFilepath = APEnvironment.Engine.Projects.PrimaryProject.Path;

            string stProjectDir = System.IO.Path.GetDirectoryName(stFilepath);
            System.Diagnostics.Debug.Assert(stProjectDir != null, "stProjectDir == null");
            String filename = System.IO.Path.GetFileNameWithoutExtension(stFilepath);
            // The same name that GetXMLFilename builds; the source file is expected next to the
            // project file.
            String xmlFilename = filename + "." + stDevice + "." + appName + ".xml";
            String stXmlPath = System.IO.Path.Combine(stProjectDir, xmlFilename);

            // An explicit directory takes precedence, and the alternate directories are used only
            // without one. False means nothing was copied, which MaybeCopyXmlSymbolFile turns into
            // an exception.
            if (!string.IsNullOrEmpty(stDirectory))
            {
                String xmlS = System.IO.Path.Combine(stDirectory, xmlFilename);
                // Overwrites a file of the same name in the destination.
                AuthFile.Copy(stXmlPath, xmlS, true);
                return true;
            }
            else if (_alternateXMLPaths.Count > 0)
            {
                // Copies to every registered directory in order; an exception from one copy leaves
                // the method at once, so later directories are not reached.
                foreach (String path in _alternateXMLPaths)
                {
                    String xmlSNew = System.IO.Path.Combine(path, xmlFilename);
                    AuthFile.Copy(stXmlPath, xmlSNew, true);
                }
                return true;
            }
            return false;
        }
        #endregion // helper functions

        #region ILanguageModelProvider Members
        public String GetLanguageModel()
        {
            // The library check runs before either branch, so the library may be inserted even
            // when null is returned.
            TryToInsertIecVaraccessLibrary();
            if (this.GenerateAsSeparateApplication)
            {
                var prectx = APEnvironment.LanguageModelMgr.GetCompileContext(_metaObject.ParentObjectGuid);
                if (prectx != null)
                {
                    bool bObjMod;
                    SymbolConfigSignatureTable signs, types;
                    // The out values are not needed here and are dropped.
                    return GenerateLanguageModelAndXmlExportFile(out bObjMod, out signs, out types);
                }
                else
                    return null;
            }
            else
            {
                if (CompilerVersions.GE_V33_1_1_HF1)
                    return GenerateChangeDetectorPouLanguageModel();
                else
                    return null;
            }
        }

        /// <summary>
        /// Each entry is hashed as UTF-16 text, with fields separated by '|', so renaming anything
        /// or changing any access changes the checksum. Example entry: "Var|3|3|INT".
        /// </summary>
        private static void CalculateSignaturesChecksum(IList<ISymbolConfigSignature> signs, Compression.Checksums.Crc32 crcToUpdate)
        {
            Debug.Assert(signs != null);
            Debug.Assert(crcToUpdate != null);

            foreach (var sign in signs)
            {
                    // The library id is hashed together with the name, so the same signature name
                    // from another library gives another checksum.
                    var str = sign.Name + '|' + sign.LibraryId;
                    crcToUpdate.Update(Encoding.Unicode.GetBytes(str));

                // Variables are hashed in list order, so reordering them changes the checksum as
                // well.
                foreach (var variable in sign.Variables)
                {
                    // Access values are written as invariant decimal numbers, so the checksum does
                    // not depend on the machine's culture.
                    str = variable.Name
                          + '|'
                          + ((int) variable.Access).ToString(CultureInfo.InvariantCulture) + '|'
                          + ((int) variable.MaximalAccess).ToString(CultureInfo.InvariantCulture) + '|'
                          + variable.Type.ToString(CultureInfo.InvariantCulture);
                    crcToUpdate.Update(Encoding.Unicode.GetBytes(str));
                }
            }
        }

        private static void CalculateSymbolSetChecksum(IList<string> symbolSetNames, Compression.Checksums.Crc32 crcToUpdate)
        {
            Debug.Assert(symbolSetNames != null);
            Debug.Assert(crcToUpdate != null);

            // Names are hashed in list order with no separator between them, so reordering the
            // sets changes the checksum.
            foreach (var symbolSetName in symbolSetNames)
            {
                crcToUpdate.Update(Encoding.Unicode.GetBytes(symbolSetName));
            }
        }

        /// <summary>
        /// Builds the checksum that ends up in the change-detection code as the value of
        /// __AR534GSDT. Any change to what is fed in, or to its order, changes the value for
        /// unchanged projects. The order is: selected signatures, then selected types, then symbol
        /// set names, then flag bytes, then feature flags, then the layout calculator guid.
        /// </summary>
        internal UInt32 CalculateSymbolconfigCrc()
        {
            // Each call starts a fresh CRC, so equal inputs in equal order always give the same
            // value.
            var crc = new Compression.Checksums.Crc32();
            CalculateSignaturesChecksum(_selectionSignatures, crc);
            CalculateSignaturesChecksum(_selectionTypeSignatures, crc);
            if (CompilerVersions.GE_V35_13_0 && SymbolSetNames.Count > 0)
            {
                CalculateSymbolSetChecksum(SymbolSetNames, crc);
            }

            // The single marker bytes 1 and 2 record the OPC UA and direct IO switches. Their
            // order is part of the checksum.
            if (this.SupportOPCUA)
                crc.Update((byte)1);

            // Marker byte 2 follows marker byte 1, so only OPC UA, only direct IO and both
            // switches on give three different checksums.
            if (_bEnableDirectIoAccess)
                crc.Update((byte)2);

            // The default (compatibility) calculator adds nothing, so projects that never picked a
            // calculator keep their old checksum.
            byte[] clientSideLayoutCalculatorARRAY = null;
            // Read once through the property, so every branch below hashes the same value.
            var clientSideLayoutCalculatorGUID = ClientSideLayoutCalculator;
            if (clientSideLayoutCalculatorGUID != CompatibilityClientSideLayoutCalculator.Typeguid)
                clientSideLayoutCalculatorARRAY = clientSideLayoutCalculatorGUID.ToByteArray();

            if (!CompilerVersions.GE_V35_8_30)
            {
                if (clientSideLayoutCalculatorARRAY != null)
                    crc.Update(clientSideLayoutCalculatorARRAY);

                return unchecked((uint)crc.Value);
            }

            if (CompilerVersions.GE_V35_9_0)
            {
                UpdateFeatureCrc(crc, EffectiveContentFeatureFlags);

                if (clientSideLayoutCalculatorARRAY != null)
                    crc.Update(clientSideLayoutCalculatorARRAY);

                return unchecked((uint)crc.Value);
            }

            Trace.Assert(CompilerVersions.GE_V35_8_30);
            // Saves the running value so the second attempt starts from the same state as the
            // first.
            long oldCrc = crc.Value;
            UpdateFeatureCrc(crc, ContentFeatureFlags);

            if (clientSideLayoutCalculatorARRAY != null)
                crc.Update(clientSideLayoutCalculatorARRAY);

            long newCrc = crc.Value;

            // Read from the compiled change-detection list of the last build; null when there is
            // nothing to compare with.
            long? referenceContextCrc = TryGetOldCrcFromReferenceContext();
            // When there is no previous build to compare with, the configured-flags result is
            // used.
            if (null == referenceContextCrc || newCrc == referenceContextCrc)
                return unchecked((uint)newCrc);

            // try with effective flags
            crc.Value = oldCrc;
            // Restores the state saved before the first attempt, so both attempts hash exactly the
            // same prefix.
            UpdateFeatureCrc(crc, EffectiveContentFeatureFlags);

            if (clientSideLayoutCalculatorARRAY != null)
                crc.Update(clientSideLayoutCalculatorARRAY);

            long newCrc2 = crc.Value;

            // When neither attempt matches, the configured-flags result from the first attempt is
            // returned.
            if (referenceContextCrc == newCrc2)
                return unchecked((uint) newCrc2);

            // older FI incremental compile or multi-object-compile apps without SymbolConfiguration
            return unchecked((uint) newCrc);
        }

        /// <summary>
        /// Adds the content feature flags to the checksum. Only the low 16 bits count. When they
        /// are zero nothing is added, so configurations without flags keep the checksum they had
        /// before flags existed. Example: flags 0x0105 add the bytes 0x2a, 0x05, 0x01.
        /// </summary>
        private void UpdateFeatureCrc(Compression.Checksums.Crc32 crc, SymbolConfigContentFeatureFlags contentFlags)
        {
            const uint oneByteMask = 0xffU;
            const uint twoByteMask = oneByteMask | (oneByteMask << 8);

            // Example: flags 0x10105 are cut to 0x0105 by the mask below, so the 0x10000 bit has
            // no effect.
            var flags = (uint) contentFlags;

            // Bits above the low 16 are dropped, so flags stored there never affect the checksum.
            flags &= twoByteMask;
            if (flags == 0)
                return; // preserve crc value

            // The constant byte 0x2a marks the start of the flag block. Without it, flag bytes
            // could not be told apart from the surrounding data.
            crc.Update((byte) 0x2a);
            // Low byte first, then the high byte.
            crc.Update((byte) (flags & oneByteMask));
            crc.Update((byte) (flags >> 8));

            // The filter type is added as four bytes, low byte first. A null filter string adds a
            // single zero byte, so null and empty give different checksums: empty adds no bytes at
            // all.
            if (contentFlags.HasFlag(SymbolConfigContentFeatureFlags.OPCUAAttributeFilter))
            {
                // Example: a filter type with value 3 adds the bytes 0x03, 0x00, 0x00, 0x00.
                var filterType = (uint) SymbolAttributeFilterType;
                crc.Update((byte) (filterType & oneByteMask));
                crc.Update((byte) ((filterType >> 8) & oneByteMask));
                crc.Update((byte) ((filterType >> 16) & oneByteMask));
                crc.Update((byte) ((filterType >> 24) & oneByteMask));
                if (null == SymbolAttributeFilterData)
                    crc.Update((byte)0);
                else
                    crc.Update(Encoding.Unicode.GetBytes(SymbolAttributeFilterData));
            }

            if (contentFlags.HasFlag(SymbolConfigContentFeatureFlags.SymbolCommentFilter))
            {
                // Unlike the attribute filter, no text follows these four bytes.
                var filterType = (uint)SymbolCommentFilterType;
                crc.Update((byte)(filterType & oneByteMask));
                crc.Update((byte)((filterType >> 8) & oneByteMask));
                crc.Update((byte)((filterType >> 16) & oneByteMask));
                crc.Update((byte)((filterType >> 24) & oneByteMask));
            }
        }

        /// <summary>
        /// Reads the checksum stored in the change-detection code of the last compiled build. It
        /// returns null when there is no such build, no such POU, no such variable, no literal
        /// initial value, or an exception.
        /// </summary>
        private long? TryGetOldCrcFromReferenceContext()
        {
            try
            {
                // Reference context of the parent application, that is, the last compiled build.
                var precompileContext = APEnvironment.LanguageModelMgr.GetReferenceContextIfAvailable(ParentApplicationGuid);
                if (null == precompileContext)
                    return null;

                // Found by CHANGEDETECTION_POU_NAME, the same name WriteChangeDetectorPou writes.
                var changeDetectorSign = precompileContext.GetSignature(CHANGEDETECTION_POU_NAME);
                if (null == changeDetectorSign)
                    return null;

                // The variable name must match the one written in WriteChangeDetectorPou.
                IVariable5 variable = changeDetectorSign["__AR534GSDT"] as IVariable5;
                if (null == variable)
                    return null;

                var literal = variable.Initial as ILiteralExpression;
                // Only a literal initial value counts; any other expression gives null.
                return null == literal ? null : (long?)literal.LongValue;
            }
            catch (Exception ex)
            {
                // Failures are only traced, and the caller then falls back to the configured-flags
                // result.
                Trace.WriteLine(ex);
                return null;
            }
        }

        /// <summary>
        /// Writes the hidden global list that holds the checksum. When the checksum changes, the
        /// generated code changes, and a new download is needed.
        /// </summary>
        private void WriteChangeDetectorPou(XmlWriter xmlwriter, Guid gdApp)
        {
            // The checksum is computed anew for every write, so the list always matches the
            // current configuration.
            UInt32 crc = CalculateSymbolconfigCrc();
            String stCrc = crc.ToString(CultureInfo.InvariantCulture);

            xmlwriter.WriteStartElement("global-interface");
            // Keeps the guid of an already compiled list, so regenerating does not create a new
            // object identity.
            xmlwriter.WriteAttributeString("id", XmlConvert.ToString(GetChangeDetectPouGuid(gdApp)));
            xmlwriter.WriteAttributeString("name", CHANGEDETECTION_POU_NAME);
            xmlwriter.WriteStartElement("interface");

            xmlwriter.WriteString("{p 0}");
            xmlwriter.WriteString(string.Format("{{attribute '{0}' := '{1}'}}", CompileAttributes.ATTRIBUTE_SIGNATURE_FLAG,
                                             (UInt32)SignatureFlag.dxHidden));
                        xmlwriter.WriteString("{implicit on}");
            xmlwriter.WriteString(string.Format("{{messageguid '{0}'}}", MetaObject.ObjectGuid));
            xmlwriter.WriteString("{attribute 'qualified_only'}");

            // Errors for an unknown or unavailable layout calculator are written before
            // VAR_GLOBAL, so they are reported against this list.
            WritePreCompileErrorPragmas(xmlwriter);

            xmlwriter.WriteString("VAR_GLOBAL\r\n");
            if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 0, 0))
            {
                xmlwriter.WriteString(string.Format("{{attribute '{0}'}}", stCrc));
            }

            // Example: checksum 305419896 gives "__AR534GSDT : DWORD := 305419896;" followed by a
            // line break.
            xmlwriter.WriteString(string.Format("__AR534GSDT : DWORD := {0};\r\n", stCrc));
            // May close VAR_GLOBAL early and open VAR_GLOBAL CONSTANT. The END_VAR below then
            // closes whichever block is still open.
            WriteDirectIoAccessMappingCodeIf(xmlwriter);

            // Closes VAR_GLOBAL, or the constant block if direct IO opened one.
            xmlwriter.WriteString("END_VAR\r\n");

            xmlwriter.WriteEndElement();
            xmlwriter.WriteEndElement();
        }

        private void WriteDirectIoAccessMappingCodeIf(XmlWriter xmlwriter)
        {
            // Nothing at all is written while the setting is off.
            if (!EnableDirectIoAccessSetting)
                return;

            var warnings = new StringBuilder();
            var obstacles = CheckEffectiveDirectIoAccess();
            if (DirectIoAccessObstacles.None == obstacles)
            {
                // Created only when nothing blocks direct IO.
                var directIoHelper = new DirectIoHelper(this);

                warnings.Append(@"{info ");
                warnings.Append(Common.ConverterToIec.GetSingleByteString(Strings.DirectIoAccessIsEnabled, true));
                warnings.Append(@"}");
                warnings.AppendLine();

                // Overlay arrays go into the open VAR_GLOBAL block; that block is then closed and
                // a constant block opened for the informational constants, which the caller's
                // END_VAR closes.
                if (directIoHelper.AnyAnreaUsed)
                {
                    directIoHelper.DeclareOverlayArrays(xmlwriter);

                    xmlwriter.WriteString("END_VAR\r\n");

                    xmlwriter.WriteString("VAR_GLOBAL CONSTANT\r\n");
                    directIoHelper.DeclareInformationalConstants(xmlwriter);
                }
                else
                { // filter might be wrong. just compile this without warnings or errors
                    warnings.Append(@"{warning ");
                    warnings.Append(Common.ConverterToIec.GetSingleByteString(Strings.DirectIoAccessAllAreasEmpty, true));
                    warnings.Append(@"}");
                    warnings.AppendLine();
                }
            }
            else
            {
                foreach (var obstacle in GetDirectIoObstacleExplanations(obstacles))
                {
                    warnings.Append(@"{error ");
                    warnings.Append(Common.ConverterToIec.GetSingleByteString(obstacle, true));
                    warnings.Append(@"}");
                    warnings.AppendLine();
                }
            }

            xmlwriter.WriteString(warnings.ToString());
        }

        private void WritePreCompileErrorPragmas(XmlWriter xmlwriter)
        {
            // Two descriptions are checked, the compatibility one first and then the optimized
            // one.
            var descriptions = KnownClientSideLayoutCalculators;

            foreach (var description in descriptions)
            {
                // Only the description whose type guid equals the configured one is checked.
                if (description.TypeGuid != ClientSideLayoutCalculator)
                    continue;

                var exception = description.CheckAvailability(this, MetaObject);
                if (exception != null)
                    xmlwriter.WriteString(GetErrorPragma(exception.Message));

                // A match ends the search whether or not an error was written.
                return;
            }

            // No known description matched, so an unknown-calculator error naming the guid is
            // written.
            xmlwriter.WriteString(GetErrorPragma(string.Format(Strings.UnknownOutputLayoutCalculatorX0, ClientSideLayoutCalculator)));
        }

        /// <summary>
        /// A guid already present in the precompile context takes precedence over the stored one,
        /// so the generated POU keeps its identity across regenerations.
        /// </summary>
        private Guid GetChangeDetectPouGuid(Guid gdApp)
        {
            // The precompile context holds the signature of a list that was already generated.
            var precompileContext = APEnvironment.LanguageModelMgr.GetPrecompileContext(gdApp);
            if (null != precompileContext)
            {
                ISignature changeDetectorSign = precompileContext.GetSignature(CHANGEDETECTION_POU_NAME);
                if (null != changeDetectorSign)
                    return changeDetectorSign.ObjectGuid;
            }
            return _guidChangeDetectPou;
        }

        /// <summary>
        /// Same lookup as GetChangeDetectPouGuid, for the prepare-online-change list.
        /// </summary>
        public Guid GetPrepareOnlineChangePouGuid(Guid gdApp)
        {
            var precompileContext = APEnvironment.LanguageModelMgr.GetPrecompileContext(gdApp);
            if (null != precompileContext)
            {
                ISignature signature = precompileContext.GetSignature(PREPAREONLINECHANGE_POU_NAME);
                if (null != signature)
                    return signature.ObjectGuid;
            }
            return _guidPrepareOnlineChangePou;
        }

        /// <summary>
        /// Returns null unless the parent is an application. Otherwise it wraps the
        /// change-detection list in a language-model element carrying this object's id, the PLC
        /// logic id and the application id, and returns the XML text.
        /// </summary>
        private String GenerateChangeDetectorPouLanguageModel()
        {

            IMetaObjectStub referencedObj = APEnvironment.ObjectMgr.GetMetaObjectStub(_metaObject.ProjectHandle, _metaObject.ParentObjectGuid);
            if (!typeof(IApplicationObject).IsAssignableFrom(referencedObj.ObjectType))
                return null;

            using (var writer = new System.IO.StringWriter())
            using (var xmlwriter = new XmlTextWriter(writer))
            {
                xmlwriter.WriteStartElement("language-model");
                xmlwriter.WriteAttributeString("object-id", _metaObject.ObjectGuid.ToString());
                // GetPlcLogicObject must find a PLC logic object here, since its result is
                // dereferenced without a check.
                xmlwriter.WriteAttributeString("plclogic-id", XmlConvert.ToString(GetPlcLogicObject().MetaObject.ObjectGuid));
                xmlwriter.WriteAttributeString("application-id", XmlConvert.ToString(_metaObject.ParentObjectGuid));

                WriteChangeDetectorPou(xmlwriter, _metaObject.ParentObjectGuid);

                xmlwriter.WriteEndElement();
                // The XML writer is flushed before the string writer, so all text is in the buffer
                // before ToString.
                xmlwriter.Flush();
                writer.Flush();

                return writer.ToString();
            }
        }


        /// <summary>
        /// All three must be at least 3.5.5.0. RuntimeVersion throws when no target settings are
        /// found.
        /// </summary>
        internal bool LatencyOptimizationEnabled { // latency optimization controls the transfer unit for 3.5.5.0 => other conditions for later versions
            get
            {
                return LibVersion >= Constants.s_version3550
                    && RuntimeVersion >= Constants.s_version3550
                    && CompilerVersions.GE_V35_5_0;
            }
        }

         internal Version RuntimeVersion
        {
            get
            {
                 // Uses the device identification including simulation.
                 ITargetSettings ts = FindTargetSettings(false);
                 if (null == ts)
                    throw new InvalidOperationException(@"No Device object or runtime version target settings found!");

                string version = LocalTargetSettings.RuntimeVersion.GetStringValue(ts);

                // Version.Parse throws when the setting is not a valid version text.
                return Version.Parse(version);
            }
        }
        #endregion ILanguageModelProvider Members

        #region IVarWithSymbolicAccess Members
        /// <summary>
        /// Allows only ASCII letters, digits, '.' and '_', plus letters and digits above ASCII.
        /// Example: "opc.ua_1" is valid; "a-b" is not, because '-' lies below 'A'.
        /// </summary>
        public static bool IsValidExportableAttributeName(string sAttribute)
        {
            if (string.IsNullOrWhiteSpace(sAttribute))
                return false;

            // won't use any of the special chars like umlaut, so accept only ascii.
            // attribute names are case insensitive
            foreach (var toBeTypeChecked in sAttribute)
            {
                // Dot and underscore are accepted anywhere, including at the start.
                switch (toBeTypeChecked)
                {
                    case '.':
                    case '_':
                        continue;
                }

                if (toBeTypeChecked >= '0' && toBeTypeChecked <= '9')
                    continue; // arabic numerals

                // Characters below 'A' that are not digits, dot or underscore, for example ':',
                // '@' or a space, end the check with false.
                if (toBeTypeChecked < 'A')
                    return false;
                if (toBeTypeChecked <= 'Z')
                    continue; // upper latin

                // Characters between 'Z' and 'a', such as '[' or '^', are rejected; '_' was
                // already let through above.
                if (toBeTypeChecked < 'a')
                    return false;
                if (toBeTypeChecked <= 'z')
                    continue; // lower latin

                // Only non-ASCII letters and digits pass; non-ASCII symbols fall through to false.
                if (IsNonAscii(toBeTypeChecked) && char.IsLetterOrDigit(toBeTypeChecked))
                    continue; // unusual characters, maybe latin umlauts with different decomposition

                // Reached by ASCII characters above 'z', such as '{' or '~', and by non-ASCII
                // characters that are not letters or digits.
                return false;
            }

            return true;
        }

        /// <summary>
        /// Example: attribute opc with value x gives opc:=x after conversion; a null or empty value
        /// gives the converted attribute alone, without ":=".
        /// </summary>
        internal static string GenerateAttributeContentString(string sAttribute, string sAttributeValue)
        {
            var attribute = GetEscapedAsciiFilteredAttributeContentString(sAttribute);

            if (string.IsNullOrEmpty(sAttributeValue))
                return attribute;

            var attributeValue = GetEscapedAsciiFilteredAttributeContentString(sAttributeValue);

            return attribute + ":=" + attributeValue;
        }

        private static string GetEscapedAsciiFilteredAttributeContentString(string sAttributeString)
        {
            // Pure ASCII text skips this block and goes straight to the converter.
            if (System.Linq.Enumerable.Any(sAttributeString, IsNonAscii))
            {
                if (CompilerVersions.GE_V35_9_0)
                {
                    // utf-8 conversion without garbage characters
                    var bytes = Encoding.UTF8.GetBytes(sAttributeString);
                    sAttributeString = Common.LATIN1.GetString(bytes);
                }
                else
                {
                    // lazy replacement by question marks
                    var chars = sAttributeString.ToCharArray();
                    for (var index = 0; index < chars.Length; index++)
                    {
                        if (IsNonAscii(chars[index]))
                            chars[index] = '?';
                    }

                    sAttributeString = new string(chars);
                }
            }

            var csString = Common.ConverterToIec.GetSingleByteString(sAttributeString, true);
            // drop the all-including double quotes added by the converter method
            return csString.Substring(1, csString.Length - 2);
        }

        private static bool IsNonAscii(char arg)
        {
            // 128 is the first code point outside ASCII.
            return arg >= 128;
        }

        /// <summary>
        /// The name is "ATTRIBUTE__" followed by the decimal CRC of the UTF-16 text, so equal
        /// strings always give equal names.
        /// </summary>
        public static string GenerateAttribute(String sAttributeString)
        {
            var crc = new Compression.Checksums.Crc32();
            // The UTF-16 bytes are hashed without any normalisation, so a difference in case or
            // whitespace gives a different name.
            crc.Update(Encoding.Unicode.GetBytes(sAttributeString));
            // The CRC value follows the fixed prefix as a plain decimal number.
            return String.Format("ATTRIBUTE__{0}", crc.Value);
        }

        /// <summary>
        /// The variable's own attribute takes precedence. The signature's attribute applies only
        /// when the variable has none. When neither has one, maxSa is left unchanged and attSa
        /// stays Undefined.
        /// </summary>
        private static void GetVariableSymbolAccess(ISignature signature, IVariable variable, out SymbolAccess attSa, ref SymbolAccess maxSa, SymbolConfigMessageHandler messages)
        {
            // maxSa is only ANDed, so an attribute can narrow the access but never widen it.
            // Example: starting from Read|Write, a variable attribute "read" leaves Read.
            attSa = GetSymbolAccess(variable, signature, messages);
            if (attSa != SymbolAccess.Undefined)
            {
                maxSa &= attSa;
                return;
            }

            // Reached only when the variable has no usable attribute of its own.
            attSa = GetSymbolAccess(signature, messages);

            if (attSa != SymbolAccess.Undefined)
            {
                maxSa &= attSa;
                return;
            }
        }

        /// <summary>
        /// Both the "symbol" and the "Symbol" spellings are read. The lowercase one wins when both
        /// are set, with a warning. An unrecognised value gives a warning and is treated as
        /// ReadWrite.
        /// </summary>
        private static SymbolAccess GetSymbolAccess(ISignature signature, SymbolConfigMessageHandler messages)
        {
            string stAT = signature.GetAttributeValue("symbol");
            string stSym = signature.GetAttributeValue("Symbol");

            // An empty lowercase value counts as missing, so the capitalised one is used instead,
            // without a warning.
            if (string.IsNullOrEmpty(stAT))
            {
                stAT = stSym;
            }
            else if (!string.IsNullOrEmpty(stSym))
            {
                // The message handler is optional; without it the conflict is resolved silently.
                if (messages != null)
                    messages.AddMessage(Strings.BothAttributesSymbolAndSymbolDefined, Severity.Warning);
            }

            if (string.IsNullOrEmpty(stAT))
                return SymbolAccess.Undefined; // attribute doesn't exist -> doesn't constrain

            // Example: "ReadWrite" parses to ReadWrite, while "rw" does not parse and reaches the
            // warning below.
            var parsed = ParseSymbolAccess(stAT);

            if (parsed != null)
                return parsed.Value;

            if (messages != null)
            {
                string message = String.Format(Strings.SymbolConfig_Warning_UnknownAttributeValue, stAT);
                messages.AddMessage(message, signature, Severity.Warning);
            }

            // An unparsable value does not restrict the access at all.
            return SymbolAccess.ReadWrite;
        }

        /// <summary>
        /// Unlike the signature overload, this one tests for null rather than empty. An empty
        /// attribute value therefore counts as present and goes through parsing, ending as
        /// ReadWrite with a warning.
        /// </summary>
        private static SymbolAccess GetSymbolAccess(IVariable variable, ISignature signature, SymbolConfigMessageHandler messages)
        {
            String stAT = variable.GetAttributeValue("symbol");
            String stSym = variable.GetAttributeValue("Symbol");

            // Here even an empty lowercase value counts as set, so any non-null capitalised value
            // triggers the warning.
            if (null == stAT)
            {
                stAT = stSym;
            }
            else if (null != stSym)
            {
                if (messages != null)
                    messages.AddMessage(Strings.BothAttributesSymbolAndSymbolDefined, Severity.Warning);
            }

            if (stAT == null)
                return SymbolAccess.Undefined; // attribute doesn't exist -> doesn't constrain

            var parsed = ParseSymbolAccess(stAT);

            if (parsed != null)
                return parsed.Value;

            if (messages != null)
            {
                String message = String.Format(Strings.SymbolConfig_Warning_UnknownAttributeValue, stAT);
                // The warning is placed at the variable within its signature.
                messages.AddMessage(message, signature, variable, Severity.Warning);
            }

            return SymbolAccess.ReadWrite;

        }

        /// <summary>
        /// The comparison ignores case: "READ", "Read" and "read" all give Read. Any other text
        /// gives null.
        /// </summary>
        private static SymbolAccess? ParseSymbolAccess(string stValue)
        {
            // Ordinal comparison ignoring case, so the machine's culture has no effect.
            if (String.Compare("none", stValue, StringComparison.OrdinalIgnoreCase) == 0)
                return SymbolAccess.None;
            if (String.Compare("read", stValue, StringComparison.OrdinalIgnoreCase) == 0)
                return SymbolAccess.Read;
            if (String.Compare("write", stValue, StringComparison.OrdinalIgnoreCase) == 0)
                return SymbolAccess.Write;
            if (String.Compare("readwrite", stValue, StringComparison.OrdinalIgnoreCase) == 0)
                return SymbolAccess.ReadWrite;

            return null;
        }

        #endregion

        internal bool AssumeLibraryInserted // return true if closed
        {
            get
            {
                if (TransferXMLOnly && !CompilerVersions.GE_V35_6_0 )
                    return true; // lib not needed for export-only

                if (_libVersion == Constants.s_version3201 || 
                    _libVersion == Constants.s_version3220 ||
                    _libVersion == Constants.s_versionZero
                    )
                {
                    return false; // lib only for spur3 or higher
                }
                return true;
            }
        }

        internal void TryToInsertIecVaraccessLibrary()
        {
            // Skipped entirely when the library is assumed to be present.
            if (AssumeLibraryInserted)
                return;

            TryToRefreshIecVaraccessLibrary();
        }

        internal void TryToRefreshIecVaraccessLibrary()
        {
            // Only an application parent can take the library; any other parent leaves the
            // references untouched.
            IMetaObjectStub referencedObj = APEnvironment.ObjectMgr.GetMetaObjectStub(_metaObject.ProjectHandle, _metaObject.ParentObjectGuid);
            if (!typeof(IApplicationObject).IsAssignableFrom(referencedObj.ObjectType))
                return;

            TryToRefreshIecVaraccessLibrary(referencedObj.ObjectGuid);
        }

        internal void TryToInsertIecVaraccessLibrary(Guid applicationGuid)
        {
            if (AssumeLibraryInserted)
                return;

            TryToRefreshIecVaraccessLibrary(applicationGuid);
        }

        /// <summary>
        /// Chooses the application to work on: the device application above when pushing, otherwise
        /// the direct parent, otherwise none, in which case null is returned.
        /// </summary>
        public string TryToRefreshIecVaraccessLibrary(bool pushToDeviceApplication = false)
        {
            Guid? applicationGuid;
            if (pushToDeviceApplication)
            {
                applicationGuid = this.GetDeviceApplicationGuidIf();
            }
            else if (this.MetaObject != null)
            {
                // Updating the SymbolConfiguration itself or nothing else
                applicationGuid = this.MetaObject.ParentObjectGuid;
            }
            else
            {
                applicationGuid = null;
            }

            if (applicationGuid != null)
                return TryToRefreshIecVaraccessLibrary(applicationGuid.Value);
            return null;
        }

        public string TryToRefreshIecVaraccessLibrary(Guid applicationGuid)
        {
            // With code transfer off the library is removed rather than added; the prompt text
            // says which of the two happens.
            bool removeInstead = !TransferIecVarAccessCode;

            int prjHandle = _metaObject.ProjectHandle;
            // The default display name also serves as the resolution passed with the placeholder
            // below.
            var target = IECVARACCES_DEFAULT_LIB_NAME;

            try
            {
                IManagedLibraryManager managedLibraryManger = APEnvironment.CreateManagedLibraryMgr();
                bool libraryNamesMatch;
                ILibraryLoader3 libLoader = (ILibraryLoader3)APEnvironment.LibraryLoader;
                string[] libnames = libLoader.GetReferencedLibraries(prjHandle, applicationGuid, null, null);
                // libraryNamesMatch can only be true when a match was returned, so the block below
                // runs exactly when some version of the library is referenced.
                string libToRemove = FindCorrelatingLibIf(target, libnames, out libraryNamesMatch);

                // remove if we need to, have to update to other version or should have no references at all

                if (libraryNamesMatch || null != libToRemove)
                {
                    IManagedLibraryRepository man;
                    IManagedLibrary lib;
                    if (null != libToRemove)
                        lib = managedLibraryManger.FindLibrary(libToRemove, out man);
                    else
                        lib = managedLibraryManger.FindLibrary(target, out man);

                    if (lib != null)
                    {
                        // Records the version found, which the prompt shows and later checks
                        // compare against.
                        _libVersion = lib.Version;
                    }
                    else
                    {
                        String libNameToLoad, libVersToLoad, libSidToLoad;
                        // With no managed library found, the version is taken from the display
                        // name itself.
                        libLoader.ParseDisplayName(libToRemove??target, out libNameToLoad, out libVersToLoad, out libSidToLoad);
                        // new Version throws on an unparsable version; the catch below then makes
                        // the method return null.
                        _libVersion = new Version(libVersToLoad);
                    }

                    var objectMgr = APEnvironment.ObjectMgr;
                    string pouFullName = objectMgr.GetFullName(prjHandle, _metaObject.ObjectGuid);
                    string message = removeInstead ?
                        string.Format(Strings.SymbolConfig_ObjectX0_RemoveLibraryX1, pouFullName, _libVersion)
                        : string.Format(Strings.SymbolConfig_ObjectX0_UpdateLibraryX1, pouFullName, _libVersion);
                    
                    // Asks with Yes as default and a fixed key. Answering No leaves the reference
                    // as it is and returns its display name.
                    if (APEnvironment.MessageService.Prompt(
                        message,
                        PromptChoice.YesNo,
                        PromptResult.Yes,
                        "SymbolConfig.Object.UpdateLibrary", _libVersion) == PromptResult.No)
                        return libToRemove ?? target;

                    // The old reference is unloaded before anything is inserted, so the new one
                    // does not sit next to it.
                    if (null != libToRemove)
                        APEnvironment.LibraryLoader.UnloadSystemLibrary(libToRemove, prjHandle, applicationGuid);
                    else
                        APEnvironment.LibraryLoader.UnloadSystemLibrary(target, prjHandle, applicationGuid);
                    
                }

                // insert if we need to
                String newLibVersion;
                if (removeInstead && CompilerVersions.GE_V35_6_0)
                {
                    bool isOffline;
                    string resolvedName;
                    string rememberedName = APEnvironment.LibraryLoader.ResolvePlaceholderLibrary(
                        prjHandle, applicationGuid,
                        IECVARACCES_PLACEHOLDER_LIB_NAME,
                        target, true, APEnvironment.LibraryLoader.DefaultPlaceholderResolverTypeGuid, out resolvedName, out isOffline);
                    if (!string.IsNullOrEmpty(rememberedName))
                    {
                        string libName, libVersion, symId;
                        libLoader.ParseDisplayName(rememberedName,
                                                                     out libName,
                                                                     out libVersion,
                                                                     out symId);
                        _libVersion = new Version(libVersion);
                        return rememberedName;
                    }
                }

                // Loads the library under the placeholder name with the default display name as
                // resolution; the returned display name gives the new version.
                newLibVersion = ((ILibraryLoader6)APEnvironment.LibraryLoader).LoadPlaceholderLibrary(
                    IECVARACCES_PLACEHOLDER_LIB_NAME, target,
                    prjHandle, applicationGuid, Guid.Empty, true);

                if (newLibVersion != null)
                {
                    string libName, libVersion, symId;
                    libLoader.ParseDisplayName(newLibVersion,
                                                                 out libName,
                                                                 out libVersion,
                                                                 out symId);
                    _libVersion = new Version(libVersion);
                    return newLibVersion;
                }

                // Marks the library as not inserted, so AssumeLibraryInserted lets the next
                // request try again.
                _libVersion = Constants.s_versionZero; // library not inserted
            }
            catch { }
            // Reached after a failed load or any exception. Exceptions are swallowed, and
            // _libVersion keeps its last assigned value.
            return null;
        }

        internal String GetMessageGuidPragma()
        {
            return String.Format("{{messageguid '{0}'}}", MetaObject.ObjectGuid);
        }

        /// <summary>
        /// Only for separate applications. Logs in, creating the application on the device if
        /// needed, and then builds a boot project or downloads when the code or data ids differ. It
        /// always logs out afterwards.
        /// </summary>
        public void UpdateOnTarget(Boolean bBootProject)
        {
            if (!GenerateAsSeparateApplication) // normally controled by the device but possible side effects
                return;

            // The name comes from the parent online application object; it is null when there is
            // none.
            String appName = GetParentName(ApplicationGuid);
            // ApplicationGuid is this object's own guid, so the online application looked up here
            // is the separate one.
            IOnlineApplication app = APEnvironment.OnlineMgr.GetApplication(ApplicationGuid);
            if (null == app) // not instanciated in device
                return;
            
            // A failed login creates the application on the device under the parent's name and
            // tries once more; a second failure returns without doing anything.
            if (!app.Login(true))  // not loggin in => not instanciated in device
            { // force instanciation, not just the creation of the proxy
                app.CreateAppOnDevice(appName);
                if (!app.Login(true))
                    return; // online change not possible. may be a version issue or target attached
            }
                

            try
            {
                if (bBootProject)
                {
                    // Boot projects are created only for applications that implement
                    // IOnlineApplication3; others are skipped without notice.
                    IOnlineApplication3 app3 = app as IOnlineApplication3;
                    if (null != app3)
                        app3.CreateBootProject();
                }
                else
                {
                    Guid codeid = Guid.Empty;
                    Guid datatid = Guid.Empty;
                    // The language model is put first, so the up-to-date check and the code
                    // generation see the current configuration.
                    APEnvironment.LanguageModelMgr.PutLanguageModel(this, true);
                    // Code is generated only when the model is out of date; a failed generation
                    // ends the method, and the finally block still logs out.
                    if (!APEnvironment.LanguageModelMgr.IsUpToDate(ApplicationGuid) &&
                        !APEnvironment.LanguageModelMgr.GenerateCode(ApplicationGuid))
                        return;

                    // Without a reference context both ids stay empty, so any non-empty id on the
                    // device triggers a download.
                    if (APEnvironment.LanguageModelMgr.GetReferenceContextIfAvailable(ApplicationGuid) != null)
                        APEnvironment.LanguageModelMgr.GetCompiledIds(ApplicationGuid, out codeid, out datatid);

                    // A difference in either the code id or the data id triggers the download.
                    if (app.CodeId != codeid || app.DataId != datatid)
                        app.Download(false);//Download the code
                }
            }
            finally
            {
                // Runs on every path after a successful login, including the early return above.
                app.Logout();
            }
        }

        /// <summary>
        /// Returns the ParentApplicationGuid of the object with this guid. It is empty for an empty
        /// guid, without a primary project, for an object that is not an online application, or on
        /// any exception.
        /// </summary>
        private static Guid GetParentObjectGuid(Guid appObjectGuid)
        {
            try
            {
                if (appObjectGuid != Guid.Empty)
                {
                    IProject primaryProject = APEnvironment.Engine.Projects.PrimaryProject;
                    if (primaryProject != null)
                    {
                        IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToRead(primaryProject.Handle, appObjectGuid);
                        System.Diagnostics.Debug.Assert(metaObject != null);
                        IOnlineApplicationObject container = metaObject.Object as IOnlineApplicationObject;
                        return container == null ? Guid.Empty : container.ParentApplicationGuid;
                    }
                }
                return Guid.Empty;
            }
            catch
            {
                return Guid.Empty;
            }
        }

        /// <summary>
        /// Resolves the parent application's name through GetParentObjectGuid; null when any step
        /// fails.
        /// </summary>
        private static String GetParentName(Guid appObjectGuid)
        {
            Guid gdParent = GetParentObjectGuid(appObjectGuid);
            if (gdParent == Guid.Empty)
                return null;

            try
            {
                IProject primaryProject = APEnvironment.Engine.Projects.PrimaryProject;
                if (primaryProject != null)
                {
                    var metaObject = APEnvironment.ObjectMgr.GetObjectToRead(primaryProject.Handle, gdParent);
                    var onlineApplicationObject = metaObject.Object as IOnlineApplicationObject2;
                    return null == onlineApplicationObject ? null : onlineApplicationObject.ApplicationName;
                }
            }
            catch
            {
                return null;
            }
            return null;
        }

        /// <summary>
        /// Returns the first device application among the ancestors. It stops with null as soon as
        /// an ancestor is not an application.
        /// </summary>
        internal Guid? GetDeviceApplicationGuidIf()
        {
            var metaObject = MetaObject;

            if (null == metaObject)
                return null;

            var objectMgr = APEnvironment.ObjectMgr;
            var metaObjectStub = objectMgr.GetMetaObjectStub(metaObject.ProjectHandle, metaObject.ParentObjectGuid);

            // The loop ends when a stub has no parent, so the root itself is never examined.
            while (metaObjectStub.ParentObjectGuid != Guid.Empty)
            {
                if (typeof(IDeviceApplication).IsAssignableFrom(metaObjectStub.ObjectType))
                    return metaObjectStub.ObjectGuid;

                // A non-application ancestor stops the search, so a device application above a PLC
                // logic or device node is never reached.
                if (!typeof(IApplicationObject).IsAssignableFrom(metaObjectStub.ObjectType))
                    return null;

                metaObjectStub = objectMgr.GetMetaObjectStub(metaObjectStub.ProjectHandle,
                    metaObjectStub.ParentObjectGuid);
            }

            return null;
        }

        /// <summary>
        /// Walks the ancestors again on every read.
        /// </summary>
        public bool IsBelowDeviceApplication { get { return GetDeviceApplicationGuidIf() != null; } }

        
        public IMetaObject MetaObject
        {
            get
            {
                return _metaObject;
            }

            set
            {
                // Setting null keeps the previous _gdObject, which TagCount relies on.
                _metaObject = value;
                if (null != value)
                    _gdObject = value.ObjectGuid;

                // The effective flags depend on the parent application and its target, so the
                // cache is cleared on every assignment.
                _cachedEffectiveContentFeatureFlags = null;
            }
        }

        public Guid Namespace
        {
            // Symbol configurations have no namespace of their own.
            get { return Guid.Empty; }
        }

        public bool CheckName(string stName)
        {
            if (stName == null)
                throw new ArgumentNullException("stName");
            // Any name with at least one non-whitespace character is accepted.
            return stName.Trim().Length > 0;
        }

        public bool CanRename
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// At most one symbol configuration is accepted per application. Any existing child of this
        /// type blocks a second one.
        /// </summary>
        public bool AcceptsParentObject(IObject parentObject)
        {
            // Only application objects can hold a symbol configuration.
            if (!(parentObject is IApplicationObject)) return false;

            //max one sym. config per application
            foreach (Guid childGuid in parentObject.MetaObject.SubObjectGuids)
            {
                IMetaObjectStub childStub = APEnvironment.ObjectMgr.GetMetaObjectStub(parentObject.MetaObject.ProjectHandle, childGuid);
                // Derived types count too, since IsAssignableFrom also accepts them.
                if (typeof(SymbolConfigObject).IsAssignableFrom(childStub.ObjectType))
                    return false;
            }
            return true;
        }

        public void HandleRenamed()
        {
            //no need to do anything
        }

        /// <summary>
        /// Single quotes are escaped as $'. Example: can't becomes {error 'can$'t'}.
        /// </summary>
        private static String GetErrorPragma(String stError)
        {
            if (null == stError)
                throw new ArgumentNullException("stError");

            // The extra capacity covers the fixed text; each quote adds one more character when it
            // is escaped.
            var sb = new StringBuilder(stError.Length + 10);
            sb.Append(@"{error '");
            foreach (char ch in stError)
            {
                if (ch == '\'')
                    sb.Append(@"$'");
                else
                    sb.Append(ch);
            }
            sb.Append(@"'}");

            return sb.ToString();
        }

        /// <summary>
        /// Position 0 and two fixed values map to fixed texts. Any other position is split into
        /// line and column, and column 0 means a line-only text.
        /// </summary>
        public String GetPositionText(long nPosition)
        {
            // Position 0 stands for the object itself and shows its display name.
            if (0L == nPosition)
                return LocalizedDisplayName;
            // Two reserved values stand for a missing signature and a missing variable; they are
            // tested before the value is split.
            if (281474976710400L == nPosition)
                return Strings.SymbolConfigPositionUnavailableSignature;
            if (281474976710401L == nPosition)
                return Strings.SymbolConfigPositionUnavailableVariable;

            long lLine;
            short nColumn;
            // PositionHelper splits the combined value into a line and a column.
            PositionHelper.SplitPosition(nPosition, out lLine, out nColumn);

            if (0 == nColumn)
                return String.Format(Strings.SymbolConfigPositionLineX0, lLine);

            return String.Format(Strings.SymbolConfigPositionLineX0ColumnX1, lLine, nColumn);
        }

        public String GetContentString(ref long nPosition, ref Int32 nLength, Boolean bWord)
        {
            return "Trace";
        }

        public IEmbeddedObject[] EmbeddedObjects
        {
            get { return null; }
        }

        public IUniqueIdGenerator UniqueIdGenerator
        {
            get { return null; }
        }

        public int CheckRelationships(IObject parentObject, IObject[] childObjects)
        {
            //max one symbolconfiguration per application
            return childObjects.Length-1; 
        }

        public bool AcceptsChildObject(Type childObjectType)
        {
            // Nothing can be placed below a symbol configuration.
            return false; //has no children
        }

        public Guid ApplicationGuid
        {
            get
            {
                // The symbol configuration acts as its own application, so this is the object's
                // own guid; UpdateOnTarget looks up the online application with it.
                return _metaObject.ObjectGuid;
            }
        }

        public Guid DeviceGuid
        {
            get
            {
                // Walks upwards with full reads until an object is a device; an object without
                // content ends the walk with an empty guid.
                IMetaObject loopObj = APEnvironment.ObjectMgr.GetObjectToRead(_metaObject.ProjectHandle, _metaObject.ParentObjectGuid); //first parent app
                while (null != loopObj.Object)
                {
                    if (loopObj.Object is IDeviceObject)
                        return loopObj.ObjectGuid;

                    loopObj = APEnvironment.ObjectMgr.GetObjectToRead(loopObj.ProjectHandle, loopObj.ParentObjectGuid);
                }
                return Guid.Empty;
            }
        }

        public Guid ParentApplicationGuid
        {
            get
            {
                // The parent is the application whose variables are published.
                return _metaObject.ParentObjectGuid;
            }
        }

        public string Name
        {
            // Same value as ApplicationName.
            get { return ApplicationName; }
        }

        /// <summary>
        /// name without parent applications
        /// </summary>
        private string SimpleName
        {
            // Example: an object named Symbols gives __Symbols.
            get { return NAME_PREFIX + _metaObject.Name; }
        }

        /// <summary>
        /// name with parent applications
        /// </summary>
        public string ApplicationName
        {
            get
            {
                // Example: parent application name Dev.App and object Symbols give
                // Dev.App.__Symbols for a separate application and Dev.App when generated inside
                // the application.
                String stName = SimpleName;

                if (ParentApplicationGuid != Guid.Empty)
                {
                    // Look for names of parent Plcpu/Librarymanager/Application
                    // reason: plcHandler runtime needs names of complete path to plcobj for online changes (only actual name supported!)
                    IMetaObject par = APEnvironment.ObjectMgr.GetObjectToRead(_metaObject.ProjectHandle, _metaObject.ParentObjectGuid); //first parent app
                    // No readable parent, or one that is not an application, gives the bare
                    // prefixed name.
                    if (null == par || !(par.Object is IApplicationObject))
                        return stName;

                    IOnlineApplicationObject2 onAppObj = par.Object as IOnlineApplicationObject2;
                    if (null == onAppObj)
                        return stName;

                    // GenerateAsSeparateApplication reads the target settings again on each call.
                    if (GenerateAsSeparateApplication)
                        return onAppObj.ApplicationName + "." + stName;
                    return onAppObj.ApplicationName;
                }
                return stName;
            }
        }

        public string LocalizedDisplayName
        {
            get
            {
                return Strings.SymbolConfig_Object_Name;
            }
        }

        public ISymbolConfigSignature CreateSignature(string stName, string stLibraryId, Guid gdSignature)
        {
            // Produces a SymbolSignature, the type CombineAllStoredSignatures casts to.
            return new SymbolSignature(stName, stLibraryId, gdSignature);
        }

        public ISymbolConfigSignature3 CreateSignature(string stName, string stLibraryId, Guid gdSignature, string symbolSetName)
        {
            // Same as above with a set name, for the per-set lists.
            return new SymbolSignature(stName, stLibraryId, gdSignature, symbolSetName);
        }

        public IList<ISymbolConfigSignature> SelectedSignatures
        {
            // Returns the live list; callers change the selection by editing it.
            get { return _selectionSignatures; }
        }

        public IList<ISymbolConfigSignature> SelectedTypes
        {
            get { return _selectionTypeSignatures; }
        }

        #region ISymbolConfigObject10 Members
        public void RenameSymbolSetName(string newSymbolSetName)
        {
            // Renames only the current set. The entries of that set are collected with ToList
            // before they are changed, so the query is not reevaluated while the names it filters
            // on change.
            var indexOfCurrentConfigName = SymbolSetNames.IndexOf(SymbolSetName);
            // Nothing changes, not even _configName, when the active set is not in the list.
            if (indexOfCurrentConfigName >= 0)
            {
                SymbolSetNames[indexOfCurrentConfigName] = newSymbolSetName;

                // The filter reads SymbolSetName, which still returns the old name, because
                // _configName is changed only at the end.
                foreach (var a in SymbolSetSelectedSignatures.Where(x => x.SymbolSetName == SymbolSetName).ToList())
                {
                    a.SymbolSetName = newSymbolSetName;
                }

                foreach (var a in SymbolSetSelectedTypes.Where(x => x.SymbolSetName == SymbolSetName).ToList())
                {
                    a.SymbolSetName = newSymbolSetName;
                }

                // Set last, because the filters above compare against the old name.
                _configName = newSymbolSetName;
            }
                
        }

        public IList<ISymbolConfigSignature3> SymbolSetSelectedSignatures
        {
            get { return _selectionSignaturesConfig; }
        }

        public IList<ISymbolConfigSignature3> SymbolSetSelectedTypes
        {
            get { return _selectionTypeSignaturesConfig; }
        }

        /// <summary>
        /// Without an active set, or with no sets defined, the plain selection list is returned.
        /// Otherwise a new list holds only the entries of the active set.
        /// </summary>
        public IList<ISymbolConfigSignature> GetSelectedSignaturesForDrawing
        {
            get
            {
                // The plain list is returned as is, so edits on it change the selection; the
                // filtered result below is a new list.
                if (string.IsNullOrEmpty(SymbolSetName) || !SymbolSetNames.Any()) return SelectedSignatures;
                // Only entries of the active set are kept.
                var filteredAll = SymbolSetSelectedSignatures.Where(x => x.SymbolSetName == SymbolSetName).ToLList();
                var result = new List<ISymbolConfigSignature>();
                foreach (var signature3 in filteredAll)
                {
                    result.Add(signature3);
                }
                return result;
            }
        }

        public IList<ISymbolConfigSignature> GetSelectedTypesForDrawing
        {
            get
            {
                // Same rule as for signatures, applied to the type lists.
                if (string.IsNullOrEmpty(SymbolSetName) || !SymbolSetNames.Any()) return SelectedTypes;
                var filteredAll = SymbolSetSelectedTypes.Where(x => x.SymbolSetName == SymbolSetName).ToLList();
                var result = new List<ISymbolConfigSignature>();
                foreach (var signature3 in filteredAll)
                {
                    result.Add(signature3);
                }
                return result;
            }
        }

        public IList<string> SymbolSetNames
        {
            get
            {
                // Live list; SetSymbolSet adds to it.
                return _configurations;
            }
        }

        public void RemoveSymbolSet(string symbolSetName)
        {
            // Removes the named set's entries and also every entry without a set name. The set
            // name itself stays in SymbolSetNames, and _configName is not touched.
            foreach (var a in SymbolSetSelectedSignatures.Where(x => x.SymbolSetName == symbolSetName || x.SymbolSetName == null).ToList())
            {
                // The matches were copied with ToList, so removing from the list does not disturb
                // the enumeration.
                SymbolSetSelectedSignatures.Remove(a);
            }

            foreach (var a in SymbolSetSelectedTypes.Where(x => x.SymbolSetName == symbolSetName || x.SymbolSetName == null).ToList())
            {
                SymbolSetSelectedTypes.Remove(a);
            }
        }
        #endregion

        public void DeriveEffectiveState(out ISymbolConfigSignature[] toplevelSigns, out ISymbolConfigSignature[] datatypeSigns)
        {
            throw new NotImplementedException("The method or operation is not implemented.");
        }

        public ISymbolConfigSignature[] GetAvailableTopLevelSignatures(Boolean bCompile)
        {
            ICompileContext17 comcon;
            // This overload does not need the compile context and drops it.
            return GetAvailableSignatures(bCompile, false, out comcon).ToArray();
        }

        public IList<ISymbolConfigCompilerSignature> GetAvailableTopLevelSignatures(Boolean bCompile, out ICompileContext17 comCon)
        {
            return GetAvailableSignatures(bCompile, false, out comCon).ToReadonlyList();
        }

        /// <summary>
        /// Global takes precedence over External; a variable with neither is a plain VAR.
        /// </summary>
        internal static Operator DeriveVariableType(IVariable var)
        {
            if (var.HasFlag(VarFlag.Global))
                return Operator.VAR_GLOBAL;
            if (var.HasFlag(VarFlag.External))
                return Operator.VAR_EXTERNAL;
            return Operator.VAR;
        }

        public ISymbolConfigSignature[] GetAvailableDatatypeSignatures(Boolean bCompile)
        {
            ICompileContext17 comcon;
            return GetAvailableSignatures(bCompile, true, out comcon).ToArray();
        }

        public IList<ISymbolConfigCompilerSignature> GetAvailableDatatypeSignatures(Boolean bCompile, out ICompileContext17 comCon)
        {
            return GetAvailableSignatures(bCompile, true, out comCon).ToReadonlyList();
        }

        /// <summary>
        /// The data model is created only when call export is enabled, and hasCallables can only be
        /// true in that case. Signatures with no members and no callables are left out.
        /// </summary>
        private IList<ISymbolConfigCompilerSignature> GetAvailableSignatures(Boolean bCompile, bool searchDataTypeSignatures, out ICompileContext17 comcon)
        {
            // Compiles the parent first only when asked and only if it is out of date.
            if (bCompile)
                AssureApplicationCompiled();

            comcon = APEnvironment.LanguageModelMgr.GetCompileContext(_metaObject.ParentObjectGuid) as ICompileContext17;
            // Without a compile context of the required kind the result is empty.
            if (comcon == null)
                return new ISymbolConfigCompilerSignature[0];

            var scope = comcon.CreateGlobalIScope();
            var toplevelSignature = new LList<ISymbolConfigCompilerSignature>();
            IEnumerable<ISignature> allSigns;

            SymbolConfigCompiledDataModel model = null;
            // The data model that creates callables is built only when the call flag is on.
            if (EffectiveContentFeatureFlags.HasFlag(SymbolConfigContentFeatureFlags.OPCUACallExecGlobalVariables))
            {
                model = new SymbolConfigCompiledDataModel(this, comcon, scope, true);
            }

            if (CompilerVersions.GE_V35_10_0 && (comcon.ParentContext != null))
            {
                allSigns = GetReachableSignaturesSP10(comcon, scope, searchDataTypeSignatures);
            }
            else if (CompilerVersions.GE_V35_7_10 && (comcon.ParentContext != null))
            {
                allSigns = GetReachableSignaturesSP7P1(comcon, scope);
            }
            else
            {
                allSigns = comcon.AllSignatures;
            }

            // Every signature is cast to ISignature6, so the context must provide that interface.
            foreach (ISignature6 sign in allSigns.Cast<ISignature6>())
            {
                bool hasCallables;
                bool mayHaveMembers;
                // The validity check decides both whether the signature is listed and which of
                // members and callables are collected.
                if (searchDataTypeSignatures)
                {
                    if (!IsValidDatatypeSignature(sign, out hasCallables, out mayHaveMembers))
                        continue;
                }
                else
                {
                    if (!IsValidTopLevelSignature(sign, out hasCallables, out mayHaveMembers))
                        continue;
                }

                var toplevelVariables = new LList<AbstractSymbolConfigCompilerVariable>();
                if(mayHaveMembers)
                {
                    var variables = new LList<KeyValuePair<IVariable3, ISignature>>();
                    // Inherited members come first, each paired with the signature that declares
                    // it.
                    GetAllVariables(variables, sign, scope);
                    foreach (var toplevelVariablePosition in variables)
                    {
                        var toplevelVariable = toplevelVariablePosition.Key;
                        var sourceSignature = toplevelVariablePosition.Value;

                        SymbolAccess attSa;
                        // No signature table and no message handler are passed, so this call only
                        // computes access, without executables.
                        var sa = CheckVariableWithSymbolicAccessByAttributes(comcon, sign, sourceSignature, toplevelVariable, null, out attSa, null, SimulationModeInputsAreWriteable, false);
                        // True whenever the computed access is not None.
                        var exportedViaAttributeSa = (sa != SymbolAccess.None);
                        ISignature varSignature = null;

                        if (toplevelVariable.CompiledType.Class == TypeClass.Userdef)
                        {
                            var userdef = (IUserdefType2)toplevelVariable.CompiledType;
                            varSignature = scope[userdef.SignatureId];

                            // Function block instances get Trigger only when callables are
                            // collected for this signature.
                            if (hasCallables && varSignature.POUType == Operator.FunctionBlock)
                            {
                                sa |= SymbolAccess.Trigger;
                            }
                        }
                        else if (toplevelVariable.CompiledType.Class == TypeClass.Array)
                        {
                            // An array of a user-defined type records its element type for the
                            // library id and name, without Trigger.
                            var array = (IArrayType)toplevelVariable.CompiledType;
                            if (array.Base.Class == TypeClass.Userdef)
                            {
                                var userdef = (IUserdefType2)array.Base;
                                varSignature = scope[userdef.SignatureId];
                            }
                        }

                        // we need to check with which library the type is referenced
                        string stLibraryId = "";
                        string parentFullname = "";
                        if (varSignature != null)
                        {
                            stLibraryId = varSignature.LibraryPath;
                            // Example: a type Motor from a library with namespace Lib gives
                            // Lib.Motor; a type without a library keeps the bare name and an empty
                            // library id.
                            parentFullname = varSignature.OrgName;
                            if (!String.IsNullOrEmpty(stLibraryId))
                            {
                                var ns = comcon.GetLibraryNamespace(stLibraryId);
                                if (!String.IsNullOrEmpty(ns))
                                    parentFullname = ns + '.' + parentFullname;
                            }
                        }

                        var symbolVariable = new SymbolConfigCompilerVariable(toplevelVariable, attSa, sa)
                        {
                            Comment = toplevelVariable.Comment,
                            ExportedViaAttribute = exportedViaAttributeSa,
                            AttributeAccess = attSa,
                            TypeLibraryId = stLibraryId,
                            FullQualifiedBaseType = parentFullname,
                        };
                       
                        // Records the declared alias name when it differs from the compiled type.
                        if (toplevelVariable.OriginalType != toplevelVariable.CompiledType)
                            symbolVariable.AliasType = toplevelVariable.OriginalType.ToString();

                        toplevelVariables.Add(symbolVariable);
                    }
                }

                if (hasCallables)
                {
                    // The model exists here, because hasCallables needs the same effective call
                    // flag that created it.
                    var callables = model.CreateCallablesFor(sign);
                    if (null != callables)
                    {
                        foreach(var callableSign in callables)
                        {
                            var symbolVariable = new SymbolConfigCallableCompilerVariable(callableSign)
                            {
                                Comment = callableSign.PreferredComment,
                                ExportedViaAttribute = false,
                                AttributeAccess = SymbolAccess.None,
                                TypeLibraryId = callableSign.Signature.LibraryPath,
                                FullQualifiedBaseType = callableSign.GetFullQualifiedInstanceIdentifier(null),
                            };
                            toplevelVariables.Add(symbolVariable);
                        }
                    }
                }

                // Signatures without any collected member are not listed.
                if (toplevelVariables.Count > 0)
                {
                    var symbolSignature = new SymbolConfigCompilerSignature(sign, toplevelVariables);
                    toplevelSignature.Add(symbolSignature);
                }
            }

            return toplevelSignature;
        }

        private static IEnumerable<ISignature> GetReachableSignaturesSP7P1(ICompileContext17 comcon, IScope scope)
        {
            var parentContext = comcon.ParentContext;
            if (parentContext == null)
                return comcon.AllSignatures;

            var allSigns = new List<ISignature>(comcon.AllSignatures);
            do
            {
                foreach (var toplevelSign in parentContext.AllSignatures)
                {
                    var localsign = scope.FindSignature(toplevelSign.Name);
                    // A parent-context signature is added only when a name lookup in the global
                    // scope finds that very signature first, so shadowed ones are left out.
                    if (localsign != null && localsign.Length >= 1 && ReferenceEquals(localsign[0], toplevelSign))
                    {
                        allSigns.Add(toplevelSign);
                    }
                }

                parentContext = parentContext.ParentContext;
            } while (parentContext != null);

            return allSigns;
        }

        /// <summary>
        /// Data types from parent contexts are all added. Top-level signatures need a match by
        /// name, or must be reachable through one of their library's namespaces, shortest first.
        /// </summary>
        private IEnumerable<ISignature> GetReachableSignaturesSP10(ICompileContext17 comcon, IScope scope, bool searchDataTypeSignatures)
        {
            var parentContext = comcon.ParentContext;
            if (parentContext == null)
                return comcon.AllSignatures;

            // Built once and reused for every signature that needs a namespace check.
            var nsDeriv = CreateNamespaceDerivation();
            var allSigns = new List<ISignature>(comcon.AllSignatures);
            do
            {
                // For data types, every signature of each parent context is added without any
                // check.
                if (searchDataTypeSignatures)
                {
                    allSigns.AddRange(parentContext.AllSignatures);

                    parentContext = parentContext.ParentContext;
                    continue;
                }

                foreach (var toplevelSign in parentContext.AllSignatures)
                {
                    var localsign = scope.FindSignature(toplevelSign.Name);
                    if (localsign == null || localsign.Length == 0 || ReferenceEquals(localsign[0], toplevelSign))
                    {
                        allSigns.Add(toplevelSign);
                        continue;
                    }

                    // A shadowed signature without a library path cannot be reached through a
                    // namespace, so it is skipped.
                    if (string.IsNullOrEmpty(toplevelSign.LibraryPath))
                    {
                        continue; // same library as configured library. possibly not inallsigns. This may be a breaking change!
                    }

                    if (SignatureIsReachableByNamespaces(toplevelSign, nsDeriv, scope))
                    {
                        allSigns.Add(toplevelSign);
                    }
                }

                parentContext = parentContext.ParentContext;
            } while (parentContext != null);

            return allSigns;
        }

        private static bool SignatureIsReachableByNamespaces(ISignature signature, INamespaceDerivation3 nsDeriv, IScope scope)
        {
            // Namespaces are tried shortest first, and the first one that resolves to the
            // signature decides.
            var allNamespaces = nsDeriv.GetAllNameSpacesShortestFirst(signature.LibraryPath);
            if ((allNamespaces == null)||(System.Linq.Enumerable.Count(allNamespaces) == 0))
            {
                return false;
            }
            foreach (var ns in allNamespaces)
            {
                if (SignatureIsReachableByNamespace(signature, ns, scope))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Resolves each namespace segment in turn, then the name. A variable with the same name
        /// hides the signature.
        /// </summary>
        private static bool SignatureIsReachableByNamespace(ISignature signature, string[] ns, IScope scope)
        {
            IVariable[] vars;
            ISignature[] signs;
            // Each segment is resolved inside the scope found for the previous one. Example:
            // namespace [Lib, Sub] resolves Lib, then Sub within Lib, then the name within Sub.
            foreach (var segment in ns)
            {
                scope.FindDeclaration(segment, out vars, out signs, out scope);
                if (scope == null)
                    return false; // there was at least one segment of the namespace that did not resolve.
            }
            scope.FindDeclaration(signature.Name, out vars, out signs, out scope);
            // A variable with that name hides the signature, so it is not reachable.
            if ((vars != null) && (vars.Length != 0))
            {
                return false; // since no variables are visible by just finding a signature...
            }
            if ((signs != null) && (signs.Contains(signature)))
            {
                return true;
            }
            return false;
        }

        public string[] CalculateNamespace(string stLibraryId)
        {
            // No library id means no namespace.
            if (string.IsNullOrEmpty(stLibraryId))
                return new string[0];
            var builder = new NamespaceBuilder(_metaObject.ProjectHandle, _metaObject.ParentObjectGuid);
            return builder.GetNamespaceFromLibraryIdAsArray(stLibraryId, true);
        }

        /// <summary>
        /// Without target settings this is a separate application. XML transfer always forces
        /// generation inside the application.
        /// </summary>
        public bool GenerateAsSeparateApplication
        {
            get
            {
                // Reads the target settings again on every call; without a device this is a
                // separate application.
                var tgSttg = FindTargetSettings();
                if (null == tgSttg)
                    return true;

                // XML transfer, including export-only, forces generation inside the application.
                if (TransferXML) 
                    return false;

                return LocalTargetSettings.GenerateAsSeparateApplication.GetBoolValue(tgSttg);
            }
        }

        /// <summary>
        /// Boot settings are shown only for separate applications.
        /// </summary>
        public bool DisplayBootApplicationPropertiesInUI { get { return GenerateAsSeparateApplication; } }

        public bool TransferXML
        {
            get
            {
                var targetSettings = FindTargetSettings();
                if (null == targetSettings)
                    return false;

                var tgSettgExtended = LocalTargetSettings.TransferXML;
                var transferXmleSettingValue = tgSettgExtended.GetBoolValue(targetSettings);
                var tgSettgExtended2 = LocalTargetSettings.TransferXMLOnly;
                var transferXmleSettingTogether = tgSettgExtended2.GetBoolValue(targetSettings);

                // Either setting turns XML transfer on.
                return transferXmleSettingValue || transferXmleSettingTogether;
            }
        }

        public bool TransferIecVarAccessCode
        {
            get
            {
                var targetSettings = FindTargetSettings();
                if (null == targetSettings)
                    return false;

                var tgSettgExtended = LocalTargetSettings.TransferIecVarAccessCode;
                var transferCodeSetting = tgSettgExtended.GetBoolValue(targetSettings);
                var tgSettgExtended2 = LocalTargetSettings.TransferXMLOnly;
                var transferXmleSettingTogether = tgSettgExtended2.GetBoolValue(targetSettings);

                // Export-only overrides the code-transfer setting.
                return transferCodeSetting && !transferXmleSettingTogether;
            }
        }

        public bool TransferXMLOnly
        {
            get
            {
                var targetSettings = FindTargetSettings();
                if (null == targetSettings)
                    return false;

                var tgSettgExtended2 = LocalTargetSettings.TransferXMLOnly;
                var transferXmleSettingTogether = tgSettgExtended2.GetBoolValue(targetSettings);

                return transferXmleSettingTogether;
            }
        }

        public bool GenerateAddressInfo
        {
            get {
                var targetSettings = FindTargetSettings();
                if (null == targetSettings)
                    return false;

                var tgSettgExtended2 = LocalTargetSettings.GenerateAddressInfo;
                var generateAdressInfo = tgSettgExtended2.GetBoolValue(targetSettings);

                // always export when xml only exported
                if (!generateAdressInfo)
                {
                    var tgSettgExtended3 = LocalTargetSettings.TransferXMLOnly;
                    generateAdressInfo = tgSettgExtended3.GetBoolValue(targetSettings);
                }

                return generateAdressInfo;
            }
        }


        private void AssureApplicationCompiled()
        {
            // Compiles only when the compile service reports the parent as out of date.
            if (!APEnvironment.LMServiceProvider.CompileService.IsUpToDate(_metaObject.ParentObjectGuid))
                APEnvironment.LanguageModelMgr.Compile(_metaObject.ParentObjectGuid);
        }

        /// <summary>
        /// Works out the symbolic access of one variable from its kind, its attributes and its
        /// members. The finally block always reports the variable to allSigns, even on early
        /// returns. Returning None means the variable is not exported.
        /// </summary>
        internal static SymbolAccess CheckVariableWithSymbolicAccessByAttributes(
            ICompileContext comcon, ISignature currentSignature, ISignature originatingSignature,
            IVariable variable, SymbolConfigSignatureTable allSigns, out SymbolAccess attributeSa, SymbolConfigMessageHandler messages,
            bool bSimulationModeInputsAreWriteable, bool allowExecutables)
        {
            // One global scope is created per call and shared by both lookups below.
            var scope = comcon.CreateGlobalIScope();

            Func<IVariable, ISignature> getSignatureForVariable = varToFind =>
                {
                    // Called only for user-defined types; the cast would fail for any other type.
                    var signatureId = ((IUserdefType2) varToFind.CompiledType).SignatureId;

                    // The global scope is tried first, then the context by id.
                    var sign = scope[signatureId];
                    if (null != sign)
                        return sign;

                    return comcon.GetSignatureById(signatureId);
                };

            // Used to walk base types when inherited members are collected.
            Func<ISignature, ISignature6> getParentSignature = sign => (ISignature6)scope[sign.ParentSignatureId];

            return CheckVariableWithSymbolicAccessByAttributes(getSignatureForVariable, getParentSignature, currentSignature, originatingSignature,
                                                               variable, allSigns, out attributeSa, messages,
                                                               bSimulationModeInputsAreWriteable, allowExecutables);
        }

        internal static SymbolAccess CheckVariableWithSymbolicAccessByAttributes(
            Func<IVariable, ISignature> getSignatureForVariable,
            Func<ISignature, ISignature6> getParentSignature,
            ISignature currentSignature, ISignature originatingSignature,
            IVariable variable, SymbolConfigSignatureTable allSigns, out SymbolAccess attributeSa, SymbolConfigMessageHandler messages,
            bool bSimulationModeInputsAreWriteable, bool allowExecutables)
        {
            try
            {
                bool propertyMonitoredByVariable;

                // Example: a plain member starts at Read|Write, or at Trigger|Read|Write when
                // executables are allowed.
                var sa = allowExecutables ? SymbolAccess.Trigger | SymbolAccess.Write | SymbolAccess.Read : SymbolAccess.Write | SymbolAccess.Read;
                // A property is readable only with a get attribute and writable only with a set
                // attribute. A property with neither, or with a monitoring kind that is neither
                // call nor variable, is never exported.
                if (variable.HasAttribute(CompileAttributes.ATTRIBUTE_PROPERTY))
                {
                    // Properties start with no access and gain it only from their accessors.
                    sa = SymbolAccess.None;
                    if (variable.HasAttribute(CompileAttributes.ATTRIBUTE_GET))
                        sa |= SymbolAccess.Read;
                    if (variable.HasAttribute(CompileAttributes.ATTRIBUTE_SET))
                        sa |= SymbolAccess.Write;
                    if (sa == SymbolAccess.None)
                    {
                        attributeSa = SymbolAccess.None;
                        return SymbolAccess.None;
                    }

                    // A property with accessors still needs a valid monitoring kind; variable
                    // monitoring is remembered for the read-only rule below.
                    switch (CheckPropertyMonitoringType(variable))
                    {
                        case PropertyMonitoringKind.CallMonitored:
                            propertyMonitoredByVariable = false;
                            break;
                        case PropertyMonitoringKind.VariableMonitored:
                            propertyMonitoredByVariable = true;
                            break;
                        default:
                            propertyMonitoredByVariable = false;
                            attributeSa = SymbolAccess.None;
                            return SymbolAccess.None;
                    }
                }
                else
                {
                    propertyMonitoredByVariable = false;
                }

                // Section 6.1.5.2 - VAr Types
                if (variable.HasFlag(VarFlag.Temp))
                {
                    // Temporaries are never exported; attributeSa stays Undefined because no
                    // attribute was read.
                    attributeSa = SymbolAccess.Undefined;
                    return SymbolAccess.None;
                }
                
                if (variable.HasFlag(VarFlag.Constant))
                {
                    // Constants keep only Read. Example: Trigger|Read|Write becomes Read.
                    sa &= SymbolAccess.Read;
                }

                // inputs of direct io blocks can be writen in simulation mode ...
                if (!bSimulationModeInputsAreWriteable && sa.HasFlag(SymbolAccess.Write))
                {
                    // Outside simulation, a variable at an input address loses Write.
                    var directVar = variable.Address;
                    if (null != directVar && DirectVariableLocation.Input == directVar.Location)
                    {
                        sa &= SymbolAccess.Read;
                    }
                }

                // overwrite up to attribute symbol-resp.symbol-attribute
                GetVariableSymbolAccess(EmulateOldInheritedMembersAttributeSemantics ? currentSignature : originatingSignature, variable, out attributeSa, ref sa, messages);
                // An attribute that removes all access ends the check here.
                if (sa == SymbolAccess.None)
                    return SymbolAccess.None;

                // struct: check variables on microlevel
                var finalSymAtt = SymbolAccess.Undefined; //struct-attribute not given
                // Only user-defined types are examined member by member.
                if (variable.Type.Class == TypeClass.Userdef)
                {
                    var varSignature = getSignatureForVariable.Invoke(variable);
                    // A type that cannot be resolved makes the variable not exported.
                    if (varSignature == null)
                        return SymbolAccess.None;

                    // With the old semantics, only the members declared directly in the type are
                    // looked at. With the new semantics, inherited members are included, resolved
                    // through getParentSignature. In both cases the type's own attribute is used
                    // only when no member attribute grants read or write.
                    if (EmulateOldInheritedMembersAttributeSemantics)
                    {
                        // Only the type's own members are checked, each against the type's
                        // signature, with warnings.
                        foreach (IVariable varIn in varSignature.All)
                        {
                            var att = GetSymbolAccess(varIn, varSignature, messages);
                            if (att.HasFlag(SymbolAccess.Read) || att.HasFlag(SymbolAccess.Write))
                            {
                                // The first member that grants access replaces Undefined. Later
                                // members are ORed in. Example: one member read and another write
                                // gives ReadWrite.
                                if (finalSymAtt == SymbolAccess.Undefined)
                                    finalSymAtt = att & (SymbolAccess.Write | SymbolAccess.Read);
                                else
                                    finalSymAtt |= att & (SymbolAccess.Write | SymbolAccess.Read);
                            }
                        }
                    }
                    else
                    {
                        var variables = new LList<KeyValuePair<IVariable3, ISignature>>();
                        // Inherited members are included, each checked against its declaring
                        // signature, without messages.
                        GetAllVariables(variables, varSignature, getParentSignature);
                        foreach (var variablePosition in variables)
                        {
                            SymbolAccess att;
                            var attDef = SymbolAccess.Write | SymbolAccess.Read;
                            GetVariableSymbolAccess(variablePosition.Value, variablePosition.Key, out att, ref attDef, null);
                            if (att.HasFlag(SymbolAccess.Read) || att.HasFlag(SymbolAccess.Write))
                            {
                                if (finalSymAtt == SymbolAccess.Undefined)
                                    finalSymAtt = att & (SymbolAccess.Write | SymbolAccess.Read);
                                else
                                    finalSymAtt |= att & (SymbolAccess.Write | SymbolAccess.Read);
                            }
                        }                        
                    }

                    // The type's own attribute is read only when no member grants access.
                    if (finalSymAtt == SymbolAccess.Undefined)
                        finalSymAtt = GetSymbolAccess(varSignature, messages);

                    // A member or type attribute narrows sa and replaces attributeSa. Example: sa
                    // Read|Write with members granting only Read leaves Read.
                    if (finalSymAtt != SymbolAccess.Undefined)  // use the microlevel attribute
                    {
                        attributeSa = finalSymAtt;

                        // for streaming
                        sa &= finalSymAtt;
                    }
                } 
                else if (sa.HasFlag(SymbolAccess.Trigger)) // driving to structures does not make sense
                    sa &= ~SymbolAccess.Trigger;

                // The narrowing above may have removed all access.
                if (sa == SymbolAccess.None)
                    return SymbolAccess.None;

                if (propertyMonitoredByVariable && sa.HasFlag(SymbolAccess.Write) && CompilerVersions.GE_V35_10_0)
                {
                    sa &= SymbolAccess.Read;
                    if (null != messages)
                    {
                        if (finalSymAtt.HasFlag(SymbolAccess.Write) || attributeSa.HasFlag(SymbolAccess.Write))
                        {
                            string message = string.Format(
                                Strings.SymbolConfig_Warning_MonitoringTypeVariableIsReadonlyX0X1,
                                variable.OrgName, currentSignature.OrgName);

                            // One message without position for the type-level attribute and one at
                            // the variable for its own attribute.
                            if (finalSymAtt.HasFlag(SymbolAccess.Write))
                            {
                                messages.AddMessage(message, Severity.Warning);
                            }

                            if (attributeSa.HasFlag(SymbolAccess.Write))
                            {
                                messages.AddMessage(message, currentSignature, variable,
                                                    Severity.Warning);
                            }
                        }
                    }
                }

                // SFC variables skip every filter that follows, including the prefix and hide
                // checks.
                if (variable.HasAttribute("sfc-variable"))
                    return sa; // variables for SFC should be exported in every case

                // Any name that contains "__" anywhere is treated as internal, not only names that
                // start with it.
                if (variable.OrgName.Contains(NAME_PREFIX))
                    return SymbolAccess.None; // internal stuff

                // Newer compilers also ask the precompile service whether the variable is hidden.
                if (CompilerVersions.GE_V35_13_10_OR_GE_V35_12_50 && APEnvironment.LMServiceProvider.PreCompileService.IsHiddenVariable(originatingSignature as ISignature6, variable, GUIHidingFlags.AllNew))
                {
                    return SymbolAccess.None;
                }

                if (variable.HasAttribute(CompileAttributes.ATTRIBUTE_HIDE))
                    return SymbolAccess.None; // hidden things should not be exported

                if (variable.HasFlag(VarFlag.DigitalInput) && !CompilerVersions.GE_V35_16_0)
                    return SymbolAccess.None; // never export digital inputs

                // Property transitions are never exported.
                if (variable.HasAttribute(CompileAttributes.ATTRIBUTE_PROPERTY) && variable.HasAttribute(CompileAttributes.ATTRIBUTE_TRANSITION))
                     return SymbolAccess.None; // never export property transitions

                return sa;
            }
            finally
            {
                if (allSigns != null)
                    allSigns.CheckModifiedSignature(currentSignature, variable);
            }
        }

        private static bool EmulateOldInheritedMembersAttributeSemantics
        {
            get
            {
                // Actually we would rather like to take the compiler version as criterion (see below). The 3.5.10.0 compiler does
                // not yet distinguish between the semantics of 'inherited members' and 'monitoring type' attributes, so we need a
                // change of compiler version inbetween initial rollout and adoption of the faulty compiler. Alternatively we can
                // get into a finite (at least realistic) amount of breakage by exposing this via an external switch controlled by
                // predefines or Symbolconfiguration.cfg.

                return !CompilerVersions.GE_V35_10_0
                    || (APEnvironment.Engine.OEMCustomization.HasValue("SymbolConfig", "EmulateOldInheritedMembersAttributeSemantics")
                        && APEnvironment.Engine.OEMCustomization.GetBoolValue("SymbolConfig", "EmulateOldInheritedMembersAttributeSemantics"));
            }
        }

        internal bool SimulationModeInputsAreWriteable
        {
            get
            {
                if (!CompilerVersions.GE_V35_8_0)
                    return false; // simulation mode does not exist before

                // Requires the device to implement IDeviceObject4; otherwise the result is false.
                var device = FindContainingDeviceObject() as IDeviceObject4;
                return null != device && device.SimulationMode;
            }
        }

        /// <summary>
        /// A signature is hidden when it is a global variable list, its name contains NAME_PREFIX,
        /// the precompile service hides it on newer compilers, or it has the hide attribute or the
        /// hidden flag.
        /// </summary>
        private static bool IsHiddenSignature(ISignature signature)
        {
            // hide GVLs from symbolconfiguration etc., they are only used for initcode
            if (signature.POUType == Operator.GlobalVariableList)
                return true;

            // Any occurrence of the prefix hides the signature, not only one at the start.
            if (signature.OrgName.Contains(NAME_PREFIX))
                return true;

            if (CompilerVersions.GE_V35_13_10_OR_GE_V35_12_50 && APEnvironment.LMServiceProvider.PreCompileService.IsHiddenSignature(signature, GUIHidingFlags.AllNew))
            {
                return true;
            }

            if (signature.HasAttribute(CompileAttributes.ATTRIBUTE_HIDE))
                return true;
            if (signature.GetFlag(SignatureFlag.Hidden))
                return true;

            return false;
        }

        internal static bool IsValidTopLevelSignatureLegacy(ISignature signature)
        {
            // Only programs and DUTs qualify under the legacy rule.
            if (signature.POUType != Operator.Program && signature.POUType != Operator.DUT)
                return false;

            if (IsHiddenSignature(signature))
                return false;

            return true;
        }

        internal bool IsValidTopLevelSignature(ISignature signature, out bool hasCallables, out bool mayHaveMembers)
        {
            if (IsHiddenSignature(signature))
            {
                hasCallables = false;
                mayHaveMembers = false;
                return false;
            }

            // Programs and functions can have callables, but only with the call flag. Example: a
            // function without the flag is rejected, while a DUT is accepted for its members only.
            hasCallables = EffectiveContentFeatureFlags.HasFlag(SymbolConfigContentFeatureFlags.OPCUACallExecGlobalVariables)
                && (signature.POUType == Operator.Program || signature.POUType == Operator.Function);
            // Programs and DUTs may have members.
            mayHaveMembers = (signature.POUType == Operator.Program || signature.POUType == Operator.DUT);
            return hasCallables || mayHaveMembers;
        }

        private bool IsValidDatatypeSignature(ISignature signature, out bool hasCallables, out bool mayHaveMembers)
        {
            if (IsHiddenSignature(signature))
            {
                hasCallables = false;
                mayHaveMembers = false;
                return false;
            }

            // Among data types only function blocks can have callables.
            hasCallables = EffectiveContentFeatureFlags.HasFlag(SymbolConfigContentFeatureFlags.OPCUACallExecGlobalVariables)
                && (signature.POUType == Operator.FunctionBlock);
            // Function blocks and union-flagged generic type aliases may have members.
            mayHaveMembers = (signature.POUType == Operator.FunctionBlock || (signature.POUType == Operator.GenericTypeAlias && signature.GetFlag(SignatureFlag.DutUnion)));
            return hasCallables || mayHaveMembers;
        }

        public static void GetAllVariablesLegacy(LList<IVariable3> variables, ISignature sign, IScope scope)
        {
            // Recurses into the base first, so inherited members come before the signature's own
            // ones.
            var baseSign = scope[sign.BaseSignatureId];
            if (null != baseSign)
                GetAllVariablesLegacy(variables, baseSign, scope);

            var toplevelVariables = sign.All;
            variables.AddRange(toplevelVariables.Cast<IVariable3>());
        }

        public static void GetAllVariables(LList<KeyValuePair<IVariable3, ISignature>> variables, ISignature sign, IScope scope)
        {
            var baseSign = scope[sign.BaseSignatureId];
            if (null != baseSign)
                GetAllVariables(variables, baseSign, scope);

            var toplevelVariables = sign.All;
            // Each member is paired with its declaring signature, so later checks read attributes
            // at the right level.
            variables.AddRange(toplevelVariables.Cast<IVariable3>().Select(v => new KeyValuePair<IVariable3, ISignature>(v, sign)));
        }

        public static void GetAllVariables(LList<KeyValuePair<IVariable3, ISignature>> variables, ISignature sign, Func<ISignature, ISignature6> getParentSignature)
        {
            // Same order as the scope variant, but the base is found through the delegate.
            var baseSign = getParentSignature.Invoke(sign);
            if (null != baseSign)
                GetAllVariables(variables, baseSign, getParentSignature);

            var toplevelVariables = sign.All;
            variables.AddRange(toplevelVariables.Cast<IVariable3>().Select(v => new KeyValuePair<IVariable3, ISignature>(v, sign)));
        }

        public bool CreateBootProjectWithParent(bool bUserCommand)
        {
            if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 2, 2, 40))
            {
                APEnvironment.LanguageModelMgr.PutLanguageModel(this, true);
            }
            return true;
        }

        public bool OnlineChangePossible
        {
            get { return false; }
        }

        internal ITargetSettings FindTargetSettings(bool bNoSimulation = false)
        {
            // Without a containing device there are no settings.
            var device = FindContainingDeviceObject();
            if (null == device)
                return null;

            IDeviceIdentification devid;
            if (bNoSimulation)
            {
                // This path requires the device to implement IDeviceObject5.
                var x = (IDeviceObject5)device;
                devid = x.DeviceIdentificationNoSimulation;
            }
            else
                devid = device.DeviceIdentification;
            // Looks the settings up by identification in the global target settings manager.
            return APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(devid);
        }

        internal IDeviceObject FindContainingDeviceObject()
        {
            // An object that is not attached has no device.
            if (null == _metaObject)
                return null;

            var currentObjectsProject = _metaObject.ProjectHandle;

            var parentGuid = _metaObject.ParentObjectGuid;
            while (parentGuid != Guid.Empty)
            {
                // Walks parents by stub; only the device found is read in full.
                var parent = APEnvironment.ObjectMgr.GetMetaObjectStub(currentObjectsProject, parentGuid);

                if (typeof (IDeviceObject).IsAssignableFrom(parent.ObjectType))
                {
                    return APEnvironment.ObjectMgr.GetObjectToRead(parent.ProjectHandle, parent.ObjectGuid).Object as IDeviceObject;
                }

                parentGuid = parent.ParentObjectGuid;
            }

            return null;
        }

        /// <summary>
        /// The area is aligned to 4096 and has memory number 10. It is limited to the target's
        /// maximum size only when the interface supports that and the size is positive.
        /// </summary>
        void IMemorySettingsProvider.UpdateMemorySettings(IMemorySettings memorySettings)
        {
            var deviceDescription = FindTargetSettings();
            var maxAreaSize = LocalTargetSettings.MaxAreaSize.GetIntValue(deviceDescription);
            IArea area;
            var memorySettings2 = memorySettings as IMemorySettings2;
            // The sized overload is used only when a positive maximum exists and the settings
            // support it; otherwise the area is created without a size limit.
            if (null != memorySettings2 && maxAreaSize > 0)
            {
                area = memorySettings2.CreateArea(
                    /*DataSegmentFlags flags*/ DataSegmentFlags.Initialized | DataSegmentFlags.ReadWrite,
                    /*KindOfArea kind*/ KindOfArea.VarDefault,
                    /*uint uiAlign*/ 4096,
                    /*uint uiAreaNumber*/ 0,
                    /*uint uiMemoryNumber*/ 10,
                     maxAreaSize);
            }else
            {
                area = memorySettings.CreateArea(
                    /*DataSegmentFlags flags*/ DataSegmentFlags.Initialized | DataSegmentFlags.ReadWrite,
                    /*KindOfArea kind*/ KindOfArea.VarDefault,
                    /*uint uiAlign*/ 4096,
                    /*uint uiAreaNumber*/ 0,
                    /*uint uiMemoryNumber*/ 10);
            }


            // The area is added in both cases.
            memorySettings.AddArea(area);
        }

        bool ISymbolConfigObject2.AddAlternateXMLDirectory(String stPath)
        {
            // Null is refused with false.
            if (null == stPath)
                return false;

            // No duplicate check is done here.
            _alternateXMLPaths.Add(stPath);
            return true;
        }

        bool ISymbolConfigObject2.RemoveAlternateXMLDirectory(String stPath) {
            if (null == stPath)
                return false;

            // Returns true whether or not the path was in the list.
            _alternateXMLPaths.Remove(stPath);
            return true;
        }

        bool ISymbolConfigObject2.GetAlternateXMLDirectories(out String[] stPaths)
        {
            // Returns a copy, so callers cannot change the list through it.
            stPaths = _alternateXMLPaths.ToArray();
            return true;
        }

        /// <summary>
        /// bNeedsCompile ends up true only when the stored file can be reused: the model is up to
        /// date, the modification counter is unchanged and the XML file exists. Otherwise code is
        /// generated and the file is written again.
        /// </summary>
        public void GenerateXML(string stPath)
        {
            try
            {
                bool bNeedsCompile = true;
                // For a separate application an outdated parent is compiled first, and that path
                // always leads to a new export below.
                if (GenerateAsSeparateApplication)
                {
                    bNeedsCompile = APEnvironment.LanguageModelMgr.IsUpToDate(_metaObject.ParentObjectGuid);
                    if (!bNeedsCompile && !APEnvironment.LanguageModelMgr.Compile(_metaObject.ParentObjectGuid))
                    {
                        throw new Exception("Compile error occurred");
                    }
                }

                // Puts this object's language model before any check that depends on it.
                APEnvironment.LanguageModelMgr.PutLanguageModel(this, true);

                IMetaObjectStub referencedObj = APEnvironment.ObjectMgr.GetMetaObjectStub(_metaObject.ProjectHandle, _metaObject.ParentObjectGuid);
                Guid lastTopLevelGuid = Guid.Empty;
                // lastTopLevelGuid stays empty when the parent is not an application.
                if (typeof(IApplicationObject).IsAssignableFrom(referencedObj.ObjectType))
                {
                    lastTopLevelGuid = referencedObj.ObjectGuid;
                }

                // if we are not below an application or we already are regenerating, let it be
                var metaObject = MetaObject as IMetaObject4; // we make the rest implementation agnostic about whether the property is available for now, hence no APEnvironment support yet
                // The file is reused only if the object has not been modified since the last
                // export.
                if (bNeedsCompile && null != metaObject)
                {
                    // The counter is set only after a successful export, so any edit since then
                    // forces a new export.
                    bNeedsCompile = metaObject.ModificationCounter == _iMetaObjectModificationCounter;
                }

                if (bNeedsCompile)
                {
                    // The application must also be up to date.
                    bNeedsCompile = APEnvironment.LanguageModelMgr.IsUpToDate(lastTopLevelGuid);
                }

                if (bNeedsCompile)
                {
                    IPlcLogicObject plc = GetPlcLogicObject();
                    if (null != plc)
                    {
                        string appName = GetAppName();
                        String stDevice = plc.DeviceName;
                        String stFilepath = APEnvironment.Engine.Projects.PrimaryProject.Path;

                        string stProjectDir = System.IO.Path.GetDirectoryName(stFilepath);
                        String filename = System.IO.Path.GetFileNameWithoutExtension(stFilepath);
                        // Looks for the file under the name GetXMLFilename builds, joined with a
                        // backslash. Without a PLC logic object the previous result stands.
                        bNeedsCompile = AuthFile.Exists(stProjectDir + "\\" + filename + "." + stDevice + "." + appName + ".xml");
                    }
                }

                if (!bNeedsCompile)
                {
                    var mob = MetaObject;

                    // Generates code for the application before exporting.
                    if (!APEnvironment.LanguageModelMgr.GenerateCode(lastTopLevelGuid))
                    {
                        throw new Exception("Compile error occurred");
                    }

                    // Exports through a freshly read instance, so state stored in the object store
                    // is used rather than this instance's own fields.
                    var symbolconfigObject = (SymbolConfigObject) APEnvironment.ObjectMgr.GetObjectToRead(mob.ProjectHandle, mob.ObjectGuid).Object;
                    // The freshly read instance writes the file and records its own modification
                    // counter.
                    symbolconfigObject.GenerateAndExportXmlWithGeneratedCode(stPath, mob);
                }
                else
                {
                    // Reuses the existing file and only copies it.
                    MaybeCopyXmlSymbolFile(stPath);
                }
            }
            catch (Exception ex)
            {
                // Every failure, including compile errors, is wrapped in one exception with the
                // cause inside.
                throw new Exception("Exception occured during export", ex);   
            }
        }

        private void GenerateAndExportXmlWithGeneratedCode(string stPath, IMetaObject mos)
        {
            bool bObjMod;
            SymbolConfigSignatureTable signs, types;
            // The modified flag and the tables are not used here.
            GenerateXmlExportfile(out bObjMod, out signs, out types);

            var metaObject = mos as IMetaObject4; // we make the rest implementation agnostic about whether the property is available for now, hence no APEnvironment support yet
            // Recording the counter lets the next GenerateXML reuse the file as long as nothing
            // changes.
            if (null != metaObject)
                _iMetaObjectModificationCounter = metaObject.ModificationCounter;

            MaybeCopyXmlSymbolFile(stPath);
        }

        private void MaybeCopyXmlSymbolFile(string stPath)
        {
            // A null path means no copy; a failed copy throws.
            if (null != stPath && !CopyXMLExport(stPath))
                throw new Exception("Error during copying xml file");
        }

        private IOnlineApplicationObject ParentOnlineApplicationObject
        {
            get {
                // Without a parent there is nothing to read.
                if (ParentApplicationGuid != Guid.Empty) {
                    IMetaObject par = APEnvironment.ObjectMgr.GetObjectToRead(_metaObject.ProjectHandle, _metaObject.ParentObjectGuid);
                    if (null == par)
                        return null;

                    return par.Object as IOnlineApplicationObject;
                }
                return null;
            }
        }

        private IBootApplicationSettings ParentBootApplicationSettings
        {
            get {
                var onlineApplicationObject = ParentOnlineApplicationObject as IOnlineApplicationObject5;
                return onlineApplicationObject == null ? null : onlineApplicationObject.BootApplicationSettings;
            }
        }

        public IBootApplicationSettings BootApplicationSettings
        {
            get
            {
                // Inside the application all boot settings are off.
                if (!GenerateAsSeparateApplication)
                    return new SymbolConfigBootApplicationSettings(false, false, false);

                var settings = new SymbolConfigBootApplicationSettings(false, false, false);
                var setToCopy = ParentBootApplicationSettings;

                // Only CreateBootApplicationOnDownload can be set, and only when the parent has
                // boot settings and its boot application is current on the device, which may
                // require a login.
                if (ParentBootAppUpToDate && null != setToCopy)
                {
                    settings.CreateBootApplicationOnDownload = true;
                }

                return settings;
            }
        }

        public bool TargetSupportsBootApplicationOnDownload
        {
            get
            {
                var onlineApplicationObject = ParentOnlineApplicationObject as IOnlineApplicationObject5;
                // Without IOnlineApplicationObject5, boot on download counts as unsupported.
                return null == onlineApplicationObject ? false : onlineApplicationObject.TargetSupportsBootApplicationOnDownload;
            }
        }

        /// <summary>
        /// Logs in only when needed and always logs out again, also after an exception. Any failure
        /// reports the boot application as not up to date.
        /// </summary>
        private bool ParentBootAppUpToDate
        {
            get
            {
                var app = APEnvironment.OnlineMgr.GetApplication(ParentApplicationGuid) as IOnlineApplication8;
                bool bBootAppUptodate = false;
                if (null != app)
                {
                    bool loginNecessary = false;
                    try
                    {
                        // Remembers whether this getter logged in, so it logs out only in that
                        // case.
                        if (!app.IsLoggedIn)
                        {
                            loginNecessary = true;
                            app.Login(false);
                        }

                        bool bMultiple;
                        // The multiple flag is not used.
                        app.CheckFileConsistency(out bBootAppUptodate, out bMultiple);

                        if (loginNecessary && app.IsLoggedIn)
                        {
                            app.Logout();
                        }
                    }
                    catch
                    {
                        // On failure the result stays false.
                        if (loginNecessary && app.IsLoggedIn)
                        {
                            app.Logout();
                        }
                    }
                }
                return bBootAppUptodate;
            }
        }

        public bool SymbolConfigWithinApplication
        {
            get {
                // Unattached objects throw rather than answer.
                if (null == _metaObject)
                    throw new InvalidOperationException("This object does not belong to a metaobject");
    
                return !GenerateAsSeparateApplication;
            }
        }

        INamespaceDerivation ISymbolConfigObject4.CreateNamespaceDerivation()
        {
            return CreateNamespaceDerivation();
        }

        /// <summary>
        /// Virtual, so a derived type can supply its own derivation.
        /// </summary>
        internal virtual INamespaceDerivation3 CreateNamespaceDerivation() { return new NamespaceDerivation(_metaObject); }

        internal static bool HasInvalidMonitoringProperty(IVariable variable)
        {
            return PropertyMonitoringKind.Invalid == CheckPropertyMonitoringType(variable);
        }

        internal static bool IsValidCallProperty(IVariable variable)
        {
            return PropertyMonitoringKind.CallMonitored == CheckPropertyMonitoringType(variable);
        }

        internal static bool CheckForValidCallProperty(IVariable variable)
        {
            var monitoring = CheckPropertyMonitoringType(variable);
            // Invalid properties throw a warning-level exception that names the variable.
            if (PropertyMonitoringKind.Invalid == monitoring)
                throw new SymbolConfigNoPropertyAttributesException(variable);

            return PropertyMonitoringKind.CallMonitored == monitoring;
        }

        internal static PropertyMonitoringKind CheckPropertyMonitoringType(IVariable variable)
        {
            if (variable.HasAttribute(CompileAttributes.ATTRIBUTE_PROPERTY))
            {
                // A missing attribute gives null, which matches neither value, so the result is
                // Invalid.
                var value = variable.GetAttributeValue(Attributes.ATTRIBUTE_MONITORING);
                // The comparison is exact and case-sensitive.
                if (value == Attributes.ATTRIBUTEVALUE_CALL)
                {
                    return PropertyMonitoringKind.CallMonitored;
                }
                if (value == Attributes.ATTRIBUTEVALUE_VARIABLE)
                {
                    return PropertyMonitoringKind.VariableMonitored;
                }
                return PropertyMonitoringKind.Invalid;
            }
            return PropertyMonitoringKind.NoProperty;
        }

        public bool ExportCommentsInXML
        {
            get
            {
                return _bExportSymbolComments;
            }
            set
            {
                _bExportSymbolComments = value;
            }
        }

        public bool UseEmptyNamespaceByDefault
        {
            get { return _bUseEmptyNamespaceByDefault; }
            set { _bUseEmptyNamespaceByDefault = value; }
        }

        public bool SupportOPCUA
        {
            get
            {
                return _bSupportOPCUA;
            }
            set
            {
                _bSupportOPCUA = value;
            }
        }

        /// <summary>
        /// Turning calls on or off switches the simulation output flag with it.
        /// </summary>
        bool ISymbolConfigWizardProperties.SupportOPCUACalls
        {
            get
            {
                // Reads the configured flags, not the effective ones.
                return ContentFeatureFlags.HasFlag(SymbolConfigContentFeatureFlags.OPCUACallExecGlobalVariables);
            }

            set
            {
                // Turning calls on also turns on simulation output writes; turning them off clears
                // both flags.
                if (value)
                    ContentFeatureFlags |= SymbolConfigContentFeatureFlags.OPCUACallExecGlobalVariables | SymbolConfigContentFeatureFlags.SimulationModeWritesOutputs;
                else
                    ContentFeatureFlags &= ~(SymbolConfigContentFeatureFlags.OPCUACallExecGlobalVariables | SymbolConfigContentFeatureFlags.SimulationModeWritesOutputs);
            }
        }

        internal void GenerateXmlExportfile(out bool bObjectModified, out SymbolConfigSignatureTable signatures, out SymbolConfigSignatureTable types)
        {
            // Writes the XML only, without a language model, and updates statistics.
            GenerateDataModel(false, out bObjectModified, out signatures, out types, false);
        }

        internal void GenerateXmlExportfileWithoutStatistics(out bool bObjectModified, out SymbolConfigSignatureTable signatures, out SymbolConfigSignatureTable types)
        {
            // Same as above, but without updating statistics.
            GenerateDataModel(false, out bObjectModified, out signatures, out types, true);
        }

        public String GenerateLanguageModelAndXmlExportFile(out bool bObjectModified, out SymbolConfigSignatureTable signatures, out SymbolConfigSignatureTable types)
        {
            // A language model is produced only when code transfer is on.
            return GenerateDataModel(this.TransferIecVarAccessCode, out bObjectModified, out signatures, out types, false);
        }

        private String GenerateDataModel(bool bGenerateLanguageModel, out bool bObjectModified, out SymbolConfigSignatureTable signatures, out SymbolConfigSignatureTable types, bool bSupressStatistics)
        {
            try
            {
                Stopwatch watch = null;

                SymbolConfigCompiledDataModel usedModel = null;
                // The parent must have a compile context of this kind; the cast and later calls
                // rely on it.
                var context = (ICompileContext18)APEnvironment.LanguageModelMgr.GetCompileContext(MetaObject.ParentObjectGuid);
                // Timings are measured only with the define or in debug mode, and each step is
                // reported as a text message.
                if (context.IsDefined("debug_dump_times") || Common.DebugActive)
                {
                    watch = Stopwatch.StartNew();
                }

                string lmm;
                if (CompilerVersions.GE_V35_6_0 && LibVersion >= Constants.s_version3560)
                {
                    // create data model
                    var dataModel = new SymbolConfigCompiledDataModel(this, context, null, false);

                    // Taken from the data model before the optional language model is written.
                    bObjectModified = dataModel.TypesWereModified;
                    signatures = dataModel.ConfiguredSignatures;
                    types = dataModel.ConfiguredTypes;

                    if (watch != null)
                    {
                        Common.AddSymbolConfigurationMessage(string.Format("SymbolConfig: Time for data model creation: {0} ms",
                            watch.ElapsedMilliseconds)
                            , this.MetaObject.ObjectGuid, Severity.Text);
                        watch.Restart();
                    }

                    // create language model
                    if (bGenerateLanguageModel)
                    {
                        // The textual language model is built from the same data model as the XML
                        // file.
                        lmm = TextualLanguageModelWriter.GetLanguageModel(dataModel, this);

                        if (watch != null)
                        {
                            Common.AddSymbolConfigurationMessage(string.Format("SymbolConfig: Time for language model creation: {0} ms",
                                watch.ElapsedMilliseconds)
                                , this.MetaObject.ObjectGuid, Severity.Text);
                            watch.Restart();
                        }

                        // In debug mode the data model is also dumped to a file, if the debug
                        // directory exists.
                        if (Common.DebugActive && System.IO.Directory.Exists(Common.DebugPath))
                        {
                            var xmlDetailPath = System.IO.Path.Combine(Common.DebugPath, "SymbolConfigDataModel.xml");
                            var detailBuilder = new StringBuilder();
                            XmlWriter writer = XmlWriter.Create(detailBuilder, DebugDataTreeDumper.DefaultWriterSettings);
                            var dumper = new DebugDataTreeDumper(writer, null, dataModel);

                            dumper.Dump();
                            writer.Flush();
                            AuthFile.WriteAllText(xmlDetailPath, detailBuilder.ToString(), Encoding.UTF8);

                            if (watch != null)
                            {
                                Common.AddSymbolConfigurationMessage(string.Format("SymbolConfig: Time for data model dump: {0} ms",
                                    watch.ElapsedMilliseconds)
                                    , this.MetaObject.ObjectGuid, Severity.Text);
                                watch.Restart();
                            }
                        }
                    }
                    else
                    {
                        lmm = null;
                    }

                    // Null when no PLC logic object is found.
                    string filename = GetXMLFilename();

                    // write xml file
                    if (dataModel.AnyErrors)
                    {
                        // With errors, the main file and the per-set files are deleted, so no
                        // stale export remains.
                        LongPathFile.SafeDeleteFile(filename);
                        XmlExportWriter.SafeDeleteSymbolSetFiles(filename, dataModel);
                        return null; // messages have already been reported
                    }
                    // Written only when there are no errors.
                    XmlExportWriter.WriteXmlFile(filename, dataModel);
                    
                    if (Common.DebugActive)
                    {
                        // Kept only for the debug validation of the per-set files.
                        usedModel = dataModel;
                    }

                    // update statistics data
                    if (!bSupressStatistics)
                    {
                        // Statistics are updated from the written file and the model unless
                        // suppressed.
                        var dataCollector = new SymbolConfigStatisticsCollector(this, filename, dataModel);
                        dataCollector.CollectStatistics();
                    }

                    if (watch != null)
                    {
                        Common.AddSymbolConfigurationMessage(string.Format("SymbolConfig: Time for xml file creation: {0} ms",
                            watch.ElapsedMilliseconds)
                            , this.MetaObject.ObjectGuid, Severity.Text);
                        watch.Stop();
                    }
                }
                else
                {
                    var generator = new LegacyLanguageModelGenerator(this, context);
                    lmm = generator.GetTextualLanguageModel();

                    bObjectModified = generator.TypesWereModified;
                    signatures = generator.toplevelSignsTable;
                    types = generator.datatypesSignsTable;

                    if (watch != null)
                    {
                        Common.AddSymbolConfigurationMessage(string.Format("SymbolConfig: Time for legacy lmm and xml creation: {0} ms",
                            watch.ElapsedMilliseconds)
                            , this.MetaObject.ObjectGuid, Severity.Text);
                        watch.Stop();
                    }

                    // A data model is built here only to feed the statistics.
                    var modelAgain = new SymbolConfigCompiledDataModel(this, context, null, false);
                    // requirement:
                    // the xml file has been rewritten in the 1st run of LoamPreparationProcessor by using XmlExportWriter
                    // this is needed for the location attributes and other details now...
                    // => calling XmlExportWriter not needed here
                    string filename = GetXMLFilename();
                    if (!bSupressStatistics)
                    {
                        var dataCollector = new SymbolConfigStatisticsCollector(this, filename, modelAgain);
                        dataCollector.CollectStatistics();
                    }
                }

                if (Common.DebugActive)
                {
                    ValidateXmlFile();

                    if (CompilerVersions.GE_V35_13_0 && usedModel != null && usedModel.SymbolSetHelper.SymbolSetsConfigured)
                    {
                        var filename = string.Empty;

                        foreach (var symbolSetName in usedModel.Instance.SymbolSetNames)
                        {
                            filename = usedModel.Instance.GetXMLFilenameWithSymbolSet(symbolSetName);
                            ValidateXmlFile(filename);
                        }
                    }
                }

                return lmm;
            }
            catch (SymbolConfigException ex)
            {
                // The message is reported before the exception goes on, so callers still see the
                // failure.
                ex.DumpToMessageStore();
                throw;
            }
        }

        private void ValidateXmlFile()
        {
            try
            {
                string filename = GetXMLFilename();
                ValidateXmlFile(filename);
            }
            catch (Exception ex)
            {
                // Validation problems are reported as messages, never thrown.
                Common.AddSymbolConfigurationMessage("DEBUG XML Validation: " + ex.Message,
                    this.MetaObject.ObjectGuid, Severity.Error);
            }
        }

        private void ValidateXmlFile(string filepath)
        {
            try
            {
                String filename = filepath;
                // A missing file is reported as a warning, not an error.
                if (!AuthFile.Exists(filename))
                {
                    Common.AddSymbolConfigurationMessage(string.Format("DEBUG XML Validation: File '{0}' does not exist!", filename),
                        this.MetaObject.ObjectGuid, Severity.Warning);
                    return;
                }

                // The schema comes from the embedded resources; problems in it go to the same
                // handler.
                XmlSchema schema = XmlSchema.Read(new System.IO.MemoryStream(GetSymbolconfigurationXsd()),
                    HandleXmlSchemaValidationEvent);
                XmlDocument doc = new XmlDocument();
                doc.Schemas.Add(schema);
                using (var stream = AuthFile.OpenRead(filename))
                {
                    doc.Load(stream);
                }
                // Each validation issue is reported through the handler; the success message
                // follows regardless.
                doc.Validate(HandleXmlSchemaValidationEvent);

                Common.AddSymbolConfigurationMessage(string.Format("DEBUG XML Validation: File '{0}' validated.", filename),
                    this.MetaObject.ObjectGuid, Severity.Information);
            }
            catch (Exception ex)
            {
                Common.AddSymbolConfigurationMessage("DEBUG XML Validation: " + ex.Message,
                    this.MetaObject.ObjectGuid, Severity.Error);
            }
        }

        private void HandleXmlSchemaValidationEvent(object o, ValidationEventArgs e)
        {
            // Errors keep their severity; everything else becomes a warning.
            Common.AddSymbolConfigurationMessage("DEBUG XML Validation: " + e.Message,
                this.MetaObject.ObjectGuid, (e.Severity == XmlSeverityType.Error) ? Severity.Error : Severity.Warning);
        }

        /// <summary>
        /// Combines the attribute-based access with what is configured for the type in
        /// allTypeSigns. The result can only be narrowed here, never widened.
        /// </summary>
        internal static bool IsDataTypeVariableWithSymbolicAccess(Func<IVariable, ISignature> getSignatureForVariable, Func<ISignature, ISignature6> getParentSignature,
            ISignature signature, IVariable variable, SymbolConfigSignatureTable allTypeSigns, SymbolConfigMessageHandler messages, out SymbolAccess effectiveAccess, 
            bool bSimulationModeInputsAreWriteable, bool allowExecutables)
        {
            if (signature == null)
                throw new ArgumentNullException("signature");
            if (variable == null)
                throw new ArgumentNullException("variable");
            if (allTypeSigns == null)
                throw new ArgumentNullException("allTypeSigns");

            SymbolAccess attributeSa;
            // The same signature serves as current and originating, since data-type members are
            // checked inside their own type.
            var potentialAccess = CheckVariableWithSymbolicAccessByAttributes(getSignatureForVariable, getParentSignature, signature, signature, variable, allTypeSigns,
                out attributeSa, messages, bSimulationModeInputsAreWriteable, allowExecutables);
            if (potentialAccess == SymbolAccess.None)
            {
                effectiveAccess = SymbolAccess.None;
                return false;
            }

            Debug.Assert(potentialAccess != SymbolAccess.Undefined);
            effectiveAccess = potentialAccess;

            // A configured entry for the type can only narrow the access further.
            var sign = allTypeSigns.FindSymbolSignature(signature);
            if (null != sign)
            {
                bool allBareNames = false;
                // In the listed compiler ranges, if every configured member name ends in "()", the
                // member lookup is skipped and the attribute result stands.
                if (CompilerVersions.GE_V35_15_0 || (CompilerVersions.GE_V35_14_20 && !CompilerVersions.GE_V35_15_0))
                {
                    // workaround for wish list arrays with stripped off exec suffix
                    allBareNames = sign.Variables.All(v => v.Name.EndsWith("()"));
                }
                if (!allBareNames)
                {
                    var var = allTypeSigns.FindSymbolVariable(sign, variable);
                    // Example: the attribute gives Read|Write and the configured member says Read,
                    // so the result is Read.
                    if (null == var)
                    {
                        if (CompilerVersions.GE_V35_10_0 && attributeSa != SymbolAccess.Undefined)
                            effectiveAccess &= attributeSa; // aliases don't know all inherited members. this could be a flaw, but the attribute won't work at least!
                        else
                            effectiveAccess = SymbolAccess.None; // 2921: can not find subelement in location of parent interface type. should be type error...
                    }
                    else if (var.Access != SymbolAccess.Undefined && attributeSa != SymbolAccess.Undefined)
                        effectiveAccess &= (var.Access & attributeSa);
                    else if (var.Access != SymbolAccess.Undefined)
                        effectiveAccess &= var.Access;
                }
            }
            else if (CompilerVersions.GE_V35_12_10 || CompilerVersions.GE_V35_11_50 && !CompilerVersions.GE_V35_12_0)// must be a generic type alias or generic function call (V3.5.10.0 from 3.5.11.50 to 3.5.12.0: generic functions errouneously don't have call  trial (shall be trigger!)
                effectiveAccess &= ~SymbolAccess.Trigger; // @1449 / 1348: it cant't be a trigger, because all variables can be instanciated, therefore it is setable
            

            // True for any access other than None.
            return effectiveAccess != SymbolAccess.None;
        }

        /// <summary>
        /// Both borders must be constant. The Trace asserts flag a border that is not.
        /// </summary>
        internal static void GetArrayBorders(IArrayDimension dimension, IScope scope, out int lowerBorder, out int upperBorder)
        {
            bool bConstant;
            // bConstant is checked by the Trace asserts below.
            lowerBorder = dimension.LowerBorderInt(out bConstant, scope);
            Trace.Assert(bConstant, "lower border int");
            upperBorder = dimension.UpperBorderInt(out bConstant, scope);
            Trace.Assert(bConstant, "upper border int");
        }

        internal static void GetArrayBorders(IArrayDimension2 dimension, IPrecompileScope scope, out int lowerBorder, out int upperBorder)
        {
            bool bConstant;
            lowerBorder = dimension.LowerBorderInt(out bConstant, scope);
            Trace.Assert(bConstant, "lower border int");
            upperBorder = dimension.UpperBorderInt(out bConstant, scope);
            Trace.Assert(bConstant, "upper border int");
        }

        /// <summary>
        /// Missing borders are written as "null". Example: "ARRAY [0..9, 1..3] OF INT".
        /// </summary>
        internal static string GetArrayType(ICompiledType type, IScope scope, string stBaseType)
        {
            // The cast requires an array type; the constant flag is not checked here.
            var array = (IArrayType)type;

            var sb = new StringBuilder();
            sb.Append("ARRAY [");
            bool bFirst = true;
            foreach (IArrayDimension dim in array.Dimensions)
            {
                if (!bFirst)
                    sb.Append(", ");
                bool bConstant;
                if (null == dim.LowerBorder)
                    sb.Append("null");
                else
                    sb.Append(dim.LowerBorderInt(out bConstant, scope));
                sb.Append("..");
                if (null == dim.UpperBorder)
                    sb.Append("null");
                else
                    sb.Append(dim.UpperBorderInt(out bConstant, scope));
                bFirst = false;
            }
            sb.Append("] OF ");
            sb.Append(stBaseType);
            return sb.ToString();
        }

        internal static String GetArrayType(ICompiledType type, IScope scope)
        {
            // Uses the base type's text as the element type.
            return GetArrayType(type, scope, type.BaseType.ToString());
        }

        internal static String GetArrayTypePrecompile(IArrayType array, IPrecompileScope contextScope)
        {
            // The element type text comes from the array's base type.
            var stBaseType = array.Base.ToString();

            var sb = new StringBuilder();
            sb.Append("ARRAY [");
            bool bFirst = true;
            foreach (IArrayDimension2 dim in array.Dimensions.Cast<IArrayDimension2>())
            {
                if (!bFirst)
                    sb.Append(", ");
                bool bConstant;
                if (null == dim.LowerBorder)
                    sb.Append("null");
                else
                    sb.Append(dim.LowerBorderInt(out bConstant, contextScope));
                sb.Append("..");
                if (null == dim.UpperBorder)
                    sb.Append("null");
                else
                    sb.Append(dim.UpperBorderInt(out bConstant, contextScope));
                bFirst = false;
            }
            sb.Append("] OF ");
            sb.Append(stBaseType);
            return sb.ToString();
        }

        /// <summary>
        /// Only the compatibility and the optimized calculator are accepted. Any other guid throws.
        /// </summary>
        public Guid ClientSideLayoutCalculator
        {
            get { return _clientSideLayoutCalculator; }
            set
            {
                // Setting the current value again returns early, so even a value outside the two
                // known guids can be set again without throwing.
                if (value == _clientSideLayoutCalculator)
                    return;

                // Only the compatibility and the optimized guids pass; Guid.Empty is rejected
                // here.
                if (value != CompatibilityClientSideLayoutCalculator.Typeguid && value != OptimizedClientSideLayoutCalculator.TYPEGUID)
                    throw new ArgumentException(string.Format(Strings.UnknownOutputLayoutCalculatorX0, value), @"value");

                _clientSideLayoutCalculator = value;
            }
        }

        [DefaultDuplication(DuplicationMethod.CopyReference)]
        public bool AddLibrariesToDeviceApplication { get; set; }

        public IEnumerable<IClientSideLayoutCalculatorDescription> KnownClientSideLayoutCalculators
        {
            get {
                // A new array on each read, compatibility first.
                return new IClientSideLayoutCalculatorDescription[]
                    {
                        CompatibilityClientSideLayoutCalculatorDescription.Instance,
                        OptimizedClientSideLayoutCalculatorDescription.Instance
                    }; 
            }
        }

        /// <summary>
        /// The empty guid also selects the compatibility calculator, so archives that never stored
        /// a calculator keep working.
        /// </summary>
        internal AbstractClientSideLayoutCalculator GetOutputLayoutCalculator(SymbolConfigDataModel dataModel)
        {
            var calculatorGuid = ClientSideLayoutCalculator;
            // Empty, as in archives without the field, selects the compatibility calculator.
            if (calculatorGuid == Guid.Empty)
                return new CompatibilityClientSideLayoutCalculator(dataModel);
            if (calculatorGuid == OptimizedClientSideLayoutCalculator.TYPEGUID)
            {
                // An unavailable optimized calculator throws its availability exception.
                var exception = OptimizedClientSideLayoutCalculatorDescription.Instance.CheckAvailability(this, MetaObject);
                if (exception != null)
                    throw exception;
                return new OptimizedClientSideLayoutCalculator(dataModel);
            }

            // Any other guid is a fatal error that stops generation.
            throw new SymbolConfigFatalCompilationErrorException(string.Format(Strings.UnknownOutputLayoutCalculatorX0, calculatorGuid), Severity.FatalError);
        }

        #region direct io access serialization

        public bool EnableDirectIoAccessSetting
        {
            get { return _bEnableDirectIoAccess; }
            set { _bEnableDirectIoAccess = value; }
        }
        #endregion direct io access serialization

        #region content flags serialization/lowering
        /// <summary>
        /// Three flags are stored in their own older boolean fields and the rest in the partial
        /// field, so archives from before the flags existed still load. The getter merges them; the
        /// setter splits them again.
        /// </summary>
        public SymbolConfigContentFeatureFlags ContentFeatureFlags
        {
            get
            {
                // Starts from the partial field and adds the three stored switches.
                var result = _contentFeatureFlagsPartial;

                // Example: partial EnableDirectIO with _bSupportOPCUA true gives
                // EnableDirectIO|OPCUA.
                if (_bSupportOPCUA)
                    result |= SymbolConfigContentFeatureFlags.OPCUA;
                if (_bExportSymbolComments)
                    result |= SymbolConfigContentFeatureFlags.SymbolComments;
                if (_bUseEmptyNamespaceByDefault)
                    result |= SymbolConfigContentFeatureFlags.NamespaceDefaultEmpty;

                return result;
            }

            // The setter also clears the effective-flags cache, because the effective value is
            // derived from these flags.
            set
            {
                _bSupportOPCUA = value.HasFlag(SymbolConfigContentFeatureFlags.OPCUA);
                _bExportSymbolComments = value.HasFlag(SymbolConfigContentFeatureFlags.SymbolComments);
                _bUseEmptyNamespaceByDefault = value.HasFlag(SymbolConfigContentFeatureFlags.NamespaceDefaultEmpty);
                // The three common flags are removed so that they live only in their boolean
                // fields.
                var withoutCommonFlags = value & ~(SymbolConfigContentFeatureFlags.NamespaceDefaultEmpty | SymbolConfigContentFeatureFlags.SymbolComments |
                    SymbolConfigContentFeatureFlags.OPCUA);
                _contentFeatureFlagsPartial = withoutCommonFlags;

                // The effective flags are derived from these, so the cache must go.
                _cachedEffectiveContentFeatureFlags = null;
            }
        }

        internal void ClearCachedValues()
        {
            // Lets callers drop the cache after changes it does not notice on its own.
            _cachedEffectiveContentFeatureFlags = null;
        }

        /// <summary>
        /// Cached until MetaObject or ContentFeatureFlags is set, or ClearCachedValues is called.
        /// Changes to target settings, the compiler version or defines are not noticed until then.
        /// </summary>
        public SymbolConfigContentFeatureFlags EffectiveContentFeatureFlags
        {
            get
            {
                if (null == _cachedEffectiveContentFeatureFlags)
                {
                    // Computed from the configured flags on the first read and then kept.
                    var configured = ContentFeatureFlags;
                    _cachedEffectiveContentFeatureFlags = CalculateEffectiveContentFeatureFlags(configured);
                }

                return _cachedEffectiveContentFeatureFlags.Value;
            }
        }

        /// <summary>
        /// Reads the override defines from the compiled context only when it is up to date and no
        /// delayed loading is running. Otherwise the precompile context is used. The exec define
        /// implies plain OPC UA access as well.
        /// </summary>
        private void GetOpcUaDefines(out bool allowOPCUA, out bool allowCalls)
        {
            var gdApp = ParentApplicationGuid;
            ICompileContext20 realContext;
            // The compiled context is used only when it is up to date and no delayed loading is
            // running.
            if (!APEnvironment.LMServiceProvider.LanguageModelProviderService.DelayedLoaderWorking && APEnvironment.LMServiceProvider.CompileService.IsUpToDate(gdApp))
            {
                realContext = APEnvironment.LanguageModelMgr.GetCompileContext(gdApp) as ICompileContext20;
                // The exec define is checked first because it implies plain OPC UA access.
                allowCalls = ((ICompileContext18)realContext).IsDefined("symbolconfiguration_override_allow_opcua_exec");
                allowOPCUA = allowCalls || ((ICompileContext18)realContext).IsDefined("symbolconfiguration_override_allow_opcua");
                return;
            }

            // Otherwise the precompile context is asked, with the same precedence.
            var context = APEnvironment.LanguageModelMgr.GetPrecompileContext(gdApp) as IPreCompileContext14;
            if (null != context)
            {
                var value = context.IsDefined("symbolconfiguration_override_allow_opcua_exec");
                if (value)
                {
                    allowCalls = true;
                    allowOPCUA = true;
                    return;
                }
                value = context.IsDefined("symbolconfiguration_override_allow_opcua");
                if (value)
                {
                    allowCalls = false;
                    allowOPCUA = true;
                    return;
                }
            }
            // No context or no define: both stay off.
            allowCalls = false;
            allowOPCUA = false;
            return;
        }

        public void GetOpcUaTargetSettings(out SymbolConfigOpcUaTargetSetting opcUa, out SymbolConfigOpcUaTargetSetting allowCalls, Action<string> warningAction = null)
        {
            // Uses the device identification without simulation.
            var targetSettings = FindTargetSettings(true);

            var invalidTargetOpcOrHigher = SymbolConfigOpcUaTargetSetting.Supported;
            var str = LocalTargetSettings.IncludeOpcUaInformation.GetStringValue(targetSettings);
            if (null == str ||
                !Enum.TryParse(str, true, out opcUa) ||
                opcUa != SymbolConfigOpcUaTargetSetting.Supported && !CompilerVersions.GE_V35_11_0)
            {
                if (warningAction != null)
                {
                    warningAction(string.Format(Strings.SymbolConfig_Warning_InvalidTargetSetting,
                        str, LocalTargetSettings.IncludeOpcUaInformation.Path, CompilerVersions.ActiveCompilerVersionForDiagnosticsOnly, invalidTargetOpcOrHigher));
                }
                opcUa = invalidTargetOpcOrHigher;
            }

            var invalidTargetCallOrHigher = SymbolConfigOpcUaTargetSetting.Unsupported;
            str = LocalTargetSettings.AllowCallsThroughOpcUa.GetStringValue(targetSettings);
            if (null == str ||
                !Enum.TryParse(str, true, out allowCalls) ||
                allowCalls != SymbolConfigOpcUaTargetSetting.Unsupported &&
                (!CompilerVersions.GE_V35_11_0 || LibVersion < new Version(3, 5, 11, 0) || RuntimeVersion < new Version(3, 5, 11, 0) ||
                 GenerateAsSeparateApplication || opcUa == SymbolConfigOpcUaTargetSetting.Unsupported)) // if the program is not attached below the device
                                                                                                        // we also can rely on generateAsSeparateApplication being false.
            {
                if (warningAction != null)
                {
                    warningAction(string.Format(Strings.SymbolConfig_Warning_InvalidTargetSetting,
                        str, LocalTargetSettings.AllowCallsThroughOpcUa.Path, CompilerVersions.ActiveCompilerVersionForDiagnosticsOnly, invalidTargetCallOrHigher));
                }
                allowCalls = invalidTargetCallOrHigher;
            }

            bool allowOPCUA, allowExecutables;
            // Defines can lift an Unsupported setting to Supported.
            GetOpcUaDefines(out allowOPCUA, out allowExecutables);
            // A define can lift only one setting per call. When OPC UA is lifted here, calls are
            // not lifted in the same pass.
            if (allowOPCUA && opcUa == SymbolConfigOpcUaTargetSetting.Unsupported)
                opcUa = SymbolConfigOpcUaTargetSetting.Supported;
            else if (allowExecutables && allowCalls == SymbolConfigOpcUaTargetSetting.Unsupported)
                allowCalls = SymbolConfigOpcUaTargetSetting.Supported;
        }

        /// <summary>
        /// Reduces the configured flags to what the compiler, library, target and defines allow.
        /// The order matters: target settings can force OPCUA on or off before the dependent flags
        /// are checked against it.
        /// </summary>
        public SymbolConfigContentFeatureFlags CalculateEffectiveContentFeatureFlags(SymbolConfigContentFeatureFlags configuredFlags)
        {
            // I. compiler and application requirements
            if (GenerateAsSeparateApplication || LibVersion < new Version(3, 5, 11, 0))
                configuredFlags &= ~SymbolConfigContentFeatureFlags.TargetDecidesOpcUaCallExec;

            // II. target settings
            if (configuredFlags.HasFlag(SymbolConfigContentFeatureFlags.OPCUA))
            {
                // a. read everything
                SymbolConfigOpcUaTargetSetting opcUa, allowCalls;
                // Called only when OPCUA is configured, so a configuration without OPC UA never
                // reads the target.
                GetOpcUaTargetSettings(out opcUa, out allowCalls);

                // b. patch OPCUA flag itself
                if (opcUa == SymbolConfigOpcUaTargetSetting.Unsupported)
                    configuredFlags &= ~SymbolConfigContentFeatureFlags.OPCUA;
                else if (opcUa == SymbolConfigOpcUaTargetSetting.Forced)
                    configuredFlags |= SymbolConfigContentFeatureFlags.OPCUA;

                // c. patch calls flags
                if (allowCalls == SymbolConfigOpcUaTargetSetting.Unsupported)
                    configuredFlags &= ~SymbolConfigContentFeatureFlags.TargetDecidesOpcUaCallExec;
                else if (allowCalls == SymbolConfigOpcUaTargetSetting.Forced)
                    configuredFlags |= SymbolConfigContentFeatureFlags.TargetDecidesOpcUaCallExec;
            }

            // III. calculate end-user effective flags
            if (configuredFlags.HasFlag(SymbolConfigContentFeatureFlags.TargetDecidesOpcUaCallExec) && !configuredFlags.HasFlag(SymbolConfigContentFeatureFlags.OPCUA))
                configuredFlags &= ~SymbolConfigContentFeatureFlags.TargetDecidesOpcUaCallExec;
            if (configuredFlags.HasFlag(SymbolConfigContentFeatureFlags.SimulationModeWritesOutputs) &&
                    !configuredFlags.HasFlag(SymbolConfigContentFeatureFlags.TargetDecidesOpcUaCallExec))
                configuredFlags &= ~SymbolConfigContentFeatureFlags.SimulationModeWritesOutputs;

            if (CompilerVersions.GE_V35_11_0)
                return configuredFlags;

            configuredFlags &= ~SymbolConfigContentFeatureFlags.TargetDecidesOpcUaCallExec; // must not be used
            configuredFlags &= ~SymbolConfigContentFeatureFlags.SimulationModeWritesOutputs; // must not be used

            if (CompilerVersions.GE_V35_9_0)
                return configuredFlags;

            // translation of m++ flags to m+ flags
            var mMinusFlags = SymbolConfigContentFeatureFlags.None;

            // a. general opc ua flag
            if (configuredFlags.HasFlag(SymbolConfigContentFeatureFlags.OPCUA))
                mMinusFlags |= SymbolConfigContentFeatureFlags.OPCUA | SymbolConfigContentFeatureFlags.OPCUAAttributeFlag | SymbolConfigContentFeatureFlags.OPCUAIncreasedSize;

            // b. opc ua attribute comments only g.t. 35.8.0
            if (configuredFlags.HasFlag(SymbolConfigContentFeatureFlags.SymbolComments))
                mMinusFlags |= SymbolConfigContentFeatureFlags.SymbolComments;

            // c. combined
            if (configuredFlags.HasFlag(SymbolConfigContentFeatureFlags.OPCUA) && configuredFlags.HasFlag(SymbolConfigContentFeatureFlags.SymbolComments))
            {
                // The combined flag needs both inputs.
                mMinusFlags |= SymbolConfigContentFeatureFlags.OPCUAAttributeComments;
            }

            // d. direct io only g.t. 35.8.30
            if (CompilerVersions.GE_V35_8_30 && configuredFlags.HasFlag(SymbolConfigContentFeatureFlags.EnableDirectIO))
            {
                mMinusFlags |= SymbolConfigContentFeatureFlags.EnableDirectIO;
            }
            else if (CompilerVersions.GE_V35_8_0 && !CompilerVersions.GE_V35_8_30)
            {
                mMinusFlags |= SymbolConfigContentFeatureFlags.EnableDirectIO; // direct io accidentally switched on in vers. 35.8.00
            }

            // Returns only the flags built up in this block.
            return mMinusFlags;
        }

        /// <summary>
        /// Moves stored settings to the meaning they have under a newer compiler. The object is
        /// written back only when something actually differs. The finally block releases a modify
        /// handle left open by a failure.
        /// </summary>
        internal void RefreshOPCUAContentSettings(Version previousCompilerVersion, Version newCompilerVersion)
        {
            // Non-null only while a modify handle is open, so the finally block knows whether to
            // release it.
            SymbolConfigObject objectToModify = null;
            try
            {
                // Works on copies; the object is changed only at the end.
                var flags = ContentFeatureFlags;
                var types = SymbolAttributeFilterType;
                var commenttypes = SymbolCommentFilterType;
                if (previousCompilerVersion >= new Version(3, 5, 8, 0) && previousCompilerVersion < new Version(3, 5, 8, 30) &&
                    newCompilerVersion >= new Version(3, 5, 8, 30))
                {
                    flags |= SymbolConfigContentFeatureFlags.EnableDirectIO;
                }

                // These two blocks have the same condition. The first sets the flag, and the
                // second chooses the filter type that keeps the 3.5.8 publication behaviour.
                if (previousCompilerVersion < new Version(3, 5, 8, 0) && newCompilerVersion >= new Version(3, 5, 9, 0) && _bSupportOPCUA)
                {
                    // Activates the newer OPC UA attribute semantics for configurations that had
                    // OPC UA on.
                    flags |= SymbolConfigContentFeatureFlags.OPCUAAttributeFlag; // activate new opc ua semantics
                }
                // Same condition as the previous block, which only set the flag; this one chooses
                // the filter type.
                if (previousCompilerVersion < new Version(3, 5, 8, 0) && newCompilerVersion >= new Version(3, 5, 9, 0) && _bSupportOPCUA)
                {
                    // side effect: 35.8 had always OPCUA publication, since 35.9 the configuration is honoured
                    if (SymbolAttributeFilterType == SymbolAttributeFilterTypes.Off)
                        types = SymbolAttributeFilterTypes.Exclusive; // not all symbol-processed stuff
                }
                else if (previousCompilerVersion < new Version(3, 5, 9, 0) && newCompilerVersion >= new Version(3, 5, 9, 0) && _bSupportOPCUA)
                {
                    // no 'symbol'-behaviour compatibility if only attributes or attribute types are defined and OPCUA is active
                    if (SymbolAttributeFilterType == SymbolAttributeFilterTypes.Off)
                        types = SymbolAttributeFilterTypes.Inclusive; // only symbol-processed stuff (distinguish 35.8-semantics between 'not exported / not defined' so nothing can accidentally be exported)
                }


                if (previousCompilerVersion < new Version(3, 5, 9, 0) && newCompilerVersion >= new Version(3, 5, 9, 0) && _bSupportOPCUA && _bExportSymbolComments)
                {
                    flags |= SymbolConfigContentFeatureFlags.OPCUAAttributeComments; // filtering  for opc ua comments
                }

                if (previousCompilerVersion < new Version(3, 5, 9, 0) && newCompilerVersion >= new Version(3, 5, 9, 0) && _bExportSymbolComments && SymbolCommentFilterType == SymbolCommentFilterType.None)
                {
                    // Keeps exporting every comment, as the comments switch did on its own before
                    // the filter type existed.
                    commenttypes = SymbolCommentFilterType.All;  //this is how it was before 3.9.0
                }

                // Nothing is written when all three values are unchanged.
                if (flags != ContentFeatureFlags || types != SymbolAttributeFilterType || commenttypes != SymbolCommentFilterType)
                {
                    // Opens the object for modification; the new values go to that copy, not to
                    // this instance.
                    objectToModify = (SymbolConfigObject) APEnvironment.ObjectMgr.GetObjectToModify(this.MetaObject).Object;
                    objectToModify.ContentFeatureFlags = flags;
                    objectToModify.SymbolAttributeFilterType = types;
                    objectToModify.SymbolCommentFilterType = commenttypes;
                    // Commits the change with this object as the source.
                    APEnvironment.ObjectMgr.SetObject(objectToModify.MetaObject, true, this);
                    // Clearing the reference after a successful SetObject keeps the finally block
                    // from releasing it a second time.
                    objectToModify = null;
                }
            }
            catch (Exception ex)
            {
                // Failures are reported, not thrown.
                APEnvironment.MessageService.Error(ex.Message, "RefreshOPCUAContentSettings", this, objectToModify, previousCompilerVersion, newCompilerVersion, ex);
            }
            finally
            {
                try
                {
                    // Releases a still open modify handle without saving after a failure.
                    if (null != objectToModify && objectToModify.MetaObject.IsToModify)
                    {
                        APEnvironment.ObjectMgr.SetObject(objectToModify.MetaObject, false, this);
                    }
                }
                catch (Exception ex)
                {
                    APEnvironment.MessageService.Error(ex.Message, "RefreshOPCUAContentSettings", this, objectToModify, previousCompilerVersion, newCompilerVersion, ex);
                }
            }
        }
        #endregion content flags serialization/lowering

        #region OPC UA filter serialization, lowering and representation
        public SymbolAttributeFilterTypes SymbolAttributeFilterType
        {
            get { return _symbolAttributeFilterType; }
            set { _symbolAttributeFilterType = value; }
        }

        public SymbolAttributeFilterTypes EffectiveSymbolAttributeFilterType
        {
            get
            {
                if (CompilerVersions.GE_V35_9_0)
                    return SymbolAttributeFilterType;
                if (CompilerVersions.GE_V35_8_0)
                    return _bSupportOPCUA ? SymbolAttributeFilterTypes.Inclusive : SymbolAttributeFilterTypes.Off;
                return _bSupportOPCUA ? SymbolAttributeFilterTypes.Exclusive : SymbolAttributeFilterTypes.Off;
            }
        }

        public String SymbolAttributeFilterData
        {
            get { return _symbolAttributeFilterData; }
            set
            { _symbolAttributeFilterData = value; }
        }

        public SymbolCommentFilterType SymbolCommentFilterType
        {
            get { return _symbolCommentFilterType; }
            set { _symbolCommentFilterType = value; }
        }

        public SymbolCommentFilterType EffectiveSymbolCommentFilterType
        {
            get
            {
                if (CompilerVersions.GE_V35_9_0)
                    return SymbolCommentFilterType;
                return ExportCommentsInXML ? SymbolCommentFilterType.All : SymbolCommentFilterType.None;
            }
        }
        #endregion OPC UA filter serialization, lowering and representation

        #region xml output utilities

        /// <summary>
        /// Returns the symbolconfiguration.xsd file contents.
        /// </summary>
        /// <returns></returns>
        public Byte[] GetSymbolconfigurationXsd()
        {
            // Raw bytes of the embedded schema.
            return Resources.SymbolconfigurationSchemaXsd;
        }

        /// <summary>
        /// reads the Version value of the contained xml schema
        /// </summary>
        /// <returns>version string</returns>
        internal static string ReadSchemaVersion()
        {
            // Schema read errors are ignored by the empty handler.
            var schema = XmlSchema.Read(new System.IO.MemoryStream(Resources.SymbolconfigurationSchemaXsd),
                    delegate(object o, ValidationEventArgs e)
                    { });
            // The version attribute of the schema, or null when it has none.
            return schema.Version;
        }

        #endregion xml output utilities

        #region direct io access
        public DirectIoAccessObstacles CheckEffectiveDirectIoAccess()
        {
            var result = DirectIoAccessObstacles.None;

            if(!CompilerVersions.GE_V35_8_0) // no support for directioaccess pre 3.5.8.0
                result |= DirectIoAccessObstacles.CompilerVersion;

            // Separate applications cannot use direct IO.
            if(GenerateAsSeparateApplication)
                result |= DirectIoAccessObstacles.ChildApplication;

            return result;
        }

        /// <summary>
        /// Each handled obstacle is cleared, so any bits left over are reported as unknown.
        /// </summary>
        public IList<String> GetDirectIoObstacleExplanations(DirectIoAccessObstacles obstacles)
        {
            // No obstacle yields the enabled text.
            if (DirectIoAccessObstacles.None == obstacles)
                return new[]{Strings.DirectIoAccessIsEnabled};

            var explanations = new List<String>(2);
            if ((obstacles & DirectIoAccessObstacles.CompilerVersion) == DirectIoAccessObstacles.CompilerVersion)
            {
                var version = ((ICompilerVersionManager5)APEnvironment.CompilerVersionMgr).MapFromInternalToOEMText(new Version(3, 5, 8, 0));
                if (String.IsNullOrEmpty(version))
                    version = "3.5.8.0";
                var explanation = String.Format(Strings.DirectIoAccessDisabledOldCompilerVersion, version);
                explanations.Add(explanation);

                // XOR clears the handled bit, leaving only unknown ones.
                obstacles ^= DirectIoAccessObstacles.CompilerVersion;
            }

            if ((obstacles & DirectIoAccessObstacles.ChildApplication) == DirectIoAccessObstacles.ChildApplication)
            {
                explanations.Add(Strings.DirectIoAccessDisabledChildApplication);

                obstacles ^= DirectIoAccessObstacles.ChildApplication;
            }

            // Example: a bit outside the two known ones adds an "Unknown error code" line with the
            // remaining value.
            if (obstacles != DirectIoAccessObstacles.None)
                explanations.Add("Unknown error code: " + obstacles);
                

            return explanations;
        }
        #endregion direct io access

        #region data type usage

        /// <summary>
        /// Constants and properties count as global. A real code reference that is not an address
        /// or size access counts as used. Otherwise the mapping of the device that declares the
        /// variable decides. Any exception also gives GlobalOrInOut.
        /// </summary>
        public VariableUsingOrMappingState CalculateVariableUsageAndMappingState(IVariable4 variable, ISignature6 signature, ICompileContext17 comCon)
        {
            try
            {
                // Constants and properties return GlobalOrInOut before any reference lookup.
                if (variable.HasFlag(VarFlag.Constant))
                    return VariableUsingOrMappingState.GlobalOrInOut;

                if (variable.HasAttribute(CompileAttributes.ATTRIBUTE_PROPERTY))
                    return VariableUsingOrMappingState.GlobalOrInOut;

                var refs = variable.CrossReferences;
                // The code positions of each cross-reference are checked; any access other than
                // address or size counts as use.
                if (null != refs && refs.Length != 0)
                {
                    int signId = signature.Id;
                    int varId = variable.Id;

                    foreach (var crossReference in refs)
                    {
                        foreach (var codePosition in comCon.GetReferencePositionsOfPOUEx(crossReference.CodeId, signId, varId))
                        {
                            var access = codePosition.Access;
                            // Address-of and size-of references alone do not count as use.
                            if (!access.HasFlag(AccessFlag.Address) && !access.HasFlag(AccessFlag.Size))
                                return VariableUsingOrMappingState.Used;
                        }
                    }
                }

                // case: INSIDE structs and for direct IO: address is defined and not a location
                if (null == variable.Address)
                    return VariableUsingOrMappingState.NotUsedOrMappedByUnknown;

                // because of 'never export variable' logic
                if (null == MetaObject)
                    return VariableUsingOrMappingState.GlobalOrInOut;

                var pos = variable.SourcePosition;
                // Without a source position the variable is treated as global.
                if (null == pos)
                    return VariableUsingOrMappingState.GlobalOrInOut;

                // if the variable has a message_guid attribute set
                Guid objectGuid;
                // A valid message_guid attribute takes precedence over the source position's
                // object.
                if(variable.HasAttribute("message_guid") && Guid.TryParse(variable.GetAttributeValue("message_guid"), out objectGuid))
                {
                    // override the object guid with the message_guid
                }else
                {
                    // Used when the attribute is missing or not a valid guid.
                    objectGuid = pos.ObjectGuid;
                }
                var positionId = pos.Position;

                var objectMgr = APEnvironment.ObjectMgr;
                // An unknown object means the mapping cannot be judged.
                if (!objectMgr.ExistsObject(MetaObject.ProjectHandle, objectGuid))
                    return VariableUsingOrMappingState.NotUsedOrMappedByUnknown;

                var objectWhereAddressIsDeclared = objectMgr.GetMetaObjectStub(MetaObject.ProjectHandle, objectGuid);
                // The object must be a device for the position to be a mapped parameter.
                if (!typeof (IDeviceObject).IsAssignableFrom(objectWhereAddressIsDeclared.ObjectType))
                    return VariableUsingOrMappingState.NotUsedOrMappedByUnknown; // a variable is not usable as a subelement of a device description

                var device = objectMgr.GetObjectToRead(MetaObject.ProjectHandle, objectGuid).Object as IDeviceObject;
                if (null == device)
                    return VariableUsingOrMappingState.NotUsedOrMappedByUnknown; // must be a device object

                var alwaysMapping = false;
                var platformDependentDevice = device as IDeviceObject2;
                if (null != platformDependentDevice)
                {
                    var platformDependentDriverInfo = platformDependentDevice.DriverInfo as IDriverInfo6;
                    if (null != platformDependentDriverInfo)
                    {
                        // Always-mapping from the driver applies to the device's own parameter
                        // set.
                        alwaysMapping = platformDependentDriverInfo.PlcAlwaysMapping;
                    }
                }

                // in the following, always mapping is *false* only if we are in a child connector branch
                var ofParams = device.DeviceParameterSet;
                // The device's own parameters are searched first, with the driver's
                // always-mapping.
                var found = CheckAlwaysMappingRecursively(ofParams, positionId, alwaysMapping);
                // Found in the device's own parameters, so the answer is final.
                if (found != VariableUsingOrMappingState.Unknown)
                    return found; // issue too much always mapping connectors: we can offer this information for new io
                                  // configurations before the localparameter binding and the type assignment is done

                var connectors = device.Connectors.OfType<IConnector>();
                foreach (var connector in connectors)
                {
                    // issue too few always mapping connectors: here we leave this business to the ioconfimpl ('mapped to a child => unknown)
                    var connector6 = connector as IConnector6;
                    // Each connector may force always-mapping on its host parameters.
                    bool connectorAlwaysMapping = (null != connector6 && connector6.AlwaysMapping);

                    found = CheckAlwaysMappingRecursively(connector.HostParameterSet, positionId, connectorAlwaysMapping);
                    if (found != VariableUsingOrMappingState.Unknown)
                        return found;
                }
                // Not found anywhere, so it is reported as not used.
                return VariableUsingOrMappingState.NotUsedOrMappedByUnknown; // direct io variables
            }
            catch (Exception)
            {
                // Any exception counts as global, so the variable is kept.
                return VariableUsingOrMappingState.GlobalOrInOut; // in case we can't find the error, we tolerate this potential error
            }
        }

        /// <summary>
        /// Searches depth first for the parameter with this position. Connector or set-wide
        /// always-mapping makes it Mapped; without either, only the parameter's own flag does.
        /// Unknown means it was not found.
        /// </summary>
        private VariableUsingOrMappingState CheckAlwaysMappingRecursively(IDataElementCollection collection, long nPositionId, bool connectorMapping)
        {
            if (null == collection)
                return VariableUsingOrMappingState.Unknown;

            var parameterSet = collection as IParameterSet4;
            // The set's own always-mapping also makes every parameter in it mapped.
            bool alwaysMapping = (null != parameterSet && parameterSet.AlwaysMapping);

            foreach (IDataElement subChild in collection)
            {
                var param = subChild as IParameter5;
                var child2 = subChild as IDataElement2;
                // Parameters are matched by their language-model position id.
                if (null != child2 && child2.LanguageModelPositionId == nPositionId)
                {
                    if (connectorMapping || alwaysMapping)
                        return VariableUsingOrMappingState.Mapped;
                    if (null != param && param.AlwaysMapping)
                        return VariableUsingOrMappingState.Mapped;
                    return VariableUsingOrMappingState.NotMapped; // param is not considered addressed, if it is not always mapping
                }

                if (subChild.HasSubElements)
                {
                    // The connector flag is passed down, but the set flag is not; each nested set
                    // reads its own.
                    var state = CheckAlwaysMappingRecursively(subChild.SubElements, nPositionId, connectorMapping);
                    if (state != VariableUsingOrMappingState.Unknown)
                        return state; // param is not considered addressed, if it is not always mapping
                }

            }
            // Not found in this collection or below it.
            return VariableUsingOrMappingState.Unknown;
        }

        #endregion data type usage

        #region missing properties handled by other people
        public Predicate<String> GetMatcherForFilterType(SymbolAttributeFilterTypes type, string filterData)
        {
            // Delegates to the shared matcher for the given filter type and data.
            return Common.GetMatcherForFilter(type, filterData);
        }

        public String SymbolSetName
        {
            get { return _configName; }
        }

        /// <summary>
        /// Null or empty names become the active set without being added to the list. Adding the
        /// same name twice has no effect.
        /// </summary>
        public void SetSymbolSet(String symbolSetName)
        {
            _configName = symbolSetName;
            // Null or empty names are not added. Example: SetSymbolSet("A") twice leaves a single
            // "A" in the list.
            if (!_configurations.Contains(symbolSetName) && !String.IsNullOrEmpty(symbolSetName))
            {
                _configurations.Add(symbolSetName);
            }
        }
        #endregion
        public ulong TagCount
        {
            get
            {
                if (!APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 19, 0))
                {
                    return 0;
                }
                // An instance without MetaObject but with a remembered guid reads the stored
                // object and asks it instead.
                if (MetaObject == null && Guid.Empty != this._gdObject) //for symlicense-service
                {
                    var symbolconfig =
                        (SymbolConfigObject)
                            APEnvironment.ObjectMgr.GetObjectToRead(
                                APEnvironment.Engine.Projects.PrimaryProject.Handle, this._gdObject).Object;
                    return symbolconfig.TagCount;
                }
                if (MetaObject == null)
                    return 0;
                var context = (ICompileContext18) APEnvironment.LanguageModelMgr.GetCompileContext(MetaObject.ParentObjectGuid);
                if (context == null)
                    return 0;

                // A new data model is built from the current compile context on every read.
                var dataModel = new SymbolConfigCompiledDataModel(this, context, null, false);
                var dataCollector = new SymbolConfigStatisticsCollector(this, null, dataModel);

                // The count is the collector's result, cast to ulong.
                var dataCollected = (ulong) dataCollector.CollectStatistics(false); // calculation only for licensing => no update of statistics needed
                return dataCollected;
            }
        }

        #region ISymbolConfigObject8

        public System.Drawing.Icon Icon { get { return Resources.SymbolConfigSmall; } }
        public bool IsRelevantObject { get { return true; } }
        public bool SupportsObjectModified { get { return false; } }

        #endregion
    }
}
