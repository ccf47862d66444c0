/*
 * Declares a named artifact repository. Keys and their versions are enumerated as observables.
 * Metadata, content and browse data are downloaded asynchronously, each with an optional etag,
 * progress reporting, cancellation and redirection. The artifact handler it exposes supplies the
 * comparers that the update watcher and baseline use to match keys and versions.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Deployment.Common;

namespace Deployment.Repository;

/// <summary>
/// Units in which repository progress can be measured: a file count, a byte count, or a byte
/// percentage.
/// </summary>
public enum RepositoryProgressUnit
{
    File,
    Bytes,
    BytePercent
}

public interface IRepository<TKey, TVersion> : IAsyncDisposable
{
    string Name { get; }
    bool IsPublic { get; }
    bool IsInitialized(ICollection<IRepository<TKey, TVersion>>? waitingFor = null, bool combined = true);

    IObservable<TKey> EnumerateKeys();
    IObservable<ArtifactId<TKey, TVersion>> EnumerateVersions(TKey key);

    Task<RepositoryMetadataDownload> GetMetadataAsync(TKey key, TVersion version, string? etag = null, IProgress<RepositoryProgressInfo>? progress = null, CancellationToken cancellationToken = default, bool allowRedirection = false);
    Task<RepositoryContentDownload> GetContentAsync(TKey key, TVersion version, string? etag = null, IProgress<RepositoryProgressInfo>? progress = null, CancellationToken cancellationToken = default, bool allowRedirection = false);
    Task<RepositoryBrowseDataDownload> GetBrowseDataAsync(string? etag = null, IProgress<RepositoryProgressInfo>? progress = null, CancellationToken cancellationToken = default, bool allowRedirection = false);

    IArtifactHandler<TKey, TVersion> ArtifactHandler { get; }
    IEnvironment Environment { get; }
    IEnumerable<Storage.IStorage> GetAssociatedStorages();
    IEnumerable<IRepository<TKey, TVersion>> GetAssociatedRepositories();
}
