/*
 * Represents a PLC application node in the project tree. It stores per-application download,
 * encryption, memory and boot settings, and on request renders them into the XML language model
 * that the language model manager compiles, together with net-variable models and per-task start
 * and end POUs. A static constructor hooks the object, language model, online and device managers
 * once. Each static handler walks the project's objects, finds application instances by type, and
 * either forwards to an instance method or rewrites the affected objects. Static state is shared
 * by all instances: a before-compile flag read while net-variable models are built, a flag
 * guarding the lazy-library-load subscription, and a table of applications whose models must be
 * put again after an undo or redo compound action. Most instance members need MetaObject to be set
 * and walk upward through parent GUIDs to the owning device, PLC logic or parent application; the
 * two subclasses at the end add only marker interfaces.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Xml;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.NVLObject;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.PlcLogicObject;
using PELTELOR.ElreVia.TaskConfig;

namespace PELTELOR.ElreVia.ApplicationObject
{

    /// <summary>
    /// Summary description for ApplicationObject.
    /// </summary>
    [TypeGuid("{639B491F-5557-464c-AF91-1471BAC9F549}")]
    [StorageVersion("3.3.0.0")]
    //this class is also used for PlcLogic objects
    public class ApplicationObject : GenericObject2, IApplicationObject9, ILanguageModelProvider, IOnlineApplicationObject9,
        IMemorySettingsProvider, IGenericInterfaceExtensionProvider, IChildOnlineApplicationObject, IStructuredLanguageModelProvider,
        ISupportRefactoring, IRefactoringCommandContext, ILanguageModelProviderBuildPropertiesControl2
    {
        /// <summary>
        /// Flag that indicates weather the language model gets build
        /// </summary>
        static bool s_bBeforeCompile = false;
        /// <summary>
        /// Fixed namespace GUID returned by both the Namespace instance property and the static
        /// NamespaceGuid property, so every instance and subclass reports the same value.
        /// </summary>
        private static readonly Guid GUID_POUNAMESPACE = new Guid("{E5B60C93-5445-4e40-ADA9-CD9C005549B4}");

        /// <summary>
        /// Firm code that SimpleEncryption compares against; any other nonzero _uiFirmCode still
        /// counts as encrypted download, just not as the simple variant.
        /// </summary>
        internal const uint ELREVIA_FIRMCODE = 101599;

        /// <summary>
        /// Name-length limit: CheckName rejects names longer than this, and the simulation name
        /// properties cut their result to one character less, i.e. 49 characters.
        /// </summary>
        private const int APP_MAX_LENGTH_OF_APPLICATION_NAME = 50;

        /// <summary>
        /// Guards AttachToLMMLazyLoadEvent so that OnAfterLazyLibraryLoad is subscribed at most
        /// once at a time; the handler clears it again after it has run and detached itself.
        /// </summary>
        private static bool s_bLazyLoadAttached = false;

        #region Member Variablen

        /// <summary>
        /// The referenced META object
        /// </summary>
        protected IMetaObject _metaObject;

        /// <summary>
        /// the GUID of the GVL for net vars
        /// </summary>
        [DefaultSerialization("GuidNetVarGVL")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Clone)]
        Guid _netVarGVLGuid = Guid.NewGuid();

        /// <summary>
        /// Stays null until BootApplicationSettings is first read outside simulation mode; the
        /// getter then builds it from the owning device and caches it here, so a stored value is
        /// used from then on instead of fresh device defaults.
        /// </summary>
        [DefaultSerialization("BootAppSettings")]
        [StorageVersion("3.3.0.20")]
        [StorageDefaultValue(null)]
        [DefaultDuplication(DuplicationMethod.Clone)]
        BootApplicationSettings _bootAppSettings;

        /// <summary>
        /// Indicates the GUID of the application to which memory areas are assigned.
        /// </summary>
        [DefaultSerialization("GuidMemSettings")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Clone)]
        Guid _memSettingsGuid = Guid.Empty;

        /// <summary>
        /// Indicates the size of the memory that should be allocated for a dynamic memory management within the application
        /// </summary>
        [DefaultDuplication(DuplicationMethod.Clone)]
        int? _nSizeForDynamicMemoryAllocation = null;

        /// <summary>
        /// Specifies if the application should reserve static memory from the target system
        /// </summary>
        [DefaultSerialization("OverrideTargetMemorySizes")]
        [StorageVersion("3.5.6.0")]
        [StorageDefaultValue(false)]
        [DefaultDuplication(DuplicationMethod.Clone)]
        bool _bOverrideTargetMemorySizes = false;

        /// <summary>
        /// Specifies the size of input bytes to be reserved during project compiling.
        /// </summary>
        [DefaultSerialization("TargetInputSize")]
        [StorageVersion("3.5.6.0")]
        [StorageDefaultValue(0)]
        [DefaultDuplication(DuplicationMethod.Clone)]
        int _nTargetInputSize = 0;

        /// <summary>
        /// Specifies the size of output bytes to be reserved during project compiling.
        /// </summary>
        [DefaultSerialization("TargetOutputSize")]
        [StorageVersion("3.5.6.0")]
        [StorageDefaultValue(0)]
        [DefaultDuplication(DuplicationMethod.Clone)]
        int _nTargetOutputSize = 0;

        /// <summary>
        /// Specifies the size of memory bytes to be reserved during project compiling.
        /// </summary>
        [DefaultSerialization("TargetMemoryize")]
        [StorageVersion("3.5.6.0")]
        [StorageDefaultValue(0)]
        [DefaultDuplication(DuplicationMethod.Clone)]
        int _nTargetMemorySize = 0;

        /// <summary>
        /// Specifies the size of memory bytes to be reserved during project compiling for the static segment and not the retain segment.
        /// </summary>
        [DefaultSerialization("StaticSize")]
        [StorageVersion("3.5.7.0")]
        [StorageDefaultValue(0)]
        [DefaultDuplication(DuplicationMethod.Clone)]
        int _nTargetStaticSize = 0;

        /// <summary>
        /// Specifies if the user has the permission to change the static memory
        /// </summary>
        [DefaultSerialization("AllowUserDefinedStaticSize")]
        [StorageVersion("3.5.7.0")]
        [StorageDefaultValue(false)]
        [DefaultDuplication(DuplicationMethod.Clone)]
        bool _bAllowUserDefinedStaticSize = false;

        /// <summary>
        /// the thumbprints which should be used for X509 encryption (include in export/import)
        /// </summary>
        [DefaultSerialization("X509EncryptionThumbprints")]
        [StorageVersion("3.5.10.0")]
        [StorageDefaultValue(null)]
        [DefaultDuplication(DuplicationMethod.Clone)]
        string[] _encryptedDownloadX509Thumbprints = null;

        /// <summary>
        /// If the download should be signed with X509 certificates
        /// </summary>
        [DefaultSerialization("SignDownloadWithX509Certificate")]
        [StorageVersion("3.5.10.0")]
        [StorageDefaultValue(false)]
        [DefaultDuplication(DuplicationMethod.Clone)]
        bool _bSignDownloadWithX509Certificate = false;

        [DefaultDuplication(DuplicationMethod.Clone)]
        bool? _bDownloadApplicationContent = null;

        /// <summary>
        /// the firm code of the download encryption (include in export/import)
        /// </summary>
        [DefaultSerialization("FirmCode")]
        [StorageVersion("3.5.0.0")]
        [StorageDefaultValue(0u)]
        [DefaultDuplication(DuplicationMethod.Clone)]
        uint _uiFirmCode = 0;

        /// <summary>
        /// the product code of the download encryption (include in export/import)
        /// </summary>
        [DefaultSerialization("ProductCode")]
        [StorageVersion("3.5.0.0")]
        [StorageDefaultValue(0u)]
        [DefaultDuplication(DuplicationMethod.Clone)]
        uint _uiProductCode = 0;

        /// <summary>
        /// Backs EncryptedDownloadX509CommonName; plain storage without validation, an empty string
        /// when nothing was chosen.
        /// </summary>
        [DefaultSerialization("X509CommonName")]
        [StorageVersion("3.5.9.0")]
        [StorageDefaultValue("")]
        [DefaultDuplication(DuplicationMethod.Clone)]
        string _stEncryptedDownloadX509CommonName = "";

        /// <summary>
        /// Backs the single-thumbprint property EncryptedDownloadX509Thumbprint, kept separately
        /// from the _encryptedDownloadX509Thumbprints array that
        /// EncryptedDownloadWithX509Certificates inspects.
        /// </summary>
        [DefaultSerialization("X509EncryptionThumbprint")]
        [StorageVersion("3.5.9.0")]
        [StorageDefaultValue("")]
        [DefaultDuplication(DuplicationMethod.Clone)]
        string _stEncryptedDownloadX509Thumbprint = "";

        /// <summary>
        /// Backs KeepApplicationOnParentOnlineChange and defaults to false.
        /// </summary>
        [DefaultSerialization("KeepOnParentOnlineChange")]
        [StorageVersion("3.4.5.0-3.4.999.999;3.5.2.0")]
        [StorageDefaultValue(false)]
        bool _bKeepOnParentOnlineChange = false;

        /// <summary>
        /// Specifies if parent applications should be stopped on exceptions; null as long as no value was set.
        /// </summary>
        [DefaultDuplication(DuplicationMethod.Clone)]
        bool? _bStopParentAppsOnExceptions = null;

        /// <summary>
        /// Created once in the constructor and possibly null; RaiseEvent, AttachToEvent and
        /// DetachFromEvent forward to it and throw NotImplementedException when it is null.
        /// </summary>
        readonly IGenericInterfaceExtensionProvider _baseGenericInterfaceExtensionProvider;
        
        #endregion

        #region Online Attributs
        /// <summary>
        /// Cached boot-project check result, starting as true. CheckBootProjectIsUpToDate falls
        /// back to this value whenever the application is not logged in, so a result taken in
        /// BeforeApplicationLogout is still what ProjectClosing sees after logout.
        /// </summary>
        private bool _bBootProjectUpToDate = true;
        /// <summary>
        /// Set false when the file-consistency check fails with an exception other than
        /// OnlineManagerException, and back to true on the next logged-in check; ProjectClosing
        /// then prompts with the device-not-available text instead of the not-up-to-date text.
        /// </summary>
        private bool _bDeviceAvailable = true;

        #endregion

        /// <summary>
        /// the hash table for the LaguageModelMgr is necessary to put the language model
        /// to avoid problems by undoing/redoing
        /// </summary>
        static readonly Hashtable _applications = new Hashtable();

        /// <summary>
        /// Undo manager of the project whose applications are queued in _applications.
        /// OnObjectRemoved subscribes to its AfterEndCompoundAction when the first application is
        /// queued, and the handler unsubscribes after working through the queue.
        /// </summary>
        private static IUndoManager2 _undoMgr = null;

        // Properties
        public bool EnableLateNetVarInitialization
        {
            get
            {
                return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 21, 0)
                    && !APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 21, 2);
            }
        }
        

        /// <summary>
        /// Static initalizer
        /// </summary>
        static ApplicationObject()
        {
            // register events for net vars
            APEnvironment.ObjectMgr.ObjectRenaming += new ObjectRenamingEventHandler(OnObjectRenaming);

            // Each handler is static and registered once, when the type is first used, so events
            // reach the class rather than an instance; handlers that need an instance look it up
            // through the object manager.
            APEnvironment.ObjectMgr.ObjectRemoved += new ObjectRemovedEventHandler(OnObjectRemoved);
            APEnvironment.ObjectMgr.ObjectAdded += new ObjectEventHandler(OnObjectAdded);
            // OnBeforeCompile pushes the compiled application's language model before each build
            // while s_bBeforeCompile is set.
            APEnvironment.LanguageModelMgr.BeforeCompile += new CompileEventHandler(OnBeforeCompile);
            // Project closing is routed to every application of the primary project, and any one
            // of them can cancel the close after a prompt.
            APEnvironment.ObjectMgr.ProjectClosing += new ProjectClosingEventHandler(ObjectMgr_ProjectClosing);

            // Download and logout events are fanned out to all application objects of the primary
            // project; each instance then compares the event's object GUID with its own
            // ApplicationGuid and ignores events for other applications.
            APEnvironment.OnlineMgr.AfterApplicationDownload += new AfterApplicationDownloadEventHandler(ApplicationObject_AfterApplicationDownload);
            APEnvironment.OnlineMgr.BeforeApplicationLogout += new BeforeApplicationLogoutEventHandler(ApplicationObject_BeforeApplicationLogout);

            //update objects on devices
            APEnvironment.DeviceMgr.DeviceUpdated += new DeviceEventHandler(OnDeviceUpdated);

        }

        /// <summary>
        /// The extension provider is fetched per instance; a null result is kept and makes the
        /// generic event methods throw.
        /// </summary>
        public ApplicationObject()
        {
            _baseGenericInterfaceExtensionProvider = APEnvironment.TryCreateGenericInterfaceExtensionProviderImpl();
        }

        #region IOnlineApplicationObject Members

        /// <summary>
        /// Called per application from ObjectMgr_ProjectClosing. Only when the boot settings ask
        /// for a reminder on close does it re-check the boot project. An unavailable device is
        /// reported in preference to an outdated boot project, and answering No to either prompt
        /// cancels the close with an OperationCanceledException carrying a localized message.
        /// </summary>
        private void ProjectClosing(ProjectClosingEventArgs e)
        {

            if (BootApplicationSettings.RemindBootApplicationOnProjectClose)
            {
                // Refreshes _bBootProjectUpToDate and, as a side effect, _bDeviceAvailable before
                // the choice of prompt below reads them.
                _bBootProjectUpToDate = CheckBootProjectIsUpToDate();
                String sPromptText = null;
                if (!_bDeviceAvailable)
                    sPromptText = "PromptCloseProjectDeviceNotAvailable";
                else if (!_bBootProjectUpToDate)
                    sPromptText = "PromptCloseProject";

                if (sPromptText != null)
                {
                    // The resource text is used as a format string with ApplicationName as its
                    // only argument, so the prompt shows the simulation-prefixed name while the
                    // device runs in simulation mode.
                    string stText = string.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), sPromptText), this.ApplicationName);
                    // The resource key doubles as the prompt identifier, and the default result is
                    // No.
                    PromptResult result = APEnvironment.MessageService.Prompt(stText, PromptChoice.YesNo, PromptResult.No, sPromptText);
                    if (result == PromptResult.No)//cancel close project command
                        e.Cancel(new System.OperationCanceledException(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ProjectClosingCancelled")));//cancel the command
                }
            }
        }


        /// <summary>
        /// Ignores closing events for any project other than the primary one. Otherwise it visits
        /// every object of the closing project and calls ProjectClosing on each that is an
        /// ApplicationObject or subclass, so several applications may each show a prompt.
        /// </summary>
        static void ObjectMgr_ProjectClosing(object sender, ProjectClosingEventArgs e)
        {
            if (APEnvironment.Engine.Projects.PrimaryProject == null || APEnvironment.Engine.Projects.PrimaryProject.Handle != e.ProjectHandle)
                return;

            Guid[] guids = APEnvironment.ObjectMgr.GetAllObjects(e.ProjectHandle);

            foreach (Guid guid in guids)
            {
                IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, guid);
                // IsAssignableFrom also matches HiddenApplicationObject and
                // HiddenAndTransientApplicationObject, so hidden applications take part as well.
                if (typeof(ApplicationObject).IsAssignableFrom(stub.ObjectType))
                {
                    IMetaObject meta = APEnvironment.ObjectMgr.GetObjectToRead(e.ProjectHandle, guid);
                    ApplicationObject app = meta.Object as ApplicationObject;
                    app.ProjectClosing(e);
                }
            }
        }

        /// <summary>
        /// Always uses the primary project's handle and forwards to every application instance
        /// found there; each instance filters on the event's object GUID.
        /// </summary>
        private static void ApplicationObject_BeforeApplicationLogout(object sender, OnlineCancelEventArgs e)
        {
            int nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            Guid[] guids = APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle);
            foreach (Guid guid in guids)
            {
                IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guid);
                if (typeof(ApplicationObject).IsAssignableFrom(mos.ObjectType))
                {
                    IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, guid);
                    ApplicationObject appl = mo.Object as ApplicationObject;
                    appl.BeforeApplicationLogout(e);
                }
            }
        }


        /// <summary>
        /// Runs while the application is still logged in, so the up-to-date state is captured
        /// before the online connection ends; ProjectClosing later gets this cached value when no
        /// longer logged in.
        /// </summary>
        private void BeforeApplicationLogout(OnlineCancelEventArgs e)
        {
            // check if this object is affected
            if (ApplicationGuid != e.GuidObject)
                return;
            if (BootApplicationSettings.RemindBootApplicationOnProjectClose)
                _bBootProjectUpToDate = CheckBootProjectIsUpToDate();
        }
        /// <summary>
        /// Starts from the cached value and replaces it only when an online application exists and
        /// is logged in, in which case CheckFileConsistency writes the result into bUptodate. An
        /// OnlineManagerException leaves the result and the device flag unchanged, while any other
        /// exception marks the device unavailable and returns the cached value.
        /// </summary>
        private bool CheckBootProjectIsUpToDate()
        {
            bool bUptodate = _bBootProjectUpToDate;
            IOnlineApplication8 appl8 = APEnvironment.OnlineMgr.GetApplication(this.ApplicationGuid) as IOnlineApplication8;
            if (appl8 != null)
            {
                try
                {
                    if (appl8.IsLoggedIn)
                    {
                        _bDeviceAvailable = true;
                        bool bInvalidVarNameInFile;
                        appl8.CheckFileConsistency(out bUptodate, out bInvalidVarNameInFile);
                    }
                }
                catch (OnlineManagerException)
                {
                }
                catch
                {
                    _bDeviceAvailable = false;
                }
            }
            return bUptodate;
        }

        /// <summary>
        /// A download that ended with an exception stops here before any instance is asked to
        /// create a boot project or download sources; otherwise every application of the primary
        /// project gets AfterApplicationDownload, which filters by object GUID.
        /// </summary>
        private static void ApplicationObject_AfterApplicationDownload(object sender, OnlineEventArgs e)
        {
            OnlineDownloadEventArgs2 downloadArgs = e as OnlineDownloadEventArgs2;
            if (downloadArgs != null && downloadArgs.DownloadException != null)
                return; //download was not completed successfully (e.g. login was cancelled => don't try to create bootproject, download source etc.)

            int handle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            Guid[] guids = APEnvironment.ObjectMgr.GetAllObjects(handle);
            foreach (Guid guid in guids)
            {
                IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(handle, guid);
                if (typeof(ApplicationObject).IsAssignableFrom(mos.ObjectType))
                {
                    IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(handle, guid);
                    ApplicationObject appl = mo.Object as ApplicationObject;
                    appl.AfterApplicationDownload(e);
                }
            }
        }

        /// <summary>
        /// Overload for this application's own device; returns null when DeviceGuid is empty or the
        /// device cannot be read.
        /// </summary>
        internal ITargetSettings GetTargetSettings()
        {
            return GetTargetSettings(MetaObject.ProjectHandle, DeviceGuid);
        }
        /// <summary>
        /// Resolves target settings through DeviceIdentification, the simulation-aware
        /// identification, unlike GetTargetSettingsById further down. Returns null when the object
        /// is missing or is not a device.
        /// </summary>
        internal static ITargetSettings GetTargetSettings(int projectHandle, Guid deviceGuid)
        {
            IMetaObject deviceMo = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, deviceGuid);
            if (deviceMo == null)
                return null;
            IDeviceObject oDev = deviceMo.Object as IDeviceObject;
            if (oDev == null)
                return null;
            ITargetSettings targetSettings = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(oDev.DeviceIdentification);
            return targetSettings;
        }

        internal Version GetRuntimeVersion()
        {
            IMetaObject deviceMo = APEnvironment.ObjectMgr.GetObjectToRead(MetaObject.ProjectHandle, DeviceGuid);
            if (deviceMo == null)
                return new Version(0, 0, 0, 0);
            IDeviceObject oDev = deviceMo.Object as IDeviceObject;
            if (oDev == null)
                return new Version(0, 0, 0, 0);
            ITargetSettings targetSettings = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(oDev.DeviceIdentification);
            string sRuntimeVersion = LocalTargetSettings.Version.GetStringValue(targetSettings);
            try
            {
                return new Version(sRuntimeVersion);
            }
            catch
            {
            }
            return new Version(0, 0, 0, 0);
        }

        /// <summary>
        /// Handles only OnlineDownloadEventArgs addressed to this application, and only while it is
        /// logged in. It first reads whether the target uses compact download, then chooses the
        /// boot project transfer mode, then dispatches by download kind to the online change, full
        /// download or boot project handler; any other kind does nothing.
        /// </summary>
        void AfterApplicationDownload(OnlineEventArgs e)
        {
            if (!(e is OnlineDownloadEventArgs) || ApplicationGuid != e.GuidObject)
            {
                return;
            }

            // Both casts may yield null; onlappl8 and bootApplicationSettings2 are optional and
            // only enable the verification after boot project creation.
            IOnlineApplication3 onlappl = APEnvironment.OnlineMgr.GetApplication(ApplicationGuid) as IOnlineApplication3;
            IOnlineApplication8 onlappl8 = onlappl as IOnlineApplication8;
            IBootApplicationSettings2 bootApplicationSettings2 = this.BootApplicationSettings as IBootApplicationSettings2;

            if (onlappl == null || !onlappl.IsLoggedIn)
                return;

            // Compact download is read from the device's target settings; any exception while
            // reading leaves it false, i.e. the normal path.
            bool bCompactDownload = false;
            IOnlineDevice11 device = onlappl.OnlineDevice as IOnlineDevice11;
            if (device != null)
            {
                try
                {
                    IMetaObject metaDev = APEnvironment.ObjectMgr.GetObjectToRead(APEnvironment.Engine.Projects.PrimaryProject.Handle, device.DeviceObjectGuid);
                    if (metaDev != null)
                    {
                        IDeviceObject dev = metaDev.Object as IDeviceObject;
                        ITargetSettings targetSettings = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(dev.DeviceIdentification);
                        bCompactDownload = LocalTargetSettings.CompactDownload.GetBoolValue(targetSettings);
                    }
                }
                catch
                {
                }
            }

            // With compact download the mode carried by the event is ignored and stays
            // UseProjectSetting. Otherwise an OnlineDownloadEventArgs3 can override it;
            // ForceBootProjectTransfer, for example, handles the boot project even when the
            // project setting is off.
            BootProjectTransferMode transferMode = BootProjectTransferMode.UseProjectSetting;
            if (!bCompactDownload)
            {
                OnlineDownloadEventArgs3 dl3 = e as OnlineDownloadEventArgs3;
                if (dl3 != null)
                    transferMode = dl3.TransferMode;
            }

            // The type check at the top of the method guarantees this cast gives a non-null value.
            OnlineDownloadEventArgs args = e as OnlineDownloadEventArgs;
            if (args.KindOf == KindOfDownloadCommand.OnlineChange)
            {
                AfterApplicationDownload_HandleOnlineChange(onlappl, bCompactDownload, transferMode);
            }
            else if (args.KindOf == KindOfDownloadCommand.Download)
            {
                AfterApplicationDownload_HandleDownload(onlappl, onlappl8, bootApplicationSettings2, transferMode);
            }
            else if (args.KindOf == KindOfDownloadCommand.BootProject)
            {
                AfterApplicationDownload_HandleBootProject(onlappl8, bootApplicationSettings2);
            }
        }

        /// <summary>
        /// The boot project is handled when the transfer mode forces it, or when the mode follows
        /// the project setting and CreateBootApplicationOnOnlineChange is on. Creation is skipped
        /// under compact download, but the source download is still attempted. Each step has its
        /// own try block, so a failure in the first still lets the second run, and each failure is
        /// reported separately.
        /// </summary>
        private void AfterApplicationDownload_HandleOnlineChange(IOnlineApplication3 onlappl, bool bCompactDownload, BootProjectTransferMode transferMode)
        {
            if (transferMode == BootProjectTransferMode.ForceBootProjectTransfer || 
                (transferMode == BootProjectTransferMode.UseProjectSetting && this.BootApplicationSettings.CreateBootApplicationOnOnlineChange))
            {
                try
                {
                    if (!bCompactDownload)
                        onlappl.CreateBootProject();
                }
                catch (Exception ex)
                {
                    AfterApplicationDownload_MaybeReportError(ex);
                }

                try
                {
                    PELTELOR.ElreVia.OnlineCommands.ISourceDownload srcDown = APEnvironment.TryCreateSourceDownload();
                    if (srcDown != null)
                    {
                        srcDown.DownloadToDevice(onlappl.OnlineDevice, PELTELOR.ElreVia.OnlineCommands.SourceDownloadMode.NormalDownload);
                    }
                }
                catch (Exception ex)
                {
                    AfterApplicationDownload_MaybeReportError(ex);
                }
            }
        }

        /// <summary>
        /// Unlike the online change path this never calls CreateBootProject itself; it only
        /// verifies the boot application when the settings ask for it and then downloads the
        /// sources. A failed verification is raised as an OnlineManagerException inside the same
        /// try block, so the source download is skipped and the error reported.
        /// </summary>
        private void AfterApplicationDownload_HandleDownload(IOnlineApplication3 onlappl, IOnlineApplication8 onlappl8, IBootApplicationSettings2 bootApplicationSettings2, BootProjectTransferMode transferMode)
        {
            if (transferMode == BootProjectTransferMode.ForceBootProjectTransfer || 
                (transferMode == BootProjectTransferMode.UseProjectSetting && this.BootApplicationSettings.CreateBootApplicationOnDownload))
            {
                try
                {
                    if (onlappl8 != null && bootApplicationSettings2 != null && bootApplicationSettings2.VerifyBootApplicationAfterCreation)
                    {
                        // bUptodate is preset to true, but CheckFileConsistency overwrites it
                        // through the out parameter.
                        bool bUptodate = true, bInvalidVarNameInFile;
                        onlappl8.CheckFileConsistency(out bUptodate, out bInvalidVarNameInFile);
                        if (!bUptodate)
                            throw new OnlineManagerException(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "CreateBootprojectFailed"));
                    }

                    PELTELOR.ElreVia.OnlineCommands.ISourceDownload srcDown = APEnvironment.TryCreateSourceDownload();
                    if (srcDown != null)
                    {
                        srcDown.DownloadToDevice(onlappl.OnlineDevice, PELTELOR.ElreVia.OnlineCommands.SourceDownloadMode.NormalDownload);
                    }
                }
                catch (Exception ex)
                {
                    AfterApplicationDownload_MaybeReportError(ex);
                }
            }
        }

        /// <summary>
        /// For an explicit boot project command only the optional verification runs; no source
        /// download happens on this path.
        /// </summary>
        private void AfterApplicationDownload_HandleBootProject(IOnlineApplication8 onlappl8, IBootApplicationSettings2 bootApplicationSettings2)
        {
            try
            {
                if (onlappl8 != null && bootApplicationSettings2 != null && bootApplicationSettings2.VerifyBootApplicationAfterCreation)
                {
                    bool bUptodate = true, bInvalidVarNameInFile;
                    onlappl8.CheckFileConsistency(out bUptodate, out bInvalidVarNameInFile);
                    if (!bUptodate)
                        throw new OnlineManagerException(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "CreateBootprojectFailed"));
                }
            }
            catch (Exception ex)
            {
                AfterApplicationDownload_MaybeReportError(ex);
            }
        }

        /// <summary>
        /// Errors are shown only when a main window exists; otherwise they are dropped without any
        /// report.
        /// </summary>
        private void AfterApplicationDownload_MaybeReportError(Exception ex)
        {
            if (APEnvironment.FrameForm != null)
                APEnvironment.MessageService.Error(ex.Message, "AfterApplicationDownloadError", ex.Message);
        }

        #endregion

        #region Implementation IApplicationObject2

		/// <summary>
		/// Set by the object framework when the object is attached. Most members below read
		/// _metaObject for project handle, GUID, name and parent, and several of them throw or
		/// return empty values while it is null.
		/// </summary>
		public IMetaObject MetaObject
		{
			get
			{
				return _metaObject;
			}
			set
			{
				_metaObject = value;
			}
		}
		

		/// <summary>
		/// Always returns null rather than an empty array.
		/// </summary>
		public IEmbeddedObject[] EmbeddedObjects
		{
			get
			{
				return null;
			}
		}


		public Guid Namespace
		{
			get { return NamespaceGuid; }
		}

        /// <summary>
        /// Same GUID as the Namespace property, reachable without an instance.
        /// </summary>
        public static Guid NamespaceGuid
        {
            get { return ApplicationObject.GUID_POUNAMESPACE; }
        }

        /// <summary>
        /// Reads the TypeGuid attribute declared on ApplicationObject itself; the subclasses below
        /// declare their own TypeGuid attributes, which this property never returns.
        /// </summary>
        public static Guid TypeGuid
        {
            get
            {
                TypeGuidAttribute[] guidAttributes = (TypeGuidAttribute[])typeof(ApplicationObject).GetCustomAttributes(typeof(TypeGuidAttribute), false);
                return guidAttributes[0].Guid;
            }
        }
		#endregion

        #region Validate Identifier

        /// <summary>
        /// Checks whether a name is a valid identifier
        /// </summary>
        /// <param name="stName">name to check</param>
        /// <returns>true if ok</returns>
        public bool CheckName(string stName)
        {
            // ElreVia Application name has maximum 50 characters
            if (stName.Length > APP_MAX_LENGTH_OF_APPLICATION_NAME)
                return false;

            // Names of up to 50 characters go on to the scanner check; a 51-character name is
            // rejected before any scanner is created.
            return CheckIdentifier(stName);
        }
		
        /// <summary>
        /// Checks whether a text is a valid identifier.
        /// </summary>
        /// <param name="stText">The text.</param>
        /// <returns>true if it's a valid identifier</returns>
		public static bool CheckIdentifier(string stText)
		{
			// Creates a scanner over the text, with the four flags passed as they stand, and turns
			// off Unicode identifier support where the scanner offers that switch, so only its
			// non-Unicode identifier rules apply.
			ILanguageModelManager lmMgr = APEnvironment.LanguageModelMgr;
			IScanner scan = lmMgr.CreateScanner(stText, true, true, true, true);
			if (scan is IScanner3)
			{
				(scan as IScanner3).SupportUnicodeIdentifiers = false;
			}
			Debug.Assert(scan != null);
			IToken oToken;
			// Match reports a count of matched input; any positive count is taken as a valid
			// identifier, zero as invalid.
			int nFound = scan.Match(TokenType.Ident, true, out oToken);
			return nFound > 0;
		}
        #endregion

        #region Implementation of replace functionality

        /// <summary>
        /// Nothing is updated here; side effects of an application rename are handled by the static
        /// OnObjectRenaming handler before the rename takes place.
        /// </summary>
        public void HandleRenamed()
        {
        }

        /// <summary>
        /// Virtual; the base class always returns true, while OnObjectRenaming can still cancel a
        /// rename on targets with a fixed application name.
        /// </summary>
        public virtual bool CanRename
        {
            get { return true; }
        }

        /// <summary>
        /// Position meta information (not required).
        /// </summary>
        public string GetPositionText(long nPosition)
        {
            // Always returns null; the object offers no text for positions, and GetContentString
            // below likewise returns null.
            return null;
        }

        /// <summary>
        /// Function to navigate within the object contents
        /// </summary>
        public string GetContentString(ref long nPosition, ref int nLength, bool bWord)
        {
            return null;
        }

        #endregion

        #region IArchiveExt2 Members

        /// <summary>
        /// Child acceptance, parent acceptance and relationship checks are delegated to Common,
        /// with the fixed flag values passed as they stand.
        /// </summary>
        public virtual bool AcceptsChildObject(Type childObjectType)
        {
            return Common.AcceptsChildObject(childObjectType);
        }

        public virtual bool AcceptsParentObject(IObject parentObject)
        {
            return Common.AcceptsParentObject(parentObject, true, false);
        }

        public virtual int CheckRelationships(IObject parentObject, IObject[] childObjects)
        {
            return Common.CheckRelationships(parentObject, childObjects, true);
        }
        #endregion

        #region IUniqueIdGenerator

        /// <summary>
        /// No unique id generator is provided; callers get null.
        /// </summary>
        public IUniqueIdGenerator UniqueIdGenerator
        {
            get { return null; }
        }

        #endregion

        #region Dynamic Memory

        /// <summary>
        /// Get the size for dynamic memory to be allcoated
        /// </summary>
        [DefaultSerialization("DynamicMemory")]
        [StorageVersion("3.3.2.0")]
        [StorageDefaultValue(-1)]
        public int SizeForDynamicMemory
        {
            // A null backing value reads as -1. GetLanguageModel emits dynamic_memory_size only
            // for values above zero, so -1 and 0 leave it out, while 4096 would be written and
            // would first trigger implicit library insertion. Setting -1 stores -1 rather than
            // null, so OnObjectAdded no longer fills in the target default.
            get { return _nSizeForDynamicMemoryAllocation ?? -1; }
            set { this._nSizeForDynamicMemoryAllocation = value; }
        }

        [DefaultSerialization("DownloadContent")]
        [StorageVersion("3.5.0.0")]
        [StorageDefaultValue(false)]
        public bool DownloadApplicationContent
        {
            // Null reads as false; OnObjectAdded tells an unset value from an explicit false by
            // reading the backing field directly.
            get { return _bDownloadApplicationContent ?? false; }
            set { _bDownloadApplicationContent = value; }
        }

        #endregion

        #region Implementation of IApplicationObject3

        // Is "Download encrypted" active?
        public bool EncryptedDownload
        {
            // Any nonzero firm code turns encrypted download on; 0 means off.
            get { return _uiFirmCode != 0; }
        }

        // Is "Download encrypted" active with the default firm code?
        public bool SimpleEncryption
        {
            // Simple encryption is the encrypted case whose firm code equals ELREVIA_FIRMCODE.
            get { return this.EncryptedDownload && this._uiFirmCode == ELREVIA_FIRMCODE; }
        }

        public uint FirmCode
        {
            get { return _uiFirmCode;  }
            set { _uiFirmCode = value; }
        }

        public uint ProductCode
        {
            get { return _uiProductCode; }
            set { _uiProductCode = value; }
        }

        // Is "Download encrypted" active with x509 certificates?
        public bool EncryptedDownloadWithX509Certificates
        {
            // If the first element contains "SIGNONLY", "Sign downloads" was checked, but no certificates were chosen => don't encrypt with certificates
            get { return this._encryptedDownloadX509Thumbprints != null && this._encryptedDownloadX509Thumbprints.Length > 0 && this._encryptedDownloadX509Thumbprints[0] != "SIGNONLY"; }
        }

        public string EncryptedDownloadX509CommonName
        {
            get { return _stEncryptedDownloadX509CommonName;  }
            set { _stEncryptedDownloadX509CommonName = value; }
        }

        public string EncryptedDownloadX509Thumbprint
        {
            get { return _stEncryptedDownloadX509Thumbprint;  }
            set { _stEncryptedDownloadX509Thumbprint = value; }
        }

        /// <summary>
        /// Returns a fresh List copy, so callers cannot change the stored array through it; null
        /// when nothing has been set.
        /// </summary>
        public IList<string> EncryptedDownloadX509Thumbprints
        {
            get
            {
                if (this._encryptedDownloadX509Thumbprints != null)
                    return new List<string>(this._encryptedDownloadX509Thumbprints);
                else
                    return null;
            }
        }

        public void SetEncryptedDownloadX509Thumbprints(string[] thumbprints)
        {
            this._encryptedDownloadX509Thumbprints = thumbprints;
        }

        public bool SignDownloadWithX509Certificate
        {
            get { return this._bSignDownloadWithX509Certificate; }
            set { this._bSignDownloadWithX509Certificate = value; }
        }

        /// <summary>
        /// Get the languge model as an XML string.
        /// </summary>
        /// <returns>Language model in XML format</returns>
        /// <exception cref="InvalidOperationException">MetaObject is null</exception>
        public virtual string GetLanguageModel()
        {
            // Requires an attached meta object; the rest of the method reads project handle,
            // parent and GUID from it.
            if (_metaObject == null)
                throw new InvalidOperationException("This object does not belong to a meta object.");

            // Library projects get an empty string instead of XML.
            IProject proj = APEnvironment.Engine.Projects.GetProjectByHandle(_metaObject.ProjectHandle);
            Debug.Assert(proj != null);
            if (proj.Library)
                return String.Empty; //no language model for libraries

            Debug.Assert(_metaObject.ParentObjectGuid != Guid.Empty);
            Debug.Assert(APEnvironment.ObjectMgr.GetObjectToRead(_metaObject.ProjectHandle, _metaObject.ParentObjectGuid) != null);

            //Parent find routines
            IApplicationObject parentAppl = ApplicationObject.FindParentApplicationObject(_metaObject.ProjectHandle, _metaObject.ParentObjectGuid);
            // Parent application and device are searched from the parent upward, so this
            // application never finds itself as its own parent. Without a device ancestor no
            // language model is produced.
            IMetaObject deviceMeta = ApplicationObject.FindDeviceMetaObject(_metaObject.ProjectHandle, _metaObject.ParentObjectGuid);
            if (deviceMeta == null)
                return String.Empty;//application is not under device - no language model
            // The plclogic-id attribute names the nearest PLC logic ancestor if there is one,
            // otherwise the device itself.
            IMetaObject plcLogicMeta = ApplicationObject.FindPlcLogicMetaObject(_metaObject.ProjectHandle, _metaObject.ParentObjectGuid);
            Guid plcLogic;
            if (plcLogicMeta != null)
                plcLogic = plcLogicMeta.ObjectGuid;
            else
                plcLogic = deviceMeta.ObjectGuid;

            IDeviceObject device = deviceMeta.Object as IDeviceObject;
            if (device == null)
                return String.Empty;//application is not under device - no language model
            IDeviceIdentification deviceIdentification;
            // The non-simulation identification is preferred where the device supports it, so the
            // device-identification element names the real target even in simulation mode.
            IDeviceObject5 dev5 = device as IDeviceObject5;
            if (dev5 != null)
                deviceIdentification = dev5.DeviceIdentificationNoSimulation;
            else
                deviceIdentification = device.DeviceIdentification;

            // The output has the shape language-model-list, language-model, application,
            // device-identification, followed by any net-variable and task-slot language-model
            // elements that AddNetVarLanguageModel appends inside the same list.
            StringWriter sw = new StringWriter();
            XmlTextWriter xmlwriter = new XmlTextWriter(sw);
            xmlwriter.WriteStartElement("language-model-list");

            //----------------------------------------------------------------------------------
            // Application language model
            //----------------------------------------------------------------------------------
            xmlwriter.WriteStartElement("language-model");			// <language-model>
            xmlwriter.WriteAttributeString("application-id", _metaObject.ObjectGuid.ToString());
            xmlwriter.WriteAttributeString("plclogic-id", plcLogic.ToString());

            xmlwriter.WriteStartElement("application");		// <application>

            string stApplicationName = _metaObject.Name;

            // compiler versions before 3.5.20.0 get the application name without dots
            if (!APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 20, 0))
            {
                stApplicationName = _metaObject.Name.Replace(".", "__");
            }

            xmlwriter.WriteAttributeString("application", stApplicationName);
            // Always written, even when the device is not simulating; SimulationApplicationName
            // adds its prefix whenever the device implements IDeviceObject4.
            xmlwriter.WriteAttributeString("simulation-application", SimulationApplicationName);
            if (SizeForDynamicMemory > 0)
            {
                // A positive dynamic memory size also makes sure the implicit library is inserted
                // before the attribute is written.
                ApplicationBuildOptions.TryToInsertImplicitLibrary(_metaObject);

                xmlwriter.WriteAttributeString("dynamic_memory_size", XmlConvert.ToString(SizeForDynamicMemory));
            }
            xmlwriter.WriteAttributeString("generate_content", XmlConvert.ToString(DownloadApplicationContent));
            xmlwriter.WriteAttributeString("plclogic", deviceMeta.Name);
            if (parentAppl != null)
            {
                // Written only for nested applications; the value is the GUID of the nearest
                // application above.
                xmlwriter.WriteAttributeString("parent-application-id", (parentAppl as IOnlineApplicationObject).ApplicationGuid.ToString());
            }
            if (_memSettingsGuid != Guid.Empty)
            {
                // The attribute value is this application's own object GUID, not _memSettingsGuid;
                // the stored GUID only decides whether the attribute appears, and
                // UpdateMemorySettings uses it to reach the actual provider.
                xmlwriter.WriteAttributeString("memory-settings-provider-id", XmlConvert.ToString(_metaObject.ObjectGuid));
            }

            //Target support infos
            xmlwriter.WriteStartElement("device-identification");
            xmlwriter.WriteAttributeString("type", deviceIdentification.Type.ToString());
            xmlwriter.WriteAttributeString("target-id", deviceIdentification.Id);
            xmlwriter.WriteAttributeString("version", deviceIdentification.Version);
            xmlwriter.WriteEndElement();//</device-identification>

            xmlwriter.WriteEndElement();//</application>
            xmlwriter.WriteEndElement();//</language-model>

            // A false result means the net-variable model could not be written, and the whole
            // output is dropped as an empty string, so the caller never receives a partial list.
            if (AddNetVarLanguageModel(xmlwriter) == false)
                return String.Empty;

            xmlwriter.WriteEndElement();//</language-model-list>
            xmlwriter.Close();

            // The string writer holds the complete document once the list element has been closed.
            return sw.ToString();
        }

        private void AttachToLMMLazyLoadEvent()
        {
            // progress bar for lazy loading
            if (!s_bLazyLoadAttached && APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 0, 0))
            {
                APEnvironment.LanguageModelMgr.AfterLazyLibraryLoad += new EventHandler(OnAfterLazyLibraryLoad);
                s_bLazyLoadAttached = true;
            }
        }

        /// <summary>
        /// fix net vars when old GVLs without net var GUID exist
        /// </summary>
        /// <param name="mos"></param>
        private static void CheckAndFixNetVarGVLApplication(IMetaObjectStub mos)
        {
            // Repairs an application whose NetVarGVLGuid is empty when a GVL with net-variable
            // properties sits directly under it: the application is opened for modification, given
            // a new GUID and saved. The finally block always hands the object back, passing
            // updateObject, which stays false if an exception occurs before the assignment.
            if (typeof(IGVLObject2).IsAssignableFrom(mos.ObjectType))
            {
                IMetaObject meta = APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid);
                IGVLObject2 gvl = meta.Object as IGVLObject2;
                if (gvl != null && gvl.NetVarProperties != null)
                {
                    Guid guidParent = mos.ParentObjectGuid;
                    if (guidParent != Guid.Empty)
                    {
                        // The parent is read read-only first; it is opened for modification only
                        // when its GUID is actually empty.
                        meta = APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ParentObjectGuid);
                        ApplicationObject appl = meta.Object as ApplicationObject;
                        if (appl != null && appl.NetVarGVLGuid == Guid.Empty)
                        {
                            bool updateObject = false;
                            try
                            {
                                meta = APEnvironment.ObjectMgr.GetObjectToModify(mos.ProjectHandle, mos.ParentObjectGuid);
                                appl = meta.Object as ApplicationObject;
                                Debug.Assert(appl != null);
                                appl.NetVarGVLGuid = Guid.NewGuid();
                                updateObject = true;
                            }
                            finally
                            {
                                APEnvironment.ObjectMgr.SetObject(meta, updateObject);
                            }
                        }
                    }
                }
            }
        }

        private static void OnAfterLazyLibraryLoad(object sender, EventArgs e)
        {
            try
            {
                // update in all applications the language models // for lazy lading in openProject command
                IProject project = APEnvironment.Engine.Projects.PrimaryProject;
                if (project != null)
                {
                    Guid[] guids = APEnvironment.ObjectMgr.GetAllObjects(project.Handle);
                    foreach (Guid guid in guids)
                    {
                        IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(project.Handle, guid);
                        if (typeof(IApplicationObject).IsAssignableFrom(mos.ObjectType))
                            APEnvironment.Engine.UpdateLanguageModel(project.Handle, guid);
                        // Every object is passed, not just applications;
                        // CheckAndFixNetVarGVLApplication ignores anything that is not a GVL.
                        if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 1, 20))
                            CheckAndFixNetVarGVLApplication(mos);
                    }
                }
            }
            finally
            {
                // Removing with a new delegate instance works because delegate equality compares
                // target and method, and this static method has no target.
                APEnvironment.LanguageModelMgr.AfterLazyLibraryLoad -= new EventHandler(OnAfterLazyLibraryLoad);
                s_bLazyLoadAttached = false;
            }
        }

        /// <summary>
        /// Returns false while any GVL or NVL directly under this application is not yet loaded, or
        /// while libraries remain queued; in the latter case it also hooks the lazy-load event so
        /// that models are updated once loading finishes.
        /// </summary>
        private bool AllGVLsAndLibsLoaded()
        {
            IMetaObjectStub mosApp = APEnvironment.ObjectMgr.GetMetaObjectStub(_metaObject.ProjectHandle, _metaObject.ObjectGuid);
            foreach (Guid guid in mosApp.SubObjectGuids)
            {
                IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(mosApp.ProjectHandle, guid);
                if (typeof(IGVLObject2).IsAssignableFrom(mos.ObjectType) || typeof(INVLObject).IsAssignableFrom(mos.ObjectType))
                {
                    if (!(APEnvironment.ObjectMgr as IObjectManager2).IsObjectLoaded(mos.ProjectHandle, mos.ObjectGuid)) //check while lazy loading
                        return false; //GVL not loaded yet
                }
            }
            if (APEnvironment.LanguageModelMgr.PendingLibrariesInLoadQueue > 0) //check while lazy loading
            {
                AttachToLMMLazyLoadEvent(); //show progress bar
                return false; //Libs are not loaded yet
            }

            return true;
        }

        /// <summary>
        /// Adds the net variable language model (GVL) if necessary.
        /// </summary>
        /// <param name="xmlwriter">The language model in XML format.</param>
        /// <returns>false if incomplete version is used (lazy loading)</returns>
        private bool AddNetVarLanguageModel(XmlWriter xmlwriter)
        {
            // Without a meta object there is nothing to add, and true keeps the application part
            // of the model.
            if (_metaObject == null)
                return true;

            // Returning true here lets the application element go out without net variables; when
            // libraries were still pending, the lazy-load handler updates the model after they
            // arrive.
            if (!AllGVLsAndLibsLoaded())
                return true; //don't throw error dialog for uncompiled GVLs or not loaded libraries

            // Duplicate slot GUIDs across the project are regenerated first, so the pool filled
            // below starts from the corrected GUIDs.
            CorrectNetVarGuids();

            bool bSomethingToReport = false; //for GVLs and NVLs
            bool bErrorOccured = false; //stop when an error in NVLs occured
            // alGuidPool collects slot GUIDs in visiting order; RemoveTaskSlots clears their old
            // models, and AddTaskSlots consumes them by index as ids of the generated task POUs.
            ArrayList alGuidPool = new ArrayList();
            // The model takes the value of s_bBeforeCompile at construction, so it knows whether
            // this run happens inside OnBeforeCompile.
            NetVarLanguageModel nwLanguageModel = new NetVarLanguageModel(this, s_bBeforeCompile);

            IMetaObjectStub mosApplication = APEnvironment.ObjectMgr.GetMetaObjectStub(_metaObject.ProjectHandle, _metaObject.ObjectGuid);
            List<Guid> applicationSubObjects = new List<Guid>();
            List<IAdditionalNetVarObject> senders = new List<IAdditionalNetVarObject>();
            List<IAdditionalNetVarObject> receivers = new List<IAdditionalNetVarObject>();
            // Only direct children are scanned, and objects excluded from build are skipped
            // entirely, so their slot GUIDs never enter the pool.
            foreach (Guid guid in mosApplication.SubObjectGuids)
            {
                IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(mosApplication.ProjectHandle, guid);
                if (APEnvironment.LanguageModelMgr.IsExcludedFromBuild(mos.ProjectHandle, mos.ObjectGuid))
                    continue;
                if (typeof(IGVLObject2).IsAssignableFrom(mos.ObjectType))
                    applicationSubObjects.Add(mos.ObjectGuid);
                else if (typeof(INVLObject).IsAssignableFrom(mos.ObjectType))
                    applicationSubObjects.Add(mos.ObjectGuid);
            }
            // Additional net-variable providers may sit anywhere in the project; only those whose
            // ForApplication equals this application's GUID contribute their sender and receiver
            // pools.
            Guid[] guidApplicationSubObjects = APEnvironment.ObjectMgr.GetAllObjects(_metaObject.ProjectHandle);
            foreach (Guid guid in guidApplicationSubObjects)
            {
                IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(mosApplication.ProjectHandle, guid);
                if (typeof(IAdditionalNetVarsProvider).IsAssignableFrom(mos.ObjectType))
                {
                    IAdditionalNetVarsProvider NVLs = (IAdditionalNetVarsProvider)APEnvironment.ObjectMgr.GetObjectToRead(mosApplication.ProjectHandle, guid).Object;
                    if (NVLs.ForApplication == _metaObject.ObjectGuid)
                    {
                        senders.AddRange(NVLs.SenderPool);
                        receivers.AddRange(NVLs.ReceiverPool);
                    }
                }
            }
            if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 5, 0) ||
                APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 5, 120) && !APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 0, 0))
                applicationSubObjects.Sort(); //sort GVLs to get deterministic behaviour for net var mapping

            // create language model for Net Var GVL's
            foreach (Guid guid in applicationSubObjects)
            {
                IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(mosApplication.ProjectHandle, guid);
                if (typeof(IGVLObject2).IsAssignableFrom(mos.ObjectType))
                {
                    IGVLObject2 gvl = (IGVLObject2)APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid).Object;

                    // get the current GVL of this application
                    if (gvl.NetVarProperties != null)
                    {
                        // Both slot GUIDs enter the pool even when net variables are disabled, so
                        // their old models are removed as well.
                        alGuidPool.Add(gvl.NetVarProperties.guidTaskStartSlot);
                        alGuidPool.Add(gvl.NetVarProperties.guidTaskEndSlot);

                        // create a language model if net variables are enabled
                        if (gvl.NetVarProperties.Enabled)
                        {
                            // GVL objects and additional senders are created with true as the last
                            // argument, NVLs and additional receivers with false.
                            NetVarObject nwObject = new NetVarObject(gvl.MetaObject.ObjectGuid, gvl.NetVarProperties, this, true);
                            
                            // add to model and exit while building declaration and code
                            nwLanguageModel.AddObject(nwObject);
                            bSomethingToReport = true;
                        }
                    }
                }
                else if (typeof(INVLObject).IsAssignableFrom(mos.ObjectType))
                {
                    INVLObject3 nvl = (INVLObject3)APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid).Object;
                    // An NVL contributes a single slot GUID, taken before its properties are
                    // checked, so even an NVL that ends in an error has its old model removed.
                    alGuidPool.Add(nvl.guidTaskSlot);
                    bool bImportFromFile;
                    nvl.GetImportFromFile(out bImportFromFile);
                    // An NVL is used when it has properties and either imports from a file or
                    // names a sender GVL. Otherwise a localized error is attached to the NVL, and
                    // bErrorOccured makes sure the model is still written so the error reaches the
                    // output.
                    if (nvl.NetVarProperties != null && (bImportFromFile || nvl.SenderGVLGuid != Guid.Empty))
                    {
                        NetVarObject nwObject = new NetVarObject(nvl.MetaObject.ObjectGuid, nvl.NetVarProperties, this, false);

                        nwLanguageModel.AddObject(nwObject);
                        bSomethingToReport = true;
                    }
                    else
                    {
                        string stErrorUriNotFound = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ReferencedGVLNotFound");
                        nwLanguageModel.AddError(nvl.MetaObject.ObjectGuid, stErrorUriNotFound);
                        bErrorOccured = true;
                    }
                }
            }
            // List.Sort uses the default comparer of the element type, so the resulting order
            // depends on how these objects compare.
            senders.Sort(); //sort GVLs to get deterministic behaviour for net var mapping
            receivers.Sort(); //sort GVLs to get deterministic behaviour for net var mapping

            foreach (IAdditionalNetVarObject NVL in senders)
            {
                if (NVL.Properties != null)
                {
                    // Additional senders add their slot GUIDs only when not already pooled, and do
                    // so even when disabled; receivers add none.
                    if (!alGuidPool.Contains(NVL.Properties.guidTaskStartSlot))
                        alGuidPool.Add(NVL.Properties.guidTaskStartSlot);
                    if (!alGuidPool.Contains(NVL.Properties.guidTaskEndSlot))
                        alGuidPool.Add(NVL.Properties.guidTaskEndSlot);
                    if (NVL.Properties.Enabled)
                    {
                        NetVarObject nwObject = new NetVarObject(NVL.ObjectGuid, NVL.Properties, this, true);
                        nwLanguageModel.AddObject(nwObject);
                        bSomethingToReport = true;
                    }
                }
            }
            foreach (IAdditionalNetVarObject NVL in receivers)
            {
                if (NVL.Properties != null)
                {
                    NetVarObject nwObject = new NetVarObject(NVL.ObjectGuid, NVL.Properties, this, false);
                    nwLanguageModel.AddObject(nwObject);
                    bSomethingToReport = true;
                }
            }

            // Old models of every pooled slot are removed before anything is written, so slots
            // that no longer produce code do not keep outdated models.
            RemoveTaskSlots(alGuidPool);
            // When something was collected or an error recorded, the net-variable model is
            // written, and a failure there makes the caller discard the whole output; when nothing
            // was found the model stored under NetVarGVLGuid is removed instead.
            if (bSomethingToReport || bErrorOccured)
            {
                // pump the language model for GVL's to xml writer
                if (!nwLanguageModel.AddLanguageModel(xmlwriter))
                    return false;

                // save the language model of the task slots
                AddTaskSlots(xmlwriter, nwLanguageModel, alGuidPool);
            }
            else
            {
                APEnvironment.LanguageModelMgr.RemoveLanguageModelOfObject(_metaObject.ProjectHandle, NetVarGVLGuid);
            }


            return true;
        }

        #region Task section

        /// <summary>
        /// Removes the task slots (POU's) in the language model
        /// </summary>
        public void RemoveTaskSlots(ArrayList alGuidPool)
        {
            // Requires MetaObject for the project handle; every pooled GUID, in pool order, is
            // passed to the language model manager for removal.
            foreach (Guid id in alGuidPool)
                APEnvironment.LanguageModelMgr.RemoveLanguageModelOfObject(_metaObject.ProjectHandle, id);
        }

        /// <summary>
        /// Adds the task slots (POU's) in the language model
        /// </summary>
        public void AddTaskSlots(XmlWriter xmlwriter, NetVarLanguageModel nwLanguageModel, ArrayList alGuidPool)
        {
            // nCount walks alGuidPool in step with the POUs actually written: per task, a start
            // POU takes the next GUID if there is start code, then an end POU takes the next one
            // if there is end code. With tasks T1 (start and end code) and T2 (end code only) and
            // pool [A, B, C, D], T1's POUs get A and B, T2's end POU gets C, and D is left unused.
            int nCount = 0;
            // Tasks come from the first task configuration child; without one, no POUs are
            // written.
            foreach (ITaskObject task in GetTasks())
            {
                ArrayList startCode = nwLanguageModel.GetTaskStartCode(task.Name);
                ArrayList endCode = nwLanguageModel.GetTaskEndCode(task.Name);

                // The signature text is the number 256 as a string, written unchanged into the
                // signature_flag attribute.
                string signature = 256L.ToString();
                // Interface and body both start with implicit mode switched on and a message GUID
                // naming this application; the body closes implicit mode with {implicit off} after
                // the collected code.
                string messageGuids = "{implicit on} {messageguid '" + MetaObject.ObjectGuid.ToString() + "'}\r\n";
                string sigFlag = "{attribute 'signature_flag' := '" + signature + "'}\r\n";

                // start code

                if (startCode.Count > 0)
                {
                    // POU names derive from the task name, e.g. task "MainTask" yields
                    // NetVarStartCode_MainTask here and NetVarEndCode_MainTask below.
                    string stPouName = "NetVarStartCode_" + task.Name;
                    xmlwriter.WriteStartElement("language-model");				// <language-model>
                    xmlwriter.WriteAttributeString("application-id", _metaObject.ObjectGuid.ToString());
                    xmlwriter.WriteStartElement("pou");							// <pou>
                    xmlwriter.WriteAttributeString("name", stPouName);				// name=""
                    // Start POUs use slot 24000 and end POUs slot 80000; both are fixed values
                    // written as they stand.
                    xmlwriter.WriteAttributeString("slot", XmlConvert.ToString(24000));	// slot=""
                    xmlwriter.WriteAttributeString("task-id", XmlConvert.ToString(task.MetaObject.ObjectGuid)); // task=""
                    xmlwriter.WriteAttributeString("id", XmlConvert.ToString((Guid)alGuidPool[nCount++]));// id=""
                    // The interface is a PROGRAM with an empty VAR block; all code fragments go
                    // into the body, concatenated in the order the model returns them.
                    string stInterface = "PROGRAM " + stPouName + "\r\n";
                    stInterface += "VAR\r\nEND_VAR\r\n";
                    xmlwriter.WriteElementString("interface", sigFlag + messageGuids + stInterface);		// <interface></interface>

                    string stBody = String.Empty;
                    foreach (string stCode in startCode)
                        stBody += stCode;
                    stBody += "{implicit off}";
                    xmlwriter.WriteElementString("body", messageGuids + stBody);		// <body></body>
                    xmlwriter.WriteEndElement();	// </pou>
                    xmlwriter.WriteEndElement();	// </language-model>
                }

                // end code

                if (endCode.Count > 0)
                {
                    string stPouName = "NetVarEndCode_" + task.Name;
                    xmlwriter.WriteStartElement("language-model");				// <language-model>
                    xmlwriter.WriteAttributeString("application-id", _metaObject.ObjectGuid.ToString());
                    xmlwriter.WriteStartElement("pou");							// <pou>
                    xmlwriter.WriteAttributeString("name", stPouName);				// name=""
                    // Same layout as the start POU; only the name prefix and slot differ, and it
                    // takes the next pooled GUID.
                    xmlwriter.WriteAttributeString("slot", XmlConvert.ToString(80000));	// slot=""
                    xmlwriter.WriteAttributeString("task-id", XmlConvert.ToString(task.MetaObject.ObjectGuid)); // task=""
                    xmlwriter.WriteAttributeString("id", XmlConvert.ToString((Guid)alGuidPool[nCount++]));// id=""
                    string stInterface = "PROGRAM " + stPouName + "\r\n";
                    stInterface += "VAR\r\nEND_VAR\r\n";
                    xmlwriter.WriteElementString("interface", sigFlag + messageGuids + stInterface);		// <interface></interface>

                    string stBody = String.Empty;
                    foreach (string stCode in endCode)
                        stBody += stCode;
                    stBody += "{implicit off}";
                    xmlwriter.WriteElementString("body", messageGuids + stBody);		// <body></body>
                    xmlwriter.WriteEndElement();	// </pou>
                    xmlwriter.WriteEndElement();	// </language-model>
                }
            }
        }

        #endregion



        #endregion

        #region Net Var

        /// <summary>
        /// Inserts the project implicit library NetVarUdp and, if needed, all libs referenced by that named resolution.
        /// </summary>
        /// <param name="stProtocolName">The protocol name.</param>
        public INetVarLibrary InsertLibrary(string stProtocolName)
        {
            // Returns null for an empty protocol name, for an application outside a device, when
            // no location can be found, when the display name cannot be parsed, when loading
            // fails, or when the library's language model update fails. Otherwise it returns the
            // library wrapper, also when the library was already referenced and nothing had to be
            // loaded.
            if (stProtocolName == String.Empty)
                return null;

            //get target settings of current target - needed for version dependent library GUID
            NetVarTargetSettings nwTargetSettings = this.NetVarTargetSettings as NetVarTargetSettings;
            if (nwTargetSettings == null)
                return null;

            // Hooking the lazy-load event here means that any libraries loaded as a result are
            // followed by a language model update of all applications.
            AttachToLMMLazyLoadEvent(); //if library has assembly constants, it will be loaded and a lot referenced libraries - show progress dialog

            string stLocation = null;
            NetVarLibrary nwLibrary = new NetVarLibrary(stProtocolName, nwTargetSettings, _metaObject);
            ILibraryPlaceholderResolution frmPlaceholderResolution = APEnvironment.CreatePlaceholderResolution();

            bool bNVLSpec = false;
            // A placeholder resolver, when available, turns the protocol's library placeholder
            // into a location; a non-empty result sets bNVLSpec, which later selects loading as a
            // system placeholder library.
            if (frmPlaceholderResolution != null)
            {
                string stEffectiveResolution;
                stLocation = frmPlaceholderResolution.ResolvePlaceholder(
                    nwTargetSettings.TargetSettings,
                    nwTargetSettings.GetLibrary(stProtocolName),
                    nwTargetSettings.GetLibraryDefaultName(stProtocolName),
                    out stEffectiveResolution);
                if (!String.IsNullOrEmpty(stLocation))
                    bNVLSpec = true;
            }

            // if absent, take default name for insertion of placeholder library via LibraryMgr
            if (String.IsNullOrEmpty(stLocation))
                stLocation = nwTargetSettings.GetLibraryDisplayName(stProtocolName);
            // Without a resolved location, the display name from the target settings is used
            // instead; with no display name either, the method ends with null.
            if (String.IsNullOrEmpty(stLocation))
                return null;

            try
            {
                // load referenced library(s) only
                string title, version, company;
                // The display name is split into title, version and company; an unparsable name
                // returns null.
                if (!APEnvironment.LibraryLoader.ParseDisplayName(stLocation, out title, out version, out company))
                    return null;
                string[] referencedLibs = APEnvironment.LibraryLoader.GetReferencedLibraries(
                    _metaObject.ProjectHandle, _metaObject.ObjectGuid, title, company);
                // Loading happens only when no library with this title and company is already
                // referenced by the application; otherwise the existing reference stays and the
                // wrapper is returned unchanged.
                if (referencedLibs == null || referencedLibs.Length == 0)
                {
                    if (bNVLSpec)
                    {
                        // The placeholder load reports its result as a string; an empty or null
                        // result returns null.
                        if (String.IsNullOrEmpty(
                                APEnvironment.LibraryLoader.LoadSystemPlaceholderLibrary(
                                    nwTargetSettings.GetLibrary(stProtocolName),
                                    stLocation,
                                    this._metaObject.ProjectHandle, this._metaObject.ObjectGuid,
                                    APEnvironment.PlaceholderResolutionTypeGuid,
                                    false)))
                        {
                            return null;
                        }
                    }
                    else if (version == "*")
                    {
                        // load appropriate version of the named default library
                        IManagedLibrary[] libs = APEnvironment.ManagedLibraryMgr.GetAllLibraries(true);
                        Version ver = null;
                        string displayName = null;
                        foreach (IManagedLibrary lib in libs)
                        {
                            if (lib.Company != "System")
                                continue;
                            if (lib.Title.ToUpper() != title.ToUpper())
                                continue;
                            if (ver == null || lib.Version > ver)
                            {
                                ver = lib.Version;
                                displayName = lib.DisplayName;
                            }
                        }
                        if (ver == null)
                            return null; // no appropriate library found, do nothing
                        APEnvironment.LibraryLoader.LoadLibrary(
                            displayName, _metaObject.ProjectHandle, _metaObject.ObjectGuid, true);
                    }
                    else
                    {
                        // A concrete version loads exactly the given location.
                        APEnvironment.LibraryLoader.LoadLibrary(
                            stLocation, _metaObject.ProjectHandle, _metaObject.ObjectGuid, true);
                    }

                    // After any of the three loads the library's language model must update
                    // successfully, otherwise null is returned.
                    if (!nwLibrary.UpdateLanguageModel(this))
                        return null;
                }
            }
            catch
            {
                // Any exception from parsing, reference lookup or loading is turned into a null
                // result.
                return null; // error loading library
            }

            return nwLibrary;
        }

        #region INetVarApplication Members

        /// <summary>
        /// Retrieve the net var target settings of the device associated with this application
        /// </summary>
        public INetVarTargetSettings NetVarTargetSettings
        {
            // A new settings wrapper on every read; null without a meta object or without a device
            // ancestor.
            get
            {
                if (_metaObject == null)
                    return null;

                // get device containing the application
                IDeviceObject device = ApplicationObject.FindDeviceObject(_metaObject.ProjectHandle, _metaObject.ParentObjectGuid);
                if (device == null)
                    return null; // not in the device node

                return new NetVarTargetSettings(device);
            }
        }

        #endregion

        /// <summary>
        /// Find the device object from a parent of a ElreVia PLC application.
        /// </summary>
        public static IDeviceObject FindDeviceObject(int nProjectHandle, Guid guidParent)
        {
            // The search includes the given GUID itself, so passing a device GUID finds that
            // device, and passing an application's parent finds the nearest device above it.
            IMetaObject metaDev = FindDeviceMetaObject(nProjectHandle, guidParent);
            if (metaDev != null)
                return metaDev.Object as IDeviceObject;
            return null;
        }

        /// <summary>
        /// Find the parent application from a parent of a NetVar container (NVL or GVL)
        /// </summary>
        public static IApplicationObject FindParentApplicationObject(int nProjectHandle, Guid guidParent)
        {
            // Walks up from guidParent, including it, until an application is found, the root is
            // passed or an object is missing; the last two cases return null.
            while (guidParent != Guid.Empty)
            {
                IMetaObject metaParent = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, guidParent);
                if (metaParent == null)
                    break; // unexpected, object not found

                if (metaParent.Object is IApplicationObject)
                {
                    return metaParent.Object as IApplicationObject;
                }
                guidParent = metaParent.ParentObjectGuid;
            }
            return null;
        }

        /// <summary>
        /// Find the device meta object from a parent of a NetVar container (NVL or GVL)
        /// </summary>
        public static IMetaObject FindDeviceMetaObject(int nProjectHandle, Guid guidParent)
        {
            // Same walk, but returns the meta object of the first device, since callers such as
            // GetLanguageModel need its name and GUID.
            while (guidParent != Guid.Empty)
            {
                IMetaObject metaParent = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, guidParent);
                if (metaParent == null)
                    break; // unexpected, object not found

                if (metaParent.Object is IDeviceObject)
                {
                    return metaParent;
                }
                guidParent = metaParent.ParentObjectGuid;
            }
            return null; // not a valid ElreVia object hierarchy
        }

        /// <summary>
        /// Find the PLC-Logic meta object from a parent of a NetVar container (NVL or GVL)
        /// </summary>
        public static IMetaObject FindPlcLogicMetaObject(int nProjectHandle, Guid guidParent)
        {
            // Same walk for PLC logic; GetLanguageModel falls back to the device GUID when none is
            // found.
            while (guidParent != Guid.Empty)
            {
                IMetaObject metaParent = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, guidParent);
                if (metaParent == null)
                    break; // unexpected, object not found

                if (metaParent.Object is IPlcLogicObject)
                {
                    return metaParent;
                }
                guidParent = metaParent.ParentObjectGuid;
            }
            return null; // not a valid ElreVia object hierarchy
        }

        /// <summary>
        /// Correct net var guids in GVLs and NVLs when generated with old versions without correct guid creation
        /// </summary>
        private static void CorrectNetVarGuids()
        {
            // Scans all objects of the primary project with one shared set covering GVL start and
            // end slots and NVL task slots. The first object seen keeps its GUIDs; a later object
            // reusing any of them is opened for modification, gets fresh GUIDs and is saved. Two
            // copied GVLs with the same start slot, for example, leave the first unchanged and
            // regenerate the second.
            HashSet<Guid> hashset = new HashSet<Guid>();

            foreach (Guid guid in APEnvironment.ObjectMgr.GetAllObjects(APEnvironment.Engine.Projects.PrimaryProject.Handle))
            {
                IMetaObjectStub metaStub = APEnvironment.ObjectMgr.GetMetaObjectStub(APEnvironment.Engine.Projects.PrimaryProject.Handle, guid);

                if (typeof(IGVLObject2).IsAssignableFrom(metaStub.ObjectType))
                {
                    IGVLObject2 gvl = (IGVLObject2)APEnvironment.ObjectMgr.GetObjectToRead(metaStub.ProjectHandle, metaStub.ObjectGuid).Object;
                    // Only properties implementing INetVarProperties2 take part, because
                    // CreateGuids is reached through that interface; null properties fail the is
                    // test and are skipped.
                    if (gvl.NetVarProperties is INetVarProperties2)
                    {
                        if (hashset.Contains(gvl.NetVarProperties.guidTaskStartSlot) || hashset.Contains(gvl.NetVarProperties.guidTaskEndSlot))
                        {
                            IMetaObject meta = APEnvironment.ObjectMgr.GetObjectToModify(metaStub.ProjectHandle, metaStub.ObjectGuid);
                            if (meta != null)
                            {
                                (((IGVLObject2)meta.Object).NetVarProperties as INetVarProperties2).CreateGuids();
                                APEnvironment.ObjectMgr.SetObject(meta, true);
                            }
                        }
                        else
                        {
                            hashset.Add(gvl.NetVarProperties.guidTaskStartSlot);
                            hashset.Add(gvl.NetVarProperties.guidTaskEndSlot);
                        }
                    }
                }
                // NVLs are checked against the same set, so an NVL slot equal to any GVL slot seen
                // earlier is regenerated too.
                if (typeof(INVLObject2).IsAssignableFrom(metaStub.ObjectType))
                {
                    INVLObject2 gvl = (INVLObject2)APEnvironment.ObjectMgr.GetObjectToRead(metaStub.ProjectHandle, metaStub.ObjectGuid).Object;
                    if (gvl.NetVarProperties != null)
                    {
                        if (hashset.Contains(gvl.guidTaskSlot))
                        {
                            IMetaObject meta = APEnvironment.ObjectMgr.GetObjectToModify(metaStub.ProjectHandle, metaStub.ObjectGuid);
                            if (meta != null)
                            {
                                gvl = (INVLObject2)meta.Object;
                                gvl.CreateGuids();
                                APEnvironment.ObjectMgr.SetObject(meta, true);
                            }
                        }
                        else
                            hashset.Add(gvl.guidTaskSlot);
                    }
                }
            }
        }

        /// <summary>
        /// Returns all used guids
        /// </summary>
        /// <param name="ev"></param>
        /// <returns></returns>
        static Hashtable GetUsedNetVarGuids(ObjectEventArgs ev)
        {
            // Collects the slot GUIDs used by every other GVL and NVL in the event's project,
            // excluding the event object itself; the stored values are all 0 and only the keys are
            // read. Returns null if the event object cannot be read.
            IMetaObject metaThis = APEnvironment.ObjectMgr.GetObjectToRead(ev.ProjectHandle, ev.ObjectGuid);

            if (metaThis == null)
                return null;

            Hashtable tableGUIDs = new Hashtable();

            foreach (Guid guid in APEnvironment.ObjectMgr.GetAllObjects(ev.ProjectHandle))
            {
                if (guid == metaThis.ObjectGuid)
                    continue;

                IMetaObjectStub metaStub = APEnvironment.ObjectMgr.GetMetaObjectStub(ev.ProjectHandle, guid);

                if (typeof(IGVLObject2).IsAssignableFrom(metaStub.ObjectType))
                {
                    IGVLObject2 gvl = (IGVLObject2)APEnvironment.ObjectMgr.GetObjectToRead(metaStub.ProjectHandle, metaStub.ObjectGuid).Object;
                    if (gvl.NetVarProperties != null)
                    {
                        tableGUIDs.Add(gvl.NetVarProperties.guidTaskStartSlot, 0);
                        tableGUIDs.Add(gvl.NetVarProperties.guidTaskEndSlot, 0);
                    }
                }
                if (typeof(INVLObject).IsAssignableFrom(metaStub.ObjectType))
                {
                    INVLObject gvl = (INVLObject)APEnvironment.ObjectMgr.GetObjectToRead(metaStub.ProjectHandle, metaStub.ObjectGuid).Object;
                    if (gvl.NetVarProperties != null)
                        tableGUIDs.Add(gvl.guidTaskSlot, 0);
                }
            }

            return tableGUIDs;
        }
        
        /// <summary>
        /// Recurses only into applications and PLC logic objects, so applications below other kinds
        /// of children are not collected, while nested applications at any depth below those two
        /// kinds are.
        /// </summary>
        private static void CollectAllApplications(IMetaObjectStub most, List<Guid> applicationGuids)
        {
            foreach (Guid guid in most.SubObjectGuids)
            {
                IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(most.ProjectHandle, guid);
                if (typeof(ApplicationObject).IsAssignableFrom(mos.ObjectType))
                    applicationGuids.Add(guid);
                if (typeof(ApplicationObject).IsAssignableFrom(mos.ObjectType) || typeof(IPlcLogicObject).IsAssignableFrom(mos.ObjectType))
                    CollectAllApplications(mos, applicationGuids);
            }
        }

        /// <summary>
        ///  Device was updated, retestable 
        /// </summary>
        /// <param name="sender">Sender Object</param>
        /// <param name="e">Event arguments</param>
        private static void OnDeviceUpdated(object sender, DeviceEventArgs e)
        {
            // Reacts only to device objects. New target settings come from the device's
            // non-simulation identification, and without them nothing changes; old settings exist
            // only when the event carries the previous identification.
            IMetaObjectStub deviceStub = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);
            if (deviceStub == null || !typeof(IDeviceObject).IsAssignableFrom(deviceStub.ObjectType))
                return;
            // FindDeviceObject starts at the event GUID itself, which here is the device.
            ITargetSettings newTargetSettings = GetTargetSettingsById(FindDeviceObject(e.ProjectHandle, e.ObjectGuid));
            if (newTargetSettings == null)
                return;
            ITargetSettings oldTargetSettings = null;
            DeviceEventArgs2 args2 = e as DeviceEventArgs2;
            if (args2 != null && args2.DeviceIdentificationOld != null)
                oldTargetSettings = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(args2.DeviceIdentificationOld);

            // On a target without dynamic memory support, every application's size is reset to -1,
            // which drops the attribute from its language model.
            bool bDynamicMemoryAllocationSupported = LocalTargetSettings.DynamicMemorySupported.GetBoolValue(newTargetSettings);

            List<Guid> applicationGuids = new List<Guid>();
            //the applications should be ElreVia PLC applications and not other POU playground objects
            //=> use the expensive search of all children to avoid directly under device with subobjects
            CollectAllApplications(deviceStub, applicationGuids);
            foreach (Guid applicationGuid in applicationGuids)
            {
                IMetaObjectStub applicationStub = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, applicationGuid);
                if (typeof(ApplicationObject).IsAssignableFrom(applicationStub.ObjectType))
                {
                    IMetaObject appMeta = APEnvironment.ObjectMgr.GetObjectToModify(applicationStub.ProjectHandle, applicationStub.ObjectGuid);
                    ApplicationObject appObject = appMeta.Object as ApplicationObject;

                    if (!bDynamicMemoryAllocationSupported)
                    {
                        appObject.SizeForDynamicMemory = -1;
                    }

                    // Boot options are switched off entirely when the new target does not support
                    // boot on download. If it does but the old target did not, the new target's
                    // defaults are adopted. Creation on online change is then switched off
                    // separately where the target does not support it.
                    if (!appObject.TargetSupportsBootApplicationOnDownload)
                    {
                        appObject.BootApplicationSettings.CreateBootApplicationOnDownload = false;
                        appObject.BootApplicationSettings.CreateBootApplicationOnOnlineChange = false;
                        appObject.BootApplicationSettings.RemindBootApplicationOnProjectClose = false;
                    }
                    else if (oldTargetSettings != null && !LocalTargetSettings.BootProjectOnDownloadTag.GetBoolValue(oldTargetSettings))
                    {
                        appObject.BootApplicationSettings.CreateBootApplicationOnDownload = LocalTargetSettings.BootProjectOnDownloadDefault.GetBoolValue(newTargetSettings);
                        appObject.BootApplicationSettings.CreateBootApplicationOnOnlineChange = LocalTargetSettings.BootProjectOnOnlineChangeDefault.GetBoolValue(newTargetSettings);
                        appObject.BootApplicationSettings.RemindBootApplicationOnProjectClose = LocalTargetSettings.RemindBootProjectDefault.GetBoolValue(newTargetSettings);
                    }
                    if (!appObject.TargetSupportsBootApplicationOnOnlineChange)
                        appObject.BootApplicationSettings.CreateBootApplicationOnOnlineChange = false;

                    // The static-size permission always follows the new target, which also changes
                    // what TargetStaticSize returns.
                    appObject.AllowUserDefinedStaticSize = LocalTargetSettings.StaticAreaAllowUserDefinedSize.GetBoolValue(newTargetSettings);

                    // Each modified application is saved before the next one is opened.
                    APEnvironment.ObjectMgr.SetObject(appMeta, true);
                }
            }

        }

        /// <summary>
        /// Is raised when a net var gvl or NVL is added or when a new application is added
        /// instantiates a new net var blob for the gvl or NVL
        /// </summary>
        /// <param name="sender">Sender Object</param>
        /// <param name="ev">Event arguments</param>
        private static void OnObjectAdded(object sender, ObjectEventArgs ev)
        {
            // Handles three cases: a new application gets target defaults for unset values, a GVL
            // with net-variable properties gets fresh slot GUIDs if they are empty or collide, and
            // an NVL is treated the same way. Empty object GUIDs and unreadable objects are
            // ignored.
            if (ev.ObjectGuid == Guid.Empty)
                return;

            // retrieve the meta object in order to test and load the object instance
            IMetaObject metaThis = APEnvironment.ObjectMgr.GetObjectToRead(ev.ProjectHandle, ev.ObjectGuid);

            if (metaThis == null)
                return;

            ApplicationObject appObject = metaThis.Object as ApplicationObject;
            if (appObject != null)
            {
                // Target defaults come from the device above the new application; without such a
                // device the method returns at once.
                ITargetSettings targetSettingsById = GetTargetSettingsById(FindDeviceObject(metaThis.ProjectHandle, metaThis.ParentObjectGuid));
                if (targetSettingsById == null)
                    return;

                Version rtsversion = appObject.GetRuntimeVersion();
                if ((appObject._bDownloadApplicationContent == null && rtsversion >= new Version(3, 5, 0, 0))
                    || appObject._nSizeForDynamicMemoryAllocation == null || appObject._bStopParentAppsOnExceptions == null)
                {
                    //default changed
                    try
                    {
                        IMetaObject metaToModify = APEnvironment.ObjectMgr.GetObjectToModify(ev.ProjectHandle, ev.ObjectGuid);
                        ApplicationObject appObjectToModify = metaToModify.Object as ApplicationObject;

                        // Each value is filled only where still null, so explicitly stored values
                        // survive, while the static-size permission is always taken from the
                        // target; exceptions from this block are swallowed.
                        if (appObjectToModify._nSizeForDynamicMemoryAllocation == null)
                            appObjectToModify.SizeForDynamicMemory = LocalTargetSettings.DefaultDynamicMemorySize.GetIntValue(targetSettingsById);

                        if (appObject._bDownloadApplicationContent == null && rtsversion >= new Version(3, 5, 0, 0))
                            appObjectToModify.DownloadApplicationContent = LocalTargetSettings.DefaultForApplicationInfoDownload.GetBoolValue(targetSettingsById);

                        appObjectToModify.AllowUserDefinedStaticSize = LocalTargetSettings.StaticAreaAllowUserDefinedSize.GetBoolValue(targetSettingsById);

                        APEnvironment.ObjectMgr.SetObject(metaToModify, true);
                    }
                    catch
                    {
                    }
                }
            }
            
            // get the meta information
            IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(ev.ProjectHandle, ev.ObjectGuid);

            // check for net var GVL object
            if (typeof(IGVLObject2).IsAssignableFrom(mos.ObjectType))
            {
                // GVLs without net-variable properties need no slot GUIDs and are ignored.
                IGVLObject2 gvl = (IGVLObject2)metaThis.Object;
                if (gvl.NetVarProperties == null)
                    return;

                // if we have no parent then we are in the library
                if (mos.ParentObjectGuid == Guid.Empty)
                {
                    // don't add net variables guids (in the library)
                    IMetaObject metaToModify = APEnvironment.ObjectMgr.GetObjectToModify(gvl.MetaObject.ProjectHandle, gvl.MetaObject.ObjectGuid);
                    // Before clearing, the GVL is opened for modification; if that fails, nothing
                    // is changed.
                    if (metaToModify == null)
                        return;
                    gvl = (IGVLObject2)metaToModify.Object;
                    gvl.NetVarProperties = null;

                    APEnvironment.ObjectMgr.SetObject(metaToModify, true);
                    return;
                }

                // Collision detection compares against every other GVL and NVL in the project.
                Hashtable tableGUIDs = GetUsedNetVarGuids(ev);
                if (tableGUIDs == null)
                    return;

                // generate new GUIDs if not already generated
                if (gvl.NetVarProperties.guidTaskStartSlot == Guid.Empty
                    || tableGUIDs.ContainsKey(gvl.NetVarProperties.guidTaskStartSlot)
                    || gvl.NetVarProperties.guidTaskEndSlot == Guid.Empty
                    || tableGUIDs.ContainsKey(gvl.NetVarProperties.guidTaskEndSlot))
                {
                    // Fresh GUIDs are written through a modify and save cycle; an object that
                    // cannot be opened for modification is left as it is.
                    IMetaObject metaToModify = APEnvironment.ObjectMgr.GetObjectToModify(gvl.MetaObject.ProjectHandle, gvl.MetaObject.ObjectGuid);
                    if (metaToModify == null)
                        return;
                    gvl = (IGVLObject2)metaToModify.Object;

                    // generate new GUIDs
                    (gvl.NetVarProperties as INetVarProperties2).CreateGuids();

                    APEnvironment.ObjectMgr.SetObject(metaToModify, true);
                    return; // avoid recursion
                }
            }

            // check for net var gvl object
            if (typeof(INVLObject2).IsAssignableFrom(mos.ObjectType))
            {
                // NVLs are handled like GVLs but with a single slot GUID; unlike GVLs, they are
                // not skipped here when their net-variable properties are null.
                INVLObject2 gvl = (INVLObject2)metaThis.Object;
                Hashtable tableGUIDs = GetUsedNetVarGuids(ev);
                if (tableGUIDs == null)
                    return;

                // generate new GUIDs if not already generated
                if (gvl.guidTaskSlot == Guid.Empty || tableGUIDs.ContainsKey(gvl.guidTaskSlot))
                {
                    IMetaObject metaToModify = APEnvironment.ObjectMgr.GetObjectToModify(gvl.MetaObject.ProjectHandle, gvl.MetaObject.ObjectGuid);
                    if (metaToModify == null)
                        return;
                    gvl = (INVLObject2)metaToModify.Object;

                    // generate new GUIDs
                    gvl.CreateGuids();

                    APEnvironment.ObjectMgr.SetObject(metaToModify, true);
                }
            }
        }

        /// <summary>
        /// Is raised when a net var GVL or NVL is removed.
        /// The associated language model must be removed.
        /// </summary>
        /// <param name="sender">Sender Object</param>
        /// <param name="e">Event arguments</param>
        private static void OnObjectRemoved(object sender, ObjectRemovedEventArgs e)
        {
            // only relevant for NetVar GVLs and NVLs
            if (!(e.MetaObject.Object is IGVLObject) && !(e.MetaObject.Object is INVLObject) && !(e.MetaObject.Object is IAdditionalNetVarsProvider))
                return;

            // ignore transactions (create/destroy groups)
            if (e.MetaObject.ObjectGuid == Guid.Empty || e.MetaObject.ParentObjectGuid == Guid.Empty)
                return;

            // is parent a ElreVia application?
            bool bRemovedSomething = false;  // object removed, update application
            // From here on the removed object is a GVL, NVL or additional provider that had a
            // parent.
            int nHandle = e.MetaObject.ProjectHandle;
            IMetaObject metaappl = null;

            IMetaObjectStub mosParent = APEnvironment.ObjectMgr.GetMetaObjectStub(nHandle, e.MetaObject.ParentObjectGuid);
            // Only parents that are applications are handled; otherwise nothing is removed or
            // queued.
            if (typeof(IApplicationObject).IsAssignableFrom(mosParent.ObjectType))
            {
                metaappl = APEnvironment.ObjectMgr.GetObjectToRead(nHandle, mosParent.ObjectGuid);

                if (e.MetaObject.Object is IGVLObject)
                {
                    IGVLObject2 gvl = e.MetaObject.Object as IGVLObject2;
                    // GVL slot models are removed only when net variables were enabled, while an
                    // NVL's slot model is removed unconditionally.
                    if (gvl.NetVarProperties != null && gvl.NetVarProperties.Enabled)
                    {
                        APEnvironment.LanguageModelMgr.RemoveLanguageModelOfObject(nHandle, gvl.NetVarProperties.guidTaskStartSlot);
                        APEnvironment.LanguageModelMgr.RemoveLanguageModelOfObject(nHandle, gvl.NetVarProperties.guidTaskEndSlot);

                        bRemovedSomething = true;
                    }
                }
                else if (e.MetaObject.Object is INVLObject)
                {
                    INVLObject gvl = e.MetaObject.Object as INVLObject;
                    APEnvironment.LanguageModelMgr.RemoveLanguageModelOfObject(nHandle, gvl.guidTaskSlot);
                    bRemovedSomething = true;
                }
                else if (e.MetaObject.Object is IAdditionalNetVarsProvider)
                {
                    IAdditionalNetVarsProvider NVLd = e.MetaObject.Object as IAdditionalNetVarsProvider;
                    // For a provider, the affected application is the one named by ForApplication
                    // rather than the removed object's parent; both pools are handled alike,
                    // removing start and end slot models of enabled entries.
                    metaappl = APEnvironment.ObjectMgr.GetObjectToRead(nHandle, NVLd.ForApplication);
                    foreach (IAdditionalNetVarObject NVL in NVLd.SenderPool)
                    {
                        if (NVL.Properties != null && NVL.Properties.Enabled)
                        {
                            APEnvironment.LanguageModelMgr.RemoveLanguageModelOfObject(nHandle, NVL.Properties.guidTaskStartSlot);
                            APEnvironment.LanguageModelMgr.RemoveLanguageModelOfObject(nHandle, NVL.Properties.guidTaskEndSlot);

                            bRemovedSomething = true;
                        }
                    }
                    foreach (IAdditionalNetVarObject NVL in NVLd.ReceiverPool)
                    {
                        if (NVL.Properties != null && NVL.Properties.Enabled)
                        {
                            APEnvironment.LanguageModelMgr.RemoveLanguageModelOfObject(nHandle, NVL.Properties.guidTaskStartSlot);
                            APEnvironment.LanguageModelMgr.RemoveLanguageModelOfObject(nHandle, NVL.Properties.guidTaskEndSlot);

                            bRemovedSomething = true;
                        }
                    }
                }
            }

            // When something was removed, the application is queued so that its language model is
            // put again once the current undo compound action ends; the first queued entry
            // subscribes to this project's undo manager, and an application already queued is not
            // added twice.
            if (bRemovedSomething)
            {
                if (_applications.Count == 0)
                {
                    _undoMgr = APEnvironment.ObjectMgr.GetUndoManager(nHandle) as IUndoManager2;
                    if (_undoMgr != null)
                        _undoMgr.AfterEndCompoundAction += new EventHandler(undoMgr_AfterEndCompoundAction);
                }

                if (!_applications.ContainsKey(metaappl.ObjectGuid))
                    _applications.Add(metaappl.ObjectGuid, metaappl.ProjectHandle);
            }
        }

        /// <summary>
        /// Puts the language model of every queued application that still exists, then clears the
        /// queue and unsubscribes, so the next removal starts a fresh subscription.
        /// </summary>
        private static void undoMgr_AfterEndCompoundAction(object sender, EventArgs e)
        {
            // update the language model if undo/redo action is done
            foreach (Guid guidAppl in _applications.Keys)
            {
                int handle = (int)_applications[guidAppl];
                IMetaObject meta = null;
                if (APEnvironment.ObjectMgr.ExistsObject(handle, guidAppl))
                {
                    meta = APEnvironment.ObjectMgr.GetObjectToRead(handle, guidAppl);
                    if (meta != null)
                    {
                        APEnvironment.LanguageModelMgr.PutLanguageModel(meta.Object as ILanguageModelProvider, true);
                    }
                }
            }

            _applications.Clear();
            _undoMgr.AfterEndCompoundAction -= new EventHandler(undoMgr_AfterEndCompoundAction);
        }

        /// <summary>
        /// Is raised before the code is compiled to generate the language model
        /// needly for the size of the data slot and task slots
        /// </summary>
        private static void OnBeforeCompile(object sender, CompileEventArgs e)
        {
            //if a GVL is changed then a whole build is done - but the dependent net var GVLs must be updated before => get dependent GVLs from application
            IApplicationObject2 appl = null;
            // The application being compiled is looked up in the primary project; an empty or
            // unknown GUID leaves appl null.
            if (e.ApplicationGuid != Guid.Empty)
            {
                int projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
                IMetaObject meta = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, e.ApplicationGuid);
                if (meta != null)
                    appl = meta.Object as IApplicationObject2;
            }
            try
            {
                // Set for the duration of the file link update and the model put; the finally
                // block clears it even when an exception escapes.
                s_bBeforeCompile = true;

                // let all GVLs update their file links at least once before a compile so that
                // declaration files of removed GVLs can be deleted
                UpdateFileLinks(appl);

                // Without an application only the file links are updated.
                if (appl == null)
                    return;

                // put actual language model into the language model manager
                APEnvironment.LanguageModelMgr.PutLanguageModel(appl as ILanguageModelProvider, true);
            }
            finally
            {
                s_bBeforeCompile = false;
            }
        }

        /// <summary>
        /// With appl null every GVL updates its file link and no NVL does. With an application,
        /// GVLs directly under it and GVLs without a parent are updated, GVLs under other parents
        /// are skipped, and only NVLs directly under it are updated.
        /// </summary>
        private static void UpdateFileLinks(IApplicationObject2 appl)
        {
            IProject project = APEnvironment.Engine.Projects.PrimaryProject;
            if (project == null)
                return;
            Guid[] guids = APEnvironment.ObjectMgr.GetAllObjects(project.Handle);
            if (guids == null || guids.Length == 0)
                return;
            foreach (Guid guid in guids)
            {
                if (guid == Guid.Empty)
                    continue;
                IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(project.Handle, guid);
                if (typeof(IGVLObject3).IsAssignableFrom(mos.ObjectType))
                {
                    if (mos.ParentObjectGuid != Guid.Empty && appl != null && mos.ParentObjectGuid != appl.MetaObject.ObjectGuid)
                        continue;
                    IMetaObject meta = APEnvironment.ObjectMgr.GetObjectToRead(project.Handle, guid);
                    if (meta != null)
                    {
                        IGVLObject3 gvl = meta.Object as IGVLObject3;
                        gvl.UpdateFileLink();
                    }
                }
                else if (typeof(INVLObject3).IsAssignableFrom(mos.ObjectType))
                {
                    if (appl == null || mos.ParentObjectGuid != appl.MetaObject.ObjectGuid)
                        continue;
                    IMetaObject meta = APEnvironment.ObjectMgr.GetObjectToRead(project.Handle, guid);
                    if (meta != null)
                    {
                        INVLObject3 nvl = meta.Object as INVLObject3;
                        nvl.UpdateFileLink();
                    }
                }
            }
        }

        /// <summary>
        /// The GUID of the GVL for net vars
        /// </summary>
        public Guid NetVarGVLGuid
        {
            get { return _netVarGVLGuid; }
            set { _netVarGVLGuid = value; }
        }

        /// <summary>
        /// Empty as long as no meta object is attached.
        /// </summary>
        public Guid ApplicationGuid
        {
            get
            {
                if (_metaObject != null)
                    return _metaObject.ObjectGuid;
                return Guid.Empty;
            }
        }

        /// <summary>
        /// The GUID of the device containing this application
        /// </summary>
        public virtual Guid DeviceGuid
        {
            // Walks meta stubs upward from the parent and returns the first device's GUID; empty
            // when unattached, when the root is reached without a device, or when a stub is
            // missing.
            get
            {
                if (_metaObject == null)
                    return Guid.Empty;

                IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(_metaObject.ProjectHandle, _metaObject.ParentObjectGuid);
                while (mos != null && !typeof(IDeviceObject).IsAssignableFrom(mos.ObjectType))
                {
                    if (mos.ParentObjectGuid == Guid.Empty)
                        return Guid.Empty;
                    mos = APEnvironment.ObjectMgr.GetMetaObjectStub(mos.ProjectHandle, mos.ParentObjectGuid);
                }
                if (mos != null && typeof(IDeviceObject).IsAssignableFrom(mos.ObjectType))
                    return mos.ObjectGuid;
                return Guid.Empty;
            }
        }

        /// <summary>
        /// The GUID of the next application above this application
        /// </summary>
        public Guid ParentApplicationGuid
        {
            // Starts at the parent, so the result is the nearest application above this one and
            // never itself; empty for a top-level application.
            get
            {
                if (_metaObject == null)
                    return Guid.Empty;

                Guid guidParent = MetaObject.ParentObjectGuid;
                int nProjectHandle = MetaObject.ProjectHandle;
                while (guidParent != Guid.Empty)
                {
                    IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guidParent);
                    if (mos == null)
                        return Guid.Empty;
                    if (typeof(IApplicationObject).IsAssignableFrom(mos.ObjectType))
                        return mos.ObjectGuid;
                    guidParent = mos.ParentObjectGuid;
                }
                return Guid.Empty;
            }
        }

        /// <summary>
        /// Alias of ApplicationName; the false flag of the Obsolete attribute makes use of it a
        /// compiler warning, not an error.
        /// </summary>
        [Obsolete("The name 'Name' is not specific enough, use ApplicationName instead (available in IApplicationObject4)", false)]
        public string Name
        {
            get { return ApplicationName; }
        }

        /// <summary>
        /// Prefers the non-simulation identification where the device offers it; a null device
        /// gives null.
        /// </summary>
        private static ITargetSettings GetTargetSettingsById(IDeviceObject devobj)
        {
            if (devobj == null)
                return null;
            if (devobj is IDeviceObject5)
                return APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById((devobj as IDeviceObject5).DeviceIdentificationNoSimulation);
            return APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(devobj.DeviceIdentification);
        }

        /// <summary>
        /// Without a device, online change counts as supported; otherwise the flag comes from the
        /// target settings of the simulation-aware identification.
        /// </summary>
        private static bool OnlineChangeSupported(int nProjectHandle, Guid guidApplication)
        {
            IDeviceObject device = FindDeviceObject(nProjectHandle, guidApplication);
            if (device == null)
                return true;
            IDeviceIdentification deviceIdentification = device.DeviceIdentification;
            ITargetSettings targetSettings = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(deviceIdentification);
            return LocalTargetSettings.OnlineChangeSupported.GetBoolValue(targetSettings);
        }

        /// <summary>
        /// Checks whether the application may be renamed (targets with a single, fixed application name)
        /// </summary>
        private static bool CanRenameApplication(IMetaObjectStub mos, string stPendingName, out bool bSilentMode)
        {
            // Walks from the parent to the topmost object of the tree and checks that object, not
            // the nearest device. Renaming is restricted only when that root is a device whose
            // target allows exactly one application: an empty fixed name allows any rename, a
            // matching pending name allows it silently, and any other name is refused. Exceptions
            // during the walk allow the rename.
            bSilentMode = false;
            if (mos != null)
            {
                try
                {
                    mos = APEnvironment.ObjectMgr.GetMetaObjectStub(mos.ProjectHandle, mos.ParentObjectGuid);
                    while (mos.ParentObjectGuid != Guid.Empty)
                        mos = APEnvironment.ObjectMgr.GetMetaObjectStub(mos.ProjectHandle, mos.ParentObjectGuid);

                    IDeviceObject device = APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid).Object as IDeviceObject;
                    if (device != null)
                    {
                        ITargetSettings targetSettings = GetTargetSettingsById(device);
                        // With a fixed name "Application", renaming to "Application" returns true
                        // with bSilentMode set, and renaming to "App2" returns false.
                        if (LocalTargetSettings.MaxNumberOfApps.GetIntValue(targetSettings) == 1)
                        {
                            string stFixedName = LocalTargetSettings.FixedAppName.GetStringValue(targetSettings);
                            if (stFixedName == String.Empty)
                                return true;
                            if (stFixedName == stPendingName)
                            {
                                bSilentMode = true;
                                return true;
                            }
                            return false;
                        }
                    }
                }
                catch
                {
                }
            }
            return true;
        }

        /// <summary>
        /// Removes all NetVar language model after the GVL is renamed
        /// </summary>
        /// <param name="sender">Sender Object</param>
        /// <param name="e">Event arguments</param>
        private static void OnObjectRenaming(object sender, ObjectRenamingEventArgs e)
        {
            // get the application object information
            IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);

            // Only renames of application objects are checked; other objects pass through
            // unchanged.
            Debug.Assert(mos != null);

            if (typeof(IApplicationObject).IsAssignableFrom(mos.ObjectType))
            {
                bool bDoIt = false;
                bool bSilentMode;

                if (CanRenameApplication(mos, e.NewName, out bSilentMode))
                {
                    // The confirmation prompt appears only in the primary project on targets that
                    // support online change, and silent mode skips it; any answer other than Yes
                    // cancels with CancelledByUserException.
                    if (APEnvironment.Engine.Projects.PrimaryProject.Handle == mos.ProjectHandle
                        && OnlineChangeSupported(mos.ProjectHandle, mos.ObjectGuid))
                    {
                        string s = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "PromptRenameApplication");

                        if (!bSilentMode && APEnvironment.MessageService.Prompt(s, PromptChoice.YesNo, PromptResult.No,
                            "PromptRenameApplication", mos, e.NewName) != PromptResult.Yes)
                        {
                            e.Cancel(new CancelledByUserException());

                        }
                        else
                            bDoIt = true; // answered yes
                    }
                    else
                        bDoIt = true;

                    // An accepted rename forces a full rebuild and clears the application's
                    // download context.
                    if (bDoIt)
                    {
                        // force rebuild all (NetVars!!)
                        APEnvironment.LanguageModelMgr.ForceRebuildAll(mos.ObjectGuid);
                        APEnvironment.LanguageModelMgr.ClearDownloadContext(mos.ObjectGuid);

                    }
                }
                else
                {
                    string s = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ErrorRenameApplicationNotAllowed");
                    // A refused name cancels the rename with a localized error.
                    e.Cancel(new Exception(s));
                }
            }
        }

        /// <summary>
        /// Returns the tasks of the first task configuration child found; an empty array when there
        /// is none or when unattached.
        /// </summary>
        private ITaskObject[] GetTasks()
        {
            if (_metaObject == null)
                return new ITaskObject[] { };

            foreach (Guid guid in _metaObject.SubObjectGuids)
            {
                IMetaObjectStub mo = APEnvironment.ObjectMgr.GetMetaObjectStub(_metaObject.ProjectHandle, guid);
                if (typeof(ITaskConfigObject).IsAssignableFrom(mo.ObjectType))
                {
                    IMetaObject meta = APEnvironment.ObjectMgr.GetObjectToRead(_metaObject.ProjectHandle, guid);
                    return (meta.Object as ITaskConfigObject).Tasks;
                }
            }
            return new ITaskObject[] { };
        }

        #endregion

        #region OverrideTargetMemorySizes

        /// <summary>
        /// Should the target memory size be overriden?
        /// </summary>
        public bool OverrideTargetMemorySizes
        {
            get { return _bOverrideTargetMemorySizes; }
            set { _bOverrideTargetMemorySizes = value; }
        }

        /// <summary>
        /// Input size to be allocated during project compiling.
        /// </summary>
        public int TargetInputSize
        {
            get { return _nTargetInputSize; }
            set { _nTargetInputSize = value; }
        }

        /// <summary>
        /// Output size to be allocated during project compiling.
        /// </summary>
        public int TargetOutputSize
        {
            get { return _nTargetOutputSize; }
            set { _nTargetOutputSize = value; }
        }

        /// <summary>
        /// Memory size to be allocated during project compiling.
        /// </summary>
        public int TargetMemorySize
        {
            get { return _nTargetMemorySize; }
            set { _nTargetMemorySize = value; }
        }

        /// <summary>
        /// Specifies if the user has permission to change the static memory
        /// </summary>
        public bool AllowUserDefinedStaticSize
        {
            get { return _bAllowUserDefinedStaticSize; }
            set { _bAllowUserDefinedStaticSize = value; }
        }

        /// <summary>
        /// Size of memory to be allocated during project compiling for the static segment (but not for the retain segment) of the target.
        /// </summary>
        public int TargetStaticSize
        {
            // Reads 0 and ignores writes while the permission is off; with it on, setting 1024
            // stores and then reads 1024. Turning the permission off later hides the stored value
            // until it is turned on again.
            get { return AllowUserDefinedStaticSize ? _nTargetStaticSize : 0; }
            set { if (AllowUserDefinedStaticSize) _nTargetStaticSize = value; }
        }

        #endregion

        #region SimulationModeApplication
        public string TargetApplicationName
        {
            // Empty when unattached.
            get { return _metaObject != null ? _metaObject.Name : String.Empty; }
        }

        /// <summary>
        /// Adds the prefix whenever the device implements IDeviceObject4, regardless of simulation
        /// mode: device "PLC" and application "App" give "Sim.PLC.App". Longer results are cut to
        /// their first 49 characters.
        /// </summary>
        public string SimulationApplicationName
        {
            get
            {
                string stAppName = TargetApplicationName;
                if (DeviceGuid != Guid.Empty)
                {
                    IMetaObject devM = APEnvironment.ObjectMgr.GetObjectToRead(_metaObject.ProjectHandle, DeviceGuid);
                    if (devM != null)
                    {
                        IDeviceObject4 devObj = devM.Object as IDeviceObject4;
                        if (devObj != null)
                        {
                            string stAppNameSim = "Sim." + devObj.MetaObject.Name + "." + stAppName;
                            if (stAppNameSim.Length > APP_MAX_LENGTH_OF_APPLICATION_NAME-1)
                                return stAppNameSim.Substring(0, APP_MAX_LENGTH_OF_APPLICATION_NAME-1);
                            return stAppNameSim;
                        }
                    }
                }
                return stAppName;
            }
        }

        /// <summary>
        /// Same naming, but only while the device is in simulation mode, otherwise the plain meta
        /// object name; DeviceGuid is empty when unattached, so the device lookup is skipped then.
        /// </summary>
        public string ApplicationName
        {
            get
            {
                string stAppName = _metaObject == null ? String.Empty : _metaObject.Name;
                if (DeviceGuid != Guid.Empty)
                {
                    IMetaObject devM = APEnvironment.ObjectMgr.GetObjectToRead(_metaObject.ProjectHandle, DeviceGuid);
                    if (devM != null)
                    {
                        IDeviceObject4 devObj = devM.Object as IDeviceObject4;
                        if (devObj != null && devObj.SimulationMode)
                        {
                            string stAppNameSim = "Sim." + devObj.MetaObject.Name + "." + stAppName;
                            if (stAppNameSim.Length > APP_MAX_LENGTH_OF_APPLICATION_NAME-1)
                                return stAppNameSim.Substring(0, APP_MAX_LENGTH_OF_APPLICATION_NAME-1);
                            return stAppNameSim;
                        }
                    }
                }
                return stAppName;
            }
        }
        #endregion

        #region MemorySettingsProvider

        /// <summary>
        /// Update is necessary (use changes of auto memory plugin)
        /// </summary>
        /// <param name="memorySettings"></param>
        public void UpdateMemorySettings(IMemorySettings memorySettings)
        {
            // Forwards only when a provider GUID is set; failures are written to the debug output
            // and not rethrown.
            if (this._memSettingsGuid == Guid.Empty)
                return;

            try
            {
                APEnvironment.CreateMemorySettingsProvider(this._memSettingsGuid).UpdateMemorySettings(memorySettings);
            }
            catch (Exception ex)
            {
                Debug.WriteLine("Problem during ApplicationObject.UpdateMemorySettings: " + ex.Message);
            }
        }

        public Guid MemorySettingsProvider
        {
            get { return _memSettingsGuid; }
            set { _memSettingsGuid = value; }
        }
        #endregion

        #region IGenericInterfaceExtensionProvider Members

        public void RaiseEvent(string stEvent, XmlDocument eventData)
        {
            if (this._baseGenericInterfaceExtensionProvider != null)
                this._baseGenericInterfaceExtensionProvider.RaiseEvent(stEvent, eventData);
            else
                throw new NotImplementedException();
        }

        public void AttachToEvent(string stEvent, GenericEventDelegate callback)
        {
            if (this._baseGenericInterfaceExtensionProvider != null)
                this._baseGenericInterfaceExtensionProvider.AttachToEvent(stEvent, callback);
            else
                throw new NotImplementedException();
        }

        public void DetachFromEvent(string stEvent, GenericEventDelegate callback)
        {
            if (this._baseGenericInterfaceExtensionProvider != null)
                this._baseGenericInterfaceExtensionProvider.DetachFromEvent(stEvent, callback);
            else
                throw new NotImplementedException();
        }

        /// <summary>
        /// Only the two memory settings functions are offered; a null name throws
        /// ArgumentNullException.
        /// </summary>
        public bool IsFunctionAvailable(string stFunction)
        {
            if (stFunction == null)
                throw new ArgumentNullException("stFunction");

            switch (stFunction)
            {
                case GenericMethods.MemorySettingsProviderGetter:
                case GenericMethods.MemorySettingsProviderSetter:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Both arguments are checked even for the getter, which ignores the data; unknown names
        /// throw NotImplementedException.
        /// </summary>
        public XmlDocument CallFunction(string stFunction, XmlDocument functionData)
        {
            if (stFunction == null)
                throw new ArgumentNullException("stFunction");
            if (functionData == null)
                throw new ArgumentNullException("functionData");


            switch (stFunction)
            {
                case GenericMethods.MemorySettingsProviderGetter:
                    {
                        return this.GenericGetMemorySettingsImpl();
                    }
                case GenericMethods.MemorySettingsProviderSetter:
                    {
                        return this.GenericSetMemorySettingsImpl(functionData);
                    }

                default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// The result is a single Output element with the provider GUID as text in XmlConvert
        /// format.
        /// </summary>
        private XmlDocument GenericGetMemorySettingsImpl()
        {
            XmlDocument result = new XmlDocument();
            result.AppendChild(result.CreateElement("Output"));
            result.DocumentElement.InnerText = XmlConvert.ToString(this.MemorySettingsProvider);
            return result;
        }

        private XmlDocument GenericSetMemorySettingsImpl(XmlDocument param)
        {
            // Parses the document element's text; a malformed GUID makes XmlConvert.ToGuid throw
            // FormatException. The setter returns no document.
            Guid memSettingsGuid = XmlConvert.ToGuid(param.DocumentElement.InnerText);
            this.MemorySettingsProvider = memSettingsGuid;
            return null;
        }

        /// <summary>
        /// Names shared by IsFunctionAvailable and CallFunction, so both accept exactly the same
        /// strings.
        /// </summary>
        private static class GenericMethods
        {
            public const string MemorySettingsProviderGetter = "getMemorySettingsProvider";
            public const string MemorySettingsProviderSetter = "setMemorySettingsProvider";
        }


        #endregion

        #region IApplicationObject4 Members

        /// <summary>
        /// Created lazily from the owning device. In simulation mode a new instance is returned on
        /// every read and nothing is cached, so _bootAppSettings stays null while simulating;
        /// outside simulation the first instance is cached and reused.
        /// </summary>
        public IBootApplicationSettings BootApplicationSettings
        {
            get
            {
                if (_bootAppSettings == null)
                {
                    IDeviceObject4 device4 = FindDeviceObject(_metaObject.ProjectHandle, _metaObject.ParentObjectGuid) as IDeviceObject4;
                    if (device4 != null && device4.SimulationMode)
                        return new BootApplicationSettings(device4);

                    _bootAppSettings = new BootApplicationSettings(device4);
                }
                return _bootAppSettings;
            }
        }

        /// <summary>
        /// Is an application stored on the target?
        /// </summary>
        public bool TargetSupportsBootApplicationOnDownload
        {
            // Reads the flag from the target settings of the simulation-aware identification;
            // TargetSupportsBootApplicationOnOnlineChange below does the same for its own flag.
            get
            {
                IDeviceObject dev = FindDeviceObject(_metaObject.ProjectHandle, _metaObject.ParentObjectGuid);
                ITargetSettings targetSettings = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(dev.DeviceIdentification);
                return LocalTargetSettings.BootProjectOnDownloadTag.GetBoolValue(targetSettings);
            }
        }

        public bool TargetSupportsBootApplicationOnOnlineChange
        {
            get
            {
                IDeviceObject dev = FindDeviceObject(_metaObject.ProjectHandle, _metaObject.ParentObjectGuid);
                ITargetSettings targetSettings = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(dev.DeviceIdentification);
                return LocalTargetSettings.SupportBootProjectOnOnlineChange.GetBoolValue(targetSettings);
            }
        }

        /// <summary>
        /// Always reports false without creating anything.
        /// </summary>
        public bool CreateBootProjectWithParent(bool bUserCommand)
        {
            return false;
        }

        /// <summary>
        /// Always true for this object type.
        /// </summary>
        public bool OnlineChangePossible
        {
            get { return true; }
        }

        public bool KeepApplicationOnParentOnlineChange
        {
            get { return _bKeepOnParentOnlineChange; }
            set { _bKeepOnParentOnlineChange = value; }
        }

        #endregion

        #region IApplicationObject5 Members

        /// <summary>
        /// The following members are fixed capability flags with constant values.
        /// </summary>
        public bool ShowPropertiesDialog { get { return true; } }

        #endregion

        #region IApplicationObject6 members
        public bool ExcludeFromBuildEnabled { get { return true; } }
        public bool ExternalEnabled { get { return false; } }
        #endregion

        #region IApplicationObject7 members
        public bool EnableSystemCallEnabled { get { return false; } }
        public bool LinkAlwaysEnabled { get { return false; } }
        public bool CompilerDefinesEnabled { get { return true; } }
        #endregion

        #region IApplicationObject8 Members

        [DefaultSerialization("StopParentAppsOnException")]
        [StorageVersion("3.5.12.0")]
        [StorageDefaultValue(false)]
        public bool StopParentAppsOnException
        {
            // Null reads as false.
            get
            {
                if (this._bStopParentAppsOnExceptions == null)
                    return false;
                return this._bStopParentAppsOnExceptions.Value;
            }
            set
            {
                this._bStopParentAppsOnExceptions = value;
            }
        }

        #endregion

        #region IApplicationObject9

        public bool UndefinesEnabled { get { return true; } }

        public virtual ILanguageModel GetStructuredLanguageModel(ILanguageModelBuilder lmbuilder)
        {
            if (lmbuilder == null)
                throw new ArgumentNullException("lmbuilder");

            if (_metaObject == null)
                throw new InvalidOperationException("This object does not belong to a meta object.");

            if (!APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 6, 0))
                return null;

            ILanguageModel lm = lmbuilder.CreateLanguageModelOfXml(GetLanguageModel(), null);
            if (lm == null)
                return null;

            //Adopt project settings for xml

            ILMApplication2 lmAppl2 = lm.LMApplication as ILMApplication2;
            if (lmAppl2 != null && OverrideTargetMemorySizes)
            {
                lmAppl2.TargetInputSize = TargetInputSize;
                lmAppl2.TargetOutputSize = TargetOutputSize;
                lmAppl2.TargetMemorySize = TargetMemorySize;
                ILMApplication4 lmAppl4 = lm.LMApplication as ILMApplication4;
                if (lmAppl4 != null)
                    lmAppl4.TargetStaticSize = TargetStaticSize;
            }
            ILMApplication3 lmAppl3 = lm.LMApplication as ILMApplication3;
            if (lmAppl3 != null)
                lmAppl3.GenerateContent = DownloadApplicationContent;

            // The breakpoint logging library is adjusted as a side effect of every build of the
            // structured model.
            InsertBPLoggingLibIfRequired(ApplicationGuid);

            return lm;
        }

        //needed for Breakpoint- and Execution point logging
        private void InsertBPLoggingLibIfRequired(Guid appGuid)
        {
            // Only top-level applications handle the logging library. With execution point logging
            // on, the placeholder library is loaded; otherwise it is resolved and then unloaded,
            // and exceptions in either path are ignored.
            if (ParentApplicationGuid != Guid.Empty)
                return;

            try
            {
                int projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
                string stLIBPlaceholderName = "BreakpointLogging";
                string stLIBPlaceholder = "Breakpoint Logging Functions, * (PELTELOR - Smart Software Solutions GmbH)";

                if (APEnvironment.LanguageModelMgr.ExecutionpointLoggingEnabled(appGuid))
                {
                    APEnvironment.LibraryLoader.LoadPlaceholderLibrary(stLIBPlaceholderName, stLIBPlaceholder, projectHandle, appGuid, Guid.Empty, true);
                }
                else
                {
                    string stLocation;
                    bool bFreshlyAdded;
                    APEnvironment.LibraryLoader.ResolvePlaceholderLibrary(projectHandle, appGuid, stLIBPlaceholderName, stLIBPlaceholder, false,
                        APEnvironment.LibraryLoader.DefaultPlaceholderResolverTypeGuid, out stLocation, out bFreshlyAdded);
                    APEnvironment.LibraryLoader.UnloadSystemPlaceholderLibrary(stLIBPlaceholderName, projectHandle, appGuid, Guid.Empty);
                }
            }
            catch
            {
            }

        }
        #endregion

        #region IRefactoringCommandContext members

        /// <summary>
        /// Only rename refactorings are supported.
        /// </summary>
        public bool Supports(Type operation)
        {
            if (typeof(IRefactoringRenameOperation).IsAssignableFrom(operation))
                return true;
            
            return false;
        }

        public bool Perform(RefactoringExecutionPerformerEventArgs refactoringEvent, ICrossRefCollection crossReferences)
        {
            // Performs nothing and reports false.
            return false;
        }

        /// <summary>
        /// CanRenameApplication is called with an empty pending name, so on a one-application
        /// target with a non-empty fixed name the result is None; otherwise the application's GUID
        /// and name describe the context.
        /// </summary>
        public RefactoringContextType GetRefactoringContext(out Guid signatureGuid, out string stDescription)
        {
            bool bSilentModeNotAllowed;
            if (_metaObject != null && CanRenameApplication(APEnvironment.ObjectMgr.GetMetaObjectStub(_metaObject.ProjectHandle, _metaObject.ObjectGuid), "", out bSilentModeNotAllowed))
            {
                signatureGuid = this._metaObject.ObjectGuid;
                stDescription = this._metaObject.Name;
                return RefactoringContextType.ObjectProvidingLanguageModel;
            }
            signatureGuid = Guid.Empty;
            stDescription = String.Empty;
            return RefactoringContextType.None;
        }

        #endregion
    }

}

namespace PELTELOR.ElreVia.ApplicationObject
{
	/// <summary>
	/// object with transient property
	/// </summary>
	[TypeGuid("{6C18428F-9489-4435-BFC1-E25CB7497787}"), StorageVersion("3.3.0.0")]
	public class HiddenAndTransientApplicationObject : ApplicationObject, PELTELOR.ElreVia.Core.Objects.ITransientObject, PELTELOR.ElreVia.Core.Objects.IHiddenObject
	{
		/// <summary>
		/// default constructor
		/// </summary>
        public HiddenAndTransientApplicationObject() : base() { }
	}


	/// <summary>
	/// object with hidden property
	/// </summary>
	[TypeGuid("{B6BB8495-F8DE-43C6-B51E-F5AE5811EAE0}"),StorageVersion("3.5.0.0")]
	public class HiddenApplicationObject : ApplicationObject, PELTELOR.ElreVia.Core.Objects.IHiddenObject
	{
		/// <summary>
		/// default constructor
		/// </summary>
		public HiddenApplicationObject() : base() { }
	}

}
