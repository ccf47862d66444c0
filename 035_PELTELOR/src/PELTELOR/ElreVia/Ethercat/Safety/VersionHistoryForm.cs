/*
 * Shows a dialog listing version history entries in a tree table with one row per entry. The
 * constructor builds the controls, binds a VersionHistoryModel to the tree, and adds the entries
 * in the ascending byte-key order of the SortedList. It then widens the columns to fit the rows.
 * The close button is both AcceptButton and CancelButton and has DialogResult.Cancel, so Enter,
 * Esc and a click all close the dialog the same way.
 */
namespace PELTELOR.ElreVia.Ethercat.Safety
{
    using System;
    using System.Collections;
    using System.Windows.Forms;
    using System.Collections.Generic;

    /// <summary>
    /// Version History
    /// </summary>
    public class VersionHistoryForm : Form
    {
        private VersionHistoryModel _model;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button _btClose;
        private PELTELOR.ElreVia.Controls.Controls.TreeTableView _treeVersion;
 
        /// <summary>
        /// Create a form for the given version entries
        /// </summary>
        /// <param name="liVersionData"></param>
        public VersionHistoryForm(SortedList<Byte, VersionHistoryData> liVersionData)
        {
            // Must run first, because _treeVersion stays null until InitializeComponent creates
            // it.
            InitializeComponent();

            //Create model
            _model = new VersionHistoryModel(_treeVersion);
            // The model takes the view in its constructor so that each AddRootNode call can
            // bracket itself with the view's BeginUpdate/EndUpdate.
            _treeVersion.Model = _model;
            //Add all entries
            foreach (VersionHistoryData data in liVersionData.Values)
                _model.AddRootNode(data);

            //Adjust size
            AdjustColumnWidths();
        }

        /// <summary>
        /// Make all columns as wide as possible
        /// </summary>
        private void AdjustColumnWidths()
        {
            // Runs after every entry has been added, so each column is adjusted with all rows
            // present.
            for (int i = 0; i < _treeVersion.Columns.Count; i++)
            {
                _treeVersion.AdjustColumnWidth(i, true);
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Designer generated code

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VersionHistoryForm));
            this._btClose = new System.Windows.Forms.Button();
            this._treeVersion = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
            this.SuspendLayout();
            // 
            // _btClose
            // 
            resources.ApplyResources(this._btClose, "_btClose");
            this._btClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._btClose.Name = "_btClose";
            this._btClose.UseVisualStyleBackColor = true;
            // 
            // _treeVersion
            // 
            this._treeVersion.AllowColumnReorder = false;
            resources.ApplyResources(this._treeVersion, "_treeVersion");
            this._treeVersion.AutoRestoreSelection = false;
            ((System.Windows.Forms.Control)this._treeVersion).BackColor = System.Drawing.SystemColors.Window;
            this._treeVersion.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._treeVersion.DoNotShrinkColumnsAutomatically = false;
            this._treeVersion.ForceFocusOnClick = false;
            this._treeVersion.GridLines = false;
            this._treeVersion.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Clickable;
            this._treeVersion.ImmediateEdit = false;
            this._treeVersion.Indent = 20;
            this._treeVersion.KeepColumnWidthsAdjusted = false;
            this._treeVersion.Model = null;
            this._treeVersion.MultiSelect = true;
            ((System.Windows.Forms.Control)this._treeVersion).Name = "_treeVersion";
            this._treeVersion.NoSearchStrings = false;
            this._treeVersion.OnlyWhenFocused = false;
            this._treeVersion.OpenEditOnDblClk = false;
            this._treeVersion.ReadOnly = false;
            this._treeVersion.Scrollable = true;
            this._treeVersion.ShowLines = true;
            this._treeVersion.ShowPlusMinus = true;
            this._treeVersion.ShowRootLines = true;
            this._treeVersion.ToggleOnDblClk = false;
            // 
            // VersionHistoryForm
            // 
            this.AcceptButton = this._btClose;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._btClose;
            this.Controls.Add(this._treeVersion);
            this.Controls.Add(this._btClose);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "VersionHistoryForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
        }

        #endregion
    }
}
