/*
 * Caches extracted package metadata as files in a separate storage. Each file is named after the
 * package object's folder and a short hash of the object's ETag, so a changed package never
 * matches stale metadata. Reads go through the shared fallback: if the file is missing or
 * unreadable, the caller's callback runs and the read is retried once. Writes initialize the
 * storage on demand and swallow every failure.
 */
using Deployment.Common;
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.IO.Abstractions;
using Deployment.Storage;

namespace Deployment.Repository.Package.Source
{
    internal class LocalPackageRepositoryMetadataStore
    {
        private readonly IStorage _metadataStorage;
        private readonly IFileSystem _fileSystem;

        public LocalPackageRepositoryMetadataStore(IStorage metadataStorage, IFileSystem fileSystem)
        {
            _metadataStorage = metadataStorage ?? throw new ArgumentNullException(nameof(metadataStorage));
            _fileSystem = fileSystem ?? throw new ArgumentNullException(nameof(fileSystem));
        }

        public IStorage Storage => _metadataStorage;

        public Task<TemporaryStream> GetMetadataAsync(string storageKey, string etag, Func<Task> whenNotExists, CancellationToken cancellationToken)
            => LocalPackageRepositoryFallbackUtil.ExecuteAsync(() => Task.CompletedTask, () => DoGetMetadataAsync(storageKey, etag, cancellationToken), whenNotExists, null);

        /// <summary>
        /// Any failure, including a missing file, becomes (null, false), which triggers the
        /// fallback. On success the caller owns the returned stream, which is rewound to the start.
        /// </summary>
        private async Task<(TemporaryStream, bool)> DoGetMetadataAsync(string storageKey, string etag, CancellationToken cancellationToken)
        {
            try
            {
                string fileName = GetFileName(storageKey, etag, "meta");
                using (var soc = await _metadataStorage.GetObjectContentAsync(fileName, cancellationToken: cancellationToken))
                {
                    var result = new TemporaryStream(_fileSystem);
                    await soc.Stream.CopyToAsync(result, cancellationToken: cancellationToken);
                    result.Position = 0;
                    return (result, true);
                }
            }
            catch
            {
                return (null, false);
            }
        }

        public async Task UpdateMetadataAsync(string storageKey, string etag, TemporaryStream stream, CancellationToken cancellationToken)
        {
            try
            {
                // Initializes the metadata storage lazily, so the store can be built before that
                // storage exists.
                if (!_metadataStorage.IsInitialized) await _metadataStorage.InitializeAsync(cancellationToken);
                string fileName = GetFileName(storageKey, etag, "meta");
                await _metadataStorage.CreateObjectAsync(fileName, stream, cancellationToken);
            }
            catch { }
        }

        /// <summary>
        /// For storageKey "a/b/c/x.package" and kind "meta" this returns "a/b/c/" plus the first 8
        /// lowercase hex digits of the SHA-256 of the UTF-8 etag, plus ".meta".
        /// </summary>
        private static string GetFileName(string storageKey, string etag, string kind)
        {
            using (var sha256 = SHA256.Create())
            {
                byte[] etagBytes = Encoding.UTF8.GetBytes(etag);
                byte[] hashBytes = sha256.ComputeHash(etagBytes);
                etag = BitConverter.ToString(hashBytes).Replace("-", "").ToLowerInvariant().Substring(0, 8);
            }
            var storageKeySegments = storageKey.Split('/');
            var dir = string.Join("/", storageKeySegments.Take(storageKeySegments.Length - 1));
            return $"{dir}/{etag}.{kind}";
        }
    }
}
