/*
 * Holds the settings every repository configuration shares; the builder fills them from the
 * section and from the storages and repositories built before it, and only code in this assembly
 * can set them.
 */
using Deployment.Storage;
using System.Collections.Generic;

namespace Deployment.Repository;

public abstract class RepositoryConfigurationBase<TKey, TVersion>
{
    // Properties that are set by the factory methods
    public string Name { get; internal set; } = null!;
    public bool IsPublic { get; internal set; }
    public IReadOnlyDictionary<string, IStorage> Storages { get; internal set; } = null!;
    public IReadOnlyDictionary<string, IRepository<TKey, TVersion>> Repositories { get; internal set; } = null!;

    public bool CreateStatistics { get; internal set; }
    public (string Name, IStorage Storage) BrowseDataStorage { get; internal set; }
}
