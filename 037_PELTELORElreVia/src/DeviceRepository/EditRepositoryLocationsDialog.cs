/*
 * Dialog where the user lists, adds, edits, removes and reorders device repository locations. Each
 * button handler asks the user through a sub-dialog or prompt where needed, then calls the
 * matching RepositoryModel operation with the focused repository. Errors are reported through the
 * message service rather than thrown. Every path that finishes the handler ends with
 * UpdateControlStates, so the buttons follow the new selection and order.
 */
using System;
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceRepository
{
	[AssociatedOnlineHelpTopicAttribute("ELREVIA.chm::/_fenvavel_cmd_device_repository.htm")]
	public partial class EditRepositoryLocationsDialog : System.Windows.Forms.Form
	{
		#region Construction

		public EditRepositoryLocationsDialog()
		{
			InitializeComponent();
		}

		#endregion

		#region Eventhandler

		/// <summary>
		/// The model is created on load rather than in the constructor. The column widths are then
		/// split 1:6:3 over the width not covered by a vertical scroll bar. Example: a 500-pixel
		/// view with no scroll bar gives 50, 300 and 150.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// fill repository view
			_repositoriesView.Model = new RepositoryModel();

			int nVerticalScrollWidth = _repositoriesView.VerticalScroll.Visible ? SystemInformation.VerticalScrollBarWidth : 0;
			int nViewWidth = _repositoriesView.Width - nVerticalScrollWidth;

			_repositoriesView.Columns[0].Width = nViewWidth / 10;
			_repositoriesView.Columns[1].Width = nViewWidth * 6 / 10;
			_repositoriesView.Columns[2].Width = nViewWidth * 3 / 10;

			// update control states
			UpdateControlStates(true);
		}

		#region Repositories view events

		private void OnRepositoriesViewSelectionChanged(object sender, EventArgs e)
		{
			UpdateControlStates(false);
		}

		#endregion

		#region Buttons Add, Remove, Modify, Move up and Move down

		private void OnAddButtonClick(object sender, EventArgs e)
		{
			try
			{
				EditRepositoryLocationDialog locationDialog = new EditRepositoryLocationDialog();

				locationDialog.Initialize(null);
				if (locationDialog.ShowDialog(this) == DialogResult.OK
					&& AssertConsistency(locationDialog.ReposLocation))
				{
					// Passing the selected repository as successor inserts the new entry above it.
					// The new row is then selected and focused.
					RepositoryNode node = Model.Add(locationDialog.ReposLocation, locationDialog.ReposName, SelectedRepository);

					TreeTableViewNode viewNode = _repositoriesView.GetViewNode(node);
					if (viewNode != null)
					{
						viewNode.Selected = true;
						viewNode.Focus(0);
					}
				}
			}
			catch(Exception ex)
			{
				APEnvironment.MessageService.Error(ex.Message, "Exception");
			}

			UpdateControlStates(true);
		}

		private void OnRemoveButtonClick(object sender, EventArgs e)
		{
			try
			{
				// Yes removes the source with destroy set, No removes it without, and Cancel (or
				// any other result) leaves it alone. The prompt preselects No.
				switch (APEnvironment.MessageService.Prompt(Strings.RemoveRepositoryPrompt, PromptChoice.YesNoCancel, PromptResult.No, "RemoveRepositoryPrompt"))
				{
					case PromptResult.Yes:
						Model.Remove(SelectedRepository, true);
						break;
					case PromptResult.No:
						Model.Remove(SelectedRepository, false);
						break;
				}
			}
			catch (Exception ex)
			{
				APEnvironment.MessageService.Error(ex.Message, "Exception");
			}

			UpdateControlStates(true);
		}

		private void OnModifyButtonClick(object sender, EventArgs e)
		{
			try
			{
				EditRepositoryLocationDialog editRepositoryLocationDialog = new EditRepositoryLocationDialog();

				editRepositoryLocationDialog.Initialize(SelectedRepository);
				if (editRepositoryLocationDialog.ShowDialog(this) == DialogResult.OK)
				{
					bool bMove = false;

					// Both paths are normalized and lower-cased, so a change that differs only in
					// case or form does not count as a new location. In that case bMove stays
					// false and no prompt is shown.
					string stOldLocation = Common.NormalizePath(SelectedRepository.LocationUrl).ToLowerInvariant();
					string stLocation = Common.NormalizePath(editRepositoryLocationDialog.ReposLocation).ToLowerInvariant();
					if (stOldLocation != stLocation && AssertConsistency(stLocation))
					{
						switch (APEnvironment.MessageService.Prompt(Strings.ModifyRepositoryPrompt, PromptChoice.YesNoCancel, PromptResult.Yes, "ModifyRepositoryPrompt"))
						{
							case PromptResult.Yes:
								bMove = true;
								break;
							case PromptResult.No:
								bMove = false;
								break;
							// Cancel returns from inside the try. Neither Modify nor
							// UpdateControlStates runs.
							default:
								return;
						}
					}

					// The location is passed as entered, not in the lower-cased form used for the
					// comparison.
					Model.Modify(SelectedRepository, editRepositoryLocationDialog.ReposLocation, editRepositoryLocationDialog.ReposName, bMove);
				}
			}
			catch(Exception ex)
			{
				APEnvironment.MessageService.Error(ex.Message, "Exception");
			}

			UpdateControlStates(true);
		}
		
		private void OnMoveUpButtonClick(object sender, EventArgs e)
		{
			try
			{
				this.Cursor = Cursors.WaitCursor;
				// The repository is kept in a local because moving removes and reinserts its row.
				// Assigning it back afterwards selects and focuses the moved row again.
				IRepositorySource repository = SelectedRepository;
				Model.MoveUp(repository);
				SelectedRepository = repository;
			}
			catch (Exception ex)
			{
				APEnvironment.MessageService.Error(ex.Message, "Exception");
			}
			finally
			{
				this.Cursor = Cursors.Default;
			}

			UpdateControlStates(true);
		}

		private void OnMoveDownButtonClick(object sender, EventArgs e)
		{
			try
			{
				this.Cursor = Cursors.WaitCursor;
				IRepositorySource repository = SelectedRepository;
				Model.MoveDown(repository);
				SelectedRepository = repository;
			}
			catch (Exception ex)
			{
				APEnvironment.MessageService.Error(ex.Message, "Exception");
			}
			finally
			{
				this.Cursor = Cursors.Default;
			}

			UpdateControlStates(true);
		}

		#endregion

		#endregion

		#region Data

		internal RepositoryModel Model
		{
			get { return (RepositoryModel)_repositoriesView.Model; }
		}

		/// <summary>
		/// Follows the focused node, not a selection list. It yields null when nothing is focused
		/// or the row is not a RepositoryNode. The setter does nothing if the repository has no
		/// visible row.
		/// </summary>
		private IRepositorySource SelectedRepository
		{
			get
			{
				TreeTableViewNode viewNode = _repositoriesView.FocusedNode;

				return (_repositoriesView.GetModelNode(viewNode) as RepositoryNode)?.Repository;
			}
			set
			{
				RepositoryNode node = Model.GetRepositoryNode(value);
				TreeTableViewNode viewNode = _repositoriesView.GetViewNode(node);
				if (viewNode != null)
				{
					viewNode.Selected = true;
					viewNode.Focus(0);
				}
			}
		}

		#endregion

		#region Helpers

		private void UpdateControlStates(bool bFocusRepositoriesView)
		{
			IRepositorySource repository = SelectedRepository;

			// add repository
			_addButton.Enabled = true;

			// modify and remove repository
			_modifyButton.Enabled =
				_removeButton.Enabled = (repository != null && !repository.Internal);

			// move up and move down repository
			_moveUpButton.Enabled = Model.CanMoveUp(repository);
			_moveDownButton.Enabled = Model.CanMoveDown(repository);

			if (bFocusRepositoriesView)
			{
				_repositoriesView.Focus();
			}
		}

		private bool AssertConsistency(string stRootFolder)
		{
			return true;
		}

		#endregion
	}
}
