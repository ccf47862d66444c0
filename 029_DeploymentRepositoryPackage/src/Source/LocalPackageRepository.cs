/*
 * Package repository over a content storage plus a separate metadata storage. Both constructors
 * create one id table and one metadata store over the metadata storage and hand the same instances
 * to the enumerator and the downloader, so ids and analyzed metadata recorded by one are visible
 * to the other. Key and version enumeration and content or metadata downloads are forwarded to
 * those two objects, while this class supplies the package handler, the extra metadata storage and
 * the conversion of browse data into the base collection type.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Deployment.Common;
using Deployment.Repository.Internal;
using Deployment.Storage;
using Deployment.Repository.Source;
using Deployment.Repository.Versioning;

namespace Deployment.Repository.Package.Source
{
    public class LocalPackageRepository : LocalRepositoryBase<PackageKey, SemanticVersion>, IPackageRepository
    {
        private readonly IStorage _metadataStorage;
        private readonly LocalPackageRepositoryEnumerator _enumerator;
        private readonly LocalPackageRepositoryDownloader _downloader;

        public LocalPackageRepository(string name, bool isPublic, IStorage sourceStorage, IStorage metadataStorage, IEnvironment environment)
            : base(name, isPublic, sourceStorage, environment)
        {
            // The first constructor rejects a null metadata storage.
            _metadataStorage = metadataStorage ?? throw new ArgumentNullException(nameof(metadataStorage));
            var idTable = new LocalPackageRepositoryIdTable();
            var metadataStore = new LocalPackageRepositoryMetadataStore(_metadataStorage, environment.FileSystem);
            // No configuration object exists on this path, so the enumerator receives null.
            _enumerator = new LocalPackageRepositoryEnumerator(configuration: null, sourceStorage, idTable, metadataStore, environment.FileSystem);
            // The downloader gets this repository as well as the shared helpers.
            _downloader = new LocalPackageRepositoryDownloader(this, sourceStorage, idTable, metadataStore, environment.FileSystem);
        }

        public LocalPackageRepository(LocalPackageRepositoryConfiguration configuration, IEnvironment environment)
            : base(configuration, environment)
        {
            // Looks up the metadata storage by its configured name; when that name is not among
            // the storages, TryGetValue leaves the field null.
            configuration.Storages.TryGetValue(configuration.MetadataStorage, out _metadataStorage);
            var idTable = new LocalPackageRepositoryIdTable();
            var metadataStore = new LocalPackageRepositoryMetadataStore(_metadataStorage, environment.FileSystem);
            _enumerator = new LocalPackageRepositoryEnumerator(configuration, Storage, idTable, metadataStore, environment.FileSystem);
            _downloader = new LocalPackageRepositoryDownloader(this, Storage, idTable, metadataStore, environment.FileSystem);
        }

        /// <summary>
        /// Null whenever the base handler is not a PackageHandler.
        /// </summary>
        public PackageHandler? PackageHandler => (ArtifactHandler as PackageHandler);

        public override IObservable<PackageKey> EnumerateKeys() => _enumerator.EnumerateKeys();

        public override IObservable<ArtifactId<PackageKey, SemanticVersion>> EnumerateVersions(PackageKey key) => _enumerator.EnumerateVersions(key);

        /// <summary>
        /// Progress and cancellation are bundled into one AsyncContext before forwarding;
        /// allowRedirection is not passed on.
        /// </summary>
        public override Task<RepositoryContentDownload> GetContentAsync(PackageKey key, SemanticVersion version, string etag = null!, IProgress<RepositoryProgressInfo>? progress = null,
            CancellationToken cancellationToken = default, bool allowRedirection = false) => _downloader.GetContentAsync(key, version, etag, new AsyncContext(progress, cancellationToken));

        public override Task<RepositoryMetadataDownload> GetMetadataAsync(PackageKey key, SemanticVersion version, string etag = null!, IProgress<RepositoryProgressInfo>? progress = null,
            CancellationToken cancellationToken = default, bool allowRedirection = false) => _downloader.GetMetadataAsync(key, version, etag, new AsyncContext(progress, cancellationToken));

        /// <summary>
        /// Yields the base class's storages first, then the metadata storage last.
        /// </summary>
        public override IEnumerable<IStorage> GetAssociatedStorages()
        {
            foreach (var storage in base.GetAssociatedStorages())
                yield return storage;
            yield return _metadataStorage;
        }

        protected override IArtifactHandler<PackageKey, SemanticVersion> CreateArtifactHandler(IEnvironment environment) => new PackageHandler(environment);

        /// <summary>
        /// Rebuilds each key group so its collection is typed as the base browse-data element
        /// instead of the package-specific one.
        /// </summary>
        protected override List<ArtifactBrowseDataCollectionWithSameKey<PackageKey, SemanticVersion, ArtifactBrowseData<PackageKey, SemanticVersion>>> ExtractBrowseData(RepositoryBrowseDataDownload download)
        {
            var result = new List<ArtifactBrowseDataCollectionWithSameKey<PackageKey, SemanticVersion, ArtifactBrowseData<PackageKey, SemanticVersion>>>();
            // Relies on PackageHandler being set; a null handler throws here.
            var packageBrowseData = this.PackageHandler!.GetBrowseData(download);
            foreach (var pbd in packageBrowseData)
            {
                var item = new ArtifactBrowseDataCollectionWithSameKey<PackageKey, SemanticVersion, ArtifactBrowseData<PackageKey, SemanticVersion>>
                {
                    Key = pbd.Key,
                    Collection = new List<ArtifactBrowseData<PackageKey, SemanticVersion>>(),
                };
                foreach (var pbdi in pbd.Collection)
                {
                    item.Collection.Add(pbdi);
                }
                result.Add(item);
            }
            return result;
        }
    }

    /// <summary>
    /// Adds the name of the metadata storage, resolved against the configured storages by the
    /// second repository constructor.
    /// </summary>
    public class LocalPackageRepositoryConfiguration : LocalRepositoryConfiguration<PackageKey, SemanticVersion>
    {
        public string? MetadataStorage { get; set; }
        public int MaxDegreeOfParallelism { get; set; }
    }
}
