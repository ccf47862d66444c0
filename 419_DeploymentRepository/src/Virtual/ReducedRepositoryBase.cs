/*
 * Exposes a filtered view of another repository. Keys and versions enumerated from the source pass
 * through an asynchronous predicate, and metadata or content requests for artifacts that fail it
 * end in RepositoryNoSuchArtifactException. The predicate is either supplied by the caller or
 * built from configuration. In that case each ReductionPredicate is parsed once in the constructor
 * and evaluated by PredicateFromConfigurationAsync, which inverts the outcome when PositiveMatch
 * is false. Key enumeration calls the predicate with a default version; for configured predicates
 * this can trigger a scan of that key's versions in the source.
 */
using System;
using Deployment.Common;
using Deployment.Repository.Internal;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using insp = System.Diagnostics.CodeAnalysis.SuppressMessageAttribute;

namespace Deployment.Repository.Virtual
{
    /// <summary>Provides a base implementation of a repository decorator that filters artifacts.</summary>
    public abstract class ReducedRepositoryBase<TKey, TVersion> : RepositoryBase<TKey,TVersion>
    {
        #region Static members

        /// <summary>
        /// Configuration predicate with its strings already converted to TKey and TVersion through
        /// the artifact handler, so each query avoids reparsing.
        /// </summary>
        private class ParsedReductionPredicate
        {
            public ParsedReductionPredicate(ReductionPredicate predicate, IArtifactHandler<TKey, TVersion> artifactHandler)
            {
                // Key is mandatory. The version fields are optional and stay default when absent,
                // which PredicateFromConfigurationAsync treats as "no constraint".
                if (predicate.Key == null) throw new System.Configuration.ConfigurationErrorsException("Key is missing.");
                Key = artifactHandler.GetKeyFromConfigurationString(predicate.Key);
                Version = predicate.Version != null ? artifactHandler.GetVersionFromConfigurationString(predicate.Version) : default;
                VersionFrom = predicate.VersionFrom != null ? artifactHandler.GetVersionFromConfigurationString(predicate.VersionFrom) : default;
                VersionTo = predicate.VersionTo != null ? artifactHandler.GetVersionFromConfigurationString(predicate.VersionTo) : default;
            }

            public TKey Key { get; }
            public TVersion Version { get; }
            public TVersion VersionFrom { get; }
            public TVersion VersionTo { get; }
        }

        #endregion

        #region Instance fields

        private readonly IRepository<TKey, TVersion> _sourceRepository;
        /// <summary>
        /// Returns true for artifacts to be exposed. A default version asks whether the key as a
        /// whole should be exposed.
        /// </summary>
        private readonly System.Func<TKey, TVersion, Task<bool>> _predicate;

        #endregion

        #region Constructors

        /// <summary>Initializes the instance.</summary>
        /// <param name="name">The repository name.</param>
        /// <param name="isPublic">A value indicating whether the repository is considered publically available.</param>
        /// <param name="sourceRepository">The source repository.</param>
        /// <param name="predicate">A function returning items to be reduced.</param>
        /// <param name="environment">An environment in which the storage performs.</param>
        protected ReducedRepositoryBase(string name, bool isPublic, IRepository<TKey, TVersion> sourceRepository, System.Func<TKey, TVersion, Task<bool>> predicate, IEnvironment environment) : base(environment, false)
        {
            Name = name ?? throw new System.ArgumentNullException(nameof(name));
            IsPublic = isPublic;
            _sourceRepository = sourceRepository ?? throw new System.ArgumentNullException(nameof(sourceRepository));
            // The caller-supplied constructor requires a predicate, unlike the redirected variant,
            // which substitutes a no-op.
            _predicate = predicate ?? throw new System.ArgumentNullException(nameof(predicate)); ;
        }

        /// <summary>Initializes the instance.</summary>
        /// <param name="configuration">A configuration object.</param>
        /// <param name="environment">An environment in which the storage performs.</param>
        [insp("Reliability", "CA2000:Dispose objects before losing scope")]
        protected ReducedRepositoryBase(ReducedRepositoryConfiguration<TKey, TVersion> configuration, IEnvironment environment) : base(environment, true)
        {
            if (configuration == null) throw new System.ArgumentNullException(nameof(configuration));
            if (configuration.Name == null) throw new System.Configuration.ConfigurationErrorsException("Name is missing.");
            if (configuration.SourceRepository == null) throw new System.Configuration.ConfigurationErrorsException("SourceRepository is missing.");
            // A missing repository map is reported as the source repository being undefined,
            // because the name cannot be resolved.
            if (configuration.Repositories == null) throw new System.Configuration.ConfigurationErrorsException("Repository '" + configuration.SourceRepository + "' is undefined.");
            if (configuration.Predicates == null) throw new System.Configuration.ConfigurationErrorsException("Predicates are missing.");
            // TryGetValue leaves the field null for an unknown name, which the next check turns
            // into a configuration error.
            configuration.Repositories.TryGetValue(configuration.SourceRepository, out _sourceRepository); /// may be set to null
            if (_sourceRepository == null) throw new System.Configuration.ConfigurationErrorsException("Repository '" + configuration.SourceRepository + "' is undefined.");

            Name = configuration.Name;
            IsPublic = configuration.IsPublic;

            // ToArray parses every predicate eagerly, so a malformed key or version fails in the
            // constructor instead of at the first query.
            var predicates = configuration.Predicates.Select(predicate => new ParsedReductionPredicate(predicate, ArtifactHandler)).ToArray();
            // The lambda captures the configuration object and reads PositiveMatch on each call,
            // so changing that property after construction changes the filter.
            _predicate = (key, version) => PredicateFromConfigurationAsync(key, version, predicates, configuration.PositiveMatch);
        }

        /// <summary>Provides a predicate based on a configuration profile.</summary>
        private async Task<bool> PredicateFromConfigurationAsync(TKey key, TVersion version, ParsedReductionPredicate[] predicates, bool positiveMatch)
        {
            // If no version is specified and some predicate targets the key, the key is accepted when any of its versions is accepted.
            if (version == null && predicates.Any(predicate => ArtifactHandler.KeyComparer.Compare(key, predicate.Key) == 0))
            {
                // Key-level query for a targeted key: the full _predicate, including any
                // PositiveMatch inversion, is applied to each source version. Example: a predicate
                // with Key "A", VersionFrom 2.0 and PositiveMatch true, where the source has 1.0
                // and 2.1. Version 1.0 fails, 2.1 passes, so key A is listed.
                foreach (var artiVer in (await _sourceRepository.GetVersionsAsync(key, CancellationToken.None)).Select(x => x.Version))
                {
                    if (await _predicate(key, artiVer))
                    {
                        return true;
                    }
                }
                // No accepted version, including an empty version list, hides the key.
                return false;
            }

            // Within one predicate, all non-null constraints must hold. Across predicates, any
            // single match is enough. Both bounds are inclusive: with VersionFrom 1.0 and
            // VersionTo 2.0, version 2.0 matches and 2.1 does not.
            var match = predicates.Any(predicate =>
            {
                if (ArtifactHandler.KeyComparer.Compare(key, predicate.Key) != 0) return false;
                // With a null version this point is reached only when no predicate targets the
                // key, because the branch above has already returned. The result is therefore
                // false.
                if (version != null)
                {
                    if (predicate.Version != null && ArtifactHandler.VersionComparer.Compare(version, predicate.Version) != 0) return false;
                    if (predicate.VersionFrom != null && ArtifactHandler.VersionComparer.Compare(version, predicate.VersionFrom) < 0) return false;
                    if (predicate.VersionTo != null && ArtifactHandler.VersionComparer.Compare(version, predicate.VersionTo) > 0) return false;
                }
                return true;
            });
            // With PositiveMatch false, matching artifacts are hidden and everything else is
            // exposed. For example, an untargeted key then yields match false and is accepted.
            return positiveMatch ? match : !match;
        }

        /// <summary>Filters the specified <see cref="IObservable{T}"/> using an asynchronous predicate.</summary>
        private IObservable<T> AsyncWhere<T>(IObservable<T> source, System.Func<T, Task<bool>> asyncPredicate)
        {
            // Each item's predicate runs as a Task merged back by SelectMany. Items are emitted as
            // their predicates complete, so the output order can differ from the source order, and
            // a faulted predicate ends the sequence with an error.
            return source
                .SelectMany(async item => new { ShouldInclude = await asyncPredicate(item), Item = item })
                .Where(x => x.ShouldInclude)
                .Select(x => x.Item);
        }

        #endregion

        #region RepositoryBase<TKey,TVersion> overrides

        /// <summary>Gets the value that identifies the repository uniquely.</summary>
        public override string Name { get; }

        /// <summary>Gets a value indicating whether the repository is considered publically available.</summary>
        public override bool IsPublic { get; }

        /// <summary>Performs the actual task of <see cref="RepositoryBase{TKey,TVersion}.EnumerateKeysCore"/>.</summary>
        public override IObservable<TKey> EnumerateKeys()
        {
            var sourceKeys = _sourceRepository.EnumerateKeys();
            // A default version routes through the key-level branch of the configured predicate.
            var allowedKeys = AsyncWhere(sourceKeys, key => _predicate(key, default));
            return allowedKeys;
        }

        /// <summary>Performs the actual task of <see cref="RepositoryBase{TKey,TVersion}.EnumerateVersionsCore"/>.</summary>
        public override IObservable<ArtifactId<TKey, TVersion>> EnumerateVersions(TKey key)
        {
            // Null is rejected before the source repository is contacted.
            if (key == null)  throw new System.ArgumentNullException(nameof(key));
            var sourceIds = _sourceRepository.EnumerateVersions(key);
            var allowedIds = AsyncWhere(sourceIds, id => _predicate(id.Key, id.Version));
            return allowedIds;
        }

        /// <summary>Performs the actual task of <see cref="RepositoryBase{TKey,TVersion}.GetMetadataCore"/>.</summary>
        public override Task<RepositoryMetadataDownload> GetMetadataAsync(TKey key, TVersion version, string etag = null, System.IProgress<RepositoryProgressInfo> progress = null, CancellationToken cancellationToken = default, bool allowRedirection = false)
        {
            // The arguments are validated in this non-async wrapper so the exception surfaces at
            // the call itself rather than inside the returned task.
            if (key == null) throw new System.ArgumentNullException(nameof(key));
            if (version == null) throw new System.ArgumentNullException(nameof(version));
            return GetMetadataInternalAsync(key, version, etag, new AsyncContext(progress, cancellationToken));
        }

        private async Task<RepositoryMetadataDownload> GetMetadataInternalAsync(TKey key, TVersion version, string etag, AsyncContext ctx)
        {
            // The predicate is checked before the source is asked, so an artifact the source holds
            // is still reported as missing when filtered out.
            if (!await _predicate(key, version)) throw new RepositoryNoSuchArtifactException("The specified artifact does not meet a predicate.");
            return await _sourceRepository.GetMetadataAsync(key, version, etag, ctx.Progress, ctx.CancellationToken);
        }

        /// <summary>Performs the actual task of <see cref="RepositoryBase{TKey,TVersion}.GetContentCore"/>.</summary>
        public override Task<RepositoryContentDownload> GetContentAsync(TKey key, TVersion version, string etag = null, System.IProgress<RepositoryProgressInfo> progress = null, CancellationToken cancellationToken = default, bool allowRedirection = false)
        {
            // Same split as GetMetadataAsync: synchronous argument checks, then asynchronous work
            // with progress and token bundled into AsyncContext.
            if (key == null) throw new System.ArgumentNullException(nameof(key));
            if (version == null) throw new System.ArgumentNullException(nameof(version));
            return GetContentInternalAsync(key, version, etag, new AsyncContext(progress, cancellationToken));
        }

        private async Task<RepositoryContentDownload> GetContentInternalAsync(TKey key, TVersion version, string etag, AsyncContext ctx)
        {
            // A rejected artifact fails before any content is requested from the source.
            if (!await _predicate(key, version)) throw new RepositoryNoSuchArtifactException("The specified artifact does not meet a predicate.");
            return await _sourceRepository.GetContentAsync(key, version, etag, ctx.Progress, ctx.CancellationToken);
        }

        /// <summary>Performs the actual task of <see cref="RepositoryBase{TKey,TVersion}.GetBrowseDataCore"/>.</summary>
        public override Task<RepositoryBrowseDataDownload> GetBrowseDataAsync(string etag = null, System.IProgress<RepositoryProgressInfo> progress = null, CancellationToken cancellationToken = default, bool allowRedirection = false) => throw new System.NotSupportedException();

        /// <summary>Gets all storages this object is associated with, directly or indirectly.</summary>
        public override IEnumerable<Storage.IStorage> GetAssociatedStorages()
        {
            // This decorator owns no storage of its own.
            yield break;
        }

        /// <summary>Gets all repositories this object is associated with, directly or indirectly.</summary>
        public override IEnumerable<IRepository<TKey, TVersion>> GetAssociatedRepositories()
        {
            // Only the source repository is reported as associated.
            yield return _sourceRepository;
        }

        /// <summary>Gets a value indicating whether <see cref="InitializeSelf"/> has been called and the object is therefore initialized properly.</summary>
        protected override bool IsInitializedSelf => true;

        #endregion
    }
}
