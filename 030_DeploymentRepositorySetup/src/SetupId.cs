using System;

namespace Deployment.Repository.Setup
{
    /// <summary>
    /// An ID for setup data in repositories.
    /// </summary>
    public class SetupId : ArtifactId<SetupKey, SetupVersion>
    {
        /// <summary>
        /// Create an instance of <see cref="SetupId"/>.
        /// </summary>
        /// <param name="key">Key to use.</param>
        /// <param name="version">Version to use.</param>
        public SetupId(SetupKey key, SetupVersion version) :
            base(key, version)
        {
        }

        /// <summary>
        /// Creates a typed setup ID from an generic <see cref="ArtifactId{TKey,TVersion}"/>.
        /// </summary>
        /// <param name="artifactId">Base ID to take information from.</param>
        /// <returns>The generated setup ID.</returns>
        public static SetupId FromArtifactId(ArtifactId<SetupKey, SetupVersion>? artifactId)
        {
            // A null input gives null, so callers can pass an optional base ID straight through.
            if (artifactId != null)
                return new SetupId(artifactId.Key, artifactId.Version);
            else
                return null;
        }
    }
}
