using System.IO.Abstractions;
using System.Net.Http;
using System.Reactive.Concurrency;
using Microsoft.Extensions.Logging;

namespace Deployment.Common;

/// <summary>
/// What the deployment services get from their host: the file system, the logger, the scheduler
/// that times their periodic work, and the HTTP clients for remote repositories.
/// </summary>
public interface IEnvironment
{
    IFileSystem FileSystem { get; }

    ILogger Logger { get; }

    IScheduler Scheduler { get; }

    HttpClient GetHttpClient(Uri baseAddress);
}
