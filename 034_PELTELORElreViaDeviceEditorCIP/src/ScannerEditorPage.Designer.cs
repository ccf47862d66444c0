namespace PELTELOR.ElreVia.DeviceEditorCIP
{
    partial class ScannerEditorPage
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ScannerEditorPage));
            this._pnScanner = new System.Windows.Forms.FlowLayoutPanel();
            this.SuspendLayout();
            // 
            // _pnScanner
            // 
            resources.ApplyResources(this._pnScanner, "_pnScanner");
            this._pnScanner.Name = "_pnScanner";
            // 
            // ScannerEditorPage
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this._pnScanner);
            this.Name = "ScannerEditorPage";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.FlowLayoutPanel _pnScanner;
    }
}
