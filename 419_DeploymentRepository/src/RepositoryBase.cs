using Deployment.Repository.Internal;
using Deployment.Storage;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Deployment.Repository;

// This is one of the places where the generic type parameters (TKey and TVersion) are necessary
// ("designed for genericity over support for variance").
// For example the GetAllVersionsAsync() method must return an IObservable<> with the same type parameter that was passed to its own class, so that reactive programming is possible.
public abstract class RepositoryBase<TKey, TVersion> : IRepository<TKey, TVersion>
{
    private IArtifactHandler<TKey, TVersion>? _artifactHandler;
    private readonly bool _constructedByConfiguration;

    protected RepositoryBase(IEnvironment environment, bool isInitializedSelf)
    {
        Environment = environment ?? throw new ArgumentNullException(nameof(environment));
        _constructedByConfiguration = isInitializedSelf;
    }

    /// <summary>
    /// Child repositories and storages are disposed first to last, children before storages, and
    /// only for configuration-built instances.
    /// </summary>
    public virtual async ValueTask DisposeAsync()
    {
        // Cascade dispose to child repositories and storages, but only if
        // this repository was constructed by configuration (not for derived repositories!)
        if (_constructedByConfiguration)
        {
            foreach (IRepository<TKey, TVersion> repository in GetAssociatedRepositories())
            {
                await repository.DisposeAsync();
            }
            foreach (IStorage storage in GetAssociatedStorages())
            {
                await storage.DisposeAsync();
            }
        }
    }

    #region IRepository

    public abstract string Name { get; }
    public abstract bool IsPublic { get; }

    // Do not implement this using async methods, because the documentation for IRepositoryCollection.GetRepositoryAsync() says:
    // "The caller must verify that the repository is initialized by calling the IsInitialized method.
    // This method does not ensure that the repository is initialized."
    // That means the collection will call this method on repositories that are NOT yet initialized!
    public abstract IObservable<TKey> EnumerateKeys();
    public abstract IObservable<ArtifactId<TKey, TVersion>> EnumerateVersions(TKey key);
    public abstract Task<RepositoryContentDownload> GetContentAsync(TKey key, TVersion version, string etag = null!, IProgress<RepositoryProgressInfo>? progress = null, CancellationToken cancellationToken = default, bool allowRedirection = false);
    public abstract Task<RepositoryMetadataDownload> GetMetadataAsync(TKey key, TVersion version, string etag = null!, IProgress<RepositoryProgressInfo>? progress = null, CancellationToken cancellationToken = default, bool allowRedirection = false);
    public abstract Task<RepositoryBrowseDataDownload> GetBrowseDataAsync(string etag = null!, IProgress<RepositoryProgressInfo>? progress = null, CancellationToken cancellationToken = default, bool allowRedirection = false);
    public abstract IEnumerable<IStorage> GetAssociatedStorages();
    public abstract IEnumerable<IRepository<TKey, TVersion>> GetAssociatedRepositories();
    #endregion

    protected abstract IArtifactHandler<TKey, TVersion> CreateArtifactHandler(IEnvironment environment);
    public IArtifactHandler<TKey, TVersion> ArtifactHandler
    {
        get
        {
            // Created lazily on first access and then reused; concurrent first calls may each
            // create one.
            _artifactHandler ??= CreateArtifactHandler(Environment);

            return _artifactHandler;
        }
    }

    protected abstract List<ArtifactBrowseDataCollectionWithSameKey<TKey, TVersion, ArtifactBrowseData<TKey, TVersion>>> ExtractBrowseData(RepositoryBrowseDataDownload download);

    public IEnvironment Environment { get; }

    protected class ConstructionInfo<TDownload> where TDownload : RepositoryDownloadBase
    {
        public Func<Stream, string, IFileSystem, AsyncContext, Task<TDownload>> DownloadFromStreamCtor { get; set; } = null!;
        public Func<Uri, string, IFileSystem, TDownload> DownloadFromUriCtor { get; set; } = null!;
        public bool AllowRedirection { get; set; }
    }

    #region Helper methods

    /// <summary>
    /// With combined set, walks this repository and all associated repositories breadth-first,
    /// adding every uninitialized one to waitingFor.
    /// </summary>
    public bool IsInitialized(ICollection<IRepository<TKey, TVersion>>? waitingFor = null, bool combined = true)
    {
        if (!combined)
        {
            // waitingFor only records repositories not yet initialized; a null collection simply
            // skips recording.
            if (!IsInitializedSelf && waitingFor != null)
                waitingFor.Add(this);

            return IsInitializedSelf;
        }
        else
        {
            bool result = true;
            Queue<IRepository<TKey, TVersion>> repositories = new();
            repositories.Enqueue(this);
            // The queue has no visited set, so a repository reached by two paths is checked and
            // recorded twice, and a cycle never ends.
            while (repositories.Any())
            {
                IRepository<TKey, TVersion> repository = repositories.Dequeue();
                bool initialized = repository.IsInitialized(waitingFor, false);
                if (!initialized)
                    result = false;

                // Children are enqueued even when the parent is not initialized, so one call
                // gathers every repository still pending.
                foreach (IRepository<TKey, TVersion> child in repository.GetAssociatedRepositories())
                    repositories.Enqueue(child);
            }

            return result;
        }
    }

    protected abstract bool IsInitializedSelf { get; }

    protected async Task<TDownload> GetDownloadFromStreamOrUriAsync<TDownload>(string downloadPath, string? storedETag, ConstructionInfo<TDownload> constructionInfo, AsyncContext ctx, IStorage storage) where TDownload : RepositoryDownloadBase
    {
        TDownload download;
        // A link is returned only when the caller allows redirection and the storage can give
        // direct links; otherwise the content is streamed.
        if (constructionInfo.AllowRedirection && storage.SupportsDirectDownloads)
        {
            Uri requestUri = await storage.GetDirectDownloadUriAsync(downloadPath, null, ctx.CancellationToken);
            download = constructionInfo.DownloadFromUriCtor(requestUri, storedETag!, Environment.FileSystem);
        }
        else
        {
            StorageObjectContent soc = await storage.GetObjectContentAsync(downloadPath, null, ctx.CancellationToken);
            download = await constructionInfo.DownloadFromStreamCtor(soc.Stream, storedETag!, Environment.FileSystem, ctx);
        }

        return download;
    }

    #endregion
}
