/*
 * Mirrors a source repository into a proxy storage, one pass per sequence number, and reports what
 * changed. TryUpdate refuses to start a pass while another is running. BeginUpdate walks the
 * source's keys and versions one at a time; for each artifact it pulls the metadata and content,
 * stores the new ETag, and sorts the artifact into added, changed or unchanged. When that walk
 * ends, a second walk over storage deletes objects whose artifact no longer exists in the source,
 * then rewrites a cache trigger and the browse data index. Browse data taken from metadata during
 * the pass is held per key until the result is published through WhenUpdated, and then it is
 * cleared.
 */
using Deployment.Common;
using Deployment.Repository.Internal;
using Deployment.Storage;
using Newtonsoft.Json;
using System.Reactive.Linq;
using System.Reactive.Subjects;

namespace Deployment.Repository.Virtual;

/// <summary>
/// The browse data type must derive from ArtifactBrowseData, which lets browse items be looked up
/// directly in the result's artifact-id sets in CreateUpdatedBrowseData.
/// </summary>
internal class ProxyRepositoryUpdater<TKey, TVersion, TArtifactBrowseData>
    where TArtifactBrowseData : ArtifactBrowseData<TKey, TVersion>
{
    private readonly IRepository<TKey, TVersion> _sourceRepository;
    private readonly IStorage _proxyStorage;
    private readonly ProxyRepositoryMapping<TKey, TVersion> _mapping;
    private readonly IEqualityComparer<TKey> _keyEqualityComparer;
    private readonly IEqualityComparer<ArtifactId<TKey, TVersion>> _artifactEqualityComparer;
    /// <summary>
    /// Polled on every item emitted by each walk below; returning true ends that walk and cancels
    /// its token.
    /// </summary>
    private readonly Func<bool> _disposedFunc;
    /// <summary>
    /// Browse data extracted from metadata downloads during the current pass, grouped by the key
    /// comparer; read when the index is updated incrementally, and cleared after the result is
    /// published.
    /// </summary>
    private readonly Dictionary<TKey, List<TArtifactBrowseData>> _updatedBrowseData;
    private readonly Func<TKey, TVersion, RepositoryMetadataDownload, TArtifactBrowseData> _extractBrowseDataFromRepo;
    private readonly Func<TKey, TVersion, StorageObjectContent, TArtifactBrowseData> _extractBrowseDataFromStorage;
    private readonly JsonConverter[] _jsonConverters;
    /// <summary>
    /// Publishes one result per completed pass.
    /// </summary>
    private readonly Subject<ProxyRepositoryUpdateResult<TKey, TVersion>> _whenUpdatedSubject = new();

    /// <summary>
    /// Set by TryUpdate and reset only in the final Finally block of
    /// DeleteMissingArtifactsAndFinish, so it spans both walks of a pass.
    /// </summary>
    private bool _updating;

    public ProxyRepositoryUpdater(
        IRepository<TKey, TVersion> sourceRepository,
        IStorage proxyStorage,
        ProxyRepositoryMapping<TKey, TVersion> mapping,
        IEqualityComparer<ArtifactId<TKey, TVersion>> artifactEqualityComparer,
        IEqualityComparer<TKey> keyEqualityComparer,
        Func<TKey, TVersion, RepositoryMetadataDownload, TArtifactBrowseData> extractBrowseDataFromRepo,
        Func<TKey, TVersion, StorageObjectContent, TArtifactBrowseData> extractBrowseDataFromStorage,
        Func<bool> disposedFunc,
        JsonConverter[] jsonConverters)
    {
        _sourceRepository = sourceRepository;
        _proxyStorage = proxyStorage;
        _mapping = mapping;
        _artifactEqualityComparer = artifactEqualityComparer;
        _keyEqualityComparer = keyEqualityComparer;
        _disposedFunc = disposedFunc;
        _extractBrowseDataFromRepo = extractBrowseDataFromRepo;
        _extractBrowseDataFromStorage = extractBrowseDataFromStorage;
        _updatedBrowseData = new Dictionary<TKey, List<TArtifactBrowseData>>(keyEqualityComparer);
        _jsonConverters = jsonConverters;
    }

    public IObservable<ProxyRepositoryUpdateResult<TKey, TVersion>> WhenUpdated => _whenUpdatedSubject;

    /// <summary>
    /// Tries to check for/update to a new sequence number if not already updating.
    /// Returns false if repository is busy (still updating from another check).
    /// </summary>
    public async Task<bool> TryUpdate(long sequence, CancellationToken stoppingToken)
    {
        // While a previous pass has not reached its final step, the method returns false without
        // touching any state.
        if (_updating)
        {
            return false;
        }
        _updating = true;
        // The awaited task follows only the source walk. The deletion walk and the publish step
        // start from its Finally through a subscription that is not awaited, so WhenUpdated may
        // fire after this method returns.
        await BeginUpdate(sequence, stoppingToken);
        return true;
    }

    private async Task BeginUpdate(long sequence, CancellationToken stoppingToken)
    {
        // A new State for each pass keeps the result and the storage key snapshot apart from other
        // passes.
        var state = new State
        {
            Result = new(sequence, _artifactEqualityComparer),
        };
        // Linked to the stopping token, so the walk can also cancel in-flight pulls on its own
        // when the updater is disposed.
        var cts = CancellationTokenSource.CreateLinkedTokenSource(stoppingToken);

        // Keys are flattened into artifact ids. TakeUntil cancels cts on disposal or on a stopping
        // request, but only disposal ends the walk; after a stopping request the remaining ids
        // still run with a cancelled token, and whatever they throw is caught into
        // Result.Exceptions. Concat runs the deferred pulls one after another, so State is never
        // touched concurrently.
        await _sourceRepository
            .EnumerateKeys()
            .SelectMany(key => _sourceRepository.EnumerateVersions(key))
            .TakeUntil(_ =>
            {
                var disposed = _disposedFunc();
                if (disposed || stoppingToken.IsCancellationRequested)
                {
                    cts.Cancel();
                }
                return disposed;
            })
            .Select(artifact
                => Observable.FromAsync(() => PullArtifactAsync(artifact, state, cts.Token)))
            .Concat()
            .Finally(() => DeleteMissingArtifactsAndFinish(state, cts))
            .FromObservableAsync();
    }

    private async Task PullArtifactAsync(
        ArtifactId<TKey, TVersion> artifact,
        State state,
        CancellationToken cancellationToken)
    {
        try
        {
            // Storage is listed once per pass, on the first artifact, and the snapshot is reused
            // for every later ETag lookup; if listing throws, the value stays null and the next
            // artifact tries again.
            state.ProxyStorageKeys ??= new(await _proxyStorage
                .EnumerateObjectsAsync(cancellationToken: cancellationToken));

            var key = artifact.Key;
            var version = artifact.Version;

            // The same stored ETag serves as the conditional value for both parts below.
            var storedETag = await GetStoredETagAsync(key, version, state, cancellationToken);

            var metadataPath = _mapping.GetMetadataPath(key, version);
            var contentPath = _mapping.GetContentPath(key, version);

            // The metadata result is discarded, and only the content part decides the
            // classification. Because metadata goes first, its browse data is already captured
            // even if the content pull then throws.
            await PullArtifactPartAsync(
                key,
                version,
                metadataPath,
                storedETag,
                (k, v, etag, prog, ct, allowRedir) => _sourceRepository.GetMetadataAsync(k, v, etag, prog, ct, allowRedir),
                cancellationToken);

            // Example: content not yet in storage gives added=true, so a returned ETag puts the
            // artifact into AddedArtifacts; content that was present and was downloaded again
            // gives added=false and ChangedArtifacts.
            var (added, newETag) = await PullArtifactPartAsync(
                key,
                version,
                contentPath,
                storedETag,
                _sourceRepository.GetContentAsync,
                cancellationToken);

            // A null ETag, including the one returned for a null download, counts as unchanged;
            // only a non-null ETag is written back to storage.
            if (newETag is not null)
            {
                var etagPath = _mapping.GetETagPath(key, version);
                using var stream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(newETag));
                await _proxyStorage.CreateObjectAsync(etagPath, stream, cancellationToken);

                if (added)
                {
                    state.Result.AddedArtifacts.Add(artifact);
                }
                else
                {
                    state.Result.ChangedArtifacts.Add(artifact);
                }
            }
            else
            {
                state.Result.UnchangedArtifacts.Add(artifact);
            }
        }
        catch (Exception ex)
        {
            state.Result.Exceptions.Add(ex);
        }
    }

    private async Task<(bool added, string? etag)> PullArtifactPartAsync<TDownload>(
        TKey key,
        TVersion version,
        string path,
        string? storedETag,
        Func<TKey, TVersion, string?, IProgress<RepositoryProgressInfo>?, CancellationToken, bool, Task<TDownload?>> downloadFunc,
        CancellationToken cancellationToken)
        where TDownload : RepositoryDownloadBase
    {
        RepositoryMetadataDownload? metadataDownload = default;

        // Headers are currently always pulled, otherwise the path would not exist and we would never extract the browse data.
        // This is fine, because the requests are lightweight and we can avoid corrupted data.
        // Also, at the moment we are pulling the metadata, the content may still be in the process of beeing pushed to the source repo.

        var pathExists = await _proxyStorage.ExistsObjectAsync(path, cancellationToken);
        // When the target object is missing, the stored ETag is dropped so the download is
        // unconditional; the source is then never asked with an ETag for data the proxy does not
        // hold.
        if (!pathExists)
        {
            storedETag = null;
        }

        // The download is disposed when the method ends, after its stream has been written to
        // storage.
        using var download = await downloadFunc(key, version, storedETag, null, cancellationToken, false);
        // A null download ends this part with no write and no ETag.
        if (download is null)
        {
            return (false, null);
        }

        // Browse data is taken only from metadata downloads, and only when a repository extractor
        // was supplied; content downloads skip this block.
        if (_extractBrowseDataFromRepo is not null && download is RepositoryMetadataDownload)
        {
            metadataDownload = download as RepositoryMetadataDownload;
        }

        if (metadataDownload is not null)
        {
            // Versions of a key build up across all artifacts of the pass.
            if (!_updatedBrowseData.TryGetValue(key, out var versions))
            {
                versions = [];
                _updatedBrowseData.Add(key, versions);
            }

            // Extracting browse data from the metadata
            var browseData = _extractBrowseDataFromRepo!(key, version, metadataDownload);
            versions.Add(browseData);
        }

        // The object is overwritten whether it existed or not.
        await _proxyStorage.CreateObjectAsync(path, download.OpenStream(), cancellationToken);

        // added is true only when the object did not exist before this write.
        return (!pathExists, download.ETag);
    }

    private async Task<string?> GetStoredETagAsync(
        TKey key,
        TVersion version,
        State state,
        CancellationToken cancellationToken)
    {
        try
        {
            var path = _mapping.GetETagPath(key, version);
            // Checking the snapshot first avoids a storage read for artifacts that have no ETag
            // object.
            if (!state.ProxyStorageKeys!.Contains(path))
            {
                return null;
            }
            var result = await ProxyRepositoryBase<TKey, TVersion, TArtifactBrowseData>
                .GetStringOrThrowAsync(_proxyStorage, path, cancellationToken);
            return result;
        }
        catch (StorageNoSuchKeyException)
        {
            return null;
        }
    }

    private void DeleteMissingArtifactsAndFinish(State state, CancellationTokenSource cts)
    {
        // Runs as a fire-and-forget subscription whose handle is discarded. Storage objects are
        // walked one at a time, with the same disposal check as the source walk.
        _ = _proxyStorage
            .EnumerateObjects()
            .TakeUntil(_ =>
            {
                var disposed = _disposedFunc();
                if (disposed || cts.Token.IsCancellationRequested)
                {
                    cts.Cancel();
                }
                return disposed;
            })
            .Select(storageKey =>
            {
                // Storage keys the mapping cannot resolve give a null id and are filtered out
                // next, so only artifact objects are considered for deletion.
                var artifactId = _mapping.GetArtifactId(storageKey);

                return (artifactId, storageKey);
            })
            .Where(t => t.artifactId is not null)
            .Select(t => Observable.FromAsync(
                () => MaybeDeleteMissingArtifactAsync(t.artifactId!, t.storageKey, state.Result, cts.Token)))
            .Concat()
            .Finally(() =>
            {
                // Unchanged artifacts alone do not count. The cache trigger is rewritten only when
                // something was added, changed or deleted, while the browse data step below always
                // runs.
                var changesOccured =
                    state.Result.AddedArtifacts.Any()
                    || state.Result.ChangedArtifacts.Any()
                    || state.Result.DeletedArtifacts.Any();

                if (changesOccured)
                {
                    try
                    {
                        // The cache trigger is rewritten before the browse data file
                        // because we want the cache to miss eventhough we already have the new browse data in memory.
                        var cacheTriggerPayload = BitConverter.GetBytes(_sourceRepository.Environment.Scheduler.Now.Ticks);
                        using var cacheTriggerStream = new MemoryStream(cacheTriggerPayload);
                        // Wait() blocks because Finally takes a synchronous action; a failure
                        // surfaces wrapped and is recorded instead of thrown.
                        _proxyStorage
                            .CreateObjectAsync(
                                "__CacheTrigger",
                                cacheTriggerStream,
                                default)
                            .Wait();
                    }
                    catch (Exception ex)
                    {
                        state.Result.Exceptions.Add(
                            new InvalidOperationException(
                                "Error during the update of the cache trigger: " + ex.GetDetailedMessage(),
                                ex));
                    }
                }
                try
                {
                    // This runs even with no changes, so a missing or unreadable index still gets
                    // rebuilt.
                    UpdateOrCreateBrowseDataObjectAsync(state.Result, changesOccured).Wait();
                }
                catch (Exception ex)
                {
                    state.Result.Exceptions.Add(
                        new InvalidOperationException(
                            "Error during the update of the browse data: " + ex.GetDetailedMessage(),
                            ex));
                }

                // Reset before publishing, so subscribers see the updater as idle.
                _updating = false;
                _whenUpdatedSubject.OnNext(state.Result);
                // Clearing after OnNext gives each pass empty browse data to start with.
                _updatedBrowseData.Clear();
            })
            .Subscribe();
    }

    private async Task MaybeDeleteMissingArtifactAsync(
        ArtifactId<TKey, TVersion> artifact,
        string storageKey,
        ProxyRepositoryUpdateResult<TKey, TVersion> result,
        CancellationToken cancellationToken)
    {
        // The artifact is contained in one of the other lists, therefore the package should not be deleted.
        if (result.AddedArtifacts.Contains(artifact) 
            || result.ChangedArtifacts.Contains(artifact) 
            || result.UnchangedArtifacts.Contains(artifact))
        {
            return;
        }

        try
        {
            // Existence is judged with the handler's VersionComparer rather than equality, and the
            // lookup does not use the cancellation token.
            var otherMatchingVersions = await _sourceRepository
                .GetVersionsAsync(artifact.Key, cancellationToken: default);

            var isExistingInSource = otherMatchingVersions
                .FirstOrDefault(p => _sourceRepository.ArtifactHandler.VersionComparer.Compare(p.Version, artifact.Version) == 0)
                is not null;
                
            if (!isExistingInSource)
            {
                // Only this storage object is deleted; the artifact's other objects are handled
                // when the walk reaches them.
                await _proxyStorage.DeleteObjectAsync(storageKey, cancellationToken);
                result.DeletedArtifacts.Add(artifact);
            }
            else
            {
                // Recording the artifact as unchanged makes its later storage objects return early
                // at the check above.
                result.UnchangedArtifacts.Add(artifact);
            }
        }
        catch
        {
            // In case deletion fails, let's just continue with the next package.
        }
    }

    private async Task UpdateOrCreateBrowseDataObjectAsync(ProxyRepositoryUpdateResult<TKey, TVersion> updateResult, bool anyChanges)
    {
        // A missing index, or one that deserializes to null or fails as JSON, is rebuilt from
        // storage. A readable index with changes is updated incrementally. A readable index
        // without changes leaves this list null, and nothing is written.
        List<ArtifactBrowseDataCollectionWithSameKey<TKey, TVersion, TArtifactBrowseData>>? newBrowseDataList = null;

        var exists = await _proxyStorage
            .ExistsObjectAsync("__BrowseData", cancellationToken: default);

        if (!exists)
        {
            newBrowseDataList = await CreateBrowseDataFromProxyStorageAsync();
        }
        else
        {
            // The content is disposed when the else block ends.
            using var content = await _proxyStorage
                .GetObjectContentAsync("__BrowseData", cancellationToken: default);

            try
            {
                var currentBrowseDataList = ArtifactBrowseDataHelper
                    .Deserialize<TKey, TVersion, TArtifactBrowseData>(content.Stream, _jsonConverters);

                if (currentBrowseDataList is null)
                {
                    newBrowseDataList = await CreateBrowseDataFromProxyStorageAsync();
                }
                else if (anyChanges)
                {
                    newBrowseDataList = CreateUpdatedBrowseData(currentBrowseDataList, updateResult);
                }
            }
            catch (JsonException)
            {
                newBrowseDataList = await CreateBrowseDataFromProxyStorageAsync();
            }
        }

        if (newBrowseDataList is not null)
        {
            using var stream = ArtifactBrowseDataHelper.Serialize<TKey, TVersion, TArtifactBrowseData>(newBrowseDataList, _jsonConverters);
            // The whole index is serialized and overwrites the existing object.
            await _proxyStorage.CreateObjectAsync("__BrowseData", stream, cancellationToken: default);
        }
    }

    private List<ArtifactBrowseDataCollectionWithSameKey<TKey, TVersion, TArtifactBrowseData>> CreateUpdatedBrowseData(
        List<ArtifactBrowseDataCollectionWithSameKey<TKey, TVersion, TArtifactBrowseData>> currentBrowseDataList,
        ProxyRepositoryUpdateResult<TKey, TVersion> updateResult)
    {
        // Dictionary of the keys with their version collections of the deserialized and currently stored browse data object
        var currentBrowseDataDict = currentBrowseDataList.ToDictionary(i => i.Key, _keyEqualityComparer);

        // Adding new packages if they are not already included
        foreach (var artifact in updateResult.AddedArtifacts)
        {
            // Added artifacts go into the existing group for their key, or into a new group
            // appended to the list, so the input list is changed in place before the rebuild
            // below.
            if (!currentBrowseDataDict.TryGetValue(artifact.Key, out var currentVersionDataColl))
            {
                currentVersionDataColl = new ArtifactBrowseDataCollectionWithSameKey<TKey, TVersion, TArtifactBrowseData>
                {
                    Key = artifact.Key,
                    Collection = []
                };
                currentBrowseDataDict.Add(currentVersionDataColl.Key, currentVersionDataColl);
                currentBrowseDataList.Add(currentVersionDataColl);
            }
            // The item comes from this pass's metadata downloads; it is default when none was
            // captured for that key and version.
            var updatedBrowseData = GetUpdatedBrowseData(artifact.Key, artifact.Version);
            currentVersionDataColl.Collection.Add(updatedBrowseData);
        }

        // Updating or deleting packages/versions
        var updatedBrowseDataList = currentBrowseDataList
            .Select(collWithSameKey =>
            {
                var updatedVersions = collWithSameKey.Collection
                    .Select<TArtifactBrowseData, TArtifactBrowseData>(item =>
                    {
                        // Deleted items become null and changed items are replaced by fresh data;
                        // an item in both sets ends up replaced, because the changed check runs
                        // last. Membership uses the result sets' artifact comparer.
                        TArtifactBrowseData? updatedItem = item;

                        if (updateResult.DeletedArtifacts.Contains(item))
                        {
                            updatedItem = null;
                        }
                        if (updateResult.ChangedArtifacts.Contains(item))
                        {
                            updatedItem = GetUpdatedBrowseData(item.Key, item.Version);
                        }

                        return updatedItem;
                    })
                    .Where(item => item is not null)
                    .Cast<TArtifactBrowseData>()
                    .ToList();

                return new ArtifactBrowseDataCollectionWithSameKey<TKey, TVersion, TArtifactBrowseData>
                {
                    Key = collWithSameKey.Key,
                    Collection = updatedVersions
                };
            })
            .Where(collWithSameKey => collWithSameKey.Collection.Count > 0)
            .ToList();

        return updatedBrowseDataList;
    }

    private async Task<List<ArtifactBrowseDataCollectionWithSameKey<TKey, TVersion, TArtifactBrowseData>>> CreateBrowseDataFromProxyStorageAsync()
    {
        // A local source, cancelled only on disposal and linked to no caller token.
        var cts = new CancellationTokenSource();

        var listOfBrowseData = await _proxyStorage
            .EnumerateObjects()
            .TakeUntil(_ =>
            {
                var disposed = _disposedFunc();
                if (disposed)
                {
                    cts.Cancel();
                }
                return disposed;
            })
            .Select(storageKey => _mapping.GetArtifactId(storageKey))
            .Where(artifactId => artifactId is not null)
            .Distinct(_artifactEqualityComparer)
            .Select(artifactId => Observable.FromAsync(() => ExtractBrowseData(artifactId!, cts)))
            .Concat()
            .FromObservableAsync();

        // Building the list of browse data with same key
        var dict = new Dictionary<TKey, ArtifactBrowseDataCollectionWithSameKey<TKey, TVersion, TArtifactBrowseData>>(_keyEqualityComparer);
        // Groups the extracted items by the key comparer, skipping null items.
        foreach (var browseData in listOfBrowseData)
        {
            if (browseData is null)
            {
                continue;
            }
            if (!dict.TryGetValue(browseData.Key, out var collWithSameKey))
            {
                collWithSameKey = new ArtifactBrowseDataCollectionWithSameKey<TKey, TVersion, TArtifactBrowseData>
                {
                    Key = browseData.Key,
                    Collection = []
                };
                dict.Add(browseData.Key, collWithSameKey);
            }
            collWithSameKey.Collection.Add(browseData);
        }
        return [.. dict.Values];
    }

    private async Task<TArtifactBrowseData> ExtractBrowseData(ArtifactId<TKey, TVersion> artifactId, CancellationTokenSource cts)
    {
        var metadataPath = _mapping.GetMetadataPath(artifactId.Key, artifactId.Version);
        // An exception here propagates out of the rebuild and is caught and recorded in the final
        // step of DeleteMissingArtifactsAndFinish.
        using var objectContent = await _proxyStorage.GetObjectContentAsync(metadataPath, cancellationToken: cts.Token);
        return _extractBrowseDataFromStorage(artifactId.Key, artifactId.Version, objectContent);
    }

    private TArtifactBrowseData? GetUpdatedBrowseData(TKey key, TVersion version)
    {
        // Matches the key with the key comparer and then the version with its own Equals, not the
        // repository's VersionComparer; returns default when this pass captured nothing for that
        // key and version.
        if (_updatedBrowseData.TryGetValue(key, out var collWithSameKey))
        {
            return collWithSameKey.FirstOrDefault(item => item.Version.Equals(version));
        }
        return default;
    }


    /// <summary>
    /// Per-pass holder that the source walk and the deletion walk share through closures.
    /// </summary>
    private class State
    {
        public ProxyRepositoryUpdateResult<TKey, TVersion> Result { get; set; } = null!;

        /// <summary>
        /// Null until the first artifact pull lists storage.
        /// </summary>
        public HashSet<string>? ProxyStorageKeys { get; set; }
    }
}
