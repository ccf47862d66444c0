namespace PELTELOR.ElreVia.VisualElemRepository
{
    partial class RepositoryDialog
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        private System.Windows.Forms.ComboBox _locationComboBox;
        private System.Windows.Forms.Label _locationLabel;
        private System.Windows.Forms.Button _closeButton;
        private System.Windows.Forms.Label _locationPathLabel;
        private System.Windows.Forms.Label _divider2;
        private System.Windows.Forms.Label _divider;
        private System.Windows.Forms.TabControl _tabControl;
        private System.Windows.Forms.TabPage _tabPageElements;
        private System.Windows.Forms.TabPage _tabPageAvailableElements;
        private LocalProgressControl _progressControl;
        private System.Windows.Forms.CheckBox _cbOnlyRecentLibs;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox _profileComboBox;
        private System.Windows.Forms.Button _editLocationsButton;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button _btnDelete;
        private System.Windows.Forms.Button _btnCopy;
        private System.Windows.Forms.Button _btnNew;
        private System.Windows.Forms.CheckBox _cbOverwriteWithoutPrompt;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox _extensionComboBox;
        private System.Windows.Forms.RadioButton _extensionRadioButton;
        private System.Windows.Forms.RadioButton _profileRadioButton;
        private System.Windows.Forms.Label _lblVisuElementToolkitMissing;
        private System.Windows.Forms.RadioButton _rbHtml5Controls;

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RepositoryDialog));
            this._locationComboBox = new System.Windows.Forms.ComboBox();
            this._locationLabel = new System.Windows.Forms.Label();
            this._divider2 = new System.Windows.Forms.Label();
            this._closeButton = new System.Windows.Forms.Button();
            this._divider = new System.Windows.Forms.Label();
            this._locationPathLabel = new System.Windows.Forms.Label();
            this._tabControl = new System.Windows.Forms.TabControl();
            this._tabPageElements = new System.Windows.Forms.TabPage();
            this._tabPageAvailableElements = new System.Windows.Forms.TabPage();
            this._cbOnlyRecentLibs = new System.Windows.Forms.CheckBox();
            this.label1 = new System.Windows.Forms.Label();
            this._profileComboBox = new System.Windows.Forms.ComboBox();
            this._editLocationsButton = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this._rbHtml5Controls = new System.Windows.Forms.RadioButton();
            this._extensionRadioButton = new System.Windows.Forms.RadioButton();
            this._profileRadioButton = new System.Windows.Forms.RadioButton();
            this.label2 = new System.Windows.Forms.Label();
            this._extensionComboBox = new System.Windows.Forms.ComboBox();
            this._btnDelete = new System.Windows.Forms.Button();
            this._btnCopy = new System.Windows.Forms.Button();
            this._btnNew = new System.Windows.Forms.Button();
            this._cbOverwriteWithoutPrompt = new System.Windows.Forms.CheckBox();
            this._lblVisuElementToolkitMissing = new System.Windows.Forms.Label();
            this._progressControl = new LocalProgressControl();
            this._tabControl.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // _locationComboBox
            // 
            resources.ApplyResources(this._locationComboBox, "_locationComboBox");
            this._locationComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._locationComboBox.Name = "_locationComboBox";
            this._locationComboBox.SelectedIndexChanged += new System.EventHandler(this.OnLocationComboBoxSelectedIndexChanged);
            // 
            // _locationLabel
            // 
            resources.ApplyResources(this._locationLabel, "_locationLabel");
            this._locationLabel.Name = "_locationLabel";
            // 
            // _divider2
            // 
            resources.ApplyResources(this._divider2, "_divider2");
            this._divider2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._divider2.Name = "_divider2";
            // 
            // _closeButton
            // 
            resources.ApplyResources(this._closeButton, "_closeButton");
            this._closeButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._closeButton.Name = "_closeButton";
            // 
            // _divider
            // 
            resources.ApplyResources(this._divider, "_divider");
            this._divider.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._divider.Name = "_divider";
            // 
            // _locationPathLabel
            // 
            resources.ApplyResources(this._locationPathLabel, "_locationPathLabel");
            this._locationPathLabel.Name = "_locationPathLabel";
            // 
            // _tabControl
            // 
            resources.ApplyResources(this._tabControl, "_tabControl");
            this._tabControl.Controls.Add(this._tabPageElements);
            this._tabControl.Controls.Add(this._tabPageAvailableElements);
            this._tabControl.Name = "_tabControl";
            this._tabControl.SelectedIndex = 0;
            this._tabControl.SelectedIndexChanged += new System.EventHandler(this._tabControl_SelectedIndexChanged);
            // 
            // _tabPageElements
            // 
            resources.ApplyResources(this._tabPageElements, "_tabPageElements");
            this._tabPageElements.Name = "_tabPageElements";
            this._tabPageElements.UseVisualStyleBackColor = true;
            // 
            // _tabPageAvailableElements
            // 
            resources.ApplyResources(this._tabPageAvailableElements, "_tabPageAvailableElements");
            this._tabPageAvailableElements.Name = "_tabPageAvailableElements";
            this._tabPageAvailableElements.UseVisualStyleBackColor = true;
            // 
            // _cbOnlyRecentLibs
            // 
            resources.ApplyResources(this._cbOnlyRecentLibs, "_cbOnlyRecentLibs");
            this._cbOnlyRecentLibs.Checked = true;
            this._cbOnlyRecentLibs.CheckState = System.Windows.Forms.CheckState.Checked;
            this._cbOnlyRecentLibs.Name = "_cbOnlyRecentLibs";
            this._cbOnlyRecentLibs.UseVisualStyleBackColor = true;
            this._cbOnlyRecentLibs.CheckedChanged += new System.EventHandler(this._cbOnlyRecentLibs_CheckedChanged);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // _profileComboBox
            // 
            resources.ApplyResources(this._profileComboBox, "_profileComboBox");
            this._profileComboBox.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this._profileComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._profileComboBox.Name = "_profileComboBox";
            this._profileComboBox.SelectedIndexChanged += new System.EventHandler(this.OnProfileComboBoxSelectedIndexChanged);
            // 
            // _editLocationsButton
            // 
            resources.ApplyResources(this._editLocationsButton, "_editLocationsButton");
            this._editLocationsButton.Name = "_editLocationsButton";
            this._editLocationsButton.Click += new System.EventHandler(this.OnEditLocationsButtonClick);
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Controls.Add(this._rbHtml5Controls);
            this.groupBox1.Controls.Add(this._extensionRadioButton);
            this.groupBox1.Controls.Add(this._profileRadioButton);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this._extensionComboBox);
            this.groupBox1.Controls.Add(this._btnDelete);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this._btnCopy);
            this.groupBox1.Controls.Add(this._profileComboBox);
            this.groupBox1.Controls.Add(this._btnNew);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // _rbHtml5Controls
            // 
            resources.ApplyResources(this._rbHtml5Controls, "_rbHtml5Controls");
            this._rbHtml5Controls.Name = "_rbHtml5Controls";
            this._rbHtml5Controls.TabStop = true;
            this._rbHtml5Controls.UseVisualStyleBackColor = true;
            this._rbHtml5Controls.CheckedChanged += new System.EventHandler(this._rbHtml5Controls_CheckedChanged);
            // 
            // _extensionRadioButton
            // 
            resources.ApplyResources(this._extensionRadioButton, "_extensionRadioButton");
            this._extensionRadioButton.Name = "_extensionRadioButton";
            this._extensionRadioButton.TabStop = true;
            this._extensionRadioButton.UseVisualStyleBackColor = true;
            this._extensionRadioButton.CheckedChanged += new System.EventHandler(this.extensionRadioButton_CheckedChanged);
            // 
            // _profileRadioButton
            // 
            resources.ApplyResources(this._profileRadioButton, "_profileRadioButton");
            this._profileRadioButton.Name = "_profileRadioButton";
            this._profileRadioButton.TabStop = true;
            this._profileRadioButton.UseVisualStyleBackColor = true;
            this._profileRadioButton.CheckedChanged += new System.EventHandler(this.profileRadioButton_CheckedChanged);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // _extensionComboBox
            // 
            resources.ApplyResources(this._extensionComboBox, "_extensionComboBox");
            this._extensionComboBox.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this._extensionComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._extensionComboBox.Name = "_extensionComboBox";
            this._extensionComboBox.SelectedIndexChanged += new System.EventHandler(this.extensionComboBox_SelectedIndexChanged);
            // 
            // _btnDelete
            // 
            resources.ApplyResources(this._btnDelete, "_btnDelete");
            this._btnDelete.Name = "_btnDelete";
            this._btnDelete.UseVisualStyleBackColor = true;
            this._btnDelete.Click += new System.EventHandler(this._btnDelete_Click);
            // 
            // _btnCopy
            // 
            resources.ApplyResources(this._btnCopy, "_btnCopy");
            this._btnCopy.Name = "_btnCopy";
            this._btnCopy.UseVisualStyleBackColor = true;
            this._btnCopy.Click += new System.EventHandler(this._btnCopy_Click);
            // 
            // _btnNew
            // 
            resources.ApplyResources(this._btnNew, "_btnNew");
            this._btnNew.Name = "_btnNew";
            this._btnNew.UseVisualStyleBackColor = true;
            this._btnNew.Click += new System.EventHandler(this._btnNew_Click);
            // 
            // _cbOverwriteWithoutPrompt
            // 
            resources.ApplyResources(this._cbOverwriteWithoutPrompt, "_cbOverwriteWithoutPrompt");
            this._cbOverwriteWithoutPrompt.Name = "_cbOverwriteWithoutPrompt";
            this._cbOverwriteWithoutPrompt.UseVisualStyleBackColor = true;
            this._cbOverwriteWithoutPrompt.CheckedChanged += new System.EventHandler(this._cbOverwriteWithoutPrompt_CheckedChanged);
            // 
            // _lblVisuElementToolkitMissing
            // 
            resources.ApplyResources(this._lblVisuElementToolkitMissing, "_lblVisuElementToolkitMissing");
            this._lblVisuElementToolkitMissing.Name = "_lblVisuElementToolkitMissing";
            // 
            // _progressControl
            // 
            this._progressControl.Abortable = true;
            resources.ApplyResources(this._progressControl, "_progressControl");
            ((System.Windows.Forms.Control)this._progressControl).Name = "_progressControl";
            this._progressControl.Style = System.Windows.Forms.ProgressBarStyle.Blocks;
            this._progressControl.Finished += new System.EventHandler(this._progressControl_Finished);
            // 
            // RepositoryDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._closeButton;
            this.Controls.Add(this._progressControl);
            this.Controls.Add(this._lblVisuElementToolkitMissing);
            this.Controls.Add(this._cbOverwriteWithoutPrompt);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this._cbOnlyRecentLibs);
            this.Controls.Add(this._locationPathLabel);
            this.Controls.Add(this._divider);
            this.Controls.Add(this._closeButton);
            this.Controls.Add(this._divider2);
            this.Controls.Add(this._locationLabel);
            this.Controls.Add(this._locationComboBox);
            this.Controls.Add(this._editLocationsButton);
            this.Controls.Add(this._tabControl);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "RepositoryDialog";
            this.ShowInTaskbar = false;
            this._tabControl.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
