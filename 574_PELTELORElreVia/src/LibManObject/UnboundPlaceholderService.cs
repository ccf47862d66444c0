/*
 * Finds library placeholders that resolve to nothing and redirects each one to a single installed
 * library. For each title and company it takes the newest exact version among managed libraries
 * whose "Placeholder" project-info value matches. Failing that, it uses libraries with the title
 * and company of the placeholder's default resolution. Resolution runs in rounds over a
 * library-manager object: resolve a batch, write redirections, load the items, then continue with
 * their dependencies while skipping names already seen. During a Libraries update stage, requests
 * are queued and replayed in one undo action when that stage ends.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.ProjectInfoObject;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Undo;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.LibManObject.APEnvironment_LibMan;
using PELTELOR.ElreVia.ManagedLibraryManager;
using PELTELOR.ElreVia.PlcLogicObject;
using PELTELOR.ElreVia.VersionCompatibilityManager;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics.CodeAnalysis;

namespace PELTELOR.ElreVia.LibManObject
{
	/// <summary>
	/// The stage handlers are hooked up by OnAllSystemInstancesAvailable, and they are what create
	/// and drain the delayed queue.
	/// </summary>
	[TypeGuid("{984D56BD-B49C-4930-962E-F6A9415B19B2}")]
	[SystemInterface("PELTELOR.ElreVia.LibManObject.IUnboundPlaceholderService")]
	[SuppressMessage("Major Code Smell", "S1200:Classes should not be coupled to too many other classes (Single Responsibility Principle)", Justification = "Only slightly above, acceptable")]
	public class UnboundPlaceholderService : IUnboundPlaceholderService2, ISystemInstanceRequiresInitialization
	{
		/// <summary>
		/// Defaults to Unknown, meaning no update stage is running. The begin and end stage handlers
		/// set it, and the end handler always sets it back to Unknown.
		/// </summary>
		internal VersionCompatibilityManager.UpdateEnvironmentStage UpdateStage { get; private set; } = VersionCompatibilityManager.UpdateEnvironmentStage.Unknown;

		/// <summary>
		/// Created on first access through the RebrandingHandler property and reused afterwards.
		/// </summary>
		private RebrandingHandler _rebrandingHandler;

		/// <summary>
		/// Null outside a Libraries update stage. It is created when that stage begins, and it is
		/// replayed and set back to null when it ends. Entries are added only if Contains finds no
		/// equal item.
		/// </summary>
		private IList<PlaceholderResolutionItem> _delayedPlaceholders;

		private RebrandingHandler RebrandingHandler
		{
			get
			{
				if (_rebrandingHandler == null)
				{
					_rebrandingHandler = new RebrandingHandler();
				}
				return _rebrandingHandler;
			}
		}

		/// <summary>
		/// Without a version-compatibility manager nothing is subscribed, so UpdateStage stays
		/// Unknown and every request resolves immediately.
		/// </summary>
		public void OnAllSystemInstancesAvailable()
		{
			if (APEnvironment.VersionCompatibilityManager4OrNull != null)
			{
				APEnvironment.VersionCompatibilityManager4OrNull.BeginUpdateEnvironmentStage += VersionCompatibilityMgrOrNull_BeginUpdateEnvironmentStage;
				APEnvironment.VersionCompatibilityManager4OrNull.EndUpdateEnvironmentStage += VersionCompatibilityMgrOrNull_EndUpdateEnvironmentStage;
			}
		}

		/// <summary>
		/// A null filter stays null, which later means every placeholder may be auto-resolved. A
		/// non-null list becomes a set of allowed placeholder names.
		/// </summary>
		void IUnboundPlaceholderService.ResolveUnboundPlaceholdersRecursively(int projectHandle, Guid objectGuid, ILibManItem lmi, IList<string> filter)
		{
			ResolveUnboundPlaceholdersRecursively(projectHandle, objectGuid, lmi, filter == null ? null : new HashSet<string>(filter));
		}

		public IEnumerable<string> FindNewestCandidatesForPlaceholder(IPlaceholderLibManItem4 placeholder)
		{
			Dictionary<string, Version> candidates = [];
			// The local is true for a library project and is passed negated, so externally
			// implemented libraries are dropped only when the primary project is not a library
			// project.
			bool hasDevice = Common.IsLibraryProject(APEnvironment.Engine.Projects.PrimaryProject);
			FindNewestCandidatesForPlaceholderUsingPlaceholderName(placeholder.PlaceholderName, candidates, !hasDevice);
			// The title-and-company fallback runs only when the placeholder-name search produced
			// no candidate at all.
			if (!candidates.Any())
			{
				FindNewestCandidatesForPlaceholderUsingTitleAndCompany(placeholder, candidates);
			}
			return CreateLibraryIdWithCandidateVersions(candidates);
		}

		public IEnumerable<string> FindNewestCandidatesForPlaceholderUsingNameOnly(string placeholderName)
		{
			Dictionary<string, Version> candidates = [];
			FindNewestCandidatesForPlaceholderUsingPlaceholderName(placeholderName, candidates, hasDevice: false);
			// The rebranding filter is applied only to several candidates and replaces them only
			// when exactly one library survives it; otherwise every candidate is returned.
			if (candidates.Count > 1)
			{
				IEnumerable<string> rebrandedLibraries = RebrandingHandler.FilterRebrandedLibraries(candidates.Keys);
				if (1 == rebrandedLibraries.Count())
				{
					string firstSuitingLibraryId = rebrandedLibraries.FirstOrDefault();
					Version version = candidates[firstSuitingLibraryId];
					candidates = [];
					candidates[firstSuitingLibraryId] = version;
				}
			}
			return CreateLibraryIdWithCandidateVersions(candidates);
		}

		private static List<string> CreateLibraryIdWithCandidateVersions(Dictionary<string, Version> candidates)
		{
			List<string> resultList = [];
			foreach (KeyValuePair<string, Version> entry in candidates)
			{
				string replacedResolutionString = entry.Key;
				Version version = entry.Value;
				string result = replacedResolutionString.Replace("*", version.ToString());
				resultList.Add(result);
			}
			resultList.Sort();
			return resultList;
		}

		public bool ProposeUnboundPlaceholderResolution(int projectHandle, Guid appObjectGuid, string placeholderName, string proposedResolution)
		{
			// An empty application guid selects the project's top-level library manager; if no
			// manager is found, false is returned and nothing is changed.
			Guid libManGuid = (appObjectGuid == Guid.Empty) ? ProjectStructureHelper.GetTopLevelLibMan(projectHandle) : ProjectStructureHelper.GetApplicationLibMan(projectHandle, appObjectGuid);
			if (libManGuid == Guid.Empty)
			{
				return false;
			}
			bool result;
			// A redirection is written only when the loader returns a null or empty resolution for
			// this placeholder and proposal; otherwise the result is false, but the recursive pass
			// below still runs.
			if (string.IsNullOrEmpty(APEnvironment.LibraryLoader.ResolvePlaceholderLibrary(projectHandle, appObjectGuid, placeholderName, proposedResolution, false, APEnvironment.LibraryLoader.DefaultPlaceholderResolverTypeGuid, out string _, out bool hasError)))
			{
				// Transform library id 'SomeName, *(UnknownCompany)' to 'SomeName, V3.5.125.0 (UnknownCompany)'.
				if (proposedResolution.Contains("*"))
				{
					// A wildcard proposal is replaced by the display name of the library it finds;
					// if none is found, the method returns false without writing anything or
					// running the recursive pass.
					IManagedLibrary manLib = APEnvironment.ManagedLibraryMgr.FindLibrary((ILibraryResolutionContext)null, proposedResolution, out _);
					if (manLib != null)
					{
						proposedResolution = manLib.DisplayName;
					}
					else
					{
						return false;
					}
				}
				IMetaObject metaObject = null;
				try
				{
					// The object fetched for modification is handed back through SetObject in the
					// finally block, even on the early return for a non-ILibManObject5 object.
					metaObject = APEnvironment.ObjectMgr.GetObjectToModify(projectHandle, libManGuid);
					if (metaObject.Object is not ILibManObject5 libManObject)
					{
						return false;
					}
					libManObject.PlaceholderRedirection.SetRedirectedPlaceholderResolution(placeholderName, proposedResolution);
				}
				finally
				{
					if (metaObject != null)
					{
						APEnvironment.ObjectMgr.SetObject(metaObject, true, null);
					}
				}
				result = true;
			}
			else
			{
				result = false;
			}
			// Looks up the placeholder item by "#" plus its name; if that finds nothing, the
			// recursive call returns at once.
			ILibManItem lmi = ProjectStructureHelper.FindLibraryInLibMan(projectHandle, libManGuid, "#" + placeholderName, true);
			ResolveUnboundPlaceholdersRecursively(projectHandle, libManGuid, lmi, null);
			return result;
		}

		internal void FindAndResolveUnboundPlaceholders(int projectHandle, Guid deviceGuid, IEnumerable<string> redirectionsToRemove)
		{
			// Gathers every library manager under the device's parent PLC. It removes the given
			// redirections from each, then re-resolves all their libraries inside one "Update
			// environment" compound undo action when a primary project is open.
			Guid plcGuid = MetaObjectSearchingService.GetParentPlcGuid(projectHandle, deviceGuid);
			IEnumerable<Guid> libManGuids = MetaObjectSearchingService.GetAllLibMansOfDevice(projectHandle, plcGuid);
			IUndoManager undoManager = null;
			if (APEnvironment.Engine.Projects.PrimaryProject != null)
			{
				int primProjHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
				undoManager = APEnvironment.ObjectMgr.GetUndoManager(primProjHandle);
				undoManager?.BeginCompoundAction("Update environment");
			}
			try
			{
				foreach (Guid libManGuid in libManGuids)
				{
					RemoveRedirections(projectHandle, redirectionsToRemove, libManGuid);
					// Reads the object after RemoveRedirections has written it back, so the
					// resolution pass sees the cleared redirections.
					if (APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, libManGuid).Object is ILibManObject5 libManObject)
					{
						ILibManItem[] libManItems = libManObject.GetAllLibraries(true);
						ResolveUnboundPlaceholdersRecursivelyMany(projectHandle, libManGuid, libManItems);
					}
				}
			}
			finally
			{
				undoManager?.EndCompoundAction();
			}
		}

		private static void RemoveRedirections(int projectHandle, IEnumerable<string> redirectionsToRemove, Guid objectGuid)
		{
			IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToModify(projectHandle, objectGuid);
			bool setObject = false;
			try
			{
				if (metaObject.Object is ILibManObject5 libManObject)
				{
					foreach (string toRemove in redirectionsToRemove)
					{
						// Setting a resolution to null removes the redirection for that
						// placeholder name.
						libManObject.PlaceholderRedirection.SetRedirectedPlaceholderResolution(toRemove, null);
						setObject = true;
					}
				}
			}
			finally
			{
				// The object is always written back, including when it is not an ILibManObject5.
				APEnvironment.ObjectMgr.SetObject(metaObject, true, null);
			}
		}

		internal void ResolveUnboundPlaceholdersRecursively(int projectHandle, Guid objectGuid, ILibManItem lmi, HashSet<string> filter = null)
		{
			if (lmi == null)
			{
				return;
			}
			ResolveUnboundPlaceholdersRecursivelyMany(projectHandle, objectGuid, [lmi], filter);
		}

		internal void ResolveUnboundPlaceholdersRecursivelyMany(int projectHandle, Guid objectGuid, ILibManItem[] lmis, HashSet<string> filter =  null)
		{
			IMetaObjectStub deviceStub = Common.GetParentDeviceObject(projectHandle, objectGuid);
			// Objects under a device that is not installed are skipped; objects with no parent
			// device go on.
			if (deviceStub != null && !ProjectStructureHelper.IsDeviceInstalled(deviceStub))
			{
				return;
			}
			// Items are queued whenever a queue exists and the current stage is not
			// EnvironmentInformation. Otherwise the resolution runs at once with a fresh, empty
			// set of processed names.
			if (UpdateStage != VersionCompatibilityManager.UpdateEnvironmentStage.EnvironmentInformation && _delayedPlaceholders != null)
			{
				foreach (ILibManItem lmi in lmis)
				{
					// One queue entry per item keeps the project handle, owning object and filter
					// together for the replay at stage end.
					PlaceholderResolutionItem item = new PlaceholderResolutionItem(projectHandle, objectGuid, lmi, filter);
					if (!_delayedPlaceholders.Contains(item))
					{
						_delayedPlaceholders.Add(item);
					}
				}
			}
			else
			{
				long[] itemIds = lmis.Select((lmi) => lmi.Id).ToArray();
				IMetaObject metaObjectToRead = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, objectGuid);
				ResolveUnboundPlaceholdersRecursively(metaObjectToRead, itemIds, [], filter);
			}
		}

		private void ResolveUnboundPlaceholdersRecursively(IMetaObject moToRead, long itemId, HashSet<string> processedLibraryNames, HashSet<string> filterForAutoResolveUnbound)
		{
			ResolveUnboundPlaceholdersRecursively(moToRead, [itemId], processedLibraryNames, filterForAutoResolveUnbound);
		}

		public void ResolveUnboundPlaceholdersRecursively(int projectHandle, Guid objectGuid, long[] itemIds, IList<string> filter)
		{
			IMetaObject metaObjectToRead = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, objectGuid);
			// A null filter stays null, so every placeholder is eligible; a list becomes a set.
			ResolveUnboundPlaceholdersRecursively(metaObjectToRead, itemIds, [], filter != null ? filter.ToHashSet() : null);
		}

		public void ResolveUnboundPlaceholdersRecursively(IMetaObject moToRead, long[] itemIds, HashSet<string> processedLibraryNames, HashSet<string> filterForAutoResolveUnbound)
		{
			// Each round turns ids into items, dropping ids not found and names already processed,
			// and stops when none remain. Because names are only ever added, cycles end. For
			// example, if A depends on B and B on A, the rounds are {A}, then {B}, then {A} is
			// filtered out and the method returns.
			while (itemIds.Length > 0)
			{
				// One context per round is shared by TryLoad and GetDependencies, so dependencies
				// come from the loads made in the same round.
				LibraryResolutionContext ctx = new LibraryResolutionContext();
				// A hard cast: the object must be an ILibManObject5, or an InvalidCastException is
				// thrown.
				ILibManObject5 lmo = (ILibManObject5)moToRead.Object;
				ILibManItem[] libManItems =
					[.. (from id in itemIds
						 select lmo.Find(id) into item
						 where item != null && !processedLibraryNames.Contains(item.Name)
						 select item)];
				if (libManItems.Length == 0)
				{
					return;
				}
				ResolveUnboundPlaceholders(moToRead, lmo, libManItems.OfType<IPlaceholderLibManItem5>(), filterForAutoResolveUnbound);
				foreach (ILibManItem libManItem in libManItems)
				{
					processedLibraryNames.Add(libManItem.Name);
				}
				// Re-read because ResolveUnboundPlaceholders may have written new redirections,
				// and the next round must see them.
				moToRead = APEnvironment.ObjectMgr.GetObjectToRead(moToRead.ProjectHandle, moToRead.ObjectGuid);
				foreach (ILibManItem libManItem2 in libManItems)
				{
					try
					{
						// Load failures are swallowed so that one broken library does not stop the
						// rest or the dependency walk.
						libManItem2.TryLoad(ctx);
					}
					catch
					{
					}
				}
				// Dependency ids may repeat or point back to processed libraries; the name filter
				// at the top of the next round removes those.
				itemIds = [.. (from lmi in libManItems
							   from lmo2 in lmi.GetDependencies(ctx)
							   select lmo2).Select((lmi) => lmi.Id)];
			}
		}

		private void ResolveUnboundPlaceholders(IMetaObject moToRead, ILibManObject5 lmo, IEnumerable<IPlaceholderLibManItem4> lmi4s, HashSet<string> filterForAutoResolveUnbound)
		{
			// Collect first and write once, so a batch costs at most one modify-and-set of the
			// object.
			Dictionary<string, string> newRedirects = CollectRedirectionsOfUnboundPlaceholders(lmo, lmi4s, filterForAutoResolveUnbound);
			ApplyRedirectionsOfUnboundPlaceholders(moToRead, newRedirects);
		}

		private Dictionary<string, string> CollectRedirectionsOfUnboundPlaceholders(ILibManObject5 lmo, IEnumerable<IPlaceholderLibManItem4> lmi4s, HashSet<string> filterForAutoResolveUnbound)
		{
			Dictionary<string, string> dictToCollectIn = new Dictionary<string, string>();
			foreach (IPlaceholderLibManItem4 lmi4 in lmi4s)
			{
				try
				{
					// Skips placeholders that already resolve, and optional ones that sit below a
					// parent object.
					if (!IsUnresolvedPlaceholderWithoutRedirection(lmo, lmi4))
					{
						continue;
					}
					string placeholderName = lmi4.PlaceholderName;
					string newCandidate = FindCandidateForPlaceholder(lmi4, filterForAutoResolveUnbound);
					// Nothing is added when no unique candidate exists, when the candidate equals
					// the current redirection, or when the same placeholder name was already
					// collected in this batch (the first item wins).
					if ((!string.IsNullOrEmpty(newCandidate) && !(lmo.PlaceholderRedirection.GetRedirectedPlaceholderResolution(placeholderName) == newCandidate)) &&
						!dictToCollectIn.ContainsKey(placeholderName))
					{
						dictToCollectIn.Add(placeholderName, newCandidate);
					}
				}
				catch
				{
					//Nothing to do
				}
			}
			return dictToCollectIn;
		}

		private void ApplyRedirectionsOfUnboundPlaceholders(IMetaObject moToRead, Dictionary<string, string> newRedirects)
		{
			// An empty batch returns without fetching the object for modification.
			if (!newRedirects.Any())
			{
				return;
			}
			IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToModify(moToRead.ProjectHandle, moToRead.ObjectGuid);
			try
			{
				if (metaObject.Object is ILibManObject5 libManObjectToWrite)
				{
					foreach (var entry in newRedirects)
					{
						libManObjectToWrite.PlaceholderRedirection.SetRedirectedPlaceholderResolution(entry.Key, entry.Value);
					}
				}
			}
			finally
			{
				APEnvironment.ObjectMgr.SetObject(metaObject, true, null);
			}
		}

		private string FindCandidateForPlaceholder(IPlaceholderLibManItem4 lmi4, HashSet<string> filterForAutoResolveUnbound)
		{
			IEnumerable<string> candidates = FilterCandidatesForUnboundPlaceholder(filterForAutoResolveUnbound, lmi4);
			// A single candidate is used as is. Several go through the rebranding filter, and if
			// zero or still several remain, null is returned and no redirection is made. For
			// example, two candidates reduced to one by rebranding give that one.
			if (1 < candidates.Count())
			{
				candidates = RebrandingHandler.FilterRebrandedLibraries(candidates);
			}
			if (candidates.Count() != 1)
			{
				return null;
			}
			return candidates.First();
		}

		private IEnumerable<string> FilterCandidatesForUnboundPlaceholder(HashSet<string> filterForAutoResolveUnbound, IPlaceholderLibManItem4 placeholder)
		{
			IEnumerable<string> array = [];
			// A null filter allows every candidate. A filter naming this placeholder keeps only
			// libraries flagged AutoResolveUnbound. A filter without the name yields no
			// candidates.
			if (filterForAutoResolveUnbound == null)
			{
				array = FindNewestCandidatesForPlaceholder(placeholder);
			}
			else if (filterForAutoResolveUnbound.Contains(placeholder.PlaceholderName))
			{
				array = FindNewestCandidatesForPlaceholder(placeholder)?.Where(IsSuitableForAutoResolveUnbound).ToArray();
			}
			return array;
		}

		private static void FindNewestCandidatesForPlaceholderUsingPlaceholderName(string placeholder, Dictionary<string, Version> candidates, bool hasDevice)
		{
			IManagedLibrary[] manLibs = GetCandidates(placeholder);
			if (manLibs.Length == 0)
			{
				return;
			}
			// The flag is the negated library-project test from the caller, so externally
			// implemented libraries are dropped only for non-library projects.
			if (hasDevice)
			{
				manLibs = Array.FindAll(manLibs, IsNotExternallyImplemented);
			}
			// When every matching library was dropped as externally implemented, the candidates
			// are replaced by the newest "NotImplementedByDevice, *(System)" library, if one
			// exists.
			if (manLibs.Length == 0)
			{
				candidates.Clear();
				IManagedLibrary fakeMl = APEnvironment.ManagedLibraryMgr.FindLibrary("NotImplementedByDevice, *(System)", out _);
				if (fakeMl != null)
				{
					UpdateBetterCandidate(candidates, fakeMl);
				}
			}
			else
			{
				foreach (IManagedLibrary manLib in manLibs)
				{
					UpdateBetterCandidate(candidates, manLib);
				}
			}
		}

		private static bool IsNotExternallyImplemented(IManagedLibrary lib)
		{
			// A library with no project info counts as not externally implemented.
			return !(lib.ProjectInfo?.IsExternallyImplemented() ?? false);
		}

		private static IManagedLibrary[] GetCandidates(string placeholder)
		{
			return [.. APEnvironment.ManagedLibraryMgr.GetAllLibraries(true).Where(delegate (IManagedLibrary manLib)
			{
				try
				{
					IProjectInfoObject pio = manLib.ProjectInfo;
					// Compares against the "Placeholder" project-info value; a non-matching or
					// non-string value, or any exception while reading it, excludes the library.
					return pio != null && placeholder.Equals(pio.GetValue("Placeholder"));
				}
				catch
				{
					return false;
				}
			})];
		}

		private static bool IsUnresolvedPlaceholderWithoutRedirection(ILibManObject5 lmo, IPlaceholderLibManItem4 child5)
		{
			// Unresolved means the common resolver returns a null or empty name, with an empty
			// default resolution and this item's resolver guid.
			bool unresolvedPlaceholder = string.IsNullOrEmpty(Common.ResolvePlaceholderLibrary(null, lmo.MetaObject.ProjectHandle, lmo.MetaObject.ObjectGuid, child5.PlaceholderName, string.Empty, true, child5.ResolverGuid, out string _, out bool _, out string _));
			// An optional item counts only when the library manager's object has no parent object;
			// required items always count when unresolved.
			return unresolvedPlaceholder && (!ExtendedLibManItemAttributes.CreateFromItem(child5).Optional || lmo.MetaObject.ParentObjectGuid == Guid.Empty);
		}

		private static bool IsSuitableForAutoResolveUnbound(string displayName)
		{
			try
			{
				IManagedLibrary manLib = APEnvironment.ManagedLibraryMgr.FindLibrary(displayName, out _);
				// Only a boolean true for "AutoResolveUnbound" qualifies; a missing or non-boolean
				// value, or any exception, gives false.
				if (manLib?.ProjectInfo?.GetValue("AutoResolveUnbound") is bool && (bool)manLib.ProjectInfo.GetValue("AutoResolveUnbound"))
				{
					return true;
				}
			}
			catch
			{
			}
			return false;
		}

		private static void FindNewestCandidatesForPlaceholderUsingTitleAndCompany(IPlaceholderLibManItem4 placeholder, Dictionary<string, Version> candidates)
		{
			// Without a parsable default resolution there is no title and company to match, so no
			// fallback candidates are added.
			if (!InternalDisplayNameParser.ParseDisplayName(placeholder.DefaultResolution, out string sTitle, out ILibraryVersion _, out string sCompany))
			{
				return;
			}
			foreach (IManagedLibrary manLib in APEnvironment.ManagedLibraryMgr.GetAllLibraries(true))
			{
				try
				{
					// Libraries that have any "Placeholder" value are excluded here; title and
					// company must match exactly.
					if (manLib.ProjectInfo?.GetValue("Placeholder") == null && manLib.Title == sTitle && manLib.Company == sCompany)
					{
						UpdateBetterCandidate(candidates, manLib);
					}
				}
				catch
				{
				}
			}
		}

		private static void UpdateBetterCandidate(Dictionary<string, Version> candidates, IManagedLibrary manLib)
		{
			// Libraries whose display name does not parse, or whose version is not exact, are
			// ignored.
			if (!InternalDisplayNameParser.ParseDisplayName(manLib.DisplayName, out string title, out ILibraryVersion libraryVersion, out string company))
			{
				return;
			}
			if (libraryVersion is ExactVersion version)
			{
				string key = title + ", * (" + company + ")";
				candidates.TryGetValue(key, out Version prevVersion);
				if (prevVersion == null || prevVersion < version.ToVersion())
				{
					candidates[key] = version.ToVersion();
				}
			}
		}

		internal void ResolveAllUnboundPlaceholdersForProject(IProject project)
		{
			if (project == null)
			{
				return;
			}
			// Visits every library-manager object of the project and passes all its libraries on,
			// so queueing rules apply as for other requests.
			IEnumerable<IMetaObjectStub> libManMetaObjects = APEnvironment.CreateObjectMgrUtilities().GetAllMetaObjectStubs(project.Handle, typeof(ILibManObject));
			foreach (IMetaObjectStub libManMetaObject in libManMetaObjects)
			{
				ILibManObject libManObject = APEnvironment.ObjectMgr.GetObjectToRead(libManMetaObject.ProjectHandle, libManMetaObject.ObjectGuid)?.Object as ILibManObject;
				if (libManObject != null)
				{
					// A null library list is treated as empty.
					ILibManItem[] libManItems = libManObject.GetAllLibraries(false) ?? [];
					ResolveUnboundPlaceholdersRecursivelyMany(libManMetaObject.ProjectHandle, libManMetaObject.ObjectGuid, libManItems);
				}
			}
		}

		private void VersionCompatibilityMgrOrNull_BeginUpdateEnvironmentStage(object sender, UpdateEnvironmentEventArgs e)
		{
			if (e == null)
			{
				return;
			}
			// The queue is created only at the Libraries stage. Other stages just record the
			// stage.
			if (e.Stage == VersionCompatibilityManager.UpdateEnvironmentStage.Libraries)
			{
				_delayedPlaceholders = new LList<PlaceholderResolutionItem>();
			}
			// Records the stage for every stage, not just Libraries.
			UpdateStage = e.Stage;
		}

		private void VersionCompatibilityMgrOrNull_EndUpdateEnvironmentStage(object sender, UpdateEnvironmentEventArgs e)
		{
			// Only the end of the Libraries stage replays the queue. The replay runs as one
			// "Resolve placeholders" compound undo action while a primary project is open.
			if (e != null && e.Stage == VersionCompatibilityManager.UpdateEnvironmentStage.Libraries)
			{
				if (_delayedPlaceholders != null)
				{
					IUndoManager undoManager = null;
					if (APEnvironment.Engine.Projects.PrimaryProject != null)
					{
						int primProjHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
						undoManager = APEnvironment.ObjectMgr.GetUndoManager(primProjHandle);
						undoManager?.BeginCompoundAction("Resolve placeholders");
					}
					try
					{
						// Processed names are kept per object guid and shared across queued items
						// of the same object, so a library reached from one item is not resolved
						// again for the next.
						IDictionary<Guid, HashSet<string>> processedLibraryNames = new LDictionary<Guid, HashSet<string>>();
						foreach (PlaceholderResolutionItem item in _delayedPlaceholders)
						{
							IMetaObject metaObjectToRead = APEnvironment.ObjectMgr.GetObjectToRead(item.Handle, item.ObjectGuid);
							if (!processedLibraryNames.ContainsKey(item.ObjectGuid))
							{
								processedLibraryNames[item.ObjectGuid] = [];
							}
							ResolveUnboundPlaceholdersRecursively(metaObjectToRead, item.Item.Id, processedLibraryNames[item.ObjectGuid], item.Filter);
						}
					}
					finally
					{
						undoManager?.EndCompoundAction();
					}
					// Clearing the queue makes later requests resolve immediately again.
					_delayedPlaceholders = null;
				}
				// Unused library projects are only closed while a primary project is open, as in
				// the undo block above.
				if (APEnvironment.Engine.Projects.PrimaryProject != null)
				{
					APEnvironment.LibraryLoader.CloseUnusedLibraryProjects(APEnvironment.Engine.Projects.PrimaryProject.Handle);
				}
			}
			// Reset after the end of every stage, so no stage is left set between update runs.
			UpdateStage = VersionCompatibilityManager.UpdateEnvironmentStage.Unknown;
		}
	}
}
