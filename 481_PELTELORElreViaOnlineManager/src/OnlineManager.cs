/*
 * Keeps one online device per device object and one online application per application object,
 * creating each on first request from a custom or wrapper type named in the device description, or
 * from a standard implementation when none is named or the named one is unusable. The manager
 * hooks the events of every device and application it caches and re-raises them to its own
 * subscribers with itself as sender. It also tracks which variables of each logged-in application
 * have prepared values, so it can warn before an editor closes. Gateways are loaded lazily from
 * user options and written back when the list changes or a project is saved. Sync files from
 * registered providers are downloaded to a connected device: directories are created on demand,
 * unchanged files are skipped by CRC, and errors are combined into one exception. A timer handler,
 * limited to at most one run per second, disconnects devices after user inactivity, and
 * project-closing handlers log out applications and disconnect devices.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml.Serialization;
using PELTELOR.ElreVia.AccessManagerIntegration;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Online.Exceptions;
using PELTELOR.ElreVia.Core.Online.OnlineManager;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.CoreHelpers;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Logging;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.OnlineManager
{
    /// <summary>
    /// Registered as the system instance for IOnlineManager and implements all its numbered
    /// versions plus the sync-file and compound-connect interfaces, so one instance serves every
    /// caller. None of the shared state in the Fields region is guarded by locks. The download and
    /// content-info wait loops pump Application.DoEvents, so UI events, including this class's own
    /// handlers, can run while those loops wait.
    /// </summary>
    [TypeGuid("{3E3236F8-9606-4f4d-83C9-7EF6C7FEB81E}")]
    [SystemInterface("PELTELOR.ElreVia.Core.Online.IOnlineManager")]
    public class OnlineManager : IOnlineManager15, IOnlineManager14, IOnlineManager13, IOnlineManager12, IOnlineManager11, IOnlineManager10,
                                 IOnlineManager9, IOnlineManager8, IOnlineManager7, IOnlineManager6, IOnlineManager5, IOnlineManager4, IOnlineManager3, IOnlineManager2, IOnlineManager,
                                 ISyncOnlineFileManager2, ISyncOnlineFileManager, ISystemInstanceRequiresInitialization, ICompoundDeviceConnectHandler
    {
        /// <summary>
        /// Set in every constructor call from IntPtr.Size, where a size of 8 bytes means a 64-bit
        /// process; being static, it holds the same value for all instances.
        /// </summary>
        internal static bool Is64BitProcess{ get; private set; }
        /// <summary>
        /// Name sent to the file-download notification service when the sync files belong to the
        /// device rather than to an application; DownloadSyncFiles_HandleFinallyCleanup compares
        /// the prepared name against it to choose the device-only finished mode.
        /// </summary>
        private const string DEVICE_IDENTIFIER = "<DEVICE>";

        /// <summary>
        /// True only while the body of TimerElapsed runs, so CancelTimer drops any tick that
        /// arrives during that work.
        /// </summary>
        bool _bInTimerElapsed;
        /// <summary>
        /// Tick count at the end of the last TimerElapsed run, or at construction; CancelTimer
        /// measures the one-second gap from here, so the first inactivity check happens at least
        /// one second after the manager is created.
        /// </summary>
        long _nLastTimerElapsed = DateTime.Now.Ticks;

        /// <summary>
        /// Creates the Monitoring helper bound to this manager; gateways, devices and applications
        /// are not loaded here but on first use.
        /// </summary>
        public OnlineManager()
        {
            _monitoring = new Monitoring(this);
            Is64BitProcess = IntPtr.Size == 8;
        }

        /// <summary>
        /// Runs once all system instances exist: hooks the feature-support provider to its events
        /// and attaches TimerElapsed to the shared device monitoring timer. Until this is called,
        /// no inactivity disconnect takes place.
        /// </summary>
        public void OnAllSystemInstancesAvailable()
        {
            OnlineDeviceFeatureSupportProvider.AttachToEvents();

            MonitoringTimerController.DeviceMonitoringTimer.Tick += TimerElapsed;
        }

        // one second, in ticks
        const long MONITORING_TICKS = 10000000;

        /// <summary>
        /// Returns true when the current tick must be skipped: a TimerElapsed run is still in
        /// progress, or less than MONITORING_TICKS (one second of 100-nanosecond ticks) has passed
        /// since the last run ended. Example: the last run ended at tick 50,000,000 and now is
        /// 55,000,000, a gap of half a second, so the tick is skipped.
        /// </summary>
        bool CancelTimer()
        {
            // the timer event may trigger a relogin to the runtime => while this handler runs, a second login must be avoided
            if (_bInTimerElapsed || (DateTime.Now.Ticks - _nLastTimerElapsed) < MONITORING_TICKS)
            {
                return true;
            }
            if (_nLastTimerElapsed > DateTime.Now.Ticks)
            {
                _nLastTimerElapsed = 0;
            }

            return false;
        }

        const string ONLINE_OPTIONS_SUBKEY = "{789E06AB-76F7-4A1A-953F-784A0560A755}";
        const string DISCONNECT_INACTIVITY = "DisconnectInactivity";
        const string DISCONNECT_INACTIVITY_DURATION = "DisconnectInactivityDuration";
        const string DISCONNECT_INACTIVITY_DURATION_OVERRIDE = "DisconnectInactivityDurationOverride";

        /// <summary>
        /// Reads the inactivity timeout in seconds from the user's online option key, or returns -1
        /// when none applies. An override of zero or more wins over the regular settings; a
        /// negative override is ignored. The regular duration counts only when DisconnectInactivity
        /// is stored as true. Example: override 0 returns 0, which TimerElapsed treats as disabled
        /// because it needs a positive duration; override -1 with DisconnectInactivity true and a
        /// duration of 600 returns 600.
        /// </summary>
        static int GetTimeoutDuration()
        {
            // OpenSubKey yields null when these options were never written, which falls through to
            // -1.
            var key = APEnvironment.OptionStorage.GetRootKey(OptionRoot.User).OpenSubKey(ONLINE_OPTIONS_SUBKEY);
            if (key != null)
            {
                if (key.HasValue(DISCONNECT_INACTIVITY_DURATION_OVERRIDE, typeof(int)))
                {
                    var duration = (int)key[DISCONNECT_INACTIVITY_DURATION_OVERRIDE];
                    if (duration >= 0)
                    {
                        return duration;
                    }
                }
                if (key.HasValue(DISCONNECT_INACTIVITY, typeof(bool))
                    && (bool)key[DISCONNECT_INACTIVITY])
                {
                    if (key.HasValue(DISCONNECT_INACTIVITY_DURATION, typeof(int)))
                    {
                        return (int)key[DISCONNECT_INACTIVITY_DURATION];
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// Inactivity check run from the monitoring timer. When the user has been idle at least as
        /// long as the configured timeout, every connected device that is the standard OnlineDevice
        /// class has its logged-on user reset and is disconnected, and then an information message
        /// naming the timeout is posted. Devices of other IOnlineDevice types stay connected.
        /// Exceptions are only written to debug output, so the handler stays attached and runs
        /// again on later ticks.
        /// </summary>
        void TimerElapsed(object sender, EventArgs e)
        {
            if (CancelTimer())
            {
                return;
            }
            // Set before any work, so a tick raised during this run is rejected by CancelTimer.
            _bInTimerElapsed = true;

            try
            {
                int inactiveSeconds = APEnvironment.InactivityService.GetInactiveSeconds();

                int durationSeconds = GetTimeoutDuration();
                // A timeout of zero or -1 disables the check. Example: a timeout of 300 with 301
                // idle seconds disconnects; 299 idle seconds does nothing.
                if (durationSeconds > 0 && inactiveSeconds >= durationSeconds)
                {
                    // logout or disconnect all connected devices:
                    foreach (IOnlineDevice onlineDevice in _onlineDevices.Values.Where(x => x.IsConnected))
                    {
                        var dev = onlineDevice as OnlineDevice;
                        if (dev != null)
                        {
                            dev.ResetLoggedOnUser();
                            dev.Disconnect(true, null);
                        }
                    }

                    AddOnlineMessage(string.Format(Strings.Disconnect_Inactivity, durationSeconds), Severity.Information);
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.ToString());
            }
            finally
            {
                // Runs even after an exception: clears the busy flag and restarts the one-second
                // gap from the end of this run, so a long disconnect is not followed at once by
                // another check.
                _bInTimerElapsed = false;
                _nLastTimerElapsed = DateTime.Now.Ticks;
            }
        }

        /// <summary>
        /// Posts a message to the online message category and does nothing when that category is
        /// not available. A message is tied to the primary project's handle when a project is open
        /// and to handle 0 otherwise, and carries no object guid.
        /// </summary>
        void AddOnlineMessage(string message, Severity severity)
        {
            if (APEnvironment.OnlineMessageCategoryOrNull == null)
            {
                return;
            }

            int nPrjHandle = 0;             // T3IGEC62667, handle=0 => online category = default category, see MessageStorage.AddMessage()
            if (APEnvironment.Engine.Projects.PrimaryProject != null)
            {
                nPrjHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            }

            var msg = new OnlineManagerMessage(message)
                {
                    Severity = severity,
                    ObjectGuid = Guid.Empty, // we cannot use the application guid because it may not yet be created  
                    ProjectHandle = nPrjHandle,
                };

            APEnvironment.MessageStorage.AddMessage(APEnvironment.OnlineMessageCategoryOrNull, msg);
        }

        #region IOnlineManager member functions

        /// <summary>
        /// Returns the first gateway configuration editor factory whose driver guid matches, or
        /// null when none matches; the environment is asked for a new set of factories on each
        /// call.
        /// </summary>
        public IGatewayConfigEditorFactory GetGatewayConfigEditorFactory(Guid driverGuid)
        {
            if (!_bInitialized)
            {
                Initialize();
            }

            return APEnvironment.CreateGatewayConfigEditorFactories().FirstOrDefault(f => f.DriverGuid.Equals(driverGuid));
        }

        /// <summary>
        /// Finds a gateway by exact, case-sensitive name and returns a new GatewayWrapper around
        /// it. Each call creates a new wrapper, so two results for the same gateway are distinct
        /// objects. A null name or no match gives null.
        /// </summary>
        public IGateway GetGateway(string stName)
        {
            if (!_bInitialized)
            {
                Initialize();
            }

            if (stName == null)
            {
                return null;
            }

            foreach (GatewayInstance gw in Gateways)
            {
                if (gw.Name == stName)
                {
                    return new GatewayWrapper(gw);
                }
            }
            return null;
        }

        /// <summary>
        /// Looks a gateway up by guid through the list indexer; Guid.Empty is rejected first and
        /// returns null.
        /// </summary>
        public IGateway GetGateway(Guid guidGateway)
        {
            if (!_bInitialized)
            {
                Initialize();
            }

            if (guidGateway.Equals(Guid.Empty))
            {
                return null;
            }

            GatewayInstance gw = Gateways[guidGateway];
            if (gw != null)
            {
                return new GatewayWrapper(gw);
            }
            return null;
        }

        /// <summary>
        /// Builds a snapshot array of new wrappers, sized by Count before enumerating; later
        /// changes to the gateway list do not affect the returned array.
        /// </summary>
        public IGateway[] GetGateways()
        {
            if (!_bInitialized)
            {
                Initialize();
            }

            var gg = new IGateway[Gateways.Count];
            int nIndex = 0;
            foreach (GatewayInstance gw in Gateways)
            {
                gg[nIndex] = new GatewayWrapper(gw);
                nIndex++;
            }
            return gg;
        }

        /// <summary>
        /// Convenience overload that uses a new random guid as the gateway id.
        /// </summary>
        public IGateway AddGateway(string stName, Guid guidDriver, IGatewayParams paramsDriver)
        {
            return AddGateway(stName, Guid.NewGuid(), guidDriver, paramsDriver);
        }

        /// <summary>
        /// Adds a gateway under a guid chosen by the caller; a guid already present throws
        /// ArgumentException. The new instance is registered through the indexer, and its rename
        /// event is hooked so that OnGatewayRenamed keeps the name lookup current. Saving follows
        /// only if GatewayInstanceList raises GatewaysChanged, which OnGatewaysChanged handles.
        /// </summary>
        public IGateway AddGateway(string stName, Guid guidGateway, Guid guidDriver, IGatewayParams paramsDriver)
        {
            if (!_bInitialized)
            {
                Initialize();
            }

            if (GetGateway(guidGateway) != null)
            {
                throw new ArgumentException("A gateway with the specified guid already exists", "guidGateway");
            }

            var newGateway = new GatewayInstance(guidGateway, stName, guidDriver, paramsDriver);

            Gateways[guidGateway] = newGateway;

            newGateway.GatewayRenamed += OnGatewayRenamed;

            return new GatewayWrapper(newGateway);
        }

        /// <summary>
        /// Removes by guid; an unknown guid is ignored without any report.
        /// </summary>
        public void RemoveGateway(Guid guidGateway)
        {
            if (!_bInitialized)
            {
                Initialize();
            }

            if (GetGateway(guidGateway) == null)
            {
                return;
            }

            Gateways.Remove(guidGateway);
        }

        /// <summary>
        /// Removes by name, using the same exact match as GetGateway; a null or unknown name is a
        /// no-op because GetGateway returns null for both.
        /// </summary>
        public void RemoveGateway(string stName)
        {
            if (!_bInitialized)
            {
                Initialize();
            }

            if (GetGateway(stName) == null)
            {
                return;
            }

            Gateways.Remove(stName);
        }

        /// <summary>
        /// Driver lookups are delegated to the gateway client manager created with this instance.
        /// </summary>
        public IGatewayDriver[] GetGatewayDrivers()
        {
            if (!_bInitialized)
            {
                Initialize();
            }
            return _gwClientMgr.GetGatewayDrivers();
        }

        public IGatewayDriver GetGatewayDriver(Guid driverGuid)
        {
            if (!_bInitialized)
            {
                Initialize();
            }
            return _gwClientMgr.GetDriver(driverGuid);
        }

        /// <summary>
        /// Creates an online device for an explicit address through a named gateway. A null or
        /// unknown gateway name does not fail: the device is created with Guid.Empty as its
        /// gateway. The device is not stored in the device cache and its login events are not
        /// forwarded; only OnlineDeviceCreated is raised, with Guid.Empty as the device object
        /// guid.
        /// </summary>
        public IOnlineDevice CreateOnlineDevice(string stGatewayName, IDeviceAddress addrDevice)
        {
            if (!_bInitialized)
            {
                Initialize();
            }

            var gw = GetGateway(stGatewayName);
            Guid gwGuid;
            if (gw != null)
            {
                gwGuid = gw.GatewayGuid;
            }
            else
            {
                gwGuid = Guid.Empty;
            }
            var retOnlDev = new OnlineDevice(gwGuid, addrDevice);
            OnOnlineDeviceCreated(this, new OnlineDeviceEventArgs(retOnlDev, Guid.Empty));
            return retOnlDev;
        }

        /// <summary>
        /// Builds the online device for a device object, honouring an optional custom type named by
        /// the 'OnlineDevice-typeguid' setting of the device description. No device object or no
        /// custom type gives the standard OnlineDevice. An ICustomOnlineDevice is initialized and
        /// used as it is. An IOnlineDeviceWrapper wraps a standard device. Every successful path
        /// raises OnlineDeviceCreated once. Unlike GetOnlineDevice, the result is not cached and
        /// Initialize is not called.
        /// </summary>
        public IOnlineDevice CreateOnlineDevice(Guid deviceObjectGuid)
        {
            try
            {
                IDeviceObject deviceObjectFromGuid = OnlineDevice.GetDeviceObjectFromGuid(deviceObjectGuid);
                if (deviceObjectFromGuid == null)
                {
                    return TriggerOnlineDeviceCreated(new OnlineDevice(deviceObjectGuid), deviceObjectGuid);
                }

                object customInstance = OnlineSettings.CreateCustomClassInstance("OnlineDevice-typeguid", deviceObjectFromGuid);
                if (customInstance == null)
                {
                    return TriggerOnlineDeviceCreated(new OnlineDevice(deviceObjectGuid), deviceObjectGuid);
                }

                ICustomOnlineDevice customOnlineDevice = customInstance as ICustomOnlineDevice;
                if (customOnlineDevice != null)
                {
                    customOnlineDevice.Initialize(deviceObjectGuid);
                    return TriggerOnlineDeviceCreated(customOnlineDevice, deviceObjectGuid);
                }

                // A wrapper gets a new standard OnlineDevice as its inner device. An extension
                // wrapper, when one is configured and implements IOnlineDeviceWrapper, wraps that
                // wrapper in turn, giving the chain extension, wrapper, standard device. A
                // configured extension type of any other kind is ignored.
                IOnlineDeviceWrapper onlineDeviceWrapper = customInstance as IOnlineDeviceWrapper;
                if (onlineDeviceWrapper != null)
                {
                    onlineDeviceWrapper.Initialize(deviceObjectGuid, new OnlineDevice(deviceObjectGuid));
                    object extInstance = OnlineSettings.CreateCustomClassInstance("OnlineDeviceExt-typeguid", deviceObjectFromGuid);
                    if (extInstance == null)
                    {
                        return TriggerOnlineDeviceCreated(onlineDeviceWrapper, deviceObjectGuid);
                    }

                    IOnlineDeviceWrapper extDeviceWrapper = extInstance as IOnlineDeviceWrapper;
                    if (extDeviceWrapper == null)
                    {
                        return TriggerOnlineDeviceCreated(onlineDeviceWrapper, deviceObjectGuid);
                    }

                    extDeviceWrapper.Initialize(deviceObjectGuid, onlineDeviceWrapper);
                    return TriggerOnlineDeviceCreated(extDeviceWrapper, deviceObjectGuid);
                }

                // A configured type that implements neither interface is reported through this
                // exception and replaced by the standard device in the catch block below; other
                // exception types are not caught and reach the caller.
                throw new OnlineSettingsException(deviceObjectFromGuid, "OnlineDevice-typeguid", "Specified type does not implemented the necessary interface (ICustomOnlineDevice or IOnlineDeviceWrapper)");
            }
            catch (OnlineSettingsException ex)
            {
                // Create standard online device if error in device description
                OnlineMessages.Error(deviceObjectGuid, "Created standard online device because of error in device description '" + ex.m_dev.DeviceInfo.Name + "':\n" + ex.Message);
                return TriggerOnlineDeviceCreated(new OnlineDevice(deviceObjectGuid), deviceObjectGuid);
            }
        }

        /// <summary>
        /// Raises OnlineDeviceCreated for the chosen device and returns it, so each return path in
        /// CreateOnlineDevice notifies and returns in one expression.
        /// </summary>
        private IOnlineDevice TriggerOnlineDeviceCreated(IOnlineDevice newDevice, Guid deviceObjeGuid)
        {
            OnOnlineDeviceCreated(this, new OnlineDeviceEventArgs(newDevice, deviceObjeGuid));
            return newDevice;
        }

        /// <summary>
        /// Delegates to Monitoring without calling Initialize.
        /// </summary>
        public IMonitoringExpression[] GetMonitoringExpressions(IOnlineVarRef[] variables)
        {
            return MonitoringInstance.GetMonitoringExpressions(variables);
        }

        /// <summary>
        /// Builds the online application for an application object. It mirrors CreateOnlineDevice,
        /// but the custom type comes from the 'OnlineApplication-typeguid' setting of the device
        /// that owns the application, and there is no extension wrapper level.
        /// bIsCustomOnlineApplication becomes true only when a custom or wrapper type was used;
        /// SubscribeForOnlineAppEvents needs it to hook FlowControlEnabledChanged. A guid that is
        /// not an online-capable application object throws ArgumentException, which is outside the
        /// catch and reaches GetApplication.
        /// </summary>
        private IOnlineApplication CreateOnlineApplication(Guid oapplObjectGuid, out bool bIsCustomOnlineApplication)
        {
            bIsCustomOnlineApplication = false;
            try
            {
                IOnlineApplicationObject onlApplObjectFromGuid = OnlineApplication.GetOnlApplObjectFromGuid(oapplObjectGuid);
                if (onlApplObjectFromGuid == null)
                {
                    throw new ArgumentException("Cannot create an OnlineApplication for a guid that does not refer to an ApplicationObject with online support", "oapplObjectGuid");
                }
                // An application with no owning device, or whose device object cannot be found,
                // has no description to name a custom type and gets the standard implementation.
                if (onlApplObjectFromGuid.DeviceGuid == Guid.Empty)
                {
                    return new OnlineApplication(oapplObjectGuid);
                }
                IDeviceObject deviceObjectFromGuid = OnlineDevice.GetDeviceObjectFromGuid(onlApplObjectFromGuid.DeviceGuid);
                if (deviceObjectFromGuid == null)
                {
                    return new OnlineApplication(oapplObjectGuid);
                }
                object customInstance = OnlineSettings.CreateCustomClassInstance("OnlineApplication-typeguid", deviceObjectFromGuid);
                if (customInstance == null)
                {
                    return new OnlineApplication(oapplObjectGuid);
                }
                ICustomOnlineApplication customOnlineApplication = customInstance as ICustomOnlineApplication;
                if (customOnlineApplication != null)
                {
                    customOnlineApplication.Initialize(onlApplObjectFromGuid);
                    bIsCustomOnlineApplication = true;
                    return customOnlineApplication;
                }
                IOnlineApplicationWrapper onlineApplicationWrapper = customInstance as IOnlineApplicationWrapper;
                if (onlineApplicationWrapper != null)
                {
                    onlineApplicationWrapper.Initialize(onlApplObjectFromGuid, new OnlineApplication(oapplObjectGuid));
                    bIsCustomOnlineApplication = true;
                    return onlineApplicationWrapper;
                }
                throw new OnlineSettingsException(deviceObjectFromGuid, "OnlineApplication-typeguid", "Specified type does not implemented the necessary interface (ICustomOnlineApplication or IOnlineApplicationWrapper)");
            }
            catch (OnlineSettingsException ex)
            {
                OnlineMessages.Error(oapplObjectGuid, "Created standard online application because of error in device description '" + ex.m_dev.DeviceInfo.Name + "':\n" + ex.Message);
                return new OnlineApplication(oapplObjectGuid);
            }
        }

        /// <summary>
        /// When a device object of the primary project is updated, drops the cached online
        /// applications that belong to it, so the next GetApplication call builds them again
        /// against the updated device. Updates in other projects are ignored.
        /// </summary>
        private void OnDeviceUpdated(object sender, DeviceEventArgs e)
        {
            if (APEnvironment.Engine.Projects.PrimaryProject != null && APEnvironment.Engine.Projects.PrimaryProject.Handle == e.ProjectHandle)
            {
                RemoveOnlineApplications(e.ObjectGuid, e.ProjectHandle);
            }
        }

        /// <summary>
        /// Drops cached online applications whose object tree root is the given device. For each
        /// application the parent chain is followed up to the object with an empty parent guid, and
        /// that root's guid is compared. Removed applications are unsubscribed from event
        /// forwarding. Any exception ends the remaining work and is only written to debug output.
        /// </summary>
        void RemoveOnlineApplications(Guid deviceObjectGuid, int nProjectHandle)
        {
            var toBeRemoved = new LList<Guid>();
            try
            {
                foreach (IOnlineApplication onlineApp in _onlineApps.Values)
                {
                    IMetaObjectStub mosParent = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, onlineApp.ApplicationGuid);

                    // Example: an application whose parent is a folder object, whose parent is
                    // device D, climbs two levels and stops at D, which has no parent; the
                    // application is removed when D is updated.
                    while (mosParent.ParentObjectGuid != Guid.Empty)
                    {
                        mosParent = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, mosParent.ParentObjectGuid);
                    }
                    
                    if (mosParent.ObjectGuid == deviceObjectGuid)
                        toBeRemoved.Add(onlineApp.ApplicationGuid);
                }
                // T3IBAC50410 safe while iterating with enumerator
                foreach (Guid removeMe in toBeRemoved)
                {
                    IOnlineApplication app = _onlineApps[removeMe];
                    UnsubscribeFromOnlineAppEvents(app);
                    _onlineApps.Remove(removeMe);
                }
            }
            catch (Exception e)
            {
                Debug.WriteLine(e.ToString());                
            }       
        }

        /// <summary>
        /// Registers an online device under a temporary guid and replaces any device already stored
        /// there. Because it shares _onlineDevices with GetOnlineDevice, a later GetOnlineDevice
        /// for the same guid returns this device without creating or subscribing a new one.
        /// </summary>
        internal void AddTemporaryOnlineDeviceToCache(Guid temporaryGuid, IOnlineDevice online)
        {
            _onlineDevices[temporaryGuid] = online;
        }

        /// <summary>
        /// Removing an unknown temporary guid is a no-op.
        /// </summary>
        internal void RemoveTemporaryOnlineDeviceFromCache(Guid temporaryGuid)
        {
            if (_onlineDevices.ContainsKey(temporaryGuid))
            {
                _onlineDevices.Remove(temporaryGuid);
            }
        }

        /// <summary>
        /// Returns the cached online device for a device object and creates it through
        /// CreateOnlineDevice on first request. Event forwarding is set up only at creation, so
        /// each device created here is subscribed once. Devices implementing IOnlineDevice18 or
        /// IOnlineDevice22 also forward their before-write and during-login events.
        /// </summary>
        public IOnlineDevice GetOnlineDevice(Guid deviceObjectGuid)
        {
            if (!_bInitialized)
            {
                Initialize();
            }

            if (!_onlineDevices.ContainsKey(deviceObjectGuid))
            {
                IOnlineDevice app = CreateOnlineDevice(deviceObjectGuid);
                app.AfterDeviceLogin += OnAfterDeviceLogin;
                app.AfterDeviceLogout += OnAfterDeviceLogout;
                app.BeforeDeviceLogin += OnBeforeDeviceLogin;
                app.BeforeDeviceLogout += OnBeforeDeviceLogout;

                // initialize event forwarding for newly created online device
                if (app is IOnlineDevice18)
                {
	                ((IOnlineDevice18)app).BeforeWriteVariables += OnBeforeWriteVariables;
                }
                if (app is IOnlineDevice22)
                {
	                ((IOnlineDevice22)app).DuringDeviceLogin += OnDuringDeviceLogin;
	            }

                // The device is stored only after its handlers are attached; if CreateOnlineDevice
                // throws, nothing is cached and the next call tries again.
                _onlineDevices[deviceObjectGuid] = app;
            }
            return _onlineDevices[deviceObjectGuid];
        }

        /// <summary>
        /// Looks up a cached device without creating one and without calling Initialize. Before the
        /// manager is initialized it answers null, even for devices added with
        /// AddTemporaryOnlineDeviceToCache.
        /// </summary>
        internal IOnlineDevice GetExistingOnlineDeviceOrNullInternal(Guid resObjectGuid)
        {
            if (!_bInitialized)
            {
                return null;
            }
            else if (_onlineDevices.ContainsKey(resObjectGuid))
            {
                return _onlineDevices[resObjectGuid];
            }
            return null;
        }

        /// <summary>
        /// Returns the cached online application for an application guid and creates and subscribes
        /// it on first request. Guid.Empty yields null unless something is already cached under it.
        /// Any failure during creation, including the ArgumentException for a guid that is not an
        /// online application object, is written to debug output and gives null. Nothing is cached
        /// in that case, so the next call tries again.
        /// </summary>
        public IOnlineApplication GetApplication(Guid onlineApplicationGuid)
        {
            if (!_bInitialized)
            {
                Initialize();
            }

            if (!_onlineApps.ContainsKey(onlineApplicationGuid))
            {
                if (Guid.Empty.Equals(onlineApplicationGuid))
                {
                    return null;
                }
                try
                {
                    IOnlineApplication app;
                    bool isCustomOnlineApp;
                    app = CreateOnlineApplication(onlineApplicationGuid, out isCustomOnlineApp);
                    SubscribeForOnlineAppEvents(app, isCustomOnlineApp);
                    _onlineApps[onlineApplicationGuid] = app;
                }
                catch (Exception e)
                {
                    Debug.WriteLine(e.ToString());
                    return null;
                }
            }
            return _onlineApps[onlineApplicationGuid];
        }

        /// <summary>
        /// Attaches forwarding handlers for the events that the application's interface versions
        /// expose. The checks for versions 6, 9, 13 and 20 cast from the IOnlineApplication2
        /// result, so an application without IOnlineApplication2 gets only the base events. The
        /// version 9 branch also hooks the offline boot application events through
        /// IOnlineApplication8. FlowControlEnabledChanged is hooked only for custom or wrapper
        /// applications.
        /// </summary>
        void SubscribeForOnlineAppEvents(IOnlineApplication app, bool bIsCustomOnlineApplication)
        {
            app.AfterApplicationLogin += OnAfterApplicationLogin;
            app.AfterApplicationLogout += OnAfterApplicationLogout;
            app.BeforeApplicationLogin += OnBeforeApplicationLogin;
            app.BeforeApplicationLogout += OnBeforeApplicationLogout;
            app.ApplicationStateChanged += OnApplicationStateChanged;
            app.OperatingStateChanged += OnOperatingStateChanged;
            app.CurrentPositionChanged += OnCurrentPositionChanged;

            var a1 = app as IOnlineApplication2;
            if (a1 != null)
            {
                a1.BeforeApplicationDownload += OnBeforeApplicationDownload;
                a1.DuringApplicationDownload += OnDuringApplicationDownload;
                a1.AfterApplicationDownload += OnAfterApplicationDownload;
            }

            var a6 = a1 as IOnlineApplication6;
            if (a6 != null)
            {
                a6.OnForcingVariables += ForcingVariables;
                a6.OnWritingVariables += WritingVariables;
            }

            var a9 = a1 as IOnlineApplication9;
            if (a9 != null)
            {
                a9.AfterApplicationReset += OnAfterApplicationReset;
                ((IOnlineApplication8)a9).BeforeOfflineBootapplication += OnBeforeOfflineBootApplication;
                ((IOnlineApplication8)a9).AfterOfflineBootapplication += OnAfterOfflineBootApplication;
            }

            var a13 = a1 as IOnlineApplication13;
            if (a13!=null)
            {
                a13.AfterApplicationDownload2 += OnAfterApplicationDownload2;
            }

            var a20 = a1 as IOnlineApplication20;
            if (a20 != null)
            {
                a20.BeforeWriteVariables += OnBeforeWriteVariables;
                a20.BeforeForceVariables += OnBeforeForceVariables;
            }

            if (bIsCustomOnlineApplication)
            {
                var a12 = app as IOnlineApplication12;
                if (a12 != null)
                {
                    a12.FlowControlEnabledChanged += OnApplicationFlowControlEnabledChanged;
                }
            }
        }

        /// <summary>
        /// Detaches the handlers SubscribeForOnlineAppEvents can attach, using the same cast chain;
        /// the flow-control handler is detached whenever the application implements
        /// IOnlineApplication12, whatever kind of application it is. Call it before a cached
        /// application is replaced or dropped, so the manager stops forwarding its events.
        /// </summary>
        void UnsubscribeFromOnlineAppEvents(IOnlineApplication app)
        {
            app.AfterApplicationLogin -= OnAfterApplicationLogin;
            app.AfterApplicationLogout -= OnAfterApplicationLogout;
            app.BeforeApplicationLogin -= OnBeforeApplicationLogin;
            app.BeforeApplicationLogout -= OnBeforeApplicationLogout;
            app.ApplicationStateChanged -= OnApplicationStateChanged;
            app.OperatingStateChanged -= OnOperatingStateChanged;
            app.CurrentPositionChanged -= OnCurrentPositionChanged;

            var a1 = app as IOnlineApplication2;
            if (a1 != null)
            {
                a1.BeforeApplicationDownload -= OnBeforeApplicationDownload;
                a1.DuringApplicationDownload -= OnDuringApplicationDownload;
                a1.AfterApplicationDownload -= OnAfterApplicationDownload;
            }

            var a6 = a1 as IOnlineApplication6;
            if (a6 != null)
            {
                a6.OnForcingVariables -= ForcingVariables;
                a6.OnWritingVariables -= WritingVariables;
            }

            var a9 = a1 as IOnlineApplication9;
            if (a9 != null)
            {
                a9.AfterApplicationReset -= OnAfterApplicationReset;
                ((IOnlineApplication8)a9).BeforeOfflineBootapplication -= OnBeforeOfflineBootApplication;
                ((IOnlineApplication8)a9).AfterOfflineBootapplication -= OnAfterOfflineBootApplication;                
            }

            var a13 = a1 as IOnlineApplication13;
            if (a13!=null)
            {
                a13.AfterApplicationDownload2 -= OnAfterApplicationDownload2;
            }

            var a20 = a1 as IOnlineApplication20;
            if (a20 != null)
            {
                a20.BeforeWriteVariables -= OnBeforeWriteVariables;
                a20.BeforeForceVariables -= OnBeforeForceVariables;
            }

            var a12 = app as IOnlineApplication12;
            if (a12 != null)
            {
                a12.FlowControlEnabledChanged -= OnApplicationFlowControlEnabledChanged;
            }
        }

        /// <summary>
        /// Both overloads pass zeros for target type, id and version to CreateTargetDescription2.
        /// This one maps stTargetName to the device name and calls Initialize first. The
        /// three-argument overload uses stName as the node name, leaves the device and vendor names
        /// empty and does not initialize.
        /// </summary>
        public ITargetDescription CreateTargetDescription(IDeviceAddress addrDevice, IDeviceAddress addrParent, string stNodeName, string stTargetName)
        {
            if (!_bInitialized)
            {
                Initialize();
            }
            return CreateTargetDescription2(addrDevice, addrParent, 0, 0, 0, stNodeName, stTargetName, String.Empty);
        }

        public ITargetDescription CreateTargetDescription(IDeviceAddress address, IDeviceAddress parent, string stName)
        {
            return CreateTargetDescription2(address, parent, 0, 0, 0, stName, string.Empty, string.Empty);
        }

        public IGatewayParams CreateGatewayParams()
        {
            return APEnvironment.GatewayService.CreateGatewayParams();
        }

        /// <summary>
        /// Creates a watch through Monitoring. When the watch supports IOnlineVarRef3, its
        /// prepared-value changes are hooked to ChangingPreparedValues, which forwards them to
        /// OnChangingPreparedValues subscribers and updates the prepared values list of the
        /// application.
        /// </summary>
        public IOnlineVarRef CreateWatch(IVarRef varRef)
        {
            if (!_bInitialized)
            {
                Initialize();
            }

            var watch = _monitoring.CreateWatch(varRef) as IOnlineVarRef3;
            if (watch != null)
            {
                watch.OnChangingPreparedValues += ChangingPreparedValues;
            }

            return watch;
        }

        /// <summary>
        /// Each public event keeps its subscribers in a WeakMulticastDelegate field, with add going
        /// through CombineUnique and remove through Remove. The matching private forwarder raises
        /// it with Invoke and an argument array of this manager and the event arguments, so
        /// subscribers see the manager as sender, not the device or application that raised the
        /// original event.
        /// </summary>
        public event BeforeDeviceLoginEventHandler BeforeDeviceLogin
        {
            add { _ehBeforeDeviceLogin = WeakMulticastDelegate.CombineUnique(_ehBeforeDeviceLogin, value); }
            remove { _ehBeforeDeviceLogin = WeakMulticastDelegate.Remove(_ehBeforeDeviceLogin, value); }
        }

        /// <summary>
        /// Fed only by devices implementing IOnlineDevice22; see GetOnlineDevice.
        /// </summary>
        public event EventHandler<DuringDeviceLoginEventArgs> DuringDeviceLogin
        {
            add { _ehDuringDeviceLogin = WeakMulticastDelegate.CombineUnique(_ehDuringDeviceLogin, value); }
            remove { _ehDuringDeviceLogin = WeakMulticastDelegate.Remove(_ehDuringDeviceLogin, value); }
        }

        public event AfterDeviceLoginEventHandler AfterDeviceLogin
        {
            add { _ehAfterDeviceLogin = WeakMulticastDelegate.CombineUnique(_ehAfterDeviceLogin, value); }
            remove { _ehAfterDeviceLogin = WeakMulticastDelegate.Remove(_ehAfterDeviceLogin, value); }
        }

        public event BeforeDeviceLogoutEventHandler BeforeDeviceLogout
        {
            add { _ehBeforeDeviceLogout = WeakMulticastDelegate.CombineUnique(_ehBeforeDeviceLogout, value); }
            remove { _ehBeforeDeviceLogout = WeakMulticastDelegate.Remove(_ehBeforeDeviceLogout, value); }
        }

        public event AfterDeviceLogoutEventHandler AfterDeviceLogout
        {
            add { _ehAfterDeviceLogout = WeakMulticastDelegate.CombineUnique(_ehAfterDeviceLogout, value); }
            remove { _ehAfterDeviceLogout = WeakMulticastDelegate.Remove(_ehAfterDeviceLogout, value); }
        }

        /// <summary>
        /// The application events below are fed only by applications cached through GetApplication
        /// or SetCustomOnlineApplication, because only those are subscribed.
        /// </summary>
        public event BeforeApplicationLoginEventHandler BeforeApplicationLogin
        {
            add { _ehBeforeApplicationLogin = WeakMulticastDelegate.CombineUnique(_ehBeforeApplicationLogin, value); }
            remove { _ehBeforeApplicationLogin = WeakMulticastDelegate.Remove(_ehBeforeApplicationLogin, value); }
        }

        public event AfterApplicationLoginEventHandler AfterApplicationLogin
        {
            add { _ehAfterApplicationLogin = WeakMulticastDelegate.CombineUnique(_ehAfterApplicationLogin, value); }
            remove { _ehAfterApplicationLogin = WeakMulticastDelegate.Remove(_ehAfterApplicationLogin, value); }
        }

        public event BeforeApplicationLogoutEventHandler BeforeApplicationLogout
        {
            add { _ehBeforeApplicationLogout = WeakMulticastDelegate.CombineUnique(_ehBeforeApplicationLogout, value); }
            remove { _ehBeforeApplicationLogout = WeakMulticastDelegate.Remove(_ehBeforeApplicationLogout, value); }
        }

        public event AfterApplicationLogoutEventHandler AfterApplicationLogout
        {
            add { _ehAfterApplicationLogout = WeakMulticastDelegate.CombineUnique(_ehAfterApplicationLogout, value); }
            remove { _ehAfterApplicationLogout = WeakMulticastDelegate.Remove(_ehAfterApplicationLogout, value); }
        }

        public event ApplicationStateChangedEventHandler ApplicationStateChanged
        {
            add { _ehApplicationStateChanged = WeakMulticastDelegate.CombineUnique(_ehApplicationStateChanged, value); }
            remove { _ehApplicationStateChanged = WeakMulticastDelegate.Remove(_ehApplicationStateChanged, value); }
        }

        public event OperatingStateChangedEventHandler OperatingStateChanged
        {
            add { _ehOperatingStateChanged = WeakMulticastDelegate.CombineUnique(_ehOperatingStateChanged, value); }
            remove { _ehOperatingStateChanged = WeakMulticastDelegate.Remove(_ehOperatingStateChanged, value); }
        }

        public event CurrentPositionChangedEventHandler CurrentPositionChanged
        {
            add { _ehCurrentPositionChanged = WeakMulticastDelegate.CombineUnique(_ehCurrentPositionChanged, value); }
            remove { _ehCurrentPositionChanged = WeakMulticastDelegate.Remove(_ehCurrentPositionChanged, value); }
        }

        /// <summary>
        /// Parameter watches are created by Monitoring after lazy initialization; unlike
        /// CreateWatch, their prepared-value changes are not hooked here.
        /// </summary>
        public IOnlineVarRef CreateParameterWatch(Guid guidDevice, int nModuleId, long lParameterId, int nBitOffset, string stType)
        {
            if (!_bInitialized)
            {
                Initialize();
            }
            return _monitoring.CreateParameterWatch(guidDevice, nModuleId, lParameterId, nBitOffset, stType);
        }

        /// <summary>
        /// Fed by applications implementing IOnlineApplication2. OnBeforeApplicationDownload clears
        /// the watches of the application before subscribers see this event, except for
        /// online-change downloads.
        /// </summary>
        public event BeforeApplicationDownloadEventHandler BeforeApplicationDownload
        {
            add { _ehBeforeApplicationDownload = WeakMulticastDelegate.CombineUnique(_ehBeforeApplicationDownload, value); }
            remove { _ehBeforeApplicationDownload = WeakMulticastDelegate.Remove(_ehBeforeApplicationDownload, value); }
        }

        public event DuringApplicationDownloadEventHandler DuringApplicationDownload
        {
            add { _ehDuringAppliationDownload = WeakMulticastDelegate.CombineUnique(_ehDuringAppliationDownload, value); }
            remove { _ehDuringAppliationDownload = WeakMulticastDelegate.Remove(_ehDuringAppliationDownload, value); }
        }

        public event AfterApplicationDownloadEventHandler AfterApplicationDownload
        {
            add { _ehAfterApplicationDownload = WeakMulticastDelegate.CombineUnique(_ehAfterApplicationDownload, value); }
            remove { _ehAfterApplicationDownload = WeakMulticastDelegate.Remove(_ehAfterApplicationDownload, value); }
        }
        
        /// <summary>
        /// Fed only by applications implementing IOnlineApplication13, which is reached through
        /// IOnlineApplication2.
        /// </summary>
        public event AfterApplicationDownload2EventHandler AfterApplicationDownload2
        {
            add { _ehAfterApplicationDownload2 = WeakMulticastDelegate.CombineUnique(_ehAfterApplicationDownload2, value); }
            remove { _ehAfterApplicationDownload2 = WeakMulticastDelegate.Remove(_ehAfterApplicationDownload2, value); }
        }

        /// <summary>
        /// Fed only by applications implementing IOnlineApplication9.
        /// </summary>
        public event AfterApplicationResetEventHandler AfterApplicationReset
        {
            add { _ehAfterApplicationReset = WeakMulticastDelegate.CombineUnique(_ehAfterApplicationReset, value); }
            remove { _ehAfterApplicationReset = WeakMulticastDelegate.Remove(_ehAfterApplicationReset, value); }
        }

        /// <summary>
        /// Passes every field to the gateway service unchanged; the simpler CreateTargetDescription
        /// overloads end here.
        /// </summary>
        public ITargetDescription2 CreateTargetDescription2(IDeviceAddress addrDevice, IDeviceAddress addrParent, uint uiTargetType, uint uiTargetId, uint uiTargetVersion, string stNodeName, string stDeviceName, string stVendorName)
        {
            return APEnvironment.GatewayService.CreateTargetDescription(addrDevice, addrParent, uiTargetType, uiTargetId, uiTargetVersion, stNodeName, stDeviceName, stVendorName);
        }

        /// <summary>
        /// Module-type and instance variant of CreateParameterWatch; bClientControlled is handed to
        /// Monitoring unchanged.
        /// </summary>
        public IOnlineVarRef2 CreateParameterWatch(Guid guidDevice, int nModuleType, int nInstance, long lParameterId, int nBitOffset, string stType, bool bClientControlled)
        {
            if (!_bInitialized)
            {
                Initialize();
            }
            return _monitoring.CreateParameterWatch(guidDevice, nModuleType, nInstance, lParameterId, nBitOffset, stType, bClientControlled);
        }

        /// <summary>
        /// Returns a new array of the cached applications that are logged in. With bIgnoreHidden,
        /// applications that IsHiddenApplication reports as hidden somewhere in their parent chain
        /// are left out. Only applications already in the cache are considered; with no primary
        /// project the result is an empty array.
        /// </summary>
        public IOnlineApplication[] GetLoggedInApplications(bool bIgnoreHidden)
        {
            var xList = new LList<IOnlineApplication>();
            IProject proj = APEnvironment.Engine.Projects.PrimaryProject;
            if (proj == null)
            {
                return new IOnlineApplication[0]; // no project open => return empty list
            }
            foreach(IOnlineApplication app in _onlineApps.Values)
            {
                if (app.IsLoggedIn)
                {
                    if(!bIgnoreHidden || !IsHiddenApplication(proj.Handle, app))
                    {
                    xList.Add(app);
                }
                }
            }
            IOnlineApplication[] apps = new IOnlineApplication[xList.Count];
            xList.CopyTo(apps);
            return apps;
        }

        /// <summary>
        /// Registers the single callback that RaiseProvideCredentials falls back to. Replacing an
        /// existing callback needs bAllowOverwrite; otherwise InvalidOperationException is thrown.
        /// Passing null with bAllowOverwrite removes the callback, and credential requests without
        /// a temporary context then report false.
        /// </summary>
        public void SetProvideCredentialsHandler(ProvideCredentialsHandler callback, bool bAllowOverwrite)
        {
            if (_provideCredentialsCallback != null && !bAllowOverwrite)
            {
                throw new InvalidOperationException("The provide credentials callback is already registered");
            }
            _provideCredentialsCallback = callback;
        }

        /// <summary>
        /// Asks for login credentials and returns true when the request was handled, whether
        /// answered or cancelled, and false when nothing could answer it. The newest temporary
        /// context is asked first, at most once per args object: ContextQueried marks it as asked,
        /// and a second request with the same args is cancelled with an authentication failure. If
        /// the context declines, PermittedSourceKindsForFallback decides: zero ends with false, any
        /// other value narrows the permitted sources and hands the request to the registered
        /// callback.
        /// </summary>
        internal bool RaiseProvideCredentials(object sender, IOnlineManagerProvideCredentialsArgs args)
        {
            var context = CurrentTemporaryLoginCredentialsContext;
            if (context != null)
            {
                var context2 = CurrentTemporaryLoginCredentialsContext as ITemporaryLoginCredentialsContext2;
                // When the context supports resetting and the request permits only the temporary
                // context, ContextQueried is cleared, so the context is asked again instead of the
                // request being cancelled.
                if (context2 != null && context2.AllowResetContextQueried)
                {
                    var args2 = args as IProvideCredentialsArgs2;
                    if (args2 != null && args2.PermittedSourceKinds == CredentialSourceKind.TemporaryContextOnly)
                    {
                        args.ContextQueried = false;
                    }
                }

                if (args.ContextQueried)
                {
                    args.Cancel(new AuthenticationFailedException(Strings.InvalidUserAuthentication));
                    return true;
                }
                bool bQueried = context.QueryForCredentials(sender, args);
                args.ContextQueried = true;
                if (bQueried)
                {
                    return true;
                }
                // Example: a context that returns false with fallback kinds other than zero lets
                // the registered callback answer, but only from those kinds; with no callback
                // registered the result is false.
                var sourceKindsForFallback = context.PermittedSourceKindsForFallback;
                if (sourceKindsForFallback == 0)
                {
                    return false;
                }
                args.PermittedSourceKinds = sourceKindsForFallback;
            }
            if (_provideCredentialsCallback == null)
            {
                return false;
            }
            _provideCredentialsCallback(sender, args);
            return true;
        }

        public event OnForcingVariablesEventHandler OnForcingVariables
        {
            add { _ehOnForcingVariables = WeakMulticastDelegate.CombineUnique(_ehOnForcingVariables, value); }
            remove { _ehOnForcingVariables = WeakMulticastDelegate.Remove(_ehOnForcingVariables, value); }
        }

        /// <summary>
        /// Raised by WritingVariables only for plain OnlineEventArgs, or for OnlineEventArgs2 whose
        /// cause is Valid.
        /// </summary>
        public event OnWritingVariablesEventHandler OnWritingVariables
        {
            add { _ehOnWritingVariables = WeakMulticastDelegate.CombineUnique(_ehOnWritingVariables, value); }
            remove { _ehOnWritingVariables = WeakMulticastDelegate.Remove(_ehOnWritingVariables, value); }
        }

        /// <summary>
        /// Raised by ChangingPreparedValues with the changed IVarRef as second argument instead of
        /// an EventArgs object.
        /// </summary>
        public event OnChangingPreparedValuesEventHandler OnChangingPreparedValues
        {
            add { _ehOnChangingPreparedValues = WeakMulticastDelegate.CombineUnique(_ehOnChangingPreparedValues, value); }
            remove { _ehOnChangingPreparedValues = WeakMulticastDelegate.Remove(_ehOnChangingPreparedValues, value); }
        }

        /// <summary>
        /// Combines feature checkers with the device-based feature provider. Checkers are asked in
        /// order. One that reports the feature unsupported and sets bOverrideTargetSettings ends
        /// the check with false; one that reports it unsupported without override stops the loop;
        /// one that reports it supported passes to the next checker. An exception from a checker
        /// counts as agreement. Unless vetoed, OnlineDeviceFeatureSupportProvider gives the answer,
        /// so checkers can only turn a feature off, never on.
        /// </summary>
        public bool CheckActiveApplicationFeatureSupport(OnlineFeatureEnum feature)
        {
            foreach (IOnlineFeatureChecker checker in APEnvironment.CreateOnlineFeatureCheckers())
            {
                try
                {
                    bool bOverrideTargetSettings;
                    if (!checker.CheckActiveApplicationFeatureSupport(feature, out bOverrideTargetSettings))
                    {
                        if (bOverrideTargetSettings)
                        {
                            return false;
                        }
                        break;
                    }
                }
                catch { }
            }
            return OnlineDeviceFeatureSupportProvider.OnlineFeatureSupported(feature);
        }

        public void UpdateFeatureSupport(IProject oldProject, IProject newProject)
        {
            OnlineDeviceFeatureSupportProvider.OnPrimaryProjectSwitched(oldProject, newProject);
        }

        public bool CheckOnlineApplicationFeatureSupport(OnlineFeatureEnum feature, IOnlineApplication onlineApplication)
        {
            return OnlineDeviceFeatureSupportProvider.OnlineApplicationFeatureSupported(feature, onlineApplication);
        }

        /// <summary>
        /// Installs a custom application supplied by the caller for an application object. It
        /// returns false, changing nothing, when the guid is not an online application object or
        /// when the cached application is logged in. Otherwise any cached application is
        /// unsubscribed and its watches are cleared before the custom one is initialized,
        /// subscribed as custom and stored, so watches made for the old instance do not outlive it.
        /// </summary>
        public bool SetCustomOnlineApplication(Guid applicationGuid, ICustomOnlineApplication customOnlineApp)
        {
            IOnlineApplicationObject onlApplObjectFromGuid = OnlineApplication.GetOnlApplObjectFromGuid(applicationGuid);
            if (onlApplObjectFromGuid == null)
            {
                return false;
            }
            if (_onlineApps.ContainsKey(applicationGuid))
            {
                IOnlineApplication app = _onlineApps[applicationGuid];
                if (app != null && app.IsLoggedIn)
                {
                    return false;
                }
                UnsubscribeFromOnlineAppEvents(app);
                MonitoringInstance.ClearWatches(applicationGuid);
            }
            customOnlineApp.Initialize(onlApplObjectFromGuid);
            SubscribeForOnlineAppEvents(customOnlineApp, true);
            _onlineApps[applicationGuid] = customOnlineApp;
            return true;
        }

        /// <summary>
        /// Undoes SetCustomOnlineApplication. Only an entry implementing ICustomOnlineApplication
        /// is unsubscribed, cleared of watches and dropped; other entries stay. After removal, the
        /// next GetApplication builds the application again through CreateOnlineApplication.
        /// </summary>
        public void RemoveCustomOnlineApplication(Guid applicationGuid)
        {
            if (_onlineApps.ContainsKey(applicationGuid))
            {
                ICustomOnlineApplication customOnlApp = _onlineApps[applicationGuid] as ICustomOnlineApplication;
                if (customOnlApp != null)
                {
                    UnsubscribeFromOnlineAppEvents(customOnlApp);
                    MonitoringInstance.ClearWatches(applicationGuid);
                    _onlineApps.Remove(applicationGuid);
                }
            }
        }

        /// <summary>
        /// Sets the frame pointer of a variable reference whose address is relative to a stack
        /// frame. Nothing changes, and true is returned, when NoAddressUpdate is set or the address
        /// is not stack relative. The frame is searched only while the application runs or stands
        /// at a breakpoint; otherwise the pointer is 0. False means no usable frame was found
        /// although the call stack is not empty and the top entry was not the match.
        /// </summary>
        public bool SetStackFrameInStackRelativeVarRef(IOnlineApplication onlineApp, IVarRef3 varRef)
        {
            bool allAddressInfosContained = true;
            ICallStackEntry2 serchedCallStackEntry = null;
            if (!varRef.GetFlag(VarRefFlag.NoAddressUpdate) && varRef.AddressInfo is IAddressInfo4 addressInfo && addressInfo.ContainsStackRelativeAddress)
            {
                if ((onlineApp.ApplicationState == ApplicationState.Running) || ((onlineApp.OperatingState & OperatingState.Breakpoint) != 0))
                {
                    serchedCallStackEntry = StackMonitoringHelper.FindStackFrameForVarRef(onlineApp, varRef);
                }
                ulong framePointer = 0;
                if (serchedCallStackEntry != null)
                {
                    framePointer = serchedCallStackEntry.StackPointer;
                }
                // Example: stopped at a breakpoint with three call stack entries and no frame
                // found for the variable, the pointer stays 0, the stack is not empty and the
                // missing entry differs from CallStack[0], so the result is false.
                if (framePointer == 0 && onlineApp.CallStack.Length > 0 && serchedCallStackEntry != onlineApp.CallStack[0])
                {
                    allAddressInfosContained = false;
                }

                // The pointer, even when 0, is written into every address info of the reference,
                // so a pointer from an earlier call is overwritten.
                StackMonitoringHelper.SetFramePointerInAllAddressInfos(varRef.AddressInfo, framePointer);
            }
            return allAddressInfosContained;
        }

        /// <summary>
        /// Creates an online device for an address and a device identification through a named
        /// gateway, optionally looking up a custom type from the identification instead of from a
        /// device object. The lookup is silent: errors go to debug output and whatever was chosen
        /// before the failure is kept, with the standard OnlineDevice, which already carries the
        /// identification, as the fallback. An unknown gateway name returns null. The device is
        /// neither cached nor subscribed.
        /// </summary>
        public IOnlineDevice CreateOnlineDevice(string stGatewayName, IDeviceAddress addrDevice, IDeviceIdentification ident, bool bLookForCustomImplementation)
        {
            IOnlineDevice onlDev = null;

            if (!_bInitialized)
            {
                Initialize();
            }

            IGateway gw = GetGateway(stGatewayName);
            if (gw != null)
            {
                var defaultImplInstance = new OnlineDevice(gw.GatewayGuid, addrDevice);
                defaultImplInstance.SetDeviceIdentification(ident);

                if (bLookForCustomImplementation)
                {
                    //Check if we have a special type from which we can't cast
                    try
                    {
                        object customInstance = OnlineSettings.CreateCustomClassInstanceSilently("OnlineDevice-typeguid", ident);
                        if (customInstance != null)
                        {
                            ICustomOnlineDevice customOnlineDevice = customInstance as ICustomOnlineDevice;
                            if (customOnlineDevice != null)
                            {
                                // No device object exists for such a device, so custom types are
                                // initialized with Guid.Empty; on this path the prepared default
                                // instance is replaced and goes unused.
                                customOnlineDevice.Initialize(Guid.Empty);
                                onlDev = customOnlineDevice;
                            }
                            else
                            {
                                IOnlineDeviceWrapper onlineDeviceWrapper = customInstance as IOnlineDeviceWrapper;
                                if (onlineDeviceWrapper != null)
	                            {
		                            onlineDeviceWrapper.Initialize(Guid.Empty, defaultImplInstance);
		                            onlDev = onlineDeviceWrapper;

		                            //also check for extpoint to initialize wrapper
                                    object extInstance = OnlineSettings.CreateCustomClassInstanceSilently("OnlineDeviceExt-typeguid", ident);
		                            if (extInstance != null)
		                            {
			                            IOnlineDeviceWrapper extDeviceWrapper = extInstance as IOnlineDeviceWrapper;
			                            if (extDeviceWrapper != null)
			                            {
				                            extDeviceWrapper.Initialize(Guid.Empty, onlineDeviceWrapper);
				                            onlDev = extDeviceWrapper;
			                            }
		                            }
	                            }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Debug.WriteLine(ex.Message);
                    }                    
                }

                if (onlDev == null)
                {
                    onlDev = defaultImplInstance;
                }
            }
            OnOnlineDeviceCreated(this, new OnlineDeviceEventArgs(onlDev, Guid.Empty));
            return onlDev;
        }

        /// <summary>
        /// Fed by devices implementing IOnlineDevice18 and by applications implementing
        /// IOnlineApplication20; BeforeForceVariables comes from such applications only.
        /// </summary>
        public event EventHandler<OnlineCancelEventArgs2> BeforeWriteVariables
        {
            add { _ehBeforeWriteVariables = WeakMulticastDelegate.CombineUnique(_ehBeforeWriteVariables, value); }
            remove { _ehBeforeWriteVariables = WeakMulticastDelegate.Remove(_ehBeforeWriteVariables, value); }
        }

        public event EventHandler<OnlineCancelEventArgs2> BeforeForceVariables
        {
            add { _ehBeforeForceVariables = WeakMulticastDelegate.CombineUnique(_ehBeforeForceVariables, value); }
            remove { _ehBeforeForceVariables = WeakMulticastDelegate.Remove(_ehBeforeForceVariables, value); }
        }

        /// <summary>
        /// Raised for every device made by the CreateOnlineDevice overloads, including devices that
        /// are never cached.
        /// </summary>
        public event EventHandler<OnlineDeviceEventArgs> OnlineDeviceCreated
        {
            add { _ehOnlineDeviceCreated = WeakMulticastDelegate.CombineUnique(_ehOnlineDeviceCreated, value); }
            remove { _ehOnlineDeviceCreated = WeakMulticastDelegate.Remove(_ehOnlineDeviceCreated, value); }
        }

        /// <summary>
        /// The sender parameter is not used; subscribers receive this manager as sender.
        /// </summary>
        void OnOnlineDeviceCreated(object sender, OnlineDeviceEventArgs e)
        {
            if (_ehOnlineDeviceCreated != null)
            {
                _ehOnlineDeviceCreated.Invoke(new object[] { this, e });
            }
        }

        public event EventHandler<OnlineDeviceEventArgs> OnlineDeviceDisposing
        {
            add { _ehOnlineDeviceDisposing = WeakMulticastDelegate.CombineUnique(_ehOnlineDeviceDisposing, value); }
            remove { _ehOnlineDeviceDisposing = WeakMulticastDelegate.Remove(_ehOnlineDeviceDisposing, value); }
        }

        internal void RaiseOnlineDeviceDisposing(object sender, OnlineDeviceEventArgs e)
        {
            if (_ehOnlineDeviceDisposing != null)
            {
                _ehOnlineDeviceDisposing.Invoke(new object[] { this, e });
            }
        }

        #region IRuntimeNotificationHandler implementation

        /// <summary>
        /// Starts as a RuntimeNotificationHandler created with the manager;
        /// SetRuntimeNotificationHandler replaces it and rejects null, so SendUserNotification
        /// always has a handler to call.
        /// </summary>
        public IRuntimeNotificationHandler RuntimeNotificationHandler
        {
            get { return _runtimeNotificationHandler ; }
        }

        public void SetRuntimeNotificationHandler(IRuntimeNotificationHandler handler)
        {
            _runtimeNotificationHandler = handler ?? throw new ArgumentNullException("handler", "RuntimeNotificationHandler");
        }

        /// <summary>
        /// Translates a runtime logger text with a translator made for the device's device object.
        /// The received text is returned unchanged when the device is not IOnlineDevice10, its
        /// object is missing, no translator is created or any lookup step throws. A translator
        /// implementing ILoggerTextTranslator2 is called with the culture name "en-en". The
        /// translator is disposed right after use.
        /// </summary>
        string GetLoggerText(IOnlineDevice onlDevice, string sComponentName, int iInfoID, string sText)
        {
            ILoggerTextTranslator translator = null;
            try
            {
                ILoggerTextTranslatorFactory factory = APEnvironment.CreateLoggerTextTranslatorFactory();
                var onlDev10 = onlDevice as IOnlineDevice10;
                if (onlDev10 != null)
                {
                    IMetaObject obj = APEnvironment.ObjectMgr.GetObjectToRead(APEnvironment.Engine.Projects.PrimaryProject.Handle, onlDev10.DeviceObjectGuid);
                    if (obj != null)
                    {
                        var devIdent = obj.Object as IDeviceObject3;
                        translator = factory.CreateLoggerTextTranslator(devIdent);
                    }
                }
            }
            catch { }

            //if the required ILoggerTextTranslator not available, return received text
            if (translator == null)
                return sText;

            string sres;
            if (translator is ILoggerTextTranslator2)
                sres = (translator as ILoggerTextTranslator2).GetTranslatedLoggerText(sComponentName, (uint)iInfoID, sText, "en-en");
            else
                sres = translator.GetTranslatedLoggerText(sComponentName, (uint)iInfoID, sText);

            ((IDisposable)translator).Dispose();

            return sres;
        }

        /// <summary>
        /// Formats a runtime notification around the translated text and sends it to the handler
        /// method chosen by the class bits: 1 information, 2 warning, 4 error, 8 exception, tested
        /// in that order, so the first set bit wins. Example: iClassID 6 has bits 2 and 4 and goes
        /// to Warning; iClassID 16 has none of them and sends nothing. The raw text and ids are
        /// passed along with the formatted message.
        /// </summary>
        public void SendUserNotification(IOnlineDevice onlDevice, string sCmpName, uint uiCmpId, int iClassID, int iErrorID, int iInfoID, string sText)
        {
            LStringBuilder sb = new LStringBuilder();
            string textTranslated = GetLoggerText(onlDevice, sCmpName, iInfoID, sText);
            sb.AppendFormat(Strings.RuntimeNotification, textTranslated);

            if ((iClassID & 1) != 0)
				_runtimeNotificationHandler.Information(sb.ToString(), sCmpName, uiCmpId, iClassID, iErrorID, iInfoID, sText);
			else if ((iClassID & 2) != 0)
				_runtimeNotificationHandler.Warning(sb.ToString(), sCmpName, uiCmpId, iClassID, iErrorID, iInfoID, sText);
			else if ((iClassID & 4) != 0)
				_runtimeNotificationHandler.Error(sb.ToString(), sCmpName, uiCmpId, iClassID, iErrorID, iInfoID, sText);
			else if ((iClassID & 8) != 0)
                _runtimeNotificationHandler.Exception(sb.ToString(), sCmpName, uiCmpId, iClassID, iErrorID, iInfoID, sText);
        }

        #endregion

        #region Forward events

        /// <summary>
        /// Fed by applications implementing IOnlineApplication9, hooked through their
        /// IOnlineApplication8 interface.
        /// </summary>
        public event BeforeOfflineBootApplicationEventHandler BeforeOfflineBootApplication
        {
            add { _ehBeforeOfflineBootApplication = WeakMulticastDelegate.CombineUnique(_ehBeforeOfflineBootApplication, value); }
            remove { _ehBeforeOfflineBootApplication = WeakMulticastDelegate.Remove(_ehBeforeOfflineBootApplication, value); }
        }

        public event AfterOfflineBootApplicationEventHandler AfterOfflineBootApplication
        {
            add { _ehAfterOfflineBootApplication = WeakMulticastDelegate.CombineUnique(_ehAfterOfflineBootApplication, value); }
            remove { _ehAfterOfflineBootApplication = WeakMulticastDelegate.Remove(_ehAfterOfflineBootApplication, value); }
        }

        /// <summary>
        /// Pushes a temporary credentials context; RaiseProvideCredentials uses the newest one
        /// until its returned cleaner is disposed. Contexts form a stack, so nested calls shadow
        /// outer ones for their duration. The list is created on first use, and the cleaner sets it
        /// back to null when it becomes empty. Disposing a cleaner removes its own context even
        /// when that context is not on top.
        /// </summary>
        public IDisposable SetTemporaryLoginCredentialsContext(ITemporaryLoginCredentialsContext context)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }
            if (_temporaryLoginCredentialsContexts == null)
            {
                _temporaryLoginCredentialsContexts = new List<ITemporaryLoginCredentialsContext>();
            }
            _temporaryLoginCredentialsContexts.Add(context);
            return new TemporaryLoginCredentialsContextCleaner(this, context);
        }

        #endregion

        #region Solve Sync Files Provider
        /// <summary>
        /// Returns a new list of the raw providers held in the cache, so callers cannot change the
        /// cache through it; the list is empty when there are no providers.
        /// </summary>
        public IList<ISyncOnlineFileProvider> SyncOnlineFileProvider
        {
            get
            {
                var templist = new List<ISyncOnlineFileProvider>();
                if (CachedProvider != null && CachedProvider.Count > 0)
                {
                    foreach (var provider in CachedProvider)
                    {
                        templist.Add(provider.Provider);
                    }
                }

                return templist;
            }
        }

        public IList<ISyncOnlineFile> GetSyncFileInformation(Guid guidDeviceObject)
        {
            return GetSyncFileInformation(guidDeviceObject, false);
        }

        /// <summary>
        /// Collects the sync file descriptions of all providers for one device. Unless
        /// bShowAllSyncFiles is set, providers implementing ISyncOnlineFileProvider2 with IsVisible
        /// false are skipped. A provider's cached list is used while the provider reports it up to
        /// date; otherwise the list is rebuilt and cached for that device. A failing provider is
        /// traced and skipped, so the result holds what the others delivered.
        /// </summary>
        public IList<ISyncOnlineFile> GetSyncFileInformation(Guid guidDeviceObject, bool bShowAllSyncFiles)
        {
            var templist = new LList<ISyncOnlineFile>();
            if (CachedProvider != null && CachedProvider.Count > 0)
            {
                foreach (SyncOnlineFileInternalProvider provider in CachedProvider)
                {
                    if (!bShowAllSyncFiles)
                    {
                        var visProvider = provider.Provider as ISyncOnlineFileProvider2;
                        if (visProvider != null && visProvider.IsVisible == false)
                            continue;
                    }

                    try
                    {
                        var files = provider.GetFilesForObject(guidDeviceObject);
                        if (provider.Provider.IsUpToDate(guidDeviceObject) == false)
                        {
                            files = provider.Provider.UpdateFileInformation(guidDeviceObject);
                            provider.SetFilesForObject(guidDeviceObject, files);
                        }

                        if (files != null && files.Count > 0)
                            templist.AddRange(files);
                    }
                    catch (Exception ex)
                    {
                        Trace.WriteLine(ex.Message);
                    }
                }
            }

            return templist;
        }

        /// <summary>
        /// Default overload: downloads the files for the after-application-download timing, not as
        /// an online change.
        /// </summary>
        public void DownloadSyncFiles(IOnlineDevice10 onlineDevice, Guid guidApplication, ISyncOnlineFileProvider specificProvider)
        {
            DownloadSyncFiles(onlineDevice, guidApplication, specificProvider, SyncOnlineFileTiming.AfterApplicationDownload, false);
        }

        /// <summary>
        /// A tag that is not a SyncOnlineFileTiming, null included, is treated as OnDemand here, so
        /// this overload never reaches the tag check of the full overload.
        /// </summary>
        public void DownloadSyncFiles(IOnlineDevice10 onlineDevice, Guid guidApplication, ISyncOnlineFileProvider specificProvider, object tag)
        {
            if (tag is SyncOnlineFileTiming)
            {
                var timing = (SyncOnlineFileTiming)tag;
                DownloadSyncFiles(onlineDevice, guidApplication, specificProvider, timing, false);
            }
            else
                DownloadSyncFiles(onlineDevice, guidApplication, specificProvider, SyncOnlineFileTiming.OnDemand, false);
        }

        /// <summary>
        /// Main entry for sync file transfer. Its preconditions, checked in this order and each
        /// throwing, are a connected device, an IOnlineDevice17 with runtime version at least
        /// RTS_VERSION_3550, a SyncOnlineFileTiming tag, and file transfer support. With no
        /// providers it returns before any notification. PreDownload transfers only the files of
        /// ISyncOnlineFileProvider3 providers. Every other timing sends a prepare notification,
        /// asks the providers to prepare and downloads. The finally block always runs the cleanup.
        /// </summary>
        public void DownloadSyncFiles(IOnlineDevice10 onlineDevice, Guid guidApplication, ISyncOnlineFileProvider specificProvider, object tag, bool bIsOnlineChange)
        {
            if (onlineDevice == null || !onlineDevice.IsConnected)
            {
                throw new InvalidOperationException(Strings.DeviceNotLoggedIn); 
            }

            var rtsService = onlineDevice as IOnlineDevice17;
            if (rtsService == null || rtsService.RuntimeSystemVersion < Constants.RTS_VERSION_3550)
            {
                throw new InvalidOperationException(Strings.SyncFilesDownloadRequires3550);
            }

            if (!(tag is SyncOnlineFileTiming))
            {
                throw new ArgumentException("Parameter 'tag' is invalid!", "tag");                
            }

            if (!FileTransferHelper.CheckFileTransferSupport(onlineDevice))
            {
                throw new InvalidOperationException(Strings.FileTransferError_NotSupported);
            }

            var timing = (SyncOnlineFileTiming)tag;

            if (CachedProvider == null || CachedProvider.Count <= 0)
                return;

            // progress is created by the first real download and shared by reference across all
            // files and providers, so one lengthy operation covers the whole call. stAppName is
            // filled by the after-download path and read by the cleanup.
            IProgressCallback progress = null;
            string stAppName = "";
            try
            {
                // timing PreDownload is called by Project.Build()
                //    !!! the Stream (e.g. from _arcz file) will be read only !!!
                if (timing == SyncOnlineFileTiming.PreDownload)
                {
                    DownloadSyncFiles_HandleBeforeApplicationDownload(onlineDevice, guidApplication, specificProvider, timing, ref progress, bIsOnlineChange);
                }
                else // other timings performs also the download
                {
                    DownloadSyncFiles_HandleAfterApplicationDownloadOrOnDemand(onlineDevice, guidApplication, specificProvider, timing, ref progress, bIsOnlineChange, ref stAppName);
                }
            }
            finally
            {
                DownloadSyncFiles_HandleFinallyCleanup(onlineDevice, timing, ref progress, stAppName);
            }
        }

        /// <summary>
        /// PreDownload path. Each provider that matches specificProvider by reference, or every
        /// provider when it is null, and that implements ISyncOnlineFileProvider3 supplies its
        /// files through GetSyncFilesFast, and those files are downloaded. Providers without that
        /// interface are skipped. No PrepareTransfer or CleanUpTransfer calls and no notifications
        /// happen here. An InvalidDownloadException from one provider stops the providers after it.
        /// </summary>
        private void DownloadSyncFiles_HandleBeforeApplicationDownload(IOnlineDevice10 onlineDevice, Guid guidApplication,
                                                                       ISyncOnlineFileProvider specificProvider, SyncOnlineFileTiming timing,
                                                                       ref IProgressCallback cb, bool bIsOnlineChange)
        {
            foreach (var provider in CachedProvider)
            {
                if (specificProvider == null || specificProvider == provider.Provider)
                {
                    if (provider.Provider is ISyncOnlineFileProvider3)
                    {
                        IList<ISyncOnlineFile> tempList = ((ISyncOnlineFileProvider3)provider.Provider).GetSyncFilesFast(onlineDevice.DeviceObjectGuid, guidApplication, timing, bIsOnlineChange);
                        
                        if (tempList != null && tempList.Count > 0)
                        {
                            DownloadSyncFiles_HandleBeforeApplicationDownload2(onlineDevice, guidApplication, timing, ref cb, tempList);
                        }                        
                    }
                }
            }
        }

        /// <summary>
        /// Downloads one provider's PreDownload file list. Content infos are fetched in one batch
        /// first. Each file is then either skipped because the device already holds the same
        /// content or downloaded, and a failing file does not stop the others. The errors are
        /// gathered into one text and, after the loop, thrown as a single InvalidDownloadException
        /// whose inner exception is the last failure.
        /// </summary>
        private void DownloadSyncFiles_HandleBeforeApplicationDownload2(IOnlineDevice10 onlineDevice, Guid guidApplication,
                                                                        SyncOnlineFileTiming timing, ref IProgressCallback cb,
                                                                        IList<ISyncOnlineFile> files)
        {
            InvalidDownloadException lastException = null;
            var overallErrorText = new StringBuilder();
            // Raw RTS paths whose directories were already checked or created during this call;
            // GetMultipleInfosIfPossible fills it first, so the per-file steps do not check them
            // again.
            var tempRTSFileCache = new HashSet<string>();

            IFileContentInfo[] knownInfos = GetMultipleInfosIfPossible(onlineDevice, files, tempRTSFileCache);

            var contentService = new FileUpload.FileContentService();

            Debug.WriteLine("Number of known Infos" + knownInfos.Length.ToString());

            foreach (var syncFile in files)
            {
                if (CheckForSkipFileDownload(syncFile, onlineDevice, guidApplication, knownInfos, tempRTSFileCache, contentService))
                {
                    continue;
                }

                var invalidDownloadException = DownloadSingleSyncFileWithErrorExtending(onlineDevice, syncFile,
                                                                                        guidApplication, timing,
                                                                                        tempRTSFileCache, ref cb,
                                                                                        ref overallErrorText);
                if (invalidDownloadException != null)
                {
                    lastException = invalidDownloadException;
                }
            }
            tempRTSFileCache.Clear();

            if (lastException != null)
            {
                throw new InvalidDownloadException(overallErrorText.ToString(), lastException);
            }
        }

        /// <summary>
        /// Decides whether a sync file can be skipped because the device already has the same
        /// content. A conditional file decides for itself from the device's content info. For any
        /// other file, the checksum of the provider stream (dynamic files of
        /// ISyncOnlineFileProvider2 providers) or of the host file, if that exists, is compared
        /// with the CRC the device reports. A missing stream or file, or an error reading the host
        /// file, means the file is downloaded.
        /// </summary>
        public bool CheckForSkipFileDownload(ISyncOnlineFile syncFile, IOnlineDevice10 onlineDevice,
                                             Guid guidApplication, IFileContentInfo[] knownInfos,
                                             HashSet<string> tempRTSFileCache, FileUpload.FileContentService contentService)
        {
            // Fetched even for files that are not conditional; building the RTS path here may
            // create directories on the device.
            IFileContentInfo syncFileContentInfo = GetFileContentInfo(syncFile, onlineDevice, knownInfos, tempRTSFileCache);

            if (syncFile is IConditionalSyncConlineFile)
            {
                var syncFileConditional = (IConditionalSyncConlineFile)syncFile;
                if (syncFileConditional.IsToDownload(syncFileContentInfo) == false)
                {
                    return true;
                }
            }
            else
            {
                var specialStreamProvider = syncFile.Provider as ISyncOnlineFileProvider2;
                if (specialStreamProvider != null)
                {
                    // For such files the dynamic stream is the only source checked; the host file
                    // path below is not tried.
                    if (syncFile.IsDynamicStream)
                    {
                        using (Stream stream = specialStreamProvider.GetStream(onlineDevice.DeviceObjectGuid, guidApplication, syncFile.Name, syncFile.Tag))
                        {
                            return IsSyncFileAlreadyOnPLC(contentService, stream, syncFileContentInfo);
                        }
                    }
                }

                try
                {
                    string filePath = Path.Combine(syncFile.HostFilePath, syncFile.Name);

                    if (AuthFile.Exists(filePath))
                    {
                        using (var stream = new AuthFileStream(filePath, FileMode.Open, FileAccess.Read))
                        {
                            return IsSyncFileAlreadyOnPLC(contentService, stream, syncFileContentInfo);
                        }
                    }
                }
                catch { }
            }

            return false;
        }

        /// <summary>
        /// True only when a stream exists and the checksum the file content service computes for it
        /// equals the CRC reported by the device.
        /// </summary>
        private bool IsSyncFileAlreadyOnPLC(FileUpload.FileContentService contentService, Stream stream, IFileContentInfo info)
        {
            if (stream == null)
            {
                return false;
            }

            uint calcCrc = contentService.CalculateChecksum(stream);

            if (info.CRCCheckSum == calcCrc)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Queries content infos for all sync files in one batched request. RTS paths are resolved
        /// for every file first, which fills tempRTSFileCache and may create directories even when
        /// the batch is not sent. Files without a path are left out. An IOnlineDevice17 with a
        /// runtime below RTS_VERSION_352000 gets an empty array, so GetFileContentInfo asks per
        /// file. Any exception also gives an empty array.
        /// </summary>
        public IFileContentInfo[] GetMultipleInfosIfPossible(IOnlineDevice10 onlineDevice, IList<ISyncOnlineFile> templist, HashSet<string> tempRTSFileCache)
        {
            try
            {
                var rtsPathAndFileNameList = new List<string>();
                foreach (var syncFile in templist)
                {
                    string rtsPath = GetConfiguredFilePathForSyncFile(syncFile, onlineDevice, tempRTSFileCache);
                    if (rtsPath != null)
                    {
                        rtsPathAndFileNameList.Add(rtsPath);
                    }
                }

                var device = onlineDevice as IOnlineDevice17;
                if (device != null && device.RuntimeSystemVersion < Constants.RTS_VERSION_352000)
                {
                    return new IFileContentInfo[0];
                }

                var dfs = onlineDevice.CreateDirFunctionService() as IDirectoryFunctionService5;

                IAsyncResult asyncResult = dfs.BeginGetMultipleFileContentInfo(null, null, rtsPathAndFileNameList.ToArray());

                // Waits for the asynchronous query while pumping window messages, which keeps the
                // UI responsive but lets other handlers run in between.
                while (!asyncResult.IsCompleted)
                {
                    Application.DoEvents();
                }

                return dfs.EndGetMultipleFileContentInfo(asyncResult);
            }
            catch
            {
                return new IFileContentInfo[0];
            }
        }

        /// <summary>
        /// Sends the "prepare" notification and then runs each selected provider whose
        /// PrepareTransfer agrees. An empty application guid means device-only files, marked with
        /// DEVICE_IDENTIFIER. The name is handed back in stPreparedAppName before the providers run,
        /// so that the caller's cleanup also sees it when a provider throws. It is empty when no
        /// notification was accepted, or when the application object no longer exists in the
        /// primary project; in that case no "finished" notification follows.
        /// </summary>
        private void DownloadSyncFiles_HandleAfterApplicationDownloadOrOnDemand(IOnlineDevice10 onlineDevice, Guid guidApplication, 
                                                                          ISyncOnlineFileProvider specificProvider, SyncOnlineFileTiming timing,
                                                                          ref IProgressCallback cb, bool bIsOnlineChange, ref string stPreparedAppName)
        {
            var stAppName = "";
            if (guidApplication == Guid.Empty)
            {
                stAppName = DEVICE_IDENTIFIER;
                if (!((IOnlineDevice17) onlineDevice).SendFileDownloadNotificationService(stAppName ,
                                                                                          FileDownloadNotificationMode.
                                                                                              PrepareDeviceForFilesOnly))
                {
                    stAppName = "";
                }
            }
            else if (APEnvironment.ObjectMgr.ExistsObject(APEnvironment.Engine.Projects.PrimaryProject.Handle, guidApplication))
            {
                stAppName = APEnvironment.ObjectMgr.GetMetaObjectStub(
                    APEnvironment.Engine.Projects.PrimaryProject.Handle, guidApplication).Name;                
                //send notification that files will be downloaded
                if (!((IOnlineDevice17)onlineDevice).SendFileDownloadNotificationService(stAppName, FileDownloadNotificationMode.PrepareApplicationForFiles))
                {
                    stAppName = "";
                }
            }

            stPreparedAppName = stAppName;
            // Providers run in cache order. An exception from one, such as the combined
            // InvalidDownloadException, leaves the loop, so later providers are not asked; the
            // caller's finally block still sends the finished notification.
            foreach (var provider in CachedProvider)
            {
                if (specificProvider == null || specificProvider == provider.Provider)
                {
                    bool bProceed;
                    var provider2 = provider.Provider as ISyncOnlineFileProvider2;
                    // ISyncOnlineFileProvider2 also receives the online-change flag; other
                    // providers get the three-argument PrepareTransfer. A provider answering false
                    // is not downloaded and gets no CleanUpTransfer call.
                    if (provider2 != null)
                    {
                        bProceed = provider2.PrepareTransfer(onlineDevice.DeviceObjectGuid,
                                                                   guidApplication, timing, bIsOnlineChange);
                    }
                    else
                        bProceed = provider.Provider.PrepareTransfer(onlineDevice.DeviceObjectGuid,
                                                                   guidApplication, timing);
                    if (bProceed) 
                    {
                        DownloadSyncFiles_TryDownload(onlineDevice, guidApplication, provider, timing, ref cb);
                    }
                }
            }
        }

        /// <summary>
        /// Sends the finished notification matching the prepared name, device-only for
        /// DEVICE_IDENTIFIER and application otherwise, but only for timings other than
        /// PreDownload, a device that is still connected and a prepared name that is not empty.
        /// Errors from the notification are ignored. The shared progress operation is finished if
        /// one was started and a failed download has not already finished it and set it to null.
        /// </summary>
        private void DownloadSyncFiles_HandleFinallyCleanup(IOnlineDevice10 onlineDevice, SyncOnlineFileTiming timing, 
                                                            ref IProgressCallback cb, string stAppName)
        {
            if (timing != SyncOnlineFileTiming.PreDownload && onlineDevice.IsConnected && !String.IsNullOrEmpty(stAppName))
            {
                try
                {
                    if (stAppName == DEVICE_IDENTIFIER)
                    {
                        ((IOnlineDevice17)onlineDevice).SendFileDownloadNotificationService(stAppName, FileDownloadNotificationMode.FinishedDeviceFilesOnly);
                    }
                    else
                    {
                        ((IOnlineDevice17)onlineDevice).SendFileDownloadNotificationService(stAppName, FileDownloadNotificationMode.FinishedApplicationFiles);
                    }                    
                }
                catch { }
            }
            if (cb != null)
            {
                cb.Finish();
            }
        }

        /// <summary>
        /// Downloads one prepared provider's files for the device and refreshes the provider's
        /// cached file list when the provider reports it out of date. CleanUpTransfer runs in the
        /// finally block, so every provider whose PrepareTransfer returned true is cleaned up, even
        /// when the download throws.
        /// </summary>
        private void DownloadSyncFiles_TryDownload(IOnlineDevice10 onlineDevice, Guid guidApplication, 
                                                   SyncOnlineFileInternalProvider cachedProvider, 
                                                   SyncOnlineFileTiming timing, 
                                                   ref IProgressCallback cb)
        {
            try
            {
                IList<ISyncOnlineFile> templist;

                // check must performed only once for each device
                if (cachedProvider.Provider.IsUpToDate(onlineDevice.DeviceObjectGuid) == false)
                {                    
                    templist = cachedProvider.Provider.UpdateFileInformation(onlineDevice.DeviceObjectGuid);
                    cachedProvider.SetFilesForObject(onlineDevice.DeviceObjectGuid, templist);
                }
                else
                {
                    templist = cachedProvider.GetFilesForObject(onlineDevice.DeviceObjectGuid);
                }

                if (templist != null && templist.Count > 0)
                {
                    DownloadSyncFiles_TryDownload2(onlineDevice, guidApplication, timing, ref cb, templist);
                }                
            }
            finally // tell provider we're done
            {
                cachedProvider.Provider.CleanUpTransfer(onlineDevice.DeviceObjectGuid, guidApplication);
            }
        }

        /// <summary>
        /// Same sequence of batch query, skip check, download and combined error as the PreDownload
        /// variant, applied to a provider's full file list; DownloadSingleSyncFile then filters out
        /// files of other applications or timings.
        /// </summary>
        private void DownloadSyncFiles_TryDownload2(IOnlineDevice10 onlineDevice, Guid guidApplication, 
                                                    SyncOnlineFileTiming timing, ref IProgressCallback cb, 
                                                    IList<ISyncOnlineFile> templist)
        {
            InvalidDownloadException lastException = null;
            var overallErrorText = new StringBuilder();
            var tempRTSFileCache = new HashSet<string>();

            IFileContentInfo[] knownInfos = GetMultipleInfosIfPossible(onlineDevice, templist, tempRTSFileCache);

            var contentService = new FileUpload.FileContentService();

            Debug.WriteLine("Number of known Infos" + knownInfos.Length.ToString());

            foreach (var syncFile in templist)
            {
                if (CheckForSkipFileDownload(syncFile, onlineDevice, guidApplication, knownInfos, tempRTSFileCache, contentService))
                {
                    continue;
                }

                var invalidDownloadException = DownloadSingleSyncFileWithErrorExtending(onlineDevice, syncFile,
                                                                guidApplication, 
                                                                timing, 
                                                                tempRTSFileCache, ref cb, 
                                                                ref overallErrorText);
                if (invalidDownloadException != null)
                {
                    lastException = invalidDownloadException;
                }
            }
            tempRTSFileCache.Clear();

            if (lastException != null)
            {
                throw new InvalidDownloadException(overallErrorText.ToString(), lastException);
            }
        }

        /// <summary>
        /// Runs one file download and turns any exception into an InvalidDownloadException carrying
        /// the file's name, description, RTS path, file name and the reason. The same two lines and
        /// a blank line are appended to errorSB, so the combined message lists every failed file in
        /// order. Returns null on success.
        /// </summary>
        private InvalidDownloadException DownloadSingleSyncFileWithErrorExtending(IOnlineDevice10 onlineDevice,
                                                                                  ISyncOnlineFile syncFile,
                                                                                  Guid guidApplication,
                                                                                  SyncOnlineFileTiming timing,
                                                                                  HashSet<string> tempRTSFileCache,
                                                                                  ref IProgressCallback cb,
                                                                                  ref StringBuilder errorSB)
        {
            InvalidDownloadException lastException = null;
            try
            {
                DownloadSingleSyncFile(onlineDevice, syncFile, guidApplication, timing, tempRTSFileCache, ref cb);
            }
            catch (Exception ex)
            {
                var errorText = string.Format(Strings.ErrInvalidSyncFileDownload_0_1_2_3, syncFile.Name, syncFile.Description, syncFile.RtsFilePath, syncFile.RtsFileName);
                var errorText2 = string.Format(Strings.ErrInvalidSyncFileDownloadReason_0, ex.Message);
                errorSB.AppendLine(errorText);
                errorSB.AppendLine(errorText2);
                errorSB.AppendLine();
                lastException = new InvalidDownloadException(errorText + System.Environment.NewLine + errorText2 + System.Environment.NewLine, ex);
            }
            return lastException;
        }

        /// <summary>
        /// Downloads one sync file if it belongs to this call: the file's application must equal
        /// guidApplication or be Guid.Empty (device-wide), and its timing must equal the requested
        /// one. Example: a device-wide file with timing AfterApplicationDownload is downloaded
        /// after any application download but skipped on OnDemand. A null or empty stream, a null
        /// RtsFilePath or a path that cannot be resolved ends the call without an error.
        /// </summary>
        private void DownloadSingleSyncFile(IOnlineDevice10 onlineDevice, ISyncOnlineFile syncFile, Guid guidApplication, SyncOnlineFileTiming timing, HashSet<string> tempRTSFileCache, ref IProgressCallback cb)
        {
            bool bok = false;
            if (guidApplication == syncFile.Application || syncFile.Application == Guid.Empty) // filter by Application
            {
                if (timing == syncFile.Timing)                 // filter by Timing
                {
                    bok = true;
                }
            }
            if (!bok)
            {
                return;
            }

            Stream file = null;
            if (syncFile.IsDynamicStream)
            {
                // Dynamic files prefer the ISyncOnlineFileProvider2 stream and fall back to
                // GetFileStream when that yields null or the provider lacks the interface; static
                // files are read from HostFilePath combined with Name.
                var specialStreamProvider = syncFile.Provider as ISyncOnlineFileProvider2;
                if (specialStreamProvider != null)
                {
                    file = specialStreamProvider.GetStream(syncFile.DeviceObject, syncFile.Application, syncFile.Name, syncFile.Tag);
                }

                if (file == null)
                {
                    file = syncFile.Provider.GetFileStream(syncFile.DeviceObject, syncFile.Application,
                                                           syncFile.Name, syncFile.Tag);
                }
            }
            else
            {
                file = new AuthFileStream(Path.Combine(syncFile.HostFilePath, syncFile.Name), FileMode.Open, FileAccess.Read);
            }

            if (file == null || file.Length == 0 || syncFile.RtsFilePath == null) 
            {
                return;
            }

            string stRtsPathAndFileName = GetConfiguredFilePathForSyncFile(syncFile, onlineDevice, tempRTSFileCache);
            if (stRtsPathAndFileName == null)
            {
                return;
            }

            DownloadSingleSyncFile_PerformDL(onlineDevice, syncFile, file, stRtsPathAndFileName, ref cb);
        }

        /// <summary>
        /// Starts the device download and polls it every 10 ms, mapping progress states onto the
        /// progress callback and pumping window messages between polls. Checked transfer is
        /// switched off when the download object supports it. A progress operation is started on
        /// first use and kept for later files. Any exception finishes that operation and sets it to
        /// null, so the cleanup does not finish it a second time, and is rethrown with a localized
        /// prefix.
        /// </summary>
        private void DownloadSingleSyncFile_PerformDL(IOnlineDevice10 onlineDevice, ISyncOnlineFile syncFile,
                                                      Stream file, string stRtsPathAndFileName, ref IProgressCallback cb)
        {
            var fileDownload = onlineDevice.CreateFileDownload(file, stRtsPathAndFileName) as IFileDownload2;

            var checkedFileTransfer = fileDownload as ICheckedFileTransfer;
            if (checkedFileTransfer != null)
            {
                checkedFileTransfer.DisableCheckedFileTransfer();
            }

            IAsyncResult async = fileDownload.BeginDownload(true, null, null);

            if (cb == null)
            {
                cb = APEnvironment.Engine.StartLengthyOperation();
                cb.Abortable = true;
            }
            try
            {
                long done = 0;
                long max = -1;
                long doneReported = 0;

                cb.NextTask(string.Format(Strings.SyncFilesDownloadInfo, syncFile.Name), (int)file.Length, Strings.SyncFilesBytes);
                while (!async.AsyncWaitHandle.WaitOne(10, false))
                {
                    DownloadProgress aState;
                    fileDownload.GetProgress(async, out aState, out done, out max);

                    switch (aState)
                    {
                        case DownloadProgress.Init:
                            cb.TaskProgress(Strings.SyncFilesInit, 0);
                            break;
                        // Running reports absolute bytes when the callback supports
                        // IProgressCallback2, otherwise the difference since the last report.
                        // Example: done at 4096 after a previous report of 1024 reports 3072 to a
                        // plain callback.
                        case DownloadProgress.Running:
                            var cboldi = cb as IProgressCallback2;
                            if (cboldi != null)
                            {
                                cboldi.TaskProgressAbsolute(Strings.SyncFilesDownloading, (int)done);
                            }
                            else
                            {
                                cb.TaskProgress(Strings.SyncFilesDownloading, (int)(done - doneReported));
                            }
                            doneReported = done;
                            break;
                        case DownloadProgress.Finished:
                            cb.TaskProgress(Strings.SyncFilesFinished, 0);
                            break;
                    }
                    // An abort request cancels the download, but the loop still waits for the
                    // download's wait handle before leaving.
                    if (cb.Aborting)
                    {
                        fileDownload.CancelDownload(async);
                    }
                    Application.DoEvents();
                }
            }
            catch (Exception e)
            {
                if (cb != null)
                {
                    cb.Finish(); cb = null;
                } // T3AGAA63886 only once finish!
                Debug.WriteLine(e);
                throw new Exception(Strings.SyncFilesFailed + " " + e.Message);
            }
            finally
            {
                DownloadSingleSyncFile_PerformDL_Finally(syncFile, file, fileDownload);
            }
            // EndDownload runs after the finally block has closed the stream. Its exceptions are
            // not given the SyncFilesFailed prefix, but DownloadSingleSyncFileWithErrorExtending
            // catches them like any other.
            fileDownload.EndDownload(async);
        }

        /// <summary>
        /// Closes the source stream and, when both sides support it, copies AlreadyUpToDate from
        /// the download to the sync file, so the file shows whether the device reported its content
        /// as already current.
        /// </summary>
        private static void DownloadSingleSyncFile_PerformDL_Finally(ISyncOnlineFile syncFile, Stream file, IFileDownload2 fileDownload)
        {
            if (file != null)
            {
                file.Close();
            }
            var sfo = syncFile as ISyncOnlineFile2;
            if (sfo != null)
            {
                var fo = fileDownload as IFileDownload3;
                if (fo != null)
                {
                    sfo.AlreadyUpToDate = fo.AlreadyUpToDate;
                }
            }
        }

        /// <summary>
        /// True only for the exact placeholder strings listed; such RTS paths skip the directory
        /// check in GetConfiguredFilePathForSyncFile_part2. The comparison is exact and
        /// case-sensitive against the raw RtsFilePath, so "$visu$" matches but "$visu$/" and
        /// "$VISU$" do not.
        /// </summary>
        public bool IsPreDefinedPlaceholder(string stRtsPath)
        {
            if (stRtsPath == "$visu$" ||
                stRtsPath == "$alarms$" ||
                stRtsPath == "$trend$" ||
                stRtsPath == "$_cnc$" ||
                stRtsPath == "$ac_persistence$"
                )
                return true;

            return false;
        }

        /// <summary>
        /// Splits an RTS path into segments and makes sure each directory level exists on the
        /// device. Example: "$PlcLogic$/Data/" gives "$PlcLogic$", "Data" and an empty last
        /// segment, which ends the recursion.
        /// </summary>
        private void CheckDirectoryStructure(IOnlineDevice10 onlineDevice, string stRtsPath)
        {
            string[] stDirs = stRtsPath.Split('/');
            // e.g. "$PlcLogic$/Application"
            if (stDirs.Length > 0)
            {
                var dfs = onlineDevice.CreateDirFunctionService();
                CheckAndCreateDirectoriesRecursively(dfs, stDirs, 0);
            }
        }

        /// <summary>
        /// Checks one path level and then recurses into the next. The parent path is rebuilt from
        /// the earlier segments with a trailing slash and listed; a directory entry with the
        /// segment's name counts as existing, and at the root a directory named
        /// PLC_LOGIC_PLACEHOLDER_BASIC also counts. A missing segment ending with "$" is never
        /// created. An empty segment stops the walk, so for "a//b" the level b is never reached.
        /// </summary>
        private void CheckAndCreateDirectoriesRecursively(IDirectoryFunctionService dfs, string[] stDirs, int nIndex)
        {
            if (stDirs.Length > nIndex && !String.IsNullOrEmpty(stDirs[nIndex]))
            {
                string stActualCheckingDir = "";
                if (nIndex > 0) // nIndex = 1 -> $PlcLogic
                {
                    stActualCheckingDir = stDirs[0];
                    for (int i=1; i<nIndex; i++)
                    {
                        stActualCheckingDir = stActualCheckingDir + "/" +stDirs[i];
                    }
                    if (stActualCheckingDir.EndsWith("/") == false)
                    {
                        stActualCheckingDir = stActualCheckingDir + "/";
                    }
                }

                // Example for "$PlcLogic$", "Data", "": level 0 lists "" and never creates
                // "$PlcLogic$"; level 1 lists "$PlcLogic$/" and, if no Data directory is found,
                // creates "$PlcLogic$/Data/"; level 2 is empty and stops.
                IDirInfo[] dirInfos = FileTransferHelper.GetDirectoryInfos(dfs, stActualCheckingDir);
                bool isExisting = false;
                foreach (IDirInfo info in dirInfos)
                {
                    if (info.Flag == DIRFLAG_DIR)
                    {
                        if (nIndex == 0 && info.Name == PLC_LOGIC_PLACEHOLDER_BASIC)
                        {
                            isExisting = true;
                            break;
                        }
                        if (info.Name == stDirs[nIndex])
                        {
                            isExisting = true;
                            break;
                        }
                    }
                }
                if (isExisting == false && stDirs[nIndex].EndsWith("$") == false)
                {
                    dfs.CreateDirectory(stActualCheckingDir + stDirs[nIndex] + "/");
                }

                if (stDirs.Length > nIndex + 1)
                {
                    CheckAndCreateDirectoriesRecursively(dfs, stDirs, nIndex + 1);
                }
            }
        }

        /// <summary>
        /// Value of IDirInfo.Flag that the directory check treats as a directory entry.
        /// </summary>
        const int DIRFLAG_DIR = 2;
        /// <summary>
        /// Prefix of every RTS path that GetConfiguredFilePathForSyncFile_part1 builds from
        /// RtsFilePath; PLC_LOGIC_PLACEHOLDER_BASIC is the root directory name accepted as its
        /// match in CheckAndCreateDirectoriesRecursively.
        /// </summary>
        internal const string PLC_LOGIC_PLACEHOLDER_DOLLAR = "$PlcLogic$";
        internal const string PLC_LOGIC_PLACEHOLDER_BASIC = "PlcLogic";

        /// <summary>
        /// Created on first access of CachedProvider and kept for the lifetime of the manager;
        /// providers registered afterwards are not picked up.
        /// </summary>
        IList<SyncOnlineFileInternalProvider> _chachedProvider;

        IList<SyncOnlineFileInternalProvider> CachedProvider
        {
            get
            {
                if (_chachedProvider == null)
                    _chachedProvider = APEnvironment.CreateSyncOnlineFileProviders().
                            Select(p => new SyncOnlineFileInternalProvider(p)).ToList();

                return _chachedProvider;
            }
        }

        /// <summary>
        /// Pairs a sync file provider with a cache of its file lists per device object guid.
        /// Callers refresh an entry whenever the provider reports IsUpToDate as false.
        /// </summary>
        internal class SyncOnlineFileInternalProvider
        {
            private ISyncOnlineFileProvider _provider;
            private readonly LDictionary<Guid, IList<ISyncOnlineFile>> _files = new LDictionary<Guid, IList<ISyncOnlineFile>>();

            internal SyncOnlineFileInternalProvider(ISyncOnlineFileProvider provider)
            {
                _provider = provider;
            }

            internal ISyncOnlineFileProvider Provider
            {
                get
                {
                    return _provider;
                }
                set { _provider = value; }
            }

            /// <summary>
            /// Returns null when nothing has been cached for the device yet.
            /// </summary>
            internal IList<ISyncOnlineFile> GetFilesForObject(Guid guidDeviceObject)
            {
                IList<ISyncOnlineFile> result;
                _files.TryGetValue(guidDeviceObject, out result);
                return result;
            }

            /// <summary>
            /// Adds or replaces the list for the device; a null list is stored as given.
            /// </summary>
            internal void SetFilesForObject(Guid guidDeviceObject, IList<ISyncOnlineFile> files)
            {
                if (_files.ContainsKey(guidDeviceObject))
                {
                    _files[guidDeviceObject] = files;
                }
                else
                {
                    _files.Add(guidDeviceObject, files);
                }
            }
        }

        /// <summary>
        /// Finds the device's content info for a sync file. It is an empty FileContentInfo when no
        /// RTS path can be built, the batch entry whose name equals the full RTS path when one
        /// exists, and otherwise the result of a single asynchronous query that pumps window
        /// messages while it waits. Exceptions from that single query are not caught here.
        /// </summary>
        private IFileContentInfo GetFileContentInfo(ISyncOnlineFile syncFile, IOnlineDevice10 onlineDevice, IFileContentInfo[] knownInfos, HashSet<string> tempRTSFileCache)
        {
            string stRtsPathAndFileName = GetConfiguredFilePathForSyncFile(syncFile, onlineDevice, tempRTSFileCache);
            if (stRtsPathAndFileName == null)
            {
                return new FileContentInfo();
            }
            IEnumerable<IFileContentInfo> matchingInfos = knownInfos.Where(s => s.Name == stRtsPathAndFileName);
            if (matchingInfos.Any())
            {
                return matchingInfos.First();
            }

            var dfs = onlineDevice.CreateDirFunctionService() as IDirectoryFunctionService4;
            IAsyncResult asyncResult = dfs.BeginGetFileContentInfo(null, null, stRtsPathAndFileName);

            while (!asyncResult.IsCompleted)
            {
                Application.DoEvents();
            }

            return dfs.EndGetFileContentInfo(asyncResult);
        }

        /// <summary>
        /// First step of path building: turns backslashes into slashes and roots the path under
        /// $PlcLogic$. With UseLegacyHostPath the legacy path is used as it is, and a null legacy
        /// path returns null, which makes callers skip the file. Example: RtsFilePath "Data\Files"
        /// becomes "Data/Files", then "/Data/Files", then "$PlcLogic$/Data/Files"; an empty
        /// RtsFilePath becomes "$PlcLogic$".
        /// </summary>
        private string GetConfiguredFilePathForSyncFile_part1(ISyncOnlineFile syncFile)
        {
            string stRtsPathAndFileName = syncFile.RtsFilePath.Replace("\\", "/");
            var ex = syncFile as ISyncOnlineFile2;

            if (ex != null && ex.UseLegacyHostPath)
            {
                if (ex.LegacyHostPath == null)
                {
                    return null; // file was not built, so don't transfer it
                }
                stRtsPathAndFileName = ex.LegacyHostPath.Replace("\\", "/");
            }
            else
            {
                if (stRtsPathAndFileName == String.Empty)
                {
                    stRtsPathAndFileName = PLC_LOGIC_PLACEHOLDER_DOLLAR;
                }
                else
                {
                    if (!stRtsPathAndFileName.StartsWith("/"))
                        stRtsPathAndFileName = "/" + stRtsPathAndFileName;

                    if (!stRtsPathAndFileName.StartsWith(PLC_LOGIC_PLACEHOLDER_DOLLAR))
                    {
                        stRtsPathAndFileName = PLC_LOGIC_PLACEHOLDER_DOLLAR + stRtsPathAndFileName;
                    }
                }
            }
            return stRtsPathAndFileName;
        }

        /// <summary>
        /// Second step: trims one leading slash, adds a trailing slash, creates missing directories
        /// once per raw RtsFilePath, and appends RtsFileName, or Name when that is empty. Example:
        /// "$PlcLogic$/Data/Files" with RtsFileName "log.csv" gives
        /// "$PlcLogic$/Data/Files/log.csv". A legacy path of "/" collapses to an empty directory,
        /// giving only the file name and no directory check.
        /// </summary>
        private string GetConfiguredFilePathForSyncFile_part2(string stRtsPathAndFileName, ISyncOnlineFile syncFile, IOnlineDevice10 onlineDevice, HashSet<string> tempRTSFileCache)
        {
            if (!String.IsNullOrEmpty(stRtsPathAndFileName)) // remove / at the beginning, if any
            {
                if (stRtsPathAndFileName.StartsWith("/") && stRtsPathAndFileName.Length > 1)
                {
                    stRtsPathAndFileName = stRtsPathAndFileName.Substring(1);
                }
                if (stRtsPathAndFileName.EndsWith("/") == false) // then no path exists ...
                {
                    stRtsPathAndFileName = stRtsPathAndFileName + "/";
                }
            }

            if (stRtsPathAndFileName == "/")
            {
                stRtsPathAndFileName = String.Empty;
            }
            else if (IsPreDefinedPlaceholder(syncFile.RtsFilePath) == false && IsRtsPathAlreadyChecked(syncFile.RtsFilePath, tempRTSFileCache) == false)
            {
                // IsRtsPathAlreadyChecked is evaluated only for paths that are not placeholders,
                // and it records the path as it answers, so the first file with a given
                // RtsFilePath triggers this check and later ones do not.
                CheckDirectoryStructure(onlineDevice, stRtsPathAndFileName); // create dir structure, if not exist
            }

            if (!String.IsNullOrEmpty(syncFile.RtsFileName))
            {
                stRtsPathAndFileName += syncFile.RtsFileName;
            }
            else
            {
                stRtsPathAndFileName += syncFile.Name;
            }

            return stRtsPathAndFileName;
        }

        /// <summary>
        /// Returns whether the path was already seen during this call and records it otherwise, so
        /// it answers false only once per path.
        /// </summary>
        private bool IsRtsPathAlreadyChecked(string rtsFilePath, HashSet<string> tempRTSFileCache)
        {
            if (tempRTSFileCache.Contains(rtsFilePath))
            {
                return true;
            }
            tempRTSFileCache.Add(rtsFilePath);
            return false;
        }

        /// <summary>
        /// Builds the full device path for a sync file, or null when a legacy file was not built.
        /// The first time a path enters tempRTSFileCache, missing directories are also created on
        /// the device.
        /// </summary>
        private string GetConfiguredFilePathForSyncFile(ISyncOnlineFile syncFile, IOnlineDevice10 onlineDevice, HashSet<string> tempRTSFileCache)
        {
            var stRtsPathAndFileName = GetConfiguredFilePathForSyncFile_part1(syncFile);
            if (stRtsPathAndFileName == null)
            {
                return null;
            }
            return GetConfiguredFilePathForSyncFile_part2(stRtsPathAndFileName, syncFile, onlineDevice, tempRTSFileCache);
        }
        #endregion

        #region _ICompoundDeviceConnectHandler implementation
        /// <summary>
        /// Marks a compound device connect as in progress; in this class the flag is only stored
        /// and exposed through CompoundDeviceConnectActive.
        /// </summary>
        public void BeginCompoundDeviceConnect()
        {
            _compoundDeviceConnectActive = true;
        }

        public void EndCompoundDeviceConnect()
        {
            _compoundDeviceConnectActive = false;
        }
        #endregion

        #region Volatile PLC logins
        /// <summary>
        /// Returns the credentials kept in memory for a device address. CodeAccessSecurity checks
        /// the caller for the "LoggedOnPassword" key flag before the null test, so the check
        /// applies to every call. A null or unknown address gives null. Addresses are matched with
        /// the address type's Equals and GetHashCode.
        /// </summary>
        public Credentials GetVolatileCredentials(IDeviceAddress deviceAddress)
        {
            CodeAccessSecurity.AssertCallerHasKeyFlag("LoggedOnPassword");
            Credentials retVal;
            if (deviceAddress != null && _volatileCredentials.TryGetValue(deviceAddress, out retVal))
            {
                return retVal;
            }
            return null;
        }

        /// <summary>
        /// Stores or clears in-memory credentials for a device address. Null credentials remove the
        /// entry, and a null address is ignored. Nothing is written to options, so the entries last
        /// only as long as this instance.
        /// </summary>
        public void SetVolatileCredentials(IDeviceAddress deviceAddress, Credentials credentials)
        {
            if (deviceAddress == null)
            {
                return;
            }
            if (credentials == null)
            {
                _volatileCredentials.Remove(deviceAddress);
                return;
            }
            _volatileCredentials[deviceAddress] = credentials;
        }
        #endregion

        #endregion

        internal Monitoring MonitoringInstance
        {
            get { return _monitoring; }
        }

        internal GatewayClientManager GatewayClientManager
        {
            get { return _gwClientMgr; }
        }

        /// <summary>
        /// Loads the gateway list from user options on first access. GatewaysChanged is hooked only
        /// after loading, so a change event raised while the list is being filled finds no save
        /// handler yet.
        /// </summary>
        private GatewayInstanceList Gateways
        {
            get
            {
                if (_gatewayInstanceList == null)
                {
                    LoadGateways();
                    _gatewayInstanceList.GatewaysChanged += OnGatewaysChanged;
                }
                return _gatewayInstanceList;
            }
        }

        /// <summary>
        /// Saves the whole gateway list after any change the list reports.
        /// </summary>
        private void OnGatewaysChanged(object sender, EventArgs e)
        {
            Debug.Assert(sender == _gatewayInstanceList);
            SaveGateways();
        }

        /// <summary>
        /// Option subkey and value name under which the serialized gateway list is kept in the user
        /// options.
        /// </summary>
        const string GATEWAYS_OPTION_KEY = "{3D39F659-856A-4643-A7E9-CC580B7E2F5E}";
        const string GATEWAYLIST_VALUE = "GatewayList";

        /// <summary>
        /// Keeps name lookups current after a rename: the entry under the old name is removed and
        /// the instance is registered again under its guid.
        /// </summary>
        private void OnGatewayRenamed(object sender, GatewayRenamedEventArgs e)
        {
            Gateways.Remove(e.OldName); 
            Gateways[e.Instance.GatewayGuid] = e.Instance;
        }
        
        /// <summary>
        /// Serializes the gateway list as UTF-8 XML into memory and stores the text in the user
        /// option value, creating the subkey when it is missing. If the list was never loaded it
        /// does nothing, so an unloaded list never overwrites saved gateways. Non-generic
        /// collection serialization is forced when the writer implements IArchiveWriter4.
        /// </summary>
        private void SaveGateways()
        {
            if (_gatewayInstanceList == null)
            {
                return;
            }
            IOptionKey key = APEnvironment.OptionStorage.GetRootKey(OptionRoot.User).CreateSubKey(GATEWAYS_OPTION_KEY);
            var chunkedStream = new ChunkedMemoryStream();

            IArchiveWriter savingReader = APEnvironment.CreateXmlArchiveWriter();
            IArchiveWriter4 sv4 = savingReader as IArchiveWriter4;
            if(sv4 != null)
            {
            sv4.ForceNonGenericCollectionSerialization = true;
            }

            savingReader.Initialize(chunkedStream, Encoding.UTF8);
            savingReader.Save(_gatewayInstanceList);

            chunkedStream.Seek(0, SeekOrigin.Begin);
            var textReader = new StreamReader(chunkedStream);

            var text = textReader.ReadToEnd();
            key[GATEWAYLIST_VALUE] = text;
            textReader.Close();
            chunkedStream.Close();
        }

        /// <summary>
        /// Creates an empty gateway list and fills it from the saved XML text, if any. Errors are
        /// reported as online messages: a missing serialized type with a fixed localized text,
        /// anything else with its own message; the manager then goes on with the list rather than
        /// failing. In the finally block every loaded instance gets its rename handler; that loop
        /// reads Gateways, which returns the field set above instead of loading again.
        /// </summary>
        private void LoadGateways()
        {
            IOptionKey key = APEnvironment.OptionStorage.GetRootKey(OptionRoot.User).CreateSubKey(GATEWAYS_OPTION_KEY);
            _gatewayInstanceList = new GatewayInstanceList();
            ChunkedMemoryStream memStream = null;
            TextWriter sr = null;
            try
            {
                if (key.HasValue(GATEWAYLIST_VALUE, typeof (string)))
                {
                    string text = (string) key[GATEWAYLIST_VALUE];
                    memStream = new ChunkedMemoryStream();
                    sr = new StreamWriter(memStream);
                    sr.Write(text);
                    sr.Flush();
                    memStream.Seek(0, SeekOrigin.Begin);

                    IArchiveReader savingReader = APEnvironment.CreateXmlArchiveReader();
                    savingReader.Initialize(memStream);
                    savingReader.Fill(_gatewayInstanceList);
                }
            }
            catch (Exception e)
            {
                if (e is TypeNotFoundException)
                {
                    OnlineMessages.Error(Guid.Empty, Strings.ErrFailedToLoadGateways);

                }
                else
                {
                    OnlineMessages.Error(Guid.Empty, e.Message);
                }
            }
            finally
            {
                if (sr != null)
                {
                    sr.Close();
                }
                if (memStream != null)
                {
                    memStream.Close();
                }
                // Entries that are not GatewayInstance objects are skipped.
                foreach(object gi in Gateways)
                {
                    GatewayInstance gwi = gi as GatewayInstance;
                    if (gwi == null)
                    {
                        continue;
                    }
                    gwi.GatewayRenamed += OnGatewayRenamed;
                }
            }
        }

        /// <summary>
        /// Gateways are saved whenever any project is saved, in addition to the saves triggered by
        /// list changes.
        /// </summary>
        void OnProjectSaved(object sender, ProjectSavedEventArgs e)
        {
            SaveGateways();
        }

        #region IOnlineManager (project closing)
        /// <summary>
        /// Before the primary project closes, asks for confirmation when non-hidden applications
        /// are logged in, then logs out and disposes every cached application and disconnects and
        /// disposes every cached device. A closing the user already cancelled is ignored. Declining
        /// the prompt, or declining a logout because of forced values, cancels the closing. Other
        /// exceptions are swallowed, and the progress operation is always finished.
        /// </summary>
        void OnProjectClosing(object sender, ProjectClosingEventArgs e)
        {
            if (e.Exception is CancelledByUserException)
            {
                return;
            }
            // Also runs when no primary project is set.
            if (APEnvironment.Engine.Projects.PrimaryProject == null || APEnvironment.Engine.Projects.PrimaryProject.Handle == e.ProjectHandle)
            {
                IOnlineApplication[] loggedInApps = GetLoggedInApplications(true);
                if (loggedInApps.Length != 0)
                {
                    if (APEnvironment.MessageService.Prompt(Strings.WarningProjectClosing, PromptChoice.YesNo, PromptResult.Yes, "WarningProjectClosing") != PromptResult.Yes)
                    {
                        e.Cancel(new OperationCanceledException());
                        return;
                    }
                }

                IProgressCallback progress = APEnvironment.Engine.StartLengthyOperation();
                try
                {
                    progress.NextTask(Strings.ProgressLogoutApplications, _onlineApps.Count, "");
                    // All watches are cleared before the first logout.
                    _monitoring.ClearWatches();
                    // Iterates over a copy of the keys because entries are removed inside the
                    // loop. When a logout is cancelled, the method returns at once and leaves the
                    // remaining applications and all devices in place.
                    foreach (Guid guidApp in new LList<Guid>(_onlineApps.Keys))
                    {
                        if (!LogoutAppOnClosing(_onlineApps[guidApp], progress, e))
                        {
                            return; // closing was cancelled by the user
                        }
                        _onlineApps.Remove(guidApp);
                    }
                    _onlineApps.Clear();

                    progress.NextTask(Strings.ProgressDisconnectDevices, _onlineDevices.Count, "");
                    foreach (var dev in _onlineDevices.Values)
                    {
                        DisconnectDeviceOnClosing(dev, progress);
                    }
                    _onlineDevices.Clear();
                }
                catch
                {
                    // ignore
                }
                finally
                {
                    progress.Finish();
                }
            }
        }


        /// <summary>
        /// Logs out an application during project closing. When the user declines because of forced
        /// values, project closing is cancelled, the application is not disposed and false is
        /// returned. Otherwise the application is disposed, even after a failed logout.
        /// </summary>
        bool LogoutAppOnClosing(IOnlineApplication app, IProgressCallback progress, ProjectClosingEventArgs e)
        {
            try
            {
                if (app.IsLoggedIn)
                {
                    string stName = GetApplicationName(app);
                    progress.TaskProgress(stName);
                    if (Helper.CheckForcedValues(app as IOnlineApplication5, stName))
                    {
                        app.Logout();
                    }
                    else
                    {
                        e.Cancel(new OperationCanceledException());
                        return false; // logout was cancelled by the user
                    }
                }
                else
                {
                    progress.TaskProgress("");
                }
            }
            catch
            {
            }
            if (app is IDisposable)
            {
                (app as IDisposable).Dispose();
            }
            return true;
        }

        /// <summary>
        /// Disconnects a device during project closing and prefers ForceDisconnect when the device
        /// implements IOnlineDevice11. The progress text names the device only after a disconnect.
        /// Exceptions are swallowed, and the device is disposed in every case.
        /// </summary>
        void DisconnectDeviceOnClosing(IOnlineDevice dev, IProgressCallback progress)
        {
            try
            {
                if (dev.IsConnected)
                {
                    if (dev is IOnlineDevice11)
                        (dev as IOnlineDevice11).ForceDisconnect();
                    else
                    dev.Disconnect();
                    progress.TaskProgress(GetDeviceName(dev));
                }
                else
                {
                    progress.TaskProgress("");
                }
            }
            catch
            {
            }
            if (dev is IDisposable)
            {
                (dev as IDisposable).Dispose();
            }
        }
        #endregion

        #region Event Handlers for online devices
        /// <summary>
        /// Forwarders do nothing while the delegate field is null, that is, before a first
        /// subscriber has been added.
        /// </summary>
        void OnBeforeDeviceLogin(object sender, OnlineCancelEventArgs e)
        {
            if (_ehBeforeDeviceLogin != null)
            {
                _ehBeforeDeviceLogin.Invoke(new object[] { this, e });
            }
        }

        void OnDuringDeviceLogin(object sender, DuringDeviceLoginEventArgs e)
        {
            if (_ehDuringDeviceLogin != null)
            {
                _ehDuringDeviceLogin.Invoke(new object[] { this, e });
            }
        }

        void OnAfterDeviceLogin(object sender, OnlineEventArgs e)
        {
            if (_ehAfterDeviceLogin != null)
            {
                _ehAfterDeviceLogin.Invoke(new object[] { this, e });
            }
        }

        void OnBeforeDeviceLogout(object sender, OnlineCancelEventArgs e)
        {
            if (_ehBeforeDeviceLogout != null)
            {
                _ehBeforeDeviceLogout.Invoke(new object[] { this, e });
            }
        }

        void OnAfterDeviceLogout(object sender, OnlineEventArgs e)
        {
            if (_ehAfterDeviceLogout != null)
            {
                _ehAfterDeviceLogout.Invoke(new object[] { this, e });
            }
        }
        #endregion

        #region Event Handlers for online applications
        void OnBeforeApplicationLogin(object sender, OnlineCancelEventArgs e)
        {
            if (_ehBeforeApplicationLogin != null)
            {
                _ehBeforeApplicationLogin.Invoke(new object[] { this, e });
            }
        }

        /// <summary>
        /// Subscribers see the login before HandleAppLogin creates or resets the application's
        /// prepared values entry.
        /// </summary>
        void OnAfterApplicationLogin(object sender, OnlineEventArgs e)
        {
            if (_ehAfterApplicationLogin != null)
            {
                _ehAfterApplicationLogin.Invoke(new object[] { this, e });
            }
            HandleAppLogin(e.GuidObject);
        }

        void OnBeforeApplicationLogout(object sender, OnlineCancelEventArgs e)
        {
            if (_ehBeforeApplicationLogout != null)
            {
                _ehBeforeApplicationLogout.Invoke(new object[] { this, e });
            }
        }

        /// <summary>
        /// The prepared values entry is dropped only after subscribers have handled the logout.
        /// </summary>
        void OnAfterApplicationLogout(object sender, OnlineEventArgs e)
        {
            if (_ehAfterApplicationLogout != null)
            {
                _ehAfterApplicationLogout.Invoke(new object[] { this, e });
            }
            HandleAppLogout(e.GuidObject);
        }

        void OnApplicationStateChanged(object sender, OnlineEventArgs e)
        {
            if (_ehApplicationStateChanged != null)
            {
                _ehApplicationStateChanged.Invoke(new object[] { this, e });
            }
        }

        void OnOperatingStateChanged(object sender, OnlineEventArgs e)
        {
            if (_ehOperatingStateChanged != null)
            {
                _ehOperatingStateChanged.Invoke(new object[] { this, e });
            }
        }

        void OnCurrentPositionChanged(object sender, OnlineEventArgs e)
        {
            if (_ehCurrentPositionChanged != null)
            {
                _ehCurrentPositionChanged.Invoke(new object[] { this, e });
            }
        }

        /// <summary>
        /// The application's watches are cleared before forwarding, except when the arguments mark
        /// an online-change download; plain OnlineCancelEventArgs also clear them.
        /// </summary>
        void OnBeforeApplicationDownload(object sender, OnlineCancelEventArgs e)
        {
            var ea = e as OnlineCancelDownloadEventArgs;
            if (ea == null || ea.KindOf != KindOfDownloadCommand.ChangeDownload)
            {
                _monitoring.ClearWatches(e.ObjectGuid);
            }
            if (_ehBeforeApplicationDownload != null)
            {
                _ehBeforeApplicationDownload.Invoke(new object[] { this, e });
            }
        }

        void OnDuringApplicationDownload(object sender, OnlineEventArgs e)
        {
            if (_ehDuringAppliationDownload != null)
            {
                _ehDuringAppliationDownload.Invoke(new object[] { this, e });
            }
        }

        void OnAfterApplicationDownload(object sender, OnlineEventArgs e)
        {
            if (_ehAfterApplicationDownload != null)
            {
                _ehAfterApplicationDownload.Invoke(new object[] { this, e });
            }
        }

        void OnAfterApplicationDownload2(object sender, OnlineEventArgs e)
        {
            if (_ehAfterApplicationDownload2 != null)
            {
                _ehAfterApplicationDownload2.Invoke(new object[] { this, e });
            }
        }

        void OnAfterApplicationReset(object sender, OnlineResetEventArgs e)
        {
            if (_ehAfterApplicationReset != null)
            {
                _ehAfterApplicationReset.Invoke(new object[] { this, e });
            }
        }

        /// <summary>
        /// Subscribers are notified first; then the application's prepared values are cleared with
        /// bKeepForcedVariables true and internal variables left alone.
        /// </summary>
        void ForcingVariables(object sender, OnlineEventArgs e)
        {
            if (_ehOnForcingVariables != null)
            {
                _ehOnForcingVariables.Invoke(new object[] { this, e });
            }
            HandleForcingOrWritingOfVariables(e.GuidObject, true, false);
        }

        /// <summary>
        /// Subscribers are notified only for plain OnlineEventArgs or when the cause is Valid, but
        /// the prepared values are cleared in every case, here with bKeepForcedVariables false.
        /// </summary>
        void WritingVariables(object sender, OnlineEventArgs e)
        {
            if (_ehOnWritingVariables != null)
            {
                var e2 = e as OnlineEventArgs2;
                if (e2 == null || e2.Cause == OnlineEventCause.Valid)
                {
                    _ehOnWritingVariables.Invoke(new object[] { this, e });
                }
            }
            HandleForcingOrWritingOfVariables(e.GuidObject, false, false);
        }

        void OnBeforeWriteVariables(object sender, OnlineCancelEventArgs e)
        {
            if (_ehBeforeWriteVariables != null)
            {
                _ehBeforeWriteVariables.Invoke(new object[] { this, e });
            }
        }

        void OnBeforeForceVariables(object sender, OnlineCancelEventArgs e)
        {
            if (_ehBeforeForceVariables != null)
            {
                _ehBeforeForceVariables.Invoke(new object[] { this, e });
            }
        }

        /// <summary>
        /// Forwards the changed reference itself, then updates the prepared values list; sender is
        /// cast to IOnlineVarRef, whose PreparedValue decides between adding and removing.
        /// </summary>
        void ChangingPreparedValues(object sender, IVarRef varRef)
        {
            if (_ehOnChangingPreparedValues != null)
            {
                _ehOnChangingPreparedValues.Invoke(new object[] { this, varRef });
            }
            HandleChangingOfPreparedVariables(sender as IOnlineVarRef, varRef);
        }

        #endregion

        #region Event Handlers for OfflineBootApplication
        private void OnBeforeOfflineBootApplication(object sender, OnlineCancelEventArgs e)
        {
            if (_ehBeforeOfflineBootApplication != null)
            {
                _ehBeforeOfflineBootApplication.Invoke(new object[] { this, e });
            }
        }

        private void OnAfterOfflineBootApplication(object sender, OnlineEventArgs e)
        {
            if (_ehAfterOfflineBootApplication != null)
            {
                _ehAfterOfflineBootApplication.Invoke(new object[] { this, e });
            }
        }
        #endregion
        #region Watch/PreparedValues
        /// <summary>
        /// One PreparedValuesItem per application seen logging in, holding its references with
        /// prepared values; created or reset at login, removed at logout and cleared when the
        /// primary project closes.
        /// </summary>
        readonly LList<PreparedValuesItem> _listPreparedValuesItem = new LList<PreparedValuesItem>();

        /// <summary>
        /// Delegates to Monitoring; the prepared values list of this class is not consulted.
        /// </summary>
        internal IEnumerable<OnlineVarRef> GetPreparedOnlineVarRefs(Guid guidApplication)
        {
            return _monitoring.GetPreparedOnlineVarRefs(guidApplication);
        }

        /// <summary>
        /// Keeps a single item per application: an existing item is cleared with (false, true),
        /// otherwise a new empty one is added. Exceptions are swallowed, so the login forwarding
        /// that calls this cannot fail here.
        /// </summary>
        void HandleAppLogin(Guid guidApplication)
        {
            try
            {
                bool bFound = false;
                for (int iCnt = 0; iCnt < _listPreparedValuesItem.Count; iCnt++)
                {
                    if (_listPreparedValuesItem[iCnt].ApplicationGuid == guidApplication)
                    {
                        _listPreparedValuesItem[iCnt].ClearVariables(false, true);
                        bFound = true;
                        break;
                    }
                }
                if (!bFound)
                {
                    _listPreparedValuesItem.Add(new PreparedValuesItem(guidApplication));
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Removes the first item for the application; a logout for an application without an item
        /// is ignored.
        /// </summary>
        void HandleAppLogout(Guid guidApplication)
        {
            try
            {
                for (int iCnt = 0; iCnt < _listPreparedValuesItem.Count; iCnt++)
                {
                    if (_listPreparedValuesItem[iCnt].ApplicationGuid == guidApplication)
                    {
                        _listPreparedValuesItem.Remove(_listPreparedValuesItem[iCnt]);
                        break;
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Adds the reference to its application's item when it now has a prepared value and
        /// removes it when the value was cleared. Changes for applications without an item, for
        /// example ones not logged in, are ignored.
        /// </summary>
        void HandleChangingOfPreparedVariables(IOnlineVarRef onlVarRef, IVarRef varRef)
        {
            for (int iCnt = 0; iCnt < _listPreparedValuesItem.Count; iCnt++)
            {
                if (_listPreparedValuesItem[iCnt].ApplicationGuid == varRef.ApplicationGuid)
                {
                    if (onlVarRef.PreparedValue == null)
                    {
                        _listPreparedValuesItem[iCnt].Remove(varRef);
                    }
                    else
                    {
                        _listPreparedValuesItem[iCnt].Add(varRef);
                    }
                    return;
                }
            }
        }

        /// <summary>
        /// Clears the given application's item with the flags chosen by the forcing or writing
        /// handler; other applications are untouched.
        /// </summary>
        void HandleForcingOrWritingOfVariables(Guid guidApplication, bool bKeepForcedVariables, bool bClearInternalVariablesToo)
        {
            for (int iCnt = 0; iCnt < _listPreparedValuesItem.Count; iCnt++)
            {
                if (_listPreparedValuesItem[iCnt].ApplicationGuid == guidApplication)
                {
                    _listPreparedValuesItem[iCnt].ClearVariables(bKeepForcedVariables, bClearInternalVariablesToo);
                    return;
                }
            }
        }
        #endregion
        #region IOnlineManager (view closing)
        /// <summary>
        /// Before an editor view closes, warns when prepared values exist for variables of the
        /// edited object in its online application. The object's signature id is compared with each
        /// prepared reference's signature id, taken from IVarRef2 or else from the watch
        /// expression, and -2 when neither supplies one. The first match prompts; answering No
        /// cancels the closing and any other answer lets it go on. Only the first item for the
        /// application is examined, and any exception lets the view close.
        /// </summary>
        void OnViewClosing(object sender, ViewCancelEventArgs e)
        {
            IEditorView view = e.View as IEditorView;
            if (view != null)
            {
                try
                {
                    IHasOnlineMode onlEditor = view.Editor as IHasOnlineMode;
                    if (onlEditor != null)
                    {
                        if (onlEditor.OnlineState.OnlineApplication != Guid.Empty)
                        {
                            for (int iCnt = 0; iCnt < _listPreparedValuesItem.Count; iCnt++)
                            {
                                if (_listPreparedValuesItem[iCnt].ApplicationGuid == onlEditor.OnlineState.OnlineApplication && _listPreparedValuesItem[iCnt].ItemCount > 0)
                                {
                                    ICompileContext cc = APEnvironment.LanguageModelMgr.GetCompileContext(_listPreparedValuesItem[iCnt].ApplicationGuid);
                                    if (cc == null)
                                    {
                                        break;
                                    }
                                    ISignature implementingElement = cc.GetSignature(view.Editor.ObjectGuid);
                                    if (implementingElement == null)
                                    {
                                        break;
                                    }

                                    foreach (IVarRef item in _listPreparedValuesItem[iCnt].PreparedVarReferences)
                                    {
                                        int signatureId = -2;
                                        var vr2 = item as IVarRef2;
                                        if (vr2 != null && vr2.SignatureId > -1)
                                        {
                                            signatureId = vr2.SignatureId;
                                        }
                                        else
                                        {
                                            var qne = item.WatchExpression as IQualifiedNameExpression;
                                            if (qne != null && qne.SignatureId > -1)
                                            {
                                                signatureId = qne.SignatureId;
                                            }
                                        }

                                        if (signatureId == implementingElement.Id)
                                        {
                                            if (PromptResult.No != APEnvironment.MessageService.Prompt(Strings.Prompt_CloseEditorButPreparedValues, PromptChoice.YesNo, PromptResult.Yes, "Prompt_CloseEditorButPreparedValues"))
                                            {
                                                break;
                                            }
                                            e.Cancel = true;
                                            break;
                                        }
                                    }
                                    break;
                                }
                            }
                        }
                    }
                }
                catch
                {
                }
            }
        }
        #endregion

        #region IOnlineManager (project closed)
        /// <summary>
        /// When the primary project is closed, the prepared values of all applications are dropped
        /// and the interactive login identifiers are reset through ProjectUserOptionshelper.
        /// </summary>
        void OnProjectClosed(object sender, ProjectClosedEventArgs e)
        {
            if (APEnvironment.Engine.Projects.PrimaryProject != null && APEnvironment.Engine.Projects.PrimaryProject.Handle == e.ProjectHandle)
            {
                _listPreparedValuesItem.Clear();
                ProjectUserOptionshelper.ResetInteractiveLoginIdentsObjectGuids(); // T3IBDA73928
            }
        }
        #endregion
        
        /// <summary>
        /// Set once Initialize has run; GetExistingOnlineDeviceOrNullInternal answers null until
        /// then.
        /// </summary>
        bool _bInitialized;
        /// <summary>
        /// Subscribes to project saved, closing and closed, to device updates and, when the frame
        /// implements IFrame4, to view closing; the flag is set only after all subscriptions. Entry
        /// points such as GetGateway, GetOnlineDevice and GetApplication call it on first use.
        /// </summary>
        void Initialize()
        {
            // Initialize event forwarding
            APEnvironment.ObjectMgr.ProjectSaved += OnProjectSaved;
            APEnvironment.ObjectMgr.ProjectClosing += OnProjectClosing;
            APEnvironment.ObjectMgr.ProjectClosed += OnProjectClosed;
            APEnvironment.DeviceMgr.DeviceUpdated += OnDeviceUpdated;
            var frame = APEnvironment.Engine.Frame as IFrame4;
            if (frame != null)
            {
                frame.ViewClosing += OnViewClosing;
            }
            _bInitialized = true;
        }

        /// <summary>
        /// Walks from the application object up through its parents and reports it hidden when any
        /// object on the way has a type implementing IHiddenObject or when any hidden-object
        /// adorner hides it. Lookup errors count as not hidden.
        /// </summary>
        bool IsHiddenApplication(int nProjectHandle, IOnlineApplication app)
        {
            try
            {
                Guid guidCurrent = app.ApplicationGuid;
                do
                {
                    IMetaObjectStub mosCurrent = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guidCurrent);
                    if (typeof(IHiddenObject).IsAssignableFrom(mosCurrent.ObjectType))
                    {
                        return true;
                    }
                    if (APEnvironment.HiddenObjectAdorners.Any(hoa => hoa.ShouldBeHidden(mosCurrent)))
                    {
                        return true;
                    }
                    guidCurrent = mosCurrent.ParentObjectGuid;
                } while (guidCurrent != Guid.Empty);
            }
            catch
            {
                // ignore
            }
            return false;
        }

        /// <summary>
        /// Builds a display name "Device.Application", with "&lt;?&gt;" for an unknown device part,
        /// and plain "&lt;?&gt;" when the lookup fails, for example without a primary project.
        /// </summary>
        string GetApplicationName(IOnlineApplication app)
        {
            try
            {
                IProject proj = APEnvironment.Engine.Projects.PrimaryProject;
                IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(proj.Handle, app.ApplicationGuid);
                if (app.OnlineDevice != null)
                {
                    return GetDeviceName(app.OnlineDevice) + "." + mos.Name;
                }
                else
                {
                    return "<?>." + mos.Name;
                }
            }
            catch
            {
            }
            return "<?>";
        }

        /// <summary>
        /// Names a device after its device object in the primary project when it is
        /// IOnlineDevice10, otherwise through the device object of an OnlineDevice; "&lt;?&gt;"
        /// when neither works.
        /// </summary>
        string GetDeviceName(IOnlineDevice device)
        {
            try
            {
                var dev10 = device as IOnlineDevice10;
                if (dev10 != null)
                {
                    IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(APEnvironment.Engine.Projects.PrimaryProject.Handle, dev10.DeviceObjectGuid);
                    return mos.Name;
                }
                var dev = device as OnlineDevice;
                if (dev != null)
                {
                    return dev.DeviceObject.MetaObject.Name;
                }
            }
            catch
            {
            }
            return "<?>";
        }
       
        /// <summary>
        /// Internal route for an OnlineApplication to raise FlowControlEnabledChanged with its
        /// application guid; SubscribeForOnlineAppEvents does not hook standard applications to
        /// that event.
        /// </summary>
        internal void RaiseFlowControlEnabledChanged(OnlineApplication onlineApplication)
        {
            var args = new OnlineEventArgs(onlineApplication.ApplicationGuid);
            OnFlowControlEnabledChanged(args);
        }

        /// <summary>
        /// Passes OnlineEventArgs through unchanged; any other arguments are replaced by
        /// OnlineEventArgs built from the sending application's guid, or Guid.Empty when the sender
        /// is not an IOnlineApplication.
        /// </summary>
        void OnApplicationFlowControlEnabledChanged(object sender, EventArgs e)
        {
            var args = e as OnlineEventArgs;
            if (args != null)
            {
                OnFlowControlEnabledChanged(args);
            }
            else
            {
                var guid = Guid.Empty;
                var app = sender as IOnlineApplication;
                if (app != null)
                {
                    guid = app.ApplicationGuid;
                }
                OnFlowControlEnabledChanged(new OnlineEventArgs(guid));
            }
        }

        /// <summary>
        /// Unlike the other manager events, FlowControlEnabledChanged is a plain field-like event
        /// and is raised directly.
        /// </summary>
        protected void OnFlowControlEnabledChanged(OnlineEventArgs e)
        {
            if (FlowControlEnabledChanged != null)
            {
                FlowControlEnabledChanged(this, e);
            }
        }

        /// <summary>
        /// Handle returned by SetTemporaryLoginCredentialsContext; disposing it removes its context
        /// from the manager's stack. If it is collected without being disposed, the finalizer
        /// schedules the removal on the primary thread and posts a warning naming the context's
        /// type and assembly.
        /// </summary>
        private sealed class TemporaryLoginCredentialsContextCleaner : IDisposable
        {
            private readonly OnlineManager _onlineManager;
            private readonly ITemporaryLoginCredentialsContext _context;

            public TemporaryLoginCredentialsContextCleaner(OnlineManager onlineManager, ITemporaryLoginCredentialsContext context)
            {
                Debug.Assert(context != null);
                Debug.Assert(onlineManager != null);
                _onlineManager = onlineManager;
                _context = context;
            }

            public void Dispose()
            {
                Dispose(true);
            }

            /// <summary>
            /// Removes the context and sets the list to null when it becomes empty, so
            /// CurrentTemporaryLoginCredentialsContext again sees no context. Suppressing
            /// finalization after an explicit Dispose keeps the removal from running a second time.
            /// </summary>
            void Dispose(bool bDisposing)
            {
                _onlineManager._temporaryLoginCredentialsContexts.Remove(_context);
                if (_onlineManager._temporaryLoginCredentialsContexts.Count == 0)
                {
                    _onlineManager._temporaryLoginCredentialsContexts = null;
                }
                if (bDisposing)
                {
                    GC.SuppressFinalize(this);
                }
            }

            /// <summary>
            /// Finalizers run on the finalizer thread, so the cleanup is handed to the primary
            /// thread instead of touching the manager's list here.
            /// </summary>
            ~TemporaryLoginCredentialsContextCleaner()
            {
                APEnvironment.Engine.InvokeInPrimaryThread(new Action(DisposeFromFinalizerThread), null, true);
            }

            /// <summary>
            /// Runs on the primary thread. It uses IMessageService3 when available, so the warning
            /// carries the context and the manager as extra objects.
            /// </summary>
            void DisposeFromFinalizerThread()
            {
                Dispose(false);
                string s = string.Format("ITemporaryLoginCredentialsContext of type '{0}' from plugin '{1}' was not properly disposed!", _context.GetType().FullName, _context.GetType().Assembly.FullName);
                if (APEnvironment.Engine.MessageService is IMessageService3)
                {
                    (APEnvironment.Engine.MessageService as IMessageService3).Warning(s, "ITemporaryLoginCredentialsContextNotProperlyDisposed", _context, _onlineManager);
                    return;
                }
                APEnvironment.MessageService.Warning(s, "ITemporaryLoginCredentialsContextNotProperlyDisposed");
            }
        }

        #region Fields

        /// <summary>
        /// Online applications by application object guid; filled by GetApplication and
        /// SetCustomOnlineApplication, emptied on project closing.
        /// </summary>
        readonly LDictionary<Guid,IOnlineApplication> _onlineApps = new LDictionary<Guid,IOnlineApplication>(); 
        /// <summary>
        /// Online devices by device object guid or temporary guid; filled by GetOnlineDevice and
        /// AddTemporaryOnlineDeviceToCache, emptied on project closing.
        /// </summary>
        readonly LDictionary<Guid, IOnlineDevice> _onlineDevices = new LDictionary<Guid, IOnlineDevice>();
        /// <summary>
        /// Null until the Gateways property loads it; SaveGateways takes null to mean never loaded.
        /// </summary>
        GatewayInstanceList _gatewayInstanceList;
        readonly GatewayClientManager _gwClientMgr = new GatewayClientManager();
        readonly Monitoring _monitoring;
        IRuntimeNotificationHandler _runtimeNotificationHandler = new RuntimeNotificationHandler();
        /// <summary>
        /// Single fallback callback for credential requests; see SetProvideCredentialsHandler.
        /// </summary>
        ProvideCredentialsHandler _provideCredentialsCallback;
        /// <summary>
        /// In-memory credentials per device address; never written to options.
        /// </summary>
        readonly Dictionary<IDeviceAddress, Credentials> _volatileCredentials = new Dictionary<IDeviceAddress, Credentials>();
        /// <summary>
        /// Stack of temporary credential contexts with the top at the end; null whenever empty.
        /// </summary>
        List<ITemporaryLoginCredentialsContext> _temporaryLoginCredentialsContexts;
        bool _compoundDeviceConnectActive;

        #endregion // Fields

        #region Events
        /// <summary>
        /// Subscriber storage for the public events; each field is used by one event's accessors
        /// and one forwarder.
        /// </summary>
        WeakMulticastDelegate _ehBeforeDeviceLogin;
        WeakMulticastDelegate _ehDuringDeviceLogin;
        WeakMulticastDelegate _ehAfterDeviceLogin;
        WeakMulticastDelegate _ehBeforeDeviceLogout;
        WeakMulticastDelegate _ehAfterDeviceLogout;
        WeakMulticastDelegate _ehBeforeApplicationLogin;
        WeakMulticastDelegate _ehAfterApplicationLogin;
        WeakMulticastDelegate _ehBeforeApplicationLogout;
        WeakMulticastDelegate _ehAfterApplicationLogout;
        WeakMulticastDelegate _ehApplicationStateChanged;
        WeakMulticastDelegate _ehOperatingStateChanged;
        WeakMulticastDelegate _ehCurrentPositionChanged;
        WeakMulticastDelegate _ehBeforeApplicationDownload;
        WeakMulticastDelegate _ehDuringAppliationDownload;
        WeakMulticastDelegate _ehAfterApplicationDownload;
        WeakMulticastDelegate _ehAfterApplicationDownload2;
        WeakMulticastDelegate _ehOnForcingVariables;
        WeakMulticastDelegate _ehOnWritingVariables;
        WeakMulticastDelegate _ehOnChangingPreparedValues;
        WeakMulticastDelegate _ehAfterApplicationReset;
        WeakMulticastDelegate _ehBeforeOfflineBootApplication;
        WeakMulticastDelegate _ehAfterOfflineBootApplication;
        WeakMulticastDelegate _ehBeforeWriteVariables;
        WeakMulticastDelegate _ehBeforeForceVariables;        
        WeakMulticastDelegate _ehOnlineDeviceCreated;
        WeakMulticastDelegate _ehOnlineDeviceDisposing;        
        #endregion // Events

        #region ICompoundDeviceConnectHandler

        public bool CompoundDeviceConnectActive
        {
            get { return _compoundDeviceConnectActive; }
        }
        #endregion

        #region IOnlineManager8 Members
        public event EventHandler<OnlineEventArgs> FlowControlEnabledChanged;
        #endregion

        #region IOnlineManager14

        /// <summary>
        /// Top of the temporary context stack, meaning the context registered last and not yet
        /// disposed, or null when none is active.
        /// </summary>
        internal ITemporaryLoginCredentialsContext CurrentTemporaryLoginCredentialsContext
        {
            get
            {
                if (_temporaryLoginCredentialsContexts == null || _temporaryLoginCredentialsContexts.Count == 0)
                {
                    return null;
                }
                return _temporaryLoginCredentialsContexts[_temporaryLoginCredentialsContexts.Count - 1];
            }
        }

        #endregion
    }
}
