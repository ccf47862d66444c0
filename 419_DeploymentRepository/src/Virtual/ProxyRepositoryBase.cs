/*
 * Serves artifacts from a proxy storage that mirrors a source repository. A periodic updater
 * copies source artifacts into that storage, and every read here is answered from storage alone.
 * Storage object paths encode an artifact's key and version, and ProxyRepositoryMapping builds
 * those paths and parses them back for enumeration. Both constructors resolve the source and
 * storage, then call Initialize, which builds the comparers, the mapping and, when the interval is
 * positive, the updater and its scheduler registration. A download first reads the artifact's
 * stored etag and returns null when the caller already holds it. Content downloads can also record
 * a statistics entry.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using System.Reactive.Linq;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Configuration;
using Deployment.Repository.Internal;
using System.Collections.Concurrent;
using Deployment.Storage;
using Deployment.Statistics.Services;
using System.Threading;
using Deployment.UpdateScheduler.Services.UpdateScheduler;
using Deployment.Common;

namespace Deployment.Repository.Virtual
{
    /// <summary>
    /// Subclasses supply the two browse-data extractors, which the updater uses when it copies
    /// artifacts and DoGetContentAsync uses to name downloads in statistics.
    /// </summary>
    public abstract class ProxyRepositoryBase<TKey, TVersion, TArtifactBrowseData> : RepositoryBase<TKey, TVersion> where TArtifactBrowseData : ArtifactBrowseData<TKey, TVersion>
    {
        public const string TRIGGER_FILE = "__CacheTrigger";

        private readonly IRepository<TKey, TVersion> _sourceRepository;
        private readonly IStorage _proxyStorage;
        /// <summary>
        /// Set by DisposeAsync and read by the updater through the () =&gt; _disposed delegate
        /// passed in Initialize.
        /// </summary>
        private bool _disposed;
        private KeyEqualityComparer<TKey, TVersion> _keyEqualityComparer;
        private ArtifactIdEqualityComparer<TKey, TVersion> _artifactIdEqualityComparer;
        private ProxyRepositoryMapping<TKey, TVersion> _mapping;
        private ProxyRepositoryUpdater<TKey, TVersion, TArtifactBrowseData> _updater;
        private readonly IStatisticsService? _statisticsService;
        /// <summary>
        /// Created only when the configuration enables statistics, and read only when
        /// _statisticsService is set. Keys are the key string followed by the version string, and
        /// values are package names.
        /// </summary>
        private readonly ConcurrentDictionary<string, string> _statisticCache = null!;
        private readonly string _artifactKind;
        /// <summary>
        /// Becomes true once the first update result has been observed; IsInitializedSelf exposes
        /// it.
        /// </summary>
        private bool _isInitializedSelf = false;


        /// <summary>
        /// With this constructor _statisticsService stays null, so no downloads are recorded.
        /// </summary>
        protected ProxyRepositoryBase(string name, bool isPublic, IRepository<TKey, TVersion> sourceRepository, IStorage proxyStorage, TimeSpan updateInterval, IEnvironment environment, IUpdateScheduler updateScheduler, string artifactKind, bool findKeyTakeAll = false, JsonConverter[]? jsonConverters = null)
            : base(environment, false)
        {
            Name = name ?? throw new ArgumentNullException(nameof(name));
            IsPublic = isPublic;

            _sourceRepository = sourceRepository ?? throw new ArgumentNullException(nameof(sourceRepository));
            _proxyStorage = proxyStorage ?? throw new ArgumentNullException(nameof(proxyStorage));
            _artifactKind = artifactKind;

            // Runs last because Initialize and its log helpers read Name, _proxyStorage and
            // _sourceRepository.
            Initialize(updateInterval, findKeyTakeAll, jsonConverters, updateScheduler, artifactKind);
        }


        /// <summary>
        /// Resolves the source repository and proxy storage by name from the configuration's
        /// dictionaries and throws ConfigurationErrorsException for any missing or unknown name.
        /// </summary>
        protected ProxyRepositoryBase(ProxyRepositoryConfiguration<TKey, TVersion> configuration, IEnvironment environment, IUpdateScheduler? updateScheduler, IStatisticsService? statisticsService, string artifactKind, bool findKeyTakeAll = false, JsonConverter[]? jsonConverters = null)
            : base(environment, true)
        {
            if (configuration == null)
                throw new ArgumentNullException(nameof(configuration));

            if (configuration.SourceRepository == null)
                throw new ConfigurationErrorsException("SourceRepository is missing.");

            if (configuration.Repositories == null)
                throw new ConfigurationErrorsException($"Repository '{configuration.SourceRepository}' is undefined.");

            // TryGetValue leaves the field null when the name is not found, so the check below
            // reports it as undefined.
            configuration.Repositories.TryGetValue(configuration.SourceRepository, out _sourceRepository!);
            if (_sourceRepository == null)
                throw new ConfigurationErrorsException($"Repository '{configuration.SourceRepository}' is undefined.");

            if (configuration.ProxyStorage == null)
                throw new ConfigurationErrorsException("ProxyStorage is missing.");

            if (configuration.Storages == null)
                throw new ConfigurationErrorsException($"Storage '{configuration.ProxyStorage}' is undefined.");

            configuration.Storages.TryGetValue(configuration.ProxyStorage, out _proxyStorage!);
            if (_proxyStorage == null)
                throw new ConfigurationErrorsException($"Storage '{configuration.ProxyStorage}' is undefined.");

            // Only negative values are rejected; zero passes here but makes Initialize skip the
            // updater and log a warning.
            if (configuration.UpdateIntervalInMinutes < 0)
                throw new ConfigurationErrorsException("Update interval is invalid.");

            // The cache is created whenever the flag is set, but recording also needs a non-null
            // service; without one, DoGetContentAsync skips statistics.
            if (configuration.CreateStatistics)
            {
                _statisticsService = statisticsService;
                _statisticCache = new ConcurrentDictionary<string, string>();
            }

            Name = configuration.Name ?? throw new ConfigurationErrorsException("Name is missing.");
            IsPublic = configuration.IsPublic;
            _artifactKind = artifactKind;

            Initialize(TimeSpan.FromMinutes(configuration.UpdateIntervalInMinutes), findKeyTakeAll, jsonConverters, updateScheduler, artifactKind);
        }


        /// <summary>
        /// Builds the helpers that every read path needs and, when the interval is positive, wires
        /// the updater into logging and the scheduler.
        /// </summary>
        private void Initialize(TimeSpan updateInterval, bool findKeyTakeAll, JsonConverter[]? jsonConverters, IUpdateScheduler? updateScheduler, string artifactKind)
        {
            void LogInfo(string message) => Environment.Logger.LogInformation($"{GetType().Name}({Name}): {message}");
            void LogError(string message) => Environment.Logger.LogError($"{GetType().Name}({Name}): {message}");

            // The not argument is spliced in verbatim, so 3 unchanged artifacts log "3 artifacts
            // have not been changed."
            void LogArtifacts(IEnumerable<ArtifactId<TKey, TVersion>> artifacts, string not, string what)
            {
                if (artifacts.Any())
                    LogInfo($"    {artifacts.Count()} artifacts have {not}been {what}.");
            }

            void LogExceptions(IEnumerable<Exception> exceptions)
            {
                foreach (var exception in exceptions)
                    LogError(exception.Message);
            }


            _keyEqualityComparer = new KeyEqualityComparer<TKey, TVersion>(ArtifactHandler);
            _artifactIdEqualityComparer = new ArtifactIdEqualityComparer<TKey, TVersion>(ArtifactHandler);
            _mapping = new ProxyRepositoryMapping<TKey, TVersion>(_proxyStorage, ArtifactHandler, findKeyTakeAll);

            // With a zero interval no updater exists, WhenUpdated stays null and
            // _isInitializedSelf never becomes true.
            if (updateInterval.Ticks > 0)
            {
                _updater = new ProxyRepositoryUpdater<TKey, TVersion, TArtifactBrowseData>(_sourceRepository, _proxyStorage, _mapping, _artifactIdEqualityComparer, _keyEqualityComparer, ExtractBrowseDataFromRepo, ExtractBrowseDataFromStorage, () => _disposed, jsonConverters);

                WhenUpdated = _updater.WhenUpdated;
                // Logs each completed update and marks this repository initialized after the first
                // one.
                WhenUpdated.Subscribe(updateResult =>
                    {
                        LogInfo($"update {updateResult.Sequence} completed.");
                        LogExceptions(updateResult.Exceptions);
                        LogArtifacts(updateResult.AddedArtifacts, "", "added");
                        LogArtifacts(updateResult.ChangedArtifacts, "", "changed");
                        LogArtifacts(updateResult.DeletedArtifacts, "", "deleted");
                        LogArtifacts(updateResult.UnchangedArtifacts, "not ", "changed");
                        _isInitializedSelf = true;
                    }
                );

                // Captured by the scheduled callback, so the counter is shared across runs. It
                // goes up only when TryUpdate accepts a run: the first accepted run is passed -1,
                // logs "update -1 started..." and then sets it to 0.
                var sequence = -1L;

                // If no scheduler is passed, nothing is registered and this code never starts an
                // update.
                updateScheduler?.RegisterUpdater(artifactKind, updateInterval, async stoppingToken =>
                    {
                        var updating = await _updater.TryUpdate(sequence, stoppingToken);
                        if (updating)
                        {
                            LogInfo($"update {sequence} started...");
                            sequence++;
                        }
                        else
                            LogInfo($"update {sequence} skipped (another update is still running).");
                    }
                );

            }
            else
            {
                Environment.Logger.LogWarning($"{GetType().Name} will not start because the update interval has not been specified.");
            }
        }


        public override async ValueTask DisposeAsync()
        {
            // Set before base disposal so the updater sees disposal as early as possible.
            _disposed = true;
            await base.DisposeAsync();
        }


        /// <summary>
        /// Each result carries a sequence number, exceptions, and the added, changed, deleted and
        /// unchanged artifact ids.
        /// </summary>
        public IObservable<ProxyRepositoryUpdateResult<TKey, TVersion>> WhenUpdated { get; private set; }

        public override string Name { get; }

        public override bool IsPublic { get; }

        /// <summary>
        /// Parses the key section of every stored object path and drops paths that do not parse.
        /// Distinct is needed because each artifact stores several objects (etag, metadata,
        /// content) under the same key section.
        /// </summary>
        public override IObservable<TKey> EnumerateKeys()
        {
            return _proxyStorage.EnumerateObjects()
                .Select(storageKey =>
                {
                    var r = _mapping.TryGetKey(storageKey, out var result);
                    return (r, result);
                })
                .Where(t => t.r)
                .Select(t => t.result!)
                .Distinct(_keyEqualityComparer);
        }

        /// <summary>
        /// Lists objects under the matching key prefix (the first match, or every match when
        /// findKeyTakeAll is set) and turns each path into an artifact id. Unparsable paths are
        /// filtered out, and ids that compare equal are merged.
        /// </summary>
        public override IObservable<ArtifactId<TKey, TVersion>> EnumerateVersions(TKey key)
        {
            if (key == null)
                throw new ArgumentNullException(nameof(key));

            return _mapping.FindPrefix(key)
                .SelectMany(prefix => _proxyStorage.EnumerateObjects(prefix))
                .Select(storageKey => _mapping.GetArtifactId(storageKey))
                .Where(artifactId => artifactId != null)
                .Distinct(_artifactIdEqualityComparer);
        }

        /// <summary>
        /// The arguments are checked before the async work starts, so nulls throw at the call
        /// rather than inside the returned task.
        /// </summary>
        public override Task<RepositoryMetadataDownload?> GetMetadataAsync(TKey key, TVersion version, string? etag = null, IProgress<RepositoryProgressInfo>? progress = null, CancellationToken cancellationToken = default, bool allowRedirection = false)
        {
            if (key == null)
                throw new ArgumentNullException(nameof(key));

            if (version == null)
                throw new ArgumentNullException(nameof(version));

            return DoGetMetadataAsync(key, version, etag, progress, allowRedirection, cancellationToken);
        }

        private async Task<RepositoryMetadataDownload?> DoGetMetadataAsync(TKey key, TVersion version, string? etag, IProgress<RepositoryProgressInfo>? progress, bool allowRedirection, CancellationToken cancellationToken)
        {
            var downloadPath = await _mapping.FindMetadataPathAsync(key, version);
            var constructionInfo = new ConstructionInfo<RepositoryMetadataDownload>
            {
                DownloadFromStreamCtor = RepositoryMetadataDownload.CreateFromStreamAsync,
                DownloadFromUriCtor = RepositoryMetadataDownload.CreateFromUri,
                AllowRedirection = allowRedirection
            };
            var ctx = new AsyncContext(progress, cancellationToken);
            var result = await GetDownloadAsync(key, version, etag, downloadPath, constructionInfo, ctx);
            return result;
        }


        public override Task<RepositoryContentDownload?> GetContentAsync(TKey key, TVersion version, string? etag = null, IProgress<RepositoryProgressInfo>? progress = null, CancellationToken cancellationToken = default, bool allowRedirection = false)
        {
            if (key == null)
                throw new ArgumentNullException(nameof(key));

            if (version == null)
                throw new ArgumentNullException(nameof(version));

            return DoGetContentAsync(key, version, etag, progress, allowRedirection, cancellationToken);
        }

        /// <summary>
        /// Browse data lives in one fixed storage object, and its etag comes from the storage
        /// object's metadata, not from a separate etag object.
        /// </summary>
        public override async Task<RepositoryBrowseDataDownload?> GetBrowseDataAsync(string? etag = null, IProgress<RepositoryProgressInfo>? progress = null, CancellationToken cancellationToken = default, bool allowRedirection = false)
        {
            var constructionInfo = new ConstructionInfo<RepositoryBrowseDataDownload>
            {
                DownloadFromStreamCtor = RepositoryBrowseDataDownload.CreateFromStreamAsync,
                DownloadFromUriCtor = RepositoryBrowseDataDownload.CreateFromUri,
                AllowRedirection = allowRedirection
            };
            var ctx = new AsyncContext(progress, cancellationToken);


            try
            {
                var metadata = await _proxyStorage.GetObjectMetadataAsync("__BrowseData", cancellationToken);
                var storedETag = metadata.ETag;

                // A null return tells the caller that its copy is still current.
                if (etag != null)
                    if (etag == storedETag)
                        return null;

                return await base.GetDownloadFromStreamOrUriAsync("__BrowseData", storedETag, constructionInfo, ctx, _proxyStorage);
            }
            catch (Exception ex)
            {
                // Every failure, including a missing object, reaches the caller as a
                // RepositoryException.
                throw RepositoryException.Wrap(ex);
            }

        }

        private async Task<RepositoryContentDownload?> DoGetContentAsync(TKey key, TVersion version, string? etag, IProgress<RepositoryProgressInfo>? progress, bool allowRedirection, CancellationToken cancellationToken)
        {
            var downloadPath = await _mapping.FindContentPathAsync(key, version);
            var constructionInfo = new ConstructionInfo<RepositoryContentDownload>
            {
                DownloadFromStreamCtor = RepositoryContentDownload.CreateFromStreamAsync,
                DownloadFromUriCtor = RepositoryContentDownload.CreateFromUri,
                AllowRedirection = allowRedirection
            };
            var ctx = new AsyncContext(progress, cancellationToken);

            var result = await GetDownloadAsync(key, version, etag, downloadPath, constructionInfo, ctx);
            // Statistics are recorded only for a download that actually happened, so an etag hit
            // returning null is not counted.
            if (result != null && _statisticsService != null)
            {
                try
                {
                    // For example, key "A" and version "1.0" give the cache key "A1.0".
                    var dictKey = key.ToString() + version.ToString();
                    if (!_statisticCache.TryGetValue(dictKey, out var packageName))
                    {
                        // On a cache miss, the metadata is fetched through this repository's own
                        // storage and disposed once the package name has been taken from it.
                        using (var metadata = await GetMetadataAsync(key, version, etag, null, cancellationToken))
                        {
                            var browseData = ExtractBrowseDataFromRepo(key, version, metadata!);
                            // Prefers the neutral display name and otherwise falls back to key
                            // plus version.
                            packageName = browseData.Name?.Neutral ?? (key.ToString() + version.ToString()).Trim();
                            _statisticCache.TryAdd(dictKey, packageName);
                        }
                    }
                    _statisticsService.AddDownload(_artifactKind, Name, key.ToString(), version.ToString(), packageName ?? "");
                }
                catch (Exception)
                {
                    Environment.Logger.LogError("Failed to add download to statistic");
                }
            }

            return result;
        }

        /// <summary>
        /// Shared by metadata and content downloads. It locates the artifact's etag object, reads
        /// it as text and compares it with the caller's etag before opening the requested object.
        /// </summary>
        private async Task<TDownload?> GetDownloadAsync<TDownload>(TKey key, TVersion version, string? etag, string downloadPath, ConstructionInfo<TDownload> constructionInfo, AsyncContext ctx)
            where TDownload : RepositoryDownloadBase
        {
            try
            {
                var storedETagPath = await _mapping.FindGetETagPathAsync(key, version);
                var storedETag = await GetStringOrThrowAsync(_proxyStorage, storedETagPath, ctx.CancellationToken);

                if (etag != null)
                    if (etag == storedETag)
                        return null;

                return await base.GetDownloadFromStreamOrUriAsync(downloadPath, storedETag, constructionInfo, ctx, _proxyStorage);
            }
            catch (Exception ex)
            {
                throw RepositoryException.Wrap(ex);
            }
        }


        /// <summary>
        /// Exactly one storage, the proxy storage.
        /// </summary>
        public override IEnumerable<IStorage> GetAssociatedStorages()
        {
            yield return _proxyStorage!;
        }

        /// <summary>
        /// Exactly one repository, the source the proxy mirrors.
        /// </summary>
        public override IEnumerable<IRepository<TKey, TVersion>> GetAssociatedRepositories()
        {
            yield return _sourceRepository!;
        }

        protected override bool IsInitializedSelf => _isInitializedSelf;


        /// <summary>
        /// Constructs a browse data object from the passed artifact metadata.
        /// </summary>
        /// <param name="key">The key of the artifact.</param>
        /// <param name="version">The version of the artifact.</param>
        /// <param name="download">The metadata that has been downloaded from the source repository.</param>
        /// <returns>The new browse data object. Must not be null.</returns>
        protected abstract TArtifactBrowseData ExtractBrowseDataFromRepo(TKey key, TVersion version, RepositoryMetadataDownload download);


        /// <summary>
        /// Constructs a browse data object from the passed artifact content.
        /// </summary>
        /// <param name="key">The key of the artifact.</param>
        /// <param name="version">The version of the artifact.</param>
        /// <param name="objectContent">The artifact content that has been downloaded from the storage.</param>
        /// <returns>The new browse data object. Must not be null.</returns>
        protected abstract TArtifactBrowseData ExtractBrowseDataFromStorage(TKey key, TVersion version, StorageObjectContent objectContent);


        /// <summary>
        /// Reads a whole storage object as a string; the reader is disposed before the object
        /// content.
        /// </summary>
        internal static async Task<string> GetStringOrThrowAsync(IStorage storage, string path, CancellationToken cancellationToken)
        {
            if (storage == null)
                throw new ArgumentNullException(nameof(storage));

            using (var soc = await storage.GetObjectContentAsync(path, null, cancellationToken))
            using (var reader = new StreamReader(soc.Stream!))
            {
                var result = await reader.ReadToEndAsync();
                return result;
            }
        }
    }
}
