/*
 * Most members of ManagedLibraryManager forward to one shared UnderlyingManagedLibraryManager held
 * in the static Singleton property. That object is created once per process, and the static
 * constructor moves blacklisted libraries into quarantine before any instance exists. Each
 * instance subscribes to the singleton's Installed and Uninstalled events and raises its own
 * events with itself as sender. SavingCompiledLibrary is different: its handlers are attached to
 * the singleton directly. The class does some work of its own: it checks a container library and
 * looks for namespace conflicts in the primary project, and it classifies file paths by their
 * library extensions.
 */
namespace PELTELOR.ElreVia.LibManObject {
	using System;
	using System.Diagnostics.CodeAnalysis;
	using System.Linq;
	using System.IO;
	using System.Reflection;
	using System.Security;
	using System.Security.Cryptography;
	using System.Collections;
	using System.Collections.Generic;

	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Core.LanguageModel;
	using PELTELOR.ElreVia.Core.Messages;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.ProjectInfoObject;

	using FileAttributes = System.IO.FileAttributes;

	[TypeGuid("{2846AD45-4AB1-4511-8FB7-FA0376C588D6}")]
	[SuppressMessage("Major Code Smell", "S1200:Classes should not be coupled to too many other classes (Single Responsibility Principle)", Justification = "Class cannot be divided into subclasses because of released interfaces")]
	public class ManagedLibraryManager
		: IManagedLibraryManager16
		, IContainerLibraryChecker
		, INamespaceConflictChecker
		, IManagedLibraryManager4
		, ICompiledLibraryCreator2
	{
		// IMPORTANT: magic array must not be changed

		internal static readonly byte[]
			ARCHIVE_EMBEDDED_SIGNATURE_MAGIC =
			new Guid("{A7D5A610-EF6B-4DA0-B4DE-2C309FBC0BC5}").ToByteArray();

		internal const string LM_AUX_NAME = "__languagemodel.auxiliary";

		internal const string LM_AUX_WO_PARSETREE_NAME =
			"__languagemodel2.auxiliary";

		internal const string LM_PARSETREE_AUX_EXT = ".ilm.auxiliary";

		/// <summary>
		/// Extensions are stored without the leading dot, because the path checks below add "."
		/// before comparing.
		/// </summary>
		internal const string FEXT_SOURCE_LIB = "library";

		internal const string FEXT_COMPILED_LIB = "compiled-library";
		internal const string FEXT_COMPILED_LIB_GE33 = "compiled-library-ge33";
		internal const string FEXT_COMPILED_LIB_V3 = "compiled-library-v3";

		/// <summary>
		/// The path checks here only test whether an extension is in this array, so the order of
		/// the entries has no effect on them.
		/// </summary>
		internal static readonly string[] COMPILED_LIB_EXTENSIONS = {
			FEXT_COMPILED_LIB_V3,
			FEXT_COMPILED_LIB_GE33,
			FEXT_COMPILED_LIB
		};

		/// <summary>
		/// The compiled extensions plus the source-library extension; StaticIsLibraryPath uses this
		/// array, so a source library also counts as a library path.
		/// </summary>
		internal static readonly string[] ALL_LIB_EXTENSIONS = {
			FEXT_COMPILED_LIB_V3, FEXT_COMPILED_LIB_GE33, FEXT_COMPILED_LIB,
			FEXT_SOURCE_LIB
		};

		/// <summary>
		///  Only for internal use by LibMan plugin.
		/// </summary>
		internal static UnderlyingManagedLibraryManager Singleton { get; } =
			new UnderlyingManagedLibraryManager();

		/// <summary>
		/// Runs once, before the type is first used. Static initializers run before the static
		/// constructor body, so Singleton already exists here. No progress callback is passed to
		/// the quarantine step.
		/// </summary>
		static ManagedLibraryManager()
		{
			Singleton.MoveBlacklistLibrariesIntoQuarantine(null);
		}

		/// <summary>
		/// Each instance relays the singleton's install and uninstall notifications through
		/// HandleInstalled and HandleUninstalled, which call the protected virtual On* methods.
		/// </summary>
		public ManagedLibraryManager()
		{
			Singleton.Installed += HandleInstalled;
			Singleton.Uninstalled += HandleUninstalled;
		}

		#region IManagedLibraryManager Members

		/// <summary>
		/// The save, strong-name and mapping members below only delegate to the singleton, with
		/// their arguments unchanged.
		/// </summary>
		public void SavePrimaryProjectAsCompiledLibrary(string stPath, Profile profile, IArchiveReporter reporter)
		{
			Singleton.SavePrimaryProjectAsCompiledLibrary(stPath, profile, reporter);
		}

		public void SavePrimaryProjectAsCompiledLibrary(string stPath, Profile profile, IArchiveReporter reporter, RSA strongName)
		{
			Singleton.SavePrimaryProjectAsCompiledLibrary(stPath, profile, reporter, strongName);
		}

		public void CreateStrongNameFile(string path)
		{
			Singleton.CreateStrongNameFile(path);
		}

		public RSA LoadStrongNameFile(string path)
		{
			return Singleton.LoadStrongNameFile(path);
		}

#pragma warning disable CA1033
		/// <inheritdoc />
		public string GetPublicKeyToken(RSA strongName)
		{
			return Singleton.GetPublicKeyToken(strongName);
		}

		public void SavePrimaryProjectAsCompiledLibraryInLegacyFormat(string stPath)
		{
			Singleton.SavePrimaryProjectAsCompiledLibraryInLegacyFormat(stPath);
		}

		public void SavePrimaryProjectAsCompiledLibrary(string stPath)
		{
			Singleton.SavePrimaryProjectAsCompiledLibrary(stPath);
		}

		public void SavePrimaryProjectAsCompiledLibrary(
			string stPath,
			string stSignatureThumbprint,
			string stTimestampingServerUrl)
		{
			Singleton.SavePrimaryProjectAsCompiledLibrary(
				stPath,
				stSignatureThumbprint,
				stTimestampingServerUrl);
		}

		public string[] GetLibraryMappingSources()
		{
			return Singleton.GetLibraryMappingSources();
		}

		public bool GetLibraryMappingTarget(string stMappingSource,
			out string stMappingTarget)
		{
			return Singleton.GetLibraryMappingTarget(
				stMappingSource, out stMappingTarget);
		}

		public void SetLibraryMappingTarget(string stMappingSource,
			string stMappingTarget)
		{
			Singleton.SetLibraryMappingTarget(stMappingSource,
				stMappingTarget);
		}

		public void RemoveLibraryMappingTarget(string stMappingSource)
		{
			Singleton.RemoveLibraryMappingTarget(stMappingSource);
		}

		public ILibraryCategory GetLibraryCategory(Guid categoryId)
		{
			return Singleton.GetLibraryCategory(categoryId);
		}

		public ILibraryCategory[] GetAllLibraryCategories(bool bTopLevelOnly)
		{
			return Singleton.GetAllLibraryCategories(bTopLevelOnly);
		}

		#endregion
		#region IManagedLibraryManager2 Members

		/// <summary>
		/// Repository, library lookup and consistency members delegate to the singleton, so every
		/// instance sees the same repositories and libraries.
		/// </summary>
		public int RepositoryCount
		{
			get
			{
				return Singleton.RepositoryCount;
			}
		}

		public IManagedLibraryRepository GetRepository(int nIndex)
		{
			return Singleton.GetRepository(nIndex);
		}

		public IManagedLibraryRepository[] GetAllRepositories()
		{
			return Singleton.GetAllRepositories();
		}

		public int FindRepository(IManagedLibraryRepository repos)
		{
			return Singleton.FindRepository(repos);
		}

		public IManagedLibraryRepository InsertRepository(int nIndex, string stRootFolder, string stName)
		{
			return Singleton.InsertRepository(nIndex, stRootFolder, stName);
		}

		public void InsertRepository(int nIndex, IManagedLibraryRepository repos)
		{
			Singleton.InsertRepository(nIndex, repos);
		}

		public IManagedLibraryRepository InsertSystemRepository(int nIndex, string stRootFolder, string stName)
		{
			return Singleton.InsertSystemRepository(nIndex, stRootFolder, stName);
		}

		public IVirtualManagedLibraryRepository InsertVirtualRepository(int nIndex, string stName)
		{
			return Singleton.InsertVirtualRepository(nIndex, stName);
		}

		public void RemoveRepository(IManagedLibraryRepository repos, bool bDestroy)
		{
			Singleton.RemoveRepository(repos, bDestroy);
		}

		public void MoveRepository(IManagedLibraryRepository repos,
			int nNewIndex)
		{
			Singleton.MoveRepository(repos, nNewIndex);
		}

		public int GetLibraryCount(IManagedLibraryRepository repos)
		{
			return Singleton.GetLibraryCount(repos);
		}

		public IManagedLibrary GetLibrary(IManagedLibraryRepository repos,
			string stDisplayName)
		{
			return Singleton.GetLibrary(repos, stDisplayName);
		}

		public IManagedLibrary[] GetAllLibraries(
			IManagedLibraryRepository repos)
		{
			return Singleton.GetAllLibraries(repos);
		}

		public IManagedLibrary InstallLibrary(IManagedLibraryRepository repos,
			string stPath, bool bOverwrite)
		{
			return Singleton.InstallLibrary(repos, stPath, bOverwrite);
		}

		public IManagedLibrary InstallLibrary(
			IManagedLibraryRepository repos,
			string stPath,
			QueryOverwriteDelegate queryOverwrite)
		{
			return Singleton.InstallLibrary(repos, stPath, queryOverwrite);
		}

		public IManagedLibrary InstallVirtualLibrary(IVirtualManagedLibraryRepository repos, IProjectSource source)
		{
			return Singleton.InstallVirtualLibrary(repos, source);
		}

		public void UninstallLibrary(IManagedLibraryRepository repos,
			IManagedLibrary managedLibrary)
		{
			Singleton.UninstallLibrary(repos, managedLibrary);
		}

		public IManagedLibrary FindLibrary(string stDisplayName,
			out IManagedLibraryRepository repos)
		{
			return Singleton.FindLibrary(stDisplayName, out repos);
		}

		public IManagedLibrary FindLibrary(
			ILibraryResolutionContext ctx,
			string displayName,
			out IManagedLibraryRepository repos)
		{
			return Singleton.FindLibrary(ctx, displayName, out repos);
		}

		public IManagedLibrary[] GetAllLibraries(
			bool bExcludeShadowedLibs)
		{
			return Singleton.GetAllLibraries(bExcludeShadowedLibs);
		}

		public string GetFilePath(IManagedLibrary managedLibrary)
		{
			return Singleton.GetFilePath(managedLibrary);
		}

		public string GetFilePath(
			IManagedLibrary managedLibrary, bool compiled)
		{
			return Singleton.GetFilePath(managedLibrary, compiled);
		}

		public bool CheckConsistency(
			IManagedLibraryRepository repos, out string[] messages)
		{
			return Singleton.CheckConsistency(repos, out messages);
		}

		public bool CheckConsistency(
			string stRootFolder, out string[] messages)
		{
			return Singleton.CheckConsistency(stRootFolder, out messages);
		}

		public ILibraryProfileManager LibraryProfileMgr =>
			Singleton.LibraryProfileMgr;

		#endregion
		#region IManagedLibraryManager3 Members

		public ILibraryBrowser GetLibraryBrowser(IProgressCallback callback)
		{
			return Singleton.GetLibraryBrowser(callback);
		}

		public ILibraryBrowser GetLibraryBrowser(
			IProgressCallback callback, bool newestVersionsOnly)
		{
			return Singleton.GetLibraryBrowser(callback, newestVersionsOnly);
		}

		public string[] MoveBlacklistLibrariesIntoQuarantine(
			IProgressCallback callback)
		{
			return Singleton.MoveBlacklistLibrariesIntoQuarantine(callback);
		}

		#endregion
		#region IManagedLibraryManager5 Members
		/// <summary>
		/// These events are raised only from the singleton's events, through HandleInstalled and
		/// HandleUninstalled, with this instance as sender.
		/// </summary>
		public event EventHandler<GlobalManagedLibraryEventArgs> Installed;
		public event EventHandler<GlobalManagedLibraryEventArgs> Uninstalled;

		#endregion

		/// <summary>
		/// Compound operations are tracked by the singleton for each repository, so begin and end
		/// calls may come through different instances.
		/// </summary>
		public void BeginCompoundOperation(IManagedLibraryRepository repos)
		{
			Singleton.BeginCompoundOperation(repos);
		}

		public void EndCompoundOperation(IManagedLibraryRepository repos)
		{
			Singleton.EndCompoundOperation(repos);
		}

		public bool IsInCompoundOperation(IManagedLibraryRepository repos)
		{
			return Singleton.IsInCompoundOperation(repos);
		}

		/// <summary>
		/// Subclasses can override this to act on or filter a notification before this instance's
		/// subscribers see it.
		/// </summary>
		protected virtual void OnInstalled(GlobalManagedLibraryEventArgs e)
		{
			if (Installed != null)
				Installed(this, e);
		}

		protected virtual void OnUninstalled(GlobalManagedLibraryEventArgs e)
		{
			if (Uninstalled != null)
				Uninstalled(this, e);
		}

		void HandleInstalled(object sender, GlobalManagedLibraryEventArgs e)
		{
			OnInstalled(e);
		}

		void HandleUninstalled(object sender, GlobalManagedLibraryEventArgs e)
		{
			OnUninstalled(e);
		}

		#region IManagedLibraryManager8 Members

		public ILibraryResolutionContext CreateResolutionContext()
		{
			return Singleton.CreateResolutionContext();
		}

		#endregion
		#region IManagedLibraryManager10 Members

		public ILibraryDocumentationProvider DocumentationProvider =>
			Singleton.DocumentationProvider;

		#endregion

		#region IManagedLibraryManager11 Members

		public IRepositoryList AllRepositoriesIncludingDisabled =>
			Singleton.AllRepositoriesIncludingDisabled;

		#endregion

		#region IManagedLibraryManager15 Members

		/// <summary>
		/// The add and remove accessors attach handlers straight to the singleton's event, so this
		/// instance never raises SavingCompiledLibrary itself.
		/// </summary>
		public event EventHandler<CompiledLibrarySavingEventArgs>
			SavingCompiledLibrary
		{
			add { Singleton.SavingCompiledLibrary += value; }
			remove { Singleton.SavingCompiledLibrary -= value; }
		}

		#endregion

		/// <summary>
		/// Type GUID of an object looked up in the primary project; CheckContainerLibrary reads
		/// that object as an IProjectInfoObject to find the container flag.
		/// </summary>
		static readonly Guid ParameterListObjectGuid = new Guid(
			"{11C0FC3A-9BCF-4dd8-AC38-EFB93363E521}");

		#region IContainerLibraryChecker Members

		/// <summary>
		/// Returns null in all of these cases: bCheckAllPoolObjects is false, the primary project
		/// is not a library, the object is absent, the key is missing, or the value is not a true
		/// bool. Otherwise the result of CheckForContainerLibrary is returned, which is also null
		/// when no issues are found. Callers therefore get null, not an empty sequence, when
		/// nothing is wrong.
		/// </summary>
		public IEnumerable<IContainerLibIssue> CheckContainerLibrary(
			bool bCheckAllPoolObjects,
			ILMCompiledApplicationSet cas)
		{
			if (bCheckAllPoolObjects)
			{
				bool isLibrary = Common.IsLibraryProject(APEnvironment.Engine.Projects.PrimaryProject);
			
				if (isLibrary && APEnvironment.ObjectMgr.ExistsObject(APEnvironment.Engine.Projects.PrimaryProject.Handle, ParameterListObjectGuid))
				{
					IProjectInfoObject library = ((PELTELOR.ElreVia.ProjectInfoObject.IProjectInfoObject)
						APEnvironment.ObjectMgr.GetObjectToRead(
							APEnvironment.Engine.Projects.PrimaryProject.Handle, ParameterListObjectGuid).Object);

					if (library.ContainsValue("IsContainerLibrary"))
					{
						var value = library.GetValue("IsContainerLibrary");
#pragma warning disable CA1062
						// Only a boxed bool that is true enables the check; any other stored
						// value, such as the string "true", leaves the check off.
						if (value is bool && (bool)value)
#pragma warning restore CA1062
						{
							return CheckForContainerLibrary(cas);
						}
					}
				}
			}
			return null;
		}

		#endregion

		#region INamespaceConflictChecker Members
		/// <summary>
		/// Scans every library-manager object in the primary project, nested ones included, over
		/// all of their libraries. A library matches when its namespace equals stNamespace after
		/// invariant lowercasing, so "Util" and "UTIL" conflict. Each match becomes an Error issue;
		/// if no library matches, the method returns null.
		/// </summary>
		public IEnumerable<INamespaceConflictIssue> CheckConflictingNamespace(
			string stNamespace)
		{
			var result = new List<INamespaceConflictIssue>();
			var lmBuilder = (ILanguageModelBuilder11)null;

			int nProject = APEnvironment.Engine.Projects.PrimaryProject.Handle;
			foreach (var guid in APEnvironment.ObjectMgr.GetAllObjects(nProject))
			{
				var mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProject, guid);
				if (typeof(ILibManObject).IsAssignableFrom(mos.ObjectType))
				{
					var libMan = (ILibManObject)APEnvironment.ObjectMgr.GetObjectToRead(nProject, guid).Object;
					foreach (ILibManItem li in libMan.GetAllLibraries(true))
					{
						// stNamespace is lowercased for each comparison, so a null stNamespace
						// throws as soon as any library is compared.
						if (li.Namespace.ToLowerInvariant()
							== stNamespace.ToLowerInvariant())
						{
							// The builder is created lazily, only for the first match, and then
							// reused. If the created builder is not an ILanguageModelBuilder11,
							// the issues carry a null source position.
							if (lmBuilder == null)
							{
								lmBuilder = APEnvironment.LMServiceProvider.CreatorService.CreateLanguageModelBuilder() as ILanguageModelBuilder11;
							}

							var sp = lmBuilder != null
								? lmBuilder.CreateSourcePosition(nProject, guid, li.Id, 0, 1)
								: null;
							// For a placeholder with an effective resolution, the issue names the
							// resolved library's display name; otherwise it names the item's own
							// Name.
							var pli = li as IPlaceholderLibManItem;
							var r = pli != null ? pli.EffectiveResolution : null;
							var resolved = r != null ? r.DisplayName : li.Name;
							result.Add(new NamespaceConflictIssue(sp, Severity.Error, stNamespace, resolved));
						}
					}
				}
			}
			return result.Count == 0
							   ? null
							   : result;
		}
		#endregion


		/// <summary>
		/// Makes two passes and gathers the issues of both, returning null when there are none. The
		/// first pass flags each compiled signature that belongs to the project itself: it is not
		/// marked as coming from a library, has no library path, and its object exists in the
		/// primary project. The second pass flags each library in the top-level library manager
		/// that does not publish its symbols in the container. Every issue has Error severity.
		/// </summary>
		private static IEnumerable<IContainerLibIssue> CheckForContainerLibrary(ILMCompiledApplicationSet cas)
		{
			var result = new List<IContainerLibIssue>();

			var lmBuilder = (ILanguageModelBuilder11)null;

			foreach (ISignature sig in cas.AllSignaturesFlat)
			{
				if (!sig.GetFlag(SignatureFlag.IsFromLibrary) &&
					String.IsNullOrEmpty(sig.LibraryPath) &&
					APEnvironment.ObjectMgr.ExistsObject(APEnvironment.Engine.Projects.PrimaryProject.Handle, sig.ObjectGuid))
				{
					if (lmBuilder == null)
					{
						lmBuilder = APEnvironment.LMServiceProvider.CreatorService.CreateLanguageModelBuilder() as ILanguageModelBuilder11;
					}

					// The position points at the signature's own object, with zero for the
					// remaining arguments.
					var sp = lmBuilder != null
						? lmBuilder.CreateSourcePosition(
							APEnvironment.Engine.Projects.PrimaryProject.Handle,
							sig.ObjectGuid, 0, 0, 0)
						: null;
					result.Add(new NotAllowedSignatureInContainerLibIssue(sp, Severity.Error, sig));
				}
			}

			// Despite its name, this variable holds the GUID of the top-level library-manager
			// object, or Guid.Empty when there is none.
			var poolProfilePath = GetPoolLibMan(APEnvironment.Engine.Projects.PrimaryProject.Handle);
			if (poolProfilePath != Guid.Empty)
			{
				var poolLib =
					(ILibManObject)
						APEnvironment.ObjectMgr.GetObjectToRead(
							APEnvironment.Engine.Projects.PrimaryProject.Handle, poolProfilePath).Object;

				foreach (ILibManItem lib in poolLib)
				{
					var extAttributes = lib as IExtendedLibManItemAttributes2;
					// A library whose item does not implement IExtendedLibManItemAttributes2 is
					// flagged as well, because it cannot declare PublishSymbolsInContainer.
					if (extAttributes == null || !extAttributes.PublishSymbolsInContainer)
					{
						if (lmBuilder == null)
						{
							lmBuilder =
								APEnvironment.LMServiceProvider.CreatorService.CreateLanguageModelBuilder() as
									ILanguageModelBuilder11;
						}

						// The position points at the library-manager object itself, not at the
						// individual library.
						var sp = lmBuilder != null
							? lmBuilder.CreateSourcePosition(
								APEnvironment.Engine.Projects.PrimaryProject.Handle, poolProfilePath, 0, 0, 0)
							: null;
						result.Add(new MissingPublishSymbolsInContainerIssue(sp, Severity.Error, lib.ToString()));
					}
				}
			}

			if (result.Count != 0)
			{
				return result;
			}
			return null;
		}

		/// <summary>
		/// Returns the first library-manager object whose parent GUID is empty, in the order
		/// GetAllObjects yields them. If several qualify, only that first one is checked; if none
		/// qualify, Guid.Empty is returned.
		/// </summary>
		private static Guid GetPoolLibMan(int nProjectHandle)
		{
			foreach (Guid guid in APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle))
			{
				var mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guid);
				if (typeof(ILibManObject).IsAssignableFrom(mos.ObjectType) && mos.ParentObjectGuid == Guid.Empty)
				{
					return guid;
				}
			}
			return Guid.Empty;
		}

		#region ICreateLibrary Members

		public string GetCompiledLibraryFileExtension(int nProjectHandle)
		{
			return Singleton.GetCompiledLibraryFileExtension(nProjectHandle);
		}

		public IEnumerable<ICompiledLibraryFormat> GetCompiledLibraryFormats(int nProjectHandle, out ICompiledLibraryFormat defaultFormat)
		{
			return Singleton.GetCompiledLibraryFormats(nProjectHandle, out defaultFormat);
		}

		#endregion

		/// <summary>
		/// Calls the static check on the underlying manager, passing null as its second argument.
		/// </summary>
		public bool IsSignedCompiledLibraryInNewFormat(int nProjectHandle)
		{
			return UnderlyingManagedLibraryManager.IsSignedCompiledLibraryInNewFormat(nProjectHandle, null);
		}

		/// <summary>
		/// Path.GetExtension returns only the final segment, including its dot, so
		/// "a.b.compiled-library-v3" gives ".compiled-library-v3" and matches. The comparison
		/// ignores case, so ".Compiled-Library" matches too. A path with no extension gives an
		/// empty string, which matches nothing.
		/// </summary>
		internal static bool StaticIsCompiledLibraryPath(string path)
		{
			string pathExt = Path.GetExtension(path);
			return COMPILED_LIB_EXTENSIONS.Any(
				ext =>
					string.Equals(pathExt, "." + ext, StringComparison.OrdinalIgnoreCase));
		}

		/// <summary>
		/// Works like StaticIsCompiledLibraryPath but also accepts ".library"; for example,
		/// "Util.library" is a library path but not a compiled library path.
		/// </summary>
		internal static bool StaticIsLibraryPath(string path)
		{
			string pathExt = Path.GetExtension(path);
			return ALL_LIB_EXTENSIONS.Any(
				ext =>
					string.Equals(pathExt, "." + ext, StringComparison.OrdinalIgnoreCase));
		}

		#region IManagedLibraryManager16

		/// <summary>
		/// A compiled library is known by its file name; any other file has no valid id.
		/// </summary>
		public CompiledLibId GetCompiledLibId(string path)
		{
			// For example, "libs\Util.compiled-library" gives an id of "Util". A source library or
			// any other file gets default(CompiledLibId).
			return StaticIsCompiledLibraryPath(path) ? new CompiledLibId(System.IO.Path.GetFileNameWithoutExtension(path)) : default(CompiledLibId);
		}

		public bool IsCompiledLibraryPath(string path)
		{
			return StaticIsCompiledLibraryPath(path);
		}

		public bool IsLibraryPath(string path)
		{
			return StaticIsLibraryPath(path);
		}

		/// <summary>
		/// The consistency checker comes from the singleton, like the CheckConsistency overloads
		/// above.
		/// </summary>
		public IRepositoryConsistencyChecker GetRepositoryConsistencyChecker()
		{
			return Singleton.GetRepositoryConsistencyChecker();
		}

		#endregion IManagedLibraryManager16
	}
}
