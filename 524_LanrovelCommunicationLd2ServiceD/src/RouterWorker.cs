/*
 * Runs an AMS TCP/IP router as a hosted background service and manages the routes it holds.
 * ExecuteAsync builds the router from the constructor values, registers one route for the
 * configured AmsNetId and IP address, subscribes to status changes and awaits StartAsync. The
 * router field is non-null only during that window, and IsRoutePresent, AddRouteToAmsTcpIpRouter
 * and RemoveRoute return early while it is null. Two tasks handed in by the caller are started
 * here as signals: callerContext on the first Running-to-Initialized status change, and stopHost
 * once StartAsync returns without error. RemoveRoute stops the router when it removes the last
 * remaining route.
 */
namespace Lanrovel.Communication.Ld2.Service.Driver.Transport.AdsEtherCat
{
    using Lanrovel.Communication.Ld2.Service.Driver.Transport.AdsEtherCat.Resources;
    using Lanrovel.Logging.Contracts;
    using Microsoft.Extensions.Hosting;
    using Microsoft.Extensions.Logging;
    using System;
    using System.Linq;
    using System.Net;
    using System.Text;
    using System.Threading;
    using System.Threading.Tasks;
    using TwinCAT.Ads;
    using TwinCAT.Ads.TcpRouter;
    using LogLevel = Lanrovel.Logging.Contracts.LogLevel;

    /// <summary>
    /// Router worker Class
    /// </summary>
    public class RouterWorker : BackgroundService
    {
        private readonly ILogger<RouterWorker> logger;
        private readonly string localMachineAmsNetId;
        private readonly int loopbackPort;
        private readonly int connectionTimeOut;
        private readonly uint externalPort;
        private readonly string ipAddress;
        private readonly string amsNetId;
        private readonly ILog log;
        /// <summary>
        /// Created in ExecuteAsync and set back to null when StartAsync finishes or fails. Each
        /// route method checks it for null first.
        /// </summary>
        private AmsTcpIpRouter amsTcpIpRouter = null;
        private Task stopBuildHost = null;
        /// <summary>
        /// Started at most once by the status handler, then cleared to null.
        /// </summary>
        private Task callerContext = null;
        /// <summary>
        /// Last status reported by the router, starting at the enum default. Each new status is
        /// compared with it to detect the Running-to-Initialized transition.
        /// </summary>
        private RouterStatus status = default;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="logger">Microsoft logger</param>
        /// <param name="localAmsNetId">localAmsNetId</param>
        /// <param name="amsNetId">amsNetId</param>
        /// <param name="ipAddress">ipAddress</param>
        /// <param name="loopbackPort">loopbackPort</param>
        /// <param name="externalPort">externalPort</param>
        /// <param name="connectionTimeout">connectionTimeout</param>
        /// <param name="callerContext">Caller Context</param>
        /// <param name="stopHost">stopHost</param>
        /// <param name="log">Lanrovel ILog</param>
        public RouterWorker(ILogger<RouterWorker> logger, string localAmsNetId, string amsNetId, string ipAddress, int loopbackPort, uint externalPort, int connectionTimeout, Task callerContext, Task stopHost, ILog log)
        {
            this.logger = logger;
            this.localMachineAmsNetId = localAmsNetId;
            this.amsNetId = amsNetId;
            this.ipAddress = ipAddress;
            this.loopbackPort = loopbackPort;
            this.externalPort = externalPort;
            this.connectionTimeOut = connectionTimeout;
            this.callerContext = callerContext;
            this.stopBuildHost = stopHost;
            this.log = log;
        }

        /// <summary>
        /// Check if route is present
        /// </summary>
        /// <param name="amsNetIdOfPrivalix">amsNetIdOfPrivalix</param>
        /// <param name="ipAddressOfPrivalix">ipAddressOfPrivalix</param>
        /// <returns>Return true if route is present otherwise false</returns>
        internal bool IsRoutePresent(string amsNetIdOfPrivalix, string ipAddressOfPrivalix)
        {
            // Before ExecuteAsync has created the router, or after it has cleared it, the answer
            // is false rather than an exception.
            if (this.amsTcpIpRouter == null)
            {
                this.log.Create(nameof(RouterWorker.IsRoutePresent), "D:\\CI_AWS\\Ws\\9120\\Source\\LD2\\Source\\Ld2.Service.Driver.Transport.AdsEtherCat\\AdsRouter.cs", 419).Level(LogLevel.Detail)
                    .Text(this.ToString).Text(TextData.AmsTcpIpRouterIsNull).Write();
                return false;
            }

            StringBuilder routeName = new StringBuilder(amsNetIdOfPrivalix);
            routeName.Append(ipAddressOfPrivalix);
            Route route = new Route(routeName.ToString(), new AmsNetId(amsNetIdOfPrivalix), ipAddressOfPrivalix);
            return this.amsTcpIpRouter.Routes.Contains(route);
        }

        /// <summary>
        /// Adds the route to the tcpipRouter. AmsNetIdOfPrivalix and IpAddressOfPrivalix are the key
        /// </summary>
        /// <param name="amsNetIdOfPrivalix">amsNetid of privalix</param>
        /// <param name="ipAddressOfPrivalix">Ip address of privalix</param>
        internal void AddRouteToAmsTcpIpRouter(string amsNetIdOfPrivalix, string ipAddressOfPrivalix)
        {
            if (this.amsTcpIpRouter == null)
            {
                this.log.Create(nameof(RouterWorker.AddRouteToAmsTcpIpRouter), "D:\\CI_AWS\\Ws\\9120\\Source\\LD2\\Source\\Ld2.Service.Driver.Transport.AdsEtherCat\\AdsRouter.cs", 435).Level(LogLevel.Standard)
                    .Text(this.ToString).Text(TextData.AmsTcpIpRouterIsNull).Write();
                return;
            }

            StringBuilder routeName = new StringBuilder(amsNetIdOfPrivalix);
            routeName.Append(ipAddressOfPrivalix);
            Route route = new Route(routeName.ToString(), new AmsNetId(amsNetIdOfPrivalix), ipAddressOfPrivalix);

            // When Routes already contains an equal route, only a log entry is written and nothing
            // is added.
            if (!this.amsTcpIpRouter.Routes.Contains(route))
            {
                this.log.Create(nameof(RouterWorker.AddRouteToAmsTcpIpRouter), "D:\\CI_AWS\\Ws\\9120\\Source\\LD2\\Source\\Ld2.Service.Driver.Transport.AdsEtherCat\\AdsRouter.cs", 445).Level(LogLevel.Standard)
                    .Text(this.ToString).Text(TextData.RouteAdded, route).Write();
                this.amsTcpIpRouter.AddRoute(route);
            }
            else
            {
                this.log.Create(nameof(RouterWorker.AddRouteToAmsTcpIpRouter), "D:\\CI_AWS\\Ws\\9120\\Source\\LD2\\Source\\Ld2.Service.Driver.Transport.AdsEtherCat\\AdsRouter.cs", 451).Level(LogLevel.Standard)
                    .Text(this.ToString).Text(TextData.AlreadyPresent).Write();
            }
        }

        /// <summary>
        /// It will start the worker and configure router
        /// </summary>
        /// <param name="cancel">CancelationToken</param>
        /// <returns>Task</returns>
        /// <exception cref="ArgumentException">throws ArgumentException if starting the router does not work</exception>
        protected override async Task ExecuteAsync(CancellationToken cancel)
        {
            AmsNetId localNetId = new AmsNetId(this.localMachineAmsNetId);

            // TCP_TIMEOUT is a static member, so this assignment changes one shared value before
            // the router is constructed.
            AmsTcpIpRouter.TCP_TIMEOUT = this.connectionTimeOut;

            IPAddress[] localAddresses = null;
            // Convert.ToInt32 throws OverflowException for an externalPort above int.MaxValue.
            // This conversion and the constructor run outside the try, so such failures propagate
            // without the logging and wrapping done in the catch below.
            this.amsTcpIpRouter = new AmsTcpIpRouter(localNetId, Convert.ToInt32(this.externalPort), null, this.loopbackPort, localAddresses, this.logger);

            try
            {
                // The configured route is registered before the status handler is attached and
                // before the router starts.
                this.AddRouteToAmsTcpIpRouter(this.amsNetId, this.ipAddress);
                this.amsTcpIpRouter.RouterStatusChanged += this.AmsTcpIpRouter_RouterStatusChanged;
                // The steps below run only after StartAsync completes without throwing.
                await this.amsTcpIpRouter.StartAsync(cancel).ConfigureAwait(false);
                this.log.Create(nameof(RouterWorker.ExecuteAsync), "D:\\CI_AWS\\Ws\\9120\\Source\\LD2\\Source\\Ld2.Service.Driver.Transport.AdsEtherCat\\AdsRouter.cs", 476).Level(LogLevel.Standard)
                    .Text(this.ToString).Text(TextData.RouterStarted).Write();

                // Detaching and clearing here makes the route methods treat the router as absent.
                // stopHost is started only on this success path, never after an exception.
                this.amsTcpIpRouter.RouterStatusChanged -= this.AmsTcpIpRouter_RouterStatusChanged;
                this.amsTcpIpRouter = null;

                this.stopBuildHost.Start();
            }
            catch (Exception exception)
            {
                this.log.Create(nameof(RouterWorker.ExecuteAsync), "D:\\CI_AWS\\Ws\\9120\\Source\\LD2\\Source\\Ld2.Service.Driver.Transport.AdsEtherCat\\AdsRouter.cs", 486).Level(LogLevel.Error)
                    .Text(this.ToString).Text(TextData.ExceptionOccured + exception.Message).Write();
                // Stop is called only if the router object exists. The field is cleared afterwards
                // so later route calls see no router.
                this.amsTcpIpRouter?.Stop();
                this.log.Create(nameof(RouterWorker.ExecuteAsync), "D:\\CI_AWS\\Ws\\9120\\Source\\LD2\\Source\\Ld2.Service.Driver.Transport.AdsEtherCat\\AdsRouter.cs", 490).Level(LogLevel.Error)
                    .Text(this.ToString).Text(TextData.RouterStopped + exception.Message).Write();
                if (this.amsTcpIpRouter != null)
                {
                    this.amsTcpIpRouter.RouterStatusChanged -= this.AmsTcpIpRouter_RouterStatusChanged;
                }

                this.amsTcpIpRouter = null;
                // Any exception in the try, a cancellation exception included, is rethrown as
                // ArgumentException carrying only the original message. The original exception
                // object and its type are not kept.
                throw new ArgumentException("Failed to start the router ." + exception.Message);
            }
        }

        /// <summary>
        /// Event is FIRED when the router status is changed
        /// </summary>
        /// <param name="sender">AmsTcpIp</param>
        /// <param name="e">RouterStatusChangedEventArgs</param>
        private void AmsTcpIpRouter_RouterStatusChanged(object sender, RouterStatusChangedEventArgs e)
        {
            this.log.Create(nameof(RouterWorker.AmsTcpIpRouter_RouterStatusChanged), "D:\\CI_AWS\\Ws\\9120\\Source\\LD2\\Source\\Ld2.Service.Driver.Transport.AdsEtherCat\\AdsRouter.cs", 503).Level(LogLevel.Standard)
                .Text(this.ToString).Text(TextData.RouterStatusChanged, this.status.ToString(), e.RouterStatus.ToString()).Write();

            // Only a change from Running to Initialized starts callerContext, and nulling it
            // afterwards makes later transitions just update status. For example, Initialized,
            // Running, Initialized, Running, Initialized starts it once.
            if ((e.RouterStatus == RouterStatus.Initialized) && (this.status == RouterStatus.Running))
            {
                this.callerContext?.Start();
                this.callerContext = null;
            }

            // Updated after the check so the comparison above always sees the previous status.
            this.status = e.RouterStatus;
        }

        /// <summary>
        /// Removes the route and stop the router when there are no more routes in AddRouteToAmsTcpIpRouter. AmsNetIdOfPrivalix and IpAddressOfPrivalix are the keys
        /// </summary>
        /// <param name="amsNetId">AmsNetIdOfPrivalix</param>
        /// <param name="ipAddress">IpAddressOfPrivalix</param>
        /// <param name="isLastRouteForRemoval">isLastRoute</param>
        /// <returns>Route removed successfully or not</returns>
        internal bool RemoveRoute(string amsNetId, string ipAddress, out bool isLastRouteForRemoval)
        {
            this.log.Create(nameof(RouterWorker.RemoveRoute), "D:\\CI_AWS\\Ws\\9120\\Source\\LD2\\Source\\Ld2.Service.Driver.Transport.AdsEtherCat\\AdsRouter.cs", 515).Level(LogLevel.Standard)
                .Text(this.ToString).Text(TextData.RemoveRouteIsInvoke).Write();

            // The out value stays false on every early return. It becomes true only when the route
            // being removed is the only one left.
            isLastRouteForRemoval = false;
            if (this.amsTcpIpRouter == null)
            {
                return false;
            }

            StringBuilder routeName = new StringBuilder(amsNetId);
            routeName.Append(ipAddress);
            Route route = new Route(routeName.ToString(), new AmsNetId(amsNetId), ipAddress);

            if (!this.amsTcpIpRouter.Routes.Contains(route))
            {
                this.log.Create(nameof(RouterWorker.RemoveRoute), "D:\\CI_AWS\\Ws\\9120\\Source\\LD2\\Source\\Ld2.Service.Driver.Transport.AdsEtherCat\\AdsRouter.cs", 529).Level(LogLevel.Detail)
                    .Text(this.ToString).Text(TextData.RouteNotPresent, route).Write();
                return false;
            }

            // Count is read before removal, so a value of 1 means this route is the last one.
            if (this.amsTcpIpRouter.Routes.Count == 1)
            {
                isLastRouteForRemoval = true;
            }

            // Removal is keyed by AmsNetId alone, while the presence check above uses the full
            // route built from both values.
            bool status = this.amsTcpIpRouter.RemoveRoute(new AmsNetId(amsNetId));

            // The router is stopped only when removal succeeded and the route was the last one. A
            // failed removal returns false and does not stop it.
            if (status && isLastRouteForRemoval)
            {
                this.log.Create(nameof(RouterWorker.RemoveRoute), "D:\\CI_AWS\\Ws\\9120\\Source\\LD2\\Source\\Ld2.Service.Driver.Transport.AdsEtherCat\\AdsRouter.cs", 540).Level(LogLevel.Standard)
                    .Text(this.ToString).Text(TextData.RouterStopped).Write();
                this.amsTcpIpRouter?.Stop();
            }

            return status;
        }
    }
}
