using System.Collections.Generic;
using System.Linq;
using Deployment.Search.Internal;
using Deployment.Search.Package.Internal.Entity;
using Deployment.Search.Package.SearchCriteria;

namespace Deployment.Search.Package.Internal.SearchEvaluator
{
    /// <summary>
    /// Search evaluator for the
    /// <see cref="PackageSearchCriteria.VersionRange"/>.
    /// </summary>
    internal class VersionSearchEvaluator
        : ISearchEvaluator<PackageSearchCriteria, PPackage>
    {
        /// <summary>
        /// Only read, never assigned after construction, so one evaluator instance is tied to one
        /// context.
        /// </summary>
        private readonly PackageSearchDbContext _dbContext;

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="VersionSearchEvaluator"/> class.
        /// </summary>
        /// <param name="dbContext">
        /// The database context.
        /// </param>
        public VersionSearchEvaluator(PackageSearchDbContext dbContext)
        {
            _dbContext = dbContext
                ?? throw new System.ArgumentNullException(nameof(dbContext));
        }

        /// <inheritdoc/>
        public bool IsRelevant(PackageSearchCriteria searchCriteria)
        {
            return searchCriteria.VersionRange != null;
        }

        /// <inheritdoc/>
        public IEnumerable<PPackage> Search(PackageSearchCriteria searchCriteria)
        {
            // The packages are loaded into memory first, because the version
            // comparison cannot be evaluated by the database provider.
            var packages = _dbContext.Packages.ToList().AsQueryable();

            // A missing lower bound leaves the range open below, so every version passes this
            // side.
            if (searchCriteria.VersionRange?.From != null)
            {
                // The bound is inclusive: a package whose version equals From is kept.
                packages = packages.Where(package =>
                    package.Version >= searchCriteria.VersionRange.From);
            }

            // Each bound is applied on its own, so a range with only To set keeps everything at or
            // below it.
            if (searchCriteria.VersionRange?.To != null)
            {
                packages = packages.Where(package =>
                    package.Version <= searchCriteria.VersionRange.To);
            }

            // Filtering is deferred and runs when the caller enumerates; the full package list is
            // already materialised.
            return packages;
        }
    }
}
