namespace Lanrovel.Implementations.Packages.Model
{
    using System.IO;

    using Engineering.PackageDictionaries.Dictionary;
    using System;

    /// <summary>
    /// Supplement for a file
    /// </summary>
    internal class FileSupplement : FileSupplementBase
    {
        public FileSupplement(FileInfo file, bool isPackageFile)
            : base(file.Name, file.FullName)
        {
            File = file;
            IsPackageFile = isPackageFile;
        }

        /// <summary>
        /// Shows originalFileName as PackageFileName, while PackageFullName still points to the
        /// file on disk.
        /// </summary>
        public FileSupplement(FileInfo file, bool isPackageFile, string originalFileName)
            : base(originalFileName, file.FullName)
        {
            File = file;
            IsPackageFile = isPackageFile;
        }

        /// <summary>
        /// Gets the file.
        /// </summary>
        public FileInfo File { get; }

        /// <summary>
        /// Do the file contains a package
        /// </summary>
        /// <value><c>true</c> if the file is a package file; otherwise, <c>false</c>.</value>
        public bool IsPackageFile { get; }

        private HashValue packageFileHashValue;

        /// <summary>
        /// Gets the hash value of the package file.
        /// </summary>
        /// <returns></returns>
        public override HashValue GetPackageFileHashValue()
        {
            // Same caching as ArchiveFileSupplement: computed once, retried only after a failure
            // left it null.
            if (packageFileHashValue == null && File != null && File.Exists)
            {
                try
                {
                    packageFileHashValue = new HashValue();
                    using (var fileStream = File.OpenRead())
                    {
                        packageFileHashValue.Compute(fileStream, HashValue.BestHashAlgorithm);
                    }
                }
                catch (Exception)
                {
                    // Reset so a half-computed value is never cached or returned.
                    packageFileHashValue = null;
                }
            }

            return packageFileHashValue;
        }
    }
}
