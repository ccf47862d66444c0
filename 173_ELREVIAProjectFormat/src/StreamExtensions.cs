/*
 * Describes storage entries and a Uri-addressed storage with single and batch file operations,
 * transactional writes and read-only flags. StorageBackendExtensions derive file names from Uris
 * for any IStorage. GetFileName unescapes the last name, and the other helpers build on it, with
 * ChangeExtension splicing a new name back into the original string.
 */
namespace ELREVIA.ProjectFormat
{
  using System;
  using System.Collections.Generic;
  using System.IO;
  using System.Linq;
  using PELTELOR.ElreVia.Core.Components;

  /// <summary>
  /// Unknown is the first member, so default(FileEntryType) is Unknown.
  /// </summary>
  public enum FileEntryType
  {
    [ReleasedEnumMember()]
    Unknown,
    [ReleasedEnumMember()]
    File,
    [ReleasedEnumMember()]
    Directory
  }

  [ReleasedClass()]
  public class StorageEntry
  {
    public Uri Path { get; }
    public string Name { get; }
    public FileEntryType Type { get; }
    public DateTime? LastModified { get; }
    public bool ReadOnly { get; }
    public bool ReadOnlyCanBeChanged { get; }

    /// <summary>
    /// Leaves ReadOnly and ReadOnlyCanBeChanged false; every property is get-only, so an entry
    /// cannot change after construction.
    /// </summary>
    public StorageEntry(Uri path, string name, FileEntryType type, DateTime? lastModified)
    {
      Path = path;
      Name = name;
      Type = type;
      LastModified = lastModified;
    }

    public StorageEntry(Uri path, string name, FileEntryType type, DateTime? lastModified, bool readOnly, bool readOnlyCanBeChanged): this(path, name, type, lastModified)
    {
      ReadOnly = readOnly;
      ReadOnlyCanBeChanged = readOnlyCanBeChanged;
    }
  }

  [ReleasedInterface()]
  public interface ITransactionalStream : IDisposable
  {
    Stream WritableStream { get; }

    StorageEntry Commit();
  }

  [ReleasedInterface()]
  public interface IStorage
  {
    StorageEntry WriteFile(Uri url, byte[] content);
    /// <summary>
    /// Write calls default to a 4096-byte buffer; the returned stream is IDisposable, and Commit
    /// yields a StorageEntry.
    /// </summary>
    ITransactionalStream OpenWriteFile(Uri url, int bufferSize = 4096);

    IEnumerable<StorageEntry> WriteFiles(IEnumerable<Tuple<Uri, byte[]>> urlsAndContent);
    IEnumerable<ITransactionalStream> OpenWriteFiles(IEnumerable<Uri> urls, int bufferSize = 4096);

    Stream OpenReadFile(Uri url);
    IEnumerable<Stream> OpenReadFiles(IEnumerable<Uri> urls);

    StorageEntry MoveFile(Uri oldUrl, Uri newUrl);
    IEnumerable<StorageEntry> MoveFiles(IEnumerable<Tuple<Uri, Uri>> oldAndNewUrls);

    StorageEntry MoveDirectory(Uri oldUrl, Uri newUrl);

    IEnumerable<StorageEntry> MoveDirectories(IEnumerable<Tuple<Uri, Uri>> oldAndNewUrls);

    StorageEntry CopyFile(Uri sourceUrl, Uri destinationUrl, bool overwrite = false);
    IEnumerable<StorageEntry> CopyFiles(IEnumerable<Tuple<Uri, Uri>> sourceAndDestinationUrls, bool overwrite = false);

    bool ExistsFile(Uri url);
    IEnumerable<bool> ExistFiles(IEnumerable<Uri> urls);

    void DeleteFile(Uri url);
    IEnumerable<bool> DeleteFiles(IEnumerable<Uri> urls);

    bool ExistsDirectory(Uri url);
    void CreateDirectory(Uri url);
    void DeleteDirectory(Uri url);
    void DeleteDirectories(IEnumerable<Uri> urls);

    void DeleteEmptySubDirectoriesRecursively(Uri urlParentDirectory);

    Uri GetDirectoryName(Uri url);
    IEnumerable<Uri> GetDirectoryNames(IEnumerable<Uri> urls);

    Uri GetPathRoot(Uri url);

    IEnumerable<Uri> GetPaths(Uri sourceDir, bool asRelativePaths);

    char DirectorySeparator { get; }

    StorageEntry GetStorageEntry(Uri path);
  }

  [ReleasedInterface()]
  public interface IStorage2 : IStorage
  {
    /// <summary>
    /// Matches StorageEntry's ReadOnly and ReadOnlyCanBeChanged pair, with the second value
    /// returned through an out parameter.
    /// </summary>
    bool IsReadOnly(Uri url, out bool canBeChanged);
    void SetReadOnly(Uri url, bool readOnly);
  }

  [ReleasedClass()]
  public static class StorageBackendExtensions
  {
    public static string GetFileName(this IStorage backend, Uri url)
    {
      // Rejects a Uri whose original text ends in the storage's separator; an empty OriginalString
      // makes Last() throw InvalidOperationException instead.
      if (url.OriginalString.Last() == backend.DirectorySeparator)
      {
        throw new ArgumentException("Uri does not point to a file", "url");
      }

      if (url.IsAbsoluteUri == true)
      {
        return Uri.UnescapeDataString(url.Segments[url.Segments.Length - 1].TrimStart(new char[] { '/' }));
      }
      else
      {
        // Relative Uris split on whichever of '/' or '\' comes last, so sub\a%20b.txt returns a
        // b.txt; with no separator the whole string is unescaped.
        int nLastSeparatorIndex = Math.Max(url.OriginalString.LastIndexOf('/'), url.OriginalString.LastIndexOf('\\'));
        return Uri.UnescapeDataString(nLastSeparatorIndex == -1 ? url.OriginalString : url.OriginalString.Substring(nLastSeparatorIndex + 1));
      }
    }

    /// <summary>
    /// Runs lazily, so each name is computed, and any ArgumentException thrown, only during
    /// enumeration.
    /// </summary>
    public static IEnumerable<string> GetFileNames(this IStorage backend, IEnumerable<Uri> urls)
    {
      foreach (var url in urls)
        yield return backend.GetFileName(url);
    }

    public static string GetFileNameWithoutExtension(this IStorage backend, Uri url)
    {
      return Path.GetFileNameWithoutExtension(backend.GetFileName(url));
    }

    public static Uri ChangeExtension(this IStorage backend, Uri url, string extension)
    {
      var oldFileName = backend.GetFileName(url);
      // With extension .md, a.txt becomes a.md; with an empty extension the result a. is trimmed
      // below to a.
      var newFileName = Path.ChangeExtension(oldFileName, extension);
      // Path.ChangeExtension leaves a '.' at the end for an empty extension:
      if (String.IsNullOrEmpty(extension))
        newFileName = newFileName.TrimEnd('.');

      // Just replace the last filename properly since Uri.OriginalString.Replace will also replace the filename in directories
      int nFileNameIndex = String.IsNullOrEmpty(oldFileName) ? -1 : url.OriginalString.LastIndexOf(oldFileName, StringComparison.Ordinal);
      // An absolute url may hold the file name in escaped form, e.g. "a%20b.txt" for "a b.txt".
      if (nFileNameIndex == -1 && url.IsAbsoluteUri && !String.IsNullOrEmpty(oldFileName))
      {
        oldFileName = Uri.EscapeDataString(oldFileName);
        newFileName = Uri.EscapeDataString(newFileName);
        nFileNameIndex = url.OriginalString.LastIndexOf(oldFileName, StringComparison.Ordinal);
      }
      // Only when neither form is found does it fall back to replacing every occurrence of the old
      // name.
      if (nFileNameIndex == -1)
        return new Uri(url.OriginalString.Replace(oldFileName, newFileName), UriKind.RelativeOrAbsolute);
      // Splices the new name at the last match, so relative proj/proj with .txt gives
      // proj/proj.txt and leaves the directory of the same name intact.
      return new Uri(url.OriginalString.Substring(0, nFileNameIndex) + newFileName + url.OriginalString.Substring(nFileNameIndex + oldFileName.Length), UriKind.RelativeOrAbsolute);
    }
  }
}
