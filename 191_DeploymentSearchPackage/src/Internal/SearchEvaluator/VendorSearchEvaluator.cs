/*
 * Finds packages whose vendor text, in any of its language rows, matches the criteria's Vendor
 * pattern, as one database query that yields the package of each matching row.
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
    /// Packages whose vendor matches in any of its languages (wildcards allowed, case ignored).
    /// </summary>
    internal class VendorSearchEvaluator : ISearchEvaluator<PackageSearchCriteria, PPackage>
    {
        private readonly PackageSearchDbContext _dbContext;

        public VendorSearchEvaluator(PackageSearchDbContext dbContext)
        {
            _dbContext = dbContext ?? throw new ArgumentNullException(nameof(dbContext));
        }

        /// <summary>
        /// A null or empty Vendor leaves this evaluator out.
        /// </summary>
        public bool IsRelevant(PackageSearchCriteria searchCriteria) => !string.IsNullOrEmpty(searchCriteria.Vendor);

        public IEnumerable<PPackage> Search(PackageSearchCriteria searchCriteria)
        {
            // "*tools" becomes "%tools", lowercased to meet StringLower, so any vendor ending in
            // Tools, in any case, matches.
            var like = searchCriteria.Vendor.ConvertToSqlLikeString();
            return _dbContext.Vendors.Where(s => EF.Functions.Like(s.StringLower, like)).Select(s => s.Package);
        }
    }
}
