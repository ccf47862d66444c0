/*
 * Contract for a search service that reports initialization state, with null allowed as a value,
 * and returns matching artifact ids as an observable.
 */
using System;
using Deployment.Repository;

namespace Deployment.Search
{
    public interface ISearchService<TKey, TVersion, TSearchCriteria>
    where TSearchCriteria : ISearchCriteria<TKey, TVersion>
    {
        bool? IsSearchDatabaseInitialized { get; }

        bool WaitForInitialization { get; set; }

        /// <summary>
        /// The params array lets callers pass any number of criteria, including none.
        /// </summary>
        IObservable<ArtifactId<TKey, TVersion>> Search(params TSearchCriteria[] searchCriteria);
    }
}
