namespace Deployment.Repository.Setup.Internal.OemSetupCache
{
    using Deployment.Common;
    using Deployment.Storage;
    using System;
    using System.Collections.Concurrent;
    using System.IO;
    using System.IO.Abstractions;
    using System.IO.Compression;
    using System.Linq;
    using System.Threading;

    /// <summary>
    /// Caches the setup id read from the manifest inside each stored archive, keyed by storage key
    /// and tagged with the ETag it was read under.
    /// </summary>
    public class OemSetupCache : IOemSetupCache
    {
        private readonly IStorage _storage;
        private readonly IFileSystem _fileSystem;
        private readonly ConcurrentDictionary<string, OemSetupInformation> _oemCache = new ConcurrentDictionary<string, OemSetupInformation>();
        private readonly ConcurrentDictionary<string, SemaphoreSlim> _locks = new ConcurrentDictionary<string, SemaphoreSlim>();

        public OemSetupCache(IStorage storage, IFileSystem fileSystem)
        {
            _storage = storage;
            _fileSystem = fileSystem;
        }

        /// <summary>
        /// Gets the information from cache. If the value is no longer present, queries the storage for the updated value.
        /// </summary>
        /// <param name="key">The cache key.</param>
        /// <returns>The SetupId</returns>
        public SetupId GetInformation(string key)
        {
            // One semaphore per key serialises lookups and refreshes of that key, while different
            // keys proceed in parallel; semaphores are never removed.
            var semaphore = _locks.GetOrAdd(key, _ => new SemaphoreSlim(1, 1));
            semaphore.Wait();

            try
            {
                if (_oemCache.TryGetValue(key, out var value))
                {
                    // The stored ETag is passed along; a null stream is taken to mean the object
                    // is unchanged, so the cached id is returned without reading the archive.
                    var streamResult = _storage.GetObjectContentAsync(key, value.Etag).Result;
                    if (streamResult.Stream == null)
                        return value.Id;

                    // A non-null stream means the object changed and the archive is read again.
                    return UpdateCache(key);
                }

                return UpdateCache(key);
            }
            finally
            {
                semaphore.Release();
            }
        }

        private SetupId UpdateCache(string key)
        {
            var setupInformation = GetSetupInformation(key);
            // An archive without a manifest is not cached, so every call re-reads it.
            if (setupInformation == null)
                return null;

            Add(key, setupInformation);
            return setupInformation.Id;
        }

        private OemSetupInformation GetSetupInformation(string spec)
        {
            var source = _storage.GetObjectContentAsync(spec).Result;
            // The download is copied to a temporary seekable stream because ZipArchive in read
            // mode needs to seek.
            using var temporaryStream = new TemporaryStream(_fileSystem);

            source.Stream.CopyTo(temporaryStream);
            // The ETag is captured before the source is disposed so the cache entry matches the
            // content actually read.
            var theEtag = source.Metadata.ETag;
            source.Dispose();
            temporaryStream.Position = 0;

            using (var archive = new ZipArchive(temporaryStream))
            {
                // Matches by file name only, so the first "manifest.json" in any folder of the
                // archive is used.
                var entry = archive.Entries.FirstOrDefault(r => r.Name.Equals("manifest.json"));

                if (entry == null)
                    return null;

                var content = "";
                using (Stream entryStream = entry.Open())
                {
                    using (var reader = new StreamReader(entryStream))
                    {
                        content = reader.ReadToEnd();
                    }
                }

                var manifest = Newtonsoft.Json.JsonConvert.DeserializeObject<SetupIdOemManifest>(content);

                var id = new SetupId(
                    new SetupKey()
                    {
                        Bit = manifest.OemSetupId.SetupInformation.Bit,
                        Generation = manifest.OemSetupId.SetupInformation.Generation,
                        Product = manifest.OemSetupId.SetupInformation.Product
                    },
                    new SetupVersion()
                    {
                        Patch = manifest.OemSetupId.SetupInformation.Version.Patch,
                        Annotation = manifest.OemSetupId.SetupInformation.Version.Annotation,
                        Build = manifest.OemSetupId.SetupInformation.Version.Build,
                        Hotfix = manifest.OemSetupId.SetupInformation.Version.Hotfix
                    });

                return new OemSetupInformation
                {
                    Id = id,
                    Etag = theEtag
                };
            }
        }

        private void Add(string spec, OemSetupInformation setupInformation)
        {
            // Remove then add replaces any older entry; callers hold the per-key semaphore, so no
            // other thread writes this key in between.
            _oemCache.TryRemove(spec, out var _);
            _oemCache.TryAdd(spec, setupInformation);
        }
    }

    /// <summary>
    /// The class to contain the entities.
    /// </summary>
    public class OemSetupInformation
    {
        public string Etag { get; set; }
        public SetupId Id { get; set; }
    }
}
