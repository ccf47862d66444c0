namespace Lanrovel.Motion.Gui.PropertyControl.Properties
{
    partial class CoefficientControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Defines the lblCoefficient
        /// </summary>
        private System.Windows.Forms.Label lblCoefficient;

        /// <summary>
        /// Defines the txtBox
        /// </summary>
        private System.Windows.Forms.TextBox txtBox;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CoefficientControl));
            this.lblCoefficient = new System.Windows.Forms.Label();
            this.txtBox = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // lblCoefficient
            // 
            resources.ApplyResources(this.lblCoefficient, "lblCoefficient");
            this.lblCoefficient.Name = "lblCoefficient";
            // 
            // txtBox
            // 
            resources.ApplyResources(this.txtBox, "txtBox");
            this.txtBox.Name = "txtBox";
            // 
            // CoefficientControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.txtBox);
            this.Controls.Add(this.lblCoefficient);
            this.Name = "CoefficientControl";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
