/*
 * Finds packages by exact ETag: the given value is lowercased and compared for equality with each
 * package's lowercased ETag in one database query.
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
    /// Packages by the ETag they were stored with; case ignored.
    /// </summary>
    internal class ETagSearchEvaluator : ISearchEvaluator<PackageSearchCriteria, PPackage>
    {
        private readonly PackageSearchDbContext _dbContext;

        public ETagSearchEvaluator(PackageSearchDbContext dbContext)
        {
            _dbContext = dbContext ?? throw new ArgumentNullException(nameof(dbContext));
        }

        /// <summary>
        /// A null or empty ETag leaves this evaluator out, which is also what makes the ! below
        /// hold.
        /// </summary>
        public bool IsRelevant(PackageSearchCriteria searchCriteria) => !string.IsNullOrEmpty(searchCriteria.ETag);

        public IEnumerable<PPackage> Search(PackageSearchCriteria searchCriteria)
        {
            // No wildcards here, so "AbC" matches only a stored ETag whose lowercase form is
            // "abc".
            var etag = searchCriteria.ETag!.ToLowerInvariant();
            return _dbContext.Packages.Where(p => p.ETagLower == etag);
        }
    }
}
