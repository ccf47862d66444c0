/*
 * Filters setups whose patch number equals the requested one, using the same zero-means-unset rule
 * as the other numeric evaluators.
 */
using Deployment.Repository;
using Deployment.Search.Setup.Internal.Entity;
using Deployment.Search.Setup.SearchCriteria;
using Deployment.Search.Setup.Internal;
using Deployment.Search.Internal;
using Microsoft.EntityFrameworkCore;
using System.Collections.Generic;
using System.Linq;

namespace Deployment.Search.Setup.Internal.SearchEvaluator
{
    internal class PatchSearchEvaluator : ISearchEvaluator<SetupSearchCriteria, SSetup>
    {
        private readonly SetupSearchDbContext _dbContext;
        public PatchSearchEvaluator(SetupSearchDbContext setupDbContext)
        {
            _dbContext = setupDbContext;
        }
        public bool IsRelevant(SetupSearchCriteria searchCriteria)
        {
            // Because 0 is the int default, Patch 0 cannot be searched for; it only means the
            // caller left the field empty.
            return searchCriteria.Patch != default(int);
        }

        public IEnumerable<SSetup> Search(SetupSearchCriteria searchCriteria)
        {
            return _dbContext.Setups.Where(setup => searchCriteria.Patch == setup.Patch);
        }
    }
}
