/*
 * Builds the search payload for one package version during local crawling: it downloads the
 * package content, reads the manifest, tags and language model version through the repository's
 * package handler, and analyzes the plug-ins inside the package. Plug-in analysis unpacks the
 * package archive into a fresh folder under the temp path, skips entries whose resolved path falls
 * outside it, and runs the analyzer on every extracted file ending in .plugin.dll. An extraction
 * or analysis failure is logged and yields a null bundle, while the rest of the payload is still
 * returned. The temp folder is removed by a background delete that retries.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Deployment.Repository;
using Deployment.Repository.Package;
using Deployment.Repository.Package.Metadata;
using Deployment.Repository.Versioning;
using Deployment.Search.Package.Internal;
using Deployment.Search.Package.SearchCriteria;
using Deployment.UpdateScheduler.Services.UpdateScheduler;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using ELREVIA.APPlugInAnalyzer;
using Deployment.Common;
using System.IO.Abstractions;
using System.IO;
using System.IO.Compression; 

namespace Deployment.Search.Package
{
    public class LocalPackageSearchCrawler : LocalSearchCrawlerBase<IPackageRepository, IPackageRepositoryCollection,
                                                                    PackageKey, SemanticVersion,
                                                                    PackageSearchCriteria, PackageSearchPayload,
                                                                    PackageSearchDbContext, PackageSearchDbContextProvider>
    {
        /// <summary>
        /// Passes every dependency to the base together with the fixed string "package"; the update
        /// scheduler is optional and may be null.
        /// </summary>
        public LocalPackageSearchCrawler(IPackageRepositoryCollection repositoryCollection,
                                         IOptions<LocalSearchCrawlerOptions> options,
                                         PackageSearchDbContextProvider dbContextProvider,
                                         IEnvironment environment,
                                         IUpdateScheduler? updateScheduler = null)
            : base(repositoryCollection, options, dbContextProvider, environment, updateScheduler, "package")
        {
        }

        protected override IArtifactHandler<PackageKey, SemanticVersion> ArtifactHandler => PackageHandler.Bare;

        /// <summary>
        /// Returns null when the repository yields no download; otherwise the using declaration
        /// keeps the download open until the method returns, so plug-in analysis can still read it
        /// while the payload is built.
        /// </summary>
        protected override async Task<PackageSearchPayload?> GetPayloadAsync(IPackageRepository repository, PackageKey key,
                                                                             SemanticVersion version, string? etag,
                                                                             CancellationToken cancellationToken)
        {
            using var download = await repository.GetContentAsync(key, version, etag, cancellationToken: cancellationToken);
            if (download is null) return null;

            var handler = repository.PackageHandler;
            // Manifest, tags and language model version come from the repository's own handler,
            // not from the bare handler returned by ArtifactHandler.
            var manifest = handler.GetPackageManifest(download);

            var payload = new PackageSearchPayload
                          {
                              ETag = download.ETag,
                              PackageManifest = manifest,
                              PlugInBundle = ExtractPackageAndAnalyzePlugIns(repository, download, manifest),
                              Tags = handler.GetTags(download),
                              LanguageModelVersion = handler.GetLanguageModelVersion(download),
                          };

            return payload;
        }

        private static PlugInBundle? ExtractPackageAndAnalyzePlugIns(IPackageRepository repository, RepositoryContentDownload download, PackageManifest manifest)
        {
            var fileSystem = repository.Environment.FileSystem;
            var logger = repository.Environment.Logger;
            // A new GUID per call gives each analysis its own extraction folder, so parallel calls
            // do not write into the same place.
            var tempPath = fileSystem.Path.Combine(fileSystem.Path.GetTempPath(), "LocalPackageSearchService", Guid.NewGuid().ToString());
            var analyzerEnvironment = new PlugInAnalyzerEnvironment(fileSystem);
            var analyzer = new PlugInAnalyzer(analyzerEnvironment, logger);
            var packageDescription = $"{manifest.Key.Id} ({manifest.Name.Neutral}), {manifest.Version}";
            try
            {
                using var packageResult = repository.PackageHandler.OpenPackage(download);
                using var zipArchive = new ZipArchive(packageResult.Stream);
                // Entries with an empty Name are directory entries; folders are created later from
                // each file's parent path instead.
                foreach (var zipEntry in zipArchive.Entries.Where(e => !String.IsNullOrEmpty(e.Name)))
                {
                    // Zip paths use forward slashes, so they are converted and leading separators
                    // trimmed; for example "/lib/x.plugin.dll" becomes "lib\x.plugin.dll", which
                    // Join then appends below tempPath.
                    var entryPath = zipEntry.FullName.Replace('/', '\\').TrimStart('\\');
                    var destinationPath = fileSystem.Path.Join(tempPath, entryPath);
                    // Resolving any ".." segments here lets the prefix check below catch entries
                    // that would land outside the temp folder.
                    var fullDestinationPath = Path.GetFullPath(destinationPath);
                    // based on: https://snyk.io/research/zip-slip-vulnerability
                    if (!fullDestinationPath.StartsWith(tempPath))
                        logger?.LogWarning("Warning while extracting package {PackageDescription}: '{NameOfEntry}' could not be extracted due to zip slip protection",
                                           packageDescription, entryPath);
                    else
                    {
                        var directoryName = fileSystem.Path.GetDirectoryName(fullDestinationPath)!;

                        fileSystem.Directory.CreateDirectory(directoryName);
                        using var zipStream = zipEntry.Open();
                        // CreateNew throws if the file already exists, for example when two
                        // entries map to the same path; the catch below then turns the whole
                        // bundle into null.
                        using var destinationStream = fileSystem.FileStream.Create(fullDestinationPath, FileMode.CreateNew);
                        zipStream.CopyTo(destinationStream);
                    }
                }

                var plugInFiles = fileSystem.Directory.GetFiles(tempPath, "*.plugin.dll", SearchOption.AllDirectories);

                // A failed analysis throws, so one bad plug-in yields a null bundle for the whole
                // package rather than a partial result.
                return analyzer.AnalyzePlugInBundle(plugInFiles, throwIfAnyPlugInAnalysisFailed: true);
            }
            catch (Exception ex)
            {
                // Only the exception message is logged; the payload is still returned, with no
                // bundle.
                logger?.LogError("Error while extracting package " + packageDescription + ": " + ex.Message);
                return null;
            }
            finally
            {
                // Runs on success and on failure alike, and returns at once because the deletion
                // is queued to a background task.
                PatientlyDeleteDirectory(tempPath, fileSystem, logger, packageDescription);
            }
        }

        [ExcludeFromCodeCoverage]
        private static void PatientlyDeleteDirectory(string path, IFileSystem fileSystem, ILogger? logger, string packageDescription)
        {
            // The task is not awaited, so the caller continues right away and a deletion failure
            // shows up only as a logged warning.
            Task.Run(() =>
            {
                Exception? e = null;
                // Sixty attempts with a one-minute pause after each failure allow roughly an hour
                // before giving up.
                var numRetries = 60;
                for (int i = 0; i < numRetries; i++)
                {
                    try
                    {
                        fileSystem.SafeDirectoryDelete(path);
                    }
                    catch (Exception ex)
                    {
                        e = ex;
                        Thread.Sleep(60 * 1000); // wait 1 minute before retrying
                        continue;
                    }

                    // Stops at the first successful delete.
                    return;
                }

                e ??= new IOException($"Cannot delete directory '{path}'.");

                logger?.LogWarning("Could not delete temporary directory {TempDirectory} after analyzing package {PackageDescription}: {ErrorMessage}",
                                   path, packageDescription, e.Message);
            });
        }
    }
}
