using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Online.GwClient;

namespace PELTELOR.ElreVia.Core.Online
{
	/// <summary>
	/// Represents a gateway instance.
	/// </summary>
	[ReleasedInterface()]
	public interface IGateway
	{
		/// <summary>
		/// Display name of the gateway. It can be changed at any time, so identify a gateway by
		/// GatewayGuid and never by this name.
		/// </summary>
		String Name{get;set;}
		
		/// <summary>Every configured gateway has a unique guid.</summary>
		Guid GatewayGuid{get;}
		/// <summary>The instantiated driver gateway</summary>
		IGatewayDriver Driver{get;}
		/// <summary>Drivers parameters describing the physical connection</summary>
		IGatewayParams DriverParameters{get;set;}
		/// <summary>Plugin-GUI should set this upon gateway creation</summary>
		Guid DriverGuid{get;set;}
		/// <summary>Returns the driver name if the driver object has been set.</summary>
		string DriverName{get;}
		
		/// <summary>Returns true if the bus driver and parameters remain the same as given by params bdrvParams</summary>
		bool Matches(System.Guid guidDriver, IGatewayParams parameters);
		
		/// <summary>Synchronous gateway connect</summary>
		void Connect();
		/// <summary>Asynchronous gateway connect</summary>
		IAsyncResult BeginConnect(AsyncCallback callback, object state);
		/// <summary>Asynchronous gateway connect</summary>		
		void EndConnect(IAsyncResult asyncResult);
		/// <summary>Is the gateway already connected?</summary>
		bool IsConnected{get;}
		/// <summary>Disconnects the gateway from its communication partner Gateway/DeviceDriver</summary>
		void Disconnect();
		
		/// <summary>Start asynchronous scanning of the network</summary>
		IAsyncResult BeginEnumDevices(EnumDevicesCallback deviceCallback, AsyncCallback asyncCallback, object state);
		/// <summary>Synchronize ending the asynchronous scanning of the network</summary>		
		void EndEnumDevices(IAsyncResult asyncResult);
		
		/// <summary>Retrieve all cached devices</summary>		
		ITargetDescription[] GetCachedDevices();
		/// <summary>Add a device to the cache</summary>
		void AddDeviceToCache(ITargetDescription device);
		/// <summary>Remove a device from the cache</summary>
		void RemoveDeviceFromCache(ITargetDescription device);
		/// <summary>Clears all cached devices</summary>
		void ClearDeviceCache();
		
		/// <summary>
		/// Flags describing how this gateway is handled. They can be set after creation, so callers
		/// should read them fresh each time rather than keep a copy.
		/// </summary>
		GatewayFlags Flags{get;set;}
	}
}
