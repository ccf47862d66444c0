namespace PELTELOR.ElreVia.VisualStyles
{
    partial class StylePreviewDialog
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StylePreviewDialog));
            this._stylePreview = new PELTELOR.ElreVia.VisualStyles.Preview.StylePreviewControl();
            this.SuspendLayout();
            // 
            // _stylePreview
            // 
            resources.ApplyResources(this._stylePreview, "_stylePreview");
            this._stylePreview.Name = "_stylePreview";
            this._stylePreview.RenderStyleIfNecessary = true;
            this._stylePreview.ScalePreviewImage = false;
            // 
            // StylePreviewDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._stylePreview);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "StylePreviewDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.StylePreviewDialog_Load);
            this.ResumeLayout(false);

        }

        #endregion

        private PELTELOR.ElreVia.VisualStyles.Preview.StylePreviewControl _stylePreview;
    }
}
