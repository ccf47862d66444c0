/*
 * Shows the visual elements of the repository and profile chosen in the owning RepositoryDialog,
 * and lets the user uninstall, update, sign, install or open them, or import and export their
 * localization. Each change of repository or profile raised by the dialog rebuilds the tree model
 * through UpdateContent, which saves the selection, swaps the model, restores the selection by
 * name and recomputes button states. The selected elements are cached in _selectedElements until
 * the tree's selection changes. Long operations store their progress object in _longOperation so
 * that the OnUpdating callback can turn absolute percentages into increments. _bImport records
 * whether the last localization run was an import or an export, so ProcessMessage files messages
 * under the matching category.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Diagnostics;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;
using PELTELOR.ElreVia.VisualElemRepository.Localization;
using PELTELOR.ElreVia.Core.Security;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.VisualElemRepository
{
	/// <summary>
	/// Control that shows the already installed elements (1st page in RepositoryDialog)
	/// </summary>
	/// <remarks>
	/// For internal use only
	/// </remarks>
	public class InstalledElementsControl : UserControl, IMessageConsumer
	{

		#region control elements
		private Button _dependenciesButton;
		private Button _detailsButton;
		private Button _uninstallButton;
		private TreeTableView _treeTableView;
        private Button _btnUpdate;
		/// <summary>
		/// Cache behind the SelectedElements getter; null means stale, and the getter then rebuilds
		/// it from the tree. _treeTableView_SelectionChanged sets it back to null.
		/// </summary>
		private IVisualElementIdentification[] _selectedElements;
		/// <summary>
		/// Owning dialog; it supplies the selected repository, the active profile, the HTML5 mode
		/// flag and the progress UI, and its events trigger the refreshes of this control.
		/// </summary>
		private RepositoryDialog _reposDialog;
        /// <summary>
        /// Used for displaying the progress bar
        /// </summary>
        private IProgressCallback _longOperation;
        /// <summary>
        /// Holds the last absolute percentage passed to OnUpdating, which reports only the
        /// difference to TaskProgress; it is reset to 0 after every operation so the next one
        /// starts from zero.
        /// </summary>
        private int                     _iCurrentProgress; // Used to determine the percent correct
        private Button _btnUpdateAll;
        /// <summary>
        /// In the non-HTML5 view, uninstall, update, update-all and both localization buttons stay
        /// disabled while this is false.
        /// </summary>
        private bool _bVisuElementToolkitAvailable;
        private Button _btnExportLocalization;
        private Button _btnImportLocalization;
        /// <summary>
        /// Set just before an import or an export starts, because ProcessMessage reads it to choose
        /// the message category.
        /// </summary>
        private bool                    _bImport; // differes between import or export 
        private Button _installButton;
        private Button _btnOpenEditor;
        private Label _separatorLine;
        private Button _btnSigning;
        private IContainer components;

        #endregion control elements

        /// <summary>
        /// Constructor, called by RepositoryDialog
        /// </summary>
        /// <param name="dlg"></param>
        /// <param name="bVisuElementToolkitAvailable"></param>
        public InstalledElementsControl(RepositoryDialog dlg, bool bVisuElementToolkitAvailable)
		{
            _bVisuElementToolkitAvailable = bVisuElementToolkitAvailable;

            // The dialog is required because every handler reads its state; its events are
            // subscribed below, and those handlers use _treeTableView, which InitializeComponent
            // creates.
            if(dlg == null)
				throw new ArgumentNullException("dlg");
			_reposDialog = dlg;
			// Dialog box changed the repository selection
			_reposDialog.SelectedRepositoryChanged += new EventHandler(OnSelectedRepositoryChanged);
			// Dialog box changed the active profile
			_reposDialog.ProfileChanged += new EventHandler(OnProfileChanged);
			// Dialog box closed
			_reposDialog.Closed += new EventHandler(OnDialogClosed);

			// set up all controls
			InitializeComponent();
		}

		/// <summary>
		/// Dispose resources
		/// </summary>
		/// <param name="disposing"></param>
		protected override void Dispose( bool disposing )
		{
			// Designer components are released only on explicit disposal; when called with
			// disposing false, only the base cleanup runs.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Initialize controls
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(InstalledElementsControl));
            this._dependenciesButton = new System.Windows.Forms.Button();
            this._detailsButton = new System.Windows.Forms.Button();
            this._treeTableView = new TreeTableView();
            this._uninstallButton = new System.Windows.Forms.Button();
            this._btnUpdate = new System.Windows.Forms.Button();
            this._btnUpdateAll = new System.Windows.Forms.Button();
            this._btnExportLocalization = new System.Windows.Forms.Button();
            this._btnImportLocalization = new System.Windows.Forms.Button();
            this._installButton = new System.Windows.Forms.Button();
            this._btnOpenEditor = new System.Windows.Forms.Button();
            this._separatorLine = new System.Windows.Forms.Label();
            this._btnSigning = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // _dependenciesButton
            // 
            resources.ApplyResources(this._dependenciesButton, "_dependenciesButton");
            this._dependenciesButton.Name = "_dependenciesButton";
            this._dependenciesButton.Click += new EventHandler(_dependenciesButton_Click);
            // 
            // _detailsButton
            // 
            resources.ApplyResources(this._detailsButton, "_detailsButton");
            this._detailsButton.Name = "_detailsButton";
            this._detailsButton.Click += new EventHandler(_detailsButton_Click);
            // 
            // _treeTableView
            // 
            this._treeTableView.AllowColumnReorder = false;
            resources.ApplyResources(this._treeTableView, "_treeTableView");
            this._treeTableView.AutoRestoreSelection = false;
            this._treeTableView.BackColor = System.Drawing.SystemColors.Window;
            this._treeTableView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._treeTableView.DoNotShrinkColumnsAutomatically = false;
            this._treeTableView.ForceFocusOnClick = false;
            this._treeTableView.GridLines = false;
            this._treeTableView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this._treeTableView.HideSelection = false;
            this._treeTableView.ImmediateEdit = false;
            this._treeTableView.Indent = 20;
            this._treeTableView.KeepColumnWidthsAdjusted = true;
            this._treeTableView.Model = null;
            this._treeTableView.MultiSelect = true;
            this._treeTableView.Name = "_treeTableView";
            this._treeTableView.NoSearchStrings = false;
            this._treeTableView.OnlyWhenFocused = false;
            this._treeTableView.OpenEditOnDblClk = false;
            this._treeTableView.ReadOnly = false;
            this._treeTableView.Scrollable = true;
            this._treeTableView.ShowLines = false;
            this._treeTableView.ShowPlusMinus = false;
            this._treeTableView.ShowRootLines = false;
            this._treeTableView.ToggleOnDblClk = false;
            this._treeTableView.SelectionChanged += new EventHandler(_treeTableView_SelectionChanged);
            // 
            // _uninstallButton
            // 
            resources.ApplyResources(this._uninstallButton, "_uninstallButton");
            this._uninstallButton.Name = "_uninstallButton";
            this._uninstallButton.Click += new EventHandler(_uninstallButton_Click);
            // 
            // _btnUpdate
            // 
            resources.ApplyResources(this._btnUpdate, "_btnUpdate");
            this._btnUpdate.Name = "_btnUpdate";
            this._btnUpdate.Click += new EventHandler(_btnUpdate_Click);
            // 
            // _btnUpdateAll
            // 
            resources.ApplyResources(this._btnUpdateAll, "_btnUpdateAll");
            this._btnUpdateAll.Name = "_btnUpdateAll";
            this._btnUpdateAll.Click += new EventHandler(_btnUpdateAll_Click);
            // 
            // _btnExportLocalization
            // 
            resources.ApplyResources(this._btnExportLocalization, "_btnExportLocalization");
            this._btnExportLocalization.Name = "_btnExportLocalization";
            this._btnExportLocalization.UseVisualStyleBackColor = true;
            this._btnExportLocalization.Click += new EventHandler(_btnExportLocalization_Click);
            // 
            // _btnImportLocalization
            // 
            resources.ApplyResources(this._btnImportLocalization, "_btnImportLocalization");
            this._btnImportLocalization.Name = "_btnImportLocalization";
            this._btnImportLocalization.UseVisualStyleBackColor = true;
            this._btnImportLocalization.Click += new EventHandler(_btnImportLocalization_Click);
            // 
            // _installButton
            // 
            resources.ApplyResources(this._installButton, "_installButton");
            this._installButton.Name = "_installButton";
            this._installButton.Click += new EventHandler(_installButton_Click);
            // 
            // _btnOpenEditor
            // 
            resources.ApplyResources(this._btnOpenEditor, "_btnOpenEditor");
            this._btnOpenEditor.Name = "_btnOpenEditor";
            this._btnOpenEditor.Click += new EventHandler(_btnOpenEditor_Click);
            // 
            // _separatorLine
            // 
            resources.ApplyResources(this._separatorLine, "_separatorLine");
            this._separatorLine.BackColor = System.Drawing.SystemColors.ControlLight;
            this._separatorLine.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._separatorLine.Name = "_separatorLine";
            // 
            // _btnSigning
            // 
            resources.ApplyResources(this._btnSigning, "_btnSigning");
            this._btnSigning.Name = "_btnSigning";
            this._btnSigning.UseVisualStyleBackColor = true;
            this._btnSigning.Click += new EventHandler(this._btnSigning_Click);
            // 
            // InstalledElementsControl
            // 
            this.Controls.Add(this._separatorLine);
            this.Controls.Add(this._installButton);
            this.Controls.Add(this._btnImportLocalization);
            this.Controls.Add(this._btnExportLocalization);
            this.Controls.Add(this._btnUpdate);
            this.Controls.Add(this._btnSigning);
            this.Controls.Add(this._dependenciesButton);
            this.Controls.Add(this._detailsButton);
            this.Controls.Add(this._uninstallButton);
            this.Controls.Add(this._btnUpdateAll);
            this.Controls.Add(this._btnOpenEditor);
            this.Controls.Add(this._treeTableView);
            resources.ApplyResources(this, "$this");
            this.Name = "InstalledElementsControl";
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Displays the contents of the page again
        /// </summary>
        /// <remarks>
        /// Calls <see cref="RepositoryDialog.Cursor"/> on the actual environment.
        /// </remarks>
        public void FillContent()
		{
			// The wait cursor is set on the dialog and reset in finally, so an exception during
			// the refresh still restores the default cursor.
			try 
			{
				_reposDialog.Cursor = Cursors.WaitCursor;
				UpdateContent();
				// UpdateContent already computes button states; this call computes them once more
				// after the update block has ended.
				UpdateControlStates();
			} 
			finally 
			{
				_reposDialog.Cursor = Cursors.Default;
			}
		}

		#region private methods

		/// <summary>
		/// Update the actual content
		/// </summary>
		/// <remarks>
		/// Assigns a new model to the treeview
		/// </remarks>
		private void UpdateContent()
		{
			try 
			{
				// Repainting is suspended while the model is swapped and the selection restored;
				// EndUpdate in finally runs even if building the model throws.
				_treeTableView.BeginUpdate();
				// selection will be cleared when detaching the model, thus save it now:
				IVisualElementIdentification[] selectedElements = this.SelectedElements;

				// With no active profile, the model is built with a null profile.
				RepositoryProfile profile = (_reposDialog.SelectedActiveProfile != null)
					? _reposDialog.SelectedActiveProfile.RepositoryProfileInternal : null;
				// The old model is detached before it is replaced, as OnDialogClosed also does
				// when the dialog closes.
				if(_treeTableView.Model != null) 
				{
					((VisualElementModel)_treeTableView.Model).Detach();
				}
				// True only when the dialog's "all repositories" entry is selected, compared by
				// reference with its singleton.
				bool bIsAllReposSelected = (_reposDialog.SelectedRepository == AllRepositoryLocations.Singleton);
				// The list of available HTML5 controls is fetched only in HTML5 mode; otherwise
				// null is passed to the model.
				IEnumerable<IRepositoryContent2> availableHtml5Controls = _reposDialog.UseHtml5Controls
					? VisualProfileManager.Singleton.AvailableHtml5Controls : null;
				_treeTableView.Model = new VisualElementModel(profile, bIsAllReposSelected, availableHtml5Controls, _reposDialog.UseHtml5Controls);
				
				// restore selection
				this.SelectedElements = selectedElements;
				
				// Button states depend on the restored selection, so they are recomputed after it
				// has been set.
				UpdateControlStates();
			} 
			finally 
			{
				_treeTableView.EndUpdate();
			}
		}

		/// <summary>
		/// Uppdate enabled states of the controls
		/// </summary>
		private void UpdateControlStates()
		{
			// The "all repositories" entry counts as no repository here, so actions that need one
			// concrete location stay disabled for it.
			bool bIsRepoSelected = _reposDialog.SelectedRepository != null && _reposDialog.SelectedRepository != AllRepositoryLocations.Singleton;
			RepositoryProfile profile = (_reposDialog.SelectedActiveProfile != null)
				? _reposDialog.SelectedActiveProfile.RepositoryProfileInternal : null;
			// A profile without elements counts as no profile. Example: an active profile whose
			// Content.Elements.Length is 0 disables update, update-all, export and import.
			bool bIsActiveProfileSelected = profile != null && profile.Content.Elements.Length != 0;
			// These are the defaults for the non-HTML5 view: update and localization buttons
			// shown, install, editor, signing and details hidden. The HTML5 branch below overrides
			// them.
			_btnUpdate.Visible = true;
			_btnUpdateAll.Visible = true;
			_btnExportLocalization.Visible = true;
			_btnImportLocalization.Visible = true;

			_installButton.Visible = false;
			_btnOpenEditor.Visible = false;
			_btnSigning.Visible = false;
			_detailsButton.Visible = false;

			// Reading SelectedElements may rebuild the cached array from the tree's current
			// selection.
			_uninstallButton.Enabled = bIsRepoSelected && this.SelectedElements.Length > 0 && _bVisuElementToolkitAvailable;
			_btnUpdate.Enabled = bIsRepoSelected && bIsActiveProfileSelected && _bVisuElementToolkitAvailable;
			_btnUpdateAll.Enabled = bIsRepoSelected && bIsActiveProfileSelected && _bVisuElementToolkitAvailable;
			_btnExportLocalization.Enabled = bIsRepoSelected && bIsActiveProfileSelected && _bVisuElementToolkitAvailable;
			_btnImportLocalization.Enabled = bIsRepoSelected && bIsActiveProfileSelected && _bVisuElementToolkitAvailable;
			// Depends only on exactly one top-level element being selected, regardless of
			// repository, profile or toolkit availability.
			_dependenciesButton.Enabled = (this.SelectedElements.Length == 1);

			// if displayed for the embedded HTML5 controls, different enabled states are used as above
			if (_reposDialog.UseHtml5Controls)
			{
				// In HTML5 mode the toolkit flag is not consulted, and install is enabled whatever
				// is selected.
				_installButton.Visible = true;
				_installButton.Enabled = true;
				_uninstallButton.Visible = true;
				// Uninstall here needs a concrete repository and at least one selected top-level
				// element.
				_uninstallButton.Enabled = bIsRepoSelected && this.SelectedElements.Length > 0;
				// hide not needed buttons
				_btnUpdate.Visible = false;
				_btnUpdateAll.Visible = false;
				_btnExportLocalization.Visible = false;
				_btnImportLocalization.Visible = false;

				_btnOpenEditor.Visible = true;
				_btnSigning.Visible = true;
				_btnSigning.Enabled = bIsRepoSelected && this.SelectedElements.Length > 0;
				// details are only visible / enabled if just 1 control is selected
				_detailsButton.Visible = true;
				// Example: two selected elements in a concrete repository enable uninstall and
				// signing but disable details.
				_detailsButton.Enabled = bIsRepoSelected && this.SelectedElements.Length == 1;
			}
		}

		/// <summary>
		/// Event handler: The selected repository changed
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnSelectedRepositoryChanged(object sender, EventArgs e)
		{
			// The model is rebuilt for the new repository, and the previous selection is
			// reselected by name where a matching element still exists.
			UpdateContent();
		}

		/// <summary>
		/// Event handler: Active profile changed
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnProfileChanged(object sender, EventArgs e)
		{
			// Same rebuild as for a repository change, now built with the newly active profile.
			UpdateContent();
		}

		/// <summary>
		/// Get or set the selected elements
		/// </summary>
		/// <remarks>
		/// While setting, the currently selected elements will be deselected.
		/// </remarks>
		private IVisualElementIdentification[] SelectedElements
		{
			get
			{
				// Built from the tree only when the cache is null, then reused by every later read
				// until the selection changes.
				if(_selectedElements == null)
				{
					ArrayList selElements = new ArrayList();
					for(int i=0; i<_treeTableView.SelectedNodes.Count; ++i) 
					{
						TreeTableViewNode ttvnode = _treeTableView.SelectedNodes[i];
						// Each selected view node is mapped back to its model node. Selected
						// sub-element nodes are left out, so a parent appears only if its own node
						// is selected, and a selection made only of sub-elements gives an empty
						// array.
						VisualElementNode node = (VisualElementNode)_treeTableView.GetModelNode(ttvnode);
						// if a sub-element is selected, select parent instead:
						if(!node.IsSubElement)
							selElements.Add(node.Element);
					}
					// The array can be shorter than SelectedNodes.Count because sub-elements are
					// skipped.
					_selectedElements = new IVisualElementIdentification[selElements.Count];
					selElements.CopyTo(_selectedElements);
				}
				return _selectedElements;
			}
			set
			{
				try 
				{
					_treeTableView.BeginUpdate();
					// Clearing first makes the setter replace the selection rather than add to it;
					// a null value leaves nothing selected, and the finally block still ends the
					// update and focuses the tree.
					_treeTableView.DeselectAll();
					if(value == null)
						return;
					// Only the top-level Nodes collection is walked, and sub-element nodes are
					// never selected here.
					foreach(TreeTableViewNode ttvNode in _treeTableView.Nodes)
					{
						VisualElementNode node = (VisualElementNode)_treeTableView.GetModelNode(ttvNode);
						if(node != null)
						{
							foreach(IVisualElementIdentification selectedElement in value)
							{
								// Matching is by Name, so after a rebuild a new element instance
								// with the same name is reselected; Focus(0) is called on each
								// match in turn.
								if(selectedElement.Name == node.Element.Name && !node.IsSubElement)
								{
									ttvNode.Selected = true;
									ttvNode.Focus(0);
									break;
								}
							}
						}
					}
				}
				finally 
				{
					_treeTableView.EndUpdate();
					_treeTableView.Focus();
				}
			}
		}

		/// <summary>
		/// Show Dependencies of the selcted Element(s)
		/// Currently inactive
		/// </summary>
		private void DisplayDependencies()
		{
		}

		/// <summary>
		/// Displays the meta data of the selected Element(s)
		/// </summary>
		private void DisplayDetails()
		{
			// Outside HTML5 mode, the toolkit check can end the action before anything is shown.
			if (!_reposDialog.UseHtml5Controls && RepositoryDialog.CheckVisuElementToolkitDongleMissing())
				return;

			// Only the first selected element is used, and a details dialog opens only when that
			// element is an HTML5 control.
			if (SelectedElements.Length == 0)
				return;

			IHtml5VisualElementIdentification html5Identification = SelectedElements[0] as IHtml5VisualElementIdentification;
			if (html5Identification != null)
			{
				// The settings dialog is made accessible only for html5 controls, since it cannot be decided here 
				// which type of settings should be displayed.
				VisualElemRepository.Html5Controls.Html5ControlDetailsDialog settingsDlg = new VisualElemRepository.Html5Controls.Html5ControlDetailsDialog();
				settingsDlg.Initialize(html5Identification);

				// Shown modally, with the environment's main frame as owner.
				settingsDlg.ShowDialog(APEnvironment.FrameForm);
			}
		}

        /// <summary>
        /// Removes the selected Element(s) from the repository
        /// </summary>
        /// <remarks>
        /// Depending on the selected profile, the element is only
        /// removed from the profile's repository or also from the
        /// installation repository
        /// </remarks>
        private void _uninstallButton_Click(object sender, EventArgs e)
        {
            // The toolkit check applies only outside HTML5 mode, as in DisplayDetails.
            if (!_reposDialog.UseHtml5Controls && RepositoryDialog.CheckVisuElementToolkitDongleMissing())
                return;

            IVisualElementRepository service = APEnvironment.VisualElementRepository;
            IRepositorySource repos = _reposDialog.SelectedRepository;
            VisualizationProfile profile = _reposDialog.SelectedActiveProfile;
            // Without an active profile, each selected element goes through the HTML5 uninstall
            // path with errors reported per element, and the view is rebuilt; no confirmation
            // prompt or progress display is used on this path.
            if (profile == null)
            {
                foreach (IVisualElementIdentification element in this.SelectedElements)
                {
                    SafeUninstallHtml5Element(repos, element);
                }
                UpdateContent();
                return;
            }

            // the "all" repository is currently not allowed:
            Debug.Assert(repos != null && repos != AllRepositoryLocations.Singleton);
            Debug.Assert(profile != null);

            // If the user declines overwriting the profile, nothing is removed.
            if (!_reposDialog.PromptOverwriteProfile(profile, repos.Name))
                return;

            // Kept in the field so that OnUpdating can report to it while EndUpdate runs.
            _longOperation = _reposDialog.StartLengthyOperation();
            try
            {
                _reposDialog.Cursor = Cursors.WaitCursor;
                // One progress step per selected element, advanced by TaskProgress after each
                // uninstall.
                _longOperation.NextTask(Strings.UninstallingElements_Title, this.SelectedElements.Length, Strings.Elements_Unit);
                _treeTableView.BeginUpdate();
                // Paired with service.EndUpdate in the finally block, so the batch is closed even
                // if the loop throws.
                service.BeginUpdate();
                foreach (IVisualElementIdentification element in this.SelectedElements)
                {
                    // Errors for one element are shown and swallowed, so the remaining elements
                    // are still processed.
                    SafeUninstallElement(repos, profile, element);
                    _longOperation.TaskProgress(element.Name);
                }
            }
            finally
            {
                try
                {
                    // A 100-step task fits the 0–100 percentages that OnUpdating receives from
                    // EndUpdate.
                    _longOperation.NextTask(Strings.FinishingOperation_Title, 100, null);
                    // Exceptions from EndUpdate are shown through HandleUpdateException, so the
                    // cleanup below still runs.
                    service.EndUpdate(new PercentageLongRunningCallback(OnUpdating));
                }
                catch (Exception exc)
                {
                    // Catch the exception so that other operations can take place
                    // and then display it in a message box
                    Utilities.HandleUpdateException(exc);
                }
                finally
                {
                    // The inner finally ends the tree update, releases the progress display and
                    // resets the counter even if handling the exception throws.
                    _treeTableView.EndUpdate();
                    // Release the control to the environment
                    _longOperation.Finish();
                    // Resetting makes the next operation's first percentage count from zero.
                    _iCurrentProgress = 0;
                    _reposDialog.Cursor = Cursors.Default;
                }
            }
        }

		/// <summary>
		/// Event handler: Details button
		/// </summary>
		private void _detailsButton_Click(object sender, EventArgs e)
		{
			// The model is rebuilt after the details dialog has closed.
			DisplayDetails();
			UpdateContent();
		}

		/// <summary>
		/// Event handler: Dependencies button
		/// </summary>
		private void _dependenciesButton_Click(object sender, EventArgs e)
		{
			// Runs DisplayDependencies, which performs no action.
			DisplayDependencies();
		}

		/// <summary>
		/// Removes the element and shows possible error messages
		/// </summary>
		/// <param name="repos"></param>
		/// <param name="profile">The profile</param>
		/// <param name="element">The element to uninstall</param>
		private void SafeUninstallElement(IRepositorySource repos, IVisualizationProfile profile, IVisualElementIdentification element)
		{
			try
			{
				APEnvironment.VisualElementRepository.UninstallElement(repos, profile, element);
			} 
			catch(Exception exc) 
			{
				// The name is read in its own try, so a throwing Name getter still lets the error
				// message be built. With an empty name only the exception text is shown;
				// otherwise, for name "Gauge" and message "Access denied", the text is
				// "Gauge:\r\nAccess denied".
				string elemName = String.Empty;
				try 
				{ 
					elemName = element.Name; 
				}
				catch {}
				string message = (elemName.Length == 0) ? exc.Message
					: string.Format("{0}:\r\n{1}", elemName, exc.Message);
                APEnvironment.MessageService.Error(message, "VisualElemRepository_SafeUninstall_Error");
            }
		}

        /// <summary>
        /// Removes the HTML5 control and shows possible error messages
        /// </summary>
        /// <param name="repos"></param>
        /// <param name="element">The element to uninstall</param>
        private void SafeUninstallHtml5Element(IRepositorySource repos, IVisualElementIdentification element)
        {
            try
            {
                // Same error handling as SafeUninstallElement, but with no profile and with its
                // own second argument to Error.
                APEnvironment.VisualElementRepository.UninstallHtml5Element(repos, element);
            }
            catch (Exception exc)
            {
                string elemName = String.Empty;
                try 
                { 
                    elemName = element.Name; 
                }
                catch {}
                string message = (elemName.Length == 0) ? exc.Message
                    : string.Format("{0}:\r\n{1}", elemName, exc.Message);
                APEnvironment.MessageService.Error(message, "VisualElemRepository_SafeUninstallHtml5Element_Error");
            }
        }

		/// <summary>
		/// Event handler: selection changed in list
		/// </summary>
		private void _treeTableView_SelectionChanged(object sender, EventArgs e)
		{
			// Clearing the cache makes the SelectedElements read inside UpdateControlStates
			// rebuild it from the new selection.
			this._selectedElements = null;	// invalidate previously selected elements
			UpdateControlStates();
		}

		/// <summary>
		/// Event handler: Dialog closed
		/// </summary>
		private void OnDialogClosed(object sender, EventArgs e)
		{
			// Clear the model in order to release the VisualLocalizationService
			if(_treeTableView.Model != null) 
			{
				((VisualElementModel)_treeTableView.Model).Detach();
			}
		}

		/// <summary>
		/// Event handler: Once button clicked
		/// </summary>
		/// <remarks>
		/// Updates all changed contents to the current profile
		/// </remarks>
		private void _btnUpdate_Click(object sender, System.EventArgs e)
		{
			// false updates less than the update-all button, which passes true to the same method.
			SafeUpdateRepository(false);
		}

        /// <summary>
        /// Updates the Repository and shows possible error messages
        /// </summary>
        /// <param name="bAll">Update all updatable visual elements?</param>
        private void SafeUpdateRepository(bool bAll)
        {
			// Unlike uninstall and details, this check runs in every mode, and returns before the
			// try so no refresh follows.
			if (RepositoryDialog.CheckVisuElementToolkitDongleMissing())
                return;

			try 
			{
				// These assertions hold only in debug builds; release builds go on without them.
				VisualizationProfile profile = _reposDialog.SelectedActiveProfile;
				Debug.Assert(profile != null);
				Debug.Assert(_reposDialog.SelectedRepository != null);
				Debug.Assert(profile.ContainingSource == _reposDialog.SelectedRepository);

                // For a visualization extension, its DisplayName is passed instead of Name,
                // together with a flag telling UpdateEx it is an extension.
                string profileName = profile.Name;

                if (profile is IVisualizationExtension)
                {
                    profileName = ((IVisualizationExtension)profile).DisplayName;
                }
                
                // A declined prompt returns from inside the try, so the finally block still runs
                // and refreshes the view.
                if (!_reposDialog.PromptOverwriteProfile(profile, _reposDialog.SelectedRepository.Name))
					return;

                // Display the progress bar

                _longOperation = _reposDialog.StartLengthyOperation();
                // The update cannot be aborted; UpdateEx reports percentages through OnUpdating
                // against this 100-step task.
                _longOperation.Abortable = false;
                _longOperation.NextTask(Strings.Upating_Repository, 100, null);
                // Besides the profile name, the dialog's SelectedProfile.Name is passed as a
                // separate argument.
                APEnvironment.VisualElementRepository.UpdateEx(_reposDialog.SelectedRepository, profileName, bAll, new PercentageLongRunningCallback(OnUpdating), profile is IVisualizationExtension, _reposDialog.SelectedProfile.Name, null);
			}
			catch(Exception exc)
			{
				// Errors from the prompt, the progress setup and the update itself are all handled
				// here.
				Utilities.HandleUpdateException(exc);
			}
            finally
            {
                // Release the progress bar
                if (_longOperation != null)
                {
                    // Finish is called whenever the field holds a progress object.
                    _longOperation.Finish();
                }

                // UpdateContent below runs on every exit from the try, including a declined prompt
                // and a failed update.
                _iCurrentProgress = 0;

                // Otherwise, the contents of the dialog will not be displayed correctly
                UpdateContent();
            }
		}

        /// <summary>
        /// Called regularly by the operations that requre a while to execute
        /// </summary>
        /// <param name="iPercentFinished"></param>
        private void OnUpdating(int iPercentFinished)
        {
            // if dialog box was closed, _longOperation == null
            if (_longOperation != null)
            {
                // Turns absolute percentages into increments. Example: calls with 30 and then 75
                // report 30 and then 45, so the reported steps add up to the last percentage.
                int       iDifference = iPercentFinished - _iCurrentProgress;
                _iCurrentProgress     = iPercentFinished;
                _longOperation.TaskProgress(String.Empty, iDifference);
            }
        }

        /// <summary>
        /// Event handler: "All" Button clicked
        /// </summary>
        /// <remarks>
        /// Updates all selected elements and all other elements that claim to be updateable
        /// </remarks>
        private void _btnUpdateAll_Click(object sender, EventArgs e)
        {
            // true makes SafeUpdateRepository update every element that can be updated, not only
            // the selection.
            SafeUpdateRepository(true);
        }

        private void _btnExportLocalization_Click(object sender, EventArgs e)
        {
            // Returns without any message when no profile is selected.
            VisualizationProfile profile = _reposDialog.GetSelectedProfile();
            if (profile == null)
            {
                return;
            }
            // The dialog is filled from the exporter's static last-used path, language and
            // localization flag; they are written back only when the dialog closes with OK.
            ExportDialog exportDialog = new ExportDialog(TextlistExporter.LastExportPath, 
                                                         TextlistExporter.DefaultLanguage,
                                                         TextlistExporter.ExportLocalization); 

            // Restore dialog box conditions
            Guid         exportDialogGuid = new Guid("{2207CB05-D7AC-424E-8A99-91A553DC8F64}");
            // The GUID is the key under which this dialog's position and state are restored and
            // stored.
            DialogHelper.RestoreStateWithPosition(exportDialog, exportDialogGuid);

            if (exportDialog.ShowDialog(this) == DialogResult.OK)
            {
                // Save the dialog box conditions
                DialogHelper.StoreState(exportDialog, exportDialogGuid);

                TextlistExporter.LastExportPath     = exportDialog.ExportPath;
                TextlistExporter.DefaultLanguage    = exportDialog.DefaultLanguage;
                TextlistExporter.ExportLocalization = exportDialog.ExportLocalization;

                // Messages from earlier exports are cleared, so the category shows only this run.
                APEnvironment.MessageStorage.ClearMessages(ExportMessageCategory.Singleton);

                // Must be set before Export, which receives this control as its message consumer;
                // ProcessMessage reads the flag.
                _bImport = false; ;
                TextlistExporter textlistExporter = new TextlistExporter();
                // The error box appears only when Export returns false and names an exporter with
                // errors; a false result without one shows nothing here.
                if (!textlistExporter.Export(this, profile, exportDialog.ExportPath,
                                             exportDialog.ExportLocalization, exportDialog.DefaultLanguage))
                {
                    if (textlistExporter.LanguageExporterWithErrors != null)
                    {
                        ShowLanguageExportErrorMessageBox(textlistExporter);
                    }
                }
            }
        }

        private static void ShowLanguageExportErrorMessageBox(TextlistExporter exporter)
        {
            // Export could not be completed
            string libraryName;
            string textListName;
            string languageId;
            // The failing exporter supplies library, text list and language id; the last two are
            // joined with a dot. Example: text list "Texts" with language "de" is shown as
            // "Texts.de".
            exporter.LanguageExporterWithErrors.GetErrorText(out libraryName, out textListName, out languageId);
            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            builder.Append(Strings.LocalizationExportError_Message + ". ");
            builder.Append(Strings.LocalizationExportError_MessageBox + "\r\n\r\n");
            builder.AppendLine(Strings.Column_Library + ": " + libraryName);
            builder.AppendLine(Strings.Textlist + ": " + textListName + "." + languageId);
            // Shown with an empty second argument, unlike the uninstall errors.
            APEnvironment.MessageService.Error(builder.ToString(), string.Empty, null);
        }

        private void _btnImportLocalization_Click(object sender, EventArgs e)
        {
            // Like export, this returns silently when no profile is selected.
            VisualizationProfile profile = _reposDialog.GetSelectedProfile();
            if (profile == null)
            {
                return;
            }
            // The dialog starts at the importer's static last-used path, which is updated only on
            // OK.
            ImportDialog importDialog = new ImportDialog(LocalizationImporter.LastImportPath);

            // Restore dialog box conditions
            Guid importDialogGuid = new Guid("{A01711C2-627D-491F-8BD5-38844B31EEBD}");
            DialogHelper.RestoreStateWithPosition(importDialog, importDialogGuid);

            if (importDialog.ShowDialog(this) == DialogResult.OK)
            {
                // Save the dialog box conditions
                DialogHelper.StoreState(importDialog, importDialogGuid);
                LocalizationImporter.LastImportPath = importDialog.ImportPath;

                // Messages from earlier imports are cleared before this run.
                APEnvironment.MessageStorage.ClearMessages(ImportMessageCategory.Singleton);

                // Set before Import, which receives this control as its message consumer, so
                // messages go to the import category.
                _bImport = true;
                LocalizationImporter importer = new LocalizationImporter();
                importer.Import(this, _reposDialog.SelectedRepository, profile, importDialog.ImportPath);
            }
        }


        public void ProcessMessage(string stMessage, Severity eSeverity)
        {
            // The category follows the last started import or export; every message is added to it
            // with its severity.
            IMessageCategory category =  _bImport ? 
            (IMessageCategory)ImportMessageCategory.Singleton
            : (IMessageCategory)ExportMessageCategory.Singleton;
            APEnvironment.MessageStorage.AddMessage(category, new ExportImportMessage(stMessage, eSeverity));
        }

        private void _installButton_Click(object sender, EventArgs e)
        {
            DialogResult result;
            using (OpenFileDialog openFileDialog = new OpenFileDialog())
            {
                string directory = OptionsHelper.Html5ControlFolder;
                openFileDialog.InitialDirectory = directory;
                openFileDialog.CheckFileExists  = true;
                // Sets the default extension used by the file dialog; selectable files are limited
                // by the Html5FileDlgFilter string.
                openFileDialog.DefaultExt       = "html5control.xml";
                openFileDialog.Filter    = Strings.Html5FileDlgFilter;
                openFileDialog.Title     = Strings.Html5FileOpen_Title;

                // Display the file selection dialog
                result = openFileDialog.ShowDialog(this);
                if(result == DialogResult.OK)
                {
                    // An empty file name returns before the final UpdateContent, so no refresh
                    // happens in that case.
                    if(string.IsNullOrEmpty(openFileDialog.FileName))
                        return;
                    else
                    {
                        // Check if there is a project open if yes call the
                        // normal import function because its faster
                        if (APEnvironment.Engine.Projects.PrimaryProject != null)
                        {
                            // With a primary project open, the dialog's extern install path is
                            // used; without one, InstallHTML5Control is called.
                            _reposDialog.InstallHTML5ControlExtern(openFileDialog.FileName);
                        }
                        else
                        {
                            _reposDialog.InstallHTML5Control(openFileDialog.FileName); 
                        }
                    }
                }
            }
            // Reached after a cancelled file dialog as well as after an install, so the view is
            // rebuilt in both cases.
            UpdateContent();
        }

        private void _btnOpenEditor_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog openFileDialog = new OpenFileDialog())
            {
                openFileDialog.DefaultExt = "html5control.xml";
                openFileDialog.Filter     = Strings.Html5FileDlgFilter;
                openFileDialog.Title      = Strings.Html5FileOpen_Title;
                openFileDialog.CheckFileExists = true;
                // Opened without an owner and without an initial directory, unlike the install
                // button's dialog.
                DialogResult result = openFileDialog.ShowDialog();
                if(result == DialogResult.OK)
                {
                    // The path is quoted, so a path with spaces reaches the editor as one argument
                    // after --open.
                    Utilities.StartHtml5Editor(string.Format("--open \"{0}\"", openFileDialog.FileName));
                }
            }
        }

        private void _btnSigning_Click(object sender, EventArgs e)
        {
            // read the settings from last session
            Guid enterSigningDialogGuid = new Guid("{5f147bb9-5166-47ec-a423-38a67a9d2a81}");

            // The certificate saved from the last session is looked up by its stored thumbprint to
            // preset the dialog.
            var signingCert = APEnvironment.SecurityMgr.X509CertificateProvider.GetCertForThumbprint(X509UseCase.Signing, DialogOptionsHelper.SigningCertificateThumbprint);
            EnterSigningDialog dialog = new EnterSigningDialog(signingCert);
            dialog.UrlServer = DialogOptionsHelper.SigningServer;

            // The GUID keys this dialog's saved position and state.
            DialogHelper.RestoreStateWithPosition(dialog, enterSigningDialogGuid);
            if (DialogResult.OK == dialog.ShowDialog(this))
            {
                // Signing runs only when a certificate was chosen. Its thumbprint is saved even if
                // signing failed, because the catch handles the error and execution continues.
                if (dialog.Certificate != null)
                {
                    try
                    {
                        Sign(dialog.Certificate, dialog.UrlServer);
                        UpdateContent();
                    }
                    catch (Exception ex)
                    {
                        APEnvironment.MessageService.Error(ex.Message, "InstalledElementsControl");
                    }
                    DialogOptionsHelper.SigningCertificateThumbprint = dialog.Certificate.Thumbprint;
                }
                // The server is saved on OK whether or not a certificate was chosen.
                DialogOptionsHelper.SigningServer = dialog.UrlServer;
            }
            // The dialog state is stored even when the dialog was cancelled.
            DialogHelper.StoreState(dialog, enterSigningDialogGuid);
        }

        private void Sign(System.Security.Cryptography.X509Certificates.X509Certificate2 certificate, string server)
        {
            // The chosen certificate is looked up again in the provider by thumbprint, and the
            // provider's instance is used for signing.
            var dialogCert = APEnvironment.SecurityMgr.X509CertificateProvider.GetCertForThumbprint(X509UseCase.Signing, certificate.Thumbprint);

            if (dialogCert == null)
            {
                // A non-empty friendly name gives a by-name error; otherwise the error names the
                // thumbprint.
                if (certificate.FriendlyName != String.Empty)
                    throw new CertByNameNotFoundException(certificate.FriendlyName);

                throw new CertNotFoundException(certificate.Thumbprint);
            }

            var signing = new VisualElemSigning();

            // Try to sign all selected visual elements
            foreach (IVisualElementIdentification element in this.SelectedElements)
            {
                // An exception for one element stops the loop and reaches the catch in
                // _btnSigning_Click, so elements after it stay unsigned.
                signing.SignHtml5Control(element, dialogCert.Thumbprint, server);
            }
        }
        #endregion private methods


    }
}
