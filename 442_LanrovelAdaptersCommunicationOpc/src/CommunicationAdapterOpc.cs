/*
 * Wraps OPC servers registered through COM as channels, and lets callers open them, create
 * connections, and add, read, write and remove items through an adapter contract.
 * SearchAvailableChannels builds the channel list once, from the COM server list filtered by
 * category and by whether each server's executable exists, and falls back to a fixed list when the
 * search fails. Most operations check the argument types, then hand the work to OpcChannel,
 * OpcConnection or OpcItemDefinition. Reads and writes by definition add a temporary inactive
 * item, use it, and remove it again. A thread started by the constructor polls the channels every
 * second and raises ChannelStateChanged until ShutDown clears its loop flag.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.IO;
using System.Text;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Linq;
using System.Security;
using System.Security.AccessControl;
using Lanrovel.Engineering.Communication.Contracts.Model;
using OpcRcw.Comn;
using System.Globalization;
using Lanrovel.Engineering.ErrorTexts.Contracts.Services;
using Microsoft.Win32;
using System.Collections.ObjectModel;

namespace Lanrovel.Adapters.Communication.Opc
{
    using Lanrovel.Engineering;

    /// <summary>
    /// Holds one shared channel list for the whole instance. The observer thread,
    /// SuspendDataChange, ResumeDataChange and ShutDown all work over snapshots of that list.
    /// </summary>
    public class CommunicationAdapterOpc : ICommunicationAdapter
    {
        /// <summary>
        /// COM class id of the server list object that SearchAvailableChannels activates to
        /// enumerate servers.
        /// </summary>
        private static readonly Guid clsIdServerlist = new Guid("13486D51-4821-11D2-A494-3CB306C10000");
        /// <summary>
        /// Category passed as both the implemented and the required category when enumerating
        /// servers, so only classes registered under it are returned.
        /// </summary>
        private static readonly Guid catIdBusserver = new Guid("276BC1C1-0BC1-11D4-A78F-525405F5B2CF");
        /// <summary>
        /// Servers whose class id equals this value become TCIChannel instances, and every other
        /// server becomes an OpcChannel.
        /// </summary>
        private static readonly Guid tciBusserverClsId = new Guid("301B9FA6-59E6-4E93-AED5-CA6B717CAB2B");

        private readonly ITracing tracing;

        /// <summary>
        /// Taken only around the lazy creation and append in AddChannel.
        /// </summary>
        private readonly object channelsLock = new object();

        /// <summary>
        /// Null until SearchAvailableChannels or AddChannel first runs, and a null value is what
        /// makes the search run. ShutDown empties the list but leaves it non-null, so a later
        /// search returns an empty collection without searching again.
        /// </summary>
        private List<IChannel> channels;
        /// <summary>
        /// Loop condition of ObserveChannels. Once ShutDown sets it to false, the thread ends after
        /// its current sleep and pass, which takes about a second.
        /// </summary>
        private bool observeChannelsActive = true;


        /// <summary>
        /// Starts the observer thread right away. A new Thread is a foreground thread by default,
        /// so the process keeps running until ShutDown stops the loop.
        /// </summary>
        public CommunicationAdapterOpc()
        {
            this.tracing = SystemManager.GetTracing(this);

            // The property is static, so each new adapter overwrites the value set by any earlier
            // instance.
            ErrorTextManager = SystemManager.GetService<IErrorTextManager>();

            // The thread gets no stop signal other than observeChannelsActive, and no handle to it
            // is kept.
            var observeThread = new Thread(ObserveChannels);
            observeThread.Start();
        }

        /// <summary>
        /// Filled by the constructor and readable from anywhere in the assembly without an adapter
        /// instance.
        /// </summary>
        internal static IErrorTextManager ErrorTextManager
        {
            get;
            private set;
        }

        #region --------------- ICommunicationAdapter ---------------

        /// <inheritdoc/>
        public IDeviceFileServicesAdapter GetDeviceFileServicesAdapter(IConnection connection)
        {
            // This adapter offers no device file services, so every connection gets null.
            return null;
        }

        /// <inheritdoc/>
        public virtual ReadOnlyCollection<IChannel> SearchAvailableChannels()
        {
            this.tracing.EnterMethod();

            // The search runs only on the first call. Later calls return the cached list,
            // including channels appended by AddChannel.
            if (this.channels == null)
            {
                this.channels = new List<IChannel>();

                try
                {
                    // Every exception thrown in this block, including the ones raised on purpose
                    // below, ends in the catch, which installs the default channels.
                    Type serverListType = Type.GetTypeFromCLSID(clsIdServerlist);
                    // Mono has no COM activation (creating the object ends the process there), so
                    // no server list is found on it.
                    if (serverListType == null || Type.GetType("Mono.Runtime") != null)
                    {
                        throw new InvalidOperationException("ServerList not found: " + clsIdServerlist.ToString());
                    }

                    // The cast with 'as' yields null when the activated object does not expose
                    // IOPCServerList, and that case is turned into an exception so the defaults
                    // are used.
                    IOPCServerList serverList = Activator.CreateInstance(serverListType) as IOPCServerList;
                    if (serverList == null)
                    {
                        throw new InvalidOperationException("Could not create ServerList: " + serverListType.Name);
                    }

                    IEnumGUID enumGuid;
                    // The count 1 in each position matches the one-element category arrays that
                    // follow it.
                    serverList.EnumClassesOfCategories(1, new Guid[] { catIdBusserver }, 0, new Guid[] { catIdBusserver }, out enumGuid);

                    // At most this many class ids are fetched in one Next call, and any further
                    // registered servers are not looked at.
                    const int maxChannels = 100;
                    // A new Guid array starts with every slot set to Guid.Empty, and the loop
                    // below relies on that.
                    Guid[] clsList = new Guid[maxChannels];
                    int nFetched;
                    enumGuid.Next(maxChannels, clsList, out nFetched);

                    // Slots that Next did not fill stay empty. For example, if three servers are
                    // returned, slots 3 to 99 are Guid.Empty and the loop stops at slot 3.
                    foreach (Guid clsid in clsList)
                    {
                        if (clsid == Guid.Empty)
                        {
                            break;
                        }

                        // A foreach iteration variable cannot be passed by ref, so GetClassDetails
                        // receives this copy.
                        Guid guid = clsid;
                        string programId;
                        string description;

                        serverList.GetClassDetails(ref guid, out programId, out description);

                        // A registered server whose executable cannot be found on disk is left out
                        // of the channel list.
                        if (CheckApplicationExistence(guid) == false)
                            continue;

                        if (guid.Equals(tciBusserverClsId))
                        {
                            // The adapter is passed to each channel so that the channel can report
                            // back to it, for example through FireOnDataChange.
                            this.channels.Add(new TCIChannel(this, guid, programId, description));
                        }
                        else
                        {
                            this.channels.Add(new OpcChannel(this, guid, programId, description));

                        }
                    }

                    // Releases the runtime wrapper of the server list once enumeration is done;
                    // the channels keep only ids and strings.
                    Marshal.FinalReleaseComObject(serverList);
                }
                catch (Exception ex)
                {
                    this.tracing.Exception(ex);
                    // The partly built list is dropped and replaced as a whole, so a failure
                    // partway through the loop yields only the defaults.
                    this.channels = this.CreateDefaultChannels();
                }
            }
            this.tracing.LeaveMethod(this.channels);

            // ReadOnlyCollection wraps the live list instead of copying it, so later AddChannel or
            // ShutDown changes show through this collection.
            return new ReadOnlyCollection<IChannel>(this.channels);
        }

        /// <summary>
        /// Reads the default value of the LocalServer32 key for the class id, first under CLSID and
        /// then under WOW6432Node. The value, with its quotes removed, must name an existing file.
        /// Any registry or conversion error makes the result false.
        /// </summary>
        private bool CheckApplicationExistence(Guid clsid)
        {
            string procPath;
            try
            {
                string path = "HKEY_CLASSES_ROOT\\CLSID\\" + clsid.ToString("B") + "\\LocalServer32";

                // Registry.GetValue returns null only when the key is missing. When the key exists
                // but has no default value it returns the fallback "", and the 32-bit view is then
                // not tried.
                if (Registry.GetValue(path, "", "") == null)
                {
                    path = "HKEY_CLASSES_ROOT\\WOW6432Node\\CLSID\\" + clsid.ToString("B") + "\\LocalServer32";
                }

                // If the WOW6432Node key is missing too, GetValue returns null and ToString
                // throws, so the catch returns false.
                procPath = Registry.GetValue(path, "", "").ToString().Replace("\"", "");
            }
            catch (Exception)
            {
                return false;
            }

            if (File.Exists(procPath))
                return true;

            return false;
        }

        /// <inheritdoc/>
        public IResult<IChannel, bool> Open(IChannel channel)
        {
            // The channel must be an OpcChannel. Errors from Connect propagate to the caller, and
            // a call that returns always reports true with a null error object.
            this.tracing.EnterMethod(channel);

            if (channel == null)
            {
                throw new ArgumentNullException("channel");
            }

            OpcChannel opcChannel = channel as OpcChannel;
            if ((channel is OpcChannel) == false)
            {
                throw new ArgumentException("Invalid channel type!", "channel");
            }

            opcChannel.Connect();

            IResult<IChannel, bool> retVal = new Result<IChannel, bool>(channel, true, null);
            this.tracing.LeaveMethod(retVal);

            return retVal;
        }

        /// <inheritdoc/>
        public void Close(IChannel channel)
        {
            // Disconnects the channel. A null channel, or one that is not an OpcChannel, throws
            // before anything is disconnected.
            this.tracing.EnterMethod(channel);

            if (channel == null)
            {
                throw new ArgumentNullException("channel");
            }

            OpcChannel opcChannel = channel as OpcChannel;
            if ((channel is OpcChannel) == false)
            {
                throw new ArgumentException("Invalid channel type!", "channel");
            }

            opcChannel.Disconnect();

            this.tracing.LeaveMethod();
        }

        /// <inheritdoc/>
        public ReadOnlyCollection<IConnection> SearchAvailableConnections(IChannel channel)
        {
            this.tracing.EnterMethod(channel);

            if (channel == null)
            {
                throw new ArgumentNullException("channel");
            }

            // The cast with 'as' covers both the type check and the conversion; the 'is' checks in
            // other methods reach the same result.
            OpcChannel opcChannel = channel as OpcChannel;
            if (opcChannel == null)
            {
                throw new ArgumentException("Invalid channel type!", "channel");
            }

            this.tracing.Debug("Get available connections of channel {0}", opcChannel.Name);
            // The list of connections comes entirely from the channel, and this method adds only
            // validation and tracing.
            ReadOnlyCollection<IConnection> availableConnections = opcChannel.GetAvailableConnections();
            this.tracing.LeaveMethod(availableConnections);

            return availableConnections;
        }

        /// <inheritdoc />
        public ReadOnlyCollection<IDictionary<string, object>> ScanExtended(IChannel channel)
        {
            // Returns a new, empty collection on every call, whatever the channel.
            return new ReadOnlyCollection<IDictionary<string, object>>(new List<IDictionary<string, object>>());
        }

        /// <inheritdoc />
        public bool ConfigureDevice(IChannel channel, IDictionary<string, object> configureRequest)
        {
            // No device configuration is done here, and every request reports false.
            return false;
        }

        /// <inheritdoc/>
        public IResult<IChannel, IConnection> CreateConnection(IChannel channel, string connectionId)
        {
            // Both arguments must be non-null and the channel must be an OpcChannel, otherwise it
            // throws before the id is rewritten.
            this.tracing.EnterMethod(channel, connectionId);

            if (channel == null)
            {
                throw new ArgumentNullException("channel");
            }

            if (connectionId == null)
            {
                throw new ArgumentNullException("connectionId");
            }

            OpcChannel opcChannel = channel as OpcChannel;
            if (opcChannel == null)
            {
                throw new ArgumentException("Invalid channel type!", "channel");
            }

            string[] split = connectionId.Split('.');

            // Ethercat Server etc... is resolving AccessPath on Server side
            if (split.Length == 4)
            {
                connectionId = string.Format(CultureInfo.InvariantCulture, @"EPL:/{0}_{1}_{2}_{3}/", split[0],
                    split[1], split[2], split[3]);
            }

            // The connection object comes from OpcChannel.CreateConnection with the id as
            // rewritten, and the error object is always null.
            IResult<IChannel, IConnection> retVal = new Result<IChannel, IConnection>(channel, opcChannel.CreateConnection(connectionId), null);
            this.tracing.LeaveMethod(retVal);

            return retVal;
        }

        /// <inheritdoc />
        public IResult<IEnumerable<IResult<IChannel, IConnection>>, bool> CreateMultiConnections(IChannel channel, IEnumerable<string> connectionIds)
        {
            // Each id is handled on its own, so one failing id does not stop the others. The outer
            // result holds every inner result in input order.
            bool success = true;

            var retList = new List<IResult<IChannel, IConnection>>();

            foreach (string connectionId in connectionIds)
            {
                IResult<IChannel, IConnection> result;
                try
                {
                    result = this.CreateConnection(channel, connectionId);
                }
                catch (Exception ex)
                {
                    // A failed id still yields a connection object built from the id as given (not
                    // rewritten), with the exception's HResult as the error object.
                    OpcConnection errorConnection = new OpcConnection((OpcChannel)channel, connectionId);
                    result = new Result<IChannel, IConnection>(channel, errorConnection, ex.HResult);
                }

                retList.Add(result);

                if (result.HasError)
                {
                    success = false;
                }
            }

            // The outer error object is true when any inner result reported HasError, and null
            // when none did.
            return new Result<IEnumerable<IResult<IChannel, IConnection>>, bool>(retList, success, success ? null : (object)true);
        }

        /// <inheritdoc/>
        public IResult<IConnection, bool> Open(IConnection connection)
        {
            // The result's value is the connection's IsOpen state read after Open, not a fixed
            // true, so it reflects what opening actually achieved.
            this.tracing.EnterMethod(connection);

            if (connection == null)
            {
                throw new ArgumentNullException("connection");
            }

            var opcConnection = connection as OpcConnection;
            if (opcConnection as OpcConnection == null)
            {
                throw new ArgumentException("Invalid connection type!", "connection");
            }

            opcConnection.Open();

            IResult<IConnection, bool> retVal = new Result<IConnection, bool>(connection, connection.IsOpen, null);
            this.tracing.LeaveMethod(retVal);

            return retVal;
        }

        /// <inheritdoc/>
        public IResult<IEnumerable<IResult<IConnection, bool>>, bool> OpenMultiConnections(IEnumerable<IConnection> connections)
        {
            // The cast below holds because Open(IConnection) always builds a Result<IConnection,
            // bool>. A thrown exception becomes a false result that carries its HResult.
            bool success = true;

            var retList = new List<IResult<IConnection, bool>>();

            foreach (IConnection conn in connections)
            {
                Result<IConnection, bool> result;

                try
                {
                    result = (Result<IConnection, bool>)this.Open(conn);
                }
                catch (Exception ex)
                {
                    result = new Result<IConnection, bool>(conn, false, ex.HResult);
                }

                retList.Add(result);

                if (result.HasError)
                {
                    success = false;
                }
            }

            return new Result<IEnumerable<IResult<IConnection, bool>>, bool>(retList, success, success ? null : (object)true);
        }

        /// <inheritdoc/>
        public void Close(IConnection connection)
        {
            this.tracing.EnterMethod(connection);

            if (connection == null)
            {
                throw new ArgumentNullException("connection");
            }

            OpcConnection opcConnection = connection as OpcConnection;
            if (opcConnection as OpcConnection == null)
            {
                throw new ArgumentException("Invalid connection type!", "connection");
            }

            opcConnection.Close();
            this.tracing.LeaveMethod();
        }

        /// <inheritdoc/>
        public IResult<IEnumerable<IConnection>, bool> CloseMultiConnections(IEnumerable<IConnection> connections)
        {
            // Closes a snapshot of the input. Exceptions from single closes are dropped, and the
            // result always reports true with every given connection listed.
            List<IConnection> retList = connections.ToList();

            foreach (IConnection conn in retList)
            {
                try
                {
                    this.Close(conn);
                }
                catch (Exception)
                {
                }
            }

            return new Result<IEnumerable<IConnection>, bool>(retList, true, null);
        }

        /// <inheritdoc/>
        public event EventHandler<ChannelEventArgs> ChannelStateChanged;

        /// <inheritdoc/>
        public IResult<IConnection, IItemDefinition> CreateItemDefinitionByIndex(IConnection connection, int index,
                                                                                 int subIndex, ItemDataType itemDataType, int byteLength)
        {
            // The caller's index is mirrored around 0x5FFF before the definition is built, and
            // subIndex is passed on unchanged.
            this.tracing.EnterMethod(connection, index, subIndex, itemDataType);

            OpcConnection opcConnection = connection as OpcConnection;
            if (opcConnection == null)
            {
                throw new ArgumentException("Invalid connection type!", "connection");
            }

            //we need to subtract the index from 24575 (which is the index of the OpcApp Online Parameterlist) as it is having the 
            //reversed order of indexes for the opc interface
            int realIndex = 0x5FFF - index;

            int realSubIndex = subIndex;

            // The definition starts inactive, and AddItems or the read and write helpers later set
            // IsActive as they need.
            IResult<IConnection, IItemDefinition> retVal = new Result<IConnection, IItemDefinition>(connection,
                                                                                                    new OpcItemDefinition(opcConnection, opcConnection.AccessPath, realIndex, realSubIndex,
                                                                                                                          itemDataType, false), null);
            this.tracing.LeaveMethod(retVal);

            return retVal;
        }

        /// <inheritdoc/>
        public IResult<IConnection, IItemDefinition> CreateItemDefinitionByCode(IConnection connection, int code,
            int subCode, ItemDataType itemDataType, int byteLength)
        {
            // Unlike CreateItemDefinitionByIndex, the code is passed to the definition as it is,
            // with no mirroring.
            this.tracing.EnterMethod(connection, code, subCode, itemDataType);

            OpcConnection opcConnection = connection as OpcConnection;
            if (opcConnection == null)
            {
                throw new ArgumentException("Invalid channel type!", "connection");
            }

            IResult<IConnection, IItemDefinition> retVal = new Result<IConnection, IItemDefinition>(connection,
                                                                                                    new OpcItemDefinition(opcConnection, opcConnection.AccessPath, code, subCode, itemDataType,
                                                                                                                          false), null);
            this.tracing.LeaveMethod(retVal);

            return retVal;
        }

        /// <inheritdoc/>
        public IResult<IItemDefinition, IItem> AddItem(IChannel channel, IItemDefinition itemDefinition)
        {
            // Unlike AddItems, this method leaves the definition's IsActive flag as it found it,
            // and it returns only the first result of the one-element batch.
            this.tracing.EnterMethod(channel, itemDefinition);

            if (channel == null)
            {
                throw new ArgumentNullException("channel");
            }

            if (itemDefinition == null)
            {
                throw new ArgumentNullException("itemDefinition");
            }

            OpcChannel opcChannel = channel as OpcChannel;
            if ((channel is OpcChannel) == false)
            {
                throw new ArgumentException("Invalid channel type!", "channel");
            }

            OpcItemDefinition opcItemDefinition = itemDefinition as OpcItemDefinition;
            if (opcItemDefinition == null)
            {
                throw new ArgumentException("Invalid item definition type!", "itemDefinition");
            }

            List<OpcItemDefinition> opcItemDefinitions = new List<OpcItemDefinition>(1) {opcItemDefinition};

            Collection<IResult<IItemDefinition, IItem>> retVal = opcChannel.AddItems(opcItemDefinitions);

            this.tracing.LeaveMethod(retVal);

            return retVal[0];
        }

        /// <inheritdoc/>
        public ReadOnlyCollection<IResult<IItemDefinition, IItem>> AddItems(IChannel channel, IEnumerable<IItemDefinition> itemDefinitions)
        {
            // Every definition is checked before anything is added, so a single wrong type adds
            // nothing.
            this.tracing.EnterMethod(channel, itemDefinitions);

            if (channel == null)
            {
                throw new ArgumentNullException("channel");
            }

            if (itemDefinitions == null)
            {
                throw new ArgumentNullException("itemDefinitions");
            }

            OpcChannel opcChannel = channel as OpcChannel;
            if (opcChannel == null)
            {
                throw new ArgumentException("Invalid channel type!", "channel");
            }

            var opcItemDefinitions = new List<OpcItemDefinition>();
            foreach (IItemDefinition iDef in itemDefinitions)
            {
                OpcItemDefinition opcItemDefinition = iDef as OpcItemDefinition;
                if (opcItemDefinition == null)
                {
                    throw new ArgumentException("Invalid item definition type!", "itemDefinitions");
                }

                // Changes the caller's definition object itself. Read and Write set the same flag
                // back to false on definitions passed to them.
                opcItemDefinition.IsActive = true;

                opcItemDefinitions.Add(opcItemDefinition);
            }

            Collection<IResult<IItemDefinition, IItem>> retVal = opcChannel.AddItems(opcItemDefinitions);

            this.tracing.LeaveMethod(retVal);

            return new ReadOnlyCollection<IResult<IItemDefinition, IItem>>(retVal);
        }

        /// <inheritdoc/>
        public IResult<IItem, bool> RemoveItem(IChannel channel, IItem item)
        {
            // Reports true whenever RemoveItems returns without throwing, since no per-item
            // outcome comes back.
            this.tracing.EnterMethod(channel, item);

            if (channel == null)
            {
                throw new ArgumentNullException("channel");
            }

            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            OpcChannel opcChannel = channel as OpcChannel;
            if ((channel is OpcChannel) == false)
            {
                throw new ArgumentException("Invalid channel type!", "channel");
            }

            OpcItem opcItem = item as OpcItem;
            if (opcItem == null)
            {
                throw new ArgumentException("Invalid item type!", "item");
            }

            List<OpcItem> opcItems = new List<OpcItem>(1) {opcItem};

            opcChannel.RemoveItems(opcItems);

            IResult<IItem, bool> retVal = new Result<IItem, bool>(opcItem, true, null);

            this.tracing.LeaveMethod(retVal);

            return retVal;
        }

        /// <inheritdoc/>
        public ReadOnlyCollection<IResult<IItem, bool>> RemoveItems(IChannel channel, IEnumerable<IItem> items)
        {
            // All items are type-checked first, so one wrong item removes nothing. Each removed
            // item then gets a true result in input order.
            this.tracing.EnterMethod(channel, items);

            if (channel == null)
            {
                throw new ArgumentNullException("channel");
            }

            if (items == null)
            {
                throw new ArgumentNullException("items");
            }

            OpcChannel opcChannel = channel as OpcChannel;
            if (opcChannel == null)
            {
                throw new ArgumentException("Invalid channel type!", "channel");
            }

            List<OpcItem> opcItems = new List<OpcItem>();
            foreach (IItem item in items)
            {
                OpcItem opcItem = item as OpcItem;
                if (opcItem == null)
                {
                    throw new ArgumentException("Invalid item type!", "items");
                }

                opcItems.Add(opcItem);
            }

            opcChannel.RemoveItems(opcItems);

            List<IResult<IItem, bool>> retVal = new List<IResult<IItem, bool>>(opcItems.Count);

            foreach (OpcItem item in opcItems)
            {
                retVal.Add(new Result<IItem, bool>(item, true, null));
            }

            this.tracing.LeaveMethod(retVal);

            return new ReadOnlyCollection<IResult<IItem, bool>>(retVal);
        }

        /// <inheritdoc/>
        public IResult<IItemDefinition, object> Read(IChannel channel, IItemDefinition itemDefinition)
        {
            // Reads by definition through a temporary item. It adds the item inactive, reads it
            // once, removes it again, and returns the value against the original definition.
            this.tracing.EnterMethod(channel, itemDefinition);

            if (channel == null)
            {
                throw new ArgumentNullException("channel");
            }

            if (itemDefinition == null)
            {
                throw new ArgumentNullException("itemDefinition");
            }

            OpcChannel opcChannel = channel as OpcChannel;
            if (opcChannel == null)
            {
                throw new ArgumentException("Invalid channel type!", "channel");
            }

            OpcItemDefinition opcItemDefinition = itemDefinition as OpcItemDefinition;
            if (opcItemDefinition == null)
            {
                throw new ArgumentException("Invalid item definition type!", "itemDefinition");
            }

            // The temporary item is added inactive, so it is only read on demand here.
            opcItemDefinition.IsActive = false;

            var opcItemDefinitions = new List<OpcItemDefinition>(1) {opcItemDefinition};

            IResult<IItemDefinition, IItem> addResult = opcChannel.AddItems(opcItemDefinitions)[0];
            // When the add fails, nothing is read or removed, and the add error is returned as the
            // read error with a null value.
            if (addResult.HasError)
            {
                var errorResult = new Result<IItemDefinition, object>(opcItemDefinition, null, addResult.ErrorObject);

                this.tracing.LeaveMethod(errorResult);

                return errorResult;
            }

            // read
            var items = new Collection<OpcItem>();
            // The cast holds because AddItems on an OpcChannel yields OpcItem results when it
            // succeeds.
            items.Add((OpcItem)addResult.ResultObject);
            IResult<IItem, object> readValue = opcChannel.ReadItems(items)[0];

            // cleanup
            opcChannel.RemoveItems(items);

            // make value result
            IResult<IItemDefinition, object> retVal = new Result<IItemDefinition, object>(opcItemDefinition,
                                                                                          readValue.ResultObject,
                                                                                          readValue.ErrorObject);

            this.tracing.LeaveMethod(retVal);

            return retVal;
        }

        /// <inheritdoc/>
        public IResult<IItem, object> Read(IChannel channel, IItem item)
        {
            // Reads an item that is already added; nothing is added or removed here.
            this.tracing.EnterMethod(channel, item);

            if (channel == null)
            {
                throw new ArgumentNullException("channel");
            }

            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            OpcChannel opcChannel = channel as OpcChannel;
            if ((channel is OpcChannel) == false)
            {
                throw new ArgumentException("Invalid channel type!", "channel");
            }

            OpcItem opcItem = item as OpcItem;
            if (opcItem == null)
            {
                throw new ArgumentException("Invalid item type!", "item");
            }

            var items = new Collection<OpcItem>();
            items.Add(opcItem);

            Collection<IResult<IItem, object>> retVal = opcChannel.ReadItems(items);

            this.tracing.LeaveMethod(retVal[0]);

            return retVal[0];
        }

        /// <inheritdoc/>
        public ReadOnlyCollection<IResult<IItemDefinition, object>> Read(IChannel channel,
                                                                         IEnumerable<IItemDefinition>
                                                                             itemDefinitions)
        {
            // Reads several definitions in one batch add, one batch read and one batch remove. The
            // results list failed adds first and then the read values in the order ReadItems
            // returns them, which need not match the input order.
            this.tracing.EnterMethod(channel, itemDefinitions);

            if (channel == null)
            {
                throw new ArgumentNullException("channel");
            }

            if (itemDefinitions == null)
            {
                throw new ArgumentNullException("itemDefinitions");
            }

            OpcChannel opcChannel = channel as OpcChannel;
            if (opcChannel == null)
            {
                throw new ArgumentException("Invalid channel type!", "channel");
            }

            List<OpcItemDefinition> opcItemDefinitions = new List<OpcItemDefinition>();
            foreach (IItemDefinition iDef in itemDefinitions)
            {
                OpcItemDefinition opcItemDefinition = iDef as OpcItemDefinition;
                if (opcItemDefinition == null)
                {
                    throw new ArgumentException("Invalid item definition type!", "itemDefinitions");
                }

                opcItemDefinition.IsActive = false;

                opcItemDefinitions.Add(opcItemDefinition);
            }

            // add all items
            Collection<IResult<IItemDefinition, IItem>> itemResults = opcChannel.AddItems(opcItemDefinitions);

            var itemDefDict = new Dictionary<IItem, IItemDefinition>();
            var items = new Collection<OpcItem>();
            var failedResults = new List<IResult<IItemDefinition, object>>();
            foreach (IResult<IItemDefinition, IItem> res in itemResults)
            {
                // A null result object marks a failed add. The error is carried over and that
                // definition takes no part in the read.
                if (res.ResultObject == null)
                {
                    failedResults.Add(new Result<IItemDefinition, object>(res.ContextObject, null, res.ErrorObject));
                    continue;
                }

                items.Add((OpcItem)res.ResultObject);
                // Maps each temporary item back to its definition, because the read results carry
                // the item as their context.
                itemDefDict.Add(res.ResultObject, res.ContextObject);
            }

            // read
            Collection<IResult<IItem, object>> readValues = opcChannel.ReadItems(items);

            // cleanup
            opcChannel.RemoveItems(items);

            var retVal = new List<IResult<IItemDefinition, object>>(items.Count);
            retVal.AddRange(failedResults);
            foreach (IResult<IItem, object> readValue in readValues)
            {
                // This lookup needs ReadItems to return as context the same item instances it was
                // given, otherwise it throws KeyNotFoundException.
                IItemDefinition orgDef = itemDefDict[readValue.ContextObject];
                retVal.Add(new Result<IItemDefinition, object>(orgDef, readValue.ResultObject, readValue.ErrorObject));
            }

            this.tracing.LeaveMethod(retVal);

            return new ReadOnlyCollection<IResult<IItemDefinition, object>>(retVal);
        }

        /// <inheritdoc/>
        public ReadOnlyCollection<IResult<IItem, object>> Read(IChannel channel, IEnumerable<IItem> items)
        {
            // Reads existing items directly. The type of every item is checked before any read
            // takes place.
            this.tracing.EnterMethod(channel, items);

            if (channel == null)
            {
                throw new ArgumentNullException("channel");
            }

            if (items == null)
            {
                throw new ArgumentNullException("items");
            }

            OpcChannel opcChannel = channel as OpcChannel;
            if (opcChannel == null)
            {
                throw new ArgumentException("Invalid channel type!", "channel");
            }

            Collection<OpcItem> itemList = new Collection<OpcItem>();
            foreach (IItem item in items)
            {
                OpcItem opcItem = item as OpcItem;
                if (opcItem == null)
                {
                    throw new ArgumentException("Invalid item type!", "items");
                }

                itemList.Add(opcItem);
            }

            Collection<IResult<IItem, object>> retVal = opcChannel.ReadItems(itemList);

            this.tracing.LeaveMethod(retVal);

            return new ReadOnlyCollection<IResult<IItem, object>>(retVal);
        }

        /// <inheritdoc/>
        public IResult<IItemDefinition, bool> Write(IChannel channel, IItemDefinition itemDefinition, object value)
        {
            // Writes by definition through a temporary inactive item that is added, written and
            // removed again. A null value is rejected, and unlike the dictionary overload the
            // value is not passed through PrepareValueForServer.
            this.tracing.EnterMethod(channel, itemDefinition);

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

            OpcChannel opcChannel = channel as OpcChannel;
            if (opcChannel == null)
            {
                throw new ArgumentException("Invalid channel type!", "channel");
            }

            OpcItemDefinition opcItemDefinition = itemDefinition as OpcItemDefinition;
            if (opcItemDefinition == null)
            {
                throw new ArgumentException("Invalid item definition type!", "itemDefinition");
            }

            opcItemDefinition.IsActive = false;

            var opcItemDefinitions = new List<OpcItemDefinition>(1) {opcItemDefinition};

            Collection<IResult<IItemDefinition, IItem>> addResult = opcChannel.AddItems(opcItemDefinitions);
            // When the add fails, nothing is written and the result is false with the add error.
            if (addResult[0].HasError)
            {
                var errorResult = new Result<IItemDefinition, bool>(opcItemDefinition, false, addResult[0].ErrorObject);

                this.tracing.LeaveMethod(errorResult);

                return errorResult;
            }

            var itemValues = new Dictionary<OpcItem, object>()
                                 {
                                     {(OpcItem) addResult[0].ResultObject, value}
                                 };

            // Writes the single value through the temporary item; that item is removed again right
            // afterwards.
            Collection<IResult<IItem, bool>> writeResult = opcChannel.WriteItems(itemValues);

            // cleanup
            opcChannel.RemoveItems(itemValues.Keys);

            IResult<IItemDefinition, bool> retVal = new Result<IItemDefinition, bool>(opcItemDefinition,
                                                                                       writeResult[0].ResultObject,
                                                                                       writeResult[0].ErrorObject);

            this.tracing.LeaveMethod(retVal);

            return retVal;
        }

        /// <inheritdoc/>
        public IResult<IItem, bool> Write(IChannel channel, IItem item, object value)
        {
            // Writes to an item that is already added, so no add or remove happens here. A null
            // value is rejected.
            this.tracing.EnterMethod(channel, item, value);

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

            OpcChannel opcChannel = channel as OpcChannel;
            if ((channel is OpcChannel) == false)
            {
                throw new ArgumentException("Invalid channel type!", "channel");
            }

            OpcItem opcItem = item as OpcItem;
            if (opcItem == null)
            {
                throw new ArgumentException("Invalid item type!", "item");
            }

            var itemValues = new Dictionary<OpcItem, object>()
                                 {
                                     {opcItem, value}
                                 };

            Collection<IResult<IItem, bool>> retVal = opcChannel.WriteItems(itemValues);
            this.tracing.LeaveMethod(retVal[0]);

            return retVal[0];
        }

        /// <inheritdoc/>
        public ReadOnlyCollection<IResult<IItemDefinition, bool>> Write(IChannel channel,
                                                                        IDictionary<IItemDefinition, object> itemValues)
        {
            // The batch version of writing by definition. Failed adds come first in the result as
            // false, then the write outcomes in the order WriteItems returns them.
            this.tracing.EnterMethod(channel, itemValues);

            if (channel == null)
            {
                throw new ArgumentNullException("channel");
            }

            if (itemValues == null)
            {
                throw new ArgumentNullException("itemValues");
            }

            OpcChannel opcChannel = channel as OpcChannel;
            if (opcChannel == null)
            {
                throw new ArgumentException("Invalid channel type!", "channel");
            }

            List<OpcItemDefinition> opcItemDefinitions = new List<OpcItemDefinition>();
            foreach (var kv in itemValues)
            {
                OpcItemDefinition opcItemDefinition = kv.Key as OpcItemDefinition;
                if (opcItemDefinition == null)
                {
                    throw new ArgumentException("Invalid item definition type!", "itemValues");
                }

                opcItemDefinition.IsActive = false;

                opcItemDefinitions.Add(opcItemDefinition);
            }

            // add all items
            Collection<IResult<IItemDefinition, IItem>> itemResults = opcChannel.AddItems(opcItemDefinitions);

            var itemDefDict = new Dictionary<IItem, IItemDefinition>();
            var itemValuesWithValue = new Dictionary<OpcItem, object>();
            var failedResults = new List<IResult<IItemDefinition, bool>>();
            foreach (IResult<IItemDefinition, IItem> res in itemResults)
            {
                if (res.ResultObject == null)
                {
                    failedResults.Add(new Result<IItemDefinition, bool>(res.ContextObject, false, res.ErrorObject));
                    continue;
                }

                var resultObject = (OpcItem)res.ResultObject;
                var contextObject = res.ContextObject;
                // Looks up the value under the result's context object, so that object must be the
                // same key the caller supplied. Offset8 values are converted here before sending.
                itemValuesWithValue.Add(resultObject, PrepareValueForServer((OpcItemDefinition)contextObject, itemValues[contextObject]));
                itemDefDict.Add(resultObject, contextObject);
            }

            // write
            Collection<IResult<IItem, bool>> writeValues = opcChannel.WriteItems(itemValuesWithValue);

            // cleanup
            opcChannel.RemoveItems(itemValuesWithValue.Keys);

            var retVal = new List<IResult<IItemDefinition, bool>>(itemValuesWithValue.Count);
            retVal.AddRange(failedResults);
            foreach (IResult<IItem, bool> writeValue in writeValues)
            {
                // As with batch reads, WriteItems has to return the same item instances as context
                // for this lookup to succeed.
                IItemDefinition orgDef = itemDefDict[writeValue.ContextObject];
                retVal.Add(new Result<IItemDefinition, bool>(orgDef, writeValue.ResultObject, writeValue.ErrorObject));
            }

            this.tracing.LeaveMethod(retVal);

            return new ReadOnlyCollection<IResult<IItemDefinition, bool>>(retVal);
        }

        /// <summary>
        /// Only Offset8 values are changed: the boxed value must be an sbyte, or the unboxing cast
        /// throws InvalidCastException. It is widened to short and the first byte of its
        /// BitConverter form is sent. On a little-endian machine, 5 gives 5, -1 gives 255 and -128
        /// gives 128.
        /// </summary>
        private object PrepareValueForServer(OpcItemDefinition itemDefinition, object itemValue)
        {
            if (itemDefinition.DataType == ItemDataType.Offset8)
            {
                return BitConverter.GetBytes((short)(sbyte)itemValue)[0];
            }

            return itemValue;
        }

        /// <inheritdoc/>
        public ReadOnlyCollection<IResult<IItem, bool>> Write(IChannel channel,
                                                              IDictionary<IItem, object> itemValues)
        {
            // Writes to items that are already added, and the values are passed on unchanged.
            // Every key is type-checked before anything is written.
            this.tracing.EnterMethod(channel, itemValues);

            if (channel == null)
            {
                throw new ArgumentNullException("channel");
            }

            if (itemValues == null)
            {
                throw new ArgumentNullException("itemValues");
            }

            OpcChannel opcChannel = channel as OpcChannel;
            if (opcChannel == null)
            {
                throw new ArgumentException("Invalid channel type!", "channel");
            }

            var itemValuesWithValue = new Dictionary<OpcItem, object>();
            foreach (var kv in itemValues)
            {
                OpcItem opcItem = kv.Key as OpcItem;
                if (opcItem == null)
                {
                    throw new ArgumentException("Invalid item type!", "itemValues");
                }

                itemValuesWithValue.Add(opcItem, kv.Value);
            }

            Collection<IResult<IItem, bool>> retVal = opcChannel.WriteItems(itemValuesWithValue);

            this.tracing.LeaveMethod(retVal);

            return new ReadOnlyCollection<IResult<IItem, bool>>(retVal);
        }

        /// <inheritdoc/>
        public event EventHandler<OnDataChangeEventArgs> OnDataChange;

        /// <inheritdoc/>
        public void SuspendDataChange()
        {
            // Iterates over a copy of the list and casts every entry to OpcChannel; only open
            // channels are told to suspend.
            this.tracing.EnterMethod();
            if (this.channels != null)
            {
                foreach (OpcChannel channel in new List<IChannel>(this.channels))
                {
                    if (channel.IsOpen)
                    {
                        channel.SuspendUpdates();
                    }
                }
            }
            this.tracing.LeaveMethod();
        }

        /// <inheritdoc/>
        public void ResumeDataChange()
        {
            // The counterpart of SuspendDataChange, which resumes updates only on channels that
            // are open.
            this.tracing.EnterMethod();
            if (this.channels != null)
            {
                foreach (OpcChannel channel in new List<IChannel>(this.channels))
                {
                    if (channel.IsOpen)
                    {
                        channel.ResumeUpdates();
                    }
                }
            }
            this.tracing.LeaveMethod();
        }

        /// <inheritdoc/>
        public void ShutDown()
        {
            this.tracing.EnterMethod();

            // Cleared first, so the observer thread stops polling while the channels are being
            // closed.
            this.observeChannelsActive = false;

            if (this.channels != null)
            {
                foreach (IChannel channel in new List<IChannel>(this.channels))
                {
                    if (channel.IsOpen)
                    {
                        this.Close(channel);
                    }
                }

                // Empties the list but keeps it non-null, so SearchAvailableChannels will not
                // rebuild it afterwards.
                this.channels.Clear();
            }

            this.tracing.LeaveMethod();
        }

        #endregion

        #region --------------- Protected Members ---------------

        /// <summary>
        /// Gets all found channels.
        /// </summary>
        protected List<IChannel> Channels
        {
            // Returns the live list itself, or null before any search or AddChannel, so subclasses
            // see and can change the shared state.
            get
            {
                return this.channels;
            }
        }

        /// <summary>
        /// Adds the specified channel.
        /// </summary>
        /// <param name="channel">The channel.</param>
        protected void AddChannel(IChannel channel)
        {
            // Creates the list when it is still null. A search that runs afterwards then finds it
            // non-null and skips enumeration.
            lock (this.channelsLock)
            {
                if (this.channels == null)
                {
                    this.channels = new List<IChannel>();
                }

                this.channels.Add(channel);
            }
        }

        #endregion

        #region --------------- Internal Members ---------------

        /// <summary>
        /// Raises OnDataChange with this adapter as the sender; with no subscribers, nothing
        /// happens.
        /// </summary>
        public void FireOnDataChange(OnDataChangeEventArgs e)
        {
            if (OnDataChange != null)
            {
                OnDataChange(this, e);
            }
        }

        #endregion

        #region --------------- Private Members ---------------

        /// <summary>
        /// Polls once a second, with the first check one second after construction. Channels are
        /// checked only while ChannelStateChanged has subscribers. An exception from CheckState or
        /// from a handler is traced, and the loop moves on to the next channel.
        /// </summary>
        private void ObserveChannels()
        {
            while (this.observeChannelsActive)
            {
                Thread.Sleep(1000);

                List<IChannel> channelsToCheck = null;

                if (this.channels != null)
                {
                    // Copies the list so that iterating does not fail when other threads add to or
                    // clear it during a pass.
                    channelsToCheck = new List<IChannel>(this.channels);
                }

                if (this.ChannelStateChanged != null && channelsToCheck != null)
                {
                    foreach (OpcChannel channel in channelsToCheck)
                    {
                        try
                        {
                            // A true result from CheckState is what triggers the event for that
                            // channel; a false result raises nothing.
                            if (channel.CheckState())
                            {
                                this.ChannelStateChanged(this, new ChannelEventArgs(channel));
                            }
                        }
                        catch (Exception ex)
                        {
                            this.tracing.Exception(ex);
                        }
                    }
                }
            }
        }




        /// <summary>
        /// Fixed fallback list used when the COM search fails. Its entries are not checked for
        /// registration or for an executable on disk.
        /// </summary>
        private List<IChannel> CreateDefaultChannels()
        {
            return new List<IChannel>()
                       {
                           new OpcChannel(this, new Guid("{0ef0d0bc-c999-47ea-9173-fa1f080f166b}"), "Lanrovel.OPC_ADSEthercat.1", "Lanrovel OPC ADS Ethercat Server"),
                           new TCIChannel(this, new Guid("{301b9fa6-59e6-4e93-aed5-ca6b717cab2b}"), "Lanrovel.OPC_TCI.1", "Lanrovel OPC TCI Server"),
                           new OpcChannel(this, new Guid("{5608f7bb-00f9-4b54-a3e6-52c776c200f6}"), "Lanrovel.Digitec.OPCTunnel.DA.1", "Lanrovel Digitec OPC Tunnel"),
                           new OpcChannel(this, new Guid("{85736b62-990e-445e-925b-95d98d357f99}"), "Lanrovel.OPC_Ethernet.1", "Lanrovel OPC Ethernet Server"),
                           new OpcChannel(this, new Guid("{85736b63-990e-445e-925b-95d98d357f99}"), "Lanrovel.OPC_Diagnostics.1", "Lanrovel OPC Diagnostics Server"),
                           new OpcChannel(this, new Guid("{d8f0e269-0760-4633-9a75-6605e7471c77}"), "Lanrovel.OPC_Systembus.1", "Lanrovel OPC Systembus Server"),
                       };


        }
        #endregion
    }

}
