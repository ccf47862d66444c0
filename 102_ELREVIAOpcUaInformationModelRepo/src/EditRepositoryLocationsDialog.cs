/*
 * Hosts a WinForms dialog for managing the ordered list of repository locations, shown in a tree
 * table bound to a RepositoryModel. The model is created in OnLoad, so the Model and
 * SelectedRepository properties only work after the form has loaded. Add, modify and remove open
 * EditRepositoryLocationDialog or a prompt, check consistency, and then change the model. Move up
 * and move down reorder entries through the model. Every handler shows its exceptions through the
 * message service and then calls UpdateControlStates, which enables buttons from the current
 * selection.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.Core;

namespace ELREVIA.OpcUaInformationModelRepository
{
    [System.Diagnostics.CodeAnalysis.SuppressMessage("AP.Patterns", "Pat002", Justification = "No F1 help available")]
    public partial class EditRepositoryLocationsDialog : Form
    {
        public EditRepositoryLocationsDialog()
        {
            InitializeComponent();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Binding the model here instead of in the constructor means the Model property
            // returns null until the form has loaded.
            _repositoriesView.Model = new RepositoryModel();

            // The two columns split the width that is left after the scroll bar. For example, a
            // width of 420 and a 17 pixel scroll bar leave 403, giving 268 and 134 with integer
            // division.
            int nWidth = _repositoriesView.Width - SystemInformation.VerticalScrollBarWidth;
            _repositoriesView.Columns[0].Width = 2 * nWidth / 3;
            _repositoriesView.Columns[1].Width = nWidth / 3;

            // Passing true puts keyboard focus on the list when the dialog opens.
            UpdateControlStates(true);
        }

        /// <summary>
        /// Add is always enabled. Modify and remove need a selected repository that is not
        /// internal, and the model decides whether moving is possible. The two move checks receive
        /// null when nothing is selected.
        /// </summary>
        private void UpdateControlStates(bool bFocusRepositoriesView)
        {
            IRepositorySource selectedRepository = SelectedRepository;
            _addButton.Enabled = true;
            _modifyButton.Enabled = (selectedRepository != null) && !selectedRepository.Internal;
            _removeButton.Enabled = (selectedRepository != null) && !selectedRepository.Internal;
            _moveUpButton.Enabled = Model.CanMoveUp(selectedRepository);
            _moveDownButton.Enabled = Model.CanMoveDown(selectedRepository);

            if (bFocusRepositoriesView)
            {
                _repositoriesView.Focus();
            }
        }

        /// <summary>
        /// The cast relies on the view model set in OnLoad being a RepositoryModel.
        /// </summary>
        private RepositoryModel Model
        {
            get { return (RepositoryModel)_repositoriesView.Model; }
        }

        private IRepositorySource SelectedRepository
        {
            get
            {
                // The selection is read from the focused node, not from the selected nodes. A node
                // that is not a RepositoryNode yields null.
                var selNode = _repositoriesView.FocusedNode;
                var repNode = _repositoriesView.GetModelNode(selNode) as RepositoryNode;

                return repNode == null ? null : repNode.Repository;
            }

            set
            {
                // If the repository has no view node, for example after it was removed, nothing is
                // selected.
                var modelNode = Model.GetRepositoryNode(value);
                var viewNode = _repositoriesView.GetViewNode(modelNode);
                if (viewNode != null)
                {
                    viewNode.Selected = true;
                    viewNode.Focus(0);
                }
            }
        }

        /// <summary>
        /// Returns false after showing a message that includes the folder and the conflicting
        /// objects reported by CheckConsistency, so callers only need to abort.
        /// </summary>
        bool AssertConsistency(string stRootFolder, string stReposName)
        {
            IEnumerable<string> ienumSymbolConfigurationObjects;
            if (!APEnvironment.Repository.CheckConsistency(stRootFolder, stReposName, out ienumSymbolConfigurationObjects))
            {
                string stMessage = string.Format(Resources.Strings.InvalidRepositoryTarget, stRootFolder);
                Utilities.ShowConsistencyMessageBox(stMessage, ienumSymbolConfigurationObjects);
                return false;
            }
            return true;
        }

        private void OnRepositoriesViewSelectionChanged(object sender, EventArgs e)
        {
            // Passes false so a selection change does not move focus back to the list.
            UpdateControlStates(false);
        }

        private void OnAddButtonClick(object sender, EventArgs e)
        {
            try
            {
                EditRepositoryLocationDialog dlg = new EditRepositoryLocationDialog();
                dlg.Initialize(null);
                // The fixed Guid keys the stored size and position of the location dialog. State
                // is only stored after a location has passed the consistency check.
                Guid guid = new Guid("{BB10ABA0-D718-4a77-9AB3-E42063A40A73}");
                DialogHelper.RestoreStateWithPosition(dlg, guid);
                if (dlg.ShowDialog(this) == DialogResult.OK)
                {
                    if (AssertConsistency(dlg.ReposLocation, dlg.ReposName))
                    {
                        DialogHelper.StoreState(dlg, guid);
                        // The current selection is passed to Model.Add. The new node is then
                        // selected and focused if the view shows it.
                        var newNode = Model.Add(dlg.ReposLocation, dlg.ReposName, SelectedRepository);
                        var viewNode = _repositoriesView.GetViewNode(newNode);
                        if (viewNode != null)
                        {
                            viewNode.Selected = true;
                            viewNode.Focus(0);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                APEnvironment.MessageService.Error(ex.Message, "AddRepoException");
            }

            // Runs even after an exception, so the buttons always reflect the resulting selection.
            UpdateControlStates(true);
        }

        private void OnRemoveButtonClick(object sender, EventArgs e)
        {
            try
            {
                string text = Resources.Strings.RemoveRepositoryPrompt;
                // The prompt defaults to No. Yes and No both remove the entry and differ only in
                // the flag passed to Model.Remove, while any other result leaves the list
                // unchanged.
                PromptResult pres = APEnvironment.MessageService.Prompt(text, PromptChoice.YesNoCancel, PromptResult.No, "RemoveRepoPrompt");
                switch (pres)
                {
                    case PromptResult.Yes:
                        Model.Remove(SelectedRepository, true);
                        break;
                    case PromptResult.No:
                        Model.Remove(SelectedRepository, false);
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                APEnvironment.MessageService.Error(ex.Message, "RemoveRepoException");
            }

            UpdateControlStates(true);
        }

        private void OnModifyButtonClick(object sender, EventArgs e)
        {
            try
            {
                EditRepositoryLocationDialog dlg = new EditRepositoryLocationDialog();
                // The dialog is prefilled from the repository being edited.
                dlg.Initialize(SelectedRepository);
                if (dlg.ShowDialog(this) == DialogResult.OK)
                {
                    bool bMove = false;
                    // Both paths are normalized the same way so that formatting differences do not
                    // count as a location change.
                    string oldPath = Utilities.NormalizePath(SelectedRepository.RootFolder, true);
                    string newPath = Utilities.NormalizePath(dlg.ReposLocation, true);
                    // The consistency check and the move prompt only happen when the location
                    // really changes. A change of name alone goes straight to Model.Modify with
                    // bMove false.
                    if (oldPath != newPath)
                    {
                        if (AssertConsistency(newPath, dlg.ReposName))
                        {
                            string text = Resources.Strings.ModifyRepositoryPrompt;
                            // The prompt defaults to Yes, so the content moves along with the
                            // location.
                            PromptResult res = APEnvironment.MessageService.Prompt(text, PromptChoice.YesNoCancel, PromptResult.Yes, "MoveContentToNewLocation");
                            switch (res)
                            {
                                case PromptResult.Yes:
                                    bMove = true;
                                    break;
                                case PromptResult.No:
                                    bMove = false;
                                    break;
                                // Cancel leaves the model untouched and returns before the final
                                // UpdateControlStates.
                                default:
                                    return; //no Modify
                            }
                        }
                        else
                        {
                            return; //no Modify
                        }
                    }
                    // SelectedRepository is read again here. This is the same entry, because the
                    // modal dialog and prompt do not change the selection.
                    Model.Modify(SelectedRepository, dlg.ReposLocation, dlg.ReposName, bMove);
                }
            }
            catch (Exception ex)
            {
                APEnvironment.MessageService.Error(ex.Message, "ModifyRepoLocationException");
            }

            UpdateControlStates(true);
        }

        private void OnMoveUpButtonClick(object sender, EventArgs e)
        {
            try
            {
                Cursor = Cursors.WaitCursor;

                // The repository is captured before the move so it can be selected again
                // afterwards by identity, not by a view node.
                var currentSelection = SelectedRepository;
                Model.MoveUp(SelectedRepository);
                SelectedRepository = currentSelection;
            }
            catch (Exception ex)
            {
                APEnvironment.MessageService.Error(ex.Message, "MovingRepoException");
            }
            finally
            {
                // The cursor is reset in finally, so a failed move does not leave the wait cursor
                // showing.
                Cursor = Cursors.Default;
            }
            UpdateControlStates(true);
        }

        private void OnMoveDownButtonClick(object sender, EventArgs e)
        {
            try
            {
                Cursor = Cursors.WaitCursor;

                var currentSelection = SelectedRepository;
                Model.MoveDown(SelectedRepository);
                SelectedRepository = currentSelection;
            }
            catch (Exception ex)
            {
                APEnvironment.MessageService.Error(ex.Message, "MovingRepoException");
            }
            finally
            {
                Cursor = Cursors.Default;
            }
            UpdateControlStates(true);
        }
    }
}
