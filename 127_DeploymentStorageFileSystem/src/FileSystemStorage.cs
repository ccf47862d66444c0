/*
 * Stores objects as files under one root directory, mapping slash-separated keys to relative paths
 * and back. Every key operation resolves its path through GetPathFromKey. Writes also walk the
 * parent chain through ValidatePathForObjectCreation before any directory or file is created.
 * Metadata comes from reading and hashing the whole file, so content reads hash first and then
 * reopen the file. Filesystem exceptions are translated by ExceptionHelper.Wrap into storage
 * exceptions tied to the offending key parameter, and enumeration runs on a background task that
 * pushes keys into an observable.
 */
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO.Abstractions;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Security.Cryptography;
using Deployment.Common;

namespace Deployment.Storage.FileSystem;

public sealed class FileSystemStorage : StorageBase
{
    private readonly IFileSystem _fileSystem;
    private readonly string _rootDirectory;
    private readonly bool _createIfNotExisting;
    private readonly bool _deleteOnDispose;

    public FileSystemStorage(FileSystemStorageConfiguration configuration)
    {
        if (configuration == null)
            throw new ArgumentNullException(nameof(configuration));
        if (configuration.RootDirectory == null)
            throw new ArgumentException("RootDirectory must be specified.", nameof(configuration));

        _fileSystem = configuration.FileSystem ?? new System.IO.Abstractions.FileSystem();
        // Expansion happens before trimming, so a variable whose value ends in a separator does
        // not keep that separator in the root.
        _rootDirectory = Environment.ExpandEnvironmentVariables(configuration.RootDirectory);
        // Trimming trailing separators keeps GetKeyFromPath's +1 offset pointing past exactly one
        // separator. It also keeps the length comparison in ValidatePathForObjectCreation aligned
        // with the root.
        _rootDirectory = _rootDirectory.TrimEnd('/', '\\');
        _createIfNotExisting = configuration.CreateIfNotExisting;
        _deleteOnDispose = configuration.DeleteOnDispose;
    }

    public override bool IsReadOnly => false;

    public override bool SupportsDirectDownloads => false;

    protected override Task DoInitializeAsync(CancellationToken cancellationToken)
    {
        if (_createIfNotExisting)
            _fileSystem.SafeDirectoryCreate(_rootDirectory);
        return Task.CompletedTask;
    }

    protected override Task DoDisposeAsync()
    {
        if (_deleteOnDispose)
            _fileSystem.SafeDirectoryDelete(_rootDirectory);
        return Task.CompletedTask;
    }

    protected override IObservable<string> DoEnumerateObjects(string? prefix)
    {
        string startingPoint = GetStartingPoint(prefix);

        // Each subscription starts its own background walk, and disposing the subscription cancels
        // the token given to Task.Run.
        return Observable.Create<string>(o =>
        {
            var cts = new CancellationTokenSource();
            _ = Task.Run(() =>
            {
                try
                {
                    Enumerate(startingPoint);
                    o.OnCompleted();
                }
                catch (Exception ex)
                {
                    o.OnError(ex);
                }
            }, cts.Token);

            return Disposable.Create(cts.Cancel);

            // Recurses into subdirectories before listing the current directory's files, so keys
            // in deeper directories are emitted before those beside them. The starting point
            // narrows only by whole directory parts, so each key is still filtered by the full
            // prefix; e.g. prefix "a/b/c" starts at root/a/b and emits "a/b/cat.txt" but not
            // "a/b/dog.txt".
            void Enumerate(string directory)
            {
                foreach (string subDirectory in _fileSystem.SafeEnumerateDirectories(directory, "*", SearchOption.TopDirectoryOnly))
                    Enumerate(subDirectory);

                foreach (string file in _fileSystem.SafeEnumerateFiles(directory, "*", SearchOption.TopDirectoryOnly))
                {
                    string key = GetKeyFromPath(file);

                    if (key.StartsWith(prefix ?? ""))
                        o.OnNext(key);
                }
            }
        });
    }

    private string GetStartingPoint(string? prefix)
    {
        // When we already know there'll be no results, start in the right place instead of the root directory

        string startingPoint = _rootDirectory;
        // For "logs/2020/app" the parts are logs, 2020 and app; the last is dropped, giving
        // root/logs/2020. A prefix ending in "/", such as "logs/", leaves an empty last part,
        // giving root/logs, and a prefix without "/" starts at the root.
        if (prefix?.Contains('/') is true)
        {
            string[] prefixWithoutFilePart = prefix.Split('/');
            foreach (string prefixPart in prefixWithoutFilePart.Take(prefixWithoutFilePart.Length - 1))
                startingPoint = _fileSystem.Path.Combine(startingPoint, prefixPart);
        }

        return startingPoint;
    }

    protected override Task<bool> DoesExistObjectAsync(string key, CancellationToken cancellationToken)
    {
        // Empty keys and keys ending in "/" return false here without being passed to key
        // validation.
        if (key == null || key.Length == 0 || key.EndsWith("/"))
            return Task.FromResult(false);

        string path = GetPathFromKey(key, false, nameof(key));

        // Empty directories are impossible to create, so directories are also never considered existing

        bool result = _fileSystem.File.Exists(path);
        return Task.FromResult(result);
    }

    protected override async Task<StorageObjectMetadata> DoGetObjectMetadataAsync(string key, CancellationToken cancellationToken)
    {
        string path = GetPathFromKey(key, false, nameof(key));
        // The directory check comes first so a key naming a directory reports an invalid key
        // instead of whatever opening a directory would throw.
        if (_fileSystem.Directory.Exists(path))
            throw ExceptionHelper.InvalidKey(nameof(key));

        try
        {
            SHA256 shaAlgo = SHA256.Create();
            // The file is streamed in 80 KB chunks through SHA-256 while bytes are counted, so
            // size comes from what was actually read.
            var buffer = new byte[80 * 1024];
            int bytesReceived;
            long size = 0;

            using (Stream stream = _fileSystem.File.OpenRead(path))
            {
                shaAlgo.Initialize();
                while ((bytesReceived = await stream.ReadAsync(buffer.AsMemory(0, buffer.Length), cancellationToken)) > 0)
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    shaAlgo.TransformBlock(buffer, 0, bytesReceived, null, 0);
                    size += bytesReceived;
                }
                // Finishing with an empty final block is what makes shaAlgo.Hash available below.
                shaAlgo.TransformFinalBlock(Array.Empty<byte>(), 0, 0); // We're not able to pass null...
            }

            DateTime lastModified = _fileSystem.File.GetLastWriteTimeUtc(path);
            // The 32-byte hash becomes 64 lowercase hex characters, so identical content yields
            // the same version whatever its name or timestamp.
            string version = BitConverter.ToString(shaAlgo.Hash!).Replace("-", "").ToLowerInvariant();

            return new StorageObjectMetadata(size, lastModified, version);
        }
        catch (Exception ex)
        {
            // With returnDefaultException true, Wrap always returns an exception, which the
            // null-forgiving operator relies on.
            throw ExceptionHelper.Wrap(ex, path, _fileSystem, nameof(key), returnDefaultException: true)!;
        }
    }

    protected override async Task<StorageObjectContent> DoGetObjectContentAsync(string key, string? ifETagMismatch, CancellationToken cancellationToken)
    {
        // Metadata is computed first, which reads and hashes the whole file. If its ETag equals
        // ifETagMismatch, the content carries no stream and the file is not opened again.
        StorageObjectMetadata metadata = await GetObjectMetadataAsync(key, cancellationToken).ConfigureAwait(false);

        if (metadata.ETag == ifETagMismatch)
            return new StorageObjectContent(metadata, null);

        string path = GetPathFromKey(key, false, nameof(key));

        // The opened stream belongs to the returned content; DoCopyObjectAsync disposes that
        // content through a using declaration.
        Stream? stream = _fileSystem.File.OpenRead(path);
        var result = new StorageObjectContent(metadata, stream);
        return result;
    }

    protected override async Task DoCopyObjectAsync(string sourceKey, IStorage destinationStorage, string destinationKey, CancellationToken cancellationToken)
    {
        // Copies within this same instance use a direct file copy, while any other destination
        // receives the source stream through its CreateObjectAsync.
        if (destinationStorage == this)
        {
            CopyObjectInSameRepository(sourceKey, destinationKey);
        }
        else if (destinationStorage != null)
        {
            using StorageObjectContent content = await GetObjectContentAsync(sourceKey, null).ConfigureAwait(false);
            await destinationStorage.CreateObjectAsync(destinationKey, content.Stream!, cancellationToken).ConfigureAwait(false);
        }
        else
        {
            throw new ArgumentNullException(nameof(destinationStorage));
        }
    }

    private void CopyObjectInSameRepository(string sourceKey, string destinationKey)
    {
        // Copying a key onto itself is a no-op, so a file is never copied over itself.
        if (sourceKey == destinationKey)
            return;

        string sourcePath = GetPathFromKey(sourceKey, false, nameof(sourceKey));
        // The destination is resolved with checkDirectoryDelimiters set, as in
        // DoCreateObjectAsync, while the source is resolved as for reads.
        string destinationPath = GetPathFromKey(destinationKey, true, nameof(destinationKey));
        string destinationDirectory = Path.GetDirectoryName(destinationPath)!;

        // Validation runs before SafeDirectoryCreate so a rejected destination leaves no new
        // directories behind.
        ValidatePathForObjectCreation(destinationPath, nameof(destinationKey));

        try
        {
            _fileSystem.SafeDirectoryCreate(destinationDirectory);
            _fileSystem.File.Copy(sourcePath, destinationPath, true);
        }
        catch (Exception ex)
        {
            // The exception is first matched against the source with no fallback. Only when
            // nothing about the source explains it is it attributed to destinationKey, with a
            // generic StorageException as the last resort. A missing source therefore reports
            // StorageNoSuchKeyException for sourceKey.
            throw ExceptionHelper.Wrap(ex, sourcePath, _fileSystem, nameof(sourceKey), false)
                ?? ExceptionHelper.Wrap(ex, destinationPath, _fileSystem, nameof(destinationKey), returnDefaultException: true)!;
        }
    }

    protected override Task DoDeleteObjectAsync(string key, CancellationToken cancellationToken)
    {
        string path = GetPathFromKey(key, false, nameof(key));
        if (_fileSystem.Directory.Exists(path))
            throw ExceptionHelper.InvalidKey(nameof(key));

        try
        {
            _fileSystem.SafeFileDelete(path);
            return Task.CompletedTask;
        }
        catch (Exception ex)
        {
            throw ExceptionHelper.Wrap(ex, path, _fileSystem, nameof(key), returnDefaultException: true)!;
        }
    }

    protected override async Task DoDeleteObjectsAsync(IEnumerable<string> keys, CancellationToken cancellationToken)
    {
        // A null key list deletes nothing. Cancellation is checked between keys and propagates,
        // but a failure deleting one key is swallowed so the remaining keys are still attempted.
        foreach (string key in keys ?? Enumerable.Empty<string>())
        {
            cancellationToken.ThrowIfCancellationRequested();
            try
            {
                await DeleteObjectAsync(key).ConfigureAwait(false);
            }
            catch
            {
            }
        }
    }

    /// <summary>
    /// This method is not async, so an invalid key, a path collision or a null stream throws at
    /// call time instead of through the returned task.
    /// </summary>
    protected override Task DoCreateObjectAsync(string key, Stream stream, CancellationToken cancellationToken)
    {
        string path = GetPathFromKey(key, true, nameof(key));
        ValidatePathForObjectCreation(path, nameof(key));
        return CreateObjectInternalAsync(path, stream ?? throw new ArgumentNullException(nameof(stream)), cancellationToken);
    }

    private async Task CreateObjectInternalAsync(string path, Stream stream, CancellationToken cancellationToken)
    {
        try
        {
            string directory = Path.GetDirectoryName(path)!;
            _fileSystem.SafeDirectoryCreate(directory);

            // File.Create overwrites any existing file at the path, so creating an existing key
            // replaces its content.
            using (Stream destinationStream = _fileSystem.File.Create(path))
            {
	            await stream.CopyToAsync(destinationStream, 80 * 1024, cancellationToken).ConfigureAwait(false);
            }

            // Set after the destination stream is closed, this becomes the lastModified value
            // reported by DoGetObjectMetadataAsync.
            _fileSystem.File.SetLastWriteTimeUtc(path, DateTime.UtcNow);
        }
        catch (Exception ex)
        {
            throw ExceptionHelper.Wrap(ex, path, _fileSystem, "key", returnDefaultException: true)!;
        }
    }

    private string GetPathFromKey(string? key, bool checkDirectoryDelimiters, string paramName)
    {
        StorageUtils.ValidateKey(key, checkDirectoryDelimiters, paramName);
        // Separators are trimmed so a leading "/" cannot make the relative part rooted, which
        // would make Path.Combine discard _rootDirectory; e.g. "/a/b.txt" becomes root/a/b.txt.
        key = key!.Replace('/', Path.DirectorySeparatorChar).Trim(Path.DirectorySeparatorChar);
        return Path.Combine(_rootDirectory, key);
    }

    private string GetKeyFromPath(string path)
    {
        // We do not validate the key here: The file may actually be useful to the user, but might not be a valid key.
        // We also do not trim the key, as it was specifically enumerated via the configured prefix.

        Debug.Assert(path.StartsWith(_rootDirectory + Path.DirectorySeparatorChar));
        // Skips the root plus one separator and converts backslashes to "/"; e.g. root C:\data and
        // file C:\data\a\b.txt give "a/b.txt".
        return path.Substring(_rootDirectory.Length + 1).Replace('\\', '/');
    }

    private void ValidatePathForObjectCreation(string path, string paramName)
    {
        if (_fileSystem.Directory.Exists(path))
            throw new StorageInvalidKeyException(paramName, "Key refers to a directory.");

        // Walks up the parent chain, including the root itself, and rejects the path if any
        // ancestor is an existing file; for root /r and path /r/a/b/c.txt it checks /r/a/b, /r/a
        // and /r.
        string directory = path;
        do
        {
            directory = Path.GetDirectoryName(directory)!;
            if (_fileSystem.File.Exists(directory))
                throw new StorageInvalidKeyException(paramName, "Directory part refers to a file.");
        } while (directory.Length > _rootDirectory.Length);
    }

    /// <summary>
    /// Consistent with SupportsDirectDownloads returning false.
    /// </summary>
    protected override Task<Uri> DoGetDirectDownloadUriAsync(string key, string? ifETagMismatch, CancellationToken cancellationToken) => throw new NotSupportedException();
}
