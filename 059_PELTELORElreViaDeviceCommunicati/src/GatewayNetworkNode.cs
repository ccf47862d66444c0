#region Using directives

using System;
using System.Collections;
using System.Diagnostics;
using System.Drawing;
using System.Threading;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Online.GwClient;
using PELTELOR.ElreVia.DeviceObject;

#endregion

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	/// <summary>
	///     Knoten im Tree steht für ein Gateway.
	/// </summary>
	public class GatewayNetworkNode : NetworkNode
	{
		#region own members

		private readonly IGateway _gateway;

		// for enumerating devices
		private IGateway _gatewayForEnumDevices; // eine Kopie des Gateways, um die Netzwerkeigenschaften nicht zu beeinflussen
		private IAsyncResult _asyncResForEnumDevices;
		private DeviceCallbackHandler _deviceCallback;
		private NetworkScanAsyncResult _networkScanAsyncResult;
		private BlockDriverType _blkDrvType;
		private byte[] _byAddress;
		private byte _byAddrLength;
		private byte _byBlkDrvFlags;

		private GatewayInteraction _gatewayInteraction;

		private bool _bUpdatingOnlineState;

		#endregion

		#region data members

		private string _stNewName = string.Empty;
		/// <summary>
		/// Zero ticks makes the first ping-interval check pass at once.
		/// </summary>
		private DateTime _dtLastConnectComplete = new DateTime(0L);

		#endregion

		#region ODC handling

		public GatewayNetworkNode(IGateway gateway)
		{
			_gateway = gateway;
		}


		/// <summary>
		///     Referenz auf das <see cref="IGateway" />.
		/// </summary>
		public IGateway Gateway
		{
			get { return _gateway; }
		}

		#endregion

		#region Property definitions

		public override string NewName
		{
			get { return _stNewName; }
			set { _stNewName = value; }
		}

		public override string Name
		{
			get { return _gateway.Name; }
			// Renaming the node renames the gateway object itself.
			set { _gateway.Name = value; }
		}

		public override string GetNodeAddress()
		{
			return _gateway.Name;
		}

		/// <summary>
		///     Baum-String.
		/// </summary>
		public override string TreeString
		{
			get
			{
				// The suffix shows while any scan or address resolution uses the gateway copy.
				if (NetworkScanInProgress)
					return Name + " (" +
					       APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "GWScanningLabel") + ")";
				return Name;
			}
		}

		#endregion

		#region Public methods

		/// <summary>
		///     This method checks if the node can be the parent node of the node given in the arguments
		/// </summary>
		public override bool CanAddChildNode(NetworkNode node)
		{
			return node is DeviceNetworkNode;
		}

		public override void FillPropertyTable(IDictionary dictionary)
		{
			dictionary[
					APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "PropertyNodeName")] =
				Name;
			dictionary[
					APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "PropertyDriver")] =
				_gateway.DriverName;
			IGatewayDriver gatewayDriver = APEnvironment.OnlineMgr.GetGatewayDriver(_gateway.DriverGuid);
			IGatewayParams gatewayParams = _gateway.DriverParameters;

			if (gatewayDriver != null && gatewayParams != null)
			{
				foreach (IGatewayParamDescription paramDesc in gatewayDriver.GetParameterDescriptions())
				{
					if (paramDesc.Id < gatewayParams.Ids.Length)
					{
						// This value is overwritten just below in both branches; only the later
						// write counts.
						dictionary[paramDesc.Name] = gatewayParams[paramDesc.Id].ToString();

						var pd2 = paramDesc as IGatewayParamDescription2;
						// Read-only parameters show their description default rather than the
						// stored value.
						if (pd2 != null && pd2.ReadOnly)
						{
							dictionary[paramDesc.Name] = paramDesc.Default.ToString();
						}
						else
						{
							dictionary[paramDesc.Name] = gatewayParams[paramDesc.Id].ToString();
						}
					}
				}
			}
		}

		/// <summary>
		///     Einen Node-Container holen, der den Text und den Image-Index enthält.
		/// </summary>
		public override NetworkNodeData GetNodeData()
		{
			return new NetworkNodeData(TreeString, TreeString, FontStyle.Regular, ImageIndex);
		}

		/// <summary>
		///     Beginnt den Verbindungs-Aufbau zum Target-System.
		/// </summary>
		/// <param name="callback">Verbindungsende-<see cref="AsyncCallback">Callback</see></param>
		/// <param name="state">Callback-<see cref="IAsyncResult.AsyncState" /></param>
		/// <returns>
		///     Ein AsyncResult, oder null, wenn die zyklische Aktualisierung (<see cref="_bUpdatingOnlineState" />) gerade läuft
		///     oder das Ping-Intervall noch nicht abgelaufen ist.
		/// </returns>
		public override IAsyncResult BeginUpdateOnlineState(AsyncCallback callback, object state)
		{
			try
			{
				// Only one connect at a time; the flag is reset only in EndUpdateOnlineState, so a
				// caller that drops the result blocks further pings.
				if (!_bUpdatingOnlineState)
				{
					int minPingInterval = _gateway.Driver.MinPingInterval;
					// A MinPingInterval of zero or less disables pinging entirely and the method
					// always returns null.
					if (minPingInterval > 0)
					{
						TimeSpan timeSpan = DateTime.Now.Subtract(_dtLastConnectComplete);
						// With an interval of 10 and the last completion 7 seconds ago nothing
						// starts; at 10 seconds or more a connect begins.
						if (timeSpan.TotalSeconds >= minPingInterval)
						{
							_bUpdatingOnlineState = true;
							return _gateway.BeginConnect(callback, state);
						}
					}
				}
				return null;
			}
			catch (Exception)
			{
				// The flag may already be true if BeginConnect threw; EndUpdateOnlineState must be
				// called with this result to clear it.
				return new ConnectFailedAsyncRes(state);
			}
		}

		/// <summary>
		///     Update the Online State. Called from main thread.
		/// </summary>
		public override OnlineState EndUpdateOnlineState(IAsyncResult asyncResult)
		{
			if (asyncResult == null)
			{
				throw new ArgumentNullException("asyncResult");
			}

			try
			{
				if (asyncResult is ConnectFailedAsyncRes)
					OnlineState = OnlineState.Offline;
				else
				{
					_gateway.EndConnect(asyncResult);
					// A successful ping connects and immediately disconnects; only reachability is
					// recorded.
					_gateway.Disconnect();
					OnlineState = OnlineState.Online;
				}
			}
			catch (Exception)
			{
				OnlineState = OnlineState.Offline;
			}
			finally
			{
				_bUpdatingOnlineState = false;
				// The interval is counted from completion, not from the start of the connect.
				_dtLastConnectComplete = DateTime.Now;
			}
			return OnlineState;
		}

		#endregion

		#region Image handling

		/// <summary>
		///     Liefert den Bild-Index in Abhängigkeit vom Online-Status.
		/// </summary>
		internal int ImageIndex
		{
			get
			{
				// Image slots 3, 4 and 5 of the shared ImageList stand for unknown, offline and
				// online.
				switch (OnlineState)
				{
					case OnlineState.DontKnow:
						return 3;
					case OnlineState.Offline:
						return 4;
					case OnlineState.Online:
						return 5;
					default:
						Debug.Fail("Unknown OnlineState");
						return 3;
				}
			}
		}

		#endregion

		#region Methoden für die Netzwerkabfrage

		/// <summary>
		///     Sucht in der aktuellen Knoten-Hierarchie nach dem Gerät.
		/// </summary>
		/// <param name="address">Adresse des Geräts, auf das <see cref="IDeviceAddress.CompareAddress" /> angewendet wird.</param>
		public DeviceNetworkNode FindDevice(IDeviceAddress address)
		{
			// Children are cast to DeviceNetworkNode; CanAddChildNode admits only that type, so
			// the cast holds for children added through AddChild.
			foreach (DeviceNetworkNode device in _children)
			{
				DeviceNetworkNode devFind = device.FindDevice(address);
				if (devFind != null)
				{
					return devFind;
				}
			}
			return null;
		}

		/// <summary>
		///     Sucht in der aktuellen Knoten-Hierarchie nach dem nächsthöheren Vater-Knoten.
		/// </summary>
		/// <param name="addrNode">
		///     Adresse des Geräts, die als erstes mit
		///     <see cref="IDeviceAddress.ContainsAddress" /> getestet wird.
		/// </param>
		public DeviceNetworkNode FindClosestAncestor(IDeviceAddress addrNode)
		{
			foreach (DeviceNetworkNode device in _children)
			{
				DeviceNetworkNode devFind = device.FindClosestAncestor(addrNode);
				if (devFind != null)
				{
					return devFind;
				}
			}
			return null;
		}

		/// <summary>
		///     Prüfung, ob im aktuellen Gateway eine Netzwerkabfrage
		///     durchgeführt wird.
		/// </summary>
		public bool NetworkScanInProgress
		{
			get { return _gatewayForEnumDevices != null; }
		}

		/// <summary>
		/// Start resolving an address.
		/// </summary>
		/// <param name="byAddrComponentLength">Length of the address components.</param>
		/// <param name="byAddress">Address</param>
		/// <param name="deviceCallback">Callback called for each responding target device.</param>
		/// <param name="callback">Callback called when the scan is complete.</param>
		/// <param name="state">Custom state of the asyncronous method.</param>
		/// <returns>AsyncResult.</returns>
		/// <exception cref="PELTELOR.ElreVia.Core.Online.GWException">
		///     Das <see cref="IGateway">Gateway</see> existiert nicht mehr.
		/// </exception>
		internal IAsyncResult BeginResolveAddress(byte byAddrComponentLength, byte[] byAddress,
			DeviceCallbackHandler deviceCallback, AsyncCallback callback, object state)
		{
			// Only one scan or resolve per gateway node at a time, because all of them share the
			// same state fields.
			if (NetworkScanInProgress)
				throw new InvalidOperationException("Network scan in progress");

			// eine Kopie des Gateways, um die Network-Properties nicht zu zu ändern
			_gatewayForEnumDevices = APEnvironment.OnlineMgr.GetGateway(_gateway.GatewayGuid);
			if (_gatewayForEnumDevices == null)
				throw new GWException(Strings.ErrorGwNotExisting);


			try
			{
				_networkScanAsyncResult = new NetworkScanAsyncResult(state, callback);

				_gatewayInteraction = GatewayInteraction.ResolveAddress;

				_byAddress = byAddress;
				_byAddrLength = byAddrComponentLength;

				// Aufbau einer Verbindung ist zur Netzwerkabfrage unumgänglich
				IAsyncResult asyncRes =
					_gatewayForEnumDevices.BeginConnect(ConnectForNetworkScanComplete, this);
				_deviceCallback = deviceCallback;
				// When the connect finishes inline, the completion is run here with the
				// synchronous flag so errors are thrown to the caller.
				if (asyncRes.CompletedSynchronously)
					ConnectForNetworkScanComplete(asyncRes, true);

				return _networkScanAsyncResult;
			}
			catch
			{
				// Reset so NetworkScanInProgress turns false and a new request can start after the
				// failure.
				_gatewayForEnumDevices = null;
				_deviceCallback = null;
				_networkScanAsyncResult = null;
				throw;
			}
		}


		public IAsyncResult BeginResolveBlkDrvAddr(BlockDriverType blkDrvType, byte byBlkDrvFlags, byte byAddrBitLength,
			byte[] byAddress, DeviceCallbackHandler deviceCallback, AsyncCallback callback, object state)
		{
			if (NetworkScanInProgress)
				throw new InvalidOperationException("Network scan in progress");

			// eine Kopie des Gateways, um die Network-Properties nicht zu zu ändern
			_gatewayForEnumDevices = APEnvironment.OnlineMgr.GetGateway(_gateway.GatewayGuid);
			if (_gatewayForEnumDevices == null)
				throw new GWException(Strings.ErrorGwNotExisting);


			try
			{
				_networkScanAsyncResult = new NetworkScanAsyncResult(state, callback);
				_blkDrvType = blkDrvType;
				_byBlkDrvFlags = byBlkDrvFlags;
				_byAddress = byAddress;
				_byAddrLength = byAddrBitLength;

				_gatewayInteraction = GatewayInteraction.ResolveBlkDrvAddress;

				// Aufbau einer Verbindung ist zur Netzwerkabfrage unumgänglich
				IAsyncResult asyncRes =
					_gatewayForEnumDevices.BeginConnect(ConnectForNetworkScanComplete, this);
				_deviceCallback = deviceCallback;
				if (asyncRes.CompletedSynchronously)
					ConnectForNetworkScanComplete(asyncRes, true);

				return _networkScanAsyncResult;
			}
			catch
			{
				_gatewayForEnumDevices = null;
				_deviceCallback = null;
				_networkScanAsyncResult = null;
				throw;
			}
		}

		public void EndResolveBlkDrvAddr(IAsyncResult asyncRes)
		{
			// The result must be the one returned by the matching Begin call; only the assert
			// checks this.
			Debug.Assert(asyncRes == _networkScanAsyncResult);
			try
			{
				// ist gerade Device-Enumeration aktiv?
				if (_gatewayForEnumDevices != null)
				{
					// Null when the connect never reached the resolve step.
					if (_asyncResForEnumDevices != null)
						((IGateway2) _gatewayForEnumDevices)
							.EndResolveBlockDriverAddress(_asyncResForEnumDevices);
					if (_gatewayForEnumDevices.IsConnected)
						_gatewayForEnumDevices.Disconnect();
				}

				// eventuelle Exceptions vom AsyncCallback an den aufrufenden Thread durchreichen
				Exception exc = _networkScanAsyncResult.ScanException;
				// Errors from the callback thread are rethrown on the caller's thread, wrapped
				// with the original as inner exception.
				if (exc != null)
					throw new Exception(exc.Message, exc);
			}
			catch (Exception e)
			{
				Debug.WriteLine(e);
				// Runs after the same check above, so _gatewayForEnumDevices is non-null here only
				// if the failure came from that block or later; a null copy throws again.
				if (_gatewayForEnumDevices.IsConnected)
					_gatewayForEnumDevices.Disconnect();
				throw;
			}
			finally
			{
				// Cleared in all cases, so the node can start another request even after an error.
				_gatewayForEnumDevices = null;
				_deviceCallback = null;
				_asyncResForEnumDevices = null;
				_networkScanAsyncResult = null;
				_blkDrvType = BlockDriverType.None;
			}
		}

		public void EndResolveAddr(IAsyncResult asyncRes)
		{
			Debug.Assert(asyncRes == _networkScanAsyncResult);
			try
			{
				// ist gerade Device-Enumeration aktiv?
				if (_gatewayForEnumDevices != null)
				{
					if (_asyncResForEnumDevices != null)
						((IGateway2) _gatewayForEnumDevices).EndResolveAddress(_asyncResForEnumDevices);
					if (_gatewayForEnumDevices.IsConnected)
						_gatewayForEnumDevices.Disconnect();
				}

				// eventuelle Exceptions vom AsyncCallback an den aufrufenden Thread durchreichen
				Exception exc = _networkScanAsyncResult.ScanException;
				if (exc != null)
					throw new Exception(exc.Message, exc);
			}
			catch (Exception e)
			{
				Debug.WriteLine(e);
				if (_gatewayForEnumDevices.IsConnected)
					_gatewayForEnumDevices.Disconnect();
				throw;
			}
			finally
			{
				_gatewayForEnumDevices = null;
				_deviceCallback = null;
				_asyncResForEnumDevices = null;
				_networkScanAsyncResult = null;
				// Resets the mode to the same value this request set, not to ScanNetwork.
				_gatewayInteraction = GatewayInteraction.ResolveAddress;
			}
		}

		/// <summary>
		///     Starten der Netzwerkabfrage.
		/// </summary>
		/// <param name="deviceCallback">Callback das für jedes antwortende Target-System aufgerufen wird.</param>
		/// <param name="callback">Callback wenn Abfrage abgeschlossen ist.</param>
		/// <param name="state">
		///     Eigener <see cref="IAsyncResult.AsyncState">Zustand der übergegeben wird und im
		///     IAsyncResult zurückgeliefert wird</see>.
		/// </param>
		/// <returns><see cref="IAsyncResult">IAsyncResult</see></returns>
		/// <exception cref="GWNumRequestsException">
		///     Eine Netzwerkabfrage läuft bereits. Es kann nur eine Abfrage gleichzeitig
		///     gestartet werden.
		/// </exception>
		/// <exception cref="PELTELOR.ElreVia.Core.Online.GWException">
		///     Das <see cref="IGateway">Gateway</see> existiert nicht mehr.
		/// </exception>
		public IAsyncResult BeginNetworkScan(DeviceCallbackHandler deviceCallback, AsyncCallback callback, object state)
		{
			// wenn bereits Netzwerk-Abfrage durchgeführt wird, neue Exception-Klasse
			if (NetworkScanInProgress)
				throw new GWNumRequestsException("Network scan in progress");

			// eine Kopie des Gateways, um die Network-Properties nicht zu zu ändern
			_gatewayForEnumDevices = APEnvironment.OnlineMgr.GetGateway(_gateway.GatewayGuid);
			if (_gatewayForEnumDevices == null)
				throw new GWException(Strings.ErrorGwNotExisting);


			try
			{
				_networkScanAsyncResult = new NetworkScanAsyncResult(state, callback);
				_gatewayInteraction = GatewayInteraction.ScanNetwork;

				// Aufbau einer Verbindung ist zur Netzwerkabfrage unumgänglich
				IAsyncResult asyncRes =
					_gatewayForEnumDevices.BeginConnect(ConnectForNetworkScanComplete, this);
				_deviceCallback = deviceCallback;
				if (asyncRes.CompletedSynchronously)
					ConnectForNetworkScanComplete(asyncRes, true);

				return _networkScanAsyncResult;
			}
			catch
			{
				_gatewayForEnumDevices = null;
				_deviceCallback = null;
				_networkScanAsyncResult = null;
				throw;
			}
		}

		/// <summary>
		///     Beenden der Netzwerkabfrage. Dieser Aufruf ist <b>in jedem Fall</b> erforderlich. Auch
		///     wenn die Netzwerkabfrage noch nicht fertig ist.
		/// </summary>
		public void EndNetworkScan(IAsyncResult asyncRes)
		{
			Debug.Assert(asyncRes == _networkScanAsyncResult);
			try
			{
				// ist gerade Device-Enumeration aktiv?
				if (_gatewayForEnumDevices != null)
				{
					// Ends the enumeration before disconnecting, so the gateway stops delivering
					// callbacks first.
					if (_asyncResForEnumDevices != null)
						_gatewayForEnumDevices.EndEnumDevices(_asyncResForEnumDevices);
					if (_gatewayForEnumDevices.IsConnected)
						_gatewayForEnumDevices.Disconnect();
				}

				// eventuelle Exceptions vom AsyncCallback an den aufrufenden Thread durchreichen
				Exception exc = _networkScanAsyncResult.ScanException;
				if (exc != null)
					throw new Exception(exc.Message, exc);
			}
			catch (Exception e)
			{
				Debug.WriteLine(e);
				if (_gatewayForEnumDevices.IsConnected)
					_gatewayForEnumDevices.Disconnect();
				throw;
			}
			finally
			{
				_gatewayForEnumDevices = null;
				_deviceCallback = null;
				_asyncResForEnumDevices = null;
				_networkScanAsyncResult = null;
			}
		}

		#endregion

		#region Scan-Internals

		/// <summary>
		///     Callback des Verbindungs-Aufbaus für die Netzwerkabfrage. Auch aufgerufen, wenn der Verbindungs-Aufbau keine
		///     unmittelbare Antwort liefert.
		/// </summary>
		private void ConnectForNetworkScanComplete(IAsyncResult asyncResult)
		{
			ConnectForNetworkScanComplete(asyncResult, false);
		}

		private void ConnectForNetworkScanComplete(IAsyncResult asyncResult, bool bSynchronousCall)
		{
			if (_gatewayForEnumDevices == null)
			{
				Debug.Fail("No gateway");
				return;
			}

			// With an unresolved address the scan stops here; the async result is completed and,
			// outside a synchronous call, the callback is run.
			if (_nodeResolverInfo != null && _nodeResolverInfo.AddressString == AddressMode.UNRESOLVED_ADDRESS)
			{
				Debug.WriteLine("UnresolvedAddress");
				CompleteNetworkScan(bSynchronousCall);
				return;
			}

			try
			{
				_gatewayForEnumDevices.EndConnect(asyncResult);
				// Scan-Callback wird für jedes antwortende Target-System aufgerufen
				if (_gatewayInteraction == GatewayInteraction.ScanNetwork)
					_asyncResForEnumDevices = _gatewayForEnumDevices.BeginEnumDevices(DeviceCallback,
						EnumDevicesComplete, _gatewayForEnumDevices);
				else if (_gatewayInteraction == GatewayInteraction.ResolveBlkDrvAddress)
					_asyncResForEnumDevices =
						((IGateway2) _gatewayForEnumDevices).BeginResolveBlockDriverAddress(_blkDrvType, _byBlkDrvFlags,
							_byAddrLength, _byAddress, DeviceCallback, EnumDevicesComplete, _gatewayForEnumDevices);
				else if (_gatewayInteraction == GatewayInteraction.ResolveAddress)
					_asyncResForEnumDevices = ((IGateway2) _gatewayForEnumDevices).BeginResolveAddress(_byAddrLength,
						_byAddress, DeviceCallback, EnumDevicesComplete, _gatewayForEnumDevices);

				// Throws NullReferenceException if no mode matched, which leads to the error path
				// below.
				if (_asyncResForEnumDevices.CompletedSynchronously)
					_networkScanAsyncResult.SetComplete(bSynchronousCall, null);
			}
			catch (Exception e)
			{
				Debug.WriteLine(e);
				// fangen, wenn drinnen Synchron auf Callback geantwortet wird
				if (bSynchronousCall)
				{
					if (_gatewayForEnumDevices.IsConnected)
						_gatewayForEnumDevices.Disconnect();
					_gatewayForEnumDevices = null;
					_deviceCallback = null;
					_asyncResForEnumDevices = null;
					_networkScanAsyncResult = null;
					throw;
				}

				try
				{
					// In the asynchronous case the error is stored and reported through the end
					// method via ScanException.
					_networkScanAsyncResult.SetComplete(false, e);
					if (_networkScanAsyncResult.Callback != null)
						_networkScanAsyncResult.Callback(_networkScanAsyncResult);
				}
				catch
				{
					// Fehler im Callback werden ignoriert, es gibt keine sinnvolle Stelle um diese an den Benutzer
					// weiterzumelden.
				}
			}
		}

		/// <summary>
		///     Callback für jedes antwortende Target-System.
		/// </summary>
		/// <param name="devDesc">Gerätebeschreibung vom antwortenden Info-Kommando des Targets.</param>
		/// <param name="asyncRes">AsyncResult der Geräte-Enumeration.</param>
		private void DeviceCallback(ITargetDescription devDesc, IAsyncResult asyncRes)
		{
			// nach der Reihe AsyncState, AsyncRes, _deviceCallback prüfen
			if (asyncRes.AsyncState != _gatewayForEnumDevices)
				return;
			// Drops callbacks from an earlier enumeration on the same copy.
			if (asyncRes != _asyncResForEnumDevices)
			{
				Debug.Fail("Unexpected callback");
				return;
			}
			// Null until the Begin method has stored it, and again after End has run.
			if (_deviceCallback != null)
				_deviceCallback(devDesc, this);
		}

		/// <summary>
		///     Callback wenn Netzwerkabfrage für dieses Gateway beendet wurde.
		/// </summary>
		private void EnumDevicesComplete(IAsyncResult asyncRes)
		{
			// if Gateway changed during scan then return and ignore the call
			if (asyncRes.AsyncState != _gatewayForEnumDevices)
				return;
			Debug.Assert(_networkScanAsyncResult != null);
			CompleteNetworkScan(false);
		}

		/// <summary>
		///     Completes the scan's async result and, outside a synchronous call, runs the callback.
		/// </summary>
		private void CompleteNetworkScan(bool bSynchronousCall)
		{
			// Completion is set before the user callback so IsCompleted is already true inside it.
			_networkScanAsyncResult.SetComplete(bSynchronousCall, null);
			if (bSynchronousCall)
				return;
			try
			{
				// Callback auf Anwendungsebene aufrufen
				if (_networkScanAsyncResult.Callback != null)
					_networkScanAsyncResult.Callback(_networkScanAsyncResult);
			}
			catch
			{
				// Fehler im Callback werden ignoriert, es gibt keine sinnvolle Stelle um diese an den Benutzer
				// weiterzumelden.
			}
		}

		#endregion

		#region our own stuff

		/// <summary>
		///     AsyncResult für Netzwerk-Callback (mit Gerätebeschreibung).
		/// </summary>
		private class NetworkScanAsyncResult : IAsyncResult
		{
			private readonly object _state;
			private bool _bCompleted;
			private bool _bCompletedSynchronously;
			private readonly ManualResetEvent _waitHandle;
			private readonly AsyncCallback _callback;
			private Exception _scanException;

			public object AsyncState
			{
				get { return _state; }
			}

			public bool CompletedSynchronously
			{
				get { return _bCompletedSynchronously; }
			}

			public System.Threading.WaitHandle AsyncWaitHandle
			{
				get { return _waitHandle; }
			}

			public bool IsCompleted
			{
				get { return _bCompleted; }
			}

			public NetworkScanAsyncResult(object state, AsyncCallback callback)
			{
				_state = state;
				_bCompleted = false;
				_bCompletedSynchronously = false;
				// The event is never disposed by this class.
				_waitHandle = new ManualResetEvent(false);
				_callback = callback;
			}

			/// <summary>
			/// Sets the exception and flags before signalling the handle, so a woken waiter sees
			/// the final values.
			/// </summary>
			public void SetComplete(bool bSynchronous, Exception ex)
			{
				_scanException = ex;
				_bCompleted = true;
				_bCompletedSynchronously = bSynchronous;
				_waitHandle.Set();
			}


			public AsyncCallback Callback
			{
				get { return _callback; }
			}

			public Exception ScanException
			{
				get { return _scanException; }
			}
		}

		#endregion
	}
}
