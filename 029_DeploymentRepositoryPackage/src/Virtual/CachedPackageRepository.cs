using Deployment.Common;
using Deployment.Repository.Versioning;
using Deployment.Storage;
using Deployment.Repository.Virtual;
using System.Collections.Generic;
using System;

namespace Deployment.Repository.Package.Virtual;

/// <summary>
/// Represents a cache repository with package items together with a caching storage.
/// </summary>
public class CachedPackageRepository : CachedRepositoryBase<PackageKey, SemanticVersion>, IPackageRepository
{
    /// <summary>
    /// Null if the base created a handler of some other type; every override below depends on it.
    /// </summary>
    public PackageHandler PackageHandler => ArtifactHandler as PackageHandler;

    /// <summary>
    /// Create an instance of the <see cref="CachedPackageRepository"/> with the specific settings.
    /// </summary>
    /// <param name="name">Name of the repository</param>
    /// <param name="isPublic">Defines whether the repository is accessible without authentication.</param>
    /// <param name="sourceRepository">Source repository</param>
    /// <param name="cacheStorage">Cache storage</param>
    /// <param name="environment">Environment</param>
    /// <exception cref="ArgumentException">Name is invalid</exception>
    /// <exception cref="ArgumentNullException">Source repository, Signing is null</exception>
    /// <exception cref="ArgumentNullException">Environment is null</exception>
    public CachedPackageRepository(string name,
        bool isPublic,
        IRepository<PackageKey, SemanticVersion> sourceRepository,
        IStorage cacheStorage,
        IEnvironment environment)
        : base(name, isPublic, sourceRepository, cacheStorage, environment)
    {
    }

    /// <summary>
    /// Rebuilds the handler's groups as new lists of base browse data with the same keys and order;
    /// an empty group yields an empty collection.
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
    /// Metadata and content downloads are checked by the package handler before the base class
    /// continues with them.
    /// </summary>
    protected override void ValidateDownload(RepositoryMetadataDownload rmd)
    {
        PackageHandler.ValidateDownload(rmd);
    }

    protected override void ValidateDownload(RepositoryContentDownload rcd)
    {
        PackageHandler.ValidateDownload(rcd);
    }


    /// <summary>
    /// Create an instance of the <see cref="CachedPackageRepository"/> with the specific settings.
    /// </summary>
    /// <param name="configuration">Creation settings of <see cref="PackageHandler"/></param>
    /// <param name="environment">Application global settings</param>
    /// <exception cref="ArgumentException">Name is invalid</exception>
    /// <exception cref="ArgumentNullException">Source repository, Signing is null</exception>
    /// <exception cref="ArgumentNullException">Source repository is null</exception>
    public CachedPackageRepository(CachedRepositoryConfiguration<PackageKey, SemanticVersion> configuration,
        IEnvironment environment)
        : base(configuration, environment)
    {
    }

    /// <summary>
    /// The handler created here is the one PackageHandler casts back; a different type would make
    /// the overrides fail.
    /// </summary>
    protected override IArtifactHandler<PackageKey, SemanticVersion> CreateArtifactHandler(IEnvironment environment) => new PackageHandler(environment);
}
