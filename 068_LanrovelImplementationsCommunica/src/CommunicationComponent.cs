/*
 * Gives callers one entry point for channel, connection, item, read, write and data-change
 * operations, and forwards each call to the communication adapter attached to the channel
 * involved. Every public operation follows one pattern: trace entry, reject null arguments or a
 * missing channel or adapter by throwing, call the adapter, and turn any adapter exception into a
 * result object that carries the exception. Batch operations build one failed result per input
 * when the adapter throws, so callers always get a result for each element they passed.
 * Data-change suspension is a nesting counter under a lock that is shared by all adapters in the
 * pool. Adapter events reach subscribers only after StartUp has hooked adapters as the pool
 * registers them, and they are re-raised on the thread of SystemManager.Main when that object
 * requires it.
 */
using Lanrovel.Engineering;
using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.Engineering.Communication.Contracts.Services;
using Microsoft.Practices.Unity;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Lanrovel.Implementations.Communication
{
    /// <summary>
    /// Registered as a component and implements IComponent, so StartUp and ShutDown frame its
    /// lifetime: StartUp wires adapter events and ShutDown passes the shutdown on to every
    /// registered adapter.
    /// </summary>
    [Component]
    // ReSharper disable once InconsistentNaming
    public class CommunicationComponent : ICommunication, IComponent
    {
        /// <summary>
        /// Obtained once in the constructor and used by every method for entry and exit tracing,
        /// exception logging and switch-gated detail output such as the "Items", "Read", "Write"
        /// and "DataChange" switches.
        /// </summary>
        private readonly ITracing tracing;
        /// <summary>
        /// Nesting depth of SuspendDataChange calls. Adapters are suspended only on the step from 0
        /// to 1 and resumed only when the value returns to 0. It is read and written only while
        /// lockObject is held.
        /// </summary>
        private int dataChangeSuspensionCounter;
        /// <summary>
        /// Serializes changes to the suspension counter and the adapter suspend or resume calls
        /// made with it, so two threads cannot both see the 0-to-1 step.
        /// </summary>
        private readonly object lockObject = new object();

        /// <summary>
        /// Backing field for the injected pool. It is filled either by the container through the
        /// [Dependency] setter or by the lazy injection in the getter.
        /// </summary>
        private ICommunicationAdapterPool communicationAdapterPool;
        [System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.OrderingRules", "SA1202:ElementsMustBeOrderedByAccess", Justification = "Dependency injection.")]
        [Dependency]
        public ICommunicationAdapterPool CommunicationAdapterPool
        {
            get
            {
                // When nothing has injected the pool yet, the getter asks
                // SystemManager.InjectServices to inject this instance and then returns whatever
                // the field holds afterwards. Because of this, StartUp, ShutDown and the
                // data-change methods can use the pool without an explicit injection step.
                if (this.communicationAdapterPool == null)
                {
                    SystemManager.InjectServices(this);
                }

                return this.communicationAdapterPool;
            }

            set
            {
                this.communicationAdapterPool = value;
            }
        }

        public CommunicationComponent()
        {
            // Tracing is bound to this instance before any service method can run, because every
            // method uses it on its first line.
            this.tracing = SystemManager.GetTracing(this);
        }

        #region ICommunication Members

        #region Channel

        /// <summary>
        /// Opens a channel through its own adapter. The adapter's result is returned unchanged. If
        /// the adapter throws, the method returns a result with the channel as context, false as
        /// value and the exception attached.
        /// </summary>
        public IResult<IChannel, bool> Open(IChannel channel)
        {
            this.tracing.EnterService(channel);
            // Argument and adapter checks run after EnterService and throw straight to the caller,
            // so in these cases LeaveService is never traced and no result object exists. The same
            // holds for every method below.
            if (channel == null)
            {
                throw new ArgumentNullException("channel");
            }

            var communicationAdapter = channel.CommunicationAdapter;
            if (communicationAdapter == null)
            {
                throw new InvalidOperationException("No CommunicationAdapter set.");
            }

            IResult<IChannel, bool> result;

            try
            {
                result = communicationAdapter.Open(channel);
            }
            catch (Exception ex)
            {
                // Adapter failures are logged and converted instead of rethrown, so a faulty
                // adapter cannot break the caller's control flow. The caller must inspect the
                // result to see the failure.
                this.tracing.Exception("ICommunicationAdapter.Open failed.", ex);

                result = new Result<IChannel, bool>(channel, false, ex);
            }

            this.tracing.LeaveService(result);

            return result;
        }

        /// <summary>
        /// Closes a channel through its adapter. An adapter exception is only traced and swallowed,
        /// and because the method returns void the caller gets no sign that the close failed.
        /// </summary>
        public void Close(IChannel channel)
        {
            this.tracing.EnterService(channel);

            if (channel == null)
            {
                throw new ArgumentNullException("channel");
            }

            var communicationAdapter = channel.CommunicationAdapter;
            if (communicationAdapter == null)
            {
                throw new InvalidOperationException("No CommunicationAdapter set.");
            }

            try
            {
                communicationAdapter.Close(channel);
            }
            catch (Exception ex)
            {
                this.tracing.Exception("ICommunicationAdapter.Close failed.", ex);
            }

            this.tracing.LeaveService();
        }

        /// <summary>
        /// Raised only from CommunicationAdapter_ChannelStateChanged, which re-raises adapter
        /// events with this component as sender. It fires only for adapters hooked by StartUp.
        /// </summary>
        public event EventHandler<ChannelEventArgs> ChannelStateChanged;

        #endregion

        #region Connection

        /// <summary>
        /// Asks the channel's adapter for the connections it can find. If the search throws, an
        /// empty read-only collection is returned, so a failed search looks the same as finding no
        /// connections except for the traced exception.
        /// </summary>
        public ReadOnlyCollection<IConnection> GetAvailableConnections(IChannel channel)
        {
            this.tracing.EnterService(channel);
            if (channel == null)
            {
                throw new ArgumentNullException("channel");
            }

            var communicationAdapter = channel.CommunicationAdapter;
            if (communicationAdapter == null)
            {
                throw new InvalidOperationException("No CommunicationAdapter set.");
            }

            ReadOnlyCollection<IConnection> result;

            try
            {
                result = communicationAdapter.SearchAvailableConnections(channel);
            }
            catch (Exception ex)
            {
                this.tracing.Exception("ICommunicationAdapter.SearchAvailableConnections failed.", ex);

                result = new ReadOnlyCollection<IConnection>(new IConnection[] { });
            }

            this.tracing.LeaveService(result);

            return result;
        }

        /// <summary>
        /// Creates one connection on the channel for the given id. An empty id string is passed
        /// through, and only null is rejected. On adapter failure the result has the channel as
        /// context, a null connection and the exception.
        /// </summary>
        public IResult<IChannel, IConnection> CreateConnection(IChannel channel, string connectionId)
        {
            this.tracing.EnterService(channel);
            if (channel == null)
            {
                throw new ArgumentNullException("channel");
            }

            if (connectionId == null)
            {
                throw new ArgumentNullException("connectionId");
            }

            var communicationAdapter = channel.CommunicationAdapter;
            if (communicationAdapter == null)
            {
                throw new InvalidOperationException("No CommunicationAdapter set.");
            }

            IResult<IChannel, IConnection> result;

            try
            {
                result = communicationAdapter.CreateConnection(channel, connectionId);
            }
            catch (Exception ex)
            {
                this.tracing.Exception("ICommunicationAdapter.CreateConnection failed.", ex);

                result = new Result<IChannel, IConnection>(channel, null, ex);
            }

            this.tracing.LeaveService(result);

            return result;
        }

        /// <summary>
        /// Creates several connections on one channel in a single adapter call. On failure it
        /// returns an outer result with false and the exception, whose inner list holds one failed
        /// per-id result for each id.
        /// </summary>
        public IResult<IEnumerable<IResult<IChannel, IConnection>>, bool> CreateMultiConnections(IChannel channel, IEnumerable<string> connectionIds)
        {
            this.tracing.EnterService(channel);
            if (channel == null)
            {
                throw new ArgumentNullException("channel");
            }

            if (connectionIds == null)
            {
                throw new ArgumentNullException("connectionIds");
            }

            var communicationAdapter = channel.CommunicationAdapter;
            if (communicationAdapter == null)
            {
                throw new InvalidOperationException("No CommunicationAdapter set.");
            }

            IResult<IEnumerable<IResult<IChannel, IConnection>>, bool> result;
            // The ids are materialized once, reusing the array when the caller already passed one.
            // The adapter and the failure fallback therefore see the same ids, and a lazy sequence
            // is not enumerated twice.
            var communicationAddresses = connectionIds as string[] ?? connectionIds.ToArray();
            try
            {
                result = communicationAdapter.CreateMultiConnections(channel, communicationAddresses);
            }
            catch (Exception ex)
            {
                this.tracing.Exception("ICommunicationAdapter.CreateConnection failed.", ex);

                var results = new List<Result<IChannel, IConnection>>();
                // One failed result per id keeps the inner list the same length as the input. For
                // ids {"a","b","c"}, three results with a null connection and the same exception
                // are produced.
                foreach (var connectionId in communicationAddresses)
                {
                    var res = new Result<IChannel, IConnection>(channel, null, ex);
                    results.Add(res);
                }

                return new Result<IEnumerable<IResult<IChannel, IConnection>>, bool>(results, false, ex);
            }

            this.tracing.LeaveService(result);

            return result;
        }

        /// <summary>
        /// Opens several connections with one adapter call. Every connection must belong to a
        /// channel that has an adapter, and all of these adapters must be equal. All checks finish
        /// before anything is opened.
        /// </summary>
        public IResult<IEnumerable<IResult<IConnection, bool>>, bool> OpenMultiConnections(IEnumerable<IConnection> connections)
        {
            this.tracing.EnterService(connections);
            if (connections == null)
            {
                throw new ArgumentNullException("connections");
            }

            IResult<IEnumerable<IResult<IConnection, bool>>, bool> result;
            ICommunicationAdapter communicationAdapter = null;
            var connections1 = connections as IConnection[] ?? connections.ToArray();
            // Compares each connection's adapter with the previous one using Equals. For
            // connections A and B on adapter X and C on adapter Y, the loop throws at C and none
            // of the three is opened.
            foreach (var conn in connections1)
            {
                if (conn.Channel == null)
                {
                    throw new InvalidOperationException("No channel set.");
                }

                if (conn.Channel.CommunicationAdapter == null)
                {
                    throw new InvalidOperationException("No CommunicationAdapter set.");
                }

                if (communicationAdapter != null && !communicationAdapter.Equals(conn.Channel.CommunicationAdapter))
                {
                    throw new InvalidOperationException("Invalid Channel for open multiple connections");
                }

                communicationAdapter = conn.Channel.CommunicationAdapter;
            }

            try
            {
                // With an empty connection list the loop never assigns an adapter, so the
                // null-conditional call yields null and null is returned as the result.
                result = communicationAdapter?.OpenMultiConnections(connections1);
            }
            catch (Exception ex)
            {
                this.tracing.Exception("ICommunicationAdapter.CreateConnection failed.", ex);

                // On adapter failure each input connection gets a failed result with false and the
                // shared exception, in input order, wrapped in an outer result that also holds
                // false.
                var results = new List<Result<IConnection, bool>>();
                foreach (var conn in connections1)
                {
                    var res = new Result<IConnection, bool>(conn, false, ex);
                    results.Add(res);
                }

                return new Result<IEnumerable<IResult<IConnection, bool>>, bool>(results, false, ex);
            }

            this.tracing.LeaveService(result);
            return result;
        }

        /// <summary>
        /// Opens a connection using the adapter of the connection's channel, so the connection must
        /// already be attached to a channel. A failure comes back as a result with the connection
        /// as context and false as value.
        /// </summary>
        public IResult<IConnection, bool> Open(IConnection connection)
        {
            this.tracing.EnterService(connection);
            if (connection == null)
            {
                throw new ArgumentNullException("connection");
            }

            var channel = connection.Channel;
            if (channel == null)
            {
                throw new InvalidOperationException("No channel set.");
            }

            var communicationAdapter = channel.CommunicationAdapter;
            if (communicationAdapter == null)
            {
                throw new InvalidOperationException("No CommunicationAdapter set.");
            }

            IResult<IConnection, bool> result;

            try
            {
                result = communicationAdapter.Open(connection);
            }
            catch (Exception ex)
            {
                this.tracing.Exception("ICommunicationAdapter.Open failed.", ex);

                result = new Result<IConnection, bool>(connection, false, ex);
            }

            this.tracing.LeaveService(result);

            return result;
        }

        /// <summary>
        /// Closes a connection through the adapter of its channel. As with the channel Close,
        /// adapter exceptions are traced and swallowed, so the method returns normally even when
        /// the close failed.
        /// </summary>
        public void Close(IConnection connection)
        {
            this.tracing.EnterService(connection);
            if (connection == null)
            {
                throw new ArgumentNullException("connection");
            }

            var channel = connection.Channel;
            if (channel == null)
            {
                throw new InvalidOperationException("No channel set.");
            }

            var communicationAdapter = channel.CommunicationAdapter;
            if (communicationAdapter == null)
            {
                throw new InvalidOperationException("No CommunicationAdapter set.");
            }

            try
            {
                communicationAdapter.Close(connection);
            }
            catch (Exception ex)
            {
                this.tracing.Exception("ICommunicationAdapter.Close failed.", ex);
            }

            this.tracing.LeaveService();
        }

        /// <summary>
        /// Closes several connections with one adapter call, after the same equal-adapter check as
        /// OpenMultiConnections. An empty list also yields a null result here.
        /// </summary>
        public IResult<IEnumerable<IConnection>, bool> CloseMultiConnections(IEnumerable<IConnection> connections)
        {
            this.tracing.EnterService(connections);
            if (connections == null)
            {
                throw new ArgumentNullException("connections");
            }

            IResult<IEnumerable<IConnection>, bool> result;
            ICommunicationAdapter communicationAdapter = null;
            var connections1 = connections as IConnection[] ?? connections.ToArray();
            foreach (var conn in connections1)
            {
                if (conn.Channel == null)
                {
                    throw new InvalidOperationException("No channel set.");
                }

                if (conn.Channel.CommunicationAdapter == null)
                {
                    throw new InvalidOperationException("No CommunicationAdapter set.");
                }

                if (communicationAdapter != null && !communicationAdapter.Equals(conn.Channel.CommunicationAdapter))
                {
                    throw new InvalidOperationException("Invalid Channel for open multiple connections");
                }

                communicationAdapter = conn.Channel.CommunicationAdapter;
            }

            try
            {
                result = communicationAdapter?.CloseMultiConnections(connections1);
            }
            catch (Exception ex)
            {
                this.tracing.Exception("ICommunicationAdapter.CreateConnection failed.", ex);

                // The fallback value lists the input connections themselves, not per-connection
                // results. The failure is carried only by the outer false value and the exception.
                var results = new List<IConnection>();
                foreach (var conn in connections1)
                {
                    results.Add(conn);
                }

                return new Result<IEnumerable<IConnection>, bool>(results, false, ex);
            }

            this.tracing.LeaveService(result);
            return result;
        }

        #endregion

        #region Item

        /// <summary>
        /// Builds an item definition from a code and sub-code on the connection's adapter. The data
        /// type and byte length are passed through without checks, so their meaning is left to the
        /// adapter. On failure the definition in the result is null.
        /// </summary>
        public IResult<IConnection, IItemDefinition> CreateItemDefinitionByCode(IConnection connection, int code, int subCode, ItemDataType itemDataType, int byteLength)
        {
            this.tracing.EnterService(connection, code, subCode, itemDataType);
            if (connection == null)
            {
                throw new ArgumentNullException("connection");
            }

            var channel = connection.Channel;
            if (channel == null)
            {
                throw new InvalidOperationException("No channel set.");
            }

            var communicationAdapter = channel.CommunicationAdapter;
            if (communicationAdapter == null)
            {
                throw new InvalidOperationException("No CommunicationAdapter set.");
            }

            IResult<IConnection, IItemDefinition> result;

            try
            {
                result = communicationAdapter.CreateItemDefinitionByCode(connection, code, subCode, itemDataType, byteLength);
            }
            catch (Exception ex)
            {
                this.tracing.Exception("ICommunicationAdapter.CreateItemDefinitionByCode failed.", ex);

                result = new Result<IConnection, IItemDefinition>(connection, null, ex);
            }

            this.tracing.LeaveService(result);

            return result;
        }

        /// <summary>
        /// Same flow as CreateItemDefinitionByCode, but the definition is addressed by index and
        /// sub-index. The adapter is again found through connection.Channel.
        /// </summary>
        public IResult<IConnection, IItemDefinition> CreateItemDefinitionByIndex(IConnection connection, int index, int subIndex, ItemDataType itemDataType, int byteLength)
        {
            this.tracing.EnterService(connection, index, subIndex, itemDataType);

            if (connection == null)
            {
                throw new ArgumentNullException("connection");
            }

            var channel = connection.Channel;
            if (channel == null)
            {
                throw new InvalidOperationException("No channel set.");
            }

            var communicationAdapter = channel.CommunicationAdapter;
            if (communicationAdapter == null)
            {
                throw new InvalidOperationException("No CommunicationAdapter set.");
            }

            IResult<IConnection, IItemDefinition> result;

            try
            {
                result = communicationAdapter.CreateItemDefinitionByIndex(connection, index, subIndex, itemDataType, byteLength);
            }
            catch (Exception ex)
            {
                this.tracing.Exception("ICommunicationAdapter.CreateItemDefinitionByIndex failed.", ex);

                result = new Result<IConnection, IItemDefinition>(connection, null, ex);
            }

            this.tracing.LeaveService(result);

            return result;
        }

        /// <summary>
        /// Registers one item definition on the channel and returns the created item. On failure
        /// the result keeps the definition as context and holds a null item, so the caller can
        /// still tell which definition failed.
        /// </summary>
        public IResult<IItemDefinition, IItem> AddItem(IChannel channel, IItemDefinition itemDefinition)
        {
            this.tracing.EnterService(channel, itemDefinition);
            if (channel == null)
            {
                throw new ArgumentNullException("channel");
            }

            if (itemDefinition == null)
            {
                throw new ArgumentNullException("itemDefinition");
            }

            var communicationAdapter = channel.CommunicationAdapter;
            if (communicationAdapter == null)
            {
                throw new InvalidOperationException("No CommunicationAdapter set.");
            }

            IResult<IItemDefinition, IItem> result;

            try
            {
                result = communicationAdapter.AddItem(channel, itemDefinition);
            }
            catch (Exception ex)
            {
                this.tracing.Exception("ICommunicationAdapter.AddItem failed.", ex);

                result = new Result<IItemDefinition, IItem>(itemDefinition, null, ex);
            }

            // Detail output under the "Items" switch. It shows context, item and error flag for
            // either outcome, because the result is always non-null here unless the adapter itself
            // returned null.
            this.tracing.WriteIf("Items", "Add: {0}: {1} (Error: {2})", result.ContextObject, result.ResultObject, result.HasError);
            this.tracing.LeaveService(result);

            return result;
        }

        /// <summary>
        /// Registers several definitions in one adapter call. On failure it builds one failed
        /// result per definition, so the output count matches the input count.
        /// </summary>
        public ReadOnlyCollection<IResult<IItemDefinition, IItem>> AddItems(IChannel channel, IEnumerable<IItemDefinition> itemDefinitions)
        {
            this.tracing.EnterService(channel, itemDefinitions);
            if (channel == null)
            {
                throw new ArgumentNullException("channel");
            }

            if (itemDefinitions == null)
            {
                throw new ArgumentNullException("itemDefinitions");
            }

            var communicationAdapter = channel.CommunicationAdapter;
            if (communicationAdapter == null)
            {
                throw new InvalidOperationException("No CommunicationAdapter set.");
            }

            ReadOnlyCollection<IResult<IItemDefinition, IItem>> result;

            try
            {
                result = communicationAdapter.AddItems(channel, itemDefinitions);
            }
            catch (Exception ex)
            {
                this.tracing.Exception("ICommunicationAdapter.AddItems failed.", ex);

                var results = new List<IResult<IItemDefinition, IItem>>();
                // The fallback enumerates itemDefinitions a second time after the adapter has
                // already used it. A lazy or one-shot sequence may therefore yield different or no
                // elements here.
                foreach (var itemDefinition in itemDefinitions)
                {
                    results.Add(new Result<IItemDefinition, IItem>(itemDefinition, null, ex));
                }

                result = new ReadOnlyCollection<IResult<IItemDefinition, IItem>>(results);
            }

            // The per-item loop runs only when the "Items" switch is on, which avoids iterating
            // large results for nothing. The numbering starts at 1, so three results are logged as
            // (1), (2) and (3).
            if (this.tracing.IsSwitchEnabled("Items"))
            {
                var index = 1;
                foreach (var item in result)
                {
                    this.tracing.WriteIf("Items", "Add ({0}): {1}: {2} (Error: {3})", index, item.ContextObject, item.ResultObject, item.HasError);
                    index++;
                }
            }

            this.tracing.LeaveService(result);

            return result;
        }

        /// <summary>
        /// Removes one item from the channel. On adapter failure the result has the item as
        /// context, false as value and the exception.
        /// </summary>
        public IResult<IItem, bool> RemoveItem(IChannel channel, IItem item)
        {
            this.tracing.EnterService(channel, item);
            if (channel == null)
            {
                throw new ArgumentNullException("channel");
            }

            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            var communicationAdapter = channel.CommunicationAdapter;
            if (communicationAdapter == null)
            {
                throw new InvalidOperationException("No CommunicationAdapter set.");
            }

            IResult<IItem, bool> result;

            try
            {
                result = communicationAdapter.RemoveItem(channel, item);
            }
            catch (Exception ex)
            {
                this.tracing.Exception("ICommunicationAdapter.RemoveItem failed.", ex);

                result = new Result<IItem, bool>(item, false, ex);
            }

            this.tracing.WriteIf("Items", "Remove: {0}: {1} (Error: {2})", result.ContextObject, result.ResultObject, result.HasError);
            this.tracing.LeaveService(result);

            return result;
        }

        /// <summary>
        /// Removes several items in one adapter call. On failure each input item gets a failed
        /// result with false, in input order, sharing the same exception.
        /// </summary>
        public ReadOnlyCollection<IResult<IItem, bool>> RemoveItems(IChannel channel, IEnumerable<IItem> items)
        {
            this.tracing.EnterService(channel, items);
            if (channel == null)
            {
                throw new ArgumentNullException("channel");
            }

            if (items == null)
            {
                throw new ArgumentNullException("items");
            }

            var communicationAdapter = channel.CommunicationAdapter;
            if (communicationAdapter == null)
            {
                throw new InvalidOperationException("No CommunicationAdapter set.");
            }

            ReadOnlyCollection<IResult<IItem, bool>> result;

            try
            {
                result = communicationAdapter.RemoveItems(channel, items);
            }
            catch (Exception ex)
            {
                this.tracing.Exception("ICommunicationAdapter.RemoveItems failed.", ex);

                var results = new List<IResult<IItem, bool>>();
                foreach (var item in items)
                {
                    results.Add(new Result<IItem, bool>(item, false, ex));
                }

                result = new ReadOnlyCollection<IResult<IItem, bool>>(results);
            }

            if (this.tracing.IsSwitchEnabled("Items"))
            {
                var index = 1;
                foreach (var item in result)
                {
                    this.tracing.WriteIf("Items", "Remove ({0}): {1}: {2} (Error: {3})", index, item.ContextObject, item.ResultObject, item.HasError);
                    index++;
                }
            }

            this.tracing.LeaveService(result);

            return result;
        }

        #endregion

        #region Data

        /// <summary>
        /// Reads the current value addressed by an item definition. On failure the value is null
        /// and the exception is attached. Callers should check the error flag, because a null value
        /// alone does not show whether the read failed.
        /// </summary>
        public IResult<IItemDefinition, object> Read(IChannel channel, IItemDefinition itemDefinition)
        {
            this.tracing.EnterService(channel, itemDefinition);
            if (channel == null)
            {
                throw new ArgumentNullException("channel");
            }

            if (itemDefinition == null)
            {
                throw new ArgumentNullException("itemDefinition");
            }

            var communicationAdapter = channel.CommunicationAdapter;
            if (communicationAdapter == null)
            {
                throw new InvalidOperationException("No CommunicationAdapter set.");
            }

            IResult<IItemDefinition, object> result;
            try
            {
                result = communicationAdapter.Read(channel, itemDefinition);
            }
            catch (Exception ex)
            {
                this.tracing.Exception("ICommunicationAdapter.Read failed.", ex);

                result = new Result<IItemDefinition, object>(itemDefinition, null, ex);
            }

            // Logs "context = value" under the "Read" switch for both successful and failed reads.
            this.tracing.WriteIf("Read", "{0} = {1} (Error: {2})", result.ContextObject, result.ResultObject, result.HasError);
            this.tracing.LeaveService(result);

            return result;
        }

        /// <summary>
        /// Same as the definition-based Read, but it reads through an already added item and
        /// returns a result with the item as context.
        /// </summary>
        public IResult<IItem, object> Read(IChannel channel, IItem item)
        {
            this.tracing.EnterService(channel, item);
            if (channel == null)
            {
                throw new ArgumentNullException("channel");
            }

            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            var communicationAdapter = channel.CommunicationAdapter;
            if (communicationAdapter == null)
            {
                throw new InvalidOperationException("No CommunicationAdapter set.");
            }

            IResult<IItem, object> result;
            try
            {
                result = communicationAdapter.Read(channel, item);
            }
            catch (Exception ex)
            {
                this.tracing.Exception("ICommunicationAdapter.Read failed.", ex);

                result = new Result<IItem, object>(item, null, ex);
            }

            this.tracing.WriteIf("Read", "{0} = {1} (Error: {2})", result.ContextObject, result.ResultObject, result.HasError);
            this.tracing.LeaveService(result);

            return result;
        }

        /// <summary>
        /// Reads many definitions in one adapter call. On failure the returned collection holds one
        /// result per definition, each with a null value and the shared exception.
        /// </summary>
        public ReadOnlyCollection<IResult<IItemDefinition, object>> Read(IChannel channel, IEnumerable<IItemDefinition> itemDefinitions)
        {
            this.tracing.EnterService(channel, itemDefinitions);
            if (channel == null)
            {
                throw new ArgumentNullException("channel");
            }

            if (itemDefinitions == null)
            {
                throw new ArgumentNullException("itemDefinitions");
            }

            var communicationAdapter = channel.CommunicationAdapter;
            if (communicationAdapter == null)
            {
                throw new InvalidOperationException("No CommunicationAdapter set.");
            }

            ReadOnlyCollection<IResult<IItemDefinition, object>> result;
            try
            {
                result = communicationAdapter.Read(channel, itemDefinitions);
            }
            catch (Exception ex)
            {
                this.tracing.Exception("ICommunicationAdapter.Read failed.", ex);

                var results = new List<IResult<IItemDefinition, object>>();
                foreach (var definition in itemDefinitions)
                {
                    results.Add(new Result<IItemDefinition, object>(definition, null, ex));
                }

                result = new ReadOnlyCollection<IResult<IItemDefinition, object>>(results);
            }

            if (this.tracing.IsSwitchEnabled("Read"))
            {
                var index = 1;
                foreach (var item in result)
                {
                    this.tracing.WriteIf("Read", "({0}): {1} = {2} (Error: {3})", index, item.ContextObject, item.ResultObject, item.HasError);
                    index++;
                }
            }

            this.tracing.LeaveService(result);

            return result;
        }

        /// <summary>
        /// Item-based counterpart of the batch read. It falls back to per-item failed results, and
        /// the items sequence is enumerated again in that case.
        /// </summary>
        public ReadOnlyCollection<IResult<IItem, object>> Read(IChannel channel, IEnumerable<IItem> items)
        {
            this.tracing.EnterService(channel, items);
            if (channel == null)
            {
                throw new ArgumentNullException("channel");
            }

            if (items == null)
            {
                throw new ArgumentNullException("items");
            }

            var communicationAdapter = channel.CommunicationAdapter;
            if (communicationAdapter == null)
            {
                throw new InvalidOperationException("No CommunicationAdapter set.");
            }

            ReadOnlyCollection<IResult<IItem, object>> result;
            try
            {
                result = communicationAdapter.Read(channel, items);
            }
            catch (Exception ex)
            {
                this.tracing.Exception("ICommunicationAdapter.Read failed.", ex);

                var results = new List<IResult<IItem, object>>();
                foreach (var item in items)
                {
                    results.Add(new Result<IItem, object>(item, null, ex));
                }

                result = new ReadOnlyCollection<IResult<IItem, object>>(results);
            }

            if (this.tracing.IsSwitchEnabled("Read"))
            {
                var index = 1;
                foreach (var item in result)
                {
                    this.tracing.WriteIf("Read", "({0}): {1} = {2} (Error: {3})", index, item.ContextObject, item.ResultObject, item.HasError);
                    index++;
                }
            }

            this.tracing.LeaveService(result);

            return result;
        }

        /// <summary>
        /// Writes one value through an item definition. A null value is rejected up front with
        /// ArgumentNullException, so null can never be sent to the adapter through this method.
        /// </summary>
        public IResult<IItemDefinition, bool> Write(IChannel channel, IItemDefinition itemDefinition, object value)
        {
            this.tracing.EnterService(channel, itemDefinition, value);
            if (channel == null)
            {
                throw new ArgumentNullException("channel");
            }

            if (itemDefinition == null)
            {
                throw new ArgumentNullException("itemDefinition");
            }

            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            var communicationAdapter = channel.CommunicationAdapter;
            if (communicationAdapter == null)
            {
                throw new InvalidOperationException("No CommunicationAdapter set.");
            }

            IResult<IItemDefinition, bool> result;
            try
            {
                result = communicationAdapter.Write(channel, itemDefinition, value);
            }
            catch (Exception ex)
            {
                this.tracing.Exception("ICommunicationAdapter.Write failed.", ex);

                result = new Result<IItemDefinition, bool>(itemDefinition, false, ex);
            }

            // The trace shows the written value next to the success flag, for example "def = 42 :
            // True (Error: False)".
            this.tracing.WriteIf("Write", "{0} = {1} : {2} (Error: {3})", result.ContextObject, value, result.ResultObject, result.HasError);
            this.tracing.LeaveService(result);

            return result;
        }

        /// <summary>
        /// Item-based single write with the same null checks and failure handling as the
        /// definition-based Write.
        /// </summary>
        public IResult<IItem, bool> Write(IChannel channel, IItem item, object value)
        {
            this.tracing.EnterService(channel, item, value);
            if (channel == null)
            {
                throw new ArgumentNullException("channel");
            }

            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            var communicationAdapter = channel.CommunicationAdapter;
            if (communicationAdapter == null)
            {
                throw new InvalidOperationException("No CommunicationAdapter set.");
            }

            IResult<IItem, bool> result;
            try
            {
                result = communicationAdapter.Write(channel, item, value);
            }
            catch (Exception ex)
            {
                this.tracing.Exception("ICommunicationAdapter.Write failed.", ex);

                result = new Result<IItem, bool>(item, false, ex);
            }

            this.tracing.WriteIf("Write", "{0} = {1} : {2} (Error: {3})", result.ContextObject, value, result.ResultObject, result.HasError);
            this.tracing.LeaveService(result);

            return result;
        }

        /// <summary>
        /// Writes many definition-value pairs in one adapter call. Values inside the dictionary are
        /// not checked for null, unlike in the single-value Write.
        /// </summary>
        public ReadOnlyCollection<IResult<IItemDefinition, bool>> Write(IChannel channel, IDictionary<IItemDefinition, object> itemValues)
        {
            this.tracing.EnterService(channel, itemValues);
            if (channel == null)
            {
                throw new ArgumentNullException("channel");
            }

            if (itemValues == null)
            {
                throw new ArgumentNullException("itemValues");
            }

            var communicationAdapter = channel.CommunicationAdapter;
            if (communicationAdapter == null)
            {
                throw new InvalidOperationException("No CommunicationAdapter set.");
            }

            ReadOnlyCollection<IResult<IItemDefinition, bool>> result;
            try
            {
                result = communicationAdapter.Write(channel, itemValues);
            }
            catch (Exception ex)
            {
                this.tracing.Exception("ICommunicationAdapter.Write failed.", ex);

                var results = new List<IResult<IItemDefinition, bool>>();
                // The fallback follows the dictionary's enumeration order and gives each key a
                // failed result. The values are not needed for the failure results.
                foreach (var value in itemValues)
                {
                    results.Add(new Result<IItemDefinition, bool>(value.Key, false, ex));
                }

                result = new ReadOnlyCollection<IResult<IItemDefinition, bool>>(results);
            }

            if (this.tracing.IsSwitchEnabled("Write"))
            {
                var index = 1;
                foreach (var item in result)
                {
                    // Each result's context is used as a key to look up the written value. The
                    // trace therefore assumes that the adapter returns results whose contexts are
                    // keys of itemValues.
                    this.tracing.WriteIf("Write", "({0}): {1} = {2} : {3} (Error: {4})", index, item.ContextObject, itemValues[item.ContextObject], item.ResultObject, item.HasError);
                    index++;
                }
            }

            this.tracing.LeaveService(result);

            return result;
        }

        /// <summary>
        /// Item-keyed batch write, identical in flow to the definition-keyed overload, including
        /// the per-key fallback and the value lookup in the trace.
        /// </summary>
        public ReadOnlyCollection<IResult<IItem, bool>> Write(IChannel channel, IDictionary<IItem, object> itemValues)
        {
            this.tracing.EnterService(channel, itemValues);
            if (channel == null)
            {
                throw new ArgumentNullException("channel");
            }

            if (itemValues == null)
            {
                throw new ArgumentNullException("itemValues");
            }

            var communicationAdapter = channel.CommunicationAdapter;
            if (communicationAdapter == null)
            {
                throw new InvalidOperationException("No CommunicationAdapter set.");
            }

            ReadOnlyCollection<IResult<IItem, bool>> result;
            try
            {
                result = communicationAdapter.Write(channel, itemValues);
            }
            catch (Exception ex)
            {
                this.tracing.Exception("ICommunicationAdapter.Write failed.", ex);

                var results = new List<IResult<IItem, bool>>();
                foreach (var value in itemValues)
                {
                    results.Add(new Result<IItem, bool>(value.Key, false, ex));
                }

                result = new ReadOnlyCollection<IResult<IItem, bool>>(results);
            }

            if (this.tracing.IsSwitchEnabled("Write"))
            {
                var index = 1;
                foreach (var item in result)
                {
                    this.tracing.WriteIf("Write", "({0}): {1} = {2} : {3} (Error: {4})", index, item.ContextObject, itemValues[item.ContextObject], item.ResultObject, item.HasError);
                    index++;
                }
            }

            this.tracing.LeaveService(result);

            return result;
        }

        #endregion

        #region DataChange

        /// <summary>
        /// Raised only from CommunicationAdapter_OnDataChange with this component as sender. It
        /// carries the adapter's event arguments through unchanged.
        /// </summary>
        public event EventHandler<OnDataChangeEventArgs> OnDataChange;

        /// <summary>
        /// Starts or nests a suspension of data-change notifications across all adapters registered
        /// in the pool.
        /// </summary>
        public void SuspendDataChange()
        {
            this.tracing.EnterService();
            lock (this.lockObject)
            {
                this.dataChangeSuspensionCounter += 1;

                // Only the first suspension reaches the adapters. With two nested calls the
                // counter goes 0 to 1, which suspends the adapters, and then 1 to 2, which makes
                // no adapter calls. An adapter that throws is traced, and the remaining adapters
                // are still suspended.
                if (this.dataChangeSuspensionCounter == 1)
                {
                    foreach (var adapter in this.CommunicationAdapterPool.RegisteredAdapters)
                    {
                        try
                        {
                            adapter.SuspendDataChange();
                        }
                        catch (Exception ex)
                        {
                            this.tracing.Exception("ICommunicationAdapter.SuspendDataChange failed.", ex);
                        }
                    }
                }
            }

            this.tracing.WriteIf("DataChange", "Suspended");
            this.tracing.LeaveService();
        }

        /// <summary>
        /// Ends one level of suspension, or with forceResume ends all levels at once. Adapters are
        /// resumed only when the counter reaches 0.
        /// </summary>
        public void ResumeDataChange(bool forceResume = false)
        {
            this.tracing.EnterService();
            lock (this.lockObject)
            {
                if (forceResume)
                {
                    this.dataChangeSuspensionCounter = 0;
                }
                else
                {
                    // The counter is never decremented below 0. An extra resume at 0 leaves it at
                    // 0, and the check below still calls ResumeDataChange on every adapter.
                    if (dataChangeSuspensionCounter > 0)
                    {
                        this.dataChangeSuspensionCounter -= 1;
                    }
                }

                // Example: after three suspensions the counter is 3. Two normal resumes bring it
                // to 1 with no adapter calls, and the third brings it to 0 and resumes every
                // adapter. ResumeDataChange(true) from 3 goes straight to 0 and resumes them.
                if (this.dataChangeSuspensionCounter == 0)
                {
                    foreach (var adapter in this.CommunicationAdapterPool.RegisteredAdapters)
                        try
                        {
                            adapter.ResumeDataChange();
                        }
                        catch (Exception ex)
                        {
                            this.tracing.Exception("ICommunicationAdapter.ResumeDataChange failed.", ex);
                        }
                }
            }

            this.tracing.WriteIf("DataChange", "Resumed");
            this.tracing.LeaveService();
        }

        #endregion

        /// <summary>
        /// Calls ShutDown on every registered adapter. A failure in one adapter is traced and the
        /// loop continues with the next. This method does not take the lock and leaves the
        /// suspension counter as it is.
        /// </summary>
        public void ShutDown()
        {
            this.tracing.EnterService();
            foreach (var adapter in this.CommunicationAdapterPool.RegisteredAdapters)
            {
                try
                {
                    adapter.ShutDown();
                }
                catch (Exception ex)
                {
                    this.tracing.Exception("ICommunicationAdapter.ShutDown failed.", ex);
                }
            }

            this.tracing.LeaveService();
        }

        #endregion

        /// <summary>
        /// Forwards an adapter's data-change event to subscribers of OnDataChange.
        /// </summary>
        private void CommunicationAdapter_OnDataChange(object sender, OnDataChangeEventArgs e)
        {
            // When called off the thread of SystemManager.Main, the handler re-queues itself there
            // with BeginInvoke and returns. The queued call then finds InvokeRequired false,
            // traces and raises the event. Delivery is asynchronous, so the adapter's thread does
            // not wait for subscribers.
            if (SystemManager.Main != null && SystemManager.Main.InvokeRequired)
            {
                SystemManager.Main.BeginInvoke(new EventHandler<OnDataChangeEventArgs>(this.CommunicationAdapter_OnDataChange), this, e);
                return;
            }

            if (this.tracing.IsSwitchEnabled("DataChange"))
            {
                var index = 1;
                foreach (var item in e.ItemResults)
                {
                    this.tracing.WriteIf("DataChange", "({0}): {1} = {2} (Error: {3})", index, item.ContextObject, item.ResultObject, item.HasError);
                    index++;
                }
            }

            // The event is raised with this component as sender instead of the adapter, so
            // subscribers cannot tell from the sender which adapter produced the change.
            if (this.OnDataChange != null)
                this.OnDataChange(this, e);
        }

        /// <summary>
        /// Forwards channel state changes from adapters to ChannelStateChanged. It uses the same
        /// pattern of marshalling to the thread of SystemManager.Main with BeginInvoke, and
        /// replaces the sender with this component.
        /// </summary>
        private void CommunicationAdapter_ChannelStateChanged(object sender, ChannelEventArgs e)
        {
            if (SystemManager.Main != null && SystemManager.Main.InvokeRequired)
            {
                SystemManager.Main.BeginInvoke(new EventHandler<ChannelEventArgs>(this.CommunicationAdapter_ChannelStateChanged), this, e);
                return;
            }

            if (this.ChannelStateChanged != null)
                this.ChannelStateChanged(this, e);
        }

        /// <summary>
        /// Hooks the adapter events needed for OnDataChange and ChannelStateChanged. It subscribes
        /// to the pool's registration event, so only adapters registered after this call are wired.
        /// </summary>
        public void StartUp()
        {
            // Each StartUp call adds another lambda. Calling it twice would attach both handlers
            // twice to each later adapter, and subscribers would then receive every event twice.
            this.CommunicationAdapterPool.CommunicationAdapterRegistered += (sender, adapter) =>
                            {
                                adapter.OnDataChange += this.CommunicationAdapter_OnDataChange;
                                adapter.ChannelStateChanged += this.CommunicationAdapter_ChannelStateChanged;
                            };
        }
    }
}
