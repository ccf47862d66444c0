/*
 * Lets the user view, add, modify, remove and reorder repository sources shown in a two-column
 * tree table. On load the view gets a new RepositoryModel, which fills itself from the repository
 * singleton. The add, modify, remove and move handlers call into that model, which updates both
 * the singleton's source list and the view rows. Afterwards each handler recomputes the button
 * states through UpdateControlStates. Every action works on the repository in the focused row, and
 * exceptions from the model or the sub-dialog are reported through the message service instead of
 * being propagated.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.VisualStyles.Resources;

#pragma warning disable 1591 // Missing XML comment for publicly visible type or member.

namespace PELTELOR.ElreVia.VisualStyles
{
	[global::System.Diagnostics.CodeAnalysis.SuppressMessage("AP.Patterns", "Pat002", Justification = "No F1 help available")]
	[AssociatedOnlineHelpTopic("core_visualization.chm::/_visu_install_style.htm")]
	public class EditRepositoryLocationsDialog : Form
	{
		private System.Windows.Forms.Label	_repositoriesLabel;
		private System.Windows.Forms.Button	_addButton;
		private System.Windows.Forms.Button	_modifyButton;
		private System.Windows.Forms.Button	_removeButton;
		private TreeTableView				_repositoriesView;
		private System.Windows.Forms.Label	_divider;
		private System.Windows.Forms.Button	_closeButton;
		private System.Windows.Forms.Button	_moveUpButton;
		private System.Windows.Forms.Button	_moveDownButton;
		private System.ComponentModel.IContainer components;
		
		public EditRepositoryLocationsDialog()
		{
			InitializeComponent();
		}
		
		protected override void Dispose(bool disposing)
		{
			if (disposing && (this.components != null))
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}
		
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			
			// The designer leaves Model null, so the list is built here when the dialog opens and
			// reflects the repository sources at that moment.
			_repositoriesView.Model = new RepositoryModel();
			// Splits the width left after a vertical scrollbar two-thirds to location and
			// one-third to name; e.g. a 400 px view with a 17 px scrollbar leaves 383, giving 255
			// and 127 after integer division.
			int nWidth = _repositoriesView.Width - SystemInformation.VerticalScrollBarWidth;
			_repositoriesView.Columns[0].Width = 2 * nWidth / 3;
			_repositoriesView.Columns[1].Width = 1 * nWidth / 3;
			
			UpdateControlStates(
				true);
		}
		
		private void UpdateControlStates(
			bool bFocusRepositoriesView)
		{
			IRepositorySource repository = this.SelectedRepository;
			
			_addButton.Enabled = true;
			// Modify and remove stay disabled when nothing is focused or the source is internal;
			// reordering is decided by the model alone.
			_modifyButton.Enabled = (repository != null) && (!repository.Internal);
			_removeButton.Enabled = (repository != null) && (!repository.Internal);
			// A null selection is never found by the model, so both move buttons end up disabled.
			_moveUpButton.Enabled = this.Model.CanMoveUp(repository);
			_moveDownButton.Enabled = this.Model.CanMoveDown(repository);
			
			if (bFocusRepositoriesView)
			{
				_repositoriesView.Focus();
			}
		}
		
		private RepositoryModel Model
		{
			get
			{
				return (RepositoryModel)_repositoriesView.Model;
			}
		}
		
		/// <summary>
		/// Reads the focused row, not merely a selected one, and returns null when it is not a
		/// RepositoryNode; the setter selects and focuses the row for a repository and does nothing
		/// when the view returns no node for it.
		/// </summary>
		private IRepositorySource SelectedRepository
		{
			get
			{
				TreeTableViewNode viewNode = _repositoriesView.FocusedNode;
				RepositoryNode modelNode = _repositoriesView.GetModelNode(viewNode) as RepositoryNode;
					if (modelNode == null)
						return null;
				return modelNode.Repository;
			}

			set
			{
				RepositoryNode modelNode = this.Model.GetRepositoryNode(value);
				TreeTableViewNode viewNode = _repositoriesView.GetViewNode(modelNode);
				if (viewNode != null)
				{
					viewNode.Selected = true;
					viewNode.Focus(0);
				}
			}
		}
			
		/// <summary>
		/// Asks the repository singleton whether the folder and name can hold a repository and
		/// shows the collected messages when they cannot; the result lets callers stop before
		/// anything changes.
		/// </summary>
		private bool AssertConsistency(
			string stRootFolder,
			string stReposName)
		{
			IEnumerable<string> vecErrorMessages;
			bool bConsistent = Repository.Singleton.CheckConsistency(
				stRootFolder,
				stReposName,
				out vecErrorMessages);
			if (!bConsistent)
			{
				Utilities.ShowConsistencyMessageBox(
					string.Format(Strings.InvalidRepositoryTarget, stRootFolder),
					vecErrorMessages);
			}
			return bConsistent;
		}
		
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EditRepositoryLocationsDialog));
			this._repositoriesLabel = new System.Windows.Forms.Label();
			this._addButton = new System.Windows.Forms.Button();
			this._modifyButton = new System.Windows.Forms.Button();
			this._removeButton = new System.Windows.Forms.Button();
			this._repositoriesView = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
			this._divider = new System.Windows.Forms.Label();
			this._closeButton = new System.Windows.Forms.Button();
			this._moveUpButton = new System.Windows.Forms.Button();
			this._moveDownButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// _repositoriesLabel
			// 
			resources.ApplyResources(this._repositoriesLabel, "_repositoriesLabel");
			this._repositoriesLabel.Name = "_repositoriesLabel";
			// 
			// _addButton
			// 
			resources.ApplyResources(this._addButton, "_addButton");
			this._addButton.Name = "_addButton";
			this._addButton.Click += new System.EventHandler(this.OnAddButtonClick);
			// 
			// _modifyButton
			// 
			resources.ApplyResources(this._modifyButton, "_modifyButton");
			this._modifyButton.Name = "_modifyButton";
			this._modifyButton.Click += new System.EventHandler(this.OnModifyButtonClick);
			// 
			// _removeButton
			// 
			resources.ApplyResources(this._removeButton, "_removeButton");
			this._removeButton.Name = "_removeButton";
			this._removeButton.Click += new System.EventHandler(this.OnRemoveButtonClick);
			// 
			// _repositoriesView
			// 
			this._repositoriesView.AllowColumnReorder = false;
			resources.ApplyResources(this._repositoriesView, "_repositoriesView");
			this._repositoriesView.AutoRestoreSelection = false;
			this._repositoriesView.BackColor = System.Drawing.SystemColors.Window;
			this._repositoriesView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this._repositoriesView.DoNotShrinkColumnsAutomatically = false;
			this._repositoriesView.ForceFocusOnClick = false;
			this._repositoriesView.GridLines = false;
			this._repositoriesView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this._repositoriesView.HideSelection = false;
			this._repositoriesView.ImmediateEdit = false;
			this._repositoriesView.Indent = 20;
			this._repositoriesView.KeepColumnWidthsAdjusted = false;
			this._repositoriesView.Model = null;
			this._repositoriesView.MultiSelect = false;
			this._repositoriesView.Name = "_repositoriesView";
			this._repositoriesView.NoSearchStrings = false;
			this._repositoriesView.OnlyWhenFocused = false;
			this._repositoriesView.OpenEditOnDblClk = false;
			this._repositoriesView.ReadOnly = false;
			this._repositoriesView.Scrollable = true;
			this._repositoriesView.ShowLines = false;
			this._repositoriesView.ShowPlusMinus = false;
			this._repositoriesView.ShowRootLines = false;
			this._repositoriesView.ToggleOnDblClk = false;
			this._repositoriesView.SelectionChanged += new System.EventHandler(this.OnRepositoriesViewSelectionChanged);
			// 
			// _divider
			// 
			resources.ApplyResources(this._divider, "_divider");
			this._divider.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this._divider.Name = "_divider";
			// 
			// _closeButton
			// 
			resources.ApplyResources(this._closeButton, "_closeButton");
			this._closeButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this._closeButton.Name = "_closeButton";
			// 
			// _moveUpButton
			// 
			resources.ApplyResources(this._moveUpButton, "_moveUpButton");
			this._moveUpButton.Name = "_moveUpButton";
			this._moveUpButton.Click += new System.EventHandler(this.OnMoveUpButtonClick);
			// 
			// _moveDownButton
			// 
			resources.ApplyResources(this._moveDownButton, "_moveDownButton");
			this._moveDownButton.Name = "_moveDownButton";
			this._moveDownButton.Click += new System.EventHandler(this.OnMoveDownButtonClick);
			// 
			// EditRepositoryLocationsDialog
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this._moveDownButton);
			this.Controls.Add(this._moveUpButton);
			this.Controls.Add(this._closeButton);
			this.Controls.Add(this._divider);
			this.Controls.Add(this._repositoriesView);
			this.Controls.Add(this._removeButton);
			this.Controls.Add(this._modifyButton);
			this.Controls.Add(this._addButton);
			this.Controls.Add(this._repositoriesLabel);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "EditRepositoryLocationsDialog";
			this.ShowInTaskbar = false;
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		/// <summary>
		/// Only button states are refreshed here; focus is not forced onto the view.
		/// </summary>
		private void OnRepositoriesViewSelectionChanged(object sender, EventArgs e)
		{
			UpdateControlStates(
				false);
		}

		private void OnAddButtonClick(object sender, EventArgs e)
		{
			try
			{
				EditRepositoryLocationDialog dlg = new EditRepositoryLocationDialog();
				dlg.Initialize(
					null);
				// The same GUID must be passed to RestoreStateWithPosition and StoreState so the
				// location dialog's stored placement is found again.
				Guid guid = new Guid("{BB10ABA0-D718-4a77-9AB3-E42063A40A73}");
				DialogHelper.RestoreStateWithPosition(
					dlg,
					guid);
				// Short-circuit: the consistency check runs only after OK, and state is stored and
				// the source added only when both pass; cancel or a failed check changes nothing.
				if (dlg.ShowDialog(this) == DialogResult.OK &&
					this.AssertConsistency(
						dlg.ReposLocation,
						dlg.ReposName))
				{
					DialogHelper.StoreState(
						dlg,
						guid);
					// The focused repository is passed as successor, so the new entry goes in
					// front of it, or at the end when nothing is focused.
					RepositoryNode node = this.Model.Add(
						dlg.ReposLocation,
						dlg.ReposName,
						this.SelectedRepository);
					TreeTableViewNode viewNode = _repositoriesView.GetViewNode(node);
					if (viewNode != null)
					{
						viewNode.Selected = true;
						viewNode.Focus(0);
					}
				}
			}
			catch (Exception ex)
			{
				APEnvironment.Engine.MessageService.Error(ex.Message);
			}
			UpdateControlStates(
				true);
		}

		private void OnRemoveButtonClick(object sender, EventArgs e)
		{
			try
			{
				string stMsg = Strings.RemoveRepositoryPrompt;
				// No is the default offered; Yes removes with the destroy flag true, No removes
				// with it false, and any other result leaves the source in place.
				switch (APEnvironment.Engine.MessageService.Prompt(stMsg, PromptChoice.YesNo, PromptResult.No))
				{
					case PromptResult.Yes:
						this.Model.Remove(this.SelectedRepository, true);
						break;
					
					case PromptResult.No:
						this.Model.Remove(this.SelectedRepository, false);
						break;
				}
			}
			catch (Exception ex)
			{
				APEnvironment.Engine.MessageService.Error(ex.Message);
			}
			UpdateControlStates(
				true);
		}

		private void OnModifyButtonClick(object sender, EventArgs e)
		{
			try
			{
				EditRepositoryLocationDialog dlg = new EditRepositoryLocationDialog();
				dlg.Initialize(
					this.SelectedRepository);
				if (dlg.ShowDialog(this) == DialogResult.OK)
				{
					bool bMove = false;
					// Both paths are normalized before comparing, so differences only in how the
					// path is written do not count as a location change.
					string stOldRootFolder = Utilities.NormalizePath(
						this.SelectedRepository.RootFolder,
						true);
					string stNewRootFolder = Utilities.NormalizePath(
						dlg.ReposLocation, 
						true);
					bool bLocationChanged = stOldRootFolder != stNewRootFolder;

					// When the location is unchanged the check is skipped and bConsistent is true,
					// so a name-only edit is applied with bMove false.
					bool bConsistent = !bLocationChanged ||
						this.AssertConsistency(
							stNewRootFolder,
							dlg.ReposName);
					if (bLocationChanged && bConsistent)
					{
						string stMsg = Strings.ModifyRepositoryPrompt;
						switch (APEnvironment.Engine.MessageService.Prompt(stMsg, PromptChoice.YesNo, PromptResult.Yes))
						{
							case PromptResult.No:
								bMove = false;
								break;
							
							case PromptResult.Yes:
								bMove = true;
								break;
							
							// Any other prompt result returns without modifying and without
							// refreshing the button states.
							default:
								return;
						}
					}
					if (bConsistent)
						this.Model.Modify(this.SelectedRepository, dlg.ReposLocation, dlg.ReposName, bMove);
				}
			}
			catch (Exception ex)
			{
				APEnvironment.Engine.MessageService.Error(ex.Message);
			}
			UpdateControlStates(
				true);
		}

		private void OnMoveUpButtonClick(object sender, EventArgs e)
		{
			try
			{
				this.Cursor = Cursors.WaitCursor;

				// The repository is captured before the move because its row is removed and
				// reinserted; assigning it back reselects and refocuses the moved row.
				IRepositorySource repository = this.SelectedRepository;
				this.Model.MoveUp(repository);
				this.SelectedRepository = repository;
			}
			catch (Exception ex)
			{
				APEnvironment.Engine.MessageService.Error(ex.Message);
			}
			finally
			{
				// Restores the cursor even when the move throws.
				this.Cursor = Cursors.Default;
			}
			UpdateControlStates(
				true);
		}

		private void OnMoveDownButtonClick(object sender, EventArgs e)
		{
			try
			{
				this.Cursor = Cursors.WaitCursor;

				IRepositorySource repository = this.SelectedRepository;
				this.Model.MoveDown(repository);
				this.SelectedRepository = repository;
			}
			catch (Exception ex)
			{
				APEnvironment.Engine.MessageService.Error(ex.Message);
			}
			finally
			{
				this.Cursor = Cursors.Default;
			}
			UpdateControlStates(
				true);
		}
	}
}

#pragma warning restore 1591
