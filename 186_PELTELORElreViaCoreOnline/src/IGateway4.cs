using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online.GwClient;

namespace PELTELOR.ElreVia.Core.Online
{
	/// <summary>
	/// Enhances <see cref="IGateway">IGateway</see> by the possibility to to resolve device addresses that are usually addressing device networks.
	/// </summary>
	[ReleasedInterface()]
	public interface IGateway4 : IGateway3
	{
		/// <summary>Start asynchronous resolving of a device name with timeout control.</summary>
		System.IAsyncResult BeginResolveName(string nodeName, uint uiTimeoutMs, bool bFinishWithFirstNode, EnumDevicesCallback deviceCallback, System.AsyncCallback asyncCallback, object state);
		/// <summary>Synchronize ending the asynchronous resolving</summary>		
		void EndResolveName(IAsyncResult asyncResult);
		
		/// <summary>Start asynchronous resolving of an unclassified address for the current gateway device.</summary>
		System.IAsyncResult BeginResolveAddress(byte byAddrComponentLength, byte[] byAddress, uint timeoutMs, EnumDevicesCallback deviceCallback, AsyncCallback asyncCallback, object state);		
	}
}
