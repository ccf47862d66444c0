/*
 * Filters setups by generation and accepts either a dotted version number or a generation string
 * typed in the stored form.
 */
using Deployment.Search.Setup.Internal.Entity;
using Deployment.Search.Setup.SearchCriteria;
using Deployment.Search.Setup.Internal;
using Deployment.Search.Internal;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Deployment.Search.Setup.Internal.SearchEvaluator
{
    internal class GenerationSearchEvaluator : ISearchEvaluator<SetupSearchCriteria, SSetup>
    {
        private readonly SetupSearchDbContext _dbContext;
        private readonly Regex _generationRegex = new(@"(\d.\d)\sSP(\d+)$", RegexOptions.IgnoreCase);
        public GenerationSearchEvaluator(SetupSearchDbContext setupDbContext)
        {
            _dbContext = setupDbContext;
        }
        public bool IsRelevant(SetupSearchCriteria searchCriteria)
        {
            return !string.IsNullOrEmpty(searchCriteria.Generation);
        }

        public IEnumerable<SSetup> Search(SetupSearchCriteria searchCriteria)
        {
            // if the generation is a valid version (e.g., 6.3.0), convert it to the search-string used in SQL (e.g., "6.3 SP1")
            if (Version.TryParse(searchCriteria.Generation, out var generationSearchCriteriaVersion))
            {
                if (generationSearchCriteriaVersion.Revision > 0)
                    throw new ArgumentException($"'{generationSearchCriteriaVersion}' is not a valid generation.'");
                // Major, minor and build become the stored form, so 6.3.1 gives "6.3 SP1". In the
                // query below, the built string is the matched value and each stored Generation
                // acts as the LIKE pattern, so wildcards held in stored generations take effect.
                var spStyleGenerationString = $"{generationSearchCriteriaVersion.Major}.{generationSearchCriteriaVersion.Minor} SP{generationSearchCriteriaVersion.Build}";
                return _dbContext.Setups.Where(setup =>
                    EF.Functions.Like(spStyleGenerationString, setup.Generation));
            }
            // else we assume the user entered the search-string manually (e.g., "6.3 SP1")
            return _dbContext.Setups.Where(setup =>
                EF.Functions.Like(setup.Generation, searchCriteria.Generation));
        }
    }
}
