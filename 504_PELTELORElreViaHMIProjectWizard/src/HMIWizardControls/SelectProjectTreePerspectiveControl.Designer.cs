namespace PELTELOR.ElreVia.HMIProjectWizard.HMIWizardControls
{
    partial class SelectProjectTreePerspectiveControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.RadioButton _radioHMIPerspective;
        private System.Windows.Forms.RadioButton _radioElreviaPerspective;
        private System.Windows.Forms.PictureBox _pictureBoxPreview;
        private System.Windows.Forms.Label _labelPreview;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectProjectTreePerspectiveControl));
            this._radioHMIPerspective = new System.Windows.Forms.RadioButton();
            this._radioElreviaPerspective = new System.Windows.Forms.RadioButton();
            this._pictureBoxPreview = new System.Windows.Forms.PictureBox();
            this._labelPreview = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this._pictureBoxPreview)).BeginInit();
            this.SuspendLayout();
            // 
            // _radioHMIPerspective
            // 
            resources.ApplyResources(this._radioHMIPerspective, "_radioHMIPerspective");
            this._radioHMIPerspective.Checked = true;
            this._radioHMIPerspective.Name = "_radioHMIPerspective";
            this._radioHMIPerspective.TabStop = true;
            this._radioHMIPerspective.UseVisualStyleBackColor = true;
            this._radioHMIPerspective.CheckedChanged += new System.EventHandler(this._radioHMIPerspective_CheckedChanged);
            // 
            // _radioElreviaPerspective
            // 
            resources.ApplyResources(this._radioElreviaPerspective, "_radioElreviaPerspective");
            this._radioElreviaPerspective.Name = "_radioElreviaPerspective";
            this._radioElreviaPerspective.UseVisualStyleBackColor = true;
            this._radioElreviaPerspective.CheckedChanged += new System.EventHandler(this._radioElreviaPerspective_CheckedChanged);
            // 
            // _pictureBoxPreview
            // 
            this._pictureBoxPreview.Image = global::PELTELOR.ElreVia.HMIProjectWizard.Strings.ELREVIAPreview;
            resources.ApplyResources(this._pictureBoxPreview, "_pictureBoxPreview");
            this._pictureBoxPreview.Name = "_pictureBoxPreview";
            this._pictureBoxPreview.TabStop = false;
            // 
            // _labelPreview
            // 
            resources.ApplyResources(this._labelPreview, "_labelPreview");
            this._labelPreview.Name = "_labelPreview";
            // 
            // SelectProjectTreePerspectiveControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this._labelPreview);
            this.Controls.Add(this._pictureBoxPreview);
            this.Controls.Add(this._radioElreviaPerspective);
            this.Controls.Add(this._radioHMIPerspective);
            this.Name = "SelectProjectTreePerspectiveControl";
            resources.ApplyResources(this, "$this");
            ((System.ComponentModel.ISupportInitialize)(this._pictureBoxPreview)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
