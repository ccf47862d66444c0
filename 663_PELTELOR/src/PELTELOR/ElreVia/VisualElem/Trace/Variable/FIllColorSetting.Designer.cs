using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.VisualElem.Trace.Common;
namespace PELTELOR.ElreVia.VisualElem.Trace.Variable
{
    partial class FIllColorSetting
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FIllColorSetting));
            this.colorAlphaControl = new ColorAlphaControl();
            this.styleColorSelectionControl = new StyleColorSelectionControl();
            this.lbColor = new System.Windows.Forms.Label();
            this._lbTransparency = new System.Windows.Forms.Label();
            this.tt = new System.Windows.Forms.ToolTip(this.components);
            this.cbxColor = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            //
            // colorAlphaControl
            //
            resources.ApplyResources(this.colorAlphaControl, "colorAlphaControl");
            this.colorAlphaControl.Name = "colorAlphaControl";
            this.tt.SetToolTip(this.colorAlphaControl, resources.GetString("colorAlphaControl.ToolTip"));
            this.colorAlphaControl.SizeChanged += new System.EventHandler(this.OnColorAlphaSizeChanged);
            //
            // styleColorSelectionControl
            //
            resources.ApplyResources(this.styleColorSelectionControl, "styleColorSelectionControl");
            this.styleColorSelectionControl.Name = "styleColorSelectionControl";
            this.styleColorSelectionControl.ToolTip = "Color to use";
            this.tt.SetToolTip(this.styleColorSelectionControl, resources.GetString("styleColorSelectionControl.ToolTip"));
            //
            // lbColor
            //
            resources.ApplyResources(this.lbColor, "lbColor");
            this.lbColor.Name = "lbColor";
            //
            // _lbTransparency
            //
            resources.ApplyResources(this._lbTransparency, "_lbTransparency");
            this._lbTransparency.Name = "_lbTransparency";
            //
            // cbxColor
            //
            resources.ApplyResources(this.cbxColor, "cbxColor");
            this.cbxColor.Name = "cbxColor";
            this.tt.SetToolTip(this.cbxColor, resources.GetString("cbxColor.ToolTip"));
            this.cbxColor.UseVisualStyleBackColor = true;
            //
            // FIllColorSetting
            //
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.colorAlphaControl);
            this.Controls.Add(this.styleColorSelectionControl);
            this.Controls.Add(this.lbColor);
            this.Controls.Add(this._lbTransparency);
            this.Controls.Add(this.cbxColor);
            this.Name = "FIllColorSetting";
            resources.ApplyResources(this, "$this");
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        public ColorAlphaControl colorAlphaControl;
        public System.Windows.Forms.ToolTip tt;
        public StyleColorSelectionControl styleColorSelectionControl;
        public System.Windows.Forms.Label lbColor;
        private System.Windows.Forms.Label _lbTransparency;
        public System.Windows.Forms.CheckBox cbxColor;
    }
}
