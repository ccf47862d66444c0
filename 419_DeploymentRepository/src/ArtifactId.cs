/*
 * Identifies an artifact by a key and a version that may not be null, and compares such identities
 * through an artifact handler. ArtifactIdEqualityComparer combines a key comparer and a version
 * comparer, both built from the same handler. KeyEqualityComparer treats two keys as equal when
 * the handler's KeyComparer ranks them as equal.
 */
using Deployment.Repository.Versioning;
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace Deployment.Repository;

[DebuggerDisplay("{Key} {Version}")]
public class ArtifactId<TKey, TVersion>
{
    public ArtifactId(TKey key, TVersion version)
    {
        // A null key or version is rejected here, so both are non-null after construction; derived
        // classes can still reassign Version through its protected setter.
        Key = key ?? throw new ArgumentNullException(nameof(key));
        Version = version ?? throw new ArgumentNullException(nameof(version));
    }

    public TKey Key { get; }

    public TVersion Version { get; protected set; }

    public override string ToString() => $"{Key} {Version}";
}

public class ArtifactIdEqualityComparer<TKey, TVersion> : IEqualityComparer<ArtifactId<TKey, TVersion>>
{
    private readonly KeyEqualityComparer<TKey, TVersion> _keyEqualityComparer;
    private readonly VersionEqualityComparer<TKey, TVersion> _versionEqualityComparer;

    public ArtifactIdEqualityComparer(IArtifactHandler<TKey, TVersion> handler)
    {
        _keyEqualityComparer = new KeyEqualityComparer<TKey, TVersion>(handler);
        _versionEqualityComparer = new VersionEqualityComparer<TKey, TVersion>(handler);
    }

    public bool Equals(ArtifactId<TKey, TVersion>? x, ArtifactId<TKey, TVersion>? y)
    {
        // Two nulls count as equal and a single null as unequal, before any key or version
        // comparison runs.
        if (x is null) return y is null;
        if (y is null) return false;

        return _keyEqualityComparer.Equals(x.Key, y.Key) && _versionEqualityComparer.Equals(x.Version, y.Version);
    }

    /// <summary>
    /// Both hashes are combined with XOR, so ids with equal key and version hash alike as long as
    /// each comparer's hash agrees with its own Equals.
    /// </summary>
    public int GetHashCode(ArtifactId<TKey, TVersion>? obj) => obj is null ? 0 : _keyEqualityComparer.GetHashCode(obj.Key) ^ _versionEqualityComparer.GetHashCode(obj.Version);
}

public class KeyEqualityComparer<TKey, TVersion> : IEqualityComparer<TKey>
{
    private readonly IArtifactHandler<TKey, TVersion> _handler;

    public KeyEqualityComparer(IArtifactHandler<TKey, TVersion> handler)
    {
        _handler = handler ?? throw new ArgumentNullException(nameof(handler));
    }

    public bool Equals(TKey x, TKey y) => _handler.KeyComparer.Compare(x, y) == 0;

    /// <summary>
    /// Takes the hash from KeyComparer when it is also an equality comparer; otherwise returns a
    /// constant, which always agrees with Equals.
    /// </summary>
    public int GetHashCode(TKey obj) => obj is null ? 0 : ((object)_handler.KeyComparer is IEqualityComparer<TKey> eq ? eq.GetHashCode(obj) : 0);
}
