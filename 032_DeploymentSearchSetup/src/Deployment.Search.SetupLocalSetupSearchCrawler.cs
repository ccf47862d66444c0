/*
 * Feeds setups from setup repositories into the local search database by binding a generic crawler
 * base to the setup key, version, criteria, payload and database-context types. The constructor
 * passes its dependencies on together with the fixed name "setup". The update scheduler may be
 * omitted, and then it reaches the base as null. For each artifact the base hands over,
 * GetPayloadAsync fetches its content and keeps only the ETag as the payload stored in the search
 * database.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Deployment.Common;
using Deployment.Repository;
using Deployment.Repository.Setup;
using Deployment.Search.Setup.SearchCriteria;
using Deployment.UpdateScheduler.Services.UpdateScheduler;
using Microsoft.Extensions.Options;
using Deployment.Search.Setup.Internal;

namespace Deployment.Search.Setup
{
    /// <see cref="LocalSearchCrawlerBase{TRepository,TRepositoryCollection,TArtifactKey,TArtifactVersion,TSearchCriteria,TSearchPayload,TSearchDbContext,TSearchDbContextProvider}"/>
    public class LocalSetupSearchCrawler : LocalSearchCrawlerBase<
        ISetupRepository,
        ISetupRepositoryCollection,
        SetupKey,
        SetupVersion,
        SetupSearchCriteria,
        SetupSearchPayload,
        SetupSearchDbContext,
        SetupSearchDbContextProvider>
    {
        public LocalSetupSearchCrawler(
            ISetupRepositoryCollection repositoryCollection,
            IOptions<LocalSearchCrawlerOptions> options,
            SetupSearchDbContextProvider dbContextProvider,
            IEnvironment environment,
            IUpdateScheduler updateScheduler = null)
            : base(
                repositoryCollection,
                options,
                dbContextProvider,
                environment,
                updateScheduler,
                "setup")
        {
        }

        protected override IArtifactHandler<SetupKey, SetupVersion> ArtifactHandler => SetupHandler.Bare;

        protected override async Task<SetupSearchPayload> GetPayloadAsync(ISetupRepository repository, SetupKey key, SetupVersion version, string etag, CancellationToken cancellationToken)
        {
            // The using declaration disposes the download when the method returns; only its ETag
            // is read, and the content itself is never kept.
            using var download = await repository.GetContentAsync(key, version, etag, null, cancellationToken: cancellationToken);
            if (download == null) return null;
            var payload = new SetupSearchPayload
            {
                ETag = download.ETag
            };
            return payload;
        }
    }
}
