using Lanrovel.Engineering;
using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.Engineering.Device.Contracts.Services;
using DorsaVo;
using Lanrovel.Model.Device;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Microsoft.Practices.Unity;

namespace Lanrovel.Adapters.Communication.Simulation
{
    /// <summary>
    /// This class represents the Communication adapter for the Simulation.
    /// It headles all requests to read and to write of the Simulation.
    /// </summary>
    public class CommunicationAdapterSimulation : ICommunicationAdapter, IDisposable
    {
        #region Ctor, Dispose

        /// <summary>
        /// Simulates a communication layer. All requests for writing or reading for live data are
        /// served by this class.
        /// </summary>
        public CommunicationAdapterSimulation()
        {
            // These defaults apply until an AdapterConfig element in a configuration file
            // overrides them.
            ItemManagementDelay = 0;
            ItemAccessDelay = 0;
            DataChangeDelay = 500;
            simulationChannel = new Channel(this, "SimulationChannel");
            IsConfigured = false;

            tracing = SystemManager.GetTracing(this);

            // Registers this instance with the remoting server; ShutDown closes it again.
            Remoting.Server.Initialize(this);
        }

        #endregion

        #region Injected Services

        /// <summary>
        /// DescriptionManager which is used to read the Lxd's.
        /// </summary>
        [Dependency]
        public IDescriptionManager DescriptionManager
        {
            // Asks SystemManager to inject services when the property is read before injection
            // happened.
            get
            {
                if (descriptionManager == null)
                {
                    SystemManager.InjectServices(this);
                }

                return descriptionManager;
            }
            set { descriptionManager = value; }
        }

        /// <summary>
        /// LxdDescriptionManager
        /// </summary>
        [Dependency]
        public ILxdDescriptionManager LxdDescriptionManager
        {
            // Same lazy injection as DescriptionManager.
            get
            {
                if (lxdDescriptionManager == null)
                {
                    SystemManager.InjectServices(this);
                }

                return lxdDescriptionManager;
            }
            set { lxdDescriptionManager = value; }
        }

        #endregion

        #region IDisposable

        /// <summary>
        /// Releases resources including its simulation channel.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases the unmanaged and, optionally, managed resources.
        /// </summary>
        /// <param name="disposing">Determines whether also the managed resources shall be released.</param>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Release managed resources
                simulationChannel.Dispose();
            }
        }

        #endregion

        #region ICommunicationAdapter Implementations

        /// <summary>
        /// Returns the device file services adapter
        /// the device file services adapter is used by the device file services service 
        /// for accessing the device file system
        /// </summary>
        /// <param name="connection">
        /// Contains the connection to a device
        /// </param>
        /// <returns>
        /// the device file services adapter
        /// </returns>
        public IDeviceFileServicesAdapter GetDeviceFileServicesAdapter(IConnection connection)
        {
            // Returns null until a device element with FileHandlers has been read; the connection
            // is not used.
            return deviceFileServicesAdapter;
        }

        /// <summary>
        /// This channel simulates the communication channel.
        /// </summary>
        public ReadOnlyCollection<IChannel> SearchAvailableChannels()
        {
            tracing.EnterMethod();
            var result = new ReadOnlyCollection<IChannel>(new IChannel[] { simulationChannel });
            tracing.LeaveMethod(result);
            return result;
        }

        /// <summary>
        /// Opens this channel.
        /// </summary>
        public IResult<IChannel, bool> Open(IChannel channel)
        {
            tracing.EnterMethod(channel);
            ((Channel)channel).Open();

            // Configuration files are read on first open when not read before.
            if (!IsConfigured)
            {
                // allow to add devices after channel has been opened
                ReadConfigDirectory();
            }

            var res = new Result<IChannel, bool>(channel, true, null);
            tracing.LeaveMethod(res);
            return res;
        }

        /// <summary>
        /// Closes this channel.
        /// </summary>
        public void Close(IChannel channel)
        {
            tracing.EnterMethod(channel);
            ((Channel)channel).Close();
            tracing.LeaveMethod();
        }

        /// <summary>
        /// Informs about changes of the channel state.
        /// Currently never raised because channel state changes of this simulation are the direct consequence of calls
        /// to methods Open and Close by the user.
        /// </summary>
        public event EventHandler<ChannelEventArgs> ChannelStateChanged;

        /// <summary>
        /// Returns all devices available on the specified channel.
        /// For the simulation this returns all currently registered devices.
        /// </summary>
        public ReadOnlyCollection<IConnection> SearchAvailableConnections(IChannel channel)
        {
            tracing.EnterMethod(channel);

            // Every call creates and opens a new connection per device and inserts it into the
            // channel.
            if (!channel.IsOpen)
            {
                // throws: If channel is closed
                throw new InvalidOperationException("Channel is not open!");
            }

            var list = new List<IConnection>(devices.Count);
            foreach (string deviceId in devices.Keys)
            {
                var connection = new Connection(channel, deviceId);
                connection.Open();
                ((Channel)channel).InsertConnection(connection);
                list.Add(connection);
            }

            var res = new ReadOnlyCollection<IConnection>(list);
            tracing.LeaveMethod(res);
            return res;
        }

        /// <summary>
        /// This functions offers the possibility to get information and capabilities about connected devices.
        /// </summary>
        public ReadOnlyCollection<IDictionary<string, object>> ScanExtended(IChannel channel)
        {
            // empty implementation
            return new ReadOnlyCollection<IDictionary<string, object>>(new IDictionary<string, object>[0]);
        }

        /// <summary>
        /// This functions can be used to configure the connected devices.
        /// </summary>
        public bool ConfigureDevice(IChannel channel, IDictionary<string, object> configureRequest)
        {
            // empty implementation
            return false;
        }

        /// <summary>
        /// Creates a connection with a device for the simulation.
        /// An exception is thrown if the channel is closed.
        /// </summary>
        public IResult<IChannel, IConnection> CreateConnection(IChannel channel, string connectionId)
        {
            tracing.EnterMethod(channel, connectionId);

            // throws: If channel is closed
            if (!channel.IsOpen)
            {
                throw new InvalidOperationException("Channel is not open!");
            }

            var connection = new Connection(channel, connectionId);
            connection.Open();
            ((Channel)channel).InsertConnection(connection);

            var res = new Result<IChannel, IConnection>(channel, connection, null);
            tracing.LeaveMethod(res);
            return res;
        }

        /// <summary>
        /// Creates connections with multiple devices for the simulation.
        /// Connections that cannot be created are returned with an error.
        /// </summary>
        public IResult<IEnumerable<IResult<IChannel, IConnection>>, bool> CreateMultiConnections(IChannel channel, IEnumerable<string> connectionIds)
        {
            // This flag is set to true when all connections were created successfully
            bool success = true;

            var connectionResultList = new List<IResult<IChannel, IConnection>>();

            // Open connections
            foreach (string connectionId in connectionIds)
            {
                // A failed creation still yields a result carrying the exception's HResult as
                // error, so the list has one entry per requested id in order.
                IResult<IChannel, IConnection> connectionResult;
                try
                {
                    connectionResult = CreateConnection(channel, connectionId);
                }
                catch (Exception ex)
                {
                    // Create dummy connection if creating connection has failed
                    var connection = new Connection(channel, connectionId);
                    connectionResult = new Result<IChannel, IConnection>(channel, connection, ex.HResult);
                }

                // Add result to list
                connectionResultList.Add(connectionResult);

                // Clear success flag if one connection has failed
                if (connectionResult.HasError)
                {
                    success = false;
                }
            }

            // On failure the flag is both result and error object; a full success carries null as
            // its error object.
            return new Result<IEnumerable<IResult<IChannel, IConnection>>, bool>(connectionResultList, success, success ? null : (object)success);
        }

        /// <summary>
        /// Opens the connection to a device for the simulation.
        /// </summary>
        public IResult<IConnection, bool> Open(IConnection connection)
        {
            tracing.EnterMethod(connection);
            ((Connection)connection).Open();
            var res = new Result<IConnection, bool>(connection, true, null);
            tracing.LeaveMethod(res);
            return res;
        }

        /// <summary>
        /// Opens multiple connections to multiple devices for the simulation.
        /// </summary>
        public IResult<IEnumerable<IResult<IConnection, bool>>, bool> OpenMultiConnections(IEnumerable<IConnection> connections)
        {
            var results = new List<IResult<IConnection, bool>>();

            foreach (var connection in connections)
            {
                results.Add(Open(connection));
            }

            // Always reports success; individual results come from Open.
            return new Result<IEnumerable<IResult<IConnection, bool>>, bool>(results, true, null);
        }

        /// <summary>
        /// Closes the connection to a device for the simulation.
        /// </summary>
        public void Close(IConnection connection)
        {
            tracing.EnterMethod(connection);
            ((Connection)connection).Close();
            tracing.LeaveMethod();
        }

        /// <summary>
        /// Closes multiple connections to multiple devices for the simulation.
        /// </summary>
        public IResult<IEnumerable<IConnection>, bool> CloseMultiConnections(IEnumerable<IConnection> connections)
        {
            // The sequence is materialised once so the same connections are closed and returned.
            var connectionList = connections.ToList();
            foreach (var connection in connectionList)
            {
                Close(connection);
            }

            return new Result<IEnumerable<IConnection>, bool>(connectionList, true, null);
        }

        /// <summary>
        /// Authenticate a connection at the Simulated device.
        /// </summary>
        public void Authenticate(IConnection connection, string userName, string password)
        {
            // The password is not passed to tracing and no check is made.
            tracing.EnterMethod(connection, userName);
            tracing.LeaveMethod();
        }

        /// <summary>
        /// This function creates an item definition item by an index, sub index and data type.
        /// The created item can be added to a channel. The index must be in the legomat address range.
        /// </summary>
        /// <returns>
        /// The created item definition.
        /// </returns>
        /// <param name="connection">The connection.</param><param name="index">The index.</param><param name="subIndex">The sub index.</param><param name="itemDataType">The item data type.</param><param name="byteLength">The byte length of the item. This value is not needed for atomar item data types.</param>
        public IResult<IConnection, IItemDefinition> CreateItemDefinitionByIndex(IConnection connection, int index, int subIndex, ItemDataType itemDataType, int byteLength)
        {
            // byteLength is not used by the simulation.
            tracing.EnterMethod(connection, index, subIndex, itemDataType);
            var item = ItemDefinition.FromIndex(connection, index, subIndex, itemDataType);
            var result = new Result<IConnection, IItemDefinition>((IConnection)connection, item, null);
            tracing.LeaveMethod(result);
            return result;
        }

        /// <summary>
        /// This function creates an item definition item by an index, sub index and data type.
        /// The created item can be added to a channel. The index must be in the lexcom address range.
        /// In the simulation the lexcom codes are treated the same way as the legomat indexes.
        /// </summary>
        /// <returns>
        /// The created item definition.
        /// </returns>
        /// <param name="connection">The connection.</param><param name="code">The lexcom code.</param><param name="subCode">the lexcom sub code.</param><param name="itemDataType">The item data type.</param><param name="byteLength">The byte length of the item. This value is not needed for atomar item data types.</param>
        public IResult<IConnection, IItemDefinition> CreateItemDefinitionByCode(IConnection connection, int code, int subCode, ItemDataType itemDataType, int byteLength)
        {
            tracing.EnterMethod(connection, code, subCode, itemDataType);
            var item = ItemDefinition.FromCode(connection, code, subCode, itemDataType);
            var result = new Result<IConnection, IItemDefinition>((IConnection)connection, item, null);
            tracing.LeaveMethod(result);
            return result;
        }

        /// <summary>
        /// Adds an item to the buffer of this channel. The item whose add is successful will have data change messages
        /// whenever there are data changes, except if the channel has suspended this function.
        /// The added items are only buffered locally (for being read automatically to inform subscribers about data changes),
        /// it is not granted that the item is set on the Simulation at the same time as this method returns. 
        /// </summary>
        /// <param name="channel">The channel where to add this item.</param>
        /// <param name="itemDefinition">This is an item which will be added.</param>
        /// <returns>Returns the result of operation with the added item.</returns>
        public IResult<IItemDefinition, IItem> AddItem(IChannel channel, IItemDefinition itemDefinition)
        {
            tracing.EnterMethod(channel, itemDefinition);
            var result = ((Channel)channel).AddItem((ItemDefinition)itemDefinition);
            tracing.LeaveMethod(result);
            return result;
        }

        /// <summary>
        /// Adds a collection of items to the buffer of this channel. The items whose add is successful will have data change messages
        /// whenever there are data changes, except if the channel has suspended this function.
        /// The added items are only buffered locally (for being read automatically to inform subscribers about data changes),
        /// it is not granted that the items are set on the Simulation at the same time as this method returns.
        /// </summary>
        /// <param name="channel">The channel where to add this list of items.</param>
        /// <param name="itemDefinitions">This is a collection of Item which will be added.</param>
        /// <returns>Returns a collection of results with added items.</returns>
        public ReadOnlyCollection<IResult<IItemDefinition, IItem>> AddItems(IChannel channel, IEnumerable<IItemDefinition> itemDefinitions)
        {
            tracing.EnterMethod(channel, itemDefinitions);
            var results = new List<IResult<IItemDefinition, IItem>>();
            foreach (var itemDefinition in itemDefinitions)
            {
                results.Add(((Channel)channel).AddItem((ItemDefinition)itemDefinition));
            }
            var result = new ReadOnlyCollection<IResult<IItemDefinition, IItem>>(results);
            tracing.LeaveMethod(result);
            return result;
        }

        /// <summary>
        /// Removes an item from the buffer of this channel. This will cause no more data change messages of this item, except there have
        /// been scheduled already any messages (which is unlikely).
        /// </summary>
        public IResult<IItem, bool> RemoveItem(IChannel channel, IItem item)
        {
            tracing.EnterMethod(channel, item);
            ((Channel)channel).RemoveItem((Item)item);
            var result = new Result<IItem, bool>(item, true, null);
            tracing.LeaveMethod(result);
            return result;
        }

        /// <summary>
        /// Removes a collection of items from the buffer of this channel. This will cause no more data change messages of this item, except there havebeen scheduled 
        /// already any messages (which is unlikely).
        /// </summary>
        public ReadOnlyCollection<IResult<IItem, bool>> RemoveItems(IChannel channel, IEnumerable<IItem> items)
        {
            tracing.EnterMethod(channel, items);
            var results = new List<IResult<IItem, bool>>();
            foreach (IItem item in items)
            {
                ((Channel)channel).RemoveItem((Item)item);
                results.Add(new Result<IItem, bool>(item, true, null));
            }
            var result = new ReadOnlyCollection<IResult<IItem, bool>>(results);
            tracing.LeaveMethod(result);
            return result;
        }

        /// <summary>
        /// Reads synchronously a specified item definition. The item is added to the channel for the read and removed afterwards.
        /// If adding the item fails the error is returned.
        /// </summary>
        /// <param name="channel">The channel where this item is added.</param>
        /// <param name="itemDefinition">The item which will be read.</param>
        /// <returns>The result object of the item.</returns>
        public IResult<IItemDefinition, object> Read(IChannel channel, IItemDefinition itemDefinition)
        {
            tracing.EnterMethod(channel, itemDefinition);
            // The definition is added only for the duration of the read and removed afterwards.
            IResult<IItemDefinition, IItem> addResult = AddItem(channel, itemDefinition);
            // Returns early without leaving a trace for the method exit.
            if (addResult.HasError) return new Result<IItemDefinition, object>(itemDefinition, null, addResult.ErrorObject);

            IItem item = addResult.ResultObject;
            var readResult = Read(channel, item);
            RemoveItem(channel, item);
            var result = new Result<IItemDefinition, object>(itemDefinition, readResult.ResultObject, readResult.ErrorObject);
            tracing.LeaveMethod(result);
            return result;
        }

        /// <summary>
        /// Reads synchronously a specified item. This item must have been added to the channel before (but may have been removed since then).
        /// If the item has not been added to the channel a null object will be returned.
        /// </summary>
        public IResult<IItem, object> Read(IChannel channel, IItem item)
        {
            tracing.EnterMethod(channel, item);
            var result = ((Channel)channel).ReadItem((Item)item);
            tracing.LeaveMethod(result);
            return result;
        }

        /// <summary>
        /// Reads synchronously a collection of item definitions.
        /// Each item is added to the channel for the read and removed afterwards.
        /// </summary>
        /// <param name="channel">The channel where these items are added.</param>
        /// <param name="itemDefinitions">The collection of items which will be read.</param>
        /// <returns>Returns a collection of the result objects.</returns>
        public ReadOnlyCollection<IResult<IItemDefinition, object>> Read(IChannel channel, IEnumerable<IItemDefinition> itemDefinitions)
        {
            tracing.EnterMethod(channel, itemDefinitions);
            var results = new List<IResult<IItemDefinition, object>>();
            foreach (var itemDefinition in itemDefinitions)
            {
                results.Add(Read(channel, itemDefinition));
            }
            var result = new ReadOnlyCollection<IResult<IItemDefinition, object>>(results);
            tracing.LeaveMethod(result);
            return result;
        }

        /// <summary>
        /// Reads synchronously a collection of items. The items must have been added to the channel before
        /// (but may have been removed since then).
        /// If some of the items have not been added to the channel null objects will be returned for this items.
        /// </summary>
        public ReadOnlyCollection<IResult<IItem, object>> Read(IChannel channel, IEnumerable<IItem> items)
        {
            tracing.EnterMethod(channel, items);
            var results = new List<IResult<IItem, object>>();
            foreach (var item in items)
            {
                results.Add(Read(channel, item));
            }
            var result = new ReadOnlyCollection<IResult<IItem, object>>(results);
            tracing.LeaveMethod(result);
            return result;
        }

        /// <summary>
        /// Write a value synchronously to a specified item.
        /// This will cause a data change notification even if the specified value is already set.
        /// </summary>
        public IResult<IItemDefinition, bool> Write(IChannel channel, IItemDefinition itemDefinition, object value)
        {
            tracing.EnterMethod(channel, itemDefinition, value);
            IResult<IItemDefinition, IItem> addResult = AddItem(channel, itemDefinition);
            // Returns early without leaving a trace for the method exit.
            if (addResult.HasError) return new Result<IItemDefinition, bool>(itemDefinition, false, addResult.ErrorObject);

            IItem item = addResult.ResultObject;
            var writeResult = Write(channel, item, value);
            RemoveItem(channel, item);
            var result = new Result<IItemDefinition, bool>(itemDefinition, writeResult.ResultObject, writeResult.ErrorObject);
            tracing.LeaveMethod(result);
            return result;
        }

        /// <summary>
        /// Write a value synchronously to a specified item.
        /// This will cause a data change notification even if the specified value is already set.
        /// </summary>
        public IResult<IItem, bool> Write(IChannel channel, IItem item, object value)
        {
            tracing.EnterMethod(channel, item, value);
            var result = ((Channel)channel).WriteItem((Item)item, value);
            tracing.LeaveMethod(result);
            return result;
        }

        /// <summary>
        /// Write a collection of item values synchronously.
        /// This will cause a data change notification even if a specified value is already set.
        /// </summary>
        /// <param name="channel">The channel where this item is added.</param>
        /// <param name="itemValues">Contains the item which will be changed and it's needed value as a dictionary</param>
        public ReadOnlyCollection<IResult<IItemDefinition, bool>> Write(IChannel channel, IDictionary<IItemDefinition, object> itemValues)
        {
            tracing.EnterMethod(channel, itemValues);
            var results = new List<IResult<IItemDefinition, bool>>();
            foreach (var dictEntry in itemValues)
            {
                results.Add(Write(channel, dictEntry.Key, dictEntry.Value));
            }
            var result = new ReadOnlyCollection<IResult<IItemDefinition, bool>>(results);
            tracing.LeaveMethod(result);
            return result;
        }

        /// <summary>
        /// Write a collection of item values synchronously.
        /// This will cause a data change notification even if a specified value is already set.
        /// </summary>
        /// <param name="channel">The channel where this item is added.</param>
        /// <param name="itemValues">Contains the item which will be changed and it's needed value as a dictionary</param>
        public ReadOnlyCollection<IResult<IItem, bool>> Write(IChannel channel, IDictionary<IItem, object> itemValues)
        {
            tracing.EnterMethod(channel, itemValues);
            var results = new List<IResult<IItem, bool>>();
            foreach (var dictEntry in itemValues)
            {
                results.Add(Write(channel, dictEntry.Key, dictEntry.Value));
            }
            var result = new ReadOnlyCollection<IResult<IItem, bool>>(results);
            tracing.LeaveMethod(result);
            return result;
        }

        /// <summary>
        /// Notifies that the value of an item was changed.
        /// If the channel has an event subscription then its delegate will be invoked.
        /// </summary>
        public event EventHandler<OnDataChangeEventArgs> OnDataChange;

        /// <summary>
        /// Suspends the data change messages for all buffered items of this channel (all added items).
        /// If not (successfully) suspended or no bufferes exposed, this function has no effect.
        /// </summary>
        public void SuspendDataChange()
        {
            tracing.EnterMethod();
            simulationChannel.SuspendDataChange();
            tracing.LeaveMethod();
        }

        /// <summary>
        /// Resumes the data change messages for all buffered items of this channel (all added items).
        /// If not suspended or no buffers exposed, this function has no effect.
        /// </summary>
        public void ResumeDataChange()
        {
            tracing.EnterMethod();
            simulationChannel.ResumeDataChange();
            tracing.LeaveMethod();
        }

        /// <summary>
        /// Cleans up all used resources and performs finalization tasks for each used channel.
        /// </summary>
        public void ShutDown()
        {
            tracing.EnterMethod();
            simulationChannel.ShutDown();
            Remoting.Server.Close();
            tracing.LeaveMethod();
        }

        /// <summary>
        /// Notifies the data change event.
        /// If the data change stream is inactive (suspended) this message will be ignored.
        /// </summary>
        /// <param name="channel">The communication channel</param>
        /// <param name="itemResult">The item which has changed.</param>
        internal void NotifyDataChange(IChannel channel, IResult<IItem, object> itemResult)
        {
            tracing.EnterMethod(channel, itemResult);
            NotifyDataChange(channel, new[] { itemResult });
            tracing.LeaveMethod();
        }

        /// <summary>
        /// Notifies the data change event.
        /// If the data change stream is inactive (suspended) this message will be ignored.
        /// </summary>
        /// <param name="channel">The communication channel</param>
        /// <param name="itemResults">The items which has changed.</param>
        internal void NotifyDataChange(IChannel channel, IEnumerable<IResult<IItem, object>> itemResults)
        {
            tracing.EnterMethod(channel, itemResults);
            // Handlers run synchronously on the calling thread; an exception from a subscriber
            // leaves this method.
            if (OnDataChange != null)
            {
                OnDataChange.Invoke(this, new OnDataChangeEventArgs(channel, new ReadOnlyCollection<IResult<IItem, object>>(itemResults)));
            }
            tracing.LeaveMethod();
        }

        #endregion


        #region Internals

        // Dictionary which maps device ids to device objects.
        private readonly Dictionary<string, SimulatedDevice> devices = new Dictionary<string, SimulatedDevice>();

        /// <summary>
        /// Returns the devices.
        /// </summary>
        public ReadOnlyCollection<SimulatedDevice> Devices
        {
            // Reading Devices may trigger reading the configuration directory.
            get
            {
                if (!IsConfigured)
                {
                    // allow to open the channel first, then add devices
                    ReadConfigDirectory();
                }

                // Wraps the live value collection, so devices added later appear in it.
                return new ReadOnlyCollection<SimulatedDevice>(devices.Values);
            }
        }

        // A counter used to automatically calculate free device ids.
        private int deviceCounter = 1;

        /// <summary>
        /// Calculate a free device id.
        /// </summary>
        public string CalculateFreeDeviceId()
        {
            while (deviceCounter < 10000)
            {
                string id = string.Format(CultureInfo.InvariantCulture, "Device {0}", deviceCounter);

                // We have to verify that the id is really not used because the user
                // may already have added devices.
                if (devices.ContainsKey(id))
                {
                    // The counter is advanced only past used ids; the returned id is not reserved,
                    // so calling this twice without creating a device gives the same id.
                    deviceCounter++;
                }
                else
                {
                    return id;
                }
            }

            // All 10000 ids are in use.
            return null;
        }

        /// <summary>
        /// Method to create a simulated Lanrovel device with its parameters.
        /// </summary>
        /// <param name="id">The ID of the device, this will be the connectionpath.</param>
        /// <param name="lxdDevice">The LXDDevice that represents all parametes of the device.</param>
        /// <param name="moduleSlots">The module slots with the device modules</param>
        /// <returns>Retuns the simuated device reference</returns>
        public SimulatedDevice CreateDevice(string id, LXDDevice lxdDevice, List<DeviceModuleSlot> moduleSlots)
        {
            // Throws ArgumentException when id is already registered.
            tracing.EnterMethod(id, lxdDevice);

            var device = new SimulatedDevice(id, lxdDevice, moduleSlots);
            devices.Add(id, device);

            tracing.LeaveMethod(device);
            return device;
        }

        /// <summary>
        /// Method to create a simulated Lanrovel device with its parameters.
        /// </summary>
        /// <param name="id">The ID of the device, this will be the connectionpath.</param>
        /// <param name="lxdDevice">The LXDDevice that represents all parametes of the device.</param>
        /// <returns>Retuns the simuated device reference</returns>
        public SimulatedDevice CreateDevice(string id, LXDDevice lxdDevice)
        {
            tracing.EnterMethod(id, lxdDevice);

            var device = CreateDevice(id, lxdDevice, new List<DeviceModuleSlot>());

            tracing.LeaveMethod(device);
            return device;
        }

        /// <summary>
        /// Returns the simulated device for the given device id.
        /// </summary>
        /// <param name="id">
        /// The device id.
        /// </param>
        /// <returns>
        /// The simulated device.
        /// </returns>
        public SimulatedDevice GetDevice(string id)
        {
            tracing.EnterMethod(id);
            // Throws KeyNotFoundException for an unknown id.
            var device = devices[id];

            tracing.LeaveMethod(device);
            return device;
        }

        /// <summary>
        /// Determines whether creating item definitions by index is allowed to be performed in another thread.
        /// Threading behaviour is simulated by a delay.
        /// Creating item definitions by code is not affected.
        /// Default is 0.
        /// </summary>
        public int ItemManagementDelay { get; private set; }

        /// <summary>
        /// Determines whether writing item values syncronously is allowed to be performed in another thread.
        /// Threading behaviour is simulated by a delay.
        /// Default is 0.
        /// </summary>
        public int ItemAccessDelay { get; private set; }

        /// <summary>
        /// Determines whether data change notification is allowed to be performed in another thread.
        /// Threading behaviour is simulated by a delay.
        /// Default is 500.
        /// </summary>
        public int DataChangeDelay { get; private set; }

        /// <summary>
        /// Returns or sets a directory scanned by ReadConfigDirectory.
        /// </summary>
        public DirectoryInfo ConfigDirectory { get; set; }

        /// <summary>
        /// Determines whether configuration files have already been read into the dictionary.
        /// </summary>
        public bool IsConfigured { get; private set; }

        /// <summary>
        /// Reads all configuration files of the config directory.
        /// </summary>
        public void ReadConfigDirectory()
        {
            tracing.EnterMethod();

            // Configuration is read once; later calls return immediately even if ConfigDirectory
            // changed.
            if (IsConfigured) return;
            // Leaves IsConfigured false when no directory is set or it does not exist, so Open and
            // Devices try again later.
            if (ConfigDirectory == null || !ConfigDirectory.Exists) return;

            tracing.Info("Read config dir {0}", ConfigDirectory.FullName);
            FileInfo[] fileInfos = ConfigDirectory.GetFiles();
            foreach (var fileInfo in fileInfos)
            {
                try
                {
                    // A failure in one file is logged and does not stop the other files; devices
                    // created before the failure stay registered.
                    ReadConfigFile(fileInfo.FullName);
                }
                catch (Exception exception)
                {
                    tracing.Exception(exception);
                }
            }

            // Set after all files are tried, even if some failed, so failed files are not read
            // again.
            IsConfigured = true;
            tracing.LeaveMethod();
        }

        /// <summary>
        /// Imports a device configuration file and creates the corresponding simulated device.
        /// </summary>
        /// <param name="fileName">
        /// The configuration file to read.
        /// </param>
        public void ReadConfigFile(string fileName)
        {
            tracing.EnterMethod(fileName);

            var xmlDoc = new XmlDocument();
            // With no resolver, external entities and DTDs referenced by the file are not fetched.
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(fileName);
            var rootNode = xmlDoc.DocumentElement;
            if (rootNode == null)
            {
                return;
            }

            // Read adater configurations
            var adapterConfigElements = rootNode.GetElementsByTagName("AdapterConfig");
            // Every AdapterConfig in every file is applied in order, so the last value read for a
            // delay wins across files.
            foreach (XmlElement adapterConfigElement in adapterConfigElements)
            {
                if (adapterConfigElement.HasAttribute("ItemAccessDelay"))
                {
                    // int.Parse throws on a non-numeric value and aborts the rest of this file.
                    ItemAccessDelay = int.Parse(adapterConfigElement.GetAttribute("ItemAccessDelay"), CultureInfo.InvariantCulture);
                }
                if (adapterConfigElement.HasAttribute("ItemManagementDelay"))
                {
                    ItemManagementDelay = int.Parse(adapterConfigElement.GetAttribute("ItemManagementDelay"), CultureInfo.InvariantCulture);
                }
                if (adapterConfigElement.HasAttribute("DataChangeDelay"))
                {
                    DataChangeDelay = int.Parse(adapterConfigElement.GetAttribute("DataChangeDelay"), CultureInfo.InvariantCulture);
                }
            }

            // Read simulated devices
            var deviceElements = rootNode.GetElementsByTagName("SimulatedDevice");
            foreach (XmlElement deviceElement in deviceElements)
            {
                // Get device path
                string id = deviceElement.HasAttribute("ConnectionPath")
                                ? deviceElement.GetAttribute("ConnectionPath")
                                : CalculateFreeDeviceId();

                // Find matching device description
                XmlElement lsiElement = deviceElement["LanrovelSoftwareIdentification"];
                if (lsiElement == null) continue;
                var deviceDescription = GetDescription(lsiElement) as IMergeableDeviceDescription;
                if (deviceDescription == null) continue;

                // Check if XML file declares modules to be merged into the device
                XmlElement mergeModulesElement = deviceElement["MergeModules"];
                if (mergeModulesElement != null)
                {
                    // Create a merged copy of the device description with the modules
                    deviceDescription = deviceDescription.LoadNewInstance() as IMergeableDeviceDescription;
                    if (deviceDescription == null) continue;
                    // idx counts the identification elements in MergeModules and is passed to
                    // Merge as the position; it advances even when no description matched, so
                    // positions follow the XML order.
                    int idx = 0;
                    foreach (XmlElement moduleLsiElement in mergeModulesElement.GetElementsByTagName("LanrovelSoftwareIdentification").Cast<XmlElement>())
                    {
                        var moduleDescriptions = GetModuleDescriptions(deviceDescription, moduleLsiElement);
                        foreach (var moduleDescription in moduleDescriptions)
                        {
                            deviceDescription.Merge(moduleDescription, idx);
                        }
                        idx++;
                    }
                }

                // Load the lxd file.
                LXD lxd = LxdDescriptionManager.GetLxd(deviceDescription);
                if (lxd == null) continue;
                if (lxd.Device == null) continue;

                var moduleSlots = new List<DeviceModuleSlot>();
                XmlElement deviceModulesElement = deviceElement["DeviceModules"];
                if (deviceModulesElement != null)
                {
                    // Searches all DeviceModule descendants of the device element, not only those
                    // under DeviceModules; the element only decides whether the search runs at
                    // all.
                    var moduleElements = deviceElement.GetElementsByTagName("DeviceModule");
                    foreach (XmlElement moduleElement in moduleElements)
                    {
                        // Find matching module description
                        XmlElement moduleLsiElement = moduleElement["LanrovelSoftwareIdentification"];
                        if (moduleLsiElement == null) continue;
                        var moduleDescription = GetModuleDescription(deviceDescription, moduleLsiElement);
                        if (moduleDescription == null) continue;
                        // GetLxd is not null-checked here although GetModuleDescription already
                        // skipped descriptions without an LXD.
                        var lxdModule = LxdDescriptionManager.GetLxd(moduleDescription).DeviceModule;
                        string slotName = moduleElement.GetAttribute("SlotName");
                        int slotOffset = 0;
                        // Rejects a second module for the same slot name; the exception aborts
                        // this file, leaving devices created earlier in it registered.
                        foreach (DeviceModuleSlot tempSlot in moduleSlots)
                        {
                            if (tempSlot.SlotName == slotName)
                            {
                                throw new Exception(string.Format("Slot name {0} is used twice. Only one slot usage is allowed per slot.", slotName));
                            }
                        }
                        // The offset stays 0 when the device has no slot with this name.
                        foreach (LXDSlot slot in lxd.Device.SlotList.Slots)
                        {
                            if (slot.SlotName == slotName)
                            {
                                if (slot.SlotType != lxdModule.SlotType)
                                {
                                    throw new Exception(string.Format("Type of slot {0} does not match with device module slot type.", slotName));
                                }

                                slotOffset = slot.Offset;
                                break;
                            }
                        }
                        moduleSlots.Add(new DeviceModuleSlot(lxdModule, slotName, slotOffset));
                    }
                }

                // Create device.
                SimulatedDevice device = CreateDevice(id, lxd.Device, moduleSlots);

                // Initialize read-handlers for device and modules
                RegisterReadHandlers(device, deviceElement);
                if (deviceModulesElement != null)
                {
                    var moduleElements = deviceElement.GetElementsByTagName("DeviceModule");
                    foreach (XmlElement moduleElement in moduleElements)
                    {
                        RegisterReadHandlers(device, moduleElement);
                    }
                }

                // Initialize write-handlers
                XmlElement handlersElement = deviceElement["WriteHandlers"];
                if (handlersElement != null)
                {
                    var writeHandlerElements = handlersElement.GetElementsByTagName("WriteHandler");
                    foreach (XmlElement writeHandlerElement in writeHandlerElements)
                    {
                        var writeHandler = LoadWriteHandler(writeHandlerElement.GetAttribute("Name"));
                        if (writeHandler != null)
                        {
                            writeHandler.Initialize(writeHandlerElement);
                            device.Register(writeHandler);
                        }
                    }
                }

                // Initialize device threads
                handlersElement = deviceElement["Threads"];
                if (handlersElement != null)
                {
                    var threadElements = handlersElement.GetElementsByTagName("Thread");
                    foreach (XmlElement threadElement in threadElements)
                    {
                        var deviceThread = LoadDeviceThread(threadElement.GetAttribute("Name"), device);
                        if (deviceThread != null)
                        {
                            deviceThread.Initialize(threadElement);
                            device.Register(deviceThread);
                        }
                    }
                }

                ReadFileHandlers(deviceElement, fileName);
            }
            tracing.LeaveMethod();
        }

        /// <summary>
        /// Builds the file services adapter from the DiskFileHandler entries of one device element;
        /// nothing changes when the element has no FileHandlers child.
        /// </summary>
        private void ReadFileHandlers(XmlElement parentElement, string simulationFilePath)
        {
            var fileHandlersElement = parentElement["FileHandlers"];
            if(fileHandlersElement != null)
            {
                var diskFileHandlerConfigurations = new List<FileHandler.DiskFileHandler>();

                var fileHandlerElements = fileHandlersElement.GetElementsByTagName("FileHandler");
                // The loop body is the single if statement below; elements with any other Name are
                // ignored.
                foreach (XmlElement fileHandlerElement in fileHandlerElements)

                    if (fileHandlerElement.GetAttribute("Name").Equals("DiskFileHandler", StringComparison.OrdinalIgnoreCase))
                    {
                        var deviceFilePath = fileHandlerElement.GetAttribute("DeviceFilePath");

                        var diskFileName = fileHandlerElement.GetAttribute("DiskFile");

                        //check if the disk file name is an absolute or relative (to the sim file directory) path
                        if (!File.Exists(diskFileName))
                        {
                            var path = Path.GetDirectoryName(simulationFilePath);
                            if (path != null)
                            {
                                diskFileName = Path.Combine(path, diskFileName);
                            }
                        }

                        if(!string.IsNullOrEmpty(deviceFilePath) && !string.IsNullOrEmpty(diskFileName))
                        {
                            int delay;
                            // A missing or invalid Delay leaves delay at 0 because TryParse sets
                            // the out value to 0 on failure.
                            Int32.TryParse(fileHandlerElement.GetAttribute("Delay"), NumberStyles.Integer, CultureInfo.InvariantCulture, out delay);

                            diskFileName = Path.GetFullPath(diskFileName);
                            diskFileHandlerConfigurations.Add(new FileHandler.DiskFileHandler { DeviceFilePath = deviceFilePath, DiskFile = new FileInfo(diskFileName), Delay = delay });
                        }
                    }

                // The adapter is replaced for every device element with FileHandlers, so after
                // reading all files only the configuration of the last such device is returned by
                // GetDeviceFileServicesAdapter.
                deviceFileServicesAdapter = new FileHandler.DeviceFileServicesAdapter(diskFileHandlerConfigurations);
            }
        }

        /// <summary>
        /// Registers handlers from every ReadHandlers descendant of element. For the device element
        /// this includes ReadHandlers nested inside its DeviceModule elements, which are then
        /// registered again in the module pass.
        /// </summary>
        private void RegisterReadHandlers(SimulatedDevice device, XmlElement element)
        {
            if (element == null || device == null) return;
            var handlersElements = element.GetElementsByTagName("ReadHandlers");
            foreach (XmlElement handlersElement in handlersElements)
            {
                var readHandlerElements = handlersElement.GetElementsByTagName("ReadHandler");
                foreach (XmlElement readHandlerElement in readHandlerElements)
                {
                    var readHandler = LoadReadHandler(readHandlerElement.GetAttribute("Name"));
                    if (readHandler != null)
                    {
                        readHandler.Initialize(readHandlerElement);
                        device.Register(readHandler);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the highest-version device description whose LXD identification matches the XML
        /// identification, resolving a preview first; null when none matches.
        /// </summary>
        private IDeviceDescription GetDescription(XmlElement lsiElement)
        {
            tracing.EnterMethod(lsiElement);

            var descriptions = new List<IDeviceDescription>();
            foreach (var description in DescriptionManager.DeviceDescriptions)
            {
                LXD lxd = LxdDescriptionManager.GetLxd(description);
                if (lxd == null) continue;
                LXDDevice lxdDevice = lxd.Device;
                if (lxdDevice == null) continue;
                LXDIdentity lxdIdentity = lxdDevice.Identity;
                if (lxdIdentity == null) continue;
                LXDLanrovelSoftwareIdentification lxdLsi = lxdIdentity.LanrovelSoftwareIdentification;
                if (lxdLsi == null) continue;

                // A missing EncodedType attribute yields an empty string, which only matches
                // descriptions whose encoded type is also empty.
                if (lsiElement.GetAttribute("EncodedType") != lxdLsi.EncodedType) continue;

                // Check if version attribute is available
                if (lsiElement.HasAttribute("Version"))
                {
                    // new Version throws on a malformed string; the exception leaves
                    // ReadConfigFile and is logged per file by ReadConfigDirectory, so the
                    // remaining devices of that file are not read.
                    var version = new Version(lsiElement.GetAttribute("Version"));
                    // Skips descriptions newer than the version given in the file, so the
                    // attribute acts as an upper bound; the highest version at or below it is then
                    // chosen by GetHighestVersion. For example, with Version="2.1" a 2.0
                    // description is kept and a 2.2 one is skipped.
                    if(lxdLsi.TypedVersion > version) continue;
                }

                // Every child element of the identification in the XML must be found in the LXD
                // identification with all of its attributes equal; extra LXD children are ignored.
                bool matches = true;
                foreach (var childLsiObject in lsiElement.ChildNodes)
                {
                    var childLsiElement = childLsiObject as XmlElement;
                    if (childLsiElement != null)
                    {
                        if (!HasChildElement(lxdLsi, childLsiElement))
                        {
                            matches = false;
                            break;
                        }
                    }
                }

                if (matches)
                {
                    descriptions.Add(description);
                }
            }

            var desc = GetHighestVersion<IDeviceDescription>(descriptions);

            // Preview descriptions are resolved only after selection, so only the chosen one is
            // loaded fully.
            if(desc != null && desc.IsPreview)
            {
                DescriptionManager.ResolvePreview(desc);
            }

            tracing.LeaveMethod(desc);
            return desc;
        }

        /// <summary>
        /// Picks the description with the greatest Identity.Version, keeping the first one seen on
        /// a tie; returns default(T) (null for reference types) for an empty sequence.
        /// </summary>
        private static T GetHighestVersion<T>(IEnumerable<T> descriptions) where T : IDeviceDescription
        {
            T heighestDescription = default(T);
            foreach (var description in descriptions)
            {
                if (heighestDescription == null)
                {
                    heighestDescription = description;
                    continue;
                }

                // Strictly greater, so of two descriptions with the same version the one
                // enumerated first wins.
                if (description.Identity.Version > heighestDescription.Identity.Version)
                {
                    heighestDescription = description;
                    continue;
                }
            }
            return heighestDescription;
        }

        /// <summary>
        /// Returns every matching module description, not only the first; all of them are merged at
        /// the same index by ReadConfigFile.
        /// </summary>
        private List<IDeviceModuleDescription> GetModuleDescriptions(IDeviceDescription deviceDescription, XmlElement lsiElement)
        {
            var matchingDescriptions = new List<IDeviceModuleDescription>();
            foreach (var moduleDescription in DescriptionManager.GetDeviceModuleDescriptions(deviceDescription))
            {
                var lxd = LxdDescriptionManager.GetLxd(moduleDescription);
                if (lxd == null) continue;

                var moduleIdentity = moduleDescription.Identity;
                if (moduleIdentity == null) continue;
                if (lsiElement.GetAttribute("EncodedType") != moduleIdentity.EncodedType) continue;
                // Compares version strings literally here, unlike GetModuleDescription which
                // normalises through Version first, so "1.0" and "1.0.0" do not match in this
                // method.
                if (lsiElement.GetAttribute("Version") != moduleIdentity.Version.ToString()) continue;

                if (moduleDescription.IsPreview)
                {
                    DescriptionManager.ResolvePreview(moduleDescription);
                }

                matchingDescriptions.Add(moduleDescription);
            }

            return matchingDescriptions;
        }

        /// <summary>
        /// Returns the first module description that matches type, version and child identification
        /// elements, or null when none matches.
        /// </summary>
        private IDeviceModuleDescription GetModuleDescription(IDeviceDescription deviceDescription, XmlElement lsiElement)
        {
            foreach (var moduleDescription in DescriptionManager.GetDeviceModuleDescriptions(deviceDescription))
            {
                var lxd = LxdDescriptionManager.GetLxd(moduleDescription);
                if (lxd == null) continue;

                var moduleIdentity = moduleDescription.Identity;
                if (moduleIdentity == null) continue;
                if (lsiElement.GetAttribute("EncodedType") != moduleIdentity.EncodedType) continue;

                // Parsing and re-formatting normalises the XML text before the string comparison;
                // a missing or malformed Version attribute throws here.
                Version version = new Version(lsiElement.GetAttribute("Version"));
                if (version.ToString() != moduleIdentity.Version.ToString()) continue;

                bool matches = true;
                foreach (var childLsiObject in lsiElement.ChildNodes)
                {
                    var childLsiElement = childLsiObject as XmlElement;
                    if (childLsiElement != null && !HasChildElement(lxd.DeviceModule.Identity, childLsiElement))
                    {
                        matches = false;
                        break;
                    }
                }

                if (matches)
                {
                    if (moduleDescription.IsPreview)
                    {
                        DescriptionManager.ResolvePreview(moduleDescription);
                    }

                    return moduleDescription;
                }
            }

            return null;
        }

        /// <summary>
        /// True when some child of lxdElement has the same element name and every attribute of
        /// xmlElement has an equal value on it. An xmlElement without attributes matches any child
        /// of that name.
        /// </summary>
        private static bool HasChildElement(LXDElement lxdElement, XmlElement xmlElement)
        {
            for (int childIndex = 0; childIndex < lxdElement.ChildCount; childIndex++)
            {
                LXDElement childLxdElement = lxdElement.GetChild(childIndex);
                if (childLxdElement.ElementName != xmlElement.Name) continue;

                bool attributesMatch = true;
                foreach (XmlAttribute attribute in xmlElement.Attributes)
                {
                    if (childLxdElement.GetAttributeValue(attribute.Name) != attribute.Value)
                    {
                        attributesMatch = false;
                        break;
                    }
                }

                if (attributesMatch)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Finds a concrete ReadHandler subclass in this assembly whose simple type name equals
        /// name and creates it with its parameterless constructor; returns null for an unknown
        /// name.
        /// </summary>
        internal ReadHandler LoadReadHandler(string name)
        {
            tracing.EnterMethod(name);
            //Lazy load of all types derived from ReadHandler
            if (readHandlerTypes == null)
            {
                readHandlerTypes = new List<Type>();
                foreach (var type in GetType().Assembly.GetTypes())
                {
                    if (type.IsClass && !type.IsAbstract && type.IsSubclassOf(typeof(ReadHandler)))
                    {
                        readHandlerTypes.Add(type);
                    }
                }
            }

            //Find requested ReadHandler-Type
            foreach (var readHandlerType in readHandlerTypes)
            {
                if (readHandlerType.Name == name)
                {
                    // Activator throws if the type has no public parameterless constructor.
                    var readHandler = Activator.CreateInstance(readHandlerType) as ReadHandler;
                    tracing.LeaveMethod(readHandler);
                    return readHandler;
                }
            }

            tracing.LeaveMethod(null);
            return null;
        }

        /// <summary>
        /// Same lookup as LoadReadHandler for WriteHandler subclasses; returns null for an unknown
        /// name.
        /// </summary>
        internal WriteHandler LoadWriteHandler(string name)
        {
            tracing.EnterMethod(name);
            //Lazy load of all types derived from WriteHandler
            if (writeHandlerTypes == null)
            {
                writeHandlerTypes = new List<Type>();
                foreach (var type in GetType().Assembly.GetTypes())
                {
                    if (type.IsClass && !type.IsAbstract && type.IsSubclassOf(typeof(WriteHandler)))
                    {
                        writeHandlerTypes.Add(type);
                    }
                }
            }

            //Find requested WriteHandler-Type
            foreach (var writeHandlerType in writeHandlerTypes)
            {
                if (writeHandlerType.Name == name)
                {
                    var writeHandler = Activator.CreateInstance(writeHandlerType) as WriteHandler;
                    tracing.LeaveMethod(writeHandler);
                    return writeHandler;
                }
            }

            tracing.LeaveMethod(null);
            return null;
        }

        /// <summary>
        /// Same lookup for DeviceThread subclasses, which must have a constructor taking the
        /// SimulatedDevice.
        /// </summary>
        private DeviceThread LoadDeviceThread(string name, SimulatedDevice device)
        {
            tracing.EnterMethod(name, device);

            //Lazy load of all types derived from DeviceThread
            if (deviceThreadTypes == null)
            {
                deviceThreadTypes = new List<Type>();
                foreach (var type in GetType().Assembly.GetTypes())
                {
                    if (type.IsClass && !type.IsAbstract && type.IsSubclassOf(typeof(DeviceThread)))
                    {
                        deviceThreadTypes.Add(type);
                    }
                }
            }

            //Find requested DeviceThread-Type
            foreach (var deviceThreadType in deviceThreadTypes)
            {
                if (deviceThreadType.Name == name)
                {
                    var deviceThread = Activator.CreateInstance(deviceThreadType, new object[] { device }) as DeviceThread;
                    tracing.LeaveMethod(deviceThread);
                    return deviceThread;
                }
            }

            tracing.LeaveMethod(null);
            return null;
        }

        private readonly ITracing tracing;
        private IDeviceFileServicesAdapter deviceFileServicesAdapter;
        private IDescriptionManager descriptionManager;
        private ILxdDescriptionManager lxdDescriptionManager;

        private readonly Channel simulationChannel;

        private static List<Type> readHandlerTypes;
        private static List<Type> writeHandlerTypes;
        private static List<Type> deviceThreadTypes;

        #endregion
    }
}
