namespace Lanrovel.Communication.Ld2.Service.Driver.Transport.AdsEtherCat
{
    using System;
    using System.Linq;
    using System.Net.NetworkInformation;
    using System.Net.Sockets;
    using System.Threading.Tasks;
    using Lanrovel.Communication.Ld2.Service.Driver.Transport.AdsEtherCat.Resources;
    using Lanrovel.Logging.Contracts;
    using Microsoft.Extensions.DependencyInjection;
    using Microsoft.Extensions.Hosting;
    using Microsoft.Extensions.Logging;
    using LogLevel = Lanrovel.Logging.Contracts.LogLevel;

    /// <summary>
    /// The own ADS router, used where no local TwinCAT router is present: one host per process runs a
    /// <see cref="RouterWorker"/> while any route is in use. Routes are keyed by AMS Net ID and IP address;
    /// removing the last one stops the router, and the host with it.
    /// </summary>
    public sealed class AdsRouter
    {
        private static ILog log;
        private static int udpPort;
        private static int loopbackPort;
        private static uint externalPort;

        private readonly object sync = new object();
        private RouterWorker worker;
        private Task workerEnded = Task.CompletedTask;

        private AdsRouter()
        {
        }

        public static AdsRouter Instance { get; } = new AdsRouter();

        public static int ConnectionTimeout { get; set; } = 4000;

        public static void SetLog(ILog value) => log = value;

        public static void SetUdpPort(int port) => udpPort = port;

        public static void SetLoopbackPort(int port) => loopbackPort = port;

        public static void SetExternalPort(uint port) => externalPort = port;

        /// <summary>
        /// Adds the route to the device (AMS Net ID and IP address) to the running router, or starts the
        /// router's host with that route. The port is only logged: routes do not depend on it.
        /// </summary>
        public async Task StartRouteListening(string amsNetId, string ipAddress, string userName, string password, int port)
        {
            log?.Create().Level(LogLevel.Info).Text(this.ToString).Text(TextData.StartRouteListening).Text(TextData.PortCheck + " " + port).Write();
            RouterWorker running;
            Task ended;
            lock (this.sync)
            {
                running = this.worker;
                ended = this.workerEnded;
            }

            log?.Create().Level(LogLevel.Detail).Text(this.ToString).Text(TextData.WorkerNullCheck).Write();
            if (running != null)
            {
                running.AddRouteToAmsTcpIpRouter(amsNetId, ipAddress);
                if (running.IsRoutePresent(amsNetId, ipAddress))
                {
                    log?.Create().Level(LogLevel.Info).Text(this.ToString).Text(TextData.RouterRunning).Write();
                    return;
                }

                // The router is stopping: wait until its host is gone, then start a new one.
                await ended.ConfigureAwait(false);
            }

            await this.RunBuilderHost(amsNetId, ipAddress).ConfigureAwait(false);
            log?.Create().Level(LogLevel.Info).Text(this.ToString).Text(TextData.StartRouteListeningFinished).Write();
        }

        /// <summary>Removes the route to the device; the last route's removal stops the router.</summary>
        public void RemoveRoute(string amsNetId, string ipAddress, int port)
        {
            RouterWorker running;
            lock (this.sync)
                running = this.worker;

            if (running == null)
            {
                log?.Create().Level(LogLevel.Detail).Text(this.ToString).Text(TextData.WorkerNull).Write();
                return;
            }

            if (!running.RemoveRoute(amsNetId, ipAddress, out bool wasLast))
                return;

            if (wasLast)
            {
                // The router has stopped: the next route starts a new host.
                lock (this.sync)
                {
                    if (this.worker == running)
                        this.worker = null;
                }
            }

            log?.Create().Level(LogLevel.Info).Text(this.ToString).Text(TextData.RouteRemoved + (wasLast ? ", " + TextData.RouterStopped : string.Empty)).Write();
        }

        private async Task RunBuilderHost(string amsNetId, string ipAddress)
        {
            log?.Create().Level(LogLevel.Info).Text(this.ToString).Text(TextData.RunBuilderHost).Write();
            IHost host = null;
            // Both are started by the worker: stopHost once its router's run has ended, callerContext when the
            // router goes from Running back to Initialized; it lets the next route start a new host.
            var stopHost = new Task(() => host?.StopAsync().ContinueWith(_ => host.Dispose()));
            RouterWorker started = null;
            var callerContext = new Task(() =>
            {
                lock (this.sync)
                {
                    if (this.worker == started)
                        this.worker = null;
                }
            });

            host = new HostBuilder()
                .ConfigureServices(services => services.AddHostedService(provider => started = new RouterWorker(
                    provider.GetRequiredService<ILogger<RouterWorker>>(),
                    LocalAmsNetId(),
                    amsNetId,
                    ipAddress,
                    loopbackPort,
                    externalPort,
                    ConnectionTimeout,
                    callerContext,
                    stopHost,
                    log)))
                .Build();

            // The worker adds the route and starts its router before StartAsync returns.
            await host.StartAsync().ConfigureAwait(false);
            lock (this.sync)
            {
                this.worker = started;
                this.workerEnded = callerContext;
            }
        }

        /// <summary>This machine's AMS Net ID: its first IPv4 address other than loopback, with ".1.1".</summary>
        private static string LocalAmsNetId()
        {
            var address = NetworkInterface.GetAllNetworkInterfaces()
                .Where(n => n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                .SelectMany(n => n.GetIPProperties().UnicastAddresses)
                .Select(a => a.Address)
                .FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork);
            return (address?.ToString() ?? "127.0.0.1") + ".1.1";
        }
    }
}
