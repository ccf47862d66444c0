/*
 * Implements a list command whose subcommands pick an optical tracking time, from off up to 60
 * minutes, and apply it to the LES devices in the current selection. The constructor subscribes to
 * project load and close. After a load, every selection change rebuilds the device list and the
 * online flag, and attaches the login and logout handlers. Those handlers flip the online flag for
 * the active application. Enabled needs that flag and a non-empty list. ExecuteBatch turns the
 * chosen subcommand index into seconds and starts or stops tracking on each listed device through
 * a connection it holds only for that call.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;
using Lanrovel.Engineering.Communication.Contracts;
using Lanrovel.PlcDesigner.LESAdapter.Contracts;
using Lanrovel.PlcDesigner.LESAdapter.Plugin.Properties;
using Lanrovel.PlcDesigner.LESAdapter.Plugin.LESAdapter;


namespace Lanrovel.PlcDesigner.LESAdapter.Plugin.Commands {
    /// <summary>
    /// Starts or stops optical tracking on the selected devices.
    /// </summary>
    [TypeGuid("{7B724EC1-1133-4D01-B8F4-66BB4973F58B}")]
    public class CommandOpticalTracking : IListCommand {
        #region Fields

        /// <summary>
        /// Path under which the command is offered for batch use; Category still returns the online
        /// category, not the view one.
        /// </summary>
        private static readonly string[] BATCH_COMMAND = new string[] { "view", "Optical tracking"};
        private static readonly Guid GUID_VIEWCOMMANDCATEGORY = new Guid("{7550CC92-8A35-4635-A6A8-7B1882215928}");
        private static readonly Guid GUID_ONLINECOMMANDCATEGORY = new Guid("{8ddbe3c7-2966-4ba9-a27b-7db46265241d}");

        /// <summary>
        /// True while the login and logout handlers are attached, so each detach in the close and
        /// selection handlers runs once and the next attach does not stack a second handler.
        /// </summary>
        private bool withOnineEventsConnected = false;
        /// <summary>
        /// True while PrimaryProject_SelectionChanged is attached to the primary project; checked
        /// on load and close so the handler is detached before it is attached again.
        /// </summary>
        private bool initEventPrimaryProjectSelectionDone = false;
        /// <summary>
        /// Cleared on every selection change, then set if a listed device's host is connected. It
        /// is also set after a login and cleared before a logout of the active application on that
        /// device.
        /// </summary>
        private bool iAmOnline = false;
        /// <summary>
        /// Null until the first selection change and again after the primary project closes;
        /// otherwise holds the result of GetSelectedLesDeviceWithOpticalTracking.
        /// </summary>
        private List<ILesDevice> lesDevicesWithOpticalTracking = null;

        /// <summary>
        /// Tracking timeouts
        /// </summary>
        enum TrackingTime{
            /// <summary>
            /// Member order matches the Subcommands order, so the subcommand index that
            /// ExecuteBatch parses casts straight to a member; ExecuteBatch maps each member to
            /// seconds.
            /// </summary>
            TrackOff = 0, //off
             Track10s,    // 10s
             Track60s,    // 60s
             Track5min,   //  5min
             Track10min,  // 10min
             Track30min,  // 30min
             Track60min   // 60min
        }

        #endregion Fields

        #region Constructor

        /// <summary>
        /// Hooks the adapter's project-loaded event and the object manager's project-closed event;
        /// the selection handler is attached only once a project has loaded.
        /// </summary>
        public CommandOpticalTracking() {
            LES_Adapter.NewProjectLoaded += LES_Adapter_NewProjectLoaded;
            SystemInstances.ObjectMgr.ProjectClosed += ObjectMgr_ProjectClosed;
        }

        /// <summary>
        /// Ignores closes of any project other than the primary one. Otherwise it detaches all
        /// handlers this command attached and drops the device list, so Enabled turns false.
        /// </summary>
        private void ObjectMgr_ProjectClosed(object sender, ProjectClosedEventArgs e) {
            if (SystemInstances.Engine.Projects.PrimaryProject is null || SystemInstances.Engine.Projects.PrimaryProject.Handle != e.ProjectHandle) {
                return;
                }

            if (initEventPrimaryProjectSelectionDone) {
                SystemInstances.Engine.Projects.PrimaryProject.SelectionChanged -= PrimaryProject_SelectionChanged;
                initEventPrimaryProjectSelectionDone = false;
                }
            if (withOnineEventsConnected) {
                SystemInstances.OnlineMgr.AfterApplicationLogin -= CommandOpticalTracking_AfterApplicationLogin;
                ((IOnlineManager6)SystemInstances.OnlineMgr).BeforeApplicationLogout -= CommandOpticalTracking_BeforeApplicationLogout;
                withOnineEventsConnected = false;
                }
            lesDevicesWithOpticalTracking = null;
            }


        /// <summary>
        /// Detaches before attaching so that a repeated load leaves exactly one selection handler.
        /// It reads PrimaryProject without a null check, so a primary project must exist when the
        /// event fires.
        /// </summary>
        private void LES_Adapter_NewProjectLoaded(object sender, EventArgs e) {
            if (initEventPrimaryProjectSelectionDone) {
                SystemInstances.Engine.Projects.PrimaryProject.SelectionChanged -=  PrimaryProject_SelectionChanged;
            }
            SystemInstances.Engine.Projects.PrimaryProject.SelectionChanged +=  PrimaryProject_SelectionChanged;
            initEventPrimaryProjectSelectionDone = true;
        }

        #endregion Constructor

        #region Properties

        /// <summary>
        /// The index is passed as text and parsed back in ExecuteBatch. For example, the fourth
        /// subcommand (5 min) gives index 3, then "3", then Track5min, then 300 seconds.
        /// </summary>
        public string[] CreateBatchArguments(int nIndex) {
            return new string[] { nIndex.ToString() };
        }

        /// <summary>
        /// The order here must stay in step with TrackingTime, because the position becomes the
        /// enum value.
        /// </summary>
        public string[] Subcommands {
            get {
                return new string[] {
                        Resources.OptTrackingOff,
                        Resources.OptTracking10s,
                        Resources.OptTracking60s,
                        Resources.OptTracking5min,
                        Resources.OptTracking10min,
                        Resources.OptTracking30min,
                        Resources.OptTracking60min,
                        };
            }
        }

        public void AddedToUI() { }
        public string[] BatchCommand {
            get { return BATCH_COMMAND; }
        }

        public Guid Category {
            get { return GUID_ONLINECOMMANDCATEGORY; }
        }

        public string Description {
            get { return Resources.CommandOpticalTracking; }
        }

        /// <summary>
        /// True only while online and with at least one tracked device selected. IsVisible also
        /// uses it to hide the entry in context menus.
        /// </summary>
        public bool Enabled {
            get {
                if (iAmOnline && lesDevicesWithOpticalTracking != null && lesDevicesWithOpticalTracking.Count > 0) { 
                    return true;
                    }
                return false;
            }
        }

        /// <summary>
        /// Handles each device separately: it makes sure a device description is loaded, finds the
        /// device object, opens a connection, sends start or stop, then releases the connection.
        /// </summary>
        public void ExecuteBatch(string[] arguments) {
            try {
                foreach (LesDevice lesDevice in lesDevicesWithOpticalTracking)
                {
                    var addedDevice = lesDevice;
                    
                    // A device without a loaded description is reopened with its modules. If that
                    // still gives no Device, the device is skipped and the loop goes on.
                    if (addedDevice.Device == null)
                        {
                        addedDevice = LES_Adapter.Instance.OpenDeviceWithDeviceModules(addedDevice.DeviceObjectGuid);
                        if (addedDevice.Device == null) {
                            continue; // Could not load device description;
                            }
                        }

                    // Reads the device object from the primary project; a device whose object
                    // cannot be read is skipped.
                    IMetaObject mo = SystemInstances.ObjectMgr.GetObjectToRead(SystemInstances.Engine.Projects.PrimaryProject.Handle, addedDevice.DeviceObjectGuid);
                    if (mo == null) {
                            continue;
                        }
                    IDeviceObject device = mo.Object as IDeviceObject;
                    IConnector connector = APEnvironment.LanrovelLesAdapter.GetConnectorWithLesParameterList(device);
                    // Registers this command as a client of a connection for the device. The
                    // connection is released with RemoveClient after the start or stop call, so it
                    // is held only for one device.
                    Lanrovel.Engineering.Communication.Contracts.Model.IConnection con = LES_Adapter.Instance.AddConnection(this, connector, addedDevice.Device);
                    Lanrovel.Engineering.Device.Contracts.Services.IOpticalTracking o = APEnvironment.EngineeringSystemProvider.OpticalTracking; ;
                   
                    // The switch below overwrites this starting value in every branch.
                    ushort timeout = 10;
                    // A non-numeric argument throws FormatException, which the catch reports. An
                    // index outside the enum falls to default and stops tracking.
                    switch ((TrackingTime)int.Parse(arguments[0])) {
                        case TrackingTime.TrackOff:
                            timeout = 0;
                            break;
                        case TrackingTime.Track10s:
                            timeout = 10;
                            break;
                        case TrackingTime.Track60s:
                            timeout = 60;
                            break;
                        case TrackingTime.Track5min:
                            timeout = 300;
                            break;
                        case TrackingTime.Track10min:
                            timeout = 600;
                            break;
                        case TrackingTime.Track30min:
                            timeout = 1800;
                            break;
                        case TrackingTime.Track60min:
                            timeout = 3600;
                            break;
                        default:
                            timeout = 0;
                            break;
                    }
                    
                    // A timeout of zero means stop; any other value starts tracking for that many
                    // seconds.
                    if (timeout == 0) {
                        o.StopOpticalTracking(addedDevice.Device);
                    }
                    else {
                        o.StartOpticalTracking(addedDevice.Device, timeout);
                    }

                    ((CommunicationAdapter.Connection)con).RemoveClient(this);
                }
            }
            catch (Exception ex) {
                // An exception in any iteration ends the loop, so the remaining devices are not
                // handled, and one error message is shown.
                SystemInstances.Engine.MessageService.Error(string.Format("An error occurs in methode CommandOpticalTracking.ExecuteBatch\n\nError Message:\n{0}", ex.Message));
            }
        }

        /// <summary>
        /// Toolbars and main menus always show the command, while the context menu shows it only
        /// while Enabled is true.
        /// </summary>
        public bool IsVisible(bool bContextMenu) {
            // Inactive command will disappear in menu and tool bar if flag bContextMenu is set
            if (!bContextMenu)
                return true;
            return Enabled; // Disable or enable inside the context menu
        }

        /// <summary>
        /// Both icon sizes use the same 16x16 resource.
        /// </summary>
        public Icon LargeIcon {
            get { return SmallIcon; }
        }

        public string Name {
            get { return Resources.CommandOpticalTracking; }
        }

        public void RemovedFromUI() { }

        public Icon SmallIcon {
            get { return Resources.OpticalTracking16x16; }
        }

        public string ToolTipText {
            get { return Description; }
        }

        #endregion Properties


        #region Methods

        /// <summary>
        /// PrimaryProject_SelectionChanged
        /// </summary>
        /// <param name="project"></param>
        private void PrimaryProject_SelectionChanged(IProject project) {

            // Starts pessimistic; it becomes true again below only if a selected device's host is
            // found connected.
            iAmOnline = false;

            // Detaches the online handlers before the list is rebuilt, so they stay attached only
            // while the new selection holds at least one non-null device.
            if (withOnineEventsConnected) {
                SystemInstances.OnlineMgr.AfterApplicationLogin -= CommandOpticalTracking_AfterApplicationLogin;
                ((IOnlineManager6)SystemInstances.OnlineMgr).BeforeApplicationLogout -= CommandOpticalTracking_BeforeApplicationLogout;
                withOnineEventsConnected = false;
                }

            lesDevicesWithOpticalTracking = GetSelectedLesDeviceWithOpticalTracking();

            // The first non-null device attaches the login and logout handlers. The loop stops at
            // the first device whose host is connected, so later devices are not checked.
            foreach (LesDevice lesDevice in lesDevicesWithOpticalTracking) {
                if (lesDevice == null) {
                    continue;
                }

                if (!withOnineEventsConnected) {
                    SystemInstances.OnlineMgr.AfterApplicationLogin += CommandOpticalTracking_AfterApplicationLogin;
                    ((IOnlineManager6)SystemInstances.OnlineMgr).BeforeApplicationLogout += CommandOpticalTracking_BeforeApplicationLogout;
                    withOnineEventsConnected = true;
                    }

                IOnlineDevice onlineDevice = GetOnlineDevice(lesDevice);
                if (onlineDevice != null && onlineDevice.IsConnected) {
                    iAmOnline = true;
                    break;
                }
            }
        }

        /// <summary>
        /// Returns the first online device found for the LesDevice list
        /// </summary>
        /// <returns></returns>
        private IOnlineDevice GetOnlineDevice() {
            // Returns the first device whose host resolves to an online device, connected or not,
            // in list order; the login and logout handlers use only this one.
            foreach (LesDevice lesDevice in lesDevicesWithOpticalTracking) {
                IOnlineDevice onlineDevice = GetOnlineDevice(lesDevice);
                if (onlineDevice != null) {
                    return onlineDevice;
                    }
                }
            return null;
            }

        /// <summary>
        /// Resolves the device object, then its connector with the LES parameter list, then the
        /// connector's host meta object, then the online device for that host's GUID. It returns
        /// null when any step is missing or the host GUID is empty.
        /// </summary>
        private IOnlineDevice GetOnlineDevice(LesDevice lesDevice) {
            if (lesDevice is null) {
                return null; 
                }

            IMetaObject moHost = SystemInstances.ObjectMgr.GetObjectToRead(SystemInstances.Engine.Projects.PrimaryProject.Handle, lesDevice.DeviceObjectGuid);
           
            if (moHost != null)
                {
                    IDeviceObject doHost = moHost.Object as IDeviceObject;
                    if (doHost != null) {
                        var conn = (IConnector5)APEnvironment.LanrovelLesAdapter.GetConnectorWithLesParameterList(doHost);
                        var mo = conn?.GetHost()?.MetaObject;
                        if (mo != null && mo.ObjectGuid != Guid.Empty) {
                            return APEnvironment.OnlineMgr.GetOnlineDevice(mo.ObjectGuid);
                            }
                    }
                }
            return null;
            }

        /// <summary>
        /// Reacts only to a login of the active application. The flag is set only when the first
        /// tracked device's online device is not a safety device, supports IOnlineDevice13 and
        /// belongs to the same device object as the application.
        /// </summary>
        private void CommandOpticalTracking_AfterApplicationLogin(object sender, OnlineEventArgs e) {
            if (e.GuidObject != SystemInstances.Engine.Projects.PrimaryProject.ActiveApplication) { 
                return;
                }

            IApplicationObject appObj = SystemInstances.ObjectMgr.GetObjectToRead(SystemInstances.Engine.Projects.PrimaryProject.Handle, e.GuidObject).Object as IApplicationObject;

            if (appObj is null) {
                return;
                }

            var myOnlineDevice = GetOnlineDevice();
            if (myOnlineDevice is null) {
                return;
                }

            if (APEnvironment.LanrovelUtilities.Online.IsSafetyOnlineDevice(myOnlineDevice)) {
                return;
                }

            IOnlineDevice13 onlineDevice = myOnlineDevice as IOnlineDevice13;
            if (onlineDevice is null) {
                return;
                }

            if (appObj.DeviceGuid == onlineDevice.DeviceObjectGuid) {
                iAmOnline = true;
            }
        }

        /// <summary>
        /// Mirror of the login handler: it runs the same checks for the active application and
        /// clears the flag when they match.
        /// </summary>
        private void CommandOpticalTracking_BeforeApplicationLogout(object sender, OnlineCancelEventArgs e) {

            if (e.ObjectGuid != SystemInstances.Engine.Projects.PrimaryProject.ActiveApplication) {
                return;
                }

            IApplicationObject appObj = SystemInstances.ObjectMgr.GetObjectToRead(SystemInstances.Engine.Projects.PrimaryProject.Handle, e.ObjectGuid).Object as IApplicationObject;
            if (appObj is null) {
                return;
                }

            var myOnlineDevice = GetOnlineDevice();
            if (myOnlineDevice is null) {
                return;
                }

            if (APEnvironment.LanrovelUtilities.Online.IsSafetyOnlineDevice(myOnlineDevice)) {
                return;
                }

            IOnlineDevice13 onlineDevice = myOnlineDevice as IOnlineDevice13;
            if (onlineDevice is null) {
                return;
                }

            if (appObj.DeviceGuid == onlineDevice.DeviceObjectGuid) {
                iAmOnline = false;
            }
        }

        /// <summary>
        /// Collects selected devices that declare optical tracking, plus i700 devices of the vendor
        /// Lanrovel, matched by name prefix, whose description does not declare it. Returns an
        /// empty list when nothing is selected.
        /// </summary>
        private List<ILesDevice> GetSelectedLesDeviceWithOpticalTracking() {
            // An empty list makes Enabled false and gives ExecuteBatch nothing to do.
            List<ILesDevice> lesDevices = new List<ILesDevice>();

            var selectedNodes = APEnvironment.Engine.Projects.PrimaryProject.SelectedSVNodes;
            if (selectedNodes == null) {
                return lesDevices;
            }

            foreach (var selectedNode in selectedNodes) {
                
                IMetaObject mo = selectedNode.GetObjectToRead();
                // Only nodes that map to an LES device are considered; other selected objects are
                // ignored.
                ILesDevice lesDevice = APEnvironment.LanrovelLesAdapter.GetLesDevice(mo.ObjectGuid);

                if (lesDevice != null) {
                    // A device is taken directly when its description declares optical tracking.
                    if (lesDevice.DevDescCustomItems.HasOpticalTracking)  {
                        lesDevices.Add(lesDevice);
                    }
                    else  {
                        IDeviceObject doHost = mo.Object as IDeviceObject;

                        // Fallback for descriptions without the flag: the device name must start
                        // with "i700" by ordinal comparison, and the vendor must equal the given
                        // string exactly.
                        if (doHost != null && doHost.DeviceInfo.Name.IndexOf("i700", StringComparison.Ordinal) == 0 &&
                            doHost.DeviceInfo.Vendor == "Lanrovel") {
                            lesDevices.Add(lesDevice);
                            continue;
                        }
                    }
                }
            }//foreach
            return lesDevices;
        }



        #endregion Methods
    }
}
