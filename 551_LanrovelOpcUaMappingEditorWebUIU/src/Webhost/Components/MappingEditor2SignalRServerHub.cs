/*
 * Relays backend change notifications to the browser connections that registered for a given
 * server id, over SignalR. A client connects with a ServerId query-string value, and OnConnected
 * records its connection id under that key in a static map that all hub instances share. The first
 * connection for a key triggers SubscribeBackendEvents, which attaches lambdas to the backend
 * query objects' events. Each handler reads the current connection list for its captured server id
 * and invokes a same-named or similar client method with the event arguments. OnDisconnected
 * removes the connection id from every list but keeps the key and the attached handlers.
 */
using Lanrovel.OpcUaMappingEditor.WebUI.Contracts;
using Lanrovel.OpcUaMappingEditor.WebUI.Contracts.Services;
using Lanrovel.OpcUaMappingEditor.WebUI.Contracts.ViewDataModel;
using Lanrovel.OpcUaMappingEditor.WebUI.UIBackEnd;
using Microsoft.AspNet.SignalR;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Web.Http.Cors;

namespace Webhost.Components
{
    /// <summary>
    /// Lets browser pages from the listed origin call the hub with any header and HTTP method.
    /// </summary>
    [EnableCors(origins: "http://localhost:3000", headers: "*", methods: "*")]
    public class MappingEditor2SignalRServerHub : Hub
    {
        /// <summary>
        /// Maps a server id to the connection ids listening for it. It is static because the map
        /// must outlive a single hub call. The lists inside are plain List instances that
        /// OnConnected and OnDisconnected change in place.
        /// </summary>
        static readonly ConcurrentDictionary<string, List<string>> BackendIdWithConnectionIdsMap = new ConcurrentDictionary<string, List<string>>();

        /// <summary>
        /// Returns the stored list for the id, or null when the id has no entry, because
        /// TryGetValue sets the out argument to its default on a miss. The list allocated on the
        /// first line is always replaced by that call.
        /// </summary>
        private List<string> GetConnectionIds(string serverId)
        {
            List<string> connectionIds = new List<string>();
            BackendIdWithConnectionIdsMap.TryGetValue(serverId, out connectionIds);
            return connectionIds;
        }

        private void OnModelStateUpdated(string serverId, BaseModelOperationEventArgs status)
        {
            List<string> connectionIds = GetConnectionIds(serverId);
            // Client methods are resolved dynamically by name at run time, so this exact spelling,
            // with its lowercase first letter, must match the handler the browser registers.
            // Renaming either side silently stops delivery.
            Clients.Clients(connectionIds).loadBaseModelFunctionCompleted(status);
        }

        private void OnModelVersionUpdated(string serverId, BaseModelOperationEventArgs status)
        {
            List<string> connectionIds = GetConnectionIds(serverId);
            Clients.Clients(connectionIds).ModelVersionUpdated(status);
        }

        private void OnMappingAdded(string serverId, NodeChangedEventArgs nodeChangedEventArgs)
        {
            List<string> connectionIds = GetConnectionIds(serverId);
            Clients.Clients(connectionIds).MappingAdded(nodeChangedEventArgs);
        }

        private void OnMappingStateChanged(string serverId, NodeChangedEventArgs nodeChangedEventArgs)
        {
            List<string> connectionIds = GetConnectionIds(serverId);
            Clients.Clients(connectionIds).MappingStateChanged(nodeChangedEventArgs);
        }

        private void OnMappingRemoved(string serverId, NodeChangedEventArgs nodeChangedEventArgs)
        {
            List<string> connectionIds = GetConnectionIds(serverId);
            Clients.Clients(connectionIds).MappingRemoved(nodeChangedEventArgs);
        }

        private void OnInstanceAdded(string serverId, NodeChangedEventArgs nodeChangedEventArgs)
        {
            List<string> connectionIds = GetConnectionIds(serverId);
            Clients.Clients(connectionIds).InstanceAdded(nodeChangedEventArgs);
        }

        private void OnInstanceEdited(string serverId, NodeChangedEventArgs nodeChangedEventArgs)
        {
            List<string> connectionIds = GetConnectionIds(serverId);
            Clients.Clients(connectionIds).InstanceEdited(nodeChangedEventArgs);
        }

        private void OnInstanceDeleted(string serverId, NodeChangedEventArgs nodeChangedEventArgs)
        {
            List<string> connectionIds = GetConnectionIds(serverId);
            Clients.Clients(connectionIds).InstanceDeleted(nodeChangedEventArgs);
        }

        private void OnEventTypeNotifierRemoved(string serverId, NodeChangedEventArgs nodeChangedEventArgs)
        {
            List<string> connectionIds = GetConnectionIds(serverId);
            Clients.Clients(connectionIds).EventTypeNotifierRemoved(nodeChangedEventArgs);
        }

        private void OnImportInformationModelOperationCompleted(string serverId, OperationResultEventArgs operationResultEventArgs)
        {
            List<string> connectionIds = GetConnectionIds(serverId);
            Clients.Clients(connectionIds).ImportInformationModelOperationCompleted(operationResultEventArgs);
        }

        private void OnExportInformationModelOperationCompleted(string serverId, OperationResultEventArgs operationResultEventArgs)
        {
            List<string> connectionIds = GetConnectionIds(serverId);
            Clients.Clients(connectionIds).ExportInformationModelOperationCompleted(operationResultEventArgs);
        }

        private void OnInfoModelSettingsChanged(string serverId, OperationResultEventArgs operationResultEventArgs)
        {
            List<string> connectionIds = GetConnectionIds(serverId);
            // The client method has a lowercase name that differs from this C# method's name. Keep
            // it aligned with the browser handler.
            Clients.Clients(connectionIds).onInfoModelSettingsChanged(operationResultEventArgs);
        }

        private void OnReferenceAdded(string serverId, NodeChangedEventArgs nodeChangedEventArgs)
        {
            List<string> connectionIds = GetConnectionIds(serverId);
            Clients.Clients(connectionIds).ReferenceAdded(nodeChangedEventArgs);
        }

        private void OnReferenceDeleted(string serverId, NodeChangedEventArgs nodeChangedEventArgs)
        {
            List<string> connectionIds = GetConnectionIds(serverId);
            Clients.Clients(connectionIds).ReferenceDeleted(nodeChangedEventArgs);
        }

        private void OnDataSourceChanged(string serverId, EventArgs eventArgs)
        {
            List<string> connectionIds = GetConnectionIds(serverId);
            Clients.Clients(connectionIds).DataSourceChanged(eventArgs);
        }
        private void OnMethodArgumentAdded(string serverId, NodeChangedEventArgs nodeChangedEventArgs)
        {
            List<string> connectionIds = GetConnectionIds(serverId);
            Clients.Clients(connectionIds).MethodArgumentAdded(nodeChangedEventArgs);
        }

        private void OnArgumentAdded(string serverId, NodeChangedEventArgs nodeChangedEventArgs)
        {
            List<string> connectionIds = GetConnectionIds(serverId);
            Clients.Clients(connectionIds).ArgumentAdded(nodeChangedEventArgs);
        }

        private void OnArgumentEdited(string serverId, NodeChangedEventArgs nodeChangedEventArgs)
        {
            List<string> connectionIds = GetConnectionIds(serverId);
            Clients.Clients(connectionIds).ArgumentEdited(nodeChangedEventArgs);
        }

        private void OnArgumentDeleted(string serverId, NodeChangedEventArgs nodeChangedEventArgs)
        {
            List<string> connectionIds = GetConnectionIds(serverId);
            Clients.Clients(connectionIds).ArgumentDeleted(nodeChangedEventArgs);
        }

        private void OnMethodArgumentsDeleted(string serverId, NodeChangedEventArgs nodeChangedEventArgs)
        {
            List<string> connectionIds = GetConnectionIds(serverId);
            Clients.Clients(connectionIds).MethodArgumentsDeleted(nodeChangedEventArgs);
        }

        private void OnEventTypeNotifierAdded(string serverId, NodeChangedEventArgs nodeChangedEventArgs)
        {
            List<string> connectionIds = GetConnectionIds(serverId);
            Clients.Clients(connectionIds).EventTypeNotifierAdded(nodeChangedEventArgs);
        }

        private void OnEventTypeNotifierEdited(string serverId, NodeChangedEventArgs nodeChangedEventArgs)
        {
            List<string> connectionIds = GetConnectionIds(serverId);
            Clients.Clients(connectionIds).EventTypeNotifierEdited(nodeChangedEventArgs);
        }

        /// <summary>
        /// Relays the backend's ListOfEnabledOperationsChanged event under a different C# name.
        /// </summary>
        private void BackEndQueriesOnCommandBarOptionStateChanged(string serverId, EventArgs e)
        {
            List<string> connectionIds = GetConnectionIds(serverId);
            // Sends no arguments, so clients must re-query the enabled operations themselves; the
            // event args are discarded.
            Clients.Clients(connectionIds).ListOfEnabledOperationsChanged();
        }

        private void OnPublishMessage(string serverId, MessageEventArgs arg)
        {
            List<string> connectionIds = GetConnectionIds(serverId);
            Clients.Clients(connectionIds).PublishMessage(arg);
        }

        private void CreatedNodesAndMappedAutomatically(string serverId, NodeChangedEventArgs nodeChangedEventArgs)
        {
            List<string> connectionIds = GetConnectionIds(serverId);
            Clients.Clients(connectionIds).CreatedNodesAndMappedAutomatically(nodeChangedEventArgs);
        }

        /// <summary>
        /// Attaches one relay handler per backend event for the server id. As a public hub method,
        /// clients can also call it. Each call adds a further set of handlers, so every event would
        /// then be relayed once per call. OnConnected calls it only when an id is first seen.
        /// </summary>
        public void SubscribeBackendEvents(string serverId)
        {
            IBackEndQueries backEndQueries = null;
            // If no backend instance exists for the id, nothing is subscribed. The id still stays
            // in the map that OnConnected filled, so later connections for it never trigger a
            // subscription.
            backEndQueries = Helper.GetBackEndQueriesInstance(serverId);

            if (backEndQueries != null)
            {
                // Each lambda ignores the sender and captures serverId, so the handler knows which
                // map entry to read. Because the list is read when the event fires, connections
                // added after subscribing still receive it.
                backEndQueries.MappingQueries.CreatedNodesAndMappedAutomatically += (s, e) => CreatedNodesAndMappedAutomatically(serverId, e);
                backEndQueries.InformationModelQueries.ModelStateUpdated += (s, e) => OnModelStateUpdated(serverId, e);
                backEndQueries.InformationModelQueries.ModelVersionUpdated += (s, e) => OnModelVersionUpdated(serverId, e);
                backEndQueries.MappingQueries.MappingAdded += (s, e) => OnMappingAdded(serverId, e);
                backEndQueries.MappingQueries.MappingRemoved += (s, e) => OnMappingRemoved(serverId, e);
                backEndQueries.MappingQueries.MappingStateChanged += (s, e) => OnMappingStateChanged(serverId, e);
                backEndQueries.InformationModelQueries.onInstanceAdded += (s, e) => OnInstanceAdded(serverId, e);
                backEndQueries.InformationModelQueries.onInstanceDeleted += (s, e) => OnInstanceDeleted(serverId, e);
                backEndQueries.InformationModelQueries.onInstanceEdited += (s, e) => OnInstanceEdited(serverId, e);
                backEndQueries.InformationModelQueries.onReferenceAdded += (s, e) => OnReferenceAdded(serverId, e);
                backEndQueries.InformationModelQueries.onReferenceDeleted += (s, e) => OnReferenceDeleted(serverId, e);
                backEndQueries.InformationModelQueries.ImportInformationModelOperationCompleted += (s, e) => OnImportInformationModelOperationCompleted(serverId, e);
                backEndQueries.InformationModelQueries.ExportInformationModelOperationCompleted += (s, e) => OnExportInformationModelOperationCompleted(serverId, e);
                backEndQueries.InformationModelQueries.onInfoModelSettingsChanged += (s, e) => OnInfoModelSettingsChanged(serverId, e);
                backEndQueries.DataSourceContainer.DataSourceChanged += (s, e) => OnDataSourceChanged(serverId, e);
                backEndQueries.InformationModelQueries.methodArgumentAdded += (s, e) => OnMethodArgumentAdded(serverId, e);
                backEndQueries.InformationModelQueries.argumentAdded += (s, e) => OnArgumentAdded(serverId, e);
                backEndQueries.InformationModelQueries.argumentEdited += (s, e) => OnArgumentEdited(serverId, e);
                backEndQueries.InformationModelQueries.argumentDeleted += (s, e) => OnArgumentDeleted(serverId, e);
                backEndQueries.InformationModelQueries.methodArgumentsDeleted += (s, e) => OnMethodArgumentsDeleted(serverId, e);
                backEndQueries.InformationModelQueries.EventTypeNotifierAdded += (s, e) => OnEventTypeNotifierAdded(serverId, e);
                backEndQueries.InformationModelQueries.EventTypeNotifierRemoved += (s, e) => OnEventTypeNotifierRemoved(serverId, e);
                backEndQueries.InformationModelQueries.EventTypeNotifierEdited += (s, e) => OnEventTypeNotifierEdited(serverId, e);
                backEndQueries.ToolQueries.ListOfEnabledOperationsChanged += (s, e) => BackEndQueriesOnCommandBarOptionStateChanged(serverId, e);
                backEndQueries.MessageHandler.PublishMessage += (s, e) => OnPublishMessage(serverId, e);
            }
        }

        public override Task OnConnected()
        {
            string dateTime = DateTime.Now.ToString("HH:mm:ss tt");

            // Without a ServerId value, the connection is recorded nowhere and receives no relayed
            // events.
            string serverId = Context.QueryString.Get("ServerId");

            if (!string.IsNullOrEmpty(serverId))
            {
                // Example: client c1 connects with ServerId A, which creates A → [c1] and
                // subscribes once. Client c2 then connects with A and only extends the list to
                // [c1, c2].
                if (!BackendIdWithConnectionIdsMap.ContainsKey(serverId))
                {
                    List<string> connectionIdList = new List<string>
                    {
                        Context.ConnectionId
                    };

                    BackendIdWithConnectionIdsMap[serverId] = connectionIdList;
                    // Runs after the list is stored, so an event raised right after subscribing
                    // already finds the connection.
                    SubscribeBackendEvents(serverId);
                }
                else
                {
                    List<string> connectionIdList;
                    if (BackendIdWithConnectionIdsMap.TryGetValue(serverId, out connectionIdList))
                    {
                        // Prevents duplicate entries when the same connection id arrives twice,
                        // which would otherwise send it each message twice.
                        if (!connectionIdList.Contains(Context.ConnectionId))
                        {
                            connectionIdList.Add(Context.ConnectionId);
                        }

                        BackendIdWithConnectionIdsMap[serverId] = connectionIdList;
                    }
                }
            }

            return base.OnConnected();
        }

        public override Task OnDisconnected(bool stopCalled)
        {
            string dateTime = DateTime.Now.ToString("HH:mm:ss tt");

            // The disconnect context carries no server id, so every entry is scanned and the
            // connection is removed wherever it appears. Lists emptied this way remain in the map,
            // and events for that id then go to an empty client list.
            foreach (var instance in BackendIdWithConnectionIdsMap.Keys)
            {
                List<string> connectionIdList = GetConnectionIds(instance);

                // Guards against GetConnectionIds returning null for a key that has no list.
                if (connectionIdList != null)
                {
                    if (connectionIdList.Contains(Context.ConnectionId))
                    {
                        connectionIdList.Remove(Context.ConnectionId);
                    }
                }
            }

            return base.OnDisconnected(stopCalled);
        }

        /// <summary>
        /// Does no map bookkeeping; a reconnecting connection keeps whatever entry it still has.
        /// </summary>
        public override Task OnReconnected()
        {
            return base.OnReconnected();
        }

    }
}
