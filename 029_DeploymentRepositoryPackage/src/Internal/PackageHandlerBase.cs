/*
 * Reads a package's manifest and the entries beside it from a zip archive. Every public reader
 * goes through Read, which asks the derived Unzip for a new archive, runs one lambda on it and
 * disposes the archive afterwards, so each call opens the download again. Failures inside the
 * lambda that are not already a RepositoryException are wrapped by the derived
 * CreateRepositoryException. The manifest is copied to a temporary stream before parsing. Readers
 * that need a path from the manifest (HTML, licence, read-me, icon, third-party licences) parse it
 * again inside their own call.
 */
using Deployment.Common;
using Deployment.Repository.Metadata;
using Deployment.Repository.Package.Metadata;
using Deployment.Repository.Versioning;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml.Linq;

namespace Deployment.Repository.Package.Internal
{
    /// <summary>
    /// Reads a package's manifest and the files beside it from an archive that holds them at its
    /// root: the metadata archive of a download or a storage object, or the package file of a
    /// content download. Each derived handler opens the archive and names its exception.
    /// </summary>
    internal abstract class PackageHandlerBase<TDownload>
    {
        /// <summary>
        /// Looked up at the archive root through SafeGetEntry; OpenManifest fails without it.
        /// </summary>
        private const string ManifestEntry = "package.manifest";

        protected PackageHandlerBase(IEnvironment environment)
        {
            // Its FileSystem backs every temporary stream this class makes.
            Environment = environment ?? throw new ArgumentNullException(nameof(environment));
        }

        protected IEnvironment Environment { get; }

        /// <summary>
        /// Opens the archive; the caller disposes it.
        /// </summary>
        protected abstract ZipArchive Unzip(TDownload download);

        /// <summary>
        /// Read, OpenManifest and ValidateDownload throw whatever this returns, so the derived
        /// handler decides the exception type callers see.
        /// </summary>
        protected abstract Exception CreateRepositoryException(string message, Exception innerException);

        public PackageManifest GetPackageManifest(TDownload download) => Read(download, ReadManifest);

        /// <summary>
        /// Loads the raw XML from the same temporary copy that ReadManifest parses, bypassing the
        /// manifest parser.
        /// </summary>
        public XDocument GetPackageManifestXml(TDownload download) => Read(download, archive =>
        {
            using var stream = OpenManifest(archive);
            return XDocument.Load(stream);
        });

        /// <summary>
        /// The table is built over the open archive and the manifest's per-culture paths; null when
        /// the manifest names no HTML. The licence and read-me readers below follow the same
        /// pattern.
        /// </summary>
        public LocalizedStreamTable? GetHtml(TDownload download) => Read(download, archive => GetStreamTable(archive, ReadManifest(archive).HtmlPath));

        public LocalizedStreamTable? GetLicenseAgreement(TDownload download) => Read(download, archive => GetStreamTable(archive, ReadManifest(archive).LicenseAgreementPath));

        public LocalizedStreamTable? GetReadMe(TDownload download) => Read(download, archive => GetStreamTable(archive, ReadManifest(archive).ReadMePath));

        public byte[]? GetIcon(TDownload download) => Read(download, archive =>
        {
            var iconPath = ReadManifest(archive).IconPath;
            // Null both when the manifest names no icon and when the named entry is missing;
            // otherwise the whole entry is read into memory.
            return iconPath != null ? ReadEntry(archive, iconPath) : null;
        });

        /// <summary>
        /// A package marks itself by an entry of that name, whatever it holds.
        /// </summary>
        public bool Is64BitCompatible(TDownload download) => Read(download, archive => archive.SafeGetEntry("64BitCompatible") != null);

        /// <summary>
        /// As with the 64-bit flag, only the presence of the entry counts.
        /// </summary>
        public bool IsUninstallationProhibited(TDownload download) => Read(download, archive => archive.SafeGetEntry("ProhibitUninstallation") != null);

        /// <summary>
        /// The signing data as the analysis of the full package left it in the "certInfo" folder;
        /// null for an unsigned package.
        /// </summary>
        public virtual CertificateInfo? GetCertificateInfo(TDownload download) => Read(download, archive =>
        {
            // A "certInfo/none" entry wins even when a certificate entry exists. The two timestamp
            // parts may each be null on their own.
            var certificate = ReadEntry(archive, "certInfo/certificate");
            if (archive.SafeGetEntry("certInfo/none") != null || certificate == null)
                return null;
            return new CertificateInfo
            {
                Certificate = certificate,
                TsaTimestamp = ReadEntry(archive, "certInfo/tsaTimestamp"),
                TsaCertificate = ReadEntry(archive, "certInfo/tsaCertificate"),
            };
        });

        /// <summary>
        /// Picks the entry with the ordinally smallest full name among those starting with the
        /// prefix, so "Release Notes 1" is chosen over "Release Notes 2". The copy outlives the
        /// archive.
        /// </summary>
        public Stream? GetReleaseNotes(TDownload download) => Read(download, archive => CopyFirstEntry(archive, "Release Notes"));

        public Stream? GetTeaserNotes(TDownload download) => Read(download, archive => CopyFirstEntry(archive, "Teaser Notes"));

        /// <summary>
        /// Builds the same path table as GetThirdPartyLicenses and only tests it for null.
        /// </summary>
        public bool HasThirdPartyLicenses(TDownload download) => Read(download, archive => GetThirdPartyLicensePaths(archive) != null);

        public LocalizedStreamTable? GetThirdPartyLicenses(TDownload download) => Read(download, archive => GetStreamTable(archive, GetThirdPartyLicensePaths(archive)));

        /// <summary>
        /// An archive without a "Tags" entry has no tags.
        /// </summary>
        public ICollection<string> GetTags(TDownload download) => Read(download, archive =>
        {
            var entry = archive.SafeGetEntry("Tags");
            // A missing entry gives an empty list, not null, so callers can enumerate the result
            // directly.
            return entry != null ? PackageTags.GetAllValidTags(entry.Open()) : new List<string>();
        });

        public SemanticVersion? GetLanguageModelVersion(TDownload download) => Read(download, archive =>
        {
            var entry = archive.SafeGetEntry("LanguageModelVersion");
            return entry != null ? PackageLanguageModelVersion.GetLanguageModelVersion(entry.Open()) : null;
        });

        /// <summary>
        /// Fills the browse data from the manifest; the manifest's version replaces the one the data
        /// was created with.
        /// </summary>
        public void FillBrowseData(PackageBrowseData browseData, TDownload download)
        {
            // Checked before Read, so a null target never opens the archive.
            if (browseData is null) throw new ArgumentNullException(nameof(browseData));
            Read(download, archive =>
            {
                var manifest = ReadManifest(archive);
                // A manifest without a version leaves the browse data's own version in place.
                if (manifest.Version != null) browseData.SetVersion(manifest.Version);
                browseData.Description = manifest.Description;
                browseData.Vendor = manifest.Vendor;
                browseData.Copyright = manifest.Copyright;
                browseData.RequiredInstallerVersion = manifest.RequiredInstallerVersion;
                browseData.References = manifest.References;
                browseData.Components = manifest.Components;
                // Repeats the checks of Is64BitCompatible, GetTags and GetLanguageModelVersion, so
                // one opening of the archive fills every field.
                browseData.Is64BitCompatible = archive.SafeGetEntry("64BitCompatible") != null;
                var tags = archive.SafeGetEntry("Tags");
                browseData.Tags = tags != null ? PackageTags.GetAllValidTags(tags.Open()) : new List<string>();
                var languageModelVersion = archive.SafeGetEntry("LanguageModelVersion");
                browseData.LanguageModelVersion = languageModelVersion != null ? PackageLanguageModelVersion.GetLanguageModelVersion(languageModelVersion.Open()) : null;
                // Read needs a result; FillBrowseData discards it.
                return browseData;
            });
        }

        /// <summary>
        /// A download is valid when its archive opens and holds a manifest that names the package.
        /// </summary>
        public void ValidateDownload(TDownload download)
        {
            // Open and parse failures arrive here already wrapped by Read.
            var manifest = GetPackageManifest(download);
            // A key counts when either its id or its global name is set; a version is required as
            // well.
            if (manifest.Key == null || (manifest.Key.Id == null && manifest.Key.Id2 == null) || manifest.Version == null)
                throw CreateRepositoryException("The package manifest names no package or no version.", null!);
        }

        private T Read<T>(TDownload download, Func<ZipArchive, T> read)
        {
            // Unzip runs before the try, so its own failures are not wrapped here. The archive is
            // disposed on both return and throw.
            using var archive = Unzip(download);
            try
            {
                // Exceptions that are already RepositoryException pass through unchanged and are
                // not wrapped twice. Any other exception becomes the derived exception, keeping
                // its message and the original as inner exception.
                return read(archive);
            }
            catch (RepositoryException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw CreateRepositoryException(ex.Message, ex);
            }
        }

        private Stream OpenManifest(ZipArchive archive)
        {
            // A missing manifest raises the derived exception with no inner exception.
            var entry = archive.SafeGetEntry(ManifestEntry) ?? throw CreateRepositoryException("The archive holds no package manifest.", null!);
            // The parser needs a stream it can read whole; the entry is copied first.
            var stream = new TemporaryStream(Environment.FileSystem);
            using (var entryStream = entry.Open())
                entryStream.CopyTo(stream);
            // Without this rewind the parser would start at the end and read nothing.
            stream.Position = 0;
            return stream;
        }

        /// <summary>
        /// The temporary copy is disposed as soon as parsing ends.
        /// </summary>
        private PackageManifest ReadManifest(ZipArchive archive)
        {
            using var stream = OpenManifest(archive);
            return new PackageManifestParser(stream).Parse();
        }

        /// <summary>
        /// Null paths give a null table, which the licence, read-me and HTML readers pass on.
        /// </summary>
        private LocalizedStreamTable? GetStreamTable(ZipArchive archive, LocalizedStringTable? paths) =>
            paths != null ? new LocalizedStreamTable(archive, paths, Environment.FileSystem) : null;

        /// <summary>
        /// "License/{name} {version}.zip" holds the neutral licences; "License/{name}
        /// {version}_{culture}.zip" those of one language. Null when the package has none.
        /// </summary>
        private LocalizedStringTable? GetThirdPartyLicensePaths(ZipArchive archive)
        {
            var manifest = ReadManifest(archive);
            // With neutral name "Tools" and a version that prints as 1.2.0, the stem is
            // "License/Tools 1.2.0"; a null name leaves a blank before the version.
            var stem = $"License/{manifest.Name?.Neutral} {manifest.Version}";
            var paths = new Dictionary<CultureInfo, string>();
            // The neutral file is keyed by the invariant culture.
            if (archive.SafeGetEntry(stem + ".zip") != null)
                paths[CultureInfo.InvariantCulture] = stem + ".zip";
            foreach (var entry in archive.Entries.Where(e => e.FullName.StartsWith(stem + "_") && e.FullName.EndsWith(".zip")))
            {
                try
                {
                    // The culture name is the text between the stem plus "_" and ".zip": for
                    // "License/Tools 1.2.0_de-DE.zip" this is "de-DE". A name that CultureInfo
                    // rejects is skipped by the catch.
                    var cultureName = entry.FullName.Substring(stem.Length + 1, entry.FullName.Length - stem.Length - 1 - ".zip".Length);
                    paths[new CultureInfo(cultureName)] = entry.FullName;
                }
                catch (CultureNotFoundException)
                {
                }
            }
            // An empty table becomes null, which makes HasThirdPartyLicenses false.
            return paths.Count > 0 ? new LocalizedStringTable(paths) : null;
        }

        private Stream? CopyFirstEntry(ZipArchive archive, string prefix)
        {
            var entry = archive.Entries.Where(e => e.FullName.StartsWith(prefix)).OrderBy(e => e.FullName, StringComparer.Ordinal).FirstOrDefault();
            if (entry is null)
                return null;
            var copy = new TemporaryStream(Environment.FileSystem);
            using (var stream = entry.Open())
                stream.CopyTo(copy);
            // Rewound so the caller reads from the first byte.
            copy.Position = 0;
            return copy;
        }

        /// <summary>
        /// Reads the whole entry into memory; null when no entry has that name.
        /// </summary>
        private static byte[]? ReadEntry(ZipArchive archive, string entryName)
        {
            var entry = archive.SafeGetEntry(entryName);
            if (entry is null)
                return null;
            using var stream = entry.Open();
            using var ms = new MemoryStream();
            stream.CopyTo(ms);
            return ms.ToArray();
        }
    }
}
