/*
 * Presents several repositories as one read-only source, searching them in their configured order.
 * Key and version listings concatenate each source's listing and drop duplicates, and metadata and
 * content downloads return the first source that has the artifact. Browse data is rebuilt from
 * every source, cached in a separate storage both per source and merged, and served from that
 * cache until a six-hour timeout passes. The timeout field is the only mutable state and is shared
 * by all browse-data calls on an instance.
 */
using System;
using System.Buffers;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Deployment.Common;
using Deployment.Repository.Internal;
using Deployment.Storage;

namespace Deployment.Repository.Virtual
{
    public abstract class CombinedRepositoryBase<TKey, TVersion> : RepositoryBase<TKey, TVersion>
    {
        /// <summary>
        /// Holds sources in priority order: the first entry is tried first by DownloadAsync and
        /// wins when duplicate keys or versions are removed.
        /// </summary>
        private readonly IRepository<TKey, TVersion>[] _sourceRepositories;
        /// <summary>
        /// Cache for serialized browse data; GetBrowseDataAsync writes a per-source and a merged
        /// copy here and serves the merged one.
        /// </summary>
        private readonly IStorage _browseDataStorage;
        /// <summary>
        /// Passed to ArtifactBrowseDataHelper.Serialize when browse data is written to the cache.
        /// </summary>
        private readonly JsonConverter[] _jsonConverters;
        /// <summary>
        /// Starts at MinValue so the first browse-data request always rebuilds the cache; after a
        /// rebuild it is set to the scheduler's now plus six hours.
        /// </summary>
        private DateTimeOffset _invalidationTimeout = DateTimeOffset.MinValue;

        protected CombinedRepositoryBase(string name, bool isPublic, IEnumerable<IRepository<TKey, TVersion>> sourceRepositories, IEnvironment environment, IStorage browseDataStorage = null, JsonConverter[] jsonConverters = null)
            : base(environment, false)
        {
            Name = name ?? throw new ArgumentNullException(nameof(name));
            IsPublic = isPublic;
            // The sequence is copied with ToArray, so later changes to the caller's collection do
            // not change the search order.
            _sourceRepositories = sourceRepositories != null ? sourceRepositories.ToArray() : throw new ArgumentNullException(nameof(sourceRepositories));
            _browseDataStorage = browseDataStorage;
            _jsonConverters = jsonConverters;
        }

        protected CombinedRepositoryBase(CombinedRepositoryConfiguration<TKey, TVersion> configuration, IEnvironment environment, JsonConverter[] jsonConverters = null)
            : base(environment, true)      // initialization from configuration
        {
            if (configuration == null)
                throw new ArgumentNullException(nameof(configuration));
            if (configuration.Name == null)
                throw new ConfigurationErrorsException("Name is missing.");
            if (configuration.SourceRepositories == null)
                throw new ConfigurationErrorsException("SourceRepositories are missing.");
            if (configuration.Repositories == null)
                throw new ConfigurationErrorsException("Repository '" + configuration.SourceRepositories[0] + "' is undefined.");

            // load source repositories
            List<IRepository<TKey, TVersion>> sourceRepositories = new List<IRepository<TKey, TVersion>>();
            // Each name is resolved in configuration.Repositories; the order of SourceRepositories
            // becomes the search priority, and an unknown name aborts construction.
            foreach (var sourceRepository in configuration.SourceRepositories ?? Array.Empty<string>())
            {
                configuration.Repositories.TryGetValue(sourceRepository, out var repository);
                if (repository == null)
                    throw new ConfigurationErrorsException("Repository '" + sourceRepository + "' is undefined.");
                sourceRepositories.Add(repository);
            }

            Name = configuration.Name;
            IsPublic = configuration.IsPublic;
            _sourceRepositories = sourceRepositories.ToArray();
            // Only the second item of the configured tuple is used as the browse-data storage.
            _browseDataStorage = configuration.BrowseDataStorage.Item2;
            _jsonConverters = jsonConverters;
        }

        public override string Name { get; }
        public override bool IsPublic { get; }

        public override IObservable<TKey> EnumerateKeys()
        {
            // Concat subscribes to each source only after the previous one completes, and Distinct
            // uses the default equality for TKey, so a key listed by two sources is emitted once.
            return _sourceRepositories.Select(source => source.EnumerateKeys()).Concat().Distinct();
        }

        public override IObservable<ArtifactId<TKey, TVersion>> EnumerateVersions(TKey key)
        {
            // Versions are compared through ArtifactHandler rather than by reference, so the same
            // key and version from two sources counts as one; the first source's item is the one
            // emitted.
            var versionComparer = new ArtifactIdEqualityComparer<TKey, TVersion>(ArtifactHandler);
            return _sourceRepositories.Select(source => source.EnumerateVersions(key)).Concat().Distinct(versionComparer);
        }

        public override Task<RepositoryMetadataDownload> GetMetadataAsync(TKey key, TVersion version, string etag = null, IProgress<RepositoryProgressInfo> progress = null, CancellationToken cancellationToken = default(CancellationToken), bool allowRedirection = false)
        {
            // Every source receives the same etag, progress and token; DownloadAsync decides which
            // source answers.
            return DownloadAsync(source => source.GetMetadataAsync(key, version, etag, progress, cancellationToken), new AsyncContext(progress, cancellationToken));
        }

        public override Task<RepositoryContentDownload> GetContentAsync(TKey key, TVersion version, string etag = null, IProgress<RepositoryProgressInfo> progress = null, CancellationToken cancellationToken = default(CancellationToken), bool allowRedirection = false)
        {
            return DownloadAsync(source => source.GetContentAsync(key, version, etag, progress, cancellationToken), new AsyncContext(progress, cancellationToken));
        }

        /// <summary>
        /// Rebuild is needed when the merged cache object is missing or the timeout has passed; for
        /// example, a rebuild at 10:00 keeps the cache valid until 16:00 on the scheduler's clock.
        /// </summary>
        private async Task<bool> BrowseDataHasToBeUpdated(CancellationToken cancellationToken)
        {
            if (!await _browseDataStorage.ExistsObjectAsync("__BrowseData", cancellationToken))
                return true;

            if (Environment.Scheduler.Now > _invalidationTimeout)
                return true;

            return false;
        }

        public override async Task<RepositoryBrowseDataDownload> GetBrowseDataAsync(string etag = null, IProgress<RepositoryProgressInfo> progress = null, CancellationToken cancellationToken = default(CancellationToken), bool allowRedirection = false)
        {
            // Any exception raised in this block is replaced by a NotSupportedException.
            try
            {
                if (!(await BrowseDataHasToBeUpdated(cancellationToken)))
                {
                    // Fast path: the cached merged data is returned and the caller's etag is
                    // honoured, which may yield null.
                    return await DownloadBrowseDataAsync(etag, progress, cancellationToken, allowRedirection);
                }

                // collect browse data
                List<ArtifactBrowseDataCollectionWithSameKey<TKey, TVersion, ArtifactBrowseData<TKey, TVersion>>> globalBrowseDataList = null;
                // Sources are read one at a time in priority order; each download is disposed
                // before the next source is queried.
                foreach (IRepository<TKey, TVersion> repository in _sourceRepositories)
                {
                    // Per-source cache key built from "BrowseData" and the source's name, so two
                    // sources with the same name would share it.
                    string path = StorageUtils.CombineStorageKey("BrowseData", repository.Name);
                    // A null etag is passed so each source always returns full data rather than a
                    // not-modified result.
                    using (RepositoryBrowseDataDownload browseDataDownload = await repository.GetBrowseDataAsync(null, progress, cancellationToken, allowRedirection))
                    {
                        // extract browse data
                        List<ArtifactBrowseDataCollectionWithSameKey<TKey, TVersion, ArtifactBrowseData<TKey, TVersion>>> localBrowseDataList = ExtractBrowseData(browseDataDownload);

                        // save local browse data
                        await SaveBrowseData(path, localBrowseDataList, cancellationToken, browseDataDownload.ETag);

                        // add browse data to global list
                        globalBrowseDataList = UpdateGlobalBrowseData(globalBrowseDataList, localBrowseDataList);
                    }
                }

                // save global browse data
                await SaveBrowseData(null, globalBrowseDataList, cancellationToken, null);

                // init invalidation timeout
                _invalidationTimeout = Environment.Scheduler.Now.AddHours(6);

                // The caller's etag is not passed after a rebuild, so fresh data is returned even
                // if the stored ETag matches it.
                return await DownloadBrowseDataAsync(null, progress, cancellationToken, allowRedirection);
            }
            catch
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Merges one source's grouped browse data into the accumulated result, keeping entries
        /// already present, so earlier sources take precedence.
        /// </summary>
        List<ArtifactBrowseDataCollectionWithSameKey<TKey, TVersion, ArtifactBrowseData<TKey, TVersion>>> UpdateGlobalBrowseData(List<ArtifactBrowseDataCollectionWithSameKey<TKey, TVersion, ArtifactBrowseData<TKey, TVersion>>> globalBrowseData, List<ArtifactBrowseDataCollectionWithSameKey<TKey, TVersion, ArtifactBrowseData<TKey, TVersion>>> localBrowseData)
        {
            // On the first source the local list itself becomes the global list, with no copy
            // made.
            if (globalBrowseData == null)
                return localBrowseData;

            // Groups are matched with the handler's key comparer, not TKey's default equality.
            var keyComparer = new KeyEqualityComparer<TKey, TVersion>(ArtifactHandler);
            Dictionary<TKey, ArtifactBrowseDataCollectionWithSameKey<TKey, TVersion, ArtifactBrowseData<TKey, TVersion>>> globalBrowseDataDict = globalBrowseData.ToDictionary(i => i.Key, keyComparer);
            foreach (ArtifactBrowseDataCollectionWithSameKey<TKey, TVersion, ArtifactBrowseData<TKey, TVersion>> localBrowseDataArtifacts in localBrowseData)
            {
                foreach (ArtifactBrowseData<TKey, TVersion> localBrowseDataArtifact in localBrowseDataArtifacts.Collection)
                {
                    ArtifactBrowseDataCollectionWithSameKey<TKey, TVersion, ArtifactBrowseData<TKey, TVersion>> globalBrowseDataArtifacts;
                    if (!globalBrowseDataDict.TryGetValue(localBrowseDataArtifacts.Key, out globalBrowseDataArtifacts))
                    {
                        globalBrowseDataArtifacts = new ArtifactBrowseDataCollectionWithSameKey<TKey, TVersion, ArtifactBrowseData<TKey, TVersion>>()
                        {
                            Key = localBrowseDataArtifacts.Key,
                            Collection = new List<ArtifactBrowseData<TKey, TVersion>>()
                        };
                        globalBrowseDataDict.Add(globalBrowseDataArtifacts.Key, globalBrowseDataArtifacts);
                    }
                    // Duplicate check on key and version through the handler's comparers; for
                    // example, global A holds v1 and local A holds v1 and v2, so only v2 is
                    // appended, giving A: v1, v2.
                    bool exist = globalBrowseDataArtifacts.Collection.Any(p => ArtifactHandler.KeyComparer.Compare(p.Key, localBrowseDataArtifact.Key) == 0 && ArtifactHandler.VersionComparer.Compare(p.Version, localBrowseDataArtifact.Version) == 0);
                    if (!exist)
                        globalBrowseDataArtifacts.Collection.Add(localBrowseDataArtifact);
                }
            }

            return globalBrowseDataDict.Values.ToList();
        }

        /// <summary>
        /// Serializes the list and writes it under the given path combined with "__BrowseData"; the
        /// merged copy is written with a null path.
        /// </summary>
        private async Task SaveBrowseData(string path, List<ArtifactBrowseDataCollectionWithSameKey<TKey, TVersion, ArtifactBrowseData<TKey, TVersion>>> localBrowseDataList, CancellationToken cancellationToken, string etag)
        {
            // serialize
            using (Stream stream = ArtifactBrowseDataHelper.Serialize(localBrowseDataList, _jsonConverters))
            {
                // The stream is disposed after the write completes, so the storage must have
                // consumed it by then.
                await _browseDataStorage.CreateObjectAsync(StorageUtils.CombineStorageKey(path, "__BrowseData"), stream, cancellationToken);
            }
        }

        /// <summary>
        /// Serves the merged cache object; reads and the existence check use the plain
        /// "__BrowseData" key.
        /// </summary>
        private async Task<RepositoryBrowseDataDownload> DownloadBrowseDataAsync(string etag = null, IProgress<RepositoryProgressInfo> progress = null, CancellationToken cancellationToken = default(CancellationToken), bool allowRedirection = false)
        {
            // prepare constructors info
            var constructionInfo = new ConstructionInfo<RepositoryBrowseDataDownload>()
            {
                DownloadFromStreamCtor = RepositoryBrowseDataDownload.CreateFromStreamAsync,
                DownloadFromUriCtor = RepositoryBrowseDataDownload.CreateFromUri,
                AllowRedirection = allowRedirection
            };
            var ctx = new AsyncContext(progress, cancellationToken);
            try
            {
                // download browse data
                var metadata = await _browseDataStorage.GetObjectMetadataAsync("__BrowseData", cancellationToken);
                var storedETag = metadata.ETag;
                // A matching caller etag means the caller already has this data, so null is
                // returned instead of a download.
                if (etag != null && etag == storedETag)
                    return null;

                return await GetDownloadFromStreamOrUriAsync("__BrowseData", storedETag, constructionInfo, ctx, _browseDataStorage);
            }
            catch (Exception ex)
            {
                // Any failure, including a missing cache object, surfaces as a RepositoryException
                // produced by Wrap.
                throw RepositoryException.Wrap(ex);
            }
        }

        /// <summary>
        /// Tries each source in order and returns the first successful result; only not-found
        /// errors move on to the next source.
        /// </summary>
        private async Task<TDownload> DownloadAsync<TDownload>(Func<IRepository<TKey, TVersion>, Task<TDownload>> downloadFunc, AsyncContext ctx)
        {
            RepositoryException notFoundException = null;
            foreach (IRepository<TKey, TVersion> source in _sourceRepositories)
            {
                // Cancellation is checked before each source, so a cancelled request stops between
                // sources.
                ctx.CancellationToken.ThrowIfCancellationRequested();
                try
                {
                    return await downloadFunc(source);
                }
                catch (RepositoryNoSuchArtifactException ex)
                {
                    // Only the latest not-found error is kept; it is rethrown if no source
                    // succeeds.
                    notFoundException = ex;
                    continue;   // go to the next repository and try apply download func
                }
            }

            if (notFoundException != null)
                throw notFoundException;

            // Reached only when there are no sources at all.
            throw new RepositoryNoSuchArtifactException("Concat with empty sources collection.");
        }

        /// <summary>
        /// Reports no storages of its own; the browse-data cache is not listed here.
        /// </summary>
        public override IEnumerable<IStorage> GetAssociatedStorages()
        {
            yield break;
        }

        public override IEnumerable<IRepository<TKey, TVersion>> GetAssociatedRepositories()
        {
            // Returns the internal array itself, in priority order.
            return _sourceRepositories;
        }

        /// <summary>
        /// Nothing needs to be initialized beyond construction, so the repository always reports
        /// itself initialized.
        /// </summary>
        protected override bool IsInitializedSelf
        {
            get { return true; }
        }
    }
}
