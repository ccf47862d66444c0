namespace PELTELOR.ElreVia.VisualEditor
{
    partial class SnapControl
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.GroupBox _gbGridSnap;
        private System.Windows.Forms.Label _lbSnapCol;
        private System.Windows.Forms.Label _lbSnapRow;
        private System.Windows.Forms.Label _lbSnapBorder;
        public System.Windows.Forms.NumericUpDown updSnapBorder;
        public System.Windows.Forms.NumericUpDown updSnapRow;
        public System.Windows.Forms.NumericUpDown updSnapCol;
        private System.Windows.Forms.ToolTip toolTip1;
        public System.Windows.Forms.NumericUpDown updSnapDistance;
        private System.Windows.Forms.Label _lbSnapDistance;
        public System.Windows.Forms.NumericUpDown updSnapElement;
        private System.Windows.Forms.Label _lbSnapElement;
        public System.Windows.Forms.CheckBox cbMatchEdge;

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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SnapControl));
            this._gbGridSnap = new System.Windows.Forms.GroupBox();
            this.updSnapRow = new System.Windows.Forms.NumericUpDown();
            this.updSnapCol = new System.Windows.Forms.NumericUpDown();
            this._lbSnapCol = new System.Windows.Forms.Label();
            this._lbSnapRow = new System.Windows.Forms.Label();
            this._lbSnapBorder = new System.Windows.Forms.Label();
            this.updSnapBorder = new System.Windows.Forms.NumericUpDown();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.updSnapDistance = new System.Windows.Forms.NumericUpDown();
            this.updSnapElement = new System.Windows.Forms.NumericUpDown();
            this._lbSnapDistance = new System.Windows.Forms.Label();
            this._lbSnapElement = new System.Windows.Forms.Label();
            this.cbMatchEdge = new System.Windows.Forms.CheckBox();
            this._gbGridSnap.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.updSnapRow)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.updSnapCol)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.updSnapBorder)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.updSnapDistance)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.updSnapElement)).BeginInit();
            this.SuspendLayout();
            // 
            // _gbGridSnap
            // 
            this._gbGridSnap.Controls.Add(this.updSnapRow);
            this._gbGridSnap.Controls.Add(this.updSnapCol);
            this._gbGridSnap.Controls.Add(this._lbSnapCol);
            this._gbGridSnap.Controls.Add(this._lbSnapRow);
            resources.ApplyResources(this._gbGridSnap, "_gbGridSnap");
            this._gbGridSnap.Name = "_gbGridSnap";
            this._gbGridSnap.TabStop = false;
            // 
            // updSnapRow
            // 
            resources.ApplyResources(this.updSnapRow, "updSnapRow");
            this.updSnapRow.Maximum = new decimal(new int[] { 10000, 0, 0, 0 });
            this.updSnapRow.Name = "updSnapRow";
            this.toolTip1.SetToolTip(this.updSnapRow, resources.GetString("updSnapRow.ToolTip"));
            // 
            // updSnapCol
            // 
            resources.ApplyResources(this.updSnapCol, "updSnapCol");
            this.updSnapCol.Maximum = new decimal(new int[] { 10000, 0, 0, 0 });
            this.updSnapCol.Name = "updSnapCol";
            this.toolTip1.SetToolTip(this.updSnapCol, resources.GetString("updSnapCol.ToolTip"));
            // 
            // _lbSnapCol
            // 
            resources.ApplyResources(this._lbSnapCol, "_lbSnapCol");
            this._lbSnapCol.Name = "_lbSnapCol";
            // 
            // _lbSnapRow
            // 
            resources.ApplyResources(this._lbSnapRow, "_lbSnapRow");
            this._lbSnapRow.Name = "_lbSnapRow";
            // 
            // _lbSnapBorder
            // 
            resources.ApplyResources(this._lbSnapBorder, "_lbSnapBorder");
            this._lbSnapBorder.Name = "_lbSnapBorder";
            // 
            // updSnapBorder
            // 
            resources.ApplyResources(this.updSnapBorder, "updSnapBorder");
            this.updSnapBorder.Maximum = new decimal(new int[] { 10000, 0, 0, 0 });
            this.updSnapBorder.Name = "updSnapBorder";
            this.toolTip1.SetToolTip(this.updSnapBorder, resources.GetString("updSnapBorder.ToolTip"));
            // 
            // updSnapDistance
            // 
            resources.ApplyResources(this.updSnapDistance, "updSnapDistance");
            this.updSnapDistance.Maximum = new decimal(new int[] { 10000, 0, 0, 0 });
            this.updSnapDistance.Name = "updSnapDistance";
            this.toolTip1.SetToolTip(this.updSnapDistance, resources.GetString("updSnapDistance.ToolTip"));
            // 
            // updSnapElement
            // 
            resources.ApplyResources(this.updSnapElement, "updSnapElement");
            this.updSnapElement.Maximum = new decimal(new int[] { 10000, 0, 0, 0 });
            this.updSnapElement.Name = "updSnapElement";
            this.toolTip1.SetToolTip(this.updSnapElement, resources.GetString("updSnapElement.ToolTip"));
            // 
            // _lbSnapDistance
            // 
            resources.ApplyResources(this._lbSnapDistance, "_lbSnapDistance");
            this._lbSnapDistance.Name = "_lbSnapDistance";
            // 
            // _lbSnapElement
            // 
            resources.ApplyResources(this._lbSnapElement, "_lbSnapElement");
            this._lbSnapElement.Name = "_lbSnapElement";
            // 
            // cbMatchEdge
            // 
            resources.ApplyResources(this.cbMatchEdge, "cbMatchEdge");
            this.cbMatchEdge.Name = "cbMatchEdge";
            this.toolTip1.SetToolTip(this.cbMatchEdge, resources.GetString("cbMatchEdge.ToolTip"));
            this.cbMatchEdge.UseVisualStyleBackColor = true;
            // 
            // SnapControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.cbMatchEdge);
            this.Controls.Add(this.updSnapElement);
            this.Controls.Add(this._lbSnapElement);
            this.Controls.Add(this.updSnapDistance);
            this.Controls.Add(this._lbSnapDistance);
            this.Controls.Add(this.updSnapBorder);
            this.Controls.Add(this._gbGridSnap);
            this.Controls.Add(this._lbSnapBorder);
            resources.ApplyResources(this, "$this");
            this.Name = "SnapControl";
            this._gbGridSnap.ResumeLayout(false);
            this._gbGridSnap.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.updSnapRow)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.updSnapCol)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.updSnapBorder)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.updSnapDistance)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.updSnapElement)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
