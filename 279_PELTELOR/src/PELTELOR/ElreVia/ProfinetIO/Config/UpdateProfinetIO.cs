/*
 * Repairs the IO mapping of PROFINET device connectors when a device in the primary project is
 * updated. OnDeviceUpdating runs first. For the first used child connector that GetMatch accepts,
 * StartUpdateParameters reads the submodules and copies their level-1 input and output mapping
 * parameters into the submodules field. OnDeviceUpdated then opens the device for modification.
 * EndUpdateParameters writes the copied mappings onto the rebuilt parameter tree, removes the
 * per-index parameters left over and fixes RTClass. The submodules field is the only state carried
 * between the two events, so Updating must come before Updated for the same device, and the field
 * is cleared after use or when nothing matches.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceEditor.Util;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ProfinetIO.Data;
using PELTELOR.ElreVia.ProfinetIO.Config;
using PELTELOR.ElreVia.ProfinetIO.Import;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Device;
using System;

namespace PELTELOR.ElreVia.ProfinetIO.Config
{
    internal class UpdateProfinetIO
    {
        /// <summary>
        /// Mappings copied by StartUpdateParameters and consumed by EndUpdateParameters. Null means
        /// there is nothing to restore, and then OnDeviceUpdated does nothing.
        /// </summary>
        private List<Submodule> submodules;

        #region Events

        /// <summary>
        /// Runs before a device update. It acts only in the primary project and only when the
        /// config controller knows at least one master device GUID. The first used child connector
        /// that passes GetMatch starts the capture and ends the search, so at most one connector
        /// per device is handled.
        /// </summary>
        internal void OnDeviceUpdating(object sender, DeviceCancelEventArgs e)
        {
            int projectHandle = e.ProjectHandle;
            if (PrimaryProjectHandle == projectHandle &&
                APEnvironment.ConfigController.MasterGuids.DeviceGuids.Count > 0)
            {
                IDeviceManagerInfo deviceManagerInfo = APEnvironment.DeviceMgr.CreateInfo(projectHandle, e.ObjectGuid);
                // Only real devices are inspected; any other object falls through to clearing the
                // captured state.
                if (deviceManagerInfo.IsDevice)
                {
                    var device = deviceManagerInfo.Object as IDeviceObject;
                    foreach (IConnector con in device.Connectors)
                    {
                        if (con.ConnectorRole == ConnectorRole.Child &&
                            ConfigManager.CheckChildConnectorUsed(con) &&
                            GetMatch(device, con))
                        {
                            // Returning here skips the reset below, so the captured submodules
                            // survive until OnDeviceUpdated.
                            StartUpdateParameters(device, con);
                            return;
                        }
                    }
                }
            }
            // Reached when no connector qualifies, so stale data from an earlier device cannot be
            // applied by the next OnDeviceUpdated.
            submodules = null;
        }

        /// <summary>
        /// Runs after the update and does nothing unless OnDeviceUpdating left captured submodules.
        /// It does not call GetMatch again: it takes the first used child connector of module type
        /// 81, 82 or 84 on the updated device and restores the mapping there.
        /// </summary>
        internal void OnDeviceUpdated(object sender, DeviceEventArgs e)
        {
            int projectHandle = e.ProjectHandle;
            if (PrimaryProjectHandle == projectHandle &&
                submodules != null)
            {
                IMetaObject metaObject = null;
                bool modified = false;
                try
                {
                    // The object is taken for modification and must be handed back through
                    // SetObject in the finally block, whatever happens in between.
                    metaObject = APEnvironment.ObjectMgr.GetObjectToModify(projectHandle, e.ObjectGuid);
                    if (metaObject != null && metaObject.IsToModify)
                    {
                        var device = metaObject.Object as IDeviceObject;
                        foreach (IConnector con in device.Connectors)
                        {
                            bool match = con.ModuleType == 81 ||
                                    con.ModuleType == 82 ||
                                    con.ModuleType == 84;

                            match &= con.ConnectorRole == ConnectorRole.Child;
                            if (match && ConfigManager.CheckChildConnectorUsed(con))
                            {
                                EndUpdateParameters(device, con);
                                modified = true;
                                // Only the first qualifying connector is restored, because
                                // EndUpdateParameters clears the captured submodules.
                                break;
                            }
                        }
                    }
                }
                catch { }
                finally
                {
                    if (metaObject != null && metaObject.IsToModify)
                    {
                        // modified tells the object manager whether to keep the changes made by
                        // EndUpdateParameters. It stays false when no connector qualified or an
                        // exception was raised before it was set.
                        APEnvironment.ObjectMgr.SetObject(metaObject, modified, null);
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Handle of the engine's current primary project; both events compare the event's project
        /// handle against it.
        /// </summary>
        private static int PrimaryProjectHandle
        {
            get { return APEnvironment.Engine.Projects.PrimaryProject.Handle; }
        }

        public bool GetMatch(IDeviceObject deviceObject, IConnector con)
        {
            bool match = con.ModuleType == 81 ||
                    con.ModuleType == 82 ||
                    con.ModuleType == 84;

            match &= con.ConnectorRole == ConnectorRole.Child;
            if (match && ConfigManager.CheckPNIO2Config(con))
            {
                uint version = GetConfigVersion(con);
                match &= version < 0x03050100u;

                if (match == true)
                {
                    IDeviceIdentification id = deviceObject.DeviceIdentification;
                    // A module identification is replaced by a plain device identification with
                    // the same type, id and version before the repository lookup.
                    if (deviceObject.DeviceIdentification is IModuleIdentification)
                    {
                        id = APEnvironment.DeviceRepository.CreateDeviceIdentification(id.Type, id.Id, id.Version);
                    }
                        
                    IDeviceDescription6 descr = APEnvironment.DeviceRepository.GetDevice(id) as IDeviceDescription6;
                    if (descr != null)
                    {
                        // A description with no Custom string keeps this default and counts as
                        // having structured IO.
                        bool structuredIO = true;
                        // check str IO only for updated Devices from GSD files
                        // because in this case the import plugin version is updated (3.5.1.0)
                        if (!string.IsNullOrEmpty(descr.DeviceInfo.Custom))
                        {
                            GsdmlImport importer = GsdmlImport.Read(descr.DeviceInfo.Custom);
                            structuredIO = importer.StructuredIO;
                        }

                        bool configUpdateNeeded = (version < 0x03050100u &&
                            descr.ImportPluginVersion >= new System.Version(3, 5, 1, 0));

                        // Uses the non-short-circuit &, so both flags are required together with
                        // all the earlier checks.
                        match &= configUpdateNeeded & structuredIO;
                        return match;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Reads the connector's submodules and stores them in the submodules field. For PNIO2
        /// configurations it also copies each submodule's existing input and output mapping
        /// parameters, so EndUpdateParameters can restore them once the device tree is rebuilt.
        /// Without PNIO2 the submodules are stored without mapping lists.
        /// </summary>
        public void StartUpdateParameters(IDeviceObject deviceObject, IConnector con)
        {
            SubModuleData subModuleData = SubModuleDataFactory.CreateInstance(con);
            submodules = subModuleData.ReadSubmodules(con);

            if (ConfigManager.CheckPNIO2Config(con))
            {
                // find all mapped io
                int subModuleNr = 1;
                foreach (var subModule in submodules)
                {
                    #region INPUTS
                    // we search only for main IO mappings (level 1)
                    // the mapping for sub elements will be handled separately
                    // because they are not known here before we build the device tree
                    // (see EndUpdateParameters)
                    List<IOParameterMapping> inputMappings = new List<IOParameterMapping>();
                    // Parameter IDs are probed from index 0 upward. The scan stops at the first
                    // missing ID or after 4096 entries, so a gap ends the capture. Example: if
                    // indices 0, 1 and 2 exist and 3 does not, three input mappings are kept.
                    for (int i = 0; i < 4096; ++i)
                    {
                        int paramID = ParamIDFactory.CreateInputID(subModuleNr, i);
                        IParameter parameter = con.HostParameterSet.GetParameter(paramID);
                        if (parameter == null)
                        {
                            break;
                        }
                        IOParameterMapping ioMapping = LegacySubModuleData.CreateMappingInfo(paramID, parameter);
                        inputMappings.Add(ioMapping);
                    }
                    subModule.inputs = inputMappings;
                    #endregion

                    #region OUTPUTS
                    // same as INPUTS
                    List<IOParameterMapping> outputMappings = new List<IOParameterMapping>();
                    for (int i = 0; i < 4096; ++i)
                    {
                        int paramID = ParamIDFactory.CreateOutputID(subModuleNr, i);
                        IParameter parameter = con.HostParameterSet.GetParameter(paramID);
                        if (parameter == null)
                        {
                            break;
                        }
                        IOParameterMapping ioMapping = LegacySubModuleData.CreateMappingInfo(paramID, parameter);
                        outputMappings.Add(ioMapping);
                    }
                    subModule.outputs = outputMappings;
                    #endregion
                    ++subModuleNr;
                }
            }
        }

        /// <summary>
        /// Reads the config version stored in parameter 0x70001000 of the connector's host
        /// parameter set as an unsigned number.
        /// </summary>
        private uint GetConfigVersion(IConnector con)
        {
            ParameterSetAdapter adapter = new ParameterSetAdapter(con.HostParameterSet as IParameterSet2);
            return (uint)adapter.ReadNumber<uint>(0x70001000L);
        }

        /// <summary>
        /// Restores the captured mappings on the updated connector, clears the captured state and
        /// then repairs RTClass, for module type 81 only. It must run after StartUpdateParameters
        /// on the same device; if nothing was captured, only the RTClass step runs.
        /// </summary>
        public void EndUpdateParameters(IDeviceObject deviceObject, IConnector con)
        {
            if (submodules != null)
            {
                // upgrade to 3.5: repair mapping
                int subModuleNr = 1;
                foreach (Submodule submodule in submodules)
                {
                    // subModuleNr follows the same 1-based numbering used when the mappings were
                    // captured.
                    UpdateIOMapping(con, subModuleNr, submodule);
                    ++subModuleNr;
                }
            }
            // Cleared so that a later update event cannot apply these mappings again.
            submodules = null;

            // older device configurations need the RTClass parameter to be set manually,
            // because it is not seen when it is true by default.
            // this only affects devices with SlaveParameters node
            if (con.ModuleType == 81)
            {
                ParameterSetAdapter paramSetAdapter = new ParameterSetAdapter(con.HostParameterSet as IParameterSet2);
                var slaveParamStruct = paramSetAdapter.ReadStruct(Parameters.SlaveParameters.Id);
                if (slaveParamStruct.Exists)
                {
                    var rtClassNumber = slaveParamStruct.ReadNumber<ushort>("RTClass");
                    if (rtClassNumber.Exists)
                    {
                        // Example: a stored RTClass of 0 whose default value is "1" is rewritten
                        // to 1; with default "0" the stored 0 is left unchanged.
                        if (rtClassNumber.NumericValue == 0 && rtClassNumber.Parameter.DefaultValue != "0")
                        {
                            slaveParamStruct.Write("RTClass", 1);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Puts the captured mappings of one submodule onto the rebuilt parameters and deletes the
        /// old per-index parameters. All captured mappings land under the index-0 parameter: a
        /// single mapping goes onto that parameter itself, and several go in order onto its sub
        /// elements. Then the parameters with indices 1 up to the first missing one (at most 4095)
        /// are removed, so only index 0 remains.
        /// </summary>
        internal static void UpdateIOMapping(IConnector con, int subModuleNr, Submodule submodule)
        {
            #region INPUTS
            // inputs
            {
                // update input mapping at dimension level 1
                int paramID = ParamIDFactory.CreateInputID(subModuleNr, 0);
                var param = con.HostParameterSet.GetParameter(paramID);
                if (param != null)
                {
                    // One captured mapping means the submodule had a single level-1 parameter
                    // before the update.
                    if (submodule.inputs.Count == 1)
                    {
                        SubModuleData2.ApplyIOMapping(param, submodule.inputs[0]);
                        ApplySubElementIOMappings(param, submodule.inputs[0]);
                    }
                    else if (param.HasSubElements)
                    {
                        // The mapping captured at index i goes to sub element i of the index-0
                        // parameter.
                        int i = 0;
                        foreach (var ioMap in submodule.inputs)
                        {
                            var subParam = param.SubElements[i];
                            SubModuleData2.ApplyIOMapping(subParam, ioMap);
                            ApplySubElementIOMappings(subParam, ioMap);
                            ++i;
                        }
                    }
                }

                // remove parameters
                for (int i = 1; i < 4096; ++i)
                {
                    paramID = ParamIDFactory.CreateInputID(subModuleNr, i);
                    var oldParam = con.HostParameterSet.GetParameter(paramID);
                    if (oldParam == null)
                    {
                        break;
                    }

                    // remove parameter for every other dimension (we have flatten out all)
                    con.HostParameterSet.RemoveParameter(paramID);
                }
            }
            #endregion

            #region OUTPUTS
            // outputs
            {
                // get params of module
                int paramID = ParamIDFactory.CreateOutputID(subModuleNr, 0);
                var param = con.HostParameterSet.GetParameter(paramID);
                if (param != null)
                {
                    if (submodule.outputs.Count == 1)
                    {
                        SubModuleData2.ApplyIOMapping(param, submodule.outputs[0]);
                        ApplySubElementIOMappings(param, submodule.outputs[0]);
                    }
                    else if (param.HasSubElements)
                    {
                        int i = 0;
                        foreach (var ioMap in submodule.outputs)
                        {
                            var subParam = param.SubElements[i];
                            SubModuleData2.ApplyIOMapping(subParam, ioMap);
                            ApplySubElementIOMappings(subParam, ioMap);
                            ++i;
                        }
                    }
                }

                // remove old mapping
                for (int i = 1; i < 4096; ++i)
                {
                    paramID = ParamIDFactory.CreateOutputID(subModuleNr, i);
                    var oldParam = con.HostParameterSet.GetParameter(paramID);
                    if (oldParam == null)
                    {
                        // there are no other parameters
                        break;
                    }

                    con.HostParameterSet.RemoveParameter(paramID);
                }
            }
            #endregion
        }

        /// <summary>
        /// Applies the sub-element mappings stored in ioMapping to the direct sub elements of
        /// dataElement, matching by position. Every child mapping whose index equals a sub
        /// element's position is applied to it, in the order of subElementMappings.Values. Sub
        /// elements with no matching child mapping are left unchanged, and only one level below
        /// dataElement is handled.
        /// </summary>
        internal static void ApplySubElementIOMappings(IDataElement dataElement, IOParameterMapping ioMapping)
        {
            if (dataElement.HasSubElements)
            {
                int subParamIndex = 0;
                foreach (IDataElement subParam in dataElement.SubElements)
                {
                    //  foreach io map sub element select the right sub param
                    foreach (IOParameterMapping childMapping in ioMapping.subElementMappings.Values)
                    {
                        if (childMapping.index == subParamIndex)
                        {
                            SubModuleData2.ApplyIOMapping(subParam, childMapping);
                        }
                    }

                    ++subParamIndex;
                }
            }
        }

        /// <summary>
        /// Accepts every merge without changing anything.
        /// </summary>
        public bool MergeParameter(IParameterSet paramset, IParameter oldparam, IParameter newparam)
        {
            return true;
        }

        public bool AddParameter(IParameterSet paramset, IParameter newparam)
        {
            // must return true to give the active manager a chance to replace and add individual parameters (see end update parameters)
            return true;
        }
    }
}
