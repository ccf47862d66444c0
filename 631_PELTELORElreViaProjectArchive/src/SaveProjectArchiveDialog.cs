/*
 * Modal form where the user picks project items to archive, optional extra files and a comment,
 * then chooses to save to a file or send by mail. Initialize must run before the form is shown,
 * since it builds the SaveArchiveModel that the tree view displays and every checkbox handler
 * uses. Clicking a row's icon area toggles that item and, if the row is selected, every selected
 * row. After an OK result the caller reads the choices through the internal properties.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Collections;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Engine;
using _3S.ElreVia.ProjectArchive;

namespace PELTELOR.ElreVia.ProjectArchive
{
    [AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_save_send_archive.htm")]
    [AssociatedOnlineHelpTopic("core.FileCommands.File.chm::/Project_Archive_Save_Send_Archive.htm")]
    public class SaveProjectArchiveDialog : Form
    {
        Int32 _nProjectHandle;
        Guid _persistenceGuid;
        AbstractArchiveModel _archiveModel;

        /// <summary>
        /// Set true by both Save and Send; stays false after Cancel.
        /// </summary>
        Boolean _bIncludeProjectFile;
        /// <summary>
        /// Starts as an empty list and is replaced only when the additional-files dialog returns
        /// OK.
        /// </summary>
        IEnumerable<String> _additionalFiles = new List<String>();
        String _stComment = String.Empty;

        /// <summary>
        /// Null when sending by mail; the chosen path when saving.
        /// </summary>
        String _stArchiveFileName;
        Boolean _bSendMail;

        public SaveProjectArchiveDialog()
        {
            InitializeComponent();
        }

        internal void Initialize(Int32 nProjectHandle, Guid persistenceGuid)
        {
            _nProjectHandle = nProjectHandle;
            _persistenceGuid = persistenceGuid;

            _archiveModel = new SaveArchiveModel(nProjectHandle);
            _contentView.Model = _archiveModel;

            // Send is offered only in a 32-bit process, where a pointer is 4 bytes.
            _sendButton.Visible = IntPtr.Size == 4;

            // Shows the warning label to match the initial check state.
            UpdateAttentionRequired();
        }

        internal Boolean IncludeProjectFile
        {
            get { return _bIncludeProjectFile; }
        }

        /// <summary>
        /// Read from the model each time, so it reflects the checks at the moment of reading.
        /// </summary>
        internal IEnumerable<IProjectArchiveItem> Items
        {
            get { return _archiveModel.GetCheckedItems(); }
        }

        internal IEnumerable<String> AdditionalFiles
        {
            get { return _additionalFiles; }
        }

        internal String Comment
        {
            get { return _stComment; }
        }

        internal String ArchiveFileName
        {
            get { return _stArchiveFileName; }
        }

        internal Boolean SendMail
        {
            get { return _bSendMail; }
        }

        private void _saveButton_Click(object sender, EventArgs e)
        {
            IProject project = APEnvironment.Engine.Projects.GetProjectByHandle(_nProjectHandle);
            if (project != null)
            {
                // Proposes the project's name and folder with the extension swapped, e.g.
                // C:\P\Demo.project becomes Demo.projectarchive in C:\P.
                String path = Path.ChangeExtension(project.Path, ".projectarchive");

                _saveFileDialog.FileName = Path.GetFileName(path);
                _saveFileDialog.InitialDirectory = Path.GetDirectoryName(path);
            }

            if (_saveFileDialog.ShowDialog(this) == DialogResult.OK)
            {
                _bIncludeProjectFile = true;
                _stArchiveFileName = _saveFileDialog.FileName;
                _bSendMail = false;

                DialogResult = DialogResult.OK;
                Close();
            }
            else
            {
                // Resetting to None keeps this modal form open so the user can pick again or
                // cancel.
                DialogResult = DialogResult.None;
            }
        }

        void _sendButton_Click(object sender, EventArgs e)
        {
            _bIncludeProjectFile = true;
            _stArchiveFileName = null;
            _bSendMail = true;

            DialogResult = DialogResult.OK;
            Close();
        }

        private void _additionalFilesButton_Click(object sender, EventArgs e)
        {
            SaveAdditionalFilesDialog dialog = new SaveAdditionalFilesDialog();
            dialog.Initialize(_additionalFiles);

            if (dialog.ShowDialog(this) == DialogResult.OK)
            {
                // Replaced only on OK, so cancelling keeps the earlier selection.
                _additionalFiles = dialog.AdditionalFiles;
            }
        }

        private void _commentButton_Click(object sender, EventArgs e)
        {
            SaveCommentDialog dialog = new SaveCommentDialog();
            dialog.Comment = _stComment;

            if (dialog.ShowDialog(this) == DialogResult.OK)
            {
                _stComment = dialog.Comment;
            }
        }

        private void _contentView_MouseDown(object sender, MouseEventArgs e)
        {
            TreeTableViewNode ttvn = _contentView.GetNodeAt(e.X, e.Y);
            if (ttvn != null
            &&  e.Button == MouseButtons.Left)
            {
                Rectangle rcTextBounds = ttvn.GetBounds(0, CellBoundsPortion.EntireCell);
                // Only the leftmost 20 pixels of the first cell, the icon area, toggle the check;
                // clicks elsewhere in the row do nothing here.
                Rectangle rcImageBounds = new Rectangle(rcTextBounds.X, rcTextBounds.Y, 20, rcTextBounds.Height);
                if (rcImageBounds.Contains(e.X, e.Y))
                {
                    try
                    {
                        _contentView.BeginUpdate();

                        ITreeTableNode node = _contentView.GetModelNode(ttvn);
                        // The new state is the inverse of the clicked node's, and that one state
                        // is then applied to every selected node, so a mixed selection becomes
                        // uniform.
                        Boolean bCheck = !_archiveModel.IsChecked(node);
                        if (_archiveModel.SetCheck(node, bCheck, true))
                        {
                            // The selection is only touched when the clicked row is itself
                            // selected and its own toggle succeeded.
                            if (ttvn.Selected)
                            {
                                foreach (TreeTableViewNode selectedNode in _contentView.SelectedNodes)
                                {
                                    ITreeTableNode selectedModelNode = _contentView.GetModelNode(selectedNode);
                                    _archiveModel.SetCheck(selectedModelNode, bCheck, true);
                                }
                            }
                        }
                    }
                    finally
                    {
                        // Runs even if SetCheck throws, so the view is not left suspended and the
                        // warning label matches the new checks.
                        _contentView.EndUpdate();

                        UpdateAttentionRequired();
                    }
                }
            }
        }

        private void UpdateAttentionRequired()
        {
            _attentionLabel.Visible = _archiveModel.DoesRequireAttention();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private System.Windows.Forms.Button _saveButton;
        private System.Windows.Forms.Button _sendButton;
        private System.Windows.Forms.Button _cancelButton;
        private PELTELOR.ElreVia.Controls.Controls.TreeTableView _contentView;
        private System.Windows.Forms.SaveFileDialog _saveFileDialog;
        private System.Windows.Forms.Button _additionalFilesButton;
        private System.Windows.Forms.Button _commentButton;
        private Label _attentionLabel;
        private IContainer components;

        private void InitializeComponent()
        {
            components = new Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SaveProjectArchiveDialog));
            this._attentionLabel = new System.Windows.Forms.Label();
            this._commentButton = new System.Windows.Forms.Button();
            this._additionalFilesButton = new System.Windows.Forms.Button();
            this._contentView = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
            this._saveButton = new System.Windows.Forms.Button();
            this._sendButton = new System.Windows.Forms.Button();
            this._cancelButton = new System.Windows.Forms.Button();
            this._saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            System.Windows.Forms.GroupBox groupBox1 = new System.Windows.Forms.GroupBox();
            groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            resources.ApplyResources(groupBox1, "groupBox1");
            groupBox1.Controls.Add(this._attentionLabel);
            groupBox1.Controls.Add(this._commentButton);
            groupBox1.Controls.Add(this._additionalFilesButton);
            groupBox1.Controls.Add(this._contentView);
            groupBox1.Name = "groupBox1";
            groupBox1.TabStop = false;
            // 
            // _attentionLabel
            // 
            resources.ApplyResources(this._attentionLabel, "_attentionLabel");
            this._attentionLabel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(242)))), ((int)(((byte)(222)))), ((int)(((byte)(222)))));
            this._attentionLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(169)))), ((int)(((byte)(68)))), ((int)(((byte)(66)))));
            this._attentionLabel.Name = "_attentionLabel";
            // 
            // _commentButton
            // 
            resources.ApplyResources(this._commentButton, "_commentButton");
            this._commentButton.Name = "_commentButton";
            this._commentButton.UseVisualStyleBackColor = true;
            this._commentButton.Click += new System.EventHandler(this._commentButton_Click);
            // 
            // _additionalFilesButton
            // 
            resources.ApplyResources(this._additionalFilesButton, "_additionalFilesButton");
            this._additionalFilesButton.Name = "_additionalFilesButton";
            this._additionalFilesButton.UseVisualStyleBackColor = true;
            this._additionalFilesButton.Click += new System.EventHandler(this._additionalFilesButton_Click);
            // 
            // _contentView
            // 
            this._contentView.AllowColumnReorder = false;
            resources.ApplyResources(this._contentView, "_contentView");
            this._contentView.AutoRestoreSelection = false;
            this._contentView.BackColor = System.Drawing.SystemColors.Window;
            this._contentView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._contentView.DoNotShrinkColumnsAutomatically = false;
            this._contentView.ForceFocusOnClick = false;
            this._contentView.GridLines = false;
            this._contentView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this._contentView.HideSelection = false;
            this._contentView.ImmediateEdit = false;
            this._contentView.Indent = 20;
            this._contentView.KeepColumnWidthsAdjusted = true;
            this._contentView.Model = null;
            this._contentView.MultiSelect = true;
            this._contentView.Name = "_contentView";
            this._contentView.NoSearchStrings = false;
            this._contentView.OnlyWhenFocused = false;
            this._contentView.OpenEditOnDblClk = false;
            this._contentView.ReadOnly = false;
            this._contentView.Scrollable = true;
            this._contentView.ShowLines = true;
            this._contentView.ShowPlusMinus = true;
            this._contentView.ShowRootLines = true;
            this._contentView.ToggleOnDblClk = false;
            this._contentView.MouseDown += new System.Windows.Forms.MouseEventHandler(this._contentView_MouseDown);
            // 
            // _saveButton
            // 
            resources.ApplyResources(this._saveButton, "_saveButton");
            this._saveButton.Name = "_saveButton";
            this._saveButton.UseVisualStyleBackColor = true;
            this._saveButton.Click += new System.EventHandler(this._saveButton_Click);
            // 
            // _sendButton
            // 
            resources.ApplyResources(this._sendButton, "_sendButton");
            this._sendButton.Name = "_sendButton";
            this._sendButton.UseVisualStyleBackColor = true;
            this._sendButton.Click += new System.EventHandler(this._sendButton_Click);
            // 
            // _cancelButton
            // 
            resources.ApplyResources(this._cancelButton, "_cancelButton");
            this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._cancelButton.Name = "_cancelButton";
            this._cancelButton.UseVisualStyleBackColor = true;
            // 
            // _saveFileDialog
            // 
            this._saveFileDialog.DefaultExt = "projectarchive";
            resources.ApplyResources(this._saveFileDialog, "_saveFileDialog");
            // 
            // SaveProjectArchiveDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._cancelButton;
            this.Controls.Add(groupBox1);
            this.Controls.Add(this._cancelButton);
            this.Controls.Add(this._sendButton);
            this.Controls.Add(this._saveButton);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SaveProjectArchiveDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            groupBox1.ResumeLayout(false);
            groupBox1.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
