/*
 * Two import strategies turn a chosen file into the content of an LPK package.
 * ApplicationImportStrategy accepts an existing .ldp file whose first main document is an
 * application document. It fills the manifest from that application's identity and makes the LDP
 * the package's only module, versioned with the LDP version. ApplicationTemplateImportStrategy
 * accepts an XML file whose root element is ApplicationTemplate. The internal ApplicationTemplate
 * class loads that XML once and answers every query with an XPath lookup, and the strategy copies
 * those answers into manifest fields and properties. Both Import methods clear the package's
 * modules before adding new ones, so a successful import replaces the earlier module list.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Ldp;
using Lanrovel.Engineering.PackageManagement.Contracts.Model;
using Lanrovel.Engineering.PackageManagement.Contracts.Services;
using Lanrovel.Engineering.Lpk;
using Lanrovel.Implementations.Packages.Model;
using Lanrovel.PackageStrategy.ImportStrategyLibrary.Properties;
using Lanrovel.SystemManagement.Utilities;
using Microsoft.Practices.Unity;

namespace Lanrovel.PackageStrategy.ImportStrategyLibrary
{
    public class ApplicationImportStrategy : DefaultImportStrategy
    {
        #region Properties

        /// <summary>
        /// Filled through the [Dependency] setter. While the field is null, the getter first calls
        /// SystemManager.InjectServices on this object, then returns the field as it stands after
        /// that call.
        /// </summary>
        private IPackageManager packageManager;
        [Dependency]
        public IPackageManager PackageManager
        {
            get
            {
                if (packageManager == null)
                    SystemManager.InjectServices(this);
                return packageManager;
            }
            set { packageManager = value; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Detection opens and reads the LDP itself, so every call costs a file open. A null
        /// argument throws ArgumentNullException from IsApplication instead of returning false.
        /// </summary>
        public override bool IsSupported(FileInfo import)
        {
            return IsApplication(import);
        }

        public override string DisplayName
        {
            get { return Resources.ApplicationDescriptionImportText; }
        }

        public override string ImportFileSelectText
        {
            get { return Resources.ApplicationDescriptionSelectText; }
        }

        /// <summary>
        /// The file is validated twice: once by IsApplication, then again while reading. The
        /// results are Error for an invalid file, NothingToDo when the package already holds a
        /// module of that name at the same or a newer version, and Ok after the manifest and
        /// modules are rebuilt.
        /// </summary>
        public override IImportResult Import(Lanrovel.Engineering.Lpk.LPK package, FileInfo importInfo, bool forceImport)
        {
            if (package == null)
                throw new ArgumentNullException("package");
            var result = ImportResult.NothingToDo;

            var import = importInfo;
            // IsApplication runs before the null test, so a null importInfo throws
            // ArgumentNullException there. A missing file, a wrong extension or a non-application
            // LDP gives an Error result.
            if (!IsApplication(importInfo) || import == null)
            {
                return new ImportResultObject(import, package, ImportResult.Error,
                    Resources.ApplicationDescriptionNotValid);
            }

            // The LDP is opened read-only. The finally block closes it on every path out of the
            // try, including the early returns.
            var ldp = new LDP();
            try
            {
                ldp.Open(import.FullName, FileAccess.Read);
                // get main document name. as LDP now is open we can disregard culture
                IList<string> documentNames = ldp.GetMainDocumentNames();
                if (documentNames.Count == 0)
                {
                    return new ImportResultObject(import, package, ImportResult.Error,
                    Resources.ApplicationDescriptionNotValid);
                }

                // if LDP isn't newer than the module in the LPK
                // return.
                var module = package.GetModule(import.Name);
                // Example: an existing module at 1.2 and an LDP at 1.2 gives NothingToDo, while an
                // LDP at 1.3 or forceImport = true goes on to rebuild. Modules are matched by file
                // name only.
                if (module != null && module.Version >= ldp.Version && !forceImport)
                {
                    return new ImportResultObject(import, package, ImportResult.NothingToDo);
                }

                //we use the neutral culture to read out the lxd
                //this should always be available
                var lxd = ldp.GetLXD(documentNames[0]);

                // Only this branch changes the package. Reaching the else leaves the package
                // untouched and returns an Error result.
                if (lxd.IsApplicationDocument)
                {
                    package.PackageManifest.Content = "ApplicationDescription";
                    package.PackageManifest.InstallStrategyName = "ApplicationDescriptionStrategy";

                    // The invariant package name joins identity name and version, e.g. Name "Pump"
                    // with Version 2.1 gives "Pump V2.1". The display path is the single node
                    // holding that name.
                    var identity = lxd.Application.ApplicationIdentity;
                    package.PackageManifest.PackageName.Text = String.Format(CultureInfo.InvariantCulture, "{0} V{1}",
                        identity.Name, identity.Version);
                    package.PackageManifest.SetDisplayNodes(new[] { identity.Name }, CultureInfo.InvariantCulture);

                    package.ClearModules();
                    // ClearModules runs first, so the LDP becomes the only module. Going through
                    // the PackageManager property triggers the lazy injection.
                    PackageManager.AddModule(package, import, ldp.Version);
                }
                else
                {
                    return new ImportResultObject(import, package, ImportResult.Error,
                    Resources.DeviceDescriptionNotValid);
                }
            }
            finally
            {
                // Exceptions from Open or GetLXD are not caught here and reach the caller after
                // this Close, unlike in IsApplication, which turns them into false.
                ldp.Close();
            }
            // Reached only after the application branch has rebuilt the package.
            result = ImportResult.Ok;
            return new ImportResultObject(import, package, result);
        }

        /// <summary>
        /// The cheap checks run before the LDP is opened: the file must exist and have the
        /// extension ".ldp", compared ignoring case so ".LDP" passes. Only the first main document
        /// decides the answer. Any exception while reading yields false rather than propagating.
        /// </summary>
        private static bool IsApplication(FileInfo import)
        {
            if (import == null)
                throw new ArgumentNullException("import");

            // is file avail?
            if (!import.Exists)
                return false;

            if (String.Compare(import.Extension, ".ldp", StringComparison.OrdinalIgnoreCase) != 0)
                return false;

            var ldp = new LDP();
            try
            {
                ldp.Open(import.FullName, FileAccess.Read);
                // get main document name. as LDP now is open we can disregard culture
                IList<string> documentNames = ldp.GetMainDocumentNames();
                if (documentNames.Count == 0)
                    return false;

                //we use the neutral culture to read out the lxd
                //this should always be available
                var lxd = ldp.GetLXD(documentNames[0]);

                if (lxd.IsApplicationDocument)
                    return true;
                return false;
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                ldp.Close();
            }
        }
        #endregion
    }

    /// <summary>
    /// If the XML cannot be loaded, every getter falls back: Unknown for Type, null for
    /// DisplayNodes and the device values, an empty list for Files, and fixed defaults for Name,
    /// Version, Manufacturer and the descriptions.
    /// </summary>
    internal class ApplicationTemplate
    {
        private readonly FileInfo applicationTemplateFile;
        private readonly System.Xml.XmlDocument applicationTemplateDocument = new System.Xml.XmlDocument();

        public ApplicationTemplate(FileInfo applicationTemplateFile)
        {
            this.applicationTemplateFile = applicationTemplateFile;
            try
            {
                applicationTemplateDocument.Load(applicationTemplateFile.FullName);
            }
            catch
            {
                // A null document marks the file as unreadable, and every member tests for it
                // before running XPath.
                applicationTemplateDocument = null;
            }
        }

        public Boolean IsApplicationTemplate
        {
            get
            {
                // The root element name must equal "ApplicationTemplate" exactly, with case
                // counted.
                return (applicationTemplateDocument != null && applicationTemplateDocument.DocumentElement != null && applicationTemplateDocument.DocumentElement.Name == "ApplicationTemplate");
            }
        }

        public ApplicationTemplateType Type
        {
            get
            {
                if (applicationTemplateDocument == null)
                    return ApplicationTemplateType.Unknown;

                // These XPath expressions are relative to the document node, so they only match
                // when the root element is ApplicationTemplate.
                var node = applicationTemplateDocument.SelectSingleNode("ApplicationTemplate/Application/Type");
                if (node == null)
                    return ApplicationTemplateType.Unknown;
                // Exactly "Lanrovel" (case-sensitive) means Lanrovel. Any other text, including
                // empty, means User; Unknown needs the node to be absent.
                if (node.InnerText == "Lanrovel")
                    return ApplicationTemplateType.Lanrovel;
                return ApplicationTemplateType.User;
            }
        }

        public String Name
        {
            // The default applies only when no Name element exists. An empty Name element returns
            // an empty string.
            get { return GetApplicationProperty("Name", null, null) ?? "Application Template"; }
        }

        public IEnumerable<FileInfo> Files
        {
            get
            {
                var result = new List<FileInfo>();
                if (applicationTemplateDocument == null)
                    return result;

                // Each non-empty File text is resolved against the template file's directory.
                // Entries whose file does not exist are dropped without notice. Order follows the
                // XML, and duplicates are kept.
                var nodes = applicationTemplateDocument.SelectNodes("ApplicationTemplate/Application/Files/File");
                if (nodes == null || nodes.Count == 0)
                    return result;
                foreach (System.Xml.XmlNode node in nodes)
                {
                    if (string.IsNullOrEmpty(node.InnerText))
                        continue;
                    var file = applicationTemplateFile.Directory.AddFileName(node.InnerText);
                    if (file.Exists)
                        result.Add(file);
                }

                return result;
            }
        }

        /// <summary>
        /// Returns null when there is no document or no Device element. Otherwise it returns up to
        /// two nodes, Family then Type, and skips an empty or absent attribute; e.g.
        /// Family="Drives" without Type gives ["Drives"].
        /// </summary>
        public String[] DisplayNodes
        {
            get
            {
                if (applicationTemplateDocument == null)
                    return null;
                var node = applicationTemplateDocument.SelectSingleNode("ApplicationTemplate/Device")
                           as System.Xml.XmlElement;
                if (node == null)
                    return null;

                var result = new List<string>();
                String family = node.GetAttribute("Family");
                if (!string.IsNullOrEmpty(family))
                    result.Add(family);
                String type = node.GetAttribute("Type");
                if (!string.IsNullOrEmpty(type))
                    result.Add(type);
                return result.ToArray();
            }
        }

        public String DeviceProductKey
        {
            get
            {
                if (applicationTemplateDocument == null)
                    return null;

                var node = applicationTemplateDocument.SelectSingleNode("ApplicationTemplate/Device")
                           as System.Xml.XmlElement;
                if (node == null)
                    return null;

                // GetAttribute returns an empty string, not null, for a missing attribute. Null
                // comes back only when there is no document or no Device element; the same holds
                // for DeviceVersion.
                return node.GetAttribute("ProductKey");
            }
        }

        public String DeviceVersion
        {
            get
            {
                if (applicationTemplateDocument == null)
                    return null;
                var node = applicationTemplateDocument.SelectSingleNode("ApplicationTemplate/Device")
                           as System.Xml.XmlElement;
                if (node == null)
                    return null;

                return node.GetAttribute("Version");
            }
        }

        public String Version
        {
            // Like Name, these defaults ("1.0", and an empty string for Manufacturer) replace only
            // a missing element, not an empty one.
            get { return GetApplicationProperty("Version", null, null) ?? "1.0"; }
        }

        public String Manufacturer
        {
            get { return GetApplicationProperty("Manufacturer", null, null) ?? String.Empty; }
        }

        public String DescriptionEn
        {
            // Selects the Description element whose Language attribute is "en"; DescriptionDe does
            // the same with "de".
            get { return GetApplicationProperty("Description", "Language", "en") ?? String.Empty; }
        }

        public String DescriptionDe
        {
            get { return GetApplicationProperty("Description", "Language", "de") ?? String.Empty; }
        }

        private string GetApplicationProperty(string name, string attributeName, string attributeValue)
        {
            if (applicationTemplateDocument != null)
            {
                string xpath = String.IsNullOrEmpty(attributeName) ?
                    String.Format(CultureInfo.InvariantCulture, "ApplicationTemplate/Application/{0}", name) :
                    String.Format(CultureInfo.InvariantCulture, "ApplicationTemplate/Application/{0}[@{1}='{2}']", name, attributeName, attributeValue);
                var node = applicationTemplateDocument.SelectSingleNode(xpath);
                if (node != null)
                {
                    return node.InnerText;
                }
            }

            return null;
        }
    }

    /// <summary>
    /// Handles XML application templates. The Type element decides whether the package content is a
    /// product template or a user template.
    /// </summary>
    public class ApplicationTemplateImportStrategy : DefaultImportStrategy
    {
        /// <summary>
        /// Null gives false instead of throwing. Each call loads and parses the whole XML file once
        /// more.
        /// </summary>
        public override bool IsSupported(FileInfo import)
        {
            if (import == null)
                return false;

            var applicationTemplate = new ApplicationTemplate(import);

            return applicationTemplate.IsApplicationTemplate;
        }

        public override string DisplayName
        {
            get { return Resources.ApplicationTemplateImportText; }
        }

        public override string ImportFileSelectText
        {
            get { return Resources.ApplicationTemplateSelectText; }
        }

        public override IImportResult Import(Lanrovel.Engineering.Lpk.LPK package, FileInfo importInfo, bool forceImport)
        {
            if (package == null)
                throw new ArgumentNullException("package");
            if (importInfo == null)
                throw new ArgumentNullException("importInfo");

            var import = importInfo;
            if (import == null || !import.Exists)
                throw new ArgumentException("Application template file does not exists.");

            package.PackageManifest.PackageName.Text = import.Name;
            // The package name has already been set to the file name at this point, so an Error
            // return still leaves that name on the package.
            var applicationTemplate = new ApplicationTemplate(import);

            // Type is Unknown only when the Application/Type element is absent, so a template
            // without it is rejected even when the root element is correct.
            if (!applicationTemplate.IsApplicationTemplate || applicationTemplate.Type == ApplicationTemplateType.Unknown)
            {
                return new ImportResultObject(importInfo, package, ImportResult.Error, Resources.ErrorApplicationTemplateFormat);
            }

            // Settings the name of the Package and of the properties.
            package.PackageManifest.Content = applicationTemplate.Type == ApplicationTemplateType.Lanrovel ? "ApplicationTemplate" : "UserApplicationTemplate";
            package.PackageManifest.InstallStrategyName = "ApplicationTemplateStrategy";
            package.PackageManifest.PackageName.Text = applicationTemplate.Name;
            package.PackageManifest.SetDisplayNodes(applicationTemplate.DisplayNodes, CultureInfo.InvariantCulture);
            package.PackageManifest.Properties["ApplicationVersion"] = applicationTemplate.Version;
            package.PackageManifest.Properties["ApplicationManufacturer"] = applicationTemplate.Manufacturer;
            package.PackageManifest.Properties["ApplicationDescriptionEn"] = applicationTemplate.DescriptionEn;
            package.PackageManifest.Properties["ApplicationDescriptionDe"] = applicationTemplate.DescriptionDe;
            package.PackageManifest.Properties["DeviceProductKey"] = applicationTemplate.DeviceProductKey;
            package.PackageManifest.Properties["DeviceVersion"] = applicationTemplate.DeviceVersion;

            package.ClearModules();
            // The package manager comes from the SystemManager service lookup here, not from an
            // injected property. The template itself is added first and each listed file after it.
            // All of them get new Version(), that is 0.0.
            var packageManager = Engineering.SystemManager.GetService<IPackageManager>();
            packageManager.AddModule(package, import, new Version());
            foreach (FileInfo file in applicationTemplate.Files)
            {
                packageManager.AddModule(package, file, new Version());
            }

            var result = ImportResult.Ok;
            return new ImportResultObject(import, package, result);
        }
    }
}
