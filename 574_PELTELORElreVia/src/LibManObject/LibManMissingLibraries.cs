namespace PELTELOR.ElreVia.LibManObject
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.LibManEditor;
    using PELTELOR.ElreVia.Utilities;

    internal static class LibManMissingLibraries
    {
        /// <summary>
        /// Collects all libraries and placeholders and their dependencies and returns all
        /// libraries that are NOT installed.
        /// </summary>
        /// <remarks>
        /// <para xml:space="preserve"> A placeholder is considered "installed" if it resolves to installed library. Though, it can
        /// indeed have a dependency that is <i>not</i> unambiguously installed. This dependency will be
        /// returned by this method. (Though, optionally it could return the placeholder instead)</para>
        /// </remarks>
        public static IEnumerable<ILibraryDownloadItem> CollectUnavailableLibraries(LibManObject self)
        {
            // Though at this point, all placeholders will be resolved already, anyway use the context.
            var ctx = APEnvironment.LibraryLoader.CreateResolutionContext();
            return CollectUnavailableLibraries(ctx, GetAllItems(self, ctx));
        }

        /// <summary>
        /// Items are deduplicated with each item's own Equals, so placeholders with the same name
        /// collapse to the first one seen.
        /// </summary>
        private static IEnumerable<ILibManItem> GetAllItems(LibManObject self, ILibraryResolutionContext ctx)
        {
            var seen = new HashSet<ILibManItem>();
            foreach (var item in self.GetAllLibraries(false))
            {
                if (seen.Add(item))
                    yield return item;
            }
            foreach (var item in self.GetAllInheritedPoolPlaceholderLibraries(true))
            {
                if (seen.Add(item))
                    yield return item;
            }
            foreach (var item in self.GetAllDeviceResolvedItems(ctx))
            {
                if (seen.Add(item))
                    yield return item;
            }
        }

        private static IEnumerable<ILibraryDownloadItem> CollectUnavailableLibraries(ILibraryResolutionContext ctx, IEnumerable<ILibManItem> items)
        {
            if (items == null)
                return Enumerable.Empty<ILibraryDownloadItem>();

            var toCheck = new Stack<ILibManItem>();
            PushRange(toCheck, items);
            var completedPlaceholders = new LHashSet<IPlaceholderLibManItem>();
            var unavailableLibraries = new LDictionary<string, ILibraryDownloadItem>();
            var endlessRecursionAvoider = new EndlessRecursionAvoider();

            while (toCheck.Count > 0)
            {
                var lmi = toCheck.Pop();
                // Guards against dependency cycles; every item is processed at most once.
                if (endlessRecursionAvoider.IsAlreadyVisited(lmi))
                    continue;
                // Library already recorded as missing by display name, so its dependencies have
                // already been queued.
                if (unavailableLibraries.ContainsKey(lmi.Name))
                    continue;

                var placeholder = lmi as IPlaceholderLibManItem;
                if (placeholder != null && completedPlaceholders.Contains(placeholder))
                {
                    continue;
                }

                // Called for its side effects of resolving and loading; the returned error is
                // ignored because missing libraries are detected below.
                lmi.TryLoad(ctx);

                var managedLibrary = lmi.GetManagedLibrary(ctx);

                var displayNameOrCaption = GetLibraryDisplayName(lmi, managedLibrary);
                // Null means neither a library nor a parseable "title, version (company)" text, so
                // there is nothing to download.
                if (displayNameOrCaption == null)
                {
                    // So this placeholder doesn't resolve. Mark this placeholder complete to prevent
                    // infinite loop. Even if the library it points to is already known, we want to
                    // offer that the placeholder can be resolved.
                    if (placeholder != null)
                    {
                        completedPlaceholders.Add(placeholder);
                    }
                }
                else if (!IsInstalled(lmi, managedLibrary) && !string.IsNullOrEmpty(displayNameOrCaption)
                    && InternalDisplayNameParser.ParseDisplayName(displayNameOrCaption, out var actualTitle, out var actualVersion, out var actualCompany))
                {
                    // Keyed by display name, so one missing library reached through several paths
                    // yields one download item.
                    unavailableLibraries[displayNameOrCaption] = CreateLibraryDownloadItem(actualTitle, actualCompany, actualVersion);
                }

                // Dependencies are pushed even for missing libraries; an item that cannot load may
                // return none.
                PushRange(toCheck, lmi.GetDependencies(ctx));
            }
            return unavailableLibraries.Values;
        }

        private static void PushRange(Stack<ILibManItem> toCheck, IEnumerable<ILibManItem> items)
        {
            foreach (var lmi in items)
            {
                toCheck.Push(lmi);
            }
        }

        private static ILibraryDownloadItem CreateLibraryDownloadItem(string stTitle, string stCompany, ILibraryVersion version)
        {
            var di = APEnvironment.CreateLibraryDownloadItem();
            di.Title = stTitle;
            di.Company = stCompany;
            di.Version = version.ToString();
            return di;
        }

        private static string GetLibraryDisplayName(ILibManItem lmi, IManagedLibrary managedLibrary)
        {
            if (managedLibrary != null)
            {
                return managedLibrary.DisplayName;
            }
            if (lmi is IManagedLibManItem managedLibraryItem)
            {
                return managedLibraryItem.Name;
            }
            if (lmi is IPlaceholderLibManItem)
            {
                // Filter placeholder that are not resolvable
                var s = lmi.ToString();
                var i = s.IndexOf('=');
                if (i >= 0 && i + 1 < s.Length)
                {
                    var sCaption = s.Substring(i + 1).Trim();
                    if (InternalDisplayNameParser.ParseDisplayName(sCaption, out var actualTitle, out var actualVersion, out var actualCompany))
                    {
                        // if the text matches an actual library such as "libname, version" or "libname, version (company)"
                        return sCaption;
                    }
                }
            }
            return null;
        }

        private static bool IsInstalled(ILibManItem lmi, IManagedLibrary managedLibrary)
        {
            // A library that supports verification but fails it counts as installed, so it is
            // never offered for download.
            if (managedLibrary is IManagedLibrary6 lib6 && lib6.SupportsVerification && !lib6.IsVerified())
            {
                return true;
            }
            return lmi.FileReference != null;
        }
    }
}
