namespace PELTELOR.ElreVia.DeviceScan
{
    partial class ScanControl
    {
        /// <summary> 
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Komponenten-Designer generierter Code

        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung. 
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ScanControl));
            this.checkNotInProject = new System.Windows.Forms.CheckBox();
            this._btIdentify = new System.Windows.Forms.CheckBox();
            this._btNominate = new System.Windows.Forms.Button();
            this._btUpload = new System.Windows.Forms.Button();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this._splitContainer = new System.Windows.Forms.SplitContainer();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this._parametersTree = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this._treeConfiguredDevices = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
            this._btChangeTo = new System.Windows.Forms.Button();
            this._btDelete = new System.Windows.Forms.Button();
            this._btCopyAll = new System.Windows.Forms.Button();
            this._btCopyBefore = new System.Windows.Forms.Button();
            this._btCopyAfter = new System.Windows.Forms.Button();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.checkDeleteDevices = new System.Windows.Forms.CheckBox();
            this.tableLayoutAdditionalControls = new System.Windows.Forms.TableLayoutPanel();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._splitContainer)).BeginInit();
            this._splitContainer.Panel1.SuspendLayout();
            this._splitContainer.Panel2.SuspendLayout();
            this._splitContainer.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // checkNotInProject
            // 
            resources.ApplyResources(this.checkNotInProject, "checkNotInProject");
            this.checkNotInProject.Name = "checkNotInProject";
            this.checkNotInProject.UseVisualStyleBackColor = true;
            this.checkNotInProject.CheckedChanged += new System.EventHandler(this.checkNotInProject_CheckedChanged);
            // 
            // _btIdentify
            // 
            resources.ApplyResources(this._btIdentify, "_btIdentify");
            this._btIdentify.Name = "_btIdentify";
            this._btIdentify.UseVisualStyleBackColor = true;
            this._btIdentify.Click += new System.EventHandler(this._btIdentify_Click);
            // 
            // _btNominate
            // 
            resources.ApplyResources(this._btNominate, "_btNominate");
            this._btNominate.Name = "_btNominate";
            this._btNominate.UseVisualStyleBackColor = true;
            this._btNominate.Click += new System.EventHandler(this._btNominate_Click);
            // 
            // _btUpload
            // 
            resources.ApplyResources(this._btUpload, "_btUpload");
            this._btUpload.Name = "_btUpload";
            this._btUpload.UseVisualStyleBackColor = true;
            this._btUpload.Click += new System.EventHandler(this._btUpload_Click);
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this._splitContainer, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel2, 0, 1);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.SetColumnSpan(this._splitContainer, 2);
            // 
            // _splitContainer
            // 
            resources.ApplyResources(this._splitContainer, "_splitContainer");
            this._splitContainer.Name = "_splitContainer";
            // 
            // _splitContainer.Panel1
            // 
            this._splitContainer.Panel1.Controls.Add(this.groupBox2);
            // 
            // _splitContainer.Panel2
            // 
            this._splitContainer.Panel2.Controls.Add(this.groupBox3);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this._parametersTree);
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // _parametersTree
            // 
            this._parametersTree.AllowColumnReorder = false;
            resources.ApplyResources(this._parametersTree, "_parametersTree");
            this._parametersTree.AutoRestoreSelection = false;
			this._parametersTree.BackColor = System.Drawing.SystemColors.Window;
            this._parametersTree.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._parametersTree.DoNotShrinkColumnsAutomatically = false;
            this._parametersTree.ForceFocusOnClick = false;
            this._parametersTree.GridLines = true;
            this._parametersTree.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this._parametersTree.HideSelection = false;
            this._parametersTree.ImmediateEdit = true;
            this._parametersTree.Indent = 20;
            this._parametersTree.KeepColumnWidthsAdjusted = false;
            this._parametersTree.Model = null;
            this._parametersTree.MultiSelect = false;
            this._parametersTree.Name = "_parametersTree";
            this._parametersTree.NoSearchStrings = false;
            this._parametersTree.OnlyWhenFocused = false;
            this._parametersTree.OpenEditOnDblClk = true;
            this._parametersTree.ReadOnly = false;
            this._parametersTree.Scrollable = true;
            this._parametersTree.ShowLines = true;
            this._parametersTree.ShowPlusMinus = true;
            this._parametersTree.ShowRootLines = true;
            this._parametersTree.SmallImageList = null;
            this._parametersTree.ToggleOnDblClk = false;
            this._parametersTree.AfterEdit += new PELTELOR.ElreVia.Controls.Controls.TreeTableViewEditEventHandler(this._parametersTree_AfterEdit);
            this._parametersTree.AfterEditAccepted += new PELTELOR.ElreVia.Controls.Controls.TreeTableViewEditEventHandler(this._parametersTree_AfterEditAccepted);
            this._parametersTree.SelectionChanged += new System.EventHandler(this._parametersTree_SelectionChanged);
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this._treeConfiguredDevices);
            this.groupBox3.Controls.Add(this._btChangeTo);
            this.groupBox3.Controls.Add(this._btDelete);
            this.groupBox3.Controls.Add(this._btCopyAll);
            this.groupBox3.Controls.Add(this._btCopyBefore);
            this.groupBox3.Controls.Add(this._btCopyAfter);
            resources.ApplyResources(this.groupBox3, "groupBox3");
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.TabStop = false;
            // 
            // _treeConfiguredDevices
            // 
            this._treeConfiguredDevices.AllowColumnReorder = false;
            resources.ApplyResources(this._treeConfiguredDevices, "_treeConfiguredDevices");
            this._treeConfiguredDevices.AutoRestoreSelection = false;
			this._treeConfiguredDevices.BackColor = System.Drawing.SystemColors.Window;
            this._treeConfiguredDevices.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._treeConfiguredDevices.DoNotShrinkColumnsAutomatically = false;
            this._treeConfiguredDevices.ForceFocusOnClick = false;
            this._treeConfiguredDevices.GridLines = true;
            this._treeConfiguredDevices.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this._treeConfiguredDevices.HideSelection = false;
            this._treeConfiguredDevices.ImmediateEdit = true;
            this._treeConfiguredDevices.Indent = 20;
            this._treeConfiguredDevices.KeepColumnWidthsAdjusted = false;
            this._treeConfiguredDevices.Model = null;
            this._treeConfiguredDevices.MultiSelect = false;
            this._treeConfiguredDevices.Name = "_treeConfiguredDevices";
            this._treeConfiguredDevices.NoSearchStrings = false;
            this._treeConfiguredDevices.OnlyWhenFocused = false;
            this._treeConfiguredDevices.OpenEditOnDblClk = true;
            this._treeConfiguredDevices.ReadOnly = false;
            this._treeConfiguredDevices.Scrollable = true;
            this._treeConfiguredDevices.ShowLines = true;
            this._treeConfiguredDevices.ShowPlusMinus = true;
            this._treeConfiguredDevices.ShowRootLines = true;
            this._treeConfiguredDevices.SmallImageList = null;
            this._treeConfiguredDevices.ToggleOnDblClk = false;
            this._treeConfiguredDevices.SelectionChanged += new System.EventHandler(this._treeConfiguredDevices_SelectionChanged);
            // 
            // _btChangeTo
            // 
            this._btChangeTo.Image = strings.Change_Device;
            resources.ApplyResources(this._btChangeTo, "_btChangeTo");
            this._btChangeTo.Name = "_btChangeTo";
            this.toolTip1.SetToolTip(this._btChangeTo, resources.GetString("_btChangeTo.ToolTip"));
            this._btChangeTo.UseVisualStyleBackColor = true;
            this._btChangeTo.Click += new System.EventHandler(this._btChangeTo_Click);
            // 
            // _btDelete
            // 
            this._btDelete.Image = strings.Delete;
            resources.ApplyResources(this._btDelete, "_btDelete");
            this._btDelete.Name = "_btDelete";
            this.toolTip1.SetToolTip(this._btDelete, resources.GetString("_btDelete.ToolTip"));
            this._btDelete.UseVisualStyleBackColor = true;
            this._btDelete.Click += new System.EventHandler(this._btDelete_Click);
            // 
            // _btCopyAll
            // 
            this._btCopyAll.Image = strings.CopyAll;
            resources.ApplyResources(this._btCopyAll, "_btCopyAll");
            this._btCopyAll.Name = "_btCopyAll";
            this.toolTip1.SetToolTip(this._btCopyAll, resources.GetString("_btCopyAll.ToolTip"));
            this._btCopyAll.UseVisualStyleBackColor = true;
            this._btCopyAll.Click += new System.EventHandler(this._btCopyAll_Click);
            // 
            // _btCopyBefore
            // 
            this._btCopyBefore.Image = strings.Copy_before;
            resources.ApplyResources(this._btCopyBefore, "_btCopyBefore");
            this._btCopyBefore.Name = "_btCopyBefore";
            this.toolTip1.SetToolTip(this._btCopyBefore, resources.GetString("_btCopyBefore.ToolTip"));
            this._btCopyBefore.UseVisualStyleBackColor = true;
            this._btCopyBefore.Click += new System.EventHandler(this._btCopyBefore_Click);
            // 
            // _btCopyAfter
            // 
            this._btCopyAfter.Image = strings.Copy_below;
            resources.ApplyResources(this._btCopyAfter, "_btCopyAfter");
            this._btCopyAfter.Name = "_btCopyAfter";
            this.toolTip1.SetToolTip(this._btCopyAfter, resources.GetString("_btCopyAfter.ToolTip"));
            this._btCopyAfter.UseVisualStyleBackColor = true;
            this._btCopyAfter.Click += new System.EventHandler(this._btCopyAfter_Click);
            // 
            // tableLayoutPanel2
            // 
            resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
            this.tableLayoutPanel1.SetColumnSpan(this.tableLayoutPanel2, 2);
            this.tableLayoutPanel2.Controls.Add(this.checkDeleteDevices, 0, 1);
            this.tableLayoutPanel2.Controls.Add(this.checkNotInProject, 4, 0);
            this.tableLayoutPanel2.Controls.Add(this._btNominate, 3, 0);
            this.tableLayoutPanel2.Controls.Add(this._btIdentify, 2, 0);
            this.tableLayoutPanel2.Controls.Add(this._btUpload, 1, 0);
            this.tableLayoutPanel2.Controls.Add(this.tableLayoutAdditionalControls, 0, 0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            // 
            // checkDeleteDevices
            // 
            resources.ApplyResources(this.checkDeleteDevices, "checkDeleteDevices");
            this.checkDeleteDevices.Name = "checkDeleteDevices";
            this.toolTip1.SetToolTip(this.checkDeleteDevices, resources.GetString("checkDeleteDevices.ToolTip"));
            this.checkDeleteDevices.UseVisualStyleBackColor = true;
            // 
            // tableLayoutAdditionalControls
            // 
            resources.ApplyResources(this.tableLayoutAdditionalControls, "tableLayoutAdditionalControls");
            this.tableLayoutAdditionalControls.Name = "tableLayoutAdditionalControls";
            // 
            // ScanControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "ScanControl";
            resources.ApplyResources(this, "$this");
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this._splitContainer.Panel1.ResumeLayout(false);
            this._splitContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._splitContainer)).EndInit();
            this._splitContainer.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox3.ResumeLayout(false);
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

		}

        #endregion
        private System.Windows.Forms.CheckBox checkNotInProject;
        private System.Windows.Forms.Button _btUpload;
        private System.Windows.Forms.CheckBox _btIdentify;
        private System.Windows.Forms.Button _btNominate;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.SplitContainer _splitContainer;
        private System.Windows.Forms.GroupBox groupBox2;
        public PELTELOR.ElreVia.Controls.Controls.TreeTableView _parametersTree;
        private System.Windows.Forms.GroupBox groupBox3;
        public PELTELOR.ElreVia.Controls.Controls.TreeTableView _treeConfiguredDevices;
        private System.Windows.Forms.Button _btChangeTo;
        private System.Windows.Forms.Button _btDelete;
        private System.Windows.Forms.Button _btCopyAll;
        private System.Windows.Forms.Button _btCopyBefore;
        private System.Windows.Forms.Button _btCopyAfter;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.TableLayoutPanel tableLayoutAdditionalControls;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.CheckBox checkDeleteDevices;
    }
}
