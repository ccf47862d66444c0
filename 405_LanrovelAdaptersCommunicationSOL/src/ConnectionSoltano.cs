namespace Lanrovel.Adapters.Communication.SOLTANO {
    using System;
    using System.Collections.Generic;
    using System.Net;
    using System.Net.NetworkInformation;
    using System.Threading.Tasks;

    using Engineering;
    using Engineering.Communication.Contracts.Model;
    using Engineering.Configuration.Contracts.Services;

    using Microsoft.Practices.Unity;

    using ServiceReference;

    using SystemManagement.Utilities.Communication;

    /// <summary>
    /// Represents a SOLTANO client connection.
    /// </summary>
    public class ConnectionSoltano : IConnectionDisplay {

        /// <summary>
        /// Connection IDs containing the first GUID display as "USB1" and the second as "USB2", so
        /// the order of this list matters.
        /// </summary>
        private readonly IReadOnlyList<string> usbGuidList =
            new List<string> { "{40EEA1EB-EF67-4D6A-AB0B-8BB588598704}", "{5261c465-171d-4943-909a-d71680585127}"};

        /// <summary>
        /// TcpIp channel name for SOLTANO.
        /// </summary>
        public const string TcpIpChannelName = "EASY TCP/IP";
        private readonly ITracing tracing;
        private IConfiguration configuration;
        /// <summary>
        /// Overwritten from configuration key "PingTimeout" on every TCP/IP open; the same value
        /// bounds both the ping and the wait for it.
        /// </summary>
        private int PingTimeout = 2000; // Ping timeout in milliseconds.

        /// <summary>
        /// Initializes a new instance of the <see cref="ConnectionSoltano"/> class.
        /// </summary>
        /// <param name="channel">Owning channel.</param>
        /// <param name="id">Connection ID.</param>
        public ConnectionSoltano(ChannelSoltano channel, string id) {
            // The adapter is taken from the channel, so a null channel throws here before any
            // field is set.
            this.CommunicationAdapterSoltano = channel.CommunicationAdapterSoltano;
            this.ChannelSoltano = channel;
            this.Channel = channel;
            this.Id = id;

            this.IsOpen = false;
            // Always null, so callers must not expect a property bag from this connection.
            this.Properties = null;

            this.tracing = SystemManager.GetTracing(this);
        }

        /// <summary>
        /// Unity may set this at build-up; if it did not, the first read asks SystemManager to
        /// inject services, and the getter can still return null if that injection supplies none.
        /// </summary>
        [Dependency]
        public IConfiguration Configuration {
            get {
                if (this.configuration == null) {
                    SystemManager.InjectServices(this);
                }

                return this.configuration;
            }
            set => this.configuration = value;
        }

        #region IConnection
        /// <summary>
        /// Gets the associated SOLTANO channel.
        /// </summary>
        public IChannel Channel {
            get;
        }

        /// <summary>
        /// Gets the ID of the SOLTANO connection. The connection ID for SOLTANO is a serial number for USB connection or an IP address or a DNS name for TCP connections.
        /// </summary>
        public string Id {
            get;
        }

        /// <summary>
        /// Gets a flag indicating whether the SOLTANO connection is open or not.
        /// </summary>
        public bool IsOpen {
            get;
            set;
        }

        /// <summary>
        /// This method is currently not implemented by SOLTANO adapter.
        /// </summary>
        public IDictionary<string, object> Properties {
            get;
        }

        /// <summary>
        /// Gets or sets the user's identity for the connection, which is needed for e.g. accessing parameters at the device that are protected by the access control.
        /// </summary>
        public UserIdentity UserIdentity {
            get;
            set;
        }

        /// <summary>
        /// SOLTANO adapter does not support storing of the user's credentials.
        /// </summary>
        public Credentials Credentials { get; set; }

        public bool StoreCredentials => false;

        /// <summary>
        /// Always throws, in line with StoreCredentials being false.
        /// </summary>
        public void WriteCredentials() {
            throw new NotSupportedException();
        }
        #endregion

        #region IConnectionDisplay
        /// <summary>
        /// Returns the SOLTANO channel object.
        /// </summary>
        public ChannelSoltano ChannelSoltano {
            get;
        }
        #endregion

        public CommunicationAdapterSoltano CommunicationAdapterSoltano {
            get;
        }

        /// <summary>
        /// Gets the SOLTANO client handle from the SOLTANO adapter.
        /// </summary>
        private uint ClientHandle => this.CommunicationAdapterSoltano.ClientHandle;

        /// <summary>
        /// Gets or sets the SOLTANO connection handle.
        /// </summary>
        public uint Handle {
            get;
            set;
        }

        /// <summary>
        /// Opens the SOLTANO conenction using the <see cref="Id"/>.
        /// </summary>
        /// <returns>True if successful, otherwise False.</returns>
        public bool Open() {
            // Opening an open connection is a no-op and keeps the existing handle.
            if (this.IsOpen) {
                return true;
            }

            this.tracing.EnterMethod();
            this.tracing.Debug($"enter, {this.ChannelSoltano.Handle}, {this.Id}");

            var request = new OpenConnectionRequest {
                HandleClient = this.ClientHandle,
                HandleChannel = this.ChannelSoltano.Handle,
                IdConnection = this.Id
            };

            HandleResult result;

            try {

                // Only the TCP/IP channel is pinged and registered; for it, Id is either a literal
                // IP address or a DNS name, which is resolved to its first address.
                if (this.ChannelSoltano.Name == ConnectionSoltano.TcpIpChannelName) {

                    IPAddress ip;
                    if (!IPAddress.TryParse(this.Id, out ip)) {
                        ip = Dns.GetHostAddresses(this.Id)[0];
                    }
                    this.PingTimeout = this.Configuration.GetValue("PingTimeout", this.PingTimeout);
                    var pingTask = CallPingAsync(ip, this.PingTimeout);
                    // Waits at most PingTimeout; if the ping has not finished by then, the check
                    // below is skipped and the open goes ahead.
                    Task.WaitAll(new[] { pingTask }, this.PingTimeout);

                    // Registration without ping is tried only when the ping finished and failed; a
                    // ping that throws faults the task, and reading Result then throws, which ends
                    // in the generic open error.
                    if (pingTask.IsCompleted && !pingTask.Result && !LanrovelIPConnect.RegisterIPAddressWithoutPing(ip)) {

                        this.tracing.Error($"Exception - {this.ChannelSoltano.Handle}, {this.Id}{Environment.NewLine} Can't Register {ip}, hence device will not get connected");

                        // Caught by the handler below, which logs it and throws a new generic
                        // exception, so this message is only traced, not passed to callers.
                        throw new Exception($"Can't Extend the subnet for given IP Address,therefore device connection will not be possible");
                    }
                }

                result = this.CommunicationAdapterSoltano.Service.OpenConnection(request);
                // Signals the adapter after each service call; Close does the same.
                this.CommunicationAdapterSoltano.RefreshLifetimeEvent.Set();

            } catch (Exception exception) {
                this.tracing.Error($"Exception - {this.ChannelSoltano.Handle}, {this.Id}{Environment.NewLine}{exception}");

                // The original exception is logged but not kept as the inner exception of the
                // rethrow.
                throw new Exception("Error in Soltano.OpenConnection");
            }

            // A failed service result returns false and leaves IsOpen false and Handle unchanged.
            if (!result.Success) {
                this.tracing.Error("OpenConnection failed - " + this.Id);
                return false;
            }

            this.tracing.LeaveMethod();
            this.tracing.Debug($"leave, {this.ChannelSoltano.Handle}, {this.Id}, {this.Handle}");


            // Handle is assigned after the "leave" trace, so that trace shows the previous handle.
            this.Handle = result.Handle;
            this.IsOpen = true;

            return true;
        }

        /// <summary>
        /// Check if an ip is reachable. In some cases, we might not be able to ping an existing ip due to firewall settings, so we might also return a false result and continue the connection.
        /// </summary>
        /// <param name="ip"></param>
        /// <param name="timeout"></param>
        /// <returns>True if ping is successful</returns>
        private static async Task<bool> CallPingAsync(IPAddress ip, int timeout) {
            // The Ping instance is not disposed here.
            var ping = new Ping();
            var result = await ping.SendPingAsync(ip, timeout);
            return result.Status == IPStatus.Success;
        }

        /// <summary>
        /// Closes the SOLTANO connection.
        /// </summary>
        public void Close() {
            // Closing a closed connection is a no-op.
            if (this.IsOpen == false) {
                return;
            }

            this.tracing.EnterMethod();
            this.tracing.Debug($"enter, {this.ChannelSoltano.Handle}, {this.Id}, {this.Handle}");

            // The user identity is cleared before the close request, even if that request then
            // fails.
            this.UserIdentity = null;

            var request = new CloseConnectionRequest {
                HandleClient = this.ClientHandle,
                HandleConnection = this.Handle
            };

            try {
                this.CommunicationAdapterSoltano.Service.CloseConnection(request);
                this.CommunicationAdapterSoltano.RefreshLifetimeEvent.Set();
            } catch (Exception exception) {
                // Close errors are only traced; the connection is still marked closed with handle
                // 0 below.
                this.tracing.Error($"Exception - {this.ChannelSoltano.Handle}, {this.Id}{Environment.NewLine}{exception}");
            }

            this.tracing.LeaveMethod();
            this.tracing.Debug($"leave {this.ChannelSoltano.Handle}, {this.Id}");

            this.Handle = 0;
            this.IsOpen = false;
        }

        /// <summary>
        /// Connection IDs containing one of the known USB GUIDs map to a short name; any other ID
        /// is returned unchanged.
        /// </summary>
        public string AddressPath {
            get {
                if (this.Id.Contains(this.usbGuidList[0])) {
                    return "USB1";
                }

                if (this.Id.Contains(this.usbGuidList[1])) {
                    return "USB2";
                }
                return this.Id;
            }
        }
    }
}
