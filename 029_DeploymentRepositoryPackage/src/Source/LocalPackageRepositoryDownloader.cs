/*
 * Serves a single package's content or metadata from storage, with ETag-based "not modified"
 * handling. Both public entry points turn key and version into a PackageId and resolve it to a
 * storage key through the shared id table. If the id is not known yet, the versions of that key
 * are enumerated first so the table gets filled. Content is served by wrapping the stored object
 * as the only entry of a newly built zip. Metadata comes from the metadata store, which can fall
 * back to a full package analysis.
 */
using Deployment.Common;
using Deployment.Repository.Internal;
using Deployment.Repository.Package.Metadata;
using Deployment.Repository.Versioning;
using Deployment.Storage;
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using System.Threading.Tasks;
using System.IO.Abstractions;

namespace Deployment.Repository.Package.Source
{
    internal class LocalPackageRepositoryDownloader : LocalPackageRepositoryCommon
    {
        /// <summary>
        /// Used only to enumerate versions when the id table has no entry for the requested
        /// package.
        /// </summary>
        private readonly LocalPackageRepository _repository;

        public LocalPackageRepositoryDownloader(LocalPackageRepository repository,
            IStorage storage,
            LocalPackageRepositoryIdTable idTable,
            LocalPackageRepositoryMetadataStore metadataStore,
            IFileSystem fileSystem)
            : base(storage, idTable, metadataStore, fileSystem)
        {
            _repository = repository;
        }

        public Task<RepositoryContentDownload> GetContentAsync(PackageKey key, SemanticVersion version, string etag, AsyncContext ctx)
        {
            var id = new PackageId(key, version);
            return DoGetContentAsync(id, etag, ctx);
        }

        /// <summary>
        /// The storage-key lookup sits outside the try, so a missing package surfaces as an
        /// unwrapped RepositoryNoSuchArtifactException. Failures inside the try go through
        /// RepositoryException.Wrap.
        /// </summary>
        private async Task<RepositoryContentDownload> DoGetContentAsync(PackageId packageId, string etag, AsyncContext ctx)
        {
            string storageKey = await GetStorageKeyOrThrowAsync(packageId);
            try
            {
                // The storage compares etag itself; a null Stream on the returned content signals
                // that the stored ETag still matches.
                using (var soc = await _storage.GetObjectContentAsync(storageKey, ifETagMismatch: etag, cancellationToken: ctx.CancellationToken))
                {
                    if (soc.Stream == null) return null; // not modified

                    ctx.Progress.Report(new RepositoryProgressInfo(0, 1, RepositoryProgressUnit.BytePercent));

                    
                    // leaveOpen is true on the ZipArchive below, so this stream outlives the
                    // archive. The archive must be disposed before the stream is read, because
                    // disposal writes the zip's central directory.
                    var stream = new TemporaryStream(_fileSystem);
                    using (var zip = new ZipArchive(stream, ZipArchiveMode.Create, true))
                    {
                        // Only the entry name is used: the stored object becomes the archive's
                        // single entry under that name.
                        StorageUtils.SplitStorageKey(storageKey, out var storageFolder, out var entryName, out var oldEtag, out var metadataKind);

                        var entry = zip.CreateEntry(entryName);
                        using (var entryStream = entry.Open())
                        {
                            await soc.Stream.CopyToAsync(entryStream);
                        }
                    }

                    ctx.Progress.Report(new RepositoryProgressInfo(1, 1, RepositoryProgressUnit.BytePercent));

                    // The new stream is tagged with the ETag of the stored object, not with the
                    // caller's etag.
                    var result = await RepositoryContentDownload.CreateFromStreamAsync(stream, soc.Metadata.ETag, _fileSystem, ctx);
                    return result;
                }
            }
            catch (Exception ex)
            {
                throw RepositoryException.Wrap(ex);
            }
        }

        public Task<RepositoryMetadataDownload> GetMetadataAsync(PackageKey key, SemanticVersion version, string etag, AsyncContext ctx)
        {
            var id = new PackageId(key, version);
            return DoGetMetadataAsync(id, etag, ctx);
        }

        /// <summary>
        /// Unlike content, the "not modified" check is done here by reading object metadata and
        /// comparing ETags. A null etag always yields a download.
        /// </summary>
        private async Task<RepositoryMetadataDownload> DoGetMetadataAsync(PackageId packageId, string etag, AsyncContext ctx)
        {
            string storageKey = await GetStorageKeyOrThrowAsync(packageId);
            
            try
            {
                var som = await _storage.GetObjectMetadataAsync(storageKey, ctx.CancellationToken);
                if (etag != null && som.ETag == etag) return null; // not modified

                ctx.Progress.Report(new RepositoryProgressInfo(0, 1, RepositoryProgressUnit.BytePercent));

                // The metadata is looked up under the current ETag. If it is not cached,
                // AnalyzeFullPackageAsync runs and the lookup is retried once.
                var stream = await _metadataStore.GetMetadataAsync(storageKey, som.ETag, () => AnalyzeFullPackageAsync(storageKey, ctx.CancellationToken), ctx.CancellationToken);
                // Null means the retry after analysis also failed. The exception is thrown inside
                // the try, so it gets wrapped like any other failure.
                if (stream == null)
                {
                    throw new RepositoryNoSuchArtifactException("Could not extract meta information from the specified package.");
                }                

                ctx.Progress.Report(new RepositoryProgressInfo(1, 1, RepositoryProgressUnit.BytePercent));

                var result = await RepositoryMetadataDownload.CreateFromStreamAsync(stream, som.ETag, _fileSystem, ctx);
                return result;
            }
            catch (Exception ex)
            {
                throw RepositoryException.Wrap(ex);
            }
        }

        private async Task<string> GetStorageKeyOrThrowAsync(PackageId packageId)
        {
            // The fallback enumerates every version of the key to fill the id table. SwitchIfEmpty
            // keeps ToTask from faulting with "no elements" when the key has no versions.
            Func<Task> whenNotExists = () => _repository.EnumerateVersions(packageId.Key).SwitchIfEmpty(() => Observable.Return<PackageId>(null)).ToTask();
            string storageKey = await _idTable.GetStorageKeyAsync(packageId, whenNotExists);
            if (storageKey == null) throw new RepositoryNoSuchArtifactException("The specified package does not exist.");
            return storageKey;
        }
    }
}
