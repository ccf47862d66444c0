/*
 * Loads product branding from a zip archive named brand.cfg that sits beside the assembly, and
 * exposes it through static members of BrandConfiguration. Initialize locates the file, and Read
 * resets the state and parses the OEMSettings.xml entry. It loads images from other entries of the
 * archive and fills in titles, company name, connection visibility, offline package patterns and
 * function sets. HasOEMSettings becomes true only after a complete OEM read.
 * PackageManagerOptions, ExportFormats, FunctionSet and CustomerCollection each parse their own
 * XML section. Afterwards StringExtensions swaps placeholders such as {EASY_STARTER} for the
 * configured or default titles, and the registry and data paths are built from the sanitized
 * company name.
 */
using Lanrovel.Engineering.OEMResources;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using System.Xml;
using Xceed.FileSystem;
using Xceed.Zip;

namespace Lanrovel.Engineering.OEMManagement
{
    // ****************************************************************************************************************

    internal static class BrandConfiguration
    {
        /// <summary>
        /// Each entry is a regular expression pattern taken from OfflinePackageNames/PackageName.
        /// Clear empties the list, so repeated reads do not accumulate patterns.
        /// </summary>
        private static readonly List<string> OfflinePackageNames = new List<string>();

        /// <summary>
        /// These product names are the fallbacks returned by Title, ApplicationLoaderTitle,
        /// FirmwareLoaderTitle and PackageManagerOptions.Title whenever no OEM value was read.
        /// </summary>
        internal const string ProductNameEASYStarter = "EASY Starter";

        internal const string ProductNamePackageManager = "EASY Package Manager";

        internal const string ProductNameApplicationLoader = "EASY Starter (Application Loader)";

        internal const string ProductNameFirmwareLoader = "EASY Starter (Firmware Loader)";

        /// <summary>
        /// Name of the configuration file in the file system.
        /// </summary>
        private const string ConfigurationFileName = "brand.cfg";

        /// <summary>
        /// The resource manager for OEM specific literals.
        /// </summary>
        private static ResourceManager resourceManager;

        /// <summary>
        /// The internal XML element of the OEM configuration file specific for connections.
        /// </summary>
        private static XmlElement connectionsElement;
        
        /// <summary>
        /// The customers read from the OEM configuration file.
        /// </summary>
        private static CustomerCollection customers;
        
        /// <summary>
        /// The functions read from the OEM configuration file.
        /// </summary>
        private static FunctionSet functions;

        /// <summary>
        /// Stores the title of the application loader.
        /// </summary>
        private static string applicationLoaderTitle;

        /// <summary>
        /// Stores the title of the firmware loader.
        /// </summary>
        private static string firmwareLoaderTitle;

        /// <summary>
        /// Stores the title of the EASY Starter.
        /// </summary>
        private static string title;

        /// <summary>
        /// Initializes the OEM settings.
        /// </summary>
        public static bool Initialize()
        {
            // CodeBase is a file URI, and Uri.LocalPath turns it into a file system path. As a
            // result, brand.cfg is looked up in the assembly's own directory, not in the working
            // directory.
            var assemblyPath = new Uri(typeof(BrandConfiguration).Assembly.CodeBase).LocalPath;
            var assemblyDirectoryPath = Path.GetDirectoryName(assemblyPath);
            // GetDirectoryName returns null for a root path. In that case no configuration is
            // read.
            if (assemblyDirectoryPath == null)
                return false;

            var configurationFile = new FileInfo(Path.Combine(assemblyDirectoryPath, ConfigurationFileName));
            // When brand.cfg is missing, the method returns false without calling Clear. The
            // static state keeps whatever it held, so PackageManagerSettings is still null if
            // Clear never ran.
            if (!configurationFile.Exists)
                return false;

            return Read(configurationFile);
        }

        /// <summary>
        /// Gets a value indicating whether OEM settings are defined.
        /// </summary>
        public static bool HasOEMSettings { get; private set; }

        /// <summary>
        /// Gets or sets the title of the main application.
        /// </summary>
        public static string CurrentApplicationTitle { get; set; }

        /// <summary>
        /// Gets the title of the EASY Starter.
        /// </summary>
        public static string Title
        {
            get
            {
                // An empty or missing Title element gives null through GetNodeContent, so the
                // getter falls back and returns "EASY Starter".
                return string.IsNullOrEmpty(title) ? ProductNameEASYStarter : title;
            }

            private set
            {
                title = value;
            }
        }

        /// <summary>
        /// Gets the title of the Firmware Loader.
        /// </summary>
        public static string FirmwareLoaderTitle
        {
            get
            {
                return string.IsNullOrEmpty(firmwareLoaderTitle) ? ProductNameFirmwareLoader : firmwareLoaderTitle;
            }

            private set
            {
                firmwareLoaderTitle = value;
            }
        }

        /// <summary>
        /// Gets the title of the Application Loader.
        /// </summary>
        public static string ApplicationLoaderTitle
        {
            get
            {
                return string.IsNullOrEmpty(applicationLoaderTitle) ? ProductNameApplicationLoader : applicationLoaderTitle;
            }

            private set
            {
                applicationLoaderTitle = value;
            }
        }

        /// <summary>
        /// Gets the splash screen image.
        /// </summary>
        public static Image SplashScreen { get; private set; }

        /// <summary>
        /// Gets the header image of a report (only for charts).
        /// </summary>
        public static Image ReportHeader { get; private set; }

        /// <summary>
        /// Gets the company name.
        /// </summary>
        public static string CompanyName { get; private set; }
        
        /// <summary>
        /// Gets the key of the company name.
        /// </summary>
        public static string CompanyNameKey
        {
            get
            {
                // Without a successful OEM read or without a company name, the key is the default
                // "Lanrovel". CompanyPath and the registry and data paths then use that name.
                if (!HasOEMSettings || string.IsNullOrEmpty(CompanyName))
                    return "Lanrovel";

                // Every character other than letters, digits, space and ~ ( ) . _ - becomes an
                // underscore, so the name fits into the paths built by CompanyPath. For example,
                // "A&B/C 1" gives "A_B_C 1".
                var regex = new System.Text.RegularExpressions.Regex("[^~()0-9 a-zA-Z._-]");
                return regex.Replace(CompanyName, "_");
            }
        }

        /// <summary>
        /// Gets a value indicating whether to use the char runtime help files as PDF files.
        /// </summary>
        public static bool HelpAsPDF { get; private set; }

        /// <summary>
        /// Gets the functions.
        /// </summary>
        public static FunctionSet Functions
        {
            get
            {
                // A new set is built on every access. Because FunctionSet.Add keeps the first
                // entry for a name, the precedence is: OEM functions, then package manager
                // functions, then installed customers. For example, if the OEM set removes "Trace"
                // and an installed customer adds it, the result keeps only the removed entry.
                var functions = new FunctionSet();
                functions.Add(BrandConfiguration.functions);
                
                // PackageManagerSettings is null until Clear or Read has run, and its Functions is
                // null when there is no PackageManagement section. Add ignores a null argument.
                functions.Add(PackageManagerSettings != null ? PackageManagerSettings.Functions : null);

                if (customers != null)
                {
                    foreach (var c in customers)
                    {
                        // Only customers whose Guid AddOnRegistry reports as installed contribute
                        // their function lists.
                        if (!AddOns.AddOnRegistry.IsInstalled(c.Id))
                            continue;

                        /*
                         * Hier wird für das Abonnement die Liste der erlaubten und nicht
                         * erlaubten Funktionen hinzugefügt.
                         */
                        functions.Add(c.Functions);
                    }
                }
                
                return functions;
            }
        }

        /// <summary>
        /// Gets a value indicating whether to remove licensed functions which are not available for the current OEM setting.
        /// </summary>
        public static bool RemoveLicensedFunctions { get; private set; }

        /// <summary>
        /// Gets the package manager settings.
        /// </summary>
        public static PackageManagerOptions PackageManagerSettings { get; private set; }

        /// <summary>
        /// Gets the export formats settings.
        /// </summary>
        public static ExportFormats ExportFormatsSettings { get; private set; }

        /// <summary>
        /// Clears all OEM settings to default.
        /// </summary>
        public static void Clear()
        {
            OfflinePackageNames.Clear();
            HasOEMSettings = false;
            Title = null;
            ApplicationLoaderTitle = null;
            FirmwareLoaderTitle = null;
            SplashScreen = null;
            ReportHeader = null;
            CompanyName = null;
            HelpAsPDF = false;
            // A fresh options object keeps PackageManagerSettings non-null after Clear, so its
            // Title falls back to "EASY Package Manager".
            PackageManagerSettings = new PackageManagerOptions();
        }

        /// <summary>
        /// Determines whether a package is provided offline.
        /// </summary>
        /// <param name="packageName">The package name to check.</param>
        /// <returns><c>true</c> if the package is provided offline; otherwise, <c>false</c>.</returns>
        public static bool IsOfflinePackage(string packageName)
        {
            // The patterns are unanchored, so "Motor" matches "MotorControl". An empty list gives
            // false. A new Regex is built for every pattern on every call.
            foreach (string s in OfflinePackageNames)
            {
                var regex = new System.Text.RegularExpressions.Regex(s);
                if (regex.IsMatch(packageName))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Determines whether a connection with a defined ID is displayed in the software or not.
        /// </summary>
        /// <param name="connectionId">Id of the connection to check.</param>
        /// <returns><c>true</c> if the connection is displayed; otherwise, <c>false</c>.</returns>
        public static bool IsConnectionVisible(string connectionId)
        {
            try
            {
                // Without a Connections element, every connection is visible.
                if (connectionsElement == null)
                    return true;

                // The Id is placed between double quotes in an XPath that is evaluated relative to
                // the Connections element.
                string xpath = string.Format(CultureInfo.InvariantCulture, "Connection[@Id=\"{0}\"]", connectionId);
                var node = connectionsElement.SelectSingleNode(xpath) as XmlElement;
                // An unknown Id falls back to VisibleDefault. If that attribute is missing,
                // GetAttribute returns an empty string, bool.Parse throws, and the catch below
                // yields false. bool.Parse accepts "true" in any letter case.
                if (node == null)
                    return bool.Parse(connectionsElement.GetAttribute("VisibleDefault"));

                return bool.Parse(node.GetAttribute("Visible"));
            }
            catch (Exception)
            {
                // Any parse or XPath failure hides the connection rather than showing it.
                return false;
            }
        }

        /// <summary>
        /// Gets the text of a connection if an OEM setting is defined.
        /// </summary>
        /// <param name="connectionId">Id of the connection to check.</param>
        /// <returns>The connection text.</returns>
        public static string GetConnectionText(string connectionId)
        {
            try
            {
                // A null result means there is no OEM text, and callers keep their own text.
                if (connectionsElement == null)
                    return null;

                string xpath = string.Format(CultureInfo.InvariantCulture, "Connection[@Id=\"{0}\"]", connectionId);
                var node = connectionsElement.SelectSingleNode(xpath) as XmlElement;
                if (node == null)
                    return null;

                var resourceId = node.GetAttribute("RID");
                if (string.IsNullOrEmpty(resourceId))
                    return null;

                // RID names a string in the resource set chosen in Read. Any exception during the
                // lookup, for example when no resource manager was created, ends as null in the
                // catch.
                return resourceManager.GetString(resourceId);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Replaces all OEM product names for a control by the correct names.
        /// </summary>
        /// <param name="control">The control to replace the product names.</param>
        public static void ReplaceProductNames(Control control)
        {
            // A null control is ignored.
            if (control == null)
                return;

            try
            {
                // Placeholders are replaced through the string extension below, and the same is
                // then done depth-first for the child controls. Exceptions are swallowed, so an
                // error on one control skips only its own remaining subtree.
                control.Text = control.Text.ReplaceProductNames();
                if (control.HasChildren)
                {
                    foreach (Control child in control.Controls)
                    {
                        ReplaceProductNames(child);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Reads the configuration file.
        /// </summary>
        /// <param name="configurationFile">Configuration file that contains all OEM settings.</param>
        private static bool Read(FileInfo configurationFile)
        {
            // Clear runs first, so titles, images, offline patterns, company name and
            // HasOEMSettings start from their defaults. HasOEMSettings stays false if anything
            // below fails.
            Clear();

            // The Xceed license key is assigned before any archive object is created.
            Licenser.LicenseKey = "YOUR-XCEED-LICENSE-KEY";
            AbstractFile diskFile = new DiskFile(configurationFile.FullName);
            // brand.cfg is opened as a zip archive. OEMSettings.xml and the image files it names
            // are entries of that archive.
            var archive = new ZipArchive(diskFile);
            archive.DefaultDecryptionPassword = "YOUR-ARCHIVE-PASSWORD";
            var oemSettingsFile = archive.GetFile("OEMSettings.xml");
            // If the settings entry is missing, the method returns false and the defaults from
            // Clear stay in place.
            if (oemSettingsFile == null || !oemSettingsFile.Exists)
                return false;

            try
            {
                var doc = new XmlDocument();
                // A null resolver keeps Load from fetching external DTDs or entities.
                doc.XmlResolver = null;
                doc.Load(oemSettingsFile.OpenRead());
                var root = doc.DocumentElement;
                if (root == null)
                    return false;

                // Prüfen, ob die allgemeinen OEM-Einstellungen verwendet werden soll.
                var useOemSettings = GetNodeContent(root, "UseOemSettings");
                // If UseOemSettings is missing or empty, only the function and customer lists are
                // read. HasOEMSettings stays false, but the method still reports success.
                if (string.IsNullOrEmpty(useOemSettings))
                {
                    HasOEMSettings = false;
                    functions = FunctionSet.Read(root);
                    customers = CustomerCollection.Read(root);
                    PackageManagerSettings = new PackageManagerOptions();
                    return true;
                }

                // Resource-Manager der Features initialisieren.
                var rm = GetNodeContent(root, "Resources");
                // Without a Resources entry, no resource manager is created here.
                if (!string.IsNullOrEmpty(rm))
                {
                    // The value names one of the generated resource classes. Example:
                    // "SolraliaResources" gives
                    // "Lanrovel.Engineering.OEMResources.SolraliaResources".
                    var resourceManagerName = string.Format(CultureInfo.InvariantCulture, "Lanrovel.Engineering.OEMResources.{0}", rm);
                    // The base name is resolved against the resources embedded in this assembly.
                    resourceManager = new ResourceManager(resourceManagerName, typeof(BrandConfiguration).Assembly);
                }

                // A missing or empty element stores null, so the Title getter returns its default.
                Title = GetNodeContent(root, "Title");

                var splashImageFileName = GetNodeContent(root, "SplashScreenFile");
                if (!string.IsNullOrEmpty(splashImageFileName))
                {
                    // The file name is a path of an entry inside the same archive, not a path on
                    // disk.
                    var file = archive.GetFile(splashImageFileName);
                    if (file != null && file.Exists)
                    {
                        try
                        {
                            // An entry that is not a valid image leaves SplashScreen null, and
                            // reading continues with the remaining settings.
                            SplashScreen = Image.FromStream(file.OpenRead());
                        }
                        catch
                        {
                            SplashScreen = null;
                        }
                    }
                }

                // Both loader titles behave like Title: a missing element means the getter returns
                // its built-in product name.
                ApplicationLoaderTitle = GetNodeContent(root, "ApplicationLoaderTitle");
                FirmwareLoaderTitle = GetNodeContent(root, "FirmwareLoaderTitle");

                // The report header image follows the same rules as the splash screen: it is an
                // archive entry, and a failure leaves it null.
                var reportImageFileName = GetNodeContent(root, "ReportHeaderFile");
                if (!string.IsNullOrEmpty(reportImageFileName))
                {
                    var file = archive.GetFile(reportImageFileName);
                    if (file != null && file.Exists)
                    {
                        try
                        {
                            ReportHeader = Image.FromStream(file.OpenRead());
                        }
                        catch
                        {
                            ReportHeader = null;
                        }
                    }
                }

                
                // Both classes parse their own sections of the root. CsvExportSettings stays null
                // when there is no CSV element.
                PackageManagerSettings = PackageManagerOptions.Read(root);
                ExportFormatsSettings = ExportFormats.Read(root);

                // The raw name is stored here; CompanyNameKey sanitizes it again on every access.
                CompanyName = GetNodeContent(root, "CompanyName");

                var helpAsPdf = GetNodeContent(root, "HelpAsPDF");
                // Only "true" in any letter case enables PDF help. Values such as "yes" or "1", or
                // a missing element, leave it false.
                if (string.IsNullOrEmpty(helpAsPdf))
                    HelpAsPDF = false;
                else
                    HelpAsPDF = helpAsPdf.ToLowerInvariant() == "true";

                /* Lesen der offline nutzbaren Pakete. */
                var packageNodes = root.SelectNodes("OfflinePackageNames/PackageName");
                // Whitespace-only entries are skipped. Every other text is later compiled as a
                // regular expression by IsOfflinePackage.
                if (packageNodes != null)
                {
                    foreach (XmlElement node in packageNodes)
                    {
                        if (!string.IsNullOrWhiteSpace(node.InnerText))
                            OfflinePackageNames.Add(node.InnerText);
                    }
                }

                // The element is kept for later queries by IsConnectionVisible and
                // GetConnectionText. It is null when absent, which makes every connection visible.
                connectionsElement = root.SelectSingleNode("Connections") as XmlElement;
                functions = FunctionSet.Read(root);

                // Only the presence of the element counts, not its content. For example,
                // <RemoveLicensedFunctions/> gives true.
                RemoveLicensedFunctions = root["RemoveLicensedFunctions"] != null;
            }
            catch
            {
                // Any exception, such as malformed XML or a function name listed twice under
                // Remove, returns false. Values assigned before the failure stay set, but
                // HasOEMSettings remains false.
                return false;
            }

            // This line is reached only after every section has been parsed without an exception.
            HasOEMSettings = true;
            return true;
        }

        /// <summary>
        /// The key path is "Software\" followed by CompanyPath, for example "Software\Lanrovel"
        /// without OEM settings. It is handed to RegistryReader.GetKeyFromLocalMachine.
        /// </summary>
        public static Microsoft.Win32.RegistryKey GetRegistryKeyFromToolRegistration()
        {
            var key = string.Format(CultureInfo.InvariantCulture, @"Software\{0}", CompanyPath);
            var result = RegistryReader.GetKeyFromLocalMachine(key, false, true);
            return result;
        }

        public static Microsoft.Win32.RegistryKey GetRegistryKeyFromToolRegistration(string path)
        {
            // For example, path "Tools" without OEM settings gives "Software\Lanrovel\Tools".
            var key = string.Format(CultureInfo.InvariantCulture, @"Software\{0}\{1}", CompanyPath, path);
            var result = RegistryReader.GetKeyFromLocalMachine(key, false, true);
            return result;
        }


        /// <summary>
        /// Gets the path to the application data of the software.
        /// </summary>
        /// <returns>The path to the application data of the software.</returns>
        public static string ApplicationDataPath
        {
            get
            {
                // Without OEM settings, this gives the roaming application data folder plus
                // "Lanrovel\EASY Starter". The "EASY Starter" folder name is fixed and does not
                // follow Title.
                var path = string.Format(CultureInfo.InvariantCulture, @"{0}\EASY Starter", CompanyPath);
                var appData = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), path);
                return appData;
            }
        }

        /// <summary>
        /// Gets the path to the common application data of the software.
        /// </summary>
        /// <returns>The path to the common application data of the software.</returns>
        public static string CommonApplicationDataPath
        {
            get
            {
                // Same layout as ApplicationDataPath, but under the machine-wide common
                // application data folder.
                var path = string.Format(CultureInfo.InvariantCulture, @"{0}\EASY Starter", CompanyPath);
                var appData = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), path);
                return appData;
            }
        }

        private static string CompanyPath
        {
            get
            {
                var company = "Lanrovel";
                // The sanitized OEM name is used only after a successful OEM read; otherwise
                // "Lanrovel" is kept.
                if (HasOEMSettings && !string.IsNullOrEmpty(CompanyNameKey))
                {
                    company = CompanyNameKey;
                }

                return company;
            }
        }

        /// <summary>
        /// Gets a node contents.
        /// </summary>
        /// <param name="parentNode">The parent XML node.</param>
        /// <param name="xpath">The XPath to the requested node.</param>
        /// <returns>Requested node contents.</returns>
        private static string GetNodeContent(XmlNode parentNode, string xpath)
        {
            // The XPath is evaluated relative to parentNode. Empty text returns null, so callers
            // treat empty elements the same as missing ones.
            var node = parentNode.SelectSingleNode(xpath);
            if (node != null && !string.IsNullOrEmpty(node.InnerText))
                return node.InnerText;
            else
                return null;
        }
    }

    // ****************************************************************************************************************

    internal class PackageManagerOptions
    {
        /// <summary>
        /// This defaults to true, so the address stays editable when there is no
        /// PackageServerAddress element.
        /// </summary>
        private bool isAddressEditable = true;

        private string title;

        public static PackageManagerOptions Read(XmlElement parentElement)
        {
            var packageManager = new PackageManagerOptions();

            // A null parent or a missing PackageManagement section gives the defaults: the default
            // title, no address, an editable address and null Functions.
            if (parentElement != null)
            {
                var packageManagement = parentElement.SelectSingleNode("PackageManagement");
                if (packageManagement != null)
                {
                    var element = packageManagement["PackageManagerTitle"];
                    if (element != null)
                    {
                        packageManager.Title = element.InnerText;
                    }

                    element = packageManagement["PackageServerAddress"];
                    if (element != null)
                    {
                        packageManager.PackageServerAddress = element.InnerText;

                        // A missing or unparseable IsEditable value, such as "no", counts as true.
                        // Only a value that bool.TryParse reads as false, such as "False", locks
                        // the address.
                        var isEditable = element.GetAttribute("IsEditable");
                        bool result;
                        if (!bool.TryParse(isEditable, out result))
                            result = true;

                        packageManager.IsAddressEditable = result;
                    }

                    // SelectSingleNode returns an XmlNode, hence the cast. The functions come from
                    // the Functions child of PackageManagement, with the same Remove/Add layout as
                    // the root.
                    packageManager.Functions = FunctionSet.Read(packageManagement as XmlElement);
                }
            }

            return packageManager;
        }

        public string Title
        {
            get
            {
                // An empty or missing PackageManagerTitle falls back to "EASY Package Manager".
                return string.IsNullOrEmpty(title) ? BrandConfiguration.ProductNamePackageManager : title;
            }

            private set
            {
                title = value;
            }
        }

        public string PackageServerAddress { get; private set; }

        public FunctionSet Functions { get; private set; }

        public bool IsAddressEditable { get => isAddressEditable; private set => isAddressEditable = value; }
    }

    // ****************************************************************************************************************

    internal class ExportFormats
    {
        internal static ExportFormats Read(XmlElement parentElement)
        {
            var result = new ExportFormats();
            // parentElement must not be null here; BrandConfiguration.Read passes the document
            // root.
            var node = parentElement.SelectSingleNode("ExportFormats");
            if (node != null)
            {
                var element = node["CSV"];
                if (element != null)
                {
                    // ReduceHeader is true whenever a ReduceHeader child exists, whatever its
                    // content.
                    result.CsvExportSettings = new CsvExportOptions()
                    {
                        ReduceHeader = element["ReduceHeader"] != null
                    };
                }
            }

            return result;
        }

        public CsvExportOptions CsvExportSettings { get; private set; }
    }

    // ****************************************************************************************************************

    internal class CsvExportOptions
    {
        public bool ReduceHeader { get; internal set; }
    }

    // ****************************************************************************************************************

    internal class FunctionChange
    {
        public FunctionChange(string name)
        {
            this.Name = name;
        }

        public string Name { get; private set; }

        /// <summary>
        /// A name listed under both Remove and Add has both flags set on the same object.
        /// </summary>
        public bool IsAdded { get; internal set; }

        public bool IsRemoved { get; internal set; }
    }

    // ****************************************************************************************************************

    internal class FunctionSet
    {
        /// <summary>
        /// The dictionary is keyed by function name with the default case-sensitive ordinal
        /// comparer, so "Trace" and "trace" are separate entries.
        /// </summary>
        private readonly Dictionary<string, FunctionChange> functions = new Dictionary<string, FunctionChange>();

        public bool IsFunctionAdded(string name)
        {
            // An unknown name gives false from both queries.
            var result = (functions.ContainsKey(name)) ? functions[name].IsAdded : false;
            return result;
        }

        public bool IsFunctionRemoved(string name)
        {
            var result = (functions.ContainsKey(name)) ? functions[name].IsRemoved : false;
            return result;
        }

        #region Read OEM XML Configuration File

        internal static FunctionSet Read(XmlElement parentElement)
        {
            var functions = new FunctionSet();
            if (parentElement == null)
                return functions;

            var funcs = parentElement["Functions"];
            if (funcs == null)
                return functions;

            var removeFunctions = funcs["Remove"];  // remove functions of the main application
            if (removeFunctions != null)
            {
                // Remove is processed first. A name that appears twice under Remove makes
                // Dictionary.Add throw an ArgumentException.
                var removedFuncs = ReadFunctions(removeFunctions);
                foreach (FunctionChange func in removedFuncs)
                {
                    func.IsRemoved = true;
                    functions.functions.Add(func.Name, func);
                }
            }

            var addFunctions = funcs["Add"];        // add functions to the main application
            if (addFunctions != null)
            {
                var addedFuncs = ReadFunctions(addFunctions);
                foreach (FunctionChange func in addedFuncs)
                {
                    // A name already marked removed only gets IsAdded set, keeping one entry. A
                    // duplicate under Add just sets the flag again.
                    if (functions.functions.ContainsKey(func.Name))
                    {
                        var f = functions.functions[func.Name];
                        f.IsAdded = true;
                    }
                    else
                    {
                        func.IsAdded = true;
                        functions.functions.Add(func.Name, func);
                    }
                }
            }

            return functions;
        }
        #endregion

        internal void Add(FunctionSet funcs)
        {
            if (funcs == null)
                return;

            // The first entry wins: names already present keep their FunctionChange. New entries
            // are the same objects held by funcs, not copies.
            foreach (KeyValuePair<string, FunctionChange> func in funcs.functions)
            {
                if (!functions.ContainsKey(func.Key))
                    functions.Add(func.Key, func.Value);
            }
        }

        #region Read Function Names of the OEM XML Configuration File

        private static IEnumerable<FunctionChange> ReadFunctions(XmlElement parentElement)
        {
            var list = new List<FunctionChange>();

            var funcNodes = parentElement.SelectNodes("Function");
            if (funcNodes != null)
            {
                foreach (XmlElement funcNode in funcNodes)
                {
                    // A Function element without a Name attribute yields an empty-string name.
                    var name = funcNode.GetAttribute("Name");
                    list.Add(new FunctionChange(name));
                }
            }

            return list;
        }

        #endregion Read Function Names of the OEM XML Configuration File
    }

    // ****************************************************************************************************************

    internal class Customer
    {
        /// <summary>
        /// Functions is not set here; ReadCustomers assigns it after construction.
        /// </summary>
        public Customer(Guid id, string name)
        {
            this.Id = id;
            this.Name = name;
        }

        public Guid Id { get; set; }

        public string Name { get; set; }

        public FunctionSet Functions { get; set; }
    }

    // ****************************************************************************************************************

    internal class CustomerCollection : IEnumerable<Customer>
    {
        /// <summary>
        /// The dictionary is keyed by the Guid parsed from each Customer element's Key attribute.
        /// </summary>
        private readonly Dictionary<Guid, Customer> customers = new Dictionary<Guid, Customer>();

        internal static CustomerCollection Read(XmlElement parentElement)
        {
            var collection = new CustomerCollection();
            if (parentElement == null)
                return collection;

            var node = parentElement["Customers"];
            if (node == null)
                return collection;

            foreach (var customer in ReadCustomers(node))
            {
                // Two customers with the same Guid make Dictionary.Add throw an ArgumentException.
                collection.customers.Add(customer.Id, customer);
            }

            return collection;
        }

        private static IEnumerable<Customer> ReadCustomers(XmlElement parentElement)
        {
            var list = new List<Customer>();

            var funcNodes = parentElement.SelectNodes("Customer");
            if (funcNodes != null)
            {
                foreach (XmlElement funcNode in funcNodes)
                {
                    var key = funcNode.GetAttribute("Key");
                    Guid guid;
                    // A customer whose Key is missing or not a valid Guid is skipped silently.
                    if (!Guid.TryParse(key, out guid))
                        continue;

                    var name = funcNode.GetAttribute("Name");
                    var customer = new Customer(guid, name);
                    // Each Customer element may carry its own Functions section with the same
                    // Remove/Add layout.
                    customer.Functions = FunctionSet.Read(funcNode);
                    list.Add(customer);
                }
            }

            return list;
        }

        public IEnumerator<Customer> GetEnumerator()
        {
            // The value collection's struct enumerator is boxed and cast to IEnumerator<Customer>,
            // which it implements.
            return this.customers.Values.GetEnumerator() as IEnumerator<Customer>;
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    // ****************************************************************************************************************

    internal static class StringExtensions
    {
        public static string ReplaceProductNames(this string value)
        {
            // Null or empty input is returned unchanged.
            if (string.IsNullOrEmpty(value))
                return value;

            var result = value;
            // Title and the two loader titles never return empty because of their fallbacks, so
            // their placeholders are always replaced. PackageManagerSettings is the only one
            // checked for null. For example, without OEM settings "{APP_LOAD} ready" becomes "EASY
            // Starter (Application Loader) ready".
            if (!string.IsNullOrEmpty(OEMManagement.BrandConfiguration.Title))
            {
                result = result.Replace("{EASY_STARTER}", OEMManagement.BrandConfiguration.Title);
            }

            if (OEMManagement.BrandConfiguration.PackageManagerSettings != null && !string.IsNullOrEmpty(OEMManagement.BrandConfiguration.PackageManagerSettings.Title))
            {
                result = result.Replace("{PAC_MAN}", OEMManagement.BrandConfiguration.PackageManagerSettings.Title);
            }

            if (!string.IsNullOrEmpty(OEMManagement.BrandConfiguration.ApplicationLoaderTitle))
            {
                result = result.Replace("{APP_LOAD}", OEMManagement.BrandConfiguration.ApplicationLoaderTitle);
            }

            if (!string.IsNullOrEmpty(OEMManagement.BrandConfiguration.FirmwareLoaderTitle))
            {
                result = result.Replace("{FIRM_LOAD}", OEMManagement.BrandConfiguration.FirmwareLoaderTitle);
            }

            return result;
        }

        public static string ReplaceCompanyName(this string value)
        {
            if (string.IsNullOrEmpty(value))
                return value;

            var result = value.Replace("{OEM_COMPANY}", string.IsNullOrEmpty(OEMManagement.BrandConfiguration.CompanyName) ? "Lanrovel" : OEMManagement.BrandConfiguration.CompanyName);
            return result;
        }
    }
}
