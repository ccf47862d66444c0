using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;
using System.ComponentModel;

namespace Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram
{
    /// <summary>
    /// A recordable value with a name, number set and address.
    /// </summary>
    public interface ISignalSource : INotifyPropertyChanged
    {
        /// <summary>
        /// Name used by the collection's string indexer.
        /// </summary>
        string Name { get; }
        /// <summary>
        /// Set of numbers the value belongs to.
        /// </summary>
        INumberSet NumberSet { get; }
        /// <summary>
        /// Address used by the collection's address indexer.
        /// </summary>
        IAddress Address { get; }
        /// <summary>
        /// Owning collection; writable so it can be set when a source is added.
        /// </summary>
        ISignalSourceCollection Parent { get; set; }

        /// <summary>
        /// Clone a signal source. No Update to the Device is done. Usually the signal source has no reference to signal source
        /// collection e.g. to handle symbols independently from PLC project data.
        /// </summary>
        ISignalSource Clone();
    }
}
