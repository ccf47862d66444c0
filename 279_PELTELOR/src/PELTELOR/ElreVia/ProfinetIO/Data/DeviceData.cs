using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditor.Util;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ProfinetIO.Config;
using PELTELOR.ElreVia.ProfinetIO.Import;

namespace PELTELOR.ElreVia.ProfinetIO.Data
{
    /// <summary>
    /// Reads the configuration of a controller that is itself an IO device (module type 83): its identification in the
    /// device struct (parameter 2, as DeviceModel writes it), its options and IO status settings, and its modules with
    /// their submodules (the module struct 0x00011000 and one more every 65536 ids, as EL6631_0010_Profinet_Device
    /// reads its head). Written from its callers: the configuration controller, the device page model, the submodule
    /// reader and the EL6631 profile.
    /// </summary>
    internal class DeviceData
    {
        private const long DeviceStructID = 2L;
        private const long FilenameID = 3L;
        private const long DriverOptionsID = 5L;
        private const long ModuleStructID = 0x00011000;

        /// <summary>The module type of the connector a module of such a device is plugged with (DevicePNIOEditorFactory's "IO Controller module").</summary>
        private const int ModuleTypeDeviceModule = 87;

        /// <summary>
        /// The device connector of that device tree entry (module type 83, the side its modules hang on, which the
        /// device page edits); null if it has none.
        /// </summary>
        internal IConnector GetDeviceConnector(IDeviceManagerInfo info)
        {
            return FindConnector(info, ConfigManager.MODULETYPE_DEVICE, ConnectorRole.Parent);
        }

        private static IConnector FindConnector(IDeviceManagerInfo info, int moduleType, ConnectorRole role)
        {
            IDeviceObject device = info != null ? info.Object as IDeviceObject : null;
            if (device == null)
                return null;
            foreach (IConnector con in device.Connectors)
            {
                if (con.ModuleType == moduleType && con.ConnectorRole == role)
                    return con;
            }
            return null;
        }

        /// <summary>The device's identification, options and IO status settings; null when the connector has no device struct.</summary>
        internal static DeviceConfig LoadDeviceConfig(IConnector con)
        {
            if (con == null)
                return null;
            ParameterSetAdapter ps = new ParameterSetAdapter(con.HostParameterSet as IParameterSet2);
            StructParameter device = ps.ReadStruct(DeviceStructID);
            if (!device.Exists)
                return null;

            DeviceConfig result = new DeviceConfig();
            result.StationName = (string)device.ReadString("StationName");
            result.IPAddress = (byte[])device.ReadArray<byte>("IPAddress", 4);
            result.SubnetMask = (byte[])device.ReadArray<byte>("SubnetMask", 4);
            result.DefaultGateway = (byte[])device.ReadArray<byte>("DefaultGateway", 4);

            NumberParameter<uint> driverOptions = ps.ReadNumber<uint>(DriverOptionsID);
            result.hasDriverOptions = driverOptions.Exists;
            result.driverOptions = (uint)driverOptions;

            // The same IO status settings as a controller's (MasterData): supported bits, and the mapped flags of the options struct.
            uint flags = (uint)ps.ReadNumber<uint>(ProfinetMasterConstants.SupportedIOXS);
            result.ioxs.PSInputSupported = (flags & 1) == 1;
            result.ioxs.PSOutputSupported = ((flags >> 1) & 1) == 1;
            result.ioxs.CSInputSupported = ((flags >> 2) & 1) == 1;
            result.ioxs.CSOutputSupported = ((flags >> 3) & 1) == 1;
            StructParameter options = ps.ReadStruct(ProfinetMasterConstants.ControllerOptions);
            if (options.Exists)
            {
                uint version = (uint)options.ReadNumber<uint>("structVersion");
                if (version >= 1)
                {
                    StructParameter ioxs = options.ReadStruct("IOxSSettings");
                    result.ioxs.structVersion = version;
                    result.ioxs.IOPSInStop = (byte)ioxs.ReadNumber<byte>("IOPSInStop");
                    result.ioxs.PSInputAlways = (bool)ioxs.ReadBool("PSInputDataMapped");
                    result.ioxs.PSOutputAlways = (bool)ioxs.ReadBool("PSOutputDataMapped");
                    result.ioxs.CSInputAlways = (bool)ioxs.ReadBool("CSInputDataMapped");
                    result.ioxs.CSOutputAlways = (bool)ioxs.ReadBool("CSOutputDataMapped");
                }
            }
            return result;
        }

        /// <summary>The module of that connector: its slot and ident number and the submodules its struct chain lists.</summary>
        internal DeviceModule LoadModule(IDeviceManagerInfo moduleInfo, IConnector moduleCon)
        {
            if (moduleCon == null)
                return null;
            DeviceModule module = new DeviceModule();
            module.projectHandle = moduleInfo.ProjectHandle;
            module.guid = moduleInfo.ObjectGuid;
            module.deviceName = moduleInfo.Object.MetaObject.Name;
            module.connectorID = moduleCon.ConnectorId;

            IParameterSet2 paramSet = moduleCon.HostParameterSet as IParameterSet2;
            ParameterSetAdapter ps = new ParameterSetAdapter(paramSet);
            StructParameter struc = ps.ReadStruct(ModuleStructID);
            module.slotNumber = (ushort)struc.ReadNumber<ushort>("SlotNumber");
            module.identNr = (uint)struc.ReadNumber<uint>("ModuleId");
            for (int i = 1; struc.Exists && i < 40960; i++)
            {
                DeviceSubmodule submodule = LoadSubmodule(i, paramSet);
                submodule.subslotNumber = (ushort)struc.ReadNumber<ushort>("SubslotNumber");
                submodule.identNr = (uint)struc.ReadNumber<uint>("SubmoduleId");
                submodule.providedDataLen = ReadLength(struc, "ProvidedDataLen", "ProvDataLen");
                submodule.consumedDataLen = ReadLength(struc, "ConsumedDataLen", "ConsDataLen");
                submodule.api = (uint)struc.ReadNumber<uint>("API");
                if (submodule.identNr > 0)
                    module.internalSubmodules.Add(submodule);
                struc = ps.ReadStruct(ModuleStructID + i * 65536L);
            }
            return module;
        }

        private static uint ReadLength(StructParameter struc, string name, string shortName)
        {
            NumberParameter<uint> length = struc.ReadNumber<uint>(name);
            return length.Exists ? (uint)length : (uint)struc.ReadNumber<uint>(shortName);
        }

        /// <summary>The IO channels of that submodule (its input and output parameters and their status bytes).</summary>
        internal DeviceSubmodule LoadSubmodule(int submoduleNr, IParameterSet2 paramSet)
        {
            DeviceSubmodule submodule = new DeviceSubmodule();
            submodule.submoduleNr = submoduleNr;
            SubModuleData2 reader = new SubModuleData2();
            for (int i = 0; i < 0x800; i++)
            {
                IParameter input = paramSet.GetParameter(ParamIDFactory.CreateInputID(submoduleNr, i));
                if (input == null)
                    break;
                submodule.inputInfos.Add(reader.CreateChannelInfo(input));
            }
            for (int i = 0; i < 0x800; i++)
            {
                IParameter output = paramSet.GetParameter(ParamIDFactory.CreateOutputID(submoduleNr, i));
                if (output == null)
                    break;
                submodule.outputInfos.Add(reader.CreateChannelInfo(output));
            }
            submodule.inputPS = ReadStatus(reader, paramSet, ParamIDFactory.CreateInputID(submoduleNr, 0x800));
            submodule.inputCS = ReadStatus(reader, paramSet, ParamIDFactory.CreateInputID(submoduleNr, 0x801));
            submodule.outputPS = ReadStatus(reader, paramSet, ParamIDFactory.CreateOutputID(submoduleNr, 0x800));
            submodule.outputCS = ReadStatus(reader, paramSet, ParamIDFactory.CreateOutputID(submoduleNr, 0x801));
            return submodule;
        }

        private static ParamChannelInfo ReadStatus(SubModuleData2 reader, IParameterSet paramSet, int id)
        {
            IParameter parameter = paramSet.GetParameter(id);
            return parameter == null ? null : reader.CreateChannelInfo(parameter);
        }

        /// <summary>The modules below that device, each read from its module connector (87), with its position among the children.</summary>
        internal List<DeviceModule> LoadModules(IDeviceManagerInfo info)
        {
            List<DeviceModule> modules = new List<DeviceModule>();
            IConnector parent = GetDeviceConnector(info);
            if (parent == null)
                return modules;
            foreach (IDeviceManagerInfo child in APEnvironment.DeviceMgr.GetChildDevices(parent))
            {
                IConnector con = FindConnector(child, ModuleTypeDeviceModule, ConnectorRole.Child);
                DeviceModule module = LoadModule(child, con);
                if (module != null)
                {
                    module.deviceIndex = ConfigManager.GetDeviceIndex(info, child.ObjectGuid);
                    modules.Add(module);
                }
            }
            return modules;
        }

        /// <summary>
        /// The IO data length of these modules, counted as a device's (ConfigManager.GetIODataLen): the submodules'
        /// data lengths plus one status byte per submodule and direction.
        /// </summary>
        internal ConfigManager.IODataLen GetIODataLen(List<DeviceModule> modules)
        {
            ConfigManager.IODataLen len = new ConfigManager.IODataLen();
            foreach (DeviceModule module in modules)
            {
                foreach (DeviceSubmodule submodule in module.internalSubmodules)
                {
                    bool hasInputs = submodule.providedDataLen > 0 || submodule.consumedDataLen == 0;
                    if (hasInputs)
                    {
                        len.inputLen += (int)submodule.providedDataLen + 1;
                        len.inIOxS += 1;
                        len.outputLen += 1;
                        len.outIOxS += 1;
                    }
                    if (submodule.consumedDataLen > 0)
                    {
                        len.outputLen += (int)submodule.consumedDataLen + 1;
                        len.outIOxS += 1;
                        len.inputLen += 1;
                        len.inIOxS += 1;
                    }
                }
            }
            return len;
        }

        /// <summary>
        /// Brings the status byte parameters of the device's submodules in line with its IO status settings (as
        /// SubModuleData2.UpdateIOXS does for a controller's devices). Opens the compound action of that undo manager
        /// when it changes the device and returns true then; false when nothing had to change.
        /// </summary>
        internal bool AdjustConfig(IDeviceManagerInfo deviceInfo, IUndoManager undo)
        {
            IConnector con = GetDeviceConnector(deviceInfo);
            DeviceConfig config = LoadDeviceConfig(con);
            if (config == null || config.ioxs.structVersion < 1)
                return false;
            DeviceModule module = LoadModule(deviceInfo, con);
            List<Submodule> toUpdate = new List<Submodule>();
            foreach (DeviceSubmodule sub in module.internalSubmodules)
            {
                bool isInput = sub.inputInfos.Count > 0 || sub.outputInfos.Count == 0;
                bool isOutput = sub.outputInfos.Count > 0;
                bool missing = (isInput && sub.inputPS == null && config.ioxs.PSInputAlways && config.ioxs.PSInputSupported)
                    || (isOutput && sub.outputCS == null && config.ioxs.CSOutputAlways && config.ioxs.CSOutputSupported)
                    || (isOutput && sub.outputCS != null && !config.ioxs.CSOutputSupported);
                if (missing)
                {
                    Submodule submodule = new Submodule();
                    submodule.submoduleNr = sub.submoduleNr;
                    submodule.inputInfos = sub.inputInfos;
                    submodule.outputInfos = sub.outputInfos;
                    submodule.inputPS = sub.inputPS;
                    submodule.outputCS = sub.outputCS;
                    toUpdate.Add(submodule);
                }
            }
            if (toUpdate.Count == 0)
                return false;

            undo.BeginCompoundAction("PN Update");
            IMetaObject meta = null;
            try
            {
                meta = APEnvironment.ObjectMgr.GetObjectToModify(deviceInfo.ProjectHandle, deviceInfo.ObjectGuid);
                IConnector modCon = GetDeviceConnector(APEnvironment.DeviceMgr.CreateInfo(meta.Object));
                foreach (Submodule submodule in toUpdate)
                    SubModuleData2.UpdateIOXS(modCon, submodule, config.ioxs);
            }
            finally
            {
                if (meta != null)
                    APEnvironment.ObjectMgr.SetObject(meta, true, null);
            }
            return true;
        }

        /// <summary>Whether the parameter's host object can tell if it is a safety channel (as 035's PDO data does).</summary>
        internal static bool HasSafetyChannelFunction(IParameter parameter)
        {
            return Ethercat.LoadSavePDOData.HasSafetyChannelFunction(parameter);
        }

        /// <summary>Whether the parameter is a safety channel.</summary>
        internal static bool GetSafetyChannel(IParameter parameter)
        {
            return Ethercat.LoadSavePDOData.GetSafetyChannel(parameter);
        }
    }
}
