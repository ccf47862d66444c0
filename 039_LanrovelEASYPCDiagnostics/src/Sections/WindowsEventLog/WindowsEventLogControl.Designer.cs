namespace Lanrovel.EASYPCDiagnostics.Sections.WindowsEventLog
{
    public partial class WindowsEventLogControl
    {
        private System.ComponentModel.IContainer components;

        private SectionListView listviewEventLog;

        private System.Windows.Forms.ColumnHeader columnEventIndex;

        private System.Windows.Forms.ColumnHeader columnEventTimeGenerated;

        private System.Windows.Forms.ColumnHeader columnEventSource;

        private System.Windows.Forms.ColumnHeader columnEventMessage;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WindowsEventLogControl));
            this.listviewEventLog = new SectionListView();
            this.columnEventIndex = new System.Windows.Forms.ColumnHeader();
            this.columnEventTimeGenerated = new System.Windows.Forms.ColumnHeader();
            this.columnEventSource = new System.Windows.Forms.ColumnHeader();
            this.columnEventMessage = new System.Windows.Forms.ColumnHeader();
            this.SuspendLayout();
            // 
            // listviewEventLog
            // 
            this.listviewEventLog.Columns.AddRange(new System.Windows.Forms.ColumnHeader[]
            {
                this.columnEventIndex,
                this.columnEventTimeGenerated,
                this.columnEventSource,
                this.columnEventMessage
            });
            resources.ApplyResources(this.listviewEventLog, "listviewEventLog");
            this.listviewEventLog.FullRowSelect = true;
            this.listviewEventLog.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.listviewEventLog.HideSelection = false;
            this.listviewEventLog.Name = "listviewEventLog";
            this.listviewEventLog.UseCompatibleStateImageBehavior = false;
            this.listviewEventLog.View = System.Windows.Forms.View.Details;
            this.listviewEventLog.MouseClick += new System.Windows.Forms.MouseEventHandler(this.listviewEventLog_MouseClick);
            this.listviewEventLog.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.listviewEventLog_MouseDoubleClick);
            // 
            // columnEventIndex
            // 
            resources.ApplyResources(this.columnEventIndex, "columnEventIndex");
            // 
            // columnEventTimeGenerated
            // 
            resources.ApplyResources(this.columnEventTimeGenerated, "columnEventTimeGenerated");
            // 
            // columnEventSource
            // 
            resources.ApplyResources(this.columnEventSource, "columnEventSource");
            // 
            // columnEventMessage
            // 
            resources.ApplyResources(this.columnEventMessage, "columnEventMessage");
            // 
            // WindowsEventLogControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.listviewEventLog);
            this.Name = "WindowsEventLogControl";
            resources.ApplyResources(this, "$this");
            this.Load += new System.EventHandler(this.WindowsEventLogControl_Load);
            this.ResumeLayout(false);
        }
    }
}
