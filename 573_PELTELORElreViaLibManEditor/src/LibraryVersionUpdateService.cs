namespace PELTELOR.ElreVia.LibManEditor
{
	using System;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.Linq;

	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.LibManObject;
	using PELTELOR.ElreVia.Utilities;

	/// <summary>
	/// Service for updates of library versions
	/// </summary>
	internal class LibraryVersionUpdateService
	{
		/// <summary>
		/// Table with library names to be replaced.
		/// Table entries in the form: 
		///		old lib display name	->	new display name
		///	or, included version
		///		old lib display name	->	new display name [newVersion]
		/// </summary>
		private readonly LDictionary<string, string> _replacementTable;

		/// <summary>
		/// Creates a new LibraryVersionUpdateService for the update of library versions,
		/// taking the update information from the selected update informations provided by the LibraryCPUHistoryUpdateWizard.
		/// </summary>
		/// <param name="updateInformations">the update information which can selected by the user in the wizard</param>
		internal LibraryVersionUpdateService(IEnumerable<UpdateInformation> updateInformations)
		{
			// With no updates the table stays null, which UpdateLibraryVersions checks before
			// doing anything.
			if (updateInformations == null || !updateInformations.Any())
			{
				return;
			}
			// create internal library version replacement table
			_replacementTable = CreateReplacementTable(updateInformations);
		}

		/// <summary>
		/// Constructor taking a replacement table.
		/// </summary>
		/// <param name="replacementTable">Collection of replacements in the form 
		///		old [version=x.y.z.*] -> new [version=x.y.z.5]
		///	 or the form
		///		#oldplaceholdername -> new library [version=x.y.z.5]</param>
		protected LibraryVersionUpdateService(LDictionary<string, string> replacementTable)
		{
			this._replacementTable = replacementTable;
		}

		/// <summary>
		/// Creates the library replacement table from the selected update versions.
		/// </summary>
		/// <param name="updateInformations">the library updates</param>
		/// <returns>the replacement table</returns>
		protected virtual LDictionary<string, string> CreateReplacementTable(IEnumerable<UpdateInformation> updateInformations)
		{
			LDictionary<string, string> resultTable = new LDictionary<string, string>();

			foreach (UpdateInformation update in updateInformations)
			{
				// Libraries the user did not choose a version for are left out of the table.
				if (update.SelectedUpdateVersion == null)
				{
					continue;
				}

				if (UpdateToNewestVersion(update, resultTable) == false)
				{
					resultTable[update.DisplayName] = string.Format("{0}, {1} ({2})",
						update.Title, update.SelectedUpdateVersion, update.Company);
				}
			}
			return resultTable;
		}

		/// <summary>
		/// Updates the library version of the referenced library (in case it was changed to update a project/device 
		/// to newest library versions with the help of the libman settings).
		/// </summary>
		/// <param name="update">version update information for a certain library instance</param>
		/// <param name="replacementTable">the replacement table itself (output)</param>
		/// <returns>false, if a re-assignment to the newest version was not possible</returns>
		protected bool UpdateToNewestVersion(UpdateInformation update, LDictionary<string, string> replacementTable)
		{
			// A name like "Ph = Lib" is a placeholder; it is stored as "#Ph" mapped to the
			// hard-coded library name. Example: "Ph = Util, 1.0 (X)" gives the key "#Ph".
			if (update.DisplayName.Contains(" = "))
			{
				int replacedLibraryNameEnd = update.DisplayName.IndexOf(" = ");
				string replacedLibraryName = "#" + update.DisplayName.Substring(0, replacedLibraryNameEnd);
				replacementTable[replacedLibraryName] = update.HardCodedLibDisplayName;
				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Checks if a library in the library manager requires a version update
		/// </summary>
		/// <param name="lmo">the library manager object</param>
		/// <param name="lmi">the library to check</param>
		/// <returns>true if version update may be required</returns>
		private bool IsUpdateOfLibraryRequired(ILibManObject lmo, ILibManItem lmi)
		{
			bool requireUpdateOfLibraryVersion = false;
			string libraryName = lmi.Name;
			if (lmi is IManagedLibManItem)
			{
				IManagedLibrary ml = ((IManagedLibManItem)lmi).ManagedLibrary;
				// An unresolved managed library needs an update only when its replacement can be
				// found; otherwise it is skipped.
				if (ml == null)
				{ // library is unresolved: check whether the replacement leads to an available managed library

					{
						IManagedLibraryRepository mlr;
						string stReplacementLibrary;
						if (_replacementTable.TryGetValue(lmi.Name, out stReplacementLibrary))
						{
							ml = APEnvironment.ManagedLibraryMgr.FindLibrary(stReplacementLibrary, out mlr);
						}
					}

					if (ml == null)
					{ // this managed library is generally not available --> do nothing
						return false;
					}
					else
					{
						requireUpdateOfLibraryVersion = true;
					}
				}
			}
			else if (lmi is RedirectedPlaceholderItem)
			{
				// Redirected placeholders are looked up by their default resolution, not by their
				// own name.
				libraryName = (((RedirectedPlaceholderItem)lmi)).DefaultResolution;
			}
			else if (lmi is IPlaceholderLibManItem)
			{
				// nothing to do for hardcoded libraries as placeholders, because the placeholder name is the hardcoded library name
				if (!APEnvironment.HardCodedUpdateProvider.ExistsHardCodedLibrary(libraryName))
				{
					// Normal resolution of placeholder. No conditional placeholders
					libraryName = LibManEvaluationService.Instance.GetPlaceholderDisplayName((ILibManObject5)lmo, lmi);
				}
			}
			else
			{ // only managed libraries and placeholders are relevant for version updates
				return false;
			}

			if (requireUpdateOfLibraryVersion || _replacementTable.ContainsKey(libraryName))
			{
				requireUpdateOfLibraryVersion = true;
			}
			return requireUpdateOfLibraryVersion;
		}

		/// <summary>
		/// Checks if candidates in the library manager require a version update
		/// </summary>
		/// <param name="lmo">the library manager object</param>
		/// <param name="candidates">the candidate libraries</param>
		/// <returns>true if version update may be required</returns>
		private bool IsUpdateOfLibrariesRequired(ILibManObject lmo, IEnumerable<ILibManItem> candidates)
		{
			foreach (ILibManItem lmi in candidates)
			{
				if (IsUpdateOfLibraryRequired(lmo, lmi))
					return true;
			}
			return false;
		}

		/// <summary>
		/// Creates the replacement for a certain <see cref="ILibManItem"/> item in the library manager
		/// </summary>
		/// <param name="lmo"></param>
		/// <param name="lmi"></param>
		/// <param name="lmoToModify"></param>
		/// <param name="stLmiName"></param>
		/// <param name="bIsUnboundPlaceholder"></param>
		/// <param name="bFailed"></param>
		private ILibManItem CreateUpdatedLibManItem(ILibManObject lmo, ILibManItem lmi, ILibManObject lmoToModify,
			string stLmiName, bool bIsUnboundPlaceholder, out bool bFailed)
		{
			bFailed = false;
			ILibManItem newLib = null;

			string replacementLibName;
			if (!_replacementTable.TryGetValue(stLmiName, out replacementLibName))
			{
				return null;
			}
			// A version containing "*" is created from the name without a repository lookup;
			// ILibManObject5 is required for that.
			if (lmo is ILibManObject5 && replacementLibName.Contains("*"))
			{
				newLib = (lmo as ILibManObject5).CreateManagedLibManItem(replacementLibName, -1); // note: replacementLibName contains also version --> create 
			}
			else
			{
				IManagedLibraryRepository repo;
				IManagedLibrary newMLib = APEnvironment.ManagedLibraryMgr.FindLibrary(replacementLibName, out repo);
				// bFailed makes the caller skip the item; nothing is created or redirected.
				if (newMLib == null)
				{
					bFailed = true;
					return null;
				}
				// An unbound placeholder is not replaced by an item; it gets a redirection instead
				// and null is returned, with no leading "#" in the placeholder name.
				if (bIsUnboundPlaceholder && lmoToModify is ILibManObject5)
				{
					// unresolved placeholder: issue a placeholder -> managed library transition info
					string inStirng = lmi.Name;
					if (inStirng.StartsWith("#"))
					{
						inStirng = inStirng.Substring(1);
					}
					(lmoToModify as ILibManObject5).PlaceholderRedirection?.SetRedirectedPlaceholderResolution(inStirng, replacementLibName);
				}
				else
				{
					newLib = lmoToModify.CreateManagedLibManItem(newMLib);
				}
			}
			return newLib;
		}
		/// <summary>
		/// Saves the library manager object and resolves the unbound placeholders of the updated libraries
		/// </summary>
		/// <param name="metaLmo"></param>
		/// <param name="updatedLibItems"></param>
		private void SaveModifiedLibManObject(IMetaObject metaLmo, LList<ILibManItem> updatedLibItems)
		{
			// Saves only when the object was obtained for modification and not released by the
			// catch block.
			if (metaLmo != null && metaLmo.IsToModify)
			{
				// save the updated lib man instance
				APEnvironment.ObjectMgr.SetObject(metaLmo, true, null);

				foreach (ILibManItem libItem in updatedLibItems)
				{
					ILibManItem libManItem = null;
					if (libItem is IPlaceholderLibManItem)
					{
						// Placeholders are found again by name and resolver guid, since the saved
						// object holds fresh items.
						Guid phGuid = (libItem as IPlaceholderLibManItem2)?.ResolverGuid ?? Guid.Empty;
						libManItem = LibManEvaluationService.Instance.FindPlaceholderLibraryInLibMan(metaLmo.ProjectHandle,
							metaLmo.ObjectGuid, libItem.Name, phGuid);
					}
					else
					{
						libManItem = LibManEvaluationService.Instance.FindLibraryInLibMan(metaLmo.ProjectHandle,
							metaLmo.ObjectGuid, libItem.Name);
					}

					if (libManItem != null)
					{
						APEnvironment.LibraryLoader.ResolveUnboundPlaceholdersRecursively(
							metaLmo.ProjectHandle, metaLmo.ObjectGuid, libManItem, null);
					}
				}
			}
		}

		/// <summary>
		/// Updates the library version of a single <see cref="ILibManItem"/> instance
		/// </summary>
		/// <param name="lmo"></param>
		private void UpdateLibraryVersionOfLibManItem(ILibManObject lmo, ILibManItem lmi, ILibManObject lmoToModify, LList<ILibManItem> updatedLibItems)
		{
			if (lmi is IManagedLibManItem || lmi is IPlaceholderLibManItem)
			{
				string libItemName = lmi.Name;
				string newLibName;
				bool bIsUnboundPlaceholder = false;
				#region *** distinguish placeholder replacement ***
				if (lmi is RedirectedPlaceholderItem)
				{
					bIsUnboundPlaceholder = true;
					libItemName = (lmi as RedirectedPlaceholderItem).DefaultResolution;
				}
				else if (Common.IsUnboundPlaceholder((ILibManObject5)lmo, lmi, out newLibName))
				{
					bIsUnboundPlaceholder = true;
					libItemName = newLibName;
				}
				#endregion
				bool bFailed;
				ILibManItem newLib = CreateUpdatedLibManItem(lmo, lmi, lmoToModify, libItemName, bIsUnboundPlaceholder, out bFailed);
				if (bFailed)
				{
					return;
				}

				// A new item takes over the old item's properties and replaces it; a null result
				// means a redirection was set, so the old item is kept and resolved after saving.
				if (newLib != null)
				{
					// copy all properties to the new reference
					LibManEvaluationService.Instance.CopyLibManItemProperties(lmi, newLib, lmoToModify, lmoToModify);
					lmoToModify.Remove(lmi);
					lmoToModify.Add(newLib);
					updatedLibItems.Add(newLib);
					return;
				}
				updatedLibItems.Add(lmi);
			}
		}

		/// <summary>
		/// Update library versions of a single ILibManObject
		/// </summary>
		/// <param name="lmo">the library manager object</param>
		private void UpdateLibraryVersionsOfLibMan(ILibManObject lmo)
		{
			IEnumerable<ILibManItem> candidateLibraries = LibraryCollectorService.Instance.GetCandidateLibraries(lmo);
			// The cheap check on the read-only object avoids taking the object for modification
			// when nothing changes.
			if (!IsUpdateOfLibrariesRequired(lmo, candidateLibraries))
			{   // quick exit: no library requires a version update
				return;
			}
			IMetaObject metaLmo = null;
			LList<ILibManItem> updatedLibItems = new LList<ILibManItem>(); // updated lib man item set of new items
			try
			{
				metaLmo = APEnvironment.ObjectMgr.GetObjectToModify(lmo.MetaObject.ProjectHandle, lmo.MetaObject.ObjectGuid);
				Debug.Assert(metaLmo != null);
				ILibManObject lmoToModify = metaLmo.Object as ILibManObject;
				if (lmoToModify == null)
				{
					return;
				}
				// Candidates are collected again from the object taken for modification, because
				// items of the read-only copy cannot be removed from it.
				candidateLibraries = LibraryCollectorService.Instance.GetCandidateLibraries(lmoToModify);
				foreach (ILibManItem lmiCandidate in candidateLibraries)
				{
					// replcale libraries if necessary
					UpdateLibraryVersionOfLibManItem(lmo, lmiCandidate, lmoToModify, updatedLibItems);
				}
			}
			catch
			{
				// On an error the changes are dropped and metaLmo is set to null, so the finally
				// block does not save them.
				if (metaLmo?.IsToModify == true)
				{
					APEnvironment.ObjectMgr.SetObject(metaLmo, false, null);
					metaLmo = null; // do not try again below
				}
			}
			finally
			{
				SaveModifiedLibManObject(metaLmo, updatedLibItems);
			}
		}

		/// <summary>
		/// Update library versions of library manager objects in the project 
		/// selected by the user in the user interface
		/// </summary>
		internal void UpdateLibraryVersions()
		{
			// Does nothing when the constructor got no updates or no version was selected.
			if (_replacementTable == null || _replacementTable.Count == 0)
			{
				return;
			}
			IEnumerable<ILibManObject> targetLmos = LibraryCollectorService.Instance.GetLibManObjectList(true);
			foreach (ILibManObject lmoCandidate in targetLmos)
			{
				UpdateLibraryVersionsOfLibMan(lmoCandidate);
			}
		}
	}
}
