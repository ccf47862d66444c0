/*
 * Implements ICommunicationAdapter by passing work to a local Windows service reached through WCF
 * over a named pipe. Each constructor starts that service if needed, registers a client and keeps
 * the registration alive from a background thread. Channels come from the service's driver list,
 * one ChannelSoltano per driver, and are cached in _channels. Reads and writes turn items into
 * service Parameter records: large reads are cut into segments of the configured item count and
 * follow overrun continuations, while large writes are halved recursively until each request fits
 * the configured buffer. Most service calls set RefreshLifetimeEvent, which postpones the idle
 * keep-alive, and ShutDown closes channels, unregisters the client and stops that thread.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceProcess;
using System.Text;
using System.Threading;
using System.Xml;
using Lanrovel.Adapters.Communication.SOLTANO.ServiceReference;
using Lanrovel.Engineering;
using Lanrovel.Engineering.AddOns;
using Lanrovel.Engineering.Communication.Contracts;
using Lanrovel.Engineering.Communication.Contracts.Model;
using Microsoft.Win32;

namespace Lanrovel.Adapters.Communication.SOLTANO
{
	/// <summary>
	/// An instance holds one client registration with the service, identified by ClientHandle;
	/// ShutDown and the finalizer release it, and ShutDown sets the handle to zero so a second
	/// release does nothing.
	/// </summary>
	public class CommunicationAdapterSoltano : ICommunicationAdapter
	{
		#region Fields

		private readonly ITracing _tracing;
		/// <summary>
		/// Lifetime value sent with RegisterClient; ClientLifetimeRefreshLimit below is numerically
		/// half of it.
		/// </summary>
		private const uint ClientLifetimeTimeout = 60000;
		/// <summary>
		/// Windows service name given to ServiceController in StartService and
		/// IsSoltanoServiceRunning.
		/// </summary>
		private const string Name = "LDirectDriver";
		/// <summary>
		/// Milliseconds the refresh thread waits on RefreshLifetimeEvent before it sends an idle
		/// ClientLifetime request.
		/// </summary>
		private const int ClientLifetimeRefreshLimit = 30000;
		/// <summary>
		/// Segment length for block reads, from the MaxItemsPerRequest config attribute (default
		/// 500); stays 0 when a constructor returns before reading the config.
		/// </summary>
		private readonly int _maxItemsPerRequest;
		/// <summary>
		/// Size limit in bytes from the MaxReceiveSize config attribute (default 65536); used both
		/// for the binding's buffer limits and as the threshold at which multi-writes are split.
		/// </summary>
		private readonly int bindingBufferSize;
		/// <summary>
		/// Channel cache built by SearchAvailableChannels, one entry per driver name; also the lock
		/// object taken by SearchAvailableChannels, SuspendDataChange, ResumeDataChange and
		/// ShutDown.
		/// </summary>
		private readonly List<ChannelSoltano> _channels = new List<ChannelSoltano>();

		#endregion

		#region Constructors

		/// <summary>
		/// starts the service and establish wcf connection
		/// </summary>
		public CommunicationAdapterSoltano()
		{
			// Tracing is set up first because StartService and both config readers log through it.
			_tracing = SystemManager.GetTracing(this);

			// Ensure the service is running
			if (!StartService(CommunicationAdapterSoltano.Name))
			{
				// Returning here leaves Service, ServiceDebug and ClientHandle unset and both
				// config values at 0, so the instance has no working connection.
				_tracing.Error("SOLTANO service not started");
				return;
			}

			// wcf connection
			NetNamedPipeBinding
				clientBinding =
					new NetNamedPipeBinding(); // https://docs.microsoft.com/en-us/previous-versions/dotnet/netframework-4.0/hh134154(v=vs.100)
			// Both channel factories below use this one binding and endpoint, so the debug
			// contract goes over the same pipe as the main one.
			EndpointAddress endpointAddress = new EndpointAddress("net.pipe://localhost/SOLTANOService");
			this.bindingBufferSize = this.ReadBindingBufferSizeFromConfig();
			this._maxItemsPerRequest = this.ReadMaxItemsPerRequestFromConfig();
			// Both limits get the same value; a buffered NetNamedPipeBinding requires
			// MaxBufferSize to equal MaxReceivedMessageSize.
			clientBinding.MaxBufferSize = this.bindingBufferSize;
			clientBinding.MaxReceivedMessageSize = this.bindingBufferSize;

			// CreateChannel only builds a proxy; the pipe is opened on the first call, so
			// connection errors surface at RegisterClient.
			ChannelFactory<ISoltanoService> linkFactory = new ChannelFactory<ISoltanoService>(clientBinding, endpointAddress);
			Service = linkFactory.CreateChannel();
			ChannelFactory<ISoltanoServiceDebug> linkFactoryDebug =
				new ChannelFactory<ISoltanoServiceDebug>(clientBinding, endpointAddress);
			ServiceDebug = linkFactoryDebug.CreateChannel();

			// Process name, a dash and a fresh GUID give each adapter instance its own client id,
			// even when one process creates several.
			String clientId = Process.GetCurrentProcess().ProcessName + "-" + Guid.NewGuid();

			RegisterClientRequest request =
				new RegisterClientRequest
				{
					ClientId = clientId,
					TimeoutLifetime = ClientLifetimeTimeout
				};
			HandleResult result;
			try
			{
				// Registration counts as service activity, so the event is set to postpone the
				// first idle keep-alive.
				result = Service.RegisterClient(request);
				RefreshLifetimeEvent.Set();
			}
			catch (Exception e)
			{
				// Any transport or service exception is logged and replaced by
				// InvalidOperationException, so callers see one exception type for a failed
				// registration.
				_tracing.Exception(e);
				throw new InvalidOperationException("Error at Soltano.RegisterClient");
			}

			// An unsuccessful reply is fatal too; only on success does the constructor get the
			// handle that every later request carries as HandleClient.
			if (!result.Success)
			{
				throw new InvalidOperationException("Error at Soltano.RegisterClient");
			}
			else
			{
				ClientHandle = result.Handle;
			}

			// Background thread, so it doesn't keep the process alive; it runs
			// RefreshClientLifetimeThread until _terminateRefreshLifetimeThread is set.
			Thread myNewThread = new Thread(this.RefreshClientLifetimeThread)
			{
				Priority = ThreadPriority.BelowNormal,
				IsBackground = true
			};
			// The argument reaches the thread as its dummy parameter; the loop reads the constant
			// directly.
			myNewThread.Start(ClientLifetimeRefreshLimit);
			// Yields the rest of the current time slice right after the thread is started.
			Thread.Sleep(0);
			// Version() reads the assembly file to get its linker timestamp for this log line.
			_tracing.Info("new client, " + Version());
			// The buffer size is logged in hexadecimal, so the default 65536 appears as 10000.
			_tracing.Info(
				"" +
				$"NetNamedPipeBinding - net.pipe://localhost/SOLTANOService - {this.bindingBufferSize:X}");
			// Tells the service, through the debug contract, which adapter build this client runs;
			// this call doesn't set RefreshLifetimeEvent.
			SetClientInfoRequest infoRequest = new SetClientInfoRequest { HandleClient = ClientHandle, Info = Version() };
			ServiceDebug.SetClientInfo(infoRequest);
		}

		/// <summary>
		/// starts the service and establish wcf connection
		/// </summary>
		public CommunicationAdapterSoltano(bool test)
		{
			// Same start-up sequence as the parameterless constructor, except that it returns
			// early unless the LanrovelDevelopment add-on is installed and it logs an error before
			// throwing on an unsuccessful registration.
			_tracing = SystemManager.GetTracing(this);

			// License check.
			if (!AddOnManager.IsInstalled(AddOns.LanrovelDevelopment))
			{
				// Returning here leaves the instance without a service proxy or client handle, as
				// after a failed service start.
				return;
			}

			// Ensure the service is running
			if (!StartService(CommunicationAdapterSoltano.Name))
			{
				_tracing.Error("SOLTANO service not started");
				return;
			}

			// wcf connection
			NetNamedPipeBinding
				clientBinding =
					new NetNamedPipeBinding(); // https://docs.microsoft.com/en-us/previous-versions/dotnet/netframework-4.0/hh134154(v=vs.100)
			EndpointAddress endpointAddress = new EndpointAddress("net.pipe://localhost/SOLTANOService");
			this.bindingBufferSize = this.ReadBindingBufferSizeFromConfig();
			this._maxItemsPerRequest = this.ReadMaxItemsPerRequestFromConfig();
			clientBinding.MaxBufferSize = this.bindingBufferSize;
			clientBinding.MaxReceivedMessageSize = this.bindingBufferSize;

			ChannelFactory<ISoltanoService> linkFactory = new ChannelFactory<ISoltanoService>(clientBinding, endpointAddress);
			Service = linkFactory.CreateChannel();
			ChannelFactory<ISoltanoServiceDebug> linkFactoryDebug =
				new ChannelFactory<ISoltanoServiceDebug>(clientBinding, endpointAddress);
			ServiceDebug = linkFactoryDebug.CreateChannel();

			String clientId = Process.GetCurrentProcess().ProcessName + "-" + Guid.NewGuid();

			RegisterClientRequest request =
				new RegisterClientRequest
				{
					ClientId = clientId,
					TimeoutLifetime = ClientLifetimeTimeout
				};

			HandleResult result;
			try
			{
				result = Service.RegisterClient(request);
				RefreshLifetimeEvent.Set();
			}
			catch (Exception e)
			{
				_tracing.Exception(e);
				throw new InvalidOperationException("Error at Soltano.RegisterClient");
			}

			if (!result.Success)
			{
				// The unsuccessful reply is logged here before the exception, unlike the
				// parameterless constructor.
				_tracing.Error("Error at Soltano.RegisterClient");
				throw new InvalidOperationException("Error at Soltano.RegisterClient");
			}

			ClientHandle = result.Handle;

			Thread myNewThread = new Thread(this.RefreshClientLifetimeThread)
			{
				Priority = ThreadPriority.BelowNormal,
				IsBackground = true
			};
			myNewThread.Start(ClientLifetimeRefreshLimit);
			Thread.Sleep(0);
			_tracing.Info("Client: " + Version());
			_tracing.Info(
				"" +
				$"NetNamedPipeBinding - net.pipe://localhost/SOLTANOService - {this.bindingBufferSize:X}");
			SetClientInfoRequest infoRequest = new SetClientInfoRequest { HandleClient = ClientHandle, Info = Version() };
			ServiceDebug.SetClientInfo(infoRequest);
		}

	    /// <summary>
	    /// Releases the registration if the object is collected without an explicit ShutDown; since
	    /// ShutDown zeroes ClientHandle, this does nothing after one.
	    /// </summary>
	    ~CommunicationAdapterSoltano()
	    {
		    if (ClientHandle != 0) ShutDown();
	    }

	    /// <summary>
	    /// Ensures the service to be running
	    /// </summary>
	    /// <param name="name"></param>
	    public bool StartService(string name)
	    {
		    // Starts the service only when it is Stopped or StopPending, then waits up to 20
		    // seconds for Running. Any exception, such as the timeout from WaitForStatus or a
		    // service that isn't installed, gives false. A service found in another state, such as
		    // StartPending or Paused, isn't started, and the result rests only on the final
		    // Running check.
		    _tracing.EnterMethod(name);

			ServiceController lanrovelSoltanoService = new ServiceController(name);
		    try
		    {
			    if (lanrovelSoltanoService.Status == ServiceControllerStatus.Stopped ||
			        lanrovelSoltanoService.Status == ServiceControllerStatus.StopPending)
			    {
				    lanrovelSoltanoService.Start();
				    lanrovelSoltanoService.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromSeconds(20));
			    }
		    }
		    catch (Exception e)
		    {
				_tracing.Exception(e);
				_tracing.LeaveMethod();
				return false;
		    }

			// Status is read again after the wait; only a Running status at this point gives true.
			if (lanrovelSoltanoService.Status == ServiceControllerStatus.Running)
		    {
			    _tracing.LeaveMethod();
			    return true;
		    }
			else
			{
				_tracing.LeaveMethod();
				return false;
			}
		}

		/// <summary>
		/// Keep-alive loop. WaitOne returns true whenever some call has set RefreshLifetimeEvent
		/// within the last 30000 ms, and the auto-reset clears it again, so a ClientLifetime
		/// request goes out only after a full idle interval. A failed keep-alive sets the terminate
		/// flag, so the thread ends after its first error; ShutDown ends it the same way and sets
		/// the event to wake it.
		/// </summary>
		private void RefreshClientLifetimeThread(Object dummy)
		{
			do
			{
				if (!RefreshLifetimeEvent.WaitOne(ClientLifetimeRefreshLimit))
				{
					try
					{
						_tracing.Info("ClientLifetime on Idle");
						ClientLifetimeRequest request = new ClientLifetimeRequest
						{
							HandleClient = ClientHandle
						};
						// The keep-alive doesn't set the event; the next wait simply starts
						// another 30000 ms interval.
						Service.ClientLifetime(request);
					}
					catch (Exception e)
					{
						_tracing.Exception(e);
						_terminateRefreshLifetimeThread = true;
					}
				}
			} while (!_terminateRefreshLifetimeThread);
		}

		#endregion

		/// <summary>
		/// Raised only through FireChannelStateChanged, with this adapter as the sender.
		/// </summary>
		public event EventHandler<ChannelEventArgs> ChannelStateChanged;
		/// <summary>
		/// Raised only through FireOnDataChange; without a handler those notifications are logged
		/// as an error and dropped.
		/// </summary>
		public event EventHandler<OnDataChangeEventArgs> OnDataChange;

		/// <summary>
		/// Device file services aren't offered by this adapter; callers always get null.
		/// </summary>
		public IDeviceFileServicesAdapter GetDeviceFileServicesAdapter(IConnection connection)
		{
			return null;
		}

		#region Properties

		/// <summary>
		/// Starts signalled, so the refresh thread's first wait returns at once without a
		/// keep-alive. Being auto-reset, each wait consumes one Set, so several calls within one
		/// interval count as a single sign of activity.
		/// </summary>
		public AutoResetEvent RefreshLifetimeEvent { get; } = new AutoResetEvent(true);
		/// <summary>
		/// Read by the refresh loop after each wait; set by ShutDown and by a failed keep-alive.
		/// Nothing resets it to false, so the refresh thread can't be restarted for this instance.
		/// </summary>
		private bool _terminateRefreshLifetimeThread = false;

		#endregion

		#region Methods
	    /// <summary>
	    /// Queries the service state afresh on each call; any exception, such as the one for a
	    /// service that isn't installed, yields false instead of propagating.
	    /// </summary>
	    public bool IsSoltanoServiceRunning()
	    {
		    try
		    {
			    ServiceController lanrovelSoltanoService = new ServiceController(Name);
				return lanrovelSoltanoService.Status == ServiceControllerStatus.Running;
		    }
		    catch (Exception e)
		    {
				_tracing.Exception(e);
				return false;
		    }
	    }

	    /// <summary>
	    /// Returns the cached channel list, building it on first use from the service's driver
	    /// names. The whole body runs under the _channels lock, so concurrent callers don't load
	    /// drivers twice. If the service isn't running the cache is dropped and an empty collection
	    /// returned, so the first call after a restart reloads the drivers. On an exception the
	    /// result is null, not an empty collection.
	    /// </summary>
	    public ReadOnlyCollection<IChannel> SearchAvailableChannels()
		{
			_tracing.EnterMethod();
			_tracing.Debug("enter");
			try
			{
				lock (_channels)
				{
					if (!this.IsSoltanoServiceRunning())
					{
						_channels.Clear();
						return new ReadOnlyCollection<IChannel>(new IChannel[] { });
					}

					// A non-empty cache is reused as it is; drivers added to the service later
					// appear only after the cache has been cleared.
					if (_channels.Count == 0)
					{
						// Load channels 
						GetAvailableDriversRequest request = new GetAvailableDriversRequest
						{
							HandleClient = ClientHandle
						};
						AvailableDriversResult res = Service.GetAvailableDrivers(request);
						RefreshLifetimeEvent.Set();

						// A null driver list leaves the cache empty, so the next call asks the
						// service again.
						if (res.AvailableDrivers != null)
						{
							foreach (string driverSoltano in res.AvailableDrivers)
							{
								_channels.Add(new ChannelSoltano(this, driverSoltano));
							}
						}
					}

					_tracing.Info($"leave, {_channels.Count}");
					_tracing.LeaveMethod();
					return new ReadOnlyCollection<IChannel>(_channels);
				}
			}
			catch (Exception e)
			{
				_tracing.Error(e.ToString());
				_tracing.Exception(e);
				_tracing.LeaveMethod();
				return null;
			}
		}

		/// <summary>
		/// Opens a channel by casting it to ChannelSoltano; a channel of another type fails the
		/// cast and, like any error from Open, comes back as false with the exception attached.
		/// </summary>
		public IResult<IChannel, bool> Open(IChannel channel)
		{
			_tracing.EnterMethod(channel);
			_tracing.Info("enter, Channel: " + channel.Id);
			try
			{
				((ChannelSoltano) channel).Open();
				_tracing.Info("leave, Channel: " + channel.Id + ", " + ((ChannelSoltano) channel).Name);
				_tracing.LeaveMethod();
				return new Result<IChannel, bool>(channel, true);
			}
			catch (Exception e)
			{
				_tracing.Error(e.ToString());
				_tracing.Exception(e);
				_tracing.LeaveMethod();
				return new Result<IChannel, bool>(channel, false, e);
			}
		}

		/// <summary>
		/// Exceptions from closing are logged and swallowed, so callers get no sign of a failure.
		/// </summary>
		public void Close(IChannel channel)
		{
			_tracing.EnterMethod(channel);
			_tracing.Info("enter, Channel: " + channel.Name);
			try
			{
				((ChannelSoltano) channel).Close();
				_tracing.Info("leave, Channel: " + channel.Name);
			}
			catch (Exception e)
			{
				_tracing.Error(e.ToString());
				_tracing.Exception(e);
			}

			_tracing.LeaveMethod();
		}

		/// <summary>
		/// Scans the channel, then keeps only the connections that VerifyConnection can open, so
		/// each returned connection was opened during the scan. Connections are keyed by Id: two
		/// scanned connections with the same Id make Dictionary.Add throw, and the catch returns an
		/// empty collection. Ids to drop are collected first and removed after the loop, because a
		/// Dictionary can't be changed while it is being enumerated.
		/// </summary>
		public ReadOnlyCollection<IConnection> SearchAvailableConnections(IChannel channel)
		{
			_tracing.EnterMethod(channel);
			_tracing.Info("enter, " + channel.Name);

		    Dictionary<string , IConnection> connections = new Dictionary<string, IConnection>();
			try
			{
				ChannelSoltano scanChannel = (ChannelSoltano) channel;
				scanChannel.Scan();

				foreach (ConnectionSoltano connectionSoltano in scanChannel.Connections)
				{
					connections.Add(connectionSoltano.Id, (IConnection)connectionSoltano);
				}

				List<string> connectionsToDelete = new List<string>();
				foreach (var v in connections)
				{
					if (!this.VerifyConnection(v.Value))
					{
						_tracing.Info("remove,  " + v.Key);
						connectionsToDelete.Add(v.Key);
					}
				}

				foreach (string id in connectionsToDelete)
				{
					connections.Remove(id);
				}
				_tracing.Info($"leave,  {channel.Name}, {connections.Count()}");
			}
			catch (Exception e)
			{
				_tracing.Error(e.ToString());
				_tracing.Exception(e);
				_tracing.LeaveMethod();
			    return new ReadOnlyCollection<IConnection>(new IConnection[] {});
			}

			_tracing.LeaveMethod();
			return new ReadOnlyCollection<IConnection>(connections.Values);
		}

		/// <summary>
		/// Uses the retrying Open(IConnection) overload, so an unreachable connection costs four
		/// attempts and 1.5 s of sleep before it is rejected.
		/// </summary>
		private bool VerifyConnection(IConnection connection)
		{
			_tracing.EnterMethod(connection);
			IResult<bool> result = this.Open(connection);
			if (result.ResultObject)
			{
				_tracing.Debug("connectable, " + connection.Id);
				_tracing.LeaveMethod();
				return true;
			}

			_tracing.Debug("not connectable, " + connection.Id);
			_tracing.LeaveMethod();
			return false;
		}

		/// <summary>
		/// Unlike SearchAvailableConnections, this returns the channel's raw scan descriptions
		/// without trying to open anything; on an exception the empty collection created up front
		/// is returned.
		/// </summary>
		public ReadOnlyCollection<IDictionary<String, object>> ScanExtended(IChannel channel)
		{
			_tracing.EnterMethod();
			_tracing.Info("enter, " + channel.Name);
			System.Collections.ObjectModel.Collection<IDictionary<String, object>> connections = new System.Collections.ObjectModel.Collection<IDictionary<String, object>>();

			try
			{
				ChannelSoltano scanChannel = (ChannelSoltano) channel;
				connections = scanChannel.ScanExtended();

				_tracing.Info($"leave, {channel.Name}, {scanChannel.Connections.Count}");
			}
			catch (Exception e)
			{
				_tracing.Error(e.ToString());
				_tracing.Exception(e);
			}

			_tracing.LeaveMethod();
			return new ReadOnlyCollection<IDictionary<String, object>>(connections);
		}

		/// <summary>
		/// Passes the request to the channel; a failed cast or any exception becomes false.
		/// </summary>
		public bool ConfigureDevice(IChannel channel, IDictionary<string, object> configureRequest)
		{
			_tracing.EnterMethod();
			_tracing.Info("enter, " + channel.Name);
			try
			{
				bool res = ((ChannelSoltano) channel).ConfigureDevice(configureRequest);
				_tracing.Info($"leave, {channel.Name}, {res}");
				_tracing.LeaveMethod();
				return res;
			}
			catch (Exception e)
			{
				_tracing.Error(e.ToString());
				_tracing.Exception(e);
				_tracing.LeaveMethod();
				return false;
			}
		}

		/// <summary>
		/// Creates a connection object on the channel; errors come back as a null connection with
		/// the exception attached instead of being thrown.
		/// </summary>
		public IResult<IChannel, IConnection> CreateConnection(IChannel channel, String connectionId)
		{
			_tracing.EnterMethod();
			_tracing.Debug("enter, " + channel.Name + ", " + connectionId);

			// Identifiers containing "EPL" are rewritten first: "EPL:/" is removed, then every
			// remaining '/', then each '_' becomes '.', so "EPL:/A_B_C/" becomes "A.B.C". The
			// match is case-sensitive and may sit anywhere in the string.
			if (connectionId.Contains("EPL"))
			{
				StringBuilder sb = new StringBuilder(connectionId);
				sb.Replace("EPL:/", "");
				sb.Replace("/", "");
				sb.Replace('_', '.');
				connectionId = sb.ToString();
			}

			try
			{
				ConnectionSoltano conn = ((ChannelSoltano) channel).CreateConnection(connectionId);
				_tracing.Info("leave, " + channel.Name + ", " + connectionId);
				_tracing.LeaveMethod();
				return new Result<IChannel, IConnection>(channel, conn);
			}
			catch (Exception e)
			{
				_tracing.Error(e.ToString());
				_tracing.Exception(e);
				_tracing.LeaveMethod();
				return new Result<IChannel, IConnection>(channel, null, e);
			}
		}

		/// <summary>
		/// Has no try block, so a failed cast or a channel exception propagates to the caller. The
		/// outer result is always true; each connection the channel returns gets its own success
		/// result, and identifiers it doesn't return have no entry.
		/// </summary>
		public IResult<IEnumerable<IResult<IChannel, IConnection>>, bool> CreateMultiConnections(IChannel channel, IEnumerable<String> connectionIds)
		{
			_tracing.EnterMethod();
			_tracing.Info($"enter, {channel.Name}, {connectionIds.Count()}");
			IEnumerable<ConnectionSoltano> connections = ((ChannelSoltano) channel).CreateMultiConnections(connectionIds);

			List<IResult<IChannel, IConnection>> listOfResults = new List<IResult<IChannel, IConnection>>();
			foreach (var c in connections)
			{
				listOfResults.Add(new Result<IChannel, IConnection>(channel, c));
			}

			_tracing.Info($"leave, {channel.Name}, {connectionIds.Count()}");
			_tracing.LeaveMethod();
			return new Result<IEnumerable<IResult<IChannel, IConnection>>, bool>(listOfResults, true);
		}

		/// <summary>
		/// Tries Open once and then up to three more times, sleeping 250, 500 and 750 ms after
		/// successive failures, so the worst case is four attempts and 1.5 s. An exception ends the
		/// retries at once and returns false with the exception's HResult.
		/// </summary>
		public IResult<IConnection, bool> Open(IConnection connection)
		{
			_tracing.EnterMethod();
			_tracing.Info("enter, Connection: " + connection.Id);
			try
			{
				ConnectionSoltano conn = (ConnectionSoltano) connection;
				bool opened = conn.Open();
				int retries = 1;
				while (!opened && (retries <= 3))
				{
                    opened = conn.Open();
                    if (!opened)
                    {
                        Thread.Sleep(retries * 250);
                        retries += 1;
                    }
                }
				_tracing.Info($"leave, Connection: {connection.Id}, result: {opened}");
				_tracing.LeaveMethod();
				return new Result<IConnection, bool>(connection, opened);
			}
			catch (Exception e)
			{
				_tracing.Error(e.ToString());
				_tracing.Exception(e);
				_tracing.LeaveMethod();
				return new Result<IConnection, bool>(connection, false, e.HResult);
			}
		}

		/// <summary>
		/// Linear search over the cached channels without taking the _channels lock; the first
		/// channel holding the id wins, null when none does.
		/// </summary>
		private ConnectionSoltano GetConnectionById(string connectionId)
		{
			_tracing.EnterMethod();
			foreach (ChannelSoltano channel in _channels)
			{
				var conn = channel.GetConnectionById(connectionId);
				if (conn != null)
				{
					_tracing.LeaveMethod();
					return conn;
				}
			}

			_tracing.LeaveMethod();
			return null;
		}

		/// <summary>
		/// Opens many connections with one OpenConnections request. Already-open connections are
		/// answered locally as successful with a fixed code; if all were open, the service isn't
		/// called and success comes with a second fixed code. The service's per-connection results
		/// are matched back by Id, and each opened connection gets IsOpen and its new handle. The
		/// overall flag is true only when no connection failed.
		/// </summary>
		public IResult<IEnumerable<IResult<IConnection, bool>>, bool> OpenMultiConnections(
			IEnumerable<IConnection> connections)
		{
			_tracing.EnterMethod();
			_tracing.Info($"enter, {connections.Count()}");
			// Activity is marked up front because the OpenConnections call below doesn't set the
			// event.
			this.RefreshLifetimeEvent.Set();
			try
			{
				List<OpenConnectionRequest> connRequests = new List<OpenConnectionRequest>();
				int newCnt = 0;
				int openedCnt = 0;
				var results = new List<IResult<IConnection, bool>>();
				foreach (IConnection connection in connections)
				{
					if (connection.IsOpen)
					{
						results.Add(new Result<IConnection, bool>(connection, true, 3722444801));
						continue;
					}

					// Only connections not yet open are cast, so an open connection of another
					// type still passes.
					ConnectionSoltano conn = (ConnectionSoltano) connection;
					OpenConnectionRequest connReq =
						new OpenConnectionRequest
						{
							HandleClient = ClientHandle,
							HandleChannel = conn.ChannelSoltano.Handle,
							IdConnection = conn.Id
						};
					connRequests.Add(connReq);
					newCnt += 1;
				}

				if (newCnt == 0)
				{
					_tracing.Info($"leave, {connections.Count()}, newCnt:0, res:{3722444813}");
					_tracing.LeaveMethod();
					return new Result<IEnumerable<IResult<IConnection, bool>>, bool>(results, true, 3722444813);
				}

				OpenConnectionsRequest multiReq =
					new OpenConnectionsRequest
					{
						HandleClient = ClientHandle,
						ConnRequests = connRequests.ToArray()
					};

				OpenConnectionsResult multiRes = this.Service.OpenConnections(multiReq);

				uint lastError = 0;
				// Error aggregation: the first failure's code is kept, and a later failure with a
				// different code replaces it with the multiple-errors code, which then stays.
				// Failures with codes 5 and 5 give 5; codes 5, 7 and 5 give the multiple-errors
				// code.
				foreach (OpenSingleConnectionResult res in multiRes.SingleConnectionResults)
				{
					// Results are matched by IdConnection across all cached channels; the first
					// channel holding that id wins.
					ConnectionSoltano conn = this.GetConnectionById(res.Request.IdConnection);
					if (res.Success)
					{
						conn.IsOpen = true;
						conn.Handle = res.Handle;
						results.Add(new Result<IConnection, bool>(conn, true));
						openedCnt++;
						continue;
					}

					results.Add(new Result<IConnection, bool>(conn, false, res.Error.ErrorCode));
					if (lastError == 0)
					{
						lastError = res.Error.ErrorCode;
					}
					else if ((lastError != 3722510336) &&
					         (lastError != res.Error.ErrorCode))
					{
						lastError = 3722510336; /* multiple errors */
					}
				}

				_tracing.Info($"leave, {connections.Count()}, new:{newCnt}, opened:{openedCnt}, res:{lastError}");
				if (lastError == 0)
				{
					_tracing.LeaveMethod();
					return new Result<IEnumerable<IResult<IConnection, bool>>, bool>(results, true);
				}
				else
				{
					_tracing.LeaveMethod();
					return new Result<IEnumerable<IResult<IConnection, bool>>, bool>(results, false, lastError);
				}
			}
			catch (Exception e)
			{
				_tracing.Error(e.ToString());
				List<IResult<IConnection, bool>> results = new List<IResult<IConnection, bool>>();
				foreach (IConnection connection in connections)
				{
					results.Add(new Result<IConnection, bool>(connection, false, e.HResult));
				}
				_tracing.LeaveMethod();
				return new Result<IEnumerable<IResult<IConnection, bool>>, bool>(results, false, e.HResult);
			}
		}


		/// <summary>
		/// Exceptions from closing are logged and swallowed, as in Close(IChannel).
		/// </summary>
		public void Close(IConnection connection)
		{
			_tracing.EnterMethod();
			_tracing.Info("enter, connection: " + connection.Id);
			try
			{
				((ConnectionSoltano) connection).Close();
				_tracing.Info("leave, connection: " + connection.Id);
			}
			catch (Exception e)
			{
				_tracing.Error(e.ToString());
				_tracing.Exception(e);
			}

			_tracing.LeaveMethod();
		}

		/// <summary>
		/// Counterpart of GetConnectionById keyed by the service's connection handle; used to map
		/// close results and Parameter records back to connections, first match wins, null when
		/// none.
		/// </summary>
		private ConnectionSoltano GetConnectionByHandle(uint connectionHandle)
		{
			_tracing.EnterMethod();
			foreach (ChannelSoltano channel in _channels)
			{
				var conn = channel.GetConnectionByHandle(connectionHandle);
				if (conn != null)
				{
					_tracing.LeaveMethod();
					return conn;
				}
			}

			_tracing.LeaveMethod();
			return null;
		}

		/// <summary>
		/// Closes the open connections among the inputs with one CloseConnections request. Every
		/// input must be a ConnectionSoltano, since the foreach casts each one and a failed cast
		/// ends in the catch. Each closed connection gets IsOpen false and handle 0. When nothing
		/// was open the service isn't called and success comes with a fixed code.
		/// </summary>
		public IResult<IEnumerable<IConnection>, bool> CloseMultiConnections(IEnumerable<IConnection> connections)
		{
			_tracing.EnterMethod();
			_tracing.Info($"enter, {connections.Count()}");
			this.RefreshLifetimeEvent.Set();
			try
			{
				List<uint> connHandles = new List<uint>();
				int validCnt = 0;

				int closedCnt = 0;
				foreach (ConnectionSoltano conn in connections)
				{
					if (!conn.IsOpen) continue;
					connHandles.Add(conn.Handle);
					validCnt += 1;
				}

				if (validCnt == 0)
				{
					_tracing.Info($"leave, {connections.Count()}, valid:0, closed:0, res:{3722444813}");
					_tracing.LeaveMethod();
					return new Result<IEnumerable<IConnection>, bool>(connections, true, 3722444813);
				}

				CloseConnectionRequests multiReq =
					new CloseConnectionRequests
					{
						HandleClient = this.ClientHandle,
						HandleConnections = connHandles.ToArray()
					};

				CloseConnectionsResult multiRes = this.Service.CloseConnections(multiReq);

				uint lastError = 0;
				// A failed close only feeds the error aggregation, with the same rule as in
				// OpenMultiConnections; the connection keeps its open state and handle.
				foreach (CloseSingleConnectionResult res in multiRes.SingleConnectionResults)
				{
					if (res.Success)
					{
						ConnectionSoltano conn = this.GetConnectionByHandle(res.Request.HandleConnection);
						if (conn != null)
						{
							conn.IsOpen = false;
							conn.Handle = 0;
							closedCnt += 1;
						}
					}
					else if (lastError == 0)
					{
						lastError = res.Error.ErrorCode;
					}
					else if ((lastError != 3722510336) &&
					         (lastError != res.Error.ErrorCode))
					{
						lastError = 3722510336; /* multiple errors */
					}
				}

				// Without errors, a gap between closed and passed connections gives a distinct
				// code while still reporting success: three connections, two of them open and both
				// closed, give closedCnt 2, which isn't 3, so the code is 3722444812 with success
				// true.
				if ((lastError == 0) && (closedCnt != connections.Count()))
				{
					lastError = 3722444812;
				}

				_tracing.Info($"leave, {connections.Count()}, open:{validCnt}, closed:{closedCnt}, res:{lastError}");
				_tracing.LeaveMethod();
				if (lastError == 0) return new Result<IEnumerable<IConnection>, bool>(connections, true, 0u);
				if (lastError == 3722444812) return new Result<IEnumerable<IConnection>, bool>(connections, true, 3722444812);
				return new Result<IEnumerable<IConnection>, bool>(connections, false, lastError);
			}
			catch (Exception e)
			{
				_tracing.Error(e.ToString());
				return new Result<IEnumerable<IConnection>, bool>(connections, false, e.HResult);
			}
		}

		/// <summary>
		/// Wraps the connection, index, subindex and data type in an ItemDefinitionSoltano; a
		/// connection of another type fails the cast and returns null with the exception.
		/// </summary>
		public IResult<IConnection, IItemDefinition> CreateItemDefinitionByIndex(IConnection connection, int index,
			int subIndex, ItemDataType itemDataType, int byteLength)
		{
			_tracing.EnterMethod();
			try
			{
				ItemDefinitionSoltano itemDef =
					new ItemDefinitionSoltano((ConnectionSoltano) connection, index, subIndex, itemDataType);
				_tracing.LeaveMethod();
				return new Result<IConnection, IItemDefinition>(connection, itemDef);
			}
			catch (Exception e)
			{
				_tracing.Error(
					$"Exception - {connection.Id}, {index}, {subIndex}, {itemDataType} {Environment.NewLine} {e}");
				_tracing.Exception(e);
				return new Result<IConnection, IItemDefinition>(connection, null, e);
			}
		}

		public IResult<IConnection, IItemDefinition> CreateItemDefinitionByCode(IConnection connection, int code,
			int subCode, ItemDataType itemDataType, int byteLength = 0)
		{
			_tracing.EnterMethod();
			try
			{
				ItemDefinitionSoltano itemDef =
					new ItemDefinitionSoltano((ConnectionSoltano) connection, 0x5FFF - code, subCode, itemDataType);
				_tracing.LeaveMethod();
				return new Result<IConnection, IItemDefinition>(connection, itemDef);
			}
			catch (Exception e)
			{
				_tracing.Error(
					$"Exception - {connection.Id}, {code}, {subCode}, {itemDataType} {Environment.NewLine} {e} ");
				_tracing.Exception(e);
				return new Result<IConnection, IItemDefinition>(connection, null, e);
			}
		}

		/// <summary>
		/// The item is created by the channel from the definition; log lines show its Id through
		/// StandardItemId.
		/// </summary>
		public IResult<IItemDefinition, IItem> AddItem(IChannel channel, IItemDefinition itemDefinition)
		{
			_tracing.EnterMethod();
			_tracing.Debug("enter, " + channel.Name + ", " + itemDefinition.Id);
			try
			{
				IItem item = ((ChannelSoltano) channel).CreateItem((ItemDefinitionSoltano) itemDefinition);
				_tracing.Info("leave, " + channel.Name + ", " + StandardItemId(itemDefinition.Id));
				_tracing.LeaveMethod();
				return new Result<IItemDefinition, IItem>(itemDefinition, item);
			}
			catch (Exception e)
			{
				_tracing.Error(
					$"Exception - {channel.Name}, {StandardItemId(itemDefinition.Id)} {Environment.NewLine} {e}");
				_tracing.Exception(e);
				return new Result<IItemDefinition, IItem>(itemDefinition, null, e);
			}
		}

		public ReadOnlyCollection<IResult<IItemDefinition, IItem>> AddItems(IChannel channel,
			IEnumerable<IItemDefinition> itemDefinitions)
		{
			// The sequence must really be a List<IItemDefinition>; the cast sits before the try,
			// so any other sequence throws InvalidCastException to the caller. On a channel error
			// the result is null, not an empty collection.
			List<IItemDefinition> defs = (List<IItemDefinition>) itemDefinitions;
			_tracing.EnterMethod();
			_tracing.Info($"enter, {channel.Name},{defs.Count}");
			try
			{
				List<IResult<IItemDefinition, ItemSoltano>> results = ((ChannelSoltano) channel).CreateItems(defs);
				_tracing.Info($"leave, {channel.Name}, {defs.Count}");
				_tracing.LeaveMethod();
				return new ReadOnlyCollection<IResult<IItemDefinition, IItem>>(results);
			}
			catch (Exception e)
			{
				_tracing.Error(
					$"Exception - {channel.Name}, {defs.Count}{Environment.NewLine} {e}");
				foreach (var itemDefinition in defs)
				{
					_tracing.Error("AddItems Exception - Item: " + itemDefinition.Id);
				}
				_tracing.Exception(e);
				return null;
			}
		}

		/// <summary>
		/// The channel removes the item; a failed cast or channel error returns false with the
		/// exception.
		/// </summary>
		public IResult<IItem, bool> RemoveItem(IChannel channel, IItem item)
		{
			_tracing.EnterMethod();
			_tracing.Info("enter, " + channel.Name + ", " + StandardItemId(item.Id));
			try
			{
				((ChannelSoltano) channel).RemoveItem((ItemSoltano) item);
				_tracing.Info("leave, " + channel.Name + ", " + StandardItemId(item.Id));
				return new Result<IItem, bool>(item, true);
			}
			catch (Exception e)
			{
				_tracing.Error(
					$"Exception - {channel.Name}, {item.Id} {Environment.NewLine} {e}");
				_tracing.Exception(e);
				return new Result<IItem, bool>(item, false, e);
			}
		}

		public ReadOnlyCollection<IResult<IItem, bool>> RemoveItems(IChannel channel, IEnumerable<IItem> items)
		{
			// Same precondition as AddItems: the cast before the try needs a List<IItem>, and a
			// channel error returns null.
			List<IItem> itms = (List<IItem>)items;
			_tracing.EnterMethod();
			_tracing.Info($"enter, {channel.Name}, {itms.Count}");
			try
			{
				ReadOnlyCollection<IResult<IItem, bool>> res = ((ChannelSoltano)channel).RemoveItems(itms);
				_tracing.Info($"leave, {channel.Name}, {itms.Count}");
				_tracing.LeaveMethod();
				return res;
			}
			catch (Exception e)
			{
				_tracing.Error(
					$"Exception - {channel.Name}, {itms.Count} {Environment.NewLine}{e}");
				foreach (Lanrovel.Engineering.Communication.Contracts.Model.IItem itemDefinition in itms)
				{
					_tracing.Error("AddItems Exception - Item: " + StandardItemId(itemDefinition.Id));
				}

				_tracing.Exception(e);
				return null;
			}
		}

		/// <summary>
		/// Single read through ReadParameter. The raw value is converted by the definition's
		/// ConvertDataType, and the error object is null on success or the text built by
		/// GetErrorObject.
		/// </summary>
		public IResult<IItemDefinition, object> Read(IChannel channel, IItemDefinition itemDefinition)
		{
			ItemDefinitionSoltano itmDef = (ItemDefinitionSoltano) itemDefinition;
			_tracing.EnterMethod();
			_tracing.Info("enter, " + channel.Name + ", " + StandardItemId(itemDefinition.Id));
			ReadParameterRequest readReq =
				new ReadParameterRequest
				{
					HandleClient = ClientHandle,
					Parameter = itmDef.ServiceParameter
				};

			ReadParameterResult res;
			try
			{
				res = this.Service.ReadParameter(readReq);
				this.RefreshLifetimeEvent.Set();
			}
			catch (Exception e)
			{
				_tracing.Error(
					$"Exception - {channel.Name}, {StandardItemId(itemDefinition.Id)}{Environment.NewLine}{e}");
				_tracing.Exception(e);
				return new Result<IItemDefinition, object>(itemDefinition, null, e);
			}

			_tracing.LeaveMethod();
			_tracing.Info(
				$"leave, {channel.Name}, {StandardItemId(itemDefinition.Id)}, {itmDef.ConvertDataType(res.Value)}");
			return new Result<IItemDefinition, object>(itemDefinition, itmDef.ConvertDataType(res.Value),
				GetErrorObject(res));
		}

		/// <summary>
		/// Same as the definition overload, except the definition is taken from the item.
		/// </summary>
		public IResult<IItem, object> Read(IChannel channel, IItem item)
		{
			ItemSoltano itm = (ItemSoltano) item;
			ItemDefinitionSoltano itmDef = itm.ItemDefinitionSoltano;
			_tracing.EnterMethod();
			_tracing.Info("enter, " + channel.Name + ", " + StandardItemId(item.Id));

			ReadParameterRequest readReq =
				new ReadParameterRequest
				{
					HandleClient = ClientHandle,
					Parameter = itmDef.ServiceParameter
				};
			ReadParameterResult res;
			try
			{
				res = Service.ReadParameter(readReq);
				RefreshLifetimeEvent.Set();
			}
			catch (Exception e)
			{
				_tracing.Error(
					$"Exception - {channel.Name}, {StandardItemId(item.Id)} {Environment.NewLine} {e}");
				_tracing.Exception(e);
				return new Result<IItem, object>(item, null, e);
			}

			_tracing.Info($"leave - {channel.Name}, {StandardItemId(item.Id)}, {itmDef.ConvertDataType(res.Value)}");
			_tracing.LeaveMethod();
			return new Result<IItem, object>(item, itm.ItemDefinitionSoltano.ConvertDataType(res.Value), GetErrorObject(res));
		}

		/// <summary>
		/// Block read for definitions. Duplicated addresses are only logged here, unlike the item
		/// overload, which throws. Parameters go out in segments, and each segment's result, plus
		/// any overrun continuations, is appended in order to one SegmentableReadParametersResult
		/// that ReadItemDefinitionsData maps back to the definitions.
		/// </summary>
		public ReadOnlyCollection<IResult<IItemDefinition, object>> Read(IChannel channel,
			IEnumerable<IItemDefinition> itemDefinitions)
		{
			var dataRead = new ReadItemDefinitionsData(itemDefinitions);
			Parameter[] parameters = dataRead.ServiceParameters;
			// total is the last index, not the count. With 1200 parameters and 500 per request,
			// total is 1199: segments start at 0 and 500 (500 < 1199, 1000 < 1199), the loop stops
			// at 1000 and the final call reads the remaining 200. With exactly 1000, one segment
			// at 0 runs and the final call reads 500 from 500; with none, the final call sends an
			// empty array.
			int total = parameters.Length - 1;

			_tracing.EnterMethod();
			_tracing.Info($"enter, {channel.Id}, {parameters.Length}");

			string firstDuplicate = "";
			System.Collections.ObjectModel.Collection<string> readIdentifiers = new System.Collections.ObjectModel.Collection<string>();
			foreach (Parameter param in parameters)
			{
				// The Parameter overload finds the connection by handle in the cached channels and
				// builds a text such as "C/pari8192s1d3".
				string adr = StandardItemId(param);
				if (readIdentifiers.Contains(adr))
				{
					firstDuplicate = adr;
					_tracing.Error(
						$"duplicated item address in read block command: {channel.Name}, {firstDuplicate}");
				}
				else
				{
					_tracing.Debug($"{channel.Name}, {adr}");
					readIdentifiers.Add(adr);
				}
			}

			// We need to Block Read the data
			int pos = 0;

			SegmentableReadParametersResult srpRes = new SegmentableReadParametersResult();
			while (pos + this._maxItemsPerRequest < total)
			{
				_tracing.Info($"ReadSegment, start {pos}, length {this._maxItemsPerRequest}, end {pos + this._maxItemsPerRequest}, total {parameters.Length}");
				ReadParametersResult readParametersResult = this.ReadSegment(channel, parameters, pos, this._maxItemsPerRequest);
				srpRes = srpRes.AppendSegmentResult(readParametersResult);
				// DataOverrun means the reply holds only part of the segment;
				// ReadParametersOverrunData fetches more, repeated until a reply no longer reports
				// overrun, each piece appended in arrival order.
				while (readParametersResult.DataOverrun)
				{
					_tracing.Info("ReadSegmentDataOverrun");
					readParametersResult = this.ReadSegmentDataOverrun();
					foreach (ReadParameterResult res in readParametersResult.ReadResults)
					{
						_tracing.Debug($"ReadSegment result {res.Parameter.Index}.{res.Parameter.SubIndex} - {res.Value}");
					}

					srpRes = srpRes.AppendSegmentResult(readParametersResult);
				}

				pos += this._maxItemsPerRequest;
			}

			_tracing.Info($"ReadSegment, final, start {pos}, length {parameters.Length - pos}, total {parameters.Length}");
			// The final segment always runs, even when its length is zero or equals
			// _maxItemsPerRequest.
			ReadParametersResult resultFinal =
				this.ReadSegment(channel, parameters, pos, (parameters.Length - pos));

			foreach (var res in resultFinal.ReadResults)
			{
				_tracing.Debug($"ReadSegment result {res.Parameter.Index}.{res.Parameter.SubIndex} - {res.Value} - {res.Error.ErrorCode}");
			}

			srpRes = srpRes.AppendSegmentResult(resultFinal);
			while (resultFinal.DataOverrun)
			{
				_tracing.Info("ReadSegmentDataOverrun");
				resultFinal = ReadSegmentDataOverrun();
				foreach (ReadParameterResult res in resultFinal.ReadResults)
				{
					_tracing.Debug($"ReadSegment result {res.Parameter.Index}.{res.Parameter.SubIndex} - {res.Value}");
				}

				srpRes = srpRes.AppendSegmentResult(resultFinal);
			}

			try
			{
				// Called inside the try so an exception from combining the segments is caught; its
				// return value isn't kept. Any exception here or from StoreServiceResults is
				// logged, and dataRead.Results is returned as it stands.
				srpRes.GetReadParametersResult();
				dataRead.StoreServiceResults(srpRes);
			}
			catch (Exception e)
			{
				_tracing.Error($"exception {e}");
				_tracing.Exception(e);
			}

			foreach (var res in dataRead.Results)
			{
				_tracing.Debug($"read - {res.ContextObject.Id} - {res.ResultObject}");
			}

			_tracing.Info($"leave, {channel.Id}, {parameters.Length}");
			_tracing.LeaveMethod();
			return new ReadOnlyCollection<IResult<IItemDefinition, object>>(dataRead.Results);
		}

		/// <summary>
		/// Block read for items. Unlike the definition overload, a duplicated address aborts with
		/// an ArgumentException whose parameter name is that address, and the outer catch logs and
		/// rethrows everything, so this overload reports failures by exception.
		/// </summary>
		public ReadOnlyCollection<IResult<IItem, object>> Read(IChannel channel, IEnumerable<IItem> items)
		{
			_tracing.EnterMethod();

			try
			{
				var dataRead = new ReadItemsData(items);

				string firstDuplicate = "";
				System.Collections.ObjectModel.Collection<string> readIdentifiers = new System.Collections.ObjectModel.Collection<string>();
				foreach (Parameter param in dataRead.ServiceParameters)
				{
					string adr = this.StandardItemId(param);
					if (readIdentifiers.Contains(adr))
					{
						firstDuplicate = adr;
						_tracing.Error(
							$"duplicated item address in read block command: {channel.Name}, {firstDuplicate}");
						// Stops at the first duplicate; later entries aren't checked.
						break;
					}

					_tracing.Debug($"{channel.Name}, {adr}");
					readIdentifiers.Add(adr);
				}

				if (firstDuplicate != "")
				{
					_tracing.Error("ABORT by Exception: duplicated item address in read block command");
					ArgumentException ex =
						new ArgumentException("Item address duplicated in read block command", firstDuplicate);
					_tracing.Exception(ex);
					throw ex;
				}

				_tracing.Info($"enter, {channel.Name}, {dataRead.ServiceParameters.Length}");
				ReadParametersRequest readReq = new ReadParametersRequest
				{
					HandleClient = ClientHandle,
					Parameters = dataRead.ServiceParameters
				};

				// We need to Block Read the data
				int total = readReq.Parameters.Length - 1;
				// Same segmenting as the definition overload: full segments go out while their end
				// stays below the last index, and the remainder goes out in the final call.
				int pos = 0;

				SegmentableReadParametersResult srpRes = new SegmentableReadParametersResult();
				while (pos + this._maxItemsPerRequest < total)
				{
					_tracing.Info($"ReadSegment, start {pos}, length {this._maxItemsPerRequest}, end {pos + this._maxItemsPerRequest}, total {readReq.Parameters.Length}");
					ReadParametersResult readParametersResult = this.ReadSegment(channel, readReq.Parameters, pos, this._maxItemsPerRequest);
					srpRes = srpRes.AppendSegmentResult(readParametersResult);
					while (readParametersResult.DataOverrun)
					{
						_tracing.Info("ReadSegmentDataOverrun");
						readParametersResult = this.ReadSegmentDataOverrun();
						foreach (ReadParameterResult res in readParametersResult.ReadResults)
						{
							_tracing.Debug($"ReadSegment result {res.Parameter.Index}.{res.Parameter.SubIndex} - {res.Value}");
						}

						srpRes = srpRes.AppendSegmentResult(readParametersResult);
					}

					pos += this._maxItemsPerRequest;
}

				_tracing.Info($"ReadSegment, final, start {pos}, length {readReq.Parameters.Length - pos}, total {readReq.Parameters.Length}");
				ReadParametersResult resultFinal =
					this.ReadSegment(channel, readReq.Parameters, pos, (readReq.Parameters.Length - pos));
				foreach (var res in resultFinal.ReadResults)
				{
					_tracing.Debug($"enter, {res.Parameter.Index}.{res.Parameter.SubIndex} - {res.Value}");
				}

				srpRes = srpRes.AppendSegmentResult(resultFinal);
				while (resultFinal.DataOverrun)
				{
					_tracing.Info("ReadSegmentDataOverrun");
					resultFinal = ReadSegmentDataOverrun();
					foreach (ReadParameterResult res in resultFinal.ReadResults)
					{
						_tracing.Debug($"enter, {res.Parameter.Index}.{res.Parameter.SubIndex} - {res.Value}");
					}

					srpRes = srpRes.AppendSegmentResult(resultFinal);
				}

				try
				{
					srpRes.GetReadParametersResult();
					dataRead.StoreServiceResults(srpRes);
				}
				catch (Exception e)
				{
					_tracing.Error($"exception {e}");
				}

				foreach (var res in dataRead.Results)
				{
					_tracing.Debug($"read - {res.ContextObject.Id} - {res.ResultObject}");
				}

				_tracing.Info($"leave, {channel.Name}, {dataRead.ServiceParameters.Length}");
				_tracing.LeaveMethod();
				return new ReadOnlyCollection<IResult<IItem, object>>(dataRead.Results);
			}
			catch (Exception e)
			{
				_tracing.Error($"Exception - {e}");
				throw;
			}
        }

        /// <summary>
        /// Fetches the next part of the last read whose reply had DataOverrun set; the request
        /// carries only the client handle. Returns null on exception.
        /// </summary>
        private ReadParametersResult ReadSegmentDataOverrun()
        {
	        _tracing.EnterMethod();
	        ReadParametersOverrunDataRequest request =
		        new ReadParametersOverrunDataRequest()
		        {
			        HandleClient = ClientHandle
		        };

	        ReadParametersResult res;
	        try
	        {
		        res = this.Service.ReadParametersOverrunData(request);
		        this.RefreshLifetimeEvent.Set();
			}
	        catch (Exception e)
	        {
		        _tracing.Error($"Exception - {Environment.NewLine}{e}");
		        _tracing.Exception(e);
		        _tracing.LeaveMethod();
		        return null;
	        }

	        _tracing.LeaveMethod();
	        return res;
        }


        /// <summary>
        /// Copies count parameters from start into a new array and reads them in one ReadParameters
        /// call. Array.Copy throws when start plus count passes the end of the array; a service
        /// exception returns null.
        /// </summary>
        private ReadParametersResult ReadSegment(IChannel channel, Parameter[] parameters, Int32 start, int count)
	    {
		    _tracing.EnterMethod();
		    Parameter[] segmentParameters = new Parameter[count];
		    Array.Copy(parameters, start, segmentParameters, 0, count);

		    ReadParametersRequest readReq = new ReadParametersRequest
		    {
			    HandleClient = ClientHandle,
			    Parameters = segmentParameters
		    };

		    ReadParametersResult res;
		    try
		    {
			    res = this.Service.ReadParameters(readReq);
			    this.RefreshLifetimeEvent.Set();
			    _tracing.LeaveMethod();
			}
		    catch (Exception e)
		    {
			    _tracing.Error(
				    $"Exception - {channel.Name}, {segmentParameters.Length} {Environment.NewLine} {e}");
			    _tracing.Exception(e);
			    return null;
		    }

			return res;
	    }

		/// <summary>
		/// Success is the inverse of HasError, so a null reply counts as failure with the error
		/// text "Result null".
		/// </summary>
		public IResult<IItemDefinition, bool> Write(IChannel channel, IItemDefinition itemDefinition, Object value)
		{
			ItemDefinitionSoltano itm = (ItemDefinitionSoltano) itemDefinition;
			_tracing.EnterMethod();
			_tracing.Info($"enter, {channel.Name}, {StandardItemId(itemDefinition.Id)}, {value}");

			WriteParameterRequest writeReq =
				new WriteParameterRequest
				{
					HandleClient = ClientHandle,
					Parameter = itm.ServiceParameter,
					Value = value
				};

			WriteParameterResult res;
			try
			{
				res = Service.WriteParameter(writeReq);
				RefreshLifetimeEvent.Set();
				_tracing.LeaveMethod();
			}
			catch (Exception e)
			{
				_tracing.Error(
					$"Exception - {channel.Name}, {StandardItemId(itemDefinition.Id)}, {value} {Environment.NewLine}{e}");
				_tracing.Exception(e);
				return new Result<IItemDefinition, bool>(itemDefinition, false, e);
			}

			_tracing.Info($"leave, {channel.Name}, {StandardItemId(itemDefinition.Id)}, {value}");
			return new Result<IItemDefinition, bool>(itemDefinition, !HasError(res), GetErrorObject(res));
		}

		/// <summary>
		/// Same as the definition overload, except the definition comes from the item.
		/// </summary>
		public IResult<IItem, bool> Write(IChannel channel, IItem item, Object value)
		{
			ItemDefinitionSoltano itm = ((ItemSoltano) item).ItemDefinitionSoltano;
			_tracing.EnterMethod();
			_tracing.Info($"enter, {channel.Name}, {StandardItemId(item.Id)}, {value}");

			WriteParameterRequest writeReq =
				new WriteParameterRequest
				{
					HandleClient = ClientHandle,
					Parameter = itm.ServiceParameter,
					Value = value
				};

			WriteParameterResult res;
			try
			{
				res = Service.WriteParameter(writeReq);
				RefreshLifetimeEvent.Set();
				_tracing.LeaveMethod();
			}
			catch (Exception e)
			{
				_tracing.Error(
					$"Exception - {channel.Name}, {StandardItemId(item.Id)}, {value} {Environment.NewLine}{e}");
				_tracing.Exception(e);
				return new Result<IItem, bool>(item, false, e);
			}

			_tracing.Info($"leave, {channel.Name}, {StandardItemId(item.Id)}, {value}");
			return new Result<IItem, bool>(item, !HasError(res), GetErrorObject(res));
		}

		/// <summary>
		/// Duplicates are compared by raw Id before any request is built and abort with an
		/// ArgumentException naming the first duplicate in StandardItemId form.
		/// </summary>
		public ReadOnlyCollection<IResult<IItemDefinition, bool>> Write(IChannel channel,
			IDictionary<IItemDefinition, object> itemValues)
		{
			_tracing.EnterMethod();
			_tracing.Info($"enter, {channel.Name}, {itemValues.Count}");

			string firstDuplicate = "";
			System.Collections.ObjectModel.Collection<string> writeIdentifiers = new System.Collections.ObjectModel.Collection<string>();

			foreach (IItemDefinition item in itemValues.Keys)
			{
				if (writeIdentifiers.Contains(item.Id))
				{
					firstDuplicate = StandardItemId(item.Id);
					_tracing.Error(
						$"duplicated item address in write block command: {channel.Name}, {firstDuplicate}");
					break;
				}

				_tracing.Debug($"{channel.Name}, {StandardItemId(item.Id)}");
				writeIdentifiers.Add(item.Id);
			}

			if (firstDuplicate != "")
			{
				_tracing.Error("abort by Exception: duplicated item address in write block command");
				ArgumentException ex =
					new ArgumentException("Item address duplicated in write block command", firstDuplicate);
				_tracing.Exception(ex);
				throw ex;
			}

			WriteItemDefinitionsData dataWrite = new WriteItemDefinitionsData(itemValues);
			WriteParametersRequest writeReq = new WriteParametersRequest
			{
				HandleClient = ClientHandle,
				ParameterValues = dataWrite.ServiceParameterValues
			};

			WriteParametersResultHandler res;
			long size = GetMessageSize(writeReq);
			// One request when it serializes below the buffer size, or when it has at most one
			// entry, since a single entry can't be split. Otherwise PerformSegmentedMultiWrite
			// halves it: with a 65536-byte buffer, a 400-entry request of 90000 bytes goes out as
			// two 200-entry halves, each checked again.
			if (size < this.bindingBufferSize || writeReq.ParameterValues.Count <= 1)
			{
				_tracing.Info($"write, {channel.Name}, {itemValues.Count}, {size}, {this.bindingBufferSize}");
				res = PerformMultiWrite(channel, writeReq);
			}
			else
			{
				_tracing.Info($"segmented write, {channel.Name}, {itemValues.Count}, {size}, {this.bindingBufferSize}");
				res = PerformSegmentedMultiWrite(channel, writeReq);
			}

			dataWrite.StoreServiceResults(res);

			_tracing.Info($"leave, {channel.Name}, {itemValues.Count}");
			_tracing.LeaveMethod();
			return new ReadOnlyCollection<IResult<IItemDefinition, bool>>(dataWrite.Results);
		}

		/// <summary>
		/// Unlike the definition overload, the duplicate scan goes on after a hit, so the exception
		/// names the last duplicate found rather than the first.
		/// </summary>
		public ReadOnlyCollection<IResult<IItem, bool>> Write(IChannel channel, IDictionary<IItem, object> itemValues)
		{
			_tracing.EnterMethod();
			_tracing.Info($"enter, {channel.Name}, {itemValues.Count}");

			String firstDuplicate = "";
			System.Collections.ObjectModel.Collection<string> writeIdentifiers = new System.Collections.ObjectModel.Collection<string>();
			foreach (IItem item in itemValues.Keys)
			{
				if (writeIdentifiers.Contains(item.Id))
				{
					firstDuplicate = StandardItemId(item.Id);
					_tracing.Error(
						$"duplicated item address in write block command: {channel.Name}, {firstDuplicate}");
				}
				else
				{
					_tracing.Debug($"{channel.Name}, {StandardItemId(item.Id)}");
				}

				writeIdentifiers.Add(item.Id);
			}

			if (firstDuplicate != "")
			{
				_tracing.Error("abort by Exception: duplicated item address in write block command");
				ArgumentException ex =
					new ArgumentException("Item address duplicated in write block command", firstDuplicate);
				_tracing.Exception(ex);
				throw ex;
			}

			WriteItemsData dataWrite = new WriteItemsData(itemValues);


			WriteParametersRequest writeReq = new WriteParametersRequest
			{
				HandleClient = ClientHandle,
				ParameterValues = dataWrite.ServiceParameterValues
			};

			WriteParametersResultHandler res;
			long size = GetMessageSize(writeReq);
			if (size < this.bindingBufferSize || writeReq.ParameterValues.Count <= 1)
			{
				_tracing.Debug("SOLTANO",
					$"write, {channel.Name}, {itemValues.Count}, {size}, {this.bindingBufferSize}");
				res = PerformMultiWrite(channel, writeReq);
			}
			else
			{
				_tracing.Info($"segmented write, {channel.Name}, {itemValues.Count}, {size}, {this.bindingBufferSize}");
				res = PerformSegmentedMultiWrite(channel, writeReq);
			}

			dataWrite.StoreServiceResults(res);

			_tracing.Info($"leave, {channel.Name}, {itemValues.Count}");
			_tracing.LeaveMethod();
			return new ReadOnlyCollection<IResult<IItem, bool>>(dataWrite.Results);
		}

		/// <summary>
		/// Forwards the suspend to each cached channel while holding the _channels lock.
		/// </summary>
		public void SuspendDataChange()
		{
			_tracing.EnterMethod();
			_tracing.Debug("enter");
			lock (_channels)
			{
				foreach (ChannelSoltano channelSoltano in _channels)
				{
					channelSoltano.SuspendDataChange();
				}
			}

			_tracing.Info("leave");
			_tracing.LeaveMethod();
		}

		/// <summary>
		/// Forwards the resume to each cached channel while holding the _channels lock.
		/// </summary>
		public void ResumeDataChange()
		{
			_tracing.EnterMethod();
			_tracing.Info("enter");
			lock (_channels)
			{
				foreach (ChannelSoltano channelSoltano in _channels)
				{
					channelSoltano.ResumeDataChange();
				}
			}

			_tracing.Info("leave");
			_tracing.LeaveMethod();
		}

		/// <summary>
		/// Closes open channels and empties the cache under the lock, then, if registered, stops
		/// the refresh thread, unregisters and zeroes ClientHandle. The handle is zeroed even when
		/// UnregisterClient throws, so a second ShutDown or the finalizer won't try again.
		/// </summary>
		public void ShutDown()
		{
			_tracing.EnterMethod();
			_tracing.Info("enter");
			// Keeps the handle at entry for the final log line, since ClientHandle is zero by
			// then.
			uint eH = this.ClientHandle;
			lock (_channels)
			{
				foreach (ChannelSoltano channel in _channels)
				{
					if (channel.IsOpen) channel.Close();
				}

				_channels.Clear();
			}

			if (this.ClientHandle != 0)
			{
				// The flag is set first; the Set after UnregisterClient then wakes the refresh
				// thread, whose loop sees the flag and exits instead of waiting out its interval.
				this._terminateRefreshLifetimeThread = true;
				UnregisterClientRequest request =
					new UnregisterClientRequest
					{
						HandleClient = this.ClientHandle
					};

				try
				{
					Service.UnregisterClient(request);
					this.RefreshLifetimeEvent.Set();
					_tracing.LeaveMethod();
				}
				catch (Exception e)
				{
					_tracing.Error($"UnregisterClient Exception:{Environment.NewLine}{e}");
					_tracing.Exception(e);
				}

				this.ClientHandle = 0;
			}

			_tracing.Info($"leave {eH}");
		}

	    /// <summary>
	    /// One WriteParameters call wrapped in a WriteParametersResultHandler; on an exception
	    /// every key and value is logged and null returned.
	    /// </summary>
	    private WriteParametersResultHandler PerformMultiWrite(IChannel channel,
			WriteParametersRequest request)
		{
			_tracing.EnterMethod();
			WriteParametersResultHandler resWrite;
			try
			{
				resWrite = new WriteParametersResultHandler(this.Service.WriteParameters(request));
				this.RefreshLifetimeEvent.Set();
				_tracing.LeaveMethod();
			}
			catch (Exception e)
			{
				_tracing.Error(
					$"Exception - {channel.Name}, {request.ParameterValues.Count} {Environment.NewLine}{e}");
				foreach (var param in request.ParameterValues)
				{
					_tracing.Error($"WriteParameters Exception - {StandardItemId(param.Key.ToString())}, {param.Value}");
				}

				_tracing.Exception(e);
				return null;
			}

			return resWrite;
		}

		/// <summary>
		/// Splits the entries into a first part of Count / 2 and a second part holding the rest, so
		/// 7 entries become 3 and 4, and writes each part directly or, if it still serializes too
		/// large, by recursing on it. Both parts append their results, in entry order, to one
		/// handler sized for the whole request.
		/// </summary>
		private WriteParametersResultHandler PerformSegmentedMultiWrite(IChannel channel,
			WriteParametersRequest requestToBeSegmented)
		{
			_tracing.EnterMethod();
			WriteParametersResultHandler resWrite = new WriteParametersResultHandler(
				requestToBeSegmented.ParameterValues.Count);

			int writeCount = requestToBeSegmented.ParameterValues.Count / 2;
			int index = 0;

			// reqWrite serves both parts; it is cleared only after the first part's write,
			// recursion included, has finished, and any recursion builds its own requests.
			WriteParametersRequest reqWrite =
				new WriteParametersRequest
				{
					HandleClient = ClientHandle,
					ParameterValues = new Dictionary<Parameter, object>()
				};

			foreach (var parameterValue in requestToBeSegmented.ParameterValues)
			{
				reqWrite.ParameterValues.Add(parameterValue.Key, parameterValue.Value);
				index++;
				// A single entry is never split (it is written whole), so Count is at least 2
				// here and both halves hold entries.
				if (index == writeCount) break;
			}

			long size = GetMessageSize(reqWrite);
			int indexOffset;
			if (size < this.bindingBufferSize || reqWrite.ParameterValues.Count <= 1)
			{
				_tracing.Info($"write, {channel.Name}, {reqWrite.ParameterValues.Count}, {size}, {this.bindingBufferSize}");
				indexOffset = resWrite.Append(PerformMultiWrite(channel, reqWrite));
			}
			else
			{
				_tracing.Info($"segmented write, {channel.Name}, {reqWrite.ParameterValues.Count}, {size}, {this.bindingBufferSize}");
				indexOffset = resWrite.Append(PerformSegmentedMultiWrite(channel, reqWrite));
			}

			// Append's return value is compared with the number of entries in this part; a
			// mismatch is only logged.
			if (index != indexOffset)
			{
				_tracing.Error($"PerformSegmentedMultiWrite index error - {index}, {indexOffset})");
			}

			reqWrite.ParameterValues.Clear();
			index = 0;
			// Enumerates the same unchanged collection again, so the entries after the first
			// writeCount form the second part with none skipped or repeated.
			foreach (var parameterValue in requestToBeSegmented.ParameterValues)
			{
				index++;
				if (index > writeCount) reqWrite.ParameterValues.Add(parameterValue.Key, parameterValue.Value);
			}

			size = GetMessageSize(reqWrite);
			if (size < this.bindingBufferSize || reqWrite.ParameterValues.Count <= 1)
			{
				_tracing.Info($"write, {channel.Name}, {reqWrite.ParameterValues.Count}, {size}, {this.bindingBufferSize}");
				indexOffset = resWrite.Append(PerformMultiWrite(channel, reqWrite));
			}
			else
			{
				_tracing.Info($"segmented write, {channel.Name}, {reqWrite.ParameterValues.Count}, {size}, {this.bindingBufferSize}");
				indexOffset = resWrite.Append(PerformSegmentedMultiWrite(channel, reqWrite));
			}

			if (index != indexOffset)
			{
				_tracing.Error($"PerformSegmentedMultiWrite index error - {index}, {indexOffset}");
			}

			_tracing.LeaveMethod();
			return resWrite;
		}

		#endregion

		#region Internals

		/// <summary>
		/// WCF proxy for the main service contract; null when a constructor returned before
		/// connecting.
		/// </summary>
		internal ISoltanoService Service { get; }

		/// <summary>
		/// Debug methods of the SoltanoService.
		/// </summary>
		internal ISoltanoServiceDebug ServiceDebug { get; }

		/// <summary>
		/// Zero before registration and after ShutDown; ShutDown and the finalizer test it to
		/// decide whether to unregister.
		/// </summary>
		internal uint ClientHandle { get; private set; }

		/// <summary>
		/// Returns before any tracing when no handler is attached.
		/// </summary>
		internal void FireChannelStateChanged(ChannelSoltano channelSoltano)
		{
			if (ChannelStateChanged == null)
				return;

			_tracing.EnterMethod();
			_tracing.Debug("leave, " + channelSoltano.Name);

			ChannelStateChanged(this, new ChannelEventArgs(channelSoltano));

			_tracing.LeaveMethod();
		}

		/// <summary>
		/// results must really be a List, since the cast throws otherwise. Each item's Id, value
		/// and error are logged at Info before the event is raised with a read-only view of the
		/// results.
		/// </summary>
		internal void FireOnDataChange(ChannelSoltano channelSoltano, IEnumerable<IResult<IItem, object>> results)
		{

			if (OnDataChange == null)
			{
				_tracing.Error("missing OnDataChange handler");
				return;
			}

			_tracing.EnterMethod();

            List<IResult<IItem, object>> list = (List<IResult<IItem, object>>) results;

            foreach (var itemres in list)
            {
                _tracing.Info($"{StandardItemId(itemres.ContextObject.Id)}, {itemres.ResultObject}, {itemres.ErrorObject}");
            }

			_tracing.Debug($"leave, {channelSoltano.Name}, {list.Count}");

			OnDataChange(
				this,
				new OnDataChangeEventArgs(channelSoltano, new ReadOnlyCollection<IResult<IItem, object>>(results)));

			_tracing.LeaveMethod();
		}

		/// <summary>
		/// Converts datatypes which are not supported by Lanrovel to Microsoft datatypes.
		/// Lanrovel supports the OPC datatypes but generates Int64 for Int32, Int32 for Int16, inverted sign for signed/unsigned!!
		/// See MS symbolTable generation for opposite datatypes.
		/// </summary>
		/// <param name="value"></param>
		/// <param name="itemDataType"></param>
		/// <returns></returns>
		internal static Object ConvertDataType(Object value, ItemDataType itemDataType)
		{
			// Each branch reinterprets the same bits under the other signedness: Int16 -1 with
			// LU32_0x12 becomes UInt16 65535, UInt32 4294967295 with I64_0x03 becomes Int32 -1,
			// and Byte 200 with LI8_0x10 becomes SByte -56. Values matching no branch are returned
			// unchanged.
			if ((value is Int16) && (itemDataType == ItemDataType.LU32_0x12))
			{
				return BitConverter.ToUInt16(BitConverter.GetBytes((Int16)value), 0);
			}

			if ((value is UInt16) && (itemDataType == ItemDataType.I32_0x02))
			{
				return BitConverter.ToInt16(BitConverter.GetBytes((UInt16)value), 0);
			}

			if ((value is Int32) && (itemDataType == ItemDataType.LU64_0x13))
			{
				return BitConverter.ToUInt32(BitConverter.GetBytes((Int32)value), 0);
			}

			if ((value is UInt32) && (itemDataType == ItemDataType.I64_0x03))
			{
				return BitConverter.ToInt32(BitConverter.GetBytes((UInt32)value), 0);
			}

			// Byte arrays for the two string types are read as their first eight bytes, unsigned
			// for UTF_8_String_0x66 and signed for UTF_8_String_UTF16_0x65; an array shorter than
			// eight bytes makes BitConverter throw.
			if ((value is byte[]) && (itemDataType == ItemDataType.UTF_8_String_0x66))
			{
				return BitConverter.ToUInt64((byte[])value, 0);
			}

			if ((value is byte[]) && (itemDataType == ItemDataType.UTF_8_String_UTF16_0x65))
			{
				return BitConverter.ToInt64((byte[])value, 0);
			}

			if ((value is Byte) && (itemDataType == ItemDataType.LI8_0x10))
			{
				return unchecked((SByte)(Byte)value);
			}

			if ((value is SByte) && (itemDataType == ItemDataType.LU8_0x11))
			{
				return unchecked((Byte)(SByte)value);
			}


			return value;
		}

		/// <summary>
		/// A null reply counts as an error.
		/// </summary>
		internal static bool HasError(ServerResult result)
		{
			if (result == null) return true;
			return !result.Success;
		}

		/// <summary>
		/// Null on success, otherwise a text; error class 1 with code 255 gives "Error 0x1/0xFF".
		/// </summary>
		internal static Object GetErrorObject(ServerResult result)
		{
			if (result == null) return "Result null";
			if (result.Success) return null;
			Error e = result.Error;
			if (e == null) return "Error (null)";
			return String.Format(System.Globalization.CultureInfo.InvariantCulture, "Error 0x{0:X}/0x{1:X}", e.ErrorClass, e.ErrorCode);
		}

		/// <summary>
		/// Estimates the serialized size of a request message.
		/// </summary>
		/// <param name="data"></param>
		/// <returns></returns>
		internal long GetMessageSize(object data)
		{
			// Serializes the object with DataContractSerializer into memory; the byte length is
			// compared with bindingBufferSize as an estimate of the message size.
			using (MemoryStream stream = new MemoryStream())
			{
				DataContractSerializer serializer = new DataContractSerializer(data.GetType());
				serializer.WriteObject(stream, data);
				return stream.Length;
			}
		}

		private static String VersionString
		{
			get
			{
				// Build description made of the codebase, the assembly version and the assembly
				// file's last write time.
				DateTime dt = new FileInfo(Assembly.GetExecutingAssembly().Location).LastWriteTime;
				return Assembly.GetExecutingAssembly().GetName().CodeBase + " - " +
				       Assembly.GetExecutingAssembly().GetName().Version + " - " +
				       dt.ToString(System.Globalization.CultureInfo.InvariantCulture);
			}
		}

		/// <summary>
		/// Reads the configured binding buffer size from the Soltano.Service.xml configuration file.
		/// </summary>
		/// <param name="defaultBufferSize"></param>
		/// <returns></returns>
		private int ReadBindingBufferSizeFromConfig(int defaultBufferSize = (ushort.MaxValue + 1))
		{
			// Reads the MaxReceiveSize attribute of any Config element in the service's XML config
			// under ProgramData; if several are present, the last one read wins. A missing file,
			// malformed XML or a non-numeric value returns the default 65536 (ushort.MaxValue +
			// 1), dropping any value already read.
			_tracing.EnterMethod();
			string path =
				$"{Environment.GetEnvironmentVariable("ProgramData")}{@"\LCommunication\Communication\Soltano\Soltano.Service.xml"}";
			XmlReader reader;
			int ret = defaultBufferSize;
			try
			{
				reader = XmlReader.Create(path);
			}
			catch (Exception)
			{
				_tracing.Error($"config read failed, use default {defaultBufferSize}");
				return defaultBufferSize;
			}

			try
			{
				reader.MoveToContent();
			}
			catch (Exception)
			{
				_tracing.Error($"config read failed, use default {defaultBufferSize}");
				return defaultBufferSize;
			}

			try
			{
				while (reader.Read())
				{
					if (reader.NodeType != XmlNodeType.Element)
						continue;
					if (reader.Name != "Config") continue;
					while (reader.MoveToNextAttribute())
					{
						if (reader.Name == "MaxReceiveSize")
						{
							// Convert.ToInt32 throws on non-numeric text or overflow, which the
							// catch below turns into the default.
							ret = Convert.ToInt32(reader.Value, System.Globalization.CultureInfo.InvariantCulture);
						}
					}
				}
			}
			catch (Exception)
			{
				_tracing.Error($"config read failed, use default {defaultBufferSize}");
				return defaultBufferSize;
			}

			_tracing.LeaveMethod();
			return ret;
		}

		public void DebugLog ( string txt )
		{
			// Appends one line, the UTC time as HH:mm:ss.fff followed by the text, to
			// SOLTANO_Adapter.log in the folder named by the Tmp environment variable;
			// File.AppendText creates the file when it doesn't exist.
			using (StreamWriter sw = File.AppendText(Environment.GetEnvironmentVariable("Tmp")+"\\SOLTANO_Adapter.log"))
			{
				sw.WriteLine ( DateTime.UtcNow.ToString("HH:mm:ss.fff", System.Globalization.CultureInfo.InvariantCulture) + " " + txt);
			}
		}


		/// <summary>
		/// Reads the configured max items per request from the Soltano.Service.xml configuration file.
		/// </summary>
		/// <param name="defaultMaxItemsPerRequest"></param>
		/// <returns></returns>
		private int ReadMaxItemsPerRequestFromConfig(int defaultMaxItemsPerRequest = 500)
		{
			// Same parsing as ReadBindingBufferSizeFromConfig, for the MaxItemsPerRequest
			// attribute with default 500.
			_tracing.EnterMethod();
			string path =
				$"{Environment.GetEnvironmentVariable("ProgramData")}{@"\LCommunication\Communication\Soltano\Soltano.Service.xml"}";
			XmlReader reader;
			int ret = defaultMaxItemsPerRequest;
			try
			{
				reader = XmlReader.Create(path);
			}
			catch (Exception)
			{
				_tracing.Error($"config read failed, use default {defaultMaxItemsPerRequest}");
				return defaultMaxItemsPerRequest;
			}

			try
			{
				reader.MoveToContent();
			}
			catch (Exception)
			{
				_tracing.Error($"config read failed, use default {defaultMaxItemsPerRequest}");
				return defaultMaxItemsPerRequest;
			}

			try
			{
				while (reader.Read())
				{
					if (reader.NodeType != XmlNodeType.Element)
						continue;
					if (reader.Name != "Config") continue;
					while (reader.MoveToNextAttribute())
					{
						if (reader.Name == "MaxItemsPerRequest")
						{
							ret = Convert.ToInt32(reader.Value, System.Globalization.CultureInfo.InvariantCulture);
						}
					}
				}
			}
			catch (Exception)
			{
				_tracing.Error($"config read failed, use default {defaultMaxItemsPerRequest}");
				return defaultMaxItemsPerRequest;
			}

			_tracing.LeaveMethod();
			return ret;
		}

		/// <summary>
		/// Turns the first three underscores into 'i', 's' and 'd' and leaves later ones alone, so
		/// "C/par_5_1_2" becomes "C/pari5s1d2", matching the Parameter overload's format; used only
		/// for log text.
		/// </summary>
		private static string StandardItemId(string itemId)
		{
			char[] id = itemId.ToCharArray();

			int pos = 0;
			for (var i = 0; i < id.Length; i++)
			{
				if (id[i] == '_')
				{
					switch (pos)
					{
						case 0: id[i] = 'i';
							break;
						case 1: id[i] = 's';
							break;
						case 2: id[i] = 'd';
							break;
						default:
							break;
					}
					pos++;
				}
			}
			return new string(id);
		}

        private string StandardItemId(Parameter par)
		{
			// Connection Id, '/', then "par", 'i' and index, 's' and subindex, 'd' and the data
			// type as a number, such as "C/pari8192s1d3".
			return GetConnectionByHandle(par.HandleConnection).Id + "/" + $"pari{par.Index:D}s{par.SubIndex:D}d{par.DataType:D}";
		}

		#endregion

		#region Statics

		public static string Version()
		{
			Assembly assembly = Assembly.GetExecutingAssembly();
			return assembly.GetName().CodeBase.Remove(0,8) + " - " +
			       assembly.GetName().Version + " - " + GetUtcLinkerTime(assembly).ToString(System.Globalization.CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Reads assembly date and time
		/// </summary>
		/// <param name="assembly"></param>
		/// <returns></returns>
		private static DateTime GetUtcLinkerTime(Assembly assembly)
		{
			// Reads the PE header: the 32-bit value at file offset 60 is the offset of the PE
			// signature, and the link timestamp sits 8 bytes after it, in seconds since the Unix
			// epoch. Only the first 256 bytes are read, so a header lying beyond them makes
			// BitConverter throw and the fixed fallback time is returned, as for any read error.
			const int peHeaderOffset = 60;
			const int linkerTimestampOffset = 8;

			string fileName = assembly.Location;
			byte[] buffer = new byte[256];
			try
			{
				using (var stream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
				{
					stream.Read(buffer, 0, 256);
				}

				int offset = BitConverter.ToInt32(buffer, peHeaderOffset);
				int secondsSince1970 = BitConverter.ToInt32(buffer, offset + linkerTimestampOffset);
				DateTime baseDate = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
				DateTime linkTimeUtc = baseDate.AddSeconds(secondsSince1970);
				return linkTimeUtc;
			}
			catch (Exception)
			{
				return new DateTime(1800, 1, 1, 1, 1, 1, DateTimeKind.Utc);
			}
		}
		#endregion
	}
}
