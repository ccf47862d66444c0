/*
 * Implements the engineering communication adapter by keeping a list of Channel objects and
 * passing channel, connection, item, read and write calls on to those concrete Channel, Connection
 * and Item types. A caller first gets a channel from AddChannel, opens it, and only then creates
 * connections on it, because both CreateConnection overloads reject a channel that is not open.
 * Items and item definitions are then added to or read and written through the channel that owns
 * them. Value changes reach subscribers through the static NotifyDataChangeDelegate, which by
 * default raises OnDataChange. The channel list is the shared state, and adding to or removing
 * from it happens under a lock on the list.
 */
using Lanrovel.Engineering;
using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.Model.Device;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Online;
using System.Windows.Forms;
using System;

using Lanrovel.PlcDesigner.LESAdapter.Plugin.CommunicationAdapter;

namespace Lanrovel.PlcDesigner.LESAdapter.Plugin.CommunicationAdapter
{
    /// <summary>
    /// Der Communication Adapter für Lanrovel Engineering.
    /// </summary>
    public class LesCommunicationAdapter : ICommunicationAdapter
    {
        public event EventHandler<ChannelEventArgs> ChannelStateChanged;

        /// <summary>
        /// Raised by NotifyDataChangeFunc with the channel and the item results that changed.
        /// </summary>
        public event EventHandler<OnDataChangeEventArgs> OnDataChange;

        /// <summary>
        /// Die offenen Kanäle.
        /// </summary>
        private readonly List<IChannel> channels;

        /// <summary>
        /// Tracing instance obtained once per adapter from the system manager. Public methods log
        /// their arguments on entry and, in several cases, their result on exit.
        /// </summary>
        private readonly ITracing tracing;

        /// <summary>
        /// A single instance that GetDeviceFileServicesAdapter hands out for every qualifying
        /// connection, so all those connections share it.
        /// </summary>
        private LesDeviceFileServiceAdapter deviceFileServiceAdapter = new LesDeviceFileServiceAdapter();

        public LesCommunicationAdapter()
        {
            this.channels = new List<IChannel>();
            this.tracing = Engineering.SystemManager.GetTracing(this);
        }

        /// <summary>
        /// Signature of the hook that channels use to report changed item values for a given
        /// adapter instance.
        /// </summary>
        public delegate void NotifyDataChange(LesCommunicationAdapter comAdapter,
            IChannel channel, IEnumerable<IResult<IItem, object>> itemResults);

        /// <summary>
        /// Public and writable, so the data-change path can be redirected by assigning another
        /// method. By default it points at NotifyDataChangeFunc.
        /// </summary>
        public static NotifyDataChange NotifyDataChangeDelegate = NotifyDataChangeFunc;

        /// <summary>
        /// Wraps the changed item results in a read-only collection and raises OnDataChange on the
        /// given adapter. If no one has subscribed, nothing is built or raised.
        /// </summary>
        internal static void NotifyDataChangeFunc(LesCommunicationAdapter comAdapter,
            IChannel channel, IEnumerable<IResult<IItem, object>> itemResults)
        {
            if (comAdapter.OnDataChange != null)
            {
                // Any exception thrown by a subscriber is caught and discarded, so it never
                // reaches the channel that reported the change.
                try
                {
                    comAdapter.OnDataChange(comAdapter,
                        new OnDataChangeEventArgs(channel,
                            new ReadOnlyCollection<IResult<IItem, object>>(itemResults)
                        )
                    );
                }
                catch { }
            }
        }

        private void TimerOnElapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            try
            {
                lock (channels)
                {
                    if (channels.Count == 0) return;
                }
                LanrovelMonitoringService.ClientKeepAliveTick(((Channel)channels[0]).OnlineDevice);
            }
            finally
            {
                System.Timers.Timer timer = sender as System.Timers.Timer;
                if (timer != null)
                {
                    timer.Start();
                }
            }
        }

        /// <summary>
        /// Returns an existing channel when one matches all three keys; otherwise it creates and
        /// registers a new one. For example, two calls with the same device object, module type 96
        /// and net id 1 both get the same Channel instance.
        /// </summary>
        public IChannel AddChannel(IOnlineDevice onlineDevice, int masterModuleType, int netId)
        {
            tracing.EnterMethod(masterModuleType, netId);
            foreach (Channel thisChannel in channels)
            {
                // The device is compared with ==, so a different device object with equal contents
                // still leads to a new channel.
                if (thisChannel.MasterModuleType == masterModuleType && thisChannel.NetId == netId &&
                    thisChannel.OnlineDevice == onlineDevice)
                {
                    tracing.LeaveMethod(thisChannel.Name);
                    return thisChannel;
                }
            }

            Channel newChannel = new Channel(this, onlineDevice, masterModuleType, netId);
            // Only the insertion is locked. The duplicate search above runs on the list without
            // the lock.
            lock (channels)
            {
                channels.Add(newChannel);
            }
            tracing.LeaveMethod(newChannel.Name);
            return newChannel;
        }


        public IResult<IItemDefinition, IItem> AddItem(IChannel channel, IItemDefinition itemDefinition)
        {
            this.tracing.EnterMethod(channel.Name, itemDefinition.Id);
            // Each public method casts its arguments to the concrete types, so interface objects
            // that were not created by this adapter fail with an InvalidCastException.
            return ((Channel)channel).AddItem((ItemDefinition)itemDefinition);
        }

        public ReadOnlyCollection<IResult<IItemDefinition, IItem>> AddItems(IChannel channel, IEnumerable<IItemDefinition> itemDefinitions)
        {
            this.tracing.EnterMethod();
            return ((Channel)channel).AddItems(itemDefinitions);
        }

        public void Authenticate(IConnection connection, string userName, string password)
        {
            throw new NotImplementedException();
        }

        public void Authenticate(IChannel channel, string userName, string password)
        {
            throw new NotImplementedException();
        }

        public void Close(IChannel channel)
        {
            this.tracing.EnterMethod(channel.Name);
            ((Channel)channel).Close();
        }

        public void Close(IConnection connection)
        {
            this.tracing.EnterMethod(connection);
            ((Connection)connection).Close();
        }

        /// <summary>
        /// Connections are shared by node address. If the open channel already has a connection for
        /// nodeAddress, the client is added to it and the lesDevice argument is not used. Two calls
        /// with node address 5 therefore return one connection that has both clients registered.
        /// </summary>
        public IResult<IChannel, IConnection> CreateConnection(object client, IChannel channel, IDevice lesDevice, int nodeAddress)
        {
            this.tracing.EnterMethod(channel.Name, lesDevice.DisplayName, nodeAddress);
            if (!channel.IsOpen)
            {
                throw new InvalidOperationException("Channel is not open!");
            }

            foreach (Connection connection in ((Channel)channel).Connections)
            {
                if (connection.NodeAddress == nodeAddress)
                {
                    connection.AddClient(client);
                    this.tracing.LeaveMethod(connection.DisplayName);
                    return new Result<IChannel, IConnection>(channel, connection);
                }
            }
            // No connection with this node address exists yet, so a new one is built for the
            // device, inserted into the channel and given its first client.
            Connection newConnection = new Connection(channel, lesDevice, nodeAddress);
            ((Channel)channel).InsertConnection(newConnection);
            newConnection.AddClient(client);
            this.tracing.LeaveMethod(newConnection.DisplayName);
            return new Result<IChannel, IConnection>(channel, newConnection);
        }

        /// <summary>
        /// Unlike the node-address overload, this one never looks for an existing connection. Each
        /// call inserts a new Connection for the id, even when the id is repeated.
        /// </summary>
        public IResult<IChannel, IConnection> CreateConnection(IChannel channel, string connectionId)
        {
            this.tracing.EnterMethod(channel.Name, connectionId);
            if (!channel.IsOpen)
            {
                throw new InvalidOperationException("Channel is not open!");
            }
            Connection newConnection = new Connection(channel, connectionId);
            ((Channel)channel).InsertConnection(newConnection);
            this.tracing.LeaveMethod(newConnection.DisplayName);
            return new Result<IChannel, IConnection>(channel, newConnection);
        }

        public IResult<IConnection, IItemDefinition> CreateItemDefinitionByCode(IConnection connection, int code, int subCode, ItemDataType itemDataType, int byteLength = 0)
        {
            this.tracing.EnterMethod(connection, code, subCode, itemDataType);
            // The item definition is only built here, not added. Adding it to the channel is done
            // separately through AddItem or AddItems.
            ItemDefinition itemDefinition = ItemDefinition.CreateFromCode(connection, code, subCode, itemDataType);
            this.tracing.LeaveMethod(itemDefinition);
            return new Result<IConnection, IItemDefinition>(connection, itemDefinition);
        }

        public bool ConfigureDevice(IChannel channel, IDictionary<string, object> configureRequest)
        {
            throw new NotImplementedException();
        }

        public IResult<IConnection, IItemDefinition> CreateItemDefinitionByIndex(IConnection connection, int index, int subIndex, ItemDataType itemDataType, int byteLength = 0)
        {
            this.tracing.EnterMethod(connection, index, subIndex, itemDataType);
            ItemDefinition itemDefinition = ItemDefinition.CreateFromIndex(connection, index, subIndex, itemDataType);
            this.tracing.LeaveMethod(itemDefinition);
            return new Result<IConnection, IItemDefinition>(connection, itemDefinition);
        }

        /// <summary>
        /// Reports true once the channel's Open method returns. A failure can only reach the caller
        /// as an exception thrown by Channel.Open.
        /// </summary>
        public IResult<IChannel, bool> Open(IChannel channel)
        {
            this.tracing.EnterMethod(channel.Name);
            ((Channel)channel).Open();
            return new Result<IChannel, bool>(channel, true);
        }

        public IResult<IConnection, bool> Open(IConnection connection)
        {
            this.tracing.EnterMethod(connection);
            ((Connection)connection).Open();
            return new Result<IConnection, bool>(connection, true);
        }

        public IResult<IItemDefinition, object> Read(IChannel channel, IItemDefinition itemDefinition)
        {
            tracing.EnterMethod(channel.Name, itemDefinition.Id);
            return ((Channel)channel).ReadItem(itemDefinition);
        }

        /// <summary>
        /// Reads through the item's definition and moves the value and error object into a result
        /// keyed by the item itself.
        /// </summary>
        public IResult<IItem, object> Read(IChannel channel, IItem item)
        {
            tracing.EnterMethod(channel.Name, item.Id);
            IResult<IItemDefinition, object> result = ((Channel)channel).ReadItem(((Item)item).ItemDefinition);
            tracing.LeaveMethod(result.ResultObject, result.ErrorObject);
            return new Result<IItem, object>(item, result.ResultObject, result.ErrorObject);
        }

        /// <summary>
        /// Reads each definition in turn in enumeration order, giving one result per input.
        /// </summary>
        public ReadOnlyCollection<IResult<IItemDefinition, object>> Read(IChannel channel, IEnumerable<IItemDefinition> itemDefinitions)
        {
            List<IResult<IItemDefinition, object>> results = new List<IResult<IItemDefinition, object>>();
            foreach (IItemDefinition itemDefinition in itemDefinitions)
            {
                IResult<IItemDefinition, object> result = Read(channel, itemDefinition);
                if (result.ResultObject == null && result.ErrorObject == null)
                {
                    // A read that yields a null value without an error object is replaced by a
                    // result holding (short)0. A failed read keeps its null value and its
                    // original error object.
                    result = new Result<IItemDefinition, object>(itemDefinition, (short)0, null);
                }
                results.Add(result);
            }
            return new ReadOnlyCollection<IResult<IItemDefinition, object>>(results);
        }

        /// <summary>
        /// Results come back in input order. Unlike the item-definition overload, a null value here
        /// is returned unchanged and is not replaced by zero.
        /// </summary>
        public ReadOnlyCollection<IResult<IItem, object>> Read(IChannel channel, IEnumerable<IItem> items)
        {
            List<IResult<IItem, object>> results = new List<IResult<IItem, object>>();
            foreach (IItem item in items)
            {
                results.Add(Read(channel, item));
            }
            return new ReadOnlyCollection<IResult<IItem, object>>(results);
        }

        /// <summary>
        /// Closes every channel first and then empties the list under the lock. After this call,
        /// AddChannel always creates new channels.
        /// </summary>
        public void RemoveAllChannels()
        {
            this.tracing.EnterMethod();
            foreach (IChannel channel in this.channels)
            {
                ((Channel)channel).Close();
            }
            lock (this.channels)
            {
                this.channels.Clear();
            }
        }

        /// <summary>
        /// Removes every channel whose device is the same object as onlineDevice. Channels for
        /// other devices are kept.
        /// </summary>
        public void RemoveAllChannelsFromController(IOnlineDevice onlineDevice)
        {
            var itemsToDelete = new List<IChannel>();
            foreach (Channel channel in channels)
            {
                if (channel.OnlineDevice == onlineDevice)
                    itemsToDelete.Add(channel);
            }
            // The matches are gathered first because RemoveChannel removes entries from the list,
            // and changing a List while a foreach runs over it throws an
            // InvalidOperationException.
            foreach (var item in itemsToDelete)
            {
                RemoveChannel(item);
            }
        }

        /// <summary>
        /// Closes the channel before it leaves the list, so a closed channel may still be in the
        /// list for a moment but an open one is never dropped from it.
        /// </summary>
        public void RemoveChannel(IChannel channel)
        {
            this.tracing.EnterMethod(channel.Name);
            Channel thisChannel = (Channel)channel;
            thisChannel.Close();
            lock (this.channels)
            {
                this.channels.Remove(thisChannel);
            }
        }

        public IResult<IItem, bool> RemoveItem(IChannel channel, IItem item)
        {
            this.tracing.EnterMethod(channel.Name, item.Id);
            ((Channel)channel).RemoveItem((Item)item);
            return new Result<IItem, bool>(item, true);
        }

        /// <summary>
        /// Delegates the whole batch to the channel, which builds the per-item results.
        /// </summary>
        public ReadOnlyCollection<IResult<IItem, bool>> RemoveItems(IChannel channel, IEnumerable<IItem> items)
        {
            this.tracing.EnterMethod();
            return ((Channel)channel).RemoveItems(items);
        }

        /// <summary>
        /// Forwards the resume to every registered channel. It is the counterpart of
        /// SuspendDataChange.
        /// </summary>
        public void ResumeDataChange()
        {
            this.tracing.EnterMethod();
            foreach (IChannel channel in channels)
            {
                ((Channel)channel).ResumeDataChange();
            }
        }

        public ReadOnlyCollection<IChannel> SearchAvailableChannels()
        {
            return new ReadOnlyCollection<IChannel>(channels);
        }

        /// <summary>
        /// Throws if the channel is closed. An open channel always yields an empty collection here.
        /// </summary>
        public ReadOnlyCollection<IConnection> SearchAvailableConnections(IChannel channel)
        {
            if (!channel.IsOpen)
            {
                throw new InvalidOperationException("Channel is not open!");
            }
            return new ReadOnlyCollection<IConnection>(new List<IConnection>());
        }

        /// <summary>
        /// Shuts down each channel but leaves them all in the list, unlike RemoveAllChannels, which
        /// also clears it.
        /// </summary>
        public void ShutDown()
        {
            this.tracing.EnterMethod();
            foreach (IChannel channel in channels)
            {
                ((Channel)channel).ShutDown();
            }
        }

        /// <summary>
        /// Only connections whose channel is a Channel with master module type 96 get the shared
        /// file-service adapter. Any other connection, or a channel of another type, gets null.
        /// </summary>
        public IDeviceFileServicesAdapter GetDeviceFileServicesAdapter(IConnection connection)
        {
            Channel channel = connection.Channel as Channel;
            if (channel == null)
                return null;
            if (channel.MasterModuleType != 96)
                return null;
            return deviceFileServiceAdapter;
        }

        /// <summary>
        /// Forwards the suspend to every registered channel. ResumeDataChange reverses it.
        /// </summary>
        public void SuspendDataChange()
        {
            this.tracing.EnterMethod();
            foreach (IChannel channel in this.channels)
            {
                ((Channel)channel).SuspendDataChange();
            }
        }

        public IResult<IItemDefinition, bool> Write(IChannel channel, IItemDefinition itemDefinition, object value)
        {
            this.tracing.EnterMethod(channel.Name, itemDefinition.Id, value);
            return ((Channel)channel).WriteItem(itemDefinition, value);
        }

        /// <summary>
        /// Writes through the item's definition and moves the outcome and error object into a
        /// result keyed by the item.
        /// </summary>
        public IResult<IItem, bool> Write(IChannel channel, IItem item, object value)
        {
            IResult<IItemDefinition, bool> result = ((Channel)channel).WriteItem(((Item)item).ItemDefinition, value);
            this.tracing.LeaveMethod(result.ResultObject, result.ErrorObject);
            return new Result<IItem, bool>(item, result.ResultObject, result.ErrorObject);
        }

        /// <summary>
        /// Writes each dictionary entry separately, in the dictionary's enumeration order, with one
        /// result per entry.
        /// </summary>
        public ReadOnlyCollection<IResult<IItemDefinition, bool>> Write(IChannel channel, IDictionary<IItemDefinition, object> itemValues)
        {
            List<IResult<IItemDefinition, bool>> results = new List<IResult<IItemDefinition, bool>>();
            foreach (KeyValuePair<IItemDefinition, object> itemValue in itemValues)
            {
                IResult<IItemDefinition, bool> result = ((Channel)channel).WriteItem(itemValue.Key, itemValue.Value);
                results.Add(result);
            }
            return new ReadOnlyCollection<IResult<IItemDefinition, bool>>(results);
        }

        public ReadOnlyCollection<IResult<IItem, bool>> Write(IChannel channel, IDictionary<IItem, object> itemValues)
        {
            List<IResult<IItem, bool>> results = new List<IResult<IItem, bool>>();
            MessageBox.Show("Sorry, function not implemented!");
            return new ReadOnlyCollection<IResult<IItem, bool>>(results);
        }

        public IResult<IEnumerable<IResult<IChannel, IConnection>>, bool> CreateMultiConnections(IChannel channel, IEnumerable<string> connectionIds)
        {
            throw new NotImplementedException();
        }

        public IResult<IEnumerable<IResult<IConnection, bool>>, bool> OpenMultiConnections(IEnumerable<IConnection> connections)
        {
            throw new NotImplementedException();
        }

        public IResult<IEnumerable<IConnection>, bool> CloseMultiConnections(IEnumerable<IConnection> connections)
        {
            throw new NotImplementedException();
        }

        public ReadOnlyCollection<IDictionary<string, object>> ScanExtended(IChannel channel)
        {
            throw new NotImplementedException();
        }
    }
}
