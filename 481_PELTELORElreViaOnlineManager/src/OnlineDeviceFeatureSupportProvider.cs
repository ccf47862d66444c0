/*--INFO-----------------------------------------------------------------------

File name: OnlineDeviceFeatureSupportProvider.cs
Description:
    Provides the online features supported by the device of the active application.

Dependencies:
    Core        :: PrimaryProject
    Breakpoints :: BPManager
    Engine      :: ObjectManager
Dependents:
    OnlineManager

-->INFO-----------------------------------------------------------------------*/

using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Breakpoints;
using PELTELOR.ElreVia.PlcLogicObject;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.OnlineManager
{
    //=== CLASS OnlineDeviceFeatureSupportProvider ========================================================

    /// <summary>
    /// Provider of actual device features supported by the online interface of
    /// the device implemented as single instance.
    /// </summary>
    public static class OnlineDeviceFeatureSupportProvider
    {
        /// <summary>(Convenience) method called by AttachInterface in extension OnlineManager</summary>
        internal static void AttachToEvents()
        {
            APEnvironment.Engine.Projects.PrimaryProjectSwitched += OnPrimaryProjectSwitched;
            APEnvironment.ObjectMgr.ObjectModified += OnObjectModified;
        }

        /// <summary>
        /// Getter,
        /// Method may be called even if there is no primary project available.
        /// </summary>
        /// <param name="feature">Feature to get the supported state for</param>
        /// <returns>Supported state of <c>feature</c></returns>
        //------INTERFACE-------------------------------------
        public static bool OnlineFeatureSupported(OnlineFeatureEnum feature)
        {
            // While the flag is set every feature reads as supported, which is the state before
            // any target settings have been read and after UpdateFeatureSupport has caught an
            // exception.
            if (_bMakeThemAllVisible)
                return true;
            
            // The cached flags describe only the device of the active application; features
            // without a case, such as MaxApps, fall back to the unrestricted-mode flag.
            switch (feature)
            {
                case OnlineFeatureEnum.OnlineChange:
                    return _bOnlineChange;
                case OnlineFeatureEnum.SourceDownload:
                    return _bSourceDownload;
                case OnlineFeatureEnum.BootApplication:
                    return _bBootApplication;
                case OnlineFeatureEnum.BootApplicationOnlineCreate:
                    return _bBootApplicationOnlineCreate;
                case OnlineFeatureEnum.ConnectDevice:
                    return _bConnectDevice;
                case OnlineFeatureEnum.TransferFiles:
                    return _bFileTransfer;
                case OnlineFeatureEnum.ForceVariables:
                    return _bForceVars;
                case OnlineFeatureEnum.WriteVariables:
                    return _bWriteVars;
                case OnlineFeatureEnum.CoreApplicationHandling:
                    return _bCoreApplicationHandling;
                case OnlineFeatureEnum.Breakpoints:
                    return _bBreakpoints;
                case OnlineFeatureEnum.DataBreakpoints:
                    return _bDataBreakpoints;
                case OnlineFeatureEnum.ConditionalBps:
                    return _bConditionalBps;
                case OnlineFeatureEnum.CycleIndependentMonitoring:
                    return _bCycleIndependentMonitoring;
                case OnlineFeatureEnum.LockedMode:
                    return _bLockedMode;
                case OnlineFeatureEnum.OperationalMode:
                    return _bOperationalMode;
                case OnlineFeatureEnum.Wink:
                    return _bWink;
                default:
                    // Unlisted features are supported unless the target declares that only
                    // explicitly listed features are supported.
                    return _bUnrestrictedMode;
            }
        }

        /// <summary>
        ///  Getter,
        ///  Method may be called even if there is no primary project available.
        /// </summary>
        /// <param name="feature">Feature to get the supported state for</param>
        /// <param name="onlineApplication">Online application interface of the application containing the object <c>feature</c> is checked for</param>
        /// <returns>Supported state of <c>feature</c></returns>
        //------INTERFACE-------------------------------------
        public static bool OnlineApplicationFeatureSupported(OnlineFeatureEnum feature, IOnlineApplication onlineApplication)
        {
            // Any missing piece (no application, no project, no device, no target settings) or any
            // exception ends at the final return, so an unknown state counts as supported.
            if (onlineApplication != null && _project != null)
            {
                try
                {
                    // The handle comes from the engine's primary project rather than from the
                    // cached project field, so both are expected to refer to the same project.
                    int nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;

                    IOnlineApplicationObject appOnline = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle
                        , onlineApplication.ApplicationGuid).Object as IOnlineApplicationObject;

                    if (appOnline != null)
                    {
                        IDeviceObject dev = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, appOnline.DeviceGuid).Object as IDeviceObject;

                        if (dev != null)
                        {
                            ITargetSettings target = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(dev.DeviceIdentification);
                            if (target != null)
                            {
                                // Settings absent from the target default to this value, so a
                                // target restricted to explicit features reports every absent
                                // setting as unsupported.
                                bool bUnrestrictedMode = !LocalTargetSettings.OnlyExplicitFeaturesSupported.GetBoolValue(target);

                                switch (feature)
                                {
                                    case OnlineFeatureEnum.CoreApplicationHandling:
                                        return target.GetBoolValue(LocalTargetSettings.CoreApplicationHandlingSupported.Path, bUnrestrictedMode);
                                    case OnlineFeatureEnum.SourceDownload:
                                        return target.GetBoolValue(LocalTargetSettings.SourceDownloadAllowed.Path, bUnrestrictedMode);
                                    case OnlineFeatureEnum.OnlineChange:
                                        return target.GetBoolValue(LocalTargetSettings.OnlineChangeSupported.Path, bUnrestrictedMode);
                                    case OnlineFeatureEnum.BootApplication:
                                        return target.GetBoolValue(LocalTargetSettings.BootApplicationSupported.Path, bUnrestrictedMode);
                                    case OnlineFeatureEnum.BootApplicationOnlineCreate:
                                        return target.GetBoolValue(LocalTargetSettings.BootApplicationOnlineCreateSupported.Path, bUnrestrictedMode);
                                    case OnlineFeatureEnum.ForceVariables:
                                        return target.GetBoolValue(LocalTargetSettings.ForceVariablesSupported.Path, bUnrestrictedMode);
                                    case OnlineFeatureEnum.WriteVariables:
                                        return target.GetBoolValue(LocalTargetSettings.WriteVariablesSupported.Path, bUnrestrictedMode);
                                    case OnlineFeatureEnum.ConnectDevice:
                                        return target.GetBoolValue(LocalTargetSettings.ConnectDeviceSupported.Path, bUnrestrictedMode);
                                    case OnlineFeatureEnum.TransferFiles:
                                        return target.GetBoolValue(LocalTargetSettings.FileTransferSupported.Path, bUnrestrictedMode);
                                    case OnlineFeatureEnum.Breakpoints:
                                        return target.GetBoolValue(LocalTargetSettings.BreakpointsSupported.Path, bUnrestrictedMode);
                                    case OnlineFeatureEnum.DataBreakpoints:
                                        // Data breakpoints default to unsupported even in
                                        // unrestricted mode, the same as in ReadTargetSettings.
                                        return target.GetBoolValue(LocalTargetSettings.DataBreakpointsSupported.Path, false);
                                    case OnlineFeatureEnum.ConditionalBps:
                                        return target.GetBoolValue(LocalTargetSettings.ConditionalBreakpointsSupported.Path, bUnrestrictedMode);
                                    case OnlineFeatureEnum.CycleIndependentMonitoring:
                                        // These four settings are read with their own defaults,
                                        // not bUnrestrictedMode, so their results can differ from
                                        // the cached flags that ReadTargetSettings fills for the
                                        // same target.
                                        return LocalTargetSettings.CycleIndependentMonitoringSupported.GetBoolValue(target);
                                    case OnlineFeatureEnum.LockedMode:
                                        return LocalTargetSettings.LockedModeSupported.GetBoolValue(target);
                                    case OnlineFeatureEnum.OperationalMode:
                                        return LocalTargetSettings.OperationalModeSupported.GetBoolValue(target);
                                    case OnlineFeatureEnum.Wink:
                                        return LocalTargetSettings.InteractiveLoginWink.GetBoolValue(target);
                                    case OnlineFeatureEnum.MaxApps:
                                        // Returns true only when the target allows exactly one
                                        // application, so a value of 0 or 2 gives false.
                                        return LocalTargetSettings.MaxNumberOfApps.GetIntValue(target) == 1;
                                    default:
                                        return bUnrestrictedMode;
                                }
                            }
                        }
                    }
                }
                catch { /*ignore it and return default value*/ }
            }
            // Reached on every failed lookup and after any swallowed exception.
            return true;
        } //OnlineApplicationFeatureSupported()

        /// <summary>
        /// Event handler which handles modifications of device objects in order to update
        /// the local feature enabled state variables and the breakpoints of the device's applications.
        /// </summary>
        /// <param name="sender">object which sent the event</param>
        /// <param name="e">object providing the event arguments</param>
        private static void OnObjectModified(object sender, ObjectModifiedEventArgs e)
        {
            // Events from projects other than the cached primary project are ignored; before the
            // first project switch nothing is handled.
            if (_project != null && e.ProjectHandle == _project.Handle)
            {
                try
                {
                    IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);
                    // The stub is checked first so the full object is loaded only for device
                    // objects.
                    if (stub != null && typeof(IDeviceObject).IsAssignableFrom(stub.ObjectType)) 
                    { //the modified object is a device object
                        IDeviceObject dev = APEnvironment.ObjectMgr.GetObjectToRead(_project.Handle, e.ObjectGuid).Object as IDeviceObject;
                        if (dev != null)
                        {
                            // The defaults allow everything, so breakpoints are only touched when
                            // a setting actually forbids something.
                            bool bBps = true;
                            bool bCondBps = true;
                            bool bDataBps = true;
                            if (e.ObjectGuid == _activeDeviceGuid)
                            { //the modified device is the active device
                                // The cached flags are refreshed only for the active device; other
                                // devices are read without changing them. A null target here
                                // leaves the cached flags unchanged and keeps the defaults.
                                ReadTargetSettings(APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(dev.DeviceIdentification));
                                bBps = _bBreakpoints;
                                bCondBps = _bConditionalBps;
                                bDataBps = _bDataBreakpoints;
                            }
                            else
                            { //the modified device is not the active device
                                ITargetSettings target = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(dev.DeviceIdentification);
                                // Without target settings for a non-active device its breakpoints
                                // are left as they are.
                                if (target == null)
                                    return;
                                // These use the setting's own default, unlike ReadTargetSettings,
                                // which falls back to unrestricted mode.
                                bBps = LocalTargetSettings.BreakpointsSupported.GetBoolValue(target);
                                bCondBps = LocalTargetSettings.ConditionalBreakpointsSupported.GetBoolValue(target);
                                bDataBps = LocalTargetSettings.DataBreakpointsSupported.GetBoolValue(target);
                            }
                            if (!bBps || !bCondBps || !bDataBps)
                            { //any breakpoint settings are invalid
                                // Breakpoints are collected before any are cleared, so clearing
                                // does not change the collection being enumerated.
                                LList<IBP> oldBps = new LList<IBP>();
                                foreach (Guid appGuid in GetApplicationGuids(dev.MetaObject))   // get all bps for applications attached to the device
                                    oldBps.AddRange(APEnvironment.BPMgr.GetBreakpoints(appGuid));
                                // Each item is cast to IBP6 here, so every breakpoint the manager
                                // returns must implement it or the cast throws and the shared
                                // catch ends the loop.
                                foreach (IBP6 oldBp in oldBps)                                      // clear all unsupported BP - try to recreate others as target specification
                                {
                                    bool bDataBreakoint = oldBp.IsDataBreakpoint();                 // a visible data or normal bp?
                                    // The order matters: forbidden data breakpoints are removed
                                    // first, then everything when no breakpoints are allowed, and
                                    // only after that are conditional ones rebuilt.
                                    if (!bDataBps && bDataBreakoint)                                // data bp, but must not be present
                                        APEnvironment.BPMgr.ClearBreakpoint(oldBp);
                                    else if (!bBps)                                                 // no bp at all allowed and present
                                        APEnvironment.BPMgr.ClearBreakpoint(oldBp);                 // must be cleared anyway
                                    else if (!bCondBps)                                             // change in bp capabilities
                                    {//the modified device doesn't support conditional or any kind of bps
                                        // When conditions are unsupported, each remaining
                                        // breakpoint is replaced with one that has the same
                                        // location and actions but a null condition and an
                                        // EqualGreater hit-count rule. A data breakpoint's hit
                                        // count is reset to 0, while a code breakpoint keeps its
                                        // old hit count.
                                        APEnvironment.BPMgr.ClearBreakpoint(oldBp);
                                        IBP newBp = null;
                                        if (bDataBreakoint)
                                            newBp = APEnvironment.BPMgr.CreateDataBreakpoint(oldBp.ApplicationGuid
                                                                                        , oldBp.ProjectHandle
                                                                                        , oldBp.Data
                                                                                        , oldBp.DataLength
                                                                                        , oldBp.Tasks
                                                                                        , HitCountCondition.EqualGreater
                                                                                        , 0
                                                                                        , oldBp.Watchpoint
                                                                                        , null
                                                                                        , oldBp.CodeToExecute
                                                                                        , oldBp.LogMessageFormat);
                                        else
                                            newBp = APEnvironment.BPMgr.CreateBreakpoint(oldBp.ApplicationGuid
                                                                                        , oldBp.ProjectHandle
                                                                                        , oldBp.ObjectGuid
                                                                                        , oldBp.Position
                                                                                        , oldBp.InstancePaths
                                                                                        , oldBp.Tasks
                                                                                        , HitCountCondition.EqualGreater
                                                                                        , oldBp.HitCount
                                                                                        , oldBp.Watchpoint
                                                                                        , null
                                                                                        , oldBp.CodeToExecute
                                                                                        , oldBp.LogMessageFormat);
                                        // The replacement is registered only after the old
                                        // breakpoint has been cleared, so two breakpoints never
                                        // share one position.
                                        APEnvironment.BPMgr.SetBreakpoint(newBp);
                                    }
                                }
                            }
                        } //if (dev != null)
                    } //if type of modified object is a device object
                }
                catch { /*ignore it*/ }
            } //if (_project != null && e.ProjectHandle == _project.Handle)
        } //OnObjectModified()

        /// <summary>
        /// Event handler receiving events of a change of the project's active application
        /// in order to update the <see cref="IProject">project</see> variable containing
        /// the primary project and to call <see cref="UpdateFeatureSupport()"/> for updating the
        /// local feature enabled state variables.
        /// </summary>
        /// <param name="project">project object containing the new active application</param>
        private static void OnActiveApplicationChanged(IProject project)
        {
            // A null project is ignored, so the previous project and flags stay in place.
            if (project != null)
            {
                _project = project;
                UpdateFeatureSupport();
            }
        } //OnActiveApplicationChanged()

        /// <summary>
        /// Event handler receiving events of a change of the primary project in order to update
        /// the <see cref="IProject">project</see> variable containing the primary project and
        /// to call <see cref="UpdateFeatureSupport()"/> for updating the local feature enabled
        /// state variables.
        /// </summary>
        /// <param name="oldProject">old primary project</param>
        /// <param name="newProject">primary project object containing the new active application</param>
        /// 
        //------INTERFACE-------------------------------------
        public static void OnPrimaryProjectSwitched(IProject oldProject, IProject newProject)
        {
            if (newProject != null)
            {
                // The handler is taken off the old project before switching so events from a
                // project that is no longer primary do not update the flags.
                if (_project != null)
                    _project.ActiveApplicationChanged -= OnActiveApplicationChanged;
                _project = newProject;
                _project.ActiveApplicationChanged += OnActiveApplicationChanged;
                // The flags are refreshed at once, not only on the next application change.
                UpdateFeatureSupport();
            }
        } //OnPrimaryProjectSwitched()

        /// <summary>
        /// Getter of the guids of all applications attached to the plc logic of a device.
        /// </summary>
        /// <param name="topLevelDeviceMeta">meta object of top-level device the application in question is attached to (e.g. a gateway its devices are attached to)</param>
        /// <returns>list of applications attached to the device, empty if none is found</returns>
        private static LList<Guid> GetApplicationGuids(IMetaObject topLevelDeviceMeta)
        {
            // Only the first sub-object whose type is a PLC logic is searched; if none matches,
            // meta ends as the stub of the last sub-object, and then its subtree is searched
            // instead.
            LList<Guid> appGuids = new LList<Guid>();
            IMetaObjectStub meta = null;
            // traverse through top level device and search its plc logic object
            foreach (Guid plcGuid in topLevelDeviceMeta.SubObjectGuids)
            {
                meta = APEnvironment.ObjectMgr.GetMetaObjectStub(topLevelDeviceMeta.ProjectHandle, plcGuid);                    
                if (meta != null && typeof(IPlcLogicObject).IsAssignableFrom(meta.ObjectType))
                    break;          // found plc logic
            } //foreach ()
            // Also true when the device has no sub-objects at all, which gives an empty list.
            if (meta == null)       // unexpected, no plc logic attached to device
                return appGuids;
            else
            {
                LList<Guid> appLevel = new LList<Guid>();
                foreach (Guid appGuid in meta.SubObjectGuids)
                    appLevel.Add(appGuid);
                
                // Breadth-first walk below the PLC logic: each pass handles one level and collects
                // the children for the next pass, so applications nested at any depth are found.
                bool bMoreObjects = true;
                while (bMoreObjects)
                {
                    LList<Guid> objLevel = new LList<Guid>(appLevel);
                    appLevel.Clear();
                    bMoreObjects = false;

                    foreach (Guid objGuid in objLevel)
                    {
                        IMetaObjectStub objMeta = APEnvironment.ObjectMgr.GetMetaObjectStub(topLevelDeviceMeta.ProjectHandle, objGuid);
                        if (objMeta != null && typeof(IApplicationObject).IsAssignableFrom(objMeta.ObjectType))     // found application
                            appGuids.Add(objGuid);
                        // objMeta is used here without a null check, so a missing stub throws and
                        // the exception goes to the caller.
                        foreach(Guid subObjGuid in objMeta.SubObjectGuids)
                        {
                            bMoreObjects = true;
                            appLevel.Add(subObjGuid);
                        }
                    } //foreach (Guid objGuid in objLevel)
                } //while (bMoreObjects)
                return appGuids;
            } //else if (meta == null)
        } //GetApplicationGuids()

        /// <summary>
        /// Reads the local feature enabled state variables from the target settings
        /// of the given device.
        /// </summary>
        /// <param name="target">target settings interface for the update</param>
        private static bool ReadTargetSettings(ITargetSettings target)
        {
            if (target != null)
            {
                _bCycleIndependentMonitoring = LocalTargetSettings.CycleIndependentMonitoringSupported.GetBoolValue(target);
                // Must be set before the other flags, because it is the default for every setting
                // the target leaves out.
                _bUnrestrictedMode = !LocalTargetSettings.OnlyExplicitFeaturesSupported.GetBoolValue(target);  //only explicit features; all else must be enabled
                _bSourceDownload = target.GetBoolValue(LocalTargetSettings.SourceDownloadAllowed.Path, _bUnrestrictedMode);
                _bOnlineChange = target.GetBoolValue(LocalTargetSettings.OnlineChangeSupported.Path, _bUnrestrictedMode);
                _bBootApplication = target.GetBoolValue(LocalTargetSettings.BootApplicationSupported.Path, _bUnrestrictedMode);
                _bBootApplicationOnlineCreate = target.GetBoolValue(LocalTargetSettings.BootApplicationOnlineCreateSupported.Path, _bUnrestrictedMode);
                _bForceVars = target.GetBoolValue(LocalTargetSettings.ForceVariablesSupported.Path, _bUnrestrictedMode);
                _bWriteVars = target.GetBoolValue(LocalTargetSettings.WriteVariablesSupported.Path, _bUnrestrictedMode);
                _bConnectDevice = target.GetBoolValue(LocalTargetSettings.ConnectDeviceSupported.Path, _bUnrestrictedMode);
                _bFileTransfer = target.GetBoolValue(LocalTargetSettings.FileTransferSupported.Path, _bUnrestrictedMode);
                _bCoreApplicationHandling = target.GetBoolValue(LocalTargetSettings.CoreApplicationHandlingSupported.Path, _bUnrestrictedMode);
                _bBreakpoints = target.GetBoolValue(LocalTargetSettings.BreakpointsSupported.Path, _bUnrestrictedMode);
                // Data breakpoints default to false regardless of mode.
                _bDataBreakpoints = target.GetBoolValue(LocalTargetSettings.DataBreakpointsSupported.Path, false);
                _bConditionalBps = target.GetBoolValue(LocalTargetSettings.ConditionalBreakpointsSupported.Path, _bUnrestrictedMode);
                _bLockedMode = target.GetBoolValue(LocalTargetSettings.LockedModeSupported.Path, _bUnrestrictedMode);
                _bOperationalMode = target.GetBoolValue(LocalTargetSettings.OperationalModeSupported.Path, _bUnrestrictedMode);
                _bWink = target.GetBoolValue(LocalTargetSettings.InteractiveLoginWink.Path, _bUnrestrictedMode);
                // Clearing the flag makes OnlineFeatureSupported return the flags read above
                // instead of true for everything.
                _bMakeThemAllVisible = false;   // all target setting read, don't make all visible
                return true;    //everything went fine
            }
            // The cached flags keep their previous values when no settings are available.
            return false;       //no information available at the target settings interface
        } //ReadTargetSettings()

        /// <summary>
        /// Update local feature enabled state variables from the target settings of the device
        /// the active application is attached to. All features are made visible if an exception occurs.
        /// </summary>
        public static void UpdateFeatureSupport()
        {
            try
            {
                // A null project throws here, and the catch then makes every feature visible.
                IOnlineApplication onlineApp = APEnvironment.OnlineMgr.GetApplication(_project.ActiveApplication);

                if (onlineApp != null)
                {
                    // primary project may have different instance of online application
                    IOnlineApplicationObject appOnline = APEnvironment.ObjectMgr.GetObjectToRead(
                                                            _project.Handle, onlineApp.ApplicationGuid).Object as IOnlineApplicationObject;

                    if (appOnline != null)
                    {
                        IDeviceObject dev = APEnvironment.ObjectMgr.GetObjectToRead(_project.Handle, appOnline.DeviceGuid).Object as IDeviceObject;

                        if (dev != null)
                        {
                            // The device GUID is stored so OnObjectModified can tell whether a
                            // modified device is the active one.
                            _activeDeviceGuid = appOnline.DeviceGuid;
                            ReadTargetSettings(APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(dev.DeviceIdentification));
                        }
                    }
                }
            }
            catch { _bMakeThemAllVisible = true; } //Everything should be supported if an exception occurs
        } //UpdateFeatureSupport()

        /// <summary>
        /// The primary project from which all data are taken.
        /// </summary>
        private static IProject _project = null;

        /// <summary>
        /// Guid of device object the active application is attached to
        /// </summary>
        private static Guid _activeDeviceGuid = Guid.Empty;

        /// <summary>
        /// Contains the information whether all features should be made visible in the GUI or not, and thus controls
        /// the state of the features.
        /// <para></para>
        /// This flag is updated automatically after the primary application has been changed.
        /// The information for setting this flag is taken from the target settings maintained for the 
        /// current primary project.
        /// </summary>
        private static bool _bMakeThemAllVisible = true;

        /// <summary>private variable for feature switch (private due to local check of feature existence)</summary>
        private static bool _bUnrestrictedMode = true;
        /// <summary>private variable for feature switch (private due to local check of feature existence)</summary>
        private static bool _bOnlineChange = true;
        /// <summary>private variable for feature switch (private due to local check of feature existence)</summary>
        private static bool _bSourceDownload = true;
        /// <summary>private variable for feature switch (private due to local check of feature existence)</summary>
        private static bool _bBootApplication = true;
        /// <summary>private variable for feature switch (private due to local check of feature existence)</summary>
        private static bool _bBootApplicationOnlineCreate = true;
        /// <summary>private variable for feature switch (private due to local check of feature existence)</summary>
        private static bool _bForceVars = true;
        /// <summary>private variable for feature switch (private due to local check of feature existence)</summary>
        private static bool _bWriteVars = true;
        /// <summary>private variable for feature switch (private due to local check of feature existence)</summary>
        private static bool _bConnectDevice = true;
        /// <summary>private variable for feature switch (private due to local check of feature existence)</summary>
        private static bool _bFileTransfer = true;
        /// <summary>private variable for feature switch (private due to local check of feature existence)</summary>
        private static bool _bCoreApplicationHandling = true;
        /// <summary>private variable for feature switch (private due to local check of feature existence)</summary>
        private static bool _bBreakpoints = true;
        /// <summary>private variable for feature switch (private due to local check of feature existence)</summary>
        private static bool _bDataBreakpoints = false;
        /// <summary>private variable for feature switch (private due to local check of feature existence)</summary>
        private static bool _bConditionalBps = true;
        /// <summary>private variable for feature switch (private due to local check of feature existence)</summary>
        private static bool _bCycleIndependentMonitoring = false;
        /// <summary>private variable for feature switch (private due to local check of feature existence)</summary>
        private static bool _bLockedMode = false;
        /// <summary>private variable for feature switch (private due to local check of feature existence)</summary>
        private static bool _bOperationalMode = false;
        /// <summary>private variable for feature switch (private due to local check of feature existence)</summary>
        private static bool _bWink = false;
    } //OnlineDeviceFeatureSupportProvider
} //NS:PELTELOR.ElreVia.OnlineManager
