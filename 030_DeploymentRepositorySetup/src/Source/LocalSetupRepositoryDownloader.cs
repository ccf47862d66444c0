using Deployment.Common;
using Deployment.Repository.Internal;
using Deployment.Repository.Setup.Internal.OemSetupCache;
using Deployment.Repository.Source;
using Deployment.Storage;
using System.IO.Abstractions;
using System.IO.Compression;
using System.Reactive.Linq;

namespace Deployment.Repository.Setup.Source
{
    internal class LocalSetupRepositoryDownloader
    {
        private readonly IStorage _storage;
        private readonly SetupHandler _setupHandler;
        private readonly IFileSystem _fileSystem;
        private readonly IOemSetupCache _oemSetupCache;

        public LocalSetupRepositoryDownloader(IStorage storage, SetupHandler setupHandler, IFileSystem fileSystem, IOemSetupCache oemSetupCache)
        {
            _storage = storage;
            _setupHandler = setupHandler;
            _fileSystem = fileSystem;
            _oemSetupCache = oemSetupCache;
        }

        /// <summary>
        /// Downloads the metadata of a setup with the specified key and version asynchronously.
        /// </summary>
        /// <param name="key">The artifact key to search for.</param>
        /// <param name="version">The artifact version to search for.</param>
        /// <param name="etag">The optional etag to check before returning the download.</param>
        /// <param name="ctx">A <see cref="AsyncContext"/> containing optional <see cref="IProgress{RepositoryProgressInfo}"/> and a <see cref="CancellationToken"/>.</param>
        /// <returns>A task containing the setup's download.</returns>
        /// <exception cref="OperationCanceledException">The task was cancelled via the cancellation token.</exception>
        /// <exception cref="ArgumentNullException">key or version are <c>null</c>.</exception>
        /// <exception cref="ArgumentException">key or version are not valid for the referring <see cref="LocalSetupRepository"/>.</exception>
        public Task<RepositoryMetadataDownload> GetMetadataAsync(SetupKey key, SetupVersion version,
            string? etag, AsyncContext ctx)
        {
            // Validation runs before Task.Run, so argument exceptions reach the caller directly
            // instead of through the task.
            ValidateKeyAndVersion(key, version);

            return Task.Run(async () =>
            {
                // The metadata lookup collects the whole setup folder even when the setup is
                // packed, so its licence files can be picked out.
                var (rootFile, allFiles) = await LocateSetupFilesAsync(key, version, true, ctx.CancellationToken);
                var relevantFiles = allFiles.Where(f =>
                {
                    StorageUtils.SplitStorageKey(f, out var prefix, out var objectName, out var tag, out var extension);
                    // Metadata carries only the licence agreement files. The root file is still
                    // passed separately, because its ETag identifies the download.
                    return objectName.StartsWith("LicenseAgreement_");
                }).ToArray();
                return await CreateRepositoryDownloadAsync<RepositoryMetadataDownload>(rootFile, relevantFiles, etag,
                    RepositoryMetadataDownload.CreateFromStreamAsync, ctx);
            });
        }

        /// <summary>
        /// Downloads the content of a setup with the specified key and version asynchronously.
        /// </summary>
        /// <param name="key">The artifact key to search for.</param>
        /// <param name="version">The artifact version to search for.</param>
        /// <param name="etag">The optional etag to check before returning the download.</param>
        /// <param name="ctx">A <see cref="AsyncContext"/> containing optional <see cref="IProgress{RepositoryProgressInfo}"/> and a <see cref="CancellationToken"/>.</param>
        /// <returns>A task containing the setup's download.</returns>
        /// <exception cref="OperationCanceledException">The task was cancelled via the cancellation token.</exception>
        /// <exception cref="ArgumentNullException">key or version are <c>null</c>.</exception>
        /// <exception cref="ArgumentException">key or version are not valid for the referring <see cref="LocalSetupRepository"/>.</exception>
        public Task<RepositoryContentDownload> GetContentAsync(SetupKey key, SetupVersion version,
            string? etag, AsyncContext ctx)
        {
            ValidateKeyAndVersion(key, version);

            return Task.Run(async () =>
            {
                // For a packed setup, only the packed object itself is returned as content.
                var (rootFile, allFiles) = await LocateSetupFilesAsync(key, version, false, ctx.CancellationToken);
                return await CreateRepositoryDownloadAsync<RepositoryContentDownload>(rootFile, allFiles, etag,
                    RepositoryContentDownload.CreateFromStreamAsync, ctx);
            });
        }

        private void ValidateKeyAndVersion(SetupKey key, SetupVersion version)
        {
            if (key == null)
                throw new ArgumentNullException(nameof(key));

            if (version == null)
                throw new ArgumentNullException(nameof(version));

            // These throw
            _setupHandler.ValidateSetupKeyParts(key.Product, key.Generation, key.Bit.ToString(), "key", out var _);
            _setupHandler.ValidateSetupVersionParts(version.Patch.ToString(), version.Hotfix.ToString(), version.Build.ToString(),
                "version", out var _, out var _, out var _);
        }

        private async Task<(string rootFile, ICollection<string> allFiles)> LocateSetupFilesAsync(SetupKey key, SetupVersion version,
            bool metadataDownload, CancellationToken cancellationToken)
        {
            (string rootFile, ICollection<string> allFiles)? unpackedResult = null;
            (string rootFile, ICollection<string> allFiles)? packedResult = null;

            try
            {
                // Prio Unpacked > Packed
                await Task.WhenAll(_storage.EnumerateObjects()
                    .Catch((Exception ex) => Observable.Throw<string>(RepositoryException.Wrap(ex)))
                    .TakeUntil(_ => cancellationToken.IsCancellationRequested)
                    .Where(sok =>
                    {
						// An object is a candidate only if it parses as a setup and both its key
						// and its version match.
						var sid = new SetupIdParser(_storage, _oemSetupCache).Parse(sok);
						return sid != null && key.Equals(sid.Key) && version.Equals(sid.Version);
                    })
                    .Select(async sok =>
                    {
                        // An unpacked match takes priority, so further candidates are skipped once
                        // one is found.
                        if (unpackedResult.HasValue) return;
                        
                        // Each candidate yields a task. ToEnumerable hands those tasks to WhenAll,
                        // which awaits them.
                        var (rootFile, allFiles, isPacked) = await CollectSetupFilesAsync(sok, metadataDownload, cancellationToken);
                        
                        if (isPacked)
                            packedResult = (rootFile, allFiles);
                        else
                            unpackedResult = (rootFile, allFiles);
                    })
                    .TakeUntil(_ => unpackedResult.HasValue)
                    .ToEnumerable());

                // TakeUntil ends the sequence silently on cancellation, so this explicit check is
                // what surfaces the cancellation. The catch below wraps it.
                cancellationToken.ThrowIfCancellationRequested();
            }
            catch (Exception ex)
            {
                throw RepositoryException.Wrap(ex);
            }

            if (unpackedResult != null)
                return unpackedResult.Value;
            
            if (packedResult != null)
                return packedResult.Value;

            // Reached only when no storage object matched both key and version.
            throw new RepositoryNoSuchArtifactException("The specified setup does not exist.");
        }

        private async Task<(string rootFile, ICollection<string> allFiles, bool isPacked)> CollectSetupFilesAsync(string storageKey, bool metadataDownload, CancellationToken cancellationToken)
        {
            StorageUtils.SplitStorageKey(storageKey, out var prefix, out var _, out _, out _);

            var files = await _storage.EnumerateObjectsAsync(prefix + "/", cancellationToken);
            
            // A setup without a Setup.ini beside it is packed
            var setupIni = StorageUtils.CombineStorageKey(prefix, "Setup.ini");
            // A folder is treated as unpacked only if its Setup.ini is present.
            var isPacked = !files.Contains(setupIni);

            // Content of a packed setup is just its own object. Metadata, or an unpacked setup,
            // takes every file under the prefix.
            return metadataDownload || !isPacked
                ? (storageKey, files.ToArray(), isPacked)
                : (storageKey, new[] { storageKey }, isPacked);
        }

        private async Task<TDownload> CreateRepositoryDownloadAsync<TDownload>(string rootFile, ICollection<string> allFiles,
            string? etag, Func<Stream, string, IFileSystem, AsyncContext, Task<TDownload>> downloadCtor, AsyncContext ctx)
            where TDownload : RepositoryDownloadBase
        {
            try
            {
                var som = await _storage.GetObjectMetadataAsync(rootFile, ctx.CancellationToken);
                // A matching ETag returns null, meaning the caller's copy is unchanged and nothing
                // is sent.
                if (etag != null && etag == som.ETag)
                    return null!;

                long receivedFiles = 0;
                // Progress starts at 0 and then advances by one after each file. For 3 files the
                // reports are 0, 1, 2, 3 of 3.
                ctx.Progress.Report(new RepositoryProgressInfo(receivedFiles++, allFiles.Count, RepositoryProgressUnit.File));

                // The archive is built in a temporary stream, so the whole zip exists before the
                // download object is created.
                Stream stream = new TemporaryStream(_fileSystem);
                // leaveOpen keeps the stream usable after the archive is disposed, which finalises
                // the zip directory.
                using (var archive = new ZipArchive(stream, ZipArchiveMode.Create, leaveOpen: true))
                {
                    StorageUtils.SplitStorageKey(rootFile, out var rootFilePrefix, out var _, out _, out _);

                    foreach (var file in allFiles)
                    {
                        using var soc = await _storage.GetObjectContentAsync(file, cancellationToken: ctx.CancellationToken);

                        // Remove prefix from archived file
                        var entryName = rootFilePrefix.Length > 0 ? file.Substring(rootFilePrefix.Length + 1) : file;

                        var archiveEntry = archive.CreateEntry(entryName);
                        using (var entryStream = archiveEntry.Open())
                        {
                            await soc.Stream.CopyToAsync(entryStream);
                        }
                        ctx.Progress.Report(new RepositoryProgressInfo(receivedFiles++, allFiles.Count, RepositoryProgressUnit.File));
                    }
                }
                // Manually rewind stream
                stream.Position = 0;

                // The download receives the rewound stream and the root file's ETag, so a later
                // request can pass that ETag back.
                var download = await downloadCtor(stream, som.ETag, _fileSystem, ctx);
                return download;
            }
            catch (Exception ex)
            {
                // Every failure, including cancellation, leaves this method as a
                // RepositoryException.
                throw RepositoryException.Wrap(ex);
            }
        }
    }
}
