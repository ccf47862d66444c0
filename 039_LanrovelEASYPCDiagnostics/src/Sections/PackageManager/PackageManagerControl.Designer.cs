namespace Lanrovel.EASYPCDiagnostics.Sections.PackageManager
{
    partial class PackageManagerControl
    {
        private System.ComponentModel.IContainer components;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PackageManagerControl));
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPageInformation = new System.Windows.Forms.TabPage();
            this.tabPagePackageAttributes = new System.Windows.Forms.TabPage();
            this.listBoxPackageAttributesFiles = new System.Windows.Forms.ListBox();
            this.textBoxPackageAttributes = new System.Windows.Forms.TextBox();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.listViewPackageManager = new SectionListView();
            this.Server = new System.Windows.Forms.ColumnHeader();
            this.TimeStamp = new System.Windows.Forms.ColumnHeader();
            this.CheckSum = new System.Windows.Forms.ColumnHeader();
            this.tabControl1.SuspendLayout();
            this.tabPageInformation.SuspendLayout();
            this.tabPagePackageAttributes.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabPageInformation);
            this.tabControl1.Controls.Add(this.tabPagePackageAttributes);
            resources.ApplyResources(this.tabControl1, "tabControl1");
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            // 
            // tabPageInformation
            // 
            this.tabPageInformation.Controls.Add(this.listViewPackageManager);
            resources.ApplyResources(this.tabPageInformation, "tabPageInformation");
            this.tabPageInformation.Name = "tabPageInformation";
            this.tabPageInformation.UseVisualStyleBackColor = true;
            // 
            // tabPagePackageAttributes
            // 
            this.tabPagePackageAttributes.Controls.Add(this.textBoxPackageAttributes);
            this.tabPagePackageAttributes.Controls.Add(this.listBoxPackageAttributesFiles);
            resources.ApplyResources(this.tabPagePackageAttributes, "tabPagePackageAttributes");
            this.tabPagePackageAttributes.Name = "tabPagePackageAttributes";
            this.tabPagePackageAttributes.UseVisualStyleBackColor = true;
            // 
            // listBoxPackageAttributesFiles
            // 
            resources.ApplyResources(this.listBoxPackageAttributesFiles, "listBoxPackageAttributesFiles");
            this.listBoxPackageAttributesFiles.FormattingEnabled = true;
            this.listBoxPackageAttributesFiles.Name = "listBoxPackageAttributesFiles";
            this.listBoxPackageAttributesFiles.SelectedIndexChanged += new System.EventHandler(this.listBoxPackageAttributesFiles_SelectedIndexChanged);
            // 
            // textBoxPackageAttributes
            // 
            resources.ApplyResources(this.textBoxPackageAttributes, "textBoxPackageAttributes");
            this.textBoxPackageAttributes.Name = "textBoxPackageAttributes";
            this.textBoxPackageAttributes.ReadOnly = true;
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            resources.ApplyResources(this.contextMenuStrip1, "contextMenuStrip1");
            // 
            // listViewPackageManager
            // 
            this.listViewPackageManager.BackColor = System.Drawing.Color.White;
            this.listViewPackageManager.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.Server,
            this.TimeStamp,
            this.CheckSum});
            resources.ApplyResources(this.listViewPackageManager, "listViewPackageManager");
            this.listViewPackageManager.FullRowSelect = true;
            this.listViewPackageManager.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.listViewPackageManager.Name = "listViewPackageManager";
            this.listViewPackageManager.UseCompatibleStateImageBehavior = false;
            this.listViewPackageManager.View = System.Windows.Forms.View.Details;
            // 
            // Server
            // 
            resources.ApplyResources(this.Server, "Server");
            // 
            // TimeStamp
            // 
            resources.ApplyResources(this.TimeStamp, "TimeStamp");
            // 
            // CheckSum
            // 
            resources.ApplyResources(this.CheckSum, "CheckSum");
            // 
            // PackageManagerControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.tabControl1);
            this.Name = "PackageManagerControl";
            resources.ApplyResources(this, "$this");
            this.Load += new System.EventHandler(this.PackageManagerControl_Load);
            this.tabControl1.ResumeLayout(false);
            this.tabPageInformation.ResumeLayout(false);
            this.tabPagePackageAttributes.ResumeLayout(false);
            this.tabPagePackageAttributes.PerformLayout();
            this.ResumeLayout(false);
        }

        private SectionListView listViewPackageManager;
        private System.Windows.Forms.ColumnHeader Server;
        private System.Windows.Forms.ColumnHeader TimeStamp;
        private System.Windows.Forms.ColumnHeader CheckSum;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabPageInformation;
        private System.Windows.Forms.TabPage tabPagePackageAttributes;
        private System.Windows.Forms.TextBox textBoxPackageAttributes;
        private System.Windows.Forms.ListBox listBoxPackageAttributesFiles;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
    }
}
