/*
 * Serves package metadata by forwarding each request to one of three helpers chosen by the
 * argument type. RepositoryMetadataDownload goes to the metadata handler,
 * RepositoryContentDownload to the content handler and StorageObjectContent to the storage
 * handler. Key and version parsing, formatting and comparison go to a single static
 * PackageHandlerBare shared by all instances, which the static Bare property also exposes. Only
 * GetBrowseData does work of its own, deserializing browse data from a download stream.
 */
using Deployment.Common;
using Deployment.Repository.Package.Content;
using Deployment.Repository.Package.Metadata;
using Deployment.Repository.Versioning;
using System.Xml.Linq;
using Deployment.Repository.Metadata;
using Deployment.Repository.Package.Internal;
using Deployment.Storage;

namespace Deployment.Repository.Package;

// We would expect, that this implementation is stateless and a singleton. However, this is not obliged to.
public class PackageHandler : IArtifactHandler<PackageKey, SemanticVersion>
{
    /// <summary>
    /// The three helpers are built in the constructor from the same environment and, being
    /// readonly, are never replaced.
    /// </summary>
    private readonly PackageMetadataHandler _metadata;
    private readonly PackageContentHandler _content;
    private readonly PackageMetadataHandlerForStorage _metadataFromStorage;
    /// <summary>
    /// Static, so every PackageHandler and the Bare property use the same instance, which is
    /// created without an environment.
    /// </summary>
    private static readonly PackageHandlerBare s_bare = new();

    /// <summary>
    /// Each instance builds its own helper objects from the environment; only the bare handler is
    /// shared across instances.
    /// </summary>
    public PackageHandler(IEnvironment environment)
    {
        _metadata = new PackageMetadataHandler(environment);
        _content = new PackageContentHandler(environment);
        _metadataFromStorage = new PackageMetadataHandlerForStorage(environment);
    }

    /// <summary>
    /// The members from here through PutVersionIntoDictionary forward to the shared bare handler,
    /// so they behave the same whatever environment was passed to the constructor.
    /// </summary>
    public IComparer<PackageKey> KeyComparer => s_bare.KeyComparer;

    public IComparer<SemanticVersion> VersionComparer => s_bare.VersionComparer;

    public string UrlPart => s_bare.UrlPart;

    public PackageKey GetKeyFromDictionary(IDictionary<string, string> dictionary) => s_bare.GetKeyFromDictionary(dictionary);

    public PackageKey GetKeyFromConfigurationString(string s) => s_bare.GetKeyFromConfigurationString(s);

    public SemanticVersion GetVersionFromDictionary(IDictionary<string, string> dictionary) => s_bare.GetVersionFromDictionary(dictionary);

    public SemanticVersion GetVersionFromConfigurationString(string s) => s_bare.GetVersionFromConfigurationString(s);

    public void PutKeyIntoDictionary(PackageKey key, IDictionary<string, string> dictionary) => s_bare.PutKeyIntoDictionary(key, dictionary);

    public void PutVersionIntoDictionary(SemanticVersion version, IDictionary<string, string> dictionary) => s_bare.PutVersionIntoDictionary(version, dictionary);

    public PackageManifest GetPackageManifest(RepositoryMetadataDownload metadataDownload) => _metadata.GetPackageManifest(metadataDownload);

    public PackageManifest GetPackageManifest(RepositoryContentDownload contentDownload) => _content.GetPackageManifest(contentDownload);

    public XDocument GetPackageManifestXml(RepositoryMetadataDownload metadataDownload) => _metadata.GetPackageManifestXml(metadataDownload);

    public XDocument GetPackageManifestXml(RepositoryContentDownload contentDownload) => _content.GetPackageManifestXml(contentDownload);

    public LocalizedStreamTable? GetHtml(RepositoryMetadataDownload metadataDownload) => _metadata.GetHtml(metadataDownload);

    public LocalizedStreamTable? GetHtml(RepositoryContentDownload contentDownload) => _content.GetHtml(contentDownload);

    public byte[]? GetIcon(RepositoryMetadataDownload metadataDownload) => _metadata.GetIcon(metadataDownload);

    public byte[]? GetIcon(RepositoryContentDownload contentDownload) => _content.GetIcon(contentDownload);

    public LocalizedStreamTable? GetLicenseAgreement(RepositoryMetadataDownload metadataDownload) => _metadata.GetLicenseAgreement(metadataDownload);

    public LocalizedStreamTable? GetLicenseAgreement(RepositoryContentDownload contentDownload) => _content.GetLicenseAgreement(contentDownload);

    public LocalizedStreamTable? GetReadMe(RepositoryMetadataDownload metadataDownload) => _metadata.GetReadMe(metadataDownload);
    public LocalizedStreamTable? GetReadMe(RepositoryContentDownload contentDownload) => _content.GetReadMe(contentDownload);

    public bool Is64BitCompatible(RepositoryMetadataDownload metadataDownload) => _metadata.Is64BitCompatible(metadataDownload);

    public bool Is64BitCompatible(RepositoryContentDownload contentDownload) => _content.Is64BitCompatible(contentDownload);

    public bool IsUninstallationProhibited(RepositoryMetadataDownload metadataDownload) => _metadata.IsUninstallationProhibited(metadataDownload);

    public bool IsUninstallationProhibited(RepositoryContentDownload contentDownload) => _content.IsUninstallationProhibited(contentDownload);

    public CertificateInfo? GetCertificateInfo(RepositoryMetadataDownload metadataDownload) => _metadata.GetCertificateInfo(metadataDownload);
    public CertificateInfo? GetCertificateInfo(RepositoryContentDownload contentDownload) => _content.GetCertificateInfo(contentDownload);

    public Stream? GetReleaseNotes(RepositoryMetadataDownload metadataDownload) => _metadata.GetReleaseNotes(metadataDownload);
    public Stream? GetReleaseNotes(RepositoryContentDownload contentDownload) => _content.GetReleaseNotes(contentDownload);

    public bool HasThirdPartyLicenses(RepositoryMetadataDownload metadataDownload) => _metadata.HasThirdPartyLicenses(metadataDownload);
    public bool HasThirdPartyLicenses(RepositoryContentDownload contentDownload) => _content.HasThirdPartyLicenses(contentDownload);

    public LocalizedStreamTable? GetThirdPartyLicenses(RepositoryMetadataDownload metadataDownload) => _metadata.GetThirdPartyLicenses(metadataDownload);
    public LocalizedStreamTable? GetThirdPartyLicenses(RepositoryContentDownload contentDownload) => _content.GetThirdPartyLicenses(contentDownload);

    /// <summary>
    /// Opening a package is offered only for content downloads.
    /// </summary>
    public OpenPackageResult OpenPackage(RepositoryContentDownload contentDownload) => _content.OpenPackage(contentDownload);

    /// <summary>
    /// Gives callers the shared bare handler for key and version work without constructing a
    /// PackageHandler or supplying an environment.
    /// </summary>
    public static IArtifactHandler<PackageKey, SemanticVersion> Bare => s_bare;

    /// <summary>
    /// Throws ArgumentNullException for a null download before opening anything; the stream opened
    /// from the download is disposed as soon as deserialization returns.
    /// </summary>
    public List<ArtifactBrowseDataCollectionWithSameKey<PackageKey, SemanticVersion, PackageBrowseData>> GetBrowseData(RepositoryBrowseDataDownload download)
    {
        if (download is null) throw new ArgumentNullException(nameof(download));

        using (var stream = download.OpenStream())
        {
            // PackageBrowseData.RequiredJsonConverters supplies the package-specific converters
            // prepared by the browse data helper.
            return ArtifactBrowseDataHelper.Deserialize<PackageKey, SemanticVersion, PackageBrowseData>(stream, PackageBrowseData.RequiredJsonConverters);
        }
    }

    #region Storage

    /// <summary>
    /// Returns nothing; the results land in the browseData instance passed in.
    /// </summary>
    public void FillBrowseData(PackageBrowseData browseData, RepositoryMetadataDownload metadataDownload) => _metadata.FillBrowseData(browseData, metadataDownload);

    /// <summary>
    /// FillBrowseData, GetTags and GetLanguageModelVersion are the only members with a
    /// StorageObjectContent overload, and those overloads are served by _metadataFromStorage.
    /// </summary>
    public void FillBrowseData(PackageBrowseData browseData, StorageObjectContent objectContent) => _metadataFromStorage.FillBrowseData(browseData, objectContent);

    /// <summary>
    /// GetTags accepts all three sources, and unlike most accessors its result is not nullable.
    /// </summary>
    public ICollection<string> GetTags(RepositoryMetadataDownload metadataDownload) => _metadata.GetTags(metadataDownload);

    public ICollection<string> GetTags(RepositoryContentDownload contentDownload) => _content.GetTags(contentDownload);

    public ICollection<string> GetTags(StorageObjectContent objectContent) => _metadataFromStorage.GetTags(objectContent);

    public SemanticVersion? GetLanguageModelVersion(RepositoryMetadataDownload metadataDownload) => _metadata.GetLanguageModelVersion(metadataDownload);

    public SemanticVersion? GetLanguageModelVersion(RepositoryContentDownload contentDownload) => _content.GetLanguageModelVersion(contentDownload);

    public SemanticVersion? GetLanguageModelVersion(StorageObjectContent objectContent) => _metadataFromStorage.GetLanguageModelVersion(objectContent);
    #endregion

    /// <summary>
    /// Each ValidateDownload overload hands the download to the helper for its source without
    /// checking it here.
    /// </summary>
    public void ValidateDownload(RepositoryContentDownload repositoryContentDownload)
    {
        _content.ValidateDownload(repositoryContentDownload);
    }

    public void ValidateDownload(RepositoryMetadataDownload repositoryMetadataDownload)
    {
        _metadata.ValidateDownload(repositoryMetadataDownload);
    }

    /// <summary>
    /// Teaser notes are available only for metadata downloads; there is no content-download
    /// overload.
    /// </summary>
    public Stream? GetTeaserNotes(RepositoryMetadataDownload metadataDownload) => _metadata.GetTeaserNotes(metadataDownload);
}
