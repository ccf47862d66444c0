/*
 * Looks up repositories by name: callers asynchronously list the available names, then fetch one
 * repository by name; the collection is disposed asynchronously.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Deployment.Repository;

public interface IRepositoryCollection<TRepository, TKey, TVersion> : IAsyncDisposable
    where TRepository : IRepository<TKey, TVersion>
{
    Task<IEnumerable<string>> GetRepositoryNamesAsync(CancellationToken cancellationToken = default);
    Task<TRepository> GetRepositoryAsync(string name, CancellationToken cancellationToken = default);
}
