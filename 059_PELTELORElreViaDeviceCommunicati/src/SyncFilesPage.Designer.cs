using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.ModuleUtilities;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    public partial class SyncFilesPage
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.ToolStrip _toolStrip;
        private System.Windows.Forms.ToolStripButton _btnRefresh;
        private PELTELOR.ElreVia.Controls.Controls.TreeTableView _tree;
        private System.Windows.Forms.ToolStripButton _btnDownloadOnDemand;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing && ( components != null ) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// Gets whether the page has online mode.
        /// </summary>

        public bool HasOnlineMode
        {
            get
            {
                return true;
            }
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SyncFilesPage));
            this._toolStrip = new System.Windows.Forms.ToolStrip();
            this._btnRefresh = new System.Windows.Forms.ToolStripButton();
            this._btnDownloadOnDemand = new System.Windows.Forms.ToolStripButton();
            this._tree = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
            this._toolStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // _toolStrip
            // 
            resources.ApplyResources(this._toolStrip, "_toolStrip");
            this._toolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this._toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._btnRefresh,
            this._btnDownloadOnDemand});
            this._toolStrip.Name = "_toolStrip";
            // 
            // _btnRefresh
            // 
            this._btnRefresh.Image = global::PELTELOR.ElreVia.DeviceCommunicationEditor.Strings.IconRefresh;
            resources.ApplyResources(this._btnRefresh, "_btnRefresh");
            this._btnRefresh.Name = "_btnRefresh";
            this._btnRefresh.Click += new System.EventHandler(this._btnRefresh_Click);
            // 
            // _btnDownloadOnDemand
            // 
            this._btnDownloadOnDemand.Image = global::PELTELOR.ElreVia.DeviceCommunicationEditor.Properties.Resources.Download;
            resources.ApplyResources(this._btnDownloadOnDemand, "_btnDownloadOnDemand");
            this._btnDownloadOnDemand.Name = "_btnDownloadOnDemand";
            this._btnDownloadOnDemand.Click += new System.EventHandler(this._btnDownloadOnDemand_Click);
            // 
            // _tree
            // 
            this._tree.AllowColumnReorder = false;
            resources.ApplyResources(this._tree, "_tree");
            this._tree.AutoRestoreSelection = false;
            this._tree.BackColor = System.Drawing.SystemColors.Window;
            this._tree.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._tree.DoNotShrinkColumnsAutomatically = false;
            this._tree.ForceFocusOnClick = false;
            this._tree.GridLines = false;
            this._tree.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Clickable;
            this._tree.ImmediateEdit = false;
            this._tree.Indent = 20;
            this._tree.KeepColumnWidthsAdjusted = false;
            this._tree.Model = null;
            this._tree.MultiSelect = false;
            this._tree.Name = "_tree";
            this._tree.NoSearchStrings = false;
            this._tree.OnlyWhenFocused = false;
            this._tree.OpenEditOnDblClk = false;
            this._tree.ReadOnly = false;
            this._tree.Scrollable = true;
            this._tree.ShowLines = true;
            this._tree.ShowPlusMinus = true;
            this._tree.ShowRootLines = true;
            this._tree.ToggleOnDblClk = false;
            // 
            // SyncFilesPage
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            resources.ApplyResources(this, "$this");
            this.BackColor = System.Drawing.Color.WhiteSmoke;
            this.Controls.Add(this._tree);
            this.Controls.Add(this._toolStrip);
            this.Name = "SyncFilesPage";
            this._toolStrip.ResumeLayout(false);
            this._toolStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

    }
}
