/*
 * Maintains a folder-based package repository whose root holds a dictionary file describing the
 * packages plus a package-group file, with packages stored in subfolders named after their
 * manifest Content value. CreateDictionary(folder) makes the folder and writes an empty
 * dictionary. The AddPackage overloads copy or save one package, add its manifest and file info
 * (name, size, hashes) to the in-memory dictionary and rewrite the file. UpdateDictionary rebuilds
 * the dictionary and the group file from scratch out of a set of package files, and GetPackageFile
 * reverses the layout to find a package's file on disk. Most public methods bracket their work
 * with matching tracing enter and leave calls.
 */
namespace Lanrovel.Implementations.Packages
{
    using System;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using Engineering;
    using Engineering.Lpk;
    using Engineering.Lpk.Manifest;
    using Engineering.PackageDictionaries;
    using Engineering.PackageDictionaries.Dictionary;
    using Engineering.PackageDictionaries.PackageGroups;
    using Engineering.PackageManagement.Contracts.Services;
    using Lanrovel.SystemManagement.Utilities;

    [Component]
    internal class PackageRepository : IPackageRepository
    {
        private readonly ITracing tracing;

        /// <summary>
        /// Chooses, per package, the strategy that classifies it into a package group while
        /// UpdateDictionary rebuilds group information; one factory serves all calls on this
        /// instance.
        /// </summary>
        private readonly PackageGroupStrategyFactory packageGroupStrategyFactory = new PackageGroupStrategyFactory();

        public PackageRepository()
        {
            this.tracing = SystemManager.GetTracing(this);
        }

        /// <summary>
        /// Gets or sets the package manager service at creation time.
        /// </summary>
        [Microsoft.Practices.Unity.Dependency]
        public IPackageManager PackageManager { get; set; }

        #region IRepository implementation

        /// <summary>
        /// Checks if a package repository dictionary is present in the specified folder.
        /// </summary>
        /// <param name="folder">A package repository folder.</param>
        /// <returns>Returns 'true' if a package repository is present in the specified folder, otherwise 'false'.</returns>
        public bool DictionaryExists(DirectoryInfo folder)
        {
            this.tracing.EnterService(folder);
            if (folder == null)
            {
                throw new ArgumentNullException("folder");
            }

            // Only the presence of the dictionary file counts, so a folder that holds packages but
            // lacks that file reports false.
            var result = folder.AddFileName(DictionaryFileName).Exists;
            this.tracing.LeaveService(result);
            return result;
        }

        /// <summary>
        /// Creates a new package dictionary.
        /// </summary>
        /// <returns>Returns a new and empty package dictionary.</returns>
        public PackageDictionary CreateDictionary()
        {
            this.tracing.EnterMethod();
            var dictionary = new PackageDictionary();
            this.tracing.LeaveMethod(dictionary);
            return dictionary;
        }

        /// <summary>
        /// Creates a new package repository in the specified folder.
        /// </summary>
        /// <param name="folder">A package repository folder.</param>
        /// <returns>Returns a new and empty package dictionary.</returns>
        public PackageDictionary CreateDictionary(DirectoryInfo folder)
        {
            this.tracing.EnterService(folder);
            if (folder == null)
            {
                throw new ArgumentNullException("folder");
            }

            // DirectoryInfo caches its state, so Refresh makes the Exists check reflect the disk
            // now rather than when the object was built.
            folder.Refresh();
            if (folder.Exists)
            {
                // An existing folder is refused even if it is empty, so a repository is only ever
                // created in a new directory.
                throw new RepositoryExistsException("Repository folder already exists.") { RepositoryFolder = folder };
            }

            folder.Create();

            var result = new PackageDictionary();
            // The empty dictionary is written at once, so DictionaryExists and LoadDictionary
            // succeed on the new folder straight afterwards.
            PackageDictionaryWriter.Write(result, folder.AddFileName(DictionaryFileName));

            this.tracing.LeaveService(result);
            return result;
        }

        /// <summary>
        /// Reads any given dictionary file without tracing or an existence check and attaches the
        /// given content folder to the result; LoadDictionary, by contrast, reads from the fixed
        /// file name inside a repository folder.
        /// </summary>
        public PackageDictionary ReadDictionary(FileInfo dictionaryFile, string contentFolder)
        {
            var result = new PackageDictionary();
            PackageDictionaryReader.Read(result, dictionaryFile);
            result.SetContentFolder(contentFolder);
            return result;
        }

        /// <summary>
        /// Loads the package dictionary from the specified package repository.
        /// </summary>
        /// <param name="folder">A package repository folder.</param>
        /// <returns>Returns a package dictionary.</returns>
        public PackageDictionary LoadDictionary(DirectoryInfo folder)
        {
            this.tracing.EnterService(folder);
            if (folder == null)
            {
                throw new ArgumentNullException("folder");
            }

            // Checked up front so that a missing dictionary gives a FileNotFoundException with a
            // repository-specific message before the reader is involved.
            if (!folder.AddFileName(DictionaryFileName).Exists)
            {
                throw new FileNotFoundException("Repository dictionary file not found.");
            }

            var dictionary = new PackageDictionary();
            PackageDictionaryReader.Read(dictionary, folder.AddFileName(DictionaryFileName));
            this.tracing.LeaveService(dictionary);
            return dictionary;
        }

        /// <summary>
        /// Update the package dictionary.
        /// </summary>
        /// <param name="folder">A package repository folder with LPK packages.</param>
        /// <returns>Returns the updated package dictionary.</returns>
        public PackageDictionary UpdateDictionaryFromFolder(DirectoryInfo folder)
        {
            this.tracing.EnterService(folder);

            PackageDictionary result;
            if (folder != null)
            {
                var file = folder.AddFileName(DictionaryFileName);
                // The filter becomes "*.lpk" and the search covers all subfolders, which matches
                // the layout where packages sit in per-Content subdirectories.
                var filter = string.Format(CultureInfo.InvariantCulture, "*{0}", ".lpk");
                FileInfo[] files = folder.GetFiles(filter, SearchOption.AllDirectories);

                result = UpdateDictionary(file, files);
            }
            else
            {
                // A null folder yields an empty dictionary and writes nothing, whereas the other
                // folder methods throw on null.
                result = new PackageDictionary();
            }

            this.tracing.LeaveService(result);
            return result;
        }

        /// <summary>
        /// Builds a fresh dictionary from the given package files only, ignoring whatever the
        /// existing dictionary file holds, then overwrites that file and the package-group file
        /// beside it. With a null package list nothing is written and an empty dictionary is
        /// returned.
        /// </summary>
        public PackageDictionary UpdateDictionary(FileInfo dictionaryFile, System.Collections.Generic.IEnumerable<FileInfo> packageFiles)
        {
            this.tracing.EnterService(dictionaryFile, packageFiles);
            // The dictionary file must sit in a directory that itself has a parent; a null file,
            // or one directly in a drive root, is rejected with ArgumentNullException.
            if (dictionaryFile?.Directory?.Parent == null)
            {
                throw new ArgumentNullException("dictionaryFile");
            }

            var dictionary = new PackageDictionary();
            var packageGroupInformation = new PackageGroupInformation();

            if (packageFiles != null)
            {
                var packageDictionaryView = SystemManager.GetService<IRepositoryView>();
                // The stored repository view is used if one exists and a new one is created
                // otherwise; the group strategies receive it to classify each package.
                var view = packageDictionaryView.LoadView() ?? packageDictionaryView.CreateView();

                FileInfo file;
                foreach (FileInfo item in packageFiles)
                {
                    // Listed files that no longer exist are skipped silently, as are files for
                    // which LPK.Open returns null.
                    if (item.Exists)
                    {
                        LPK package;
                        package = LPK.Open(item, FileAccess.Read);
                        if (package != null)
                        {
                            dictionary.Add(package.PackageManifest);
                            PackageFileInfo info = CreatePackageFileInfo(item);
                            // Manifest and file info are added as a pair; GetPackageFile later
                            // reads the stored file name back from this info.
                            dictionary.AddPackageFileInfo(package.PackageManifest, info);

                            this.UpdatePackageGroupInformation(packageGroupInformation, package, view);
                        }
                    }
                }

                PackageDictionaryWriter.Write(dictionary, dictionaryFile);
                // The group file goes into the same directory as the dictionary file, under the
                // fixed PackageGroupInformationFileName.
                file = dictionaryFile.Directory.AddFileName(this.PackageGroupInformationFileName);
                PackageGroupInformationWriter.Write(packageGroupInformation, file);
            }

            this.tracing.LeaveService(dictionary);
            return dictionary;
        }

        /// <summary>
        /// Files a package under a named group: the factory picks a strategy, the strategy returns
        /// a classification, and a package with no strategy or no classification is left ungrouped.
        /// Groups are created on first use, so two packages with the same GroupName end up in one
        /// group.
        /// </summary>
        private void UpdatePackageGroupInformation(PackageGroupInformation packageGroupInformation, LPK package, Engineering.PackageDictionaries.DictionaryView.PackageDictionaryView packageDictionaryView)
        {
            IPackageGroupStrategy strategy = this.packageGroupStrategyFactory.GetPackageGroupStrategy(package);
            PackageClassification packageClassification = strategy?.GetPackageClassification(package, packageDictionaryView);

            if (packageClassification == null)
            {
                return;
            }

            var group = packageGroupInformation.GetPackageGroup(packageClassification.GroupName);
            if (group == null)
            {
                group = new PackageGroup(packageClassification.GroupName);
                packageGroupInformation.Add(group);
            }

            group.Add(packageClassification.PackageObject);
        }

        /// <summary>
        /// Add a package to a repository and updates the repository dictionary.
        /// </summary>
        /// <param name="repositoryDictionary">Repository dictionary.</param>
        /// <param name="packageFile">Package file.</param>
        public void AddPackage(PackageDictionary repositoryDictionary, FileInfo packageFile)
        {
            this.tracing.EnterService(repositoryDictionary, packageFile);
            if (repositoryDictionary == null)
            {
                throw new ArgumentNullException("repositoryDictionary");
            }

            if (packageFile == null)
            {
                throw new ArgumentNullException("packageFile");
            }

            var dictionary = repositoryDictionary;
            var dictFile = dictionary.File;
            if (dictFile == null)
            {
                throw new ArgumentException("Repository dictionary does not based on a file.");
            }

            var package = LPK.Open(packageFile, FileAccess.Read);
            // Packages are stored beneath the dictionary's directory in a subfolder named by the
            // manifest Content; for example, dictionary R\packages.dictionary, Content Firmware
            // and file X.lpk give R\Firmware\X.lpk.
            var packageDir = dictFile.Directory.Combine(package.PackageManifest.Content);
            var destinationFile = packageDir.AddFileName(packageFile.Name);

            if (!packageDir.Exists)
            {
                packageDir.Create();
            }

            // FileInfo.CopyTo without an overwrite flag throws IOException if the destination
            // already exists, so re-adding the same file name stops here, before the dictionary is
            // touched.
            packageFile.CopyTo(destinationFile.FullName);

            dictionary.Add(package.PackageManifest);
            // Hashes and size are taken from the source file, which at this point has just been
            // copied unchanged.
            var file = CreatePackageFileInfo(packageFile);
            repositoryDictionary.AddPackageFileInfo(package.PackageManifest, file);

            // The whole dictionary is rewritten to its own file, which persists the new entry.
            PackageDictionaryWriter.Write(dictionary, dictFile);

            this.tracing.LeaveService();
        }

        /// <summary>
        /// Computes two hashes over the full file: the default package algorithm fills the primary
        /// Hash, and a SHA512 value is attached as an extra hash. Size is the file length in bytes.
        /// </summary>
        private PackageFileInfo CreatePackageFileInfo(FileInfo packageFile)
        {
            var crc = new HashValue();
            crc.Compute(packageFile, PackageHashAlgorithm.Default);
            var pfi = new PackageFileInfo
            {
                Name = packageFile.Name,
                Hash = crc,
                Size = packageFile.Length
            };

            var sha512 = new HashValue();
            sha512.Compute(packageFile, PackageHashAlgorithm.SHA512);
            pfi.AddHashValue(sha512);

            return pfi;
        }

        /// <summary>
        /// Adds a package to a repository and updates the repository dictionary.
        /// </summary>
        /// <param name="repositoryDictionary">Repository dictionary.</param>
        /// <param name="package">Package.</param>
        /// <param name="fileName">File name of package file.</param>
        public void AddPackage(PackageDictionary repositoryDictionary, LPK package, string fileName)
        {
            this.tracing.EnterService(repositoryDictionary, package);
            if (repositoryDictionary == null)
            {
                throw new ArgumentNullException("repositoryDictionary");
            }

            if (package == null)
            {
                throw new ArgumentNullException("package");
            }

            var dictionary = repositoryDictionary;
            var dictFile = dictionary.File;
            if (dictFile == null)
            {
                throw new ArgumentException("Repository dictionary does not based on a file.");
            }

            // Unlike the file overload, this method does not build the target subfolder; the
            // package manager decides the final location under the repository root and returns the
            // saved file.
            DirectoryInfo packageRoot = dictFile.Directory;

            // Copy package to repository
            var file = this.PackageManager.SavePackage(package, packageRoot, fileName, true, null);

            // Add package to dictionary
            dictionary.Add(package.PackageManifest);

            // Hashes come from the file as saved, so they describe what actually lies in the
            // repository.
            var pfi = CreatePackageFileInfo(file);

            repositoryDictionary.AddPackageFileInfo(package.PackageManifest, pfi);

            PackageDictionaryWriter.Write(dictionary, dictFile);

            this.tracing.LeaveService();
        }

        /// <summary>
        /// Gets the file information for a specified package.
        /// </summary>
        /// <param name="repositoryDictionary">Repository dictionary.</param>
        /// <param name="identification">Package for which the file information is to determine.</param>
        /// <returns>Returns the file information.</returns>
        public FileInfo GetPackageFile(PackageDictionary repositoryDictionary, PackageManifest identification)
        {
            this.tracing.EnterService(repositoryDictionary, identification);
            if (repositoryDictionary == null)
            {
                throw new ArgumentNullException("repositoryDictionary");
            }

            if (identification == null)
            {
                throw new ArgumentNullException("identification");
            }

            // An unknown package returns null instead of throwing.
            if (!repositoryDictionary.Contains(identification))
            {
                this.tracing.LeaveService(null);
                return null;
            }

            // The dictionary's own stored manifest is fetched and then used both for the file-info
            // lookup and for the Content subfolder.
            var manifest = repositoryDictionary.GetPackage(identification);

            var pfi = repositoryDictionary.GetPackageFileInfo(manifest);
            var file = repositoryDictionary.File.Directory.Combine(manifest.Content)
                .AddFileName(pfi.Name);

            // A dictionary entry whose file has gone missing also yields null, so callers get the
            // same result as for an unknown package.
            if (!file.Exists)
            {
                this.tracing.LeaveService(null);
                return null;
            }

            this.tracing.LeaveService(file);
            return file;
        }

        /// <summary>
        /// Writes to the standard dictionary file name inside the given directory, replacing any
        /// existing contents.
        /// </summary>
        public void WriteDictionary(PackageDictionary repositoryDictionary, DirectoryInfo dictionaryDirectory)
        {
            if (repositoryDictionary == null)
            {
                throw new ArgumentNullException("repositoryDictionary");
            }

            PackageDictionaryWriter.Write(repositoryDictionary, dictionaryDirectory.AddFileName(this.DictionaryFileName));
        }

        /// <summary>
        /// DictionaryExists, CreateDictionary, LoadDictionary, UpdateDictionaryFromFolder and
        /// WriteDictionary all locate the dictionary through this name.
        /// </summary>
        public string DictionaryFileName
        {
            get { return "packages.dictionary"; }
        }

        public string DictionaryHashFileName
        {
            get { return "packages.dictionary.chk"; }
        }
        
        public string DictionaryViewFileName
        {
            get { return "PackageDictionaryView.xml"; }
        }

        public string PackageGroupInformationFileName
        {
            get { return "PackageGroupInformation.xml"; }
        }

        /// <summary>
        /// Delegates entirely to dictionary1.Merge, with dictionary2 as its argument.
        /// </summary>
        public void MergeDictionaries(PackageDictionary dictionary1, PackageDictionary dictionary2)
        {
            dictionary1.Merge(dictionary2);
        }

        public PackageGroupInformation CreatePackageGroupInformation()
        {
            return new PackageGroupInformation();
        }

        /// <summary>
        /// Injects services into this instance; PackageManager, which the LPK overload of
        /// AddPackage calls, is a Dependency-marked property that such injection can fill.
        /// </summary>
        public void StartUp()
        {
            SystemManager.InjectServices(this);
        }

        #endregion
    }
}
