namespace Lanrovel.ParameterDialogs.Devicei900.Basic.MotorFeedback
{
    partial class MotorAngleControl
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Vom Komponenten-Designer generierter Code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MotorAngleControl));
            this.labelTop = new System.Windows.Forms.Label();
            this.labelRight = new System.Windows.Forms.Label();
            this.labelLeft = new System.Windows.Forms.Label();
            this.labelBottom = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // labelTop
            // 
            resources.ApplyResources(this.labelTop, "labelTop");
            this.labelTop.Name = "labelTop";
            // 
            // labelRight
            // 
            resources.ApplyResources(this.labelRight, "labelRight");
            this.labelRight.Name = "labelRight";
            // 
            // labelLeft
            // 
            resources.ApplyResources(this.labelLeft, "labelLeft");
            this.labelLeft.Name = "labelLeft";
            // 
            // labelBottom
            // 
            resources.ApplyResources(this.labelBottom, "labelBottom");
            this.labelBottom.Name = "labelBottom";
            // 
            // MotorAngleControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.labelBottom);
            this.Controls.Add(this.labelLeft);
            this.Controls.Add(this.labelRight);
            this.Controls.Add(this.labelTop);
            this.Name = "MotorAngleControl";
            this.SizeChanged += new System.EventHandler(this.MotorAngleControl_SizeChanged);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.MotorAngleControl_Paint);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        /// <summary>
        /// Label Top.
        /// </summary>
        private System.Windows.Forms.Label labelTop;

        /// <summary>
        /// Label Right.
        /// </summary>
        private System.Windows.Forms.Label labelRight;

        /// <summary>
        /// Label Left.
        /// </summary>
        private System.Windows.Forms.Label labelLeft;

        /// <summary>
        /// Label Bottom.
        /// </summary>
        private System.Windows.Forms.Label labelBottom;
    }
}
