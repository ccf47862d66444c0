/*
 * Holds browse data for one package version: the base holds key and version, and the settable
 * properties carry details such as description, vendor, references, components and tags. All of
 * these properties are nullable except the 64-bit flag.
 */
using Deployment.Repository.Metadata;
using Deployment.Repository.Package.Metadata;
using Deployment.Repository.Versioning;
using Newtonsoft.Json;

namespace Deployment.Repository.Package;

public class PackageBrowseData : ArtifactBrowseData<PackageKey, SemanticVersion>
{
    public PackageBrowseData(PackageKey key, SemanticVersion version) : base(key, version)
    {
    }

    /// <summary>
    /// Lets code in this assembly replace the constructor's version with the one read from the
    /// manifest.
    /// </summary>
    internal void SetVersion(SemanticVersion versionFromManifest) => this.Version = versionFromManifest;

    public LocalizedStringTable? Description { get; set; }

    public LocalizedStringTable? Vendor { get; set; }

    public LocalizedStringTable? Copyright { get; set; }

    public SemanticVersion? RequiredInstallerVersion { get; set; }

    public bool Is64BitCompatible { get; set; }

    public ICollection<PackageReference>? References { get; set; }

    public ICollection<PackageComponent>? Components { get; set; }

    public ICollection<string>? Tags { get; set; }

    public SemanticVersion? LanguageModelVersion { get; set; }

    /// <summary>
    /// Built once per type and passed by PackageHandler.GetBrowseData when it deserializes browse
    /// data.
    /// </summary>
    internal static readonly JsonConverter[] RequiredJsonConverters = ArtifactBrowseDataHelper.PrepareJsonConverters(new JsonConverter[] { new PackageDependencyConverter(), new PackageItemConverter() });
}
