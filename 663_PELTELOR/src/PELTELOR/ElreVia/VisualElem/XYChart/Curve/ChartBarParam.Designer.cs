namespace PELTELOR.ElreVia.VisualElem.XYChart.Curve
{
    partial class ChartBarParam
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        public PELTELOR.ElreVia.VisualElem.Trace.Common.StyleColorSelectionControl styleColorAlternate;
        private System.Windows.Forms.Label _lbAltColor;
        private System.Windows.Forms.Label _LbType;
        public System.Windows.Forms.ComboBox cmbType;
        public PELTELOR.ElreVia.VisualElem.Trace.Common.StyleColorSelectionControl styleColorMain;
        private System.Windows.Forms.Label _lbLineColor;
        public PELTELOR.ElreVia.VisualElem.Trace.Common.StyleColorSelectionControl styleColorBorder;
        private System.Windows.Forms.Label _lbBorder;
        public System.Windows.Forms.ToolTip tt;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChartBarParam));
            this._lbAltColor = new System.Windows.Forms.Label();
            this.cmbType = new System.Windows.Forms.ComboBox();
            this._LbType = new System.Windows.Forms.Label();
            this._lbLineColor = new System.Windows.Forms.Label();
            this.styleColorMain = new PELTELOR.ElreVia.VisualElem.Trace.Common.StyleColorSelectionControl();
            this.styleColorAlternate = new PELTELOR.ElreVia.VisualElem.Trace.Common.StyleColorSelectionControl();
            this.styleColorBorder = new PELTELOR.ElreVia.VisualElem.Trace.Common.StyleColorSelectionControl();
            this._lbBorder = new System.Windows.Forms.Label();
            this.tt = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            // 
            // _lbAltColor
            // 
            resources.ApplyResources(this._lbAltColor, "_lbAltColor");
            this._lbAltColor.Name = "_lbAltColor";
            // 
            // cmbType
            // 
            this.cmbType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbType.FormattingEnabled = true;
            this.cmbType.Items.AddRange(new object[] {
            resources.GetString("cmbType.Items"),
            resources.GetString("cmbType.Items1")});
            resources.ApplyResources(this.cmbType, "cmbType");
            this.cmbType.Name = "cmbType";
            this.tt.SetToolTip(this.cmbType, resources.GetString("cmbType.ToolTip"));
            // 
            // _LbType
            // 
            resources.ApplyResources(this._LbType, "_LbType");
            this._LbType.Name = "_LbType";
            // 
            // _lbLineColor
            // 
            resources.ApplyResources(this._lbLineColor, "_lbLineColor");
            this._lbLineColor.Name = "_lbLineColor";
            // 
            // styleColorMain
            // 
            resources.ApplyResources(this.styleColorMain, "styleColorMain");
            this.styleColorMain.Name = "styleColorMain";
            this.styleColorMain.ToolTip = "The main color to use";
            this.tt.SetToolTip(this.styleColorMain, resources.GetString("styleColorMain.ToolTip"));
            // 
            // styleColorAlternate
            // 
            resources.ApplyResources(this.styleColorAlternate, "styleColorAlternate");
            this.styleColorAlternate.Name = "styleColorAlternate";
            this.styleColorAlternate.ToolTip = "The alternate color to use";
            this.tt.SetToolTip(this.styleColorAlternate, resources.GetString("styleColorAlternate.ToolTip"));
            // 
            // styleColorBorder
            // 
            resources.ApplyResources(this.styleColorBorder, "styleColorBorder");
            this.styleColorBorder.Name = "styleColorBorder";
            this.styleColorBorder.ToolTip = "The border color to use around the bars";
            this.tt.SetToolTip(this.styleColorBorder, resources.GetString("styleColorBorder.ToolTip"));
            // 
            // _lbBorder
            // 
            resources.ApplyResources(this._lbBorder, "_lbBorder");
            this._lbBorder.Name = "_lbBorder";
            // 
            // ChartBarParam
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.styleColorBorder);
            this.Controls.Add(this._lbBorder);
            this.Controls.Add(this.styleColorMain);
            this.Controls.Add(this._lbLineColor);
            this.Controls.Add(this.cmbType);
            this.Controls.Add(this._LbType);
            this.Controls.Add(this.styleColorAlternate);
            this.Controls.Add(this._lbAltColor);
            this.Name = "ChartBarParam";
            resources.ApplyResources(this, "$this");
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
