using Deployment.Common;
using Deployment.Repository.Versioning;
using Deployment.Repository.Virtual;
using System.Collections.Generic;
using System;
using System.Threading.Tasks;

namespace Deployment.Repository.Package.Virtual;

/// <summary>
/// Represents a redirecting repository with package items
/// </summary>
public class RedirectedPackageRepository : RedirectedRepositoryBase<PackageKey, SemanticVersion>, IPackageRepository
{
    /// <summary>
    /// Null if the base created a handler of some other type; ExtractBrowseData dereferences it
    /// directly.
    /// </summary>
    public PackageHandler PackageHandler => ArtifactHandler as PackageHandler;

    /// <summary>
    /// Create an instance of the <see cref="RedirectedPackageRepository"/> with the specific settings.
    /// </summary>
    /// <param name="name">Name of the repository</param>
    /// <param name="isPublic">Defines whether the repository is accessible without authentication.</param>
    /// <param name="sourceRepository">Source repository</param>
    /// <param name="asyncSelector">Method to redirect the given package/version pairs to real packages of other repositories</param>
    /// <param name="environment">Environment</param>
    /// <exception cref="ArgumentException">Name is invalid</exception>
    /// <exception cref="ArgumentNullException">Source repository, Signing is null</exception>
    /// <exception cref="ArgumentNullException">Environment is null</exception>
    public RedirectedPackageRepository(string name,
        bool isPublic,
        IRepository<PackageKey, SemanticVersion> sourceRepository,
        Func<PackageKey, SemanticVersion, Task<Redirection>> asyncSelector,
        IEnvironment environment)
        : base(name, isPublic, sourceRepository, asyncSelector, environment)
    {
    }

    /// <summary>
    /// Copies each handler group into a fresh list of base browse data under the same key; order is
    /// kept and empty groups remain.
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
    /// Create an instance of the <see cref="RedirectedPackageRepository"/> with the specific settings.
    /// </summary>
    /// <param name="configuration">Creation settings of <see cref="PackageHandler"/></param>
    /// <param name="environment">Application global settings</param>
    /// <exception cref="ArgumentException">Name is invalid</exception>
    /// <exception cref="ArgumentNullException">Source repository, Signing is null</exception>
    /// <exception cref="ArgumentNullException">Environment is null</exception>
    public RedirectedPackageRepository(RedirectedRepositoryConfiguration<PackageKey, SemanticVersion> configuration, IEnvironment environment)
        : base(configuration, environment)
    {
    }

    /// <summary>
    /// The handler created here backs PackageHandler through a cast.
    /// </summary>
    protected override IArtifactHandler<PackageKey, SemanticVersion> CreateArtifactHandler(IEnvironment environment) => new PackageHandler(environment);
}
