using System;
using System.IO;

namespace VisuUtilities {
    static class RepoUtils {
        /// <summary>
        /// Determines the absolute path of a path and returns the normalized path.
        /// </summary>
        /// <param name="stRootPath">The root path to use for relative paths.</param>
        /// <param name="stRepoPath">The path to be converted to an absolute path.</param>
        /// <returns>The absolute path.</returns>
        internal static string EnsureAbsolutePath(string stRootPath, string stRepoPath)
        {
            string stAbsoluteRepoPath;
            // A root of just "\\" (rooted but driveless) is still taken relative to stRootPath,
            // e.g. root "C:\\r" and "\\a" give "C:\\r\\a".
            if (!Path.IsPathRooted(stRepoPath) || Path.GetPathRoot(stRepoPath).Equals("\\")) {
                if (stRepoPath.StartsWith(Path.DirectorySeparatorChar.ToString())) {
                    stRepoPath = stRepoPath.TrimStart(Path.DirectorySeparatorChar);
                }
                stAbsoluteRepoPath = Path.Combine(stRootPath, stRepoPath);
            }
            else {
                stAbsoluteRepoPath = stRepoPath;
            }
            
            // GetFullPath resolves "." and ".." segments in the combined path.
            return Path.GetFullPath(stAbsoluteRepoPath);
        }
    }
}
