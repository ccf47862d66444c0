using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Compiler;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ProjectInfoObject;
using PELTELOR.ElreVia.Core.External;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.LibManObject;
using System.Reflection.Emit;
using System.Security.Cryptography;

namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>
    /// Interface of the managed library manager.
    /// </summary>
    /// <remarks>
    /// The constraint that only a single versioned library may be added with a single display name is not satisfied in CAA V1.0/V2.0 libraries. In such cases, the library with the newest version is returned.
    /// </remarks>
	[ReleasedInterface]
	public interface IManagedLibraryManager
	{
		/// <summary>
		/// Gets the number of repositories.
		/// </summary>
		int RepositoryCount { get; }
		/// <summary>
		/// Gets the repository with index GetIndex().
		/// </summary>
		/// <param name="nIndex"></param>
		/// <returns></returns>
		IManagedLibraryRepository GetRepository(int nIndex);
        
        /// <summary>
        /// Gets the array of all repositories.
        /// </summary>
        /// <returns></returns>
        IManagedLibraryRepository[] GetAllRepositories();
		/// <summary>
		/// Finds a repository by its object.
		/// </summary>
		/// <param name="repos"></param>
		/// <returns></returns>
		int FindRepository(IManagedLibraryRepository repos);
		/// <summary>
		/// Inserts an empty repository by root folder.
		/// </summary>
		/// <param name="nIndex"></param>
		/// <param name="stRootFolder"></param>
		/// <param name="stName"></param>
		/// <returns></returns>
		IManagedLibraryRepository InsertRepository(int nIndex, string stRootFolder, string stName);
		/// <summary>
		/// Inserts a repository.
		/// </summary>
		/// <param name="nIndex"></param>
		/// <param name="repos"></param>
		void InsertRepository(int nIndex, IManagedLibraryRepository repos);
		/// <summary>
		/// Removes a repository.
		/// </summary>
		/// <param name="repos"></param>
		/// <param name="bDestroy"></param>
		void RemoveRepository(IManagedLibraryRepository repos, bool bDestroy);
		/// <summary>
		/// Moves a registered repository to another index.
		/// </summary>
		/// <param name="repos"></param>
		/// <param name="nNewIndex"></param>
		void MoveRepository(IManagedLibraryRepository repos, int nNewIndex);

		/// <summary>
		/// Gets the number of libraries within a repository.
		/// </summary>
		/// <param name="repos"></param>
		/// <returns></returns>
		int GetLibraryCount(IManagedLibraryRepository repos);
		/// <summary>
		/// Gets a specified library.
		/// </summary>
		/// <param name="repos"></param>
		/// <param name="stDisplayName"></param>
		/// <returns></returns>
		IManagedLibrary GetLibrary(IManagedLibraryRepository repos, string stDisplayName);
		
        /// <summary>
        /// Gets all libraries within the repository.
        /// </summary>
        /// <param name="repos"></param>
        /// <returns></returns>
        IManagedLibrary[] GetAllLibraries(IManagedLibraryRepository repos);
		
		/// <summary>
		/// Installs a library.
		/// </summary>
		/// <param name="repos"></param>
		/// <param name="stPath"></param>
		/// <param name="bOverwrite">if true, queries in case of overwrites</param>
		/// <returns>Installed library object</returns>
		/// <remarks>If library already exists (unversioned), the older library is uninstalled and the new library is installed.</remarks>
		IManagedLibrary InstallLibrary(IManagedLibraryRepository repos, string stPath, bool bOverwrite);
        
        /// <summary>
		/// Uninstalls a library.
		/// </summary>
        /// <param name="repos"></param>
        /// <param name="managedLibrary"></param>
        void UninstallLibrary(IManagedLibraryRepository repos, IManagedLibrary managedLibrary);

		/// <summary>
		/// Finds a library by display name only. Checks all repositories and their order.ASA libraries are ignored unless expert mode is active.
		/// </summary>
		/// <param name="stDisplayName">Display name</param>
		/// <param name="repos">Out: Repository where library resides</param>
		/// <returns>FoundLibrary; null if not found.</returns>
		IManagedLibrary FindLibrary(string stDisplayName, out IManagedLibraryRepository repos);

		/// <summary>
		/// Gets all libraries within the library manager. Libraries from repositories which are stored next to the primary project (except for supplementary project repositories) are excluded if bExcludeShadowedLibs is true (default mode).
		/// </summary>
		/// <param name="bExcludeShadowedLibs">Exclude libraries from primary project (except for supplementary project repositories)</param>
		/// <returns></returns>
		IManagedLibrary[] GetAllLibraries(bool bExcludeShadowedLibs);
		/// <summary>
		/// Gets the file path of a library that resides in a managed repository.
		/// </summary>
		/// <param name="managedLibrary"></param>
		/// <returns></returns>
		string GetFilePath(IManagedLibrary managedLibrary);
		/// <summary>
		/// Checks the consistency of a library repository, tries to repair it. Always use CheckConsistency(string) during installation.
		/// </summary>
		/// <param name="repos"></param>
		/// <param name="messages">out: Messages</param>
		/// <returns></returns>
		bool CheckConsistency(IManagedLibraryRepository repos, out string[] messages);
		/// <summary>
		/// Checks the consistency of a library repository at the specified path.
		/// </summary>
		/// <param name="stRootFolder"></param>
		/// <param name="messages">out: Messages</param>
		/// <returns></returns>
		bool CheckConsistency(string stRootFolder, out string[] messages);
    }

	/// <summary>
	/// Interface of the managed library manager.
	/// </summary>
	[ReleasedInterface]
	public interface IManagedLibraryManager2 : IManagedLibraryManager
	{
		/// <summary>
		/// Gets an array of library mapping sources. This is to be used with <see cref="GetLibraryMappingTarget"/> and <see cref="SetLibraryMappingTarget"/>.
		/// </summary>
		/// <returns></returns>
		string[] GetLibraryMappingSources();
        /// <summary>
        /// Gets the target of the specific source from the mapping array.
        /// </summary>
        /// <param name="stMappingSource">Mapping source</param>
        /// <param name="stMappingTarget">Mapping target</param>
        /// <returns>True iff the source was found in the mapping.</returns>
        bool GetLibraryMappingTarget(string stMappingSource, out string stMappingTarget);
        /// <summary>
        /// Sets a target for the specified source in the mapping array. Creates a new source entry if necessary.
        /// </summary>
        /// <param name="stMappingSource">Mapping source</param>
        /// <param name="stMappingTarget">Mapping target</param>
        void SetLibraryMappingTarget(string stMappingSource, string stMappingTarget);
        /// <summary>
        /// Removes a source entry from the mapping array.
        /// </summary>
        /// <param name="stMappingSource"></param>
        void RemoveLibraryMappingTarget(string stMappingSource);

        /// <summary>
        /// Gets the specified library category.
        /// </summary>
        /// <param name="categoryId"></param>
        /// <returns></returns>
		ILibraryCategory GetLibraryCategory(Guid categoryId);
        /// <summary>
        /// Returns all library categories.
        /// </summary>
		/// <param name="bTopLevelOnly"></param>
        /// <returns></returns>
		ILibraryCategory[] GetAllLibraryCategories(bool bTopLevelOnly);
	}

	/// <summary>
	/// Interface of the managed library manager.
	/// </summary>
	[ReleasedInterface]
	public interface IManagedLibraryManager3 : IManagedLibraryManager2
	{
		/// <summary>
		/// Saves the primary project to the specified library path as compiled library.
		/// </summary>
		/// <param name="stPath">Library file path.</param>
		void SavePrimaryProjectAsCompiledLibrary(string stPath);
	}

	/// <summary>
	/// Interface of the managed library manager.
	/// </summary>
	[ReleasedInterface]
	public interface IManagedLibraryManager4 : IManagedLibraryManager3
	{
		/// <summary>
		/// Saves the primary project to the specified library path as compiled library with the specified conditional compilation profile that defines the position of the compiled project in the target system.
		/// </summary>
		/// <param name="stPath">Library file path.</param>
		/// <param name="profile">Profile</param>
		/// <param name="reporter">Feedback object (e.g. the compiler) or null</param>
		void SavePrimaryProjectAsCompiledLibrary(string stPath, Profile profile, IArchiveReporter reporter);
		/// <summary>
		/// Saves the primary project to the specified library path as compiled library in V1 legacy format.
		/// </summary>
		/// <param name="stPath">Library file path.</param>
		/// <remarks>This methods resulting libraries are incomplete: source code archive index is missing and a single .language part is used. This conforms to the format the 3.3.x and older library archivers used!</remarks>
		void SavePrimaryProjectAsCompiledLibraryInLegacyFormat(string stPath);
	}

	/// <summary>
	/// Interface of the managed library manager.
	/// </summary>
	[ReleasedInterface]
	public interface IManagedLibraryManager5 : IManagedLibraryManager4
	{
		/// <summary>
		/// Gets the library profile manager.
		/// </summary>
		ILibraryProfileManager LibraryProfileMgr { get; }
	}

	/// <summary>
	/// Interface of the managed library manager.
	/// </summary>
	[ReleasedInterface]
	public interface IManagedLibraryManager6 : IManagedLibraryManager5
	{
		/// <summary>
		/// Gets the library browser instance.
		/// </summary>
		/// <param name="callback">Progress callback</param>
		ILibraryBrowser GetLibraryBrowser(IProgressCallback callback);
	}

	/// <summary>
	/// Interface of the managed library manager.
	/// </summary>
	[ReleasedInterface]
	public interface IManagedLibraryManager7 : IManagedLibraryManager6
	{
		/// <summary>
		/// Moves blacklist listed libraries into a quarantine folder (<repository>/_war/<title>.<version>.<company>.library).
		/// </summary>
		/// <param name="callback">Progress callback (may be null)</param>
		/// <returns>Displays names of removed libraries</returns>
		/// <remarks>The library browser cache is updated afterwards. The (empty) default repository directory is deleted if it is empty afterwards.</remarks>
		string[] MoveBlacklistLibrariesIntoQuarantine(IProgressCallback callback);
	}

	/// <summary>
	/// Interface of the managed library manager.
	/// </summary>
	[ReleasedInterface]
	public interface IManagedLibraryManager8 : IManagedLibraryManager7
	{
		/// <summary>
		/// Raised for installs in any repository, unlike IManagedLibraryRepository.Installed, which
		/// covers only its own repository. The event args carry the global context.
		/// </summary>
		event EventHandler<GlobalManagedLibraryEventArgs> Installed;
		/// <summary>
		/// Manager-wide counterpart of IManagedLibraryRepository.Uninstalled.
		/// </summary>
		event EventHandler<GlobalManagedLibraryEventArgs> Uninstalled;

		/// <summary>
		/// Opens a compound operation scoped to one repository. Pair each call with
		/// EndCompoundOperation on the same repository instance, so that IsInCompoundOperation
		/// reports the state correctly afterwards.
		/// </summary>
		void BeginCompoundOperation(IManagedLibraryRepository repos);
		/// <summary>
		/// Closes the compound operation opened by BeginCompoundOperation for this repository.
		/// </summary>
		void EndCompoundOperation(IManagedLibraryRepository repos);
		/// <summary>
		/// True while the given repository is between BeginCompoundOperation and
		/// EndCompoundOperation.
		/// </summary>
		bool IsInCompoundOperation(IManagedLibraryRepository repos);

        /// <summary>
        /// Creates a library resolution context instance.
        /// </summary>
        /// <returns>Library resolution context instance</returns>
        /// <remarks>The purpose of having such a context instance is to benefit from 
        /// a better performance if multiple libraries and their dependencies are 
        /// (but don't have to) resolved based on a single library load.</remarks>
        ILibraryResolutionContext CreateResolutionContext();

        /// <summary>
        /// Finds a library by display name only. Checks all repositories and their order. ASA libraries are ignored unless expert mode is active.
        /// </summary>
        /// <param name="ctx">Library resolution context (may be null if not available).</param>
        /// <param name="stDisplayName">Display name</param>
        /// <param name="repos">Out: Repository where library resides</param>
        /// <returns>FoundLibrary; null if not found.</returns> 
        /// <remarks>If a library resolution context is specified, the dependent library is being loaded during processing of another library. Hence, specifying a resolution context is mandatory if searching for a dependency library.</remarks>
        IManagedLibrary FindLibrary(ILibraryResolutionContext ctx, string stDisplayName, out IManagedLibraryRepository repos);

	}

	/// <summary>
	/// Interface of the managed library manager.
	/// </summary>
	[ReleasedInterface]
	public interface IManagedLibraryManager9 : IManagedLibraryManager8
	{
		/// <summary>
		/// Gets the library browser instance with the defined parameter for newest versionsOnly.
		/// </summary> 
		/// <param name="callback">Progress callback</param>
		/// <param name="newestVersionsOnly">Get library browser with newest versions only</param>
		ILibraryBrowser GetLibraryBrowser(IProgressCallback callback, bool newestVersionsOnly);
	}

	/// <summary>
	/// Interface of the managed library manager.
	/// </summary>
	[ReleasedInterface]
	public interface IManagedLibraryManager10 : IManagedLibraryManager9
	{
		/// <summary>
		/// Gets the documentation provider which is being used by the manager.
		/// </summary>
		ILibraryDocumentationProvider DocumentationProvider { get; }

		/// <summary>
		/// Saves the primary project to the specified library path as compiled library.
		/// </summary>
		/// <param name="stPath">Library file path</param>
		/// <param name="profile">Profile</param>
		/// <param name="reporter">Feedback object (e.g. the compiler) or null</param>
		/// <param name="strongName">Optional RSA key for library strong name signing</param>
		/// <remarks>The resulting library is signed using ChangeSafe. A repository consistency check is recommended after saving the library. Libraries are always saved in new format.</remarks>
		void SavePrimaryProjectAsCompiledLibrary(string stPath, Profile profile, IArchiveReporter reporter, RSA strongName);

        /// <summary>
        /// Creates a new strong name key file. Creates a 2048-bit RSA key pair with exponent -1 (AZT compatible).
        /// </summary>
        /// <param name="path">Key File Path</param>
        void CreateStrongNameFile(string path);
        
        /// <summary>
        /// Loads a RSA key from a strong name key file.
        /// </summary>
        /// <param name="path">Key file path</param>
        /// <returns>RSA key</returns>
        RSA LoadStrongNameFile(string path);

        /// <summary>
        /// Converts a RSA key to a public key token.
        /// </summary>
        /// <param name="strongName">RSA key</param>
        /// <returns>Public key token</returns>
        string GetPublicKeyToken(RSA strongName);
	}

	/// <summary>
	/// Interface of the managed library manager.
	/// </summary>
	[ReleasedInterface]
	public interface IManagedLibraryManager11 : IManagedLibraryManager10
	{
		/// <summary>
		/// Installs a library.
		/// </summary>
		/// <param name="repos"></param>
		/// <param name="stPath"></param>
		/// <param name="queryOverwriteCallback"></param>
		/// <returns>Installed library object</returns>
		/// <remarks>If library already exists (unversioned), the older library is uninstalled and the new library is installed.</remarks>
		IManagedLibrary InstallLibrary(IManagedLibraryRepository repos, string stPath, QueryOverwriteDelegate queryOverwriteCallback);

		/// <summary>
		/// Gets the file path of a library that resides in a managed repository.
		/// </summary>
		/// <param name="managedLibrary"></param>
		/// <param name="compiled"></param>
		/// <returns></returns>
		string GetFilePath(IManagedLibrary managedLibrary, bool compiled);
	}

	/// <summary>
	/// Interface of the managed library manager.
	/// </summary>
	[ReleasedInterface]
	public interface IManagedLibraryManager12 : IManagedLibraryManager11
	{
		/// <summary>
		/// Event for redirecting the saving of a compiled library: after a library was compiled, but before it is installed to the git repository.
		/// </summary>
		event EventHandler<CompiledLibrarySavingEventArgs> SavingCompiledLibrary;
	}

	/// <summary>
	/// Interface of the <see cref="IManagedLibraryManager"/>.
	/// </summary>
	[ReleasedInterface]
	public interface IManagedLibraryManager13 : IManagedLibraryManager12
	{
		/// <summary>
		/// Inserts an empty system repository by root folder.
		/// </summary>
		/// <param name="index">Index of the repository in the <see cref="IManagedLibraryManager.RepositoryCount">repository array</see>.</param>
		/// <param name="rootFolder">The users root folder.</param>
		/// <param name="name">The name of the repository.</param>
		/// <returns>
		/// The managed libarary repository.
		/// </returns>
		IManagedLibraryRepository InsertSystemRepository(int index, string rootFolder, string name);
	}

	/// <summary>
	/// Interface of the managed library manager.
	/// </summary>
	[ReleasedInterface]
	public interface IManagedLibraryManager14 : IManagedLibraryManager13
	{
		/// <summary>
		/// Inserts a empty virtual repository with the given name at the given index.
		/// </summary>
		/// <param name="index">The index of created repository.</param>
		/// <param name="name">The name of the repository.</param>
		/// <returns>
		/// The new virtual repository.
		/// </returns>
		IVirtualManagedLibraryRepository InsertVirtualRepository(int index, string name);

		/// <summary>
		/// Installs the given library into the given virtual <paramref name="repos"/>.
		/// </summary>
		/// <param name="repos">The repository where the library should be installed.</param>
		/// <param name="source">The source of the file which should be inserted in the repository.</param>
		/// <returns>The new installed library.</returns>
		IManagedLibrary InstallVirtualLibrary(IVirtualManagedLibraryRepository repos, IProjectSource source);
	}

	/// <summary>
	/// Interface of the managed library manger.
	/// </summary>
	[ReleasedInterface]
	public interface IManagedLibraryManager15 : IManagedLibraryManager14
	{
		/// <summary>
		/// Returns a collection of all registered repositories including also disabled ones.
		/// </summary>
		IRepositoryList AllRepositoriesIncludingDisabled { get; }

		/// <summary>
		/// Saves the primary project to the specified library path as compiled library.
		/// </summary>
		/// <param name="stPath">Library file path</param>
		/// <param name="stSignatureThumbprint">Signing certificate thumbbrint (may be null if no signing is desired)</param>
		/// <param name="stTimestampingServerUrl">URL to timesping service (may be null or empty if no timestamping is desired)</param>
		/// <remarks>The resulting library is signed using ChangeSafe (if <paramref name="stSignatureThumbprint"/> is specified). A repository consistency check is recommended after saving the library. Libraries are always saved in new format.</remarks>
		void SavePrimaryProjectAsCompiledLibrary(string stPath, string stSignatureThumbprint, string stTimestampingServerUrl);
	}

	/// <summary>
	/// Interface of the managed library manger.
	/// </summary>
	[ReleasedInterface]
	public interface IManagedLibraryManager16 : IManagedLibraryManager15
	{
		/// <summary>
		/// Returns the repository consistency checker.
		/// </summary>
		/// <returns>The checker</returns>
		IRepositoryConsistencyChecker GetRepositoryConsistencyChecker();
	}
}
