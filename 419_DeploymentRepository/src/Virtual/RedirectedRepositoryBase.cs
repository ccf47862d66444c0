using Deployment.Common;
using Deployment.Repository.Internal;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using insp = System.Diagnostics.CodeAnalysis.SuppressMessageAttribute;

namespace Deployment.Repository.Virtual
{
    /// <summary>Provides a base implementation of a repository decorator that changes target of a download.</summary>
    public abstract class RedirectedRepositoryBase<TKey, TVersion> : RepositoryBase<TKey,TVersion>
    {
        #region Static members

        /// <summary>
        /// Configuration strings are parsed once, at construction, so a malformed key or version
        /// fails when the repository is built rather than on the first download.
        /// </summary>
        private class ParsedRedirectionSpec
        {
            public ParsedRedirectionSpec(RedirectionSpec spec, IReadOnlyDictionary<string, IRepository<TKey, TVersion>> repositories, IArtifactHandler<TKey, TVersion> artifactHandler)
            {
                if (spec.SourceKey == null) throw new System.Configuration.ConfigurationErrorsException("SourceKey is missing.");
                SourceKey = artifactHandler.GetKeyFromConfigurationString(spec.SourceKey);
                // An absent bound stays at the default value, which the matcher reads as "no
                // constraint"; for a value-type version the default would not be null and would be
                // compared.
                SourceVersion = spec.SourceVersion != null ? artifactHandler.GetVersionFromConfigurationString(spec.SourceVersion) : default;
                SourceVersionFrom = spec.SourceVersionFrom != null ? artifactHandler.GetVersionFromConfigurationString(spec.SourceVersionFrom) : default;
                SourceVersionTo = spec.SourceVersionTo != null ? artifactHandler.GetVersionFromConfigurationString(spec.SourceVersionTo) : default;

                IRepository<TKey, TVersion> targetRepository = null;
                if (spec.TargetRepository != null)
                {
                    // The lookup result alone decides the error, so a name mapped to a null
                    // repository is reported as undefined just like a missing name.
                    repositories.TryGetValue(spec.TargetRepository, out targetRepository);
                    if (targetRepository == null) throw new System.Configuration.ConfigurationErrorsException("Repository '" + spec.TargetRepository + "' is undefined.");
                }
                // A null target means that part of the artifact id is kept; a spec with no targets
                // at all matches but changes nothing.
                Redirection = new Redirection
                {
                    TargetRepository = targetRepository,
                    TargetKey = spec.TargetKey != null ? artifactHandler.GetKeyFromConfigurationString(spec.TargetKey) : default,
                    TargetVersion = spec.TargetVersion != null ? artifactHandler.GetVersionFromConfigurationString(spec.TargetVersion) : default
                };
            }

            public TKey SourceKey { get; }
            public TVersion SourceVersion { get; }
            public TVersion SourceVersionFrom { get; }
            public TVersion SourceVersionTo { get; }
            public Redirection Redirection { get; }
        }

        /// <summary>Provides additional information about a redirection by <see cref="RedirectedRepositoryBase{TKey,TVersion}"/>.</summary>
        public class Redirection
        {
            /// <summary>Gets or sets the target repository. If <see langword="null"/>, the source repository is not changed by this redirection.</summary>
            public IRepository<TKey, TVersion> TargetRepository { get; set; }

            /// <summary>Gets or sets the target key. If <see langword="null"/>, the source key is not changed by this redirection.</summary>
            public TKey TargetKey { get; set; }

            /// <summary>Gets or sets the target version. If <see langword="null"/>, the source version is not changed by this redirection.</summary>
            public TVersion TargetVersion { get; set; }
        }

        #endregion

        #region Instance fields

        private readonly IRepository<TKey, TVersion> _sourceRepository;
        private readonly System.Func<TKey, TVersion, Task<Redirection>> _asyncSelector;

        #endregion

        #region Constructors

        /// <summary>Initializes the instance.</summary>
        /// <param name="name">The repository name.</param>
        /// <param name="isPublic">A value indicating whether the repository is considered publically available.</param>
        /// <param name="sourceRepository">The source repository.</param>
        /// <param name="asyncSelector">
        /// A function converting ids of original artifacts to ids of target artifacts and the target repository or <see langword="null"/> to use the original repository
        /// for the specified pair of key and version.
        /// </param>
        /// <param name="environment">An environment in which the storage performs.</param>
        protected RedirectedRepositoryBase(string name, bool isPublic, IRepository<TKey, TVersion> sourceRepository, System.Func<TKey, TVersion, Task<Redirection>> asyncSelector, IEnvironment environment) : base(environment, false)
        {
            Name = name ?? throw new System.ArgumentNullException(nameof(name));
            IsPublic = isPublic;
            _sourceRepository = sourceRepository ?? throw new System.ArgumentNullException(nameof(sourceRepository));
            // With no selector, every request resolves to a null redirection and passes through to
            // the source repository unchanged.
            _asyncSelector = asyncSelector ?? ((key, version) => Task.FromResult<Redirection>(null));
        }

        /// <summary>Initializes the instance.</summary>
        /// <param name="configuration">A configuration object.</param>
        /// <param name="environment">An environment in which the storage performs.</param>
        [insp("Reliability", "CA2000:Dispose objects before losing scope")]
        protected RedirectedRepositoryBase(RedirectedRepositoryConfiguration<TKey, TVersion> configuration, IEnvironment environment) : base(environment, true)
        {
            if (configuration == null) throw new System.ArgumentNullException(nameof(configuration));
            if (configuration.Name == null) throw new System.Configuration.ConfigurationErrorsException("Name is missing.");
            if (configuration.SourceRepository == null) throw new System.Configuration.ConfigurationErrorsException("SourceRepository is missing.");
            // A missing repository map is reported as an undefined source repository, the same
            // message as a failed lookup below.
            if (configuration.Repositories == null) throw new System.Configuration.ConfigurationErrorsException("Repository '" + configuration.SourceRepository + "' is undefined.");
            if (configuration.Redirections == null) throw new System.Configuration.ConfigurationErrorsException("Redirections are missing.");
            // TryGetValue sets the field to null when the name is absent, which the next line
            // turns into a configuration error.
            configuration.Repositories.TryGetValue(configuration.SourceRepository, out _sourceRepository); /// may be set to null
            if (_sourceRepository == null) throw new System.Configuration.ConfigurationErrorsException("Repository '" + configuration.SourceRepository + "' is undefined.");

            Name = configuration.Name;
            IsPublic = configuration.IsPublic;

            // ToArray forces every spec to be parsed here, so configuration errors surface in the
            // constructor and not lazily on a later download.
            var parsedRedirectionSpecs = configuration.Redirections.Select(r => new ParsedRedirectionSpec(r, configuration.Repositories, ArtifactHandler)).ToArray();
            _asyncSelector = (key, version) => AsyncSelectorFromConfigurationAsync(key, version, parsedRedirectionSpecs);
        }

        /// <summary>Provides a selector asynchronously based on a configuration profile.</summary>
        private Task<Redirection> AsyncSelectorFromConfigurationAsync(TKey key, TVersion version, ParsedRedirectionSpec[] parsedRedirectionSpecs)
        {
            // Specs are tried in configuration order and the first match wins, so a narrower rule
            // must be listed before a broader one for the same key.
            var matchingSpec = parsedRedirectionSpecs.Where(rs => ArtifactHandler.KeyComparer.Compare(key, rs.SourceKey) == 0)
                                                     .FirstOrDefault(rs =>
                                                     {
                                                         // An exact version and a From/To range may all be
                                                         // set on one spec; all given constraints must hold.
                                                         // Bounds are inclusive: From 1.0 and To 2.0 match
                                                         // both 1.0 and 2.0.
                                                         if (rs.SourceVersion != null && ArtifactHandler.VersionComparer.Compare(rs.SourceVersion, version) != 0) return false;
                                                         if (rs.SourceVersionFrom != null && ArtifactHandler.VersionComparer.Compare(version, rs.SourceVersionFrom) < 0) return false;
                                                         if (rs.SourceVersionTo != null && ArtifactHandler.VersionComparer.Compare(version, rs.SourceVersionTo) > 0) return false;
                                                         return true;
                                                     });
            // No matching spec yields null, which leaves the request unredirected.
            return Task.FromResult(matchingSpec?.Redirection);
        }

        #endregion

        #region RepositoryBase<TKey,TVersion> overrides

        /// <summary>Gets the value that identifies the repository uniquely.</summary>
        public override string Name { get; }

        /// <summary>Gets a value indicating whether the repository is considered publically available.</summary>
        public override bool IsPublic { get; }

        /// <summary>Performs the actual task of <see cref="RepositoryBase{TKey,TVersion}.EnumerateKeysCore"/>.</summary>
        public override System.IObservable<TKey> EnumerateKeys() => _sourceRepository.EnumerateKeys();

        /// <summary>Performs the actual task of <see cref="RepositoryBase{TKey,TVersion}.EnumerateVersionsCore"/>.</summary>
        public override System.IObservable<ArtifactId<TKey, TVersion>> EnumerateVersions(TKey key) => _sourceRepository.EnumerateVersions(key);

        /// <summary>Performs the actual task of <see cref="RepositoryBase{TKey,TVersion}.GetMetadataCore"/>.</summary>
        public override async Task<RepositoryMetadataDownload> GetMetadataAsync(TKey key, TVersion version, string etag = null, System.IProgress<RepositoryProgressInfo> progress = null, CancellationToken cancellationToken = default, bool allowRedirection = false)
        {
            (var source, var _key, var _version) = (_sourceRepository, key, version);
            // The selector sees the original key and version, not the redirected ones, so a
            // redirection is applied once and never chained.
            var redirection = await _asyncSelector(key, version);
            ApplyRedirection(redirection, ref source, ref _key, ref _version);
            // The etag and allowRedirection arguments are not passed on to the target repository.
            return await source.GetMetadataAsync(_key, _version, progress: progress, cancellationToken: cancellationToken);
        }

        /// <summary>Performs the actual task of <see cref="RepositoryBase{TKey,TVersion}.GetContentCore"/>.</summary>
        public override async Task<RepositoryContentDownload> GetContentAsync(TKey key, TVersion version, string etag = null, System.IProgress<RepositoryProgressInfo> progress = null, CancellationToken cancellationToken = default, bool allowRedirection = false)
        {
            (var source, var _key, var _version) = (_sourceRepository, key, version);
            var redirection = await _asyncSelector(key, version);
            ApplyRedirection(redirection, ref source, ref _key, ref _version);
            return await source.GetContentAsync(_key, _version, progress: progress, cancellationToken: cancellationToken);
        }

        /// <summary>Performs the actual task of <see cref="RepositoryBase{TKey,TVersion}.GetBrowseDataCore"/>.</summary>
        public override Task<RepositoryBrowseDataDownload> GetBrowseDataAsync(string etag = null, System.IProgress<RepositoryProgressInfo> progress = null, CancellationToken cancellationToken = default, bool allowRedirection = false) => throw new System.NotSupportedException();

        /// <summary>
        /// Each target replaces its part only when it is non-null, so a redirection may change the
        /// repository, key and version independently.
        /// </summary>
        private void ApplyRedirection(Redirection redirection, ref IRepository<TKey, TVersion> source, ref TKey key, ref TVersion version)
        {
            if (redirection == null) return;
            if (redirection.TargetRepository != null) source = redirection.TargetRepository;
            if (redirection.TargetKey != null) key = redirection.TargetKey;
            if (redirection.TargetVersion != null) version = redirection.TargetVersion;
        }

        /// <summary>Gets all storages this object is associated with, directly or indirectly.</summary>
        public override IEnumerable<Storage.IStorage> GetAssociatedStorages()
        {
            yield break;
        }

        /// <summary>Gets all repositories this object is associated with, directly or indirectly.</summary>
        public override IEnumerable<IRepository<TKey, TVersion>> GetAssociatedRepositories()
        {
            // Only the source repository is reported; target repositories named in redirections
            // are not listed here.
            yield return _sourceRepository;
        }

        /// <summary>Gets a value indicating whether <see cref="InitializeSelf"/> has been called and the object is therefore initialized properly.</summary>
        protected override bool IsInitializedSelf => true;

        #endregion
    }
}
