using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Deployment.Repository;

// This is one of the places where the generic type parameters (TKey and TVersion) are necessary
// ("designed for genericity over support for variance").
public abstract class RepositoryCollectionBase<TRepository, TKey, TVersion> : IRepositoryCollection<TRepository, TKey, TVersion> where TRepository : IRepository<TKey, TVersion>
{
    public ICollection<TRepository> List { get; } = new List<TRepository>();

    /// <summary>
    /// The first repository matching the name, ignoring case, or null when none matches;
    /// initialization is not checked here.
    /// </summary>
    public Task<TRepository> GetRepositoryAsync(string name, CancellationToken cancellationToken = default) => Task.FromResult(List.FirstOrDefault(repository => System.String.Equals(repository.Name, name, System.StringComparison.OrdinalIgnoreCase)));
    public Task<IEnumerable<string>> GetRepositoryNamesAsync(CancellationToken cancellationToken = default) => Task.FromResult(List.Select(repository => repository.Name));

    /// <summary>
    /// Disposes every repository in List, in list order.
    /// </summary>
    public async ValueTask DisposeAsync()
    {
        foreach (IRepository<TKey, TVersion> repository in List)
            await repository.DisposeAsync();
    }
}
