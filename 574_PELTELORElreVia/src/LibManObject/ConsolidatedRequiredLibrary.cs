/*
 * Groups every required library that asks for the same placeholder or display name and merges
 * their references into one entry per distinct library key. The group name is fixed by the first
 * library passed to the constructor. Add and remove calls route each library to its own entry by
 * that library's key. Removing references deletes an entry once it has none left and tells the
 * caller when the whole group is empty. GetConsolidatedRequiredLibrary then picks the single
 * library that represents the whole group.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.LibManager;

namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>
    /// One group per placeholder or display name; the static key functions are also used by the
    /// outer collection to find the right group.
    /// </summary>
    internal class ConsolidatedRequiredLibrary
    {
        public ConsolidatedRequiredLibrary(RequiredLibrary requiredLibrary)
        {
            // Only placeholder and interface libraries set the name; any other subclass leaves it
            // null.
            if (requiredLibrary is RequiredPlaceholderLibrary rpl)
            {
                PlaceholderOrDisplayName = rpl.Placeholder;
            }
            else if (requiredLibrary is RequiredInterfaceLibrary ril)
            {
                PlaceholderOrDisplayName = ril.DisplayName;
            }

            _htRequiredLibraries = new Dictionary<int, RequiredLibrary>();
        }

        /// <summary>
        /// Set once in the constructor; all later Represents checks compare against it.
        /// </summary>
        internal string PlaceholderOrDisplayName { get; private set; }

        internal int GetHashtableKey()
        {
            return GetHashtableKey(PlaceholderOrDisplayName);
        }

        internal static int GetHashtableKey(RequiredLibrary requiredLibrary)
        {
            if (requiredLibrary is RequiredPlaceholderLibrary rpl)
            {
                return GetHashtableKey(rpl);
            }

            if (requiredLibrary is RequiredInterfaceLibrary ril)
            {
                return GetHashtableKey(ril);
            }

            // Any other subclass gets key 0 and so shares one slot with every other such library.
            return 0;
        }

        private static int GetHashtableKey(RequiredPlaceholderLibrary requiredLibrary)
        {
            return GetHashtableKey(requiredLibrary.Placeholder);
        }

        private static int GetHashtableKey(RequiredInterfaceLibrary requiredLibrary)
        {
            return GetHashtableKey(requiredLibrary.DisplayName);
        }

        /// <summary>
        /// The key is the string's default hash plus a fixed constant offset, so two names share a
        /// key exactly when their string hashes are equal. Unchecked lets the multiplication wrap
        /// around instead of throwing an overflow exception.
        /// </summary>
        internal static int GetHashtableKey(string stPlaceholderOrDisplayName)
        {
            unchecked
            {
                int hash = (int) 345378733;
                hash *= (int) -1102782622;
                hash += EqualityComparer<string>.Default.GetHashCode(stPlaceholderOrDisplayName);
                return hash;
            }
        }

        internal void AddRequiredLibrary(RequiredLibrary requiredLibrary)
        {
            // Libraries that stand for a different name are silently ignored, so the group only
            // ever holds members with its own name.
            if (requiredLibrary.Represents(PlaceholderOrDisplayName))
            {
                int key = requiredLibrary.GetHashtableKey();
                // A library with an existing key only adds its reference GUIDs to the stored
                // entry. Its other settings, such as LinkAll, are not merged.
                if (_htRequiredLibraries.TryGetValue(key, out var rl))
                {
                    rl.AddReferences(requiredLibrary.GetReferences());
                }
                else
                {
                    // The result of Duplicate is stored rather than the passed instance, and the
                    // incoming references are merged into that stored entry later.
                    _htRequiredLibraries.Add(key, requiredLibrary.Duplicate());
                }
            }
        }

        internal bool RemoveRequiredLibrary(RequiredLibrary requiredLibrary)
        {
            if (requiredLibrary.Represents(PlaceholderOrDisplayName))
            {
                int key = requiredLibrary.GetHashtableKey();
                if (_htRequiredLibraries.TryGetValue(key, out var rl))
                {
                    // Once the stored entry has no references left, it is dropped and its Pinned
                    // flag is copied back onto the caller's object so the caller can see whether
                    // it was pinned.
                    if (rl.RemoveReferences(requiredLibrary.GetReferences()))
                    {
                        _htRequiredLibraries.Remove(key);
                        requiredLibrary.Pinned = rl.Pinned;
                    }

                    // True means the group is now empty, so the owning collection can delete the
                    // whole group. This is also true if the group was already empty before this
                    // call.
                    return !_htRequiredLibraries.Any();
                }
            }

            // Also returned when the name does not match or no entry has this library's key.
            return false;
        }

        /// <summary>
        /// Markiert dasjenige IRequiredLibrary Objekt, das den selben Placeholder benötigt wie das als Parameter
        /// übergebene, als Pinned. Existiert das IRequiredLibrary mit dem selben Placeholder nicht, wird gar nichts gemacht.
        /// </summary>
        internal void MarkAsPinned(IRequiredPlaceholderLibrary requiredPlaceholderLibrary)
        {
            if (requiredPlaceholderLibrary != null)
            {
                MarkAsPinned(requiredPlaceholderLibrary.Placeholder);
            }
        }

        /// <summary>
        /// Markiert dasjenige IRequiredLibrary Objekt, das die selbe DisplayName benötigt wie das als Parameter
        /// übergebene, als Pinned. Existiert das IRequiredLibrary mit dem selben Placeholder nicht, wird gar nichts gemacht.
        /// </summary>
        internal void MarkAsPinned(IRequiredInterfaceLibrary requiredInterfaceLibrary)
        {
            if (requiredInterfaceLibrary != null)
            {
                MarkAsPinned(requiredInterfaceLibrary.DisplayName);
            }
        }

        /// <summary>
        /// Markiert dasjenige IRequiredLibrary Objekt, das den Placeholder- bzw. Bibliothekstitle benötigt,
        /// der als Parameter übergeben wird, als Pinned. Existiert das IRequiredLibrary mit dem selben Placeholder nicht, wird gar nichts gemacht.
        /// </summary>
        internal void MarkAsPinned(string stPlaceholderOrDisplayName)
        {
            // All stored entries whose name matches are pinned, not only the first one.
            foreach (var rl in _htRequiredLibraries.Values)
            {
                if (rl.Represents(stPlaceholderOrDisplayName))
                {
                    rl.Pinned = true;
                }
            }
        }

        internal bool ContainsReference(Guid guid)
        {
            foreach (var ret in _htRequiredLibraries.Values)
            {
                if (ret.ContainsReference(guid))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Any interface library wins at once and is returned in dictionary enumeration order.
        /// Otherwise the placeholder library with the highest exact default-resolution version is
        /// chosen. Placeholders whose version is not exact are skipped, and the result is null if
        /// none qualify.
        /// </summary>
        internal RequiredLibrary GetConsolidatedRequiredLibrary()
        {
            RequiredPlaceholderLibrary highestvalue = null;
            Version highestversion = null;
            foreach (var r in _htRequiredLibraries.Values)
            {
                if (r is RequiredPlaceholderLibrary requiredPlaceholderLibrary)
                {
                    InternalDisplayNameParser.ParseDisplayName(requiredPlaceholderLibrary.DefaultResolution, out _, out var libraryVersion, out _);
                    if (libraryVersion is ExactVersion evLibraryVersion)
                    {
                        Version version = new Version(evLibraryVersion.Major, evLibraryVersion.Minor, evLibraryVersion.Build, evLibraryVersion.Revision);
                        if (highestvalue==null || highestversion<version)
                        {
                            highestversion = version;
                            highestvalue = requiredPlaceholderLibrary;
                        }
                    }
                }
                else if (r is RequiredInterfaceLibrary requiredInterfaceLibrary)
                {
                    return requiredInterfaceLibrary;
                }
            }
            return highestvalue;
        }

        /// <summary>
        /// Maps a library key to its merged library; it holds only libraries that represent this
        /// group's name.
        /// </summary>
        private readonly Dictionary<int, RequiredLibrary> _htRequiredLibraries;
    }
}
