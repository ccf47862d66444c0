/*
 * Describes a single member of a bit field as a signal source. Its name, number set, index-bit
 * address and bit text are all fixed at construction, and only Parent can change afterwards.
 */
using System.ComponentModel;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;

namespace Lanrovel.Oscilloscope2.Implementations.Model.Oscillogram
{
    internal class BitFieldMemberSignalSource : IBitFieldMemberSignalSource
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public BitFieldMemberSignalSource(string name, INumberSet numberSet, IIndexBitAddress address, string bitText)
        {
            Name = name;
            NumberSet = numberSet;
            Address = address;
            BitText = bitText;
        }

        public string Name { get; }

        public INumberSet NumberSet { get; }

        public IAddress Address { get; }

        public ISignalSourceCollection Parent { get; set; }

        public ISignalSource Clone()
        {
            // The cast cannot fail, because the constructor only accepts an IIndexBitAddress and
            // Address has no setter; a null address passes through as null.
            return new BitFieldMemberSignalSource(Name, NumberSet, (IIndexBitAddress)Address, BitText)
            {
                Parent = Parent
            };
        }

        public string BitText { get; }
    }
}
