/*
 * Wraps a remote communication service behind the IChannel contract: each operation builds a
 * protobuf request stamped with the current process id and this channel's handle, sends it through
 * the shared GrpcClient.Instance.CommunicationService, blocks until the reply arrives and turns it
 * into Result objects. Open must run first, because it opens the channel remotely, creates the
 * item group whose handle later item calls use, and starts background loops for data
 * notifications, channel state, connection state and heartbeat. Items returned by AddItems are
 * cached by item handle so streamed data notifications can be mapped back to AdsItem objects and
 * raised through OnDataChange. Disconnect cancels the data and channel-state loops and waits until
 * both have signalled that they ended.
 */
using Google.Protobuf;
using Google.Protobuf.Collections;
using Grpc.Core;
using Lanrovel.AdapterProtocol.gRPC.Generated;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.Engineering.Infrastructure.ProgressNotification;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Timestamp = Google.Protobuf.WellKnownTypes.Timestamp;
using ItemDataType = Lanrovel.AdapterProtocol.gRPC.Generated.ItemDataType;

namespace Lanrovel.Adapters.Communication.Ld2
{
    /// <summary>
    /// AdsLd2Channel is inherited from Communication contracts IChannel interface.
    /// This file comprises of all the channel Operations.
    /// </summary>
    public class AdsLd2Channel : IChannel
    {
        /// <summary>
        /// Cancels the data notification loop in MoveAndProcessStream, which passes source.Token to
        /// MoveNext. It is null until Open succeeds far enough to create it, and is cancelled by
        /// Disconnect and ShutDown.
        /// </summary>
        CancellationTokenSource source;
        /// <summary>
        /// Cancels the channel-state loop in UpdateChannelState, which reads source2.Token once
        /// when it starts. Like source, it exists only after Open has created the item group.
        /// </summary>
        CancellationTokenSource source2;
        /// <summary>
        /// Scope name passed to every tracing.WriteIf call in this class, so all request and
        /// response traces of this channel share one log scope.
        /// </summary>
        const string LogScopeName = "LD2";

        /// <summary>
        /// Static, so all channel instances share it and each constructor overwrites it. The static
        /// members SearchAvailableChannels, StopLd2Server and PingRequest use the null-conditional
        /// form because they can run before any channel has been constructed.
        /// </summary>
        private static ITracing tracing;

        /// <summary>
        /// Raised by UpdateChannelState when the server marks a state change or the stream fails,
        /// and by UpdateConnectionStateChange after every connection notification.
        /// </summary>
        public event EventHandler<ChannelEventArgs> ChannelStateChanged;
        /// <summary>
        /// Raised by ProcessActiveItems once per data notification addressed to this channel,
        /// carrying one result per item handle found in keyValuePairs.
        /// </summary>
        public event EventHandler<OnDataChangeEventArgs> OnDataChange;
        /// <summary>
        /// Raised by MoveAndProcessStream when the data stream ends with an RpcException, only
        /// after dataReceivedClosure has run.
        /// </summary>
        public event EventHandler<ChannelEventArgs> CloseDataChange;
        /// <summary>
        /// Raised by UpdateChannelState after ChannelStateChanged when the channel-state stream
        /// ends with an RpcException.
        /// </summary>
        public event EventHandler<ChannelEventArgs> CloseChannelStateChange;

        /// <summary>
        /// The methods started through these tasks are async void, so each task completes as soon
        /// as the method reaches its first await. They do not follow the lifetime of the streams;
        /// Disconnect waits on the closure tasks below for that.
        /// </summary>
        Task dataReceivedStreamTask;
        Task channelStateStreamTask;
        Task connectionStateStreamTask;
        /// <summary>
        /// Created unstarted in Open. MoveAndProcessStream runs it synchronously in its finally
        /// block, so it reaches RanToCompletion when the data loop exits. Disconnect blocks on it,
        /// and the CloseDataChange continuation hangs off it.
        /// </summary>
        Task dataReceivedClosure;
        /// <summary>
        /// Same role as dataReceivedClosure, but for the channel-state loop in UpdateChannelState.
        /// </summary>
        Task channelReceivedClosure;

        /// <summary>
        /// Connections opened through OpenConnection. Every access locks on the list itself,
        /// because UpdateConnectionStateChange reads it from a background loop while callers add
        /// and remove entries.
        /// </summary>
        private readonly List<AdsLd2Connection> connetions = new List<AdsLd2Connection>();
        /// <summary>
        /// Maps an item handle value to the AdsItem built for it by AddItems. ProcessActiveItems
        /// reads it to resolve streamed values, and RemoveItems deletes entries from it. A handle
        /// already present is never replaced.
        /// </summary>
        private readonly ConcurrentDictionary<int, AdsItem> keyValuePairs = new ConcurrentDictionary<int, AdsItem>();
        /// <summary>
        /// Each AddItems task is queued here before it is awaited. ProcessActiveItems waits for
        /// everything queued and then drains the queue, so a data notification is not mapped before
        /// a running AddItems has put its items into keyValuePairs.
        /// </summary>
        private readonly ConcurrentQueue<Task> processItemsTaskList = new ConcurrentQueue<Task>();

        /// <summary>
        /// Initial and maximum count of one, so AddItems calls run one at a time and never
        /// overwrite each other's addItemsTask. A Semaphore is not tied to a thread, so releasing
        /// it from the finally block is valid on any thread.
        /// </summary>
        private Semaphore semaphore = new Semaphore(1, 1);

        /// <summary>
        /// Holds the task of the AddItems call in progress; the semaphore keeps it from being
        /// reassigned while that call waits on it.
        /// </summary>
        private Task<Collection<IResult<IItemDefinition, IItem>>> addItemsTask;

        /// <summary>
        /// Constructor of AdsLd2Channel. Inherits from IChannel interface.
        /// </summary>
        /// <param name="handler"> Handler of the current channel</param>
        /// <param name="name"> Name of the current channel</param>
        /// <param name="id"> Unique id of the current channel</param>
        /// <param name="adapter"> Communication adapter the channel belongs to</param>
        public AdsLd2Channel(CommunicationAdapterLd2 adapter, string id, string name, int handler)
        {
            // Assigns the shared static tracer, so instance methods can call tracing without a
            // null check once any channel exists.
            tracing = SystemManager.GetTracing(this);
            Adapter = adapter;
            // Parsing through Guid makes a non-GUID id throw FormatException here and a null id
            // throw ArgumentNullException. It also stores the id in the lower-case hyphenated
            // form, so an id given in upper case or in braces is kept in that normalised form.
            Id = new Guid(id).ToString();
            Name = name;
            Handle = handler;
            // A new channel counts as closed until Open receives an Open or Operational state from
            // the server.
            IsOpen = false;
        }

        public CommunicationAdapterLd2 Adapter { get; set; }

        public int Handle { get; private set; }
        /// <summary>
        /// Set by Open from the CreateItemGroup reply. AddItems, SuspendUpdates, ResumeUpdates and
        /// Disconnect all address the group through this value, so they need Open to have run
        /// first.
        /// </summary>
        public int ItemGroupHandle { get; private set; }
        public ICommunicationAdapter CommunicationAdapter { get { return Adapter; } }


        public string Id { get; }

        public string Name { get; }

        /// <summary>
        /// Get the displayable name of adsAmsChannel.
        /// </summary>
        /// <returns></returns>
        public string GetDisplayName() { return Name; }

        public bool IsOpen { get; set; }

        /// <summary>
        /// Written by CreateConnection with the last connection id it was given, whether or not the
        /// server call succeeded.
        /// </summary>
        public string ScanPath { get; set; }

        /// <summary>
        /// Written by the channel-state and connection-state loops; it is not set by Open itself.
        /// </summary>
        public bool IsOperational { get; private set; }

        public bool RequiresAuthentication { get => false; }

        /// <summary>
        /// Builds a new Credentials object on every read, so callers never share or mutate one
        /// instance.
        /// </summary>
        public Credentials DefaultCredentials => new Credentials("EngineeringItf", string.Empty);

        public Credentials Credentials { get; set; }

        public UserIdentity UserIdentity { get; set; }

        public event EventHandler<CertificateArgs> CertificateValidating;

        /// <summary>
        /// Search available Channel.
        /// </summary>
        /// <returns> The return value is List items, if none of the items match the filter, the return value will be empty</returns>
        internal static List<ChannelInfo> SearchAvailableChannels()
        {
            // Static and reachable before any constructor has set tracing, hence the
            // null-conditional calls throughout.
            tracing?.EnterMethod();
            var resultResponse = new List<ChannelInfo>();
            var availableChannelsRequest = new AvailableChannelsRequest
            {
                Client = Process.GetCurrentProcess().Id
            };

            try
            {
                // The async call runs on the thread pool through Task.Run, so its continuation
                // does not need the caller's synchronization context and the blocking Wait cannot
                // deadlock a UI thread. Most blocking calls below use the same pattern. A failure
                // surfaces from Wait as an AggregateException.
                var t = Task.Run(async () => await GrpcClient.Instance.CommunicationService.GetAvailableChannelsAsync(availableChannelsRequest));
                t.Wait();
                var response = t.Result;
                resultResponse.AddRange(response.Channels.Select(channel => new ChannelInfo()
                {
                    DisplayName = channel.DisplayName,
                    Handle = channel.Handle,
                    Identification = channel.Identification
                }));
            }
            catch (Exception e)
            {
                // Any failure, including a server that is not reachable, is only traced, and the
                // caller receives an empty list rather than an exception.
                tracing?.Exception(e);
            }
            tracing?.LeaveMethod();
            return resultResponse;
        }

        /// <summary>
        /// Opens the channel and creates its item group.
        /// </summary>
        /// <returns> True if the channel is open.</returns>
        internal bool Open()
        {
            // Instance methods call tracing without a null check because the constructor has
            // already assigned it.
            tracing.EnterMethod();
            var openChannelRequest = new ChannelOpenRequest()
            {
                Client = Process.GetCurrentProcess().Id,
                HandleChannel = new ChannelHandle()
                {
                    Value = this.Handle,
                }
            };
            try
            {
                tracing.WriteIf(LogScopeName, "Sending Grpc Open Channel request:=> Client:{0} ChannelHandle: {1}", openChannelRequest.Client, openChannelRequest.HandleChannel.Value);
                //Waiting on task according to design since openChannel is blocking API.
                var t = Task.Run(async () => await GrpcClient.Instance.CommunicationService.OpenChannelAsync(openChannelRequest));
                t.Wait();
                ChannelStateResponse openChannelResponse = t.Result;
                // Both Open and Operational count as success. Any other state returns false before
                // an item group is created, so no background loops or heartbeat start in that
                // case.
                if (openChannelResponse.State.State == ChannelStateType.Operational || openChannelResponse.State.State == ChannelStateType.Open)
                {
                    this.IsOpen = true;
                }
                else
                {
                    this.IsOpen = false;
                    return false;
                }
                tracing.WriteIf(LogScopeName, "Response :=> ChannelHandle: {0} ChannelState: {1}", openChannelResponse.HandleChannel.Value, openChannelResponse.State.State);
                // The group is created enabled with a 2000 ms interval; FirstStart is not set
                // here, so the request carries the protobuf default that the trace line below
                // prints.
                var createItemGroup = new ItemGroupCreateRequest()
                {
                    Client = Process.GetCurrentProcess().Id,
                    HandleChannel = new ChannelHandle()
                    {
                        Value = Handle,
                    },
                    IsEnabled = true,
                    IntervalMs = 2000
                };
                tracing.WriteIf(LogScopeName, "Sending Grpc CreateItemGroup Request:=> Client {0} ChannelHandle:{1} IsEnabled: true Interval:{2} FirstStart:{3}", createItemGroup.Client, createItemGroup.HandleChannel.Value, createItemGroup.IntervalMs, createItemGroup.FirstStart);
                var response = Task.Run(async () => await GrpcClient.Instance.CommunicationService.CreateItemGroupAsync(createItemGroup));
                /* The task was declared for getting the response for creating itemgroup since the itemgroupHandle should be reference for other future operations. */
                response.Wait();
                var itemGroupCreateResponse = response.Result;
                // Every later item-group operation depends on this handle, which is why the item
                // group reply is awaited before Open continues.
                this.ItemGroupHandle = itemGroupCreateResponse.Handle.Value;
                tracing.WriteIf(LogScopeName, "Response:=> ItemGroupCreated:{0} ItemGroupHandle:{1}", itemGroupCreateResponse.Created, itemGroupCreateResponse.Handle.Value);
                // The order matters: the token sources and closure tasks must exist before the
                // loops start, because MoveAndProcessStream reads source.Token and both loops run
                // their closure task in finally. Disconnect later cancels these sources and waits
                // on these tasks.
                source = new CancellationTokenSource();
                source2 = new CancellationTokenSource();
                // Left unstarted on purpose, so the loops can run them with RunSynchronously as
                // their end-of-stream signal.
                dataReceivedClosure = new Task(() => { });
                channelReceivedClosure = new Task(() => { });
                // UpdateChannelState reads source2.Token at entry, so source2 must be set before
                // the second loop starts on the next line.
                dataReceivedStreamTask = Task.Run(() => MoveAndProcessStream());
                channelStateStreamTask = Task.Factory.StartNew(() => UpdateChannelState());
                connectionStateStreamTask = Task.Run(() => UpdateConnectionStateChange());
                // Started last, after the channel and item group exist; nothing keeps a reference
                // to the heartbeat task.
                StartHeartbeat();
            }
            catch (Exception e)
            {
                // Reached if any request above fails. IsOpen keeps whatever value it had already
                // been given, so after a successful open followed by a failed item group creation
                // it stays true while Open returns false.
                tracing.Exception(e);
                return false;
            }
            return IsOpen;
        }

        /// <summary>
        /// Starts heartbeat.
        /// </summary>
        private void StartHeartbeat()
        {
            // Fire-and-forget loop with no cancellation token. It runs until the server ends the
            // heartbeat stream, and an error ends it inside the task, where nothing observes it.
            Task.Run(
            async () =>
            {
                using var call = GrpcClient.Instance.CommunicationService.HeartbeatStream(new HeartbeatRequest());
                // Each heartbeat message is echoed back unchanged through ConfirmAliveAsync before
                // the next one is read, so replies go out one at a time and in order.
                while (await call.ResponseStream.MoveNext())
                {
                    var response = call.ResponseStream.Current;
                    await GrpcClient.Instance.CommunicationService.ConfirmAliveAsync(new ConfirmAliveRequest()
                    {
                        Message = response.Message
                    });
                }
            });
        }

        /// <summary>
        /// Close an existing channel.
        /// </summary>
        /// <returns> True if the channel is still open.</returns>
        internal bool Disconnect()
        {
            // Returns IsOpen after the attempt, so true means the server still reports the channel
            // open and nothing was torn down.
            tracing.EnterMethod();
            try
            {
                var closeChannelRequest = new ChannelCloseRequest()
                {
                    Client = Process.GetCurrentProcess().Id,
                    HandleChannel = new ChannelHandle()
                    {
                        Value = this.Handle,
                    }
                };
                tracing.WriteIf(LogScopeName, "Sending Grpc CloseChannel Request:=> Client: {0} ChannelHandle: {1}", closeChannelRequest.Client, closeChannelRequest.HandleChannel.Value);
                var t = Task.Run(async () => await GrpcClient.Instance.CommunicationService.CloseChannelAsync(closeChannelRequest));
                t.Wait();
                ChannelStateResponse response2 = t.Result;
                // If the server still reports Open or Operational, the method returns at once.
                // Tracked connections, the item group and the background loops are then left as
                // they were.
                if (response2.State.State == ChannelStateType.Open || response2.State.State == ChannelStateType.Operational)
                {
                    this.IsOpen = true;
                    return this.IsOpen;
                }
                this.IsOpen = false;
                tracing.WriteIf(LogScopeName, "Response: State:{0} ChannelHandle:{1}", response2.State.State, response2.HandleChannel.Value);
                // The tracked connections are only dropped from the list here; no close request is
                // sent for each of them.
                lock (connetions)
                {
                    connetions.Clear();
                }
                // The item group created in Open is closed only after the channel itself has
                // reported closed.
                var closeItemGroupRequest = new ItemGroupCloseRequest()
                {
                    Client = Process.GetCurrentProcess().Id,
                    Handle = new ItemGroupHandle()
                    {
                        Value = this.ItemGroupHandle
                    },
                    HandleChannel = new ChannelHandle()
                    {
                        Value = this.Handle
                    }
                };
                tracing.WriteIf(LogScopeName, "Sending Grpc ItemGroupClose Request:=> Client:{0} ItemGroupHandle:{1} ChannelHandle:{2}", closeItemGroupRequest.Client, closeItemGroupRequest.Handle.Value, closeItemGroupRequest.HandleChannel.Value);
                var closeGroupResponse = Task.Run(async () => await GrpcClient.Instance.CommunicationService.CloseItemGroupAsync(closeItemGroupRequest));
                closeGroupResponse.Wait();
                // Cancelling both sources stops MoveNext in the data and channel-state loops.
                // Their finally blocks then run the closure tasks, so cancelling must come before
                // the two Waits below, or those Waits would block until the server ended the
                // streams.
                source.Cancel();
                source2.Cancel();
                // Blocks until both loops have left their stream, so when Disconnect returns no
                // further OnDataChange or channel-state work is started by those loops.
                dataReceivedClosure.Wait();
                channelReceivedClosure.Wait();
            }
            catch (Exception e)
            {
                // Any failure is traced; IsOpen keeps the value it had at that point and is
                // returned.
                tracing.Exception(e);
            }
            tracing.LeaveMethod();
            return this.IsOpen;
        }

        /// <summary>
        /// This method gets the available LD2 devices on ethernet.
        /// </summary>
        /// <param name="path">The path to the destination.</param>
        /// <returns>Path of available connection.</returns>
        internal Lanrovel.Engineering.ReadOnlyCollection<IConnection> GetAvailableConnections(string path)
        {
            // Builds AdsLd2Connection objects from the server's list without opening them or
            // adding them to connetions; only OpenConnection tracks connections.
            tracing.EnterMethod(path);
            var connectionsResult = new List<AdsLd2Connection>();
            // ScanPath is the path, the user name and the password joined by "/". Without
            // Credentials both parts are empty, so a path "dev" becomes "dev//".
            var availableConnectionsRequest = new AvailableConnectionsRequest()
            {
                Client = Process.GetCurrentProcess().Id,
                HandleChannel = new ChannelHandle()
                {
                    Value = this.Handle
                },
                ScanPath = path + "/" + this.Credentials?.Username + "/" + this.Credentials?.Password
            };
            try
            {
                // Only the plain path is written to the trace, not the composed ScanPath.
                tracing.WriteIf(LogScopeName, "Sending Grpc GetAvailableConnections Request:=> Client:{0} ChannelHandle:{1} ScanPath:{2} ", availableConnectionsRequest.Client, availableConnectionsRequest.HandleChannel, path);
                var t = Task.Run(async () => await GrpcClient.Instance.CommunicationService.GetAvailableConnectionsAsync(availableConnectionsRequest));
                t.Wait();
                var response = t.Result;
                // Builds one text line per connection, listing id, handle and file-access support,
                // for the trace below.
                var connectionInfo = response.Connections.Aggregate("", (current, item) => current + "Id: " + item.Id + "ConnectionHandle: " + item.Handle.Value.ToString() +
                    "SupportsFileAccess: " + item.SupportsFileAccess.ToString() + "\n");
                tracing.WriteIf(LogScopeName, "Response: ChannelHandle: {0} Connection Info:\n {1}", response.HandleChannel, connectionInfo);
                // Each connection keeps the handle the server assigned, which later open, remove
                // and file calls send back.
                connectionsResult.AddRange(response.Connections.Select(connection => new AdsLd2Connection(this, connection.Id)
                {
                    ConnectionHandle = connection.Handle.Value,
                }));
            }
            catch (Exception ex)
            {
                // On failure the trace gets the exception and the caller gets an empty collection.
                tracing.Exception(ex);
            }
            tracing.LeaveMethod(connectionsResult);
            return new Lanrovel.Engineering.ReadOnlyCollection<IConnection>(connectionsResult);
        }

        /// <summary>
        /// API for creating a new connection instance based on the AMS connection.
        /// </summary>
        /// <param name="connectionId">Connection Id corresponding to ip path in the AMSConnection.</param>
        /// <returns>Connection of AdsLd2Connection.</returns>
        internal IConnection CreateConnection(string connectionId)
        {
            tracing.EnterMethod(connectionId);
            // The connection object is created before the request, so it is returned even when the
            // call fails. In that case this method leaves its ConnectionHandle unset.
            var ids = new AdsLd2Connection(this, connectionId);
            // The Address uses the same id, user name and password layout as the ScanPath in
            // GetAvailableConnections.
            var getConnectionRequest = new GetConnectionRequest()
            {
                Client = Process.GetCurrentProcess().Id,
                HandleChannel = new ChannelHandle()
                {
                    Value = this.Handle
                },
                Address = connectionId + "/" + this.Credentials?.Username + "/" + this.Credentials?.Password
            };
            try
            {
                tracing.WriteIf(LogScopeName, "Sending Grpc GetConnection Request:=> Client:{0} ChannelHandle:{1} Address:{2} ", getConnectionRequest.Client, getConnectionRequest.HandleChannel, connectionId);
                var t = Task.Run(async () => await GrpcClient.Instance.CommunicationService.GetConnectionAsync(getConnectionRequest));
                t.Wait();
                var response = t.Result;
                ids.ConnectionHandle = response.Info.Handle.Value;
                tracing.WriteIf(LogScopeName, "Response: ChannelHandle: {0} Id: {1} ConnectionHandle: {2} ", response.HandleChannel.Value, response.Info.Id, response.Info.Handle.Value);
            }
            catch (Exception e)
            {
                tracing.Exception(e);
            }
            // ScanPath is updated after the try block, so it changes even when the server call
            // failed.
            this.ScanPath = connectionId;
            tracing.LeaveMethod(connectionId);
            return ids;
        }

        /// <summary>
        /// Opens the given connection on the channel.
        /// </summary>
        /// <param name="connection">IConnection</param>
        /// <returns>IResult on request completion.</returns>
        internal IResult<IConnection, bool> OpenConnection(IConnection connection)
        {
            tracing.EnterMethod(connection);
            // Null or any other IConnection type throws ArgumentException before any request is
            // sent.
            if (!(connection is AdsLd2Connection channel))
            {
                throw new ArgumentException("connectionInstance");
            }
            var getConnectionRequest = new GetConnectionRequest()
            {
                Client = Process.GetCurrentProcess().Id,
                HandleChannel = new ChannelHandle()
                {
                    Value = this.Handle
                },
                Address = channel.AccessPath
            };
            tracing.WriteIf(LogScopeName, "Sending Grpc GetConnection Request:=> Client:{0} ChannelHandle:{1} Address:{2} ", getConnectionRequest.Client, getConnectionRequest.HandleChannel, getConnectionRequest.Address);
            // This GetConnection call is synchronous and sits outside the try block, so an
            // RpcException from it reaches the caller. Only the open request below is guarded.
            var response = GrpcClient.Instance.CommunicationService.GetConnection(getConnectionRequest);
            tracing.WriteIf(LogScopeName, "Response: ChannelHandle: {0} Id: {1} ConnectionHandle: {2} ", response.HandleChannel.Value, response.Info.Id, response.Info.Handle.Value);
            channel.ConnectionHandle = response.Info.Handle.Value;
            var openOrCloseConnectionRequest = new ConnectionOpenCloseRequest()
            {
                Client = Process.GetCurrentProcess().Id,
                HandleChannel = new ChannelHandle()
                {
                    Value = this.Handle
                },
                DoOpen = true,
                HandleConnection = new ConnectionHandle()
                {
                    Value = channel.ConnectionHandle
                }
            };
            try
            {
                tracing.WriteIf(LogScopeName, "Sending Grpc OpenOrCloseConnection Request:=> Client:{0} ChannelHandle:{1} DoOpen:{2} ConnectionHandle:{3} ", openOrCloseConnectionRequest.Client, openOrCloseConnectionRequest.HandleChannel.Value, openOrCloseConnectionRequest.DoOpen, openOrCloseConnectionRequest.HandleConnection.Value);
                var t = Task.Run(async () => await GrpcClient.Instance.CommunicationService.OpenOrCloseConnectionAsync(openOrCloseConnectionRequest));
                t.Wait();
                var openResponse = t.Result;
                // The local connection follows the server's answer: it is marked open or closed by
                // the IsOpen flag of the reply.
                if (openResponse.IsOpen)
                {
                    channel.Open();
                }
                else
                {
                    channel.Close();
                }
                tracing.WriteIf(LogScopeName, "Response: ChannelHandle: {0} ConnectionHandle: {1} IsOpen: {2} IsExchangedDevice: {3}", openResponse.HandleChannel.Value, openResponse.HandleConnection.Value, openResponse.IsOpen, openResponse.IsExchangedDevice);
                // The connection is tracked even when the open failed. If an equal entry is
                // already in the list, it is removed and added again, so the list holds it once,
                // at the end.
                lock (connetions)
                {
                    if (!this.connetions.Contains(channel))
                    {
                        this.connetions.Add(channel);
                    }
                    else
                    {
                        this.connetions.Remove(channel);
                        this.connetions.Add(channel);
                    }
                }
                // The Result's value equals the server's IsOpen flag; a failure of the open call
                // itself returns false through the catch below.
                var result = openResponse.IsOpen ? new Result<IConnection, bool>(channel, true) : new Result<IConnection, bool>(channel, false);
                tracing.LeaveMethod(result);

                return result;
            }
            catch (Exception e)
            {
                tracing.Exception(e);
                return new Result<IConnection, bool>(channel, false);
            }
        }

        /// <summary>
        /// Remove a connection from the channel.
        /// </summary>
        /// <param name="connection"> Returned connection from "GetAvailableConnection" method to remove.</param>
        public void RemoveConnection(IConnection connection)
        {
            tracing.EnterMethod(connection);
            // Null or any other IConnection type throws ArgumentException.
            var adsLd2Connection = connection as AdsLd2Connection;
            if (adsLd2Connection == null)
            {
                throw new ArgumentException(nameof(adsLd2Connection));
            }
            bool tracked;
            // Membership is checked under the lock, which is released before the network calls so
            // other threads are not blocked while the server answers. Connections that are not
            // tracked are ignored without any request or trace exit.
            lock (connetions)
            {
                tracked = connetions.Contains(adsLd2Connection);
            }
            if (tracked)
            {
                var closeConnectionRequest = new ConnectionOpenCloseRequest()
                {
                    Client = Process.GetCurrentProcess().Id,
                    HandleChannel = new ChannelHandle()
                    {
                        Value = Handle,
                    },
                    DoOpen = false,
                    HandleConnection = new ConnectionHandle()
                    {
                        Value = adsLd2Connection.ConnectionHandle,
                    }
                };
                try
                {
                    tracing.WriteIf(LogScopeName, "Sending Grpc OpenOrCloseConnection Request:=> Client:{0} ChannelHandle:{1} DoOpen:{2} ConnectionHandle:{3} ", closeConnectionRequest.Client, closeConnectionRequest.HandleChannel.Value, closeConnectionRequest.DoOpen, closeConnectionRequest.HandleConnection.Value);
                    var t = Task.Run(async () => await GrpcClient.Instance.CommunicationService.OpenOrCloseConnectionAsync(closeConnectionRequest));
                    t.Wait();
                    var response = t.Result;
                    // If the server still reports the connection open after the close request, it
                    // is marked open locally and stays tracked. Otherwise it is removed on the
                    // server, closed locally and dropped from connetions.
                    if (response.IsOpen)
                    {
                        adsLd2Connection.Open();
                    }
                    else
                    {
                        // Removing the connection on the server happens only after it has been
                        // closed there.
                        var removeConnectionRequest = new RemoveConnectionRequest()
                        {
                            Client = Process.GetCurrentProcess().Id,
                            HandleChannel = new ChannelHandle()
                            {
                                Value = this.Handle
                            },
                            HandleConnection = new ConnectionHandle()
                            {
                                Value = adsLd2Connection.ConnectionHandle
                            }
                        };
                        var removeConnectionResponse = Task.Run(async () => await GrpcClient.Instance.CommunicationService.RemoveConnectionAsync(removeConnectionRequest));
                        removeConnectionResponse.Wait();
                        adsLd2Connection.Close();
                        lock (connetions)
                        {
                            connetions.Remove(adsLd2Connection);
                        }
                    }
                    tracing.WriteIf(LogScopeName, "Response: ChannelHandle: {0} ConnectionHandle: {1} IsOpen: {2} IsExchangedDevice: {3}", response.HandleChannel.Value, response.HandleConnection.Value, response.IsOpen, response.IsExchangedDevice);
                }
                catch (Exception ex)
                {
                    tracing.Exception(ex);
                }
                tracing.LeaveMethod();
            }
        }

        /// <summary>
        /// This function scans and returns the details of LD2 device. 
        /// Properties that are returned consists of drive's unique ID, drive name, exchanged drive name, operation state, IP address, Device type and firmware version.
        /// </summary>
        internal Lanrovel.Engineering.ReadOnlyCollection<IDictionary<string, object>> Scan()
        {
            tracing.EnterMethod();
            Collection<IDictionary<string, object>> resultResponse = new Collection<IDictionary<string, object>>();
            var scanRequest = new ScanRequest()
            {
                Client = Process.GetCurrentProcess().Id,
                HandleChannel = new ChannelHandle()
                {
                    Value = Handle,
                }
            };
            tracing.WriteIf(LogScopeName, "Sending Grpc Scan Request:=> Client:{0} ChannelHandle:{1}", scanRequest.Client, scanRequest.HandleChannel.Value);
            try
            {
                // Each returned settings bag describes one device as key/value pairs whose values
                // are typed through GetResultFromResponse.
                var scanTask = Task.Run(async () => await GrpcClient.Instance.CommunicationService.ScanAsync(scanRequest));
                scanTask.Wait();
                var scanResponse = scanTask.Result;
                tracing.WriteIf(LogScopeName, "Response:");
                // Each property bag becomes one dictionary. A duplicate key inside a bag makes
                // Dictionary.Add throw, which ends the whole scan in the catch below; bags added
                // before that stay in the result.
                scanResponse.Settings.ToList().ForEach(propertyBag =>
                {
                    var items = new Dictionary<string, object>();
                    propertyBag.Bag.ToList().ForEach(item =>
                    {
                        // The value is converted twice, once for the trace and once for the stored
                        // entry.
                        tracing.WriteIf(LogScopeName, "Response: Key :{0} Value:{1} ", item.Key, GetResultFromResponse(item.Value.Value, item.Value.DataType));
                        items.Add(item.Key, GetResultFromResponse(item.Value.Value, item.Value.DataType));
                    });
                    resultResponse.Add(items);
                });
            }
            catch (Exception ex)
            {
                tracing.Exception(ex);
            }
            tracing.LeaveMethod(resultResponse);
            return new Lanrovel.Engineering.ReadOnlyCollection<IDictionary<string, object>>(resultResponse);
        }

        /// <summary>
        /// This method intialises parameters used in the communication layer like datatype, dataSize, index, subindex.
        /// </summary>
        /// <param name="adsItemDefinition">channelParameterValues.</param>
        /// <returns>Handle of original structure in the form of object.</returns>
        internal IItemDefinition CreateItemDefinition(IItemDefinition adsItemDefinition)
        {
            tracing.EnterMethod(adsItemDefinition);
            // A null definition throws ArgumentException before any request is sent.
            if (adsItemDefinition == null)
            {
                throw new ArgumentException(nameof(adsItemDefinition));
            }
            var createItemTask = Task.Run(async () =>
            {
                // A definition of another type becomes null here, and the NullReferenceException
                // that follows reaches the caller as an AggregateException from Wait below.
                var adsParameterValue = adsItemDefinition as AdsItemDefinition;
                var definitionCreateRequest = new CreateItemDefinitionRequest()
                {
                    Client = Process.GetCurrentProcess().Id,
                    HandleConnection = new ConnectionHandle()
                    {
                        Value = adsParameterValue.ConnectionHandle,
                    },
                    HandleChannel = new ChannelHandle()
                    {
                        Value = Handle,
                    }
                };
                // A single config is sent; its address carries Index as Major and SubIndex as
                // Minor.
                definitionCreateRequest.Configs.Add(new ItemDefinitionConfiguration()
                {
                    Address = new ItemAddress()
                    {
                        Major = adsParameterValue.Index,
                        Minor = adsParameterValue.SubIndex,
                    },
                    DataType = adsParameterValue.ItemDataTypeGrpc,
                    IsActive = adsParameterValue.IsActive,
                    ByteLength = adsParameterValue.ByteLength,
                });
                tracing.WriteIf(LogScopeName, "Sending Grpc CreateItemDefinitions Request:=> Client:{0} ChannelHandle:{1} ConnectionHandle:{2} Configs:[ Address:{3}:{4} DataType:{5} IsActive:{6} ]", definitionCreateRequest.Client, definitionCreateRequest.HandleChannel.Value, definitionCreateRequest.HandleConnection.Value, adsParameterValue.Index, adsParameterValue.SubIndex, adsParameterValue.ItemDataTypeGrpc, adsParameterValue.IsActive);
                var definitionCreateResponse = await GrpcClient.Instance.CommunicationService.CreateItemDefinitionsAsync(definitionCreateRequest);
                // Only the first entry of Infos is read, which matches the single config in the
                // request.
                tracing.WriteIf(LogScopeName, "Response:{0}", definitionCreateResponse.Infos[0].HandleItemDefinition);
                // The handle is stored on the definition object itself. ReadItemDefinition,
                // WriteItemDefinition and AddItems later rely on it, and AddItems skips
                // definitions without it.
                adsParameterValue.ItemHandleGrpc = definitionCreateResponse.Infos[0].HandleItemDefinition;
                return adsParameterValue;
            });
            // Errors are not caught here; any failure reaches the caller as an AggregateException,
            // and the method returns the same definition object it was given, now holding the
            // handle.
            createItemTask.Wait();
            tracing.LeaveMethod(createItemTask.Result);
            return createItemTask.Result;
        }

        /// <summary>
        /// Add items to itemgroup from the channelParameterValue
        /// </summary>
        /// <param name="itemDefinitions">channelParameterValues</param>
        /// <returns>Collection(IResult<IChannelParameterValue, IItem>)</returns>
        internal Collection<IResult<IItemDefinition, IItem>> AddItems(IList<IItemDefinition> itemDefinitions)
        {
            try
            {
                // Taken inside the try block, so the finally releases it on every path, including
                // the early null return and exceptions thrown by Wait.
                semaphore.WaitOne();
                tracing.EnterMethod(itemDefinitions);
                addItemsTask = Task.Run(async () =>
                {
                    // A null list returns null to the caller without any server request.
                    if (itemDefinitions == null)
                    {
                        return null;
                    }
                    var addItemRequestParameter = new StringBuilder(string.Empty);
                    // Only the first definition's connection handle goes into the request, so
                    // every definition in the list is sent under that connection. An empty list
                    // makes this index throw, which reaches the caller as an AggregateException.
                    var connectionHandle = ((AdsItemDefinition)itemDefinitions[0]).connection.ConnectionHandle;
                    RepeatedField<ItemDefinitionHandle> itemDefinitionHandlers = new RepeatedField<ItemDefinitionHandle>();
                    foreach (var channelParameterValue in itemDefinitions.Cast<AdsItemDefinition>())
                    {
                        addItemRequestParameter.AppendLine("Parameter:(" + channelParameterValue.Index.ToString() + ":" + channelParameterValue.SubIndex.ToString() + ") ItemDefinitionHandle: " + channelParameterValue.ItemHandleGrpc?.ToString());
                        // Definitions without a handle, because CreateItemDefinition has not run
                        // for them, are only logged and are not sent. They also get no result,
                        // since the matching below compares handles.
                        if (channelParameterValue.ItemHandleGrpc != null)
                        {
                            itemDefinitionHandlers.Add(channelParameterValue.ItemHandleGrpc);
                        }
                    }
                    var addItemsRequest = new AddItemsRequest()
                    {
                        Client = Process.GetCurrentProcess().Id,
                        HandleChannel = new ChannelHandle()
                        {
                            Value = Handle,
                        },
                        HandleConnection = new ConnectionHandle()
                        {
                            Value = connectionHandle,
                        },
                    };
                    addItemsRequest.HandleDefinitions.AddRange(itemDefinitionHandlers);
                    addItemsRequest.ItemGroup = new ItemGroupHandle()
                    {
                        Value = this.ItemGroupHandle
                    };
                    tracing.WriteIf(LogScopeName, "Sending Grpc AddItems Request:=> Client:{0} ChannelHandle:{1} ConnectionHandle:{2} ItemGroupHandle:{3}", addItemsRequest.Client, addItemsRequest.HandleChannel.Value, addItemsRequest.HandleConnection.Value, addItemsRequest.ItemGroup.Value);
                    tracing.WriteIf(LogScopeName, "HandleDefinitions:{0}", addItemRequestParameter);
                    var addItemsResponse = await GrpcClient.Instance.CommunicationService.AddItemsAsync(addItemsRequest);
                    // The new item handles are bulk-assigned to this channel's item group, so the
                    // server includes them in its data notifications for the group.
                    var itemGroupBulkAssignRequest = new ItemGroupBulkAssignRequest()
                    {
                        Client = Process.GetCurrentProcess().Id,
                        Handle = new ItemGroupHandle()
                        {
                            Value = this.ItemGroupHandle
                        },
                        HandleChannel = new ChannelHandle()
                        {
                            Value = Handle
                        }
                    };
                    foreach (var item in addItemsResponse.Handles)
                    {
                        itemGroupBulkAssignRequest.ItemHandles.Add(item.HandleItem);
                    }
                    await GrpcClient.Instance.CommunicationService.AssignToItemGroupAsync(itemGroupBulkAssignRequest);
                    tracing.WriteIf(LogScopeName, "Response:");
                    RepeatedField<ItemValueWithHandlePair> itemValues = addItemsResponse.Handles;
                    var resultCollection = new Collection<IResult<IItemDefinition, IItem>>();
                    for (int i = 0; i < itemValues.Count; i++)
                    {
                        // Each returned pair is matched back to its definition by definition
                        // handle value. For example, definitions with handles 11, 12 and 13 and a
                        // reply with pairs for 12 and 13 give two results, in reply order.
                        AdsItemDefinition adsItem = itemDefinitions.Cast<AdsItemDefinition>().FirstOrDefault(e => e.ItemHandleGrpc?.Value == itemValues[i].HandleDefintion.Value);
                        if (adsItem != null)
                        {
                            tracing.WriteIf(LogScopeName, "Parameter:({0}:{1}) ItemHandle: {2} ItemDefinitionHandle:{3} Value:{4} Error:{5}", adsItem.Index, adsItem.SubIndex, itemValues[i].HandleItem, adsItem.ItemHandleGrpc.Value, itemValues[i].Value, itemValues[i].Error);
                            var adsLd2Value = new AdsItem(adsItem, itemValues[i]);
                            // An AdsItem already cached for this item handle is kept. The new
                            // object is still returned to the caller but is not the one
                            // notifications resolve to.
                            if (!keyValuePairs.TryGetValue(adsLd2Value.ItemHandle.Value, out AdsItem value))
                            {
                                keyValuePairs.TryAdd(adsLd2Value.ItemHandle.Value, adsLd2Value);
                            }
                            // Error 0 yields a Result holding the AdsItem; any other code yields a
                            // null item together with that error code.
                            resultCollection.Add(itemValues[i].Error == 0 ? new Result<IItemDefinition, IItem>(adsItem, adsLd2Value) : new Result<IItemDefinition, IItem>(adsItem, null, itemValues[i].Error));
                        }
                        else
                        {
                            tracing.WriteIf(LogScopeName, "ItemHandle Not Matching: ItemHandle: {0} ItemDefinitionHandle:{1} Value:{2} Error:{3}", itemValues[i].HandleItem, itemValues[i].HandleDefintion, itemValues[i].Value, itemValues[i].Error);
                            tracing.Error("ItemHandle Not Matching: ItemHandle: {0} ItemDefinitionHandle:{1} Value:{2} Error:{3}", itemValues[i].HandleItem, itemValues[i].HandleDefintion, itemValues[i].Value, itemValues[i].Error);

                        }
                    }
                    return resultCollection;
                });
                // The task is queued before it is awaited, so a notification handled at the same
                // moment waits for this call to finish filling keyValuePairs.
                processItemsTaskList.Enqueue(addItemsTask);
                // Exceptions from the task reach the caller as an AggregateException; the finally
                // block still releases the semaphore.
                addItemsTask.Wait();
                tracing.LeaveMethod(addItemsTask.Result);
                return addItemsTask.Result;
            }
            finally
            {
                semaphore.Release();
            }
        }

        /// <summary>
        /// This method moves and process the stream. Any changes in itemvalues is captured and notified to UI layer.
        /// </summary>
        private async void MoveAndProcessStream()
        {
            tracing.EnterMethod();
            try
            {
                // The stream carries notifications for every channel of this process, so each
                // message is filtered by channel handle below.
                using var channelStream = GrpcClient.Instance.CommunicationService.NotifyOnDataReceived(new EmptyRequest
                {
                    Client = Process.GetCurrentProcess().Id,
                });
                Task notificationTask = null;
                // Cancelling source through Disconnect or ShutDown stops MoveNext and ends the
                // loop; a server-side end of stream ends it as well.
                while (await channelStream.ResponseStream.MoveNext(source.Token))
                {
                    var value = channelStream.ResponseStream.Current;
                    // Messages for other channel handles are skipped without any trace.
                    if (value.HandleChannel.Value == Handle)
                    {
                        // Notifications are processed one at a time in arrival order. If A is
                        // still running when B and C arrive, B is chained after A and C after B,
                        // since B is not yet complete when C arrives.
                        if (notificationTask == null)
                        {
                            //The notification task will wait until the ProcessActiveItems method is completed  
                            notificationTask = Task.Factory.StartNew(() => ProcessActiveItems(value));
                        }
                        else
                        {
                            // Created unstarted so it can either be started now or started by the
                            // previous task's continuation; each iteration captures its own value.
                            var localNotificationTask = new Task(() => ProcessActiveItems(value));
                            if (!notificationTask.IsCompleted)
                            {
                                // ContinueWith fires however the previous task ended, so a failing
                                // notification does not stop later ones.
                                notificationTask?.ContinueWith(t => localNotificationTask.Start());
                                notificationTask = localNotificationTask;
                            }
                            else
                            {
                                localNotificationTask.Start();
                                notificationTask = localNotificationTask;
                            }
                        }
                    }
                }
            }
            catch (RpcException)
            {
                // CloseDataChange is raised only after dataReceivedClosure has run. If it has not
                // run yet, the event is attached as a continuation that the finally block below
                // triggers.
                if (dataReceivedClosure != null)
                {
                    if (dataReceivedClosure.IsCompleted)
                    {
                        this.CloseDataChange?.Invoke(this, new ChannelEventArgs(this));
                    }
                    else
                    {
                        dataReceivedClosure?.ContinueWith((t) =>
                        {
                            this.CloseDataChange?.Invoke(this, new ChannelEventArgs(this));
                        });
                    }
                }
            }
            catch (Exception e)
            {
                tracing.Exception(e);
            }
            finally
            {
                // The closure task runs exactly once, whether the loop ends by cancellation, by
                // error or by the end of the stream; this lets Disconnect's Wait return. The
                // status check keeps it from being run a second time.
                if (dataReceivedClosure?.Status != TaskStatus.RanToCompletion)
                {
                    dataReceivedClosure?.RunSynchronously();
                }
            }
            tracing.LeaveMethod();
        }

        /// <summary>
        /// This method process active items. Any changes in itemvalues is captured and notified to UI layer.
        /// </summary>
        private void ProcessActiveItems(ItemDataChangeResponse value)
        {
            if (processItemsTaskList == null)
            {
                return;
            }
            try
            {
                // Waits for every queued AddItems task, so items they add are in keyValuePairs
                // before this notification is mapped. A failed AddItems surfaces here as an
                // AggregateException and is only traced.
                Task.WhenAll(processItemsTaskList).Wait();
            }
            catch (AggregateException ex)
            {
                tracing.Exception(ex);
            }
            // The queue is emptied once the waited tasks are done, so later notifications only
            // wait for AddItems calls that begin after this point.
            while (processItemsTaskList.TryDequeue(out _))
            {
            }
            tracing.WriteIf(LogScopeName, "Received Data from Grpc Server:");
            var resultValue = new Collection<IResult<IItem, object>>();
            // Each value is converted by its own data type and resolved to an AdsItem through its
            // item handle.
            foreach (var itemValue in value.Values)
            {
                AdsItem adsLd2Value = null;
                var result = GetResultFromResponse(itemValue.Value, itemValue.DataType);
                var itemHandle = itemValue.HandleItem.Value;
                // The ContainsKey check and TryGetValue are separate reads; if the entry is
                // removed in between, TryGetValue fails and the value is treated as unknown.
                if (keyValuePairs.ContainsKey(itemHandle))
                {
                    if (!keyValuePairs.TryGetValue(itemHandle, out adsLd2Value))
                    {
                        adsLd2Value = null;
                    }
                }
                if (adsLd2Value != null)
                {
                    // Error 0 passes the converted value on; any other code passes a null value
                    // with that error code for the same item.
                    if (itemValue.Error == 0)
                    {
                        tracing.WriteIf(LogScopeName, "Element present in active items:({0}:{1}) ItemHandle:{2} ItemDefHandle:{3} Value:{4} Data-type:{5} Error:{6}", adsLd2Value.itemDefinitionAdsLd2.Index, adsLd2Value.itemDefinitionAdsLd2.SubIndex, adsLd2Value.ItemHandle.Value, adsLd2Value.itemDefinitionAdsLd2.ItemHandleGrpc.Value, result, adsLd2Value.itemDefinitionAdsLd2.ItemDataType, adsLd2Value.ItemValueWithHandlePair.Error);
                        resultValue.Add(new Result<IItem, object>(adsLd2Value, result));
                    }
                    else
                    {
                        tracing.WriteIf(LogScopeName, "Element present in active items:({0}:{1}) ItemHandle:{2} ItemDefHandle:{3} Value:{4} Data-type:{5} Error:{6}", adsLd2Value.itemDefinitionAdsLd2.Index, adsLd2Value.itemDefinitionAdsLd2.SubIndex, adsLd2Value.ItemHandle.Value, adsLd2Value.itemDefinitionAdsLd2.ItemHandleGrpc.Value, result, adsLd2Value.itemDefinitionAdsLd2.ItemDataType, adsLd2Value.ItemValueWithHandlePair.Error);
                        tracing.Error("Element present in active items:({0}:{1}) ItemHandle:{2} ItemDefHandle:{3} Value:{4} Data-type:{5} Error:{6}", adsLd2Value.itemDefinitionAdsLd2.Index, adsLd2Value.itemDefinitionAdsLd2.SubIndex, adsLd2Value.ItemHandle.Value, adsLd2Value.itemDefinitionAdsLd2.ItemHandleGrpc.Value, result, adsLd2Value.itemDefinitionAdsLd2.ItemDataType, adsLd2Value.ItemValueWithHandlePair.Error);
                        resultValue.Add(new Result<IItem, object>(adsLd2Value, null, itemValue.Error));
                    }
                }
                else
                {
                    // Handles not in keyValuePairs, for example items already removed by
                    // RemoveItems, are traced as errors and left out of the event.
                    tracing.WriteIf(LogScopeName, "Element present in active items: ItemHandle:{0} Value:{1} DataType:{2} Error:{3}", itemValue.HandleItem, itemValue.Value, itemValue.DataType, itemValue.Error);
                    tracing.Error("Element present in active items: ItemHandle:{0} Value:{1} DataType:{2} Error:{3}", itemValue.HandleItem, itemValue.Value, itemValue.DataType, itemValue.Error);
                }
            }
            // Raised once per notification, even when no value in it could be resolved and the
            // collection is empty.
            OnDataChange?.Invoke(this, new OnDataChangeEventArgs(this, new Lanrovel.Engineering.ReadOnlyCollection<IResult<IItem, object>>(resultValue)));
        }

        /// <summary>
        /// This method removes items which were added into the itemGroup
        /// </summary>
        /// <param name="items">channelParameterValues</param>
        /// <returns>ReadOnlyCollection(IResult<IChannelParameterValue, bool>)</returns>
        internal Lanrovel.Engineering.ReadOnlyCollection<IResult<IItem, bool>> RemoveItems(IList<IItem> items)
        {
            tracing.EnterMethod(items);
            var resultCollection = new Collection<IResult<IItem, bool>>();
            var removeItemTask = Task.Run(async () =>
              {
                  // The loop casts every element to AdsItem, so any other IItem type throws and
                  // reaches the caller as an AggregateException from Wait.
                  foreach (AdsItem item in items)
                  {
                      var itemHandle = item.ItemHandle.Value;
                      if (keyValuePairs.ContainsKey(itemHandle))
                      {
                          bool result = keyValuePairs.TryRemove(itemHandle, out AdsItem value);
                          resultCollection.Add(result ? new Result<IItem, bool>(value, true) : new Result<IItem, bool>(value, false));
                      }
                      else
                      {
                          resultCollection.Add(new Result<IItem, bool>(item, false));
                      }
                  }
                  // The connection handle is taken from the first item only, so every item is
                  // removed under that connection; an empty list makes this index throw.
                  var itemRemoveRequest = new RemoveItemsRequest()
                  {
                      Client = Process.GetCurrentProcess().Id,
                      HandleChannel = new ChannelHandle()
                      {
                          Value = Handle
                      },
                      HandleConnection = new ConnectionHandle()
                      {
                          Value = ((AdsLd2Connection)items[0].Connection).ConnectionHandle,
                      }
                  };
                  var itemRemoveRequestParameter = new StringBuilder(string.Empty);
                  foreach (var item in items)
                  {
                      var adsItem = item as AdsItem;
                      itemRemoveRequestParameter.AppendLine(string.Format("Parameter:({0}:{1}) ItemHandle: {2}", adsItem.itemDefinitionAdsLd2.Index, adsItem.itemDefinitionAdsLd2.SubIndex ,adsItem.ItemHandle));
                      itemRemoveRequest.ItemHandles.Add((item as AdsItem).ItemHandle);
                  }
                  tracing.WriteIf(LogScopeName, "Sending Grpc Remove Items Request:=> Client:{0} ChannelHandle:{1} ConnectionHandle:{2} ", itemRemoveRequest.Client, itemRemoveRequest.HandleChannel.Value, itemRemoveRequest.HandleConnection.Value);
                  tracing.WriteIf(LogScopeName, "Remove Items: {0}", itemRemoveRequestParameter);
                  // The server request lists every item, including ones that were not cached. The
                  // results returned to the caller come from the cache removal above, not from
                  // this reply, which is only traced.
                  var itemRemoveResponse = await GrpcClient.Instance.CommunicationService.RemoveItemsAsync(itemRemoveRequest);
                  StringBuilder removedItemHandles = new StringBuilder(string.Empty);
                  foreach (var item in itemRemoveResponse.ItemHandles)
                  {
                      removedItemHandles.Append(string.Format(" {0}", item.Value));
                  }
                  tracing.WriteIf(LogScopeName, "Response:=> Removed ItemHandles: {0}", removedItemHandles);
                  return new Lanrovel.Engineering.ReadOnlyCollection<IResult<IItem, bool>>(resultCollection);
              });
            removeItemTask.Wait();
            tracing.LeaveMethod(removeItemTask.Result);
            return removeItemTask.Result;
        }

        /// <summary>
        /// This method reads an item definition value from the channel and returns IResult
        /// </summary>
        /// <param name="adsItemDefinition">channelParameterValue</param>
        /// <returns>IResult</returns>
        internal IResult<IItemDefinition, object> ReadItemDefinition(IItemDefinition adsItemDefinition)
        {
            tracing.EnterMethod(adsItemDefinition);
            var readTask = Task.Run(async () =>
            {
                // A definition of another type becomes null; the request is then sent with no item
                // handle, and the result is built around a null definition.
                var itemDefinition = adsItemDefinition as AdsItemDefinition;
                var itemReadRequest = new ItemDefinitionReadRequest()
                {
                    Client = Process.GetCurrentProcess().Id,
                    HandleChannel = new ChannelHandle()
                    {
                        Value = Handle,
                    },
                    HandleItem = itemDefinition?.ItemHandleGrpc
                };
                tracing.WriteIf(LogScopeName, "Sending Grpc ReadItemDefinition Request:=> Client:{0} ChannelHandle:{1} ItemHandle:{2} ", itemReadRequest?.Client, itemReadRequest?.HandleChannel?.Value, itemReadRequest?.HandleItem?.Value);
                var itemReadResponse = await GrpcClient.Instance.CommunicationService.ReadItemDefinitionAsync(itemReadRequest);
                tracing.WriteIf(LogScopeName, "Response: Parameter:({0}:{1}) Value : {2} DataType:{3} Error:{4}", itemDefinition?.Index, itemDefinition?.SubIndex, itemReadResponse.Value, itemReadResponse.DataType, itemReadResponse.Error);
                // Error 0 yields the converted value; otherwise the Result holds null and the
                // server's error code.
                return itemReadResponse.Error == 0 ? new Result<IItemDefinition, object>(itemDefinition, GetResultFromResponse(itemReadResponse.Value, itemReadResponse.DataType)) : new Result<IItemDefinition, object>(itemDefinition, null, itemReadResponse.Error);
            });
            readTask.Wait();
            tracing.LeaveMethod(readTask.Result);
            return readTask.Result;
        }

        /// <summary>
        /// This method reads multiple item definitions values from the channel and returns ReadOnlyCollection of IResult
        /// </summary>
        /// <param name="itemDefinitions">IList of channelParameterValues</param>
        /// <returns>ReadOnlyCollection(IResult<IChannelParameterValue, object>)</returns>
        internal Lanrovel.Engineering.ReadOnlyCollection<IResult<IItemDefinition, object>> ReadItemDefinitions(IList<IItemDefinition> itemDefinitions)
        {
            tracing.EnterMethod(itemDefinitions);
            var readTask = Task.Run(async () =>
            {
                var readItemParameter = new StringBuilder(string.Empty);
                var itemRequest = new BulkReadDefinitionRequest()
                {
                    Client = Process.GetCurrentProcess().Id,
                    HandleChannel = new ChannelHandle()
                    {
                        Value = Handle,
                    },
                };
                // The explicit cast in foreach throws for any definition that is not an
                // AdsItemDefinition.
                foreach (AdsItemDefinition channelParameterValue in itemDefinitions)
                {
                    var definitionHandle = channelParameterValue.ItemHandleGrpc;
                    itemRequest.ItemHandles.Add(definitionHandle);
                    readItemParameter.Append(string.Format("({0}:{1}) => {2}", channelParameterValue.Index, channelParameterValue.SubIndex, definitionHandle));
                }
                tracing.WriteIf(LogScopeName, "Sending Grpc ReadItemDefinitions Request:=> Client:{0} ChannelHandle:{1} Parameter:{2} ", itemRequest.Client, itemRequest.HandleChannel.Value, readItemParameter);
                var response = await GrpcClient.Instance.CommunicationService.BulkReadByDefinitionAsync(itemRequest);
                tracing.WriteIf(LogScopeName, "Response");
                var resultValue = new Collection<Result<IItemDefinition, object>>();
                // Replies are matched to definitions by position: ItemResponses[i] belongs to
                // itemDefinitions[i]. A reply with fewer entries than definitions throws an index
                // exception that reaches the caller as an AggregateException.
                for (int i = 0; i < itemDefinitions.Count; i++)
                {
                    var result = GetResultFromResponse(response.ItemResponses[i].Value, response.ItemResponses[i].DataType);
                    var finalResult = response.ItemResponses[i].Error == 0 ? new Result<IItemDefinition, object>(itemDefinitions[i], result) : new Result<IItemDefinition, object>(itemDefinitions[i], null, response.ItemResponses[i].Error);
                    tracing.WriteIf(LogScopeName, "({0}:{1}) Value:{2} Error:{3} ", ((AdsItemDefinition)itemDefinitions[i]).Index, ((AdsItemDefinition)itemDefinitions[i]).SubIndex, result, response.ItemResponses[i].Error);
                    resultValue.Add(finalResult);
                }
                return new Lanrovel.Engineering.ReadOnlyCollection<IResult<IItemDefinition, object>>(resultValue);
            });
            readTask.Wait();
            tracing.LeaveMethod(readTask.Result);
            return readTask.Result;
        }

        /// <summary>
        /// This method reads an item value by calling ItemReadRequest from the channel and returns IResult.
        /// </summary>
        /// <param name="item">channelParameterValue</param>
        /// <returns>IResult</returns>
        internal IResult<IItem, object> ReadItem(IItem item)
        {
            tracing.EnterMethod(item);
            var readTask = Task.Run(async () =>
            {
                var adsItem = item as AdsItem;
                // The item is addressed by the handle stored in the pair captured when AddItems
                // created it.
                var itemReadRequest = new ItemReadRequest()
                {
                    Client = Process.GetCurrentProcess().Id,
                    HandleChannel = new ChannelHandle()
                    {
                        Value = Handle,
                    },
                    HandleItem = adsItem.ItemValueWithHandlePair.HandleItem
                };
                tracing.WriteIf(LogScopeName, "Sending Grpc ReadItem Request:=> Client:{0} ChannelHandle:{1} Parameter:({2}:{3}) ItemHandle:{4}", itemReadRequest.Client, itemReadRequest.HandleChannel.Value, adsItem.itemDefinitionAdsLd2.Index, adsItem.itemDefinitionAdsLd2.SubIndex, itemReadRequest.HandleItem.Value);
                var itemReadResponse = await GrpcClient.Instance.CommunicationService.ReadItemAsync(itemReadRequest);
                tracing.WriteIf(LogScopeName, "Response: ItemHandle:{0} Value: {1} DataType:{2} Error:{3} ", itemReadResponse.HandleItem, itemReadResponse.Value, itemReadResponse.DataType, itemReadResponse.Error);
                return itemReadResponse.Error == 0 ? new Result<IItem, object>(item, GetResultFromResponse(itemReadResponse.Value, itemReadResponse.DataType)) : new Result<IItem, object>(item, null, itemReadResponse.Error);
            });
            readTask.Wait();
            tracing.LeaveMethod(readTask.Result);
            return readTask.Result;
        }

        /// <summary>
        /// This method reads multiple items by calling ItemsReadRequest.
        /// </summary>
        /// <param name="items">IList of channelParameterValue</param>
        /// <returns>ReadOnlyCollection(IResult<IChannelParameterValue, object>)</returns>
        internal Lanrovel.Engineering.ReadOnlyCollection<IResult<IItem, object>> ReadItems(IList<IItem> items)
        {
            tracing.EnterMethod(items);
            var readTask = Task.Run(async () =>
            {
                var readItemParameter = new StringBuilder(string.Empty);
                var resultValue = new Collection<Result<IItem, object>>();
                var itemRequest = new BulkReadRequest()
                {
                    Client = Process.GetCurrentProcess().Id,
                    HandleChannel = new ChannelHandle()
                    {
                        Value = Handle,
                    },
                };
                // The explicit cast in foreach throws for any element that is not an AdsItem.
                foreach (AdsItem channelParameterValue in items)
                {

                    var itemHandle = channelParameterValue.ItemValueWithHandlePair.HandleItem;
                    itemRequest.ItemHandles.Add(itemHandle);
                    readItemParameter.AppendLine(string.Format("Parameter:({0}:{1}) ItemHandle:{2}", channelParameterValue.itemDefinitionAdsLd2.Index, channelParameterValue.itemDefinitionAdsLd2.SubIndex, channelParameterValue.ItemHandle));
                }
                tracing.WriteIf(LogScopeName, "Sending Grpc BulkReadByItem Request:=> Client:{0} ChannelHandle:{1} Items:{2}", itemRequest.Client, itemRequest.HandleChannel.Value, readItemParameter);
                var response = await GrpcClient.Instance.CommunicationService.BulkReadByItemAsync(itemRequest);
                tracing.WriteIf(LogScopeName, "Response:");
                // As in ReadItemDefinitions, reply entries are paired with items by position, so
                // the server must answer in request order and with one entry per item.
                for (int i = 0; i < items.Count; i++)
                {
                    Result<IItem, object> finalResult;
                    if (response.ItemResponses[i].Error == 0)
                    {
                        tracing.WriteIf(LogScopeName, "ItemHandle: {0} Value:{1} ", response.ItemResponses[i].HandleItem.Value, GetResultFromResponse(response.ItemResponses[i].Value, response.ItemResponses[i].DataType));
                        finalResult = new Result<IItem, object>(items[i], GetResultFromResponse(response.ItemResponses[i].Value, response.ItemResponses[i].DataType));
                    }
                    else
                    {
                        tracing.WriteIf(LogScopeName, "ItemHandle: {0} Error:{1} ", response.ItemResponses[i].HandleItem.Value, response.ItemResponses[i].Error);
                        tracing.Error("ItemHandle: {0} Error:{1} ", response.ItemResponses[i].HandleItem.Value, response.ItemResponses[i].Error);
                        finalResult = new Result<IItem, object>(items[i], null, response.ItemResponses[i].Error);
                    }
                    resultValue.Add(finalResult);
                }
                return new Lanrovel.Engineering.ReadOnlyCollection<IResult<IItem, object>>(resultValue);
            });
            readTask.Wait();
            tracing.LeaveMethod(readTask.Result);
            return readTask.Result;
        }

        /// <summary>
        /// This method writes an item definition value using the channel and returns IResult
        /// </summary>
        /// <param name="itemDefinition">channelParameterValue</param>
        /// <param name="value">Value that has to be written</param>
        /// <returns>IResult>/returns>
        internal IResult<IItemDefinition, bool> WriteItemDefinition(IItemDefinition itemDefinition, object value)
        {
            tracing.EnterMethod(itemDefinition, value);
            var writeTask = Task.Run(async () =>
            {
                var itemParameter = itemDefinition as AdsItemDefinition;
                // The value is converted by CreateWriteValue using the definition's data type. If
                // that conversion fails, it returns an empty Value, which is still sent.
                var definitionWriteRequest = new ItemDefinitionWriteRequest()
                {
                    Client = Process.GetCurrentProcess().Id,
                    HandleChannel = new ChannelHandle()
                    {
                        Value = Handle,
                    },
                    DataType = itemParameter.ItemDataTypeGrpc,
                    HandleItem = itemParameter.ItemHandleGrpc,
                    Value = CreateWriteValue(itemParameter, value)
                };
                var writeResult = await GrpcClient.Instance.CommunicationService.WriteItemDefinitionAsync(definitionWriteRequest);
                // Error 0 gives true; any other code gives false together with that code.
                return (writeResult.Error == 0) ? new Result<IItemDefinition, bool>(itemDefinition, true) : new Result<IItemDefinition, bool>(itemDefinition, false, writeResult.Error);
            });
            writeTask.Wait();
            tracing.LeaveMethod(writeTask.Result);
            return writeTask.Result;
        }

        /// <summary>
        /// This method writes multiple item definitions using channel and returns ReadOnlyCollection of IResult.
        /// </summary>
        /// <param name="itemValues">Dictionary with channelParameterValue as key and value as value</param>
        /// <returns>ReadOnlyCollection(IResult<IChannelParameterValue, bool>) </returns>
        internal Lanrovel.Engineering.ReadOnlyCollection<IResult<IItemDefinition, bool>> WriteItemDefinitions(IDictionary<IItemDefinition, object> itemValues)
        {
            tracing.EnterMethod(itemValues);
            var writeTask = Task.Run(async () =>
            {
                var writeDefinitionRequest = new BulkWriteDefinitionRequest()
                {
                    Client = Process.GetCurrentProcess().Id,
                    HandleChannel = new ChannelHandle()
                    {
                        Value = Handle,
                    },
                };
                // Each ElementAt call walks the key collection from the start, so n entries cost
                // about n²/2 steps. Building the requests and the results in the same key order is
                // what keeps them paired by position.
                for (int i = 0; i < itemValues.Count; i++)
                {
                    var itemDefinition = (itemValues.Keys.ElementAt(i) as AdsItemDefinition);
                    itemValues.TryGetValue(itemDefinition, out object value);
                    var writeDefinitionItemRequest = new ItemDefinitionWriteRequest()
                    {
                        Client = Process.GetCurrentProcess().Id,
                        HandleChannel = new ChannelHandle()
                        {
                            Value = Handle,
                        },
                        DataType = itemDefinition.ItemDataTypeGrpc,
                        HandleItem = itemDefinition.ItemHandleGrpc,
                        Value = CreateWriteValue(itemDefinition, value)
                    };
                    writeDefinitionRequest.ItemRequests.Add(writeDefinitionItemRequest);
                }
                var writeDefinitionResponse = await GrpcClient.Instance.CommunicationService.BulkWriteByDefinitionAsync(writeDefinitionRequest);
                var resultValue = new Collection<IResult<IItemDefinition, bool>>();
                // Results are paired with keys by position, so the reply must list entries in
                // request order. ElementAt gives the same order here as above as long as the
                // dictionary is not changed meanwhile.
                for (int i = 0; i < itemValues.Count; i++)
                {
                    var writeResult = (writeDefinitionResponse.ItemResponses[i].Error == 0) ? new Result<IItemDefinition, bool>(itemValues.Keys.ElementAt(i), true) : new Result<IItemDefinition, bool>(itemValues.Keys.ElementAt(i), false, writeDefinitionResponse.ItemResponses[i].Error);
                    resultValue.Add(writeResult);
                }
                return new Lanrovel.Engineering.ReadOnlyCollection<IResult<IItemDefinition, bool>>(resultValue);
            });
            writeTask.Wait();
            tracing.LeaveMethod(writeTask.Result);
            return writeTask.Result;
        }

        /// <summary>
        /// This method writes an item using the channel and returns IResult
        /// </summary>
        /// <param name="item">channelParameterValue</param>
        /// <param name="value">Value that has to be written</param>
        /// <returns>IResult>/returns>
        internal IResult<IItem, bool> WriteItem(IItem item, object value)
        {
            tracing.EnterMethod(item, value);
            var writeTask = Task.Run(async () =>
            {
                var adsItem = item as AdsItem;
                // Both the data type and the handle come from the pair stored when AddItems
                // created the item, and GetValueOfItemValue converts the value by that stored
                // type.
                var itemWriteRequest = new ItemWriteRequest()
                {
                    Client = Process.GetCurrentProcess().Id,
                    HandleChannel = new ChannelHandle()
                    {
                        Value = Handle,
                    },
                    HandleItem = adsItem.ItemValueWithHandlePair.HandleItem,
                    DataType = adsItem.ItemValueWithHandlePair.DataType,
                    Value = GetValueOfItemValue(adsItem, value)
                };
                var writeResult = await GrpcClient.Instance.CommunicationService.WriteItemAsync(itemWriteRequest);
                return (writeResult.Error == 0) ? new Result<IItem, bool>(item, true) : new Result<IItem, bool>(item, false, writeResult.Error);
            });
            writeTask.Wait();
            tracing.LeaveMethod(writeTask.Result);
            return writeTask.Result;
        }

        /// <summary>
        /// This method writes multiple items using channel and returns ReadOnlyCollection of IResult.
        /// </summary>
        /// <param name="itemValues">Dictionary with channelParameterValue as key and value as value</param>
        /// <returns>ReadOnlyCollection(IResult<IChannelParameterValue, bool>) </returns>
        internal Lanrovel.Engineering.ReadOnlyCollection<IResult<IItem, bool>> WriteItems(IDictionary<IItem, object> itemValues)
        {
            tracing.EnterMethod(itemValues);
            var writeTask = Task.Run(async () =>
            {
                var writeItemRequest = new BulkWriteRequest()
                {
                    Client = Process.GetCurrentProcess().Id,
                    HandleChannel = new ChannelHandle()
                    {
                        Value = Handle,
                    },
                };
                foreach (var item in itemValues)
                {
                    var adsItem = item.Key as AdsItem;
                    // The lookup uses the same key that is being enumerated, so it finds the value
                    // for every AdsItem key.
                    if (itemValues.TryGetValue(adsItem, out object value))
                    {
                        var writeItemParameter = new ItemWriteRequest()
                        {
                            Client = Process.GetCurrentProcess().Id,
                            HandleChannel = new ChannelHandle()
                            {
                                Value = Handle,
                            },
                            HandleItem = adsItem.ItemValueWithHandlePair.HandleItem,
                            DataType = adsItem.ItemValueWithHandlePair.DataType,
                            Value = GetValueOfItemValue(adsItem, value)
                        };
                        writeItemRequest.ItemRequests.Add(writeItemParameter);
                    }
                }
                var response = await GrpcClient.Instance.CommunicationService.BulkWriteByItemAsync(writeItemRequest);
                var resultValue = new Collection<IResult<IItem, bool>>();
                foreach (var itemResponse in response.ItemResponses)
                {
                    // Replies are matched to items by item handle rather than by position. A reply
                    // entry with no matching item is dropped, an item with no reply entry gets no
                    // result, and if two keys share a handle the first one wins.
                    var keys = itemValues.Select(item => item.Key as AdsItem).Select(item => item).FirstOrDefault(currentItem => currentItem?.ItemValueWithHandlePair.HandleItem.Value == itemResponse.HandleItem.Value);
                    if (keys != null)
                    {
                        var result = itemResponse.Error == 0 ? new Result<IItem, bool>(keys, true) : new Result<IItem, bool>(keys, false, itemResponse.Error);
                        resultValue.Add(result);
                    }
                }
                return new Lanrovel.Engineering.ReadOnlyCollection<IResult<IItem, bool>>(resultValue);
            });
            writeTask.Wait();
            tracing.LeaveMethod(writeTask.Result);
            return writeTask.Result;
        }

        /// <summary>
        /// Suspends any software drive streaming
        /// </summary>
        internal void SuspendUpdates()
        {
            tracing.EnterMethod();
            // Disables the item group created in Open; ResumeUpdates sends the same request with
            // IsEnabled set to true. Failures are only traced.
            var suspendUpdatesRequest = new ItemGroupEnableRequest()
            {
                Client = Process.GetCurrentProcess().Id,
                HandleChannel = new ChannelHandle()
                {
                    Value = Handle,
                },
                Handle = new ItemGroupHandle()
                {
                    Value = this.ItemGroupHandle
                },
                IsEnabled = false
            };
            try
            {
                tracing.WriteIf(LogScopeName, "Sending Grpc SetItemGroupEnable Request:=> Client:{0} ChannelHandle:{1} ItemGroupHandle:{2} IsEnabled:{3} ", suspendUpdatesRequest.Client, suspendUpdatesRequest.HandleChannel.Value, suspendUpdatesRequest.Handle.Value, suspendUpdatesRequest.IsEnabled);
                var t = Task.Run(async () => await GrpcClient.Instance.CommunicationService.SetItemGroupEnableAsync(suspendUpdatesRequest));
                t.Wait();
                var response = t.Result;
                tracing.WriteIf(LogScopeName, "Response: IsEnabled:{0}", response.IsEnabled);
            }
            catch (Exception ex)
            {
                tracing.Exception(ex);
            }
            tracing.LeaveMethod();
        }

        /// <summary>
        /// Resumes any software drive streaming
        /// </summary>
        internal void ResumeUpdates()
        {
            tracing.EnterMethod();
            // Mirror of SuspendUpdates, re-enabling the same item group.
            var resumeUpdatesRequest = new ItemGroupEnableRequest()
            {
                Client = Process.GetCurrentProcess().Id,
                HandleChannel = new ChannelHandle()
                {
                    Value = Handle,
                },
                Handle = new ItemGroupHandle()
                {
                    Value = this.ItemGroupHandle
                },
                IsEnabled = true
            };
            try
            {
                tracing.WriteIf(LogScopeName, "Sending Grpc SetItemGroupEnable Request:=> Client:{0} ChannelHandle:{1} ItemGroupHandle:{2} IsEnabled:{3} ", resumeUpdatesRequest.Client, resumeUpdatesRequest.HandleChannel.Value, resumeUpdatesRequest.Handle.Value, resumeUpdatesRequest.IsEnabled);
                var t = Task.Run(async () => await GrpcClient.Instance.CommunicationService.SetItemGroupEnableAsync(resumeUpdatesRequest));
                t.Wait();
                var response = t.Result;
                tracing.WriteIf(LogScopeName, "Response: IsEnabled:{0}", response.IsEnabled);
            }
            catch (Exception ex)
            {
                tracing.Exception(ex);
            }
        }

        public void ShutDown()
        {
            tracing.EnterMethod();
            try
            {
                // Stops both stream loops. Before Open has run the sources are null, so Cancel
                // throws; the catch traces it and the client shutdown on the following line is
                // skipped.
                this.source.Cancel();
                this.source2.Cancel();
                // GrpcClient.Instance is one shared static client, so shutting it down affects
                // every channel that uses it, not just this one.
                GrpcClient.Instance.ShutDown();
            }
            catch (Exception ex)
            {
                tracing.Exception(ex);
            }
            tracing.LeaveMethod();
        }

        /// <summary>
        /// This method streams the file contents.
        /// </summary>
        public async Task<IResult<byte[]>> ReadFile(string path, IProgress<Percentage> progress, IConnection connection)
        {
            tracing.EnterMethod(progress, connection);
            ReadFileRequest readFileRequest = new ReadFileRequest();
            // A null or foreign connection fails on its ConnectionHandle before the try block.
            // Because the method is async, that exception is stored in the returned task rather
            // than thrown directly.
            var adsConnection = connection as AdsLd2Connection;
            {
                readFileRequest.Client = Process.GetCurrentProcess().Id;
                readFileRequest.FilePath = path;
                readFileRequest.HandleChannel = new ChannelHandle()
                {
                    Value = this.Handle
                };
                readFileRequest.HandleConnection = new ConnectionHandle()
                {
                    Value = adsConnection.ConnectionHandle
                };
                // 360000 ms is six minutes for the whole transfer.
                readFileRequest.TimeoutMs = 360000;
            }
            try
            {
                var readFilesRegistrationResponse = GrpcClient.Instance.CommunicationService.ReadFile(readFileRequest);
                // A default token is never cancelled, so the read only stops when the server ends
                // the stream or fails.
                CancellationToken token = default(CancellationToken);
                using (MemoryStream ms = new MemoryStream())
                {
                    // Chunks are appended in the order they arrive, so the final array is the file
                    // content in stream order.
                    while (await readFilesRegistrationResponse.ResponseStream.MoveNext(token))
                    {
                        var result = readFilesRegistrationResponse.ResponseStream.Current;
                        var content = result.Content.ToByteArray();
                        ms.Write(content, 0, content.Length);
                    }
                    tracing.LeaveMethod();
                    return new Result<byte[]>(ms.ToArray());
                }
            }
            catch (Exception e)
            {
                tracing.Exception(e);
                // On failure the Result carries a 1024-byte array of zeros together with the
                // exception message, not an empty array.
                return new Result<byte[]>(new byte[1024], e.Message);
            }
        }

        /// <summary>
        /// This method deletes the file.
        /// </summary>
        public IResult DeleteFile(string path, IConnection connection)
        {
            tracing.EnterMethod(path, connection);
            var deleteFileRequest = new DeleteFileRequest();
            var adsConnection = connection as AdsLd2Connection;
            {
                deleteFileRequest.Client = Process.GetCurrentProcess().Id;
                deleteFileRequest.HandleChannel = new ChannelHandle()
                {
                    Value = this.Handle
                };
                deleteFileRequest.HandleConnection = new ConnectionHandle()
                {
                    Value = adsConnection.ConnectionHandle
                };
                deleteFileRequest.Path = path;
            }
            try
            {
                tracing.WriteIf(LogScopeName, "Sending Grpc Delete file request:=> Client:{0} ChannelHandle:{1} ConnectionHandle:{2} Path:{3} ", deleteFileRequest.Client, deleteFileRequest.HandleChannel.Value, deleteFileRequest.HandleConnection.Value, deleteFileRequest.Path);
                var t = Task.Run(async () => await GrpcClient.Instance.CommunicationService.DeleteFileAsync(deleteFileRequest));
                t.Wait();
                var response = t.Result;
                tracing.WriteIf(LogScopeName, "Response: IsDeleted:{0}", response.Success);
                // A reply with Success false yields the same error result as an exception does.
                if (!response.Success)
                {
                    return new Result("Error in Deleting file");
                }
            }
            catch (Exception e)
            {
                tracing.Exception(e);
                return new Result("Error in Deleting file");
            }
            tracing.LeaveMethod();
            // A Result built with null marks success.
            return new Result(null);
        }

        /// <summary>
        /// This method gets the size of the file.
        /// </summary>
        public IResult<uint> GetFileSize(string path, IConnection connection)
        {
            tracing.EnterMethod();
            var adsConnection = connection as AdsLd2Connection;
            var getFileSizeRequest = new FileSizeRequest()
            {
                Client = Process.GetCurrentProcess().Id,
                HandleChannel = new ChannelHandle()
                {
                    Value = this.Handle
                },
                HandleConnection = new ConnectionHandle()
                {
                    Value = adsConnection.ConnectionHandle
                },
                Path = path
            };
            try
            {
                tracing.WriteIf(LogScopeName, "Sending Grpc Delete file request:=> Client:{0} ChannelHandle:{1} ConnectionHandle:{2} Path:{3} ", getFileSizeRequest.Client, getFileSizeRequest.HandleChannel.Value, getFileSizeRequest.HandleConnection.Value, getFileSizeRequest.Path);
                var fileSizeResult = Task.Run(async () => await GrpcClient.Instance.CommunicationService.GetFileSizeAsync(getFileSizeRequest));
                fileSizeResult.Wait();
                FileSizeResponse response = fileSizeResult.Result;
                tracing.WriteIf(LogScopeName, "Response: Size: {0}", response.Size);
                tracing.LeaveMethod();
                // The size from the reply is cast to uint before it is returned; on failure the
                // size is 0 along with the message.
                return new Result<uint>((uint)response.Size);
            }
            catch (Exception e)
            {
                tracing.Exception(e);
                return new Result<uint>(0, e.Message);
            }
        }

        /// <summary>
        /// This method checks whether the file exists.
        /// </summary>
        public IResult<bool> FileExists(string path, IConnection connection)
        {
            tracing.EnterMethod();
            var fileExistsRequest = new FileExistsRequest();
            var adsConnection = connection as AdsLd2Connection;
            {
                fileExistsRequest.Client = Process.GetCurrentProcess().Id;
                fileExistsRequest.HandleChannel = new ChannelHandle()
                {
                    Value = this.Handle
                };
                fileExistsRequest.HandleConnection = new ConnectionHandle()
                {
                    Value = adsConnection.ConnectionHandle
                };
                fileExistsRequest.Path = path;
            }
            // Unlike the other file calls there is no try block here, so a failed call reaches the
            // caller as an AggregateException from Wait.
            var fileExistsResult = Task.Run(async () => await GrpcClient.Instance.CommunicationService.GetFileExistsAsync(fileExistsRequest));
            fileExistsResult.Wait();
            FileExistsResponse response = fileExistsResult.Result;
            tracing.LeaveMethod(response);
            return new Result<bool>(response.Exists);
        }

        /// <summary>
        /// The method creates the Value to write an item.
        /// </summary>
        /// <param name="itemDefinition">ItemDefinition</param>
        /// <param name="value">Write value</param>
        /// <returns>Value</returns>
        private Value CreateWriteValue(AdsItemDefinition itemDefinition, object value)
        {
            Value valueToWrite = new Value();
            try
            {
                // Chooses the protobuf field by the definition's type. Small signed and unsigned
                // integers go into NumberIntValue, Uint and Long into NumberLongValue, Ulong into
                // NumberUlongValue, and both Float and Double into NumberDoubleValue. A value out
                // of range, such as 70000 for Short, throws OverflowException and ends in the
                // catch.
                switch (itemDefinition.ItemDataTypeGrpc)
                {
                    case ItemDataType.Undefined:
                        // Undefined and any type not listed throw at once, so the catch returns a
                        // Value with no field set.
                        throw new Exception();
                    case ItemDataType.Short:
                        valueToWrite.NumberIntValue = Convert.ToInt16(value);
                        break;
                    case ItemDataType.Ushort:
                        valueToWrite.NumberIntValue = Convert.ToUInt16(value);
                        break;
                    case ItemDataType.Uint:
                        valueToWrite.NumberLongValue = Convert.ToUInt32(value);
                        break;
                    case ItemDataType.Long:
                        valueToWrite.NumberLongValue = Convert.ToInt64(value);
                        break;
                    case ItemDataType.Ulong:
                        valueToWrite.NumberUlongValue = Convert.ToUInt64(value);
                        break;
                    case ItemDataType.Float:
                    case ItemDataType.Double:
                        valueToWrite.NumberDoubleValue = Convert.ToDouble(value);
                        break;
                    case ItemDataType.Char:
                        valueToWrite.StringValue = value.ToString();
                        break;
                    case ItemDataType.Bool:
                        valueToWrite.BoolValue = Convert.ToBoolean(value);
                        break;
                    case ItemDataType.String:
                        valueToWrite.StringValue = Convert.ToString(value);
                        break;
                    case ItemDataType.DateTime:
                        // Timestamp.FromDateTime accepts only DateTime values of Kind Utc. Any
                        // other kind throws, so the Value is returned empty.
                        valueToWrite.DateTime = Timestamp.FromDateTime(Convert.ToDateTime(value));
                        break;
                    case ItemDataType.Byte:
                        valueToWrite.NumberIntValue = Convert.ToByte(value);
                        break;
                    case ItemDataType.Sbyte:
                        valueToWrite.NumberIntValue = Convert.ToSByte(value);
                        break;
                    case ItemDataType.Int:
                        valueToWrite.NumberIntValue = Convert.ToInt32(value);
                        break;
                    case ItemDataType.ArrayOfByte:
                    case ItemDataType.ArrayOfSbyte:
                    case ItemDataType.ArrayOfShort:
                    case ItemDataType.ArrayOfUshort:
                    case ItemDataType.ArrayOfInt:
                    case ItemDataType.ArrayOfUint:
                    case ItemDataType.ArrayOfLong:
                    case ItemDataType.ArrayOfUlong:
                    case ItemDataType.ArrayOfFloat:
                    case ItemDataType.ArrayOfDouble:
                    case ItemDataType.ArrayOfDecimal:
                    case ItemDataType.ArrayOfBool:
                    case ItemDataType.ArrayOfString:
                    case ItemDataType.ArrayOfDateTime:
                        // Array types are serialized whole with BinaryFormatter into one byte
                        // block. GetResultFromResponse hands such blocks back as raw bytes,
                        // without turning them back into arrays.
                        byte[] byteArrayValue;
                        using (var ms = new MemoryStream())
                        {
                            var bf = new BinaryFormatter();
                            bf.Serialize(ms, value);
                            byteArrayValue = ms.ToArray();
                        }
                        valueToWrite.ByteArrayValue = ByteString.CopyFrom(byteArrayValue);
                        break;
                    default:
                        throw new Exception();
                }
            }
            catch (Exception e)
            {
                // Conversion failures are only traced; the caller receives the Value as far as it
                // was filled, normally with no field set.
                tracing.Exception(e);
            }
            return valueToWrite;
        }

        /// <summary>
        /// The method creates the Value to write an item.
        /// </summary>
        /// <param name="item">Item</param>
        /// <param name="value">Write value</param>
        /// <returns>Value</returns>
        private Value GetValueOfItemValue(AdsItem item, object value)
        {
            Value valueToWrite = new Value();
            try
            {
                // Chooses the field by the data type stored at AddItems time. Unlike
                // CreateWriteValue, DateTime needs a Timestamp object and array types need a ready
                // byte[]. There is no default branch, so a type not listed leaves the Value empty
                // without a trace.
                switch (item.ItemValueWithHandlePair.DataType)
                {
                    case ItemDataType.Undefined:
                        throw new Exception();
                    case ItemDataType.Byte:
                        valueToWrite.NumberIntValue = Convert.ToByte(value);
                        break;
                    case ItemDataType.Sbyte:
                        valueToWrite.NumberIntValue = Convert.ToSByte(value);
                        break;
                    case ItemDataType.Short:
                        valueToWrite.NumberIntValue = Convert.ToInt16(value);
                        break;
                    case ItemDataType.Ushort:
                        valueToWrite.NumberIntValue = Convert.ToUInt16(value);
                        break;
                    case ItemDataType.Int:
                        valueToWrite.NumberIntValue = Convert.ToInt32(value);
                        break;
                    case ItemDataType.Uint:
                        valueToWrite.NumberLongValue = Convert.ToUInt32(value);
                        break;
                    case ItemDataType.Long:
                        valueToWrite.NumberLongValue = Convert.ToInt64(value);
                        break;
                    case ItemDataType.Ulong:
                        valueToWrite.NumberUlongValue = Convert.ToUInt64(value);
                        break;
                    case ItemDataType.Float:
                    case ItemDataType.Double:
                        valueToWrite.NumberDoubleValue = Convert.ToDouble(value);
                        break;
                    case ItemDataType.Char:
                        valueToWrite.StringValue = Convert.ToString(value);
                        break;
                    case ItemDataType.Bool:
                        valueToWrite.BoolValue = Convert.ToBoolean(value);
                        break;
                    case ItemDataType.String:
                        valueToWrite.StringValue = Convert.ToString(value);
                        break;
                    case ItemDataType.DateTime:
                        // A plain cast, so any value that is not a Timestamp throws
                        // InvalidCastException and ends in the catch below.
                        valueToWrite.DateTime = (Timestamp)value;
                        break;
                    case ItemDataType.ArrayOfByte:
                    case ItemDataType.ArrayOfSbyte:
                    case ItemDataType.ArrayOfShort:
                    case ItemDataType.ArrayOfUshort:
                    case ItemDataType.ArrayOfInt:
                    case ItemDataType.ArrayOfUint:
                    case ItemDataType.ArrayOfLong:
                    case ItemDataType.ArrayOfUlong:
                    case ItemDataType.ArrayOfFloat:
                    case ItemDataType.ArrayOfDouble:
                    case ItemDataType.ArrayOfDecimal:
                    case ItemDataType.ArrayOfBool:
                    case ItemDataType.ArrayOfString:
                    case ItemDataType.ArrayOfDateTime:
                        // The bytes are copied unchanged; no serialization happens here.
                        valueToWrite.ByteArrayValue = ByteString.CopyFrom((byte[])value);
                        break;
                }
            }
            catch (Exception ex)
            {
                tracing.Exception(ex);
            }
            return valueToWrite;
        }

        /// <summary>
        /// This method gets the value from the DTO response based on type.
        /// </summary>
        /// <param name="value">ChannelParameterValue</param>
        /// <param name="dataType">AssignType</param>
        /// <returns></returns>
        private object GetResultFromResponse(Lanrovel.AdapterProtocol.gRPC.Generated.Value value, ItemDataType dataType)
        {
            // If conversion fails, a bare object is returned instead of null, so a caller cannot
            // tell it apart from a value by a null check alone.
            object result = new object();
            try
            {
                // Reverses CreateWriteValue's field choice. Each field is converted to the exact
                // CLR type, so a NumberIntValue of 300 read as Byte throws OverflowException and
                // the bare object is returned.
                switch (dataType)
                {
                    case ItemDataType.Undefined:
                        throw new Exception();
                    case ItemDataType.Short:
                        result = Convert.ToInt16(value.NumberIntValue);
                        break;
                    case ItemDataType.Ushort:
                        result = Convert.ToUInt16(value.NumberIntValue);
                        break;
                    case ItemDataType.Uint:
                        result = Convert.ToUInt32(value.NumberLongValue);
                        break;
                    case ItemDataType.Long:
                        result = Convert.ToInt64(value.NumberLongValue);
                        break;
                    case ItemDataType.Ulong:
                        result = Convert.ToUInt64(value.NumberUlongValue);
                        break;
                    case ItemDataType.Float:
                    case ItemDataType.Double:
                        result = Convert.ToDouble(value.NumberDoubleValue);
                        break;
                    case ItemDataType.Char:
                        // Convert.ToChar on a string needs exactly one character; an empty or
                        // longer string throws and ends in the catch.
                        result = Convert.ToChar(value.StringValue);
                        break;
                    case ItemDataType.Bool:
                        result = Convert.ToBoolean(value.BoolValue);
                        break;
                    case ItemDataType.String:
                        result = Convert.ToString(value.StringValue);
                        break;
                    case ItemDataType.DateTime:
                        result = value.DateTime.ToDateTime();
                        break;
                    case ItemDataType.Byte:
                        result = Convert.ToByte(value.NumberIntValue);
                        break;
                    case ItemDataType.Sbyte:
                        result = Convert.ToSByte(value.NumberIntValue);
                        break;
                    case ItemDataType.Int:
                        result = Convert.ToInt32(value.NumberIntValue);
                        break;
                    case ItemDataType.ArrayOfByte:
                    case ItemDataType.ArrayOfSbyte:
                    case ItemDataType.ArrayOfShort:
                    case ItemDataType.ArrayOfUshort:
                    case ItemDataType.ArrayOfInt:
                    case ItemDataType.ArrayOfUint:
                    case ItemDataType.ArrayOfLong:
                    case ItemDataType.ArrayOfUlong:
                    case ItemDataType.ArrayOfFloat:
                    case ItemDataType.ArrayOfDouble:
                    case ItemDataType.ArrayOfDecimal:
                    case ItemDataType.ArrayOfBool:
                    case ItemDataType.ArrayOfString:
                    case ItemDataType.ArrayOfDateTime:
                        // Array types come back as the raw bytes of the field; they are not
                        // deserialized into typed arrays.
                        result = value.ByteArrayValue.ToByteArray();
                        break;
                    default:
                        throw new Exception();
                }
            }
            catch (Exception e)
            {
                tracing.Exception(e);
            }

            return result;
        }

        /// <summary>
        /// Updates the channel state.
        /// </summary>
        private async void UpdateChannelState()
        {
            tracing.EnterMethod();
            // The token is read once when the method starts, so source2 must already exist, as
            // Open ensures.
            CancellationToken token = this.source2.Token;
            try
            {
                using var channelStream = GrpcClient.Instance.CommunicationService.NotifyOnChannelStateChange(new EmptyRequest
                {
                    Client = Process.GetCurrentProcess().Id,
                });
                while (await channelStream.ResponseStream.MoveNext(token))
                {
                    var onChannelResponse = channelStream.ResponseStream.Current;
                    tracing.WriteIf(LogScopeName, "Channel Handle:{0} State:{1}", onChannelResponse.HandleChannel.Value, onChannelResponse.State.State);
                    // The stream carries state changes for every channel of this process; only
                    // those for this handle change this object.
                    if (onChannelResponse.HandleChannel.Value == this.Handle)
                    {
                        if (onChannelResponse != null)
                        {
                            var changed = onChannelResponse.State.StateChanged;
                            // Open or Operational set IsOperational to true; Undefined, Closed and
                            // Disposed set it to false; any other state leaves it unchanged.
                            switch (onChannelResponse.State.State)
                            {
                                case ChannelStateType.Operational:
                                case ChannelStateType.Open:
                                    this.IsOperational = true;
                                    break;
                                case ChannelStateType.Undefined:
                                case ChannelStateType.Closed:
                                case ChannelStateType.Disposed:
                                    this.IsOperational = false;
                                    break;
                                default:
                                    break;
                            }

                            // ChannelStateChanged is raised only when the server marks the message
                            // as a change; IsOperational has already been updated either way.
                            if (changed)
                            {
                                if (this.ChannelStateChanged != null)
                                {
                                    this.ChannelStateChanged(this, new ChannelEventArgs(this));
                                }
                            }
                        }
                    }
                }
            }
            catch (RpcException ex)
            {
                // Only an Unavailable status also sets IsOpen to false. Every RpcException,
                // cancellation included, sets IsOperational to false and raises
                // ChannelStateChanged, then CloseChannelStateChange.
                if (ex.StatusCode == StatusCode.Unavailable)
                {
                    this.IsOpen = false;
                }
                this.IsOperational = false;
                if (this.ChannelStateChanged != null)
                {
                    this.ChannelStateChanged(this, new ChannelEventArgs(this));
                }
                this.CloseChannelStateChange?.Invoke(this, new ChannelEventArgs(this));
            }
            catch (Exception e)
            {
                tracing.Exception(e);
            }
            finally
            {
                // Runs the closure task once however the loop ended, which releases Disconnect's
                // Wait on channelReceivedClosure.
                if (this.channelReceivedClosure != null && channelReceivedClosure.Status != TaskStatus.RanToCompletion)
                {
                    this.channelReceivedClosure?.RunSynchronously();
                }

            }
            tracing.LeaveMethod();
        }

        /// <summary>
        /// Updates connections state change.
        /// </summary>
        private async void UpdateConnectionStateChange()
        {
            tracing.EnterMethod();
            try
            {
                // This loop has no cancellation token, so neither Disconnect nor ShutDown cancels
                // it; it ends when the server ends the stream or the call fails.
                var response = GrpcClient.Instance.CommunicationService.NotifyOnConnectionChange(new EmptyRequest
                {
                    Client = Process.GetCurrentProcess().Id,
                });
                while (await response.ResponseStream.MoveNext())
                {
                    var result = response.ResponseStream.Current;
                    AdsLd2Connection connectionChanging;
                    lock (connetions)
                    {
                        // The tracked connection is found by handle. A notification for an
                        // untracked handle changes no connection but still leads to IsOperational
                        // being recomputed below.
                        connectionChanging = this.connetions.FirstOrDefault(c => c.ConnectionHandle == result.HandleConnection.Value);
                    }
                    if (connectionChanging != null)
                    {
                        if (result.IsOpen)
                        {
                            connectionChanging.Open();
                        }
                        else
                        {
                            connectionChanging.Close();
                        }
                    }
                    // IsOperational becomes whether any tracked connection is open, and
                    // ChannelStateChanged is raised after every notification. For example, with
                    // two tracked connections of which one is open, closing that one gives false;
                    // an empty list also gives false.
                    bool anyOpen;
                    lock (connetions)
                    {
                        anyOpen = connetions.Any(c => c.IsOpen);
                    }
                    if (!anyOpen)
                    {
                        this.IsOperational = false;
                        if (this.ChannelStateChanged != null)
                        {
                            this.ChannelStateChanged(this, new ChannelEventArgs(this));
                        }
                    }
                    else
                    {
                        this.IsOperational = true;
                        if (this.ChannelStateChanged != null)
                        {
                            this.ChannelStateChanged(this, new ChannelEventArgs(this));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                tracing.Exception(ex);
            }
            tracing.LeaveMethod();
        }

        /// <summary>
        /// Stop the Ld2 server..
        /// </summary>
        internal static void StopLd2Server()
        {
            tracing?.EnterMethod();
            try
            {
                // Asks the server process to stop, then shuts the shared client down; the reply is
                // not used.
                var stopApp = GrpcClient.Instance.CommunicationService.StopApplication(new StopApplicationRequest());
                GrpcClient.Instance.ShutDown();
            }
            catch (RpcException rpcException)
            {
                //Server has stopped, we can exit normally
                tracing?.Exception(rpcException);
            }
            catch (Exception genericException)
            {
                tracing?.Exception(genericException);
            }
            tracing?.LeaveMethod();
        }

        /// <summary>
        /// Pings the server.
        /// </summary>
        internal static bool PingRequest()
        {
            tracing?.EnterMethod();
            bool result = false;
            try
            {
                // Success needs a reply with a non-zero handle. A zero handle is turned into an
                // exception so that it ends in the same false result as a failed call.
                if (GrpcClient.Instance.CommunicationService.Ping(new PingRequest()).Handle == 0)
                {
                    throw new InvalidOperationException("Empty ping result");
                }
                result = true;
            }
            catch (RpcException exe)
            {
                _ = exe.StatusCode;
            }
            catch (Exception)
            {
            }
            tracing?.LeaveMethod();
            return result;
        }
    }
}
