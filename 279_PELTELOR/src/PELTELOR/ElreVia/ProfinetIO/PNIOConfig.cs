/*
 * Root of a PROFINET IO configuration, holding the controller's own data and the list of slave
 * devices, each of which holds submodules directly and inside modules. UpdateIndex flattens that
 * tree into a GUID lookup, GetParent walks it to find the owner of a node, and FindDevice searches
 * the controller and its slaves by station name. CalcIOLenght adds up the IO data lengths that the
 * configuration manager reports for the included nodes. It skips excluded nodes and, for a slave's
 * own internal and direct submodules, those whose interface or port forbids parameterization.
 * slaveDevices must be set before these walks, because only IsIRT checks it for null.
 */
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Logging;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Objects.AddStructure;
using PELTELOR.ElreVia.Core.Search;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.ObjectsWin;
using PELTELOR.ElreVia.ProfinetIO.Config;
using PELTELOR.ElreVia.ProfinetIO.ConfigControls;
using PELTELOR.ElreVia.ProfinetIO.OnlineStatus;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.ProfinetIO
{
    class PNIOConfig : PNDevice
    {
        internal ConfigOptions configOptions = new ConfigOptions();

        internal Data.MasterConfig masterConfig;
        internal List<SlaveConfig> slaveDevices;
        internal List<MRP_DomainConfig> domainConfigs = new List<MRP_DomainConfig>();
        internal List<Data.PDevConfig> pdevsR = new List<Data.PDevConfig>();

        /// <summary>
        /// GUID lookup over the controller, slaves, modules and submodules. Only UpdateIndex fills
        /// it, so after the tree changes it is out of date until UpdateIndex runs again.
        /// </summary>
        internal Dictionary<Guid, PNIODevice> index = new Dictionary<Guid, PNIODevice>();

        internal DiagManager diagManager;

        internal bool needInit;

        internal bool IsPlcRedundancyActive = false;

        internal uint refreshCount = 0;

        internal bool treeView = true;

        internal List<TopologyNodeKey> expandedNodes = null; // List to save the expandation status of the topology nodes in the devices list view

        internal PNIOConfig()
        {
        }

        // IPNDevice
        public override Data.IPNIODeviceIdentificationBase PNIODeviceID
        {
            get
            {
                return masterConfig;
            }
        }

        internal override string StationName
        {
            get
            {
                return masterConfig.StationName;
            }
        }

        internal override bool IsIRT
        {
            get
            {
                // Returns true as soon as any slave is IRT. With no slave list, or with no IRT
                // slave, the controller is not IRT.
                if (slaveDevices != null)
                {
                    foreach (SlaveConfig slaveConfig in slaveDevices)
                    {
                        if (slaveConfig.IsIRT)
                            return true;
                    }
                }

                return false;
            }
        }
        
        internal ConfigManager.IODataLen CalcIOLenght()
        {
            ConfigManager.IODataLen ioLen = new ConfigManager.IODataLen();

            // Slaves with exclude set add nothing. The others are summed, and an empty list
            // returns a fresh IODataLen.
            foreach (SlaveConfig slaveDevice in slaveDevices.FindAll(s => { return !s.exclude; })) //exclude
            {
                ConfigManager.IODataLen len = CalcIOLenght(slaveDevice);
                ioLen += len;
            }

            return ioLen;
        }

        internal ConfigManager.IODataLen CalcIOLenght(SlaveConfig slaveDevice)
        {
            ConfigManager manager = APEnvironment.ConfigController.ConfigManager;
            // Collects the submodules whose parameterization is disallowed. They are matched later
            // by subslot number only, so any other submodule with the same subslot number is
            // dropped as well.
            List<Data.Submodule> disallowed = new List<Data.Submodule>();

            //first analyze disallowed
            foreach (Data.PDevConfig pDev in slaveDevice.pdevs)
            {
                if (pDev.interfaceInfo != null && pDev.interfaceInfo.ParameterizationDisallowed)
                    disallowed.Add(pDev.interfaceSubmodule);

                foreach (Data.PortData port in pDev.ports)
                {
                    if (port.portInfo != null && port.portInfo.ParameterizationDisallowed)
                    {
                        // Uses the port's internal submodule first and falls back to the submodule
                        // held in its port submodule entry.
                        if (port.internalSubmodule != null)
                            disallowed.Add(port.internalSubmodule);
                        else if (port.portSubmodule.submodule != null)
                            disallowed.Add(port.portSubmodule.submodule);
                    }
                }
            }

            //internal submodules
            List<Data.Submodule> internalSubmodules =
                slaveDevice.internalSubmodules.FindAll(s => { return !disallowed.Exists(d => s.subslotNumber == d.subslotNumber); });

            // Internal submodules are measured as one list, while direct and module submodules are
            // measured one at a time and added up.
            ConfigManager.IODataLen intLen = manager.GetIODataLen(internalSubmodules); // internalSubmodules as IO device

            //submodules
            ConfigManager.IODataLen subLen = new ConfigManager.IODataLen();

            foreach (SubmoduleConfig submoduleDevice in slaveDevice.submoduleDevices.FindAll(s => { return s.exclude == false; }))
            {
                List<Data.Submodule> submodules = new List<Data.Submodule>();
                // A disallowed submodule leaves the list empty before the call.
                if (!disallowed.Exists(d => submoduleDevice.submodule.subslotNumber == d.subslotNumber))
                    submodules.Add(submoduleDevice.submodule);                
                ConfigManager.IODataLen len = manager.GetIODataLen(submodules);
                subLen += len;
            }

            //modules
            ConfigManager.IODataLen modLen = new ConfigManager.IODataLen();

            foreach (ModuleConfig moduleDevice in slaveDevice.moduleDevices.FindAll(m => { return m.exclude == false; }))
            {
                // internalSubmodules as IO device
                ConfigManager.IODataLen iLen = manager.GetIODataLen(moduleDevice.internalSubmodules); 
                modLen += iLen;

                foreach (SubmoduleConfig submoduleDevice in moduleDevice.submoduleDevices.FindAll(s => { return !s.exclude; }))
                {
                    List<Data.Submodule> submodules = new List<Data.Submodule>();
                    submodules.Add(submoduleDevice.submodule);

                    ConfigManager.IODataLen len = manager.GetIODataLen(submodules);
                    modLen += len;
                }
            }

            // The result is internal plus direct submodules plus modules, combined through the
            // IODataLen += operator.
            ConfigManager.IODataLen ioLen = intLen;
            ioLen += subLen;
            ioLen += modLen;

            return ioLen;
        }

        internal void UpdateIndex()
        {
            // Clearing first drops entries for removed nodes. Because the indexer assigns, a
            // duplicate GUID keeps the last node seen instead of throwing.
            this.index.Clear();
            this.index[guid] = this;

            foreach (SlaveConfig slaveConfig in this.slaveDevices)
            {
                this.index[slaveConfig.guid] = slaveConfig;
                foreach (SubmoduleConfig subModuleConfig in slaveConfig.submoduleDevices)
                {
                    this.index[subModuleConfig.guid] = subModuleConfig;
                }

                foreach (ModuleConfig moduleConfig in slaveConfig.moduleDevices)
                {
                    this.index[moduleConfig.guid] = moduleConfig;
                    foreach (SubmoduleConfig subModuleConfig in moduleConfig.submoduleDevices)
                    {
                        this.index[subModuleConfig.guid] = subModuleConfig;
                    }
                }
            }
        }

        internal PNIODevice GetParent(Guid guid)
        {
            // Searches depth-first in slave order. A slave's parent is this controller, a direct
            // submodule's or module's parent is its slave, and a module submodule's parent is its
            // module. The controller's own GUID and unknown GUIDs give null.
            foreach (SlaveConfig slaveConfig in this.slaveDevices)
            {
                if (slaveConfig.guid == guid)
                    return this;

                foreach (SubmoduleConfig subModuleConfig in slaveConfig.submoduleDevices)
                {
                    if (subModuleConfig.guid == guid)
                        return slaveConfig;
                }

                foreach (ModuleConfig moduleConfig in slaveConfig.moduleDevices)
                {
                    if (moduleConfig.guid == guid)
                        return slaveConfig;

                    foreach (SubmoduleConfig subModuleConfig in moduleConfig.submoduleDevices)
                    {
                        if (subModuleConfig.guid == guid)
                            return moduleConfig;
                    }
                }
            }

            return null;
        }

        internal PNDevice FindDevice(string peerStationName)
        {
            // Builds a temporary list with the controller first and then its slaves, so the
            // controller wins if both share a station name.
            List<PNDevice> all = new List<PNDevice>();

            all.Add(this);
            all.AddRange(slaveDevices);

            // The comparison ignores case and culture and returns the first match, or null when
            // nothing matches. A null station name only matches another null.
            return all.Find(x => { return string.Equals(x.StationName, peerStationName, StringComparison.InvariantCultureIgnoreCase); });
        }
    }
}
