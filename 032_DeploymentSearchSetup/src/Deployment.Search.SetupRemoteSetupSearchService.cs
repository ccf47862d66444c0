/*
 * Runs setup searches directly against a set of setup repositories by binding a generic remote
 * search service base to the setup key, version and criteria types.
 */
using Deployment.Repository;
using Deployment.Repository.Setup;
using Deployment.Search.Setup.SearchCriteria;
using System.Collections.Generic;

namespace Deployment.Search.Setup
{
    public class RemoteSetupSearchService : RemoteSearchServiceBase<
        SetupKey,
        SetupVersion,
        SetupSearchCriteria>
    {
        public RemoteSetupSearchService(IEnumerable<ISetupRepository> repositories)
            : base(repositories)
        {
        }

        protected override IArtifactHandler<SetupKey, SetupVersion> ArtifactHandler => SetupHandler.Bare;
    }
}
