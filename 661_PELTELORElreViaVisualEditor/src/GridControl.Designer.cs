namespace PELTELOR.ElreVia.VisualEditor
{
    partial class GridControl
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label _lbGridSize;
        public System.Windows.Forms.CheckBox cbGridActive;
        public System.Windows.Forms.NumericUpDown updGridSize;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GridControl));
            this._lbGridSize = new System.Windows.Forms.Label();
            this.cbGridActive = new System.Windows.Forms.CheckBox();
            this.updGridSize = new System.Windows.Forms.NumericUpDown();
            ((System.ComponentModel.ISupportInitialize)(this.updGridSize)).BeginInit();
            this.SuspendLayout();
            // 
            // _lbGridSize
            // 
            resources.ApplyResources(this._lbGridSize, "_lbGridSize");
            this._lbGridSize.Name = "_lbGridSize";
            // 
            // cbGridActive
            // 
            resources.ApplyResources(this.cbGridActive, "cbGridActive");
            this.cbGridActive.Name = "cbGridActive";
            this.cbGridActive.UseVisualStyleBackColor = true;
            // 
            // updGridSize
            // 
            resources.ApplyResources(this.updGridSize, "updGridSize");
            this.updGridSize.Maximum = new decimal(new int[] { 10000, 0, 0, 0 });
            this.updGridSize.Name = "updGridSize";
            // 
            // GridControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.updGridSize);
            this.Controls.Add(this._lbGridSize);
            this.Controls.Add(this.cbGridActive);
            resources.ApplyResources(this, "$this");
            this.Name = "GridControl";
            ((System.ComponentModel.ISupportInitialize)(this.updGridSize)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
