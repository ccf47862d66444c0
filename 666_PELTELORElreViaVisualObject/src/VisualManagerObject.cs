/*
 * Holds the persisted state of the visualization manager: view settings, target properties,
 * hotkeys, user management, font and initialization settings, Unicode and overlay flags, and a
 * large set of GUIDs that identify generated POUs and GVLs. The constructor creates the settings
 * objects and the download login service. UpdateLMGuids replaces every generated GUID at once, and
 * HaveSameLMGuids compares two instances through one of those GUIDs or the input handler's FbGuid.
 * The versioned BeforeSerialize copies the global Unicode and overlay options into stored
 * properties just before saving. OnDuringDownload runs the legacy file transfer for application
 * downloads, and RefreshTargetProperties re-reads target settings and limits the client count.
 */
using System;
using PELTELOR.ElreVia.Core.Objects;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Application;
using PELTELOR.ElreVia.Core.Project;
using PELTELOR.ElreVia.Core.DeviceObject;
using PELTELOR.ElreVia.Core.Compiler;
using PELTELOR.ElreVia.Core.Reflection;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.VisualEditor;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.TargetSettings;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.VisualObject.CodeGeneration;
using PELTELOR.ElreVia.Core.Compression;
using PELTELOR.ElreVia.Core.Utilities;
using PELTELOR.ElreVia.Simulation;
using PELTELOR.ElreVia.Core.Engine;
using PELTELOR.ElreVia.VisuGenerated;
using PELTELOR.ElreVia.VisualObject.SyncDownload;
using PELTELOR.ElreVia.VisualObject.FontSettings;

namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>
    /// Visualization Manager object
    /// </summary>
    [TypeGuid("{4D3FDB8F-AB50-4c35-9D3A-D4BB9BB9A628}")]
    [StorageVersion("3.3.0.0")]
    public partial class VisualManagerObject :
        GenericObject2
        , IVisualManagerObject11
        , IVisualManagerObject10
        , IVisualManagerObject9
        , IVisualManagerObject8
        , IVisualManagerObject7
        , IVisualManagerObject6
        , IVisualManagerObject5
        , IVisualManagerObject4
        , IVisualManagerObject3
        , IVisualManagerObject2
        , IVisualManagerObject
        , ILanguageModelProvider
        , IStructuredLanguageModelProvider
    {
        /// <summary>
        /// Static, so these flags are shared by every instance in the process rather than kept per
        /// manager object.
        /// </summary>
        internal static bool s_bInBeforeCompile;
        internal static bool s_bInCopyOrExport;

        internal string[] _stForLT35SP15WarningDialogs;

        // --------------------- Constants

        public readonly System.Version RTS_BASED_VERSION = new System.Version(3, 5, 18, 0);

        /// <summary>
        /// Public const strings are compiled into every assembly that references them, so a changed
        /// name only takes effect in those assemblies after they are rebuilt.
        /// </summary>
        public const string LicenseGVLName = "VisualLicenseGVL";

        public const string GlobalClientManagerGVLName = "VisualGlobalClientManagerGVLGenerated";

        public const string BeforeCompileCommonGVLName = "Visu__VisualManager__CommonGVL";

        public const string OverlayGVLName = "Visu__VisualManager__OverlayGVL";

        public const string WebServerFileProtectionGVLName = "Visu__VisualManager__FileProtectionGVL";

        [Obsolete("Since 3.5.8.0 (both compiler version and device description) this constant is obsolete. Use DownloadTransferHelper.GetDefaultVisuDir() instead.")]
        public const string DEFAULT_VISU_DIR = "visu";

        /// <summary>
        /// Default size and buffer values; as public consts they are also baked into referencing
        /// assemblies at compile time.
        /// </summary>
        public const int DEFAULT_WIDTH = 1024;
        public const int DEFAULT_HEIGHT = 768;
        public const int DEFAULT_BUFFERSIZE = 50000;
        public const int DEFAULT_MEMBUFSIZE = 400000;

        /// <summary>
        /// Starts null; OnDuringDownload dereferences it without a check, so it must be assigned
        /// before any download event reaches this object.
        /// </summary>
        protected ElreVia.Core.Objects.IMetaObject _metaObject = null;

        /// <summary>
        /// Created in the constructor and exposed unchanged through the ViewSettings property.
        /// </summary>
        [DefaultSerialization("ViewSettings")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Reference)]
        protected IVisualManagerViewSettings _viewSettings;

        /// <summary>
        /// Also replaced in the constructor by an instance that receives this object;
        /// RefreshTargetProperties calls its Refresh before reading target settings.
        /// </summary>
        [DefaultSerialization("TargetProperties")]
        [StorageVersion("3.3.1.0")]
        [DefaultDuplication(DuplicationMethod.Reference)]
        private VisualizationTargetProperties _targetProperties = null;

        /// <summary>
        /// Replaced in the constructor by a hotkey configuration that is initialized with the range
        /// reported by VisualSourcePosition.
        /// </summary>
        [DefaultSerialization("ConfiguredHotkeys")]
        [StorageVersion("3.3.1.0")]
        [DefaultDuplication(DuplicationMethod.Reference)]
        private IHotkeysConfiguration _hotkeys = null;


        /// <summary>
        /// This field and the serialized fields below it each carry the storage version they are
        /// stored from, and a null storage default.
        /// </summary>
        [DefaultSerialization("InstantiationStorage")]
        [StorageVersion("3.4.0.0")]
        [StorageDefaultValue(null)]
        [DefaultDuplication(DuplicationMethod.Reference)]
        private VisualizationInstantiationStorage _instantiationStorage = null;

        [DefaultSerialization("VisuUserManagement")]
        [StorageVersion("3.5.2.0")]
        [StorageDefaultValue(null)]
        [DefaultDuplication(DuplicationMethod.Reference)]
        private IVisuUserManagement _VisuUserMgmt = null;

        [DefaultSerialization("RemoteUserMgmtPath")]
        [StorageVersion("3.5.2.0")]
        [StorageDefaultValue(null)]
        [DefaultDuplication(DuplicationMethod.Reference)]
        private string _stRemoteUserMgmtPath = null;

        [DefaultSerialization("FontsConfig")]
        [StorageVersion("3.5.5.0")]
        [StorageDefaultValue(null)]
        [DefaultDuplication(DuplicationMethod.Reference)]
        private ILanguageFontsConfiguration _FontsConfig = null;

        [DefaultSerialization("FontDownloadConfig")]
        [StorageVersion("3.5.8.0")]
        [StorageDefaultValue(null)]
        [DefaultDuplication(DuplicationMethod.Reference)]
        private IFontDownloadConfig _FontDownloadConfig = null;

        [DefaultSerialization("VisuInitializationCode")]
        [StorageVersion("3.5.10.0")]
        [StorageDefaultValue(null)]
        [DefaultDuplication(DuplicationMethod.Reference)]
        private string _stVisuInitializationCode;

        [DefaultSerialization("FontSettings")]
        [StorageVersion("3.5.12.0")]
        [StorageDefaultValue(null)]
        [DefaultDuplication(DuplicationMethod.Reference)]
        protected IVisualManagerFontSettings _fontSettings = null;

        /// <summary>
        /// Written only through the setter of IsVisualizationUsedInInternalMode, which has no
        /// getter.
        /// </summary>
        private bool _bIsVisualizationUsedInInternalMode;

        /// <summary>
        /// Created and initialized in the constructor; OnDuringDownload reads its DuringLogin flag
        /// to skip login downloads started by this service.
        /// </summary>
        private VisuDownloadLoginService _visuLoginService;

        /// <summary>
        /// Set by its field initializer; UpdateLMGuids asks it to renew its own GUIDs alongside the
        /// manager's.
        /// </summary>
        [DefaultSerialization("RegisterDesc")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Reference)]
        private GenericFbDescription _fbDescRegistration = GenericFbDescription.CreateVisuRegisterDescription();

        /// <summary>
        /// Its FbGuid is one of the two values HaveSameLMGuids compares between instances.
        /// </summary>
        [DefaultSerialization("DefInpHandlerGuids")]
        [StorageVersion("3.3.1.0")]
        [DefaultDuplication(DuplicationMethod.Reference)]
        private GenericFbDescription _fbDescDefaultInputHandler = GenericFbDescription.CreateVisuInputsDescription(true, "Init");

        /// <summary>
        /// The field initializer and the storage default are both true, so new objects and archives
        /// that lack this value start the same way.
        /// </summary>
        [DefaultSerialization("UseLocalUserMgmt")]
        [StorageVersion("3.5.2.0")]
        [StorageDefaultValue(true)]
        [DefaultDuplication(DuplicationMethod.Reference)]
        private bool _bUseLocalUserMgmt = true;

        /// <summary>
        /// Same pairing as above: true both as initializer and as storage default.
        /// </summary>
        [DefaultSerialization("UseUserMgmtInPlc")]
        [StorageVersion("3.5.2.0")]
        [StorageDefaultValue(true)]
        [DefaultDuplication(DuplicationMethod.Reference)]
        private bool _bUseUserMgmtInPlc = true;

        /// <summary>
        /// Any value set earlier is overwritten by the versioned BeforeSerialize from the global
        /// option, so what is stored reflects that option at save time.
        /// </summary>
        [DefaultSerialization("UseUnicodeStrings")]
        [StorageVersion("3.5.9.0")]
        [DefaultDuplication(DuplicationMethod.Reference)]
        [StorageDefaultValueAttribute(UnicodeSupport.Disabled)]
        internal UnicodeSupport UnicodeSupport {get;set;}

        [DefaultSerialization("UseOverlay")]
        [StorageVersion("3.5.14.0")]
        [DefaultDuplication(DuplicationMethod.Reference)]
        [StorageDefaultValueAttribute(OverlaySupport.Disabled)]
        internal OverlaySupport OverlaySupport { get; set; }

        /// <summary>
        /// Only forwards to the base; the Unicode and overlay values are set in the overload that
        /// takes archive version information.
        /// </summary>
        public override void BeforeSerialize()
        {
            base.BeforeSerialize();
        }

        public override void BeforeSerialize(IArchiveVersionInfo info)
        {
            // The base runs first, so the two properties below are set after any base-class
            // preparation.
            base.BeforeSerialize(info);

            this.UnicodeSupport = VisualOptionsWatcher.Singleton.UseUnicodeStrings ? UnicodeSupport.Enabled : UnicodeSupport.Disabled;

            // The early return skips the option lookup below, so an older archive never stores
            // Enabled for overlay.
            if (Utilities.CheckObjectVersionLessThan(info, this, new System.Version(3, 5, 14, 0)))
            {
                this.OverlaySupport = OverlaySupport.Disabled;
                return;
            }
            
            this.OverlaySupport = VisualOptionsWatcher.Singleton.UseOverlay ? OverlaySupport.Enabled : OverlaySupport.Disabled;
        }

        #region Features
        /// <summary>
        /// Has no serialization attribute, unlike the surrounding fields, and is created fresh for
        /// each instance.
        /// </summary>
        private VisualManagerObject.FeatureUsageCache _features = new FeatureUsageCache();
        #endregion

        #region Generated guids

        // GUIDs of variables in POUs INTERNAL_USE_SettingsPOU_s,
        // INTERNAL_USE_SettingsPOU_s_Init INTERNAL_USE_SettingsPOU_s_ReInit
        [DefaultSerialization("GuidVisuSettingsPou")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Reference)]
        protected System.Guid _guidVisuSettingsPou = System.Guid.NewGuid();

        /// <summary>
        /// Every GUID in this region starts as a new random value per instance, and UpdateLMGuids
        /// regenerates all of them together.
        /// </summary>
        [DefaultSerialization("GuidVisuSettingsPouInit")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Reference)]
        protected System.Guid _guidVisuSettingsPouInit = System.Guid.NewGuid();

        [DefaultSerialization("GuidVisuSettingsPouReInit")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Reference)]
        protected System.Guid _guidVisuSettingsPouReInit = System.Guid.NewGuid();

        [DefaultSerialization("GuidVisuSettingsPouBoolMethod")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Reference)]
        protected System.Guid _guidVisuSettingsPouBoolMethod = System.Guid.NewGuid();

        [DefaultSerialization("GuidVisuSettingsPouDIntMethod")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Reference)]
        protected System.Guid _guidVisuSettingsPouDIntMethod = System.Guid.NewGuid();

        [DefaultSerialization("GuidVisuSettingsPouStringMethod")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Reference)]
        protected System.Guid _guidVisuSettingsPouStringMethod = System.Guid.NewGuid();

        [DefaultSerialization("GuidVisuSettingsPouReservedMethod")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Reference)]
        protected System.Guid _guidVisuSettingsPouReservedMethod = System.Guid.NewGuid();

        // GUIDs of variables in POUs INIT_MEMORY_MANAGER_s,
        // INIT_MEMORY_MANAGER_s_Init INIT_MEMORY_MANAGER_s_ReInit

        [DefaultSerialization("GuidMemManInitPou")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Reference)]
        protected System.Guid _guidMemManInitPou = System.Guid.NewGuid();

        [DefaultSerialization("GuidMemManInitPouInit")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Reference)]
        protected System.Guid _guidMemManInitPouInit = System.Guid.NewGuid();

        [DefaultSerialization("GuidMemManInitPouReInit")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Reference)]
        protected System.Guid _guidMemManInitPouReInit = System.Guid.NewGuid();

        // GUIDs of variables in POUs START_VISU_INIT_s,
        // START_VISU_INIT_s_Init START_VISU_INIT_s_ReInit

        [DefaultSerialization("GuidStartVisuInitPou")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Reference)]
        protected System.Guid _guidStartVisuInitPou = System.Guid.NewGuid();

        [DefaultSerialization("GuidStartVisuInitPouInit")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Reference)]
        protected System.Guid _guidStartVisuInitPouInit = System.Guid.NewGuid();

        [DefaultSerialization("GuidStartVisuInitPouReInit")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Reference)]
        protected System.Guid _guidStartVisuInitPouReInit = System.Guid.NewGuid();

        // GUIDs of variables in GVL VisuGVL

        [DefaultSerialization("GuidVisuGVL0")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Reference)]
        protected System.Guid _guidVisuGVL0_or_CURRENTVISU_SimulatingGVL = System.Guid.NewGuid();

        /// <summary>
        /// The field names and the serialization keys are independent; the key string is the name
        /// under which the value is stored.
        /// </summary>
        [DefaultSerialization("GuidVisuGVL1")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Reference)]
        protected System.Guid _guidVisuGVL1 = System.Guid.NewGuid();

        [DefaultSerialization("GuidVisuGVL2")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Reference)]
        protected System.Guid _guidVisuGVL2 = System.Guid.NewGuid();

        /// <summary>
        /// Stored under "GuidVisuGVL_3" and marked ignorable; the similar key "GuidVisuGVL3"
        /// belongs to _guidVisuRegisterGVL, so the two must not be confused when keys are edited.
        /// </summary>
        [DefaultSerialization("GuidVisuGVL_3")]
        [StorageVersion("3.5.2.0")]
        [StorageIgnorable]
        [DefaultDuplication(DuplicationMethod.Reference)]
        protected System.Guid _guidVisuGVL3 = System.Guid.NewGuid();

        // GUID of POU AFTER_INIT_SLOT_Method_s
        [DefaultSerialization("GuidReservedPou")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Reference)]
        protected System.Guid _guidAfterInitSlotPou = System.Guid.NewGuid();

        /// <summary>
        /// The key "GuidVisuGVL3" maps to the register GVL field, not to _guidVisuGVL3.
        /// </summary>
        [DefaultSerialization("GuidVisuGVL3")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Reference)]
        protected System.Guid _guidVisuRegisterGVL = System.Guid.NewGuid();

        // GUID of POU AfterInit
        [DefaultSerialization("GuidReservedPouInit")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Reference)]
        protected System.Guid _guidAfterInit = System.Guid.NewGuid();

        /// <summary>
        /// Stored under "GuidVisuGVL4" although the field is the keymapping GVL GUID.
        /// </summary>
        [DefaultSerialization("GuidVisuGVL4")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Reference)]
        protected System.Guid _guidVisuKeymappingGVL = System.Guid.NewGuid();

        /// <summary>
        /// Stored under "GuidVisuGVL5" although the field holds the named styles GUID.
        /// </summary>
        [DefaultSerialization("GuidVisuGVL5")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Reference)]
        protected System.Guid _guidNamedStyles = System.Guid.NewGuid();

        [DefaultSerialization("GuidLicenseGVL")]
        [StorageVersion("3.5.0.0")]
        [DefaultDuplication(DuplicationMethod.Reference)]
        [StorageIgnorableAttribute]
        protected System.Guid _guidLicenseGVL = System.Guid.NewGuid();

        [DefaultSerialization("GuidGlobalClientManagerGVL")]
        [StorageVersion("3.5.0.0")]
        [DefaultDuplication(DuplicationMethod.Reference)]
        [StorageIgnorableAttribute]
        protected System.Guid _guidGlobalClientManagerGVL = System.Guid.NewGuid();

        [DefaultSerialization("GuidVisuUserMgmtInitPou")]
        [StorageVersion("3.5.2.0")]
        [StorageIgnorableAttribute]
        [DefaultDuplication(DuplicationMethod.Reference)]
        protected System.Guid _guidVisuUserMgmt = System.Guid.NewGuid();

        [DefaultSerialization("GuidVisuUserMgmtInitPouInit")]
        [StorageVersion("3.5.2.0")]
        [StorageIgnorableAttribute]
        [DefaultDuplication(DuplicationMethod.Reference)]
        protected System.Guid _guidVisuUserMgmtInit = System.Guid.NewGuid();

        [DefaultSerialization("GuidBeforeCompileCommonGVL")]
        [StorageVersion("3.5.5.0")]
        [StorageIgnorableAttribute]
        [DefaultDuplication(DuplicationMethod.Reference)]
        protected System.Guid _guidBeforeCompileCommonGVL = System.Guid.NewGuid();

        /// <summary>
        /// Stored under "GuidVisuGVL6"; the init/exit calling POU GUIDs and the online change GUIDs
        /// below reuse keys whose names differ from their fields.
        /// </summary>
        [DefaultSerialization("GuidVisuGVL6")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Reference)]
        protected System.Guid _guidInitExitCallingPOU = System.Guid.NewGuid();

        /// <summary>
        /// Key "GuidReservedPouMethod1" holds the late init/exit calling POU GUID.
        /// </summary>
        [DefaultSerialization("GuidReservedPouMethod1")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Reference)]
        protected System.Guid _guidInitExitCallingPOULate = System.Guid.NewGuid();


        /// <summary>
        /// Key "GuidReservedPouReInit" holds the GUID of the before-online-change POU.
        /// </summary>
        [DefaultSerialization("GuidReservedPouReInit")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Reference)]
        protected System.Guid _guidBeforeOCPOU = System.Guid.NewGuid();


        /// <summary>
        /// Key "GuidReservedPouMethod0" holds the after-online-change POU GUID.
        /// </summary>
        [DefaultSerialization("GuidReservedPouMethod0")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Reference)]
        protected System.Guid _guidAfterOCPOU = System.Guid.NewGuid();


        /// <summary>
        /// Key "GuidReservedPouMethod2" holds the late after-online-change POU GUID.
        /// </summary>
        [DefaultSerialization("GuidReservedPouMethod2")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Reference)]
        protected System.Guid _guidAfterOCPOULate = System.Guid.NewGuid();

		#endregion

        /// <summary>
        /// Constructor
        /// </summary>
        public VisualManagerObject()
        {
            // Replaces whatever a serialized object would later supply; the constructor only
            // provides starting values.
            _viewSettings = new VisualManagerViewSettings();
            // Receives this object, so the target properties are bound to this manager.
            _targetProperties = new VisualizationTargetProperties(this);

            // The hotkey range is fetched through two out parameters and passed to Initialize, so
            // the configuration is never used uninitialized.
            _hotkeys = new ElreVia.VisualEditor.Hotkeys.HotkeyConfiguration();
            long lMinRangeHotkeys, lMaxRangeHotkeys;
            VisualSourcePosition.GetHotkeysRange(out lMinRangeHotkeys, out lMaxRangeHotkeys);
            _hotkeys.Initialize(lMinRangeHotkeys, lMaxRangeHotkeys);
            // Initialized here so that OnDuringDownload can read DuringLogin without a null check.
            this._visuLoginService = new VisuDownloadLoginService();
            this._visuLoginService.InitializeLoginService();
        }

        /// <summary>
        /// Indicates if the given instance has the same LM GUIDs as this one
        /// </summary>
        /// <param name="other">The instance to compare with</param>
        /// <returns>true if the LM GUIDs are the same</returns>
        internal bool HaveSameLMGuids(VisualManagerObject other)
        {
            //hint: input handler is also supported just for historic reasons
            return _guidAfterInit == other._guidAfterInit || _fbDescDefaultInputHandler.FbGuid == other._fbDescDefaultInputHandler.FbGuid;
        }

        /// <summary>
        /// Compiler needs a new VisualManager = must update all LM GUIDs also in _fbDescRegistration and _fbDescDefaultInputHandler
        /// </summary>
        internal void UpdateLMGuids()
        {
            // Each assignment draws a fresh random GUID; none is derived from the previous value.
            _guidVisuSettingsPou = System.Guid.NewGuid();
            _guidVisuSettingsPouInit = System.Guid.NewGuid();
            _guidVisuSettingsPouReInit = System.Guid.NewGuid();
            _guidVisuSettingsPouBoolMethod = System.Guid.NewGuid();
            _guidVisuSettingsPouDIntMethod = System.Guid.NewGuid();
            _guidVisuSettingsPouStringMethod = System.Guid.NewGuid();
            _guidVisuSettingsPouReservedMethod = System.Guid.NewGuid();

            _guidMemManInitPou = System.Guid.NewGuid();
            _guidMemManInitPouInit = System.Guid.NewGuid();
            _guidMemManInitPouReInit = System.Guid.NewGuid();

            _guidStartVisuInitPou = System.Guid.NewGuid();
            _guidStartVisuInitPouInit = System.Guid.NewGuid();
            _guidStartVisuInitPouReInit = System.Guid.NewGuid();

            // The VisuGVL GUIDs are renewed too, including _guidVisuGVL3, which is marked
            // ignorable for storage.
            _guidVisuGVL0_or_CURRENTVISU_SimulatingGVL = System.Guid.NewGuid();
            _guidVisuGVL1 = System.Guid.NewGuid();
            _guidVisuGVL2 = System.Guid.NewGuid();
            _guidVisuGVL3 = System.Guid.NewGuid();

            _guidAfterInitSlotPou = System.Guid.NewGuid();
            _guidVisuRegisterGVL = System.Guid.NewGuid();
            // _guidAfterInit is one of the two values HaveSameLMGuids compares; after this line
            // that method matches a copy made earlier only if the input handler's FbGuid still
            // matches.
            _guidAfterInit = System.Guid.NewGuid();
            _guidVisuKeymappingGVL = System.Guid.NewGuid();
            _guidNamedStyles = System.Guid.NewGuid();

            // License and global client manager GVL GUIDs are renewed together with the older
            // groups.
            _guidLicenseGVL = System.Guid.NewGuid();
            _guidGlobalClientManagerGVL = System.Guid.NewGuid();

            _guidVisuUserMgmt = System.Guid.NewGuid();
            _guidVisuUserMgmtInit = System.Guid.NewGuid();

            _guidBeforeCompileCommonGVL = System.Guid.NewGuid();

            // The init/exit and online change POU GUIDs close the list, so every GUID field in the
            // region is replaced by this method.
            _guidInitExitCallingPOU = System.Guid.NewGuid();
            _guidInitExitCallingPOULate = System.Guid.NewGuid();
            _guidBeforeOCPOU = System.Guid.NewGuid();
            _guidAfterOCPOU = System.Guid.NewGuid();
            _guidAfterOCPOULate = System.Guid.NewGuid();

            // Generated POUs of IEC function blocks for visualization, 
            //this information must be updated as well
            if (_fbDescRegistration != null)
                _fbDescRegistration.UpdateGuids();
            // Both function block descriptions are null-checked, so a missing description skips
            // its own GUID renewal without stopping the other.
            if (_fbDescDefaultInputHandler != null)
                _fbDescDefaultInputHandler.UpdateGuids();
        }

        /// <summary>
        /// Example: if the target setting for local visualization files is unsupported, this
        /// returns true whatever the view settings contain; otherwise it returns the stored
        /// TransferFilesToPlc value.
        /// </summary>
        internal bool TransferFilesToPlc
        {
            get
            {
                // When the target does not offer the setting, files go to the PLC by default.
                if (!_ViewSettings.SupportsLocalVisualizationFilesTargetSetting )
                {
                    return true; //default = currently the case on internal visu targets 
                }
                else
                {
                    return _ViewSettings.TransferFilesToPlc;
                }
            }
        }

        /// <summary>
        /// Write-only: no getter is declared, and the value lands in
        /// _bIsVisualizationUsedInInternalMode.
        /// </summary>
        public bool IsVisualizationUsedInInternalMode
        {
            set
            {
                this._bIsVisualizationUsedInInternalMode = value;
            }
        }

        /// <summary>
        /// Runs the legacy file transfer only when the event concerns the application and the
        /// device lacks synchronized file transfer.
        /// </summary>
        public void OnDuringDownload(OnlineEventArgs e)
        {
            // Built from the meta object's project handle and object GUID, so _metaObject must
            // already be set.
            TargetVisuLight targetVisuLight = new TargetVisuLight(_metaObject.ProjectHandle, _metaObject.ObjectGuid);
            // For the light target visualization, nothing is downloaded here and the method ends
            // at once.
            if (targetVisuLight.IsTargetVisuLight())
            {
                return;
            }

            // Stays false for plain downloads; only an online change sets it.
            bool bDownloadChange = false;
            if (e is OnlineDownloadEventArgs)
            {
                OnlineDownloadEventArgs downloadEventArgs = e as OnlineDownloadEventArgs;
                // A login download that the login service itself started is ignored; other login
                // downloads continue to the transfer check below.
                if (downloadEventArgs.KindOf == KindOfDownloadCommand.Login)
                {
                    if (this._visuLoginService.DuringLogin)
                    {
                        // Login: Visu object is running in this case
                        return;
                    }
                }
                else if (downloadEventArgs.KindOf == KindOfDownloadCommand.OnlineChange)
                {
                    // The flag is passed to the legacy download helper so that it knows the
                    // transfer belongs to an online change.
                    bDownloadChange = true;
                }
            }

            // Events for other objects, or devices with synchronized file transfer, fall through
            // without any transfer.
            if (e.GuidObject == ApplicationGuid && !DownloadTransferHelper.SupportsSynchronizedFileTransfer(this.DeviceGuid))
            {
                // time stays null unless measuring is enabled, so both the creation and the
                // MeasureStep call depend on the same check.
                TimeMeasurement time = null;
                if (DoTimeMeasurement())
                    time = new TimeMeasurement("FileDownload");

                // The using block disposes the download helper even if Download throws.
                using (var dl = new VisuDownloadLegacyPLC(this, bDownloadChange))
                {
                    dl.Download();
                }

                if (time != null)
                    time.MeasureStep("");
            }
        }

        /// <summary>
        /// Returns the field as created in the constructor or restored from storage.
        /// </summary>
        public IVisualManagerViewSettings ViewSettings
        {
            get { return _viewSettings; }
        }

        /// <summary>
        /// Refreshes the target properties first, so the limits read below come from current target
        /// settings.
        /// </summary>
        internal void RefreshTargetProperties()
        {
            _targetProperties.Refresh();

            VisualizationTargetsettings ts = new VisualizationTargetsettings(MetaObject);
            bool bSupportRuntimeCallback;
            bool bUserVariable;
            // Returns the maximum client count and reports through out parameters whether runtime
            // callbacks are supported and whether a user variable is involved.
            int max = ts.MaxNumberOfClient(out bSupportRuntimeCallback, out bUserVariable);
            // Without runtime callback support the stored client maximum is left unchanged.
            if (bSupportRuntimeCallback)
            {
                // visu manager allows only those maximum values which can be reached from outside
                // if value too high (e.g. 100 -> new maximum = 5) refresh (the visu manager is aware that this call came from within the target settings, s. ITargetSettingsObjectManager.Initialize(..))
                IVisualManagerViewSettings6 viewsettings = (IVisualManagerViewSettings6)ViewSettings;
                // Examples: no user variable, max 5: set to 5; user variable, stored 100, max 5:
                // set to 5; user variable, stored 20, max 5: stays 20. The explicit cast throws if
                // the settings object does not implement IVisualManagerViewSettings6.
                if (!bUserVariable || (viewsettings.MaxNumOfClients == 100 && max != 100))
                    viewsettings.MaxNumOfClients = max;
            }
            // Cleared last, after the client maximum may have changed, so later constraint checks
            // do not work from cached results.
            VisualObjectEventWatcher.ClearVisualConstraintCheckerCache();
        }
    }
}
