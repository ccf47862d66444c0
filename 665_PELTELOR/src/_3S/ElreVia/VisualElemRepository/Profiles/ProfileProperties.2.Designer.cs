namespace PELTELOR.ElreVia.VisualElemRepository.Profiles
{
    partial class ProfileProperties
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProfileProperties));
            this._fixProfileLabel = new System.Windows.Forms.Label();
            this._groupVisualizationProfile = new System.Windows.Forms.GroupBox();
            this._errorLabel = new System.Windows.Forms.Label();
            this._cbProfiles = new System.Windows.Forms.ComboBox();
            this._errNotAvailable = new System.Windows.Forms.ErrorProvider(this.components);
            this._groupVisualizationExtension = new System.Windows.Forms.GroupBox();
            this._groupVisualizationProfile.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._errNotAvailable)).BeginInit();
            this.SuspendLayout();
            // 
            // _fixProfileLabel
            // 
            resources.ApplyResources(this._fixProfileLabel, "_fixProfileLabel");
            this._fixProfileLabel.Name = "_fixProfileLabel";
            // 
            // _groupVisualizationProfile
            // 
            resources.ApplyResources(this._groupVisualizationProfile, "_groupVisualizationProfile");
            this._groupVisualizationProfile.Controls.Add(this._fixProfileLabel);
            this._groupVisualizationProfile.Controls.Add(this._errorLabel);
            this._groupVisualizationProfile.Controls.Add(this._cbProfiles);
            this._groupVisualizationProfile.Name = "_groupVisualizationProfile";
            this._groupVisualizationProfile.TabStop = false;
            // 
            // _errorLabel
            // 
            resources.ApplyResources(this._errorLabel, "_errorLabel");
            this._errorLabel.Name = "_errorLabel";
            // 
            // _cbProfiles
            // 
            resources.ApplyResources(this._cbProfiles, "_cbProfiles");
            this._cbProfiles.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._cbProfiles.FormattingEnabled = true;
            this._cbProfiles.Name = "_cbProfiles";
            this._cbProfiles.SelectedIndexChanged += new System.EventHandler(this._cbProfiles_SelectedIndexChanged);
            // 
            // _errNotAvailable
            // 
            this._errNotAvailable.ContainerControl = this;
            // 
            // _groupVisualizationExtension
            // 

            resources.ApplyResources(this._groupVisualizationExtension, "_groupVisualizationExtension");
            this._groupVisualizationExtension.Name = "_groupVisualizationExtension";
            this._groupVisualizationExtension.TabStop = false;
           
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._groupVisualizationExtension);
            this.Controls.Add(this._groupVisualizationProfile);
            this.Name = "ProfileProperties";
            this._groupVisualizationProfile.ResumeLayout(false);
            this._groupVisualizationProfile.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._errNotAvailable)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        #region Field Declaration

        private System.Windows.Forms.Label _fixProfileLabel;
        private System.Windows.Forms.GroupBox _groupVisualizationProfile;
        private System.Windows.Forms.Label _errorLabel;
        private System.Windows.Forms.ComboBox _cbProfiles;
        private System.Windows.Forms.GroupBox _groupVisualizationExtension;

        private System.Windows.Forms.ErrorProvider _errNotAvailable;

        #endregion
    }
}
