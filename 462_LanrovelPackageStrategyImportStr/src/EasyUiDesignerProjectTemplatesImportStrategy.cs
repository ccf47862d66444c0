/*
 * Turns an installer from the WebUI Samples, ProjectTemplates or Templates family into a package.
 * IsSupported checks that the file exists and that its name matches the installer pattern. Import
 * then checks the installer's version against the package's first module and removes that module.
 * It names the package from the third dash-separated token of the file name plus a three-part
 * version, marks the manifest as an application template for the EasyUiDesigner tool, and adds the
 * installer as the only module. ContainsModule and GetPackageFileNameProposal strip a four-part
 * "-a.b.c.d" version from names, so that different versions of one installer map to the same
 * package file.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Lanrovel.Engineering;
using Lanrovel.Engineering.PackageManagement.Contracts.Model;
using Lanrovel.Engineering.PackageManagement.Contracts.Services;
using Lanrovel.Implementations.Packages.Model;
using Lanrovel.PackageStrategy.ImportStrategyLibrary.Properties;
using Lanrovel.Engineering.Lpk;
using Lanrovel.Engineering.Lpk.Manifest;

namespace Lanrovel.PackageStrategy.ImportStrategyLibrary
{
    /// <summary>
    /// Import strategy for installer files whose names start with Lanrovel-WebUI- followed by
    /// Samples, ProjectTemplates or Templates; the package takes its version from the installer and
    /// its name from the third dash-separated token of the file name.
    /// </summary>
    public class EasyUiDesignerProjectTemplatesImportStrategy : DefaultImportStrategy
    {
        /// <summary>
        /// Backing field for PackageManager; it stays null until the first read or until a value is
        /// set.
        /// </summary>
        private IPackageManager packageManager;
        /// <summary>
        /// The pattern is anchored only at the start and is case-sensitive, so a name that begins
        /// with the prefix and contains ".msi" anywhere later also matches.
        /// </summary>
        private const string InstallerFileNameRegex = @"^Lanrovel-WebUI-(Samples|ProjectTemplates|Templates).*\.msi";
        /// <summary>
        /// Used as the display node for the invariant, German and French cultures.
        /// </summary>
        private const string ProductName = "EASY UI Designer";

        public override string DisplayName
        {
            get { return Resources.EasyUiDesignerImportTemplatesText; }
        }

        public override string ImportFileSelectText
        {
            get { return Resources.EasyUiDesignerImportTemplatesSelectText; }
        }

        internal IPackageManager PackageManager
        {
            // The service is fetched from SystemManager on the first read and cached; a value
            // assigned through the setter is used instead and never replaced.
            get { return this.packageManager ?? (this.packageManager = SystemManager.GetService<IPackageManager>()); }
            set { this.packageManager = value; }
        }

        public override bool ContainsModule(PackageManifest packageManifest, FileInfo moduleInfo)
        {
            // Only manifests that Import has tagged with Tool=EasyUiDesigner use version-less name
            // matching; all others go to the base rule. The cast requires Properties to really be
            // a Dictionary<string,string>, otherwise it throws InvalidCastException.
            if (packageManifest.Properties.Contains("Tool") && ((Dictionary<string, string>)packageManifest.Properties)["Tool"] == "EasyUiDesigner")
            {
                var moduleFileNameWithoutVersion = GetFileNameWithoutVersion(moduleInfo.Name);

                // check modules
                foreach (PackageModule module in packageManifest.Modules)
                {
                    // Example: "Lanrovel-WebUI-Samples-2.1.0.5.msi" and
                    // "Lanrovel-WebUI-Samples-3.0.0.0.msi" both reduce to
                    // "Lanrovel-WebUI-Samples.msi" and match, ignoring case.
                    var moduleNameWithoutVersion = GetFileNameWithoutVersion(module.Name);

                    if (moduleNameWithoutVersion.Equals(moduleFileNameWithoutVersion, StringComparison.OrdinalIgnoreCase))
                    {
                        return true;
                    }
                }
                // A tagged manifest with no matching module returns false without consulting the
                // base strategy.
                return false;
            }

            return base.ContainsModule(packageManifest, moduleInfo);
        }

        public override string GetPackageFileNameProposal(FileInfo moduleFile)
        {
            // Example: "Lanrovel-WebUI-Samples-2.1.0.5.msi" becomes "Lanrovel-WebUI-Samples.msi",
            // then "Lanrovel-WebUI-Samples.lpk".
            var fileNameWithoutVersion = GetFileNameWithoutVersion(moduleFile.Name);
            return Path.GetFileNameWithoutExtension(fileNameWithoutVersion) + ".lpk";
        }

        public override IImportResult Import(LPK package, FileInfo importInfo, bool forceImport)
        {
            if (package == null)
            {
                throw new ArgumentNullException("package");
            }

            if (importInfo == null)
            {
                throw new ArgumentNullException("importInfo");
            }

            // A missing file throws, while a file with the wrong name only yields a Failed result.
            if (importInfo == null || !importInfo.Exists)
            {
                throw new ArgumentException("File does not exists.");
            }

            if (!IsSupported(importInfo))
            {
                return new ImportResultObject(importInfo, package, ImportResult.Failed, Properties.Resources.FileIsNotSupported);
            }

            // Only the first module is considered, because Import always leaves exactly one module
            // behind.
            PackageModule module = package.Modules.FirstOrDefault();

            Version moduleVersion = MsiAccess.GetVersion(importInfo);

            if (module != null && module.Version >= moduleVersion && forceImport == false)
            {
                return new ImportResultObject(importInfo, package, ImportResult.HasAlreadyNewerOrSameVersion);
            }

            if (module != null)
            {
                // The old module is removed through the package manager before the manifest is
                // rewritten and the new module is added.
                this.PackageManager.RemoveModule(package, module);
            }

            string packageContent = GetPackageContent(importInfo);

            this.SetPackageName(package.PackageManifest, packageContent, moduleVersion);

            package.PackageManifest.Content = "ApplicationTemplate";
            package.PackageManifest.InstallStrategyName = "ApplicationTemplateStrategy";
            package.PackageManifest.SetDisplayNodes(new[] { ProductName }, CultureInfo.InvariantCulture);
            // The same product name is written for both named cultures; culture names are matched
            // case-insensitively, so "De-de" resolves to de-DE.
            foreach (var locale in new[] { new CultureInfo("De-de"), new CultureInfo("Fr-fr") })
            {
                package.PackageManifest.SetDisplayNodes(new[] { ProductName }, locale);
            }

            ((Dictionary<string, string>)package.PackageManifest.Properties)["InstallGuid"] = "true";
            ((Dictionary<string, string>)package.PackageManifest.Properties)["Tool"] = "EasyUiDesigner";
            ((Dictionary<string, string>)package.PackageManifest.Properties)["PackageContent"] = packageContent;

            package.ClearModules();

            // add file to package
            this.PackageManager.AddModule(package, importInfo, moduleVersion);

            return new ImportResultObject(importInfo, package, ImportResult.Succeeded);
        }

        public override bool IsSupported(FileInfo import)
        {
            return this.IsEasyUiDesignerInstallFile(import);
        }

        private string GetFileNameWithoutVersion(string moduleInfoName)
        {
            // Only a dash followed by exactly four dot-separated number groups is stripped; a
            // three-part version such as "-2.1.0" stays in the name. Replace removes every
            // occurrence of the matched text.
            var r = new Regex(@"-\d+\.\d+\.\d+\.\d+");
            var match = r.Match(moduleInfoName);

            if (match.Success)
            {
                return moduleInfoName.Replace(match.Value, string.Empty);
            }

            return moduleInfoName;
        }

        private string GetPackageContent(FileInfo importInfo)
        {
            // Example: "Lanrovel-WebUI-ProjectTemplates-1.0.0.0.msi" gives token
            // "ProjectTemplates-1.0.0.0.msi", and the version suffix stays part of the key. Fewer
            // than three tokens gives an empty string.
            var tokens = importInfo.Name.Split('-');
            // Example: "Lanrovel-WebUI-Samples-2.1.0.5.msi" splits into four tokens and gives
            // "Samples"; "Lanrovel-WebUI-Templates.msi" gives "Templates.msi".
            if (tokens.Length >= 3)
            {
                return tokens[2];
            }

            return string.Empty;
        }

        private bool IsEasyUiDesignerInstallFile(FileInfo import)
        {
            if (!import.Exists)
            {
                return false;
            }

            // A new Regex is built on every call; a missing file is rejected before the name is
            // tested.
            var r = new Regex(InstallerFileNameRegex);

            return r.IsMatch(import.Name);
        }

        private void SetPackageName(PackageManifest packageManifest, string packageContent, Version version)
        {
            // The content key doubles as the resource name; when no string is found, the key
            // itself becomes the name.
            string packageName = Lanrovel.PackageStrategy.ImportStrategyLibrary.Properties.Resources.ResourceManager.GetString(packageContent, System.Globalization.CultureInfo.InvariantCulture);
            if (string.IsNullOrEmpty(packageName))
            {
                packageName = packageContent;
            }
            packageManifest.PackageName.Text = packageName + " V" + version.ToString(3);

            var cultures = new[] { new CultureInfo("De-de"), new CultureInfo("Fr-fr") };

            foreach (var locale in cultures)
            {
                // ResourceManager falls back through the culture chain, so a missing German or
                // French entry yields the neutral text before the raw key is used.
                packageName = Lanrovel.PackageStrategy.ImportStrategyLibrary.Properties.Resources.ResourceManager.GetString(packageContent, locale);

                if (string.IsNullOrEmpty(packageName))
                {
                    packageName = packageContent;
                }

                packageManifest.PackageName.SetLocalizedText(locale, packageName + " V" + version.ToString(3));
            }
        }
    }
}
