/*
 * Collects the Engineer releases listed in the machine registry, the catalogs each release has,
 * and a status for each catalog. It stores the result in the diagnostics report or reads it back
 * from there. RetrieveSectionData asks GetEngineerPath for the releases, which also resets the
 * stored list. It then runs GetEngineerCatalogs once per distinct installation folder, and
 * GenerateSectionReportData writes the result. LoadSectionData rebuilds the same list from a
 * stored report, and SectionControl hands it to a new EngineerCatalogsControl. Failures are logged
 * and skipped per version, per catalog or per release rather than stopping the scan.
 */
using System;
using System.IO;
using Lanrovel.EASYPCDiagnostics.Properties;
using System.Collections.Generic;
using System.Data;
using System.Xml;
using System.Xml.XPath;
using System.Collections.ObjectModel;
using System.Windows.Forms;
using System.Linq;
using System.ComponentModel.Composition;
using Lanrovel.EASYPCDiagnostics.HelperClasses;
using Microsoft.Win32;
using System.Globalization;

namespace Lanrovel.EASYPCDiagnostics.Sections.EngineerCatalogs
{
    /// <summary>
    /// The MEF export lets composition find this section as a SectionBase.
    /// </summary>
    [Export(typeof(SectionBase))]
    public class EngineerCatalogsSection : SectionBase
    {
        #region Fields

        /// <summary>
        /// Also used as the report section element name and as the key for reading that section
        /// back.
        /// </summary>
        private const string SectionName = "EngineerCatalogs";
        /// <summary>
        /// Serves as a report element name and as the folder under an installation that is scanned
        /// when no CatalogRegistry.xml exists.
        /// </summary>
        private const string CatalogsElementName = "Catalogs";
        /// <summary>
        /// The same element name is used for a release entry and, nested under CatalogList, for
        /// each catalog inside it.
        /// </summary>
        private const string CatalogElementName = "Catalog";
        private const string CatalogsListElementName = "CatalogList";
        private const string EngineerReleaseElementName = "EngineerRelease";
        private const string CatalogNameElementName = "Name";
        private const string CatalogVersionElementName = "Version";
        private const string CatalogInstallationFolderElementName = "InstallationFolder";
        private const string CatalogStatusElementName = "Status";
        private const string CatalogStatusBooleanElementName = "CatalogStatus";
        /// <summary>
        /// Null until GetEngineerPath or LoadSectionData assigns it. CatalogList reads through it,
        /// so one of those must run first.
        /// </summary>
        private List<Catalogs> CatalogListDummy { get; set; }

        #endregion Fields

        #region Properties

        /// <summary>
        /// Returns a read-only wrapper over the list current at the time of the call. A later
        /// reassignment of the list does not show in wrappers handed out earlier.
        /// </summary>
        public ReadOnlyCollection<Catalogs> CatalogList
        {
            get { return CatalogListDummy.AsReadOnly(); }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Returns one entry per version subkey found under each variant subkey, using the
        /// version's Path value as the installation folder. It also replaces the stored catalog
        /// list with an empty one, so each scan starts from nothing.
        /// </summary>
        private IList<EngineerReleaseDetails> GetEngineerPath()
        {
            CatalogListDummy = new List<Catalogs>();

            IList<EngineerReleaseDetails> engineerReleaseList = new List<EngineerReleaseDetails>();
            try
            {
                string engineerRegPath;
                // The WOW6432Node key is tried first, and the plain path is used only when that
                // key is missing. engineerRegPath records which one was found, so the subkeys are
                // reopened under the same root.
                RegistryKey kEngineerVariants = Registry.LocalMachine.OpenSubKey("SOFTWARE\\WOW6432Node\\Lanrovel\\Engineer");
                if (kEngineerVariants == null)
                {
                    kEngineerVariants = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Lanrovel\\Engineer");
                    engineerRegPath = "SOFTWARE\\Lanrovel\\Engineer";
                }
                else
                {
                    engineerRegPath = "SOFTWARE\\WOW6432Node\\Lanrovel\\Engineer";
                }

                if (kEngineerVariants != null)
                {
                    string[] engineerVariants = kEngineerVariants.GetSubKeyNames();
                    foreach (string variant in engineerVariants)
                    {
                        try
                        {
                            // Subkeys are reopened from LocalMachine with the full path. For
                            // example, variant V and version 2.0 give engineerRegPath\V\2.0.
                            RegistryKey kVariant = Registry.LocalMachine.OpenSubKey(engineerRegPath + "\\" + variant);

                            if (kVariant != null)
                            {
                                string[] versionList = kVariant.GetSubKeyNames();

                                foreach (string version in versionList)
                                {
                                    try
                                    {
                                        RegistryKey kVersion = Registry.LocalMachine.OpenSubKey(engineerRegPath + "\\" + variant + "\\" + version);

                                        if (kVersion != null)
                                        {
                                            // A version without a Path value makes ToString throw.
                                            // The inner catch logs it, and only that version is
                                            // left out.
                                            var engineerReleaseData = new EngineerReleaseDetails()
                                            {
                                                InstallationFolder = kVersion.GetValue("Path").ToString(),
                                                Variant = variant,
                                                Version = version
                                            };

                                            engineerReleaseList.Add(engineerReleaseData);
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        EasyPCDiagnosticsLogger.Log(ex.Message, EasyPCDiagnosticsLogType.Error);
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // A failing variant is logged, and the next variant is still read.
                            EasyPCDiagnosticsLogger.Log(ex.Message, EasyPCDiagnosticsLogType.Error);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                EasyPCDiagnosticsLogger.Log(ex.Message, EasyPCDiagnosticsLogType.Error);
            }
            return engineerReleaseList;
        }

        /// <summary>
        /// Builds one Catalogs entry for a release, labelled with the Engineer resource text, the
        /// variant and the version separated by spaces. Each catalog gets either a comma-joined
        /// list of problems as Status with CatalogStatus false, or a success message with true. The
        /// entry is added to the stored list only if the index could be read.
        /// </summary>
        private void GetEngineerCatalogs(EngineerReleaseDetails engineerRelease)
        {
            string engineerPath = engineerRelease.InstallationFolder;
            string variantVersion = engineerRelease.Variant;
            string engineerVersion = engineerRelease.Version;

            var catalogEngineerData = new Catalogs();
            catalogEngineerData.EngineerRelease = Resources.Engineer + " " + variantVersion + " " + engineerVersion;
            catalogEngineerData.EngineerInstallationPath = engineerPath;
            try
            {
                // An existing CatalogRegistry.xml is read first. Without it, the index is built by
                // scanning the Catalogs subfolder and all folders below it, and deperecatedPath
                // records this so the success message can say so.
                string regFile = Path.Combine(engineerPath, "CatalogRegistry.xml");

                Stream stream;
                bool deperecatedPath = false;
                if (File.Exists(regFile))
                {
                    stream = new FileStream(regFile, FileMode.Open, FileAccess.Read);
                }
                else
                {
                    // Fallback: build the registry from the catalogs folder.
                    stream = CatalogRegistryBuilder.Build(Path.Combine(engineerPath, CatalogsElementName), true);
                    deperecatedPath = true;
                }

                // Both sources give the same shape: Catalog elements under a Catalogs root with
                // name, version and location attributes.
                var xpdoc = new XPathDocument(stream);
                XPathNavigator navigator = xpdoc.CreateNavigator();
                XPathExpression expr = navigator.Compile(@"/Catalogs/Catalog");
                XPathNodeIterator iterator = navigator.Select(expr);

                bool catalogStatus = true;

                foreach (XPathNavigator item in iterator)
                {
                    try
                    {
                        var catalogData = new Catalog();
                        // Reset for every catalog so that one failing catalog does not mark the
                        // next one.
                        catalogStatus = true;

                        // GetAttribute returns an empty string when the attribute is missing. An
                        // empty location then makes Directory.GetFiles throw, and the per-catalog
                        // catch leaves that catalog out of the list.
                        catalogData.Name = item.GetAttribute("name", "");
                        string catalogLocation = item.GetAttribute("location", "");
                        catalogData.InstallationFolder = catalogLocation;
                        string catalogVersion = item.GetAttribute("version", "");
                        catalogData.Version = catalogVersion;

                        // Each check adds its message, preceded by a comma once a message already
                        // exists. For example, two .afc files plus a version mismatch give the
                        // multiple-files text, a comma, then the different-version text.
                        string catalogStatusMessage = string.Empty;

                        // Only the catalog's own folder is searched, not its subfolders.
                        string[] files = Directory.GetFiles(catalogLocation, "*.afc");
                        if (files.Length > 1)
                        {
                            if (!string.IsNullOrEmpty(catalogStatusMessage))
                            {
                                catalogStatusMessage = catalogStatusMessage + ", " + Resources.MutlipleCatlogAFCFilesFound;
                            }
                            else
                            {
                                catalogStatusMessage = Resources.MutlipleCatlogAFCFilesFound;
                            }

                            catalogStatus = false;
                        }
                        else if (files.Length == 0)
                        {
                            if (!string.IsNullOrEmpty(catalogStatusMessage))
                            {
                                catalogStatusMessage = catalogStatusMessage + ", " + Resources.NOCatlogAFCFilesFound;
                            }
                            else
                            {
                                catalogStatusMessage = Resources.NOCatlogAFCFilesFound;
                            }

                            catalogStatus = false;
                            catalogData.Status = catalogStatusMessage;
                            catalogData.CatalogStatus = catalogStatus;
                            catalogEngineerData.ListCatalogAdd(catalogData);
                            continue;
                        }

                        // With no .afc file, the catalog is added above with its status and the
                        // remaining checks are skipped. With several files, only the first returned
                        // is checked.
                        var doc = new XPathDocument(files[0]);
                        XPathNavigator nav = doc.CreateNavigator();
                        expr = nav.Compile(@"/Catalog/inProcess");
                        // More than one inProcess element under the root marks the catalog
                        // invalid; one or none is accepted.
                        if (nav.Select(expr).Count > 1)
                        {
                            if (!string.IsNullOrEmpty(catalogStatusMessage))
                            {
                                catalogStatusMessage = catalogStatusMessage + ", " + Resources.MultipleInProcessFilesCatalog;
                            }
                            else
                            {
                                catalogStatusMessage = Resources.MultipleInProcessFilesCatalog;
                            }

                            catalogStatus = false;
                        }

                        // Version elements are checked twice: more than one is an error, and each
                        // must equal the version from the index. Two differing values therefore
                        // add both messages.
                        expr = nav.Compile(@"/Catalog/version");
                        XPathNodeIterator ni = nav.Select(expr);
                        if (ni.Count > 1)
                        {
                            if (!string.IsNullOrEmpty(catalogStatusMessage))
                            {
                                catalogStatusMessage = catalogStatusMessage + ", " + Resources.MutlipleVersionCatlogAFCFilesFound;
                            }
                            else
                            {
                                catalogStatusMessage = Resources.MutlipleVersionCatlogAFCFilesFound;
                            }

                            catalogStatus = false;
                        }

                        // The comparison is exact and case-sensitive, so index 1.0 against file
                        // 1.00 counts as different.
                        foreach (XPathNavigator n in ni)
                        {
                            if (catalogVersion != n.Value)
                            {
                                if (!string.IsNullOrEmpty(catalogStatusMessage))
                                {
                                    catalogStatusMessage = catalogStatusMessage + ", " + Resources.DifferentVersionAFC;
                                }
                                else
                                {
                                    catalogStatusMessage = Resources.DifferentVersionAFC;
                                }

                                catalogStatus = false;
                            }
                        }

                        expr = nav.Compile(@"/Catalog/name");
                        XPathNodeIterator niName = nav.Select(expr);

                        if (niName.Count > 1)
                        {
                            if (!string.IsNullOrEmpty(catalogStatusMessage))
                            {
                                catalogStatusMessage = catalogStatusMessage + ", " + Resources.MultipleCatalogNamesInAFC;
                            }
                            else
                            {
                                catalogStatusMessage = Resources.MultipleCatalogNamesInAFC;
                            }

                            catalogStatus = false;
                        }

                        foreach (var n in niName)
                        {
                            // The name inside the file must equal the .afc file name without its
                            // extension; for example, Pipes.afc needs the name Pipes.
                            if (((XPathNavigator)n).Value != Path.GetFileNameWithoutExtension(files[0]))
                            {
                                if (!string.IsNullOrEmpty(catalogStatusMessage))
                                {
                                    catalogStatusMessage = catalogStatusMessage + ", " + Resources.WrongNameInAFC;
                                }
                                else
                                {
                                    catalogStatusMessage = Resources.WrongNameInAFC;
                                }
                                catalogStatus = false;
                            }
                        }

                        // The problem text is replaced by a success text only when every check
                        // passed. The success text depends on where the index came from.
                        if (catalogStatus)
                        {
                            if (deperecatedPath)
                            {
                                catalogStatusMessage = Resources.CatalogRegistryGeneratedOntheFly;
                            }
                            else
                            {
                                catalogStatusMessage = Resources.CatalogRegistryGenerated;
                            }
                        }

                        catalogData.Status = catalogStatusMessage;
                        catalogData.CatalogStatus = catalogStatus;

                        catalogEngineerData.ListCatalogAdd(catalogData);
                    }
                    catch (Exception ex)
                    {
                        EasyPCDiagnosticsLogger.Log(ex.Message, EasyPCDiagnosticsLogType.Error);
                    }
                }

                // Reached only if reading the index succeeded. Catalogs that threw are missing,
                // but the release is still added.
                CatalogListDummy.Add(catalogEngineerData);
            }
            catch (Exception ex)
            {
                EasyPCDiagnosticsLogger.Log(ex.Message, EasyPCDiagnosticsLogType.Error);
            }
        }

        /// <summary>
        /// Writes the stored list into the report as EngineerCatalogs, holding Catalogs, with one
        /// Catalog per release. Each release element holds EngineerRelease and a CatalogList of
        /// Catalog elements with Name, Version, InstallationFolder, Status and CatalogStatus.
        /// LoadSectionData reads this same layout back. The installation path is not written.
        /// </summary>
        private void GenerateSectionReportData()
        {
            XmlDocument xdoc = new XmlDocument();
            XmlElement xSectionData = xdoc.CreateElement(EngineerCatalogsSection.SectionName);
            XmlElement xCatalogs = xdoc.CreateElement(CatalogsElementName);
            xSectionData.AppendChild(xCatalogs);

            foreach (var item in CatalogList)
            {
                XmlElement xEngineerCatalog = xdoc.CreateElement(CatalogElementName);
                xCatalogs.AppendChild(xEngineerCatalog);

                AppendElement(xEngineerCatalog, EngineerReleaseElementName, item.EngineerRelease);
                XmlElement xCatalogsList = xdoc.CreateElement(CatalogsListElementName);
                xEngineerCatalog.AppendChild(xCatalogsList);

                foreach (var catalogItem in item.ListCatalog)
                {
                    XmlElement xCatalog = xdoc.CreateElement(CatalogElementName);
                    xCatalogsList.AppendChild(xCatalog);

                    AppendElement(xCatalog, CatalogNameElementName, catalogItem.Name);
                    AppendElement(xCatalog, CatalogVersionElementName, catalogItem.Version);
                    AppendElement(xCatalog, CatalogInstallationFolderElementName, catalogItem.InstallationFolder);
                    AppendElement(xCatalog, CatalogStatusElementName, catalogItem.Status);
                    // Boolean.ToString ignores the format provider and gives True or False, so the
                    // value reads back the same in any locale.
                    AppendElement(xCatalog, CatalogStatusBooleanElementName, catalogItem.CatalogStatus.ToString(CultureInfo.CurrentCulture));
                }
            }

            DiagnosticsReport.AddSectionData(xSectionData);
        }

        /// <summary>
        /// Scans the registry, reads catalogs once per distinct installation folder while reporting
        /// progress through the callback, and finally writes the report data.
        /// </summary>
        public override void RetrieveSectionData(Action<int, string> setProgressAction)
        {
            try
            {
                var listEngineerDetails = GetEngineerPath();
                // The share of progress per release; for example, four releases give 100f / 4 =
                // 25. With no releases the float division gives infinity without throwing, and the
                // loop below never converts it.
                float measurement = 100f / listEngineerDetails.Count;
                setProgressAction(0, "");
                foreach (var engineerVersion in listEngineerDetails)
                {
                    string engineerPath = engineerVersion.InstallationFolder;
                    string version = engineerVersion.Version;
                    // Releases that share an installation folder are scanned only once. Each later
                    // version is appended to the first entry's label, so a label ending in 2.0
                    // becomes "… 2.0 , 2.1".
                    if (CatalogList != null && CatalogList.Any(catalog => catalog.EngineerInstallationPath == engineerPath))
                    {
                        Catalogs catalogEngineer = CatalogList.First(catalog => catalog.EngineerInstallationPath == engineerPath);
                        catalogEngineer.EngineerRelease = catalogEngineer.EngineerRelease + " , " + version;
                    }
                    else
                    {

                        GetEngineerCatalogs(engineerVersion);

                        // Passes the per-release share, which is the same number each time. Only
                        // scanned releases report it, not merged ones.
                        setProgressAction(Convert.ToInt32(measurement), "");
                    }
                }
                // Runs after all releases are scanned so the report holds the complete list,
                // including merged labels.
                GenerateSectionReportData();
            }
            catch (Exception ex)
            {
                EasyPCDiagnosticsLogger.Log(ex.Message, EasyPCDiagnosticsLogType.Error);
            }
        }

        #endregion Methods

        #region SectionBase Members

        /// <summary>
        /// Gets the report section name.
        /// </summary>
        /// <value>The name.</value>
        public override string ReportSectionName
        {
            get { return EngineerCatalogsSection.SectionName; }
        }

        /// <summary>
        /// Gets the display name for the user section.
        /// </summary>
        /// <value>The display name.</value>
        public override string DisplayName
        {
            get { return Resources.EngineerCatalogs; }
        }

        public override int Index
        {
            get { return 90; }
        }

        /// <summary>
        /// Replaces the stored list with the releases and catalogs read from the report's
        /// EngineerCatalogs section. If the Catalogs element is missing the list is only cleared,
        /// and if it was never assigned it stays null.
        /// </summary>
        public override void LoadSectionData()
        {
            try
            {
                if (CatalogListDummy != null)
                {
                    CatalogListDummy.Clear();
                }
                XmlNode catalogsRoot = DiagnosticsReport.GetSectionData(EngineerCatalogsSection.SectionName).SelectSingleNode(CatalogsElementName);

                if (catalogsRoot != null)
                {
                    XmlNodeList catalogsNode = catalogsRoot.SelectNodes(CatalogElementName);

                    // When no element named Catalog exists, the lowercase name catalog is tried,
                    // so either spelling is read.
                    if (catalogsNode == null || catalogsNode.Count < 1)
                    {
                        catalogsNode = catalogsRoot.SelectNodes(CatalogElementName.ToLower(CultureInfo.CurrentCulture));
                    }

                    Collection<Catalogs> catalogCollection = new Collection<Catalogs>();

                    if (catalogsNode != null)
                    {
                        foreach (XmlElement item in catalogsNode)
                        {
                            Catalogs catalogData = new Catalogs();
                            catalogData.EngineerRelease = GetValue(item, EngineerReleaseElementName);

                            // Reads the catalogs of a release through its CatalogList child,
                            // matching what GenerateSectionReportData writes.
                            XmlNodeList catalogNode = item.SelectNodes("CatalogList/Catalog");
                            if (catalogNode != null)
                            {
                                foreach (XmlElement filters in catalogNode)
                                {
                                    Catalog catalogDataTemp = new Catalog();
                                    catalogDataTemp.Name = GetValue(filters, CatalogNameElementName);
                                    catalogDataTemp.Version = GetValue(filters, CatalogVersionElementName);
                                    catalogDataTemp.InstallationFolder = GetValue(filters, CatalogInstallationFolderElementName);
                                    catalogDataTemp.Status = GetValue(filters, CatalogStatusElementName);
                                    catalogDataTemp.CatalogStatus = GetBooleanValue(filters, CatalogStatusBooleanElementName);

                                    catalogData.ListCatalogAdd(catalogDataTemp);
                                }
                            }

                            catalogCollection.Add(catalogData);
                        }
                    }

                    // The new list is assigned only after every element has been read. An
                    // exception partway through leaves the cleared list in place.
                    CatalogListDummy = catalogCollection.ToList();
                }
            }
            catch (Exception ex)
            {
                EasyPCDiagnosticsLogger.Log(ex.Message, EasyPCDiagnosticsLogType.Error);
            }
        }

        /// <summary>
        /// Creates a new user control instance.
        /// </summary>
        public override Control SectionControl
        {
            // Each read creates a new control, built from the list as it is at that moment.
            get { return new EngineerCatalogsControl(this); }
        }

        #endregion SectionBase Members
    }
}
