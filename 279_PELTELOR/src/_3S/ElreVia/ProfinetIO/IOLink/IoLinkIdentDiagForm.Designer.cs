using PELTELOR.ElreVia.Controls.Controls;

namespace _3S.ElreVia.ProfinetIO.IOLink
{
    partial class IOLinkIdentDiagForm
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(IOLinkIdentDiagForm));
            this.WriteButton = new System.Windows.Forms.Button();
            this.CloseButton = new System.Windows.Forms.Button();
            this._treeTable = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
            this.panel1 = new System.Windows.Forms.Panel();
            this.ioddFinderLinkLabel = new System.Windows.Forms.LinkLabel();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // WriteButton
            // 
            resources.ApplyResources(this.WriteButton, "WriteButton");
            this.WriteButton.Name = "WriteButton";
            this.WriteButton.UseVisualStyleBackColor = true;
            this.WriteButton.Click += new System.EventHandler(this.WriteButton_Click);
            // 
            // CloseButton
            // 
            this.CloseButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.CloseButton, "CloseButton");
            this.CloseButton.Name = "CloseButton";
            this.CloseButton.UseVisualStyleBackColor = true;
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
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.ioddFinderLinkLabel);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // ioddFinderLinkLabel
            // 
            resources.ApplyResources(this.ioddFinderLinkLabel, "ioddFinderLinkLabel");
            this.ioddFinderLinkLabel.Name = "ioddFinderLinkLabel";
            this.ioddFinderLinkLabel.TabStop = true;
            // 
            // IOLinkIdentDiagForm
            // 
            this.AcceptButton = this.WriteButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.CloseButton;
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.WriteButton);
            this.Controls.Add(this.CloseButton);
            this.Controls.Add(this._treeTable);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "IOLinkIdentDiagForm";
            this.ShowIcon = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
        public TreeTableView _treeTable;
        private System.Windows.Forms.Button WriteButton;
        private System.Windows.Forms.Button CloseButton;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.LinkLabel ioddFinderLinkLabel;
    }
}
