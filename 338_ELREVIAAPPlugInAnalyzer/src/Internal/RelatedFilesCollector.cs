/*
 * Finds the files that must accompany an analyzed assembly: the additional files declared in its
 * _AssemblyInfo and its satellite resource assemblies in culture subfolders. Declared specs are
 * resolved relative to the assembly's folder, either as a literal path or as a wildcard pattern
 * walked folder by folder with '**' support. Each result is a pair of relative path and absolute
 * file. All file access goes through the injected IFileSystem, and failures are logged through the
 * injected ILogger rather than thrown, so one bad reference does not stop the rest. Culture
 * lookups are cached in a static map shared by all instances.
 */
using System.Collections.Concurrent;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.IO.Abstractions;
using System.Reflection.Metadata;
using System.Reflection.PortableExecutable;
using Microsoft.Extensions.Logging;

namespace ELREVIA.APPlugInAnalyzer.Internal;

[SuppressMessage("Design", "CA1031", Justification = "In this class, we check some additional references and do not want that this aborts the whole process")]
class RelatedFilesCollector
{
    private readonly IFileSystem _fileSystem;
    private readonly ILogger _logger;
    /// <summary>
    /// Keyed by folder name. A null value records that the name was rejected as a culture, so later
    /// lookups skip it without parsing again. ConcurrentDictionary allows instances on different
    /// threads to read and write it at the same time.
    /// </summary>
    private static readonly ConcurrentDictionary<string, CultureInfo?> s_cultureInfoMap = new();
    public RelatedFilesCollector(IFileSystem fileSystem, ILogger logger)
    {
        _fileSystem = fileSystem;
        _logger = logger;
    }

    // Implementation is based on the default mechanism in the .csproj files to copy binary files to the output folder
    // https://docs.microsoft.com/en-us/dotnet/core/project-sdk/msbuild-props#contentwithtargetpath
    public ICollection<(string relativePath, string file)> ResolveRelatedFiles(_AssemblyInfo assemblyInfo)
    {
        // A null reference list gives an empty array. Otherwise every spec of every additional
        // reference is resolved against the assembly's folder, and the matches are collected in
        // order.
        if (assemblyInfo.AdditionalFileReferences == null)
            return Array.Empty<(string relativePath, string file)>();

        string baseDir = _fileSystem.Path.GetDirectoryName(assemblyInfo.Location);
        var result = new List<(string relativePath, string file)>();
        foreach (var additionalReference in assemblyInfo.AdditionalFileReferences)
        {
            try
            {
                foreach (string referencedFile in additionalReference.FileReferences)
                {
                    try
                    {
                        // ResolveReferencedFileSpec is a lazy iterator, so its exceptions surface
                        // while AddRange enumerates it, inside this try. An error in one spec is
                        // logged and the remaining specs still run.
                        result.AddRange(ResolveReferencedFileSpec(additionalReference, referencedFile, baseDir, assemblyInfo.Location));
                    }
                    catch (Exception ex)
                    {
                        _logger.LogError($"Exception {ex.Message} while trying to check additional reference '{referencedFile}' of assembly '{assemblyInfo.Location}'", Array.Empty<object>());
                    }
                }
            }
            catch (Exception ex)
            {
                // Catches failures outside a single spec, such as enumerating FileReferences
                // itself, then moves on to the next additional reference.
                _logger.LogError("Exception " + ex.Message + " while trying to check additional references of " + assemblyInfo.Location, Array.Empty<object>());
            }
        }
        return result;
    }

    private IEnumerable<(string relativePath, string file)> ResolveReferencedFileSpec(_AdditionalFileReference afr, string spec, string baseDir, string assemblyLocation)
    {
        // Absolute specs are reported as errors and yield nothing; only relative specs are
        // resolved.
        if (_fileSystem.Path.IsPathRooted(spec))
        {
            _logger.LogError($"While checking the additional references for Assembly {assemblyLocation}, the absolute path '{spec}' was found, only relative paths are allowed.", Array.Empty<object>());
        }
        else if (afr.UsePatternMatching)
        {
            // Each wildcard match is yielded with its path relative to baseDir. An empty match set
            // is an error unless the reference is optional.
            var candidates = GetFilesRecursively(baseDir, spec);

            foreach (string candidate in candidates)
                yield return (GetRelativePath(baseDir, candidate), candidate);

            if (candidates.Count == 0 && !afr.Optional)
            {
                _logger.LogError($"While checking the additional references for Assembly {assemblyLocation}, the wildcard '{spec}' did not match any files.", Array.Empty<object>());
            }
        }
        else
        {
            // A literal spec is yielded unchanged as the relative path, paired with the combined
            // absolute path, only if that file exists. A missing optional file is skipped without
            // a log entry.
            string absolutePath = _fileSystem.Path.Combine(baseDir, spec);
            if (_fileSystem.File.Exists(absolutePath))
            {
                yield return (spec, absolutePath);
            }
            else if (!afr.Optional)
            {
                _logger.LogError($"While checking the additional references for Assembly {assemblyLocation}, the reference '{spec}' was not found at '{absolutePath}'.", Array.Empty<object>());
            }
        }
    }

    public ICollection<string> GetSatelliteAssemblies(string assemblyLocation)
    {
        string baseDir = _fileSystem.Path.GetDirectoryName(assemblyLocation);
        string fileName = _fileSystem.Path.GetFileName(assemblyLocation);
        // For "Plugin.dll" this gives "Plugin.resources.dll", which is then looked for in each
        // culture folder, e.g. "de/Plugin.resources.dll".
        string satelliteFileName = _fileSystem.Path.ChangeExtension(fileName, ".resources.dll");
        var result = new List<string>();
        foreach (string directoryName in _fileSystem.Directory.GetDirectories(baseDir))
        {
            var directory = _fileSystem.DirectoryInfo.New(directoryName);

            //// Calling this constructor will generate an exception if the name provided is invalid!
            CultureInfo? culture;
            // we only want a single instance per culture info name
            // Useful because Directory.Exists taked >500ms the first time, then its faster due to caching (but in .Net Core ??)
            if (!s_cultureInfoMap.TryGetValue(directory.Name, out culture))
            {
                try
                {
                    // If GetCultureInfo throws, null is cached instead. Either way the result is
                    // stored, so each folder name is parsed once per process.
                    culture = CultureInfo.GetCultureInfo(directory.Name);
                    s_cultureInfoMap[directory.Name] = culture;
                }
                catch
                {
                    s_cultureInfoMap[directory.Name] = null;
                }
            }
            // Skips folders whose cached culture is null and folders that map to the invariant
            // culture, whose Name is empty.
            if (culture == null || string.IsNullOrEmpty(culture.Name))
            {
                // the ext has an invalid locale name - must not be a resource !
                continue;
            }

            // The path is built from culture.Name rather than the folder name, and it is returned
            // relative to the assembly's folder.
            string relativeResourcePath = _fileSystem.Path.Combine(culture.Name, satelliteFileName);
            string absoluteResourcePath = _fileSystem.Path.Combine(baseDir, relativeResourcePath);
            if (!_fileSystem.File.Exists(absoluteResourcePath))
            {
                continue;
            }

            try
            {
                using var stream = _fileSystem.FileStream.New(absoluteResourcePath, FileMode.Open, System.IO.FileAccess.Read);
                // Only a PE file whose metadata declares an assembly is kept. If the file has no
                // metadata, GetMetadataReader throws; the exception is logged as a warning and
                // that folder is skipped.
                using var reader = new PEReader(stream);
                MetadataReader metaReader = reader.GetMetadataReader();
                if (metaReader.IsAssembly)
                {
                    // a valid .NET assembly
                    result.Add(relativeResourcePath);
                }
            }
            catch (Exception ex)
            {
                _logger.LogWarning("Exception " + ex.Message + " while trying to load satellite assembly " + absoluteResourcePath, Array.Empty<object>());
            }
        }
        return result;
    }

    private IList<string> GetFilesRecursively(string baseDir, string referencedFile)
    {
        string[] patternParts = referencedFile.Split(_fileSystem.Path.DirectorySeparatorChar, _fileSystem.Path.AltDirectorySeparatorChar);
        if (patternParts.Length == 0)
            return Array.Empty<string>();

        var result = new List<string>();
        GetFilesRecursively(baseDir, patternParts, 0, result);
        return result;
    }

    private void GetFilesRecursively(string baseDir, string[] patternParts, int level, List<string> result)
    {
        int nextLevel = level + 1;
        string searchPattern = patternParts[level];
        bool isLast = (nextLevel == patternParts.Length);

        if (isLast)
        {
            string[] files = _fileSystem.Directory.GetFiles(baseDir, searchPattern, SearchOption.TopDirectoryOnly);
            result.AddRange(files);
        }
        else
        {
            // "**" also matches zero folders: the next part is tried in the current folder.
            if (searchPattern == "**")
                GetFilesRecursively(baseDir, patternParts, nextLevel, result);
            string[] subDirs = _fileSystem.Directory.GetDirectories(baseDir, searchPattern, SearchOption.TopDirectoryOnly);
            foreach (string subDir in subDirs)
            {
                string absoluteInnerPath = _fileSystem.Path.Combine(baseDir, subDir);
                // For "**", the pattern is applied again inside the subfolder, which also tries the
                // next part there.
                if (searchPattern == "**")
                    GetFilesRecursively(absoluteInnerPath, patternParts, level, result); // subfolder matches directly
                else
                    GetFilesRecursively(absoluteInnerPath, patternParts, nextLevel, result);
            }
        }
    }

    private static string GetRelativePath(string stRootPath, string stFullPath)
    {
        // return relative path containing only relative folders and file => append separator needed
        if (!stFullPath.StartsWith(stRootPath))
            throw new InvalidOperationException("Relative path calculation: " + stFullPath + " is no sub path of " + stRootPath);

        // Cuts off the root plus one separator, so root "C:\p" and file "C:\p\sub\a.txt" give
        // "sub\a.txt". A path outside the root throws, and ResolveRelatedFiles logs it as a failed
        // reference.
        return stFullPath.Substring(stRootPath.Length + 1);
    }
}
