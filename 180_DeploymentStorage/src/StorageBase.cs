/*
 * Implements IStorage so that each public operation first checks the lifecycle state and then
 * hands its arguments to a protected abstract Do* method that the subclass supplies. The state is
 * two flags: IsInitialized, set once by InitializeAsync, and IsDisposed, set after DoDisposeAsync
 * completes. Callers must call InitializeAsync once, then use the operations, then call
 * DisposeAsync. An operation called before initialization throws InvalidOperationException, and
 * one called after disposal throws ObjectDisposedException.
 */
using System.Diagnostics.CodeAnalysis;
using System.Reactive;

namespace Deployment.Storage;

public abstract class StorageBase : IStorage
{
    public bool IsInitialized { get; private set; }
    public bool IsDisposed { get; private set; }
    public abstract bool IsReadOnly { get; }
    public abstract bool SupportsDirectDownloads { get; }

    /// <summary>
    /// Only this instance's state is checked here. The state of destinationStorage is left to
    /// DoCopyObjectAsync.
    /// </summary>
    public Task CopyObjectAsync(string sourceKey, IStorage destinationStorage, string destinationKey, CancellationToken cancellationToken = default)
    {
        AssertOperationalState();
        return DoCopyObjectAsync(sourceKey, destinationStorage, destinationKey, cancellationToken);
    }

    public Task CreateObjectAsync(string key, Stream stream, CancellationToken cancellationToken = default)
    {
        AssertOperationalState();
        return DoCreateObjectAsync(key, stream, cancellationToken);
    }

    public Task DeleteObjectAsync(string key, CancellationToken cancellationToken = default)
    {
        AssertOperationalState();
        return DoDeleteObjectAsync(key, cancellationToken);
    }

    public Task DeleteObjectsAsync(IEnumerable<string> keys, CancellationToken cancellationToken = default)
    {
        AssertOperationalState();
        return DoDeleteObjectsAsync(keys, cancellationToken);
    }

    /// <summary>
    /// Disposing a storage that was never initialized throws instead of doing nothing. Once a
    /// disposal has completed, later calls skip DoDisposeAsync.
    /// </summary>
    public ValueTask DisposeAsync()
    {
        if (!IsInitialized)
            throw new InvalidOperationException("This storage has not been initialized yet.");
        return new ValueTask(AsyncDisposeAsync());
    }

    /// <summary>
    /// IsDisposed is set only after DoDisposeAsync returns, so if it throws, the flag stays false
    /// and a later DisposeAsync runs it again.
    /// </summary>
    private async Task AsyncDisposeAsync()
    {
        if (!IsDisposed)
        {
            await DoDisposeAsync();
            IsDisposed = true;
        }
    }

    /// <summary>
    /// The state check runs when this method is called, not when the returned observable is
    /// subscribed.
    /// </summary>
    public IObservable<string> EnumerateObjects(string prefix = "")
    {
        AssertOperationalState();
        return DoEnumerateObjects(prefix);
    }

    public Task<bool> ExistsObjectAsync(string key, CancellationToken cancellationToken = default)
    {
        AssertOperationalState();
        return DoesExistObjectAsync(key, cancellationToken);
    }

    public Task<Uri?> GetDirectDownloadUriAsync(string key, string? ifETagMismatch = null, CancellationToken cancellationToken = default)
    {
        AssertOperationalState();
        return DoGetDirectDownloadUriAsync(key, ifETagMismatch, cancellationToken);
    }

    public Task<StorageObjectContent> GetObjectContentAsync(string key, string? ifETagMismatch = null, CancellationToken cancellationToken = default)
    {
        AssertOperationalState();
        return DoGetObjectContentAsync(key, ifETagMismatch, cancellationToken);
    }

    public Task<StorageObjectMetadata> GetObjectMetadataAsync(string key, CancellationToken cancellationToken = default)
    {
        AssertOperationalState();
        return DoGetObjectMetadataAsync(key, cancellationToken);
    }

    /// <summary>
    /// IsInitialized is set before DoInitializeAsync runs and whether or not it succeeds, so a
    /// second call on the same instance throws even after a failed first attempt.
    /// </summary>
    public Task InitializeAsync(CancellationToken cancellationToken = default)
    {
        if (IsDisposed)
            throw new ObjectDisposedException("This storage has already been disposed.");
        if (IsInitialized)
            throw new InvalidOperationException("This storage has already been initialized yet.");
        IsInitialized = true;
        return DoInitializeAsync(cancellationToken);
    }

    #region Internals

    /// <summary>
    /// Disposal is checked first because IsInitialized stays true after disposal. A disposed
    /// storage therefore reports ObjectDisposedException.
    /// </summary>
    private void AssertOperationalState()
    {
        if (IsDisposed)
            throw new ObjectDisposedException("This storage has already been disposed.");
        if (!IsInitialized)
            throw new InvalidOperationException("This storage has not been initialized yet.");
    }

    #endregion

    #region Methods to be overridden

    /// <summary>
    /// Subclasses receive arguments exactly as the caller passed them, because the base class
    /// checks only state and not keys or streams.
    /// </summary>
    protected abstract Task DoCopyObjectAsync(string sourceKey, IStorage destinationStorage, string destinationKey, CancellationToken cancellationToken);
    protected abstract Task DoCreateObjectAsync(string key, Stream stream, CancellationToken cancellationToken);
    protected abstract Task DoDeleteObjectAsync(string key, CancellationToken cancellationToken);
    protected abstract Task DoDeleteObjectsAsync(IEnumerable<string> keys, CancellationToken cancellationToken);
    protected abstract Task DoDisposeAsync();
    protected abstract IObservable<string> DoEnumerateObjects(string prefix);
    protected abstract Task<bool> DoesExistObjectAsync(string key, CancellationToken cancellationToken);
    protected abstract Task<Uri?> DoGetDirectDownloadUriAsync(string key, string? ifETagMismatch, CancellationToken cancellationToken);
    protected abstract Task<StorageObjectContent> DoGetObjectContentAsync(string key, string? ifETagMismatch, CancellationToken cancellationToken);
    protected abstract Task<StorageObjectMetadata> DoGetObjectMetadataAsync(string key, CancellationToken cancellationToken);
    protected abstract Task DoInitializeAsync(CancellationToken cancellationToken);

    #endregion
}
