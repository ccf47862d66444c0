/*
 * Wraps an archived file as an import supplement, passing the file's name and full name to the
 * base class as the package file name and path. The hash of the file contents is computed on the
 * first request and cached.
 */
namespace Lanrovel.Implementations.Packages.Model
{
    using Engineering.Compression.FileSystem.File;
    using Engineering.PackageDictionaries.Dictionary;

    /// <summary>
    /// Supplement for an archived file
    /// </summary>
    internal class ArchiveFileSupplement : FileSupplementBase
    {
        public ArchiveFileSupplement(AbstractFile file)
            : base(file.Name, file.FullName)
        {
            File = file;
        }

        /// <summary>
        /// Gets the file.
        /// </summary>
        public AbstractFile File { get; }

        /// <summary>
        /// Cached hash. It stays null until a computation succeeds, so a missing or unreadable file
        /// is tried again on the next call.
        /// </summary>
        private HashValue packageFileHashValue;

        /// <summary>
        /// Gets the hash value of the package file.
        /// </summary>
        /// <returns></returns>
        public override HashValue GetPackageFileHashValue()
        {
            if (packageFileHashValue == null && File != null && File.Exists)
            {
                packageFileHashValue = new HashValue();

                System.IO.Stream fileStream = null;
                try
                {
                    fileStream = File.OpenRead();
                    packageFileHashValue.Compute(fileStream, HashValue.BestHashAlgorithm);
                }
                catch
                {
                    // On any failure while opening or hashing, the partly built value is
                    // discarded: the caller gets null and a later call retries.
                    packageFileHashValue = null;
                }
                finally
                {
                    // Runs even when hashing throws. The null check covers an OpenRead failure
                    // that left no stream.
                    fileStream?.Close();
                }
            }

            return packageFileHashValue;
        }
    }
}
