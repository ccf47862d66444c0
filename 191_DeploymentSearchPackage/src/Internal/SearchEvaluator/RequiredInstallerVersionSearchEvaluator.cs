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
    /// Packages whose required installer version lies in the range; both bounds count.
    /// </summary>
    internal class RequiredInstallerVersionSearchEvaluator : ISearchEvaluator<PackageSearchCriteria, PPackage>
    {
        private readonly PackageSearchDbContext _dbContext;

        public RequiredInstallerVersionSearchEvaluator(PackageSearchDbContext dbContext)
        {
            _dbContext = dbContext ?? throw new ArgumentNullException(nameof(dbContext));
        }

        public bool IsRelevant(PackageSearchCriteria searchCriteria) => searchCriteria.RequiredInstallerVersionRange != null;

        public IEnumerable<PPackage> Search(PackageSearchCriteria searchCriteria)
        {
            // Versions are compared in memory, as the database holds them as text.
            var range = searchCriteria.RequiredInstallerVersionRange!;
            return _dbContext.Packages.ToList().Where(p => p.RequiredInstallerVersion != null && range.Contains(p.RequiredInstallerVersion));
        }
    }
}
