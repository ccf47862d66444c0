using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Deployment.Repository;

namespace Deployment.Search
{
    /// <summary>
    /// Searches one repository in the database that a local crawler fills. An artifact is found
    /// when it matches any of the criteria given.
    /// </summary>
    public abstract class LocalSearchServiceBase<TArtifactKey, TArtifactVersion, TSearchCriteria, TSearchPayload, TSearchDbContext>
        : ISearchService<TArtifactKey, TArtifactVersion, TSearchCriteria>
        where TSearchCriteria : ISearchCriteria<TArtifactKey, TArtifactVersion>
        where TSearchDbContext : ISearchDbProxy<TArtifactKey, TArtifactVersion, TSearchCriteria, TSearchPayload>
    {
        private readonly string _repositoryName;
        private readonly ILocalSearchCrawler<TSearchDbContext> _crawler;

        protected LocalSearchServiceBase(string repositoryName, ILocalSearchCrawler<TSearchDbContext> crawler)
        {
            _repositoryName = repositoryName ?? throw new ArgumentNullException(nameof(repositoryName));
            _crawler = crawler ?? throw new ArgumentNullException(nameof(crawler));
        }

        protected abstract IArtifactHandler<TArtifactKey, TArtifactVersion> ArtifactHandler { get; }

        /// <summary>
        /// Null while the crawler is switched off; else whether it has finished a crawl.
        /// </summary>
        public bool? IsSearchDatabaseInitialized => _crawler.IsEnabled ? _crawler.UpdateCount > 0 : null;

        /// <summary>
        /// When set, a search waits for the crawler's first crawl instead of searching an empty
        /// database.
        /// </summary>
        public bool WaitForInitialization { get; set; }

        public IObservable<ArtifactId<TArtifactKey, TArtifactVersion>> Search(params TSearchCriteria[] searchCriteria) =>
            Observable.Create<ArtifactId<TArtifactKey, TArtifactVersion>>(async (observer, cancellationToken) =>
            {
                if (!_crawler.IsEnabled)
                    throw new InvalidOperationException("The search is switched off.");

                while (WaitForInitialization && _crawler.UpdateCount == 0)
                    await Task.Delay(100, cancellationToken);

                var seen = new HashSet<ArtifactId<TArtifactKey, TArtifactVersion>>(new ArtifactIdEqualityComparer<TArtifactKey, TArtifactVersion>(ArtifactHandler));
                using var db = _crawler.CreateSearchDbProxy();
                foreach (var criteria in searchCriteria)
                    foreach (var artifact in db.Search(_repositoryName, criteria))
                        if (seen.Add(artifact))
                            observer.OnNext(artifact);
                observer.OnCompleted();
            });
    }
}
