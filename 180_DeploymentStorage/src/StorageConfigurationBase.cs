/*
 * Base for storage configuration types. StorageBuilder fills Storages with a read-only view of its
 * shared storages dictionary before calling the constructor.
 */
using System.Diagnostics.CodeAnalysis;

namespace Deployment.Storage;

public abstract class StorageConfigurationBase
{
    [SuppressMessage("ReSharper", "UnassignedGetOnlyAutoProperty")]
    // ReSharper disable once PropertyCanBeMadeInitOnly.Global
    public IReadOnlyDictionary<string, IStorage> Storages { get; internal set; } = default!;
}
