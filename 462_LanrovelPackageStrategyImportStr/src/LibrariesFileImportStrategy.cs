/*
 * Imports a ".llp" library file into an LPK package. It reads a ".info" XML file with the same
 * base name in the same folder to get a name, a version and optional display nodes. If the package
 * has no module of that name, has an older one, or the import is forced, it rewrites the manifest
 * and replaces the package's modules with this file. IsSupported and Import share one file check.
 * The package manager is filled by the Unity container through the Dependency property, or on
 * first read through SystemManager.InjectServices.
 */
using Microsoft.Practices.Unity;
using System;
using System.Globalization;
using System.IO;
using System.Xml;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Configuration.Contracts.Services;
using Lanrovel.Engineering.Lpk;
using Lanrovel.Engineering.Lpk.Manifest;
using Lanrovel.Engineering.PackageManagement.Contracts;
using Lanrovel.Engineering.PackageManagement.Contracts.Model;
using Lanrovel.Engineering.PackageManagement.Contracts.Services;
using Lanrovel.Implementations.Packages.Model;
using Lanrovel.PackageStrategy.ImportStrategyLibrary.Properties;

namespace Lanrovel.PackageStrategy.ImportStrategyLibrary
{
    public class LibrariesFileImportStrategy : DefaultImportStrategy
    {
        /// <summary>
        /// Throws on null; returns false for a missing file or any other extension. The extension
        /// check ignores case, so "Pumps.LLP" is accepted.
        /// </summary>
        private static bool IsLibrariesFile(FileInfo import)
        {
            if (import == null)
            {
                throw new ArgumentNullException("import");
            }

            if (!import.Exists)
            {
                return false;
            }

            if (string.Compare(import.Extension, ".llp", StringComparison.OrdinalIgnoreCase) != 0)
            {
                return false;
            }

            return true;
        }


        private IPackageManager packageManager;

        [Dependency]
        public IPackageManager PackageManager
        {
            get
            {
                // Fills the field on first use when the container has not set it. It returns
                // whatever the field holds after InjectServices.
                if (packageManager == null)
                {
                    SystemManager.InjectServices(this);
                }
                return packageManager;
            }
            set { packageManager = value; }
        }

        private IConfiguration configuration;

        [Dependency]
        public IConfiguration Configuration
        {
            get
            {
                if (configuration == null)
                {
                    SystemManager.InjectServices(this);
                }
                return configuration;
            }
            set { configuration = value; }
        }

        public override bool IsSupported(FileInfo import)
        {
            return IsLibrariesFile(import);
        }

        public override string DisplayName
        {
            get { return Resources.LibrariesImportText; }
        }

        public override string ImportFileSelectText
        {
            get { return Resources.LibrariesSelectText; }
        }

        public override IImportResult Import(LPK package, FileInfo importInfo, bool forceImport)
        {
            if (package == null)
            {
                throw new ArgumentNullException("package");
            }

            var result = ImportResult.Unchanged;
            var import = importInfo;

            // A null importInfo throws ArgumentNullException inside IsLibrariesFile rather than
            // returning Failed. A null DirectoryName, as for a root path, is reported as Failed.
            if (!IsLibrariesFile(importInfo) || import?.DirectoryName == null)
            {
                return new ImportResultObject(importInfo, package, ImportResult.Failed, Resources.LibrariesFileNotValid);
            }

            // For "C:\libs\Pumps.llp" this looks for "C:\libs\Pumps.info".
            var infoFileName = string.Format(CultureInfo.InvariantCulture, "{0}.info", Path.GetFileNameWithoutExtension(import.FullName));
            var infoFile = new FileInfo(Path.Combine(import.DirectoryName, infoFileName));
            if (!infoFile.Exists)
            {
                return new ImportResultObject(importInfo, package, ImportResult.Failed, Resources.LibrariesInfoFileNotExists);
            }

            var xmlStream = infoFile.OpenRead();
            var doc = new XmlDocument();
            // Malformed XML throws out of Import instead of producing a Failed result.
            doc.Load(xmlStream);
            xmlStream.Close();

            var root = doc.DocumentElement;
            if (root == null)
            {
                return new ImportResultObject(importInfo, package, ImportResult.Failed, Resources.LibrariesInfoFileNotValid);
            }

            // The indexer returns the first child element with that name. Both elements must exist
            // and have non-empty text.
            var ver = root["Version"];
            var name = root["Name"];
            if (ver == null || string.IsNullOrEmpty(ver.InnerText) ||
                name == null || string.IsNullOrEmpty(name.InnerText))
            {
                return new ImportResultObject(importInfo, package, ImportResult.Failed, Resources.LibrariesInfoFileNotValid);
            }

            Version version;
            // TryParse needs two to four numeric parts, so "1.2" passes and "1" fails.
            if (!Version.TryParse(ver.InnerText, out version))
            {
                return new ImportResultObject(importInfo, package, ImportResult.Failed, Resources.LibrariesInfoFileNotValid);
            }

            // The module is looked up by the file name including its extension.
            var module = package.GetModule(import.Name);
            // For example, an installed 1.2 and a file at 1.3 trigger replacement. At an equal
            // version the result stays Unchanged unless forceImport is set.
            if (module == null || module.Version < version || forceImport)
            {
                package.PackageManifest.PackageName.Text = name.InnerText;
                package.PackageManifest.Content = "Tools";
                package.PackageManifest.InstallStrategyName = "LibrariesFileStrategy";
                var dom = root.SelectNodes("DisplayNodes");
                if (dom != null)
                {
                    foreach (XmlElement element in dom)
                    {
                        // Each DisplayNodes element sets one display path. Its text is split on
                        // '@', so "Tools@Libraries" gives two levels. Without a Lang attribute the
                        // path is stored for the invariant culture.
                        var lang = element.GetAttribute("Lang");
                        if (string.IsNullOrEmpty(lang))
                        {
                            package.PackageManifest.SetDisplayNodes(element.InnerText.Split('@'), CultureInfo.InvariantCulture);
                        }
                        else
                        {
                            try
                            {
                                // An unknown culture name throws CultureNotFoundException, and the
                                // catch below skips that element.
                                var ci = CultureInfo.CreateSpecificCulture(lang);
                                package.PackageManifest.SetDisplayNodes(element.InnerText.Split('@'), ci);
                            }
                            catch (CultureNotFoundException)
                            {
                            }
                        }
                    }
                }
                package.ClearModules();
                // ClearModules runs first, so afterwards the package holds only this file as a
                // module.
                PackageManager.AddModule(package, import, version);
                result = ImportResult.Successful;
            }

            return new ImportResultObject(importInfo, package, result);
        }
    }
}
