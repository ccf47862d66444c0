using Deployment.Common;
using Deployment.Repository.Versioning;
using Deployment.Repository.Virtual;
using System.Collections.Generic;
using System;
using System.Threading.Tasks;

namespace Deployment.Repository.Package.Virtual;

/// <summary>
/// Represents a filtering repository with package items by a name predicate
/// </summary>
public class ReducedPackageRepository : ReducedRepositoryBase<PackageKey, SemanticVersion>, IPackageRepository
{
    /// <summary>
    /// Null if the base created a handler of some other type; ExtractBrowseData dereferences it
    /// directly.
    /// </summary>
    public PackageHandler PackageHandler => ArtifactHandler as PackageHandler;

    /// <summary>
    /// Create an instance of the <see cref="ReducedPackageRepository"/> with the specific settings.
    /// </summary>
    /// <param name="name">Name of the repository</param>
    /// <param name="isPublic">Defines whether the repository is accessible without authentication.</param>
    /// <param name="sourceRepository">Source repository</param>
    /// <param name="predicate">Predicate for analyzing the key/version pairs</param>
    /// <param name="environment">Environment</param>
    /// <exception cref="ArgumentException">Name is invalid</exception>
    /// <exception cref="ArgumentNullException">Source repository, Predicate is null</exception>
    /// <exception cref="ArgumentNullException">Environment is null</exception>
    public ReducedPackageRepository(string name,
        bool isPublic,
        IRepository<PackageKey, SemanticVersion> sourceRepository,
        Func<PackageKey, SemanticVersion, Task<bool>> predicate,
        IEnvironment environment)
        : base(name, isPublic, sourceRepository, predicate, environment)
    {
    }

    /// <summary>
    /// Rewraps the handler's per-key groups as new lists of base browse data, keeping key and
    /// order; empty groups remain.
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
    /// Create an instance of the <see cref="ReducedPackageRepository"/> with the specific settings.
    /// </summary>
    /// <param name="configuration">Creation settings of <see cref="PackageHandler"/></param>
    /// <param name="environment">Application global settings</param>
    /// <exception cref="ArgumentException">Name is invalid</exception>
    /// <exception cref="ArgumentNullException">Source repository, Signing is null</exception>
    /// <exception cref="ArgumentNullException">Environment is null</exception>
    public ReducedPackageRepository(ReducedRepositoryConfiguration<PackageKey, SemanticVersion> configuration, IEnvironment environment)
        : base(configuration, environment)
    {
    }

    /// <summary>
    /// Supplies the handler that PackageHandler casts back to its concrete type.
    /// </summary>
    protected override IArtifactHandler<PackageKey, SemanticVersion> CreateArtifactHandler(IEnvironment environment) => new PackageHandler(environment);
}
