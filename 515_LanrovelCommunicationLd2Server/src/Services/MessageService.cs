/*
 * Implements the server side of a gRPC communication service. Most unary calls resolve the
 * request's integer client id and channel handle into a ClientHandle and a channel cache entry
 * through GetChannel, translate protobuf types into internal handle types with AutoMapper, and
 * call the entry's connection cache, item cache, item groups or device file access. They then map
 * the result into a response that is usually seeded from the request. Device events from
 * IPushMessages become response messages written into per-client pipes held in the shared
 * MessageServiceState, which also maps peers to the handles Ping hands out. File reads stream out
 * in parts; file writes need WriteFileInit to obtain a handle before the WriteFile stream.
 * HeartbeatStream and ConfirmAlive pair through a semaphore and a sequence number, and the
 * application is stopped after three rounds in a row fail.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using AutoMapper;
using Google.Protobuf;
using Grpc.Core;
using Lanrovel.AdapterProtocol.gRPC.Generated;
using Lanrovel.Communication.Ld2.Service.Contracts.Cache;
using Lanrovel.Communication.Ld2.Service.Contracts.Devices.FileAccess;
using Lanrovel.Communication.Ld2.Service.Contracts.Handles;
using Lanrovel.Logging.Contracts;
using Microsoft.Extensions.DependencyInjection;
using Rpc = Lanrovel.AdapterProtocol.gRPC.Generated;
using Handles = Lanrovel.Communication.Ld2.Service.Contracts.Handles;

namespace Lanrovel.Communication.Ld2.Server.Services;

public class MessageService : Rpc.Communication.CommunicationBase
{
    /// <summary>
    /// Source of every channel entry; all channel-scoped calls go through it via GetChannel.
    /// </summary>
    private readonly IChannelCache channelCache;
    private readonly ClientHandleFactory clientHandleFactory;
    /// <summary>
    /// Shared state that outlives a single call: the peer-to-client-handle map filled by Ping and
    /// the per-client pipes filled by the push handlers.
    /// </summary>
    private readonly MessageServiceState state;
    private readonly IMapper mapper;
    private readonly ILog log;
    /// <summary>
    /// Used only for optional lookups of IStopApplication; GetService returns null when it is not
    /// registered, so both stop paths tolerate its absence.
    /// </summary>
    private readonly IServiceProvider provider;

    /// <summary>
    /// Milliseconds, used twice per heartbeat round: as the quiet period before sending and as the
    /// wait for ConfirmAlive's answer.
    /// </summary>
    private const int HeartbeatTimeout = 5000 ;
    /// <summary>
    /// Number of consecutive failed heartbeat rounds after which HeartbeatStream leaves its loop
    /// and stops the application.
    /// </summary>
    private const int MaxRetries = 3 ;
    /// <summary>
    /// ReadFile timeout used when the request gives zero or a negative TimeoutMs.
    /// </summary>
    private const int DefaultTimeoutMs = 30_000;
    /// <summary>
    /// Set by ConfirmAlive when the last echoed sequence number was accepted; HeartbeatStream reads
    /// it after the semaphore wait.
    /// </summary>
    private bool isHeartbeatVerified = false;
    private bool isHeartbeatEnable = false;
    /// <summary>
    /// Counts consecutive failed rounds; a confirmed round puts it back to zero.
    /// </summary>
    private int retryCount = 0;
    /// <summary>
    /// Sequence number sent in the next heartbeat message and expected back in ConfirmAlive; it
    /// starts at 1.
    /// </summary>
    private int heartbeatNumber = 1;
    /// <summary>
    /// Created with one free slot and a maximum of one; ConfirmAlive releases it and
    /// HeartbeatStream awaits it. Because it starts free, the first wait in HeartbeatStream returns
    /// at once.
    /// </summary>
    private System.Threading.SemaphoreSlim heartBeatSemaphoreSlim = new(1, 1);
    /// <summary>
    /// Starts unsignalled; while it stays signalled, HeartbeatStream keeps postponing the next
    /// heartbeat.
    /// </summary>
    private System.Threading.ManualResetEventSlim heartbeatManualResetEvent = new (false);

    /// <summary>
    /// Besides storing the dependencies, each constructed instance adds its own handlers to the
    /// three push events, so every event reaches the per-client pipes of all subscribed instances.
    /// </summary>
    public MessageService(IChannelCache channelCache, ClientHandleFactory clientHandleFactory, IMapper mapper, IPushMessages pushMessages, MessageServiceState state, ILog log, IServiceProvider provider)
    {
        this.channelCache = channelCache;
        this.clientHandleFactory = clientHandleFactory;
        this.mapper = mapper;
        this.state = state;
        this.log = log;
        this.provider = provider;
        
        pushMessages.DataChange += PushMessages_DataChange;
        pushMessages.ChannelChange += PushMessages_ChannelChange;
        pushMessages.ConnectionChange += PushMessages_ConnectionChange;

        log.Info(this).Text(TextData.MessageServiceInstanceCreated).Write();
    }

    /// <summary>
    /// Distinguishes instances by their hash code inside the formatted text.
    /// </summary>
    public override string ToString() => string.Format(TextData.ToStringMessageService, this.GetHashCode());

    /// <summary>
    /// Creates items in the channel's item cache from mapped definition handles and an item group
    /// handle on behalf of the calling client, then returns one handle/value pair per created item.
    /// </summary>
    public override async Task<AddItemsResponse> AddItems(AddItemsRequest request, ServerCallContext context)
    {
        var client = GetChannel(request.Client, request.HandleChannel, out var channel);
        var itemHandles = this.mapper.Map<Handles.ItemDefinitionHandle[]>(request.HandleDefinitions.ToArray());
        var itemGroupHandle = this.mapper.Map<Handles.ItemGroupHandle>(request.ItemGroup);
        var createItemsResult = await channel.ItemCache.CreateItemsAsync(itemHandles, itemGroupHandle, client).ConfigureAwait(false);

        // The response is seeded from the request, so request fields such as the channel handle
        // are echoed back, and the created pairs are appended.
        var response = this.mapper.Map<AddItemsResponse>(request);
        response.Handles.AddRange(this.mapper.Map<ItemValueWithHandlePair[]>(createItemsResult));
        return response;
    }

    /// <summary>
    /// Closes this client's use of the channel, not the channel for every client; the reason text
    /// passed along marks the close as requested from outside.
    /// </summary>
    public override async Task<ChannelStateResponse> CloseChannel(ChannelCloseRequest request, ServerCallContext context)
    {
        var client = GetChannel(request.Client, request.HandleChannel, out var channel);
        await channel.CloseClientAsync(client, TextData.LogJobHandlerClientCloseFromOutside).ConfigureAwait(false);
        var response = this.mapper.Map<ChannelStateResponse>(request);
        
        // The state is fixed to Closed with StateChanged set and ConfigChanged cleared; the
        // channel's actual view is not read back.
        response.State = new()
        {
            State = Rpc.ChannelStateType.Closed,
            StateChanged = true,
            ConfigChanged = false
        };
        
        return response;
    }

    /// <summary>
    /// Applies a key/value configuration to the channel; the client handle is resolved only so that
    /// GetChannel can look up the entry.
    /// </summary>
    public override async Task<ConfigurationResponse> ConfigureChannel(ConfigurationRequest request, ServerCallContext context)
    {
        GetChannel(request.Client, request.HandleChannel, out var channel);
        // Each setting's protobuf value is turned into a plain object by the mapper, giving the
        // channel a name-to-object dictionary.
        var dic = request.Settings.ToDictionary(p => p.Key, p => this.mapper.Map<object>(p.Value.Value));
        await channel.Configure(dic).ConfigureAwait(false);
        return this.mapper.Map<ConfigurationResponse>(request);
    }

    /// <summary>
    /// Runs synchronously and wraps its result in a completed task, like the other overrides that
    /// return Task.FromResult.
    /// </summary>
    public override Task<CreateItemDefinitionResponse> CreateItemDefinitions(CreateItemDefinitionRequest request, ServerCallContext context)
    {
        var client = GetChannel(request.Client, request.HandleChannel, out var channel);
        var handle = this.mapper.Map<Handles.ConnectionHandle>(request.HandleConnection);
        var con = channel.ConnectionCache.Get(handle);
        
        // An unknown connection handle ends the call with InvalidOperationException, which reaches
        // the client as an RPC error.
        if (con == null)
            throw new InvalidOperationException(string.Format(TextData.ErrorMissingConnection, handle));
        
        var configs = this.mapper.Map<Handles.ItemDefinitionConfiguration[]>(request.Configs.ToArray());
        // Only the Info part of each created definition is returned, and the order follows what
        // CreateDefinitions yields.
        var infos = channel.ItemCache.CreateDefinitions(con, client, configs).Select(e => e.Info).ToArray();

        var response = this.mapper.Map<CreateItemDefinitionResponse>(request);
        response.Infos.AddRange(this.mapper.Map<Rpc.ItemDefinitionInfo[]>(infos));
        return Task.FromResult(response);
    }

    /// <summary>
    /// Needs no client or channel handle: it lists the Info of every channel currently in the
    /// channel cache.
    /// </summary>
    public override Task<AvailableChannelsResponse> GetAvailableChannels(AvailableChannelsRequest request, ServerCallContext context)
    {
        var response = new AvailableChannelsResponse();
        response.Channels.AddRange(this.mapper.Map<Rpc.ChannelInfo[]>(channelCache.Channels.Select(e => e.Info)));
        return Task.FromResult(response);
    }

    /// <summary>
    /// Lets the connection cache discover connections for this client under the request's ScanPath
    /// and returns their mapped infos.
    /// </summary>
    public override async Task<AvailableConnectionsResponse> GetAvailableConnections(AvailableConnectionsRequest request, ServerCallContext context)
    {
        var client = GetChannel(request.Client, request.HandleChannel, out var channel);
        var availableConnections = await channel.ConnectionCache.AutoFillAsync(client, request.ScanPath).ConfigureAwait(false);
        var response = this.mapper.Map<AvailableConnectionsResponse>(request);
        response.Connections.AddRange(this.mapper.Map<Rpc.ConnectionInfo[]>(availableConnections));

        return response;
    }

    /// <summary>
    /// Reports the state as seen by this client's view of the channel.
    /// </summary>
    public override Task<ChannelStateResponse> GetChannelState(ChannelStateRequest request, ServerCallContext context)
    {
        var client = GetChannel(request.Client, request.HandleChannel, out var channel);
        var view = channel.GetView(client);
        
        var response = this.mapper.Map<ChannelStateResponse>(request);
        
        // StateChanged is always true and ConfigChanged always false here, as in OpenChannel and
        // CloseChannel; only push notifications carry the real change flags.
        response.State = new()
        {
            State = mapper.Map<Rpc.ChannelStateType>(view.State),
            StateChanged = true,
            ConfigChanged = false
        };
        
        return Task.FromResult(response);
    }

    /// <summary>
    /// Creates or obtains a connection for the request's address under this client and returns its
    /// mapped info.
    /// </summary>
    public override Task<GetConnectionResponse> GetConnection(GetConnectionRequest request, ServerCallContext context)
    {
        var client = GetChannel(request.Client, request.HandleChannel, out var channel);
        var con = channel.ConnectionCache.CreateConnection(request.Address, client);
        var response = this.mapper.Map<GetConnectionResponse>(request);
        response.Info = this.mapper.Map<Rpc.ConnectionInfo>(con);
        return Task.FromResult(response);
    }

    /// <summary>
    /// Opens the channel for this client and reports the state of the view returned by the open
    /// call.
    /// </summary>
    public override async Task<ChannelStateResponse> OpenChannel(ChannelOpenRequest request, ServerCallContext context)
    {
        var client = GetChannel(request.Client, request.HandleChannel, out var channel);
        var view = await channel.OpenClientAsync(client).ConfigureAwait(false);
        var response = this.mapper.Map<ChannelStateResponse>(request);
        
        response.State = new()
        {
            State = this.mapper.Map<Rpc.ChannelStateType>(view.State),
            StateChanged = true,
            ConfigChanged = false
        };
        
        return response;
    }

    /// <summary>
    /// DoOpen chooses between an awaited open and a synchronous close on the looked-up connection.
    /// </summary>
    public override async Task<ConnectionOpenCloseResponse> OpenOrCloseConnection(ConnectionOpenCloseRequest request, ServerCallContext context)
    {
        var client = GetChannel(request.Client, request.HandleChannel, out var channel);
        
        var connection = channel.ConnectionCache.Get(this.mapper.Map<Handles.ConnectionHandle>(request.HandleConnection));
        // Remains false on the close path, so a close always reports IsOpen false; on the open
        // path it holds OpenAsync's result.
        var isOpen = false;
        if (request.DoOpen)
            isOpen = await connection.OpenAsync(client).ConfigureAwait(false);
        else
            connection.Close(client);

        var response = this.mapper.Map<ConnectionOpenCloseResponse>(request);
        response.IsOpen = isOpen;
        return response;
    }

    /// <summary>
    /// Assigns or confirms the client handle for the calling peer; all later calls send this handle
    /// back as their integer client id.
    /// </summary>
    public override Task<PingResponse> Ping(PingRequest request, ServerCallContext context)
    {
        var proposedClientHandle = new ClientHandle(request.Handle);
        // A request with an empty handle gets a newly made one; a non-empty one is taken as given.
        if (proposedClientHandle.IsEmpty)
            proposedClientHandle = this.clientHandleFactory.MakeNewClientHandle();

        // Keyed by context.Peer, and the update delegate replaces any earlier handle, so a
        // repeated Ping from the same peer rebinds it to the handle just proposed.
        var clientHandle = this.state.ClientHandles.AddOrUpdate(context.Peer, _ => proposedClientHandle,
            (_, _) => proposedClientHandle);

        return Task.FromResult(new PingResponse
        {
            ClientVersion = request.ClientVersion,
            Handle = clientHandle.Value,
            ServerVersion = request.ServerVersion
        });
    }

    /// <summary>
    /// Removes the mapped connection from the channel's connection cache on behalf of the calling
    /// client.
    /// </summary>
    public override Task<RemoveConnectionResponse> RemoveConnection(RemoveConnectionRequest request, ServerCallContext context)
    {
        var client = GetChannel(request.Client, request.HandleChannel, out var channel);
        channel.ConnectionCache.Remove(this.mapper.Map<Handles.ConnectionHandle>(request.HandleConnection), client);
        var response = this.mapper.Map<RemoveConnectionResponse>(request);
        return Task.FromResult(response);
    }
    
    public override Task<RemoveItemDefinitionResponse> RemoveItemDefinitions(RemoveItemDefinitionRequest request, ServerCallContext context)
    {
        var client = GetChannel(request.Client, request.HandleChannel, out var channel);
        channel.ItemCache.RemoveDefinitions(this.mapper.Map<Handles.ItemDefinitionHandle[]>(request.HandleDefinitions.ToArray()), client);
        var response = this.mapper.Map<RemoveItemDefinitionResponse>(request);
        return Task.FromResult(response);
    }
    
    /// <summary>
    /// Unlike RemoveItemDefinitions, item removal passes no client handle to the item cache.
    /// </summary>
    public override Task<RemoveItemsResponse> RemoveItems(RemoveItemsRequest request, ServerCallContext context)
    {
        GetChannel(request.Client, request.HandleChannel, out var channel);
        channel.ItemCache.RemoveItems(this.mapper.Map<Handles.ItemHandle[]>(request.ItemHandles.ToArray()));
        var response = this.mapper.Map<RemoveItemsResponse>(request);
        return Task.FromResult(response);
    }

    /// <summary>
    /// Runs an adapter-wide command that is not tied to a channel or client.
    /// </summary>
    public override async Task<AdapterCommandResponse> RunAdapterCommand(AdapterCommandRequest request, ServerCallContext context)
    {
        // The protobuf command is cast straight to the internal DriverCommand enum, so the two
        // enums are matched by numeric value; the result goes back as a plain int.
        var res = await this.channelCache.RunCommand((Ld2.Service.Contracts.DriverCommand)request.Command).ConfigureAwait(false);
        var response = this.mapper.Map<AdapterCommandResponse>(request);
        response.Result = (int)res;
        return response;
    }

    /// <summary>
    /// Asks the channel to scan and returns each result as a property bag of named values.
    /// </summary>
    public override async Task<ScanResponse> Scan(ScanRequest request, ServerCallContext context)
    {
        GetChannel(request.Client, request.HandleChannel, out var channel);
        var results = await channel.ScanAsync().ConfigureAwait(false);

        // Each scan result is flattened to a dictionary, and every entry becomes a bag item whose
        // value goes through the mapper; the bag order follows the scan results.
        var bags = results.Select(s =>
        {
            var ret = new PropertyBag();
            s.ToDictionary().ToList().ForEach(t => ret.Bag.Add(t.Key, new()
            {
                Value = this.mapper.Map<Rpc.Value>(t.Value) 
            }));
            return ret;
        }).ToArray();

        var response = this.mapper.Map<ScanResponse>(request);
        response.Settings.AddRange(bags);
        return response;
    }

    /// <summary>
    /// Resolves the client with GetClientHandle, which rejects id 0, instead of GetChannel, because
    /// the mode applies across every channel.
    /// </summary>
    public override Task<AdapterSetOperationModeResponse> SetAdapterOperationMode(AdapterSetOperationModeRequest request, ServerCallContext context)
    {
        var client = GetClientHandle(context, request.Client);
        // Channels where this client has no view are skipped, so a client that opened no channel
        // changes nothing.
        var views = this.channelCache.Channels.Select(e => e.TryGetView(client, out var v) ? v : null).Where(v => v != null);

        // Only SuspendDataChange turns data-change events off; every other mode turns them back on
        // for each of the client's views.
        foreach (var view in views!)
            view.DataChangedEventsEnabled = request.Mode != Rpc.OperationMode.SuspendDataChange;

        var response = Task.FromResult(this.mapper.Map<AdapterSetOperationModeResponse>(request));
        return response;
    }

    /// <summary>
    /// Shared entry point for channel-scoped calls: wraps the raw id in a ClientHandle without
    /// checking it and resolves the channel entry for that client through the cache.
    /// </summary>
    private ClientHandle GetChannel(int clientId, Rpc.ChannelHandle handleChannel, out IChannelCacheEntry e)
    {
        var client = new ClientHandle(clientId);
        e = this.channelCache.Get(this.mapper.Map<Handles.ChannelHandle>(handleChannel), client);
        return client;
    }

    /// <summary>
    /// Throws when the id is 0 and names the peer in the message; any other value is wrapped as is.
    /// </summary>
    private ClientHandle GetClientHandle(ServerCallContext context, int clientId)
    {
        if (clientId == 0)
            throw new InvalidOperationException(string.Format(TextData.ErrorMissingClientForPeer, context.Peer));

        return new(clientId);
    }

    /// <summary>
    /// The stop request is honoured only if no channel reports a connected client; otherwise it is
    /// ignored, and an empty response is returned in both cases.
    /// </summary>
    public override Task<StopApplicationResponse> StopApplication(StopApplicationRequest request, ServerCallContext context)
    {
        var isAnyClientConnected = this.channelCache.Channels.Where(channel => channel.ItemCache.IsAnyClientConnected).Any();
        
        if (!isAnyClientConnected)
        {
            var appStop = this.provider.GetService<IStopApplication>();
            appStop?.Stop();
        }
        
        return Task.FromResult(new StopApplicationResponse());
    }

    /// <summary>
    /// Creates a client's pipes on first use and reuses them afterwards; OnDrop is handed to the
    /// new Pipes object as its drop callback together with the client handle.
    /// </summary>
    private Pipes GetPipes(ClientHandle c)
    {
        return this.state.Pipes.GetOrAdd(c, h => new(OnDrop, h, this.log));
    }

    /// <summary>
    /// Closes the client on every channel, then removes and disposes its pipes.
    /// </summary>
    private void OnDrop(ClientHandle handle)
    {
        // The continuation runs whether the close succeeds or fails, so the pipes are cleaned up
        // either way.
        this.channelCache.CloseClientAsync(handle).ContinueWith(_ =>
        {
            // If another path has already removed the pipes, nothing is logged or disposed, so a
            // client's pipes are disposed at most once here.
            if (!state.Pipes.TryRemove(handle, out var pipes))
                return;

            log.Warning(this).Text(TextData.MessageServiceDisposePipeOverflow, handle).Write();
            pipes.Dispose();
        });
    }
    
    /// <summary>
    /// Push handler: turns a channel state change into a ChannelStateResponse in the client's
    /// channel-changed pipe, creating the pipes on first use.
    /// </summary>
    private async Task PushMessages_ChannelChange(ClientHandle client, Handles.ChannelHandle channel, Handles.ChannelState stateOfChannel)
    {
        var ch = GetPipes(client);
        await ch.ChannelChangedPipe.Writer.WriteAsync(new ChannelStateResponse
        {
            HandleChannel = this.mapper.Map<Rpc.ChannelHandle>(channel),
            State = new()
            {
                State = this.mapper.Map<Rpc.ChannelStateType>(stateOfChannel.Mode),
                ConfigChanged = stateOfChannel.EventType.HasFlag(ChannelStateChangeEventType.Config),
                StateChanged = stateOfChannel.EventType.HasFlag(ChannelStateChangeEventType.State)
            }
        }).ConfigureAwait(false);
    }

    /// <summary>
    /// Push handler: forwards a connection's open state and exchanged-device flag, with both
    /// handles, to the client's connection-changed pipe.
    /// </summary>
    private async Task PushMessages_ConnectionChange(ClientHandle client, Handles.ChannelHandle channel, Handles.ConnectionHandle connection, Handles.ConnectionState stateOfConnection)
    {
        var ch = GetPipes(client);
        await ch.ConnectionChangedPipe.Writer.WriteAsync(new ConnectionOpenCloseResponse
        {
            HandleConnection = this.mapper.Map<Rpc.ConnectionHandle>(connection),
            IsExchangedDevice = stateOfConnection.IsExchangedDevice,
            IsOpen = stateOfConnection.IsOpen,
            HandleChannel = this.mapper.Map<Rpc.ChannelHandle>(channel)
        }).ConfigureAwait(false);
    }

    /// <summary>
    /// Push handler: packs all changed values of one channel into a single ItemDataChangeResponse
    /// for the client's data-changed pipe.
    /// </summary>
    private async Task PushMessages_DataChange(ClientHandle client, Handles.ChannelHandle channel, IEnumerable<Handles.ItemValueWithHandle> values)
    {
        var pipes = GetPipes(client);
        var resp = new ItemDataChangeResponse
        {
            HandleChannel = this.mapper.Map<Rpc.ChannelHandle>(channel)
        };

        resp.Values.AddRange(this.mapper.Map<ItemDataChangeEntry[]>(values));
        await pipes.DataChangedPipe.Writer.WriteAsync(resp).ConfigureAwait(false);
    }

    /// <summary>
    /// Sends numbered heartbeats to the client and counts rounds that ConfirmAlive does not
    /// confirm; the method returns only after MaxRetries failures in a row.
    /// </summary>
    public override async Task HeartbeatStream(HeartbeatRequest request,
        IServerStreamWriter<HeartbeatResponse> responseStream, ServerCallContext context)
    {
        isHeartbeatEnable = true;
        // Counts only consecutive failures, because any confirmed round resets retryCount to zero.
        while (retryCount < MaxRetries)
        {
            try
            {
                // Each signal resets the event and restarts the wait, so a heartbeat goes out only
                // after a full HeartbeatTimeout of 5000 ms without a signal.
                while (heartbeatManualResetEvent.Wait(TimeSpan.FromMilliseconds(HeartbeatTimeout)))
                {
                    heartbeatManualResetEvent.Reset();
                }
                
                // The message text is "Heartbeat:" followed by the current sequence number, which
                // ConfirmAlive later splits at the colon.
                await responseStream.WriteAsync(new HeartbeatResponse()
                {
                    Message = $"Heartbeat:{heartbeatNumber}"
                });
                // Waits up to HeartbeatTimeout for ConfirmAlive to release the semaphore; false
                // means no confirmation arrived in time.
                var confirmed = await heartBeatSemaphoreSlim.WaitAsync(HeartbeatTimeout).ConfigureAwait(false);
                // A round counts as confirmed only if the release arrived and the echoed number
                // was accepted; a release carrying a rejected number still counts as a failure.
                if (confirmed && isHeartbeatVerified)
                {
                    retryCount = 0;
                }
                else
                {
                    retryCount++;
                }

            }
            catch when (context.CancellationToken.IsCancellationRequested)
            {
                // Only exceptions raised while the call is cancelled are caught here, and each
                // counts as a failed round; any other exception ends the stream without stopping
                // the application.
                retryCount++;
            }
        }

        // if it tries to stop application the three times app will be closed

        IStopApplication? stopApplication = this.provider.GetService<IStopApplication>();
        // The three failed rounds end here: the application is stopped if an IStopApplication
        // service is registered.
        stopApplication?.Stop();
    }

    /// <summary>
    /// Checks the sequence number echoed by the client; the finally block always gives
    /// HeartbeatStream its release, even if parsing throws.
    /// </summary>
    public override Task<ConfirmAliveResponse> ConfirmAlive(ConfirmAliveRequest request, ServerCallContext context)
    {
        try
        {
            int sequenceFirstPart;
            // Takes the text after the first colon; a non-numeric part leaves the number at 0, and
            // a message without any colon makes the indexer throw.
            int.TryParse(request.Message.Split(':')[1], out sequenceFirstPart);
            // The number is accepted when it matches the expected one, or when it is smaller while
            // the previous confirmation was accepted; for example, with heartbeatNumber 5 and the
            // last answer accepted, an echo of 4 is accepted too.
            if (sequenceFirstPart == heartbeatNumber ||
                (sequenceFirstPart < heartbeatNumber && isHeartbeatVerified)) // to prevent that heartbeat number is count from 0 to int.maxValue later in loop once again the QC is asking to send QC to Server and in that case heartbeatNumber will be smaller then received seq number
            {
                isHeartbeatVerified = true;
                // Advances the expected number, with a wrap: 2147483645 + 1 gives 2147483646 %
                // 2147483646 = 0, so the sequence continues at 0.
                heartbeatNumber =  (heartbeatNumber + 1) % 2147483646; ;
            }
            else
            {
                isHeartbeatVerified = false;
            }

            return Task.FromResult(new ConfirmAliveResponse());
        }
        finally
        {
            // Releases only when the slot is taken, keeping the count at most one; releasing past
            // the maximum would throw SemaphoreFullException.
            if (heartBeatSemaphoreSlim.CurrentCount == 0)
                heartBeatSemaphoreSlim.Release();
        }
    }

    /// <summary>
    /// Changes the device's current directory and returns the resolved path reported by the file
    /// access rather than the requested one.
    /// </summary>
    public override async Task<ChangeCurrentDirectoryResponse> ChangeCurrentDirectory(ChangeCurrentDirectoryRequest request, ServerCallContext context)
    {
        var access = await GetFileAccess(request.Client, request.HandleChannel, request.HandleConnection).ConfigureAwait(false);
        var realPath = await access.ChangeCurrentDirectoryAsync(request.Path).ConfigureAwait(false);
        var response = this.mapper.Map<ChangeCurrentDirectoryResponse>(request);
        response.Path = realPath;
        return response;
    }

    public override async Task<DeleteDirectoryResponse> DeleteDirectory(DeleteDirectoryRequest request, ServerCallContext context)
    {
        var access = await GetFileAccess(request.Client, request.HandleChannel, request.HandleConnection).ConfigureAwait(false);
        var result = await access.DeleteDirectoryAsync(request.Path).ConfigureAwait(false);
        var response = this.mapper.Map<DeleteDirectoryResponse>(request);
        response.Success = result;
        return response;
    }
    
    public override async Task<DeleteFileResponse> DeleteFile(DeleteFileRequest request, ServerCallContext context)
    {
        var access = await GetFileAccess(request.Client, request.HandleChannel, request.HandleConnection).ConfigureAwait(false);
        var result = await access.DeleteFileAsync(request.Path).ConfigureAwait(false);
        var response = this.mapper.Map<DeleteFileResponse>(request);
        response.Success = result;
        return response;
    }

    public override async Task<DirectorySizeResponse> GetDirectorySize(DirectorySizeRequest request, ServerCallContext context)
    {
        var access = await GetFileAccess(request.Client, request.HandleChannel, request.HandleConnection).ConfigureAwait(false);
        var size = await access.GetDirectorySizeAsync(request.Path).ConfigureAwait(false);
        var response = this.mapper.Map<DirectorySizeResponse>(request);
        // Free comes from the device's TotalFree and Total from UsedInDirectory.
        response.Free = size.TotalFree;
        response.Total = size.UsedInDirectory;
        return response;
    }

    public override async Task<FileExistsResponse> GetFileExists(FileExistsRequest request, ServerCallContext context)
    {
        var access = await GetFileAccess(request.Client, request.HandleChannel, request.HandleConnection).ConfigureAwait(false);
        var answer = await access.FileExistsAsync(request.Path).ConfigureAwait(false);
        var response = this.mapper.Map<FileExistsResponse>(request);
        response.Exists = answer;
        return response;
    }

    public override async Task<FileSizeResponse> GetFileSize(FileSizeRequest request, ServerCallContext context)
    {
        var access = await GetFileAccess(request.Client, request.HandleChannel, request.HandleConnection).ConfigureAwait(false);
        var size = await access.GetFileSizeAsync(request.Path).ConfigureAwait(false);
        var response = this.mapper.Map<FileSizeResponse>(request);
        response.Size = size.Size;
        return response;
    }

    public override async Task<ReadDirectoryResponse> ReadDirectory(ReadDirectoryRequest request, ServerCallContext context)
    {
        var access = await GetFileAccess(request.Client, request.HandleChannel, request.HandleConnection).ConfigureAwait(false);
        var content = await access.GetDirectoryAsync(request.Path).ConfigureAwait(false);
        var response = this.mapper.Map<ReadDirectoryResponse>(request);
        response.Raw = content.RawData;
        // Each device entry is reported as a File when IsFile is set and as a Directory otherwise,
        // with its name and size.
        response.Content.AddRange(content.Entries.Select(e => new Rpc.DirectoryContentEntry
        {
            Type = e.IsFile ? Rpc.DirectoryEntryType.File : Rpc.DirectoryEntryType.Directory,
            Name = e.Name,
            Size = e.Size
        }));
        return response;
    }
    
    /// <summary>
    /// Streams a device file to the client in parts, each with its content, a hash and a progress
    /// percentage, until the part marked last has been sent.
    /// </summary>
    public override async Task ReadFile(ReadFileRequest request, IServerStreamWriter<ReadFileResponse> responseStream, ServerCallContext context)
    {
        // TimeoutMs of zero or less falls back to the 30,000 ms default.
        using var timeout = new CancellationTokenSource(request.TimeoutMs <= 0 ? DefaultTimeoutMs : request.TimeoutMs);
        // The linked token fires on the timeout or when the client cancels the call, whichever
        // comes first.
        using var cancel = CancellationTokenSource.CreateLinkedTokenSource(timeout.Token, context.CancellationToken);
        var access = await GetFileAccess(request.Client, request.HandleChannel, request.HandleConnection).ConfigureAwait(false);
        // Opens the read with the requested hash algorithm; the returned handle identifies the
        // transfer in every part read, and Size is used for the progress value.
        var start = await access.StartReadFileAsync(request.FilePath, request.HashAlgorithmName).ConfigureAwait(false);
        while (true)
        {
            // Cancellation is checked only between parts, so a part that is already being read
            // runs to completion.
            cancel.Token.ThrowIfCancellationRequested();
            var data = await access.ReadFilePartAsync(start.Handle).ConfigureAwait(false);
            // Progress is the end of this part as a share of the file size, rounded and clamped to
            // 0..100; for example, with Size 200, StartPosition 100 and a 50-byte part, 100 × 150
            // / 200 = 75. A zero size reports 0 and avoids the division.
            var progress = start.Size == 0 ? 0 : Math.Max(0, Math.Min(100, Convert.ToInt32(Math.Round(100.0 * (data.StartPosition + data.Data.Length) / start.Size))));
            var resp = new ReadFileResponse
            {
                Content = ByteString.CopyFrom(data.Data),
                Hash = ByteString.CopyFrom(data.Hash),
                Percent = progress
            };

            await responseStream.WriteAsync(resp).ConfigureAwait(false);
            // The device marks the final part; the loop has no other normal exit.
            if (data.IsLast)
                break;
        }
    }

    /// <summary>
    /// Receives the parts of a file whose handle came from WriteFileInit, writes each part to the
    /// device, then finishes the write and checks the hash.
    /// </summary>
    public override async Task<WriteFileResponse> WriteFile(IAsyncStreamReader<WriteFileRequest> requestStream, ServerCallContext context)
    {
        // Stays null if the stream carries no messages; in that case no write is finished and
        // HashOk is reported as true.
        IDeviceFileAccess? access = null;
        Handles.FileHandle file = default;
        var hash = Array.Empty<byte>();
        await foreach (var request in requestStream.ReadAllAsync(context.CancellationToken).ConfigureAwait(false))
        {
            // File access is resolved from the first message only; the client, channel and
            // connection fields of later messages are ignored.
            access ??= await GetFileAccess(request.Client, request.HandleChannel, request.HandleConnection).ConfigureAwait(false);
            // The file handle is read from every message, and the last one received is used to
            // finish the write.
            file = this.mapper.Map<Handles.FileHandle>(request.FileHandle);
            await access.WriteFilePartAsync(file, request.Content.ToArray()).ConfigureAwait(false);
            // Messages with an empty hash keep the previous one, so the last non-empty hash in the
            // stream is the one checked.
            if (!request.Hash.IsEmpty)
                hash = request.Hash.ToArray();
        }

        // Defaults to true for an empty stream; otherwise it holds EndWriteFileAsync's verdict on
        // the collected hash.
        var hashOk = true;
        if (access != null)
            hashOk = await access.EndWriteFileAsync(file, hash).ConfigureAwait(false);

        return new()
        {
            HashOk = hashOk
        };
    }

    /// <summary>
    /// Starts a device file write and returns the file handle that WriteFile messages must carry,
    /// plus the hash algorithm name the device chose.
    /// </summary>
    public override async Task<WriteFileInitResponse> WriteFileInit(WriteFileInitRequest request, ServerCallContext context)
    {
        var access = await GetFileAccess(request.Client, request.HandleChannel, request.HandleConnection).ConfigureAwait(false);
        // Convert.ToUInt32 throws OverflowException for a negative or too large file size.
        var start = await access.StartWriteFileAsync(request.FilePath, Convert.ToUInt32(request.FileSize), request.HashAlgorithmName).ConfigureAwait(false);
        var response = this.mapper.Map<WriteFileInitResponse>(request);
        response.HashAlgorithmName = start.HashName;
        response.FileHandle = start.Handle.Value;
        return response;
    }

    /// <summary>
    /// Common path for every file operation: resolves client and channel, looks up the connection,
    /// then asks its file access for an instance granted to this client.
    /// </summary>
    private async Task<IDeviceFileAccess> GetFileAccess(int clientHandle, Rpc.ChannelHandle channelHandle, Rpc.ConnectionHandle connectionHandle)
    {
        var client = GetChannel(clientHandle, channelHandle, out var channel);
        var handle = this.mapper.Map<Handles.ConnectionHandle>(connectionHandle);
        var con = channel.ConnectionCache.Get(handle);
        // The connection from the cache is used without a null check.
        return await con.GetFileAccess().RequestByClient(client).ConfigureAwait(false);
    }

    /// <summary>
    /// Assigns or unassigns a batch of items to an item group and reports the group's item count
    /// before and after the change.
    /// </summary>
    public override Task<ItemGroupBulkAssignResponse> AssignToItemGroup(ItemGroupBulkAssignRequest request, ServerCallContext context)
    {
        GetChannel(request.Client, request.HandleChannel, out var channel);
        var handle = this.mapper.Map<Handles.ItemGroupHandle>(request.Handle);
        // The count is read before the change, so OldCount and NewCount together show what this
        // call changed.
        var oldCount = channel.ItemCache.ItemGroups.CountItems(handle);
        var items = this.mapper.Map<Handles.ItemHandle[]>(request.ItemHandles.ToArray());
        if (request.RemoveAssignment)
            channel.ItemCache.ItemGroups.UnAssign(handle, items);
        else
            channel.ItemCache.ItemGroups.Assign(handle, items);
        
        var newCount = channel.ItemCache.ItemGroups.CountItems(handle);

        var response = Task.FromResult(new ItemGroupBulkAssignResponse()
        {
            NewCount = newCount,
            OldCount = oldCount
        });

        return response;
    }
    
    public override Task<ItemGroupCloseResponse> CloseItemGroup(ItemGroupCloseRequest request, ServerCallContext context)
    {
        GetChannel(request.Client, request.HandleChannel, out var channel);
        var handle = this.mapper.Map<Handles.ItemGroupHandle>(request.Handle);
        channel.ItemCache.ItemGroups.Close(handle);
        var response = Task.FromResult(this.mapper.Map<ItemGroupCloseResponse>(request));
        return response;
    }
    
    /// <summary>
    /// Creates an item group for the client with its first start time, interval in milliseconds and
    /// enabled flag; Created is set to true whenever Create returns without throwing.
    /// </summary>
    public override Task<ItemGroupCreateResponse> CreateItemGroup(ItemGroupCreateRequest request, ServerCallContext context)
    {
        var client = GetChannel(request.Client, request.HandleChannel, out var channel);

        var handle = channel.ItemCache.ItemGroups.Create(client, this.mapper.Map<DateTime>(request.FirstStart),
            TimeSpan.FromMilliseconds(request.IntervalMs), request.IsEnabled);
        var response = Task.FromResult(new ItemGroupCreateResponse()
        {
            Created = true,
            Handle = this.mapper.Map<Rpc.ItemGroupHandle>(handle)
        });

        return response;
    }
    
    /// <summary>
    /// Moves the group's schedule to the mapped restart time.
    /// </summary>
    public override Task<ItemGroupRebaseResponse> RebaseItemGroup(ItemGroupRebaseRequest request, ServerCallContext context)
    {
        GetChannel(request.Client, request.HandleChannel, out var channel);
        var handle = this.mapper.Map<Handles.ItemGroupHandle>(request.Handle);
        var restart = this.mapper.Map<DateTime>(request.Restart);
        channel.ItemCache.ItemGroups.Rebase(handle, restart);
        var response = Task.FromResult(this.mapper.Map<ItemGroupRebaseResponse>(request));
        return response;
    }
    
    public override Task<ItemGroupEnableResponse> SetItemGroupEnable(ItemGroupEnableRequest request, ServerCallContext context)
    {
        GetChannel(request.Client, request.HandleChannel, out var channel);
        var handle = this.mapper.Map<Handles.ItemGroupHandle>(request.Handle);
        channel.ItemCache.ItemGroups.Enable(handle, request.IsEnabled);
        var response = Task.FromResult(this.mapper.Map<ItemGroupEnableResponse>(request));
        return response;
    }

    public override Task<ItemGroupSetTimeResponse> SetItemGroupTime(ItemGroupSetTimeRequest request, ServerCallContext context)
    {
        GetChannel(request.Client, request.HandleChannel, out var channel);
        var handle = this.mapper.Map<Handles.ItemGroupHandle>(request.Handle);
        channel.ItemCache.ItemGroups.SetTime(handle, TimeSpan.FromMilliseconds(request.IntervalMs));
        var response = Task.FromResult(this.mapper.Map<ItemGroupSetTimeResponse>(request));
        return response;
    }

    /// <summary>
    /// Reads item definitions in bulk and answers in request order, one response per requested
    /// handle.
    /// </summary>
    public override async Task<BulkReadDefinitionResponse> BulkReadByDefinition(BulkReadDefinitionRequest request, ServerCallContext context)
    {
        GetChannel(request.Client, request.HandleChannel, out var channel);
        var handles = this.mapper.Map<Handles.ItemDefinitionHandle[]>(request.ItemHandles.ToArray());
        // Duplicates are dropped before reading, so each definition is read once; for example, a
        // request for 5, 5 and 7 reads 5 and 7.
        var definitions = await channel.ItemCache.ReadAllItemsAsync(handles.Distinct()).ConfigureAwait(false);
        var response = this.mapper.Map<BulkReadDefinitionResponse>(request);
        // Each requested handle is matched to a read result by its numeric value, so duplicates
        // get repeated responses; a handle with no result passes null to the mapper.
        response.ItemResponses.AddRange(
            this.mapper.Map<ItemDefinitionReadResponse[]>(
                request.ItemHandles.Select(@_ =>
                    definitions.FirstOrDefault(def =>
                        def.Handle.Value == @_.Value))));
        return response;
    }

    /// <summary>
    /// Returns the item cache's current definitions for the mapped item handles without awaiting a
    /// device read.
    /// </summary>
    public override Task<BulkReadResponse> BulkReadByItem(BulkReadRequest request, ServerCallContext context)
    {
        GetChannel(request.Client, request.HandleChannel, out var channel);
        var handles = this.mapper.Map<Handles.ItemHandle[]>(request.ItemHandles.ToArray());
        var definitions = channel.ItemCache.GetDefinitions(handles);
        var response = this.mapper.Map<BulkReadResponse>(request);
        response.ItemResponses.AddRange(this.mapper.Map<ItemReadResponse[]>(definitions));
        return Task.FromResult(response);
    }
    
    /// <summary>
    /// Writes values addressed by item definition handle; an exception whose message parses as an
    /// unsigned integer becomes an error code in the response instead of an RPC failure.
    /// </summary>
    public override async Task<BulkWriteDefinitionResponse> BulkWriteByDefinition(BulkWriteDefinitionRequest request, ServerCallContext context)
    {
        try
        {
            GetChannel(request.Client, request.HandleChannel, out var channel);
            // The projection is lazy and is enumerated inside WriteValuesAsync, so mapping errors
            // also occur within the try block. Each value is sent with ErrorCode.None.
            var values = request.ItemRequests.Select(w => new ItemDefinitionAndValue(
                this.mapper.Map<Handles.ItemDefinitionHandle>(w.HandleItem), 
                new Handles.ItemValue(this.mapper.Map<object>(w.Value), this.mapper.Map<Handles.ItemDataType>(w.DataType), Handles.ErrorCode.None)));
            await channel.ItemCache.WriteValuesAsync(values).ConfigureAwait(false);
        }
        catch (Exception e) when (uint.TryParse(e.Message, out var error))
        {
            // The response is rebuilt from the request, and the parsed code is set on every item
            // response it contains; exceptions with any other message propagate unchanged.
            var res = this.mapper.Map<BulkWriteDefinitionResponse>(request);
            foreach (var r in res.ItemResponses)
                r.Error = error;

            return res;
        }

        return this.mapper.Map<BulkWriteDefinitionResponse>(request);
    }
    
    /// <summary>
    /// Same as BulkWriteByDefinition but addressed by item handle and without error-code
    /// translation; the values are materialised into an array before the write.
    /// </summary>
    public override async Task<BulkWriteResponse> BulkWriteByItem(BulkWriteRequest request, ServerCallContext context)
    {
        GetChannel(request.Client, request.HandleChannel, out var channel);
        await channel.ItemCache.WriteValuesAsync(request.ItemRequests.Select(w => new Handles.ItemValueWithHandle(
            this.mapper.Map<object>(w.Value),
            this.mapper.Map<Handles.ItemHandle>(w.HandleItem), 
            this.mapper.Map<Handles.ItemDataType>(w.DataType),
            Handles.ErrorCode.None))
            .ToArray()).ConfigureAwait(false);
        return this.mapper.Map<BulkWriteResponse>(request);
    }

    /// <summary>
    /// Reads one item through its definition and reports the value, the definition's data type and
    /// the read's error code, echoing the request's item handle.
    /// </summary>
    public override async Task<ItemReadResponse> ReadItem(ItemReadRequest request, ServerCallContext context)
    {
        GetChannel(request.Client, request.HandleChannel, out var channel);
        var def = channel.ItemCache.GetDefinition(this.mapper.Map<Handles.ItemHandle>(request.HandleItem));
        var val = await def.ReadValueAsync().ConfigureAwait(false);
        return new()
        {
            DataType = this.mapper.Map<Rpc.ItemDataType>(def.Info.DataType),
            HandleItem = request.HandleItem,
            Value = this.mapper.Map<Rpc.Value>(val.Value),
            Error = val.Error.Value
        };
    }
    
    /// <summary>
    /// Same read as ReadItem, but the definition is looked up by definition handle instead of item
    /// handle.
    /// </summary>
    public override async Task<ItemDefinitionReadResponse> ReadItemDefinition(ItemDefinitionReadRequest request, ServerCallContext context)
    {
        GetChannel(request.Client, request.HandleChannel, out var channel);
        var def = channel.ItemCache.GetDefinition(this.mapper.Map<Handles.ItemDefinitionHandle>(request.HandleItem));
        var val = await def.ReadValueAsync().ConfigureAwait(false);
        return new()
        {
            DataType = this.mapper.Map<Rpc.ItemDataType>(def.Info.DataType),
            HandleItem = request.HandleItem,
            Value = this.mapper.Map<Rpc.Value>(val.Value),
            Error = val.Error.Value
        };
    }
    
    /// <summary>
    /// Writes the mapped value with the requested data type through the item's definition; the
    /// response is mapped from the request and carries no read-back value.
    /// </summary>
    public override async Task<ItemWriteResponse> WriteItem(ItemWriteRequest request, ServerCallContext context)
    {
        GetChannel(request.Client, request.HandleChannel, out var channel);
        var item = channel.ItemCache.GetDefinition(this.mapper.Map<Handles.ItemHandle>(request.HandleItem));
        await item.WriteValueAsync(this.mapper.Map<Handles.ItemDataType>(request.DataType), this.mapper.Map<object>(request.Value)).ConfigureAwait(false);

        return this.mapper.Map<ItemWriteResponse>(request);
    }
    
    /// <summary>
    /// Like WriteItem, but the definition is looked up by definition handle.
    /// </summary>
    public override async Task<ItemDefinitionWriteResponse> WriteItemDefinition(ItemDefinitionWriteRequest request, ServerCallContext context)
    {
        GetChannel(request.Client, request.HandleChannel, out var channel);
        var item = channel.ItemCache.GetDefinition(this.mapper.Map<Handles.ItemDefinitionHandle>(request.HandleItem));
        await item.WriteValueAsync(this.mapper.Map<Handles.ItemDataType>(request.DataType), this.mapper.Map<object>(request.Value)).ConfigureAwait(false);
        return this.mapper.Map<ItemDefinitionWriteResponse>(request);
    }
}
