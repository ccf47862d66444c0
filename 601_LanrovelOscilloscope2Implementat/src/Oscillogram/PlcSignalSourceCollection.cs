using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;

namespace Lanrovel.Oscilloscope2.Implementations.Model.Oscillogram
{
    /// <summary>
    /// The variables of a PLC project, with the tasks they can be recorded in.
    /// </summary>
    internal sealed class PlcSignalSourceCollection : SignalSourceCollection, IPlcSignalSourceCollection
    {
        private readonly List<ITask> _tasks;

        public PlcSignalSourceCollection(string name, IList<ISignalSource> signalSources, List<ITask> tasks)
            : base(name, signalSources)
        {
            _tasks = tasks ?? new List<ITask>();
        }

        public ReadOnlyCollection<ITask> Tasks => _tasks.AsReadOnly();

        /// <summary>
        /// The task with index 0, which stands for "no task chosen".
        /// </summary>
        public ITask UndefinedTask => _tasks.FirstOrDefault(t => t.Index == 0);
    }
}
