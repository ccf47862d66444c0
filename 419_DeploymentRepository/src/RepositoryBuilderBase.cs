/*
 * Turns configuration sections into repositories of one artifact kind. Derived builders register
 * two factories per repository kind through Use: one maps a section to a typed configuration
 * object, the other turns that object into a repository. BuildAsync first builds each entry under
 * "storages" through a StorageBuilder that the ConfigureStorages callback may adjust. It then
 * builds each entry under the artifact kind followed by "repositories" and returns only the public
 * ones. Repositories are built in configuration order, and each one is handed the storages and the
 * repositories built before it.
 */
using Deployment.Common;
using Deployment.Storage;
using Microsoft.Extensions.Configuration;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Deployment.Repository;

public abstract class RepositoryBuilderBase<TKey, TVersion, TRepository> where TRepository : IRepository<TKey, TVersion>
{
    private readonly IConfiguration _configuration;
    private readonly string _artifactKind;
    private readonly IEnvironment _environment;
    /// <summary>
    /// Both dictionaries are keyed by repository kind, ignoring case, and Use fills them together,
    /// which BuildRepository relies on.
    /// </summary>
    private readonly Dictionary<string, RepositoryConstructor> _repositoryConstructors = new(StringComparer.OrdinalIgnoreCase);
    private readonly Dictionary<string, ConfigurationConstructor> _configurationConstructors = new(StringComparer.OrdinalIgnoreCase);
    /// <summary>
    /// Defaults to a no-op, so BuildAsync works even when ConfigureStorages is never called.
    /// </summary>
    private Action<StorageBuilder> _configureStorages = _ => { };

    protected RepositoryBuilderBase(IConfiguration configuration, string artifactKind, IEnvironment environment)
    {
        _configuration = configuration ?? throw new ArgumentNullException(nameof(configuration));
        _artifactKind = artifactKind ?? throw new ArgumentNullException(nameof(artifactKind));
        _environment = environment ?? throw new ArgumentNullException(nameof(environment));
    }

    /// <summary>
    /// Returns the builder so calls can be chained; calling it again replaces the earlier callback.
    /// </summary>
    public RepositoryBuilderBase<TKey, TVersion, TRepository> ConfigureStorages(Action<StorageBuilder> configureStorages)
    {
        _configureStorages = configureStorages ?? throw new ArgumentNullException(nameof(configureStorages));
        return this;
    }

    protected RepositoryBuilderBase<TKey, TVersion, TRepository> Use<TConfiguration>(string repositoryKind, Func<TConfiguration, IEnvironment, TRepository> constructor) where TConfiguration : RepositoryConfigurationBase<TKey, TVersion>
    {
        if (repositoryKind == null) throw new ArgumentNullException(nameof(repositoryKind));

        // Registering a kind again overwrites both factories; the cast expects the object made by
        // the configuration factory registered for this kind.
        _repositoryConstructors[repositoryKind] = configuration => constructor((TConfiguration)configuration, _environment);

        _configurationConstructors[repositoryKind] = (section, storages, repositories) =>
        {
            string name = section["name"];

            // isPublic stays false when the key is absent, and also when the value does not parse,
            // because TryParse outputs false on failure.
            bool isPublic = false;
            if (section["isPublic"] is not null)
                bool.TryParse(section["isPublic"], out isPublic);

            // The values assigned below are set after binding, so they replace whatever the binder
            // put into these properties.
            TConfiguration configuration = section.Get<TConfiguration>()!;

            configuration.Name = name;
            configuration.IsPublic = isPublic;
            configuration.Storages = storages;
            // The repositories built so far are copied into a new dictionary, so this
            // configuration sees only earlier entries, not ones built after it.
            configuration.Repositories = repositories.ToDictionary(kvp => kvp.Key, kvp => (IRepository<TKey, TVersion>)kvp.Value);

            configuration.CreateStatistics = false;
            if (section["CreateStatistics"] is not null)
            {
                bool.TryParse(section["CreateStatistics"], out bool createStatistics);
                configuration.CreateStatistics = createStatistics;
            }

            if (section["browseDataStorage"] is not null)
            {
                string browseDataStorageName = section["browseDataStorage"]!;
                // An unknown storage name is still recorded, paired with a null storage.
                storages.TryGetValue(browseDataStorageName, out IStorage browseDataStorage);

                configuration.BrowseDataStorage = (browseDataStorageName, browseDataStorage);
            }

            return configuration;
        };

        return this;
    }

    public async Task<ICollection<TRepository>> BuildAsync(CancellationToken cancellationToken = default)
    {
        Dictionary<string, IStorage> storages = await BuildStoragesAsync(cancellationToken);
        Dictionary<string, TRepository> repositories = BuildRepositories(storages);

        // Non-public repositories are still built and can be referenced by later ones, but they
        // are left out of the result.
        return repositories.Values.Where(r => r.IsPublic).ToArray();
    }

    private async Task<Dictionary<string, IStorage>> BuildStoragesAsync(CancellationToken cancellationToken)
    {
        Dictionary<string, IStorage> result = [];

        // Enumerate all storages in 'storages'
        IEnumerable<IConfigurationSection> storageConfigurations = _configuration.GetSection("storages").GetChildren();

        // Build up all storages
        foreach (IConfigurationSection storageConfiguration in storageConfigurations)
        {
            cancellationToken.ThrowIfCancellationRequested();

            string name = storageConfiguration["name"];
            // Storages are checked and built one at a time in configuration order; the dictionary
            // of storages built so far is passed to each StorageBuilder.
            if (string.IsNullOrEmpty(name)) throw new ConfigurationErrorsException(storageConfiguration.Path + ": name is missing.");

            StorageBuilder storageBuilder = new(storageConfiguration, _environment.FileSystem, result, _environment.Logger);
            _configureStorages(storageBuilder);

            IStorage storage = await storageBuilder.BuildAsync(cancellationToken);

            // A later storage with the same name replaces the earlier one.
            result[name] = storage;
        }

        return result;
    }

    private Dictionary<string, TRepository> BuildRepositories(Dictionary<string, IStorage> storages)
    {
        Dictionary<string, TRepository> result = new();

        // Enumerate all repositories in 'softwareRepositories'
        IEnumerable<IConfigurationSection> repositoryConfigurations = _configuration.GetSection(_artifactKind + "repositories").GetChildren();

        // Build up all repositories
        foreach (IConfigurationSection repositoryConfiguration in repositoryConfigurations)
        {
            TRepository repository = BuildRepository(repositoryConfiguration, storages, result);
            // Entries are keyed by the repository's own Name, so a duplicate name replaces the
            // earlier entry.
            result[repository.Name] = repository;
        }

        return result;
    }

    private TRepository BuildRepository(IConfigurationSection section, Dictionary<string, IStorage> storages, Dictionary<string, TRepository> repositories)
    {
        string kind = section["kind"];
        // The kind must be present and registered through Use; otherwise a configuration error
        // names the section path.
        if (kind == null) throw new ConfigurationErrorsException(section.Path + ": kind is missing.");

        _repositoryConstructors.TryGetValue(kind, out RepositoryConstructor ctor);
        if (ctor == null) throw new ConfigurationErrorsException(section.Path + ": invalid kind: '" + kind + "'");

        _configurationConstructors.TryGetValue(kind, out ConfigurationConstructor cCtor);
        Debug.Assert(cCtor != null, "_repositoryConstructors and _configurationConstructors are in sync by design.");

        try
        {
            // Any failure while creating the configuration or the repository is thrown again as a
            // configuration error that names the section path and the kind.
            object configuration = cCtor(section, storages, repositories);
            TRepository result = ctor(configuration);

            return result;
        }
        catch (Exception ex)
        {
            throw new ConfigurationErrorsException(
                $"{section.Path}: invalid configuration for '{kind}': {ex.Message}", ex.InnerException);
        }
    }

    private delegate object ConfigurationConstructor(IConfigurationSection section, Dictionary<string, IStorage> storages, Dictionary<string, TRepository> repositories);

    private delegate TRepository RepositoryConstructor(object configuration);
}
