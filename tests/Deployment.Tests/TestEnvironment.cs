/*
 * Provides the IEnvironment that the deployment tests pass to the code under test. It also holds
 * two shared helpers: one builds an in-memory configuration from key-value pairs, the other
 * returns a unique temp directory path.
 */
using System.IO.Abstractions;
using System.Net.Http;
using System.Reactive.Concurrency;
using Deployment.Common;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;

namespace Deployment.Tests;

/// <summary>What the deployment host hands in: the real file system, no logging, the default scheduler.</summary>
internal sealed class TestEnvironment : IEnvironment
{
    public IFileSystem FileSystem { get; } = new FileSystem();
    public ILogger Logger => NullLogger.Instance;
    public IScheduler Scheduler => DefaultScheduler.Instance;
    /// <summary>
    /// Code that asks for an HTTP client fails here, so these tests can only reach code paths that
    /// do not call GetHttpClient.
    /// </summary>
    public HttpClient GetHttpClient(Uri baseAddress) => throw new NotSupportedException();

    /// <summary>
    /// A ':' in a key addresses sections and list items, as in "storages:0:name".
    /// </summary>
    public static IConfiguration Configuration(params (string Key, string Value)[] values)
        => new ConfigurationBuilder().AddInMemoryCollection(values.Select(v => new KeyValuePair<string, string?>(v.Key, v.Value))).Build();

    /// <summary>
    /// Only builds the path; the directory is created by the caller or by a storage configured with
    /// CreateIfNotExisting.
    /// </summary>
    public static string NewTempDirectory() => Path.Combine(Path.GetTempPath(), "h16-deploy-" + Guid.NewGuid().ToString("N"));
}
