/*
 * Filters setups by annotation with a case-insensitive SQL LIKE match on the stored lowercase
 * annotation.
 */
using Deployment.Repository;
using Deployment.Search.Setup.Internal.Entity;
using Deployment.Search.Setup.SearchCriteria;
using Deployment.Search.Internal;
using Microsoft.EntityFrameworkCore;
using System.Collections.Generic;
using System.Linq;

namespace Deployment.Search.Setup.Internal.SearchEvaluator
{
    internal class AnnotationSearchEvaluator : ISearchEvaluator<SetupSearchCriteria, SSetup>
    {
        private readonly SetupSearchDbContext _dbContext;
        public AnnotationSearchEvaluator(SetupSearchDbContext setupDbContext)
        {
            _dbContext = setupDbContext;
        }
        public bool IsRelevant(SetupSearchCriteria searchCriteria)
        {
            return !string.IsNullOrEmpty(searchCriteria.Annotation);
        }

        public IEnumerable<SSetup> Search(SetupSearchCriteria searchCriteria)
        {
            // The criteria text is lowercased but not passed through SqlUtils, so SQL '%' and '_'
            // act as wildcards while '*' and '?' match themselves; the query is returned
            // unexecuted.
            return _dbContext.Setups.Where(setup =>
                EF.Functions.Like(setup.AnnotationLower, searchCriteria.Annotation.ToLowerInvariant()));
        }
    }
}
