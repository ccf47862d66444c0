#region usings

using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using Lanrovel.Common.Tools.Contracts.Timing;
using Lanrovel.Communication.Ld2.Service.Contracts;
using Lanrovel.Communication.Ld2.Service.Contracts.Config;
using Lanrovel.Communication.Ld2.Service.Driver.Common.Resources;
using Lanrovel.Communication.Ld2.Service.Driver.Common.Schedule;
using Lanrovel.Communication.Ld2.Service.Driver.Contracts;
using Lanrovel.Logging.Contracts;

#endregion usings

namespace Lanrovel.Communication.Ld2.Service.Driver.Common {
  /// <summary>
  /// This class uses a pool of links and organizes their lifetime depended on the connection address.
  /// Each address (driver address) is only used once per pool by one <see cref="GciLink"/> object.
  /// This ensures a much better performance when used in parallel within different threads.
  /// </summary>
  public class LinkPool : ILinkPool {
    private readonly SemaphoreSlim busyReconnect;
    private readonly CancellationTokenSource cancelSource;
    private readonly KeepAliveScheduler keepAlivePool;
    private readonly ConcurrentDictionary<IConnectionAddress, ILink> links;
    private readonly ILog log;
    private readonly string poolOwner;

    /// <summary>
    /// The time to check for connectivity.
    /// </summary>
    private readonly System.Timers.Timer reconnectTimer;

    private int disposedCounter;

    /// <summary>
    /// Initializes a new instance of the <see cref="LinkPool"/> class.
    /// </summary>
    /// <param name="log">The log.</param>
    /// <param name="clocks">The clock repository used for the keep alive scheduling.</param>
    /// <param name="poolOwner">
    /// Optional semantic diagnostic name. For example, the owning driver or component name. Used only
    /// for log messages; should match the driver <c>Name</c> when the pool belongs to a driver (or empty for a
    /// standalone pool).
    /// </param>
    public LinkPool(ILog log, IClockRepository clocks, string poolOwner) {
      this.poolOwner = poolOwner;

      log.Create()
         .Level(LogLevel.Information)
         .Text(ToString)
         .Text(Resources.TextData.LinkPoolCreated)
         .Write();

      links = new();
      this.log = log;
      cancelSource = new();
      busyReconnect = new(1, 1);

      // A default ten-second reconnect cycle applies until Configure replaces it.
      reconnectTimer = new() {
                               Interval = 10000
                             };
      reconnectTimer.Elapsed += OnReconnectTimerElapsed;
      reconnectTimer.Enabled = true;
      
      // Keep-alive checks use a shared clock with a 500 ms tick.
      IClock clock = clocks.GetClock(500);
      keepAlivePool = new(log, clock);
    }

    #region ILinkPool Members

    /// <summary>
    /// Adds the new address to the pool if not yet present and start a communication cycle if
    /// the address is new to the pool.
    /// </summary>
    /// <param name="connection">The connection.</param>
    /// <param name="getLink">The link factory to create the link if new address arrives.</param>
    /// <returns>
    ///   <c>true</c> if the link of <paramref name="connection" /> is connected, otherwise <c>false</c>.
    /// </returns>
    /// <exception cref="ArgumentNullException"><paramref name="connection"/> is <c>null</c>.</exception>
    public async Task<bool> AddAndTestAsync(IConnectionAddress connection, Func<ILink> getLink) {
      // Every pool operation after Dispose throws OperationCanceledException through the cancelled
      // token.
      cancelSource.Token.ThrowIfCancellationRequested();

      bool isNew = false;

      // Check and optionally start communication
      if (links.TryGetValue(connection, out ILink link) == false)
      {
        link = getLink();
        isNew = true;
      }

      ILogExpression logger = log.Create()
                                .Level(LogLevel.Information)
                                .Text(ToString)
                                .Text(Resources.TextData.LinkPoolAddAndTest, link, isNew, links.Count)
                                .StartSpan();

      if (isNew) {
        // The link is added to the pool only after the first connect attempt finishes, so the
        // reconnect timer and keep-alive never see a link before that attempt.
        await link.ConnectAsync()
                  .ConfigureAwait(false);

        // The link is pooled even when the first connect failed; the reconnect timer retries it
        // later.
        ILink pooled = links.GetOrAdd(connection, link);
        if (ReferenceEquals(pooled, link))
          keepAlivePool.Add(link);
        else {
          link.Dispose();
          link = pooled;
        }
      }

      logger.Set("IsConnected", link.IsConnected)
            .Set("Address", link.Address.ConnectionString)
            .Write();

      return link.IsConnected;
    }

    /// <inheritdoc />
    public bool Configure(IDriverCommonConfiguration config) {
      keepAlivePool.IsEnabled = config.UseKeepAlive;
      // A timeout of zero or less falls back to the cycle time, e.g. timeout 0 with cycle 2000
      // gives a 2000 ms timeout.
      keepAlivePool.Config.KeepAliveTimeoutMs = config.KeepAliveTimeout <= 0 ? config.KeepAliveCycle : config.KeepAliveTimeout;
      keepAlivePool.Config.TimerIntervalMs = config.KeepAliveCycle;

      // The reconnect interval is clamped to at least one second, e.g. 200 becomes 1000; zero or
      // negative values also give 1000.
      reconnectTimer.Interval = Math.Max(1000, config.ReconnectLoopTime);

      log.Create()
         .Level(LogLevel.Information)
         .Text(ToString)
         .Text(Resources.TextData.LinkPoolConfigChange)
         .Set("ConfigUseKeepAlive", config.UseKeepAlive)
         .Set("ConfigKeepAliveTimeout", config.KeepAliveTimeout)
         .Set("ConfigKeepAliveCycle", config.KeepAliveCycle)
         .Set("ConfigReconnectLoopTime", config.ReconnectLoopTime)
         .Set("ConfigReconnectInterval", reconnectTimer.Interval)
         .Set("ConfigKeepAliveTimeoutMs", keepAlivePool.Config.KeepAliveTimeoutMs)
         .Write();

      return true;
    }

    /// <summary>
    /// Clears all configured links in the link pool.
    /// </summary>
    /// <exception cref="OperationCanceledException"/>
    public void Dispose() {
      // Only the first call does the teardown; later or concurrent calls see a count above one and
      // return at once.
      if (Interlocked.Increment(ref disposedCounter) > 1) return;

      // Cancelling first makes concurrent Add, Remove and TryGet calls fail fast before their
      // resources are released.
      cancelSource.Cancel();

      // The handler is detached before the timer stops so a late tick cannot start a reconnect
      // against disposed links.
      reconnectTimer.Elapsed -= OnReconnectTimerElapsed;
      reconnectTimer.Stop();
      reconnectTimer.Dispose();

      keepAlivePool.Dispose();

      links.Values.ToList() // this "copy" avoids races with the some other thread doing "removing" job.
           .ForEach(l => l.Dispose());

      links.Clear();

      cancelSource.Dispose();
      // A reconnect already running can still call Release on this disposed semaphore when it
      // completes.
      busyReconnect.Dispose();

      log.Create()
         .Level(LogLevel.Information)
         .Text(ToString)
         .Text(Resources.TextData.LinkPoolDisposed)
         .Write();
    }

    /// <summary>
    /// Removes the specified connection configuration and the associated link of the pool.
    /// </summary>
    /// <param name="connection">Connection being removed.</param>
    /// <param name="link">The removed link instance.</param>
    /// <returns>True on success, otherwise false.</returns>
    public bool Remove(IConnectionAddress connection, out ILink link) {
      link = null;

      cancelSource.Token.ThrowIfCancellationRequested();

      // Only the caller that actually removes the entry disposes the link, so a link is never
      // disposed twice by concurrent Remove calls.
      if (links.TryRemove( connection, out var l )==false)
        return false;

      link = l;

      var logger = log.Create()
                      .Level( LogLevel.Information)
                      .Text( ToString)
                      .Text(Resources.TextData.LinkPoolLinkRemoved, l, links.Count)
                      .StartSpan();

      // The link leaves the keep-alive schedule before disposal so no check runs on a disposed
      // link.
      keepAlivePool.Remove(l);
      l.Dispose();

      logger.Write();

      return true;
    }

    /// <inheritdoc />
    public override string ToString() => string.Format(Resources.TextData.ToStringLinkPool, poolOwner);

    /// <summary>
    /// Try getting an existing Ld2 communication link.
    /// </summary>
    /// <param name="connection">The driver address.</param>
    /// <param name="e">The link output value, it may be null on failure.</param>
    /// <returns>True on success, otherwise false</returns>
    public bool TryGet(IConnectionAddress connection, out ILink e) {
      cancelSource.Token.ThrowIfCancellationRequested();
      bool valueIsSet = links.TryGetValue(connection, out e);

      return valueIsSet;
    }

    #endregion

    private async Task DoReconnectLostDevicesAsync() {
      var logger = log.Create()
                      .DeferredLevel(LogLevel.Trace)
                      .Text(ToString)
                      .Text(Resources.TextData.LinkPoolReconnectEvent)
                      .StartSpan(); // avoid writing a second Trace entry if there are no Offline Links at all

      try {
        // A snapshot is taken so links added or removed during the reconnect do not disturb the
        // enumeration.
        var linkOfflineList = links.Values.Where(l => !l.IsConnected)
                                   .ToArray();

        // Without offline links nothing is written, so an idle tick leaves no log entry.
        if (linkOfflineList.Any()) {
          logger.Level(LogLevel.Information)
                .Text(Resources.TextData.LinkPoolReconnectOccurs, linkOfflineList.Length, links.Count)
                .Set("DeviceListOffline", string.Join(", ", linkOfflineList.Select(l => l.Address)))
                .Set("DeviceCountOffline", linkOfflineList.Length)
                .Set("DeviceCountTotal", links.Count)
                .Set("DeviceCountOnline", links.Count - linkOfflineList.Length);

          var taskList = linkOfflineList.Select(l => l.ConnectAsync())
                                        .ToArray();

          // All offline links reconnect in parallel; one failure ends up in the catch and is
          // logged as an error for the whole pass.
          await Task.WhenAll(taskList)
                    .ConfigureAwait(false);
          logger.Write();
        }
      }
      catch (Exception ex) {
        logger.Error(ex)
              .Write();
      }
    }

    private void OnReconnectTimerElapsed(object sender, ElapsedEventArgs e) {
      // Ticks overlap when a reconnect pass lasts longer than the interval; a tick that cannot get
      // the semaphore within 10 ms is skipped with a warning.
      if (busyReconnect.Wait(10).Equals(false)) {
        log.Create()
           .Level(LogLevel.Warning)
           .Text(ToString)
           .Text(Resources.TextData.LinkPoolBusy)
           .Write();
      }
      else
        DoReconnectLostDevicesAsync().ContinueWith(_ => busyReconnect.Release());
    }
  }
}
