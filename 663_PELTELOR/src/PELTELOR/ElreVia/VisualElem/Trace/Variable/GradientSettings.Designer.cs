using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.VisualElem.Trace.Variable
{
    partial class GradientSetting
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GradientSetting));
            this._btnGradientEdit = new System.Windows.Forms.Button();
            this._lbColor = new System.Windows.Forms.Label();
            this._panelGradient = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            //
            // _btnGradientEdit
            //
            resources.ApplyResources(this._btnGradientEdit, "_btnGradientEdit");
            this._btnGradientEdit.Name = "_btnGradientEdit";
            this._btnGradientEdit.UseVisualStyleBackColor = true;
            //
            // _lbColor
            //
            resources.ApplyResources(this._lbColor, "_lbColor");
            this._lbColor.Name = "_lbColor";
            //
            // _panelGradient
            //
            resources.ApplyResources(this._panelGradient, "_panelGradient");
            this._panelGradient.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(64)))), ((int)(((byte)(0)))));
            this._panelGradient.Name = "_panelGradient";
            this._panelGradient.SizeChanged += new System.EventHandler(this.OnGradientPanelSizeChanged);
            //
            // GradientSetting
            //
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this._btnGradientEdit);
            this.Controls.Add(this._lbColor);
            this.Controls.Add(this._panelGradient);
            this.Name = "GradientSetting";
            resources.ApplyResources(this, "$this");
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        #region private Members
        private PELTELOR.ElreVia.PropertyView.GradientView _gradientView;
        private PELTELOR.ElreVia.PropertyView.GradientView _gradientViewDefault;
        
        private System.Windows.Forms.Button _btnGradientEdit;
        private System.Windows.Forms.Label _lbColor;
        private System.Windows.Forms.Panel _panelGradient;
        private PELTELOR.ElreVia.PropertyView.IGradientControl2 _gradientControl = APEnvironment.CreateGradientControl();
        #endregion
    }
}
