/*
 * Keeps IO-Link proxy submodules consistent with the IO-Link device placed under them, and checks
 * that consistency at compile time. Once all system instances exist, it follows primary project
 * switches and listens to the project structure's Changed event. Created, deleted or moved device
 * objects and connectors lead to the owning PROFINET submodule configuration. When that submodule
 * uses the IO-Link profile API, AdjustIOLinkConfig aligns the device's IO download flag, the
 * port's vendor and device IDs and the submodule's output mapping inside one undo step.
 * CheckPNConfig and ValidateIOLinkConfig are static and only report warnings and errors.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ProfinetIO.Config;
using PELTELOR.ElreVia.ProfinetIO.Import;
using PELTELOR.ElreVia.DeviceEditor.Util;

namespace PELTELOR.ElreVia.ProfinetIO.IOLink
{
    [TypeGuid("{FFEC66AE-8C72-42B5-85E5-3EE4BCD334BE}")]
    [SystemInterface("PELTELOR.ElreVia.ProfinetIO.Config.IIOLinkConfigController")]
    internal class IOLinkConfigController : IIOLinkConfigController, ISystemInstanceRequiresInitialization
    {
        /// <summary>
        /// The project structure currently subscribed to, kept so its handler can be detached when
        /// the primary project switches.
        /// </summary>
        private IProjectStructure ps = null;
        /// <summary>
        /// Handle of the primary project, set on each switch; AdjustIOLinkConfig uses it to get the
        /// undo manager.
        /// </summary>
        private int projectHandle = 0;

        #region events

        /// <summary>
        /// ProjectChanged is attached only from the project switch handler, so no structure changes
        /// reach this controller until a primary project switch has happened.
        /// </summary>
        public void OnAllSystemInstancesAvailable()
        {
            APEnvironment.DeviceMgr.DevicePlugged += new DeviceEventHandler(OnDevicePlugged);

            APEnvironment.DeviceMgr.DeviceUpdated += new DeviceEventHandler(OnDeviceUpdated);

            APEnvironment.Engine.Projects.AfterPrimaryProjectSwitched += new PrimaryProjectSwitchedEventHandler(OnPrimaryProjectSwitched);
        }

        internal void OnDeviceUpdated(object sender, DeviceEventArgs e)
        {
        }

        private void OnPrimaryProjectSwitched(PELTELOR.ElreVia.Core.IProject oldProject, PELTELOR.ElreVia.Core.IProject newProject)
        {
            // Detaches from the old structure first, so its changes no longer reach this
            // controller.
            if (ps != null)
            {
                ps.Changed -= ProjectChanged;
                ps = null;
            }

            if (newProject != null)
            {
                projectHandle = newProject.Handle;
                ps = APEnvironment.ObjectMgr.GetProjectStructure(newProject.Handle);
                ps.Changed += new PSChangedEventHandler(ProjectChanged);
            }
            else if (oldProject != null)
            {
                int projHandle = oldProject.Handle;
            }
        }

        private void OnDevicePlugged(object sender, DeviceEventArgs e)
        {
        }

        private void ProjectChanged(object sender, PSChangedEventArgs e)
        {
            // Without a primary project there is no handle to filter connectors by.
            if (APEnvironment.Engine.Projects.PrimaryProject == null)
            {
                return;
            }

            int projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;

            // Renames are dropped. Device objects pass from any project, while explicit connectors
            // must belong to the primary project.
            IPSChange[] changes = Array.FindAll(e.Changes, match =>
                        (match.Action != PSChangeAction.Rename) &&
                        ((typeof(IDeviceObject).IsAssignableFrom(match.AffectedNode.ObjectType))
                         ||
                         (typeof(IExplicitConnector).IsAssignableFrom(match.AffectedNode.ObjectType) && match.AffectedNode.ProjectHandle == projectHandle))
            );

            // Exceptions raised while adjusting are shown as an error message and do not leave the
            // event handler.
            try
            {
                if (changes.Length > 0)
                {
                    ProcessChanges(projectHandle, changes);
                }
            }
            catch (Exception ex)
            {
                APEnvironment.MessageService.Error("Error adjusting config: " + ex.Message, "Exception.AdjustConfig");
            }
        }
        #endregion

        /// <summary>
        /// Changes are handled one at a time, in the order the event delivered them, and each may
        /// open and close its own undo step.
        /// </summary>
        private void ProcessChanges(int projectHandle, IPSChange[] changes)
        {
            foreach (IPSChange change in changes)
            {
                CheckChange(change);
            }
        }

        /// <summary>
        /// Fetched from APEnvironment on first use and cached after that.
        /// </summary>
        private ConfigController ProfinetConfigController
        {
            get
            {
                if (_ProfinetConfigController == null)
                {
                    _ProfinetConfigController = APEnvironment.ConfigController;
                }
                return _ProfinetConfigController;
            }
        }

        private ConfigController _ProfinetConfigController = null;

        /// <summary>
        /// For a create, the affected node's own guid is looked up. For a delete or move, the
        /// lookup starts from the node's parent.
        /// </summary>
        private bool CheckChange(IPSChange change)
        {
            bool success = false;
            Guid guid = change.AffectedNode.ObjectGuid;
            PSChangeAction action = change.Action;

            if (action == PSChangeAction.Create)
            {
                bool hasNoDevice = false;
                // A slot created with no device inside is skipped.
                if (typeof(ISlotDeviceObject2).IsAssignableFrom(change.AffectedNode.ObjectType))
                {
                    IObject deviceObject = change.AffectedNode.GetObject(false);
                    ISlotDeviceObject2 slot = deviceObject as ISlotDeviceObject2;
                    if (slot != null)
                    {
                        if (!slot.HasDevice)
                        {
                            hasNoDevice = true;
                        }
                    }
                }

                IPSNode parentNode = change.AffectedNode;
                if (parentNode != null && !hasNoDevice)
                {
                    // Only nodes that the PROFINET configuration knows as a submodule with the
                    // IO-Link profile API are adjusted; other creations pass through unchanged.
                    PNIODevice pndevice = ProfinetConfigController.FindPNDevice(parentNode.ObjectGuid);
                    SubmoduleConfig submoduleConfig = pndevice as SubmoduleConfig;
                    if (submoduleConfig != null && submoduleConfig.submodule.api == IOLinkConstants.IOL_Profile)
                    {
                        AdjustIOLinkConfig(submoduleConfig);
                    }
                }
            }
            else if (action == PSChangeAction.Delete || action == PSChangeAction.Move)
            {
                // The submodule to adjust is looked for at the parent of the removed or moved
                // node.
                IPSNode movedChild = change.AffectedNode.ParentNode;

                if (movedChild != null)
                {
                    // When that parent is an explicit connector, the lookup climbs one more level
                    // to the object owning the connector.
                    if (typeof(IExplicitConnector).IsAssignableFrom(movedChild.ObjectType))
                    {
                        movedChild = movedChild.ParentNode;
                    }

                    PNIODevice pndevice = ProfinetConfigController.FindPNDevice(movedChild.ObjectGuid);
                    if (pndevice != null && pndevice is SubmoduleConfig)
                    {
                        SubmoduleConfig submoduleConfig = pndevice as SubmoduleConfig;
                        if (submoduleConfig != null && submoduleConfig.submodule.api == IOLinkConstants.IOL_Profile)
                        {
                            AdjustIOLinkConfig(submoduleConfig);
                        }
                    }
                }

                if (change.Action == PSChangeAction.Move)
                {
                    IPSMove moved = change as IPSMove;
                    IPSNode oldParentNode = moved.OldParentNode;
                }

            }
            return success;
        }

        /// <summary>
        /// All edits here share one compound undo action named IOLink Update. It is opened just
        /// before the first edit, so a pass that changes nothing leaves no undo entry, and the
        /// finally block closes it even when a step throws.
        /// </summary>
        private void AdjustIOLinkConfig(SubmoduleConfig submoduleConfig)
        {
            bool compoundActionActive = false;
            // The undo manager comes from the stored primary project handle, while objects are
            // addressed by the submodule's own project handle.
            IUndoManager undoManager = APEnvironment.ObjectMgr.GetUndoManager(projectHandle);
            try
            {
                // check current IODD and IO-Link config

                IDeviceManagerInfo subModuleInfo = APEnvironment.DeviceMgr.CreateInfo(submoduleConfig.projectHandle, submoduleConfig.guid);
                IConnector submoduleConnector = ProfinetConfigController.ConfigManager.GetSubmoduleChildConnector(subModuleInfo);
                IOLinkConfig IOLinkConfiguration = IOLinkData.ReadIOLinkConfig(submoduleConnector);
                // DownloadIO, read from the submodule's IO-Link configuration, is the wanted state
                // for both the device attribute and the output mapping below.
                bool DownloadIO = IOLinkConfiguration.DownloadIO;

                IDeviceManagerInfo iOLinkDevice = IOLinkData.GetIOLinkDevice(subModuleInfo);
                if (iOLinkDevice != null)
                {
                    IDeviceObject deviceObject = iOLinkDevice.Object as IDeviceObject;
                    // skipIO is true unless the device's NoIoDownload attribute is exactly TRUE.
                    // For example, DownloadIO true with NoIoDownload TRUE gives skipIO false; the
                    // two differ, so the device is updated with true.
                    bool skipIO = deviceObject.Attributes["NoIoDownload"] != "TRUE";
                    if (DownloadIO != skipIO)
                    {
                        if (!compoundActionActive)
                        {
                            compoundActionActive = true;
                            undoManager.BeginCompoundAction("IOLink Update");
                        }
                        IOLinkData.UpdateIOLinkDevice(iOLinkDevice.ProjectHandle, iOLinkDevice.ObjectGuid, DownloadIO);
                    }

                    // IDs are rewritten only when the configuration asks for adjustment and both
                    // the port record and the IODD data can be read.
                    if (IOLinkConfiguration.AdjustID == true)
                    {
                        IConnector ioLinkDeviceConnector = IOLinkData.FindIOLinkConnector(iOLinkDevice);
                        if (ioLinkDeviceConnector != null)
                        {
                            // check consistence
                            IOLinkPortConfigRecord pcr = IOLinkData.GetPortConfigRecord(submoduleConfig.submodule);
                            IODD_DeviceData IODD = IOLinkData.ReadIODDData(ioLinkDeviceConnector);

                            if (pcr != null && IODD != null)
                            {
                                // Validation/BackUp supported and !!! DI_CQ mode only with Port_Configured!! //
                                bool IDMatch = pcr.PortConfig.DeviceID == IODD.DeviceID && pcr.PortConfig.VendorID == IODD.VendorID;
                                // A mismatch counts only when the port's validation or backup
                                // setting is not NoCheck; with NoCheck the record is left as it
                                // is.
                                if (IDMatch == false && pcr.PortConfig.ValidationBackup != IOLinkValidationBackup.NoCheck)
                                {
                                    if (!compoundActionActive)
                                    {
                                        compoundActionActive = true;
                                        undoManager.BeginCompoundAction("IOLink Update");
                                    }
                                    // The IODD vendor ID is cut to its low 16 bits for the UInt16
                                    // field, and the changed record is then written back to the
                                    // submodule.
                                    pcr.PortConfig.VendorID = (UInt16)(IODD.VendorID & 0xFFFF);
                                    pcr.PortConfig.DeviceID = IODD.DeviceID;

                                    IOLinkData.AdjustPortConfigRecord(submoduleConfig.projectHandle, submoduleConfig.guid, submoduleConfig.submodule, pcr);
                                }
                            }
                        }
                    }
                }

                // disable output data mapping if no IO-Link device assigned or no data download.
                bool noIODeviceAssigned = iOLinkDevice == null;
                // Mapping is wanted only when a device is assigned and its data is downloaded. For
                // example, a device present with DownloadIO false makes noIODeviceAssigned true,
                // so mapping should be disabled.
                if (iOLinkDevice != null)
                {
                    noIODeviceAssigned = !DownloadIO;
                }
                int paramId = ParamIDFactory.CreateOutputID(1, 0);
                IParameter20 param = submoduleConnector.HostParameterSet.GetParameter(paramId) as IParameter20;
                if (param != null)
                {
                    bool mappingEnabled = !param.DisableMapping;
                    // Equality here means the current mapping state is the opposite of the wanted
                    // one. For example, mapping enabled with no device assigned makes both sides
                    // true, so mapping is turned off.
                    if (mappingEnabled == noIODeviceAssigned)
                    {
                        if (!compoundActionActive)
                        {
                            compoundActionActive = true;
                            undoManager.BeginCompoundAction("IOLink Update");
                        }
                        UpdateSubmoduleOutputData(submoduleConfig.projectHandle, submoduleConfig.guid, !noIODeviceAssigned);
                    }
                }
            }
            finally
            {
                if (compoundActionActive)
                {
                    compoundActionActive = false;
                    undoManager.EndCompoundAction();
                }
            }

        }

        /// <summary>
        /// Edits the submodule through an object fetched for modification and always hands that
        /// object back in finally. bSet, which is passed to SetObject, becomes true only if every
        /// step before it succeeded. Exceptions are swallowed here and do not reach
        /// AdjustIOLinkConfig.
        /// </summary>
        private void UpdateSubmoduleOutputData(int projectHandle, Guid guid, bool enableSubmoduleIO)
        {
            IMetaObject metaObject = null;
            bool bSet = false;
            try
            {
                // update params in master device from submodule connector(modules)
                metaObject = APEnvironment.ObjectMgr.GetObjectToModify(projectHandle, guid);
                IDeviceManagerInfo submoduleInfo = APEnvironment.DeviceMgr.CreateInfo(metaObject.Object);
                IConnector submoduleConnector = ProfinetConfigController.ConfigManager.GetSubmoduleChildConnector(submoduleInfo);

                // set parameters (3 output byte config status..)
                ParameterSetAdapter adapter = new ParameterSetAdapter(submoduleConnector.HostParameterSet as IParameterSet2);
                int paramId = ParamIDFactory.CreateOutputID(1, 0);
                IParameter20 param = submoduleConnector.HostParameterSet.GetParameter(paramId) as IParameter20;
                if (param != null)
                {
                    // DisableMapping is set to the inverse of the requested enable flag.
                    param.DisableMapping = !enableSubmoduleIO;
                }

                bSet = true;
            }
            catch
            {
            }
            finally
            {
                if (metaObject != null)
                {
                    APEnvironment.ObjectMgr.SetObject(metaObject, bSet, null);
                }
            }
        }
        /// <summary>
        /// Collects IO-Link warnings and errors for a PROFINET configuration and returns an empty
        /// list when there are none. Only submodules placed inside the modules of each slave are
        /// validated, and only those that use the IO-Link profile API.
        /// </summary>
        internal static List<CompileError> CheckPNConfig(int projectHandle, PNIOConfig config)
        {
            List<CompileError> compileErrors = new List<CompileError>();
            List<ValidationResult> results = new List<ValidationResult>();

            foreach (SlaveConfig slaveConfig in config.slaveDevices)
            {
                foreach (SubmoduleConfig submoduleConfig in slaveConfig.submoduleDevices)
                {
                }

                foreach (ModuleConfig moduleConfig in slaveConfig.moduleDevices)
                {
                    foreach (SubmoduleConfig submoduleConfig in moduleConfig.submoduleDevices)
                    {
                        if (submoduleConfig.submodule.api == IOLinkConstants.IOL_Profile)
                        {
                            ValidateIOLinkConfig(submoduleConfig, compileErrors);
                        }
                    }
                }
            }
            return compileErrors;
        }

        /// <summary>
        /// Adds its findings to compileErrors and returns nothing. A submodule with no IO-Link
        /// device, no IO-Link connector, or an unreadable port record or IODD is not checked at
        /// all.
        /// </summary>
        internal static void ValidateIOLinkConfig(SubmoduleConfig submoduleConfig, List<CompileError> compileErrors)
        {
            IDeviceManagerInfo subModuleInfo = APEnvironment.DeviceMgr.CreateInfo(submoduleConfig.projectHandle, submoduleConfig.guid);
            IDeviceManagerInfo iOLinkDevice = IOLinkData.GetIOLinkDevice(subModuleInfo);
            if (iOLinkDevice != null)
            {
                IConnector ioLinkDeviceConnector = IOLinkData.FindIOLinkConnector(iOLinkDevice);
                if (ioLinkDeviceConnector != null)
                {
                    // check consistence
                    IOLinkPortConfigRecord pcr = IOLinkData.GetPortConfigRecord(submoduleConfig.submodule);
                    IODD_DeviceData IODD = IOLinkData.ReadIODDData(ioLinkDeviceConnector);

                    if (pcr != null && IODD != null)
                    {
                        // Validation/BackUp supported and !!! DI_CQ mode only with Port_Configured!! //
                        bool IDMatch = pcr.PortConfig.DeviceID == IODD.DeviceID && pcr.PortConfig.VendorID == IODD.VendorID;
                        // The same test AdjustIOLinkConfig uses before rewriting IDs; here it is
                        // only reported, as a warning.
                        if (IDMatch == false && pcr.PortConfig.ValidationBackup != IOLinkValidationBackup.NoCheck)
                        {
                            string message = "DeviceID and VendorID do not match configured IODD!";
                            compileErrors.Add(new CompileError(submoduleConfig.guid, message, Severity.Warning, submoduleConfig.guid));
                        }

                        ConfigManager configManager = new ConfigManager();

                        // check if (sub)device input process data length fits proxy submodule in IO data
                        int inputLength = configManager.GetIOLength(submoduleConfig.submodule.inputInfos);
                        int outputLength = configManager.GetIOLength(submoduleConfig.submodule.outputInfos);
                        int IOLSize = 1; // 1 byte separator
                        if (pcr.PortConfig.PortMode == IOLinkPortMode.DI_CQ)
                        {
                            IOLSize = 0; // no separator in case of CQ pin only mode
                        }

                        // The IODD length is rounded up from bits to whole bytes. For example, 12
                        // gives (12 + 7) / 8 = 2 bytes: an input length of 3 minus the 1-byte
                        // separator leaves 2, which is enough, while an input length of 2 is
                        // reported.
                        int iodd_IL = (IODD.ProcessDataInLength + 7) / 8; // Round up
                        if (inputLength - IOLSize < iodd_IL) // separator is included in input data
                        {
                            string message = string.Format("Input length of PROFINET proxy submodule not sufficient for {0} bytes IO-Link data!", iodd_IL);
                            compileErrors.Add(new CompileError(submoduleConfig.guid, message, Severity.Error, submoduleConfig.guid));
                        }

                        // Output data has no separator, so the full output length is compared.
                        int iodd_OL = (IODD.ProcessDataOutLength + 7) / 8;  // Round up
                        if (outputLength < iodd_OL)
                        {
                            string message = string.Format("Output length of PROFINET proxy submodule not sufficient for {0} bytes IO-Link data!", iodd_OL);
                            compileErrors.Add(new CompileError(submoduleConfig.guid, message, Severity.Error, submoduleConfig.guid));
                        }
                    }
                }
            }
        }
    }
}
