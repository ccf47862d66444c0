using System;
using System.Collections.Generic;
using System.Linq;

namespace Lanrovel.Engineering.Compression.Zip
{
    /// <summary>
    /// Global helper methods for parsing and handling zip paths where folders
    /// may not have explicit entries in the ZIP but need to be derived from file paths.
    /// </summary>
    public static class ZipPathHelpers
    {
        /// <summary>
        /// Given an entry name (e.g. "AI files\\Tasks\\MyFile.txt"),
        /// adds all derived directory paths (e.g. "AI files/", "AI files/Tasks/") to a set of 
        /// known directories. This way, subfolders become "visible" in GetFolders(...) even if 
        /// there's no dedicated folder entry.
        /// </summary>
        /// <param name="entryName">The ZIP entry name, with or without a trailing slash.</param>
        /// <param name="dirSet">A hash set of directory paths, each ending with a slash.</param>
        public static void AddAllDirsFromEntryName(string entryName, HashSet<string> dirSet)
        {
            // Blank names add nothing; the set only grows and never has entries removed.
            if (string.IsNullOrWhiteSpace(entryName))
                return;

            // Normalize: backslashes → forward, remove leading slash
            string normalized = entryName.Replace('\\', '/')
                                         .TrimStart('/');
            // A name that consisted only of slashes becomes empty here and adds nothing.
            if (normalized.Length == 0)
                return;

            // If it ends with '/', it's explicitly a folder;
            // otherwise, strip the final path segment to get the file's parent folder
            string relevantPath = normalized.EndsWith("/")
                ? normalized.TrimEnd('/')
                : StripLastSegment(normalized);

            // A file at the root, such as "a.txt", has no parent folder and adds nothing.
            if (string.IsNullOrEmpty(relevantPath))
                return;

            // Add each path segment as a folder ending with '/'
            // e.g. "AI files/Tasks/" => add "AI files/" then "AI files/Tasks/"
            int idx = 0;
            // For "a/b/c.txt" the path to walk is "a/b", which adds "a/" and then "a/b/".
            while (idx < relevantPath.Length)
            {
                int slashIdx = relevantPath.IndexOf('/', idx);
                if (slashIdx == -1) slashIdx = relevantPath.Length;

                string segment = relevantPath.Substring(0, slashIdx);
                // Doubled slashes produce an empty step at that spot, but the next longer prefix
                // is still added, keeping its inner "//".
                if (!string.IsNullOrEmpty(segment))
                {
                    // Ensure we store a canonical version that always ends with '/'
                    string folderName = segment.TrimEnd('/') + '/';
                    dirSet.Add(folderName);
                }
                // Moving past the slash just found ends the loop once idx passes the end of the
                // string.
                idx = slashIdx + 1;
            }
        }

        /// <summary>
        /// Removes the last forward slash in 'path' and everything after it.
        /// e.g. "AI files/Tasks/MyFile.txt" → "AI files/Tasks"
        /// If there is no slash after the first character, returns string.Empty.
        /// </summary>
        private static string StripLastSegment(string path)
        {
            // A slash at index 0 also returns empty, so "/x" gives no parent; callers trim leading
            // slashes first anyway.
            int lastSlash = path.LastIndexOf('/');
            return lastSlash <= 0 ? string.Empty : path.Substring(0, lastSlash);
        }
    }
}
