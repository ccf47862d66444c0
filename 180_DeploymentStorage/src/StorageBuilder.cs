/*
 * Builds one IStorage, chosen by the configuration's "kind" value, from factories registered with
 * Use. Use stores a deferred factory for each kind; BuildAsync looks it up, runs it and
 * initializes the result before returning it. Each factory binds the configuration to its own
 * type, gives StorageConfigurationBase instances a read-only view of the shared storages
 * dictionary, and calls the registered constructor.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Configuration;
using System.IO.Abstractions;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;

namespace Deployment.Storage;

public class StorageBuilder
{
    private readonly IConfiguration _configuration;
    private readonly IFileSystem _fileSystem;
    /// <summary>
    /// Shared with the caller. The ReadOnlyDictionary handed to configurations wraps this instance,
    /// so entries added later are visible through it.
    /// </summary>
    private readonly IDictionary<string, IStorage> _storages;
    private readonly ILogger _logger;
    private readonly Dictionary<string, Func<IStorage>> _constructors = new(StringComparer.OrdinalIgnoreCase);

    public StorageBuilder(IConfiguration configuration, IFileSystem fileSystem,
        IDictionary<string, IStorage> storages, ILogger logger)
    {
        _configuration = configuration ?? throw new ArgumentNullException(nameof(configuration));
        _fileSystem = fileSystem ?? throw new ArgumentNullException(nameof(fileSystem));
        _storages = storages ?? throw new ArgumentNullException(nameof(storages));
        _logger = logger ?? throw new ArgumentNullException(nameof(logger));
    }

    public StorageBuilder Use<TConfiguration>(
        string kind,
        Func<TConfiguration, IFileSystem, ILogger, IStorage> constructor)
    {
        if (kind is null)
            throw new ArgumentNullException(nameof(kind));
        if (constructor is null)
            throw new ArgumentNullException(nameof(constructor));
        // Binding is deferred until BuildAsync, so the configuration is read at build time.
        // Registering the same kind again replaces the earlier factory.
        _constructors[kind] = () =>
        {
            var c = _configuration.Get<TConfiguration>()!;
            if (c is StorageConfigurationBase storageConfigurationBase)
                storageConfigurationBase.Storages = new ReadOnlyDictionary<string, IStorage>(_storages);
            return constructor(c, _fileSystem, _logger);
        };
        return this;
    }

    public async Task<IStorage> BuildAsync(CancellationToken cancellationToken = default)
    {
        var kind = _configuration["kind"];
        if (kind is null)
            throw new ConfigurationErrorsException("Storage kind is missing.");
        // Lookup ignores case, so a configured kind of "S3" finds a factory registered as "s3".
        _constructors.TryGetValue(kind, out var constructor);
        if (constructor is null)
            throw new ConfigurationErrorsException($"Invalid storage kind: '{kind}'");
        try
        {
            var result = constructor();
            await result.InitializeAsync(cancellationToken);
            return result;
        }
        catch (OperationCanceledException)
        {
            throw;
        }
        catch (Exception e)
        {
            throw new ConfigurationErrorsException($"Invalid configuration for storage kind '{kind}': {e.Message}", e.InnerException);
        }
    }
}
