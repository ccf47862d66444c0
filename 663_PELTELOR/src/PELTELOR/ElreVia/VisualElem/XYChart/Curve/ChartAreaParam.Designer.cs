namespace PELTELOR.ElreVia.VisualElem.XYChart.Curve
{
    partial class ChartAreaParam
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label _lbPointType;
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChartAreaParam));
            this.lbLineColor = new System.Windows.Forms.Label();
            this.lbLineStyle = new System.Windows.Forms.Label();
            this.cmbLineStyle = new PELTELOR.ElreVia.Controls.Controls.IconComboBox();
            this.lbLineWidth = new System.Windows.Forms.Label();
            this.cmbLineWidth = new PELTELOR.ElreVia.Controls.Controls.IconComboBox();
            this.cmbPointType = new PELTELOR.ElreVia.Controls.Controls.IconComboBox();
            this._lbPointType = new System.Windows.Forms.Label();
            this.lbFillType = new System.Windows.Forms.Label();
            this.tt = new System.Windows.Forms.ToolTip(this.components);
            this.cbxLineColor = new System.Windows.Forms.CheckBox();
            this.cmbFillType = new System.Windows.Forms.ComboBox();
            this.styleColorLine = new PELTELOR.ElreVia.VisualElem.Trace.Common.StyleColorSelectionControl();
            this.panelColor = new System.Windows.Forms.Panel();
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
            // lbFillType
            // 
            resources.ApplyResources(this.lbFillType, "lbFillType");
            this.lbFillType.Name = "lbFillType";
            // 
            // cbxLineColor
            // 
            resources.ApplyResources(this.cbxLineColor, "cbxLineColor");
            this.cbxLineColor.Name = "cbxLineColor";
            this.tt.SetToolTip(this.cbxLineColor, resources.GetString("cbxLineColor.ToolTip"));
            this.cbxLineColor.UseVisualStyleBackColor = true;
            // 
            // cmbFillType
            // 
            this.cmbFillType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbFillType.FormattingEnabled = true;
            this.cmbFillType.Items.AddRange(new object[] {
            resources.GetString("cmbFillType.Items"),
            resources.GetString("cmbFillType.Items1"),
            resources.GetString("cmbFillType.Items2")});
            resources.ApplyResources(this.cmbFillType, "cmbFillType");
            this.cmbFillType.Name = "cmbFillType";
            this.tt.SetToolTip(this.cmbFillType, resources.GetString("cmbFillType.ToolTip"));
            // 
            // styleColorLine
            // 
            resources.ApplyResources(this.styleColorLine, "styleColorLine");
            this.styleColorLine.Name = "styleColorLine";
            this.styleColorLine.ToolTip = "";
            // 
            // panelColor
            // 
            resources.ApplyResources(this.panelColor, "panelColor");
            this.panelColor.Name = "panelColor";
            // 
            // ChartAreaParam
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.panelColor);
            this.Controls.Add(this.cmbFillType);
            this.Controls.Add(this.cbxLineColor);
            this.Controls.Add(this.lbLineStyle);
            this.Controls.Add(this.cmbLineStyle);
            this.Controls.Add(this.lbLineWidth);
            this.Controls.Add(this.cmbLineWidth);
            this.Controls.Add(this.cmbPointType);
            this.Controls.Add(this._lbPointType);
            this.Controls.Add(this.lbFillType);
            this.Controls.Add(this.styleColorLine);
            this.Controls.Add(this.lbLineColor);
            this.Name = "ChartAreaParam";
            resources.ApplyResources(this, "$this");
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        public PELTELOR.ElreVia.Controls.Controls.IconComboBox cmbLineWidth;
        public PELTELOR.ElreVia.Controls.Controls.IconComboBox cmbLineStyle;
        public PELTELOR.ElreVia.Controls.Controls.IconComboBox cmbPointType;
        public System.Windows.Forms.Label lbFillType;
        public System.Windows.Forms.Label lbLineWidth;
        public System.Windows.Forms.Label lbLineStyle;
        public System.Windows.Forms.ToolTip tt;
        public System.Windows.Forms.CheckBox cbxLineColor;
        public System.Windows.Forms.Label lbLineColor;
        public System.Windows.Forms.ComboBox cmbFillType;
        public System.Windows.Forms.Panel panelColor;
    }
}
