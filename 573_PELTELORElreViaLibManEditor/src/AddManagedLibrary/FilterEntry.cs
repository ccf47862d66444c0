/*
 * One filter rule read from a target settings section. It holds one hide-category GUID, any number
 * of show-category GUIDs and any number of show-library display names. Match returns NotApplicable
 * when the library has no category ids, or when none of its categories or their ancestors is the
 * hide category. It returns Show when a category or ancestor is a show category, or when the
 * library is in the show-library list, and Hide otherwise. LibraryManagerFilter combines the
 * results of all entries, and any Show wins.
 */
using System;
using System.Linq;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.ProjectInfoObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.LibManEditor.AddManagedLibrary
{
    internal class FilterEntry
    {
        private Guid _hideCategory;
        private readonly Guid[] _showCategories;
        private readonly string[] _showLibraries;

        internal FilterEntry(ITargetSection section)
        {
            if (section == null)
            {
                throw new ArgumentNullException("section");
            }

            // The hide category is looked up by name; a value that is not a GUID makes the Guid
            // constructor throw.
            _hideCategory = new Guid(section.Settings["hide-category"].DefaultValue.ToString());
            LList<Guid> showCategories = new LList<Guid>();
            LList<string> showLibraries = new LList<string>();
            // All settings are walked in order and names are compared exactly. Settings with any
            // other name are ignored, and each show-category value must also be a GUID.
            for (int i = 0; i < section.Settings.Count; i++)
            {
                if (section.Settings[i].Name == "show-category")
                {
                    showCategories.Add(new Guid(section.Settings[i].DefaultValue.ToString()));
                }
                else if (section.Settings[i].Name == "show-library")
                {
                    showLibraries.Add(section.Settings[i].DefaultValue.ToString());
                }
            }
            _showCategories = showCategories.ToArray();
            _showLibraries = showLibraries.ToArray();
        }

        internal FilterEntryMatch Match(IManagedLibrary2 library, IManagedLibraryManager2 libraryManager)
        {
            Guid[] categoryIds = library.CategoryIds;
            if (categoryIds == null)
            {
                return FilterEntryMatch.NotApplicable;
            }
            // A rule only applies to libraries that lie somewhere under its hide category.
            if (!IsToHide(libraryManager, categoryIds))
            {
                return FilterEntryMatch.NotApplicable;
            }
            if (IsMatchConsideringShowCategories(libraryManager, categoryIds))
            {
                return FilterEntryMatch.Show;
            }
            return MatchConsideringShowLibraries(library);
        }

        /// <summary>
        /// Each category is followed up through ParentCategoryId until GetLibraryCategory returns
        /// null. For example, category C with parent B, whose parent is the hide category A, gives
        /// true. The break only stops the current ancestor walk.
        /// </summary>
        private bool IsToHide(IManagedLibraryManager2 libraryManager, Guid[] categoryIds)
        {
            bool isMatchToHide = false;
            foreach (Guid categoryId in categoryIds)
            {
                for (ILibraryCategory category = libraryManager.GetLibraryCategory(categoryId);
                     category != null;
                     category = libraryManager.GetLibraryCategory(category.ParentCategoryId))
                {
                    if (category.Id == _hideCategory)
                    {
                        isMatchToHide = true;
                        break;
                    }
                }
            }
            return isMatchToHide;
        }

        /// <summary>
        /// Returns true at the first show category that equals any of the library's categories or
        /// one of their ancestors.
        /// </summary>
        private bool IsMatchConsideringShowCategories(IManagedLibraryManager2 libraryManager, Guid[] categoryIds)
        {
            if (_showCategories == null)
            {
                return false;
            }
            foreach (Guid showCategory in _showCategories)
            {
                foreach (Guid categoryId in categoryIds)
                {
                    for (ILibraryCategory category = libraryManager.GetLibraryCategory(categoryId);
                         category != null;
                         category = libraryManager.GetLibraryCategory(category.ParentCategoryId))
                    {
                        if (category.Id == showCategory)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        private FilterEntryMatch MatchConsideringShowLibraries(IManagedLibrary2 library)
        {
            if (_showLibraries == null)
            {
                return FilterEntryMatch.Hide;
            }
            foreach (string showResolutionString in _showLibraries)
            {
                string showTitle;
                ILibraryVersion showVersion;
                string showCompany;
                Common.ParseDisplayName(showResolutionString, out showTitle, out showVersion, out showCompany);
                if (library.Title == showTitle
                    && library.Company == showCompany)
                {
                    if (!(showVersion is INewestVersion))
                    {
                        IExactVersion exactVersion = showVersion as IExactVersion;
                        if (exactVersion == null
                            || exactVersion.ToVersion() != library.Version)
                        {
                            continue;
                        }
                    }
                    return FilterEntryMatch.Show;
                }
            }
            return FilterEntryMatch.Hide;
        }
    }
}
