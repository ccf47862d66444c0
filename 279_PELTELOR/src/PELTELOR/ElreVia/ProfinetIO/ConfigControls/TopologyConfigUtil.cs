using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.ProfinetIO.Config;
using PELTELOR.ElreVia.ProfinetIO.Data;

namespace PELTELOR.ElreVia.ProfinetIO.ConfigControls
{
    /// <summary>
    /// Provides methods and helper methods for topology configuration
    /// </summary>
    class TopologyConfigUtil
    {
        /// <summary>
        /// Gets the handle for the primary project
        /// </summary>
        internal int PrimaryProjectHandle
        {
            get
            {
                // Read on every access, so it always follows whichever project is currently
                // primary.
                return APEnvironment.Engine.Projects.PrimaryProject.Handle;
            }
        }

        #region Methods for updating configuration

        /// <summary>
        /// Updates configuration for peer and local port
        /// </summary>
        /// <param name="pnConfig">Topology configuration</param>
        /// <param name="pnDevice">Local PN_Config</param>
        /// <param name="portData">Local port configuration</param>
        /// <param name="peerStationName">Peer port's station name</param>
        /// <param name="peerPortNr">Peer port number</param>
        /// <param name="peerPortSlot">Peer port's slot</param>
        /// <param name="peerPortNameLen">Peer port's name length</param>
        /// <param name="lineDelay">Line delay</param>

        internal void UpdatePeerPortConfig(PNIOConfig pnConfig, PNDevice pnDevice, PortData portData, string peerStationName, ushort peerPortNr, ushort peerPortSlot, ushort peerPortNameLen, uint? lineDelay)
        {
            ConfigManager configManager = APEnvironment.ConfigController.ConfigManager;
            int primaryHandle = this.PrimaryProjectHandle;
            // The local port number and station name are what other devices' peer entries must
            // match to point at this port.
            ushort localPortNr = portData.PortNr;
            string localStationName = pnDevice.StationName;

            // First setting the new (possibly clearing the old) peer for the local port
            bool updated = configManager.UpdatePortConfig(primaryHandle, pnDevice.guid, portData, peerStationName, peerPortNr, peerPortSlot, peerPortNameLen, lineDelay);

            // Other devices are touched only when the local port actually changed.
            if (updated)
            {
                // Candidates are the controller, its redundant counterpart when PLC redundancy is
                // active, and then all slaves. The station lookup in step four takes the first
                // match in this order.
                List<PNDevice> pnDevices = new List<PNDevice>();
                pnDevices.Add(pnConfig);
                if (pnConfig.IsPlcRedundancyActive)
                {
                    PNControllerR pnConfigR = new PNControllerR(pnConfig);
                    pnDevices.Add(pnConfigR);
                }
                pnDevices.AddRange(pnConfig.slaveDevices);

                // Second clear all occurrences of the new peer port (except it's a clearing action)
                foreach (PNDevice configDevice in pnDevices)
                {
                    // The edited device is skipped, since its own port was already set above.
                    if (configDevice.guid != pnDevice.guid)
                    {
                        foreach (PDevConfig pdevConfig in configDevice.pdevs)
                        {
                            foreach (PortData port in pdevConfig.ports)
                            {
                                // Ports on other devices that still name the local station and
                                // port number as their peer are cleared.
                                if ((port.PeerPortNr == localPortNr)
                                    && (port.Slot == peerPortSlot)
                                    && String.Equals(port.PeerStationName, localStationName, StringComparison.InvariantCultureIgnoreCase))
                                {
                                    // An empty name, zeros and a null delay are the values used
                                    // throughout for "no peer".
                                    configManager.UpdatePortConfig(pnConfig.projectHandle, configDevice.guid, port, string.Empty, 0, 0, 0, null);
                                }
                            }
                        }
                    }
                }

                // Third clear all occurrences (also the one currently pointed to with its initial value)
                foreach (PNDevice configDevice in pnDevices)
                {
                    if (configDevice.guid != pnDevice.guid)
                    {
                        foreach (PDevConfig pdevConfig in configDevice.pdevs)
                        {
                            foreach (PortData port in pdevConfig.ports)
                            {
                                // Ports on other devices that already point at the new peer port
                                // are cleared, so that port is not claimed twice.
                                if ((port.PeerPortNr == peerPortNr)
                                    && (port.Slot == peerPortSlot)
                                    && String.Equals(port.PeerStationName, peerStationName, StringComparison.InvariantCultureIgnoreCase))
                                {
                                    configManager.UpdatePortConfig(pnConfig.projectHandle, configDevice.guid, port, string.Empty, 0, 0, 0, null);
                                }
                            }
                        }
                    }
                }

                // Fourth update all occurrences as stated in the remote port
                PNDevice remoteDevice = pnDevices.Find(delegate(PNDevice x) { return String.Equals(x.StationName, peerStationName, StringComparison.InvariantCultureIgnoreCase); });
                // The remote port is written back to name the local port, with the same line
                // delay, so both ends agree. This must run after step two, because that step's
                // match would clear this back link. When no device carries the peer station name,
                // nothing is written back.
                if (remoteDevice != null)
                {
                    foreach (PDevConfig pdevConfig in remoteDevice.pdevs)
                    {
                        foreach (PortData port in pdevConfig.ports)
                        {
                            if ((port.PortNr == peerPortNr)
                                && (port.Slot == peerPortSlot))
                            {
                                configManager.UpdatePortConfig(primaryHandle, remoteDevice.guid, port, localStationName, localPortNr, peerPortSlot, pnDevice.portNameLen, lineDelay);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Deletes the existing peer port configuration and updates all participants
        /// </summary>
        /// <param name="pnConfig">Topology configuration</param>
        /// <param name="pnDevice">Local PN_Config</param>
        /// <param name="portData">Local port configuration</param>
        internal void DeletePeerPortConfig(PNIOConfig pnConfig, PNDevice pnDevice, PortData portData)
        {
            ConfigManager configManager = APEnvironment.ConfigController.ConfigManager;
            int primaryHandle = this.PrimaryProjectHandle;

            // Without a configured peer there is nothing to delete.
            if (portData.peerPort != null)
            {
                ushort localPortNr = portData.PortNr;
                string localStationName = pnDevice.StationName;

                // First possibly clearing the old peer for the local port
                bool updated = configManager.UpdatePortConfig(primaryHandle, pnDevice.guid, portData, string.Empty, 0, 0, 0, null);

                // The opposite end is cleared only when the local port was changed and its old
                // peer still names a station.
                if (updated && portData.peerPort != null && !string.IsNullOrEmpty(portData.peerPort.StationName))
                {
                    // we are only interested in deleting configction of opposite port
                    List<PNDevice> pnDevices = new List<PNDevice>();
                    // Only devices carrying the old peer's station name are searched: matching
                    // slaves, the controller and its redundant counterpart.
                    List<SlaveConfig> slaves = pnConfig.slaveDevices.FindAll(delegate(SlaveConfig x) { return String.Equals(x.slaveCom.StationName, portData.peerPort.StationName, StringComparison.InvariantCultureIgnoreCase); });
                    pnDevices.AddRange(slaves);
                    if (String.Equals(pnConfig.StationName, portData.peerPort.StationName, StringComparison.InvariantCultureIgnoreCase))
                    {
                        pnDevices.Add(pnConfig);
                    }
                    if (pnConfig.IsPlcRedundancyActive)
                    {
                        PNControllerR pnConfigR = new PNControllerR(pnConfig);
                        if (String.Equals(pnConfigR.StationName, portData.peerPort.StationName, StringComparison.InvariantCultureIgnoreCase))
                        {
                            pnDevices.Add(pnConfigR);
                        }
                    }

                    // Second clear all occurrences (also the one currently pointed to with its initial value) as stated by the peer plect
                    foreach (PNDevice configDevice in pnDevices)
                    {
                        foreach (PDevConfig pdevConfig in configDevice.pdevs)
                        {
                            foreach (PortData port in pdevConfig.ports)
                            {
                                // Only a port that still points back at this exact local port is
                                // cleared, so a peer already wired elsewhere keeps its setting.
                                if ((port.PortNr == portData.peerPort.portNr)
                                    && (port.Slot == portData.peerPort.peerSlot)
                                    && String.Equals(port.PeerStationName, localStationName, StringComparison.InvariantCultureIgnoreCase)
                                    && (port.PeerPortNr == localPortNr))
                                {
                                    configManager.UpdatePortConfig(primaryHandle, configDevice.guid, port, string.Empty, 0, 0, 0, null);
                                }
                            }
                        }
                    }
                }
            }
        }

        #endregion

        #region Helper Methods

        /// <summary>
        /// Sets the combobox with the peer stations
        /// </summary>
        /// <param name="pnConfig">Topology config</param>
        /// <param name="slaveConfig">Slave config</param>
        /// <param name="stationComboBox">Station combobox</param>
        internal void InitPeerStationComboBox(PNIOConfig pnConfig, PNDevice slaveConfig, ComboBox stationComboBox)
        {
            // DropDownList limits the choice to listed stations, and leaving the list unsorted
            // keeps the empty "no peer" entry first.
            stationComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            stationComboBox.Sorted = false;

            // Get the stations
            List<PeerStationAdapter> peerStations = GetPeerStations(pnConfig, slaveConfig);
            stationComboBox.DataSource = peerStations;
            stationComboBox.DisplayMember = "StationName";

            // Bind the combobox to the data source
            stationComboBox.BindingContext = new BindingContext();
        }

        /// <summary>
        /// Gets the peer stations
        /// </summary>
        /// <param name="pnConfig">Topology config</param>
        /// <param name="slaveConfig">Slave config</param>
        /// <returns>List of peer stations</returns>
        internal static List<PeerStationAdapter> GetPeerStations(PNIOConfig pnConfig, PNDevice slaveConfig)
        {
            List<PeerStationAdapter> stations = new List<PeerStationAdapter>();

            // The empty entry stands for "no peer" and is always first.
            stations.Add(new PeerStationAdapter(string.Empty));
            // Controller names are offered only when the edited device is not the controller, and
            // the redundant name only when PLC redundancy is active.
            if (slaveConfig.guid != pnConfig.guid)
            {
                stations.Add(new PeerStationAdapter(pnConfig.masterConfig.StationName));
                if (pnConfig.IsPlcRedundancyActive)
                {
                    stations.Add(new PeerStationAdapter(pnConfig.masterConfig.StationNameR));
                }
            }

            foreach (SlaveConfig slave in pnConfig.slaveDevices)
            {
                // A device is never offered as its own peer.
                if (slave.guid != slaveConfig.guid)
                {
                    stations.Add(new PeerStationAdapter(slave.slaveCom.StationName));
                }
            }

            return stations;
        }

        /// <summary>
        /// Sets the selected station in the combobox
        /// </summary>
        /// <param name="stationComboBox"></param>
        /// <param name="stationName">The station to be set as selected station</param>
        internal void ChangeSelectedStation(ComboBox stationComboBox, string stationName)
        {
            IList<PeerStationAdapter> slaves = stationComboBox.DataSource as IList<PeerStationAdapter>;
            if (slaves != null)
            {
                PeerStationAdapter peerStation = FindStation(slaves, stationName);
                if (peerStation != null)
                {
                    stationComboBox.SelectedItem = peerStation;
                }
                else
                {
                    // A name that is not in the list clears the selection and is shown as text
                    // instead.
                    stationComboBox.SelectedIndex = -1;
                    stationComboBox.Text = stationName;
                }
            }
        }

        /// <summary>
        /// Finds a station in a list of stations
        /// </summary>
        /// <param name="slaves">List of stations</param>
        /// <param name="stationName">The station name to find</param>
        /// <returns>The station slave or null if the station has not been found</returns>
        private PeerStationAdapter FindStation(IList<PeerStationAdapter> slaves, string stationName)
        {
            foreach (PeerStationAdapter slave in slaves)
            {
                // A null name never matches, and the comparison ignores case.
                if (stationName != null && String.Equals(slave.StationName, stationName, StringComparison.InvariantCultureIgnoreCase))
                {
                    return slave;
                }
            }

            return null;
        }

        /// <summary>
        /// Sets the combobox with the peer ports
        /// </summary>
        /// <param name="pnConfig">Topology config</param>
        /// <param name="peerStationName">Peer station name</param>
        /// <param name="portComboBox">Port combobox</param>
        internal void InitPeerPortComboBox(PNIOConfig pnConfig, string peerStationName, ComboBox portComboBox)
        {
            portComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            portComboBox.Sorted = false;

            // Get the ports
            List<PortAdapter> peerPorts = GetPeerPorts(pnConfig, peerStationName);
            portComboBox.DataSource = peerPorts;
            portComboBox.DisplayMember = "Port";

            // Bind the combobox to the data source
            portComboBox.BindingContext = new BindingContext();
        }

        /// <summary>
        /// Gets the peer ports
        /// </summary>
        /// <param name="pnConfig">Topology config</param>
        /// <param name="peerStationName">Peer station</param>
        /// <returns>List of ports for a specific station</returns>
        internal List<PortAdapter> GetPeerPorts(PNIOConfig pnConfig, string peerStationName)
        {
            List<PortAdapter> peerPorts = new List<PortAdapter>();

            // A null or empty station name yields an empty list.
            if (!String.IsNullOrEmpty(peerStationName))
            {
                SlaveConfig slave = pnConfig.slaveDevices.Find(delegate(SlaveConfig x) { return String.Equals(x.slaveCom.StationName, peerStationName, StringComparison.InvariantCultureIgnoreCase); });
                if (slave != null)
                {
                    foreach (PDevConfig pdev in slave.pdevs)
                    {
                        foreach (PortData portConfig in pdev.ports)
                        {
                            peerPorts.Add(new PortAdapter(portConfig.PortNr, portConfig.Slot, slave.portNameLen));
                        }
                    }
                }
                else if (String.Equals(peerStationName, pnConfig.masterConfig.StationName, StringComparison.InvariantCultureIgnoreCase)
                    || (String.Equals(peerStationName, pnConfig.masterConfig.StationNameR, StringComparison.InvariantCultureIgnoreCase)))
                {
                    // No slave config available, but station could be ::controller or ::controllerR, in this case we are until now having no int./ext. port naming possible, so derive port names from another (master-like) station
                    foreach (PDevConfig pdev in pnConfig.pdevs)
                    {
                        foreach (PortData portConfig in pdev.ports)
                        {
                            // 8 is the name length of the two-part port name form that
                            // ConvertPeerData accepts.
                            peerPorts.Add(new PortAdapter(portConfig.PortNr, portConfig.Slot, 8));
                        }
                    }
                }
            }

            return peerPorts;
        }

        /// <summary>
        /// Sets the selected port in the combobox
        /// </summary>
        /// <param name="portComboBox">Port combobox</param>
        /// <param name="peerPortNr">Port number</param>
        internal void ChangeSelectedPort(ComboBox portComboBox, ushort peerPortNr)
        {
            IList<PortAdapter> ports = portComboBox.DataSource as IList<PortAdapter>;
            if (ports != null)
            {
                // FindPort returns null for an unknown number, which clears the selection.
                portComboBox.SelectedItem = FindPort(ports, peerPortNr);
            }
        }

        /// <summary>
        /// Finds a port in a list of ports
        /// </summary>
        /// <param name="ports">List of ports</param>
        /// <param name="portNr">The port number to find</param>
        /// <returns>The port or null if the port has not been found</returns>
        private PortAdapter FindPort(IList<PortAdapter> ports, ushort portNr)
        {
            foreach (PortAdapter port in ports)
            {
                // Ports are matched by number only, so when several slots share a number the first
                // one wins.
                if (port.PortNr == portNr)
                {
                    return port;
                }
            }

            return null;
        }

        /// <summary>
        /// Converts neighbour data read from a device into a peer setting. Returns null when the
        /// port name is not in an accepted form.
        /// </summary>
        internal PeerPortConfig ConvertPeerData(PNStructures.Peer peer)
        {
            string peerStation = peer.PeerStationName;
            uint lineDelay = 0;
            ushort peerPort = 0;
            ushort peerSlot = 0;
            ushort lengthPeerPortName = 0;
            bool tsn = false;

            // Bit 31 marks a delay value and the low 31 bits hold it. Without that bit the cable
            // delay stays 0.
            if ((peer.LineDelay & 0x80000000) > 0)
            {
                lineDelay = peer.LineDelay & 0x7fffffff;
                tsn = true;
            }
            bool parsed = false;
            // Accepted forms: length 8 with two '-' parts, where the second is a port from 1 to
            // 255 and the slot is 0 (e.g. "port-003" gives port 3); or length 14 with three parts
            // that add a slot (e.g. "port-001-00002" gives port 1, slot 2). Any slot that parses
            // as a ushort is accepted.
            string[] sPeerPort = peer.PeerPortName.Split(new char[] { '-' });
            if (peer.LengthPeerPortName == 8 && (sPeerPort.Length == 2))
            {
                parsed = (ushort.TryParse(sPeerPort[1], out peerPort) && peerPort >= 1 && peerPort <= 255);
                lengthPeerPortName = 8;
            }
            else if (peer.LengthPeerPortName == 14 && sPeerPort.Length == 3)
            {
                parsed = ushort.TryParse(sPeerPort[1], out peerPort) && peerPort >= 1 && peerPort <= 255;
                if (parsed)
                {
                    parsed = ushort.TryParse(sPeerPort[2], out peerSlot);
                    lengthPeerPortName = 14;
                }
            }
            if (parsed)
            {
                ushort cableDelay = 0;
                if (tsn)
                {
                    // Bands by lineDelay: up to 83 gives 150, up to 233 gives 300, up to 533 gives
                    // 600, and above that lineDelay itself. E.g. 90: 96/6 = 16, plus 10 = 26, so
                    // 300. Values above 65535 keep only their low 16 bits.
                    uint delayinNS = (lineDelay + 6) / 6;
                    delayinNS += 10;
                    if (delayinNS < 10)
                        cableDelay = 60;
                    else if (delayinNS < 25)
                        cableDelay = 150;
                    else if (delayinNS < 50)
                        cableDelay = 300;
                    else if (delayinNS < 100)
                        cableDelay = 600;
                    else
                        cableDelay = (ushort)lineDelay;
                }

                // The slot is 0 for the two-part form, and the name length records which form was
                // parsed.
                PeerPortConfig peerConfig = new PeerPortConfig();
                peerConfig.StationName = peerStation;
                peerConfig.portNr = peerPort;
                peerConfig.peerSlot = peerSlot;
                peerConfig.peerPortNameLen = lengthPeerPortName;
                peerConfig.CableDelay = cableDelay;

                return peerConfig;
            }

            return null;
        }

        #endregion
    }
}
