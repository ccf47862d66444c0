namespace Lanrovel.Oscilloscope2.Implementations.View.Views
{
    partial class SimpleRequestView
    {
        private System.ComponentModel.IContainer components;

        private System.Windows.Forms.Label MessageTextLabel;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SimpleRequestView));
            this.MessageTextLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // MessageTextLabel
            // 
            resources.ApplyResources(this.MessageTextLabel, "MessageTextLabel");
            this.MessageTextLabel.Name = "MessageTextLabel";
            // 
            // SimpleRequestView
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.MessageTextLabel);
            this.Name = "SimpleRequestView";
            this.ResumeLayout(false);
        }

        #endregion
    }
}
