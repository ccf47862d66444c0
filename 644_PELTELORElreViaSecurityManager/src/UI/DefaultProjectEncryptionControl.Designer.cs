namespace PELTELOR.ElreVia.SecurityManager.UI {
    partial class DefaultProjectEncryptionControl {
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DefaultProjectEncryptionControl));
            this._lbInfo = new System.Windows.Forms.Label();
            this._panelProject = new System.Windows.Forms.Panel();
            this._btnSelectCircleOfTrust = new System.Windows.Forms.Button();
            this._tooltip = new System.Windows.Forms.ToolTip(this.components);
            this._lbWarning = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // _lbInfo
            // 
            resources.ApplyResources(this._lbInfo, "_lbInfo");
            this._lbInfo.Name = "_lbInfo";
            // 
            // _panelProject
            // 
            resources.ApplyResources(this._panelProject, "_panelProject");
            this._panelProject.Name = "_panelProject";
            // 
            // _btnSelectCircleOfTrust
            // 
            this._btnSelectCircleOfTrust.Image = global::PELTELOR.ElreVia.SecurityManager.Resources.BitmapCertStoreOpen;
            resources.ApplyResources(this._btnSelectCircleOfTrust, "_btnSelectCircleOfTrust");
            this._btnSelectCircleOfTrust.Name = "_btnSelectCircleOfTrust";
            this._btnSelectCircleOfTrust.UseVisualStyleBackColor = true;
            this._btnSelectCircleOfTrust.Click += new System.EventHandler(this._btnSelectCircleOfTrust_Click);
            // 
            // _lbWarning
            // 
            resources.ApplyResources(this._lbWarning, "_lbWarning");
            this._lbWarning.ForeColor = System.Drawing.Color.Red;
            this._lbWarning.Name = "_lbWarning";
            // 
            // DefaultProjectEncryptionControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._lbWarning);
            this.Controls.Add(this._btnSelectCircleOfTrust);
            this.Controls.Add(this._panelProject);
            this.Controls.Add(this._lbInfo);
            this.Name = "DefaultProjectEncryptionControl";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        private System.Windows.Forms.Label _lbInfo;
        private System.Windows.Forms.Panel _panelProject;
        private System.Windows.Forms.Button _btnSelectCircleOfTrust;
        private System.Windows.Forms.ToolTip _tooltip;
        private System.Windows.Forms.Label _lbWarning;

    }
}
