/*
 * Narrows the packages by GUID, by a global-name pattern, or by both, in one database query. When
 * both are set, a package must meet each of them, not just either.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Deployment.Search.Internal;
using Deployment.Search.Package.Internal.Entity;
using Deployment.Search.Package.SearchCriteria;
using Microsoft.EntityFrameworkCore;

namespace Deployment.Search.Package.Internal.SearchEvaluator
{
    /// <summary>
    /// Packages by their GUID, or by their global name (wildcards allowed, case ignored).
    /// </summary>
    internal class IdSearchEvaluator : ISearchEvaluator<PackageSearchCriteria, PPackage>
    {
        private readonly PackageSearchDbContext _dbContext;

        public IdSearchEvaluator(PackageSearchDbContext dbContext)
        {
            _dbContext = dbContext ?? throw new ArgumentNullException(nameof(dbContext));
        }

        /// <summary>
        /// Either criterion alone is enough for this evaluator to take part.
        /// </summary>
        public bool IsRelevant(PackageSearchCriteria searchCriteria) => searchCriteria.Id != null || !string.IsNullOrEmpty(searchCriteria.Id2);

        public IEnumerable<PPackage> Search(PackageSearchCriteria searchCriteria)
        {
            // Starts from every package, so each criterion that is set below adds a further
            // filter.
            IQueryable<PPackage> packages = _dbContext.Packages;
            if (searchCriteria.Id != null)
                packages = packages.Where(p => p.PackageId == searchCriteria.Id);
            if (!string.IsNullOrEmpty(searchCriteria.Id2))
            {
                // Id2 is lowercased and its * and ? become % and _, so "Core.*" turns into
                // "core.%" and fits the lowercased column.
                var like = searchCriteria.Id2.ConvertToSqlLikeString();
                packages = packages.Where(p => EF.Functions.Like(p.PackageId2Lower, like));
            }
            return packages;
        }
    }
}
