/*
 * A package key and version pair that validates the key's parts when it is constructed.
 */
using Deployment.Repository.Package.Internal;
using Deployment.Repository.Versioning;

namespace Deployment.Repository.Package;

public class PackageId : ArtifactId<PackageKey, SemanticVersion>
{
    public PackageId(PackageKey key, SemanticVersion version) : base(key, version)
    {
        PackageHandlerBare.ValidatePackageKeyParts(key.Id?.ToString(), key.Id2, out _);
    }

    /// <summary>
    /// Null maps to null; otherwise the copy is built through the constructor, so the key is
    /// validated again.
    /// </summary>
    public new static PackageId? FromArtifactId(ArtifactId<PackageKey, SemanticVersion>? artifactId)
    {
        if (artifactId != null)
            return new PackageId(artifactId.Key, artifactId.Version);
        return null;
    }
}
