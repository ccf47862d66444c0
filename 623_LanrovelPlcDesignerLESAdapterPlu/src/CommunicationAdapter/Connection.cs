/*
 * Represents the link to one LES device at a node address on a channel. Open asks the monitoring
 * service for a runtime connection handle, using the channel's online device and channel handle,
 * and registers the device with the engineering system's connection manager when the handle is
 * valid. Close unregisters the device, closes the handle and resets it to invalid. Clients are
 * tracked by reference; removing the last one makes the channel remove this connection, which can
 * in turn remove the channel.
 */
namespace Lanrovel.PlcDesigner.LESAdapter.Plugin.CommunicationAdapter
{
    using System;
    using System.Collections.Generic;
    using Lanrovel.Engineering;
    using Lanrovel.Engineering.Communication.Contracts.Model;
    using Lanrovel.Model.Device;
    using Lanrovel.PlcDesigner.Essential.Contracts;

    internal class Connection : IConnection
    {
        private const UInt32 INVALID_HANDLE = 0xFFFFFFFF;

        /// <summary>
        /// Distinct by reference, so a client counts once however often it is added.
        /// </summary>
        private readonly List<object> clients = new List<object>();

        private string displayName;

        private string id;

        private bool isOpen;

        private Channel channel;

        private IDevice device;

        private int nodeAddress;

        /// <summary>
        /// INVALID_HANDLE before Open and again after Close.
        /// </summary>
        private uint runtimeConnectionHandle = INVALID_HANDLE;

        /// <summary>
        /// This form sets no device and leaves the node address at 0.
        /// </summary>
        public Connection(IChannel channel, string id)
        {
            this.Channel = (Channel)channel;
            this.Id = id;
            this.DisplayName = id;
        }

        public Connection(IChannel channel, IDevice lesDevice, int nodeAddress)
        {
            this.Channel = (Channel)channel;
            // Id and display name are the decimal node address; node 5 gives "5".
            this.Id = nodeAddress.ToString();
            this.DisplayName = this.id;
            this.nodeAddress = nodeAddress;
            this.Device = lesDevice;
        }

        public IDevice Device
        {
            get
            {
                return this.device;
            }

            set
            {
                this.device = value;
            }
        }

        public int NodeAddress
        {
            get
            {
                return this.nodeAddress;
            }

            set
            {
                this.nodeAddress = value;
            }
        }

        public IDictionary<string, object> Properties
        {
            get
            {
                return null;
            }
        }

        public UserIdentity UserIdentity { get; set; }

        public Credentials Credentials { get; set; }

        /// <summary>Gets or sets the channel.</summary>
        /// <value>The channel.</value>
        public IChannel Channel
        {
            get
            {
                return this.channel;
            }

            // Hard cast: only this adapter's Channel type is accepted.
            set
            {
                this.channel = (Channel)value;
            }
        }

        /// <summary>Gets or sets the unique ID / string representation of the connection address.</summary>
        /// <value>The ID.</value>
        public string Id
        {
            get
            {
                return this.id;
            }

            set
            {
                this.id = value;
            }
        }

        /// <summary>Gets or sets the name of the connection to be displayed in tree views.</summary>
        /// <value>The name of the display.</value>
        public string DisplayName
        {
            get
            {
                return this.displayName;
            }

            set
            {
                this.displayName = value;
            }
        }

        /// <summary>Gets or sets a value indicating whether this instance is open.</summary>
        /// <value><c>true</c> if this instance is open; otherwise, <c>false</c>.</value>
        public bool IsOpen
        {
            get
            {
                return this.isOpen;
            }

            set
            {
                this.isOpen = value;
            }
        }

        /// <summary>
        /// The == comparison on object is reference equality, so adding the same client twice is
        /// ignored.
        /// </summary>
        public void AddClient(object client)
        {
            foreach (object dummy in this.clients)
            {
                if (dummy == client)
                {
                    return;
                }
            }
            this.clients.Add(client);
        }

        public void RemoveClient(object client)
        {

            // Removing an unknown client changes nothing, but the empty check still runs. An
            // already empty connection therefore asks its channel to remove it again.
            this.clients.Remove(client);
            if (this.clients.Count == 0)
            {
                ((Channel)this.Channel).RemoveConnection(this);
             }
        }

        public bool NoClients
        {
            get
            {
                return this.clients.Count == 0;
            }
        }

        public UInt32 RuntimeConnectionHandle
        {
            get
            {
                return this.runtimeConnectionHandle;

            }
        }

        public bool StoreCredentials
        {
            get
            {
                return true;
            }
        }

        public void Open()
        {
            if (this.IsOpen)
            {
                return;
            }
            // IsOpen is set before the service call, so the connection counts as open even when
            // the returned handle is invalid. A later Close then runs and passes that handle to
            // CloseDeviceConnection.
            this.IsOpen = true;
            this.runtimeConnectionHandle = LanrovelMonitoringService.OpenDeviceConnection(this.channel.OnlineDevice, this.channel.ChannelHandle, this.NodeAddress);
            // The device is registered with the connection manager only for a valid handle.
            // Exceptions from the manager are swallowed, so Open completes regardless.
            if (this.runtimeConnectionHandle != INVALID_HANDLE)
            {
                try
                {
                    // notify connection manager about connection
                    APEnvironment.EngineeringSystemProvider.ConnectionManager.Connect(this.Device, this);
                }
                catch
                {
                }
            }
        }
        
        public void Close()
        {
            if(!this.IsOpen)
            {
                return;
            }
            this.IsOpen = false;
            try
            {
                // Exceptions from the manager are swallowed so that the runtime handle below is
                // still closed.
                APEnvironment.EngineeringSystemProvider.ConnectionManager.Disconnect(this.Device);
            }
            catch
            {}

            LanrovelMonitoringService.CloseDeviceConnection(this.channel.OnlineDevice, this.runtimeConnectionHandle);
            this.runtimeConnectionHandle = Connection.INVALID_HANDLE;
        }

        public void WriteCredentials()
        {

        }
    } // Connection
} // Lanrovel.PlcDesigner.LESAdapter.Plugin.CommunicationAdapter
