/*
 * Declares a hosted service that takes updater and crawler callbacks for each artifact type, each
 * with its own repeat interval.
 */
using Microsoft.Extensions.Hosting;

namespace Deployment.UpdateScheduler.Services.UpdateScheduler;

public interface IUpdateScheduler : IHostedService
{
    void RegisterUpdater(string artifactType, TimeSpan interval, Func<CancellationToken, Task> action);
    void RegisterCrawler(string artifactType, TimeSpan interval, Func<CancellationToken, Task> action);
}
