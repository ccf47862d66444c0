/*
 * Turns an application template XML file into an LPK package and can refresh the files of an
 * existing one. Each method builds a fresh ApplicationTemplate from the module file and checks
 * IsApplicationTemplate and Type first. CreatePackage copies the template's name, display nodes
 * and application and device properties into the manifest. It then adds the template file followed
 * by every existing referenced file as modules. UpdatePackage opens a package read/write, requires
 * its content to be "ApplicationTemplate" and replaces all of its modules the same way.
 */
using System;
using System.Globalization;
using System.IO;
using Lanrovel.Engineering.Lpk;
using Lanrovel.Engineering.Lpk.Manifest;
using Lanrovel.Engineering.PackageBuilder.Contracts.Services;
using Lanrovel.Implementations.PackageBuilder.Properties;

namespace Lanrovel.Implementations.PackageBuilder.Strategies
{
    internal partial class ApplicationTemplateBuildupStrategy : IBuildupPackageStrategy
    {
        /// <summary>
        /// Throws only on a null argument. A missing file, or one that does not parse as an
        /// ApplicationTemplate document, yields false.
        /// </summary>
        public bool IsSupported(FileInfo moduleFile)
        {
            if (moduleFile == null) throw new ArgumentNullException(nameof(moduleFile));

            if (!moduleFile.Exists) return false;

            var applicationTemplate = new ApplicationTemplate(moduleFile);

            return applicationTemplate.IsApplicationTemplate;
        }
        /// <summary>
        /// Throws FileNotFoundException for a missing file and BuildPackageException when the file
        /// is not a template or has no Application/Type element.
        /// </summary>
        public LPK CreatePackage(FileInfo moduleFile)
        {
            if (moduleFile == null) throw new ArgumentNullException(nameof(moduleFile));

            if (!moduleFile.Exists) throw new FileNotFoundException(@"Module file does not exist", moduleFile.Name);

            var packageFile = new LPK();
            // Provisional name; it is replaced by the template's Name further down, which itself
            // defaults to "Application Template".
            packageFile.PackageManifest.PackageName.Text = moduleFile.Name;

            var applicationTemplate = new ApplicationTemplate(moduleFile);
            if (!applicationTemplate.IsApplicationTemplate ||
                applicationTemplate.Type == ApplicationTemplateType.Unknown)
                throw new BuildPackageException(Resources.ErrorApplicationTemplateFormat);

            // The content type depends on the template type, so UpdatePackage only accepts
            // packages created from Lanrovel templates.
            packageFile.PackageManifest.Content = applicationTemplate.Type == ApplicationTemplateType.Lanrovel
                ? @"ApplicationTemplate"
                : @"UserApplicationTemplate";
            packageFile.PackageManifest.InstallStrategyName = @"ApplicationTemplateStrategy";
            packageFile.PackageManifest.PackageName.Text = applicationTemplate.Name;
            // DisplayNodes is null when the template has no Device element, and that null is
            // passed through unchanged.
            packageFile.PackageManifest.SetDisplayNodes(applicationTemplate.DisplayNodes, CultureInfo.InvariantCulture);
            packageFile.PackageManifest.Properties["ApplicationVersion"] = applicationTemplate.Version;
            packageFile.PackageManifest.Properties["ApplicationManufacturer"] = applicationTemplate.Manufacturer;
            packageFile.PackageManifest.Properties["ApplicationDescriptionEn"] = applicationTemplate.DescriptionEn;
            packageFile.PackageManifest.Properties["ApplicationDescriptionDe"] = applicationTemplate.DescriptionDe;
            // Both device properties are null when there is no Device element, and empty when the
            // attribute is missing.
            packageFile.PackageManifest.Properties["DeviceProductKey"] = applicationTemplate.DeviceProductKey;
            packageFile.PackageManifest.Properties["DeviceVersion"] = applicationTemplate.DeviceVersion;
            // Clearing first makes the template file the first module of the new package.
            packageFile.ClearModules();
            // Modules are added with version 0.0 whatever the template's own Version says; that
            // value goes only into the ApplicationVersion property.
            packageFile.AddModule(moduleFile, moduleFile.Name, new Version(0, 0));
            // Files contains only existing files, so missing references never reach the package.
            foreach (var file in applicationTemplate.Files) packageFile.AddModule(file, file.Name, new Version(0, 0));

            return packageFile;
        }

        /// <summary>
        /// Arguments are checked module first, then package. Both must be non-null and exist before
        /// the template is parsed.
        /// </summary>
        public LPK UpdatePackage(FileInfo packageFile, FileInfo moduleFile)
        {
            if (moduleFile == null) throw new ArgumentNullException(nameof(moduleFile));

            if (!moduleFile.Exists) throw new FileNotFoundException(@"Module file does not exist", moduleFile.Name);

            if (packageFile == null) throw new ArgumentNullException(nameof(packageFile));

            if (!packageFile.Exists) throw new FileNotFoundException(@"Package file does not exist", packageFile.Name);

            var applicationTemplate = new ApplicationTemplate(moduleFile);
            if (!applicationTemplate.IsApplicationTemplate ||
                applicationTemplate.Type == ApplicationTemplateType.Unknown)
                throw new BuildPackageException(Resources.ErrorApplicationTemplateFormat);

            // The package is opened read/write and returned still open to the caller.
            var package = LPK.Open(packageFile, FileAccess.ReadWrite);
            // A package whose content is "UserApplicationTemplate" or anything else is rejected
            // before any module is touched.
            if (package.PackageManifest.Content != @"ApplicationTemplate")
                throw new BuildPackageException(@"Package to be updated does not have the correct content.");

            package.ClearModules();
            package.AddModule(moduleFile, moduleFile.Name, new Version(0, 0));
            // The module list is rebuilt from scratch, so files dropped from the template also
            // leave the package.
            foreach (var file in applicationTemplate.Files) package.AddModule(file, file.Name, new Version(0, 0));

            return package;
        }
    }
}
