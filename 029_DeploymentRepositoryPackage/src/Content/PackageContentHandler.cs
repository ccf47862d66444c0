using Deployment.Common;
using Deployment.Repository.Package.Internal;
using Deployment.Repository.Package.Metadata;
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace Deployment.Repository.Package.Content
{
    /// <summary>
    /// Reads a content download: an archive whose one entry is the package file, itself an archive
    /// with the manifest at its root.
    /// </summary>
    internal class PackageContentHandler : PackageHandlerBase<RepositoryContentDownload>
    {
        public PackageContentHandler(IEnvironment environment)
            : base(environment)
        {
        }

        /// <summary>
        /// Gives the package file of the download, read from its start; the result owns the stream.
        /// </summary>
        public OpenPackageResult OpenPackage(RepositoryContentDownload download)
        {
            if (download is null)
                throw new ArgumentNullException(nameof(download));

            try
            {
                using var archive = new ZipArchive(download.OpenStream(), ZipArchiveMode.Read);
                var entry = archive.Entries.FirstOrDefault(e => e.Name.EndsWith(".package", StringComparison.OrdinalIgnoreCase))
                            ?? archive.Entries.SingleOrDefault(e => !string.IsNullOrEmpty(e.Name))
                            ?? throw new InvalidDataException("The download holds no package file.");
                var stream = new TemporaryStream(Environment.FileSystem);
                using (var entryStream = entry.Open())
                    entryStream.CopyTo(stream);
                stream.Position = 0;
                return new OpenPackageResult(stream, entry.Name);
            }
            catch (Exception ex) when (ex is InvalidDataException || ex is IOException || ex is InvalidOperationException)
            {
                throw CreateRepositoryException("Invalid package content download.", ex);
            }
        }

        /// <summary>
        /// Taken from the signing block of the package file; null when it is not signed.
        /// </summary>
        public override CertificateInfo? GetCertificateInfo(RepositoryContentDownload download)
        {
            using var package = OpenPackage(download);
            return CertificateExtractor.ExtractCertificate(package.Stream);
        }

        protected override ZipArchive Unzip(RepositoryContentDownload download)
        {
            var package = OpenPackage(download);
            try
            {
                // The archive owns the package stream and closes it when it is disposed.
                return new ZipArchive(package.Stream, ZipArchiveMode.Read);
            }
            catch (InvalidDataException ex)
            {
                package.Dispose();
                throw CreateRepositoryException("Invalid package file.", ex);
            }
        }

        protected override Exception CreateRepositoryException(string message, Exception innerException) => new RepositoryContentException(message, innerException);
    }
}
