using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditor.Util;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ProfinetIO.Data;
using PELTELOR.ElreVia.ProfinetIO.Import;
using PELTELOR.ElreVia.ProfinetIO.IRTPlanning;
using SafetyConfig = PELTELOR.ElreVia.Ethercat.SafetyConfig;

namespace PELTELOR.ElreVia.ProfinetIO.Config
{
    /// <summary>
    /// The configuration manager's checks and their updates, written from the configuration controller, the
    /// editor pages and the update manager. Each Check… tells whether a connector is as the controller's
    /// configuration wants it (true: nothing to do), the Update… beside it makes it so.
    /// </summary>
    internal partial class ConfigManager
    {
        /// <summary>The name of the custom item that holds a safety configuration (035's SafetyConfig as XML).</summary>
        private const string SafetyConfigItem = "safety_config";

        #region connectors

        /// <summary>
        /// Whether this child connector is the one its device is plugged with: a device with several child
        /// connectors (one per interface it can be plugged into) uses only its active one.
        /// </summary>
        internal static bool CheckChildConnectorUsed(IConnector con)
        {
            if (con == null)
                return false;
            IDeviceManager11 mgr = APEnvironment.DeviceMgr as IDeviceManager11;
            IDeviceObject device = con.GetDeviceObject();
            if (mgr == null || device == null)
                return true;
            IConnector active = mgr.ActiveChildConnector(device);
            return active == null || active.ConnectorId == con.ConnectorId;
        }

        /// <summary>The connector this connector hangs on in the device above it (its host path there); null at the top.</summary>
        internal static IConnector GetParentConnector(IConnector con)
        {
            IDeviceManagerInfo parent = con != null ? APEnvironment.DeviceMgr.GetParent(con) : null;
            IDeviceObject parentDevice = parent != null ? parent.Object as IDeviceObject : null;
            if (parentDevice == null)
                return null;
            foreach (IConnector candidate in parentDevice.Connectors)
            {
                if (candidate.ConnectorId == con.HostPath)
                    return candidate;
            }
            return null;
        }

        #endregion

        #region IO info, IO status bytes, online change

        /// <summary>Whether the connector's swapping flag (the controller's parameter CreateSwappingInfo) is as the controller wants; a connector without it has nothing to check.</summary>
        internal bool CheckIOInfo(IConnector con, bool createSwappingInfo)
        {
            if (con == null)
                return true;
            ParameterSetAdapter ps = new ParameterSetAdapter(con.HostParameterSet as IParameterSet2);
            BooleanParameter swapping = ps.ReadBool(ProfinetMasterConstants.CreateSwappingInfo);
            return !swapping.Exists || (bool)swapping == createSwappingInfo;
        }

        internal void UpdateIOInfo(IConnector con, bool createSwappingInfo)
        {
            ParameterSetAdapter ps = new ParameterSetAdapter(con.HostParameterSet as IParameterSet2);
            if (ps.ReadBool(ProfinetMasterConstants.CreateSwappingInfo).Exists)
                ps.Write(ProfinetMasterConstants.CreateSwappingInfo, createSwappingInfo);
        }

        /// <summary>
        /// Whether the submodules' status byte parameters are as the controller's IO status settings want them
        /// (SubModuleData2.UpdateIOXS adds or removes them): an input submodule has its provider status when the
        /// controller maps it always, an output submodule its consumer status when the controller maps it always and
        /// none when the controller does not support it.
        /// </summary>
        internal bool CheckIOxS(List<Submodule> submodules, IOxSSettings ioxs)
        {
            if (submodules == null || ioxs == null)
                return true;
            foreach (Submodule submodule in submodules)
            {
                if (!CheckIOxS(submodule, ioxs))
                    return false;
            }
            return true;
        }

        internal bool CheckIOxS(Submodule submodule, IOxSSettings ioxs)
        {
            if (submodule == null || ioxs == null)
                return true;
            bool disallowed = (submodule.port != null && submodule.port.portInfo != null && submodule.port.portInfo.ParameterizationDisallowed)
                || (submodule.pdev != null && submodule.pdev.interfaceInfo != null && submodule.pdev.interfaceInfo.ParameterizationDisallowed);
            bool isInput = submodule.inputInfos.Count > 0 || submodule.outputInfos.Count == 0;
            bool isOutput = submodule.outputInfos.Count > 0;
            if (isInput)
            {
                if (submodule.inputPS == null && ioxs.PSInputAlways && ioxs.PSInputSupported && !disallowed)
                    return false;
                if (submodule.inputPS != null && disallowed)
                    return false;
            }
            if (isOutput)
            {
                if (submodule.outputCS == null && ioxs.CSOutputAlways && ioxs.CSOutputSupported && !disallowed)
                    return false;
                if (submodule.outputCS != null && (!ioxs.CSOutputSupported || disallowed))
                    return false;
            }
            return true;
        }

        /// <summary>Brings the status byte parameters of these submodules (numbered in the connector) in line with the settings.</summary>
        internal void UpdateIOxS(IConnector con, List<Submodule> submodules, IOxSSettings ioxs)
        {
            foreach (Submodule submodule in submodules)
                SubModuleData2.UpdateIOXS(con, submodule, ioxs);
        }

        /// <summary>
        /// Switches one status byte of a submodule on or off in that device tree entry's connector of that module type
        /// (the IO status editor's cells); returns whether the entry was changed.
        /// </summary>
        internal bool UpdateIOXS(int projectHandle, Guid objectGuid, int moduleType, Submodule submodule, IOxS.IOxSNode.IOxSType type, bool active)
        {
            bool done = false;
            Modify(projectHandle, objectGuid, moduleType, ConnectorRole.Child, con =>
            {
                SubModuleData2.UpdateIOXS(con, submodule, type, active);
                done = true;
            });
            return done;
        }

        /// <summary>
        /// Whether the controller (its connector) supports changing parameters online: a PROFINET 2 controller whose
        /// driver takes the device's parameters at run time.
        /// </summary>
        internal static bool CheckOnlineChangeSupported(IConnector con)
        {
            return CheckPNIO2Config(con);
        }

        /// <summary>
        /// Whether the record data of this connector can be changed online exactly when the controller supports it:
        /// each record data parameter that may be written offline may then be written online too, else only read.
        /// </summary>
        internal bool CheckOnlineChange(IConnector con, bool onlineChangeSupported)
        {
            foreach (IParameter parameter in GetWritableRecordData(con))
            {
                if (parameter.GetAccessRight(true) != OnlineAccess(onlineChangeSupported))
                    return false;
            }
            return true;
        }

        internal void UpdateOnlineChange(IConnector con, List<Submodule> submodules, bool enable)
        {
            foreach (Submodule submodule in submodules)
                UpdateOnlineChange(con, submodule, enable);
        }

        internal void UpdateOnlineChange(IConnector con, Submodule submodule, bool enable)
        {
            foreach (IParameter parameter in GetWritableRecordData(con))
            {
                if (ParamIDFactory.GetSubmoduleNr((int)parameter.Id) != submodule.submoduleNr)
                    continue;
                IParameter8 settable = parameter as IParameter8;
                if (settable != null)
                    settable.SetAccessRight(true, OnlineAccess(enable));
            }
        }

        private static AccessRight OnlineAccess(bool onlineChange)
        {
            return onlineChange ? AccessRight.ReadWrite : AccessRight.Read;
        }

        private static List<IParameter> GetWritableRecordData(IConnector con)
        {
            List<IParameter> result = new List<IParameter>();
            if (con == null)
                return result;
            foreach (object element in con.HostParameterSet)
            {
                IParameter parameter = element as IParameter;
                if (parameter != null && ParamIDFactory.CheckIsRecordDataID(parameter.Id) &&
                    (parameter.GetAccessRight(false) & AccessRight.Write) != 0)
                    result.Add(parameter);
            }
            return result;
        }

        #endregion

        #region driver library

        /// <summary>
        /// Whether the device connector's driver takes the controller's library (name, vendor and version) with an
        /// instance of the device function block; a controller without them asks for nothing.
        /// </summary>
        internal bool CheckFB(IConnector2 con, IRequiredLib4 requiredLib, FBInstance slaveFB, string deviceName)
        {
            if (con == null || requiredLib == null || slaveFB == null || string.IsNullOrEmpty(slaveFB.instanceType))
                return true;
            IRequiredLib lib = FindRequiredLib(con, requiredLib);
            return lib != null && lib.Version == requiredLib.Version && FindFbInstance(lib, slaveFB.instanceType) != null;
        }

        internal void UpdateFB(IConnector2 con, IRequiredLib4 requiredLib, FBInstance slaveFB, string deviceName)
        {
            IDriverInfo8 driver = con != null ? con.DriverInfo as IDriverInfo8 : null;
            if (driver == null || requiredLib == null || slaveFB == null || string.IsNullOrEmpty(slaveFB.instanceType))
                return;
            IRequiredLib lib = FindRequiredLib(con, requiredLib);
            if (lib == null)
            {
                IRequiredLibsList2 libs = driver.RequiredLibs as IRequiredLibsList2;
                if (libs == null)
                    return;
                libs.AddRequiredLib(requiredLib.LibName, requiredLib.Vendor, requiredLib.Version, requiredLib.Identifier, requiredLib.PlaceHolderLib);
                lib = FindRequiredLib(con, requiredLib);
            }
            else if (lib is IRequiredLib4 && lib.Version != requiredLib.Version)
            {
                ((IRequiredLib4)lib).Version = requiredLib.Version;
            }
            IFbInstanceList2 instances = lib != null ? lib.FbInstances as IFbInstanceList2 : null;
            if (instances != null && FindFbInstance(lib, slaveFB.instanceType) == null)
                instances.AddFbInstance(slaveFB.instanceType, deviceName);
        }

        private static IRequiredLib FindRequiredLib(IConnector2 con, IRequiredLib4 requiredLib)
        {
            IDriverInfo8 driver = con.DriverInfo as IDriverInfo8;
            if (driver == null || driver.RequiredLibs == null)
                return null;
            foreach (IRequiredLib lib in driver.RequiredLibs)
            {
                if (string.Equals(lib.LibName, requiredLib.LibName, StringComparison.OrdinalIgnoreCase) &&
                    string.Equals(lib.Vendor, requiredLib.Vendor, StringComparison.OrdinalIgnoreCase))
                    return lib;
            }
            return null;
        }

        private static IFbInstance FindFbInstance(IRequiredLib lib, string fbName)
        {
            if (lib.FbInstances == null)
                return null;
            foreach (IFbInstance instance in lib.FbInstances)
            {
                if (string.Equals(instance.FbName, fbName, StringComparison.OrdinalIgnoreCase))
                    return instance;
            }
            return null;
        }

        #endregion

        #region identification and IP settings

        /// <summary>
        /// The first identification of a device added under this controller: its station name made unique among the
        /// controller's devices, and the first address of the controller's range that no other device uses, with the
        /// controller's default subnet mask and gateway. Null when the device keeps what it has (no address free).
        /// </summary>
        internal SlaveIdentification CreateInitialSlaveIdentification(MasterConfig master, List<SlaveConfig> slaves, SlaveConfig slave)
        {
            if (master == null || slave == null || slave.slaveCom == null)
                return null;
            List<byte[]> used = new List<byte[]>();
            if (master.IPAddress != null)
                used.Add(master.IPAddress);
            List<IPNIODevice> devices = new List<IPNIODevice>();
            foreach (SlaveConfig other in slaves)
            {
                devices.Add(other);
                if (other != slave && other.slaveCom != null && other.slaveCom.IPAddress != null)
                    used.Add(other.slaveCom.IPAddress);
            }
            byte[] address;
            if (!IPTool.TryGetUnusedIP(master.FirstIPAddress, master.LastIPAddress, used, out address))
                return null;

            SlaveIdentification identification = new SlaveIdentification();
            identification.StationName = CreateStationName(slave.guid, devices) ?? slave.slaveCom.StationName;
            identification.Mac = slave.slaveCom.Mac ?? new byte[6];
            identification.IPAddress = (byte[])address.Clone();
            identification.SubnetMask = (byte[])(master.DefaultSlaveSubnetMask ?? new byte[4]).Clone();
            identification.DefaultGateway = (byte[])(master.DefaultSlaveGateway ?? new byte[4]).Clone();
            return identification;
        }

        /// <summary>
        /// Gives the controller a valid address setting where it has none: its first range address, the default
        /// subnet mask and gateway of its devices. With bCheckOnly the values are only set on the configuration
        /// (the caller writes it); returns whether anything changed.
        /// </summary>
        internal bool AdjustControllerDefaultIPSettings(IMasterConfig master, bool bCheckOnly)
        {
            if (master == null || IPTool.CheckValid(master.IPAddress))
                return false;
            if (!IPTool.CheckValid(master.FirstIPAddress))
                return false;
            master.IPAddress = (byte[])master.FirstIPAddress.Clone();
            if (!IPTool.CheckValid(master.SubnetMask) && master.DefaultSlaveSubnetMask != null)
                master.SubnetMask = (byte[])master.DefaultSlaveSubnetMask.Clone();
            if (master.DefaultGateway == null && master.DefaultSlaveGateway != null)
                master.DefaultGateway = (byte[])master.DefaultSlaveGateway.Clone();
            return true;
        }

        /// <summary>
        /// Gives these devices the controller's default addresses: each the next address of the controller's range
        /// that neither the controller nor another device uses, with the default subnet mask and gateway.
        /// </summary>
        internal static void AdjustSlaveIPSettings(PNIOConfig pnConfig, MasterConfig master, List<SlaveConfig> selectedSlaves)
        {
            List<byte[]> used = new List<byte[]>();
            if (master.IPAddress != null)
                used.Add(master.IPAddress);
            foreach (SlaveConfig slave in pnConfig.slaveDevices)
            {
                if (!selectedSlaves.Contains(slave) && slave.slaveCom != null && slave.slaveCom.IPAddress != null)
                    used.Add(slave.slaveCom.IPAddress);
            }
            foreach (SlaveConfig slave in selectedSlaves)
            {
                byte[] address;
                if (!IPTool.TryGetUnusedIP(master.FirstIPAddress, master.LastIPAddress, used, out address))
                    break;
                IPParameters ip = new IPParameters();
                ip.IPAddress = (byte[])address.Clone();
                ip.SubnetMask = master.DefaultSlaveSubnetMask;
                ip.DefaultGateway = master.DefaultSlaveGateway;
                used.Add(ip.IPAddress);
                Modify(slave.projectHandle, slave.guid, MODULETYPE_SLAVE, ConnectorRole.Child, con => SlaveData.UpdateSlaveIP(con, ip));
            }
        }

        /// <summary>Whether the application runs redundant: it has a redundancy configuration object below it.</summary>
        internal static bool CheckRedundancyConfig(int projectHandle, Guid applicationGuid)
        {
            if (applicationGuid == Guid.Empty || !APEnvironment.ObjectMgr.ExistsObject(projectHandle, applicationGuid))
                return false;
            foreach (Guid child in APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, applicationGuid).SubObjectGuids)
            {
                IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, child);
                if (stub != null && stub.ObjectType != null && stub.ObjectType.Name.IndexOf("Redundancy", StringComparison.OrdinalIgnoreCase) >= 0)
                    return true;
            }
            return false;
        }

        #endregion

        #region logical (safety) mapping

        /// <summary>The safety configurations of that connector that the mapped devices carry (035's SafetyConfig, as custom items).</summary>
        internal static List<SafetyConfig> LoadSafetyConfigs(int projectHandle, int connectorId, List<Guid> mappedDevices)
        {
            List<SafetyConfig> configs = new List<SafetyConfig>();
            XmlSerializer serializer = new XmlSerializer(typeof(SafetyConfig));
            foreach (Guid guid in mappedDevices)
            {
                if (!APEnvironment.ObjectMgr.ExistsObject(projectHandle, guid))
                    continue;
                IDeviceObject device = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, guid).Object as IDeviceObject;
                if (device == null || device.CustomItems == null)
                    continue;
                foreach (ICustomItem item in device.CustomItems)
                {
                    if (item.Name != SafetyConfigItem)
                        continue;
                    SafetyConfig config = (SafetyConfig)serializer.Deserialize(new StringReader(item.Data));
                    if (config.ConnectorID == connectorId)
                        configs.Add(config);
                }
            }
            return configs;
        }

        /// <summary>
        /// Whether the IO channels in the safety configurations' mapping ranges are downloaded exactly when the device
        /// is not mapped: a logically mapped device's safe channels go through the logical device instead.
        /// </summary>
        internal bool CheckLogicalMapping(List<Submodule> submodules, bool hasLogicalMapping, List<SafetyConfig> configs)
        {
            if (submodules == null)
                return true;
            foreach (Submodule submodule in submodules)
            {
                foreach (ParamChannelInfo channel in AllChannels(submodule))
                {
                    if (InMappingRange(channel.paramID, configs) && channel.download == hasLogicalMapping)
                        return false;
                }
            }
            return true;
        }

        /// <summary>Sets the download of the channels in the mapping ranges accordingly; returns whether one changed.</summary>
        internal bool AdjustLogicalMapping(IDeviceObject device, IConnector con, bool hasLogicalMapping, List<SafetyConfig> configs)
        {
            bool changed = false;
            foreach (object element in con.HostParameterSet)
            {
                IParameter4 parameter = element as IParameter4;
                if (parameter != null && InMappingRange(parameter.Id, configs) && parameter.Download == hasLogicalMapping)
                {
                    parameter.SetDownload(!hasLogicalMapping);
                    changed = true;
                }
            }
            return changed;
        }

        /// <summary>Reads again whether the device of that connector can be mapped, and the logical devices it is mapped to.</summary>
        internal void ReloadLogicalDeviceInfo(IDeviceManagerInfo info, int connectorId, PNIODevice device)
        {
            device.mappedDevices.Clear();
            ILogicalDevice logical = info.Object as ILogicalDevice;
            device.mappingPossible = logical is ILogicalDevice2 && ((ILogicalDevice2)logical).MappingPossible;
            if (logical == null || !logical.IsPhysical || logical.MappedDevices == null)
                return;
            foreach (IMappedDevice mapped in logical.MappedDevices)
            {
                if (mapped.IsMapped && mapped.GetMappedDevice != Guid.Empty)
                    device.mappedDevices.Add(mapped.GetMappedDevice);
            }
        }

        private static IEnumerable<ParamChannelInfo> AllChannels(Submodule submodule)
        {
            foreach (ParamChannelInfo channel in submodule.inputInfos)
                yield return channel;
            foreach (ParamChannelInfo channel in submodule.outputInfos)
                yield return channel;
        }

        private static bool InMappingRange(long paramID, List<SafetyConfig> configs)
        {
            foreach (SafetyConfig config in configs)
            {
                Ethercat.MappingParameter range = config.MappingParameter;
                if (range == null)
                    continue;
                if ((paramID >= range.Inputs.StartID && paramID <= range.Inputs.EndID) ||
                    (paramID >= range.Outputs.StartID && paramID <= range.Outputs.EndID))
                    return true;
            }
            return false;
        }

        #endregion

        #region validation

        /// <summary>The controller's configuration checked by its validators, as messages of the PROFINET category.</summary>
        internal static List<CompileError> CheckPNConfig(int projectHandle, PNIOConfig pnConfig)
        {
            List<ValidationResult> results = new List<ValidationResult>();
            new IPSuiteControllerValidator(pnConfig.guid, pnConfig).Validate(pnConfig.masterConfig, results);
            new ControllerSRValidator(pnConfig.guid, pnConfig).Validate(pnConfig.masterConfig.StationNameR, results);
            new TaskConfigValidator().Validate(pnConfig, results);
            new TopologyValidator().Validate(pnConfig, results);
            new IRTConfigValidator().Validate(pnConfig, results);
            new PortConfigValidator().Validate(pnConfig, results);
            foreach (SlaveConfig slave in pnConfig.slaveDevices)
            {
                if (slave.exclude)
                    continue;
                new StationNameValidator(slave.guid, pnConfig).Validate(slave.slaveCom.StationName, results);
                new IPSuiteValidator(slave.guid, pnConfig).Validate(slave.slaveCom, results);
                new SlaveComSettingsValidator(slave.guid, pnConfig).Validate(slave.slaveParams, results);
                new CommunicationSettingsValidator(pnConfig, slave.guid).Validate(slave.slaveParams, results);
                new SlaveIOConfigValidator().Validate(slave, results);
                new PortConfigValidator().Validate(slave, results);
            }
            return ToCompileErrors(pnConfig.guid, results);
        }

        /// <summary>A controller that is itself an IO device, checked by the device's task validator.</summary>
        internal static List<CompileError> CheckPNConfig(int projectHandle, DeviceConfig deviceConfig, Guid deviceGuid)
        {
            List<ValidationResult> results = new List<ValidationResult>();
            new TaskConfigValidatorDevice().Validate(deviceConfig, results);
            return ToCompileErrors(deviceGuid, results);
        }

        private static List<CompileError> ToCompileErrors(Guid masterGuid, List<ValidationResult> results)
        {
            List<CompileError> issues = new List<CompileError>();
            foreach (ValidationResult r in results)
                issues.Add(new CompileError(masterGuid, r.message, r.severity, r.objectGuid, (long)r.position));
            return issues;
        }

        #endregion

        #region IRT data, ports, MRP

        /// <summary>Whether the planned IRT data differs from what the devices of this controller hold.</summary>
        internal bool CheckIRTDataChanged(int projectHandle, List<IRTOutputData> outputData, PNIOConfig pnIO)
        {
            foreach (IRTOutputData data in outputData)
            {
                PNDevice device = FindStation(pnIO, data.StationName);
                IConnector con = device != null ? GetStationConnector(projectHandle, device) : null;
                if (con != null && data.CheckChanged(con, device.IsIRT))
                    return true;
            }
            return false;
        }

        /// <summary>Writes the planned IRT data into the devices of this controller, all under one new data UUID.</summary>
        internal void UpdateIRTData(int projectHandle, List<IRTOutputData> outputData, PNIOConfig pnIO)
        {
            Guid irtDataGuid = Guid.NewGuid();
            foreach (IRTOutputData data in outputData)
            {
                PNDevice device = FindStation(pnIO, data.StationName);
                if (device == null)
                    continue;
                int moduleType = device is PNIOConfig ? MODULETYPE_MASTER : MODULETYPE_SLAVE;
                ConnectorRole role = device is PNIOConfig ? ConnectorRole.Parent : ConnectorRole.Child;
                Modify(projectHandle, device.guid, moduleType, role, con => data.SaveParameter(con, irtDataGuid));
            }
        }

        private static PNDevice FindStation(PNIOConfig pnIO, string stationName)
        {
            if (string.Equals(pnIO.StationName, stationName, StringComparison.OrdinalIgnoreCase))
                return pnIO;
            return pnIO.slaveDevices.Find(s => string.Equals(s.StationName, stationName, StringComparison.OrdinalIgnoreCase));
        }

        private IConnector GetStationConnector(int projectHandle, PNDevice device)
        {
            IDeviceManagerInfo info = APEnvironment.DeviceMgr.CreateInfo(projectHandle, device.guid);
            return device is PNIOConfig ? GetMasterConnector(info) : GetSlaveChildConnector(info);
        }

        /// <summary>Writes a port's peer (station, port, slot, port name length) and cable into that device's connector.</summary>
        internal bool UpdatePortConfig(int projectHandle, Guid deviceGuid, PortData port, string peerStationName, ushort peerPortNr,
            ushort peerPortSlot, ushort peerPortNameLen, uint? lineDelay)
        {
            bool changed = false;
            IDeviceManagerInfo info = APEnvironment.DeviceMgr.CreateInfo(projectHandle, deviceGuid);
            bool isMaster = GetMasterConnector(info) != null;
            Modify(projectHandle, deviceGuid, isMaster ? MODULETYPE_MASTER : MODULETYPE_SLAVE, isMaster ? ConnectorRole.Parent : ConnectorRole.Child,
                con => changed = SubModuleData2.UpdatePortConfigIntern(con, port.portSubmoduleNr, peerStationName, peerPortNr, peerPortSlot,
                    peerPortNameLen, lineDelay, null, port.backup));
            return changed;
        }

        /// <summary>Writes the media redundancy instances of that station, each into the interface it belongs to.</summary>
        internal void UpdateMRPInstances(PNDevice station, List<MRP_Instance> instances)
        {
            int moduleType = station is PNIOConfig ? MODULETYPE_MASTER : MODULETYPE_SLAVE;
            ConnectorRole role = station is PNIOConfig ? ConnectorRole.Parent : ConnectorRole.Child;
            Modify(station.projectHandle, station.guid, moduleType, role, con =>
            {
                foreach (PDevConfig pdev in station.pdevs)
                    PDevConfig.SaveMRPInstances(con, pdev.interfaceSubmoduleNr, instances.FindAll(m => m.interfaceNr == pdev.interfaceNr));
            });
        }

        #endregion
    }
}
