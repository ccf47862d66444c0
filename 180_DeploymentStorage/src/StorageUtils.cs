/*
 * Static helpers for slash-delimited storage keys: they validate a key, split it into parts and
 * join a prefix with a file name.
 */
namespace Deployment.Storage;

// ReSharper disable once InconsistentNaming
public static class StorageUtils
{
    /// <summary>
    /// Without checkDirectoryDelimiters, only null and empty keys are rejected. With it, "a/b"
    /// passes while "/a", "a/" and "a\b" fail. An inner "//" is not rejected.
    /// </summary>
    public static void ValidateKey(string? key, bool checkDirectoryDelimiters = false, string paramName = "key")
    {
        if (key is null)
            throw new ArgumentNullException(paramName);
        if (key.Length == 0)
            throw new ArgumentException("Key is empty.", paramName);
        if (checkDirectoryDelimiters)
        {
            if (key.Contains(@"\"))
                throw new ArgumentException($@"Key contains \.", paramName);
            if (key.StartsWith(@"/"))
                throw new ArgumentException(@"Key starts with a directory delimiter.", paramName);
            if (key.EndsWith(@"/"))
                throw new ArgumentException(@"Key ends with a directory delimiter.", paramName);
        }
    }

    /// <summary>
    /// Example: "dir/sub/app.tar.gz" gives prefix "dir/sub", file "app.tar.gz",
    /// fileWithoutExtension "app.tar" and extension "gz". A key without "/" gets prefix "", a file
    /// without "." gets extension "", and a null key leaves all four null.
    /// </summary>
    public static void SplitStorageKey(string? storageKey, out string? prefix, out string? file, out string? fileWithoutExtension, out string? extension)
    {
        prefix = null;
        file = null;
        fileWithoutExtension = null;
        extension = null;
        if (storageKey is null)
            return;
        var components = storageKey.Split('/');
        prefix = string.Join('/', components.Take(components.Length - 1));
        file = components.Last();
        if (file.IndexOf('.') >= 0)
        {
            components = file.Split('.');
            fileWithoutExtension = string.Join('.', components.Take(components.Length - 1));
            extension = components.Last();
        }
        else
        {
            fileWithoutExtension = file;
            extension = "";
        }
    }

    /// <summary>
    /// A null prefix or file concatenates as empty, and outer slashes are trimmed. For example,
    /// ("dir/", "f.txt") gives "dir/f.txt", and (null, "f") gives "f".
    /// </summary>
    public static string CombineStorageKey(string? prefix, string? file)
    {
        return (prefix?.TrimEnd('/') + "/" + file).Trim('/');
    }
}
