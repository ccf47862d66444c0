using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ProfinetIO.Data;

namespace PELTELOR.ElreVia.ProfinetIO.Config
{
    /// <summary>
    /// Reads the PROFINET configuration from the device tree's connectors and works out what the configuration
    /// validators ask of it. Written from its callers (the configuration controller, the validators, the IRT data
    /// factory, the update manager): the connectors of the configuration are found by their module types, the ones
    /// DevicePNIOEditorFactory and UpdateManager2 name.
    /// </summary>
    internal partial class ConfigManager
    {
        internal const int MODULETYPE_MASTER = 80;
        internal const int MODULETYPE_SLAVE = 81;
        internal const int MODULETYPE_MODULE = 82;
        internal const int MODULETYPE_SUBMODULE = 84;
        /// <summary>The connector of a controller that is itself an IO device (DevicePNIOEditorFactory gives it the device connector editor).</summary>
        internal const int MODULETYPE_DEVICE = 83;

        /// <summary>The connector interfaces of the PROFINET 2 configuration (see DeviceAdder and UserParameterController).</summary>
        private const string PNIO2Prefix = "PNIO2";
        private const string CommonPNIO2Prefix = "Common.PNIO2";

        /// <summary>
        /// The IO data of one or more submodules in the two directions of the cyclic frames: the user data plus one
        /// IOxS byte per submodule and direction it takes part in (inIOxS and outIOxS hold that share).
        /// </summary>
        internal struct IODataLen
        {
            internal int inputLen;
            internal int outputLen;
            internal int inIOxS;
            internal int outIOxS;

            public static IODataLen operator +(IODataLen a, IODataLen b)
            {
                IODataLen sum = new IODataLen();
                sum.inputLen = a.inputLen + b.inputLen;
                sum.outputLen = a.outputLen + b.outputLen;
                sum.inIOxS = a.inIOxS + b.inIOxS;
                sum.outIOxS = a.outIOxS + b.outIOxS;
                return sum;
            }
        }

        /// <summary>The addresses of an IP setting, each as its bytes; null leaves that address as it is.</summary>
        internal class IPParameters
        {
            internal byte[] IPAddress;
            internal byte[] SubnetMask;
            internal byte[] DefaultGateway;
        }

        /// <summary>
        /// The IO data length of these submodules. A submodule with inputs sends them with their provider status
        /// and gets a consumer status back; one with outputs the other way round. A submodule without IO data
        /// takes part as an input submodule of length 0 (provider status in the input frame, consumer status in
        /// the output frame).
        /// </summary>
        internal IODataLen GetIODataLen(List<Submodule> submodules)
        {
            IODataLen len = new IODataLen();
            foreach (Submodule submodule in submodules)
            {
                int inputs = GetIOLength(submodule.inputInfos);
                int outputs = GetIOLength(submodule.outputInfos);
                bool hasInputs = inputs > 0 || outputs == 0;
                bool hasOutputs = outputs > 0;
                if (hasInputs)
                {
                    len.inputLen += inputs + 1;     // data and IOPS
                    len.inIOxS += 1;
                    len.outputLen += 1;             // IOCS
                    len.outIOxS += 1;
                }
                if (hasOutputs)
                {
                    len.outputLen += outputs + 1;   // data and IOPS
                    len.outIOxS += 1;
                    len.inputLen += 1;              // IOCS
                    len.inIOxS += 1;
                }
            }
            return len;
        }

        /// <summary>The byte length of these IO channels; a structured channel is as long as its sub channels.</summary>
        internal int GetIOLength(IEnumerable<ParamChannelInfo> channels)
        {
            int length = 0;
            if (channels != null)
            {
                foreach (ChannelInfo channel in channels)
                    length += GetChannelLength(channel);
            }
            return length;
        }

        private static int GetChannelLength(ChannelInfo channel)
        {
            if (channel.subChannels != null && channel.subChannels.Count > 0)
            {
                int length = 0;
                foreach (ChannelInfo sub in channel.subChannels)
                    length += GetChannelLength(sub);
                return length;
            }
            return GetTypeLength(channel.type);
        }

        /// <summary>The byte length of an IEC type name (with or without the std: prefix), also of ARRAY [a..b] OF type.</summary>
        internal static int GetTypeLength(string type)
        {
            if (string.IsNullOrEmpty(type))
                return 0;
            string t = type.Trim();
            if (t.StartsWith("std:", StringComparison.OrdinalIgnoreCase))
                t = t.Substring(4);
            if (t.StartsWith("ARRAY", StringComparison.OrdinalIgnoreCase))
            {
                int open = t.IndexOf('[');
                int close = t.IndexOf(']');
                int of = t.IndexOf(" OF ", StringComparison.OrdinalIgnoreCase);
                if (open < 0 || close < open || of < close)
                    return 0;
                int count = 1;
                foreach (string range in t.Substring(open + 1, close - open - 1).Split(','))
                {
                    string[] bounds = range.Split(new string[] { ".." }, StringSplitOptions.None);
                    if (bounds.Length != 2)
                        return 0;
                    count *= int.Parse(bounds[1].Trim()) - int.Parse(bounds[0].Trim()) + 1;
                }
                return count * GetTypeLength(t.Substring(of + 4));
            }
            switch (t.ToUpperInvariant())
            {
                case "BOOL":
                case "BIT":
                case "BYTE":
                case "SINT":
                case "USINT":
                    return 1;
                case "WORD":
                case "INT":
                case "UINT":
                    return 2;
                case "DWORD":
                case "DINT":
                case "UDINT":
                case "REAL":
                    return 4;
                case "LWORD":
                case "LINT":
                case "ULINT":
                case "LREAL":
                    return 8;
                default:
                    return 0;
            }
        }

        internal IConnector GetMasterConnector(IDeviceManagerInfo info)
        {
            return FindConnector(info, MODULETYPE_MASTER, ConnectorRole.Parent);
        }

        internal IConnector GetSlaveChildConnector(IDeviceManagerInfo info)
        {
            return FindConnector(info, MODULETYPE_SLAVE, ConnectorRole.Child);
        }

        internal IConnector GetModuleChildConnector(IDeviceManagerInfo info)
        {
            return FindConnector(info, MODULETYPE_MODULE, ConnectorRole.Child);
        }

        internal IConnector GetSubmoduleChildConnector(IDeviceManagerInfo info)
        {
            return FindConnector(info, MODULETYPE_SUBMODULE, ConnectorRole.Child);
        }

        /// <summary>The controller connector of the controller that this device connector hangs under.</summary>
        internal IConnector GetPNMasterConnector(IConnector slaveConnector)
        {
            return GetMasterConnector(APEnvironment.DeviceMgr.GetParent(slaveConnector));
        }

        /// <summary>
        /// The position of a device among the children of its parent in the device tree (with an explicit
        /// connector the identification device comes first; CheckSlot takes it off); -1 if it is not a child.
        /// </summary>
        internal static int GetDeviceIndex(IDeviceManagerInfo parent, Guid childGuid)
        {
            if (parent == null)
                return -1;
            Guid[] children = APEnvironment.ObjectMgr.GetMetaObjectStub(parent.ProjectHandle, parent.ObjectGuid).SubObjectGuids;
            return children != null ? Array.IndexOf(children, childGuid) : -1;
        }

        /// <summary>
        /// The configuration of the device (IO device) of that device tree entry, read from its device connector:
        /// identification, parameters, slots and subslots, its own module and submodules, its interfaces and ports;
        /// null when it has no device connector. Its modules are read by LoadModules.
        /// </summary>
        internal SlaveConfig LoadSlaveConfig(IDeviceManagerInfo info)
        {
            IConnector con = GetSlaveChildConnector(info);
            if (con == null)
                return null;
            SlaveConfig slave = new SlaveConfig();
            InitDevice(slave, info, con);
            slave.slaveCom = SlaveData.LoadSlaveIdentification(con);
            slave.slaveParams = SlaveData.LoadSlaveParameters(con);
            slave.slots = SlaveData.LoadSlots(con);
            slave.subslots = ModuleData.LoadSubslots(con);
            slave.module = ModuleData.LoadModule(con);
            slave.internalSubmodules = SubModuleDataFactory.CreateInstance(con).ReadSubmodules(con);
            foreach (IDeviceManagerInfo child in GetChildren(info))
            {
                if (child.IsExplicitConnector)
                {
                    slave.hasExplicitCon = true;
                    slave.explicictCon = child.ObjectGuid;
                }
                else if (GetSubmoduleChildConnector(child) != null)
                {
                    SubmoduleConfig submodule = LoadSubmodule(child);
                    submodule.deviceIndex = GetDeviceIndex(info, child.ObjectGuid);
                    slave.submoduleDevices.Add(submodule);
                }
            }
            slave.pdevs = PDevConfig.Create(slave, con);
            return slave;
        }

        /// <summary>The modules plugged into this device, each with its position among the device's children.</summary>
        internal List<ModuleConfig> LoadModules(IDeviceManagerInfo info)
        {
            List<ModuleConfig> modules = new List<ModuleConfig>();
            foreach (IDeviceManagerInfo child in GetChildren(info))
            {
                ModuleConfig module = LoadModule(child);
                if (module != null)
                {
                    module.deviceIndex = GetDeviceIndex(info, child.ObjectGuid);
                    modules.Add(module);
                }
            }
            return modules;
        }

        /// <summary>The module of that device tree entry with its submodules; null when it has no module connector.</summary>
        internal ModuleConfig LoadModule(IDeviceManagerInfo info)
        {
            IConnector con = GetModuleChildConnector(info);
            if (con == null)
                return null;
            ModuleConfig module = new ModuleConfig();
            InitDevice(module, info, con);
            module.module = ModuleData.LoadModule(con);
            module.subslots = ModuleData.LoadSubslots(con);
            module.internalSubmodules = SubModuleDataFactory.CreateInstance(con).ReadSubmodules(con);
            foreach (IDeviceManagerInfo child in GetChildren(info))
            {
                SubmoduleConfig submodule = LoadSubmodule(child);
                if (submodule != null)
                {
                    submodule.deviceIndex = GetDeviceIndex(info, child.ObjectGuid);
                    module.submoduleDevices.Add(submodule);
                }
            }
            return module;
        }

        /// <summary>The submodule of that device tree entry; null when it has no submodule connector.</summary>
        internal SubmoduleConfig LoadSubmodule(IDeviceManagerInfo info)
        {
            IConnector con = GetSubmoduleChildConnector(info);
            if (con == null)
                return null;
            SubmoduleConfig submodule = new SubmoduleConfig();
            InitDevice(submodule, info, con);
            List<Submodule> submodules = SubModuleDataFactory.CreateInstance(con).ReadSubmodules(con);
            submodule.submodule = submodules.Count > 0 ? submodules[0] : null;
            submodule.enabled = true;
            return submodule;
        }

        /// <summary>
        /// The configuration of the controller of that device tree entry, read from its controller connector, with its
        /// interfaces and ports (those of the backup controller apart) and the devices under it, indexed by their
        /// guids; null when it has no controller connector.
        /// </summary>
        internal PNIOConfig LoadUpdateConfig(IDeviceManagerInfo info)
        {
            IConnector con = GetMasterConnector(info);
            if (con == null)
                return null;
            PNIOConfig config = new PNIOConfig();
            InitDevice(config, info, con);
            config.masterConfig = MasterData.LoadMasterConfig(con);
            config.pdevs = PDevConfig.LoadMasterPDev(con, false);
            config.pdevsR = PDevConfig.LoadMasterPDev(con, true);
            config.slaveDevices = LoadSlaves(info);
            config.UpdateIndex();
            return config;
        }

        /// <summary>The devices under this controller, each with its position among the controller's children.</summary>
        internal List<SlaveConfig> LoadSlaves(IDeviceManagerInfo masterInfo)
        {
            List<SlaveConfig> slaves = new List<SlaveConfig>();
            foreach (IDeviceManagerInfo child in GetChildren(masterInfo))
            {
                SlaveConfig slave = LoadSlaveConfig(child);
                if (slave != null)
                {
                    slave.deviceIndex = GetDeviceIndex(masterInfo, child.ObjectGuid);
                    slave.moduleDevices = LoadModules(child);
                    slaves.Add(slave);
                }
            }
            return slaves;
        }

        /// <summary>Reads the device's data from its device connector again into its configuration.</summary>
        internal void ReloadSlaveData(IDeviceManagerInfo info, IConnector con, SlaveConfig slave)
        {
            slave.slaveCom = SlaveData.LoadSlaveIdentification(con);
            slave.slaveParams = SlaveData.LoadSlaveParameters(con);
            slave.slots = SlaveData.LoadSlots(con);
            slave.subslots = ModuleData.LoadSubslots(con);
            slave.module = ModuleData.LoadModule(con);
            slave.internalSubmodules = SubModuleDataFactory.CreateInstance(con).ReadSubmodules(con);
            slave.deviceName = APEnvironment.ObjectMgr.GetMetaObjectStub(info.ProjectHandle, info.ObjectGuid).Name;
            slave.pdevs = PDevConfig.Create(slave, con);
        }

        /// <summary>Reads the module's data from its module connector again into its configuration.</summary>
        internal void ReloadModuleData(IConnector con, ModuleConfig module)
        {
            module.module = ModuleData.LoadModule(con);
            module.subslots = ModuleData.LoadSubslots(con);
            module.internalSubmodules = SubModuleDataFactory.CreateInstance(con).ReadSubmodules(con);
        }

        /// <summary>Reads the submodule's data from its submodule connector again into its configuration.</summary>
        internal void ReloadSubmoduleData(IConnector con, SubmoduleConfig submodule)
        {
            List<Submodule> submodules = SubModuleDataFactory.CreateInstance(con).ReadSubmodules(con);
            submodule.submodule = submodules.Count > 0 ? submodules[0] : null;
        }

        /// <summary>Writes a device's identification (station name, addresses) into its device connector.</summary>
        internal void UpdateSlaveIdentification(int projectHandle, Guid slaveGuid, ISlaveIdentification identification)
        {
            Modify(projectHandle, slaveGuid, MODULETYPE_SLAVE, ConnectorRole.Child, con => SlaveData.UpdateSlaveIdentification(con, identification));
        }

        /// <summary>Writes a device's communication settings into its device connector.</summary>
        internal void UpdateSlaveComSettings(int projectHandle, Guid slaveGuid, ISlaveParamters parameters)
        {
            Modify(projectHandle, slaveGuid, MODULETYPE_SLAVE, ConnectorRole.Child, con => SlaveData.SaveSlaveParamters(con, parameters));
        }

        /// <summary>Writes the controller's configuration into its controller connector.</summary>
        internal void UpdateMasterConfig(int projectHandle, Guid masterGuid, IMasterConfig master)
        {
            Modify(projectHandle, masterGuid, MODULETYPE_MASTER, ConnectorRole.Parent, con => MasterData.UpdateMasterConfig(con, master));
        }

        /// <summary>
        /// Changes the connector of that module type and role of a device tree entry; the change is committed only
        /// when the update went through, else the object is given back unchanged.
        /// </summary>
        private static void Modify(int projectHandle, Guid objectGuid, int moduleType, ConnectorRole role, Action<IConnector> update)
        {
            IMetaObject mo = null;
            bool commit = false;
            try
            {
                mo = APEnvironment.ObjectMgr.GetObjectToModify(projectHandle, objectGuid);
                IConnector con = FindConnector(APEnvironment.DeviceMgr.CreateInfo(mo.Object), moduleType, role);
                if (con != null)
                {
                    update(con);
                    commit = true;
                }
            }
            finally
            {
                if (mo != null)
                    APEnvironment.ObjectMgr.SetObject(mo, commit, null);
            }
        }

        /// <summary>
        /// The station name of that device, made unique among the given devices: where another device already has
        /// it (in any case), a number is added ("name-1", "name-2", ...); null for a device that is not among them or
        /// has no name.
        /// </summary>
        internal string CreateStationName(Guid deviceGuid, List<IPNIODevice> devices)
        {
            IPNIODevice device = devices.Find(d => d.Guid == deviceGuid);
            string name = device != null && device.PNIODeviceID != null ? device.PNIODeviceID.StationName : null;
            if (string.IsNullOrEmpty(name))
                return null;
            Predicate<string> used = candidate => devices.Exists(d => d.Guid != deviceGuid && d.PNIODeviceID != null
                && string.Equals(d.PNIODeviceID.StationName, candidate, StringComparison.OrdinalIgnoreCase));
            string stationName = name;
            for (int i = 1; used(stationName); i++)
                stationName = name + "-" + i;
            return stationName;
        }

        /// <summary>
        /// The application of that PLC: the first application below its PLC logic, or directly below the device;
        /// Guid.Empty if it has none.
        /// </summary>
        internal static Guid GetAppGuid(int projectHandle, Guid plcGuid)
        {
            if (plcGuid == Guid.Empty || !APEnvironment.ObjectMgr.ExistsObject(projectHandle, plcGuid))
                return Guid.Empty;
            foreach (Guid child in APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, plcGuid).SubObjectGuids ?? new Guid[0])
            {
                IMetaObjectStub childStub = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, child);
                if (typeof(ApplicationObject.IApplicationObject).IsAssignableFrom(childStub.ObjectType))
                    return child;
                if (typeof(PlcLogicObject.IPlcLogicObject).IsAssignableFrom(childStub.ObjectType))
                {
                    foreach (Guid sub in childStub.SubObjectGuids ?? new Guid[0])
                    {
                        if (typeof(ApplicationObject.IApplicationObject).IsAssignableFrom(APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, sub).ObjectType))
                            return sub;
                    }
                }
            }
            return Guid.Empty;
        }

        /// <summary>The device at the top of the device tree above that object (the PLC the controller belongs to).</summary>
        internal static Guid GetPLCGuid(int projectHandle, Guid objectGuid)
        {
            Guid guid = objectGuid;
            while (guid != Guid.Empty && APEnvironment.ObjectMgr.ExistsObject(projectHandle, guid))
            {
                Guid parent = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, guid).ParentObjectGuid;
                if (parent == Guid.Empty)
                    return guid;
                guid = parent;
            }
            return Guid.Empty;
        }

        private static void InitDevice(PNIODevice device, IDeviceManagerInfo info, IConnector con)
        {
            device.projectHandle = info.ProjectHandle;
            device.guid = info.ObjectGuid;
            device.deviceName = APEnvironment.ObjectMgr.GetMetaObjectStub(info.ProjectHandle, info.ObjectGuid).Name;
            IDeviceObject deviceObject = info.Object as IDeviceObject;
            if (deviceObject != null)
                device.deviceID = deviceObject.DeviceIdentification;
            device.isPNIO2 = CheckPNIO2Config(con);
        }

        private static IEnumerable<IDeviceManagerInfo> GetChildren(IDeviceManagerInfo info)
        {
            Guid[] children = APEnvironment.ObjectMgr.GetMetaObjectStub(info.ProjectHandle, info.ObjectGuid).SubObjectGuids;
            if (children == null)
                yield break;
            foreach (Guid child in children)
                yield return APEnvironment.DeviceMgr.CreateInfo(info.ProjectHandle, child);
        }

        private static IConnector FindConnector(IDeviceManagerInfo info, int moduleType, ConnectorRole role)
        {
            if (info == null)
                return null;
            IList<IConnector> connectors = info.FindConnectors(moduleType, role);
            return connectors != null && connectors.Count > 0 ? connectors[0] : null;
        }

        /// <summary>A connector of the PROFINET 2 configuration: its interface is one of the PNIO2 interfaces.</summary>
        internal static bool CheckPNIO2Config(IConnector connector)
        {
            string itf = connector != null ? connector.Interface : null;
            return itf != null && (itf.StartsWith(PNIO2Prefix, StringComparison.Ordinal) || itf.StartsWith(CommonPNIO2Prefix, StringComparison.Ordinal));
        }

        /// <summary>A controller description of the PROFINET 2 configuration: its controller connector is a PNIO2 connector.</summary>
        internal static bool CheckIsPNIO2Master(IDeviceIdentification deviceId)
        {
            IDeviceDescription devdesc = deviceId != null ? APEnvironment.DeviceRepository.GetDevice(deviceId) : null;
            if (devdesc == null)
                return false;
            foreach (IConnector connector in devdesc.Connectors)
            {
                if (connector.ModuleType == MODULETYPE_MASTER && connector.ConnectorRole == ConnectorRole.Parent)
                    return CheckPNIO2Config(connector);
            }
            return false;
        }

        /// <summary>A controller of the PROFINET 2 configuration: its master connector is a PNIO2 connector.</summary>
        internal static bool CheckIsPNIO2Master(IDeviceManagerInfo info)
        {
            return CheckPNIO2Config(FindConnector(info, MODULETYPE_MASTER, ConnectorRole.Parent));
        }
    }
}
