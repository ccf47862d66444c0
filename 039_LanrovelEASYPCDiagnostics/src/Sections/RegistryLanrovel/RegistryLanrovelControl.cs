/*
 * Displays a section's registry entries in a list view, grouped by key path, and filters them live
 * with two search boxes: one matches entry names and the other matches values. UpdateRegistryList
 * rebuilds the whole list from scratch when the control loads and whenever either search text
 * changes. The section passed to the constructor is kept and read again on every rebuild, so the
 * list shows whatever its Registries property holds at that moment.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Lanrovel.EASYPCDiagnostics.HelperClasses;
using Lanrovel.GuiToolbox.EditControls.Search;



namespace Lanrovel.EASYPCDiagnostics.Sections.RegistryLanrovel
{
    public class RegistryLanrovelControl : UserControl
    {
        /// <summary>
        /// Null when the parameterless constructor is used, and in that case the list stays empty.
        /// </summary>
        private readonly RegistryLanrovelSection registryLanrovelSection;
        private IContainer components;
        private SectionListView listViewRegistry;
        private ColumnHeader columnRegistryKey;
        private ColumnHeader columnRegistryValues;
        private SearchTextBox searchTextBoxRegistryKey;
        private SearchTextBox searchTextBoxRegistryValue;

        public RegistryLanrovelControl()
        {
            this.InitializeComponent();
        }

        public RegistryLanrovelControl(RegistryLanrovelSection registryLanrovelSection)
            : this()
        {
            this.registryLanrovelSection = registryLanrovelSection;
        }

        /// <summary>
        /// Items and groups are cleared first, so rows from an earlier filter never remain. It then
        /// adds one group for each entry with a non-null path and, inside that group, each entry
        /// that passes both filters. A filter passes when its text is empty or occurs anywhere in
        /// the field, ignoring case: a key search of "run" keeps "Software\Run\X" but hides
        /// "Software\Policies". A group is still added when every entry in it is filtered out.
        /// </summary>
        private void UpdateRegistryList()
        {
            try
            {
               this.listViewRegistry.Items.Clear();
               this.listViewRegistry.Groups.Clear();
               this.listViewRegistry.SuspendLayout();

               // This early return still runs the finally block, so ResumeLayout balances the
               // SuspendLayout call above.
               if (this.registryLanrovelSection == null || this.registryLanrovelSection.Registries == null)
               {
                   return;
               }

                foreach (var item in this.registryLanrovelSection.Registries)
                {
                    if (item.Path != null)
                    {
                        var newListViewGroup = new ListViewGroup(item.Path);
                        this.listViewRegistry.Groups.Add(newListViewGroup);

                        if (item.RegistryData != null)
                            foreach (var itemKeyList in item.RegistryData)
                            {
                                if (itemKeyList.RegistryKey != null)
                                {
                                    if (string.IsNullOrEmpty(this.searchTextBoxRegistryKey.SearchText) ||
                                        itemKeyList.RegistryKey.IndexOf(this.searchTextBoxRegistryKey.SearchText,
                                            StringComparison.OrdinalIgnoreCase) >= 0)
                                    {
                                        if (string.IsNullOrEmpty(this.searchTextBoxRegistryValue.SearchText) ||
                                            itemKeyList.RegistryValue.IndexOf(this.searchTextBoxRegistryValue.SearchText,
                                                StringComparison.OrdinalIgnoreCase) >= 0)
                                        {
                                            ListViewItem registryLanrovelKeyValue =
                                                new ListViewItem(itemKeyList.RegistryKey, newListViewGroup);
                                            registryLanrovelKeyValue.SubItems.Add(itemKeyList.RegistryValue);
                                            this.listViewRegistry.Items.Add(registryLanrovelKeyValue);
                                        }
                                    }
                                }
                            }
                    }
                }
            }
            catch (Exception ex)
            {
                // Only the message is logged, and rows added before the exception stay visible.
                EasyPCDiagnosticsLogger.Log(ex.Message, EasyPCDiagnosticsLogType.Error);
            }
            finally
            {
                this.listViewRegistry.ResumeLayout(true);
            }
        }

        /// <summary>
        /// Both search boxes trigger the same full rebuild; the list is never filtered in place.
        /// </summary>
        private void searchTextBoxRegsitryKey_SearchTextChanged(object sender, EventArgs e)
        {
            this.UpdateRegistryList();
        }

        private void searchTextBoxRegistryValue_SearchTextChanged(object sender, EventArgs e)
        {
            this.UpdateRegistryList();
        }

        private void RegistryLanrovelControl_Load(object sender, EventArgs e)
        {
            this.UpdateRegistryList();
        }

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
            var resources = new ComponentResourceManager(typeof(RegistryLanrovelControl));
            this.listViewRegistry = new SectionListView();
            this.columnRegistryKey = new ColumnHeader();
            this.columnRegistryValues = new ColumnHeader();
            this.searchTextBoxRegistryKey = new SearchTextBox();
            this.searchTextBoxRegistryValue = new SearchTextBox();
            this.SuspendLayout();

            resources.ApplyResources(this.listViewRegistry, "listViewRegistry");
            this.listViewRegistry.Columns.AddRange(new[] { this.columnRegistryKey, this.columnRegistryValues });
            this.listViewRegistry.FullRowSelect = true;
            this.listViewRegistry.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            this.listViewRegistry.Name = "listViewRegistry";
            this.listViewRegistry.UseCompatibleStateImageBehavior = false;
            this.listViewRegistry.View = View.Details;

            resources.ApplyResources(this.columnRegistryKey, "columnRegistryKey");
            resources.ApplyResources(this.columnRegistryValues, "columnRegistryValues");

            resources.ApplyResources(this.searchTextBoxRegistryKey, "searchTextBoxRegistryKey");
            this.searchTextBoxRegistryKey.Name = "searchTextBoxRegistryKey";
            this.searchTextBoxRegistryKey.SearchTextChanged += this.searchTextBoxRegsitryKey_SearchTextChanged;

            resources.ApplyResources(this.searchTextBoxRegistryValue, "searchTextBoxRegistryValue");
            this.searchTextBoxRegistryValue.Name = "searchTextBoxRegistryValue";
            this.searchTextBoxRegistryValue.SearchTextChanged += this.searchTextBoxRegistryValue_SearchTextChanged;

            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Inherit;
            this.Controls.Add(this.searchTextBoxRegistryValue);
            this.Controls.Add(this.searchTextBoxRegistryKey);
            this.Controls.Add(this.listViewRegistry);
            this.Name = "RegistryLanrovelControl";
            this.Load += this.RegistryLanrovelControl_Load;
            this.ResumeLayout(false);
        }
    }
}
