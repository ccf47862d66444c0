/*
 * Reduces a stored package archive to a smaller ZIP holding the manifest, a few fixed entries,
 * note folders, the files the manifest points to, matching license archives, minimum-profile
 * dependency paths and a certInfo folder with signature data. The storage overload copies the
 * object into a temporary stream, runs the stream overload on it, then passes the object's ETag
 * and the resulting stream to a caller-supplied handler. The stream overload reads certificate
 * data first, rewinds, opens the archive, parses the manifest into an entry list and a package id,
 * and copies those entries. The storage overload rethrows only StorageException and the stream
 * overload only OperationCanceledException; other failures come back as null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.IO.Compression;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Deployment.Common;
using Deployment.Repository.Package.Internal;
using Deployment.Repository.Package.Metadata;
using Deployment.Storage;
using Deployment.Repository.Versioning;
using Deployment.Repository.Metadata;
using System.Collections;

namespace Deployment.Repository.Package.Source
{
    public static class FullPackageAnalyzer
    {
        public static async Task<PackageId?> AnalyzeAsync(IStorage sourceStorage, string storageKey, IFileSystem fileSystem, Func<string, TemporaryStream, Task> resultHandler, CancellationToken cancellationToken)
        {
            try
            {
                using StorageObjectContent soc = await sourceStorage.GetObjectContentAsync(storageKey, null, cancellationToken);
                using TemporaryStream sourceStream = await OpenTemporaryStreamFromAsync(soc.Stream, fileSystem);

                // Just start over, but use a temporary stream.
                var (packageId, destinationStream) = await AnalyzeAsync(sourceStream, fileSystem, cancellationToken);
                // A null destination means the stream overload swallowed an error, so the handler
                // is not called and no id is returned.
                if (destinationStream is null) return null;

                using (destinationStream)
                {
                    // The handler's task is awaited before the stream is disposed, so the handler
                    // must finish reading it before its task completes.
                    await resultHandler(soc.Metadata.ETag, destinationStream);
                }

                return packageId;
            }
            catch (StorageException)
            {
                // Only storage errors escape; anything else, including cancellation raised by the
                // stream overload, ends in the null return below.
                throw;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// The stream must be seekable because its position is reset after certificate extraction
        /// has read it.
        /// </summary>
        public static async Task<(PackageId? PackageId, TemporaryStream? DestinationStream)> AnalyzeAsync(Stream sourceStream, IFileSystem fileSystem, CancellationToken cancellationToken)
        {
            try
            {
                // Extract certificate before ZIP processing
                var certificateInfo = GetCertificateInfo(sourceStream);

                // Reset stream position for ZIP processing
                sourceStream.Position = 0;

                // Without leaveOpen, disposing this archive also disposes sourceStream.
                using var sourceArchive = new ZipArchive(sourceStream, ZipArchiveMode.Read);
                var (filesToExtract, packageId) = AnalyzePackageManifest(sourceArchive, fileSystem);
                var destinationStream = await CreateDestinationArchiveAsync(sourceArchive, filesToExtract, certificateInfo, fileSystem, cancellationToken).ConfigureAwait(false);
                return new(packageId, destinationStream);
            }
            catch (OperationCanceledException)
            {
                throw;
            }
            catch
            {
                // Both tuple members are null here, which the storage overload treats as failure.
                return new();
            }
        }

        /// <summary>
        /// Gives the stream overload a seekable copy it can rewind; the copy is rewound to the
        /// start before being returned.
        /// </summary>
        private static async Task<TemporaryStream> OpenTemporaryStreamFromAsync(Stream stream, IFileSystem fileSystem)
        {
            var destinationStream = new TemporaryStream(fileSystem);
            await stream.CopyToAsync(destinationStream);
            destinationStream.Position = 0;
            return destinationStream;
        }

        /// <summary>
        /// Adds a key only for each part the extractor actually found, so the dictionary is empty
        /// when it returns null or nothing.
        /// </summary>
        private static Dictionary<string, byte[]> GetCertificateInfo(Stream stream)
        {
            var certificateInfo = new Dictionary<string, byte[]>();

            var certificateData = CertificateExtractor.ExtractCertificate(stream);
            if (certificateData?.Certificate is not null)
            {
                certificateInfo["certificate"] = certificateData.Certificate;
            }

            if (certificateData?.TsaTimestamp is not null)
            {
                certificateInfo["tsaTimestamp"] = certificateData.TsaTimestamp;
            }

            if (certificateData?.TsaCertificate is not null)
            {
                certificateInfo["tsaCertificate"] = certificateData.TsaCertificate;
            }

            return certificateInfo;
        }

        private static (List<string> filesToExtract, PackageId? packageId) AnalyzePackageManifest(ZipArchive archive, IFileSystem fileSystem)
        {
            var filesToExtract = new List<string>() { "package.manifest", "64BitCompatible", "ProhibitUninstallation", "Tags", "LanguageModelVersion" };
            // Prefix match, so a folder of that name and all entries under it are included.
            foreach (var entry in archive.Entries.Where(e => e.FullName.StartsWith("Release Notes")))
                filesToExtract.Add(entry.FullName);
            foreach (var entry in archive.Entries.Where(e => e.FullName.StartsWith("Teaser Notes")))
                filesToExtract.Add(entry.FullName);

            // If the manifest is absent, Open throws and the stream overload turns that into a
            // null result.
            var packageManifestEntry = archive.SafeGetEntry("package.manifest")!;
            using Stream packageManifestStream = packageManifestEntry.Open();
            using TemporaryStream tempPackageManifestStream = new(fileSystem);
            packageManifestStream.CopyTo(tempPackageManifestStream);
            tempPackageManifestStream.Position = 0;
            var packageManifestParser = new PackageManifestParser(tempPackageManifestStream);
            var manifest = packageManifestParser.Parse();

            filesToExtract.AddRange(EnumerateLocalizedPaths(manifest.HtmlPath));
            filesToExtract.AddRange(EnumerateLocalizedPaths(manifest.LicenseAgreementPath));
            filesToExtract.AddRange(EnumerateLocalizedPaths(manifest.ReadMePath));
            if (manifest.IconPath is not null) filesToExtract.Add(manifest.IconPath);
            // With a neutral name Foo and a version printing as 1.2.0 this adds License/Foo
            // 1.2.0.zip; the next loop adds variants such as License/Foo 1.2.0_de.zip.
            filesToExtract.Add($"License/{manifest.Name?.Neutral} {manifest.Version}.zip");
            foreach (var entry in archive.Entries.Where(e => e.FullName.StartsWith($"License/{manifest.Name?.Neutral} {manifest.Version}_") && e.FullName.EndsWith(".zip")))
                filesToExtract.Add(entry.FullName);
            // Distinct removes duplicates only among dependency paths, not against names already
            // in the list.
            filesToExtract.AddRange(
                manifest.Components
                    .SelectMany(c => c.Dependencies)
                    .OfType<MinimumProfileDependency>()
                    .Select(d => d.Path)
                    .Distinct()
            );

            var packageId = new PackageId(manifest.Key, manifest.Version);
            return new(filesToExtract, packageId);
        }

        /// <summary>
        /// leaveOpen keeps the temporary stream usable after the archive is disposed, which is when
        /// the ZIP central directory gets written; only then is it rewound.
        /// </summary>
        private static async Task<TemporaryStream> CreateDestinationArchiveAsync(ZipArchive sourceArchive, List<string> filesToExtract, Dictionary<string, byte[]> certificateInfo, IFileSystem fileSystem, CancellationToken cancellationToken)
        {
            var destinationStream = new TemporaryStream(fileSystem);
            using (var destinationArchive = new ZipArchive(destinationStream, ZipArchiveMode.Create, leaveOpen: true))
            {
                foreach (var fileToExtract in filesToExtract)
                    await sourceArchive.CopyToAsync(destinationArchive, fileToExtract, cancellationToken).ConfigureAwait(false);
                WriteCertificateInfo(destinationArchive, certificateInfo);
            }
            destinationStream.Position = 0;
            return destinationStream;
        }

        /// <summary>
        /// Yields one path per defined language and nothing for a null table.
        /// </summary>
        private static IEnumerable<string> EnumerateLocalizedPaths(LocalizedStringTable? lst)
        {
            if (lst is null) yield break;
            foreach (var language in lst.GetDefinedLanguages())
                yield return lst.GetLocalized(language);
        }

        private static void WriteCertificateInfo(ZipArchive destination, Dictionary<string, byte[]> certificateInfo)
        {
            if (certificateInfo.Any())
            {
                foreach (var entry in certificateInfo)
                    destination.CreateEntry("certInfo/" + entry.Key, entry.Value);
            }
            else
            {
                // With no certificate data an empty certInfo/none entry is written, so the output
                // holds a certInfo entry either way.
                destination.CreateEntry("certInfo/none", Array.Empty<byte>());
            }
        }
    }
}
