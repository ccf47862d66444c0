/*
 * Drives the toolbar of a PROFINET device scan dialog and runs its commands on the scanned and
 * configured devices. It subscribes to the view model's selection events, derives each toolbar
 * button's enabled state from the current selection and the executingCommand flag, and updates the
 * info text. Commands set IP addresses, nominate devices, copy settings between a configured and a
 * scanned device, reset a device to factory settings, open I&M data dialogs and make a device
 * signal. Most of them either send DCP set commands through one shared ProfinetServices instance
 * or, when the DCP service is not available, hand a nominate item to the dialog service.
 * DialogService and ScanFactory must be assigned before any selection or command code runs,
 * because most of it reads dialogModel and ScanFactory.ScanResult.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceScan;
using PELTELOR.ElreVia.ProfinetIO.Data;
using PELTELOR.ElreVia.ProfinetIO.GsdmlDB;
using PELTELOR.ElreVia.ProfinetIO.Online;
using PELTELOR.ElreVia.ProfinetIO.OnlineServices;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ProfinetIO.RecordDataEditor;
using PELTELOR.ElreVia.ProfinetIO.Util;
using PELTELOR.ElreVia.IMDataDialog;

namespace PELTELOR.ElreVia.ProfinetIO.Scan
{
    /// <summary>
    /// Also acts as the IIMDataDialog callback target passed to both I&amp;M dialog controllers in
    /// the constructor.
    /// </summary>
    internal class MenuController : IMDataDialogController.IIMDataDialog
    {
        /// <summary>
        /// Handle of the project and guid of the root (master) device; every ScanData, dialog
        /// controller and customization query is scoped to this pair.
        /// </summary>
        private readonly int projectHandle;
        private Guid rootGuid;
        /// <summary>
        /// One service object is shared by factory reset and every DCP set command, so only one
        /// online request can use it at a time; each path calls CloseService when it finishes.
        /// </summary>
        private readonly ProfinetServices _service = new ProfinetServices();
        /// <summary>
        /// Cached answer of IsServicesEnabled; it is valid only once _serviceEnabledChecked is
        /// true.
        /// </summary>
        private bool _servicesEnabled;
        private bool _serviceEnabledChecked;
        internal ProfinetServices ProfinetServices
        {
            get { return _service; }
        }

        public bool IsServicesEnabled
        {
            get
            {
                // The runtime-services query runs once per controller, and later reads return the
                // cached value, even if the project changes afterwards.
                if (!_serviceEnabledChecked)
                {
                    _servicesEnabled = ProfinetCustomization.IsRuntimeServicesSupported(projectHandle, rootGuid);
                    _serviceEnabledChecked = true;
                }
                return _servicesEnabled;
            }
        }

        /// <summary>
        /// Selected scanned slaves whose IP configuration does not yet match the project,
        /// recomputed on every selection change and read by IsSetIPEnabled.
        /// </summary>
        List<ScannerDeviceItem> nominateDevices = new List<ScannerDeviceItem>();

        private readonly IMDataDialogController IMDataController;
        private readonly IoLinkIMDataDialogController IoLinkDialogController;

        /// <summary>
        /// The toolbar gets this controller before UpdateButtons runs, so the button state
        /// properties can be read during construction.
        /// </summary>
        internal MenuController(int projectHandle, Guid rootGuid)
        {
            this.projectHandle = projectHandle;
            this.rootGuid = rootGuid;
            this.ScanData = new ScanData(projectHandle, rootGuid);
            IMDataController = new IMDataDialogController(projectHandle, rootGuid, this);
            IoLinkDialogController = new IoLinkIMDataDialogController(projectHandle, rootGuid, this);
            toolBar = new ScanToolBarControl();
            this.toolBar.Controller = this;
            this.toolBar.UpdateButtons();
            // Online services are addressed through the root device's guid.
            _service.MasterGuid = rootGuid;
        }

        /// <summary>
        /// Only stored here; no code in this class reads the flag.
        /// </summary>
        private bool showUnnnamedOnly = false;

        public bool ShowUnnnamedOnly
        {
            get { return showUnnnamedOnly; }
            set { showUnnnamedOnly = value; }
        }

        private readonly ScanToolBarControl toolBar;

        public ScanToolBarControl ToolBar
        {
            get { return toolBar; }
        }

        private ScanData scanData;

        internal ScanData ScanData
        {
            get { return scanData; }
            set { scanData = value; }
        }

        private DevicePNIOScanFactory scanFactory;

        internal DevicePNIOScanFactory ScanFactory
        {
            get { return scanFactory; }
            set { scanFactory = value; }
        }

        private IScanDialogService dialogService;
        private IScanViewModel dialogModel;

        /// <summary>
        /// Setting the service also subscribes to its view model's events; the configured-device
        /// selection event exists only on IScanViewModel2 models.
        /// </summary>
        public IScanDialogService DialogService
        {
            get
            {
                return this.dialogService;
            }
            set
            {
                this.dialogService = value;
                dialogModel = dialogService.ViewModel;
                dialogModel.ScannedDevicesChanged += ScannedDevicesChanged;
                dialogModel.SelectedScannedDevicesChanged += SelectedScannedDevicesChanged;
                if (dialogModel is IScanViewModel2)
                {
                    ((IScanViewModel2)dialogModel).SelectedConfiguredDeviceChanged += SelectedConfiguredDeviceChanged;
                }

            }
        }


        /// <summary>
        /// A new scan result discards any running signal. It only clears local state and the
        /// toolbar indicator; it does not tell the legacy dialog service to stop identifying.
        /// </summary>
        private void ScannedDevicesChanged(Object sender, EventArgs e)
        {
            signalSlave = null;
            isDCPSignalRunning = false;
            ToolBar.StopSignal();
            ToolBar.UpdateButtons();
        }


        /// <summary>
        /// Exceptions from recomputing the nominate list, the info text or the signal reset are
        /// swallowed, so the button update below runs for every selection change.
        /// </summary>
        private void SelectedScannedDevicesChanged(Object sender, EventArgs e)
        {
            try
            {
                nominateDevices = GetDevicesForNominate();
                UpdateInfoText();
                ResetSignal();
            }
            catch (Exception)
            {
            }
            ToolBar.UpdateButtons();
        }

        /// <summary>
        /// Builds the toolbar info text for the first selected scanned slave or controller and sets
        /// it empty when there is none. Example: product 26 from vendor 42 gives
        /// "Product:\t&lt;type&gt;   ( 0x001A )" and "Vendor:\t&lt;name&gt;   ( 0x002A )".
        /// </summary>
        private void UpdateInfoText()
        {
            PNScanInfo scanInfo = GetFirstSelectedScannedSlave();
            string info = string.Empty;
            if (scanInfo != null)
            {
                string name = string.Empty;
                try
                {
                    // A failure while looking up the manufacturer leaves the vendor name empty,
                    // and the info text is still built.
                    name = GetCompanyName(scanInfo);
                }
                catch (Exception)
                {
                }
                bool isController = ((scanInfo.deviceRole & 2) == 2);	// IODeviceProperties_BITMASK_CONTROLLER
                bool isDevice = ((scanInfo.deviceRole & 1) == 1);	// IODeviceProperties_BITMASK_DEVICE
                // A role of 0 is treated as a device, so such an entry follows the device branch
                // below.
                if (scanInfo.deviceRole == 0)	// unknown
                {
                    isDevice = true;
                }

                info = string.Format("Product:\t{0}   ( 0x{1:X4} )", scanInfo.StationType, scanInfo.iProductID);
                info += string.Format("\nVendor:\t{0}   ( 0x{1:X4} )", name, scanInfo.iVendorId);
                // A device without a device description gets a hint instead of a role line: an
                // invalid IP, a failed read of the ident number, or a known ident number with no
                // description installed. In the first two cases the hint is added only when no
                // ident number was read.
                if (isDevice && scanInfo.Devdesc == null)
                {
                    if (!scanInfo.hasIdentNr)
                    {
                        if (!PELTELOR.ElreVia.ProfinetIO.Config.IPTool.CheckValid(scanInfo.IPAddress))
                        {
                            info = info + "\n" + ProfinetIO.Strings.ScanIdentNrValidIP;
                        }
                        else if (scanInfo.identDataError > 0)
                        {
                            info = info + "\n" + ProfinetIO.Strings.ScanReadIdentNrFailed;
                        }
                    }
                    else
                    {
                        info = info + "\n" + ProfinetIO.Strings.ScanNoDevdescInstalled;
                    }
                }
                else
                {
                    // Role 3 sets both bits and prints "PNIO Controller | PNIO Device"; role 2
                    // prints only "PNIO Controller".
                    string roletxt = string.Empty;
                    if (isController)
                        roletxt += "PNIO Controller";
                    if (isDevice)
                    {
                        if (isController)
                            roletxt += " | ";
                        roletxt += "PNIO Device";
                    }

                    info += string.Format("\nRole:\t{0}   ", roletxt);
                }
            }
            ToolBar.SetInfoText(info);
        }

        /// <summary>
        /// Looks up the vendor ID in the manufacturer ID table and returns the first text of the
        /// first name entry. It returns an empty string when the table or the manufacturer entry is
        /// missing.
        /// </summary>
        private string GetCompanyName(PNScanInfo scanInfo)
        {
            PELTELOR.ElreVia.ProfinetIO.IM.Man_ID_Table tbl = APEnvironment.ConfigController.ManufacturerID.GetManIDTable();
            if (tbl != null)
            {
                PELTELOR.ElreVia.ProfinetIO.IM.ManufacturerID man_ID = new PELTELOR.ElreVia.ProfinetIO.IM.ManufacturerID(tbl);
                PELTELOR.ElreVia.ProfinetIO.IM.ManufacturerT man = man_ID.FindManufacturer(scanInfo.iVendorId);
                if ((man != null) && (man.ManufacturerInfo != null) && (man.ManufacturerInfo.ManufacturerName != null))
                    return man.ManufacturerInfo.ManufacturerName[0].Text[0];
            }
            return string.Empty;
        }


        private void SelectedConfiguredDeviceChanged(Object sender, EventArgs e)
        {
            ToolBar.UpdateButtons();
        }

        /// <summary>
        /// Returns the UUID instance of the first child connector of the ident-multiple module
        /// type, or 0 when the description has no such connector.
        /// </summary>
        internal static ushort GetUUIDInstance(IDeviceDescription dev)
        {
            foreach (IConnector c in dev.Connectors)
            {
                if (c.ModuleType == (uint)ModuleTypes.ModuleType_IdentMultiple && c.ConnectorRole == ConnectorRole.Child)
                {
                    return SlaveData.GetUUIDInstance(c);
                }
            }
            return 0;
        }

        /// <summary>
        /// Collects the selected scanned slaves whose scanned IP configuration fails
        /// CheckMatchIPConfig, that is, devices that still need addresses. The result is empty when
        /// no view model or selection exists.
        /// </summary>
        private List<ScannerDeviceItem> GetDevicesForNominate()
        {
            List<ScannerDeviceItem> nominateDevices = new List<ScannerDeviceItem>();
            if ((dialogModel != null) && (dialogModel.SelectedScannedDevices != null))
            {
                foreach (ScannerDeviceItem selectedDevice in dialogModel.SelectedScannedDevices)
                {
                    if (CheckIsSlave(selectedDevice))
                    {
                        SlaveIdentification ipConfig = new SlaveIdentification();
                        ScanData.InitSlaveData(ipConfig, selectedDevice.AdditionalParams);
                        if (!ScanFactory.ScanData.CheckMatchIPConfig(ipConfig))
                            nominateDevices.Add(selectedDevice);
                    }
                }
            }
            return nominateDevices;
        }

        /// <summary>
        /// Delegates to the scan factory's static check, so the result does not depend on this
        /// controller's state.
        /// </summary>
        internal static bool CheckIsSlave(ScannerDeviceItem item)
        {
            return DevicePNIOScanFactory.CheckIsSlave(item);
        }

        /// <summary>
        /// True only when the guid belongs to one of the configured slave devices in the loaded PN
        /// configuration.
        /// </summary>
        internal bool CheckIsSlave(Guid configGuid)
        {
            foreach (SlaveConfig slaveConfig in ScanData.PNConfig.slaveDevices)
                if (slaveConfig.guid == configGuid)
                    return true;
            return false;
        }

        private bool executingCommand = false;

        public bool IsExecutingCommand
        {
            get
            {
                return executingCommand;
            }
        }

        /// <summary>
        /// Enabled when online services are supported, no command is running, and at least one
        /// selected device has record data or is an IO-Link device.
        /// </summary>
        internal bool IsGetIMButtonEnabled
        {
            get
            {
                if (IsServicesEnabled
                    && !executingCommand
                    && GetSelectedScannedDevices().Find(delegate (IPNScanDevice d)
                    {
                        return (CheckHasRecordData(d) || (d.Type == ScanDeviceType.IOLink));
                    }
                    ) != null)
                    return true;
                else
                    return false;
            }
        }

        /// <summary>
        /// Controllers, devices, host controllers and submodules count as having record data;
        /// slaves and IO-Link entries do not.
        /// </summary>
        private bool CheckHasRecordData(IPNScanDevice d)
        {
            ScanDeviceType scanDeviceType = d.Type;
            if (scanDeviceType == ScanDeviceType.Controller
                   || scanDeviceType == ScanDeviceType.Device
                   || scanDeviceType == ScanDeviceType.HostController
                   || scanDeviceType == ScanDeviceType.Submodule)
                return true;
            return false;
        }

        /// <summary>
        /// Depends on the nominateDevices cache, so it changes only after a selection-change event
        /// refreshes that list.
        /// </summary>
        internal bool IsSetIPEnabled
        {
            get
            {
                if (!executingCommand && nominateDevices.Count > 0)
                    return true;
                else
                    return false;
            }
        }

        /// <summary>
        /// Needs an IScanViewModel2 model, exactly one selected scanned slave, and a selected
        /// configured device that is a configured slave. With any other model the button stays
        /// disabled.
        /// </summary>
        internal bool IsAssignOnlineEnabled
        {
            get
            {
                bool hasValidSelection = false;
                IScanViewModel2 devModel = dialogModel as IScanViewModel2;
                if (devModel != null)
                {
                    hasValidSelection = (devModel.SelectedConfiguredDevice != Guid.Empty)
                        && (devModel.SelectedScannedDevices.Count == 1)
                        && CheckIsSlave(devModel.SelectedScannedDevices[0])
                        && CheckIsSlave(devModel.SelectedConfiguredDevice);
                }
                return !executingCommand & hasValidSelection;
            }
        }

        /// <summary>
        /// Gives the same result as IsAssignOnlineEnabled, because that property already checks
        /// executingCommand.
        /// </summary>
        internal bool IsAssignConfiguredEnabled
        {
            get
            {
                return !executingCommand && IsAssignOnlineEnabled;
            }
        }

        /// <summary>
        /// Only the first selected scanned item is checked; any further selected items do not
        /// affect the result.
        /// </summary>
        internal bool IsResetEnabled
        {
            get
            {
                if ((dialogModel != null)
                    && (dialogModel.SelectedScannedDevices != null)
                    && (dialogModel.SelectedScannedDevices.Count > 0))
                {
                    ScannerDeviceItem selectedItem = dialogModel.SelectedScannedDevices[0];
                    return IsServicesEnabled
                        && !executingCommand
                        && CheckIsSlave(selectedItem);
                }
                return false;
            }
        }

        /// <summary>
        /// Enabled when at least one selected entry resolves to scan info of a slave or controller.
        /// </summary>
        internal bool IsNominateEnabled
        {
            get
            {
                if (!executingCommand)
                {
                    List<PNScanInfo> slaves = GetSelectedScannedSlaves();
                    if (slaves.Count > 0)
                        return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Uses the same filter as IsGetIMButtonEnabled, so the first matching device decides:
        /// record-data types open the I&amp;M data dialog and IO-Link devices open the IO-Link
        /// dialog. Controls are locked here and are not unlocked in this method.
        /// </summary>
        internal void GetIMData()
        {
            LockControls();
            IPNScanDevice dev = GetSelectedScannedDevices().Find(delegate (IPNScanDevice d)
            {
                return (CheckHasRecordData(d) || (d.Type == ScanDeviceType.IOLink));
            }
            );
            if (dev != null && CheckHasRecordData(dev))
                IMDataController.GetIMData(dev);
            else if (dev != null && dev.Type == ScanDeviceType.IOLink)
                IoLinkDialogController.OpenDialog(dev);
            return;
        }

        /// <summary>
        /// The error code is not used; every protocol error shows the same unknown-service message.
        /// </summary>
        private static void ShowServiceError(ushort error)
        {
            APEnvironment.MessageService.Error(Strings.ErrorServiceUnknown, "ErrorServiceUnknown");
        }

        /// <summary>
        /// Sets the busy flag that every Is...Enabled property checks, then lets the toolbar
        /// re-read those properties.
        /// </summary>
        public void LockControls()
        {
            executingCommand = true;
            ToolBar.UpdateButtons();
        }

        public void UnlockControls()
        {
            executingCommand = false;
            ToolBar.UpdateButtons();
        }

        /// <summary>
        /// Gives each selected device that still needs an address a station name check and then an
        /// IP address, preferring the address already configured for it. The station names of all
        /// devices are checked before any device is changed, so one invalid name stops the whole
        /// command.
        /// </summary>
        internal void SetIP()
        {
            LockControls();
            ResetSignal();
            try
            {
                // reserve enable preset ip for devices
                List<byte[]> inUseAdresses = new List<byte[]>();
                // Scanned slaves whose current settings already match the project keep their
                // addresses, so those addresses must not be handed to another device.
                foreach (ScannerDeviceItem item in dialogModel.ScannedDevices)
                    if (CheckIsSlave(item))
                    {
                        var ipConfig = new SlaveIdentification();
                        ScanData.InitSlaveData(ipConfig, item.AdditionalParams);
                        if (ScanData.CheckMatchIPConfig(ipConfig))
                            inUseAdresses.Add(ipConfig.IPAddress);
                    }

                // reserve configured ip address
                List<byte[]> occupied = new List<byte[]>();
                occupied.Add(ScanData.MasterConfig.IPAddress);
                occupied.AddRange(inUseAdresses);
                foreach (SlaveConfig item in ScanData.PNConfig.slaveDevices)
                    occupied.Add(item.slaveCom.IPAddress);

                var devices = GetDevicesForNominate();

                // check station name
                foreach (ScannerDeviceItem selectedDevice in devices)
                {
                    DeviceScanAdditionalParameters stationNameValue = FindAdditionalParam(selectedDevice.AdditionalParams, 10); //PN_ADD_STATION_NAME
                    if ((stationNameValue == null)
                        || (string.IsNullOrEmpty(stationNameValue.stValue))
                        || !StationNameValidator.CheckVisibleStationName(stationNameValue.stValue))
                    {
                        APEnvironment.MessageService.Error(Strings.ScanValidStationnameRequired, "ScanDialog.ErrorValidStationnameRequired");
                        UnlockControls();
                        return;
                    }
                }

                // set ip addresses
                foreach (ScannerDeviceItem selectedDevice in devices)
                {
                    var ipConfig = new SlaveIdentification();
                    ScanData.InitSlaveData(ipConfig, selectedDevice.AdditionalParams);
                    int deviceID = selectedDevice.iProductID;
                    int vendorID = selectedDevice.iVendorId;

                    byte[] freeAddress = null;

                    // A configured slave is reused when the station name matches, ignoring case,
                    // and the device and vendor IDs are equal.
                    SlaveConfig slaveConfig = ScanData.PNConfig.slaveDevices.Find(delegate (SlaveConfig match)
                    {
                        return string.Equals(match.slaveCom.StationName, ipConfig.StationName,
                             StringComparison.InvariantCultureIgnoreCase)
                           && (match.slaveParams.deviceID == deviceID)
                           && (match.slaveParams.vendorID == vendorID);
                    });
                    // The configured address is used only if CheckMatchIPConfig accepts the
                    // configured settings and no correctly set scanned device already holds that
                    // address.
                    if ((slaveConfig != null) && ScanData.CheckMatchIPConfig(slaveConfig.slaveCom))
                    {
                        byte[] conflict = inUseAdresses.Find(delegate (byte[] match) { return ScanData.IsEqual(match, slaveConfig.slaveCom.IPAddress); });
                        if (conflict == null)
                            freeAddress = slaveConfig.slaveCom.IPAddress;
                    }

                    // Otherwise a free address is searched between the master's first and last IP
                    // addresses, skipping everything in the occupied list. When none is left, the
                    // loop stops, and devices already handled keep their new settings.
                    if ((freeAddress == null) && !Config.IPTool.TryGetUnusedIP(ScanData.MasterConfig.FirstIPAddress
                        , ScanData.MasterConfig.LastIPAddress, occupied, out freeAddress))
                    {
                        freeAddress = null;

                        APEnvironment.MessageService.Error(string.Format(Strings.ScanNoFreeIPAddresse, ipConfig.StationName), "ScanDialog.ErrorNoFreeIPAddresse");
                        break;
                    }

                    if (freeAddress != null)
                    {
                        // set data
                        if (IsDPCServiceEnabled)
                        {
                            // DCP path: the station name is written permanently only when it
                            // differs from the scanned one, while the IP settings are always sent,
                            // but not saved permanently, with the master's default slave mask and
                            // gateway.
                            PNScanInfo scanSlave = GetScannedSlave(selectedDevice);
                            DCPSetCommand dcpCmd = new DCPSetCommand();
                            dcpCmd.MAC = ipConfig.Mac;
                            if (ipConfig.StationName != scanSlave.StationName)
                            {
                                dcpCmd.SetStationName = true;
                                dcpCmd.StationName_SavePermanent = true;
                                dcpCmd.StationName = ipConfig.StationName;
                            }
                            dcpCmd.SetIPSettings = true;
                            dcpCmd.IPSettings_SavePermanent = false;
                            dcpCmd.IPAddress = freeAddress;
                            dcpCmd.SubnetMask = ScanData.MasterConfig.DefaultSlaveSubnetMask;
                            dcpCmd.DefaultGateway = ScanData.MasterConfig.DefaultSlaveGateway;

                            // SendDCPSetCommand waits for the reply and then unlocks the controls
                            // itself.
                            SendDCPSetCommand(dcpCmd);
                        }
                        else
                        {
                            // Legacy path: the new address, mask and gateway are written as text
                            // into the scanned item's own parameters, and the item is passed to
                            // the dialog service. This assumes the item carries all three
                            // parameters.
                            DeviceScanAdditionalParameters ipValue = FindAdditionalParam(selectedDevice.AdditionalParams, 12); //PN_ADD_IP
                            DeviceScanAdditionalParameters maskValue = FindAdditionalParam(selectedDevice.AdditionalParams, 13); //PN_ADD_SUBNET_MASK
                            DeviceScanAdditionalParameters gatewayValue = FindAdditionalParam(selectedDevice.AdditionalParams, 20); //PN_ADD_STANDARD_GATEWAY
                            ipValue.stValue = FormatUtil.CreateIP(freeAddress);
                            maskValue.stValue = FormatUtil.CreateIP(ScanData.MasterConfig.DefaultSlaveSubnetMask);
                            gatewayValue.stValue = FormatUtil.CreateIP(ScanData.MasterConfig.DefaultSlaveGateway);

                            ScannerDeviceItem nominate = CreateNominateData(selectedDevice);
                            DialogService.NominateDevice(selectedDevice);
                        }
                        // Recording the address in both lists keeps the next device in the loop
                        // from receiving the same one.
                        inUseAdresses.Add(freeAddress);
                        occupied.Add(freeAddress);
                    }
                }

                // After a short pause that keeps the UI responsive, a new scan picks up the
                // changed device settings.
                if (devices.Count > 0)
                {
                    Sleep(100);
                    DialogService.Scan();
                }
            }
            finally
            {
                UnlockControls();
            }
        }


        /// <summary>
        /// Pumps Windows Forms messages while it waits, so the UI keeps repainting. Example: 100 ms
        /// is 100 × 10,000 = 1,000,000 ticks, and the loop ends once DateTime.Now has advanced that
        /// far.
        /// </summary>
        private void Sleep(int millisec)
        {
            long counts = millisec * TimeSpan.TicksPerMillisecond;
            long startTick = DateTime.Now.Ticks;
            long actTick = startTick;
            while (actTick < startTick + counts)
            {
                System.Windows.Forms.Application.DoEvents();
                System.Threading.Thread.Sleep(1);
                actTick = DateTime.Now.Ticks;
            }
        }

        /// <summary>
        /// Linear search by parameter ID; the first match wins, and null is returned when the ID is
        /// absent.
        /// </summary>
        internal DeviceScanAdditionalParameters FindAdditionalParam(List<DeviceScanAdditionalParameters> paramlist, long paramID)
        {
            foreach (DeviceScanAdditionalParameters param in paramlist)
            {
                if (param.lParameterID == paramID)
                    return param;
            }
            return null;
        }

        /// <summary>
        /// Writes the selected configured slave's station name and IP settings to the first
        /// selected scanned slave. The vendor and device IDs of both must match.
        /// </summary>
        internal void AssignOnline()
        {
            LockControls();
            ResetSignal();
            try
            {
                PNScanInfo scanSlave = GetFirstSelectedScannedSlave();
                if (scanSlave != null)
                {
                    SlaveConfig cfg = GetSelectedConfiguredSlave();
                    if ((cfg.slaveParams.deviceID == scanSlave.iProductID)
                        && (cfg.slaveParams.vendorID == scanSlave.iVendorId))
                    {
                        var ipConfig = cfg.slaveCom;
                        // When name, IP and mask already agree, the command stops with a message
                        // and the finally block unlocks the controls.
                        if (string.Equals(ipConfig.StationName, scanSlave.StationName,
                            StringComparison.InvariantCultureIgnoreCase)
                            && ScanData.IsEqual(ipConfig.IPAddress, scanSlave.IPAddress)
                            && ScanData.IsEqual(ipConfig.SubnetMask, scanSlave.SubnetMask))
                        {
                            APEnvironment.MessageService.Error(Strings.IPSettingAreEqual, "ScanDialog.ErrorIPSettingAreEqual");
                            return;
                        }

                        // The configured IP must not be in use by any other scanned slave; the
                        // comparison is by reference, so the target device itself is skipped.
                        foreach (PNScanInfo item in ScanFactory.ScanResult.ScannedSlaves)
                        {
                            if (item != scanSlave && ScanData.IsEqual(item.IPAddress, ipConfig.IPAddress))
                            {
                                APEnvironment.MessageService.Error(Strings.IPAddressInUse, "ScanDialog.ErrorIPAddressInUse");
                                UnlockControls();
                                return;
                            }
                        }

                        // Only the parts that differ are sent: the IP settings when address, mask
                        // or gateway differ, and the name when it differs with exact,
                        // case-sensitive comparison. No command is sent when neither differs.
                        if (IsDPCServiceEnabled)
                        {
                            DCPSetCommand dcpCmd = new DCPSetCommand();
                            dcpCmd.MAC = scanSlave.Mac;
                            if (!ScanData.IsEqual(ipConfig.IPAddress, scanSlave.IPAddress)
                                || !ScanData.IsEqual(ipConfig.SubnetMask, scanSlave.SubnetMask)
                                || !ScanData.IsEqual(ipConfig.DefaultGateway, scanSlave.DefaultGateway))
                            {
                                dcpCmd.SetIPSettings = true;
                                dcpCmd.IPSettings_SavePermanent = false;
                                dcpCmd.IPAddress = ipConfig.IPAddress;
                                dcpCmd.SubnetMask = ipConfig.SubnetMask;
                                dcpCmd.DefaultGateway = ipConfig.DefaultGateway;
                            }
                            if (ipConfig.StationName != scanSlave.StationName)
                            {
                                dcpCmd.SetStationName = true;
                                dcpCmd.StationName_SavePermanent = true;
                                dcpCmd.StationName = ipConfig.StationName;
                            }
                            if (dcpCmd.SetIPSettings || dcpCmd.SetStationName)
                            {
                                SendDCPSetCommand(dcpCmd);
                            }
                        }
                        else
                        {
                            // Legacy path: identity fields come from the scan, and the addressing
                            // fields and MAC come from the configuration. The result is turned
                            // into a scanner item and then into a nominate item.
                            PNScanInfo nominateSlave = new PNScanInfo();
                            nominateSlave.deviceType = scanSlave.deviceType;
                            nominateSlave.hasIdentNr = scanSlave.hasIdentNr;
                            nominateSlave.identDataBytes = scanSlave.identDataBytes;
                            nominateSlave.IdentData = scanSlave.IdentData;
                            nominateSlave.IdentNr = scanSlave.IdentNr;
                            nominateSlave.Devdesc = scanSlave.Devdesc;
                            nominateSlave.iProductID = scanSlave.iProductID;
                            nominateSlave.iRevision = scanSlave.iRevision;
                            nominateSlave.iSlotnumber = scanSlave.iSlotnumber;
                            nominateSlave.iVendorId = scanSlave.iVendorId;
                            nominateSlave.DefaultGateway = ipConfig.DefaultGateway;
                            nominateSlave.IPAddress = ipConfig.IPAddress;
                            nominateSlave.Mac = ipConfig.Mac;
                            nominateSlave.StationName = ipConfig.StationName;
                            nominateSlave.SubnetMask = ipConfig.SubnetMask;
                            ScannerDeviceItem nominateItem = ScanFactory.ScanResult.CreateSlaveScannerItem(nominateSlave, 0);
                            ScannerDeviceItem nominate = CreateNominateData(nominateItem);
                            DialogService.NominateDevice(nominate);
                        }
                        Sleep(100);
                        DialogService.Scan();
                        RefreshScanDialog();
                        return;
                    }
                    else
                        APEnvironment.MessageService.Error(Strings.ScanVendorAndDeviceIDMismatch, "ScanDialog.ErrorVendorAndDeviceIDMismatch");
                }
            }
            finally
            {
                UnlockControls();
            }
        }

        /// <summary>
        /// Opposite direction to AssignOnline: copies the scanned slave's IP, mask, station name
        /// and MAC into the selected configured slave and saves them to the project.
        /// </summary>
        internal void AssignConfigured()
        {
            LockControls();
            try
            {
                PNScanInfo scanSlave = GetFirstSelectedScannedSlave();
                if (scanSlave != null)
                {
                    SlaveConfig cfg = GetSelectedConfiguredSlave();
                    if ((cfg.slaveParams.deviceID == scanSlave.iProductID)
                        && (cfg.slaveParams.vendorID == scanSlave.iVendorId))
                    {
                        UInt32 ip = PELTELOR.ElreVia.ProfinetIO.Config.IPTool.ConvertIPBytes(scanSlave.IPAddress);
                        UInt32 mask = PELTELOR.ElreVia.ProfinetIO.Config.IPTool.ConvertIPBytes(scanSlave.SubnetMask);

                        SlaveConfig slaveCfg = GetSelectedConfiguredSlave();
                        SlaveIdentification saveValue = slaveCfg.slaveCom.Copy();

                        string errors = string.Empty;
                        if (ip == 0)
                            errors += String.Format(Strings.ScanInvalidIP, FormatUtil.CreateIP(scanSlave.IPAddress));
                        else
                            saveValue.IPAddress = scanSlave.IPAddress;

                        if (mask == 0)
                        {
                            if (!string.IsNullOrEmpty(errors))
                                errors += "\n";
                            errors += String.Format(Strings.ScanInvalidSubnetMask, FormatUtil.CreateIP(scanSlave.SubnetMask));
                        }
                        else
                            saveValue.SubnetMask = scanSlave.SubnetMask;

                        if (string.IsNullOrEmpty(scanSlave.StationName))
                        {
                            if (!string.IsNullOrEmpty(errors))
                                errors += "\n";
                            errors += String.Format(Strings.ScanInvalidStationname, scanSlave.StationName);
                        }
                        else
                            saveValue.StationName = scanSlave.StationName;

                        // The MAC is always taken from the scan; invalid fields are skipped, but
                        // the valid ones are still saved.
                        saveValue.Mac = scanSlave.Mac;

                        APEnvironment.ConfigController.ConfigManager.UpdateSlaveIdentification(projectHandle, slaveCfg.Guid, saveValue);
                        // The reload makes ScanData.PNConfig reflect the saved identification
                        // before the dialog refreshes.
                        ScanData.ReloadPNConfig();
                        if (!string.IsNullOrEmpty(errors))
                            APEnvironment.MessageService.Error(String.Format("Skipped invalid data:\n{0}", errors), "ScanDialog.ErrorInvalidData");

                        RefreshScanDialog();
                        return;
                    }
                    else
                        APEnvironment.MessageService.Error(Strings.ScanVendorAndDeviceIDMismatch, "ScanDialog.ErrorVendorAndDeviceIDMismatch");
                }
            }
            finally
            {
                UnlockControls();
            }

        }

        private void RefreshScanDialog()
        {
            ToolBar.RefreshDisplayedData();
        }

        /// <summary>
        /// Returns null when the model is not an IScanViewModel2, nothing is selected, or the guid
        /// is not a configured slave.
        /// </summary>
        private SlaveConfig GetSelectedConfiguredSlave()
        {
            IScanViewModel2 devModel = dialogModel as IScanViewModel2;
            if ((devModel != null) && (devModel.SelectedConfiguredDevice != Guid.Empty))
            {
                foreach (SlaveConfig item in ScanData.PNConfig.slaveDevices)
                    if (item.guid == devModel.SelectedConfiguredDevice)
                        return item;
            }
            return null;
        }

        /// <summary>
        /// Looks only at the first selected item; if that item is not a slave or controller, the
        /// result is null even when later items are.
        /// </summary>
        private PNScanInfo GetFirstSelectedScannedSlave()
        {
            if ((dialogModel != null) && (dialogModel.SelectedScannedDevices != null))
            {
                foreach (ScannerDeviceItem selectedItem in dialogModel.SelectedScannedDevices)
                {
                    return GetScannedSlave(selectedItem);
                }
            }
            return null;
        }

        private List<PNScanInfo> GetSelectedScannedSlaves()
        {
            List<PNScanInfo> scanSlaves = new List<PNScanInfo>();
            if ((dialogModel != null) && (dialogModel.SelectedScannedDevices != null))
            {
                foreach (ScannerDeviceItem selectedItem in dialogModel.SelectedScannedDevices)
                {
                    PNScanInfo slave = GetScannedSlave(selectedItem);
                    if (slave != null)
                        scanSlaves.Add(slave);
                }
            }
            return scanSlaves;
        }

        private List<IPNScanDevice> GetSelectedScannedDevices()
        {
            List<IPNScanDevice> scanSlaves = new List<IPNScanDevice>();
            if (dialogModel != null && dialogModel.SelectedScannedDevices != null)
            {
                foreach (ScannerDeviceItem selectedItem in dialogModel.SelectedScannedDevices)
                {
                    IPNScanDevice slave = ScanFactory.ScanResult.FindDevice(selectedItem);
                    if (slave != null)
                        scanSlaves.Add(slave);
                }
            }
            return scanSlaves;
        }

        /// <summary>
        /// Only slave and controller entries produce scan info; other device types return null.
        /// </summary>
        private PNScanInfo GetScannedSlave(ScannerDeviceItem item)
        {
            IPNScanDevice dev = ScanFactory.ScanResult.FindDevice(item);
            if (((dev != null) && (dev.Type == ScanDeviceType.Slave))
                || ((dev != null) && (dev.Type == ScanDeviceType.Controller)))
            {
                PNScanSlave slave = dev.GetSlave();
                if (slave != null)
                    return slave.scanInfo;
            }
            return null;
        }

        /// <summary>
        /// Returns the scanner items themselves, instead of their scan info, for every selected
        /// entry that resolves to a slave or controller.
        /// </summary>
        private List<ScannerDeviceItem> GetSelectedSlaveItems()
        {
            List<ScannerDeviceItem> scanSlaves = new List<ScannerDeviceItem>();
            if ((dialogModel != null) && (dialogModel.SelectedScannedDevices != null))
            {
                foreach (ScannerDeviceItem selectedItem in dialogModel.SelectedScannedDevices)
                {
                    PNScanInfo slave = GetScannedSlave(selectedItem);
                    if (slave != null)
                        scanSlaves.Add(selectedItem);
                }
            }
            return scanSlaves;
        }

        /// <summary>
        /// Starts an asynchronous factory reset of the first selected scanned slave, addressed by
        /// its IP and MAC. ResetFactorySettingsServiceFinished unlocks the controls when the
        /// request was sent; a failed send or an exception unlocks them here.
        /// </summary>
        internal void ResetToFactoryDefaults()
        {
            LockControls();
            ResetSignal();
            PNScanInfo slave = GetFirstSelectedScannedSlave();
            if (slave != null)
            {
                UInt32 address = PELTELOR.ElreVia.ProfinetIO.Config.IPTool.ConvertIPBytes(slave.IPAddress);
                _service.SlaveAddress = address;
                try
                {
                    PELTELOR.ElreVia.Core.IProject project = APEnvironment.Engine.Projects.PrimaryProject;
                    // Without a primary project nothing is sent and the controls are unlocked.
                    // Without a selected slave the controls stay locked.
                    if (project != null)
                    {
                        _service.SlaveAddress = address;
                        ResetFactorySettingsCommand cmd = new ResetFactorySettingsCommand();
                        cmd.Mac = slave.Mac;
                        if (!_service.SendResetFactorySettingsService(cmd, new AsyncCallback(ResetFactorySettingsServiceFinished)))
                        {
                            _service.CloseService();
                            UnlockControls();
                        }
                    }
                    else
                        UnlockControls();
                }
                catch
                {
                    _service.CloseService();
                    UnlockControls();
                }
            }
        }

        /// <summary>
        /// Result of a service that was started using BeginResetFactorySetting
        /// </summary>
        /// <param name="result">IAsyncResult containing an object of the type ProfinetOnlineService</param>
        public void ResetFactorySettingsServiceFinished(IAsyncResult result)
        {
            ResetFactorySettingsCommand cmd = null;
            UInt16 error = 0;
            if (result != null)
            {
                ProfinetOnlineService onlineService = result.AsyncState as ProfinetOnlineService;
                if (onlineService != null)
                {
                    error = onlineService.Error;
                    cmd = onlineService.service as ResetFactorySettingsCommand;
                }
            }
            // The service is closed before any message is shown, so it is released even while a
            // message box is open.
            if (_service != null)
                _service.CloseService();
            if (error != 0)
                ShowServiceError(error);
            else if (cmd != null)
            {
                if ((cmd.errorCode != 0) && (cmd.pnioStatus == 0))
                    UserParameterController.DisplayCifxError(cmd.errorCode);
                else
                    if (cmd.pnioStatus != 0)
                {
                    string txt = string.Empty;
                    string pnio = ProfinetIO.PNStructures.PNIOStatusDecoder.Decode(cmd.pnioStatus);

                    txt = ProfinetIO.Strings.ErrorExecResetFactory + " \n" + string.Format("0x{0:X8}: ", cmd.pnioStatus) + pnio;
                    APEnvironment.MessageService.Error(txt, "ScanDialog.ErrorResetFactory");
                }
                else
                    DialogService.Scan();
            }
            else
                APEnvironment.MessageService.Error(Strings.ScanGetIMData_InvalidDataError, "ScanDialog.ErrorResetFactoryUnknown");

            UnlockControls();
        }

        private bool isDCPSignalRunning;
        private PNScanInfo signalSlave;
        private System.Windows.Forms.Timer signalTimer;

        /// <summary>
        /// Stays enabled while a signal runs, so it can be stopped, and otherwise only when exactly
        /// one selected entry is a slave or controller.
        /// </summary>
        internal bool IsSignalEnabled
        {
            get
            {
                if (!executingCommand)
                {
                    if (isDCPSignalRunning)
                        return true;
                    List<PNScanInfo> slaves = GetSelectedScannedSlaves();
                    if (slaves.Count == 1)
                        return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Starts or Ends the Devicesignal
        /// </summary>
        /// <param name="startSignal">false = End | true = Start</param>
        internal void Signal(bool startSignal)
        {
            // With DCP, one signal command is sent now, and a 5000 ms timer repeats it while
            // isDCPSignalRunning stays true. Without DCP, the legacy identify call of the dialog
            // service is used.
            if (IsDPCServiceEnabled)
            {
                LockControls();
                try
                {
                    if (startSignal)
                    {
                        PNScanInfo slave = GetFirstSelectedScannedSlave();
                        if (slave != null)
                        {
                            signalSlave = slave;
                            // The timer is created once and reused; SignalTimer_Tick sets it back
                            // to null after a signal ends, and the next start creates a new one.
                            if (signalTimer == null)
                            {
                                signalTimer = new System.Windows.Forms.Timer();
                                signalTimer.Interval = 5000;
                                signalTimer.Tick += SignalTimer_Tick;
                            }
                            // inform about Signal Start
                            DCPSetCommand cmd = new DCPSetCommand();
                            cmd.MAC = signalSlave.Mac;
                            cmd.Signal = true;
                            SendDCPSetCommand(cmd);

                            // _dcpServiceError holds only the protocol error set by the callback;
                            // a DCP error reported inside the command is shown but leaves it at 0.
                            if (_dcpServiceError == 0)
                            {
                                // after success - start non waiting timer for repeat signal at end
                                signalTimer.Start();
                                isDCPSignalRunning = true;
                            }
                        }
                    }
                    else
                        ResetSignal();
                }
                finally
                {
                    UnlockControls();
                }
            }
            else
                LegacySignal(startSignal);
        }

        /// <summary>
        /// Handles ticks from the current timer only. While the signal runs, each tick resends it
        /// and stops it on a protocol error. The first tick after the signal was reset stops and
        /// discards the timer.
        /// </summary>
        private void SignalTimer_Tick(System.Object sender, EventArgs e)
        {
            if (signalTimer != null && signalTimer == (System.Windows.Forms.Timer)sender)
            {
                if (isDCPSignalRunning)
                {
                    if (_service != null && signalSlave != null)
                    {
                        // inform about Signal Start
                        DCPSetCommand cmd = new DCPSetCommand();
                        cmd.MAC = signalSlave.Mac;
                        cmd.Signal = true;
                        SendDCPSetCommand(cmd);

                        if (_dcpServiceError != 0)
                        {
                            // after fail - stop timer
                            signalTimer.Stop();
                            signalSlave = null;
                            isDCPSignalRunning = false;
                        }
                    }
                }
                else
                {
                    // end signal
                    signalTimer.Stop();
                    signalTimer = null;
                }
            }
        }


        /// <summary>
        /// Asks an IScanDialogService2 to identify the first selected slave after ending any
        /// previous signal; with another service type nothing is started.
        /// </summary>
        internal void LegacySignal(bool startSignal)
        {
            LockControls();
            if (startSignal)
            {
                PNScanInfo slave = GetFirstSelectedScannedSlave();
                if ((slave != null)
                    && (dialogService is IScanDialogService2))
                {
                    IScanDialogService2 legacyService = dialogService as IScanDialogService2;
                    ResetSignal();
                    ScannerDeviceItem nominateItem = ScanFactory.ScanResult.CreateSlaveScannerItem(slave, 0);
                    legacyService.IdentifyDevice(true, nominateItem);
                    signalSlave = slave;
                    isDCPSignalRunning = true;
                    ToolBar.StartSignal(slave);
                }
            }
            else
            {
                ResetSignal();
            }
            UnlockControls();
        }

        /// <summary>
        /// Does nothing unless a signal is running. In DCP mode it only clears the flag, and the
        /// timer then stops on its next tick.
        /// </summary>
        private void ResetSignal()
        {
            if (isDCPSignalRunning)
            {
                if (dialogService is IScanDialogService2)
                {
                    IScanDialogService2 legacyService = dialogService as IScanDialogService2;
                    ScannerDeviceItem nominateItem = ScanFactory.ScanResult.CreateSlaveScannerItem(signalSlave, 0);
                    legacyService.IdentifyDevice(false, nominateItem);
                }
                signalSlave = null;
                isDCPSignalRunning = false;
                ToolBar.StopSignal();
            }
        }

        /// <summary>
        /// Unsubscribes from the view model events, stops either the DCP timer or a running legacy
        /// identification, and closes the shared service.
        /// </summary>
        internal void Clear()
        {
            if (dialogModel != null)
            {
                dialogModel.ScannedDevicesChanged -= ScannedDevicesChanged;
                dialogModel.SelectedScannedDevicesChanged -= SelectedScannedDevicesChanged;
            }

            if (IsDPCServiceEnabled)
            {
                isDCPSignalRunning = false;
                if (signalTimer != null)
                {
                    signalTimer.Stop();
                    signalTimer.Dispose();
                }
            }
            else if (dialogService is IScanDialogService2)
            {
                IScanDialogService2 legacyService = dialogService as IScanDialogService2;
                if (isDCPSignalRunning)
                {
                    ScannerDeviceItem nominateItem = ScanFactory.ScanResult.CreateSlaveScannerItem(signalSlave, 0);
                    legacyService.IdentifyDevice(false, nominateItem);
                }
            }

            if (_service != null)
                _service.CloseService();
        }


        /// <summary>
        /// False when no scan factory is set; otherwise true when the master's online service
        /// version is at least 0x03050000.
        /// </summary>
        internal bool IsDPCServiceEnabled
        {
            get
            {
                return ((ScanFactory != null) && (!(ScanFactory.ScanData.MasterConfig.onlineServiceVersion < 0x03050000u)));
            }
        }

        /// <summary>
        /// For each selected slave, sends the IP settings and station name derived from the item's
        /// parameters, asking first when the device is in data exchange (default No) or when it has
        /// no station name (default Yes).
        /// </summary>
        internal void Nominate()
        {
            LockControls();
            ResetSignal();
            List<ScannerDeviceItem> slaves = GetSelectedSlaveItems();
            bool nominated = false;
            foreach (ScannerDeviceItem item in slaves)
            {
                SlaveIdentification ipConfig = new SlaveIdentification();
                ScanData.InitSlaveData(ipConfig, item.AdditionalParams);

                PNScanInfo scanSlave = GetScannedSlave(item);
                if ((scanSlave != null) && (scanSlave.dataExchange))
                {
                    PELTELOR.ElreVia.Core.PromptResult res = APEnvironment.MessageService.Prompt(Strings.ScanNominateSlaveActive, PELTELOR.ElreVia.Core.PromptChoice.YesNo, PELTELOR.ElreVia.Core.PromptResult.No, "DeviceScan.PromptSlaveInDataExchange");
                    if (res == PELTELOR.ElreVia.Core.PromptResult.No)
                        continue;
                }

                string stationname = ipConfig.StationName;
                if (string.IsNullOrEmpty(stationname))
                {
                    // A missing name can be filled only from a device description; without one the
                    // device is skipped without a prompt.
                    if ((scanSlave == null) || (scanSlave.Devdesc == null))
                        continue;

                    PELTELOR.ElreVia.Core.PromptResult res = APEnvironment.MessageService.Prompt(ProfinetIO.Strings.MessageStationNameDefault, PELTELOR.ElreVia.Core.PromptChoice.YesNo, PELTELOR.ElreVia.Core.PromptResult.Yes, "DeviceScan.PromptDefaultStationName");
                    if (res != PELTELOR.ElreVia.Core.PromptResult.Yes)
                        continue;

                    // The default name is also written into the item's station name parameter,
                    // which the legacy nominate path below reads.
                    stationname = ScanData.GetDefaultStationname(scanSlave.Devdesc);
                    DeviceScanAdditionalParameters stationNameValue = FindAdditionalParam(item.AdditionalParams, 10); //PN_ADD_STATION_NAME
                    if (stationNameValue != null)
                        stationNameValue.stValue = stationname;
                }

                if (IsDPCServiceEnabled && scanSlave != null)
                {
                    DCPSetCommand dcpCmd = new DCPSetCommand();
                    dcpCmd.MAC = scanSlave.Mac;
                    dcpCmd.Signal = false;
                    dcpCmd.ResetToFactory = false;
                    // The command carries a reset mode but no reset, since ResetToFactory stays
                    // false, and only differing IP settings or name are set.
                    dcpCmd.ResetMode = (int)ResetModes.ResetMode_ApplicationData;
                    if (!ScanData.IsEqual(ipConfig.IPAddress, scanSlave.IPAddress)
                        || !ScanData.IsEqual(ipConfig.SubnetMask, scanSlave.SubnetMask)
                        || !ScanData.IsEqual(ipConfig.DefaultGateway, scanSlave.DefaultGateway))
                    {
                        dcpCmd.SetIPSettings = true;
                        dcpCmd.IPSettings_SavePermanent = false;
                        dcpCmd.IPAddress = ipConfig.IPAddress;
                        dcpCmd.SubnetMask = ipConfig.SubnetMask;
                        dcpCmd.DefaultGateway = ipConfig.DefaultGateway;
                    }

                    // The station name, including a default chosen above, is sent when it
                    // differs from the scanned name.
                    if (stationname != scanSlave.StationName)
                    {
                        dcpCmd.SetStationName = true;
                        dcpCmd.StationName_SavePermanent = true;
                        dcpCmd.StationName = stationname;
                    }

                    if (dcpCmd.SetIPSettings || dcpCmd.SetStationName)
                    {
                        SendDCPSetCommand(dcpCmd);
                        nominated = true;
                    }
                }
                else
                {
                    ScannerDeviceItem nominate = CreateNominateData(item);
                    dialogService.NominateDevice(nominate);
                    nominated = true;
                }
            }
            // Controls are unlocked before the pause and rescan; a rescan runs only when at least
            // one device was changed.
            UnlockControls();

            if (nominated)
            {
                Sleep(100);
                dialogService.Scan();
            }

        }

        /// <summary>
        /// _dcpActive is the wait flag that the DCP callback clears; _dcpServiceError is the
        /// protocol result of the last DCP command, and ushort.MaxValue marks a failed send or an
        /// exception.
        /// </summary>
        private bool _dcpActive;
        private ushort _dcpServiceError;

        /// <summary>
        /// Sends a DCP set command and blocks the caller until DCPSetCommandServiceFinished clears
        /// _dcpActive, pumping Windows Forms messages meanwhile. It always closes the service and
        /// unlocks the controls, even when the caller locked them for a longer command.
        /// </summary>
        internal void SendDCPSetCommand(DCPSetCommand cmd)
        {
            _dcpServiceError = 0;
            // Address 0 is set before sending; the command targets the device by the MAC inside
            // the DCP command.
            _service.SlaveAddress = 0;
            bool success = false;
            try
            {
                _dcpActive = true;
                success = _service.SendDCPSetCommandService(cmd, new AsyncCallback(DCPSetCommandServiceFinished));
                if (success)
                {
                    while (_dcpActive)
                    {
                        System.Windows.Forms.Application.DoEvents();
                        System.Threading.Thread.Sleep(1);
                    }
                }
                else
                    _dcpServiceError = ushort.MaxValue;
            }
            catch (Exception ex)
            {
                _dcpServiceError = ushort.MaxValue;
                APEnvironment.MessageService.Error(ex.Message, "ScanDialog.ErrorDCPCommand");
            }
            finally
            {
                _dcpActive = false;
                _service.CloseService();
                UnlockControls();
            }
        }

        /// <summary>
        /// Shows any protocol or DCP error and records the protocol error; clearing _dcpActive last
        /// releases the wait loop in SendDCPSetCommand.
        /// </summary>
        private void DCPSetCommandServiceFinished(IAsyncResult result)
        {
            DCPSetCommand cmd = null;
            UInt16 error = 0;	// protocol error
            if (result != null)
            {
                ProfinetOnlineService onlineService = result.AsyncState as ProfinetOnlineService;
                if (onlineService != null)
                {
                    error = onlineService.Error;
                    cmd = onlineService.service as DCPSetCommand;
                }
            }
            if (_service != null)
                _service.CloseService();
            if (error != 0)
                ShowServiceError(error);
            else if (cmd != null)
            {
                if (cmd.DCPError != 0)	// dcp error bit must not be set
                {
                    string dcpResult = GetDCPError(cmd.DCPError);

                    string errMsg = ProfinetIO.Strings.ErrorDCPSetCommand + " \n" + string.Format("0x{0:X8}: ", cmd.DCPError) + dcpResult;
                    APEnvironment.MessageService.Error(errMsg, "ScanDialog.ErrorDCPCommand");
                }
            }
            else
                APEnvironment.MessageService.Error(Strings.ScanGetIMData_InvalidDataError, "ScanDialog.ErrorDCPCommandUnknown");
            _dcpServiceError = error;
            _dcpActive = false;
        }

        /// <summary>
        /// Returns the DCP_Error enum name for the code through Enum.ToString.
        /// </summary>
        internal static string GetDCPError(uint error)
        {
            return ((DCP_Error)error).ToString();
        }

        /// <summary>
        /// erzeugt nominate parameter (mit Einschränkung auf die Argumente, die im ScanDialog benötigt werden)
        /// </summary>
        /// <param name="item">zu konvertierender Parameter</param>
        /// <returns></returns>
        internal ScannerDeviceItem CreateNominateData(ScannerDeviceItem item)
        {
            ScannerDeviceItem nominate = new ScannerDeviceItem();
            nominate.iVendorId = item.iVendorId;
            nominate.iProductID = item.iProductID;
            nominate.iRevision = item.iRevision;
            nominate.iDeviceType = item.iDeviceType;
            nominate.DeviceType = item.DeviceType;
            nominate.iSlotnumber = item.iSlotnumber;
            nominate.ConverterType = item.ConverterType;
            List<DeviceScanAdditionalParameters> copyParams = new List<DeviceScanAdditionalParameters>();
            nominate.AdditionalParams = copyParams;

            DeviceScanAdditionalParameters ipValue = FindAdditionalParam(item.AdditionalParams, 12); //PN_ADD_IP
            copyParams.Add(ipValue);
            DeviceScanAdditionalParameters maskValue = FindAdditionalParam(item.AdditionalParams, 13); //PN_ADD_SUBNET_MASK
            copyParams.Add(maskValue);
            DeviceScanAdditionalParameters gatewayValue = FindAdditionalParam(item.AdditionalParams, 20); //PN_ADD_STANDARD_GATEWAY
            copyParams.Add(gatewayValue);
            DeviceScanAdditionalParameters macValue = FindAdditionalParam(item.AdditionalParams, 11); //PN_ADD_MAC_ADDRESS
            copyParams.Add(macValue);
            DeviceScanAdditionalParameters stationNameValue = FindAdditionalParam(item.AdditionalParams, 10); //PN_ADD_STATION_NAME
            if (stationNameValue != null)
                stationNameValue.stValue = AdjustStationName(stationNameValue.stValue);
            copyParams.Add(stationNameValue);

            return nominate;
        }

        /// <summary>
        /// Null or empty gives an empty string; any other name is lowercased with the invariant
        /// culture and then passed through EncodeStationname.
        /// </summary>
        public static string AdjustStationName(string stationName)
        {
            string name = string.Empty;
            if (!string.IsNullOrEmpty(stationName))
                name = FormatUtil.EncodeStationname(stationName.ToLowerInvariant());
            return name;
        }
    }
}
