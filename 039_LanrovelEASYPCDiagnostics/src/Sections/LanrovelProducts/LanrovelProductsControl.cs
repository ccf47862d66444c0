/*
 * Fills the four list views of the products section from the LanrovelProductsSection passed to the
 * constructor. On Load, each list (products, binaries, add-ons and setup bundles) is cleared and
 * rebuilt from the section's collections. When the search text changes, only the binaries list is
 * rebuilt, filtered by file name. The products and binaries builders catch exceptions and log
 * their messages, so a failure there leaves a partly filled list rather than stopping the control.
 */
using Lanrovel.EASYPCDiagnostics.HelperClasses;
using Lanrovel.EASYPCDiagnostics.Properties;
using Lanrovel.GuiToolbox.EditControls.Search;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Lanrovel.EASYPCDiagnostics.Sections.LanrovelProducts
{
    public partial class LanrovelProductsControl : UserControl
    {
        /// <summary>
        /// Holds the data source that every update method reads; only the second constructor
        /// assigns it.
        /// </summary>
        private readonly LanrovelProductsSection currentProductSection;

        public LanrovelProductsControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Chains to the parameterless constructor so the designer-built controls exist before the
        /// section is stored.
        /// </summary>
        public LanrovelProductsControl(LanrovelProductsSection currentProductSection):
            this()
        {
            this.currentProductSection = currentProductSection;
        }

        /// <summary>
        /// Each change of the search text rebuilds the whole binaries list from the section data,
        /// not from the rows already shown.
        /// </summary>
        private void searchTextBoxFileName_SearchTextChanged(object sender, EventArgs e)
        {
            UpdateBinariesList();
        }

        private void LanrovelProductsControl_Load(object sender, EventArgs e)
        {
            UpdateProductsList();
            UpdateBinariesList();
            UpdateAddOnsList();
            UpdateSetupBundleList();
        }

        private void UpdateProductsList()
        {
            try
            {
                listViewProducts.Items.Clear();

                var lstProducts = currentProductSection.ProductsList;

                if (lstProducts != null && lstProducts.Count > 0)
                {
                    foreach (var product in lstProducts)
                    {
                        var itm = new ListViewItem(product.Name);
                        itm.SubItems.Add(product.Version);
                        itm.SubItems.Add(product.ServicePack);
                        itm.SubItems.Add(product.InstallationFolder);
                        itm.SubItems.Add(product.InstallationDate);
                        itm.SubItems.Add(product.AddOn);
                        itm.SubItems.Add(product.SignatureStatus);

                        // The row turns red for any signature status other than STATUS_OK,
                        // STATUS_NA or the literal "Product"; for example, a status that matches
                        // none of these three is shown in red, and a matching one in black.
                        if (product.SignatureStatus != Resources.STATUS_OK && product.SignatureStatus != Resources.STATUS_NA && product.SignatureStatus != "Product")
                        {
                            itm.ForeColor = Color.Red;
                        }
                        else
                        {
                            itm.ForeColor = Color.Black;
                        }

                        listViewProducts.Items.Add(itm);
                    }
                }
            }
            catch (Exception ex)
            {
                EasyPCDiagnosticsLogger.Log(ex.Message, EasyPCDiagnosticsLogType.Error);
            }
        }

        private void UpdateBinariesList()
        {
            try
            {
                listViewBinaries.Items.Clear();
                listViewBinaries.Groups.Clear();
                // Layout is suspended while groups and items are added; the finally block resumes
                // it even when an exception is caught and logged.
                listViewBinaries.SuspendLayout();
                var lstProducts = currentProductSection.ProductsList;

                // Unlike the products list, an empty list is not skipped here, but the loop simply
                // adds nothing.
                if (lstProducts != null)
                {
                    foreach (var product in lstProducts)
                    {
                        // A group is added for every product, even when it has no binaries or none
                        // match the filter, and each of its items is attached to it by the
                        // ListViewItem constructor.
                        var groupProduct = new ListViewGroup(product.Name + " " + product.DisplayLabel);
                        listViewBinaries.Groups.Add(groupProduct);

                        if ((product.ListBinaries != null) && (product.ListBinaries.Count > 0))
                        {
                            foreach (var binaryFile in product.ListBinaries)
                            {
                                // A null or empty search text lets every binary through; otherwise
                                // the file name must contain the text, ignoring case, so "dll"
                                // matches "Core.DLL".
                                if ((string.IsNullOrEmpty(searchTextBoxFileName.SearchText)) || 
                                    (binaryFile.FileName.IndexOf(searchTextBoxFileName.SearchText, StringComparison.OrdinalIgnoreCase) >= 0))
                                {
                                    var listViewItem = new ListViewItem(binaryFile.FileName, groupProduct);
                                    listViewItem.SubItems.Add(binaryFile.Version);
                                    listViewItem.SubItems.Add(binaryFile.CompanyName);
                                    listViewBinaries.Items.Add(listViewItem);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                EasyPCDiagnosticsLogger.Log(ex.Message, EasyPCDiagnosticsLogType.Error);
            }
            finally
            {
                listViewBinaries.ResumeLayout(true);
            }
        }

        private void UpdateAddOnsList()
        {
            listViewAddOns.Items.Clear();
            // This method has no null check or try block, so an exception while reading AddOns
            // goes up to the Load handler.
            foreach (AddOn addOn in currentProductSection.AddOns)
            {
                //add a list view item and add subitems
                ListViewItem vendorKeyItem = new ListViewItem(addOn.Key);
                vendorKeyItem.SubItems.Add(addOn.InstallationDate);
                vendorKeyItem.SubItems.Add(addOn.Version);
                listViewAddOns.Items.Add(vendorKeyItem);
            }
        }

        private void UpdateSetupBundleList()
        {
            listViewSetupBundles.Items.Clear();
            // Like the add-ons list, each setup bundle gives one row: product name, then
            // installation date and version as sub-items in column order.
            foreach (SetupBundle setupBundle in currentProductSection.SetupBundles)
            {
                //add a list view item and add subitems
                ListViewItem setupBundleItem = new ListViewItem(setupBundle.ProductName);
                setupBundleItem.SubItems.Add(setupBundle.InstallationDate);
                setupBundleItem.SubItems.Add(setupBundle.Version);
                listViewSetupBundles.Items.Add(setupBundleItem);
            }
        }


    }
}
