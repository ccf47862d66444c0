/*
 * Settings for FileSystemStorage: a required root directory, an optional filesystem abstraction,
 * and lifecycle flags.
 */
using System.IO.Abstractions;

namespace Deployment.Storage.FileSystem;

public class FileSystemStorageConfiguration
{
    public IFileSystem? FileSystem { get; set; }

    public string? RootDirectory { get; set; }

    public bool CreateIfNotExisting { get; set; }

    public bool DeleteOnDispose { get; set; }
}
