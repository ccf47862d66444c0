namespace Lanrovel.Motion.Implementations.View.Views
{
    partial class PropertyView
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PropertyView));
            this.propertyBox = new Lanrovel.Motion.Gui.PropertyControl.PropertyBoxControl();
            this.SuspendLayout();
            // 
            // propertyBox
            // 
            this.propertyBox.AUnit = null;
            resources.ApplyResources(this.propertyBox, "propertyBox");
            this.propertyBox.JUnit = null;
            this.propertyBox.Name = "propertyBox";
            this.propertyBox.VUnit = null;
            this.propertyBox.XUnit = null;
            this.propertyBox.YUnit = null;
            // 
            // PropertyView
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.propertyBox);
            this.DoubleBuffered = true;
            this.Name = "PropertyView";
            this.ResumeLayout(false);

        }

        #endregion

        private Gui.PropertyControl.PropertyBoxControl propertyBox;
    }
}
