/*
 * Filters setups by product name with a case-insensitive wildcard match.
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
    internal class ProductSearchEvaluator : ISearchEvaluator<SetupSearchCriteria, SSetup>
    {
        private readonly SetupSearchDbContext _dbContext;
        public ProductSearchEvaluator(SetupSearchDbContext setupDbContext)
        {
            _dbContext = setupDbContext;
        }
        public bool IsRelevant(SetupSearchCriteria searchCriteria)
        {
            return !string.IsNullOrEmpty(searchCriteria.Product);
        }

        public IEnumerable<SSetup> Search(SetupSearchCriteria searchCriteria)
        {
            // SqlUtils lowercases the text and maps '*' to '%' and '?' to '_', so "Serv*" becomes
            // "serv%" and matches every product that starts with serv.
            var sqlLikeString = SqlUtils.ConvertToSqlLikeString(searchCriteria.Product);
            // ProductLower is filled with the lowercased product when a setup is stored, which
            // makes this match case-insensitive.
            return _dbContext.Setups.Where(setup =>
                EF.Functions.Like(setup.ProductLower, sqlLikeString));
        }
    }
}
