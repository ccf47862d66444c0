using System.IO;

namespace VisuUtilities
{
    internal static class RepoUtils
    {
        internal static string EnsureAbsolutePath(string stRootPath, string stRepoPath)
        {
            string fullPath;
            if (!Path.IsPathRooted(stRepoPath) ||
                // a root path != \\::\ seems to allow `GetFullPath` to be rooted even if it's a relative path (TFS 14099)
                // return GetRootPath concatenated with relative path otherwise ('\path\to\xyz' returns '\xyz')
                Path.GetPathRoot(stRepoPath) == @"\")
            {
                // A root of just "\" is handled as relative. Leading separators are trimmed so
                // Path.Combine keeps stRootPath, e.g. "\a\b" under "C:\r" gives "C:\r\a\b".
                if (stRepoPath.StartsWith(Path.DirectorySeparatorChar.ToString()))
                {
                    stRepoPath = stRepoPath.TrimStart(Path.DirectorySeparatorChar);
                }
                fullPath = Path.Combine(stRootPath, stRepoPath);
            }
            else
            {
                fullPath = stRepoPath;
            }
            return Path.GetFullPath(fullPath);
        }
    }
}
