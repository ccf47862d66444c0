using Deployment.Common;
using Deployment.Repository.Versioning;
using Deployment.Storage;
using Deployment.Repository.Virtual;
using System.Collections.Generic;
using System;
using Deployment.UpdateScheduler.Services.UpdateScheduler;
using Deployment.Statistics.Services;

namespace Deployment.Repository.Package.Virtual;

/// <summary>
/// Represents a proxy repository with package items together with a caching storage for proxy items on the file system.
/// This implementation uses a dual cache.
/// Updates of the browse related cache are _only_ made when the full browse request is executed.
/// Read requests for single items are only executed for downloads.
/// That means, that items are downloaded and cached but the browse data remain stale.
/// </summary>
public class ProxyPackageRepository : ProxyRepositoryBase<PackageKey, SemanticVersion, PackageBrowseData>, IPackageRepository
{
    /// <summary>
    /// May be null; the storage and repository extractors use a null-conditional call, while
    /// ExtractBrowseData does not.
    /// </summary>
    public PackageHandler PackageHandler => ArtifactHandler as PackageHandler;

    /// <summary>
    /// Create an instance of the <see cref="ProxyPackageRepository"/> with the specific settings.
    /// </summary>
    /// <param name="name">Name of the repository</param>
    /// <param name="isPublic">Defines whether the repository is accessible without authentication.</param>
    /// <param name="sourceRepository">Source repository</param>
    /// <param name="proxyStorage">Proxy storage repository</param>
    /// <param name="updateInterval">Description</param>
    /// <param name="environment">Environment</param>
    /// <param name="updateScheduler">UpdateScheduler</param>
    /// <exception cref="ArgumentException">Name is invalid</exception>
    /// <exception cref="ArgumentNullException">Source repository, Signing is null</exception>
    /// <exception cref="ArgumentNullException">Environment is null</exception>
    /// <exception cref="ArgumentNullException">Updatescheduler is null</exception>
    public ProxyPackageRepository(string name,
        bool isPublic,
        IRepository<PackageKey, SemanticVersion> sourceRepository,
        IStorage proxyStorage,
        TimeSpan updateInterval,
        IEnvironment environment,
        IUpdateScheduler updateScheduler)
        : base(name, isPublic, sourceRepository, proxyStorage, updateInterval, environment, updateScheduler, "package", true, PackageBrowseData.RequiredJsonConverters)
    {
    }

    /// <summary>
    /// Rewraps the handler's per-key groups into new lists typed with the base browse data, keeping
    /// keys and order.
    /// </summary>
    protected override List<ArtifactBrowseDataCollectionWithSameKey<PackageKey, SemanticVersion, ArtifactBrowseData<PackageKey, SemanticVersion>>> ExtractBrowseData(RepositoryBrowseDataDownload download)
    {
        var data = new List<ArtifactBrowseDataCollectionWithSameKey<PackageKey, SemanticVersion, ArtifactBrowseData<PackageKey, SemanticVersion>>>();
        var list = PackageHandler.GetBrowseData(download);

        foreach(var item in list)
        {
            var x = new ArtifactBrowseDataCollectionWithSameKey<PackageKey, SemanticVersion, ArtifactBrowseData<PackageKey, SemanticVersion>>
            {
                Key = item.Key,
                Collection = new List<ArtifactBrowseData<PackageKey, SemanticVersion>>()
            };
            foreach (var packageBrowseData in item.Collection)
            {
                x.Collection.Add(packageBrowseData);
            }

            data.Add(x);
        }
        return data;
    }

    /// <summary>
    /// Builds one entry from repository metadata; with no handler it comes back with only the key
    /// and version set.
    /// </summary>
    protected override PackageBrowseData ExtractBrowseDataFromRepo(PackageKey key, SemanticVersion version, RepositoryMetadataDownload download)
    {
        return ExtractBrowseData(key, version, data =>
        {
            PackageHandler?.FillBrowseData(data, download);
        });
    }

    /// <summary>
    /// Same as the metadata case, but filled from stored content.
    /// </summary>
    protected override PackageBrowseData ExtractBrowseDataFromStorage(PackageKey key, SemanticVersion version, StorageObjectContent objectContent)
    {
        return ExtractBrowseData(key, version, data =>
        {
            PackageHandler?.FillBrowseData(data, objectContent);
        });
    }

    /// <summary>
    /// Creates the entry first so that even a null or no-op fill callback still returns key and
    /// version.
    /// </summary>
    private PackageBrowseData ExtractBrowseData(PackageKey key, SemanticVersion version, Action<PackageBrowseData> fillBrowseData)
    {
        var browseData = new PackageBrowseData(key, version);
        fillBrowseData?.Invoke(browseData);
        return browseData;
    }

    /// <summary>
    /// Create an instance of the <see cref="ProxyPackageRepository"/> with the specific settings.
    /// </summary>
    /// <param name="configuration">Creation settings of <see cref="PackageHandler"/></param>
    /// <param name="environment">Application global settings</param>
    /// <param name="updateScheduler">UpdateScheduler</param>
    /// <param name="statisticsService"></param>
    /// <exception cref="ArgumentException">Name is invalid</exception>
    /// <exception cref="ArgumentNullException">Source repository, Signing is null</exception>
    /// <exception cref="ArgumentNullException">Environment is null</exception>
    /// <exception cref="ArgumentNullException">Updatescheduler is null</exception>
    public ProxyPackageRepository(ProxyRepositoryConfiguration<PackageKey, SemanticVersion> configuration,
        IEnvironment environment,
        IUpdateScheduler updateScheduler,
        IStatisticsService statisticsService)
        : base(configuration, environment, updateScheduler, statisticsService, "package", true, PackageBrowseData.RequiredJsonConverters)
    {
    }

    /// <summary>
    /// Must return a PackageHandler, or every PackageHandler access here yields null.
    /// </summary>
    protected override IArtifactHandler<PackageKey, SemanticVersion> CreateArtifactHandler(IEnvironment environment) => new PackageHandler(environment);
}
