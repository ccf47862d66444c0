/*
 * Registers a read-only ZIP storage under "ZipArchive", built from its configuration and file
 * system, while the factory's third argument goes unused.
 */
using Microsoft.Extensions.Logging;
using System.IO.Abstractions;

namespace Deployment.Storage.ZipArchive;

public static class StorageBuilderExtensions
{
    public static StorageBuilder UseZipArchive(this StorageBuilder storageBuilder)
        => storageBuilder.Use<ZipArchiveStorageConfiguration>(
            "ZipArchive",
            (config, fs, _) => new ZipArchiveStorage(config, fs));
}
