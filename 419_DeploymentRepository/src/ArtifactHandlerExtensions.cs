/*
 * Builds a version range between two versions that orders them with the handler's own version
 * comparer.
 */
using Deployment.Repository.Versioning;

namespace Deployment.Repository;

public static class ArtifactHandlerExtensions
{
    public static VersionRange<TVersion> CreateVersionRange<TKey, TVersion>(this IArtifactHandler<TKey, TVersion> artifactHandler, TVersion from, TVersion to) where TVersion : class => new(from, to, artifactHandler.VersionComparer);
}
