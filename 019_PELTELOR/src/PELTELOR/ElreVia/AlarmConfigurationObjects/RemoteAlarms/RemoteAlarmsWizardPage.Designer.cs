namespace PELTELOR.ElreVia.AlarmConfigurationObjects.RemoteAlarms {
    partial class RemoteAlarmsWizardPage {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RemoteAlarmsWizardPage));
            this._nameTextBox = new System.Windows.Forms.TextBox();
            this._nameLabel = new System.Windows.Forms.Label();
            this._addAllRemoteAlarmsCheckBox = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // _nameTextBox
            // 
            resources.ApplyResources(this._nameTextBox, "_nameTextBox");
            this._nameTextBox.Name = "_nameTextBox";
            this._nameTextBox.ReadOnly = true;
            // 
            // _nameLabel
            // 
            resources.ApplyResources(this._nameLabel, "_nameLabel");
            this._nameLabel.Name = "_nameLabel";
            // 
            // _addAllRemoteAlarmsCheckBox
            // 
            resources.ApplyResources(this._addAllRemoteAlarmsCheckBox, "_addAllRemoteAlarmsCheckBox");
            this._addAllRemoteAlarmsCheckBox.Checked = true;
            this._addAllRemoteAlarmsCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this._addAllRemoteAlarmsCheckBox.Name = "_addAllRemoteAlarmsCheckBox";
            this._addAllRemoteAlarmsCheckBox.UseVisualStyleBackColor = true;
            // 
            // RemoteAlarmsWizardPage
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this._addAllRemoteAlarmsCheckBox);
            this.Controls.Add(this._nameTextBox);
            this.Controls.Add(this._nameLabel);
            resources.ApplyResources(this, "$this");
            this.Name = "RemoteAlarmsWizardPage";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private System.Windows.Forms.TextBox _nameTextBox;
        private System.Windows.Forms.Label _nameLabel;
        private System.Windows.Forms.CheckBox _addAllRemoteAlarmsCheckBox;
    }
}
