/*
 * Base for the enumerator and downloader, holding the storage, id table, metadata store and file
 * system they share. AnalyzeFullPackageAsync runs the full analyzer on one storage key, has the
 * metadata store save the reduced archive under that key and its ETag, and records the package id.
 */
using System.IO.Abstractions;
using System.Threading;
using System.Threading.Tasks;
using Deployment.Common;
using Deployment.Repository.Versioning;
using Deployment.Storage;

namespace Deployment.Repository.Package.Source
{
    internal class LocalPackageRepositoryCommon
    {
        protected readonly IStorage _storage;
        protected readonly LocalPackageRepositoryIdTable _idTable;
        protected readonly LocalPackageRepositoryMetadataStore _metadataStore;
        protected readonly IFileSystem _fileSystem;

        protected LocalPackageRepositoryCommon(IStorage storage, LocalPackageRepositoryIdTable idTable, LocalPackageRepositoryMetadataStore metadataStore, IFileSystem fileSystem)
        {
            _storage = storage;
            _idTable = idTable;
            _metadataStore = metadataStore;
            _fileSystem = fileSystem;
        }

        protected async Task AnalyzeFullPackageAsync(string storageKey, CancellationToken cancellationToken)
        {
            var packageId = await FullPackageAnalyzer.AnalyzeAsync(_storage, storageKey, _fileSystem,
                (etag, stream) => _metadataStore.UpdateMetadataAsync(storageKey, etag, stream, cancellationToken), cancellationToken);
            // A failed analysis returns null and leaves the id table unchanged.
            if (packageId is not null) _idTable.Update(storageKey, packageId);
        }
    }
}
