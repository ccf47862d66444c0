/*
 * Disposable contract for search-store access within one named repository: list artifact ids, read
 * an ETag, store a payload, delete with a cleanUp flag, and search by criteria.
 */
using System;
using System.Collections.Generic;
using Deployment.Repository;

namespace Deployment.Search
{
    public interface ISearchDbProxy<TKey, TVersion, TSearchCriteria, TPayload>
    :
        IDisposable
    {
        IEnumerable<ArtifactId<TKey, TVersion>> GetAll(string repositoryName);

        string GetEtag(string repositoryName, ArtifactId<TKey, TVersion> artifact);

        void Put(string repositoryName, ArtifactId<TKey, TVersion> artifact, TPayload payload);

        void Delete(string repositoryName, ArtifactId<TKey, TVersion> artifact, bool cleanUp);

        IEnumerable<ArtifactId<TKey, TVersion>> Search(string repositoryName, TSearchCriteria searchCriteria);
    }
}
