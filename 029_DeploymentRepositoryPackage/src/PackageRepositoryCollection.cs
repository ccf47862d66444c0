/*
 * Defines two package repository collections: a plain one that adds nothing to its generic base,
 * and one that creates its repositories from configuration.
 */
using Deployment.Repository.Package.Virtual;
using Deployment.Repository.Versioning;
using Microsoft.Extensions.Configuration;
using Deployment.Common;
using Deployment.Statistics.Services;
using Deployment.Storage;
using Deployment.UpdateScheduler.Services.UpdateScheduler;

namespace Deployment.Repository.Package;

public class PackageRepositoryCollection : RepositoryCollectionBase<IPackageRepository, PackageKey, SemanticVersion>, IPackageRepositoryCollection
{
}

public class ConfigurationBasedPackageRepositoryCollection : ConfigurationBasedRepositoryCollectionBase<IPackageRepository, PackageKey, SemanticVersion>, IPackageRepositoryCollection
{
    /// <summary>
    /// Storages are set up through the callback, and for each configuration a new
    /// PackageRepositoryBuilder is created carrying the environment, scheduler and statistics
    /// service.
    /// </summary>
    public ConfigurationBasedPackageRepositoryCollection(IConfiguration configuration, Action<StorageBuilder> configureStorages, IEnvironment environment, IUpdateScheduler? updateScheduler, IStatisticsService? statisticsService) : 
        base(configuration, configureStorages, c => new PackageRepositoryBuilder(c, environment, updateScheduler, statisticsService))
    {
    }
}
