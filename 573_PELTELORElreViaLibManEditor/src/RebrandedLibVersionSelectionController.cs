using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.LibManEditor
{
	internal class RebrandedLibVersionSelectionController : ILibVersionSelectionViewListener, VersionCompatibilityManager.IVersionSelectionControl
	{
		#region Members

		private readonly ILibVersionSelectionModelListener _modelListener;
		private RebrandedPromptUpdateModel _tableModel;
		/// <summary>
		/// Starts empty rather than null. NewVersionAvailable or Initialize fills it.
		/// </summary>
		private ICollection<RebrandedUpdateInformation> _updateInformationList = new Utilities.LList<RebrandedUpdateInformation>();

		#endregion
		internal RebrandedLibVersionSelectionController(ILibVersionSelectionModelListener modelListener)
		{
			_modelListener = modelListener;
		}

		private void AddLibraryVersionUpdateToHashTable(RebrandedPromptUpdateNode node, Dictionary<string, string> dictUpdates)
		{
			object oldValue = node.GetValue(RebrandedPromptUpdateModel.COLIDX_CURRENTVERSION);
			object newValue = node.GetValue(RebrandedPromptUpdateModel.COLIDX_RECOMMENDED_VERSION);
			// A row holds either an exact current version with a Version recommendation, or a
			// plain string recommendation.
			if (oldValue is LibManObject.IExactVersion && newValue is Version)
			{
				LibManObject.IExactVersion versionOld = oldValue as LibManObject.IExactVersion;
				Version versionNew = newValue as Version;

				if (versionOld.ToString() != versionNew.ToString() && node.SetNewestVersion())
				{
					dictUpdates.Add(node.GetValue(RebrandedPromptUpdateModel.COLIDX_LIBRARY) + ": " + versionOld.ToString(), node.GetValue(RebrandedPromptUpdateModel.COLIDX_REBRANDED_LIBRARY) + ": " + versionNew.ToString());
				}
			}
			else if (newValue is String && node.SetNewestVersion())
			{
				// The indexer overwrites duplicates. The cast throws if the library column does
				// not hold a string.
				dictUpdates[(string)node.GetValue(RebrandedPromptUpdateModel.COLIDX_LIBRARY)] = (string)newValue;
			}
		}

		#region Controller Methods

		/// <summary>
		/// Checks if there are rebranded libraries to offer to update.
		/// </summary>
		/// <param name="bAutomaticUpdate"><see langword="true"/> indicates, that the version checker is not used in ElreVia with the library manager open.</param>
		/// <returns><see langword="true"/> rebranded libraries to update available.</returns>
		public bool NewVersionAvailable(bool bAutomaticUpdate)
		{
			// Collects again on every call and replaces the cached list that Initialize reuses.
			_updateInformationList = RebrandedLibraryCollectorService.Instance.GetLibraries();

			return _updateInformationList != null && _updateInformationList.Count > 0;
		}

		/// <summary>
		/// Initializes the view.
		/// </summary>
		public void Initialize()
		{
			// Stays registered until Save or Cancel unregisters it.
			LibVersionSelectionViewListenerSupervisor.Instance.Register(this);
			// Reuses the list from NewVersionAvailable, collecting again only when it is empty.
			if (_updateInformationList == null || _updateInformationList.Count == 0)
			{
				_updateInformationList = RebrandedLibraryCollectorService.Instance.GetLibraries();
			}
			if (_updateInformationList != null)
			{
				// An empty list still builds a model, which then shows a single already-up-to-date
				// row.
				_tableModel = new RebrandedPromptUpdateModel(_updateInformationList);

				_modelListener.SetTableModel(_tableModel);
				_modelListener.ShowHint(String.Format(Strings.VersionSelectionControlDescription, Strings.UpdateAction));
			}
			else
			{
				_modelListener.ShowHint(Strings.VersionSelection_NoLibrariesFound);
			}
		}

		/// <summary>
		/// Saves the changes made.
		/// </summary>
		public void Save()
		{
			if (_updateInformationList != null && _updateInformationList.Count > 0)
			{
				// Pending cell edits must be committed before the update service reads the
				// selections.
				_modelListener.FinalizeEditingAction();
				RebrandedLibraryVersionUpdateService svcUpdate = new RebrandedLibraryVersionUpdateService(_updateInformationList);
				svcUpdate.UpdateLibraryVersions();
			}
			// Unregisters even when there was nothing to save.
			LibVersionSelectionViewListenerSupervisor.Instance.UnRegister(this);
		}

		/// <summary>
		/// Cancels the changes made.
		/// </summary>
		public void Cancel()
		{
			LibVersionSelectionViewListenerSupervisor.Instance.UnRegister(this);
		}

		/// <summary>
		/// Sets all items to newest version.
		/// </summary>
		/// <returns>Dictionary with keys of affected subject and values of the new versions.</returns>
		public Dictionary<string, string> SetAllItemsToNewestVersion()
		{
			Dictionary<string, string> dictUpdates = new Dictionary<string, string>();
			// The model is null until Initialize has run.
			if (_tableModel is null)
			{
				return null;
			}
			for (int i = 0; i < _tableModel.Sentinel.ChildCount; i++)
			{
				if (_tableModel.Sentinel.GetChild(i) is RebrandedPromptUpdateNode node)
				{
					AddLibraryVersionUpdateToHashTable(node, dictUpdates);
				}
			}
			// Returns null rather than an empty dictionary when nothing changed.
			if (dictUpdates.Count > 0)
			{
				return dictUpdates;
			}
			return null;
		}
		#endregion

		#region ILibVersionSelectionViewListener

		/// <summary>
		/// The use case for a listener.
		/// </summary>
		public ELibVersionSelectionUsecase Usecase => ELibVersionSelectionUsecase.RebrandedLibrary;

		/// <summary>
		/// Enumerates all found libraries.
		/// </summary>
		/// <returns>An <see cref="IEnumerable{LibraryIdentification}"/> containing the library title and version.</returns>
		public IEnumerable<LibraryIdentification> GetAffectedLibraries()
		{
			// Requires Initialize to have built the model first.
			return _tableModel.GetAffectedLibraries();
		}

		#endregion
	}
}
