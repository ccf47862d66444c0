/*
 * Lists catalogs in a details view, one group per Engineer release label, filtered by the search
 * box. The section-based constructor takes the section's CatalogList once and fills the view.
 * Every change of the search text clears the view and rebuilds it from that stored collection.
 */
using System;
using Lanrovel.EASYPCDiagnostics.Properties;
using Lanrovel.EASYPCDiagnostics.HelperClasses;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Forms;


namespace Lanrovel.EASYPCDiagnostics.Sections.EngineerCatalogs
{
    public class EngineerCatalogsControl : UserControl
    {
        private readonly ReadOnlyCollection<Catalogs> catalogsList;

        /// <summary>
        /// Chains to the parameterless constructor first so the designer-created controls exist
        /// before the list is filled.
        /// </summary>
        public EngineerCatalogsControl(EngineerCatalogsSection currentUserSection)
            : this()
        {
            catalogsList = currentUserSection.CatalogList;
            UpdateCatalogsList();
        }
        /// <summary>
        /// When this constructor is used on its own, the collection stays null and the view stays
        /// empty.
        /// </summary>
        public EngineerCatalogsControl()
        {
            InitializeComponent();
        }

        void UpdateCatalogsList()
        {
            try
            {
                listViewCatalogs.SuspendLayout();
                listViewCatalogs.Items.Clear();
                listViewCatalogs.Groups.Clear();

                // Returning here still runs the finally block, so layout is resumed even when
                // there is nothing to show.
                if (catalogsList == null || catalogsList.Count < 1)
                {
                    return;
                }

                foreach (Catalogs catalog in catalogsList)
                {
                    if (catalog.ListCatalog != null)
                    {
                        // A group is added for every release even when the search text hides all
                        // of its catalogs, so empty groups can remain.
                        var group = new ListViewGroup(catalog.EngineerRelease);
                        listViewCatalogs.Groups.Add(group);

                        foreach (Catalog item in catalog.ListCatalog)
                        {
                            // An empty search shows every catalog. Otherwise the name must contain
                            // the search text, ignoring case; for example "eel" matches "Steel".
                            if (string.IsNullOrEmpty(searchTextBoxCatalogName.SearchText) || item.Name.IndexOf(searchTextBoxCatalogName.SearchText, StringComparison.OrdinalIgnoreCase) >= 0)
                            {
                                var listItem = new ListViewItem(item.Name, group);

                                listItem.SubItems.Add(item.Version);
                                listItem.SubItems.Add(item.InstallationFolder);
                                listItem.SubItems.Add(item.Status);

                                listItem.ForeColor = System.Drawing.Color.Black;
                                // Catalogs whose CatalogStatus converts to false are drawn red;
                                // all others stay black.
                                if (!Convert.ToBoolean(item.CatalogStatus, System.Globalization.CultureInfo.InvariantCulture))
                                {
                                    listItem.ForeColor = System.Drawing.Color.Red;
                                }
                                listViewCatalogs.Items.Add(listItem);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception stops the filling partway. Rows already added stay in the view, and
                // the message is logged.
                EasyPCDiagnosticsLogger.Log(ex.Message, EasyPCDiagnosticsLogType.Error);
            }
            finally
            {
                listViewCatalogs.ResumeLayout(true);
            }
        }

        private void searchTextBoxCatalogName_SearchTextChanged(object sender, EventArgs e)
        {
            UpdateCatalogsList();
        }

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
            var resources = new ComponentResourceManager(typeof(EngineerCatalogsControl));
            this.listViewCatalogs = new SectionListView();
            this.columnCatalogName = new ColumnHeader();
            this.columnCatalogVersion = new ColumnHeader();
            this.columnCatalogInstallationFolder = new ColumnHeader();
            this.columnCatalogStatus = new ColumnHeader();
            this.searchTextBoxCatalogName = new GuiToolbox.EditControls.Search.SearchTextBox();
            this.SuspendLayout();
            // 
            // listViewCatalogs
            // 
            resources.ApplyResources(this.listViewCatalogs, "listViewCatalogs");
            this.listViewCatalogs.Columns.AddRange(new ColumnHeader[] {
            this.columnCatalogName,
            this.columnCatalogVersion,
            this.columnCatalogInstallationFolder,
            this.columnCatalogStatus});
            this.listViewCatalogs.FullRowSelect = true;
            this.listViewCatalogs.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            this.listViewCatalogs.Name = "listViewCatalogs";
            this.listViewCatalogs.UseCompatibleStateImageBehavior = false;
            this.listViewCatalogs.View = View.Details;
            // 
            // columnCatalogName
            // 
            resources.ApplyResources(this.columnCatalogName, "columnCatalogName");
            // 
            // columnCatalogVersion
            // 
            resources.ApplyResources(this.columnCatalogVersion, "columnCatalogVersion");
            // 
            // columnCatalogInstallationFolder
            // 
            resources.ApplyResources(this.columnCatalogInstallationFolder, "columnCatalogInstallationFolder");
            // 
            // columnCatalogStatus
            // 
            resources.ApplyResources(this.columnCatalogStatus, "columnCatalogStatus");
            // 
            // searchTextBoxCatalogName
            // 
            resources.ApplyResources(this.searchTextBoxCatalogName, "searchTextBoxCatalogName");
            this.searchTextBoxCatalogName.Name = "searchTextBoxCatalogName";
            this.searchTextBoxCatalogName.SearchTextChanged += new EventHandler(this.searchTextBoxCatalogName_SearchTextChanged);
            // 
            // EngineerCatalogsControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Inherit;
            this.Controls.Add(this.searchTextBoxCatalogName);
            this.Controls.Add(this.listViewCatalogs);
            this.Name = "EngineerCatalogsControl";
            this.ResumeLayout(false);

        }

        #endregion
        private IContainer components = null;
        private SectionListView listViewCatalogs;
        private ColumnHeader columnCatalogName;
        private ColumnHeader columnCatalogVersion;
        private ColumnHeader columnCatalogInstallationFolder;
        private ColumnHeader columnCatalogStatus;
        private GuiToolbox.EditControls.Search.SearchTextBox searchTextBoxCatalogName;
    }
}
