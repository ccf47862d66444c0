/*
 * Collects known artifact ids, signals each one added, and keeps key and id ignore lists that load
 * from and save to streams.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Deployment.Repository;

public interface IUpdateBaseline<TKey, TVersion> :
    ICollection<ArtifactId<TKey, TVersion>>
{
    ICollection<TKey> IgnoreListByKey { get; }
    ICollection<ArtifactId<TKey, TVersion>> IgnoreListById { get; }

    void LoadIgnoreList(Stream stream);
    void SaveIgnoreList(Stream stream);

    IObservable<ArtifactId<TKey, TVersion>> WhenArtifactAdded { get; }
}
