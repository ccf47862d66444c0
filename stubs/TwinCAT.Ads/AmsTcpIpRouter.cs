// Stand-in for the TwinCAT ADS library's TCP router (no registry serves it). It keeps its route table and
// its status (Initialized, Running while started, Initialized again once stopped) and, while running, is
// the loopback that AdsClient instances of this process connect through. It opens no socket and forwards
// nothing: no device is behind it.
namespace TwinCAT.Ads.TcpRouter
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Net;
    using System.Threading;
    using System.Threading.Tasks;
    using Microsoft.Extensions.Logging;

    public enum RouterStatus
    {
        Initialized,
        Running,
    }

    public class RouterStatusChangedEventArgs : EventArgs
    {
        public RouterStatusChangedEventArgs(RouterStatus routerStatus) => this.RouterStatus = routerStatus;

        public RouterStatus RouterStatus { get; }
    }

    /// <summary>A route: a name, the target's AMS net id and its address. Routes with the same three are equal.</summary>
    public sealed class Route : IEquatable<Route>
    {
        public Route(string name, AmsNetId netId, string address)
        {
            this.Name = name;
            this.NetId = netId;
            this.Address = address;
        }

        public string Name { get; }

        public AmsNetId NetId { get; }

        public string Address { get; }

        public bool Equals(Route other) => other != null && this.Name == other.Name && Equals(this.NetId, other.NetId) && this.Address == other.Address;

        public override bool Equals(object obj) => this.Equals(obj as Route);

        public override int GetHashCode() => (this.Name ?? string.Empty).GetHashCode() ^ (this.NetId?.GetHashCode() ?? 0);

        public override string ToString() => $"{this.Name} ({this.NetId}, {this.Address})";
    }

    public class AmsTcpIpRouter
    {
        private static readonly object LoopbackLock = new object();
        private readonly List<Route> routes = new List<Route>();
        private readonly ILogger logger;
        private TaskCompletionSource<bool> stopped;

        public AmsTcpIpRouter(AmsNetId localNetId, int tcpPort, IPAddress loopbackIP, int loopbackPort, IPAddress[] localAddresses, ILogger logger)
        {
            this.NetId = localNetId;
            this.TcpPort = tcpPort;
            this.LoopbackPort = loopbackPort;
            this.logger = logger;
        }

        public event EventHandler<RouterStatusChangedEventArgs> RouterStatusChanged;

        /// <summary>Timeout of the router's TCP connections, for every router of the process.</summary>
        public static int TCP_TIMEOUT { get; set; }

        /// <summary>The running router that this process's clients connect through; null while none runs.</summary>
        internal static AmsTcpIpRouter Loopback { get; private set; }

        public AmsNetId NetId { get; }

        public int TcpPort { get; }

        public int LoopbackPort { get; }

        public RouterStatus RouterStatus { get; private set; } = RouterStatus.Initialized;

        public ReadOnlyCollection<Route> Routes
        {
            get { lock (this.routes) return this.routes.ToList().AsReadOnly(); }
        }

        public bool AddRoute(Route route)
        {
            lock (this.routes)
            {
                if (this.routes.Contains(route))
                    return false;
                this.routes.Add(route);
                return true;
            }
        }

        /// <summary>Removes every route to the given net id; false where there was none.</summary>
        public bool RemoveRoute(AmsNetId netId)
        {
            lock (this.routes)
                return this.routes.RemoveAll(r => Equals(r.NetId, netId)) > 0;
        }

        internal bool HasRouteTo(AmsNetId netId)
        {
            lock (this.routes)
                return this.routes.Any(r => Equals(r.NetId, netId));
        }

        /// <summary>Runs the router: it becomes the process's loopback and the task ends when it is stopped or cancelled.</summary>
        public async Task StartAsync(CancellationToken cancel)
        {
            lock (LoopbackLock)
            {
                if (Loopback != null)
                    throw new InvalidOperationException("A router already runs in this process.");
                Loopback = this;
                this.stopped = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            }

            this.SetStatus(RouterStatus.Running);
            this.logger?.LogInformation("Router {0} running.", this.NetId);
            using (cancel.Register(this.Stop))
                await this.stopped.Task.ConfigureAwait(false);
        }

        public void Stop()
        {
            lock (LoopbackLock)
            {
                if (Loopback != this)
                    return;
                Loopback = null;
            }

            this.SetStatus(RouterStatus.Initialized);
            this.stopped.TrySetResult(true);
        }

        private void SetStatus(RouterStatus status)
        {
            this.RouterStatus = status;
            this.RouterStatusChanged?.Invoke(this, new RouterStatusChangedEventArgs(status));
        }
    }
}

namespace TwinCAT.Ads.Server
{
    using System;

    /// <summary>Thrown by a client's connect when no router runs in this process to carry it.</summary>
    public class LoopbackNotRegisteredException : Exception
    {
        public LoopbackNotRegisteredException(string message)
            : base(message)
        {
        }
    }
}
