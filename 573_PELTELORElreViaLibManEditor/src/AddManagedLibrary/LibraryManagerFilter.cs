using System;
using System.Linq;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.LibManEditor.AddManagedLibrary
{
    /// <summary>
    /// Combines every "filter-entry" subsection. A library is hidden only when at least one entry
    /// says Hide and none says Show.
    /// </summary>
    internal class LibraryManagerFilter
    {
        private readonly FilterEntry[] _filterEntries;

        internal LibraryManagerFilter(ITargetSection section)
        {
            if (section == null)
            {
                throw new ArgumentNullException("section");
            }
            LList<FilterEntry> filterEntries = new LList<FilterEntry>();
            // The subsections are a sequence (no count or index): walked in order.
            ITargetSection[] subSections = section.SubSections.ToArray();
            for (int i = 0; i < subSections.Length; i++)
            {
                if (subSections[i].Name == "filter-entry")
                {
                    // Any exception from one malformed entry drops just that entry; the remaining
                    // entries still apply.
                    try
                    {
                        filterEntries.Add(new FilterEntry(subSections[i]));
                    }
                    catch
                    {
                        // Ignore invalid sections
                    }
                }
            }
            _filterEntries = filterEntries.ToArray();
        }

        internal bool Match(IManagedLibrary2 library, IManagedLibraryManager2 libraryManager)
        {
            // With no usable entries, every library is shown.
            if (_filterEntries == null || _filterEntries.Length == 0)
            {
                return true;
            }
            bool isMatchToHide = false;
            bool isMatchToShow = false;
            // All entries are evaluated without an early exit, so the outcome does not depend on
            // their order. Example: Hide, Show, NotApplicable gives shown.
            foreach (FilterEntry filterEntry in _filterEntries)
            {
                FilterEntryMatch match = filterEntry.Match(library, libraryManager);
                switch (match)
                {
                    case FilterEntryMatch.Show:
                        isMatchToShow = true;
                        break;
                    case FilterEntryMatch.Hide:
                        isMatchToHide = true;
                        break;
                    default:
                        break;
                }
            }
            if (!isMatchToHide && !isMatchToShow)
            {
                // There is no matching show or hide entry
                return true;
            }
            if (isMatchToShow)
            {
                // If there is a show entry, we don't care whether there is a matching hide entry
                return true;
            }
            else
            {
                // At this point, we know that isMatchToHide == true && isMatchToShow == false
                return false;
            }
        }
    }
}
