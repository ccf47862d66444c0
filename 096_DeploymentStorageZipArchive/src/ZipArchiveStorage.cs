using Deployment.Common;
using Microsoft.Extensions.Logging.Abstractions;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.IO.Compression;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;

namespace Deployment.Storage.ZipArchive;

/// <summary>
/// Provides read access to the contents of a ZIP archive using IStorage.
/// </summary>
public sealed class ZipArchiveStorage : IStorage, IAsyncDisposable
{
    private readonly System.IO.Compression.ZipArchive _archive;
    private readonly IFileSystem _fileSystem;
    private readonly object _lock = new();

    /// <summary>
    /// Initializes a new instance of the <see cref="ZipArchiveStorage"/> class.
    /// </summary>
    /// <param name="stream">The <see cref="Stream"/> containing the ZIP archive.</param>
    /// <param name="leaveOpen"><c>true</c> if the target stream should be left open when disposing this instance; otherwise, <c>false</c>.</param>
    /// <param name="fileSystem">The <see cref="IFileSystem"/> to create temporary streams with.</param>
    public ZipArchiveStorage(Stream stream, bool leaveOpen, IFileSystem fileSystem)
    {
        if (stream is null)
            throw new ArgumentNullException(nameof(stream));

        // The archive is opened read-only, so entries can be read and enumerated but never
        // written.
        _archive = new(stream, ZipArchiveMode.Read, leaveOpen);
        _fileSystem = fileSystem ?? throw new ArgumentNullException(nameof(fileSystem));
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ZipArchiveStorage"/> class.
    /// </summary>
    /// <param name="configuration">The <see cref="ZipArchiveStorageConfiguration"/> containing configuration settings.</param>
    /// <param name="fileSystem">The <see cref="IFileSystem"/> to create temporary streams with.</param>
    public ZipArchiveStorage(ZipArchiveStorageConfiguration configuration, IFileSystem fileSystem)
    {
        if (configuration is null)
            throw new ArgumentNullException(nameof(configuration));
        if (configuration.Path is null)
            throw new ArgumentException("Path must be specified.", nameof(configuration));

        _fileSystem = fileSystem ?? throw new ArgumentNullException(nameof(fileSystem));
        // The path is opened through the real file system rather than the injected one, which is
        // used only for temporary streams.
        var stream = File.OpenRead(configuration.Path);
        try
        {
            // If the archive header cannot be parsed, the stream opened just above has no other
            // owner, so it is disposed here before the exception is rethrown.
            _archive = new(stream, ZipArchiveMode.Read, leaveOpen: false);
        }
        catch
        {
            stream.Dispose();
            throw;
        }
    }

    /// <summary>
    /// Copies an object within the storage, or to a different compatible storage.
    /// </summary>
    /// <param name="sourceKey">The key of the existing object to copy.</param>
    /// <param name="destinationStorage">The <see cref="IStorage"/> containing the destination object.</param>
    /// <param name="destinationKey">The key of the object to copy to.</param>
    /// <param name="cancellationToken">A cancellation token used to indicate when the operation should be canceled.</param>
    /// <returns>A <see cref="Task"/> representing the asynchronous operation.</returns>
    /// <remarks>The data is read from this instance and then uploaded to the destination.</remarks>
    public Task CopyObjectAsync(string sourceKey, IStorage destinationStorage, string destinationKey, CancellationToken cancellationToken = default)
    {
        // Checked eagerly so a null destination throws at the call rather than inside the returned
        // task.
        if (destinationStorage is null)
            throw new ArgumentNullException(nameof(destinationStorage));

        return DoCopyObjectAsync(sourceKey, destinationStorage, destinationKey, cancellationToken);
    }

    private async Task DoCopyObjectAsync(string sourceKey, IStorage destinationStorage, string destinationKey, CancellationToken cancellationToken)
    {
        // The content is read into a temporary stream and disposed once the destination has
        // consumed it; the cancellation token is not passed to the read.
        using var content = await GetObjectContentAsync(sourceKey);
        await destinationStorage.CreateObjectAsync(destinationKey, content.Stream, cancellationToken);
    }

    /// <summary>
    /// Creates an object within the storage by consuming the bytes of the sequence until the end of the sequence is reached.
    /// </summary>
    /// <param name="key">The key with which to identify the object.</param>
    /// <param name="stream">A <see cref="Stream"/> containing the object data.</param>
    /// <param name="cancellationToken">A cancellation token used to indicate when the operation should be canceled.</param>
    /// <returns>A <see cref="Task"/> representing the asynchronous operation.</returns>
    /// <exception cref="NotSupportedException">This instance of <see cref="IStorage"/> is read-only.</exception>
    public Task CreateObjectAsync(string key, Stream stream, CancellationToken cancellationToken = default)
        => throw new NotSupportedException("This IStorage implementation is read-only.");

    /// <summary>
    /// Deletes an object from the storage.
    /// </summary>
    /// <param name="key">The key to delete.</param>
    /// <param name="cancellationToken">A cancellation token used to indicate when the operation should be canceled.</param>
    /// <returns>A <see cref="Task"/> representing the asynchronous operation.</returns>
    /// <exception cref="NotSupportedException">This instance of <see cref="IStorage"/> is read-only.</exception>
    public Task DeleteObjectAsync(string key, CancellationToken cancellationToken = default)
        => throw new NotSupportedException("This IStorage implementation is read-only.");

    /// <summary>
    /// Deletes objects from the storage.
    /// </summary>
    /// <param name="keys">A sequence of keys to delete.</param>
    /// <param name="cancellationToken">A cancellation token used to indicate when the operation should be canceled.</param>
    /// <returns>A <see cref="Task"/> representing the asynchronous operation.</returns>
    /// <exception cref="NotSupportedException">This instance of <see cref="IStorage"/> is read-only.</exception>
    public Task DeleteObjectsAsync(IEnumerable<string> keys, CancellationToken cancellationToken = default)
        => throw new NotSupportedException("This IStorage implementation is read-only.");

    /// <summary>
    /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
    /// </summary>
    /// <returns>A <see cref="ValueTask"/> representing the asynchronous operation.</returns>
    public ValueTask DisposeAsync()
    {
        _archive?.Dispose();
        return new(Task.CompletedTask);
    }

    /// <summary>
    /// Enumerates objects within the storage.
    /// </summary>
    /// <param name="prefix">The (case sensitive) prefix by which to filter returned objects.</param>
    /// <returns>An <see cref="IObservable{T}"/> representing the sequence enumeration. Each notification will contain the name of a found object.</returns>
    public IObservable<string> EnumerateObjects(string? prefix)
    {
        string[] entries;

        // ZipArchive is not thread-safe, so every access to entries goes through this lock.
        lock (_lock)
        {
            // Names ending in "/" are directory entries and are never reported as objects. The
            // prefix match is ordinal and case-sensitive, and a null prefix returns every file.
            entries = _archive.Entries
                .Select(entry => entry.FullName)
                .Where(key => !key.EndsWith("/"))
                .Where(key => prefix is null || key.StartsWith(prefix))
                .ToArray();
        }

        // The names are copied into an array inside the lock, so subscribers enumerate a snapshot
        // without holding it.
        return entries.ToObservable();
    }

    /// <summary>
    /// Determines whether an object with the specified key exists in the storage.
    /// </summary>
    /// <param name="key">The key to check.</param>
    /// <param name="cancellationToken">A cancellation token used to indicate when the operation should be canceled.</param>
    /// <returns>A <see cref="Task"/> representing the asynchronous operation containing a <see cref="bool"/> that indicates whether an object with the specified key exists.</returns>
    public Task<bool> ExistsObjectAsync(string key, CancellationToken cancellationToken = default)
    {
        // Empty or directory-style keys report false instead of throwing, unlike the metadata
        // lookup.
        if (key is not { Length: > 0 } || key.EndsWith("/"))
        {
            return Task.FromResult(false);
        }

        lock (_lock)
        {
            var exists = _archive.SafeGetEntry(key) is not null;
            return Task.FromResult(exists);
        }
    }

    /// <summary>
    /// Gets the content of an object.
    /// </summary>
    /// <param name="key">The key of the object to retrieve.</param>
    /// <param name="ifETagMismatch">An optional value that determines whether to return the object content. If the <see cref="StorageObjectMetadata.ETag">ETag</see> of the object matches <paramref name="ifETagMismatch"/>, <see cref="StorageObjectContent.Stream"/> will be <see langword="null"/>.</param>
    /// <param name="cancellationToken">A cancellation token used to indicate when the operation should be canceled.</param>
    /// <returns>A <see cref="Task"/> representing the asynchronous operation, containing <see cref="StorageObjectContent"/> of the retrieved object.</returns>
    public async Task<StorageObjectContent> GetObjectContentAsync(string key, string? ifETagMismatch = null, CancellationToken cancellationToken = default)
    {
        // This throws for a missing, empty or directory key, so the entry lookup below is known to
        // succeed.
        var metadata = await GetObjectMetadataAsync(key, cancellationToken);

        // A null ifETagMismatch never matches, because a computed ETag is never null, so content
        // is always returned.
        if (metadata.ETag == ifETagMismatch)
            return new StorageObjectContent(metadata, null);

        lock (_lock)
        {
            // The entry is decompressed and copied while the lock is held, so the returned stream
            // no longer depends on the archive or the lock. The temporary stream keeps up to 1 MiB
            // (1024 * 1024 bytes) before the injected file system is used.
            var entry = _archive.SafeGetEntry(key)!;
            using var sourceStream = entry.Open();
            var destStream = new TemporaryStream(_fileSystem, 1024 * 1024, true);
            sourceStream.CopyTo(destStream);
            // The copy is rewound so the caller reads from the start.
            destStream.Position = 0;
            var result = new StorageObjectContent(metadata, destStream);
            return result;
        }
    }

    /// <summary>
    /// Gets the metadata for an object
    /// </summary>
    /// <param name="key">The key of the object to retrieve.</param>
    /// <param name="cancellationToken">A cancellation token used to indicate when the operation should be canceled.</param>
    /// <returns>A <see cref="Task"/> representing the asynchronous operation, containing <see cref="StorageObjectMetadata"/> of the retrieved object.</returns>
    /// <exception cref="StorageNoSuchKeyException">An object with the specified key does not exist.</exception>
    public async Task<StorageObjectMetadata> GetObjectMetadataAsync(string key, CancellationToken cancellationToken = default)
    {
        ValidateKey(key);

        // A key like "dir" or "dir/" counts as a directory when any file lies under "dir/", and is
        // rejected even if a file named "dir" also exists.
        if (await IsDirectoryAsync(key, cancellationToken))
            throw new StorageInvalidKeyException(nameof(key), "Key refers to a directory.");

        lock (_lock)
        {
            var entry = _archive.SafeGetEntry(key);
            if (entry is null)
                throw new StorageNoSuchKeyException(nameof(key), "Object does not exist.");

            // The ETag is the SHA-256 of the uncompressed content, so reading metadata
            // decompresses the whole entry. That cost is paid again on every call.
            var shaAlgo = SHA256.Create();
            var buffer = new byte[80 * 1024];
            var size = 0L;

            using (var stream = entry.Open())
            {
                shaAlgo.Initialize();

                int bytesReceived;
                // The size is counted from the bytes read rather than taken from the entry header,
                // so it always matches the hashed data.
                while ((bytesReceived = stream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    // Cancellation is checked only between 80 KiB chunks.
                    cancellationToken.ThrowIfCancellationRequested();
                    shaAlgo.TransformBlock(buffer, 0, bytesReceived, null, 0);
                    size += bytesReceived;
                }
                // Finishing with an empty final block completes the hash. An empty entry gives the
                // SHA-256 of zero bytes.
                shaAlgo.TransformFinalBlock([], 0, 0);
            }

            // The ZIP timestamp carries no reliable time zone, so the UTC value depends on how the
            // offset was interpreted when the archive was read.
            var lastModified = entry.LastWriteTime.UtcDateTime;

            // The hash is turned into 64 lowercase hex characters, for example bytes 0xAB 0x01
            // become "ab01".
            var version = BitConverter.ToString(shaAlgo.Hash!)
                .Replace("-", "")
                .ToLowerInvariant();

            return new(size, lastModified, eTag: version);
        }
    }

    /// <summary>
    /// Initializes the storage.
    /// </summary>
    /// <param name="cancellationToken">A cancellation token used to indicate when the operation should be canceled.</param>
    /// <returns>A <see cref="Task"/> representing the asynchronous operation.</returns>
    public Task InitializeAsync(CancellationToken cancellationToken = default)
        => Task.CompletedTask;

    /// <summary>
    /// Gets a value that indicates whether the storage is read-only.
    /// </summary>
    public bool IsReadOnly
        => true;

    /// <summary>
    /// Gets a value that indicates whether the storage supports creating direct downloadable URIs to objects.
    /// </summary>
    public bool SupportsDirectDownloads
        => false;

    /// <summary>
    /// Gets a value that determines whether the storage has already been initialized.
    /// </summary>
    public bool IsInitialized { get; private set; }

    /// <summary>
    /// Gets a value that determines whether the storage instance has been disposed.
    /// </summary>
    public bool IsDisposed { get; private set; }

    private void ValidateKey(string key)
    {
        if (key is null)
            throw new ArgumentNullException(nameof(key));

        if (key.Length is 0)
            throw new ArgumentException($"Key is empty.", nameof(key));
    }

    private Task<bool> IsDirectoryAsync(string key, CancellationToken cancellationToken)
    {
        // Surrounding slashes are trimmed so "a/", "/a" and "a" all test the same "a/" prefix.
        var prefix = key.Trim('/') + "/";
        return EnumerateObjects(prefix).Any().ToTask(cancellationToken);
    }

    public Task<Uri?> GetDirectDownloadUriAsync(string key, string? ifETagMismatch = null, CancellationToken cancellationToken = default)
    {
        throw new NotSupportedException();
    }
}

public class ZipArchiveStorageConfiguration
{
    public string? Path { get; set; }
}
