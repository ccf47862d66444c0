/*
 * Holds its own list of the given signal sources and sets each one's parent to this collection.
 * Lookups by index, name and address return null instead of throwing when nothing matches, and
 * enumeration runs over the list in the order given.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Device;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;

namespace Lanrovel.Oscilloscope2.Implementations.Model.Oscillogram
{
    /// <summary>
    /// A named set of signal sources, found by index, name or address.
    /// </summary>
    internal class SignalSourceCollection : ISignalSourceCollection
    {
        private readonly List<ISignalSource> _signalSources;

        public SignalSourceCollection(string name, IList<ISignalSource> signalSources)
        {
            Name = name;
            DisplayName = name;
            // Copying the list keeps later changes to the caller's list out of this collection; a
            // null list gives an empty collection.
            _signalSources = signalSources != null ? new List<ISignalSource>(signalSources) : new List<ISignalSource>();
            foreach (ISignalSource signalSource in _signalSources)
            {
                // The source objects themselves are changed, so a source passed in here has this
                // collection as parent even if it had another before.
                signalSource.Parent = this;
            }
        }

        public string Name { get; }

        public string DisplayName { get; set; }

        /// <summary>
        /// Relies on the address's own IsEqual, so for variable addresses the runtime type must
        /// match too; the first match wins.
        /// </summary>
        public ISignalSource this[IAddress address] => address == null ? null : _signalSources.FirstOrDefault(s => s.Address != null && s.Address.IsEqual(address));

        public ISignalSource this[int i] => i >= 0 && i < _signalSources.Count ? _signalSources[i] : null;

        /// <summary>
        /// Plain string equality, case-sensitive; of sources with the same name the first one wins.
        /// </summary>
        public ISignalSource this[string name] => _signalSources.FirstOrDefault(s => s.Name == name);

        public ISignalSourceMenu Menu { get; set; }

        public bool IsSymbolicResolvingPreferred { get; set; }

        public bool IsReloadable { get; set; }

        public IEnumerator<ISignalSource> GetEnumerator()
        {
            return _signalSources.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
