/*
 * Exercises the local search for packages and setups. A crawler reads a repository collection into
 * a SQLite database in a temp folder, and a search service answers criteria from that database as
 * an observable, which the tests collect with ToList. Package repositories come from the
 * PackageRepositoryTests folder helpers. Setup repositories come from an InMemoryStorage whose
 * keys carry product, version, bitness and build. A crawl runs either from an UpdateScheduler's
 * loop or through a direct CrawlAsync call, and each test deletes its temp root at the end.
 */
using System.Reactive.Linq;
using Deployment.Repository;
using Deployment.Repository.Package;
using Deployment.Repository.Setup;
using Deployment.Repository.Setup.Source;
using Deployment.Repository.Versioning;
using Deployment.Search;
using Deployment.Search.Package;
using Deployment.Search.Package.SearchCriteria;
using Deployment.Search.Setup;
using Deployment.Search.Setup.SearchCriteria;
using Deployment.Storage.FileSystem;
using Deployment.Storage.InMemory;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Options;
using Scheduler = Deployment.UpdateScheduler.Services.UpdateScheduler.Implementation.UpdateScheduler;
using Xunit;

namespace Deployment.Tests;

public class SearchTests
{
    /// <summary>
    /// Each test passes its own folder, so each gets a fresh database file. The folder is created
    /// first because SQLite creates the file but not missing directories.
    /// </summary>
    private static DbContextOptions SearchDatabase(string root)
    {
        Directory.CreateDirectory(root);
        return new DbContextOptionsBuilder().UseSqlite("Data Source=" + Path.Combine(root, "search.db")).Options;
    }

    [Fact]
    public async Task LocalPackageSearch_FindsThePackagesThatItsCrawlerIndexed()
    {
        // The returned folder already holds the Tool 1.2.0 package. This adds Other 2.0.0 as a
        // second package, tagged Servo.
        var (configuration, root) = PackageRepositoryTests.PackageFolder();
        PackageRepositoryTests.WritePackage(Path.Combine(root, "packages", "other", "2.0.0", "Other.package"), "Other", "2.0.0", "Other tool", tags: "Servo");
        var environment = new TestEnvironment();
        await using var collection = new ConfigurationBasedPackageRepositoryCollection(configuration, builder => builder.UseFileSystem(), environment, null, null);
        var scheduler = new Scheduler(environment);
        // The crawler gets the scheduler here, and its interval is one hour, so only the first
        // crawl after StartAsync can fall within this test.
        var crawler = new LocalPackageSearchCrawler(collection, Options.Create(new LocalSearchCrawlerOptions { Interval = TimeSpan.FromHours(1) }),
            new PackageSearchDbContextProvider(SearchDatabase(Path.Combine(root, "db"))), environment, scheduler);
        // WaitForInitialization makes a search wait until the crawler has filled the database, so
        // the search issued right after StartAsync still finds the packages.
        var search = new LocalPackageSearchService("public", crawler) { WaitForInitialization = true };

        await scheduler.StartAsync(CancellationToken.None);
        // "TOOL" matches the name Tool despite the different case, and it returns only that
        // package. The two-minute Timeout fails the test instead of letting it hang if no crawl
        // finishes.
        var byName = await search.Search(new PackageSearchCriteria { Name = "TOOL" }).ToList().Timeout(TimeSpan.FromMinutes(2));
        await scheduler.StopAsync(CancellationToken.None);

        Assert.True(search.IsSearchDatabaseInitialized);
        // The key pairs the package's Guid id with its short id, Id2.
        Assert.Equal(new PackageKey { Id = Guid.Parse(PackageRepositoryTests.ToolId), Id2 = "Tool" }, Assert.Single(byName).Key);
        Assert.Equal(new SemanticVersion("1.2.0"), byName[0].Version);

        // Criteria of one search narrow each other; several searches add up.
        Assert.Equal(2, (await search.Search(new PackageSearchCriteria { Name = "*tool" }).ToList()).Count);
        // "*tool" matches both packages, but only Tool carries the tag "motion", so together the
        // two criteria leave Tool alone.
        Assert.Equal("Tool", Assert.Single(await search.Search(new PackageSearchCriteria { Name = "*tool", Tags = new[] { "motion" } }).ToList()).Key.Id2);
        // A lower bound of 3.0.0 with no upper bound excludes both Tool 1.2.0 and Other 2.0.0.
        Assert.Empty(await search.Search(new PackageSearchCriteria { Name = "*tool", VersionRange = PackageHandler.Bare.CreateVersionRange(new SemanticVersion("3.0.0"), null) }).ToList());
        // The two criteria objects add up. Id2 "tool" finds Tool regardless of case, the exact
        // range 2.0.0 to 2.0.0 with the vendor finds Other, and the total is 2.
        Assert.Equal(2, (await search.Search(new PackageSearchCriteria { Id2 = "tool" }, new PackageSearchCriteria { Vendor = "lanrovel", VersionRange = PackageHandler.Bare.CreateVersionRange(new SemanticVersion("2.0.0"), new SemanticVersion("2.0.0")) }).ToList()).Count);
        Directory.Delete(root, true);
    }

    [Fact]
    public async Task LocalPackageSearchCrawler_DropsPackagesThatLeftTheRepository()
    {
        var (configuration, root) = PackageRepositoryTests.PackageFolder();
        var environment = new TestEnvironment();
        await using var collection = new ConfigurationBasedPackageRepositoryCollection(configuration, builder => builder.UseFileSystem(), environment, null, null);
        // No scheduler is passed here, so the test runs each crawl itself through CrawlAsync.
        var crawler = new LocalPackageSearchCrawler(collection, Options.Create(new LocalSearchCrawlerOptions()),
            new PackageSearchDbContextProvider(SearchDatabase(Path.Combine(root, "db"))), environment);
        var search = new LocalPackageSearchService("public", crawler);

        // Before the first crawl the search database is not initialized.
        Assert.False(search.IsSearchDatabaseInitialized);
        await crawler.CrawlAsync(CancellationToken.None);
        // Empty criteria match every package, and at this point the folder holds only Tool.
        Assert.Single(await search.Search(new PackageSearchCriteria()).ToList());

        // Deleting the package folder means the next crawl must remove Tool's entry rather than
        // keep the one stored by the first crawl.
        Directory.Delete(Path.Combine(root, "packages", "tool"), true);
        await crawler.CrawlAsync(CancellationToken.None);
        Assert.Empty(await search.Search(new PackageSearchCriteria()).ToList());
        // Both crawls are counted in UpdateCount.
        Assert.Equal(2, crawler.UpdateCount);
        Directory.Delete(root, true);
    }

    /// <summary>
    /// A tag that packages give twice, in two casings, is stored once, so a later package that
    /// gives it, too, is indexed.
    /// </summary>
    [Fact]
    public async Task LocalPackageSearchCrawler_IndexesPackagesThatRepeatATag()
    {
        var (configuration, root) = PackageRepositoryTests.PackageFolder();
        // The Tool package is rewritten with the tag given twice, differing only in case. Other
        // gets the same pair, so whichever package is indexed second meets a tag that is already
        // stored.
        var toolFile = Path.Combine(root, "packages", "tool", "1.2.0", "Tool.package");
        File.Delete(toolFile);
        PackageRepositoryTests.WritePackage(toolFile, "Tool", "1.2.0", "Tool", tags: "Servo;servo");
        PackageRepositoryTests.WritePackage(Path.Combine(root, "packages", "other", "2.0.0", "Other.package"), "Other", "2.0.0", "Other tool", tags: "Servo;servo");
        var environment = new TestEnvironment();
        await using var collection = new ConfigurationBasedPackageRepositoryCollection(configuration, builder => builder.UseFileSystem(), environment, null, null);
        var crawler = new LocalPackageSearchCrawler(collection, Options.Create(new LocalSearchCrawlerOptions()),
            new PackageSearchDbContextProvider(SearchDatabase(Path.Combine(root, "db"))), environment);
        var search = new LocalPackageSearchService("public", crawler);

        await crawler.CrawlAsync(CancellationToken.None);

        // Both packages must come back. Ordering by Id2 makes the comparison independent of the
        // order in which the search yields results.
        Assert.Equal(new[] { "Other", "Tool" }, (await search.Search(new PackageSearchCriteria { Name = "*tool" }).ToList()).Select(p => p.Key.Id2).OrderBy(id => id));
        Directory.Delete(root, true);
    }

    [Fact]
    public async Task LocalSetupSearch_FindsTheSetupsOfItsRepository()
    {
        // Only the database needs a folder, because the setups live in memory.
        var root = TestEnvironment.NewTempDirectory();
        var storage = new InMemoryStorage();
        await storage.InitializeAsync();
        // A "64" suffix on the product name marks a 64-bit setup, and no suffix means 32 bit. The
        // number after the dot is read as Patch, and "Build 7" sets the build.
        foreach (var key in new[] { "setups/Tool 2024.1.exe", "setups/Tool64 2024.2 Build 7.exe", "setups/Other64 2023.exe" })
            await storage.CreateObjectAsync(key, new MemoryStream(new byte[] { 1, 2, 3 }));
        var collection = new SetupRepositoryCollection();
        collection.List.Add(new LocalSetupRepository("local", true, storage, new TestEnvironment()));
        var crawler = new LocalSetupSearchCrawler(collection, Options.Create(new LocalSearchCrawlerOptions()),
            new SetupSearchDbContextProvider(SearchDatabase(root)), new TestEnvironment());
        var search = new LocalSetupSearchService("local", crawler) { WaitForInitialization = true };

        await crawler.CrawlAsync(CancellationToken.None);

        // "to*" matches product Tool, which covers both Tool and Tool64, so the results differ
        // only by patch and bit: "1/32" and "2/64".
        var tools = await search.Search(new SetupSearchCriteria { Product = "to*" }).ToList();
        Assert.Equal(new[] { "1/32", "2/64" }, tools.Select(t => $"{t.Version.Patch}/{t.Key.Bit}").OrderBy(t => t));
        // Bit 64 picks Tool64 and Other64, which are reported under the products Tool and Other.
        Assert.Equal(new[] { "Other", "Tool" }, (await search.Search(new SetupSearchCriteria { Bit = 64 }).ToList()).Select(t => t.Key.Product).OrderBy(p => p));
        // No Tool setup has build 8; the only build given is 7.
        Assert.Empty(await search.Search(new SetupSearchCriteria { Product = "Tool", Build = 8 }).ToList());

        // The criteria round-trip through a string dictionary. SerializeToDictionary writes the
        // fields that are set, MaterializeFromDictionary reads them back, and Entries counts the
        // two restored, Product and Bit.
        var parameters = new Dictionary<string, string>();
        new SetupSearchCriteria { Product = "Tool", Bit = 64 }.SerializeToDictionary(parameters, SetupHandler.Bare);
        var materialized = new SetupSearchCriteria();
        materialized.MaterializeFromDictionary(parameters, SetupHandler.Bare);
        Assert.Equal(2, materialized.Entries);
        // Product Tool with Bit 64 leaves only the Tool64 setup.
        Assert.Single(await search.Search(materialized).ToList());
        Directory.Delete(root, true);
    }
}
