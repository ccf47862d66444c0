/*
 * Wraps a package file as a zip archive holding module files and one manifest, and keeps a
 * PackageManifest object in memory that lists the modules and their properties. A writable package
 * works on an archive over a MemoryFile, so adds and removals change only that copy until Save
 * writes the manifest into the archive and copies the whole archive to disk. A read-only package
 * reads the disk file in place. Module calls update both the archive entries and the in-memory
 * manifest, which is serialized only on Save. Content hashing works on a clone of the manifest: it
 * adds a hash to each module entry of the clone, then hashes the serialized clone.
 */
using Lanrovel.Engineering.Compression.FileSystem;
using Lanrovel.Engineering.Compression.FileSystem.File;
using Lanrovel.Engineering.Compression.FileSystem.Folder;
using Lanrovel.Engineering.Compression.Zip;
using Lanrovel.Engineering.Lpk.Manifest;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;

namespace Lanrovel.Engineering.Lpk
{
    public class LPK : IDisposable
    {
        /// <summary>
        /// Fixed at construction, and only its Write bit matters. It is read through IsWritable,
        /// which each mutating method checks first.
        /// </summary>
        private readonly FileAccess fileAccess;
        private readonly ZipArchive archive;

        /// <summary>
        /// Target of the parameterless Save. It is null for new or stream-opened packages until the
        /// first Save(FileInfo, Version) sets it.
        /// </summary>
        private FileInfo packageFile;

        /// <summary>
        /// A new empty package is always read-write and starts with a default manifest. packageFile
        /// stays null, so IsSaved is false and the first save does not raise the version.
        /// </summary>
        public LPK()
        {
            var memoryFile = new MemoryFile();
            archive = new ZipArchive(memoryFile);
            fileAccess = FileAccess.ReadWrite;

            PackageManifest = new PackageManifest();
        }

        public LPK(Guid packageId)
        {
            var memoryFile = new MemoryFile();
            archive = new ZipArchive(memoryFile);
            fileAccess = FileAccess.ReadWrite;

            // The package starts at version 1.0 under the given id, and the first Save keeps that
            // version unless another one is passed.
            PackageManifest = new PackageManifest {Id = packageId, Version = new Version(1, 0)};
        }

        public LPK(PackageManifest packageManifest)
        {
            var memoryFile = new MemoryFile();
            archive = new ZipArchive(memoryFile);
            fileAccess = FileAccess.ReadWrite;

            // The given manifest is used as is, not copied, so later edits through this package
            // also change the caller's object.
            PackageManifest = packageManifest;
        }

        private LPK(FileInfo lpkFile, FileAccess fileAccess)
        {
            this.fileAccess = fileAccess;

            var diskFile = new DiskFile(lpkFile.FullName);

            // A writable package edits a copy of the disk file held in a MemoryFile, so the file
            // on disk stays unchanged until Save. A read-only package reads the disk file in
            // place, which is why Dispose closes it.
            if (IsWritable)
            {
                var memoryFile = new MemoryFile();
                diskFile.CopyTo(memoryFile, true);
                archive = new ZipArchive(memoryFile);
            }
            else
            {
                archive = new ZipArchive(diskFile);
            }

            // Throws PackageReadException unless the archive lists exactly one file matching
            // *.manifest.
            PackageManifest = ReadPackageManifest();
            // The path is recorded only after a successful read. That makes IsSaved true and lets
            // Save() write back to the same file.
            packageFile = lpkFile;
        }

        /// <summary>
        /// The stream's content is copied into a MemoryFile and the stream itself is never written
        /// back. packageFile stays null, so Save() without a file throws.
        /// </summary>
        private LPK(Stream stream)
        {
            var streamFile = new StreamFile(stream);
            var memoryFile = new MemoryFile();
            streamFile.CopyTo(memoryFile, true);
            archive = new ZipArchive(memoryFile);
            fileAccess = FileAccess.ReadWrite;

            PackageManifest = ReadPackageManifest();
        }

        public PackageManifest PackageManifest { get; private set; }

        public bool IsSaved => packageFile != null;

        public static LPK Open(FileInfo lpkFile, FileAccess fileAccess)
        {
            if (lpkFile == null)
            {
                throw new ArgumentNullException("lpkFile");
            }

            if (!lpkFile.Exists)
            {
                throw new FileNotFoundException("Package file does not exist.");
            }

            // FileAccess.Read gives a read-only package, while Write or ReadWrite gives a writable
            // in-memory copy.
            return new LPK(lpkFile, fileAccess);
        }

        public static LPK Open(Stream stream)
        {
            if (stream == null)
            {
                throw new ArgumentNullException("stream");
            }

            return new LPK(stream);
        }

        public PackageModule AddModule(FileInfo moduleFile, string name, Version version)
        {
            if (moduleFile == null)
            {
                throw new ArgumentNullException(nameof(moduleFile));
            }
            if (!IsWritable)
            {
                throw new InvalidOperationException("Add module is not allowed at a package file which is opened with read-only access.");
            }

            new DiskFile(moduleFile.FullName).CopyTo(archive.RootFolder, true);
            // The archive path is always a backslash plus the bare file name, so any directory
            // part is dropped. For example, C:\work\pump.ldp becomes \pump.ldp.
            var filePath = string.Format(CultureInfo.InvariantCulture, "\\{0}", moduleFile.Name);

            // Lookup is by file name, so re-adding a file that is already listed only updates that
            // module's name and version and does not add a second entry with the same path.
            var module = GetModule(moduleFile);
            if (module == null)
            {
                module = new PackageModule(filePath, name, version);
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
        /// Live view of the manifest's modules, so its order and contents follow PackageManifest.
        /// </summary>
        public IEnumerable<PackageModule> Modules => PackageManifest.Modules;

        public void ClearModules()
        {
            if (!IsWritable)
            {
                throw new InvalidOperationException("Package file is opened with read-only access.");
            }

            // Only the manifest is touched here. Unlike RemoveModule, this does not delete the
            // module files from the archive.
            PackageManifest.ClearModules();
        }

        public PackageModule GetModule(string moduleName)
        {
            // Ordinal, case-sensitive match on the module name. The first match wins, and an
            // unknown name gives null.
            return PackageManifest.Modules.FirstOrDefault(module => module.Name.Equals(moduleName));
        }

        public PackageModule GetModule(FileInfo moduleFile)
        {
            if (moduleFile == null)
            {
                return null;
            }

            return GetModuleByFileName(moduleFile.Name);
        }

        public PackageModule GetModuleByFileName(string moduleFileName)
        {
            if (string.IsNullOrEmpty(moduleFileName))
            {
                return null;
            }

            foreach (var module in Modules)
            {
                // Case-insensitive match on whole path segments: "a.ldp" matches "\a.ldp" but not
                // "\data.ldp".
                var start = module.Path.Length - moduleFileName.Length;
                // EndsWith is checked first, so when moduleFileName is longer than the path, the
                // negative start is never used as an index.
                if (module.Path.EndsWith(moduleFileName, StringComparison.OrdinalIgnoreCase)
                    && (start == 0 || module.Path[start - 1] == '\\' || module.Path[start - 1] == '/'))
                {
                    return module;
                }
            }

            return null;
        }

        public FileInfo ExportModuleFile(PackageModule packageModule, DirectoryInfo targetDirectory)
        {
            if (targetDirectory == null)
            {
                throw new ArgumentNullException(nameof(targetDirectory));
            }

            targetDirectory.Refresh();
            if (!targetDirectory.Exists)
            {
                throw new DirectoryNotFoundException(targetDirectory.FullName);
            }

            // The module's stored archive path is used. A module whose file is missing from the
            // archive yields null, not an exception.
            var file = archive.GetFile(packageModule.Path);
            if (file != null && file.Exists)
            {
                // The exported file takes the archive entry's name, not the module name, and is
                // placed directly in targetDirectory.
                var localFile = new FileInfo(Path.Combine(targetDirectory.FullName, file.Name));
                file.CopyTo(new DiskFile(localFile.FullName), true);
                return localFile;
            }

            return null;
        }

        public void RemoveModule(string moduleName)
        {
            if (!IsWritable)
            {
                throw new InvalidOperationException("Package file is opened with read-only access.");
            }

            // Unknown names are ignored without error.
            var module = GetModule(moduleName);
            if (module == null)
            {
                return;
            }

            // The archive entry is deleted before the manifest entry. If Delete throws, the
            // manifest still lists the module.
            var file = archive.GetFile(module.Path);
            if (file != null && file.Exists)
            {
                file.Delete();
            }

            PackageManifest.RemoveModule(module);
        }

        public void AddModuleProperty(PackageModule packageModule, string propertyName, string propertyValue)
        {
            if (!IsWritable)
            {
                throw new InvalidOperationException("Package file is opened with read-only access.");
            }
            // A null module or an empty property name is ignored without error.
            if (packageModule != null && !string.IsNullOrEmpty(propertyName))
            {
                packageModule.Properties[propertyName] = propertyValue;
            }
        }

        public static PropertyCollection GetModuleProperties(PackageModule packageModule)
        {
            return packageModule?.Properties;
        }

        public static string GetModulePropertyValue(PackageModule packageModule, string propertyName)
        {
            // A null module and a missing property both give null, so a stored null value looks
            // the same as an absent one.
            return packageModule != null && packageModule.Properties.ContainsKey(propertyName) ? packageModule.Properties[propertyName] : null;
        }

        /// <summary>
        /// Closes the archive, and with it a package file opened with read-only access.
        /// </summary>
        public void Dispose()
        {
            archive.Dispose();
        }

        public void Save()
        {
            // Only a package that was opened from a file or saved once has a target.
            if (packageFile == null)
            {
                throw new InvalidOperationException("Save without package file is not allowed.");
            }

            // No version is passed, so while packageFile is set, each parameterless Save raises
            // the minor version.
            Save(packageFile);
        }

        public void Save(FileInfo lpkFile, Version version = null)
        {
            if (lpkFile == null)
            {
                throw new ArgumentNullException(nameof(lpkFile));
            }
            if (!IsWritable)
            {
                throw new InvalidOperationException("Save is not allowed at a package file which is opened with read-only access.");
            }

            // An explicit version may equal or exceed the current one: 1.2 to 1.2 or 2.0 is
            // accepted, but 1.2 to 1.1 throws. Without one, a package that already has a file gets
            // its minor raised, so 1.3 becomes 1.4 and any build or revision part is dropped. The
            // first save of a new package keeps its version.
            if (version != null)
            {
                if (PackageManifest.Version != null && version < PackageManifest.Version)
                {
                    throw new InvalidOperationException("The version of a package can not be decreased");
                }
                PackageManifest.Version = version;
            }
            else if (packageFile != null)
            {
                PackageManifest.Version = new Version(PackageManifest.Version.Major, PackageManifest.Version.Minor + 1);
            }

            string fileName;
            // An existing manifest keeps its name. Otherwise it is named after the target, so
            // Pump.lpk gives Pump.manifest, and only the first save of a new package decides the
            // name.
            var files = archive.GetFiles(false, "*.manifest");
            if (files.Length > 0)
            {
                fileName = files[0].Name;
            }
            else
            {
                fileName = Path.GetFileNameWithoutExtension(lpkFile.Name);
                fileName = string.Format(CultureInfo.InvariantCulture, "{0}.manifest", fileName);
            }
            // The manifest is written into the archive before the host file is copied, so the disk
            // copy includes the current module list and version.
            var stream = archive.CreateFile(fileName, true).OpenWrite(true);
            PackageManifestWriter.Write(PackageManifest, stream);
            stream.Close();

            var disksFile = new DiskFile(lpkFile.FullName);
            archive.HostFile.CopyTo(disksFile, true);
            // From now on, Save() targets this file and IsSaved is true, even when the package was
            // opened from another file or from a stream.
            packageFile = lpkFile;
        }

        private PackageManifest ReadPackageManifest()
        {
            var files = archive.GetFiles(false, "*.manifest");
            // A missing manifest and more than one manifest both count as unreadable.
            if (files.Length != 1)
            {
                throw new PackageReadException("Package does not include a manifest file");
            }

            Stream manifestFileStream = null;
            try
            {
                manifestFileStream = files[0].OpenRead();
                return PackageManifestReader.Read(manifestFileStream);
            }
            finally
            {
                manifestFileStream?.Close();
            }
        }

        /// <summary>
        /// FileAccess.Read gives false, while Write and ReadWrite give true.
        /// </summary>
        private bool IsWritable => (fileAccess & FileAccess.Write) != 0;

        public string CalculateContentHash()
        {
            return CalculateContentHash(null);
        }

        public string CalculateContentHash(StreamWriter logWriter)
        {
            if (PackageManifest == null) throw new ArgumentNullException("PackageManifest");

            // Working on a clone keeps the ContentHash properties added below out of the live
            // manifest, so hashing does not change what Save writes.
            var tempManifest = PackageManifest.GetCloneForContentHashCalculation();
            if (tempManifest == null) throw new ArgumentNullException("tempManifest");

            foreach (var module in tempManifest.Modules)
            {
                var packageModuleContentHash = CalculateContentHashOfPackageModule(module, logWriter);
                if (packageModuleContentHash == null) throw new Exception("packageModuleContentHash is NULL");
                if (logWriter != null) logWriter.WriteLine("Content hash of package module \"" + module.Name + "\" : " + packageModuleContentHash);
                // Each module's hash becomes part of the serialized clone. Changing any module's
                // content, or any manifest field kept in the clone, therefore changes the package
                // hash.
                module.AddProperty("ContentHash", packageModuleContentHash);
            }

            using (var ms = new MemoryStream())
            {
                PackageManifestWriter.Write(tempManifest, ms);
                // CalculateHash rewinds the stream, which is needed here because writing the
                // manifest left the position at the end.
                var retVal = CalculateHash(ms);
                if (logWriter != null) logWriter.WriteLine("Content hash of package \"" + PackageManifest.PackageName.Text + "\" : " + retVal);
                return retVal;
            }
        }

        private string CalculateContentHashOfPackageModule(PackageModule packageModule, StreamWriter logWriter)
        {
            if (packageModule == null) throw new ArgumentNullException("packageModule");

            var file = archive.GetFile(packageModule.Path);
            if (file == null) throw new ArgumentNullException("file");
            if (string.IsNullOrEmpty(file.Name)) throw new Exception("Invalid file.Name");

            string retVal;
            // Extension checks are case-insensitive through ToUpperInvariant, so .ldp and .Ldp
            // both match. Zipped .ldp and .zip entries get format-specific hashes, and any other
            // file is hashed on its raw bytes.
            if (file.Name.ToUpperInvariant().EndsWith(".LDP") && file is ZippedFile)
            {
                var moduleTitleName = packageModule.Name;
                // When the package name is set, it replaces the module name as the title of the
                // temporary copy.
                if (PackageManifest.PackageName != null && !string.IsNullOrEmpty(PackageManifest.PackageName.Text))
                {
                    moduleTitleName = PackageManifest.PackageName.Text;
                }
                var memoryFile = new MemoryFile(moduleTitleName, file.FullName);
                file.CopyTo(memoryFile, true);
                retVal = Ldp.LDP.CalculateContentHash(memoryFile, logWriter);
                memoryFile.Delete();
            }
            else if (file.Name.ToUpperInvariant().EndsWith(".ZIP") && file is ZippedFile)
            {
                var moduleTitleName = packageModule.Name;
                if (PackageManifest.PackageName != null && !string.IsNullOrEmpty(PackageManifest.PackageName.Text))
                {
                    moduleTitleName = PackageManifest.PackageName.Text;
                }
                var memoryFile = new MemoryFile(moduleTitleName, file.FullName);
                file.CopyTo(memoryFile, true);
                retVal = Ldp.LDP.CalculateZipHash(memoryFile);
                memoryFile.Delete();
            }
            else
            {
                // Here the temporary copy is titled with the package's IdString. The finally block
                // closes and deletes it even if hashing throws.
                var memoryFile = new MemoryFile(PackageManifest.IdString, file.FullName);
                file.CopyTo(memoryFile, true);
                var stream = memoryFile.OpenRead();
                try
                {
                    retVal = CalculateHash(stream);
                }
                finally
                {
                    stream.Close();
                    memoryFile.Delete();
                }
            }

            return retVal;
        }

        private static string CalculateHash(Stream stream)
        {
            if (stream == null) throw new ArgumentNullException("stream");

            // Hashing always starts at the beginning, wherever the caller left the stream, so the
            // stream must be seekable.
            stream.Position = 0;
            var cryptoServiceProvider = SHA256.Create();
            byte[] hash = cryptoServiceProvider.ComputeHash(stream);
            cryptoServiceProvider.Dispose();
            // A SHA-256 digest is 32 bytes, so the result is always a 44-character Base64 string
            // ending in one '='.
            return Convert.ToBase64String(hash);
        }
    }
}
