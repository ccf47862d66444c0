namespace AlleTro.Import_Export_MM
{
    partial class ImportMachineModuleDialog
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ImportMachineModuleDialog));
            System.Windows.Forms.Label _labelMMPlcTarget = new System.Windows.Forms.Label();
            this._labelTargetMMName = new System.Windows.Forms.Label();
            this._targetObjectLabel = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this._nothingToInsertLabel = new System.Windows.Forms.Label();
            this._treeTableView = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
            this._showContentsButton = new System.Windows.Forms.Button();
            this._cancelButton = new System.Windows.Forms.Button();
            this._okButton = new System.Windows.Forms.Button();
            this._timer = new System.Windows.Forms.Timer(this.components);
            System.Windows.Forms.Label label19 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // _labelMMPlcTarget
            // 
            resources.ApplyResources(_labelMMPlcTarget, "_labelMMPlcTarget");
            _labelMMPlcTarget.Name = "_labelMMPlcTarget";
            // 
            // label19
            // 
            resources.ApplyResources(label19, "label19");
            label19.Name = "label19";
            // 
            // _labelTargetMMName
            // 
            resources.ApplyResources(this._labelTargetMMName, "_labelTargetMMName");
            this._labelTargetMMName.Name = "_labelTargetMMName";
            // 
            // _targetObjectLabel
            // 
            resources.ApplyResources(this._targetObjectLabel, "_targetObjectLabel");
            this._targetObjectLabel.Name = "_targetObjectLabel";
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Controls.Add(this._nothingToInsertLabel);
            this.groupBox1.Controls.Add(this._treeTableView);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // _nothingToInsertLabel
            // 
            resources.ApplyResources(this._nothingToInsertLabel, "_nothingToInsertLabel");
            this._nothingToInsertLabel.BackColor = System.Drawing.SystemColors.Window;
            this._nothingToInsertLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this._nothingToInsertLabel.Name = "_nothingToInsertLabel";
            // 
            // _treeTableView
            // 
            this._treeTableView.AllowColumnReorder = false;
            this._treeTableView.AutoRestoreSelection = false;
            this._treeTableView.BackColor = System.Drawing.Color.White;
            this._treeTableView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources(this._treeTableView, "_treeTableView");
            this._treeTableView.DoNotShrinkColumnsAutomatically = false;
            this._treeTableView.ForceFocusOnClick = false;
            this._treeTableView.GridLines = false;
            this._treeTableView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this._treeTableView.HideSelection = false;
            this._treeTableView.ImmediateEdit = false;
            this._treeTableView.Indent = 20;
            this._treeTableView.KeepColumnWidthsAdjusted = true;
            this._treeTableView.Model = null;
            this._treeTableView.MultiSelect = true;
            this._treeTableView.Name = "_treeTableView";
            this._treeTableView.NoSearchStrings = false;
            this._treeTableView.OnlyWhenFocused = false;
            this._treeTableView.OpenEditOnDblClk = false;
            this._treeTableView.ReadOnly = false;
            this._treeTableView.Scrollable = true;
            this._treeTableView.ShowLines = true;
            this._treeTableView.ShowPlusMinus = true;
            this._treeTableView.ShowRootLines = true;
            this._treeTableView.ToggleOnDblClk = false;
            this._treeTableView.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnTreeTableViewMouseDown);
            // 
            // _showContentsButton
            // 
            resources.ApplyResources(this._showContentsButton, "_showContentsButton");
            this._showContentsButton.Name = "_showContentsButton";
            this._showContentsButton.UseVisualStyleBackColor = true;
            this._showContentsButton.Click += new System.EventHandler(this.OnShowContentsButtonClick);
            // 
            // _cancelButton
            // 
            resources.ApplyResources(this._cancelButton, "_cancelButton");
            this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._cancelButton.Name = "_cancelButton";
            this._cancelButton.UseVisualStyleBackColor = true;
            // 
            // _okButton
            // 
            resources.ApplyResources(this._okButton, "_okButton");
            this._okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._okButton.Name = "_okButton";
            this._okButton.UseVisualStyleBackColor = true;
            // 
            // _timer
            // 
            this._timer.Enabled = true;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // ImportMachineModuleDialog
            // 
            this.AcceptButton = this._okButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoValidate = System.Windows.Forms.AutoValidate.EnableAllowFocusChange;
            this.CancelButton = this._cancelButton;
            this.ControlBox = false;
            this.Controls.Add(this.label1);
            this.Controls.Add(this._showContentsButton);
            this.Controls.Add(this._cancelButton);
            this.Controls.Add(this._okButton);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this._labelTargetMMName);
            this.Controls.Add(_labelMMPlcTarget);
            this.Controls.Add(this._targetObjectLabel);
            this.Controls.Add(label19);

            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ImportMachineModuleDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label _labelTargetMMName;
        private System.Windows.Forms.Label _targetObjectLabel;
        private System.Windows.Forms.GroupBox groupBox1;
        private PELTELOR.ElreVia.Controls.Controls.TreeTableView _treeTableView;
        private System.Windows.Forms.Button _showContentsButton;
        private System.Windows.Forms.Button _cancelButton;
        private System.Windows.Forms.Button _okButton;
        private System.Windows.Forms.Timer _timer;
        private System.Windows.Forms.Label _nothingToInsertLabel;
        private System.Windows.Forms.Label label1;

    }
}
