namespace Lanrovel.Implementations.PackageBuilder
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.IO;
    using System.Linq;
    using Lanrovel.Engineering;
    using Lanrovel.Engineering.Lpk;
    using Lanrovel.Engineering.Lpk.Manifest;
    using Lanrovel.Engineering.PackageBuilder.Contracts.Model;
    using Lanrovel.Engineering.PackageBuilder.Contracts.Services;
    using Lanrovel.Implementations.PackageBuilder.Properties;
    using Lanrovel.Implementations.PackageBuilder.Strategies;
    using Lanrovel.SystemManagement.Utilities;

    [Component]
    public class PackageBuilder : IPackageBuilder
    {
        private readonly ITracing tracing;
        /// <summary>
        /// Order matters: strategy lookup takes the first entry whose IsSupported accepts the
        /// module file, so a broader strategy placed earlier would hide a more specific one after
        /// it.
        /// </summary>
        private readonly List<IBuildupPackageStrategy> strategies = new List<IBuildupPackageStrategy>
        {
            new DeviceDescriptionBuildupStrategy(),
            new MotorDescriptionBuildupStrategy(),
            new OnlineHelpBuildupStrategy(),
            new FirmwareBuildupStrategy(),
            new ApplicationTemplateBuildupStrategy(),
            new EncoderDescriptionBuildupStrategy(),
            new LicenseKeyPackageStrategy(),
            new PublicKeyPackageStrategy(),
        };

        /// <summary>
        /// Initializes a new instance of the <see cref="PackageBuilder"/> class.
        /// </summary>
        public PackageBuilder()
        {
            // Tracing is resolved per instance, so every service call below is logged with this
            // builder as its source.
            this.tracing = SystemManager.GetTracing(this);
        }

        /// <summary>
        /// Puts an EnginDe module into a package.
        /// </summary>
        /// <param name="moduleFile">Module which should be put into a package.</param>
        /// <param name="strategy">Creates the package based on the specified <see cref="IBuildupPackageStrategy"/>.</param>
        /// <returns>A new package.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="moduleFile"/> is null.</exception>
        public IResult<LPK> CreatePackage(FileInfo moduleFile, IBuildupPackageStrategy strategy)
        {
            this.tracing.EnterService(moduleFile);

            if (moduleFile == null)
            {
                throw new ArgumentNullException(nameof(moduleFile));
            }

            // Refresh drops cached file attributes, so Exists reflects the disk now rather than
            // when the FileInfo was created.
            moduleFile.Refresh();
            if (!moduleFile.Exists)
            {
                throw new FileNotFoundException("Module file not found", moduleFile.Name);
            }

            // A null strategy does not throw here; it comes back as a result carrying the
            // no-importer error.
            var result = this.CreatePackageInternal(moduleFile, strategy);

            this.tracing.LeaveService(result);

            return result;
        }

        /// <summary>
        /// Puts an EnginDe module into a package.
        /// </summary>
        /// <param name="moduleFile">Module which should be put into a package.</param>
        /// <param name="strategy">Creates the package based on the specified <see cref="IBuildupPackageStrategy"/>.</param>
        /// <param name="buildConfiguration">Overwrites package properties.</param>
        /// <returns>A new package.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="moduleFile"/> is null.</exception>
        public IResult<LPK> CreatePackage(FileInfo moduleFile, IBuildupPackageStrategy strategy, BuildConfiguration buildConfiguration)
        {
            this.tracing.EnterService(moduleFile, buildConfiguration);

            if (moduleFile == null)
            {
                throw new ArgumentNullException(nameof(moduleFile));
            }

            moduleFile.Refresh();
            if (!moduleFile.Exists)
            {
                throw new FileNotFoundException("Module file not found", moduleFile.Name);
            }

            // Build configuration overrides are applied only to a package that was created without
            // error, since a failed result holds no package.
            var result = this.CreatePackageInternal(moduleFile, strategy);
            if (!result.HasError)
            {
                this.OverwritePackageProperties(result.ResultObject, buildConfiguration);
            }

            this.tracing.LeaveService(result);
            return result;
        }

        /// <summary>
        /// Updates the content of a package.
        /// </summary>
        /// <param name="packageFile">The package that should be updated.</param>
        /// <param name="moduleFile">The new content.</param>
        /// <returns>Result of the update.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="packageFile"/> is null.<br/>-or-<br/><paramref name="moduleFile"/> is null.</exception>
        public IResult<LPK> UpdatePackage(FileInfo packageFile, FileInfo moduleFile)
        {
            this.tracing.EnterService(packageFile, moduleFile);

            if (packageFile == null)
            {
                throw new ArgumentNullException(nameof(packageFile));
            }

            if (moduleFile == null)
            {
                throw new ArgumentNullException(nameof(moduleFile));
            }

            packageFile.Refresh();
            if (!packageFile.Exists)
            {
                throw new FileNotFoundException("Package file does not exist", packageFile.Name);
            }

            moduleFile.Refresh();
            if (!moduleFile.Exists)
            {
                throw new FileNotFoundException("Module file does not exist", moduleFile.Name);
            }

            // Unlike the create overloads, the strategy is chosen here from the module file
            // itself, and no matching strategy is reported as an error result rather than thrown.
            var strategy = this.strategies.FirstOrDefault(buildupPackageStrategy => buildupPackageStrategy.IsSupported(moduleFile));
            if (strategy == null)
            {
                return new Result<LPK>(null, Resources.PackageCreationFailedNoImporter);
            }

            // Any failure inside the strategy becomes an error result holding only its message, so
            // callers never see the exception type.
            try
            {
                var package = strategy.UpdatePackage(packageFile, moduleFile);
                return new Result<LPK>(package, null);
            }
            catch (Exception e)
            {
                return new Result<LPK>(null, e.Message);
            }
        }

        /// <summary>
        /// Opens a package for editing.
        /// </summary>
        /// <param name="packageFile">Package which should be opened.</param>
        /// <returns>Opened package.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="packageFile"/> is null.</exception>
        public IResult<LPK> OpenPackage(FileInfo packageFile)
        {
            this.tracing.EnterService(packageFile);

            if (packageFile == null)
            {
                throw new ArgumentNullException(nameof(packageFile));
            }

            packageFile.Refresh();
            if (!packageFile.Exists)
            {
                throw new FileNotFoundException("Package file not found", packageFile.Name);
            }

            Result<LPK> result;
            try
            {
                // The package is opened for read and write so that later edits can be saved back
                // to the same file.
                result = new Result<LPK>(LPK.Open(packageFile, FileAccess.ReadWrite), null);
            }
            catch (PackageReadException e)
            {
                result = new Result<LPK>(null, string.Format(CultureSettings.InvariantSettings, Resources.PackageOpenError, e.Message));
            }

            this.tracing.LeaveService(result);
            return result;
        }

        /// <summary>
        /// Adds the specified new <see cref="PackageModule"/> to the given <see cref="LPK"/> or updates the existing one.
        /// </summary>
        /// <param name="package">The <see cref="LPK"/> package object.</param>
        /// <param name="moduleFile">The module file.</param>
        /// <param name="strategy">Package buildup strategy supporting the given module.</param>
        /// <param name="forceUpdate">'True', if the content of the updated file should be used even if the version of the module is less or equal to the version of the module supposed to be replaced.</param>
        /// <returns>The result holding the updated <see cref="PackageModule"/> and/or errors.</returns>
        public IResult<PackageModule> UpdatePackageModule(LPK package, FileInfo moduleFile, IBuildupPackageStrategy strategy, bool forceUpdate)
        {
            this.tracing.EnterService(package, moduleFile, forceUpdate);

            if (package == null)
            {
                throw new ArgumentNullException(nameof(package));
            }

            if (moduleFile == null)
            {
                throw new ArgumentNullException(nameof(moduleFile));
            }

            moduleFile.Refresh();

            // Result stays null while every check passes; a missing file and a null strategy each
            // set an error, and the strategy check comes last, so its error wins when both fail.
            IResult<PackageModule> result = null;
            if (!moduleFile.Exists)
            {
                result = new Result<PackageModule>(null, string.Format(CultureSettings.InvariantSettings, Resources.ModuleFileDoesNotExist, moduleFile.Name));
            }

            if (strategy == null)
            {
                result = new Result<PackageModule>(null, Resources.PackageCreationFailedNoImporter);
            }

            if (result == null)
            {
                var updatedModule = strategy.UpdatePackageModule(package, moduleFile);

                // A null module from the strategy means nothing changed, and it is reported as
                // neither value nor error, which callers treat as no update.
                result = updatedModule == null ? new Result<PackageModule>(null, null) : new Result<PackageModule>(updatedModule, null);
            }

            this.tracing.LeaveService(result);

            return result;
        }

        /// <summary>
        /// Adds the specified new <see cref="PackageModule"/> to the given <see cref="LPK"/> or updates the existing one.
        /// </summary>
        /// <param name="package">The <see cref="LPK"/> package object.</param>
        /// <param name="moduleFile">The module file.</param>
        /// <param name="moduleVersion">The module version.</param>
        /// <param name="moduleName">Name of the module supposed to be replaced (if the version of the given module is higher).</param>
        /// <param name="forceUpdate">'True', if the content of the updated file should be used even if the version of the module is less or equal to the version of the module supposed to be replaced.</param>
        /// <returns>The result holding the updated <see cref="PackageModule"/> and/or errors.</returns>
        public IResult<PackageModule> UpdatePackageModule(LPK package, FileInfo moduleFile, Version moduleVersion, string moduleName, bool forceUpdate)
        {
            this.tracing.EnterService(package, moduleFile, moduleVersion, forceUpdate);

            if (package == null)
            {
                throw new ArgumentNullException(nameof(package));
            }

            if (moduleFile == null)
            {
                throw new ArgumentNullException(nameof(moduleFile));
            }

            moduleFile.Refresh();

            IResult<PackageModule> result = null;
            if (!moduleFile.Exists)
            {
                result = new Result<PackageModule>(null, string.Format(CultureSettings.InvariantSettings, Resources.ModuleFileDoesNotExist, moduleFile.Name));
            }

            if (result == null)
            {
                // get existing module from package
                var existingModule = package.GetModule(moduleFile);
                PackageModule updatedModule = null;
                if (existingModule != null)
                {
                    // update package module only if file name (test.dat) or version (e.g 1.20.0.1) differs.
                    // this will work most for modules
                    // (e.g. a network manager module which gets updated with an hotfix - same file name but a higher version).
                    if ((moduleVersion > existingModule.Version) | forceUpdate)
                    {
                        updatedModule = package.AddModule(moduleFile, moduleName, moduleVersion);
                    }
                }
                else
                {
                    // add the module to the package
                    updatedModule = package.AddModule(moduleFile, moduleName, moduleVersion);
                }

                // When the version check skips the update the result holds neither module nor
                // error, so callers record no change.
                result = updatedModule == null ? new Result<PackageModule>(null, null) : new Result<PackageModule>(updatedModule, null);
            }

            this.tracing.LeaveService(result);

            return result;
        }

        /// <summary>
        /// Removes the specified <see cref="PackageModule"/> from the given <see cref="LPK"/>.
        /// </summary>
        /// <param name="package"> The <see cref="LPK"/> package object.</param>
        /// <param name="moduleName">The module name within the packagebuilder model.</param>
        public void RemovePackageModule(LPK package, string moduleName)
        {
            // Only the package is checked; moduleName is handed on unchecked.
            if (package == null)
            {
                throw new ArgumentNullException(nameof(package));
            }

            package.RemoveModule(moduleName);
        }

        /// <summary>
        /// Saves a package to file.
        /// </summary>
        /// <param name="package">The package which should be saved.</param>
        /// <param name="packageFile">Target file to which the package should be saved.</param>
        /// <exception cref="ArgumentNullException"><paramref name="package"/> is null.<br/>-or-<br/><paramref name="packageFile"/> is null.</exception>
        [Localizable(false)]
        public void Save(LPK package, FileInfo packageFile)
        {
            this.tracing.EnterService(package, packageFile);

            if (package == null)
            {
                throw new ArgumentNullException(nameof(package));
            }

            if (packageFile == null)
            {
                throw new ArgumentNullException(nameof(packageFile));
            }

            package.Save(packageFile);

            this.tracing.LeaveService();
        }

        /// <summary>
        /// Gets a buildup package strategy for a specified module.
        /// </summary>
        /// <param name="moduleFile">The module file for which an appropriate <see cref="IBuildupPackageStrategy"/> should be found.</param>
        /// <returns>An appropriate <see cref="IBuildupPackageStrategy"/>.</returns>
        public IBuildupPackageStrategy GetStrategy(FileInfo moduleFile)
        {
            this.tracing.EnterMethod(moduleFile);

            // This is not guarded against null, so a null moduleFile throws NullReferenceException
            // here rather than ArgumentNullException.
            moduleFile.Refresh();
            IBuildupPackageStrategy strategy = null;
            foreach (IBuildupPackageStrategy str in this.strategies)
            {
                if (str.IsSupported(moduleFile))
                {
                    strategy = str;
                    break;
                }
            }

            this.tracing.LeaveMethod(strategy);

            return strategy;
        }

        /// <summary>
        /// Compares two LPK packages and updates the destination.
        /// </summary>
        /// <param name="sourcePackageFile">Source package file.</param>
        /// <param name="destinationPackageFile">Destination package file.</param>
        /// <returns>A result that specifies if the package was updated and/or errors.</returns>
        public IPackageUpdateResult CompareAndUpdate(FileInfo sourcePackageFile, FileInfo destinationPackageFile)
        {
            // open both packages
            var result = this.OpenPackage(sourcePackageFile);

            if (result.HasError)
            {
                // The service methods throw for a null or missing file; only read failures come
                // back as error results here.
                return new PackageUpdateResult(false, result.ErrorObject.ToString());
            }

            var sourcePackage = result.ResultObject;
            result = this.OpenPackage(destinationPackageFile);

            if (result.HasError)
            {
                return new PackageUpdateResult(false, result.ErrorObject.ToString());
            }

            var destinationPackage = result.ResultObject;

            var updateProvider = new PackageUpdateProvider(this);

            // update package information
            var manifestResult = updateProvider.UpdatePackageManifest(sourcePackage, destinationPackage);
            // The manifest is updated before the modules; on an error here the modules are left as
            // they are and nothing is saved.
            if (manifestResult.HasError)
            {
                return manifestResult;
            }

            // update modules
            var moduleResult = updateProvider.UpdatePackageModules(sourcePackage, destinationPackage);
            // On an error here, manifest changes already applied stay only in the opened package
            // object, because the save below is skipped.
            if (moduleResult.HasError)
            {
                return moduleResult;
            }

            // create result
            var changes = new List<string>(manifestResult.Changes);
            changes.AddRange(moduleResult.Changes);
            // The two change lists are merged in order, manifest first, and the package counts as
            // updated if either step changed something.
            var updateResult = new PackageUpdateResult(manifestResult.PackageUpdated || moduleResult.PackageUpdated, changes);

            // save package
            if (updateResult.PackageUpdated)
            {
                // One timestamp serves both UpdatedAt and the history entry, so the two always
                // match.
                var updateDateTime = DateTime.Now;
                destinationPackage.PackageManifest.PackageHistory.UpdatedAt = updateDateTime;
                destinationPackage.PackageManifest.PackageHistory.AddHistoryItem(
                    updateDateTime,
                    string.Format(CultureSettings.InvariantSettings, "Package updated at {0}", Environment.MachineName));

                // The destination file is written only when something changed, so an unchanged
                // package keeps its file untouched.
                this.Save(destinationPackage, destinationPackageFile);
            }

            return updateResult;
        }

        /// <summary>
        /// Exports the <see cref="PackageModule"/> that represents a module file (file extension .dat) from a given <see cref="LPK"/>.
        /// </summary>
        /// <param name="package">The <see cref="LPK"/> package.</param>
        /// <param name="packageModule">The module to be exported.</param>
        /// <param name="targetDirectory">The target directory in which the module should be exported.</param>
        /// <returns>Reference to the exported module file (file extension .dat).</returns>
        [Localizable(false)]
        public FileInfo ExportPackageModule(LPK package, PackageModule packageModule, DirectoryInfo targetDirectory)
        {
            this.tracing.EnterService(package, packageModule, targetDirectory);
            if (package == null)
            {
                throw new ArgumentNullException(nameof(package));
            }

            if (packageModule == null)
            {
                throw new ArgumentNullException(nameof(packageModule));
            }

            if (targetDirectory == null)
            {
                throw new ArgumentNullException(nameof(targetDirectory));
            }

            // The module is looked up again in the package by its Name, so the exported entry is
            // the one the package holds now, not the object passed in.
            var module = package.GetModuleByFileName(packageModule.Name);
            var moduleFile = package.ExportModuleFile(module, targetDirectory);

            this.tracing.LeaveService(moduleFile);
            return moduleFile;
        }

        private IResult<LPK> CreatePackageInternal(FileInfo moduleFile, IBuildupPackageStrategy strategy)
        {
            this.tracing.EnterMethod(moduleFile);

            // A null strategy gives an error result, so neither public overload has to check for
            // it.
            if (strategy == null)
            {
                return new Result<LPK>(null, Resources.PackageCreationFailedNoImporter);
            }

            Result<LPK> result;
            try
            {
                var package = strategy.CreatePackage(moduleFile);
                var manifest = package.PackageManifest;

                // Throw the timestamps in
                var creationDateTime = DateTime.Now;
                manifest.PackageHistory.CreatedAt = creationDateTime;
                manifest.PackageHistory.UpdatedAt = creationDateTime;
                manifest.PackageHistory.AddHistoryItem(
                    creationDateTime,
                    string.Format(CultureSettings.InvariantSettings, "Package created at {0}", Environment.MachineName));

                // Set on every new package; the manifest update leaves this property alone when
                // comparing packages other than motor descriptions.
                manifest.Properties["InstallGuid"] = "true";

                result = new Result<LPK>(package, null);
            }
            catch (Exception e)
            {
                return new Result<LPK>(null, e.Message);
            }

            this.tracing.LeaveMethod(result);
            return result;
        }

        private void OverwritePackageProperties(LPK package, BuildConfiguration buildConfiguration)
        {
            this.tracing.EnterMethod(package, buildConfiguration);

            // A null configuration leaves the package exactly as the strategy built it.
            if (buildConfiguration != null)
            {
                var manifest = package.PackageManifest;
                if (!string.IsNullOrEmpty(buildConfiguration.PackageName))
                {
                    manifest.PackageName.Text = buildConfiguration.PackageName;
                }

                // When any culture is given, all existing localizations are cleared first, so only
                // the configured cultures remain.
                if (buildConfiguration.PackageCultures.Any())
                {
                    manifest.PackageName.ClearLocalizations();
                    foreach (var culture in buildConfiguration.PackageCultures)
                    {
                        manifest.PackageName.SetLocalizedText(culture, buildConfiguration.GetLocalizedPackageName(culture));
                    }
                }

                if (!string.IsNullOrEmpty(buildConfiguration.DisplayNodes))
                {
                    manifest.DisplayNodesText.Text = buildConfiguration.DisplayNodes;
                }

                // As with the package name, the configured cultures replace the display node
                // localizations completely rather than merging with them.
                if (buildConfiguration.DisplayNodesCultures.Any())
                {
                    manifest.DisplayNodesText.ClearLocalizations();
                    foreach (var culture in buildConfiguration.DisplayNodesCultures)
                    {
                        manifest.DisplayNodesText.SetLocalizedText(culture, buildConfiguration.GetLocalizedDisplayNodes(culture));
                    }
                }
            }

            this.tracing.LeaveMethod();
        }
    }
}
