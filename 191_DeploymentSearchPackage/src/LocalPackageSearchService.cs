/*
 * Provides local package search for one named repository by combining the generic search service
 * base with the package crawler and the bare package handler.
 */
using Deployment.Repository;
using Deployment.Repository.Package;
using Deployment.Repository.Versioning;
using Deployment.Search.Package.Internal;
using Deployment.Search.Package.SearchCriteria;

namespace Deployment.Search.Package
{
    public class LocalPackageSearchService : LocalSearchServiceBase<PackageKey, SemanticVersion, PackageSearchCriteria, PackageSearchPayload, PackageSearchDbContext>
    {
        public LocalPackageSearchService(string repositoryName, LocalPackageSearchCrawler crawler)
            : base(repositoryName, crawler)
        {
        }

        /// <summary>
        /// Uses the same bare handler as the crawler, so both sides treat package keys and versions
        /// the same way.
        /// </summary>
        protected override IArtifactHandler<PackageKey, SemanticVersion> ArtifactHandler => PackageHandler.Bare;
    }
}
