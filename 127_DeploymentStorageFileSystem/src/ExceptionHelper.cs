/*
 * Translates filesystem exceptions raised for a key's path into storage exceptions that name the
 * key parameter. Whether the path is currently an existing directory decides between invalid-key
 * and missing-object results.
 */
using System.Diagnostics.CodeAnalysis;
using System.IO.Abstractions;

namespace Deployment.Storage.FileSystem;

internal static class ExceptionHelper
{
    [ExcludeFromCodeCoverage]
    public static Exception? Wrap(Exception ex, string path, IFileSystem fileSystem, string paramName, bool returnDefaultException)
    {
        bool isDirectory = fileSystem.Directory.Exists(path);

        // Order matters: the directory checks come before the plain FileNotFoundException case, so
        // a not-found error on a directory path becomes an invalid key rather than a missing
        // object.
        if (ex is UnauthorizedAccessException && isDirectory)
            return new StorageInvalidKeyException(paramName, "Key refers to a directory.", ex);

        if (ex is FileNotFoundException && isDirectory)
            return new StorageInvalidKeyException(paramName, "Key refers to a directory.", ex);

        if (ex is FileNotFoundException)
            return new StorageNoSuchKeyException(paramName, "Object does not exist.", ex);

        if (ex is IOException && isDirectory)
            return new StorageInvalidKeyException(paramName, "Key refers to a directory.", ex);

        if (ex is IOException && ex.HResult == unchecked((int)0x80070003))
            return new StorageInvalidKeyException(paramName, "Directory part refers to a file.", ex);

        // Cancellation passes through unchanged. With returnDefaultException false, an unmatched
        // exception yields null so the caller can try matching it against another path.
        if (ex is OperationCanceledException)
            return ex;

        if (returnDefaultException)
            return new StorageException(null, ex.Message, ex);

        return null;
    }

    public static Exception InvalidKey(string paramName)
    {
        return new StorageInvalidKeyException(paramName, "Key refers to a directory.");
    }
}
