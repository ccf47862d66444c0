/*
 * Creates search database contexts from one shared set of options and can create their tables.
 */
using System;
using Deployment.Repository.Setup;
using Deployment.Search.Setup.Internal;
using Deployment.Search.Setup.SearchCriteria;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Storage;

namespace Deployment.Search.Setup
{
    /// <see cref="ISearchDbProxyProvider{TSearchDbProxy,TArtifactKey,TArtifactVersion,TSearchCriteria,TSearchPayload}"/>
    /// <see cref="ISearchDbProxyCreateScriptExecutor"/>
    public class SetupSearchDbContextProvider : ISearchDbProxyProvider<
        SetupSearchDbContext,
        SetupKey,
        SetupVersion,
        SetupSearchCriteria,
        SetupSearchPayload>,
        ISearchDbProxyCreateScriptExecutor
    {
        private readonly DbContextOptions _options;

        public SetupSearchDbContextProvider(DbContextOptions options)
        {
            _options = options ?? throw new ArgumentNullException(nameof(options));
        }

        /// <summary>
        /// Each call returns a new context that the caller must dispose.
        /// </summary>
        public SetupSearchDbContext CreateSearchDbProxy() => new(_options);

        public void ExecuteCreateScript()
        {
            // A short-lived context is used only to reach the relational database creator and is
            // disposed at the end.
            using var db = CreateSearchDbProxy();
            try
            {
                // @@NOTE: This uses db.GetService() to ensures tables creation
                var creator = db.GetService<IRelationalDatabaseCreator>();
                // Any exception from creating the tables is caught and discarded, so this step
                // never makes the method fail.
                creator.CreateTables();
            }
            catch
            {
            }
        }
    }
}
