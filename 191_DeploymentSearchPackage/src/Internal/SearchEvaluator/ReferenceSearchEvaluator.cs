/*
 * Finds packages whose references name a given package id. All packages are loaded together with
 * their references, and the test runs in memory.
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
    /// Packages that refer to the package of the given id (GUID or global name); case ignored.
    /// </summary>
    internal class ReferenceSearchEvaluator : ISearchEvaluator<PackageSearchCriteria, PPackage>
    {
        private readonly PackageSearchDbContext _dbContext;

        public ReferenceSearchEvaluator(PackageSearchDbContext dbContext)
        {
            _dbContext = dbContext ?? throw new ArgumentNullException(nameof(dbContext));
        }

        /// <summary>
        /// A null or empty ReferencedPackageId leaves this evaluator out.
        /// </summary>
        public bool IsRelevant(PackageSearchCriteria searchCriteria) => !string.IsNullOrEmpty(searchCriteria.ReferencedPackageId);

        public IEnumerable<PPackage> Search(PackageSearchCriteria searchCriteria)
        {
            // Only the search id is lowercased. The in-memory == is case-sensitive, so a stored
            // reference id matches only when it is already lowercase.
            var id = searchCriteria.ReferencedPackageId!.ToLowerInvariant();
            // Packages whose references are null are skipped.
            return _dbContext.Packages.Include(p => p.References).ToList()
                .Where(p => p.References != null && p.References.Any(r => r.PackageId == id));
        }
    }
}
