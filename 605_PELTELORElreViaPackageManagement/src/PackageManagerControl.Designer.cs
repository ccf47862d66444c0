namespace PELTELOR.ElreVia.PackageManagementUI
{
    partial class PackageManagerControl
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
            System.Windows.Forms.Label label2;
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PackageManagerControl));
            this._displayVersionsCheckbox = new System.Windows.Forms.CheckBox();
            this._detailsButton = new System.Windows.Forms.Button();
            this._removeButton = new System.Windows.Forms.Button();
            this._listView = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
            this._sortByComboBox = new System.Windows.Forms.ComboBox();
            this._installButton = new System.Windows.Forms.Button();
            this._cdOrDiskDialog = new System.Windows.Forms.OpenFileDialog();
            this._updateButton = new System.Windows.Forms.Button();
            this._groupBox = new System.Windows.Forms.GroupBox();
            this._lbPendingInstallations = new System.Windows.Forms.Label();
            this._refreshButton = new System.Windows.Forms.Button();
            this._autoUpdateCheckBox = new System.Windows.Forms.CheckBox();
            this._updateSearchButton = new System.Windows.Forms.Button();
            this._updateGroupBox = new System.Windows.Forms.GroupBox();
            this._closeButton = new System.Windows.Forms.Button();
            label2 = new System.Windows.Forms.Label();
            this._groupBox.SuspendLayout();
            this._updateGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // label2
            // 
            resources.ApplyResources(label2, "label2");
            label2.Name = "label2";
            // 
            // _displayVersionsCheckbox
            // 
            resources.ApplyResources(this._displayVersionsCheckbox, "_displayVersionsCheckbox");
            this._displayVersionsCheckbox.Name = "_displayVersionsCheckbox";
            this._displayVersionsCheckbox.UseVisualStyleBackColor = true;
            this._displayVersionsCheckbox.CheckedChanged += new System.EventHandler(this._displayVersionsCheckbox_CheckedChanged);
            // 
            // _detailsButton
            // 
            resources.ApplyResources(this._detailsButton, "_detailsButton");
            this._detailsButton.Name = "_detailsButton";
            this._detailsButton.UseVisualStyleBackColor = true;
            this._detailsButton.Click += new System.EventHandler(this._detailsButton_Click);
            // 
            // _removeButton
            // 
            resources.ApplyResources(this._removeButton, "_removeButton");
            this._removeButton.Name = "_removeButton";
            this._removeButton.UseVisualStyleBackColor = true;
            this._removeButton.Click += new System.EventHandler(this._removeButton_Click);
            // 
            // _listView
            // 
            this._listView.AllowColumnReorder = false;
            resources.ApplyResources(this._listView, "_listView");
            this._listView.AutoRestoreSelection = false;
            this._listView.BackColor = System.Drawing.SystemColors.Window;
            this._listView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._listView.DoNotShrinkColumnsAutomatically = true;
            this._listView.ForceFocusOnClick = false;
            this._listView.GridLines = false;
            this._listView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this._listView.HideSelection = false;
            this._listView.ImmediateEdit = false;
            this._listView.Indent = 20;
            this._listView.KeepColumnWidthsAdjusted = true;
            this._listView.Model = null;
            this._listView.MultiSelect = false;
            this._listView.Name = "_listView";
            this._listView.NoSearchStrings = false;
            this._listView.OnlyWhenFocused = false;
            this._listView.OpenEditOnDblClk = false;
            this._listView.ReadOnly = false;
            this._listView.Scrollable = true;
            this._listView.ShowLines = false;
            this._listView.ShowPlusMinus = false;
            this._listView.ShowRootLines = false;
            this._listView.ToggleOnDblClk = false;
            this._listView.SelectionChanged += new System.EventHandler(this._listView_SelectionChanged);
            // 
            // _sortByComboBox
            // 
            resources.ApplyResources(this._sortByComboBox, "_sortByComboBox");
            this._sortByComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._sortByComboBox.FormattingEnabled = true;
            this._sortByComboBox.Items.AddRange(new object[] {
            resources.GetString("_sortByComboBox.Items"),
            resources.GetString("_sortByComboBox.Items1")});
            this._sortByComboBox.Name = "_sortByComboBox";
            this._sortByComboBox.SelectedIndexChanged += new System.EventHandler(this._sortByComboBox_SelectedIndexChanged);
            // 
            // _installButton
            // 
            resources.ApplyResources(this._installButton, "_installButton");
            this._installButton.Name = "_installButton";
            this._installButton.UseVisualStyleBackColor = true;
            this._installButton.Click += new System.EventHandler(this._installButtonClick);
            // 
            // _cdOrDiskDialog
            // 
            this._cdOrDiskDialog.DefaultExt = "package";
            // 
            // _updateButton
            // 
            resources.ApplyResources(this._updateButton, "_updateButton");
            this._updateButton.Name = "_updateButton";
            this._updateButton.UseVisualStyleBackColor = true;
            this._updateButton.Click += new System.EventHandler(this._updateButtonClick);
            // 
            // _groupBox
            // 
            this._groupBox.Controls.Add(this._lbPendingInstallations);
            this._groupBox.Controls.Add(this._refreshButton);
            this._groupBox.Controls.Add(this._autoUpdateCheckBox);
            this._groupBox.Controls.Add(this._listView);
            this._groupBox.Controls.Add(this._sortByComboBox);
            this._groupBox.Controls.Add(label2);
            this._groupBox.Controls.Add(this._displayVersionsCheckbox);
            resources.ApplyResources(this._groupBox, "_groupBox");
            this._groupBox.Name = "_groupBox";
            this._groupBox.TabStop = false;
            // 
            // _lbPendingInstallations
            // 
            resources.ApplyResources(this._lbPendingInstallations, "_lbPendingInstallations");
            this._lbPendingInstallations.Name = "_lbPendingInstallations";
            // 
            // _refreshButton
            // 
            resources.ApplyResources(this._refreshButton, "_refreshButton");
            this._refreshButton.Name = "_refreshButton";
            this._refreshButton.UseVisualStyleBackColor = true;
            this._refreshButton.Click += new System.EventHandler(this._refreshButton_Click);
            // 
            // _autoUpdateCheckBox
            // 
            resources.ApplyResources(this._autoUpdateCheckBox, "_autoUpdateCheckBox");
            this._autoUpdateCheckBox.Name = "_autoUpdateCheckBox";
            this._autoUpdateCheckBox.UseVisualStyleBackColor = true;
            this._autoUpdateCheckBox.CheckedChanged += new System.EventHandler(this._autoUpdateCheckBoxChanged);
            // 
            // _updateSearchButton
            // 
            resources.ApplyResources(this._updateSearchButton, "_updateSearchButton");
            this._updateSearchButton.Name = "_updateSearchButton";
            this._updateSearchButton.UseVisualStyleBackColor = true;
            this._updateSearchButton.Click += new System.EventHandler(this._updateSearchButtonClick);
            // 
            // _updateGroupBox
            // 
            this._updateGroupBox.Controls.Add(this._updateButton);
            this._updateGroupBox.Controls.Add(this._updateSearchButton);
            resources.ApplyResources(this._updateGroupBox, "_updateGroupBox");
            this._updateGroupBox.Name = "_updateGroupBox";
            this._updateGroupBox.TabStop = false;
            // 
            // _closeButton
            // 
            resources.ApplyResources(this._closeButton, "_closeButton");
            this._closeButton.Name = "_closeButton";
            this._closeButton.UseVisualStyleBackColor = true;
            this._closeButton.Click += new System.EventHandler(this._closeButtonClick);
            // 
            // PackageManagerControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this._installButton);
            this.Controls.Add(this._removeButton);
            this.Controls.Add(this._detailsButton);
            this.Controls.Add(this._updateGroupBox);
            this.Controls.Add(this._groupBox);
            this.Controls.Add(this._closeButton);
            this.Name = "PackageManagerControl";
            this._groupBox.ResumeLayout(false);
            this._groupBox.PerformLayout();
            this._updateGroupBox.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.CheckBox _displayVersionsCheckbox;
        private System.Windows.Forms.Button _detailsButton;
        private System.Windows.Forms.Button _removeButton;
        private PELTELOR.ElreVia.Controls.Controls.TreeTableView _listView;
        private System.Windows.Forms.ComboBox _sortByComboBox;
        private System.Windows.Forms.Button _installButton;
        private System.Windows.Forms.OpenFileDialog _cdOrDiskDialog;
        private System.Windows.Forms.Button _updateButton;
        private System.Windows.Forms.GroupBox _groupBox;
        private System.Windows.Forms.CheckBox _autoUpdateCheckBox;
        private System.Windows.Forms.Button _updateSearchButton;
        private System.Windows.Forms.GroupBox _updateGroupBox;
        private System.Windows.Forms.Button _closeButton;
        private System.Windows.Forms.Button _refreshButton;
        private System.Windows.Forms.Label _lbPendingInstallations;
    }
}
