/*
 * Implements ICommunicationAdapter by checking arguments, casting the interface types to
 * AdsLd2Channel and AdsLd2Connection, and handing the work to those classes. Channel discovery and
 * channel opening depend on a local Ld2 server process, which StartLd2Server launches and polls by
 * ping, and which AdsLd2Channel.StopLd2Server shuts down again on several paths. Found channels
 * are kept in one shared list that serves as a cache: it is filled only when empty, and cleared
 * when the last open channel closes or on ShutDown. Item definitions are only registered, and
 * AddItems only proceeds, when the channel is open. Opening a channel subscribes the adapter to
 * that channel's events, which are forwarded to the adapter's own events on thread-pool tasks.
 */
namespace Lanrovel.Adapters.Communication.Ld2
{
	using System;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.IO;
	using System.Linq;
	using System.Text;
	using System.Threading.Tasks;
	using Engineering;
	using Engineering.Communication.Contracts.Model;
	using Grpc.Core;
	using ChannelEventArgs = Engineering.Communication.Contracts.Model.ChannelEventArgs;
	using OnDataChangeEventArgs = Engineering.Communication.Contracts.Model.OnDataChangeEventArgs;

	/// <summary>
	/// Communication Adapter of Ld2.
	/// </summary>
	public class CommunicationAdapterLd2 : ICommunicationAdapter
	{
		/// <summary>
		/// Hex Number of Protocol Switch Index
		/// </summary>
		private const int HexNumber = 0x5FFF;

		/// <summary>
		/// The _Tracing.
		/// </summary>
		private readonly ITracing tracing;

		/// <summary>
		/// Single file adapter created once in the constructor and handed out for every
		/// AdsLd2Connection, so all such connections share the same instance.
		/// </summary>
		private IDeviceFileServicesAdapter DeviceFileServicesAdapter { get; }

		/// <summary>
		/// Available Channels
		/// </summary>
		private readonly List<AdsLd2Channel> channels = new List<AdsLd2Channel>();

		/// <summary>
		/// Ld2 Server Path
		/// </summary>
		private readonly string ld2Path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), "LCommunication", "Ld2", "Ld2.Server.exe");

		/// <summary>
		/// Sets up tracing and the shared file adapter; no server process is started here, that
		/// happens lazily in SearchAvailableChannels and Open.
		/// </summary>
		public CommunicationAdapterLd2()
		{
			this.tracing = SystemManager.GetTracing(this);
			// Created eagerly, so GetDeviceFileServicesAdapter never has to build it on demand.
			this.DeviceFileServicesAdapter = new AdsLd2FileAdapter();
		}

		/// <summary>
		/// Returns the shared adapter only for an AdsLd2Connection. Any other connection type, and
		/// a null connection (the is-check fails on null), gets null rather than an exception.
		/// </summary>
		public IDeviceFileServicesAdapter GetDeviceFileServicesAdapter(IConnection connection)
		{
			this.tracing.EnterMethod(connection);
			if (!(connection is AdsLd2Connection))
			{
				return null;
			}
			return this.DeviceFileServicesAdapter;
		}

		/// <summary>
		/// Searches available channels.
		/// </summary>
		public ReadOnlyCollection<IChannel> SearchAvailableChannels()
		{
			// Discovery runs only while the cache is empty. Later calls return the cached channels
			// without starting the server, until Close or ShutDown clears the list.
			tracing.EnterMethod();
			if (this.channels.Count == 0)
			{
				// If the server cannot be started, the list is still empty at this point, so an
				// empty collection is returned and nothing is cached.
				if (!StartLd2Server())
				{
					return new ReadOnlyCollection<IChannel>(this.channels);
				}
				// Only channels whose Identification equals this exact string are kept; every
				// other channel the server reports is dropped.
				var ChannelInfos = AdsLd2Channel.SearchAvailableChannels().Where(item => item.Identification == "{EEC24E0F-4726-4215-8869-1C686AD3DEAE}");
				foreach (var mChannel in ChannelInfos)
				{
					// Each channel keeps a reference to this adapter and the handle value from
					// discovery; Handle.Value throws if the handle has no value.
					this.channels.Add(new AdsLd2Channel(this, mChannel.Identification, mChannel.DisplayName, mChannel.Handle.Value));
				}
				// The server is stopped after discovery, so a later Open has to start it again
				// through StartLd2Server.
				AdsLd2Channel.StopLd2Server();
			}
			var result = new ReadOnlyCollection<IChannel>(this.channels);
			// Builds a display string of channel names joined by "  |  "; it is not passed to
			// tracing or returned.
			string channelInformation = result.Aggregate(string.Empty, (current, item) => current + $"{item.Name}  |  ");
			tracing.LeaveMethod(this.channels);
			return result;
		}

		/// <summary>
		/// Connects with Ld2 server and opens communication channel.
		/// </summary>
		public IResult<IChannel, bool> Open(IChannel channel)
		{
			// Validation order is null check first, then type check, so a null channel gives
			// ArgumentNullException and a channel of another type gives ArgumentException.
			this.tracing.EnterMethod(channel);
			if (channel == null)
			{
				throw new ArgumentNullException(nameof(channel));
			}
			var ChannelInstance = channel as AdsLd2Channel;
			if (ChannelInstance == null)
			{
				throw new ArgumentException("Invalid channel type!", nameof(channel));
			}
			// A server that fails to start produces a result with value false and its error marker
			// set, instead of an exception.
			if (!StartLd2Server())
			{
				return new Result<IChannel, bool>(ChannelInstance, false, true);
			}
			// The channel's own Open decides success; a false return yields a result with value
			// false and no error marker.
			bool flag = ChannelInstance.Open();
			var Result = new Result<IChannel, bool>(ChannelInstance, flag);
			// Events are wired only on success. The two Close events let the channel later detach
			// the adapter's handlers through CloseDataChange and CloseChannelStateChanged.
			if (flag)
			{
				ChannelInstance.OnDataChange += this.FireOnDataChange;
				ChannelInstance.ChannelStateChanged += this.FireChannelStateChange;
				ChannelInstance.CloseDataChange += this.CloseDataChange;
				ChannelInstance.CloseChannelStateChange += this.CloseChannelStateChanged;
			}
			this.tracing.LeaveMethod(Result);
			return Result;
		}

		/// <summary>
		/// Closes connection with Ld2 server and closes communication channel.
		/// </summary>
		public void Close(IChannel channel)
		{
			// Closes the channel, syncs the open state of same-named cached channels, and empties
			// the cache once none is open; the server is stopped in every case.
			this.tracing.EnterMethod(channel);
			if (channel == null)
			{
				throw new ArgumentNullException(nameof(channel));
			}
			var channelInstance = channel as AdsLd2Channel;
			if (channelInstance == null)
			{
				throw new ArgumentException("Invalid channel type!", nameof(channel));
			}
			if (channel.IsOpen)
			{
				// Lazy query; it is evaluated in the loop below, after Disconnect has run.
				var Channels = this.channels.Where(tempChannel => tempChannel.Name.Equals(channel.Name));
				bool flag = channelInstance.Disconnect();
				// Every cached channel with the same Name gets IsOpen set to the value Disconnect
				// returned, which may include the instance passed in.
				foreach (AdsLd2Channel t in Channels)
				{
					t.IsOpen = flag;
				}

				int t1 = this.channels.Where(tempChannel => tempChannel.IsOpen).Count();
				// Clearing the cache when no channel is open makes the next
				// SearchAvailableChannels run a fresh discovery.
				if (t1 == 0)
				{
					this.channels.Clear();
				}
			}
			// Runs even when the channel was not open, so closing any channel stops the server
			// process.
			AdsLd2Channel.StopLd2Server();
			this.tracing.LeaveMethod();
		}

		/// <summary>
		/// Channel State Changed event handler
		/// </summary>
		public event EventHandler<ChannelEventArgs> ChannelStateChanged;

		/// <summary>
		/// Searches available connections.
		/// The access path cannot be determined via adapter reference access path.
		/// </summary>
		public ReadOnlyCollection<IConnection> SearchAvailableConnections(IChannel channel)
		{
			// A null channel raises ArgumentException here rather than ArgumentNullException, with
			// the parameter name as the message.
			this.tracing.EnterMethod(channel);
			if (channel == null)
			{
				throw new ArgumentException(nameof(channel));
			}
			var Channel1 = channel as AdsLd2Channel;
			if (!(channel is AdsLd2Channel channelInstance))
			{
				throw new ArgumentException("Invalid channel type!", nameof(channel));
			}
			// The scan uses the channel's ScanPath, not an access path taken from the adapter.
			var availableConnections = channelInstance.GetAvailableConnections(Channel1.ScanPath);
			if (availableConnections.Count == 0)
			{
				// With no connections found the server is stopped; when connections exist it keeps
				// running for the following calls.
				AdsLd2Channel.StopLd2Server();
			}

			// Collects " - accessPath -  " fragments for each connection; entries that are not
			// AdsLd2Connection add an empty path.
			var result = new StringBuilder(string.Empty);
			foreach (var t in availableConnections)
			{
				AdsLd2Connection ads = t as AdsLd2Connection;
				result.Append(@" - " + ads?.AccessPath + @" -  ");
			}
			this.tracing.LeaveMethod(availableConnections);
			return availableConnections;
		}

		/// <summary>
		/// Creates connection and adds connection to channel connections.
		/// </summary>
		public IResult<IChannel, IConnection> CreateConnection(IChannel channel, string connectionId)
		{
			// Pure delegation: the channel builds the connection and the result pairs it with the
			// channel as given.
			this.tracing.EnterMethod(channel, connectionId);
			if (channel == null)
			{
				throw new ArgumentException(nameof(channel));
			}
			var ChannelInstance = channel as AdsLd2Channel;
			if (!(channel is AdsLd2Channel channelInstance))
			{
				throw new ArgumentException("Invalid channel type!", nameof(channel));
			}
			// Any exception from the channel leaves this method; CreateMultiConnections relies on
			// that to turn failures into error results.
			IConnection connection = ChannelInstance.CreateConnection(connectionId);
			var Result = new Result<IChannel, IConnection>(channel, connection);
			this.tracing.LeaveMethod(Result);
			return Result;
		}

		/// <summary>
		/// Opens given connection.
		/// </summary>
		public IResult<IConnection, bool> Open(IConnection connection)
		{
			// The channel comes from the connection itself, so a connection whose channel is not
			// an AdsLd2Channel (or is null) gives ArgumentException.
			this.tracing.EnterMethod(connection);
			if (connection == null)
			{
				throw new ArgumentException(nameof(connection));
			}
			var Channel = connection.Channel as AdsLd2Channel;
			if (Channel == null)
			{
				throw new ArgumentException("Invalid channel type!", "channel");
			}
			// The channel's result is returned unchanged, including any error it carries.
			var res = Channel.OpenConnection(connection);
			this.tracing.LeaveMethod(res);
			return res;
		}

		/// <summary>
		/// Closes given connection.
		/// </summary>
		public void Close(IConnection connection)
		{
			// The connection is removed from its channel's list first and then closed; if its
			// Channel is not an AdsLd2Channel, the removal is skipped and Close still runs.
			this.tracing.EnterMethod(connection);
			if (connection == null)
			{
				throw new ArgumentNullException(nameof(connection));
			}
			var ConnectionInstance = connection as AdsLd2Connection;
			if ((connection as AdsLd2Connection) == null)
			{
				throw new ArgumentException("Invalid connection type!", nameof(connection));
			}
			var channelInstance = ConnectionInstance.Channel as AdsLd2Channel;
			channelInstance?.RemoveConnection(connection);
			ConnectionInstance.Close();
			this.tracing.LeaveMethod();
		}

		/// <summary>
		/// Creates multi connections.
		/// </summary>
		public IResult<IEnumerable<IResult<IChannel, IConnection>>, bool> CreateMultiConnections(IChannel channel, IEnumerable<string> connectionIds)
		{
			// Creates one result per id, in input order, so the caller can match each outcome to
			// its id.
			this.tracing.EnterMethod(channel, connectionIds);
			bool isSuccessfull = true;
			List<IResult<IChannel, IConnection>> connectionsResult = new List<IResult<IChannel, IConnection>>();
			foreach (var id in connectionIds)
			{
				IResult<IChannel, IConnection> result;
				try
				{
					// A thrown exception is turned into an error result below, so one bad id does
					// not stop the others.
					result = this.CreateConnection(channel, id);
				}
				catch (Exception exception)
				{
					// A placeholder connection is built so the failed entry still carries its id;
					// its error value is the exception's HResult. With a channel that is not an
					// AdsLd2Channel, this cast throws and the exception leaves the method.
					var connection = new AdsLd2Connection((AdsLd2Channel)channel, id);
					result = new Result<IChannel, IConnection>(channel, connection, exception.HResult);
				}
				connectionsResult.Add(result);
				if (result.HasError)
				{
					isSuccessfull = false;
				}
			}
			// The overall value is true and no error is set only when every entry succeeded. An
			// empty id list counts as success.
			Result<IEnumerable<IResult<IChannel, IConnection>>, bool> enumerableResult = new Result<IEnumerable<IResult<IChannel, IConnection>>, bool>(connectionsResult, isSuccessfull, isSuccessfull ? null : (object)true);
			this.tracing.EnterMethod(enumerableResult, isSuccessfull);
			return enumerableResult;
		}

		/// <summary>
		/// Opens multiconnections.
		/// </summary>
		public IResult<IEnumerable<IResult<IConnection, bool>>, bool> OpenMultiConnections(IEnumerable<IConnection> connections)
		{
			// Same pattern as CreateMultiConnections: every connection is tried, exceptions become
			// error results holding the HResult, and one error makes the overall value false.
			this.tracing.EnterMethod();
			bool isSuccessfull = true;
			List<IResult<IConnection, bool>> connectionResults = new List<IResult<IConnection, bool>>();
			foreach (var connection in connections)
			{
				IResult<IConnection, bool> result;
				try
				{
					result = this.Open(connection);
				}
				catch (Exception exception)
				{
					// The result keeps the connection so the caller can tell which one failed.
					result = new Result<IConnection, bool>(connection, false, exception.HResult);
				}
				connectionResults.Add(result);
				if (result.HasError)
				{
					isSuccessfull = false;
				}
			}

			// An empty input yields value true with no error marker.
			var enumerableResult = new Result<IEnumerable<IResult<IConnection, bool>>, bool>(connectionResults, isSuccessfull, isSuccessfull ? null : (object)true);
			this.tracing.LeaveMethod();
			return enumerableResult;
		}

		/// <summary>
		/// Closes multi conneciton.
		/// </summary>
		public IResult<IEnumerable<IConnection>, bool> CloseMultiConnections(IEnumerable<IConnection> connections)
		{
			// Each connection is closed in turn; an exception is only traced and the loop goes on
			// to the next one.
			this.tracing.EnterMethod(connections);
			foreach (var connection in connections)
			{
				try
				{
					this.Close(connection);
				}
				catch (Exception exception)
				{
					this.tracing.Exception(exception);
				}
			}
			// The overall value is true whatever happened above; failures are visible only in the
			// trace.
			var result = new Result<IEnumerable<IConnection>, bool>(connections, true);
			this.tracing.LeaveMethod(result);
			return result;
		}

		/// <summary>
		/// Delegates the scan to the channel after the same null and type checks used by the other
		/// channel operations.
		/// </summary>
		public ReadOnlyCollection<IDictionary<string, object>> ScanExtended(IChannel channel)
		{
			this.tracing.EnterMethod(channel);
			if (channel == null)
			{
				throw new ArgumentNullException(nameof(channel));
			}
			var channelInstance = channel as AdsLd2Channel;
			if (!(channel is AdsLd2Channel))
			{
				throw new ArgumentException("Invalid channel type!", nameof(channel));
			}
			var result = channelInstance.Scan();
			this.tracing.LeaveMethod(result);
			return result;
		}

		/// <summary>
		/// Accepts any request but configures nothing and always reports false.
		/// </summary>
		public bool ConfigureDevice(IChannel channel, IDictionary<string, object> configureRequest)
		{
			this.tracing.EnterMethod(channel, configureRequest);
			return false;
		}

		/// <summary>
		/// A null connection is not checked separately: the as-cast gives null and the method
		/// throws ArgumentException.
		/// </summary>
		public IResult<IConnection, IItemDefinition> CreateItemDefinitionByCode(IConnection connection, int code, int subCode, ItemDataType itemDataType, int byteLength)
		{
			this.tracing.EnterMethod(connection, code, subCode, itemDataType);
			var Connection1 = connection as AdsLd2Connection;
			if (Connection1 == null)
			{
				throw new ArgumentException("Invalid connection type!", nameof(connection));
			}

			// Maps the code onto an index by subtracting it from 0x5FFF; e.g. code 0x10 gives
			// index 0x5FEF, and code 0 gives 0x5FFF. The subcode is passed through unchanged.
			int index = 0x5FFF - code;
			int subIndex = subCode;
			// Built before the try block so the failure path can still return this unregistered
			// definition.
			AdsItemDefinition adsItemDefinition = new AdsItemDefinition(Connection1, Connection1.AccessPath, index, subIndex, itemDataType, false, byteLength);
			try
			{
				// The closed-channel check throws inside the try block. The catch then returns the
				// unregistered definition with the exception attached as an error, instead of
				// letting the exception through.
				if (!(Connection1.Channel as AdsLd2Channel).IsOpen)
				{
					throw new Exception("Channel is closed");
				}
				// The channel registers the definition and returns its own instance, which may
				// differ from the one built above.
				var itemDefinition = (Connection1.Channel as AdsLd2Channel)?.CreateItemDefinition(adsItemDefinition);
				var result = new Result<IConnection, IItemDefinition>(connection, itemDefinition);
				this.tracing.LeaveMethod(result);
				return result;
			}
			catch (Exception exception)
			{
				this.tracing.Exception(exception);
				var failResult = new Result<IConnection, IItemDefinition>(connection, adsItemDefinition, exception);
				return failResult;
			}
		}

		/// <summary>
		/// Same flow as CreateItemDefinitionByCode, but the index is taken as given, and a null
		/// connection raises ArgumentNullException.
		/// </summary>
		public IResult<IConnection, IItemDefinition> CreateItemDefinitionByIndex(IConnection connection, int index, int subIndex, ItemDataType itemDataType, int byteLength)
		{
			this.tracing.EnterMethod(connection, index, subIndex, itemDataType);
			if (connection == null)
			{
				throw new ArgumentNullException(nameof(connection));
			}
			// Negative values are rejected before any connection check, with a plain Exception;
			// e.g. (5, -1) throws with message text "5:-1".
			if (index < 0 || subIndex < 0)
			{
				throw new Exception($"Index or SubIndex Cannot be negative: {index}:{subIndex}");
			}
			var Connection1 = connection as AdsLd2Connection;
			if (Connection1 == null)
			{
				throw new ArgumentException("Invalid connection type!", nameof(connection));
			}
			// Built before the try block so a closed channel or a failed registration still
			// returns this definition, together with the error.
			AdsItemDefinition adsItemDefinition = new AdsItemDefinition(Connection1, Connection1.AccessPath, index, subIndex, itemDataType, false, byteLength);
			try
			{
				// The closed-channel check throws inside the try block, the same way as in
				// CreateItemDefinitionByCode.
				if (!(Connection1.Channel as AdsLd2Channel).IsOpen)
				{
					throw new Exception("Channel is closed");
				}
				var itemDefinition = (Connection1.Channel as AdsLd2Channel)?.CreateItemDefinition(adsItemDefinition);
				var result = new Result<IConnection, IItemDefinition>(connection, itemDefinition);
				this.tracing.LeaveMethod(result);
				return result;
			}
			catch (Exception exception)
			{
				this.tracing.Exception(exception);
				var failResult = new Result<IConnection, IItemDefinition>(connection, adsItemDefinition, exception);
				return failResult;
			}
		}

		/// <summary>
		/// Adds item to channel.
		/// </summary>
		public IResult<IItemDefinition, IItem> AddItem(IChannel channel, IItemDefinition itemDefinition)
		{
			// Wraps a single definition in a list and reuses the channel's batch AddItems. Unlike
			// the batch method, it does not check that the channel is open.
			this.tracing.EnterMethod(channel, itemDefinition);
			if (channel == null)
			{
				throw new ArgumentNullException(nameof(channel));
			}
			if (itemDefinition == null)
			{
				throw new ArgumentNullException(nameof(itemDefinition));
			}
			var channelInstance = channel as AdsLd2Channel;
			if (channelInstance == null)
			{
				throw new ArgumentException("Invalid channel type!", nameof(channel));
			}
			List<IItemDefinition> itemDefintions = new List<IItemDefinition>
			{
				itemDefinition
			};
			IResult<IItemDefinition, IItem> adapterItem;
			try
			{
				var adapterItems = channelInstance.AddItems(itemDefintions);
				// Only an exact single result is taken. Any other count gives a result with a null
				// item and no error, so callers must check the item as well as the error.
				if (adapterItems.Count == 1)
				{
					adapterItem = adapterItems[0];
				}
				else
				{
					adapterItem = new Result<IItemDefinition, IItem>(itemDefinition, null);
				}
			}
			catch (Exception exception)
			{
				// Exceptions from the channel are returned as an error result instead of being
				// thrown.
				adapterItem = new Result<IItemDefinition, IItem>(itemDefinition, null, exception);
			}
			this.tracing.LeaveMethod(adapterItem);
			return adapterItem;
		}

		/// <summary>
		/// Adds items to channel.
		/// </summary>
		public ReadOnlyCollection<IResult<IItemDefinition, IItem>> AddItems(IChannel channel, IEnumerable<IItemDefinition> itemDefinitions)
		{
			// Unlike AddItem, failures here are thrown to the caller rather than wrapped in
			// results.
			this.tracing.EnterMethod(channel, itemDefinitions);
			if (channel == null)
			{
				throw new ArgumentNullException(nameof(channel));
			}
			if (itemDefinitions == null)
			{
				throw new ArgumentNullException("itemDefinition");
			}
			// The open check runs before the type check, so a closed channel of any type reports
			// "Channel is closed".
			if (!channel.IsOpen)
			{
				throw new Exception("Channel is closed");
			}
			var channelInstance = channel as AdsLd2Channel;
			if (!(channel is AdsLd2Channel))
			{
				throw new ArgumentException("Invalid channel type!", nameof(channel));
			}
			// Enumerates the definitions once, into a list, before handing them to the channel.
			var definitions = itemDefinitions.ToList();
			var retValue = channelInstance.AddItems(definitions);
			this.tracing.LeaveMethod(retValue);
			return new ReadOnlyCollection<IResult<IItemDefinition, IItem>>(retValue);
		}

		/// <summary>
		/// Removes item from channel.
		/// </summary>
		public IResult<IItem, bool> RemoveItem(IChannel channel, IItem item)
		{
			// Arguments are checked before tracing starts, so calls rejected for null arguments
			// are not traced on entry.
			if (channel == null)
			{
				throw new ArgumentNullException(nameof(channel));
			}
			if (item == null)
			{
				throw new ArgumentNullException(nameof(item));
			}
			this.tracing.EnterMethod(channel, item);
			var adsChannel = channel as AdsLd2Channel;
			if (adsChannel == null)
			{
				throw new ArgumentException("Invalid channel type!", nameof(channel));
			}
			List<IItem> items = new List<IItem>
			{
				item
			};
			IResult<IItem, bool> result;
			try
			{
				var res = adsChannel.RemoveItems(items);
				// As in AddItem, a count other than one gives value false without an error, while
				// an exception gives false with the exception attached.
				if (res.Count == 1)
				{
					result = res[0];
				}
				else
				{
					result = new Result<IItem, bool>(item, false);
				}
			}
			catch (Exception exception)
			{
				result = new Result<IItem, bool>(item, false, exception);
			}
			this.tracing.LeaveMethod(result);
			return result;
		}

		/// <summary>
		/// Removes items from channel.
		/// </summary>
		public ReadOnlyCollection<IResult<IItem, bool>> RemoveItems(IChannel channel, IEnumerable<IItem> items)
		{
			// Batch removal: the items are copied into a new list and passed to the channel;
			// exceptions are not caught here.
			if (channel == null)
			{
				throw new ArgumentNullException(nameof(channel));
			}
			if (items == null)
			{
				throw new ArgumentNullException(nameof(items));
			}
			this.tracing.EnterMethod(channel, items);
			var adsChannel = channel as AdsLd2Channel;
			if (!(channel is AdsLd2Channel))
			{
				throw new ArgumentException("Invalid channel type!", "channelInstance");
			}
			var invokeItems = new List<IItem>();
			invokeItems.AddRange(items);
			var result = adsChannel.RemoveItems(invokeItems);
			this.tracing.LeaveMethod(result);
			return result;
		}

		/// <summary>
		/// Reads item definition.
		/// </summary>
		public IResult<IItemDefinition, object> Read(IChannel channel, IItemDefinition itemDefinition)
		{
			// Single-definition read, delegated straight to the channel; its result, including any
			// error, is returned as is.
			if (channel == null)
			{
				throw new ArgumentNullException(nameof(channel));
			}
			if (itemDefinition == null)
			{
				throw new ArgumentNullException(nameof(itemDefinition));
			}
			this.tracing.EnterMethod(channel, itemDefinition);
			var channelInstance = channel as AdsLd2Channel;
			if (!(channel is AdsLd2Channel))
			{
				throw new ArgumentException("Invalid channel type!", nameof(channelInstance));
			}
			var result = channelInstance.ReadItemDefinition(itemDefinition);
			this.tracing.LeaveMethod(result);
			return result;
		}

		/// <summary>
		/// Reads item definitions from channel.
		/// </summary>
		public ReadOnlyCollection<IResult<IItemDefinition, object>> Read(IChannel channel, IEnumerable<IItemDefinition> itemDefinitions)
		{
			// The definitions are enumerated once into a list before the channel reads them as a
			// batch.
			if (channel == null)
			{
				throw new ArgumentNullException(nameof(channel));
			}
			if (itemDefinitions == null)
			{
				throw new ArgumentNullException(nameof(itemDefinitions));
			}
			this.tracing.EnterMethod(channel, itemDefinitions);
			var adsChannel = channel as AdsLd2Channel;
			if (!(channel is AdsLd2Channel))
			{
				throw new ArgumentException("Invalid channel type!", "channelInstance");
			}
			var invokeItems = itemDefinitions.ToList();
			var result = adsChannel.ReadItemDefinitions(invokeItems);
			this.tracing.LeaveMethod(result);
			return result;
		}

		/// <summary>
		/// Reads item from channel.
		/// </summary>
		public IResult<IItem, object> Read(IChannel channel, IItem item)
		{
			// Single-item read; all error handling is left to the channel.
			if (channel == null)
			{
				throw new ArgumentNullException(nameof(channel));
			}
			if (item == null)
			{
				throw new ArgumentNullException(nameof(item));
			}
			this.tracing.EnterMethod(channel, item);
			var channelInstance = channel as AdsLd2Channel;
			if (!(channel is AdsLd2Channel))
			{
				throw new ArgumentException("Invalid channel type!", nameof(channelInstance));
			}
			var result = channelInstance.ReadItem(item);
			this.tracing.LeaveMethod(result);
			return result;
		}

		/// <summary>
		/// Reads items from channel.
		/// </summary>
		public ReadOnlyCollection<IResult<IItem, object>> Read(IChannel channel, IEnumerable<IItem> items)
		{
			// The items are materialized before the batch read, so a lazy sequence is enumerated
			// only once.
			if (channel == null)
			{
				throw new ArgumentNullException(nameof(channel));
			}
			if (items == null)
			{
				throw new ArgumentNullException("item");
			}
			this.tracing.EnterMethod(channel, items);
			var adsChannel = channel as AdsLd2Channel;
			if (!(channel is AdsLd2Channel))
			{
				throw new ArgumentException("Invalid channel type!", "channelInstance");
			}
			var invokeItems = items.ToList();
			var result = adsChannel.ReadItems(invokeItems);
			this.tracing.LeaveMethod(result);
			return result;
		}

		/// <summary>
		/// Writes Item to channel.
		/// </summary>
		public IResult<IItemDefinition, bool> Write(IChannel channel, IItemDefinition itemDefinition, object value)
		{
			// Writes one value through a definition. The value itself is not checked, so null is
			// passed on to the channel.
			if (channel == null)
			{
				throw new ArgumentNullException(nameof(channel));
			}
			if (itemDefinition == null)
			{
				throw new ArgumentNullException("item");
			}
			this.tracing.EnterMethod(channel, itemDefinition);
			var adsChannel = channel as AdsLd2Channel;
			if (!(channel is AdsLd2Channel))
			{
				throw new ArgumentException("Invalid channel type!", "channelInstance");
			}
			var result = adsChannel.WriteItemDefinition(itemDefinition, value);
			this.tracing.LeaveMethod(result);
			return result;
		}

		/// <summary>
		/// Writes Item definitions to channel.
		/// </summary>
		public ReadOnlyCollection<IResult<IItemDefinition, bool>> Write(IChannel channel, IDictionary<IItemDefinition, object> itemValues)
		{
			// The dictionary is passed to the channel as is; each key is a definition and its
			// entry is the value to write.
			if (channel == null)
			{
				throw new ArgumentNullException(nameof(channel));
			}
			if (itemValues == null)
			{
				throw new ArgumentNullException(nameof(itemValues));
			}
			this.tracing.EnterMethod(channel, itemValues);
			var adsChannel = channel as AdsLd2Channel;
			if (!(channel is AdsLd2Channel))
			{
				throw new ArgumentException("Invalid channel type!", "channelInstance");
			}
			var result = adsChannel.WriteItemDefinitions(itemValues);
			this.tracing.LeaveMethod(result);
			return result;
		}

		/// <summary>
		/// Writes item to channel.
		/// </summary>
		public IResult<IItem, bool> Write(IChannel channel, IItem item, object value)
		{
			// Writes one value to an item; null checks cover the channel and the item but not the
			// value.
			if (channel == null)
			{
				throw new ArgumentNullException(nameof(channel));
			}
			if (item == null)
			{
				throw new ArgumentNullException(nameof(item));
			}
			this.tracing.EnterMethod(channel, item);
			var adsChannel = channel as AdsLd2Channel;
			if (!(channel is AdsLd2Channel))
			{
				throw new ArgumentException("Invalid channel type!", "channelInstance");
			}
			var result = adsChannel.WriteItem(item, value);
			this.tracing.LeaveMethod(result);
			return result;
		}

		/// <summary>
		/// Writes Items to channel.
		/// </summary>
		public ReadOnlyCollection<IResult<IItem, bool>> Write(IChannel channel, IDictionary<IItem, object> itemValues)
		{
			// Batch write keyed by item. The channel returns one result per entry, and exceptions
			// are not caught here.
			if (channel == null)
			{
				throw new ArgumentNullException(nameof(channel));
			}
			if (itemValues == null)
			{
				throw new ArgumentNullException(nameof(itemValues));
			}
			this.tracing.EnterMethod(channel, itemValues);
			var adsChannel = channel as AdsLd2Channel;
			if (!(channel is AdsLd2Channel))
			{
				throw new ArgumentException("Invalid channel type!", "channelInstance");
			}
			var result = adsChannel.WriteItems(itemValues);
			this.tracing.LeaveMethod(result);
			return result;
		}

		/// <summary>
		/// Event handler for OnDataChange.
		/// </summary>
		public event EventHandler<OnDataChangeEventArgs> OnDataChange;

		/// <summary>
		/// Suspend monitored data item processing.
		/// </summary>
		public void SuspendDataChange()
		{
			// Affects only cached channels that are currently open; a channel opened without being
			// in the cache is not reached.
			this.tracing.EnterMethod();
			if (this.channels != null)
			{
				// ToList takes a snapshot of the open channels before any of them is suspended.
				this.channels.Where(channel => channel.IsOpen).ToList().ForEach(channel =>
				{
					channel.SuspendUpdates();
				});
			}
			this.tracing.LeaveMethod();
		}

		/// <summary>
		/// Resumes monitored data item processing.
		/// </summary>
		public void ResumeDataChange()
		{
			// Mirror of SuspendDataChange: resumes updates on the open cached channels.
			this.tracing.EnterMethod();
			if (this.channels != null)
			{
				this.channels.Where(channel => channel.IsOpen).ToList().ForEach(channel =>
				{
					channel.ResumeUpdates();
				});
			}
			this.tracing.LeaveMethod();
		}

		/// <summary>
		/// Shuts down all channels.
		/// </summary>
		public void ShutDown()
		{
			// Closes every open cached channel, lets it shut down, then stops the server and
			// empties the cache.
			this.tracing.EnterMethod();
			if (this.channels != null)
			{
				// Iterates over a copy, because Close clears this.channels once no channel stays
				// open, which would otherwise change the list during iteration.
				var list = new List<IChannel>(this.channels).Where(channel => channel.IsOpen);
				list.ToList().ForEach(channel =>
				{
					Close(channel);
					(channel as AdsLd2Channel)?.ShutDown();
				});
				// Called after the loop so the server is stopped even when no channel was open.
				AdsLd2Channel.StopLd2Server();
				this.channels.Clear();
			}
			this.tracing.LeaveMethod();
		}

		/// <summary>
		/// Fires OnDataChangeNotification.
		/// </summary>
		private void FireOnDataChange(object sender, OnDataChangeEventArgs e)
		{
			// A null argument is dropped and not forwarded.
			this.tracing.EnterMethod();
			if (e != null)
			{
				// The adapter's event is raised on a thread-pool task, so the channel's thread
				// does not wait for subscribers. The order between notifications is not kept, and
				// exceptions thrown by subscribers stay inside the task.
				Task.Run(async () =>
				{
					if (this.OnDataChange != null)
					{
						this.OnDataChange.Invoke(sender, e);
					}
				});
			}
			this.tracing.LeaveMethod();
		}

		/// <summary>
		/// Fires Channel State Change.
		/// </summary>
		private void FireChannelStateChange(object sender, ChannelEventArgs e)
		{
			// Forwards only notifications that carry a channel.
			this.tracing.EnterMethod();
			if (e != null && e.Channel != null)
			{
				// Same hand-off as FireOnDataChange: each notification gets its own task, so
				// delivery order is not guaranteed.
				Task.Run(async () =>
				{
					if (this.ChannelStateChanged != null)
					{
						this.ChannelStateChanged.Invoke(sender, e);
					}
				});
			}
			this.tracing.LeaveMethod();
		}

		/// <summary>
		/// Close DataChange
		/// </summary>
		private void CloseDataChange(object o, ChannelEventArgs e)
		{
			// Handles the channel's CloseDataChange event. The sender must be the AdsLd2Channel;
			// the handler removes both the data handler and itself, undoing the pair added in
			// Open.
			this.tracing.EnterMethod();
			if (e != null && e.Channel != null)
			{
				(o as AdsLd2Channel).OnDataChange -= this.FireOnDataChange;
				(o as AdsLd2Channel).CloseDataChange -= this.CloseDataChange;
			}
			this.tracing.LeaveMethod();
		}

		/// <summary>
		/// Closes Channel State Change event from channel instance.
		/// </summary>
		private void CloseChannelStateChanged(object o, ChannelEventArgs e)
		{
			// Counterpart of CloseDataChange for the state-change pair added in Open; the sender
			// must be the AdsLd2Channel.
			this.tracing.EnterMethod();
			if (e != null && e.Channel != null)
			{
				(o as AdsLd2Channel).ChannelStateChanged -= this.FireChannelStateChange;
				(o as AdsLd2Channel).CloseChannelStateChange -= this.CloseChannelStateChanged;
			}

			this.tracing.LeaveMethod();
		}

		/// <summary>
		/// Closes DataChange event from client instance.
		/// </summary>
		internal void CloseDataChangeEvent(AdsLd2Channel channel)
		{
			// Detaches only the data handler; the CloseDataChange subscription from Open stays
			// attached.
			channel.OnDataChange -= this.FireOnDataChange;
		}

		/// <summary>
		/// Closes Channel State Change event from client instance.
		/// </summary>
		internal void CloseChannelStateChanged(AdsLd2Channel channel)
		{
			// Detaches only the state handler, leaving the CloseChannelStateChange subscription in
			// place.
			channel.ChannelStateChanged -= this.FireChannelStateChange;
		}

		/// <summary>
		/// Starts Ld2 Server.
		/// </summary>
		private bool StartLd2Server()
		{
			// Locking on this means two callers cannot both find the server missing and each
			// launch a process.
			lock (this)
			{
				this.tracing.EnterMethod();
				var procInfo = new ProcessStartInfo();
				string ld2DirPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), "LCommunication", "Ld2");
				procInfo.FileName = this.ld2Path;
				procInfo.CreateNoWindow = true;
				procInfo.ErrorDialog = true;
				procInfo.UseShellExecute = false;
				// The working directory is the folder that holds the executable in ld2Path.
				procInfo.WorkingDirectory = ld2DirPath;

				// A server that already answers a ping is reused, and no process is started.
				bool isConnected = AdsLd2Channel.PingRequest();
				if (!isConnected)
				{
					try
					{
						Process.Start(procInfo);
						// Polls up to three times, one second apart. If no ping succeeds within
						// about three seconds, it reports false; the started process is not
						// stopped.
						for (int i = 0; i < 3; ++i)
						{
							Task.Delay(1000).Wait();
							isConnected = AdsLd2Channel.PingRequest();
							if (isConnected)
							{
								break;
							}
						}

						if (!isConnected)
						{
							this.tracing.Error("Failed to Start Ld2 Server");
						}
					}
					catch (Exception exception)
					{
						// A failed Process.Start, e.g. a missing executable, is traced and the
						// method returns false, since isConnected is still false.
						this.tracing.Exception(exception);
					}
					this.tracing.LeaveMethod();
				}
				return isConnected;
			}
		}
	}
}
