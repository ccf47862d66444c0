/*
 * Gathers installed product, add-on and setup-bundle details either from the registry or from a
 * saved diagnostics report, and keeps them in three lists that the section control reads.
 * RetrieveSectionData reads products through a list of ProductRegistry entries, then reads add-ons
 * and setup bundles from their registry keys, and finally serializes all three lists into one XML
 * section element. LoadSectionData does the reverse and rebuilds the same lists from the Products,
 * AddOns and SetupBundles elements of that section. Both paths finish product handling with
 * GroupBinaries, which computes each product's DisplayLabel. Read failures are logged and
 * swallowed, so a partly filled list is a normal outcome.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows.Forms;
using System.Xml;
using Lanrovel.EASYPCDiagnostics.HelperClasses;
using Microsoft.Win32;
using Lanrovel.EASYPCDiagnostics.Properties;

namespace Lanrovel.EASYPCDiagnostics.Sections.LanrovelProducts
{
    /// <summary>
    /// Exported to MEF as SectionBase, so a host importing SectionBase parts picks this section up
    /// without a direct reference.
    /// </summary>
    [Export(typeof(SectionBase))]
    public class LanrovelProductsSection : SectionBase
    {
        /// <summary>
        /// Used both as the root element name when writing and as the lookup key when loading, so
        /// the two paths only meet if this value stays the same.
        /// </summary>
        private const string SectionName = "LanrovelProducts";

        private const string ProductsElementName = "Products";
        private const string ProductElementName = "Product";
        private const string VersionElementName = "Version";
        private const string ServicePackElementName = "ServicePack";
        private const string InstallationFolderElementName = "InstallationFolder";
        private const string InstallationDateElementName = "InstallationDate";
        private const string SignatureStatusElementName = "SignatureStatus";
        private const string BinariesElementName = "Binaries";
        private const string BinaryElementName = "BinaryFile";
        private const string BinaryFileNameElementName = "FileName";
        /// <summary>
        /// Holds the same text as VersionElementName, which the read and write code use for binary
        /// versions instead, so the two values must stay equal.
        /// </summary>
        private const string BinaryVersionElementName = "Version";
        private const string BinaryCompanyNameElementName = "CompanyName";

        private const string AddOnsElementName = "AddOns";
        private const string AddOnElementName = "AddOn";
        private const string AddOnKeyElementName = "AddOnKey";

        private const string SetupBundlesElementName = "SetupBundles";
        private const string SetupBundleElementName = "SetupBundle";

        /// <summary>
        /// The add-on and bundle lists are cleared and refilled in place, never replaced, so a
        /// read-only view from AddOns or SetupBundles stays current across runs.
        /// </summary>
        private readonly List<AddOn> addOns = new List<AddOn>();
        private readonly List<SetupBundle> setupBundles = new List<SetupBundle>();

        /// <summary>
        /// Null until a retrieval or a load has assigned it. Retrieval refills the existing
        /// instance, while a load swaps in a new list, so a ProductsList view taken earlier stops
        /// tracking after a load.
        /// </summary>
        private List<Product> ProductsListDummy { get; set; }
        public System.Collections.ObjectModel.ReadOnlyCollection<Product> ProductsList => ProductsListDummy.AsReadOnly();
        internal System.Collections.ObjectModel.ReadOnlyCollection<AddOn> AddOns => addOns.AsReadOnly();
        internal System.Collections.ObjectModel.ReadOnlyCollection<SetupBundle> SetupBundles => setupBundles.AsReadOnly();

        public override string DisplayName => Resources.LanrovelProducts;

        public override string ReportSectionName => SectionName;

        public override int Index => 10;

        public override void RetrieveSectionData(Action<int, string> setProgressAction)
        {
            if (ProductsListDummy != null)
            {
                ProductsListDummy.Clear();
            }

            // ReadProductInformation fills and returns the very list it works on, so this
            // assignment keeps the same instance. Add-ons and bundles must be read before
            // GenerateSectionReportData, because it serializes all three lists.
            ProductsListDummy = ReadProductInformation(setProgressAction);
            ReadAddOnInformation();
            ReadSetupBundleInformation();
            GenerateSectionReportData();
        }


        /// <summary>
        /// Loading section's data
        /// </summary>
        public override void LoadSectionData()
        {
            // If the report has no such section, the method returns before clearing anything, so
            // the lists keep their previous contents.
            var sectionElement = DiagnosticsReport.GetSectionData(SectionName);

            if (sectionElement is null)
            {
                return;
            }

            try
            {
                if (ProductsListDummy != null)
                {
                    ProductsListDummy.Clear();
                }

                // When the Products element is absent, the product list stays cleared or null, but
                // add-ons and bundles are still loaded below.
                var productsElement = sectionElement.SelectSingleNode(ProductsElementName);

                if (productsElement != null)
                {
                    var productElements = productsElement.SelectNodes(ProductElementName);
                    var productsList = new List<Product>();

                    if (productElements != null)
                    {
                        foreach (XmlElement productElement in productElements)
                        {
                            if (productElement != null)
                            {
                                // Name is taken from the first attribute by position, not by name.
                                // This matches the writer, which sets only the Name attribute. A
                                // product element with no attributes throws, and the catch below
                                // then skips the rest of the load, including add-ons and bundles.
                                var product = new Product
                                {
                                    Name = productElement.Attributes[0].Value,
                                    Version = GetValue(productElement, VersionElementName),
                                    ServicePack = GetValue(productElement, ServicePackElementName),
                                    InstallationFolder = GetValue(productElement, InstallationFolderElementName),
                                    InstallationDate = GetValue(productElement, InstallationDateElementName),
                                    AddOn = GetValue(productElement, AddOnElementName),
                                    SignatureStatus = GetValue(productElement, SignatureStatusElementName),
                                };

                                // Relative XPath "Binaries/BinaryFile", mirroring the nesting that
                                // GenerateSectionReportData writes under each product.
                                var binaryElements = productElement.SelectNodes(BinariesElementName + "/" + BinaryElementName);

                                if (binaryElements != null)
                                {
                                    foreach (XmlElement binaryElement in binaryElements)
                                    {
                                        if (binaryElement != null)
                                        {
                                            var binaryFile = new BinaryFile
                                            {
                                                FileName = GetValue(binaryElement, BinaryFileNameElementName),
                                                CompanyName = GetValue(binaryElement, BinaryCompanyNameElementName),
                                                Version = GetValue(binaryElement, VersionElementName)
                                            };

                                            product.ListBinariesAdd(binaryFile);
                                        }
                                    }
                                }

                                productsList.Add(product);
                            }
                        }
                    }

                    // Replaces the old list instead of refilling it, unlike the retrieval path.
                    ProductsListDummy = productsList;
                }

                // DisplayLabel is not stored in the XML, so it is recomputed from the loaded
                // versions and folders.
                GroupBinaries();

                LoadAddOnsData(sectionElement);
                LoadSetupBundlesData(sectionElement);
            }
            catch (Exception ex)
            {
                EasyPCDiagnosticsLogger.Log(ex.Message, EasyPCDiagnosticsLogType.Error);
            }
        }

        private void LoadAddOnsData(XmlElement sectionElement)
        {
            // Cleared first, so a report with no AddOns element leaves this list empty rather than
            // holding registry data from an earlier retrieval.
            addOns.Clear();

            // Builds the XPath "AddOns/AddOn". The invariant culture keeps the string independent
            // of the user's locale.
            var xpath = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}/{1}", AddOnsElementName, AddOnElementName);
            var addOnElements = sectionElement.SelectNodes(xpath);

            if (addOnElements != null)
            {
                foreach (XmlElement addOnElement in addOnElements)
                {
                    var key = GetValue(addOnElement, AddOnKeyElementName);
                    var installationDate = GetValue(addOnElement, InstallationDateElementName);
                    var version = GetValue(addOnElement, VersionElementName);

                    addOns.Add(new AddOn(key, installationDate, version));
                }
            }
        }

        private void LoadSetupBundlesData(XmlElement sectionElement)
        {
            // Cleared first for the same reason as the add-on list, so the bundles always reflect
            // only this report.
            setupBundles.Clear();

            var xpath = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}/{1}", SetupBundlesElementName, SetupBundleElementName);
            var setupBundleElements = sectionElement.SelectNodes(xpath);

            if (setupBundleElements != null)
            {
                foreach (XmlElement setupBundleElement in setupBundleElements)
                {
                    // The bundle's product name is kept in an element named "Product", matching
                    // the writer's use of ProductElementName for SetupBundle items.
                    var ProductName = GetValue(setupBundleElement, ProductElementName);
                    var installationDate = GetValue(setupBundleElement, InstallationDateElementName);
                    var version = GetValue(setupBundleElement, VersionElementName);

                    setupBundles.Add(new SetupBundle(ProductName, installationDate, version));
                }
            }
        }

        // The method must be implemented in each new section
        /// <summary>
        /// The definition of the section control
        /// </summary>
        public override Control SectionControl => (new LanrovelProductsControl(this));

        /// <summary>
        /// Retrieving the installed Lanrovel products on the system. They can be platform and products like "EasyStarter", "PLCDesigner", "EasyNavigator" etc.
        /// </summary>
        private List<Product> ReadProductInformation(Action<int, string> setProgressAction)
        {
            try
            {
                // Reuses the existing list when there is one. Callers depend on the returned list
                // being this same instance.
                if (ProductsListDummy != null)
                {
                    ProductsListDummy.Clear();
                }
                else
                {
                    ProductsListDummy = new List<Product>();
                }

                var productsRegistry = new List<ProductRegistry>();

                // Engineer entries go first, one per subkey, and so they appear ahead of the fixed
                // products in the list.
                productsRegistry.AddRange(ReadEngineerRegistry(@"\Lanrovel\Engineer"));

                // Each entry pairs a registry path with a product name string. The entries at this
                // point and further down, for "Lanrovel\PLC Designer" and "Lanrovel\PlcDesigner",
                // both use the PlcDesigner name, so either key can yield entries under that name.
                productsRegistry.Add(new ProductRegistry(@"Lanrovel\EASYStarter", ProductName.EasyStarter.ToString(), true));
                productsRegistry.Add(new ProductRegistry(@"Lanrovel\Navigator", ProductName.EasyNavigator.ToString(), false));
                productsRegistry.Add(new ProductRegistry(@"Lanrovel\PackageManager", ProductName.EasyPackageManager.ToString(), false));
                productsRegistry.Add(new ProductRegistry(@"Lanrovel\PCDiagnostics", ProductName.EasyPCDiagnostics.ToString(), false));
                productsRegistry.Add(new ProductRegistry(@"Lanrovel\PLC Designer", ProductName.PlcDesigner.ToString(), true));
                productsRegistry.Add(new ProductRegistry(@"Lanrovel\PlcDesigner3.x", ProductName.PlcDesigner3X.ToString(), true));
                productsRegistry.Add(new ProductRegistry(@"Lanrovel\PlcDesigner", ProductName.PlcDesigner.ToString(), true));
                productsRegistry.Add(new ProductRegistry(@"INOSOFT GmbH\RaldeRen", ProductName.RaldeRenNet.ToString(), true));
                productsRegistry.Add(new ProductRegistry(@"Lanrovel\EASYUIDesigner", ProductName.EasyUiDesigner.ToString(), true));
                productsRegistry.Add(new ProductRegistry(@"Lanrovel\DSD", ProductName.LanrovelDriveSolutionDesigner.ToString(), true, true));

                // Even share of 100 per registry entry. For example, with 2 Engineer subkeys there
                // are 12 entries, giving a step of 8.333, and the first report sends
                // Convert.ToInt32(8.333) = 8.
                float progressValue = 100.0f / productsRegistry.Count;

                setProgressAction(Convert.ToInt32(progressValue), string.Empty);


                foreach (var productReg in productsRegistry)
                {
                    // Each entry receives the running progress value as its position. With 12
                    // entries the i-th entry (0-based) gets (i+1)·8.333, so the last one gets 100.
                    ProductsListDummy.AddRange(productReg.ReadRegistrations(setProgressAction, progressValue));

                    progressValue += (100.0f / productsRegistry.Count);
                }
            }
            catch (Exception exception)
            {
                // An exception here stops the remaining entries, but products read so far are kept
                // and still grouped and returned.
                EasyPCDiagnosticsLogger.Log(exception.Message, EasyPCDiagnosticsLogType.Error);
            }

            GroupBinaries();
            return ProductsListDummy;
        }

        private void ReadSetupBundleInformation()
        {
            // Cleared before the key lookup, so a missing or unreadable Setups key leaves the list
            // empty.
            setupBundles.Clear();

            RegistryKey rk;

            try
            {
                rk = GetSoftwareRegistryKey(@"Lanrovel\Setups");

                if (rk == null)
                {
                    return;
                }
            }
            catch (Exception exception)
            {
                EasyPCDiagnosticsLogger.Log(exception.Message, EasyPCDiagnosticsLogType.Error);
                return;
            }


            var registryKeys = rk.GetSubKeyNames();

            foreach (var item in registryKeys)
            {
                try
                {
                    // Each subkey name of Setups is stored as the bundle's product name, and each
                    // of its own subkey names is stored as the version.
                    var publisherKey = rk.OpenSubKey(item, false);

                    if (publisherKey != null)
                    {
                        var subKeys = publisherKey.GetSubKeyNames();

                        foreach (var subKey in subKeys)
                        {
                            var productKey = publisherKey.OpenSubKey(subKey);

                            if (productKey != null)
                            {
                                // A version key without an InstallDate value makes ToString throw
                                // on null. The catch then skips the remaining versions under that
                                // same subkey, while other subkeys continue.
                                var installDate = productKey.GetValue("InstallDate").ToString();

                                setupBundles.Add(new SetupBundle(item, installDate, subKey));
                            }
                        }
                    }
                }
                catch (Exception exception)
                {
                    EasyPCDiagnosticsLogger.Log(exception.Message, EasyPCDiagnosticsLogType.Error);
                }
            }
        }

        private void ReadAddOnInformation()
        {
            // Cleared before the lookup, so a missing Customers key leaves no add-ons.
            addOns.Clear();

            RegistryKey rk;

            try
            {
                rk = GetSoftwareRegistryKey(@"Lanrovel\Customers");

                if (rk == null)
                {
                    return;
                }
            }
            catch (Exception exception)
            {
                EasyPCDiagnosticsLogger.Log(exception.Message, EasyPCDiagnosticsLogType.Error);
                return;
            }


            var registryKeys = rk.GetSubKeyNames();

            foreach (var item in registryKeys)
            {
                try
                {
                    // Each subkey name of Customers becomes the add-on key. Both the InstallDate
                    // and Version values must exist, otherwise ToString throws and only that
                    // add-on is skipped.
                    var customerKey = rk.OpenSubKey(item, false);

                    if (customerKey != null)
                    {
                        string installDate = customerKey.GetValue("InstallDate").ToString();
                        string version = customerKey.GetValue("Version").ToString();

                        addOns.Add(new AddOn(item, installDate, version));
                    }
                }
                catch (Exception exception)
                {
                    EasyPCDiagnosticsLogger.Log(exception.Message, EasyPCDiagnosticsLogType.Error);
                }
            }
        }


        /// <summary>
        /// If there are binaries that belong to the same folder, then they are shown with a single line,
        ///  For e.g. : EasyDesigner 1.1 and 1.3 both use Lanrovel\EASYEngRuntime\Controls\Common folder. 
        ///  So 1.1 and 1.3 will be shown in a single line with version text "1.1 , 1.3"
        /// </summary>
        private void GroupBinaries()
        {
            try
            {
                // Compares every pair of products. Pairs with equal versions are skipped, which
                // also skips an item compared with itself. Products whose folder equals
                // Resources.Undefined are ignored on both sides.
                foreach (var item in ProductsListDummy)
                {
                    // Reset first so repeated calls do not keep appending to an earlier label.
                    item.DisplayLabel = item.Version;

                    if (item.InstallationFolder != Resources.Undefined)
                    {
                        foreach (var product in ProductsListDummy)
                        {
                            if (product.InstallationFolder != Resources.Undefined)
                            {
                                if (item.Version == product.Version) { continue; }
                                if (item.InstallationFolder == product.InstallationFolder)
                                {
                                    // Only items with at least one binary get other versions
                                    // appended. Items without binaries keep their plain version as
                                    // the label.
                                    if (item.ListBinaries != null && item.ListBinaries.Count > 0) //To check whethet it is a binary or an AddOn that we are talking about
                                    {
                                        // Example: products at version 1.1 and 1.3 sharing a
                                        // folder, both with binaries, get the labels "1.1 , 1.3"
                                        // and "1.3 , 1.1". Two other products at 1.3 in that
                                        // folder would append "1.3" twice.
                                        item.DisplayLabel += " , " + product.Version;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                EasyPCDiagnosticsLogger.Log(exception.Message, EasyPCDiagnosticsLogType.Error);
            }
        }




        /// <summary>
        /// ReadEngineerRegistry
        /// </summary>
        private static List<ProductRegistry> ReadEngineerRegistry(string enginnerRegistry)
        {
            var returnValue = new List<ProductRegistry>();
            try
            {
                RegistryKey rk;

                try
                {
                    // The primary lookup goes through GetSoftwareRegistryKey. A null result or a
                    // thrown exception both lead to the fallback below.
                    rk = GetSoftwareRegistryKey(enginnerRegistry);
                }
                catch (Exception exception)
                {
                    rk = null;
                    EasyPCDiagnosticsLogger.Log(exception.Message, EasyPCDiagnosticsLogType.Error);
                }

                if (rk == null)
                {
                    try
                    {
                        // Fallback that opens the same path under the current-user hive.
                        rk = Registry.CurrentUser.OpenSubKey(enginnerRegistry); // 32Bit Registry for Win7 64Bit
                    }
                    catch (Exception exception)
                    {
                        rk = null;
                        EasyPCDiagnosticsLogger.Log(exception.Message, EasyPCDiagnosticsLogType.Error);
                    }
                }

                if (rk != null)
                {
                    // With no key found in either place, the method returns an empty list.
                    string[] subKeys = rk.GetSubKeyNames();

                    Array.ForEach(subKeys, subKey =>
                    {
                        try
                        {

                            // The name joins the enum member name with the subkey. For example,
                            // subkey "2.3" gives the name "Engineer 2.3" and the path
                            // enginnerRegistry + "\2.3".
                            var productRegistry = new ProductRegistry($@"{enginnerRegistry}\{subKey}", Convert.ToString(ProductName.Engineer, System.Globalization.CultureInfo.InvariantCulture) + " " + subKey, true, false);

                            returnValue.Add(productRegistry);
                        }
                        catch (Exception exception)
                        {
                            // A failure on one subkey is logged and the other subkeys are still
                            // added.
                            EasyPCDiagnosticsLogger.Log(exception.Message, EasyPCDiagnosticsLogType.Error);
                        }
                    });
                }
            }
            catch (Exception exception)
            {
                EasyPCDiagnosticsLogger.Log(exception.Message, EasyPCDiagnosticsLogType.Error);
            }


            return returnValue;
        }

        private void GenerateSectionReportData()
        {
            // A fresh document is used only as a factory for the elements. The finished section
            // element is handed to DiagnosticsReport at the end.
            var xdoc = new XmlDocument();

            try
            {
                var sectionElement = xdoc.CreateElement(SectionName);

                var productsElement = xdoc.CreateElement(ProductsElementName);
                sectionElement.AppendChild(productsElement);


                foreach (var product in ProductsListDummy)
                {
                    var productElement = xdoc.CreateElement(ProductElementName);
                    productsElement.AppendChild(productElement);
                    // Name is written as the only attribute, which is what LoadSectionData's
                    // positional Attributes[0] read relies on.
                    productElement.SetAttribute("Name", product.Name);
                    
                    AppendElement(productElement, VersionElementName, product.Version);
                    AppendElement(productElement, ServicePackElementName, product.ServicePack);
                    AppendElement(productElement, InstallationFolderElementName, product.InstallationFolder);
                    AppendElement(productElement, InstallationDateElementName, product.InstallationDate);
                    AppendElement(productElement, AddOnElementName, product.AddOn);
                    AppendElement(productElement, SignatureStatusElementName, product.SignatureStatus);

                    // The Binaries element is written even when a product has no binaries, so its
                    // shape is the same for every product.
                    var binariesElement = AppendElement(productElement, BinariesElementName, "");

                    foreach (var item in product.ListBinaries)
                    {
                        var binariesElementListItems = AppendElement(binariesElement, BinaryElementName, "");
                        AppendElement(binariesElementListItems, BinaryFileNameElementName, item.FileName);
                        AppendElement(binariesElementListItems, VersionElementName, item.Version);
                        AppendElement(binariesElementListItems, BinaryCompanyNameElementName, item.CompanyName);
                    }
                }

                var addOnsElement = xdoc.CreateElement(AddOnsElementName);
                sectionElement.AppendChild(addOnsElement);

                foreach (var addOn in addOns)
                {
                    var itemElement = xdoc.CreateElement(AddOnElementName);
                    addOnsElement.AppendChild(itemElement);

                    // Child element names here must match those LoadAddOnsData reads back, or
                    // loaded add-ons get values from missing elements.
                    AppendElement(itemElement, AddOnKeyElementName, addOn.Key);
                    AppendElement(itemElement, InstallationDateElementName, addOn.InstallationDate);
                    AppendElement(itemElement, VersionElementName, addOn.Version);
                }

                var setupBundlesElement = xdoc.CreateElement(SetupBundlesElementName);
                sectionElement.AppendChild(setupBundlesElement);

                foreach (var setupBundle in setupBundles)
                {
                    var itemElement = xdoc.CreateElement(SetupBundleElementName);
                    setupBundlesElement.AppendChild(itemElement);

                    // Written under the Product element name, which LoadSetupBundlesData reads
                    // back as the bundle's product name.
                    AppendElement(itemElement, ProductElementName, setupBundle.ProductName);
                    AppendElement(itemElement, InstallationDateElementName, setupBundle.InstallationDate);
                    AppendElement(itemElement, VersionElementName, setupBundle.Version);
                }

                // Reached only if every step succeeded. An exception anywhere above means this
                // section is not added to the report at all.
                DiagnosticsReport.AddSectionData(sectionElement);
            }
            catch (Exception exception)
            {
                EasyPCDiagnosticsLogger.Log(exception.Message, EasyPCDiagnosticsLogType.Error);
            }
        }
    }
}
