/*
 * Base for repositories held in an IStorage, built either from explicit values or from a
 * configuration whose Storage name is looked up in its Storages map. It reports that one storage
 * as its associated storage, has no associated repositories and does not serve browse data.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Threading;

using Newtonsoft.Json;

using Deployment.Storage;
using System.Configuration;
using Deployment.Common;

namespace Deployment.Repository.Source
{
    /// <summary>
    /// Repository that resides on the local filesystem in 'native' format.
    /// </summary>
    public abstract class LocalRepositoryBase<TKey, TVersion> : RepositoryBase<TKey, TVersion>
    {
        protected LocalRepositoryBase(string name, bool isPublic, IStorage storage, IEnvironment environment)
            : base(environment, isInitializedSelf: false)
        {
            Name = name ?? throw new ArgumentNullException(nameof(name));
            IsPublic = isPublic;
            Storage = storage ?? throw new ArgumentNullException(nameof(storage));
        }

        protected LocalRepositoryBase(LocalRepositoryConfiguration<TKey, TVersion> configuration, IEnvironment environment)
            : base(environment, isInitializedSelf: true)
        {
            if (configuration == null) throw new ArgumentNullException(nameof(configuration));

            // Each missing setting raises ConfigurationErrorsException, so a bad configuration
            // fails at construction rather than on first use.
            if (configuration.Name == null) throw new ConfigurationErrorsException("Name is missing.");
            if (configuration.Storage == null) throw new ConfigurationErrorsException("Storage is missing.");
            // A null Storages map is reported the same way as a storage name the map lacks.
            if (configuration.Storages == null) throw new ConfigurationErrorsException("Storage '" + configuration.Storage + "' is undefined.");

            Name = configuration.Name;
            IsPublic = configuration.IsPublic;

            // TryGetValue leaves storage null for an unknown name. For example, Storage "main"
            // with no "main" key throws "Storage 'main' is undefined." below.
            configuration.Storages!.TryGetValue(configuration.Storage, out var storage);

            Storage = storage ?? throw new ConfigurationErrorsException("Storage '" + configuration.Storage + "' is undefined.");
        }

        public override string Name { get; }
        public override bool IsPublic { get; }

        public IStorage Storage { get; }

        public override IEnumerable<IStorage> GetAssociatedStorages()
        {
            yield return Storage;
        }

        public override IEnumerable<IRepository<TKey, TVersion>> GetAssociatedRepositories()
        {
            yield break;
        }

        protected override bool IsInitializedSelf => true;

        public override Task<RepositoryBrowseDataDownload> GetBrowseDataAsync(string? etag = null, IProgress<RepositoryProgressInfo>? progress = null, CancellationToken cancellationToken = default, bool allowRedirection = false)
        {
            // Every call throws; local repositories provide no browse data.
            throw new NotSupportedException();
        }
    }
}
