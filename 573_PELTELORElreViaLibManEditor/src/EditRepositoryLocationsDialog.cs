/*
 * Modal dialog for viewing and editing the ordered list of library repository locations, shown in
 * a three-column tree table. OnLoad attaches a fresh RepositoryModel to the view. Each button
 * handler then reads the focused repository and calls into that model to add, modify, remove or
 * move it. Any exception is reported through the message service, and each handler ends by
 * recomputing button states. Adding, and modifying a path, go through a nested location dialog
 * from ModalDialogManager and accept a path only after the library manager's consistency check
 * passes. The test-automation members drive the same handlers behind a disposed flag.
 */
using System;
using System.Text;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.LibManEditor.TestAutomation;
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.LibManEditor.TestAutomation.RepositoryLocations;

namespace PELTELOR.ElreVia.LibManEditor
{
	[AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_library_repository.htm")]
    [AssociatedOnlineHelpTopic("core.LibManObject.Installation.chm::/library_repository.htm")]
    [SuppressMessage("Major Code Smell", "S1200:Classes should not be coupled to too many other classes", Justification = "Will be fixed with FENVAVEL-91757")]
    public class EditRepositoryLocationsDialog
        : Form
        , ILibraryRepositoryLocationsProcessingLogicTestAutomationSupport
        , ILibraryRepositoryLocationsUserInteractions
        , ILibraryRepositoryLocationsPresentationLayerTestAutomationSupport
    {
		[Obsolete("Do not use this constructor directly. Use APEnvironment.LibraryManagerTestAutomationSupport.CreateManagedEditRepositoryLocationsDialog instead")]
		public EditRepositoryLocationsDialog()
		{
			// Only builds the controls; the view's model stays null until OnLoad assigns a
			// RepositoryModel, so Model and SelectedRepository only become usable after the form
			// has loaded.
			this.InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only the explicit-dispose path (disposing true) releases the component container;
			// the other path goes straight to the base class.
			if (disposing && this.components != null) 
			{
                this.components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region ** events **

        protected override void OnClosed(EventArgs e)
        {
            // The base handlers run first, so Closed subscribers see the dialog closed before the
            // change warning appears.
            base.OnClosed(e);

            // The warning needs both a change recorded by the model, such as a toggled Enabled
            // checkbox through RepositoryNode.SetValue, and an open primary project.
            if(this.Model.WasChanged && APEnvironment.Engine.Projects.PrimaryProject != null)
            {
                APEnvironment.MessageService.Warning(Strings.EditRepositoryLocationsWarning, "EditRepositoryLocationsWarning");
            }
        }

        protected override void OnLoad(EventArgs e)
		{
			base.OnLoad (e);
			// A new model is created on every load, so nothing from an earlier showing of the same
			// form instance is reused.
			this._repositoriesView.Model = new RepositoryModel();

			// Column widths split the width left after the vertical scroll bar 10/60/30 percent.
			// Example: a 520-pixel view with a 20-pixel scroll bar leaves 500, giving columns of
			// 50, 300 and 150; integer division can leave a pixel or two unused.
			int nVertScrollBarWidth = (this._repositoriesView.VerticalScroll.Visible ? SystemInformation.VerticalScrollBarWidth : 0);
			int nTotalWidth = this._repositoriesView.Width - nVertScrollBarWidth;

			this._repositoriesView.Columns[0].Width = nTotalWidth / 10;
			this._repositoriesView.Columns[1].Width = 6 * nTotalWidth / 10;
			this._repositoriesView.Columns[2].Width = 3 * nTotalWidth / 10;

			this.UpdateControlStates(true);
		}

		#endregion

		#region ** methods & properties **

        /// <summary>
        /// Add is always available; Modify and Remove need a focused repository whose Editable flag
        /// is set; Move Up/Down are decided by the model, which receives null when nothing is
        /// focused. Selection-change handling passes false so focus is not pulled back to the list;
        /// button actions pass true to return focus to it.
        /// </summary>
        private void UpdateControlStates(bool bFocusRepositoriesView)
		{
			// Update enabled/disable states
			IManagedLibraryRepository selectedRepository = this.SelectedRepository;
            this._addButton.Enabled = true;
			this._modifyButton.Enabled = (selectedRepository != null) && selectedRepository.Editable;
            this._removeButton.Enabled = (selectedRepository != null) && selectedRepository.Editable;
			this._moveUpButton.Enabled = this.Model.CanMoveUp(selectedRepository);
            this._moveDownButton.Enabled = this.Model.CanMoveDown(selectedRepository);

			// Restore focus
			if (bFocusRepositoriesView)
			{
                this._repositoriesView.Focus();
			}
		}


		RepositoryModel Model
		{
			get
			{
                // A plain cast of the view's model, so it yields null before OnLoad has assigned
                // one.
                return (RepositoryModel)this._repositoriesView.Model;
			}
		}


		/// <summary>
		/// Reads the view's focused node rather than its selection, and returns null when that node
		/// has no RepositoryNode behind it. The setter looks up the node for the given repository
		/// and then selects and focuses it; a repository without a view node is ignored.
		/// </summary>
		IManagedLibraryRepository6 SelectedRepository
		{
			get
			{
                TreeTableViewNode viewNode = this._repositoriesView.FocusedNode;
                RepositoryNode repositoryNode = this._repositoriesView.GetModelNode(viewNode) as RepositoryNode;
				if (repositoryNode == null)
				{
					return null;
				}
				else
				{
					return repositoryNode.Repository;
				}
			}
			set
			{
                RepositoryNode node = this.Model.GetRepositoryNode(value);
                TreeTableViewNode viewNode = this._repositoriesView.GetViewNode(node);
				if (viewNode != null) 
				{
					viewNode.Selected = true;
					viewNode.Focus(0);
				}
			}
		}

		/// <summary>
		/// This function asserts <param name="stRootFolder"/> to be the location of a library repository.
		/// In case it is not, a messagebox error message is displayed.
		/// </summary>
		/// <param name="stRootFolder">The path of the repository root folder which has to be asserted as a proper repository</param>
		/// <returns>True in case <param name="stRootFolder"/> is a proper library repository's location.</returns>
		private bool AssertConsistency(string stRootFolder)
		{
            string[] errorMessages;
            bool bConsistency = APEnvironment.ManagedLibraryMgr.CheckConsistency(stRootFolder, out errorMessages);

			// A failed check that supplies no message array returns false without showing any
			// dialog.
			if (!bConsistency && (errorMessages != null))
			{
				LStringBuilder sbMessage = new LStringBuilder();
				sbMessage.AppendFormat(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "InvalidRepositoryTarget"), stRootFolder);
				sbMessage.Append(Environment.NewLine);
				sbMessage.Append(Environment.NewLine);

                // At most ten messages are listed as bullets. Example: 14 messages show the first
                // 10 followed by a single "<...>" line.
                for (int i = 0; i < Math.Min(errorMessages.Length, 10); i++)
				{
					sbMessage.Append("• ");
                    sbMessage.Append(errorMessages[i]);
					sbMessage.Append(Environment.NewLine);
				}

				if (errorMessages.Length > 10)
				{
					sbMessage.Append("<...>");
					sbMessage.Append(Environment.NewLine);
				}

				APEnvironment.MessageService.Error(sbMessage.ToString(), "AssertConsistency");
			}

			return bConsistency;
		}
		#endregion

		#region ** designer generated code **

		/// <summary>
		/// Texts, sizes and positions come from the form's resource file through ApplyResources.
		/// The buttons and the view's SelectionChanged event are wired to the handlers below here.
		/// The close button carries DialogResult.OK, which closes a modally shown form without
		/// needing a handler.
		/// </summary>
		void InitializeComponent()
		{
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
            this._repositoriesLabel.AccessibleDescription = null;
            this._repositoriesLabel.AccessibleName = null;
            resources.ApplyResources(this._repositoriesLabel, "_repositoriesLabel");
            this._repositoriesLabel.Font = null;
            this._repositoriesLabel.Name = "_repositoriesLabel";
            // 
            // _addButton
            // 
            this._addButton.AccessibleDescription = null;
            this._addButton.AccessibleName = null;
            resources.ApplyResources(this._addButton, "_addButton");
            this._addButton.BackgroundImage = null;
            this._addButton.Font = null;
            this._addButton.Name = "_addButton";
            this._addButton.Click += new System.EventHandler(this.OnAddButtonClick);
            // 
            // _modifyButton
            // 
            this._modifyButton.AccessibleDescription = null;
            this._modifyButton.AccessibleName = null;
            resources.ApplyResources(this._modifyButton, "_modifyButton");
            this._modifyButton.BackgroundImage = null;
            this._modifyButton.Font = null;
            this._modifyButton.Name = "_modifyButton";
            this._modifyButton.Click += new System.EventHandler(this.OnModifyButtonClick);
            // 
            // _removeButton
            // 
            this._removeButton.AccessibleDescription = null;
            this._removeButton.AccessibleName = null;
            resources.ApplyResources(this._removeButton, "_removeButton");
            this._removeButton.BackgroundImage = null;
            this._removeButton.Font = null;
            this._removeButton.Name = "_removeButton";
            this._removeButton.Click += new System.EventHandler(this.OnRemoveButtonClick);
            // 
            // _repositoriesView
            // 
            this._repositoriesView.AccessibleDescription = null;
            this._repositoriesView.AccessibleName = null;
            resources.ApplyResources(this._repositoriesView, "_repositoriesView");
            this._repositoriesView.BackColor = System.Drawing.SystemColors.Window;
            this._repositoriesView.BackgroundImage = null;
            this._repositoriesView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._repositoriesView.DoNotShrinkColumnsAutomatically = false;
            this._repositoriesView.Font = null;
            this._repositoriesView.GridLines = false;
            this._repositoriesView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this._repositoriesView.HideSelection = false;
            this._repositoriesView.ImmediateEdit = false;
            this._repositoriesView.Indent = 20;
            this._repositoriesView.KeepColumnWidthsAdjusted = false;
            this._repositoriesView.Model = null;
            this._repositoriesView.MultiSelect = false;
            this._repositoriesView.Name = "_repositoriesView";
            this._repositoriesView.OpenEditOnDblClk = false;
            this._repositoriesView.Scrollable = true;
            this._repositoriesView.ShowLines = false;
            this._repositoriesView.ShowPlusMinus = false;
            this._repositoriesView.ShowRootLines = false;
            this._repositoriesView.SelectionChanged += new System.EventHandler(this.OnRepositoriesViewSelectionChanged);
            // 
            // _divider
            // 
            this._divider.AccessibleDescription = null;
            this._divider.AccessibleName = null;
            resources.ApplyResources(this._divider, "_divider");
            this._divider.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._divider.Font = null;
            this._divider.Name = "_divider";
            // 
            // _closeButton
            // 
            this._closeButton.AccessibleDescription = null;
            this._closeButton.AccessibleName = null;
            resources.ApplyResources(this._closeButton, "_closeButton");
            this._closeButton.BackgroundImage = null;
            this._closeButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._closeButton.Font = null;
            this._closeButton.Name = "_closeButton";
            // 
            // _moveUpButton
            // 
            this._moveUpButton.AccessibleDescription = null;
            this._moveUpButton.AccessibleName = null;
            resources.ApplyResources(this._moveUpButton, "_moveUpButton");
            this._moveUpButton.BackgroundImage = null;
            this._moveUpButton.Font = null;
            this._moveUpButton.Name = "_moveUpButton";
            this._moveUpButton.Click += new System.EventHandler(this.OnMoveUpButtonClick);
            // 
            // _moveDownButton
            // 
            this._moveDownButton.AccessibleDescription = null;
            this._moveDownButton.AccessibleName = null;
            resources.ApplyResources(this._moveDownButton, "_moveDownButton");
            this._moveDownButton.BackgroundImage = null;
            this._moveDownButton.Font = null;
            this._moveDownButton.Name = "_moveDownButton";
            this._moveDownButton.Click += new System.EventHandler(this.OnMoveDownButtonClick);
            // 
            // EditRepositoryLocationsDialog
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.BackgroundImage = null;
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

		#region ** event handlers: controls **

        private void OnRepositoriesViewSelectionChanged(object sender, EventArgs e)
        {
            this.UpdateControlStates(false);
        }


		void OnAddButtonClick(object sender, EventArgs e)
		{
			// A failure while adding is shown as an error message instead of escaping the click
			// handler; button states are refreshed either way.
			try
			{
				this.AddRepositoryUnsafe();
			}
			catch (Exception ex)
			{
				APEnvironment.MessageService.Error(ex.Message, "AddRepositoryError", ex);
			}

			this.UpdateControlStates(true);
		}

		private void AddRepositoryUnsafe()
		{
            // Passes null where the modify path passes the selected repository, together with the
            // full list including disabled repositories.
            ModalDialogManager.Instance.CreateManagedEditRepositoryLocationDialog(APEnvironment.ManagedLibraryMgr.AllRepositoriesIncludingDisabled, null, delegate(EditRepositoryLocationDialog dialog)
            {
                // Show the EditRepositoryLocationDialog
                DialogResult result = dialog.ShowDialog(this);

                // Add the specified repository
                if ((result == DialogResult.OK) && this.AssertConsistency(dialog.ReposLocation))
                {
                    // A location is added only when the user confirmed with OK and the consistency
                    // check accepted the folder; the currently focused repository is handed to
                    // Model.Add as well.
                    RepositoryNode newNode = this.Model.Add(dialog.ReposLocation, dialog.ReposName, this.SelectedRepository);
                    // The new entry is then selected and focused so the user sees it.
                    TreeTableViewNode viewNode = this._repositoriesView.GetViewNode(newNode);
                    if (viewNode != null)
                    {
                        viewNode.Selected = true;
                        viewNode.Focus(0);
                    }
                }
            });  

            //Reveal changes to user
            this.UpdateControlStates(true);
		}

		void OnRemoveButtonClick(object sender, EventArgs e)
		{
			try
			{
				string stPrompt = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "RemoveRepositoryPrompt");
                // The first prompt defaults to No. Yes needs a second confirmation naming the root
                // folder before Remove is called with true, and declining it removes nothing. No
                // removes with false, and Cancel leaves the list unchanged.
                PromptResult result = APEnvironment.MessageService.Prompt(stPrompt, PromptChoice.YesNoCancel, PromptResult.No, "RemoveRepositoryPrompt");

                switch (result)
				{
					case PromptResult.Yes:
						string stPrompt2 = String.Format(Strings.RemoveRepositoryPrompt2, this.SelectedRepository.RootFolder);
                        if (APEnvironment.MessageService.Prompt(stPrompt2, PromptChoice.YesNo, PromptResult.No, "RemoveRepositoryPrompt2") == PromptResult.Yes)
						{
                            this.Model.Remove(this.SelectedRepository, true);
						}

						break;

					case PromptResult.No:
						this.Model.Remove(this.SelectedRepository, false);

						break;

					// nothing to do for case PromptResult.Cancel
				}
			}
			catch (Exception ex)
			{
				APEnvironment.MessageService.Error(ex.Message, "RemoveRepositoryError", ex);
			}

			this.UpdateControlStates(true);
		}

		void OnModifyButtonClick(object sender, EventArgs e)
		{
			try
			{
                ModalDialogManager.Instance.CreateManagedEditRepositoryLocationDialog(APEnvironment.ManagedLibraryMgr.AllRepositoriesIncludingDisabled, this.SelectedRepository, delegate(EditRepositoryLocationDialog dialog)
                {
                    // Show the EditRepositoryLocationDialog
                    DialogResult result = dialog.ShowDialog(this);

                    // Modify the selected repository
                    if (result == DialogResult.OK)
                    {
                        // Stays false when the path is unchanged; only the move prompt below can
                        // set it.
                        bool bMove = false;

                        // If the path changed during modification, ask the user if he wants to move the
                        // existing repository or not
                        string stOldRepositoryPathNormalized = Common.NormalizePath(this.SelectedRepository.RootFolder).ToLowerInvariant();
                        // Both paths are normalized and lower-cased before the comparison, so
                        // paths differing only in case or formatting count as the same location
                        // and bring up no move prompt.
                        string stNewRepositoryPathNormalized = Common.NormalizePath(dialog.ReposLocation).ToLowerInvariant();
                        // The move question is asked only for a new path that passes the
                        // consistency check; a new path that fails it leaves the repository unchanged.
                        if (stOldRepositoryPathNormalized != stNewRepositoryPathNormalized)
                        {
                            // A return here, or in the prompt's default case, leaves only the
                            // dialog callback, so the repository is not modified; the click
                            // handler still refreshes button states.
                            if (!this.AssertConsistency(stNewRepositoryPathNormalized))
                            {
                                return;
                            }

                            string stPrompt = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ModifyRepositoryPrompt");
                            // The move prompt defaults to Yes; Cancel or any other answer abandons
                            // the modification.
                            switch (APEnvironment.MessageService.Prompt(stPrompt, PromptChoice.YesNoCancel, PromptResult.Yes, "ModifyRepositoryPrompt"))
                            {
                                case PromptResult.Yes:
                                    bMove = true;
                                    break;
                                
                                case PromptResult.No:
                                    bMove = false;
                                    break;
                                
                                default:
                                    return;
                            }
                        }

                        // Modify the repository
                        this.Model.Modify(this.SelectedRepository, dialog.ReposLocation, dialog.ReposName, bMove);
                    }
                });
			}
			catch (Exception ex)
			{
				APEnvironment.MessageService.Error(ex.Message, "ModifyRepositoryError", ex);
			}

			this.UpdateControlStates(true);
		}

		void OnMoveUpButtonClick(object sender, EventArgs e)
		{
			try
			{
				// The wait cursor is reset in finally, so a failed move cannot leave it showing.
				this.Cursor = Cursors.WaitCursor;

                // The repository is captured before the move and assigned back afterwards. The
                // setter then looks up its view node again, keeping the same entry selected and
                // focused at its new position.
                IManagedLibraryRepository6 selectedRepository = this.SelectedRepository;
                this.Model.MoveUp(selectedRepository);
                this.SelectedRepository = selectedRepository;
				}
			catch (Exception ex)
			{
				APEnvironment.MessageService.Error(ex.Message, "MoveRepositoryError", ex);
			}
			finally
			{
				this.Cursor = Cursors.Default;
			}

			this.UpdateControlStates(true);
		}

		void OnMoveDownButtonClick(object sender, EventArgs e)
		{
			try
			{
				this.Cursor = Cursors.WaitCursor;

				// Same capture-and-reselect sequence as Move Up.
				IManagedLibraryRepository6 selectedRepository = this.SelectedRepository;
                this.Model.MoveDown(selectedRepository);
                this.SelectedRepository = selectedRepository;
				}
			catch (Exception ex)
			{
				APEnvironment.MessageService.Error(ex.Message, "MoveRepositoryError", ex);
			}
			finally
			{
				this.Cursor = Cursors.Default;
			}

			this.UpdateControlStates(true);
		}
		#endregion

		#endregion

        #region ILibraryRepositoryLocationsProcessingLogicTestAutomationSupport + ILibraryRepositoryLocationsUserInteractions

        /// <summary>
        /// Parameterless signature used to marshal the add workflow to the primary thread.
        /// </summary>
        private delegate void ShowEditRepoLocationDialogDelegate();

        /// <summary>
        /// Unlike the other automation members, which call the click handlers directly, add runs
        /// AddRepositoryUnsafe through the engine's InvokeInPrimaryThread. This bypasses the error
        /// reporting in OnAddButtonClick.
        /// </summary>
        public void AddRepository()
        {
            CheckForDisposed();
            APEnvironment.Engine.InvokeInPrimaryThread(new ShowEditRepoLocationDialogDelegate(ShowEditRepoLocationDialog), new object[] { }, true);
        }

        public void RemoveRepository()
        {
            CheckForDisposed();
            // Null sender and event args are accepted because the handlers don't read them; the
            // same prompts appear as for a real click.
            this.OnRemoveButtonClick(null, null);
        }

        public void MoveUp()
        {
            CheckForDisposed();
            this.OnMoveUpButtonClick(null, null);
        }

        public void MoveDown()
        {
            CheckForDisposed();
            this.OnMoveDownButtonClick(null, null);
        }

        public void CloseDialog()
        {
            CheckForDisposed();
            this.Close();
        }

        /// <summary>
        /// Every failure throws rather than returning false: a null name, a view model that is not
        /// a RepositoryModel, an unknown name, or a repository without a view node. Success only
        /// marks the node selected without focusing it, while SelectedRepository reads the focused
        /// node.
        /// </summary>
        public bool SelectRepository(string stName)
        {
            CheckForDisposed();
            if (stName == null)
            {
                throw new ArgumentNullException("stName");
            }
            RepositoryModel model = this._repositoriesView.Model as RepositoryModel;
            if (model == null)
            {
                throw new RepositoryLocationsException("TreeTableView's model is no RepositoryModel");
            }
            RepositoryNode repositoryNode = model.GetRepositoryNode(stName);
            if (repositoryNode == null)
            {
                throw new RepositoryLocationsException("Repository '" + stName + "' not found");
            }

            TreeTableViewNode viewNode = this._repositoriesView.GetViewNode(repositoryNode);
            if (viewNode == null)
            {
                throw new RepositoryLocationsException("Unable to determine TreeTableViewNode");
            }
            viewNode.Selected = true;
            return true;
        }

        /// <summary>
        /// Returns the Enabled state each button was last given by UpdateControlStates; an unlisted
        /// position fails a debug assertion and returns false.
        /// </summary>
        public bool IsEnabled(EEditorPosition eEditorPosition)
        {
            CheckForDisposed();
            switch (eEditorPosition)
            {
                case EEditorPosition.Add:
                    return _addButton.Enabled;
                case EEditorPosition.Edit:
                    return _modifyButton.Enabled;
                case EEditorPosition.Remove:
                    return _removeButton.Enabled;
                case EEditorPosition.MoveUp:
                    return _moveUpButton.Enabled;
                case EEditorPosition.MoveDown:
                    return _moveDownButton.Enabled;
                default:
                    System.Diagnostics.Debug.Assert(false, string.Format("Missing case {0} in EditRepositoryLocationsDialog.IsEnabled", eEditorPosition));
                    return false;
            }
        }

        private void ShowEditRepoLocationDialog()
        {
            this.AddRepositoryUnsafe();
        }

        /// <summary>
        /// Every automation member calls this first, so once the flag is set each of them throws
        /// LibManAutotestException.
        /// </summary>
        private void CheckForDisposed()
        {
            if (this.IsTestAutomationSupportDisposed)
            {
                throw new LibManAutotestException("ILibraryRepositoryLocationsProcessingLogicTestAutomationSupport has been already disposed");
            }
        }

        /// <summary>
        /// This class never sets the flag; it only reads it in CheckForDisposed.
        /// </summary>
        internal bool IsTestAutomationSupportDisposed
        {
            get;
            set;
        }
        #endregion

        #region ** private/public fields **

        private Label _repositoriesLabel;
        private Button _addButton;
        private Button _modifyButton;
        private Button _removeButton;
        private TreeTableView _repositoriesView;
        private Label _divider;
		private Button _closeButton;
        private Button _moveUpButton;
        private Button _moveDownButton;
        private System.ComponentModel.Container components;

		#endregion
    }
}
