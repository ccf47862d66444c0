/*
 * Resets PROFINET record data to its default values when a device update changes the module or
 * submodule it belongs to, and posts a warning for each reset. StartUpdateParameters runs first.
 * For a used child connector in the primary project whose PNIO2 config version is 0x03050100 or
 * higher, it looks the device up in the PN configuration, keeps the module and submodule list as
 * they were before the update, and sets check. EndUpdateParameters then compares the updated
 * connector with that snapshot, record by record. The fields module, internalSubmodules and check
 * carry the snapshot between the two calls, so both must be called in that order for the same
 * connector.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceEditor.Util;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ProfinetIO.Data;
using PELTELOR.ElreVia.ProfinetIO.Config;
using PELTELOR.ElreVia.ProfinetIO.Import;
using PELTELOR.ElreVia.ProfinetIO.Util;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditor;

namespace PELTELOR.ElreVia.ProfinetIO.Config
{
    /// <summary>
    /// Callbacks for a device parameter update; MergeParameter and AddParameter both return true,
    /// so the update itself goes ahead unchanged.
    /// </summary>
    [TypeGuid("{5221D3DC-F7F0-4551-9662-5E09BAE29D50}")]
    internal class UpdateProfinetRecordData : IUpdateDeviceParametersFactory
    {
        private int moduleType;
        /// <summary>
        /// Module of the device before the update; for module types 81 and 82, its identNr is
        /// compared with the module loaded afterwards.
        /// </summary>
        private Module module;
        /// <summary>
        /// Set by StartUpdateParameters only when the device was found in the configuration index;
        /// while it is false, EndUpdateParameters does nothing.
        /// </summary>
        private bool check;

        public bool AddParameter(IParameterSet paramset, IParameter newparam)
        {
            return true;
        }

        /// <summary>
        /// Compares the connector after the update with the snapshot. For module type 84 the module
        /// always counts as matching; for 81 and 82 the saved module's identNr must equal the one
        /// loaded now; other module types are left alone. A record is reset to the default of its
        /// RecordData element, written as a hex byte array, with a warning, when any of three
        /// checks fails: the module matches, the saved submodule has the same subslot, identNr and
        /// api, and the record index at that position is unchanged.
        /// </summary>
        public void EndUpdateParameters(IDeviceObject deviceObject, IConnector connector)
        {
            if (!check)
                return;

            bool match = false;
            if (connector.ModuleType == 84)
            {
                match = true;
            }
            else if (connector.ModuleType == 82 ||
                    connector.ModuleType == 81)
            {
                Module other = ModuleData.LoadModule(connector);
                match = module != null && module.identNr == other.identNr;
            }
            else
            {
                return;
            }

            SubModuleData subModuleData = SubModuleDataFactory.CreateInstance(connector);
            List<Submodule> allSubmodules = subModuleData.ReadSubmodules(connector);
            foreach (Submodule subModule in allSubmodules)
            {
                // Saved submodules are found by submoduleNr. A submodule with no saved counterpart
                // is skipped, so its records are kept.
                Submodule submoduleSaved = internalSubmodules.Find(delegate (Submodule s) { return s.submoduleNr == subModule.submoduleNr; });
                bool validSubmodule = submoduleSaved != null && submoduleSaved.subslotNumber == subModule.subslotNumber &&
                                        submoduleSaved.identNr == subModule.identNr && submoduleSaved.api == subModule.api;
                int i = 0;
                foreach (var record in subModule.recordData)
                {
                    // Records beyond the number saved for the submodule are kept. Example: with
                    // saved indices 100, 101 and new indices 100, 102, 103, the first record is
                    // kept if module and submodule match, the second is reset and the third is
                    // left alone.
                    if (submoduleSaved != null && i < submoduleSaved.recordData.Count)
                    {
                        RecordData recordSaved = submoduleSaved.recordData[i];
                        bool validRecord = recordSaved.index == record.index;
                        if (!(match && validSubmodule && validRecord))
                        {
                            int paramID = ParamIDFactory.CreateRecordDataID(subModule.submoduleNr, i);
                            IParameter parameter = connector.HostParameterSet.GetParameter(paramID);
                            if (parameter != null)
                            {
                                IDataElement param = parameter["RecordData"];
                                if (param != null)
                                {
                                    bool error = false;

                                    // we use the default value because this data is read only parameter and has no dialog control!
                                    byte[] array = ParamUtil.CreateNumericArray<byte>(param.DefaultValue, out error);
                                    // the RecordData value is a hex-bytes-string
                                    param.Value = FormatUtil.CreateIECArrayHex(array);

                                    // report update
                                    var warningUpdatedRevertedSettings = Strings.WarningUpdatedRevertedSettings;
                                    // One warning is posted per reset record, attached to the
                                    // device object.
                                    var compileError = new CompileError(CompileErrorSource.UpdateProfinetRecordData, warningUpdatedRevertedSettings, Severity.Warning,
                                                                            deviceObject.MetaObject.ObjectGuid, 0);
                                    APEnvironment.MessageStorage.AddMessage(ProfinetMessageCategory.Instance, compileError);
                                }
                            }
                        }
                    }
                    ++i;
                }
            }
        }

        /// <summary>
        /// Accepts child connectors of module type 81, 82 or 84 whose device belongs to the primary
        /// project, has a PNIO2 configuration and has a config version of 0x03050100 or higher.
        /// This is the opposite version range from the IO mapping repair in UpdateProfinetIO.
        /// Returns false when there is no primary project; a device without a meta object is
        /// compared using handle -1.
        /// </summary>
        public bool GetMatch(IDeviceObject deviceObject, IConnector connector)
        {
            bool match = connector.ModuleType == 81 ||
                    connector.ModuleType == 82 ||
                    connector.ModuleType == 84;

            match &= connector.ConnectorRole == ConnectorRole.Child;

            if (match)
            {
                // check project
                var primaryProject = APEnvironment.Engine.Projects.PrimaryProject;
                if (primaryProject != null)
                {
                    int ownerProjectHandle = deviceObject.MetaObject != null ? deviceObject.MetaObject.ProjectHandle : -1;
                    match &= primaryProject.Handle == ownerProjectHandle;
                    if (match == true)
                    {
                        // check config
                        match &= ConfigManager.CheckPNIO2Config(connector);
                        if (match == true)
                        {
                            uint version = GetConfigVersion(connector);
                            match &= version >= 0x03050100u;
                        }
                    }
                }
                else
                {
                    match = false;
                }
            }

            return match;
        }


        public bool MergeParameter(IParameterSet paramset, IParameter oldparam, IParameter newparam)
        {
            return true;
        }

        /// <summary>
        /// Resets the snapshot, then fills it only for matching, used connectors whose device is in
        /// the index of the PN configuration found for it. What is saved depends on the
        /// configuration node: a slave or module keeps its own module and submodule list, while a
        /// submodule keeps its parent's module and a list holding only itself.
        /// </summary>
        public void StartUpdateParameters(IDeviceObject deviceObject, IConnector connector)
        {
            check = false;
            moduleType = connector.ModuleType;
            module = null;
            if (GetMatch(deviceObject, connector))
            {
                if (!ConfigManager.CheckChildConnectorUsed(connector))
                {
                    return;
                }

                int ownerProjectHandle = deviceObject.MetaObject.ProjectHandle;
                Guid guid = deviceObject.MetaObject.ObjectGuid;
                PNIOConfig config = APEnvironment.ConfigController.FindPNConfigByDevice(ownerProjectHandle, guid);
                if (config != null)
                {
                    PNIODevice pnioDevice = null;
                    if (config.index.TryGetValue(guid, out pnioDevice))
                    {
                        SlaveConfig slave = null;
                        // This local variable shadows the module field, so the field is written
                        // through this.module.
                        ModuleConfig module = null;

                        if (pnioDevice is SlaveConfig)
                        {
                            slave = pnioDevice as SlaveConfig;
                            this.module = slave.module;
                            internalSubmodules = slave.internalSubmodules;
                        }
                        else if (pnioDevice is ModuleConfig)
                        {
                            module = pnioDevice as ModuleConfig;
                            slave = config.GetParent(module.guid) as SlaveConfig;
                            this.module = module.module;
                            internalSubmodules = module.internalSubmodules;
                        }
                        else if (pnioDevice is SubmoduleConfig)
                        {
                            SubmoduleConfig subConfig = pnioDevice as SubmoduleConfig;
                            PNIODevice parent = config.GetParent(subConfig.guid);
                            if (parent is ModuleConfig)
                            {
                                module = parent as ModuleConfig;
                                slave = config.GetParent(module.guid) as SlaveConfig;
                                this.module = module.module;
                            }
                            else if (parent is SlaveConfig)
                            {
                                slave = parent as SlaveConfig;
                                this.module = slave.module;
                            }
                            // If the parent is neither a module nor a slave, this.module stays
                            // null, and for module types 81 and 82 EndUpdateParameters then treats
                            // the module as changed.
                            internalSubmodules = new System.Collections.Generic.List<Submodule>();
                            internalSubmodules.Add(subConfig.submodule);
                        }
                        check = true;
                    }
                }
            }
        }

        /// <summary>
        /// Reads the same config version parameter as UpdateProfinetIO does.
        /// </summary>
        private uint GetConfigVersion(IConnector con)
        {
            ParameterSetAdapter adapter = new ParameterSetAdapter(con.HostParameterSet as IParameterSet2);
            return (uint)adapter.ReadNumber<uint>(0x70001000L);
        }

        /// <summary>
        /// Submodules as they were before the update; StartUpdateParameters replaces this list for
        /// slave, module and submodule nodes.
        /// </summary>
        private List<Submodule> internalSubmodules = new List<Submodule>();
    }
}
