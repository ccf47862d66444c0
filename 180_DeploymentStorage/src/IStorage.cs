namespace Deployment.Storage;

/// <summary>
/// Contract for an object store: keys are strings with "/" as the directory delimiter.
/// Implementations built on StorageBase throw unless initialized and not disposed.
/// </summary>
public interface IStorage : IAsyncDisposable
{
    /// <summary>
    /// Initializes the storage. This must be called before any other method is called.
    /// </summary>
    /// <param name="cancellationToken">Cancellation.</param>
    /// <returns>Task.</returns>
    Task InitializeAsync(CancellationToken cancellationToken = default);

    #region Common storage

    /// <summary>
    /// Enumerates all objects that share a given prefix.
    /// </summary>
    /// <param name="prefix">Prefix.</param>
    /// <returns>Observable sequence of object keys.</returns>
    IObservable<string> EnumerateObjects(string prefix = "");

    /// <summary>
    /// Checks whether the referenced object exists in storage.
    /// </summary>
    /// <param name="key">Key.</param>
    /// <param name="cancellationToken">Cancellation.</param>
    /// <returns>Task.</returns>
    Task<bool> ExistsObjectAsync(string key, CancellationToken cancellationToken = default);

    /// <summary>
    /// Retrieves the specified object's meta data.
    /// </summary>
    /// <param name="key">Key.</param>
    /// <param name="cancellationToken">Cancellation.</param>
    /// <returns>Task.</returns>
    Task<StorageObjectMetadata> GetObjectMetadataAsync(
        string key,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Retrieves the specified object's content and meta data.
    /// </summary>
    /// <param name="key">Key.</param>
    /// <param name="ifETagMismatch">If the object's ETag does not match this value, return content. Otherwise, return empty content.</param>
    /// <param name="cancellationToken">Cancellation.</param>
    /// <returns>Task.</returns>
    Task<StorageObjectContent> GetObjectContentAsync(
        string key,
        string? ifETagMismatch = null,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Copies an object in storage to a different storage.
    /// </summary>
    /// <param name="sourceKey">Source key.</param>
    /// <param name="destinationStorage">Destination storage.</param>
    /// <param name="destinationKey">Destination key.</param>
    /// <param name="cancellationToken">Cancellation.</param>
    /// <returns>Task.</returns>
    Task CopyObjectAsync(
        string sourceKey,
        IStorage destinationStorage,
        string destinationKey,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Deletes an object  from storage.
    /// </summary>
    /// <param name="key">Key.</param>
    /// <param name="cancellationToken">Cancellation.</param>
    /// <returns>Task.</returns>
    Task DeleteObjectAsync(string key, CancellationToken cancellationToken = default);

    /// <summary>
    /// Deletes multiple objects from storage.
    /// </summary>
    /// <param name="keys">Keys.</param>
    /// <param name="cancellationToken">Cancellation.</param>
    /// <returns>Task.</returns>
    Task DeleteObjectsAsync(IEnumerable<string> keys, CancellationToken cancellationToken = default);

    /// <summary>
    /// Creates an object in storage.
    /// </summary>
    /// <param name="key">Key.</param>
    /// <param name="stream">Content stream.</param>
    /// <param name="cancellationToken">Cancellation.</param>
    /// <returns>Task.</returns>
    Task CreateObjectAsync(
        string key,
        Stream stream,
        CancellationToken cancellationToken = default);

    #endregion

    #region Capabilities

    /// <summary>
    /// Checks whether the storage is read-only.
    /// </summary>
    bool IsReadOnly { get; }

    /// <summary>
    /// Checks whether the storage implementation supports issuing direct download links.
    /// </summary>
    bool SupportsDirectDownloads { get; }

    /// <summary>
    /// Retrieves a direct download URL for the specified object.
    /// </summary>
    /// <param name="key">Key.</param>
    /// <param name="ifETagMismatch">If the object's ETag does not match this value, return a download link.</param>
    /// <param name="cancellationToken">Cancellation.</param>
    /// <returns>Direct download URL.</returns>
    Task<Uri?> GetDirectDownloadUriAsync(
        string key,
        string? ifETagMismatch = null,
        CancellationToken cancellationToken = default);

    #endregion

    #region State

    /// <summary>
    /// Checks whether the storage is initialized.
    /// </summary>
    bool IsInitialized { get; }

    /// <summary>
    /// Checks whether the storage is disposed.
    /// </summary>
    bool IsDisposed { get; }

    #endregion
}
