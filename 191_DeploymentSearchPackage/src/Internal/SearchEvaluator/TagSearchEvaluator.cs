/*
 * Finds packages that carry every requested tag: all packages are read with their tags and checked
 * in memory against the lowercased request.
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
    /// Packages that carry every tag asked for; tags are stored lowercased.
    /// </summary>
    internal class TagSearchEvaluator : ISearchEvaluator<PackageSearchCriteria, PPackage>
    {
        private readonly PackageSearchDbContext _dbContext;

        public TagSearchEvaluator(PackageSearchDbContext dbContext)
        {
            _dbContext = dbContext ?? throw new ArgumentNullException(nameof(dbContext));
        }

        /// <summary>
        /// A null or empty collection leaves this evaluator out.
        /// </summary>
        public bool IsRelevant(PackageSearchCriteria searchCriteria) => searchCriteria.Tags != null && searchCriteria.Tags.Count > 0;

        public IEnumerable<PPackage> Search(PackageSearchCriteria searchCriteria)
        {
            // The tags are lowercased once here, because the stored tags are compared with a
            // case-sensitive == below.
            var tags = searchCriteria.Tags!.Select(t => t.ToLowerInvariant()).ToList();
            // For the tags ["A", "b"], a package needs both "a" and "b". One with only "a", or
            // with no tags, is dropped.
            return _dbContext.Packages.Include(p => p.Tags).ToList()
                .Where(p => tags.All(tag => p.Tags != null && p.Tags.Any(t => t.String == tag)));
        }
    }
}
