/*
 * A named, enumerable set of signal sources with a settable display name, a menu tree and flags
 * for symbolic resolving and reloading.
 */
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Device;
using System.Collections.Generic;

namespace Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram
{
    public interface ISignalSourceCollection : IEnumerable<ISignalSource>
    {
        string Name { get; }
        string DisplayName { get; set; }
        /// <summary>
        /// There are three indexers, by address, position or name. An int argument selects by
        /// position and a string selects by name, so a numeric name stored as text must be passed
        /// as a string.
        /// </summary>
        ISignalSource this[IAddress address] { get; }
        ISignalSource this[int i] { get; }
        ISignalSource this[string name] { get; }
        ISignalSourceMenu Menu { get; set; }
        bool IsSymbolicResolvingPreferred { get; set; }
        bool IsReloadable { get; set; }
    }
}
