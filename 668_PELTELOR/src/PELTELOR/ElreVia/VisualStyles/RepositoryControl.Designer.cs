namespace PELTELOR.ElreVia.VisualStyles
{
    partial class RepositoryControl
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RepositoryControl));
            this._locationPathLabel = new System.Windows.Forms.Label();
            this._divider = new System.Windows.Forms.Label();
            this._locationLabel = new System.Windows.Forms.Label();
            this._cbLocation = new System.Windows.Forms.ComboBox();
            this._editLocationsButton = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this._styleBrowserControl = new StyleBrowserControl();
            this._btnInstall = new System.Windows.Forms.Button();
            this._btnUninstall = new System.Windows.Forms.Button();
            this._preview = new System.Windows.Forms.Button();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // _locationPathLabel
            // 
            resources.ApplyResources(this._locationPathLabel, "_locationPathLabel");
            this._locationPathLabel.AutoEllipsis = true;
            this._locationPathLabel.Name = "_locationPathLabel";
            // 
            // _divider
            // 
            resources.ApplyResources(this._divider, "_divider");
            this._divider.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._divider.Name = "_divider";
            // 
            // _locationLabel
            // 
            resources.ApplyResources(this._locationLabel, "_locationLabel");
            this._locationLabel.Name = "_locationLabel";
            // 
            // _cbLocation
            // 
            resources.ApplyResources(this._cbLocation, "_cbLocation");
            this._cbLocation.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._cbLocation.Name = "_cbLocation";
            this._cbLocation.SelectedIndexChanged += new System.EventHandler(this.OnLocationComboBoxSelectedIndexChanged);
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
            this.groupBox1.Controls.Add(this._styleBrowserControl);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // _styleBrowserControl
            // 
            resources.ApplyResources(this._styleBrowserControl, "_styleBrowserControl");
            this._styleBrowserControl.Name = "_styleBrowserControl";
            this._styleBrowserControl.SelectionChanged += new System.EventHandler(this.OnStyleSelectionChanged);
            // 
            // _btnInstall
            // 
            resources.ApplyResources(this._btnInstall, "_btnInstall");
            this._btnInstall.Name = "_btnInstall";
            this._btnInstall.UseVisualStyleBackColor = true;
            this._btnInstall.Click += new System.EventHandler(this._btnInstall_Click);
            // 
            // _btnUninstall
            // 
            resources.ApplyResources(this._btnUninstall, "_btnUninstall");
            this._btnUninstall.Name = "_btnUninstall";
            this._btnUninstall.UseVisualStyleBackColor = true;
            this._btnUninstall.Click += new System.EventHandler(this._btnUninstall_Click);
            // 
            // _preview
            // 
            resources.ApplyResources(this._preview, "_preview");
            this._preview.Name = "_preview";
            this._preview.UseVisualStyleBackColor = true;
            this._preview.Click += new System.EventHandler(this._preview_Click);
            // 
            // RepositoryControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this._preview);
            this.Controls.Add(this._btnUninstall);
            this.Controls.Add(this._btnInstall);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this._locationPathLabel);
            this.Controls.Add(this._divider);
            this.Controls.Add(this._locationLabel);
            this.Controls.Add(this._cbLocation);
            this.Controls.Add(this._editLocationsButton);
            resources.ApplyResources(this, "$this");
            this.MinimumSize = new System.Drawing.Size(412, 286);
            this.Name = "RepositoryControl";
            this.groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Label _locationPathLabel;
        private System.Windows.Forms.Label _divider;
        private System.Windows.Forms.Label _locationLabel;
        private System.Windows.Forms.ComboBox _cbLocation;
        private System.Windows.Forms.Button _editLocationsButton;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button _btnInstall;
        private System.Windows.Forms.Button _btnUninstall;
        private StyleBrowserControl _styleBrowserControl;
        private System.Windows.Forms.Button _preview;
    }
}
