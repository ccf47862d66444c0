/*
 * Shows a modal list of IDirInfo entries as flat rows with name, creation time, modification time
 * and size columns. The caller reads the single chosen entry through SelectedDirInfo. The model
 * turns each entry into a leaf BackupFileNode, and the tree-table view renders those nodes column
 * by column through GetValue. OK stays disabled until exactly one row is selected. A double-click
 * on a single selected row also accepts the dialog.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Compiler;
using PELTELOR.ElreVia.Core.Online2;
using PELTELOR.ElreVia.Core.PropertyWindowing;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Controls.Collections;
using PELTELOR.ElreVia.Core;
using System.Runtime.InteropServices;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Document;
using PELTELOR.ElreVia.Core.Engine;
using PELTELOR.ElreVia.DeviceCommunicationEditor;
using PELTELOR.ElreVia.Core.ConfigInterfaces;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	[AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_edt_device_backup_and_restore.htm")]
	public class BackupAndRestoreSelectionDialog : Form
    {
        private BackupAndRestoreSelectionModel _model;
		private TreeTableView _treeTableView = new TreeTableView();
        /// <summary>
        /// Starts true so that selection events raised while the constructor fills the model cannot
        /// enable OK. It is cleared only after Refill and ResumeLayout.
        /// </summary>
        private bool _bIsReloading = true;

        public BackupAndRestoreSelectionDialog(IList<IDirInfo> infos)
        {
            InitializeComponent();

            _model = new BackupAndRestoreSelectionModel();
            _okButton.Enabled = false;
            _treeTableView.Model = _model;
            _treeTableView.Dock = DockStyle.Fill;

            _treeTableView.KeepColumnWidthsAdjusted = true;
            _treeTableView.MultiSelect = false;
            _treeTableView.ShowLines = false;
            _treeTableView.GridLines = true;
            _treeTableView.ShowRootLines = true;
            _treeTableView.OpenEditOnDblClk = false;
            _treeTableView.Indent = 5;
            // Four percentages for the four model columns, giving the name column twice the width
            // of each other column.
            _treeTableView.DistributeColumnWidths(new int[] { 40, 20, 20, 20 });
            _treeTableView.SelectionChanged += new EventHandler(_treeTableView_SelectionChanged);
            _treeTableView.DoubleClick += new EventHandler(_treeTableView_DoubleClick);

            _panelTreeTableView.Controls.Add(_treeTableView);

			_treeTableView.SuspendLayout();

            _model.Refill(infos);

			_treeTableView.ResumeLayout();

            _bIsReloading = false;
        }

        void _treeTableView_DoubleClick(object sender, EventArgs e)
        {
            // The dialog closes with OK only when exactly one row is selected. A double-click on
            // empty space or with no selection is ignored.
            if (_treeTableView.SelectedNodes != null && _treeTableView.SelectedNodes.Count == 1)
            {
                this.DialogResult = System.Windows.Forms.DialogResult.OK;
                this.Close();
            }
        }

        void _treeTableView_SelectionChanged(object sender, EventArgs e)
        {
            if (_bIsReloading)
                return;

            // Any selection count other than one, including zero or a null collection, disables
            // OK.
            if (_treeTableView.SelectedNodes != null && _treeTableView.SelectedNodes.Count == 1)
            {
                _okButton.Enabled = true;
            }
            else
            {
                _okButton.Enabled = false;
            }
        }

        /// <summary>
        /// Returns null unless exactly one row is selected.
        /// </summary>
        internal IDirInfo SelectedDirInfo
        {
            get
            {
                if (_treeTableView.SelectedNodes != null && _treeTableView.SelectedNodes.Count == 1)
                {
                    // The selected row's index is mapped back to the model's root child at that
                    // position, which works because every node is a root-level leaf.
                    BackupFileNode selectedNode = (BackupFileNode)_model.Sentinel.GetChild(_treeTableView.SelectedNodes[0].Index);
                    if (selectedNode != null)
                    {
                        return selectedNode.Info;
                    }
                }
                   return null;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BackupAndRestoreSelectionDialog));
            this._okButton = new System.Windows.Forms.Button();
            this._cancelButton = new System.Windows.Forms.Button();
            this._panelTreeTableView = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // _okButton
            // 
            resources.ApplyResources(this._okButton, "_okButton");
            this._okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._okButton.Name = "_okButton";
            this._okButton.UseVisualStyleBackColor = true;
            // 
            // _cancelButton
            // 
            resources.ApplyResources(this._cancelButton, "_cancelButton");
            this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._cancelButton.Name = "_cancelButton";
            this._cancelButton.UseVisualStyleBackColor = true;
            // 
            // _panelTreeTableView
            // 
            resources.ApplyResources(this._panelTreeTableView, "_panelTreeTableView");
            this._panelTreeTableView.Name = "_panelTreeTableView";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // BackupAndRestoreSelectionDialog
            // 
            this.AcceptButton = this._okButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._cancelButton;
            this.Controls.Add(this.label1);
            this.Controls.Add(this._panelTreeTableView);
            this.Controls.Add(this._okButton);
            this.Controls.Add(this._cancelButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "BackupAndRestoreSelectionDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button _okButton;
        private System.Windows.Forms.Button _cancelButton;
        private System.Windows.Forms.Panel _panelTreeTableView;
        private System.Windows.Forms.Label label1;
    }

    public class BackupAndRestoreSelectionModel : AbstractTreeTableModel
    {
        internal const int COLUMN_NAME = 0;
        internal const int COLUMN_CREATED = 1;
        internal const int COLUMN_MODIFICATION = 2;
        internal const int COLUMN_SIZE = 3;

        /// <summary>
        /// The column order here must match the COLUMN_ constants and the case numbers in
        /// BackupFileNode.GetValue.
        /// </summary>
        internal BackupAndRestoreSelectionModel()
        {
            UnderlyingModel.AddColumn(Strings.BackupAndRestore_ColumnFileName, System.Windows.Forms.HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            UnderlyingModel.AddColumn(Strings.BackupAndRestore_ColumnCreated, System.Windows.Forms.HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            UnderlyingModel.AddColumn(Strings.BackupAndRestore_ColumnModified, System.Windows.Forms.HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            UnderlyingModel.AddColumn(Strings.BackupAndRestore_ColumnCompressedSize, System.Windows.Forms.HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
        }

        /// <summary>
        /// Existing rows are cleared first, so calling Refill again replaces the list rather than
        /// appending to it. Rows keep the order of infos, and an empty list leaves the table empty.
        /// </summary>
        internal void Refill(IList<IDirInfo> infos)
        {
            UnderlyingModel.ClearRootNodes();
            foreach (IDirInfo info in infos)
            {
                BackupFileNode node = new BackupFileNode(info);
                UnderlyingModel.AddRootNode(node);
            }
        }
    }

    /// <summary>
    /// Read-only leaf row wrapping one IDirInfo. It has no parent and no children, and it ignores
    /// edits and swaps.
    /// </summary>
    public class BackupFileNode : ITreeTableNode
    {
		private IDirInfo _info;

        public IDirInfo Info
        {
			get { return _info; }
        }

        public BackupFileNode(IDirInfo info)
        {
			_info = info;
        }

        #region ITreeTableNode Members

        public int ChildCount
        {
			get { return 0; }
        }

        public ITreeTableNode GetChild(int nIndex)
        {
			return null;
        }

        /// <summary>
        /// Returns 0 for any node, since these nodes have no children to search.
        /// </summary>
        public int GetIndex(ITreeTableNode node)
        {
			return 0;
        }

        /// <summary>
        /// Case numbers correspond to COLUMN_NAME, COLUMN_CREATED, COLUMN_MODIFICATION and
        /// COLUMN_SIZE.
        /// </summary>
        public object GetValue(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
				case 0: return _info.Name;
				case 3:
					string sSize = _info.GetFileSize();
					// A null or empty size string is shown as "-".
					if (!string.IsNullOrEmpty(sSize))
						return sSize;
					else
						return "-";
				
				// The date and time are both formatted in the current culture's long patterns and
				// joined by a single space.
				case 1: _ = _info.Creation; return _info.Creation.ToLongDateString() + " " + _info.Creation.ToLongTimeString(); 
				case 2: _ = _info.LastModification; return _info.LastModification.ToLongDateString() + " " + _info.LastModification.ToLongTimeString(); 
			default:
				// Any column index outside 0 to 3 is shown as "-".
				return "-";
            }
        }

        public bool HasChildren
        {
			get { return false; }
        }

        public bool IsEditable(int nColumnIndex)
        {
			return false;
        }

        public ITreeTableNode Parent
        {
			get { return null; }
        }

        public void SetValue(int nColumnIndex, object value)
        {
        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {
        }

        #endregion
    }


}
