/*
 * Apart from the constructor, GetLicenseAgreement and ValidateDownload, every member forwards to
 * or returns one static SetupHandlerBare, so comparers, URL part, key and version parsing and
 * browse data behave exactly as the bare handler does. The two members with their own logic open a
 * download as a zip archive: GetLicenseAgreement gathers root-level license agreement entries per
 * culture into a LocalizedStreamTable backed by the environment's file system, and
 * ValidateDownload only checks that the download opens as a zip. Failures in either are rethrown
 * as repository exceptions carrying the original as inner exception.
 */
using Deployment.Repository.Metadata;
using Deployment.Repository.Setup.Internal;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace Deployment.Repository.Setup
{
    /// <summary>
    /// An implementation of <see cref="IArtifactHandler{TKey,TVersion}"/> for setup-modules.
    /// </summary>
    public class SetupHandler : IArtifactHandler<SetupKey,SetupVersion>
    {
        /// <summary>
        /// Create an instance of <see cref="SetupHandler"/>
        /// </summary>
        /// <param name="environment">Environment to create other resources.</param>
        /// <exception cref="ArgumentNullException"><paramref name="environment"/> is <c>null</c>.</exception>
        public SetupHandler(Common.IEnvironment environment)
        {
            // The environment is required because GetLicenseAgreement hands its FileSystem to
            // every LocalizedStreamTable it builds.
            _environment = environment ?? throw new ArgumentNullException(nameof(environment));
        }

        private readonly Common.IEnvironment _environment;
        /// <summary>
        /// One bare handler is shared by every SetupHandler and also exposed through Bare, so
        /// instance members and the static property apply identical rules.
        /// </summary>
        private static readonly SetupHandlerBare s_bare = new SetupHandlerBare();

        /// <inheritdoc cref="IArtifactHandler{TKey,TVersion}.KeyComparer"/>
        public IComparer<SetupKey> KeyComparer => s_bare.KeyComparer;

        /// <inheritdoc cref="IArtifactHandler{TKey,TVersion}.VersionComparer"/>
        public IComparer<SetupVersion> VersionComparer => s_bare.VersionComparer;

        /// <inheritdoc cref="IArtifactHandler{TKey,TVersion}.UrlPart" />
        public string UrlPart => s_bare.UrlPart;

        /// <inheritdoc cref="IArtifactHandler{TKey,TVersion}.GetKeyFromConfigurationString(string)"/>
        public SetupKey GetKeyFromConfigurationString(string s) => s_bare.GetKeyFromConfigurationString(s);

        /// <inheritdoc cref="IArtifactHandler{TKey,TVersion}.GetKeyFromDictionary"/>
        public SetupKey GetKeyFromDictionary(IDictionary<string,string> dictionary) =>
            s_bare.GetKeyFromDictionary(dictionary);

        /// <inheritdoc cref="IArtifactHandler{TKey,TVersion}.GetVersionFromConfigurationString(string)"/>
        public SetupVersion GetVersionFromConfigurationString(string s) => s_bare.GetVersionFromConfigurationString(s);

        /// <inheritdoc cref="IArtifactHandler{TKey,TVersion}.GetVersionFromDictionary"/>
        public SetupVersion GetVersionFromDictionary(IDictionary<string, string> dictionary) =>
            s_bare.GetVersionFromDictionary(dictionary);

        /// <inheritdoc cref="IArtifactHandler{TKey,TVersion}.PutKeyIntoDictionary"/>
        public void PutKeyIntoDictionary(SetupKey key, IDictionary<string, string> dictionary) =>
            s_bare.PutKeyIntoDictionary(key, dictionary);

        /// <inheritdoc cref="IArtifactHandler{TKey,TVersion}.PutVersionIntoDictionary"/>
        public void PutVersionIntoDictionary(SetupVersion version, IDictionary<string, string> dictionary) =>
            s_bare.PutVersionIntoDictionary(version, dictionary);

        /// <inheritdoc cref="IArtifactHandler{TKey,TVersion}.GetLicenseAgreement(RepositoryMetadataDownload)" />
        public LocalizedStreamTable? GetLicenseAgreement(RepositoryMetadataDownload metadataDownload)
        {
            // The null check sits outside the try block so a missing argument surfaces as
            // ArgumentNullException instead of being wrapped as RepositoryMetadataException.
            if (metadataDownload == null)
                throw new ArgumentNullException(nameof(metadataDownload));

            try
            {
                // leaveOpen is true, so disposing the archive does not close the download stream;
                // on success the archive is handed to the returned table rather than disposed
                // here.
                ZipArchive zap = new ZipArchive(metadataDownload.OpenStream(), ZipArchiveMode.Read, true);

                // find license agreements and associate them with culture codes
                Dictionary<CultureInfo, string> laFiles = new Dictionary<CultureInfo, string>();
                foreach (ZipArchiveEntry entry in zap.Entries)
                {
                    // StartsWith is applied to the full entry path, so license files inside
                    // subfolders of the archive are not picked up.
                    if (entry.FullName.StartsWith("LicenseAgreement_"))
                    {
                        try
                        {
                            // Takes the text after the prefix up to the first dot:
                            // "LicenseAgreement_de-DE.rtf" gives "de-DE", and
                            // "LicenseAgreement_en.v2.txt" gives "en".
                            string cultureCode = entry.FullName["LicenseAgreement_".Length..].Split('.').First();
                            CultureInfo culture = new CultureInfo(cultureCode);
                            // Assigning by index instead of Add means a later entry for the same
                            // culture replaces the earlier one rather than throwing.
                            laFiles[culture] = entry.FullName;
                        }
                        catch (CultureNotFoundException)
                        {
                            // skip unknown culture codes
                        }
                    }
                }

                // create the metadata structure
                if (laFiles.Any())
                {
                    LocalizedStringTable lst = new LocalizedStringTable(laFiles);
                    // The stream table receives the culture-to-entry map together with the
                    // still-open archive and the environment's file system.
                    LocalizedStreamTable lstt = new LocalizedStreamTable(zap, lst, _environment.FileSystem);
                    return lstt;
                }
                else
                {
                    // An archive without any recognised license agreement yields null, not an
                    // empty table.
                    return null;
                }

            }
            catch (Exception ex)
            {
                // Any other failure, such as a stream that is not a valid zip, is wrapped so
                // callers see a single exception type for bad metadata.
                throw new RepositoryMetadataException("Invalid setup metadata download.", ex);
            }
        }

        /// <summary>
        /// Validation and conversion of the raw key parts happen in the bare handler, which fills
        /// the out value; paramName is passed through unchanged.
        /// </summary>
        internal void ValidateSetupKeyParts(
            string product, 
            string generation, 
            string bit, 
            string paramName,
            out int bitValue) => s_bare.ValidateSetupKeyParts(product, generation, bit, paramName, out bitValue);

        /// <summary>
        /// Same as ValidateSetupKeyParts, for the version parts, with patch, hotfix and build
        /// returned as integers.
        /// </summary>
        internal void ValidateSetupVersionParts(
            string patch, 
            string hotfix, 
            string build, 
            string paramName,
            out int patchValue,
            out int hotfixValue,
            out int buildValue) => s_bare.ValidateSetupVersionParts(patch, hotfix, build, paramName, out patchValue, out hotfixValue, out buildValue);

        /// <summary>
        /// Gets the bare (not soft coded into the assembly) version of the setup repository
        /// </summary>
        public static IArtifactHandler<SetupKey, SetupVersion> Bare => s_bare;

        /// <inheritdoc cref="IArtifactHandler{TKey,TVersion}.GetBrowseData"/>
        public List<ArtifactBrowseDataCollectionWithSameKey<SetupKey, SetupVersion, ArtifactBrowseData<SetupKey, SetupVersion>>> GetBrowseData(RepositoryBrowseDataDownload download)
        {
            return s_bare.GetBrowseData(download);
        }

        /// <inheritdoc cref="IArtifactHandler{TKey,TVersion}.ValidateDownload"/>
        public void ValidateDownload(RepositoryDownloadBase downloadBase)
        {
            // This stream is disposed in the finally block whether validation succeeds or fails.
            Stream s = downloadBase.OpenStream();
            try
            {
                // Constructing a read-mode ZipArchive reads the archive's directory, so a non-zip
                // or truncated download throws here; the archive is disposed at once because only
                // this check is needed.
                new ZipArchive(downloadBase.OpenStream(), ZipArchiveMode.Read).Dispose();
            }
            catch (Exception ex)
            {
                // Every validation failure becomes a RepositoryDownloadException with the cause as
                // inner exception.
                throw new RepositoryDownloadException($"Download of {typeof(RepositoryDownloadBase)} failed", ex);
            }
            finally
            {
                s.Dispose();
            }
        }

    }
}
