namespace Lanrovel.EASYPCDiagnostics.Sections.PlcLibraries
{
    partial class PlcLibrariesControl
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PlcLibrariesControl));
            this.lvTargetLibraries = new SectionListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
            this.searchTextBoxLibraryNames = new Lanrovel.GuiToolbox.EditControls.Search.SearchTextBox();
            this.SuspendLayout();
            // 
            // lvTargetLibraries
            // 
            resources.ApplyResources(this.lvTargetLibraries, "lvTargetLibraries");
            this.lvTargetLibraries.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader3});
            this.lvTargetLibraries.FullRowSelect = true;
            this.lvTargetLibraries.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.lvTargetLibraries.Name = "lvTargetLibraries";
            this.lvTargetLibraries.UseCompatibleStateImageBehavior = false;
            this.lvTargetLibraries.View = System.Windows.Forms.View.Details;
            // 
            // columnHeader1
            // 
            resources.ApplyResources(this.columnHeader1, "columnHeader1");
            // 
            // columnHeader3
            // 
            resources.ApplyResources(this.columnHeader3, "columnHeader3");
            // 
            // searchTextBoxLibraryNames
            // 
            resources.ApplyResources(this.searchTextBoxLibraryNames, "searchTextBoxLibraryNames");
            this.searchTextBoxLibraryNames.Name = "searchTextBoxLibraryNames";
            this.searchTextBoxLibraryNames.SearchTextChanged += new System.EventHandler(this.searchTextBoxLibraryNames_SearchTextChanged);
            // 
            // PlcLibrariesControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.searchTextBoxLibraryNames);
            this.Controls.Add(this.lvTargetLibraries);
            this.Name = "PlcLibrariesControl";
            this.ResumeLayout(false);

        }

        #endregion

        private SectionListView lvTargetLibraries;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ColumnHeader columnHeader3;
        private Lanrovel.GuiToolbox.EditControls.Search.SearchTextBox searchTextBoxLibraryNames;
    }
}
