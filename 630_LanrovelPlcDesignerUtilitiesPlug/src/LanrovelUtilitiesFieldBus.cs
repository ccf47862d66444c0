using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.DeviceObject;

namespace Lanrovel.PlcDesigner.Utilities.Plugin
{
    internal class LanrovelUtilitiesFieldBus : Contracts.ILanrovelUtilitiesFieldBus
    {
        #region INTERNAL MEMBERS

        /// <summary>
        /// Parameter IDs read from the connector host parameter sets. The numbering must match the
        /// device descriptions.
        /// </summary>
        private const long CanSlaveNodeIdParmaid = 0x00000001;
        private const long CanMasterNetidParid = 0x00000002;
        private const long EtcMasterNetidParid = 0x80000000;
        private const long LesSlaveHideStartupParid = 0x80003000;
        private const long LesSlaveOrgGuidParid = 0x80003001;

        #endregion ENDOF INTERNAL MEMBERS

        #region INTERFACE DEFINITIONS

        public long ParamIdEtcMasterCycleTime
        {
            get
            {
                return 0x30005000;
            }
        }

        /// <summary>
        /// Parameter ID for master control mode
        /// </summary>
        public long ParamIdMasterControlMode
        {
            get
            {
                return 0x80001000;
            }
        }

        /// <summary>
        /// Get the bus master matching to a given slave connector.
        /// <param name="conSlave">Connector of a CAN slave device.</param>
        /// <returns>Connector of the corresponding bus master. Can be null because no parent is a master.</returns>
        /// </summary>
        public IConnector GetFieldBusMaster(IConnector conSlave)
        {
            IConnector conMaster = null;
            IIoModuleIterator iterator = ((IConnector9)conSlave).CreateModuleIterator();
            // Walks toward the root and stops at the first non-connector node, so a master can
            // only be found through a continuous chain of connectors.
            while (iterator.MoveToParent())
            {
                IIoModule mod = iterator.Current;
                bool bIsConnector = mod.IsConnector;
                if (bIsConnector)
                {
                    using (IIoModuleEditorHelper helper = mod.CreateEditorHelper())
                    {
                        conMaster = helper.GetConnector(false);

                        // Only list-role connectors (the parent side of a bus) of a CAN, PROFIBUS
                        // or EtherCAT master qualify.
                        if (conMaster != null && conMaster != null && conMaster.ConnectorRole == ConnectorRole.Parent)
                        {
                            if (conMaster.ModuleType == APEnvironment.LanrovelUtilities.DeviceTypeNumbers.CanMaster ||
                                conMaster.ModuleType == APEnvironment.LanrovelUtilities.DeviceTypeNumbers.ProfiBusMaster ||
                                conMaster.ModuleType == APEnvironment.LanrovelUtilities.DeviceTypeNumbers.EtherCatMaster)
                            {
                                return conMaster;
                            }
                        }
                    }
                }
                else
                {
                    return null;
                }
            }
            return null;
        }

        /// <summary>
        /// Get CAN interface network number of master connector.
        /// <param name="conCanMaster">Can master connector.</param>
        /// <returns>The Can network number. -1 if no network number could be found.</returns>
        /// </summary>
        public int GetCanInterfaceNetworkNumber(IConnector conCanMaster)
        {
            IParameter canId = conCanMaster.HostParameterSet.GetParameter(CanMasterNetidParid);
            if (canId == null)
            {
                return -1;
            }

            int networkNr = -1;
            // When the value does not parse, TryParse sets the result to 0, not -1, so a malformed
            // parameter yields network number 0.
            int.TryParse(canId.Value, out networkNr);

            return networkNr;
        }

        /// <summary>
        /// Get ETC interface network number of master connector.
        /// <param name="conEtcMaster">Ethercat master connector..</param>
        /// <returns>The network number. -1 if no network number could be found.</returns>
        /// </summary>
        public int GetEtcInterfaceNetworkNumber(IConnector conEtcMaster)
        {
            IParameter canId = conEtcMaster.HostParameterSet.GetParameter(EtcMasterNetidParid);
            if (canId == null)
            {
                return -1;
            }

            int networkNr = -1;
            int.TryParse(canId.Value, out networkNr);

            return networkNr;
        }

        /// <summary>
        /// Get the node address of a given CAN slave device connector .
        /// <param name="conCanSlave">Can slave connector.</param>
        /// <returns>Nodeaddress. -1 if no node address could be found.</returns>
        /// </summary>
        public int GetNodeAddressFromCanSlave(IConnector conCanSlave)
        {
            IParameter canId = conCanSlave.HostParameterSet.GetParameter(CanSlaveNodeIdParmaid);
            if (canId == null)
            {
                return -1;
            }

            int nodeAddress = -1;
            // As above, a non-numeric value returns 0, not -1.
            int.TryParse(canId.Value, out nodeAddress);

            return nodeAddress;
        }

        /// <summary>
        /// Get the node address of a given CAN slave device.
        /// <param name="devSlave">Can slave device.</param>
        /// <returns>Nodeaddress. -1 if no node address could be found.</returns>
        /// </summary>
        public int GetNodeAddressFromCanSlave(IDeviceObject devSlave)
        {
            int nodeAddress = -1;
            foreach (IConnector con in devSlave.Connectors)
            {
                IParameter canId = con.HostParameterSet.GetParameter(CanSlaveNodeIdParmaid);
                if (canId != null)
                {
                    // Takes the first connector whose parameter parses. If a parse fails,
                    // nodeAddress is reset to 0, so a device whose only value is malformed returns
                    // 0 and not -1.
                    if (int.TryParse(canId.Value, out nodeAddress))
                    {
                        break;
                    }
                }
            }
            return nodeAddress;
        }

        /// <summary>
        /// Get the node address of a given EtherCAT slave node device.
        /// <param name="devMaster">Etc master device containing the slave.</param>
        /// <param name="devSlave">Etc slave device.</param>
        /// <returns>Node address, counted from 1001 by the position of the slave below the master.</returns>
        /// </summary>
        public int GetNodeAddressFromEtcSlave(IDeviceObject devMaster, IDeviceObject devSlave)
        {
            int nodeAddress = 1001;

            List<Contracts.IDeviceListEntry> allSlaveDevices = APEnvironment.LanrovelUtilities.DeviceObjects.GetDevicesAsFlatList(devMaster, APEnvironment.LanrovelUtilities.DeviceTypeNumbers.EtherCatSlave);

            foreach (Contracts.IDeviceListEntry curDev in allSlaveDevices)
            {
                if (curDev.DeviceObject == devSlave)
                {
                    break;
                }

                nodeAddress++;
            }

            return nodeAddress;
        }

        #endregion ENDOF INTERFACE DEFINITIONS
    }
}
