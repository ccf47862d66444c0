/*
 * Reports a device whose ports are all switched off; a port counts as active when it has no peer
 * settings or its peer settings are not disabled.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.ProfinetIO.Data;

namespace PELTELOR.ElreVia.ProfinetIO.Config
{
  internal class PortConfigValidator : Validator<PNDevice>
	{
		internal override void Validate(PNDevice device, List<ValidationResult> validationResults)
		{
			PortData refPort = null;
			bool bIsPortActive = false;
			foreach(PDevConfig pdev in device.pdevs)
			{
				foreach(PortData port in pdev.ports)
				{
					if(refPort == null)
						refPort = port;
					PeerPortConfig peerPort = port.peerPort;
					if(peerPort != null)
					{
						if(!peerPort.PortDisabled)
							bIsPortActive = true;
					}
					else
					{
						bIsPortActive = true;
					}
				}
			}
			// A device without any ports has no reference port and gets no error. The error goes
			// to the first port's submodule, or to the device when that port has none.
			if(!bIsPortActive && refPort != null)
			{
				string errorText = "All ports are deactivated ! At least one port must remain active!";
				Guid ownerID = device.guid;
				if(refPort.portSubmodule != null)
					ownerID = refPort.portSubmodule.guid;
				ValidationResult result = new ValidationResult(ownerID, errorText, refPort.portSubmoduleNr, ValidationPos.PeerStation);
				validationResults.Add(result);
			}
		}
 }
}
