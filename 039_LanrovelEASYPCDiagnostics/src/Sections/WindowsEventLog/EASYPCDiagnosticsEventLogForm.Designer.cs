namespace Lanrovel.EASYPCDiagnostics.Sections.WindowsEventLog
{
    public partial class EASYPCDiagnosticsEventLogForm
    {
        private System.ComponentModel.IContainer components;

        private System.Windows.Forms.RichTextBox richTextBoxEventLog;

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EASYPCDiagnosticsEventLogForm));
            this.richTextBoxEventLog = new System.Windows.Forms.RichTextBox();
            this.SuspendLayout();
            // 
            // richTextBoxEventLog
            // 
            resources.ApplyResources(this.richTextBoxEventLog, "richTextBoxEventLog");
            this.richTextBoxEventLog.Name = "richTextBoxEventLog";
            this.richTextBoxEventLog.ReadOnly = true;
            // 
            // EASYPCDiagnosticsEventLogForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.richTextBoxEventLog);
            this.Name = "EASYPCDiagnosticsEventLogForm";
            this.ResumeLayout(false);
        }
    }
}
