/*
 * Description of a recordable value whose name, number set and address are fixed at construction;
 * only the parent collection can change. Clone builds a new instance with the same references and
 * parent, and subclasses override it to carry their extra state.
 */
using System.ComponentModel;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;

namespace Lanrovel.Oscilloscope2.Implementations.Model.Oscillogram
{
    /// <summary>
    /// A recordable value with name, number set and address.
    /// </summary>
    internal class SignalSource : ISignalSource
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public SignalSource(string name, INumberSet numberSet, IAddress address)
        {
            Name = name;
            NumberSet = numberSet;
            Address = address;
        }

        public string Name { get; }

        public INumberSet NumberSet { get; }

        public IAddress Address { get; }

        public ISignalSourceCollection Parent { get; set; }

        public virtual ISignalSource Clone()
        {
            // The number set and address objects are shared with the clone.
            return new SignalSource(Name, NumberSet, Address) { Parent = Parent };
        }

        /// <summary>
        /// Protected so subclasses can raise PropertyChanged; this class itself never calls it.
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
