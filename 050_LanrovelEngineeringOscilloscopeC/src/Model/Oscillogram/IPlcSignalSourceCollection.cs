/*
 * A signal source collection that also lists its tasks and an UndefinedTask entry.
 */
using System.Collections.ObjectModel;

namespace Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram
{
    public interface IPlcSignalSourceCollection : ISignalSourceCollection
    {
        ReadOnlyCollection<ITask> Tasks { get; }
        ITask UndefinedTask { get; }
    }
}
