/*
 * Finds installed DSD versions through the registry and reads each one's version number from its
 * System.ini or System.xml. For each version of at least 4.1 it copies the existing data files
 * into the diagnostics report and records the registration details and a hardware id.
 * RetrieveSectionData builds one XML element per version under the section root and fills
 * versionInformations. LoadSectionData rebuilds the same list from a saved report instead of the
 * live system. Both paths clear the list first, and SectionControl hands the list to a DSDControl
 * for display.
 */
namespace Lanrovel.EASYPCDiagnostics.Sections.DriveSolutionDesigner
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Globalization;
    using System.IO;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Windows.Forms;
    using System.Xml;

    using Lanrovel.EASYPCDiagnostics.HelperClasses;
    using Lanrovel.EASYPCDiagnostics.Properties;
    using Lanrovel.EASYPCDiagnostics.Report;

    using Microsoft.Win32;

    #endregion

    /// <summary>
    /// This section gathers information about installed Drive Solution Designer
    /// versions and existing license files.
    /// </summary>
    [Export(typeof(SectionBase))]
    public class DSDSection : SectionBase
    {
        #region Overrides

        /// <summary>
        /// Gets the display name of the section.
        /// </summary>
        public override string DisplayName
        {
            get { return Resources.DSDSectionName; }
        }

        /// <summary>
        /// Gets the section name for the diagnostics report.
        /// </summary>
        public override string ReportSectionName
        {
            get { return "DriveSolutionDesigner"; }
        }

        /// <summary>
        /// Gets the index which helps to determine the order of the sections in the end report.
        /// </summary>
        public override int Index
        {
            get { return 25; }
        }

        /// <summary>
        /// Retrieves the the section data.
        /// </summary>
        /// <param name="setProgressAction">
        /// The action used to set the progress bar during data acquisition. Usage example: <c>setProgressAction(50, "Half way through
        /// data retrieval")</c> would set the progress bar to 50% and set the text label next to the progress bar to "Half way through
        /// data retrieval".
        /// </param>
        public override void RetrieveSectionData(Action<int, string> setProgressAction)
        {
            var xmlDocument = new XmlDocument();
            var rootNode = xmlDocument.CreateElement(ReportSectionName);

            try
            {
                // Clearing here keeps repeated retrievals from stacking duplicate entries.
                this.versionInformations.Clear();

                foreach (var dsdVersion in GetDSDVersions(DSDRegistryKeys))
                {
                    var dsdVersionInformation = new DSDVersionInformation(DiagnosticsReport, ReportSectionName, dsdVersion);
                    this.versionInformations.Add(dsdVersionInformation);

                    // LoadSectionData later finds this element by the version name. GetDSDVersions
                    // returns each version string only once.
                    var versionNode = AppendElement(rootNode, dsdVersion, null);

                    foreach (var fileInfo in GetFiles(dsdVersion))
                    {
                        // A failing file is logged, and the loop goes on with the next file. The
                        // name is recorded before the report copy and the licence parse, so it
                        // stays listed even if either of those throws.
                        try
                        {
                            dsdVersionInformation.AddFile(fileInfo.Name);
                            DiagnosticsReport.AddFile(ReportSectionName, dsdVersion, fileInfo);

                            LoadLicenseInformation(dsdVersionInformation, fileInfo);
                        }
                        catch (Exception ex)
                        {
                            EasyPCDiagnosticsLogger.Log(ex.Message, EasyPCDiagnosticsLogType.Error);
                        }
                    }

                    // The hardware id does not depend on the version, but it is fetched again for
                    // each one. A failed call is stored as "-".
                    dsdVersionInformation.RegistrationHardwareId = GetHardwareId();

                    // These values are filled by LoadLicenseInformation only when licence.ini
                    // exists; otherwise they stay null.
                    AppendElement(versionNode, RegistrationNameElement, dsdVersionInformation.RegistrationName);
                    AppendElement(versionNode, RegistrationCompanyElement, dsdVersionInformation.RegistrationCompany);
                    AppendElement(versionNode, RegistrationCodeElement, dsdVersionInformation.RegistrationCode);
                    AppendElement(versionNode, RegistrationHardwareIdElement, dsdVersionInformation.RegistrationHardwareId);
                }
            }
            catch (Exception ex)
            {
                EasyPCDiagnosticsLogger.Log(ex.Message, EasyPCDiagnosticsLogType.Error);
            }

            // The root is created outside the try, so the section is added even when the search
            // fails part way. It then holds only the versions completed before the failure.
            DiagnosticsReport.AddSectionData(rootNode);
        }

        /// <summary>
        /// Loads the section data from the diagnostic report.
        /// </summary>
        public override void LoadSectionData()
        {
            // When the saved report has no such section, the list stays empty.
            this.versionInformations.Clear();
            var dsdSection = DiagnosticsReport.GetSectionData(ReportSectionName);

            if (dsdSection != null)
            {
                foreach (var childNode in dsdSection)
                {
                    // Each child element's name is taken as the version. The file names come from
                    // the files stored under this section and version.
                    var version = ((XmlElement)childNode).Name;

                    var dsdVersionInformation = new DSDVersionInformation(DiagnosticsReport, ReportSectionName, version);
                    this.versionInformations.Add(dsdVersionInformation);
                    dsdVersionInformation.AddFiles(DiagnosticsReport.GetFileNames(ReportSectionName, version));

                    // The indexer returns the first child with this name. Because
                    // RetrieveSectionData wrote each version once, that is the element being
                    // visited.
                    var versionNode = dsdSection[version];

                    if (versionNode != null)
                    {
                        dsdVersionInformation.RegistrationName = GetValue(versionNode, RegistrationNameElement);
                        dsdVersionInformation.RegistrationCompany = GetValue(versionNode, RegistrationCompanyElement);
                        dsdVersionInformation.RegistrationHardwareId = GetValue(versionNode, RegistrationHardwareIdElement);
                        dsdVersionInformation.RegistrationCode = GetValue(versionNode, RegistrationCodeElement);
                    }
                }
            }
        }

        /// <summary>
        /// The control displaying the section data.
        /// </summary>
        public override Control SectionControl
        {
            // Each access builds a new control from the current list.
            get { return new DSDControl(this.versionInformations); }
        }

        #endregion

        #region Fields

        private const string RegistrationNameElement = "RegistrationName";

        private const string RegistrationCompanyElement = "RegistrationCompany";

        private const string RegistrationCodeElement = "RegistrationCode";

        private const string RegistrationHardwareIdElement = "RegistrationHardwareId";
        
        /// <summary>
        /// Holds one entry per version and is filled by either RetrieveSectionData or
        /// LoadSectionData.
        /// </summary>
        private readonly List<DSDVersionInformation> versionInformations = new List<DSDVersionInformation>();

        /// <summary>
        /// These files are looked for in each version's application-data folder, in this order. The
        /// last one sits in a log subfolder, so its FileInfo.Name, which is the name that gets
        /// listed, is just debug.txt.
        /// </summary>
        private readonly string[] dsdFiles = { "dsd.ini", "licence.ini", "system.ini", @"log\debug.txt" };

        #endregion

        #region Properties

        /// <summary>
        /// Returns all registry keys where DSD is registered.
        /// </summary>
        protected static IEnumerable<RegistryKey> DSDRegistryKeys
        {
            get
            {
                // Subkeys under the current user come first, then those under the local machine.
                // All are opened read-only, and a hive without the key adds nothing.
                var keys = new List<RegistryKey>();

                var softwareKey = Registry.CurrentUser.OpenSubKey(@"Software\Lanrovel\DSD", false);

                if (softwareKey != null)
                {
                    foreach (var subKeyName in softwareKey.GetSubKeyNames())
                    {
                        var subKey = softwareKey.OpenSubKey(subKeyName, false);

                        if (subKey != null)
                        {
                            keys.Add(subKey);
                        }
                    }
                }

                // The Wow6432Node path is tried only when the native local-machine key is absent.
                softwareKey = Registry.LocalMachine.OpenSubKey(@"Software\Lanrovel\DSD", false) ?? Registry.LocalMachine.OpenSubKey(@"Software\Wow6432Node\Lanrovel\DSD", false);

                if (softwareKey != null)
                {
                    foreach (var subKeyName in softwareKey.GetSubKeyNames())
                    {
                        var subKey = softwareKey.OpenSubKey(subKeyName, false);

                        if (subKey != null)
                        {
                            keys.Add(subKey);
                        }
                    }
                }

                return keys;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Each key's Path value is taken as the install folder, which is searched for System.ini
        /// first and System.xml second. Any exception for a key is logged, and that key is skipped.
        /// </summary>
        private static IEnumerable<string> GetDSDVersions(IEnumerable<RegistryKey> registryKeys)
        {
            var dsdVersions = new List<string>();

            foreach (var registryKey in registryKeys)
            {
                try
                {
                    var applicationPath = registryKey.GetValue("Path").ToString();

                    if (!string.IsNullOrEmpty(applicationPath))
                    {
                        //// First check for the System.ini file.
                        var version = GetVersionfromIniFile(applicationPath);

                        //// If there is no System.ini file, check the System.xml file.
                        if (version == null)
                        {
                            version = GetVersionFromXmlFile(applicationPath);
                        }

                        if (version != null && CheckVersion(version) && !dsdVersions.Contains(version))
                        {
                            dsdVersions.Add(version);
                        }
                    }
                }
                catch (Exception ex)
                {
                    EasyPCDiagnosticsLogger.Log(ex.Message, EasyPCDiagnosticsLogType.Error);
                }
            }

            return dsdVersions;
        }

        private static string GetVersionfromIniFile(string path)
        {
            var systemIni = new FileInfo(Path.Combine(path, "System.ini"));

            if (systemIni.Exists)
            {
                TextReader textReader = new StreamReader(systemIni.FullName);

                string line;

                while ((line = textReader.ReadLine()) != null)
                {
                    if (line.Trim().StartsWith("appDataPath=", StringComparison.OrdinalIgnoreCase))
                    {
                        var regex = new Regex(@"V\d+\.\d+\.\d+\.\d+");

                        var match = regex.Match(line);

                        if (match.Success)
                        {
                            return match.Value;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Uses the same version match, but takes it from the value attribute of
        /// DSD/APPLICATION/appDataPath. Because the path starts at the document node, the root
        /// element must be named DSD. Load errors reach the caller's catch.
        /// </summary>
        private static string GetVersionFromXmlFile(string path)
        {
            var systemXml = new FileInfo(Path.Combine(path, "System.xml"));

            if (systemXml.Exists)
            {
                var systemXmlDocument = new XmlDocument();
                systemXmlDocument.Load(systemXml.FullName);

                var appDataPathNode = systemXmlDocument.SelectSingleNode("DSD/APPLICATION/appDataPath") as XmlElement;

                if (appDataPathNode != null)
                {
                    var appDataPath = appDataPathNode.GetAttribute("value");
                    var regex = new Regex(@"V\d+\.\d+\.\d+\.\d+");
                    var match = regex.Match(appDataPath);

                    if (match.Success)
                    {
                        return match.Value;
                    }
                }
            }

            return null;
        }

        private static bool CheckVersion(string value)
        {
            if (!string.IsNullOrEmpty(value))
            {
                if (value.StartsWith("V", StringComparison.OrdinalIgnoreCase))
                {
                    value = value.Substring(1);
                }

                Version version;

                if (System.Version.TryParse(value, out version) && version >= new Version(4, 1))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Builds the per-user application-data folder for this version and returns only those
        /// entries of dsdFiles that exist there, in array order.
        /// </summary>
        private IEnumerable<FileInfo> GetFiles(string dsdVersion)
        {
            var fileInfos = new List<FileInfo>();

            var applicationDataPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);

            var subPath = string.Format(CultureInfo.InvariantCulture, @"Lanrovel\DSD\{0}", dsdVersion);

            var dsdPath = Path.Combine(applicationDataPath, subPath);

            foreach (var dsdFile in this.dsdFiles)
            {
                var fileInfo = new FileInfo(Path.Combine(dsdPath, dsdFile));

                if (fileInfo.Exists)
                {
                    fileInfos.Add(fileInfo);
                }
            }

            return fileInfos;
        }

        /// <summary>
        /// Only licence.ini is parsed. Its keys are read from outside any section, which Open
        /// permits because true is passed. The name is the forename, a space and the user name,
        /// with missing parts empty; a file with neither yields a single space. Company and code
        /// stay null when they are absent.
        /// </summary>
        private static void LoadLicenseInformation(DSDVersionInformation dsdVersionInformation, FileInfo fileInfo)
        {
            if (string.Compare(fileInfo.Name, "licence.ini", StringComparison.OrdinalIgnoreCase) == 0)
            {
                var iniFileReader = IniFileReader.Open(fileInfo, true);

                var userName = iniFileReader.GetValue(string.Empty, "UserName") ?? string.Empty;
                var forename = iniFileReader.GetValue(string.Empty, "Forename") ?? string.Empty;
                dsdVersionInformation.RegistrationName = string.Format(CultureInfo.InvariantCulture, "{0} {1}", forename, userName);
                dsdVersionInformation.RegistrationCompany = iniFileReader.GetValue(string.Empty, "Company");
                dsdVersionInformation.RegistrationCode = iniFileReader.GetValue(string.Empty, "DSDKey");
            }
        }

        /// <summary>
        /// Only a return value of 1 counts as success. Any other result, or any exception, yields
        /// "-".
        /// </summary>
        private static string GetHardwareId()
        {
            try
            {
                var sb = new StringBuilder();

                var ret = NativeMethods.GetHardwareIdx86(0, sb);

                if (ret == 1)
                {
                    return sb.ToString();
                }

                return "-";
            }
            catch (Exception)
            {
                return "-";
            }
        }

        #endregion
    }
}
