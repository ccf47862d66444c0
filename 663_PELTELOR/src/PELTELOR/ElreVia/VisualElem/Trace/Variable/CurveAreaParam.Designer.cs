using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.VisualElem.Trace.Common;
namespace PELTELOR.ElreVia.VisualElem.Trace.Variable
{
    partial class CurveAreaParam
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CurveAreaParam));
            this.labelLineStyle = new System.Windows.Forms.Label();
            this.cmbLineStyle = new IconComboBox();
            this.labelLineWidth = new System.Windows.Forms.Label();
            this.cmbLineWidth = new IconComboBox();
            this.cmbPointType = new IconComboBox();
            this._labelPointType = new System.Windows.Forms.Label();
            this._labelGraphColor = new System.Windows.Forms.Label();
            this.cmbFillType = new System.Windows.Forms.ComboBox();
            this.lbFillType = new System.Windows.Forms.Label();
            this.panelColor = new System.Windows.Forms.Panel();
            graphColorSelectionControl = new StyleColorSelectionControl();
            this.SuspendLayout();
            //
            // labelLineStyle
            //
            resources.ApplyResources(this.labelLineStyle, "labelLineStyle");
            this.labelLineStyle.Name = "labelLineStyle";
            //
            // cmbLineStyle
            //
            resources.ApplyResources(this.cmbLineStyle, "cmbLineStyle");
            this.cmbLineStyle.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cmbLineStyle.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbLineStyle.Name = "cmbLineStyle";
            //
            // labelLineWidth
            //
            resources.ApplyResources(this.labelLineWidth, "labelLineWidth");
            this.labelLineWidth.Name = "labelLineWidth";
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
            resources.GetString("cmbPointType.Items2"),
            resources.GetString("cmbPointType.Items3"),
            resources.GetString("cmbPointType.Items4")});
            this.cmbPointType.Name = "cmbPointType";
            //
            // _labelPointType
            //
            resources.ApplyResources(this._labelPointType, "_labelPointType");
            this._labelPointType.Name = "_labelPointType";
            //
            // _labelGraphColor
            //
            resources.ApplyResources(this._labelGraphColor, "_labelGraphColor");
            this._labelGraphColor.Name = "_labelGraphColor";
            //
            // cmbFillType
            //
            resources.ApplyResources(this.cmbFillType, "cmbFillType");
            this.cmbFillType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbFillType.FormattingEnabled = true;
            this.cmbFillType.Items.AddRange(new object[] {
            resources.GetString("cmbFillType.Items"),
            resources.GetString("cmbFillType.Items1"),
            resources.GetString("cmbFillType.Items2")});
            this.cmbFillType.Name = "cmbFillType";
            //
            // lbFillType
            //
            resources.ApplyResources(this.lbFillType, "lbFillType");
            this.lbFillType.Name = "lbFillType";
            //
            // panelColor
            //
            resources.ApplyResources(this.panelColor, "panelColor");
            this.panelColor.Name = "panelColor";
            //
            // graphColorSelectionControl
            //
            resources.ApplyResources(this.graphColorSelectionControl, "graphColorSelectionControl");
            this.graphColorSelectionControl.Name = "graphColorSelectionControl";
            this.graphColorSelectionControl.ToolTip = "";
            //
            // CurveAreaParam
            //
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.panelColor);
            this.Controls.Add(this.cmbFillType);
            this.Controls.Add(this.lbFillType);
            this.Controls.Add(this.graphColorSelectionControl);
            this.Controls.Add(this._labelGraphColor);
            this.Controls.Add(this.labelLineStyle);
            this.Controls.Add(this.cmbLineStyle);
            this.Controls.Add(this.labelLineWidth);
            this.Controls.Add(this.cmbLineWidth);
            this.Controls.Add(this.cmbPointType);
            this.Controls.Add(this._labelPointType);
            this.Name = "CurveAreaParam";
            resources.ApplyResources(this, "$this");
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        public System.Windows.Forms.Label labelLineStyle;
        public IconComboBox cmbLineStyle;
        public System.Windows.Forms.Label labelLineWidth;
        public IconComboBox cmbLineWidth;
        public IconComboBox cmbPointType;
        private System.Windows.Forms.Label _labelPointType;
        public StyleColorSelectionControl graphColorSelectionControl;
        private System.Windows.Forms.Label _labelGraphColor;
        public System.Windows.Forms.ComboBox cmbFillType;
        public System.Windows.Forms.Label lbFillType;
        public System.Windows.Forms.Panel panelColor;
    }
}
