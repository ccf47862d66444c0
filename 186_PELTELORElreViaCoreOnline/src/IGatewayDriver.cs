/*
 * Declares the contract for a gateway driver, which describes its configurable parameters,
 * identifies itself by guid and name, and creates the device addresses and parameter sets used
 * with it.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;

namespace PELTELOR.ElreVia.Core.Online
{
	/// <summary>Represents a gateway driver.</summary>
	[ReleasedInterface]
	public interface IGatewayDriver
	{
		IGatewayParamDescription[] GetParameterDescriptions();
		
		/// <summary>Specifies the driver's Guid.</summary>
		Guid DriverGuid { get; }
		
		IDeviceAddress CreateDeviceAddress();
		IDeviceAddress CreateDeviceAddress(string stAddress);
		
		IGatewayParams CreateParams();
		string Name{get;}
		int MinPingInterval{ get;} //in seconds
	}
}
