/*
 * Turns a flat list of project-handle and object-GUID pairs into diagnosis acknowledgements sent
 * to PROFINET devices. ExecuteBatchPN parses and filters the pairs, in recursive mode drops
 * entries whose parent is also selected, then calls AckDiag once for each remaining object.
 * AckDiag works out the owning device, the slot, the subslot and the acknowledge scope for the
 * object, then sends one ACK_DIAG service through the shared ProfinetServices instance and closes
 * it afterwards. Nothing happens when no PROFINET configuration exists.
 */
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ProfinetIO.Config;
using PELTELOR.ElreVia.ProfinetIO.OnlineServices;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ProfinetIO.OnlineStatus
{
    internal class AckDiagService
    {
        /// <summary>
        /// Values for the request's Options field; 0 is sent when no scope applies, which means
        /// non-recursive mode or a selected submodule.
        /// </summary>
        private const uint ACK_ALL_BY_MODULE = 1;
        private const uint ACK_ALL_BY_DEVICE = 2;
        private const uint ACK_ALL_BY_IO_CONTROLLER = 3;

        /// <summary>
        /// One service object is shared by every AckDiag call; its address and master GUID are
        /// overwritten on each call and it is closed after each send.
        /// </summary>
        private readonly ProfinetServices _service = new ProfinetServices();
 
        /// <summary>
        /// The arguments alternate handle and GUID, so {"1", guidA, "1", guidB} yields two entries.
        /// Pairs that fail to parse, or that name no existing object, are dropped without notice.
        /// </summary>
        internal void ExecuteBatchPN(string[] arguments, bool recursive)
        {
            if (APEnvironment.ConfigController.PNConfigs.Count > 0)
            {
                LDictionary<Guid, int> guidsAndProjectHandles = new LDictionary<Guid, int>();
                for (int i = 0; i < arguments.Length; i += 2)
                {
                    Guid guid;
                    int projectHandle;

                    if (int.TryParse(arguments[i], out projectHandle) && Guid.TryParse(arguments[i + 1], out guid))
                    {
                        if (APEnvironment.ObjectMgr.ExistsObject(projectHandle, guid))
                        {
                            guidsAndProjectHandles.Add(guid, projectHandle);
                        }
                    }
                }

                // In recursive mode an object is kept only when its direct parent is not itself
                // selected, because acknowledging that parent recursively already covers it.
                // Example: selecting a device and one of its modules keeps only the device. Only
                // the immediate parent is compared.
                LDictionary<Guid, int> determinedGuidsAndProjectHandles = new LDictionary<Guid, int>();
                if (recursive)
                {
                    foreach (KeyValuePair<Guid, int> guidAndProjectHandle in guidsAndProjectHandles)
                    {
                        int projectHandle = guidAndProjectHandle.Value;
                        Guid guid = guidAndProjectHandle.Key;

                        PNIOConfig pnConfig = APEnvironment.ConfigController.FindPNConfigByDevice(projectHandle, guid);
                        PNIODevice pnDevice = null;
                        if (pnConfig != null && pnConfig.index.TryGetValue(guid, out pnDevice))
                        {
                            PNIODevice parentSel = pnConfig.GetParent(pnDevice.guid);
                            if (parentSel == null || !guidsAndProjectHandles.ContainsKey(parentSel.guid))
                            {
                                determinedGuidsAndProjectHandles[pnDevice.guid] = pnDevice.projectHandle;
                            }
                        }
                    }
                }
                else
                {
                    // Non-recursive mode reuses the parsed dictionary as it is, so every valid
                    // selection is acknowledged on its own.
                    determinedGuidsAndProjectHandles = guidsAndProjectHandles;
                }

                foreach (KeyValuePair<Guid, int> guidAndProjectHandle in determinedGuidsAndProjectHandles)
                {
                    int projectHandle = guidAndProjectHandle.Value;
                    Guid guid = guidAndProjectHandle.Key;

                    // The configuration is looked up again here because the non-recursive path
                    // never resolved it; objects missing from the configuration index are skipped.
                    PNIOConfig pnConfig = APEnvironment.ConfigController.FindPNConfigByDevice(projectHandle, guid);
                    if (pnConfig != null)
                    {
                        PNIODevice pnDevice = null;
                        if (pnConfig.index.TryGetValue(guid, out pnDevice))
                        {
                            AckDiag(pnConfig, pnDevice, recursive);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Resolves the owning slave and the module definition that supplies the slot, based on the
        /// object's type. A submodule's parent may be a module or the slave itself; for a submodule
        /// only its own entry is kept, and that entry later supplies the subslot.
        /// </summary>
        public void AckDiag(PNIOConfig pnConfig, PNIODevice pnDevice, bool recursive)
        {
            try
            {
                SlaveConfig slave = null;
                ModuleConfig module = null;
                PELTELOR.ElreVia.ProfinetIO.Data.Module moduleDef = null;
                List<PELTELOR.ElreVia.ProfinetIO.Data.Submodule> submodules = null;

                uint Options = 0;

                if (pnDevice is SlaveConfig)
                {
                    slave = pnDevice as SlaveConfig;
                    moduleDef = slave.module;
                    submodules = slave.internalSubmodules;
                }
                else if (pnDevice is ModuleConfig)
                {
                    module = pnDevice as ModuleConfig;
                    slave = pnConfig.GetParent(module.guid) as SlaveConfig;
                    moduleDef = module.module;
                    submodules = module.internalSubmodules;
                }
                else if (pnDevice is SubmoduleConfig)
                {
                    SubmoduleConfig submodule = pnDevice as SubmoduleConfig;
                    PNIODevice parent = pnConfig.GetParent(submodule.guid);
                    if (parent is ModuleConfig)
                    {
                        module = parent as ModuleConfig;
                        slave = pnConfig.GetParent(module.guid) as SlaveConfig;
                        moduleDef = module.module;
                    }
                    else if (parent is SlaveConfig)
                    {
                        slave = parent as SlaveConfig;
                        moduleDef = slave.module;
                    }

                    submodules = new List<PELTELOR.ElreVia.ProfinetIO.Data.Submodule>();
                    submodules.Add(submodule.submodule);
                }

                // The target address is the owning slave's IP; when the selection is the
                // controller configuration itself, the master's IP is used instead.
                if (slave != null)
                {
                    _service.SlaveAddress = IPTool.ConvertIPBytes(slave.slaveCom.IPAddress);
                }
                else if (pnDevice is PNIOConfig)
                {
                    _service.SlaveAddress = IPTool.ConvertIPBytes(pnConfig.masterConfig.IPAddress);
                }
                _service.MasterGuid = pnConfig.guid;


                // Scope by type: slave gives ACK_ALL_BY_DEVICE (2), module gives ACK_ALL_BY_MODULE
                // (1), controller gives ACK_ALL_BY_IO_CONTROLLER (3); a submodule keeps 0.
                if (recursive)
                {
                    if (pnDevice is SlaveConfig)
                    {
                        Options = ACK_ALL_BY_DEVICE;
                    }
                    else if (pnDevice is ModuleConfig)
                    {
                        Options = ACK_ALL_BY_MODULE;
                    }
                    else if (pnDevice is PNIOConfig)
                    {
                        Options = ACK_ALL_BY_IO_CONTROLLER;
                    }
                }

                // Example: a submodule at slot 3, subslot 2 gives Slot 3 and Subslot 2; a module
                // at slot 3 gives Slot 3 and Subslot 0. For the controller there is no module
                // definition, so Slot is not set.
                PELTELOR.ElreVia.ProfinetIO.OnlineServices.AckDiagCommand ackDiagCmd = new PELTELOR.ElreVia.ProfinetIO.OnlineServices.AckDiagCommand();
                ackDiagCmd.API = 0;
                if (moduleDef != null)
                    ackDiagCmd.Slot = moduleDef.slotNumber;
                ackDiagCmd.Subslot = 0;
                if (pnDevice is SubmoduleConfig && submodules != null && submodules.Count > 0)
                    ackDiagCmd.Subslot = submodules[0].subslotNumber;
                ackDiagCmd.Options = Options;


                _service.SendProfinetService(ProfinetOnlineService.ServicType.ACK_DIAG, ackDiagCmd, ackDiagCmd.Write, ackDiagCmd.Read);
            }
            catch (Exception exc)
            {
                throw exc;
            }
            finally
            {
                // Runs even when sending throws, so the shared service is closed after every call.
                _service.CloseService();
            }
        }

        /// <summary>
        /// Completion handler: it reads the reply when the async state is a ProfinetOnlineService,
        /// then closes the shared service.
        /// </summary>
        public void AckDiagServiceFinished(IAsyncResult result)
        {
            AckDiagCommand answerData = null;
            if (result != null)
            {
                ProfinetOnlineService profinetService = result.AsyncState as ProfinetOnlineService;
                if (profinetService != null)
                {
                    answerData = profinetService.service as AckDiagCommand;
                }
            }

            if (_service != null)
            {
                _service.CloseService();
            }
            return;
        }
    }
}
