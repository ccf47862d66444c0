/*
 * Builds a port-level graph of the controller, its redundant partner when PLC redundancy is
 * active, and every slave device not marked exclude, then finds rings in it. Init does the whole
 * build. It makes a StationNode with one PortNode per configured port, links each port to its peer
 * by station name and port/slot, and searches loops depth-first from each linked port. It then
 * numbers the rings from 1 and records a RingLink per station on both the ring and the station.
 * The results stay in PNDevices, stationNodes and rings.
 */
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ProfinetIO.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.ProfinetIO.Config
{
	internal class TopologyBuilder
	{
		internal PNIOConfig pnConfig;
		/// <summary>
		/// Each call replaces PNDevices and stationNodes, and at the end rings, so calling it again
		/// rebuilds everything from the given config.
		/// </summary>
		internal void Init(PNIOConfig pnConfig)
		{
			this.pnConfig = pnConfig;
			PNDevices = new List<PNDevice>();
			this.PNDevices.Add(pnConfig);
			PNControllerR pnControllerR = null;
			if (pnConfig.IsPlcRedundancyActive)
			{
				pnControllerR = new PNControllerR(pnConfig);

				PNDevices.Add(pnControllerR);
			}

			PNDevices.AddRange(pnConfig.slaveDevices.FindAll(d => d.exclude == false));

			List<PNDevice> stuNodes = new List<PNDevice>();

			stationNodes = new List<StationNode>();
			// The controller, and its redundant partner, get a station node only when the
			// controller has pdevs; otherwise they take no part in ring search.
			if (pnConfig.pdevs.Count > 0)
			{
				StationNode stationNode = CreateStationNode(pnConfig);
				stationNodes.Add(stationNode);

				if (pnConfig.IsPlcRedundancyActive)
				{
					StationNode redon = CreateStationNode(pnControllerR);
					stationNodes.Add(redon);
				}
			}

			// create stationNodes
			foreach (PNDevice slaveConfig in pnConfig.slaveDevices.FindAll(d => d.exclude == false))
			{
				StationNode stationNode = CreateStationNode(slaveConfig);
				stationNodes.Add(stationNode);
			}


			// Linking runs only after every station exists, so a peer can be found wherever it
			// sits in the list.
			foreach (var stationNode in stationNodes)
			{
				// Namen der Nachbarn suchen
				LinkNode(stationNode, stationNodes);
			}

			List<List<TopoNode>> subGraphs = new List<List<TopoNode>>();
			List<TopoNode> ringNodeList = new List<TopoNode>();
			List<TopoRing> rings;

			foreach (StationNode stationNode in stationNodes)
			{
				foreach (PortNode portNode in stationNode.ports.FindAll(x => x.PeerPortNode != null)) // nur Ports, die einen Nachbarn haben
				{
					// Ports already taken into an earlier ring are skipped, so a loop is not
					// recorded a second time when the search starts from another of its ports.
					if (ringNodeList.Contains(portNode))
						continue;
					// search for ports that has a peerport which is in the path belonging to the startNode 
					List<TopoNode> subGraph = FindRing(portNode);
					if (subGraph.Count > 0)
					{
						ringNodeList.AddRange(subGraph);
						subGraphs.Add(subGraph);
					}
				}
			}

			rings = new List<TopoRing>();
			// Incremented before use, so the first ring gets index 1.
			ushort i = 0;
			foreach (var ring in subGraphs)
			{
				TopoRing tpRing = new TopoRing();
				i++;
				tpRing.index = i;
				tpRing.nodes = ring;
				rings.Add(tpRing);

				// Ports are tagged with their ring first so the next pass can pick out this
				// station's ports that belong to this ring.
				foreach (TopoNode topoNode in ring)
				{
					PortNode portNode = topoNode as PortNode;
					if (portNode != null)
						portNode.Ring = tpRing;
				}

				foreach (TopoNode topoNode in ring)
				{
					StationNode stationNode = topoNode as StationNode;
					if (stationNode != null)
					{
						RingLink ringLink = new RingLink();
						ringLink.stationNode = stationNode;
						ringLink.ring = tpRing;

						foreach (PortNode portNode in stationNode.ports)
						{
							if (portNode.Ring == tpRing)
							{
								// The first two matching ports in port order fill port1 and port2,
								// and the link's interface number comes from the first one.
								if (ringLink.port1 == null)
								{
									ringLink.interfaceNr = portNode.pdev.interfaceNr;
									ringLink.port1 = portNode;
								}
								else if (ringLink.port2 == null)
								{
									ringLink.port2 = portNode;
								}
							}
						}

						tpRing.linkNodes.Add(ringLink);
						stationNode.ringLinks.Add(ringLink);

						// The instance number counts the links on the same interface, so a station
						// in several rings on one interface gets 0, 1, ... in ring order; only the
						// pass for the link's own interface assigns the count.
						foreach (var pdev in stationNode.slaveConfig.pdevs)
						{
							ushort instnr = 0;
							foreach (var link in stationNode.ringLinks)
							{
								if (link.interfaceNr == pdev.interfaceNr && pdev.interfaceNr == ringLink.interfaceNr)
								{
									ringLink.instanceNr = instnr++;
								}
							}
						}
					}
				}
			}
			this.rings = rings;
		}

		/// <summary>
		/// Every PortNode gets a back reference to its station, which FindPort relies on to step
		/// from a port to its station.
		/// </summary>
		protected StationNode CreateStationNode(PNDevice slaveConfig)
		{
			StationNode stationNode = new StationNode(slaveConfig);

			foreach (PDevConfig pdev in slaveConfig.pdevs)
			{
				foreach (PortData portData in pdev.ports)
				{
					PortNode portNode = new PortNode(slaveConfig, pdev, portData);
					portNode.StationNode = stationNode;
					stationNode.ports.Add(portNode);
				}
			}
			return stationNode;
		}

		/// <summary>
		/// Station names match case-insensitively, and the peer port must match both port number
		/// and slot. A port with no peer entry or no match keeps a null PeerPortNode. Each port is
		/// set only from its own peer entry, so links are not made symmetric.
		/// </summary>
		private void LinkNode(StationNode stationNode, List<StationNode> nodes)
		{
			foreach (PortNode portNode in stationNode.ports)
			{
				PeerPortConfig peerPortConfig = portNode.portData.peerPort;
				if (peerPortConfig != null && !String.IsNullOrEmpty(peerPortConfig.StationName))
				{
					StationNode peerStationNode = nodes.Find(x => string.Equals(x.slaveConfig.StationName, peerPortConfig.StationName, StringComparison.InvariantCultureIgnoreCase));
					if (peerStationNode != null)
					{
						PortNode peerPortNode = peerStationNode.ports.Find(x => x.portData.PortNr == peerPortConfig.portNr && x.portData.Slot == peerPortConfig.peerSlot);
						if (peerPortNode != null)
						{
							portNode.PeerPortNode = peerPortNode;
						}
					}
				}
			}
		}

		/// <summary>
		/// Returns an empty list when no loop comes back to the starting port.
		/// </summary>
		private List<TopoNode> FindRing(PortNode portNode)
		{
			List<TopoNode> nodes = new List<TopoNode>();
			bool foundRing = FindPort(portNode, portNode, new List<PortNode>(), nodes);
			return nodes;
		}


		/// <summary>
		/// Depth-first walk: from currentPort it jumps to the peer station and tries that station's
		/// other ports. A peer station already on the path is refused unless it is the start
		/// station. Nodes are added only while a found loop unwinds. For A.p1–B.p1, B.p2–C.p1 and
		/// C.p2–A.p2, starting at A.p1 gives A.p1, A, A.p2, C.p2, C, C.p1, B.p2, B, B.p1.
		/// </summary>
		private bool FindPort(PortNode startNode, PortNode currentPort, List<PortNode> path, List<TopoNode> nodes)
		{
			StationNode station = currentPort.StationNode; // current station
			StationNode peerStation = null;
			if (currentPort.PeerPortNode != null)
			{
				peerStation = currentPort.PeerPortNode.StationNode;

				PortNode peerNode = path.Find(n => n.StationNode == peerStation && n.StationNode != startNode.StationNode); // is already in path
				if (peerNode != null)
				{
					return false;
				}
			}
			else
				return false;

			// The port is removed again before a failed return, so other branches may still pass
			// through it.
			path.Add(currentPort);
			// check all other ports of the station
			List<PortNode> otherPorts = peerStation.ports.FindAll(p => p != currentPort.PeerPortNode);

			// search starting port
			foreach (PortNode port in otherPorts)
			{
				// The loop closes when a port of the reached station, other than the one just
				// entered, is the start port.
				if (port == startNode)
				{
					nodes.Add(startNode);
					nodes.Add(startNode.StationNode);
					nodes.Add(currentPort.PeerPortNode);
					return true;
				}
			}


			foreach (PortNode port in otherPorts)
			{
				if (port.PeerPortNode != null)
				{
					if (!path.Contains(port))
					{
						// Each unvisited neighbour port is tried in turn until one closes the
						// loop.
						if (FindPort(startNode, port, path, nodes))
						{
							nodes.Add(port);
							nodes.Add(port.StationNode);
							nodes.Add(currentPort.PeerPortNode);
							return true;
						}
						else
						{
							continue;
						}

					}
				}
			}
			path.Remove(currentPort);
			return false;
		}

		internal List<PNDevice> PNDevices = new List<PNDevice>();
		internal List<StationNode> stationNodes = new List<StationNode>();
		internal List<TopoRing> rings = new List<TopoRing>();

	}

	internal class TopoRing
	{
		internal ushort index;
		internal string name = String.Empty;
		internal List<TopoNode> nodes = new List<TopoNode>();
		internal List<RingLink> linkNodes = new List<RingLink>();

		/// <summary>
		/// True only if every station in the ring has an MRP instance for the given domain; a ring
		/// with no stations passes.
		/// </summary>
		internal bool CheckConfigMember(Guid mrpDomainUUID)
		{
			foreach (TopoNode topoNode in nodes)
			{
				if (topoNode is StationNode)
				{
					StationNode stationnode = topoNode as StationNode;
					if (stationnode.CheckConfigMember(mrpDomainUUID) == false)
						return false;
				}
			}
			return true;
		}
	}

	/// <summary>
	/// One station's part in one ring; port1 or port2 stays null when the station has fewer ring
	/// ports.
	/// </summary>
	internal class RingLink
	{
		internal ushort interfaceNr;
		internal ushort instanceNr;
		internal TopoRing ring;
		internal StationNode stationNode;
		internal PortNode port1;
		internal PortNode port2;
	}

	/// <summary>
	/// Empty common base so ports and stations can share one ring node list.
	/// </summary>
	internal class TopoNode
	{

	}

	internal class StationNode : TopoNode
	{
		internal PNDevice slaveConfig;
		internal List<PortNode> ports = new List<PortNode>();
		internal List<RingLink> ringLinks = new List<RingLink>();

		internal StationNode(PNDevice slaveConfig)
		{
			this.slaveConfig = slaveConfig;
		}

		internal string Name
		{
			get { return slaveConfig.StationName; }
		}

		/// <summary>
		/// True as soon as any pdev of the station holds an MRP instance with the given domain
		/// UUID.
		/// </summary>
		internal bool CheckConfigMember(Guid mrpDomainUUID)
		{
			foreach (PDevConfig pdev in slaveConfig.pdevs)
			{
				MRP_Instance mrpinst = pdev.mrpInstances.Find(m => m.MRP_DomainUUID == mrpDomainUUID);
				if (mrpinst != null)
					return true;
			}
			return false;
		}
	}

	internal class PortNode : TopoNode
	{
		internal PNDevice slaveConfig;
		internal PDevConfig pdev;
		internal PortData portData;
		internal StationNode StationNode;
		internal PortNode PeerPortNode;
		internal TopoRing Ring;

		internal PortNode(PNDevice slaveConfig, PDevConfig pdev, PortData portData)
		{
			this.slaveConfig = slaveConfig;
			this.pdev = pdev;
			this.portData = portData;
		}

		/// <summary>
		/// With portNameLen 8, station dev and port 1 give "dev.port-001". Otherwise the slot is
		/// appended, e.g. slot 32768 gives "dev.port-001-32768".
		/// </summary>
		internal String Name
		{
			get
			{
				if (slaveConfig.portNameLen == 8)
					return String.Format("{0}.port-{1:000}", slaveConfig.StationName, portData.PortNr);

				return String.Format("{0}.port-{1:000}-{2:00000}", slaveConfig.StationName, portData.PortNr, portData.Slot);
			}
		}
	}
}
