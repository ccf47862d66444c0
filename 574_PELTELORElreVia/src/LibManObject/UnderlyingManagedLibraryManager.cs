using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Windows.Forms;
using System.Diagnostics;
using System.Collections;
using System.Security.Cryptography;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Security;
using PELTELOR.ElreVia.Core.VersionCompatibilityManager;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Compiler;
using PELTELOR.ElreVia.Engine;
using PELTELOR.ElreVia.ProjectInfoObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Utilities.ExceptionFramework;
using PELTELOR.ElreVia.Utilities.LockFramework;

namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>
    /// Implementation of the managed library manager interfaces.
    /// </summary>
    [SuppressMessage("Major Code Smell", "S1200:Classes should not be coupled to too many other classes (Single Responsibility Principle)", Justification = "Should be resolved with FENVAVEL-78427")]
    class UnderlyingManagedLibraryManager :
        IManagedLibraryManager16,
        IManagedLibraryManager15,
        IManagedLibraryManager14,
        IManagedLibraryManager13,
        IManagedLibraryManager12,
        IManagedLibraryManager11,
        IManagedLibraryManager10,
        IManagedLibraryManager9,
        IManagedLibraryManager8,
        IManagedLibraryManager7,
        IManagedLibraryManager6,
        IManagedLibraryManager5,
        IManagedLibraryManager4,
        IManagedLibraryManager3,
        IManagedLibraryManager2,
        IManagedLibraryManager
    {
        #region Member

        private readonly LibraryProfileManager _libraryProfileMgr = new LibraryProfileManager();
        private readonly LibraryRepositoryList _repositories;

        /// <summary>
        /// Includes all categories of all libraries in all repositories, but there can be
        /// multiple versions of a category which have the same id. In this case it will only
        /// contain the newest version.
        /// </summary>
        private LDictionary<System.Guid, ILibraryCategory> _categories;

        /// <summary>
        /// ライブラリドキュメント作成機能実装のシャドウキャッシュ
        /// </summary>
        private ILibraryDocumentationProvider _libDocProvider = null;

        /// <summary>
        /// Whether the consistency of repositories has already been checked in this session.
        /// </summary>
        private static bool s_bConsistencyChecked = false;

        #endregion Member

        #region Construction

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public UnderlyingManagedLibraryManager()
        {
            // Only repositories that implement IManagedLibraryRepository6 are taken from the
            // stored options; the cast throws if a stored entry does not.
            _repositories = new LibraryRepositoryList(OptionsHelper.Repositories.Cast<IManagedLibraryRepository6>());

            // At most one system repository is wanted, and the first one found is enough to skip
            // adding another.
            bool bSysReposFound = false;
            foreach (var repos in _repositories.OfType<AbstractManagedLibraryRepository>())
            {
                if (repos is SystemManagedLibraryRepository)
                {
                    bSysReposFound = true;
                    break;
                }
            }

            // If system repository not found in the list, add new system repository at the end of the list
            if (bSysReposFound == false)
            {
                // Appended last, so user repositories keep their stored order and take precedence
                // in lookups that walk the list from the front.
                _repositories.Add(new SystemManagedLibraryRepository());
            }

            // Check consistency between each library dir and each same name in repository one time when opening a project.
            if (s_bConsistencyChecked == false)
            {
                // The flag is static and set before the check runs, so every later instance in
                // this process skips the check, even if this first check throws.
                s_bConsistencyChecked = true;
                this.GetRepositoryConsistencyChecker().CheckConsistencyOfAllRepositories();
            }

            // Hooked up only after the default system repository has been added, so that initial
            // add does not write back to the options.
            _repositories.OnChange = new System.Action(this.SaveRepositoryListToOptions);

            // These handlers are never unsubscribed here, so the static event sources keep every
            // instance alive for the lifetime of the process.
            Common.InterprocessReliableRepositoryEvents.Installed += HandleInstalled;
            Common.InterprocessReliableRepositoryEvents.Uninstalled += HandleUninstalled;
            Common.DongleWatcher.Changed += HandleDongleChanged;
        }

        #endregion Contruction

        #region repository management

        /// <summary>
        /// Gets all the repositories which are enabled, in the correct order.
        /// </summary>
        public IEnumerable<IManagedLibraryRepository> EnabledRepositories
        {
            get
            {
                // Deferred query over the live list: each enumeration sees the current enabled
                // flags and order, so indexes taken from it can shift after any change.
                return _repositories.Where(x => x.Enabled);
            }
        }

        /// <summary>
        ///  The number of repositories currently in the manager.
        /// </summary>
        public int RepositoryCount
        {
            // Walks the whole list on every call because disabled repositories have to be skipped.
            get { return this.EnabledRepositories.Count(); }
        }

        /// <summary>
        ///  Gets a repository by its global index; the repositories are arranged
        ///  in a flat, 0-based array.
        /// </summary>
        /// <param name="nIndex">The global 0-based index of a repository.</param>
        /// <returns>
        ///  The repository at the specified index.
        /// </returns>
        public IManagedLibraryRepository GetRepository(int nIndex)
        {
            // The index counts enabled repositories only; an index equal to or beyond
            // RepositoryCount throws ArgumentOutOfRangeException.
            return this.EnabledRepositories.ElementAt(nIndex);
        }

        /// <summary>
        /// Gets all the library repositories from the manager.
        /// </summary>
        /// <returns>All the library repositories managed by the library manager.</returns>
        public IManagedLibraryRepository[] GetAllRepositories()
        {
            return EnabledRepositories.ToArray();
        }

        /// <summary>
        ///  Searches for the global 0-based index of a particular library
        ///  repository instance.
        /// </summary>
        /// <param name="repos">The library repository to search for.</param>
        /// <returns>
        ///  The global 0-based index of the repository, or <c>-1</c> if the
        ///  repository could not be found.
        /// </returns>
        public int FindRepository(IManagedLibraryRepository repos)
        {
            // Compares by reference, so a different object with the same root folder is not
            // matched.
            int i = 0;
            foreach (IManagedLibraryRepository repos2 in EnabledRepositories)
            {
                if (repos2 == repos)
                {
                    return i;
                }
                ++i;
            }

            return -1;
        }

        /// <summary>
        /// Converts an index over enabled repositories into an index over the full list, disabled
        /// ones included. For example, with a full list [A enabled, B disabled, C enabled], enabled
        /// index 1 maps to real index 2 (C). An index past the enabled count maps to the full
        /// count, so the item lands at the end.
        /// </summary>
        private int MapEnabledToRealIndex(int nIndex)
        {
            // map repository index to index of enabled repositories
            int nRealIndex = 0;
            foreach (IManagedLibraryRepository6 repos in _repositories)
            {
                // Stops as soon as the requested number of enabled repositories has been passed,
                // so disabled repositories directly in front of the target stay in front of it.
                if (nIndex == 0)
                {
                    break;
                }

                if (repos.Enabled)
                {
                    --nIndex;
                }
                ++nRealIndex;
            }
            return nRealIndex;
        }

        /// <summary>Inserts an existing repository at a specific position.</summary>
        /// <param name="nIndex">The 0-based target position of the new repository.</param>
        /// <param name="repos">The new repository.</param>
        /// <exception cref="System.ArgumentNullException">
        /// The argument <paramref name="repos"/> is <c>null</c>.
        /// </exception>
        public void InsertRepository(int nIndex, IManagedLibraryRepository repos)
        {
            if (repos == null)
            {
                throw new ArgumentNullException("repos");
            }

            // The cast throws InvalidCastException for repositories that do not implement
            // IManagedLibraryRepository6.
            _repositories.Insert(MapEnabledToRealIndex(nIndex), (IManagedLibraryRepository6)repos);
        }

        /// <summary>
        ///  Inserts a new repository instance at a specific position, given the
        ///  properties of the new repository.
        /// </summary>
        /// <param name="nIndex">The 0-based target position of the new repository.</param>
        /// <param name="stRootFolder">The root folder of the new repository.</param>
        /// <param name="stName">The name of the new repository.</param>
        /// <returns>The new repository.</returns>
        /// <exception cref="System.IO.DirectoryNotFoundException">
        ///  The root folder <paramref name="stRootFolder"/> could not be found.
        /// </exception>
        /// <exception cref="System.InvalidOperationException">
        ///		The root folder is not exclusively usable by this instance.
        ///		Another repository with a different name has the same root folder,
        ///		or the repository's own profile name doesn't match the global profile.
        /// </exception>
        /// <exception cref="System.IO.PathTooLongException">
        ///  The repository root path exceeds 32767 characters.
        /// </exception>
        public IManagedLibraryRepository InsertRepository(int nIndex, string stRootFolder, string stName)
        {
            // Unlike the other insert overloads, the index is passed through without mapping, so
            // here it is a position in the full list, disabled repositories included.
            return _repositories.Insert(nIndex, stRootFolder, stName);
        }

        /// <summary>
        /// Inserts a new system repository instance at a specific position, given the
        /// properties of the new repository.
        /// </summary>
        /// <param name="index">The 0-based target position of the new repository.</param>
        /// <param name="rootFolder">The root folder of the new repository.</param>
        /// <param name="name">The name of the new repository.</param>
        /// <returns>The new repository.</returns>
        /// <exception cref="System.IO.PathTooLongException">
        /// The repository root path exceeds 32767 characters.
        /// </exception>
        public IManagedLibraryRepository InsertSystemRepository(int index, string rootFolder, string name)
        {
            var newReposInstance = new SystemManagedLibraryRepository(rootFolder, name);

            // Goes through the index-mapping overload, so the index counts enabled repositories
            // only.
            InsertRepository(index, newReposInstance);

            return newReposInstance;
        }

        /// <summary>Creates an virtual repository instance.</summary>
        /// <param name="nIndex">The 0-based target position of the new repository.</param>
        /// <param name="stName">The name of the new repository.</param>
        /// <returns>An interface to the repository instance.</returns>
        public IVirtualManagedLibraryRepository InsertVirtualRepository(int nIndex, string stName)
        {
            var reposInst = new VirtualManagedLibraryRepository(stName);

            this.InsertRepository(nIndex, reposInst);

            return reposInst;
        }

        /// <summary>
        ///  Unregisters a repository from the manager and disposes it.
        /// </summary>
        /// <param name="repos">The repository to remove from the manager.</param>
        /// <param name="bDestroy">
        ///  <c>true</c> to destroy the repository, <c>false</c>
        ///  to just leave it in its current state.
        /// </param>
        /// <exception cref="System.ArgumentNullException">
        ///  The argument <paramref name="repos"/> is <c>null</c>.
        /// </exception>
        /// <exception cref="System.InvalidOperationException">
        ///  The specified repository is not in the manager,
        ///  or the repository is not editable.
        /// </exception>
        public void RemoveRepository(IManagedLibraryRepository repos, bool bDestroy)
        {
            if (repos == null)
            {
                throw new ArgumentNullException("repos");
            }
            // Checked before removal, so a non-editable repository stays in the list.
            if (!repos.Editable)
            {
                throw new InvalidOperationException("Cannot remove a non-editable repository.");
            }

            // The list is updated first; when bDestroy is set, the repository is destroyed only
            // after it is no longer listed.
            _repositories.Remove((IManagedLibraryRepository6)repos);

            if (bDestroy)
            {
                ((AbstractManagedLibraryRepository)repos).Destroy();
            }
        }

        /// <summary>
        ///  Changes the idnex of a repository.
        /// </summary>
        /// <param name="repos">The repository to move.</param>
        /// <param name="nNewIndex">The new index of the repository.</param>
        /// <exception cref="System.InvalidOperationException">
        ///  The repository state does not allow this operation (not in manager,
        ///  not editable).
        /// </exception>
        public void MoveRepository(IManagedLibraryRepository repos, int nNewIndex)
        {
            // The new index counts enabled repositories and is mapped, while the old index comes
            // from the full list, because Move works on real positions.
            int nRealNewIndex = MapEnabledToRealIndex(nNewIndex);
            int oldIndex = _repositories.IndexOf((IManagedLibraryRepository6)repos);
            if (oldIndex < 0)
            {
                throw new InvalidOperationException("The specified repository is not part of the manager.");
            }

            _repositories.Move(oldIndex, nRealNewIndex);
        }

        private void SaveRepositoryListToOptions()
        {
            // Virtual repositories are left out because they have no folder on disk and exist only
            // for the session.
            OptionsHelper.Repositories = new System.Collections.ArrayList(
                _repositories
                    .Cast<IManagedLibraryRepository>()
                    .Where(repo => repo is not IVirtualManagedLibraryRepository)
                    .ToArray());
        }
        #endregion

        #region library management

        /// <summary>Determines the number of libraries in a repository.</summary>
        /// <param name="repos">The repository to query.</param>
        /// <returns>The current number of libraries in the repository.</returns>
        /// <exception cref="System.ArgumentNullException">
        ///  The argument <paramref name="repos"/> is <c>null</c>.
        /// </exception>
        /// <exception cref="System.IO.IOException">
        ///  An error occured when accessing the underlying data store.
        /// </exception>
        public int GetLibraryCount(IManagedLibraryRepository repos)
        {
            // Both null and foreign implementations fail this type test, so both are reported as
            // ArgumentNullException.
            var reposInst = repos as AbstractManagedLibraryRepository;
            if (repos is not AbstractManagedLibraryRepository)
            {
                throw new ArgumentNullException("repos");
            }

            return reposInst.GetLibraryCount();
        }

        /// <summary>Retrieves a specific library from a repository.</summary>
        /// <param name="repos">The repository to query.</param>
        /// <param name="stDisplayName">The display name of the requested library.</param>
        /// <returns>An object describing the library, or <c>null</c> if there is no such library.</returns>
        /// <exception cref="System.ArgumentNullException">
        ///  The arguments <paramref name="repos"/> or <paramref name="stDisplayName"/> are <c>null</c>.
        /// </exception>
        /// <exception cref="System.IO.IOException">
        ///  An error occured when accessing the underlying data store.
        /// </exception>
        public IManagedLibrary GetLibrary(IManagedLibraryRepository repos, string stDisplayName)
        {
            var reposInst = repos as AbstractManagedLibraryRepository;
            if (repos is not AbstractManagedLibraryRepository)
            {
                throw new ArgumentNullException("repos");
            }

            return reposInst.GetLibrary(stDisplayName);
        }

        /// <summary>Retrieves all libraries from a repository.</summary>
        /// <param name="repos">The repository to query.</param>
        /// <returns>An array of objects describing the respective libraries in the repository.</returns>
        /// <exception cref="System.ArgumentNullException">
        ///  The argument <paramref name="repos"/> is <c>null</c>.
        /// </exception>
        /// <exception cref="System.IO.IOException">
        ///  An error occured when accessing the underlying data store.
        /// </exception>
        public IManagedLibrary[] GetAllLibraries(IManagedLibraryRepository repos)
        {
            var reposInst = repos as AbstractManagedLibraryRepository;
            if (repos is not AbstractManagedLibraryRepository)
            {
                throw new ArgumentNullException("repos");
            }

            return reposInst.GetAllLibraries();
        }

        /// <summary>
        /// Copies a library to a repository, overwriting an already existing version without prompting the user.
        /// </summary>
        /// <param name="repos">The target repository.</param>
        /// <param name="stPath">The path to the source library.</param>
        /// <param name="bOverwrite">
        ///  <c>true</c> to overwrite an existing library without prompting the user,
        ///  <c>false</c> to trigger a <see cref="System.IO.IOException"/> exception if
        ///  a library is already present in the target repository.
        /// </param>
        /// <returns>A description of the installed library.</returns>
        /// <exception cref="System.ArgumentNullException">
        ///  The arguments <paramref name="repos"/> or <paramref name="stPath"/> are <c>null</c>.
        /// </exception>
        /// <exception cref="System.ArgumentException">
        ///  A reference to a resource embedded in another file X.<extension>
        ///  has been found in file Y.<extension>. This is untypical. Did you choose reference X.cmpl instead of reference Y.cmpl?
        /// </exception>
        /// <exception cref="System.IO.FileNotFoundException">
        ///  The source library could not be found.
        /// </exception>
        /// <exception cref="System.IO.IOException">
        ///  The source library is malformed or an error occured when accessing the underlying data store.
        /// </exception>
        /// <exception cref="System.IO.FileLoadException">
        ///		There was an error reading the library header or the project info. 
        /// </exception>
        /// <exception cref="PELTELOR.ElreVia.Core.VersionCompatibilityManager.VersionIncompatibilityException">
        ///		Installation of the library was aborted because attempting to use the
        ///		VersionManager as part of the installation process caused a
        ///		<c>VersionIncompatibilityException</c> exception to be thrown. Further information can
        ///		be found in the thrown exception. <para />
        ///		Note that this exception is only thrown if the VersionManager is set
        ///		to only throw exceptions instead of just allowing a negative result.
        /// </exception>
        public IManagedLibrary InstallLibrary(IManagedLibraryRepository repos, string stPath, bool bOverwrite)
        {
            // Only file-based repositories can install from a path; a virtual repository passed
            // here is reported as null.
            var reposInst = repos as AbstractFileBasedManagedLibraryRepository;

            if (repos is not AbstractFileBasedManagedLibraryRepository)
            {
                throw new ArgumentNullException("repos");
            }

            return reposInst.InstallLibrary(stPath, bOverwrite);
        }

        /// <summary>
        /// Copies a library to a repository.
        /// </summary>
        /// <param name="repos">The target repository.</param>
        /// <param name="stPath">The path to the source library.</param>
        /// <param name="queryOverwriteCallback">
        ///		Callback that is called when there exists an existing library with the same name after
        ///		compatibility checks pass to check whether the library should be replaced.
        ///		This callback will also be called before checking version compatibility. If the callback
        ///		resolves the situation, no further compatibility checks will be executed. <para />
        ///		May be <c>null</c>, in which case the library will not be overwritten if
        ///		there previously was already one with the same name.
        /// </param>
        /// <returns>A description of the installed library.</returns>
        /// <exception cref="System.ArgumentNullException">
        ///  The arguments <paramref name="repos"/> or <paramref name="stPath"/> are <c>null</c>.
        /// </exception>
        /// <exception cref="System.ArgumentException">
        ///  A reference to a resource embedded in another file X.<extension>
        ///  has been found in file Y.<extension>. This is untypical. Did you choose reference X.cmpl instead of reference Y.cmpl?
        /// </exception>
        /// <exception cref="System.IO.FileNotFoundException">
        ///  The source library could not be found.
        /// </exception>
        /// <exception cref="System.IO.IOException">
        ///  The source library is malformed or an error occured when accessing the underlying data store.
        /// </exception>
        /// <exception cref="System.IO.FileLoadException">
        ///		There was an error reading the library header or the project info. 
        /// </exception>
        /// <exception cref="PELTELOR.ElreVia.Core.VersionCompatibilityManager.VersionIncompatibilityException">
        ///		Installation of the library was aborted because attempting to use the
        ///		VersionManager as part of the installation process caused a
        ///		<c>VersionIncompatibilityException</c> exception to be thrown. Further information can
        ///		be found in the thrown exception. <para />
        ///		Note that this exception is only thrown if the VersionManager is set
        ///		to only throw exceptions instead of just allowing a negative result.
        /// </exception>
        public IManagedLibrary InstallLibrary(IManagedLibraryRepository repos, string stPath, QueryOverwriteDelegate queryOverwriteCallback)
        {
            var reposInst = repos as AbstractFileBasedManagedLibraryRepository;
            if (repos is not AbstractFileBasedManagedLibraryRepository)
            {
                throw new ArgumentNullException("repos");
            }

            return reposInst.InstallLibrary(stPath, queryOverwriteCallback);
        }

        /// <summary>
        /// Installs a virtual library to a virtual repository.
        /// </summary>
        /// <param name="repos">The target repository.</param>
        /// <param name="source">The<see cref="IProjectSource"/> object of the library.</param>
        /// <returns>A description of the installed library.</returns>
        /// <exception cref="System.ArgumentNullException">
        ///  The argument <paramref name="repos"/> is not a virtual repository of this manager.
        /// </exception>
        /// <exception cref="System.IO.IOException">
        ///  The source library is malformed or an error occured when accessing the underlying data store.
        /// </exception>
        public IManagedLibrary InstallVirtualLibrary(IVirtualManagedLibraryRepository repos, IProjectSource source)
        {
            var reposInst = repos as VirtualManagedLibraryRepository;
            if (repos is not VirtualManagedLibraryRepository)
            {
                throw new ArgumentNullException("repos");
            }

            // Every call wraps the source in a new VirtualManagedLibrary instance.
            VirtualManagedLibrary vlib = new VirtualManagedLibrary(source);
            return reposInst.InstallLibrary(vlib);
        }

        /// <summary>
        ///  Unregisters a library from a repository, and if successfull, deletes all associated physical files.
        /// </summary>
        /// <param name="repos">The repository containing the library to uninstall.</param>
        /// <param name="library">A description of the library to uninstall.</param>
        /// <exception cref="System.ArgumentException">
        ///  The <paramref name="library"/> is not contained in the repository.
        /// </exception>
        /// <exception cref="System.ArgumentNullException">
        ///  The argument <paramref name="repos"/> or <paramref name="library"/> are <c>null</c>.
        /// </exception>
        /// <exception cref="System.IO.IOException">
        ///  There was an error whilst uninstalling the library.
        /// </exception>
        public void UninstallLibrary(IManagedLibraryRepository repos, IManagedLibrary library)
        {
            var reposInst = repos as AbstractManagedLibraryRepository;

            if (repos is not AbstractManagedLibraryRepository)
            {
                throw new ArgumentNullException("repos");
            }

            reposInst.UninstallLibrary(library);
        }

        /// <summary>
        /// Attempts to locate the newest version of a library by its display name, as requested by a link
        /// library in a project.
        /// </summary>
        /// <param name="stDisplayName">
        ///  The display name of the library to locate.<br/>
        ///  This must be a <see cref="ERequestMode.Latest">latest version</see> link string.
        /// </param>
        /// <param name="repos">
        ///  <c>out</c> The repository that provides the matching library.
        /// </param>
        /// <returns>A description of the matching library, or <c>null</c> of no match is found.</returns>
        /// <exception cref="System.ArgumentNullException">
        ///  The argument <paramref name="stDisplayName"/> is <c>null</c>.
        /// </exception>
        /// <exception cref="System.IO.IOException">
        ///  A library was located, but an error occured when accessing the underlying data store.
        /// </exception>
        public IManagedLibrary FindLibrary(string stDisplayName, out IManagedLibraryRepository repos)
        {
            return FindLibrary(null, stDisplayName, out repos);
        }

        public IManagedLibrary FindLibrary(ILibraryResolutionContext ctx, string stDisplayName, out IManagedLibraryRepository repos)
        {
            if (stDisplayName == null)
            {
                throw new ArgumentNullException("stDisplayName");
            }

            LibraryResolutionContext ctxImpl = ctx as LibraryResolutionContext;

            // if we have a resolution context, check if the callback can provide a result from its cache:
            IManagedLibrary resultLib;
            // A cached answer, including a cached "not found", is returned as is and skips the
            // repository search.
            if (ctxImpl != null && ctxImpl.GetFindLibraryResult(stDisplayName, out resultLib, out repos))
            {

                return resultLib;
            }

            IManagedLibrary bestMatch;
            IManagedLibraryRepository bestRepos;

            // if we don't have any new information, compute things normally
            if (!stDisplayName.Contains("*"))
            {
                bestMatch = this.FindExactVersionOfLibrary(stDisplayName, out bestRepos);
            }
            else
            {
                bestMatch = this.FindNewestVersionOfLibrary(stDisplayName, out bestRepos);
            }

            // The out value is null whenever no library matched.
            repos = bestRepos;

            // don't forget to store our result in the context, if applicable:
            if (ctxImpl != null)
            {
                // The result is cached even when it is null, so later lookups in the same context
                // also skip the search for libraries that are missing.
                ctxImpl.PutFindLibraryResult(stDisplayName, bestMatch, repos);
            }

            return bestMatch;
        }

        /// <summary>
        /// The first enabled repository that has the library wins, so list order decides which copy
        /// is used.
        /// </summary>
        private IManagedLibrary FindExactVersionOfLibrary(string stDisplayName, out IManagedLibraryRepository bestRepos)
        {
            bestRepos = null;

            foreach (var repos in this.EnabledRepositories.OfType<AbstractManagedLibraryRepository>())
            {
                try
                {
                    var lib = repos.GetLibrary(stDisplayName);
                    if (lib != null)
                    {
                        bestRepos = repos;
                        return lib;
                    }
                }
                catch
                {
                    // A failure is rethrown only if the repository reports itself available; an
                    // unreachable repository such as an offline share is skipped silently.
                    if (repos.CheckAvailability(false))
                    {
                        throw;
                    }
                }
            }

            // no exact version found:
            return null;
        }

        private IManagedLibrary FindNewestVersionOfLibrary(string stDisplayName, out IManagedLibraryRepository bestRepos)
        {
            bestRepos = null;
            IManagedLibrary bestLib = null;

            foreach (var repos in EnabledRepositories.OfType<AbstractManagedLibraryRepository>())
            {
                try
                {
                    var lib = repos.GetLibrary(stDisplayName);
                    if (lib == null)
                    {
                        continue;
                    }
                    // A strict comparison, so when versions are equal the repository earlier in
                    // the list is kept.
                    if (bestLib == null || bestLib.Version < lib.Version)
                    {
                        bestRepos = repos;
                        bestLib = lib;
                    }
                }
                catch
                {
                    if (repos.CheckAvailability(false))
                    {
                        throw;
                    }
                }
            }

            return bestLib;
        }

        /// <summary>
        /// Determines the libraries available in all (enabled) repositories, ordered by repository
        /// preference and optionally exluding libraries in lower-preference repositories that are shadowed by
        /// libraries (with the same <see cref="ManagedLibraryInfo.DisplayName">DisplayName</see>) in
        /// higher-preference repositories.
        /// </summary>
        /// <param name="bExcludeShadowedLibs">
        ///  <c>true</c> to exclude shadowed libraries; <c>false</c> to include them.
        /// </param>
        /// <returns>An array of desriptions of the requested libraries.</returns>
        /// <exception cref="System.IO.IOException">
        ///  An error occured when accessing the underlying data store.
        /// </exception>
        public IManagedLibrary[] GetAllLibraries(bool bExcludeShadowedLibs)
        {
            // existingLibs collects display names across repositories, so earlier repositories
            // shadow later ones when shadowed libraries are excluded.
            LList<IManagedLibrary> libs = new LList<IManagedLibrary>();
            LHashSet<string> existingLibs = new LHashSet<string>();

            foreach (var repos in this.EnabledRepositories.OfType<AbstractManagedLibraryRepository>())
            {
                IManagedLibrary[] libsInThisRepo;
                try
                {
                    libsInThisRepo = repos.GetAllLibraries();
                    Debug.Assert(libsInThisRepo != null);
                }
                catch
                {
                    if (repos.CheckAvailability(false))
                    {
                        throw;
                    }
                    // An unreachable repository simply adds no libraries.
                    continue;
                }

                foreach (var lib in libsInThisRepo)
                {
                    try
                    {
                        // Display names are added even when shadowed libraries are kept, which
                        // does no harm because the set is only read when excluding them.
                        if (bExcludeShadowedLibs && existingLibs.Contains(lib.DisplayName))
                        {
                            continue;
                        }
                        existingLibs.Add(lib.DisplayName);
                        libs.Add(lib);
                    }
                    catch { }
                }
            }

            return libs.ToArray();
        }

        /// <summary>
        /// Determines the path to an installed library, or the equivalent path of an unmanaged
        /// library in its "managed" location.
        /// </summary>
        /// <param name="managedLibrary">A description of the library to query.</param>
        /// <returns>
        ///  The current path of the library <c>null</c> of the specified library
        ///  is not contained in any of the repositories in the manager.
        /// </returns>
        public string GetFilePath(IManagedLibrary managedLibrary)
        {
            if (managedLibrary == null)
            {
                throw new ArgumentNullException("managedLibrary");
            }

            // Throws InvalidCastException for IManagedLibrary implementations that are not
            // ManagedLibrary.
            return ((ManagedLibrary)managedLibrary).Path;
        }

        /// <summary>
        /// Determines the path to an installed library, or the equivalent path of an unmanaged
        /// library in its "managed" location.
        /// </summary>
        /// <param name="managedLibrary">A description of the library to query.</param>
        /// <param name="compiledLibrary"> Whether the compiled library path or the source library path is requested.</param>
        /// <returns>
        /// The current path of the library <c>null</c> of the specified library
        /// is not contained in any of the repositories in the manager.
        /// </returns>
        public string GetFilePath(IManagedLibrary managedLibrary, bool compiledLibrary)
        {
            if (managedLibrary == null)
            {
                throw new ArgumentNullException("managedLibrary");
            }

            string libDirectory = Path.GetDirectoryName(this.GetFilePath(managedLibrary));

            string fileOrNull = null;

            if (compiledLibrary)
            {
                // The extensions are tried in the order of COMPILED_LIB_EXTENSIONS, and the first
                // extension that matches any file decides the result. Within one extension the
                // choice among several files depends on enumeration order.
                foreach (string supportedExtension in ManagedLibraryManager.COMPILED_LIB_EXTENSIONS)
                {
                    fileOrNull = LongPathDirectory.EnumerateFiles(libDirectory, "*." + supportedExtension, SearchOption.TopDirectoryOnly).FirstOrDefault<string>();
                    if (fileOrNull != null)
                    {
                        break;
                    }
                }
            }
            else
            {
                fileOrNull = LongPathDirectory.EnumerateFiles(libDirectory, "*.library", SearchOption.TopDirectoryOnly).FirstOrDefault<string>();
            }

            // Null when no file with a matching extension lies directly in the library folder.
            return fileOrNull;
        }

        /// <summary>
        /// Checks the consistency of a repository.
        /// </summary>
        /// <param name="repos">A repository from the manager.</param>
        /// <param name="messages"> 
        /// <c>out</c> A list of human-readable details about the inconsistencies found,
        /// or <c>null</c> if the repository is consistent.
        /// </param>
        /// <returns><c>true</c> if the repository is consistent; <c>false</c> otherwise.</returns>
        /// <exception cref="System.InvalidOperationException">
        ///  Another repository with the same root folder is already registered.
        /// </exception>
        /// <exception cref="System.ArgumentNullException">
        ///  The argument <paramref name="repos"/> is <c>null</c>.
        /// </exception>
        /// <exception cref="System.IO.IOException">
        ///  An error occured when accessing the underlying data store.
        /// </exception>
        public bool CheckConsistency(IManagedLibraryRepository repos, out string[] messages)
        {
            if (repos == null)
            {
                throw new ArgumentNullException("repos");
            }

            // Throws InvalidCastException for repositories that do not derive from
            // AbstractManagedLibraryRepository.
            var result = ((AbstractManagedLibraryRepository)repos).CheckConsistency();

            messages = result.Messages.Select(mp => mp.Message).ToArray();

            return result.Result == EConsistencyResult.Consistent;
        }

        /// <summary>
        /// Checks the consistency of a folder, independently of whether it is actually registered as a repository.
        /// </summary>
        /// <param name="stRootPath">The path of the folder to check.</param>
        /// <param name="messages"> 
        /// <c>out</c> A list of human-readable details about the inconsistencies found,
        /// or null if the repository is consitent.
        /// </param>
        /// <returns><c>true</c> if the repository is consistent; <c>false</c> otherwise.</returns>
        /// <exception cref="System.InvalidOperationException">
        ///  Another repository with the same root folder is already registered.
        /// </exception>
        /// <exception cref="System.IO.IOException">
        ///  An error occured when accessing the underlying data store.
        /// </exception>
        public bool CheckConsistency(string stRootPath, out string[] messages)
        {
            if (LongPathDirectory.Exists(stRootPath))
            {
                // A throwaway repository is built only to run the check; it is never added to the
                // list.
                var checkRepos = new UserDefinedManagedLibraryRepository(stRootPath, "<<TEMPORARY>>");
                return EConsistencyResult.Consistent == checkRepos.CheckConsistency(out messages);
            }

            // A folder that does not exist counts as consistent unless its path is too long, so
            // callers can check a folder that has not been created yet.
            if (LongPath.IsPathTooLong(stRootPath))
            {
                // The numbers are the arguments of the path-length message.
                messages = new[] { string.Format(Strings.Error_PathTooLong, 32767, 255) };
                return false;
            }

            messages = null;
            return true;
        }

        /// <summary>
        /// Gets all source paths of all unmanaged library mappings.
        /// </summary>
        /// <returns>
        ///  An array of strings referring to the paths of all libraries for which
        ///  the references are remapped.
        /// </returns>
        public string[] GetLibraryMappingSources()
        {
            Hashtable ht = OptionsHelper.UnmanagedLibraryMapping;

            if (ht != null)
            {
                string[] res = new string[ht.Count];
                ht.Keys.CopyTo(res, 0);
                return res;
            }
            else
            {
                return new string[0];
            }
        }

        /// <summary>
        /// Gets the optional remapping target for a library.
        /// </summary>
        /// <param name="stMappingSource">The filesystem path of the library to check.</param>
        /// <param name="stMappingTarget">
        /// <c>out</c> If the library is remapped, this is the path of the target library reference;
        /// otherwise it is <c>null</c>.
        /// </param>
        /// <returns><c>true</c> if the library at the specified path is remapped; <c>false</c> otherwise.</returns>
        /// <exception cref="System.ArgumentNullException">
        ///  The argument <paramref name="stMappingSource"/> is <c>null</c>.
        /// </exception>
        public bool GetLibraryMappingTarget(string stMappingSource, out string stMappingTarget)
        {
            if (stMappingSource == null)
            {
                throw new ArgumentNullException("stMappingSource");
            }

            // Keys are stored canonicalized by SetLibraryMappingTarget, so lookups have to
            // canonicalize the same way to find them.
            stMappingSource = Common.CanonicalizePath(stMappingSource);

            Hashtable ht = OptionsHelper.UnmanagedLibraryMapping;

            if (ht != null && ht.ContainsKey(stMappingSource))
            {
                stMappingTarget = (string)ht[stMappingSource];
                return true;
            }
            else
            {
                stMappingTarget = null;
                return false;
            }
        }

        /// <summary>
        /// Sets the optional remapping target for a library.
        /// </summary>
        /// <param name="stMappingSource">The filesystem path of the library to update.</param>
        /// <param name="stMappingTarget">
        /// The new remapping target reference.
        /// </param>
        /// <exception cref="System.ArgumentNullException">
        /// The argument <paramref name="stMappingSource"/> is <c>null</c>.
        /// </exception>
        public void SetLibraryMappingTarget(string stMappingSource, string stMappingTarget)
        {
            if (stMappingSource == null)
            {
                throw new ArgumentNullException("stMappingSource");
            }

            // The table is read from the options, changed, and then assigned back, because that
            // assignment is what stores the change.
            Hashtable ht = OptionsHelper.UnmanagedLibraryMapping;

            if (ht == null)
            {
                ht = new Hashtable();
            }

            // Setting a key that is already present replaces its target, and a null target is
            // stored as well.
            ht[Common.CanonicalizePath(stMappingSource)] = stMappingTarget;
            OptionsHelper.UnmanagedLibraryMapping = ht;
        }

        /// <summary>
        /// Remove the optional remapping target for a library.
        /// </summary>
        /// <param name="stLibrary">
        ///  The filesystem path of the library for which to remove the remapping instructions.</param>
        /// <exception cref="System.ArgumentNullException">
        /// The argument <paramref name="stLibrary"/> is <c>null</c>.
        /// </exception>
        public void RemoveLibraryMappingTarget(string stLibrary)
        {
            if (stLibrary == null)
            {
                throw new ArgumentNullException("stLibrary");
            }

            Hashtable ht = OptionsHelper.UnmanagedLibraryMapping;

            if (ht != null)
            {
                // Removing a path that has no mapping does nothing.
                ht.Remove(Common.CanonicalizePath(stLibrary));
                //We must set the option value to have this change stored while closing the engine.
                OptionsHelper.UnmanagedLibraryMapping = ht;
            }
        }

        /// <summary>
        /// Retrieve a library category by its id.
        /// </summary>
        /// <param name="categoryId">The category id</param>
        /// <returns>The biggest version of the matching categroy in the repositories or null if the category is not found.</returns>
        public ILibraryCategory GetLibraryCategory(Guid categoryId)
        {
            InitCategoryTable();
            // When the id is unknown, category is left at its default, so null is returned.
            _categories.TryGetValue(categoryId, out ILibraryCategory category);
            return category;
        }

        /// <summary>
        /// Gets all categories of libraries in all repositories. There can be multiple versions of a
        /// category with the same id. In this case, the biggest version is returned.
        /// </summary>
        /// <returns>All categories, or only the top level ones if <paramref name="bTopLevelOnly"/> is set.</returns>
        public ILibraryCategory[] GetAllLibraryCategories(bool bTopLevelOnly)
        {
            InitCategoryTable();

            var child_categories = new LList<ILibraryCategory>();
            foreach (ILibraryCategory category in _categories.Values)
            {
                // A category counts as top level when its ParentCategoryId is Guid.Empty.
                if (!bTopLevelOnly || category.ParentCategoryId == System.Guid.Empty)
                {
                    child_categories.Add(category);
                }
            }

            return child_categories.ToArray();
        }

        /// <summary>
        /// Built once and then kept. Later installs, uninstalls and repository changes do not reset
        /// this table, so it reflects the repositories as they were at the first call.
        /// </summary>
        private void InitCategoryTable()
        {
            if (_categories != null)
            {
                return;
            }

            _categories = new LDictionary<Guid, ILibraryCategory>();
            foreach (IManagedLibraryRepository repos in GetAllRepositories())
            {
                if (repos is AbstractFileBasedManagedLibraryRepository reposFB)
                {
                    // Repositories that cannot be reached right now are skipped. Because the table
                    // is built only once, their categories stay missing from it.
                    if (!reposFB.CheckAvailability(false))
                    {
                        continue;
                    }

                    ILibraryCategory[] cs = reposFB.GetLibraryCategories();

                    if (cs.Length == 0)
                    {
                        continue;
                    }
                    foreach (var category in cs)
                    {
                        if (_categories.ContainsKey(category.Id))
                        {
                            Version oldVersion = _categories[category.Id].Version.ToVersion();
                            // ">=" lets a later repository's category of equal version replace an
                            // earlier one, so on a tie the last one seen wins.
                            if (category.Version.ToVersion() >= oldVersion)
                            {
                                _categories[category.Id] = category;
                            }
                        }
                        else
                        {
                            _categories[category.Id] = category;
                        }
                    }
                }
                else
                {
                    // Repositories that are not file-based have no category index, so categories
                    // are read from each library's project info under "LibraryCategories".
                    foreach (var lib in GetAllLibraries(repos))
                    {
                        try
                        {
                            var res = lib.ProjectInfo.GetValue("LibraryCategories") as ILibraryCategory[];
                            if (res == null)
                            {
                                continue;
                            }
                            foreach (var category2 in res)
                            {
                                if (_categories.ContainsKey(category2.Id))
                                {
                                    Version oldVersion = _categories[category2.Id].Version.ToVersion();
                                    if (category2.Version.ToVersion() >= oldVersion)
                                    {
                                        _categories[category2.Id] = category2;
                                    }
                                }
                                else
                                {
                                    _categories[category2.Id] = category2;
                                }
                            }
                        }
                        catch { }
                    }
                }
            }
        }

        /// <summary>
        /// Writes the current project to a compiled library file.
        /// </summary>
        /// <param name="stPath">The path of the new compiled library. Will be overwritten without warning.</param>
        public void SavePrimaryProjectAsCompiledLibrary(string stPath)
        {
            this.SavePrimaryProjectAsCompiledLibrary(stPath, null, null, null, null, null);
        }

        /// <summary>
        /// Writes the current project to a compiled library file.
        /// </summary>
        /// <param name="stPath">The path of the new compiled library. Will be overwritten without warning.</param>
        /// <param name="stSignatureThumbprint">Thumbprint of certificate which will be used for the signing process (for new signature methode)</param>
        /// <param name="stTimestampingServerUrl">Url of the timestamping server (for new signature methode)</param>
        public void SavePrimaryProjectAsCompiledLibrary(string stPath, string stSignatureThumbprint, string stTimestampingServerUrl)
        {
            this.SavePrimaryProjectAsCompiledLibrary(stPath, null, null, null, stSignatureThumbprint, stTimestampingServerUrl);
        }

        /// <summary>
        /// Writes the current project to a compiled library file.
        /// </summary>
        /// <param name="stPath">The path of the new compiled library. Will be overwritten without warning.</param>
        /// <param name="profile">The profile to use. Use <c>null</c> for default profile.</param>
        /// <param name="reporter">Messages regarding the current IEC project are inserted here. Perhaps <c>null</c>.</param>
        public void SavePrimaryProjectAsCompiledLibrary(string stPath, Profile profile,
            IArchiveReporter reporter)
        {
            this.SavePrimaryProjectAsCompiledLibrary(stPath, profile, reporter, null, null, null);
        }

        /// <summary>
        /// Writes the current project to a compiled library file.
        /// </summary>
        /// <param name="stPath">The path of the new compiled library. Will be overwritten without warning.</param>
        /// <param name="profile">The profile to use. Use <c>null</c> for default profile.</param>
        /// <param name="reporter">Messages regarding the current IEC project are inserted here. Perhaps <c>null</c>.</param>
        /// <param name="strongName">key file for signing an assembly.</param>
        public void SavePrimaryProjectAsCompiledLibrary(string stPath, Profile profile,
            IArchiveReporter reporter, RSA strongName)
        {
            this.SavePrimaryProjectAsCompiledLibrary(stPath, profile, reporter, strongName, null, null);
        }

        /// <summary>
        /// Writes the current project to a compiled library file.
        /// </summary>
        /// <param name="stPath">The path of the new compiled library. Will be overwritten without warning.</param>
        /// <param name="profile">The profile to use. Use <c>null</c> for default profile.</param>
        /// <param name="reporter">Messages regarding the current IEC project are inserted here. Perhaps <c>null</c>.</param>
        /// <param name="strongName">key file for signing an assembly.</param> 
        /// <param name="stSignatureThumbprint">Thumbprint of certificate which will be used for the signing process (for new signature methode)</param>
        /// <param name="stTimestampingServerUrl">Url of the timestamping server (for new signature methode)</param>
        public void SavePrimaryProjectAsCompiledLibrary(string stPath, Profile profile, IArchiveReporter reporter, RSA strongName, string stSignatureThumbprint, string stTimestampingServerUrl)
        {
            // The cast assumes DocumentationProvider returns the concrete DocumentationProvider
            // type, which is always the case when the getter creates it.
            var creatorService = new CompiledLibraryCreatorService(this, profile, reporter, strongName, stSignatureThumbprint, stTimestampingServerUrl, (DocumentationProvider)this.DocumentationProvider);

            creatorService.SavePrimaryProjectAsCompiledLibrary(stPath);
        }

        /// <summary>
        /// nProjectHandle is not used. A null thumbprint selects the legacy format only when a
        /// security manager exists and does not enforce library signature verification; in every
        /// other case, including when there is no security manager at all, the new format is
        /// chosen.
        /// </summary>
        internal static bool IsSignedCompiledLibraryInNewFormat(int nProjectHandle, string stSignatureThumbprint = null)
        {
            if (stSignatureThumbprint == null
                && APEnvironment.SecurityMgrOrNull != null
                && !((ISecurityManager2)APEnvironment.SecurityMgrOrNull).X509CertificateProvider.IsUseCaseEnforced(X509UseCase.VerifySignedLibrary))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Occurs just before a compiled library is saved.
        /// </summary>
        public event System.EventHandler<CompiledLibrarySavingEventArgs> SavingCompiledLibrary;

        /// <summary>
        /// Raises the ManagedLibrarySaving event.
        /// </summary>
        /// <param name="args">The original event arguments</param>
        internal void OnManagedLibrarySaving(ImplementedCompiledLibrarySavingEventArgs args)
        {
            // FinishCallbackIfNeeded runs even if a handler throws, so the saving process is never
            // left waiting for it.
            try
            {
                SavingCompiledLibrary?.Invoke(this, args);
            }
            finally
            {
                args.FinishCallbackIfNeeded();
            }
        }

        /// <summary>
        /// Creates a strong name file using the token recommended by the system.
        /// </summary>
        /// <param name="path">The path of the new file.</param>
        public void CreateStrongNameFile(string path)
        {
            var rsa = RSA.Create();

#pragma warning disable CA2000 // Dispose objects before losing scope, the stream is disposed at the end of the using block
            // Written with FileMode.Create, so an existing file at the path is overwritten.
            byte[] keyBlob = StrongName.ToPrivateKeyBlob(rsa);

            using (Stream stream = LongPathFile.Open(path, FileMode.Create, FileAccess.Write))
            {
                stream.Write(keyBlob, 0, keyBlob.Length);
            }
#pragma warning restore CA2000 // Dispose objects before losing scope
        }

        /// <summary>
        /// Loads key data from a key container into a new RSA container.
        /// </summary>
        /// <param name="path">Full path of the file that contains the key.</param>
        /// <returns>The new RSA container (exported from storage).</returns>
        public RSA LoadStrongNameFile(string path)
        {
            return StrongName.FromPrivateKeyBlob(LongPathFile.ReadAllBytes(path));
        }

        /// <summary>
        /// Retrieves the hex-digits of a strong name token, given the corresponding RSA object.
        /// </summary>
        /// <param name="strongName">The RSA object that contains the key.</param>
        /// <returns>The hex-digits of the strong name token.</returns>
        public string GetPublicKeyToken(RSA strongName)
        {
            return StrongName.GetPublicKeyToken(strongName);
        }

        /// <summary>
        /// Writes the current project to a compiled library file in legacy format.
        /// </summary>
        /// <param name="stPath">The path of the new compiled library. Will be overwritten without warning.</param>
        /// <exception cref="System.InvalidOperationException">
        ///  No primary project is available.
        /// </exception>
        public void SavePrimaryProjectAsCompiledLibraryInLegacyFormat(string stPath)
        {
            throw new InvalidOperationException("No primary project available");
        }

        /// <summary>
        /// Gets an object encapsulating policies for a specific library profile.
        /// </summary>
        public ILibraryProfileManager LibraryProfileMgr => _libraryProfileMgr;

        public ILibraryBrowser GetLibraryBrowser(IProgressCallback callback)
        {
            return new GlobalLibraryBrowser(this, callback, false);
        }

        public ILibraryBrowser GetLibraryBrowser(IProgressCallback callback, bool newestVersionsOnly)
        {
            return new GlobalLibraryBrowser(this, callback, newestVersionsOnly);
        }

        /// <summary>
        /// Moves the blacklist libraries libraries from the repositories into quarantine (or what the repository regards as such), and returns the names of the libraries.
        /// </summary>
        public string[] MoveBlacklistLibrariesIntoQuarantine(IProgressCallback callback)
        {
            //get a list of the disk repositories, for the callback
            var repositories = GetAllRepositories();
            //get a list of the blacklist libraries from the library profile
            var blacklistedLibraries = _libraryProfileMgr.Blacklist.GetEntries();

            if (callback != null)
            {
                // The total counts one step per pair of repository and blacklisted library, but
                // progress is reported only for libraries that were found.
                callback.NextTask(Strings.MovingBlacklistLibrariesIntoQuarantineTask, repositories.Length * blacklistedLibraries.Length, Strings.MovingBlacklistLibrariesIntoQuarantineUnit);
            }

            LList<string> movedLibraries = new LList<string>();
            foreach (string stLib in blacklistedLibraries)
            {
                foreach (IManagedLibraryRepository repository in repositories)
                {
                    // A failure in one repository must not stop the rest, so errors are swallowed
                    // and the next repository is tried.
                    try
                    {
                        IManagedLibrary library = GetLibrary(repository, stLib);
                        // Only repositories implementing IManagedLibraryRepository4 support
                        // quarantine; others are skipped without notice.
                        if (library != null && repository is IManagedLibraryRepository4 repository4)
                        {
                            if (callback != null)
                            {
                                callback.TaskProgress(library.DisplayName);
                            }

                            repository4.MoveLibraryIntoQuarantine(library);
                            movedLibraries.Add(string.Format("{0}: {1}", repository.Name, library.DisplayName));
                        }
                    }
                    catch
                    {
                        //nop => try next repository
                    }
                }
            }
            // Entries have the form "repository: library", so sorting orders them by repository
            // name first.
            movedLibraries.Sort();  //for consistent output, even if the library and repo names are different

            //pass the result to the customization, if one is registered
            if (((IEngine3)APEnvironment.Engine).OEMCustomization.HasValue("LibManObject", "MoveBlacklistLibrariesIntoQuarantine"))
            {
                // The customization is called only if its value really is an
                // Action<IEnumerable<string>>; values of other types are ignored.
                var func = ((IEngine3)APEnvironment.Engine).OEMCustomization.GetValue("LibManObject", "MoveBlacklistLibrariesIntoQuarantine") as Action<IEnumerable<string>>;
                if (func != null)
                {
                    func(movedLibraries);
                }
            }

            return movedLibraries.ToArray();
        }

        #endregion

        #region Global Managed Library Manager events

        /// <summary>
        /// Gets raised when a new library is installed into the library store.
        /// </summary>
        /// <remarks>
        /// Clients can register for these events if they are interested in library installations in general.
        /// However, they might alternatively register for the events of a specific repository which allow to make distinctions
        /// between the affected repositories.
        /// </remarks>
        public event System.EventHandler<GlobalManagedLibraryEventArgs> Installed;

        /// <summary>
        /// Gets raised when a new library is uninstalled from the librarystore.
        /// </summary>
        /// <remarks>
        /// Clients can register for these events if they are interested in library uninstallations in general.
        /// However, they might alternatively register for the events of a specific repository which allow to make distinctions
        /// between the affected repositories.
        /// </remarks>
        public event System.EventHandler<GlobalManagedLibraryEventArgs> Uninstalled;



        #endregion

        #region compound operation management

        public void BeginCompoundOperation(IManagedLibraryRepository repos)
        {
            var reposImpl = repos as AbstractManagedLibraryRepository;
            // As in the other helpers, an unsupported repository type is reported as
            // ArgumentNullException.
            if (repos is not AbstractManagedLibraryRepository)
            {
                throw new ArgumentNullException("repos");
            }
            reposImpl.BeginCompoundOperation();
        }

        public void EndCompoundOperation(IManagedLibraryRepository repos)
        {
            var reposImpl = repos as AbstractManagedLibraryRepository;
            if (repos is not AbstractManagedLibraryRepository)
            {
                throw new ArgumentNullException("repos");
            }
            reposImpl.EndCompoundOperation();
        }

        public bool IsInCompoundOperation(IManagedLibraryRepository repos)
        {
            var reposImpl = repos as AbstractManagedLibraryRepository;
            if (repos is not AbstractManagedLibraryRepository)
            {
                throw new ArgumentNullException("repos");
            }
            return reposImpl.IsInCompoundOperation;
        }

        #endregion compound operation management

        #region Event handling

        /// <summary>
        ///  Raises the <see cref="Installed"/> event.
        /// </summary>
        /// <param name="e">An event arguments containing the event data.</param>
        protected virtual void OnInstalled(GlobalManagedLibraryEventArgs e)
        {
            Installed?.Invoke(this, e);
        }

        /// <summary>
        ///  Raises the <see cref="Uninstalled"/> event.
        /// </summary>
        /// <param name="e">An event arguments containing the event data.</param>
        protected virtual void OnUninstalled(GlobalManagedLibraryEventArgs e)
        {
            Uninstalled?.Invoke(this, e);
        }

        private void HandleInstalled(object sender, ReliableRepositoryEventArgs e)
        {
            // Delegate to libman object
            var managedLibraryRepository = FindRepositoryByLibraryPath(e.Path);
            (managedLibraryRepository as AbstractManagedLibraryRepository)?.HandleInstalled(e);

            // Notify the library loader about libaries that have been
            // installed while this instance is running.
            APEnvironment.LibraryLoader.HandleInstalled(e);

            // Expose a global event.
            var up = new GlobalManagedLibraryEventArgs(e.DisplayName, managedLibraryRepository);
            OnInstalled(up);
        }

        private void HandleUninstalled(object sender, ReliableRepositoryEventArgs e)
        {
            // Delegate to libman object
            var managedLibraryRepository = FindRepositoryByLibraryPath(e.Path);
            if (managedLibraryRepository is AbstractManagedLibraryRepository)
            {
                ((AbstractManagedLibraryRepository)managedLibraryRepository).HandleUninstalled(e);
            }

            // Notify the library loader about libaries that have been
            // uninstalled while this instance is running.
            APEnvironment.LibraryLoader.HandleUninstalled(e);

            // Expose a global event.
            var up = new GlobalManagedLibraryEventArgs(e.DisplayName, managedLibraryRepository);
            OnUninstalled(up);
        }

        private void HandleDongleChanged(object sender, DongleWatcherEventArgs e)
        {
            APEnvironment.LibraryLoader.HandleDongleChanged(e);
        }

        private IManagedLibraryRepository FindRepositoryByLibraryPath(string path)
        {
            // A null path becomes empty, and the prefix test then matches only a repository whose
            // canonical root is also empty.
            path = path != null ? Common.CanonicalizePath(path) : string.Empty;

            // The whole list is searched, disabled repositories included, and the first root that
            // is a plain string prefix wins. A root that is a prefix of another root's name, such
            // as "C:\Lib" and "C:\Lib2", can therefore match the wrong repository, depending on
            // order.
            foreach (var repository in _repositories)
            {
                var canonicalizedRootFolder = Common.CanonicalizePath(repository.RootFolder);
                if (path.StartsWith(canonicalizedRootFolder))
                {
                    return repository;
                }
            }
            return null;
        }

        #endregion

        /// <summary>
        /// Creates a new library resolution context that can be used to cache "friendly name"
        /// to "library" resolutions.
        /// </summary>
        public ILibraryResolutionContext CreateResolutionContext()
        {
            return new LibraryResolutionContext();
        }

        internal ICompiledLibraryFormat GetCompiledLibraryFileFormat(int nProjectHandle)
        {
            if (IsSignedCompiledLibraryInNewFormat(nProjectHandle))
            {
                return CompiledLibraryFormat.CompiledLibraryV3;
            }
            return CompiledLibraryFormat.CompiledLibrary;
        }

        internal string GetCompiledLibraryFileExtension(int nProjectHandle)
        {
            var format = GetCompiledLibraryFileFormat(nProjectHandle);
            return format.FileExtension;
        }

        public IEnumerable<ICompiledLibraryFormat> GetCompiledLibraryFormats(int nProjectHandle, out ICompiledLibraryFormat defaultFormat)
        {
            defaultFormat = GetCompiledLibraryFileFormat(nProjectHandle);
            // Both formats are always offered; only the default depends on the signing policy.
            return new[] { CompiledLibraryFormat.CompiledLibrary, CompiledLibraryFormat.CompiledLibraryV3 };
        }

        /// <summary>
        /// ライブラリドキュメント作成機能実装へのアクセサ
        /// </summary>
        public ILibraryDocumentationProvider DocumentationProvider
        {
            get
            {
                // Created on first use without locking, so concurrent first calls may each create
                // their own instance.
                if (this._libDocProvider == null)
                {
                    this._libDocProvider = new DocumentationProvider();
                }

                return this._libDocProvider;
            }
        }

        /// <summary>
        /// Returns the current repository list, including disabled repositories.
        /// </summary>
        public IRepositoryList AllRepositoriesIncludingDisabled => _repositories;

        /// <summary>
        /// Returns a tool for checking consistency between repositories.
        /// </summary>
        public IRepositoryConsistencyChecker GetRepositoryConsistencyChecker()
        {
            // Works on the full list, disabled repositories included.
            return new RepositoryConsistencyChecker(_repositories);
        }
    }
}
