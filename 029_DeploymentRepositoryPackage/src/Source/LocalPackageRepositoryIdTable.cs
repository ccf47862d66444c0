/*
 * Keeps a two-way, thread-safe map between package ids and the storage keys of their ".package"
 * objects. It also derives each package's common storage folders from it. Every lookup takes a
 * not-found callback, which is expected to fill the table through Update, and then retries once
 * via LocalPackageRepositoryFallbackUtil. The table is filled as enumeration and manifest analysis
 * discover packages.
 */
using Deployment.Common;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Deployment.Repository.Package.Source
{
    internal class LocalPackageRepositoryIdTable
    {
        /// <summary>
        /// Compares ids with PackageHandler.Bare equality, so lookups by differently formed but
        /// equivalent ids still match.
        /// </summary>
        private readonly ConcurrentDictionary<PackageId, string> _packageId2StorageKey;
        private readonly ConcurrentDictionary<string, PackageId> _storageKey2PackageId;
        
        public LocalPackageRepositoryIdTable()
        {
            var equalityComparer = new ArtifactIdEqualityComparer<PackageKey, Versioning.SemanticVersion>(PackageHandler.Bare);
            _packageId2StorageKey = new ConcurrentDictionary<PackageId, string>(equalityComparer);
            _storageKey2PackageId = new ConcurrentDictionary<string, PackageId>();
        }

        /// <summary>
        /// On failure the result is (null, storageKey) rather than a bare null, so callers in a
        /// reactive pipeline still know which object was unresolved.
        /// </summary>
        public Task<(PackageId, string)> GetPackageIdAsync(string storageKey, Func<Task> whenNotExists)
            => LocalPackageRepositoryFallbackUtil.ExecuteAsync(() => Task.CompletedTask, () => Task.FromResult(DoGetPackageId(storageKey)), whenNotExists, (null, storageKey));

        private ((PackageId, string), bool) DoGetPackageId(string storageKey)
        {
            _storageKey2PackageId.TryGetValue(storageKey, out var packageId);
            return packageId != null ? ((packageId, storageKey), true) : ((null, storageKey), false);
        }

        public IObservable<string> GetCommonStorageFolders(PackageKey key, Func<Task> whenNotExists)
        {
            return Observable.Create<string>(o =>
            {
                var cts = new CancellationTokenSource();
                // Runs on the thread pool. The token is only given to Task.Run, so disposing the
                // subscription keeps the work from starting but does not stop it once it runs.
                Task.Run(async () =>
                {
                    try
                    {
                        bool found = DoGetCommonStorageFolders(o, key);
                        if (!found)
                        {
                            await whenNotExists();
                            // The second result is ignored. The stream completes even if the
                            // callback found nothing, and then it emits no folders.
                            DoGetCommonStorageFolders(o, key);
                        }
                        o.OnCompleted();
                    }
                    catch (Exception ex)
                    {
                        o.OnError(ex);
                    }
                }, cts.Token);
                return Disposable.Create(cts.Cancel);
            });
        }

        private bool DoGetCommonStorageFolders(IObserver<string> o, PackageKey pk)
        {
            var commonStorageFolders = _packageId2StorageKey
                    .Where(kvp => kvp.Key.Key.Equals(pk))
                    .Select(kvp =>
                    {
                        var storageKeySegments = kvp.Value.Split('/');
                        // Same derivation as the enumerator: "a/b/c/x.package" yields "a/b".
                        return string.Join("/", storageKeySegments.Take(storageKeySegments.Length - 2));
                    })
                    .Distinct();
            if (commonStorageFolders.Any())
            {
                foreach (var folder in commonStorageFolders) o.OnNext(folder);
                return true;
            }
            return false;
        }

        public Task<string> GetStorageKeyAsync(PackageId id, Func<Task> whenNotExists)
            => LocalPackageRepositoryFallbackUtil.ExecuteAsync(() => Task.CompletedTask, () => Task.FromResult(DoGetStorageKey(id)), whenNotExists, null);

        private (string storageKey, bool success) DoGetStorageKey(PackageId packageId)
        {
            _packageId2StorageKey.TryGetValue(packageId, out string result);
            return result != null ? (result, true) : (null, false);
        }

        /// <summary>
        /// Removes any earlier pairing of either side before adding the new one. If storageKey used
        /// to map to another id, that id's reverse entry goes away. Likewise, if packageId used to
        /// map to another key, that key's entry goes away. This keeps the two dictionaries inverse.
        /// </summary>
        public void Update(string storageKey, PackageId packageId)
        {
            _storageKey2PackageId.TryRemove(storageKey, out var oldStorageKey);
            _packageId2StorageKey.TryRemove(packageId, out var oldId);
            if (oldStorageKey != null) _packageId2StorageKey.TryRemove(oldStorageKey, out _);
            if (oldId != null) _storageKey2PackageId.TryRemove(oldId, out _);
            _storageKey2PackageId.TryAdd(storageKey, packageId);
            _packageId2StorageKey.TryAdd(packageId, storageKey);
        }
    }
}
