using System.Globalization;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;

namespace Lanrovel.Oscilloscope2.Implementations.Model.Oscillogram
{
    /// <summary>
    /// Address of one bit of a device object.
    /// </summary>
    internal sealed class IndexBitAddress : IndexAddress, IIndexBitAddress
    {
        /// <summary>From the device's packed form of index and subindex, as Value gives it.</summary>
        internal IndexBitAddress(int value, int bitIndex) : this((value >> 16) & 0xFFFF, (value >> 8) & 0xFF, bitIndex)
        {
        }

        internal IndexBitAddress(int index, int subIndex, int bitIndex) : base(index, subIndex)
        {
            BitIndex = bitIndex;
        }

        public int BitIndex { get; }

        public override string AsText()
        {
            return base.AsText() + "." + BitIndex.ToString(CultureInfo.InvariantCulture);
        }

        public override bool IsEqual(IAddress value)
        {
            return base.IsEqual(value) && ((IIndexBitAddress)value).BitIndex == BitIndex;
        }
    }
}
