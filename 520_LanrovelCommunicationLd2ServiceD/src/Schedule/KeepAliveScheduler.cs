/*
 * Sends periodic keep-alive checks to links that have been idle. Each added link gets a due time
 * on a time line, measured in clock generations, and any communication on that link pushes its due
 * time back by one keep-alive interval. A one-shot timer is armed for the earliest due time
 * whenever the first entry of the time line changes. When the timer elapses, every link due within
 * a tolerance window is rescheduled, and each connected one is asked to keep alive in parallel. A
 * semaphore stops a new run from overlapping one that is still running.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using Lanrovel.Common.Tools.Contracts.Schedule;
using Lanrovel.Common.Tools.Contracts.Timing;
using Lanrovel.Common.Tools.Schedule;
using Lanrovel.Communication.Ld2.Service.Driver.Common.Resources;
using Lanrovel.Communication.Ld2.Service.Driver.Contracts;
using Lanrovel.Logging.Contracts;

namespace Lanrovel.Communication.Ld2.Service.Driver.Common.Schedule
{
    // the idea of a keep alive scheduler is that during idle time, regular events are generated
    // to check the status of a link
    //
    // each keep alive for a link is triggered by ILink.DoKeepAliveAsync(TimeSpan timeout).
    public class KeepAliveScheduler : IDisposable
    {
        /// <summary>
        /// Lower bound in milliseconds for every timer interval, used unless the constructor
        /// receives a positive override.
        /// </summary>
        private const int ShortestTimerIntervalDefault = 250;
        /// <summary>
        /// Lower bound in milliseconds for the keep-alive duration handed to each link.
        /// </summary>
        private const double ShortestMaxKeepAliveDuration = 1000;
        private readonly SemaphoreSlim busySemaphore;
        private readonly IClock clock;
        private readonly ILog log;
        private readonly int shortestTimerInterval;
        private readonly TimeLine<ILink, long> timeLine;
        private readonly System.Timers.Timer timer;
        private bool isEnabled;

        public KeepAliveScheduler(ILog log, IClock clock)
            : this(log, clock, 0)
        {
        }

        public KeepAliveScheduler(ILog log, IClock clock, int shortestTimeIntervalOverride)
        {
            Config = new KeepAliveConfig();
            this.log = log;
            this.clock = clock;
            timeLine = new TimeLine<ILink, long>();
            timeLine.FirstTimeChanged += OnFirstTimeChanged;
            busySemaphore = new SemaphoreSlim(1, 1);
            // The timer does not reset itself, so it fires once and is re-armed only by
            // StartTimer, IsEnabled or the busy path.
            timer = new System.Timers.Timer {AutoReset = false, Enabled = false};
            timer.Elapsed += OnKeepAliveTimerElapsed;
            // An override of zero or less falls back to the 250 ms default.
            shortestTimerInterval = shortestTimeIntervalOverride <= 0
                ? ShortestTimerIntervalDefault
                : shortestTimeIntervalOverride;
            log.Create().Level(LogLevel.Info).Text(ToString)
                .Text(TextData.KeepAliveSchedulerCreated).Write();
        }

        public KeepAliveConfig Config { get; }

        public bool IsEnabled
        {
            get => isEnabled;
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (isEnabled)
                {
                    // Arming the timer here makes a first run happen shortly after enabling,
                    // before any time line change has armed it.
                    timer.Interval = shortestTimerInterval;
                    timer.Enabled = true;
                }
                else
                    timer.Enabled = false;
            }
        }

        public void Add(ILink e)
        {
            // A link added while the scheduler is disabled is neither subscribed nor scheduled,
            // and enabling the scheduler later does not pick it up.
            if (!IsEnabled) return;
            e.CommunicationOccurred += OnCommunicationOccurred;
            timeLine.Set(e, clock.Generation + clock.GetGenerations(GetKeepAliveIntervalMs()));
            log.Create().Level(LogLevel.Info).Text(ToString)
                .Text(TextData.KeepAliveSchedulerAddedLink, e.Address, timeLine).Write();
        }

        public void Dispose()
        {
            timeLine.FirstTimeChanged -= OnFirstTimeChanged;
            timer.Stop();
            timer.Elapsed -= OnKeepAliveTimerElapsed;
            // Empties the time line to unsubscribe every remaining link. FirstTimeChanged is
            // detached first, so emptying the time line no longer reaches the timer.
            timeLine.DequeueWhile(_ => true).ToList().ForEach(x => x.Value.CommunicationOccurred -= OnCommunicationOccurred);
            timer.Dispose();
            busySemaphore.Dispose();
        }

        public void Remove(ILink e)
        {
            e.CommunicationOccurred -= OnCommunicationOccurred;
            timeLine.Remove(e);
            log.Create().Level(LogLevel.Info).Text(ToString)
                .Text(TextData.KeepAliveSchedulerRemovedLink, e.Address, timeLine).Write();
        }

        public override string ToString() => TextData.ToStringKeepAliveScheduler;

        /// <summary>
        /// Clamps the configured tolerance between the shortest timer interval and the keep-alive
        /// interval. For example, a tolerance of 100 with a shortest interval of 250 and a
        /// keep-alive interval of 5000 gives 250.
        /// </summary>
        private int GetKeepAliveFutureTolerance() => Math.Min(GetKeepAliveIntervalMs(),
            Math.Max(shortestTimerInterval, Config.KeepAliveFutureToleranceMs));

        /// <summary>
        /// With TimerIntervalMs of 100 and the default shortest interval, the result is 250.
        /// </summary>
        private int GetKeepAliveIntervalMs() => Math.Max(shortestTimerInterval, Config.TimerIntervalMs);

        /// <summary>
        /// Takes 90 percent of the smaller of timeout and interval, but never less than one second.
        /// A timeout of 3000 with an interval of 5000 gives 2700 ms, while a timeout of 800 gives
        /// 1000 ms.
        /// </summary>
        private TimeSpan GetMaxKeepAliveDuration() => TimeSpan.FromMilliseconds(Math.Max(ShortestMaxKeepAliveDuration,
            Math.Min(Config.KeepAliveTimeoutMs, Config.TimerIntervalMs) * 0.9));

        private void OnCommunicationOccurred(object sender, CommunicationOccurredEventArgs e)
        {
            // Any traffic restarts the idle countdown, so only links that stay silent for a whole
            // interval receive keep-alives.
            timeLine.Set(e.Link, clock.Generation + clock.GetGenerations(GetKeepAliveIntervalMs()));
        }

        private void OnFirstTimeChanged(object sender, FirstTimeChangedEventArgs<ILink, long> e)
        {
            // A removed first entry stops the timer. Any other change re-arms the timer for the
            // new earliest timestamp.
            if (e.Change == FirstEventChangeType.Removed)
            {
                timer.Enabled = false;
                return;
            }

            StartTimer(e.Timestamp);
        }

        private void OnKeepAliveTimerElapsed(object sender, ElapsedEventArgs e)
        {
            // If a previous run still holds the semaphore after 10 ms, the scheduler retries after
            // the shortest interval instead of overlapping that run.
            if (!busySemaphore.Wait(10))
            {
                log.Create().Level(LogLevel.Warn).Text(ToString).Text(TextData.KeepAliveSchedulerBusy,
                    timer.Interval, shortestTimerInterval).Write();
                timer.Interval = shortestTimerInterval;
                timer.Enabled = true;
                return;
            }

            // The semaphore is released once the run task completes.
            RunKeepAliveAsync().ContinueWith(_ => busySemaphore.Release());
        }

        private async Task RunKeepAliveAsync()
        {
            var entry = log.Create(nameof(RunKeepAliveAsync)).DeferredLevel(LogLevel.Info).Text(ToString).StartSpan();
            try
            {
                // Links that fall due within the tolerance ahead are served in this run, which
                // saves a separate timer firing for each of them.
                var nearFuture = clock.Generation + clock.GetGenerations(GetKeepAliveFutureTolerance());
                var nextKeepAlive = clock.Generation + clock.GetGenerations(GetKeepAliveIntervalMs());
                // Moves every due link to the next keep-alive time. Disconnected links are
                // rescheduled as well but are not sent a keep-alive.
                var links = timeLine.SetWhile(x => x.Timestamp <= nearFuture, _ => nextKeepAlive)
                    .Select(x => x.Value).ToList();
                // also initiate the timer for the next event
                if (timeLine.PeekTimestamp(out var nextTime)) StartTimer(nextTime);
                var connectedLinks = links.Where(l => l.IsConnected).ToArray();
                if (!connectedLinks.Any()) return;
                var mkd = GetMaxKeepAliveDuration();
                var tasks = connectedLinks.Select(l => l.DoKeepAliveAsync(mkd)).ToArray();
                entry.Text(TextData.KeepAliveSchedulerAction, tasks.Length).Set("KeepAliveDeviceCount",
                    connectedLinks.Length);
                // Waits for all keep-alives to finish. An exception thrown by any of them is
                // logged as an error in the catch block.
                await Task.WhenAll(tasks).ConfigureAwait(false);
                entry.Write();
            }
            catch (Exception ex)
            {
                entry.Error(ex).Write();
            }
        }

        private void StartTimer(long nextTime)
        {
            // Converts the remaining generations to milliseconds. Past-due or very near times are
            // raised to the shortest interval, so a time one generation ahead at 100 ms per
            // generation gives 250.
            timer.Interval = Math.Max(shortestTimerInterval, (nextTime - clock.Generation) * clock.IntervalMs);
            timer.Enabled = true;
        }
    }
}
