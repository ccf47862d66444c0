namespace Lanrovel.EASYPCDiagnostics.Sections.PlcDesignerTargets
{
    partial class PlcDesignerTargetsControl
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

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PlcDesignerTargetsControl));
            this.lstPlcTargets = new SectionListView();
            this.TargetName = new System.Windows.Forms.ColumnHeader();
            this.TargetId = new System.Windows.Forms.ColumnHeader();
            this.InstallationFolder = new System.Windows.Forms.ColumnHeader();
            this.RegistryKey = new System.Windows.Forms.ColumnHeader();
            this.SetupVersion = new System.Windows.Forms.ColumnHeader();
            this.Status = new System.Windows.Forms.ColumnHeader();
            this.SuspendLayout();
            // 
            // lstPlcTargets
            // 
            this.lstPlcTargets.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.TargetName,
            this.TargetId,
            this.InstallationFolder,
            this.RegistryKey,
            this.SetupVersion,
            this.Status});
            resources.ApplyResources(this.lstPlcTargets, "lstPlcTargets");
            this.lstPlcTargets.FullRowSelect = true;
            this.lstPlcTargets.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.lstPlcTargets.Name = "lstPlcTargets";
            this.lstPlcTargets.UseCompatibleStateImageBehavior = false;
            this.lstPlcTargets.View = System.Windows.Forms.View.Details;
            // 
            // TargetName
            // 
            resources.ApplyResources(this.TargetName, "TargetName");
            // 
            // TargetId
            // 
            resources.ApplyResources(this.TargetId, "TargetId");
            // 
            // InstallationFolder
            // 
            resources.ApplyResources(this.InstallationFolder, "InstallationFolder");
            // 
            // RegistryKey
            // 
            resources.ApplyResources(this.RegistryKey, "RegistryKey");
            // 
            // SetupVersion
            // 
            resources.ApplyResources(this.SetupVersion, "SetupVersion");
            // 
            // Status
            // 
            resources.ApplyResources(this.Status, "Status");
            // 
            // PlcDesignerTargetsControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.lstPlcTargets);
            this.Name = "PlcDesignerTargetsControl";
            this.ResumeLayout(false);

        }

        #endregion

        private SectionListView lstPlcTargets;
        private System.Windows.Forms.ColumnHeader TargetName;
        private System.Windows.Forms.ColumnHeader TargetId;
        private System.Windows.Forms.ColumnHeader InstallationFolder;
        private System.Windows.Forms.ColumnHeader RegistryKey;
        private System.Windows.Forms.ColumnHeader SetupVersion;
        private System.Windows.Forms.ColumnHeader Status;
    }
}
