/*
 * Builds the node tree of the library browser model from the installed managed libraries. Refill
 * gathers libraries and their source repositories into two parallel lists, where index i of one
 * belongs to index i of the other. It narrows them by repository, custom filter and company, and
 * outside expert mode keeps only the newest version of each title and company. It then creates
 * nodes either below a category hierarchy or as flat root nodes. Three dictionaries index the
 * nodes already created so repeated libraries reuse an existing parent, two caller-supplied lists
 * collect every version and title-version-company node, and the AddNodesForLibrary methods rely on
 * the expert flag set by the last Refill.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.ProjectInfoObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.LibManEditor.BrowserControl
{
    /// <summary>
    ///     Helper class for filling the library browser model
    /// </summary>
    internal class LibraryBrowserModelPopulator
    {
        /// <summary>
        /// Model that receives every root node created here; nodes below a root are created through
        /// their parent node's Add methods.
        /// </summary>
        private readonly LibraryBrowserModel _model;
        /// <summary>
        /// Set on every Refill and read by the AddNodesForLibrary methods, so they build nodes for
        /// the mode of the most recent Refill; before any Refill it is false.
        /// </summary>
        private bool _bExpertMode;
        /// <summary>
        /// In insert mode duplicate display names across repositories are dropped, interface
        /// libraries get no concrete version node, and a "*" newest-version node is requested per
        /// library.
        /// </summary>
        private readonly bool _bInsertMode;

        /// <summary>
        /// Root category nodes keyed by their first path segment; only the root level is indexed
        /// here, and nested categories are reached through their parent node.
        /// </summary>
        private readonly LDictionary<string, LibraryCategoryNode> _categoryNodes = new LDictionary<string, LibraryCategoryNode>();
        /// <summary>
        /// Flat expert-mode root nodes keyed as "Title (Company)".
        /// </summary>
        private readonly LDictionary<string, LibraryTitleCompanyNode> _titleCompanyNodes = new LDictionary<string, LibraryTitleCompanyNode>();
        /// <summary>
        /// Flat non-expert root nodes keyed as "Title, Version (Company)", where Version is "*" for
        /// interface libraries.
        /// </summary>
        private readonly LDictionary<string, LibraryTitleVersionCompanyNode> _titleVersionCompanyNodes = new LDictionary<string, LibraryTitleVersionCompanyNode>();

        /// <summary>
        /// Lists owned by the caller: Refill clears them and every node created afterwards is
        /// appended, so the caller sees the current set without a return value.
        /// </summary>
        private readonly LList<LibraryVersionNode> _allVersionNodes;
        private readonly LList<LibraryTitleVersionCompanyNode> _allTitleCompanyVersionNodes;


        internal LibraryBrowserModelPopulator(LibraryBrowserModel model, bool bInsertMode,
                                              LList<LibraryVersionNode> allVersionNodes,
                                              LList<LibraryTitleVersionCompanyNode> allTitleCompanyVersionNodes)
        {
            _model = model;
            _bInsertMode = bInsertMode;
            // Only the references are stored, so the caller's own list instances are the ones
            // cleared and filled.
            _allVersionNodes = allVersionNodes;
            _allTitleCompanyVersionNodes = allTitleCompanyVersionNodes;
        }

        /// <summary>
        ///     Delete all the current nodes and fills the model with the currently installed libraries
        /// </summary>
        /// <param name="repositoryFilter">Limit to a single repository. If null, all repositories are included.</param>
        /// <param name="stCompanyFilter">Include only libraries with that name in the "Company" property. If this parameter is null, this filter is not applied</param>
        /// <param name="bGroupByCategory">Should the browser show a category structure</param>
        /// <param name="bExpertMode">Is the browser in expert mode. If false this shows a file-like view on the libraries (version and company only applys for the file)</param>
        /// <param name="filterCallback">Custom filter for libraries</param>
        /// <param name="blacklistCallback">Callback to check blacklist status of libraries</param>
        /// <returns>
        ///     Some additional information on filter criteria used for the libraries. (at the moment this is the
        ///     list of all company names, that are used)
        /// </returns>
        internal string[] Refill(IManagedLibraryRepository repositoryFilter, string stCompanyFilter, bool bGroupByCategory,
                                 bool bExpertMode, LibraryBrowserFilterCallback filterCallback,
                                 LibraryBrowserBlacklistCallback blacklistCallback)
        {
            // Stored before any node is built because the node-adding methods read the field, not
            // the parameter.
            _bExpertMode = bExpertMode;

            // Clearing both caller lists and all three indexes makes the rebuild start from
            // nothing; the model's existing root nodes are not touched here.
            _allVersionNodes.Clear();
            _allTitleCompanyVersionNodes.Clear();

            _categoryNodes.Clear();
            _titleCompanyNodes.Clear();
            _titleVersionCompanyNodes.Clear();


            LList<IManagedLibrary> libraries;
            LList<IManagedLibraryRepository> repositories;

            var hsStCompaniesUsed = new LHashSet<string>();
            // Receives "Title|Company" keys only on the path without a repository filter; with a
            // filter it stays empty, so no newest-version node is suppressed.
            IList<string> blacklistedLibraries = new LList<string>();

            if (repositoryFilter == null)
            {
                RefillWithoutRepositoryFilter(bExpertMode, filterCallback, blacklistCallback, out libraries, out repositories,
                                              blacklistedLibraries);
            }
            else
            {
                RefillWithRepositoryFilter(repositoryFilter, bExpertMode, filterCallback, out libraries, out repositories);
            }

            // Walks backwards so RemoveAt does not shift indexes still to be visited, and removes
            // from both lists together to keep library i paired with repository i; the comparison
            // is exact and case-sensitive.
            if (stCompanyFilter != null)
            {
                for (var i = libraries.Count - 1; i >= 0; i--)
                {
                    if (stCompanyFilter != libraries[i].Company)
                    {
                        libraries.RemoveAt(i);
                        repositories.RemoveAt(i);
                    }
                }
            }

            // Outside expert mode only the highest version of each title and company survives, so
            // the file-like view shows one entry per library.
            RefillHandleSimpleMode(!bExpertMode, libraries, repositories);

            // Companies are collected after all filtering, so the returned names match the
            // libraries actually shown; null or empty companies are left out and duplicates
            // collapse in the set.
            foreach (var library in libraries)
            {
                if (!string.IsNullOrEmpty(library.Company))
                {
                    hsStCompaniesUsed.Add(library.Company);
                }
            }

            if (bGroupByCategory)
            {
                Refill_GroupByCategory(libraries, repositories, blacklistedLibraries);
            }
            else
            {
                Refill_Flat(libraries, repositories, blacklistedLibraries);
            }

            // The result order follows the hash set's enumeration, not the library order.
            var retVal = new string[hsStCompaniesUsed.Count];
            hsStCompaniesUsed.CopyTo(retVal);
            return retVal;
        }

        /// <summary>
        /// First pass finds the highest Version per "Title;Company" key; second pass removes every
        /// library whose version differs from it. Example: Foo 1.0 and Foo 2.0 of one company leave
        /// only Foo 2.0, while two libraries that both carry the top version, for instance in two
        /// repositories, are both kept.
        /// </summary>
        private static void RefillHandleSimpleMode(bool bSimpleMode, LList<IManagedLibrary> libraries,
                                                   LList<IManagedLibraryRepository> repositories)
        {
            if (bSimpleMode)
            {
                var dict = new LDictionary<string, Version>();
                foreach (var library in libraries)
                {
                    var index = library.Title + ";" + library.Company;
                    Version version;
                    // For a new key TryGetValue leaves version null, which the next check treats
                    // as nothing stored yet.
                    dict.TryGetValue(index, out version);
                    if ((version == null) || (version < library.Version))
                    {
                        dict[index] = library.Version;
                    }
                }

                for (var i = libraries.Count - 1; i >= 0; i--)
                {
                    var index = libraries[i].Title + ";" + libraries[i].Company;
                    // Every remaining library's key was added in the first pass, so this lookup
                    // always finds an entry.
                    var version = dict[index];
                    if (libraries[i].Version != version)
                    {
                        libraries.RemoveAt(i);
                        repositories.RemoveAt(i);
                    }
                }
            }
        }

        /// <summary>
        /// Collects from the repositories in the order the library manager returns them, so when
        /// insert mode drops duplicate display names, the first repository holding a library wins.
        /// </summary>
        private void RefillWithoutRepositoryFilter(bool bExpertMode, LibraryBrowserFilterCallback filterCallback,
                                                   LibraryBrowserBlacklistCallback blacklistCallback,
                                                   out LList<IManagedLibrary> libraries,
                                                   out LList<IManagedLibraryRepository> repositories,
                                                   IList<string> blacklistedLibraries)
        {
            var repos = APEnvironment.ManagedLibraryMgr.GetAllRepositories();
            Debug.Assert(repos != null);

            // avoid adding the same library twice
            var usedLibraries = new LHashSet<string>();

            libraries = new LList<IManagedLibrary>();
            repositories = new LList<IManagedLibraryRepository>();
            foreach (var repo in repos)
            {
                // An exception while reading one repository ends that repository only; libraries
                // already added from it stay, and the loop continues with the next repository.
                try
                {
                    var tempLibraries = APEnvironment.ManagedLibraryMgr.GetAllLibraries(repo);
                    Debug.Assert(tempLibraries != null);
                    foreach (var library in tempLibraries)
                    {
                        // Check the conditions, if the current library should be used in the filter
                        if (IsLibraryToConsiderForRefillWithoutRepositoryFilter(filterCallback,
                                                                                blacklistCallback, usedLibraries, blacklistedLibraries,
                                                                                bExpertMode, library))
                        {
                            libraries.Add(library);
                            repositories.Add(repo);
                            // Recorded for every accepted library, but consulted only in insert
                            // mode.
                            usedLibraries.Add(library.DisplayName);
                        }
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Returns false for a display name already taken (insert mode only) and for anything the
        /// custom filter rejects; a null filter accepts everything. A rejected library is also
        /// recorded as "Title|Company" when the blacklist callback returns false for its display
        /// name. That entry later suppresses the "*" node of other versions of the same title and
        /// company that did pass.
        /// </summary>
        private bool IsLibraryToConsiderForRefillWithoutRepositoryFilter(LibraryBrowserFilterCallback filterCallback,
                                                                         LibraryBrowserBlacklistCallback blacklistCallback,
                                                                         LHashSet<string> alreadyAdded,
                                                                         IList<string> blacklistedLibraries,
                                                                         bool bExpertMode,
                                                                         IManagedLibrary lib)
        {
            // Check the conditions, if the current library should be used in the filter
            if ((_bInsertMode) && (alreadyAdded.Contains(lib.DisplayName)))
            {
                return false;
            }

            if ((filterCallback != null) && (!filterCallback(lib, APEnvironment.ManagedLibraryMgr, bExpertMode)))
            {
                if ((blacklistCallback != null) && (!blacklistCallback(lib.DisplayName)))
                {
                    var index = lib.Title + "|" + lib.Company;
                    // The contains check keeps one entry per title and company even when several
                    // versions are rejected.
                    if (!blacklistedLibraries.Contains(index))
                    {
                        blacklistedLibraries.Add(index);
                    }
                }

                return false;
            }

            return true;
        }


        /// <summary>
        /// Reads one repository only, with no duplicate or blacklist handling. If reading fails, a
        /// warning is shown and the browser gets no libraries. The filter runs backwards so
        /// removals keep loop indexes valid, and the repository list is built afterwards with one
        /// entry per remaining library to match the parallel-list layout.
        /// </summary>
        private static void RefillWithRepositoryFilter(IManagedLibraryRepository repositoryFilter, bool bExpertMode,
                                                       LibraryBrowserFilterCallback filterCallback,
                                                       out LList<IManagedLibrary> libraries,
                                                       out LList<IManagedLibraryRepository> repositories)
        {
            try
            {
                libraries =
                    new LList<IManagedLibrary>(APEnvironment.ManagedLibraryMgr.GetAllLibraries(repositoryFilter));
            }
            catch (Exception ex)
            {
                APEnvironment.MessageService.Warning(ex.Message, "CannotGetAllLibraries", ex);
                libraries = new LList<IManagedLibrary>();
            }

            if (filterCallback != null)
            {
                for (var i = libraries.Count - 1; i >= 0; i--)
                {
                    if (!filterCallback(libraries[i], APEnvironment.ManagedLibraryMgr, bExpertMode))
                    {
                        libraries.RemoveAt(i);
                    }
                }
            }

            repositories = new LList<IManagedLibraryRepository>();
            foreach (var library in libraries)
            {
                repositories.Add(repositoryFilter);
            }
        }


        /// <summary>
        /// Finds the dictionary key by reference comparison over all entries and removes only that
        /// index entry, not the node from the model; nested category nodes are never indexed, so
        /// for them nothing is found.
        /// </summary>
        private void RemoveNode(LibraryCategoryNode ttn)
        {
            if (ttn != null)
            {
                string stPath = null;
                foreach (var pair in _categoryNodes)
                {
                    if (pair.Value == ttn)
                    {
                        stPath = pair.Key;
                        break;
                    }
                }
                if (stPath != null)
                {
                    _categoryNodes.Remove(stPath);
                }
            }
        }

        private void RemoveNode(LibraryTitleCompanyNode ttn)
        {
            if (ttn != null)
            {
                string stPath = null;
                foreach (var pair in _titleCompanyNodes)
                {
                    if (pair.Value == ttn)
                    {
                        stPath = pair.Key;
                        break;
                    }
                }
                if (stPath != null)
                {
                    _titleCompanyNodes.Remove(stPath);
                }
            }
        }

        private void RemoveNode(LibraryTitleVersionCompanyNode ttn)
        {
            if (ttn != null)
            {
                string stPath = null;
                foreach (var pair in _titleVersionCompanyNodes)
                {
                    if (pair.Value == ttn)
                    {
                        stPath = pair.Key;
                        break;
                    }
                }
                if (stPath != null)
                {
                    _titleVersionCompanyNodes.Remove(stPath);
                }
            }
        }

        /// <summary>
        /// Each cast yields null for the other two node types and RemoveNode ignores null, so at
        /// most one overload does work; version nodes and other types change nothing.
        /// </summary>
        internal void Remove(ITreeTableNode ttn)
        {
            RemoveNode(ttn as LibraryCategoryNode);
            RemoveNode(ttn as LibraryTitleCompanyNode);
            RemoveNode(ttn as LibraryTitleVersionCompanyNode);
        }

        /// <summary>
        /// Both Refill_ methods mark a library as blacklisted when its "Title|Company" key was
        /// recorded during filtering, and pass that flag on as suppression of the newest-version
        /// node.
        /// </summary>
        private void Refill_GroupByCategory(IList<IManagedLibrary> libraries,
                                            IList<IManagedLibraryRepository> repositories,
                                            IList<string> blacklistedLibraries)
        {
            Debug.Assert(libraries != null);
            Debug.Assert(repositories != null);
            Debug.Assert(libraries.Count == repositories.Count);

            for (var i = 0; i < libraries.Count; i++)
            {
                var library = libraries[i];
                var repository = repositories[i];

                var bBlacklisted = false;
                if ((blacklistedLibraries != null) && (blacklistedLibraries.Count > 0))
                {
                    bBlacklisted = blacklistedLibraries.Contains(library.Title + "|" + library.Company);
                }

                AddNodesForLibrary_GroupByCategory(library, repository, bBlacklisted);
            }
        }

        private void Refill_Flat(IList<IManagedLibrary> libraries,
                                 IList<IManagedLibraryRepository> repositories,
                                 IList<string> blacklistedLibraries)
        {
            Debug.Assert(libraries != null);
            Debug.Assert(repositories != null);
            Debug.Assert(libraries.Count == repositories.Count);

            for (var i = 0; i < libraries.Count; i++)
            {
                var library = libraries[i];
                var repository = repositories[i];

                var bBlacklisted = false;
                if ((blacklistedLibraries != null) && (blacklistedLibraries.Count > 0))
                {
                    bBlacklisted = blacklistedLibraries.Contains(library.Title + "|" + library.Company);
                }

                AddNodesForLibrary_Flat(library, repository, bBlacklisted);
            }
        }

        /// <summary>
        /// A library with several categories is added once per category and so appears in several
        /// places in the tree; missing or empty category information puts it under a root node with
        /// an empty name.
        /// </summary>
        internal void AddNodesForLibrary_GroupByCategory( IManagedLibrary library,  IManagedLibraryRepository repos, bool bSuppressNewestVersionNode)
        {
            ICollection<string> categories = null;
            var library2 = library as IManagedLibrary2; // get the library categories
            if (library2 != null)
            {
                categories = Common.GetCategories(library2);
            }
            // fallback: no categories or empty category information -> use root
            if ((categories == null) || (categories.Count == 0))
            {
                categories = new[] {string.Empty};
            }

            // add library by each one of its categories
            foreach (var stPath in categories)
            {
                AddNodesForLibrary_GroupByCategory(library, repos, bSuppressNewestVersionNode, stPath);
            }
        }

        /// <summary>
        /// The path is split at '|': for "A|B|C", root "A" is looked up or created, indexed and
        /// attached to the model, then "B" and "C" are added beneath it through AddCategory, and
        /// the library node goes under the last one. An empty path gives one empty segment and so
        /// an empty-named root.
        /// </summary>
        private void AddNodesForLibrary_GroupByCategory(IManagedLibrary library, IManagedLibraryRepository repos,
                                                        bool bSuppressNewestVersionNode, string stCategoryPath)
        {
            var segments = stCategoryPath.Split('|');
            Debug.Assert(segments.Length > 0);

            // build category units
            LibraryCategoryNode lcn = null;
            for (var i = 0; i < segments.Length; i++)
            {
                if (i == 0)
                {
                    if (!_categoryNodes.TryGetValue(segments[i], out lcn))
                    {
                        lcn = new LibraryCategoryNode(_model, null, segments[i]);
                        _model.AddRootNode(lcn);
                        _categoryNodes[segments[i]] = lcn;
                    }
                }
                else
                {
                    Debug.Assert(lcn != null);
                    lcn = lcn?.AddCategory(segments[i]);
                }
            }

            // in expert mode add company nodes
            if (_bExpertMode)
            {
                Debug.Assert(lcn != null);
                var ltcn = lcn?.AddTitleCompany(library.Title, library.Company);
                Debug.Assert(ltcn != null);
                AddVersionNode(ltcn, library, repos, bSuppressNewestVersionNode);
            }
            else
            {
                AddTitleVersionCompanyNode(lcn, library, repos);
            }
        }


        /// <summary>
        /// Builds root nodes without categories; in expert mode all versions of one title and
        /// company share a "Foo (Bar)" root with one version child each.
        /// </summary>
        internal void AddNodesForLibrary_Flat(IManagedLibrary library, IManagedLibraryRepository repos,
                                              bool bSuppressNewestVersionNode)
        {
            // expert mode
            if (_bExpertMode)
            {
                var stIndex =
                    string.Format("{0} ({1})", library.Title, library.Company);
                LibraryTitleCompanyNode titleCompanyNode;
                if (!_titleCompanyNodes.TryGetValue(stIndex, out titleCompanyNode))
                {
                    titleCompanyNode =
                        new LibraryTitleCompanyNode(_model, null, library.Title, library.Company);
                    _model.AddRootNode(titleCompanyNode);
                    _titleCompanyNodes[stIndex] = titleCompanyNode;
                }

                Debug.Assert(titleCompanyNode != null);

                AddVersionNode(titleCompanyNode, library, repos, bSuppressNewestVersionNode);
            }
            // file only mode
            else
            {
                // Interface libraries show "*" instead of their version, so all their versions map
                // to one key. Only the first library met creates the node, later ones with the
                // same key are skipped, and only newly created nodes enter the shared list.
                var version = IsInterfaceLibrary(library) ? "*" : library.Version.ToString();

                var stIndex =
                    string.Format("{0}, {1} ({2})", library.Title, version, library.Company);
                LibraryTitleVersionCompanyNode titleVersionCompanyNode;
                if (!_titleVersionCompanyNodes.TryGetValue(stIndex, out titleVersionCompanyNode))
                {
                    titleVersionCompanyNode =
                        new LibraryTitleVersionCompanyNode(_model, null, library.Title, version, library.Company,
                                                           library, repos);
                    _model.AddRootNode(titleVersionCompanyNode);
                    _titleVersionCompanyNodes[stIndex] = titleVersionCompanyNode;
                    _allTitleCompanyVersionNodes.Add(titleVersionCompanyNode);
                }
            }
        }

        /// <summary>
        /// A concrete version node is added except for interface libraries in insert mode; in
        /// insert mode a "*" node with no library or repository is also requested for each library
        /// unless suppressed. Both go to the shared version list.
        /// </summary>
        private void AddVersionNode(LibraryTitleCompanyNode ltcn, IManagedLibrary library,
                                    IManagedLibraryRepository repos, bool bSuppressNewestVersionNode)
        {
            Debug.Assert(ltcn != null);
            Debug.Assert(library != null);

            if (!_bInsertMode || !IsInterfaceLibrary(library))
            {
                _allVersionNodes.Add(ltcn.AddVersion(library.Version.ToString(), library, repos));
            }

            if (_bInsertMode && !bSuppressNewestVersionNode)
            {
                _allVersionNodes.Add(ltcn.AddVersion("*",null,null));
            }
        }

        /// <summary>
        /// Unlike the flat path there is no key check here, so every call appends the returned node
        /// to the shared list.
        /// </summary>
        private void AddTitleVersionCompanyNode(LibraryCategoryNode lcn, IManagedLibrary library,
                                                IManagedLibraryRepository repos)
        {
            Debug.Assert(lcn != null);
            Debug.Assert(library != null);

            var version = IsInterfaceLibrary(library) ? "*" : library.Version.ToString();
            _allTitleCompanyVersionNodes.Add(lcn.AddTitleVersionCompany(library.Title, version.ToString(), library.Company,
                                                                        library, repos));
        }

        /// <summary>
        /// Reads the "IsInterfaceLibrary" project info value with default false; a null library,
        /// null ProjectInfo or a null value all give false.
        /// </summary>
        private static bool IsInterfaceLibrary(IManagedLibrary library)
        {
            return (library != null) && ((bool?) library.ProjectInfo?.GetValue("IsInterfaceLibrary", false) ?? false);
        }
    }
}
