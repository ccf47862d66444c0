/*
 * Resolves library placeholders from the visualization profile: the active profile when a primary
 * project is open, otherwise the newest profile, with the active extensions searched after it.
 * Before any lookup, a per-project cache is asked whether the project uses the integrated
 * visualization. If it does, and neither the profile nor an extension asks for libraries to be
 * loaded into the project, resolution returns an empty string so no library is pulled in.
 * Object-manager events for visualization client and visual manager objects, and changes of the
 * active profile or extensions, invalidate that cache. A primary-project switch drops the old
 * project's cache entry.
 */
using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Core.LanguageModel;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.ProjectInfoObject;
using System.Diagnostics;
using System.IO;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.VisuElementToolkit;

namespace PELTELOR.ElreVia.VisualElemRepository.Profiles
{
	/// <summary>
	/// This is an implementation of ILibraryPlaceholderResolution3 that uses the active visualization
	/// profile and its active extensions to determine the resolution of a library placeholder.
	/// If there is no primary project, the newest profile is used instead of the active one.
	/// </summary>
	class VisuActiveProfileResolver : ILibraryPlaceholderResolution3
	{
		/// <summary>
		/// One cache per project handle. GetOrCreateCache creates entries lazily, including when a
		/// project is only being invalidated, and OnBeforePrimaryProjectSwitched is the one place
		/// that removes them.
		/// </summary>
		Dictionary<int, VisualizationModeCache> _dictVisuModeCaches = new Dictionary<int, VisualizationModeCache>();

		/// <summary>
		/// Subscribes to object add, modify and remove events and to the primary-project switch, so
		/// that cached visualization modes are invalidated or dropped as projects change.
		/// </summary>
		internal VisuActiveProfileResolver()
		{
			APEnvironment.ObjectMgr.ObjectAdding += new ObjectAddingEventHandler(OnObjectAdding);
			APEnvironment.ObjectMgr.ObjectModifying += new ObjectEventHandler(OnObjectModifying);
			APEnvironment.ObjectMgr.ObjectRemoving += new ObjectCancelEventHandler(OnObjectRemoving);
			APEnvironment.Engine.Projects.BeforePrimaryProjectSwitched += new PrimaryProjectSwitchedEventHandler(OnBeforePrimaryProjectSwitched);
		}

		void OnBeforePrimaryProjectSwitched(IProject oldProject, IProject newProject)
		{
			if (oldProject != null)
			{
				// Removing the entry means the old handle starts from a fresh cache if it is seen
				// again, rather than from results computed for the previous session.
				_dictVisuModeCaches.Remove(oldProject.Handle);
			}
		}

		void OnObjectModifying(object sender, ObjectEventArgs e)
		{
			// The event arguments carry only a handle and a guid, so the stub is fetched to learn
			// the object's type.
			IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);
			// Changes to a visualization client object always invalidate. Changes to a visual
			// manager object invalidate only when the compiler version is at least 3.5.10.0.
			if (typeof(IVisualizationClientObject).IsAssignableFrom(mos.ObjectType))
			{
				InvalidateCache(e.ProjectHandle);
			}
			// Don't remove the following else if block! We need the known behaviour, that the Application visu overrides the task visu in all cases where the compiler version supports it!
			else if (typeof(IVisualManagerObject).IsAssignableFrom(mos.ObjectType) &&
				APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 10, 0))
			{
				InvalidateCache(e.ProjectHandle);
			}
		}

		void OnObjectRemoving(object sender, ObjectCancelEventArgs e)
		{
			// Applies the same type and compiler-version filter as OnObjectModifying.
			if (e == null)
			{
				throw new ArgumentNullException("e");
			}
			IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);
			Debug.Assert(mos != null);
			if (typeof(IVisualizationClientObject).IsAssignableFrom(mos.ObjectType))
			{
				InvalidateCache(e.ProjectHandle);
			}
			// Don't remove the following else if block! We need the known behaviour, that the Application visu overrides the task visu in all cases where the compiler version supports it!
			else if (typeof(IVisualManagerObject).IsAssignableFrom(mos.ObjectType) &&
				APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 10, 0))
			{
				InvalidateCache(e.ProjectHandle);
			}
		}

		void OnObjectAdding(object sender, ObjectAddingEventArgs e)
		{
			// Adding passes the object itself, so its type is tested directly. Unlike modify and
			// remove, a visual manager object invalidates here regardless of compiler version.
			if (e.Object != null)
			{
				if (e.Object is IVisualizationClientObject || e.Object is IVisualManagerObject)
				{
					InvalidateCache(e.ProjectHandle);
				}
			}
		}

		/// <summary>
		/// Returns the stored cache for the handle or creates and registers a new one. Constructing
		/// a cache also subscribes it to the profile manager's change events.
		/// </summary>
		VisualizationModeCache GetOrCreateCache(int iProjectHandle)
		{
			VisualizationModeCache ret;
			if (_dictVisuModeCaches.TryGetValue(iProjectHandle, out ret))
				return ret;
			ret = new VisualizationModeCache(iProjectHandle);
			_dictVisuModeCaches.Add(iProjectHandle, ret);
			return ret;
		}

		/// <summary>
		/// For a handle with no cache yet, this creates one first, so after the call an invalid
		/// cache always exists for that handle.
		/// </summary>
		void InvalidateCache(int iProjectHandle)
		{
			VisualizationModeCache vmc = GetOrCreateCache(iProjectHandle);
			Debug.Assert(vmc != null);
			vmc.Invalidate();
		}

		#region ILibraryPlaceholderResolution2 Members
		/// <summary>
		/// Short form: no application object and no redirection. The resolution info and the
		/// redirection flag are discarded.
		/// </summary>
		public string ResolvePlaceholder(ITargetSettings tarset, string stPlaceholderName,
			string stDefaultLibrary, out string stDefaultNamespace)
		{
			string stResolutionInfo;
			bool bHasBeenRedirected;
			return ResolvePlaceholder(tarset, Guid.Empty, stPlaceholderName,
				stDefaultLibrary, false, out stDefaultNamespace, out stResolutionInfo, out bHasBeenRedirected);
		}

		/// <summary>
		/// Lists only the profile's own placeholder names, not those of extensions. The dictionary
		/// drops duplicates using the default, case-sensitive comparer, and empty names are
		/// skipped. For example, entries "A", "A" and "" yield ["A"]. Without a profile, the result
		/// is an empty array.
		/// </summary>
		public string[] GetPlaceholderNames(ITargetSettings tarset)
		{
			Dictionary<string, string> dict = new Dictionary<string, string>();
			VisualizationProfile activeProfile = null;
			if (APEnvironment.Engine.Projects.PrimaryProject != null)
			{
				activeProfile = VisualProfileManager.Singleton._ActiveProfile;
			}
			else
			{
				activeProfile = (VisualizationProfile)VisualProfileManager.Singleton.FindNewestProfile();
			}
			if (activeProfile != null)
			{
				foreach (SingleLibraryInformation libInfo in activeProfile.ProfileInfo.Libraries._Libraries)
				{
					if (!string.IsNullOrEmpty(libInfo.PlaceholderName))
						dict[libInfo.PlaceholderName] = libInfo.PlaceholderName;
				}
			}

			return new List<string>(dict.Keys).ToArray();
		}

		/// <summary>
		/// Returns null when there is no profile or no matching entry, an empty string when the
		/// integrated visualization blocks library loading, and otherwise the library display name.
		/// The out values start as an empty namespace, null info and not redirected.
		/// </summary>
		public string ResolvePlaceholder(ITargetSettings tarset, Guid appObjectGuid, string stPlaceholderName,
			string stDefaultLibrary, bool bConsiderRedirection, out string stDefaultNamespace, out string stResolutionInfo,
			out bool bHasBeenRedirected)
		{
			stDefaultNamespace = string.Empty;
			stResolutionInfo = null;
			bHasBeenRedirected = false;

			VisualizationProfile activeProfile = null;
			if (APEnvironment.Engine.Projects.PrimaryProject != null)
			{
				activeProfile = VisualProfileManager.Singleton._ActiveProfile;
			}
			else
			{
				activeProfile = VisualProfileManager.Singleton.FindNewestProfile() as VisualizationProfile;
			}

			if (activeProfile == null)
			{
				return null;
			}

			// This check runs before any lookup, so even a known placeholder resolves to an empty
			// string in that case.
			if (IntegratedVisuPreventsLibraryLoading(activeProfile))
				return string.Empty;

			string resolvedLibrary;

			// The profile's own libraries take precedence; extensions are consulted only when the
			// profile has no matching entry.
			if (TryResolvePlaceholder(activeProfile.ProfileInfo.Libraries._Libraries, tarset, appObjectGuid,
				stPlaceholderName, stDefaultLibrary, bConsiderRedirection, out stDefaultNamespace,
				out stResolutionInfo, out bHasBeenRedirected, out resolvedLibrary))
			{
				return resolvedLibrary;
			}

			// Extensions are searched in the order the manager returns them, and the first match
			// ends the search.
			IVisualizationProfile[] activeExtensions = ((IVisualizationProfileManager5)VisualProfileManager.Singleton)?.ActiveExtensions;

			if (activeExtensions != null)
			{
				foreach (VisualizationExtension exten in activeExtensions)
				{
					if (TryResolvePlaceholder(exten.ProfileInfo.Libraries._Libraries, tarset, appObjectGuid,
						stPlaceholderName, stDefaultLibrary, bConsiderRedirection, out stDefaultNamespace,
						out stResolutionInfo, out bHasBeenRedirected, out resolvedLibrary))
					{
						return resolvedLibrary;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Takes the first entry whose placeholder name matches ignoring case. With redirection
		/// requested, it asks the environment's general placeholder resolution. That answer is used
		/// only if it reports a redirection and the primary project's info object contains
		/// "AllowVisuLibraryRedirection". Otherwise the entry's display name is returned, and the
		/// out values from the delegated call are overwritten with the profile's own namespace and
		/// info.
		/// </summary>
		private bool TryResolvePlaceholder(ICollection<SingleLibraryInformation> libsToSearchIn, ITargetSettings tarset,
			Guid appObjectGuid, string stPlaceholderName, string stDefaultLibrary, bool bConsiderRedirection,
			out string stDefaultNamespace, out string stResolutionInfo, out bool bHasBeenRedirected, out string stResolvedLibrary)
		{
			foreach (SingleLibraryInformation libInfo in libsToSearchIn)
			{
				if (string.Equals(libInfo.PlaceholderName, stPlaceholderName, StringComparison.OrdinalIgnoreCase))
				{
					if (bConsiderRedirection)
					{
						String displayName = APEnvironment.CreatePlaceholderResolution().ResolvePlaceholder(
							tarset, appObjectGuid, stPlaceholderName, stDefaultLibrary, bConsiderRedirection,
							out stDefaultNamespace, out stResolutionInfo, out bHasBeenRedirected);
						if (bHasBeenRedirected)
						{
							IProjectInfoObject projInfoObj = LibrariesInformationUtil.GetProjectInfoObjectIfAvailable(APEnvironment.Engine.Projects.PrimaryProject.Handle);
							if (projInfoObj != null && projInfoObj.ContainsValue("AllowVisuLibraryRedirection"))
							{
								stResolvedLibrary = displayName;
								return true;
							}
						}
					}

					stDefaultNamespace = Utilities.GetLibraryDefaultNamespace(libInfo.DisplayName);
					stResolutionInfo = Strings.ResolutionInfoActiveVisuProfile;
					bHasBeenRedirected = false;
					stResolvedLibrary = libInfo.DisplayName;
					return true;
				}
			}
			// No entry matched: all outputs are reset and false tells the caller to try the next
			// library list.
			stDefaultNamespace = string.Empty;
			stResolutionInfo = null;
			bHasBeenRedirected = false;
			stResolvedLibrary = null;
			return false;
		}
		#endregion

		#region IntegratedVisu 
		/// <summary>
		/// Computes once per cache lifetime whether the profile or any active extension sets
		/// LoadLibrariesIntoProject. The answer stays stored until Invalidate resets it to null.
		/// </summary>
		private bool ProfileOrExtensionHasLoadLibraryValueSet(VisualizationModeCache cache, VisualizationProfile activeProfile, IVisualizationProfile[] activeExtensions)
		{
			if (cache.LoadLibrariesSetInProfileNotYetSet)
			{
				// Storing false before the checks ends the not-yet-set state even when nothing
				// requests loading, so the scan is not repeated on every call.
				cache.LoadLibrariesSetInProfile = false;

				if (activeProfile != null)
				{
					var profileInfo2 = activeProfile.ProfileInfo2 as IProfileInformation2;
					if (profileInfo2 != null && profileInfo2.LoadLibrariesIntoProject)
					{
						cache.LoadLibrariesSetInProfile = true;
					}
				}
				if (activeExtensions != null)
				{
					// Each extension is treated as a VisualizationExtension; a missing second
					// profile info counts as false.
					if (activeExtensions.Any(extension => (extension as VisualizationExtension).ProfileInfo2 as IProfileInformation2 is var profileInfo2 && (profileInfo2?.LoadLibrariesIntoProject ?? false)))
					{
						cache.LoadLibrariesSetInProfile = true;
					}
				}
			}
			return cache.LoadLibrariesSetInProfile;
		}

		private bool IntegratedVisuPreventsLibraryLoading(VisualizationProfile activeProfile)
		{
			Debug.Assert(activeProfile != null);
			if (APEnvironment.Engine.Projects.PrimaryProject != null)
			{
				VisualizationModeCache vmc = GetOrCreateCache(APEnvironment.Engine.Projects.PrimaryProject.Handle);
				Debug.Assert(vmc != null);
				if (vmc.UseIntegratedVisu)
				{
					if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 10, 0))
					{
						// Don't force libraries to be included if the visu profile tells it's visu compiler not to do so.
						return !ProfileOrExtensionHasLoadLibraryValueSet(vmc, activeProfile, ((IVisualizationProfileManager5)VisualProfileManager.Singleton)?.ActiveExtensions);
					}
					return true;
				}
			}

			return false;
		}
		#endregion

		/// <summary>
		/// Per-project cache of two lazily computed answers: whether the integrated visualization
		/// is used, and whether the profile asks for libraries to be loaded. Invalidate clears
		/// both, and profile or extension changes call it.
		/// </summary>
		class VisualizationModeCache
		{
			int _projectHandle;
			bool _cacheValid;
			bool _wasLibrary;
			/// <summary>
			/// Optional customization hook consulted by IsProjectLibrary; it stays null when the
			/// customization value is absent.
			/// </summary>
			Func<int, bool> _oemCustomizationLibChecker;
			bool _cachedUseIntegratedVisu;
			/// <summary>
			/// A null value means not yet computed since the last Invalidate.
			/// </summary>
			bool? _bLoadLibrariesSetInProfile;

			public VisualizationModeCache(int iProjectHandle)
			{
				_projectHandle = iProjectHandle;
				if (APEnvironment.Engine.OEMCustomization.HasValue("Visualization", "ProjectIsLibraryCheckFunc"))
				{
					_oemCustomizationLibChecker = APEnvironment.Engine.OEMCustomization.GetValue("Visualization", "ProjectIsLibraryCheckFunc") as Func<int, bool>;
				}
				// Detaching first means this instance is never subscribed twice to the same event.
				DetachFromEvents();
				AttachToEvents();
			}

			void AttachToEvents()
			{
				VisualProfileManager.Singleton.AfterActiveProfileChanged += OnActiveVisuProfileChanged;
				VisualProfileManager.Singleton.AfterActiveExtensionsChanged += OnActiveVisuExtensionsChanged;
			}

			void DetachFromEvents()
			{
				VisualProfileManager.Singleton.AfterActiveProfileChanged -= OnActiveVisuProfileChanged;
				VisualProfileManager.Singleton.AfterActiveExtensionsChanged -= OnActiveVisuExtensionsChanged;
			}

			/// <summary>
			/// Recomputes through CheckVisualizationMode when the cache is stale. Every path there
			/// ends in SetVisuMode, so the cache is valid afterwards.
			/// </summary>
			public bool UseIntegratedVisu
			{
				get
				{
					if (CacheValid)
						return _cachedUseIntegratedVisu;

					CheckVisualizationMode();
					return _cachedUseIntegratedVisu;
				}
			}

			/// <summary>
			/// Reads false while not computed; LoadLibrariesSetInProfileNotYetSet distinguishes
			/// that case from a computed false.
			/// </summary>
			public bool LoadLibrariesSetInProfile
			{
				get
				{
					if (_bLoadLibrariesSetInProfile == null)
					{
						return false;
					}
					return (bool)_bLoadLibrariesSetInProfile;
				}
				set
				{
					_bLoadLibrariesSetInProfile = value;
				}
			}

			public bool LoadLibrariesSetInProfileNotYetSet
			{
				get
				{
					return _bLoadLibrariesSetInProfile == null;
				}
			}

			void CheckVisualizationMode()
			{
				PELTELOR.ElreVia.VisualElem.IVisualInformationService visuInfoSrv = APEnvironment.TryCreateVisualizationInformationService();
				if (visuInfoSrv == null || !APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 3, 2, 0))
				{
					SetVisuMode(true);
					return;
				}

				bool bHasApplication = false;
				// Applications without a visual manager subobject set bHasApplication but are not
				// asked about their mode.
				foreach (Guid guid in APEnvironment.ObjectMgr.GetAllObjects(_projectHandle))
				{
					IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(_projectHandle, guid);
					if (typeof(IApplicationObject).IsAssignableFrom(mos.ObjectType))
					{
						bHasApplication = true;

						if (ContainsVisualization(mos))
						{
							if (!visuInfoSrv.UsesIntegratedVisualization(_projectHandle, guid))
							{
								SetVisuMode(true);
								return;
							}
						}
					}
				}

				// nur bei ElreVia-Projekten ist der Zielvisumodus einstellbar
				// Achtung: es darf nicht hart auf eine Applikation geprüft werden, da es noch Sprachen gibt,
				// die keine solche haben
				if (bHasApplication && !IsProjectLibrary)
				{
					// hier wird die Einstellung des Zielsystemeditor verwendet
					SetVisuMode(false);
					// Reaching this point means every application with a visualization reported
					// integrated use.
					return;
				}

				// ansonsten (Bibliothek, Lib-ElreVia (USER_007)) wird im Fall der integrierten Visu gesetzt.
				SetVisuMode(true);
			}

			/// <summary>
			/// The cache also counts as stale when the project's library status differs from the
			/// status recorded at computation, for example after the customization check starts
			/// answering differently.
			/// </summary>
			internal bool CacheValid
			{
				get
				{
					return _cacheValid && IsProjectLibrary == _wasLibrary;
				}
			}

			/// <summary>
			/// The project is a library when its path ends in ".library", compared
			/// case-insensitively, or when the customization check returns true for its handle.
			/// </summary>
			bool IsProjectLibrary
			{
				get
				{
					String projectPath = APEnvironment.Engine.Projects.GetProjectByHandle(_projectHandle).Path;
					if (Path.GetExtension(projectPath).ToLowerInvariant() == ".library")
						return true;

					if ((_oemCustomizationLibChecker != null) && _oemCustomizationLibChecker(_projectHandle))
					{
						return true;
					}

					return false;
				}
			}

			/// <param name="mos"><see cref="IMetaObjectStub"/></param>
			bool ContainsVisualization(IMetaObjectStub mos)
			{
				// Only direct subobjects are examined for a visual manager object, not deeper
				// descendants.
				Debug.Assert(mos != null);
				if (mos == null)
					throw new ArgumentNullException("mos");

				foreach (Guid subObjGuid in mos.SubObjectGuids)
				{
					IMetaObjectStub subMos = APEnvironment.ObjectMgr.GetMetaObjectStub(mos.ProjectHandle, subObjGuid);
					if (typeof(IVisualManagerObject).IsAssignableFrom(subMos.ObjectType))
						return true;
				}

				return false;
			}

			/// <summary>
			/// The argument means the target visualization, so it is stored inverted. The current
			/// library status is recorded for the comparison in CacheValid.
			/// </summary>
			void SetVisuMode(bool bTargetVisu)
			{
				_cacheValid = true;
				_wasLibrary = IsProjectLibrary;
				_cachedUseIntegratedVisu = !bTargetVisu;
			}

			/// <summary>
			/// Both cached answers are recomputed on their next read.
			/// </summary>
			public void Invalidate()
			{
				_cacheValid = false;
				_bLoadLibrariesSetInProfile = null;
			}

			/// <summary>
			/// Any change of active profile or extensions can alter both cached answers, so the
			/// whole cache is invalidated.
			/// </summary>
			private void OnActiveVisuProfileChanged(object sender, VisualizationProfileChangedEventArgs e)
			{
				Invalidate();
			}
			private void OnActiveVisuExtensionsChanged(object sender, VisualizationExtensionsChangedEventArgs e)
			{
				Invalidate();
			}
		}

	}
}
