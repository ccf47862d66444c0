/*
 * Builds the package module for an application template: the file must be a template of a known
 * type, or the build fails before anything is added to the package. Otherwise the template and
 * each of its companion files are added at version 0.0.
 */
using System;
using System.IO;
using Lanrovel.Engineering.Lpk;
using Lanrovel.Engineering.Lpk.Manifest;
using Lanrovel.Engineering.PackageBuilder.Contracts.Services;
using Lanrovel.Implementations.PackageBuilder.Properties;

namespace Lanrovel.Implementations.PackageBuilder.Strategies
{
    internal partial class ApplicationTemplateBuildupStrategy
    {
        /// <summary>
        /// Adds the template and its companion files to the package, as UpdatePackage does;
        /// returns the module of the template.
        /// </summary>
        public PackageModule UpdatePackageModule(LPK package, FileInfo moduleFile)
        {
            var applicationTemplate = new ApplicationTemplate(moduleFile);
            if (!applicationTemplate.IsApplicationTemplate ||
                applicationTemplate.Type == ApplicationTemplateType.Unknown)
                throw new BuildPackageException(Resources.ErrorApplicationTemplateFormat);

            // Only the template's own module is returned; the modules added for its companion
            // files are not.
            var module = package.AddModule(moduleFile, moduleFile.Name, new Version(0, 0));
            foreach (var file in applicationTemplate.Files) package.AddModule(file, file.Name, new Version(0, 0));
            return module;
        }
    }
}
