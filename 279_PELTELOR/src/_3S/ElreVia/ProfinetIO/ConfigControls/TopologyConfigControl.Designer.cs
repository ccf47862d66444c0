namespace _3S.ElreVia.ProfinetIO.ConfigControls
{
    partial class TopologyConfigControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TopologyConfigControl));
            this._treeTable = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
            this._onlineToolStrip = new System.Windows.Forms.ToolStrip();
            this.refreshButton = new System.Windows.Forms.ToolStripButton();
            this.getIMButton = new System.Windows.Forms.ToolStripButton();
            this.setIPButton = new System.Windows.Forms.ToolStripButton();
            this._ImportButton = new System.Windows.Forms.ToolStripButton();
            this.resetButton = new System.Windows.Forms.ToolStripButton();
            this.signalButton = new System.Windows.Forms.ToolStripButton();
            this.nominateButton = new System.Windows.Forms.ToolStripButton();
            this._onlineTreeTable = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this._configToolStrip = new System.Windows.Forms.ToolStrip();
            this._treeViewButton = new System.Windows.Forms.ToolStripButton();
            this._listViewButton = new System.Windows.Forms.ToolStripButton();
            this._treeViewButton2 = new System.Windows.Forms.ToolStripButton();
            this._listViewButton2 = new System.Windows.Forms.ToolStripButton();
            this._onlineToolStrip.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this._configToolStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // _treeTable
            // 
            this._treeTable.AllowColumnReorder = false;
            resources.ApplyResources(this._treeTable, "_treeTable");
            this._treeTable.AutoRestoreSelection = false;
            this._treeTable.BackColor = System.Drawing.SystemColors.Window;
            this._treeTable.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._treeTable.DoNotShrinkColumnsAutomatically = false;
            this._treeTable.ForceFocusOnClick = false;
            this._treeTable.GridLines = true;
            this._treeTable.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this._treeTable.HideSelection = false;
            this._treeTable.ImmediateEdit = true;
            this._treeTable.Indent = 20;
            this._treeTable.KeepColumnWidthsAdjusted = false;
            this._treeTable.Model = null;
            this._treeTable.MultiSelect = false;
            this._treeTable.Name = "_treeTable";
            this._treeTable.NoSearchStrings = false;
            this._treeTable.OnlyWhenFocused = false;
            this._treeTable.OpenEditOnDblClk = true;
            this._treeTable.ReadOnly = false;
            this._treeTable.Scrollable = true;
            this._treeTable.ShowLines = true;
            this._treeTable.ShowPlusMinus = true;
            this._treeTable.ShowRootLines = true;
            this._treeTable.ToggleOnDblClk = false;
            this._treeTable.SelectionChanged += new System.EventHandler(this._configTreeTable_SelectionChanged);
            this._treeTable.AfterCollapse += new PELTELOR.ElreVia.Controls.Controls.TreeTableViewEventHandler(this._treeTable_AfterCollapse);
            this._treeTable.AfterExpand += new PELTELOR.ElreVia.Controls.Controls.TreeTableViewEventHandler(this._treeTable_AfterExpand);
            this._treeTable.KeyDown += new System.Windows.Forms.KeyEventHandler(this._configTreeTable_KeyDown);
            // 
            // _onlineToolStrip
            // 
            this._onlineToolStrip.CanOverflow = false;
            resources.ApplyResources(this._onlineToolStrip, "_onlineToolStrip");
            this._onlineToolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this._onlineToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.refreshButton,
            this._treeViewButton2,
            this._listViewButton2,
            this.getIMButton,
            this.setIPButton,
            this._ImportButton,
            this.resetButton,
            this.signalButton,
            this.nominateButton});
            this._onlineToolStrip.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
            this._onlineToolStrip.Name = "_onlineToolStrip";
            // 
            // refreshButton
            // 
            this.refreshButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.refreshButton, "refreshButton");
            this.refreshButton.Name = "refreshButton";
            this.refreshButton.Click += new System.EventHandler(this.refreshButton_Click);
            // 
            // getIMButton
            // 
            this.getIMButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            resources.ApplyResources(this.getIMButton, "getIMButton");
            this.getIMButton.Name = "getIMButton";
            this.getIMButton.Overflow = System.Windows.Forms.ToolStripItemOverflow.Never;
            this.getIMButton.Click += new System.EventHandler(this.getIMButton_Click);
            // 
            // setIPButton
            // 
            this.setIPButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            resources.ApplyResources(this.setIPButton, "setIPButton");
            this.setIPButton.Name = "setIPButton";
            this.setIPButton.Overflow = System.Windows.Forms.ToolStripItemOverflow.Never;
            this.setIPButton.Click += new System.EventHandler(this.setIPButton_Click);
            // 
            // _ImportButton
            // 
            this._ImportButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            resources.ApplyResources(this._ImportButton, "_ImportButton");
            this._ImportButton.Name = "_ImportButton";
            this._ImportButton.Click += new System.EventHandler(this._ImportButton_Click);
            // 
            // resetButton
            // 
            this.resetButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            resources.ApplyResources(this.resetButton, "resetButton");
            this.resetButton.Name = "resetButton";
            this.resetButton.Overflow = System.Windows.Forms.ToolStripItemOverflow.Never;
            this.resetButton.Click += new System.EventHandler(this.resetButton_Click);
            // 
            // signalButton
            // 
            this.signalButton.AutoToolTip = false;
            this.signalButton.CheckOnClick = true;
            this.signalButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            resources.ApplyResources(this.signalButton, "signalButton");
            this.signalButton.Name = "signalButton";
            this.signalButton.Overflow = System.Windows.Forms.ToolStripItemOverflow.Never;
            this.signalButton.Click += new System.EventHandler(this.signalButton_Click);
            // 
            // nominateButton
            // 
            this.nominateButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            resources.ApplyResources(this.nominateButton, "nominateButton");
            this.nominateButton.Name = "nominateButton";
            this.nominateButton.Overflow = System.Windows.Forms.ToolStripItemOverflow.Never;
            this.nominateButton.Click += new System.EventHandler(this.nominateButton_Click);
            // 
            // _onlineTreeTable
            // 
            this._onlineTreeTable.AllowColumnReorder = false;
            resources.ApplyResources(this._onlineTreeTable, "_onlineTreeTable");
            this._onlineTreeTable.AutoRestoreSelection = false;
            this._onlineTreeTable.BackColor = System.Drawing.SystemColors.Window;
            this._onlineTreeTable.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._onlineTreeTable.DoNotShrinkColumnsAutomatically = false;
            this._onlineTreeTable.ForceFocusOnClick = false;
            this._onlineTreeTable.GridLines = true;
            this._onlineTreeTable.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this._onlineTreeTable.HideSelection = false;
            this._onlineTreeTable.ImmediateEdit = true;
            this._onlineTreeTable.Indent = 20;
            this._onlineTreeTable.KeepColumnWidthsAdjusted = false;
            this._onlineTreeTable.Model = null;
            this._onlineTreeTable.MultiSelect = true;
            this._onlineTreeTable.Name = "_onlineTreeTable";
            this._onlineTreeTable.NoSearchStrings = false;
            this._onlineTreeTable.OnlyWhenFocused = false;
            this._onlineTreeTable.OpenEditOnDblClk = true;
            this._onlineTreeTable.ReadOnly = false;
            this._onlineTreeTable.Scrollable = true;
            this._onlineTreeTable.ShowLines = true;
            this._onlineTreeTable.ShowPlusMinus = true;
            this._onlineTreeTable.ShowRootLines = true;
            this._onlineTreeTable.ToggleOnDblClk = false;
            this._onlineTreeTable.SelectionChanged += new System.EventHandler(this._onlineTreeTable_SelectionChanged);
            // 
            // splitContainer1
            // 
            resources.ApplyResources(this.splitContainer1, "splitContainer1");
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this._configToolStrip);
            this.splitContainer1.Panel1.Controls.Add(this._treeTable);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this._onlineTreeTable);
            this.splitContainer1.Panel2.Controls.Add(this._onlineToolStrip);
            // 
            // _configToolStrip
            // 
            resources.ApplyResources(this._configToolStrip, "_configToolStrip");
            this._configToolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this._configToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._treeViewButton,
            this._listViewButton});
            this._configToolStrip.Name = "_configToolStrip";
            // 
            // _treeViewButton
            // 
            this._treeViewButton.Checked = true;
            this._treeViewButton.CheckState = System.Windows.Forms.CheckState.Checked;
            this._treeViewButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this._treeViewButton, "_treeViewButton");
            this._treeViewButton.Name = "_treeViewButton";
            this._treeViewButton.Click += new System.EventHandler(this.TreeViewButton_Click);
            // 
            // _listViewButton
            // 
            this._listViewButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this._listViewButton, "_listViewButton");
            this._listViewButton.Name = "_listViewButton";
            this._listViewButton.Click += new System.EventHandler(this.ListViewButton_Click);
            // 
            // _treeViewButton2
            // 
            this._treeViewButton2.Checked = true;
            this._treeViewButton2.CheckState = System.Windows.Forms.CheckState.Checked;
            this._treeViewButton2.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this._treeViewButton2, "_treeViewButton2");
            this._treeViewButton2.Name = "_treeViewButton2";
            this._treeViewButton2.Click += new System.EventHandler(this.TreeViewButton_Click);
            // 
            // _listViewButton2
            // 
            this._listViewButton2.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this._listViewButton2, "_listViewButton2");
            this._listViewButton2.Name = "_listViewButton2";
            this._listViewButton2.Click += new System.EventHandler(this.ListViewButton_Click);
            // 
            // TopologyConfigControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.splitContainer1);
            this.Name = "TopologyConfigControl";
            resources.ApplyResources(this, "$this");
            this._onlineToolStrip.ResumeLayout(false);
            this._onlineToolStrip.PerformLayout();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel1.PerformLayout();
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this._configToolStrip.ResumeLayout(false);
            this._configToolStrip.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        public PELTELOR.ElreVia.Controls.Controls.TreeTableView _treeTable;
        private System.Windows.Forms.ToolStrip _onlineToolStrip;
        private System.Windows.Forms.ToolStripButton refreshButton;
        private System.Windows.Forms.ToolStripButton getIMButton;
        private System.Windows.Forms.ToolStripButton setIPButton;
        public PELTELOR.ElreVia.Controls.Controls.TreeTableView _onlineTreeTable;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.ToolStripButton _ImportButton;
        private System.Windows.Forms.ToolStripButton resetButton;
        private System.Windows.Forms.ToolStripButton signalButton;
        private System.Windows.Forms.ToolStripButton nominateButton;
        private System.Windows.Forms.ToolStrip _configToolStrip;
        private System.Windows.Forms.ToolStripButton _treeViewButton;
        private System.Windows.Forms.ToolStripButton _listViewButton;
        private System.Windows.Forms.ToolStripButton _treeViewButton2;
        private System.Windows.Forms.ToolStripButton _listViewButton2;
    }
}
