/*
 * Collects the visualizations an application must register and checks them against the target's
 * limits. TargetVisualizationInstantiation fills a VisuRegistrationCollection from the first
 * sub-object client that requires a downloaded visualization, and records the default input and
 * user-management dialogs that are not among the registrations. CompatibilityInstantiation and
 * IntegratedVisuInstantiation instead append what a VisualizationCollector reports.
 * CheckConstraints reads VisusToRegister, adds frame-referenced visualizations to UsedVisus and
 * runs each one through the shared constraint checker cache. GetAllImagePoolsAndTextLists gathers
 * image pools and downloadable text lists from the own project and from referenced library
 * projects, using the library lookup helpers defined alongside it.
 */
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.UnitConversionObject;
using PELTELOR.ElreVia.TextList;
using PELTELOR.ElreVia.ImagePool;
using PELTELOR.ElreVia.Online;
using PELTELOR.ElreVia.Core.Security;
using PELTELOR.ElreVia.TargetSettings;
using PELTELOR.ElreVia.Visu;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing.Design;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.MessageService;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualPaintCommands;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.RepositoryElementsResolver;
using PELTELOR.ElreVia.VisualObject.CodeGeneration;
using PELTELOR.ElreVia.VisualElemRepository;

using Diag = System.Diagnostics.Debug;
using PELTELOR.ElreVia.DeviceIdentification;
using PELTELOR.ElreVia.VisualStyles;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.UndoManager;
using CompilerVersions = PELTELOR.ElreVia.VisualObject.CodeGeneration.CompilerVersions;

namespace PELTELOR.ElreVia.VisualObject
{
    #region VisualManagerObject

    /// <summary>
    /// Contains the IObject implementation for the ProjectVisu. 
    /// </summary>
    /// 
    public partial class VisualManagerObject : Core.Objects.GenericObject2, IVisualManagerObject11, IVisualManagerObject
                                     , IStructuredLanguageModelProvider
    {
        #region methods
        #region CheckConstraints
        /// <summary>
        /// Check visu constraints for the specified visuRegistrationCollection.VisusToRegister.
        /// </summary>
        /// <param name="visuRegistrationCollection">VisuRegistrationObjects, which have been added to registration collection.</param>
        private void CheckConstraints(VisuRegistrationCollection visuRegistrationCollection,
            out IAvailableTargetConstraintsProvider2 provider, out VisualConstraintCheckerCache constraintCheckerCache)
        {
            // Preconditions: the collection, VisusToRegister and UsedVisus must be non-null,
            // because UsedVisus is appended to below; Debug.Assert is compiled out of release
            // builds.
            Diag.Assert(visuRegistrationCollection != null);
            Diag.Assert(visuRegistrationCollection.VisusToRegister != null);
            Diag.Assert(visuRegistrationCollection.UsedVisus != null);
            // Set only when at least one checked object is an IVisualObject; it decides whether
            // UpdateAfterCheck runs at the end.
            bool bFoundVisualizations = false;
            // provider stays null unless the target properties implement
            // IVisualizationTargetProperties2, and a null provider skips all checks while the
            // caller still receives the started cache.
            provider = null;

            // 1) Fetch the constraint-provider and reset caches
            constraintCheckerCache = VisualObjectEventWatcher.GetVisualConstraintCheckerCache(_metaObject);
            // The cache is fetched per meta object, primed with byte order, application and
            // project, and handed back through the out parameter whether or not a provider exists.
            constraintCheckerCache.ByteOrder = _ViewSettings.ByteOrderDevice;
            constraintCheckerCache.ApplicationGuid = ApplicationGuid;
            constraintCheckerCache.ProjectHandle = _metaObject.ProjectHandle;
            constraintCheckerCache.StartChecks();

            if (TargetProperties is IVisualizationTargetProperties2 tp2)
            {
                // This is a direct cast, so an AvailableTargetConstraints of another type throws
                // InvalidCastException, while a null value leaves provider null.
                provider = (IAvailableTargetConstraintsProvider2)tp2.AvailableTargetConstraints;
            }

            // 2) If there is a constraints provider check constraints.
            if (provider != null)
            {
                // 2.1) General limitations checks
                constraintCheckerCache.ClearGeneralErrors();
                // The active style stays null when no style name is configured or FindStyle finds
                // none, and it is passed to the cache either way.
                IVisualizationStyle activeStyle = null;
                if (_ViewSettings.VisualizationStyle != null)
                    activeStyle = APEnvironment.VisualizationStylesRepository.FindStyle(_ViewSettings.VisualizationStyle);
                constraintCheckerCache.SetActiveStyle(activeStyle);
                // Used as a set, with every value null, so a visualization reached both directly
                // and through a frame is counted once for the maximum check.
                Dictionary<ProjectObjectKey, object> moStubDict = new Dictionary<ProjectObjectKey, object>();
                IEnumerable<IMetaObjectStub> moToCheck = visuRegistrationCollection.VisusToRegister.ConvertAll(vro =>
                    APEnvironment.ObjectMgr.GetMetaObjectStub(vro.ProjectHandle, vro.ObjectGuid));

                // add all visus and their referenced visus (frame visus) to moStubDict
                foreach (VisuRegistrationObject vro in visuRegistrationCollection.VisusToRegister)
                {
                    // Each directly registered visualization becomes a key and is also recorded in
                    // UsedVisus.
                    moStubDict[new ProjectObjectKey(vro.ProjectHandle, vro.ObjectGuid)] = null;
                    visuRegistrationCollection.UsedVisus.Add(vro);
                }
                // The collector starts from the registered visualizations and follows frame
                // references; each visualization it finds is added as a key and registered in
                // UsedVisus under the application GUID.
                foreach(IVisualObjectId visuId in new VisualizationCollector(_metaObject.ProjectHandle, _metaObject.ParentObjectGuid, moToCheck).AllFrameReferencedVisualizations)
                {
                    moStubDict[new ProjectObjectKey(visuId.ProjectHandle, visuId.VisualObject)] = null;
                    visuRegistrationCollection.UsedVisus.Add(new VisuRegistrationObject(visuId, ApplicationGuid));
                }

                // 2.2) Check max number of visualizations
                int maxNumOfVisualizations = provider.MaxNumOfVisualizations;
                // A limit of zero or less means no limit. Example: with a limit of 10, 8
                // registered and 4 frame-only visualizations give 12 keys, so one error is added
                // against this manager object.
                if (maxNumOfVisualizations > 0 && moStubDict.Count > maxNumOfVisualizations)
                {
                    constraintCheckerCache.AddError(new VisualError(VisualErrorSeverity.Error, Strings.MaxNumOfVisualizations_Error, 0, MessageGuidPragma,
                        _metaObject.ProjectHandle, _metaObject.ObjectGuid));
                }
                // Runs the general checks on the manager object itself with an empty provider
                // array, before the per-visualization checks in the loop.
                constraintCheckerCache.Check(_metaObject, new IAvailableTargetProvider[0], _metaObject.ProjectHandle, ApplicationGuid, _metaObject.ObjectGuid);

                // The progress callback is static and optional; its task count is the number of
                // distinct visualizations collected above.
                if (s_progressCallback != null)
                    s_progressCallback.NextTask(Strings.CollectingVisualizations, moStubDict.Keys.Count, string.Empty);
                foreach (ProjectObjectKey key in moStubDict.Keys)
                {
                    // Each key carries its own project handle, so the object is loaded from that
                    // project rather than from this manager's.
                    IMetaObject mo = ((IObjectManager)APEnvironment.ObjectMgr).GetObjectToRead(key.ProjectHandle, key.ObjectGuid);
                    if (s_progressCallback != null)
                        s_progressCallback.TaskProgress(mo.Name);
                    // A limit of zero or less disables the element check, and because of the
                    // short-circuit the element counting call is then skipped entirely.
                    int maxElementsPerVisu = provider.MaxNumOfElementsPerVisualization;
                    if (maxElementsPerVisu > 0 &&
                        ObsoleteUtilities.CalculateMaximalElementCountInObject(((IVisualObject)mo.Object), mo.ProjectHandle, null, true) > maxElementsPerVisu)
                    {
                        string strError = string.Format(Strings.MaxNumOfElements_Error, mo.Name);
                        constraintCheckerCache.AddError(new VisualError(VisualErrorSeverity.Error, strError, 0, ((VisualObject)mo.Object).MessageGuidPragma,
                            _metaObject.ProjectHandle, _metaObject.ObjectGuid));
                    }

                    // Then check visualization objects themselves.
                    if (mo != null && mo.Object is IVisualObject)
                    {
                        // Only IVisualObject instances are checked against the provider, and only
                        // they count as found.
                        constraintCheckerCache.Check(mo,
                            new IAvailableTargetProvider[]{provider},
                            _metaObject.ProjectHandle, ApplicationGuid, _metaObject.ObjectGuid);
                        bFoundVisualizations = true;
                    }
                }

                // UpdateAfterCheck runs only after at least one visualization was checked, so an
                // empty set of keys leaves the cache's post-check step out.
                if (bFoundVisualizations)
                {
                    constraintCheckerCache.UpdateAfterCheck();
                }
            }
        }
        #endregion CheckConstraints

        #region TargetVisualizationInstantiation
        /// <summary>
        /// Fügt alle bei der Instantiierung eines Targetvisuclients angegebenen Visualisierungen zur Liste 
        /// lVisusToRegister
        /// </summary>
        /// <param name="visuRegistrationCollection"></param>
        private void TargetVisualizationInstantiation(VisuRegistrationCollection visuRegistrationCollection)
        {
            // Reads the client instantiation settings held in _instantiationStorage for this
            // manager object.
            VisualizationInstantiation vi = new VisualizationInstantiation(_metaObject.ProjectHandle, _metaObject.ObjectGuid);
            IVisualizationClientInstantiationInformation ici = vi.GetInstantiationInformation(_instantiationStorage);

            // The client is the first sub-object requiring a downloaded visualization; mos is
            // dereferenced below, so the method relies on such a client existing.
            IMetaObjectStub mos = FindFirstTargetClient();
            Debug.Assert(mos != null);
            Guid gdParentComponent = _metaObject.ParentObjectGuid; // für Visaulization gibt es keine Component

            // Only the visualizations marked active for the found client are registered.
            ICollection<IVisualObjectId> vois = ici.GetActiveVisualizationsForClient(mos.ProjectHandle, mos.ObjectGuid);
            // Instance counts and scaling factors stay null when the instantiation information
            // does not implement the newer interfaces, and the loop then falls back to the
            // defaults of VisuRegistrationObject.
            Dictionary<IVisualObjectId, int> instanceCounts = null;
            if (ici is IVisualizationClientInstantiationInformation4 atici)
                instanceCounts = atici.GetNumbersOfInstances(mos.ProjectHandle, mos.ObjectGuid);
            Dictionary<IVisualObjectId, int> scalingFactors = null;
            if (ici is IVisualizationClientInstantiationInformation5 atici5)
                scalingFactors = atici5.GetScalingFactors(mos.ProjectHandle, mos.ObjectGuid);

            // checks if the device supports the targetvisulight feature
            TargetVisuLight tvl = new TargetVisuLight(_metaObject.ProjectHandle, _metaObject.ObjectGuid);

            foreach (IVisualObjectId voi in vois)
            {
                int nInstanceCount;
                VisuRegistrationObject vro;
                // A visualization with an entry in instanceCounts is registered with that count;
                // any other uses the constructor overload without a count.
                if (instanceCounts != null && instanceCounts.TryGetValue(voi, out nInstanceCount))
                    vro = new VisuRegistrationObject(voi, gdParentComponent, nInstanceCount);
                else
                    vro = new VisuRegistrationObject(voi, gdParentComponent);
                
                int nScFc;
                // The scaling factor is assigned only when the dictionary has an entry for this
                // visualization; otherwise the registration object keeps its own value.
                if (scalingFactors != null && (scalingFactors.Count > 0 && scalingFactors.TryGetValue(voi, out nScFc)))
                    vro.ScalingFactor = nScFc;
                
                // Every active visualization is added, each bound to the parent object GUID.
                visuRegistrationCollection.VisusToRegister.Add(vro);
            }

            // The standard dialog checks are skipped entirely for TargetVisu light devices.
            if (!tvl.IsTargetVisuLight())
            {
                // needed keypads etc. in run-time for native rendering
                if ((ici as IVisualizationClientInstantiationInformation2).StandardInputDialogsReferenced(mos.ProjectHandle, mos.ObjectGuid))
                {

                    // The settings must implement IVisualManagerViewSettings8 here; an empty
                    // dialog name falls back to the built-in default name given in each line.
                    var ViewSettings = this.ViewSettings as IVisualManagerViewSettings8;
                    // if RequiredInputDialogsInformation.StandardInputDialogsReferenced is true, any of the keypad dialogs, or their default values, are loaded
                    // check if the constant default names for the input dialogs are already instantiated
                    string stInputWithLimitsDialog = string.IsNullOrEmpty(ViewSettings.InputWithLimitsDialog) ? "VisuDialogs.TextinputWithLimits" : ViewSettings.InputWithLimitsDialog;
                    string stKeypadDialog = string.IsNullOrEmpty(ViewSettings.KeypadDialog) ? "VisuDialogs.Keypad2" : ViewSettings.KeypadDialog;
                    string stNumpadDialog = string.IsNullOrEmpty(ViewSettings.NumpadDialog) ? "VisuDialogs.NumPad2" : ViewSettings.NumpadDialog;
                    // Each flag turns true when a NumKeypad registration's POU name equals the
                    // dialog name plus "__vis"; e.g. with KeypadDialog empty, a POU named
                    // VisuDialogs.Keypad2__vis sets bKeypadDialog.
                    bool bInputWithLimitsDialog = false;
                    bool bKeypadDialog = false;
                    bool bNumpadDialog = false;

                    foreach (VisuRegistrationObject vor in visuRegistrationCollection.VisusToRegister)
                    {
                        if (vor.Usage == VisualUsageType.NumKeypad)
                        {
                            // String.Equals here is case-sensitive, unlike the case-insensitive
                            // name sort at the end of the method.
                            if (vor.PouName.Equals(stInputWithLimitsDialog + "__vis"))
                                bInputWithLimitsDialog = true;
                            else if (vor.PouName.Equals(stKeypadDialog + "__vis"))
                                bKeypadDialog = true;
                            else if (vor.PouName.Equals(stNumpadDialog + "__vis"))
                                bNumpadDialog = true;
                            // Stops scanning once all three dialogs have been found.
                            if (bInputWithLimitsDialog && bKeypadDialog && bNumpadDialog)
                                break;
                        }
                    }
                    // A fresh six-slot array replaces any earlier one; slots 0 to 2 hold missing
                    // input dialogs and 3 to 5 missing user-management dialogs, while slots of
                    // dialogs that were found stay null.
                    _stForLT35SP15WarningDialogs = new string[6];
                    // Each missing dialog sets the warning flag, fills its slot and adds its name
                    // to MissingVisus; this method sets the flag but never clears it.
                    if (!bInputWithLimitsDialog)
                    {
                        _bForLT35SP15AddWarningDefaultDialogs = true;
                        _stForLT35SP15WarningDialogs[0] = stInputWithLimitsDialog;
                        visuRegistrationCollection.MissingVisus.Add(stInputWithLimitsDialog);
                    }
                    if (!bKeypadDialog)
                    {
                        _bForLT35SP15AddWarningDefaultDialogs = true;
                        _stForLT35SP15WarningDialogs[1] = stKeypadDialog;
                        visuRegistrationCollection.MissingVisus.Add(stKeypadDialog);
                    }
                    if (!bNumpadDialog)
                    {
                        _bForLT35SP15AddWarningDefaultDialogs = true;
                        _stForLT35SP15WarningDialogs[2] = stNumpadDialog;
                        visuRegistrationCollection.MissingVisus.Add(stNumpadDialog);
                    }
                }
                // User-management dialogs are checked only when the GE_V35_8 flag holds, the
                // information implements the third interface and that interface reports the
                // dialogs as referenced.
                if (CompilerVersions.GE_V35_8 && ici is IVisualizationClientInstantiationInformation3 busyici3 && busyici3.UserManagementDialogsReferenced(mos.ProjectHandle, mos.ObjectGuid))
                {
                    // Here the settings are taken as IVisualManagerViewSettings11, with the same
                    // fallback to default names when a setting is empty.
                    var ViewSettings = (this.ViewSettings as IVisualManagerViewSettings11);
                    // if RequiredInputDialogsInformation.UserManagementDialogsReferenced is true, any of the Login dialogs, or their default values, are loaded
                    // check if the constant default names for the  Login dialogs are already instantiated
                    string stLoginDialog = string.IsNullOrEmpty(ViewSettings.LoginDialog) ? "VisuUserManagement.VUM_Login" : ViewSettings.LoginDialog;
                    string stChangePasswordDialog = string.IsNullOrEmpty(ViewSettings.ChangePasswordDialog) ? "VisuUserManagement.VUM_ChangePassword" : ViewSettings.ChangePasswordDialog;
                    string stUserManagementDialog = string.IsNullOrEmpty(ViewSettings.ChangeConfigDialog) ? "VisuUserManagement.VUM_UserManagementWide" : ViewSettings.ChangeConfigDialog;
                    bool bLoginDialog = false;
                    bool bChangePasswordDialog = false;
                    bool bUserManagementDialog = false;

                    // Same scan as for the input dialogs, but over registrations whose usage is
                    // Dialog.
                    foreach (VisuRegistrationObject vor in visuRegistrationCollection.VisusToRegister)
                    {
                        if (vor.Usage == VisualUsageType.Dialog)
                        {
                            if (vor.PouName.Equals(stLoginDialog + "__vis"))
                                bLoginDialog = true;
                            else if (vor.PouName.Equals(stChangePasswordDialog + "__vis"))
                                bChangePasswordDialog = true;
                            else if (vor.PouName.Equals(stUserManagementDialog + "__vis"))
                                bUserManagementDialog = true;
                            if (bLoginDialog && bChangePasswordDialog && bUserManagementDialog)
                                break;
                        }
                    }
                    // The array already exists if the input-dialog block ran; otherwise it is
                    // created here so slots 3 to 5 can be written.
                    if (_stForLT35SP15WarningDialogs == null)
                    {
                        _stForLT35SP15WarningDialogs = new string[6];
                    }
                    if (!bLoginDialog)
                    {
                        _bForLT35SP15AddWarningDefaultDialogs = true;
                        _stForLT35SP15WarningDialogs[3] = stLoginDialog;
                        visuRegistrationCollection.MissingVisus.Add(stLoginDialog);
                    }
                    if (!bChangePasswordDialog)
                    {
                        _bForLT35SP15AddWarningDefaultDialogs = true;
                        _stForLT35SP15WarningDialogs[4] = stChangePasswordDialog;
                        visuRegistrationCollection.MissingVisus.Add(stChangePasswordDialog);
                    }
                    if (!bUserManagementDialog)
                    {
                        _bForLT35SP15AddWarningDefaultDialogs = true;
                        _stForLT35SP15WarningDialogs[5] = stUserManagementDialog;
                        visuRegistrationCollection.MissingVisus.Add(stUserManagementDialog);
                    }
                }
            }

            // now sort all visualizations according to their name 
            visuRegistrationCollection.VisusToRegister.Sort(delegate(VisuRegistrationObject vro1, VisuRegistrationObject vro2)
            {
                // After all additions the list is sorted by POU name ignoring case, so the
                // registration order does not depend on the order in which the client lists its
                // visualizations.
                return String.Compare(vro1.PouName, vro2.PouName, true);
            });
        }

        /// <summary>
        /// Scans the direct sub-objects in SubObjectGuids order, loads each
        /// IVisualizationClientObject for reading and returns the first whose
        /// RequiresDownloadedVisualization is true, or null when none qualifies.
        /// </summary>
        private IMetaObjectStub FindFirstTargetClient()
        {
            foreach (Guid gd in _metaObject.SubObjectGuids)
            {
                IMetaObjectStub mos = ((IObjectManager)APEnvironment.ObjectMgr).GetMetaObjectStub(_metaObject.ProjectHandle, gd);
                if (typeof(IVisualizationClientObject).IsAssignableFrom(mos.ObjectType) &&
                    (((IVisualizationClientObject)((IObjectManager)APEnvironment.ObjectMgr)
                    .GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid).Object)).RequiresDownloadedVisualization)
                    return mos;
            }
            return null;

        }
        #endregion TargetVisualizationInstantiation

        #region CompatibilityInstantiation
        /// <summary>
        /// Fügt alle nicht instantiierten Visualisierungen aus dem POU-Pool oder aus Bibliotheken
        /// in die Liste lVisusToRegister ein
        /// </summary>
        private void CompatibilityInstantiation(List<VisuRegistrationObject> lVisusToRegister)
        {
            // Adds one registration, bound to the application GUID, for each pool or library
            // visualization that the collector reports as not instantiated.
            Guid gdApp = this.ApplicationGuid;

            VisualizationCollector vc = new VisualizationCollector(
                _metaObject.ProjectHandle, gdApp, true);

            foreach (VisualizationReference vr in vc.UninstantiatedPoolOrLibVisualizations)
            {
                // Such visualizations are expected to be neither directly referenced nor
                // referenced by an instance.
                Diag.Assert(!vr.DirectlyReferenced);
                Diag.Assert(!vr.ReferencedByInstance);
                lVisusToRegister.Add(new VisuRegistrationObject(vr, gdApp));
            }
        }
        #endregion

        #region IntegratedVisuInstantiation
        /// <summary>
        /// Fügt alle zu instantiierenden Visualisierungen und Dialoge zur Liste lVisusToRegister.
        /// </summary>
        /// <param name="lVisusToRegister"></param>
        private void IntegratedVisuInstantiation(List<VisuRegistrationObject> lVisusToRegister)
        {
            Diag.Assert(lVisusToRegister != null);
    
            // Visualizations are appended before dialogs, and both are registered under the
            // application GUID.
            Guid gdApp = this.ApplicationGuid;

            VisualizationCollector vc = new VisualizationCollector(
                _metaObject.ProjectHandle, ApplicationGuid, true);

            foreach (IVisualObjectId id in vc.VisualizationsToInstantiate)
            {
                lVisusToRegister.Add(new VisuRegistrationObject(id, gdApp));
            }
            foreach (IVisualObjectId id in vc.DialogsToInstantiate)
            {
                lVisusToRegister.Add(new VisuRegistrationObject(id, gdApp));
            }
        }
        #endregion IntegratedVisuInstantiation

        /// <summary>
        /// Returns the first direct child of the application that is an ILibManObject, loaded for
        /// reading, or null when the application has none.
        /// </summary>
        private ILibManObject GetAppLibManIf(int nProjectHandle, Guid gdApp)
        {
            // suche LibManObject im ApplicationObject
            IMetaObjectStub mosApp = ((IObjectManager)APEnvironment.ObjectMgr).GetMetaObjectStub(nProjectHandle, gdApp);
            foreach (Guid gd in mosApp.SubObjectGuids)
            {
                IMetaObjectStub mos = ((IObjectManager)APEnvironment.ObjectMgr).GetMetaObjectStub(nProjectHandle, gd);
                if (typeof(ILibManObject).IsAssignableFrom(mos.ObjectType))
                    return (ILibManObject)((IObjectManager)APEnvironment.ObjectMgr).GetObjectToRead(mos.ProjectHandle, gd).Object;
            }

            return null;
        }

        /// <summary>
        /// Scans every object of the project and returns the first top-level library manager, one
        /// with an empty parent GUID, or null when there is none.
        /// </summary>
        private ILibManObject GetPoolLibManIf(int nProjectHandle)
        {
            // suche LibManObject im ProjectObject
            foreach (Guid gd in ((IObjectManager)APEnvironment.ObjectMgr).GetAllObjects(nProjectHandle))
            {
                IMetaObjectStub mos = ((IObjectManager)APEnvironment.ObjectMgr).GetMetaObjectStub(nProjectHandle, gd);
                if (mos.ParentObjectGuid == Guid.Empty && typeof(ILibManObject).IsAssignableFrom(mos.ObjectType))
                    return (ILibManObject)((IObjectManager)APEnvironment.ObjectMgr).GetObjectToRead(mos.ProjectHandle, gd).Object;
            }
            return null;
        }

        /// <summary>
        /// Returns true if a Text List will be Downloaded for VISU
        /// </summary>
        /// <param name="mos"></param>
        /// <returns></returns>
        private bool IsInstantiatableTextList(IMetaObjectStub mos)
        {
            // A text list counts as downloadable when it has no text list property, when
            // DownloadForVisu is set, or when the newer property interface reports
            // DownloadForApplication; any other object type gives false.
            if (typeof(ITextListObject).IsAssignableFrom(mos.ObjectType))
            {
                ITextListObjectProperty properties = mos.GetProperty(VisuUtilities.ObjectTypeGuids.TEXTLIST_PROPERTY_TYPEGUID) as ITextListObjectProperty;
                var properties4 = properties as ITextListObjectProperty4;
                return properties == null || properties.DownloadForVisu || (properties4 != null && properties4.DownloadForApplication);
            }
            return false;
        }
        #region GetAllTextMessageCollection

        /// <summary>
        /// Keeps only items that are IManagedLibManItem with a non-null ManagedLibrary; all other
        /// items returned by GetAllLibraries are dropped.
        /// </summary>
        private ICollection<IManagedLibManItem> GetAllManagedLibraries(ILibManObject lmo)
        {
            List<IManagedLibManItem> librariesInRep = new List<IManagedLibManItem>();
            foreach (ILibManItem item in lmo.GetAllLibraries(true))
            {
                IManagedLibManItem managedItem = item as IManagedLibManItem;
                if (managedItem != null && managedItem.ManagedLibrary != null)
                {
                    librariesInRep.Add(managedItem);
                }
            }
            return librariesInRep;
        }

        /// <summary>
        /// Gets all referenced libraries in this application
        /// </summary>
        /// <param name="nProjectHandle"></param>
        /// <param name="gdApp"></param>
        /// <returns>A dictionary containing the names of all referenced libraries</returns>
        private Dictionary<string, Object> GetReferencedLibraries(int nProjectHandle, Guid gdApp)
        {
            // get referenced libraries in this application
            Dictionary<string, Object> _allLibProjects = new Dictionary<string, object>();

            // Library names from the project pool and from the application are merged; keys are
            // lower-cased display names, so a library present in both places, or differing only in
            // case, appears once.
            ILibManObject lmo = GetPoolLibManIf(nProjectHandle);
            ILibManObject lmoApp = GetAppLibManIf(nProjectHandle, gdApp);

            if (lmo != null)
            {
                foreach (IManagedLibManItem item in GetAllManagedLibraries(lmo))
                {
                    _allLibProjects[item.ManagedLibrary.DisplayName.ToLowerInvariant()] = null;
                }
            }
            if (lmoApp != null)
            {
                foreach (IManagedLibManItem item in GetAllManagedLibraries(lmoApp))
                {
                    _allLibProjects[item.ManagedLibrary.DisplayName.ToLowerInvariant()] = null;
                }

            }

            return _allLibProjects;
        }

        /// <summary>
        /// The parent device is looked up in the primary project, whichever project _metaObject
        /// belongs to.
        /// </summary>
        internal IMetaObjectStub GetOwningDevice()
        {
            IMetaObjectStub owningDevice = Utilities.GetParentDeviceObjectStub(APEnvironment.Engine.Projects.PrimaryProject.Handle, this._metaObject.ObjectGuid);
            return owningDevice;
        }

        /// <summary>
        /// Build complete set of available image pools and text list for the given application
        /// </summary>
        /// <returns></returns>
        internal IEnumerable<IMetaObjectStub> GetAllImagePoolsAndTextLists()
        {
            // The first pass covers the own project: top-level objects and direct children of the
            // application that are image pools, downloadable text lists or text list containers.
            var allObjects = new List<IMetaObjectStub>();
            var allPouGuids = APEnvironment.ObjectMgr.GetAllObjects(_metaObject.ProjectHandle);
            var appGuid = ApplicationGuid;
            foreach (var guid in allPouGuids)
            {
                IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(this._metaObject.ProjectHandle, guid);
                if (stub.ParentObjectGuid == Guid.Empty || stub.ParentObjectGuid == appGuid)
                {
                    if (typeof(IImagePoolObject).IsAssignableFrom(stub.ObjectType) || IsInstantiatableTextList(stub) || typeof (ITextListObjectContainer).IsAssignableFrom(stub.ObjectType))
                        allObjects.Add(stub);
                }
                else if (IsInstantiatableTextList(stub))
                {
                    // A deeper text list is taken only when its parent is an alarm configuration
                    // directly under the application.
                    IMetaObjectStub parentStub = APEnvironment.ObjectMgr.GetMetaObjectStub(this._metaObject.ProjectHandle, stub.ParentObjectGuid);
                    if (typeof(IAlarmConfigurationObject).IsAssignableFrom(parentStub.ObjectType) && parentStub.ParentObjectGuid == appGuid)
                        allObjects.Add(stub);
                }
            }
            // then the image pools and text lists of the referenced library projects
            ReferencedLibrariesHelper referencedLibraryHelper = null;
            Dictionary<string, Object> _allReferencedLibraries = null;
            IEnumerable<IProject> libraryProjects = null;

            // Under GE_V33_2_0 the helper supplies the referenced library projects directly;
            // otherwise every open project is filtered against the names from
            // GetReferencedLibraries.
            if (CompilerVersions.GE_V33_2_0)
            {
                referencedLibraryHelper = new ReferencedLibrariesHelper();
                referencedLibraryHelper.Initialize(_metaObject.ProjectHandle, ApplicationGuid);
                libraryProjects = referencedLibraryHelper.AllLibraryProjects;
            }
            else
            {
                _allReferencedLibraries = GetReferencedLibraries(_metaObject.ProjectHandle, ApplicationGuid);
                libraryProjects = APEnvironment.Engine.Projects.Projects;
            }
            foreach (IProject projectInfo in libraryProjects)
            {
                // Stays true in the helper branch, because the name dictionary is null there.
                bool bIsAReferencedLib = true;
                if (_allReferencedLibraries != null)
                    bIsAReferencedLib = _allReferencedLibraries.ContainsKey(projectInfo.Id.ToLowerInvariant());
                if (bIsAReferencedLib)
                {
                    // Library objects are taken regardless of their parent, unlike the own-project
                    // pass.
                    Guid[] allGuids = APEnvironment.ObjectMgr.GetAllObjects(projectInfo.Handle).ToArray();
                    List<IMetaObjectStub> mosList = new List<IMetaObjectStub>();
                    foreach (Guid guid in allGuids)
                    {
                        IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(projectInfo.Handle, guid);
                        if (typeof(IImagePoolObject).IsAssignableFrom(mos.ObjectType) || IsInstantiatableTextList(mos) || typeof(ITextListObjectContainer).IsAssignableFrom(mos.ObjectType))
                        {
                            mosList.Add(mos);
                        }
                    }
                    // Under GE_V34 each library's matches are ordered by their GUID strings, which
                    // gives an order that depends only on the GUIDs.
                    if (CompilerVersions.GE_V34)
                    {
                        mosList.Sort(delegate(IMetaObjectStub mos1, IMetaObjectStub mos2)
                        {
                            return string.Compare(mos1.ObjectGuid.ToString(), mos2.ObjectGuid.ToString());
                        });
                    }
                    allObjects.AddRange(mosList);
                }
            }
            // Own-project objects come first, followed by each library's objects in the order of
            // the library projects.
            return allObjects;
        }
        #endregion GetAllTextMessageCollection
        #endregion methods
    }
    #endregion VisualManagerObject
}
