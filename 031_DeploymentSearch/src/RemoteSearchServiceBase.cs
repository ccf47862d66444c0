/*
 * Searches on the servers behind remote repositories rather than in a local database. For each
 * remote repository and each criterion it sends the serialised criterion as a query to the
 * repository's "search" resource. Each returned dictionary of key and version parameters is turned
 * into an artifact id and emitted once, across all repositories and criteria. Repositories that
 * are not remote are skipped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Reactive.Linq;
using Deployment.Repository;
using Deployment.Repository.Source;
using Newtonsoft.Json;

namespace Deployment.Search
{
    /// <summary>
    /// Searches on the servers behind remote repositories instead of in a local database: the
    /// criteria travel as query parameters to the repository's "search" resource, which answers
    /// with the key and version parameters of each artifact found. Repositories that are not
    /// remote have no server to ask and are passed over.
    /// </summary>
    public abstract class RemoteSearchServiceBase<TArtifactKey, TArtifactVersion, TSearchCriteria>
        : ISearchService<TArtifactKey, TArtifactVersion, TSearchCriteria>
        where TSearchCriteria : ISearchCriteria<TArtifactKey, TArtifactVersion>
    {
        private readonly IReadOnlyList<IRepository<TArtifactKey, TArtifactVersion>> _repositories;

        protected RemoteSearchServiceBase(IEnumerable<IRepository<TArtifactKey, TArtifactVersion>> repositories)
        {
            // Copied once, so later changes to the source sequence do not change which
            // repositories are asked.
            _repositories = repositories?.ToList() ?? throw new ArgumentNullException(nameof(repositories));
        }

        protected abstract IArtifactHandler<TArtifactKey, TArtifactVersion> ArtifactHandler { get; }

        /// <summary>
        /// The servers keep their own databases ready.
        /// </summary>
        public bool? IsSearchDatabaseInitialized => true;

        /// <summary>
        /// Search never reads it, since no local database needs to fill.
        /// </summary>
        public bool WaitForInitialization { get; set; }

        public IObservable<ArtifactId<TArtifactKey, TArtifactVersion>> Search(params TSearchCriteria[] searchCriteria) =>
            Observable.Create<ArtifactId<TArtifactKey, TArtifactVersion>>(async (observer, cancellationToken) =>
            {
                var seen = new HashSet<ArtifactId<TArtifactKey, TArtifactVersion>>(new ArtifactIdEqualityComparer<TArtifactKey, TArtifactVersion>(ArtifactHandler));
                // Only remote repositories have an HttpClient and a remote name to ask.
                foreach (var repository in _repositories.OfType<RemoteRepositoryBase<TArtifactKey, TArtifactVersion>>())
                {
                    foreach (var criteria in searchCriteria)
                    {
                        var parameters = new Dictionary<string, string>();
                        criteria.SerializeToDictionary(parameters, ArtifactHandler);
                        // Each key and value is percent-escaped: {"id2": "a b"} becomes
                        // "id2=a%20b".
                        var query = string.Join("&", parameters.Select(p => Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(p.Value)));
                        // A relative URL, resolved against the client's base address. With UrlPart
                        // "package" and remote name "main" it reads
                        // "api/1/repositories/package/main/search?id2=a%20b".
                        var url = $"api/1/repositories/{ArtifactHandler.UrlPart}/{repository.RemoteName}/search" + (query.Length > 0 ? "?" + query : "");

                        using var response = await repository.HttpClient.GetAsync(url, cancellationToken);
                        // A failing status throws and ends the observable with that error;
                        // repositories after it are not asked.
                        response.EnsureSuccessStatusCode();
                        // A JSON body of null deserialises to null and is treated as an empty
                        // list.
                        var items = JsonConvert.DeserializeObject<List<Dictionary<string, string>>>(await response.Content.ReadAsStringAsync());
                        foreach (var item in items ?? new List<Dictionary<string, string>>())
                        {
                            // An item without a valid key or version makes the handler throw,
                            // which fails the whole search.
                            var artifact = new ArtifactId<TArtifactKey, TArtifactVersion>(ArtifactHandler.GetKeyFromDictionary(item), ArtifactHandler.GetVersionFromDictionary(item));
                            // The seen set is shared by all repositories and criteria, so an
                            // artifact found twice is emitted once.
                            if (seen.Add(artifact))
                                observer.OnNext(artifact);
                        }
                    }
                }
                observer.OnCompleted();
            });
    }
}
