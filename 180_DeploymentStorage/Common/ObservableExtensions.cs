using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;

namespace Deployment.Common;

public static class ObservableExtensions
{
    /// <summary>
    /// Awaits the whole sequence and gives all its elements in order; an error of the sequence
    /// faults the task.
    /// </summary>
    public static Task<IList<T>> FromObservableAsync<T>(this IObservable<T> source)
        => source.ToList().ToTask();

    /// <summary>
    /// Gives the source's elements, or, when it ends without any, those of the fallback.
    /// </summary>
    public static IObservable<T> SwitchIfEmpty<T>(this IObservable<T> source, Func<IObservable<T>> fallback)
        => Observable.Defer(() =>
        {
            var any = false;
            return source.Do(_ => any = true).Concat(Observable.Defer(() => any ? Observable.Empty<T>() : fallback()));
        });
}
