using PELTELOR.ElreVia.VisualElem.Trace.Common;
using PELTELOR.ElreVia.Controls.Controls;
namespace PELTELOR.ElreVia.VisualElem.Trace.Variable
{
    partial class CurveLineParam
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
            if(disposing && (components != null))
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
        	System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CurveLineParam));
        	this.labelLineStyle = new System.Windows.Forms.Label();
        	this.cmbLineStyle = new IconComboBox();
        	this.labelLineWidth = new System.Windows.Forms.Label();
        	this.cmbLineWidth = new IconComboBox();
        	this.graphColorSelectionControl = new PELTELOR.ElreVia.VisualElem.Trace.Common.StyleColorSelectionControl();
        	this.cmbPointType = new IconComboBox();
        	this._labelPointType = new System.Windows.Forms.Label();
        	this.cmbLineType = new IconComboBox() ;
        	this._labelGraphType = new System.Windows.Forms.Label() ;
        	this._labelGraphColor = new System.Windows.Forms.Label();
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
        	// graphColorSelectionControl
        	// 
        	resources.ApplyResources(this.graphColorSelectionControl, "graphColorSelectionControl");
        	this.graphColorSelectionControl.Name = "graphColorSelectionControl";
        	this.graphColorSelectionControl.ToolTip = "";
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
        	// cmbLineType
        	// 
        	resources.ApplyResources(this.cmbLineType, "cmbLineType");
        	this.cmbLineType.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
        	this.cmbLineType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        	this.cmbLineType.Name = "cmbLineType";
        	// 
        	// _labelGraphType
        	//
        	resources.ApplyResources(this._labelGraphType, "_labelGraphType");
        	this._labelGraphType.Name = "_labelGraphType" ;
        	//
        	// _labelGraphColor
        	resources.ApplyResources(this._labelGraphColor, "_labelGraphColor");
        	this._labelGraphColor.Name = "_labelGraphColor";
        	// 
        	// CurveLineParam
        	// 
        	this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
        	this.Controls.Add(this.labelLineStyle);
        	this.Controls.Add(this.cmbLineStyle);
        	this.Controls.Add(this.labelLineWidth);
        	this.Controls.Add(this.cmbLineWidth);
        	this.Controls.Add(this.graphColorSelectionControl);
        	this.Controls.Add(this.cmbPointType);
        	this.Controls.Add(this._labelPointType);
        	this.Controls.Add(this.cmbLineType);
        	this.Controls.Add(this._labelGraphType);
        	this.Controls.Add(this._labelGraphColor);
        	this.Name = "CurveLineParam";
        	resources.ApplyResources(this, "$this");
        	this.ResumeLayout(false);
        	this.PerformLayout();
        }
        #endregion

        private System.Windows.Forms.Label _labelPointType;
        private System.Windows.Forms.Label _labelGraphType;
        private System.Windows.Forms.Label _labelGraphColor;
        public StyleColorSelectionControl graphColorSelectionControl;
        public IconComboBox cmbLineType;
        public IconComboBox cmbLineWidth;
        public System.Windows.Forms.Label labelLineWidth;
        public System.Windows.Forms.Label labelLineStyle;
        public IconComboBox cmbLineStyle;
        public IconComboBox cmbPointType;
    }
}
