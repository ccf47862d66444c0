using System.Collections.Generic;
using Deployment.Common;
using Deployment.Repository.Versioning;
using Deployment.Storage;
using Deployment.Repository.Virtual;
using System;

namespace Deployment.Repository.Package.Virtual;

/// <summary>
/// Represents a proxy repository with package items together with a caching storage for proxy items on the file system.
/// This implementation uses a dual cache.
/// Updates of the browse related cache are _only_ made when the full browse request is executed.
/// Read requests for single items are only executed for downloads.
/// That means, that items are downloaded and cached but the browse data remain stale.
/// </summary>
public class CachedKeysAndVersionsPackageRepository : CachedKeysAndVersionsRepositoryBase<PackageKey, SemanticVersion, PackageBrowseData>, IPackageRepository
{
    /// <summary>
    /// Null if the base created a handler of some other type; the overrides below dereference it
    /// without a check.
    /// </summary>
    public PackageHandler PackageHandler => ArtifactHandler as PackageHandler;

    /// <summary>
    /// Create an instance of the <see cref="CachedKeysAndVersionsPackageRepository"/> with the specific settings.
    /// </summary>
    /// <param name="name">Name of the repository</param>
    /// <param name="isPublic">Defines whether the repository is accessible without authentication.</param>
    /// <param name="sourceRepository">Source repository</param>
    /// <param name="proxyStorage">Proxy storage repository</param>
    /// <param name="checkInterval">Description</param>
    /// <param name="environment">Environment</param>
    /// <exception cref="ArgumentException">Name is invalid</exception>
    /// <exception cref="ArgumentNullException">Source repository, Signing is null</exception>
    /// <exception cref="ArgumentNullException">Environment is null</exception>
    public CachedKeysAndVersionsPackageRepository(string name,
        bool isPublic,
        IRepository<PackageKey, SemanticVersion> sourceRepository,
        IStorage proxyStorage,
        TimeSpan checkInterval,
        IEnvironment environment)
        : base(name, isPublic, sourceRepository, proxyStorage, checkInterval, environment)
    {
    }

    /// <summary>
    /// Copies each per-key group into a fresh collection typed with the base browse data, so the
    /// base class gets its own lists rather than the handler's.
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
            // Element order is kept exactly as the handler returned it, and an empty group stays
            // in the result as an empty collection.
            foreach (var packageBrowseData in item.Collection)
            {
                x.Collection.Add(packageBrowseData);
            }

            data.Add(x);
        }
        return data;
    }

    /// <summary>
    /// Create an instance of the <see cref="CachedKeysAndVersionsPackageRepository"/> with the specific settings.
    /// </summary>
    /// <param name="configuration">Creation settings of <see cref="PackageHandler"/></param>
    /// <param name="environment">Application global settings</param>
    /// <exception cref="ArgumentException">Name is invalid</exception>
    /// <exception cref="ArgumentNullException">Source repository, Signing is null</exception>
    /// <exception cref="ArgumentNullException">Environment is null</exception>
    public CachedKeysAndVersionsPackageRepository(CachedKeysAndVersionsRepositoryConfiguration<PackageKey, SemanticVersion> configuration,
        IEnvironment environment)
        : base(configuration, environment)
    {
    }

    /// <summary>
    /// The base class calls this to create the handler that PackageHandler casts back.
    /// </summary>
    protected override IArtifactHandler<PackageKey, SemanticVersion> CreateArtifactHandler(IEnvironment environment) => new PackageHandler(environment);
}
