/*
 * Imports an LDP whose first main document is a device or device module description. Recognition
 * is delegated to the package strategy manager. Import reads the LXD with all string-table
 * cultures. It also reads an optional sidecar "<name>.xml" next to the LDP that lists extra files
 * with versions and properties. It then compares the LDP version and every extra file's version
 * with the package's modules and rebuilds only when something is newer, missing or forced. A
 * rebuild rewrites the manifest, replaces all modules (LDP first, then extra files) and copies the
 * sidecar's package properties.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Configuration;
using Lanrovel.Engineering.Configuration.Contracts.Services;
using Lanrovel.Engineering.Ldp;
using Lanrovel.Engineering.Lpk.Manifest;
using Lanrovel.Engineering.PackageManagement.Contracts.Model;
using Lanrovel.Engineering.PackageManagement.Contracts.Services;
using Lanrovel.Engineering.Lpk;
using Lanrovel.Implementations.Packages.Model;
using Lanrovel.PackageStrategy.ImportStrategyLibrary.Properties;
using Lanrovel.SystemManagement.Utilities;
using Microsoft.Practices.Unity;

namespace Lanrovel.PackageStrategy.ImportStrategyLibrary
{
    public class DeviceDescriptionImportStrategy : DefaultImportStrategy
    {
        #region Properties

        /// <summary>
        /// Each of these services follows the same lazy pattern. While its field is null, the
        /// getter calls SystemManager.InjectServices on this object and then returns the field.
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

        private IPackageStrategyManager packageStrategyManager;
        [Dependency]
        public IPackageStrategyManager PackageStrategyManager
        {
            get
            {
                if (packageStrategyManager == null)
                    SystemManager.InjectServices(this);
                return packageStrategyManager;
            }
            set { packageStrategyManager = value; }
        }

        private IConfiguration configuration;
        [Dependency]
        public IConfiguration Configuration
        {
            get
            {
                if (configuration == null)
                    SystemManager.InjectServices(this);
                return configuration;
            }
            set { configuration = value; }
        }

        #endregion

        #region Methods

        public override bool IsSupported(FileInfo import)
        {
            return PackageStrategyManager.IsDeviceDescription(import);
        }

        public override string DisplayName
        {
            get { return Resources.DeviceDescriptionImportText; }
        }

        public override string ImportFileSelectText
        {
            get { return Resources.DeviceDescriptionSelectText; }
        }

        /// <summary>
        /// result stays NothingToDo unless a rebuild happens. The returned object carries a
        /// proposed LPK file name in both cases.
        /// </summary>
        public override IImportResult Import(Lanrovel.Engineering.Lpk.LPK package, FileInfo importInfo, bool forceImport)
        {
            if (package == null)
                throw new ArgumentNullException("package");
            var result = ImportResult.NothingToDo;

            // Files the strategy manager does not recognize give an Error result before any LDP is
            // opened.
            if (!PackageStrategyManager.IsDeviceDescription(importInfo) || importInfo == null)
            {
                return new ImportResultObject(importInfo, package, ImportResult.Error, Resources.DeviceDescriptionNotValid);
            }

            var ldp = new LDP();
            try
            {
                ldp.Open(importInfo.FullName, FileAccess.Read);
                // Get main document name. as LDP now is open we can disregard culture
                IList<string> documentNames = ldp.GetMainDocumentNames();
                if (documentNames.Count == 0)
                {
                    return new ImportResultObject(importInfo, package, ImportResult.Error, Resources.DeviceDescriptionNotValid);
                }

                // Unlike the application strategy, the LXD is read with every culture that has a
                // string table, so the localized package names can be filled later.
                var languages = ldp.GetCulturesOfStringTables(documentNames[0]);
                var lxd = ldp.GetLXD(documentNames[0], languages);
                if (!lxd.IsDeviceDocument && !lxd.IsDeviceModuleDocument)
                {
                    return new ImportResultObject(importInfo, package, ImportResult.Error, Resources.DeviceDescriptionNotValid);
                }

                var doforce = forceImport;
                // additional content could change and all needs to be updated
                var additionalContent = GetAdditionalContent(importInfo);

                if (!doforce)
                {
                    var module = package.GetModule(importInfo.Name);
                    // Example: an existing module at 1.0 and an LDP at 1.1 forces a rebuild, and
                    // so does a missing module. Equal versions leave doforce false.
                    doforce = (module == null || module.Version < ldp.Version);
                }

                if (!doforce) // check again for additional content changes
                {
                    // Example: the sidecar lists help.pdf at Version 2.0 and the package holds
                    // help.pdf at 1.5, so the whole package is rebuilt, not just that file.
                    foreach (var moduleInfo in additionalContent.ModuleInfos)
                    {
                        var module = package.GetModule(moduleInfo.ModuleFile.Name);
                        if (module == null || module.Version < moduleInfo.Version)
                        {
                            doforce = true;
                            break;
                        }
                    }
                }

                if (doforce)
                {
                    // Only modules are cleared. Package properties not named in the sidecar keep
                    // their earlier values, and same-named ones are overwritten below.
                    SetPackageManifest(package, lxd);

                    package.ClearModules();
                    PackageManager.AddModule(package, importInfo, ldp.Version);

                    // store additional content
                    foreach (var moduleInfo in additionalContent.ModuleInfos)
                    {
                        // AddModule returns the new module, whose Properties receive that file's
                        // sidecar properties. A repeated key keeps the last value.
                        var module = PackageManager.AddModule(package, moduleInfo.ModuleFile, moduleInfo.Version);
                        foreach (var property in moduleInfo.Properties)
                        {
                            module.Properties[property.Key] = property.Value;
                        }
                    }

                    foreach (var property in additionalContent.Properties)
                    {
                        package.PackageManifest.Properties[property.Key] = property.Value;
                    }

                    result = ImportResult.Ok;
                }
            }
            finally
            {
                ldp.Close();
            }

            // LPK as name of the LDP.
            string lpkName = Path.GetFileNameWithoutExtension(importInfo.Name) + ".lpk";

            return new ImportResultObject(importInfo, package, result, lpkName, null);
        }

        /// <summary>
        /// A device document and a device module document differ only in the Content text and where
        /// the identity comes from. If neither applies, or the identity is null, the name and
        /// display nodes stay unchanged.
        /// </summary>
        private static void SetPackageManifest(Lanrovel.Engineering.Lpk.LPK package, DorsaVo.LXD lxd)
        {
            DorsaVo.LXDIdentity identity = null;
            // fill package manifest
            if (lxd.IsDeviceDocument)
            {
                package.PackageManifest.Content = "DeviceDescription";
                package.PackageManifest.InstallStrategyName = "DeviceDescriptionStrategy";
                identity = lxd.Device.Identity;
            }
            else if (lxd.IsDeviceModuleDocument)
            {
                package.PackageManifest.Content = "DeviceModuleDescription";
                package.PackageManifest.InstallStrategyName = "DeviceDescriptionStrategy";
                // The cast throws InvalidCastException if DeviceModule is not an
                // LXDDeviceModuleBase.
                identity = ((DorsaVo.LXDDeviceModuleBase)lxd.DeviceModule).Identity;
            }

            if (identity == null)
                return;

            package.PackageManifest.PackageName.Text = string.Format(CultureInfo.InvariantCulture, "{0} V{1}",
                identity.ProductName, identity.ProductRevision);
            // The invariant name is set first. Each available localization then gets its own name
            // from the localized product name with the same revision, e.g. "Pumpe V1.2".
            foreach (var culture in lxd.AvailableLocalizations)
            {
                string nameText = string.Format(CultureInfo.InvariantCulture, "{0} V{1}",
                    identity.ProductNameElement.GetLocalizedCDATA(culture), identity.ProductRevision);
                package.PackageManifest.PackageName.SetLocalizedText(culture, nameText);
            }
            // The info text "---" is left out of the display path, which then holds only the
            // product family.
            if (identity.ProductInfoText != "---")
            {
                package.PackageManifest.SetDisplayNodes(new[] { identity.ProductFamily, identity.ProductInfoText }, CultureInfo.InvariantCulture);
            }
            else
            {
                package.PackageManifest.SetDisplayNodes(new[] { identity.ProductFamily }, CultureInfo.InvariantCulture);
            }

        }

        /// <summary>
        /// Looks for "&lt;LDP name without extension&gt;.xml" in the LDP's folder, e.g. Pump.ldp
        /// gives Pump.xml. Without it, empty content is returned and only the LDP's own version
        /// counts.
        /// </summary>
        private static AdditionalPackageContent GetAdditionalContent(FileInfo importFile)
        {
            var content = new AdditionalPackageContent();

            var manifestFile = importFile.Directory.AddFileName(String.Format(CultureInfo.InvariantCulture, "{0}.xml",
                Path.GetFileNameWithoutExtension(importFile.Name)));
            if (!manifestFile.Exists || importFile.DirectoryName == null)
                return content;

            var xmlDocument = new XmlDocument();
            xmlDocument.Load(manifestFile.FullName);

            var filesNode = xmlDocument.SelectNodes("PackageCreation/Files/File");
            if (filesNode != null)
            {
                foreach (XmlElement file in filesNode)
                {
                    var relativeFileName = file.GetAttribute("RelativePath");
                    var version = file.GetAttribute("Version");
                    // RelativePath is joined to the LDP folder without an existence check. By
                    // Path.Combine rules, a rooted RelativePath replaces the folder.
                    var fileName = Path.Combine(importFile.DirectoryName, relativeFileName);
                    // A missing or malformed Version attribute makes new Version throw, which
                    // aborts the whole import.
                    var v = new Version(version);

                    var moduleInfo = new ModuleInfo(new FileInfo(fileName), v);
                    content.AddModuleInfo(moduleInfo);

                    var propertiesNode = file.SelectNodes("Properties/Property");
                    if (propertiesNode != null)
                    {
                        foreach (XmlElement property in propertiesNode)
                        {
                            var propertyName = property.GetAttribute("Name");
                            var propertyValue = property.GetAttribute("Value");
                            moduleInfo.AddProperty(propertyName, propertyValue);
                        }
                    }
                }
            }

            var propertiesNodes = xmlDocument.SelectNodes("PackageCreation/Properties/Property");
            if (propertiesNodes != null)
            {
                foreach (XmlElement property in propertiesNodes)
                {
                    var propertyName = property.GetAttribute("Name");
                    var propertyValue = property.GetAttribute("Value");
                    // Package properties are keyed by Name, so a repeated Name keeps the last
                    // Value.
                    content.AddProperty(propertyName, propertyValue);
                }
            }

            return content;
        }

        /// <summary>
        /// One extra file from the sidecar with the version used for comparison and the properties
        /// copied onto its module.
        /// </summary>
        private class ModuleInfo
        {
            private readonly Dictionary<string, string> properties = new Dictionary<string, string>();

            public ModuleInfo(FileInfo moduleFile, Version version)
            {
                ModuleFile = moduleFile;
                Version = version;
            }

            public FileInfo ModuleFile { get; }
            public Version Version { get; }
            public IEnumerable<KeyValuePair<string, string>> Properties { get { return properties; } }

            public void AddProperty(string name, string value)
            {
                properties[name] = value;
            }
        }

        /// <summary>
        /// Keeps the sidecar's File entries in XML order, which is the order their modules are
        /// added after the LDP.
        /// </summary>
        class AdditionalPackageContent
        {
            private readonly List<ModuleInfo> moduleInfos = new List<ModuleInfo>();
            private readonly Dictionary<string, string> properties = new Dictionary<string, string>();

            public IEnumerable<ModuleInfo> ModuleInfos { get { return moduleInfos; } }
            public IEnumerable<KeyValuePair<string, string>> Properties { get { return properties; } }

            public void AddModuleInfo(ModuleInfo moduleInfo)
            {
                moduleInfos.Add(moduleInfo);
            }

            public void AddProperty(string name, string value)
            {
                properties[name] = value;
            }
        }
        #endregion
    }
}
