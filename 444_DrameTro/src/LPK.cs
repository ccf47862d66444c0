using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Lanrovel.Engineering.Compression.FileSystem;
using Lanrovel.Engineering.Compression.FileSystem.File;
using Lanrovel.Engineering.Compression.FileSystem.Folder;
using Lanrovel.Engineering.Compression.Zip;
using Lanrovel.Engineering.Ldp;
using Licenser = Xceed.Zip.Licenser;
using DrameTro.Manifest;
using DrameTro.MetaInfo;
using System.Security.Cryptography;
namespace DrameTro
{
    /// <summary>
    /// Wraps a zip archive held either in memory or directly on the disk file. Write access always
    /// works on an in-memory copy, and the disk file changes only when Save copies the archive out.
    /// </summary>
    public class LPK : IDisposable
    {
        private readonly FileAccess fileAccess;
        private readonly ZipArchive archive;
        private const string PackageMetaInfoFileName = "Package.meta";
        private FileInfo packageFile;           // if != null full path of package file: package has been saved or opened before

        static LPK()
        {
            // The static constructor runs before the first LPK is created, so the Xceed licence is
            // set before any zip archive is built.
            Licenser.LicenseKey = "<XCEED_ZIP_LICENSE_KEY>";
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LPK"/> class. Creates a new DrameTro in memory.
        /// To save the package use <see cref="Save"/> or <see cref="Save(System.IO.FileInfo, System.Version)"/>
        /// Modules should be added by <see cref="AddModule"/>.
        /// </summary>
        public LPK()
        {
            // The archive lives only in a memory file until Save copies it to disk. packageFile
            // stays null, so IsSaved is false and Save() without a file throws.
            MemoryFile memoryFile = new MemoryFile();
            archive = new ZipArchive(memoryFile);
            fileAccess = FileAccess.ReadWrite;

            PackageManifest = new PackageManifest();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LPK"/> class. Creates a new DrameTro in memory.
        /// To save the package use <see cref="Save"/> or <see cref="Save(System.IO.FileInfo, System.Version)"/>
        /// Modules should be added by <see cref="AddModule"/>.
        /// </summary>
        public LPK(Guid packageId)
        {
            MemoryFile memoryFile = new MemoryFile();
            archive = new ZipArchive(memoryFile);
            fileAccess = FileAccess.ReadWrite;

            // The version starts at 1.0. The first Save to a file keeps 1.0, and each later Save
            // without a version raises the minor number.
            PackageManifest = new PackageManifest {Id = packageId, Version = new Version(1, 0)};
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LPK"/> class. Creates a new DrameTro in memory.
        /// To save the package use <see cref="Save"/> or <see cref="Save(System.IO.FileInfo, System.Version)"/>
        /// Modules should be added by <see cref="AddModule"/>.
        /// </summary>
        public LPK(PackageManifest packageManifest)
        {
            MemoryFile memoryFile = new MemoryFile();
            archive = new ZipArchive(memoryFile);
            fileAccess = FileAccess.ReadWrite;

            // The given manifest is used by reference, so later changes through this LPK also show
            // in the caller's object.
            PackageManifest = packageManifest;
        }

        private LPK(FileInfo lpkFile, FileAccess fileAccess)
        {
            this.fileAccess = fileAccess;
            DiskFile sourceFile = new DiskFile(lpkFile.FullName);

            // With write access the disk file is copied into memory, so edits never touch the
            // source before Save. A read-only package reads the disk file in place, with no copy.
            if (IsWritable)
            {
                MemoryFile targetFile = new MemoryFile();
                sourceFile.CopyTo(targetFile, true);
                archive = new ZipArchive(targetFile);
            }
            else
            {
                archive = new ZipArchive(sourceFile);
            }

            // Throws PackageReadException unless the archive holds exactly one .manifest file at
            // its top level.
            PackageManifest = ReadPackageManifest();

            // Setting packageFile marks the package as saved, so the next Save without a version
            // raises the minor version.
            packageFile = lpkFile;
        }

        /// <summary>
        /// Stream content is always copied into memory and opened read-write. The caller keeps the
        /// stream. packageFile stays null, so Save() needs an explicit file.
        /// </summary>
        private LPK(Stream stream)
        {
            AbstractFile sourceFile = new StreamFile(stream);
            MemoryFile targetFile = new MemoryFile();
            sourceFile.CopyTo(targetFile, true);
            archive = new ZipArchive(targetFile);

            fileAccess = FileAccess.ReadWrite;
            PackageManifest = ReadPackageManifest();
        }

        /// <summary>
        /// Gets the package manifest.
        /// </summary>
        /// <returns></returns>
        public PackageManifest PackageManifest { get; private set; }

        /// <summary>
        /// Gets a value indicating whether this instance is saved. I.e. has been saved or opened from file.
        /// </summary>
        /// <value><c>true</c> if this instance is saved; otherwise, <c>false</c>.</value>
        public bool IsSaved => packageFile != null;

        /// <summary>
        /// Opens an existing package file.
        /// </summary>
        /// <param name="lpkFile">The LPK file.</param>
        /// <param name="fileAccess">Determines if the DrameTro should be opened in read or write mode.</param>
        public static LPK Open(FileInfo lpkFile, FileAccess fileAccess)
        {
            if (lpkFile == null)
                throw new ArgumentNullException(nameof(lpkFile));
            if (!lpkFile.Exists)
                throw new FileNotFoundException("Package file does not exist.");

            return new LPK(lpkFile, fileAccess);
        }

        /// <summary>
        /// Opens an existing package file from a stream.
        /// </summary>
        /// <param name="stream">Stream with Package content.</param>
        public static LPK Open(Stream stream)
        {
            if (stream == null)
                throw new ArgumentNullException(nameof(stream));

            return new LPK(stream);
        }

        /// <summary>
        /// Adds a project, e.g. Generic Document or Technology Package with its associated files to the package.
        /// </summary>
        /// <param name="moduleFile">Project file, e.g. the Technology Project File.</param>
        /// <param name="name">The name of the project, e.g. "Lanrovel Automation Area Servo Drive 9400".</param>
        /// <param name="version">The version of the project.</param>
        /// <returns></returns>
        public PackageModule AddModule(FileInfo moduleFile, string name, Version version)
        {
            if (moduleFile == null)
                throw new ArgumentNullException(nameof(moduleFile));
            if (!IsWritable)
                throw new InvalidOperationException("Add module is not allowed at a package file which is opened with read-only access.");

            DiskFile sourceFile = new DiskFile(moduleFile.FullName);
            // The file lands in the archive root under its own name and overwrites an earlier file
            // of that name.
            sourceFile.CopyTo(archive.RootFolder, true);

            // The manifest path is root-relative. For example, C:\work\Drive.tpf becomes
            // "\Drive.tpf".
            string path = string.Format(CultureInfo.InvariantCulture, @"\{0}", moduleFile.Name);
            // Matching is by file name suffix, so adding the same file again updates name and
            // version instead of adding a second entry.
            PackageModule module = GetModule(moduleFile);
            if (module == null)
            {
                module = new PackageModule(path, name, version);
                PackageManifest.AddModule(module);
            }
            else
            {
                module.Name = name;
                module.Version = version;
            }
            return module;
        }

        /// <summary>
        /// Gets all contained modules. No order is defined.
        /// </summary>
        public IEnumerable<PackageModule> Modules => PackageManifest.Modules;
        /// <summary>
        /// Clears the modules in the manifest. Modules of the archive are not removed!
        /// </summary>
        public void ClearModules()
        {
            if (!IsWritable)
                throw new InvalidOperationException("Package file is opened with read-only access.");
            // The module files stay in the archive and are still written on the next Save.
            PackageManifest.ClearModules();
        }

        /// <summary>
        /// Gets a module by its name.
        /// </summary>
        /// <param name="moduleName">Name of the module.</param>
        /// <returns>Package module if existing otherwise <c>null</c>.</returns>
        public PackageModule GetModule(string moduleName)
        {
            // Case-sensitive match; the first module in manifest order wins. A null name finds
            // nothing.
            return Modules.FirstOrDefault(module => module.Name.Equals(moduleName));
        }

        /// <summary>
        /// Gets the module for a file.
        /// </summary>
        /// <param name="moduleFile">File.</param>
        /// <returns>PackageModule of the file or <c>null</c> if file is not contained in package.</returns>
        public PackageModule GetModule(FileInfo moduleFile)
        {
            if (moduleFile == null)
                return null;
            return GetModuleByFileName(moduleFile.Name);
        }

        /// <summary>
        /// Gets the module for a file name
        /// </summary>
        /// <param name="moduleFileName">Name of the module file.</param>
        /// <returns>PackageModule of the file or <c>null</c> if file is not contained in package.</returns>
        public PackageModule GetModuleByFileName(string moduleFileName)
        {
            if (string.IsNullOrEmpty(moduleFileName))
                return null;
            foreach (PackageModule module in this.Modules)
            {
                // Match that ignores case on whole path segments: "a.tpf" matches "\a.tpf" but not
                // "\data.tpf". The first module in manifest order is returned.
                string modulePath = module.Path;
                if (!modulePath.EndsWith(moduleFileName, StringComparison.OrdinalIgnoreCase))
                    continue;
                int start = modulePath.Length - moduleFileName.Length;
                if (start == 0 || modulePath[start - 1] == '\\' || modulePath[start - 1] == '/')
                    return module;
            }
            return null;
        }

        /// <summary>
        /// Exports a module file from the package.
        /// </summary>
        /// <param name="packageModule">The <see cref="PackageModule">package module</see>.</param>
        /// <param name="targetDirectory">The target directory where the project file should be copied to.</param>
        /// <returns>FileInfo of module file if exists.</returns>
        public FileInfo ExportModuleFile(PackageModule packageModule, DirectoryInfo targetDirectory)
        {
            if (targetDirectory == null)
                throw new ArgumentNullException(nameof(targetDirectory));
            targetDirectory.Refresh();
            if (!targetDirectory.Exists)
                throw new DirectoryNotFoundException(targetDirectory.FullName);

            AbstractFile existingFile = archive.GetFile(packageModule.Path);
            if (existingFile != null && existingFile.Exists)
            {
                // The target name comes from the archive entry, not the module name. An existing
                // file of that name is overwritten.
                FileInfo moduleFile = new FileInfo(Path.Combine(targetDirectory.FullName, existingFile.Name));

                DiskFile targetFile = new DiskFile(moduleFile.FullName);
                existingFile.CopyTo(targetFile, true);
                return moduleFile;
            }
            // Also reached when the manifest lists the module but the archive has no such file.
            return null;
        }

        /// <summary>
        /// Removes the given module.
        /// </summary>
        /// <param name="moduleName">Name of the module.</param>
        public void RemoveModule(string moduleName)
        {
            if (!IsWritable)
                throw new InvalidOperationException("Package file is opened with read-only access.");

            PackageModule module = GetModule(moduleName);
            // Unknown names are ignored without error.
            if (module == null) return;

            // The manifest entry is removed even when its file is already missing from the
            // archive.
            AbstractFile file = archive.GetFile(module.Path);
            if (file != null && file.Exists)
                file.Delete();

            PackageManifest.RemoveModule(module);
        }

        /// <summary>
        /// Adds a property to a package module. Can be used to store meta information, e.g. a mapping of Lanrovel internal ECO project names.
        /// In that case Properties["Name"] contains the marketing name, Properties["Filter"] the ECO project name
        /// </summary>
        /// <param name="packageModule">Package module.</param>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="propertyValue">Value of the property.</param>
        public void AddModuleProperty(PackageModule packageModule, string propertyName, string propertyValue)
        {
            if (!IsWritable)
                throw new InvalidOperationException("Package file is opened with read-only access.");

            // A null module or empty name is ignored without error. An existing property of the
            // same name is overwritten.
            if (packageModule != null && !string.IsNullOrEmpty(propertyName))
                packageModule.Properties[propertyName] = propertyValue;
        }

        /// <summary>
        /// Gets the module properties of a package module.
        /// </summary>
        /// <param name="packageModule">Package module.</param>
        /// <returns>PropertyCollection</returns>
        public static PropertyCollection GetModuleProperties(PackageModule packageModule)
        {
            return packageModule?.Properties;
        }

        /// <summary>
        /// Gets the property value of a property of a package module.
        /// </summary>
        /// <param name="packageModule">Package module.</param>
        /// <param name="propertyName">Name of the property.</param>
        /// <returns>Property value.</returns>
        public static String GetModulePropertyValue(PackageModule packageModule, string propertyName)
        {
            // Returns null both for a null module and for a missing property.
            if (packageModule != null && packageModule.Properties.ContainsKey(propertyName))
                return packageModule.Properties[propertyName];
            return null;
        }

        /// <summary>
        /// Closes the archive, and with it a package file opened with read-only access.
        /// </summary>
        public void Dispose()
        {
            archive.Dispose();
        }

        /// <summary>
        /// Saves the DrameTro to the file it was opened or created. 
        /// </summary>
        /// <remarks>
        /// <para>If a package was opened and modified the version is increased otherwise the version of the package is not changed.</para>
        /// <para>Unlike <see cref="Save(System.IO.FileInfo, System.Version)"/>Save()</see> a version can not be assigned to a package.</para>
        /// </remarks>
        public void Save()
        {
            if (packageFile == null)
                throw new InvalidOperationException("Save without package file is not allowed.");
            // No version is passed, so an opened or saved package with a version gets its minor
            // version raised on every call.
            Save(packageFile);
        }

        /// <summary>
        /// Saves the DrameTro to disk.
        /// </summary>
        /// <param name="lpkFile">The LPK file.</param>
        /// <param name="version">The package version.</param>
        /// <remarks>
        /// <para>To identify packages version information is needed. The version can be assigned by this Save method.</para>
        /// <para>If no version information is assigend to a package then the version of a package in the Package Manifest header is modified in the following way:
        /// If a package without version information is saved the package version is not changed. If a package is saved that was opened or was saved before the minor version of the package version is increased.
        /// <b>Example:</b> A package without version information which is saved will have no version information in it's manifest. A package with version 1.0 will after Save have version 1.1.
        /// The version assigned by this Save method can not be lower than the version of the package.</para>
        /// </remarks>
        public void Save(FileInfo lpkFile, Version version = null)
        {
            if (lpkFile == null)
                throw new ArgumentNullException(nameof(lpkFile));
            if (!IsWritable)
                throw new InvalidOperationException("Save is not allowed at a package file which is opened with read-only access.");

            // Step 1: Update the Manifest
            if (version != null)
            {
                // A package without a version accepts any version. An equal version is allowed,
                // e.g. saving 1.1 over 1.1.
                if (PackageManifest.Version != null && version < PackageManifest.Version)
                    throw new InvalidOperationException("The version of a package can not be decreased");
                PackageManifest.Version = version;
            }
            else if (this.packageFile != null && PackageManifest.Version != null)
            {
                // If only saved but a) has never before saved (packageFile==null) --> No increasment of the version (The version is initialized when the package is created)
                // b) The version of the loaded package is incremented by one (Minor version). Note: if version == null, the version of the package is not changed (e.g. not initialized by LPK.InitializeProject)
                PackageManifest.Version = new Version(PackageManifest.Version.Major, PackageManifest.Version.Minor + 1);
            }

            // Step 2: Store the manifest and save the package
            string name;
            // An existing top-level manifest keeps its name even when saving under a new file
            // name. Only a package with none gets "<lpk name>.manifest", e.g. "Drive.manifest" for
            // Drive.lpk.
            AbstractFile[] manifestFiles = archive.GetFiles(false, "*.manifest");
            if (manifestFiles.Length != 0)
            {
                name = manifestFiles[0].Name;
            }
            else
            {
                name = Path.GetFileNameWithoutExtension(lpkFile.Name);
                name = string.Format(CultureInfo.InvariantCulture, "{0}.manifest", name);
            }
            // Overwrites the previous manifest entry. The stream is closed before the host file is
            // copied, so the copy contains the finished manifest.
            Stream stream = archive.CreateFile(name, true).OpenWrite(true);
            PackageManifestWriter.Write(PackageManifest, stream);
            stream.Close();

            DiskFile packageFile = new DiskFile(lpkFile.FullName);
            // For a writable package the host is the memory file. The whole archive is copied over
            // the target, replacing an existing file.
            archive.HostFile.CopyTo(packageFile, true);
            // From here on Save() writes to this file.
            this.packageFile = lpkFile;
        }

        /// <summary>
        /// Adds placeholder meta information to a package.
        /// </summary>
        /// <param name="lpkFile">DrameTro file where the meta information is added.</param>
        /// <param name="metaInfo">Placeholder meta information.</param>
        public static void AddMetaInfo(FileInfo lpkFile, PackageMetaInfo metaInfo)
        {
            if (lpkFile == null)
                throw new ArgumentNullException(nameof(lpkFile));
            if (metaInfo == null)
                throw new ArgumentNullException(nameof(metaInfo));

            // Works on an in-memory copy and replaces any earlier Package.meta. Saving back to the
            // same file raises the minor version if the manifest has one.
            LPK lpk = Open(lpkFile, FileAccess.ReadWrite);
            Stream stream = lpk.archive.CreateFile(PackageMetaInfoFileName, true).OpenWrite(true);

            PackageMetaInfoXml.Write(stream, metaInfo);
            stream.Close();

            // Save it
            lpk.Save(lpkFile);
        }

        /// <summary>
        /// Gets the package meta information or <c>null</c> if no such information is available.
        /// </summary>
        public static PackageMetaInfo GetPackageMetaInfo(FileInfo lpkFile)
        {
            if (lpkFile == null)
                throw new ArgumentNullException(nameof(lpkFile));

            // Read-only, so the archive is read straight from disk without copying.
            LPK lpk = Open(lpkFile, FileAccess.Read);

            AbstractFile metaInfoFile = lpk.archive.GetFile(PackageMetaInfoFileName);
            if (metaInfoFile == null || !metaInfoFile.Exists) return null;

            Stream stream = metaInfoFile.OpenRead();
            try
            {
                return PackageMetaInfoXml.Read(stream);
            }
            finally
            {
                stream.Close();
            }
        }

        /// <summary>
        /// Reads the package manifest from the archive.
        /// </summary>
        /// <returns></returns>
        private PackageManifest ReadPackageManifest()
        {
            AbstractFile[] files = archive.GetFiles(false, "*.manifest");
            // Zero manifests and several manifests both count as unreadable.
            if (files.Length != 1)
                throw new PackageReadException("Package does not include a manifest file");
            Stream stream = null;
            try
            {
                stream = files[0].OpenRead();
                return PackageManifestReader.Read(stream);
            }
            finally 
            {
                if (stream != null) stream.Close();
            }
        }

        /// <summary>
        /// Write and ReadWrite both allow changes; Read alone does not.
        /// </summary>
        private bool IsWritable => (fileAccess & FileAccess.Write) != 0;

        /// <summary>
        /// Calculates a content hash of the given DrameTro (XML string)
        /// </summary>
        public string CalculateContentHash()
        {
            return CalculateContentHash(null);
        }
        
        /// <summary>
        /// Calculates a content hash of the given DrameTro (XML string)
        /// </summary>
        public string CalculateContentHash(StreamWriter logWriter)
        {
            // Clone the manifest. We can't overwrite the manifest in the lpk file, because we could have an open file handle to a zip on disk
            // Overwriting could lead to an corrupted lpk
            if (PackageManifest == null) throw new ArgumentNullException(nameof(PackageManifest));
            PackageManifest tempManifest = PackageManifest.GetCloneForContentHashCalculation();
            if (tempManifest == null) throw new ArgumentNullException(nameof(tempManifest));
            string packageContentHash;

            // Each module hash is stored as a "ContentHash" property of the clone, so the package
            // hash covers the module contents as well as the manifest.
            foreach (PackageModule packageModule in tempManifest.Modules)
            {
                string packageModuleContentHash = CalculateContentHashOfPackageModule(packageModule, logWriter);
                if (packageModuleContentHash == null)
                    throw new Exception("packageModuleContentHash is NULL");
                if (logWriter != null) 
                    logWriter.WriteLine("Content hash of package module \"" + packageModule.Name + "\" : " + packageModuleContentHash);
                packageModule.AddProperty("ContentHash", packageModuleContentHash);
            }

            using (MemoryStream memoryStream = new MemoryStream())
            {
                // The hash depends on the exact bytes the manifest writer produces. Any change in
                // its output changes every package hash.
                PackageManifestWriter.Write(tempManifest, memoryStream);
                // Gen binary Hash
                packageContentHash = CalculateHash(memoryStream);
                if (logWriter != null)
                    logWriter.WriteLine("Content hash of package \"" + PackageManifest.PackageName.Text + "\" : " + packageContentHash);
            }
            return packageContentHash;
        }

        /// <summary>
        /// Calculates a content hash of the given DrameTro Module (File)
        /// </summary>
        private string CalculateContentHashOfPackageModule(PackageModule packageModule, StreamWriter logWriter)
        {
            if (packageModule == null)
                throw new ArgumentNullException(nameof(packageModule));
            // A module path that is absent from the archive throws ArgumentNullException.
            AbstractFile file = archive.GetFile(packageModule.Path);
            if (file == null)
                throw new ArgumentNullException(nameof(file));
            if (string.IsNullOrEmpty(file.Name))
                throw new Exception("Invalid file.Name");

            string packageModuleContentHash; 
            // Does the file contain project's? 
            if (file.Name.ToUpperInvariant().EndsWith(".LDP") && file is ZippedFile)
            {
                // Yes -> Calculate the content hash of the project
                string documentName = packageModule.Name; // Default name if calculation fails
                if (PackageManifest.PackageName != null && !string.IsNullOrEmpty(PackageManifest.PackageName.Text))
                    documentName = PackageManifest.PackageName.Text; // Preferred: package name with version
                // The module is copied from the zip into a memory file, handed to LDP, and deleted
                // afterwards.
                MemoryFile moduleMemoryFile = new MemoryFile(documentName, file.FullName);
                file.CopyTo(moduleMemoryFile, true);
                // Only zipped entries ending in .LDP or .ZIP, in any case, take these branches.
                // Every other module gets a SHA-256 of its raw bytes.
                packageModuleContentHash = LDP.CalculateContentHash(moduleMemoryFile, logWriter);
                moduleMemoryFile.Delete();
            }
            else if (file.Name.ToUpperInvariant().EndsWith(".ZIP") && file is ZippedFile)
            {
                // Yes -> Calculate the hash of the zip
                string documentName = packageModule.Name; // Default name if calculation fails
                if (PackageManifest.PackageName != null && !string.IsNullOrEmpty(PackageManifest.PackageName.Text))
                    documentName = PackageManifest.PackageName.Text; // Preferred: package name with version
                MemoryFile moduleMemoryFile = new MemoryFile(documentName, file.FullName);
                file.CopyTo(moduleMemoryFile, true);
                packageModuleContentHash = LDP.CalculateZipHash(moduleMemoryFile);
                moduleMemoryFile.Delete();
            }
            else
            {
                // No -> Calculate the binary hash of the file
                MemoryFile moduleMemoryFile = new MemoryFile(PackageManifest.IdString, file.FullName) ;
                file.CopyTo(moduleMemoryFile, true);
                Stream stream = moduleMemoryFile.OpenRead();
                // The memory copy is deleted even when hashing throws.
                try
                {
                    packageModuleContentHash = CalculateHash(stream);
                }
                finally
                {
                    stream.Close();
                    moduleMemoryFile.Delete();
                }
            }
            return packageModuleContentHash;
        }

        /// <summary>
        /// Takes a file or stream an calculates the content hash of it 
        /// </summary>
        /// <param name="stream">File or stream as input for binary hash</param>
        /// <returns>Binary hash of the given file / stream</returns>
        private static string CalculateHash(Stream stream)
        {
            if (stream == null)
                throw new ArgumentNullException(nameof(stream));

            // Callers pass streams they have just written, so without this reset the hash would
            // cover zero bytes. The stream must be seekable.
            stream.Position = 0;
            SHA256 sha = SHA256.Create();
            byte[] hashValue = sha.ComputeHash(stream);
            sha.Dispose();
            // SHA-256 yields 32 bytes, which become 44 Base64 characters.
            return Convert.ToBase64String(hashValue);
        }
    }
}
