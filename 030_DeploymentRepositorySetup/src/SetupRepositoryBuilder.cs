using Deployment.Common;
using Deployment.Repository.Source;
using Deployment.Repository.Virtual;
using Deployment.Statistics.Services;
using Deployment.UpdateScheduler.Services.UpdateScheduler;
using Microsoft.Extensions.Configuration;

namespace Deployment.Repository.Setup
{
    /// <summary>
    /// Provides a configuration interface for setup repository instances.
    /// For further details refer to <see cref="RepositoryBuilderBase{TKey,TVersion,TRepository}"/>.
    /// </summary>
    public class SetupRepositoryBuilder : RepositoryBuilderBase<SetupKey, SetupVersion, ISetupRepository>
    {
        /// <summary>
        /// Creates an instance of <see cref="SetupRepositoryBuilder"/>.
        /// </summary>
        public SetupRepositoryBuilder(IConfiguration configuration, IEnvironment environment, IUpdateScheduler? updateScheduler = null, IStatisticsService? statisticsService = null)
            : base(configuration, nameof(Setup), environment)
        {
            // register local repositories
            Use<LocalRepositoryConfiguration<SetupKey, SetupVersion>>(
                "Local",
                (config, env) => new Setup.Source.LocalSetupRepository(config, env));

            // register combined repositories
            Use<CombinedRepositoryConfiguration<SetupKey, SetupVersion>>(
                "Combined",
                (config, env) => new Setup.Virtual.CombinedSetupRepository(config, env));

            // register cached repositories
            Use<CachedRepositoryConfiguration<SetupKey, SetupVersion>>(
                "Cached",
                (config, env) => new Setup.Virtual.CachedSetupRepository(config, env));

            // register redirected repositories
            Use<RedirectedRepositoryConfiguration<SetupKey, SetupVersion>>(
                "Redirected",
                (config, env) => new Setup.Virtual.RedirectedSetupRepository(config, env));

            // register reduced repositories
            Use<ReducedRepositoryConfiguration<SetupKey, SetupVersion>>(
                "Reduced",
                (config, env) => new Setup.Virtual.ReducedSetupRepository(config, env));

            // register remote repositories
            Use<RemoteRepositoryConfiguration<SetupKey, SetupVersion>>(
                "Remote",
                (config, env) => new Setup.Source.RemoteSetupRepository(config, env));

            // register proxy repositories
            Use<ProxyRepositoryConfiguration<SetupKey, SetupVersion>>(
                "Proxy",
                (config, env) => new Setup.Virtual.ProxySetupRepository(config, env, updateScheduler, statisticsService));

            // register cached keys/versions repositories
            Use<CachedKeysAndVersionsRepositoryConfiguration<SetupKey, SetupVersion>>(
                "CachedKeysAndVersions",
                (config, env) => new Setup.Virtual.CachedKeysAndVersionsSetupRepository(config, env));
        }
    }
}
