/*
 * A modal dialog that lists the visual element repository sources in a two-column table (location,
 * name) and lets the user add, modify, remove and reorder them. Each action first changes the
 * source itself or the shared list in APEnvironment.VisualElementRepository.Sources, then mirrors
 * the change in the RepositoryModel's root rows, so the table order stays equal to the source
 * order. RepositoryNode wraps one source as a flat, read-only row, and
 * RepositoryTreeTableViewRenderer draws internal sources in italics. After every action the dialog
 * recomputes which buttons are enabled from the focused row. The model is only created in OnLoad,
 * so anything that reads Model needs the form to be loaded first.
 */
using System;
using System.Diagnostics;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Microsoft.Win32;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Utilities;

using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.VisualElemRepository
{
	/// <summary>
	/// These attributes link the dialog to its online help topics.
	/// </summary>
	[AssociatedOnlineHelpTopic("core_visualization.chm::/_visu_cmd_visual_element_repository.htm")]
	[AssociatedOnlineHelpTopic("core_Visualization.chm::/Visual_Element_Repository.htm")]
	[AssociatedOnlineHelpTopic("core.VisualElemRepository.Installation.chm::/Visual_Element_Repository.htm")]
	public class EditRepositoryLocationsDialog : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label _repositoriesLabel;
		private System.Windows.Forms.Button _addButton;
		private System.Windows.Forms.Button _modifyButton;
		private System.Windows.Forms.Button _removeButton;
		/// <summary>
		/// The designer leaves this view's Model null; OnLoad assigns a RepositoryModel, which the
		/// Model property casts back.
		/// </summary>
		private TreeTableView _repositoriesView;
		private System.Windows.Forms.Label _divider;
		private System.Windows.Forms.Button _closeButton;
        private System.Windows.Forms.Button _moveUpButton;
        private System.Windows.Forms.Button _moveDownButton;
		private System.ComponentModel.Container components = null;

		public EditRepositoryLocationsDialog()
		{
			InitializeComponent();
		}
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// The model is built here rather than in the constructor, so the table is filled from the
		/// current source list each time the form loads.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			_repositoriesView.Model = new RepositoryModel();
			// The scrollbar width is subtracted so both columns fit without horizontal scrolling
			// once a vertical bar appears. For example, a width of 420 with a 17-pixel bar gives
			// 403, so location gets 806 / 3 = 268 and name gets 403 / 3 = 134 in integer
			// arithmetic.
			int nTotalWidth = _repositoriesView.Width - SystemInformation.VerticalScrollBarWidth;
			_repositoriesView.Columns[0].Width = nTotalWidth * 2 / 3;
			_repositoriesView.Columns[1].Width = nTotalWidth / 3;
			// This sets the first button states and puts keyboard focus on the list.
			UpdateControlStates(true); 
		}

		/// <summary>
		/// Add is always enabled. Modify and Remove need a focused row whose source is not
		/// internal, and the move buttons depend on the row's index. With no selection the source
		/// is null, and CanMoveUp and CanMoveDown then return false because Find gives -1. Focus
		/// goes back to the list only when asked, so a plain selection change does not steal focus.
		/// </summary>
		private void UpdateControlStates(bool bFocusRepositoriesView)
		{
			IRepositorySource repository = this.SelectedRepository;

			_addButton.Enabled = true;
			_modifyButton.Enabled = repository != null && !repository.Internal;
			_removeButton.Enabled = repository != null && !repository.Internal;
            _moveUpButton.Enabled = this.Model.CanMoveUp(repository);
            _moveDownButton.Enabled = this.Model.CanMoveDown(repository);

			if (bFocusRepositoriesView)
				_repositoriesView.Focus();
		}
		/// <summary>
		/// The cast fails if the view's model is not a RepositoryModel, and the property returns
		/// null before OnLoad has run.
		/// </summary>
		private RepositoryModel Model
		{
			get { return (RepositoryModel)_repositoriesView.Model; }
		}
		/// <summary>
		/// The getter maps the view's focused node back to its model node and returns that node's
		/// source, or null when the node is not a RepositoryNode. The setter selects and focuses
		/// the row of the given source, and does nothing when no view row is found for it.
		/// </summary>
		private IRepositorySource SelectedRepository
		{
			get
			{
                TreeTableViewNode node = _repositoriesView.FocusedNode;
				RepositoryNode repositoryNode = _repositoriesView.GetModelNode(node) as RepositoryNode;
				if (repositoryNode == null)
					return null;

				return repositoryNode.Repository;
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
		/// <summary>
		/// Returns true when the repository accepts the folder and name. Otherwise it shows an
		/// error that lists at most ten problems as bullet lines, plus a "&lt;...&gt;" line when
		/// there are more: 13 problems give 10 bullets and one "&lt;...&gt;" line. If the check
		/// fails with no problem array, the method returns false without showing a message.
		/// </summary>
		private bool AssertConsistency(string stRootFolder, string stReposName)
		{
            string[] stsProblems;
            if (APEnvironment.VisualElementRepository.CheckConsistency(stRootFolder, stReposName, out stsProblems))
                return true;
            if (stsProblems != null)
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "InvalidRepositoryTarget"), stRootFolder);
                sb.Append(Environment.NewLine);
                sb.Append(Environment.NewLine);
                for (int i = 0; i < Math.Min(stsProblems.Length, 10); i++)
                {
                    sb.Append("• ");
                    sb.Append(stsProblems[i]);
                    sb.Append(Environment.NewLine);
                }
                if (stsProblems.Length > 10)
                {
                    sb.Append("<...>");
                    sb.Append(Environment.NewLine);
                }
				APEnvironment.MessageService.Error(sb.ToString(), "VisualElemRepository_ReposLocationsAssertConsistency");
            }
			return false;
		}
		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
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
		#endregion

		/// <summary>
		/// This refreshes the buttons without moving focus, because the user is already interacting
		/// with the list.
		/// </summary>
		private void OnRepositoriesViewSelectionChanged(object sender, System.EventArgs e)
		{
			UpdateControlStates(false);
		}

		/// <summary>
		/// The edit dialog is started with null, which marks a new entry. The folder and name are
		/// checked before anything is created. The new source is placed before the focused row and
		/// then selected. Any exception is shown as an error, and the button states are refreshed
		/// on every path.
		/// </summary>
		private void OnAddButtonClick(object sender, System.EventArgs e)
		{
			try
			{
				EditRepositoryLocationDialog dialog = new EditRepositoryLocationDialog();
				dialog.Initialize(null);
				
				if (dialog.ShowDialog(this) == DialogResult.OK)
				{
					if (AssertConsistency(dialog.ReposLocation, dialog.ReposName))
					{
                        // The focused source is passed as the successor, so the new entry goes
                        // just above it; with nothing focused it is appended at the end.
                        RepositoryNode node = this.Model.Add(dialog.ReposLocation, dialog.ReposName, this.SelectedRepository);
                        TreeTableViewNode viewNode = _repositoriesView.GetViewNode(node);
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
				APEnvironment.MessageService.Error(ex.Message, "VisualElemRepository_ReposLocationsAdd_Error");
			}
			UpdateControlStates(true);
		}
		/// <summary>
		/// The prompt defaults to No. Yes removes the focused source with bDestroy set to true, No
		/// removes it with false, and Cancel leaves the list unchanged.
		/// </summary>
		private void OnRemoveButtonClick(object sender, System.EventArgs e)
		{
			try
			{
                string text = Strings.RemoveRepositoryPrompt;
                switch (APEnvironment.MessageService.Prompt(text, PromptChoice.YesNoCancel, PromptResult.No, "VisualElemRepository_ReposLocationsRemove_Prompt"))
				{
					case PromptResult.Cancel:
						break;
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
				APEnvironment.MessageService.Error(ex.Message, "VisualElemRepository_ReposLocationsRemove_Error");
			}
			UpdateControlStates(true);
		}
		/// <summary>
		/// The folders are compared after normalizing and lowercasing. Only a changed folder
		/// triggers the consistency check and the move prompt. A change of name alone goes straight
		/// to Modify with bMove false.
		/// </summary>
		private void OnModifyButtonClick(object sender, System.EventArgs e)
		{
			try
			{
                EditRepositoryLocationDialog dialog = new EditRepositoryLocationDialog();
                dialog.Initialize(this.SelectedRepository);
                
				if (dialog.ShowDialog(this) == DialogResult.OK)
				{
                    bool bMove = false;

                    // Lowercasing makes the comparison ignore case, so "C:\Repo" and "c:\repo"
                    // count as the same folder and cause no prompt.
                    string stNormOriginalFolder = Utilities.NormalizePath(this.SelectedRepository.RootFolder).ToLowerInvariant();
                    string stNormNewFolder = Utilities.NormalizePath(dialog.ReposLocation).ToLowerInvariant();
					// The check is given the normalized, lowercased folder rather than the raw
					// text from the dialog.
					if ((stNormNewFolder != stNormOriginalFolder) && !AssertConsistency(stNormNewFolder, dialog.ReposName))
						return;
					if (stNormNewFolder != stNormOriginalFolder)
					{
                        string text = Strings.ModifyRepositoryPrompt;
                        switch (APEnvironment.MessageService.Prompt(text, PromptChoice.YesNoCancel, PromptResult.Yes, "VisualElemRepository_ReposLocationsModify_Prompt"))
						{
							case PromptResult.Cancel:
                                return;
							case PromptResult.Yes:
                                bMove = true;
								break;
							case PromptResult.No:
                                bMove = false;
								break;
							// Any prompt result other than Yes, No or Cancel also aborts the
							// change.
							default:
                                return;
						}
					}

                    // The model receives the folder exactly as typed, not the lowercased form used
                    // for the comparison.
                    this.Model.Modify(this.SelectedRepository, dialog.ReposLocation, dialog.ReposName, bMove);
				}
			}
			catch (Exception ex)
			{
				APEnvironment.MessageService.Error(ex.Message, "VisualElemRepository_ReposLocationsModify_Error");
			}
			UpdateControlStates(true);
		}
        /// <summary>
        /// The source is captured before the move, so the same source can be selected again at its
        /// new row, and repeated clicks keep moving the same entry. The finally block restores the
        /// cursor even when the move throws.
        /// </summary>
        private void OnMoveUpButtonClick(object sender, System.EventArgs e)
        {
            try
            {
                Cursor = Cursors.WaitCursor;
                IRepositorySource repository = this.SelectedRepository;
                this.Model.MoveUp(repository);
                this.SelectedRepository = repository;
            }
            catch (Exception ex)
            {
                APEnvironment.MessageService.Error(ex.Message, "VisualElemRepository_ReposLocationsMoveUp_Error");
            }
            finally
            {
                Cursor = Cursors.Default;
            }
            UpdateControlStates(true);
        }

        /// <summary>
        /// This mirrors the move-up handler, moving the focused source one row down.
        /// </summary>
        private void OnMoveDownButtonClick(object sender, System.EventArgs e)
        {
            try
            {
                Cursor = Cursors.WaitCursor;
                IRepositorySource repository = this.SelectedRepository;
                this.Model.MoveDown(repository);
                this.SelectedRepository = repository;
            }
            catch (Exception ex)
            {
                APEnvironment.MessageService.Error(ex.Message, "VisualElemRepository_ReposLocationsMoveDown_Error");
            }
            finally
            {
                Cursor = Cursors.Default;
            }
            UpdateControlStates(true);
        }
	}

    /// <summary>
    /// A leaf row that wraps one non-null source. Its values are read from the source on each call,
    /// so after Modify changes the source and raises a change, the row shows the new folder and
    /// name. No child ever exists, so the child members return empty results or throw.
    /// </summary>
    internal class RepositoryNode : ITreeTableNode
    {
        private IRepositorySource _repository;
        public RepositoryNode(IRepositorySource repository)
        {
            if (repository == null)
                throw new ArgumentNullException("repository");
            _repository = repository;
        }
        public IRepositorySource Repository
        {
            get { return _repository; }
        }
        #region ITreeTableNode Members

        public bool HasChildren
        {
            get { return false; }
        }

        public int ChildCount
        {
            get { return 0; }
        }

        /// <summary>
        /// The location column shows the normalized root folder, or an empty string when the folder
        /// is null. The name column shows the raw name, and any other index yields an empty string.
        /// </summary>
        public object GetValue(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case RepositoryModel.COLIDX_LOCATION:
                    return _repository.RootFolder == null ? string.Empty : Utilities.NormalizePath(_repository.RootFolder);
                case RepositoryModel.COLIDX_NAME:
                    return _repository.Name;
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Writing to a cell always throws; IsEditable returns false for every column, which keeps
        /// the view from offering edits.
        /// </summary>
        public void SetValue(int nColumnIndex, object value)
        {
            throw new InvalidOperationException("This node is read-only.");
        }

        /// <summary>
        /// With no children there is nothing to find, so the index is always -1.
        /// </summary>
        public int GetIndex(ITreeTableNode node)
        {
            return -1;
        }

        /// <summary>
        /// There are no children to swap, so this does nothing.
        /// </summary>
        public void SwapChildren(int nIndex1, int nIndex2)
        {
            return;
        }

        /// <summary>
        /// ChildCount is 0, so every index is out of range.
        /// </summary>
        public ITreeTableNode GetChild(int nIndex)
        {
            throw new ArgumentOutOfRangeException("nIndex");
        }

        public bool IsEditable(int nColumnIndex)
        {
            return false;
        }

        /// <summary>
        /// Rows have no parent node; the model holds them as root nodes under its sentinel.
        /// </summary>
        public ITreeTableNode Parent
        {
            get { return null; }
        }

        #endregion
    }

	/// <summary>
	/// Holds one root row per repository source, in the same order as the source list. Every lookup
	/// is a linear scan that compares sources by reference. Each mutating method updates the source
	/// list first and then the rows, at the same index.
	/// </summary>
	internal class RepositoryModel : AbstractTreeTableModel
	{
		/// <summary>
		/// These indices must match the order in which the constructor adds the columns, because
		/// GetValue uses them to choose a cell's value.
		/// </summary>
		public const int COLIDX_LOCATION = 0;
		public const int COLIDX_NAME = 1;

		public RepositoryModel()
		{
			// The location column's renderer gets true for path ellipses; the name column's
			// renderer gets false.
			this.UnderlyingModel.AddColumn(Strings.Column_Location, HorizontalAlignment.Left, new RepositoryTreeTableViewRenderer(this, true), TextBoxTreeTableViewEditor.TextBox, false);
			this.UnderlyingModel.AddColumn(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Column_Name"), HorizontalAlignment.Left, new RepositoryTreeTableViewRenderer(this, false), TextBoxTreeTableViewEditor.TextBox, false);

            // The list is read once here, so sources added elsewhere later do not appear until a
            // new model is built.
            this.Refill();
		}

		/// <summary>
		/// Returns the first row whose source name equals the argument exactly, compared
		/// case-sensitively, or null when none matches.
		/// </summary>
		public RepositoryNode GetRepositoryNode(string stName)
		{
			for (int i = 0; i < this.UnderlyingModel.Sentinel.ChildCount; i++)
			{
				RepositoryNode node = this.UnderlyingModel.Sentinel.GetChild(i) as RepositoryNode;
				Debug.Assert(node != null);

				if (node.Repository.Name == stName)
					return node;
			}
			return null;
		}
		/// <summary>
		/// Matches by reference identity. Because a RepositoryNode never wraps null, a null
		/// argument returns null.
		/// </summary>
		public RepositoryNode GetRepositoryNode(IRepositorySource repository)
		{
			for (int i = 0; i < this.UnderlyingModel.Sentinel.ChildCount; i++)
			{
				RepositoryNode node = this.UnderlyingModel.Sentinel.GetChild(i) as RepositoryNode;
				Debug.Assert(node != null);

				if (node.Repository == repository)
					return node;
			}
			return null;
		}
        /// <summary>
        /// True only for a row that is found and is not the first one.
        /// </summary>
        public bool CanMoveUp(IRepositorySource repository)
        {
            int nIndex = Find(repository);
            return nIndex > 0;
        }
        /// <summary>
        /// True only for a row that is found and is not the last one. With 3 rows, index 1 gives 1
        /// &lt; 2, which is true; index 2 gives false.
        /// </summary>
        public bool CanMoveDown(IRepositorySource repository)
        {
            int nIndex = Find(repository);
            return nIndex >= 0 && nIndex < this.UnderlyingModel.Sentinel.ChildCount - 1;
        }
        /// <summary>
        /// The source list is moved first, then the row is removed and inserted again one place up,
        /// so both orders stay equal. For example, a source at index 2 ends at index 1 in both.
        /// </summary>
        public void MoveUp(IRepositorySource repository)
        {
            int nIndex = Find(repository);
            if (nIndex > 0)
            {
				APEnvironment.VisualElementRepository.Sources.MoveRepositorySource(repository, nIndex - 1);

                RepositoryNode node = (RepositoryNode)this.UnderlyingModel.Sentinel.GetChild(nIndex);
                this.UnderlyingModel.RemoveRootNode(nIndex);
                this.UnderlyingModel.InsertRootNode(nIndex - 1, node);
            }
        }
        public void MoveDown(IRepositorySource repository)
        {
            int nIndex = Find(repository);
            if (nIndex >= 0 && nIndex < this.UnderlyingModel.Sentinel.ChildCount - 1)
            {
				APEnvironment.VisualElementRepository.Sources.MoveRepositorySource(repository, nIndex + 1);

                RepositoryNode node = (RepositoryNode)this.UnderlyingModel.Sentinel.GetChild(nIndex);
                this.UnderlyingModel.RemoveRootNode(nIndex);
                this.UnderlyingModel.InsertRootNode(nIndex + 1, node);
            }
        }
        /// <summary>
        /// The folder is created before the source is registered. The insert index is the
        /// successor's row, or the end when the successor is null or not found. The new source is
        /// then moved to that index in the source list and inserted at the same row. With 3 rows
        /// and a successor at 1, the new entry takes index 1 and the old one shifts to 2. If
        /// AddRepositorySource returns null, no row is added and null is returned.
        /// </summary>
        public RepositoryNode Add(string stLocation, string stName, IRepositorySource successor)
        {
			// create the repository folder if it does not exist
            FileSystemHelper.CreateDirectoryIfNotExisting(stLocation);
			
			int nInsertIndex = Find(successor);
			if (nInsertIndex < 0)
				nInsertIndex = this.UnderlyingModel.Sentinel.ChildCount;

			IRepositorySource newRepository = APEnvironment.VisualElementRepository.Sources.AddRepositorySource(stName, stLocation, false);
			if (newRepository != null)
			{
                APEnvironment.VisualElementRepository.Sources.MoveRepositorySource(newRepository, nInsertIndex);

                RepositoryNode node = new RepositoryNode(newRepository);
                this.UnderlyingModel.InsertRootNode(nInsertIndex, node);
                return node;
            }
            return null;
        }
		/// <summary>
		/// The source is removed from the list first, and bDestroy is passed through unchanged. The
		/// row is removed only if it is found.
		/// </summary>
		public void Remove(IRepositorySource repository, bool bDestroy)
		{
			APEnvironment.VisualElementRepository.Sources.RemoveRepositorySource(repository, bDestroy);

            int nIndex = this.Find(repository);
            if (nIndex >= 0)
                this.UnderlyingModel.RemoveRootNode(nIndex);
		}
        /// <summary>
        /// The profiles are read before the new folder and name are assigned, so the reinstall loop
        /// below works from the list read before the change. The cast throws an
        /// InvalidCastException for a source that does not implement IRepositorySource2.
        /// </summary>
        public void Modify(IRepositorySource repository, string stLocation, string stName, bool bMove)
        {
            if (repository == null)
                throw new ArgumentNullException("repository");

            IRepositoryProfile[] profiles = ((IRepositorySource2)repository).AvailableProfiles;

            int nIndex = this.Find(repository);
            string stOldLocation = repository.RootFolder;
            string stOldName = repository.Name;

            repository.RootFolder = stLocation;
            repository.Name = stName;

            // The change event makes the view read this row's values again.
            if (nIndex >= 0)
                RaiseChanged(new TreeTableModelEventArgs(null, nIndex, this.UnderlyingModel.Sentinel.GetChild(nIndex)));

            // Elements are reinstalled only when moving was requested, profiles exist, and the
            // normalized folder or the name differs, both compared ignoring case.
            if (bMove 
                && (profiles.Length > 0)
                && ((string.Compare(Utilities.NormalizePath(stOldLocation), Utilities.NormalizePath(stLocation), StringComparison.OrdinalIgnoreCase) != 0) || (string.Compare(stOldName, stName, StringComparison.OrdinalIgnoreCase) != 0)))
            {
                try
                {
                    // The finally block ensures EndUpdate runs even if enumerating profiles or
                    // elements throws.
                    APEnvironment.VisualElementRepository.BeginUpdate();
                    foreach (IRepositoryProfile profile in profiles)
                    {
                        string stLibrary = Utilities.GetMainLibraryDisplayNameFromProfile(profile.Profile);
                        foreach (IVisualElementIdentification vei in profile.Content.Elements)
                        {
                            // A failed install is shown as a warning and the loop goes on with the
                            // next element, so one bad element does not stop the others.
                            try
                            {
                                APEnvironment.VisualElementRepository.InstallElement(repository, profile.Profile.Name, vei.InstallationLibrary, stLibrary, vei.TypeName);
                            }
                            catch (Exception ex)
                            {
                                APEnvironment.MessageService.Warning(ex.Message, "VisualElemRepository_ReposLocationsMoveInstall_Error");
                            }
                        }
                    }
                }
                finally
                {
                    APEnvironment.VisualElementRepository.EndUpdate();
                }
            }
        }
        /// <summary>
        /// Returns the row index of the source, compared by reference, or -1 when it is absent or
        /// null. Every member that depends on position uses this method.
        /// </summary>
        private int Find(IRepositorySource repository)
        {
            for (int i = 0; i < this.UnderlyingModel.Sentinel.ChildCount; i++)
            {
                RepositoryNode node = this.UnderlyingModel.Sentinel.GetChild(i) as RepositoryNode;
                Debug.Assert(node != null);
                if (node.Repository == repository)
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// Appends one row per source in enumeration order, without clearing first; only the
        /// constructor calls it.
        /// </summary>
        private void Refill()
        {
            foreach (IRepositorySource repository in APEnvironment.VisualElementRepository.Sources)
            {
                RepositoryNode node = new RepositoryNode(repository);
                this.UnderlyingModel.AddRootNode(node);
            }
        }
	}

    /// <summary>
    /// Draws rows of internal sources in italics and uses the base style for all other rows; the
    /// path-ellipses flag is passed on to the base renderer.
    /// </summary>
    internal class RepositoryTreeTableViewRenderer : LabelTreeTableViewRenderer
	{
		private RepositoryModel _model;
			
		public RepositoryTreeTableViewRenderer(RepositoryModel model, bool bPathEllipses)
			: base(bPathEllipses)
		{
			if (model == null)
				throw new ArgumentNullException("model");
			_model = model;
		}
		/// <summary>
		/// The node must belong to a view so that it can be mapped back to its model row; otherwise
		/// this throws.
		/// </summary>
		protected override FontStyle GetFontStyle(Controls.Controls.TreeTableViewNode node, int nColumnIndex)
		{
			if (node.View == null)
				throw new InvalidOperationException("The specified node is not associated with a view.");

			RepositoryNode repositoryNode = node.View.GetModelNode(node) as RepositoryNode;
			if (repositoryNode != null && repositoryNode.Repository.Internal)
				return FontStyle.Italic;
			return base.GetFontStyle (node, nColumnIndex);
		}
	}
}
