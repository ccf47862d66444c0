/*
 * Checks the IRT part of a PROFINET configuration when at least one non-excluded slave is IRT. It
 * builds a graph of station nodes linked through their port peer settings and writes findings into
 * the shared result list. Validate picks a root: the master if it has PDEV data, otherwise the
 * first IRT device whose port points at the master's port 1. It grows the graph from that root
 * with CreateStationNode, then builds a separate graph for each device still unreached and flags
 * it. CheckStationPDPortData then walks each graph recursively, checking reduction ratio, cable
 * delays and whether both ends of a link name each other. CreateStationNode reads the inherited
 * PNDevices field, so Validate fills that field before building any node.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using PELTELOR.ElreVia.ProfinetIO.Config;
using PELTELOR.ElreVia.ProfinetIO.Data;

namespace PELTELOR.ElreVia.ProfinetIO.Config
{
	internal class IRTConfigValidator : TopologyValidatorBase
	{
		internal override void Validate(PNIOConfig pnConfig, List<ValidationResult> validationResults)
		{
			// When every slave is non-IRT or excluded, the flag stays false and nothing below
			// runs, so a configuration without IRT devices gets no results here.
			bool isIRTDomain = false;
			List<PNDevice> irtDevices = new List<PNDevice>();
			foreach(SlaveConfig slave in pnConfig.slaveDevices)
			{
				if(slave.IsIRT && !slave.exclude)
				{
					isIRTDomain = true;
					irtDevices.Add(slave);
				}
			}
			
			if(isIRTDomain)
			{
				// The master plus the non-excluded IRT devices are the only candidates for graph
				// building; CreateStationNode does not follow peers outside this list.
				PNDevices = new List<PNDevice>();
				PNDevices.Add(pnConfig);
				PNDevices.AddRange(irtDevices);
				List<PNDevice> alreadyConnected = new List<PNDevice>();
				List<StationNode> stationNodes = new List<StationNode>();
				// With PDEV data of its own, the master is the root and its ports lead to the IRT
				// devices.
				if(pnConfig.pdevs.Count > 0)
				{
					StationNode rootNode = CreateStationNode(pnConfig, alreadyConnected);
					stationNodes.Add(rootNode);
				}
				else
				{
					PNDevice root = null;
					foreach(PNDevice device in PNDevices)
					{
						if(device.pdevs.Count > 0)
						{
							// Only the first PDEV of each device is searched, for a port whose
							// peer is the master's station name (case-insensitive) at port 1; the
							// first device in list order that matches becomes the root.
							PortData pdev = device.pdevs[0].ports
								.Find( x => string.Equals(x.PeerStationName, pnConfig.masterConfig.StationName, System.StringComparison.InvariantCultureIgnoreCase)
								      && x.PeerPortNr == 1 );
							if(pdev != null) 
							{
								root = device; break;
							}
						}
					}
					if(root != null)
					{
						StationNode rootNode = CreateStationNode(root, alreadyConnected);
						stationNodes.Add(rootNode);
					}
					else
					{
						// The error is attached to the master's guid. The orphan pass below then
						// starts from the master itself, as the first unreached entry in
						// PNDevices.
						string errorText = "IRT-Topology: No IRT-device linked to master !";
						ValidationResult result = new ValidationResult(pnConfig.guid, errorText, ValidationPos.None);
						validationResults.Add(result);
					}
				}
				// alreadyConnected grows inside each CreateStationNode call, so a device reached
				// from an earlier orphan is not reported again. Example: with master, A, B, C
				// where master links to A and A to B, only C gets its own node and one "not
				// linked" error.
				foreach(PNDevice device in PNDevices)
				{
					if(!alreadyConnected.Contains(device))
					{
						StationNode orphanNode = CreateStationNode(device, alreadyConnected);
						stationNodes.Add(orphanNode);
						string errorText = "IRT-Topology: device not linked to IRT domain";
						ValidationResult result = new ValidationResult(orphanNode.slaveConfig.guid, errorText, ValidationPos.None);
						validationResults.Add(result);
					}
				}
				
				// Each graph gets a fresh visited list, so the recursion stays within one graph
				// and does not revisit its nodes.
				foreach(StationNode stationNode in stationNodes)
				{
					CheckStationPDPortData(pnConfig, validationResults, stationNode, new List<StationNode>());
				}
			}
		}
		
		/// <summary>
		/// Checks one station's ports, then recurses into each peer station reached through
		/// PeerPortNode that is not yet in checkedNodes; that list is shared by the whole recursion
		/// and stops it on rings.
		/// </summary>
		private static void CheckStationPDPortData(     PNIOConfig pnConfig,
		                                         List<ValidationResult> validationResults,
		                                         StationNode stationNode,
		                                         List<StationNode>checkedNodes)
		{
			// A node whose device is not a SlaveConfig keeps isIRT true, so its ports are treated
			// as IRT in the cable-delay and one-sided-link checks.
			bool isIRT = true;
			if(stationNode.slaveConfig is SlaveConfig)
			{
				SlaveConfig slaveConfig = stationNode.slaveConfig as SlaveConfig;
				isIRT = slaveConfig.IsIRT;
				// Only IRT slaves are limited: a ratio of 32 gives the error, 16 passes.
				if(isIRT && slaveConfig.slaveParams.ReductionRatio > 16)
				{
					ValidationResult result = new ValidationResult(stationNode.slaveConfig.guid,
					                                               "IRT-Config: Reduction Ratio > 16 not allowed",
					                                               ValidationPos.ReductionRatio);
					validationResults.Add(result);
				}
			}
			foreach(PortNode port in stationNode.ports)
			{
				// Ports without peer settings get no checks, but their linked peer station is
				// still visited below.
				PeerPortConfig peerPortConfig = port.portData.peerPort;
				if(peerPortConfig!=null)
				{
					ushort  portNr     = port.portData.PortNr;
					ushort  slot       = port.portData.Slot;

					// A named peer means this port declares its link; the else branch handles a
					// port that names none.
					if(!string.IsNullOrEmpty(peerPortConfig.StationName))
					{
						List<PNDevice> devices = new List<PNDevice>();
						devices.Add(pnConfig);
						devices.AddRange(pnConfig.slaveDevices);
						// This lookup spans the master and all slaves, excluded ones included; an
						// unknown name counts as non-IRT.
						PNDevice peerStation = devices.Find(
							x => string.Equals(x.StationName, peerPortConfig.StationName, System.StringComparison.InvariantCultureIgnoreCase));
						bool peerStationIsIRT = peerStation!=null && peerStation.IsIRT;

						// check cable delay mismatch  
						Guid taretSlaveID = stationNode.slaveConfig.guid;
						// Results for this port go to its port submodule when there is one,
						// otherwise to the station.
						if(port.portData.portSubmodule!=null)
							taretSlaveID = port.portData.portSubmodule.guid;
						bool isCableDelayError = false;
						// A zero cable delay is an error only when both this station and its peer
						// are IRT. The flag then skips the "different Cable Delay" check below, so
						// one port gets at most one cable-delay message.
						if(peerPortConfig.CableDelay==0 & isIRT & peerStationIsIRT)
						{
							string errorString = string.Format("IRT-Config: no Cable Delay defined for port-{0:000}", portNr);
							ValidationResult result =new ValidationResult(taretSlaveID, errorString, port.portData.portSubmoduleNr, ValidationPos.CableDelay);
							validationResults.Add(result);
							isCableDelayError = true;
						}

						// check peer mismatch and cable delay, consistency etc for IRT stations
						PortData peerPort = FindPort(pnConfig, stationNode.slaveConfig.guid, 
						                             peerPortConfig.StationName, peerPortConfig.portNr, peerPortConfig.peerSlot, true);
						// FindPort skips excluded slaves and this station's own guid, so such a
						// peer counts as missing; a peer named as the master is not reported even
						// when its port is not found.
						if(peerPort==null && !string.Equals(peerPortConfig.StationName, pnConfig.masterConfig.StationName, System.StringComparison.InvariantCultureIgnoreCase) )
						{
							string errorString = string.Format("IRT-Config: Peer-Config of port-{0:000} inconsistent: peer '{1}.port-{2:000}' does not exist",
							                                   portNr, peerPortConfig.StationName, peerPortConfig.portNr);
							ValidationResult result =new ValidationResult(taretSlaveID, errorString, port.portData.portSubmoduleNr, ValidationPos.PeerStation);
							validationResults.Add(result);
						}
						else if(peerPort != null)
						{
							// The peer port must point back at this port number and this station's
							// name; an empty back-reference and a different one get separate
							// messages.
							if(peerPort.PeerPortNr != portNr || !string.Equals(peerPort.PeerStationName, stationNode.slaveConfig.StationName, System.StringComparison.InvariantCultureIgnoreCase))
							{
								string errorString = string.Empty;
								if(string.IsNullOrEmpty(peerPort.PeerStationName))
								{
									errorString = string.Format("IRT-Config: Peer-Config of port-{0:000} inconsistent: '{1}.port-{2:000}' references no peer",
									                            portNr, peerPortConfig.StationName, peerPortConfig.portNr);
								}
								else
								{
									errorString = string.Format("IRT-Config: Peer-Config of port-{0:000} inconsistent: '{1}.port-{2:000}' references different peer",
									                            portNr, peerPortConfig.StationName, peerPortConfig.portNr);
								}
								ValidationResult result =new ValidationResult(taretSlaveID, errorString, port.portData.portSubmoduleNr, ValidationPos.PeerStation);
								validationResults.Add(result);
							}
							else if(!isCableDelayError && peerPort.peerPort!=null && peerPort.peerPort.CableDelay!=peerPortConfig.CableDelay)
							{
								string errorString = string.Format("IRT-Config: different Cable Delay defined for port-{0:000}", portNr);
								ValidationResult result =new ValidationResult(taretSlaveID, errorString, port.portData.portSubmoduleNr, ValidationPos.CableDelay);
								validationResults.Add(result);
							}
						}
					}
					else
					{
						PNDevice peerSlave;
						PortData peerPort = FindReferencingPort( pnConfig, stationNode.slaveConfig.StationName, 
						                                        portNr, slot, out peerSlave);
						// The referencing device is the first one, master first, whose first PDEV
						// has a port naming this station, port number and slot; when both ends are
						// IRT, a link declared on one side only is reported.
						if(peerPort!=null && peerSlave!=null)
						{
							// check error if master is for one IRT-device with other devices plugged to it
							if(isIRT && peerSlave.IsIRT)
							{
								string errorString = string.Format("IRT-Config: Peer-Config of port-{0:000} inconsistent: peer of '{1}.port-{2:000}'",
								                                   portNr, peerSlave.StationName, peerPort.PortNr);
								Guid taretSlaveID = stationNode.slaveConfig.guid;
								if(port.portData.portSubmodule!=null)
									taretSlaveID = port.portData.portSubmodule.guid;
								ValidationResult result =new ValidationResult(taretSlaveID, errorString, port.portData.portSubmoduleNr, ValidationPos.PeerStation);
								validationResults.Add(result);
							}
						}
					}
				}
				// The node is marked checked before recursing, so a peer that links back finds it
				// already visited.
				checkedNodes.Add(stationNode);
				if(port.PeerPortNode != null
				   && !checkedNodes.Contains(port.PeerPortNode.StationNode))
				{
					CheckStationPDPortData(pnConfig, validationResults, port.PeerPortNode.StationNode, checkedNodes);
				}
			}
		}

		/// <summary>
		/// Builds a device's node depth-first: one PortNode per port of every PDEV, and a
		/// recursively built child node for each peer found in PNDevices that is not yet in
		/// addedSlaves.
		/// </summary>
		protected StationNode CreateStationNode(PNDevice slaveConfig, List<PNDevice> addedSlaves)
		{
			StationNode rootNode = new StationNode(slaveConfig);
			// Adding the device before walking its ports keeps a peer that links back from
			// recursing into it again.
			addedSlaves.Add(slaveConfig);
			foreach(PDevConfig pdev in slaveConfig.pdevs)
			{
				foreach(PortData pdevPort in pdev.ports)
				{
					PortNode portNode = new PortNode(slaveConfig, pdev, pdevPort);
					portNode.StationNode = rootNode;
					rootNode.ports.Add(portNode);
					PeerPortConfig peerPort = pdevPort.peerPort;
					if(peerPort!=null)
					{
						PNDevice peerDevice = PNDevices.Find(x => string.Equals(x.StationName, peerPort.StationName, System.StringComparison.InvariantCultureIgnoreCase));
						if(peerDevice!=null && !addedSlaves.Contains(peerDevice))
						{
							StationNode stationNode = CreateStationNode(peerDevice, addedSlaves);
							// The peer's port is looked up on interface 0 only, by the port number
							// and slot stored in the peer settings.
							PortData foundPort = FindPort(peerDevice, 0, peerPort.portNr, peerPort.peerSlot);
							if(foundPort!=null)
							{
								addedSlaves.Add(peerDevice);
								// PeerPortNode is set only from the port that first reached the
								// peer. A port linking to an already-added device, or whose peer
								// port is not found, gets no link, so CheckStationPDPortData does
								// not walk into that peer from here.
								portNode.PeerPortNode = stationNode.ports.Find(x => x.portData == foundPort);
							}
						}
					}
				}
			}
			return rootNode;
		}
	}
}
