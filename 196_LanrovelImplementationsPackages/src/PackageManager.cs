namespace Lanrovel.Implementations.Packages
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.IO;
    using System.Linq;

    using Lanrovel.SystemManagement.Utilities;
    using Lanrovel.Engineering;
    using Lanrovel.Engineering.Customization.Contracts.Services;
    using Lanrovel.Engineering.Compression.FileSystem.Exceptions;
    using Lanrovel.Engineering.Compression.FileSystem.File;
    using Lanrovel.Engineering.Compression.Zip;
    using Lanrovel.Engineering.Customization.Contracts;
    using Lanrovel.Engineering.Lpk;
    using Lanrovel.Engineering.Lpk.Manifest;
    using Lanrovel.Engineering.PackageDictionaries;
    using Lanrovel.Engineering.PackageManagement.Contracts.Services;
    using Lanrovel.Engineering.PackageManagement.Contracts.Services.Strategies;
    using Lanrovel.Engineering.PackageManagement.Contracts.Model;

    /// <summary>
    /// The LXD package manager.
    /// </summary>
    [Component]
    [SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses", Justification = "Factory produces the class.")]
    internal class PackageManager : Lanrovel.Engineering.PackageManagement.Contracts.Services.IPackageManager
    {
        #region Fields (2)
        /// <summary>
        /// The tracing class instance.
        /// </summary>
        private readonly ITracing tracing = SystemManager.GetTracing(typeof(PackageManager));

        #endregion Fields

        #region Constructors (1)

        /// <summary>
        /// Initializes the <see cref="PackageManager"/> class.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1810:InitializeReferenceTypeStaticFieldsInline")]
        static PackageManager()
        {
        }

        #endregion Constructors

        #region Delegates and Events

        /// <inheritdoc />
        public event EventHandler<PackageErrorEventArgs> OpenPackageFailed;

        #endregion

        #region Interface implementations

        /// <summary>
        /// Packages the create.
        /// </summary>
        /// <returns>The package.</returns>
        public LPK CreatePackage()
        {
            tracing.EnterService();
            var result = new LPK();
            result.PackageManifest.PackageHistory.CreatedAt = DateTime.Now;
            tracing.LeaveService(result);
            return result;
        }

        /// <summary>
        /// Packages the create.
        /// </summary>
        /// <returns>The package.</returns>
        public LPK CreatePackage(Guid id)
        {
            this.tracing.EnterService();
            LPK result = new LPK(id);
            result.PackageManifest.PackageHistory.CreatedAt = DateTime.Now;
            this.tracing.LeaveService(result);
            return result;
        }

        // The interface keeps these two only as compile errors for their callers.
        LPK IPackageManager.CreatePackage(FileInfo packageFile) => throw new NotSupportedException("Do not create a package with a file info");

        FileInfo IPackageManager.SavePackage(LPK package, Version version) => throw new NotSupportedException("Package can only be saved with specifying a file");

        /// <summary>
        /// Packages the open.
        /// </summary>
        /// <param name="packageFile">The package file.</param>
        /// <returns>The package.</returns>
        /// <exception cref="System.IO.FileNotFoundException">The package file does not exist.</exception>
        public LPK OpenPackage(FileInfo packageFile)
        {
            this.tracing.EnterService(packageFile);
            if (packageFile == null)
            {
                throw new ArgumentNullException("packageFile");
            }

            #region Fix Bug 51825
#pragma warning disable CA1031 // Do not catch general exception types
            try
            {
                string test = packageFile.FullName;
            }
            catch (PathTooLongException)
            {
                throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, Lanrovel.Implementations.Packages.Properties.Resources.FilePathTooLong, packageFile.Name));
            }
#pragma warning restore CA1031 // Do not catch general exception types
            #endregion

            if (!packageFile.Exists)
            {
                throw new ArgumentException(Lanrovel.Implementations.Packages.Properties.Resources.FileDoesNotExists);
            }

            LPK result;
            try
            {
                result = LPK.Open(packageFile, FileAccess.ReadWrite);
            }
            catch (ItemDoesNotExistException)
            {
                this.OnOpenpackageFailed(Lanrovel.Implementations.Packages.Properties.Resources.FilePathTooLong, packageFile.Name);
                return null;
            }

            this.tracing.LeaveService(result);
            return result;
        }

        /// <summary>
        /// Packages the open.
        /// </summary>
        /// <param name="stream">The stream.</param>
        /// <returns>The package.</returns>
        /// <exception cref="System.IO.FileNotFoundException">The package file does not exist.</exception>
        public LPK OpenPackage(Stream stream)
        {
            this.tracing.EnterService(stream);
            if (stream == null)
            {
                throw new ArgumentNullException("stream");
            }

            var result = LPK.Open(stream);
            this.tracing.LeaveService(result);
            return result;
        }

        /// <summary>
        /// Packages the save.
        /// </summary>
        /// <param name="package">The package.</param>
        /// <param name="packageFolder">The path to find the package.</param>
        /// <param name="version">The version.</param>
        /// <returns>The file info of the saved package. Null if saving of the package is cancelled.</returns>
        public FileInfo SavePackage(LPK package, DirectoryInfo packageFolder, Version version = null)
        {
            this.tracing.EnterService(package, packageFolder);
            if (package == null)
            {
                return null;
            }

            // convert illegal characters to valid ones before saving package
            string fileName = string.Format(CultureSettings.RegionalSettings, "{0}{1}", PackageHelper.CreateValidFileName(package.PackageManifest.PackageName.Text), ".lpk");
            FileInfo result = this.SavePackage(package, packageFolder, fileName, true, version);
            this.tracing.LeaveService(result);
            return result;
        }

        /// <summary>
        /// Packages the save.
        /// </summary>
        /// <param name="package">The package.</param>
        /// <param name="packageFolder">The path to find the package.</param>
        /// <param name="fileName">The file name.</param>
        /// <param name="version">The version.</param>
        /// <returns>The file info of the saved package. Null if saving of the package is cancelled.</returns>
        public FileInfo SavePackage(LPK package, DirectoryInfo packageFolder, string fileName, Version version = null)
        {
            this.tracing.EnterService(package, packageFolder, fileName);
            FileInfo result = this.SavePackage(package, packageFolder, fileName, true, version);
            this.tracing.LeaveService(result);
            return result;
        }

        /// <summary>
        /// Saves the package with the given in <param name="fileName"/> in some conditions.
        /// <see cref="packageFolder" />.
        /// </summary>
        /// <param name="package"><see cref="LPK" /> to save.</param>
        /// <param name="packageFolder"></param> if <param name="useSubdirectory"/> is set to
        /// <see cref="bool.True" /> a subdirectory will be added to <param name="packageFolder"/> where the package is to save
        /// <remarks>
        /// In case the package contains modules these are saved as <c>*.mpk</c> 
        /// in the <paramref name="packageFolder" />.
        /// </remarks>
        /// <param name="fileName">The name for the file to create. It will be saved in the folder given in <param name="packageFolder" />.
        /// The <paramref name="fileName"/> will maybe normalized.
        /// </param>
        /// <param name="useSubdirectory">If set to <see cref="bool.True" /> a subdirectory is created to save the package parts. In case this value
        /// is set to <c>False</c> the package parts are saved in the given <paramref name="packageFolder" />. It is your 
        /// responsibility to guarantee a correct situation for saving <param name="package"/>.
        /// </param>
        /// <returns>
        /// Returns the <see cref="FileInfo" /> for the package saved.
        /// If the value is <see cref="null" /> the package was not saved. In case the package was saved the package in the
        /// given or subdirectory are the current, the valid, modules.
        /// </returns>
        /// <exception cref="ArgumentNullException">Throw if the <paramref name="packageFolder" /> is set to <see cref="null" />. For all other
        /// parameters <c>null</c> is a valid value. In this case no try will be made to save a package. 
        /// Method will return <c>null</c>.
        /// </exception>
        public FileInfo SavePackage(LPK package, DirectoryInfo packageFolder, string fileName, bool useSubdirectory, Version version = null)
        {
            this.tracing.EnterService(package, packageFolder, fileName, useSubdirectory);

            if (packageFolder == null)
            {
                throw new ArgumentNullException("packageFolder");
            }

            if (package == null)
            {
                this.tracing.LeaveService();
                return null;
            }

            DirectoryInfo currentFolder;

            if (useSubdirectory)
            {
                currentFolder = packageFolder.Combine(package.PackageManifest.Content);
            }
            else
            {
                currentFolder = packageFolder;
            }

            if (!currentFolder.Exists)
            {
                currentFolder.Create();
            }

            string valFileName = PackageHelper.CreateValidFileName(fileName);
            FileInfo result = currentFolder.AddFileName(valFileName);
            this.tracing.Debug("Saving package file: {0}", result.FullName);
            if (result.Exists && this.PackageFileExists != null)
            {
                SavePackageEventArgs args = new SavePackageEventArgs(result, package);
                this.PackageFileExists(this, args);
                if (args.Cancel)
                {
                    this.tracing.Debug("Cancel save");
                    this.tracing.LeaveService(null);
                    return null;
                }
            }

            // update history
            package.PackageManifest.PackageHistory.UpdatedAt = DateTime.Now;

            package.Save(result, version);

            result.Refresh();

            this.tracing.LeaveService(result);
            return result;
        }

        /// <summary>
        /// Removes the module from the package. In case of module package the package is not verified.
        /// </summary>
        /// <param name="package">The package.</param>
        /// <param name="packageModule">The module path.</param>
        public void RemoveModule(LPK package, PackageModule packageModule)
        {
            this.tracing.EnterService(package, packageModule);
            if (package == null)
            {
                throw new ArgumentNullException("package");
            }

            if (packageModule == null)
            {
                throw new ArgumentNullException("packageModule");
            }

            package.RemoveModule(packageModule.Name);
            this.tracing.LeaveService();
        }

        /// <summary>
        /// Import the specified module in the given package. If the module does already exist in
        /// the package the import is not executed and method returns null.
        /// </summary>
        /// <param name="package">The package.</param>
        /// <param name="importInfo">The module to import.</param>
        /// <exception cref="ImportNotSupport">The module file is not supported by the service.</exception>
        /// <exception cref="ServiceUninitialized">The module service can not be initialized.</exception>
        /// <returns>The imported model or null if model already exists in manifest.</returns>
        public IImportResult Import(LPK package, FileInfo importInfo)
        {
            this.tracing.EnterService();
            IImportResult result = this.Import(package, importInfo, false, null, null);
            this.tracing.LeaveService(result);
            return result;
        }

        /// <summary>
        /// Imports the package using the specified import module strategy.
        /// </summary>
        /// <param name="package">The package.</param>
        /// <param name="importInfo">The import information.</param>
        /// <param name="strategy">The import module strategy.</param>
        /// <returns>The import result.</returns>
        public IImportResult Import(LPK package, FileInfo importInfo, IImportModuleStrategy strategy)
        {
            this.tracing.EnterService();
            IImportResult result = this.Import(package, importInfo, false, strategy, null);
            this.tracing.LeaveService(result);
            return result;
        }

        /// <summary>
        /// Import the specified module in the given package. If the module does already exist in
        /// the package the import is not executed and method returns null.
        /// </summary>
        /// <param name="package">The package.</param>
        /// <param name="importInfo">The module to import.</param>
        /// <param name="forceImport">if set to <c>true</c> the module file is imported even if the versions are the same.</param>
        /// <exception cref="ImportNotSupport">The module file is not supported by the service.</exception>
        /// <exception cref="ServiceUninitialized">The module service can not be initialized.</exception>
        /// <returns>The imported model or null if model already exists in manifest.</returns>
        public IImportResult Import(LPK package, FileInfo importInfo, bool forceImport)
        {
            this.tracing.EnterService();
            IImportResult result = this.Import(package, importInfo, forceImport, null, null);
            this.tracing.LeaveService(result);
            return result;
        }

        /// <summary>
        /// Import the specified module in the given package. If the module does already exist in
        /// the package the import is not executed and method returns null.
        /// </summary>
        /// <param name="package">The package.</param>
        /// <param name="importInfo">The module to import.</param>
        /// <param name="forceImport">if set to <c>true</c> the module file is imported even if the versions are the same.</param>
        /// <param name="strategy">The import strategy. This parameter could be null.</param>
        /// <exception cref="ImportNotSupport">The module file is not supported by the service.</exception>
        /// <exception cref="ServiceUninitialized">The module service can not be initialized.</exception>
        /// <returns>The imported model or null if model already exists in manifest.</returns>
        public IImportResult Import(LPK package, FileInfo importInfo, bool forceImport, IImportModuleStrategy strategy)
        {
            this.tracing.EnterService();
            IImportResult result = this.Import(package, importInfo, forceImport, strategy, null);
            this.tracing.LeaveService(result);
            return result;
        }

        /// <summary>
        /// Import the specified module in the given package. If the module does already exist in
        /// the package the import is not executed and method returns null.
        /// </summary>
        /// <param name="package">The package.</param>
        /// <param name="importInfo">The module to import.</param>
        /// <param name="forceImport">if set to <c>true</c> the module file is imported even if the versions are the same.</param>
        /// <param name="strategy">The import strategy. This parameter could be null.</param>
        /// <param name="args">The import module args.</param>
        /// <exception cref="ImportNotSupport">The module file is not supported by the service.</exception>
        /// <exception cref="ServiceUninitialized">The module service can not be initialized.</exception>
        /// <returns>The imported model or null if model already exists in manifest.</returns>
        public IImportResult Import(LPK package, FileInfo importInfo, bool forceImport, IImportModuleStrategy strategy, ModuleImportArgs args)
        {
            this.tracing.EnterService();
            if (package == null)
            {
                throw new ArgumentNullException("package");
            }

            if (strategy == null)
            {
                strategy = this.GetImportStrategy(importInfo);
            }

            if (strategy == null)
            {
                return new Model.ImportResultObject(importInfo, package, ImportResult.Failed, Lanrovel.Implementations.Packages.Properties.Resources.PackageCreationFailedNoImporter);
            }

            strategy.Arguments = args;
            IImportResult result = strategy.Import(package, importInfo, forceImport);

            if (result.Result == ImportResult.Failed)
            {
                return new Model.ImportResultObject(importInfo, package, ImportResult.Failed, result.ErrorMessage);
            }

            if (result.Result == ImportResult.Success)
            {
                if (package.PackageManifest.PackageHistory != null)
                {
                    package.PackageManifest.PackageHistory.UpdatedAt = DateTime.Now;
                }
            }

            this.tracing.LeaveService(package);
            return result;
        }

        public bool ContainsModule(PackageManifest packageManifest, FileInfo moduleInfo)
        {
            return this.ContainsModule(packageManifest, moduleInfo, null);
        }

        public bool ContainsModule(PackageManifest packageManifest, FileInfo moduleInfo, IImportModuleStrategy importModuleStrategy)
        {
            this.tracing.EnterService();
            if (importModuleStrategy == null)
            {
                importModuleStrategy = this.GetImportStrategy(moduleInfo);
            }

            if (importModuleStrategy == null)
            {
                return false;
            }

            var result = importModuleStrategy.ContainsModule(packageManifest, moduleInfo);
            this.tracing.LeaveService(result);
            return result;
        }

        /// <summary>
        /// Extracts the file of the given module from the package into the destination folder.
        /// </summary>
        /// <param name="package">The package.</param>
        /// <param name="packageModule">The module to extract.</param>
        /// <param name="destinationFolder">The destination folder.</param>
        /// <returns>The extracted module file or null if no module is given.</returns>
        public FileInfo ExtractModule(LPK package, PackageModule packageModule, DirectoryInfo destinationFolder)
        {
            this.tracing.EnterService(package, packageModule, destinationFolder);
            if (package == null)
            {
                throw new ArgumentNullException("package");
            }

            if (destinationFolder == null)
            {
                throw new ArgumentNullException("destinationFolder");
            }

            if (!destinationFolder.Exists)
            {
                destinationFolder.Create();
                destinationFolder.Refresh();
            }

            FileInfo resultPath = null;
            if (packageModule != null)
            {
                resultPath = package.ExportModuleFile(packageModule, destinationFolder);
            }

            this.tracing.LeaveService(resultPath);
            return resultPath;
        }

        /// <summary>
        /// Gets all import module strategies.
        /// </summary>
        /// <param name="publicOnly">if set to true only public modules are returned.</param>
        /// <returns>All import module strategies.</returns>
        public IEnumerable<IImportModuleStrategy> GetImportStrategies(bool publicOnly)
        {
            List<IImportModuleStrategy> result = new List<IImportModuleStrategy>();

            foreach (IImportModuleStrategy strategy in PackageStrategyManager.GetStrategies<IImportModuleStrategy>())
            {
                if (strategy is IDevelopmentImportStrategy)
                {
                    continue;
                }

                if (publicOnly && !strategy.IsPublic)
                {
                    continue;
                }

                result.Add(strategy);
            }

            return result;
        }

        /// <summary>
        /// Adds the file as a module to the package. A validation step for the module is executed to ensure
        /// the module can be imported to the package.
        /// </summary>
        /// <param name="package">The package.</param>
        /// <param name="fileInfo">File info of the module to be imported.</param>
        /// <param name="version">Version of the module that should be imported. Preconditions is that the module version
        /// must have the exact the same version number (same <see cref="Version"/> object) per version.</param>
        /// <returns>The new module.</returns>
        public PackageModule AddModule(LPK package, FileInfo fileInfo, Version version)
        {
            this.tracing.EnterService(package, fileInfo, version);
            if (package == null)
            {
                throw new ArgumentNullException("package");
            }

            if (fileInfo == null)
            {
                throw new ArgumentNullException("fileInfo");
            }

            PackageModule result = package.AddModule(fileInfo, fileInfo.Name, version);
            this.tracing.LeaveService(result);
            return result;
        }

        /// <summary>
        /// Gets the import module strategies.
        /// </summary>
        /// <param name="importInfo">The import info.</param>
        /// <returns>The import module strategy for the import info file.</returns>
        public IImportModuleStrategy GetImportStrategy(FileInfo importInfo)
        {
            foreach (IImportModuleStrategy strategy in this.GetImportStrategies(false))
            {
                bool isSupported = false;
                try
                {
                    isSupported = strategy.IsSupported(importInfo);
                }
                catch (Exception exception)
                {
                    this.tracing.Exception(exception);
                }

                if (isSupported)
                {
                    return strategy;
                }
            }

            return null;
        }

        /// <summary>
        /// Gets a proposal for the package file name based on the import.
        /// </summary>
        /// <param name="moduleFile">File info of the module for a package should be created.</param>
        /// <returns>A proposal for the package file name.</returns>
        public string GetPackageFileNameProposal(FileInfo moduleFile)
        {
            IImportModuleStrategy importStrategy = this.GetImportStrategy(moduleFile);
            if (importStrategy != null)
            {
                return importStrategy.GetPackageFileNameProposal(moduleFile);
            }

            return moduleFile.Name;
        }

        public string PackageFileExtension 
        {
            get 
            {
                return ".lpk";
            }
        }

        public bool IsInternalPackage(PackageManifest packageManifest)
        {
            if (packageManifest == null)
            {
                return false;
            }

            bool hidden = false;
            string hiddenValue = null;

            packageManifest.Properties.TryGetValue("Hidden", out hiddenValue);
            if (hiddenValue != null && hiddenValue.Equals("true"))
            {
                hidden = true;
            }

            return (packageManifest.Content == "PackagesAttributes" || hidden);
        }

        public void ReleasePackage(LPK package)
        {
            if (package == null)
            {
                throw new ArgumentNullException("package");
            }

            package.PackageManifest.ReleaseCode = CalculateReleaseCode(package.PackageManifest);
        }

        public bool IsReleased(PackageManifest packageManifest)
        {
            return (packageManifest != null) && (packageManifest.ReleaseCode == CalculateReleaseCode(packageManifest));
        }

        public ReadOnlyCollection<IDevelopmentImportStrategy> DevelopmentImportStrategies
        {
            get
            {
                List<IDevelopmentImportStrategy> list = new List<IDevelopmentImportStrategy>();
                foreach (IImportModuleStrategy item in PackageStrategyManager.GetStrategies<IImportModuleStrategy>())
                {
                    IDevelopmentImportStrategy strategies = item as IDevelopmentImportStrategy;
                    if (strategies != null)
                    {
                        list.Add(strategies);
                    }
                }

                return new ReadOnlyCollection<IDevelopmentImportStrategy>(list);
            }
        }

        public IEnumerable<string> ImportableFileExtensions
        {
            get
            {
                List<string> importableFileExtensions = new List<string>();
                foreach (IImportModuleStrategy strategy in this.GetImportStrategies(true))
                {
                    if (string.IsNullOrEmpty(strategy.ImportFilePattern))
                    {
                        continue;
                    }

                    string extension = Path.GetExtension(strategy.ImportFilePattern);
                    if (!string.IsNullOrEmpty(extension))
                    {
                        extension = extension.Replace(".", string.Empty);
                    }

                    if (!importableFileExtensions.Contains(extension))
                    {
                        importableFileExtensions.Add(extension);
                    }
                }

                return importableFileExtensions;
            }
        }

        public string ConvertToString(PackageManifest packageManifest)
        {
            MemoryStream memoryStream = new MemoryStream();
            PackageManifestWriter.Write(packageManifest, memoryStream);
            memoryStream.Position = 0;
            StreamReader r = new StreamReader(memoryStream);
            return r.ReadToEnd();
        }

        public PackageManifest ConvertFromString(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                throw new ArgumentNullException("value");
            }

            MemoryStream memoryStream = new MemoryStream();

            StreamWriter writer = new StreamWriter(memoryStream);
            writer.Write(value);
            writer.Flush();

            memoryStream.Position = 0;

#pragma warning disable CA1031 // Do not catch general exception types
            try
            {
                return PackageManifestReader.Read(memoryStream);
            }
            catch (Exception ex)
            {
                throw new FormatException("The string representing a package manifest has not the correct format", ex);
            }
#pragma warning restore CA1031 // Do not catch general exception types
            finally
            {
                writer.Close();
            }
        }

        /// <summary>
        /// Releases a package.
        /// </summary>
        /// <param name="releaseConfigurationFile">The file containing release information.</param>
        /// <param name="packageFile">The package file to release.</param>
        /// <returns>An object containing information about package release</returns>
        public ReleaseResult ReleasePackage(FileInfo releaseConfigurationFile, FileInfo packageFile)
        {
            IReleasePackageStrategy selectedStrategy = null;
            IEnumerable<IReleasePackageStrategy> strategies = PackageStrategyManager.GetStrategies<IReleasePackageStrategy>();

            foreach (IReleasePackageStrategy strategy in strategies)
            {
                if (strategy.IsSupported(releaseConfigurationFile))
                {
                    selectedStrategy = strategy;
                    break;
                }
            }

            if (selectedStrategy != null)
            {
                return selectedStrategy.Release(releaseConfigurationFile, packageFile);
            }
            else
            {
                return new ReleaseResult(false);
            }
        }

        /// <inheritdoc/>
        public event EventHandler<SavePackageEventArgs> PackageFileExists;

        /// <summary>
        /// Calculates the content hash.
        /// </summary>
        /// <param name="packageFile">The package file to calculate the hash.</param>
        /// <returns>An string containing the content hash.</returns>
        public string CalculateContentHash(FileInfo packageFile)
        {
            if (packageFile == null)
            {
                throw new ArgumentNullException("packageFile");
            }

            if (!packageFile.Exists)
            {
                throw new FileNotFoundException(packageFile.FullName + " not found");
            }

            LPK package = LPK.Open(packageFile, FileAccess.Read);
            return package?.CalculateContentHash();
        }

        #endregion

        #region Private Methods (3)

        /// <summary>
        /// Calculates the release code based on a package manifest.
        /// </summary>
        /// <param name="packageManifest">The package manifest to calculate release code.</param>
        /// <returns>An integer representing the release code.</returns>
        private static int CalculateReleaseCode(PackageManifest packageManifest)
        {
            int releaseCode = Math.Abs(packageManifest.Id.GetHashCode() + packageManifest.Version.GetHashCode());
            return releaseCode;
        }

        /// <summary>
        /// Gets the manifest file of a packageArchive
        /// </summary>
        /// <param name="packageArchive">The archive containing the package.</param>
        /// <returns>The manifest file.</returns>
        private AbstractFile GetManifestFile(ZipArchive packageArchive)
        {
            this.tracing.EnterMethod(packageArchive);

            string fileFilter = string.Format(CultureInfo.InvariantCulture, "*{0}", ".manifest");
            AbstractFile[] searchFiles = packageArchive.GetFiles(false, fileFilter);
            if (searchFiles.Length != 1)
            {
                return null;
            }

            this.tracing.LeaveMethod(searchFiles[0]);
            return searchFiles[0];
        }

        /// <summary>
        /// Raises the OpenpackageFailed event.
        /// </summary>
        /// <param name="message">The error message.</param>
        /// <param name="fileName">Name of the file.</param>
        private void OnOpenpackageFailed(string message, string fileName)
        {
            EventHandler<PackageErrorEventArgs> handler = this.OpenPackageFailed;
            if (handler != null)
            {
                handler(this, new PackageErrorEventArgs(message, fileName));
            }
        }

        #endregion
    }
}
