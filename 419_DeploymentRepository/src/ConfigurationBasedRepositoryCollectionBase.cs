/*
 * Builds every repository from configuration once, starting in the constructor, and lets all
 * lookups await that single shared task. The builder factory receives the configuration, the
 * storage callback is applied, and BuildAsync runs with a token from a private source. Name
 * listing and lookup read the finished collection, and disposal awaits it before disposing each
 * repository.
 */
using Deployment.Storage;
using Microsoft.Extensions.Configuration;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Deployment.Repository;

// This is one of the places where the generic type parameters (TKey and TVersion) are necessary
// ("designed for genericity over support for variance").
public abstract class ConfigurationBasedRepositoryCollectionBase<TRepository, TKey, TVersion> : IRepositoryCollection<TRepository, TKey, TVersion> where TRepository : IRepository<TKey, TVersion>
{
    private readonly Task<ICollection<TRepository>> _repositoriesTask;
    private readonly CancellationTokenSource _repositoriesCts = new();

    protected ConfigurationBasedRepositoryCollectionBase(IConfiguration configuration, Action<StorageBuilder> configureStorages, Func<IConfiguration, RepositoryBuilderBase<TKey, TVersion, TRepository>> builderFactory)
    {
        RepositoryBuilderBase<TKey, TVersion, TRepository> builder = builderFactory(configuration);
        // The build task is started here and not awaited, so the constructor returns at once;
        // failures inside BuildAsync surface later, when a method awaits the task.
        Task<ICollection<TRepository>> task = builder.ConfigureStorages(configureStorages).BuildAsync(_repositoriesCts.Token);

        _repositoriesTask = task;
    }

    public async Task<IEnumerable<string>> GetRepositoryNamesAsync(CancellationToken cancellationToken = default)
    {
        // Cancelling a caller's token stops only that caller's wait; the shared build keeps
        // running for all other callers.
        ICollection<TRepository> repositories = await WaitForRepositoriesAsync(cancellationToken);
        return repositories.Select(r => r.Name);
    }

    public async Task<TRepository> GetRepositoryAsync(string name, CancellationToken cancellationToken = default)
    {
        ICollection<TRepository> repositories = await WaitForRepositoriesAsync(cancellationToken);
        // The name match ignores case; an unknown name yields default (null for reference types)
        // rather than an exception.
        return repositories.FirstOrDefault(r => System.String.Equals(r.Name, name, StringComparison.OrdinalIgnoreCase));
    }

    private async Task<ICollection<TRepository>> WaitForRepositoriesAsync(CancellationToken cancellationToken)
    {
        var cancelled = new TaskCompletionSource<bool>();
        // On cancellation the registration completes a helper task, so WhenAny stops waiting
        // without cancelling the shared build; disposing the registration keeps it from firing
        // after this wait ends.
        using (cancellationToken.Register(() => cancelled.TrySetResult(true)))
        {
            if (await Task.WhenAny(_repositoriesTask, cancelled.Task) != _repositoriesTask)
                cancellationToken.ThrowIfCancellationRequested();
        }
        return await _repositoriesTask;
    }

    public async ValueTask DisposeAsync()
    {
        // Disposal first awaits the build, so it waits for an unfinished build and rethrows if the
        // build failed.
        foreach (IRepository<TKey, TVersion> repository in await _repositoriesTask)
            await repository.DisposeAsync();
    }
}
