using System.Collections.Concurrent;
using System.Reactive.Linq;

namespace Deployment.Common;

/// <summary>
/// Remembers the complete result of a listing per cache key: the first subscription runs the
/// source, later ones replay what it gave, until Clear. A failed listing is not remembered.
/// </summary>
public sealed class CachedValues<T>
{
    private readonly ConcurrentDictionary<string, T[]> _values = new();

    public IObservable<T> GetDataAsObservable(string cacheKey, Func<IObservable<T>> source)
        => Observable.Defer(() => _values.TryGetValue(cacheKey, out var values)
            ? values.ToObservable()
            : source().ToList().Do(list => _values[cacheKey] = list.ToArray()).SelectMany(list => list));

    public void Clear() => _values.Clear();
}
