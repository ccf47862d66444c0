using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    /// <summary>
    /// Picks the libraries the repository reads elements from and follows a library's dependencies (written from its
    /// callers: the library reader, the profile wrapper and the signature wrapper).
    /// </summary>
    internal static class LibraryCollector
    {
        /// <summary>
        /// The libraries that hold visualization elements (their project information names "VisuElements" or
        /// "VisuStructural"); with bOnlyRecent only the newest version of each title and company.
        /// </summary>
        public static IManagedLibrary[] CollectVisualElementLibraries(IManagedLibrary[] libs, bool bOnlyRecent)
        {
            List<IManagedLibrary> result = new List<IManagedLibrary>();
            foreach (IManagedLibrary lib in libs)
            {
                if (lib != null && lib.ProjectInfo != null
                    && (lib.ProjectInfo.ContainsValue("VisuElements") || lib.ProjectInfo.ContainsValue("VisuStructural")))
                {
                    result.Add(lib);
                }
            }
            if (bOnlyRecent)
            {
                // Newest first within a title and company; every older one after it is dropped.
                result.Sort(delegate(IManagedLibrary left, IManagedLibrary right)
                {
                    int iCompare = string.Compare(left.Title, right.Title, StringComparison.OrdinalIgnoreCase);
                    if (iCompare == 0)
                        iCompare = string.Compare(left.Company, right.Company, StringComparison.OrdinalIgnoreCase);
                    if (iCompare == 0)
                        iCompare = -Comparer<Version>.Default.Compare(left.Version, right.Version);
                    return iCompare;
                });
                for (int i = result.Count - 1; i > 0; i--)
                {
                    if (string.Equals(result[i].Title, result[i - 1].Title, StringComparison.OrdinalIgnoreCase)
                        && string.Equals(result[i].Company, result[i - 1].Company, StringComparison.OrdinalIgnoreCase))
                    {
                        result.RemoveAt(i);
                    }
                }
            }
            return result.ToArray();
        }

        /// <summary>
        /// The libraries the given ones depend on, directly or through others, each once; dependencies the library
        /// manager does not know are left out.
        /// </summary>
        public static IManagedLibrary[] CollectDependantLibraries(IManagedLibrary[] libs)
        {
            List<IManagedLibrary> result = new List<IManagedLibrary>();
            HashSet<string> seen = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            Queue<IManagedLibrary> toVisit = new Queue<IManagedLibrary>();
            foreach (IManagedLibrary lib in libs)
            {
                if (lib != null && seen.Add(lib.DisplayName))
                    toVisit.Enqueue(lib);
            }
            while (toVisit.Count > 0)
            {
                IManagedLibrary lib = toVisit.Dequeue();
                foreach (string stDependency in lib.Dependencies ?? new string[0])
                {
                    IManagedLibraryRepository repository;
                    IManagedLibrary dependency = APEnvironment.ManagedLibraryMgr.FindLibrary(stDependency, out repository);
                    if (dependency != null && seen.Add(dependency.DisplayName))
                    {
                        result.Add(dependency);
                        toVisit.Enqueue(dependency);
                    }
                }
            }
            return result.ToArray();
        }

        /// <summary>
        /// The display name of the library a dependency names: the library manager's name of it where it knows the
        /// library, else the dependency's own text; null for an empty one.
        /// </summary>
        public static string LibraryDisplayNameFromDependency(string stDependency)
        {
            if (string.IsNullOrWhiteSpace(stDependency))
                return null;
            IManagedLibraryRepository repository;
            IManagedLibrary lib = APEnvironment.ManagedLibraryMgr.FindLibrary(stDependency.Trim(), out repository);
            return lib != null ? lib.DisplayName : stDependency.Trim();
        }
    }
}
