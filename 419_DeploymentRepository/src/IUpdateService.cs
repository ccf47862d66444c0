/*
 * Creates an update baseline for a repository, observes artifacts newer than that baseline, and
 * lets callers force an immediate check.
 */
using System;

namespace Deployment.Repository;

public interface IUpdateService<TKey, TVersion> : IDisposable
{
    IObservable<ArtifactId<TKey, TVersion>> ObserveUpdates(IRepository<TKey, TVersion> repository, IUpdateBaseline<TKey, TVersion> baseline);
    void ForceCheckNow(IRepository<TKey, TVersion> repository);
    IUpdateBaseline<TKey, TVersion> CreateUpdateBaseline(IRepository<TKey, TVersion> repository);
}
