/*
 * Holds an artifact's key and version together with a localized name, and groups such entries
 * under one shared key; the browse-data helper serializes lists of these groups.
 */
using Deployment.Repository.Metadata;
using System.Collections.Generic;

namespace Deployment.Repository;

public class ArtifactBrowseData<TKey, TVersion>(TKey key, TVersion version) : ArtifactId<TKey, TVersion>(key, version)
{
    public LocalizedStringTable Name { get; set; } = null!;
}

public class ArtifactBrowseDataCollectionWithSameKey<TKey, TVersion, TArtifactBrowseData> where TArtifactBrowseData : ArtifactBrowseData<TKey, TVersion>
{
    public TKey Key { get; set; } = default!;
    public ICollection<TArtifactBrowseData> Collection { get; set; } = null!;
}
