namespace AlleTro.Errortext_Handling
{
    partial class EditErrorListDialog
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.GroupBox _groupBoxErrorList;
        private PELTELOR.ElreVia.Controls.Controls.TreeTableView _treeTableViewErrorList;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton toolStripButton1;
        private System.Windows.Forms.ToolStripButton _removeButton;
        private System.Windows.Forms.GroupBox _gbMachineModule;
        private System.Windows.Forms.TextBox _tbMachineModule;
        private System.Windows.Forms.ContextMenuStrip _contextMenuErrorList;
        private System.Windows.Forms.ToolStripMenuItem _addErrorEntryToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem _removeErrorEntryToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem _copyToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem _pasteToolStripMenuItem;
        private System.Windows.Forms.ToolStripButton _copyButton;
        private System.Windows.Forms.ToolStripButton _pasteButton;
        private System.Windows.Forms.Label _descriptionLabel;
        private System.Windows.Forms.Label _divider;

        #region Windows Form Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EditErrorListDialog));
            System.Windows.Forms.Panel panel2;
            this._divider = new System.Windows.Forms.Label();
            this.button1 = new System.Windows.Forms.Button();
            this.button2 = new System.Windows.Forms.Button();
            this._groupBoxErrorList = new System.Windows.Forms.GroupBox();
            this._treeTableViewErrorList = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
            this._contextMenuErrorList = new System.Windows.Forms.ContextMenuStrip(this.components);
            this._addErrorEntryToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this._removeErrorEntryToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this._copyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this._pasteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.toolStripButton1 = new System.Windows.Forms.ToolStripButton();
            this._removeButton = new System.Windows.Forms.ToolStripButton();
            this._copyButton = new System.Windows.Forms.ToolStripButton();
            this._pasteButton = new System.Windows.Forms.ToolStripButton();
            this._gbMachineModule = new System.Windows.Forms.GroupBox();
            this._tbMachineModule = new System.Windows.Forms.TextBox();
            this._descriptionLabel = new System.Windows.Forms.Label();
            panel2 = new System.Windows.Forms.Panel();
            panel2.SuspendLayout();
            this._groupBoxErrorList.SuspendLayout();
            this._contextMenuErrorList.SuspendLayout();
            this.toolStrip1.SuspendLayout();
            this._gbMachineModule.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel2
            // 
            panel2.BackColor = System.Drawing.Color.White;
            panel2.Controls.Add(this._divider);
            resources.ApplyResources(panel2, "panel1");
            panel2.Name = "panel1";
            // 
            // _divider
            // 
            this._divider.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources(this._divider, "_divider");
            this._divider.Name = "_divider";
            // 
            // button1
            // 
            resources.ApplyResources(this.button1, "button1");
            this.button1.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.button1.Name = "button1";
            this.button1.UseVisualStyleBackColor = true;
            // 
            // button2
            // 
            resources.ApplyResources(this.button2, "button2");
            this.button2.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.button2.Name = "button2";
            this.button2.UseVisualStyleBackColor = true;
            // 
            // _groupBoxErrorList
            // 
            resources.ApplyResources(this._groupBoxErrorList, "_groupBoxErrorList");
            this._groupBoxErrorList.Controls.Add(this._treeTableViewErrorList);
            this._groupBoxErrorList.Controls.Add(this.toolStrip1);
            this._groupBoxErrorList.Name = "_groupBoxErrorList";
            this._groupBoxErrorList.TabStop = false;
            // 
            // _treeTableViewErrorList
            // 
            this._treeTableViewErrorList.AllowColumnReorder = false;
            this._treeTableViewErrorList.AutoRestoreSelection = false;
            this._treeTableViewErrorList.BackColor = System.Drawing.SystemColors.Window;
            this._treeTableViewErrorList.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._treeTableViewErrorList.ContextMenuStrip = this._contextMenuErrorList;
            resources.ApplyResources(this._treeTableViewErrorList, "_treeTableViewErrorList");
            this._treeTableViewErrorList.DoNotShrinkColumnsAutomatically = false;
            this._treeTableViewErrorList.ForceFocusOnClick = false;
            this._treeTableViewErrorList.GridLines = false;
            this._treeTableViewErrorList.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Clickable;
            this._treeTableViewErrorList.ImmediateEdit = false;
            this._treeTableViewErrorList.Indent = 20;
            this._treeTableViewErrorList.KeepColumnWidthsAdjusted = false;
            this._treeTableViewErrorList.Model = null;
            this._treeTableViewErrorList.MultiSelect = true;
            this._treeTableViewErrorList.Name = "_treeTableViewErrorList";
            this._treeTableViewErrorList.NoSearchStrings = false;
            this._treeTableViewErrorList.OnlyWhenFocused = false;
            this._treeTableViewErrorList.OpenEditOnDblClk = true;
            this._treeTableViewErrorList.ReadOnly = false;
            this._treeTableViewErrorList.Scrollable = true;
            this._treeTableViewErrorList.ShowLines = true;
            this._treeTableViewErrorList.ShowPlusMinus = false;
            this._treeTableViewErrorList.ShowRootLines = false;
            this._treeTableViewErrorList.ToggleOnDblClk = false;
            this._treeTableViewErrorList.SelectionChanged += new System.EventHandler(this.OnSelectionChanged);
            // 
            // _contextMenuErrorList
            // 
            this._contextMenuErrorList.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._addErrorEntryToolStripMenuItem,
            this._removeErrorEntryToolStripMenuItem,
            this._copyToolStripMenuItem,
            this._pasteToolStripMenuItem});
            this._contextMenuErrorList.Name = "_contextMenuErrorList";
            resources.ApplyResources(this._contextMenuErrorList, "_contextMenuErrorList");
            // 
            // _addErrorEntryToolStripMenuItem
            // 
            this._addErrorEntryToolStripMenuItem.Image = global::AlleTro.Properties.Resources.Add;
            this._addErrorEntryToolStripMenuItem.Name = "_addErrorEntryToolStripMenuItem";
            resources.ApplyResources(this._addErrorEntryToolStripMenuItem, "_addErrorEntryToolStripMenuItem");
            this._addErrorEntryToolStripMenuItem.Click += new System.EventHandler(this.AddErrorEntryToolStripMenuItem_Click);
            // 
            // _removeErrorEntryToolStripMenuItem
            // 
            resources.ApplyResources(this._removeErrorEntryToolStripMenuItem, "_removeErrorEntryToolStripMenuItem");
            this._removeErrorEntryToolStripMenuItem.Image = global::AlleTro.Properties.Resources.DelItemSmall;
            this._removeErrorEntryToolStripMenuItem.Name = "_removeErrorEntryToolStripMenuItem";
            this._removeErrorEntryToolStripMenuItem.Click += new System.EventHandler(this.RemoveErrorEntryToolStripMenuItem_Click);
            // 
            // _copyToolStripMenuItem
            // 
            resources.ApplyResources(this._copyToolStripMenuItem, "_copyToolStripMenuItem");
            this._copyToolStripMenuItem.Name = "_copyToolStripMenuItem";
            this._copyToolStripMenuItem.Click += new System.EventHandler(this.OnCopyToolStripMenuItem_Click);
            // 
            // _pasteToolStripMenuItem
            // 
            resources.ApplyResources(this._pasteToolStripMenuItem, "_pasteToolStripMenuItem");
            this._pasteToolStripMenuItem.Name = "_pasteToolStripMenuItem";
            this._pasteToolStripMenuItem.Click += new System.EventHandler(this.OnPasteToolStripMenuItem_Click);
            // 
            // toolStrip1
            // 
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButton1,
            this._removeButton,
            this._copyButton,
            this._pasteButton});
            resources.ApplyResources(this.toolStrip1, "toolStrip1");
            this.toolStrip1.Name = "toolStrip1";
            // 
            // toolStripButton1
            // 
            this.toolStripButton1.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButton1.Image = global::AlleTro.Properties.Resources.Add;
            resources.ApplyResources(this.toolStripButton1, "toolStripButton1");
            this.toolStripButton1.Name = "toolStripButton1";
            this.toolStripButton1.Click += new System.EventHandler(this.OnToolStripButtonClick);
            // 
            // _removeButton
            // 
            this._removeButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this._removeButton.Image = global::AlleTro.Properties.Resources.DelItemSmall;
            resources.ApplyResources(this._removeButton, "_removeButton");
            this._removeButton.Name = "_removeButton";
            this._removeButton.Click += new System.EventHandler(this.OnRemoveButtonClick);
            // 
            // _copyButton
            // 
            this._copyButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this._copyButton, "_copyButton");
            this._copyButton.Name = "_copyButton";
            this._copyButton.Click += new System.EventHandler(this.OnCopyButton_Click);
            // 
            // _pasteButton
            // 
            this._pasteButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this._pasteButton, "_pasteButton");
            this._pasteButton.Name = "_pasteButton";
            this._pasteButton.Click += new System.EventHandler(this.OnPasteButton_Click);
            // 
            // _gbMachineModule
            // 
            this._gbMachineModule.Controls.Add(this._tbMachineModule);
            resources.ApplyResources(this._gbMachineModule, "_gbMachineModule");
            this._gbMachineModule.Name = "_gbMachineModule";
            this._gbMachineModule.TabStop = false;
            // 
            // _tbMachineModule
            // 
            resources.ApplyResources(this._tbMachineModule, "_tbMachineModule");
            this._tbMachineModule.Name = "_tbMachineModule";
            this._tbMachineModule.ReadOnly = true;
            // 
            // _descriptionLabel
            // 
            this._descriptionLabel.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this._descriptionLabel, "_descriptionLabel");
            this._descriptionLabel.Name = "_descriptionLabel";
            // 
            // EditErrorListDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._descriptionLabel);
            this.Controls.Add(panel2);
            this.Controls.Add(this._gbMachineModule);
            this.Controls.Add(this._groupBoxErrorList);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.button1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.Name = "EditErrorListDialog";
            this.SizeChanged += new System.EventHandler(this.OnSizeChanged);
            panel2.ResumeLayout(false);
            this._groupBoxErrorList.ResumeLayout(false);
            this._groupBoxErrorList.PerformLayout();
            this._contextMenuErrorList.ResumeLayout(false);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this._gbMachineModule.ResumeLayout(false);
            this._gbMachineModule.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
