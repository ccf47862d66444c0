/*
 * Drives a PROFINET topology dialog through an ITopologyView. It scans the master's network, reads
 * one record from each device found, and sends name/IP, factory-reset and identify/signal commands
 * to the devices selected in the view. Scan waits for the scan callback in a message-pumping loop.
 * It then hands the found slaves to Process, which reads them one at a time: each read callback
 * calls ContinueProcessing, until FinishProcessing gives TopoScanItems to the view. Nominate
 * commands are also sent one at a time, either as blocking DCP set commands or as async nominate
 * calls continued by NominateFinished. The locked flag gates every Is*Enabled property, and each
 * action path ends by unlocking it.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceScan;
using PELTELOR.ElreVia.ProfinetIO;
using PELTELOR.ElreVia.ProfinetIO.ConfigControls;
using PELTELOR.ElreVia.ProfinetIO.Config;
using PELTELOR.ElreVia.ProfinetIO.GsdmlDB;
using PELTELOR.ElreVia.ProfinetIO.Online;
using PELTELOR.ElreVia.ProfinetIO.OnlineServices;
using PELTELOR.ElreVia.ProfinetIO.PNStructures;
using PELTELOR.ElreVia.ProfinetIO.RecordDataEditor;
using PELTELOR.ElreVia.ProfinetIO.Scan;
using PELTELOR.ElreVia.ProfinetIO.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.ProfinetIO.Topology
{
    /// <summary>
    /// Passes itself to the IMDataDialogController it creates, as the dialog that controller
    /// reports to.
    /// </summary>
    internal class TopoDialogController : IMDataDialogController.IIMDataDialog
    {
        private readonly ITopologyView dialog;
        private readonly ProfinetServices _service = new ProfinetServices();
        private readonly RecordDataService recordDataService;
        /// <summary>
        /// Cached result of the runtime-services check; the flag below records that the check has
        /// already been made.
        /// </summary>
        private bool _servicesEnabled;
        private bool _serviceEnabledChecked;
        private readonly int projectHandle;
        private Guid masterGuid;
        /// <summary>
        /// Shared with recordDataService and exposed through ScanData, so project config and scan
        /// results are read from one object.
        /// </summary>
        private readonly ScanData _scanData;
        internal PNIOConfig pnConfig;
        private readonly IMDataDialogController IMDataController;
        /// <summary>
        /// Filled by ScanResultCallback during Scan and cleared before each new scan.
        /// </summary>
        private readonly List<IScanConnector> _scanConnectors = new List<IScanConnector>();
        /// <summary>
        /// Polled by Scan's wait loops: _scanDone is set by ScanResultCallback, _processDone in
        /// FinishProcessing's finally block.
        /// </summary>
        private bool _scanDone;
        private bool _processDone;
        /// <summary>
        /// Result of the last scan that completed; SetIP treats every IP address in it as already
        /// in use.
        /// </summary>
        List<PNScanSlave> scannedSlaves = new List<PNScanSlave>();
        private ushort _errorCode;
        /// <summary>
        /// One entry per completed read, appended by the read callbacks in queue order;
        /// FinishProcessing turns each entry into one TopoScanItem.
        /// </summary>
        private readonly List<KeyValuePair<PNScanSlave, RecordDataReadResult>> readResult = new List<KeyValuePair<PNScanSlave, RecordDataReadResult>>();
        List<PNScanSlave> commandQueue = new List<PNScanSlave>();
        /// <summary>
        /// Index of the next slave to read; it is advanced before the read is sent, so the
        /// callback's recursive call picks up the following slave.
        /// </summary>
        int commandQueueIndex;
        private readonly List<RecordDataReadCommand> commandResponses = new List<RecordDataReadCommand>();
        /// <summary>
        /// Mirrors the dialog's lock state; while it is true, every Is*Enabled property returns
        /// false.
        /// </summary>
        bool locked;
        /// <summary>
        /// First entry of selectedStations; the single-device actions (IM data, reset, signal) use
        /// only this node.
        /// </summary>
        StationViewNode selectedStation;
        List<StationViewNode> selectedStations = new List<StationViewNode>();
        List<DeviceNominateCommand> nominateCommands = new List<DeviceNominateCommand>();
        /// <summary>
        /// Position in nominateCommands; it is advanced before each send, in the same way as
        /// commandQueueIndex.
        /// </summary>
        int nominateCommandIndex;
        /// <summary>
        /// Set before a DCP send and cleared by DCPSetCommandServiceFinished; SendDCPSetCommand
        /// spins on it.
        /// </summary>
        bool _dcpActive = false;
        /// <summary>
        /// Service-level error of the last DCP set command. It is 0 when no such error was
        /// reported, and callers read it right after SendDCPSetCommand returns.
        /// </summary>
        ushort _dcpServiceError;
        /// <summary>
        /// Set while a device is signalling on either the DCP path or the legacy identify path; the
        /// timer tick and ResetSignal both read it.
        /// </summary>
        bool isDCPSignalRunning;
        private PNScanInfo signalSlave;
        /// <summary>
        /// Created on the first DCP signal start and released by its own tick once signalling has
        /// stopped.
        /// </summary>
        private System.Windows.Forms.Timer signalTimer;
        /// <summary>
        /// The runtime-services check runs only on the first read; later reads return the cached
        /// value for the lifetime of this controller.
        /// </summary>
        public bool IsServicesEnabled
        {
            get
            {
                if (!_serviceEnabledChecked)
                {
                    _servicesEnabled = ProfinetCustomization.IsRuntimeServicesSupported(this.projectHandle, this.masterGuid);
                    _serviceEnabledChecked = true;
                }
                return _servicesEnabled;
            }
        }

        internal ScanData ScanData
        {
            get { return _scanData; }
        }


        /// <summary>
        /// ScanData must exist before the RecordDataService that uses it. Later code checks
        /// pnConfig for null before using it. Controller is assigned before UpdateButtons, so the
        /// view can query the Is*Enabled properties during that call.
        /// </summary>
        internal TopoDialogController(int projectHandle, Guid masterGuid, ITopologyView dialog)
        {
            this.projectHandle = projectHandle;
            this.masterGuid = masterGuid;
            _scanData = new ScanData(projectHandle, masterGuid);
            this.dialog = dialog;
            _service.MasterGuid = masterGuid;
            recordDataService = new RecordDataService(_service, _scanData);
            pnConfig = APEnvironment.ConfigController.FindPNConfigByDevice(projectHandle, masterGuid);
            ScanData.PNConfig = pnConfig;
            IMDataController = new IMDataDialogController(projectHandle, masterGuid, this);
            dialog.Controller = this;
            dialog.UpdateButtons();
        }

        /// <summary>
        /// Clears the signal flag, stops and disposes any signal timer, then closes the online
        /// service.
        /// </summary>
        public void Dispose()
        {
            isDCPSignalRunning = false;
            if (signalTimer != null)
            {
                signalTimer.Stop();
                signalTimer.Dispose();
            }
            if (_service != null)
            {
                _service.CloseService();
            }
        }

        /// <summary>
        /// May be called several times. While the error code is 10, connectors keep accumulating
        /// and the wait goes on; any other code, including 0, ends it. Calls after that are
        /// ignored. Example: a call with code 10 and two connectors, then a call with code 0 and
        /// one more, leaves three connectors and a final code of 0.
        /// </summary>
        private void ScanResultCallback(IList<IScanConnector> scanConnectors, ushort errorCode)
        {
            if (!_scanDone)
            {
                _scanConnectors.AddRange(scanConnectors);
                _scanDone = (errorCode != 10);
                _errorCode = errorCode;
            }
        }

        /// <summary>
        /// Blocks the caller while keeping the UI responsive: both waits pump messages and pause 10
        /// ms per round. The wait handles are never signalled, so they serve only as a timed pause.
        /// Throws OnlineManagerException when the connection fails or the scan reports an error.
        /// </summary>
        internal void Scan()
        {
            IDeviceManagerInfo deviceManagerInfo = APEnvironment.DeviceMgr.CreateInfo(this.projectHandle, this.masterGuid);
            IDeviceObject deviceObject = null;
            // An explicit connector is resolved to its device object; otherwise the manager's
            // object is used as the device itself.
            if (deviceManagerInfo.IsExplicitConnector)
            {
                deviceObject = (deviceManagerInfo.Object as IExplicitConnector).GetDeviceObject();
            }
            else
            {
                deviceObject = (IDeviceObject)deviceManagerInfo.Object;
            }

            using (ICustomScanService2 customScanService = APEnvironment.CustomScanService)
            {
                if (customScanService.Connect(deviceObject))
                {
                    this._scanDone = false;
                    this._errorCode = 0;
                    this._scanConnectors.Clear();

                    // The callback can fire on another thread or re-entrantly; the loop below
                    // waits until it sets _scanDone.
                    customScanService.ScanAsync(80, ScanResultCallback);

                    EventWaitHandle handle = new EventWaitHandle(false, EventResetMode.AutoReset);
                    while (!this._scanDone)
                    {
                        Application.DoEvents();
                        handle.WaitOne(10, false);
                    }

                    // Only a final code of 0 leads on to the record reads; any other code becomes
                    // the exception message below.
                    if (this._errorCode == 0)
                    {
                        List<PNScanInfo> scanInfos = new List<PNScanInfo>();
                        foreach (IScanConnector scanConnector in _scanConnectors)
                        {
                            PNScanInfo info = Online.DeviceScanner.GetScanInfo(scanConnector);
                            scanInfos.Add(info);
                        }
                        List<PNScanSlave> commands = ScanDevice.CreateScanDevices(scanInfos, _service, null);
                        _processDone = false;
                        // Process returns at once, and the reads finish through callbacks, so this
                        // loop waits for FinishProcessing to set _processDone.
                        Process(commands);
                        EventWaitHandle handle2 = new EventWaitHandle(false, EventResetMode.AutoReset);
                        while (!this._processDone)
                        {
                            Application.DoEvents();
                            handle2.WaitOne(10, false);
                        }
                        // Replaced only after every read has finished, so SetIP never sees a
                        // partly processed list.
                        scannedSlaves = commands;
                    }
                    else
                    {
                        string message;
                        if (!APEnvironment.OnlineUtilitySystemInstance.TryGetServiceErrorString(_errorCode, out message))
                        {
                            // Fallback text shows the code in lowercase hexadecimal; for example,
                            // code 31 appears as "1f".
                            message = string.Format("Unkown Service-Error: {0:x}", _errorCode);
                        }
                        throw new OnlineManagerException(message);
                    }
                }
                else
                {
                    throw new OnlineManagerException("Unable to connect");
                }
            }
            // Runs only when the scan completed without throwing; selectedStations itself is left
            // as it was.
            selectedStation = null;
        }

        /// <summary>
        /// Resets the shared queue state, then starts the read chain. An empty list goes straight
        /// to FinishProcessing, so the view still gets an empty result and Scan's wait loop ends.
        /// </summary>
        private void Process(List<PNScanSlave> commands)
        {
            this.commandQueueIndex = 0;
            this.commandQueue = commands;
            this.commandResponses.Clear();
            this.readResult.Clear();

            if (commands.Count > 0)
            {
                // Locks the controls before the first read; FinishProcessing is what unlocks them.
                LockControl(true);
                ContinueProcessing();
            }
            else
            {
                FinishProcessing();
            }
        }

        internal void LockControl(bool locked)
        {
            this.locked = locked;
            this.dialog.LockControl(locked);
        }

        public void UnlockControls()
        {
            LockControl(false);
        }

        public void LockControls()
        {
            LockControl(true);
        }

        /// <summary>
        /// Reads one slave per call, and the read callback calls back in for the next one. An error
        /// whose source is the online service reports a message and ends the whole chain. Any other
        /// read error is only stored, and the chain goes on. Example: with three slaves and an
        /// online-service error on the second, readResult holds two entries and the third slave is
        /// never read.
        /// </summary>
        private void ContinueProcessing()
        {
            if (commandQueueIndex < commandQueue.Count)
            {
                PNScanSlave scanSlave = commandQueue[commandQueueIndex++];
                try
                {
                    recordDataService.ReadRecordData(scanSlave, 0xF841, delegate (RecordDataReadResult result)
                    {
                        readResult.Add(new KeyValuePair<PNScanSlave, RecordDataReadResult>(scanSlave, result));
                        if (result.error && result.errorSource == RecordDataResult.ErrorSource.OnlineService)
                        {
                            string errorMessage = string.Format("{0}:\n{1}", result.ErrorSourceDesc, result.errorMessage);
                            APEnvironment.MessageService.Error(errorMessage, "Topo.ReadDataException");
                            FinishProcessing();
                        }
                        else
                        {
                            ContinueProcessing();
                        }
                    });
                }
                catch (Exception ex)
                {
                    // A read that cannot be sent ends the chain; the results gathered so far are
                    // still displayed.
                    APEnvironment.MessageService.Error(Strings.ErrorFailedSendingRequest + " \n" + ex.Message, "Topo.ReadDataException");
                    // Processing Finished signal 
                    FinishProcessing();
                }
            }
            else
            {
                FinishProcessing();
            }
        }
        /// <summary>
        /// Turns every stored read into a TopoScanItem. An error gives an invalid item with the
        /// result's message. Data that fails to parse as PDRealData gives an invalid item with
        /// "Invalid Data". Empty record data adds an item whose valid and pdData fields are left
        /// unset here.
        /// </summary>
        private void FinishProcessing()
        {
            try
            {
                List<TopoScanItem> items = new List<TopoScanItem>();
                foreach (KeyValuePair<PNScanSlave, RecordDataReadResult> read in readResult)
                {
                    TopoScanItem item = new TopoScanItem();
                    item.slave = read.Key;
                    RecordDataReadResult result = read.Value;
                    if (result.error)
                    {
                        item.valid = false;
                        item.errorMessage = result.errorMessage;
                    }
                    else
                    {
                        if (result.recordData.Bytes.Length != 0)
                        {
                            try
                            {
                                item.pdData = (PDRealData.Read(result.recordData));
                                item.valid = true;
                            }
                            catch (Exception)
                            {
                                item.valid = false;
                                item.errorMessage = "Invalid Data";
                            }
                        }
                    }
                    items.Add(item);
                }

                // With no PNIO config found, the view gets an empty controller station name.
                string controllerStationName = string.Empty;
                if (pnConfig != null)
                {
                    controllerStationName = pnConfig.masterConfig.StationName;
                }

                this.dialog.DisplayData(controllerStationName, items);
            }
            finally
            {
                // The dialog and the locked field set by LockControl(true) in Process are both
                // unlocked here.
                LockControl(false);
                // Set in the finally block, so Scan's wait loop ends even if DisplayData throws.
                this._processDone = true;
            }
        }

        /// <summary>
        /// Controller node chosen in the view; IsImportEnabled accepts it as an alternative to
        /// station nodes.
        /// </summary>
        internal TopologyConfigStationNode SelectedControllerNode { get; set; }

        /// <summary>
        /// The first node in the list becomes selectedStation, and an empty list clears it. The
        /// buttons are refreshed afterwards, so their enabled states reflect the new selection.
        /// </summary>
        internal void ChangeSelectedNode(List<StationViewNode> stationNodes, TopologyConfigStationNode controllerNode)
        {
            this.selectedStations = stationNodes;
            if (stationNodes.Count >= 1)
            {
                selectedStation = stationNodes[0];
            }
            else
            {
                selectedStation = null;
            }
            this.SelectedControllerNode = controllerNode;
            this.dialog.UpdateButtons();
        }

        internal bool IsRefreshEnabled
        {
            get { return !locked; }
        }

        internal bool IsGetIMButtonEnabled
        {
            get { return !locked && selectedStation != null; }
        }

        /// <summary>
        /// True only if at least one selected station's scanned IP settings fail
        /// CheckMatchIPConfig, which is the same filter SetIP() applies.
        /// </summary>
        internal bool IsSetIPEnabled
        {
            get
            {
                if (IsServicesEnabled && !locked && selectedStations != null && selectedStations.Count > 0)
                {
                    foreach (StationViewNode node in selectedStations)
                    {
                        if (!ScanData.CheckMatchIPConfig(node.TopoScanItem.slave.scanInfo))
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
        }

        internal bool IsResetEnabled
        {
            get { return IsServicesEnabled && (!locked && selectedStations != null && selectedStations.Count > 0); }
        }

        internal bool IsSignalEnabled
        {
            get { return IsServicesEnabled && (!locked && selectedStations != null && selectedStations.Count > 0); }
        }

        internal bool IsNominateEnabled
        {
            get { return IsServicesEnabled && (!locked && selectedStations != null && selectedStations.Count > 0); }
        }

        /// <summary>
        /// Unlike the other actions, import does not depend on runtime services being available.
        /// </summary>
        internal bool IsImportEnabled
        {
            get { return !locked && (selectedStations.Count > 0 || SelectedControllerNode != null); }
        }

        /// <summary>
        /// Locks and hands the first selected slave to the IM data controller. Only the exception
        /// path unlocks here, so on success the controls stay locked.
        /// </summary>
        internal void GetIMData()
        {
            if (selectedStation != null)
            {
                LockControl(true);

                try
                {
                    PNScanSlave slave = selectedStation.TopoScanItem.slave;
                    IMDataController.GetIMData(slave);
                }
                catch (Exception ex)
                {
                    APEnvironment.MessageService.Error(Strings.ErrorFailedSendingRequest + " !\n" + ex.Message, "IMData.ErrorRequestFailed");
                    LockControl(false);
                }
            }
        }

        /// <summary>
        /// Stops any running signal, then collects the selected stations whose scanned IP settings
        /// don't match. If any of them lacks a visible station name, an error is shown, the
        /// controls are unlocked, and nothing is sent for any station.
        /// </summary>
        internal void SetIP()
        {
            if (selectedStations != null && selectedStations.Count > 0)
            {
                LockControl(true);
                ResetSignal();

                try
                {
                    List<StationViewNode> requests = new List<StationViewNode>();
                    foreach (StationViewNode node in selectedStations)
                    {
                        if (!ScanData.CheckMatchIPConfig(node.TopoScanItem.slave.scanInfo))
                        {
                            if (!StationNameValidator.CheckVisibleStationName(node.StationNameTemp))
                            {
                                APEnvironment.MessageService.Error(Strings.ScanValidStationnameRequired, "Topo.SetIP.ErrorScanValidStationnameRequired");
                                LockControl(false);
                                return;
                            }
                            requests.Add(node);
                        }
                    }
                    SetIP(requests);
                }
                catch (Exception ex)
                {
                    APEnvironment.MessageService.Error(Strings.ErrorFailedSendingRequest + " !\n" + ex.Message, "Topo.SetIP.ErrorSendFailed");
                    LockControl(false);
                }
            }
        }

        /// <summary>
        /// Builds a reserved list: the master's IP, every scanned IP, and every IP configured for
        /// project slaves. For each station, a matching project config is reused when it passes
        /// CheckMatchIPConfig and no scanned device already holds its address. Otherwise
        /// IPTool.TryGetUnusedIP picks an address between the master's first and last IP address
        /// that is not in the reserved list.
        /// </summary>
        internal void SetIP(List<StationViewNode> selectedStations)
        {
            List<byte[]> usedIPs = new List<byte[]>();
            foreach (PNScanSlave slave in this.scannedSlaves)
            {
                usedIPs.Add(slave.scanInfo.IPAddress);
            }
            List<byte[]> reserved = new List<byte[]>();
            reserved.Add(this.ScanData.MasterConfig.IPAddress);
            reserved.AddRange(usedIPs);

            foreach (SlaveConfig sconfig in this.ScanData.PNConfig.slaveDevices)
            {
                reserved.Add(sconfig.slaveCom.IPAddress);
            }

            List<DeviceNominateCommand> commands = new List<DeviceNominateCommand>();
            foreach (StationViewNode node in selectedStations)
            {
                PNScanSlave slave = node.TopoScanItem.slave;

                SlaveConfig matchConfig = this.ScanData.FindMatchingSlaveConfig(slave);
                byte[] ipToSet = null;
                if (matchConfig != null && this.ScanData.CheckMatchIPConfig(matchConfig.slaveCom))
                {
                    // Compares addresses by value through ScanData.IsEqual, because byte arrays
                    // would otherwise compare by reference.
                    byte[] found = usedIPs.Find(match => ScanData.IsEqual(match, matchConfig.slaveCom.IPAddress));
                    if (found == null)
                    {
                        ipToSet = matchConfig.slaveCom.IPAddress;
                    }
                }

                if(ipToSet == null)
                {
                    // If any station gets no free address, the commands built so far are dropped
                    // and nothing is sent.
                    if (!IPTool.TryGetUnusedIP(this.ScanData.MasterConfig.FirstIPAddress, this.ScanData.MasterConfig.LastIPAddress, reserved, out ipToSet))
                    {
                        ipToSet = null;
                        APEnvironment.MessageService.Error(string.Format(Strings.ScanNoFreeIPAddresse, slave.scanInfo.StationName), "Topo.SetIP.ErrorNoFreeIPAddress");
                        LockControl(false);
                        return;
                    }
                    // Adding the chosen address to the reserved list means the next station in the
                    // loop cannot be given the same one.
                    reserved.Add(ipToSet);
                }
                if (ipToSet != null)
                {
                    DeviceNominateCommand command = new DeviceNominateCommand();
                    // The name comes from the node's edited value, passed through
                    // AdjustStationName. Subnet and gateway always come from the master's default
                    // slave settings, and the device is addressed by its scanned MAC.
                    command.StationName = MenuController.AdjustStationName(node.StationNameTemp);
                    command.IPAddress = ipToSet;
                    command.SubnetMask = this.ScanData.MasterConfig.DefaultSlaveSubnetMask;
                    command.Gateway = this.ScanData.MasterConfig.DefaultSlaveGateway;
                    command.MAC = slave.scanInfo.Mac;
                    commands.Add(command);
                }
            }
            ProcessNominateCommands(commands);
        }

        /// <summary>
        /// An empty command list goes straight to FinishProcessingNominate, which unlocks and
        /// triggers a rescan.
        /// </summary>
        private void ProcessNominateCommands(List<DeviceNominateCommand> commands)
        {
            this.nominateCommandIndex = 0;
            this.nominateCommands = commands;
            ContinueProcessingNominate();
        }

        /// <summary>
        /// Sends one command per call. On the DCP path, SendDCPSetCommand blocks until its
        /// callback, and this method then recurses directly. On the legacy path, the send returns
        /// at once and NominateFinished continues the chain. A command that throws ends the chain.
        /// </summary>
        private void ContinueProcessingNominate()
        {
            if (nominateCommandIndex < nominateCommands.Count)
            {
                try
                {
                    DeviceNominateCommand command = nominateCommands[nominateCommandIndex++];
                    if (IsDPCServiceEnabled)
                    {
                        DCPSetCommand dcpCommand = new DCPSetCommand();
                        dcpCommand.MAC = command.MAC;
                        dcpCommand.SetIPSettings = true;
                        dcpCommand.IPSettings_SavePermanent = false;
                        dcpCommand.IPAddress = command.IPAddress;
                        dcpCommand.SubnetMask = command.SubnetMask;
                        dcpCommand.DefaultGateway = command.Gateway;
                        dcpCommand.SetStationName = true;
                        dcpCommand.StationName_SavePermanent = true;
                        dcpCommand.StationName = command.StationName;
                        SendDCPSetCommand(dcpCommand);

                        // Only a service-level error stops the chain. A DCP error inside the
                        // command is shown by the callback but leaves _dcpServiceError at 0, so
                        // the remaining commands are still sent.
                        if(_dcpServiceError == 0)
                        {
                            ContinueProcessingNominate();
                        }
                        else
                        {
                            FinishProcessingNominate();
                        }
                    }
                    else
                    {
                        _service.SendNominateService(command, NominateFinished);
                    }

                }
                catch (Exception ex)
                {
                    APEnvironment.MessageService.Error(Strings.ErrorFailedSendingRequest + " \n" + ex.Message, "Topo.NominateException");
                    FinishProcessingNominate();
                }
            }
            else
            {
                FinishProcessingNominate();
            }
        }

        internal bool IsDPCServiceEnabled
        {
            //DCP Set-Command is only supported with Version 3.5.16.0 or higher
            get { return pnConfig != null && pnConfig.masterConfig.onlineServiceVersion >= (50665216u); }
        }

        /// <summary>
        /// Blocks, while pumping messages, until DCPSetCommandServiceFinished clears _dcpActive.
        /// The flag is set before the send, so a callback that arrives before the loop starts still
        /// ends it. If the send returns false, or throws, no wait happens and _dcpServiceError
        /// stays 0. SlaveAddress is set to 0 here, whereas the other services set it from a device
        /// IP.
        /// </summary>
        internal void SendDCPSetCommand(DCPSetCommand cmd)
        {
            _dcpServiceError = 0;
            _service.SlaveAddress = 0;
            try
            {
                _dcpActive = true;
                if (_service.SendDCPSetCommandService(cmd, DCPSetCommandServiceFinished))
                {
                    while (_dcpActive)
                    {
                        Application.DoEvents();
                        System.Threading.Thread.Sleep(1);
                    }
                }
            }
            catch (Exception ex)
            {
                APEnvironment.MessageService.Error(ex.Message, "ScanDialog.ErrorDCPCommand");
            }
            finally
            {
                _dcpActive = false;
                // The service is closed on every exit, even though the callback also closes it.
                _service.CloseService();
            }
        }

        /// <summary>
        /// Takes the error and the command from the ProfinetOnlineService in AsyncState, then
        /// reports, in order of precedence: a service error, a DCP error inside the command, or a
        /// missing command. Only the service error is stored. _dcpActive is cleared last, so the
        /// waiting loop reads the final _dcpServiceError.
        /// </summary>
        private void DCPSetCommandServiceFinished(IAsyncResult result)
        {
            DCPSetCommand command = null;
            ushort error = 0;
            if (result != null)
            {
                ProfinetOnlineService onlineService = result.AsyncState as ProfinetOnlineService;
                if (onlineService != null)
                {
                    error = onlineService.Error;
                    command = onlineService.service as DCPSetCommand;
                }
            }
            if (_service != null)
            {
                _service.CloseService();
            }
            if (error != 0)
            {
                ShowServiceError(error);
            }
            else if (command != null)
            {
                if (command.DCPError != 0)
                {
                    string dcpError = MenuController.GetDCPError(command.DCPError);
                    // The DCP error is shown as eight hex digits followed by its decoded text; for
                    // example, 0x1A appears as "0x0000001A: " before the text.
                    string text = Strings.ErrorDCPSetCommand + " \n" + string.Format("0x{0:X8}: ", command.DCPError) + dcpError;
                    APEnvironment.MessageService.Error(text, "ScanDialog.ErrorDCPCommand");
                }
            }
            else
            {
                APEnvironment.MessageService.Error(Strings.ScanGetIMData_InvalidDataError, "ScanDialog.ErrorDCPCommandUnknown");
            }
            _dcpServiceError = error;
            _dcpActive = false;
        }

        /// <summary>
        /// Unlocks, pauses 100 ms while pumping messages, then asks the dialog to scan again.
        /// </summary>
        private void FinishProcessingNominate()
        {
            LockControl(false);
            Sleep(100);
            dialog.PerformScan();
        }

        /// <summary>
        /// Waits while pumping messages instead of blocking the UI thread. DateTime ticks are 100
        /// ns, so each millisecond is 10000 ticks; 100 ms waits until 1,000,000 ticks have passed.
        /// The product is computed as an int, which holds it only up to 214748 ms.
        /// </summary>
        internal void Sleep(int millisec)
        {
            int MILLISECPERTICKS = 10000;
            int sleepMillisecTicks = (millisec * MILLISECPERTICKS);
            long startTicks = DateTime.Now.Ticks;
            long ticks = startTicks;
            while (ticks < (startTicks + sleepMillisecTicks))
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(1);
                ticks = DateTime.Now.Ticks;
            }
        }

        /// <summary>
        /// Sends only nodes with unsaved edits (IsDirty), using their edited name, IP, subnet and
        /// gateway. For a device in data exchange, the user must confirm; answering No skips that
        /// node. Such a node is also skipped if its scanned station name is not visible. An empty
        /// selection still runs the chain, which just unlocks and rescans.
        /// </summary>
        internal void Nominate()
        {
            if (selectedStations != null)
            {
                LockControl(true);
                ResetSignal();

                try
                {
                    List<DeviceNominateCommand> commands = new List<DeviceNominateCommand>();
                    foreach (StationViewNode node in selectedStations)
                    {
                        if (node.IsDirty)
                        {
                            PNScanInfo slave = node.TopoScanItem.slave.scanInfo;
                            if (slave != null && slave.dataExchange)
                            {
                                PromptResult result = APEnvironment.MessageService.Prompt(Strings.ScanNominateSlaveActive, PromptChoice.YesNo, PromptResult.No, "DeviceScan.PromptSlaveInDataExchange");
                                if (result == PromptResult.No)
                                {
                                    continue;
                                }
                                if (!StationNameValidator.CheckVisibleStationName(slave.StationName))
                                {
                                    APEnvironment.MessageService.Error(Strings.ScanValidStationnameRequired, "Topo.SetIP.ErrorScanValidStationnameRequired");
                                    continue;
                                }
                            }

                            DeviceNominateCommand command = new DeviceNominateCommand();
                            command.StationName = MenuController.AdjustStationName(node.StationNameTemp);
                            command.IPAddress = node.IPAddressTemp;
                            command.SubnetMask = node.SubnetMaskTemp;
                            command.Gateway = node.GatwewayTemp;
                            // Without scan info the command keeps its default MAC.
                            if (slave != null)
                            {
                                command.MAC = slave.Mac;
                            }
                            commands.Add(command);
                        }
                    }
                    ProcessNominateCommands(commands);
                }
                catch (Exception ex)
                {
                    APEnvironment.MessageService.Error(Strings.ErrorFailedSendingRequest + " !\n" + ex.Message, "Topo.SetIP.ErrorSendFailed");
                    LockControl(false);
                }
            }
        }

        /// <summary>
        /// Callback of the async nominate service. It closes the service, and on a service error
        /// shows it and ends the chain; otherwise it sends the next command.
        /// </summary>
        public void NominateFinished(IAsyncResult result)
        {
            DeviceNominateCommand command = null;
            ushort error = 0;
            if (result != null)
            {
                ProfinetOnlineService onlineService = result.AsyncState as ProfinetOnlineService;
                if (onlineService != null)
                {
                    error = onlineService.Error;
                    command = onlineService.service as DeviceNominateCommand;
                    if (error != 0)
                    {
                        ShowServiceError(error);
                    }
                }
            }
            if (_service != null)
            {
                _service.CloseService();
            }
            if (error != 0)
            {
                FinishProcessingNominate();
            }
            else
            {
                ContinueProcessingNominate();
            }
        }

        /// <summary>
        /// Callback of the legacy identify start. It shows any service error, closes the service,
        /// and unlocks the controls left locked by LegacySignal.
        /// </summary>
        public void IdentifyFinished(IAsyncResult result)
        {
            DeviceIdentifyCommand command = null;
            ushort error = 0;
            if (result != null)
            {
                ProfinetOnlineService onlineService = result.AsyncState as ProfinetOnlineService;
                if (onlineService != null)
                {
                    error = onlineService.Error;
                    command = onlineService.service as DeviceIdentifyCommand;
                    if (error != 0)
                    {
                        ShowServiceError(error);
                    }
                }
            }
            if (_service != null)
            {
                _service.CloseService();
            }
            LockControl(false);
        }

        /// <summary>
        /// Resets only the first selected station, and stops any signal first. On success, the
        /// reset callback unlocks the controls.
        /// </summary>
        internal void ResetToFactoryDefaults()
        {
            if (selectedStation != null)
            {
                LockControl(true);
                ResetSignal();

                try
                {
                    ResetToFactoryDefaults(selectedStation.TopoScanItem.slave);
                }
                catch (Exception ex)
                {
                    APEnvironment.MessageService.Error(Strings.ErrorFailedSendingRequest + " !\n" + ex.Message, "Topo.SetIP.ErrorSendFailed");
                    LockControl(false);
                }
            }
        }

        /// <summary>
        /// Needs a primary project, and addresses the service by the device's scanned IP converted
        /// to a uint. The catch block closes the service and rethrows, so the public overload shows
        /// the error and unlocks.
        /// </summary>
        void ResetToFactoryDefaults(PNScanSlave slave)
        {
            try
            {
                IProject project = APEnvironment.Engine.Projects.PrimaryProject;
                if (project != null)
                {
                    uint slaveAddr = IPTool.ConvertIPBytes(slave.scanInfo.IPAddress);
                    _service.SlaveAddress = slaveAddr;
                    ResetFactorySettingsCommand command = new ResetFactorySettingsCommand();
                    command.Mac = slave.scanInfo.Mac;
                    // If the send is not accepted, the callback never runs, so the controls are
                    // unlocked here.
                    if (!_service.SendResetFactorySettingsService(command, ResetFactorySettingsServiceFinished))
                    {
                        _service.CloseService();
                        LockControl(false);
                    }
                }
                else
                {
                    LockControl(false);
                }
            }
            catch (Exception ex)
            {
                _service.CloseService();
                throw ex;
            }
        }

        /// <summary>
        /// Checks in this order: a service error; a device error code when the PNIO status is 0; a
        /// non-zero PNIO status, shown in hex with its decoded text; otherwise success, which
        /// triggers a rescan. A missing command gives an invalid-data message. Every outcome ends
        /// by unlocking.
        /// </summary>
        public void ResetFactorySettingsServiceFinished(IAsyncResult result)
        {
            ResetFactorySettingsCommand command = null;
            ushort error = 0;
            if (result != null)
            {
                ProfinetOnlineService onlineService = result.AsyncState as ProfinetOnlineService;
                if (onlineService != null)
                {
                    error = onlineService.Error;
                    command = onlineService.service as ResetFactorySettingsCommand;
                }
            }
            if (_service != null)
            {
                _service.CloseService();
            }
            if (error != 0)
            {
                ShowServiceError(error);
            }
            else if (command != null)
            {
                if (command.errorCode != 0 && command.pnioStatus == 0)
                {
                    UserParameterController.DisplayCifxError(command.errorCode);
                }
                else if (command.pnioStatus != 0)
                {
                    string decodedStatus = PNIOStatusDecoder.Decode(command.pnioStatus);
                    string text = Strings.ErrorExecResetFactory + " \n" + string.Format("0x{0:X8}: ", command.pnioStatus) + decodedStatus;
                    APEnvironment.MessageService.Error(text, "ScanDialog.ErrorResetFactory");
                }
                else
                {
                    this.dialog.PerformScan();
                }
            }
            else
            {
                APEnvironment.MessageService.Error(Strings.ScanGetIMData_InvalidDataError, "ScanDialog.ErrorResetFactoryUnknown");
            }
            LockControl(false);
        }

        /// <summary>
        /// On the DCP path, the signal is sent once to the first selected station. The timer, and
        /// the state the timer repeats from, start only when that send reports no service error.
        /// The early return still runs the finally block, so controls are unlocked on every
        /// outcome. Stopping only clears state, and the timer stops itself at its next tick.
        /// </summary>
        internal void Signal(bool startSignal)
        {
            if(IsDPCServiceEnabled)
            {
                LockControl(true);
                try
                {
                    if (startSignal)
                    {
                        if (selectedStation != null)
                        {
                            if(signalTimer == null)
                            {
                                signalTimer = new System.Windows.Forms.Timer();
                                signalTimer.Interval = 5000;//Identify Spec In 5 sec
                                signalTimer.Tick += SignalTimer_Tick;
                            }

                            StationViewNode node = selectedStation;
                            PNScanInfo slave = node.TopoScanItem.slave.scanInfo;
                            DCPSetCommand command = new DCPSetCommand();
                            command.MAC = slave.Mac;
                            command.Signal = true;
                            SendDCPSetCommand(command);
                            if(_dcpServiceError == 0)
                            {
                                signalTimer.Start();
                                signalSlave = slave;
                                isDCPSignalRunning = true;
                                return;
                            }
                            
                        }
                    }
                    else
                    {
                        ResetSignal();
                    }
                }
                finally
                {
                    LockControl(false);
                }
            }
            else
            {
                LegacySignal(startSignal);
            }
        }

        /// <summary>
        /// Ignores ticks from any timer other than the current one. While a signal is running, each
        /// tick resends it; a resend with a service error stops the timer and clears the signal
        /// state. Once signalling has stopped, the timer is stopped and released, so the next
        /// Signal(true) creates a new one.
        /// </summary>
        void SignalTimer_Tick(object sender, EventArgs e)
        {
            if(signalTimer != null && signalTimer == sender)
            {
                if(isDCPSignalRunning)
                {
                    if (_service != null && signalSlave != null)
                    {
                        DCPSetCommand command = new DCPSetCommand();
                        command.MAC = signalSlave.Mac;
                        command.Signal = true;
                        SendDCPSetCommand(command);
                        if (_dcpServiceError != 0)
                        {
                            signalTimer.Stop();
                            signalSlave = null;
                            isDCPSignalRunning = false;
                        }

                    }
                }
                else
                {
                    signalTimer.Stop();
                    signalTimer = null;
                }
            }
        }

        /// <summary>
        /// Identify-service fallback for masters without the DCP set command. It first stops any
        /// signal already running, then starts identify on the first selected station using its
        /// edited settings and IP. The controls stay locked until IdentifyFinished. If no station
        /// is selected, start only locks.
        /// </summary>
        internal void LegacySignal(bool startSignal)
        {
            LockControl(true);
            if (startSignal)
            {
                if (selectedStation != null)
                {
                    StationViewNode node = selectedStation;
                    PNScanInfo slave = node.TopoScanItem.slave.scanInfo;
                    DeviceIdentifyCommand command = new DeviceIdentifyCommand();
                    command.StationName = node.StationNameTemp;
                    command.IPAddress = node.IPAddressTemp;
                    command.SubnetMask = node.SubnetMaskTemp;
                    command.Gateway = node.GatwewayTemp;
                    command.MAC = slave.Mac;
                    command.Active = true;
                    ResetSignal();
                    uint slaveAddr = IPTool.ConvertIPBytes(command.IPAddress);
                    _service.SlaveAddress = slaveAddr;
                    _service.SendIdentifyService(command, IdentifyFinished);
                    signalSlave = slave;
                    isDCPSignalRunning = true;
                    dialog.StartSignal(slave);
                }
            }
            else
            {
                try
                {
                    ResetSignal();
                }
                finally
                {
                    LockControl(false);
                }
            }
        }

        /// <summary>
        /// On the DCP path, only the state is cleared, and the timer notices it at its next tick.
        /// On the legacy path, an inactive identify is sent to the recorded device's scanned
        /// settings with no callback. The finally block clears the state and tells the view to
        /// stop, even if that send throws.
        /// </summary>
        private void ResetSignal()
        {
            if (IsDPCServiceEnabled)
            {
                signalSlave = null;
                isDCPSignalRunning = false;
            }
            else
            {
                if (isDCPSignalRunning && signalSlave != null)
                {
                    try
                    {
                        DeviceIdentifyCommand command = new DeviceIdentifyCommand();
                        command.StationName = signalSlave.StationName;
                        command.IPAddress = signalSlave.IPAddress;
                        command.SubnetMask = signalSlave.SubnetMask;
                        command.Gateway = signalSlave.DefaultGateway;
                        command.MAC = signalSlave.Mac;
                        command.Active = false;
                        uint slaveAddr = IPTool.ConvertIPBytes(command.IPAddress);
                        this._service.SlaveAddress = slaveAddr;
                        this._service.SendIdentifyService(command);
                    }
                    finally
                    {
                        signalSlave = null;
                        isDCPSignalRunning = false;
                        dialog.StopSignal();
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same error-text lookup and hex fallback as Scan, but shows the message instead
        /// of throwing.
        /// </summary>
        private void ShowServiceError(ushort error)
        {
            string text;
            if (!APEnvironment.OnlineUtilitySystemInstance.TryGetServiceErrorString(error, out text))
            {
                text = string.Format("Unkown Service-Error: {0:x}", error);
            }
            APEnvironment.MessageService.Error(text, "ScanDialog.OnlineServiceError");
        }

        /// <summary>
        /// Returns a new list holding the TopoScanItem of each selected node, in selection order.
        /// </summary>
        internal List<TopoScanItem> GetSelectedItems()
        {
            List<TopoScanItem> l = new List<TopoScanItem>();
            foreach (StationViewNode node in selectedStations)
            {
                l.Add(node.TopoScanItem);
            }
            return l;
        }
    }
}
