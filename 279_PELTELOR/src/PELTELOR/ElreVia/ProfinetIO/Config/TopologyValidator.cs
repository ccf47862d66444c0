/*
 * Runs the general topology checks. TopologyBuilder builds the station nodes and the device list
 * from the configuration, and each node's ports are compared against their named peers. The MRP
 * view model then validates ring redundancy settings against the same builder. Peer mismatches
 * found here are reported as warnings, not errors.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.ProfinetIO.ConfigControls;
using PELTELOR.ElreVia.ProfinetIO.Data;

namespace PELTELOR.ElreVia.ProfinetIO.Config
{

	internal class TopologyValidator : TopologyValidatorBase
	{
		internal override void Validate(PNIOConfig pnConfig, List<ValidationResult> validationResults)
		{
			TopologyBuilder tb = new TopologyBuilder();
			tb.Init(pnConfig);
			PNDevices = tb.PNDevices;

			// check Topology / Peers
			foreach(StationNode stationNode in tb.stationNodes)
			{
				// Unlike the IRT check this does not recurse; every node comes directly from the
				// builder's list.
				CheckStationPDPortData(pnConfig, validationResults, stationNode);
			}
			// Validate redundancy config's plus start/end port node of topology
			MRPConfigViewModel mrpViewModel = new MRPConfigViewModel(tb, pnConfig.domainConfigs);
			mrpViewModel.Validate(validationResults);
		}

		private void CheckStationPDPortData(PNIOConfig pnConfig, List<ValidationResult> validationResults, StationNode stationNode)
		{
			foreach(PortNode port in stationNode.ports)
			{
				PeerPortConfig peerPortConfig = port.portData.peerPort;
				if(peerPortConfig!=null)
				{
					ushort portNr = port.portData.PortNr;
					if(!string.IsNullOrEmpty(peerPortConfig.StationName))
					{
						// Excluded slaves and the station's own guid are skipped, and a peer that
						// cannot be resolved is not reported here.
						PortData peerPort = FindPort(pnConfig, stationNode.slaveConfig.guid, peerPortConfig.StationName, peerPortConfig.portNr, peerPortConfig.peerSlot, true);
						if(peerPort != null)
						{
							// A peer port with an empty back-reference passes; only a different
							// port number or a different non-empty station name is reported.
							if(peerPort.PeerPortNr != portNr || (!string.IsNullOrEmpty(peerPort.PeerStationName) && !string.Equals(peerPort.PeerStationName, stationNode.slaveConfig.StationName, System.StringComparison.InvariantCultureIgnoreCase)))
							{
								string errorString = string.Format("Peer-Config of port-{0:000} inconsistent: '{1}.port-{2:000}' references different peer", portNr, peerPortConfig.StationName, peerPortConfig.portNr);
								System.Guid targetSlaveID = stationNode.slaveConfig.guid; // initialize
								if(peerPort.portSubmodule != null)
									targetSlaveID = peerPort.portSubmodule.guid;
								ValidationResult result = new ValidationResult(targetSlaveID, errorString, port.portData.portSubmoduleNr, ValidationPos.PeerStation, Core.Messages.Severity.Warning);
								validationResults.Add(result);
							}
						}
					}
				}
			}
		}

	}
}
