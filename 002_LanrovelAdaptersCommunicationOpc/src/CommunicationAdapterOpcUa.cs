/*
 * Implements the communication adapter contract over OPC UA. Most members check and down-cast the
 * interface arguments, then hand the work to OpcUaChannel and OpcUaConnection objects. The
 * constructor reads names from a customization file. The first SearchAvailableChannels call
 * configures log4net and builds one channel per OPC UA client implementation found among the DLLs
 * in the application folder; later calls reuse that list. Callers then open a channel, search and
 * create connections, open them, build item definitions, and add, read, write or remove items
 * through the channel, with batch replies matched back to their inputs by handle.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Certificates.Contracts;
using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.Engineering.Customization;
using Lanrovel.Engineering.Customization.Contracts.Model;
using Lanrovel.OpcUaClient.Contracts;
using log4net;

namespace Lanrovel.Adapters.Communication.OpcUa
{
    /// <summary>
    /// The adapter's only state is the resolved names, the shared file adapter and the lazily built
    /// channel list. Every channel it creates is an OpcUaChannel, and the casts in
    /// SuspendDataChange, ResumeDataChange and ShutDown rely on that.
    /// </summary>
    public class CommunicationAdapterOpcUa : ICommunicationAdapter
    {
        /// <summary>
        /// One log4net logger for the whole type; most members log their call through it at info
        /// level.
        /// </summary>
        private static readonly ILog Logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Cached certificate manager instance uses along the lifetime of this object instance.
        /// </summary>
        private readonly ICertificatesManager certificatesManager;

        /// <summary>
        /// Cached device file services adapter instance uses along the lifetime of this object instance.
        /// </summary>
        private IDeviceFileServicesAdapter DeviceFileServicesAdapter { get; }

        /// <summary>
        /// Holds the company key from the customization file, or the default set in the
        /// constructor. SearchAvailableChannels uses it as the first folder of the log path.
        /// </summary>
        internal string CompanyKey { get; }

        /// <summary>
        /// Display name resolved once in the constructor from the customization titles and the
        /// entry assembly name; within this class it is only written there.
        /// </summary>
        internal string ApplicationName { get; }

        /// <summary>
        /// Client type string handed unchanged to every channel created in SearchAvailableChannels.
        /// </summary>
        private const string ClientType = "EngineeringInterface";
        /// <summary>
        /// Null until the first SearchAvailableChannels call. After that the same list instance is
        /// kept for the adapter's lifetime and also serves as the lock object. ShutDown only
        /// empties it and never sets it back to null.
        /// </summary>
        private List<IChannel> channels;

        /// <summary>
        /// Starts from hard-coded defaults and overwrites them from the customization file when it
        /// can be read. Failures there are swallowed, so a missing or unreadable file leaves the
        /// defaults, or whatever was assigned before the failure.
        /// </summary>
        public CommunicationAdapterOpcUa(ICertificatesManager certificatesManager)
        {
            this.certificatesManager = certificatesManager;
            CompanyKey = "Lanrovel";
            ApplicationName = "EASY Starter";
            // The outer try covers loading the customization file. CompanyKey is assigned before
            // the program title is read, so a failing cast or title lookup leaves the new company
            // key paired with the default application name.
            try
            {
                // find out which comapany key apply for this installation
                var customization = new Customization(new System.IO.FileInfo(@"Customization\Customization.xml"));
                CompanyKey = customization.CompanyNameKey;
                ApplicationName = ((IProgram)customization.EasyStarter).Title;

                // The inner try protects only the host-specific refinement below; if it throws,
                // the values already read from the customization file are kept.
                try
                {
                    // find out application name
                    string applicationName = Assembly.GetEntryAssembly()?.GetName().Name;
                    // GetEntryAssembly can return null, for example when the process was started
                    // from unmanaged code; in that case the program title read above stays as the
                    // name.
                    if (!string.IsNullOrEmpty(applicationName))
                    {
                        // Only the three host assembly names listed here select another title; any
                        // other entry assembly keeps the program title. For the OPC UA server
                        // host, the assembly name itself becomes the name.
                        switch (applicationName)
                        {
                            case "ApplicationLoader":
                                ApplicationName = customization.ApplicationLoader.Title;
                                break;
                            case "OSLoader":
                                ApplicationName = customization.FirmwareLoader.Title;
                                break;
                            case "OpcUaServer":
                                ApplicationName = applicationName;
                                break;
                        }

                        // Shortens titles that start with the checked prefix and carry a bracketed
                        // suffix. Example: the prefix followed by " Tool (Pro)" splits on both
                        // brackets into prefix-plus-" Tool ", "Pro" and an empty string, so the
                        // name becomes the prefix, a space and "Pro". Index 1 always exists,
                        // because the title contains "(".
                        if (ApplicationName.StartsWith("EASY") && ApplicationName.Contains("(") &&
                            ApplicationName.Contains(")"))
                        {
                            string[] splitted = ApplicationName.Split('(', ')');
                            ApplicationName = $"EASY {splitted[1]}";
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
            catch
            {
            }

            // One file adapter is created per adapter instance and shared by every connection that
            // GetDeviceFileServicesAdapter accepts.
            this.DeviceFileServicesAdapter = new OpcUaFileAdapter();
        }

        /// <summary>
        /// Returns the shared file adapter only for an OpcUaConnection whose FileAdapterUsable flag
        /// is set. A null connection, another connection type or an unusable connection gets null,
        /// so callers must check the result.
        /// </summary>
        public IDeviceFileServicesAdapter GetDeviceFileServicesAdapter(IConnection connection)
        {
            // Connection needed
            OpcUaConnection connectionOpcUa = connection as OpcUaConnection;
            if (connectionOpcUa != null && connectionOpcUa.FileAdapterUsable)
            {
                return this.DeviceFileServicesAdapter;
            }

            return null;
        }

        /// <summary>
        /// Builds the channel list once and returns a read-only wrapper around that same list, so
        /// later changes, such as ShutDown emptying it, show through collections returned earlier.
        /// Because only a null field triggers the build, an empty scan is never retried, and calls
        /// after ShutDown return an empty collection instead of scanning again.
        /// </summary>
        public ReadOnlyCollection<IChannel> SearchAvailableChannels()
        {
            if (this.channels == null)
            {
                this.channels = new List<IChannel>();

                // find log path
                var progPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                if (string.IsNullOrEmpty(progPath))
                {
                    FileInfo cAssemblyFileName = new FileInfo(Assembly.GetExecutingAssembly().Location);
                    progPath = cAssemblyFileName.Directory.FullName;
                }

                // Example: CompanyKey "Lanrovel" gives "Lanrovel\Logs\ControllerEngineeringItf"
                // below the base path. log4net reads LogPath from GlobalContext, so it must be set
                // before Configure.
                string logPath = string.Format(CultureInfo.InvariantCulture, @"{0}\Logs\ControllerEngineeringItf", this.CompanyKey);
                log4net.GlobalContext.Properties["LogPath"] = Path.Combine(progPath, logPath);
                log4net.Config.XmlConfigurator.Configure();

                // Each loaded client gets its own channel, built with this adapter, the fixed
                // client type and a fresh certificates provider that wraps the one shared
                // certificates manager.
                foreach (IOpcUaAdapterClient opcUaClient in this.LoadOpcUaClientImplementations())
                {
                    var channel = new OpcUaChannel(this, ClientType, opcUaClient, new CertificatesProvider(this.certificatesManager));
                    // This is the same lock that SuspendDataChange, ResumeDataChange and ShutDown
                    // take while walking the list.
                    lock (this.channels)
                    {
                        this.channels?.Add(channel);
                    }
                }
            }

            return new ReadOnlyCollection<IChannel>(this.channels);
        }

        /// <summary>
        /// Connects the channel and reports success as a true result. A null channel or one of
        /// another type throws instead of returning a result.
        /// </summary>
        public IResult<IChannel, bool> Open(IChannel channel)
        {
            if (channel == null)
            {
                throw new ArgumentNullException(nameof(channel));
            }

            Logger?.InfoFormat("Open channel " + channel.Name);

            OpcUaChannel opcUaChannel = channel as OpcUaChannel;
            if (opcUaChannel == null)
            {
                throw new ArgumentException(@"Invalid channel type!", nameof(channel));
            }

            try
            {
                // Connect runs synchronously; the channel only counts as opened if the call
                // returns without throwing.
                opcUaChannel.Connect();

                return new Result<IChannel, bool>(channel, true, null);
            }
            catch (Exception reason)
            {
                // Any exception from Connect becomes a false result. Its text is the inner
                // exception's message when there is one (one level deep only), otherwise the
                // exception's own message.
                string errorText = reason.Message;
                if (reason.InnerException?.Message != null)
                {
                    errorText = reason.InnerException.Message;
                }

                return new Result<IChannel, bool>(channel, false, errorText);
            }
        }

        /// <summary>
        /// Disconnects the channel after the same argument checks as Open. Unlike Open, exceptions
        /// from Disconnect are not caught and reach the caller.
        /// </summary>
        public void Close(IChannel channel)
        {
            if (channel == null)
            {
                throw new ArgumentNullException(nameof(channel));
            }

            Logger?.InfoFormat("Close channel " + channel.Name);

            OpcUaChannel opcUaChannel = channel as OpcUaChannel;
            if (!(channel is OpcUaChannel))
            {
                throw new ArgumentException(@"Invalid channel type!", nameof(channel));
            }

            // disconnect YML
            opcUaChannel.Disconnect();
        }

        /// <summary>
        /// Occurs when the connection state of the channel is changed.
        /// </summary>
        public event EventHandler<ChannelEventArgs> ChannelStateChanged;

        /// <summary>
        /// Derives the target address from the channel's scan path and asks the channel for the
        /// connections there. Any of these give an empty collection rather than an exception: a
        /// null channel, an empty path, a path without the case-insensitive "IPC:" prefix, a path
        /// with no address part, or a channel that is not an OpcUaChannel.
        /// </summary>
        public ReadOnlyCollection<IConnection> SearchAvailableConnections(IChannel channel)
        {
            if (string.IsNullOrEmpty(channel?.ScanPath))
            {
                return new ReadOnlyCollection<IConnection>(new IConnection[0]);
            }

            // for example IPC:10_166_240_45.Enp1s0.0.Lanrovel_ETH_9400_EtherCAT 
            if (!channel.ScanPath.StartsWith("IPC:", StringComparison.InvariantCultureIgnoreCase))
            {
                return new ReadOnlyCollection<IConnection>(new IConnection[0]);
            }

            // IPC Path 10.13.244.183
            string[] splitted = channel.ScanPath.Substring(4).Split(new[] { "." }, StringSplitOptions.RemoveEmptyEntries);
            string ipcPath = string.Empty;
            if (splitted.Any())
            {
                ipcPath = splitted[0].Replace('_', '.');
            }

            if (string.IsNullOrEmpty(ipcPath))
            {
                return new ReadOnlyCollection<IConnection>(new IConnection[0]);
            }

            OpcUaChannel opcUaChannel = channel as OpcUaChannel;
            if (opcUaChannel == null)
            {
                return new ReadOnlyCollection<IConnection>(new IConnection[0]);
            }

            return opcUaChannel.GetAvailableConnections(ipcPath);
        }

        /// <summary>
        /// Creates one connection from a connection id string, which OpcUaConnectionSettings
        /// parses. The channel does the actual work, and a null connection from it is raised as an
        /// ArgumentException.
        /// </summary>
        public IResult<IChannel, IConnection> CreateConnection(IChannel channel, string connectionId)
        {
            if (channel == null)
            {
                throw new ArgumentNullException(nameof(channel));
            }

            // An empty id is rejected with ArgumentNullException as well, not only a null one.
            if (string.IsNullOrEmpty(connectionId))
            {
                throw new ArgumentNullException(nameof(connectionId));
            }

            // Switch to CreateMultiConnections if more than one connection shall be created, e.g. if a network has to be engineered/explored
            OpcUaConnectionSettings connectionSettings = new OpcUaConnectionSettings(connectionId);

            Logger?.InfoFormat("CreateConnection " + connectionSettings.ServerUrlIp);

            OpcUaChannel opcUaChannel = channel as OpcUaChannel;
            if (!(channel is OpcUaChannel))
            {
                throw new ArgumentException(@"Invalid channel type!", nameof(channel));
            }

            // and create a new connection
            OpcUaConnection conn = opcUaChannel.CreateConnection(connectionSettings);
            if (conn == null)
            {
                throw new ArgumentException(@"Cannot create channel!", "connection");
            }

            return new Result<IChannel, IConnection>(channel, conn);
        }

        public IResult<IEnumerable<IResult<IChannel, IConnection>>, bool> CreateMultiConnections(IChannel channel, IEnumerable<string> connectionIds)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Opens a connection and reports the connection's IsOpen state as the result value, not
        /// the OpcUaResult flag. On failure the result also carries the OpcUaResult error. Any
        /// argument that is not an OpcUaConnection, null included, throws ArgumentNullException.
        /// </summary>
        public IResult<IConnection, bool> Open(IConnection connection)
        {
            OpcUaConnection opcUaConnection = connection as OpcUaConnection;
            if (opcUaConnection == null)
            {
                throw new ArgumentNullException(nameof(connection));
            }

            Logger?.InfoFormat("Open connection " + connection.Id);

            OpcUaResult result = opcUaConnection.Open();

            // Opening connection failed
            if (!result.Succeeded)
            {
                return new Result<IConnection, bool>(opcUaConnection, opcUaConnection.IsOpen, result.Error);
            }

            return new Result<IConnection, bool>(opcUaConnection, opcUaConnection.IsOpen);
        }

        public IResult<IEnumerable<IResult<IConnection, bool>>, bool> OpenMultiConnections(IEnumerable<IConnection> connections)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Closes the connection. As in Open, any argument that is not an OpcUaConnection is
        /// rejected with ArgumentNullException, and errors from Close are not caught.
        /// </summary>
        public void Close(IConnection connection)
        {
            OpcUaConnection opcUaConnection = connection as OpcUaConnection;
            if (!(connection is OpcUaConnection))
            {
                throw new ArgumentNullException(nameof(connection));
            }

            Logger?.InfoFormat("Close connection " + connection.Id);

            opcUaConnection.Close();
        }

        public IResult<IEnumerable<IConnection>, bool> CloseMultiConnections(IEnumerable<IConnection> connections)
        {
            throw new NotImplementedException();
        }
        
        public ReadOnlyCollection<IDictionary<string, object>> ScanExtended(IChannel channel)
        {
            throw new NotImplementedException();
        }

        public bool ConfigureDevice(IChannel channel, IDictionary<string, object> configureRequest)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Builds an item definition addressed by index and subindex. The final true argument marks
        /// it as index based, whereas CreateItemDefinitionByCode passes false.
        /// </summary>
        public IResult<IConnection, IItemDefinition> CreateItemDefinitionByIndex(IConnection connection, int index, int subIndex, ItemDataType itemDataType, int byteLength)
        {
            OpcUaConnection opcUaConnection = connection as OpcUaConnection;
            if (opcUaConnection == null)
            {
                throw new ArgumentNullException(nameof(connection));
            }

            uint address = 0;
            string ifName = string.Empty;
            // Gateway data is read only when connection settings exist and mark a gateway
            // connection. Otherwise the definition keeps the empty interface name and address 0.
            if (opcUaConnection.OpcUaConnectionSet != null && opcUaConnection.OpcUaConnectionSet.IsGatewayConnection)
            {
                ifName = opcUaConnection.OpcUaConnectionSet.UnderlayingInterface;
                address = opcUaConnection.OpcUaConnectionSet.UnderlayingAddress;
            }

            OpcUaItemDefinition item = new OpcUaItemDefinition(
                opcUaConnection, 
                ifName,
                address, 
                index, 
                subIndex, 
                itemDataType,
                true);

            return new Result<IConnection, IItemDefinition>(connection, item);
        }

        /// <summary>
        /// Same steps as CreateItemDefinitionByIndex, except that the code pair is passed through
        /// and the final flag is false.
        /// </summary>
        public IResult<IConnection, IItemDefinition> CreateItemDefinitionByCode(IConnection connection, int code, int subCode, ItemDataType itemDataType, int byteLength)
        {
            OpcUaConnection opcUaConnection = connection as OpcUaConnection;
            if (opcUaConnection == null)
            {
                throw new ArgumentNullException(nameof(connection));
            }

            uint address = 0;
            string ifName = string.Empty;
            if (opcUaConnection.OpcUaConnectionSet != null && opcUaConnection.OpcUaConnectionSet.IsGatewayConnection)
            {
                ifName = opcUaConnection.OpcUaConnectionSet.UnderlayingInterface;
                address = (uint)opcUaConnection.OpcUaConnectionSet.UnderlayingAddress;
            }

            OpcUaItemDefinition item = new OpcUaItemDefinition(
                opcUaConnection,
                ifName,
                address,
                code,
                subCode,
                itemDataType,
                false);

            return new Result<IConnection, IItemDefinition>(connection, item);
        }
        
        /// <summary>
        /// Adds one item by wrapping the definition in a one-element list for the channel's batch
        /// call and returning the first result. A definition of another type produces an empty
        /// list; if the channel then returns nothing, a result with a null item and the text
        /// "error" is returned.
        /// </summary>
        public IResult<IItemDefinition, IItem> AddItem(IChannel channel, IItemDefinition itemDefinition)
        {
            if (channel == null)
            {
                throw new ArgumentNullException(nameof(channel));
            }

            OpcUaChannel opcUaChannel = channel as OpcUaChannel;
            if (!(channel is OpcUaChannel))
            {
                throw new ArgumentException(@"Invalid channel type!", nameof(channel));
            }

            if (itemDefinition == null)
            {
                throw new ArgumentException(@"Invalid itemDefinition type!", nameof(itemDefinition));
            }

            Logger?.InfoFormat("AddItem " + itemDefinition.Id);

            List<OpcUaItemDefinition> itemDefinitions = new List<OpcUaItemDefinition>();
            OpcUaItemDefinition opcUaItemDefinition = itemDefinition as OpcUaItemDefinition;
            if (opcUaItemDefinition != null)
            {
                itemDefinitions.Add(opcUaItemDefinition);
            }

            // Add items
            var results = opcUaChannel.AddItems(itemDefinitions);
            if (results == null || !results.Any())
            {
                return new Result<IItemDefinition, IItem>(itemDefinition, null, "error");
            }

            return results[0];
        }

        /// <summary>
        /// Adds a batch of definitions while the client's monitor handler is switched off; it is
        /// switched back on only after the channel call returns. Definitions of other types are
        /// left out of the request without a result of their own. The returned results follow the
        /// order the channel gives them.
        /// </summary>
        public ReadOnlyCollection<IResult<IItemDefinition, IItem>> AddItems(IChannel channel, IEnumerable<IItemDefinition> itemDefinitions)
        {
            if (channel == null)
            {
                throw new ArgumentNullException(nameof(channel));
            }

            OpcUaChannel opcUaChannel = channel as OpcUaChannel;
            if (opcUaChannel == null)
            {
                throw new ArgumentException(@"Invalid channel type!", nameof(channel));
            }

            if (itemDefinitions == null)
            {
                throw new ArgumentException(@"Invalid itemDefinition type!", "itemDefinition");
            }

            Logger?.InfoFormat($"AddItems {itemDefinitions.Count()}");

            Logger?.InfoFormat("MonitorHandlerActive: off");
            opcUaChannel.UaClientInterface.MonitorHandlerActive = false;

            List<OpcUaItemDefinition> opcUaItemDefinitions = new List<OpcUaItemDefinition>();
            foreach (var itemDefinition in itemDefinitions)
            {
                OpcUaItemDefinition opcUaItemDefinition = itemDefinition as OpcUaItemDefinition;
                if (opcUaItemDefinition != null)
                {
                    opcUaItemDefinitions.Add(opcUaItemDefinition);
                }
            }

            IList<IResult<IItemDefinition, IItem>> results;

            results = opcUaChannel.AddItems(opcUaItemDefinitions);

            Logger?.InfoFormat("MonitorHandlerActive: on");
            opcUaChannel.UaClientInterface.MonitorHandlerActive = true;

            return new ReadOnlyCollection<IResult<IItemDefinition, IItem>>(results);
        }

        /// <summary>
        /// Removes one item through the channel's batch removal and returns the first result. An
        /// item that is not an OpcUaItem throws before the channel is called.
        /// </summary>
        public IResult<IItem, bool> RemoveItem(IChannel channel, IItem item)
        {
            if (channel == null)
            {
                throw new ArgumentNullException(nameof(channel));
            }

            OpcUaChannel opcUaChannel = channel as OpcUaChannel;
            if (!(channel is OpcUaChannel))
            {
                throw new ArgumentException(@"Invalid channel type!", nameof(channel));
            }

            Logger?.InfoFormat("RemoveItem " + item.Id);

            OpcUaItem opcUaItem = item as OpcUaItem;
            if (opcUaItem == null)
            {
                throw new ArgumentException(@"Invalid channel type!", nameof(channel));
            }

            List<OpcUaItem> opcUaItems = new List<OpcUaItem>();
            opcUaItems.Add(opcUaItem);

            return opcUaChannel.RemoveItems(opcUaItems)[0];
        }

        /// <summary>
        /// Removes a batch of items in one channel call. Items that are not OpcUaItem instances are
        /// left out of the request rather than rejected.
        /// </summary>
        public ReadOnlyCollection<IResult<IItem, bool>> RemoveItems(IChannel channel, IEnumerable<IItem> items)
        {
            if (channel == null)
            {
                throw new ArgumentNullException(nameof(channel));
            }

            OpcUaChannel opcUaChannel = channel as OpcUaChannel;
            if (opcUaChannel == null)
            {
                throw new ArgumentException(@"Invalid channel type!", nameof(channel));
            }

            Logger?.InfoFormat($"RemoveItems {items.Count()}");

            if (items == null)
            {
                throw new ArgumentException(@"Invalid item type!", "item");
            }

            List<OpcUaItem> opcUaItems = new List<OpcUaItem>();
            foreach (var item in items)
            {
                OpcUaItem opcUaItem = item as OpcUaItem;
                if (opcUaItem != null)
                {
                    opcUaItems.Add(opcUaItem);
                }
            }

            return new ReadOnlyCollection<IResult<IItem, bool>>(opcUaChannel.RemoveItems(opcUaItems));
        }

        /// <summary>
        /// Reads one definition synchronously through the channel's batch read. A null or empty
        /// reply gives a failed result with "Read failed". If it succeeds, the value is returned;
        /// if it reports an error, the reply's value goes into the error slot and the result value
        /// is null.
        /// </summary>
        public IResult<IItemDefinition, object> Read(IChannel channel, IItemDefinition itemDefinition)
        {
            if (channel == null)
            {
                throw new ArgumentNullException(nameof(channel));
            }

            OpcUaChannel opcUaChannel = channel as OpcUaChannel;
            if (!(channel is OpcUaChannel))
            {
                throw new ArgumentException(@"Invalid channel type!", nameof(channel));
            }

            Logger?.InfoFormat("Single read by ItemDefinition: " + itemDefinition.Id);

            List<OpcUaItemDefinition> opcUaItemDefinitions = new List<OpcUaItemDefinition>();
            OpcUaItemDefinition opcUaItemDefinition = itemDefinition as OpcUaItemDefinition;
            if (opcUaItemDefinition == null)
            {
                throw new ArgumentException(@"Invalid itemDefinition type!", nameof(itemDefinition));
            }

            opcUaItemDefinitions.Add(opcUaItemDefinition);
            IList<ReadResult> readResults = opcUaChannel.Read(opcUaItemDefinitions.Cast<OpcUaItemDefinition>().ToList());
            if (readResults == null || !readResults.Any())
            {
                return new Result<IItemDefinition, object>(itemDefinition, null, "Read failed");
            }

            // The reply's handle, cast to int, must equal the definition's client handle; a
            // mismatch is thrown as an ArgumentException rather than returned as a failed result.
            if ((int)readResults[0].Handle != opcUaItemDefinition.ClientHandle)
            {
                throw new ArgumentException(@"Invalid handle!", "ClientHandle");
            }

            if (!readResults[0].HasError)
            {
                return new Result<IItemDefinition, object>(itemDefinition, readResults[0].Value);

            }

            return new Result<IItemDefinition, object>(itemDefinition, null, readResults[0].Value);
        }

        /// <summary>
        /// Reads the current value of an already added item through the channel and wraps it in a
        /// result without an error slot. Any failure shows only through what the channel returns or
        /// throws.
        /// </summary>
        public IResult<IItem, object> Read(IChannel channel, IItem item)
        {
            Logger?.InfoFormat("Read " + item.Id);

            if (channel == null)
            {
                throw new ArgumentNullException(nameof(channel));
            }

            OpcUaChannel opcUaChannel = channel as OpcUaChannel;
            if (!(channel is OpcUaChannel))
            {
                throw new ArgumentException(@"Invalid channel type!", nameof(channel));
            }

            // Item monitoring should do this
            var value = opcUaChannel.Read(item as OpcUaItem);
            return new Result<IItem, object>(item, value);
        }

        /// <summary>
        /// Reads a batch of definitions in one synchronous call and pairs each reply with its
        /// definition through the client handle. A definition of another type throws before
        /// anything is read, and two definitions sharing a client handle make Dictionary.Add throw.
        /// Replies with unknown handles are dropped. An empty input returns an empty collection
        /// without calling the channel.
        /// </summary>
        public ReadOnlyCollection<IResult<IItemDefinition, object>> Read(IChannel channel, IEnumerable<IItemDefinition> itemDefinitions)
        {
            if (channel == null)
            {
                throw new ArgumentNullException(nameof(channel));
            }

            OpcUaChannel opcUaChannel = channel as OpcUaChannel;
            if (opcUaChannel == null)
            {
                throw new ArgumentException(@"Invalid channel type!", nameof(channel));
            }

            Logger?.InfoFormat($"Read by ItemDefinition {itemDefinitions.Count()}");

            List<OpcUaItemDefinition> opcUaItemDefinitions = new List<OpcUaItemDefinition>();

            // store also all item definition in a dictionary (for the result proccess to identify the item definition)
            Dictionary<int, OpcUaItemDefinition> idDictItemDefinition = new Dictionary<int, OpcUaItemDefinition>();

            // Arrays are used as they are; any other sequence is copied to an array before the
            // loop.
            foreach (IItemDefinition items in itemDefinitions as IItemDefinition[] ?? itemDefinitions.ToArray())
            {
                OpcUaItemDefinition opcUaItemDefinition = items as OpcUaItemDefinition;
                if (opcUaItemDefinition == null)
                {
                    throw new ArgumentException(@"Invalid itemDefinition type!", "itemDefinition");
                }

                opcUaItemDefinitions.Add(opcUaItemDefinition);
                idDictItemDefinition.Add(opcUaItemDefinition.ClientHandle, opcUaItemDefinition);
            }

            var result = new List<IResult<IItemDefinition, object>>();
            if (opcUaItemDefinitions.Any())
            {
                // Synchronus read of the values of the list of the OpcUaItems
                var readResults = opcUaChannel.Read(opcUaItemDefinitions.Cast<OpcUaItemDefinition>().ToList());
                foreach (var item in readResults)
                {
                    // read results should be in the same order of list, but in dubious cases it could be different. 
                    // Therefore Dictionary is used to identify the owner of the read result via the client handle
                    if (idDictItemDefinition.ContainsKey((int)item.Handle))
                    {
                        OpcUaItemDefinition opcUaItemDefinition = idDictItemDefinition[(int)item.Handle];
                        if (opcUaItemDefinition != null)
                        {
                            // A reply with an error puts its value into the error slot and leaves
                            // the result value null; a successful reply carries the value itself.
                            // Example: definitions with handles 7 and 9, answered as 9 then 7,
                            // still land on their own definitions, and the results follow the
                            // reply order.
                            var resultObject = item.HasError
                                ? new Result<IItemDefinition, object>(opcUaItemDefinition, null, item.Value)
                                : new Result<IItemDefinition, object>(opcUaItemDefinition, item.Value);
                            result.Add(resultObject);
                        }
                    }
                }
            }

            return new ReadOnlyCollection<IResult<IItemDefinition, object>>(result);
        }

        /// <summary>
        /// Same pattern as the batch definition read, but keyed by each item's server handle. Any
        /// item that is not an OpcUaItem, or a repeated server handle, throws before the read. The
        /// object-keyed dictionary compares handles with Equals, so boxed handles of the same type
        /// and value match.
        /// </summary>
        public ReadOnlyCollection<IResult<IItem, object>> Read(IChannel channel, IEnumerable<IItem> items)
        {
            if (channel == null)
            {
                throw new ArgumentNullException(nameof(channel));
            }

            OpcUaChannel opcUaChannel = channel as OpcUaChannel;
            if (opcUaChannel == null)
            {
                throw new ArgumentException(@"Invalid channel type!", nameof(channel));
            }

            Logger?.InfoFormat($"Read items {items.Count()}");

            // key is the handle of the OpcUaItem
            // access to handle of OpcUaItem is protected, therefore IItem is used instead
            Dictionary<object, IItem> serverHandleDictionary = new Dictionary<object, IItem>();
            List<OpcUaItem> opcUaItems = new List<OpcUaItem>();

            // store also all items in a dictionary (for the result process to identify the corresponding item)
            foreach (IItem item in items)
            {
                OpcUaItem opcUaItem = item as OpcUaItem;
                if (opcUaItem == null)
                {
                    throw new ArgumentException(@"Invalid itemDefinition type!", "itemDefinition");
                }

                if (serverHandleDictionary.ContainsKey(opcUaItem.ServerHandle))
                {
                    throw new ArgumentException(@"Invalid itemDefinition type!", "itemDefinition");
                }

                serverHandleDictionary.Add(opcUaItem.ServerHandle, item);
                opcUaItems.Add(opcUaItem);
            }

            // Synchronous read of the values of the OpcUaItems
            var readResults = opcUaChannel.Read(opcUaItems.Cast<OpcUaItem>().ToList());
            var result = new List<IResult<IItem, object>>();

            // read results should be in the same order of list, but in dubious cases it could be different. 
            // Therefore Dictionary is used to identify the owner of the read result via the client handle
            foreach (var item in readResults)
            {
                if (serverHandleDictionary.ContainsKey(item.Handle))
                {
                    // identifies the corresponding item
                    IItem value = serverHandleDictionary[item.Handle];
                    if (value != null)
                    {
                        // result for the target
                        var resultObject = item.HasError
                            ? new Result<IItem, object>(value, null, item.Value)
                            : new Result<IItem, object>(value, item.Value);

                        result.Add(resultObject);
                    }
                }
            }
                
            return new ReadOnlyCollection<IResult<IItem, object>>(result);
        }

        /// <summary>
        /// Writes one value synchronously and builds the result from the first write reply. The
        /// value is first converted with GetTypedObject according to the definition's data type.
        /// </summary>
        public IResult<IItemDefinition, bool> Write(IChannel channel, IItemDefinition itemDefinition, object value)
        {
            if (channel == null)
            {
                throw new ArgumentNullException(nameof(channel));
            }

            OpcUaChannel opcUaChannel = channel as OpcUaChannel;
            if (!(channel is OpcUaChannel))
            {
                throw new ArgumentException(@"Invalid channel type!", nameof(channel));
            }

            OpcUaItemDefinition opcUaItemDefinition = itemDefinition as OpcUaItemDefinition;
            if (opcUaItemDefinition == null)
            {
                throw new ArgumentException(@"Invalid itemDefinition type!", nameof(itemDefinition));
            }

            Logger?.InfoFormat("Write item definition " + itemDefinition.Id);

            Dictionary<OpcUaItemDefinition, object> itemDictionary = new Dictionary<OpcUaItemDefinition, object>();
            // To get rid of type cast problem
            var newValue = this.GetTypedObject(value, opcUaItemDefinition.DataType);

            itemDictionary.Add(opcUaItemDefinition, newValue);

            // Synchronous write of the value to item
            var writeResults = opcUaChannel.Write(itemDictionary);

            if (writeResults[0].HasError)
            {
                return new Result<IItemDefinition, bool>(itemDefinition, writeResults[0].Success, writeResults[0].Success);
            }

            return new Result<IItemDefinition, bool>(itemDefinition, writeResults[0].Success);
        }

        /// <summary>
        /// For SByte, Int16, Int32, Int64 and Byte, converts the value with Convert.ChangeType to
        /// the type named in that case; every other data type passes the value through unchanged.
        /// Convert.ChangeType parses strings with the current culture and throws for values that
        /// cannot be converted or are out of range, and that exception reaches the Write caller.
        /// </summary>
        private object GetTypedObject(object value, ItemDataType dataType)
        {
            switch (dataType)
            {
                case ItemDataType.Empty:
                    return value;
                case ItemDataType.SByte:
                    Type t = Type.GetType("System.Int16", true, true);
                    return Convert.ChangeType(value, t);
                case ItemDataType.Int16:
                    t = Type.GetType("System.Int32", true, true);
                    return Convert.ChangeType(value, t);
                case ItemDataType.Int32:
                    t = Type.GetType("System.Single", true, true);
                    return Convert.ChangeType(value, t);
                case ItemDataType.Int64:
                    t = Type.GetType("System.Double", true, true);
                    return Convert.ChangeType(value, t);
                case ItemDataType.Byte:
                    t = Type.GetType("System.Byte", true, true);
                    return Convert.ChangeType(value, t);
                case ItemDataType.UInt16:
                case ItemDataType.UInt32:
                case ItemDataType.UInt64:
                case ItemDataType.Single:
                case ItemDataType.Double:
                case ItemDataType.Boolean:
                case ItemDataType.String:
                case ItemDataType.DateTime:
                // The OPC UA types (Guid, ByteString, XmlElement, NodeId, ExpandedNodeId, StatusCode,
                // DiagnosticInfo, LocalizedText, enumerations, structures) have no item data type here.
                default:
                    return value;
            }
        }

        /// <summary>
        /// Writes one value to an added item without type conversion and returns the first reply's
        /// success flag. An item of another type becomes a null key, which Dictionary.Add rejects
        /// with ArgumentNullException.
        /// </summary>
        public IResult<IItem, bool> Write(IChannel channel, IItem item, object value)
        {
            Logger?.InfoFormat($"Write item " + item.Id);
            if (channel == null)
            {
                throw new ArgumentNullException(nameof(channel));
            }

            OpcUaChannel opcUaChannel = channel as OpcUaChannel;
            if (!(channel is OpcUaChannel))
            {
                throw new ArgumentException(@"Invalid channel type!", nameof(channel));
            }

            Dictionary<OpcUaItem, object> itemDictionary = new Dictionary<OpcUaItem, object>();
            itemDictionary.Add(item as OpcUaItem, value);

            // Synchronous write of the values of the OpcUaItems
            var writeResults = opcUaChannel.Write(itemDictionary);

            return new Result<IItem, bool>(item, writeResults[0].Success);
        }

        /// <summary>
        /// Writes a batch of definition values in one channel call. Definitions of other types are
        /// logged and skipped, and each kept value goes through GetTypedObject. Two definitions
        /// sharing a client handle make the handle dictionary throw before anything is written.
        /// Replies are matched back by client handle, and replies with unknown handles are dropped.
        /// </summary>
        public ReadOnlyCollection<IResult<IItemDefinition, bool>> Write(IChannel channel, IDictionary<IItemDefinition, object> itemDefinitionsWithValue)
        {
            if (channel == null)
            {
                throw new ArgumentNullException(nameof(channel));
            }

            OpcUaChannel opcUaChannel = channel as OpcUaChannel;
            if (opcUaChannel == null)
            {
                throw new ArgumentException(@"Invalid channel type!", nameof(channel));
            }

            Logger?.InfoFormat($"Write item definitions {itemDefinitionsWithValue.Count()}");

            Dictionary<OpcUaItemDefinition, object> opcUaItemDefinitionsWithValue = new Dictionary<OpcUaItemDefinition, object>();
            Dictionary<int, OpcUaItemDefinition> handleDictionary = new Dictionary<int, OpcUaItemDefinition>();

            foreach (var keyValuePair in itemDefinitionsWithValue)
            {
                OpcUaItemDefinition opcUaItemDefinition = keyValuePair.Key as OpcUaItemDefinition;
                if (opcUaItemDefinition == null)
                {
                    Logger?.InfoFormat("opcUaItemDefinition == null: " + keyValuePair.Key.Id);
                    continue;
                }

                Logger?.InfoFormat("Write item definition " + opcUaItemDefinition.Id);

                // To get rid of type cast problem
                var newValue = this.GetTypedObject(keyValuePair.Value, opcUaItemDefinition.DataType);

                opcUaItemDefinitionsWithValue.Add(opcUaItemDefinition, newValue);
                handleDictionary.Add(opcUaItemDefinition.ClientHandle, opcUaItemDefinition);
            }

            var writeResults = opcUaChannel.Write(opcUaItemDefinitionsWithValue);
            var result = new List<IResult<IItemDefinition, bool>>();
            foreach (var item in writeResults)
            {
                if (handleDictionary.ContainsKey((int)item.Handle))
                {
                    OpcUaItemDefinition opcUaItemDefinition = handleDictionary[(int)item.Handle];
                    if (opcUaItemDefinition != null)
                    {
                        if (item.HasError)
                        {
                            result.Add(new Result<IItemDefinition, bool>(opcUaItemDefinition, false, item.HasError));
                        }
                        else
                        {
                            result.Add(new Result<IItemDefinition, bool>(opcUaItemDefinition, item.Success));
                        }
                    }
                }
            }

            return new ReadOnlyCollection<IResult<IItemDefinition, bool>>(result);
        }

        public ReadOnlyCollection<IResult<IItem, bool>> Write(IChannel channel, IDictionary<IItem, object> itemValues)
        {
            Logger?.InfoFormat($"Write item {itemValues.Count()}");

            throw new NotImplementedException();
        }

        #region OnDataChange event

        /// <summary>
        /// Occurs when a subscribed item is changed.
        /// </summary>
        public event EventHandler<OnDataChangeEventArgs> OnDataChange;

        /// <summary>
        /// Logs each item result, then raises OnDataChange with the same arguments and this adapter
        /// as sender. With no subscribers, only the logging happens.
        /// </summary>
        public void DataChanged(OnDataChangeEventArgs e)
        {
            // for debugging only
            foreach (var result in e.ItemResults)
            {
                Logger?.InfoFormat($"DataChanged {result.ContextObject.Id} {result.ResultObject}");
            }

            // original event
            this.OnDataChange?.Invoke(this, e);
        }

        #endregion

        /// <summary>
        /// Asks every open channel to suspend updates while holding the list lock; closed channels
        /// are left alone. Before the first SearchAvailableChannels call nothing happens at all.
        /// The cast in the foreach holds because only OpcUaChannel instances are ever added to the
        /// list.
        /// </summary>
        public void SuspendDataChange()
        {
            if (this.channels != null)
            {
                Logger?.InfoFormat($"SuspendDataChange");

                lock (this.channels)
                {
                    foreach (OpcUaChannel channel in this.channels)
                    {
                        if (channel.IsOpen)
                        {
                            channel.SuspendUpdates();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Mirror of SuspendDataChange: under the same lock, calls ResumeDataChange on each open
        /// channel.
        /// </summary>
        public void ResumeDataChange()
        {
            if (this.channels != null)
            {
                Logger?.InfoFormat($"ResumeDataChange");

                lock (this.channels)
                {
                    foreach (OpcUaChannel channel in this.channels)
                    {
                        if (channel.IsOpen)
                        {
                            channel.ResumeDataChange();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Disconnects every open channel and empties the list under the lock. The list object
        /// stays, so later SearchAvailableChannels calls find an empty list rather than null and do
        /// not rebuild it.
        /// </summary>
        public void ShutDown()
        {
            if (this.channels != null)
            {
                Logger?.InfoFormat($"ShutDown");

                lock (this.channels)
                {
                    foreach (OpcUaChannel channel in this.channels)
                    {
                        if (channel.IsOpen)
                        {
                            // disconnect YML
                            channel.Disconnect();
                        }
                    }

                    this.channels.Clear();
                }
            }
        }

        // Preparations for plugins from 3rd party manufacturer
        private IEnumerable<IOpcUaAdapterClient> LoadOpcUaClientImplementations()
        {
            // Scans only the application base directory, not its subfolders, and collects at most
            // one client per DLL. Files that fail to load or hold no suitable type add nothing, so
            // the result may be empty.
            List<IOpcUaAdapterClient> opcUaClients = new List<IOpcUaAdapterClient>();
            DirectoryInfo applicationDirectory = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            FileInfo[] files = applicationDirectory.GetFiles("*.dll");
            foreach (FileInfo fileToCheck in files)
            {
                // GetFiles with a three-letter extension pattern also returns names whose
                // extension merely begins with "dll", such as ".dllx". This ordinal check keeps
                // only exact ".dll" files, which also drops upper-case ".DLL".
                if (fileToCheck.Extension.Equals(".dll"))
                {
                    // load the dll from its path
                    IOpcUaAdapterClient impl = this.LoadOpcUaClientImplementationFromAssembly(fileToCheck);

                    if (impl != null)
                    {
                        opcUaClients.Add(impl);
                    }
                }
            }

            return opcUaClients;
        }

        /// <summary>
        /// Loads the file with Assembly.LoadFile and creates an instance of the first public,
        /// concrete class that implements IOpcUaAdapterClient; Activator.CreateInstance needs a
        /// public parameterless constructor for this. Any exception, such as a non-.NET file, types
        /// that cannot be loaded or a throwing constructor, ends the search for this file and
        /// returns null, so later types in the same assembly are not tried.
        /// </summary>
        private IOpcUaAdapterClient LoadOpcUaClientImplementationFromAssembly(FileSystemInfo fileToCheck)
        {
            try
            {
                Assembly assembly = Assembly.LoadFile(fileToCheck.FullName);

                foreach (Type typeInAssembly in assembly.GetTypes())
                {
                    // Abstract classes and interfaces are excluded because Activator cannot
                    // instantiate them; non-public classes are ignored even when they implement
                    // the interface.
                    if (typeInAssembly.IsClass
                        && typeInAssembly.IsPublic
                        && !typeInAssembly.IsAbstract
                        && typeof(IOpcUaAdapterClient).IsAssignableFrom(typeInAssembly))
                    {
                        // The "as" cast cannot yield null here, because IsAssignableFrom has
                        // already confirmed that the type implements the interface.
                        var implementation = Activator.CreateInstance(typeInAssembly) as IOpcUaAdapterClient;
                        return implementation;
                    }
                }
            }
            catch (BadImageFormatException) // COM Interop Dlls may be loaded unexpectedly: tekompiler2015.dll
            {
            }
            catch (ReflectionTypeLoadException)
            {
            }
            catch (Exception )
            {
            }

            return null;
        }
    }
}
