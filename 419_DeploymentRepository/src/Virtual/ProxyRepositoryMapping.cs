/*
 * Converts artifact keys and versions to proxy-storage paths and back. A path has the form
 * keysection/versionsection/leaf. Each section is a list of escaped name=value pairs, sorted by
 * name and joined with '&', that the artifact handler fills from the key or version. TryGetPart
 * reverses this by splitting and unescaping. The Find methods do not rebuild a path: they scan
 * stored objects and compare the parsed parts with the handler's comparers. This means an artifact
 * is found even if its stored section is written differently, as long as it compares equal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;

namespace Deployment.Repository.Virtual
{
    internal class ProxyRepositoryMapping<TKey, TVersion>
    {
        private readonly Deployment.Storage.IStorage _proxyStorage;
        private readonly IArtifactHandler<TKey, TVersion> _artifactHandler;
        /// <summary>
        /// When true, FindPrefix emits a prefix for every matching object instead of only the
        /// first.
        /// </summary>
        private readonly bool _findKeyTakeAll;



        public ProxyRepositoryMapping(Deployment.Storage.IStorage proxyStorage, IArtifactHandler<TKey, TVersion> artifactHandler, bool findKeyTakeAll)
        {
            _proxyStorage = proxyStorage;
            _artifactHandler = artifactHandler;
            _findKeyTakeAll = findKeyTakeAll;
        }




        /// <summary>
        /// Level 0 is the key section of the path.
        /// </summary>
        public bool TryGetKey(string storageKey, out TKey result) => TryGetPart<TKey>(storageKey, 0, _artifactHandler.GetKeyFromDictionary, out result);


        /// <summary>
        /// Level 1 is the version section.
        /// </summary>
        public bool TryGetVersion(string storageKey, out TVersion result) => TryGetPart<TVersion>(storageKey, 1, _artifactHandler.GetVersionFromDictionary, out result);


        public ArtifactId<TKey, TVersion>? GetArtifactId(string storageKey)
        {
            if (TryGetKey(storageKey, out var key))
                if (TryGetVersion(storageKey, out var version))
                    return new ArtifactId<TKey, TVersion>(key, version);

            return null;
        }


        /// <summary>
        /// Takes one '/'-separated section and parses it into a dictionary for the handler. For
        /// example, level 1 of "name=Foo/ver=1.2/content" gives {ver: "1.2"}. Any exception returns
        /// false: a pair without '=', a repeated name rejected by ToDictionary, or a throwing
        /// handler.
        /// </summary>
        private static bool TryGetPart<T>(string storageKey, int level, Func<Dictionary<string, string>, T> func, out T result)
        {
            result = default!;
            try
            {
                // Null when the path has fewer sections than level + 1.
                var part = storageKey.Split('/').ElementAtOrDefault(level);
                if (part == null)
                    return false;

                var dictionary = part.Split('&')
                    .Select(part =>
                    {
                        var sa = part.Split('=');
                        return (Uri.UnescapeDataString(sa[0]), Uri.UnescapeDataString(sa[1]));
                    })
                    .ToDictionary(t => t.Item1, t => t.Item2);

                result = func(dictionary);
                return true;
            }
            catch
            {
                return false;
            }
        }


        /// <summary>
        /// Sorting the names makes the section deterministic, so {os: "win", name: "A b"} always
        /// becomes "name=A%20b&amp;os=win". An empty dictionary becomes a single "=" pair, so a
        /// section is never empty.
        /// </summary>
        private static string GetSectionFromPart<T>(T part, Action<T, Dictionary<string, string>> action)
        {
            var dictionary = new Dictionary<string, string>();
            action(part, dictionary);

            if (dictionary.Count == 0)
            {
                dictionary[""] = "";
            }

            var s = dictionary.Keys
                .OrderBy(k => k)
                .Select(k => Uri.EscapeDataString(k) + "=" + Uri.EscapeDataString(dictionary[k]));

            return string.Join("&", s);
        }


        public string GetPrefix(TKey key)
        {
            var section1 = GetSectionFromPart(key, _artifactHandler.PutKeyIntoDictionary);
            return section1 + "/";
        }

        /// <summary>
        /// Builds the expected prefix directly; reads use the FindPrefix methods, which search the
        /// stored paths instead.
        /// </summary>
        public string GetPrefix(TKey key, TVersion version)
        {
            if (key == null)
                throw new ArgumentNullException(nameof(key));

            if (version == null)
                throw new ArgumentNullException(nameof(version));

            var section1 = GetSectionFromPart(key, _artifactHandler.PutKeyIntoDictionary);
            var section2 = GetSectionFromPart(version, _artifactHandler.PutVersionIntoDictionary);
            return section1 + "/" + section2 + "/";
        }

        /// <summary>
        /// Each artifact has three leaf objects under its key/version prefix: etag, metadata and
        /// content.
        /// </summary>
        public string GetETagPath(TKey key, TVersion version) => GetPrefix(key, version) + "etag";
        public string GetMetadataPath(TKey key, TVersion version) => GetPrefix(key, version) + "metadata";
        public string GetContentPath(TKey key, TVersion version) => GetPrefix(key, version) + "content";


        /// <summary>
        /// Scans the whole storage and returns the first path section plus "/" for objects whose
        /// parsed key compares equal to key. In take-all mode the same prefix is emitted once for
        /// every matching object.
        /// </summary>
        public IObservable<string> FindPrefix(TKey key)
        {
            if (_findKeyTakeAll)
            {
                return _proxyStorage.EnumerateObjects()
                    .Where(storageKey => TryGetKey(storageKey, out var k) && _artifactHandler.KeyComparer.Compare(k, key) == 0)
                    .Select(storageKey => storageKey.Split('/').First() + "/");
            }
            else
            {
                return _proxyStorage.EnumerateObjects()
                    .Where(storageKey => TryGetKey(storageKey, out var k) && _artifactHandler.KeyComparer.Compare(k, key) == 0)
                    .Select(storageKey => storageKey.Split('/').First() + "/")
                    .Take(1);
            }
        }

        /// <summary>
        /// Searches under each matching key prefix for an equal version and returns only the first
        /// key/version prefix.
        /// </summary>
        public IObservable<string> FindPrefix(TKey key, TVersion version)
        {
            return FindPrefix(key)
                .SelectMany(storageKey => _proxyStorage.EnumerateObjects(storageKey))
                .Where(storageKey => TryGetVersion(storageKey, out var v) && _artifactHandler.VersionComparer.Compare(v, version) == 0)
                .Select(storageKey => string.Join("/", storageKey.Split('/').Take(2)) + "/")
                .Take(1);
        }


        /// <summary>
        /// Bridges the observable to a task. The first prefix completes it, and an error or an
        /// empty sequence completes it with null.
        /// </summary>
        public async Task<string> FindPrefixAsync(TKey key, TVersion version)
        {
            var tcs = new TaskCompletionSource<string>();
            FindPrefix(key, version).Subscribe(pfx => tcs.SetResult(pfx), _ => tcs.TrySetResult(null!), () => tcs.TrySetResult(null!));

            var prefix = await tcs.Task;
            return prefix;
        }


        /// <summary>
        /// A null prefix concatenates as an empty string, so an artifact that is not found yields
        /// the bare path "etag".
        /// </summary>
        public async Task<string> FindGetETagPathAsync(TKey key, TVersion version)
        {
            var prefix = await FindPrefixAsync(key, version);
            return prefix + "etag";
        }

        public async Task<string> FindMetadataPathAsync(TKey key, TVersion version)
        {
            var prefix = await FindPrefixAsync(key, version);
            return prefix + "metadata";
        }

        public async Task<string> FindContentPathAsync(TKey key, TVersion version)
        {
            var prefix = await FindPrefixAsync(key, version);
            return prefix + "content";
        }
    }
}
