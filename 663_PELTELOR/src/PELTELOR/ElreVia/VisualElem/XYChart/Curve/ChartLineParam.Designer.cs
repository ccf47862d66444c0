namespace PELTELOR.ElreVia.VisualElem.XYChart.Curve
{
    partial class ChartLineParam
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label _lbPointType;
        public PELTELOR.ElreVia.Controls.Controls.IconComboBox cmbLineType;
        public PELTELOR.ElreVia.VisualElem.Trace.Common.StyleColorSelectionControl styleColorLine;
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChartLineParam));
            this.lbLineColor = new System.Windows.Forms.Label();
            this.lbLineStyle = new System.Windows.Forms.Label();
            this.cmbLineStyle = new PELTELOR.ElreVia.Controls.Controls.IconComboBox();
            this.lbLineWidth = new System.Windows.Forms.Label();
            this.cmbLineWidth = new PELTELOR.ElreVia.Controls.Controls.IconComboBox();
            this.cmbPointType = new PELTELOR.ElreVia.Controls.Controls.IconComboBox();
            this._lbPointType = new System.Windows.Forms.Label();
            this.cmbLineType = new PELTELOR.ElreVia.Controls.Controls.IconComboBox();
            this.lbLineType = new System.Windows.Forms.Label();
            this.tt = new System.Windows.Forms.ToolTip(this.components);
            this.cbxLineColor = new System.Windows.Forms.CheckBox();
            this.styleColorLine = new PELTELOR.ElreVia.VisualElem.Trace.Common.StyleColorSelectionControl();
            this.SuspendLayout();
            // 
            // lbLineColor
            // 
            resources.ApplyResources(this.lbLineColor, "lbLineColor");
            this.lbLineColor.Name = "lbLineColor";
            // 
            // lbLineStyle
            // 
            resources.ApplyResources(this.lbLineStyle, "lbLineStyle");
            this.lbLineStyle.Name = "lbLineStyle";
            // 
            // cmbLineStyle
            // 
            resources.ApplyResources(this.cmbLineStyle, "cmbLineStyle");
            this.cmbLineStyle.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cmbLineStyle.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbLineStyle.Name = "cmbLineStyle";
            // 
            // lbLineWidth
            // 
            resources.ApplyResources(this.lbLineWidth, "lbLineWidth");
            this.lbLineWidth.Name = "lbLineWidth";
            // 
            // cmbLineWidth
            // 
            resources.ApplyResources(this.cmbLineWidth, "cmbLineWidth");
            this.cmbLineWidth.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cmbLineWidth.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbLineWidth.Name = "cmbLineWidth";
            // 
            // cmbPointType
            // 
            resources.ApplyResources(this.cmbPointType, "cmbPointType");
            this.cmbPointType.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cmbPointType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbPointType.Items.AddRange(new object[] {
            resources.GetString("cmbPointType.Items"),
            resources.GetString("cmbPointType.Items1"),
            resources.GetString("cmbPointType.Items2")});
            this.cmbPointType.Name = "cmbPointType";
            this.tt.SetToolTip(this.cmbPointType, resources.GetString("cmbPointType.ToolTip"));
            // 
            // _lbPointType
            // 
            resources.ApplyResources(this._lbPointType, "_lbPointType");
            this._lbPointType.Name = "_lbPointType";
            // 
            // cmbLineType
            // 
            resources.ApplyResources(this.cmbLineType, "cmbLineType");
            this.cmbLineType.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cmbLineType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbLineType.Items.AddRange(new object[] {
            resources.GetString("cmbLineType.Items"),
            resources.GetString("cmbLineType.Items1"),
            resources.GetString("cmbLineType.Items2"),
            resources.GetString("cmbLineType.Items3")});
            this.cmbLineType.Name = "cmbLineType";
            this.tt.SetToolTip(this.cmbLineType, resources.GetString("cmbLineType.ToolTip"));
            // 
            // lbLineType
            // 
            resources.ApplyResources(this.lbLineType, "lbLineType");
            this.lbLineType.Name = "lbLineType";
            // 
            // cbxLineColor
            // 
            resources.ApplyResources(this.cbxLineColor, "cbxLineColor");
            this.cbxLineColor.Name = "cbxLineColor";
            this.tt.SetToolTip(this.cbxLineColor, resources.GetString("cbxLineColor.ToolTip"));
            this.cbxLineColor.UseVisualStyleBackColor = true;
            // 
            // styleColorLine
            // 
            resources.ApplyResources(this.styleColorLine, "styleColorLine");
            this.styleColorLine.Name = "styleColorLine";
            this.styleColorLine.ToolTip = "";
            // 
            // ChartLineParam
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.cbxLineColor);
            this.Controls.Add(this.lbLineStyle);
            this.Controls.Add(this.cmbLineStyle);
            this.Controls.Add(this.lbLineWidth);
            this.Controls.Add(this.cmbLineWidth);
            this.Controls.Add(this.cmbPointType);
            this.Controls.Add(this._lbPointType);
            this.Controls.Add(this.cmbLineType);
            this.Controls.Add(this.lbLineType);
            this.Controls.Add(this.styleColorLine);
            this.Controls.Add(this.lbLineColor);
            this.Name = "ChartLineParam";
            resources.ApplyResources(this, "$this");
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        public PELTELOR.ElreVia.Controls.Controls.IconComboBox cmbLineWidth;
        public PELTELOR.ElreVia.Controls.Controls.IconComboBox cmbLineStyle;
        public PELTELOR.ElreVia.Controls.Controls.IconComboBox cmbPointType;
        public System.Windows.Forms.Label lbLineType;
        public System.Windows.Forms.Label lbLineWidth;
        public System.Windows.Forms.Label lbLineStyle;
        public System.Windows.Forms.ToolTip tt;
        public System.Windows.Forms.CheckBox cbxLineColor;
        public System.Windows.Forms.Label lbLineColor;
    }
}
