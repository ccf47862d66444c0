/*
 * Opens a storage object's content as a zip archive for the package handling in
 * PackageHandlerBase, and reports malformed archives as RepositoryMetadataException.
 */
using Deployment.Common;
using Deployment.Repository.Package.Metadata;
using Deployment.Storage;
using System;
using System.IO;
using System.IO.Compression;

namespace Deployment.Repository.Package.Internal
{
    internal class PackageMetadataHandlerForStorage : PackageHandlerBase<StorageObjectContent>
    {
        public PackageMetadataHandlerForStorage(IEnvironment environment)
            : base(environment)
        {
        }

        protected override ZipArchive Unzip(StorageObjectContent download)
        {
            if (download is null)
                throw new ArgumentNullException(nameof(download));

            try
            {
                // With leaveOpen set, the StorageObjectContent stream stays usable after the
                // archive is disposed, and whoever supplied the content must close it.
                var archive = new ZipArchive(download.Stream, ZipArchiveMode.Read, leaveOpen: true);
                return archive;
            }
            catch (InvalidDataException ex)
            {
                // Only InvalidDataException is translated here; other exceptions propagate
                // unchanged.
                throw CreateRepositoryException("Invalid metadata download archive.", ex);
            }

        }

        protected override Exception CreateRepositoryException(string message, Exception innerException) => new RepositoryMetadataException(message, innerException);
    }
}
