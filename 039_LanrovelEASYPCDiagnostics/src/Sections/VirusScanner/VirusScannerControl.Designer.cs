namespace Lanrovel.EASYPCDiagnostics.Sections.VirusScanner
{
    public partial class VirusScannerControl
    {
        private System.ComponentModel.IContainer components;

        private SectionListView listView_AVirus;

        private System.Windows.Forms.ColumnHeader columnAVirusName;

        private System.Windows.Forms.ColumnHeader columnAVirusVer;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VirusScannerControl));
            this.listView_AVirus = new SectionListView();
            this.columnAVirusName = new System.Windows.Forms.ColumnHeader();
            this.columnAVirusVer = new System.Windows.Forms.ColumnHeader();
            this.SuspendLayout();
            // 
            // listView_AVirus
            // 
            this.listView_AVirus.Columns.AddRange(new System.Windows.Forms.ColumnHeader[]
            {
                this.columnAVirusName,
                this.columnAVirusVer
            });
            resources.ApplyResources(this.listView_AVirus, "listView_AVirus");
            this.listView_AVirus.FullRowSelect = true;
            this.listView_AVirus.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.listView_AVirus.Name = "listView_AVirus";
            this.listView_AVirus.UseCompatibleStateImageBehavior = false;
            this.listView_AVirus.View = System.Windows.Forms.View.Details;
            // 
            // columnAVirusName
            // 
            resources.ApplyResources(this.columnAVirusName, "columnAVirusName");
            // 
            // columnAVirusVer
            // 
            resources.ApplyResources(this.columnAVirusVer, "columnAVirusVer");
            // 
            // VirusScannerControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.listView_AVirus);
            this.Name = "VirusScannerControl";
            this.Load += new System.EventHandler(this.VirusScannerControl_Load);
            this.ResumeLayout(false);
        }
    }
}
