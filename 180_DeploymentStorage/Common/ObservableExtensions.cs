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
}
