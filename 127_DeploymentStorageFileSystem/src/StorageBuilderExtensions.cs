/*
 * Registers FileSystemStorage with a StorageBuilder under the name "FileSystem", ignoring the
 * factory's other two arguments.
 */
namespace Deployment.Storage.FileSystem;

public static class StorageBuilderExtensions
{
    public static StorageBuilder UseFileSystem(this StorageBuilder storageBuilder) =>
        storageBuilder.Use<FileSystemStorageConfiguration>("FileSystem",
            (config, _, _) => new FileSystemStorage(config));
}
