namespace PELTELOR.ElreVia.AlarmConfigurationObjects.AlarmClass.Wizard
{
    partial class AlarmClassWizardPage
    {
        private System.Windows.Forms.Label _nameLabel;
        private System.Windows.Forms.TextBox _nameTextBox;
        private PELTELOR.ElreVia.Controls.Controls.IconComboBox _cmbTemplates;
        private System.Windows.Forms.Label _lblCopyFromTemplate;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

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

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AlarmClassWizardPage));
            this._nameLabel = new System.Windows.Forms.Label();
            this._nameTextBox = new System.Windows.Forms.TextBox();
            this._cmbTemplates = new PELTELOR.ElreVia.Controls.Controls.IconComboBox();
            this._lblCopyFromTemplate = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // _nameLabel
            // 
            resources.ApplyResources(this._nameLabel, "_nameLabel");
            this._nameLabel.Name = "_nameLabel";
            // 
            // _nameTextBox
            // 
            resources.ApplyResources(this._nameTextBox, "_nameTextBox");
            this._nameTextBox.Name = "_nameTextBox";
            // 
            // _cmbTemplates
            // 
            this._cmbTemplates.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this._cmbTemplates.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._cmbTemplates.FormattingEnabled = true;
            resources.ApplyResources(this._cmbTemplates, "_cmbTemplates");
            this._cmbTemplates.Name = "_cmbTemplates";
            this._cmbTemplates.SelectedIndexChanged += new System.EventHandler(this._cmbTemplates_SelectedIndexChanged);
            // 
            // _lblCopyFromTemplate
            // 
            resources.ApplyResources(this._lblCopyFromTemplate, "_lblCopyFromTemplate");
            this._lblCopyFromTemplate.Name = "_lblCopyFromTemplate";
            // 
            // AlarmClassWizardPage
            // 
            this.Controls.Add(this._lblCopyFromTemplate);
            this.Controls.Add(this._cmbTemplates);
            this.Controls.Add(this._nameTextBox);
            this.Controls.Add(this._nameLabel);
            resources.ApplyResources(this, "$this");
            this.Name = "AlarmClassWizardPage";
            this.VisibleChanged += new System.EventHandler(this.AlarmClassWizardPage_VisibleChanged);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
