/*
 * Finds package keys and versions by scanning storage for ".package" objects and resolving each
 * through the shared id table. An object that is not in the table yet has its sibling
 * package.manifest parsed to register it. If that fails, the full package is analyzed instead. A
 * semaphore caps how many analyses run at once. Storage folders are grouped two levels above each
 * package object, and the id table maps a key back to those folders. That lets version enumeration
 * scan only the relevant folders.
 */
using ELREVIA.AuthZipArchive;
using ConcurrentCollections;
using Deployment.Common;
using Deployment.Repository.Package.Internal;
using Deployment.Repository.Package.Metadata;
using Deployment.Repository.Versioning;
using Deployment.Storage;
using System;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using System.Threading;
using System.Threading.Tasks;
using System.IO.Abstractions;
namespace Deployment.Repository.Package.Source
{
    internal class LocalPackageRepositoryEnumerator : LocalPackageRepositoryCommon
    {
        /// <summary>
        /// Has the same shape as a single-key AnalyzeFullPackageAsync call.
        /// </summary>
        public delegate Task AnalyzeFullPackageAsyncDelegate(string storageKey);

        /// <summary>
        /// Deduplicates versions using PackageHandler.Bare equality, the same comparer the id table
        /// uses for its package ids.
        /// </summary>
        private readonly ArtifactIdEqualityComparer<PackageKey, SemanticVersion> _equalityComparer = new ArtifactIdEqualityComparer<PackageKey, SemanticVersion>(PackageHandler.Bare);
        private readonly SemaphoreSlim _analyzeSemaphore;

        public LocalPackageRepositoryEnumerator(LocalPackageRepositoryConfiguration configuration,
            IStorage storage,
            LocalPackageRepositoryIdTable idTable,
            LocalPackageRepositoryMetadataStore metadataStore,
            IFileSystem fileSystem)
            : base(storage, idTable, metadataStore, fileSystem)
        {
            // A null configuration gives a null comparison, which counts as false. So both null
            // and a non-positive value fall back to 128 concurrent analyses.
            _analyzeSemaphore = new SemaphoreSlim(configuration?.MaxDegreeOfParallelism > 0 ? configuration.MaxDegreeOfParallelism : 128);
        }

        public IObservable<PackageKey> EnumerateKeys()
        {
            // Created once per call and shared by every subscription to the returned observable.
            // It holds common folders that have already produced a key, so further packages in
            // them are skipped.
            var ignorableFolders = new ConcurrentHashSet<string>();
            try
            {
                return _storage.EnumerateObjects()
                        .Where(storageKey => storageKey.EndsWith(".package"))
                        .Where(storageKey =>
                            {
                                var folder = GetCommonStorageFolderFromStorageKey(storageKey);
                                return !ignorableFolders.Contains(folder);
                            })
                        .SelectMany(storageKey => _idTable.GetPackageIdAsync(storageKey, () => AnalyzePackageManifestAsync(storageKey)).ToObservable())
                        .Where(tuple => tuple.Item1 != null)
                        .Do(tuple =>
                            {
                                // Item2 is the storage key that produced the id. Its common folder
                                // is marked so later packages in the same folder are not resolved
                                // again.
                                var folder = GetCommonStorageFolderFromStorageKey(tuple.Item2);
                                ignorableFolders.Add(folder);
                            })
                        .Select(tuple => tuple.Item1.Key)
                        .Distinct()
                        .Catch<PackageKey, Exception>(ex => Observable.Throw<PackageKey>(RepositoryException.Wrap(ex)));
            }
            catch (Exception ex)
            {
                // Only catches errors thrown while the pipeline is being built. Errors during
                // subscription are turned into wrapped errors by the Catch operator above.
                throw RepositoryException.Wrap(ex);
            }
        }

        public IObservable<ArtifactId<PackageKey, SemanticVersion>> EnumerateVersions(PackageKey key)
        {
            if (key == null) throw new ArgumentNullException(nameof(key));
            // The parsed id1 is not used here. The call is made only for its validation.
            Internal.PackageHandlerBare.ValidatePackageKeyParts(key.Id?.ToString(), key.Id2, out var id1);

            try
            {
                // If the table knows no folder for the key, a full EnumerateKeys pass fills it.
                // SwitchIfEmpty keeps ToTask from faulting on an empty repository.
                return _idTable.GetCommonStorageFolders(key, () => EnumerateKeys().SwitchIfEmpty(() => Observable.Return<PackageKey>(null)).ToTask())
                    .SelectMany(storageFolder => storageFolder != null ? _storage.EnumerateObjects(storageFolder) : Observable.Empty<string>())
                    .Where(storageKey => storageKey.EndsWith(".package"))
                    .SelectMany(storageKey => _idTable.GetPackageIdAsync(storageKey, () => AnalyzePackageManifestAsync(storageKey)).ToObservable())
                    .Where(tuple => tuple.Item1 != null)
                    .Select(tuple => tuple.Item1)
                    .Distinct(_equalityComparer)
                    .Where(a => a.Key.Equals(key))
                    .Catch<ArtifactId<PackageKey, SemanticVersion>, Exception>(ex => Observable.Throw<ArtifactId<PackageKey, SemanticVersion>>(RepositoryException.Wrap(ex)));
            }
            catch (Exception ex)
            {
                throw RepositoryException.Wrap(ex);
            }
        }

        private async Task AnalyzePackageManifestAsync(string storageKey, CancellationToken cancellationToken = default)
        {
            // For "a/b/c/x.package" this gives folder "a/b/c" and manifest key
            // "a/b/c/package.manifest".
            var storageKeySegments = storageKey.Split('/');
            var commonStorageFolder = string.Join("/", storageKeySegments.Take(storageKeySegments.Length - 1));
            var manifestKey = $"{commonStorageFolder}/package.manifest";

            try
            {
                await _analyzeSemaphore.WaitAsync(cancellationToken);
                using (var soc = await _storage.GetObjectContentAsync(manifestKey, cancellationToken: cancellationToken))
                using (var stream = new TemporaryStream(_fileSystem))
                {
                    await soc.Stream.CopyToAsync(stream, cancellationToken: cancellationToken);
                    // The copy leaves the position at the end, so the stream is rewound before the
                    // parser reads it.
                    stream.Position = 0;
                    var parser = new PackageManifestParser(stream);
                    PackageManifest manifest = parser.Parse();
                    // Registers the parsed id so the retry in GetPackageIdAsync finds it.
                    _idTable.Update(storageKey, new PackageId(manifest.Key, manifest.Version));
                }
            }
            catch (OperationCanceledException)
            {
                // Cancellation propagates as is and skips the full-package fallback.
                throw;
            }
            catch (Exception ex)
            {
                // last resort fallback
                await AnalyzeFullPackageAsync(storageKey, cancellationToken);
            }
            finally
            {
                _analyzeSemaphore.Release();
            }
        }

        /// <summary>
        /// Drops the last two segments: "a/b/c/x.package" yields "a/b". This folder groups the
        /// per-version subfolders of one package.
        /// </summary>
        internal static string GetCommonStorageFolderFromStorageKey(string storageKey)
        {
            var storageKeySegments = storageKey.Split('/');
            return string.Join("/", storageKeySegments.Take(storageKeySegments.Length - 2));
        }
    }
}
