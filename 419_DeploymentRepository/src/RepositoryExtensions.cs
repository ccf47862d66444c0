using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Reactive.Threading.Tasks;

namespace Deployment.Repository
{
    /// <summary>
    /// Extension methods for <see cref="IRepository{TKey, TVersion}"/>.
    /// </summary>
    public static class RepositoryExtensions
    {
        /// <summary>
        /// Collects all artifact IDs in <paramref name="repository"/> for given <paramref name="key"/>,
        /// ordered by version (using <see cref="IArtifactHandler{TKey, TVersion, TContent}.VersionComparer"/>).
        /// </summary>
        /// <typeparam name="TKey">Type of the artifact key.</typeparam>
        /// <typeparam name="TVersion">Type of the artifact version.</typeparam>
        /// <param name="repository">The repository.</param>
        /// <param name="key">Name of the artifact.</param>
        /// <param name="cancellationToken">Optional cancellation token for the asynchronous operation.</param>
        /// <returns>Task that collects all artifacts and returns them in version order.</returns>
        public static async Task<ICollection<ArtifactId<TKey, TVersion>>> GetVersionsAsync<TKey, TVersion>(this IRepository<TKey, TVersion> repository, TKey key, CancellationToken cancellationToken = default)
        {
            // Aggregate emits only when the sequence completes, so the task waits for the full
            // enumeration. An empty sequence yields an empty list. The token cancels only the
            // wait, through ToTask.
            var results = await repository.EnumerateVersions(key)
                .Aggregate(new List<ArtifactId<TKey, TVersion>>(), (accumulator, id) =>
                {
                    accumulator.Add(id);
                    return accumulator;
                })
                .ToTask(cancellationToken);

            // The ordering comes only from this sort, not from the enumeration order. List.Sort is
            // not stable, so versions that compare equal may end up in any order.
            results.Sort((x, y) => repository.ArtifactHandler.VersionComparer.Compare(x.Version, y.Version));
            return results;
        }
    }
}
