/*
 * Maintains one driver channel on a remote monitoring service and turns its polled parameter
 * updates into data-change events for the owning adapter. Open asks the service for a channel
 * handle, then a monitoring-group handle, and then starts a worker thread; Close stops that thread
 * and releases the group, the connections and the channel in that order. Scan, ScanExtended and
 * CreateConnection fill a dictionary of connection objects keyed by id. CreateItem and CreateItems
 * register monitored parameters, and the worker thread polls their values every 250 ms and maps
 * them back to items by monitoring handle. The item list is shared between caller threads and the
 * worker thread and is guarded by a lock on the list itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

using Lanrovel.Engineering;
using Lanrovel.Engineering.Communication.Contracts;
using Lanrovel.Engineering.Communication.Contracts.Model;

using Lanrovel.Adapters.Communication.SOLTANO.ServiceReference;

namespace Lanrovel.Adapters.Communication.SOLTANO
{

    /// <summary>
    /// Channel implementation that forwards every operation to the adapter's Service proxy and
    /// passes ClientHandle plus its own channel or group handle with each request.
    /// </summary>
    public class ChannelSoltano : IChannel2
    {
        /// <summary>
        /// Error codes and class compared by ConcatMonitoringResult and by the update loop to
        /// decide whether collected values are published.
        /// </summary>
        private const uint ErrorCodeNone = 0;
        private const uint ErrorCodeConnectionGlx = 0xDDE00002;
        private const uint ErrorCodeConnectionDmd = 0xDDE0000E;
        private const uint ErrorClassEasy400 = 0x1000;

        private readonly ITracing tracing;
        /// <summary>
        /// Created and started by Open; Close waits for it to finish after clearing IsOpen.
        /// </summary>
        private Thread updateThread;

        /// <summary>
        ///  mapping from pre-configured id's to names, the names are used by the ccManager in the device-details context menu
        /// </summary>

        Dictionary<string, string> channelIdToName = new Dictionary<string, string>
        {
            { "{BEFE7F49-8639-4348-9156-5BD41CA3ED25}", "EASY USB" },
            { "{4E5C5AE5-363F-48A2-8EBB-C0B12BE286BA}", "EASY TCP/IP" },
            { "{9C4DFAE0-AD00-48DE-8CAD-741CD7D8ED21}", "SOLTANO.Simulation" }
        };

        /// <summary>
        /// Connection objects keyed by connection id. Scan and CreateConnection add entries, and
        /// nothing in this class removes them, so a repeated scan reuses the existing objects.
        /// </summary>
        private readonly Dictionary<string, ConnectionSoltano> connections = new Dictionary<string, ConnectionSoltano>();
        /// <summary>
        /// Items known to this channel, including inactive ones that have no monitoring handle.
        /// Every access is made under lock(items), and the worker thread reads it through the Items
        /// snapshot.
        /// </summary>
        private readonly List<ItemSoltano> items = new List<ItemSoltano>();


        /// <summary>
        /// Stores the adapter twice, once as the interface and once as the concrete type, because
        /// the concrete type supplies Service, ClientHandle and the event helpers used throughout
        /// this class.
        /// </summary>
        public ChannelSoltano(CommunicationAdapterSoltano communicationAdapter, string driverId)
        {
            tracing = SystemManager.GetTracing(this);
            CommunicationAdapterSoltano = communicationAdapter;
            CommunicationAdapter = communicationAdapter;
            Id = driverId;

            // A driver id found in channelIdToName gets its display name; any other id is used as
            // the name unchanged.
            if (channelIdToName.ContainsKey(driverId))
            {
                channelIdToName.TryGetValue(driverId, out string name);
                Name = name;
            }
            else
            {
                Name = driverId;
            }

            // The channel starts closed but operational; the update loop needs both flags true to
            // keep running.
            IsOpen = false;
            IsOperational = true;
        }

        public ICommunicationAdapter CommunicationAdapter { get; }

        public string Id { get; }
        public string Name { get; }
        public bool IsOpen { get; private set; }
        public string ScanPath { get; set; }
        public bool IsOperational { get; private set; }

        public bool RequiresAuthentication => false;

        public UserIdentity UserIdentity { get; set; }

        public Credentials DefaultCredentials => null;

        public event EventHandler<CertificateArgs> CertificateValidating;

        public LoginMode SupportedLoginModes => LoginMode.Password | LoginMode.Certificate;

        public CommunicationAdapterSoltano CommunicationAdapterSoltano { get; }

        /// <summary>
        /// Read from the adapter on every access, so every request carries the adapter's current
        /// client handle.
        /// </summary>
        public uint ClientHandle
        {
            get
            {
                return CommunicationAdapterSoltano.ClientHandle;
            }
        }

        /// <summary>
        /// Channel handle returned by OpenChannel; Close sets it back to 0.
        /// </summary>
        public uint Handle { get; private set; }

        /// <summary>
        /// Opening an already open channel does nothing. Any service failure is logged and rethrown
        /// as a plain Exception carrying only a short message, so callers see the failing step but
        /// not the inner exception.
        /// </summary>
        public void Open()
        {
            if (IsOpen)
            {
                return;
            }

            tracing.EnterMethod(Id);
            tracing.Debug("enter, " + Id);

            // Set before the worker thread starts because the loop exits as soon as IsOpen reads
            // false.
            IsOpen = true;

            OpenChannelRequest r = new OpenChannelRequest
            {
                HandleClient = ClientHandle,
                IdDriver = Id
            };


            HandleResult result;
            CreateMonitoringGroupRequest rQ;
            HandleResult resultCreate;

            // Open channel

            try
            {
                // After each successful service call this class sets the adapter's
                // RefreshLifetimeEvent; the same pattern repeats in every method below.
                result = CommunicationAdapterSoltano.Service.OpenChannel(r);
                CommunicationAdapterSoltano.RefreshLifetimeEvent.Set();
            }
            catch (Exception ex)
            {
                tracing.Error(string.Format("OpenChannel Exception - {0} {1} {2}",  Id, Environment.NewLine, ex));
                throw new Exception("Error in OpenChannel");
            }

            // A reply that arrives but reports failure is treated the same as a transport
            // exception, and its error code is traced first.
            if (!result.Success)
            {
                tracing.Error(string.Format("abort on OpenChannel error- {0}, {1}",  Id, result.Error.ErrorCode));
                throw new Exception("Error in OpenChannel");
            }

            // Must be stored before the group is created, because later requests such as Scan and
            // CloseChannel pass this handle.
            Handle = result.Handle;

            // Create Monitoring Group

            rQ = new CreateMonitoringGroupRequest
            {

                HandleClient = ClientHandle,
                RefreshTime = 0
            };

            try
            {
                resultCreate = CommunicationAdapterSoltano.Service.CreateMonitoringGroup(rQ);
                CommunicationAdapterSoltano.RefreshLifetimeEvent.Set();
            }
            catch (Exception ex)
            {
                tracing.Error(string.Format("CreateMonitoringGroup Exception - {0}{1}", Environment.NewLine, ex));
                throw new Exception("Error in CreateMonitoringGroup");
            }

            if (!resultCreate.Success)
            {
                tracing.Error(string.Format("abort on CreateMonitoringGroup error- {0} {1}",  Id, (resultCreate.Error.ErrorCode)));
                throw new Exception("Error in CreateMonitoringGroup");
            }

            // The group handle is assigned before the thread starts, so the first poll already
            // targets the new group; item and suspend/resume requests also depend on it.
            HandleGroup = resultCreate.Handle;

            // API requirement: Open a thread (EASY GLX: default refresh time = 250 ms)

            updateThread = new Thread(UpdateItemsThread);
            // A default Thread is a foreground thread, so it keeps running until IsOpen or
            // IsOperational turns false.
            updateThread.Start();

            tracing.LeaveMethod(Id, Handle, HandleGroup);
            tracing.Debug(string.Format("leave, {0} {1} , {2}", Id, Handle, HandleGroup));
        }

        /// <summary>
        /// Closes in reverse order of Open: the poll loop stops first, then the monitoring group,
        /// the connections and finally the channel. A failing step throws and skips the remaining
        /// steps.
        /// </summary>
        public void Close()
        {
            if (!IsOpen)
            {
                return;
            }

            tracing.EnterMethod(Id, HandleGroup);
            tracing.Debug(string.Format("enter, {0} {1}", Id, HandleGroup));

            IsOpen = false;
            // The loop checks IsOpen once per pass after a 250 ms sleep, so it usually ends
            // quickly; if it has not ended after 10 seconds, Close continues anyway.
            updateThread.Join(10000);

            CloseMonitoringGroupRequest rQ = new CloseMonitoringGroupRequest
            {
                HandleClient = ClientHandle,
                HandleGroup = HandleGroup
            };

            try
            {
                CommunicationAdapterSoltano.Service.CloseMonitoringGroup(rQ);
                CommunicationAdapterSoltano.RefreshLifetimeEvent.Set();
            }
            catch (Exception ex)
            {
                tracing.Error(string.Format("CloseMonitoringGroup Exception - {0}{1}{2}", HandleGroup, Environment.NewLine, ex));
                throw new Exception("Error in SOLTANO.CloseMonitoringGroup");
            }

            // Zero marks "no group", which turns SuspendDataChange and ResumeDataChange into
            // no-ops.
            HandleGroup = 0;

            // Each connection is closed but left in the dictionary, so a later Scan or
            // CreateConnection reuses the same objects.
            foreach (ConnectionSoltano c in Connections)
            {
                c.Close();
            }

            CloseChannelRequest r = new CloseChannelRequest
            {
                HandleClient = ClientHandle,
                HandleChannel = Handle
            };

            try
            {
                CommunicationAdapterSoltano.Service.CloseChannel(r);
                CommunicationAdapterSoltano.RefreshLifetimeEvent.Set();
            }
            catch (Exception ex)
            {
                tracing.Error(string.Format("CloseChannel Exception - {0}{1}{2}", Handle, Environment.NewLine, ex));
                throw new Exception("Error in SOLTANO.CloseChannel");
            }

            tracing.LeaveMethod(Id, Handle);
            tracing.Debug(string.Format("leave, {0} {1}", Id, Handle));

            // Cleared only after the leave trace, so the trace still shows the handle that was
            // closed.
            Handle = 0;
        }

        /// <summary>
        /// Fires FireChannelStateChanged only on a real transition; repeated calls with the same
        /// value are silent.
        /// </summary>
        private void SetChannelState(bool isOperational)
        {
            if (IsOperational == isOperational)
            {
                return; // no change, no need to fire event
            }


            IsOperational = isOperational;
            CommunicationAdapterSoltano.FireChannelStateChanged(this);
        }


        /// <summary>
        /// A live view of the dictionary values rather than a copy, so it reflects connections
        /// added afterwards.
        /// </summary>
        public ICollection<ConnectionSoltano> Connections => connections.Values;

        /// <summary>
        /// When the channel is closed, Scan logs an error and returns without throwing. Otherwise
        /// it asks the service for the available connection ids.
        /// </summary>
        public void Scan()
        {
            tracing.EnterMethod(Id, Handle);
            tracing.Debug(string.Format("enter, {0} {1}", Id, Handle));

            if (!IsOpen)
            {
                tracing.Error(string.Format("channel not open - {0}", Handle));
                return;
            }

            ScanRequest r = new ScanRequest
            {
                HandleClient = ClientHandle,
                HandleChannel = Handle,
                ConfigData = null
            };

            ScanResult result;

            try
            {
                result = CommunicationAdapterSoltano.Service.Scan(r);
                CommunicationAdapterSoltano.RefreshLifetimeEvent.Set();
            }
            catch (Exception ex)
            {
                tracing.Error(string.Format("Scan Exception - {0}{1}{2}", HandleGroup, Environment.NewLine, ex));
                throw new Exception("Error in SOLTANO.Scan");
            }

            // Only ids not yet known are added. Ids missing from this scan keep their existing
            // objects.
            foreach (string device in result.AvailableConnections)
            {
                if (!connections.ContainsKey(device))
                {
                    connections.Add(device, new ConnectionSoltano(this, device));
                }
            }

            tracing.LeaveMethod(Id, Handle, result.AvailableConnections.Length);
            tracing.Info(string.Format("leave, {0}, {1}, {2}", Id, Handle, result.AvailableConnections.Length));
        }

        /// <summary>
        /// Returns one property dictionary per device found. When the channel is closed it returns
        /// an empty collection rather than throwing.
        /// </summary>
        public System.Collections.ObjectModel.Collection<IDictionary<string, object>> ScanExtended()
        {
            tracing.EnterMethod(Id, Handle);
            tracing.Debug(string.Format("enter, {0}{1}", Id, Handle));

            System.Collections.ObjectModel.Collection<IDictionary<string, object>> list = new System.Collections.ObjectModel.Collection<IDictionary<string, object>>() { };
            if (!IsOpen)
            {
                tracing.Error(string.Format("channel not open - {0}", Handle));
                return list;
            }

            ScanRequest r = new ScanRequest
            {
                HandleClient = ClientHandle,
                HandleChannel = Handle,
                ConfigData = null
            };

            ScanResultExtended result;

            try
            {
                result = CommunicationAdapterSoltano.Service.ScanExtended(r);
                CommunicationAdapterSoltano.RefreshLifetimeEvent.Set();
            }
            catch (Exception ex)
            {
                tracing.Error(string.Format("ScanExtended Exception - {0}{1}{2}", HandleGroup, Environment.NewLine, ex));
                throw new Exception("Error in SOLTANO.ScanExtended");
            }

            // One-based device counter, used only to label the trace lines for each entry.
            int count = 0;
            foreach (ScanResultEntry x in result.Entries)
            {
                count++;
                // The service's dictionary is added as-is, without a copy.
                list.Add(x.Items);

                // trace

                foreach (string s in x.Items.Keys)
                {
                    tracing.Debug(string.Format("device {0} item: {1}, {2}", count, s, x.Items[s]));
                }
            }

            tracing.LeaveMethod(Id, Handle, list.Count);
            tracing.Info(string.Format("leave, {0}, {1}, {2}", Id, Handle, list.Count));

            return list;
        }

        /// <summary>
        /// DEVICE CONNECTION CAN GET CHANGED 
        /// </summary>
        public bool ConfigureDevice(IDictionary<string, object> configureRequest)
        {
            // Traces every request key and value before checking IsOpen. It returns false when the
            // channel is closed or the server reports failure, and throws only when the service
            // call itself fails.
            tracing.EnterMethod(Id, Handle, configureRequest.Count);
            tracing.Debug(string.Format("enter, {0}, {1}, {2}", Id, Handle, configureRequest.Count));

            foreach (string s in configureRequest.Keys)
            {
                tracing.Debug(string.Format("item: {0}, {1}", s, configureRequest[s]));
            }


            if (!IsOpen)
            {
                tracing.Error(string.Format("channel not open - {0}", Handle));
                return false;
            }

            // ConfigData gets a new dictionary built from the caller's request, so later changes
            // to the caller's dictionary do not affect the request object.
            ConfigureDeviceRequest r = new ConfigureDeviceRequest
            {
                HandleClient = ClientHandle,
                HandleChannel = Handle,
                ConfigData = new Dictionary<string, object>(configureRequest)
            };

            ServerResult rs;

            try
            {
                rs = CommunicationAdapterSoltano.Service.ConfigureDevice(r);
                CommunicationAdapterSoltano.RefreshLifetimeEvent.Set();
            }
            catch (Exception ex)
            {
                tracing.Error(string.Format("ConfigureDevice Exception - {0}{1}{2}", HandleGroup, Environment.NewLine, ex));
                throw new Exception("Error in SOLTANO.ConfigureDevice");
            }

            tracing.LeaveMethod(Id, Handle, rs.Error.ErrorCode);
            tracing.Info(string.Format("leave, {0}, {1}, {2}", Id, Handle, rs.Error.ErrorCode));

            return rs.Success;
        }

        /// <summary>
        /// Get-or-create: an existing connection with the same id is returned as the same instance.
        /// Only a new one is constructed and stored.
        /// </summary>
        public ConnectionSoltano CreateConnection(string idConnection)
        {
            tracing.EnterMethod(idConnection);

            if (connections.TryGetValue(idConnection, out ConnectionSoltano connectionId))
            {
                return connectionId;
            }

            connectionId = new ConnectionSoltano(this, idConnection);
            connections.Add(idConnection, connectionId);

            tracing.LeaveMethod();

            return connectionId;
        }

        /// <summary>
        ///  Can be used to change the device behind the connection. Therefore it must simply create new ConnectionSoltano objects, because the connection handling is done in the driver.
        /// </summary>
        public IEnumerable<ConnectionSoltano> CreateMultiConnections(IEnumerable<string> connectionIds)
        {
            // The input is copied into a list once before the loop. A repeated id yields the same
            // ConnectionSoltano object twice in the result.
            tracing.EnterMethod(connectionIds);
            List<string> ids = new List<string>(connectionIds);

            List<ConnectionSoltano> multiConnections = new List<ConnectionSoltano>();
            foreach (string connectionID in ids)
            {
                ConnectionSoltano connection = CreateConnection(connectionID);
                multiConnections.Add(connection);
            }

            tracing.LeaveMethod();
            return multiConnections;
        }


        /// <summary>
        /// Linear search over the current connections; returns the first whose Handle matches, or
        /// null if none does.
        /// </summary>
        public ConnectionSoltano GetConnectionByHandle(uint connectionHandle)
        {
            tracing.EnterMethod(connectionHandle);

            foreach (ConnectionSoltano connection in Connections)
            {
                if (connection.Handle == connectionHandle)
                {
                    tracing.LeaveMethod(connection.Handle);
                    return connection;
                }
            }

            return null;
        }

        /// <summary>
        /// Same linear search keyed by Id; returns null when nothing matches.
        /// </summary>
        public ConnectionSoltano GetConnectionById(string connectionId)
        {
            tracing.EnterMethod(connectionId);

            foreach (var connection in Connections)
            {
                if (connection.Id == connectionId)
                {
                    tracing.LeaveMethod(connection.Id);
                    return connection;
                }
            }

            return null;
        }

        /// <summary>
        /// Copy taken under the lock, so the worker thread can iterate while other threads add or
        /// remove items.
        /// </summary>
        private List<ItemSoltano> Items
        {
            get
            {
                lock (items)
                {
                    return new List<ItemSoltano>(items);
                }
            }
        }

        /// <summary>
        /// The item enters the list even when inactive. Only an active definition is registered
        /// with the service, and its returned handle becomes MonitoringHandle. Inactive items keep
        /// the default handle, which the update loop does not match with any update.
        /// </summary>
        public IItem CreateItem(ItemDefinitionSoltano itemDefinition)
        {
            lock (items)
            {
                tracing.EnterMethod(Id, HandleGroup, itemDefinition.Id, itemDefinition.IsActive, items.Count);
                tracing.Debug(string.Format("enter, {0}, {1}, {2}, {3}, {4}", Id, HandleGroup, itemDefinition.Id, itemDefinition.IsActive, items.Count));

                ItemSoltano item = new ItemSoltano(itemDefinition);

                items.Add(item);

                if (itemDefinition.IsActive)
                {
                    AddMonitoringParameterRequest rQ = new AddMonitoringParameterRequest
                    {
                        HandleClient = ClientHandle,
                        HandleGroup = HandleGroup,
                        MonitoringParameter = itemDefinition.ServiceParameter
                    };

                    HandleResult handle;

                    try
                    {
                        handle = CommunicationAdapterSoltano.Service.AddMonitoringParameter(rQ);
                        CommunicationAdapterSoltano.RefreshLifetimeEvent.Set();
                    }
                    catch (Exception ex)
                    {
                        string paramInfo = "Item:" + itemDefinition.ServiceParameter.HandleConnection + "/pari" + itemDefinition.ServiceParameter.Index + "s" + itemDefinition.ServiceParameter.SubIndex + "d" + itemDefinition.ServiceParameter.DataType;
                        tracing.Error(string.Format("AddMonitoringParameter Exception - {0}{1}{2}{3}", HandleGroup, paramInfo, Environment.NewLine, ex));
                        throw new Exception("Error in SOLTANO.AddMonitoringParameter");
                    }


                    item.MonitoringHandle = handle.Handle;

                    tracing.LeaveMethod(Id, HandleGroup, itemDefinition.Id, item.MonitoringHandle, items.Count);
                    tracing.Info(string.Format("leave, {0}, {1}, {2}, {3}, {4}", Id, HandleGroup, itemDefinition.Id, item.MonitoringHandle, items.Count));
                }

                return item;
            }
        }

        /// <summary>
        /// Matches a server result to a requested parameter by value on four fields:
        /// HandleConnection, Index, SubIndex and DataType. CreateItems relies on this because the
        /// result carries its own Parameter object.
        /// </summary>
        private static Boolean AreIdenticalParameters(Parameter p1, Parameter p2)
        {
            if (p1.HandleConnection != p2.HandleConnection)
            {
                return false;                // required
            }

            if (p1.Index != p2.Index)
            {
                return false;                // required
            }

            if (p1.SubIndex != p2.SubIndex)
            {
                return false;
            }

            if (p1.DataType != p2.DataType)
            {
                return false;
            }

            return true;
        }


        /// <summary>
        /// Registers all active definitions in one batch request; inactive ones are stored and
        /// reported right away. Each definition must be an ItemDefinitionSoltano, or the cast
        /// throws InvalidCastException.
        /// </summary>
        public List<IResult<IItemDefinition, ItemSoltano>> CreateItems(List<IItemDefinition> itemDefinitions)
        {
            lock (items)
            {
                List<IResult<IItemDefinition, ItemSoltano>> results = new List<IResult<IItemDefinition, ItemSoltano>>();
                Dictionary<Parameter, ItemSoltano> newItems = new Dictionary<Parameter, ItemSoltano>(0);

                tracing.EnterMethod(Id, HandleGroup, itemDefinitions.Count, items.Count);
                tracing.Debug(string.Format("enter, {0}, {1}, {2}, {3}", Id, HandleGroup, itemDefinitions.Count, items.Count));

                foreach (IItemDefinition definition in itemDefinitions)
                {
                    tracing.Debug(string.Format("item, {0}, {1}, {2}, {3}", Id, HandleGroup, definition.Id, definition.IsActive));
                    var itemDefinitionSoltano = (ItemDefinitionSoltano)definition;
                    ItemSoltano itemMemory = new ItemSoltano(itemDefinitionSoltano);

                    if (definition.IsActive)
                    {
                        // Keyed by the service parameter. Dictionary.Add throws if a key equal to
                        // an existing one is added, which aborts the whole batch before any
                        // request is sent.
                        newItems.Add(itemDefinitionSoltano.ServiceParameter, itemMemory);
                    }
                    else
                    {
                        items.Add(itemMemory);
                        results.Add(new Result<IItemDefinition, ItemSoltano>(definition, itemMemory));
                    }
                }


                // The batch request is sent even when no definition was active; in that case the
                // array is empty.
                Parameter[] parameters = newItems.Keys.ToArray();

                // request
                AddMonitoringParametersRequest rQ = new AddMonitoringParametersRequest
                {
                    HandleClient = ClientHandle,
                    HandleGroup = HandleGroup,
                    MonitoringParameters = parameters
                };

                AddMonitoringParametersResult handle;
                try
                {
                    handle = CommunicationAdapterSoltano.Service.AddMonitoringParameters(rQ);
                    CommunicationAdapterSoltano.RefreshLifetimeEvent.Set();
                }
                catch (Exception ex)
                {
                    tracing.Error(string.Format("AddMonitoringParameters Exception - {0}, {1}{2}{3}", HandleGroup, newItems.Count, Environment.NewLine, ex));
                    throw new Exception("Error in SOLTANO.AddMonitoringParameters");
                }

                try
                {
                    // find all successfully created monitoring items
                    foreach (Parameter p1 in newItems.Keys)
                    {
                        foreach (AddMonitoringParameterResult result in handle.AddResults)
                        {
                            if (AreIdenticalParameters(p1, result.Parameter))
                            {
                                var item = newItems[p1];
                                item.MonitoringHandle = result.Handle;
                                items.Add(item);
                                results.Add(new Result<IItemDefinition, ItemSoltano>(item.ItemDefinitionSoltano, item));
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    tracing.Error(e.ToString());
                    throw;
                }

                tracing.LeaveMethod(Id, HandleGroup, itemDefinitions.Count, newItems.Count, items.Count);
                tracing.Info(string.Format("leave, {0}, {1}, {2}, {3}, {4}", Id, HandleGroup, itemDefinitions.Count, newItems.Count, items.Count));
                return results;
            }
        }

        /// <summary>
        /// Removes the item from the list first. Only an item with a nonzero MonitoringHandle is
        /// also unregistered on the service, and its handle is then reset to 0.
        /// </summary>
        public void RemoveItem(ItemSoltano item)
        {
            lock (items)
            {
                tracing.EnterMethod(item.Id, items.Count);
                tracing.Debug(string.Format("enter, {0}, {1}", item.Id, items.Count));


                items.Remove(item);


                if (item.MonitoringHandle != 0)
                {
                    RemoveMonitoringParameterRequest rQ = new RemoveMonitoringParameterRequest
                    {
                        HandleClient = ClientHandle,
                        HandleGroup = HandleGroup,
                        HandleMonitoringParameter = item.MonitoringHandle
                    };

                    try
                    {
                        CommunicationAdapterSoltano.Service.RemoveMonitoringParameter(rQ);
                        CommunicationAdapterSoltano.RefreshLifetimeEvent.Set();
                    }
                    catch (Exception ex)
                    {
                        string paramInfo = "Item:" + item.ItemDefinitionSoltano.ServiceParameter.HandleConnection + "/pari" + item.ItemDefinitionSoltano.ServiceParameter.Index + "s" + item.ItemDefinitionSoltano.ServiceParameter.SubIndex + "d" + item.ItemDefinitionSoltano.ServiceParameter.DataType + " ";
                        tracing.Error(string.Format("RemoveMonitoringParameter Exception -{0}{1}{2}{3}", HandleGroup, paramInfo, Environment.NewLine, ex));
                        throw new Exception("Error in SOLTANO.RemoveMonitoringParameter");
                    }

                    items.Remove(item);

                    item.MonitoringHandle = 0;

                    tracing.LeaveMethod(items.Count);
                    tracing.Info(string.Format("leave, {0}", items.Count));
                }
            }
        }

        /// <summary>
        /// Sends all handles, zero ones included, in one request, and casts each IItem to
        /// ItemSoltano. Per-item outcomes come from matching RemoveResults handles against
        /// MonitoringHandle.
        /// </summary>
        public ReadOnlyCollection<IResult<IItem, bool>> RemoveItems(List<IItem> itemsToRemove)
        {
            lock (items)
            {
                tracing.EnterMethod(itemsToRemove.Count, items.Count);
                tracing.Debug(string.Format("enter, {0}, {1}", itemsToRemove.Count, items.Count));


                List<uint> handles = new List<uint>();

                foreach (IItem i in itemsToRemove)
                {
                    tracing.Debug(string.Format("item, {0}, {1}", i.Id, ((ItemSoltano)i).MonitoringHandle));
                    handles.Add(((ItemSoltano)i).MonitoringHandle);
                }


                RemoveMonitoringParametersRequest rQ = new RemoveMonitoringParametersRequest
                {
                    HandleClient = ClientHandle,
                    HandleGroup = HandleGroup,
                    HandleMonitoringParameters = handles.ToArray()
                };

                RemoveMonitoringParametersResult handle;
                try
                {
                    // A transport failure traces the parameter of every item in the request and
                    // throws; no item is taken out of the list in that case.
                    handle = CommunicationAdapterSoltano.Service.RemoveMonitoringParameters(rQ);
                    CommunicationAdapterSoltano.RefreshLifetimeEvent.Set();
                }
                catch (Exception ex)
                {
                    tracing.Error(string.Format("RemoveMonitoringParameters Exception - {0}, {1}{2}{3}", HandleGroup, itemsToRemove.Count, Environment.NewLine, ex));
                    foreach (ItemSoltano itemRemoving in itemsToRemove)
                    {
                        tracing.Error("RemoveMonitoringParameters Exception - Item:{0}/pari{1}s{2}d{3}", itemRemoving.ItemDefinitionSoltano.ServiceParameter.HandleConnection, itemRemoving.ItemDefinitionSoltano.ServiceParameter.Index, itemRemoving.ItemDefinitionSoltano.ServiceParameter.SubIndex, itemRemoving.ItemDefinitionSoltano.ServiceParameter.DataType);
                    }

                    throw new Exception("Error in SOLTANO.RemoveMonitoringParameters");
                }

                List<IResult<IItem, bool>> results = new List<IResult<IItem, bool>>();
                // On overall success, an item leaves the list only when a result with its handle
                // comes back. That result is reported as true, with the server error attached when
                // that single removal failed.
                if (handle.Success)
                {
                    foreach (var item in itemsToRemove)
                    {
                        var itemSoltano = (ItemSoltano)item;
                        foreach (RemoveMonitoringParameterResult result in handle.RemoveResults)
                        {
                            if (result.Handle == itemSoltano.MonitoringHandle)
                            {
                                results.Add(new Result<IItem, bool>(item, true, result.Success ? null : (object)result.Error));
                                items.Remove(itemSoltano);
                            }
                        }

                        handles.Add(itemSoltano.MonitoringHandle);
                    }
                }
                else
                {
                    // On overall failure, every item is reported as false with the batch error and
                    // stays in the list.
                    foreach (var item in itemsToRemove)
                    {
                        results.Add(new Result<IItem, bool>(item, false, handle.Error));
                    }
                }

                tracing.LeaveMethod(handles.Count, items.Count);
                tracing.Info(string.Format("leave, {0}, {1}", handles.Count, items.Count));


                // Debug trace of the ids still registered after the removal.
                foreach (ItemSoltano item in items)
                {
                    tracing.Debug("items member, " + item.Id);
                }

                return new ReadOnlyCollection<IResult<IItem, bool>>(results);
            }
        }

        /// <summary>
        /// Monitoring-group handle from CreateMonitoringGroup; 0 means no group exists.
        /// </summary>
        private uint HandleGroup
        {
            get; set;
        }

        /// <summary>
        /// Diagnosis error, that is to remain. Sum of all packages can't be lost. In some cases the error
        /// has to be overwritten
        /// </summary>
        private void ConcatMonitoringResult(List<MonitoringParameterResult> totalResults, ref Error error, MonitoringResult newResult)
        {
            // while not all data are arrived, show the connection error

            if (totalResults.Count == 0)
            {
                // The first packet of a poll sets the overall error outright, even when that error
                // is none. Later packets change it only when they carry a nonzero code, so a clean
                // later packet never clears an earlier error.
                error = newResult.Error;
            }
            else
                // everything is fine (prev/new), do nothing (don't kill an existing error)
                // Session with key [x] is not active                 EC_CONNECTION_GLX
                // DMD does not respond (i.e. on main DMD)            EC_EM_CONNECTION_DMD

                if ((newResult.Error.ErrorCode != ErrorCodeNone))
                {
                    // Merge rule for later packets. Example: if the first packet carried
                    // ErrorCodeConnectionDmd and a later packet carries ErrorCodeConnectionGlx,
                    // the overall code stays ErrorCodeConnectionDmd and its class becomes
                    // ErrorClassEasy400. If a later packet carries ErrorCodeConnectionDmd or any
                    // other nonzero code, it replaces the whole overall error.
                    switch (newResult.Error.ErrorCode)
                    {


                        // When the overall code is already ErrorCodeConnectionGlx, it is left
                        // unchanged.
                        case ErrorCodeConnectionGlx:

                            // everything may be correct again
                            if (error.ErrorCode == ErrorCodeConnectionGlx)
                            {
                                break;
                            }
                            else
                                // Session with key [x] is not active

                                error.ErrorCode = ErrorCodeConnectionDmd;

                            error.ErrorClass = ErrorClassEasy400;
                            break;

                        case ErrorCodeConnectionDmd:

                            error = newResult.Error;    // DESTROY ANY EXISTING ERROR
                            break;

                        default:
                            error = newResult.Error;    // DESTROY ANY EXISTING ERROR
                            break;

                    }
                }

            // in each case, add the monitoring results 

            totalResults.AddRange(newResult.MonitoringResults);
        }


        /// <summary>
        ///  background thread to update all items
        /// </summary>
        private void UpdateItemsThread()
        {
            tracing.EnterMethod();

            // Runs until Close clears IsOpen or an unhandled exception in a pass marks the channel
            // non-operational. Each pass collects all pending packets, merges their errors and may
            // fire one data-change event.
            while (IsOpen && IsOperational)
            {
                try
                {
                    tracing.Info(string.Format("loop, {0}", HandleGroup));

                    GetMonitoringUpdatesRequest r = new GetMonitoringUpdatesRequest
                    {
                        HandleClient = ClientHandle,
                        HandleGroup = HandleGroup
                    };

                    // for the GLX extension, "data overrun" is only included in the WithOverrun methods
                    GetMonitoringUpdatesOverrunDataRequestWithPreRxItemsCnt rOverrun = new GetMonitoringUpdatesOverrunDataRequestWithPreRxItemsCnt()
                    {
                        HandleClient = r.HandleClient,
                        HandleGroup = r.HandleGroup,
                        PreRxItemsCnt = 0
                    };

                    // New accumulators for each pass, so values and errors never carry over from
                    // one poll to the next.
                    List<MonitoringParameterResult> monitoringResults = new List<MonitoringParameterResult>();
                    Error overallError = new Error();

                    // Preset to an empty result so the null check after the inner catch is valid
                    // even when the first request throws.
                    MonitoringResultWithOverrun monitoring = new MonitoringResultWithOverrun();

                    try
                    {
                        // the EASIE API does not allow a combination of GetMonitoringUpdates with GetMonitoringUpdatesOverrunData.
                        // The later one will replace the first one, so only the first monitoring message is returned, the other packets are lost
                        // After requesting the first packet you must iterate until DataOverrun=false, otherwise not all data is returned 
                        monitoring = CommunicationAdapterSoltano.Service.GetMonitoringUpdatesWithOverrun(r);
                        if (monitoring.MonitoringResults != null)
                        {
                            tracing.Info(string.Format("got, {0}, {1}", HandleGroup, monitoring.MonitoringResults.Length));
                            if (monitoring.MonitoringResults.Length != 0)
                            {
                                // An empty first reply skips the merge and the overrun loop,
                                // leaving monitoringResults empty, so nothing is fired in this
                                // pass.
                                ConcatMonitoringResult(monitoringResults, ref overallError, monitoring);

                                while (monitoring.DataOverrun)
                                {
                                    // PreRxItemsCnt holds the running count of values already
                                    // received. Example: packets of 100 and then 80 values send
                                    // 100 on the first overrun request and 180 on the second.
                                    rOverrun.PreRxItemsCnt += monitoring.MonitoringResults.Length;
                                    monitoring = CommunicationAdapterSoltano.Service.GetMonitoringUpdatesOverrunDataWithOverrun(rOverrun);
                                    tracing.Info(string.Format("got overrun, {0}, {1}", HandleGroup, monitoring.MonitoringResults.Length));
                                    ConcatMonitoringResult(monitoringResults, ref overallError, monitoring);
                                }
                            }
                        }

                        CommunicationAdapterSoltano.RefreshLifetimeEvent.Set();
                    }
                    catch (Exception ex)
                    {
                        tracing.Exception(ex);
                        tracing.Error(string.Format("GetMonitoringUpdates Exception - {0}{1}{2}", HandleGroup, Environment.NewLine, ex));
                        // A failure during collection marks the channel non-operational and
                        // discards partial values, so an incomplete set is never published.
                        SetChannelState(false);
                        monitoringResults.Clear();
                        // no further action - the core engine automatically closes the channel anyway
                    }

                    if (monitoring.MonitoringResults != null)
                    {
                        tracing.Info(string.Format("complete, {0}, {1}", HandleGroup, monitoring.MonitoringResults.Length));
                    }
                    else
                    {
                        tracing.Info(string.Format("no result, {0}", HandleGroup));
                    }

                    // Returns the state to operational after each pass that reached this point,
                    // including one that failed during collection, so the loop keeps polling.
                    SetChannelState(true);

                    var resetState = false;

                    // Publishing needs at least one value. The merged error then decides the
                    // outcome: ErrorCodeConnectionGlx suppresses the event for this pass, and
                    // none, ErrorCodeConnectionDmd or any other code lets it through.
                    if (monitoringResults.Count > 0)
                    {
                        switch (overallError.ErrorCode)
                        {
                            case ErrorCodeNone:
                                {
                                    resetState = true;
                                    break;
                                }

                            case ErrorCodeConnectionGlx:
                                {
                                    break;
                                }

                            case ErrorCodeConnectionDmd:
                                {
                                    resetState = true;
                                    break;
                                }

                            default:
                                {
                                    resetState = true;   // because it's not sure if there was an connection error
                                    break;
                                }
                        }

                        if (resetState)
                        {
                            var itemValues = new List<IResult<IItem, object>>();
                            // Each received value goes to the first item whose MonitoringHandle
                            // equals the value's handle. A value with no matching item is dropped
                            // silently.
                            foreach (MonitoringParameterResult itemValue in monitoringResults)
                            {
                                foreach (ItemSoltano item in Items)
                                {
                                    if (item.MonitoringHandle == itemValue.HandleMonitoringParameter)
                                    {
                                        // The raw value is converted by the item's definition, and
                                        // the adapter builds the per-value error object from the
                                        // same service result.
                                        itemValues.Add(new Result<IItem, object>(item, item.ItemDefinitionSoltano.ConvertDataType(itemValue.Value), CommunicationAdapterSoltano.GetErrorObject(itemValue)));
                                        break;
                                    }
                                }
                            }

                            // One event per pass carries every matched value together, in the
                            // order the packets arrived.
                            CommunicationAdapterSoltano.FireOnDataChange(this, itemValues);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // An exception outside the collection block marks the channel non-operational,
                    // so the loop ends after the following sleep.
                    tracing.Exception(ex);
                    SetChannelState(false);
                }

                tracing.LeaveMethod();
                // Fixed 250 ms pause between passes; it also limits how long Close usually waits
                // in Join.
                Thread.Sleep(250);
            }
        }


        /// <summary>
        /// Deactivates the monitoring group on the service, which is skipped when no group exists.
        /// Unlike the other service calls in this class, a failure is only logged and not rethrown.
        /// </summary>
        public void SuspendDataChange()
        {
            tracing.EnterMethod(Handle, HandleGroup);
            tracing.Debug(string.Format("enter {0} {1}", Handle, HandleGroup));

            if (HandleGroup != 0)
            {

                SetMonitoringGroupStateRequest rQ = new SetMonitoringGroupStateRequest
                {
                    HandleClient = ClientHandle,
                    HandleGroup = HandleGroup,
                    IsActive = false
                };

                try
                {
                    CommunicationAdapterSoltano.Service.SetMonitoringGroupState(rQ);
                    CommunicationAdapterSoltano.RefreshLifetimeEvent.Set();
                }
                catch (Exception ex)
                {
                    tracing.Error(string.Format("SetMonitoringGroupState Exception - {0} {1} {2}", HandleGroup, false, ex));
                }
            }

            tracing.LeaveMethod(Handle, HandleGroup);
            tracing.Debug(string.Format("leave {0} {1}", Handle, HandleGroup));

        }


        /// <summary>
        /// Mirror of SuspendDataChange that sets the group active again. It is skipped when
        /// HandleGroup is 0, and errors are only logged.
        /// </summary>
        public void ResumeDataChange()
        {
            tracing.EnterMethod(Handle, HandleGroup);
            tracing.Debug(string.Format("enter {0} {1}", Handle, HandleGroup));

            if (HandleGroup != 0)
            {

                SetMonitoringGroupStateRequest rQ = new SetMonitoringGroupStateRequest
                {
                    HandleClient = ClientHandle,
                    HandleGroup = HandleGroup,
                    IsActive = true
                };

                try
                {
                    CommunicationAdapterSoltano.Service.SetMonitoringGroupState(rQ);
                    CommunicationAdapterSoltano.RefreshLifetimeEvent.Set();
                }
                catch (Exception ex)
                {
                    tracing.Error(string.Format("SetMonitoringGroupState Exception - {0} {1} {2}", HandleGroup, true, ex));
                }
            }

            tracing.LeaveMethod(Handle, HandleGroup);
            tracing.Debug(string.Format("leave {0} {1}", Handle, HandleGroup));

        }


    }
}
