// Written from its callers in this part (the adapter, its connections and item definitions; the
// class is in no part): the channel of one OPC UA client implementation. Opening it initialises the
// client (which may refuse, e.g. without a licence); connections, items, reads and writes go to the
// connection each item belongs to, and the client's data changes are handed to the adapter.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.OpcUaClient.Contracts;

namespace Lanrovel.Adapters.Communication.OpcUa
{
    public class OpcUaChannel : IChannel
    {
        private readonly CommunicationAdapterOpcUa adapter;
        private readonly ICertificatesProvider certificatesProvider;
        private readonly List<OpcUaConnection> connections = new List<OpcUaConnection>();
        private readonly Dictionary<uint, OpcUaItem> itemsByServerHandle = new Dictionary<uint, OpcUaItem>();
        private int lastClientHandle;

        /// <summary>The error of the last scan of this channel; the identification list shows its message.</summary>
        public Lanrovel.OpcUaClient.Errors.OpcUaError ScanErrorObject { get; set; }

        public OpcUaChannel(CommunicationAdapterOpcUa adapter, string clientType, IOpcUaAdapterClient client, ICertificatesProvider certificatesProvider)
        {
            this.adapter = adapter;
            this.certificatesProvider = certificatesProvider;
            this.UaClientInterface = client;
            this.Id = clientType + ":" + client.Name;
            this.Name = client.Name;
        }

        /// <summary>The OPC UA client implementation that serves this channel.</summary>
        public IOpcUaAdapterClient UaClientInterface { get; }

        public ICommunicationAdapter CommunicationAdapter => this.adapter;

        public string Id { get; }

        public string Name { get; }

        public bool IsOpen { get; private set; }

        public string ScanPath { get; set; }

        public bool IsOperational => this.IsOpen;

        /// <summary>The connections log on to their servers (see OpcUaConnection.Credentials).</summary>
        public bool RequiresAuthentication => true;

        public UserIdentity UserIdentity { get; set; }

        public Credentials DefaultCredentials => null;

        public event EventHandler<CertificateArgs> CertificateValidating;

        /// <summary>Initialises the client with the adapter's company and application names.</summary>
        /// <exception cref="InvalidOperationException">The client could not be initialised.</exception>
        public void Connect()
        {
            if (this.IsOpen)
            {
                return;
            }

            if (!this.UaClientInterface.InitUaClient(this.adapter.CompanyKey, this.adapter.ApplicationName, this.certificatesProvider))
            {
                throw new InvalidOperationException("The OPC UA client '" + this.Name + "' could not be initialised.");
            }

            this.UaClientInterface.MonitorItemChanged += this.OnMonitorItemChanged;
            this.IsOpen = true;
        }

        /// <summary>Closes the channel's connections and releases the client.</summary>
        public void Disconnect()
        {
            lock (this.connections)
            {
                foreach (OpcUaConnection connection in this.connections.Where(c => c.IsOpen))
                {
                    connection.Close();
                }

                this.connections.Clear();
            }

            lock (this.itemsByServerHandle)
            {
                this.itemsByServerHandle.Clear();
            }

            if (this.IsOpen)
            {
                this.UaClientInterface.MonitorItemChanged -= this.OnMonitorItemChanged;
                this.UaClientInterface.DeInitUaClient();
                this.IsOpen = false;
            }
        }

        public void SuspendUpdates()
        {
            foreach (OpcUaConnection connection in this.OpenConnections())
            {
                this.UaClientInterface.SuspendDataChange(connection.Id);
            }
        }

        public void ResumeDataChange()
        {
            foreach (OpcUaConnection connection in this.OpenConnections())
            {
                this.UaClientInterface.ResumedDataChange(connection.Id);
            }
        }

        private List<OpcUaConnection> OpenConnections()
        {
            lock (this.connections)
            {
                return this.connections.Where(c => c.IsOpen).ToList();
            }
        }

        /// <summary>The devices found behind the gateway at the address: one connection per slave the client reports.</summary>
        public ReadOnlyCollection<IConnection> GetAvailableConnections(string ipcPath)
        {
            var found = new List<IConnection>();
            if (!this.IsOpen || string.IsNullOrEmpty(this.UaClientInterface.ConnectServer(ipcPath)))
            {
                return new ReadOnlyCollection<IConnection>(found);
            }

            ScanResult scanResult = this.UaClientInterface.GetConnectedEcatConnectionIds(ipcPath, null, null);
            if (scanResult != null && scanResult.Succeeded)
            {
                foreach (EtherCATSlaveInfo info in scanResult.Infos)
                {
                    found.Add(this.CreateConnection(new OpcUaConnectionSettings(info.ConnectionId)));
                }
            }

            return new ReadOnlyCollection<IConnection>(found);
        }

        public OpcUaConnection CreateConnection(OpcUaConnectionSettings connectionSettings)
        {
            var connection = new OpcUaConnection(this, connectionSettings);
            lock (this.connections)
            {
                this.connections.Add(connection);
            }

            return connection;
        }

        /// <summary>A new client handle for an item definition of this channel.</summary>
        public int GetClientHandle() => Interlocked.Increment(ref this.lastClientHandle);

        /// <summary>Subscribes the definitions on their connections; each added one becomes an item known by its server handle.</summary>
        public IList<IResult<IItemDefinition, IItem>> AddItems(IList<OpcUaItemDefinition> itemDefinitions)
        {
            var results = new List<IResult<IItemDefinition, IItem>>();
            foreach (var byConnection in itemDefinitions.GroupBy(d => d.OpcUaConnection))
            {
                foreach (IResult<OpcUaItemDefinition, AddNodeResult> added in byConnection.Key.AddItems(byConnection.ToList()))
                {
                    if (added.ResultObject == null || added.ResultObject.Error)
                    {
                        results.Add(new Result<IItemDefinition, IItem>(added.ContextObject, null, "Could not add the item."));
                        continue;
                    }

                    var item = new OpcUaItem(added.ContextObject, added.ResultObject.ServerHandle);
                    lock (this.itemsByServerHandle)
                    {
                        this.itemsByServerHandle[item.ServerHandle] = item;
                    }

                    results.Add(new Result<IItemDefinition, IItem>(added.ContextObject, item));
                }
            }

            return results;
        }

        public IList<IResult<IItem, bool>> RemoveItems(IList<OpcUaItem> items)
        {
            var results = new List<IResult<IItem, bool>>();
            foreach (var byConnection in items.GroupBy(i => i.OpcUaConnection))
            {
                var itemsOfConnection = byConnection.ToList();
                IList<bool> removed = byConnection.Key.RemoveItems(itemsOfConnection);
                for (int i = 0; i < itemsOfConnection.Count; i++)
                {
                    bool success = removed != null && i < removed.Count && removed[i];
                    if (success)
                    {
                        lock (this.itemsByServerHandle)
                        {
                            this.itemsByServerHandle.Remove(itemsOfConnection[i].ServerHandle);
                        }
                    }

                    results.Add(new Result<IItem, bool>(itemsOfConnection[i], success));
                }
            }

            return results;
        }

        public IList<ReadResult> Read(IList<OpcUaItemDefinition> itemDefinitions) =>
            itemDefinitions.GroupBy(d => d.OpcUaConnection).SelectMany(g => g.Key.Read(g.ToList())).ToList();

        public object Read(OpcUaItem item) => item.OpcUaConnection.Read(item);

        public IList<ReadResult> Read(IList<OpcUaItem> items) =>
            items.GroupBy(i => i.OpcUaConnection).SelectMany(g => g.Key.Read(g.Select(i => i.ServerHandle).ToList())).ToList();

        public IList<WriteResult> Write(IDictionary<OpcUaItemDefinition, object> itemDefinitionsWithValue) =>
            itemDefinitionsWithValue.GroupBy(kv => kv.Key.OpcUaConnection)
                .SelectMany(g => g.Key.Write(g.ToDictionary(kv => kv.Key, kv => kv.Value))).ToList();

        public IList<WriteResult> Write(IDictionary<OpcUaItem, object> itemsWithValue) =>
            itemsWithValue.GroupBy(kv => kv.Key.OpcUaConnection)
                .SelectMany(g => g.Key.Write(g.ToDictionary(kv => kv.Key.ServerHandle, kv => kv.Value))).ToList();

        /// <summary>A data change of the client goes to the adapter as the change of the item of that server handle.</summary>
        private void OnMonitorItemChanged(object sender, MonitoringEvent e)
        {
            OpcUaItem item;
            lock (this.itemsByServerHandle)
            {
                if (!this.itemsByServerHandle.TryGetValue(e.ServerHandle, out item))
                {
                    return;
                }
            }

            var result = e.HasError ? new Result<IItem, object>(item, null, e.Value) : new Result<IItem, object>(item, e.Value);
            this.adapter.DataChanged(new OnDataChangeEventArgs(this, new ReadOnlyCollection<IResult<IItem, object>>(new List<IResult<IItem, object>> { result })));
        }
    }
}
