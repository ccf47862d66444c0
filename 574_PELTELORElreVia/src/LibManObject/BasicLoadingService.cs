/*
 * Loads every library referenced by a project's library manager objects, following each loaded
 * library into its own library project, and adds managed or placeholder libraries to a library
 * manager. LoadAllLibrariesForProject raises the before-event, runs the load inside one compound
 * undo action with a progress display, reports items that failed and are not optional, and raises
 * the after-event. The recursive load shares one LibraryLoadingContext, which holds the set of
 * visited project handles and the list of failures. LoadLibrary and LoadPlaceholderLibraryInternal
 * find or create the target library manager and modify it through GetObjectToModify and SetObject.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LanguageModel;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace PELTELOR.ElreVia.LibManObject
{
	/// <summary>
	/// The basic loading service that loads libraries without additional features, like cached dependendency loading etc.
	/// </summary>
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Major Code Smell", "S1200:Classes should not be coupled to too many other classes (Single Responsibility Principle)", Justification = "No further refactoring useful at the moment")]
	public class BasicLoadingService
	{
		/// <summary>
		/// Supplies the path-to-project-handle table, the resolution context, the before and after
		/// events, the language model provider and placeholder resolution used below.
		/// </summary>
		private readonly LibraryLoader _libraryLoader;

		public BasicLoadingService(LibraryLoader libraryLoader)
		{
			_libraryLoader = libraryLoader;
		}

		/// <summary>
		/// Returns the failure instead of throwing, so one bad item does not stop the others. For
		/// example, if an item loads and its file maps to project handle 7, project 7 is visited
		/// with the same root values, so its items are tagged with the outer root.
		/// </summary>
		private Exception LoadLibrary(LibraryLoadingContext llContext, ILibManItem lmi, int nRLMProjectHandle, Guid rlmObjectGuid, bool bRecursion)
		{
            try
            {
                // Only AbstractLibManItem carries the root fields; other item types are loaded
                // without them.
                if (lmi is AbstractLibManItem ali)
                {
                    ali.RootLibManProjectHandle = nRLMProjectHandle;
                    ali.RootLibManObjectGuid = rlmObjectGuid;
                }

                // A failed load is returned at once, so the code never recurses into a library
                // that did not load.
                Exception ex = lmi.TryLoad(llContext.LibraryResolutionContext);
                if (ex != null)
                    return ex;

                if (!bRecursion)
                    return null;

                // With no file reference the path stays null, and the item counts as loaded
                // without recursion.
                string stLibPath = lmi.FileReference?.GetAbsolutePath(false);
                stLibPath = Common.CanonicalizePath(stLibPath);
                if (stLibPath == null)
                    return null;

                // Maps the canonical library file path to the handle of its opened library
                // project, which is the next project to scan.
                int nLibHandle = _libraryLoader.LibrariesPerApplicationTable.GetProjectHandle(stLibPath);
                LoadAllLibraries(llContext, nLibHandle, nRLMProjectHandle, rlmObjectGuid);
            }
            catch (Exception ex)
            {
                // Any exception thrown here, including one from deeper recursion, becomes this
                // item's failure.
                return ex;
            }

            return null;
		}

		/// <summary>
		/// Creates the shared visited set and failure list, runs the recursion from the top project
		/// and returns the list, which is empty when everything loaded.
		/// </summary>
		private IList<UnavailableLibrary> LoadAllLibraries(ILibraryResolutionContext ctx, int nProjectHandle, bool bShowProgress)
		{
			// Used as a set: each key and its value are the same project handle.
			LDictionary<int, int> processedProjectHandles = new LDictionary<int, int>();
			LList<UnavailableLibrary> unavailableLibraries = new LList<UnavailableLibrary>();

			IProgressCallback pc = null;

			try
			{
				// Groups all changes made while loading into one undo step. The finally block ends
				// it even when loading throws.
				APEnvironment.ObjectMgr.GetUndoManager(nProjectHandle).BeginCompoundAction(String.Empty);

				if (bShowProgress)
				{
					pc = APEnvironment.Engine.StartLengthyOperation();
					Debug.Assert(pc != null);

					pc.Abortable = false;

					// The next task is to gain information on which libraries we need.
					pc.NextTask(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), nameof(Strings.SearchingDependencies)), -1, String.Empty);

					// Used only to size the progress task: libs.Count() steps, with one
					// TaskProgress per visited project.
					var libs = ManagedLibraryDependency.GetCachedDependencies(ctx, nProjectHandle);
					Debug.Assert(libs != null);

					// The next task is to load the libs or at least try to
					pc.NextTask(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), nameof(Strings.LoadingLibraries)), libs.Count(), string.Empty);
				}

				LibraryLoadingContext llContext = new LibraryLoadingContext(ctx, processedProjectHandles, unavailableLibraries, bShowProgress ? pc : null);
				// -1 and Guid.Empty mean "no root yet", so each top-level library manager object
				// becomes its own root.
				LoadAllLibraries(llContext, nProjectHandle, -1, Guid.Empty);
			}
			finally
			{
				APEnvironment.ObjectMgr.GetUndoManager(nProjectHandle).EndCompoundAction();

				if (pc != null)
				{
					pc.Finish();
				}
			}

			return unavailableLibraries;
		}

		private void LoadAllLibraries(LibraryLoadingContext llContext, int nProjectHandle, int nRootLibManProjectHandle, Guid rootLibManObjectGuid)
		{
			Debug.Assert(llContext.ProcessedProjectHandles != null);

			// No need to try to load libaries twice
			if (llContext.ProcessedProjectHandles.ContainsKey(nProjectHandle))
			{
				return;
			}
			// The handle is marked before its items are loaded, so libraries that reference each
			// other in a cycle stop after one visit.
			llContext.ProcessedProjectHandles.Add(nProjectHandle, nProjectHandle);

			IProject project = APEnvironment.Engine.Projects.GetProjectByHandle(nProjectHandle);
			Debug.Assert(project != null);
			llContext.ProgressCallback?.TaskProgress(project.Id);

			var libManObjectGuids = MetaObjectSearchingService.GetAllLibManObjects(nProjectHandle);
			Debug.Assert(libManObjectGuids != null);

			foreach (var guidLibManObject in libManObjectGuids)
			{
				int nLMORLMProjectHandle;
				Guid guidLMORLMObject;
				// At the top level each library manager object is its own root. Deeper down the
				// inherited root is kept, so a library found two levels below manager M in project
				// 1 still records project 1 and M.
				if (nRootLibManProjectHandle < 0 || rootLibManObjectGuid == Guid.Empty)
				{
					nLMORLMProjectHandle = nProjectHandle;
					guidLMORLMObject = guidLibManObject;
				}
				else
				{
					nLMORLMProjectHandle = nRootLibManProjectHandle;
					guidLMORLMObject = rootLibManObjectGuid;
				}
				IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, guidLibManObject);
				Debug.Assert(mo != null);
				ILibManObject lmo = mo.Object as ILibManObject;
				// Unknown objects are skipped before the assertion that the object is an
				// ILibManObject.
				if (mo.Object is IUnknownObject)
					continue;
				Debug.Assert(lmo != null);
				List<ILibManItem> lmiList = [];
				lmiList.AddRange(lmo.GetAllLibraries(false));

                List<ILibManItem> inheritedPoolLmiList = [];
                bool setSystemLibraryFlag = APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 12, 0);
                if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 8, 0))
                {
                    if (lmo is ILibManObject8 lmo8)
                    {
                        inheritedPoolLmiList.AddRange(lmo8.GetAllInheritedPoolLibraries(setSystemLibraryFlag));
                    }
                }

                foreach (var lmi in lmiList)
				{
					LoadSingleLibrary(llContext, nProjectHandle, guidLibManObject, nLMORLMProjectHandle, guidLMORLMObject, lmi, true);
				}

                foreach (var lmi in inheritedPoolLmiList)
                {
                    LoadSingleLibrary(llContext, nProjectHandle, guidLibManObject, nLMORLMProjectHandle, guidLMORLMObject, lmi, !setSystemLibraryFlag);
                }
            }
		}

		/// <summary>
		/// nProjectHandle and objectGuid identify where the item sits and are used for the failure
		/// record. The root values are passed on to LoadLibrary.
		/// </summary>
		private void LoadSingleLibrary(LibraryLoadingContext llContext, int nProjectHandle, Guid objectGuid, int nRLMProjectHandle, Guid rlmObjectGuid, ILibManItem lmi, bool bRecursion)
		{
			bool bOptional = ExtendedLibManItemAttributes.CreateFromItem(lmi).Optional;

			Exception ex = LoadLibrary(llContext, lmi, nRLMProjectHandle, rlmObjectGuid, bRecursion);

			// An optional item is checked again with IsOptional: an optional placeholder whose
			// ResolutionInfo is non-empty still counts as a failure.
			if (ex != null && bOptional)
                bOptional = IsOptional(lmi);

			if (ex != null && !bOptional)
			{
				UnavailableLibrary ul = new UnavailableLibrary(lmi.Name, ex, nProjectHandle, objectGuid, lmi.Id);
				llContext.UnavailableLibraries.Add(ul);
			}
		}

        /// <summary>
        /// Order: before-event, load, optional language model update, reports, after-event. The
        /// after-event is reached only when the earlier steps do not throw.
        /// </summary>
        internal void LoadAllLibrariesForProject(int nProjectHandle)
		{
			_libraryLoader.RaiseBeforeLoadingAllLibraries(nProjectHandle);

			ILibraryResolutionContext ctx = _libraryLoader.CreateResolutionContext();
			IList<UnavailableLibrary> alUnavailable = LoadAllLibraries(ctx, nProjectHandle, true);

			// The language models of all library managers are updated here only when background
			// loading is off.
			if (!LoadAndSaveOptionsHelper.EnableBackgroundLoading)
			{
				_libraryLoader.LanguageModelProvider.UpdateLanguageModelOfAllLibraryManagers();
			}

			if (alUnavailable != null && alUnavailable.Count > 0)
			{
				foreach (var ul in alUnavailable)
				{
					LibraryLoader.ReportUnavailableLibrary(ul);
				}

				// Despite its name, this holds message text. The warning is shown only when the
				// OEM customization supplies a non-empty value.
				string strFileName = string.Empty;

				// the message is only shown if the OEM customization provides one
				if (APEnvironment.Engine.OEMCustomization.HasValue("LibManObject", "OneOrMoreLibrariesFailedToLoadMessage"))
				{
					strFileName = APEnvironment.Engine.OEMCustomization.GetStringValue("LibManObject", "OneOrMoreLibrariesFailedToLoadMessage");
				}
				if (!string.IsNullOrEmpty(strFileName))
				{
					APEnvironment.MessageService.Warning(strFileName, @"OneOrMoreLibrariesFailedToLoad");
				}
			}

			_libraryLoader.RaiseAfterLoadingAllLibraries(nProjectHandle);
		}

		/// <summary>
		/// Adds a managed library by display name to the application's library manager, or to the
		/// top-level one when the GUID is empty. If the item already exists, only its
		/// LinkAllContent flag is updated.
		/// </summary>
		internal void LoadLibrary(string stDisplayName, int nProjectHandle, Guid applicationObjectGuid, ELoadLibraryParameters eLLParameters)
		{
			bool bLinkAllContent = (eLLParameters & ELoadLibraryParameters.LinkAllContent) != 0;

            // Get LibMan guid of application of existing one
            var lmoGuid = applicationObjectGuid == Guid.Empty
                            ? ProjectStructureHelper.GetTopLevelLibMan(nProjectHandle)
                            : ProjectStructureHelper.GetApplicationLibMan(nProjectHandle, applicationObjectGuid);
            if (lmoGuid == Guid.Empty)
			{
                // Creates a library manager object when the project or application has none yet.
                lmoGuid = ProjectStructureHelper.CreateAndAddNewLibManObjectToApp(nProjectHandle, applicationObjectGuid);
            }

			// Check if item is already inside objects libman
			var lmi = ProjectStructureHelper.FindLibraryInLibMan(nProjectHandle, lmoGuid, stDisplayName);
			if (lmi == null)
			{
				IManagedLibrary? mlLib = null;
				IManagedLibraryRepository? mlrRepository;

				mlLib = APEnvironment.ManagedLibraryMgr.FindLibrary(stDisplayName, out mlrRepository);

				// A library found in no repository throws ManagedLibraryNotInstalledException, so
				// nothing is added.
				if (mlLib == null)
				{
					Exception E = new ManagedLibraryNotInstalledException(stDisplayName);
					throw (E);
				}

				InsertLibraryToLibMan(stDisplayName, nProjectHandle, eLLParameters, lmoGuid, mlLib, bLinkAllContent);
			}
			else if (lmi is AbstractLibManItem && bLinkAllContent != ((AbstractLibManItem) lmi).LinkAllContent)
			{
				// Existing items are not reloaded. Items that are not AbstractLibManItem are left
				// unchanged.
				SetLinkAllContentFlag(nProjectHandle, lmoGuid, lmi, bLinkAllContent);
			}
		}

		/// <summary>
		/// Finds the item again by Id in the object obtained for modification and sets the flag
		/// there. SetObject runs in finally whenever the object was obtained.
		/// </summary>
		private static void SetLinkAllContentFlag(int nProjectHandle, Guid lmoGuid, ILibManItem lmi, bool bLinkAllContent)
		{
			IMetaObject mo = null;
			try
			{
				mo = APEnvironment.ObjectMgr.GetObjectToModify(nProjectHandle, lmoGuid);
				Debug.Assert(mo != null);
				ILibManObject lmo = mo.Object as ILibManObject;
				Debug.Assert(lmo != null);
				var lmiModified = lmo.Find(lmi.Id);
				((AbstractLibManItem) lmiModified).LinkAllContent = bLinkAllContent;
			}
			finally
			{
				if(mo is not null)
				{
					APEnvironment.ObjectMgr.SetObject(mo, true);
				}
			}
		}

		/// <summary>
		/// Creates the item by display name through ILibManObject2 when available, otherwise from
		/// the managed library, then sets its flags and adds it.
		/// </summary>
		private static void InsertLibraryToLibMan(string stDisplayName, int nProjectHandle, ELoadLibraryParameters eLLParameters, Guid lmoGuid, IManagedLibrary library, bool bLinkAllContent)
		{
			ILibManItem? lmi;
			IMetaObject mo = null;
			try
			{
				mo = APEnvironment.ObjectMgr.GetObjectToModify(nProjectHandle, lmoGuid);
				Debug.Assert(mo != null);
				ILibManObject lmo = mo.Object as ILibManObject;
				Debug.Assert(lmo != null);

				if (lmo is ILibManObject2 lmo2)
				{
					lmi = lmo2.CreateManagedLibManItem(stDisplayName, -1);
				}
                else
				{
					lmi = lmo.CreateManagedLibManItem(library);
				}
				if (lmi is AbstractLibManItem lmiAbstract)
				{
					lmiAbstract.SystemLibrary = ((eLLParameters & ELoadLibraryParameters.SystemLibrary) != 0);
					lmiAbstract.LinkAllContent = bLinkAllContent;
				}

				ProjectStructureHelper.AddLibManItemToLibManObject(lmi, lmo, eLLParameters);
			}
			finally
			{
                if (mo is not null)
                {
                    APEnvironment.ObjectMgr.SetObject(mo, true);

					// Check for potential placeholder libs that need to be resolved.
					if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 13, 0))
					{
						var newLib = ProjectStructureHelper.FindLibraryInLibMan(nProjectHandle, lmoGuid, stDisplayName);
						if (newLib is not null)
						{
							APEnvironment.UnboundPlaceholderService.ResolveUnboundPlaceholdersRecursively(nProjectHandle, lmoGuid, newLib);
						}
					}
				}
			}
		}

		/// <summary>
		/// Returns the display name of the placeholder's effective resolution. An existing resolved
		/// placeholder returns at once without changes. An existing unresolved one returns null and
		/// adds nothing. A new one is created, loaded and its resolution name returned, which may
		/// be null.
		/// </summary>
		internal string LoadPlaceholderLibraryInternal(string stPlaceholderName, string stDefaultResolution, int nProjectHandle, Guid applicationObjectGuid, 
			Guid resolverGuid, ELoadLibraryParameters eLLParameters)
		{
			bool bSystemLib = (eLLParameters & ELoadLibraryParameters.SystemLibrary) != 0;

            // Get LibMan guid of application or existing one
            var lmoGuid = applicationObjectGuid == Guid.Empty
                            ? ProjectStructureHelper.GetTopLevelLibMan(nProjectHandle)
                            : ProjectStructureHelper.GetApplicationLibMan(nProjectHandle, applicationObjectGuid);
            if (lmoGuid == Guid.Empty)
			{
                lmoGuid = ProjectStructureHelper.CreateAndAddNewLibManObjectToApp(nProjectHandle, applicationObjectGuid);
            }

			// create or set a placeholder library manager item
			IPlaceholderLibManItem lmi = FindPlaceholderLibraryInLibman(stPlaceholderName, nProjectHandle, resolverGuid, lmoGuid);
			if (lmi is not null && lmi.EffectiveResolution is not null)
				return lmi.EffectiveResolution.DisplayName;

			IMetaObject mo = null;
			if (lmi is null)
			{ // (current) not found -> add it
				try
				{
					mo = APEnvironment.ObjectMgr.GetObjectToModify(nProjectHandle, lmoGuid);
					Debug.Assert(mo != null);
					// The finally block below still runs ResolvePlaceholder after this throw,
					// because mo is already set.
					if (mo.Object is not ILibManObject3 lmo)
					{
						throw new NotSupportedException("This method requires ILibManObject3.");
					}

					lmi = lmo.CreatePlaceholderLibManItem(stPlaceholderName, stDefaultResolution, -1) as IPlaceholderLibManItem;
					if (lmi is not null)
					{
						// These setters can throw NotSupportedException before the item is added
						// to the library manager.
						SetItemResolverGuid(resolverGuid, lmi);
						SetItemSystemLibrary(bSystemLib, lmi);
						lmi.DefaultResolution = stDefaultResolution;
						ProjectStructureHelper.AddLibManItemToLibManObject(lmi, lmo, eLLParameters);

						// Loading happens after the item is added, and LinkAllContent is set after
						// TryLoad.
						LoadLibrary(eLLParameters, lmi);

						return lmi.EffectiveResolution?.DisplayName;
					}
				}
				finally
				{
					// Runs on every exit from the try, including the return above, and commits the
					// object when it was obtained.
					ResolvePlaceholder(stPlaceholderName, nProjectHandle, resolverGuid, mo, lmoGuid);
				}
			}

			return null;
		}

		/// <summary>
		/// Throws only when a system library is requested but the item cannot store the flag. A
		/// false value is ignored for such items.
		/// </summary>
		private static void SetItemSystemLibrary(bool bSystemLibrary, IPlaceholderLibManItem lmi)
		{
			if (lmi is IExtendedLibManItemAttributes2 lmia2)
			{
				lmia2.SystemLibrary = bSystemLibrary;
			}
			else if (bSystemLibrary)
			{
				throw new NotSupportedException("Adding a placeholder as system library requires at least IPlaceholderLibManItem2.");
			}
		}

		/// <summary>
		/// Guid.Empty is accepted for any item. Another GUID needs IPlaceholderLibManItem2.
		/// </summary>
		private static void SetItemResolverGuid(Guid resolverGuid, IPlaceholderLibManItem lmi)
		{
			if (lmi is IPlaceholderLibManItem2 lmi2)
			{
				lmi2.ResolverGuid = resolverGuid;
			}
			else if (resolverGuid != Guid.Empty)
			{
				throw new NotSupportedException("Specifying a resolver GUID requires at least IPlaceholderLibManItem2.");
			}
		}

		/// <summary>
		/// The result of TryLoad is ignored; failures show through a missing effective resolution.
		/// </summary>
		private static void LoadLibrary(ELoadLibraryParameters eLLParameters, IPlaceholderLibManItem lmi)
		{
			lmi.TryLoad();
			if (lmi is AbstractLibManItem lmiAbstract)
			{
				lmiAbstract.LinkAllContent = (eLLParameters & ELoadLibraryParameters.LinkAllContent) != 0;
			}
		}

		private void ResolvePlaceholder(string stPlaceholderName, int nProjectHandle, Guid resolverGuid, IMetaObject mo, Guid lmoGuid)
		{
			if (mo is not null)
			{
				APEnvironment.ObjectMgr.SetObject(mo, true);

				if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 12, 0))
				{
					var newLib = Common.FindPlaceholderLibraryInLibMan(nProjectHandle, lmoGuid, stPlaceholderName, resolverGuid);
					if (newLib is not null)
					{
						_libraryLoader.ResolveUnboundPlaceholdersRecursively(nProjectHandle, lmoGuid, newLib);
					}
				}
			}
		}

		private static IPlaceholderLibManItem FindPlaceholderLibraryInLibman(string stPlaceholderName, int nProjectHandle, Guid resolverGuid, Guid lmoGuid)
		{
			IPlaceholderLibManItem lmi = Common.FindPlaceholderLibraryInLibMan(nProjectHandle, lmoGuid, stPlaceholderName, resolverGuid);
			if (lmi is not null)
			{
				// Loading before returning lets the caller read the current EffectiveResolution.
				lmi.TryLoad();
			}
			return lmi;
		}

        /// <summary>
        /// special handling for optional attribute:
        /// A placeholder with optional flag and no resolution should be regarded as having no problems
        /// </summary>
        internal static bool IsOptional(ILibManItem lmi)
        {
            // check if the library manager item knows the optional flag
            if (!ExtendedLibManItemAttributes.CreateFromItem(lmi).Optional)
                return false;
            // check if the library itself knows the optional flag;
            // we do not use the extended attribues for placeholders since the resolution may have changed without LibMan knowing about it
            return lmi is not IPlaceholderLibManItem4 placeholder || string.IsNullOrEmpty(placeholder.ResolutionInfo);
        }

        /// <summary>
        /// Carries the state of one load run through the recursion. The dictionary and list are the
        /// instances created by the outer LoadAllLibraries, so additions made at any depth reach
        /// its result. ProgressCallback is null when no progress is shown.
        /// </summary>
        private sealed class LibraryLoadingContext
		{
			internal LibraryLoadingContext(ILibraryResolutionContext libraryResolutionContext, IDictionary<int, int> processedProjectHandles, IList<UnavailableLibrary> unavailableLibraries, IProgressCallback progressCallback)
			{
				LibraryResolutionContext = libraryResolutionContext;
				ProcessedProjectHandles = processedProjectHandles;
				UnavailableLibraries = unavailableLibraries;
				ProgressCallback = progressCallback;
			}

			internal ILibraryResolutionContext LibraryResolutionContext { get; }
			internal IDictionary<int, int> ProcessedProjectHandles { get; }
			internal IList<UnavailableLibrary> UnavailableLibraries { get; }
			internal IProgressCallback ProgressCallback { get; }
		}
	}
}
