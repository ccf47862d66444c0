using System;

using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Online.GwClient;

namespace PELTELOR.ElreVia.OnlineManager
{
	/// <summary>
	/// Wrapper for a gateway class.
	/// It knows the connection state of the gateway
	/// </summary>
	public class GatewayWrapper : IGateway4
	{
     	#region - Members

		/// <summary>
		/// All interface members forward to this instance. The wrapper adds only connection
		/// tracking, and the Not Supported errors where the instance lacks a newer interface.
		/// </summary>
		readonly GatewayInstance _gwInstance;
		bool _bConnected;

		#endregion

		#region - Interface/Instance

		internal GatewayWrapper(GatewayInstance instance)
		{
			_gwInstance = instance;
		}

		/// <summary>
		/// The finalizer disconnects a connection that was never closed, but it runs on the
		/// finalizer thread at an unknown time.
		/// </summary>
		~GatewayWrapper()
		{
			if (_bConnected && _gwInstance != null)
				_gwInstance.Disconnect();
			_bConnected = false;
		}

        public IGatewayDriver Driver
        {
           get { return _gwInstance.Driver; }
        }

        public Guid GatewayGuid
        {
            get { return _gwInstance.GatewayGuid; }
        }

        public string DriverName
        {
            get { return _gwInstance.DriverName; }
        }

		#endregion

		#region - IGateway

		/// <summary>
		/// The gateway name
		/// </summary>
		public string Name
		{
			get { return _gwInstance.Name; }
			set { _gwInstance.Name = value; }
		}

		/// <summary>
		/// The driver for the gateway
		/// </summary>
		public Guid DriverGuid
		{
			get { return _gwInstance.DriverGuid; }
			set { _gwInstance.DriverGuid = value; }
		}

		/// <summary>
		/// The parameters for the gateway
		/// </summary>
		public IGatewayParams DriverParameters
		{
			get { return _gwInstance.DriverParameters; }
			set { _gwInstance.DriverParameters = value; }
		}

		/// <summary>
		/// Checks whether this instance matches the specified parameters.
		/// </summary>
		/// <param name="guidDriver">The driver for which to check</param>
		/// <param name="parameters">The parameters to check</param>
		/// <returns>true if this instance matches to the parameters, otherwise false</returns>
		public bool Matches(Guid guidDriver, IGatewayParams parameters)
		{
			return _gwInstance.Matches(guidDriver, parameters);
		}

		/// <summary>
		/// Connects a gateway instance with a physical gateway (or over a physical gateway to another gateway instance).
		/// Gateway... : See IGateway.
		/// </summary>
		public void Connect()
		{
            try
            {
				// The flag is set before connecting, so IsConnected already reads true while the
				// connect is in progress. A failure resets it and rethrows.
				_bConnected = true;
				_gwInstance.Connect();
			}
			catch
			{
				_bConnected = false;
   				throw;
			}
		}
		public IAsyncResult BeginConnect(AsyncCallback callback, Object state)
		{
            try
            {
				// An asynchronous connect is reported as connected from the moment it starts. Only
				// an exception here or in EndConnect clears the flag.
				_bConnected = true;
				return _gwInstance.BeginConnect(callback, state);
			}
			catch
			{
				_bConnected = false;
   				throw;
			}
		}
		public void EndConnect(IAsyncResult asyncResult)
		{
			try
			{
				_gwInstance.EndConnect(asyncResult);
			}
			catch
			{
				// On success the flag keeps the true value set by BeginConnect.
				_bConnected = false;
				throw;
			}
		}

		/// <summary>
		/// Returns whether the gateway is connected.
		/// </summary>
		/// <value>True if the gateway is connected, false otherwise</value>
		public bool IsConnected
		{
			get { return _bConnected; }
		}

		/// <summary>
		/// Disconnects a gateway instance from a physical gateway connection.
		/// See IGateway.
		/// </summary>
		public void Disconnect()
		{
			// The flag is cleared before the instance disconnects, so a throwing Disconnect still
			// leaves the wrapper marked disconnected. Calling this while not connected only fails
			// in debug builds and does nothing in release.
			if (_bConnected)
			{
				_bConnected = false;
                _gwInstance.Disconnect();
			}
			else
			    System.Diagnostics.Debug.Fail("Call to Disconnect not allowed if not connected");

		}		

		public IAsyncResult BeginEnumDevices(EnumDevicesCallback deviceCallback, AsyncCallback asyncCallback, Object state)
		{
			return _gwInstance.BeginEnumDevices(deviceCallback, asyncCallback, state);
		}
		public void EndEnumDevices(IAsyncResult asyncResult)
		{
			_gwInstance.EndEnumDevices(asyncResult);
		}

		public ITargetDescription[] GetCachedDevices()
		{
			return _gwInstance.GetCachedDevices();
		}

		public void AddDeviceToCache(ITargetDescription device)
		{
			_gwInstance.AddDeviceToCache(device);
		}

		public void RemoveDeviceFromCache(ITargetDescription device)
		{
			_gwInstance.RemoveDeviceFromCache(device);
		}

		public void ClearDeviceCache()
		{
			_gwInstance.ClearDeviceCache();
		}
        
		/// <summary>
		/// Gets or sets the Flags
		/// </summary>
		public GatewayFlags Flags
		{
			get { return _gwInstance.Flags; }
			set { _gwInstance.Flags = value; }
		}
		#endregion
        #region IGateway2 extensions

		public IAsyncResult BeginResolveBlockDriverAddress(BlockDriverType blkDrvType, byte byBlkDrvFlags, byte byAddrBitLength, byte[] byAddress, EnumDevicesCallback deviceCallback, AsyncCallback asyncCallback, Object state)
		{
			// The instance is tested for the newer interface on every call; if it lacks it, a
			// plain Exception carrying the not supported text is thrown.
			IGateway2 gw2 = _gwInstance as IGateway2;
            if (gw2 != null)
				return gw2.BeginResolveBlockDriverAddress(blkDrvType, byBlkDrvFlags, byAddrBitLength, byAddress, deviceCallback, asyncCallback, state);
			else
				throw new Exception(Strings.ErrNotSupported);
		}

		public void EndResolveBlockDriverAddress(IAsyncResult asyncResult)
		{
			IGateway2 gw2 = _gwInstance as IGateway2;
            if (gw2 != null)
				gw2.EndResolveBlockDriverAddress(asyncResult);
			else
				throw new Exception(Strings.ErrNotSupported);
		}

        public IAsyncResult BeginResolveAddress(byte byAddrComponentLength, byte[] byAddress, EnumDevicesCallback deviceCallback, AsyncCallback asyncCallback, Object state)
		{
			IGateway2 gw2 = _gwInstance as IGateway2;
            if (gw2 != null)
                return gw2.BeginResolveAddress(byAddrComponentLength, byAddress, deviceCallback, asyncCallback, state);
			else
				throw new Exception(Strings.ErrNotSupported);
		}
        public void EndResolveAddress(IAsyncResult asyncResult)
		{
			IGateway2 gw2 = _gwInstance as IGateway2;
            if (gw2 != null)
				gw2.EndResolveAddress(asyncResult);
			else
				throw new Exception(Strings.ErrNotSupported);
		}
		#endregion
		#region IGateway3

		public void FinishResolveOperation(UInt32 uiRemainingTimeoutMs, AdjustTimeoutUseCase useCase)
		{
            IGateway3 gw3 = _gwInstance as IGateway3;
            if (gw3 != null)
                gw3.FinishResolveOperation(uiRemainingTimeoutMs, useCase);
			else
				throw new Exception(Strings.ErrNotSupported);
		}

		#endregion
		#region IGateway4

        public IAsyncResult BeginResolveName(String nodeName, UInt32 uiTimeoutMs, Boolean bFinishWithFirstNode, EnumDevicesCallback deviceCallback, AsyncCallback asyncCallback, Object state)
        {
                // No capability check here: BeginResolveName and EndResolveName are called on
                // GatewayInstance directly.
                return _gwInstance.BeginResolveName(nodeName, uiTimeoutMs, bFinishWithFirstNode, deviceCallback, asyncCallback, state);
		}
        public void EndResolveName(IAsyncResult asyncResult)
		{
                _gwInstance.EndResolveName(asyncResult);
		}


		public IAsyncResult BeginResolveAddress(byte byAddrComponentLength, byte[] byAddress, UInt32 timeoutMs, EnumDevicesCallback deviceCallback, AsyncCallback asyncCallback, Object state)
		{
			// This overload takes an extra timeout and needs IGateway4; the overload without a
			// timeout only needs IGateway2.
			IGateway4 gw4 = _gwInstance as IGateway4;
			if (gw4 != null)
				return gw4.BeginResolveAddress(byAddrComponentLength, byAddress, timeoutMs, deviceCallback, asyncCallback, state);
			else
				throw new Exception(Strings.ErrNotSupported);
		}

		#endregion
        /// <summary>
        /// Returns the gateway Instance.
        /// </summary>
        /// <value>The gateway instance</value>
        internal GatewayInstance Instance
        {
            get { return _gwInstance; }
        }

	}
}
