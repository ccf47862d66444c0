using System;
using Deployment.Repository.Package;
using Deployment.Repository.Versioning;
using Deployment.Search.Package.Internal;
using Deployment.Search.Package.SearchCriteria;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Storage;

namespace Deployment.Search.Package
{
    /// <summary>
    /// Creates the package search database contexts on one set of options, and its tables.
    /// </summary>
    public class PackageSearchDbContextProvider : ISearchDbProxyProvider<PackageSearchDbContext, PackageKey, SemanticVersion, PackageSearchCriteria, PackageSearchPayload>
    {
        private readonly DbContextOptions _options;

        public PackageSearchDbContextProvider(DbContextOptions options)
        {
            _options = options ?? throw new ArgumentNullException(nameof(options));
        }

        /// <summary>
        /// Each call returns a new context, which the caller disposes.
        /// </summary>
        public PackageSearchDbContext CreateSearchDbProxy() => new(_options);

        /// <summary>
        /// Creates the tables of the model; a database that has them already is left as it is.
        /// </summary>
        public void ExecuteCreateScript()
        {
            using var db = CreateSearchDbProxy();
            try
            {
                db.GetService<IRelationalDatabaseCreator>().CreateTables();
            }
            catch
            {
            }
        }
    }
}
