/*
 * Answers setup searches against the local search database that the crawler fills, by binding a
 * generic local search service base to the setup types and to the repository name and crawler
 * given to the constructor.
 */
using Deployment.Repository;
using Deployment.Repository.Setup;
using Deployment.Search.Setup.Internal;
using Deployment.Search.Setup.SearchCriteria;

namespace Deployment.Search.Setup
{
    /// <see cref="LocalSearchServiceBase{TArtifactKey, TArtifactVersion, TSearchCriteria, TSearchPayload, TSearchDbContext}"/>
    public class LocalSetupSearchService : LocalSearchServiceBase<
        SetupKey,
        SetupVersion,
        SetupSearchCriteria,
        SetupSearchPayload,
        SetupSearchDbContext>
    {
        public LocalSetupSearchService(
            string repositoryName,
            LocalSetupSearchCrawler crawler)
            : base(repositoryName, crawler)
        {
        }

        protected override IArtifactHandler<SetupKey, SetupVersion> ArtifactHandler => SetupHandler.Bare;
    }
}
