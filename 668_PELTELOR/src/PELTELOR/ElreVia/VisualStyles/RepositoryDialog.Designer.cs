namespace PELTELOR.ElreVia.VisualStyles
{
    partial class RepositoryDialog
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RepositoryDialog));
            this._divider = new System.Windows.Forms.Label();
            this._closeButton = new System.Windows.Forms.Button();
            this._repositoryControl = new RepositoryControl();
            this.SuspendLayout();
            // 
            // _divider
            // 
            resources.ApplyResources(this._divider, "_divider");
            this._divider.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._divider.Name = "_divider";
            // 
            // _closeButton
            // 
            resources.ApplyResources(this._closeButton, "_closeButton");
            this._closeButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._closeButton.Name = "_closeButton";
            // 
            // _repositoryControl
            // 
            resources.ApplyResources(this._repositoryControl, "_repositoryControl");
            this._repositoryControl.MinimumSize = new System.Drawing.Size(412, 286);
            this._repositoryControl.Name = "_repositoryControl";
            // 
            // RepositoryDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._closeButton;
            this.Controls.Add(this._repositoryControl);
            this.Controls.Add(this._closeButton);
            this.Controls.Add(this._divider);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "RepositoryDialog";
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Label _divider;
        private System.Windows.Forms.Button _closeButton;
        private RepositoryControl _repositoryControl;


    }
}
