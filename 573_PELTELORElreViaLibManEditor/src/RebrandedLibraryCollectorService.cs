/*
 * Builds the list of libraries that have rebranded successors to offer for update. GetLibraries
 * gathers the library manager objects, loads all managed libraries once, and hands each object's
 * candidate items to AddLibraryCandidatesToUpdateList, which appends to one shared list. That
 * helper asks the update collector for rebranding targets, sorts them by version and keeps at most
 * one entry per display name across all objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.LibManEditor
{
	internal class RebrandedLibraryCollectorService
	{
		#region Accessors

		internal static RebrandedLibraryCollectorService Instance { get; } = new RebrandedLibraryCollectorService();
		#endregion

		private RebrandedLibraryCollectorService()
		{
		}

		private void AddLibraryCandidatesToUpdateList(
			LibManObject.IManagedLibrary[] allLibraries, 
			LibManObject.ILibManObject lmo, 
			IEnumerable<LibManObject.ILibManItem> candidates, 
			Utilities.LList<RebrandedUpdateInformation> updateList)
		{
			// ConsiderRebrandings makes the shared update collector return rebranded libraries as
			// update items, and one configuration serves every candidate.
			UpdateVersionsCollectConfiguration config = new UpdateVersionsCollectConfiguration
			{
				ConsiderRebrandings = true,
			};

			foreach (LibManObject.ILibManItem libItemToUpdate in candidates)
			{
				// System libraries are skipped and never produce an entry.
				if (!libItemToUpdate.SystemLibrary)
				{
					Utilities.LList<LibManObject.IManagedLibrary> rebrandings = new Utilities.LList<LibManObject.IManagedLibrary>();
					rebrandings.AddRange(UpdateVersionsCollectorService.CollectUpdateItems(lmo, libItemToUpdate, allLibraries, config));

					string stLibraryName = LibraryCollectorService.Instance.DetermineLibManItemName(lmo, libItemToUpdate);

					RebrandedUpdateInformation newInfo = null;
					if (rebrandings.Count > 0)
					{
						// Sorting by version before building the info fixes the order of the
						// offered targets, and an item with no rebrandings yields no entry.
						rebrandings.Sort(ManagedLibraryByVersionComparer.Instance);
						newInfo = new RebrandedUpdateInformation(stLibraryName, rebrandings.ToArray());
					}

					if ((newInfo != null) && (!updateList.Any(
						info => info.DisplayName == newInfo.DisplayName)))
					{
						// There can only be one version update per library (via title and company),
						// so do not add one already added (may be the library itself and placeholders pointing to it).
						updateList.Add(newInfo);
					}
				}
			}
		}
		/// <summary>
		/// Collects all rebranded libraries.
		/// </summary>
		/// <returns>A collection of rebranded libraries.</returns>
		internal ICollection<RebrandedUpdateInformation> GetLibraries()
		{
			Utilities.LList<RebrandedUpdateInformation> updateList = new Utilities.LList<RebrandedUpdateInformation>();

			var lmObjects = LibraryCollectorService.Instance.GetLibManObjectList(true);

			if (lmObjects.Count == 0)
			{
				// With no library manager objects, the managed library list is not loaded and an
				// empty array is returned.
				return Array.Empty<RebrandedUpdateInformation>();
			}
			LibManObject.IManagedLibrary[] allLibraries = APEnvironment.ManagedLibraryMgr.GetAllLibraries(true);

			foreach (LibManObject.ILibManObject lmo in lmObjects)
			{
				IEnumerable<LibManObject.ILibManItem> candidates = LibraryCollectorService.Instance.GetCandidateLibraries(lmo);
				AddLibraryCandidatesToUpdateList(allLibraries, lmo, candidates, updateList);
			}
			return updateList;
		}
	}
}
