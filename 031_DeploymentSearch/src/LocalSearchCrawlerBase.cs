/*
 * Keeps a search database in step with every repository of a collection. When the options enable
 * it, the constructor runs the provider's create script and registers CrawlAsync with the update
 * scheduler at the configured interval. CrawlAsync holds a one-slot semaphore so crawls do not
 * overlap, visits each repository by name, and counts finished crawls. LocalSearchServiceBase
 * reads this count to tell whether the database holds data yet. For each repository the crawler
 * lists all keys and versions and stores every non-null payload from GetPayloadAsync, passing in
 * the stored ETag so unchanged artifacts can be skipped. It then deletes the stored artifacts the
 * repository no longer lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using System.Threading;
using System.Threading.Tasks;
using Deployment.Common;
using Deployment.Repository;
using Deployment.UpdateScheduler.Services.UpdateScheduler;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace Deployment.Search
{
    /// <summary>
    /// Keeps the search database in step with the repositories of a collection: each crawl stores
    /// the artifacts that are new or changed (by their ETag) and deletes those that are gone. The
    /// update scheduler runs the crawls; <see cref="CrawlAsync"/> runs one at once.
    /// </summary>
    public abstract class LocalSearchCrawlerBase<TRepository, TRepositoryCollection, TArtifactKey, TArtifactVersion,
                                                 TSearchCriteria, TSearchPayload, TSearchDbContext, TSearchDbContextProvider>
        : ILocalSearchCrawler<TSearchDbContext>
        where TRepository : IRepository<TArtifactKey, TArtifactVersion>
        where TRepositoryCollection : IRepositoryCollection<TRepository, TArtifactKey, TArtifactVersion>
        where TSearchDbContext : ISearchDbProxy<TArtifactKey, TArtifactVersion, TSearchCriteria, TSearchPayload>
        where TSearchDbContextProvider : ISearchDbProxyProvider<TSearchDbContext, TArtifactKey, TArtifactVersion, TSearchCriteria, TSearchPayload>
    {
        private readonly TRepositoryCollection _repositoryCollection;
        private readonly LocalSearchCrawlerOptions _options;
        private readonly TSearchDbContextProvider _dbContextProvider;
        /// <summary>
        /// With one slot, a second caller waits until the running crawl releases it.
        /// </summary>
        private readonly SemaphoreSlim _crawling = new SemaphoreSlim(1, 1);
        /// <summary>
        /// Raised only through Interlocked and read through Volatile, so threads other than the
        /// crawler's see finished counts.
        /// </summary>
        private int _updateCount;

        protected LocalSearchCrawlerBase(TRepositoryCollection repositoryCollection,
                                         IOptions<LocalSearchCrawlerOptions> options,
                                         TSearchDbContextProvider dbContextProvider,
                                         IEnvironment environment,
                                         IUpdateScheduler updateScheduler,
                                         string artifactKind)
        {
            _repositoryCollection = repositoryCollection ?? throw new ArgumentNullException(nameof(repositoryCollection));
            // Missing options fall back to the defaults: enabled, every ten minutes.
            _options = options?.Value ?? new LocalSearchCrawlerOptions();
            _dbContextProvider = dbContextProvider ?? throw new ArgumentNullException(nameof(dbContextProvider));
            Environment = environment ?? throw new ArgumentNullException(nameof(environment));

            // A disabled crawler creates no schema and is not scheduled, but CrawlAsync itself
            // does not check IsEnabled.
            if (IsEnabled)
            {
                _dbContextProvider.ExecuteCreateScript();
                // With no scheduler, crawls happen only when CrawlAsync is called directly.
                updateScheduler?.RegisterCrawler(artifactKind, _options.Interval, CrawlAsync);
            }
        }

        protected IEnvironment Environment { get; }

        protected abstract IArtifactHandler<TArtifactKey, TArtifactVersion> ArtifactHandler { get; }

        /// <summary>
        /// What is stored for one artifact; null when the ETag given still matches or there is
        /// nothing to store.
        /// </summary>
        protected abstract Task<TSearchPayload> GetPayloadAsync(TRepository repository, TArtifactKey key, TArtifactVersion version, string etag, CancellationToken cancellationToken);

        public TSearchDbContext CreateSearchDbProxy() => _dbContextProvider.CreateSearchDbProxy();

        /// <summary>
        /// The number of finished crawls.
        /// </summary>
        public int UpdateCount => Volatile.Read(ref _updateCount);

        public bool IsEnabled => _options.Enabled;

        /// <summary>
        /// Crawls every repository of the collection once; a crawl that is already running is
        /// waited for first.
        /// </summary>
        public async Task CrawlAsync(CancellationToken cancellationToken)
        {
            // Waiting is outside the try, so a wait that is cancelled before the slot is taken
            // does not release a slot it never held.
            await _crawling.WaitAsync(cancellationToken);
            try
            {
                foreach (var name in await _repositoryCollection.GetRepositoryNamesAsync(cancellationToken))
                {
                    var repository = await _repositoryCollection.GetRepositoryAsync(name, cancellationToken);
                    // Names for which the collection returns no repository are skipped.
                    if (repository != null)
                        await CrawlRepositoryAsync(name, repository, cancellationToken);
                }
                // Reached only when every repository was crawled without throwing; a cancelled or
                // failed crawl is not counted.
                Interlocked.Increment(ref _updateCount);
            }
            finally
            {
                _crawling.Release();
            }
        }

        private async Task CrawlRepositoryAsync(string repositoryName, TRepository repository, CancellationToken cancellationToken)
        {
            // Artifacts are matched through the handler's key and version comparers, not by
            // reference.
            var comparer = new ArtifactIdEqualityComparer<TArtifactKey, TArtifactVersion>(ArtifactHandler);
            var found = new List<ArtifactId<TArtifactKey, TArtifactVersion>>();
            // Every key and version is gathered in memory before the database is touched.
            foreach (var key in await repository.EnumerateKeys().ToList().ToTask(cancellationToken))
                found.AddRange(await repository.EnumerateVersions(key).ToList().ToTask(cancellationToken));

            using var db = CreateSearchDbProxy();
            var stored = db.GetAll(repositoryName).ToList();

            foreach (var artifact in found.Distinct(comparer))
            {
                cancellationToken.ThrowIfCancellationRequested();
                // Only artifacts that are already stored pass their ETag; a new artifact passes
                // null, so its payload is always fetched.
                var etag = stored.Contains(artifact, comparer) ? db.GetEtag(repositoryName, artifact) : null;
                try
                {
                    var payload = await GetPayloadAsync(repository, artifact.Key, artifact.Version, etag, cancellationToken);
                    if (payload != null)
                        db.Put(repositoryName, artifact, payload);
                }
                catch (Exception ex) when (!(ex is OperationCanceledException))
                {
                    Environment.Logger?.LogError(ex, $"{GetType().Name}({repositoryName}): {artifact.Key} {artifact.Version} was not indexed: {ex.Message}");
                }
            }

            // Computed against the repository's listing, so an artifact that failed to index is
            // not deleted.
            var gone = stored.Where(artifact => !found.Contains(artifact, comparer)).ToList();
            for (var i = 0; i < gone.Count; i++)
                db.Delete(repositoryName, gone[i], cleanUp: i == gone.Count - 1);
        }
    }
}
