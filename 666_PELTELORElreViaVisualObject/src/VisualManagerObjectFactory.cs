/*
 * Creates visualization manager objects and sets them up when they are inserted into a project,
 * and stores background-image settings for each device. The factory supplies the name, icons and
 * wizard page. Its ObjectCreated opens the new object for modification and fills its view settings
 * from the owning application's target settings. It can add web and target clients, adjusts
 * project-level overlay and property-handling flags, writes the object back in a finally block,
 * and then merges the symbol libraries chosen in the wizard. VisualizationTargetProperties derives
 * a device's hotkeys from target settings and caches them until the device changes.
 * BackImageStorageHelper moves background-image fields between view settings and a
 * BackImageStorage list, keyed by device id and type.
 */
#region Using

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.VisualObject.Hotkeys;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualStyles;
using VisualMessage = PELTELOR.ElreVia.VisualElem.VisualMessage;

#endregion

namespace PELTELOR.ElreVia.VisualObject
{
    #region VisualizationTargetProperties

    /// <summary>
    /// Holds the hotkey provider for the device that owns the parent manager. The provider is
    /// serialized and deep-duplicated with the object, and it is rebuilt on demand whenever the
    /// cached value is null.
    /// </summary>
    [TypeGuid("{997FEDBB-1888-4256-B61C-2933D8056BFD}")]
    [StorageVersion("3.3.1.0")]
    public class VisualizationTargetProperties : GenericObject2, IVisualizationTargetProperties3
    {
        /// <summary>
        /// Parent manager whose meta object and owning device are used to resolve hotkeys and
        /// target constraints; both lookups dereference it.
        /// </summary>
        private VisualManagerObject _parentObject;
        
        /// <summary>
        /// Cached hotkey provider; null means not yet determined or reset, and AvailableHotkeys
        /// then determines it again on its next access.
        /// </summary>
        [DefaultSerialization("AvailableKeys")]
        [StorageVersion("3.3.1.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private DeviceBasedHotkeysProvider _deviceHotkeysProvider;

        #region Construction / destruction

        /// <summary>
        /// Leaves the parent unset, so ParentObject has to be assigned before
        /// AvailableTargetConstraints is used, otherwise that getter dereferences null.
        /// </summary>
        public VisualizationTargetProperties()
        {
        }

        public VisualizationTargetProperties(VisualManagerObject vmoParent)
        {
            if (vmoParent == null)
            {
                throw new ArgumentNullException("vmoParent"); 
            }
            _parentObject = vmoParent;
        }

        #endregion

        public VisualManagerObject ParentObject
        {
            get
            {
                return _parentObject;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("ParentObject");
                }
                _parentObject = value;
            }
        }
        #region help methods


        /// <summary>
        /// Keeps the cached provider only while it still fits the new device identification; a null
        /// identification also drops it. With no cached provider, nothing changes, and the next
        /// AvailableHotkeys access rebuilds lazily.
        /// </summary>
        internal void ResetIfNecessary(IDeviceIdentification devIdentNew)
        {
            if (_deviceHotkeysProvider != null)
            {
                if (devIdentNew == null || !_deviceHotkeysProvider.IsValidForDeviceIdentification(devIdentNew))
                {
                    Reset();
                }
            }
        }

        private void Reset()
        {
            _deviceHotkeysProvider = null;
        }

        private void Rebuild()
        {
            DetermineHotkeys(); 
        }

        /// <summary>
        /// Unlike the lazy AvailableHotkeys getter, this determines the hotkeys immediately, so any
        /// exception from DetermineHotkeys reaches the caller and the cache stays null.
        /// </summary>
        public  void Refresh()
        {
            Reset();
            Rebuild();
        }

        /// <summary>
        /// Resolves the owning device of the parent, reads that device object to get its
        /// identification, and parses the hotkeys from the device's target settings into the cache.
        /// Throws InvalidOperationException when the parent has no meta object or no owning device.
        /// </summary>
        private void DetermineHotkeys()
        {
            if (_parentObject.MetaObject == null)
            {
                throw new InvalidOperationException("Cannot determine AvailableHotkeys without a MetaObject");
            }
            IMetaObjectStub devObj = _parentObject.GetOwningDevice();
            if (devObj == null)
            {
                throw new InvalidOperationException("Cannot determine AvailableHotkeys without a parent device");
            }
            // The owning device is opened read-only through its project handle and object guid;
            // the object it returns is then cast to IDeviceObject to reach the identification.
            var dob = ((IObjectManager)APEnvironment.ObjectMgr).GetObjectToRead(devObj.ProjectHandle, devObj.ObjectGuid);
            IDeviceIdentification devIdent =
                ((IDeviceObject) dob.Object).DeviceIdentification;

            _deviceHotkeysProvider = DetermineHotkeysByDeviceId(devIdent);
        }

        /// <summary>
        /// Does not touch the cache, so it serves both DetermineHotkeys and
        /// AvailableHotkeysByDeviceId for any device identification.
        /// </summary>
        private DeviceBasedHotkeysProvider DetermineHotkeysByDeviceId(IDeviceIdentification devIdent)
        {
            var targetSettings =
                APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(devIdent);
            var tsParser = new TargetsettingsHotkeysParser(targetSettings, devIdent);
            return tsParser.ParseTargetSettings();
        }

        #endregion

        #region Implementation of IVisualizationTargetProperties2

        /// <summary>
        /// Lazily fills the cache. If determination throws for any reason, a new
        /// AllStandardKeysHotkeyProvider is returned without caching it, so the next access tries
        /// the device lookup again.
        /// </summary>
        public IAvailableHotkeysProvider AvailableHotkeys
        {
            get
            {
                if (_deviceHotkeysProvider == null)
                {
                    try
                    {
                        DetermineHotkeys();
                    }
                    catch (Exception exc)
                    {
                        Debug.WriteLine("Problems during determination of the AvailableHotkeys: " + exc.Message);
                        return new AllStandardKeysHotkeyProvider();
                    }
                }
                return _deviceHotkeysProvider;
            }
        }

        
        #endregion

        #region Implementation of IVisualizationTargetConstraints

        /// <summary>
        /// Builds a new VisualizationTargetsettings from the parent's meta object on every access;
        /// nothing is cached here.
        /// </summary>
        public IAvailableTargetConstraintsProvider AvailableTargetConstraints
        {
            get
            {
                if (_parentObject.MetaObject == null)
                {
                    throw new InvalidOperationException("Cannot determine AvailableTargetConstraints without a MetaObject");
                }
                return new VisualizationTargetsettings(_parentObject.MetaObject);
            }
        }
        #endregion
        
        #region Implementation of IVisualizationTargetProperties3

        /// <summary>
        /// Parses hotkeys for the given device without replacing the cached provider of the owning
        /// device; each call parses afresh.
        /// </summary>
        public IAvailableHotkeysProvider AvailableHotkeysByDeviceId(IDeviceIdentification deviceId)
        {
            return DetermineHotkeysByDeviceId(deviceId);
        }

        #endregion
    }

    #endregion VisualizationTargetProperties

    #region VisualManagerObjectFactory

    /// <summary>
    /// This class creates instances of <see cref="VisualManagerObject"/>.
    /// </summary>
    [TypeGuid("{03E744DB-FA4E-4651-A932-0696D74D306E}")]
    public class VisualManagerObjectFactory : IObjectFactory, IObjectFactory2
    {
        #region Member

        /// <summary>
        /// Batch argument recognized by ObjectCreated_DetermineArguments; it must match exactly,
        /// since the comparison is ordinal and case-sensitive.
        /// </summary>
        private const string PREVENT_TARGETCLIENT = "PreventInsertOfTargetClient";
        private const string PREVENT_WEBCLIENT = "PreventInsertOfWebClient";
        /// <summary>
        /// One wizard page instance backs both WizardPage and ObjectNameControl. ObjectCreated
        /// reads it again for the symbol libraries selected before creation.
        /// </summary>
        VisualManagerWizardPage _wizard = new VisualManagerWizardPage();

        #endregion

        #region Implementation of IObjectFactory

        public Guid Namespace
        {
            get { return Guids.VisualNamespace; }
        }

        /// <summary>
        /// Looked up from resources on each access, so the name follows the current resource
        /// language.
        /// </summary>
        public string Name
        {
            get { 
                return APEnvironment.Engine.ResourceManager.GetString(
                    typeof(Strings), "VisualManagerObjectName"); }
        }

        public string Description
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetString(
                    typeof(Strings), "VisualManagerObjectDescription");
            }
        }

        public Icon SmallIcon
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.VisualObject.Resources.VisualManagerSmall.ico");
            }
        }

        public Icon LargeIcon
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.VisualObject.Resources.VisualManagerLarge.ico");
            }
        }

        public Control WizardPage
        {
            get
            {
                return _wizard;
            }
        }

        public Control ObjectNameControl
        {
            get
            {
                return _wizard.ObjectNameControl;
            }
        }

        /// <summary>
        /// Fixed text, unlike Name, which comes from resources.
        /// </summary>
        public string ObjectBaseName
        {
            get
            {
                return "Visualization Manager";
            }
        }

        public IObject Create()
        {
            return new VisualManagerObject();
        }

        /// <summary>
        /// Batch arguments are not used when constructing the object; ObjectCreated reads them
        /// after insertion instead.
        /// </summary>
        public IObject Create(string[] stBatchArguments)
        {
            return Create();
        }

        /// <summary>
        /// Passes an empty argument list, so neither the web client nor the target client is
        /// suppressed.
        /// </summary>
        public void ObjectCreated(int nProjectHandle, Guid guidObject)
        {
            ObjectCreated(nProjectHandle, guidObject, new string[0]);
        }

        public bool AcceptsParentObject(IObject parentObject)
        {
            return ManagerCommon.AcceptsParentObject(parentObject);
        }

        public Type ObjectType
        {
            get
            {
                return typeof(VisualManagerObject);
            }
        }

        public Type[] EmbeddedObjectTypes
        {
            get { return null; }
        }

        #endregion

        #region Implementation of IObjectFactory2

        /// <summary>
        /// Produces no batch arguments, and AssignBatchArgumentsToWizardPage does nothing, so
        /// wizard state is not carried through batch creation.
        /// </summary>
        public string[] CreateBatchArgumentsFromWizardPage(Control wizardPage)
        {
            return new string[0];
        }

        public void AssignBatchArgumentsToWizardPage(Control wizardPage, string[] stsArguments)
        {
        }

        #endregion

        #region help methods

        /// <summary>
        /// Replaces the stored style with the highest available version of the same library from
        /// the same vendor. It acts only when that vendor equals the default vendor, which OEM
        /// customization can override. Style strings are split on comma and parentheses into
        /// library name, version and vendor.
        /// </summary>
        private void SetToUpdatedStyleIfPossible(IVisualManagerViewSettings5 viewSettings)
        {
            List<IStyleListItem> allAvailableStyles = 
                new List<IStyleListItem>(
                    APEnvironment.StyleListHelper.GetAllAvailableStyles(viewSettings.VisualizationStyle, true, false, true));
            string[] vsSplitted = viewSettings.VisualizationStyle.Split(',', '(', ')');
            
            // Compared in lowercase, and the OEM value is lowercased as well, so the vendor match
            // ignores case.
            string startsWithVendor = "elrevia";
            if (APEnvironment.Engine.OEMCustomization.HasValue("Visualization", "VisuManagerDefaultStyleVendor"))
            {
                startsWithVendor = APEnvironment.Engine.OEMCustomization.GetStringValue("Visualization", "VisuManagerDefaultStyleVendor").ToLower();
            }
            
            // Fewer than three fields means the string is not in library/version/vendor form, and
            // the default style is kept unchanged.
            if (vsSplitted.Count() >= 3)
            {   
                string vsLibName = vsSplitted[0];
                Version vsVersion;
                Version.TryParse(vsSplitted[1].Trim(), out vsVersion);
                string vsVendor = vsSplitted[2].ToLower();

                // One specific vendor string is treated as the default vendor, so styles stored
                // under it can still be upgraded.
                if (vsVendor == "3s-smart software solutions gmbh")
                {
                    vsVendor = "elrevia";
                }
                
                if (vsVendor == startsWithVendor)  
                {
                    // vsVersion is raised with each better match, so the result is the highest
                    // version in the list, not merely the last entry newer than the original.
                    foreach (IStyleListItem styleListItem in allAvailableStyles)
                    {
                        string[] nextSplitted = styleListItem.DisplayNameToStore.Split(',', '(', ')');
                        string nextInLibName = nextSplitted[0];
                        Version nextInVersion;
                        Version.TryParse(nextSplitted[1].Trim(), out nextInVersion);
                        string nextInVendor = nextSplitted[2].ToLower();

                        // The strict comparison keeps the current style when an available one has
                        // the same version.
                        if (nextInLibName == vsLibName && nextInVendor == vsVendor && nextInVersion > vsVersion)
                        {
                            vsVersion = nextInVersion;
                            viewSettings.VisualizationStyle = styleListItem.DisplayNameToStore;
                        }
                    }
                }
            }
        }
        #endregion

        #region ObjectCreated

        /// <summary>
        /// The object is opened for modification and written back in finally even if a step throws.
        /// The symbol-library merge after the finally block runs only when no exception occurred.
        /// Each view-settings interface version is probed separately, so older implementations
        /// receive only the defaults they support.
        /// </summary>
        public void ObjectCreated(int nProjectHandle, Guid guidObject, string[] stsArguments)
        {
            bool bPreventTargetClient;
            bool bPreventWebClient;

            // Both flags default to false unless the matching argument is present.
            ObjectCreated_DetermineArguments(stsArguments, out bPreventTargetClient, out bPreventWebClient);

            IMetaObject metaObj = APEnvironment.ObjectMgr.GetObjectToModify(nProjectHandle, guidObject);
            try
            {
                IVisualManagerObject vmo = metaObj.Object as IVisualManagerObject;
                Debug.Assert(vmo != null, "vmo != null");

                // All target-dependent defaults below come from the target settings reached
                // through the new object's stub.
                var vts = new VisualizationTargetsettings(APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guidObject));
                //Visu Manager general
                IVisualManagerViewSettings5 v5 = vmo.ViewSettings as IVisualManagerViewSettings5;
                if (v5 != null)
                {
                    // The target's default style is set first, then upgraded to the newest
                    // matching library version if one is available.
                    v5.VisualizationStyle = Utilities.GetStyleDefaultValue(vts);
                    SetToUpdatedStyleIfPossible(v5);
                }
                
                //Maximum number of clients
                IVisualManagerViewSettings6 v6 = vmo.ViewSettings as IVisualManagerViewSettings6;
                if (v6 != null) 
                { 
                    bool bDummypropVisible;
                    bool bDummypropReadOnly;
                    // Only the client count is used; the visibility and read-only outputs are
                    // discarded.
                    v6.MaxNumOfClients = vts.MaxNumberOfClient(out bDummypropVisible, out bDummypropReadOnly);
                }

                IVisualManagerViewSettings9 v9 = vmo.ViewSettings as IVisualManagerViewSettings9;
                if (v9 != null)
                {  
                    v9.TouchHandlingActive = vts.MultitouchSupport;  
                    v9.KeypadDialog = vts.DialogSettings_KeypadPreset;
                    v9.NumpadDialog = vts.DialogSettings_NumpadPreset;
                    v9.InputWithLimitsDialog = vts.DialogSettings_InputWithLimitPreset;
                }

                IVisualManagerViewSettings10 v10 = vmo.ViewSettings as IVisualManagerViewSettings10;
                if (v10 != null)
                {
                    // Semi-transparent drawing depends on the device and on the visualizations
                    // already present; updating color variables after activation is tied to the
                    // same result.
                    v10.SemiTransparentDrawingActive = Utilities.CheckDeviceSupportSemiTransparencyConsideringCurrentVisualizations(vmo);
                    v10.UpdateColorvariablesAfterActivationDone = v10.SemiTransparentDrawingActive;

                    v10.TransferSvgAndConvertedImages = Utilities.GetTransferSvgAndConvertedImagesDefaultValue(vmo);
                }
                
                ObjectCreated_AddClients(nProjectHandle, guidObject, bPreventTargetClient, bPreventWebClient, vmo, vts);
                
                // Unicode string usage is initialized only when the new object belongs to the
                // primary project.
                if (APEnvironment.Engine.Projects.PrimaryProject != null &&
                    metaObj.ProjectHandle == APEnvironment.Engine.Projects.PrimaryProject.Handle)
                {
                   Utilities.InitUseUnicodeStrings(vts, metaObj);  
                }

                CheckFontDowloadSettingsAndUpdateObject(vts, vmo);

                // Overlay is switched on only when it is usable, this is the first manager, and no
                // application disables it by default. It is switched off for the first manager
                // when an application disables it. For any later manager, the project's overlay
                // setting is left as it is.
                bool disabledByTarget = CheckTargetSettingDisableOverlayByDefault(nProjectHandle);
                var vpsp = new VisualProjectSettingsProvider();
                if(Utilities.IsOverlayUsable() && IsFirstVisuManagerInProject(nProjectHandle) && !disabledByTarget)
                {
                    vpsp.UseOverlay = true;
                }else if (IsFirstVisuManagerInProject(nProjectHandle) & disabledByTarget)
                {
                    vpsp.UseOverlay = false;
                }
                // The first manager takes property handling straight from its target; later
                // managers reconcile the target with the existing project-wide option instead.
                if (IsFirstVisuManagerInProject(nProjectHandle))
                {
                    vpsp.UsePropertyHandling = vts.GeneralPropertySupport;
                }
                else
                {
                    AdjustDefineUsePropertyHandling(vts.GeneralPropertySupport, guidObject, vpsp);
                   
                }


                // Restores background-image fields previously stored for the parent device, when
                // the view settings support them.
                if (vmo.ViewSettings is IVisualManagerViewSettings17)
                {
                    BackImageStorageHelper.LoadAndSetBackImageStatic(vmo);
                }

                (vmo.ViewSettings as IVisualManagerViewSettingsUpdateAfterObjectCreated)?.UpdateAfterCreation(nProjectHandle, guidObject);

            }
            finally 
            {
                 // Commits the modified object; reached on both success and failure of the steps
                 // above.
                 APEnvironment.ObjectMgr.SetObject(metaObj, true, null);
            }

             //merge symbols here, because of verifying at project level
             Common.MergeSymbolLibrarysInLibraryManager(_wizard.VisuSymbolLibraryInfos, true);

        }

        /// <summary>
        /// True as soon as any application in the project has target settings that disable overlay
        /// by default; a project with no applications gives false.
        /// </summary>
        private static bool CheckTargetSettingDisableOverlayByDefault(int nProjecthandle)
        {
            IEnumerable<IMetaObjectStub> applications = Utilities.GetAllApplications(nProjecthandle);

            foreach (var application in applications)
            {
                var vts = new VisualizationTargetsettings(application);
                if (vts.TargetVisuDisableOverlayByDefault)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// True only when exactly one visualization manager is found in the project.
        /// </summary>
        private static bool IsFirstVisuManagerInProject(int nProjectHandle)
        {
            return Utilities.FindAllVisualizationManagers(nProjectHandle).Count == 1;
        }

        /// <summary>
        /// Does nothing when both clients are suppressed. The keyboard-handling default is applied
        /// only if VisuTaskUpdater reports that a target client will be inserted, and this is
        /// checked before either insertion happens. The web client is added before the target
        /// client, and the target-client call receives the web-client suppression flag.
        /// </summary>
        private static void ObjectCreated_AddClients(int nProjectHandle, Guid guidObject, bool bPreventTargetClient, bool bPreventWebClient, IVisualManagerObject vmo, VisualizationTargetsettings ts)
        {
            if (!bPreventTargetClient || !bPreventWebClient)
            {
                if (VisuTaskUpdater.WillInsertAnyTargetClient(nProjectHandle, guidObject, bPreventTargetClient,
                    bPreventWebClient))
                {
                    IVisualManagerViewSettings12 vmVs12 = vmo.ViewSettings as IVisualManagerViewSettings12;
                    if (vmVs12 != null)
                    {
                        vmVs12.UseStandardKeyboardHandling = ts.StandardKeyboardHandlingActiveByDefault;
                    }
                }

                if (!bPreventWebClient)
                {
                    VisuTaskUpdater.AddWebClientIfNeeded(nProjectHandle, guidObject, true);
                }
                if (!bPreventTargetClient)
                {
                    VisuTaskUpdater.AddTargetClientIfNeeded(nProjectHandle, guidObject, bPreventWebClient);
                }
                    
                
            }
        }

        /// <summary>
        /// Null input or unknown arguments leave both flags false, and repeated arguments are
        /// harmless. Example: only "PreventInsertOfWebClient" gives bPreventTargetClient false and
        /// bPreventWebClient true.
        /// </summary>
        private static void ObjectCreated_DetermineArguments(string[] stsArguments, out bool bPreventTargetClient, out bool bPreventWebClient)
        {
            bPreventTargetClient = false;
            bPreventWebClient = false;
            if (stsArguments != null)
            {
                foreach (string arg in stsArguments)
                {
                    if (arg.Equals(PREVENT_TARGETCLIENT))
                    {
                        bPreventTargetClient = true;
                    }
                    else if (arg.Equals(PREVENT_WEBCLIENT))
                    {
                        bPreventWebClient = true;
                    }
                }
            }
        }

        /// <summary>
        /// adjust genericDefine __USEPROPERTYINFO in settings of existing visuManager
        /// </summary>
       
        private void AdjustDefineUsePropertyHandling(bool bCurrentTargetSupportsProperties, Guid gdVisuManager, VisualProjectSettingsProvider visualProjectSettingsProvider)
        {
            // Uses the primary project's handle, not the handle of the object being created.
            int projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            // If the target supports properties, the application's generic compiler define is set
            // to match the global property-support option. If it does not, and the option is on,
            // project property handling is turned off and a warning is queued. If neither applies,
            // nothing changes.
            if (bCurrentTargetSupportsProperties)
            {
                Guid appGuid = Utilities.GetApplicationGuid(projectHandle, gdVisuManager);
                Utilities.SetGenericCompilerDefineInApplication(VisualOptionsWatcher.Singleton.GeneralPropertySupport, projectHandle, appGuid,
                    Utilities.VISU_USEPROPERTYINFO);
            }
            else
            {
                if (VisualOptionsWatcher.Singleton.GeneralPropertySupport)
                {
                    visualProjectSettingsProvider.UsePropertyHandling = false;
               
                    Common.AddVisualMessage(new VisualMessage(gdVisuManager, projectHandle,
                        Strings.VisualMgrObject_Warning_AddedDeviceNoPropertySupport, Severity.Warning));
                }
            }
        }
        #endregion

        #region Help methods
        /// <summary>
        /// Only FontDownloadtype 1 (bitmap fonts) continues; 0 or any other value returns without
        /// changes. An empty font download configuration is then created, and the dialog default 0
        /// to 3 selects the setting, with other values falling back to NoDownload. Example: type 1
        /// with dialog default 2 gives FullDownload. Objects without IVisualManagerObject8 stay
        /// untouched.
        /// </summary>
        private void CheckFontDowloadSettingsAndUpdateObject(VisualizationTargetsettings ts, IVisualManagerObject vmo)
        {   
            int option = ts.FontDownloadtype;
            VisuTypeForDownload download = 0;
            switch (option)
            {
                case 0:
                    download = VisuTypeForDownload.NoDownloadType;
                    break;
                case 1:
                    download = VisuTypeForDownload.BitmapFontDownload;
                    break;
                default:
                    download = VisuTypeForDownload.NoDownloadType;
                    break;
            }

            if (download == VisuTypeForDownload.NoDownloadType)
            {
                return;
            }

            IVisualManagerObject8 vmo8 = vmo as IVisualManagerObject8;

            if (vmo8 != null)
            {
                vmo8.CreateEmptyFontDownloadConfig();
                IFontDownloadConfig config = vmo8.FontDownloadConfig;
                
                option = ts.FontDownloadDialogDefaultValue;
                switch (option)
                {
                    case 0:
                        config.FontDownloadSetting = FontDownloadSetting.NoDownload;
                        return;
                    case 1:
                        config.FontDownloadSetting = FontDownloadSetting.MinimalDownload;
                        return;
                    case 2:
                        config.FontDownloadSetting = FontDownloadSetting.FullDownload;
                        return;
                    case 3:
                        config.FontDownloadSetting = FontDownloadSetting.LimitedDownload;
                        return;
                }
                config.FontDownloadSetting = FontDownloadSetting.NoDownload;
            }
        }
        #endregion
    }

    #endregion VisualManagerObjectFactory

    #region BackImageStorageHelper

    /// <summary>
    /// Exposes background-image persistence through an interface; the instance methods delegate to
    /// static versions that the factory also calls directly.
    /// </summary>
    [TypeGuid("{9E528A9B-7D73-41ED-8476-2A18B8D80FE6}")]
    public class BackImageStorageHelper : IBackImageStorageHelper
    {

        #region  public methods 
    
        public bool LoadAndSetBackImageData(IVisualManagerObject visualManagerObject)
        {
            return LoadAndSetBackImageStatic(visualManagerObject);
        }
    
        public void SaveBackImageData(IVisualManagerObject visualManagerObject)
        {
            SaveBackImageDataStatic(visualManagerObject);
        }
        #endregion 
    
        #region static methods
        
        /// <summary>
        /// Builds a record from the view settings, tagged with the parent device's identity. An
        /// empty image name removes that device's entry; otherwise the entry is added or replaced.
        /// The storage is then assigned back to the options watcher. Without a device, the record
        /// keeps an empty id and type 0.
        /// </summary>
        internal static void SaveBackImageDataStatic(IVisualManagerObject visualManagerObject)
        {
            if (visualManagerObject?.ViewSettings is IVisualManagerViewSettings17 viewSettings17)
            {
                var newData = new BackImageData(viewSettings17);
                newData.SetDeviceIdentification(GetDeviceInfo(visualManagerObject.MetaObject));
                var bs = VisualOptionsWatcher.Singleton.BackImageConfiguration;
                if (newData.IsEmpty())
                {
                    bs.Remove(newData);
                }
                else
                {
                    bs.Add(newData);
                }
                VisualOptionsWatcher.Singleton.BackImageConfiguration = bs;

            }
        }

        /// <summary>
        /// Copies all seven background-image fields when a record exists for the parent device and
        /// the view settings support them; returns whether the copy happened.
        /// </summary>
        internal static bool LoadAndSetBackImageStatic(IVisualManagerObject visualManagerObject)
        {
            var bid = LoadBackImageData(visualManagerObject.MetaObject);
            var vs17 = visualManagerObject.ViewSettings as IVisualManagerViewSettings17;
            if (bid != null && vs17 != null)
            {
                vs17.BackImage = bid.BackImage;
                vs17.BackImageBot = bid.BackImageBot;
                vs17.BackImageLeft = bid.BackImageLeft;
                vs17.BackImageTop = bid.BackImageTop;
                vs17.BackImageRight = bid.BackImageRight;
                vs17.BackImageLimit = bid.BackImageLimit;
                vs17.BackImageWarning = bid.BackImageWarning;
                return true;
            }

            return false;
        }
        
        #endregion 
    
        #region method helpers
        /// <summary>
        /// The stored record is found by the parent device's id and type.
        /// </summary>
        private static BackImageData LoadBackImageData(IMetaObject obj)
        {
            BackImageStorage bs = VisualOptionsWatcher.Singleton.BackImageConfiguration;
            IDeviceIdentification info = GetDeviceInfo(obj);
            return bs.GetByDevice(info);
        }

        /// <summary>
        /// Identification of the device that is the object's parent, looked up by project handle
        /// and parent guid.
        /// </summary>
        private static IDeviceIdentification GetDeviceInfo(IMetaObject obj)
        {
            return Utilities.GetParentDeviceIdentification(obj.ProjectHandle, obj.ParentObjectGuid);
        }

        #endregion

        /// <summary>
        /// Reports only whether a record exists for the parent device; the view settings are not
        /// consulted.
        /// </summary>
        public bool CheckForExistingBackImageData(IVisualManagerObject visualManagerObject)
        {
            return LoadBackImageData(visualManagerObject.MetaObject) != null;
        }
    }
    #endregion BackImageStorageHelper

    #region BackImageStorage

    /// <summary>
    /// Serialized list of background-image records. Add keeps at most one record per device id and
    /// type pair.
    /// </summary>
    [TypeGuid("{7988BE4F-D3C6-4F44-9CD6-7F735DFB692E}")]
    [StorageVersion("4.1.0.0")]
    public class BackImageStorage : GenericObject2
    {

        [DefaultSerialization("BackImageStorage")]
        [StorageVersion("4.1.0.0")]
        [StorageDefaultValue(null)]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private readonly List<BackImageData> _data;
        
        #region  public methods  

        /// <summary>
        /// Creates the list so that Add, Remove and lookups never operate on a null list.
        /// </summary>
        public BackImageStorage()
        {
            if (_data == null)
            {
                _data = new List<BackImageData>();
            }
        }
        #endregion  

        #region internal methods
        
        /// <summary>
        /// An existing record for the same device is overwritten in place, keeping its position;
        /// otherwise the record is appended.
        /// </summary>
        internal void Add(BackImageData newData)
        {
            int index = FindIndexOf(newData.DeviceId, newData.DeviceType);
            if (index == -1)
            {
                _data.Add(newData);
            }
            else
            {
                _data[index] = newData;
            }
        }

        /// <summary>
        /// Matches by device only, not by content; if no record exists for that device, nothing
        /// happens.
        /// </summary>
        internal void Remove(BackImageData dataToRemove)
        {
            int index = FindIndexOf(dataToRemove.DeviceId, dataToRemove.DeviceType);
            if (index != -1)
            {
                _data.RemoveAt(index);
            }
        }

        /// <summary>
        /// FindIndex returns the first matching position or -1.
        /// </summary>
        private int FindIndexOf(string deviceId, int deviceType)
        {
            Predicate<BackImageData>
                match = (BackImageData e) => { return e.EqualsDevice(deviceId, deviceType); };
            return _data.FindIndex(match);
        }

        /// <summary>
        /// Returns the stored instance itself, or null when the device has no record.
        /// </summary>
        internal BackImageData GetByDevice(IDeviceIdentification deviceIdentification)
        {
            int index = FindIndexOf(deviceIdentification.Id, deviceIdentification.Type);
            if (index != -1)
            {
                return _data[index];
            }
            return null;
        }
        #endregion   
    }
    #endregion   BackImageStorage

    #region BackImageData

    /// <summary>
    /// Background-image settings of one device, stored with the device id and type that key it in
    /// BackImageStorage; the string fields default to empty.
    /// </summary>
    [TypeGuid("{5FCB37D5-74B4-4029-A94E-A7CC0E6D88AE}")]
    [StorageVersion("4.1.0.0")]
    public class BackImageData : GenericObject2
    {
        [DefaultSerialization("DeviceId")]
        [StorageVersion("4.1.0.0")]
        [StorageDefaultValue("")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        internal string DeviceId { get; set; } = string.Empty;
         
        [DefaultSerialization("DeviceType")]
        [StorageVersion("4.1.0.0")]
        [StorageDefaultValue(0)]
        [DefaultDuplication(DuplicationMethod.Deep)]
        internal int DeviceType { get; set; }
   
        [DefaultSerialization("BackImage")]
        [StorageVersion("4.1.0.0")]
        [StorageDefaultValue("")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        internal string BackImage { get; set; } = string.Empty;
        
        [DefaultSerialization("BackImageTop")]
        [StorageVersion("4.1.0.0")]
        [StorageDefaultValue(0)]
        [DefaultDuplication(DuplicationMethod.Deep)]
        internal int BackImageTop { get; set; } 
        
        [DefaultSerialization("BackImageLeft")]
        [StorageVersion("4.1.0.0")]
        [StorageDefaultValue(0)]
        [DefaultDuplication(DuplicationMethod.Deep)]
        internal int BackImageLeft { get; set; }
        
        [DefaultSerialization("BackImageBot")]
        [StorageVersion("4.1.0.0")]
        [StorageDefaultValue(0)]
        [DefaultDuplication(DuplicationMethod.Deep)]
        internal int BackImageBot { get; set; }
        
        [DefaultSerialization("BackImageRight")]
        [StorageVersion("4.1.0.0")]
        [StorageDefaultValue(0)]
        [DefaultDuplication(DuplicationMethod.Deep)]
        internal int BackImageRight { get; set; }
        
        [DefaultSerialization("BackImageLimit")]
        [StorageVersion("4.1.0.0")]
        [StorageDefaultValue(false)]
        [DefaultDuplication(DuplicationMethod.Deep)]
        internal bool BackImageLimit { get; set; }
        
        [DefaultSerialization("BackImageWarning")]
        [StorageVersion("4.1.0.0")]
        [StorageDefaultValue(false)]
        [DefaultDuplication(DuplicationMethod.Deep)]
        internal bool BackImageWarning { get; set; }       

        #region  public methods 

        public BackImageData()
        {
        }

        /// <summary>
        /// Copies only the image fields; the record has no device key until SetDeviceIdentification
        /// is called.
        /// </summary>
        internal BackImageData(IVisualManagerViewSettings17 viewSettings17)
        {
            BackImage = viewSettings17.BackImage;
            BackImageTop = viewSettings17.BackImageTop;
            BackImageLeft = viewSettings17.BackImageLeft;
            BackImageBot = viewSettings17.BackImageBot;
            BackImageRight = viewSettings17.BackImageRight;
            BackImageLimit = viewSettings17.BackImageLimit;
            BackImageWarning = viewSettings17.BackImageWarning;
        }
        #endregion

        #region internal methods

        /// <summary>
        /// A null device leaves the current key unchanged, which is an empty id and type 0 for a
        /// new record.
        /// </summary>
        internal void SetDeviceIdentification(IDeviceIdentification device)
        {
            if (device != null)
            {
                DeviceType = device.Type;
                DeviceId = device.Id;
            }
        }
        /// <summary>
        /// The type must be equal and the id must match ordinally, with case counting.
        /// </summary>
        internal bool EqualsDevice(string deviceId, int deviceType)
        {
            return DeviceType == deviceType && DeviceId.Equals(deviceId);
        }
        /// <summary>
        /// A name made only of whitespace also counts as empty, so saving it removes the device's
        /// record.
        /// </summary>
        internal bool IsEmpty()
        {
            return BackImage.Trim() == string.Empty;
        }
        #endregion    
        
    }
    #endregion BackImageData
}
