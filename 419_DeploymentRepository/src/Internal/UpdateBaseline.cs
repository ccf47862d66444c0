/*
 * Keeps a concurrent set of known artifact ids, compared through the artifact handler, and
 * announces each id that actually enters the set; RepositoryWatcher listens to those announcements
 * to check the new key. Two ignore lists, by key and by id, are kept beside the set. They
 * round-trip through a JSON document whose entries are dictionaries produced by the handler.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reactive.Subjects;
using System.Text;
using ConcurrentCollections;
using Newtonsoft.Json;

namespace Deployment.Repository.Internal
{
    internal class UpdateBaseline<TKey, TVersion> : IUpdateBaseline<TKey, TVersion>
    {
        private readonly IArtifactHandler<TKey, TVersion> _artifactHandler;
        /// <summary>
        /// Equality comes from the handler-based comparer, so two ids the handler deems equal
        /// occupy one slot.
        /// </summary>
        private readonly ConcurrentHashSet<ArtifactId<TKey, TVersion>> _set;

        private readonly Subject<ArtifactId<TKey, TVersion>> _artifactAddedSubject = new();

        public UpdateBaseline(IArtifactHandler<TKey, TVersion> artifactHandler) // hashset that only allows unique entries
        {
            _artifactHandler = artifactHandler ?? throw new ArgumentNullException(nameof(artifactHandler));

            var idComparer = new ArtifactIdEqualityComparer<TKey, TVersion>(artifactHandler);
            var keyComparer = new KeyEqualityComparer<TKey, TVersion>(artifactHandler);
            _set = new ConcurrentHashSet<ArtifactId<TKey, TVersion>>(idComparer);

            // The ignore lists use the same comparers as the set, so the watcher's Contains checks
            // match on handler equality.
            IgnoreListByKey = new ConcurrentHashSet<TKey>(keyComparer);
            IgnoreListById = new ConcurrentHashSet<ArtifactId<TKey, TVersion>>(idComparer);
        }

        public ICollection<TKey> IgnoreListByKey { get; }
        public ICollection<ArtifactId<TKey, TVersion>> IgnoreListById { get; }

        public IObservable<ArtifactId<TKey, TVersion>> WhenArtifactAdded => _artifactAddedSubject;

        public int Count => _set.Count;
        public bool IsReadOnly => false;
        /// <summary>
        /// Clear and Remove raise no notification; only additions are announced.
        /// </summary>
        public void Clear() => _set.Clear();
        public bool Contains(ArtifactId<TKey, TVersion> item) => _set.Contains(item);
        public void CopyTo(ArtifactId<TKey, TVersion>[] array, int arrayIndex) => ((ICollection<ArtifactId<TKey, TVersion>>)_set).CopyTo(array, arrayIndex);
        public IEnumerator<ArtifactId<TKey, TVersion>> GetEnumerator() => _set.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => _set.GetEnumerator();
        public bool Remove(ArtifactId<TKey, TVersion> item) => _set.TryRemove(item);
        public void Add(ArtifactId<TKey, TVersion> item)
        {
            // Adding an id already present returns false and emits nothing, so watchers are not
            // triggered twice for one id.
            if (_set.Add(item))
            {
                _artifactAddedSubject.OnNext(item);
            }
        }

        public void LoadIgnoreList(Stream stream)
        {
            if (stream == null)
                throw new ArgumentNullException(nameof(stream));

            // leaveOpen keeps the caller's stream usable after the reader is disposed; a
            // byte-order mark overrides the UTF-8 default.
            using var sr = new StreamReader(stream, Encoding.UTF8, detectEncodingFromByteOrderMarks: true, bufferSize: 80 * 1024, leaveOpen: true);
            var json = sr.ReadToEnd();
            var schema = JsonConvert.DeserializeObject<Schema>(json)!;

            // The lists are cleared only after parsing succeeds, so JSON that fails to parse
            // leaves the previous contents intact; a successful load replaces the lists rather
            // than merging into them.
            IgnoreListById.Clear();
            IgnoreListByKey.Clear();

            foreach (var dict in schema!.IgnoreIds!)
            {
                // Each id entry is one dictionary carrying both the key fields and the version
                // fields, as SaveIgnoreList writes them.
                var key = _artifactHandler.GetKeyFromDictionary(dict);
                var version = _artifactHandler.GetVersionFromDictionary(dict);
                var id = new ArtifactId<TKey, TVersion>(key, version);
                IgnoreListById.Add(id);
            }

            foreach (var dict in schema!.IgnoreKeys!)
            {
                var key = _artifactHandler.GetKeyFromDictionary(dict);
                IgnoreListByKey.Add(key);
            }
        }
        public void SaveIgnoreList(Stream stream)
        {
            if (stream == null)
                throw new ArgumentNullException(nameof(stream));

            // Disposing the writer at method end flushes the JSON into the stream, which stays
            // open for the caller.
            using var sw = new StreamWriter(stream, Encoding.UTF8, bufferSize: 80 * 1024, leaveOpen: true);
            // The document has the shape {"IgnoreIds":[{…}],"IgnoreKeys":[{…}]}, with each entry
            // holding the fields the handler writes.
            var schema = new Schema
            {
                IgnoreIds = IgnoreListById.Select(id =>
                {
                    var dict = new Dictionary<string, string>();
                    _artifactHandler.PutKeyIntoDictionary(id.Key, dict);
                    _artifactHandler.PutVersionIntoDictionary(id.Version, dict);
                    return dict;
                }).ToArray(),
                IgnoreKeys = IgnoreListByKey.Select(key =>
                {
                    var dict = new Dictionary<string, string>();
                    _artifactHandler.PutKeyIntoDictionary(key, dict);
                    return dict;
                }).ToArray(),
            };
            var json = JsonConvert.SerializeObject(schema);
            sw.Write(json);
        }

        private class Schema
        {
            public Dictionary<string, string>[]? IgnoreIds { get; set; }
            public Dictionary<string, string>[]? IgnoreKeys { get; set; }
        }
    }
}
