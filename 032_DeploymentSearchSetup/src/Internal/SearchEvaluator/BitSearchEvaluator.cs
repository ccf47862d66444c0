/*
 * Filters setups by exact bit value.
 */
using Deployment.Search.Setup.Internal.Entity;
using Deployment.Search.Setup.SearchCriteria;
using Deployment.Search.Internal;
using System.Collections.Generic;
using System.Linq;

namespace Deployment.Search.Setup.Internal.SearchEvaluator
{
    internal class BitSearchEvaluator : ISearchEvaluator<SetupSearchCriteria, SSetup>
    {
        private readonly SetupSearchDbContext _dbContext;
        public BitSearchEvaluator(SetupSearchDbContext setupDbContext)
        {
            _dbContext = setupDbContext;
        }
        public bool IsRelevant(SetupSearchCriteria searchCriteria)
        {
            // Zero is the int default and means the field was not set, so Bit 0 never filters
            // anything.
            return searchCriteria.Bit != default(int);
        }

        public IEnumerable<SSetup> Search(SetupSearchCriteria searchCriteria)
        {
            // Returns a deferred query over the context's Setups; nothing runs until it is
            // enumerated.
            return _dbContext.Setups.Where(setup => setup.Bit == searchCriteria.Bit);
        }
    }
}
