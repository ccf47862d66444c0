using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.LibManEditor
{
	/// <summary>
	/// This is a control hosting a user control to update library versions.
	/// </summary>
	public partial class RebrandedLibVersionSelectionControl : UserControl, VersionCompatibilityManager.IVersionSelectionControl2, ILibVersionSelectionModelListener
	{
		/// <summary>
		/// Every interface call is forwarded to a controller that receives this control as its
		/// model listener.
		/// </summary>
		private readonly ILibVersionSelectionViewListener _viewListener;
		/// <summary>
		/// Initializes a new instance of the <see cref="RebrandedLibVersionSelectionControl"/> class.
		/// </summary>
		public RebrandedLibVersionSelectionControl()
		{
			InitializeComponent();
			// Created after InitializeComponent, because the controller's SetTableModel and
			// ShowHint calls use the designer fields.
			_viewListener = new RebrandedLibVersionSelectionController(this);
		}
		/// <summary>
		/// Determines, whether there are library updates/rebranded libraries to offer to update.
		/// </summary>
		/// <param name="bAutomaticUpdate">Indicates whether automatic update is on.</param>
		/// <returns><see langword="true"/> there is a candidate for update/rebranding.</returns>
		public bool NewVersionAvailable(bool bAutomaticUpdate)
		{
			return _viewListener.NewVersionAvailable(bAutomaticUpdate);
		}

		/// <summary>
		/// Initializes the view to pick up changes.
		/// </summary>
		public void Initialize()
		{
			_viewListener.Initialize();
		}

		/// <summary>
		/// Saves the changes.
		/// </summary>
		public void Save()
		{
			_viewListener.Save();
		}

		/// <summary>
		/// Cancels changes.
		/// </summary>
		public void Cancel()
		{
			_viewListener.Cancel();
		}

		/// <summary>
		/// Sets all items to newest version.
		/// </summary>
		/// <returns>Dictionary with keys of affected subject and values of the new versions.</returns>
		public Dictionary<string, string> SetAllItemsToNewestVersion()
		{
			return _viewListener.SetAllItemsToNewestVersion();
		}

		/// <summary>
		/// ID of the version selection control provider.
		/// </summary>
		public Guid Provider
		{
			get
			{
				return RebrandedLibVersionSelectionControlProvider.GUID;
			}
		}

		/// <summary>
		/// Sets the table model of the view.
		/// </summary>
		/// <param name="tableModel">The table model.</param>
		public void SetTableModel(Controls.Controls.ITreeTableModel tableModel)
		{
			_treeTableView.Model = tableModel;
		}

		/// <summary>
		/// If applicable shows hint to the user. If hint is null, hint will be hidden.
		/// </summary>
		/// <param name="stHint">The hint.</param>
		public void ShowHint(string stHint)
		{
			_noteLabel.Text = stHint;
		}

		/// <summary>
		/// The modifications of the edited tree nodes need to be closed as soon as possible
		/// since the table model has to check for the validity of the modifications.
		/// </summary>
		public void FinalizeEditingAction()
		{
			// Commits pending edits in the update-action column. Save calls this before building
			// the replacement table, so the model sees the latest choices.
			foreach (Controls.Controls.TreeTableViewNode node in _treeTableView.Nodes)
			{
				node.EndEdit(RebrandedPromptUpdateModel.COLIDX_UPDATEACTION);
			}
		}
	}
}
