/*
 * Configures the repository builder for packages. Under each repository type name it registers the
 * configuration type to bind and a factory that creates the matching package repository. The
 * builder base receives the configuration, the name Package and the environment.
 */
using Deployment.Common;
using Deployment.Repository.Versioning;
using Deployment.Repository.Virtual;
using Deployment.Repository.Source;
using Microsoft.Extensions.Configuration;
using Deployment.Statistics.Services;
using Deployment.Repository.Package.Source;
using Deployment.Repository.Package.Virtual;
using Deployment.UpdateScheduler.Services.UpdateScheduler;

namespace Deployment.Repository.Package;

public class PackageRepositoryBuilder : RepositoryBuilderBase<PackageKey, SemanticVersion, IPackageRepository>
{
    /// <summary>
    /// The scheduler and statistics service are optional and reach only the Proxy repository; every
    /// other factory uses just its configuration and environment.
    /// </summary>
    public PackageRepositoryBuilder(IConfiguration configuration, IEnvironment environment, IUpdateScheduler? updateScheduler = null, IStatisticsService? statisticsService = null) : base(configuration, "Package", environment)
    {
        Use<LocalPackageRepositoryConfiguration>("Local", (config, env) => new LocalPackageRepository(config, env));
        // Combined, Cached, Redirected, Reduced, Remote, Proxy and CachedKeysAndVersions bind
        // generic configuration types over PackageKey and SemanticVersion; only Local has a
        // package-specific configuration.
        Use<CombinedRepositoryConfiguration<PackageKey, SemanticVersion>>("Combined", (config, env) => new CombinedPackageRepository(config, env));
        Use<CachedRepositoryConfiguration<PackageKey, SemanticVersion>>("Cached", (config, env) => new CachedPackageRepository(config, env));
        Use<RedirectedRepositoryConfiguration<PackageKey, SemanticVersion>>("Redirected", (config, env) => new RedirectedPackageRepository(config, env));
        Use<ReducedRepositoryConfiguration<PackageKey, SemanticVersion>>("Reduced", (config, env) => new ReducedPackageRepository(config, env));
        Use<RemoteRepositoryConfiguration<PackageKey, SemanticVersion>>("Remote", (config, env) => new RemotePackageRepository(config, env));
        Use<ProxyRepositoryConfiguration<PackageKey, SemanticVersion>>("Proxy", (config, env) => new ProxyPackageRepository(config, env, updateScheduler, statisticsService));
        Use<CachedKeysAndVersionsRepositoryConfiguration<PackageKey, SemanticVersion>>("CachedKeysAndVersions", (config, env) => new CachedKeysAndVersionsPackageRepository(config, env));
    }
}
