using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online.GwClient;

namespace PELTELOR.ElreVia.Core.Online
{
	/// <summary>
	/// Enhances <see cref="IGateway">IGateway</see> by the possibility to resolve parts 
	/// of an address instead of the complete address.
	/// </summary>
	[ReleasedInterface()]
	public interface IGateway2 : IGateway
	{
		/// <summary>Start asynchronous resolving of a block driver address.
		/// NOTE: The address is <i>NOT</i> automatically transformed into a device address first. Therefore,
		/// <see cref="Device.DeviceConfigurationHelper"/>.TransformBlkDrvAddressToDevAddress needs to be called by the gateway
		/// driver, if required.</summary>
		IAsyncResult BeginResolveBlockDriverAddress(BlockDriverType blkDrvType, byte byBlkDrvFlags, byte byAddrBitLength, byte[] byAddress, EnumDevicesCallback deviceCallback, AsyncCallback asyncCallback, object state);

		/// <summary>Synchronize ending the asynchronous resolving</summary>		
		void EndResolveBlockDriverAddress(IAsyncResult asyncResult);

		/// <summary>Start asynchronous resolving of an unclassified address for the current gateway device.</summary>
		IAsyncResult BeginResolveAddress(byte byAddrComponentLength, byte[] byAddress, EnumDevicesCallback deviceCallback, AsyncCallback asyncCallback, object state);

		/// <summary>Synchronize ending the asynchronous resolving</summary>		
		void EndResolveAddress(IAsyncResult asyncResult);
	}
}
