/*
 * Runs registered updater and crawler callbacks in background loops, one loop per artifact kind.
 * The two registration methods fill dictionaries keyed by kind. StartAsync reads those
 * dictionaries for a fixed list of kinds, so a registration only takes effect if it happens before
 * StartAsync. Each loop runs the updater, then the crawler, then sleeps for the interval, and
 * repeats until the shared token source is cancelled. StopAsync cancels that source and blocks
 * until the loops end.
 */
using System.Reactive.Concurrency;
using Deployment.Common;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace Deployment.UpdateScheduler.Services.UpdateScheduler.Implementation;

public sealed class UpdateScheduler : IUpdateScheduler, IHostedService
{
    private readonly IEnvironment _environment;
    /// <summary>
    /// Holds the loops started by StartAsync, so StopAsync can wait on all of them.
    /// </summary>
    private readonly List<Task> _tasks = new List<Task>();

    /// <summary>
    /// Maps each kind to its updater callback and interval; Add throws ArgumentException if the
    /// same kind is registered twice.
    /// </summary>
    private readonly Dictionary<string, Tuple<Func<CancellationToken, Task>, TimeSpan>> _kindToUpdater =
        new Dictionary<string, Tuple<Func<CancellationToken, Task>, TimeSpan>>();


    private readonly Dictionary<string, Tuple<Func<CancellationToken, Task>, TimeSpan>> _kindToCrawler =
        new Dictionary<string, Tuple<Func<CancellationToken, Task>, TimeSpan>>();

    /// <summary>
    /// One source shared by every loop; it is not linked to the tokens passed to StartAsync or
    /// StopAsync.
    /// </summary>
    private readonly CancellationTokenSource _cts = new CancellationTokenSource();

    public UpdateScheduler(IEnvironment environment)
    {
        _environment = environment ?? throw new ArgumentNullException(nameof(environment));
    }

    public void RegisterUpdater(string artifactType, TimeSpan interval, Func<CancellationToken, Task> action)
    {
        if (string.IsNullOrEmpty(artifactType)) throw new ArgumentNullException(nameof(artifactType));
        if (action == null) throw new ArgumentNullException(nameof(action));

        _kindToUpdater.Add(artifactType, Tuple.Create(action, interval));
    }

    public void RegisterCrawler(string artifactType, TimeSpan interval, Func<CancellationToken, Task> action)
    {
        if (string.IsNullOrEmpty(artifactType)) throw new ArgumentNullException(nameof(artifactType));
        if (action == null) throw new ArgumentNullException(nameof(action));

        _kindToCrawler.Add(artifactType, Tuple.Create(action, interval));
    }

    /// <summary>
    /// Either callback may be null, and that step is then skipped. If the updater throws, the
    /// crawler is skipped for that round; the error is logged and the loop retries after one
    /// interval.
    /// </summary>
    private Task CreateSchedulerTask(string kind, Func<CancellationToken, Task> updaterAct,
        Func<CancellationToken, Task> searchCrawlerAct, TimeSpan interval)
    {
        return Task.Run(async () =>
        {
            while (!_cts.IsCancellationRequested)
            {
                try
                {
                    if (updaterAct != null)
                    {
                        _environment.Logger.LogInformation("Executing " + kind + " updater");
                        await updaterAct(_cts.Token);
                        _environment.Logger.LogInformation("Finished executing " + kind + " updater");
                    }

                    if (searchCrawlerAct != null)
                    {
                        _environment.Logger.LogInformation("Executing " + kind + " search crawler");
                        await searchCrawlerAct(_cts.Token);
                        _environment.Logger.LogInformation("Finished executing " + kind + " search crawler");
                    }

                    _environment.Logger.LogInformation($"{kind}: sleeping for {interval} seconds.");
                  
                    await _environment.Scheduler.Sleep(interval, _cts.Token);
                }
                catch (TaskCanceledException)
                {
                    // Cancellation ends the loop by faulting the task; any other exception is
                    // logged and the loop retries after sleeping for the interval.
                    throw;
                }
                catch (Exception exc)
                {
                    _environment.Logger.LogError(exc, "Error while performing update schedule");
                    // If this sleep throws, for example on cancellation, the exception escapes the
                    // loop and ends the task.
                    await _environment.Scheduler.Sleep(interval, _cts.Token);
                }
            }
        });
    }

    public Task StartAsync(CancellationToken cancellationToken)
    {
        var types = new[] { "setup", "package", "library", "golibrary" };
        foreach (var kind in types)
        {
            // Kinds that are registered but not in this list are never scheduled.
            var updater = _kindToUpdater.TryGetValue(kind, out var updater1) ? updater1 : null;
            var crawler = _kindToCrawler.TryGetValue(kind, out var crawler1) ? crawler1 : null;
            // When both callbacks exist, the updater's interval is used. For example, an updater
            // every 5 minutes and a crawler every 30 minutes gives one loop that runs both every 5
            // minutes, plus the time the callbacks take.
            if (updater != null || crawler != null)
                _tasks.Add(CreateSchedulerTask(kind, updater?.Item1, crawler?.Item1,
                    updater?.Item2 ?? crawler?.Item2 ?? TimeSpan.FromMinutes(10)));
        }

        return Task.CompletedTask;
    }

    public Task StopAsync(CancellationToken cancellationToken)
    {
        try
        {
            _cts.Cancel();
            // Blocks the caller until each loop leaves its current callback or sleep, and the
            // cancellationToken argument does not limit this wait. The loop endings reach here as
            // an AggregateException, which is caught and ignored.
            Task.WaitAll(_tasks.ToArray());
        }
        catch (AggregateException)
        {
        }

        return Task.CompletedTask;
    }
}
