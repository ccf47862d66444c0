namespace PELTELOR.ElreVia.ProfinetIO.ConfigControls
{
    partial class MRPConfigControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public void Dispose()
        {
            configController.DetachEvents();
            base.Dispose();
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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MRPConfigControl));
            this.nodeView = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.deleteButton = new System.Windows.Forms.ToolStripButton();
            this.ringView = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
            this.splitContainer = new System.Windows.Forms.SplitContainer();
            this.toolStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer)).BeginInit();
            this.splitContainer.Panel1.SuspendLayout();
            this.splitContainer.Panel2.SuspendLayout();
            this.splitContainer.SuspendLayout();
            this.SuspendLayout();
            // 
            // nodeView
            // 
            this.nodeView.AllowColumnReorder = false;
            this.nodeView.AutoRestoreSelection = false;
            this.nodeView.BackColor = System.Drawing.SystemColors.Window;
            this.nodeView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources(this.nodeView, "nodeView");
            this.nodeView.DoNotShrinkColumnsAutomatically = false;
            this.nodeView.ForceFocusOnClick = false;
            this.nodeView.GridLines = true;
            this.nodeView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.nodeView.HideSelection = false;
            this.nodeView.ImmediateEdit = true;
            this.nodeView.Indent = 20;
            this.nodeView.KeepColumnWidthsAdjusted = false;
            this.nodeView.Model = null;
            this.nodeView.MultiSelect = false;
            this.nodeView.Name = "nodeView";
            this.nodeView.NoSearchStrings = false;
            this.nodeView.OnlyWhenFocused = false;
            this.nodeView.OpenEditOnDblClk = true;
            this.nodeView.ReadOnly = false;
            this.nodeView.Scrollable = true;
            this.nodeView.ShowLines = true;
            this.nodeView.ShowPlusMinus = true;
            this.nodeView.ShowRootLines = true;
            this.nodeView.ToggleOnDblClk = false;
            this.nodeView.SelectionChanged += new System.EventHandler(this.nodeView_SelectionChanged);
            // 
            // toolStrip1
            // 
            this.toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip1.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.deleteButton});
            resources.ApplyResources(this.toolStrip1, "toolStrip1");
            this.toolStrip1.Name = "toolStrip1";
            // 
            // deleteButton
            // 
            this.deleteButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.deleteButton.Image = global::PELTELOR.ElreVia.ProfinetIO.Strings.Cancel_grey_16x;
            resources.ApplyResources(this.deleteButton, "deleteButton");
            this.deleteButton.Name = "deleteButton";
            this.deleteButton.Click += new System.EventHandler(this.deleteButton_Click);
            // 
            // ringView
            // 
            this.ringView.AllowColumnReorder = false;
            this.ringView.AutoRestoreSelection = false;
            this.ringView.BackColor = System.Drawing.SystemColors.Window;
            this.ringView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources(this.ringView, "ringView");
            this.ringView.DoNotShrinkColumnsAutomatically = false;
            this.ringView.ForceFocusOnClick = false;
            this.ringView.GridLines = true;
            this.ringView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.ringView.HideSelection = false;
            this.ringView.ImmediateEdit = true;
            this.ringView.Indent = 20;
            this.ringView.KeepColumnWidthsAdjusted = false;
            this.ringView.Model = null;
            this.ringView.MultiSelect = false;
            this.ringView.Name = "ringView";
            this.ringView.NoSearchStrings = false;
            this.ringView.OnlyWhenFocused = false;
            this.ringView.OpenEditOnDblClk = true;
            this.ringView.ReadOnly = false;
            this.ringView.Scrollable = true;
            this.ringView.ShowLines = true;
            this.ringView.ShowPlusMinus = true;
            this.ringView.ShowRootLines = true;
            this.ringView.ToggleOnDblClk = false;
            this.ringView.SelectionChanged += new System.EventHandler(this.ringView_SelectionChanged);
            // 
            // splitContainer
            // 
            resources.ApplyResources(this.splitContainer, "splitContainer");
            this.splitContainer.Name = "splitContainer";
            // 
            // splitContainer.Panel1
            // 
            this.splitContainer.Panel1.Controls.Add(this.ringView);
            // 
            // splitContainer.Panel2
            // 
            this.splitContainer.Panel2.Controls.Add(this.nodeView);
            // 
            // MRPConfigControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitContainer);
            this.Controls.Add(this.toolStrip1);
            this.Name = "MRPConfigControl";
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.splitContainer.Panel1.ResumeLayout(false);
            this.splitContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer)).EndInit();
            this.splitContainer.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton deleteButton;
        public PELTELOR.ElreVia.Controls.Controls.TreeTableView ringView;
        private System.Windows.Forms.SplitContainer splitContainer;
    }
}
