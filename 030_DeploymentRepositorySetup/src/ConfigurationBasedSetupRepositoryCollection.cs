using Deployment.Common;
using Deployment.Statistics.Services;
using Deployment.Storage;
using Deployment.UpdateScheduler.Services.UpdateScheduler;
using Microsoft.Extensions.Configuration;
using System;

namespace Deployment.Repository.Setup
{
    /// <summary>
    /// A collection of setup repositories. The collection is created based on an
    /// external configuration.
    /// For more information, refer to
    /// <see cref="ConfigurationBasedRepositoryCollectionBase{TRepository,TKey,TVersion}"/>.
    /// </summary>
    public class ConfigurationBasedSetupRepositoryCollection : ConfigurationBasedRepositoryCollectionBase<ISetupRepository, SetupKey, SetupVersion>, ISetupRepositoryCollection
    {
        /// <summary>
        /// Create an instance of <see cref="ConfigurationBasedSetupRepositoryCollection"/>.
        /// </summary>
        /// <param name="configuration">Configuration the collection is based on.</param>
        /// <param name="configureStorages">An action that configures all available storages.</param>
        /// <param name="environment">Environment to operate in.</param>
        /// <param name="updateScheduler">An optional update scheduler.</param>
        /// <param name="statisticsService">An optional statistics service for statistics recording.</param>
        /// <exception cref="ArgumentException"><paramref name="configuration"/> is <c>null</c>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="configureStorages"/> is <c>null</c>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="environment"/> is <c>null</c>.</exception>
        /// <exception cref="InvalidOperationException">The collection's configuration is invalid.</exception>
        public ConfigurationBasedSetupRepositoryCollection(IConfiguration? configuration, Action<StorageBuilder> configureStorages, IEnvironment environment, IUpdateScheduler? updateScheduler, IStatisticsService? statisticsService)
            : base(configuration, configureStorages, c => new SetupRepositoryBuilder(c, environment, updateScheduler, statisticsService)) 
        { 
        }
    }
}
