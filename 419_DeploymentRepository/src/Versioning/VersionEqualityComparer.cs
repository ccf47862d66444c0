using Deployment.Repository.Internal;
using System.Collections.Generic;

namespace Deployment.Repository.Versioning
{
    /// <summary>Supports comparing versions as for equality.</summary>
    /// <remarks>xUnit.net tests comparing <see cref="ArtifactId{TKey, TVersion}"/> need this interface while default one does not work.</remarks>
    public class VersionEqualityComparer<TKey, TVersion> : IEqualityComparer<TVersion>
    {
        private readonly IArtifactHandler<TKey, TVersion> _handler;

        /// <summary>Initializes the instance.</summary>
        /// <param name="handler">An instance of <see cref="IArtifactHandler{TKey, TVersion}"/> to be used for comparison.</param>
        public VersionEqualityComparer(IArtifactHandler<TKey, TVersion> handler)
        {
            _handler = handler ?? throw new System.ArgumentNullException(nameof(handler));
        }

        /// <summary>Implements <see cref="IEqualityComparer{T}.Equals(T, T)"/>.</summary>
        public bool Equals(TVersion x, TVersion y)
        {
            return _handler.VersionComparer.Compare(x, y) == 0;
        }

        /// <summary>Implements <see cref="IEqualityComparer{T}.GetHashCode(T)"/>.</summary>
        public int GetHashCode(TVersion obj)
        {
            // The hash is built from the handler's dictionary form of the version, so versions the
            // handler treats as equal should produce the same entries.
            var dict = new Dictionary<string, string>();
            _handler.PutVersionIntoDictionary(obj, dict);
            return dict.CalculateHash().GetHashCode();
        }
    }
}
