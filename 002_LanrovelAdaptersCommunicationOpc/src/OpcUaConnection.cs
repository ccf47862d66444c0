using System;
using System.Collections.Generic;
using System.Linq;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.Engineering.Infrastructure.ProgressNotification;
using Lanrovel.OpcUaClient.Contracts;
using Lanrovel.OpcUaClient.Errors;

namespace Lanrovel.Adapters.Communication.OpcUa
{
    /// <summary>
    /// Represents a connection using the OpcUa communication.
    /// </summary>
    public class OpcUaConnection : IConnection
    {
        /// <summary>
        /// Gets the opc ua channel.
        /// </summary>
        /// <value>The opc channel.</value>
        public IChannel Channel { get; }

        /// <summary>
        /// Gets the <see cref="OpcUaConnection"/> id.
        /// </summary>
        /// <value>The connection id.</value>
        public string Id { get; }

        /// <summary>
        /// Gets the <see cref="OpcUaConnection"/>'s display name.
        /// </summary>
        /// <value>The <see cref="OpcUaConnection"/>'s display name.</value>
        public string DisplayName { get; }

        /// <summary>
        /// Gets a value indicating whether the connection is open.
        /// </summary>
        /// <value>A value indicating whether the connection is open.</value>
        public bool IsOpen { get; set; }

        /// <summary>
        /// Gets or sets the properties.
        /// </summary>
        /// <value>The properties.</value>
        public IDictionary<string, object> Properties { get; }

        /// <summary>
        /// Credentials for logging onto the device. Depending on the sepcific communication protocol, some devices may not support credentials.
        /// </summary>
        public Engineering.Communication.Contracts.Model.Credentials Credentials { get; set; }

        /// <summary>
        /// The user identity of the connection, kept as its <see cref="Credentials"/>.
        /// </summary>
        public UserIdentity UserIdentity
        {
            get => this.Credentials == null ? null : new UserIdentity(this.Credentials.Username, this.Credentials.Password);
            set => this.Credentials = value == null ? null : new Engineering.Communication.Contracts.Model.Credentials(value.Username, value.Password);
        }

        /// <summary>
        /// Indicates whether credentials were stored successful in possbile persistent memory.
        /// </summary>
        public bool StoreCredentials => false;

        /// <summary>
        /// Writes the current <see cref="Credentials"/> to the possible persistent memory of the underlaying connection.
        /// </summary>
        public void WriteCredentials()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Gets the connection settings.
        /// </summary>
        /// <value>The connection settings.</value>
        public OpcUaConnectionSettings OpcUaConnectionSet { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="OpcUaConnection" /> class.
        /// </summary>
        /// <param name="channel">The <see cref="OpcUaConnection"/>.</param>
        /// <param name="connectionSettings">The connection settings.</param>
        public OpcUaConnection(OpcUaChannel channel, OpcUaConnectionSettings connectionSettings)
        {
            // Id and DisplayName both come from ConnectionId, which for a gateway connection is
            // rebuilt in the IPC form rather than being the string that was parsed.
            this.Channel = channel;
            this.Id = connectionSettings.ConnectionId;
            this.DisplayName = connectionSettings.ConnectionId;
            this.OpcUaConnectionSet = connectionSettings;
            this.IsOpen = false;
        }

        /// <summary>
        /// Opens this <see cref="OpcUaConnection" />.
        /// </summary>
        /// <exception cref="ArgumentException">Invalid channel type or connection url</exception>
        public OpcUaResult Open()
        {
            // Configuration problems (wrong channel type, empty server address) throw
            // ArgumentException before anything is sent; server-side failures are returned as an
            // OpcUaResult instead.
            if (!(this.Channel is OpcUaChannel channel))
            {
                throw new ArgumentException("Invalid channel type!", "channel");
            }

            if (string.IsNullOrEmpty(this.OpcUaConnectionSet.ServerUrlIp))
            {
                throw new ArgumentException("Invalid connection Url!", "IP");
            }
            
            // A null or empty reply from ConnectServer counts as no connection, so no session is
            // attempted and the connection stays closed.
            if (string.IsNullOrEmpty(channel.UaClientInterface.ConnectServer(this.OpcUaConnectionSet.ServerUrlIp)))
            {
                this.IsOpen = false;
                return new OpcUaResult("NoConnection", ErrorGroup.ConnectionFailed, null);
            }

            try
            {
                // Credentials may be null; the session is then created with a null username and
                // password.
                OpcUaResult retRes = channel.UaClientInterface.CreateSession(
                    this.OpcUaConnectionSet.ConnectionId,
                    this.Credentials?.Username,
                    this.Credentials?.Password);

                // IsOpen follows the session result, and every read, write and file operation
                // below throws when it is false.
                this.IsOpen = retRes.Succeeded;
                return retRes;
            }
            catch (Exception exception)
            {
                // Any exception while creating the session is written to the console and reported
                // as an Unknown result with IsOpen false, so Open does not throw here.
                Console.WriteLine(exception);
                this.IsOpen = false;
            }

            return new OpcUaResult("Unknown", ErrorGroup.Unknown, null);
        }

        /// <summary>
        /// Closes this <see cref="OpcUaConnection" />.
        /// </summary>
        public void Close()
        {
            if (!(this.Channel is OpcUaChannel channel))
            {
                throw new ArgumentException("Invalid channel type!", "channel");
            }

            if (string.IsNullOrEmpty(this.Id))
            {
                throw new ArgumentException("Invalid connection id!", "Id");
            }

            // Closing is a no-op when not open. The flag is cleared before CloseSession, so a
            // throwing CloseSession still leaves the connection marked closed.
            if (this.IsOpen)
            {
                this.IsOpen = false;
                channel.UaClientInterface.CloseSession(this.OpcUaConnectionSet.ConnectionId);
            }
        }

        /// <summary>
        /// Each definition is converted to a ParameterInformation with the unsigned index and
        /// subindex cast to int and the data type mapped to its OPC code; the result list comes
        /// straight from ReadNodes.
        /// </summary>
        public IList<ReadResult> Read(IList<OpcUaItemDefinition> opcUaItemDefinitions)
        {
            if (!(this.Channel is OpcUaChannel channel))
            {
                throw new ArgumentException("Invalid channel type!", "channel");
            }

            // Every operation checks, in this order, channel type, open state and Id, and throws
            // ArgumentException instead of returning a failed result.
            if (!this.IsOpen)
            {
                throw new ArgumentException("Channel not open!", "IsOpen");
            }

            if (string.IsNullOrEmpty(this.Id))
            {
                throw new ArgumentException("Invalid connection Url!", "Url");
            }

            var paraInfos = new List<ParameterInformation>();
            foreach (OpcUaItemDefinition opcUaItemDefinition in opcUaItemDefinitions)
            {
                ParameterInformation paraInfo = new ParameterInformation()
                {
                    Index = (int) opcUaItemDefinition.Index,
                    SubIndex = (int) opcUaItemDefinition.SubIndex,
                    DataType = OpcUaItemDefinition.GetOpcDataType(opcUaItemDefinition.DataType),
                    ClientHandle = opcUaItemDefinition.ClientHandle
                };

                paraInfos.Add(paraInfo);
            }

            return channel.UaClientInterface.ReadNodes(this.Id, paraInfos);
        }

        /// <summary>
        /// Initiate reading of an item.
        /// </summary>
        /// <param name="opcUaItem">Item that shall be read.</param>
        /// <returns>Read value.</returns>
        public object Read(OpcUaItem opcUaItem)
        {
            if (!(this.Channel is OpcUaChannel channel))
            {
                throw new ArgumentException("Invalid channel type!", "channel");
            }

            if (!this.IsOpen)
            {
                throw new ArgumentException("Channel not open!", "IsOpen");
            }

            if (string.IsNullOrEmpty(this.Id))
            {
                throw new ArgumentException("Invalid connection Id!", "Id");
            }

            return channel.UaClientInterface.ReadNode(this.Id, opcUaItem.ServerHandle);
        }

        /// <summary>
        /// Reads multiple nodes
        /// </summary>
        /// <param name="serverHandles">List of serverhandles of the nodes</param>
        /// <returns>A list of the readresult</returns>
        public IList<ReadResult> Read(IList<uint> serverHandles)
        {
            if (!(this.Channel is OpcUaChannel channel))
            {
                throw new ArgumentException("Invalid channel type!", "channel");
            }

            if (!this.IsOpen)
            {
                throw new ArgumentException("Channel not open!", "IsOpen");
            }

            if (string.IsNullOrEmpty(this.Id))
            {
                throw new ArgumentException("Invalid connection Url!", "Url");
            }

            return channel.UaClientInterface.ReadNodes(this.Id, serverHandles);
        }

        /// <summary>
        /// Gets the size of the file on the device.
        /// </summary>
        /// <param name="path">the directory path and the file name e.g. ("/installation/firmware.cnd")</param>
        /// <returns>Returns the size of the firmware file as unsigned integer.</returns>
        public IResult<uint> GetFileSize(string path)
        {
            if (!(this.Channel is OpcUaChannel channel))
            {
                throw new ArgumentException("Invalid channel type!", "channel");
            }

            if (!this.IsOpen)
            {
                throw new ArgumentException("Channel not open!", "IsOpen");
            }

            if (string.IsNullOrEmpty(this.Id))
            {
                throw new ArgumentException("Invalid connection Url!", "Url");
            }

            ulong size = 0;
            try
            {
                size = channel.UaClientInterface.GetFileSize(this.Id, path);
            }
            catch (Exception exception)
            {
                // Exceptions from the client are turned into a failed result carrying size 0 and
                // the exception message.
                return new Result<uint>(0, exception.Message);
            }

            return new Result<uint>((uint)size, null);
        }

        /// <summary>
        /// Reads the specified file.
        /// </summary>
        /// <param name="path">The path of the file to read from the device.</param>
        /// <param name="progress">The progress notification</param>
        /// <returns>The binary content of the file or an error.</returns>
        public IResult<byte[]> ReadFile(string path, IProgress<Percentage> progress)
        {
            if (!(this.Channel is OpcUaChannel channel))
            {
                throw new ArgumentException("Invalid channel type!", "channel");
            }

            if (!this.IsOpen)
            {
                throw new ArgumentException("Channel not open!", "IsOpen");
            }

            if (string.IsNullOrEmpty(this.Id))
            {
                throw new ArgumentException("Invalid connection Url!", "Url");
            }

            var content = channel.UaClientInterface.ReadFile(this.Id, path, progress);
            // A null reply from the client becomes a failed result; exceptions from the client are
            // not caught and reach the caller.
            if (content == null)
            {
                return new Result<byte[]>(null, "Could not read file.");
            }
            return new Result<byte[]>(content);
        }

        /// <summary>
        /// Writes the specified content in the specified path on the device.
        /// </summary>
        /// <param name="path">The path of the file on the device</param>
        /// <param name="content">The content to write.</param>
        /// <param name="progress">The progress.</param>
        public IResult WriteFile(string path, byte[] content, IProgress<Percentage> progress)
        {
            if (!(this.Channel is OpcUaChannel channel))
            {
                throw new ArgumentException("Invalid channel type!", "channel");
            }

            if (!this.IsOpen)
            {
                throw new ArgumentException("Channel not open!", "IsOpen");
            }

            if (string.IsNullOrEmpty(this.Id))
            {
                throw new ArgumentException("Invalid connection Url!", "Url");
            }

            // Empty content is rejected before the device is contacted. Null content throws
            // NullReferenceException here.
            if (content.Length == 0)
            {
                return new Result("Error when writing file to device.");
            }

            bool success = channel.UaClientInterface.WriteFile(this.Id, path, content, progress);
            if (!success)
            {
                return new Result("Error when writing file to device.");
            }
            return new Result();
        }

        /// <summary>
        /// Delete the specified file in the specified path on the device.
        /// </summary>
        /// <param name="path">The path of the file to delete on the device.</param>
        public IResult DeleteFile(string path)
        {
            if (!(this.Channel is OpcUaChannel channel))
            {
                throw new ArgumentException("Invalid channel type!", "channel");
            }

            if (!this.IsOpen)
            {
                throw new ArgumentException("Channel not open!", "IsOpen");
            }

            if (string.IsNullOrEmpty(this.Id))
            {
                throw new ArgumentException("Invalid connection Url!", "Url");
            }

            channel.UaClientInterface.DeleteFile(this.Id, path);

            throw new NotImplementedException();
        }

        /// <summary>
        /// Writes the specified content on the device.
        /// </summary>
        /// <param name="serverHandlesWithValue">The handles with the corresponding data.</param>
        public IList<WriteResult> Write(IDictionary<uint, object> serverHandlesWithValue)
        {
            if (!(this.Channel is OpcUaChannel channel))
            {
                throw new ArgumentException("Invalid channel type!", "channel");
            }

            if (!this.IsOpen)
            {
                throw new ArgumentException("Channel not open!", "IsOpen");
            }

            if (string.IsNullOrEmpty(this.Id))
            {
                throw new ArgumentException("Invalid connection Url!", "Url");
            }

            return channel.UaClientInterface.WriteNodes(this.Id, serverHandlesWithValue);
        }

        /// <summary>
        /// Writes the specified content on the device.
        /// </summary>
        /// <param name="itemDefinitionsWithValue">The item definitions with the corresponding data.</param>
        public IList<WriteResult> Write(IDictionary<OpcUaItemDefinition, object> itemDefinitionsWithValue)
        {
            if (!(Channel is OpcUaChannel channel))
            {
                throw new ArgumentException("Invalid channel type!", "channel");
            }

            if (!IsOpen)
            {
                throw new ArgumentException("Channel not open!", "IsOpen");
            }

            if (string.IsNullOrEmpty(Id))
            {
                throw new ArgumentException("Invalid connection Url!", "Url");
            }

            // Keys are ParameterInformation values; two definitions that map to equal
            // ParameterInformation keys make Dictionary.Add throw ArgumentException.
            var dic = new Dictionary<ParameterInformation, object>();
            foreach (var itemDefinition in itemDefinitionsWithValue)
            {
                var paraInfo = new ParameterInformation()
                {
                    Index = (int)itemDefinition.Key.Index,
                    SubIndex = (int)itemDefinition.Key.SubIndex,
                    DataType = OpcUaItemDefinition.GetOpcDataType(itemDefinition.Key.DataType),
                    ClientHandle = itemDefinition.Key.ClientHandle
                };

                dic.Add(paraInfo, itemDefinition.Value);
            }

            return channel.UaClientInterface.WriteNodes(Id, dic);
        }

        /// <summary>
        /// Adds a collection of <see cref="OpcUaItem"/>s.
        /// </summary>
        /// <param name="opcUaItemDefinitions">The opc ua item def.</param>
        /// <returns>a list of <see cref="IResult{OpcUaItem}"/>.</returns>
        public IList<IResult<OpcUaItemDefinition, AddNodeResult>> AddItems(IList<OpcUaItemDefinition> opcUaItemDefinitions)
        {
            var retVal = new List<IResult<OpcUaItemDefinition, AddNodeResult>>();
            if (!(this.Channel is OpcUaChannel channel))
            {
                throw new ArgumentException("Invalid channel type!", "channel");
            }

            // This first check uses the channel's open state; the connection's own IsOpen is
            // checked further down.
            if (!channel.IsOpen)
            {
                throw new ArgumentException("Channel not open!", "IsOpen");
            }

            if (string.IsNullOrEmpty(this.Id))
            {
                throw new ArgumentException("Invalid connection Url!", "Url");
            }

            var paraInfos = new Dictionary<ParameterInformation, OpcUaItemDefinition>();
            foreach (OpcUaItemDefinition opcUaItemDefinition in opcUaItemDefinitions)
            {
                ParameterInformation paraInfo = new ParameterInformation()
                {
                    Index = (int)opcUaItemDefinition.Index,
                    SubIndex = (int)opcUaItemDefinition.SubIndex,
                    DataType = OpcUaItemDefinition.GetOpcDataType(opcUaItemDefinition.DataType),
                    ClientHandle = opcUaItemDefinition.ClientHandle
                };

                // As in Write, equal ParameterInformation keys make Dictionary.Add throw, so
                // duplicate definitions are not allowed.
                paraInfos.Add(paraInfo, opcUaItemDefinition);
            }

            // When the connection is not open, every item is returned as an error result without
            // contacting the server.
            if (!this.IsOpen)
            {
                foreach (KeyValuePair<ParameterInformation, OpcUaItemDefinition> itemDefinition in paraInfos)
                {
                    AddNodeResult addNodeResult = new AddNodeResult(itemDefinition.Key) { Error = true };
                    retVal.Add(new Result<OpcUaItemDefinition, AddNodeResult>(paraInfos[itemDefinition.Key], null, addNodeResult));
                }

                return retVal;
            }

            // Server replies are matched back to definitions through ParameterInfo. Replies with
            // an unknown key are dropped and a null reply gives an empty list, so the result may
            // hold fewer entries than the input and follows the server's order.
            var addNodeResults = channel.UaClientInterface.AddNodesAndSubscribe(this.Id, paraInfos.Keys.ToList());
            if (addNodeResults != null)
            {
                foreach (AddNodeResult addNodeResult in addNodeResults)
                {
                    if (paraInfos.ContainsKey(addNodeResult.ParameterInfo))
                    {
                        if (addNodeResult.Error)
                        {
                            retVal.Add(new Result<OpcUaItemDefinition, AddNodeResult>(paraInfos[addNodeResult.ParameterInfo], null, addNodeResult));
                        }
                        else
                        {
                            retVal.Add(new Result<OpcUaItemDefinition, AddNodeResult>(paraInfos[addNodeResult.ParameterInfo], addNodeResult, null));
                        }
                    }
                }                
            }

            return retVal;
        }

        /// <summary>
        /// Removes the specified <see cref="IItem"/>s.
        /// </summary>
        /// <param name="opcUaItems">The opc ua items.</param>
        public IList<bool> RemoveItems(IList<OpcUaItem> opcUaItems)
        {
            if (!(this.Channel is OpcUaChannel channel))
            {
                throw new ArgumentException("Invalid channel type!", "channel");
            }

            if (!this.IsOpen)
            {
                throw new ArgumentException("Channel not open!", "IsOpen");
            }

            if (string.IsNullOrEmpty(this.Id))
            {
                throw new ArgumentException("Invalid connection Url!", "Url");
            }

            // Duplicate server handles are collapsed so each node is removed once; the returned
            // list is therefore per distinct handle, not per input item.
            var serverHandles = new List<uint>();
            foreach (OpcUaItem opcUaItem in opcUaItems)
            {
                if (!serverHandles.Contains(opcUaItem.ServerHandle))
                {
                    serverHandles.Add(opcUaItem.ServerHandle);
                }
            }

            return channel.UaClientInterface.RemoveNodesAndUnsubscribe(this.Id, serverHandles);
        }

        #region IFilerServicesAdapter

        /// <summary>
        /// Gets a value indicating whether this instance is fw update usable.
        /// A gateway enables (indexed) file access.
        /// Scope(opc "path" = index, opc "file" = subIndex)
        /// /installation/config/device_information => 14633.4
        /// /installation/config/utilization_strings => 14633.5
        /// /installation/firmware_pack/devices => 14633.1
        /// /retain/enograph_retain => 14633.3
        /// /installation/log.enograph_log => 14633.2
        /// 
        /// A device is not capable of file access over the gateway
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is fw update usable; otherwise, <c>false</c>.
        /// </value>
        public bool FileAdapterUsable => !this.OpcUaConnectionSet.IsGatewayConnection;

        #endregion

        public string UserName { get; set; }

        public string Password { get; set; }

        public bool UseAuthentication => true;

        public void Authenticate()
        {
        }
    }
}
