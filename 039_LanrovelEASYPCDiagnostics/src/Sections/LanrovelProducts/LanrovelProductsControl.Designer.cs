namespace Lanrovel.EASYPCDiagnostics.Sections.LanrovelProducts
{
    partial class LanrovelProductsControl
    {
        /// <summary> 
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Komponenten-Designer generierter Code

        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LanrovelProductsControl));
            this.tabControlLanrovelProducts = new System.Windows.Forms.TabControl();
            this.tabPageLanrovelProductsProducts = new System.Windows.Forms.TabPage();
            this.listViewProducts = new Lanrovel.EASYPCDiagnostics.Sections.SectionListView();
            this.columnName = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.columnVersion = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.columnServicePack = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.columnFolder = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.columnInstallDates = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.columnAddOn = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.columnSignature = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.tabPageLanrovelAddOns = new System.Windows.Forms.TabPage();
            this.listViewAddOns = new Lanrovel.EASYPCDiagnostics.Sections.SectionListView();
            this.columnHeaderKey = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.columnHeaderInstallDate = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.columnHeaderVersion = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.tabPageLanrovelProductsBinaries = new System.Windows.Forms.TabPage();
            this.searchTextBoxFileName = new Lanrovel.GuiToolbox.EditControls.Search.SearchTextBox();
            this.listViewBinaries = new Lanrovel.EASYPCDiagnostics.Sections.SectionListView();
            this.columnFName = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.columnVer = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.columnCompany = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.tabPageSetupBundles = new System.Windows.Forms.TabPage();
            this.listViewSetupBundles = new Lanrovel.EASYPCDiagnostics.Sections.SectionListView();
            this.columnHeader1 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.columnHeader2 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.columnHeader3 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.tabControlLanrovelProducts.SuspendLayout();
            this.tabPageLanrovelProductsProducts.SuspendLayout();
            this.tabPageLanrovelAddOns.SuspendLayout();
            this.tabPageLanrovelProductsBinaries.SuspendLayout();
            this.tabPageSetupBundles.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControlLanrovelProducts
            // 
            this.tabControlLanrovelProducts.Controls.Add(this.tabPageLanrovelProductsProducts);
            this.tabControlLanrovelProducts.Controls.Add(this.tabPageSetupBundles);
            this.tabControlLanrovelProducts.Controls.Add(this.tabPageLanrovelAddOns);
            this.tabControlLanrovelProducts.Controls.Add(this.tabPageLanrovelProductsBinaries);
            resources.ApplyResources(this.tabControlLanrovelProducts, "tabControlLanrovelProducts");
            this.tabControlLanrovelProducts.Name = "tabControlLanrovelProducts";
            this.tabControlLanrovelProducts.SelectedIndex = 0;
            // 
            // tabPageLanrovelProductsProducts
            // 
            this.tabPageLanrovelProductsProducts.Controls.Add(this.listViewProducts);
            resources.ApplyResources(this.tabPageLanrovelProductsProducts, "tabPageLanrovelProductsProducts");
            this.tabPageLanrovelProductsProducts.Name = "tabPageLanrovelProductsProducts";
            this.tabPageLanrovelProductsProducts.UseVisualStyleBackColor = true;
            // 
            // listViewProducts
            // 
            this.listViewProducts.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnName,
            this.columnVersion,
            this.columnServicePack,
            this.columnFolder,
            this.columnInstallDates,
            this.columnAddOn,
            this.columnSignature});
            resources.ApplyResources(this.listViewProducts, "listViewProducts");
            this.listViewProducts.FullRowSelect = true;
            this.listViewProducts.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.listViewProducts.HideSelection = false;
            this.listViewProducts.Name = "listViewProducts";
            this.listViewProducts.UseCompatibleStateImageBehavior = false;
            this.listViewProducts.View = System.Windows.Forms.View.Details;
            // 
            // columnName
            // 
            resources.ApplyResources(this.columnName, "columnName");
            // 
            // columnVersion
            // 
            resources.ApplyResources(this.columnVersion, "columnVersion");
            // 
            // columnServicePack
            // 
            resources.ApplyResources(this.columnServicePack, "columnServicePack");
            // 
            // columnFolder
            // 
            resources.ApplyResources(this.columnFolder, "columnFolder");
            // 
            // columnInstallDates
            // 
            resources.ApplyResources(this.columnInstallDates, "columnInstallDates");
            // 
            // columnAddOn
            // 
            resources.ApplyResources(this.columnAddOn, "columnAddOn");
            // 
            // columnSignature
            // 
            resources.ApplyResources(this.columnSignature, "columnSignature");
            // 
            // tabPageLanrovelAddOns
            // 
            this.tabPageLanrovelAddOns.Controls.Add(this.listViewAddOns);
            resources.ApplyResources(this.tabPageLanrovelAddOns, "tabPageLanrovelAddOns");
            this.tabPageLanrovelAddOns.Name = "tabPageLanrovelAddOns";
            this.tabPageLanrovelAddOns.UseVisualStyleBackColor = true;
            // 
            // listViewAddOns
            // 
            this.listViewAddOns.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderKey,
            this.columnHeaderInstallDate,
            this.columnHeaderVersion});
            resources.ApplyResources(this.listViewAddOns, "listViewAddOns");
            this.listViewAddOns.HideSelection = false;
            this.listViewAddOns.Name = "listViewAddOns";
            this.listViewAddOns.UseCompatibleStateImageBehavior = false;
            this.listViewAddOns.View = System.Windows.Forms.View.Details;
            // 
            // columnHeaderKey
            // 
            resources.ApplyResources(this.columnHeaderKey, "columnHeaderKey");
            // 
            // columnHeaderInstallDate
            // 
            resources.ApplyResources(this.columnHeaderInstallDate, "columnHeaderInstallDate");
            // 
            // columnHeaderVersion
            // 
            resources.ApplyResources(this.columnHeaderVersion, "columnHeaderVersion");
            // 
            // tabPageLanrovelProductsBinaries
            // 
            this.tabPageLanrovelProductsBinaries.Controls.Add(this.searchTextBoxFileName);
            this.tabPageLanrovelProductsBinaries.Controls.Add(this.listViewBinaries);
            resources.ApplyResources(this.tabPageLanrovelProductsBinaries, "tabPageLanrovelProductsBinaries");
            this.tabPageLanrovelProductsBinaries.Name = "tabPageLanrovelProductsBinaries";
            this.tabPageLanrovelProductsBinaries.UseVisualStyleBackColor = true;
            // 
            // searchTextBoxFileName
            // 
            resources.ApplyResources(this.searchTextBoxFileName, "searchTextBoxFileName");
            this.searchTextBoxFileName.Name = "searchTextBoxFileName";
            this.searchTextBoxFileName.SearchTextBackColor = System.Drawing.SystemColors.Window;
            this.searchTextBoxFileName.SearchTextChanged += new System.EventHandler(this.searchTextBoxFileName_SearchTextChanged);
            // 
            // listViewBinaries
            // 
            resources.ApplyResources(this.listViewBinaries, "listViewBinaries");
            this.listViewBinaries.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnFName,
            this.columnVer,
            this.columnCompany});
            this.listViewBinaries.FullRowSelect = true;
            this.listViewBinaries.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.listViewBinaries.HideSelection = false;
            this.listViewBinaries.Name = "listViewBinaries";
            this.listViewBinaries.UseCompatibleStateImageBehavior = false;
            this.listViewBinaries.View = System.Windows.Forms.View.Details;
            // 
            // columnFName
            // 
            resources.ApplyResources(this.columnFName, "columnFName");
            // 
            // columnVer
            // 
            resources.ApplyResources(this.columnVer, "columnVer");
            // 
            // columnCompany
            // 
            resources.ApplyResources(this.columnCompany, "columnCompany");
            // 
            // tabPageSetupBundles
            // 
            this.tabPageSetupBundles.Controls.Add(this.listViewSetupBundles);
            resources.ApplyResources(this.tabPageSetupBundles, "tabPageSetupBundles");
            this.tabPageSetupBundles.Name = "tabPageSetupBundles";
            this.tabPageSetupBundles.UseVisualStyleBackColor = true;
            // 
            // listViewSetupBundles
            // 
            this.listViewSetupBundles.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2,
            this.columnHeader3});
            resources.ApplyResources(this.listViewSetupBundles, "listViewSetupBundles");
            this.listViewSetupBundles.HideSelection = false;
            this.listViewSetupBundles.Name = "listViewSetupBundles";
            this.listViewSetupBundles.UseCompatibleStateImageBehavior = false;
            this.listViewSetupBundles.View = System.Windows.Forms.View.Details;
            // 
            // columnHeader1
            // 
            resources.ApplyResources(this.columnHeader1, "columnHeader1");
            // 
            // columnHeader2
            // 
            resources.ApplyResources(this.columnHeader2, "columnHeader2");
            // 
            // columnHeader3
            // 
            resources.ApplyResources(this.columnHeader3, "columnHeader3");
            // 
            // LanrovelProductsControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.tabControlLanrovelProducts);
            this.Name = "LanrovelProductsControl";
            this.Load += new System.EventHandler(this.LanrovelProductsControl_Load);
            this.tabControlLanrovelProducts.ResumeLayout(false);
            this.tabPageLanrovelProductsProducts.ResumeLayout(false);
            this.tabPageLanrovelAddOns.ResumeLayout(false);
            this.tabPageLanrovelProductsBinaries.ResumeLayout(false);
            this.tabPageSetupBundles.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TabControl tabControlLanrovelProducts;
        private System.Windows.Forms.TabPage tabPageLanrovelProductsProducts;
        private SectionListView listViewProducts;
        private System.Windows.Forms.ColumnHeader columnName;
        private System.Windows.Forms.ColumnHeader columnVersion;
        private System.Windows.Forms.ColumnHeader columnServicePack;
        private System.Windows.Forms.ColumnHeader columnFolder;
        private System.Windows.Forms.ColumnHeader columnInstallDates;
        private System.Windows.Forms.ColumnHeader columnAddOn;
        private System.Windows.Forms.ColumnHeader columnSignature;
        private System.Windows.Forms.TabPage tabPageLanrovelProductsBinaries;
        private SectionListView listViewBinaries;
        private System.Windows.Forms.ColumnHeader columnFName;
        private System.Windows.Forms.ColumnHeader columnVer;
        private System.Windows.Forms.ColumnHeader columnCompany;
        private Lanrovel.GuiToolbox.EditControls.Search.SearchTextBox searchTextBoxFileName;
        private System.Windows.Forms.TabPage tabPageLanrovelAddOns;
        private SectionListView listViewAddOns;
        private System.Windows.Forms.ColumnHeader columnHeaderKey;
        private System.Windows.Forms.ColumnHeader columnHeaderInstallDate;
        private System.Windows.Forms.ColumnHeader columnHeaderVersion;
        private System.Windows.Forms.TabPage tabPageSetupBundles;
        private SectionListView listViewSetupBundles;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.ColumnHeader columnHeader3;
    }
}
