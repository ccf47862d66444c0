/*
 * Moves PROFINET submodule configuration between a device connector's host parameter set and
 * Submodule objects. ReadSubmodules walks submodule numbers from 1. For each number, ReadSubmodule
 * turns the configuration struct, its record data, its input and output channel parameters, its
 * status parameters and, for port subslots, its port data into a Submodule. SaveSubmodules writes
 * record data back by list position. The static helpers edit the same parameter set: they copy I/O
 * mappings, add or remove IOxS status parameters and create or update the port data check struct.
 * Before adding parameters that use the local enum and struct types, they define those types on
 * the device. Each parameter is found through ParamIDFactory IDs built from the submodule number,
 * so reading and writing agree only while the numbering stays the same.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.ProfinetIO.IOxS;
using PELTELOR.ElreVia.ProfinetIO.Import;
using PELTELOR.ElreVia.ProfinetIO.Util;
using PELTELOR.ElreVia.ProfinetIO.Config;
using PELTELOR.ElreVia.DeviceEditor.Util;

namespace PELTELOR.ElreVia.ProfinetIO.Data
{
    /// <summary>
    /// Overrides the read and save steps of SubModuleData and adds static helpers that other code
    /// calls with a submodule connector to change IOxS, subslot and port parameters.
    /// </summary>
    class SubModuleData2 : SubModuleData
    {
        /// <summary>
        /// Names given to the IOxS status parameters when they are added; the existing comments
        /// mark them as not to be localized.
        /// </summary>
        internal const string IN_PS = "Inputs PS";
        internal const string OUT_PS = "Outputs PS";
        internal const string IN_CS = "Inputs CS";
        internal const string OUT_CS = "Outputs CS";
        /// <summary>
        /// Parameter type of every IOxS parameter; it refers to the TIOxS enum that CreateIOxSType
        /// defines, so that type must exist before a parameter using it is added.
        /// </summary>
        private const string IOxS_TYPE = "local:TIOxS";

        #region ReadSubmodules

        /// <summary>
        /// Reads submodule data from slave device.
        /// </summary>
        /// <param name="con">IConnector of the slave device.</param>
        /// <returns>A list with all readed submodules.</returns>
        internal override List<Submodule> ReadSubmodules(IConnector con)
        {
            List<Submodule> result = new List<Submodule>();

            ParameterSetAdapter paramSet = new ParameterSetAdapter(con.HostParameterSet as IParameterSet2);
            // For module type 84, only submodule 1 is read and the module struct's submodule count
            // is not consulted.
            if (con.ModuleType == 84)
            {
                Submodule subModule = ReadSubmodule(con, 1);
                result.Add(subModule);
            }
            else
            {
                // Otherwise the module struct gives the submodule count, and numbers 1 to that
                // count are tried; numbers without a configuration struct return null and are left
                // out.
                StructParameter moduleStruct = paramSet.ReadStruct(Parameters.ModuleParameters.Id);
                Module module = ModuleData.ReadModuleStruct(moduleStruct);
                for (int i = 1; i <= module.subModuleCount; i++)
                {
                    Submodule subModule = ReadSubmodule(con, i);
                    if (subModule != null)
                    {
                        result.Add(subModule);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Reads a single submodule from slave device.
        /// </summary>
        /// <param name="con">IConnector of the slave device.</param>
        /// <param name="subModuleNr">Number of the submodule.</param>
        /// <returns>Returns the created submodule.</returns>
        internal Submodule ReadSubmodule(IConnector con, int subModuleNr)
        {
            IParameterSet paramSet = con.HostParameterSet;
            ParameterSetAdapter paramSetAdapter = new ParameterSetAdapter(con.HostParameterSet as IParameterSet2);
            int id = Import.ParamIDFactory.CreateSubmoduleConfigID(subModuleNr);
            StructParameter configStruct = paramSetAdapter.ReadStruct(id);
            // A missing configuration struct makes the method return null, which ReadSubmodules
            // filters.
            if (configStruct.Exists)
            {
                Submodule result = ReadSubmoduleStruct(configStruct);

                // Record data entries are indexed from 0 up to the count stored in the
                // configuration; entries whose struct is absent are skipped, so the list can be
                // shorter than recordDataCount.
                for (int i = 0; i < result.recordDataCount; i++)
                {
                    int recDataID = Import.ParamIDFactory.CreateRecordDataID(subModuleNr, i);
                    StructParameter recordData = paramSetAdapter.ReadStruct(recDataID);
                    if (recordData.Exists)
                    {
                        RecordData recordDataObj = ReadRecordDataStruct(recordData);
                        result.recordData.Add(recordDataObj);
                    }
                }

                result.submoduleName = configStruct.Parameter.VisibleName;
                result.submoduleNr = subModuleNr;

                // Channels are read by index from 0 and the loop stops at the first index with no
                // parameter, so a gap hides all later channels; at most 4096 channels are
                // collected.
                for (int i = 0; i <= 4095; i++)
                {
                    int inputID = Import.ParamIDFactory.CreateInputID(subModuleNr, i);
                    IParameter parameter = paramSet.GetParameter(inputID);
                    if (parameter == null)
                    {
                        break;
                    }
                    ParamChannelInfo info = CreateChannelInfo(parameter);
                    result.inputInfos.Add(info);
                }

                for (int i = 0; i <= 4095; i++)
                {
                    int outputID = Import.ParamIDFactory.CreateOutputID(subModuleNr, i);
                    IParameter parameter = paramSet.GetParameter(outputID);
                    if (parameter == null)
                    {
                        break;
                    }
                    ParamChannelInfo info = CreateChannelInfo(parameter);
                    result.outputInfos.Add(info);
                }

                // Status parameters sit at fixed channel indices: 0x800 holds the provider state
                // for inputs or outputs, and 0x801 holds the output consumer state. Each is set
                // only if its parameter exists, so null means the status channel is absent.
                int inputID_PS = Import.ParamIDFactory.CreateInputID(subModuleNr, 0x800);
                IParameter paramInputPS = paramSet.GetParameter(inputID_PS);
                if (paramInputPS != null)
                {
                    ParamChannelInfo info = CreateChannelInfo(paramInputPS);
                    result.inputPS = info;
                }

                int outputID_CS = Import.ParamIDFactory.CreateOutputID(subModuleNr, 0x801);
                IParameter paramOutputCS = paramSet.GetParameter(outputID_CS);
                if (paramOutputCS != null)
                {
                    ParamChannelInfo info = CreateChannelInfo(paramOutputCS);
                    result.outputCS = info;
                }

                int outputID_PS = Import.ParamIDFactory.CreateOutputID(subModuleNr, 0x800);
                IParameter paramOutputPS = paramSet.GetParameter(outputID_PS);
                if (paramOutputPS != null)
                {
                    ParamChannelInfo info = CreateChannelInfo(paramOutputPS);
                    result.outputPS = info;
                }

                // Subslot numbers above 0x8000 whose high nibble is 0x8 or 0x9 are treated as port
                // subslots. For example, 0x8002 gives type 0x8000 and identifier 2, so port data
                // with PortNr 2 is built. 0x8000 itself fails the strict comparison, and
                // identifier 0 yields no port.
                if (result.subslotNumber > 0x8000)
                {
                    ushort subslotType = (ushort)((result.subslotNumber & 0xf000));
                    ushort subslotSignificantBits = (ushort)((result.subslotNumber & 0x0f00) >> 0x10);
                    ushort subslotIdentifierNumber = (ushort)(result.subslotNumber & 0x00ff);
                    if (subslotType == 0x8000 || subslotType == 0x9000)
                    {

                        if (subslotSignificantBits >= 0 && subslotIdentifierNumber > 0)
                        {
                            PortData portData = new PortData();
                            portData.internalSubmodule = result;
                            portData.portSubmoduleNr = result.submoduleNr;
                            portData.PortNr = (ushort)(result.subslotNumber & 0x00ff);
                            // The port is attached only when port info can be read; peer station
                            // and port are filled only if a peer port configuration is also
                            // present.
                            portData.portInfo = PDevConfig.ReadPortInfo(subModuleNr, paramSetAdapter);
                            if (portData.portInfo != null)
                            {
                                portData.peerPort = PDevConfig.ReadPortConfig(subModuleNr, paramSetAdapter);
                                if (portData.peerPort != null)
                                {
                                    portData.PeerStationName = portData.peerPort.StationName;
                                    portData.PeerPortNr = portData.peerPort.portNr;
                                }

                                result.port = portData;
                            }

                        }

                    }
                }

                return result;
            }
            return null;

        }

        /// <summary>
        /// Builds channel info from a channel parameter. Download is true only if the parameter
        /// implements IParameter4 and reports Download. Name, type, mapping and sub-channels come
        /// from the parameter viewed as IDataElement2.
        /// </summary>
        internal ParamChannelInfo CreateChannelInfo(IParameter parameter)
        {
            ParamChannelInfo result = new ParamChannelInfo();
            result.paramID = (int)parameter.Id;
            result.accessRight = parameter.GetAccessRight(false);
            result.download = parameter is IParameter4 && ((IParameter4)parameter).Download;
            result.hasSafetyChannelFunction = DeviceData.HasSafetyChannelFunction(parameter);
            result.SafetyChannel = DeviceData.GetSafetyChannel(parameter); 
            IDataElement2 dataElement = parameter as IDataElement2;
            InitChannelInfo(result, dataElement);
            return result;
        }

        /// <summary>
        /// Fills the descriptive fields and recurses through sub-elements, so nested structures
        /// produce a tree of ChannelInfo. Null sub-elements are skipped, and the type is left unset
        /// when the element has no base type.
        /// </summary>
        private void InitChannelInfo(ChannelInfo info, IDataElement2 dataElement)
        {
            info.name = dataElement.VisibleName;
            info.desc = dataElement.Description;
            if (dataElement.HasBaseType)
            {
                info.type = dataElement.BaseType;
            }
            info.mapping = dataElement.IoMapping;
            info.posId = dataElement.EditorPositionId;
            if (dataElement.HasSubElements)
            {
                foreach (IDataElement subElement in dataElement.SubElements)
                {
                    if (subElement != null)
                    {
                        ChannelInfo subInfo = CreateChannelInfo(subElement as IDataElement2);
                        info.subChannels.Add(subInfo);
                    }
                }
            }
        }

        /// <summary>
        /// Used for sub-elements, which get plain ChannelInfo without the parameter-only fields
        /// such as access right and safety data.
        /// </summary>
        private ChannelInfo CreateChannelInfo(IDataElement2 dataElement)
        {
            ChannelInfo result = new ChannelInfo();
            InitChannelInfo(result, dataElement);
            return result;
        }

        #endregion

        #region SaveSubmodules

        /// <summary>
        /// Submodule numbers come from list position starting at 1, not from each Submodule's own
        /// number, so the list must be in the order ReadSubmodules produced.
        /// </summary>
        internal override void SaveSubmodules(IConnector con, List<Submodule> submodules)
        {
            ParameterSetAdapter paramSetAdapter = new ParameterSetAdapter(con.HostParameterSet as IParameterSet2);
            int submoduleNr = 1;
            foreach (Submodule subModule in submodules)
            {
                int id = Import.ParamIDFactory.CreateSubmoduleConfigID(submoduleNr);

                StructParameter configStruct = paramSetAdapter.ReadStruct(id);

                // Save number of record data
                configStruct.Write("NumberOfRecordData", subModule.recordData.Count);

                // Update record data
                int recordDataNr = 0;
                // Record data is written at indices 0, 1, 2… in list order, matching the indices
                // ReadSubmodule reads, with the bytes formatted as an IEC hex array.
                foreach (RecordData recordData in subModule.recordData)
                {
                    int recordDataID = Import.ParamIDFactory.CreateRecordDataID(submoduleNr, recordDataNr);
                    StructParameter recordDataStruct = paramSetAdapter.ReadStruct(recordDataID);
                    recordDataStruct.Write("RecordData", FormatUtil.CreateIECArrayHex(recordData.data));
                    recordDataNr++;
                }

                submoduleNr++;
            }
        }

        #endregion

        /// <summary>
        /// Applies stored I/O mappings to the channel parameters, numbering submodules by list
        /// position from 1. With structured I/O, the work is delegated to
        /// UpdateProfinetIO.UpdateIOMapping; otherwise each mapping is matched to a flat channel
        /// parameter by index.
        /// </summary>
        internal void CreateIOMappings(IConnector moduleCon, List<Submodule> submodules, Boolean structuredIO)
        {
            int submoduleNr = 1;
            foreach (Submodule submodule in submodules)
            {
                IDeviceObject parentDevice = moduleCon.GetDeviceObject();

                if (structuredIO)
                {
                    Config.UpdateProfinetIO.UpdateIOMapping(moduleCon, submoduleNr, submodule);
                }
                else
                {
                    // Update the I/O mapping of inputs
                    foreach (IOParameterMapping mapping in submodule.inputs)
                    {
                        // Input mapping indices start at 1, so index 1 maps to input channel 0.
                        // Mappings whose parameter no longer exists are ignored.
                        int id = ParamIDFactory.CreateInputID(submoduleNr, mapping.index - 1);
                        IParameter parameter = moduleCon.HostParameterSet.GetParameter(id);
                        if (parameter != null)
                        {
                            ApplyIOMapping(parameter, mapping);
                            ApplySubElementIOMappings(parameter, mapping);
                        }
                    }

                    // Update the I/O mapping of outputs
                    foreach (IOParameterMapping mapping in submodule.outputs)
                    {
                        // Output mapping indices are offset by 0x10001, so index 0x10001 maps to
                        // output channel 0 and 0x10003 maps to channel 2.
                        int id = ParamIDFactory.CreateOutputID(submoduleNr, mapping.index - 0x10001);
                        IParameter parameter = moduleCon.HostParameterSet.GetParameter(id);
                        if (parameter != null)
                        {
                            ApplyIOMapping(parameter, mapping);
                            ApplySubElementIOMappings(parameter, mapping);
                        }
                    }
                }

                submoduleNr++;
            }
        }

        /// <summary>
        /// Goes one level deep: each sub-element takes the mapping stored under its Identifier, and
        /// sub-elements without an entry keep their current mapping.
        /// </summary>
        internal static void ApplySubElementIOMappings(IDataElement param, IOParameterMapping ioMapping)
        {
            if (param.HasSubElements)
            {
                foreach (IDataElement subParam in param.SubElements)
                {
                    IOParameterMapping subIoMapping = null;
                    if (ioMapping.subElementMappings.TryGetValue(subParam.Identifier, out subIoMapping))
                    {
                        ApplyIOMapping(subParam, subIoMapping);
                    }
                }
            }
        }

        /// <summary>
        /// Copies the automatic-address flag. With automatic addressing, only the first variable
        /// mapping is copied, replacing the target's first entry or adding one; otherwise only the
        /// IEC address is copied. A source with no variable mappings leaves the target's variables
        /// untouched.
        /// </summary>
        internal static void ApplyIOMapping(IDataElement dataElement, IOParameterMapping ioMapping)
        {
            IIoMapping source = ioMapping.mapping;

            dataElement.IoMapping.AutomaticIecAddress = source.AutomaticIecAddress;
            if (source.AutomaticIecAddress)
            {
                if (source.VariableMappings.Count > 0) 
                {
                    if (dataElement.IoMapping.VariableMappings.Count > 0)
                    {
                        dataElement.IoMapping.VariableMappings[0].CreateVariable = source.VariableMappings[0].CreateVariable;
                        dataElement.IoMapping.VariableMappings[0].Variable = source.VariableMappings[0].Variable;
                    }
                    else
                    {
                        dataElement.IoMapping.VariableMappings.AddMapping(source.VariableMappings[0].Variable, source.VariableMappings[0].CreateVariable);
                    }
                }
            }
            else
            {
                dataElement.IoMapping.IecAddress = source.IecAddress;
            }
        }

        /// <summary>
        /// Always writes submodule configuration 1 of the given connector's parameter set, and does
        /// nothing if that struct is absent.
        /// </summary>
        internal static void UpdateSubslotNumber(IConnector submoduleCon, int slotNumber)
        {
            ParameterSetAdapter paramSetAdapter = new ParameterSetAdapter(submoduleCon.HostParameterSet as IParameterSet2);
            int id = Import.ParamIDFactory.CreateSubmoduleConfigID(1);
            StructParameter configStruct = paramSetAdapter.ReadStruct(id);
            if (configStruct.Exists)
            {
                configStruct.Write("SubslotNumber", slotNumber);
            }
        }

        /// <summary>
        /// Adds or removes one IOxS status parameter, chosen by ioxsType, according to active. A
        /// parameter is added only when it is missing and removed only when it is present, so
        /// repeated calls change nothing.
        /// </summary>
        internal static void UpdateIOXS(IConnector submoduleCon, Submodule submodule, IOxSNode.IOxSType ioxsType, Boolean active)
        {
            IParameterSet paramSet = submoduleCon.HostParameterSet;

            int subModuleNr = submodule.submoduleNr;

            int inputID = Import.ParamIDFactory.CreateInputID(subModuleNr, 0);
            // Existence of channel 0 is taken as the test for whether the submodule has inputs or
            // outputs at all.
            Boolean existsInputs = paramSet.GetParameter(inputID) != null;
            int outputID = Import.ParamIDFactory.CreateOutputID(subModuleNr, 0);
            Boolean existsOutputs = paramSet.GetParameter(outputID) != null;

            // Input PS
            int ioxsInputPS_ID = Import.ParamIDFactory.CreateInputID(subModuleNr, 0x800);
            IParameter paramInputPS = paramSet.GetParameter(ioxsInputPS_ID);

            // Output PS
            int ioxsOutputPS_ID = Import.ParamIDFactory.CreateOutputID(subModuleNr, 0x800);
            IParameter paramOutputPS = paramSet.GetParameter(ioxsOutputPS_ID);

            // Output CS
            int ioxsOutputCS_ID = Import.ParamIDFactory.CreateOutputID(subModuleNr, 0x801);
            IParameter paramOutputCS = paramSet.GetParameter(ioxsOutputCS_ID);

            // Only add IO/s inputs if inputs or no inputs/outputs exist
            if (existsInputs || (!(existsInputs || existsOutputs)))
            {
                // Input provider state
                if (ioxsType == IOxSNode.IOxSType.InputPS)
                {
                    if (active && paramInputPS == null)
                    {
                        // The TIOxS type is defined on the device before the parameter that refers
                        // to it is added.
                        CreateIOxSType(submoduleCon.GetDeviceObject() as IDeviceObject14);
                        paramSet.AddParameter(ioxsInputPS_ID, IN_PS, AccessRight.ReadWrite, AccessRight.ReadWrite, ChannelType.Input, IOxS_TYPE);
                    }
                    else if (!active && paramInputPS != null)
                    {
                        paramSet.RemoveParameter(ioxsInputPS_ID);
                    }
                }

            }

            if (existsOutputs)
            {
                // Output provider state
                if (ioxsType == IOxSNode.IOxSType.OutputPS)
                {
                    if (active && paramOutputPS == null)
                    {
                        CreateIOxSType(submoduleCon.GetDeviceObject() as IDeviceObject14);
                        paramSet.AddParameter(ioxsOutputPS_ID, OUT_PS, AccessRight.ReadWrite, AccessRight.ReadWrite, ChannelType.Output, IOxS_TYPE); // Do not localize!
                    }
                    else if (!active && paramOutputPS != null)
                    {
                        paramSet.RemoveParameter(ioxsOutputPS_ID);
                    }
                }

                // Output consumer state
                if (ioxsType == IOxSNode.IOxSType.OutputCS)
                {
                    if (active && paramOutputCS == null)
                    {
                        CreateIOxSType(submoduleCon.GetDeviceObject() as IDeviceObject14);
                        paramSet.AddParameter(ioxsOutputCS_ID, OUT_CS, AccessRight.ReadWrite, AccessRight.ReadWrite, ChannelType.Input, IOxS_TYPE); // Do not localize!
                    }
                    else if (!active && paramOutputCS != null)
                    {
                        paramSet.RemoveParameter(ioxsOutputCS_ID);
                    }
                }
            }
        }

        /// <summary>
        /// Applies IOxS settings to a read Submodule. Input provider state is added when absent,
        /// required, supported and parameterization is allowed. Output consumer state is handled
        /// the same way, and it is also removed when no longer supported. Output provider state is
        /// not changed here.
        /// </summary>
        internal static void UpdateIOXS(IConnector submoduleCon, Submodule submodule, IOxSSettings ioxs)
        {
            IParameterSet paramSet = submoduleCon.HostParameterSet;

            int subModuleNr = submodule.submoduleNr;

            // Parameterization counts as disallowed if either the port info or the PDEV interface
            // info says so; then existing status parameters are removed and no new ones are added.
            bool ppIfDisableParamterization = submodule.port != null && submodule.port.portInfo != null && submodule.port.portInfo.ParameterizationDisallowed;
            bool pdevIfDisabledParamterization = submodule.pdev != null && submodule.pdev.interfaceInfo != null && submodule.pdev.interfaceInfo.ParameterizationDisallowed;
            bool disableParameterization = ppIfDisableParamterization || pdevIfDisabledParamterization;

            // Uses the channel lists captured at read time rather than querying the parameter set,
            // so the Submodule must come from a ReadSubmodule call against the same connector.
            bool inputSubModule = submodule.inputInfos.Count > 0 || (submodule.inputInfos.Count == 0 && submodule.outputInfos.Count == 0);
            bool outputSubModule = submodule.outputInfos.Count > 0;

            if (inputSubModule)
            {
                // Input PS
                int ioxsInputPS_ID = Import.ParamIDFactory.CreateInputID(subModuleNr, 0x800);
                if (submodule.inputPS == null && ioxs.PSInputAlways && ioxs.PSInputSupported && !disableParameterization)
                {
                    CreateIOxSType(submoduleCon.GetDeviceObject() as IDeviceObject14);
                    paramSet.AddParameter(ioxsInputPS_ID, IN_PS, AccessRight.ReadWrite, AccessRight.ReadWrite, ChannelType.Input, IOxS_TYPE); // Do not localize!
                }
                else if (submodule.inputPS != null && disableParameterization)
                {
                    paramSet.RemoveParameter(ioxsInputPS_ID);
                }
            }

            if (outputSubModule)
            {
                // Output CS
                int ioxsOutputCS_ID = Import.ParamIDFactory.CreateOutputID(subModuleNr, 0x801);
                if (submodule.outputCS == null && ioxs.CSOutputAlways && ioxs.CSOutputSupported && !disableParameterization)
                {
                    CreateIOxSType(submoduleCon.GetDeviceObject() as IDeviceObject14);
                    paramSet.AddParameter(ioxsOutputCS_ID, OUT_CS, AccessRight.ReadWrite, AccessRight.ReadWrite, ChannelType.Input, IOxS_TYPE);  // Do not localize!
                }
                else if (submodule.outputCS != null && (!ioxs.CSOutputSupported || disableParameterization))
                {
                    paramSet.RemoveParameter(ioxsOutputCS_ID);
                }
            }
        }

        /// <summary>
        /// Defines the TIOxS byte enum once per device type list and does nothing if the device or
        /// its type definitions are missing. Values are given as IEC hex literals, 16#80 for GOOD
        /// and 0 for BAD.
        /// </summary>
        private static void CreateIOxSType(IDeviceObject14 device)
        {
            if (device != null && device.TypeDefinitions != null)
            {
                ITypeList types = device.TypeDefinitions;
                ITypeEnum ta = null;

                if (!types.Types.ContainsKey("TIOxS"))
                {
                    ta = types.AddEnumType("local", "TIOxS", "std:BYTE");
                    ta.AddEnum("BAD", device.StringTable3.CreateStringRef("local", "BAD", "BAD"), "0");
                    ta.AddEnum("BAD_BY_SLOT", device.StringTable3.CreateStringRef("local", "BAD_BY_SLOT", "BAD_BY_SLOT"), "16#20");
                    ta.AddEnum("BAD_BY_DEVICE", device.StringTable3.CreateStringRef("local", "BAD_BY_DEVICE", "BAD_BY_DEVICE"), "16#40");
                    ta.AddEnum("BAD_BY_CONTROLLER", device.StringTable3.CreateStringRef("local", "BAD_BY_CONTROLLER", "BAD_BY_CONTROLLER"), "16#60");
                    ta.AddEnum("GOOD", device.StringTable3.CreateStringRef("local", "GOOD", "GOOD"), "16#80");
                }
            }
        }

        /// <summary>
        /// Updates the primary port configuration; UpdatePortConfigIntern with backup set writes
        /// the alternate slot instead.
        /// </summary>
        internal static Boolean UpdatePortConfig(IConnector slaveCon, int submoduleNr,
                string peerStationName, ushort peerPortNr, ushort peerPortSlot, ushort peerPortNameLen, uint? lineDelay, ushort? mauType)
        {
            return UpdatePortConfigIntern(slaveCon, submoduleNr, peerStationName, peerPortNr, peerPortSlot, peerPortNameLen, lineDelay, mauType, false);
        }

        internal static Boolean UpdatePortConfigIntern(IConnector slaveCon, int submoduleNr,
                string peerStationName, ushort peerPortNr, ushort peerPortSlot, ushort peerPortNameLen, uint? lineDelay, ushort? mauType, Boolean backup)
        {
            // The port data check parameter sits at the submodule config ID plus 32, or plus 33
            // for backup. The config ID plus 50 is a second anchor, so the update proceeds if
            // either it or the config itself exists.
            int id = Import.ParamIDFactory.CreateSubmoduleConfigID(submoduleNr);
            int id2 = Import.ParamIDFactory.CreateSubmoduleConfigID(submoduleNr) + 32;
            if (backup)
            {
                id2 = Import.ParamIDFactory.CreateSubmoduleConfigID(submoduleNr) + 33;
            }
            int id3 = Import.ParamIDFactory.CreateSubmoduleConfigID(submoduleNr) + 50;

            IParameterSet2 paramSet = slaveCon.HostParameterSet as IParameterSet2;
            IParameter param = paramSet.GetParameter(id);
            IParameter param3 = paramSet.GetParameter(id3);
			
			if (param != null || param3  != null)
			{
				// An empty or null peer station name with no line delay means the port check
				// should be removed rather than written.
				Boolean bRemove = string.IsNullOrEmpty(peerStationName) && !lineDelay.HasValue;
				IParameter10 param2 = paramSet.GetParameter(id2) as IParameter10;

				// will replace a unused, empty Port configuration
				string paramType = "local:" + Types.TPDPortDataCheck_V3;
				// An existing parameter of another type is removed so that it is recreated with
				// the current V3 struct type. After removal, the later struct read finds nothing
				// and no values are written, but the method still returns true.
				if (bRemove || param2 != null && param2.ParamType != paramType)
				{
					paramSet.RemoveParameter(id2);
					param2 = null;
				}

				if (param2 == null && bRemove == false)
				{
					CreatePDPortDataCheckType(slaveCon.GetDeviceObject() as IDeviceObject14);
					// The new parameter is placed in the section of the config parameter, falling
					// back to the anchor at plus 50 when the config is null, so it appears
					// alongside them.
					IParameterSection section = (param != null ? param.Section : param3.Section);
					if (section != null)
					{
						IDeviceObject14 device = slaveCon.GetDeviceObject() as IDeviceObject14;
						IStringRef ident = device.StringTable3.CreateStringRef("local", "PDPortDataCheck_Name", "PDPortConfig");
						IStringRef desc = device.StringTable3.CreateStringRef("local", "PDPortDataCheck_Desc", "");

						paramSet.AddParameter(id2, ident, desc,
							AccessRight.ReadWrite, AccessRight.ReadWrite, ChannelType.None, paramType, section);
					}
					else
						paramSet.AddParameter(id2, "PDPortConfig", AccessRight.ReadWrite, AccessRight.ReadWrite, ChannelType.None, paramType);
				}
				
				ParameterSetAdapter adapter = new ParameterSetAdapter(paramSet);
				StructParameter param2Struct = adapter.ReadStruct(id2);

				if (param2Struct.Exists)
				{
					// Peer fields and line delay need struct version 1 or higher. A freshly
					// created struct has the default version 3, so it passes. Line delay and MAU
					// type are written only when supplied, keeping earlier values otherwise.
					uint structVersion = (uint)param2Struct.ReadNumber<uint>("structVersion");
					if (structVersion >= 1)
					{
						if (lineDelay.HasValue)
						{
							param2Struct.Write("LineDelay", lineDelay);
						}
						if (mauType.HasValue)
						{
							param2Struct.Write("MAUType", mauType);
						}
						param2Struct.Write("PeerPortNr", peerPortNr);
						param2Struct.Write("PeerSlot", peerPortSlot);
						param2Struct.Write("LengthPeerPortName", peerPortNameLen);
						param2Struct.Write("PeerStationName", peerStationName);
					}
				}
				return true;
            }
            return false;
        }
		

        /// <summary>
        /// Writes only into an existing port data check struct of version 3 or higher and returns
        /// false otherwise, so UpdatePortConfigIntern must have created the struct first.
        /// </summary>
        internal static Boolean UpdatePortConfigOptions(IConnector slaveCon, int submoduleNr, 
            bool portDisabled, bool autoNegDisabled, byte DCP_Boundary, byte peerToPeer_Boundary, Boolean backup)
        {
            IParameterSet2 paramSet = slaveCon.HostParameterSet as IParameterSet2;
            int id2 = Import.ParamIDFactory.CreateSubmoduleConfigID(submoduleNr) + 32;
            if (backup)
            {
                id2 = Import.ParamIDFactory.CreateSubmoduleConfigID(submoduleNr) + 33;
            }
            ParameterSetAdapter adapter = new ParameterSetAdapter(paramSet);
            StructParameter param2Struct = adapter.ReadStruct(id2);
            if (param2Struct.Exists)
            {
                uint structVersion = (uint)param2Struct.ReadNumber<uint>("structVersion");
                if (structVersion >= 3)
                {
                    // bool.ToString gives "True" or "False"; upper-casing yields the IEC literals
                    // TRUE and FALSE, matching the FALSE default in the struct type.
                    param2Struct.Write("PortDisabled", portDisabled.ToString().ToUpper());
                    // MAUTypeMode is 1 when auto-negotiation is disabled and 0 when it is enabled.
                    param2Struct.Write("MAUTypeMode", autoNegDisabled ? 1 : 0);
                    param2Struct.Write("DCP_Boundary", DCP_Boundary);
                    param2Struct.Write("PeerToPeer_Boundary", peerToPeer_Boundary);
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// Defines the port data check struct type once per device, keyed by
        /// Types.TPDPortDataCheck_V3. Its structVersion default of 3 lets new parameters pass the
        /// version checks in both update methods.
        /// </summary>
        private static void CreatePDPortDataCheckType(IDeviceObject14 device)
        {
            if (device != null && device.TypeDefinitions != null)
            {
                ITypeList types = device.TypeDefinitions;
                ITypeStructureUnion ta = null;

                if (!types.Types.ContainsKey(Types.TPDPortDataCheck_V3))
                {
                    ta = types.AddStructureType("local", Types.TPDPortDataCheck_V3);
                    ta.AddComponent("structVersion", "std:UDINT", device.StringTable3.CreateStringRef("local", "structVersion", "structVersion"), "3");
                    ta.AddComponent("LineDelay", "std:UDINT", device.StringTable3.CreateStringRef("local", "LineDelay", "LineDelay"), "0");
                    ta.AddComponent("MAUType", "std:UINT", device.StringTable3.CreateStringRef("local", "MAUType", "MAUType"), "0");
                    ta.AddComponent("LinkState", "std:UINT", device.StringTable3.CreateStringRef("local", "LinkState", "LinkState"), "0");
                    ta.AddComponent("CheckSyncMode", "std:UINT", device.StringTable3.CreateStringRef("local", "CheckSyncMode", "CheckSyncMode"), "0");

                    ta.AddComponent("PeerPortNr", "std:UINT", device.StringTable3.CreateStringRef("local", "PeerPortNr", "PeerPortNr"), "0");
                    ta.AddComponent("PeerSlot", "std:UINT", device.StringTable3.CreateStringRef("local", "PeerSlot", "PeerSlot"), "0");
                    ta.AddComponent("LengthPeerPortName", "std:UINT", device.StringTable3.CreateStringRef("local", "LengthPeerPortName", "LengthPeerPortName"), "8");
                    ta.AddComponent("PeerStationName", "std:STRING", device.StringTable3.CreateStringRef("local", "PeerStationName", "PeerStationName"), "0");

                    ta.AddComponent("PortDisabled", "std:BOOL", device.StringTable3.CreateStringRef("local", "PortDisabled", "PortDisabled"), "FALSE");
                    ta.AddComponent("MAUTypeMode", "std:BYTE", device.StringTable3.CreateStringRef("local", "MAUTypeMode", "MAUTypeMode"), "0");
                    ta.AddComponent("DCP_Boundary", "std:BYTE", device.StringTable3.CreateStringRef("local", "DCP_Boundary", "DCP_Boundary"), "0");
                    ta.AddComponent("PeerToPeer_Boundary", "std:BYTE", device.StringTable3.CreateStringRef("local", "PeerToPeer_Boundary", "PeerToPeer_Boundary"), "0");
                }
            }
        }
    }
}
