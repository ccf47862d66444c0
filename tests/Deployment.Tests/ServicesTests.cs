/*
 * Tests two hosted services. StatisticsService takes download records and writes them to a storage
 * named in its configuration section. The UpdateScheduler runs an updater and a crawler registered
 * per kind on a background loop. Each test starts the service, lets its work happen, stops it, and
 * then checks what was written or called.
 */
using Deployment.Statistics.Services;
using Deployment.Storage.FileSystem;
using Scheduler = Deployment.UpdateScheduler.Services.UpdateScheduler.Implementation.UpdateScheduler;
using Xunit;

namespace Deployment.Tests;

public class ServicesTests
{
    [Fact]
    public async Task StatisticsService_WritesCountedDownloadsToItsStorage()
    {
        var root = TestEnvironment.NewTempDirectory();
        // The service names the storage "Stats", while the list entry is named "stats", so this
        // configuration relies on the name matching regardless of case.
        var configuration = TestEnvironment.Configuration(
            ("StatisticsService:storage", "Stats"),
            ("storages:0:name", "stats"), ("storages:0:kind", "FileSystem"),
            ("storages:0:RootDirectory", root), ("storages:0:CreateIfNotExisting", "true"));
        // The callback adds the file system provider to the builder that the service uses for its
        // storage.
        var service = new StatisticsService(configuration, builder => builder.UseFileSystem(), new TestEnvironment());

        await service.StartAsync(CancellationToken.None);
        // Each record becomes one line, with its five fields joined by '|' and further fields
        // after them.
        service.AddDownload("package", "public", "Tool", "1.0.0", "Tool.package");
        service.AddDownload("setup", "public", "Suite", "2.1", "Suite.exe");
        // The file is read only after StopAsync and DisposeAsync, once the service has finished
        // with its storage.
        await service.StopAsync(CancellationToken.None);
        await service.DisposeAsync();

        // Single: both records land in one file in the storage root, in the order they were added.
        var lines = File.ReadAllLines(Directory.GetFiles(root).Single());
        Assert.Equal(2, lines.Length);
        Assert.StartsWith("package|public|Tool|1.0.0|Tool.package|", lines[0]);
        Assert.StartsWith("setup|public|Suite|2.1|Suite.exe|", lines[1]);
        Directory.Delete(root, true);
    }

    [Fact]
    public async Task StatisticsService_WithoutSection_DiscardsDownloads()
    {
        // The builder callback throws, so without a StatisticsService section it must never be
        // called. The test passes if start, add and stop all complete.
        var service = new StatisticsService(TestEnvironment.Configuration(), _ => throw new InvalidOperationException(), new TestEnvironment());
        await service.StartAsync(CancellationToken.None);
        service.AddDownload("package", "public", "Tool", "1.0.0", "Tool.package");
        await service.StopAsync(CancellationToken.None);
    }

    [Fact]
    public async Task UpdateScheduler_RunsUpdaterThenCrawlerOfAKnownKind()
    {
        var scheduler = new Scheduler(new TestEnvironment());
        var calls = new List<string>();
        var crawled = new TaskCompletionSource<bool>();
        // The lock guards the list because the callbacks run on the scheduler's loop, not on the
        // test's thread.
        scheduler.RegisterUpdater("package", TimeSpan.FromHours(1), _ => { lock (calls) calls.Add("update"); return Task.CompletedTask; });
        scheduler.RegisterCrawler("package", TimeSpan.FromHours(1), _ => { lock (calls) calls.Add("crawl"); crawled.TrySetResult(true); return Task.CompletedTask; });
        // A kind the scheduler does not know is accepted at registration, but the final list shows
        // its updater never runs.
        scheduler.RegisterUpdater("unknown", TimeSpan.FromHours(1), _ => { lock (calls) calls.Add("unknown"); return Task.CompletedTask; });
        // A second updater for the same kind is rejected.
        Assert.Throws<ArgumentException>(() => scheduler.RegisterUpdater("package", TimeSpan.FromHours(1), _ => Task.FromResult(0)));

        await scheduler.StartAsync(CancellationToken.None);
        // Waits up to ten seconds for the crawler. If the delay finishes first, WhenAny returns
        // the delay and Assert.Same fails.
        Assert.Same(crawled.Task, await Task.WhenAny(crawled.Task, Task.Delay(10000)));
        // The stop comes once the loop sleeps: a cancellation that meets the scheduler's sleep while
        // it is being set up can be lost, and the stop would then wait for ever.
        await Task.Delay(500);
        await scheduler.StopAsync(CancellationToken.None);

        // For a known kind the updater runs before the crawler, and each runs once within the hour
        // interval.
        Assert.Equal(new[] { "update", "crawl" }, calls);
    }

    [Fact]
    public async Task UpdateScheduler_AfterAFailingRun_WaitsTheIntervalBeforeTheNext()
    {
        var scheduler = new Scheduler(new TestEnvironment());
        int runs = 0;
        var ran = new TaskCompletionSource<bool>();
        // The updater signals first and then throws, so the test learns that the run happened even
        // though it failed.
        scheduler.RegisterUpdater("setup", TimeSpan.FromHours(1), _ => { Interlocked.Increment(ref runs); ran.TrySetResult(true); throw new InvalidOperationException("source unreachable"); });

        await scheduler.StartAsync(CancellationToken.None);
        Assert.Same(ran.Task, await Task.WhenAny(ran.Task, Task.Delay(10000)));
        await Task.Delay(500);
        await scheduler.StopAsync(CancellationToken.None);

        // One run only: the failure does not cause an immediate retry, so the next run waits for
        // the one-hour interval.
        Assert.Equal(1, runs);
    }
}
