using Deployment.Repository.Versioning;
using Deployment.Repository.Virtual;
using System.Collections.Generic;
using Deployment.Common;

namespace Deployment.Repository.Package.Virtual;

/// <summary>
/// Represents a combined repository with package items of several source repositories.
/// </summary>
public class CombinedPackageRepository : CombinedRepositoryBase<PackageKey, SemanticVersion>, IPackageRepository
{
    /// <summary>
    /// Null if the base created a handler of some other type; ExtractBrowseData dereferences it
    /// directly.
    /// </summary>
    public PackageHandler PackageHandler => ArtifactHandler as PackageHandler;

    /// <summary>
    /// Create an instance of the <see cref="CombinedPackageRepository"/> with the specific settings.
    /// </summary>
    /// <param name="name">Name of the repository</param>
    /// <param name="isPublic">Defines whether the repository is accessible without authentication.</param>
    /// <param name="sourceRepositories">Source repositories</param>
    /// <param name="environment">Environment</param>
    /// <exception cref="System.ArgumentException">Name is invalid</exception>
    /// <exception cref="System.ArgumentNullException">Source repository, Signing is null</exception>
    /// <exception cref="System.ArgumentNullException">Environment is null</exception>
    public CombinedPackageRepository(string name,
        bool isPublic,
        IEnumerable<IRepository<PackageKey, SemanticVersion>> sourceRepositories,
        IEnvironment environment)
        : base(name, isPublic, sourceRepositories, environment)
    {
    }

    /// <summary>
    /// Copies each key's entries into a new list of base browse data, keeping the key and the
    /// order; empty groups stay.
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
    /// Create an instance of the <see cref="CombinedPackageRepository"/> with the specific settings.
    /// </summary>
    /// <param name="configuration">Creation settings of <see cref="PackageHandler"/></param>
    /// <param name="environment">Application global settings</param>
    public CombinedPackageRepository(CombinedRepositoryConfiguration<PackageKey, SemanticVersion> configuration,
        IEnvironment environment)
        : base(configuration, environment, PackageBrowseData.RequiredJsonConverters)
    {
    }

    /// <summary>
    /// Supplies the handler that PackageHandler casts back to its concrete type.
    /// </summary>
    protected override IArtifactHandler<PackageKey, SemanticVersion> CreateArtifactHandler(IEnvironment environment) => new PackageHandler(environment);
}
