/*
 * Drives the Profinet topology editor: keying tree nodes, writing peer-port links into the
 * controller configuration and importing links found by a network scan. TopologyConfigController
 * reads the configuration through the owning control and redraws it when a reload event reports a
 * new refreshCount. Each write method sets inUpdate, locks the control and wraps its changes in
 * one undo compound action named "PN Topo-Update", then releases all three in finally. Import
 * merges scanned per-device port data and the controller's own online port list into the project.
 * FindPDPortData matches scanned subslots to configured ports.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

using PELTELOR.ElreVia.ProfinetIO.CommDataAcess;
using PELTELOR.ElreVia.ProfinetIO.Config;
using PELTELOR.ElreVia.ProfinetIO.Connector;
using PELTELOR.ElreVia.ProfinetIO.Data;
using PELTELOR.ElreVia.ProfinetIO.PNStructures;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.ProfinetIO.Topology;

namespace PELTELOR.ElreVia.ProfinetIO.ConfigControls
{
	/// <summary>
	/// Identifies a topology tree node by device guid and port number. Station nodes use port 0.
	/// </summary>
	internal class TopologyNodeKey
	{
		internal Guid objectGuid;
		internal ushort portNr;
		
		internal TopologyNodeKey()
		{			
		}
		
		internal TopologyNodeKey( Guid objectGuid, ushort portNr)
		{
			this.objectGuid = objectGuid;
			this.portNr = portNr;
		}
		internal static EqualityComparer Comparer
		{
			get
			{
				return _comparer;
			}
		}
		private static EqualityComparer _comparer = new EqualityComparer();
	}
	
	internal class EqualityComparer : IEqualityComparer <TopologyNodeKey>
	{
		
		#region IEqualityComparer<TopologyNodeKey> Members

		public bool Equals(TopologyNodeKey x, TopologyNodeKey y)
		{
			// Returns true at once when both arguments are the same reference, before any fields
			// are read.
			if(x == y)
			{
				return true;
			}
			return x.portNr == y.portNr && x.objectGuid == y.objectGuid;
		}

		public int GetHashCode(TopologyNodeKey obj)
		{
			// Adds the guid hash to portNr times 5713, so port 2 adds 11426. Keys with equal
			// fields always hash alike.
			return obj.objectGuid.GetHashCode() + obj.portNr*5713;
		}

		#endregion
	}
	
	internal class TopologyConfigController : IDisposable
	{
		/// <summary>
		/// Used by UpdatePeerPort as the cable delay whenever both ends of a link are IRT devices.
		/// </summary>
		private const uint _DEFAULT_CABLE_DELAY_IN_RING = 600;

		private readonly TopologyConfigControl control;
		private readonly TopologyConfigUtil configUtil = new TopologyConfigUtil();
		
		/// <summary>
		/// Read by PeerStationPortEditor.BeginEdit, which refuses to open a popup while this is
		/// true.
		/// </summary>
		internal bool inUpdate;
        /// <summary>
        /// Holds the refreshCount of the configuration last displayed, so a reload that leaves the
        /// count unchanged does not repaint.
        /// </summary>
        private uint refreshCount;
				
		internal TopologyConfigController(TopologyConfigControl control)
		{
			this.control = control;
			// Dispose removes this handler, so Dispose must be called to detach the controller
			// from the global event.
			APEnvironment.ConfigController.PNConfigReloaded += this.ProjectChanged;
		}
		
		internal PNIOConfig PNConfig
		{
			get
			{
				// Fetched anew on every access rather than cached, so each call sees the
				// configuration the editor currently holds.
				return control.ConnectorEditor.GetPNConfig();
			}
		}
				
		internal void DisplayData()
		{
			// Any exception while displaying is reported through the message service, not
			// rethrown.
			try
			{
				PNIOConfig config = PNConfig;
				if (config != null)
				{
					// Recorded before displaying so ProjectChanged can compare against it on the
					// next reload.
					refreshCount = config.refreshCount;
					control.DisplayData(config);
					control.ValidateInput();
				}
			}
			catch(Exception exp)
			{
				APEnvironment.MessageService.Error("Error Displaying Topo-Data: " + exp.Message, "ErrorDisplayTopoData");
			}
		}
		
		private void ProjectChanged(object sender, EventArgs e)
		{
            PNIOConfig config = PNConfig;
            if (config != null && config.refreshCount != refreshCount)
            {
                DisplayData();
            }
		}
		
		public void Dispose()
		{
			APEnvironment.ConfigController.PNConfigReloaded -= this.ProjectChanged;
		}

		internal int PrimaryProjectHandle
		{
			get
			{
				return APEnvironment.Engine.Projects.PrimaryProject.Handle;
			}
		}

		internal void DeletePeerStation(TopologyConfigPortNode portNode)
		{
			// A failing delete is swallowed by the empty catch. The finally block still ends the
			// compound action, clears inUpdate and unlocks the control.
			inUpdate = true;
			control.Lock();
			PELTELOR.ElreVia.Core.Objects.IUndoManager undoMgr = APEnvironment.ObjectMgr.GetUndoManager(PrimaryProjectHandle);
			undoMgr.BeginCompoundAction("PN Topo-Update");
			try
			{
				PNIOConfig topoConfig = portNode.TopoController.PNConfig;
				PNDevice devConfig = portNode.SlaveConfig;
				configUtil.DeletePeerPortConfig(topoConfig, devConfig, portNode.PortData);
			}
			catch
			{				
			}
			finally
			{
				undoMgr.EndCompoundAction();
				inUpdate = false;
				control.Unlock();
			}			
		}
		
		/// <summary>
		/// Deletes every listed link in one undo step. An exception stops the remaining deletions,
		/// but the ones already made stay in the compound action.
		/// </summary>
		internal void DeletePeerStations(List<TopologyConfigPortNode> portNodes)
		{
			inUpdate = true;
			control.Lock();
			PELTELOR.ElreVia.Core.Objects.IUndoManager undoMgr = APEnvironment.ObjectMgr.GetUndoManager(PrimaryProjectHandle);
			undoMgr.BeginCompoundAction("PN Topo-Update");
			try
			{
                foreach (var portNode in portNodes)
                {
    				PNIOConfig topoConfig = portNode.TopoController.PNConfig;
    				PNDevice devConfig = portNode.SlaveConfig;
    				configUtil.DeletePeerPortConfig(topoConfig, devConfig, portNode.PortData);
                }
			}
			catch
			{				
			}
			finally
			{
				undoMgr.EndCompoundAction();
				inUpdate = false;
				control.Unlock();
			}			
		}

		
		internal void UpdatePeerPort(TopologyConfigPortNode portNode, string peerStationName, ushort peerPortNr, ushort peerPortSlot, ushort peerPortNameLen)
		{
			inUpdate = true;
			control.Lock();
			PELTELOR.ElreVia.Core.Objects.IUndoManager undoMgr = APEnvironment.ObjectMgr.GetUndoManager(PrimaryProjectHandle);
			undoMgr.BeginCompoundAction("PN Topo-Update");
			try
			{
				PNIOConfig topoConfig = portNode.TopoController.PNConfig;
				PNDevice devConfig = portNode.SlaveConfig;
				// Stays null unless both the source device and the peer station found by name are
				// IRT. In that case it becomes 600.
				uint? cableDelay = null;
                // If the source port is at IRT-Device, add a small cable delay value within the ring
                if (devConfig.IsIRT)
                {
                    // check, if the peer port is also an IRT device
                    PNDevice peerDevCfg = topoConfig.FindDevice(peerStationName);
                    if (peerDevCfg != null && peerDevCfg.IsIRT)
                    {
                        cableDelay = _DEFAULT_CABLE_DELAY_IN_RING;
                    }
                }
				configUtil.UpdatePeerPortConfig(topoConfig, devConfig, portNode.PortData, peerStationName, peerPortNr, peerPortSlot, peerPortNameLen, cableDelay);
			}
			catch
			{				
			}
			finally
			{
				undoMgr.EndCompoundAction();
				inUpdate = false;
				control.Unlock();
			}
		}

		internal SlaveConfig FindStation(string stationName)
		{
			// Compares station names ignoring case. Returns null if no slave has that name.
			SlaveConfig foundStation = PNConfig.slaveDevices.Find(x =>  string.Equals(x.slaveCom.StationName, stationName, StringComparison.InvariantCultureIgnoreCase));
			return foundStation;
		}
		
		internal void Import(List<TopoScanItem> items, List<PortData> controllerPorts)
		{
            // Update peer port informations from the projects of peer devices.
            // Update peer port informations in the controller's project for the peer port information that wasn't readable from the devices.
		    int handle = PrimaryProjectHandle;
			inUpdate = true;
			control.Lock();
			PELTELOR.ElreVia.Core.Objects.IUndoManager undoMgr = APEnvironment.ObjectMgr.GetUndoManager(PrimaryProjectHandle);
			undoMgr.BeginCompoundAction("PN Topo-Update");
			try
			{
				foreach(TopoScanItem scanItem in items)
				{
					if(scanItem.pdData != null)
					{
						// Find the device with all connected ports
						string ownStationName = string.Empty;
			            foreach (PDRealData data in scanItem.pdData)
			            {
			                if (data.pdInterface != null)
			                {
			                    ownStationName = data.pdInterface.OwnStationName;
			                    break;
			                }
			            }
			            // Find the corresponding station in project
			            SlaveConfig foundStation = FindStation(ownStationName);
			            if(foundStation != null)
			            {
						
				            // Read pd structure data and get peer-information from the data.
			                // Delete port configuration with port that runs free
			                foreach (PDevConfig stationCfg in foundStation.pdevs)
			                {
			                    foreach (PortData csCfgPortData in stationCfg.ports)
			                    {
	   				                PNStructures.PDPortDataReal scanPortData = FindPDPortData(scanItem.pdData, stationCfg.interfaceNr, csCfgPortData.PortNr, csCfgPortData.Slot);
	   				                if (scanPortData != null)
	   				                {
										// Port without topoDifference for example
	   				                	if (scanPortData.peers == null || scanPortData.peers.Length == 0)
	   				                	{
	   				                		// A peer with port number 0 and an empty station name
	   				                		// counts as no link, so nothing is deleted for it.
	   				                		bool devicePortHasPeerInformation = csCfgPortData.peerPort != null && !(csCfgPortData.peerPort.portNr == 0 && string.IsNullOrEmpty(csCfgPortData.peerPort.StationName));
	   				                		if (devicePortHasPeerInformation)
	   				                		{
	   				                			configUtil.DeletePeerPortConfig(PNConfig, foundStation, csCfgPortData);
	   				                		}
	   				                	}
	   				                }
			                    }
			                }
			                // Update peer ports from scan information
			                foreach (PDevConfig stationCfg in foundStation.pdevs)
			                {
			                    foreach (PortData csCfgPortData in stationCfg.ports)
			                    {
	   				                PNStructures.PDPortDataReal scanPortData = FindPDPortData(scanItem.pdData, stationCfg.interfaceNr, csCfgPortData.PortNr, csCfgPortData.Slot);
		                            if (scanPortData != null && scanPortData.peers != null  && scanPortData.peers.Length > 0)
		                            {
			                            // Only the first reported peer is used, even if the scan
			                            // lists several.
			                            PNStructures.Peer peer = scanPortData.peers[0];
			                            PeerPortConfig peerPortConfig = configUtil.ConvertPeerData(peer);
			                            if (peerPortConfig != null)
			                            {
				                            // Station names compare ignoring case, so a change in
				                            // letter case alone does not trigger an update.
				                            bool update = csCfgPortData.peerPort == null ||
				                                          csCfgPortData.peerPort.portNr != peerPortConfig.portNr ||
				                                          csCfgPortData.peerPort.peerSlot != peerPortConfig.peerSlot ||
				                                          csCfgPortData.peerPort.peerPortNameLen != peerPortConfig.peerPortNameLen ||
				                                          !string.Equals(csCfgPortData.peerPort.StationName, peerPortConfig.StationName, StringComparison.InvariantCultureIgnoreCase);
				                            if (update)
				                            {
				                                uint? cableDelay = null;
                                                // A delay is looked at only for IRT stations or
                                                // ports that already have a positive delay. The
                                                // scanned delay is used when it is positive and the
                                                // port has no peer entry yet, or the scanned delay
                                                // is larger. With an existing 600 and a scanned 900,
                                                // 900 is passed. With a scanned 400, null is passed.
                                                if (foundStation.IsIRT || (csCfgPortData.peerPort?.CableDelay ?? 0) > 0)
                                                {
                                                    if (peerPortConfig.CableDelay > 0)
                                                    {
                                                        if (csCfgPortData.peerPort != null)
                                                        {
                                                            if (csCfgPortData.peerPort.CableDelay < peerPortConfig.CableDelay)
                                                            {
                                                                cableDelay = (uint)peerPortConfig.CableDelay;
                                                            }
                                                        }
                                                        else
                                                        {
                                                            cableDelay = (uint)peerPortConfig.CableDelay;
                                                        }
                                                    }
                                                }
                                                configUtil.UpdatePeerPortConfig(PNConfig, foundStation, csCfgPortData, peerPortConfig.StationName, peerPortConfig.portNr, peerPortConfig.peerSlot, peerPortConfig.peerPortNameLen, cableDelay);
				                            }
			                            }
		                            }
			                    }
			                }
			            }
					}
				}
				
				// Update peer port, where no peer port informations are available.
				// That are for example ports behind non-PROFINET ports (getting a topoDifference wouldn't be possible for the device marked with a . -- in the following example
				//      PROFINET_dev1 -- port-001 ---- port-001 -- [non-PROFINET-dev1] -- port-002 -- port-002 --- port-001 -- PROFINET_dev2
				foreach (PDevConfig devConfig in PNConfig.pdevs)
				{
					foreach (PortData portData in devConfig.ports)
					{
						// Online ports are matched by port number only, and the slot is not
						// compared.
						PortData onlinePortData = controllerPorts.Find(p => p.PortNr == portData.PortNr);
						if (onlinePortData != null)
						{
							if (onlinePortData.peerPort != null && !(onlinePortData.peerPort.portNr == 0 && string.IsNullOrEmpty(onlinePortData.peerPort.StationName)))
							{
						        // Unlike phase one, peerPortNameLen is not compared here. A link
						        // differing only in name length is left as is.
						        bool update = portData.peerPort == null ||
					                          onlinePortData.peerPort.portNr != portData.peerPort.portNr ||
					                          onlinePortData.peerPort.peerSlot != portData.peerPort.peerSlot ||
					                          !string.Equals(onlinePortData.peerPort.StationName, portData.peerPort.StationName, StringComparison.InvariantCultureIgnoreCase);
						        if (update)
						        {
			                        uint? cableDelay = null;
                                    SlaveConfig slave = FindStation(onlinePortData.peerPort.StationName);
                                    bool outsideRing = !(slave != null && slave.IsIRT);
                                    if (!outsideRing || (portData.peerPort?.CableDelay ?? 0) > 0)
                                    {
						                // Delay time not available from peer device (not plugged in for example), so take whatch the other side has for this interface
						                var item = items.Find(d => string.Equals(d.slave.scanInfo.StationName, onlinePortData.peerPort.StationName, StringComparison.InvariantCultureIgnoreCase));
						                if (item != null)
						                {
					                        PNStructures.PDPortDataReal scanPortData = FindPDPortData(item.pdData, devConfig.interfaceNr, portData.PortNr, portData.Slot);
					                        if (scanPortData != null && scanPortData.peers != null && scanPortData.peers.Length > 0)
					                        {
					                            PNStructures.Peer peer = scanPortData.peers[0];
					                            PeerPortConfig peerPortConfig = configUtil.ConvertPeerData(peer);
                                                if (peerPortConfig != null && peerPortConfig.CableDelay > 0)
                                                {
                                                    if (portData.peerPort != null)
                                                    {
                                                        if (portData.peerPort.CableDelay < peerPortConfig.CableDelay)
                                                        {
                                                            cableDelay = (uint)peerPortConfig.CableDelay;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        cableDelay = (uint)peerPortConfig.CableDelay;
                                                    }
                                                }
					                        }
						                }
						            }
							        // PNConfig is passed both as the configuration and as the
							        // device that owns the port, so the controller's own port
							        // entry is written.
							        configUtil.UpdatePeerPortConfig(
							        	PNConfig, PNConfig, onlinePortData, onlinePortData.peerPort.StationName, 
                                        onlinePortData.peerPort.portNr, 
								        onlinePortData.peerPort.peerSlot, 
								         onlinePortData.peerPort.peerPortNameLen,
                                        null
                                        );
						        }
							}
							else
							{
								// The online port reports no usable peer. The stored link is
								// removed only if it names a peer station.
								bool devicePortHasPeerInformation = portData.peerPort != null && !string.IsNullOrEmpty(portData.peerPort.StationName);
								if (devicePortHasPeerInformation)
								{
    				                configUtil.DeletePeerPortConfig(PNConfig, PNConfig, onlinePortData);
								}
							}
						}
					}
				}
			}
			finally
			{
				undoMgr.EndCompoundAction();
				inUpdate = false;
				control.Unlock();
			}
		}
		/// <summary>
		/// Returns the first port record whose subslot decodes to the wanted interface and port and
		/// whose slot equals portSlot. Returns null if none matches.
		/// </summary>
		private PNStructures.PDPortDataReal FindPDPortData(List<PNStructures.PDRealData> pdDatas, ushort interfaceNr, ushort portNr, ushort portSlot)
		{
			foreach (PNStructures.PDRealData pdData in pdDatas)
            {
                var pdPortData = pdData.portData;
                if (pdPortData != null)
                {
                    var type = (ushort)(pdPortData.subslot & 0xF000);
                    // The second nibble is the interface number, for example 0x8102 gives
                    // interface 1.
                    var ifaceNr = (ushort)((pdPortData.subslot & 0xF00) >> 8);
                    // The low byte is the port number, so subslot 0x8102 gives port 2 on interface
                    // 1.
                    var partNr = (ushort)(pdPortData.subslot & 0xFF);

                    // Only subslots whose top nibble is 0x8 or 0x9 are taken as port records.
                    if (type == 0x8000 || type == 0x9000)
                    {
                        if (ifaceNr == interfaceNr && partNr == portNr && pdPortData.slot == portSlot)
                        {
							return pdPortData; 
                        }
                    }
                }
            }
			return null;
		}
	}
}
