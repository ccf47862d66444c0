/*
 * Holds shared lookups for the topology validators: a port by the station name, port number and
 * slot it is configured under; the port that names a given station port as its peer; and a port on
 * one device by interface. The PNDevices field holds the device set that subclasses build their
 * graphs from. The base Validate does nothing.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.ProfinetIO.Data;

namespace PELTELOR.ElreVia.ProfinetIO.Config
{
	internal class TopologyValidatorBase : Validator<PNIOConfig>
	{
		protected List<PNDevice> PNDevices;

		internal override void Validate(PNIOConfig pnConfig, List<ValidationResult> validationResults)
		{
		}

		/// <summary>
		/// Searches the master and then every slave, excluded ones included, in the first PDEV
		/// only. The first match wins, and the out parameter is null when nothing matches.
		/// </summary>
		protected static PortData FindReferencingPort(PNIOConfig pnConfig, string stationName, ushort portNr, ushort portSlot, out PNDevice referencingSlave)
		{
			List<PNDevice> devices = new List<PNDevice>();
			devices.Add(pnConfig);
			devices.AddRange(pnConfig.slaveDevices);
			foreach(PNDevice device in devices)
			{
				if(device.pdevs.Count > 0)
				{
					PortData refPort = device.pdevs[0].ports.Find( x => string.Equals(x.PeerStationName, stationName, System.StringComparison.InvariantCultureIgnoreCase) && x.PeerPortNr == portNr && x.Slot == portSlot);
					if(refPort != null)
					{
						referencingSlave = device;
						return refPort;
					}
				}
			}
			referencingSlave = null;
			return null;
		}
		
		/// <summary>
		/// The master is always searched, and noExclude drops excluded slaves. A device with the
		/// ownStation guid is skipped even when its name matches, and only its first PDEV is looked
		/// at.
		/// </summary>
		protected static PortData FindPort(PNIOConfig pnConfig, Guid ownStation, string stationName, ushort portNr, ushort portSlot, bool noExclude)
		{
			List<PNDevice> devices = new List<PNDevice>();
			devices.Add(pnConfig);
			if(noExclude)
				devices.AddRange(pnConfig.slaveDevices.FindAll(d => !d.exclude));
			else
				devices.AddRange(pnConfig.slaveDevices);
			foreach(PNDevice device in devices)
			{
				if(device.guid != ownStation && string.Equals(device.StationName, stationName, System.StringComparison.InvariantCultureIgnoreCase))
				{
					if(device.pdevs.Count > 0)
					{
						PortData port = device.pdevs[0].ports.Find(x => x.PortNr == portNr && x.Slot == portSlot);
						if(port != null)
						{
							return port;
						}
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Unlike the other overload, this searches every PDEV of the device whose interface number
		/// matches, returning the first port with that number and slot.
		/// </summary>
		protected static PortData FindPort(PNDevice peerSlaveConfig, ushort interfaceNr, ushort portNr, ushort portSlot)
		{
			foreach(PDevConfig pdev in peerSlaveConfig.pdevs)
			{
				if(pdev.interfaceNr == interfaceNr)
				{
					foreach(PortData port in pdev.ports)
					{
						if(port.PortNr == portNr && port.Slot ==portSlot)
						{
							return port;
						}
					}
				}
			}
			return null;
		}

	}
}
