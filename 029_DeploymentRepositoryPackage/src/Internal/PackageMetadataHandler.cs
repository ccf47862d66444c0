/*
 * Reads signing-certificate details from a zipped repository metadata download. GetCertificateInfo
 * opens the archive through Unzip and reads the certInfo entries with ReadMetadataEntry. Failures
 * are rethrown as RepositoryMetadataException through CreateRepositoryException.
 */
using Deployment.Common;
using Deployment.Repository.Package.Metadata;
using System;
using System.IO;
using System.IO.Compression;

namespace Deployment.Repository.Package.Internal
{
    internal class PackageMetadataHandler : PackageHandlerBase<RepositoryMetadataDownload>
    {
        public PackageMetadataHandler(IEnvironment environment)
            : base(environment)
        {
        }

        public override CertificateInfo GetCertificateInfo(RepositoryMetadataDownload download)
        {
            using (var archive = Unzip(download))
            {
                try
                {
                    // When certInfo/none is present, the method returns null instead of throwing,
                    // even if certificate entries also exist.
                    if (archive.SafeGetEntry("certInfo/none") != null)
                        return null;

                    var certificateInfo = new CertificateInfo();
                    certificateInfo.Certificate = ReadMetadataEntry(archive, "certInfo/certificate");
                    certificateInfo.TsaTimestamp = ReadMetadataEntry(archive, "certInfo/tsaTimestamp");
                    certificateInfo.TsaCertificate = ReadMetadataEntry(archive, "certInfo/tsaCertificate");

                    // Only the certificate entry is required; the two TSA fields may stay null. An
                    // empty certificate entry still counts, because it yields a non-null
                    // zero-length array.
                    if (certificateInfo.Certificate != null)
                        return certificateInfo;
                }
                catch (Exception ex)
                {
                    // The throw after this block is outside the try, so its exception is not
                    // wrapped a second time.
                    throw CreateRepositoryException(ex.Message, ex);
                }
                throw new RepositoryMetadataException("The metadata archive does not contain certificate information.", null);
            }
        }

        protected override ZipArchive Unzip(RepositoryMetadataDownload download)
        {
            if (download is null)
                throw new ArgumentNullException(nameof(download));

            try
            {
                // Without leaveOpen, disposing the archive also disposes the stream from
                // OpenStream, so the caller's using block releases both.
                var archive = new ZipArchive(download.OpenStream(), ZipArchiveMode.Read);
                return archive;
            }
            catch (InvalidDataException ex)
            {
                throw CreateRepositoryException("Invalid metadata download archive.", ex);
            }

        }

        protected override Exception CreateRepositoryException(string message, Exception innerException) => new RepositoryMetadataException(message, innerException);

        /// <summary>
        /// A missing entry gives null; otherwise the whole entry is buffered in memory.
        /// </summary>
        internal static byte[] ReadMetadataEntry(ZipArchive archive, string entryName)
        {
            var entry = archive.SafeGetEntry(entryName);
            if (entry is null)
                return null;

            using (var stream = entry.Open())
            using (var ms = new MemoryStream())
            {
                stream.CopyTo(ms);
                return ms.ToArray();
            }
        }
    }
}
