namespace PELTELOR.ElreVia.VisualElemRepository.Html5Controls
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.IO;
    using System.Linq;
    using System.Security.Cryptography;
    using System.Text;

    using PELTELOR.ElreVia.Utilities;

    /// <summary>
    /// Implements a hash that is composed of directory and file names,
    /// as well as file contents under a certain directory.
    /// </summary>
    internal class DirectoryHash
    {
        private const int HASHVERSION_SHA256 = 1;
        private readonly string _rootPath;
        private readonly HashSet<string> _excludedRelativePaths;

        /// <summary>
        /// Initializes a new instance of the <see cref="DirectoryHash"/> class.
        /// </summary>
        /// <param name="rootPath">The root path.</param>
        internal DirectoryHash(string rootPath)
        {
            if (rootPath == null)
            {
                throw new ArgumentNullException(nameof(rootPath));
            }

            // Trailing separators are trimmed so the relative paths cut at rootPath.Length + 1
            // start right after one separator.
            _rootPath = rootPath.TrimEnd('\\', '/');
            _excludedRelativePaths = new HashSet<string>();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DirectoryHash"/> class.
        /// </summary>
        /// <param name="rootPath">The root path.</param>
        /// <param name="excludedRelativePaths">Paths under which no files should be hashed.</param>
        internal DirectoryHash(string rootPath, IEnumerable<string> excludedRelativePaths)
            : this(rootPath)
        {
            if (excludedRelativePaths == null)
            {
                throw new ArgumentNullException(nameof(excludedRelativePaths));
            }

            // Exclusions are canonicalized the same way as collected paths, since the filter
            // compares them by exact string.
            _excludedRelativePaths = new HashSet<string>(excludedRelativePaths.Select(s => MakePathCanonical(s)));
        }

        /// <summary>
        /// Gets the calculated hash over the directory name (i.e. the top-most in a nested structure),
        /// all contained directory and file names (recursively), and subsequently, all the contained file contents of the root path.
        /// </summary>
        /// <returns>A reconstructable but opaque hash string that can also be transferred along the wire.</returns>
        internal string GetHash()
        {
            try
            {
                return FormatHash(HASHVERSION_SHA256, CalculateSha256Hash());
            }
            catch (IOException ex)
            {
                // On IO failure a fresh GUID is appended, so the result never equals any earlier
                // hash and always reads as changed.
                return $"{ex.Message}: {Guid.NewGuid()}";
            }
        }

        /// <summary>
        /// Calculates a SHA256 hash over all files relative to the root path.
        /// It takes the paths instead of the names for the hash because it needs two iterations and we don't want to load
        /// the same files twice.
        /// Note: A canonicalization (to lower case and backslash) is performed on file names only so that there are no
        /// re-hash issues between two different systems.
        /// </summary>
        /// <returns>A SHA256 hash array over the root path.</returns>
        private byte[] CalculateSha256Hash()
        {
            List<string> paths = new List<string>();

            CollectPaths(_rootPath, paths);

            // Paths are lower-cased and made relative before filtering and sorting, so the result
            // does not depend on install location, letter case or enumeration order.
            IEnumerable<string> canonicalPaths = FilterExcludedPaths(MakePathsRelativeAndLower(paths));

            List<byte[]> hashes = new List<byte[]>();

            using (HashAlgorithm ha = SHA256.Create())
            {
                // Each file adds its path hash followed by its content hash; renaming a file
                // changes the result even when its content stays the same.
                foreach (string path in canonicalPaths.OrderBy(s => s))
                {
                    hashes.Add(ha.ComputeHash(Encoding.UTF8.GetBytes(path)));
                    // The relative path is lower case; on a case-insensitive file system it still
                    // opens the original file.
                    hashes.Add(GetFileHash(Path.Combine(_rootPath, path), ha));
                }

                // HashSize is in bits; with SHA256 it is 256 / 8 = 32 bytes per entry, so 3 files
                // give 6 entries and a 192-byte stream.
                using (MemoryStream ms = CombineBytesToStream(hashes, ha.HashSize / 8))
                {
                    return ha.ComputeHash(ms);
                }
            }
        }

        /// <summary>
        /// Output is "1," followed by 64 uppercase hex digits for a 32-byte SHA256 hash; the
        /// version prefix lets other algorithms be told apart.
        /// </summary>
        private static string FormatHash(int version, byte[] hash)
        {
            StringBuilder result = new StringBuilder(2 + 2 * hash.Length);
            result.Append($"{version},");
            foreach (Byte value in hash)
            {
                result.Append($"{value:X2}");
            }

            return result.ToString();
        }

        /// <summary>
        /// Combines an array of byte arrays without wasting memory on an intermediate buffer that is only
        /// garbage collected at a later time but accumulates over time, especially in scenarios with many libraries, which may
        /// lead to invalid program state (i.e. compilation tasks blocked) and also invalid location reference of a garbage
        /// collected temporary memory stream.
        /// </summary>
        /// <param name="bytesList">The list and order of byte arrays to combine.</param>
        /// <param name="typicalSingleArraySize">Size of the arrays that the list typically contains.
        /// Can be the exact length of the bytesList but it can be roughtly chosen as well.</param>
        /// <returns>A memory stream that contains copies of the byte arrays in list order, positioned at its start.</returns>
        internal static MemoryStream CombineBytesToStream(List<byte[]> bytesList, int typicalSingleArraySize)
        {
            // Capacity is only preallocated; arrays of other lengths are still written in full.
            MemoryStream resultStream = new MemoryStream(bytesList.Count * typicalSingleArraySize);
            foreach (byte[] bytes in bytesList)
            {
                resultStream.Write(bytes, 0, bytes.Length);
            }

            // Rewound so the caller can hash the stream from its start.
            resultStream.Seek(0, SeekOrigin.Begin);
            return resultStream;
        }

        [SuppressMessage(
            "Automation Platform",
            "AP0034:Use static methods from PELTELOR.ElreVia.Utilities.AuthFile instead of using System.IO.File.",
            Justification = "We are implementing our own signature and modification detection mechanism over the entire element installation and therefore we do not want to have an interference of other signature mechanisms.")]
        private static byte[] GetFileHash(string path, HashAlgorithm ha)
        {
            using (FileStream fs = File.OpenRead(path))
            {
                return ha.ComputeHash(fs);
            }
        }

        [SuppressMessage(
            "Automation Platform",
            "AP0034:Use static methods from PELTELOR.ElreVia.Utilities.AuthFile instead of using System.IO.File.",
            Justification = "We are implementing our own signature and modification detection mechanism over the entire element installation and therefore we do not want to have an interference of other signature mechanisms.")]
        private static void CollectPaths(string rootDir, List<string> paths)
        {
            foreach (string fsEntry in Directory.EnumerateFileSystemEntries(rootDir))
            {
                // Entries whose name starts with '.' are skipped, and their subfolders are never
                // entered.
                if (!IsAlwaysExcludedPath(fsEntry))
                {
                    if (Directory.Exists(fsEntry))
                    {
                        CollectPaths(fsEntry, paths);
                    }
                    else if (File.Exists(fsEntry))
                    {
                        paths.Add(fsEntry);
                    }
                }
            }
        }

        /// <summary>
        /// Lazy: the root is checked and stripped only when the result is enumerated.
        /// </summary>
        private IEnumerable<string> MakePathsRelativeAndLower(IEnumerable<string> paths)
        {
            Debug.Assert(paths != null, "paths != null");

            string rootPathLower = _rootPath.ToLowerInvariant();

            foreach (string path in paths)
            {
                string canonicalPath = MakePathCanonical(path);

                Debug.Assert(canonicalPath.StartsWith(rootPathLower));

                // Removes the root plus one separator, e.g. "c:\ctl\js\a.js" with root "c:\ctl"
                // gives "js\a.js".
                yield return canonicalPath.Remove(0, rootPathLower.Length + 1);
            }
        }

        private IEnumerable<string> FilterExcludedPaths(IEnumerable<string> paths)
        {
            Debug.Assert(paths != null, "paths != null");

            // Matches whole relative file paths only; excluding a folder name does not exclude the
            // files beneath it.
            return paths.Where(s => !_excludedRelativePaths.Contains(s));
        }

        private static string MakePathCanonical(string path)
        {
            Debug.Assert(path != null, "path != null");

            return path.ToLowerInvariant().Replace('/', '\\');
        }

        private static bool IsAlwaysExcludedPath(string path)
        {
            return Path.GetFileName(path).StartsWith(".");
        }
    }
}
